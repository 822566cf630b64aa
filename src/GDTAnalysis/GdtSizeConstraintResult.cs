/*
 * Holds the result of one size-constraint evaluation: the feature, the measured value and the
 * distance out of tolerance. The constructor sets all three, and the class has only getters.
 * Dispose clears only the feature reference, so Feature returns null afterwards while both doubles
 * keep their values.
 */
using System;
using be = System.Runtime.InteropServices;
using System.ComponentModel;
using System.Runtime.ExceptionServices;

namespace MidaVex.GdtAnalysis
{
	[be::Guid("D2C3D27A-63CB-4315-9E0C-F8A622A33109")]
	[be::ClassInterface(be::ClassInterfaceType.AutoDual)]
	[be::ComVisible(true)]
	[Description("A size constraint tolerance result object.")]
	[CLSCompliant(true)]
	public class GdtSizeConstraintResult : IDisposable
	{
		private GdtFeature m_pFeature;
		private double m_dMeasuredResult;
		private double m_dDistanceOutOfTol;

		/// <summary>
		/// The arguments are stored without checks, so a null feature or any double, including NaN,
		/// is accepted.
		/// </summary>
		public GdtSizeConstraintResult(GdtFeature feat, double measuredResult, double distanceOutOfTol)
		{
			this.m_pFeature = feat;
			this.m_dMeasuredResult = measuredResult;
			this.m_dDistanceOutOfTol = distanceOutOfTol;
		}

		[Description("The feature used to compute the size constraint result.")]
		public GdtFeature Feature
		{
			get { return m_pFeature; }
		}

		[Description("The measured size constraint result for this feature.")]
		public double MeasuredResult
		{
			get { return m_dMeasuredResult; }
		}

		[Description("The measured distance out of tolerance for this feature.")]
		public double DistanceOutOfTol
		{
			get { return m_dDistanceOutOfTol; }
		}

		private void DestroyObject()
		{
			ReleaseResources();
		}

		private void ReleaseResources()
		{
			// The feature is the only reference field. Clearing it lets the result stop holding
			// the feature alive.
			m_pFeature = null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([be::MarshalAs(be::UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DestroyObject();
				return;
			}
			ReleaseResources();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
