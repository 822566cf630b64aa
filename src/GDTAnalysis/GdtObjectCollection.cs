using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    // ----------------------------------------------------
    // CLASS: GdtObjectCollection
    // ----------------------------------------------------

    /// <summary>
    /// A collection of GDT objects.
    /// </summary>
    [Description("A collection of GDT objects.")]
    [ComVisible(true), Guid("3982D340-5726-42E2-B907-4E701726CE4A")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
    public class GdtObjectCollection : CollectionBase, IDisposable
    {
        public GdtObjectCollection() { }

        /// <summary>
        /// Retrieves a specific GdtObject from the collection by index.
        /// </summary>
        [Description("Retrieves a specific GdtObject from the collection by index.")]
        public GdtObject this[int index]
        {
            get
            {
                // The cast throws if the stored item is not a GdtObject; an out-of-range index
                // throws ArgumentOutOfRangeException.
                return (GdtObject)this.InnerList[index];
            }
        }

        /// <summary>
        /// Will add a GdtObject to the collection.
        /// </summary>
        [Description("Will add a GdtObject to the collection.")]
        public int Add(GdtObject obj)
        {
            // Writes straight to InnerList, so the CollectionBase OnInsert and OnValidate hooks
            // never run; null and duplicate items are accepted.
            return this.InnerList.Add(obj);
        }

        /// <summary>
        /// Returns the index of a given GdtObject.
        /// </summary>
        [Description("Returns the index of a given GdtObject.")]
        public int IndexOf(GdtObject value)
        {
            // Returns -1 when the object is absent; matching uses Equals, so with no override it
            // finds the same instance.
            return this.InnerList.IndexOf(value);
        }

        /// <summary>
        /// Returns true if the given circularity result object is in the collection.
        /// </summary>
        [Description("Returns true if the given circularity result object is in the collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Contains(GdtObject value)
        {
            // Marshalled as VARIANT_BOOL so COM clients get -1 for true and 0 for false.
            return this.InnerList.Contains(value);
        }

        private void Dispose1()
        {
            Dispose2();
        }

        private void Dispose2()
        {
        }

        /// <summary>
        /// Lets exceptions from corrupted process state reach this method instead of bypassing it.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // The managed cleanup path runs Dispose1, which also runs Dispose2, so Dispose2 runs
            // on both paths.
            if (disposing)
            {
                this.Dispose1();
            }
            else
            {
                this.Dispose2();
            }
        }

        public void Dispose()
        {
            // Dependent resources should be reclaimed.
            this.Dispose(true);
            // Call the garbage collector, to remove us from the finalization queue.
            GC.SuppressFinalize(this);
        }
    }
}
