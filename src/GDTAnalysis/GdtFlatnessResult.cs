namespace MidaVex.GdtAnalysis {
    using System;
    using System.ComponentModel;
    using System.Runtime;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Manages the metadata for a flatness tolerance result
    /// </summary>
    [GuidAttribute("FB3DCB56-2BB4-47F2-B5FC-89B969A00F41")]
    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), CLSCompliant(true)]
    [Description("A flatness tolerance result object.")]
    public class GdtFlatnessResult : IDisposable {
        /// <summary>
        /// Holds references only, and no copies are made, so changes to the passed feature, plane
        /// or points show through these properties.
        /// </summary>
        private GdtFeature m_pFeature;
        private MidaVex.Geometry.GeoPlane m_pPlane;
        private double m_dMeasuredDeviation;
        private double m_dDistOutOfTol;
        private double m_dTolZoneSize;
        private MidaVex.Geometry.GeoPointCollection m_pSolvedPoints;

        /// <summary>
        /// Initializes a new instance of the GdtFlatnessResult class.
        /// </summary>
        /// <param name="feat">the feature used to compute the result</param>
        /// <param name="pln">the resultant plane of the flatness result</param>
        /// <param name="measureddeviation">the measured flatness deviation</param>
        /// <param name="distoutoftol">the distance out of tolerance</param>
        /// <param name="tolzonesize">the tolerance zone size</param>
        /// <param name="solvedPoints">the points solved for the flatness result</param>
        public GdtFlatnessResult(GdtFeature feat, MidaVex.Geometry.GeoPlane pln, double measureddeviation, double distoutoftol, double tolzonesize, 
                                MidaVex.Geometry.GeoPointCollection solvedPoints) {
            // No argument is checked, so null values are kept as given and returned by the
            // getters.
            m_pFeature = feat;

            m_pPlane = pln;
            m_dMeasuredDeviation = measureddeviation;
            m_dDistOutOfTol = distoutoftol;
            m_dTolZoneSize = tolzonesize;
            m_pSolvedPoints = solvedPoints;
        }

        /// <summary>
        /// Retrieves the feature used to compute the flatness result
        /// </summary>
        [Description("The feature used to compute the flatness result.")]
        public GdtFeature Feature {
            get {
                return (m_pFeature);
            }
        }

        /// <summary>
        /// Retrieves the result plane used to compute the measured deviation.
        /// </summary>
        [Description("The resultant plane where the measured deviation was obtained for the flatness tolerance.")]
        public MidaVex.Geometry.GeoPlane ResultPlane {
            get {
                return (m_pPlane);
            }
        }

        /// <summary>
        /// Retrieves the measured deviation from nominal from the flatness result.
        /// </summary>
        [Description("The measured flatness deviation for this feature.")]
        public double MeasuredDeviation {
            get {
                return (m_dMeasuredDeviation);
            }
        }

        /// <summary>
        /// Retrieves the distance beyond the tolerance zone for a given point measurement.
        /// </summary>
        [Description("The distance out of tolerance for this feature.")]
        public double DistOutOfTol {
            get {
                return (m_dDistOutOfTol);
            }
        }

        /// <summary>
        /// Retrieves the tolerance zone size (TZS), given the tolerance zone defined in the gdt tolerance (GD&amp;T) tolerance.
        /// </summary>
        [Description("The tolerance zone size for this feature.")]
        public double TolZoneSize {
            get {
                return (m_dTolZoneSize);
            }
        }

        /// <summary>
        /// Retrieves the solved points for the flatness tolerance.  Contains all of the points
        /// that were solved for in the inspection.  The deviation from nominal can be computed from
        /// the points stored in this collection
        /// </summary>
        [Description("The points solved for this flatness result.  The points were used in computing this result")]
        public MidaVex.Geometry.GeoPointCollection SolvedPoints {
            get {
                return (m_pSolvedPoints);
            }
        }

        #region "IDisposable Members"

        /// <summary>
        /// Dispose of any member variables associated with this object.
        /// </summary>
        private void DisposeCleanup() {
            DisposeFinalizeCleanup();
        }

        /// <summary>
        /// Dispose of any member variables associated with this object.
        /// </summary>
        private void DisposeFinalizeCleanup() {
            // Only the feature and plane references are cleared. The deviation values and the
            // solved points stay readable after Dispose.
            m_pFeature = null;
            m_pPlane = null;
        }

        /// <summary>
        /// Dispose of any member variables associated with this object.
        /// </summary>
        /// <param name="disposing">TRUE to dispose of managed resources</param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // Both branches end up in the same cleanup, so a call with disposing true and one with
            // disposing false have the same effect.
            if (disposing) {
                DisposeCleanup();
            } else {
                DisposeFinalizeCleanup();
            }
        }
        /// <summary>
        /// Dispose can be called more than once, because the cleanup only assigns null to fields.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
