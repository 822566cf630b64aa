using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A result list built from roughness results; adding to it does not feed data back into the
    /// roughness object.
    /// </summary>
    [Description("A collection of roughness tolerance result objects.")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("9A55156D-5BD8-4369-A2D6-409EABFC1C3B")]
    [ComVisible(true)]
    [CLSCompliant(true)]
    public class GdtRoughnessResultCollection : System.Collections.CollectionBase, IDisposable
    {
        #region "Public Constructors"
        /// <summary>
        /// A GDT Roughness result collection constructor.
        /// </summary>
        [Description("A GDT Roughness result collection constructor.")]
        public GdtRoughnessResultCollection()
        {
        }
        #endregion

        #region "Public Properties"

        /// <summary>
        /// Retrieves a specific roughness result from the collection by index.
        /// </summary>
        [Description("Retrieves a specific roughness result from the collection by index.")]
        public GdtRoughnessResult this[int index]
        {
            // An index out of range throws; there is no bounds check here.
            get { return (GdtRoughnessResult)InnerList[index]; }
        }

        #endregion
        #region "Public Methods"

        /// <summary>
        /// Will add a roughness result to the collection.  It is not expected that this method will be used,
        /// nor will the data be added to the internal structures for the roughness object.
        /// </summary>
        [Description("Will add a roughness result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the roughness object.")]
        public int Add(GdtRoughnessResult obj)
        {
            return InnerList.Add(obj);
        }

        /// <summary>
        /// Returns the index of a given roughness result object.
        /// </summary>
        [Description("Returns the index of a given roughness result object.")]
        public int IndexOf(GdtRoughnessResult value)
        {
            return InnerList.IndexOf(value);
        }

        /// <summary>
        /// Returns true if the given roughness result object is in the collection.
        /// </summary>
        [Description("Returns true if the given roughness result object is in the collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Contains(GdtRoughnessResult value)
        {
            return InnerList.Contains(value);
        }

        #endregion

        #region "Private Methods"

        private void InternalDispose()
        {
            InternalReleaseReferences();
        }

        private void InternalReleaseReferences()
        {
        }

        #endregion

        #region "IDispose Interface"
        /// <summary>
        /// Both paths do the same thing, because there is nothing to release beyond the list
        /// entries.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                this.InternalDispose();
            else
                this.InternalReleaseReferences();
        }

        public void Dispose()
        {
            // Take yourself off of the finalization queue
            // to prevent finalization code for this object
            // from executing a second time.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
