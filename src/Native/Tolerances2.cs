// C# replacement of the native core (namespace GDTAnalysis): the orientation, form, tangency and profile
// tolerances (IGDTOrientation, IGDTProfile, CGDTAngularity ... CGDTCompositeSurfaceProfile and the
// composite profile subsequent tiers), their state classes, and the reading of the results that
// Evaluate keeps (ToleranceResult, Tolerances.cs) back into the managed Gdt*Result objects.
//
// Each native block keeps only the handle of its state (see Memory.cs); the values and flags that the
// managed classes get and set live in the state. Evaluation (DESIGN section 3): form = range of the
// residuals about the element the kernel fits; orientation = spread of the surface points or axis
// ends across a zone at the basic angle to the datums; profile = deviation of each point from its
// nominal along the normal in the datum reference frame (Datums.cs), after fitting the motions the
// zone leaves free. The cubic spline's data and projection (the CubicSpline CAD projector) end the file.
using System;
using System.Collections.Generic;
using System.Linq;
using MidaVex.GdtAnalysis;
using MidaVex.Geometry;

namespace GDTAnalysis
{
    /// <summary>
    /// Reads the numbers and points of a ToleranceResult (see Tolerances.cs) back as the managed
    /// values the Gdt*Result objects are made of. Which numbers a result holds depends on the
    /// tolerance; each Evaluate and GetResults pair uses the same order.
    /// </summary>
    internal static class ResultValues
    {
        internal static unsafe GdtFeature Feature(ToleranceResult r)
        {
            return r.Feature == null ? null : GdtFeature.GetFeatureWrapper((IGDTFeature*)r.Feature.Self);
        }

        internal static double Value(ToleranceResult r, int index)
        {
            return index < r.Values.Length ? r.Values[index] : 0.0;
        }

        internal static int Count(ToleranceResult r, int index)
        {
            return (int)Value(r, index);
        }

        /// <summary>True when the result holds the count numbers from index on.</summary>
        internal static bool Has(ToleranceResult r, int index, int count)
        {
            return index + count <= r.Values.Length;
        }

        /// <summary>The points start .. start + count - 1 (all points when count is negative).</summary>
        internal static GeoPointCollection Points(ToleranceResult r, int start, int count)
        {
            GeoPointCollection result = new GeoPointCollection();
            int end = count < 0 ? r.Points.Count : Math.Min(r.Points.Count, start + count);
            for (int i = start; i < end; i++)
            {
                result.Add(new GeoPoint(r.Points[i][0], r.Points[i][1], r.Points[i][2]));
            }
            return result;
        }

        internal static void Points(ToleranceResult r, int start, int count, IPointAccessor access)
        {
            if (access == null)
            {
                return;
            }
            int end = count < 0 ? r.Points.Count : Math.Min(r.Points.Count, start + count);
            access.SetNbPoints(Math.Max(0, end - start));
            for (int i = start; i < end; i++)
            {
                access.AddPoint(i - start, r.Points[i][0], r.Points[i][1], r.Points[i][2]);
            }
        }

        /// <summary>A plane from the numbers x, y, z, i, j, k at index (null when absent).</summary>
        internal static GeoPlane Plane(ToleranceResult r, int index)
        {
            if (!Has(r, index, 6))
            {
                return null;
            }
            double[] v = r.Values;
            GeoPlane plane = new GeoPlane();
            plane.XYZIJK(v[index], v[index + 1], v[index + 2], v[index + 3], v[index + 4], v[index + 5]);
            return plane;
        }

        /// <summary>A line from the numbers x, y, z, i, j, k at index (null when absent).</summary>
        internal static GeoLine Line(ToleranceResult r, int index)
        {
            if (!Has(r, index, 6))
            {
                return null;
            }
            double[] v = r.Values;
            GeoLine line = new GeoLine();
            line.XYZIJK(v[index], v[index + 1], v[index + 2], v[index + 3], v[index + 4], v[index + 5]);
            return line;
        }

        /// <summary>A circle from the numbers x, y, z, i, j, k, r at index (null when absent).</summary>
        internal static GeoCircle Circle(ToleranceResult r, int index)
        {
            if (!Has(r, index, 7))
            {
                return null;
            }
            double[] v = r.Values;
            GeoCircle circle = new GeoCircle();
            circle.XYZIJKR(v[index], v[index + 1], v[index + 2], v[index + 3], v[index + 4], v[index + 5], v[index + 6]);
            return circle;
        }

        /// <summary>A cylinder from the numbers x, y, z, i, j, k, r at index (null when absent).</summary>
        internal static GeoCylinder Cylinder(ToleranceResult r, int index)
        {
            if (!Has(r, index, 7))
            {
                return null;
            }
            double[] v = r.Values;
            GeoCylinder cylinder = new GeoCylinder();
            cylinder.XYZIJKR(v[index], v[index + 1], v[index + 2], v[index + 3], v[index + 4], v[index + 5], v[index + 6]);
            return cylinder;
        }

        /// <summary>A vector from the numbers i, j, k at index (null when absent).</summary>
        internal static GeoVector Vector(ToleranceResult r, int index)
        {
            return Has(r, index, 3) ? new GeoVector(r.Values[index], r.Values[index + 1], r.Values[index + 2]) : null;
        }

        /// <summary>A point from the numbers x, y, z at index (null when absent).</summary>
        internal static GeoPoint Point(ToleranceResult r, int index)
        {
            return Has(r, index, 3) ? new GeoPoint(r.Values[index], r.Values[index + 1], r.Values[index + 2]) : null;
        }

        /// <summary>A unit vector from the numbers i, j, k at index (null when absent).</summary>
        internal static GeoUnitVector UnitVector(ToleranceResult r, int index)
        {
            return Has(r, index, 3) ? new GeoUnitVector(r.Values[index], r.Values[index + 1], r.Values[index + 2]) : null;
        }

        /// <summary>
        /// A comp point from the numbers actual x, y, z, i, j, k then nominal x, y, z, i, j, k at
        /// index (null when absent).
        /// </summary>
        internal static CompPt CompPoint(ToleranceResult r, int index)
        {
            if (!Has(r, index, 12))
            {
                return null;
            }
            return new CompPt(Point(r, index), UnitVector(r, index + 3), Point(r, index + 6), UnitVector(r, index + 9));
        }
    }

    /// <summary>
    /// A vector value kept by a state (i, j, k), null while unset.
    /// </summary>
    internal static class StateVector
    {
        internal static double[] From(GeoUnitVector v)
        {
            return v == null ? null : new double[] { v.ComponentI, v.ComponentJ, v.ComponentK };
        }

        internal static GeoUnitVector To(double[] v)
        {
            return v == null ? null : new GeoUnitVector(v[0], v[1], v[2]);
        }

        internal static double[] From(GeoPoint p)
        {
            return p == null ? null : new double[] { p.X, p.Y, p.Z };
        }

        internal static GeoPoint ToPoint(double[] p)
        {
            return p == null ? null : new GeoPoint(p[0], p[1], p[2]);
        }
    }
}

namespace GDTAnalysis
{
    // ------------------------------------------------------------------------------------------
    // Orientation: IGDTOrientation <- CGDTAngularity, CGDTParallelism, CGDTPerpendicularity
    // ------------------------------------------------------------------------------------------

    public unsafe partial struct IGDTOrientation
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTAngularity
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTParallelism
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTPerpendicularity
    {
        public IntPtr m_state;
    }

    /// <summary>
    /// State of every orientation tolerance (IGDTOrientation). The tolerance value, modifier,
    /// projected zone and MAX tolerance values are kept by the GeometricToleranceState and
    /// WithDatumsState bases.
    /// </summary>
    internal abstract class OrientationState : WithDatumsState
    {
        /// <summary>Zone types, same numbers as GdtOrientation.GdtOrientationZoneType.</summary>
        internal const int CylindricalZone = 0;
        internal const int PlanarZone = 1;

        internal int ZoneType;
        internal int DesiredPlaneEvalTech;
        internal bool IsEachElement;
        internal double[] EachElementPlaneNormal;

        /// <summary>
        /// A planar zone or a zone of line elements needs the planar zone vector unless the
        /// toleranced feature is itself a plane, whose normal sets the zone; a cylindrical zone
        /// does not need it.
        /// </summary>
        internal override GDTDirectionVectorSpecification IsPlanarZoneVectorRequired()
        {
            if (ZoneType == CylindricalZone || (ZoneType == PlanarZone && FeatureIsPlanar))
            {
                return GDTDirectionVectorSpecification.GDT_VECTOR_NOT_REQUIRED;
            }
            return GDTDirectionVectorSpecification.GDT_VECTOR_REQUIRED;
        }

        internal const int LineElementsZone = 2;

        /// <summary>
        /// The basic angle (0 .. pi/2) between the feature's direction and the primary datum's: a
        /// plane counts by its normal, an axis by its direction.
        /// </summary>
        protected abstract unsafe bool BasicAngle(FeatureElement feature, FeatureElement datum, CCommandErrorQueue* errs, out double angle);

        /// <summary>An orientation is to datums: it cannot be checked or evaluated without them.</summary>
        internal override bool RequiresDatums
        {
            get { return true; }
        }

        /// <summary>
        /// Checks the feature and datums; with checkSemantics also that the nominal feature lies at
        /// the kind of angle to the primary datum the tolerance is for (configuration thresholds).
        /// </summary>
        internal override unsafe bool Check(GDTStandard std, bool checkSemantics, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            if (!base.Check(std, checkSemantics, errs, cfg))
            {
                return false;
            }
            FeatureElement f = ToleranceGeometry.Element(Feature, GDTActualNominal.GDT_NOMINAL), d;
            if (!checkSemantics || f.Kind == ElementKind.None || !ToleranceGeometry.TierElement(Datums[0], GDTActualNominal.GDT_NOMINAL, null, out d) || d.Kind == ElementKind.Centre)
            {
                return true;
            }
            ConfigurationState c = Module1.ConfigurationOf(cfg);
            double sin = f.Direction.Cross(d.Direction).Length, cos = Math.Abs(f.Direction.Dot(d.Direction));
            // Parallelism and perpendicularity allow the semantics angle off their kind; angularity
            // must be neither parallel nor perpendicular by the CheckPerStandard thresholds.
            bool own = this is ParallelismState || this is PerpendicularityState;
            double semantics = Math.Sin(Math.Min(Math.Abs(c.PerpendicularityParallelismSemanticsAngle), Math.PI / 2));
            bool parallel = sin <= (own ? semantics : c.CheckPerStandardParallel), perpendicular = cos <= (own ? semantics : c.CheckPerStandardPerpendicular);
            bool sameKind = f.Kind == d.Kind;
            bool ok = this is ParallelismState ? (sameKind ? parallel : perpendicular)
                : this is PerpendicularityState ? (sameKind ? perpendicular : parallel)
                : !parallel && !perpendicular;
            if (!ok)
            {
                Module1.AddError(errs, "The nominal feature does not lie at the angle to the datum that this tolerance controls.");
            }
            return ok;
        }

        /// <summary>
        /// The zone is set at the basic angle to the datums; the deviation is the spread across
        /// the zone of the surface's points (of each line element, one result per element) or of
        /// the axis' end points (extended to the projected zone when it is enabled).
        /// </summary>
        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            Results.Clear();
            InvalidCrossSectionFound = false;
            if (!HasValidFeature(errs, "tolerance"))
            {
                return false;
            }
            FeatureElement f = ToleranceGeometry.Actual(Feature, errs);
            if (f.Kind != ElementKind.Plane && f.Kind != ElementKind.Axis)
            {
                Module1.AddError(errs, "The feature has no actual plane or axis to orient.");
                return false;
            }
            FeatureElement d1;
            DatumThresholds th = DatumThresholds.Of(cfg, std);
            if (!ToleranceGeometry.TierElement(Datums[0], GDTActualNominal.GDT_ACTUAL, th, errs, out d1) || d1.Kind == ElementKind.Centre)
            {
                Module1.AddError(errs, "The orientation tolerance needs a primary datum with a direction.");
                return false;
            }
            Vec3 ideal;
            if (!IdealDirection(f, d1, th, errs, out ideal))
            {
                return false;
            }
            double zone = ToleranceGeometry.Zone(this, IsMaxTolerance);
            return f.Kind == ElementKind.Plane ? EvaluateSurface(f, ideal, zone, errs) : EvaluateAxis(f, ideal, zone, errs);
        }

        /// <summary>
        /// The direction the feature's normal or axis would have at the basic angle to the primary
        /// datum, turned about the datum towards the actual feature; with a secondary datum and the
        /// nominals, the nominal direction carried into the actual datum frame.
        /// </summary>
        private unsafe bool IdealDirection(FeatureElement f, FeatureElement d1, DatumThresholds th, CCommandErrorQueue* errs, out Vec3 ideal)
        {
            ideal = new Vec3();
            double angle;
            if (!BasicAngle(f, d1, errs, out angle))
            {
                return false;
            }
            Vec3 a = d1.Direction.Dot(f.Direction) < 0 ? -d1.Direction : d1.Direction;
            if (angle < 1e-12)
            {
                ideal = a;
                return true;
            }
            FeatureElement fn = ToleranceGeometry.Element(Feature, GDTActualNominal.GDT_NOMINAL), n1, n2, d2;
            if (fn.Kind != ElementKind.None && ToleranceGeometry.TierElement(Datums[1], GDTActualNominal.GDT_ACTUAL, th, null, out d2)
                && ToleranceGeometry.TierElement(Datums[0], GDTActualNominal.GDT_NOMINAL, null, out n1)
                && ToleranceGeometry.TierElement(Datums[1], GDTActualNominal.GDT_NOMINAL, null, out n2)
                && d2.Kind != ElementKind.Centre && n1.Kind != ElementKind.Centre && n2.Kind != ElementKind.Centre)
            {
                Vec3[] nominal = Frame(n1.Direction, n2.Direction);
                Vec3[] actual = Frame(d1.Direction.Dot(n1.Direction) < 0 ? -d1.Direction : d1.Direction, d2.Direction.Dot(n2.Direction) < 0 ? -d2.Direction : d2.Direction);
                if (nominal != null && actual != null)
                {
                    ideal = actual[0] * fn.Direction.Dot(nominal[0]) + actual[1] * fn.Direction.Dot(nominal[1]) + actual[2] * fn.Direction.Dot(nominal[2]);
                    ideal = ideal.Dot(f.Direction) < 0 ? -ideal : ideal;
                    return true;
                }
            }
            Vec3 e = f.Direction - a * f.Direction.Dot(a);
            e = e.Length > 1e-12 ? e.Normalized() : a.AnyPerpendicular();
            ideal = a * Math.Cos(angle) + e * Math.Sin(angle);
            return true;
        }

        /// <summary>The right-handed frame of a primary and a secondary direction (null when they are parallel).</summary>
        private static Vec3[] Frame(Vec3 primary, Vec3 secondary)
        {
            Vec3 y = secondary - primary * secondary.Dot(primary);
            return y.Length < 1e-9 ? null : new[] { primary, y.Normalized(), primary.Cross(y.Normalized()) };
        }

        private unsafe bool EvaluateSurface(FeatureElement f, Vec3 ideal, double zone, CCommandErrorQueue* errs)
        {
            List<Vec3> pts = ToleranceGeometry.Points(Feature);
            bool actualPlane = DesiredPlaneEvalTech == 0;
            if (!IsEachElement && ZoneType != LineElementsZone)
            {
                if (actualPlane)
                {
                    pts = pts.ConvertAll(p => p - f.Direction * (p - f.Location).Dot(f.Direction));
                }
                if (pts.Count < 2)
                {
                    Module1.AddError(errs, "The feature has no points.");
                    return false;
                }
                AddSpread(pts, ideal, zone);
                return true;
            }
            double[] cut = EachElementPlaneNormal ?? PlanarZoneVector;
            if (cut == null)
            {
                Module1.AddError(errs, "Line elements need the each element plane normal or the planar zone vector.");
                return false;
            }
            Vec3 c = new Vec3(cut[0], cut[1], cut[2]).Normalized(), m = ideal - c * ideal.Dot(c);
            if (m.Length < 1e-9)
            {
                Module1.AddError(errs, "The line element planes are normal to the zone.");
                return false;
            }
            foreach (List<int> element in ToleranceGeometry.Sections(FittingKernel.PlaneDistances(pts, new Vec3(), c), CrossSectionCriteria))
            {
                List<Vec3> ep = ToleranceGeometry.Pick(pts, element);
                Vec3 o, d;
                if (ep.Count < 2 || !FittingKernel.FitLine(ep, out o, out d))
                {
                    InvalidCrossSectionFound = true;
                    continue;
                }
                AddSpread(actualPlane ? ep.ConvertAll(p => o + d * (p - o).Dot(d)) : ep, m.Normalized(), zone);
            }
            if (Results.Count == 0)
            {
                Module1.AddError(errs, "No line element holds two points.");
                return false;
            }
            return true;
        }

        private unsafe bool EvaluateAxis(FeatureElement f, Vec3 ideal, double zone, CCommandErrorQueue* errs)
        {
            double[] s = FittingKernel.PlaneDistances(ToleranceGeometry.Points(Feature), f.Location, f.Direction);
            if (s.Length < 2 || FittingKernel.Range(s) < 1e-9)
            {
                Module1.AddError(errs, "The axis has no length: its points do not extend along it.");
                return false;
            }
            Vec3 e1 = f.Location + f.Direction * ToleranceGeometry.Min(s), e2 = f.Location + f.Direction * ToleranceGeometry.Max(s);
            if (ProjectedZoneEnabled)
            {
                FeatureElement nominal = ToleranceGeometry.Element(Feature, GDTActualNominal.GDT_NOMINAL);
                Vec3 up = nominal.Kind == ElementKind.Axis && nominal.Direction.Dot(f.Direction) < 0 ? -f.Direction : f.Direction;
                up = ProjectedZoneFromTop ? up : -up;
                Vec3 top = (e2 - e1).Dot(up) > 0 ? e2 : e1;
                e1 = top + up * (NearSideProjectedZoneEnabled ? NearSideProjectedZoneValue : 0.0);
                e2 = e1 + up * ProjectedZoneValue;
            }
            Vec3 w = e2 - e1, error;
            if (ZoneType == CylindricalZone)
            {
                error = w - ideal * w.Dot(ideal);
            }
            else
            {
                double[] pv = PlanarZoneVector ?? EachElementPlaneNormal;
                Vec3 m = pv == null ? new Vec3() : new Vec3(pv[0], pv[1], pv[2]);
                m = m - ideal * m.Dot(ideal);
                if (m.Length < 1e-9)
                {
                    Module1.AddError(errs, "The planar zone needs a planar zone vector across the axis.");
                    return false;
                }
                m = m.Normalized();
                error = m * w.Dot(m);
            }
            double dev = error.Length;
            Results.Add(ToleranceGeometry.Result(Feature, new[] { e1, e2 }, dev, Math.Max(0.0, dev - zone), zone, error.X, error.Y, error.Z));
            return true;
        }

        /// <summary>Adds the spread of the points along the zone normal m.</summary>
        private void AddSpread(List<Vec3> pts, Vec3 m, double zone)
        {
            double[] h = FittingKernel.PlaneDistances(pts, new Vec3(), m);
            double dev = FittingKernel.Range(h);
            Vec3 error = m * dev;
            Results.Add(ToleranceGeometry.Result(Feature, ToleranceGeometry.Extremes(pts, h), dev, Math.Max(0.0, dev - zone), zone, error.X, error.Y, error.Z));
        }
    }

    internal sealed class AngularityState : OrientationState
    {
        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_ANGULARITY_C; }
        }

        /// <summary>The angle between the nominal feature and the nominal primary datum.</summary>
        protected override unsafe bool BasicAngle(FeatureElement feature, FeatureElement datum, CCommandErrorQueue* errs, out double angle)
        {
            angle = 0;
            FeatureElement f = ToleranceGeometry.Element(Feature, GDTActualNominal.GDT_NOMINAL), d;
            if (f.Kind == ElementKind.None || !ToleranceGeometry.TierElement(Datums[0], GDTActualNominal.GDT_NOMINAL, null, out d) || d.Kind == ElementKind.Centre)
            {
                Module1.AddError(errs, "Angularity takes its basic angle from the nominal feature and the nominal primary datum.");
                return false;
            }
            angle = Math.Acos(Math.Min(1.0, Math.Abs(f.Direction.Dot(d.Direction))));
            return true;
        }
    }

    internal sealed class ParallelismState : OrientationState
    {
        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_PARALLELISM_C; }
        }

        /// <summary>Parallel: 0 between two normals or two axes, 90 degrees between a normal and an axis.</summary>
        protected override unsafe bool BasicAngle(FeatureElement feature, FeatureElement datum, CCommandErrorQueue* errs, out double angle)
        {
            angle = feature.Kind == datum.Kind ? 0.0 : Math.PI / 2;
            return true;
        }
    }

    internal sealed class PerpendicularityState : OrientationState
    {
        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_PERPENDICULARITY_C; }
        }

        /// <summary>Perpendicular: 90 degrees between two normals or two axes, 0 between a normal and an axis.</summary>
        protected override unsafe bool BasicAngle(FeatureElement feature, FeatureElement datum, CCommandErrorQueue* errs, out double angle)
        {
            angle = feature.Kind == datum.Kind ? Math.PI / 2 : 0.0;
            return true;
        }
    }
}

internal partial class Module1
{
    /// <summary>Constructs a CGDTAngularity in place (1640 bytes).</summary>
    internal static unsafe GDTAnalysis.CGDTAngularity* ConstructAngularity(GDTAnalysis.CGDTAngularity* p)
    {
        return AttachState(p, new GDTAnalysis.AngularityState());
    }

    internal static unsafe GDTAnalysis.CGDTParallelism* ConstructParallelism(GDTAnalysis.CGDTParallelism* p)
    {
        return AttachState(p, new GDTAnalysis.ParallelismState());
    }

    internal static unsafe GDTAnalysis.CGDTPerpendicularity* ConstructPerpendicularity(GDTAnalysis.CGDTPerpendicularity* p)
    {
        return AttachState(p, new GDTAnalysis.PerpendicularityState());
    }

    internal static unsafe int IsPlanarZoneVectorRequired(GDTAnalysis.CGDTAngularity* p)
    {
        GDTAnalysis.OrientationState s = GetState<GDTAnalysis.OrientationState>(p);
        return s == null ? 0 : (int)s.IsPlanarZoneVectorRequired();
    }

    internal static unsafe int IsPlanarZoneVectorRequired(GDTAnalysis.CGDTParallelism* p)
    {
        GDTAnalysis.OrientationState s = GetState<GDTAnalysis.OrientationState>(p);
        return s == null ? 0 : (int)s.IsPlanarZoneVectorRequired();
    }

    internal static unsafe int IsPlanarZoneVectorRequired(GDTAnalysis.CGDTPerpendicularity* p)
    {
        GDTAnalysis.OrientationState s = GetState<GDTAnalysis.OrientationState>(p);
        return s == null ? 0 : (int)s.IsPlanarZoneVectorRequired();
    }

    /// <summary>IGDTOrientation InvalidCrossSectionFound.</summary>
    internal static unsafe bool IGDTOrientation_InvalidCrossSectionFound(GDTAnalysis.IGDTOrientation* p)
    {
        GDTAnalysis.OrientationState s = GetState<GDTAnalysis.OrientationState>(p);
        return s != null && s.InvalidCrossSectionFound;
    }

    /// <summary>IGDTOrientation IsMaxTolerance.</summary>
    internal static unsafe bool IGDTOrientation_IsMaxTolerance(GDTAnalysis.IGDTOrientation* p)
    {
        GDTAnalysis.OrientationState s = GetState<GDTAnalysis.OrientationState>(p);
        return s != null && s.IsMaxTolerance;
    }

    /// <summary>IGDTOrientation ProjectedZoneFromTop.</summary>
    internal static unsafe bool IGDTOrientation_ProjectedZoneFromTop(GDTAnalysis.IGDTOrientation* p)
    {
        GDTAnalysis.OrientationState s = GetState<GDTAnalysis.OrientationState>(p);
        return s != null && s.ProjectedZoneFromTop;
    }

    /// <summary>IGDTOrientation ProjectedZoneEnabled.</summary>
    internal static unsafe bool IGDTOrientation_ProjectedZoneEnabled(GDTAnalysis.IGDTOrientation* p)
    {
        GDTAnalysis.OrientationState s = GetState<GDTAnalysis.OrientationState>(p);
        return s != null && s.ProjectedZoneEnabled;
    }
}

namespace GDTAnalysis
{
    // ------------------------------------------------------------------------------------------
    // Form: CGDTFlatness (IGDTFlatness), CGDTStraightness, CGDTCircularity, CGDTCylindricity
    // ------------------------------------------------------------------------------------------

    public unsafe partial struct IGDTFlatness
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTFlatness
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTStraightness
    {
        public IntPtr m_state;

        private StraightnessState State
        {
            get { return Module1.GetState<StraightnessState>(m_state); }
        }

        public bool PerUnitLength()
        {
            return State.PerUnitLength;
        }

        public bool InvalidCrossSectionFound()
        {
            return State.InvalidCrossSectionFound;
        }

        public bool IsMaxTolerance()
        {
            return State.IsMaxTolerance;
        }

        public int IsPlanarZoneVectorRequired()
        {
            return (int)State.IsPlanarZoneVectorRequired();
        }
    }

    public unsafe partial struct CGDTCircularity
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCylindricity
    {
        public IntPtr m_state;
    }

    /// <summary>
    /// State shared by the form tolerances: the evaluation technique (same numbers in every
    /// Gdt*EvalTech enum: minimum separation ... maximum inscribe) and the cross section flag; the
    /// tolerance value and the results are kept by the GeometricToleranceState base.
    /// </summary>
    internal abstract class FormToleranceState : GeometricToleranceState
    {
        internal int EvaluationTechnique;
        internal bool InvalidCrossSectionFound;
        /// <summary>
        /// The configuration Evaluate was given (the object's, else the global one): the minimum
        /// separation tolerances of the fits, StopEvaluation between sections and the spacing
        /// minimums of a plane and a line (flatness, straightness).
        /// </summary>
        protected ConfigurationState Configuration;

        /// <summary>
        /// Form = the range of the residuals of the feature's points about the element fitted with
        /// the evaluation technique (see ToleranceGeometry.Deviation).
        /// </summary>
        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            Results.Clear();
            InvalidCrossSectionFound = false;
            Configuration = Module1.ConfigurationOf(cfg);
            if (!HasValidFeature(errs, "tolerance"))
            {
                return false;
            }
            if (!EvaluateForm(ToleranceGeometry.Points(Feature), errs))
            {
                return false;
            }
            if (Results.Count == 0)
            {
                Module1.AddError(errs, "No cross section of the feature holds enough points.");
                return false;
            }
            return true;
        }

        protected abstract unsafe bool EvaluateForm(List<Vec3> pts, CCommandErrorQueue* errs);

        protected FitTechnique Technique
        {
            get { return ToleranceGeometry.Technique(EvaluationTechnique); }
        }

        /// <summary>The feature's actual element (fitted on demand); Kind None with a message when it has none.</summary>
        protected unsafe FeatureElement ActualElement(CCommandErrorQueue* errs)
        {
            FeatureElement e = ToleranceGeometry.Actual(Feature, errs);
            if (e.Kind == ElementKind.None)
            {
                Module1.AddError(errs, "The feature has no actual geometry to evaluate the tolerance on.");
            }
            return e;
        }

        /// <summary>A circle fitted in its plane (normal given, or fitted when null), with its residuals.</summary>
        protected bool Circle(List<Vec3> pts, Vec3? normal, out Vec3 centre, out Vec3 n, out double radius, out double[] r)
        {
            r = null;
            if (!FittingKernel.FitCircle(pts, Technique, normal, null, null, out centre, out n, out radius, new FitStops { Zone = Configuration.MinimumSeparationCircleTolerance }))
            {
                return false;
            }
            Vec3 c = centre, nn = n;
            double rr = radius;
            r = pts.ConvertAll(p => { Vec3 w = p - c; return (w - nn * w.Dot(nn)).Length - rr; }).ToArray();
            return true;
        }
    }

    internal sealed class FlatnessState : FormToleranceState
    {
        internal int ZoneType;
        internal bool PerUnitArea;
        internal bool OpposedPointsNotFound;
        internal int PerUnitAreaType;
        internal double PerUnitAreaLength;
        internal double PerUnitAreaLengthStepOverPercent;
        internal double PerUnitAreaWidth;
        internal double PerUnitAreaWidthStepOverPercent;
        internal double PerUnitAreaDiameter;
        internal double[] PerUnitAreaLengthDirection;

        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_FLATNESS_C; }
        }

        /// <summary>
        /// Surface flatness of the points, or planar median flatness of the mid points of opposed
        /// points; per unit area, the flatness of the worst unit area. Points that are no plane by
        /// the configuration's spacing and width (MeasuredFit.Spaced) fail it.
        /// </summary>
        protected override unsafe bool EvaluateForm(List<Vec3> pts, CCommandErrorQueue* errs)
        {
            OpposedPointsNotFound = false;
            if (ZoneType == 1)
            {
                pts = MedianPoints(pts);
                if (pts.Count == 0)
                {
                    OpposedPointsNotFound = true;
                    Module1.AddError(errs, "No opposed points were found for the median plane.");
                    return false;
                }
            }
            Vec3 outward = new Vec3();
            foreach (CompPointData c in Feature.GetCompPoints())
            {
                outward = outward + c.ActNormal;
            }
            Vec3 o, n;
            double[] d;
            if (!Flatness(pts, outward, out o, out n, out d))
            {
                Module1.AddError(errs, "Flatness needs at least three points that are not on one line.");
                return false;
            }
            if (!MeasuredFit.Spaced(pts, true, "Plane", errs, Configuration))
            {
                return false;
            }
            List<Vec3> area = pts;
            if (PerUnitArea && !WorstArea(pts, n, outward, ref area, errs))
            {
                return false;
            }
            if (area != pts)
            {
                Flatness(area, outward, out o, out n, out d);
            }
            double dev = ToleranceGeometry.Deviation(d, EvaluationTechnique);
            Results.Add(ToleranceGeometry.Result(Feature, ToleranceGeometry.Extremes(area, d), dev, Math.Max(0.0, dev - Tolerance), Tolerance, o.X, o.Y, o.Z, n.X, n.Y, n.Z));
            return true;
        }

        /// <summary>
        /// The fitted plane (normal to the outward side) and the points' distances from it: least
        /// squares, or tilted to the least range and placed on the outer (minimum circumscribed),
        /// inner (maximum inscribed) or middle (minimum zone) of the points.
        /// </summary>
        private bool Flatness(List<Vec3> pts, Vec3 outward, out Vec3 o, out Vec3 n, out double[] d)
        {
            d = null;
            FitTechnique technique = Technique == FitTechnique.MinimumCircumscribed ? FitTechnique.MinimumZoneOuter
                : Technique == FitTechnique.MaximumInscribed ? FitTechnique.MinimumZoneInner : Technique;
            if (!FittingKernel.FitPlane(pts, technique, outward, out o, out n, new FitStops { Zone = Configuration.MinimumSeparationPlaneTolerance }))
            {
                return false;
            }
            d = FittingKernel.PlaneDistances(pts, o, n);
            return true;
        }

        /// <summary>
        /// The mid points of the opposed points: the points on the two sides of the median plane
        /// (told apart by their normals) paired with the nearest point across, within the opposed
        /// criteria when it is set. OpposedPointsNotFound tells that some point has no partner.
        /// </summary>
        private List<Vec3> MedianPoints(List<Vec3> pts)
        {
            List<Vec3> medians = new List<Vec3>();
            Vec3 o, n;
            if (!FittingKernel.FitPlane(pts, out o, out n))
            {
                return medians;
            }
            List<CompPointData> comp = Feature.GetCompPoints();
            List<Vec3> a = new List<Vec3>(), b = new List<Vec3>();
            for (int i = 0; i < pts.Count; i++)
            {
                double side = comp.Count == pts.Count && comp[i].ActNormal.Length > 0 ? comp[i].ActNormal.Dot(n) : (pts[i] - o).Dot(n);
                (side >= 0 ? a : b).Add(pts[i]);
            }
            foreach (Vec3 p in a)
            {
                double best = double.MaxValue;
                Vec3 partner = p;
                foreach (Vec3 q in b)
                {
                    Vec3 w = q - p;
                    double lateral = (w - n * w.Dot(n)).Length;
                    if (lateral < best)
                    {
                        best = lateral;
                        partner = q;
                    }
                }
                if (b.Count > 0 && (OpposedCriteria <= 0 || best <= OpposedCriteria))
                {
                    medians.Add((p + partner) * 0.5);
                }
                else
                {
                    OpposedPointsNotFound = true;
                }
            }
            return medians;
        }

        /// <summary>
        /// The points of the unit area (rectangle length x width along the length direction, or
        /// circle of the diameter), stepped over the surface, whose flatness is largest.
        /// </summary>
        private unsafe bool WorstArea(List<Vec3> pts, Vec3 n, Vec3 outward, ref List<Vec3> worst, CCommandErrorQueue* errs)
        {
            bool circular = PerUnitAreaType == 1;
            double length = circular ? PerUnitAreaDiameter : PerUnitAreaLength;
            double width = circular ? PerUnitAreaDiameter : PerUnitAreaWidth > 0 ? PerUnitAreaWidth : PerUnitAreaLength;
            if (length <= 0)
            {
                Module1.AddError(errs, "The unit area has no size.");
                return false;
            }
            Vec3 u = n.AnyPerpendicular();
            if (PerUnitAreaLengthDirection != null)
            {
                Vec3 l = new Vec3(PerUnitAreaLengthDirection[0], PerUnitAreaLengthDirection[1], PerUnitAreaLengthDirection[2]);
                l = l - n * l.Dot(n);
                u = l.Length > ToleranceGeometry.Tiny ? l.Normalized() : u;
            }
            Vec3 v = n.Cross(u), c = FittingKernel.Centroid(pts);
            double[] s = FittingKernel.PlaneDistances(pts, c, u), t = FittingKernel.PlaneDistances(pts, c, v);
            double worstDev = -1;
            List<double> s0 = new List<double>(), t0 = new List<double>();
            List<List<int>> rows = ToleranceGeometry.Windows(s, length, PerUnitAreaLengthStepOverPercent, s0);
            List<List<int>> columns = ToleranceGeometry.Windows(t, width, circular ? PerUnitAreaLengthStepOverPercent : PerUnitAreaWidthStepOverPercent, t0);
            for (int a = 0; a < rows.Count; a++)
            {
                for (int b = 0; b < columns.Count; b++)
                {
                    double cs = s0[a] + length / 2, ct = t0[b] + width / 2;
                    List<int> area = rows[a].FindAll(i => columns[b].Contains(i)
                        && (!circular || (s[i] - cs) * (s[i] - cs) + (t[i] - ct) * (t[i] - ct) <= length * length / 4 * (1 + 1e-9)));
                    Vec3 o, nn;
                    double[] d;
                    List<Vec3> ap = ToleranceGeometry.Pick(pts, area);
                    if (area.Count >= 3 && Flatness(ap, outward, out o, out nn, out d) && ToleranceGeometry.Deviation(d, EvaluationTechnique) > worstDev)
                    {
                        worstDev = ToleranceGeometry.Deviation(d, EvaluationTechnique);
                        worst = ap;
                    }
                }
            }
            if (worstDev < 0)
            {
                Module1.AddError(errs, "No unit area holds three points.");
                return false;
            }
            return true;
        }
    }

    internal sealed class StraightnessState : FormToleranceState
    {
        /// <summary>Zone types, same numbers as GdtStraightness.GdtStraightnessZoneType.</summary>
        internal const int CylindricalZone = 0;

        internal int ZoneType;
        internal bool PerUnitLength;
        internal double PerUnitLengthDistance;
        internal double PerUnitLengthStepOverPercent;
        internal bool IsMaxTolerance;

        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_STRAIGHTNESS_C; }
        }

        /// <summary>
        /// A cylindrical zone about a median line needs no direction; a planar median zone and
        /// surface line elements are set by the planar zone vector.
        /// </summary>
        internal override GDTDirectionVectorSpecification IsPlanarZoneVectorRequired()
        {
            return ZoneType == CylindricalZone ? GDTDirectionVectorSpecification.GDT_VECTOR_NOT_REQUIRED : GDTDirectionVectorSpecification.GDT_VECTOR_REQUIRED;
        }

        /// <summary>
        /// Cylindrical zone: 2 x the largest distance of the line's points (of a cylinder or cone:
        /// the centres of its cross sections, the derived median line) from the fitted line.
        /// Planar median zone: the range across the line along the planar zone vector. Surface
        /// line elements: the points cut by planes normal to the planar zone vector, one result per
        /// element, each the range across its line within its plane. Per unit length: the worst
        /// window of that length along the line. A line (or median line) whose points are no line
        /// by the configuration's spacing (MeasuredFit.Spaced) fails it.
        /// </summary>
        protected override unsafe bool EvaluateForm(List<Vec3> pts, CCommandErrorQueue* errs)
        {
            Vec3? vector = PlanarZoneVector == null ? null : new Vec3(PlanarZoneVector[0], PlanarZoneVector[1], PlanarZoneVector[2]).Normalized();
            if (ZoneType != CylindricalZone && !vector.HasValue)
            {
                Module1.AddError(errs, "The straightness zone needs the planar zone vector.");
                return false;
            }
            double zone = ToleranceGeometry.Zone(this, IsMaxTolerance);
            if (ZoneType == 2)
            {
                List<List<int>> elements = ToleranceGeometry.Sections(FittingKernel.PlaneDistances(pts, new Vec3(), vector.Value), CrossSectionCriteria);
                foreach (List<int> element in elements)
                {
                    if (elements.Count > 1 && EvaluationStopped(errs, Configuration))
                    {
                        return false;
                    }
                    if (element.Count < 3)
                    {
                        InvalidCrossSectionFound = true;
                        continue;
                    }
                    AddLine(ToleranceGeometry.Pick(pts, element), vector, zone);
                }
                return true;
            }
            if (Feature is SimpleCylinderState || Feature is SimpleConeState)
            {
                FeatureElement axis = ActualElement(errs);
                if (axis.Kind == ElementKind.None)
                {
                    return false;
                }
                List<Vec3> medians = new List<Vec3>();
                List<List<int>> sections = ToleranceGeometry.Sections(FittingKernel.PlaneDistances(pts, axis.Location, axis.Direction), CrossSectionCriteria);
                foreach (List<int> section in sections)
                {
                    Vec3 c, n;
                    double radius;
                    double[] r;
                    if (sections.Count > 1 && EvaluationStopped(errs, Configuration))
                    {
                        return false;
                    }
                    if (section.Count < 3 || !Circle(ToleranceGeometry.Pick(pts, section), axis.Direction, out c, out n, out radius, out r))
                    {
                        InvalidCrossSectionFound = true;
                        continue;
                    }
                    medians.Add(c);
                }
                pts = medians;
            }
            if (pts.Count >= 2 && !MeasuredFit.Spaced(pts, false, "Line", errs, Configuration))
            {
                return false;
            }
            if (pts.Count < 2 || !AddLine(pts, ZoneType == CylindricalZone ? null : vector, zone))
            {
                Module1.AddError(errs, "Straightness needs at least two distinct points on the line.");
                return false;
            }
            return true;
        }

        /// <summary>Adds the result of one line (its worst unit length when per unit length is set).</summary>
        private bool AddLine(List<Vec3> pts, Vec3? across, double zone)
        {
            Vec3 o, d;
            double dev;
            List<Vec3> solved;
            if (!Straightness(pts, across, out o, out d, out dev, out solved))
            {
                return false;
            }
            if (PerUnitLength && PerUnitLengthDistance > 0)
            {
                double worst = -1;
                foreach (List<int> w in ToleranceGeometry.Windows(FittingKernel.PlaneDistances(pts, o, d), PerUnitLengthDistance, PerUnitLengthStepOverPercent))
                {
                    Vec3 wo, wd;
                    double wdev;
                    List<Vec3> ws;
                    if (w.Count >= 2 && Straightness(ToleranceGeometry.Pick(pts, w), across, out wo, out wd, out wdev, out ws) && wdev > worst)
                    {
                        worst = wdev;
                        o = wo;
                        d = wd;
                        dev = wdev;
                        solved = ws;
                    }
                }
            }
            Results.Add(ToleranceGeometry.Result(Feature, solved, dev, Math.Max(0.0, dev - zone), zone, o.X, o.Y, o.Z, d.X, d.Y, d.Z));
            return true;
        }

        /// <summary>
        /// The straightness of the points about their line: with no direction, twice the largest
        /// distance from the line (least squares, or the line that makes it least); with a
        /// direction, the residuals along it (made perpendicular to the line, or for a cutting
        /// plane normal the direction within the plane) less the least squares or least range slope.
        /// </summary>
        private bool Straightness(List<Vec3> pts, Vec3? across, out Vec3 o, out Vec3 d, out double dev, out List<Vec3> solved)
        {
            dev = 0;
            solved = null;
            if (!FittingKernel.FitLine(pts, out o, out d))
            {
                return false;
            }
            bool leastSquares = Technique == FitTechnique.LeastSquares;
            double[] r;
            if (!across.HasValue)
            {
                Vec3 o0 = o, d0 = d, u = d.AnyPerpendicular(), v = d.Cross(u);
                Func<double[], Vec3> dir = q => (d0 + u * q[0] + v * q[1]).Normalized();
                Func<double[], Vec3> org = q => o0 + u * q[2] + v * q[3];
                double[] best = leastSquares ? new double[4] : FittingKernel.Minimize(q => ToleranceGeometry.Max(FittingKernel.LineDistances(pts, org(q), dir(q))), new double[4], 1e-3, Configuration.MinimumSeparationLineTolerance);
                o = org(best);
                d = dir(best);
                r = FittingKernel.LineDistances(pts, o, d);
                dev = 2 * ToleranceGeometry.Max(r);
                solved = ToleranceGeometry.Extremes(pts, r);
                return true;
            }
            Vec3 m = ZoneType == 2 ? across.Value.Cross(d) : across.Value - d * across.Value.Dot(d);
            if (m.Length < 1e-9)
            {
                return false;
            }
            m = m.Normalized();
            double[] s = FittingKernel.PlaneDistances(pts, o, d), h = FittingKernel.PlaneDistances(pts, o, m);
            double ss = s.Sum(x => x * x), slope = ss > 0 ? s.Select((x, i) => x * h[i]).Sum() / ss : 0.0;
            Func<double, double[]> residuals = b => h.Select((x, i) => x - b * s[i]).ToArray();
            if (!leastSquares)
            {
                slope = FittingKernel.Minimize(q => FittingKernel.Range(residuals(q[0])), new[] { slope }, 1e-3, Configuration.MinimumSeparationLineTolerance)[0];
            }
            r = residuals(slope);
            d = (d + m * slope).Normalized();
            dev = ToleranceGeometry.Deviation(r, EvaluationTechnique);
            solved = ToleranceGeometry.Extremes(pts, r);
            return true;
        }
    }

    internal sealed class CircularityState : FormToleranceState
    {
        internal int SphereZone;
        internal double[] SphereDirectionVector;

        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_CIRCULARITY_C; }
        }

        /// <summary>
        /// One result per cross section: a circle or arc is one section; a cylinder or cone is cut
        /// normal to its axis; a sphere along the sphere direction vector, in parallel circles or
        /// in radial (meridian) circles. Each section's circle is fitted in its plane; sections of
        /// fewer than three points are skipped and flagged.
        /// </summary>
        protected override unsafe bool EvaluateForm(List<Vec3> pts, CCommandErrorQueue* errs)
        {
            FeatureElement e = ActualElement(errs);
            if (e.Kind == ElementKind.None)
            {
                return false;
            }
            List<List<int>> sections;
            List<Vec3> normals = new List<Vec3>();
            if (Feature is SimpleCircleState)
            {
                sections = new List<List<int>> { Enumerable.Range(0, pts.Count).ToList() };
            }
            else if (e.Kind == ElementKind.Axis)
            {
                sections = ToleranceGeometry.Sections(FittingKernel.PlaneDistances(pts, e.Location, e.Direction), CrossSectionCriteria);
            }
            else if (e.Kind == ElementKind.Centre && SphereDirectionVector != null)
            {
                Vec3 v = new Vec3(SphereDirectionVector[0], SphereDirectionVector[1], SphereDirectionVector[2]).Normalized();
                Vec3 a = v.AnyPerpendicular(), b = v.Cross(a);
                if (SphereZone == 1)
                {
                    sections = ToleranceGeometry.Sections(FittingKernel.PlaneDistances(pts, e.Location, v), CrossSectionCriteria);
                    e.Direction = v;
                }
                else
                {
                    // Meridian planes: by the azimuth about v, as arc length on the sphere (0 .. pi R).
                    double[] keys = pts.ConvertAll(p => { Vec3 w = p - e.Location; double phi = Math.Atan2(w.Dot(b), w.Dot(a)); return (phi < 0 ? phi + Math.PI : phi) * e.Radius; }).ToArray();
                    sections = ToleranceGeometry.Sections(keys, CrossSectionCriteria);
                    foreach (List<int> section in sections)
                    {
                        double phi = section.Average(i => keys[i]) / e.Radius;
                        normals.Add(v.Cross(a * Math.Cos(phi) + b * Math.Sin(phi)).Normalized());
                    }
                }
            }
            else
            {
                Module1.AddError(errs, e.Kind == ElementKind.Centre ? "Circularity of a sphere needs the sphere direction vector." : "Circularity needs a circle, cylinder, cone or sphere.");
                return false;
            }
            for (int k = 0; k < sections.Count; k++)
            {
                if (sections.Count > 1 && EvaluationStopped(errs, Configuration))
                {
                    return false;
                }
                List<Vec3> section = ToleranceGeometry.Pick(pts, sections[k]);
                Vec3 c, n;
                double radius;
                double[] r;
                if (section.Count < 3 || !Circle(section, normals.Count > 0 ? normals[k] : e.Direction, out c, out n, out radius, out r))
                {
                    InvalidCrossSectionFound = true;
                    continue;
                }
                double dev = ToleranceGeometry.Deviation(r, EvaluationTechnique);
                Results.Add(ToleranceGeometry.Result(Feature, ToleranceGeometry.Extremes(section, r), dev, c.X, c.Y, c.Z, n.X, n.Y, n.Z, radius));
            }
            return true;
        }
    }

    internal sealed class CylindricityState : FormToleranceState
    {
        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_CYLINDRICITY_C; }
        }

        /// <summary>The cylinder fitted to the points (started from the feature's actual cylinder).</summary>
        protected override unsafe bool EvaluateForm(List<Vec3> pts, CCommandErrorQueue* errs)
        {
            FeatureElement e = ToleranceGeometry.Actual(Feature, null);
            bool started = e.Kind == ElementKind.Axis && e.Radius > 0;
            FitAxis axis;
            double radius;
            if (!FittingKernel.FitCylinder(pts, Technique, started ? new FitAxis { Point = e.Location, Direction = e.Direction } : null, started ? e.Radius : null, out axis, out radius,
                new FitStops { Zone = Configuration.MinimumSeparationCylinderTolerance }))
            {
                Module1.AddError(errs, "Cylindricity needs at least five points of a cylinder.");
                return false;
            }
            double[] r = FittingKernel.LineDistances(pts, axis.Point, axis.Direction).Select(x => x - radius).ToArray();
            double dev = ToleranceGeometry.Deviation(r, EvaluationTechnique);
            Vec3 p = axis.Point, d = axis.Direction;
            Results.Add(ToleranceGeometry.Result(Feature, ToleranceGeometry.Extremes(pts, r), dev, p.X, p.Y, p.Z, d.X, d.Y, d.Z, radius));
            return true;
        }
    }
}

internal partial class Module1
{
    internal static unsafe GDTAnalysis.CGDTFlatness* ConstructFlatness(GDTAnalysis.CGDTFlatness* p)
    {
        return AttachState(p, new GDTAnalysis.FlatnessState());
    }

    internal static unsafe bool GetPerUnitArea(GDTAnalysis.IGDTFlatness* p)
    {
        GDTAnalysis.FlatnessState s = GetState<GDTAnalysis.FlatnessState>(p);
        return s != null && s.PerUnitArea;
    }

    internal static unsafe bool GetOpposedPointsNotFound(GDTAnalysis.IGDTFlatness* p)
    {
        GDTAnalysis.FlatnessState s = GetState<GDTAnalysis.FlatnessState>(p);
        return s != null && s.OpposedPointsNotFound;
    }

    internal static unsafe GDTAnalysis.CGDTStraightness* ConstructStraightness(GDTAnalysis.CGDTStraightness* p)
    {
        return AttachState(p, new GDTAnalysis.StraightnessState());
    }

    internal static unsafe GDTAnalysis.CGDTCircularity* ConstructCircularity(GDTAnalysis.CGDTCircularity* p)
    {
        return AttachState(p, new GDTAnalysis.CircularityState());
    }

    internal static unsafe bool GetInvalidCrossSectionFound(GDTAnalysis.CGDTCircularity* p)
    {
        GDTAnalysis.CircularityState s = GetState<GDTAnalysis.CircularityState>(p);
        return s != null && s.InvalidCrossSectionFound;
    }

    internal static unsafe GDTAnalysis.CGDTCylindricity* ConstructCylindricity(GDTAnalysis.CGDTCylindricity* p)
    {
        return AttachState(p, new GDTAnalysis.CylindricityState());
    }
}

internal partial class Module1
{
    /// <summary>
    /// Allocation sizes of the tolerances that the first commit creates with `new T()` (no size
    /// written), taken from their nearest relatives: straightness and circularity as flatness.
    /// </summary>
    internal const ulong StraightnessSize = 632;
    internal const ulong CircularitySize = 632;
}

namespace GDTAnalysis
{
    // ------------------------------------------------------------------------------------------
    // Tangency: CGDTTangency (an annotation with an origin feature)
    // ------------------------------------------------------------------------------------------

    public unsafe partial struct CGDTTangency
    {
        public IntPtr m_state;

        /// <summary>Constructs the tangency in this block and returns it.</summary>
        public CGDTTangency* Construct()
        {
            fixed (CGDTTangency* self = &this)
            {
                return Module1.AttachState(self, new TangencyState());
            }
        }
    }

    internal sealed class TangencyState : AnnotationState
    {
        internal FeatureState OriginFeature;

        internal override unsafe bool Check(GDTStandard std, bool checkSemantics, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            if (Feature == null || OriginFeature == null)
            {
                Module1.AddError(errs, "The tangency needs a feature and an origin feature.");
                return false;
            }
            return true;
        }

        /// <summary>The gap of the last evaluation: distance between the elements less the radius.</summary>
        internal double Gap;

        /// <summary>
        /// The gap between the feature and the round origin feature (or the reverse): from a plane,
        /// the distance of the circle's, cylinder's or sphere's centre or axis; from a line, the
        /// distance of the circle's or cylinder's axis or the sphere's centre; less the radius.
        /// True when the features are tangent: the gap (either way) is within the coincidence
        /// distance of the configuration (CheckPerStandardCoincident); else false with a message
        /// that gives the gap.
        /// </summary>
        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            if (!Check(std, false, errs, cfg))
            {
                return false;
            }
            FeatureElement a = ToleranceGeometry.Actual(Feature, errs);
            FeatureElement b = ToleranceGeometry.Actual(OriginFeature, errs);
            if (a.Radius > 0 && b.Radius <= 0)
            {
                FeatureElement t = a;
                a = b;
                b = t;
            }
            if (b.Radius <= 0 || (a.Kind != ElementKind.Plane && (a.Kind != ElementKind.Axis || a.Radius > 0)))
            {
                Module1.AddError(errs, "Tangency needs a plane or line and a circle, cylinder or sphere.");
                return false;
            }
            Vec3 w = b.Location - a.Location;
            double distance;
            if (a.Kind == ElementKind.Plane)
            {
                distance = Math.Abs(w.Dot(a.Direction));
            }
            else if (b.Kind == ElementKind.Centre)
            {
                distance = w.Cross(a.Direction).Length;
            }
            else
            {
                Vec3 c = a.Direction.Cross(b.Direction);
                distance = c.Length < 1e-9 ? w.Cross(a.Direction).Length : Math.Abs(w.Dot(c.Normalized()));
            }
            Gap = distance - b.Radius;
            double coincident = Module1.ConfigurationOf(cfg).CheckPerStandardCoincident;
            if (Math.Abs(Gap) > coincident)
            {
                System.Globalization.CultureInfo invariant = System.Globalization.CultureInfo.InvariantCulture;
                Module1.AddError(errs, "The features are not tangent: the gap between them is " + Gap.ToString("G6", invariant)
                    + ", more than the coincidence distance " + coincident.ToString("G6", invariant) + ".");
                return false;
            }
            return true;
        }
    }
}

namespace GDTAnalysis
{
    // ------------------------------------------------------------------------------------------
    // Profiles: IGDTProfile <- CGDTLineProfile (IGDTLineProfile), CGDTSurfaceProfile,
    // CGDTCompositeLineProfile, CGDTCompositeSurfaceProfile; the subsequent lower tiers
    // ------------------------------------------------------------------------------------------

    public unsafe partial struct IGDTProfile
    {
        public IntPtr m_state;
    }

    /// <summary>
    /// The projector of an external profile (IProfileExtProject); the profile holds none until
    /// one is attached.
    /// </summary>
    public unsafe partial struct ProfileProjector
    {
        public IntPtr m_state;
    }

    public unsafe partial struct IGDTLineProfile
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTLineProfile
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTSurfaceProfile
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCompositeLineProfile
    {
        public IntPtr m_state;

        private CompositeLineProfileState State
        {
            get { return Module1.GetState<CompositeLineProfileState>(m_state); }
        }

        /// <summary>Constructs the composite line profile in the block p (1760 bytes).</summary>
        public static CGDTCompositeLineProfile* Construct(CGDTCompositeLineProfile* p)
        {
            return Module1.AttachState(p, new CompositeLineProfileState());
        }

        public bool get_InvalidCrossSectionFound() { return State.InvalidCrossSectionFound; }

        public bool get_PrimaryInLowerTier() { return State.LowerTier.Primary; }

        public bool get_SecondaryInLowerTier() { return State.LowerTier.Secondary; }

        public bool get_TertiaryInLowerTier() { return State.LowerTier.Tertiary; }

        public bool get_IsStatisticalLowerTier() { return State.LowerTier.IsStatistical; }

        public bool get_IsDynamicProfileLowerTier() { return State.LowerTier.IsDynamicProfile; }

        public bool get_IsTangentPlaneLowerTier() { return State.LowerTier.IsTangentPlane; }

        public int IsPlanarZoneVectorRequired()
        {
            return (int)State.IsPlanarZoneVectorRequired();
        }
    }

    public unsafe partial struct CGDTCompositeSurfaceProfile
    {
        public IntPtr m_state;

        private static ProfileTierState LowerTier(CGDTCompositeSurfaceProfile* p)
        {
            return Module1.GetState<CompositeSurfaceProfileState>(p).LowerTier;
        }

        /// <summary>Allocates and constructs a composite surface profile (null when allocation fails).</summary>
        public static CGDTCompositeSurfaceProfile* CreateCompositeSurfaceProfile()
        {
            CGDTCompositeSurfaceProfile* p = (CGDTCompositeSurfaceProfile*)Module1.@new(Module1.CompositeSurfaceProfileSize);
            return Module1.AttachState(p, new CompositeSurfaceProfileState());
        }

        public static bool GetPrimaryInLowerTier(CGDTCompositeSurfaceProfile* p) { return LowerTier(p).Primary; }

        public static bool GetSecondaryInLowerTier(CGDTCompositeSurfaceProfile* p) { return LowerTier(p).Secondary; }

        public static bool GetTertiaryInLowerTier(CGDTCompositeSurfaceProfile* p) { return LowerTier(p).Tertiary; }

        public static bool GetIsStatisticalLowerTier(CGDTCompositeSurfaceProfile* p) { return LowerTier(p).IsStatistical; }

        public static bool GetIsPerUnitLengthLowerTier(CGDTCompositeSurfaceProfile* p) { return LowerTier(p).IsPerUnitLength; }

        public static bool GetIsDynamicProfileLowerTier(CGDTCompositeSurfaceProfile* p) { return LowerTier(p).IsDynamicProfile; }

        public static bool IsTangentPlaneRequiredLowerTier(CGDTCompositeSurfaceProfile* p) { return LowerTier(p).IsTangentPlane; }

        public static bool GetInvalidCrossSectionFound(CGDTCompositeSurfaceProfile* p)
        {
            return Module1.GetState<CompositeSurfaceProfileState>(p).InvalidCrossSectionFound;
        }

        public static int IsPlanarZoneVectorRequired(CGDTCompositeSurfaceProfile* p)
        {
            return (int)Module1.GetState<CompositeSurfaceProfileState>(p).IsPlanarZoneVectorRequired();
        }
    }

    /// <summary>A composite line profile subsequent lower tier (160 bytes, AllocHGlobal).</summary>
    public unsafe partial struct CCompositeLineProfileSubsequentTier
    {
        public IntPtr m_state;

        private ProfileTierState State
        {
            get { return Module1.GetState<ProfileTierState>(m_state); }
        }

        /// <summary>Constructs the tier in this block and returns it.</summary>
        public CCompositeLineProfileSubsequentTier* Construct()
        {
            fixed (CCompositeLineProfileSubsequentTier* self = &this)
            {
                return Module1.AttachState(self, new ProfileTierState());
            }
        }

        public bool get_Primary() { return State.Primary; }

        public bool get_Secondary() { return State.Secondary; }

        public bool get_Tertiary() { return State.Tertiary; }

        public bool get_IsStatistical() { return State.IsStatistical; }

        public bool get_IsDynamicProfile() { return State.IsDynamicProfile; }

        public bool get_IsTangentPlane() { return State.IsTangentPlane; }
    }

    /// <summary>A composite surface profile subsequent lower tier (184 bytes).</summary>
    public unsafe partial struct CCompositeSurfaceProfileSubsequentTier
    {
        public IntPtr m_state;

        private ProfileTierState State
        {
            get { return Module1.GetState<ProfileTierState>(m_state); }
        }

        public bool Primary { get { return State.Primary; } }

        public bool Secondary { get { return State.Secondary; } }

        public bool Tertiary { get { return State.Tertiary; } }

        public bool IsStatistical { get { return State.IsStatistical; } }

        public bool IsPerUnitLength { get { return State.IsPerUnitLength; } }

        public bool IsDynamicProfile { get { return State.IsDynamicProfile; } }

        public bool IsTangentPlane { get { return State.IsTangentPlane; } }
    }

    /// <summary>
    /// One tier of a composite profile below the upper tier: which datums it repeats, its
    /// tolerance values and flags. The composite profiles keep their first lower tier and the
    /// subsequent tiers in this form.
    /// </summary>
    internal sealed class ProfileTierState : NativeState
    {
        internal bool Primary;
        internal bool Secondary;
        internal bool Tertiary;
        internal bool IsStatistical;
        internal bool IsPerUnitLength;
        internal bool IsDynamicProfile;
        internal bool IsTangentPlane;
        internal double Tolerance;
        internal double OuterToleranceValue;
        internal double PerUnitLengthDistance;
        internal double PerUnitLengthStepOverPercent;
    }

    /// <summary>
    /// State of every profile tolerance (IGDTProfile): the evaluation and zone settings and, for
    /// line profiles, the cross section technique and axis point. The tolerance value and the
    /// results are kept by the GeometricToleranceState base.
    /// </summary>
    internal abstract class ProfileState : WithDatumsState
    {
        internal int EdgePointEvalution;
        internal int ProfileEvaluationTechnique;
        internal int ProfileZoneType;
        internal bool OffsetZone;
        internal bool VariableAngle;
        internal bool IsDynamicProfile;
        internal double OuterToleranceValue;
        internal double OuterToleranceValueLowerTier;
        internal int CrossSectionTechnique;
        internal double[] AxisPoint;

        /// <summary>
        /// The zones the profile is evaluated in: the tolerance itself (located by its datums), then
        /// for a composite profile its lower tiers.
        /// </summary>
        internal virtual List<ProfileTier> Tiers()
        {
            return new List<ProfileTier> { UpperTier() };
        }

        private ProfileTier UpperTier()
        {
            return new ProfileTier
            {
                Tolerance = Tolerance, Outer = OuterToleranceValue, Unequal = OffsetZone || OuterToleranceValue != 0.0, Upper = true,
                Dynamic = IsDynamicProfile, Offset = UzTolZone2Enabled ? UzTolZone2Offset : null
            };
        }

        /// <summary>The upper tier, then the lower tier of a composite profile and its subsequent tiers.</summary>
        protected List<ProfileTier> Tiers(ProfileTierState lower, List<ProfileTierState> subsequent)
        {
            List<ProfileTier> tiers = new List<ProfileTier> { UpperTier() };
            tiers.Add(ProfileTier.Lower(lower, ToleranceLowerTier, OuterToleranceValueLowerTier, OffsetZone));
            foreach (ProfileTierState t in subsequent)
            {
                tiers.Add(ProfileTier.Lower(t, t.Tolerance, t.OuterToleranceValue, OffsetZone));
            }
            return tiers;
        }

        /// <summary>
        /// The cross sections of the points (indexes) with the normal of each section's plane: a
        /// surface profile is one section with no plane.
        /// </summary>
        internal virtual unsafe bool Sections(List<ProfilePoint> pts, CCommandErrorQueue* errs, List<List<int>> sections, List<Vec3?> planes)
        {
            sections.Add(Enumerable.Range(0, pts.Count).ToList());
            planes.Add(null);
            return true;
        }

        /// <summary>Also checks that each lower tier repeats only datums the upper tier has.</summary>
        internal override unsafe bool Check(GDTStandard std, bool checkSemantics, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            if (!base.Check(std, checkSemantics, errs, cfg))
            {
                return false;
            }
            foreach (ProfileTier tier in Tiers())
            {
                for (int t = 0; t < 3; t++)
                {
                    if (!tier.Upper && tier.Repeated[t] && Datums[t].IsEmpty)
                    {
                        Module1.AddError(errs, "A lower tier repeats a datum that the upper tier does not have.");
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Each point's deviation from its nominal along the nominal normal, in the datum reference
        /// frame, after the fit of the motions the zone leaves free (see ProfileEvaluation); one
        /// result per point, per tier, cross section and unit length.
        /// </summary>
        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            Results.Clear();
            InvalidCrossSectionFound = false;
            if (!HasValidFeature(errs, "tolerance"))
            {
                return false;
            }
            return new ProfileEvaluation(this).Run(errs, cfg);
        }
    }

    /// <summary>A line profile: its line elements lie in planes set by the planar zone vector.</summary>
    internal class LineProfileState : ProfileState
    {
        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_LINE_PROFILE_C; }
        }

        internal override GDTDirectionVectorSpecification IsPlanarZoneVectorRequired()
        {
            return GDTDirectionVectorSpecification.GDT_VECTOR_REQUIRED;
        }

        /// <summary>
        /// The line elements: standard sections are cut by planes normal to the planar zone vector;
        /// axis revolve sections are planes through the axis (axis point, planar zone vector), one
        /// per direction about it. Without a planar zone vector the points are one element, in
        /// their plane when they span one.
        /// </summary>
        internal override unsafe bool Sections(List<ProfilePoint> pts, CCommandErrorQueue* errs, List<List<int>> sections, List<Vec3?> planes)
        {
            List<Vec3> nominals = pts.ConvertAll(p => p.Nominal);
            Vec3? v = PlanarZoneVector == null ? null : new Vec3(PlanarZoneVector[0], PlanarZoneVector[1], PlanarZoneVector[2]).Normalized();
            if (CrossSectionTechnique == 1)
            {
                if (!v.HasValue || AxisPoint == null)
                {
                    Module1.AddError(errs, "Axis revolve cross sections need the axis point and the planar zone vector.");
                    return false;
                }
                Vec3 axis = v.Value, a = axis.AnyPerpendicular(), b = axis.Cross(a), o = new Vec3(AxisPoint[0], AxisPoint[1], AxisPoint[2]);
                List<Vec3> radial = nominals.ConvertAll(q => { Vec3 w = q - o; return w - axis * w.Dot(axis); });
                double scale = radial.Average(r => r.Length);
                double[] keys = radial.Select(r => (Math.Atan2(r.Dot(b), r.Dot(a)) + Math.PI) * scale).ToArray();
                foreach (List<int> section in ToleranceGeometry.Sections(keys, CrossSectionCriteria))
                {
                    Vec3 r = new Vec3();
                    section.ForEach(i => r = r + radial[i].Normalized());
                    sections.Add(section);
                    planes.Add(axis.Cross(r).Normalized());
                }
                return true;
            }
            if (v.HasValue)
            {
                foreach (List<int> section in ToleranceGeometry.Sections(FittingKernel.PlaneDistances(nominals, new Vec3(), v.Value), CrossSectionCriteria))
                {
                    sections.Add(section);
                    planes.Add(v);
                }
                return true;
            }
            Vec3 c, n;
            sections.Add(Enumerable.Range(0, pts.Count).ToList());
            planes.Add(FittingKernel.FitPlane(nominals, out c, out n) ? n : null);
            return true;
        }
    }

    internal class SurfaceProfileState : ProfileState
    {
        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_SURFACE_PROFILE_C; }
        }
    }

    internal sealed class CompositeLineProfileState : LineProfileState
    {
        internal readonly ProfileTierState LowerTier = new ProfileTierState();
        internal readonly List<ProfileTierState> SubsequentTiers = new List<ProfileTierState>();

        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C; }
        }

        internal override List<ProfileTier> Tiers()
        {
            return Tiers(LowerTier, SubsequentTiers);
        }
    }

    internal sealed class CompositeSurfaceProfileState : SurfaceProfileState
    {
        internal readonly ProfileTierState LowerTier = new ProfileTierState();
        internal readonly List<ProfileTierState> SubsequentTiers = new List<ProfileTierState>();

        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C; }
        }

        internal override List<ProfileTier> Tiers()
        {
            return Tiers(LowerTier, SubsequentTiers);
        }
    }
}

internal partial class Module1
{
    /// <summary>
    /// Allocation size of the composite surface profile, which the first commit creates without a
    /// size: that of the composite line profile.
    /// </summary>
    internal const ulong CompositeSurfaceProfileSize = 1760;

    internal static unsafe GDTAnalysis.CGDTLineProfile* ConstructLineProfile(GDTAnalysis.CGDTLineProfile* p)
    {
        return AttachState(p, new GDTAnalysis.LineProfileState());
    }

    internal static unsafe bool GetInvalidCrossSectionFound(GDTAnalysis.IGDTLineProfile* p)
    {
        GDTAnalysis.ProfileState s = GetState<GDTAnalysis.ProfileState>(p);
        return s != null && s.InvalidCrossSectionFound;
    }

    internal static unsafe int IsPlanarZoneVectorRequired(GDTAnalysis.CGDTLineProfile* p)
    {
        GDTAnalysis.ProfileState s = GetState<GDTAnalysis.ProfileState>(p);
        return s == null ? 0 : (int)s.IsPlanarZoneVectorRequired();
    }

    internal static unsafe GDTAnalysis.CGDTSurfaceProfile* ConstructSurfaceProfile(GDTAnalysis.CGDTSurfaceProfile* p)
    {
        return AttachState(p, new GDTAnalysis.SurfaceProfileState());
    }

    internal static unsafe GDTAnalysis.CCompositeSurfaceProfileSubsequentTier* ConstructCCompositeSurfaceProfileSubsequentTier(GDTAnalysis.CCompositeSurfaceProfileSubsequentTier* p)
    {
        return AttachState(p, new GDTAnalysis.ProfileTierState());
    }
}

namespace GDTAnalysis
{
    // ------------------------------------------------------------------------------------------
    // Evaluation helpers shared by the form, orientation, tangency and profile tolerances
    // ------------------------------------------------------------------------------------------

    /// <summary>What a feature reduces to: a plane (its normal), an axis (its direction) or a centre.</summary>
    internal enum ElementKind
    {
        None,
        Plane,
        Axis,
        Centre
    }

    /// <summary>A feature reduced to a located element, with its radius (0 when it has none).</summary>
    internal struct FeatureElement
    {
        internal ElementKind Kind;
        internal Vec3 Location;
        internal Vec3 Direction;
        internal double Radius;
    }

    internal static class ToleranceGeometry
    {
        internal const double Tiny = 1e-12;

        internal static double[] Values(Vec3 v) { return new[] { v.X, v.Y, v.Z }; }

        /// <summary>
        /// The actual or nominal geometry of a simple shape feature (as DatumGeometry.Shape reads it)
        /// as an element: a plane, an axis (a circle by its normal) or a centre, with the radius of a
        /// circle, cylinder or sphere. Kind None when the feature has no such geometry.
        /// </summary>
        internal static unsafe FeatureElement Element(FeatureState f, GDTActualNominal which)
        {
            DatumElement d;
            double size;
            if (f == null || !DatumGeometry.Shape(f, which, out d, out size))
            {
                return new FeatureElement();
            }
            bool round = (f is SimpleCircleState || f is SimpleCylinderState || f is SimpleSphereState) && !double.IsNaN(size);
            return Of(d, round ? size / 2 : 0.0);
        }

        /// <summary>The actual element of a feature, fitted on demand; Kind None when it has none.</summary>
        internal static unsafe FeatureElement Actual(FeatureState f, CCommandErrorQueue* errs)
        {
            return f.Ensure(GDTActualNominal.GDT_ACTUAL, errs) ? Element(f, GDTActualNominal.GDT_ACTUAL) : new FeatureElement();
        }

        private static FeatureElement Of(DatumElement d, double radius)
        {
            ElementKind kind = d.Kind == DatumElementKind.Plane ? ElementKind.Plane : d.Kind == DatumElementKind.Point ? ElementKind.Centre : ElementKind.Axis;
            return new FeatureElement { Kind = kind, Location = d.Point, Direction = d.Direction, Radius = radius };
        }

        /// <summary>
        /// The element of one datum tier: its simulated datum, the datums of a common datum combined
        /// (DatumGeometry). False (with a message when errs is given) when it has none.
        /// </summary>
        internal static unsafe bool TierElement(DatumReferenceState tier, GDTActualNominal which, CCommandErrorQueue* errs, out FeatureElement e)
        {
            return TierElement(tier, which, DatumThresholds.Of(null), errs, out e);
        }

        /// <summary>The element of one datum tier simulated with the thresholds and switches th.</summary>
        internal static unsafe bool TierElement(DatumReferenceState tier, GDTActualNominal which, DatumThresholds th, CCommandErrorQueue* errs, out FeatureElement e)
        {
            e = new FeatureElement();
            DatumElement c;
            if (!DatumGeometry.Tier(tier, which, th, "The datum tier has no datum feature.", errs, null, out c))
            {
                return false;
            }
            e = Of(c, 0.0);
            return true;
        }

        /// <summary>
        /// The points of a feature: its compensated points, else the construct points of its
        /// sub-features.
        /// </summary>
        internal static List<Vec3> Points(FeatureState f)
        {
            List<Vec3> pts = f.GetCompPointPositions(GDTActualNominal.GDT_ACTUAL);
            if (pts.Count == 0)
            {
                foreach (AppliedFeatureData sub in f.SubFeatures)
                {
                    if (sub.Feature != null)
                    {
                        sub.Feature.GetConstructPoints(sub.Which, pts);
                    }
                }
            }
            return pts;
        }

        /// <summary>
        /// The fit of a Gdt*EvalTech number (same numbers in every form tolerance): minimum
        /// separation (plain, internal, external), least squares (plain, internal, external),
        /// minimum circumscribed, maximum inscribed.
        /// </summary>
        internal static FitTechnique Technique(int evalTech)
        {
            switch (evalTech)
            {
                case 3:
                case 4:
                case 5:
                    return FitTechnique.LeastSquares;
                case 6:
                    return FitTechnique.MinimumCircumscribed;
                case 7:
                    return FitTechnique.MaximumInscribed;
                default:
                    return FitTechnique.MinimumZone;
            }
        }

        /// <summary>
        /// The form deviation of residuals (positive outward, out of the material) about the fitted
        /// element: their range, or for the internal techniques the depth of the lowest point and
        /// for the external ones the height of the highest.
        /// </summary>
        internal static double Deviation(double[] r, int evalTech)
        {
            if (evalTech == 1 || evalTech == 4)
            {
                return Math.Max(0.0, -Min(r));
            }
            if (evalTech == 2 || evalTech == 5)
            {
                return Math.Max(0.0, Max(r));
            }
            return Max(r) - Min(r);
        }

        internal static double Max(double[] r)
        {
            double m = double.MinValue;
            foreach (double x in r)
            {
                m = Math.Max(m, x);
            }
            return m;
        }

        internal static double Min(double[] r)
        {
            double m = double.MaxValue;
            foreach (double x in r)
            {
                m = Math.Min(m, x);
            }
            return m;
        }

        /// <summary>The points with the smallest and the largest residual.</summary>
        internal static List<Vec3> Extremes(IList<Vec3> pts, double[] r)
        {
            int lo = 0, hi = 0;
            for (int i = 1; i < r.Length; i++)
            {
                lo = r[i] < r[lo] ? i : lo;
                hi = r[i] > r[hi] ? i : hi;
            }
            return new List<Vec3> { pts[lo], pts[hi] };
        }

        /// <summary>
        /// Groups the indexes of the keys into sections: sorted keys whose neighbours lie within
        /// the gap form one section. The gap is the cross section criteria, else 1 percent of the
        /// keys' extent.
        /// </summary>
        internal static List<List<int>> Sections(double[] keys, double criteria)
        {
            List<List<int>> groups = new List<List<int>>();
            if (keys.Length == 0)
            {
                return groups;
            }
            double gap = criteria > 0 ? criteria : 0.01 * (Max(keys) - Min(keys)) + Tiny;
            int[] order = new int[keys.Length];
            for (int i = 0; i < order.Length; i++)
            {
                order[i] = i;
            }
            Array.Sort((double[])keys.Clone(), order);
            for (int k = 0; k < order.Length; k++)
            {
                if (k == 0 || keys[order[k]] - keys[order[k - 1]] > gap)
                {
                    groups.Add(new List<int>());
                }
                groups[groups.Count - 1].Add(order[k]);
            }
            return groups;
        }

        /// <summary>
        /// The indexes of the keys in windows of the given length, each window starting the step
        /// (percent of the length; 100 when not set) after the previous, the last ending at the
        /// largest key.
        /// </summary>
        internal static List<List<int>> Windows(double[] keys, double length, double stepPercent, List<double> starts = null)
        {
            List<List<int>> windows = new List<List<int>>();
            double lo = Min(keys), hi = Max(keys), step = length * (stepPercent > 0 ? stepPercent / 100.0 : 1.0);
            double eps = 1e-6 * (1.0 + hi - lo);
            for (double s = lo; ; s += step)
            {
                double start = Math.Max(lo, Math.Min(s, hi - length));
                List<int> w = new List<int>();
                for (int i = 0; i < keys.Length; i++)
                {
                    if (keys[i] >= start - eps && keys[i] <= start + length + eps)
                    {
                        w.Add(i);
                    }
                }
                windows.Add(w);
                if (starts != null)
                {
                    starts.Add(start);
                }
                if (s + length >= hi - eps)
                {
                    break;
                }
            }
            return windows;
        }

        internal static List<Vec3> Pick(IList<Vec3> pts, List<int> indexes)
        {
            return indexes.ConvertAll(i => pts[i]);
        }

        /// <summary>A result of the numbers given, with the solved points.</summary>
        internal static ToleranceResult Result(FeatureState f, IEnumerable<Vec3> solved, params double[] values)
        {
            ToleranceResult r = new ToleranceResult { Feature = f, Values = values };
            foreach (Vec3 p in solved)
            {
                r.Points.Add(Values(p));
            }
            return r;
        }

        /// <summary>
        /// True when the feature is internal (a hole): the compensated points' normals, which point
        /// out of the material, point towards its axis or centre. Null when the points carry no
        /// normals.
        /// </summary>
        internal static bool? IsInner(FeatureState f, FeatureElement e)
        {
            double sum = 0;
            foreach (CompPointData c in f.GetCompPoints())
            {
                Vec3 r = c.ActPoint - e.Location;
                if (e.Kind == ElementKind.Axis)
                {
                    r = r - e.Direction * r.Dot(e.Direction);
                }
                sum += c.ActNormal.Dot(r);
            }
            return Math.Abs(sum) > Tiny ? sum < 0 : null;
        }

        /// <summary>
        /// The bonus of a material condition modifier (GdtMCM: 1 MMC, 2 LMC) on a feature of size:
        /// the departure of the actual diameter from the nominal one, which stands for the MMC
        /// (LMC) size, away from that condition. 0 for other modifiers and features.
        /// </summary>
        internal static double Bonus(FeatureState f, int modifier)
        {
            if ((modifier != 1 && modifier != 2) || f == null)
            {
                return 0;
            }
            FeatureElement act = Element(f, GDTActualNominal.GDT_ACTUAL), nom = Element(f, GDTActualNominal.GDT_NOMINAL);
            bool? inner = act.Radius > 0 && nom.Radius > 0 ? IsInner(f, act) : null;
            if (!inner.HasValue)
            {
                return 0;
            }
            double growth = 2 * (act.Radius - nom.Radius);
            return Math.Max(0.0, (modifier == 1) == inner.Value ? growth : -growth);
        }

        /// <summary>
        /// The zone of a tolerance: its value plus the material condition bonus, limited to the
        /// MAX tolerance when that is set.
        /// </summary>
        internal static double Zone(GeometricToleranceState t, bool isMaxTolerance)
        {
            double zone = t.Tolerance + Bonus(t.Feature, t.Modifier);
            return isMaxTolerance && t.MaxTolerance > 0 ? Math.Min(zone, t.MaxTolerance) : zone;
        }
    }
}

namespace GDTAnalysis
{
    /// <summary>
    /// One zone of a profile: the upper tier (located by the datum reference frame) or a lower
    /// tier of a composite profile (free to move, but for the rotations its repeated datums stop).
    /// </summary>
    internal sealed class ProfileTier
    {
        internal double Tolerance;
        /// <summary>The part of an unequal zone outside the material (along the normal).</summary>
        internal double Outer;
        internal bool Unequal;
        /// <summary>The ISO UZ offset of the zone's middle from the nominal, when set.</summary>
        internal double? Offset;
        internal bool Upper;
        internal readonly bool[] Repeated = new bool[3];
        internal bool Dynamic;
        internal double PerUnitLength;
        internal double PerUnitLengthStepOverPercent;

        internal static ProfileTier Lower(ProfileTierState t, double tolerance, double outer, bool offsetZone)
        {
            ProfileTier tier = new ProfileTier
            {
                Tolerance = tolerance, Outer = outer, Unequal = offsetZone || outer != 0.0, Dynamic = t.IsDynamicProfile,
                PerUnitLength = t.IsPerUnitLength ? t.PerUnitLengthDistance : 0.0, PerUnitLengthStepOverPercent = t.PerUnitLengthStepOverPercent
            };
            tier.Repeated[0] = t.Primary;
            tier.Repeated[1] = t.Secondary;
            tier.Repeated[2] = t.Tertiary;
            return tier;
        }

        /// <summary>The zone [lower, upper] of a zone of the given width about the nominal.</summary>
        internal void Limits(double width, out double lower, out double upper)
        {
            if (Offset.HasValue)
            {
                lower = Offset.Value - width / 2;
                upper = Offset.Value + width / 2;
            }
            else if (Unequal)
            {
                upper = Outer;
                lower = Outer - width;
            }
            else
            {
                upper = width / 2;
                lower = -width / 2;
            }
        }
    }

    /// <summary>A compensated point as a profile measures it: in nominal coordinates, with its nominal.</summary>
    internal struct ProfilePoint
    {
        internal int Index;
        internal CompPointData Comp;
        internal Vec3 Actual;
        internal Vec3 Nominal;
        internal Vec3 Normal;
        /// <summary>Measured as the distance from the nominal point (signed by the normal).</summary>
        internal bool Distance;
    }

    /// <summary>
    /// One evaluation of a profile. The actual points are taken into the nominal coordinates by the
    /// datum reference frame (actual frame to nominal frame); each is measured against its nominal
    /// point and normal (the comp point's, or those the feature's CAD projector gives). In each
    /// tier, cross section and unit length the motions the zone leaves free are fitted (least
    /// squares, or least largest deviation relative to the zone, optionally without the points
    /// beyond 3 standard deviations): all motions without datums, those the datums leave free in
    /// the upper tier, translations and the rotations the repeated datums leave free in a lower
    /// tier; a line element moves in its plane; a dynamic profile also offsets the nominal. A motion
    /// moves a deviation to its first order (see Deviation); motions that move no deviation are not
    /// fitted. The tiers of a composite profile are told to NextAnalysis, StopEvaluation is read
    /// between cross sections, and the profile's external projector may reproject the nominals
    /// after each fit (see EvaluateGroup).
    /// </summary>
    internal sealed class ProfileEvaluation
    {
        /// <summary>The most fits of one group that the external projector's reprojections may ask for.</summary>
        private const int MaxExternalFits = 100;

        private readonly ProfileState m_profile;
        private readonly List<ProfilePoint> m_points = new List<ProfilePoint>();
        private DatumFrame m_nominal;
        private DatumFrame m_actual;
        /// <summary>The last fit as a transform of the points (rotation rows, then the translation).</summary>
        private double[] m_fit;
        /// <summary>True when the zone may be searched on a reduced set of points (a surface profile, by the configuration).</summary>
        private bool m_reduceZone;

        internal ProfileEvaluation(ProfileState profile)
        {
            m_profile = profile;
        }

        internal unsafe bool Run(CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            m_reduceZone = m_profile is SurfaceProfileState && Module1.ConfigurationOf(cfg).AllowZoneReductionWhenEvaluatingSurfaceProfile;
            if (m_profile.HasDatums && !m_profile.Frames(errs, cfg, out m_nominal, out m_actual))
            {
                return false;
            }
            if (!Points(errs))
            {
                return false;
            }
            List<List<int>> sections = new List<List<int>>();
            List<Vec3?> planes = new List<Vec3?>();
            if (!m_profile.Sections(m_points, errs, sections, planes))
            {
                return false;
            }
            int group = 0, step = 0;
            List<ProfileTier> tiers = m_profile.Tiers();
            foreach (ProfileTier tier in tiers)
            {
                if (!m_profile.NextAnalysis(tiers.Count, ++step, errs, cfg))
                {
                    return false;
                }
                for (int k = 0; k < sections.Count; k++)
                {
                    if (sections.Count > 1 && AnnotationState.EvaluationStopped(errs, cfg))
                    {
                        return false;
                    }
                    List<List<int>> groups = new List<List<int>> { sections[k] };
                    if (tier.PerUnitLength > 0)
                    {
                        List<Vec3> nominals = ToleranceGeometry.Pick(m_points.ConvertAll(p => p.Nominal), sections[k]);
                        Vec3 o, d;
                        if (FittingKernel.FitLine(nominals, out o, out d))
                        {
                            groups = ToleranceGeometry.Windows(FittingKernel.PlaneDistances(nominals, o, d), tier.PerUnitLength, tier.PerUnitLengthStepOverPercent)
                                .ConvertAll(w => w.ConvertAll(i => sections[k][i]));
                        }
                    }
                    foreach (List<int> g in groups)
                    {
                        if (!EvaluateGroup(tier, g, planes[k], group++))
                        {
                            return true;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Evaluates one group (see Evaluate). With an external projector (GdtProfile.ExternalProfile)
        /// it is then handed the feature, the nominal and actual datum frames (identity without
        /// datums), the fit, the largest deviation of the group's fitted points and the group's
        /// points (actual point and normal in nominal coordinates, with their nominals); the
        /// nominals it writes into them replace those of the points, and while it changes one the
        /// group is fitted again (at most MaxExternalFits times). False when it sets stop: the
        /// evaluation ends with the results so far.
        /// </summary>
        private unsafe bool EvaluateGroup(ProfileTier tier, List<int> group, Vec3? plane, int index)
        {
            GdtProfile wrapper = GdtAnnotation.GetAnnotationWrapper((IGDTAnnotation*)m_profile.Self) as GdtProfile;
            IProfileExtProject external = wrapper != null ? wrapper.ExternalProfile : null;
            for (int fit = 1; ; fit++)
            {
                int first = m_profile.Results.Count;
                Evaluate(tier, group, plane, index);
                if (external == null)
                {
                    return true;
                }
                CompPtCollection reProject = new CompPtCollection();
                foreach (int i in group)
                {
                    ProfilePoint p = m_points[i];
                    Vec3 n = ToNominal(p.Comp.ActPoint + p.Comp.ActNormal) - p.Actual;
                    reProject.Add(new CompPt(new GeoPoint(p.Actual.X, p.Actual.Y, p.Actual.Z), new GeoUnitVector(n.X, n.Y, n.Z),
                        new GeoPoint(p.Nominal.X, p.Nominal.Y, p.Nominal.Z), new GeoUnitVector(p.Normal.X, p.Normal.Y, p.Normal.Z)));
                }
                double measured = m_profile.Results.Skip(first).Select(r => Math.Abs(r.Values[0])).DefaultIfEmpty(0.0).Max();
                bool stop = false;
                external.Project(GdtFeature.GetFeatureWrapper((IGDTFeature*)m_profile.Feature.Self), Transform(m_nominal), Transform(m_actual), Transform(m_fit), measured, ref stop, reProject);
                if (stop)
                {
                    return false;
                }
                bool moved = false;
                for (int j = 0; j < group.Count && j < reProject.Count; j++)
                {
                    ProfilePoint p = m_points[group[j]];
                    GeoPoint location = reProject[j].GetNomPoint();
                    GeoUnitVector normal = reProject[j].GetNomNormal();
                    Vec3 nominal = new Vec3(location.X, location.Y, location.Z), direction = new Vec3(normal.ComponentI, normal.ComponentJ, normal.ComponentK).Normalized();
                    if ((nominal - p.Nominal).Length > 1e-9 || (direction - p.Normal).Length > 1e-9)
                    {
                        p.Nominal = nominal;
                        p.Normal = direction;
                        m_points[group[j]] = p;
                        moved = true;
                    }
                }
                if (!moved || fit >= MaxExternalFits)
                {
                    return true;
                }
                m_profile.Results.RemoveRange(first, m_profile.Results.Count - first);
            }
        }

        /// <summary>The transform of the rotation rows and translation (identity for none).</summary>
        private static unsafe GeoTransform Transform(double[] t)
        {
            return t == null ? new GeoTransform() : new GeoTransform(t[0], t[1], t[2], t[3], t[4], t[5], t[6], t[7], t[8], t[9], t[10], t[11]);
        }

        /// <summary>The transform of a datum frame as DatumFrame.Write gives it (identity without datums).</summary>
        private static unsafe GeoTransform Transform(DatumFrame frame)
        {
            if (frame == null)
            {
                return new GeoTransform();
            }
            double[] t = new double[12];
            fixed (double* p = t)
            {
                frame.Write(p);
            }
            return Transform(t);
        }

        /// <summary>The points in nominal coordinates with their nominals; false when a point has none.</summary>
        private unsafe bool Points(CCommandErrorQueue* errs)
        {
            FeatureState feature = m_profile.Feature;
            List<CompPointData> comp = feature.GetCompPoints();
            if (comp.Count == 0)
            {
                Module1.AddError(errs, "The feature has no points to evaluate the profile on.");
                return false;
            }
            GdtFeature wrapper = GdtFeature.GetFeatureWrapper((IGDTFeature*)feature.Self);
            IProfileCadProject cad = wrapper is GdtCurve ? ((GdtCurve)wrapper).m_cadProjector
                : wrapper is GdtSurface ? ((GdtSurface)wrapper).CadProjector
                : wrapper is GdtSurfaceOfRevolution ? ((GdtSurfaceOfRevolution)wrapper).CadProjector : null;
            EdgePointState edge = feature as EdgePointState;
            for (int i = 0; i < comp.Count; i++)
            {
                ProfilePoint p = new ProfilePoint { Index = i, Comp = comp[i], Actual = ToNominal(comp[i].ActPoint), Nominal = comp[i].NomPoint, Normal = comp[i].NomNormal };
                if (cad != null)
                {
                    GeoPoint location = new GeoPoint(p.Nominal.X, p.Nominal.Y, p.Nominal.Z);
                    GeoUnitVector normal = new GeoUnitVector(p.Normal.X, p.Normal.Y, p.Normal.Z);
                    cad.ProjectPoint(wrapper, new GeoPoint(p.Actual.X, p.Actual.Y, p.Actual.Z), location, normal);
                    p.Nominal = new Vec3(location.X, location.Y, location.Z);
                    p.Normal = new Vec3(normal.ComponentI, normal.ComponentJ, normal.ComponentK);
                }
                else if (!comp[i].HasNominal)
                {
                    Module1.AddError(errs, "A point of the feature has no nominal point and vector.");
                    return false;
                }
                if (edge != null && m_profile.EdgePointEvalution == 1)
                {
                    p.Normal = new Vec3(edge.NomAdjacentSurfaceVector[0], edge.NomAdjacentSurfaceVector[1], edge.NomAdjacentSurfaceVector[2]);
                }
                p.Distance = m_profile.ProfileZoneType == 1 || (edge != null && m_profile.EdgePointEvalution == 2);
                p.Normal = p.Normal.Normalized();
                if (p.Normal.Length < 0.5 && !p.Distance)
                {
                    Module1.AddError(errs, "A point of the feature has no nominal vector.");
                    return false;
                }
                m_points.Add(p);
            }
            return true;
        }

        private Vec3 ToNominal(Vec3 p)
        {
            return m_actual == null ? p : m_nominal.FromFrame(m_actual.ToFrame(p));
        }

        /// <summary>Fits and measures one group of points and adds their results.</summary>
        private void Evaluate(ProfileTier tier, List<int> group, Vec3? plane, int index)
        {
            List<ProfilePoint> pts = group.ConvertAll(i => m_points[i]);
            if (plane.HasValue)
            {
                Vec3 v = plane.Value;
                pts = pts.ConvertAll(p =>
                {
                    Vec3 n = p.Normal - v * p.Normal.Dot(v);
                    p.Normal = n.Length > 1e-6 ? n.Normalized() : p.Normal;
                    return p;
                });
            }
            double[] mid = new double[pts.Count], half = new double[pts.Count];
            for (int i = 0; i < pts.Count; i++)
            {
                double lower, upper;
                tier.Limits(Width(tier, pts[i]), out lower, out upper);
                if (pts[i].Distance && m_profile.ProfileZoneType == 1)
                {
                    lower = 0.0;
                    upper = Width(tier, pts[i]) / 2;
                }
                mid[i] = pts[i].Distance && m_profile.ProfileZoneType == 1 ? 0.0 : (lower + upper) / 2;
                half[i] = upper - (mid[i] == 0.0 && m_profile.ProfileZoneType == 1 ? 0.0 : mid[i]) > 0 ? upper - mid[i] : 1.0;
            }
            List<Vec3> moves, turns;
            FreeMotions(tier, plane, out moves, out turns);
            Vec3 centre = FittingKernel.Centroid(pts.ConvertAll(p => p.Actual));
            int all = moves.Count + turns.Count + (tier.Dynamic ? 1 : 0);
            Func<double[], double[]> motion = q => pts.ConvertAll(p => Deviation(p, q, moves, turns, centre) - (tier.Dynamic ? q[all - 1] : 0.0)).ToArray();
            double[] reach = moves.ConvertAll(m => Math.Sqrt(pts.Count))
                .Concat(turns.ConvertAll(a => Math.Sqrt(pts.Sum(p => a.Cross(p.Actual - centre).Dot(a.Cross(p.Actual - centre))))))
                .Concat(tier.Dynamic ? new[] { Math.Sqrt(pts.Count) } : new double[0]).ToArray();
            int[] kept = Identifiable(motion, reach);
            int n = kept.Length;
            Func<double[], double[]> deviations = q =>
            {
                double[] full = new double[all];
                for (int k = 0; k < n; k++)
                {
                    full[kept[k]] = q[k];
                }
                return motion(full);
            };
            double[] best = new double[n];
            if (n > 0 && pts.Count >= n)
            {
                best = FittingKernel.LeastSquares(q => deviations(q).Select((d, i) => d - mid[i]).ToArray(), new double[n]) ?? new double[n];
                if (m_profile.ProfileEvaluationTechnique != 1)
                {
                    double[] e = deviations(best).Select((d, i) => d - mid[i]).ToArray();
                    double mean = e.Average(), sd = Math.Sqrt(e.Average(x => (x - mean) * (x - mean)));
                    bool filter = m_profile.ProfileEvaluationTechnique == 2;
                    int[] used = Enumerable.Range(0, e.Length).Where(i => !filter || Math.Abs(e[i] - mean) <= 3 * sd + 1e-12).ToArray();
                    // With zone reduction the zone is searched on the points farthest out of the
                    // least squares fit, then checked against all points: any found beyond the
                    // searched zone join the search, which repeats.
                    int[] searched = m_reduceZone ? used.OrderByDescending(i => Math.Abs(e[i]) / half[i]).Take(4 * (n + 1)).ToArray() : used;
                    while (true)
                    {
                        int[] set = searched;
                        best = FittingKernel.Minimize(q => { double[] d = deviations(q); return set.Max(i => Math.Abs(d[i] - mid[i]) / half[i]); }, best, 1e-3);
                        double[] found = deviations(best);
                        double worst = set.Max(i => Math.Abs(found[i] - mid[i]) / half[i]);
                        int[] beyond = used.Except(set).Where(i => Math.Abs(found[i] - mid[i]) / half[i] > worst + 1e-12).ToArray();
                        if (beyond.Length == 0)
                        {
                            break;
                        }
                        searched = set.Concat(beyond).ToArray();
                    }
                }
            }
            else if (n > 0)
            {
                m_profile.InvalidCrossSectionFound = true;
                best = new double[n];
            }
            double[] fitted = deviations(best), raw = deviations(new double[n]);
            for (int i = 0; i < pts.Count; i++)
            {
                ProfilePoint p = pts[i];
                CompPointData c = p.Comp;
                m_profile.Results.Add(ToleranceGeometry.Result(m_profile.Feature, new[] { c.ActPoint }, fitted[i], raw[i], p.Index, index,
                    c.ActPoint.X, c.ActPoint.Y, c.ActPoint.Z, c.ActNormal.X, c.ActNormal.Y, c.ActNormal.Z,
                    p.Nominal.X, p.Nominal.Y, p.Nominal.Z, p.Normal.X, p.Normal.Y, p.Normal.Z));
            }
            double[] q = new double[all];
            for (int k = 0; k < n; k++)
            {
                q[kept[k]] = best[k];
            }
            m_fit = FitTransform(q, moves, turns, centre);
        }

        /// <summary>
        /// The motion q of the points as a transform (rotation rows, then the translation): the
        /// rotation by the combined turn vector about the centre, then the moves. A dynamic offset
        /// moves no point and is left out.
        /// </summary>
        private static double[] FitTransform(double[] q, List<Vec3> moves, List<Vec3> turns, Vec3 centre)
        {
            Vec3 t = new Vec3(), w = new Vec3();
            for (int k = 0; k < moves.Count; k++)
            {
                t = t + moves[k] * q[k];
            }
            for (int k = 0; k < turns.Count; k++)
            {
                w = w + turns[k] * q[moves.Count + k];
            }
            double angle = w.Length, c = Math.Cos(angle), s = Math.Sin(angle), v = 1 - c;
            Vec3 a = angle > 0 ? w * (1.0 / angle) : new Vec3(0, 0, 1);
            Vec3[] rows =
            {
                new Vec3(c + v * a.X * a.X, v * a.X * a.Y - s * a.Z, v * a.X * a.Z + s * a.Y),
                new Vec3(v * a.Y * a.X + s * a.Z, c + v * a.Y * a.Y, v * a.Y * a.Z - s * a.X),
                new Vec3(v * a.Z * a.X - s * a.Y, v * a.Z * a.Y + s * a.X, c + v * a.Z * a.Z)
            };
            Vec3 move = centre + t - new Vec3(rows[0].Dot(centre), rows[1].Dot(centre), rows[2].Dot(centre));
            return new[] { rows[0].X, rows[0].Y, rows[0].Z, rows[1].X, rows[1].Y, rows[1].Z, rows[2].X, rows[2].Y, rows[2].Z, move.X, move.Y, move.Z };
        }

        /// <summary>
        /// The motions (indexes into q) that change the deviations, each in a way the ones before
        /// it do not, by more than a thousandth of how far it moves the points (reach): the others
        /// cannot be fitted (a plane's points do not feel a move within it, a circle's a turn about
        /// its centre).
        /// </summary>
        private static int[] Identifiable(Func<double[], double[]> motion, double[] reach)
        {
            int count = reach.Length;
            const double h = 1e-6;
            double[] d0 = motion(new double[count]);
            List<int> kept = new List<int>();
            List<double[]> basis = new List<double[]>();
            for (int k = 0; k < count; k++)
            {
                double[] q = new double[count];
                q[k] = h;
                double[] column = motion(q).Select((d, i) => (d - d0[i]) / h).ToArray();
                foreach (double[] b in basis)
                {
                    double dot = column.Select((c, i) => c * b[i]).Sum();
                    column = column.Select((c, i) => c - dot * b[i]).ToArray();
                }
                double rest = Math.Sqrt(column.Sum(c => c * c));
                if (rest > 1e-3 * reach[k])
                {
                    kept.Add(k);
                    basis.Add(column.Select(c => c / rest).ToArray());
                }
            }
            return kept.ToArray();
        }

        /// <summary>
        /// The zone width at a point: the tier's tolerance, for a variable (upper) zone changing
        /// linearly from the tolerance at the first tolerance location to the second tolerance at
        /// the second location.
        /// </summary>
        private double Width(ProfileTier tier, ProfilePoint p)
        {
            double[] a = m_profile.ToleranceLocations[0], b = m_profile.ToleranceLocations[1];
            if (!tier.Upper || !m_profile.VariableAngle || a == null || b == null)
            {
                return tier.Tolerance;
            }
            Vec3 va = new Vec3(a[0], a[1], a[2]), ab = new Vec3(b[0], b[1], b[2]) - va;
            double t = ab.Length > 0 ? Math.Max(0.0, Math.Min(1.0, (p.Nominal - va).Dot(ab) / ab.Dot(ab))) : 0.0;
            return tier.Tolerance + (m_profile.SecondTolerance - tier.Tolerance) * t;
        }

        /// <summary>
        /// The deviation of the point moved by q from its nominal: along the nominal normal, taken
        /// to the first order of the motion (the nominal is known only by its point and normal, so
        /// a point may not slide along the surface); or its distance from the nominal point.
        /// </summary>
        private static double Deviation(ProfilePoint p, double[] q, List<Vec3> moves, List<Vec3> turns, Vec3 centre)
        {
            Vec3 t = new Vec3(), w = new Vec3();
            for (int k = 0; k < moves.Count; k++)
            {
                t = t + moves[k] * q[k];
            }
            for (int k = 0; k < turns.Count; k++)
            {
                w = w + turns[k] * q[moves.Count + k];
            }
            if (!p.Distance)
            {
                return (p.Actual - p.Nominal + t + w.Cross(p.Actual - centre)).Dot(p.Normal);
            }
            Vec3 r = p.Actual - centre;
            double angle = w.Length;
            if (angle > 0)
            {
                Vec3 a = w * (1.0 / angle);
                r = r * Math.Cos(angle) + a.Cross(r) * Math.Sin(angle) + a * (a.Dot(r) * (1 - Math.Cos(angle)));
            }
            Vec3 d = centre + r + t - p.Nominal;
            return d.Dot(p.Normal) < 0 ? -d.Length : d.Length;
        }

        /// <summary>
        /// The translations and rotation axes the tier leaves free (orthonormal): see the class
        /// comment. A line element keeps those within its plane and the turn about its normal.
        /// </summary>
        private unsafe void FreeMotions(ProfileTier tier, Vec3? plane, out List<Vec3> moves, out List<Vec3> turns)
        {
            Vec3[] axes = m_nominal != null ? new[] { m_nominal.X, m_nominal.Y, m_nominal.Z } : new[] { new Vec3(1, 0, 0), new Vec3(0, 1, 0), new Vec3(0, 0, 1) };
            moves = new List<Vec3>();
            turns = new List<Vec3>();
            if (tier.Upper)
            {
                for (int i = 0; i < 3; i++)
                {
                    if (!Constrained(i))
                    {
                        moves.Add(axes[i]);
                    }
                    if (!Constrained(3 + i))
                    {
                        turns.Add(axes[i]);
                    }
                }
            }
            else
            {
                moves.AddRange(axes);
                List<Vec3> stops = new List<Vec3>();
                for (int t = 0; t < 3; t++)
                {
                    FeatureElement e;
                    if (tier.Repeated[t] && ToleranceGeometry.TierElement(m_profile.Datums[t], GDTActualNominal.GDT_NOMINAL, null, out e) && e.Kind != ElementKind.Centre)
                    {
                        stops.Add(e.Direction);
                    }
                }
                List<Vec3> about = Basis(stops);
                turns = about.Count == 0 ? new List<Vec3>(axes) : about.Count == 1 ? about : new List<Vec3>();
            }
            if (plane.HasValue)
            {
                Vec3 v = plane.Value;
                moves = Basis(moves.ConvertAll(m => m - v * m.Dot(v)));
                double along = Basis(turns).Sum(a => a.Dot(v) * a.Dot(v));
                turns = along > 1 - 1e-6 ? new List<Vec3> { v } : new List<Vec3>();
            }
        }

        /// <summary>True when the datums (and the DOF override) constrain tx, ty, tz, rx, ry, rz.</summary>
        private bool Constrained(int dof)
        {
            return m_actual != null && m_actual.Dofs[dof] && (!m_profile.OverrideDOFs || m_profile.OverrideDOF[dof]);
        }

        /// <summary>An orthonormal basis of the span of the vectors.</summary>
        private static List<Vec3> Basis(List<Vec3> vectors)
        {
            List<Vec3> basis = new List<Vec3>();
            foreach (Vec3 v in vectors)
            {
                Vec3 w = v;
                foreach (Vec3 b in basis)
                {
                    w = w - b * w.Dot(b);
                }
                if (w.Length > 1e-6)
                {
                    basis.Add(w.Normalized());
                }
            }
            return basis;
        }
    }
}

internal partial class Module1
{
    // ---- CCubicSpline3D data and projection (the CubicSpline CAD projector of the profiles) -----

    /// <summary>
    /// Makes the spline the natural cubic spline through the points (xyz triples), parameterised
    /// by chord length; points that repeat the one before are left out. Each knot keeps its
    /// parameter, x, y, z and the second derivatives of x, y, z.
    /// </summary>
    internal static unsafe void SetCubicSplinePoints(GDTAnalysis.CCubicSpline3D* p, List<double[]> points)
    {
        DestroyCubicSpline3D(p);
        List<double[]> pts = new List<double[]>();
        foreach (double[] q in points)
        {
            if (pts.Count == 0 || Math.Sqrt(Enumerable.Range(0, 3).Sum(c => (q[c] - pts[pts.Count - 1][c]) * (q[c] - pts[pts.Count - 1][c]))) > 1e-12)
            {
                pts.Add(q);
            }
        }
        int n = pts.Count;
        if (n < 2)
        {
            return;
        }
        const int K = GDTAnalysis.CCubicSpline3D.KnotDoubles;
        double* data = (double*)@new((ulong)(n * K * sizeof(double)));
        for (int i = 0; i < n; i++)
        {
            data[i * K] = i == 0 ? 0.0 : data[(i - 1) * K] + Math.Sqrt(Enumerable.Range(0, 3).Sum(c => (pts[i][c] - pts[i - 1][c]) * (pts[i][c] - pts[i - 1][c])));
            for (int c = 0; c < 3; c++)
            {
                data[i * K + 1 + c] = pts[i][c];
            }
        }
        // Second derivatives: zero at the ends, tridiagonal system inside (Thomas algorithm).
        for (int c = 0; c < 3; c++)
        {
            double[] diag = new double[n], upper = new double[n], rhs = new double[n], m = new double[n];
            for (int i = 1; i < n - 1; i++)
            {
                double h0 = data[i * K] - data[(i - 1) * K], h1 = data[(i + 1) * K] - data[i * K];
                double y0 = data[(i - 1) * K + 1 + c], y1 = data[i * K + 1 + c], y2 = data[(i + 1) * K + 1 + c];
                double d = 2 * (h0 + h1) - (i > 1 ? h0 * upper[i - 1] : 0.0);
                upper[i] = h1 / d;
                rhs[i] = (6 * ((y2 - y1) / h1 - (y1 - y0) / h0) - (i > 1 ? h0 * rhs[i - 1] : 0.0)) / d;
            }
            for (int i = n - 2; i >= 1; i--)
            {
                m[i] = rhs[i] - upper[i] * m[i + 1];
            }
            for (int i = 0; i < n; i++)
            {
                data[i * K + 4 + c] = m[i];
            }
        }
        p->Data = data;
        p->NbKnots = n;
    }

    /// <summary>The spline's point, first and second derivative at parameter t.</summary>
    private static unsafe void CubicSplineAt(GDTAnalysis.CCubicSpline3D* p, double t, out GDTAnalysis.Vec3 s, out GDTAnalysis.Vec3 d1, out GDTAnalysis.Vec3 d2)
    {
        const int K = GDTAnalysis.CCubicSpline3D.KnotDoubles;
        double* k = p->Data;
        int i = 0;
        while (i < p->NbKnots - 2 && t > k[(i + 1) * K])
        {
            i++;
        }
        double h = k[(i + 1) * K] - k[i * K], a = (k[(i + 1) * K] - t) / h, b = (t - k[i * K]) / h;
        double[] v = new double[9];
        for (int c = 0; c < 3; c++)
        {
            double y0 = k[i * K + 1 + c], y1 = k[(i + 1) * K + 1 + c], m0 = k[i * K + 4 + c], m1 = k[(i + 1) * K + 4 + c];
            v[c] = a * y0 + b * y1 + ((a * a * a - a) * m0 + (b * b * b - b) * m1) * h * h / 6;
            v[3 + c] = (y1 - y0) / h - (3 * a * a - 1) / 6 * h * m0 + (3 * b * b - 1) / 6 * h * m1;
            v[6 + c] = a * m0 + b * m1;
        }
        s = new GDTAnalysis.Vec3(v[0], v[1], v[2]);
        d1 = new GDTAnalysis.Vec3(v[3], v[4], v[5]);
        d2 = new GDTAnalysis.Vec3(v[6], v[7], v[8]);
    }

    /// <summary>
    /// The point of the spline nearest to (x, y, z) and the normal there: across the tangent in
    /// the plane of the spline (tangent x plane normal, the plane normal taken from the knots so
    /// that a curve running counterclockwise about it has the normal pointing outward), or towards
    /// the point for a straight spline. False when the spline is not valid.
    /// </summary>
    internal static unsafe bool ProjectOnCubicSpline(GDTAnalysis.CCubicSpline3D* p, double x, double y, double z,
        out double px, out double py, out double pz, out double ni, out double nj, out double nk)
    {
        px = py = pz = ni = nj = nk = 0.0;
        if (!IsCubicSplineValid(p))
        {
            return false;
        }
        const int K = GDTAnalysis.CCubicSpline3D.KnotDoubles;
        GDTAnalysis.Vec3 q = new GDTAnalysis.Vec3(x, y, z), s, d1, d2, plane = new GDTAnalysis.Vec3();
        int n = p->NbKnots;
        double end = p->Data[(n - 1) * K], best = 0.0, bestDistance = double.MaxValue;
        for (int i = 0; i < n; i++)
        {
            GDTAnalysis.Vec3 a = new GDTAnalysis.Vec3(p->Data[i * K + 1], p->Data[i * K + 2], p->Data[i * K + 3]);
            GDTAnalysis.Vec3 b = new GDTAnalysis.Vec3(p->Data[(i + 1) % n * K + 1], p->Data[(i + 1) % n * K + 2], p->Data[(i + 1) % n * K + 3]);
            plane = plane + a.Cross(b);
        }
        for (int j = 0; j <= 16 * (n - 1); j++)
        {
            double t = end * j / (16.0 * (n - 1));
            CubicSplineAt(p, t, out s, out d1, out d2);
            if ((s - q).Length < bestDistance)
            {
                bestDistance = (s - q).Length;
                best = t;
            }
        }
        for (int iteration = 0; iteration < 20; iteration++)
        {
            CubicSplineAt(p, best, out s, out d1, out d2);
            double g = (s - q).Dot(d1), dg = d1.Dot(d1) + (s - q).Dot(d2);
            if (Math.Abs(dg) < 1e-15)
            {
                break;
            }
            best = Math.Max(0.0, Math.Min(end, best - g / dg));
        }
        CubicSplineAt(p, best, out s, out d1, out d2);
        GDTAnalysis.Vec3 normal = d1.Cross(plane.Normalized());
        if (plane.Length < 1e-12 || normal.Length < 1e-12)
        {
            normal = q - s;
        }
        normal = normal.Normalized();
        px = s.X;
        py = s.Y;
        pz = s.Z;
        ni = normal.X;
        nj = normal.Y;
        nk = normal.Z;
        return true;
    }
}
