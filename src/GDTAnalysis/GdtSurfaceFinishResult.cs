using System;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A surfacefinish tolerance result object.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("4D8FE1A9-E07E-46FC-8C78-41A0280CDF50")]
    [System.ComponentModel.Description("A surfacefinish tolerance result object.")]
    [CLSCompliant(true)]
    public class GdtSurfaceFinishResult : System.IDisposable
    {
        /// <summary>
        /// The feature used to compute this surfacefinish result.
        /// </summary>
        private MidaVex.GdtAnalysis.GdtFeature m_pFeature;

        /// <summary>
        /// The measured result.
        /// </summary>
        private double m_dMeasuredResult;

        /// <summary>
        /// The measured distance out of tolerance.
        /// </summary>
        private double m_dDistanceOutOfTol;

        /// <summary>
        /// A GDT SurfaceFinish result constructor.
        /// </summary>
        /// <param name="feat">The feature used to calculate this result.</param>
        /// <param name="measuredResult">The measured result.</param>
        /// <param name="distanceOutOfTol">The distance out of tolerance.</param>
        public GdtSurfaceFinishResult(MidaVex.GdtAnalysis.GdtFeature feat, double measuredResult, double distanceOutOfTol)
        {
            // The feature reference is stored as given, and null is accepted. The two doubles are
            // fixed for the life of the object.
            m_pFeature = feat;
            m_dMeasuredResult = measuredResult;
            m_dDistanceOutOfTol = distanceOutOfTol;
        }

        /// <summary>
        /// The feature used to compute the surfacefinish result.
        /// </summary>
        [System.ComponentModel.Description("The feature used to compute the surfacefinish result.")]
        public MidaVex.GdtAnalysis.GdtFeature Feature
        {
            get
            {
                // Returns null after Dispose.
                return m_pFeature;
            }
        }

        /// <summary>
        /// The measured surfacefinish result.
        /// </summary>
        [System.ComponentModel.Description("The measured surfacefinish result for this feature.")]
        public double MeasuredResult
        {
            get
            {
                return m_dMeasuredResult;
            }
        }

        /// <summary>
        /// The distance this feature was out of tolerance.
        /// </summary>
        [System.ComponentModel.Description("The measured distance out of tolerance for this feature.")]
        public double DistanceOutOfTol
        {
            get
            {
                return m_dDistanceOutOfTol;
            }
        }

        /// <summary>
        /// Helper method to dispose all unmanaged resources.
        /// </summary>
        private void Destroy()
        {
            {
                ReleaseNative();
            }
        }
        /// <summary>
        /// Disposes all unmanaged resources.
        /// </summary>
        private void ReleaseNative()
        {
            // Only drops the reference. The feature itself is not disposed, and MeasuredResult and
            // DistanceOutOfTol stay readable after disposal.
            m_pFeature = null;
        }
        /// <summary>
        /// Releases the unmanaged resources.
        /// </summary>
        /// <param name="disposing">True if both managed and unmanaged members can be safely referenced.</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            unsafe
            {
                // Both paths do the same thing, so calling Dispose more than once is harmless.
                if (disposing)
                {
                    Destroy();
                }
                else
                {
                    ReleaseNative();
                }
            }
        }


        /// <summary>
        /// Releases all resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

}
