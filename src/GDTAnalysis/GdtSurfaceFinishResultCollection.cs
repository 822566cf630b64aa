using System;
using System.Collections;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A collection of surfacefinish tolerance result objects.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("E8A12A51-ED13-49F0-8703-584FD60923C5")]
    [System.ComponentModel.Description("A collection of surfacefinish tolerance result objects.")]
    [CLSCompliant(true)]
    public class GdtSurfaceFinishResultCollection : CollectionBase, IDisposable
    {
        /// <summary>
        /// A GDT SurfaceFinish result collection constructor.
        /// </summary>
        [System.ComponentModel.Description("A GDT SurfaceFinish result collection constructor.")]
        public GdtSurfaceFinishResultCollection()
        {
        }

        /// <summary>
        /// Retrieves a specific surfacefinish result from the collection by index.
        /// </summary>
        [System.ComponentModel.Description("Retrieves a specific surfacefinish result from the collection by index.")]
        public GdtSurfaceFinishResult this[int index]
        {
            get
            {
                // Throws ArgumentOutOfRangeException for an index outside 0 to Count - 1.
                return (GdtSurfaceFinishResult)InnerList[index];
            }
        }
        /// <summary>
        /// Will add a surfacefinish result to the collection.  It is not expected
        /// that this method will be used, nor will the data be added to the internal
        /// structures for the surfacefinish object.
        /// </summary>
        /// <param name="obj">The surfacefinish result object to add.</param>
        /// <returns>The index of the added result.</returns>
        [System.ComponentModel.Description("Will add a surfacefinish result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the surfacefinish object.")]
        public int Add(GdtSurfaceFinishResult obj)
        {
            // Writes to InnerList directly, so the CollectionBase OnValidate and OnInsert hooks
            // are not called. Null and repeated entries are accepted; the same result added twice
            // appears twice.
            return InnerList.Add(obj);
        }
        /// <summary>
        /// Returns the index of a given surfacefinish result object.
        /// </summary>
        /// <param name="value">The surfacefinish result to search on.</param>
        /// <returns>The index of the surfacefinish result.</returns>
        [System.ComponentModel.Description("Returns the index of a given surfacefinish result object.")]
        public int IndexOf(GdtSurfaceFinishResult value)
        {
            // Returns -1 when absent. GdtSurfaceFinishResult does not override Equals, so matching
            // is by reference.
            return InnerList.IndexOf(value);
        }

        /// <summary>
        /// Returns true if the given surfacefinish result object is in the collection.
        /// </summary>
        /// <param name="value">The surfacefinish result to search on.</param>
        /// <returns>True if the collection contains the surfacefinish result.</returns>
        [System.ComponentModel.Description("Returns true if the given surfacefinish result object is in the collection.")]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        public bool Contains(GdtSurfaceFinishResult value)
        {
            // Also matches by reference, so an equal-valued but distinct result is not found.
            return (InnerList.Contains(value)); 
        }

        /// <summary>
        /// Helper method to dispose all unmanaged resources.
        /// </summary>
        private void Destroy()
        {
            {
                ReleaseNative();
            }
        }
        /// <summary>
        /// Disposes all unmanaged resources.
        /// </summary>
        private void ReleaseNative()
        {
        }
        /// <summary>
        /// Releases the unmanaged resources.
        /// </summary>
        /// <param name="disposing">True if both managed and unmanaged members can be safely referenced.</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            unsafe
            {
                // Neither path disposes or removes the stored results, and ReleaseNative here does
                // nothing.
                if (disposing)
                {
                    Destroy();
                }
                else
                {
                    ReleaseNative();
                }
            }
        }


        /// <summary>
        /// Releases all resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // There is no finalizer in this class. The call only matters for a derived class that
            // declares one.
            GC.SuppressFinalize(this);
        }
    }
}
