using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A profile tolerance result object.
    /// </summary>
    [CLSCompliant(true)]
    [ComVisible(true)]
    [Description("A profile tolerance result object.")]
    [Guid("B5BCDAB9-9684-4B1A-AE02-6459D7F7F1A0")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class GdtProfileResult : IDisposable
    {
        /// <summary>
        /// Profile result constructor.
        /// </summary>
        public GdtProfileResult(GdtFeature feat, CompPt compPt, int compPointIndex, int analysisIndex, double measureddeviation, double distfromnominal)
        {
            // References are stored as given, so the result shares the feature and compensated
            // point with the caller.
            m_pFeature = feat;
            m_pCompPoint = compPt;
            m_dMeasuredDeviation = measureddeviation;
            m_dDistanceFromNominal = distfromnominal;
            // The analysis group and point indices are kept separately because a feature can span
            // several analysis groups, and a group can hold several compensated points.
            m_analysisIndex = analysisIndex;
            m_compPointIndex = compPointIndex;
        }

        /// <summary>
        /// The feature used to compute the profile result.
        /// </summary>
        [Description("The feature used to compute the profile result.")]
        public GdtFeature Feature
        {
            get { return m_pFeature; }
        }

        /// <summary>
        /// The measured profile deviation for this feature.
        /// </summary>
        [Description("The measured profile deviation for this feature.")]
        public double MeasuredDeviation
        {
            get { return m_dMeasuredDeviation; }
        }

        /// <summary>
        /// The distance from nominal feature.
        /// </summary>
        [Description("The distance from nominal feature.")]
        public double DistanceFromNominal
        {
            get { return m_dDistanceFromNominal; }
        }

        /// <summary>
        /// The analysis group this was analysis report was analyzed in. Line profile with multiple cross sections will have different cross sections
        /// </summary>
        [Description("The analysis group this was analysis report was analyzed in. Line profile with multiple cross sections will have different cross sections")]
        public int AnalysisGroupIndex
        {
            get { return m_analysisIndex; }
        }

        /// <summary>
        /// The compenstated point associated with this result
        /// </summary>
        [Description("The compenstated point associated with this result")]
        public CompPt CompPoint
        {
            get { return m_pCompPoint; }
        }

        /// <summary>
        /// Get the index for the compensated point.
        /// </summary>
        [Description("Get the index for the compensated point.")]
        public int CompPointIndex
        {
            get { return m_compPointIndex; }
        }

        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~GdtProfileResult()
        {
            Dispose(false);
        }

        /// <summary>
        /// Only the feature reference is dropped. The compensated point and numeric values stay
        /// readable after disposal.
        /// </summary>
        private void ReleaseResources()
        {
            // release unmanaged resources and perform other cleanup operations.
            m_pFeature = null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Runs the same way whether called from Dispose or the finalizer, since it only clears
            // a managed reference.
            ReleaseResources();
        }

        public void Dispose()
        {
            Dispose(true);
            // Cleanup is already done, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        private GdtFeature m_pFeature;         // feature referenced by this result point
        private CompPt m_pCompPoint;           // compensated analysis point
        private double m_dMeasuredDeviation;    // measured deviation for this feature
        private double m_dDistanceFromNominal;    // distance from nominal feature

        private int m_analysisIndex; // which analysis group was this from.  Multiple analysis groups can share a feature.
        private int m_compPointIndex; // which compensated point was this from.  Multiple compensated points can share a analysis group.
    }
}
