/*
 * Exposes statistics held in a native CStatistics object as read-only managed properties for COM
 * and .NET callers. Every property reads directly from the native object each time it is called.
 * While the pointer is null, whether never set or cleared by Dispose, every property returns zero.
 * Ownership of the native object is tracked by m_doubleData, and the object is deleted on release
 * only when that flag is set.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using GDTAnalysis;



namespace MidaVex.GdtAnalysis
{
	[Guid("5D7AF4C2-9023-40BE-BE7C-D0B1A68AE3B6"), CLSCompliant(true), Description("A GDT statistics object supported by all GDT feature types."), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
	public class GdtStatistics : IDisposable
	{
		/// <summary>
		/// Supplied by the internal constructor; the pointed-to statistics are read live, so values
		/// change if the native object changes.
		/// </summary>
		private unsafe CStatistics* m_pStatistics;

		/// <summary>
		/// True only when this wrapper owns the native object and must delete it on release.
		/// </summary>
		private bool m_doubleData = false;

		[Description("Returns the number of probe points or number of values used in computation of statistics.")]
		public unsafe int NbPts
		{
			get
			{
				// Zero is returned both for no native object and for a real count of zero, so the
				// two cases cannot be told apart here.
				int result = 0;
				if (m_pStatistics != null)
				{
					result = CStatistics.getNbPts(m_pStatistics);
				}
				return result;
			}
		}

		[Description("Returns the mean value.")]
		public unsafe double Mean
		{
			get
			{
				double result = 0.0;
				if (m_pStatistics != null)
				{
					result = CStatistics.getMean(m_pStatistics);
				}
				return result;
			}
		}

		[Description("Returns the standard deviation.")]
		public unsafe double Stddev
		{
			get
			{
				double result = 0.0;
				if (m_pStatistics != null)
				{
					result = CStatistics.getStddev(m_pStatistics);
				}
				return result;
			}
		}

		[Description("Returns the variance.")]
		public unsafe double Variance
		{
			get
			{
				double result = 0.0;
				if (m_pStatistics != null)
				{
					result = CStatistics.getVariance(m_pStatistics);
				}
				return result;
			}
		}

		[Description("Returns the skewness value.")]
		public unsafe double Skewness
		{
			get
			{
				double result = 0.0;
				if (m_pStatistics != null)
				{
					result = CStatistics.getSkewness(m_pStatistics);
				}
				return result;
			}
		}

		[Description("Returns the Kurtosis value.")]
		public unsafe double Kurtosis
		{
			get
			{
				double result = 0.0;
				if (m_pStatistics != null)
				{
					result = CStatistics.getKurtosis(m_pStatistics);
				}
				return result;
			}
		}

		[Description("Returns the Minimum deviation.")]
		public unsafe double MinDev
		{
			get
			{
				double result = 0.0;
				if (m_pStatistics != null)
				{
					result = CStatistics.getMinDev(m_pStatistics);
				}
				return result;
			}
		}

		[Description("Returns the maximum deviation.")]
		public unsafe double MaxDev
		{
			get
			{
				double result = 0.0;
				if (m_pStatistics != null)
				{
					result = CStatistics.getMaxDev(m_pStatistics);
				}
				return result;
			}
		}

		[Description("Returns the form value.")]
		public unsafe double Form
		{
			get
			{
				double result = 0.0;
				if (m_pStatistics != null)
				{
					result = CStatistics.getForm(m_pStatistics);
				}
				return result;
			}
		}

		/// <summary>
		/// The wrapper borrows the pointer; the flag is cleared so that disposing does not delete
		/// an object owned elsewhere.
		/// </summary>
		internal unsafe GdtStatistics(CStatistics* obj)
		{
			m_pStatistics = obj;
			m_doubleData = false;
		}

		private void ReleaseManaged()
		{
			ReleaseUnmanaged();
		}

		private unsafe void ReleaseUnmanaged()
		{
			// The object is deleted only when it is owned; otherwise it is left for its owner to
			// free.
			if (m_doubleData)
			{
				if (m_pStatistics != null)
				{
					Module1.delete(m_pStatistics, 80ul);
				}
			}
			// Cleared in both cases, so properties read after Dispose return zero instead of
			// touching freed memory.
			m_pStatistics = null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseManaged();
			}
			else
			{
				ReleaseUnmanaged();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Release has already run through Dispose(true), so the finalizer has nothing left to
			// do.
			GC.SuppressFinalize(this);
		}
	}
}
