using System;
using System.Collections;
using System.Runtime.InteropServices;


namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A collection of position tolerance result objects.
	/// </summary>
	[ComVisible(true)]
	[Guid("7411427E-1388-4C6E-859E-3DE128349E0A")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[System.ComponentModel.Description("A collection of position tolerance result objects.")]
	[CLSCompliant(true)] 
	public class GdtPositionResultCollection :
		CollectionBase, IDisposable
	{
		public GdtPositionResultCollection()
		{
		}
		/* operator */
		/// <summary>
		/// Retrieves a specific position result from the collection by index.
		/// </summary>
		[System.ComponentModel.Description("Retrieves a specific position result from the collection by index.")]
		public GdtPositionResult this[ int index ]  // Indexer declaration
		{
			// The stored item is cast back to GdtPositionResult, so an item of another type put
			// into InnerList would throw here.
			get { return (GdtPositionResult) InnerList[index]; }

		}
		/* Operations */
		/// <summary>
		/// Will add a position result to the collection.  It is not expected that this method will
		/// be used, nor will the data be added to the internal structures for the position object.
		/// </summary>
		[System.ComponentModel.Description("Will add a position result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the position object.")]
		public int Add(GdtPositionResult obj)
		{
			// Returns the index at which the result was stored; entries are not checked for
			// duplicates.
			return InnerList.Add(obj); 
		}
		/// <summary>
		/// Returns the index of a given position result object.
		/// </summary>
		[System.ComponentModel.Description("Returns the index of a given position result object.")]
		public int IndexOf(GdtPositionResult value)
		{
			// Lookup uses the default equality of GdtPositionResult, so a different object with
			// the same values is not found; returns -1 when absent.
			return InnerList.IndexOf(value);		
		}

		/// <summary>
		/// Returns true if the given position result object is in the collection.
		/// </summary>
		[System.ComponentModel.Description("Returns true if the given position result object is in the collection.")]
		[return:MarshalAs(UnmanagedType.VariantBool)]
		public bool Contains(GdtPositionResult value)
		{
			return InnerList.Contains(value);
		}
		
		#region IDisposable Members

		/// <summary>
		/// This is the executes the destructor.  Internal variables are deleted, and internal cleanup is handling.
		/// </summary>
		private void CleanUp()
		{
			ReleaseInternal();
		}

		/// <summary>
		/// Nothing is released here, so disposing the collection leaves its items, and each item's
		/// own Dispose must be called separately.
		/// </summary>
		private void ReleaseInternal()
		{
		}
		
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
		{
			
			if (disposing)
			{
				CleanUp();
			}
			else
			{
				ReleaseInternal();
			}
		}

		/// <summary>
		/// Releases the collection.
		/// </summary>
		public void Dispose()
		{
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SupressFinalize to
			// take this object off the finalization queue 
			// and prevent finalization code for this object
			// from executing a second time.
			Dispose(true);
			// Suppressing finalization after an explicit Dispose keeps the release from running a
			// second time.
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
