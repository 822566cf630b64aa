// C# replacement of the native core (namespace GDTAnalysis): datums, datum targets, common datum
// groups, the datum reference frame of the tolerances with datums, RPS alignment and the
// simultaneous evaluator.
//
// Each native struct holds only the GCHandle of its state (see Memory.cs). A datum's state holds its
// feature's state (AnnotationState.Feature) and its targets' states; a tolerance with datums holds
// the states of its primary, secondary and tertiary datums.
//
// The datum reference frame is built 3-2-1 from the simulated datums of the primary, secondary and
// tertiary datum features (a plane, an axis, a point, or an axis with a point; the datums of one
// tier act together as a common datum such as A-B): the first datum direction is the frame's z axis,
// the next one not parallel to it gives the x axis, and the origin is placed on each datum in the
// directions that the datums before it leave free. The datum transform is the frame: its axes x, y,
// z as the rotation rows, then its origin, in part coordinates; a point p has frame coordinates
// R (p - origin). Degrees of freedom are given in frame axes (tx, ty, tz, rx, ry, rz), true where a
// datum constrains them. The applied datums carry no material condition, so every datum is
// simulated regardless of feature size and the datum shift (DOFLimits) is zero.
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;

namespace GDTAnalysis
{
    public unsafe partial struct CGDTDatum
    {
        public IntPtr m_state;

        private DatumState State
        {
            get { return Module1.GetState<DatumState>(m_state); }
        }

        public string DatumIdentifier
        {
            get { return State.DatumIdentifier; }
            set { State.DatumIdentifier = value ?? string.Empty; }
        }

        /// <summary>Hands the datum targets (their states, in order) to the datum.</summary>
        internal void SetTargets(List<DatumTargetState> targets)
        {
            State.Targets.Clear();
            State.Targets.AddRange(targets);
        }
    }

    /// <summary>
    /// A datum target. Its block (120 bytes) begins with the CMyString of its identifier, so the
    /// handle at offset 0 is released through DestroyNativeString.
    /// </summary>
    public unsafe partial struct CDatumTarget
    {
        public IntPtr m_state;

        private DatumTargetState State
        {
            get { return Module1.GetState<DatumTargetState>(m_state); }
        }

        public string TargetIdentifier
        {
            get { return State.TargetIdentifier; }
            set { State.TargetIdentifier = value ?? string.Empty; }
        }

        /// <summary>Same numbers as GdtDatumTarget.GdtDatumTargetAreaType.</summary>
        public void SetAreaType(int value) { State.AreaType = value; }

        public void SetCircularAreaDiameter(double value) { State.CircularAreaDiameter = value; }

        public void SetRectangularAreaLength(double value) { State.RectangularAreaLength = value; }

        public void SetRectangularAreaWidth(double value) { State.RectangularAreaWidth = value; }

        public void SetSquareAreaLength(double value) { State.SquareAreaLength = value; }

        public void SetIsMovable(bool value) { State.IsMovable = value; }

        public void SetIsSuppressed(bool value) { State.IsSuppressed = value; }

        public void SetUserAttribute(int value) { State.UserAttribute = value; }
    }

    /// <summary>A group of datums that act together as one common datum (A-B).</summary>
    public unsafe partial struct CCommonDatumGroup
    {
        public IntPtr m_state;
    }

    public unsafe partial struct ISimultaneousEvaluator
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CSimultaneousEvaluator
    {
        public IntPtr m_state;

        /// <summary>Hands the tolerances to evaluate together (their states, in order) to the evaluator.</summary>
        internal void SetAnnotations(List<AnnotationState> annotations)
        {
            SimultaneousEvaluatorState s = Module1.GetState<SimultaneousEvaluatorState>(m_state);
            s.Annotations.Clear();
            s.Annotations.AddRange(annotations);
        }
    }

    public unsafe partial struct IGDTWithDatums
    {
        /// <summary>
        /// Hands the datums of one tier (0 primary, 1 secondary, 2 tertiary) to the tolerance: the
        /// datums' states and the common datum groups, each a list of datum states.
        /// </summary>
        internal void SetDatums(int tier, List<DatumState> datums, List<CommonDatumGroupState> commonGroups)
        {
            DatumReferenceState reference = State.Datums[tier];
            reference.Datums.Clear();
            reference.Datums.AddRange(datums);
            reference.CommonGroups.Clear();
            reference.CommonGroups.AddRange(commonGroups);
        }

        /// <summary>The nominal DOFs tx, ty, tz, rx, ry, rz of the datum combination.</summary>
        public void NominalDOFs(GDTStandard std, bool* dofs)
        {
            State.NominalDOFs(std, dofs);
        }

        /// <summary>The actual DOFs tx, ty, tz, rx, ry, rz of the datum combination.</summary>
        public void ActualDOFs(GDTStandard std, bool* dofs, bool* dofsLimited)
        {
            State.ActualDOFs(std, dofs, dofsLimited);
        }

        /// <summary>The allowed shift (x, y, z) along direction by the datum modifiers.</summary>
        public void DOFLimits(GDTStandard std, double* direction, double* axisVector, double* planeVector, double* transform, double* shift)
        {
            State.DOFLimits(std, direction, axisVector, planeVector, transform, shift);
        }

        /// <summary>
        /// Verifies the datums and returns the nominal or actual datum transform (rotation rows, then
        /// x, y, z); false when the datums are not valid.
        /// </summary>
        public bool VerifyDatums(GDTActualNominal which, GDTStandard std, double* transform, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return State.VerifyDatums(which, std, transform, errs, cfg);
        }

        /// <summary>
        /// Verifies the actual datums with the DOFs limited by the datum zones; the zones receive the
        /// feature deviations used.
        /// </summary>
        internal bool VerifyActualDatumsLimitedDOF(GDTStandard std, bool* datumsFit, double* transform, List<KeyValuePair<FeatureState, double>> zones, CCommandConfiguration* cfg)
        {
            return State.VerifyActualDatumsLimitedDOF(std, datumsFit, transform, zones, cfg);
        }

        /// <summary>The datum table number and whether the tertiary datum is parallel.</summary>
        public void GetDatumClassInfo(GDTStandard std, int* datumTable, bool* tertiaryParallel)
        {
            State.GetDatumClassInfo(std, datumTable, tertiaryParallel);
        }
    }

    /// <summary>State of a datum annotation (CGDTDatum): its identifier and targets.</summary>
    internal partial class DatumState : AnnotationState
    {
        internal string DatumIdentifier = string.Empty;
        internal readonly List<DatumTargetState> Targets = new List<DatumTargetState>();

        /// <summary>
        /// Simulates the datum from the actual geometry of its feature; false when the feature is
        /// missing or gives no datum.
        /// </summary>
        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            DatumElement element;
            return DatumGeometry.TryElement(Feature, GDTActualNominal.GDT_ACTUAL, errs, out element);
        }

        internal override unsafe bool Check(GDTStandard std, bool checkSemantics, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            if (Feature == null)
            {
                Module1.AddError(errs, "The datum has no feature.");
                return false;
            }
            if (!Feature.IsValidFor(GDTIdentifier.GDT_DATUM_C))
            {
                Module1.AddError(errs, "The feature is not valid for a datum.");
                return false;
            }
            return true;
        }
    }

    /// <summary>State of a datum target (CDatumTarget).</summary>
    internal sealed class DatumTargetState : NativeState
    {
        internal string TargetIdentifier = string.Empty;
        internal int AreaType;
        internal double CircularAreaDiameter;
        internal double RectangularAreaLength;
        internal double RectangularAreaWidth;
        internal double SquareAreaLength;
        internal bool IsMovable;
        internal bool IsSuppressed;
        internal int UserAttribute;
    }

    /// <summary>State of a common datum group (CCommonDatumGroup): the datums acting together.</summary>
    internal sealed class CommonDatumGroupState : NativeState
    {
        internal readonly List<DatumState> Datums = new List<DatumState>();
    }

    /// <summary>The datums of one tier of a datum reference frame.</summary>
    internal sealed class DatumReferenceState
    {
        internal readonly List<DatumState> Datums = new List<DatumState>();
        internal readonly List<CommonDatumGroupState> CommonGroups = new List<CommonDatumGroupState>();

        internal bool IsEmpty
        {
            get { return Datums.Count == 0 && CommonGroups.Count == 0; }
        }

        /// <summary>The datums of the tier, then the datums of its common datum groups.</summary>
        internal IEnumerable<DatumState> AllDatums
        {
            get { return Datums.Concat(CommonGroups.SelectMany(g => g.Datums)); }
        }
    }

    /// <summary>What a datum feature simulates.</summary>
    internal enum DatumElementKind
    {
        Plane,
        Axis,
        Point,
        /// <summary>An axis with a fixed point on it (cone, torus): all but the rotation about it.</summary>
        AxisPoint
    }

    /// <summary>
    /// A simulated datum: a plane (point, normal), an axis (point, direction), a point, or an axis
    /// with a point. Clock, when set, is a direction across the axis that also stops the rotation
    /// about it (the long axis of a slot or hexagon, the offset of a pattern of parallel axes).
    /// </summary>
    internal struct DatumElement
    {
        internal DatumElementKind Kind;
        internal Vec3 Point;
        internal Vec3 Direction;
        internal Vec3? Clock;

        /// <summary>
        /// True for a datum that gives only its direction (a pattern of points along a line taken
        /// as a rotation datum): it stops the rotations across its direction and locates nothing.
        /// </summary>
        internal bool OrientsOnly;

        internal bool HasDirection
        {
            get { return Kind != DatumElementKind.Point; }
        }
    }

    /// <summary>
    /// The angle and distance thresholds a datum reference frame is judged with, and the switches
    /// of the configuration that say how its datums are simulated.
    /// </summary>
    internal struct DatumThresholds
    {
        /// <summary>Sine of the largest angle between two directions still taken as parallel.</summary>
        internal double ParallelSin;
        /// <summary>Largest distance between two locations still taken as coincident.</summary>
        internal double Coincident;
        /// <summary>Sine of the largest angle by which two directions still taken as perpendicular miss a right angle.</summary>
        internal double PerpendicularSin;
        /// <summary>Largest distance of an element from another that still contains it.</summary>
        internal double ContainedWithin;
        /// <summary>
        /// UseISOCommonDatums, and always for an ISO standard: coplanar or coaxial datum features of
        /// a common datum are fitted as one element.
        /// </summary>
        internal bool IsoCommonDatums;
        /// <summary>UseASME09BasicDistance: datum features at basic distances from each other are fitted together at those distances.</summary>
        internal bool BasicDistance;
        /// <summary>UsePatternOfLinearPointsAsLineDatum: points along a line give a line datum, not a rotation datum.</summary>
        internal bool LinearPointsAsLine;
        /// <summary>SolveCommonDatumParallelLinearCylindersSimultaneously: parallel cylinders of a common datum are fitted together.</summary>
        internal bool CommonParallelCylindersTogether;
        /// <summary>SolveParallelCylindersSimultaneously: parallel cylinders of a pattern (datums given side by side in one tier) are fitted together.</summary>
        internal bool ParallelCylindersTogether;

        /// <summary>
        /// The datum evaluator thresholds and the datum switches of the configuration, for the
        /// standard evaluated for (GDT_ANY when none).
        /// </summary>
        internal static unsafe DatumThresholds Of(CCommandConfiguration* cfg, GDTStandard std = GDTStandard.GDT_ANY)
        {
            ConfigurationState c = Module1.ConfigurationOf(cfg);
            double cos = Math.Min(1.0, Math.Abs(c.DatumEvaluatorVectorParallel));
            return new DatumThresholds
            {
                ParallelSin = Math.Sqrt(1.0 - cos * cos),
                Coincident = c.DatumEvaluatorNotCoincident,
                PerpendicularSin = Math.Abs(c.DatumEvaluatorVectorPerpendicular),
                ContainedWithin = c.DatumEvaluatorNotContainedWithin,
                IsoCommonDatums = c.UseISOCommonDatums || std == GDTStandard.GDT_ISO83 || std == GDTStandard.GDT_ISO04 || std == GDTStandard.GDT_ISO12 || std == GDTStandard.GDT_ISO17,
                BasicDistance = c.UseASME09BasicDistance,
                LinearPointsAsLine = c.UsePatternOfLinearPointsAsLineDatum,
                CommonParallelCylindersTogether = c.SolveCommonDatumParallelLinearCylindersSimultaneously,
                ParallelCylindersTogether = c.SolveParallelCylindersSimultaneously
            };
        }

        /// <summary>The CheckPerStandard thresholds of the configuration (the other values as in Of).</summary>
        internal static unsafe DatumThresholds ForCheck(CCommandConfiguration* cfg)
        {
            ConfigurationState c = Module1.ConfigurationOf(cfg);
            DatumThresholds t = Of(cfg);
            t.ParallelSin = Math.Abs(c.CheckPerStandardParallel);
            t.PerpendicularSin = Math.Abs(c.CheckPerStandardPerpendicular);
            t.Coincident = c.CheckPerStandardCoincident;
            return t;
        }

        internal bool Parallel(Vec3 a, Vec3 b)
        {
            return a.Normalized().Cross(b.Normalized()).Length <= ParallelSin;
        }
    }

    /// <summary>The geometry of the features as datums and as toleranced features.</summary>
    internal static class DatumGeometry
    {
        internal static unsafe Vec3 V(CPoint* p) { return new Vec3(p->X, p->Y, p->Z); }

        internal static unsafe Vec3 V(CUnitVector* v) { return new Vec3(v->I, v->J, v->K).Normalized(); }

        /// <summary>
        /// The simulated datum of a feature from its nominal or actual geometry; false with a message
        /// when there is no feature, no geometry, or a feature that gives no datum.
        /// </summary>
        internal static unsafe bool TryElement(FeatureState f, GDTActualNominal which, CCommandErrorQueue* errs, out DatumElement e)
        {
            e = new DatumElement();
            double size;
            if (f == null)
            {
                Module1.AddError(errs, "The datum has no feature.");
                return false;
            }
            if (!f.Ensure(which, errs) || !(f is PatternState ? Pattern((PatternState)f, which, errs, out e) : Shape(f, which, out e, out size)))
            {
                Module1.AddError(errs, which == GDTActualNominal.GDT_ACTUAL
                    ? "The datum feature has no actual geometry to simulate the datum from."
                    : "The datum feature has no nominal geometry to simulate the datum from.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// The element of a feature (plane, axis, point, axis with a point) and its size (diameter or
        /// width, NaN for features without a size): the simple shapes; the edge point; the mid plane
        /// of an open slot or compound width and of a compound wedge; the plane of a curve; the axis
        /// of a surface of revolution, compound hole or extrude; a surface datum (SurfaceElement).
        /// False when the feature has no such geometry (yet). A pattern is read by TryElement.
        /// </summary>
        internal static unsafe bool Shape(FeatureState f, GDTActualNominal which, out DatumElement e, out double size)
        {
            e = new DatumElement();
            size = double.NaN;
            if (f is SimplePlaneState)
            {
                CPlane* g = ((SimplePlaneState)f).Geometry(which);
                if (g == null) return false;
                e = Make(DatumElementKind.Plane, V(&g->Point), V(&g->Normal), null);
            }
            else if (f is SimpleLineState)
            {
                CLine* g = ((SimpleLineState)f).Geometry(which);
                if (g == null) return false;
                e = Make(DatumElementKind.Axis, V(&g->Start), V(&g->Direction), null);
            }
            else if (f is SimplePointState)
            {
                CPoint* g = ((SimplePointState)f).Geometry(which);
                if (g == null) return false;
                e = Make(DatumElementKind.Point, V(g), new Vec3(), null);
            }
            else if (f is SimpleCircleState)
            {
                CCircle* g = ((SimpleCircleState)f).Geometry(which);
                if (g == null) return false;
                e = Make(DatumElementKind.Axis, V(&g->Centre), V(&g->Normal), null);
                size = 2.0 * g->Radius;
            }
            else if (f is SimpleCylinderState)
            {
                CCylinder* g = ((SimpleCylinderState)f).Geometry(which);
                if (g == null) return false;
                e = Make(DatumElementKind.Axis, V(&g->Point), V(&g->Axis), null);
                size = 2.0 * g->Radius;
            }
            else if (f is SimpleConeState)
            {
                CCone* g = ((SimpleConeState)f).Geometry(which);
                if (g == null) return false;
                e = Make(DatumElementKind.AxisPoint, new Vec3(g->mX, g->mY, g->mZ), new Vec3(g->mVector.mi, g->mVector.mj, g->mVector.mz), null);
            }
            else if (f is SimpleSphereState)
            {
                CSphere* g = ((SimpleSphereState)f).Geometry(which);
                if (g == null) return false;
                e = Make(DatumElementKind.Point, V(&g->m_location), new Vec3(), null);
                size = 2.0 * g->R;
            }
            else if (f is SimpleTorusState)
            {
                CTorus* g = ((SimpleTorusState)f).Geometry(which);
                if (g == null) return false;
                e = Make(DatumElementKind.AxisPoint, V(&g->m_location), V(&g->m_direction), null);
            }
            else if (f is SimpleEllipseState)
            {
                CEllipse* g = ((SimpleEllipseState)f).Geometry(which);
                if (g == null) return false;
                e = Make(DatumElementKind.Axis, new Vec3(g->m_dX, g->m_dY, g->m_dZ), new Vec3(g->m_dI, g->m_dJ, g->m_dK),
                    new Vec3(g->m_vecLongitude.m_dI, g->m_vecLongitude.m_dJ, g->m_vecLongitude.m_dK));
                size = g->m_dWidth;
            }
            else if (f is SimpleClosedSlotState)
            {
                CClosedSlot* g = ((SimpleClosedSlotState)f).Geometry(which);
                if (g == null) return false;
                e = Make(DatumElementKind.Axis, new Vec3(g->origin.x, g->origin.y, g->origin.z), new Vec3(g->vector.i, g->vector.j, g->vector.k),
                    new Vec3(g->longaxis.i, g->longaxis.j, g->longaxis.k));
                size = g->width;
            }
            else if (f is SimpleHexagonState)
            {
                CHexagon* g = ((SimpleHexagonState)f).Geometry(which);
                if (g == null) return false;
                e = Make(DatumElementKind.Axis, V(&g->Centre), V(&g->Normal), V(&g->Longitude));
                size = g->Length;
            }
            else if (f is SimpleNotchState)
            {
                CNotch* g = ((SimpleNotchState)f).Geometry(which);
                if (g == null) return false;
                e = Make(DatumElementKind.Axis, V(&g->Location), V(&g->Normal), V(&g->Longitude));
                size = g->Width;
            }
            else if (f is EdgePointState)
            {
                EdgePointState s = (EdgePointState)f;
                if (which == GDTActualNominal.GDT_ACTUAL && !s.HasActual) return false;
                e = Make(DatumElementKind.Point, which == GDTActualNominal.GDT_ACTUAL ? s.ActualPoint : new Vec3(s.NomPoint[0], s.NomPoint[1], s.NomPoint[2]), new Vec3(), null);
            }
            else if (f is OpenSlotState)
            {
                // The mid plane: as a later datum its normal clocks the frame.
                OpenSlotState s = (OpenSlotState)f;
                double[] n = s.NomOpenSlot;
                if (which == GDTActualNominal.GDT_ACTUAL && !s.HasActual) return false;
                e = which == GDTActualNominal.GDT_ACTUAL ? Make(DatumElementKind.Plane, s.ActualOrigin, s.ActualVector, null)
                    : Make(DatumElementKind.Plane, new Vec3(n[0], n[1], n[2]), new Vec3(n[3], n[4], n[5]), null);
                size = which == GDTActualNominal.GDT_ACTUAL ? s.ActualWidth : n[6];
            }
            else if (f is CompoundWidthState)
            {
                COpenSlot? g = ((CompoundWidthState)f).Slot(which);
                if (!g.HasValue) return false;
                COpenSlot w = g.Value;
                e = Make(DatumElementKind.Plane, V(&w.Origin), V(&w.Vector), null);
                size = w.m_width;
            }
            else if (f is CompoundWedgeState)
            {
                // The mid plane through the vertex line: it holds the line and the mid vector.
                CWedge? g = ((CompoundWedgeState)f).Wedge(which);
                if (!g.HasValue) return false;
                CWedge w = g.Value;
                e = Make(DatumElementKind.Plane, V(&w.Vertex), new Vec3(w.I, w.J, w.K).Cross(V(&w.MidVector)), null);
            }
            else if (f is CurveState)
            {
                if (!CurvePlane((CurveState)f, which, out e)) return false;
            }
            else if (f is SurfaceState)
            {
                if (!SurfaceElement((SurfaceState)f, which, out e)) return false;
            }
            else if (f is SurfaceOfRevolutionState)
            {
                SurfaceOfRevolutionState s = (SurfaceOfRevolutionState)f;
                Vec3 p, d;
                if (which == GDTActualNominal.GDT_ACTUAL)
                {
                    if (!s.HasActual) return false;
                    p = s.ActualAxisPoint;
                    d = s.ActualAxisDirection;
                }
                else if (!MeasuredFit.Plane(s.NomAxis, out p, out d))
                {
                    return false;
                }
                e = Make(DatumElementKind.Axis, p, d, null);
            }
            else if (f is CompoundHoleState || f is ExtrudeState)
            {
                DerivedGeometry g = ((SpecifiedFeaturesState)f).Geometry(which);
                if (g == null) return false;
                e = Make(DatumElementKind.Axis, g.Point, g.Direction, null);
                size = f is CompoundHoleState && g.Diameter > 0.0 ? g.Diameter : double.NaN;
            }
            else
            {
                return false;
            }
            return e.Kind == DatumElementKind.Point || e.Direction.Length > 0.0;
        }

        /// <summary>
        /// The plane of a curve: the nominal projection plane (else the plane of the nominal points);
        /// the actual one is the least squares plane of the actual points, turned like the nominal,
        /// or where they lie on a line, the nominal plane carried by the curve's fitted motion.
        /// </summary>
        private static bool CurvePlane(CurveState s, GDTActualNominal which, out DatumElement e)
        {
            e = new DatumElement();
            Vec3 o, n;
            if (!MeasuredFit.Plane(s.NomProjectionPlane, out o, out n) && !FittingKernel.FitPlane(s.GetCompPointPositions(GDTActualNominal.GDT_NOMINAL), out o, out n))
            {
                return false;
            }
            if (which == GDTActualNominal.GDT_ACTUAL)
            {
                Vec3 ao, an;
                if (!s.HasActual || s.Rotation == null)
                {
                    return false;
                }
                if (FittingKernel.FitPlane(s.GetCompPointPositions(GDTActualNominal.GDT_ACTUAL), out ao, out an))
                {
                    o = ao;
                    n = an.Dot(n) < 0 ? -an : an;
                }
                else
                {
                    o = Carry(s.Rotation, s.Translation, o);
                    n = Carry(s.Rotation, new Vec3(), n);
                }
            }
            e = Make(DatumElementKind.Plane, o, n, null);
            return true;
        }

        /// <summary>
        /// The element of a surface datum. A free-form surface fixes all six motions, so it is an
        /// axis with a point and a clock: the nominal datum plane (point, normal), else the nominal
        /// datum line (point, direction), else the origin and z axis of the datum definition frame,
        /// clocked by that frame's x axis (its y axis when x runs along the element). The plane and
        /// the line are given in the datum definition frame (the transform's rows are its axes, then
        /// its origin, in part coordinates) and are taken into part coordinates by it. The actual
        /// element is the nominal one carried by the motion of the surface's fit (SurfaceState: the
        /// motions its datum definition type names, least squares or minimum deviation); the
        /// motions the type does not name stay at the nominal.
        /// </summary>
        private static bool SurfaceElement(SurfaceState s, GDTActualNominal which, out DatumElement e)
        {
            e = new DatumElement();
            double[] t = s.DatumDefinitionTransform != null && s.DatumDefinitionTransform.Length >= 12 ? s.DatumDefinitionTransform : new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 };
            Vec3 fx = new Vec3(t[0], t[1], t[2]).Normalized(), fy = new Vec3(t[3], t[4], t[5]).Normalized(), fz = new Vec3(t[6], t[7], t[8]).Normalized();
            Vec3 fo = new Vec3(t[9], t[10], t[11]);
            Vec3 p = new Vec3(), d = new Vec3(0, 0, 1);
            if (!MeasuredFit.Plane(s.NominalDatumPlane, out p, out d) && !MeasuredFit.Plane(s.NominalDatumLine, out p, out d))
            {
                p = new Vec3();
                d = new Vec3(0, 0, 1);
            }
            p = fo + fx * p.X + fy * p.Y + fz * p.Z;
            d = fx * d.X + fy * d.Y + fz * d.Z;
            Vec3 clock = fx.Cross(d).Length > 1e-6 * d.Length ? fx : fy;
            if (which == GDTActualNominal.GDT_ACTUAL)
            {
                if (!s.HasActual || s.Rotation == null)
                {
                    return false;
                }
                p = Carry(s.Rotation, s.Translation, p);
                d = Carry(s.Rotation, new Vec3(), d);
                clock = Carry(s.Rotation, new Vec3(), clock);
            }
            d = d.Normalized();
            e = Make(DatumElementKind.AxisPoint, p, d, clock - d * clock.Dot(d));
            return d.Length > 0.0;
        }

        /// <summary>R v + t for a rotation given row by row.</summary>
        private static Vec3 Carry(double[] r, Vec3 t, Vec3 v)
        {
            return new Vec3(r[0] * v.X + r[1] * v.Y + r[2] * v.Z, r[3] * v.X + r[4] * v.Y + r[5] * v.Z, r[6] * v.X + r[7] * v.Y + r[8] * v.Z) + t;
        }

        /// <summary>
        /// The datum of a pattern: its members' datums acting together, as the datums of a common
        /// datum do (Combine); false with a message when a member gives no datum or they do not
        /// combine. A pattern is no simple shape: as a toleranced feature it stands for its members.
        /// </summary>
        private static unsafe bool Pattern(PatternState f, GDTActualNominal which, CCommandErrorQueue* errs, out DatumElement e)
        {
            e = new DatumElement();
            List<DatumElement> members = new List<DatumElement>();
            foreach (AppliedFeatureData sub in f.SubFeatures)
            {
                GDTActualNominal w = Construct2.Rendition(which, sub.Which);
                DatumElement m;
                double size;
                if (sub.Feature == null || !sub.Feature.Ensure(w, errs) || !Shape(sub.Feature, w, out m, out size))
                {
                    return false;
                }
                members.Add(m);
            }
            string error;
            if (members.Count == 0)
            {
                return false;
            }
            if (!Combine(members, DatumThresholds.Of(null), out e, out error))
            {
                Module1.AddError(errs, error);
                return false;
            }
            return true;
        }

        private static DatumElement Make(DatumElementKind kind, Vec3 point, Vec3 direction, Vec3? clock)
        {
            return new DatumElement
            {
                Kind = kind,
                Point = point,
                Direction = direction.Normalized(),
                Clock = clock.HasValue && clock.Value.Length > 0.0 ? clock.Value.Normalized() : null
            };
        }

        /// <summary>
        /// The datums of one tier acting together (a common datum such as A-B): coplanar or parallel
        /// planes give their mid plane; coaxial axes (their points on a line along them) the axis
        /// through their points; parallel axes side by side a mid axis that also stops the rotation
        /// about it; two points the axis through them, more points along a line that line (a line datum
        /// or a rotation datum, per the configuration), other points their plane. One datum is itself.
        /// </summary>
        internal static bool Combine(List<DatumElement> members, DatumThresholds th, out DatumElement e, out string error)
        {
            error = null;
            e = members[0];
            if (members.Count == 1)
            {
                return true;
            }
            DatumElementKind kind = members[0].Kind == DatumElementKind.AxisPoint ? DatumElementKind.Axis : members[0].Kind;
            foreach (DatumElement m in members)
            {
                DatumElementKind k = m.Kind == DatumElementKind.AxisPoint ? DatumElementKind.Axis : m.Kind;
                if (k != kind || (m.HasDirection && !th.Parallel(m.Direction, members[0].Direction)))
                {
                    error = "The datum features of a common datum are not of one kind and direction.";
                    return false;
                }
            }
            List<Vec3> pts = members.Select(m => m.Point).ToList();
            Vec3 centre = FittingKernel.Centroid(pts);
            Vec3 d0 = members[0].Direction;
            Vec3 sum = new Vec3();
            foreach (DatumElement m in members)
            {
                sum = sum + (m.Direction.Dot(d0) < 0 ? -m.Direction : m.Direction);
            }
            if (kind == DatumElementKind.Plane)
            {
                e = Make(DatumElementKind.Plane, centre, sum, null);
                return true;
            }
            if (kind == DatumElementKind.Point)
            {
                Vec3 o, d;
                if (pts.Count == 2)
                {
                    e = Make(DatumElementKind.Axis, centre, pts[1] - pts[0], null);
                    return (pts[1] - pts[0]).Length > th.Coincident || Fail(out error);
                }
                // A pattern of points along a line (each contained within the line through them)
                // gives that line: a line datum, else a datum that only stops the rotation.
                if (FittingKernel.FitLine(pts, out o, out d) && pts.Max(p => (p - o).Cross(d).Length) <= th.ContainedWithin)
                {
                    e = Make(DatumElementKind.Axis, o, d, null);
                    e.OrientsOnly = !th.LinearPointsAsLine;
                    return true;
                }
                if (!FittingKernel.FitPlane(pts, out o, out d))
                {
                    error = "The points of a common datum lie on one line.";
                    return false;
                }
                e = Make(DatumElementKind.Plane, o, d, null);
                return true;
            }
            // Axes: coaxial when the line through their points runs along them, else a pattern of
            // parallel axes, whose spread across them also stops the rotation about them.
            Vec3 dir = sum.Normalized(), lineOrigin, along;
            if (!FittingKernel.FitLine(pts, out lineOrigin, out along) || (pts.Max(p => (p - centre).Length) <= th.Coincident))
            {
                e = Make(DatumElementKind.Axis, centre, dir, null);
            }
            else if (th.Parallel(along, dir))
            {
                e = Make(DatumElementKind.Axis, centre, along.Dot(dir) < 0 ? -along : along, null);
            }
            else
            {
                Vec3 across = along - dir * along.Dot(dir);
                e = Make(DatumElementKind.Axis, centre, dir, across);
            }
            return true;
        }

        /// <summary>
        /// The simulated datums of a tier's datum features (added to members when it is given) and
        /// the datum they give together; false with a message when a datum feature gives no datum,
        /// the tier has none (emptyMessage) or its datums do not combine.
        /// </summary>
        internal static unsafe bool Tier(DatumReferenceState tier, GDTActualNominal which, DatumThresholds th, string emptyMessage, CCommandErrorQueue* errs,
            List<KeyValuePair<FeatureState, DatumElement>> members, out DatumElement e)
        {
            e = new DatumElement();
            List<DatumElement> elements = new List<DatumElement>();
            foreach (DatumState datum in tier.AllDatums)
            {
                DatumElement d;
                if (!TryElement(datum.Feature, which, errs, out d))
                {
                    return false;
                }
                elements.Add(d);
                if (members != null)
                {
                    members.Add(new KeyValuePair<FeatureState, DatumElement>(datum.Feature, d));
                }
            }
            if (which == GDTActualNominal.GDT_ACTUAL)
            {
                SolveTogether(tier, th, elements);
            }
            string error = null;
            if (elements.Count == 0 || !Combine(elements, th, out e, out error))
            {
                Module1.AddError(errs, elements.Count == 0 ? emptyMessage : error);
                return false;
            }
            return true;
        }

        private static bool Fail(out string error)
        {
            error = "The points of a common datum coincide.";
            return false;
        }

        /// <summary>
        /// Replaces, as the switches of th say, the actual datums of a tier (elements, in AllDatums
        /// order) that are solved together rather than one after another: the datums given side by
        /// side in the tier (a pattern) and the datums of each common datum group, when all are
        /// measured planes or all measured cylinders, nominally parallel. Nominally coplanar planes
        /// or coaxial cylinders of a common datum are fitted as one element (IsoCommonDatums); datums
        /// at basic distances from each other are fitted together at those distances
        /// (BasicDistance); parallel cylinders are fitted with one direction, each at its own place
        /// (ParallelCylindersTogether for a pattern, CommonParallelCylindersTogether for a common
        /// datum).
        /// </summary>
        private static unsafe void SolveTogether(DatumReferenceState tier, DatumThresholds th, List<DatumElement> elements)
        {
            List<List<DatumState>> sets = new List<List<DatumState>> { tier.Datums };
            sets.AddRange(tier.CommonGroups.Select(g => g.Datums));
            int start = 0;
            for (int s = 0; s < sets.Count; start += sets[s].Count, s++)
            {
                List<DatumState> set = sets[s];
                List<DatumElement> nominal = new List<DatumElement>();
                List<List<Vec3>> points = new List<List<Vec3>>();
                foreach (DatumState datum in set)
                {
                    DatumElement n;
                    double size;
                    List<Vec3> pts = datum.Feature.GetCompPointPositions(GDTActualNominal.GDT_ACTUAL);
                    if (pts.Count == 0 || !datum.Feature.Ensure(GDTActualNominal.GDT_NOMINAL, null) || !Shape(datum.Feature, GDTActualNominal.GDT_NOMINAL, out n, out size))
                    {
                        break;
                    }
                    nominal.Add(n);
                    points.Add(pts);
                }
                bool planes = nominal.All(n => n.Kind == DatumElementKind.Plane);
                bool cylinders = set.All(d => d.Feature is SimpleCylinderState);
                if (set.Count < 2 || nominal.Count < set.Count || !(planes || cylinders) || !nominal.All(n => th.Parallel(n.Direction, nominal[0].Direction)))
                {
                    continue;
                }
                Vec3 d0 = nominal[0].Direction;
                bool coincident = nominal.All(n => (planes ? Math.Abs((n.Point - nominal[0].Point).Dot(d0)) : (n.Point - nominal[0].Point).Cross(d0).Length) <= th.Coincident);
                bool hold;
                if ((s > 0 && coincident && th.IsoCommonDatums) || (!coincident && th.BasicDistance))
                {
                    hold = true;
                }
                else if (cylinders && (s == 0 ? th.ParallelCylindersTogether : th.CommonParallelCylindersTogether))
                {
                    hold = false;
                }
                else
                {
                    continue;
                }
                List<DatumElement> fitted;
                if (FitTogether(points, nominal, elements.GetRange(start, set.Count), cylinders, hold, out fitted))
                {
                    for (int k = 0; k < fitted.Count; k++)
                    {
                        elements[start + k] = fitted[k];
                    }
                }
            }
        }

        /// <summary>
        /// Planes, or cylinder axes (axes true, each cylinder with its own radius), fitted together
        /// to their points by least squares: the nominal elements turned by one rotation about their
        /// centre, and moved by one translation when hold is true (their basic distances from each
        /// other kept), else each by its own. The fit starts from the elements simulated one by one
        /// (separate). False when the fit fails.
        /// </summary>
        internal static bool FitTogether(List<List<Vec3>> points, List<DatumElement> nominal, List<DatumElement> separate, bool axes, bool hold, out List<DatumElement> fitted)
        {
            fitted = null;
            int n = nominal.Count, moves = hold ? 1 : n, radii = 3 + 3 * moves;
            Vec3 centre = FittingKernel.Centroid(nominal.Select(e => e.Point).ToList());
            double[] q0 = new double[radii + (axes ? n : 0)];
            for (int k = 0; k < n; k++)
            {
                // Each element starts at its separate fit; held together, at their mean shift.
                Vec3 shift = (separate[k].Point - nominal[k].Point) * (hold ? 1.0 / n : 1.0);
                int t = 3 + 3 * (hold ? 0 : k);
                q0[t] += shift.X;
                q0[t + 1] += shift.Y;
                q0[t + 2] += shift.Z;
            }
            Func<double[], int, DatumElement> moved = (q, k) =>
            {
                int t = 3 + 3 * (hold ? 0 : k);
                Vec3 point = centre + RigidFit.Rotate(nominal[k].Point - centre, q[0], q[1], q[2]) + new Vec3(q[t], q[t + 1], q[t + 2]);
                return Make(nominal[k].Kind, point, RigidFit.Rotate(nominal[k].Direction, q[0], q[1], q[2]), null);
            };
            if (axes)
            {
                for (int k = 0; k < n; k++)
                {
                    DatumElement a = moved(q0, k);
                    q0[radii + k] = points[k].Average(p => (p - a.Point).Cross(a.Direction).Length);
                }
            }
            // The motions the points do not determine (along a plane, along or about an axis) are
            // held at their start by rows of small weight.
            Func<double[], double[]> residuals = q =>
            {
                List<double> r = new List<double>();
                for (int k = 0; k < n; k++)
                {
                    DatumElement m = moved(q, k);
                    foreach (Vec3 p in points[k])
                    {
                        r.Add(axes ? (p - m.Point).Cross(m.Direction).Length - q[radii + k] : (p - m.Point).Dot(m.Direction));
                    }
                }
                for (int j = 0; j < q.Length; j++)
                {
                    r.Add(1e-6 * (q[j] - q0[j]));
                }
                return r.ToArray();
            };
            double[] best = FittingKernel.LeastSquares(residuals, q0);
            if (best == null)
            {
                return false;
            }
            fitted = Enumerable.Range(0, n).Select(k => moved(best, k)).ToList();
            return true;
        }
    }

    /// <summary>
    /// A datum reference frame: origin and axes in part coordinates, the degrees of freedom its
    /// datums constrain, and what each datum tier contributed.
    /// </summary>
    internal sealed class DatumFrame
    {
        internal Vec3 Origin;
        internal Vec3 X = new Vec3(1, 0, 0);
        internal Vec3 Y = new Vec3(0, 1, 0);
        internal Vec3 Z = new Vec3(0, 0, 1);

        /// <summary>tx, ty, tz, rx, ry, rz in frame axes: true where a datum constrains it.</summary>
        internal readonly bool[] Dofs = new bool[6];

        /// <summary>Per tier: the rotations rx, ry, rz it stops.</summary>
        internal readonly bool[][] TierRotations = { new bool[3], new bool[3], new bool[3] };

        /// <summary>The datum features of each tier with their simulated datums.</summary>
        internal readonly List<KeyValuePair<FeatureState, DatumElement>>[] Members =
        {
            new List<KeyValuePair<FeatureState, DatumElement>>(),
            new List<KeyValuePair<FeatureState, DatumElement>>(),
            new List<KeyValuePair<FeatureState, DatumElement>>()
        };

        internal int TierCount;
        internal bool TertiaryParallel;

        internal Vec3 ToFrame(Vec3 p)
        {
            Vec3 d = p - Origin;
            return new Vec3(d.Dot(X), d.Dot(Y), d.Dot(Z));
        }

        internal Vec3 FromFrame(Vec3 q)
        {
            return Origin + X * q.X + Y * q.Y + Z * q.Z;
        }

        internal Vec3 DirToFrame(Vec3 d)
        {
            return new Vec3(d.Dot(X), d.Dot(Y), d.Dot(Z));
        }

        internal Vec3 DirFromFrame(Vec3 q)
        {
            return X * q.X + Y * q.Y + Z * q.Z;
        }

        /// <summary>Writes the transform: the axes as rotation rows, then the origin.</summary>
        internal unsafe void Write(double* t)
        {
            Vec3[] rows = { X, Y, Z, Origin };
            for (int i = 0; i < 4; i++)
            {
                t[3 * i] = rows[i].X;
                t[3 * i + 1] = rows[i].Y;
                t[3 * i + 2] = rows[i].Z;
            }
        }

        /// <summary>
        /// The class of the frame by the motions its datums leave free: 0 none constrained,
        /// 1 spherical (rotations free), 3 cylindrical (along and about one axis), 4 planar (in a
        /// plane and about its normal), 5 revolute (about one axis), 6 prismatic (along one axis),
        /// 7 complex (nothing free), 0 for other combinations.
        /// </summary>
        internal int DatumClass
        {
            get
            {
                int tf = Dofs.Take(3).Count(b => !b), rf = Dofs.Skip(3).Count(b => !b);
                if (TierCount == 0) return 0;
                if (tf == 0 && rf == 3) return 1;
                if (tf == 1 && rf == 1 && !Dofs[2] && !Dofs[5]) return 3;
                if (tf == 2 && rf == 1) return 4;
                if (tf == 0 && rf == 1) return 5;
                if (tf == 1 && rf == 0) return 6;
                if (tf == 0 && rf == 0) return 7;
                return 0;
            }
        }

        /// <summary>
        /// The frame built 3-2-1 from the datum tiers. The actual frame is seeded with the nominal
        /// frame: the directions keep the nominal senses, and the motions no datum constrains keep
        /// the nominal values. Null with a message when a datum gives no geometry, a common datum
        /// mixes kinds, or a datum constrains nothing left free by the datums before it.
        /// </summary>
        internal static unsafe DatumFrame Build(DatumReferenceState[] tiers, GDTActualNominal which, DatumFrame seed, DatumThresholds th, CCommandErrorQueue* errs)
        {
            string[] names = { "primary", "secondary", "tertiary" };
            DatumFrame frame = new DatumFrame();
            List<DatumElement> combined = new List<DatumElement>();
            for (int t = 0; t < tiers.Length; t++)
            {
                if (tiers[t].IsEmpty)
                {
                    for (int later = t + 1; later < tiers.Length; later++)
                    {
                        if (!tiers[later].IsEmpty)
                        {
                            Module1.AddError(errs, "The " + names[later] + " datum is given without a " + names[t] + " datum.");
                            return null;
                        }
                    }
                    break;
                }
                DatumElement c;
                if (!DatumGeometry.Tier(tiers[t], which, th, "The " + names[t] + " datum has no feature.", errs, frame.Members[t], out c))
                {
                    return null;
                }
                combined.Add(c);
            }
            frame.TierCount = combined.Count;

            // Rotation: the first datum direction is z, the next one not parallel to it gives x; a
            // datum located off the axis through an earlier located datum also gives x.
            Vec3? z = null, x = null, anchor = null;
            bool anchorIsPoint = false;
            for (int t = 0; t < combined.Count; t++)
            {
                DatumElement e = combined[t];
                bool[] rot = frame.TierRotations[t];
                List<Vec3> candidates = new List<Vec3>();
                if (e.HasDirection) candidates.Add(e.Direction);
                if (e.Clock.HasValue) candidates.Add(e.Clock.Value);
                foreach (Vec3 c in candidates)
                {
                    if (!z.HasValue)
                    {
                        z = Align(c, seed != null ? seed.Z : null);
                        rot[0] = rot[1] = true;
                    }
                    else if (!x.HasValue)
                    {
                        Vec3 across = c - z.Value * c.Dot(z.Value);
                        if (across.Length > th.ParallelSin)
                        {
                            x = Align(across.Normalized(), seed != null ? seed.X : null);
                            rot[2] = true;
                        }
                    }
                }
                bool locates = !e.OrientsOnly && e.Kind != DatumElementKind.Plane && (e.Kind != DatumElementKind.Axis || (z.HasValue && th.Parallel(e.Direction, z.Value)));
                if (locates && z.HasValue && !x.HasValue && anchor.HasValue)
                {
                    // Off the axis: a point not contained within it, an axis not coincident with it.
                    Vec3 off = e.Point - anchor.Value;
                    off = off - z.Value * off.Dot(z.Value);
                    if (off.Length > (e.Kind == DatumElementKind.Point || anchorIsPoint ? th.ContainedWithin : th.Coincident))
                    {
                        x = off.Normalized();
                        rot[2] = true;
                    }
                }
                if (locates && !anchor.HasValue)
                {
                    anchor = e.Point;
                    anchorIsPoint = e.Kind == DatumElementKind.Point;
                }
            }
            frame.Z = z ?? (seed != null ? seed.Z : new Vec3(0, 0, 1));
            if (!x.HasValue)
            {
                Vec3 r = seed != null ? seed.X : new Vec3(1, 0, 0);
                Vec3 across = r - frame.Z * r.Dot(frame.Z);
                if (across.Length < 1e-6)
                {
                    r = seed != null ? seed.Y : new Vec3(0, 1, 0);
                    across = r - frame.Z * r.Dot(frame.Z);
                }
                x = across.Normalized();
            }
            frame.X = x.Value;
            frame.Y = frame.Z.Cross(frame.X).Normalized();

            // Translation: each datum fixes the origin in the directions the datums before it leave
            // free (a plane along its normal, an axis across it, a point in all three).
            List<Vec3> rows = new List<Vec3>();
            List<double> values = new List<double>();
            List<Vec3> basis = new List<Vec3>();
            for (int t = 0; t < combined.Count; t++)
            {
                DatumElement e = combined[t];
                List<Vec3> dirs = new List<Vec3>();
                if (e.OrientsOnly)
                {
                    // A rotation datum locates nothing.
                }
                else if (e.Kind == DatumElementKind.Plane)
                {
                    dirs.Add(e.Direction);
                }
                else if (e.Kind == DatumElementKind.Axis)
                {
                    Vec3 d = e.Direction;
                    foreach (Vec3 a in new[] { frame.X, frame.Y, frame.Z }.OrderBy(a => Math.Abs(a.Dot(d))).Take(2))
                    {
                        dirs.Add(a - d * a.Dot(d));
                    }
                }
                else
                {
                    dirs.AddRange(new[] { frame.X, frame.Y, frame.Z });
                }
                int added = 0;
                foreach (Vec3 u in dirs)
                {
                    Vec3 w = u;
                    foreach (Vec3 b in basis)
                    {
                        w = w - b * w.Dot(b);
                    }
                    // Against one located direction u is new unless parallel to it; against two, u
                    // is new unless perpendicular to the one direction they leave free.
                    double limit = basis.Count == 2 ? th.PerpendicularSin : th.ParallelSin;
                    if (w.Length > limit * Math.Max(1.0, u.Length))
                    {
                        rows.Add(u);
                        values.Add(u.Dot(e.Point));
                        basis.Add(w.Normalized());
                        added++;
                    }
                }
                if (added == 0 && !frame.TierRotations[t].Any(b => b))
                {
                    Module1.AddError(errs, "The " + names[t] + " datum constrains no degree of freedom left free by the datums before it.");
                    return null;
                }
            }
            Vec3 o0 = seed != null ? seed.Origin : new Vec3();
            frame.Origin = o0;
            if (rows.Count > 0)
            {
                Matrix<double> m = Matrix<double>.Build.Dense(rows.Count, rows.Count, (i, k) => rows[i].Dot(basis[k]));
                Vector<double> b = Vector<double>.Build.Dense(rows.Count, i => values[i] - rows[i].Dot(o0));
                Vector<double> alpha = m.Solve(b);
                for (int k = 0; k < basis.Count; k++)
                {
                    frame.Origin = frame.Origin + basis[k] * alpha[k];
                }
            }

            Vec3[] axes = { frame.X, frame.Y, frame.Z };
            for (int i = 0; i < 3; i++)
            {
                double s = basis.Sum(b => b.Dot(axes[i]) * b.Dot(axes[i]));
                frame.Dofs[i] = s >= 1.0 - th.ParallelSin * th.ParallelSin - 1e-9;
            }
            bool zLocked = frame.TierRotations.Any(r => r[0]), xLocked = frame.TierRotations.Any(r => r[2]);
            frame.Dofs[3] = frame.Dofs[4] = zLocked;
            frame.Dofs[5] = xLocked;
            frame.TertiaryParallel = combined.Count > 2 && combined[0].HasDirection && combined[2].HasDirection && th.Parallel(combined[0].Direction, combined[2].Direction);
            return frame;
        }

        private static Vec3 Align(Vec3 v, Vec3? reference)
        {
            return reference.HasValue && v.Dot(reference.Value) < 0 ? -v : v;
        }

        /// <summary>
        /// This frame moved back towards the nominal frame in the degrees of freedom that are not
        /// enabled: the motion from the nominal frame to this one, taken in nominal frame axes
        /// (translation, then rotations about x, y, z), keeps only its enabled parts.
        /// </summary>
        internal DatumFrame Limited(DatumFrame nominal, bool[] enabled)
        {
            Vec3 t = nominal.ToFrame(Origin);
            Vec3 ax = nominal.DirToFrame(X), ay = nominal.DirToFrame(Y), az = nominal.DirToFrame(Z);
            // Columns ax, ay, az form R = Rz(c) Ry(b) Rx(a).
            double b = Math.Asin(Math.Max(-1.0, Math.Min(1.0, -ax.Z)));
            double a = Math.Atan2(ay.Z, az.Z);
            double c = Math.Atan2(ax.Y, ax.X);
            double[] p = { t.X, t.Y, t.Z, a, b, c };
            for (int i = 0; i < 6; i++)
            {
                if (!enabled[i]) p[i] = 0.0;
            }
            DatumFrame limited = new DatumFrame();
            limited.Origin = nominal.FromFrame(new Vec3(p[0], p[1], p[2]));
            limited.X = nominal.DirFromFrame(RigidFit.Rotate(new Vec3(1, 0, 0), p[3], p[4], p[5]));
            limited.Y = nominal.DirFromFrame(RigidFit.Rotate(new Vec3(0, 1, 0), p[3], p[4], p[5]));
            limited.Z = nominal.DirFromFrame(RigidFit.Rotate(new Vec3(0, 0, 1), p[3], p[4], p[5]));
            Array.Copy(Dofs, limited.Dofs, 6);
            limited.TierCount = TierCount;
            return limited;
        }
    }

    /// <summary>
    /// One row of a rigid fit: the moved point must meet the target along each of the directions.
    /// </summary>
    internal struct RigidFitRow
    {
        internal Vec3 Point;
        internal Vec3 Target;
        internal Vec3[] Directions;
    }

    /// <summary>
    /// The rigid motion (tx, ty, tz, rx, ry, rz; rotations Rz Ry Rx about a centre) that brings points
    /// onto targets along given directions in the least squares sense, solved by Gauss-Newton steps
    /// with the pseudo-inverse, so motions the rows do not determine stay at zero.
    /// </summary>
    internal static class RigidFit
    {
        internal static Vec3 Rotate(Vec3 v, double rx, double ry, double rz)
        {
            double ca = Math.Cos(rx), sa = Math.Sin(rx), cb = Math.Cos(ry), sb = Math.Sin(ry), cc = Math.Cos(rz), sc = Math.Sin(rz);
            Vec3 a = new Vec3(v.X, ca * v.Y - sa * v.Z, sa * v.Y + ca * v.Z);
            Vec3 b = new Vec3(cb * a.X + sb * a.Z, a.Y, -sb * a.X + cb * a.Z);
            return new Vec3(cc * b.X - sc * b.Y, sc * b.X + cc * b.Y, b.Z);
        }

        internal static Vec3 Apply(double[] p, Vec3 centre, Vec3 v)
        {
            return centre + Rotate(v - centre, p[3], p[4], p[5]) + new Vec3(p[0], p[1], p[2]);
        }

        internal static double[] Residuals(List<RigidFitRow> rows, Vec3 centre, double[] p)
        {
            List<double> r = new List<double>();
            foreach (RigidFitRow row in rows)
            {
                Vec3 d = Apply(p, centre, row.Point) - row.Target;
                foreach (Vec3 u in row.Directions)
                {
                    r.Add(d.Dot(u));
                }
            }
            return r.ToArray();
        }

        /// <summary>
        /// Solves the enabled motions; enabled is narrowed to the motions the rows determine.
        /// </summary>
        internal static double[] Solve(List<RigidFitRow> rows, Vec3 centre, bool[] enabled)
        {
            double[] p = new double[6];
            int[] free = Enumerable.Range(0, 6).Where(i => enabled[i]).ToArray();
            if (free.Length == 0)
            {
                return p;
            }
            Matrix<double> j0 = Jacobian(rows, centre, p, free);
            List<int> kept = new List<int>();
            for (int k = 0; k < free.Length; k++)
            {
                int[] trial = kept.Concat(new[] { k }).ToArray();
                Matrix<double> sub = Matrix<double>.Build.Dense(j0.RowCount, trial.Length, (i, c) => j0[i, trial[c]]);
                if (sub.RowCount >= trial.Length && sub.Rank() == trial.Length)
                {
                    kept.Add(k);
                }
            }
            for (int k = 0; k < free.Length; k++)
            {
                enabled[free[k]] = kept.Contains(k);
            }
            free = kept.Select(k => free[k]).ToArray();
            for (int iteration = 0; iteration < 50 && free.Length > 0; iteration++)
            {
                Matrix<double> j = Jacobian(rows, centre, p, free);
                Vector<double> r = Vector<double>.Build.DenseOfArray(Residuals(rows, centre, p));
                Vector<double> step = -(j.PseudoInverse() * r);
                for (int k = 0; k < free.Length; k++)
                {
                    p[free[k]] += step[k];
                }
                if (step.L2Norm() < 1e-14)
                {
                    break;
                }
            }
            return p;
        }

        private static Matrix<double> Jacobian(List<RigidFitRow> rows, Vec3 centre, double[] p, int[] free)
        {
            double[] r0 = Residuals(rows, centre, p);
            Matrix<double> j = Matrix<double>.Build.Dense(r0.Length, free.Length);
            for (int k = 0; k < free.Length; k++)
            {
                const double h = 1e-7;
                double[] q = (double[])p.Clone();
                q[free[k]] += h;
                double[] r1 = Residuals(rows, centre, q);
                q[free[k]] -= 2 * h;
                double[] r2 = Residuals(rows, centre, q);
                for (int i = 0; i < r0.Length; i++)
                {
                    j[i, k] = (r1[i] - r2[i]) / (2 * h);
                }
            }
            return j;
        }
    }

    internal abstract partial class WithDatumsState
    {
        /// <summary>
        /// The frames of a simultaneous evaluation: while set, the tolerance evaluates in them
        /// instead of building its own.
        /// </summary>
        internal DatumFrame SharedNominalFrame;
        internal DatumFrame SharedActualFrame;

        internal bool HasDatums
        {
            get { return !Datums[0].IsEmpty; }
        }

        /// <summary>True for the tolerances that cannot be evaluated without datums.</summary>
        internal virtual bool RequiresDatums
        {
            get { return false; }
        }

        internal unsafe DatumFrame NominalFrame(CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            if (SharedNominalFrame != null)
            {
                return SharedNominalFrame;
            }
            return DatumFrame.Build(Datums, GDTActualNominal.GDT_NOMINAL, null, DatumThresholds.Of(cfg), errs);
        }

        /// <summary>
        /// The nominal and actual frames the tolerance is evaluated in, for the standard it is
        /// evaluated for (Standard); false with a message when the datums are not valid or the
        /// actual datums do not fit (DatumsDontFit).
        /// </summary>
        internal unsafe bool Frames(CCommandErrorQueue* errs, CCommandConfiguration* cfg, out DatumFrame nominal, out DatumFrame actual)
        {
            actual = null;
            nominal = NominalFrame(errs, cfg);
            if (nominal == null)
            {
                return false;
            }
            actual = SharedActualFrame ?? DatumFrame.Build(Datums, GDTActualNominal.GDT_ACTUAL, nominal, DatumThresholds.Of(cfg, Standard), errs);
            DatumsDontFit = actual == null;
            return actual != null;
        }

        internal virtual unsafe void NominalDOFs(GDTStandard std, bool* dofs)
        {
            DatumFrame frame = NominalFrame(null, null);
            for (int i = 0; i < 6; i++)
            {
                dofs[i] = frame != null && frame.Dofs[i];
            }
        }

        /// <summary>
        /// The DOFs the actual datums constrain (the nominal structure when the actual datums give
        /// no frame), narrowed by the overridden DOFs; dofsLimited when the override frees a DOF the
        /// datums constrain.
        /// </summary>
        internal virtual unsafe void ActualDOFs(GDTStandard std, bool* dofs, bool* dofsLimited)
        {
            DatumFrame nominal = NominalFrame(null, null);
            DatumFrame frame = nominal != null ? DatumFrame.Build(Datums, GDTActualNominal.GDT_ACTUAL, nominal, DatumThresholds.Of(null), null) ?? nominal : null;
            bool[] limited = ActualDOFs(frame);
            *dofsLimited = false;
            for (int i = 0; i < 6; i++)
            {
                dofs[i] = limited[i];
                if (frame != null && frame.Dofs[i] && !limited[i])
                {
                    *dofsLimited = true;
                }
            }
        }

        private bool[] ActualDOFs(DatumFrame frame)
        {
            bool[] dofs = new bool[6];
            for (int i = 0; i < 6; i++)
            {
                dofs[i] = frame != null && frame.Dofs[i] && (!OverrideDOFs || OverrideDOF[i]);
            }
            return dofs;
        }

        /// <summary>
        /// The shift the datum modifiers allow along the direction: the applied datums carry no
        /// material condition, so the datums allow none.
        /// </summary>
        internal virtual unsafe void DOFLimits(GDTStandard std, double* direction, double* axisVector, double* planeVector, double* transform, double* shift)
        {
            shift[0] = shift[1] = shift[2] = 0.0;
        }

        internal virtual unsafe bool VerifyDatums(GDTActualNominal which, GDTStandard std, double* transform, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            Standard = std;
            DatumFrame nominal, actual = null;
            bool ok = which == GDTActualNominal.GDT_NOMINAL ? (nominal = NominalFrame(errs, cfg)) != null : Frames(errs, cfg, out nominal, out actual);
            if (ok)
            {
                (which == GDTActualNominal.GDT_NOMINAL ? nominal : actual).Write(transform);
            }
            return ok;
        }

        /// <summary>
        /// The actual frame moved only in the actual DOFs (the overridden DOFs when they are set);
        /// each datum feature gives a zone: the distance of its actual simulated datum from its
        /// simulator placed by that frame, less the coincidence threshold, so negative within.
        /// datumsFit when every datum feature is within.
        /// </summary>
        internal virtual unsafe bool VerifyActualDatumsLimitedDOF(GDTStandard std, bool* datumsFit, double* transform, List<KeyValuePair<FeatureState, double>> zones, CCommandConfiguration* cfg)
        {
            *datumsFit = false;
            Standard = std;
            DatumFrame nominal, actual;
            if (!Frames(null, cfg, out nominal, out actual))
            {
                return false;
            }
            DatumFrame limited = actual.Limited(nominal, ActualDOFs(actual));
            DatumThresholds th = DatumThresholds.Of(cfg);
            bool fit = true;
            for (int t = 0; t < actual.TierCount; t++)
            {
                for (int m = 0; m < actual.Members[t].Count; m++)
                {
                    DatumElement act = actual.Members[t][m].Value, nom = nominal.Members[t][m].Value;
                    Vec3 point = limited.FromFrame(nominal.ToFrame(nom.Point));
                    Vec3 dir = limited.DirFromFrame(nominal.DirToFrame(nom.Direction));
                    Vec3 off = act.Point - point;
                    double d = nom.Kind == DatumElementKind.Plane ? Math.Abs(off.Dot(dir))
                        : nom.Kind == DatumElementKind.Axis ? off.Cross(dir).Length : off.Length;
                    zones.Add(new KeyValuePair<FeatureState, double>(actual.Members[t][m].Key, d - th.Coincident));
                    fit &= d <= th.Coincident;
                }
            }
            *datumsFit = fit;
            limited.Write(transform);
            return true;
        }

        internal virtual unsafe void GetDatumClassInfo(GDTStandard std, int* datumTable, bool* tertiaryParallel)
        {
            DatumFrame frame = NominalFrame(null, null);
            *datumTable = frame != null ? frame.DatumClass : 0;
            *tertiaryParallel = frame != null && frame.TertiaryParallel;
        }

        /// <summary>
        /// The tolerance checked against its feature and datums: a tolerance value that is not
        /// negative, the planar zone vector where it is required, valid datum features and a datum
        /// reference frame they establish (judged with the CheckPerStandard thresholds when semantics
        /// are checked).
        /// </summary>
        internal override unsafe bool Check(GDTStandard std, bool checkSemantics, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            if (!base.Check(std, checkSemantics, errs, cfg))
            {
                return false;
            }
            if (Tolerance < 0.0)
            {
                Module1.AddError(errs, "The tolerance value is negative.");
                return false;
            }
            if (IsPlanarZoneVectorRequired() == GDTDirectionVectorSpecification.GDT_VECTOR_REQUIRED && PlanarZoneVector == null)
            {
                Module1.AddError(errs, "The tolerance needs its planar zone vector.");
                return false;
            }
            if (!HasDatums)
            {
                if (RequiresDatums)
                {
                    Module1.AddError(errs, "The tolerance has no datums.");
                    return false;
                }
                return true;
            }
            foreach (DatumReferenceState tier in Datums)
            {
                foreach (DatumState datum in tier.AllDatums)
                {
                    if (!datum.Check(std, checkSemantics, errs, cfg))
                    {
                        return false;
                    }
                }
            }
            DatumThresholds th = checkSemantics ? DatumThresholds.ForCheck(cfg) : DatumThresholds.Of(cfg);
            return DatumFrame.Build(Datums, GDTActualNominal.GDT_NOMINAL, null, th, errs) != null;
        }
    }

    /// <summary>State of the simultaneous evaluator: the tolerances evaluated together.</summary>
    internal sealed class SimultaneousEvaluatorState : NativeState
    {
        internal readonly List<AnnotationState> Annotations = new List<AnnotationState>();

        /// <summary>
        /// Evaluates the tolerances together: those with the same datums share one nominal and one
        /// actual datum reference frame, built once from the first of them. Before each tolerance
        /// the tolerances' multiple analysis updates are told which one of how many comes next, and
        /// StopEvaluation is read (AnnotationState.NextAnalysis). False when there is nothing to
        /// evaluate, a tolerance cannot be evaluated or the evaluation is stopped.
        /// </summary>
        internal unsafe bool Evaluate(CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            if (Annotations.Count == 0)
            {
                Module1.AddError(errs, "There are no tolerances to evaluate simultaneously.");
                return false;
            }
            bool ok = true;
            int step = 0;
            Annotations.ForEach(a => a.Standard = GDTStandard.GDT_ANY);
            List<WithDatumsState> done = new List<WithDatumsState>();
            foreach (AnnotationState annotation in Annotations)
            {
                WithDatumsState tolerance = annotation as WithDatumsState;
                if (tolerance == null)
                {
                    if (!AnnotationState.NextAnalysis(Annotations, Annotations.Count, ++step, errs, cfg))
                    {
                        return false;
                    }
                    ok &= annotation.Evaluate(GDTStandard.GDT_ANY, errs, cfg);
                    continue;
                }
                if (done.Contains(tolerance))
                {
                    continue;
                }
                List<WithDatumsState> group = Annotations.OfType<WithDatumsState>().Where(o => !done.Contains(o) && SameDatums(o, tolerance)).ToList();
                done.AddRange(group);
                DatumFrame nominal, actual;
                if (!tolerance.Frames(errs, cfg, out nominal, out actual))
                {
                    foreach (WithDatumsState member in group)
                    {
                        member.Results.Clear();
                        member.DatumsDontFit = tolerance.DatumsDontFit;
                    }
                    step += group.Count;
                    ok = false;
                    continue;
                }
                foreach (WithDatumsState member in group)
                {
                    if (!AnnotationState.NextAnalysis(Annotations, Annotations.Count, ++step, errs, cfg))
                    {
                        return false;
                    }
                    member.SharedNominalFrame = nominal;
                    member.SharedActualFrame = actual;
                    try
                    {
                        ok &= member.Evaluate(GDTStandard.GDT_ANY, errs, cfg);
                    }
                    finally
                    {
                        member.SharedNominalFrame = null;
                        member.SharedActualFrame = null;
                    }
                }
            }
            return ok;
        }

        /// <summary>True when both tolerances refer to the same datum features in the same tiers.</summary>
        private static bool SameDatums(WithDatumsState a, WithDatumsState b)
        {
            for (int t = 0; t < 3; t++)
            {
                List<FeatureState> fa = TierFeatures(a.Datums[t]), fb = TierFeatures(b.Datums[t]);
                if (fa.Count != fb.Count || fa.Except(fb).Any())
                {
                    return false;
                }
            }
            return true;
        }

        private static List<FeatureState> TierFeatures(DatumReferenceState tier)
        {
            return tier.AllDatums.Select(d => d.Feature).ToList();
        }

        /// <summary>Checks every tolerance of the group; false when one of them fails.</summary>
        internal unsafe bool Check(CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            bool ok = true;
            foreach (AnnotationState annotation in Annotations)
            {
                if (!annotation.Check(GDTStandard.GDT_ANY, false, errs, cfg))
                {
                    ok = false;
                }
            }
            return ok;
        }
    }
}

internal partial class Module1
{
    internal static unsafe GDTAnalysis.CGDTDatum* ConstructCGDTDatum(GDTAnalysis.CGDTDatum* p)
    {
        return AttachState(p, new GDTAnalysis.DatumState());
    }

    /// <summary>Constructs a datum target in place.</summary>
    internal static unsafe GDTAnalysis.CDatumTarget* ConstructDatumTarget(GDTAnalysis.CDatumTarget* p)
    {
        return AttachState(p, new GDTAnalysis.DatumTargetState());
    }

    private static unsafe GDTAnalysis.DatumTargetState DatumTargetOf(GDTAnalysis.CDatumTarget* p)
    {
        return GetState<GDTAnalysis.DatumTargetState>(p);
    }

    /// <summary>IsSuppressed of a datum target.</summary>
    internal static unsafe bool DatumTargetIsSuppressed(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).IsSuppressed;
    }

    /// <summary>UserAttribute of a datum target.</summary>
    internal static unsafe int DatumTargetUserAttribute(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).UserAttribute;
    }

    /// <summary>SquareAreaLength of a datum target.</summary>
    internal static unsafe double DatumTargetSquareAreaLength(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).SquareAreaLength;
    }

    /// <summary>RectangularAreaWidth of a datum target.</summary>
    internal static unsafe double DatumTargetRectangularAreaWidth(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).RectangularAreaWidth;
    }

    /// <summary>RectangularAreaLength of a datum target.</summary>
    internal static unsafe double DatumTargetRectangularAreaLength(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).RectangularAreaLength;
    }

    /// <summary>CircularAreaDiameter of a datum target.</summary>
    internal static unsafe double DatumTargetCircularAreaDiameter(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).CircularAreaDiameter;
    }

    /// <summary>IsMovable of a datum target.</summary>
    internal static unsafe bool DatumTargetIsMovable(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).IsMovable;
    }

    /// <summary>AreaType of a datum target.</summary>
    internal static unsafe int DatumTargetAreaType(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).AreaType;
    }

    /// <summary>The destructor of a common datum group.</summary>
    internal static unsafe void DestroyCommonDatumGroup(GDTAnalysis.CCommonDatumGroup* p)
    {
        DestroyState(p);
    }

    internal static unsafe GDTAnalysis.CSimultaneousEvaluator* ConstructSimultaneousEvaluator(GDTAnalysis.CSimultaneousEvaluator* p)
    {
        return AttachState(p, new GDTAnalysis.SimultaneousEvaluatorState());
    }

    internal static unsafe bool EvaluateSimultaneous(GDTAnalysis.ISimultaneousEvaluator* p, GDTAnalysis.CCommandErrorQueue* errs, GDTAnalysis.CCommandConfiguration* cfg)
    {
        return GetState<GDTAnalysis.SimultaneousEvaluatorState>(p).Evaluate(errs, cfg);
    }

    internal static unsafe bool CheckSimultaneous(GDTAnalysis.ISimultaneousEvaluator* p, GDTAnalysis.CCommandErrorQueue* errs, GDTAnalysis.CCommandConfiguration* cfg)
    {
        return GetState<GDTAnalysis.SimultaneousEvaluatorState>(p).Check(errs, cfg);
    }

    /// <summary>
    /// RPS alignment: finds the transform (rotation rows, then x, y, z; it holds the starting
    /// transform on entry) that brings the actual points onto the nominal points along the nominal
    /// vectors, moving only in the enabled DOFs (tx, ty, tz, rx, ry, rz). Each constraint gives its
    /// nominal point, nominal vector, actual point and nominal coordinates (3 numbers each) and its
    /// type (RpsConstraint.RpsConstraintType).
    ///
    /// A point constraint holds the actual point on the nominal point (three directions), a line
    /// constraint on the line through the nominal point along the vector (the two directions across
    /// it), a plane constraint on the plane through the nominal point normal to the vector (along the
    /// vector). The motion is solved on top of the starting transform (p' = R p + t, rotations about
    /// the origin); enabled comes back narrowed to the DOFs the constraints determine, and residual
    /// is the root mean square of the remaining deviations along the constrained directions. For
    /// GDT_NOMINAL the transform returned is the inverse: it brings the nominal points onto the
    /// actual ones. The nominal coordinates are not used: the starting transform is the seed.
    /// </summary>
    internal static unsafe bool RpsOptimization(GDTAnalysis.GDTActualNominal which, double[] nomPoints, double[] nomVectors, double[] actPoints, double[] nomCoordinates, int[] types, double* transform, bool* enabled, double* residual, GDTAnalysis.CCommandErrorQueue* errs)
    {
        int count = types.Length;
        if (count == 0)
        {
            AddError(errs, "There are no RPS constraints.");
            return false;
        }
        GDTAnalysis.Vec3[] r0 = { new GDTAnalysis.Vec3(transform[0], transform[1], transform[2]), new GDTAnalysis.Vec3(transform[3], transform[4], transform[5]), new GDTAnalysis.Vec3(transform[6], transform[7], transform[8]) };
        GDTAnalysis.Vec3 t0 = new GDTAnalysis.Vec3(transform[9], transform[10], transform[11]);
        List<GDTAnalysis.RigidFitRow> rows = new List<GDTAnalysis.RigidFitRow>();
        for (int i = 0; i < count; i++)
        {
            GDTAnalysis.Vec3 nom = new GDTAnalysis.Vec3(nomPoints[3 * i], nomPoints[3 * i + 1], nomPoints[3 * i + 2]);
            GDTAnalysis.Vec3 n = new GDTAnalysis.Vec3(nomVectors[3 * i], nomVectors[3 * i + 1], nomVectors[3 * i + 2]).Normalized();
            GDTAnalysis.Vec3 a = new GDTAnalysis.Vec3(actPoints[3 * i], actPoints[3 * i + 1], actPoints[3 * i + 2]);
            GDTAnalysis.Vec3 moved = new GDTAnalysis.Vec3(r0[0].Dot(a), r0[1].Dot(a), r0[2].Dot(a)) + t0;
            GDTAnalysis.Vec3[] dirs;
            if (types[i] == 0)
            {
                dirs = new[] { new GDTAnalysis.Vec3(1, 0, 0), new GDTAnalysis.Vec3(0, 1, 0), new GDTAnalysis.Vec3(0, 0, 1) };
            }
            else if (n.Length == 0.0)
            {
                AddError(errs, "An RPS line or plane constraint has no nominal vector.");
                return false;
            }
            else if (types[i] == 1)
            {
                GDTAnalysis.Vec3 u = n.AnyPerpendicular();
                dirs = new[] { u, n.Cross(u) };
            }
            else
            {
                dirs = new[] { n };
            }
            rows.Add(new GDTAnalysis.RigidFitRow { Point = moved, Target = nom, Directions = dirs });
        }
        bool[] free = new bool[6];
        for (int i = 0; i < 6; i++)
        {
            free[i] = enabled[i];
        }
        double[] p = GDTAnalysis.RigidFit.Solve(rows, new GDTAnalysis.Vec3(), free);
        double[] res = GDTAnalysis.RigidFit.Residuals(rows, new GDTAnalysis.Vec3(), p);
        *residual = res.Length > 0 ? Math.Sqrt(res.Sum(d => d * d) / res.Length) : 0.0;
        for (int i = 0; i < 6; i++)
        {
            enabled[i] = free[i];
        }
        // The result: p' = Rm (R0 p + t0) + tm.
        GDTAnalysis.Vec3 t = GDTAnalysis.RigidFit.Apply(p, new GDTAnalysis.Vec3(), t0);
        GDTAnalysis.Vec3[] cols = Transpose(r0);
        for (int c = 0; c < 3; c++)
        {
            cols[c] = GDTAnalysis.RigidFit.Rotate(cols[c], p[3], p[4], p[5]);
        }
        GDTAnalysis.Vec3[] r = Transpose(cols);
        if (which == GDTAnalysis.GDTActualNominal.GDT_NOMINAL)
        {
            // The inverse: R^T, -R^T t.
            GDTAnalysis.Vec3[] rt = Transpose(r);
            t = -new GDTAnalysis.Vec3(rt[0].Dot(t), rt[1].Dot(t), rt[2].Dot(t));
            r = rt;
        }
        for (int row = 0; row < 3; row++)
        {
            transform[3 * row] = r[row].X;
            transform[3 * row + 1] = r[row].Y;
            transform[3 * row + 2] = r[row].Z;
        }
        transform[9] = t.X;
        transform[10] = t.Y;
        transform[11] = t.Z;
        return true;
    }

    /// <summary>The transpose of a 3 x 3 matrix given by its rows.</summary>
    private static GDTAnalysis.Vec3[] Transpose(GDTAnalysis.Vec3[] m)
    {
        return new[] { new GDTAnalysis.Vec3(m[0].X, m[1].X, m[2].X), new GDTAnalysis.Vec3(m[0].Y, m[1].Y, m[2].Y), new GDTAnalysis.Vec3(m[0].Z, m[1].Z, m[2].Z) };
    }
}
