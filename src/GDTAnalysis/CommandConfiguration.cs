/*
 * Wraps a native command configuration object in a managed class whose properties read and write
 * its thresholds, tolerances and flags. The constructor allocates and builds the native object.
 * Every property and ResetThresholdsToDefault then dereferences the pointer directly, with no null
 * check. Dispose hands the block back and clears the pointer, so no member may be used after
 * disposal. A GdtObject forwards this same pointer to its own native object when the instance is
 * assigned as its Configuration, so one native block may be held by several objects at once.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;
namespace MidaVex.GdtAnalysis
{
	[System.CLSCompliant(true)]
	public class CommandConfiguration : IDisposable
	{
		/// <summary>
		/// Pointer to the native object, set once by the constructor and set to null by
		/// ReleaseNative. GdtObject.Configuration reads it directly to pass it to native code.
		/// </summary>
		internal unsafe CCommandConfiguration* m_pCCommandConfiguration;
		/// <summary>
		/// Follows the steps of a native new expression: memory comes first, construction second,
		/// and only a fully built object is stored in the field.
		/// </summary>
		public unsafe CommandConfiguration()
		{
			// The same byte count, 352, is also passed to Module1.delete and
			// Module1.ReleaseObject, so a change to it has to be made in all three places.
			CCommandConfiguration* memory = (CCommandConfiguration*)Module1.@new(352ul);
			CCommandConfiguration* configuration;
			try
			{
				// When the block is null, construction is skipped and the field ends up null.
				configuration = memory != null ? memory->nativeConstruct() : null;
			}
			catch
			{
				// If nativeConstruct throws, the block is handed back with the same size, and the
				// bare throw then rethrows the original exception, so the managed object never
				// stores a partly built pointer.
				Module1.delete(memory, 352ul);
				throw;
			}
			// Assigned only after construction succeeded; the value is whatever nativeConstruct
			// returned.
			this.m_pCCommandConfiguration = configuration;
		}

		[Description("The angle threshold to be considered parallel for semantics check.")]
		public unsafe double CheckPerStandardParallel
		{
			get
			{
				// The getter returns Math.Asin of the native value, giving radians in [-π/2, π/2].
				// For example, a stored 0.5 comes back as about 0.5236 (30 degrees), and a stored
				// value outside [-1, 1] comes back as NaN.
				return Math.Asin(m_pCCommandConfiguration->nativeCheckPerStandardParallel());
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetCheckPerStandardParallel(value);
			}
		}

		[Description("The angle threshold to be considered perpendicular for semantics check.")]
		public unsafe double CheckPerStandardPerpendicular
		{
			get
			{
				// Same conversion as CheckPerStandardParallel: Math.Asin of the stored value, so a
				// stored 1.0 reads back as π/2, about 1.5708.
				return Math.Asin(m_pCCommandConfiguration->nativeCheckPerStandardPerpendicular());
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetCheckPerStandardPerpendicular(value);
			}
		}

		[Description("The distance threshold to be considered coincident for semantics check.")]
		public unsafe double CheckPerStandardCoincident
		{
			get
			{
				// Distance thresholds like this one are returned exactly as stored, with no
				// trigonometric conversion.
				return this.m_pCCommandConfiguration->nativeCheckPerStandardCoincident();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetCheckPerStandardCoincident(value);
			}
		}

		[Description("The distance threshold to be considered NOT COINCIDENT per ASME Y14.5.1-1994 datum tables.")]
		public unsafe double DatumEvaluatorNotCoincident
		{
			get
			{
				return this.m_pCCommandConfiguration->nativeDatumEvaluatorNotCoincident();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetDatumEvaluatorNotCoincident(value);
			}
		}

		[Description("The distance threshold to be considered NOT CONTAINED WITHIN per ASME Y14.5.1-1994 datum tables.")]
		public unsafe double DatumEvaluatorNotContainedWithin
		{
			get
			{
				return this.m_pCCommandConfiguration->nativeDatumEvaluatorNotContainedWithin();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetDatumEvaluatorNotContainedWithin(value);
			}
		}

		[Description("The angle threshold to consider vectors parallel per ASME Y14.5.1-1994 datum tables.")]
		public unsafe double DatumEvaluatorVectorParallel
		{
			get
			{
				// This getter uses Math.Acos rather than Math.Asin, giving radians in [0, π]. A
				// stored 1.0 reads as 0, a stored 0.0 reads as π/2 (about 1.5708), and values
				// outside [-1, 1] give NaN.
				return Math.Acos(this.m_pCCommandConfiguration->nativeDatumEvaluatorVectorParallel());
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetDatumEvaluatorVectorParallel(value);
			}
		}

		[Description("The angle threshold to consider vector perpendicular per ASME Y14.5.1-1994 datum tables.")]
		public unsafe double DatumEvaluatorVectorPerpendicular
		{
			get
			{
				// Unlike DatumEvaluatorVectorParallel, this one converts with Math.Asin, so a
				// stored 0.0 reads as 0 rather than π/2.
				return Math.Asin(this.m_pCCommandConfiguration->nativeDatumEvaluatorVectorPerpendicular());
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetDatumEvaluatorVectorPerpendicular(value);
			}
		}

		[Description("The convergence treshold for minimum separation line fit")]
		public unsafe double MinimumSeparationLineTolerance
		{
			get
			{
				// From here on, the minimum separation fit tolerances are returned as stored,
				// except for the hexagon tolerance.
				return this.m_pCCommandConfiguration->nativeMinimumSeparationLineTolerance();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetMinimumSeparationLineTolerance(value);
			}
		}

		[Description("The convergence treshold for minimum separation circle fit")]
		public unsafe double MinimumSeparationCircleTolerance
		{
			get
			{
				return this.m_pCCommandConfiguration->nativeMinimumSeparationCircleTolerance();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetMinimumSeparationCircleTolerance(value);
			}
		}

		[Description("The convergence treshold for minimum separation ellipse fit")]
		public unsafe double MinimumSeparationEllipseTolerance
		{
			get
			{
				return this.m_pCCommandConfiguration->nativeMinimumSeparationEllipseTolerance();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetMinimumSeparationEllipseTolerance(value);
			}
		}

		[Description("The convergence treshold for minimum separation plane fit")]
		public unsafe double MinimumSeparationPlaneTolerance
		{
			get
			{
				return this.m_pCCommandConfiguration->nativeMinimumSeparationPlaneTolerance();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetMinimumSeparationPlaneTolerance(value);
			}
		}

		[Description("The convergence treshold for minimum separation cylinder fit")]
		public unsafe double MinimumSeparationCylinderTolerance
		{
			get
			{
				return this.m_pCCommandConfiguration->nativeMinimumSeparationCylinderTolerance();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetMinimumSeparationCylinderTolerance(value);
			}
		}

		[Description("The convergence treshold for minimum separation cone fit")]
		public unsafe double MinimumSeparationConeTolerance
		{
			get
			{
				return this.m_pCCommandConfiguration->nativeMinimumSeparationConeTolerance();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetMinimumSeparationConeTolerance(value);
			}
		}

		[Description("The convergence treshold for minimum separation sphere fit")]
		public unsafe double MinimumSeparationSphereTolerance
		{
			get
			{
				return this.m_pCCommandConfiguration->nativeMinimumSeparationSphereTolerance();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetMinimumSeparationSphereTolerance(value);
			}
		}

		[Description("The convergence treshold for minimum separation closed slot fit")]
		public unsafe double MinimumSeparationClosedSlotTolerance
		{
			get
			{
				return this.m_pCCommandConfiguration->nativeMinimumSeparationClosedSlotTolerance();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetMinimumSeparationClosedSlotTolerance(value);
			}
		}

		[Description("The convergence treshold for minimum separation closed slot 3D fit")]
		public unsafe double MinimumSeparationClosedSlot3DTolerance
		{
			get
			{
				return this.m_pCCommandConfiguration->nativeMinimumSeparationClosedSlot3DTolerance();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetMinimumSeparationClosedSlot3DTolerance(value);
			}
		}

		[Description("The convergence treshold for minimum separation torus fit")]
		public unsafe double MinimumSeparationTorusTolerance
		{
			get
			{
				return this.m_pCCommandConfiguration->nativeMinimumSeparationTorusTolerance();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetMinimumSeparationTorusTolerance(value);
			}
		}

		[Description("The convergence treshold for minimum separation hexagon fit")]
		public unsafe double MinimumSeparationHexagonTolerance
		{
			get
			{
				// Alone among the fit tolerances, the hexagon value is read through Math.Asin, so
				// a stored 0.5 reads back as about 0.5236.
				return Math.Asin(this.m_pCCommandConfiguration->nativeMinimumSeparationHexagonTolerance());
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetMinimumSeparationHexagonTolerance(value);
			}
		}

		[Description("The required spacing between points to be considered a line during evaluation")]
		public unsafe double SpacingMinimumForLineFeature
		{
			get
			{
				// Spacing and length-to-width values are passed through unchanged in both
				// directions.
				return this.m_pCCommandConfiguration->nativeSpacingMinimumForLineFeature();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetSpacingMinimumForLineFeature(value);
			}
		}

		[Description("The required spacing between points to be considered a plane during evaluation")]
		public unsafe double SpacingMinimumForPlaneFeature
		{
			get
			{
				return this.m_pCCommandConfiguration->nativeSpacingMinimumForPlaneFeature();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetSpacingMinimumForPlaneFeature(value);
			}
		}

		[Description("The minimum percent of length versus width to to be considered a plane during evaluation")]
		public unsafe double MinimumPercentBetweenLengthAndWidthForPlaneFeature
		{
			get
			{
				return this.m_pCCommandConfiguration->nativeMinimumPercentBetweenLengthAndWidthForPlaneFeature();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetMinimumPercentBetweenLengthAndWidthForPlaneFeature(value);
			}
		}

		[Description("Stop all running evaluations, don't forget to reset to false after evaluation ends")]
		public unsafe bool StopEvaluation
		{
			// U1 marshals the bool as a single byte for the native call; every bool property in
			// this class does the same.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_pCCommandConfiguration->nativeStopEvaluation();
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				// The flag is stored in the native object, so every GdtObject whose Configuration
				// is this instance holds the same flag through its native pointer. It stays set
				// until it is set back to false.
				this.m_pCCommandConfiguration->nativeSetStopEvaluation(value);
			}
		}

		[Description("The maximum number of least squares iteration when solving a torus")]
		public unsafe int MaxTorusLsqIterations
		{
			get
			{
				// An int passed through unchanged in both directions; no range check is done here,
				// so a zero or negative count reaches native code as is.
				return this.m_pCCommandConfiguration->nativeMaxTorusLsqIterations();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetMaxTorusLsqIterations(value);
			}
		}

		[Description("Use ISO Common Datums when evaluating for other standards")]
		public unsafe bool UseISOCommonDatums
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_pCCommandConfiguration->nativeUseISOCommonDatums();
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.m_pCCommandConfiguration->nativeSetUseISOCommonDatums(value);
			}
		}

		[Description("Use ASME 09 fit datums at basic distance evaluation")]
		public unsafe bool UseASME09BasicDistance
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_pCCommandConfiguration->nativeUseASME09BasicDistance();
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.m_pCCommandConfiguration->nativeSetUseASME09BasicDistance(value);
			}
		}

		[Description("Use envelop principal for size tolerance as default when evaluating per standard")]
		public unsafe bool UseEnvelopePrincipalAsDefaultForPerStandard
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_pCCommandConfiguration->nativeUseEnvelopePrincipalAsDefaultForPerStandard();
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.m_pCCommandConfiguration->nativeSetUseEnvelopePrincipalAsDefaultForPerStandard(value);
			}
		}

		[Description("The minimum angle between points to be considered a valid cross section.")]
		public unsafe double CircularCrossSectionRequiredCoverageAngle
		{
			get
			{
				// Read through Math.Acos like DatumEvaluatorVectorParallel, so a stored -1.0 reads
				// as π (about 3.1416) and a stored 0.0 reads as π/2.
				return Math.Acos(this.m_pCCommandConfiguration->nativeCircularCrossSectionRequiredCoverageAngle());
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetCircularCrossSectionRequiredCoverageAngle(value);
			}
		}

		[Description("The maximum angle to be considered valid when validing semantics for perpendicularity and parallelism")]
		public unsafe double PerpendicularityParallelismSemanticsAngle
		{
			get
			{
				// Returned as stored, with no Asin or Acos conversion, unlike the CheckPerStandard
				// angle thresholds.
				return this.m_pCCommandConfiguration->nativePerpendicularityParallelismSemanticsAngle();
			}
			set
			{
				this.m_pCCommandConfiguration->nativeSetPerpendicularityParallelismSemanticsAngle(value);
			}
		}

		[Description("When solving a pattern of linear points for a datum solve as a line datum instead of datum 1 rotation")]
		public unsafe bool UsePatternOfLinearPointsAsLineDatum
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_pCCommandConfiguration->nativeUsePatternOfLinearPointsAsLineDatum();
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.m_pCCommandConfiguration->nativeSetUsePatternOfLinearPointsAsLineDatum(value);
			}
		}

		[Description("When solving a pattern of parallel linear cylinders as a common datum do so simultaneously")]
		public unsafe bool SolveCommonDatumParallelLinearCylindersSimultaneously
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_pCCommandConfiguration->nativeSolveCommonDatumParallelLinearCylindersSimultaneously();
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.m_pCCommandConfiguration->nativeSetSolveCommonDatumParallelLinearCylindersSimultaneously(value);
			}
		}

		[Description("Allow zone reduction when evaluating surface profile to increase speed of evaluation.")]
		public unsafe bool AllowZoneReductionWhenEvaluatingSurfaceProfile
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.m_pCCommandConfiguration->nativeAllowZoneReductionWhenEvaluatingSurfaceProfile();
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.m_pCCommandConfiguration->nativeSetAllowZoneReductionWhenEvaluatingSurfaceProfile(value);
			}
		}

		[Description("Reset the thresholds to their default values.")]
		public unsafe void ResetThresholdsToDefault()
		{
			// Delegates entirely to native code; which values count as defaults is decided there,
			// not in this class.
			this.m_pCCommandConfiguration->nativeResetThresholdsToDefault();
		}

		/// <summary>
		/// Both Dispose paths end in ReleaseNative; this wrapper adds no work of its own on the
		/// disposing path.
		/// </summary>
		private void Destroy()
		{
			this.ReleaseNative();
		}

		private unsafe void ReleaseNative()
		{
			// Hands the pointer back with the same 352-byte size used at allocation.
			Module1.ReleaseObject(m_pCCommandConfiguration, 352ul);
			// Once the field is cleared, any later property access or ResetThresholdsToDefault
			// call dereferences null.
			this.m_pCCommandConfiguration = null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches reach ReleaseNative, so the native block is released whichever value
			// disposing has.
			if (disposing)
			{
				this.Destroy();
			}
			else
			{
				this.ReleaseNative();
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			// Finalization is suppressed because the native block has already been released.
			GC.SuppressFinalize(this);
		}
	}
}
