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
using System;
using System.Runtime.InteropServices;
using GDTAnalysis;

internal partial class Module1
{
    /// <summary>
    /// The Compute of the feature state behind p; false for a null or released block.
    /// </summary>
    private static unsafe bool ComputeConstruction1(void* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        FeatureState state = GetState<FeatureState>(p);
        return state != null && state.Compute(which, errs, cfg);
    }

    // ---- best fit arc and circle ----

    internal static unsafe CGDTBestfitArc* ConstructBestfitArc(CGDTBestfitArc* p)
    {
        return AttachState(p, new BestfitArcState());
    }

    internal static unsafe bool ComputeBestfitCircle(IGDTBestfitCircle* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction1(p, which, errs, cfg);
    }

    // ---- best fit cone: kzm construct, kzn compute, kzy IsAxisExtrapolated ----

    internal static unsafe CGDTBestfitCone* kzm(CGDTBestfitCone* p)
    {
        return AttachState(p, new BestfitConeState());
    }

    internal static unsafe bool kzn(IGDTBestfitCone* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction1(p, which, errs, cfg);
    }

    internal static unsafe bool kzy(IGDTBestfitCone* p)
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

    // ---- best fit cylinder: kzz construct, laa compute, laj IsAxisExtrapolated ----

    internal static unsafe CGDTBestfitCylinder* kzz(CGDTBestfitCylinder* p)
    {
        return AttachState(p, new BestfitCylinderState());
    }

    internal static unsafe bool laa(IGDTBestfitCylinder* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction1(p, which, errs, cfg);
    }

    internal static unsafe bool laj(IGDTBestfitCylinder* p)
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
        return ComputeConstruction1(p, which, errs, cfg);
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
        return ComputeConstruction1(p, which, errs, cfg);
    }

    // ---- best fit torus ----

    internal static unsafe CGDTBestfitTorus* ConstructBestfitTorus(CGDTBestfitTorus* p)
    {
        return AttachState(p, new BestfitTorusState());
    }

    internal static unsafe bool ComputeBestfitTorus(IGDTBestfitTorus* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction1(p, which, errs, cfg);
    }

    // ---- best fit closed slot ----

    internal static unsafe CGDTBestfitClosedSlot* ConstructBestfitClosedSlot(CGDTBestfitClosedSlot* p)
    {
        return AttachState(p, new BestfitClosedSlotState());
    }

    // ---- centroid circle: lby construct, lbz compute ----

    internal static unsafe CGDTCentroidCircle* lby(CGDTCentroidCircle* p)
    {
        return AttachState(p, new CentroidCircleState());
    }

    internal static unsafe bool lbz(IGDTCentroidCircle* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction1(p, which, errs, cfg);
    }

    // ---- centroid point ----

    internal static unsafe CGDTCentroidPoint* ConstructCentroidPoint(CGDTCentroidPoint* p)
    {
        return AttachState(p, new CentroidPointState());
    }

    internal static unsafe bool ComputeCentroidPoint(IGDTCentroidPoint* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction1(p, which, errs, cfg);
    }

    // ---- mid line ----

    internal static unsafe CGDTMidLine* CGDTMidLine_Constructor(CGDTMidLine* p)
    {
        return AttachState(p, new MidLineState());
    }

    internal static unsafe bool IGDTMidLine_Compute(IGDTMidLine* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction1(p, which, errs, cfg);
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

    // ---- corner point: lmj construct, lmk compute ----

    internal static unsafe CGDTCornerPoint* lmj(CGDTCornerPoint* p)
    {
        return AttachState(p, new CornerPointState());
    }

    internal static unsafe bool lmk(IGDTCornerPoint* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction1(p, which, errs, cfg);
    }

    // ---- curve point: lob construct, loc compute ----

    internal static unsafe CGDTCurvePoint* lob(CGDTCurvePoint* p)
    {
        return AttachState(p, new CurvePointState());
    }

    internal static unsafe bool loc(IGDTCurvePoint* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction1(p, which, errs, cfg);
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

    // ---- gage distance line: ltt construct, ltu compute, ltx LastLocation ----

    internal static unsafe CGDTGageDistanceLine* ltt(CGDTGageDistanceLine* p)
    {
        return AttachState(p, new GageDistanceLineState());
    }

    internal static unsafe bool ltu(IGDTGageDistanceLine* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return ComputeConstruction1(p, which, errs, cfg);
    }

    internal static unsafe bool ltx(IGDTGageDistanceLine* p)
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
            FeatureState state = Module1.GetState<FeatureState>(p);
            return state != null && state.Compute(which, errs, cfg);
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
            FeatureState state = Module1.GetState<FeatureState>(m_state);
            return state != null && state.Compute(which, errs, cfg);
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
            FeatureState state = Module1.GetState<FeatureState>(m_state);
            return state != null && state.Compute(which, errs, cfg);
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
            MidPlaneState state = State;
            return state != null && state.Compute(which, errs, cfg);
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
            ExtremePointState state = State;
            return state != null && state.Compute(which, errs, cfg);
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
            FeatureState state = Module1.GetState<FeatureState>(m_state);
            return state != null && state.Compute(which, errs, cfg);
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
            ConeCircleState state = State;
            return state != null && state.Compute(which, errs, cfg);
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
            ConeSphereState state = State;
            return state != null && state.Compute(which, errs, cfg);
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
            MaximumSphereState state = State;
            return state != null && state.Compute(which, errs, cfg);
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
            throw new NotImplementedException("#5");
        }
    }

    /// <summary>Best fit arc: a best fit circle over the angular range of its points.</summary>
    internal class BestfitArcState : BestfitCircleState
    {
        /// <summary>An arc takes the annotations of an arc, not of a full circle.</summary>
        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Arc; } }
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
            throw new NotImplementedException("#5");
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
            throw new NotImplementedException("#5");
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
            throw new NotImplementedException("#5");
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
            throw new NotImplementedException("#5");
        }
    }

    internal class BestfitSphereState : SimpleSphereState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#5");
        }
    }

    internal class BestfitTorusState : SimpleTorusState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#5");
        }
    }

    internal class BestfitEllipseState : SimpleEllipseState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#5");
        }
    }

    internal class BestfitClosedSlotState : SimpleClosedSlotState
    {
        internal int EvalTech;
        internal int RequiredSolvedAs;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#5");
        }
    }

    /// <summary>Centroid circle: the circle through the centroid of a feature's points.</summary>
    internal class CentroidCircleState : SimpleCircleState
    {
        internal AppliedFeatureData CentroidFeature;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#5");
        }
    }

    /// <summary>Centroid point: the centroid of a feature's points.</summary>
    internal class CentroidPointState : SimplePointState
    {
        internal AppliedFeatureData PointFeature;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#5");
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
            throw new NotImplementedException("#5");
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
            throw new NotImplementedException("#5");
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
            throw new NotImplementedException("#5");
        }
    }

    /// <summary>Corner point: the intersection of three planes.</summary>
    internal class CornerPointState : SimplePointState
    {
        internal AppliedFeatureData[] PlaneFeatures = new AppliedFeatureData[3];

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#5");
        }
    }

    /// <summary>Vertex point: the apex of a cone.</summary>
    internal class VertexPointState : SimplePointState
    {
        internal AppliedFeatureData ConeFeature;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#5");
        }
    }

    /// <summary>Curve point: the point of a curve between two points.</summary>
    internal class CurvePointState : SimplePointState
    {
        internal AppliedFeatureData PointFeature1;
        internal AppliedFeatureData PointFeature2;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#5");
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
            throw new NotImplementedException("#5");
        }
    }

    /// <summary>Cone sphere: the gage ball of a diameter seated in a cone.</summary>
    internal class ConeSphereState : SimpleSphereState
    {
        internal FeatureState ConeFeature;
        internal double Diameter;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#5");
        }
    }

    /// <summary>Gage distance line: the line between two features at a gage location.</summary>
    internal class GageDistanceLineState : SimpleLineState
    {
        internal double NomLength;
        internal AppliedFeatureData Feature1;
        internal AppliedFeatureData Feature2;
        internal bool LastLocation = true;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#5");
        }
    }

    /// <summary>Maximum inscribed sphere between two features.</summary>
    internal class MaximumSphereState : SimpleSphereState
    {
        internal AppliedFeatureData Feature1;
        internal AppliedFeatureData Feature2;

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#5");
        }
    }

    /// <summary>Reference plane: given by its nominal, which is also its actual.</summary>
    internal class ReferencePlaneState : SimplePlaneState
    {
        internal double[] NomLongitude = new double[3];
        internal double NomLength;
        internal double NomWidth;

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
        /// A reference line is given, not computed: its nominal is its actual, stored as such.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            SetActual(Nominal);
            return true;
        }
    }
}
