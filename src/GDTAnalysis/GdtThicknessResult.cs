using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A thickness tolerance result object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("7FBB9FAB-A7CB-4F81-83A1-998CE5C91A11")]
    [ComVisible(true)]
    [Description("A thickness tolerance result object.")]
    [CLSCompliant(true)]
    public class GdtThicknessResult : IDisposable
    {
        /// <summary>
        /// A class constructor for GdtThicknessResult.
        /// </summary>
        /// <param name="feat">A GDT Feature object, likely the surface measured to produce the result.</param>
        /// <param name="measuredResult">The actual measured result.</param>
        /// <param name="distanceOutOfTol">How far out of tolerance the result is.</param>
        public GdtThicknessResult(
            GdtFeature feat,
            double measuredResult,
            double distanceOutOfTol)
        {
            // The feature is held by reference, not copied, and may be null.
            m_pFeature = feat;
            m_dMeasuredResult = measuredResult;
            m_dDistanceOutOfTol = distanceOutOfTol;
        }

        /// <summary>
        /// The feature used to compute the thickness result.
        /// </summary>
        [Description("The feature used to compute the thickness result.")]
        public GdtFeature Feature
        {
            get
            {
                return m_pFeature;
            }
        }

        /// <summary>
        /// The measured thickness result for this feature.
        /// </summary>
        [Description("The measured thickness result for this feature.")]
        public double MeasuredResult
        {
            get
            {
                return m_dMeasuredResult;
            }
        }

        /// <summary>
        /// The measured distance out of tolerance for this feature.
        /// </summary>
        [Description("The measured distance out of tolerance for this feature.")]
        public double DistanceOutOfTol
        {
            get
            {
                return m_dDistanceOutOfTol;
            }
        }

        #region Member Variables

        private GdtFeature m_pFeature;

        private double m_dMeasuredResult;
        private double m_dDistanceOutOfTol;

        private void Dispose_True()
        {
            Dispose_False();
        }

        private void Dispose_False()
        {
            // Drops the feature reference; the two measured values stay readable after disposal.
            m_pFeature = null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
            [MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // Both paths only clear the feature reference.
            if (bDisposing)
                Dispose_True();
            else
                Dispose_False();
        }

        /// <summary>
        /// Releases all resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
