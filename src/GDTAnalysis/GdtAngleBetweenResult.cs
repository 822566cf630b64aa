using System;
using System.Linq;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A collection of GdtAngleBetweenResult objects.
    /// </summary>
    [
    ComVisible(true),
    CLSCompliant(true),
    ClassInterface(ClassInterfaceType.AutoDual),
    Guid("E8A39E0E-48AD-44B7-8DCC-D72ADA9C3CD3"),
    Description("A collection of GdtAngleBetweenResult objects.")
    ]
    public class GdtAngleBetweenResultCollection : CollectionBase, IDisposable
    {
        /// <summary>
        /// Constructor..
        /// </summary>
        public GdtAngleBetweenResultCollection()
            : base()
        {
        }

        /// <summary>
        /// InnerList throws ArgumentOutOfRangeException for an index outside 0 to Count minus 1.
        /// </summary>
        [
        Description("Retrieves a specific anglebetween result from the collection by index.")
        ]
        public GdtAngleBetweenResult this[int index]
        {
            get
            {
                return ((GdtAngleBetweenResult)(InnerList[index]));
            }
        }


        [
        Description("Will add a anglebetween result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the anglebetween object.")
        ]
        public int Add(GdtAngleBetweenResult obj)
        {
            // This adds to the managed list only. Per the description, the data is not added to
            // the anglebetween object's internal structures.
            return InnerList.Add(obj);
        }

        [
        Description("Returns the index of a given anglebetween result object.")
        ]
        public int IndexOf(GdtAngleBetweenResult value)
        {
            // Lookups use the default equality of ArrayList, which is reference equality unless
            // GdtAngleBetweenResult overrides Equals.
            return InnerList.IndexOf(value);
        }

        [
        Description("Returns true if the given anglebetween result object is in the collection.")
        ]
        [return: MarshalAs(UnmanagedType.VariantBool)] 
        public bool Contains(GdtAngleBetweenResult value)
        {
            return InnerList.Contains(value);
        }

        /// <summary>
        /// The results of an evaluation of an angle dimension: each holds the nominal angle, the
        /// measured angle and the angle out of tolerance.
        /// </summary>
        internal static GdtAngleBetweenResultCollection Of(System.Collections.Generic.IEnumerable<global::GDTAnalysis.ToleranceResult> results)
        {
            GdtAngleBetweenResultCollection collection = new GdtAngleBetweenResultCollection();
            foreach (global::GDTAnalysis.ToleranceResult r in results)
                collection.Add(new GdtAngleBetweenResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0),
                    global::GDTAnalysis.ResultValues.Value(r, 1), global::GDTAnalysis.ResultValues.Value(r, 2)));
            return collection;
        }

        #region //IDisposable Support

        //The bulk of the clean-up code is implemented in Dispose(bool disposing)
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose(bool disposing)
        {
            // Both paths end in the same empty cleanup, so disposing the collection never disposes
            // the results it holds.
            if (disposing)
            {
                // free managed resources when explicitly called
                Dispose1();
            }
            else
            {
                // When called by runtime from Finalize, don't release
                // other objects, because they may have already been deleted.
                Dispose1Attempt3();
            }
        }

        public void Dispose()
        {
            // SuppressFinalize is called after cleanup so the finalizer path does not run again
            // for an object already disposed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// If you need to clean up anything other than managed objects in the Dispose(False call), do it here.
        /// </summary>
        private void Dispose1Attempt3()
        {
        }

        private void Dispose1()
        {
            Dispose1Attempt3();
        }
        #endregion //IDisposable Support
    }

    /// <summary>
    /// An angle between result object
    /// </summary>
    [
    ComVisible(true),
    CLSCompliant(true),
    ClassInterface(ClassInterfaceType.AutoDual),
    Guid("B9308180-01BD-499C-AF23-5AEB9F41EBF0"),
    Description("An angle between result object.")
    ]
    public class GdtAngleBetweenResult : IDisposable
    {
        private GdtFeature m_pFeature;
        private double m_dNominal;
        private double m_dMeasuredResult;
        private double m_dAngleOutOfTol;

        /// <summary>
        /// All values are fixed at construction and exposed only through getters. The feature is
        /// held by reference and not copied.
        /// </summary>
        public GdtAngleBetweenResult(GdtFeature feat, double nominal, double measuredResult, double angleOutOfTol)
        {
            m_pFeature = feat;
            m_dNominal = nominal;
            m_dMeasuredResult = measuredResult;
            m_dAngleOutOfTol = angleOutOfTol;
        }

        [
        Description("The feature used to compute the anglebetween result.")
        ]
        public GdtFeature Feature
        {
            get
            {
                // This returns null once the result has been disposed.
                return m_pFeature;
            }
        }

        [
        Description("The nominal value for this feature.")
        ]
        public double Nominal
        {
            get
            {
                return m_dNominal;
            }
        }

        [
        Description("The measured anglebetween result for this feature.")
        ]
        public double MeasuredResult
        {
            get
            {
                return m_dMeasuredResult;
            }
        }

        [
        Description("The measured angle out of tolerance for this feature.")
        ]
        public double AngleOutOfTol
        {
            get
            {
                return m_dAngleOutOfTol;
            }
        }

        #region //IDisposable Support

        //The bulk of the clean-up code is implemented in Dispose(bool disposing)
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // free managed resources when explicitly called
                Dispose1();
            }
            else
            {
                // When called by runtime from Finalize, don't release
                // other objects, because they may have already been deleted.
                Dispose1Attempt3();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// If you need to clean up anything other than managed objects in the Dispose(False call), do it here.
        /// </summary>
        private void Dispose1Attempt3()
        {
            // Only the reference to the feature is dropped here. The feature itself is not
            // disposed, because this result does not own it.
            m_pFeature = null;
        }

        private void Dispose1()
        {
            Dispose1Attempt3();
        }
        #endregion //IDisposable Support
    }
}
