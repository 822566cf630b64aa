using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A collection of thickness tolerance result objects.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("019E42C8-89CB-4981-B3E3-AB8281E9A2ED")]
    [ComVisible(true)]
    [Description("A collection of thickness tolerance result objects.")]
    [CLSCompliant(true)]
    public class GdtThicknessResultCollection : System.Collections.CollectionBase, IDisposable
    {
        /// <summary>
        /// A GDT Thickness result collection constructor.
        /// </summary>
        [Description("A GDT Thickness result collection constructor.")]
        public GdtThicknessResultCollection()
            : base()
        {
        }

        /// <summary>
        /// Retrieves a specific thickness result from the collection by index.
        /// </summary>
        [Description("Retrieves a specific thickness result from the collection by index.")]
        public GdtThicknessResult this[int index]
        {
            get
            {
                // Throws if index is out of range, or if an item of another type was stored
                // through the base IList.
                return (GdtThicknessResult)InnerList[index];
            }
        }

        /// <summary>
        /// Will add a thickness result to the collection.  It is not expected that 
        /// this method will be used, nor will the data be added to the internal 
        /// structures for the thickness object.
        /// </summary>
        [Description("Will add a thickness result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the thickness object.")]
        public int Add(GdtThicknessResult obj)
        {
        	// Only updates this managed list; the thickness tolerance it came from is not changed.
        	return InnerList.Add(obj);
        }

        /// <summary>
        /// Returns the index of a given thickness result object.
        /// </summary>
        [Description("Returns the index of a given thickness result object.")]
        public int IndexOf(GdtThicknessResult value)
        {
        	// Returns -1 when the object is absent, compared by reference unless Equals is
        	// overridden.
        	return InnerList.IndexOf(value);
        }

        /// <summary>
        /// Returns true if the given thickness result object is in the collection.
        /// </summary>
        [Description("Returns true if the given thickness result object is in the collection.")]
        public bool Contains(GdtThicknessResult value)
        {
        	return InnerList.Contains(value);
        }
        
        #region Member Variables

        private void Dispose_True()
        {
            Dispose_False();
        }

        /// <summary>
        /// Holds no unmanaged state, so there is nothing to release.
        /// </summary>
        private void Dispose_False()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(
            [MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // Both paths do nothing, and the items are not disposed.
            if (bDisposing)
                Dispose_True();
            else
                Dispose_False();
        }
        
        /// <summary>
        /// Releases all resources
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Only SuppressFinalize follows; the class declares no finalizer.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
