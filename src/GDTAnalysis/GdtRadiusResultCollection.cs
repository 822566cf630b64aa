/*
 * Keeps GdtRadiusResult objects in the untyped list of CollectionBase, with typed access by index,
 * adding, searching and a membership test. GdtRadius.GetResults builds a new one on each call.
 * Disposing leaves the list and its items as they are.
 */
namespace MidaVex.GdtAnalysis
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    [Guid("7296A479-1EA9-419A-8DF8-8AAB4699EAE8"), CLSCompliant(true), Description("A collection of radius tolerance result objects."), ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true)]
    public class GdtRadiusResultCollection : CollectionBase, IDisposable
    {
        public GdtRadiusResultCollection()
        {
        }

        [Description("Retrieves a specific diameter result from the collection by index.")]
        public GdtRadiusResult this[int index]
        {
            get
            {
                // Casts the stored item back; an index outside 0 to Count-1 throws
                // ArgumentOutOfRangeException.
                return (GdtRadiusResult) base.InnerList[index];
            }
        }

        [Description("Will add a radius result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the diameter object.")]
        public int Add(GdtRadiusResult obj)
        {
            // Writes to InnerList directly, so the CollectionBase hooks such as OnValidate and
            // OnInsert are not called, and null and duplicates are accepted. Returns the new
            // item's index.
            return base.InnerList.Add(obj);
        }

        [Description("Returns the index of a given diameter result object.")]
        public int IndexOf(GdtRadiusResult value)
        {
            // Matching uses Equals, which GdtRadiusResult does not override, so only the same
            // instance is found; returns -1 when absent.
            return base.InnerList.IndexOf(value);
        }

        [Description("Returns true if the given diameter result object is in the collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Contains(GdtRadiusResult value)
        {
            // Uses the same reference comparison as IndexOf.
            return base.InnerList.Contains(value);
        }

        private void OnDispose()
        {
            this.OnFinalize();
        }

        /// <summary>
        /// Empty, so Dispose neither clears the list nor disposes the results it holds.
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
