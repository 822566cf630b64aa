// C# replacement of the native core (namespace GDTAnalysis): the orientation, form, tangency and profile
// tolerances (IGDTOrientation, IGDTProfile, CGDTAngularity ... CGDTCompositeSurfaceProfile and the
// composite profile subsequent tiers), their state classes, and the reading of the results that
// Evaluate keeps (ToleranceResult, Tolerances.cs) back into the managed Gdt*Result objects.
//
// Each native block keeps only the handle of its state (see Memory.cs); the values and flags that the
// managed classes get and set live in the state. The evaluation mathematics belongs to later issues:
// #8 geometric tolerances (form, orientation, tangency) and #9 profiles.
using System;
using System.Collections.Generic;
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

        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            Results.Clear();
            InvalidCrossSectionFound = false;
            throw new NotImplementedException("#8");
        }
    }

    internal sealed class AngularityState : OrientationState
    {
        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_ANGULARITY_C; }
        }
    }

    internal sealed class ParallelismState : OrientationState
    {
        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_PARALLELISM_C; }
        }
    }

    internal sealed class PerpendicularityState : OrientationState
    {
        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_PERPENDICULARITY_C; }
        }
    }
}

internal partial class Module1
{
    /// <summary>Constructs a CGDTAngularity in place (1640 bytes).</summary>
    internal static unsafe GDTAnalysis.CGDTAngularity* kwc(GDTAnalysis.CGDTAngularity* p)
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
    internal static unsafe bool lxf(GDTAnalysis.IGDTOrientation* p)
    {
        GDTAnalysis.OrientationState s = GetState<GDTAnalysis.OrientationState>(p);
        return s != null && s.InvalidCrossSectionFound;
    }

    /// <summary>IGDTOrientation IsMaxTolerance.</summary>
    internal static unsafe bool lxg(GDTAnalysis.IGDTOrientation* p)
    {
        GDTAnalysis.OrientationState s = GetState<GDTAnalysis.OrientationState>(p);
        return s != null && s.IsMaxTolerance;
    }

    /// <summary>IGDTOrientation ProjectedZoneFromTop.</summary>
    internal static unsafe bool lxh(GDTAnalysis.IGDTOrientation* p)
    {
        GDTAnalysis.OrientationState s = GetState<GDTAnalysis.OrientationState>(p);
        return s != null && s.ProjectedZoneFromTop;
    }

    /// <summary>IGDTOrientation ProjectedZoneEnabled.</summary>
    internal static unsafe bool lxi(GDTAnalysis.IGDTOrientation* p)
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

        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            Results.Clear();
            InvalidCrossSectionFound = false;
            throw new NotImplementedException("#8");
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
    }

    internal sealed class CircularityState : FormToleranceState
    {
        internal int SphereZone;
        internal double[] SphereDirectionVector;

        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_CIRCULARITY_C; }
        }
    }

    internal sealed class CylindricityState : FormToleranceState
    {
        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_CYLINDRICITY_C; }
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

        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#8");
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

        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            Results.Clear();
            InvalidCrossSectionFound = false;
            throw new NotImplementedException("#9");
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
    }

    internal sealed class CompositeSurfaceProfileState : SurfaceProfileState
    {
        internal readonly ProfileTierState LowerTier = new ProfileTierState();
        internal readonly List<ProfileTierState> SubsequentTiers = new List<ProfileTierState>();

        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C; }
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
