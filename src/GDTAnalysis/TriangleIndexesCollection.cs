using System;
using MidaVex.Geometry;
using System.ComponentModel;

using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A collection of TriangleIndexes objects returned from a command.
	/// </summary>
	[Description("A collection of TriangleIndexes objects returned from a command.")]
	[System.Runtime.InteropServices.ClassInterface( System.Runtime.InteropServices.ClassInterfaceType.AutoDual )]
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Runtime.InteropServices.Guid("7E57C696-3C6C-4243-B456-255EB623958E")]
	[CLSCompliant(true)]
	public class TriangleIndexesCollection : System.Collections.CollectionBase, IDisposable
	{
		/// <summary>
		/// Elements are stored untyped in InnerList. The indexer casts them back to
		/// TriangleIndexes, so an element of another type makes the cast throw.
		/// </summary>
		public TriangleIndexesCollection()
		{
		}

		public virtual TriangleIndexes this[int index]
		{
			get
			{
				return (TriangleIndexes)InnerList[index];
			}
		}

		/// <summary>
		/// Adds a  triangle to the collection.
		/// </summary>
		[Description("Adds a  triangle to the collection.")]
		public int Add(TriangleIndexes tri)
		{
			return InnerList.Add(tri);
		}

		/// <summary>
		/// Copies a triangle to the specified index.
		/// </summary>
		[Description("Copies a triangle to the specified index.")]
		public void CopyTo(TriangleIndexesCollection tris, int index)
		{
			int ndx;
			// The work array has this.Count + index slots, or tris.Count when larger. For example,
			// 3 items copied at index 2 gives 5 slots: tris supplies the leading elements, and
			// List.CopyTo then overwrites from slot 2 with this collection's items.
			Array copyArray=Array.CreateInstance(typeof(TriangleIndexes),Math.Max(tris.Count,this.Count+index));
			// Every element of tris is written into the array first.
			for(ndx=0;ndx<tris.Count;ndx++)
			{
				copyArray.SetValue(tris[ndx], ndx);
			}
			List.CopyTo(copyArray,index);
			// tris is cleared and refilled from the whole array, so its final length is the array's.
			// Any array slot that neither source filled is added as null.
			tris.Clear();
			for(ndx=0;ndx<copyArray.Length;ndx++)
			{
				tris.Add((TriangleIndexes)copyArray.GetValue(ndx));
			}
		}

		/// <summary>
		/// Returns the index for a triangle index.
		/// </summary>
		[Description("Returns the index for a triangle index.")]
		public int IndexOf(TriangleIndexes value)
		{
			return InnerList.IndexOf(value);
		}

		/// <summary>
		/// Inserts a triangle at the specified index.
		/// </summary>
		[Description("Inserts a triangle at the specified index.")]
		public void Insert(int index, TriangleIndexes value)
		{
			InnerList.Insert(index,value);
		}

		/// <summary>
		/// True if triangle index is contained in the collection.
		/// </summary>
		[Description("True if triangle index is contained in the collection.")]
		public bool Contains(TriangleIndexes value)
		{
			return InnerList.Contains(value);
		}

		/// <summary>
		/// Removes a TriangleIndex from the collection.
		/// </summary>
		[Description("Removes a TriangleIndex from the collection.")]
		public void Remove(TriangleIndexes value)
		{
			// Only the first match found by InnerList.Remove is removed. A value that is not
			// present is ignored.
			InnerList.Remove(value);
		}

		#region CleanUp Methods

		private void CleanUpManaged()
		{
			CleanUpUnmanaged();
		}

		private void CleanUpUnmanaged()
		{
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="TriangleIndexesCollection"/>
		/// and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources;
		/// <see langword="false"/> to release only unmanaged resources.</param>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose(bool disposing)
		{
			// Both branches currently reach the same empty cleanup. The split keeps managed
			// cleanup off the finalizer path.
			if ( disposing ) {
				CleanUpManaged();
			}
			else {
				CleanUpUnmanaged();
			}
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="TriangleIndexesCollection"/>
		/// and optionally releases the managed resources.
		/// </summary>
		public void Dispose()
		{
			// SuppressFinalize follows the explicit dispose so that any finalizer does not repeat
			// the cleanup.
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		#endregion
	}
}
