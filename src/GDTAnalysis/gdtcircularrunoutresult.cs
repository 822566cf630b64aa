using System.ComponentModel;
using System.Runtime.InteropServices;
using System;

namespace MidaVex.GdtAnalysis {
	/// <summary>
	///    <para>A circular runout tolerance result object.</para>
	/// </summary>
	[
		CLSCompliant(true),
		Description("A circular runout tolerance result object."),
		ComVisible(true),
		ClassInterface(ClassInterfaceType.AutoDual),
		Guid("59D98F5A-4BB7-4796-8552-42FD05FD7410")
	]
	public class GdtCircularRunoutResult : System.IDisposable {
		#region Internal Data
		/// <summary>
		/// Cleared on dispose, so Feature returns null afterwards; the deviation and solved points
		/// stay readable.
		/// </summary>
		GdtFeature m_pFeature;
		double m_dMeasuredDeviation;
		Geometry.GeoPointCollection m_pSolvedPoints;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor for user defined circular runout results, such as averages or relative averages.
		/// </summary>
		/// <param name="feat">The feature to which the runout applies</param>
		/// <param name="measureddeviation">The magnitude of the runout value</param>
		/// <param name="solvedPoints">The <see cref="Geometry.GeoPointCollection"/> solved points used to determine
		/// the measure result.</param>
		public GdtCircularRunoutResult(GdtFeature feat, double measureddeviation ,Geometry.GeoPointCollection solvedPoints) {
			// Stores the references as given with no null check; the solved points collection is
			// shared with the caller, so later changes to it show through SolvedPoints.
			m_pFeature = feat ;
			m_dMeasuredDeviation = measureddeviation;
			m_pSolvedPoints = solvedPoints;
		}
		#endregion

		#region Properties
		/// <summary>
		///    <para>The feature used to compute the circular runout
		///       result.</para>
		/// </summary>
		[
			Description("The feature used to compute the circular runout result.")
		]
		public GdtFeature Feature {
			get {
				return m_pFeature ;
			}
		}

		/// <summary>
		///    <para>The measured circular runout deviation for this
		///       feature.</para>
		/// </summary>		
		[
			Description("The measured circular runout deviation for this feature.")
		]
		public double MeasuredDeviation {
			get {
				return m_dMeasuredDeviation;
			}
		}

		/// <summary>
		/// <para> The points solved for this circular runout result.  The points are
		/// the used in computing this result</para>
		/// </summary>
		[
			Description("The points solved for this circular runout result.  The points are the used in computing this result")
		]
		public Geometry.GeoPointCollection SolvedPoints {
			get {
				return m_pSolvedPoints;
			}
		}

		#endregion

		#region DisposePattern
		void Dispose_True_CompleteCase() {
			Dispose_True_NonObservingCase();
		}
		/// <summary>
		/// Only the feature reference is dropped; the feature itself is not disposed, since other
		/// objects may still hold it.
		/// </summary>
		void Dispose_True_NonObservingCase() {
			m_pFeature = null;
		}

		/// <summary>
		/// The explicit and finalizer paths do the same work, as clearing a managed field is
		/// harmless in either.
		/// </summary>
		[
			System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions(),
		]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool Explicitly) {
			if(Explicitly) {
				Dispose_True_CompleteCase();
			}
			else {
				try {
					Dispose_True_NonObservingCase();
				}
				finally {
				}
			}
		}
		#endregion

		#region IDisposable
		public void Dispose()
		{
			// Called through Dispose(true) first so a subclass override runs before finalization
			// is suppressed.
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion IDisposable

	}
}
