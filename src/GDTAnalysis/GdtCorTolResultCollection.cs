using System;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A collection of coordinate tolerance result objects.
    /// </summary>
    [System.Runtime.InteropServices.Guid("D3913032-365E-4671-96FF-CE645272CC61")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.CLSCompliant(true)]
    [System.ComponentModel.Description("A collection of coordinate tolerance result objects.")]
    public class GdtCorTolResultCollection : System.Collections.CollectionBase, IDisposable
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public GdtCorTolResultCollection() { }

        /// <summary>
        /// Retrieves a specific cortol result from the collection by index.
        /// </summary>
        [System.ComponentModel.Description("Retrieves a specific cortol result from the collection by index.")]
        public GdtCorTolResult this[int index]
        {
            // The cast throws if the stored item is not a GdtCorTolResult, and an index out of
            // range throws as well.
            get { return (GdtCorTolResult)InnerList[index]; }
        }

        /// <summary>
        /// Will add a cortol result to the collection.  It is not expected 
        /// that this method will be used, nor will the data be added to the 
        /// internal structures for the cortol object.
        /// </summary>
        [System.ComponentModel.Description("Will add a cortol result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the cortol object.")]
        public int Add(GdtCorTolResult obj)
        {
            // Stores the object in the managed list only; the count and results held by the cortol
            // object itself are not changed.
            return InnerList.Add(obj);
        }

        /// <summary>
        /// Returns the index of a given cortol result object.
        /// </summary>
        [System.ComponentModel.Description("Returns the index of a given cortol result object.")]
        public int IndexOf(GdtCorTolResult value)
        {
            // Returns -1 when the object is not present, comparing with Equals.
            return InnerList.IndexOf(value);
        }

        /// <summary>
        /// Returns true if the given cortol result object is in the collection.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        [System.ComponentModel.Description("Returns true if the given cortol result object is in the collection.")]
        public bool Contains(GdtCorTolResult value)
        {
            return InnerList.Contains(value);
        }

        private void DisposeManagedResources()
        {
            ReleaseUnmanagedResources();
        }

        /// <summary>
        /// Empty body; both dispose paths end here and release nothing.
        /// </summary>
        private void ReleaseUnmanagedResources() { }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                DisposeManagedResources();
            else
            {
                ReleaseUnmanagedResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Stops a derived finalizer from running Dispose a second time.
            System.GC.SuppressFinalize(this);
        }
    }
}
