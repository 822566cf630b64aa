/*
 * Holds one width evaluation result as read-only values fixed at construction: the evaluated
 * feature, the measured width and the distance out of tolerance. Disposing only drops the feature
 * reference, so the numbers stay readable afterwards.
 */
namespace MidaVex.GdtAnalysis
{
    using System;
    using System.ComponentModel;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    [Description("A width dimension tolerance result object."), Guid("3AE8E980-4375-4BC9-8056-8863F932E13B"), CLSCompliant(true), ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true)]
    public class GdtWidthResult : IDisposable
    {
        private GdtFeature m_pFeature;
        private double m_dMeasuredResult;
        private double m_dDistanceOutOfTol;

        /// <summary>
        /// Stores the values as given. Nothing checks their sign or range, and a null feature is
        /// accepted.
        /// </summary>
        public GdtWidthResult(GdtFeature feat, double measuredResult, double distanceOutOfTol)
        {
            this.m_pFeature = feat;
            this.m_dMeasuredResult = measuredResult;
            this.m_dDistanceOutOfTol = distanceOutOfTol;
        }

        [Description("The feature used to compute the width result.")]
        public GdtFeature Feature
        {
            get
            {
                return this.m_pFeature;
            }
        }

        [Description("The measured width result for this feature.")]
        public double MeasuredResult
        {
            get
            {
                return this.m_dMeasuredResult;
            }
        }

        [Description("The measured distance out of tolerance for this feature.")]
        public double DistanceOutOfTol
        {
            get
            {
                return this.m_dDistanceOutOfTol;
            }
        }

        private void OnDispose()
        {
            this.OnFinalize();
        }

        private void OnFinalize()
        {
            // Only the reference is cleared; the feature object itself is not disposed here, and
            // Feature returns null afterwards.
            this.m_pFeature = null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches end in OnFinalize, so disposing and finalizing behave the same.
            if (disposing)
            {
                this.OnDispose();
            }
            else
            {
                this.OnFinalize();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
