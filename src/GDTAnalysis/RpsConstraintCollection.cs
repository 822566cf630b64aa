using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.ComponentModel.Design;
using Microsoft.Win32;
using System.Collections.Generic;
using MidaVex.Geometry;


namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A collection of RpsConstraint objects.
	/// </summary>
	[Guid("CC3900A9-1E1D-4d81-9AFC-5B3C1693FDB5")]
	[CLSCompliant(true)]
	[ComVisible(true)]	
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("A collection of RpsConstraint objects.")]
	public class RpsConstraintCollection : CollectionBase 
	{		

		/// <summary>
		/// Constructor, initializes a new instance of the  class
		/// </summary>
		public RpsConstraintCollection() {			
		}

		/// <summary>
		/// Returns an item at a given index.
		/// </summary>
		[Description("Returns an item at a given index.")]
		public virtual RpsConstraint  this[int index]  
		{
			get { return(RpsConstraint)InnerList[index]; }
			// The indexer uses InnerList, so CollectionBase's OnGet, OnSet and OnValidate hooks
			// never run. An index outside 0..Count-1 throws ArgumentOutOfRangeException.
			set { InnerList[index] = value; }
		}
		

		/// <summary>
		/// Adds an item to the collection.
		/// </summary>
		/// <param name="contraint">The object to be added to the collection.</param>
		/// <returns>The index of the newly added object.</returns>
		[Description("Adds an item to the collection.")]
		public int Add(RpsConstraint contraint) 
		{
			// Null is accepted and stored. The returned index always equals the Count before the
			// add.
			return(InnerList.Add(contraint));
		}		

		/// <summary>
		/// Copies a  to the specified index.
		/// </summary>
		/// <param name="dats">The destination collection</param>
		/// <param name="index">The index to put the first element at.</param>
		[Description("Copies a RpsConstraint to the specified index.")]
		public void CopyTo(RpsConstraintCollection dats,int index)
		{
			// Rebuilds dats so that it keeps its own items and this collection's items overwrite
			// them from index on. For example, dats holds three items, this holds two and index is
			// 1: the array has length 3 and dats ends as dats[0], this[0], this[1].
			int i = 0;
			// If dats is shorter than index, the slots between them stay null.
			Array myArray = Array.CreateInstance(typeof(RpsConstraint), Math.Max(dats.Count, this.Count + index));
			for(i=0;i<dats.Count;i++) myArray.SetValue(dats[i],i);
			this.List.CopyTo(myArray,index);
			dats.Clear();
			for(i=0;i<myArray.Length;i++) dats.Add((RpsConstraint)myArray.GetValue(i));
		}
	
		/// <summary>
		/// Inserts a  at the specified index.
		/// </summary>
		/// <param name="index">The collection index to put the value into.</param>
		/// <param name="value">The value to add.</param>
		[Description("Inserts a RpsConstraint at the specified index.")]
		public void Insert(int index, RpsConstraint value) 
		{			
			InnerList.Insert(index, value);
		}

		/// <summary>
		/// Returns the index of a .
		/// </summary>
		/// <param name="value">The value to find.</param>
		/// <returns>The index of the found object. -1 otherwise.</returns>
		[Description("Returns the index of a RpsConstraint.")]
		public int IndexOf(RpsConstraint value) 
		{		
			// Matching uses Equals, which RpsConstraint does not override, so only the same
			// instance is found.
			return(InnerList.IndexOf(value));
		}


		/// <summary>
		/// True if  is contained in collection.
		/// </summary>
		/// <param name="value">The value to check for.</param>
		/// <returns>True if found. False otherwise.</returns>
		[Description("True if RpsConstraint is contained in collection.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public bool Contains(RpsConstraint value) 
		{
			return(InnerList.Contains(value));			
		}
		
		/// <summary>
		/// Removes a  from the collection.
		/// </summary>
		/// <param name="value">The value to remove.</param>
		[Description("Removes a RpsConstraint from the collection.")]
		public void Remove(RpsConstraint value) 
		{			
			// Only the first occurrence is removed. A value that is absent is ignored without
			// error.
			InnerList.Remove(value);
		}

	}//End RpsConstraintCollection
}//End MidaVex.GdtAnalysis
