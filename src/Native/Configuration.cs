// C# replacement of the native core: the command configuration (CCommandConfiguration, 352 bytes), the
// thresholds and switches that computations and evaluations read, and the one global configuration
// that the static GDTAnalysis properties use.
//
// Angle thresholds that the managed getters read back through Math.Asin or Math.Acos are kept as the
// sine or cosine of the angle (the form a comparison with a dot or cross product needs): the setter
// takes the angle in radians and stores its sine or cosine, so a value reads back as it was written.
using System;
using System.Runtime.InteropServices;
using GDTAnalysis;

internal partial class Module1
{
    /// <summary>
    /// Size of a CCommandConfiguration block.
    /// </summary>
    internal const ulong CommandConfigurationSize = 352ul;

    private static unsafe CCommandConfiguration* s_globalConfiguration;

    /// <summary>
    /// Nonzero when the feature and annotation maps hold weak references to their wrappers; zero
    /// (the default) when they hold counted references.
    /// </summary>
    internal static int m_useWeakReferences;

    /// <summary>
    /// The one global configuration (made with the default thresholds on first use).
    /// </summary>
    internal static unsafe CCommandConfiguration* GetGlobalConfiguration()
    {
        lock (typeof(ConfigurationState))
        {
            if (s_globalConfiguration == null)
            {
                CCommandConfiguration* memory = (CCommandConfiguration*)@new(CommandConfigurationSize);
                s_globalConfiguration = memory->nativeConstruct();
            }
            return s_globalConfiguration;
        }
    }

    /// <summary>
    /// The copy constructor: constructs in mem a configuration with the values of src (the
    /// defaults when src is null).
    /// </summary>
    internal static unsafe CCommandConfiguration* ConstructConfiguration(CCommandConfiguration* mem, CCommandConfiguration* src)
    {
        ConfigurationState source = GetState<ConfigurationState>(src);
        return AttachState(mem, source != null ? source.Copy() : new ConfigurationState());
    }

    /// <summary>
    /// First step of freeing the global memory: destroys the global configuration's state.
    /// </summary>
    internal static unsafe void DestroyGlobalConfiguration()
    {
        lock (typeof(ConfigurationState))
        {
            DestroyState(s_globalConfiguration);
        }
    }

    /// <summary>
    /// Second step of freeing the global memory: frees the global configuration's block.
    /// </summary>
    internal static unsafe void FreeGlobalConfiguration()
    {
        lock (typeof(ConfigurationState))
        {
            if (s_globalConfiguration != null)
            {
                delete(s_globalConfiguration, CommandConfigurationSize);
            }
            s_globalConfiguration = null;
        }
    }

    /// <summary>
    /// Last step of freeing the global memory: forgets the global configuration, so the next GetGlobalConfiguration()
    /// makes a new one with the default thresholds.
    /// </summary>
    internal static unsafe void ForgetGlobalConfiguration()
    {
        lock (typeof(ConfigurationState))
        {
            s_globalConfiguration = null;
        }
    }

    /// <summary>
    /// Copies a one-byte native handle: target first, source second.
    /// </summary>
    internal static unsafe void CopyNativeHandle(NativeLayouts.NativeHandle* target, NativeLayouts.NativeHandle* source)
    {
        *(byte*)target = *(byte*)source;
    }

    /// <summary>
    /// The configuration state of cfg, or of the global configuration when cfg is null: what a
    /// computation reads its thresholds from.
    /// </summary>
    internal static unsafe ConfigurationState ConfigurationOf(CCommandConfiguration* cfg)
    {
        return GetState<ConfigurationState>(cfg != null ? cfg : GetGlobalConfiguration());
    }

    /// <summary>
    /// The convergence threshold of the least squares torus fit.
    /// </summary>
    internal static unsafe double GetLsqTorusTolerance(CCommandConfiguration* cfg)
    {
        return GetState<ConfigurationState>(cfg).LsqTorusTolerance;
    }

    internal static unsafe void SetLsqTorusTolerance(CCommandConfiguration* cfg, double value)
    {
        ConfigurationState.Changes++;
        GetState<ConfigurationState>(cfg).LsqTorusTolerance = value;
    }

    /// <summary>
    /// Whether the nominal centroid point is projected on the actual geometry.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetProjectNominalCentroidOnActual(CCommandConfiguration* cfg)
    {
        return GetState<ConfigurationState>(cfg).ProjectNominalCentroidOnActual;
    }

    internal static unsafe void SetProjectNominalCentroidOnActual(CCommandConfiguration* cfg, [MarshalAs(UnmanagedType.U1)] bool value)
    {
        ConfigurationState.Changes++;
        GetState<ConfigurationState>(cfg).ProjectNominalCentroidOnActual = value;
    }

    /// <summary>
    /// Whether a pattern of parallel cylinders is solved simultaneously.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool GetSolveParallelCylindersSimultaneously(CCommandConfiguration* cfg)
    {
        return GetState<ConfigurationState>(cfg).SolveParallelCylindersSimultaneously;
    }

    internal static unsafe void SetSolveParallelCylindersSimultaneously(CCommandConfiguration* cfg, [MarshalAs(UnmanagedType.U1)] bool value)
    {
        ConfigurationState.Changes++;
        GetState<ConfigurationState>(cfg).SolveParallelCylindersSimultaneously = value;
    }
}

namespace GDTAnalysis
{
    public unsafe partial struct CCommandConfiguration
    {
        private ConfigurationState State
        {
            get { return Module1.GetState<ConfigurationState>(m_state); }
        }

        /// <summary>The state, for a setter: counts the change (ConfigurationState.Changes).</summary>
        private ConfigurationState Changed
        {
            get { ConfigurationState.Changes++; return State; }
        }

        /// <summary>
        /// The default constructor: all thresholds at their defaults.
        /// </summary>
        public CCommandConfiguration* nativeConstruct()
        {
            fixed (CCommandConfiguration* self = &this)
            {
                return Module1.AttachState(self, new ConfigurationState());
            }
        }

        public void nativeResetThresholdsToDefault()
        {
            State.ResetThresholdsToDefault();
        }

        /// <summary>Sine of the angle below which two directions count as parallel.</summary>
        public double nativeCheckPerStandardParallel() { return State.CheckPerStandardParallel; }
        public void nativeSetCheckPerStandardParallel(double angle) { Changed.CheckPerStandardParallel = Math.Sin(angle); }

        /// <summary>Sine of the angle from 90 degrees below which two directions count as perpendicular.</summary>
        public double nativeCheckPerStandardPerpendicular() { return State.CheckPerStandardPerpendicular; }
        public void nativeSetCheckPerStandardPerpendicular(double angle) { Changed.CheckPerStandardPerpendicular = Math.Sin(angle); }

        public double nativeCheckPerStandardCoincident() { return State.CheckPerStandardCoincident; }
        public void nativeSetCheckPerStandardCoincident(double value) { Changed.CheckPerStandardCoincident = value; }

        public double nativeDatumEvaluatorNotCoincident() { return State.DatumEvaluatorNotCoincident; }
        public void nativeSetDatumEvaluatorNotCoincident(double value) { Changed.DatumEvaluatorNotCoincident = value; }

        public double nativeDatumEvaluatorNotContainedWithin() { return State.DatumEvaluatorNotContainedWithin; }
        public void nativeSetDatumEvaluatorNotContainedWithin(double value) { Changed.DatumEvaluatorNotContainedWithin = value; }

        /// <summary>Cosine of the angle below which two vectors count as parallel.</summary>
        public double nativeDatumEvaluatorVectorParallel() { return State.DatumEvaluatorVectorParallel; }
        public void nativeSetDatumEvaluatorVectorParallel(double angle) { Changed.DatumEvaluatorVectorParallel = Math.Cos(angle); }

        /// <summary>Sine of the angle from 90 degrees below which two vectors count as perpendicular.</summary>
        public double nativeDatumEvaluatorVectorPerpendicular() { return State.DatumEvaluatorVectorPerpendicular; }
        public void nativeSetDatumEvaluatorVectorPerpendicular(double angle) { Changed.DatumEvaluatorVectorPerpendicular = Math.Sin(angle); }

        public double nativeMinimumSeparationLineTolerance() { return State.MinimumSeparationLineTolerance; }
        public void nativeSetMinimumSeparationLineTolerance(double value) { Changed.MinimumSeparationLineTolerance = value; }

        public double nativeMinimumSeparationCircleTolerance() { return State.MinimumSeparationCircleTolerance; }
        public void nativeSetMinimumSeparationCircleTolerance(double value) { Changed.MinimumSeparationCircleTolerance = value; }

        public double nativeMinimumSeparationEllipseTolerance() { return State.MinimumSeparationEllipseTolerance; }
        public void nativeSetMinimumSeparationEllipseTolerance(double value) { Changed.MinimumSeparationEllipseTolerance = value; }

        public double nativeMinimumSeparationPlaneTolerance() { return State.MinimumSeparationPlaneTolerance; }
        public void nativeSetMinimumSeparationPlaneTolerance(double value) { Changed.MinimumSeparationPlaneTolerance = value; }

        public double nativeMinimumSeparationCylinderTolerance() { return State.MinimumSeparationCylinderTolerance; }
        public void nativeSetMinimumSeparationCylinderTolerance(double value) { Changed.MinimumSeparationCylinderTolerance = value; }

        public double nativeMinimumSeparationConeTolerance() { return State.MinimumSeparationConeTolerance; }
        public void nativeSetMinimumSeparationConeTolerance(double value) { Changed.MinimumSeparationConeTolerance = value; }

        public double nativeMinimumSeparationSphereTolerance() { return State.MinimumSeparationSphereTolerance; }
        public void nativeSetMinimumSeparationSphereTolerance(double value) { Changed.MinimumSeparationSphereTolerance = value; }

        public double nativeMinimumSeparationClosedSlotTolerance() { return State.MinimumSeparationClosedSlotTolerance; }
        public void nativeSetMinimumSeparationClosedSlotTolerance(double value) { Changed.MinimumSeparationClosedSlotTolerance = value; }

        public double nativeMinimumSeparationClosedSlot3DTolerance() { return State.MinimumSeparationClosedSlot3DTolerance; }
        public void nativeSetMinimumSeparationClosedSlot3DTolerance(double value) { Changed.MinimumSeparationClosedSlot3DTolerance = value; }

        public double nativeMinimumSeparationTorusTolerance() { return State.MinimumSeparationTorusTolerance; }
        public void nativeSetMinimumSeparationTorusTolerance(double value) { Changed.MinimumSeparationTorusTolerance = value; }

        /// <summary>Kept as a sine, like the angle thresholds (the managed getter reads it through Math.Asin).</summary>
        public double nativeMinimumSeparationHexagonTolerance() { return State.MinimumSeparationHexagonTolerance; }
        public void nativeSetMinimumSeparationHexagonTolerance(double value) { Changed.MinimumSeparationHexagonTolerance = Math.Sin(value); }

        public double nativeSpacingMinimumForLineFeature() { return State.SpacingMinimumForLineFeature; }
        public void nativeSetSpacingMinimumForLineFeature(double value) { Changed.SpacingMinimumForLineFeature = value; }

        public double nativeSpacingMinimumForPlaneFeature() { return State.SpacingMinimumForPlaneFeature; }
        public void nativeSetSpacingMinimumForPlaneFeature(double value) { Changed.SpacingMinimumForPlaneFeature = value; }

        public double nativeMinimumPercentBetweenLengthAndWidthForPlaneFeature() { return State.MinimumPercentBetweenLengthAndWidthForPlaneFeature; }
        public void nativeSetMinimumPercentBetweenLengthAndWidthForPlaneFeature(double value) { Changed.MinimumPercentBetweenLengthAndWidthForPlaneFeature = value; }

        public bool nativeStopEvaluation() { return State.StopEvaluation; }
        public void nativeSetStopEvaluation(bool value) { Changed.StopEvaluation = value; }

        public int nativeMaxTorusLsqIterations() { return State.MaxTorusLsqIterations; }
        public void nativeSetMaxTorusLsqIterations(int value) { Changed.MaxTorusLsqIterations = value; }

        public bool nativeUseISOCommonDatums() { return State.UseISOCommonDatums; }
        public void nativeSetUseISOCommonDatums(bool value) { Changed.UseISOCommonDatums = value; }

        public bool nativeUseASME09BasicDistance() { return State.UseASME09BasicDistance; }
        public void nativeSetUseASME09BasicDistance(bool value) { Changed.UseASME09BasicDistance = value; }

        public bool nativeUseEnvelopePrincipalAsDefaultForPerStandard() { return State.UseEnvelopePrincipalAsDefaultForPerStandard; }
        public void nativeSetUseEnvelopePrincipalAsDefaultForPerStandard(bool value) { Changed.UseEnvelopePrincipalAsDefaultForPerStandard = value; }

        /// <summary>Cosine of the smallest angle the points of a cross section must cover.</summary>
        public double nativeCircularCrossSectionRequiredCoverageAngle() { return State.CircularCrossSectionRequiredCoverageAngle; }
        public void nativeSetCircularCrossSectionRequiredCoverageAngle(double angle) { Changed.CircularCrossSectionRequiredCoverageAngle = Math.Cos(angle); }

        /// <summary>The angle itself, in radians.</summary>
        public double nativePerpendicularityParallelismSemanticsAngle() { return State.PerpendicularityParallelismSemanticsAngle; }
        public void nativeSetPerpendicularityParallelismSemanticsAngle(double angle) { Changed.PerpendicularityParallelismSemanticsAngle = angle; }

        public bool nativeUsePatternOfLinearPointsAsLineDatum() { return State.UsePatternOfLinearPointsAsLineDatum; }
        public void nativeSetUsePatternOfLinearPointsAsLineDatum(bool value) { Changed.UsePatternOfLinearPointsAsLineDatum = value; }

        public bool nativeSolveCommonDatumParallelLinearCylindersSimultaneously() { return State.SolveCommonDatumParallelLinearCylindersSimultaneously; }
        public void nativeSetSolveCommonDatumParallelLinearCylindersSimultaneously(bool value) { Changed.SolveCommonDatumParallelLinearCylindersSimultaneously = value; }

        public bool nativeAllowZoneReductionWhenEvaluatingSurfaceProfile() { return State.AllowZoneReductionWhenEvaluatingSurfaceProfile; }
        public void nativeSetAllowZoneReductionWhenEvaluatingSurfaceProfile(bool value) { Changed.AllowZoneReductionWhenEvaluatingSurfaceProfile = value; }
    }

    /// <summary>
    /// State of a command configuration: the thresholds in their stored form (see the file
    /// comment) and the switches.
    /// </summary>
    internal sealed class ConfigurationState : NativeState
    {
        private const double Degree = Math.PI / 180.0;

        /// <summary>
        /// Bumped by every write to any configuration (global or an object's), so that a fit that
        /// read the thresholds is redone at its next read (FeatureState.FitStamp).
        /// </summary>
        internal static long Changes;

        internal double CheckPerStandardParallel;
        internal double CheckPerStandardPerpendicular;
        internal double CheckPerStandardCoincident;
        internal double DatumEvaluatorNotCoincident;
        internal double DatumEvaluatorNotContainedWithin;
        internal double DatumEvaluatorVectorParallel;
        internal double DatumEvaluatorVectorPerpendicular;
        internal double MinimumSeparationLineTolerance;
        internal double MinimumSeparationCircleTolerance;
        internal double MinimumSeparationEllipseTolerance;
        internal double MinimumSeparationPlaneTolerance;
        internal double MinimumSeparationCylinderTolerance;
        internal double MinimumSeparationConeTolerance;
        internal double MinimumSeparationSphereTolerance;
        internal double MinimumSeparationClosedSlotTolerance;
        internal double MinimumSeparationClosedSlot3DTolerance;
        internal double MinimumSeparationTorusTolerance;
        internal double MinimumSeparationHexagonTolerance;
        internal double SpacingMinimumForLineFeature;
        internal double SpacingMinimumForPlaneFeature;
        internal double MinimumPercentBetweenLengthAndWidthForPlaneFeature;
        internal double CircularCrossSectionRequiredCoverageAngle;
        internal double PerpendicularityParallelismSemanticsAngle;
        internal double LsqTorusTolerance;
        internal int MaxTorusLsqIterations;
        internal bool StopEvaluation;
        internal bool UseISOCommonDatums;
        internal bool UseASME09BasicDistance;
        internal bool UseEnvelopePrincipalAsDefaultForPerStandard;
        internal bool UsePatternOfLinearPointsAsLineDatum;
        internal bool SolveCommonDatumParallelLinearCylindersSimultaneously;
        internal bool SolveParallelCylindersSimultaneously;
        internal bool ProjectNominalCentroidOnActual;
        // Only the speed changes: the reduced zone search is checked against all points and
        // repeated with any point found beyond it, so the result is that of the full search.
        internal bool AllowZoneReductionWhenEvaluatingSurfaceProfile;

        internal ConfigurationState()
        {
            ResetThresholdsToDefault();
        }

        /// <summary>
        /// Sets every threshold and switch to its default: angle thresholds of 1 degree, distance
        /// thresholds of 0.001, fit convergence of 1e-6, 100 torus iterations, a cross section
        /// covering at least 90 degrees, a 5 degree semantics angle, width at least 1 percent of
        /// length for a plane, the envelope principle on and the other switches off.
        /// </summary>
        internal void ResetThresholdsToDefault()
        {
            Changes++;
            CheckPerStandardParallel = Math.Sin(1.0 * Degree);
            CheckPerStandardPerpendicular = Math.Sin(1.0 * Degree);
            CheckPerStandardCoincident = 0.001;
            DatumEvaluatorNotCoincident = 0.001;
            DatumEvaluatorNotContainedWithin = 0.001;
            DatumEvaluatorVectorParallel = Math.Cos(1.0 * Degree);
            DatumEvaluatorVectorPerpendicular = Math.Sin(1.0 * Degree);
            MinimumSeparationLineTolerance = 1e-6;
            MinimumSeparationCircleTolerance = 1e-6;
            MinimumSeparationEllipseTolerance = 1e-6;
            MinimumSeparationPlaneTolerance = 1e-6;
            MinimumSeparationCylinderTolerance = 1e-6;
            MinimumSeparationConeTolerance = 1e-6;
            MinimumSeparationSphereTolerance = 1e-6;
            MinimumSeparationClosedSlotTolerance = 1e-6;
            MinimumSeparationClosedSlot3DTolerance = 1e-6;
            MinimumSeparationTorusTolerance = 1e-6;
            MinimumSeparationHexagonTolerance = Math.Sin(1e-6);
            SpacingMinimumForLineFeature = 0.001;
            SpacingMinimumForPlaneFeature = 0.001;
            MinimumPercentBetweenLengthAndWidthForPlaneFeature = 1.0;
            CircularCrossSectionRequiredCoverageAngle = Math.Cos(90.0 * Degree);
            PerpendicularityParallelismSemanticsAngle = 5.0 * Degree;
            LsqTorusTolerance = 1e-6;
            MaxTorusLsqIterations = 100;
            StopEvaluation = false;
            UseISOCommonDatums = false;
            UseASME09BasicDistance = false;
            UseEnvelopePrincipalAsDefaultForPerStandard = true;
            UsePatternOfLinearPointsAsLineDatum = false;
            SolveCommonDatumParallelLinearCylindersSimultaneously = false;
            SolveParallelCylindersSimultaneously = false;
            ProjectNominalCentroidOnActual = false;
            AllowZoneReductionWhenEvaluatingSurfaceProfile = false;
        }

        /// <summary>
        /// A new state with the same values.
        /// </summary>
        internal ConfigurationState Copy()
        {
            ConfigurationState copy = (ConfigurationState)MemberwiseClone();
            copy.Self = IntPtr.Zero;
            copy.RefCount = 1;
            return copy;
        }
    }
}
