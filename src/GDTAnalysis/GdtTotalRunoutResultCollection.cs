using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Collections;



namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A collection of total runout tolerance result objects.
    /// </summary>
    [ComVisible(true), Guid("53FE0CCE-F926-48C6-992D-0F9D8660EB70"), Description("A collection of total runout tolerance result objects."), ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true)]
    public class GdtTotalRunoutResultCollection : System.Collections.CollectionBase, IDisposable
    {


        ///<summary>
        /// Constructor for an empty collection of GdtTotalRunoutResult objects
        ///</summary>
        public GdtTotalRunoutResultCollection() : base()
        {
        }

        /// <summary>
        /// Retrieves a specific total runout result from the collection by index.
        /// </summary>
        [Description("Retrieves a specific total runout result from the collection by index.")]
        public new GdtTotalRunoutResult this[Int32 index]
        {
            get
            {
                // The cast throws InvalidCastException for a non-GdtTotalRunoutResult element. An
                // index outside 0..Count-1 throws ArgumentOutOfRangeException.
                return (GdtTotalRunoutResult)InnerList[index];
            }
        }

        /// <summary>
        /// Will add a total runout result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the total runout object.
        /// </summary>
        /// <param name="obj">The total runout result to add</param>
        [Description("Will add a total runout result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the total runout object.")]
        public Int32 Add(GdtTotalRunoutResult obj)
        {
            // Adds through InnerList, bypassing the CollectionBase validation hooks. Null and the
            // same object twice are both accepted. Returns the zero-based position.
            Int32 ret = InnerList.Add(obj);
            return ret;
        }

        /// <summary>
        /// Returns the index of a given total runout result object.
        /// </summary>
        /// <param name="value">The total runout result to search for</param>
        [Description("Returns the index of a given total runout result object.")]
        public Int32 IndexOf(GdtTotalRunoutResult value)
        {
            // Matching is by Equals, which here is reference identity. Gives the first position,
            // or -1 when absent or empty.
            Int32 ret = InnerList.IndexOf(value);
            return ret;
        }

        /// <summary>
        /// Returns true if the given total runout result object is in the collection.
        /// </summary>
        /// <param name="value">The total runout result to search for</param>
        [Description("Returns true if the given total runout result object is in the collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public Boolean Contains(GdtTotalRunoutResult value)
        {
            // Like IndexOf, only the very same object instance is found, not an equal-valued copy.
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
			// Both branches do identical work because only this object's own state is touched.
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
			// Finalization is suppressed only after cleanup has run, so an exception in cleanup
			// leaves finalization in place.
			GC.SuppressFinalize( this );
		}

		#endregion
    }








    /// <summary>
    /// A total runout tolerance result object.
    /// </summary>
    [ComVisible(true), Guid("0A9313B5-1343-4E5E-B9CB-4B52439B1649"), Description("A total runout tolerance result object."), ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true)]
    public class GdtTotalRunoutResult : IDisposable
    {
        private GdtFeature m_pFeature;
        private Double m_dMeasuredDeviation;
        private MidaVex.Geometry.GeoPointCollection m_pSolvedPoints;




        ///<summary>
        /// Constructor for a total runout tolerance result
        ///</summary>
        public GdtTotalRunoutResult(GdtFeature feat, Double measureddeviation, MidaVex.Geometry.GeoPointCollection solvedPoints)
        {
            // The feature and point collection are kept by reference, so caller changes later show
            // through Feature and SolvedPoints.
            m_pFeature = feat;
            m_dMeasuredDeviation = measureddeviation;
            m_pSolvedPoints = solvedPoints;
        }

        /// <summary>
        /// The feature used to compute the total runout result.
        /// </summary>
        [Description("The feature used to compute the total runout result.")]
        public GdtFeature Feature
        {
            get
            {
                return m_pFeature;
            }
        }

        /// <summary>
        /// The measured total runout deviation for this feature.
        /// </summary>
        [Description("The measured total runout deviation for this feature.")]
        public Double MeasuredDeviation
        {
            get
            {
                return m_dMeasuredDeviation;
            }
        }

        /// <summary>
        /// The points solved for this total runout result.  The points are the used in computing this result
        /// </summary>
        [Description("The points solved for this total runout result.  The points are the used in computing this result")]
        public MidaVex.Geometry.GeoPointCollection SolvedPoints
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
            // The feature is only dereferenced, not disposed, because the caller owns it. The
            // point collection is kept, so SolvedPoints still works after Dispose.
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
