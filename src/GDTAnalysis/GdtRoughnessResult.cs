using System;
using System.Security.AccessControl;
using System.Runtime.InteropServices;
using MidaVex.Geometry;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// Holds one feature's roughness outcome. The values are fixed at construction and only exposed
	/// through getters.
	/// </summary>
	[CLSCompliant(true)]
	[ComVisible(true)]
	[Guid("C6E51376-B2FE-4cfc-9622-3226A106F8EE")]
	[Description("A roughness tolerance result object.")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class GdtRoughnessResult : IDisposable
    {
       private GdtFeature m_pFeature;
       private GeoPlane m_pPlane;
       private double m_dMeasuredDeviation;
       private GeoPointCollection m_pSolvedPoints;
       private GeoPointCollection m_pLeadingPoints;
       private GeoPointCollection m_pTrailingPoints;

       /// <summary>
       /// Keeps the given references as passed, with no copy or null check; any argument may be
       /// null.
       /// </summary>
       public GdtRoughnessResult(GdtFeature feat, 
                                 GeoPlane plane, 
                                 double dev, 
                                 GeoPointCollection solvedPoints,
                                 GeoPointCollection leadingPoints,
                                 GeoPointCollection trailingPoints)
       {
          m_pFeature = feat;
          m_pPlane = plane;
          m_dMeasuredDeviation = dev;
          m_pSolvedPoints = solvedPoints;
          m_pLeadingPoints = leadingPoints;
          m_pTrailingPoints = trailingPoints;
       }

       #region "Public Properties"

        /// <summary>
        /// The feature used to compute the roughness result.
        /// </summary>
       [Description("The feature used to compute the roughness result.")]
        public GdtFeature Feature
        {
           get
           {
              return m_pFeature;
           }
        }

        /// <summary>
        /// The resultant plane where the measured deviation was obtained for the roughness tolerance.
        /// </summary>
        [Description("The resultant plane where the measured deviation was obtained for the roughness tolerance.")]
        public GeoPlane ResultPlane
        {
            get
            {
                return m_pPlane;
            }
        }

        /// <summary>
        /// The measured roughness deviation for this feature.
        /// </summary>
        [Description("The measured roughness deviation for this feature.")]
        public double MeasuredDeviation
        {
            get
            {
                return m_dMeasuredDeviation;
            }
        }

        /// <summary>
        /// The points solved for this roughness result.
        /// </summary>
        [Description("The points solved for this roughness result.")]
        public GeoPointCollection SolvedPoints
        {
            get
            {
                return m_pSolvedPoints;
            }
        }

        /// <summary>
        /// The points solved for this roughness result.
        /// </summary>
        [Description("The points solved for this roughness result.")]
        public GeoPointCollection LeadingPoints
        {
            get
            {
                return m_pLeadingPoints;
            }
        }
        
        /// <summary>
        /// The points solved for this roughness result.
        /// </summary>
        [Description("The points solved for this roughness result.")]
        public GeoPointCollection TrailingPoints
        {
            get
            {
                return m_pTrailingPoints;
            }
        }
        
        #endregion

        #region "Private Methods"

        private void InternalDispose()
        {
            InternalReleaseReferences();
        }

        /// <summary>
        /// Clears the feature, plane and solved-point references; the deviation and the leading and
        /// trailing collections are left as they are.
        /// </summary>
        private void InternalReleaseReferences()
        {
            m_pFeature = null;
            m_pPlane = null;
            m_pSolvedPoints = null;
        }

        #endregion
        #region "IDispose Interface"
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                InternalDispose();
            }else
            {
                InternalReleaseReferences();
            }
        }

        /// <summary>
        /// After this call the reference-type getters may return null.
        /// </summary>
        public void Dispose()
        {
            // Take yourself off of the finalization queue
            // to prevent finalization code for this object
            // from executing a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
