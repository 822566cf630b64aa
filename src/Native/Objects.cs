// C# replacement of the native core (namespace GDTAnalysis): the base interfaces of the GD&T objects,
// their identifiers, and the state classes that stand for their C++ virtual methods.
//
// A native struct keeps one field, the GCHandle of its state (see Memory.cs). The fields of the
// shared types are declared here; the families add their members in their own files through
// `partial`.
using System;

namespace GDTAnalysis
{
    /// <summary>Which geometry of a feature is meant; same numbers as GdtActualNominal.</summary>
    public enum GDTActualNominal
    {
        GDT_NOMINAL = 0,
        GDT_ACTUAL = 1
    }

    /// <summary>The tolerance standard; same numbers as GdtObject.GdtStandard.</summary>
    public enum GDTStandard
    {
        GDT_ASME94 = 0,
        GDT_ISO83,
        GDT_ISO04,
        GDT_ASME09,
        GDT_ISO12,
        GDT_ISO17,
        GDT_ASME18,
        GDT_ANY
    }

    /// <summary>The kind of annotation a feature is asked about in IsValidFor.</summary>
    public enum GDTIdentifier
    {
        GDT_FLATNESS_C,
        GDT_CYLINDRICITY_C,
        GDT_DIAMETER_C,
        GDT_RADIUS_C,
        GDT_WIDTH_C,
        GDT_LENGTH_C,
        GDT_DATUM_C,
        GDT_POSITION_C,
        GDT_COMPOSITE_POSITION_C,
        GDT_ANGULARITY_C,
        GDT_PERPENDICULARITY_C,
        GDT_PARALLELISM_C,
        GDT_STRAIGHTNESS_C,
        GDT_CIRCULARITY_C,
        GDT_CIRCULAR_RUNOUT_C,
        GDT_TOTAL_RUNOUT_C,
        GDT_CENTRAL_SYMMETRY_C,
        GDT_CONCENTRICITY_C,
        GDT_SURFACE_PROFILE_C,
        GDT_LINE_PROFILE_C,
        GDT_COMPOSITE_SURFACE_PROFILE_C,
        GDT_COMPOSITE_LINE_PROFILE_C,
        GDT_COR_TOL_C,
        GDT_DISTANCE_BETWEEN_C,
        GDT_ANGLE_BETWEEN_C,
        GDT_CONE_ANGLE_C,
        GDT_COUNTERBORE_C,
        GDT_COUNTERSINK_ANGLE_C,
        GDT_COUNTERSINK_DIAMETER_C,
        GDT_DEPTH_C,
        GDT_CHAMFER_DIMENSION_C,
        GDT_COMPOSITE_DISTANCE_BETWEEN_C,
        GDT_SURFACE_FINISH_C,
        GDT_PATTERN_ANGLE_BETWEEN_C,
        GDT_TANGENCY_C,
        GDT_ROUGHNESS_C
    }

    /// <summary>The features a feature names besides its sub-features.</summary>
    public enum SPECIFIEDFEATURES
    {
        FEAT_NONE = 0,
        FEAT_REFERENCE = 1,
        FEAT_BOTTOM = 2,
        FEAT_TOPBLENDS = 4,
        FEAT_BOTTOMBLENDS = 8
    }

    public unsafe partial struct IGDTObject
    {
        public IntPtr m_state;

        public bool nativeIsSuppressed()
        {
            ObjectState s = Module1.GetState<ObjectState>(m_state);
            return s != null && s.IsSuppressed;
        }
    }

    public unsafe partial struct IGDTFeature
    {
        public IntPtr m_state;

        public bool IsValidFor(GDTIdentifier id)
        {
            FeatureState s = Module1.GetState<FeatureState>(m_state);
            return s != null && s.IsValidFor(id);
        }
    }

    public unsafe partial struct IGDTAnnotation
    {
        public IntPtr m_state;

        private AnnotationState State
        {
            get { return Module1.GetState<AnnotationState>(m_state); }
        }

        /// <summary>The state, with the standard it is evaluated or checked for recorded.</summary>
        private AnnotationState For(GDTStandard std)
        {
            AnnotationState s = State;
            s.Standard = std;
            return s;
        }

        public bool IsFreeState { get { return State.IsFreeState; } }

        public bool IsStatistical { get { return State.IsStatistical; } }

        public bool IsToBeInspected { get { return State.IsToBeInspected; } }

        public bool Evaluate(CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return For(GDTStandard.GDT_ANY).Evaluate(GDTStandard.GDT_ANY, errs, cfg);
        }

        public bool EvaluateStd(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return For(std).Evaluate(std, errs, cfg);
        }

        public bool Check(CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return For(GDTStandard.GDT_ANY).Check(GDTStandard.GDT_ANY, false, errs, cfg);
        }

        public bool CheckStd(GDTStandard std, bool checkSemantics, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return For(std).Check(std, checkSemantics, errs, cfg);
        }
    }

    public unsafe partial struct CCommandErrorQueue
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CCommandConfiguration
    {
        public IntPtr m_state;
    }

    /// <summary>
    /// State of every GD&amp;T object (IGDTObject).
    /// </summary>
    internal abstract partial class ObjectState : NativeState
    {
        internal bool IsSuppressed;
    }

    /// <summary>
    /// State of every feature (IGDTFeature): measured and constructed features override Compute and
    /// IsValidFor.
    /// </summary>
    internal abstract partial class FeatureState : ObjectState
    {
        internal virtual bool IsValidFor(GDTIdentifier id)
        {
            return false;
        }

        internal virtual unsafe bool Compute(GDTActualNominal which, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return false;
        }
    }

    /// <summary>
    /// State of every annotation (IGDTAnnotation): tolerances and dimensions override Evaluate and
    /// Check.
    /// </summary>
    internal abstract partial class AnnotationState : ObjectState
    {
        internal FeatureState Feature;
        internal bool IsFreeState;
        internal bool IsStatistical;
        internal bool IsToBeInspected = true;
        /// <summary>
        /// The standard of the last Evaluate or Check (GDT_ANY for a plain one), read by the datum
        /// frame: an ISO standard simulates common datums the ISO way.
        /// </summary>
        internal GDTStandard Standard = GDTStandard.GDT_ANY;

        internal abstract unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg);

        internal virtual unsafe bool Check(GDTStandard std, bool checkSemantics, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return Feature != null;
        }
    }
}
