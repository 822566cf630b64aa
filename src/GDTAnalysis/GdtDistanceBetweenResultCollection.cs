/*
 * A typed list of distance-between results, filled by GdtDistanceBetween.GetResults, which creates
 * a new instance on each call. It relies on CollectionBase for Count, Clear and enumeration, and
 * adds a typed indexer, Add, IndexOf and Contains. Disposal does nothing to the list or its
 * results.
 */
namespace MidaVex.GdtAnalysis
{
    using System;
    using System.Collections;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.ComponentModel;
    using global::GDTAnalysis;

    [Guid("6877DB2F-2D66-40E0-B821-E301396262FE")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Description("A collection of distance between tolerance objects.")]
    [CLSCompliant(true)]
    public class GdtDistanceBetweenResultCollection : CollectionBase, IDisposable
    {
        [Description("Retrieves a specific distancebetween result from the collection by index.")]
        public GdtDistanceBetweenResult this[int index]
        {
            get
            {
                // Casts on read; entries added through the untyped IList interface can make this
                // throw InvalidCastException, and out-of-range indexes throw
                // ArgumentOutOfRangeException.
                return (GdtDistanceBetweenResult)this.InnerList[index];
            }
        }

        [Description("Will add a distancebetween result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the distancebetween object.")]
        public int Add(GdtDistanceBetweenResult obj)
        {
            // Returns the new item's position; null and duplicates are accepted.
            return this.InnerList.Add(obj);
        }

        [Description("Returns the index of a given distancebetween result object.")]
        public int IndexOf(GdtDistanceBetweenResult value)
        {
            // Matches by reference, since GdtDistanceBetweenResult does not override Equals; the
            // result is -1 when absent.
            return this.InnerList.IndexOf(value);
        }

        [Description("Returns true if the given distancebetween result object is in the collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Contains(GdtDistanceBetweenResult value)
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
        /// Empty, so disposing the collection leaves every contained result undisposed and still
        /// listed.
        /// </summary>
        private void ReleaseResources()
        { }

    }
}
