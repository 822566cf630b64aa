// C# replacement of the native core (namespace GDTAnalysis): constructed features II. The projected
// point, line, circle, arc, ellipse and closed slot; the intersection point, line, plane and circle;
// the offset point, line and plane; the parallel and perpendicular line and plane; the tangent line,
// plane and circle; the pierce point; the compound closed slot, hole, notch, wedge and width; the
// extrude (pocket); and the pattern of features.
//
// Each native type is a block whose first field is the handle of its state (see Memory.cs). The
// construct functions attach the state, the compute functions call the state's Compute, and the
// inputs and options of a construction are kept in its state: an input is kept as the state of the
// input feature, together with the rendition (actual or nominal) it is taken in when it comes as an
// applied feature. The mathematics of Compute belongs to issue #6.
using System;
using GDTAnalysis;
using MidaVex.GdtAnalysis;

internal partial class Module1
{
    // ---- inputs handed over by the managed wrappers ----

    /// <summary>
    /// The native feature of an applied feature; null for a null applied feature or one with no
    /// feature.
    /// </summary>
    internal static unsafe IGDTFeature* AppliedFeaturePointer(GdtAppliedFeature applied)
    {
        return applied == null ? null : FeaturePointer(applied.Feature);
    }

    /// <summary>
    /// The rendition (actual or nominal) an applied feature is taken in; actual for none.
    /// </summary>
    internal static GDTActualNominal AppliedFeatureWhich(GdtAppliedFeature applied)
    {
        return applied == null ? GDTActualNominal.GDT_ACTUAL : (GDTActualNominal)applied.ActualNominal;
    }

    /// <summary>
    /// The native feature of a feature wrapper; null for none.
    /// </summary>
    internal static unsafe IGDTFeature* FeaturePointer(GdtFeature feature)
    {
        return feature == null ? null : (IGDTFeature*)feature.GetNativePointer();
    }

    /// <summary>
    /// The Compute of the feature state behind p; false for a null or released block.
    /// </summary>
    private static unsafe bool ComputeConstruction2(void* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        FeatureState state = GetState<FeatureState>(p);
        return state != null && state.Compute(which, errs, cfg);
    }

    // ---- project ----

    internal static unsafe CGDTProjectArc* ConstructProjectArc(CGDTProjectArc* p)
    {
        return AttachState(p, new ProjectArcState());
    }

    internal static unsafe CGDTProjectCircle* ConstructProjectCircle(CGDTProjectCircle* p)
    {
        return AttachState(p, new ProjectCircleState());
    }

    internal static unsafe CGDTProjectClosedSlot* ConstructProjectClosedSlot(CGDTProjectClosedSlot* p)
    {
        return AttachState(p, new ProjectClosedSlotState());
    }

    internal static unsafe CGDTProjectEllipse* ConstructProjectEllipse(CGDTProjectEllipse* p)
    {
        return AttachState(p, new ProjectEllipseState());
    }

    internal static unsafe CGDTProjectLine* ConstructProjectLine(CGDTProjectLine* p)
    {
        return AttachState(p, new ProjectLineState());
    }

    internal static unsafe CGDTProjectPoint* ConstructProjectPoint(CGDTProjectPoint* p)
    {
        return AttachState(p, new ProjectPointState());
    }

    internal static unsafe bool ComputeProjectPoint(IGDTProjectPoint* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction2(p, which, errs, cfg);
    }

    // ---- intersect ----

    /// <summary>
    /// Allocates and constructs an intersection plane; the block is freed again if construction
    /// fails.
    /// </summary>
    internal static unsafe CGDTIntersectPlane* CreateCGDTIntersectPlane()
    {
        CGDTIntersectPlane* p = (CGDTIntersectPlane*)@new(CGDTIntersectPlane.Size);
        try
        {
            return AttachState(p, new IntersectPlaneState());
        }
        catch
        {
            delete(p, CGDTIntersectPlane.Size);
            throw;
        }
    }

    internal static unsafe bool ComputeForGDTIntersectPlane(CGDTIntersectPlane* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction2(p, which, errs, cfg);
    }

    /// <summary>
    /// Allocates and constructs an intersection point; the block is freed again if construction
    /// fails.
    /// </summary>
    internal static unsafe CGDTIntersectPoint* CreateCGDTIntersectPoint()
    {
        CGDTIntersectPoint* p = (CGDTIntersectPoint*)@new(CGDTIntersectPoint.Size);
        try
        {
            return AttachState(p, new IntersectPointState());
        }
        catch
        {
            delete(p, CGDTIntersectPoint.Size);
            throw;
        }
    }

    internal static unsafe bool ComputeForGDTIntersectPoint(CGDTIntersectPoint* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction2(p, which, errs, cfg);
    }

    internal static unsafe bool IntersectPointSecondAnswerIfValid(CGDTIntersectPoint* p)
    {
        IntersectPointState state = GetState<IntersectPointState>(p);
        return state == null || state.SecondAnswerIfValid;
    }

    internal static unsafe void SetIntersectPointSecondAnswerIfValid(CGDTIntersectPoint* p, bool value)
    {
        IntersectPointState state = GetState<IntersectPointState>(p);
        if (state != null)
        {
            state.SecondAnswerIfValid = value;
        }
    }

    // ---- offset: lwh/lwi line, lwm/lwn plane, lwt/lwu point (construct/compute) ----

    internal static unsafe CGDTOffsetLine* lwh(CGDTOffsetLine* p)
    {
        return AttachState(p, new OffsetLineState());
    }

    internal static unsafe bool lwi(IGDTOffsetLine* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction2(p, which, errs, cfg);
    }

    internal static unsafe CGDTOffsetPlane* lwm(CGDTOffsetPlane* p)
    {
        return AttachState(p, new OffsetPlaneState());
    }

    internal static unsafe bool lwn(IGDTOffsetPlane* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction2(p, which, errs, cfg);
    }

    internal static unsafe CGDTOffsetPoint* lwt(CGDTOffsetPoint* p)
    {
        return AttachState(p, new OffsetPointState());
    }

    internal static unsafe bool lwu(IGDTOffsetPoint* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction2(p, which, errs, cfg);
    }

    // ---- parallel ----

    internal static unsafe CGDTParallelLine* ConstructParallelLine(CGDTParallelLine* p)
    {
        return AttachState(p, new ParallelLineState());
    }

    internal static unsafe bool ComputeParallelLine(IGDTParallelLine* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction2(p, which, errs, cfg);
    }

    internal static unsafe CGDTParallelPlane* ConstructParallelPlane(CGDTParallelPlane* p)
    {
        return AttachState(p, new ParallelPlaneState());
    }

    internal static unsafe bool ComputeParallelPlane(IGDTParallelPlane* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction2(p, which, errs, cfg);
    }

    // ---- perpendicular plane (the line is built by CGDTPerpendicularLine.@new) ----

    internal static unsafe CGDTPerpendicularPlane* PutUnmanagedPerpendicularPlane(CGDTPerpendicularPlane* p)
    {
        return AttachState(p, new PerpendicularPlaneState());
    }

    // ---- tangent circle: mfv construct, mfw compute, mfy ThruPoint ----

    internal static unsafe CGDTTangentCircle* mfv(CGDTTangentCircle* p)
    {
        return AttachState(p, new TangentCircleState());
    }

    internal static unsafe bool mfw(IGDTTangentCircle* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction2(p, which, errs, cfg);
    }

    internal static unsafe bool mfy(IGDTTangentCircle* p)
    {
        TangentCircleState state = GetState<TangentCircleState>(p);
        return state != null && state.ThruPoint;
    }

    internal static unsafe void SetTangentCircleThruPoint(IGDTTangentCircle* p, bool value)
    {
        TangentCircleState state = GetState<TangentCircleState>(p);
        if (state != null)
        {
            state.ThruPoint = value;
        }
    }

    internal static unsafe void SetTangentCircleFeature1(IGDTTangentCircle* p, IGDTFeature* feature, GDTActualNominal which)
    {
        TangentCircleState state = GetState<TangentCircleState>(p);
        if (state != null)
        {
            state.Feature1 = GetState<FeatureState>(feature);
            state.Feature1Which = which;
        }
    }

    internal static unsafe void SetTangentCircleFeature2(IGDTTangentCircle* p, IGDTFeature* feature, GDTActualNominal which)
    {
        TangentCircleState state = GetState<TangentCircleState>(p);
        if (state != null)
        {
            state.Feature2 = GetState<FeatureState>(feature);
            state.Feature2Which = which;
        }
    }

    // ---- pierce point ----

    internal static unsafe CGDTPiercePoint* ConstructPiercePoint(CGDTPiercePoint* p)
    {
        return AttachState(p, new PiercePointState());
    }

    internal static unsafe bool ComputePiercePoint(IGDTPiercePoint* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction2(p, which, errs, cfg);
    }

    // ---- compound closed slot 3D ----

    internal static unsafe CGDTCompoundClosedSlot3D* CGDTCompoundClosedSlot3D_Construct(CGDTCompoundClosedSlot3D* p)
    {
        return AttachState(p, new CompoundClosedSlot3DState());
    }

    internal static unsafe bool IGDTCompoundClosedSlot3D_Compute(IGDTCompoundClosedSlot3D* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction2(p, which, errs, cfg);
    }

    internal static unsafe bool IGDTCompoundClosedSlot3D_IsBlind(IGDTCompoundClosedSlot3D* p)
    {
        CompoundClosedSlot3DState state = GetState<CompoundClosedSlot3DState>(p);
        return state == null || state.IsBlind;
    }

    internal static unsafe void IGDTCompoundClosedSlot3D_SetIsBlind(IGDTCompoundClosedSlot3D* p, bool value)
    {
        CompoundClosedSlot3DState state = GetState<CompoundClosedSlot3DState>(p);
        if (state != null)
        {
            state.IsBlind = value;
        }
    }

    internal static unsafe void IGDTCompoundClosedSlot3D_SetPlaneFeature1(IGDTCompoundClosedSlot3D* p, IGDTFeature* feature)
    {
        CompoundClosedSlot3DState state = GetState<CompoundClosedSlot3DState>(p);
        if (state != null)
        {
            state.PlaneFeature1 = GetState<FeatureState>(feature);
        }
    }

    internal static unsafe void IGDTCompoundClosedSlot3D_SetPlaneFeature2(IGDTCompoundClosedSlot3D* p, IGDTFeature* feature)
    {
        CompoundClosedSlot3DState state = GetState<CompoundClosedSlot3DState>(p);
        if (state != null)
        {
            state.PlaneFeature2 = GetState<FeatureState>(feature);
        }
    }

    internal static unsafe void IGDTCompoundClosedSlot3D_SetEndFeature1(IGDTCompoundClosedSlot3D* p, IGDTFeature* feature)
    {
        CompoundClosedSlot3DState state = GetState<CompoundClosedSlot3DState>(p);
        if (state != null)
        {
            state.EndFeature1 = GetState<FeatureState>(feature);
        }
    }

    internal static unsafe void IGDTCompoundClosedSlot3D_SetEndFeature2(IGDTCompoundClosedSlot3D* p, IGDTFeature* feature)
    {
        CompoundClosedSlot3DState state = GetState<CompoundClosedSlot3DState>(p);
        if (state != null)
        {
            state.EndFeature2 = GetState<FeatureState>(feature);
        }
    }

    internal static unsafe void IGDTCompoundClosedSlot3D_SetBottomFeature(IGDTCompoundClosedSlot3D* p, IGDTFeature* feature)
    {
        CompoundClosedSlot3DState state = GetState<CompoundClosedSlot3DState>(p);
        if (state != null)
        {
            state.BottomFeature = GetState<FeatureState>(feature);
        }
    }

    // ---- compound hole (no Compute in the first commit) ----

    internal static unsafe CGDTCompoundHole* CGDTCompoundHole_Construct(CGDTCompoundHole* p)
    {
        return AttachState(p, new CompoundHoleState());
    }

    internal static unsafe bool IGDTCompoundHole_IsBlind(IGDTCompoundHole* p)
    {
        CompoundHoleState state = GetState<CompoundHoleState>(p);
        return state == null || state.IsBlind;
    }

    internal static unsafe void IGDTCompoundHole_SetIsBlind(IGDTCompoundHole* p, bool value)
    {
        CompoundHoleState state = GetState<CompoundHoleState>(p);
        if (state != null)
        {
            state.IsBlind = value;
        }
    }

    internal static unsafe void IGDTCompoundHole_SetSpecifiedFeature(IGDTCompoundHole* p, SPECIFIEDFEATURES kind, IGDTFeature* feature)
    {
        CompoundHoleState state = GetState<CompoundHoleState>(p);
        if (state != null)
        {
            state.SetSpecifiedFeature(kind, GetState<FeatureState>(feature));
        }
    }

    // ---- compound notch ----

    internal static unsafe CGDTCompoundNotch* CreateNativeNotch(CGDTCompoundNotch* p)
    {
        return AttachState(p, new CompoundNotchState());
    }

    internal static unsafe bool IsNativeBlind(IGDTCompoundNotch* p)
    {
        CompoundNotchState state = GetState<CompoundNotchState>(p);
        return state == null || state.IsBlind;
    }

    internal static unsafe void SetNativeBlind(IGDTCompoundNotch* p, bool value)
    {
        CompoundNotchState state = GetState<CompoundNotchState>(p);
        if (state != null)
        {
            state.IsBlind = value;
        }
    }

    internal static unsafe bool ComputeNative(IGDTCompoundNotch* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction2(p, which, errs, cfg);
    }

    // ---- compound wedge ----

    internal static unsafe CGDTCompoundWedge* ConstructCompoundWedge(CGDTCompoundWedge* p)
    {
        return AttachState(p, new CompoundWedgeState());
    }

    internal static unsafe bool CompoundWedgeIsInner(CGDTCompoundWedge* p)
    {
        CompoundWedgeState state = GetState<CompoundWedgeState>(p);
        return state == null || state.IsInner;
    }

    internal static unsafe void SetCompoundWedgeIsInner(CGDTCompoundWedge* p, bool value)
    {
        CompoundWedgeState state = GetState<CompoundWedgeState>(p);
        if (state != null)
        {
            state.IsInner = value;
        }
    }

    internal static unsafe bool ComputeCompoundWedge(IGDTCompoundWedge* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction2(p, which, errs, cfg);
    }

    // ---- compound width ----

    internal static unsafe CGDTCompoundWidth* ConstructCompoundWidth(CGDTCompoundWidth* p)
    {
        return AttachState(p, new CompoundWidthState());
    }

    internal static unsafe bool IGDTCompoundWidth_Compute(IGDTCompoundWidth* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction2(p, which, errs, cfg);
    }
}

namespace GDTAnalysis
{
    // ======================================================================================
    // Native types: one struct per type, the first field the handle of the state.
    // ======================================================================================

    // ---- project ----

    public unsafe partial struct CGDTProjectArc
    {
        public IntPtr m_state;

        private ProjectArcState State { get { return Module1.GetState<ProjectArcState>(m_state); } }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            ProjectArcState state = State;
            return state != null && state.Compute(which, errs, cfg);
        }

        public void SetProjectFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.ProjectFeature = Module1.GetState<FeatureState>(feature);
            State.ProjectFeatureWhich = which;
        }

        public void SetProjectPlaneFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.ProjectPlaneFeature = Module1.GetState<FeatureState>(feature);
            State.ProjectPlaneFeatureWhich = which;
        }
    }

    public unsafe partial struct CGDTProjectCircle
    {
        public IntPtr m_state;

        private ProjectCircleState State { get { return Module1.GetState<ProjectCircleState>(m_state); } }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            ProjectCircleState state = State;
            return state != null && state.Compute(which, errs, cfg);
        }

        public void SetProjectFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.ProjectFeature = Module1.GetState<FeatureState>(feature);
            State.ProjectFeatureWhich = which;
        }

        public void SetProjectPlaneFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.ProjectPlaneFeature = Module1.GetState<FeatureState>(feature);
            State.ProjectPlaneFeatureWhich = which;
        }
    }

    public unsafe partial struct CGDTProjectClosedSlot
    {
        public IntPtr m_state;

        private ProjectClosedSlotState State { get { return Module1.GetState<ProjectClosedSlotState>(m_state); } }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            ProjectClosedSlotState state = State;
            return state != null && state.Compute(which, errs, cfg);
        }

        public void SetProjectFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.ProjectFeature = Module1.GetState<FeatureState>(feature);
            State.ProjectFeatureWhich = which;
        }

        public void SetProjectPlaneFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.ProjectPlaneFeature = Module1.GetState<FeatureState>(feature);
            State.ProjectPlaneFeatureWhich = which;
        }
    }

    public unsafe partial struct CGDTProjectEllipse
    {
        public IntPtr m_state;

        private ProjectEllipseState State { get { return Module1.GetState<ProjectEllipseState>(m_state); } }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            ProjectEllipseState state = State;
            return state != null && state.Compute(which, errs, cfg);
        }

        public void SetProjectFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.ProjectFeature = Module1.GetState<FeatureState>(feature);
            State.ProjectFeatureWhich = which;
        }

        public void SetProjectPlaneFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.ProjectPlaneFeature = Module1.GetState<FeatureState>(feature);
            State.ProjectPlaneFeatureWhich = which;
        }
    }

    public unsafe partial struct CGDTProjectLine
    {
        public IntPtr m_state;

        private ProjectLineState State { get { return Module1.GetState<ProjectLineState>(m_state); } }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            ProjectLineState state = State;
            return state != null && state.Compute(which, errs, cfg);
        }

        public void SetLineFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.LineFeature = Module1.GetState<FeatureState>(feature);
            State.LineFeatureWhich = which;
        }

        public void SetPlaneFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.PlaneFeature = Module1.GetState<FeatureState>(feature);
            State.PlaneFeatureWhich = which;
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        /// <summary>The nominal origin (3 numbers).</summary>
        public double[] NomOrigin
        {
            get { return State.NomOrigin; }
            set { State.NomOrigin = value; }
        }

        /// <summary>The nominal direction (3 numbers).</summary>
        public double[] NomNormal
        {
            get { return State.NomNormal; }
            set { State.NomNormal = value; }
        }
    }

    public unsafe partial struct IGDTProjectPoint
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTProjectPoint
    {
        public IntPtr m_state;

        private ProjectPointState State { get { return Module1.GetState<ProjectPointState>(m_state); } }

        public void SetPointFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.PointFeature = Module1.GetState<FeatureState>(feature);
            State.PointFeatureWhich = which;
        }

        public void SetProjectFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.ProjectFeature = Module1.GetState<FeatureState>(feature);
            State.ProjectFeatureWhich = which;
        }
    }

    // ---- intersect ----

    public unsafe partial struct CGDTIntersectPlane
    {
        public IntPtr m_state;

        /// <summary>The size CreateCGDTIntersectPlane allocates.</summary>
        public const ulong Size = 544;

        private IntersectPlaneState State { get { return Module1.GetState<IntersectPlaneState>(m_state); } }

        public void SetFeature1(IGDTFeature* feature, GDTActualNominal which)
        {
            State.Feature1 = Module1.GetState<FeatureState>(feature);
            State.Feature1Which = which;
        }

        public void SetFeature2(IGDTFeature* feature, GDTActualNominal which)
        {
            State.Feature2 = Module1.GetState<FeatureState>(feature);
            State.Feature2Which = which;
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        public double NomWidth
        {
            get { return State.NomWidth; }
            set { State.NomWidth = value; }
        }
    }

    public unsafe partial struct CGDTIntersectPoint
    {
        public IntPtr m_state;

        /// <summary>The size CreateCGDTIntersectPoint allocates.</summary>
        public const ulong Size = 408;

        private IntersectPointState State { get { return Module1.GetState<IntersectPointState>(m_state); } }

        public void SetFeature1(IGDTFeature* feature, GDTActualNominal which)
        {
            State.Feature1 = Module1.GetState<FeatureState>(feature);
            State.Feature1Which = which;
        }

        public void SetFeature2(IGDTFeature* feature, GDTActualNominal which)
        {
            State.Feature2 = Module1.GetState<FeatureState>(feature);
            State.Feature2Which = which;
        }
    }

    public unsafe partial struct CGDTIntersectCircle
    {
        public IntPtr m_state;

        private IntersectCircleState State { get { return Module1.GetState<IntersectCircleState>(m_state); } }

        /// <summary>
        /// Constructs the intersection circle in this block and returns the block.
        /// </summary>
        public CGDTIntersectCircle* Construct()
        {
            fixed (CGDTIntersectCircle* p = &this)
            {
                return Module1.AttachState(p, new IntersectCircleState());
            }
        }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            IntersectCircleState state = State;
            return state != null && state.Compute(which, errs, cfg);
        }

        public bool GetSecondAnswerIfValid()
        {
            return State.SecondAnswerIfValid;
        }

        public void SetSecondAnswerIfValid(bool value)
        {
            State.SecondAnswerIfValid = value;
        }

        public void SetPlaneFeature(IGDTFeature* feature)
        {
            State.PlaneFeature = Module1.GetState<FeatureState>(feature);
        }

        public void SetIntersectFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.IntersectFeature = Module1.GetState<FeatureState>(feature);
            State.IntersectFeatureWhich = which;
        }
    }

    public unsafe partial struct CGDTIntersectLine
    {
        public IntPtr m_state;

        private IntersectLineState State { get { return Module1.GetState<IntersectLineState>(m_state); } }

        /// <summary>
        /// Constructs the intersection line in this block and returns the block.
        /// </summary>
        public CGDTIntersectLine* Construct()
        {
            fixed (CGDTIntersectLine* p = &this)
            {
                return Module1.AttachState(p, new IntersectLineState());
            }
        }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            IntersectLineState state = State;
            return state != null && state.Compute(which, errs, cfg);
        }

        public void SetPlaneFeature1(IGDTFeature* feature, GDTActualNominal which)
        {
            State.PlaneFeature1 = Module1.GetState<FeatureState>(feature);
            State.PlaneFeature1Which = which;
        }

        public void SetPlaneFeature2(IGDTFeature* feature, GDTActualNominal which)
        {
            State.PlaneFeature2 = Module1.GetState<FeatureState>(feature);
            State.PlaneFeature2Which = which;
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        /// <summary>The nominal origin (3 numbers).</summary>
        public double[] NomOrigin
        {
            get { return State.NomOrigin; }
            set { State.NomOrigin = value; }
        }

        /// <summary>The nominal direction (3 numbers).</summary>
        public double[] NomNormal
        {
            get { return State.NomNormal; }
            set { State.NomNormal = value; }
        }
    }

    // ---- offset ----

    public unsafe partial struct IGDTOffsetLine
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTOffsetLine
    {
        public IntPtr m_state;

        private OffsetLineState State { get { return Module1.GetState<OffsetLineState>(m_state); } }

        /// <summary>The computation technique (GdtOffsetLineEvalTech).</summary>
        public int EvalTech
        {
            get { return State.EvalTech; }
            set { State.EvalTech = value; }
        }

        public int RequiredSolvedAs
        {
            get { return State.RequiredSolvedAs; }
            set { State.RequiredSolvedAs = value; }
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        /// <summary>The nominal origin (3 numbers).</summary>
        public double[] NomOrigin
        {
            get { return State.NomOrigin; }
            set { State.NomOrigin = value; }
        }

        /// <summary>The nominal direction (3 numbers).</summary>
        public double[] NomNormal
        {
            get { return State.NomNormal; }
            set { State.NomNormal = value; }
        }
    }

    public unsafe partial struct IGDTOffsetPlane
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTOffsetPlane
    {
        public IntPtr m_state;

        private OffsetPlaneState State { get { return Module1.GetState<OffsetPlaneState>(m_state); } }

        /// <summary>The computation technique (GdtOffsetPlaneEvalTech).</summary>
        public int EvalTech
        {
            get { return State.EvalTech; }
            set { State.EvalTech = value; }
        }

        public int RequiredSolvedAs
        {
            get { return State.RequiredSolvedAs; }
            set { State.RequiredSolvedAs = value; }
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        public double NomWidth
        {
            get { return State.NomWidth; }
            set { State.NomWidth = value; }
        }
    }

    public unsafe partial struct IGDTOffsetPoint
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTOffsetPoint
    {
        public IntPtr m_state;

        private OffsetPointState State { get { return Module1.GetState<OffsetPointState>(m_state); } }

        public void SetPointFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.PointFeature = Module1.GetState<FeatureState>(feature);
            State.PointFeatureWhich = which;
        }
    }

    // ---- parallel ----

    public unsafe partial struct IGDTParallelLine
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTParallelLine
    {
        public IntPtr m_state;

        private ParallelLineState State { get { return Module1.GetState<ParallelLineState>(m_state); } }

        public void SetLineFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.LineFeature = Module1.GetState<FeatureState>(feature);
            State.LineFeatureWhich = which;
        }

        public void SetPointFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.PointFeature = Module1.GetState<FeatureState>(feature);
            State.PointFeatureWhich = which;
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        /// <summary>The nominal origin (3 numbers).</summary>
        public double[] NomOrigin
        {
            get { return State.NomOrigin; }
            set { State.NomOrigin = value; }
        }

        /// <summary>The nominal direction (3 numbers).</summary>
        public double[] NomNormal
        {
            get { return State.NomNormal; }
            set { State.NomNormal = value; }
        }
    }

    public unsafe partial struct IGDTParallelPlane
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTParallelPlane
    {
        public IntPtr m_state;

        private ParallelPlaneState State { get { return Module1.GetState<ParallelPlaneState>(m_state); } }

        public void SetPlaneFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.PlaneFeature = Module1.GetState<FeatureState>(feature);
            State.PlaneFeatureWhich = which;
        }

        public void SetPointFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.PointFeature = Module1.GetState<FeatureState>(feature);
            State.PointFeatureWhich = which;
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        public double NomWidth
        {
            get { return State.NomWidth; }
            set { State.NomWidth = value; }
        }
    }

    // ---- perpendicular ----

    public unsafe partial struct CGDTPerpendicularLine
    {
        public IntPtr m_state;

        /// <summary>The size @new allocates.</summary>
        public const ulong Size = 560;

        private PerpendicularLineState State { get { return Module1.GetState<PerpendicularLineState>(m_state); } }

        /// <summary>
        /// Allocates and constructs a perpendicular line; the block is freed again if construction
        /// fails.
        /// </summary>
        public static CGDTPerpendicularLine* @new()
        {
            CGDTPerpendicularLine* p = (CGDTPerpendicularLine*)Module1.@new(Size);
            try
            {
                return Module1.AttachState(p, new PerpendicularLineState());
            }
            catch
            {
                Module1.delete(p, Size);
                throw;
            }
        }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            PerpendicularLineState state = State;
            return state != null && state.Compute(which, errs, cfg);
        }

        public void SetLineFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.LineFeature = Module1.GetState<FeatureState>(feature);
            State.LineFeatureWhich = which;
        }

        public void SetPointFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.PointFeature = Module1.GetState<FeatureState>(feature);
            State.PointFeatureWhich = which;
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        /// <summary>The nominal origin (3 numbers).</summary>
        public double[] NomOrigin
        {
            get { return State.NomOrigin; }
            set { State.NomOrigin = value; }
        }

        /// <summary>The nominal direction (3 numbers).</summary>
        public double[] NomNormal
        {
            get { return State.NomNormal; }
            set { State.NomNormal = value; }
        }
    }

    public unsafe partial struct CGDTPerpendicularPlane
    {
        public IntPtr m_state;

        private PerpendicularPlaneState State { get { return Module1.GetState<PerpendicularPlaneState>(m_state); } }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            PerpendicularPlaneState state = State;
            return state != null && state.Compute(which, errs, cfg);
        }

        public void SetLineFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.LineFeature = Module1.GetState<FeatureState>(feature);
            State.LineFeatureWhich = which;
        }

        public void SetPointFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.PointFeature = Module1.GetState<FeatureState>(feature);
            State.PointFeatureWhich = which;
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        public double NomWidth
        {
            get { return State.NomWidth; }
            set { State.NomWidth = value; }
        }
    }

    // ---- tangent ----

    public unsafe partial struct CGDTTangentLine
    {
        public IntPtr m_state;

        private TangentLineState State { get { return Module1.GetState<TangentLineState>(m_state); } }

        /// <summary>
        /// Constructs the tangent line in this block and returns the block.
        /// </summary>
        public CGDTTangentLine* Construct()
        {
            fixed (CGDTTangentLine* p = &this)
            {
                return Module1.AttachState(p, new TangentLineState());
            }
        }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            TangentLineState state = State;
            return state != null && state.Compute(which, errs, cfg);
        }

        public bool ThruPoint_Get()
        {
            return State.ThruPoint;
        }

        public void ThruPoint_Set(bool value)
        {
            State.ThruPoint = value;
        }

        public void SetFeature1(IGDTFeature* feature, GDTActualNominal which)
        {
            State.Feature1 = Module1.GetState<FeatureState>(feature);
            State.Feature1Which = which;
        }

        public void SetFeature2(IGDTFeature* feature, GDTActualNominal which)
        {
            State.Feature2 = Module1.GetState<FeatureState>(feature);
            State.Feature2Which = which;
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        /// <summary>The nominal origin (3 numbers).</summary>
        public double[] NomOrigin
        {
            get { return State.NomOrigin; }
            set { State.NomOrigin = value; }
        }

        /// <summary>The nominal direction (3 numbers).</summary>
        public double[] NomNormal
        {
            get { return State.NomNormal; }
            set { State.NomNormal = value; }
        }
    }

    public unsafe partial struct CGDTTangentPlane
    {
        public IntPtr m_state;

        private TangentPlaneState State { get { return Module1.GetState<TangentPlaneState>(m_state); } }

        /// <summary>
        /// Constructs the tangent plane in this block and returns the block.
        /// </summary>
        public CGDTTangentPlane* Construct()
        {
            fixed (CGDTTangentPlane* p = &this)
            {
                return Module1.AttachState(p, new TangentPlaneState());
            }
        }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            TangentPlaneState state = State;
            return state != null && state.Compute(which, errs, cfg);
        }

        public bool SecondAnswer_Get()
        {
            return State.SecondAnswer;
        }

        public void SecondAnswer_Set(bool value)
        {
            State.SecondAnswer = value;
        }

        public void SetCircleFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.CircleFeature = Module1.GetState<FeatureState>(feature);
            State.CircleFeatureWhich = which;
        }

        public void SetPointFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.PointFeature = Module1.GetState<FeatureState>(feature);
            State.PointFeatureWhich = which;
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        public double NomWidth
        {
            get { return State.NomWidth; }
            set { State.NomWidth = value; }
        }
    }

    public unsafe partial struct IGDTTangentCircle
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTTangentCircle
    {
        public IntPtr m_state;
    }

    // ---- pierce ----

    public unsafe partial struct IGDTPiercePoint
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTPiercePoint
    {
        public IntPtr m_state;

        private PiercePointState State { get { return Module1.GetState<PiercePointState>(m_state); } }

        public void SetLineFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.LineFeature = Module1.GetState<FeatureState>(feature);
            State.LineFeatureWhich = which;
        }

        /// <summary>
        /// Sets the feature (surface) the line pierces.
        /// </summary>
        public void SetFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            State.Feature = Module1.GetState<FeatureState>(feature);
            State.FeatureWhich = which;
        }
    }

    // ---- compound features ----

    public unsafe partial struct IGDTCompoundClosedSlot3D
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCompoundClosedSlot3D
    {
        public IntPtr m_state;

        private CompoundClosedSlot3DState State { get { return Module1.GetState<CompoundClosedSlot3DState>(m_state); } }

        /// <summary>The computation technique (GdtCompoundClosedSlot3DEvalTech).</summary>
        public int EvalTech
        {
            get { return State.EvalTech; }
            set { State.EvalTech = value; }
        }

        public int RequiredSolvedAs
        {
            get { return State.RequiredSolvedAs; }
            set { State.RequiredSolvedAs = value; }
        }

        public bool IsInner
        {
            get { return State.IsInner; }
            set { State.IsInner = value; }
        }

        /// <summary>The nominal top plane: point and normal (6 numbers).</summary>
        public double[] NomTop
        {
            get { return State.NomTop; }
            set { State.NomTop = value; }
        }

        /// <summary>The nominal bottom plane: point and normal (6 numbers).</summary>
        public double[] NomBottom
        {
            get { return State.NomBottom; }
            set { State.NomBottom = value; }
        }
    }

    public unsafe partial struct IGDTCompoundHole
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCompoundHole
    {
        public IntPtr m_state;
    }

    public unsafe partial struct IGDTCompoundNotch
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCompoundNotch
    {
        public IntPtr m_state;

        private CompoundNotchState State { get { return Module1.GetState<CompoundNotchState>(m_state); } }

        /// <summary>The computation technique (GdtCompoundNotchEvalTech).</summary>
        public int EvalTech
        {
            get { return State.EvalTech; }
            set { State.EvalTech = value; }
        }

        public int RequiredSolvedAs
        {
            get { return State.RequiredSolvedAs; }
            set { State.RequiredSolvedAs = value; }
        }

        public bool IsInner
        {
            get { return State.IsInner; }
            set { State.IsInner = value; }
        }

        public void SetTopReferenceFeature(IGDTFeature* feature)
        {
            State.TopReferenceFeature = Module1.GetState<FeatureState>(feature);
        }

        public void SetOpenSideReferenceFeature(IGDTFeature* feature)
        {
            State.OpenSideReferenceFeature = Module1.GetState<FeatureState>(feature);
        }

        public void SetPlaneFeature1(IGDTFeature* feature)
        {
            State.PlaneFeature1 = Module1.GetState<FeatureState>(feature);
        }

        public void SetPlaneFeature2(IGDTFeature* feature)
        {
            State.PlaneFeature2 = Module1.GetState<FeatureState>(feature);
        }

        public void SetClosedEndFeature(IGDTFeature* feature)
        {
            State.ClosedEndFeature = Module1.GetState<FeatureState>(feature);
        }

        public void SetBottomFeature(IGDTFeature* feature)
        {
            State.BottomFeature = Module1.GetState<FeatureState>(feature);
        }

        /// <summary>The nominal bottom plane: point and normal (6 numbers).</summary>
        public double[] NomBottom
        {
            get { return State.NomBottom; }
            set { State.NomBottom = value; }
        }
    }

    public unsafe partial struct IGDTCompoundWedge
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCompoundWedge
    {
        public IntPtr m_state;

        private CompoundWedgeState State { get { return Module1.GetState<CompoundWedgeState>(m_state); } }

        /// <summary>The computation technique (GdtCompoundWedgeEvalTech).</summary>
        public int EvalTech
        {
            get { return State.EvalTech; }
            set { State.EvalTech = value; }
        }

        /// <summary>The width technique (GdtCompoundWedgeWidthTech).</summary>
        public int WidthTechnique
        {
            get { return State.WidthTechnique; }
            set { State.WidthTechnique = value; }
        }

        public int RequiredSolvedAs
        {
            get { return State.RequiredSolvedAs; }
            set { State.RequiredSolvedAs = value; }
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        public double NomHeight
        {
            get { return State.NomHeight; }
            set { State.NomHeight = value; }
        }

        /// <summary>The nominal wedge: vertex, vector, mid vector and angle (10 numbers), or null.</summary>
        public double[] NomCompoundWedge
        {
            get { return State.NomCompoundWedge; }
            set { State.NomCompoundWedge = value; }
        }

        /// <summary>The nominal point the width is measured at (3 numbers), or null.</summary>
        public double[] NomWidthLocation
        {
            get { return State.NomWidthLocation; }
            set { State.NomWidthLocation = value; }
        }

        public void SetPlaneFeature1(IGDTFeature* feature)
        {
            State.PlaneFeature1 = Module1.GetState<FeatureState>(feature);
        }

        public void SetPlaneFeature2(IGDTFeature* feature)
        {
            State.PlaneFeature2 = Module1.GetState<FeatureState>(feature);
        }

        public void SetIntersectPlaneFeature(IGDTFeature* feature)
        {
            State.IntersectPlaneFeature = Module1.GetState<FeatureState>(feature);
        }

        /// <summary>The nominal origin (3 numbers).</summary>
        public double[] NomOrigin
        {
            get { return State.NomOrigin; }
            set { State.NomOrigin = value; }
        }
    }

    public unsafe partial struct IGDTCompoundWidth
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCompoundWidth
    {
        public IntPtr m_state;

        private CompoundWidthState State { get { return Module1.GetState<CompoundWidthState>(m_state); } }

        /// <summary>The computation technique (GdtCompoundWidthEvalTech).</summary>
        public int EvalTech
        {
            get { return State.EvalTech; }
            set { State.EvalTech = value; }
        }

        public int RequiredSolvedAs
        {
            get { return State.RequiredSolvedAs; }
            set { State.RequiredSolvedAs = value; }
        }

        public bool IsInner
        {
            get { return State.IsInner; }
            set { State.IsInner = value; }
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        public double NomHeight
        {
            get { return State.NomHeight; }
            set { State.NomHeight = value; }
        }

        /// <summary>The nominal open slot: origin, vector and width (7 numbers), or null.</summary>
        public double[] NomCompoundWidth
        {
            get { return State.NomCompoundWidth; }
            set { State.NomCompoundWidth = value; }
        }

        public void SetPlaneFeature1(IGDTFeature* feature)
        {
            State.PlaneFeature1 = Module1.GetState<FeatureState>(feature);
        }

        public void SetPlaneFeature2(IGDTFeature* feature)
        {
            State.PlaneFeature2 = Module1.GetState<FeatureState>(feature);
        }

        /// <summary>The nominal origin (3 numbers).</summary>
        public double[] NomOrigin
        {
            get { return State.NomOrigin; }
            set { State.NomOrigin = value; }
        }

        /// <summary>The nominal longitude (3 numbers).</summary>
        public double[] NomLongitude
        {
            get { return State.NomLongitude; }
            set { State.NomLongitude = value; }
        }

        /// <summary>The nominal projected zone direction (3 numbers).</summary>
        public double[] NomProjectedZoneDirection
        {
            get { return State.NomProjectedZoneDirection; }
            set { State.NomProjectedZoneDirection = value; }
        }
    }

    // ---- extrude and pattern ----

    public unsafe partial struct CGDTExtrude
    {
        public IntPtr m_state;

        /// <summary>The size Create allocates.</summary>
        public const ulong Size = 464;

        private ExtrudeState State { get { return Module1.GetState<ExtrudeState>(m_state); } }

        /// <summary>
        /// Allocates and constructs an extrude; the block is freed again if construction fails.
        /// </summary>
        public static CGDTExtrude* Create()
        {
            CGDTExtrude* p = (CGDTExtrude*)Module1.@new(Size);
            try
            {
                return Module1.AttachState(p, new ExtrudeState());
            }
            catch
            {
                Module1.delete(p, Size);
                throw;
            }
        }

        public bool GetIsBlind()
        {
            return State.IsBlind;
        }

        public void SetIsBlind(bool value)
        {
            State.IsBlind = value;
        }

        public bool GetIsInner()
        {
            return State.IsInner;
        }

        public void SetIsInner(bool value)
        {
            State.IsInner = value;
        }

        public void SetSpecifiedFeature(SPECIFIEDFEATURES kind, IGDTFeature* feature)
        {
            State.SetSpecifiedFeature(kind, Module1.GetState<FeatureState>(feature));
        }

        /// <summary>The nominal direction (3 numbers).</summary>
        public double[] NomNormal
        {
            get { return State.NomNormal; }
            set { State.NomNormal = value; }
        }
    }

    public unsafe partial struct CGDTPattern
    {
        public IntPtr m_state;

        /// <summary>The size @new allocates.</summary>
        public const ulong Size = 464;

        /// <summary>
        /// Allocates and constructs a pattern; the block is freed again if construction fails.
        /// </summary>
        public static CGDTPattern* @new()
        {
            CGDTPattern* p = (CGDTPattern*)Module1.@new(Size);
            try
            {
                return Module1.AttachState(p, new PatternState());
            }
            catch
            {
                Module1.delete(p, Size);
                throw;
            }
        }
    }

    // ======================================================================================
    // Applicability of the kinds that have no measured twin
    // ======================================================================================

    /// <summary>
    /// The annotations that apply to the compound hole and wedge, the extrude and the pattern
    /// (IGDTFeature::IsValidFor). The constructions of a simple shape answer for their shape (see
    /// SimpleFeatureState), the projected arc and compound slots like the measured arc and slots.
    /// </summary>
    internal static class Constructions2Kinds
    {
        internal static readonly GDTIdentifier[] Hole =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_DIAMETER_C, GDTIdentifier.GDT_DEPTH_C,
            GDTIdentifier.GDT_COUNTERBORE_C, GDTIdentifier.GDT_COUNTERSINK_ANGLE_C, GDTIdentifier.GDT_COUNTERSINK_DIAMETER_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_PERPENDICULARITY_C,
            GDTIdentifier.GDT_PARALLELISM_C, GDTIdentifier.GDT_ANGULARITY_C, GDTIdentifier.GDT_CONCENTRICITY_C,
            GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Wedge =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_WIDTH_C, GDTIdentifier.GDT_ANGLE_BETWEEN_C,
            GDTIdentifier.GDT_PARALLELISM_C, GDTIdentifier.GDT_PERPENDICULARITY_C, GDTIdentifier.GDT_ANGULARITY_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_CENTRAL_SYMMETRY_C,
            GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Extrude =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_DEPTH_C, GDTIdentifier.GDT_POSITION_C,
            GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Pattern =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C,
            GDTIdentifier.GDT_PATTERN_ANGLE_BETWEEN_C, GDTIdentifier.GDT_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };
    }

    // ======================================================================================
    // States
    // ======================================================================================

    // ---- project ----

    /// <summary>Projected circle: the circle feature projected onto a plane.</summary>
    internal class ProjectCircleState : SimpleCircleState
    {
        internal FeatureState ProjectFeature;
        internal GDTActualNominal ProjectFeatureWhich;
        internal FeatureState ProjectPlaneFeature;
        internal GDTActualNominal ProjectPlaneFeatureWhich;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Projected arc: the arc feature projected onto a plane.</summary>
    internal class ProjectArcState : SimpleCircleState
    {
        internal FeatureState ProjectFeature;
        internal GDTActualNominal ProjectFeatureWhich;
        internal FeatureState ProjectPlaneFeature;
        internal GDTActualNominal ProjectPlaneFeatureWhich;

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Arc; } }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Projected closed slot: the slot feature projected onto a plane.</summary>
    internal class ProjectClosedSlotState : SimpleClosedSlotState
    {
        internal FeatureState ProjectFeature;
        internal GDTActualNominal ProjectFeatureWhich;
        internal FeatureState ProjectPlaneFeature;
        internal GDTActualNominal ProjectPlaneFeatureWhich;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Projected ellipse: the ellipse feature projected onto a plane.</summary>
    internal class ProjectEllipseState : SimpleEllipseState
    {
        internal FeatureState ProjectFeature;
        internal GDTActualNominal ProjectFeatureWhich;
        internal FeatureState ProjectPlaneFeature;
        internal GDTActualNominal ProjectPlaneFeatureWhich;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Projected line: the line feature projected onto a plane feature.</summary>
    internal class ProjectLineState : SimpleLineState
    {
        internal FeatureState LineFeature;
        internal GDTActualNominal LineFeatureWhich;
        internal FeatureState PlaneFeature;
        internal GDTActualNominal PlaneFeatureWhich;
        internal double NomLength;
        internal double[] NomOrigin = new double[3];
        internal double[] NomNormal = new double[3];

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Projected point: the point feature projected onto a feature.</summary>
    internal class ProjectPointState : SimplePointState
    {
        internal FeatureState PointFeature;
        internal GDTActualNominal PointFeatureWhich;
        internal FeatureState ProjectFeature;
        internal GDTActualNominal ProjectFeatureWhich;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    // ---- intersect ----

    /// <summary>Intersection plane of two features.</summary>
    internal class IntersectPlaneState : SimplePlaneState
    {
        internal FeatureState Feature1;
        internal GDTActualNominal Feature1Which;
        internal FeatureState Feature2;
        internal GDTActualNominal Feature2Which;
        internal double NomLength;
        internal double NomWidth;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Intersection point of two features; the second answer is taken when it exists and
    /// SecondAnswerIfValid is set.</summary>
    internal class IntersectPointState : SimplePointState
    {
        internal FeatureState Feature1;
        internal GDTActualNominal Feature1Which;
        internal FeatureState Feature2;
        internal GDTActualNominal Feature2Which;
        internal bool SecondAnswerIfValid = true;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Intersection circle of a plane feature with a feature of revolution.</summary>
    internal class IntersectCircleState : SimpleCircleState
    {
        internal FeatureState PlaneFeature;
        internal FeatureState IntersectFeature;
        internal GDTActualNominal IntersectFeatureWhich;
        internal bool SecondAnswerIfValid = true;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Intersection line of two plane features.</summary>
    internal class IntersectLineState : SimpleLineState
    {
        internal FeatureState PlaneFeature1;
        internal GDTActualNominal PlaneFeature1Which;
        internal FeatureState PlaneFeature2;
        internal GDTActualNominal PlaneFeature2Which;
        internal double NomLength;
        internal double[] NomOrigin = new double[3];
        internal double[] NomNormal = new double[3];

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    // ---- offset (the inputs of the line and plane are the sub-features) ----

    /// <summary>Offset line: a line fitted through its sub-features at their nominal offsets.</summary>
    internal class OffsetLineState : SimpleLineState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;
        internal double NomLength;
        internal double[] NomOrigin = new double[3];
        internal double[] NomNormal = new double[3];

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Offset plane: a plane fitted through its sub-features at their nominal offsets.</summary>
    internal class OffsetPlaneState : SimplePlaneState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;
        internal double NomLength;
        internal double NomWidth;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Offset point: the point feature moved by its nominal offset.</summary>
    internal class OffsetPointState : SimplePointState
    {
        internal FeatureState PointFeature;
        internal GDTActualNominal PointFeatureWhich;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    // ---- parallel and perpendicular ----

    /// <summary>Line through a point feature, parallel to a line feature.</summary>
    internal class ParallelLineState : SimpleLineState
    {
        internal FeatureState LineFeature;
        internal GDTActualNominal LineFeatureWhich;
        internal FeatureState PointFeature;
        internal GDTActualNominal PointFeatureWhich;
        internal double NomLength;
        internal double[] NomOrigin = new double[3];
        internal double[] NomNormal = new double[3];

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Plane through a point feature, parallel to a plane feature.</summary>
    internal class ParallelPlaneState : SimplePlaneState
    {
        internal FeatureState PlaneFeature;
        internal GDTActualNominal PlaneFeatureWhich;
        internal FeatureState PointFeature;
        internal GDTActualNominal PointFeatureWhich;
        internal double NomLength;
        internal double NomWidth;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Line through a point feature, perpendicular to a line feature.</summary>
    internal class PerpendicularLineState : SimpleLineState
    {
        internal FeatureState LineFeature;
        internal GDTActualNominal LineFeatureWhich;
        internal FeatureState PointFeature;
        internal GDTActualNominal PointFeatureWhich;
        internal double NomLength;
        internal double[] NomOrigin = new double[3];
        internal double[] NomNormal = new double[3];

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Plane through a point feature, perpendicular to a line feature.</summary>
    internal class PerpendicularPlaneState : SimplePlaneState
    {
        internal FeatureState LineFeature;
        internal GDTActualNominal LineFeatureWhich;
        internal FeatureState PointFeature;
        internal GDTActualNominal PointFeatureWhich;
        internal double NomLength;
        internal double NomWidth;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    // ---- tangent ----

    /// <summary>Line tangent to two features, or through a point and tangent to a feature.</summary>
    internal class TangentLineState : SimpleLineState
    {
        internal FeatureState Feature1;
        internal GDTActualNominal Feature1Which;
        internal FeatureState Feature2;
        internal GDTActualNominal Feature2Which;
        internal bool ThruPoint;
        internal double NomLength;
        internal double[] NomOrigin = new double[3];
        internal double[] NomNormal = new double[3];

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Plane through a point feature and tangent to a circle feature.</summary>
    internal class TangentPlaneState : SimplePlaneState
    {
        internal FeatureState CircleFeature;
        internal GDTActualNominal CircleFeatureWhich;
        internal FeatureState PointFeature;
        internal GDTActualNominal PointFeatureWhich;
        internal bool SecondAnswer;
        internal double NomLength;
        internal double NomWidth;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Circle tangent to two features, or through a point and tangent to a feature.</summary>
    internal class TangentCircleState : SimpleCircleState
    {
        internal FeatureState Feature1;
        internal GDTActualNominal Feature1Which;
        internal FeatureState Feature2;
        internal GDTActualNominal Feature2Which;
        internal bool ThruPoint;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    // ---- pierce ----

    /// <summary>Point where a line feature pierces a feature (surface).</summary>
    internal class PiercePointState : SimplePointState
    {
        internal FeatureState LineFeature;
        internal GDTActualNominal LineFeatureWhich;
        internal FeatureState Feature;
        internal GDTActualNominal FeatureWhich;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    // ---- compound ----

    /// <summary>3D closed slot compounded from two side planes, two end features and a bottom.</summary>
    internal class CompoundClosedSlot3DState : SimpleClosedSlotState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;
        internal bool IsInner = true;
        internal bool IsBlind = true;
        internal FeatureState PlaneFeature1;
        internal FeatureState PlaneFeature2;
        internal FeatureState EndFeature1;
        internal FeatureState EndFeature2;
        internal FeatureState BottomFeature;
        internal double[] NomTop = new double[6];
        internal double[] NomBottom = new double[6];

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.ClosedSlot3D; } }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>
    /// A feature that names a reference feature, a bottom feature and top and bottom blends
    /// (SPECIFIEDFEATURES) besides its sub-features.
    /// </summary>
    internal abstract class SpecifiedFeaturesState : FeatureState
    {
        internal bool IsBlind = true;
        internal FeatureState ReferenceFeature;
        internal FeatureState BottomFeature;
        internal FeatureState TopBlends;
        internal FeatureState BottomBlends;

        internal void SetSpecifiedFeature(SPECIFIEDFEATURES kind, FeatureState feature)
        {
            switch (kind)
            {
                case SPECIFIEDFEATURES.FEAT_REFERENCE:
                    ReferenceFeature = feature;
                    break;
                case SPECIFIEDFEATURES.FEAT_BOTTOM:
                    BottomFeature = feature;
                    break;
                case SPECIFIEDFEATURES.FEAT_TOPBLENDS:
                    TopBlends = feature;
                    break;
                case SPECIFIEDFEATURES.FEAT_BOTTOMBLENDS:
                    BottomBlends = feature;
                    break;
            }
        }
    }

    /// <summary>Compound hole (counterbore, countersink): its sub-features, reference and bottom.
    /// The first commit gives it no Compute.</summary>
    internal class CompoundHoleState : SpecifiedFeaturesState
    {
        internal override bool IsValidFor(GDTIdentifier id)
        {
            return Array.IndexOf(Constructions2Kinds.Hole, id) >= 0;
        }
    }

    /// <summary>Notch compounded from reference, side plane, closed end and bottom features.</summary>
    internal class CompoundNotchState : SimpleNotchState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;
        internal bool IsInner = true;
        internal bool IsBlind = true;
        internal FeatureState TopReferenceFeature;
        internal FeatureState OpenSideReferenceFeature;
        internal FeatureState PlaneFeature1;
        internal FeatureState PlaneFeature2;
        internal FeatureState ClosedEndFeature;
        internal FeatureState BottomFeature;
        internal double[] NomBottom = new double[6];

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Wedge compounded from two plane features and an intersecting plane.</summary>
    internal class CompoundWedgeState : FeatureState
    {
        internal int EvalTech;
        internal int WidthTechnique;
        internal int RequiredSolvedAs;
        internal bool IsInner = true;
        internal double NomLength;
        internal double NomHeight;
        internal double[] NomCompoundWedge;
        internal double[] NomWidthLocation;
        internal FeatureState PlaneFeature1;
        internal FeatureState PlaneFeature2;
        internal FeatureState IntersectPlaneFeature;
        internal double[] NomOrigin = new double[3];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return Array.IndexOf(Constructions2Kinds.Wedge, id) >= 0;
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    /// <summary>Width (open slot) compounded from two plane features.</summary>
    internal class CompoundWidthState : FeatureState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;
        internal bool IsInner = true;
        internal double NomLength;
        internal double NomHeight;
        internal double[] NomCompoundWidth;
        internal FeatureState PlaneFeature1;
        internal FeatureState PlaneFeature2;
        internal double[] NomOrigin = new double[3];
        internal double[] NomLongitude = new double[3];
        internal double[] NomProjectedZoneDirection = new double[3];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.OpenSlot, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#6");
        }
    }

    // ---- extrude and pattern ----

    /// <summary>Extrude (pocket): its sub-features, reference, bottom and blends. The first commit
    /// gives it no Compute.</summary>
    internal class ExtrudeState : SpecifiedFeaturesState
    {
        internal bool IsInner = true;
        internal double[] NomNormal = new double[3];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return Array.IndexOf(Constructions2Kinds.Extrude, id) >= 0;
        }
    }

    /// <summary>Pattern of features: its sub-features. The first commit gives it no Compute.</summary>
    internal class PatternState : FeatureState
    {
        internal override bool IsValidFor(GDTIdentifier id)
        {
            return Array.IndexOf(Constructions2Kinds.Pattern, id) >= 0;
        }
    }
}
