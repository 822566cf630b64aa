using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Collections;
using System.ComponentModel;
using System.Security.Permissions;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{                 
    #region GdtOrientationResultCollection

    ///  <summary>
    ///  A collection of orientation tolerance result objects.
    ///  </summary>
    [ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
    [ComVisibleAttribute(true)]
    [GuidAttribute("C60BB6B3-B2A1-4637-8DAD-D4957F198C32")]
    [Description("A collection of orientation tolerance result objects.")]
    [CLSCompliant(true)]
    public class GdtOrientationResultCollection : System.Collections.CollectionBase, IDisposable
    {                   
        #region Constructor / Destructor

        public GdtOrientationResultCollection()
        {
        }

        #endregion

        #region Properties

        ///  <summary>
        ///  Retrieves a specific orientation result from the collection by index.
        ///  </summary>
        [Description("Retrieves a specific orientation result from the collection by index.")]
        public GdtOrientationResult this[int index]
        {
            get
            {
                // An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from the
                // underlying list.
                return ((GdtOrientationResult) (List[index]));
            }
        }

        #endregion

        #region Methods
        ///  <summary>
        ///  Will add a orientation result to the collection.  It is not expected that this 
        ///  method will be used, nor will the data be added to the internal structures for
        ///  the orientation object.
        ///  </summary>
        [Description("Will add a orientation result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the orientation object.")]
        public int Add(GdtOrientationResult obj)
        {
            // Returns the zero-based index of the new entry. A null argument throws
            // ArgumentNullException from CollectionBase's default validation. The same object may
            // be added more than once.
            return (List.Add(obj));
        }

        ///  <summary>
        ///  Returns the index of a given orientation result object.
        ///  </summary>
        [Description("Returns the index of a given orientation result object.")]
        public int IndexOf(GdtOrientationResult value)
        {
            // Matching uses Equals, which for this type is reference identity. Returns -1 when the
            // object is not present.
            return (List.IndexOf(value));
        }

        ///  <summary>
        ///  Returns true if the given orientation result object is in the collection.
        ///  </summary>
        [Description("Returns true if the given orientation result object is in the collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Contains(GdtOrientationResult value)
        {
            return List.Contains(value);
        }

        private void DisposeManagedResources()
        {                                                                                       
            DisposeNativeResources();
        }

        private void DisposeNativeResources()
        {                                           
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // When disposing is true the managed cleanup also runs the native cleanup, so native
            // cleanup happens on both paths.
            if (disposing)
            {
                DisposeManagedResources();
            }
            else
            {
                DisposeNativeResources();
            }
        }

        /// <summary>
        /// This does not dispose the contained results or clear the list. Each result keeps its own
        /// data until it is disposed on its own.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Tells the runtime that finalization is not needed for this instance once it has been
            // disposed explicitly.
            GC.SuppressFinalize(this);
        }    
        #endregion    
    }     

    #endregion    
    
    #region GDT Orientation Result
    ///  <summary>
    ///  An orienation tolerance result object.
    ///  </summary>
    [ComVisibleAttribute(true)]
    [ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
    [GuidAttribute("42F30B68-EBF2-4513-B756-E30EDC4B6C04")]
    [Description("An orienation tolerance result object.")]
    [CLSCompliant(true)]
    public class GdtOrientationResult : IDisposable
    {
        #region Private Members
        GdtFeature m_pFeature;

        double m_dMeasuredDeviation;
        double m_dDistOutOfTol;
        double m_dTolZoneSize;
        GeoVector m_pErrorVector;

        GeoPointCollection m_pSolvedPoints;
        #endregion

        #region Constructor / Destructor
        /// <summary>
        /// No argument is checked. The values are kept as passed and are only read back through the
        /// read-only properties.
        /// </summary>
        public GdtOrientationResult(GdtFeature feat, double measureddeviation, double distoutoftol,
                                    double tolzonesize, GeoVector errorVector, GeoPointCollection solvedPoints)
        {
            m_pFeature = feat;
            m_dMeasuredDeviation = measureddeviation;
            m_dDistOutOfTol = distoutoftol;
            m_dTolZoneSize = tolzonesize;
            m_pErrorVector = errorVector;

            m_pSolvedPoints = solvedPoints;
        }
        #endregion

        #region Properties
        ///  <summary>
        ///  The feature used to compute the orientation result.
        ///  </summary>
        [Description("The feature used to compute the orientation result.")]
        public GdtFeature Feature
        {
            get { return m_pFeature; }
        }

        ///  <summary>
        ///  The measured orientation deviation for this feature.
        ///  </summary>
        [Description("The measured orientation deviation for this feature.")]
        public double MeasuredDeviation
        {
            get { return m_dMeasuredDeviation; }
        }

        ///  <summary>
        ///  The distance out of tolerance for this feature.
        ///  </summary>
        [Description("The distance out of tolerance for this feature.")]
        public double DistOutOfTol
        {
            get { return m_dDistOutOfTol; }
        }

        ///  <summary>
        ///  The tolerance zone size for this feature.
        ///  </summary>
        [Description("The tolerance zone size for this feature.")]
        public double TolZoneSize
        {
            get { return m_dTolZoneSize; }
        }

        ///  <summary>
        ///  A vector representing the direction and magnitude of the error.
        ///  </summary>
        [Description("A vector representing the direction and magnitude of the error.")]
        public GeoVector ErrorVector
        {
            get { return m_pErrorVector; }
        }

        ///  <summary>
        ///  The points solved for this orientation result.  The points are the end points of axis, center
        ///  of sphere, corner points for plane.  
        ///  </summary>
        [Description("The points solved for this orientation result.  The points are the end points of axis, center of sphere, corner points for plane.")]
        public GeoPointCollection SolvedPoints
        {
            // This value is not cleared on Dispose, so it stays readable after the result has been
            // disposed.
            get { return m_pSolvedPoints; }
        }
        #endregion

        #region Methods
        void DisposeManagedResources()
        {                                     
           DisposeNativeResources();
        }
        
        void DisposeNativeResources()
        {          
           // Only the references are dropped. The feature and vector objects themselves are not
           // disposed, and after this the Feature and ErrorVector getters return null. Calling it
           // again just assigns null again, so repeated disposal has no further effect.
           m_pFeature = null;
           m_pErrorVector = null;
        }
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // When disposing is true the managed cleanup also runs the native cleanup, so both
            // paths end by clearing the feature and error vector.
            if (disposing) 
            {
                DisposeManagedResources();
            } 
            else
            {
                DisposeNativeResources();
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }    
    #endregion
}
