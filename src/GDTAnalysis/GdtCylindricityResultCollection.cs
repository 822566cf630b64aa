/*
 * Keeps cylindricity results in the ArrayList that CollectionBase provides, with a typed indexer
 * plus typed Add, IndexOf and Contains on top. Dispose runs, but both disposal helpers leave the
 * stored results untouched, so whoever holds the results must dispose them.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A collection of cylindricity tolerance result objects.
    /// </summary>
	[ComVisible(true), Guid("022A0E1F-7C54-4BF7-ABBB-EFB56A618FD3"), CLSCompliant(true), Description("A collection of cylindricity tolerance result objects."), ClassInterface(ClassInterfaceType.AutoDual)]
	public class GdtCylindricityResultCollection : CollectionBase, IDisposable
	{
        // Methods
        /// <summary>
        /// A GDT Cylindricity result collection constructor.
        /// </summary>
		[Description("A GDT Cylindricity result collection constructor.")]
		public GdtCylindricityResultCollection()
		{
		}

		[Description("Retrieves a specific cylindricity result from the collection by index.")]
        public GdtCylindricityResult this[int index]
        {
            get
            {
                // The cast throws InvalidCastException if something else was put in the list, for
                // example through the untyped IList interface of CollectionBase.
                return (GdtCylindricityResult) this.InnerList[index];
            }
        }

		[Description("Will add a cylindricity result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the cylindricity object.")]
		public int Add(GdtCylindricityResult obj)
		{
			// Adding to InnerList directly skips the CollectionBase OnValidate and OnInsert hooks.
			// Null and duplicate entries are accepted, and the return value is the new item's
			// index.
			return this.InnerList.Add(obj);
		}

		[Description("Returns the index of a given cylindricity result object.")]
		public int IndexOf(GdtCylindricityResult value)
		{
			// Matching uses Equals, which is reference equality because GdtCylindricityResult does
			// not override it; -1 means the value was not found.
			return this.InnerList.IndexOf(value);
		}

		[Description("Returns true if the given cylindricity result object is in the collection.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public bool Contains(GdtCylindricityResult value)
		{
			return this.InnerList.Contains(value);
		}

		private void DisposeManaged()
		{
			this.DisposeUnmanaged();
		}

		private void DisposeUnmanaged()
		{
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
				this.DisposeUnmanaged();
			}
		}

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

	}
}
