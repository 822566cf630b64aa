/*
 * Holds one counterbore tolerance result: the feature, the measured value and the distance out of
 * tolerance. These are fixed at construction and exposed read-only, with no nominal value.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
	[ClassInterface(ClassInterfaceType.AutoDual),
	 Guid("74C0A3DF-DDFD-4BDB-BE29-2E624E6C6170"),
	 CLSCompliant(true), ComVisible(true),
	 Description("A counterbore tolerance result object.")
	]
	public class GdtCounterBoreResult : IDisposable
	{
		/// <summary>
		/// The feature is not disposed by this object, and Dispose only drops the reference.
		/// </summary>
		private GdtFeature m_pFeature;
		private double m_dMeasuredResult;
		private double m_dDistanceOutOfTol;

		public GdtCounterBoreResult(GdtFeature feat, double
			measuredResult, double distanceOutOfTol)
		{
			m_pFeature = feat;
			m_dMeasuredResult = measuredResult;
			m_dDistanceOutOfTol = distanceOutOfTol;
		}

		// Properties
		[Description("The feature used to compute the counterbore result.")]
		public GdtFeature Feature
		{
			get
			{
				return m_pFeature;
			}
		}

		[Description("The measured counterbore result for this feature.")]
		public double MeasuredResult
		{
			get
			{
				return m_dMeasuredResult;
			}
		}

		[Description("The measured distance out of tolerance for this feature.")]
		public double DistanceOutOfTol
		{
			get
			{
				return m_dDistanceOutOfTol;
			}
		}

		#region IDisposable Members
		private void	DisposeUnmanaged()
		{
			DisposeTenga();
		}

		private void	DisposeTenga()
		{
			m_pFeature = null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected	virtual	void	Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Either branch just clears the feature reference, after which Feature returns null
			// and the measured values remain.
			if (disposing)
			{
				DisposeUnmanaged();
			}
			else
			{
				DisposeTenga();
			}
		}

		public	void	Dispose()
		{
			// Calling this more than once is harmless, since it only sets a field to null.
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
