namespace MidaVex.GdtAnalysis {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Runtime;
    using System.Runtime.InteropServices;

    /// <summary>
    /// A collection of GdtFlatnessResult Objects
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true),CLSCompliant(true)]
    [Description("A collection of flatness tolerance result objects.")]
    [GuidAttribute("4E052AC9-BEC7-4BBE-88D4-BED3BABEB7D1")]
    public class GdtFlatnessResultCollection : CollectionBase, IDisposable {
        /// <summary>
        /// Initializes a new instance of the GdtFlatnessResultCollection class.
        /// </summary>
        public GdtFlatnessResultCollection() {
        }

        /// <summary>
        /// Retrieves a GdtFlatnessResult object from the collection by the specified index.
        /// </summary>
        [Description("Retrieves a specific flatness result from the collection by index.")]
        public GdtFlatnessResult this[int index] {
            get {
                // The cast fails when InnerList holds an object that is not a GdtFlatnessResult.
                // An index out of range throws ArgumentOutOfRangeException.
                return ((GdtFlatnessResult)InnerList[index]);
            }
        }

        /// <summary>
        /// Adds an object to the end of the collection.
        /// </summary>
        /// <param name="obj">the object to add</param>
        /// <returns>the index where the object was added</returns>
        [Description("Will add a flatness result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the flatness object.")]
        public int Add(GdtFlatnessResult obj) {
            // Only the list is appended to. Duplicates and null are accepted as given.
            return (InnerList.Add(obj));
        }

        /// <summary>
        /// Retrieves the index of the object specified by the user.
        /// </summary>
        /// <param name="value">the object to find</param>
        /// <returns>the index of the object</returns>
        [Description("Returns the index of a given flatness result object.")]
        public int IndexOf(GdtFlatnessResult value) {
            // Matching uses Equals, and the method returns -1 when the object is not found.
            return (InnerList.IndexOf(value));
        }

        /// <summary>
        /// Finds whether or not a given object (template) is contained in this collection.
        /// </summary>
        /// <param name="value">the object to find</param>
        /// <returns>true if the object is found, false if not</returns>
        [Description("Returns true if the given flatness result object is in the collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Contains(GdtFlatnessResult value) {
            return (InnerList.Contains(value));
        }

        private void DisposeCleanup() {
            DisposeFinalizeCleanup();
        }

        /// <summary>
        /// Holds no resources, so both dispose paths do nothing. The contained results are not
        /// disposed.
        /// </summary>
        private void DisposeFinalizeCleanup() {
        }

        /// <summary>
        /// Dispose of any member variables associated with this object.
        /// </summary>
        /// <param name="disposing">TRUE to dispose of managed resources</param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                DisposeCleanup();
            } else {
                DisposeFinalizeCleanup();
            }
        }
        /// <summary>
        /// Dispose(true) runs before SuppressFinalize, which is the standard order for the
        /// IDisposable pattern.
        /// </summary>
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
