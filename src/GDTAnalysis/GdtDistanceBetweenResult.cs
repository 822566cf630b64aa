/*
 * Holds one distance-between result as built by GdtDistanceBetween.GetResults: the feature, the
 * nominal and measured distances, the amount out of tolerance, and the nominal and actual
 * measurement points. The constructor sets each value once, and the properties only read them.
 * Disposal only clears the feature reference, so the two points and the three numbers stay
 * readable afterwards.
 */
namespace MidaVex.GdtAnalysis
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.ComponentModel;
    using global::GDTAnalysis;
    using MidaVex.Geometry;

    [ComVisible(true)]
    [Guid("FE669EB0-A3C7-4E5C-A969-7B8D040F5910")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Description("A distance between tolerance result object.")]
    [CLSCompliant(true)]
    public class GdtDistanceBetweenResult : IDisposable
    {
        private GdtFeature m_pFeature = null;
        private MidaVex.Geometry.GeoPoint m_pNomPoint;
        private MidaVex.Geometry.GeoPoint m_pActPoint;
        private double m_dNominal = 0;
        private double m_dMeasuredResult = 0;
        private double m_dDistanceOutOfTol = 0;

        /// <summary>
        /// The arguments come in the order nominal, measured, out-of-tolerance, then nominal point
        /// and actual point. Swapping the three doubles or the two points would still compile,
        /// since their types match.
        /// </summary>
        public GdtDistanceBetweenResult(GdtFeature feat, double nominal, double measuredResult, double distanceOutOfTol, MidaVex.Geometry.GeoPoint nompt, MidaVex.Geometry.GeoPoint actpt)
        {
            m_pFeature = feat;
            m_dNominal = nominal;
            m_dMeasuredResult = measuredResult;
            m_dDistanceOutOfTol = distanceOutOfTol;
            m_pNomPoint = nompt;
            m_pActPoint = actpt;
        }

        [Description("The feature used to compute the distancebetween result.")]
        public GdtFeature Feature
        {
            get { return m_pFeature; }
        }

        [Description("The nominal value for this feature.")]
        public double Nominal
        {
            get { return m_dNominal; }
        }

        [Description("The measured distancebetween result for this feature.")]
        public double MeasuredResult
        {
            get { return m_dMeasuredResult; }
        }

        [Description("The measured distance out of tolerance for this feature.")]
        public double DistanceOutOfTol
        {
            get { return m_dDistanceOutOfTol; }
        }

        [Description("The nominal location for the tolerance feature measurement point.")]
        public MidaVex.Geometry.GeoPoint NominalPoint
        {
            get { return m_pNomPoint; }
        }

        [Description("The actual location for the tolerance feature measurement point.")]
        public MidaVex.Geometry.GeoPoint ActualPoint
        {
            get { return m_pActPoint; }
        }

        /// <summary>
        /// Both branches reach ReleaseResources, which only nulls the feature and so can run more
        /// than once.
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
            // The GeoPoint references are kept, unlike in the circularity result, which clears all
            // of its object fields.
            this.m_pFeature = null;
        }

    }
}
