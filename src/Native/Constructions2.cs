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
// applied feature.
//
// Compute reads the inputs' actual or nominal geometry (FeatureState.Ensure, then the shape record)
// and stores the result as the actual or, for Compute(Nominal), as the nominal. The geometry is
// plain analytic geometry (projections, intersections, tangents) and the shared fitting kernel for
// the fits; each state's comment says what it builds. The compound hole, extrude and pattern have
// no Compute: their geometry is derived when a user ensures them. Missing or unusable inputs make
// Compute return false with a message in the error queue.
using System;
using System.Collections.Generic;
using System.Linq;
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
        return ComputeConstruction(p, which, errs, cfg);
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
        return ComputeConstruction(p, which, errs, cfg);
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
        return ComputeConstruction(p, which, errs, cfg);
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

    // ---- offset ----

    internal static unsafe CGDTOffsetLine* ConstructOffsetLine(CGDTOffsetLine* p)
    {
        return AttachState(p, new OffsetLineState());
    }

    internal static unsafe bool ComputeOffsetLine(IGDTOffsetLine* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    internal static unsafe CGDTOffsetPlane* ConstructOffsetPlane(CGDTOffsetPlane* p)
    {
        return AttachState(p, new OffsetPlaneState());
    }

    internal static unsafe bool ComputeOffsetPlane(IGDTOffsetPlane* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    internal static unsafe CGDTOffsetPoint* ConstructOffsetPoint(CGDTOffsetPoint* p)
    {
        return AttachState(p, new OffsetPointState());
    }

    internal static unsafe bool ComputeOffsetPoint(IGDTOffsetPoint* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    // ---- parallel ----

    internal static unsafe CGDTParallelLine* ConstructParallelLine(CGDTParallelLine* p)
    {
        return AttachState(p, new ParallelLineState());
    }

    internal static unsafe bool ComputeParallelLine(IGDTParallelLine* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    internal static unsafe CGDTParallelPlane* ConstructParallelPlane(CGDTParallelPlane* p)
    {
        return AttachState(p, new ParallelPlaneState());
    }

    internal static unsafe bool ComputeParallelPlane(IGDTParallelPlane* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    // ---- perpendicular plane (the line is built by CGDTPerpendicularLine.@new) ----

    internal static unsafe CGDTPerpendicularPlane* PutUnmanagedPerpendicularPlane(CGDTPerpendicularPlane* p)
    {
        return AttachState(p, new PerpendicularPlaneState());
    }

    // ---- tangent circle ----

    internal static unsafe CGDTTangentCircle* ConstructTangentCircle(CGDTTangentCircle* p)
    {
        return AttachState(p, new TangentCircleState());
    }

    internal static unsafe bool ComputeTangentCircle(IGDTTangentCircle* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    internal static unsafe bool TangentCircleThruPoint(IGDTTangentCircle* p)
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
        return ComputeConstruction(p, which, errs, cfg);
    }

    // ---- compound closed slot 3D ----

    internal static unsafe CGDTCompoundClosedSlot3D* CGDTCompoundClosedSlot3D_Construct(CGDTCompoundClosedSlot3D* p)
    {
        return AttachState(p, new CompoundClosedSlot3DState());
    }

    internal static unsafe bool IGDTCompoundClosedSlot3D_Compute(IGDTCompoundClosedSlot3D* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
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
        return ComputeConstruction(p, which, errs, cfg);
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
        return ComputeConstruction(p, which, errs, cfg);
    }

    // ---- compound width ----

    internal static unsafe CGDTCompoundWidth* ConstructCompoundWidth(CGDTCompoundWidth* p)
    {
        return AttachState(p, new CompoundWidthState());
    }

    internal static unsafe bool IGDTCompoundWidth_Compute(IGDTCompoundWidth* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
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
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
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
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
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
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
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
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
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
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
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
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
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
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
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
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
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
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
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
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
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
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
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
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C, GDTIdentifier.GDT_DIAMETER_C, GDTIdentifier.GDT_RADIUS_C,
            GDTIdentifier.GDT_ANGLE_BETWEEN_C
        };
    }

    // ======================================================================================
    // States
    // ======================================================================================

    // ---- project ----

    /// <summary>Projected circle: the circle feature projected onto a plane feature.</summary>
    internal class ProjectCircleState : SimpleCircleState
    {
        internal FeatureState ProjectFeature;
        internal GDTActualNominal ProjectFeatureWhich;
        internal FeatureState ProjectPlaneFeature;
        internal GDTActualNominal ProjectPlaneFeatureWhich;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Construct2.ProjectCircle(this, "Project circle", ProjectFeature, ProjectFeatureWhich, ProjectPlaneFeature, ProjectPlaneFeatureWhich, which, errs);
        }
    }

    /// <summary>Projected arc: the arc feature projected onto a plane feature.</summary>
    internal class ProjectArcState : SimpleCircleState
    {
        internal FeatureState ProjectFeature;
        internal GDTActualNominal ProjectFeatureWhich;
        internal FeatureState ProjectPlaneFeature;
        internal GDTActualNominal ProjectPlaneFeatureWhich;

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Arc; } }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Construct2.ProjectCircle(this, "Project arc", ProjectFeature, ProjectFeatureWhich, ProjectPlaneFeature, ProjectPlaneFeatureWhich, which, errs);
        }
    }

    /// <summary>
    /// Projected closed slot: the slot feature projected onto a plane feature. The origin is
    /// projected, the long axis is turned into the plane, the vector is the plane normal (on the
    /// slot's side); type, length and width are kept.
    /// </summary>
    internal class ProjectClosedSlotState : SimpleClosedSlotState
    {
        internal FeatureState ProjectFeature;
        internal GDTActualNominal ProjectFeatureWhich;
        internal FeatureState ProjectPlaneFeature;
        internal GDTActualNominal ProjectPlaneFeatureWhich;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string what = "Project closed slot";
            GDTActualNominal w1 = Construct2.Rendition(which, ProjectFeatureWhich), w2 = Construct2.Rendition(which, ProjectPlaneFeatureWhich);
            if (!Construct2.Ready(ProjectFeature, w1, errs, what, "closed slot feature") || !Construct2.Ready(ProjectPlaneFeature, w2, errs, what, "projection plane feature"))
            {
                return false;
            }
            CClosedSlot slot;
            Vec3 q, m;
            if (!Construct2.ClosedSlot(ProjectFeature, w1, out slot))
            {
                return Construct2.Unusable(errs, what, "closed slot feature");
            }
            if (!Construct2.Plane(ProjectPlaneFeature, w2, out q, out m))
            {
                return Construct2.Unusable(errs, what, "projection plane feature");
            }
            Vec3 axis;
            if (!Construct2.Unit(Construct2.Reject(new Vec3(slot.longaxis.i, slot.longaxis.j, slot.longaxis.k), m), out axis))
            {
                return Construct2.Fail(errs, what + ": the slot's long axis is perpendicular to the plane.");
            }
            Vec3 o = Construct2.OntoPlane(new Vec3(slot.origin.x, slot.origin.y, slot.origin.z), q, m);
            Vec3 n = Construct2.Toward(m, new Vec3(slot.vector.i, slot.vector.j, slot.vector.k));
            slot.origin = new Point3d { x = o.X, y = o.Y, z = o.Z };
            slot.vector = new Vector3d { i = n.X, j = n.Y, k = n.Z };
            slot.longaxis = new Vector3d { i = axis.X, j = axis.Y, k = axis.Z };
            Construct2.Store(this, which, slot);
            return true;
        }
    }

    /// <summary>
    /// Projected ellipse: the ellipse feature projected onto a plane feature. The centre is
    /// projected, the major axis is turned into the plane, the normal is the plane's (on the
    /// ellipse's side); length and width are kept.
    /// </summary>
    internal class ProjectEllipseState : SimpleEllipseState
    {
        internal FeatureState ProjectFeature;
        internal GDTActualNominal ProjectFeatureWhich;
        internal FeatureState ProjectPlaneFeature;
        internal GDTActualNominal ProjectPlaneFeatureWhich;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string what = "Project ellipse";
            GDTActualNominal w1 = Construct2.Rendition(which, ProjectFeatureWhich), w2 = Construct2.Rendition(which, ProjectPlaneFeatureWhich);
            if (!Construct2.Ready(ProjectFeature, w1, errs, what, "ellipse feature") || !Construct2.Ready(ProjectPlaneFeature, w2, errs, what, "projection plane feature"))
            {
                return false;
            }
            CEllipse e;
            Vec3 q, m;
            if (!Construct2.Ellipse(ProjectFeature, w1, out e))
            {
                return Construct2.Unusable(errs, what, "ellipse feature");
            }
            if (!Construct2.Plane(ProjectPlaneFeature, w2, out q, out m))
            {
                return Construct2.Unusable(errs, what, "projection plane feature");
            }
            Vec3 axis;
            if (!Construct2.Unit(Construct2.Reject(new Vec3(e.m_vecLongitude.m_dI, e.m_vecLongitude.m_dJ, e.m_vecLongitude.m_dK), m), out axis))
            {
                return Construct2.Fail(errs, what + ": the ellipse's major axis is perpendicular to the plane.");
            }
            Vec3 c = Construct2.OntoPlane(new Vec3(e.m_dX, e.m_dY, e.m_dZ), q, m);
            Vec3 n = Construct2.Toward(m, new Vec3(e.m_dI, e.m_dJ, e.m_dK));
            e.m_dX = c.X;
            e.m_dY = c.Y;
            e.m_dZ = c.Z;
            e.m_dI = n.X;
            e.m_dJ = n.Y;
            e.m_dK = n.Z;
            e.m_vecLongitude = new CEllipseVector { m_dI = axis.X, m_dJ = axis.Y, m_dK = axis.Z };
            Construct2.Store(this, which, e);
            return true;
        }
    }

    /// <summary>
    /// Projected line: the line feature (or the axis of a cylinder or cone) projected onto a plane
    /// feature; the direction keeps its sense.
    /// </summary>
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
            const string what = "Project line";
            GDTActualNominal w1 = Construct2.Rendition(which, LineFeatureWhich), w2 = Construct2.Rendition(which, PlaneFeatureWhich);
            if (!Construct2.Ready(LineFeature, w1, errs, what, "line feature") || !Construct2.Ready(PlaneFeature, w2, errs, what, "projection plane feature"))
            {
                return false;
            }
            Vec3 p, d, q, m;
            if (!Construct2.Line(LineFeature, w1, out p, out d))
            {
                return Construct2.Unusable(errs, what, "line feature");
            }
            if (!Construct2.Plane(PlaneFeature, w2, out q, out m))
            {
                return Construct2.Unusable(errs, what, "projection plane feature");
            }
            Vec3 dir;
            if (!Construct2.Unit(Construct2.Reject(d, m), out dir))
            {
                return Construct2.Fail(errs, what + ": the line is perpendicular to the plane.");
            }
            Construct2.Store(this, which, Construct2.LineRecord(Construct2.OntoPlane(p, q, m), dir));
            return true;
        }
    }

    /// <summary>
    /// Projected point: the point feature (or the centre of a shape) projected onto a plane
    /// feature, or onto a line feature (the foot of the perpendicular).
    /// </summary>
    internal class ProjectPointState : SimplePointState
    {
        internal FeatureState PointFeature;
        internal GDTActualNominal PointFeatureWhich;
        internal FeatureState ProjectFeature;
        internal GDTActualNominal ProjectFeatureWhich;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string what = "Project point";
            GDTActualNominal w1 = Construct2.Rendition(which, PointFeatureWhich), w2 = Construct2.Rendition(which, ProjectFeatureWhich);
            if (!Construct2.Ready(PointFeature, w1, errs, what, "point feature") || !Construct2.Ready(ProjectFeature, w2, errs, what, "projection feature"))
            {
                return false;
            }
            Vec3 p, q, m;
            if (!Construct2.Location(PointFeature, w1, out p))
            {
                return Construct2.Unusable(errs, what, "point feature");
            }
            if (Construct2.Plane(ProjectFeature, w2, out q, out m))
            {
                p = Construct2.OntoPlane(p, q, m);
            }
            else if (Construct2.Line(ProjectFeature, w2, out q, out m))
            {
                p = Construct2.OntoLine(p, q, m);
            }
            else
            {
                return Construct2.Unusable(errs, what, "projection feature");
            }
            Construct2.Store(this, which, Construct2.PointRecord(p));
            return true;
        }
    }

    // ---- intersect ----

    /// <summary>
    /// Intersection plane of two features: the plane of two lines (through their crossing, or
    /// holding both when they are parallel), or of a line and a point. The normal keeps the sense of
    /// the nominal plane when there is one.
    /// </summary>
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
            const string what = "Intersect plane";
            GDTActualNominal w1 = Construct2.Rendition(which, Feature1Which), w2 = Construct2.Rendition(which, Feature2Which);
            if (!Construct2.Ready(Feature1, w1, errs, what, "first feature") || !Construct2.Ready(Feature2, w2, errs, what, "second feature"))
            {
                return false;
            }
            Vec3 p1, d1, p2, d2, origin, normal;
            bool line1 = Construct2.Line(Feature1, w1, out p1, out d1), line2 = Construct2.Line(Feature2, w2, out p2, out d2);
            if (line1 && line2)
            {
                if (Construct2.Unit(d1.Cross(d2), out normal))
                {
                    Vec3 a, b;
                    Construct2.ClosestPoints(p1, d1, p2, d2, out a, out b);
                    origin = (a + b) * 0.5;
                }
                else if (Construct2.Unit(d1.Cross(p2 - p1), out normal))
                {
                    origin = p1;
                }
                else
                {
                    return Construct2.Fail(errs, what + ": the two lines are the same line.");
                }
            }
            else if (line1 || line2)
            {
                Vec3 p = line1 ? p1 : p2, d = line1 ? d1 : d2, point;
                if (!Construct2.Location(line1 ? Feature2 : Feature1, line1 ? w2 : w1, out point))
                {
                    return Construct2.Unusable(errs, what, line1 ? "second feature" : "first feature");
                }
                if (!Construct2.Unit(d.Cross(point - p), out normal))
                {
                    return Construct2.Fail(errs, what + ": the point lies on the line.");
                }
                origin = point;
            }
            else
            {
                return Construct2.Fail(errs, what + ": needs two lines, or a line and a point.");
            }
            if (Module1.IsValidPlane(Nominal))
            {
                normal = Construct2.Toward(normal, Construct2.Vector(&Nominal->Normal));
            }
            Construct2.Store(this, which, Construct2.PlaneRecord(origin, normal));
            return true;
        }
    }

    /// <summary>
    /// Intersection point of two features: line and line (the middle of their closest approach),
    /// line and plane, line and circle, circle and circle, plane and circle, line and sphere. Where
    /// there are two points the second is taken when it exists and SecondAnswerIfValid is set: along
    /// the line the points come in the line's direction; for two circles the first lies to the left
    /// of the way from the first centre to the second (seen against the first circle's normal).
    /// </summary>
    internal class IntersectPointState : SimplePointState
    {
        internal FeatureState Feature1;
        internal GDTActualNominal Feature1Which;
        internal FeatureState Feature2;
        internal GDTActualNominal Feature2Which;
        internal bool SecondAnswerIfValid = true;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string what = "Intersect point";
            GDTActualNominal w1 = Construct2.Rendition(which, Feature1Which), w2 = Construct2.Rendition(which, Feature2Which);
            if (!Construct2.Ready(Feature1, w1, errs, what, "first feature") || !Construct2.Ready(Feature2, w2, errs, what, "second feature"))
            {
                return false;
            }
            List<Vec3> hits = new List<Vec3>();
            if (!Intersect(Feature1, w1, Feature2, w2, hits, what, errs) && !Intersect(Feature2, w2, Feature1, w1, hits, what, errs))
            {
                return Construct2.Fail(errs, what + ": the two features are not of a kind that intersects in a point.");
            }
            if (hits.Count == 0)
            {
                return Construct2.Fail(errs, what + ": the features do not intersect.");
            }
            Construct2.Store(this, which, Construct2.PointRecord(SecondAnswerIfValid && hits.Count > 1 ? hits[1] : hits[0]));
            return true;
        }

        /// <summary>
        /// The intersection points of a with b, for the pairs in this order; false when the pair is
        /// not one of them.
        /// </summary>
        private static unsafe bool Intersect(FeatureState a, GDTActualNominal wa, FeatureState b, GDTActualNominal wb, List<Vec3> hits, string what, CCommandErrorQueue* errs)
        {
            Vec3 p, d, q, m, c, n, c2, n2;
            double r, r2;
            if (Construct2.Line(a, wa, out p, out d))
            {
                if (Construct2.Line(b, wb, out q, out m))
                {
                    Vec3 x, y;
                    if (Construct2.ClosestPoints(p, d, q, m, out x, out y))
                    {
                        hits.Add((x + y) * 0.5);
                    }
                    return true;
                }
                if (Construct2.Plane(b, wb, out q, out m))
                {
                    Vec3 x;
                    if (Construct2.LinePlane(p, d, q, m, out x))
                    {
                        hits.Add(x);
                    }
                    return true;
                }
                if (Construct2.Circle(b, wb, out c, out n, out r))
                {
                    Construct2.LineCircle(p, d, c, n, r, hits);
                    return true;
                }
                if (Construct2.Sphere(b, wb, out c, out r))
                {
                    List<double> ts = new List<double>();
                    Construct2.Quadratic(d.Dot(d), 2 * (p - c).Dot(d), (p - c).Dot(p - c) - r * r, ts);
                    foreach (double t in ts)
                    {
                        hits.Add(p + d * t);
                    }
                    return true;
                }
                return false;
            }
            if (Construct2.Circle(a, wa, out c, out n, out r))
            {
                if (Construct2.Circle(b, wb, out c2, out n2, out r2))
                {
                    Construct2.CircleCircle(c, r, c2, r2, n, hits);
                    return true;
                }
                if (Construct2.Plane(b, wb, out q, out m))
                {
                    Vec3 lp, ld;
                    if (Construct2.PlanePlane(c, n, q, m, c, out lp, out ld))
                    {
                        Construct2.LineCircle(lp, ld, c, n, r, hits);
                    }
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Intersection circle of a plane feature with a feature of revolution. With a cylinder or cone
    /// it is the section of the surface where the axis pierces the plane (normal along the axis, on
    /// the plane's side); with a sphere, the circle the plane cuts. A torus cut across its axis
    /// gives two circles, the outer one first; the inner one is taken when SecondAnswerIfValid is
    /// set.
    /// </summary>
    internal class IntersectCircleState : SimpleCircleState
    {
        internal FeatureState PlaneFeature;
        internal FeatureState IntersectFeature;
        internal GDTActualNominal IntersectFeatureWhich;
        internal bool SecondAnswerIfValid = true;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string what = "Intersect circle";
            GDTActualNominal w2 = Construct2.Rendition(which, IntersectFeatureWhich);
            if (!Construct2.Ready(PlaneFeature, which, errs, what, "plane feature") || !Construct2.Ready(IntersectFeature, w2, errs, what, "intersected feature"))
            {
                return false;
            }
            Vec3 q, m, p, a, x;
            double r, halfAngle = 0, major = 0, minor = 0;
            if (!Construct2.Plane(PlaneFeature, which, out q, out m))
            {
                return Construct2.Unusable(errs, what, "plane feature");
            }
            if (Construct2.Sphere(IntersectFeature, w2, out p, out r))
            {
                double h = (p - q).Dot(m);
                if (Math.Abs(h) >= r)
                {
                    return Construct2.Fail(errs, what + ": the plane does not cut the sphere.");
                }
                Construct2.Store(this, which, Construct2.CircleRecord(p - m * h, m, Math.Sqrt(r * r - h * h)));
                return true;
            }
            int kind = Construct2.Cylinder(IntersectFeature, w2, out p, out a, out r) ? 1
                : Construct2.Cone(IntersectFeature, w2, out p, out a, out halfAngle) ? 2
                : Construct2.Torus(IntersectFeature, w2, out p, out a, out major, out minor) ? 3 : 0;
            if (kind == 0)
            {
                return Construct2.Unusable(errs, what, "intersected feature");
            }
            if (!Construct2.LinePlane(p, a, q, m, out x))
            {
                return Construct2.Fail(errs, what + ": the axis is parallel to the plane.");
            }
            double h2 = (x - p).Dot(a);
            if (kind == 2)
            {
                r = Math.Abs(h2) * Math.Tan(halfAngle);
                if (r <= Construct2.Tiny)
                {
                    return Construct2.Fail(errs, what + ": the plane passes through the cone's vertex.");
                }
            }
            else if (kind == 3)
            {
                if (Math.Abs(h2) >= minor)
                {
                    return Construct2.Fail(errs, what + ": the plane does not cut the torus.");
                }
                double s = Math.Sqrt(minor * minor - h2 * h2);
                r = SecondAnswerIfValid && major - s > Construct2.Tiny ? major - s : major + s;
            }
            a = Construct2.Toward(a, m);
            Construct2.Store(this, which, Construct2.CircleRecord(x, a, r));
            return true;
        }
    }

    /// <summary>
    /// Intersection line of two plane features: direction n1 x n2 (turned to the nominal
    /// direction when there is one), through the point of the line nearest the middle of the two
    /// planes' points.
    /// </summary>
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
            const string what = "Intersect line";
            GDTActualNominal w1 = Construct2.Rendition(which, PlaneFeature1Which), w2 = Construct2.Rendition(which, PlaneFeature2Which);
            if (!Construct2.Ready(PlaneFeature1, w1, errs, what, "first plane feature") || !Construct2.Ready(PlaneFeature2, w2, errs, what, "second plane feature"))
            {
                return false;
            }
            Vec3 p1, n1, p2, n2, p, d;
            if (!Construct2.Plane(PlaneFeature1, w1, out p1, out n1))
            {
                return Construct2.Unusable(errs, what, "first plane feature");
            }
            if (!Construct2.Plane(PlaneFeature2, w2, out p2, out n2))
            {
                return Construct2.Unusable(errs, what, "second plane feature");
            }
            if (!Construct2.PlanePlane(p1, n1, p2, n2, (p1 + p2) * 0.5, out p, out d))
            {
                return Construct2.Fail(errs, what + ": the planes are parallel.");
            }
            Construct2.Store(this, which, Construct2.LineRecord(p, Construct2.TowardNominal(d, Nominal)));
            return true;
        }
    }

    // ---- offset (the inputs of the line and plane are the sub-features) ----

    /// <summary>
    /// Offset line: a line fitted through its sub-features at their offsets. The offset of a
    /// sub-feature is where its nominal location lies off the nominal line (none without a nominal
    /// line); each location less its offset is fitted by least squares (EvalTech 0) or minimum
    /// separation (1).
    /// </summary>
    internal class OffsetLineState : SimpleLineState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;
        internal double NomLength;
        internal double[] NomOrigin = new double[3];
        internal double[] NomNormal = new double[3];

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string what = "Offset line";
            bool hasNominal = Module1.LineIsValid(Nominal);
            Vec3 no = Construct2.Point(&Nominal->Start), nd = Construct2.Vector(&Nominal->Direction);
            List<Vec3> pts = new List<Vec3>();
            if (!Construct2.OffsetLocations(this, which, errs, what, 2, pts, v => hasNominal ? Construct2.Reject(v - no, nd) : new Vec3()))
            {
                return false;
            }
            Vec3 o, d;
            if (!Construct2.FitLine(pts, EvalTech == 1, Module1.ConfigurationOf(cfg).MinimumSeparationLineTolerance, out o, out d))
            {
                return Construct2.Fail(errs, what + ": the sub-features do not define a line.");
            }
            d = hasNominal ? Construct2.Toward(d, nd) : Construct2.Toward(d, pts[pts.Count - 1] - pts[0]);
            Construct2.Store(this, which, Construct2.LineRecord(o, d));
            return true;
        }
    }

    /// <summary>
    /// Offset plane: a plane fitted through its sub-features at their offsets. The offset of a
    /// sub-feature is the height of its nominal location above the nominal plane (none without a
    /// nominal plane); each location less its offset is fitted by least squares (EvalTech 0) or
    /// minimum separation (1).
    /// </summary>
    internal class OffsetPlaneState : SimplePlaneState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;
        internal double NomLength;
        internal double NomWidth;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string what = "Offset plane";
            bool hasNominal = Module1.IsValidPlane(Nominal);
            Vec3 no = Construct2.Point(&Nominal->Point), nn = Construct2.Vector(&Nominal->Normal);
            List<Vec3> pts = new List<Vec3>();
            if (!Construct2.OffsetLocations(this, which, errs, what, 3, pts, v => hasNominal ? nn * (v - no).Dot(nn) : new Vec3()))
            {
                return false;
            }
            Vec3 o, n;
            if (!FittingKernel.FitPlane(pts, EvalTech == 1 ? FitTechnique.MinimumZone : FitTechnique.LeastSquares, new Vec3(), out o, out n,
                new FitStops { Zone = Module1.ConfigurationOf(cfg).MinimumSeparationPlaneTolerance }))
            {
                return Construct2.Fail(errs, what + ": the sub-features do not define a plane.");
            }
            n = hasNominal ? Construct2.Toward(n, nn) : Construct2.Toward(n, (pts[1] - pts[0]).Cross(pts[2] - pts[0]));
            Construct2.Store(this, which, Construct2.PlaneRecord(o, n));
            return true;
        }
    }

    /// <summary>
    /// Offset point: the point feature moved by the nominal offset, the offset point's nominal less
    /// the point feature's nominal.
    /// </summary>
    internal class OffsetPointState : SimplePointState
    {
        internal FeatureState PointFeature;
        internal GDTActualNominal PointFeatureWhich;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string what = "Offset point";
            GDTActualNominal w = Construct2.Rendition(which, PointFeatureWhich);
            if (!Construct2.Ready(PointFeature, w, errs, what, "point feature"))
            {
                return false;
            }
            Vec3 p, pn;
            if (!Construct2.Location(PointFeature, w, out p) || !Construct2.Location(PointFeature, GDTActualNominal.GDT_NOMINAL, out pn))
            {
                return Construct2.Unusable(errs, what, "point feature");
            }
            Construct2.Store(this, which, Construct2.PointRecord(p + (Construct2.Point(Nominal) - pn)));
            return true;
        }
    }

    // ---- parallel and perpendicular ----

    /// <summary>Line through a point feature, parallel to a line feature (same direction).</summary>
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
            Vec3 p, d, point;
            if (!Construct2.LineAndPoint("Parallel line", LineFeature, LineFeatureWhich, PointFeature, PointFeatureWhich, which, errs, out p, out d, out point))
            {
                return false;
            }
            Construct2.Store(this, which, Construct2.LineRecord(point, d));
            return true;
        }
    }

    /// <summary>Plane through a point feature, parallel to a plane feature (same normal).</summary>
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
            const string what = "Parallel plane";
            GDTActualNominal w1 = Construct2.Rendition(which, PlaneFeatureWhich), w2 = Construct2.Rendition(which, PointFeatureWhich);
            if (!Construct2.Ready(PlaneFeature, w1, errs, what, "plane feature") || !Construct2.Ready(PointFeature, w2, errs, what, "point feature"))
            {
                return false;
            }
            Vec3 q, m, point;
            if (!Construct2.Plane(PlaneFeature, w1, out q, out m))
            {
                return Construct2.Unusable(errs, what, "plane feature");
            }
            if (!Construct2.Location(PointFeature, w2, out point))
            {
                return Construct2.Unusable(errs, what, "point feature");
            }
            Construct2.Store(this, which, Construct2.PlaneRecord(point, m));
            return true;
        }
    }

    /// <summary>
    /// Line through a point feature, perpendicular to a line feature: it starts at the point and
    /// points away from the foot of the perpendicular on the line.
    /// </summary>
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
            Vec3 p, d, point, dir;
            if (!Construct2.LineAndPoint("Perpendicular line", LineFeature, LineFeatureWhich, PointFeature, PointFeatureWhich, which, errs, out p, out d, out point))
            {
                return false;
            }
            if (!Construct2.Unit(point - Construct2.OntoLine(point, p, d), out dir))
            {
                return Construct2.Fail(errs, "Perpendicular line: the point lies on the line.");
            }
            Construct2.Store(this, which, Construct2.LineRecord(point, dir));
            return true;
        }
    }

    /// <summary>Plane through a point feature, perpendicular to a line feature (normal along the line).</summary>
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
            Vec3 p, d, point;
            if (!Construct2.LineAndPoint("Perpendicular plane", LineFeature, LineFeatureWhich, PointFeature, PointFeatureWhich, which, errs, out p, out d, out point))
            {
                return false;
            }
            Construct2.Store(this, which, Construct2.PlaneRecord(point, d));
            return true;
        }
    }

    // ---- tangent ----

    /// <summary>
    /// Line tangent to a circle (or cylinder) through a point (ThruPoint: feature 1 gives the point,
    /// feature 2 the circle), or tangent to two circles (an outer tangent), in the plane of the
    /// circle. Of the two answers the one nearest the nominal line is taken, the first without a
    /// nominal line: the first touches the circle to the left of the way from the point (or first
    /// centre) to the (second) circle, seen against the circle's normal.
    /// </summary>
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
            const string what = "Tangent line";
            GDTActualNominal w1 = Construct2.Rendition(which, Feature1Which), w2 = Construct2.Rendition(which, Feature2Which);
            if (!Construct2.Ready(Feature1, w1, errs, what, "first feature") || !Construct2.Ready(Feature2, w2, errs, what, "second feature"))
            {
                return false;
            }
            Vec3 c2, n, c1, dummy;
            double r2, r1 = 0;
            if (!Construct2.CircleLike(Feature2, w2, out c2, out n, out r2))
            {
                return Construct2.Unusable(errs, what, "second feature");
            }
            if (ThruPoint ? !Construct2.Location(Feature1, w1, out c1) : !Construct2.CircleLike(Feature1, w1, out c1, out dummy, out r1))
            {
                return Construct2.Unusable(errs, what, "first feature");
            }
            c1 = Construct2.OntoPlane(c1, c2, n);
            Vec3 u;
            double dist = (c2 - c1).Length;
            if (!Construct2.Unit(c2 - c1, out u) || dist <= Math.Abs(r2 - r1) - Construct2.Tiny)
            {
                return Construct2.Fail(errs, ThruPoint ? what + ": the point lies inside the circle." : what + ": one circle lies inside the other.");
            }
            // The line's normal m meets both circles at the same signed distance: m.(c2 - c1) = r1 - r2.
            double k = Math.Max(-1.0, Math.Min(1.0, (r1 - r2) / dist)), s = Math.Sqrt(1 - k * k);
            Vec3 v = n.Cross(u);
            List<Vec3> starts = new List<Vec3>(), dirs = new List<Vec3>();
            foreach (double sign in new[] { 1.0, -1.0 })
            {
                Vec3 m = u * k + v * (sign * s), t1 = c1 + m * r1, t2 = c2 + m * r2, d;
                if (!Construct2.Unit(t2 - t1, out d))
                {
                    d = n.Cross(m);
                }
                starts.Add(t1);
                dirs.Add(d);
            }
            int pick = Construct2.NearestLine(starts, dirs, Nominal);
            Construct2.Store(this, which, Construct2.LineRecord(starts[pick], Construct2.TowardNominal(dirs[pick], Nominal)));
            return true;
        }
    }

    /// <summary>
    /// Plane through a point feature and tangent to a circle or cylinder feature (parallel to its
    /// axis, the circle's normal). The plane's point is the tangent point at the level of the given
    /// point, its normal points out of the circle there. The first answer touches to the left of the
    /// way from the axis to the point (seen against the axis); SecondAnswer takes the other.
    /// </summary>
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
            const string what = "Tangent plane";
            GDTActualNominal w1 = Construct2.Rendition(which, CircleFeatureWhich), w2 = Construct2.Rendition(which, PointFeatureWhich);
            if (!Construct2.Ready(CircleFeature, w1, errs, what, "circle feature") || !Construct2.Ready(PointFeature, w2, errs, what, "point feature"))
            {
                return false;
            }
            Vec3 c, a, point, u;
            double r;
            if (!Construct2.CircleLike(CircleFeature, w1, out c, out a, out r))
            {
                return Construct2.Unusable(errs, what, "circle feature");
            }
            if (!Construct2.Location(PointFeature, w2, out point))
            {
                return Construct2.Unusable(errs, what, "point feature");
            }
            Vec3 radial = Construct2.Reject(point - c, a);
            double dist = radial.Length;
            if (!Construct2.Unit(radial, out u) || dist < r - Construct2.Tiny)
            {
                return Construct2.Fail(errs, what + ": the point lies inside the circle.");
            }
            double cos = Math.Min(1.0, r / dist), sin = Math.Sqrt(1 - cos * cos);
            Vec3 m = u * cos + a.Cross(u) * (SecondAnswer ? -sin : sin);
            Vec3 touch = c + m * r + a * (point - c).Dot(a);
            Construct2.Store(this, which, Construct2.PlaneRecord(touch, m));
            return true;
        }
    }

    /// <summary>
    /// Circle of the nominal radius tangent to two features (lines, circles), or through a point and
    /// tangent to a feature (ThruPoint: feature 1 gives the point). A point feature is passed
    /// through. The circle lies in the plane of the circle feature, else of the two lines (or line
    /// and point), else of the nominal circle; of the candidates the one whose centre is nearest the
    /// nominal centre is taken.
    /// </summary>
    internal class TangentCircleState : SimpleCircleState
    {
        internal FeatureState Feature1;
        internal GDTActualNominal Feature1Which;
        internal FeatureState Feature2;
        internal GDTActualNominal Feature2Which;
        internal bool ThruPoint;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string what = "Tangent circle";
            GDTActualNominal w1 = Construct2.Rendition(which, Feature1Which), w2 = Construct2.Rendition(which, Feature2Which);
            if (!Construct2.Ready(Feature1, w1, errs, what, "first feature") || !Construct2.Ready(Feature2, w2, errs, what, "second feature"))
            {
                return false;
            }
            double r = Nominal->Radius;
            if (r <= Construct2.Tiny)
            {
                return Construct2.Fail(errs, what + ": the nominal radius is not set.");
            }
            Curve2 f1, f2;
            if (!Curve2.Of(Feature1, w1, ThruPoint, out f1))
            {
                return Construct2.Unusable(errs, what, "first feature");
            }
            if (!Curve2.Of(Feature2, w2, false, out f2))
            {
                return Construct2.Unusable(errs, what, "second feature");
            }
            Vec3 n, nominalNormal = Construct2.Vector(&Nominal->Normal);
            if (!Curve2.CommonPlane(f1, f2, nominalNormal, out n))
            {
                return Construct2.Fail(errs, what + ": the features do not define a plane.");
            }
            Vec3 origin = f1.IsCircle && !f1.IsPoint ? f1.P : f2.IsCircle && !f2.IsPoint ? f2.P : f1.P;
            List<Vec3> centres = new List<Vec3>();
            foreach (Curve2 a in f1.Offsets(r, origin, n))
            {
                foreach (Curve2 b in f2.Offsets(r, origin, n))
                {
                    Curve2.Intersect(a, b, n, centres);
                }
            }
            if (centres.Count == 0)
            {
                return Construct2.Fail(errs, what + ": no circle of the nominal radius touches both features.");
            }
            Vec3 nominalCentre = Construct2.Point(&Nominal->Centre);
            Vec3 best = centres.OrderBy(x => (x - nominalCentre).Length).First();
            Construct2.Store(this, which, Construct2.CircleRecord(best, nominalNormal.Length > Construct2.Tiny ? Construct2.Toward(n, nominalNormal) : n, r));
            return true;
        }
    }

    // ---- pierce ----

    /// <summary>
    /// Point where a line feature (or an axis) pierces a feature: a plane, the plane of a circle or
    /// ellipse, a cylinder, cone or sphere, or a surface given by points (the plane through the
    /// points nearest the line). Of two piercings the one nearest the line's start is taken.
    /// </summary>
    internal class PiercePointState : SimplePointState
    {
        internal FeatureState LineFeature;
        internal GDTActualNominal LineFeatureWhich;
        internal FeatureState Feature;
        internal GDTActualNominal FeatureWhich;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string what = "Pierce point";
            GDTActualNominal w1 = Construct2.Rendition(which, LineFeatureWhich), w2 = Construct2.Rendition(which, FeatureWhich);
            if (!Construct2.Ready(LineFeature, w1, errs, what, "line feature") || !Construct2.Ready(Feature, w2, errs, what, "pierced feature"))
            {
                return false;
            }
            Vec3 p, d;
            if (!Construct2.Line(LineFeature, w1, out p, out d))
            {
                return Construct2.Unusable(errs, what, "line feature");
            }
            List<double> ts = new List<double>();
            if (!Construct2.LineSurface(Feature, w2, p, d, ts))
            {
                return Construct2.Unusable(errs, what, "pierced feature");
            }
            if (ts.Count == 0)
            {
                return Construct2.Fail(errs, what + ": the line does not pierce the feature.");
            }
            Construct2.Store(this, which, Construct2.PointRecord(p + d * ts.OrderBy(Math.Abs).First()));
            return true;
        }
    }

    // ---- compound ----

    /// <summary>
    /// 3D closed slot compounded from two side planes, two end features (circles, arcs or
    /// cylinders give round ends, planes square ends) and, when blind, a bottom plane. The width is
    /// the distance of the side planes (refitted with the technique when they have points); the
    /// origin lies on their mid plane half way between the slot's ends; the vector is the bottom's
    /// normal (blind), else the round ends' axis, else the nominal top's normal; the long axis runs
    /// from the first end to the second. IsInner follows the side planes' normals when they tell.
    /// </summary>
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

        /// <summary>GdtCompoundClosedSlot3DEvalTech as side plane techniques.</summary>
        private static readonly SideTechnique[] Techniques =
        {
            SideTechnique.LeastSquares, SideTechnique.HighPoint(0), SideTechnique.MinimumCircumscribed,
            SideTechnique.MaximumInscribed, SideTechnique.MinimumSeparation, SideTechnique.HighPoint(1),
            SideTechnique.HighPoint(2), SideTechnique.HighPointHalfway, SideTechnique.MinimumSeparationHighPoint,
            SideTechnique.MinimumSeparationLowPoint
        };

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string what = "Compound closed slot";
            Sides sides;
            if (!Sides.Compute(what, PlaneFeature1, PlaneFeature2, which, SideTechnique.Of(Techniques, EvalTech), true, ref IsInner, errs, out sides)
                || !Construct2.Ready(EndFeature1, which, errs, what, "first end feature") || !Construct2.Ready(EndFeature2, which, errs, what, "second end feature"))
            {
                return false;
            }
            SlotEnd end1, end2;
            if (!SlotEnd.Of(EndFeature1, which, out end1))
            {
                return Construct2.Unusable(errs, what, "first end feature");
            }
            if (!SlotEnd.Of(EndFeature2, which, out end2))
            {
                return Construct2.Unusable(errs, what, "second end feature");
            }
            Vec3 depth, q;
            if (IsBlind && BottomFeature != null)
            {
                if (!Construct2.Ready(BottomFeature, which, errs, what, "bottom feature"))
                {
                    return false;
                }
                if (!Construct2.Plane(BottomFeature, which, out q, out depth))
                {
                    return Construct2.Unusable(errs, what, "bottom feature");
                }
            }
            else if (!(end1.Round && Construct2.Unit(end1.N, out depth)) && !(end2.Round && Construct2.Unit(end2.N, out depth))
                && !Construct2.Unit(new Vec3(NomTop[3], NomTop[4], NomTop[5]), out depth))
            {
                return Construct2.Fail(errs, what + ": neither a bottom, round ends nor a nominal top give the slot's vector.");
            }
            if (!Construct2.Unit(Construct2.Reject(depth, sides.Normal), out depth))
            {
                return Construct2.Fail(errs, what + ": the slot's vector lies across the side planes.");
            }
            Vec3 axis = depth.Cross(sides.Normal).Normalized();
            double s1, s2;
            if (!end1.Station(sides.Point, axis, out s1) || !end2.Station(sides.Point, axis, out s2))
            {
                return Construct2.Fail(errs, what + ": an end plane is parallel to the slot's long axis.");
            }
            if (s2 < s1)
            {
                axis = -axis;
                s1 = -s1;
                s2 = -s2;
            }
            s1 -= end1.R;
            s2 += end2.R;
            if (s2 - s1 <= Construct2.Tiny)
            {
                return Construct2.Fail(errs, what + ": the ends do not enclose a slot.");
            }
            Vec3 o = sides.Point + axis * ((s1 + s2) / 2);
            Construction1.SetClosedSlot(this, which, end1.Round || end2.Round ? 0 : 1, o, depth, axis, s2 - s1, sides.Width);
            return true;
        }
    }

    /// <summary>
    /// A feature that names a reference feature, a bottom feature and top and bottom blends
    /// (SPECIFIEDFEATURES) besides its sub-features. It has no Compute: its geometry is derived from
    /// these features when a user ensures it (DerivedGeometry).
    /// </summary>
    internal abstract class SpecifiedFeaturesState : FeatureState
    {
        internal bool IsBlind = true;
        internal FeatureState ReferenceFeature;
        internal FeatureState BottomFeature;
        internal FeatureState TopBlends;
        internal FeatureState BottomBlends;
        internal DerivedGeometry ActualGeometry;
        internal DerivedGeometry NominalGeometry;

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

        /// <summary>The derived geometry named by which; null before it has been ensured.</summary>
        internal DerivedGeometry Geometry(GDTActualNominal which)
        {
            return which == GDTActualNominal.GDT_ACTUAL ? ActualGeometry : NominalGeometry;
        }

        /// <summary>Derives the geometry from the features as they are now.</summary>
        internal override unsafe bool Ensure(GDTActualNominal which, CCommandErrorQueue* errs)
        {
            DerivedGeometry g = Derive(which, errs);
            if (which == GDTActualNominal.GDT_ACTUAL)
            {
                ActualGeometry = g;
            }
            else
            {
                NominalGeometry = g;
            }
            return g != null;
        }

        /// <summary>The derived point (see the derived classes), once the geometry can be derived.</summary>
        internal override unsafe bool GetConstructPoints(GDTActualNominal which, List<Vec3> pts)
        {
            if (!Ensure(which, null))
            {
                return false;
            }
            pts.Add(Geometry(which).Point);
            return true;
        }

        protected abstract unsafe DerivedGeometry Derive(GDTActualNominal which, CCommandErrorQueue* errs);

        /// <summary>
        /// The reference plane, when there is one: false with a message when it cannot be read.
        /// </summary>
        protected unsafe bool ReferencePlane(GDTActualNominal which, CCommandErrorQueue* errs, string what, out bool present, out Vec3 q, out Vec3 m)
        {
            q = m = new Vec3();
            present = ReferenceFeature != null;
            if (!present)
            {
                return true;
            }
            if (!Construct2.Ready(ReferenceFeature, which, errs, what, "reference feature"))
            {
                return false;
            }
            return Construct2.Plane(ReferenceFeature, which, out q, out m) || Construct2.Unusable(errs, what, "reference feature");
        }

        /// <summary>
        /// The bottom plane of a blind feature, when there is one: false with a message when it
        /// cannot be read. A through feature ignores its bottom.
        /// </summary>
        internal unsafe bool BottomPlane(GDTActualNominal which, CCommandErrorQueue* errs, string what, out bool present, out Vec3 q, out Vec3 m)
        {
            q = m = new Vec3();
            present = IsBlind && BottomFeature != null;
            if (!present)
            {
                return true;
            }
            if (!Construct2.Ready(BottomFeature, which, errs, what, "bottom feature"))
            {
                return false;
            }
            return Construct2.Plane(BottomFeature, which, out q, out m) || Construct2.Unusable(errs, what, "bottom feature");
        }
    }

    /// <summary>
    /// Compound hole (counterbore, countersink): its sub-features, reference and bottom. The first
    /// commit gives it no Compute. Derived geometry: the axis of the first sub-feature that has one
    /// (cylinder, cone, line, circle normal), turned to the reference plane's normal; the point
    /// where it meets the reference plane (else the axis point); the diameter of the first round
    /// sub-feature. A blind hole's bottom plane must cross the axis; the depth dimension measures
    /// the depth (DepthState).
    /// </summary>
    internal class CompoundHoleState : SpecifiedFeaturesState
    {
        internal override bool IsValidFor(GDTIdentifier id)
        {
            return Array.IndexOf(Constructions2Kinds.Hole, id) >= 0;
        }

        protected override unsafe DerivedGeometry Derive(GDTActualNominal which, CCommandErrorQueue* errs)
        {
            const string what = "Compound hole";
            DerivedGeometry g = new DerivedGeometry();
            if (!Construct2.SubFeatureLocations(this, which, errs, what, g.Locations))
            {
                return null;
            }
            bool haveAxis = false, haveSize = false;
            foreach (AppliedFeatureData sub in SubFeatures)
            {
                GDTActualNominal w = Construct2.Rendition(which, sub.Which);
                Vec3 p, d, c, n;
                double r;
                if (!haveAxis && Construct2.Axis(sub.Feature, w, out p, out d))
                {
                    g.Point = p;
                    g.Direction = d;
                    haveAxis = true;
                }
                if (!haveSize && Construct2.CircleLike(sub.Feature, w, out c, out n, out r))
                {
                    g.Diameter = 2 * r;
                    haveSize = true;
                }
            }
            if (!haveAxis)
            {
                Construct2.Fail(errs, what + ": no sub-feature gives the hole's axis.");
                return null;
            }
            bool reference, bottom;
            Vec3 q, m, bq, bm, x;
            if (!ReferencePlane(which, errs, what, out reference, out q, out m) || !BottomPlane(which, errs, what, out bottom, out bq, out bm))
            {
                return null;
            }
            if (reference)
            {
                g.Direction = Construct2.Toward(g.Direction, m);
                if (!Construct2.LinePlane(g.Point, g.Direction, q, m, out x))
                {
                    Construct2.Fail(errs, what + ": the hole's axis is parallel to the reference plane.");
                    return null;
                }
                g.Point = x;
                if (bottom)
                {
                    if (!Construct2.LinePlane(g.Point, g.Direction, bq, bm, out x))
                    {
                        Construct2.Fail(errs, what + ": the hole's axis is parallel to the bottom plane.");
                        return null;
                    }
                }
            }
            return g;
        }
    }

    /// <summary>
    /// Notch compounded from two side planes, a closed end (circle, arc or cylinder for a round
    /// end, plane for a square end), an open side reference plane, a top reference plane and, when
    /// blind, a bottom plane. Width: the side planes' distance; normal: the top reference's normal,
    /// else the bottom's (blind), else the round end's axis; longitude: from the closed end towards
    /// the open side; length: from the far point of the closed end to the open side plane; location:
    /// half way along, on the top reference plane when there is one.
    /// </summary>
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
            const string what = "Compound notch";
            Sides sides;
            if (!Sides.Compute(what, PlaneFeature1, PlaneFeature2, which, SideTechnique.LeastSquares, true, ref IsInner, errs, out sides)
                || !Construct2.Ready(ClosedEndFeature, which, errs, what, "closed end feature")
                || !Construct2.Ready(OpenSideReferenceFeature, which, errs, what, "open side reference feature"))
            {
                return false;
            }
            SlotEnd closed;
            Vec3 oq, om, tq = new Vec3(), tn = new Vec3(), bq, normal = new Vec3();
            if (!SlotEnd.Of(ClosedEndFeature, which, out closed))
            {
                return Construct2.Unusable(errs, what, "closed end feature");
            }
            if (!Construct2.Plane(OpenSideReferenceFeature, which, out oq, out om))
            {
                return Construct2.Unusable(errs, what, "open side reference feature");
            }
            bool top = TopReferenceFeature != null;
            if (top && !Construct2.Ready(TopReferenceFeature, which, errs, what, "top reference feature"))
            {
                return false;
            }
            if (top && !Construct2.Plane(TopReferenceFeature, which, out tq, out tn))
            {
                return Construct2.Unusable(errs, what, "top reference feature");
            }
            bool bottom = IsBlind && BottomFeature != null;
            if (bottom && !Construct2.Ready(BottomFeature, which, errs, what, "bottom feature"))
            {
                return false;
            }
            if (bottom && !Construct2.Plane(BottomFeature, which, out bq, out normal))
            {
                return Construct2.Unusable(errs, what, "bottom feature");
            }
            if (top)
            {
                normal = tn;
            }
            else if (!bottom && !(closed.Round && Construct2.Unit(closed.N, out normal)))
            {
                return Construct2.Fail(errs, what + ": neither a top reference, a bottom nor a round end gives the notch's normal.");
            }
            if (!Construct2.Unit(Construct2.Reject(normal, sides.Normal), out normal))
            {
                return Construct2.Fail(errs, what + ": the notch's normal lies across the side planes.");
            }
            Vec3 along = normal.Cross(sides.Normal).Normalized();
            double sc, so;
            if (!closed.Station(sides.Point, along, out sc))
            {
                return Construct2.Fail(errs, what + ": the closed end plane is parallel to the notch.");
            }
            if (!new SlotEnd { P = oq, N = om }.Station(sides.Point, along, out so))
            {
                return Construct2.Fail(errs, what + ": the open side plane is parallel to the notch.");
            }
            if (so < sc)
            {
                along = -along;
                sc = -sc;
                so = -so;
            }
            sc -= closed.R;
            if (so - sc <= Construct2.Tiny)
            {
                return Construct2.Fail(errs, what + ": the open side does not lie beyond the closed end.");
            }
            Vec3 location = sides.Point + along * ((sc + so) / 2);
            if (top)
            {
                location = location + normal * ((tq - location).Dot(tn) / normal.Dot(tn));
            }
            CNotch notch;
            Module1.ConstructCNotch(&notch);
            notch.m_type = closed.Round ? 0 : 1;
            Module1.SetPoint(&notch.Location, location.X, location.Y, location.Z);
            Module1.SetUnitVector(&notch.Normal, normal.X, normal.Y, normal.Z);
            Module1.SetUnitVector(&notch.Longitude, along.X, along.Y, along.Z);
            notch.Length = so - sc;
            notch.Width = sides.Width;
            Construct2.Store(this, which, notch);
            return true;
        }
    }

    /// <summary>
    /// Wedge compounded from two plane features (refitted with the technique when they have
    /// points) and, for its width, an intersecting plane. The vertex lies on the planes' common
    /// line, nearest the middle of their points; the vector runs along that line (in the nominal
    /// wedge's sense); the mid vector halves the planes' normals (into the opening of an inner
    /// wedge); the angle is the wedge's opening. The width (WidthTechnique) is taken across the mid
    /// plane at the nominal width location, or between the lines the intersecting plane cuts from
    /// the planes, in the section through the vertex. IsInner follows the planes' normals when they
    /// tell. Compute(Nominal) writes the nominal wedge.
    /// </summary>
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
        internal CWedge ActualWedge;
        internal double ActualWidth;
        internal bool ActualValid;
        internal double NominalWidth;

        /// <summary>GdtCompoundWedgeEvalTech as side plane techniques.</summary>
        private static readonly SideTechnique[] Techniques =
        {
            SideTechnique.LeastSquares, SideTechnique.MinimumSeparation, SideTechnique.HighPoint(0),
            SideTechnique.MinimumSeparationHighPoint, SideTechnique.HighPoint(1), SideTechnique.HighPoint(2),
            SideTechnique.HighPointHalfway, SideTechnique.MinimumSeparationLowPoint
        };

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return Array.IndexOf(Constructions2Kinds.Wedge, id) >= 0;
        }

        /// <summary>The wedge named by which: the computed actual, or the nominal; null when not there.</summary>
        internal unsafe CWedge? Wedge(GDTActualNominal which)
        {
            if (which == GDTActualNominal.GDT_ACTUAL)
            {
                return ActualValid ? ActualWedge : null;
            }
            double[] v = NomCompoundWedge;
            if (v == null || v.Length < 10)
            {
                return null;
            }
            CWedge w;
            Module1.ConstructWedge(&w);
            Module1.SetPoint(&w.Vertex, v[0], v[1], v[2]);
            w.I = v[3];
            w.J = v[4];
            w.K = v[5];
            Module1.SetUnitVector(&w.MidVector, v[6], v[7], v[8]);
            w.Angle = v[9];
            return w;
        }

        /// <summary>The width named by which (the nominal one as the last Compute(Nominal) found it).</summary>
        internal double Width(GDTActualNominal which)
        {
            return which == GDTActualNominal.GDT_ACTUAL ? ActualWidth : NominalWidth;
        }

        internal override bool HasActual
        {
            get { return ActualValid; }
        }

        internal override void ClearActual()
        {
            ActualValid = false;
        }

        /// <summary>The wedge named by which, computed now when it is not there yet.</summary>
        internal override unsafe bool Ensure(GDTActualNominal which, CCommandErrorQueue* errs)
        {
            return Wedge(which).HasValue || Compute(which, errs, null);
        }

        internal override bool GetConstructPoints(GDTActualNominal which, List<Vec3> pts)
        {
            CWedge? w = Wedge(which);
            if (!w.HasValue)
            {
                return false;
            }
            pts.Add(new Vec3(w.Value.Vertex.X, w.Value.Vertex.Y, w.Value.Vertex.Z));
            return true;
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string what = "Compound wedge";
            Sides sides;
            if (!Sides.Compute(what, PlaneFeature1, PlaneFeature2, which, SideTechnique.Of(Techniques, EvalTech), false, ref IsInner, errs, out sides))
            {
                return false;
            }
            Vec3 vertex, along, mid;
            if (!Construct2.PlanePlane(sides.Point1, sides.Air1, sides.Point2, sides.Air2, sides.Point, out vertex, out along)
                || !Construct2.Unit(sides.Air1 + sides.Air2, out mid))
            {
                return Construct2.Fail(errs, what + ": the planes are parallel.");
            }
            double[] nom = NomCompoundWedge;
            if (nom != null && nom.Length >= 6)
            {
                along = Construct2.Toward(along, new Vec3(nom[3], nom[4], nom[5]));
            }
            double angle = Math.PI - Math.Acos(Math.Max(-1.0, Math.Min(1.0, sides.Air1.Dot(sides.Air2))));
            double width;
            if (WidthTechnique == 0)
            {
                double[] at = NomWidthLocation;
                double t1, t2;
                if (at == null || at.Length < 3)
                {
                    return Construct2.Fail(errs, what + ": the nominal width location is not set.");
                }
                Vec3 x = Construct2.OntoPlane(new Vec3(at[0], at[1], at[2]), vertex, sides.Normal);
                if (!Construct2.LinePlaneParameter(x, sides.Normal, sides.Point1, sides.Air1, out t1) || !Construct2.LinePlaneParameter(x, sides.Normal, sides.Point2, sides.Air2, out t2))
                {
                    return Construct2.Fail(errs, what + ": the width cannot be taken across the mid plane.");
                }
                width = Math.Abs(t2 - t1);
            }
            else
            {
                if (!Construct2.Ready(IntersectPlaneFeature, which, errs, what, "intersect plane feature"))
                {
                    return false;
                }
                Vec3 q, m, p1, d1, p2, d2, a1, a2;
                if (!Construct2.Plane(IntersectPlaneFeature, which, out q, out m))
                {
                    return Construct2.Unusable(errs, what, "intersect plane feature");
                }
                if (!Construct2.PlanePlane(sides.Point1, sides.Air1, q, m, vertex, out p1, out d1) || !Construct2.PlanePlane(sides.Point2, sides.Air2, q, m, vertex, out p2, out d2)
                    || !Construct2.LinePlane(p1, d1, vertex, along, out a1) || !Construct2.LinePlane(p2, d2, vertex, along, out a2))
                {
                    return Construct2.Fail(errs, what + ": the intersect plane does not cut the wedge across.");
                }
                width = (a2 - a1).Length;
            }
            CWedge wedge;
            Module1.ConstructWedge(&wedge);
            Module1.SetPoint(&wedge.Vertex, vertex.X, vertex.Y, vertex.Z);
            wedge.I = along.X;
            wedge.J = along.Y;
            wedge.K = along.Z;
            Module1.SetUnitVector(&wedge.MidVector, mid.X, mid.Y, mid.Z);
            wedge.Angle = angle;
            if (which == GDTActualNominal.GDT_ACTUAL)
            {
                ActualWedge = wedge;
                ActualWidth = width;
                ActualValid = true;
            }
            else
            {
                NomCompoundWedge = new[] { vertex.X, vertex.Y, vertex.Z, along.X, along.Y, along.Z, mid.X, mid.Y, mid.Z, angle };
                NominalWidth = width;
            }
            return true;
        }
    }

    /// <summary>
    /// Width (open slot) compounded from two plane features, refitted with the technique when they
    /// have points: origin half way between them, vector across them from the first to the second,
    /// and their distance. IsInner follows the planes' normals when they tell. Compute(Nominal)
    /// writes the nominal open slot.
    /// </summary>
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
        internal COpenSlot ActualSlot;
        internal bool ActualValid;

        /// <summary>GdtCompoundWidthEvalTech as side plane techniques.</summary>
        private static readonly SideTechnique[] Techniques =
        {
            SideTechnique.LeastSquares, SideTechnique.MinimumCircumscribed, SideTechnique.MaximumInscribed,
            SideTechnique.HighPoint(0), SideTechnique.HighPoint(1), SideTechnique.HighPoint(2),
            SideTechnique.HighPointHalfway, SideTechnique.MinimumSeparation, SideTechnique.MinimumSeparationHighPoint,
            SideTechnique.MinimumSeparationLowPoint
        };

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.OpenSlot, id);
        }

        /// <summary>The open slot named by which: the computed actual, or the nominal; null when not there.</summary>
        internal unsafe COpenSlot? Slot(GDTActualNominal which)
        {
            if (which == GDTActualNominal.GDT_ACTUAL)
            {
                return ActualValid ? ActualSlot : null;
            }
            double[] v = NomCompoundWidth;
            if (v == null || v.Length < 7)
            {
                return null;
            }
            return Construct2.OpenSlotRecord(new Vec3(v[0], v[1], v[2]), new Vec3(v[3], v[4], v[5]), v[6]);
        }

        internal override bool HasActual
        {
            get { return ActualValid; }
        }

        internal override void ClearActual()
        {
            ActualValid = false;
        }

        /// <summary>The open slot named by which, computed now when it is not there yet.</summary>
        internal override unsafe bool Ensure(GDTActualNominal which, CCommandErrorQueue* errs)
        {
            return Slot(which).HasValue || Compute(which, errs, null);
        }

        internal override bool GetConstructPoints(GDTActualNominal which, List<Vec3> pts)
        {
            COpenSlot? s = Slot(which);
            if (!s.HasValue)
            {
                return false;
            }
            pts.Add(new Vec3(s.Value.Origin.X, s.Value.Origin.Y, s.Value.Origin.Z));
            return true;
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            Sides sides;
            if (!Sides.Compute("Compound width", PlaneFeature1, PlaneFeature2, which, SideTechnique.Of(Techniques, EvalTech), true, ref IsInner, errs, out sides))
            {
                return false;
            }
            if (which == GDTActualNominal.GDT_ACTUAL)
            {
                ActualSlot = Construct2.OpenSlotRecord(sides.Point, sides.Normal, sides.Width);
                ActualValid = true;
            }
            else
            {
                NomCompoundWidth = new[] { sides.Point.X, sides.Point.Y, sides.Point.Z, sides.Normal.X, sides.Normal.Y, sides.Normal.Z, sides.Width };
            }
            return true;
        }
    }

    // ---- extrude and pattern ----

    /// <summary>
    /// Extrude (pocket): its sub-features, reference, bottom and blends. The first commit gives it
    /// no Compute. Derived geometry: the direction is the reference plane's normal, else the nominal
    /// direction; the point is the centre of the sub-features' points, on the reference plane when
    /// there is one. A blind pocket's bottom plane is read with the reference; the depth dimension
    /// measures the depth (DepthState).
    /// </summary>
    internal class ExtrudeState : SpecifiedFeaturesState
    {
        internal bool IsInner = true;
        internal double[] NomNormal = new double[3];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return Array.IndexOf(Constructions2Kinds.Extrude, id) >= 0;
        }

        protected override unsafe DerivedGeometry Derive(GDTActualNominal which, CCommandErrorQueue* errs)
        {
            const string what = "Extrude";
            DerivedGeometry g = new DerivedGeometry();
            if (!Construct2.SubFeatureLocations(this, which, errs, what, g.Locations))
            {
                return null;
            }
            List<Vec3> pts = new List<Vec3>();
            foreach (AppliedFeatureData sub in SubFeatures)
            {
                sub.Feature.GetConstructPoints(Construct2.Rendition(which, sub.Which), pts);
            }
            g.Point = FittingKernel.Centroid(pts.Count > 0 ? pts : g.Locations);
            bool reference, bottom;
            Vec3 q, m, bq, bm;
            if (!ReferencePlane(which, errs, what, out reference, out q, out m) || !BottomPlane(which, errs, what, out bottom, out bq, out bm))
            {
                return null;
            }
            if (reference)
            {
                g.Direction = m;
                g.Point = Construct2.OntoPlane(g.Point, q, m);
            }
            else if (!Construct2.Unit(new Vec3(NomNormal[0], NomNormal[1], NomNormal[2]), out g.Direction))
            {
                Construct2.Fail(errs, what + ": neither a reference plane nor a nominal direction gives the direction.");
                return null;
            }
            return g;
        }
    }

    /// <summary>
    /// Pattern of features: its sub-features. The first commit gives it no Compute. Derived
    /// geometry: the sub-features' locations and their centre.
    /// </summary>
    internal class PatternState : FeatureState
    {
        internal DerivedGeometry ActualGeometry;
        internal DerivedGeometry NominalGeometry;

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return Array.IndexOf(Constructions2Kinds.Pattern, id) >= 0;
        }

        /// <summary>The derived geometry named by which; null before it has been ensured.</summary>
        internal DerivedGeometry Geometry(GDTActualNominal which)
        {
            return which == GDTActualNominal.GDT_ACTUAL ? ActualGeometry : NominalGeometry;
        }

        internal override unsafe bool Ensure(GDTActualNominal which, CCommandErrorQueue* errs)
        {
            DerivedGeometry g = new DerivedGeometry();
            if (!Construct2.SubFeatureLocations(this, which, errs, "Pattern", g.Locations))
            {
                g = null;
            }
            else
            {
                g.Point = FittingKernel.Centroid(g.Locations);
            }
            if (which == GDTActualNominal.GDT_ACTUAL)
            {
                ActualGeometry = g;
            }
            else
            {
                NominalGeometry = g;
            }
            return g != null;
        }

        /// <summary>The sub-features' locations, once they can be read.</summary>
        internal override unsafe bool GetConstructPoints(GDTActualNominal which, List<Vec3> pts)
        {
            if (!Ensure(which, null))
            {
                return false;
            }
            pts.AddRange(Geometry(which).Locations);
            return true;
        }
    }

    // ======================================================================================
    // Computation helpers
    // ======================================================================================

    /// <summary>
    /// Reading the inputs of a construction, the geometry the constructions share, and storing the
    /// result. A construction computing its nominal reads the nominal of every input; computing its
    /// actual, it reads an applied input in the rendition the caller applied it in, and any other
    /// input in the actual.
    /// </summary>
    internal static unsafe class Construct2
    {
        internal const double Tiny = 1e-9;

        internal static bool Fail(CCommandErrorQueue* errs, string text)
        {
            Module1.AddError(errs, text);
            return false;
        }

        internal static bool Unusable(CCommandErrorQueue* errs, string what, string role)
        {
            return Fail(errs, what + ": the " + role + " is not of a usable kind.");
        }

        /// <summary>The rendition an applied input is read in.</summary>
        internal static GDTActualNominal Rendition(GDTActualNominal which, GDTActualNominal applied)
        {
            return which == GDTActualNominal.GDT_NOMINAL ? GDTActualNominal.GDT_NOMINAL : applied;
        }

        /// <summary>
        /// Makes an input's geometry available (FeatureState.Ensure); false with a message when the
        /// input is missing (or released) or its geometry is not there.
        /// </summary>
        internal static bool Ready(FeatureState f, GDTActualNominal w, CCommandErrorQueue* errs, string what, string role)
        {
            if (f == null || f.Self == IntPtr.Zero)
            {
                return Fail(errs, what + ": the " + role + " is missing.");
            }
            if (!f.Ensure(w, errs))
            {
                return Fail(errs, what + ": the " + role + " has no " + (w == GDTActualNominal.GDT_ACTUAL ? "actual" : "nominal") + " geometry.");
            }
            return true;
        }

        // ---- vectors ----

        internal static Vec3 Point(CPoint* p)
        {
            return new Vec3(p->X, p->Y, p->Z);
        }

        internal static Vec3 Vector(CUnitVector* v)
        {
            return new Vec3(v->I, v->J, v->K);
        }

        /// <summary>v made unit length; false for a zero vector.</summary>
        internal static bool Unit(Vec3 v, out Vec3 u)
        {
            double l = v.Length;
            u = l > Tiny ? v * (1.0 / l) : new Vec3();
            return l > Tiny;
        }

        /// <summary>v less its part along the unit vector n.</summary>
        internal static Vec3 Reject(Vec3 v, Vec3 n)
        {
            return v - n * v.Dot(n);
        }

        /// <summary>v, turned round when it points away from reference.</summary>
        internal static Vec3 Toward(Vec3 v, Vec3 reference)
        {
            return v.Dot(reference) < 0 ? -v : v;
        }

        /// <summary>d, turned to the direction of the nominal line when that is valid.</summary>
        internal static Vec3 TowardNominal(Vec3 d, CLine* nominal)
        {
            return Module1.LineIsValid(nominal) ? Toward(d, Vector(&nominal->Direction)) : d;
        }

        internal static Vec3 OntoPlane(Vec3 p, Vec3 q, Vec3 n)
        {
            return p - n * (p - q).Dot(n);
        }

        internal static Vec3 OntoLine(Vec3 p, Vec3 q, Vec3 d)
        {
            return q + d * (p - q).Dot(d);
        }

        // ---- the inputs' geometry (false when the feature is not of the kind or has none) ----

        private static T* Geometry<T>(FeatureState f, GDTActualNominal w) where T : unmanaged
        {
            SimpleFeatureState<T> s = f as SimpleFeatureState<T>;
            return s == null ? null : s.Geometry(w);
        }

        internal static bool Plane(FeatureState f, GDTActualNominal w, out Vec3 p, out Vec3 n)
        {
            CPlane* g = Geometry<CPlane>(f, w);
            p = g == null ? new Vec3() : Point(&g->Point);
            return Unit(g == null ? new Vec3() : Vector(&g->Normal), out n);
        }

        /// <summary>A line, or the axis of a cylinder or cone.</summary>
        internal static bool Line(FeatureState f, GDTActualNominal w, out Vec3 p, out Vec3 d)
        {
            double r;
            CLine* g = Geometry<CLine>(f, w);
            if (g != null)
            {
                p = Point(&g->Start);
                return Unit(Vector(&g->Direction), out d);
            }
            return Cylinder(f, w, out p, out d, out r) || Cone(f, w, out p, out d, out r);
        }

        internal static bool Circle(FeatureState f, GDTActualNominal w, out Vec3 c, out Vec3 n, out double r)
        {
            CCircle* g = Geometry<CCircle>(f, w);
            c = g == null ? new Vec3() : Point(&g->Centre);
            r = g == null ? 0 : g->Radius;
            return Unit(g == null ? new Vec3() : Vector(&g->Normal), out n) && r > Tiny;
        }

        internal static bool Cylinder(FeatureState f, GDTActualNominal w, out Vec3 p, out Vec3 a, out double r)
        {
            CCylinder* g = Geometry<CCylinder>(f, w);
            p = g == null ? new Vec3() : Point(&g->Point);
            r = g == null ? 0 : g->Radius;
            return Unit(g == null ? new Vec3() : Vector(&g->Axis), out a) && r > Tiny;
        }

        /// <summary>A cone: its vertex, axis and half angle.</summary>
        internal static bool Cone(FeatureState f, GDTActualNominal w, out Vec3 vertex, out Vec3 a, out double halfAngle)
        {
            CCone* g = Geometry<CCone>(f, w);
            vertex = g == null ? new Vec3() : new Vec3(g->mX, g->mY, g->mZ);
            halfAngle = g == null ? 0 : g->mFullAngle / 2;
            return Unit(g == null ? new Vec3() : new Vec3(g->mVector.mi, g->mVector.mj, g->mVector.mz), out a) && g->IsValid();
        }

        internal static bool Sphere(FeatureState f, GDTActualNominal w, out Vec3 c, out double r)
        {
            CSphere* g = Geometry<CSphere>(f, w);
            c = g == null ? new Vec3() : Point(&g->m_location);
            r = g == null ? 0 : g->R;
            return r > Tiny;
        }

        internal static bool Torus(FeatureState f, GDTActualNominal w, out Vec3 c, out Vec3 a, out double major, out double minor)
        {
            CTorus* g = Geometry<CTorus>(f, w);
            c = g == null ? new Vec3() : Point(&g->m_location);
            major = g == null ? 0 : g->MajorR;
            minor = g == null ? 0 : g->MinorR;
            return Unit(g == null ? new Vec3() : Vector(&g->m_direction), out a) && major > Tiny && minor > Tiny;
        }

        internal static bool Ellipse(FeatureState f, GDTActualNominal w, out CEllipse e)
        {
            CEllipse* g = Geometry<CEllipse>(f, w);
            e = g == null ? new CEllipse() : *g;
            return g != null && g->IsValid();
        }

        internal static bool ClosedSlot(FeatureState f, GDTActualNominal w, out CClosedSlot s)
        {
            CClosedSlot* g = Geometry<CClosedSlot>(f, w);
            s = g == null ? new CClosedSlot() : *g;
            return g != null && g->is_valid();
        }

        /// <summary>A circle, or a cylinder as the circle of its section through its axis point.</summary>
        internal static bool CircleLike(FeatureState f, GDTActualNominal w, out Vec3 c, out Vec3 n, out double r)
        {
            return Circle(f, w, out c, out n, out r) || Cylinder(f, w, out c, out n, out r);
        }

        /// <summary>The axis of a line, cylinder or cone, or the normal through a circle's centre.</summary>
        internal static bool Axis(FeatureState f, GDTActualNominal w, out Vec3 p, out Vec3 d)
        {
            double r;
            return Line(f, w, out p, out d) || Circle(f, w, out p, out d, out r);
        }

        private static bool Located<T>(FeatureState f, GDTActualNominal w, ref Vec3 p) where T : unmanaged
        {
            SimpleFeatureState<T> s = f as SimpleFeatureState<T>;
            T* g = s == null ? null : s.Geometry(w);
            if (g != null)
            {
                p = s.Location(g);
            }
            return g != null;
        }

        /// <summary>
        /// The location of a feature: a point, the centre (origin, start) of any other simple shape,
        /// else the centre of the points the feature offers a construction.
        /// </summary>
        internal static bool Location(FeatureState f, GDTActualNominal w, out Vec3 p)
        {
            p = new Vec3();
            if (Located<CPoint>(f, w, ref p) || Located<CCircle>(f, w, ref p) || Located<CSphere>(f, w, ref p)
                || Located<CEllipse>(f, w, ref p) || Located<CClosedSlot>(f, w, ref p) || Located<CHexagon>(f, w, ref p)
                || Located<CNotch>(f, w, ref p) || Located<CTorus>(f, w, ref p) || Located<CCylinder>(f, w, ref p)
                || Located<CCone>(f, w, ref p) || Located<CLine>(f, w, ref p) || Located<CPlane>(f, w, ref p))
            {
                return true;
            }
            List<Vec3> pts = new List<Vec3>();
            if (f == null || !f.GetConstructPoints(w, pts) || pts.Count == 0)
            {
                return false;
            }
            p = FittingKernel.Centroid(pts);
            return true;
        }

        // ---- result records ----

        internal static CPoint PointRecord(Vec3 p)
        {
            CPoint r;
            Module1.ConstructCPoint(&r);
            Module1.SetPoint(&r, p.X, p.Y, p.Z);
            return r;
        }

        internal static CLine LineRecord(Vec3 p, Vec3 d)
        {
            CLine r;
            Module1.ConstructLine(&r);
            Module1.SetPoint(&r.Start, p.X, p.Y, p.Z);
            Module1.SetUnitVector(&r.Direction, d.X, d.Y, d.Z);
            return r;
        }

        internal static CPlane PlaneRecord(Vec3 p, Vec3 n)
        {
            CPlane r;
            Module1.ConstructCPlane(&r);
            Module1.SetPoint(&r.Point, p.X, p.Y, p.Z);
            Module1.SetUnitVector(&r.Normal, n.X, n.Y, n.Z);
            return r;
        }

        internal static CCircle CircleRecord(Vec3 c, Vec3 n, double radius)
        {
            CCircle r;
            Module1.ConstructCCircle(&r);
            Module1.SetPoint(&r.Centre, c.X, c.Y, c.Z);
            Module1.SetUnitVector(&r.Normal, n.X, n.Y, n.Z);
            r.Radius = radius;
            return r;
        }

        internal static COpenSlot OpenSlotRecord(Vec3 origin, Vec3 vector, double width)
        {
            COpenSlot r = new COpenSlot();
            Module1.SetPoint(&r.Origin, origin.X, origin.Y, origin.Z);
            Module1.SetUnitVector(&r.Vector, vector.X, vector.Y, vector.Z);
            r.m_width = width;
            return r;
        }

        /// <summary>Stores the computed record: the actual, or the nominal when which says so.</summary>
        internal static void Store<T>(SimpleFeatureState<T> s, GDTActualNominal which, T record) where T : unmanaged
        {
            s.Store(which, &record);
        }

        // ---- shared geometry ----

        /// <summary>The parameter t where the line p + t d meets the plane (q, n); false when parallel.</summary>
        internal static bool LinePlaneParameter(Vec3 p, Vec3 d, Vec3 q, Vec3 n, out double t)
        {
            double den = d.Dot(n);
            t = Math.Abs(den) > Tiny ? (q - p).Dot(n) / den : 0;
            return Math.Abs(den) > Tiny;
        }

        internal static bool LinePlane(Vec3 p, Vec3 d, Vec3 q, Vec3 n, out Vec3 x)
        {
            double t;
            bool ok = LinePlaneParameter(p, d, q, n, out t);
            x = p + d * t;
            return ok;
        }

        /// <summary>
        /// The common line of two planes: direction n1 x n2, through the point of the line nearest
        /// near; false when the planes are parallel.
        /// </summary>
        internal static bool PlanePlane(Vec3 p1, Vec3 n1, Vec3 p2, Vec3 n2, Vec3 near, out Vec3 p, out Vec3 d)
        {
            p = new Vec3();
            if (!Unit(n1.Cross(n2), out d))
            {
                return false;
            }
            // near + a n1 + b n2 on both planes: the point of the line nearest near.
            double h1 = (p1 - near).Dot(n1), h2 = (p2 - near).Dot(n2), c = n1.Dot(n2), det = 1 - c * c;
            double a = (h1 - c * h2) / det, b = (h2 - c * h1) / det;
            p = near + n1 * a + n2 * b;
            return true;
        }

        /// <summary>The closest points of two lines; false when they are parallel.</summary>
        internal static bool ClosestPoints(Vec3 p1, Vec3 d1, Vec3 p2, Vec3 d2, out Vec3 a, out Vec3 b)
        {
            Vec3 w = p1 - p2;
            double bb = d1.Dot(d2), d = d1.Dot(w), e = d2.Dot(w), den = 1 - bb * bb;
            if (den < Tiny)
            {
                a = p1;
                b = p2;
                return false;
            }
            double s = (bb * e - d) / den, t = (e - bb * d) / den;
            a = p1 + d1 * s;
            b = p2 + d2 * t;
            return true;
        }

        /// <summary>The real roots of a t^2 + b t + c, ascending; a double root counts once.</summary>
        internal static void Quadratic(double a, double b, double c, List<double> ts)
        {
            double scale = Math.Max(Math.Max(Math.Abs(a), Math.Abs(b)), Math.Abs(c));
            if (scale == 0)
            {
                return;
            }
            if (Math.Abs(a) <= Tiny * scale)
            {
                if (Math.Abs(b) > Tiny * scale)
                {
                    ts.Add(-c / b);
                }
                return;
            }
            double disc = b * b - 4 * a * c, tol = Tiny * Math.Max(b * b, Math.Abs(4 * a * c));
            if (disc < -tol)
            {
                return;
            }
            if (disc <= tol)
            {
                ts.Add(-b / (2 * a));
                return;
            }
            double r = Math.Sqrt(disc);
            ts.Add(Math.Min((-b - r) / (2 * a), (-b + r) / (2 * a)));
            ts.Add(Math.Max((-b - r) / (2 * a), (-b + r) / (2 * a)));
        }

        /// <summary>
        /// Where the line, taken into the plane of the circle, crosses the circle, in the line's
        /// direction.
        /// </summary>
        internal static void LineCircle(Vec3 p, Vec3 d, Vec3 c, Vec3 n, double r, List<Vec3> hits)
        {
            Vec3 q = OntoPlane(p, c, n), dir;
            if (!Unit(Reject(d, n), out dir))
            {
                return;
            }
            List<double> ts = new List<double>();
            Vec3 f = q - c;
            Quadratic(1, 2 * f.Dot(dir), f.Dot(f) - r * r, ts);
            foreach (double t in ts)
            {
                hits.Add(q + dir * t);
            }
        }

        /// <summary>
        /// Where two circles cross, the second taken into the plane (c1, n): the point to the left of
        /// the way from c1 to c2 (seen against n) first.
        /// </summary>
        internal static void CircleCircle(Vec3 c1, double r1, Vec3 c2, double r2, Vec3 n, List<Vec3> hits)
        {
            Vec3 u;
            Vec3 c = OntoPlane(c2, c1, n);
            double dist = (c - c1).Length, tol = Tiny * Math.Max(1.0, r1 + r2);
            if (!Unit(c - c1, out u) || dist > r1 + r2 + tol || dist < Math.Abs(r1 - r2) - tol)
            {
                return;
            }
            double a = (r1 * r1 - r2 * r2 + dist * dist) / (2 * dist), h2 = r1 * r1 - a * a;
            Vec3 foot = c1 + u * a, v = n.Cross(u);
            if (h2 <= tol * tol)
            {
                hits.Add(foot);
                return;
            }
            double h = Math.Sqrt(h2);
            hits.Add(foot + v * h);
            hits.Add(foot - v * h);
        }

        /// <summary>
        /// The parameters t where the line p + t d meets a surface feature: a plane, the plane of a
        /// circle or ellipse, a cylinder, cone or sphere, or a feature given by points (the least
        /// squares plane of the eight points nearest the line). False when the feature is none of
        /// these.
        /// </summary>
        internal static bool LineSurface(FeatureState f, GDTActualNominal w, Vec3 p, Vec3 d, List<double> ts)
        {
            Vec3 q, n;
            double r, t;
            CEllipse e;
            bool flat = Plane(f, w, out q, out n) || Circle(f, w, out q, out n, out r);
            if (!flat && Ellipse(f, w, out e))
            {
                q = new Vec3(e.m_dX, e.m_dY, e.m_dZ);
                flat = Unit(new Vec3(e.m_dI, e.m_dJ, e.m_dK), out n);
            }
            if (flat)
            {
                if (LinePlaneParameter(p, d, q, n, out t))
                {
                    ts.Add(t);
                }
                return true;
            }
            if (Cylinder(f, w, out q, out n, out r))
            {
                Vec3 f0 = Reject(p - q, n), d0 = Reject(d, n);
                Quadratic(d0.Dot(d0), 2 * f0.Dot(d0), f0.Dot(f0) - r * r, ts);
                return true;
            }
            if (Sphere(f, w, out q, out r))
            {
                Quadratic(d.Dot(d), 2 * (p - q).Dot(d), (p - q).Dot(p - q) - r * r, ts);
                return true;
            }
            if (Cone(f, w, out q, out n, out r))
            {
                double c2 = Math.Cos(r) * Math.Cos(r), da = d.Dot(n);
                Vec3 f0 = p - q;
                double fa = f0.Dot(n);
                Quadratic(da * da - c2 * d.Dot(d), 2 * (da * fa - c2 * f0.Dot(d)), fa * fa - c2 * f0.Dot(f0), ts);
                return true;
            }
            List<Vec3> pts = new List<Vec3>();
            if (f is SimplePointState || f is SimpleLineState || !f.GetConstructPoints(w, pts) || pts.Count < 3)
            {
                return false;
            }
            double[] dist = FittingKernel.LineDistances(pts, p, d);
            List<Vec3> near = Enumerable.Range(0, pts.Count).OrderBy(i => dist[i]).Take(8).Select(i => pts[i]).ToList();
            if (FittingKernel.FitPlane(near, out q, out n) && LinePlaneParameter(p, d, q, n, out t))
            {
                ts.Add(t);
            }
            return true;
        }

        /// <summary>
        /// A line through the points: least squares, or the minimum separation line (the smallest
        /// largest distance of the points), which starts from the least squares line and is searched
        /// until the tolerance (see FitStops). The line's point is the foot of the points' centre.
        /// </summary>
        internal static bool FitLine(List<Vec3> pts, bool minimumSeparation, double tolerance, out Vec3 o, out Vec3 d)
        {
            if (!FittingKernel.FitLine(pts, out o, out d))
            {
                return false;
            }
            if (minimumSeparation && pts.Count > 2)
            {
                Vec3 o0 = o, d0 = d, u = d.AnyPerpendicular(), v = d.Cross(u);
                double step = Math.Max(1e-6, FittingKernel.LineDistances(pts, o, d).Max() * 1e-2);
                double[] best = FittingKernel.Minimize(q => FittingKernel.LineDistances(pts, o0 + u * q[2] + v * q[3], (d0 + u * q[0] + v * q[1]).Normalized()).Max(), new double[4], step, tolerance);
                o = o0 + u * best[2] + v * best[3];
                d = (d0 + u * best[0] + v * best[1]).Normalized();
            }
            o = OntoLine(FittingKernel.Centroid(pts), o, d);
            return true;
        }

        /// <summary>
        /// Of the candidate lines, the one nearest the nominal line (distance of the nominal start
        /// from the line plus the sine of the angle between them); the first without a nominal line.
        /// </summary>
        internal static int NearestLine(List<Vec3> starts, List<Vec3> dirs, CLine* nominal)
        {
            if (!Module1.LineIsValid(nominal))
            {
                return 0;
            }
            Vec3 ns = Point(&nominal->Start), nd = Vector(&nominal->Direction).Normalized();
            int best = 0;
            double bestScore = double.MaxValue;
            for (int i = 0; i < starts.Count; i++)
            {
                double score = (ns - starts[i]).Cross(dirs[i]).Length + nd.Cross(dirs[i]).Length;
                if (score < bestScore)
                {
                    bestScore = score;
                    best = i;
                }
            }
            return best;
        }

        /// <summary>The line and point inputs of the parallel and perpendicular constructions.</summary>
        internal static bool LineAndPoint(string what, FeatureState lineFeature, GDTActualNominal lineWhich, FeatureState pointFeature, GDTActualNominal pointWhich,
            GDTActualNominal which, CCommandErrorQueue* errs, out Vec3 p, out Vec3 d, out Vec3 point)
        {
            p = d = point = new Vec3();
            GDTActualNominal w1 = Rendition(which, lineWhich), w2 = Rendition(which, pointWhich);
            if (!Ready(lineFeature, w1, errs, what, "line feature") || !Ready(pointFeature, w2, errs, what, "point feature"))
            {
                return false;
            }
            if (!Line(lineFeature, w1, out p, out d))
            {
                return Unusable(errs, what, "line feature");
            }
            return Location(pointFeature, w2, out point) || Unusable(errs, what, "point feature");
        }

        /// <summary>
        /// A circle or arc projected onto a plane: the centre projected, the normal the plane's (on
        /// the circle's side), the radius kept.
        /// </summary>
        internal static bool ProjectCircle(SimpleCircleState self, string what, FeatureState feature, GDTActualNominal featureWhich,
            FeatureState planeFeature, GDTActualNominal planeWhich, GDTActualNominal which, CCommandErrorQueue* errs)
        {
            GDTActualNominal w1 = Rendition(which, featureWhich), w2 = Rendition(which, planeWhich);
            if (!Ready(feature, w1, errs, what, "circle feature") || !Ready(planeFeature, w2, errs, what, "projection plane feature"))
            {
                return false;
            }
            Vec3 c, n, q, m;
            double r;
            if (!Circle(feature, w1, out c, out n, out r))
            {
                return Unusable(errs, what, "circle feature");
            }
            if (!Plane(planeFeature, w2, out q, out m))
            {
                return Unusable(errs, what, "projection plane feature");
            }
            Store(self, which, CircleRecord(OntoPlane(c, q, m), Toward(m, n), r));
            return true;
        }

        /// <summary>
        /// The locations of an offset construction's sub-features (at least min of them), each less
        /// its offset (offsetOf its nominal location).
        /// </summary>
        internal static bool OffsetLocations(FeatureState self, GDTActualNominal which, CCommandErrorQueue* errs, string what, int min, List<Vec3> pts, Func<Vec3, Vec3> offsetOf)
        {
            if (self.SubFeatures.Count < min)
            {
                return Fail(errs, what + ": needs at least " + min + " sub-features.");
            }
            foreach (AppliedFeatureData sub in self.SubFeatures)
            {
                GDTActualNominal w = Rendition(which, sub.Which);
                Vec3 at, nominal;
                if (!Ready(sub.Feature, w, errs, what, "sub-feature"))
                {
                    return false;
                }
                if (!Location(sub.Feature, w, out at) || !Location(sub.Feature, GDTActualNominal.GDT_NOMINAL, out nominal))
                {
                    return Unusable(errs, what, "sub-feature");
                }
                pts.Add(at - offsetOf(nominal));
            }
            return true;
        }

        /// <summary>The locations of a feature's sub-features (at least one).</summary>
        internal static bool SubFeatureLocations(FeatureState self, GDTActualNominal which, CCommandErrorQueue* errs, string what, List<Vec3> locations)
        {
            if (self.SubFeatures.Count == 0)
            {
                return Fail(errs, what + ": has no sub-features.");
            }
            foreach (AppliedFeatureData sub in self.SubFeatures)
            {
                GDTActualNominal w = Rendition(which, sub.Which);
                Vec3 at;
                if (!Ready(sub.Feature, w, errs, what, "sub-feature"))
                {
                    return false;
                }
                if (!Location(sub.Feature, w, out at))
                {
                    return Unusable(errs, what, "sub-feature");
                }
                locations.Add(at);
            }
            return true;
        }
    }

    /// <summary>
    /// The geometry a compound hole, extrude or pattern offers its users, derived from its features
    /// (see those states).
    /// </summary>
    internal sealed class DerivedGeometry
    {
        internal Vec3 Point;
        internal Vec3 Direction;
        internal double Diameter;
        internal readonly List<Vec3> Locations = new List<Vec3>();
    }

    /// <summary>
    /// The end of a slot or notch: round (a circle, arc or cylinder: centre P, axis N, radius R) or
    /// square (a plane: point P, normal N, R 0).
    /// </summary>
    internal struct SlotEnd
    {
        internal bool Round;
        internal Vec3 P;
        internal Vec3 N;
        internal double R;

        internal static bool Of(FeatureState f, GDTActualNominal w, out SlotEnd end)
        {
            end = new SlotEnd();
            end.Round = Construct2.CircleLike(f, w, out end.P, out end.N, out end.R);
            if (end.Round)
            {
                return true;
            }
            end.R = 0;
            return Construct2.Plane(f, w, out end.P, out end.N);
        }

        /// <summary>
        /// The end's station on the line origin + s axis: the centre's for a round end, where the
        /// line meets the plane for a square end; false when the line runs along the plane.
        /// </summary>
        internal bool Station(Vec3 origin, Vec3 axis, out double s)
        {
            if (Round)
            {
                s = (P - origin).Dot(axis);
                return true;
            }
            return Construct2.LinePlaneParameter(origin, axis, P, N, out s);
        }
    }

    /// <summary>How a side plane of a compound feature is placed on its points.</summary>
    internal struct SideTechnique
    {
        internal enum Kinds
        {
            LeastSquares,
            HighPoint,
            MinimumCircumscribed,
            MaximumInscribed,
            MinimumSeparation,
            MinimumSeparationHighPoint,
            MinimumSeparationLowPoint
        }

        internal Kinds Kind;

        /// <summary>High point: the points beyond the mean by this many standard deviations.</summary>
        internal double Deviations;

        /// <summary>High point: the points beyond half way from the mean to the highest point.</summary>
        internal bool Halfway;

        internal static SideTechnique LeastSquares { get { return new SideTechnique { Kind = Kinds.LeastSquares }; } }
        internal static SideTechnique MinimumCircumscribed { get { return new SideTechnique { Kind = Kinds.MinimumCircumscribed }; } }
        internal static SideTechnique MaximumInscribed { get { return new SideTechnique { Kind = Kinds.MaximumInscribed }; } }
        internal static SideTechnique MinimumSeparation { get { return new SideTechnique { Kind = Kinds.MinimumSeparation }; } }
        internal static SideTechnique MinimumSeparationHighPoint { get { return new SideTechnique { Kind = Kinds.MinimumSeparationHighPoint }; } }
        internal static SideTechnique MinimumSeparationLowPoint { get { return new SideTechnique { Kind = Kinds.MinimumSeparationLowPoint }; } }
        internal static SideTechnique HighPointHalfway { get { return new SideTechnique { Kind = Kinds.HighPoint, Halfway = true }; } }

        internal static SideTechnique HighPoint(double deviations)
        {
            return new SideTechnique { Kind = Kinds.HighPoint, Deviations = deviations };
        }

        /// <summary>The technique of a persisted technique number; least squares for an unknown one.</summary>
        internal static SideTechnique Of(SideTechnique[] table, int index)
        {
            return index >= 0 && index < table.Length ? table[index] : LeastSquares;
        }
    }

    /// <summary>
    /// The two side planes of a compound feature (width, slot, notch, wedge). Each side's normal is
    /// turned towards the air: towards the other side for an inner feature, away from it for an
    /// outer one. IsInner is taken from the planes' normals when both point towards the other side
    /// (inner) or both away (outer), and kept otherwise. A side with points is refitted with the
    /// technique (least squares keeps the plane as it is): minimum separation is the middle of the
    /// minimum zone, its high and low point variants the zone's air and material boundaries;
    /// maximum inscribed and minimum circumscribed put the plane on the extreme point towards the
    /// inside or outside of the feature; high point refits the points beyond the threshold towards
    /// the air.
    /// </summary>
    internal struct Sides
    {
        internal Vec3 Point1;
        internal Vec3 Air1;
        internal Vec3 Point2;
        internal Vec3 Air2;

        /// <summary>The mid plane: half way between the sides' points, normal from side 1 to side 2.</summary>
        internal Vec3 Point;
        internal Vec3 Normal;

        /// <summary>The distance of the sides along Normal.</summary>
        internal double Width;

        internal static unsafe bool Compute(string what, FeatureState f1, FeatureState f2, GDTActualNominal which, SideTechnique technique, bool parallel,
            ref bool isInner, CCommandErrorQueue* errs, out Sides s)
        {
            s = new Sides();
            if (!Construct2.Ready(f1, which, errs, what, "first plane feature") || !Construct2.Ready(f2, which, errs, what, "second plane feature"))
            {
                return false;
            }
            Vec3 p1, n1, p2, n2;
            if (!Construct2.Plane(f1, which, out p1, out n1))
            {
                return Construct2.Unusable(errs, what, "first plane feature");
            }
            if (!Construct2.Plane(f2, which, out p2, out n2))
            {
                return Construct2.Unusable(errs, what, "second plane feature");
            }
            double a = n1.Dot(p2 - p1), b = n2.Dot(p1 - p2);
            if (Math.Abs(a) <= Construct2.Tiny || Math.Abs(b) <= Construct2.Tiny)
            {
                return Construct2.Fail(errs, what + ": the plane features lie in one plane.");
            }
            if (a > 0 && b > 0)
            {
                isInner = true;
            }
            else if (a < 0 && b < 0)
            {
                isInner = false;
            }
            Vec3 toward1 = a > 0 ? n1 : -n1, toward2 = b > 0 ? n2 : -n2;
            Side(f1, which, technique, isInner, isInner ? toward1 : -toward1, p1, out s.Point1, out s.Air1);
            Side(f2, which, technique, isInner, isInner ? toward2 : -toward2, p2, out s.Point2, out s.Air2);
            s.Point = (s.Point1 + s.Point2) * 0.5;
            if (!Construct2.Unit(isInner ? s.Air1 - s.Air2 : s.Air2 - s.Air1, out s.Normal))
            {
                return Construct2.Fail(errs, what + ": the plane features face the same way.");
            }
            s.Width = (s.Point2 - s.Point1).Dot(s.Normal);
            if (parallel && s.Width <= Construct2.Tiny)
            {
                return Construct2.Fail(errs, what + ": the plane features do not enclose a width.");
            }
            return true;
        }

        private static void Side(FeatureState f, GDTActualNominal which, SideTechnique technique, bool isInner, Vec3 air, Vec3 point, out Vec3 o, out Vec3 n)
        {
            o = point;
            n = air;
            List<Vec3> pts = f.GetCompPointPositions(which);
            Vec3 o0, n0;
            if (technique.Kind == SideTechnique.Kinds.LeastSquares || pts.Count < 3)
            {
                return;
            }
            if (technique.Kind == SideTechnique.Kinds.HighPoint)
            {
                if (!FittingKernel.FitPlane(pts, out o0, out n0))
                {
                    return;
                }
                n0 = Construct2.Toward(n0, air);
                double[] e = FittingKernel.PlaneDistances(pts, o0, n0);
                double mean = e.Average(), sd = Math.Sqrt(e.Average(x => (x - mean) * (x - mean)));
                double threshold = technique.Halfway ? (mean + e.Max()) / 2 : mean + technique.Deviations * sd;
                List<Vec3> high = Enumerable.Range(0, pts.Count).Where(i => e[i] >= threshold - Construct2.Tiny).Select(i => pts[i]).ToList();
                Vec3 o1, n1;
                if (high.Count >= 3 && FittingKernel.FitPlane(high, out o1, out n1))
                {
                    o0 = o1;
                    n0 = Construct2.Toward(n1, air);
                }
                o = o0;
                n = n0;
                return;
            }
            if (!FittingKernel.FitPlane(pts, FitTechnique.MinimumZone, out o0, out n0))
            {
                return;
            }
            n0 = Construct2.Toward(n0, air);
            double[] d = FittingKernel.PlaneDistances(pts, o0, n0);
            double offset;
            switch (technique.Kind)
            {
                case SideTechnique.Kinds.MinimumSeparationHighPoint:
                    offset = d.Max();
                    break;
                case SideTechnique.Kinds.MinimumSeparationLowPoint:
                    offset = d.Min();
                    break;
                case SideTechnique.Kinds.MaximumInscribed:
                    offset = isInner ? d.Max() : d.Min();
                    break;
                case SideTechnique.Kinds.MinimumCircumscribed:
                    offset = isInner ? d.Min() : d.Max();
                    break;
                default:
                    offset = (d.Max() + d.Min()) / 2;
                    break;
            }
            o = o0 + n0 * offset;
            n = n0;
        }
    }

    /// <summary>
    /// A point, line or circle in the plane of a tangent circle construction; a point is a circle of
    /// radius 0 that the tangent circle passes through.
    /// </summary>
    internal struct Curve2
    {
        internal bool IsCircle;
        internal bool IsPoint;

        /// <summary>The centre, the point, or a point of the line.</summary>
        internal Vec3 P;

        /// <summary>The line's direction, or the circle's normal.</summary>
        internal Vec3 D;
        internal double R;

        /// <summary>A line or circle feature, or (asPoint, or a point feature) the feature's location.</summary>
        internal static bool Of(FeatureState f, GDTActualNominal w, bool asPoint, out Curve2 c)
        {
            c = new Curve2();
            if (!asPoint)
            {
                if (f is SimpleLineState && Construct2.Line(f, w, out c.P, out c.D))
                {
                    return true;
                }
                if (Construct2.Circle(f, w, out c.P, out c.D, out c.R))
                {
                    c.IsCircle = true;
                    return true;
                }
                if (!(f is SimplePointState))
                {
                    return false;
                }
            }
            c.IsCircle = c.IsPoint = true;
            return Construct2.Location(f, w, out c.P);
        }

        /// <summary>
        /// The plane of the construction: the circle's, else the one holding the lines (or the line
        /// and the point), else the nominal circle's.
        /// </summary>
        internal static bool CommonPlane(Curve2 a, Curve2 b, Vec3 nominalNormal, out Vec3 n)
        {
            if (a.IsCircle && !a.IsPoint)
            {
                return Construct2.Unit(a.D, out n);
            }
            if (b.IsCircle && !b.IsPoint)
            {
                return Construct2.Unit(b.D, out n);
            }
            Vec3 normal = new Vec3();
            if (!a.IsCircle && !b.IsCircle)
            {
                normal = a.D.Cross(b.D).Length > Construct2.Tiny ? a.D.Cross(b.D) : a.D.Cross(b.P - a.P);
            }
            else if (!a.IsCircle)
            {
                normal = a.D.Cross(b.P - a.P);
            }
            else if (!b.IsCircle)
            {
                normal = b.D.Cross(a.P - b.P);
            }
            return Construct2.Unit(normal, out n) || Construct2.Unit(nominalNormal, out n);
        }

        /// <summary>
        /// Where the centres of the circles of radius r that touch (or pass through) this curve lie,
        /// in the plane (origin, n): two lines beside a line, the circles R + r and |R - r| about a
        /// circle, the circle r about a point.
        /// </summary>
        internal List<Curve2> Offsets(double r, Vec3 origin, Vec3 n)
        {
            List<Curve2> loci = new List<Curve2>();
            Vec3 p = Construct2.OntoPlane(P, origin, n), d;
            if (!IsCircle)
            {
                if (Construct2.Unit(Construct2.Reject(D, n), out d))
                {
                    Vec3 side = n.Cross(d);
                    loci.Add(new Curve2 { P = p + side * r, D = d });
                    loci.Add(new Curve2 { P = p - side * r, D = d });
                }
                return loci;
            }
            loci.Add(new Curve2 { IsCircle = true, P = p, D = n, R = R + r });
            if (!IsPoint && Math.Abs(R - r) > Construct2.Tiny)
            {
                loci.Add(new Curve2 { IsCircle = true, P = p, D = n, R = Math.Abs(R - r) });
            }
            return loci;
        }

        /// <summary>Where two loci in the plane with normal n cross.</summary>
        internal static void Intersect(Curve2 a, Curve2 b, Vec3 n, List<Vec3> hits)
        {
            if (!a.IsCircle && !b.IsCircle)
            {
                double den = a.D.Cross(b.D).Dot(n);
                if (Math.Abs(den) > Construct2.Tiny)
                {
                    hits.Add(a.P + a.D * ((b.P - a.P).Cross(b.D).Dot(n) / den));
                }
            }
            else if (!a.IsCircle)
            {
                Construct2.LineCircle(a.P, a.D, b.P, n, b.R, hits);
            }
            else if (!b.IsCircle)
            {
                Construct2.LineCircle(b.P, b.D, a.P, n, a.R, hits);
            }
            else
            {
                Construct2.CircleCircle(a.P, a.R, b.P, b.R, n, hits);
            }
        }
    }
}
