/*
 * Wraps the ArrayList behind CollectionBase so COM and .NET callers can read circularity results
 * by index and search them with typed methods. Count, Clear and enumeration come from
 * CollectionBase. Disposal clears nothing: the list and its results are left as they were.
 */
namespace MidaVex.GdtAnalysis
{
    using System;
    using System.Collections;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.ComponentModel;

    [Guid("5D3115FB-171D-4D6E-8826-FCDD0E1D9261")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Description("A collection of circularity result objects.")]
    [CLSCompliant(true)]
    public class GdtCircularityResultCollection : CollectionBase, IDisposable
    {
        [Description("Retrieves a specific circularity result from the collection by index.")]
        public GdtCircularityResult this[int index]
        {
            get
            {
                // The stored item is cast on the way out; anything put in through the untyped
                // IList interface of CollectionBase can make this throw InvalidCastException, and
                // a bad index throws ArgumentOutOfRangeException.
                return (GdtCircularityResult)this.InnerList[index];
            }
        }

        [Description("Will add a circularity result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the circularity object.")]
        public int Add(GdtCircularityResult obj)
        {
            // Returns the position the item took; null and duplicates are accepted.
            return this.InnerList.Add(obj);
        }

        [Description("Returns the index of a given circularity result object.")]
        public int IndexOf(GdtCircularityResult value)
        {
            // Comparison uses Equals, which GdtCircularityResult does not override, so only the
            // same instance matches; the result is -1 when absent.
            return this.InnerList.IndexOf(value);
        }

        [Description("Returns true if the given circularity result object is in the collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Contains(GdtCircularityResult value)
        {
            return this.InnerList.Contains(value);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {

            if (disposing)
            {
                this.DisposeManaged();
            }
            else
            {
                this.ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        private void DisposeManaged()
        {
            this.ReleaseResources();
        }

        /// <summary>
        /// Empty, so neither Dispose path disposes or removes the contained results.
        /// </summary>
        private void ReleaseResources()
        { }

    }
}
