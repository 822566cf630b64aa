/*
 * Gathers counterbore results in a list built on CollectionBase, with typed members that read and
 * write its inner ArrayList directly.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using System.Collections;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	///  A collection of counterbore tolerance results.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual),
	 Guid("D971EC67-3495-4A19-B839-02B1FAEA35CF"),
	 CLSCompliant(true), ComVisible(true),
	 Description("A collection of counterbore tolerance result objects.")
	]
	public class GdtCounterBoreResultCollection : System.Collections.CollectionBase, IDisposable
	{
		public GdtCounterBoreResultCollection()
			: base()
		{
		}

		// Properties
		[Description("Retrieves a specific counterbore result from " +
			"the collection by index.")]
		public GdtCounterBoreResult	this [int index]
		{
			get
			{
				// Throws ArgumentOutOfRangeException for an index outside 0 to Count-1.
				return (GdtCounterBoreResult)(this.InnerList[index]);
			}
		}

        [Description("Will add a counterbore result to the collection.  It " +
            "is not expected that this method will be used, nor will the data " +
            "be added to the internal structures for the counterbore " +
            "object.")]
		public int	Add(GdtCounterBoreResult obj)
		{
			// Adding through InnerList bypasses CollectionBase's OnValidate and OnInsert hooks, so
			// null is accepted. Returns the new item's index.
			return this.InnerList.Add(obj);
		}

		[Description("Returns the index of a given counterbore result object.")]
		public int	IndexOf(GdtCounterBoreResult value)
		{
			// Matches by Equals, which GdtCounterBoreResult does not override, so only the same
			// instance is found. Returns -1 when absent.
			return this.InnerList.IndexOf(value);
		}

		[Description("Returns true if the given counterbore " +
			"result object is in the collection.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public bool Contains(GdtCounterBoreResult value)
		{
			// Uses the same instance match as IndexOf.
			return this.InnerList.Contains(value);
		}

		#region IDisposable Members
		private void	DisposeUnmanaged()
		{
			DisposeTenga();
		}

		private void	DisposeTenga()
		{

		}

		[HandleProcessCorruptedStateExceptions]
		protected	virtual	void	Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Neither branch clears the list or disposes the results it holds.
			if (disposing)
			{
				DisposeUnmanaged();
			}
			else
			{
				DisposeTenga();
			}
		}

		public	void	Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		#endregion
	}
}
