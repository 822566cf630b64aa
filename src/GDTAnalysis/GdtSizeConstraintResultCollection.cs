/*
 * Gives COM clients a typed, index-ordered list of GdtSizeConstraintResult objects on
 * CollectionBase's inner list. Unlike the characteristic collection it has no persistence methods.
 * Disposing it does not dispose, clear or remove the results it holds.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace MidaVex.GdtAnalysis
{
	[Guid("7662B813-9C3E-4604-9E3F-9D7917439A23")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	[Description("A collection of size constraint tolerance result objects.")]
	[CLSCompliant(true)]
	public class GdtSizeConstraintResultCollection : CollectionBase, IDisposable
	{
		public GdtSizeConstraintResultCollection()
		{
		}

		[Description("Retrieves a specific size constraint result from the collection by index.")]
		public GdtSizeConstraintResult this[int index]
		{
			// An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the inner
			// list.
			get { return (GdtSizeConstraintResult)this.InnerList[index]; }
		}

		[Description("Will add a size constraint result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the size constraint object.")]
		public int Add(GdtSizeConstraintResult obj)
		{
			// Returns the index of the appended item. Duplicates and null are accepted.
			return this.InnerList.Add(obj);
		}

		[Description("Returns the index of a given size constraint result object.")]
		public int IndexOf(GdtSizeConstraintResult value)
		{
			// GdtSizeConstraintResult does not override Equals, so the lookup compares references
			// and returns -1 for an equal-valued copy.
			return this.InnerList.IndexOf(value);
		}

		[Description("Returns true if the given size constraint result object is in the collection.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public bool Contains(GdtSizeConstraintResult value)
		{
			// Uses the same reference match as IndexOf.
			return this.InnerList.Contains(value);
		}

		private void DestroyObject()
		{
			ReleaseResources();
		}

		private void ReleaseResources()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// True (from Dispose()) goes through DestroyObject to ReleaseResources; false calls it
			// directly.
			if (disposing)
			{
				DestroyObject();
				return;
			}
			ReleaseResources();
		}

		public void Dispose()
		{
			Dispose(true);
			// Dispose(true) has already run, so the GC is told that finalization is not needed.
			GC.SuppressFinalize(this);
		}
	}
}
