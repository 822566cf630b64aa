/*
 * Carries the outcome of one circularity evaluation: the feature it was computed for, the circle
 * at which the deviation was found, the measured deviation and the points that were solved. The
 * constructor sets all four values, and the getters only read them back, so from the caller's side
 * the object is a fixed snapshot. Disposing drops the three object references so they no longer
 * keep their targets reachable from here. The deviation value is left as it was.
 */
namespace MidaVex.GdtAnalysis
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.ComponentModel;
    using MidaVex.Geometry;

    [Guid("B923853F-78B4-412F-9B36-72042CDDD9B9")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Description("A circularity tolerance result object.")]
    [CLSCompliant(true)]
    public class GdtCircularityResult : IDisposable
    {
        private GdtFeature m_pFeature = null;
        private GeoCircle m_pCircle = null;
        private double m_dMeasuredDeviation = 0;
        private GeoPointCollection m_pSolvedPoints = null;

        /// <summary>
        /// Stores the arguments as given, with no null or range checks; a null circle or point
        /// collection is simply returned later by its getter.
        /// </summary>
        public GdtCircularityResult(GdtFeature feat, GeoCircle cir, double dev, GeoPointCollection solvedPoints)
        {
            m_pFeature = feat;
            m_pCircle = cir;
            m_dMeasuredDeviation = dev;
            m_pSolvedPoints = solvedPoints;
        }

        [Description("The feature used to compute the circularity result.")]
        public GdtFeature Feature
        {
            get { return m_pFeature; }
        }

        [Description("The resultant circle where the measured deviation was obtained for the circularity tolerance.")]
        public GeoCircle ResultCircle
        {
            get { return m_pCircle; }
        }

        [Description("The measured circularity deviation for this feature.")]
        public double MeasuredDeviation
        {
            get { return m_dMeasuredDeviation; }
        }
        
        [Description("The points solved for this circularity results.")]
        public GeoPointCollection SolvedPoints
        {
            get { return m_pSolvedPoints; }
        }

    
        /// <summary>
        /// Both branches end in ReleaseResources, so explicit disposal and the false path behave
        /// the same; it only nulls references and may run more than once.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {

            if (disposing)
            {
                this.DisposeManaged();
            }
            else
            {
                this.ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        private void DisposeManaged()
        {
            this.ReleaseResources();
        }

        private void ReleaseResources()
        {
            // Only references are cleared; MeasuredDeviation stays readable after disposal.
            this.m_pFeature = null;
            this.m_pCircle = null;
            this.m_pSolvedPoints = null;
        }

    }
}
