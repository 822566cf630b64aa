/*
 * Keeps GdtWidthResult objects in the untyped list of CollectionBase, with typed access by index,
 * adding, searching and a membership test. Disposing leaves the list and its items as they are.
 */
namespace MidaVex.GdtAnalysis
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    [CLSCompliant(true), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Description("A collection of width tolerance result objects."), Guid("87F17B13-C7CA-41C8-8832-FC163F559656")]
    public class GdtWidthResultCollection : CollectionBase, IDisposable
    {
        public GdtWidthResultCollection()
        {
        }

        [Description("Retrieves a specific width result from the collection by index.")]
        public GdtWidthResult this[int index]
        {
            get
            {
                // The cast and the index check come from the list, so an index outside 0 to
                // Count-1 throws ArgumentOutOfRangeException.
                return (GdtWidthResult) base.InnerList[index];
            }
        }

        [Description("Will add a width result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the width object.")]
        public int Add(GdtWidthResult obj)
        {
            // Adds through InnerList, bypassing the CollectionBase OnValidate and OnInsert hooks,
            // so null and duplicate items go in. Returns the item's new index.
            return base.InnerList.Add(obj);
        }

        [Description("Returns the index of a given width result object.")]
        public int IndexOf(GdtWidthResult value)
        {
            // GdtWidthResult does not override Equals, so matching is by reference; returns -1
            // when absent.
            return base.InnerList.IndexOf(value);
        }

        [Description("Returns true if the given width result object is in the collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Contains(GdtWidthResult value)
        {
            return base.InnerList.Contains(value);
        }

        private void OnDispose()
        {
            this.OnFinalize();
        }

        /// <summary>
        /// Nothing is released here, so Dispose leaves the items in place and does not dispose
        /// them.
        /// </summary>
        private void OnFinalize()
        {
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.OnDispose();
            }
            else
            {
                this.OnFinalize();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
