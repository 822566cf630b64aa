using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
	[System.CLSCompliant(true)]
	[Guid("C01DFC2C-E735-4F86-BDDE-57BFAB778B6F")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Description("A diameter tolerance result object.")]
	public class GdtDiameterResult : IDisposable
	{
        /// <summary>
        /// Values are stored exactly as passed, with no range or null checks.
        /// </summary>
        public GdtDiameterResult(GdtFeature feat, double measuredResult, double distanceOutOfTol, double nominalDiameter)
        {
            m_pFeature				= feat;
            m_dMeasuredResult		= measuredResult;
            m_dDistanceOutOfTol		= distanceOutOfTol;
            m_dNominalDiameter	    = nominalDiameter;
        }

        #region Properties
        /// <summary>
        /// The feature used to compute the diameter result.
        /// </summary>
        [Description("The feature used to compute the diameter result.")]
        public GdtFeature Feature{ get { return m_pFeature; } }

         /// <summary>
        /// The measured diameter result for this feature.
        /// </summary>
        [Description("The measured diameter result for this feature.")]
        public double MeasuredResult { get { return m_dMeasuredResult; } }


        /// <summary>
        /// The measured distance out of tolerance for this feature.
        /// </summary>
        [Description("The measured distance out of tolerance for this feature.")]
        public double DistanceOutOfTol { get { return m_dDistanceOutOfTol;} }

         /// <summary>
        /// The nominal diameter for this feature.
        /// </summary>
        [Description("The nominal diameter for this feature.")]
        public double NominalDiameter { get { return m_dNominalDiameter; } }
		#endregion
							
		#region Privates
		private GdtFeature	m_pFeature;
		private Double m_dMeasuredResult;
		private Double m_dDistanceOutOfTol;
		private Double m_dNominalDiameter;

		private void ReleaseResources()
		{
			ReleaseNativeResources();
		}

		private void ReleaseNativeResources()
		{
			// Only drops the reference to the feature; the feature itself is not disposed here.
			m_pFeature = null;
		}

        /// <exclude></exclude>
        protected virtual void Dispose(bool disposing) 
		{
			// Both branches end in ReleaseNativeResources, so disposing and non-disposing calls
			// have the same effect.
			if(disposing)
			{
				// Dispose of managed resources.
				ReleaseResources();
			}
			else
			{
				// Dispose of non-managed resources.
				ReleaseNativeResources();
			}
		}
		#endregion

		#region Disposable Members
        /// <summary>
        /// Releases managed/unmanaged resources allocated by the object.
        /// </summary>	
		public void Dispose() 
		{ 
			Dispose(true);
			// Dispose has already done the cleanup, so the finalizer run is skipped.
			System.GC.SuppressFinalize(this);
		}
		#endregion
	}
}
