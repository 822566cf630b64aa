using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A collection of profile tolerance result objects.
    /// </summary>
    [CLSCompliant(true)]
    [ComVisible(true)]
    [Description("A collection of profile tolerance result objects.")]
    [Guid("4AEAADA5-F242-446B-9567-4795080D4868")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class GdtProfileResultCollection : System.Collections.CollectionBase
    {
        /// <summary>
        /// Nullary constructor.
        /// </summary>
        public GdtProfileResultCollection()
        { }

        /// <summary>
        /// Retrieves a specific profile result from the collection by index.
        /// </summary>
        [Description("Retrieves a specific profile result from the collection by index.")]
        public GdtProfileResult this[int index]
        {
            // Throws ArgumentOutOfRangeException when index is outside 0 to Count - 1.
            get { return (GdtProfileResult)InnerList[index]; }
        }

        /// <summary>
        /// Will add a profile result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the profile object.
        /// </summary>
        [Description("Will add a profile result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the profile object.")]
        public int Add(GdtProfileResult obj)
        {
            // Returns the zero-based position of the new entry. Duplicates and null are accepted
            // as given.
            return this.InnerList.Add(obj);
        }

        /// <summary>
        /// Returns the index of a given profile result object.
        /// </summary>
        [Description("Returns the index of a given profile result object.")]
        public int IndexOf(GdtProfileResult value)
        {
            // Returns -1 when the object is not in the collection.
            return this.InnerList.IndexOf(value);
        }

        /// <summary>
        /// Returns true if the given profile result object is in the collection.
        /// </summary>
        [Description("Returns true if the given profile result object is in the collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Contains(GdtProfileResult value)
        {
            // VariantBool marshals the result so COM callers see true as -1 and false as 0.
            return this.InnerList.Contains(value);
        }

    }
}
