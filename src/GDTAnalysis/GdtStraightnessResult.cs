using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A straightness form tolerance object.
    /// </summary>
    [Description("A straightness form tolerance object.")]
    [ComVisible(true)]    
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
    [Guid("C8E50324-D159-4548-B38B-82943C38C777")]   
    public class GdtStraightnessResult : IDisposable
    {
        /// <summary>
        /// ReleaseReferences sets this field and the line field to null.
        /// </summary>
        private GdtFeature m_pFeature;
        private GeoLine m_pLine;

        /// <summary>
        /// These three doubles never change after construction and are not touched by Dispose.
        /// </summary>
        private double m_dMeasuredDeviation;
        private double m_dDistOutOfTol;
        private double m_dTolZoneSize;

        private GeoPointCollection m_pSolvedPoints;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="feat">The feauture to be tested for straightness.</param>
        /// <param name="pln">The result line</param>
        /// <param name="dev">The measured deviation</param>
        /// <param name="distoutoftol">The distance out of tolerance.</param>
        public GdtStraightnessResult(GdtFeature feat, GeoLine pln, double dev, double distoutoftol, double tolzonesize, GeoPointCollection solvedPoints)
        {
             // Arguments are stored as given, without range or null checks, and the constructor
             // does not check that dev, distoutoftol and tolzonesize agree with each other.
             m_pFeature = feat;
             m_pLine = pln;
             m_dMeasuredDeviation = dev;
             m_dDistOutOfTol = distoutoftol;
             m_dTolZoneSize = tolzonesize;
             m_pSolvedPoints = solvedPoints;
        }

        [DescriptionAttribute("The feature used to compute the straightness result.")]
        public GdtFeature Feature
        {
            get
            {
                return m_pFeature;
            }
        }

        [DescriptionAttribute("The resultant line where the measured deviation was obtained for the straightness tolerance.")]
        public GeoLine ResultLine
        {
            get
            {
                return m_pLine;
            }
        }

        [DescriptionAttribute("The measured straightness deviation for this feature.")]
        public double MeasuredDeviation
        {
            get
            {
                return m_dMeasuredDeviation;
            }
        }

        [DescriptionAttribute("The distance out of tolerance for this feature.")]
        public double DistOutOfTol
        {
            get
            {
                return m_dDistOutOfTol;
            }
        }

        [DescriptionAttribute("The tolerance zone size for this feature.")]
        public double TolZoneSize
        {
            get
            {
                return m_dTolZoneSize;
            }
        }

        [DescriptionAttribute("The points solved for this straightness results.  If surface straightness it is the points in the cross section.  For axial straightness it is the center points.")]
        public GeoPointCollection SolvedPoints
        {
            get
            {
                return m_pSolvedPoints;
            }
        }

          /// <summary>
          /// Managed cleanup does nothing beyond the reference release that the other Dispose path
          /// also performs.
          /// </summary>
          private void DisposeManaged()
        {
      ReleaseReferences();
        }
        private void ReleaseReferences()
        {
                m_pFeature = null;
                m_pLine = null;

                m_pSolvedPoints = null;
        }
[global::System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Both branches end in ReleaseReferences, so the disposing flag does not change the
            // outcome, and repeated calls only assign null again.
            if (disposing) {
            this.DisposeManaged();
            } else {
            this.ReleaseReferences();
        }
        }

    public void Dispose() {
      Dispose(true);
      // Tells the runtime not to finalize this object, because its references are already
      // released.
      GC.SuppressFinalize(this);
    }
        
    }
}
