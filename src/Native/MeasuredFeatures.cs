// C# replacement of the native core (namespace GDTAnalysis): the measured features (point, edge
// point, line, axis, plane, circle, arc, ellipse, cylinder, cone, sphere, torus, closed slots, open
// slot, hexagon, notch, chamfer, fillet, curve, surface, surface of revolution) and the two
// constructions that share their file (mid point, minimum sphere).
//
// Each CGDT<Class> block holds the handle of a <Class>State (see Memory.cs). The state keeps the
// options and nominals the managed wrapper sets (technique, required solved-as, flags, nominal
// geometry as plain numbers) and answers IsValidFor from the kind of feature.
//
// A measured feature has no Compute of its own in the managed API: its state fits its compensated
// points lazily, in FeatureState.Ensure (Features.cs), with its own configuration, else the global
// one, when the points, an option or a configuration value changed since the last fit and the
// geometry is needed (GetAct<Shape>, GetConstructPoints, a construction, a datum, a
// tolerance). Compute(Actual) is that fit, with the shared kernel (Kernel.cs) and the technique the
// class's ...EvalTech enum names (MeasuredFit); Compute(Nominal) builds a missing nominal from the
// nominal points. The mid point and minimum sphere constructions compute in Constructions1.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using GDTAnalysis;
using SolvedAsKind = MidaVex.GdtAnalysis.GdtFeature.GdtFeatureSolvedAs;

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
    internal static unsafe CGDTCylinder* ConstructCGDTCylinder(CGDTCylinder* p)
    {
        return AttachState(p, new CylinderState());
    }

    /// <summary>
    /// IGDTCylinder::IsThreaded.
    /// </summary>
    internal static unsafe bool IsCylinderThreaded(IGDTCylinder* p)
    {
        return GetState<CylinderState>(p).IsThreaded;
    }

    /// <summary>
    /// IGDTCylinder::IsAxisExtrapolated.
    /// </summary>
    internal static unsafe bool IsCylinderAxisExtrapolated(IGDTCylinder* p)
    {
        return GetState<CylinderState>(p).IsAxisExtrapolated;
    }

    /// <summary>
    /// IGDTCylinder::IsBlind.
    /// </summary>
    internal static unsafe bool IsCylinderBlind(IGDTCylinder* p)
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
    internal static unsafe CGDTSphere* ConstructSphere(CGDTSphere* p)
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
    internal static unsafe CGDTMidPoint* ConstructMidPoint(CGDTMidPoint* p)
    {
        return AttachState(p, new MidPointState());
    }

    /// <summary>
    /// IGDTMidPoint::Compute.
    /// </summary>
    internal static unsafe bool ComputeMidPoint(IGDTMidPoint* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return GetState<MidPointState>(p).Compute(which, errs, cfg);
    }

    /// <summary>
    /// Constructs a CGDTMinimumSphere in place.
    /// </summary>
    internal static unsafe CGDTMinimumSphere* ConstructMinimumSphere(CGDTMinimumSphere* p)
    {
        return AttachState(p, new MinimumSphereState());
    }

    /// <summary>
    /// IGDTMinimumSphere::Compute.
    /// </summary>
    internal static unsafe bool ComputeMinimumSphere(IGDTMinimumSphere* p, GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
    {
        return GetState<MinimumSphereState>(p).Compute(which, errs, cfg);
    }

    /// <summary>
    /// Constructs a CGDTNotch in place.
    /// </summary>
    internal static unsafe CGDTNotch* ConstructNotch(CGDTNotch* p)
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
    internal static unsafe CGDTSurface* ConstructSurface(CGDTSurface* p)
    {
        return AttachState(p, new SurfaceState());
    }

    /// <summary>
    /// CGDTSurface::DatumDefinitionType.
    /// </summary>
    internal static unsafe int SurfaceDatumDefinitionType(CGDTSurface* p)
    {
        return GetState<SurfaceState>(p).DatumDefinitionType;
    }

    /// <summary>
    /// Constructs a CGDTSurfaceOfRevolution in place.
    /// </summary>
    internal static unsafe CGDTSurfaceOfRevolution* ConstructSurfaceOfRevolution(CGDTSurfaceOfRevolution* p)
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

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }
    }

    public unsafe partial struct CGDTEdgePoint
    {
        public IntPtr m_state;

        private EdgePointState State { get { return Module1.GetState<EdgePointState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public double[] NomPoint { get { return State.NomPoint; } set { State.NomPoint = value; State.InputsChanged(); } }

        public double[] NomVector { get { return State.NomVector; } set { State.NomVector = value; State.InputsChanged(); } }

        public double[] NomAdjacentSurfaceVector { get { return State.NomAdjacentSurfaceVector; } set { State.NomAdjacentSurfaceVector = value; State.InputsChanged(); } }
    }

    public unsafe partial struct CGDTLine
    {
        public IntPtr m_state;

        private LineState State { get { return Module1.GetState<LineState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public double NomLength { get { return State.NomLength; } set { State.NomLength = value; State.InputsChanged(); } }

        public double[] NomOrigin { get { return State.NomOrigin; } set { State.NomOrigin = value; State.InputsChanged(); } }

        public double[] NomNormal { get { return State.NomNormal; } set { State.NomNormal = value; State.InputsChanged(); } }

        public double[] NomProjectionPlane { get { return State.NomProjectionPlane; } set { State.NomProjectionPlane = value; State.InputsChanged(); } }
    }

    public unsafe partial struct CGDTAxis
    {
        public IntPtr m_state;

        private AxisState State { get { return Module1.GetState<AxisState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public double[] NomTop { get { return State.NomTop; } set { State.NomTop = value; State.InputsChanged(); } }

        public double[] NomBottom { get { return State.NomBottom; } set { State.NomBottom = value; State.InputsChanged(); } }
    }

    public unsafe partial struct IGDTAxis
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTPlane
    {
        public IntPtr m_state;

        private PlaneState State { get { return Module1.GetState<PlaneState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public double NomLength { get { return State.NomLength; } set { State.NomLength = value; State.InputsChanged(); } }

        public double NomWidth { get { return State.NomWidth; } set { State.NomWidth = value; State.InputsChanged(); } }

        public double[] NomOrigin { get { return State.NomOrigin; } set { State.NomOrigin = value; State.InputsChanged(); } }

        public double[] NomLongitude { get { return State.NomLongitude; } set { State.NomLongitude = value; State.InputsChanged(); } }

        public double[] NomProjectedZoneDirection { get { return State.NomProjectedZoneDirection; } set { State.NomProjectedZoneDirection = value; State.InputsChanged(); } }
    }

    public unsafe partial struct IGDTCircle
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCircle
    {
        public IntPtr m_state;

        private CircleState State { get { return Module1.GetState<CircleState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; State.InputsChanged(); } }

        public string ThreadDesignation { get { return State.ThreadDesignation; } set { State.ThreadDesignation = value; State.InputsChanged(); } }

        public double[] NomProjectionPlane { get { return State.NomProjectionPlane; } set { State.NomProjectionPlane = value; State.InputsChanged(); } }
    }

    public unsafe partial struct CGDTArc
    {
        public IntPtr m_state;

        private ArcState State { get { return Module1.GetState<ArcState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; State.InputsChanged(); } }

        public double[] NomProjectionPlane { get { return State.NomProjectionPlane; } set { State.NomProjectionPlane = value; State.InputsChanged(); } }
    }

    public unsafe partial struct CGDTEllipse
    {
        public IntPtr m_state;

        private EllipseState State { get { return Module1.GetState<EllipseState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; State.InputsChanged(); } }
    }

    public unsafe partial struct IGDTCylinder
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTCylinder
    {
        public IntPtr m_state;

        private CylinderState State { get { return Module1.GetState<CylinderState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; State.InputsChanged(); } }

        public double ThreadDepth { get { return State.ThreadDepth; } set { State.ThreadDepth = value; State.InputsChanged(); } }

        public string ThreadDesignation { get { return State.ThreadDesignation; } set { State.ThreadDesignation = value; State.InputsChanged(); } }

        public double[] NomTop { get { return State.NomTop; } set { State.NomTop = value; State.InputsChanged(); } }

        public double[] NomBottom { get { return State.NomBottom; } set { State.NomBottom = value; State.InputsChanged(); } }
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
            State.InputsChanged();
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

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public double ThreadDepth { get { return State.ThreadDepth; } set { State.ThreadDepth = value; State.InputsChanged(); } }

        public string ThreadDesignation { get { return State.ThreadDesignation; } set { State.ThreadDesignation = value; State.InputsChanged(); } }

        public double[] NomTop { get { return State.NomTop; } set { State.NomTop = value; State.InputsChanged(); } }

        public double[] NomBottom { get { return State.NomBottom; } set { State.NomBottom = value; State.InputsChanged(); } }
    }

    public unsafe partial struct CGDTSphere
    {
        public IntPtr m_state;

        private SphereState State { get { return Module1.GetState<SphereState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; State.InputsChanged(); } }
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
            State.InputsChanged();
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

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }
    }

    public unsafe partial struct CGDTClosedSlot
    {
        public IntPtr m_state;

        private ClosedSlotState State { get { return Module1.GetState<ClosedSlotState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; State.InputsChanged(); } }

        public double[] NomProjectionPlane { get { return State.NomProjectionPlane; } set { State.NomProjectionPlane = value; State.InputsChanged(); } }
    }

    public unsafe partial struct CGDTClosedSlot3D
    {
        public IntPtr m_state;

        private ClosedSlot3DState State { get { return Module1.GetState<ClosedSlot3DState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; State.InputsChanged(); } }

        public double[] NomTop { get { return State.NomTop; } set { State.NomTop = value; State.InputsChanged(); } }

        public double[] NomBottom { get { return State.NomBottom; } set { State.NomBottom = value; State.InputsChanged(); } }
    }

    public unsafe partial struct CGDTOpenSlot
    {
        public IntPtr m_state;

        private OpenSlotState State { get { return Module1.GetState<OpenSlotState>(m_state); } }

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; State.InputsChanged(); } }

        public int Dimension { get { return State.Dimension; } set { State.Dimension = value; State.InputsChanged(); } }

        public double NomLength { get { return State.NomLength; } set { State.NomLength = value; State.InputsChanged(); } }

        public double NomHeight { get { return State.NomHeight; } set { State.NomHeight = value; State.InputsChanged(); } }

        public double[] NomOpenSlot { get { return State.NomOpenSlot; } set { State.NomOpenSlot = value; State.InputsChanged(); } }

        public double[] NomOrigin { get { return State.NomOrigin; } set { State.NomOrigin = value; State.InputsChanged(); } }

        public double[] NomLongitude { get { return State.NomLongitude; } set { State.NomLongitude = value; State.InputsChanged(); } }

        public double[] NomProjectedZoneDirection { get { return State.NomProjectedZoneDirection; } set { State.NomProjectedZoneDirection = value; State.InputsChanged(); } }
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

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; State.InputsChanged(); } }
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

        public int EvalTech { get { return State.EvalTech; } set { State.EvalTech = value; State.InputsChanged(); } }

        public int RequiredSolvedAs { get { return State.SolvedAs; } set { State.SolvedAs = value; State.InputsChanged(); } }

        public bool IsInner { get { return State.IsInner; } set { State.IsInner = value; State.InputsChanged(); } }

        public double[] NomBottom { get { return State.NomBottom; } set { State.NomBottom = value; State.InputsChanged(); } }

        public void SetTopReferenceFeature(IGDTFeature* feature)
        {
            State.TopReferenceFeature = Module1.GetState<FeatureState>(feature);
            State.InputsChanged();
        }

        public void SetOpenSideReferenceFeature(IGDTFeature* feature)
        {
            State.OpenSideReferenceFeature = Module1.GetState<FeatureState>(feature);
            State.InputsChanged();
        }
    }

    public unsafe partial struct CGDTChamfer
    {
        public IntPtr m_state;

        private ChamferState State { get { return Module1.GetState<ChamferState>(m_state); } }

        public int Type { get { return State.Type; } set { State.Type = value; State.InputsChanged(); } }

        public int AngleType { get { return State.AngleType; } set { State.AngleType = value; State.InputsChanged(); } }

        public double NomDistance1 { get { return State.NomDistance1; } set { State.NomDistance1 = value; State.InputsChanged(); } }

        public double NomDistance2 { get { return State.NomDistance2; } set { State.NomDistance2 = value; State.InputsChanged(); } }

        public double NomAngle { get { return State.NomAngle; } set { State.NomAngle = value; State.InputsChanged(); } }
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
            State.InputsChanged();
        }

        public double Radius()
        {
            return State.Radius;
        }

        public void SetRadius(double value)
        {
            State.Radius = value;
            State.InputsChanged();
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

        public double[] NomProjectionPlane { get { return State.NomProjectionPlane; } set { State.NomProjectionPlane = value; State.InputsChanged(); } }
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

        public int DatumSurfaceEvaluationTechnique { get { return State.DatumSurfaceEvaluationTechnique; } set { State.DatumSurfaceEvaluationTechnique = value; State.InputsChanged(); } }

        public double[] NominalDatumPlane { get { return State.NominalDatumPlane; } set { State.NominalDatumPlane = value; State.InputsChanged(); } }

        public double[] NominalDatumLine { get { return State.NominalDatumLine; } set { State.NominalDatumLine = value; State.InputsChanged(); } }

        public double[] DatumDefinitionTransform { get { return State.DatumDefinitionTransform; } }

        /// <summary>
        /// Sets the datum definition type together with its transform (rotation rows, then the
        /// translation: 12 numbers).
        /// </summary>
        public void SetDatumDefinition(int type, double[] transform)
        {
            State.DatumDefinitionType = type;
            State.DatumDefinitionTransform = transform;
            State.InputsChanged();
        }
    }

    public unsafe partial struct CGDTSurfaceOfRevolution
    {
        public IntPtr m_state;

        private SurfaceOfRevolutionState State { get { return Module1.GetState<SurfaceOfRevolutionState>(m_state); } }

        public double[] NomAxis { get { return State.NomAxis; } set { State.NomAxis = value; State.InputsChanged(); } }
    }

    /// <summary>What a member of a feature's ...EvalTech enum asks the fit to do.</summary>
    internal enum TechKind
    {
        /// <summary>Least squares (in the projection or nominal plane where the feature has one).</summary>
        LeastSquares,
        /// <summary>Least squares in the points' own plane.</summary>
        LeastSquares3D,
        /// <summary>The smallest shape enclosing the points.</summary>
        MinimumCircumscribed,
        /// <summary>The largest shape inside the points.</summary>
        MaximumInscribed,
        /// <summary>The middle of the minimum zone (minimum separation).</summary>
        MinimumZone,
        /// <summary>The minimum zone boundary on the high side (out of the material).</summary>
        MinimumZoneHigh,
        /// <summary>The minimum zone boundary on the low side.</summary>
        MinimumZoneLow,
        /// <summary>Least squares of the points beyond the mean by Deviations standard deviations.</summary>
        HighPoints,
        /// <summary>Least squares of the points beyond halfway from the mean to the highest point.</summary>
        Halfway,
        /// <summary>The least squares element moved out to the highest point.</summary>
        HighPoint,
        /// <summary>The least squares element moved in to the lowest point.</summary>
        LowPoint,
        /// <summary>The tangent element on the high side with the least sum of gaps to the points.</summary>
        Equalized,
        /// <summary>The tangent element on the high side with the least sum of squared gaps.</summary>
        EqualizedLeastSquares
    }

    /// <summary>One member of an ...EvalTech enum.</summary>
    internal struct Technique
    {
        internal TechKind Kind;
        internal double Deviations;

        internal Technique(TechKind kind, double deviations)
        {
            Kind = kind;
            Deviations = deviations;
        }

        internal bool IsHighPointSubset
        {
            get { return Kind == TechKind.HighPoints || Kind == TechKind.Halfway; }
        }
    }

    /// <summary>
    /// The fit shared by the measured features: the ...EvalTech enums as tables of techniques, the
    /// checks and error messages, and the high-point subsets. Heights are signed so that positive
    /// is out of the material, towards a mating part: for a hole (IsInner) the smaller radii.
    /// </summary>
    internal static unsafe class MeasuredFit
    {
        private static Technique T(TechKind kind) { return new Technique(kind, 0); }

        private static Technique H(double deviations) { return new Technique(TechKind.HighPoints, deviations); }

        private static readonly Technique Lsq = T(TechKind.LeastSquares), MinC = T(TechKind.MinimumCircumscribed),
            MaxI = T(TechKind.MaximumInscribed), Zone = T(TechKind.MinimumZone), ZoneHigh = T(TechKind.MinimumZoneHigh),
            ZoneLow = T(TechKind.MinimumZoneLow), Half = T(TechKind.Halfway);

        // The members of each enum in the order of their numbers.
        internal static readonly Technique[] PointTechniques = { Lsq, H(0), H(1), H(2), Half, T(TechKind.HighPoint), Zone, ZoneHigh, ZoneLow };
        internal static readonly Technique[] LeastSquaresOnly = { Lsq };
        internal static readonly Technique[] LineTechniques = { Lsq, Zone, H(0), ZoneHigh, T(TechKind.HighPoint), T(TechKind.Equalized), T(TechKind.EqualizedLeastSquares), H(1), H(2), Half, ZoneLow };
        internal static readonly Technique[] AxisTechniques = { Lsq, Zone };
        internal static readonly Technique[] PlaneTechniques = { Lsq, Zone, T(TechKind.HighPoint), H(0), ZoneHigh, T(TechKind.Equalized), T(TechKind.EqualizedLeastSquares), H(1), H(2), Half, T(TechKind.LowPoint), ZoneLow };
        internal static readonly Technique[] CircleTechniques = { Lsq, MinC, MaxI, Zone, H(0), T(TechKind.LeastSquares3D), H(1), H(2), Half, ZoneHigh, ZoneLow };
        internal static readonly Technique[] ArcTechniques = { Lsq, MinC, MaxI, Zone, H(0), H(1), H(2), Half, ZoneHigh, ZoneLow };
        internal static readonly Technique[] SizedTechniques = { Lsq, MinC, MaxI, Zone, H(0), H(1), H(2), Half, ZoneHigh, ZoneLow };
        internal static readonly Technique[] ConeTechniques = { Lsq, Zone, H(0), H(1), H(2), Half, ZoneHigh, ZoneLow };
        internal static readonly Technique[] TorusTechniques = { Lsq, H(0), Zone, H(1), H(2), Half, ZoneHigh, ZoneLow };
        internal static readonly Technique[] SlotTechniques = { Lsq, H(0), MinC, MaxI, Zone, H(1), H(2), Half, ZoneHigh, ZoneLow };
        internal static readonly Technique[] OpenSlotTechniques = { Lsq, MinC, MaxI, H(0), H(1), H(2), Half, Zone, ZoneHigh, ZoneLow };

        /// <summary>
        /// The technique of enum value value (least squares for a nominal); false with a message for
        /// a number the enum does not have.
        /// </summary>
        internal static bool Lookup(Technique[] table, int value, GDTActualNominal which, string name, CCommandErrorQueue* errs, out Technique technique)
        {
            technique = Lsq;
            if (which == GDTActualNominal.GDT_NOMINAL)
            {
                return true;
            }
            if (value < 0 || value >= table.Length)
            {
                Module1.AddError(errs, name + ": unknown computation technique " + value + ".");
                return false;
            }
            technique = table[value];
            return true;
        }

        /// <summary>
        /// The kernel technique of a sized shape: the high-point subsets are least squares fits, the
        /// high and low zone boundaries depend on which side the material is.
        /// </summary>
        internal static FitTechnique Sized(Technique t, bool inner)
        {
            switch (t.Kind)
            {
                case TechKind.MinimumCircumscribed:
                    return FitTechnique.MinimumCircumscribed;
                case TechKind.MaximumInscribed:
                    return FitTechnique.MaximumInscribed;
                case TechKind.MinimumZone:
                    return FitTechnique.MinimumZone;
                case TechKind.MinimumZoneHigh:
                    return inner ? FitTechnique.MinimumZoneInner : FitTechnique.MinimumZoneOuter;
                case TechKind.MinimumZoneLow:
                    return inner ? FitTechnique.MinimumZoneOuter : FitTechnique.MinimumZoneInner;
                default:
                    return FitTechnique.LeastSquares;
            }
        }

        /// <summary>
        /// The high points among the heights: beyond the mean by the technique's number of standard
        /// deviations, or (halfway) beyond the middle between the mean and the highest.
        /// </summary>
        internal static int[] HighSubset(double[] heights, Technique t)
        {
            if (t.Kind == TechKind.Halfway)
            {
                double limit = (heights.Average() + heights.Max()) / 2;
                return Enumerable.Range(0, heights.Length).Where(i => heights[i] >= limit - 1e-12).ToArray();
            }
            return FittingKernel.HighPoints(heights, t.Deviations);
        }

        /// <summary>The points at the given indexes.</summary>
        internal static List<Vec3> Pick(IList<Vec3> pts, int[] index)
        {
            return index.Select(i => pts[i]).ToList();
        }

        /// <summary>False, with a message, when there are fewer than min points.</summary>
        internal static bool Enough(int count, int min, string name, CCommandErrorQueue* errs)
        {
            if (count >= min)
            {
                return true;
            }
            Module1.AddError(errs, name + ": " + count + " points are too few to fit; at least " + min + " are needed.");
            return false;
        }

        /// <summary>
        /// False, with a message, when the points span less than the configuration's spacing minimum
        /// for a line (plane false) or a plane, or a plane's width is less than the configuration's
        /// percent of its length.
        /// </summary>
        internal static bool Spaced(IList<Vec3> pts, bool plane, string name, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Spaced(pts, plane, name, errs, Module1.ConfigurationOf(cfg));
        }

        /// <summary>Spaced with the configuration state c (a form tolerance's).</summary>
        internal static bool Spaced(IList<Vec3> pts, bool plane, string name, CCommandErrorQueue* errs, ConfigurationState c)
        {
            double length, width, spacing = plane ? c.SpacingMinimumForPlaneFeature : c.SpacingMinimumForLineFeature;
            FittingKernel.Extents(pts, out length, out width);
            if (length < spacing || (plane && width < spacing))
            {
                Module1.AddError(errs, name + ": the points span " + (plane ? Math.Min(length, width) : length) + ", less than the spacing minimum for a " + (plane ? "plane" : "line") + " (" + spacing + ").");
                return false;
            }
            if (plane && width < length * c.MinimumPercentBetweenLengthAndWidthForPlaneFeature / 100)
            {
                Module1.AddError(errs, name + ": the points' width " + width + " is less than " + c.MinimumPercentBetweenLengthAndWidthForPlaneFeature + " percent of their length " + length + ".");
                return false;
            }
            return true;
        }

        /// <summary>Reports points that do not define the shape; returns false.</summary>
        internal static bool Undefined(string name, CCommandErrorQueue* errs)
        {
            Module1.AddError(errs, name + ": the points do not define the shape.");
            return false;
        }

        /// <summary>
        /// False, with a message, when the caller requires the feature to be solved as another kind
        /// of geometry than the one it fits (NotSolved requires nothing).
        /// </summary>
        internal static bool SolvedAs(int required, MidaVex.GdtAnalysis.GdtFeature.GdtFeatureSolvedAs own, string name, CCommandErrorQueue* errs)
        {
            if (required == 0 || required == (int)own)
            {
                return true;
            }
            Module1.AddError(errs, name + ": cannot be solved as " + (MidaVex.GdtAnalysis.GdtFeature.GdtFeatureSolvedAs)required + "; it is solved as " + own + ".");
            return false;
        }

        /// <summary>
        /// The indexes of the high points for a high-point technique: heights = residuals (negated
        /// for a hole); null, with a message, when fewer than min remain.
        /// </summary>
        internal static int[] HighIndex(double[] residuals, bool inner, Technique t, int min, string name, CCommandErrorQueue* errs)
        {
            int[] index = HighSubset(residuals.Select(r => inner ? -r : r).ToArray(), t);
            if (index.Length >= min)
            {
                return index;
            }
            Module1.AddError(errs, name + ": only " + index.Length + " high points remain; at least " + min + " are needed.");
            return null;
        }

        /// <summary>
        /// The slopes and offset of an element over the heights h of the points above the least
        /// squares element, x[k] being the points' coordinates along its k-th in-element axis: the
        /// element's height at a point is a + sum b[k] x[k]. Used for the minimum zone, high point,
        /// low point and equalized techniques of points, lines and planes; tolerance stops the minimum
        /// zone search (see FitStops).
        /// </summary>
        internal static double[] HeightModel(double[][] x, double[] h, TechKind kind, out double a, double tolerance = 1e-12)
        {
            int n = h.Length, k = x.Length;
            Func<double[], double[]> rest = b => Enumerable.Range(0, n).Select(i =>
            {
                double r = h[i];
                for (int j = 0; j < k; j++)
                {
                    r -= b[j] * x[j][i];
                }
                return r;
            }).ToArray();
            double[] slopes = new double[k];
            switch (kind)
            {
                case TechKind.MinimumZone:
                case TechKind.MinimumZoneHigh:
                case TechKind.MinimumZoneLow:
                    slopes = FittingKernel.Minimize(b => FittingKernel.Range(rest(b)), slopes, 1e-3, tolerance);
                    break;
                case TechKind.Equalized:
                case TechKind.EqualizedLeastSquares:
                    slopes = FittingKernel.FitTangent(rest, k, kind == TechKind.EqualizedLeastSquares);
                    break;
            }
            double[] r0 = rest(slopes);
            switch (kind)
            {
                case TechKind.MinimumZone:
                    a = (r0.Max() + r0.Min()) / 2;
                    break;
                case TechKind.LowPoint:
                case TechKind.MinimumZoneLow:
                    a = r0.Min();
                    break;
                default:
                    a = r0.Max();
                    break;
            }
            return slopes;
        }

        /// <summary>The mean of the unit normals (zero when there are none or they cancel).</summary>
        internal static Vec3 MeanNormal(IEnumerable<Vec3> normals)
        {
            Vec3 sum = new Vec3();
            foreach (Vec3 n in normals)
            {
                sum = sum + n.Normalized();
            }
            return sum.Length > 1e-9 ? sum.Normalized() : new Vec3();
        }

        /// <summary>The actual (or nominal) normals of the feature's compensated points.</summary>
        internal static List<Vec3> Normals(FeatureState s, GDTActualNominal which)
        {
            return s.GetCompPoints().Where(c => which == GDTActualNominal.GDT_ACTUAL || c.HasNominal)
                .Select(c => which == GDTActualNominal.GDT_ACTUAL ? c.ActNormal : c.NomNormal).Where(n => n.Length > 0).ToList();
        }

        /// <summary>A direction given as three numbers from index, if not zero.</summary>
        internal static Vec3? Direction(double[] v, int index)
        {
            if (v == null || v.Length < index + 3)
            {
                return null;
            }
            Vec3 d = new Vec3(v[index], v[index + 1], v[index + 2]);
            return d.Length > 1e-12 ? d.Normalized() : null;
        }

        /// <summary>A plane given as x, y, z, i, j, k, if its normal is not zero.</summary>
        internal static bool Plane(double[] v, out Vec3 point, out Vec3 normal)
        {
            point = normal = new Vec3();
            Vec3? n = Direction(v, 3);
            if (!n.HasValue)
            {
                return false;
            }
            point = new Vec3(v[0], v[1], v[2]);
            normal = n.Value;
            return true;
        }

        /// <summary>d turned to the side of reference (when reference is not zero).</summary>
        internal static Vec3 Along(Vec3 d, Vec3 reference)
        {
            return d.Dot(reference) < 0 ? -d : d;
        }

        /// <summary>
        /// An axis direction d turned as the nominal direction when there is one, else from the
        /// bottom plane to the top plane when both are given.
        /// </summary>
        internal static Vec3 Directed(Vec3 d, Vec3? nominal, double[] bottom, double[] top)
        {
            Vec3 bo, bn, to, tn;
            if (nominal.HasValue)
            {
                return Along(d, nominal.Value);
            }
            return Plane(bottom, out bo, out bn) && Plane(top, out to, out tn) ? Along(d, to - bo) : d;
        }

        /// <summary>The point of the line (p, d) nearest q.</summary>
        internal static Vec3 Foot(Vec3 p, Vec3 d, Vec3 q)
        {
            return p + d * (q - p).Dot(d);
        }

        /// <summary>The point where the line (p, d) meets the plane (o, n); p when they are parallel.</summary>
        internal static Vec3 Meet(Vec3 p, Vec3 d, Vec3 o, Vec3 n)
        {
            double dn = d.Dot(n);
            return Math.Abs(dn) < 1e-12 ? p : p + d * ((o - p).Dot(n) / dn);
        }

        /// <summary>The points moved along n onto the plane through o.</summary>
        internal static List<Vec3> Project(IList<Vec3> pts, Vec3 o, Vec3 n)
        {
            return pts.Select(p => p - n * (p - o).Dot(n)).ToList();
        }

        internal static Vec3 V(CPoint* p) { return new Vec3(p->X, p->Y, p->Z); }

        internal static Vec3 V(CUnitVector* p) { return new Vec3(p->I, p->J, p->K); }

        internal static void Set(CPoint* p, Vec3 v) { Module1.SetPoint(p, v.X, v.Y, v.Z); }

        internal static void Set(CUnitVector* p, Vec3 v) { Module1.SetUnitVector(p, v.X, v.Y, v.Z); }

        /// <summary>
        /// The construction points of an axis extrapolated to the top and bottom planes: the axis
        /// where it meets them. False when a plane is missing.
        /// </summary>
        internal static bool TopBottomPoints(Vec3 p, Vec3 d, double[] bottom, double[] top, List<Vec3> pts)
        {
            Vec3 bo, bn, to, tn;
            if (!Plane(bottom, out bo, out bn) || !Plane(top, out to, out tn))
            {
                return false;
            }
            pts.Add(Meet(p, d, bo, bn));
            pts.Add(Meet(p, d, to, tn));
            return true;
        }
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
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COR_TOL_C,
            GDTIdentifier.GDT_ANGLE_BETWEEN_C, GDTIdentifier.GDT_COUNTERBORE_C, GDTIdentifier.GDT_COUNTERSINK_DIAMETER_C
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

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Point; } }

        internal override bool FitsOnDemand
        {
            get { return true; }
        }

        /// <summary>
        /// The point: the centroid of the points (least squares); the other techniques work on the
        /// heights along the approach direction (the nominal vector, else the mean point normal):
        /// the centroid of the high points, the highest point, or the centroid moved to the middle,
        /// top or bottom of the heights.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Point";
            Technique t;
            List<Vec3> pts = GetCompPointPositions(which);
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsPoint, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.PointTechniques, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, 1, name, errs))
            {
                return false;
            }
            Vec3 c = FittingKernel.Centroid(pts), result = c;
            if (t.Kind != TechKind.LeastSquares && pts.Count > 1)
            {
                Vec3 n = Module1.CUnitVectorIsValid(NomVector) ? MeasuredFit.V(NomVector) : MeasuredFit.MeanNormal(MeasuredFit.Normals(this, which));
                if (n.Length == 0)
                {
                    Module1.AddError(errs, name + ": the technique needs the nominal vector or the point normals.");
                    return false;
                }
                double[] h = pts.Select(p => (p - c).Dot(n)).ToArray();
                if (t.IsHighPointSubset)
                {
                    result = FittingKernel.Centroid(MeasuredFit.Pick(pts, MeasuredFit.HighSubset(h, t)));
                }
                else if (t.Kind == TechKind.HighPoint)
                {
                    result = pts[Array.IndexOf(h, h.Max())];
                }
                else
                {
                    double a;
                    MeasuredFit.HeightModel(new double[0][], h, t.Kind, out a);
                    result = c + n * a;
                }
            }
            CPoint rec;
            Module1.ConstructCPoint(&rec);
            MeasuredFit.Set(&rec, result);
            Store(which, &rec);
            NominalSet |= which == GDTActualNominal.GDT_NOMINAL;
            return true;
        }
    }

    /// <summary>
    /// A measured feature whose fit is no simple shape record (edge point, open slot, chamfer,
    /// fillet, curve, surface, surface of revolution): it keeps the fit in its own fields, valid
    /// once ActualValid.
    /// </summary>
    internal abstract class MeasuredFitState : FeatureState
    {
        internal bool ActualValid;

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return MeasuredApplicability.Contains(ValidKinds, id);
        }

        /// <summary>The annotations that apply to the feature.</summary>
        protected abstract GDTIdentifier[] ValidKinds { get; }

        internal override bool FitsOnDemand
        {
            get { return true; }
        }

        internal override bool HasActual
        {
            get { return ActualValid; }
        }

        internal override void ClearActual()
        {
            ActualValid = false;
        }
    }

    internal class EdgePointState : MeasuredFitState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal double[] NomPoint = new double[3];
        internal double[] NomVector = new double[3];
        internal double[] NomAdjacentSurfaceVector = new double[3];

        /// <summary>The fitted edge point, valid once ActualValid.</summary>
        internal Vec3 ActualPoint;

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.EdgePoint; } }

        /// <summary>The edge point itself.</summary>
        internal override unsafe bool GetConstructPoints(GDTActualNominal which, List<Vec3> pts)
        {
            if (!Ensure(which, null))
            {
                return false;
            }
            pts.Add(which == GDTActualNominal.GDT_ACTUAL ? ActualPoint : new Vec3(NomPoint[0], NomPoint[1], NomPoint[2]));
            return true;
        }

        /// <summary>
        /// The edge point: the points whose normal is nearer the nominal vector are on the surface,
        /// the others on the edge (the adjacent surface); the centroid of the edge points moved along
        /// the nominal vector onto the surface plane of the surface points. Without both nominal
        /// vectors or point normals, the centroid of all points. The nominal is the nominal point.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Edge point";
            Technique t;
            if (which == GDTActualNominal.GDT_NOMINAL)
            {
                return true;
            }
            List<CompPointData> comp = GetCompPoints();
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsPoint, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.LeastSquaresOnly, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(comp.Count, 1, name, errs))
            {
                return false;
            }
            Vec3? surface = MeasuredFit.Direction(NomVector, 0), adjacent = MeasuredFit.Direction(NomAdjacentSurfaceVector, 0);
            List<Vec3> all = comp.Select(c => c.ActPoint).ToList();
            if (!surface.HasValue || !adjacent.HasValue || comp.Any(c => c.ActNormal.Length == 0))
            {
                ActualPoint = FittingKernel.Centroid(all);
                ActualValid = true;
                return true;
            }
            Vec3 sv = surface.Value, av = adjacent.Value;
            List<Vec3> onSurface = comp.Where(c => c.ActNormal.Dot(sv) > c.ActNormal.Dot(av)).Select(c => c.ActPoint).ToList();
            List<Vec3> onEdge = comp.Where(c => c.ActNormal.Dot(sv) <= c.ActNormal.Dot(av)).Select(c => c.ActPoint).ToList();
            if (onEdge.Count == 0)
            {
                Module1.AddError(errs, name + ": no point was taken on the edge (the adjacent surface).");
                return false;
            }
            Vec3 e = FittingKernel.Centroid(onEdge);
            if (onSurface.Count > 0)
            {
                e = e - sv * (e - FittingKernel.Centroid(onSurface)).Dot(sv);
            }
            ActualPoint = e;
            ActualValid = true;
            return true;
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

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Line; } }

        internal override bool FitsOnDemand
        {
            get { return true; }
        }

        /// <summary>
        /// The line through the points (projected onto the nominal projection plane when there is
        /// one): least squares in 3D, directed as the nominal line, else from the first point to the
        /// last. The other techniques work in the plane of the line and its height direction (the
        /// nominal normal, else the mean point normal; for the minimum zone else the points' plane):
        /// the high points' least squares line, or the line over the heights per HeightModel. The
        /// start is the foot of the nominal start, else of the first point.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Line";
            Technique t;
            List<Vec3> pts = GetCompPointPositions(which);
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsLine, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.LineTechniques, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, 2, name, errs))
            {
                return false;
            }
            Vec3 ppo, ppn, o, d;
            bool projected = MeasuredFit.Plane(NomProjectionPlane, out ppo, out ppn);
            if (projected)
            {
                pts = MeasuredFit.Project(pts, ppo, ppn);
            }
            if (!MeasuredFit.Spaced(pts, false, name, errs, cfg))
            {
                return false;
            }
            if (!FittingKernel.FitLine(pts, out o, out d))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            bool nominal = which == GDTActualNominal.GDT_ACTUAL && IsValidRecord(Nominal);
            d = MeasuredFit.Along(d, nominal ? MeasuredFit.V(&Nominal->Direction) : pts[pts.Count - 1] - pts[0]);
            if (t.Kind != TechKind.LeastSquares)
            {
                Vec3 hn = MeasuredFit.Direction(NomNormal, 0) ?? MeasuredFit.MeanNormal(MeasuredFit.Normals(this, which));
                hn = hn - d * hn.Dot(d);
                if (hn.Length < 1e-9 && t.Kind == TechKind.MinimumZone)
                {
                    Vec3 po, pn;
                    hn = projected ? ppn.Cross(d) : FittingKernel.FitPlane(pts, out po, out pn) ? pn.Cross(d) : d.AnyPerpendicular();
                }
                if (hn.Length < 1e-9)
                {
                    Module1.AddError(errs, name + ": the technique needs the nominal normal or the point normals.");
                    return false;
                }
                hn = hn.Normalized();
                Vec3 oo = o, dd = d, across = d.Cross(hn);
                double[] s = pts.Select(p => (p - oo).Dot(dd)).ToArray();
                double[] h = pts.Select(p => (p - oo).Dot(hn)).ToArray();
                if (t.IsHighPointSubset)
                {
                    List<Vec3> sub = MeasuredFit.Project(MeasuredFit.Pick(pts, MeasuredFit.HighSubset(h, t)), o, across);
                    if (!MeasuredFit.Enough(sub.Count, 2, name + " high points", errs))
                    {
                        return false;
                    }
                    if (!FittingKernel.FitLine(sub, out o, out d))
                    {
                        return MeasuredFit.Undefined(name, errs);
                    }
                    d = MeasuredFit.Along(d, dd);
                }
                else
                {
                    double a;
                    double[] b = MeasuredFit.HeightModel(new[] { s }, h, t.Kind, out a, Module1.ConfigurationOf(cfg).MinimumSeparationLineTolerance);
                    o = o + hn * a;
                    d = (d + hn * b[0]).Normalized();
                }
            }
            Vec3 start = MeasuredFit.Foot(o, d, nominal ? MeasuredFit.V(&Nominal->Start) : pts[0]);
            CLine rec;
            Module1.ConstructLine(&rec);
            MeasuredFit.Set(&rec.Start, start);
            MeasuredFit.Set(&rec.Direction, d);
            Store(which, &rec);
            return true;
        }
    }

    internal class AxisState : SimpleLineState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsAxisExtrapolated;
        internal double[] NomTop = new double[6];
        internal double[] NomBottom = new double[6];

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Axis; } }

        internal override bool FitsOnDemand
        {
            get { return true; }
        }

        /// <summary>
        /// The axis where it meets the bottom and top planes when it is extrapolated to them, else
        /// the default (the points, else the start).
        /// </summary>
        internal override unsafe void ConstructPoints(GDTActualNominal which, List<Vec3> pts)
        {
            if (IsAxisExtrapolated && Ensure(which, null))
            {
                CLine* g = Geometry(which);
                if (MeasuredFit.TopBottomPoints(MeasuredFit.V(&g->Start), MeasuredFit.V(&g->Direction), NomBottom, NomTop, pts))
                {
                    return;
                }
            }
            base.ConstructPoints(which, pts);
        }

        /// <summary>
        /// The axis of the measured surface: the axis of the cylinder through the points (least
        /// squares or minimum zone, started from the nominal axis); points that lie on one line give
        /// that line. Directed as the nominal, else from the bottom plane to the top plane; the start
        /// is at the station of the points' centroid.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Axis";
            Technique t;
            List<Vec3> pts = GetCompPointPositions(which);
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsLine, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.AxisTechniques, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, 2, name, errs))
            {
                return false;
            }
            Vec3 o, d;
            if (!FittingKernel.FitLine(pts, out o, out d))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            bool nominal = which == GDTActualNominal.GDT_ACTUAL && IsValidRecord(Nominal);
            double extent = pts.Max(p => (p - o).Length);
            if (FittingKernel.LineDistances(pts, o, d).Max() > 1e-9 * (1 + extent))
            {
                FitAxis axis;
                double r;
                FitAxis? start = nominal ? new FitAxis { Point = MeasuredFit.V(&Nominal->Start), Direction = MeasuredFit.V(&Nominal->Direction) } : null;
                if (!MeasuredFit.Enough(pts.Count, 5, name, errs))
                {
                    return false;
                }
                if (!FittingKernel.FitCylinder(pts, t.Kind == TechKind.MinimumZone ? FitTechnique.MinimumZone : FitTechnique.LeastSquares, start, null, out axis, out r,
                    new FitStops { Zone = Module1.ConfigurationOf(cfg).MinimumSeparationCylinderTolerance }))
                {
                    return MeasuredFit.Undefined(name, errs);
                }
                o = axis.Point;
                d = axis.Direction;
            }
            d = MeasuredFit.Directed(d, nominal ? MeasuredFit.V(&Nominal->Direction) : null, NomBottom, NomTop);
            CLine rec;
            Module1.ConstructLine(&rec);
            MeasuredFit.Set(&rec.Start, MeasuredFit.Foot(o, d, FittingKernel.Centroid(pts)));
            MeasuredFit.Set(&rec.Direction, d);
            Store(which, &rec);
            return true;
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

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Plane; } }

        internal override bool FitsOnDemand
        {
            get { return true; }
        }

        /// <summary>
        /// The plane of the points, its normal out of the material (the side of the mean point
        /// normal, else of the nominal normal): least squares; the least squares plane of the high
        /// points; or the plane over the heights per HeightModel (minimum zone, high or low point,
        /// equalized). Its point is the nominal point moved onto it, else the centroid's foot.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Plane";
            Technique t;
            List<Vec3> pts = GetCompPointPositions(which);
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsPlane, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.PlaneTechniques, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, 3, name, errs)
                || !MeasuredFit.Spaced(pts, true, name, errs, cfg))
            {
                return false;
            }
            bool nominal = which == GDTActualNominal.GDT_ACTUAL && IsValidRecord(Nominal);
            Vec3 outward = MeasuredFit.MeanNormal(MeasuredFit.Normals(this, which));
            if (outward.Length == 0 && nominal)
            {
                outward = MeasuredFit.V(&Nominal->Normal);
            }
            Vec3 o, n;
            if (!FittingKernel.FitPlane(pts, FitTechnique.LeastSquares, outward, out o, out n))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            Vec3 oo = o, nn = n, u = n.AnyPerpendicular(), v = n.Cross(u);
            double[] h = pts.Select(p => (p - oo).Dot(nn)).ToArray();
            if (t.IsHighPointSubset)
            {
                List<Vec3> sub = MeasuredFit.Pick(pts, MeasuredFit.HighSubset(h, t));
                if (!MeasuredFit.Enough(sub.Count, 3, name + " high points", errs))
                {
                    return false;
                }
                if (!FittingKernel.FitPlane(sub, FitTechnique.LeastSquares, nn, out o, out n))
                {
                    return MeasuredFit.Undefined(name, errs);
                }
            }
            else if (t.Kind != TechKind.LeastSquares)
            {
                double a;
                double[] x = pts.Select(p => (p - oo).Dot(u)).ToArray(), y = pts.Select(p => (p - oo).Dot(v)).ToArray();
                double[] b = MeasuredFit.HeightModel(new[] { x, y }, h, t.Kind, out a, Module1.ConfigurationOf(cfg).MinimumSeparationPlaneTolerance);
                o = o + n * a;
                n = (n - u * b[0] - v * b[1]).Normalized();
            }
            if (nominal)
            {
                Vec3 np = MeasuredFit.V(&Nominal->Point);
                o = np - n * (np - o).Dot(n);
            }
            CPlane rec;
            Module1.ConstructCPlane(&rec);
            MeasuredFit.Set(&rec.Point, o);
            MeasuredFit.Set(&rec.Normal, n);
            Store(which, &rec);
            return true;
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

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Circle; } }

        internal override bool FitsOnDemand
        {
            get { return true; }
        }

        protected virtual string Name
        {
            get { return "Circle"; }
        }

        protected virtual Technique[] Techniques
        {
            get { return MeasuredFit.CircleTechniques; }
        }

        /// <summary>
        /// The circle in its plane: the nominal projection plane (the centre then lies in it), else
        /// the nominal circle's plane, else (and always for LeastSquares3D) the points' least squares
        /// plane. Started from the nominal circle; fitted with the technique (the high-point ones on
        /// the radial residuals, high meaning towards the axis for a hole).
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            string name = Name;
            Technique t;
            List<Vec3> pts = GetCompPointPositions(which);
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsCircle, name, errs)
                || !MeasuredFit.Lookup(Techniques, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, 3, name, errs))
            {
                return false;
            }
            bool nominal = which == GDTActualNominal.GDT_ACTUAL && IsValidRecord(Nominal);
            Vec3 ppo, ppn, c, n;
            double r;
            bool projected = false;
            Vec3? plane = null;
            if (t.Kind != TechKind.LeastSquares3D)
            {
                if (projected = MeasuredFit.Plane(NomProjectionPlane, out ppo, out ppn))
                {
                    plane = ppn;
                }
                else if (nominal)
                {
                    plane = MeasuredFit.V(&Nominal->Normal);
                }
            }
            else
            {
                ppo = ppn = new Vec3();
            }
            Vec3? c0 = nominal ? MeasuredFit.V(&Nominal->Centre) : null;
            double? r0 = nominal ? Nominal->Radius : null;
            if (!Fit(pts, t.IsHighPointSubset ? FitTechnique.LeastSquares : MeasuredFit.Sized(t, IsInner), plane, c0, r0, out c, out n, out r,
                new FitStops { Zone = Module1.ConfigurationOf(cfg).MinimumSeparationCircleTolerance }))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            if (t.IsHighPointSubset)
            {
                Vec3 cc = c, nn = n;
                double rr = r;
                int[] index = MeasuredFit.HighIndex(pts.Select(p => { Vec3 w = p - cc; return (w - nn * w.Dot(nn)).Length - rr; }).ToArray(), IsInner, t, 3, name, errs);
                if (index == null)
                {
                    return false;
                }
                if (!FittingKernel.FitCircle(MeasuredFit.Pick(pts, index), FitTechnique.LeastSquares, n, c, r, out c, out n, out r))
                {
                    return MeasuredFit.Undefined(name, errs);
                }
            }
            if (projected)
            {
                c = c - ppn * (c - ppo).Dot(ppn);
                n = MeasuredFit.Along(n, ppn);
            }
            if (nominal)
            {
                n = MeasuredFit.Along(n, MeasuredFit.V(&Nominal->Normal));
            }
            CCircle rec;
            Module1.ConstructCCircle(&rec);
            MeasuredFit.Set(&rec.Centre, c);
            MeasuredFit.Set(&rec.Normal, n);
            rec.Radius = r;
            Store(which, &rec);
            return true;
        }

        /// <summary>The circle of the points fitted with the technique (FittingKernel.FitCircle).</summary>
        protected virtual bool Fit(IList<Vec3> pts, FitTechnique technique, Vec3? normalStart, Vec3? centreStart, double? radiusStart,
            out Vec3 centre, out Vec3 normal, out double radius, FitStops stops)
        {
            return FittingKernel.FitCircle(pts, technique, normalStart, centreStart, radiusStart, out centre, out normal, out radius, stops);
        }
    }

    /// <summary>
    /// The arc is a circle measured over part of its circumference (CGDTArc derives from CGDTCircle).
    /// </summary>
    internal class ArcState : CircleState
    {
        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Arc; } }

        protected override string Name
        {
            get { return "Arc"; }
        }

        protected override Technique[] Techniques
        {
            get { return MeasuredFit.ArcTechniques; }
        }

        /// <summary>The arc keeps the least squares centre for its sized techniques (FittingKernel.FitArc).</summary>
        protected override bool Fit(IList<Vec3> pts, FitTechnique technique, Vec3? normalStart, Vec3? centreStart, double? radiusStart,
            out Vec3 centre, out Vec3 normal, out double radius, FitStops stops)
        {
            return FittingKernel.FitArc(pts, technique, normalStart, centreStart, radiusStart, out centre, out normal, out radius, stops);
        }
    }

    internal class EllipseState : SimpleEllipseState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Ellipse; } }

        internal override bool FitsOnDemand
        {
            get { return true; }
        }

        /// <summary>
        /// The ellipse in the points' least squares plane, started from the nominal ellipse, fitted
        /// with the technique (see FittingKernel.FitEllipse); length and width are the full axes.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Ellipse";
            Technique t;
            List<Vec3> pts = GetCompPointPositions(which);
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsEllipse, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.SlotTechniques, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, 5, name, errs))
            {
                return false;
            }
            bool nominal = which == GDTActualNominal.GDT_ACTUAL && IsValidRecord(Nominal);
            CEllipse* e = Nominal;
            Vec3? c0 = nominal ? new Vec3(e->m_dX, e->m_dY, e->m_dZ) : null;
            Vec3? m0 = nominal ? new Vec3(e->m_vecLongitude.m_dI, e->m_vecLongitude.m_dJ, e->m_vecLongitude.m_dK) : null;
            double? a0 = nominal ? e->m_dLength / 2 : null, b0 = nominal ? e->m_dWidth / 2 : null;
            Vec3 c, n, m;
            double a, b;
            if (!FittingKernel.FitEllipse(pts, t.IsHighPointSubset ? FitTechnique.LeastSquares : MeasuredFit.Sized(t, IsInner), null, c0, m0, a0, b0, out c, out n, out m, out a, out b,
                new FitStops { Zone = Module1.ConfigurationOf(cfg).MinimumSeparationEllipseTolerance }))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            if (t.IsHighPointSubset)
            {
                Vec3 cc = c, mm = m, vv = n.Cross(m);
                double aa = a, bb = b;
                int[] index = MeasuredFit.HighIndex(pts.Select(p => FittingKernel.EllipseResidual((p - cc).Dot(mm), (p - cc).Dot(vv), aa, bb)).ToArray(), IsInner, t, 5, name, errs);
                if (index == null)
                {
                    return false;
                }
                if (!FittingKernel.FitEllipse(MeasuredFit.Pick(pts, index), FitTechnique.LeastSquares, null, c, m, a, b, out c, out n, out m, out a, out b))
                {
                    return MeasuredFit.Undefined(name, errs);
                }
            }
            if (nominal)
            {
                n = MeasuredFit.Along(n, new Vec3(e->m_dI, e->m_dJ, e->m_dK));
                m = MeasuredFit.Along(m, m0.Value);
            }
            CEllipse rec = new CEllipse();
            rec.m_dX = c.X;
            rec.m_dY = c.Y;
            rec.m_dZ = c.Z;
            rec.m_dI = n.X;
            rec.m_dJ = n.Y;
            rec.m_dK = n.Z;
            rec.m_vecLongitude.m_dI = m.X;
            rec.m_vecLongitude.m_dJ = m.Y;
            rec.m_vecLongitude.m_dK = m.Z;
            rec.m_dLength = 2 * a;
            rec.m_dWidth = 2 * b;
            Store(which, &rec);
            return true;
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

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Cylinder; } }

        internal override bool FitsOnDemand
        {
            get { return true; }
        }

        /// <summary>The axis where it meets the bottom and top planes when extrapolated to them.</summary>
        internal override unsafe void ConstructPoints(GDTActualNominal which, List<Vec3> pts)
        {
            if (IsAxisExtrapolated && Ensure(which, null))
            {
                CCylinder* g = Geometry(which);
                if (MeasuredFit.TopBottomPoints(MeasuredFit.V(&g->Point), MeasuredFit.V(&g->Axis), NomBottom, NomTop, pts))
                {
                    return;
                }
            }
            base.ConstructPoints(which, pts);
        }

        /// <summary>
        /// The cylinder of the points, started from the nominal, fitted with the technique (the
        /// high-point ones on the radial residuals). The axis is directed as the nominal, else from
        /// the bottom plane to the top; its point is at the station of the points' centroid.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Cylinder";
            Technique t;
            List<Vec3> pts = GetCompPointPositions(which);
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsCylinder, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.SizedTechniques, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, 5, name, errs))
            {
                return false;
            }
            bool nominal = which == GDTActualNominal.GDT_ACTUAL && IsValidRecord(Nominal);
            FitAxis? a0 = nominal ? new FitAxis { Point = MeasuredFit.V(&Nominal->Point), Direction = MeasuredFit.V(&Nominal->Axis) } : null;
            double? r0 = nominal ? Nominal->Radius : null;
            FitAxis axis;
            double r;
            if (!FittingKernel.FitCylinder(pts, t.IsHighPointSubset ? FitTechnique.LeastSquares : MeasuredFit.Sized(t, IsInner), a0, r0, out axis, out r,
                new FitStops { Zone = Module1.ConfigurationOf(cfg).MinimumSeparationCylinderTolerance }))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            if (t.IsHighPointSubset)
            {
                int[] index = MeasuredFit.HighIndex(FittingKernel.LineDistances(pts, axis.Point, axis.Direction).Select(d => d - r).ToArray(), IsInner, t, 5, name, errs);
                if (index == null)
                {
                    return false;
                }
                if (!FittingKernel.FitCylinder(MeasuredFit.Pick(pts, index), FitTechnique.LeastSquares, axis, r, out axis, out r))
                {
                    return MeasuredFit.Undefined(name, errs);
                }
            }
            Vec3 d = MeasuredFit.Directed(axis.Direction, nominal ? MeasuredFit.V(&Nominal->Axis) : null, NomBottom, NomTop);
            CCylinder rec;
            Module1.ConstructCylinder(&rec);
            MeasuredFit.Set(&rec.Point, axis.Point);
            MeasuredFit.Set(&rec.Axis, d);
            rec.Radius = r;
            Store(which, &rec);
            return true;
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

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Cone; } }

        internal override bool FitsOnDemand
        {
            get { return true; }
        }

        /// <summary>The axis where it meets the bottom and top planes when extrapolated to them.</summary>
        internal override unsafe void ConstructPoints(GDTActualNominal which, List<Vec3> pts)
        {
            if (IsAxisExtrapolated && Ensure(which, null))
            {
                CCone* g = Geometry(which);
                if (MeasuredFit.TopBottomPoints(Location(g), new Vec3(g->mVector.mi, g->mVector.mj, g->mVector.mz), NomBottom, NomTop, pts))
                {
                    return;
                }
            }
            base.ConstructPoints(which, pts);
        }

        /// <summary>
        /// The cone of the points, started from the nominal (apex, axis, full angle), fitted with the
        /// technique (the high-point ones on the residuals normal to the surface). The record holds
        /// the apex, the axis directed towards the opening, and the full angle.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Cone";
            Technique t;
            List<Vec3> pts = GetCompPointPositions(which);
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsCone, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.ConeTechniques, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, 6, name, errs))
            {
                return false;
            }
            FitAxis? a0 = null;
            double? r0 = null, h0 = null;
            if (which == GDTActualNominal.GDT_ACTUAL && IsValidRecord(Nominal))
            {
                Vec3 apex = Location(Nominal), dir = new Vec3(Nominal->mVector.mi, Nominal->mVector.mj, Nominal->mVector.mz).Normalized();
                double station = (FittingKernel.Centroid(pts) - apex).Dot(dir);
                if (station > 0)
                {
                    a0 = new FitAxis { Point = apex + dir * station, Direction = dir };
                    h0 = Nominal->mFullAngle / 2;
                    r0 = station * Math.Tan(h0.Value);
                }
            }
            FitAxis axis;
            double r, half;
            if (!FittingKernel.FitCone(pts, t.IsHighPointSubset ? FitTechnique.LeastSquares : MeasuredFit.Sized(t, IsInner), a0, r0, h0, out axis, out r, out half,
                new FitStops { Zone = Module1.ConfigurationOf(cfg).MinimumSeparationConeTolerance }))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            if (t.IsHighPointSubset)
            {
                FitAxis ax = axis;
                double rr = r, hh = half;
                int[] index = MeasuredFit.HighIndex(pts.Select(p => ConeResidual(p, ax, rr, hh)).ToArray(), IsInner, t, 6, name, errs);
                if (index == null)
                {
                    return false;
                }
                if (!FittingKernel.FitCone(MeasuredFit.Pick(pts, index), FitTechnique.LeastSquares, axis, r, half, out axis, out r, out half))
                {
                    return MeasuredFit.Undefined(name, errs);
                }
            }
            if (half <= 1e-9 || half >= Math.PI / 2)
            {
                return MeasuredFit.Undefined(name, errs);
            }
            Vec3 vertex = axis.Point - axis.Direction * (r / Math.Tan(half));
            CCone rec = new CCone();
            rec.mX = vertex.X;
            rec.mY = vertex.Y;
            rec.mZ = vertex.Z;
            rec.mVector.mi = axis.Direction.X;
            rec.mVector.mj = axis.Direction.Y;
            rec.mVector.mz = axis.Direction.Z;
            rec.mFullAngle = 2 * half;
            Store(which, &rec);
            return true;
        }

        /// <summary>Distance of p from the cone's surface (positive outside).</summary>
        private static double ConeResidual(Vec3 p, FitAxis axis, double radius, double half)
        {
            Vec3 w = p - axis.Point;
            double s = w.Dot(axis.Direction);
            return ((w - axis.Direction * s).Length - radius - s * Math.Tan(half)) * Math.Cos(half);
        }
    }

    internal class SphereState : SimpleSphereState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Sphere; } }

        internal override bool FitsOnDemand
        {
            get { return true; }
        }

        /// <summary>The sphere of the points, started from the nominal, fitted with the technique.</summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Sphere";
            Technique t;
            List<Vec3> pts = GetCompPointPositions(which);
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsSphere, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.SizedTechniques, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, 4, name, errs))
            {
                return false;
            }
            bool nominal = which == GDTActualNominal.GDT_ACTUAL && IsValidRecord(Nominal);
            Vec3 c;
            double r;
            if (!FittingKernel.FitSphere(pts, t.IsHighPointSubset ? FitTechnique.LeastSquares : MeasuredFit.Sized(t, IsInner),
                nominal ? Location(Nominal) : null, nominal ? Nominal->R : null, out c, out r,
                new FitStops { Zone = Module1.ConfigurationOf(cfg).MinimumSeparationSphereTolerance }))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            if (t.IsHighPointSubset)
            {
                Vec3 cc = c;
                double rr = r;
                int[] index = MeasuredFit.HighIndex(pts.Select(p => (p - cc).Length - rr).ToArray(), IsInner, t, 4, name, errs);
                if (index == null)
                {
                    return false;
                }
                if (!FittingKernel.FitSphere(MeasuredFit.Pick(pts, index), FitTechnique.LeastSquares, c, r, out c, out r))
                {
                    return MeasuredFit.Undefined(name, errs);
                }
            }
            CSphere rec;
            CSphere.Construct(&rec);
            MeasuredFit.Set(&rec.m_location, c);
            rec.R = r;
            Store(which, &rec);
            return true;
        }
    }

    internal class TorusState : SimpleTorusState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Torus; } }

        internal override bool FitsOnDemand
        {
            get { return true; }
        }

        /// <summary>
        /// The torus of the points (centre, axis, major and minor radius), started from the nominal,
        /// fitted with the technique on the distances from its centre circle; directed as the nominal.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Torus";
            Technique t;
            List<Vec3> pts = GetCompPointPositions(which);
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsTorus, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.TorusTechniques, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, 7, name, errs))
            {
                return false;
            }
            bool nominal = which == GDTActualNominal.GDT_ACTUAL && IsValidRecord(Nominal);
            FitAxis? a0 = nominal ? new FitAxis { Point = Location(Nominal), Direction = MeasuredFit.V(&Nominal->m_direction) } : null;
            FitAxis axis;
            double major, minor;
            ConfigurationState c = Module1.ConfigurationOf(cfg);
            FitStops stops = new FitStops { Zone = c.MinimumSeparationTorusTolerance, LeastSquares = c.LsqTorusTolerance, Iterations = c.MaxTorusLsqIterations };
            if (!FittingKernel.FitTorus(pts, t.IsHighPointSubset ? FitTechnique.LeastSquares : MeasuredFit.Sized(t, IsInner), a0,
                nominal ? Nominal->MajorR : null, nominal ? Nominal->MinorR : null, out axis, out major, out minor, stops))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            if (t.IsHighPointSubset)
            {
                FitAxis ax = axis;
                double mj = major, mn = minor;
                int[] index = MeasuredFit.HighIndex(pts.Select(p => FittingKernel.TorusTube(p, ax, mj) - mn).ToArray(), IsInner, t, 7, name, errs);
                if (index == null)
                {
                    return false;
                }
                if (!FittingKernel.FitTorus(MeasuredFit.Pick(pts, index), FitTechnique.LeastSquares, axis, major, minor, out axis, out major, out minor, stops))
                {
                    return MeasuredFit.Undefined(name, errs);
                }
            }
            CTorus rec;
            CTorus.Construct(&rec);
            MeasuredFit.Set(&rec.m_location, axis.Point);
            MeasuredFit.Set(&rec.m_direction, nominal ? MeasuredFit.Along(axis.Direction, MeasuredFit.V(&Nominal->m_direction)) : axis.Direction);
            rec.MajorR = major;
            rec.MinorR = minor;
            Store(which, &rec);
            return true;
        }
    }

    /// <summary>
    /// The fit shared by the closed slot and the 3D closed slot: a round or square ended slot in a
    /// plane, the points taken along its normal.
    /// </summary>
    internal abstract class MeasuredSlotState : SimpleClosedSlotState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;

        internal override bool FitsOnDemand
        {
            get { return true; }
        }

        /// <summary>
        /// Fits the slot in the plane through po with normal pn (the technique t already resolved to
        /// the kernel's), started from the nominal slot; its centre stays in that plane. The end type
        /// is the nominal's (round when there is no nominal); stops holds the minimum separation
        /// tolerance.
        /// </summary>
        protected unsafe bool FitSlot(GDTActualNominal which, List<Vec3> pts, Technique t, FitTechnique kernel, Vec3 po, Vec3 pn, string name, CCommandErrorQueue* errs, CClosedSlot* rec, FitStops stops)
        {
            bool nominal = which == GDTActualNominal.GDT_ACTUAL && IsValidRecord(Nominal);
            bool round = !nominal || Nominal->type == 0;
            Vec3 u, v;
            double[] x, y, start = null, slot;
            FittingKernel.PlaneCoordinates(pts, po, pn, out u, out v, out x, out y);
            if (nominal)
            {
                Vec3 o = new Vec3(Nominal->origin.x, Nominal->origin.y, Nominal->origin.z) - po;
                Vec3 l = new Vec3(Nominal->longaxis.i, Nominal->longaxis.j, Nominal->longaxis.k);
                start = new[] { o.Dot(u), o.Dot(v), Math.Atan2(l.Dot(v), l.Dot(u)), Math.Max(Nominal->length / 2 - Nominal->width / 2, 0), Nominal->width / 2 };
            }
            if (!FittingKernel.FitClosedSlot2D(x, y, round, t.IsHighPointSubset ? FitTechnique.LeastSquares : kernel, start, out slot, stops))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            if (t.IsHighPointSubset)
            {
                double w = slot[4];
                int[] index = MeasuredFit.HighIndex(FittingKernel.ClosedSlotDistances(x, y, round, slot).Select(d => d - w).ToArray(), IsInner, t, 5, name, errs);
                if (index == null)
                {
                    return false;
                }
                if (!FittingKernel.FitClosedSlot2D(index.Select(i => x[i]).ToArray(), index.Select(i => y[i]).ToArray(), round, FitTechnique.LeastSquares, slot, out slot))
                {
                    return MeasuredFit.Undefined(name, errs);
                }
            }
            Vec3 centre = po + u * slot[0] + v * slot[1], axis = u * Math.Cos(slot[2]) + v * Math.Sin(slot[2]);
            if (nominal)
            {
                axis = MeasuredFit.Along(axis, new Vec3(Nominal->longaxis.i, Nominal->longaxis.j, Nominal->longaxis.k));
                pn = MeasuredFit.Along(pn, new Vec3(Nominal->vector.i, Nominal->vector.j, Nominal->vector.k));
            }
            *rec = new CClosedSlot();
            rec->type = round ? 0 : 1;
            rec->origin.x = centre.X;
            rec->origin.y = centre.Y;
            rec->origin.z = centre.Z;
            rec->vector.i = pn.X;
            rec->vector.j = pn.Y;
            rec->vector.k = pn.Z;
            rec->longaxis.i = axis.X;
            rec->longaxis.j = axis.Y;
            rec->longaxis.k = axis.Z;
            rec->length = 2 * (slot[3] + slot[4]);
            rec->width = 2 * slot[4];
            return true;
        }

        /// <summary>The nominal slot's normal, if there is a nominal slot.</summary>
        protected unsafe Vec3? NominalNormal(GDTActualNominal which)
        {
            if (which != GDTActualNominal.GDT_ACTUAL || !IsValidRecord(Nominal))
            {
                return null;
            }
            return new Vec3(Nominal->vector.i, Nominal->vector.j, Nominal->vector.k).Normalized();
        }
    }

    internal class ClosedSlotState : MeasuredSlotState
    {
        internal double[] NomProjectionPlane = new double[6];

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.ClosedSlot; } }

        /// <summary>
        /// The slot in the nominal projection plane (its centre in it), else in the nominal slot's
        /// plane through the points, else in their least squares plane. As the enum says, minimum
        /// circumscribed and maximum inscribed swap for an outer slot (IsInner false).
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Closed slot";
            Technique t;
            List<Vec3> pts = GetCompPointPositions(which);
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsClosedSlot, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.SlotTechniques, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, 5, name, errs))
            {
                return false;
            }
            FitTechnique kernel = MeasuredFit.Sized(t, IsInner);
            if (!IsInner && (kernel == FitTechnique.MinimumCircumscribed || kernel == FitTechnique.MaximumInscribed))
            {
                kernel = kernel == FitTechnique.MinimumCircumscribed ? FitTechnique.MaximumInscribed : FitTechnique.MinimumCircumscribed;
            }
            Vec3 po, pn;
            Vec3? nn = NominalNormal(which);
            if (!MeasuredFit.Plane(NomProjectionPlane, out po, out pn))
            {
                if (nn.HasValue)
                {
                    po = FittingKernel.Centroid(pts);
                    pn = nn.Value;
                }
                else if (!FittingKernel.FitPlane(pts, out po, out pn))
                {
                    return MeasuredFit.Undefined(name, errs);
                }
            }
            CClosedSlot rec;
            if (!FitSlot(which, pts, t, kernel, po, pn, name, errs, &rec, new FitStops { Zone = Module1.ConfigurationOf(cfg).MinimumSeparationClosedSlotTolerance }))
            {
                return false;
            }
            Store(which, &rec);
            return true;
        }
    }

    internal class ClosedSlot3DState : MeasuredSlotState
    {
        internal double[] NomTop = new double[6];
        internal double[] NomBottom = new double[6];

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.ClosedSlot3D; } }

        /// <summary>
        /// The slot of the points taken along its axis: the normal of the bottom (else top) plane,
        /// else of the nominal slot. Its centre is at the station of the points' centroid.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Closed slot 3D";
            Technique t;
            List<Vec3> pts = GetCompPointPositions(which);
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsClosedSlot, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.SlotTechniques, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, 5, name, errs))
            {
                return false;
            }
            Vec3 bo, bn;
            Vec3? nn = NominalNormal(which);
            if (!MeasuredFit.Plane(NomBottom, out bo, out bn) && !MeasuredFit.Plane(NomTop, out bo, out bn))
            {
                if (!nn.HasValue)
                {
                    Module1.AddError(errs, name + ": the slot's axis is unknown; it needs its bottom or top plane or its nominal slot.");
                    return false;
                }
                bn = nn.Value;
            }
            CClosedSlot rec;
            if (!FitSlot(which, pts, t, MeasuredFit.Sized(t, IsInner), FittingKernel.Centroid(pts), bn, name, errs, &rec,
                new FitStops { Zone = Module1.ConfigurationOf(cfg).MinimumSeparationClosedSlot3DTolerance }))
            {
                return false;
            }
            Store(which, &rec);
            return true;
        }
    }

    internal class OpenSlotState : MeasuredFitState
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

        /// <summary>The fitted slot (mid plane point and normal, width), valid once ActualValid.</summary>
        internal Vec3 ActualOrigin;
        internal Vec3 ActualVector;
        internal double ActualWidth;

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.OpenSlot; } }

        /// <summary>The centre of the slot (a point of its mid plane).</summary>
        internal override unsafe bool GetConstructPoints(GDTActualNominal which, List<Vec3> pts)
        {
            if (!Ensure(which, null))
            {
                return false;
            }
            pts.Add(which == GDTActualNominal.GDT_ACTUAL ? ActualOrigin : new Vec3(NomOpenSlot[0], NomOpenSlot[1], NomOpenSlot[2]));
            return true;
        }

        /// <summary>
        /// The slot as two parallel planes about a mid plane, fitted with the technique on the
        /// distances from the mid plane, started from the nominal slot's vector (else the points'
        /// normals, which point both ways across the slot). OpenSlot2D turns the vector only about
        /// the nominal longitude (points in one section). The origin is the nominal origin moved onto
        /// the mid plane, else the points' centroid on it. The nominal is the nominal slot.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Open slot";
            Technique t;
            if (which == GDTActualNominal.GDT_NOMINAL)
            {
                return true;
            }
            List<Vec3> pts = GetCompPointPositions(which);
            Vec3? axis = Dimension == 1 ? MeasuredFit.Direction(NomLongitude, 0) : null;
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.NotSolved, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.OpenSlotTechniques, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, axis.HasValue ? 3 : 4, name, errs))
            {
                return false;
            }
            if (Dimension == 1 && !axis.HasValue)
            {
                Module1.AddError(errs, name + ": a 2D slot needs its nominal longitude.");
                return false;
            }
            Vec3? nominal = MeasuredFit.Direction(NomOpenSlot, 3);
            Vec3 n0 = new Vec3(), no, o, n;
            double half;
            if (nominal.HasValue)
            {
                n0 = nominal.Value;
            }
            else if (!FittingKernel.FitLine(MeasuredFit.Normals(this, which), out no, out n0))
            {
                Module1.AddError(errs, name + ": the slot's direction is unknown; it needs its nominal slot or points on both sides.");
                return false;
            }
            if (!FittingKernel.FitWidth(pts, t.IsHighPointSubset ? FitTechnique.LeastSquares : MeasuredFit.Sized(t, IsInner), n0, axis, out o, out n, out half))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            if (t.IsHighPointSubset)
            {
                Vec3 oo = o, nn = n;
                double hh = half;
                int[] index = MeasuredFit.HighIndex(pts.Select(p => Math.Abs((p - oo).Dot(nn)) - hh).ToArray(), IsInner, t, axis.HasValue ? 3 : 4, name, errs);
                if (index == null)
                {
                    return false;
                }
                if (!FittingKernel.FitWidth(MeasuredFit.Pick(pts, index), FitTechnique.LeastSquares, n, axis, out o, out n, out half))
                {
                    return MeasuredFit.Undefined(name, errs);
                }
            }
            if (nominal.HasValue)
            {
                Vec3 np = new Vec3(NomOpenSlot[0], NomOpenSlot[1], NomOpenSlot[2]);
                n = MeasuredFit.Along(n, nominal.Value);
                o = np - n * (np - o).Dot(n);
            }
            ActualOrigin = o;
            ActualVector = n;
            ActualWidth = 2 * half;
            ActualValid = true;
            return true;
        }
    }

    internal class HexagonState : SimpleHexagonState
    {
        internal int EvalTech;
        internal int SolvedAs;
        internal bool IsInner = true;

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Hexagon; } }

        internal override bool FitsOnDemand
        {
            get { return true; }
        }

        /// <summary>
        /// The regular hexagon of the points in the nominal hexagon's plane through them, else in
        /// their least squares plane, started from the nominal. Its longitudinal vector is the normal
        /// of a flat (the one nearest the nominal's), its length the distance across the flats.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Hexagon";
            Technique t;
            List<Vec3> pts = GetCompPointPositions(which);
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsHexagon, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.SlotTechniques, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, 4, name, errs))
            {
                return false;
            }
            bool nominal = which == GDTActualNominal.GDT_ACTUAL && IsValidRecord(Nominal);
            Vec3 po = FittingKernel.Centroid(pts), pn, u, v, nl = new Vec3();
            if (nominal)
            {
                pn = MeasuredFit.V(&Nominal->Normal);
                nl = MeasuredFit.V(&Nominal->Longitude);
            }
            else if (!FittingKernel.FitPlane(pts, out po, out pn))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            double[] x, y, hex, start = null;
            FittingKernel.PlaneCoordinates(pts, po, pn, out u, out v, out x, out y);
            if (nominal)
            {
                Vec3 c = MeasuredFit.V(&Nominal->Centre) - po;
                start = new[] { c.Dot(u), c.Dot(v), Math.Atan2(nl.Dot(v), nl.Dot(u)), Nominal->Length / 2 };
            }
            // The hexagon's tolerance is kept as a sine (its getter reads it back through Asin).
            if (!FittingKernel.FitHexagon2D(x, y, t.IsHighPointSubset ? FitTechnique.LeastSquares : MeasuredFit.Sized(t, IsInner), start, out hex,
                new FitStops { Zone = Math.Asin(Module1.ConfigurationOf(cfg).MinimumSeparationHexagonTolerance) }))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            if (t.IsHighPointSubset)
            {
                double a = hex[3];
                int[] index = MeasuredFit.HighIndex(FittingKernel.HexagonDistances(x, y, hex).Select(d => d - a).ToArray(), IsInner, t, 4, name, errs);
                if (index == null)
                {
                    return false;
                }
                if (!FittingKernel.FitHexagon2D(index.Select(i => x[i]).ToArray(), index.Select(i => y[i]).ToArray(), FitTechnique.LeastSquares, hex, out hex))
                {
                    return MeasuredFit.Undefined(name, errs);
                }
            }
            Vec3 longitude = u * Math.Cos(hex[2]) + v * Math.Sin(hex[2]);
            for (int k = 1; nominal && k < 6; k++)
            {
                Vec3 flat = u * Math.Cos(hex[2] + k * Math.PI / 3) + v * Math.Sin(hex[2] + k * Math.PI / 3);
                if (flat.Dot(nl) > longitude.Dot(nl))
                {
                    longitude = flat;
                }
            }
            CHexagon rec;
            Module1.ConstructCHexagon(&rec);
            MeasuredFit.Set(&rec.Centre, po + u * hex[0] + v * hex[1]);
            MeasuredFit.Set(&rec.Normal, pn);
            MeasuredFit.Set(&rec.Longitude, longitude);
            rec.Length = 2 * hex[3];
            Store(which, &rec);
            return true;
        }
    }

    /// <summary>
    /// The point midway between two point features (a construction, see Construction1).
    /// </summary>
    internal class MidPointState : SimplePointState
    {
        internal FeatureState PointFeature1;
        internal GDTActualNominal PointFeature1Which = GDTActualNominal.GDT_ACTUAL;
        internal FeatureState PointFeature2;
        internal GDTActualNominal PointFeature2Which = GDTActualNominal.GDT_ACTUAL;

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Point; } }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Construction1.ComputeMidPoint(this, which, errs);
        }
    }

    /// <summary>
    /// The smallest sphere touching two features (a construction, see Construction1).
    /// </summary>
    internal class MinimumSphereState : SimpleSphereState
    {
        internal FeatureState Feature1;
        internal GDTActualNominal Feature1Which = GDTActualNominal.GDT_ACTUAL;
        internal FeatureState Feature2;
        internal GDTActualNominal Feature2Which = GDTActualNominal.GDT_ACTUAL;

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Sphere; } }

        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Construction1.ComputeMinimumSphere(this, which, errs);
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

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Notch; } }

        internal override bool FitsOnDemand
        {
            get { return true; }
        }

        /// <summary>The notch's inputs include those of its reference features.</summary>
        internal override long FitStamp()
        {
            unchecked
            {
                return base.FitStamp() * 1000003L
                    + (TopReferenceFeature != null ? TopReferenceFeature.FitStamp() : 0) * 1009L
                    + (OpenSideReferenceFeature != null ? OpenSideReferenceFeature.FitStamp() : 0);
            }
        }

        /// <summary>
        /// The notch (a slot open on one side) in its plane: the plane of the top reference feature,
        /// else of the nominal notch, else the points' least squares plane. Oriented by the nominal
        /// longitude, else towards the open side reference plane. Location is the deepest point of
        /// the closed end (on the top plane when there is one, else at the station of the points'
        /// centroid), longitude points to the open side, width is across, length from the location to
        /// the open side plane (else to the farthest point). The end type is the nominal's.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Notch";
            Technique t;
            List<Vec3> pts = GetCompPointPositions(which);
            if (!MeasuredFit.SolvedAs(SolvedAs, SolvedAsKind.SolvedAsNotch, name, errs)
                || !MeasuredFit.Lookup(MeasuredFit.LeastSquaresOnly, EvalTech, which, name, errs, out t)
                || !MeasuredFit.Enough(pts.Count, 4, name, errs))
            {
                return false;
            }
            bool nominal = which == GDTActualNominal.GDT_ACTUAL && IsValidRecord(Nominal);
            Vec3 po = FittingKernel.Centroid(pts), pn, to, tn, so, sn, u, v;
            bool top = ReferencePlane(TopReferenceFeature, which, errs, out to, out tn);
            bool side = ReferencePlane(OpenSideReferenceFeature, which, errs, out so, out sn);
            if (top)
            {
                po = to;
                pn = tn;
            }
            else if (nominal)
            {
                pn = MeasuredFit.V(&Nominal->Normal);
            }
            else if (!FittingKernel.FitPlane(pts, out po, out pn))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            Vec3 longitude = nominal ? MeasuredFit.V(&Nominal->Longitude) : side ? MeasuredFit.Along(sn, so - FittingKernel.Centroid(pts)) : new Vec3();
            longitude = longitude - pn * longitude.Dot(pn);
            if (longitude.Length < 1e-9)
            {
                Module1.AddError(errs, name + ": the notch's direction is unknown; it needs its nominal notch or its open side reference.");
                return false;
            }
            double[] x, y, notch, start = null;
            FittingKernel.PlaneCoordinates(pts, po, pn, out u, out v, out x, out y);
            bool round = !nominal || Nominal->m_type == 0;
            if (nominal)
            {
                Vec3 c = MeasuredFit.V(&Nominal->Location) + longitude.Normalized() * (Nominal->Width / 2) - po;
                start = new[] { c.Dot(u), c.Dot(v), Math.Atan2(longitude.Dot(v), longitude.Dot(u)), Nominal->Width / 2 };
            }
            if (!FittingKernel.FitNotch2D(x, y, round, FitTechnique.LeastSquares, Math.Atan2(longitude.Dot(v), longitude.Dot(u)), start, out notch))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            Vec3 l = u * Math.Cos(notch[2]) + v * Math.Sin(notch[2]);
            Vec3 location = po + u * notch[0] + v * notch[1] - l * notch[3];
            double length = side ? (MeasuredFit.Meet(location, l, so, sn) - location).Dot(l) : pts.Max(p => (p - location).Dot(l));
            CNotch rec;
            Module1.ConstructCNotch(&rec);
            rec.m_type = round ? 0 : 1;
            MeasuredFit.Set(&rec.Location, location);
            MeasuredFit.Set(&rec.Normal, nominal ? MeasuredFit.Along(pn, MeasuredFit.V(&Nominal->Normal)) : pn);
            MeasuredFit.Set(&rec.Longitude, l);
            rec.Length = length;
            rec.Width = 2 * notch[3];
            Store(which, &rec);
            return true;
        }

        /// <summary>The plane of a reference feature that is a plane (null: false).</summary>
        private static unsafe bool ReferencePlane(FeatureState feature, GDTActualNominal which, CCommandErrorQueue* errs, out Vec3 point, out Vec3 normal)
        {
            point = normal = new Vec3();
            SimplePlaneState plane = feature as SimplePlaneState;
            if (plane == null || !plane.Ensure(which, errs) || plane.Geometry(which) == null)
            {
                return false;
            }
            CPlane* g = plane.Geometry(which);
            point = MeasuredFit.V(&g->Point);
            normal = MeasuredFit.V(&g->Normal);
            return normal.Length > 0;
        }
    }

    internal class ChamferState : MeasuredFitState
    {
        internal int Type;
        internal int AngleType;
        internal double NomDistance1;
        internal double NomDistance2;
        internal double NomAngle;

        /// <summary>
        /// The fitted chamfer face, valid once ActualValid. Planar: ActualPoint and ActualDirection
        /// are its point and normal, EdgeDirection runs along the edge, ActualWidth across the face.
        /// Conical: ActualPoint is the apex and ActualDirection the axis, ActualAngle the angle of the
        /// face to the axis, ActualWidth the face's extent along it and ActualDistance1 / 2 the
        /// chamfer's extent along and across the axis. Quantities the face does not give are NaN.
        /// </summary>
        internal bool IsConical;
        internal Vec3 ActualPoint;
        internal Vec3 ActualDirection;
        internal Vec3 EdgeDirection;
        internal double ActualWidth;
        internal double ActualAngle = double.NaN;
        internal double ActualDistance1 = double.NaN;
        internal double ActualDistance2 = double.NaN;

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Chamfer; } }

        /// <summary>
        /// The chamfer face: a least squares plane when the point normals (actual, else nominal) are
        /// parallel or missing, else a least squares cone (the chamfer of a round edge), started from
        /// the points' circle and the angle of their normals to its axis.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Chamfer";
            if (which == GDTActualNominal.GDT_NOMINAL)
            {
                return true;
            }
            List<Vec3> pts = GetCompPointPositions(which);
            List<Vec3> normals = MeasuredFit.Normals(this, which);
            if (normals.Count == 0)
            {
                normals = MeasuredFit.Normals(this, GDTActualNominal.GDT_NOMINAL);
            }
            if (!MeasuredFit.Enough(pts.Count, 3, name, errs))
            {
                return false;
            }
            Vec3 mean = MeasuredFit.MeanNormal(normals), o, n;
            ActualAngle = ActualDistance1 = ActualDistance2 = double.NaN;
            IsConical = normals.Count > 1 && normals.Any(d => d.Normalized().Dot(mean) < Math.Cos(5 * Math.PI / 180));
            if (!IsConical)
            {
                Vec3 centre, e;
                if (!FittingKernel.FitPlane(pts, FitTechnique.LeastSquares, mean, out o, out n))
                {
                    return MeasuredFit.Undefined(name, errs);
                }
                FittingKernel.FitLine(MeasuredFit.Project(pts, o, n), out centre, out e);
                Vec3 across = n.Cross(e);
                double[] w = pts.Select(p => (p - o).Dot(across)).ToArray();
                ActualPoint = o;
                ActualDirection = n;
                EdgeDirection = e;
                ActualWidth = w.Max() - w.Min();
                ActualValid = true;
                return true;
            }
            Vec3 c, cn;
            double r, half;
            FitAxis axis;
            if (!MeasuredFit.Enough(pts.Count, 6, name, errs) || !FittingKernel.FitCircle(pts, FitTechnique.LeastSquares, null, null, null, out c, out cn, out r))
            {
                return pts.Count >= 6 && MeasuredFit.Undefined(name, errs);
            }
            cn = MeasuredFit.Along(cn, mean);
            double h0 = Math.Asin(Math.Min(1.0, Math.Abs(normals.Average(d => d.Normalized().Dot(cn)))));
            if (!FittingKernel.FitCone(pts, FitTechnique.LeastSquares, new FitAxis { Point = c, Direction = cn }, r, Math.Max(h0, 0.05), out axis, out r, out half)
                || half <= 1e-9 || half >= Math.PI / 2)
            {
                return MeasuredFit.Undefined(name, errs);
            }
            Vec3 apex = axis.Point - axis.Direction * (r / Math.Tan(half));
            double[] slant = pts.Select(p => (p - apex).Dot(axis.Direction) / Math.Cos(half)).ToArray();
            ActualPoint = apex;
            ActualDirection = axis.Direction;
            ActualWidth = slant.Max() - slant.Min();
            ActualAngle = half;
            ActualDistance1 = ActualWidth * Math.Cos(half);
            ActualDistance2 = ActualWidth * Math.Sin(half);
            ActualValid = true;
            return true;
        }
    }

    internal class FilletState : MeasuredFitState
    {
        internal bool IsInner = true;
        internal double Radius;

        /// <summary>The fitted fillet: its centre, axis and radius, valid once ActualValid.</summary>
        internal Vec3 ActualCentre;
        internal Vec3 ActualAxis;
        internal double ActualRadius;

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Fillet; } }

        /// <summary>
        /// The fillet's circle: its axis is the direction the point normals (actual, else nominal)
        /// are all perpendicular to, else the normal of the points' plane (one section); the least
        /// squares circle of the points taken along that axis.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Fillet";
            if (which == GDTActualNominal.GDT_NOMINAL)
            {
                return true;
            }
            List<Vec3> pts = GetCompPointPositions(which);
            List<Vec3> normals = MeasuredFit.Normals(this, which);
            if (normals.Count == 0)
            {
                normals = MeasuredFit.Normals(this, GDTActualNominal.GDT_NOMINAL);
            }
            if (!MeasuredFit.Enough(pts.Count, 3, name, errs))
            {
                return false;
            }
            Vec3 o, axis, c, n;
            double r;
            List<Vec3> tips = normals.Select(d => d.Normalized()).ToList();
            tips.Add(new Vec3());
            if (!FittingKernel.FitPlane(tips, out o, out axis) && !FittingKernel.FitPlane(pts, out o, out axis))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            if (!FittingKernel.FitCircle(pts, FitTechnique.LeastSquares, axis, null, null, out c, out n, out r))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            ActualCentre = c;
            ActualAxis = n;
            ActualRadius = r;
            ActualValid = true;
            return true;
        }
    }

    /// <summary>
    /// The best-fit motion shared by the curve and the surface: the rigid transform that moves the
    /// nominal points onto the actual ones along their nominal normals, and the points' residuals.
    /// </summary>
    internal abstract class MeasuredProfileState : MeasuredFitState
    {
        /// <summary>The fit, valid once ActualValid: rotation row by row, translation, residuals.</summary>
        internal double[] Rotation;
        internal Vec3 Translation;
        internal double[] Residuals;

        /// <summary>
        /// Fits the motion (free: tx, ty, tz, rx, ry, rz in frame) to the points that have nominals.
        /// </summary>
        protected unsafe bool FitMotion(bool[] free, double[] frame, bool minimax, string name, CCommandErrorQueue* errs)
        {
            List<CompPointData> pts = GetCompPoints().Where(c => c.HasNominal).ToList();
            if (!MeasuredFit.Enough(pts.Count, Math.Max(free.Count(f => f), 1), name + " (points with nominals)", errs))
            {
                return false;
            }
            Vec3 translation;
            if (!FittingKernel.FitRigid(pts.Select(c => c.ActPoint).ToList(), pts.Select(c => c.NomPoint).ToList(), pts.Select(c => c.NomNormal).ToList(),
                free, frame, minimax, out Rotation, out translation, out Residuals))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            Translation = translation;
            ActualValid = true;
            return true;
        }
    }

    internal class CurveState : MeasuredProfileState
    {
        internal double[] NomProjectionPlane = new double[6];

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Curve; } }

        /// <summary>
        /// The least squares motion of the nominal curve within its plane (the nominal projection
        /// plane, else the nominal points' plane): two translations in it and the turn about its
        /// normal.
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Curve";
            if (which == GDTActualNominal.GDT_NOMINAL)
            {
                return true;
            }
            Vec3 o, n;
            if (!MeasuredFit.Plane(NomProjectionPlane, out o, out n) && !FittingKernel.FitPlane(GetCompPointPositions(GDTActualNominal.GDT_NOMINAL), out o, out n))
            {
                Module1.AddError(errs, name + ": the curve's plane is unknown; it needs its projection plane or nominal points.");
                return false;
            }
            Vec3 u = n.AnyPerpendicular(), v = n.Cross(u);
            return FitMotion(new[] { true, true, false, false, false, true }, new[] { u.X, u.Y, u.Z, v.X, v.Y, v.Z, n.X, n.Y, n.Z, o.X, o.Y, o.Z }, false, name, errs);
        }
    }

    internal class SurfaceState : MeasuredProfileState
    {
        internal int DatumSurfaceEvaluationTechnique;
        internal int DatumDefinitionType;
        internal double[] DatumDefinitionTransform = { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 };
        internal double[] NominalDatumPlane = new double[6];
        internal double[] NominalDatumLine = new double[6];

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.Surface; } }

        /// <summary>
        /// The motion of the nominal surface onto the points, in the datum definition frame, with
        /// the degrees of freedom of the datum definition type (Default: all six; TxTyTz; TxTyRxRy;
        /// TzRxRy): least squares, or the least largest deviation (MinimumDeviation).
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Surface";
            if (which == GDTActualNominal.GDT_NOMINAL)
            {
                return true;
            }
            bool[][] types =
            {
                new[] { true, true, true, true, true, true },
                new[] { true, true, true, false, false, false },
                new[] { true, true, false, true, true, false },
                new[] { false, false, true, true, true, false }
            };
            if (DatumDefinitionType < 0 || DatumDefinitionType >= types.Length)
            {
                Module1.AddError(errs, name + ": unknown datum definition type " + DatumDefinitionType + ".");
                return false;
            }
            double[] frame = DatumDefinitionTransform != null && DatumDefinitionTransform.Length >= 12 ? DatumDefinitionTransform : new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 };
            return FitMotion(types[DatumDefinitionType], frame, DatumSurfaceEvaluationTechnique == 0, name, errs);
        }
    }

    internal class SurfaceOfRevolutionState : MeasuredFitState
    {
        internal double[] NomAxis = new double[6];

        /// <summary>The fitted axis and the points' radial residuals, valid once ActualValid.</summary>
        internal Vec3 ActualAxisPoint;
        internal Vec3 ActualAxisDirection;
        internal double[] Residuals;

        protected override GDTIdentifier[] ValidKinds { get { return MeasuredApplicability.SurfaceOfRevolution; } }

        /// <summary>
        /// The axis about which each point lies at its nominal point's distance from the nominal
        /// axis (least squares, started from the nominal axis).
        /// </summary>
        internal override unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            const string name = "Surface of revolution";
            if (which == GDTActualNominal.GDT_NOMINAL)
            {
                return true;
            }
            Vec3 p, d;
            if (!MeasuredFit.Plane(NomAxis, out p, out d))
            {
                Module1.AddError(errs, name + ": it needs its nominal axis.");
                return false;
            }
            List<CompPointData> pts = GetCompPoints().Where(c => c.HasNominal).ToList();
            if (!MeasuredFit.Enough(pts.Count, 4, name + " (points with nominals)", errs))
            {
                return false;
            }
            FitAxis axis;
            double[] radii = FittingKernel.LineDistances(pts.Select(c => c.NomPoint).ToList(), p, d);
            if (!FittingKernel.FitRevolution(pts.Select(c => c.ActPoint).ToList(), radii, new FitAxis { Point = p, Direction = d }, out axis, out Residuals))
            {
                return MeasuredFit.Undefined(name, errs);
            }
            ActualAxisPoint = axis.Point;
            ActualAxisDirection = MeasuredFit.Along(axis.Direction, d);
            ActualValid = true;
            return true;
        }
    }
}
