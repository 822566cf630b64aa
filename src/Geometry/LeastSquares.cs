using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex.Geometry
{
	[Guid("E44AEF87-085A-4BDC-B037-FDA64EEE2DFE")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("An object used to compute least squares on geometric objects."), ComVisible(true), CLSCompliant(true)]
	public partial class LeastSquares : IDisposable
	{
		private unsafe CLeastSquares *m_pCLeastSquares;

		public unsafe LeastSquares()
		{
			// The size given here must match the one passed to delete in _ReleaseCCppInterface.
			m_pCLeastSquares = (CLeastSquares*)Module1.@new(80u);
		}

		[Description("Method to compute least squares plane.")]
		[return: MarshalAs(UnmanagedType.U1)]
		public bool	Plane(GeoPointCollection pts, GeoPlane pln)
		{
			// Convenience overload that discards the fit error vector.
			GeoVector error=new GeoVector();
			return Plane(pts,pln,error);
		}

		/// <summary>
		/// Fits the least squares plane through the points into pln. error receives the smallest
		/// deviation (I), the largest deviation (J) and the standard deviation (K) of the points from
		/// the plane; Statistics then describes the same deviations. False, with pln unchanged, for
		/// fewer than three points, points on one line, or a null argument or point.
		/// </summary>
		[Description("Method to compute least squares plane and its error.")]
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Plane(GeoPointCollection pts, GeoPlane pln, GeoVector error)
		{
			if (m_pCLeastSquares == null || pts == null || pln == null || error == null)
				return false;
			CPoint*[] points = new CPoint*[pts.Count];
			for (int ix = 0; ix < pts.Count; ix++)
			{
				if (pts[ix] == null)
					return false;
				points[ix] = (CPoint*)pts[ix].GetNativePointer();
			}
			return Module1.FitLeastSquaresPlane(m_pCLeastSquares, points, (CPlane*)pln.GetNativePointer(), (CVector*)error.GetNativePointer());
		}

		[Description("The statistics from the fitting.")]
		unsafe public MidaVex.GdtAnalysis.GdtStatistics Statistics
		{
			get
			{
				MidaVex.GdtAnalysis.GdtStatistics ret=null;
				if(m_pCLeastSquares!=null)
					ret=new MidaVex.GdtAnalysis.GdtStatistics((CStatistics*)m_pCLeastSquares);
				return ret;
			}
		}

		#region AddRef/Release 
		private unsafe void _ReleaseCCppInterface()
		{
			// Frees with the same size used at allocation; both dispose paths call this.
			Module1.delete(m_pCLeastSquares, 80u);
			m_pCLeastSquares=null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				_ReleaseCCppInterface();
			}
			else
			{
				_ReleaseCCppInterface();
			}
		}

		/// <summary>
		/// Explicit call to release COM objects.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
