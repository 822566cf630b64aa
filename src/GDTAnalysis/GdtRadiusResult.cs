/*
 * Holds one radius evaluation result as read-only values fixed at construction: the evaluated
 * feature, the measured value, the distance out of tolerance and the nominal radius. Disposing
 * only drops the feature reference.
 */
namespace MidaVex.GdtAnalysis
{
    using System;
    using System.ComponentModel;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    [Guid("9BF76B00-3FB0-4AAD-B89D-D8486BA4EE77"), Description("A radius tolerance result object."), CLSCompliant(true), ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true)]
    public class GdtRadiusResult : IDisposable
    {
        /// <summary>
        /// The only reference field. Dispose sets it to null, after which Feature returns null
        /// while the numbers stay readable.
        /// </summary>
        private GdtFeature m_pFeature;
        private double m_dMeasuredResult;
        private double m_dDistanceOutOfTol;
        private double m_dNominalRadius;

        /// <summary>
        /// Stores the values as given, with no validation; GdtRadius.GetResults fills them from
        /// result values 0, 1 and 2.
        /// </summary>
        public GdtRadiusResult(GdtFeature feat, double measuredResult, double distanceOutOfTol, double nominalRadius)
        {
            this.m_pFeature = feat;
            this.m_dMeasuredResult = measuredResult;
            this.m_dDistanceOutOfTol = distanceOutOfTol;
            this.m_dNominalRadius = nominalRadius;
        }

        [Description("The feature used to compute the diameter result.")]
        public GdtFeature Feature
        {
            get
            {
                return this.m_pFeature;
            }
        }

        [Description("The measured diameter result for this feature.")]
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

        [Description("The nominal radius for this feature.")]
        public double NominalRadius
        {
            get
            {
                return this.m_dNominalRadius;
            }
        }

        private void OnDispose()
        {
            this.OnFinalize();
        }

        private void OnFinalize()
        {
            // Only the reference is cleared; the feature object itself is not disposed here.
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

        /// <summary>
        /// Runs the disposing path, then removes the object from the finalization queue.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
