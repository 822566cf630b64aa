using System;
using System.Runtime.InteropServices;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A position tolerance result object.
	/// </summary>
	[ComVisible(true)]
	[Guid("3FFCC81C-A7E4-4342-BC67-2B5BF7C79485")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[System.ComponentModel.Description("A position tolerance result object.")]
	[CLSCompliant(true)] 
	public class GdtPositionResult : IDisposable
	{
		private GdtFeature m_pFeature;
		private double  m_dMeasuredDeviation;
		private double  m_dDistOutOfTol;
		private double  m_dTolZoneSize; 
		private GeoPointCollection m_pSolvedPoints;
		/// <summary>
		/// CTOR creates internal object.  Client objects should not use this constructor.
		/// </summary>
		public GdtPositionResult(GdtFeature feat,double measureddeviation,double distoutoftol,double tolzonesize, GeoPointCollection solvedPoints)
		{
			// The constructor keeps the feature and point collection that were passed in and does
			// not copy them, so later changes made through those references show through this
			// result.
			m_pFeature = feat;
			m_dMeasuredDeviation = measureddeviation;
			m_dDistOutOfTol = distoutoftol;
			m_dTolZoneSize = tolzonesize;
			m_pSolvedPoints = solvedPoints;
		}
		/* Properties */
		/// <summary>
		/// The feature used to compute the position result.
		/// </summary>
		[System.ComponentModel.Description("The feature used to compute the position result.")]
		public GdtFeature Feature
		{
			get {return m_pFeature;}
		}
		/// <summary>
		/// The measured position deviation for this feature.
		/// </summary>
		[System.ComponentModel.Description("The measured position deviation for this feature.")]
		public double MeasuredDeviation
		{
			get {return m_dMeasuredDeviation;}
		}
		/// <summary>
		/// The distance out of tolerance for this feature.
		/// </summary>
		[System.ComponentModel.Description("The distance out of tolerance for this feature.")]
		public double DistOutOfTol
		{
			// A measured value and tolerance size are stored as given; this class does not derive
			// the out-of-tolerance distance from them.
			get {return m_dDistOutOfTol;}
		}
		/// <summary>
		/// The tolerance zone size for this feature.
		/// </summary>
		[System.ComponentModel.Description("The tolerance zone size for this feature.")]
		public double TolZoneSize
		{
			get {return m_dTolZoneSize;}
		}
		/// <summary>
		/// The points solved for this position result.  The points are the end points of axis, center of 
		/// sphere, corner points for plane.
		/// </summary>
		[System.ComponentModel.Description("The points solved for this position result.  The points are the end points of axis, center of sphere, corner points for plane.")]
		public GeoPointCollection SolvedPoints
		{
			get {return m_pSolvedPoints;}
		}
		#region IDisposable Members

		
		/// <summary>
		/// This is the executes the destructor.  Internal variables are deleted, and internal cleanup is handling.	
		/// </summary>
		private void CleanUp()
		{
			ReleaseInternal();
		}

		private void ReleaseInternal()
		{
			// Only the feature reference is dropped; the solved points and numeric values remain
			// readable after Dispose, while Feature then returns null.
			m_pFeature = null;
		}
		/// <summary>
		/// This function actually executes the destructor.  Theses objects are temporary, and need
		/// to be deallocated to prevent memory leaks.
		/// </summary>
		/// <param name="disposing"></param>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
		{
			
			// Both branches call the same release, so the outcome is the same whether this comes
			// from Dispose or a finalizer.
			if (disposing)
			{
				CleanUp();
			}
			else
			{
				ReleaseInternal();
			}
		}
		/// <summary>
		/// This is the executes the destructor.  
		/// This object will be cleaned up by the Dispose method.
		/// Therefore, you should call GC.SupressFinalize to 
		/// take this object off the finalization queue 
		/// and prevent finalization code for this object 
		/// from executing a second time.
		/// </summary>
		public void Dispose()
		{
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SupressFinalize to
			// take this object off the finalization queue 
			// and prevent finalization code for this object
			// from executing a second time.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
