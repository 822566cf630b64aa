using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A chamfer dimension tolerance object.
	/// </summary>
	[ ComVisible( true ) ]
	[ ClassInterface( ClassInterfaceType.AutoDual ) ]
	[ CLSCompliant( true ) ]
	[ Description("A chamfer dimension tolerance object.") ]
	[GuidAttribute("186DB002-51B8-4B1A-A2B5-2F60E8C57033")]
	public class GdtChamferDimensionResult : IDisposable
	{
		/// <summary>
		/// All three fields are set only in the constructor, and the class exposes no setters.
		/// </summary>
		private GdtFeature m_pFeature;
		private double m_dMeasuredResult;
		private double m_dOutOfTol;

		/// <summary>
		/// Creates a GdtChamferDimensionResult read-only container object for perform dimension results.
		/// </summary>
		/// <param name="feat">A GdtFeature to be used as a container for the measured result</param>
		/// <param name="measuredResult"></param>
		/// <param name="OutOfTol"></param>
		public GdtChamferDimensionResult( GdtFeature feat, 
			double measuredResult,
			double OutOfTol)
		{
			// The feature reference is stored as given. No copy is made, and null is accepted.
			m_pFeature =  feat;
			m_dMeasuredResult =  measuredResult;
			m_dOutOfTol = OutOfTol;
		}

		/// <summary>
		/// The feature of the dimension.
		/// </summary>
		public GdtFeature Feature
		{
			get{return m_pFeature;}
		}
		/// <summary>
		/// Tolerance from the standard.
		/// </summary>
		public double MeasuredResult
		{
			get{return m_dMeasuredResult;}
		}
		/// <summary>
		/// Amount Out of tolerance
		/// </summary>
		public double OutOfTol
		{
			get{return m_dOutOfTol;}
		}
		#region IDisposable Members
				
		/// <summary>		
		/// IDisposable member.
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Frees GDT Data.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			
			// Both paths only drop the feature reference, so Feature returns null afterwards. The
			// feature itself is not disposed here.
			if ( disposing )
			{
				m_pFeature = null;
			}
			else
			{
				m_pFeature = null;
			}

		}


		#endregion
	}
}
