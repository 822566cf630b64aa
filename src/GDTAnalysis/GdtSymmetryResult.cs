using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using MidaVex.Geometry;


namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A collection of symmetry tolerance result objects.
    /// </summary>
    [ComVisible(true), Guid("1A321BF1-302D-43B2-A162-F17971800759"), Description("A collection of symmetry tolerance result objects."), ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true)]
    public class GdtSymmetryResultCollection : System.Collections.CollectionBase, IDisposable
    {
        ///<summary>
        /// Constructor for an empty collection of GdtSymmetryResult objects
        ///</summary>
        public GdtSymmetryResultCollection() : base()
        {
        }

        /// <summary>
        /// Retrieves a specific symmetry result from the collection by index.
        /// </summary>
        [Description("Retrieves a specific symmetry result from the collection by index.")]
        public new GdtSymmetryResult this[Int32 index]
        {
            get
            {
                // InnerList is untyped, so this cast throws InvalidCastException for any element
                // that is not a GdtSymmetryResult. An index outside 0..Count-1 throws
                // ArgumentOutOfRangeException.
                return (GdtSymmetryResult)InnerList[index];
            }
        }

        /// <summary>
        /// Will add a symmetry result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the symmetry object.
        /// </summary>
        /// <param name="obj">The symmetry result to add</param>
        [Description("Will add a symmetry result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the symmetry object.")]
        public Int32 Add(GdtSymmetryResult obj)
        {
            // Going straight to InnerList skips the CollectionBase OnValidate/OnInsert hooks. Null
            // and duplicate entries are accepted, and the return value is the new zero-based
            // index.
            Int32 ret = InnerList.Add(obj);
            return ret;
        }

        /// <summary>
        /// Returns the index of a given symmetry result object.
        /// </summary>
        /// <param name="value">The symmetry result to search for</param>
        [Description("Returns the index of a given symmetry result object.")]
        public Int32 IndexOf(GdtSymmetryResult value)
        {
            // Matching uses Equals, which for this class is reference identity. Returns the first
            // match, or -1 when the object is absent or the collection is empty.
            Int32 ret = InnerList.IndexOf(value);
            return ret;
        }

        /// <summary>
        /// Returns true if the given symmetry result object is in the collection.
        /// </summary>
        /// <param name="value">The symmetry result to search for</param>
        [Description("Returns true if the given symmetry result object is in the collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public Boolean Contains(GdtSymmetryResult value)
        {
            // Reference-identity search like IndexOf, so an equal-valued but separate result
            // object is not found.
            Boolean ret = InnerList.Contains(value);
            return ret;
        }



		#region IDisposable interface

        private void DisposeObjects() // you must implement your own Dispose method but do not make this function public
        {
            DisposeManagedObjects(); //Dispose any managed objects
        }


        private void DisposeManagedObjects()
        {
        }


		/// <summary>
		/// Implement IDisposable.
		/// </summary>
		protected virtual void Dispose( Boolean disposing )
		{
			// Both branches do the same work because disposal only touches fields of this object.
			// It is therefore the same whether called from Dispose or a finalizer path.
			if(disposing)
			{
					DisposeObjects();
			}
			else
			{
				//force release the backing store
				DisposeObjects();
			}
		}

		/// <summary>
		/// IDisposable.Dispose interface implementation.
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
			// Called after the work is done so the object is not finalized again once explicitly
			// disposed.
			GC.SuppressFinalize( this );
		}

		#endregion
    }








    /// <summary>
    /// A symmetry tolerance result object.
    /// </summary>
    [ComVisible(true), Guid("153F1161-BB72-475B-9806-44B03F1C57F2"), Description("A symmetry tolerance result object."), ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true)]
    public class GdtSymmetryResult : IDisposable
    {
        private GdtFeature m_pFeature;
        private Double m_dMeasuredDeviation;
        private Double m_dDistOutOfTol;
        private Double m_dTolZoneSize;
        private GeoPointCollection m_pSolvedPoints;

        ///<summary>
        /// Constructor for a symmetry tolerance result
        ///</summary>
        public GdtSymmetryResult(GdtFeature feat, Double measureddeviation, Double distoutoftol, Double tolzonesize, GeoPointCollection solvedPoints)
        {
            // References are stored as given, not copied, so later changes to solvedPoints or feat
            // by the caller show through these getters.
            m_pFeature = feat;
            m_dMeasuredDeviation = measureddeviation;
            m_dDistOutOfTol = distoutoftol;
            m_dTolZoneSize = tolzonesize;
            m_pSolvedPoints = solvedPoints;
        }

        /// <summary>
        /// The feature used to compute the symmetry result.
        /// </summary>
        [Description("The feature used to compute the symmetry result.")]
        public GdtFeature Feature
        {
            get
            {
                return m_pFeature;
            }
        }

        /// <summary>
        /// The measured symmetry deviation for this feature.
        /// </summary>
        [Description("The measured symmetry deviation for this feature.")]
        public Double MeasuredDeviation
        {
            get
            {
                return m_dMeasuredDeviation;
            }
        }

        /// <summary>
        /// The distance out of tolerance for this feature.
        /// </summary>
        [Description("The distance out of tolerance for this feature.")]
        public Double DistOutOfTol
        {
            get
            {
                return m_dDistOutOfTol;
            }
        }

        /// <summary>
        /// The tolerance zone size for this feature.
        /// </summary>
        [Description("The tolerance zone size for this feature.")]
        public Double TolZoneSize
        {
            get
            {
                return m_dTolZoneSize;
            }
        }

        /// <summary>
        /// The points solved for this symmetry result.  The points were used in computing this result
        /// </summary>
        [Description("The points solved for this symmetry result.  The points were used in computing this result")]
        public GeoPointCollection SolvedPoints
        {
            get
            {
                return m_pSolvedPoints;
            }
        }


		#region IDisposable interface

        private void DisposeObjects() // you must implement your own Dispose method but do not make this function public
        {
            DisposeManagedObjects(); //Dispose any managed objects
        }


        private void DisposeManagedObjects()
        {
            // Only the reference is dropped, never disposed, since the feature belongs to the
            // caller. After Dispose, Feature returns null while SolvedPoints is still returned.
            m_pFeature = null; //we do not own this one
        }


		/// <summary>
		/// Implement IDisposable.
		/// </summary>
		protected virtual void Dispose( Boolean disposing )
		{
			if(disposing)
			{
					DisposeObjects();
			}
			else
			{
				//force release the backing store
				DisposeObjects();
			}
		}

		/// <summary>
		/// IDisposable.Dispose interface implementation.
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		#endregion
    }
}
