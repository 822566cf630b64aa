// C# replacement of the native core (namespace GDTAnalysis): constructed features I. The best fit
// line, plane, circle, arc, ellipse, cylinder, cone, sphere, torus and closed slot; the centroid
// circle and point; the mid line and plane; the extreme, corner, vertex and curve points; the cone
// circle and cone sphere gages; the gage distance line; the maximum inscribed sphere; and the
// reference point, line and plane.
//
// Each native type is a block whose first field is the handle of its state (see Memory.cs). The
// construct functions attach the state, the compute functions call the state's Compute, and the
// inputs (sub-features, features, planes, cones) and options of a construction are kept in its
// state; an input is kept as the state of the input feature together with the rendition (actual or
// nominal) it is taken in.
//
// Compute(which) builds the geometry from the inputs with the fitting kernel (Kernel.cs) and stores it
// as the actual (SetActual) or the nominal; see Construction1 for the shared rules. The mid point and
// the minimum sphere, whose states live in MeasuredFeatures.cs, compute here too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using GDTAnalysis;

internal partial class Module1
{
    /// <summary>
    /// The Compute of the feature state behind p (the constructions of this file and of
    /// Constructions2.cs); false for a null or released block.
    /// </summary>
    internal static unsafe bool ComputeConstruction(void* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p == null ? IntPtr.Zero : *(IntPtr*)p, which, errs, cfg);
    }

    /// <summary>
    /// The Compute of the feature state behind a handle field; false for a released block.
    /// </summary>
    internal static unsafe bool ComputeConstruction(IntPtr handle, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        FeatureState state = GetState<FeatureState>(handle);
        return state != null && state.Compute(which, errs, cfg);
    }

    // ---- best fit arc and circle ----

    internal static unsafe CGDTBestfitArc* ConstructBestfitArc(CGDTBestfitArc* p)
    {
        return AttachState(p, new BestfitArcState());
    }

    internal static unsafe bool ComputeBestfitCircle(IGDTBestfitCircle* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    // ---- best fit cone ----

    internal static unsafe CGDTBestfitCone* ConstructBestfitCone(CGDTBestfitCone* p)
    {
        return AttachState(p, new BestfitConeState());
    }

    internal static unsafe bool ComputeBestfitCone(IGDTBestfitCone* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    internal static unsafe bool BestfitConeIsAxisExtrapolated(IGDTBestfitCone* p)
    {
        BestfitConeState state = GetState<BestfitConeState>(p);
        return state == null || state.IsAxisExtrapolated;
    }

    internal static unsafe void BestfitConeSetIsAxisExtrapolated(IGDTBestfitCone* p, bool value)
    {
        BestfitConeState state = GetState<BestfitConeState>(p);
        if (state != null)
        {
            state.IsAxisExtrapolated = value;
        }
    }

    // ---- best fit cylinder ----

    internal static unsafe CGDTBestfitCylinder* ConstructBestfitCylinder(CGDTBestfitCylinder* p)
    {
        return AttachState(p, new BestfitCylinderState());
    }

    internal static unsafe bool ComputeBestfitCylinder(IGDTBestfitCylinder* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    internal static unsafe bool BestfitCylinderIsAxisExtrapolated(IGDTBestfitCylinder* p)
    {
        BestfitCylinderState state = GetState<BestfitCylinderState>(p);
        return state == null || state.IsAxisExtrapolated;
    }

    internal static unsafe void BestfitCylinderSetIsAxisExtrapolated(IGDTBestfitCylinder* p, bool value)
    {
        BestfitCylinderState state = GetState<BestfitCylinderState>(p);
        if (state != null)
        {
            state.IsAxisExtrapolated = value;
        }
    }

    // ---- best fit line ----

    internal static unsafe CGDTBestfitLine* CGDTBestfitLine_Construct(CGDTBestfitLine* p)
    {
        return AttachState(p, new BestfitLineState());
    }

    internal static unsafe bool CGDTBestfitLine_Compute(IGDTBestfitLine* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    internal static unsafe bool CGDTBestfitLine_get_IsAxisExtrapolated(IGDTBestfitLine* p)
    {
        BestfitLineState state = GetState<BestfitLineState>(p);
        return state == null || state.IsAxisExtrapolated;
    }

    internal static unsafe void CGDTBestfitLine_set_IsAxisExtrapolated(IGDTBestfitLine* p, bool value)
    {
        BestfitLineState state = GetState<BestfitLineState>(p);
        if (state != null)
        {
            state.IsAxisExtrapolated = value;
        }
    }

    // ---- best fit plane ----

    internal static unsafe CGDTBestfitPlane* CGDTBestfitPlane_Construct(CGDTBestfitPlane* p)
    {
        return AttachState(p, new BestfitPlaneState());
    }

    internal static unsafe bool CGDTBestfitPlane_Compute(IGDTBestfitPlane* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    // ---- best fit torus ----

    internal static unsafe CGDTBestfitTorus* ConstructBestfitTorus(CGDTBestfitTorus* p)
    {
        return AttachState(p, new BestfitTorusState());
    }

    internal static unsafe bool ComputeBestfitTorus(IGDTBestfitTorus* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    // ---- best fit closed slot ----

    internal static unsafe CGDTBestfitClosedSlot* ConstructBestfitClosedSlot(CGDTBestfitClosedSlot* p)
    {
        return AttachState(p, new BestfitClosedSlotState());
    }

    // ---- centroid circle ----

    internal static unsafe CGDTCentroidCircle* ConstructCentroidCircle(CGDTCentroidCircle* p)
    {
        return AttachState(p, new CentroidCircleState());
    }

    internal static unsafe bool ComputeCentroidCircle(IGDTCentroidCircle* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    // ---- centroid point ----

    internal static unsafe CGDTCentroidPoint* ConstructCentroidPoint(CGDTCentroidPoint* p)
    {
        return AttachState(p, new CentroidPointState());
    }

    internal static unsafe bool ComputeCentroidPoint(IGDTCentroidPoint* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    // ---- mid line ----

    internal static unsafe CGDTMidLine* CGDTMidLine_Constructor(CGDTMidLine* p)
    {
        return AttachState(p, new MidLineState());
    }

    internal static unsafe bool IGDTMidLine_Compute(IGDTMidLine* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    internal static unsafe bool IGDTMidLine_get_MaximumAngle(IGDTMidLine* p)
    {
        MidLineState state = GetState<MidLineState>(p);
        return state == null || state.MaximumAngle;
    }

    internal static unsafe void IGDTMidLine_set_MaximumAngle(IGDTMidLine* p, bool value)
    {
        MidLineState state = GetState<MidLineState>(p);
        if (state != null)
        {
            state.MaximumAngle = value;
        }
    }

    // ---- extreme point ----

    internal static unsafe CGDTExtremePoint* ConstructExtremePoint(CGDTExtremePoint* p)
    {
        return AttachState(p, new ExtremePointState());
    }

    // ---- corner point ----

    internal static unsafe CGDTCornerPoint* ConstructCornerPoint(CGDTCornerPoint* p)
    {
        return AttachState(p, new CornerPointState());
    }

    internal static unsafe bool ComputeCornerPoint(IGDTCornerPoint* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    // ---- curve point ----

    internal static unsafe CGDTCurvePoint* ConstructCurvePoint(CGDTCurvePoint* p)
    {
        return AttachState(p, new CurvePointState());
    }

    internal static unsafe bool ComputeCurvePoint(IGDTCurvePoint* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    // ---- cone circle and cone sphere ----

    internal static unsafe CGDTConeCircle* ConstructConeCircle(CGDTConeCircle* p)
    {
        return AttachState(p, new ConeCircleState());
    }

    internal static unsafe CGDTConeSphere* ConstructConeSphere(CGDTConeSphere* p)
    {
        return AttachState(p, new ConeSphereState());
    }

    // ---- gage distance line ----

    internal static unsafe CGDTGageDistanceLine* ConstructGageDistanceLine(CGDTGageDistanceLine* p)
    {
        return AttachState(p, new GageDistanceLineState());
    }

    internal static unsafe bool ComputeGageDistanceLine(IGDTGageDistanceLine* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction(p, which, errs, cfg);
    }

    internal static unsafe bool GageDistanceLineLastLocation(IGDTGageDistanceLine* p)
    {
        GageDistanceLineState state = GetState<GageDistanceLineState>(p);
        return state == null || state.LastLocation;
    }

    internal static unsafe void GageDistanceLineSetLastLocation(IGDTGageDistanceLine* p, bool value)
    {
        GageDistanceLineState state = GetState<GageDistanceLineState>(p);
        if (state != null)
        {
            state.LastLocation = value;
        }
    }

    // ---- reference point, line and plane (no Compute: the nominal is the actual) ----

    internal static unsafe CGDTReferencePlane* ConstructReferencePlane(CGDTReferencePlane* p)
    {
        return AttachState(p, new ReferencePlaneState());
    }

    internal static unsafe CGDTReferencePoint* ConstructReferencePoint(CGDTReferencePoint* p)
    {
        return AttachState(p, new ReferencePointState());
    }

    internal static unsafe CGDTReferenceLine* ConstructReferenceLine(CGDTReferenceLine* p)
    {
        return AttachState(p, new ReferenceLineState());
    }
}

namespace GDTAnalysis
{
    // ======================================================================================
    // Native types: one struct per type, the first field the handle of the state.
    // ======================================================================================

    public unsafe partial struct IGDTBestfitCircle
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTBestfitCircle
    {
        public IntPtr m_state;

        private BestfitCircleState State { get { return Module1.GetState<BestfitCircleState>(m_state); } }

        public static CGDTBestfitCircle* Construct(CGDTBestfitCircle* p)
        {
            return Module1.AttachState(p, new BestfitCircleState());
        }

        public int DesiredComputationTechnique
        {
            get { return State.EvalTech; }
            set { State.EvalTech = value; }
        }

        public int RequiredSolvedAs
        {
            get { return State.RequiredSolvedAs; }
            set { State.RequiredSolvedAs = value; }
        }
    }

    public unsafe partial struct CGDTBestfitArc
    {
        public IntPtr m_state;

        private BestfitArcState State { get { return Module1.GetState<BestfitArcState>(m_state); } }

        public int DesiredComputationTechnique
        {
            get { return State.EvalTech; }
            set { State.EvalTech = value; }
        }

        public int RequiredSolvedAs
        {
            get { return State.RequiredSolvedAs; }
            set { State.RequiredSolvedAs = value; }
        }
    }

    public unsafe partial struct IGDTBestfitCone
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTBestfitCone
    {
        public IntPtr m_state;

        private BestfitConeState State { get { return Module1.GetState<BestfitConeState>(m_state); } }

        public int DesiredComputationTechnique
        {
            get { return State.EvalTech; }
            set { State.EvalTech = value; }
        }

        public int RequiredSolvedAs
        {
            get { return State.RequiredSolvedAs; }
            set { State.RequiredSolvedAs = value; }
        }

        /// <summary>The nominal top (x, y, z, i, j, k).</summary>
        public double[] NomTop
        {
            get { return State.NomTop; }
            set { State.NomTop = value; }
        }

        /// <summary>The nominal bottom (x, y, z, i, j, k).</summary>
        public double[] NomBottom
        {
            get { return State.NomBottom; }
            set { State.NomBottom = value; }
        }
    }

    public unsafe partial struct IGDTBestfitCylinder
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTBestfitCylinder
    {
        public IntPtr m_state;

        private BestfitCylinderState State { get { return Module1.GetState<BestfitCylinderState>(m_state); } }

        public int DesiredComputationTechnique
        {
            get { return State.EvalTech; }
            set { State.EvalTech = value; }
        }

        public int RequiredSolvedAs
        {
            get { return State.RequiredSolvedAs; }
            set { State.RequiredSolvedAs = value; }
        }

        /// <summary>The nominal top (x, y, z, i, j, k).</summary>
        public double[] NomTop
        {
            get { return State.NomTop; }
            set { State.NomTop = value; }
        }

        /// <summary>The nominal bottom (x, y, z, i, j, k).</summary>
        public double[] NomBottom
        {
            get { return State.NomBottom; }
            set { State.NomBottom = value; }
        }
    }

    public unsafe partial struct IGDTBestfitLine
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTBestfitLine
    {
        public IntPtr m_state;

        private BestfitLineState State { get { return Module1.GetState<BestfitLineState>(m_state); } }

        public int DesiredComputationTechnique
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

        /// <summary>The nominal origin (x, y, z): the start of the nominal line.</summary>
        public double[] NomOrigin
        {
            get { CPoint* p = &State.Nominal->Start; return new double[] { p->X, p->Y, p->Z }; }
            set { Module1.SetPoint(&State.Nominal->Start, value[0], value[1], value[2]); }
        }

        /// <summary>The nominal direction (i, j, k) of the nominal line.</summary>
        public double[] NomNormal
        {
            get { CUnitVector* v = &State.Nominal->Direction; return new double[] { v->I, v->J, v->K }; }
            set { Module1.SetUnitVector(&State.Nominal->Direction, value[0], value[1], value[2]); }
        }

        /// <summary>The nominal top (x, y, z, i, j, k).</summary>
        public double[] NomTop
        {
            get { return State.NomTop; }
            set { State.NomTop = value; }
        }

        /// <summary>The nominal bottom (x, y, z, i, j, k).</summary>
        public double[] NomBottom
        {
            get { return State.NomBottom; }
            set { State.NomBottom = value; }
        }
    }

    public unsafe partial struct IGDTBestfitPlane
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTBestfitPlane
    {
        public IntPtr m_state;

        private BestfitPlaneState State { get { return Module1.GetState<BestfitPlaneState>(m_state); } }

        public int DesiredComputationTechnique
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

        /// <summary>The nominal origin (x, y, z): the point of the nominal plane.</summary>
        public double[] NomOrigin
        {
            get { CPoint* p = &State.Nominal->Point; return new double[] { p->X, p->Y, p->Z }; }
            set { Module1.SetPoint(&State.Nominal->Point, value[0], value[1], value[2]); }
        }

        /// <summary>The nominal longitude (i, j, k).</summary>
        public double[] NomLongitude
        {
            get { return State.NomLongitude; }
            set { State.NomLongitude = value; }
        }
    }

    public unsafe partial struct IGDTBestfitSphere
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTBestfitSphere
    {
        public IntPtr m_state;

        private BestfitSphereState State { get { return Module1.GetState<BestfitSphereState>(m_state); } }

        public static CGDTBestfitSphere* Construct(CGDTBestfitSphere* p)
        {
            return Module1.AttachState(p, new BestfitSphereState());
        }

        public static bool Compute(IGDTBestfitSphere* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Module1.ComputeConstruction(p, which, errs, cfg);
        }

        public int DesiredComputationTechnique
        {
            get { return State.EvalTech; }
            set { State.EvalTech = value; }
        }

        public int RequiredSolvedAs
        {
            get { return State.RequiredSolvedAs; }
            set { State.RequiredSolvedAs = value; }
        }
    }

    public unsafe partial struct IGDTBestfitTorus
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTBestfitTorus
    {
        public IntPtr m_state;

        private BestfitTorusState State { get { return Module1.GetState<BestfitTorusState>(m_state); } }

        public int DesiredComputationTechnique
        {
            get { return State.EvalTech; }
            set { State.EvalTech = value; }
        }

        public int RequiredSolvedAs
        {
            get { return State.RequiredSolvedAs; }
            set { State.RequiredSolvedAs = value; }
        }
    }

    public unsafe partial struct IGDTBestfitEllipse
    {
        public IntPtr m_state;

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
        }
    }

    public unsafe partial struct CGDTBestfitEllipse
    {
        public IntPtr m_state;

        private BestfitEllipseState State { get { return Module1.GetState<BestfitEllipseState>(m_state); } }

        /// <summary>
        /// Constructs the best fit ellipse in the block p.
        /// </summary>
        public static CGDTBestfitEllipse* GetInstance(CGDTBestfitEllipse* p)
        {
            return Module1.AttachState(p, new BestfitEllipseState());
        }

        public int DesiredComputationTechnique
        {
            get { return State.EvalTech; }
            set { State.EvalTech = value; }
        }

        public int RequiredSolvedAs
        {
            get { return State.RequiredSolvedAs; }
            set { State.RequiredSolvedAs = value; }
        }
    }

    public unsafe partial struct IGDTBestfitClosedSlot
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTBestfitClosedSlot
    {
        public IntPtr m_state;

        private BestfitClosedSlotState State { get { return Module1.GetState<BestfitClosedSlotState>(m_state); } }

        public bool compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
        }

        public int DesiredComputationTechnique
        {
            get { return State.EvalTech; }
            set { State.EvalTech = value; }
        }

        public int RequiredSolvedAs
        {
            get { return State.RequiredSolvedAs; }
            set { State.RequiredSolvedAs = value; }
        }
    }

    public unsafe partial struct IGDTCentroidCircle
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCentroidCircle
    {
        public IntPtr m_state;

        public void SetCentroidFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            CentroidCircleState state = Module1.GetState<CentroidCircleState>(m_state);
            state.CentroidFeature = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
        }
    }

    public unsafe partial struct IGDTCentroidPoint
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCentroidPoint
    {
        public IntPtr m_state;

        public void SetPointFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            CentroidPointState state = Module1.GetState<CentroidPointState>(m_state);
            state.PointFeature = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
        }
    }

    public unsafe partial struct IGDTMidLine
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTMidLine
    {
        public IntPtr m_state;

        private MidLineState State { get { return Module1.GetState<MidLineState>(m_state); } }

        public void SetFeature1(IGDTFeature* feature, GDTActualNominal which)
        {
            MidLineState state = Module1.GetState<MidLineState>(m_state);
            state.Feature1 = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
        }

        public void SetFeature2(IGDTFeature* feature, GDTActualNominal which)
        {
            MidLineState state = Module1.GetState<MidLineState>(m_state);
            state.Feature2 = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        /// <summary>The nominal origin (x, y, z): the start of the nominal line.</summary>
        public double[] NomOrigin
        {
            get { CPoint* p = &State.Nominal->Start; return new double[] { p->X, p->Y, p->Z }; }
            set { Module1.SetPoint(&State.Nominal->Start, value[0], value[1], value[2]); }
        }

        /// <summary>The nominal direction (i, j, k) of the nominal line.</summary>
        public double[] NomNormal
        {
            get { CUnitVector* v = &State.Nominal->Direction; return new double[] { v->I, v->J, v->K }; }
            set { Module1.SetUnitVector(&State.Nominal->Direction, value[0], value[1], value[2]); }
        }
    }

    public unsafe partial struct CGDTMidPlane
    {
        public IntPtr m_state;

        private MidPlaneState State { get { return Module1.GetState<MidPlaneState>(m_state); } }

        public static CGDTMidPlane* Construct(CGDTMidPlane* p)
        {
            return Module1.AttachState(p, new MidPlaneState());
        }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
        }

        public bool MaximumAngle()
        {
            return State.MaximumAngle;
        }

        public void SetMaximumAngle(bool value)
        {
            State.MaximumAngle = value;
        }

        public void SetFeature1(IGDTFeature* feature, GDTActualNominal which)
        {
            MidPlaneState state = State;
            state.Feature1 = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
        }

        public void SetFeature2(IGDTFeature* feature, GDTActualNominal which)
        {
            MidPlaneState state = State;
            state.Feature2 = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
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

        /// <summary>The nominal origin (x, y, z): the point of the nominal plane.</summary>
        public double[] NomOrigin
        {
            get { CPoint* p = &State.Nominal->Point; return new double[] { p->X, p->Y, p->Z }; }
            set { Module1.SetPoint(&State.Nominal->Point, value[0], value[1], value[2]); }
        }

        /// <summary>The nominal longitude (i, j, k).</summary>
        public double[] NomLongitude
        {
            get { return State.NomLongitude; }
            set { State.NomLongitude = value; }
        }
    }

    public unsafe partial struct CGDTExtremePoint
    {
        public IntPtr m_state;

        private ExtremePointState State { get { return Module1.GetState<ExtremePointState>(m_state); } }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
        }

        public void SetFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            ExtremePointState state = State;
            state.Feature = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
        }

        /// <summary>The direction the extreme is sought in (GdtExtremeDirection).</summary>
        public int Direction
        {
            get { return State.Direction; }
            set { State.Direction = value; }
        }

        /// <summary>Minimum or maximum (GdtExtremeType).</summary>
        public int ExtremeType
        {
            get { return State.ExtremeType; }
            set { State.ExtremeType = value; }
        }

        /// <summary>
        /// Keeps a copy of the unit vector record (null clears it).
        /// </summary>
        public void SetDirectionVector(CGeometry* vector)
        {
            State.DirectionVector = Constructions1Records.Copy(vector, Constructions1Records.UnitVectorSize);
        }

        /// <summary>
        /// Copies the kept unit vector record into vector; false when none is kept.
        /// </summary>
        public bool GetDirectionVector(CGeometry* vector)
        {
            return Constructions1Records.CopyTo(State.DirectionVector, vector);
        }

        public bool HasDirectionVector
        {
            get { return State.DirectionVector != null; }
        }

        /// <summary>
        /// Keeps a copy of the transform record (null clears it).
        /// </summary>
        public void SetNominalTransform(CGeometry* transform)
        {
            State.NominalTransform = Constructions1Records.Copy(transform, Constructions1Records.TransformSize);
        }

        /// <summary>
        /// Copies the kept transform record into transform; false when none is kept.
        /// </summary>
        public bool GetNominalTransform(CGeometry* transform)
        {
            return Constructions1Records.CopyTo(State.NominalTransform, transform);
        }

        public bool HasNominalTransform
        {
            get { return State.NominalTransform != null; }
        }
    }

    public unsafe partial struct IGDTCornerPoint
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCornerPoint
    {
        public IntPtr m_state;

        public void SetPlaneFeature(int index, IGDTFeature* feature, GDTActualNominal which)
        {
            CornerPointState state = Module1.GetState<CornerPointState>(m_state);
            state.PlaneFeatures[index - 1] = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
        }
    }

    public unsafe partial struct CGDTVertexPoint
    {
        public IntPtr m_state;

        /// <summary>
        /// operator new of the vertex point as the managed code uses it: the block of the given size,
        /// with the vertex point constructed in it.
        /// </summary>
        public static CGDTVertexPoint* @new(uint size)
        {
            CGDTVertexPoint* p = (CGDTVertexPoint*)Module1.@new(size);
            bool constructed = false;
            try
            {
                if (p != null)
                {
                    Module1.AttachState(p, new VertexPointState());
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(p, size);
                }
            }
            return p;
        }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
        }

        public void SetConeFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            VertexPointState state = Module1.GetState<VertexPointState>(m_state);
            state.ConeFeature = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
        }
    }

    public unsafe partial struct IGDTCurvePoint
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCurvePoint
    {
        public IntPtr m_state;

        public void SetPointFeature1(IGDTFeature* feature, GDTActualNominal which)
        {
            CurvePointState state = Module1.GetState<CurvePointState>(m_state);
            state.PointFeature1 = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
        }

        public void SetPointFeature2(IGDTFeature* feature, GDTActualNominal which)
        {
            CurvePointState state = Module1.GetState<CurvePointState>(m_state);
            state.PointFeature2 = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
        }
    }

    public unsafe partial struct CGDTConeCircle
    {
        public IntPtr m_state;

        private ConeCircleState State { get { return Module1.GetState<ConeCircleState>(m_state); } }

        public uint AddRef()
        {
            return (uint)(++State.RefCount);
        }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
        }

        /// <summary>The cone the circle is gaged on (its actual or nominal, as computed).</summary>
        public void SetConeFeature(IGDTFeature* cone)
        {
            State.ConeFeature = Module1.GetState<FeatureState>(cone);
        }

        /// <summary>How the circle is found (GdtConeCircleType).</summary>
        public int Type
        {
            get { return State.Type; }
            set { State.Type = value; }
        }

        public double Diameter
        {
            get { return State.Diameter; }
            set { State.Diameter = value; }
        }

        public double Distance
        {
            get { return State.Distance; }
            set { State.Distance = value; }
        }
    }

    public unsafe partial struct CGDTConeSphere
    {
        public IntPtr m_state;

        private ConeSphereState State { get { return Module1.GetState<ConeSphereState>(m_state); } }

        public uint AddRef()
        {
            return (uint)(++State.RefCount);
        }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
        }

        /// <summary>The cone the gage ball sits in (its actual or nominal, as computed).</summary>
        public void SetConeFeature(IGDTFeature* cone)
        {
            State.ConeFeature = Module1.GetState<FeatureState>(cone);
        }

        public double Diameter
        {
            get { return State.Diameter; }
            set { State.Diameter = value; }
        }
    }

    public unsafe partial struct IGDTGageDistanceLine
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTGageDistanceLine
    {
        public IntPtr m_state;

        private GageDistanceLineState State { get { return Module1.GetState<GageDistanceLineState>(m_state); } }

        public void SetFeature1(IGDTFeature* feature, GDTActualNominal which)
        {
            GageDistanceLineState state = Module1.GetState<GageDistanceLineState>(m_state);
            state.Feature1 = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
        }

        public void SetFeature2(IGDTFeature* feature, GDTActualNominal which)
        {
            GageDistanceLineState state = Module1.GetState<GageDistanceLineState>(m_state);
            state.Feature2 = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
        }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        /// <summary>The nominal origin (x, y, z): the start of the nominal line.</summary>
        public double[] NomOrigin
        {
            get { CPoint* p = &State.Nominal->Start; return new double[] { p->X, p->Y, p->Z }; }
            set { Module1.SetPoint(&State.Nominal->Start, value[0], value[1], value[2]); }
        }

        /// <summary>The nominal direction (i, j, k) of the nominal line.</summary>
        public double[] NomNormal
        {
            get { CUnitVector* v = &State.Nominal->Direction; return new double[] { v->I, v->J, v->K }; }
            set { Module1.SetUnitVector(&State.Nominal->Direction, value[0], value[1], value[2]); }
        }
    }

    public unsafe partial struct CGDTMaximumSphere
    {
        public IntPtr m_state;

        private MaximumSphereState State { get { return Module1.GetState<MaximumSphereState>(m_state); } }

        public static CGDTMaximumSphere* Construct(CGDTMaximumSphere* p)
        {
            return Module1.AttachState(p, new MaximumSphereState());
        }

        public bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Module1.ComputeConstruction(m_state, which, errs, cfg);
        }

        public void SetFeature1(IGDTFeature* feature, GDTActualNominal which)
        {
            MaximumSphereState state = State;
            state.Feature1 = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
        }

        public void SetFeature2(IGDTFeature* feature, GDTActualNominal which)
        {
            MaximumSphereState state = State;
            state.Feature2 = new AppliedFeatureData { Feature = Module1.GetState<FeatureState>(feature), Which = which };
        }
    }

    public unsafe partial struct CGDTReferencePlane
    {
        public IntPtr m_state;

        private ReferencePlaneState State { get { return Module1.GetState<ReferencePlaneState>(m_state); } }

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

        /// <summary>The nominal origin (x, y, z): the point of the nominal plane.</summary>
        public double[] NomOrigin
        {
            get { CPoint* p = &State.Nominal->Point; return new double[] { p->X, p->Y, p->Z }; }
            set { Module1.SetPoint(&State.Nominal->Point, value[0], value[1], value[2]); }
        }

        /// <summary>The nominal longitude (i, j, k).</summary>
        public double[] NomLongitude
        {
            get { return State.NomLongitude; }
            set { State.NomLongitude = value; }
        }
    }

    public unsafe partial struct CGDTReferencePoint
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTReferenceLine
    {
        public IntPtr m_state;

        private ReferenceLineState State { get { return Module1.GetState<ReferenceLineState>(m_state); } }

        public double NomLength
        {
            get { return State.NomLength; }
            set { State.NomLength = value; }
        }

        /// <summary>The nominal origin (x, y, z): the start of the nominal line.</summary>
        public double[] NomOrigin
        {
            get { CPoint* p = &State.Nominal->Start; return new double[] { p->X, p->Y, p->Z }; }
            set { Module1.SetPoint(&State.Nominal->Start, value[0], value[1], value[2]); }
        }
    }

    // ======================================================================================
    // Support
    // ======================================================================================

    /// <summary>
    /// Copies of geometry records kept by a construction (a geometry record holds its numbers inside
    /// its block, so a byte copy is a copy of the value).
    /// </summary>
    internal static class Constructions1Records
    {
        internal const int UnitVectorSize = 40;
        internal const int TransformSize = 104;

        internal static unsafe byte[] Copy(CGeometry* record, int size)
        {
            if (record == null)
            {
                return null;
            }
            byte[] copy = new byte[size];
            Marshal.Copy((IntPtr)record, copy, 0, size);
            return copy;
        }

        internal static unsafe bool CopyTo(byte[] copy, CGeometry* record)
        {
            if (copy == null || record == null)
            {
                return false;
            }
            Marshal.Copy(copy, 0, (IntPtr)record, copy.Length);
            return true;
        }
    }

    /// <summary>
    /// What the constructions of this file share: reading their inputs and storing their results (on
    /// top of Construct2 in Constructions2.cs, which reads the inputs' geometry and builds the records).
    ///
    /// When the actual is computed, each input is taken in the rendition its applied feature names
    /// (actual or nominal); when the nominal is computed, every input is taken in its nominal. An input
    /// is made available with FeatureState.Ensure first (a measured input fits there). The result of
    /// Compute(Actual) is stored with SetActual, the result of Compute(Nominal) in the nominal record.
    /// A missing or unusable input makes Compute return false with a message on the queue.
    /// </summary>
    internal static unsafe class Construction1
    {
        internal const double Tiny = 1e-12;

        /// <summary>
        /// Checks that an applied input is set (and not released) and makes its geometry available in
        /// the rendition it is taken in (Construct2.Rendition).
        /// </summary>
        internal static bool Input(string construction, string role, AppliedFeatureData a, GDTActualNominal which, CCommandErrorQueue* errs, out GDTActualNominal w)
        {
            w = Construct2.Rendition(which, a.Which);
            return Construct2.Ready(a.Feature, w, errs, construction, role);
        }

        /// <summary>
        /// The construction points of all sub-features of a best fit, after checking the required
        /// solution (none, or the shape of the best fit).
        /// </summary>
        internal static bool SubFeaturePoints(FeatureState s, string construction, int requiredSolvedAs, int ownSolvedAs, GDTActualNominal which, CCommandErrorQueue* errs, out List<Vec3> pts)
        {
            pts = new List<Vec3>();
            if (requiredSolvedAs != 0 && requiredSolvedAs != ownSolvedAs)
            {
                return Construct2.Fail(errs, construction + ": the sub-features cannot be solved as the required geometry.");
            }
            if (s.SubFeatures.Count == 0)
            {
                return Construct2.Fail(errs, construction + ": no sub-features are set.");
            }
            for (int i = 0; i < s.SubFeatures.Count; i++)
            {
                GDTActualNominal w;
                string role = "sub-feature " + (i + 1);
                if (!Input(construction, role, s.SubFeatures[i], which, errs, out w))
                {
                    return false;
                }
                if (!s.SubFeatures[i].Feature.GetConstructPoints(w, pts))
                {
                    return Construct2.Fail(errs, construction + ": the " + role + " offers no points.");
                }
            }
            return true;
        }

        /// <summary>The construction points of a feature.</summary>
        internal static List<Vec3> ConstructPoints(FeatureState f, GDTActualNominal w)
        {
            List<Vec3> pts = new List<Vec3>();
            f.GetConstructPoints(w, pts);
            return pts;
        }

        /// <summary>The points of a feature: its compensated points, else its construction points.</summary>
        internal static List<Vec3> FeaturePoints(FeatureState f, GDTActualNominal w)
        {
            List<Vec3> pts = f.GetCompPointPositions(w);
            if (pts.Count == 0)
            {
                f.GetConstructPoints(w, pts);
            }
            return pts;
        }

        /// <summary>The location of a feature: the centroid of its construction points.</summary>
        internal static bool Location(FeatureState f, GDTActualNominal w, out Vec3 p)
        {
            List<Vec3> pts = ConstructPoints(f, w);
            p = FittingKernel.Centroid(pts);
            return pts.Count > 0;
        }

        /// <summary>
        /// The direction a feature has of its own, in the rendition w: the normal of a plane, circle
        /// (or arc), ellipse, closed slot, hexagon or notch, the axis of a cylinder, cone or torus.
        /// False (d zero) for the shapes without one (point, line, sphere...) or without the geometry.
        /// </summary>
        internal static bool OwnDirection(FeatureState f, GDTActualNominal w, out Vec3 d)
        {
            Vec3 p;
            double r, minor;
            CEllipse e;
            CClosedSlot slot;
            if (Construct2.Plane(f, w, out p, out d) || Construct2.Circle(f, w, out p, out d, out r) || Construct2.Cylinder(f, w, out p, out d, out r)
                || Construct2.Cone(f, w, out p, out d, out r) || Construct2.Torus(f, w, out p, out d, out r, out minor))
            {
                return true;
            }
            SimpleHexagonState hexagon = f as SimpleHexagonState;
            SimpleNotchState notch = f as SimpleNotchState;
            Vec3 own = Construct2.Ellipse(f, w, out e) ? new Vec3(e.m_dI, e.m_dJ, e.m_dK)
                : Construct2.ClosedSlot(f, w, out slot) ? new Vec3(slot.vector.i, slot.vector.j, slot.vector.k)
                : hexagon != null && hexagon.Geometry(w) != null ? Construct2.Vector(&hexagon.Geometry(w)->Normal)
                : notch != null && notch.Geometry(w) != null ? Construct2.Vector(&notch.Geometry(w)->Normal)
                : new Vec3();
            return Construct2.Unit(own, out d);
        }

        /// <summary>A 4-member technique (least squares, minimum circumscribed, maximum inscribed, minimum separation).</summary>
        internal static FitTechnique? Technique4(int evalTech)
        {
            switch (evalTech)
            {
                case 0: return FitTechnique.LeastSquares;
                case 1: return FitTechnique.MinimumCircumscribed;
                case 2: return FitTechnique.MaximumInscribed;
                case 3: return FitTechnique.MinimumZone;
                default: return null;
            }
        }

        /// <summary>A 2-member technique (least squares, minimum separation).</summary>
        internal static FitTechnique? Technique2(int evalTech)
        {
            return evalTech == 0 ? FitTechnique.LeastSquares : evalTech == 1 ? FitTechnique.MinimumZone : null;
        }

        internal static bool UnknownTechnique(CCommandErrorQueue* errs, string construction, int evalTech)
        {
            return Construct2.Fail(errs, construction + ": the computation technique " + evalTech + " is not known.");
        }

        /// <summary>The points of two features together (each its compensated, else construction points).</summary>
        internal static bool TwoFeaturePoints(string construction, AppliedFeatureData f1, AppliedFeatureData f2, GDTActualNominal which, CCommandErrorQueue* errs, out List<Vec3> pts)
        {
            pts = new List<Vec3>();
            GDTActualNominal w1, w2;
            if (!Input(construction, "first feature", f1, which, errs, out w1) || !Input(construction, "second feature", f2, which, errs, out w2))
            {
                return false;
            }
            pts.AddRange(FeaturePoints(f1.Feature, w1));
            pts.AddRange(FeaturePoints(f2.Feature, w2));
            return true;
        }

        // -- the constructions whose states live in MeasuredFeatures.cs

        /// <summary>Mid point: midway between the locations of the two point features.</summary>
        internal static bool ComputeMidPoint(MidPointState s, GDTActualNominal which, CCommandErrorQueue* errs)
        {
            const string name = "Mid point";
            AppliedFeatureData f1 = new AppliedFeatureData { Feature = s.PointFeature1, Which = s.PointFeature1Which };
            AppliedFeatureData f2 = new AppliedFeatureData { Feature = s.PointFeature2, Which = s.PointFeature2Which };
            GDTActualNominal w1, w2;
            Vec3 p1, p2;
            if (!Input(name, "first point feature", f1, which, errs, out w1) || !Input(name, "second point feature", f2, which, errs, out w2))
            {
                return false;
            }
            if (!Location(f1.Feature, w1, out p1) || !Location(f2.Feature, w2, out p2))
            {
                return Construct2.Fail(errs, name + ": the point features offer no points.");
            }
            SetPoint(s, which, (p1 + p2) * 0.5);
            return true;
        }

        /// <summary>Minimum sphere: the smallest sphere holding the points of both features.</summary>
        internal static bool ComputeMinimumSphere(MinimumSphereState s, GDTActualNominal which, CCommandErrorQueue* errs)
        {
            const string name = "Minimum sphere";
            List<Vec3> pts;
            if (!TwoFeaturePoints(name, new AppliedFeatureData { Feature = s.Feature1, Which = s.Feature1Which },
                new AppliedFeatureData { Feature = s.Feature2, Which = s.Feature2Which }, which, errs, out pts))
            {
                return false;
            }
            Vec3 centre;
            double radius;
            if (!MinimumSphere(pts, out centre, out radius))
            {
                return Construct2.Fail(errs, name + ": the points of the two features do not define a sphere.");
            }
            SetSphere(s, which, centre, radius);
            return true;
        }

        // -- reading geometry records

        /// <summary>
        /// Reads nominal top and bottom planes (x, y, z, i, j, k); a zero normal means not set.
        /// The axis is extrapolated when a set plane meets the axis beyond the span of the points
        /// along it.
        /// </summary>
        internal static bool IsExtrapolated(IList<Vec3> pts, Vec3 origin, Vec3 direction, double[] top, double[] bottom)
        {
            double tmin = double.MaxValue, tmax = double.MinValue;
            foreach (Vec3 p in pts)
            {
                double t = (p - origin).Dot(direction);
                tmin = Math.Min(tmin, t);
                tmax = Math.Max(tmax, t);
            }
            double span = Math.Max(tmax - tmin, 1.0);
            foreach (double[] plane in new[] { top, bottom })
            {
                if (plane == null || plane.Length < 6)
                {
                    continue;
                }
                Vec3 n = new Vec3(plane[3], plane[4], plane[5]);
                double dn = n.Dot(direction);
                if (n.Length <= Tiny || Math.Abs(dn) <= Tiny)
                {
                    continue;
                }
                double t = (new Vec3(plane[0], plane[1], plane[2]) - origin).Dot(n) / dn;
                if (t < tmin - 1e-9 * span || t > tmax + 1e-9 * span)
                {
                    return true;
                }
            }
            return false;
        }

        // -- storing results (SimpleFeatureState.Store: the actual, or the nominal when which says so)

        internal static void SetPoint(SimplePointState s, GDTActualNominal which, Vec3 p)
        {
            Construct2.Store(s, which, Construct2.PointRecord(p));
        }

        internal static void SetLine(SimpleLineState s, GDTActualNominal which, Vec3 start, Vec3 direction)
        {
            Construct2.Store(s, which, Construct2.LineRecord(start, direction));
        }

        internal static void SetPlane(SimplePlaneState s, GDTActualNominal which, Vec3 point, Vec3 normal)
        {
            Construct2.Store(s, which, Construct2.PlaneRecord(point, normal));
        }

        internal static void SetCircle(SimpleCircleState s, GDTActualNominal which, Vec3 centre, Vec3 normal, double radius)
        {
            Construct2.Store(s, which, Construct2.CircleRecord(centre, normal, radius));
        }

        internal static void SetCylinder(SimpleCylinderState s, GDTActualNominal which, Vec3 point, Vec3 axis, double radius)
        {
            CCylinder r;
            Module1.ConstructCylinder(&r);
            Module1.SetPoint(&r.Point, point.X, point.Y, point.Z);
            Module1.SetUnitVector(&r.Axis, axis.X, axis.Y, axis.Z);
            r.Radius = radius;
            s.Store(which, &r);
        }

        internal static void SetCone(SimpleConeState s, GDTActualNominal which, Vec3 apex, Vec3 axis, double halfAngle)
        {
            CCone r = new CCone();
            Vec3 a = axis.Normalized();
            r.mX = apex.X;
            r.mY = apex.Y;
            r.mZ = apex.Z;
            r.mVector.mi = a.X;
            r.mVector.mj = a.Y;
            r.mVector.mz = a.Z;
            r.mFullAngle = 2 * halfAngle;
            s.Store(which, &r);
        }

        internal static void SetSphere(SimpleSphereState s, GDTActualNominal which, Vec3 centre, double radius)
        {
            CSphere r;
            CSphere.Construct(&r);
            Module1.SetPoint(&r.m_location, centre.X, centre.Y, centre.Z);
            r.R = radius;
            s.Store(which, &r);
        }

        internal static void SetTorus(SimpleTorusState s, GDTActualNominal which, Vec3 centre, Vec3 axis, double major, double minor)
        {
            CTorus r;
            CTorus.Construct(&r);
            Module1.SetPoint(&r.m_location, centre.X, centre.Y, centre.Z);
            Module1.SetUnitVector(&r.m_direction, axis.X, axis.Y, axis.Z);
            r.MajorR = major;
            r.MinorR = minor;
            s.Store(which, &r);
        }

        internal static void SetEllipse(SimpleEllipseState s, GDTActualNominal which, Vec3 centre, Vec3 normal, Vec3 major, double length, double width)
        {
            CEllipse r = new CEllipse();
            Vec3 n = normal.Normalized(), m = major.Normalized();
            r.m_dX = centre.X;
            r.m_dY = centre.Y;
            r.m_dZ = centre.Z;
            r.m_dI = n.X;
            r.m_dJ = n.Y;
            r.m_dK = n.Z;
            r.m_vecLongitude.m_dI = m.X;
            r.m_vecLongitude.m_dJ = m.Y;
            r.m_vecLongitude.m_dK = m.Z;
            r.m_dLength = length;
            r.m_dWidth = width;
            s.Store(which, &r);
        }

        internal static void SetClosedSlot(SimpleClosedSlotState s, GDTActualNominal which, int type, Vec3 centre, Vec3 normal, Vec3 longAxis, double length, double width)
        {
            CClosedSlot r = new CClosedSlot();
            Vec3 n = normal.Normalized(), l = longAxis.Normalized();
            r.type = type;
            r.origin.x = centre.X;
            r.origin.y = centre.Y;
            r.origin.z = centre.Z;
            r.vector.i = n.X;
            r.vector.j = n.Y;
            r.vector.k = n.Z;
            r.longaxis.i = l.X;
            r.longaxis.j = l.Y;
            r.longaxis.k = l.Z;
            r.length = length;
            r.width = width;
            s.Store(which, &r);
        }

        // -- fits the kernel has no function for

        /// <summary>
        /// The minimum separation line: the line that minimises the largest distance of the points
        /// from it (the axis of the smallest cylinder holding them), from the least squares line,
        /// searched until the tolerance (see FitStops).
        /// </summary>
        internal static void MinimumZoneLine(IList<Vec3> pts, ref Vec3 origin, ref Vec3 direction, double tolerance)
        {
            Vec3 o = origin, d0 = direction, u = d0.AnyPerpendicular(), v = d0.Cross(u);
            double scale = Math.Max(FittingKernel.LineDistances(pts, o, d0).Max(), 1.0) * 1e-2;
            Func<double[], Vec3> dirOf = q => (d0 + u * q[0] + v * q[1]).Normalized();
            Func<double[], Vec3> pointOf = q => o + u * q[2] + v * q[3];
            double[] best = FittingKernel.Minimize(q => FittingKernel.LineDistances(pts, pointOf(q), dirOf(q)).Max(), new double[4], scale, tolerance);
            origin = pointOf(best);
            direction = dirOf(best);
        }

        /// <summary>The smallest sphere holding all the points (Nelder-Mead on its centre, from the centroid).</summary>
        internal static bool MinimumSphere(IList<Vec3> pts, out Vec3 centre, out double radius)
        {
            centre = FittingKernel.Centroid(pts);
            Vec3 c0 = centre;
            radius = 0;
            if (pts.Count < 2)
            {
                return false;
            }
            Func<double[], double> reach = q => pts.Max(p => (p - new Vec3(c0.X + q[0], c0.Y + q[1], c0.Z + q[2])).Length);
            double r0 = reach(new double[3]);
            double[] best = FittingKernel.Minimize(reach, new double[3], r0 * 0.1);
            best = FittingKernel.Minimize(reach, best, r0 * 1e-4);
            centre = new Vec3(c0.X + best[0], c0.Y + best[1], c0.Z + best[2]);
            radius = reach(best);
            return radius > Tiny;
        }

        /// <summary>
        /// A closed slot in its plane (the given normal, else the least squares plane): the least
        /// squares slot of the kernel (FitClosedSlot2D, round or square ends) in the plane's coordinates.
        /// </summary>
        internal static bool FitClosedSlot(IList<Vec3> pts, bool square, Vec3? normalStart,
            out Vec3 centre, out Vec3 normal, out Vec3 longAxis, out double length, out double width)
        {
            centre = normal = longAxis = new Vec3();
            length = width = 0;
            Vec3 origin;
            if (pts.Count < 5)
            {
                return false;
            }
            if (normalStart.HasValue && normalStart.Value.Length > Tiny)
            {
                normal = normalStart.Value.Normalized();
                origin = FittingKernel.Centroid(pts);
            }
            else if (!FittingKernel.FitPlane(pts, out origin, out normal))
            {
                return false;
            }
            Vec3 u, v;
            double[] x, y, slot;
            FittingKernel.PlaneCoordinates(pts, origin, normal, out u, out v, out x, out y);
            if (!FittingKernel.FitClosedSlot2D(x, y, !square, FitTechnique.LeastSquares, null, out slot))
            {
                return false;
            }
            centre = origin + u * slot[0] + v * slot[1];
            longAxis = (u * Math.Cos(slot[2]) + v * Math.Sin(slot[2])).Normalized();
            width = 2 * slot[4];
            length = 2 * (slot[3] + slot[4]);
            return true;
        }

        /// <summary>
        /// The mid direction of two directions u1, u2 as given (line directions, plane normals):
        /// u1 + u2 bisects the angle between them, u1 - u2 its supplement. With maximumAngle the
        /// bisector of the larger of the two angles is taken, else of the smaller. Directions within
        /// the configured parallel angle (or opposite) have only one mid direction: the one that does
        /// not vanish. sign is +1 for u1 + u2, -1 for u1 - u2.
        /// </summary>
        internal static Vec3 MidDirection(Vec3 u1, Vec3 u2, bool maximumAngle, double parallelSine, out double sign)
        {
            double cos = u1.Dot(u2);
            if (u1.Cross(u2).Length <= parallelSine)
            {
                sign = cos >= 0 ? 1 : -1;
            }
            else
            {
                // u1 + u2 bisects the angle between u1 and u2, the larger one when it is obtuse.
                bool sumIsLarger = cos < 0;
                sign = sumIsLarger == maximumAngle ? 1 : -1;
            }
            return (u1 + u2 * sign).Normalized();
        }
    }

    // ======================================================================================
    // States
    // ======================================================================================

    /// <summary>Best fit circle: fits the points of its sub-features.</summary>
    internal class BestfitCircleState : SimpleCircleState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Bestfit circle";
            List<Vec3> pts;
            if (!Construction1.SubFeaturePoints(this, name, RequiredSolvedAs, 3, which, errs, out pts))
            {
                return false;
            }
            FitTechnique? technique = Construction1.Technique4(EvalTech);
            if (!technique.HasValue)
            {
                return Construction1.UnknownTechnique(errs, name, EvalTech);
            }
            // The actual starts from the nominal circle (and lies in its plane) when one is given.
            bool start = which == GDTActualNominal.GDT_ACTUAL && Module1.IsCircleValid(Nominal);
            Vec3 centre, normal;
            double radius;
            if (!Fit(pts, technique.Value, start ? Construct2.Vector(&Nominal->Normal) : null,
                start ? Construct2.Point(&Nominal->Centre) : null, start ? Nominal->Radius : null, out centre, out normal, out radius,
                new FitStops { Zone = Module1.ConfigurationOf(cfg).MinimumSeparationCircleTolerance }))
            {
                return Construct2.Fail(errs, name + ": the points of the sub-features do not define a circle.");
            }
            Construction1.SetCircle(this, which, centre, Construct2.Toward(normal, Construct2.Vector(&Nominal->Normal)), radius);
            return true;
        }

        /// <summary>The circle of the points fitted with the technique (FittingKernel.FitCircle).</summary>
        protected virtual bool Fit(IList<Vec3> pts, FitTechnique technique, Vec3? normalStart, Vec3? centreStart, double? radiusStart,
            out Vec3 centre, out Vec3 normal, out double radius, FitStops stops)
        {
            return FittingKernel.FitCircle(pts, technique, normalStart, centreStart, radiusStart, out centre, out normal, out radius, stops);
        }
    }

    /// <summary>Best fit arc: a best fit circle over the angular range of its points.</summary>
    internal class BestfitArcState : BestfitCircleState
    {
        /// <summary>An arc takes the annotations of an arc, not of a full circle.</summary>
        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Arc; } }

        /// <summary>The arc keeps the least squares centre for its sized techniques (FittingKernel.FitArc).</summary>
        protected override bool Fit(IList<Vec3> pts, FitTechnique technique, Vec3? normalStart, Vec3? centreStart, double? radiusStart,
            out Vec3 centre, out Vec3 normal, out double radius, FitStops stops)
        {
            return FittingKernel.FitArc(pts, technique, normalStart, centreStart, radiusStart, out centre, out normal, out radius, stops);
        }
    }

    internal class BestfitConeState : SimpleConeState
    {
        internal double[] NomTop = new double[6];
        internal double[] NomBottom = new double[6];
        internal int EvalTech;
        internal int RequiredSolvedAs;
        internal bool IsAxisExtrapolated = true;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Bestfit cone";
            List<Vec3> pts;
            if (!Construction1.SubFeaturePoints(this, name, RequiredSolvedAs, 7, which, errs, out pts))
            {
                return false;
            }
            FitTechnique? technique = Construction1.Technique2(EvalTech);
            if (!technique.HasValue)
            {
                return Construction1.UnknownTechnique(errs, name, EvalTech);
            }
            FitAxis axis;
            double radius, halfAngle;
            // The actual starts from the nominal cone, taken at the station of the points' centroid.
            bool start = which == GDTActualNominal.GDT_ACTUAL && Nominal->IsValid();
            Vec3 nominalApex = new Vec3(Nominal->mX, Nominal->mY, Nominal->mZ);
            Vec3 nominalAxis = new Vec3(Nominal->mVector.mi, Nominal->mVector.mj, Nominal->mVector.mz).Normalized();
            double station = (FittingKernel.Centroid(pts) - nominalApex).Dot(nominalAxis);
            FitAxis? axisStart = start ? new FitAxis { Point = nominalApex + nominalAxis * station, Direction = nominalAxis } : null;
            if (!FittingKernel.FitCone(pts, technique.Value, axisStart, start ? station * Math.Tan(Nominal->mFullAngle / 2) : null,
                start ? Nominal->mFullAngle / 2 : null, out axis, out radius, out halfAngle, new FitStops { Zone = Module1.ConfigurationOf(cfg).MinimumSeparationConeTolerance })
                || halfAngle <= 1e-9 || halfAngle >= Math.PI / 2)
            {
                return Construct2.Fail(errs, name + ": the points of the sub-features do not define a cone.");
            }
            // The record holds the apex and the axis from the apex into the cone.
            Vec3 apex = axis.Point - axis.Direction * (radius / Math.Tan(halfAngle));
            IsAxisExtrapolated = Construction1.IsExtrapolated(pts, apex, axis.Direction, NomTop, NomBottom);
            Construction1.SetCone(this, which, apex, axis.Direction, halfAngle);
            return true;
        }
    }

    internal class BestfitCylinderState : SimpleCylinderState
    {
        internal double[] NomTop = new double[6];
        internal double[] NomBottom = new double[6];
        internal int EvalTech;
        internal int RequiredSolvedAs;
        internal bool IsAxisExtrapolated = true;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Bestfit cylinder";
            List<Vec3> pts;
            if (!Construction1.SubFeaturePoints(this, name, RequiredSolvedAs, 1, which, errs, out pts))
            {
                return false;
            }
            FitTechnique? technique = Construction1.Technique4(EvalTech);
            if (!technique.HasValue)
            {
                return Construction1.UnknownTechnique(errs, name, EvalTech);
            }
            bool start = which == GDTActualNominal.GDT_ACTUAL && Module1.IsCylinderValid(Nominal);
            FitAxis axis;
            double radius;
            if (!FittingKernel.FitCylinder(pts, technique.Value, start ? new FitAxis { Point = Construct2.Point(&Nominal->Point), Direction = Construct2.Vector(&Nominal->Axis) } : null,
                start ? Nominal->Radius : null, out axis, out radius, new FitStops { Zone = Module1.ConfigurationOf(cfg).MinimumSeparationCylinderTolerance }))
            {
                return Construct2.Fail(errs, name + ": the points of the sub-features do not define a cylinder.");
            }
            // The axis runs along the nominal axis, else from the first sub-feature towards the last.
            Vec3 direction = Construct2.Vector(&Nominal->Axis).Length > Construction1.Tiny
                ? Construct2.Toward(axis.Direction, Construct2.Vector(&Nominal->Axis))
                : Construct2.Toward(axis.Direction, pts[pts.Count - 1] - pts[0]);
            IsAxisExtrapolated = Construction1.IsExtrapolated(pts, axis.Point, direction, NomTop, NomBottom);
            Construction1.SetCylinder(this, which, axis.Point, direction, radius);
            return true;
        }
    }

    internal class BestfitLineState : SimpleLineState
    {
        internal double[] NomTop = new double[6];
        internal double[] NomBottom = new double[6];
        internal double NomLength;
        internal int EvalTech;
        internal int RequiredSolvedAs;
        internal bool IsAxisExtrapolated = true;

        /// <summary>A best fit line between top and bottom planes is an axis.</summary>
        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Axis; } }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Bestfit line";
            List<Vec3> pts;
            if (!Construction1.SubFeaturePoints(this, name, RequiredSolvedAs, 5, which, errs, out pts)
                || !MeasuredFit.Spaced(pts, false, name, errs, cfg))
            {
                return false;
            }
            FitTechnique? technique = Construction1.Technique2(EvalTech);
            if (!technique.HasValue)
            {
                return Construction1.UnknownTechnique(errs, name, EvalTech);
            }
            Vec3 origin, direction;
            if (!FittingKernel.FitLine(pts, out origin, out direction))
            {
                return Construct2.Fail(errs, name + ": the points of the sub-features do not define a line.");
            }
            if (technique.Value == FitTechnique.MinimumZone)
            {
                Construction1.MinimumZoneLine(pts, ref origin, ref direction, Module1.ConfigurationOf(cfg).MinimumSeparationLineTolerance);
            }
            // The line runs along the nominal direction, else from the first sub-feature towards the last.
            direction = Construct2.Vector(&Nominal->Direction).Length > Construction1.Tiny
                ? Construct2.Toward(direction, Construct2.Vector(&Nominal->Direction))
                : Construct2.Toward(direction, pts[pts.Count - 1] - pts[0]);
            IsAxisExtrapolated = Construction1.IsExtrapolated(pts, origin, direction, NomTop, NomBottom);
            Construction1.SetLine(this, which, origin, direction);
            return true;
        }
    }

    internal class BestfitPlaneState : SimplePlaneState
    {
        internal double[] NomLongitude = new double[3];
        internal double NomLength;
        internal double NomWidth;
        internal int EvalTech;
        internal int RequiredSolvedAs;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Bestfit plane";
            List<Vec3> pts;
            if (!Construction1.SubFeaturePoints(this, name, RequiredSolvedAs, 4, which, errs, out pts)
                || !MeasuredFit.Spaced(pts, true, name, errs, cfg))
            {
                return false;
            }
            // LeastSquares, MinimumSeparation, LeastSquaresHighPoint and LeastSquaresLowPoint (the
            // least squares plane moved to the highest or lowest point along its normal), HighPoint
            // and LowPoint (the minimum separation plane touching the highest or lowest point).
            FitTechnique[] techniques = { FitTechnique.LeastSquares, FitTechnique.MinimumZone, FitTechnique.LeastSquares,
                FitTechnique.LeastSquares, FitTechnique.MinimumCircumscribed, FitTechnique.MaximumInscribed };
            if (EvalTech < 0 || EvalTech >= techniques.Length)
            {
                return Construction1.UnknownTechnique(errs, name, EvalTech);
            }
            // The normal, and with it the high side, points the way of the nominal normal when one
            // is given, else the way the sub-features face.
            Vec3 nominalNormal = Construct2.Vector(&Nominal->Normal);
            Vec3 outward = nominalNormal.Length > Construction1.Tiny ? nominalNormal : SubFeatureNormal(which);
            Vec3 origin, normal;
            if (!FittingKernel.FitPlane(pts, techniques[EvalTech], outward, out origin, out normal, new FitStops { Zone = Module1.ConfigurationOf(cfg).MinimumSeparationPlaneTolerance }))
            {
                return Construct2.Fail(errs, name + ": the points of the sub-features do not define a plane.");
            }
            if (EvalTech == 2 || EvalTech == 3)
            {
                double[] d = FittingKernel.PlaneDistances(pts, origin, normal);
                origin = origin + normal * (EvalTech == 2 ? d.Max() : d.Min());
            }
            Construction1.SetPlane(this, which, origin, normal);
            return true;
        }

        /// <summary>
        /// The way the sub-features face, each taken in the rendition it is used in: the mean of the
        /// directions of those that have one of their own (Construction1.OwnDirection: a circle's
        /// normal, not its radial probe normals) and of the points' normals of the others; zero when
        /// none is known.
        /// </summary>
        private Vec3 SubFeatureNormal(GDTActualNominal which)
        {
            List<Vec3> normals = new List<Vec3>();
            foreach (AppliedFeatureData a in SubFeatures)
            {
                GDTActualNominal w = Construct2.Rendition(which, a.Which);
                Vec3 own;
                if (Construction1.OwnDirection(a.Feature, w, out own))
                {
                    normals.Add(own);
                }
                else
                {
                    normals.AddRange(MeasuredFit.Normals(a.Feature, w));
                }
            }
            return MeasuredFit.MeanNormal(normals);
        }
    }

    internal class BestfitSphereState : SimpleSphereState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Bestfit sphere";
            List<Vec3> pts;
            if (!Construction1.SubFeaturePoints(this, name, RequiredSolvedAs, 2, which, errs, out pts))
            {
                return false;
            }
            FitTechnique? technique = Construction1.Technique4(EvalTech);
            if (!technique.HasValue)
            {
                return Construction1.UnknownTechnique(errs, name, EvalTech);
            }
            bool start = which == GDTActualNominal.GDT_ACTUAL && Nominal->IsValid();
            Vec3 centre;
            double radius;
            if (!FittingKernel.FitSphere(pts, technique.Value, start ? Construct2.Point(&Nominal->m_location) : null,
                start ? Nominal->R : null, out centre, out radius, new FitStops { Zone = Module1.ConfigurationOf(cfg).MinimumSeparationSphereTolerance }))
            {
                return Construct2.Fail(errs, name + ": the points of the sub-features do not define a sphere.");
            }
            Construction1.SetSphere(this, which, centre, radius);
            return true;
        }
    }

    internal class BestfitTorusState : SimpleTorusState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Bestfit torus";
            List<Vec3> pts;
            if (!Construction1.SubFeaturePoints(this, name, RequiredSolvedAs, 11, which, errs, out pts))
            {
                return false;
            }
            FitTechnique? technique = Construction1.Technique4(EvalTech);
            if (!technique.HasValue)
            {
                return Construction1.UnknownTechnique(errs, name, EvalTech);
            }
            bool start = which == GDTActualNominal.GDT_ACTUAL && Nominal->IsValid();
            FitAxis axis;
            double major, minor;
            ConfigurationState c = Module1.ConfigurationOf(cfg);
            if (!FittingKernel.FitTorus(pts, technique.Value, start ? new FitAxis { Point = Construct2.Point(&Nominal->m_location), Direction = Construct2.Vector(&Nominal->m_direction) } : null,
                start ? Nominal->MajorR : null, start ? Nominal->MinorR : null, out axis, out major, out minor,
                new FitStops { Zone = c.MinimumSeparationTorusTolerance, LeastSquares = c.LsqTorusTolerance, Iterations = c.MaxTorusLsqIterations }))
            {
                return Construct2.Fail(errs, name + ": the points of the sub-features do not define a torus.");
            }
            Construction1.SetTorus(this, which, axis.Point, Construct2.Toward(axis.Direction, Construct2.Vector(&Nominal->m_direction)), major, minor);
            return true;
        }
    }

    internal class BestfitEllipseState : SimpleEllipseState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Bestfit ellipse";
            List<Vec3> pts;
            if (!Construction1.SubFeaturePoints(this, name, RequiredSolvedAs, 9, which, errs, out pts))
            {
                return false;
            }
            if (EvalTech != 0)
            {
                return Construction1.UnknownTechnique(errs, name, EvalTech);
            }
            CEllipse* nom = Nominal;
            bool start = which == GDTActualNominal.GDT_ACTUAL && nom->IsValid();
            Vec3 nominalNormal = new Vec3(nom->m_dI, nom->m_dJ, nom->m_dK);
            Vec3 centre, normal, major;
            double a, b;
            if (!FittingKernel.FitEllipse(pts, start ? nominalNormal : null, start ? new Vec3(nom->m_dX, nom->m_dY, nom->m_dZ) : null,
                start ? new Vec3(nom->m_vecLongitude.m_dI, nom->m_vecLongitude.m_dJ, nom->m_vecLongitude.m_dK) : null,
                start ? nom->m_dLength / 2 : null, start ? nom->m_dWidth / 2 : null, out centre, out normal, out major, out a, out b)
                || b <= Construction1.Tiny)
            {
                return Construct2.Fail(errs, name + ": the points of the sub-features do not define an ellipse.");
            }
            Construction1.SetEllipse(this, which, centre, Construct2.Toward(normal, nominalNormal), major, 2 * a, 2 * b);
            return true;
        }
    }

    internal class BestfitClosedSlotState : SimpleClosedSlotState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Bestfit closed slot";
            List<Vec3> pts;
            if (!Construction1.SubFeaturePoints(this, name, RequiredSolvedAs, 8, which, errs, out pts))
            {
                return false;
            }
            if (EvalTech != 0)
            {
                return Construction1.UnknownTechnique(errs, name, EvalTech);
            }
            // The end type (round or square) is that of the nominal slot.
            CClosedSlot* nom = Nominal;
            Vec3 nominalNormal = new Vec3(nom->vector.i, nom->vector.j, nom->vector.k);
            bool start = which == GDTActualNominal.GDT_ACTUAL && nom->is_valid();
            Vec3 centre, normal, longAxis;
            double length, width;
            if (!Construction1.FitClosedSlot(pts, nom->type == 1, start ? nominalNormal : null, out centre, out normal, out longAxis, out length, out width))
            {
                return Construct2.Fail(errs, name + ": the points of the sub-features do not define a closed slot.");
            }
            Vec3 nominalLong = new Vec3(nom->longaxis.i, nom->longaxis.j, nom->longaxis.k);
            Construction1.SetClosedSlot(this, which, nom->type, centre, Construct2.Toward(normal, nominalNormal), Construct2.Toward(longAxis, nominalLong), length, width);
            return true;
        }
    }

    /// <summary>Centroid circle: the circle about the centroid of a feature's points, in their plane.</summary>
    internal class CentroidCircleState : SimpleCircleState
    {
        internal AppliedFeatureData CentroidFeature;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Centroid circle";
            GDTActualNominal w;
            if (!Construction1.Input(name, "centroid feature", CentroidFeature, which, errs, out w))
            {
                return false;
            }
            // Centre: the centroid of the feature's points; plane: their least squares plane;
            // radius: the mean distance of the points from the centre within that plane.
            List<Vec3> pts = Construction1.FeaturePoints(CentroidFeature.Feature, w);
            Vec3 centre, normal;
            if (!FittingKernel.FitPlane(pts, out centre, out normal))
            {
                return Construct2.Fail(errs, name + ": the points of the centroid feature do not span a plane.");
            }
            double radius = pts.Average(p => { Vec3 d = p - centre; return (d - normal * d.Dot(normal)).Length; });
            Construction1.SetCircle(this, which, centre, Construct2.Toward(normal, Construct2.Vector(&Nominal->Normal)), radius);
            return true;
        }
    }

    /// <summary>Centroid point: the centroid of a feature's points.</summary>
    internal class CentroidPointState : SimplePointState
    {
        internal AppliedFeatureData PointFeature;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Centroid point";
            GDTActualNominal w;
            if (!Construction1.Input(name, "point feature", PointFeature, which, errs, out w))
            {
                return false;
            }
            List<Vec3> pts = Construction1.FeaturePoints(PointFeature.Feature, w);
            if (pts.Count == 0)
            {
                return Construct2.Fail(errs, name + ": the point feature offers no points.");
            }
            Vec3 centroid = FittingKernel.Centroid(pts);
            if (w == GDTActualNominal.GDT_ACTUAL && Module1.ConfigurationOf(cfg).ProjectNominalCentroidOnActual)
            {
                // The centroid of the nominal points, projected onto the feature's actual plane or
                // line (axis); a feature with only a centre gives that centre.
                List<Vec3> nominal = Construction1.FeaturePoints(PointFeature.Feature, GDTActualNominal.GDT_NOMINAL);
                FeatureElement e = ToleranceGeometry.Actual(PointFeature.Feature, errs);
                if (nominal.Count == 0 || e.Kind == ElementKind.None)
                {
                    return Construct2.Fail(errs, name + ": the point feature offers no nominal points or no actual geometry to project them onto.");
                }
                Vec3 c = FittingKernel.Centroid(nominal), d = e.Direction.Normalized();
                centroid = e.Kind == ElementKind.Plane ? c - d * (c - e.Location).Dot(d)
                    : e.Kind == ElementKind.Axis ? e.Location + d * (c - e.Location).Dot(d) : e.Location;
            }
            Construction1.SetPoint(this, which, centroid);
            return true;
        }
    }

    /// <summary>Mid line of two lines (bisecting the maximum or the minimum angle).</summary>
    internal class MidLineState : SimpleLineState
    {
        internal double NomLength;
        internal AppliedFeatureData Feature1;
        internal AppliedFeatureData Feature2;
        internal bool MaximumAngle = true;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Mid line";
            GDTActualNominal w1, w2;
            Vec3 p1, d1, p2, d2;
            if (!Construction1.Input(name, "first feature", Feature1, which, errs, out w1)
                || !Construction1.Input(name, "second feature", Feature2, which, errs, out w2))
            {
                return false;
            }
            if (!Construct2.Line(Feature1.Feature, w1, out p1, out d1) || !Construct2.Line(Feature2.Feature, w2, out p2, out d2))
            {
                return Construct2.Fail(errs, name + ": both features must be lines or axes.");
            }
            double sign;
            double parallel = Module1.ConfigurationOf(cfg).CheckPerStandardParallel;
            Vec3 direction = Construction1.MidDirection(d1, d2, MaximumAngle, parallel, out sign);
            // The line passes midway between the closest points of the two lines (for parallel
            // lines: between the first line's point and its foot on the second line).
            Vec3 q1 = p1, q2 = p2 + d2 * (p1 - p2).Dot(d2);
            double c = d1.Dot(d2), den = 1 - c * c;
            if (d1.Cross(d2).Length > parallel)
            {
                Vec3 r = p1 - p2;
                double t1 = (c * r.Dot(d2) - r.Dot(d1)) / den, t2 = (r.Dot(d2) - c * r.Dot(d1)) / den;
                q1 = p1 + d1 * t1;
                q2 = p2 + d2 * t2;
            }
            Construction1.SetLine(this, which, (q1 + q2) * 0.5, direction);
            return true;
        }
    }

    /// <summary>Mid plane of two planes (bisecting the maximum or the minimum angle).</summary>
    internal class MidPlaneState : SimplePlaneState
    {
        internal double[] NomLongitude = new double[3];
        internal double NomLength;
        internal double NomWidth;
        internal AppliedFeatureData Feature1;
        internal AppliedFeatureData Feature2;
        internal bool MaximumAngle = true;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Mid plane";
            GDTActualNominal w1, w2;
            Vec3 p1, n1, p2, n2;
            if (!Construction1.Input(name, "first feature", Feature1, which, errs, out w1)
                || !Construction1.Input(name, "second feature", Feature2, which, errs, out w2))
            {
                return false;
            }
            if (!Construct2.Plane(Feature1.Feature, w1, out p1, out n1) || !Construct2.Plane(Feature2.Feature, w2, out p2, out n2))
            {
                return Construct2.Fail(errs, name + ": both features must be planes.");
            }
            // The mid plane (n1 + sign n2) . x = n1 . p1 + sign n2 . p2 holds the points whose
            // distances from the two planes are equal (sign -1) or opposite (sign +1); its point is
            // the midpoint of the two plane points, moved onto it.
            double sign;
            Construction1.MidDirection(n1, n2, MaximumAngle, Module1.ConfigurationOf(cfg).CheckPerStandardParallel, out sign);
            Vec3 m = n1 + n2 * sign;
            Vec3 mid = (p1 + p2) * 0.5;
            double offset = (m.Dot(mid) - (n1.Dot(p1) + sign * n2.Dot(p2))) / m.Dot(m);
            Construction1.SetPlane(this, which, mid - m * offset, m.Normalized());
            return true;
        }
    }

    /// <summary>Extreme point of a feature's points along a direction.</summary>
    internal class ExtremePointState : SimplePointState
    {
        internal AppliedFeatureData Feature;
        internal int Direction;
        internal int ExtremeType;
        internal byte[] DirectionVector;
        internal byte[] NominalTransform;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Extreme point";
            GDTActualNominal w;
            if (!Construction1.Input(name, "feature", Feature, which, errs, out w))
            {
                return false;
            }
            List<Vec3> pts = Construction1.FeaturePoints(Feature.Feature, w);
            if (pts.Count == 0)
            {
                return Construct2.Fail(errs, name + ": the feature offers no points.");
            }
            // The points are compared in the coordinates of the nominal transform (rotation R and
            // offset t: R p + t) when one is set; the direction vector is given in those coordinates.
            double[] m = NominalTransform != null ? Enumerable.Range(0, 12).Select(i => BitConverter.ToDouble(NominalTransform, 8 + 8 * i)).ToArray() : null;
            Func<Vec3, Vec3> toNominal = p => m == null ? p : new Vec3(m[0] * p.X + m[1] * p.Y + m[2] * p.Z + m[9], m[3] * p.X + m[4] * p.Y + m[5] * p.Z + m[10], m[6] * p.X + m[7] * p.Y + m[8] * p.Z + m[11]);
            Vec3 vector = DirectionVector != null ? new Vec3(BitConverter.ToDouble(DirectionVector, 8), BitConverter.ToDouble(DirectionVector, 16), BitConverter.ToDouble(DirectionVector, 24)).Normalized() : new Vec3();
            if (Direction == 3 && vector.Length <= Construction1.Tiny)
            {
                return Construct2.Fail(errs, name + ": the SetVector direction needs a direction vector.");
            }
            // Radial: the distance from the axis through the origin along the direction vector (the
            // Z axis when none is set).
            Vec3 axis = vector.Length > Construction1.Tiny ? vector : new Vec3(0, 0, 1);
            Func<Vec3, double> value;
            switch (Direction)
            {
                case 0: value = q => q.X; break;
                case 1: value = q => q.Y; break;
                case 2: value = q => q.Z; break;
                case 3: value = q => q.Dot(vector); break;
                case 4: value = q => q.Cross(axis).Length; break;
                case 5: value = q => q.Length; break;
                case 6: value = q => Math.Sqrt(q.X * q.X + q.Y * q.Y); break;
                case 7: value = q => Math.Sqrt(q.Y * q.Y + q.Z * q.Z); break;
                case 8: value = q => Math.Sqrt(q.X * q.X + q.Z * q.Z); break;
                default: return Construct2.Fail(errs, name + ": the direction " + Direction + " is not known.");
            }
            double[] values = pts.Select(p => value(toNominal(p))).ToArray();
            double extreme = ExtremeType == 1 ? values.Max() : values.Min();
            Construction1.SetPoint(this, which, pts[Array.IndexOf(values, extreme)]);
            return true;
        }
    }

    /// <summary>Corner point: the intersection of three planes.</summary>
    internal class CornerPointState : SimplePointState
    {
        internal AppliedFeatureData[] PlaneFeatures = new AppliedFeatureData[3];

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Corner point";
            Vec3[] p = new Vec3[3], n = new Vec3[3];
            for (int i = 0; i < 3; i++)
            {
                GDTActualNominal w;
                string role = "plane feature " + (i + 1);
                if (!Construction1.Input(name, role, PlaneFeatures[i], which, errs, out w))
                {
                    return false;
                }
                if (!Construct2.Plane(PlaneFeatures[i].Feature, w, out p[i], out n[i]))
                {
                    return Construct2.Fail(errs, name + ": the " + role + " is not a plane.");
                }
            }
            // n_i . x = n_i . p_i for the three planes, by Cramer's rule.
            double det = n[0].Dot(n[1].Cross(n[2]));
            if (Math.Abs(det) <= 1e-9)
            {
                return Construct2.Fail(errs, name + ": the three planes do not meet in one point.");
            }
            Vec3 x = (n[1].Cross(n[2]) * n[0].Dot(p[0]) + n[2].Cross(n[0]) * n[1].Dot(p[1]) + n[0].Cross(n[1]) * n[2].Dot(p[2])) * (1.0 / det);
            Construction1.SetPoint(this, which, x);
            return true;
        }
    }

    /// <summary>Vertex point: the apex of a cone.</summary>
    internal class VertexPointState : SimplePointState
    {
        internal AppliedFeatureData ConeFeature;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Vertex point";
            GDTActualNominal w;
            Vec3 apex, axis;
            double halfAngle;
            if (!Construction1.Input(name, "cone feature", ConeFeature, which, errs, out w))
            {
                return false;
            }
            if (!Construct2.Cone(ConeFeature.Feature, w, out apex, out axis, out halfAngle))
            {
                return Construct2.Fail(errs, name + ": the cone feature is not a valid cone.");
            }
            Construction1.SetPoint(this, which, apex);
            return true;
        }
    }

    /// <summary>Curve point: the point of a curve (the first feature's points) nearest the second feature.</summary>
    internal class CurvePointState : SimplePointState
    {
        internal AppliedFeatureData PointFeature1;
        internal AppliedFeatureData PointFeature2;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Curve point";
            GDTActualNominal w1, w2;
            Vec3 target;
            if (!Construction1.Input(name, "first point feature", PointFeature1, which, errs, out w1)
                || !Construction1.Input(name, "second point feature", PointFeature2, which, errs, out w2))
            {
                return false;
            }
            // The curve is the polyline through the points of the first feature, in their order;
            // the curve point is its point nearest the location of the second feature.
            List<Vec3> curve = Construction1.FeaturePoints(PointFeature1.Feature, w1);
            if (curve.Count == 0 || !Construction1.Location(PointFeature2.Feature, w2, out target))
            {
                return Construct2.Fail(errs, name + ": the point features offer no points.");
            }
            Vec3 best = curve[0];
            for (int i = 0; i + 1 < curve.Count; i++)
            {
                Vec3 seg = curve[i + 1] - curve[i];
                double len2 = seg.Dot(seg);
                double t = len2 > Construction1.Tiny ? Math.Max(0.0, Math.Min(1.0, (target - curve[i]).Dot(seg) / len2)) : 0.0;
                Vec3 q = curve[i] + seg * t;
                if ((q - target).Length < (best - target).Length)
                {
                    best = q;
                }
            }
            Construction1.SetPoint(this, which, best);
            return true;
        }
    }

    /// <summary>Cone circle: the gage circle on a cone at a diameter, a distance or a gage ball.</summary>
    internal class ConeCircleState : SimpleCircleState
    {
        internal FeatureState ConeFeature;
        internal int Type;
        internal double Diameter;
        internal double Distance;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Cone circle";
            Vec3 apex, axis;
            double half;
            if (!Construct2.Ready(ConeFeature, which, errs, name, "cone feature"))
            {
                return false;
            }
            if (!Construct2.Cone(ConeFeature, which, out apex, out axis, out half) || half >= Math.PI / 2)
            {
                return Construct2.Fail(errs, name + ": the cone feature is not a valid cone.");
            }
            // The circle lies across the axis at the distance h from the apex: where the cone's
            // diameter is Diameter, at Distance, or where a gage ball of Diameter touches the cone
            // (ball centre r / sin(half) from the apex, contact circle of radius r cos(half)).
            double h;
            switch (Type)
            {
                case 0: h = Diameter / 2 / Math.Tan(half); break;
                case 1: h = Distance; break;
                case 2: h = Diameter / 2 * Math.Cos(half) * Math.Cos(half) / Math.Sin(half); break;
                default: return Construct2.Fail(errs, name + ": the type " + Type + " is not known.");
            }
            if (h <= 0 || (Type != 1 && Diameter <= 0))
            {
                return Construct2.Fail(errs, name + ": the gage diameter or distance must be positive.");
            }
            Construction1.SetCircle(this, which, apex + axis * h, axis, h * Math.Tan(half));
            return true;
        }
    }

    /// <summary>Cone sphere: the gage ball of a diameter seated in a cone.</summary>
    internal class ConeSphereState : SimpleSphereState
    {
        internal FeatureState ConeFeature;
        internal double Diameter;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Cone sphere";
            Vec3 apex, axis;
            double half;
            if (!Construct2.Ready(ConeFeature, which, errs, name, "cone feature"))
            {
                return false;
            }
            if (!Construct2.Cone(ConeFeature, which, out apex, out axis, out half) || half >= Math.PI / 2)
            {
                return Construct2.Fail(errs, name + ": the cone feature is not a valid cone.");
            }
            if (Diameter <= 0)
            {
                return Construct2.Fail(errs, name + ": the gage diameter must be positive.");
            }
            // The ball touches the cone along a circle: its centre lies r / sin(half) from the apex.
            double r = Diameter / 2;
            Construction1.SetSphere(this, which, apex + axis * (r / Math.Sin(half)), r);
            return true;
        }
    }

    /// <summary>Gage distance line: the first feature's line, started where it meets the second feature.</summary>
    internal class GageDistanceLineState : SimpleLineState
    {
        internal double NomLength;
        internal AppliedFeatureData Feature1;
        internal AppliedFeatureData Feature2;
        internal bool LastLocation = true;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Gage distance line";
            GDTActualNominal w1, w2;
            Vec3 o, d;
            if (!Construction1.Input(name, "first feature", Feature1, which, errs, out w1)
                || !Construction1.Input(name, "second feature", Feature2, which, errs, out w2))
            {
                return false;
            }
            if (!Construct2.Line(Feature1.Feature, w1, out o, out d))
            {
                return Construct2.Fail(errs, name + ": the first feature must be a line or an axis.");
            }
            // The line of the first feature meets the surface of the second (sphere, cylinder or
            // plane) at the parameters t (o + t d); the result starts at the first meeting point
            // along d, or at the second one when LastLocation is set and there is one.
            FeatureState f2 = Feature2.Feature;
            List<double> roots = new List<double>();
            SimpleSphereState sphere = f2 as SimpleSphereState;
            SimpleCylinderState cylinder = f2 as SimpleCylinderState;
            Vec3 p, n;
            if (sphere != null && sphere.Geometry(w2) != null)
            {
                Vec3 w = o - Construct2.Point(&sphere.Geometry(w2)->m_location);
                Construct2.Quadratic(1, 2 * w.Dot(d), w.Dot(w) - sphere.Geometry(w2)->R * sphere.Geometry(w2)->R, roots);
            }
            else if (cylinder != null && cylinder.Geometry(w2) != null)
            {
                Vec3 a = Construct2.Vector(&cylinder.Geometry(w2)->Axis).Normalized();
                Vec3 w = o - Construct2.Point(&cylinder.Geometry(w2)->Point);
                Vec3 wp = w - a * w.Dot(a), dp = d - a * d.Dot(a);
                double radius = cylinder.Geometry(w2)->Radius;
                Construct2.Quadratic(dp.Dot(dp), 2 * wp.Dot(dp), wp.Dot(wp) - radius * radius, roots);
            }
            else if (Construct2.Plane(f2, w2, out p, out n))
            {
                if (Math.Abs(n.Dot(d)) > Construction1.Tiny)
                {
                    roots.Add((p - o).Dot(n) / n.Dot(d));
                }
            }
            else
            {
                return Construct2.Fail(errs, name + ": the second feature must be a sphere, a cylinder or a plane.");
            }
            if (roots.Count == 0)
            {
                return Construct2.Fail(errs, name + ": the line of the first feature does not meet the second feature.");
            }
            roots.Sort();
            double t = LastLocation && roots.Count > 1 ? roots[1] : roots[0];
            Construction1.SetLine(this, which, o + d * t, d);
            return true;
        }
    }

    /// <summary>Maximum inscribed sphere between two features.</summary>
    internal class MaximumSphereState : SimpleSphereState
    {
        internal AppliedFeatureData Feature1;
        internal AppliedFeatureData Feature2;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Maximum sphere";
            List<Vec3> pts;
            if (!Construction1.TwoFeaturePoints(name, Feature1, Feature2, which, errs, out pts))
            {
                return false;
            }
            // The largest sphere inside the points of both features (maximum inscribed).
            Vec3 centre;
            double radius;
            if (!FittingKernel.FitSphere(pts, FitTechnique.MaximumInscribed, null, null, out centre, out radius) || radius <= Construction1.Tiny)
            {
                return Construct2.Fail(errs, name + ": the points of the two features do not hold a sphere.");
            }
            Construction1.SetSphere(this, which, centre, radius);
            return true;
        }
    }

    /// <summary>Reference plane: given by its nominal, which is also its actual.</summary>
    internal class ReferencePlaneState : SimplePlaneState
    {
        internal double[] NomLongitude = new double[3];
        internal double NomLength;
        internal double NomWidth;

        /// <summary>
        /// The nominal is the actual: a consumer asking for the actual gets the nominal as it is now.
        /// </summary>
        internal override unsafe bool Ensure(GDTActualNominal which, CCommandErrorQueue* errs)
        {
            SetActual(Nominal);
            return true;
        }

        /// <summary>
        /// A reference plane is given, not computed: its nominal is its actual, stored as such.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            SetActual(Nominal);
            return true;
        }
    }

    /// <summary>Reference point: given by its nominal, which is also its actual.</summary>
    internal class ReferencePointState : SimplePointState
    {

        /// <summary>
        /// The nominal is the actual: a consumer asking for the actual gets the nominal as it is now.
        /// </summary>
        internal override unsafe bool Ensure(GDTActualNominal which, CCommandErrorQueue* errs)
        {
            SetActual(Nominal);
            return true;
        }

        /// <summary>
        /// A reference point is given, not computed: its nominal is its actual, stored as such.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            SetActual(Nominal);
            return true;
        }
    }

    /// <summary>Reference line: given by its nominal, which is also its actual.</summary>
    internal class ReferenceLineState : SimpleLineState
    {
        internal double NomLength;

        /// <summary>
        /// The nominal is the actual: a consumer asking for the actual gets the nominal as it is now.
        /// </summary>
        internal override unsafe bool Ensure(GDTActualNominal which, CCommandErrorQueue* errs)
        {
            SetActual(Nominal);
            return true;
        }

        /// <summary>
        /// A reference line is given, not computed: its nominal is its actual, stored as such.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            SetActual(Nominal);
            return true;
        }
    }
}
