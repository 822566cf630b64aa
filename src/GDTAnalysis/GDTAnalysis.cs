/*
 * Exposes one process-wide native analysis configuration to managed callers through static
 * properties. Each property calls Module1.GetGlobalConfiguration() on every access and forwards
 * the read or write to a native getter or setter on that configuration. Most values pass through
 * unchanged, but several angle getters convert the native number with Math.Asin or Math.Acos
 * before returning it. FreeGlobalMemory tears the configuration down and releases the annotation
 * and feature map singletons. UseWeakReferences changes the object mapping mode only while no
 * reference features or annotations exist, the serialize hooks call GdtFeature first and
 * GdtAnnotation second, and CreateCommandConfiguration builds a separate configuration from the
 * global one.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    [CLSCompliant(true)]
    public class GDTAnalysis
    {
        /// <summary>
        /// Every member of this class is static, so an instance holds no state and creating one has
        /// no effect on the configuration.
        /// </summary>
        public GDTAnalysis()
        {
        }
        /// <summary>
        /// Runs three native steps on the global configuration (destroy, then free, then forget)
        /// and only then asks the annotation map and feature map singletons to dispose their
        /// memory.
        /// </summary>
        public static void FreeGlobalMemory()
        {
            Module1.DestroyGlobalConfiguration();
            Module1.FreeGlobalConfiguration();
            Module1.ForgetGlobalConfiguration();


            // The annotation map is released before the feature map, and both are reached through
            // their TheInstance() accessors after the configuration steps have finished.
            MidaVex.Mapping.CAnnotationMap.TheInstance().DisposeMemory();
            MidaVex.Mapping.CFeatureMap.TheInstance().DisposeMemory();
        }
        #region CCommandConfiguration
        /// <summary>
        /// Every property in this region reads and writes the single global configuration returned
        /// by GetGlobalConfiguration(). A change therefore affects every later evaluation that uses that
        /// configuration, not only the caller's.
        /// </summary>
        [Description("The angle threshold to be considered parallel for semantics check.")]
        public static double CheckPerStandardParallel
        {
            get
            {
                unsafe
                {
                    // The native value goes through Math.Asin before it is returned, so a native
                    // 0.5 reads back as about 0.5236 radians (30 degrees) and a native 1 as about
                    // 1.5708. Any native value outside [-1, 1] makes Math.Asin return NaN.
                    return Math.Asin((double)Module1.GetGlobalConfiguration()->nativeCheckPerStandardParallel());
                }
            }
            set
            {
                unsafe
                {
                    // The argument is handed to the native setter as it is, with no Math.Sin or
                    // other conversion and no range check on this side.
                    Module1.GetGlobalConfiguration()->nativeSetCheckPerStandardParallel(value);
                }
            }
        }
        [Description("The angle threshold to be considered perpendicular for semantics check.")]
        public static double CheckPerStandardPerpendicular
        {
            get
            {
                unsafe
                {
                    // The same Math.Asin conversion as CheckPerStandardParallel applies here, so a
                    // native 0 reads back as 0 and a native 1 as about 1.5708 radians.
                    return Math.Asin((double)Module1.GetGlobalConfiguration()->nativeCheckPerStandardPerpendicular());
                }
            }
            set
            {
                unsafe
                {
                    // The value is written without conversion, so writing and then reading back
                    // returns the arcsine of what was written.
                    Module1.GetGlobalConfiguration()->nativeSetCheckPerStandardPerpendicular(value);
                }
            }
        }
        [Description("The distance threshold to be considered coincident for semantics check.")]
        public static double CheckPerStandardCoincident
        {
            get
            {
                unsafe
                {
                    // Distance thresholds such as this one are returned as the raw native double,
                    // with none of the trigonometric conversion that the angle getters above
                    // apply.
                    return Module1.GetGlobalConfiguration()->nativeCheckPerStandardCoincident();
                }
            }
            set
            {
                unsafe
                {
                    // The distance passes straight to the native setter, and no sign or range
                    // check happens here.
                    Module1.GetGlobalConfiguration()->nativeSetCheckPerStandardCoincident(value);
                }
            }
        }
        [Description("The distance threshold to be considered NOT COINCIDENT per ASME Y14.5.1-1994 datum tables.")]
        public static double DatumEvaluatorNotCoincident
        {
            get
            {
                unsafe
                {
                    // Raw native distance with no conversion, like CheckPerStandardCoincident.
                    return Module1.GetGlobalConfiguration()->nativeDatumEvaluatorNotCoincident();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetDatumEvaluatorNotCoincident(value);
                }
            }
        }
        [Description("The distance threshold to be considered NOT CONTAINED WITHIN per ASME Y14.5.1-1994 datum tables.")]
        public static double DatumEvaluatorNotContainedWithin
        {
            get
            {
                unsafe
                {
                    // Raw native distance with no conversion.
                    return Module1.GetGlobalConfiguration()->nativeDatumEvaluatorNotContainedWithin();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetDatumEvaluatorNotContainedWithin(value);
                }
            }
        }
        [Description("The angle threshold to consider vectors parallel per ASME Y14.5.1-1994 datum tables.")]
        public static double DatumEvaluatorVectorParallel
        {
            get
            {
                unsafe
                {
                    // This getter uses Math.Acos rather than Math.Asin: a native 1 reads back as
                    // 0, a native 0.5 as about 1.0472 radians (60 degrees), and anything outside
                    // [-1, 1] as NaN.
                    return Math.Acos((double)Module1.GetGlobalConfiguration()->nativeDatumEvaluatorVectorParallel());
                }
            }
            set
            {
                unsafe
                {
                    // The value is stored unconverted, so a read returns the arc cosine of the
                    // stored number.
                    Module1.GetGlobalConfiguration()->nativeSetDatumEvaluatorVectorParallel(value);
                }
            }
        }
        [Description("The angle threshold to consider vector perpendicular per ASME Y14.5.1-1994 datum tables.")]
        public static double DatumEvaluatorVectorPerpendicular
        {
            get
            {
                unsafe
                {
                    // Uses Math.Asin like the CheckPerStandard angles, although the parallel datum
                    // threshold above uses Math.Acos.
                    return Math.Asin((double)Module1.GetGlobalConfiguration()->nativeDatumEvaluatorVectorPerpendicular());
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetDatumEvaluatorVectorPerpendicular(value);
                }
            }
        }
        [Description("The convergence treshold for minimum separation line fit")]
        public static double MinimumSeparationLineTolerance
        {
            get
            {
                unsafe
                {
                    // Every minimum separation tolerance below is read and written as the raw
                    // native double, except the hexagon one, which converts on read.
                    return Module1.GetGlobalConfiguration()->nativeMinimumSeparationLineTolerance();
                }
            }
            set
            {
                unsafe
                {
                    // The new tolerance takes effect for any fit that later reads the global
                    // configuration.
                    Module1.GetGlobalConfiguration()->nativeSetMinimumSeparationLineTolerance(value);
                }
            }
        }
        [Description("The convergence treshold for minimum separation circle fit")]
        public static double MinimumSeparationCircleTolerance
        {
            get
            {
                unsafe
                {
                    return Module1.GetGlobalConfiguration()->nativeMinimumSeparationCircleTolerance();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetMinimumSeparationCircleTolerance(value);
                }
            }
        }
        [Description("The convergence treshold for minimum separation ellipse fit")]
        public static double MinimumSeparationEllipseTolerance
        {
            get
            {
                unsafe
                {
                    return Module1.GetGlobalConfiguration()->nativeMinimumSeparationEllipseTolerance();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetMinimumSeparationEllipseTolerance(value);
                }
            }
        }
        [Description("The convergence treshold for minimum separation plane fit")]
        public static double MinimumSeparationPlaneTolerance
        {
            get
            {
                unsafe
                {
                    return Module1.GetGlobalConfiguration()->nativeMinimumSeparationPlaneTolerance();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetMinimumSeparationPlaneTolerance(value);
                }
            }
        }
        [Description("The convergence treshold for minimum separation cylinder fit")]
        public static double MinimumSeparationCylinderTolerance
        {
            get
            {
                unsafe
                {
                    return Module1.GetGlobalConfiguration()->nativeMinimumSeparationCylinderTolerance();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetMinimumSeparationCylinderTolerance(value);
                }
            }
        }
        [Description("The convergence treshold for minimum separation cone fit")]
        public static double MinimumSeparationConeTolerance
        {
            get
            {
                unsafe
                {
                    return Module1.GetGlobalConfiguration()->nativeMinimumSeparationConeTolerance();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetMinimumSeparationConeTolerance(value);
                }
            }
        }
        [Description("The convergence treshold for minimum separation sphere fit")]
        public static double MinimumSeparationSphereTolerance
        {
            get
            {
                unsafe
                {
                    return Module1.GetGlobalConfiguration()->nativeMinimumSeparationSphereTolerance();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetMinimumSeparationSphereTolerance(value);
                }
            }
        }
        [Description("The convergence treshold for minimum separation closed slot fit")]
        public static double MinimumSeparationClosedSlotTolerance
        {
            get
            {
                unsafe
                {
                    return Module1.GetGlobalConfiguration()->nativeMinimumSeparationClosedSlotTolerance();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetMinimumSeparationClosedSlotTolerance(value);
                }
            }
        }
        [Description("The convergence treshold for minimum separation closed slot 3D fit")]
        public static double MinimumSeparationClosedSlot3DTolerance
        {
            get
            {
                unsafe
                {
                    return Module1.GetGlobalConfiguration()->nativeMinimumSeparationClosedSlot3DTolerance();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetMinimumSeparationClosedSlot3DTolerance(value);
                }
            }
        }
        [Description("The convergence treshold for minimum separation torus fit")]
        public static double MinimumSeparationTorusTolerance
        {
            get
            {
                unsafe
                {
                    return Module1.GetGlobalConfiguration()->nativeMinimumSeparationTorusTolerance();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetMinimumSeparationTorusTolerance(value);
                }
            }
        }
        [Description("The convergence treshold for minimum separation hexagon fit")]
        public static double MinimumSeparationHexagonTolerance
        {
            get
            {
                unsafe
                {
                    // Unlike the other minimum separation tolerances, this getter applies
                    // Math.Asin, so a native 0.01 reads back as about 0.0100002 and a native value
                    // above 1 reads as NaN.
                    return Math.Asin((double)Module1.GetGlobalConfiguration()->nativeMinimumSeparationHexagonTolerance());
                }
            }
            set
            {
                unsafe
                {
                    // Stored without conversion, like every other setter in this region.
                    Module1.GetGlobalConfiguration()->nativeSetMinimumSeparationHexagonTolerance(value);
                }
            }
        }
        [Description("The required spacing between points to be considered a line during evaluation")]
        public static double SpacingMinimumForLineFeature
        {
            get
            {
                unsafe
                {
                    // Raw native spacing value with no conversion.
                    return Module1.GetGlobalConfiguration()->nativeSpacingMinimumForLineFeature();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetSpacingMinimumForLineFeature(value);
                }
            }
        }
        [Description("The required spacing between points to be considered a plane during evaluation")]
        public static double SpacingMinimumForPlaneFeature
        {
            get
            {
                unsafe
                {
                    return Module1.GetGlobalConfiguration()->nativeSpacingMinimumForPlaneFeature();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetSpacingMinimumForPlaneFeature(value);
                }
            }
        }
        [Description("The minimum percent of length versus width to to be considered a plane during evaluation")]
        public static double MinimumPercentBetweenLengthAndWidthForPlaneFeature
        {
            get
            {
                unsafe
                {
                    // The percentage is passed through with no scaling in either direction.
                    return Module1.GetGlobalConfiguration()->nativeMinimumPercentBetweenLengthAndWidthForPlaneFeature();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetMinimumPercentBetweenLengthAndWidthForPlaneFeature(value);
                }
            }
        }
        [Description("Stop all running evaluations, don't forget to reset to false after evaluation ends")]
        public static bool StopEvaluation
        {
            get
            {
                unsafe
                {
                    // The flag lives in the global configuration, so any evaluation that reads
                    // that configuration sees it.
                    return Module1.GetGlobalConfiguration()->nativeStopEvaluation();
                }
            }
            set
            {
                unsafe
                {
                    // Once written true, the flag stays true until some caller writes false
                    // through this setter.
                    Module1.GetGlobalConfiguration()->nativeSetStopEvaluation(value);
                }
            }
        }
        [Description("The maximum number of least squares iteration when solving a torus")]
        public static int MaxTorusLsqIterations
        {
            get
            {
                unsafe
                {
                    // Returned as a native int with no bounds applied on this side.
                    return Module1.GetGlobalConfiguration()->nativeMaxTorusLsqIterations();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetMaxTorusLsqIterations(value);
                }
            }
        }
        [Description("Use ISO Common Datums when evaluating for other standards")]
        public static bool UseISOCommonDatums
        {
            get
            {
                unsafe
                {
                    // Each boolean option below maps directly to a native bool getter and setter
                    // pair.
                    return Module1.GetGlobalConfiguration()->nativeUseISOCommonDatums();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetUseISOCommonDatums(value);
                }
            }
        }
        [Description("Use ASME 09 fit datums at basic distance evaluation")]
        public static bool UseASME09BasicDistance
        {
            get
            {
                unsafe
                {
                    return Module1.GetGlobalConfiguration()->nativeUseASME09BasicDistance();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetUseASME09BasicDistance(value);
                }
            }
        }
        [Description("Use envelop principal for size tolerance as default when evaluating per standard")]
        public static bool UseEnvelopePrincipalAsDefaultForPerStandard
        {
            get
            {
                unsafe
                {
                    return Module1.GetGlobalConfiguration()->nativeUseEnvelopePrincipalAsDefaultForPerStandard();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetUseEnvelopePrincipalAsDefaultForPerStandard(value);
                }
            }
        }
        [Description("The minimum angle between points to be considered a valid cross section.")]
        public static double CircularCrossSectionRequiredCoverageAngle
        {
            get
            {
                unsafe
                {
                    // Uses Math.Acos: a native 0 reads back as about 1.5708 radians (90 degrees)
                    // and a native -1 as about 3.1416 (180 degrees).
                    return Math.Acos((double)Module1.GetGlobalConfiguration()->nativeCircularCrossSectionRequiredCoverageAngle());
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetCircularCrossSectionRequiredCoverageAngle(value);
                }
            }
        }
        [Description("The maximum angle to be considered valid when validing semantics for perpendicularity and parallelism")]
        public static double PerpendicularityParallelismSemanticsAngle
        {
            get
            {
                unsafe
                {
                    // Unlike the CheckPerStandard angles, this angle is returned raw, with no
                    // arcsine or arc cosine applied.
                    return Module1.GetGlobalConfiguration()->nativePerpendicularityParallelismSemanticsAngle();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetPerpendicularityParallelismSemanticsAngle(value);
                }
            }
        }
        [Description("When solving a pattern of linear points for a datum solve as a line datum instead of datum 1 rotation")]
        public static bool UsePatternOfLinearPointsAsLineDatum
        {
            get
            {
                unsafe
                {
                    return Module1.GetGlobalConfiguration()->nativeUsePatternOfLinearPointsAsLineDatum();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetUsePatternOfLinearPointsAsLineDatum(value);
                }
            }
        }
        [Description("When solving a pattern of parallel linear cylinders as a common datum do so simultaneously")]
        public static bool SolveCommonDatumParallelLinearCylindersSimultaneously
        {
            get
            {
                unsafe
                {
                    return Module1.GetGlobalConfiguration()->nativeSolveCommonDatumParallelLinearCylindersSimultaneously();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetSolveCommonDatumParallelLinearCylindersSimultaneously(value);
                }
            }
        }
        [Description("When solving a pattern of parallel cylinders do so simultaneously")]
        public static bool SolveParallelCylindersSimultaneously
        {
            get
            {
                unsafe
                {
                    // This pair calls free Module1 functions that take the configuration pointer
                    // as an argument, rather than member functions on it, but both still target
                    // the global configuration.
                    return Module1.GetSolveParallelCylindersSimultaneously(Module1.GetGlobalConfiguration());
                }
            }
            set
            {
                unsafe
                {
                    // The global configuration pointer is fetched again for the write rather than
                    // reused from the getter.
                    Module1.SetSolveParallelCylindersSimultaneously(Module1.GetGlobalConfiguration(), value);
                }
            }
        }
        [Description("Project the nominal centroid point on actual geometry.")]
        public static bool ProjectNominalCentroidOnActual
        {
            get
            {
                unsafe
                {
                    // Same free-function form as SolveParallelCylindersSimultaneously, still
                    // against the global configuration.
                    return Module1.GetProjectNominalCentroidOnActual(Module1.GetGlobalConfiguration());
                }
            }
            set
            {
                unsafe
                {
                    Module1.SetProjectNominalCentroidOnActual(Module1.GetGlobalConfiguration(), value);
                }
            }
        }
        [Description("Allow zone reduction when evaluating surface profile to increase speed of evaluation.")]
        public static bool AllowZoneReductionWhenEvaluatingSurfaceProfile
        {
            get
            {
                unsafe
                {
                    // A plain native bool read on the global configuration.
                    return Module1.GetGlobalConfiguration()->nativeAllowZoneReductionWhenEvaluatingSurfaceProfile();
                }
            }
            set
            {
                unsafe
                {
                    Module1.GetGlobalConfiguration()->nativeSetAllowZoneReductionWhenEvaluatingSurfaceProfile(value);
                }
            }
        }
        [Description("The convergence treshold for least square torus fit")]
        public static double LsqTorusTolerance
        {
            get
            {
                unsafe
                {
                    // Free-function form again, and the double is returned without conversion.
                    return Module1.GetLsqTorusTolerance(Module1.GetGlobalConfiguration());
                }
            }
            set
            {
                unsafe
                {
                    Module1.SetLsqTorusTolerance(Module1.GetGlobalConfiguration(), value);
                }
            }
        }
        [Description("Reset the thresholds to their default values.")]
        public static void ResetThresholdsToDefault()
        {
            unsafe
            {
                // Only the global configuration from GetGlobalConfiguration() is reset. Configurations made by
                // CreateCommandConfiguration are not touched.
                Module1.GetGlobalConfiguration()->nativeResetThresholdsToDefault();
            }
        }
        #endregion
        #region Serializing features & annotations
        #region Weak references
        [Description("Returns true if weak references are being used in the feature mapping.")]
        public static bool IsUsingWeakReferences()
        {
            // Any nonzero flag counts as true, although UseWeakReferences only ever stores 0 or 1.
            return (Module1.m_useWeakReferences != 0);
        }
        [Description("Sets the object (features / annotations) mapping to use weak references rather than counted references.  Returns false if objects already exist and the mapping cannot be changed.")]
        public static bool UseWeakReferences(bool weak)
        {
            bool ret = true;
            // Maps the bool onto the 0/1 form of the flag so that it can be compared with the
            // stored int.
            int intWeak = (weak ? 1 : 0);
            // Asking for the mode already in force returns true without checking for objects. For
            // example, with the flag at 0 and weak false, control goes straight to the return.
            if (Module1.m_useWeakReferences != intWeak)
            {
                // Can't change if there are objects
                if(!GdtFeature.HasReferenceFeatures() && !GdtAnnotation.HasReferenceAnnotations())
                {
                    // This branch is reached only when neither GdtFeature nor GdtAnnotation
                    // reports existing reference objects, so the mode changes only while nothing
                    // is mapped.
                    Module1.m_useWeakReferences = intWeak;
                }
                else
                {
                    // The flag keeps its old value, and the caller learns of the refusal only
                    // through this false result.
                    ret = false;
                }
            }
            // The result is true when the mode already matched or was just switched.
            return ret;
        }
        #endregion
        #region Serialization
        [Description("Called before serialize.  Internal use only.")]
        public static void OnBeforeSerialize()
        {
            // Features are prepared before annotations, and OnAfterSerialize keeps the same order.
            GdtFeature.OnBeforeSerialize();
            GdtAnnotation.OnBeforeSerialize();
        }
        [Description("Called after serialize.  Internal use only.")]
        public static void OnAfterSerialize()
        {
            // The after-serialize hooks run in the same feature-then-annotation order as the
            // before-serialize hooks.
            GdtFeature.OnAfterSerialize();
            GdtAnnotation.OnAfterSerialize();
        }
        #endregion
        #region CCommandConfiguration
        /// <summary>
        /// Allocates a native configuration block and hands it to ConstructConfiguration together with the global
        /// configuration from GetGlobalConfiguration(). The result is wrapped in a new CommandConfiguration that is
        /// separate from the static properties above.
        /// </summary>
        public static unsafe CommandConfiguration CreateCommandConfiguration()
        {
            // The wrapper's constructor creates its own default native configuration, which is
            // released further down before the wrapper is repointed.
            var commandConfig = new CommandConfiguration();
            // The same byte count is passed to @new here and to delete in the finally
            // block below, so the two must always stay equal.
            global::GDTAnalysis.CCommandConfiguration* ptr = (global::GDTAnalysis.CCommandConfiguration*)Module1.@new(352ul);
            // Stays null when allocation fails, and that null is then what the wrapper ends up
            // holding.
            global::GDTAnalysis.CCommandConfiguration* config = null;
            // Tracks whether the try block finished, so that the finally block can tell a thrown
            // exception from a normal exit.
            bool constructed = false;
            try
            {
                // If allocation returns null, ConstructConfiguration is skipped and the returned wrapper holds a null
                // configuration pointer, so callers must allow for that.
                if (ptr != null)
                {
                    config = Module1.ConstructConfiguration(ptr, Module1.GetGlobalConfiguration());
                }
                // This is set only after ConstructConfiguration returns. If ConstructConfiguration throws, the finally block frees the
                // raw block and the exception still propagates to the caller.
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    // Frees only the raw block from @new. Nothing was constructed in it, so no
                    // destructor step is needed.
                    Module1.delete(ptr, 352ul);
                }
            }
            // The wrapper stores the pointer that ConstructConfiguration returned, not the raw allocation from
            // @new. The default configuration its constructor made is released first.
            Module1.ReleaseObject(commandConfig.m_pCCommandConfiguration, 352ul);
            // After this assignment the wrapper refers to the configuration from
            // ConstructConfiguration, or to null when the allocation failed.
            commandConfig.m_pCCommandConfiguration = config;
            return commandConfig;
        }
        #endregion
        #endregion
    }
}

namespace NativeLayouts
{
    /// <summary>
    /// Size = 1 with no fields gives the type a one-byte layout, so it serves only as the type that
    /// the NativeHandle pointers passed to CopyNativeHandle point to.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 1)]
    internal struct NativeHandle
    {
        /// <summary>
        /// The struct has no managed fields, so copying goes through CopyNativeHandle rather than struct
        /// assignment. The target is passed first and the source second.
        /// </summary>
        public static unsafe void CopyFrom(NativeHandle* target, NativeHandle* source)
        {
            Module1.CopyNativeHandle(target, source);
        }
    }
}
