// C# replacement of the native core (namespace GDTAnalysis): the measured features (point, edge
// point, line, axis, plane, circle, arc, ellipse, cylinder, cone, sphere, torus, closed slots, open
// slot, hexagon, notch, chamfer, fillet, curve, surface, surface of revolution) and the two
// constructions that share their file (mid point, minimum sphere).
//
// Each CGDT<Class> block holds the handle of a <Class>State (see Memory.cs). The state keeps the
// options and nominals the managed wrapper sets (technique, required solved-as, flags, nominal
// geometry as plain numbers) and answers IsValidFor from the kind of feature. The fit itself
// (Compute) belongs to issue #4, the mid point and minimum sphere constructions to issue #5.
using System;
using GDTAnalysis;

internal partial class Module1
{
    internal static unsafe CGDTPoint* ConstructPoint(CGDTPoint* p)
    {
        return AttachState(p, new PointState());
    }

    internal static unsafe CGDTEdgePoint* ConstructEdgePoint(CGDTEdgePoint* p)
    {
        return AttachState(p, new EdgePointState());
    }

    internal static unsafe CGDTLine* ConstructLine(CGDTLine* p)
    {
        return AttachState(p, new LineState());
    }

    internal static unsafe CGDTAxis* ConstructAxis(CGDTAxis* p)
    {
        return AttachState(p, new AxisState());
    }

    internal static unsafe bool IsAxisExtrapolated(IGDTAxis* p)
    {
        return GetState<AxisState>(p).IsAxisExtrapolated;
    }

    internal static unsafe void SetAxisExtrapolated(IGDTAxis* p, bool value)
    {
        GetState<AxisState>(p).IsAxisExtrapolated = value;
    }

    internal static unsafe CGDTPlane* ConstructCGDTPlane(CGDTPlane* p)
    {
        return AttachState(p, new PlaneState());
    }

    internal static unsafe CGDTCircle* ConstructCircle(CGDTCircle* p)
    {
        return AttachState(p, new CircleState());
    }

    /// <summary>
    /// IGDTCircle::IsThreaded, shared by the circle and the arc.
    /// </summary>
    internal static unsafe bool IsCircleThreaded(IGDTCircle* p)
    {
        return GetState<CircleState>(p).IsThreaded;
    }

    internal static unsafe void SetCircleThreaded(IGDTCircle* p, bool value)
    {
        GetState<CircleState>(p).IsThreaded = value;
    }

    internal static unsafe CGDTArc* ConstructGDTArc(CGDTArc* p)
    {
        return AttachState(p, new ArcState());
    }

    internal static unsafe CGDTEllipse* ConstructEllipse(CGDTEllipse* p)
    {
        return AttachState(p, new EllipseState());
    }

    /// <summary>
    /// Constructs a CGDTCylinder in place.
    /// </summary>
    internal static unsafe CGDTCylinder* log(CGDTCylinder* p)
    {
        return AttachState(p, new CylinderState());
    }

    /// <summary>
    /// IGDTCylinder::IsThreaded.
    /// </summary>
    internal static unsafe bool loi(IGDTCylinder* p)
    {
        return GetState<CylinderState>(p).IsThreaded;
    }

    /// <summary>
    /// IGDTCylinder::IsAxisExtrapolated.
    /// </summary>
    internal static unsafe bool loj(IGDTCylinder* p)
    {
        return GetState<CylinderState>(p).IsAxisExtrapolated;
    }

    /// <summary>
    /// IGDTCylinder::IsBlind.
    /// </summary>
    internal static unsafe bool lok(IGDTCylinder* p)
    {
        return GetState<CylinderState>(p).IsBlind;
    }

    internal static unsafe void SetCylinderThreaded(IGDTCylinder* p, bool value)
    {
        GetState<CylinderState>(p).IsThreaded = value;
    }

    internal static unsafe void SetCylinderAxisExtrapolated(IGDTCylinder* p, bool value)
    {
        GetState<CylinderState>(p).IsAxisExtrapolated = value;
    }

    internal static unsafe void SetCylinderBlind(IGDTCylinder* p, bool value)
    {
        GetState<CylinderState>(p).IsBlind = value;
    }

    /// <summary>
    /// Constructs a CGDTSphere in place.
    /// </summary>
    internal static unsafe CGDTSphere* mdk(CGDTSphere* p)
    {
        return AttachState(p, new SphereState());
    }

    internal static unsafe CGDTClosedSlot* ConstructClosedSlot(CGDTClosedSlot* p)
    {
        return AttachState(p, new ClosedSlotState());
    }

    internal static unsafe CGDTClosedSlot3D* ConstructClosedSlot3D(CGDTClosedSlot3D* p)
    {
        return AttachState(p, new ClosedSlot3DState());
    }

    internal static unsafe CGDTOpenSlot* ConstructOpenSlot(CGDTOpenSlot* p)
    {
        return AttachState(p, new OpenSlotState());
    }

    /// <summary>
    /// Constructs a CGDTMidPoint in place.
    /// </summary>
    internal static unsafe CGDTMidPoint* lvr(CGDTMidPoint* p)
    {
        return AttachState(p, new MidPointState());
    }

    /// <summary>
    /// IGDTMidPoint::Compute.
    /// </summary>
    internal static unsafe bool lvs(IGDTMidPoint* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return GetState<MidPointState>(p).Compute(which, errs, cfg);
    }

    /// <summary>
    /// Constructs a CGDTMinimumSphere in place.
    /// </summary>
    internal static unsafe CGDTMinimumSphere* lvw(CGDTMinimumSphere* p)
    {
        return AttachState(p, new MinimumSphereState());
    }

    /// <summary>
    /// IGDTMinimumSphere::Compute.
    /// </summary>
    internal static unsafe bool lvx(IGDTMinimumSphere* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return GetState<MinimumSphereState>(p).Compute(which, errs, cfg);
    }

    /// <summary>
    /// Constructs a CGDTNotch in place.
    /// </summary>
    internal static unsafe CGDTNotch* lvz(CGDTNotch* p)
    {
        return AttachState(p, new NotchState());
    }

    internal static unsafe CGDTChamfer* ConstructChamfer(CGDTChamfer* p)
    {
        return AttachState(p, new ChamferState());
    }

    internal static unsafe CGDTCurve* ConstructCurve(CGDTCurve* p)
    {
        return AttachState(p, new CurveState());
    }

    /// <summary>
    /// Constructs a CGDTSurface in place.
    /// </summary>
    internal static unsafe CGDTSurface* men(CGDTSurface* p)
    {
        return AttachState(p, new SurfaceState());
    }

    /// <summary>
    /// CGDTSurface::DatumDefinitionType.
    /// </summary>
    internal static unsafe int mev(CGDTSurface* p)
    {
        return GetState<SurfaceState>(p).DatumDefinitionType;
    }

    /// <summary>
    /// Constructs a CGDTSurfaceOfRevolution in place.
    /// </summary>
    internal static unsafe CGDTSurfaceOfRevolution* mfe(CGDTSurfaceOfRevolution* p)
    {
        return AttachState(p, new SurfaceOfRevolutionState());
    }
}

namespace GDTAnalysis
{
    public unsafe partial struct CGDTPoint
    {
        public IntPtr m_state;

        private PointState State { get { return Module1.GetState<PointState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }
    }

    public unsafe partial struct CGDTEdgePoint
    {
        public IntPtr m_state;

        private EdgePointState State { get { return Module1.GetState<EdgePointState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public double[] NomPoint { get { return State.NomPoint; } set { State.NomPoint = value; } }

        public double[] NomVector { get { return State.NomVector; } set { State.NomVector = value; } }

        public double[] NomAdjacentSurfaceVector { get { return State.NomAdjacentSurfaceVector; } set { State.NomAdjacentSurfaceVector = value; } }
    }

    public unsafe partial struct CGDTLine
    {
        public IntPtr m_state;

        private LineState State { get { return Module1.GetState<LineState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public double NomLength { get { return State.NomLength; } set { State.NomLength = value; } }

        public double[] NomOrigin { get { return State.NomOrigin; } set { State.NomOrigin = value; } }

        public double[] NomNormal { get { return State.NomNormal; } set { State.NomNormal = value; } }

        public double[] NomProjectionPlane { get { return State.NomProjectionPlane; } set { State.NomProjectionPlane = value; } }
    }

    public unsafe partial struct CGDTAxis
    {
        public IntPtr m_state;

        private AxisState State { get { return Module1.GetState<AxisState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public double[] NomTop { get { return State.NomTop; } set { State.NomTop = value; } }

        public double[] NomBottom { get { return State.NomBottom; } set { State.NomBottom = value; } }
    }

    public unsafe partial struct IGDTAxis
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTPlane
    {
        public IntPtr m_state;

        private PlaneState State { get { return Module1.GetState<PlaneState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public double NomLength { get { return State.NomLength; } set { State.NomLength = value; } }

        public double NomWidth { get { return State.NomWidth; } set { State.NomWidth = value; } }

        public double[] NomOrigin { get { return State.NomOrigin; } set { State.NomOrigin = value; } }

        public double[] NomLongitude { get { return State.NomLongitude; } set { State.NomLongitude = value; } }

        public double[] NomProjectedZoneDirection { get { return State.NomProjectedZoneDirection; } set { State.NomProjectedZoneDirection = value; } }
    }

    public unsafe partial struct IGDTCircle
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCircle
    {
        public IntPtr m_state;

        private CircleState State { get { return Module1.GetState<CircleState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; } }

        public string ThreadDesignation { get { return State.ThreadDesignation; } set { State.ThreadDesignation = value; } }

        public double[] NomProjectionPlane { get { return State.NomProjectionPlane; } set { State.NomProjectionPlane = value; } }
    }

    public unsafe partial struct CGDTArc
    {
        public IntPtr m_state;

        private ArcState State { get { return Module1.GetState<ArcState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; } }

        public double[] NomProjectionPlane { get { return State.NomProjectionPlane; } set { State.NomProjectionPlane = value; } }
    }

    public unsafe partial struct CGDTEllipse
    {
        public IntPtr m_state;

        private EllipseState State { get { return Module1.GetState<EllipseState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; } }
    }

    public unsafe partial struct IGDTCylinder
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCylinder
    {
        public IntPtr m_state;

        private CylinderState State { get { return Module1.GetState<CylinderState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; } }

        public double ThreadDepth { get { return State.ThreadDepth; } set { State.ThreadDepth = value; } }

        public string ThreadDesignation { get { return State.ThreadDesignation; } set { State.ThreadDesignation = value; } }

        public double[] NomTop { get { return State.NomTop; } set { State.NomTop = value; } }

        public double[] NomBottom { get { return State.NomBottom; } set { State.NomBottom = value; } }
    }

    public unsafe partial struct CGDTCone
    {
        public IntPtr m_state;

        private ConeState State { get { return Module1.GetState<ConeState>(m_state); } }

        /// <summary>
        /// Constructs a CGDTCone in place.
        /// </summary>
        public static CGDTCone* Construct(CGDTCone* p)
        {
            return Module1.AttachState(p, new ConeState());
        }

        public bool IsInner()
        {
            return State.IsInner;
        }

        public void SetIsInner(bool value)
        {
            State.IsInner = value;
        }

        public bool IsAxisExtrapolated()
        {
            return State.IsAxisExtrapolated;
        }

        public void SetIsAxisExtrapolated(bool value)
        {
            State.IsAxisExtrapolated = value;
        }

        public bool IsThreaded()
        {
            return State.IsThreaded;
        }

        public void SetIsThreaded(bool value)
        {
            State.IsThreaded = value;
        }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public double ThreadDepth { get { return State.ThreadDepth; } set { State.ThreadDepth = value; } }

        public string ThreadDesignation { get { return State.ThreadDesignation; } set { State.ThreadDesignation = value; } }

        public double[] NomTop { get { return State.NomTop; } set { State.NomTop = value; } }

        public double[] NomBottom { get { return State.NomBottom; } set { State.NomBottom = value; } }
    }

    public unsafe partial struct CGDTSphere
    {
        public IntPtr m_state;

        private SphereState State { get { return Module1.GetState<SphereState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; } }
    }

    public unsafe partial struct CGDTTorus
    {
        public IntPtr m_state;

        private TorusState State { get { return Module1.GetState<TorusState>(m_state); } }

        /// <summary>
        /// new CGDTTorus: allocates a block of the given size and constructs the torus in it.
        /// </summary>
        public static CGDTTorus* @new(uint size)
        {
            CGDTTorus* p = (CGDTTorus*)Module1.@new(size);
            return Module1.AttachState(p, new TorusState());
        }

        public bool IsInner()
        {
            return State.IsInner;
        }

        public void SetIsInner(bool value)
        {
            State.IsInner = value;
        }

        /// <summary>
        /// Drops one reference; the last one destroys the torus and frees its 840-byte block.
        /// </summary>
        public uint Release()
        {
            TorusState s = State;
            if (s == null)
            {
                return 0;
            }
            if (--s.RefCount > 0)
            {
                return (uint)s.RefCount;
            }
            Module1.ReleaseObject((void*)s.Self, 840UL);
            return 0;
        }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }
    }

    public unsafe partial struct CGDTClosedSlot
    {
        public IntPtr m_state;

        private ClosedSlotState State { get { return Module1.GetState<ClosedSlotState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; } }

        public double[] NomProjectionPlane { get { return State.NomProjectionPlane; } set { State.NomProjectionPlane = value; } }
    }

    public unsafe partial struct CGDTClosedSlot3D
    {
        public IntPtr m_state;

        private ClosedSlot3DState State { get { return Module1.GetState<ClosedSlot3DState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; } }

        public double[] NomTop { get { return State.NomTop; } set { State.NomTop = value; } }

        public double[] NomBottom { get { return State.NomBottom; } set { State.NomBottom = value; } }
    }

    public unsafe partial struct CGDTOpenSlot
    {
        public IntPtr m_state;

        private OpenSlotState State { get { return Module1.GetState<OpenSlotState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; } }

        public int Dimension { get { return State.Dimension; } set { State.Dimension = value; } }

        public double NomLength { get { return State.NomLength; } set { State.NomLength = value; } }

        public double NomHeight { get { return State.NomHeight; } set { State.NomHeight = value; } }

        public double[] NomOpenSlot { get { return State.NomOpenSlot; } set { State.NomOpenSlot = value; } }

        public double[] NomOrigin { get { return State.NomOrigin; } set { State.NomOrigin = value; } }

        public double[] NomLongitude { get { return State.NomLongitude; } set { State.NomLongitude = value; } }

        public double[] NomProjectedZoneDirection { get { return State.NomProjectedZoneDirection; } set { State.NomProjectedZoneDirection = value; } }
    }

    public unsafe partial struct CGDTHexagon
    {
        public IntPtr m_state;

        private HexagonState State { get { return Module1.GetState<HexagonState>(m_state); } }

        /// <summary>
        /// Constructs the hexagon in this block and returns the block.
        /// </summary>
        public CGDTHexagon* Construct()
        {
            fixed (CGDTHexagon* p = &this)
            {
                return Module1.AttachState(p, new HexagonState());
            }
        }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; } }
    }

    public unsafe partial struct IGDTMidPoint
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTMidPoint
    {
        public IntPtr m_state;

        private MidPointState State { get { return Module1.GetState<MidPointState>(m_state); } }

        public void SetPointFeature1(IGDTFeature* feature, GDTActualNominal which)
        {
            State.PointFeature1 = Module1.GetState<FeatureState>(feature);
            State.PointFeature1Which = which;
        }

        public void SetPointFeature2(IGDTFeature* feature, GDTActualNominal which)
        {
            State.PointFeature2 = Module1.GetState<FeatureState>(feature);
            State.PointFeature2Which = which;
        }
    }

    public unsafe partial struct IGDTMinimumSphere
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTMinimumSphere
    {
        public IntPtr m_state;

        private MinimumSphereState State { get { return Module1.GetState<MinimumSphereState>(m_state); } }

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

    public unsafe partial struct CGDTNotch
    {
        public IntPtr m_state;

        private NotchState State { get { return Module1.GetState<NotchState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; } }

        public double[] NomBottom { get { return State.NomBottom; } set { State.NomBottom = value; } }

        public void SetTopReferenceFeature(IGDTFeature* feature)
        {
            State.TopReferenceFeature = Module1.GetState<FeatureState>(feature);
        }

        public void SetOpenSideReferenceFeature(IGDTFeature* feature)
        {
            State.OpenSideReferenceFeature = Module1.GetState<FeatureState>(feature);
        }
    }

    public unsafe partial struct CGDTChamfer
    {
        public IntPtr m_state;

        private ChamferState State { get { return Module1.GetState<ChamferState>(m_state); } }

        public int Type { get { return State.Type; } set { State.Type = value; } }

        public int AngleType { get { return State.AngleType; } set { State.AngleType = value; } }

        public double NomDistance1 { get { return State.NomDistance1; } set { State.NomDistance1 = value; } }

        public double NomDistance2 { get { return State.NomDistance2; } set { State.NomDistance2 = value; } }

        public double NomAngle { get { return State.NomAngle; } set { State.NomAngle = value; } }
    }

    public unsafe partial struct IGDTFillet
    {
        public IntPtr m_state;

        private FilletState State { get { return Module1.GetState<FilletState>(m_state); } }

        public bool IsInner()
        {
            return State.IsInner;
        }

        public void SetIsInner(bool value)
        {
            State.IsInner = value;
        }

        public double Radius()
        {
            return State.Radius;
        }

        public void SetRadius(double value)
        {
            State.Radius = value;
        }
    }

    public unsafe partial struct CGDTFillet
    {
        public IntPtr m_state;

        /// <summary>
        /// Constructs the fillet in this block and returns the block.
        /// </summary>
        public CGDTFillet* Construct()
        {
            fixed (CGDTFillet* p = &this)
            {
                return Module1.AttachState(p, new FilletState());
            }
        }
    }

    public unsafe partial struct CGDTCurve
    {
        public IntPtr m_state;

        private CurveState State { get { return Module1.GetState<CurveState>(m_state); } }

        public double[] NomProjectionPlane { get { return State.NomProjectionPlane; } set { State.NomProjectionPlane = value; } }
    }

    /// <summary>
    /// The native side of a CAD projector handed to a profile feature (IProfileCadProject).
    /// </summary>
    public unsafe partial struct ProfileCadProjector
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTSurface
    {
        public IntPtr m_state;

        private SurfaceState State { get { return Module1.GetState<SurfaceState>(m_state); } }

        public int DatumSurfaceEvaluationTechnique { get { return State.DatumSurfaceEvaluationTechnique; } set { State.DatumSurfaceEvaluationTechnique = value; } }

        public double[] NominalDatumPlane { get { return State.NominalDatumPlane; } set { State.NominalDatumPlane = value; } }

        public double[] NominalDatumLine { get { return State.NominalDatumLine; } set { State.NominalDatumLine = value; } }

        public double[] DatumDefinitionTransform { get { return State.DatumDefinitionTransform; } }

        /// <summary>
        /// Sets the datum definition type together with its transform (rotation rows, then the
        /// translation: 12 numbers).
        /// </summary>
        public void SetDatumDefinition(int type, double[] transform)
        {
            State.DatumDefinitionType = type;
            State.DatumDefinitionTransform = transform;
        }
    }

    public unsafe partial struct CGDTSurfaceOfRevolution
    {
        public IntPtr m_state;

        private SurfaceOfRevolutionState State { get { return Module1.GetState<SurfaceOfRevolutionState>(m_state); } }

        public double[] NomAxis { get { return State.NomAxis; } set { State.NomAxis = value; } }
    }

    /// <summary>
    /// The annotations that apply to each kind of measured feature (IGDTFeature::IsValidFor), after
    /// the usual GD&amp;T applicability: form tolerances to the form they control, size to features
    /// of size, orientation and location to features with a direction or a centre, profiles to
    /// lines and surfaces.
    /// </summary>
    internal static class MeasuredApplicability
    {
        internal static readonly GDTIdentifier[] Point =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C,
            GDTIdentifier.GDT_SURFACE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] EdgePoint =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C,
            GDTIdentifier.GDT_SURFACE_PROFILE_C, GDTIdentifier.GDT_LINE_PROFILE_C,
            GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Line =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_STRAIGHTNESS_C, GDTIdentifier.GDT_PARALLELISM_C,
            GDTIdentifier.GDT_PERPENDICULARITY_C, GDTIdentifier.GDT_ANGULARITY_C, GDTIdentifier.GDT_POSITION_C,
            GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C,
            GDTIdentifier.GDT_LENGTH_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_ANGLE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Axis =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_STRAIGHTNESS_C, GDTIdentifier.GDT_PARALLELISM_C,
            GDTIdentifier.GDT_PERPENDICULARITY_C, GDTIdentifier.GDT_ANGULARITY_C, GDTIdentifier.GDT_POSITION_C,
            GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_CONCENTRICITY_C, GDTIdentifier.GDT_LENGTH_C,
            GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_ANGLE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Plane =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_FLATNESS_C, GDTIdentifier.GDT_STRAIGHTNESS_C,
            GDTIdentifier.GDT_PARALLELISM_C, GDTIdentifier.GDT_PERPENDICULARITY_C, GDTIdentifier.GDT_ANGULARITY_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C, GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C,
            GDTIdentifier.GDT_CIRCULAR_RUNOUT_C, GDTIdentifier.GDT_TOTAL_RUNOUT_C, GDTIdentifier.GDT_LENGTH_C,
            GDTIdentifier.GDT_WIDTH_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_ANGLE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C, GDTIdentifier.GDT_TANGENCY_C,
            GDTIdentifier.GDT_SURFACE_FINISH_C, GDTIdentifier.GDT_ROUGHNESS_C
        };

        internal static readonly GDTIdentifier[] Circle =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_DIAMETER_C, GDTIdentifier.GDT_RADIUS_C,
            GDTIdentifier.GDT_CIRCULARITY_C, GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C,
            GDTIdentifier.GDT_CONCENTRICITY_C, GDTIdentifier.GDT_CIRCULAR_RUNOUT_C, GDTIdentifier.GDT_LINE_PROFILE_C,
            GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Arc =
        {
            GDTIdentifier.GDT_DIAMETER_C, GDTIdentifier.GDT_RADIUS_C, GDTIdentifier.GDT_CIRCULARITY_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_CIRCULAR_RUNOUT_C,
            GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Ellipse =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_LENGTH_C, GDTIdentifier.GDT_WIDTH_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_LINE_PROFILE_C,
            GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Cylinder =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_DIAMETER_C, GDTIdentifier.GDT_RADIUS_C,
            GDTIdentifier.GDT_CYLINDRICITY_C, GDTIdentifier.GDT_CIRCULARITY_C, GDTIdentifier.GDT_STRAIGHTNESS_C,
            GDTIdentifier.GDT_PARALLELISM_C, GDTIdentifier.GDT_PERPENDICULARITY_C, GDTIdentifier.GDT_ANGULARITY_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_CONCENTRICITY_C,
            GDTIdentifier.GDT_CIRCULAR_RUNOUT_C, GDTIdentifier.GDT_TOTAL_RUNOUT_C, GDTIdentifier.GDT_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C, GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_LENGTH_C,
            GDTIdentifier.GDT_DEPTH_C, GDTIdentifier.GDT_COUNTERBORE_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_ANGLE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C,
            GDTIdentifier.GDT_SURFACE_FINISH_C, GDTIdentifier.GDT_ROUGHNESS_C
        };

        internal static readonly GDTIdentifier[] Cone =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_CONE_ANGLE_C, GDTIdentifier.GDT_DIAMETER_C,
            GDTIdentifier.GDT_CIRCULARITY_C, GDTIdentifier.GDT_STRAIGHTNESS_C, GDTIdentifier.GDT_PARALLELISM_C,
            GDTIdentifier.GDT_PERPENDICULARITY_C, GDTIdentifier.GDT_ANGULARITY_C, GDTIdentifier.GDT_POSITION_C,
            GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_CONCENTRICITY_C, GDTIdentifier.GDT_CIRCULAR_RUNOUT_C,
            GDTIdentifier.GDT_TOTAL_RUNOUT_C, GDTIdentifier.GDT_SURFACE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_COUNTERSINK_ANGLE_C, GDTIdentifier.GDT_COUNTERSINK_DIAMETER_C,
            GDTIdentifier.GDT_DEPTH_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_ANGLE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C, GDTIdentifier.GDT_SURFACE_FINISH_C,
            GDTIdentifier.GDT_ROUGHNESS_C
        };

        internal static readonly GDTIdentifier[] Sphere =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_DIAMETER_C, GDTIdentifier.GDT_RADIUS_C,
            GDTIdentifier.GDT_CIRCULARITY_C, GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C,
            GDTIdentifier.GDT_CONCENTRICITY_C, GDTIdentifier.GDT_CIRCULAR_RUNOUT_C, GDTIdentifier.GDT_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Torus =
        {
            GDTIdentifier.GDT_DIAMETER_C, GDTIdentifier.GDT_RADIUS_C, GDTIdentifier.GDT_CIRCULARITY_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_CIRCULAR_RUNOUT_C, GDTIdentifier.GDT_TOTAL_RUNOUT_C,
            GDTIdentifier.GDT_SURFACE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C, GDTIdentifier.GDT_LINE_PROFILE_C,
            GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] ClosedSlot =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_WIDTH_C, GDTIdentifier.GDT_LENGTH_C, GDTIdentifier.GDT_RADIUS_C,
            GDTIdentifier.GDT_PARALLELISM_C, GDTIdentifier.GDT_PERPENDICULARITY_C, GDTIdentifier.GDT_ANGULARITY_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_CENTRAL_SYMMETRY_C,
            GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] ClosedSlot3D =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_WIDTH_C, GDTIdentifier.GDT_LENGTH_C, GDTIdentifier.GDT_RADIUS_C,
            GDTIdentifier.GDT_DEPTH_C, GDTIdentifier.GDT_PARALLELISM_C, GDTIdentifier.GDT_PERPENDICULARITY_C,
            GDTIdentifier.GDT_ANGULARITY_C, GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C,
            GDTIdentifier.GDT_CENTRAL_SYMMETRY_C, GDTIdentifier.GDT_SURFACE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] OpenSlot =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_WIDTH_C, GDTIdentifier.GDT_LENGTH_C, GDTIdentifier.GDT_DEPTH_C,
            GDTIdentifier.GDT_PARALLELISM_C, GDTIdentifier.GDT_PERPENDICULARITY_C, GDTIdentifier.GDT_ANGULARITY_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_CENTRAL_SYMMETRY_C,
            GDTIdentifier.GDT_SURFACE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Hexagon =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_WIDTH_C, GDTIdentifier.GDT_POSITION_C,
            GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_CENTRAL_SYMMETRY_C, GDTIdentifier.GDT_LINE_PROFILE_C,
            GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Notch =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_WIDTH_C, GDTIdentifier.GDT_LENGTH_C, GDTIdentifier.GDT_DEPTH_C,
            GDTIdentifier.GDT_PARALLELISM_C, GDTIdentifier.GDT_PERPENDICULARITY_C, GDTIdentifier.GDT_ANGULARITY_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_CENTRAL_SYMMETRY_C,
            GDTIdentifier.GDT_SURFACE_PROFILE_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Chamfer =
        {
            GDTIdentifier.GDT_CHAMFER_DIMENSION_C, GDTIdentifier.GDT_SURFACE_PROFILE_C, GDTIdentifier.GDT_LINE_PROFILE_C,
            GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_ANGLE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Fillet =
        {
            GDTIdentifier.GDT_RADIUS_C, GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Curve =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C,
            GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C, GDTIdentifier.GDT_SURFACE_FINISH_C,
            GDTIdentifier.GDT_ROUGHNESS_C
        };

        internal static readonly GDTIdentifier[] Surface =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_SURFACE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COR_TOL_C, GDTIdentifier.GDT_SURFACE_FINISH_C, GDTIdentifier.GDT_ROUGHNESS_C
        };

        internal static readonly GDTIdentifier[] SurfaceOfRevolution =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_SURFACE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_CIRCULARITY_C, GDTIdentifier.GDT_CIRCULAR_RUNOUT_C,
            GDTIdentifier.GDT_TOTAL_RUNOUT_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C,
            GDTIdentifier.GDT_SURFACE_FINISH_C, GDTIdentifier.GDT_ROUGHNESS_C
        };

        internal static bool Contains(GDTIdentifier[] kinds, GDTIdentifier id)
        {
            return Array.IndexOf(kinds, id) >= 0;
        }
    }

    internal class PointState : SimplePointState
    {
        internal int EvalTech;
        internal int SolvedAs;

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Point, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class EdgePointState : FeatureState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal double[] NomPoint = new double[3];
        internal double[] NomVector = new double[3];
        internal double[] NomAdjacentSurfaceVector = new double[3];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.EdgePoint, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class LineState : SimpleLineState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal double NomLength;
        internal double[] NomOrigin = new double[3];
        internal double[] NomNormal = new double[3];
        internal double[] NomProjectionPlane = new double[6];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Line, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class AxisState : SimpleLineState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsAxisExtrapolated;
        internal double[] NomTop = new double[6];
        internal double[] NomBottom = new double[6];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Axis, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class PlaneState : SimplePlaneState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal double NomLength;
        internal double NomWidth;
        internal double[] NomOrigin = new double[3];
        internal double[] NomLongitude = new double[3];
        internal double[] NomProjectedZoneDirection = new double[3];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Plane, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class CircleState : SimpleCircleState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;
        internal bool IsThreaded;
        internal string ThreadDesignation = string.Empty;
        internal double[] NomProjectionPlane = new double[6];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Circle, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    /// <summary>
    /// The arc is a circle measured over part of its circumference (CGDTArc derives from CGDTCircle).
    /// </summary>
    internal class ArcState : CircleState
    {
        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Arc, id);
        }
    }

    internal class EllipseState : SimpleEllipseState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Ellipse, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class CylinderState : SimpleCylinderState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;
        internal bool IsAxisExtrapolated;
        internal bool IsThreaded;
        internal bool IsBlind;
        internal double ThreadDepth;
        internal string ThreadDesignation = string.Empty;
        internal double[] NomTop = new double[6];
        internal double[] NomBottom = new double[6];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Cylinder, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class ConeState : SimpleConeState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;
        internal bool IsAxisExtrapolated;
        internal bool IsThreaded;
        internal double ThreadDepth;
        internal string ThreadDesignation = string.Empty;
        internal double[] NomTop = new double[6];
        internal double[] NomBottom = new double[6];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Cone, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class SphereState : SimpleSphereState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Sphere, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class TorusState : SimpleTorusState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Torus, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class ClosedSlotState : SimpleClosedSlotState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;
        internal double[] NomProjectionPlane = new double[6];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.ClosedSlot, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class ClosedSlot3DState : SimpleClosedSlotState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;
        internal double[] NomTop = new double[6];
        internal double[] NomBottom = new double[6];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.ClosedSlot3D, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class OpenSlotState : FeatureState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;
        internal int Dimension;
        internal double NomLength;
        internal double NomHeight;
        internal double[] NomOpenSlot = new double[7];
        internal double[] NomOrigin = new double[3];
        internal double[] NomLongitude = new double[3];
        internal double[] NomProjectedZoneDirection = new double[3];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.OpenSlot, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class HexagonState : SimpleHexagonState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Hexagon, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    /// <summary>
    /// The point midway between two point features (a construction, issue #5).
    /// </summary>
    internal class MidPointState : SimplePointState
    {
        internal FeatureState PointFeature1;
        internal GDTActualNominal PointFeature1Which = GDTActualNominal.GDT_ACTUAL;
        internal FeatureState PointFeature2;
        internal GDTActualNominal PointFeature2Which = GDTActualNominal.GDT_ACTUAL;

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Point, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#5");
        }
    }

    /// <summary>
    /// The smallest sphere touching two features (a construction, issue #5).
    /// </summary>
    internal class MinimumSphereState : SimpleSphereState
    {
        internal FeatureState Feature1;
        internal GDTActualNominal Feature1Which = GDTActualNominal.GDT_ACTUAL;
        internal FeatureState Feature2;
        internal GDTActualNominal Feature2Which = GDTActualNominal.GDT_ACTUAL;

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Sphere, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#5");
        }
    }

    internal class NotchState : SimpleNotchState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;
        internal double[] NomBottom = new double[6];
        internal FeatureState TopReferenceFeature;
        internal FeatureState OpenSideReferenceFeature;

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Notch, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class ChamferState : FeatureState
    {
        internal int Type;
        internal int AngleType;
        internal double NomDistance1;
        internal double NomDistance2;
        internal double NomAngle;

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Chamfer, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class FilletState : FeatureState
    {
        internal bool IsInner = true;
        internal double Radius;

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Fillet, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class CurveState : FeatureState
    {
        internal double[] NomProjectionPlane = new double[6];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Curve, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class SurfaceState : FeatureState
    {
        internal int DatumSurfaceEvaluationTechnique;
        internal int DatumDefinitionType;
        internal double[] DatumDefinitionTransform = { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 };
        internal double[] NominalDatumPlane = new double[6];
        internal double[] NominalDatumLine = new double[6];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.Surface, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }

    internal class SurfaceOfRevolutionState : FeatureState
    {
        internal double[] NomAxis = new double[6];

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(MeasuredApplicability.SurfaceOfRevolution, id);
        }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#4");
        }
    }
}
