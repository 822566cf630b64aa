/*
 * Keeps ProbePointCollection items in the inner list of CollectionBase, casting them back on read.
 * It can also merge its items into another such list at a chosen position.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections;
namespace MidaVex.GdtAnalysis
{
	[ComVisible(true), Guid("EA2C210F-82C9-4C42-9927-0C9F1EBAFD92")]
	[Description("A collection of probe point collection objects.")]
	[CLSCompliant(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class ProbePointCollectionCollection : CollectionBase
	{
		public ProbePointCollection this[int index]
		{
			get
			{
				return (ProbePointCollection)this.InnerList[index];
			}
			set
			{
				this.InnerList[index] = value;
			}
		}
		[Description("Adds a probe point collection to the collection.")]
		public int Add(ProbePointCollection pt)
		{
			return this.InnerList.Add(pt);
		}
		[Description("Copies a probe point collection to the specified index.")]
		public void CopyTo(ProbePointCollectionCollection pts, int index)
		{
			// The array has at least Count+index slots and keeps any entries of pts beyond that,
			// and null entries are added when pts is shorter than index.
			Array array = Array.CreateInstance(typeof(ProbePointCollection), Math.Max(pts.Count, this.Count + index));
			int num = 0;
			while (num < pts.Count)
			{
				array.SetValue(pts[num], num);
				num++;
			}
			// Worked case: pts holds 5 items, this list holds 2, and index is 1. The array has
			// max(5, 3) = 5 slots, slots 1 and 2 take this list's items, and pts is rebuilt with 5
			// entries in which its old items 1 and 2 are replaced.
			base.List.CopyTo(array, index);
			// pts is cleared only after the array has captured its items, so the rebuild below
			// still has them.
			pts.Clear();
			int num2 = 0;
			while (num2 < array.Length)
			{
				pts.Add((ProbePointCollection)array.GetValue(num2));
				num2++;
			}
		}
		[Description("Inserts a probe point collection at the specified index.")]
		public void Insert(int index, ProbePointCollection value)
		{
			this.InnerList.Insert(index, value);
		}
		[Description("Returns the index of a probe point collection.")]
		public int IndexOf(ProbePointCollection value)
		{
			return this.InnerList.IndexOf(value);
		}
		[Description("True if probe point collection is contained in collection.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public bool Contains(ProbePointCollection value)
		{
			return this.InnerList.Contains(value);
		}
		[Description("Removes a probe point collection from the collection.")]
		public void Remove(ProbePointCollection value)
		{
			this.InnerList.Remove(value);
		}
	}
}
