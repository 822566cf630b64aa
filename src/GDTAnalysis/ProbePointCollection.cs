using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Collections;
namespace MidaVex.GdtAnalysis
{
	[ComVisible(true), Guid("B4B08715-50C5-423E-A4E5-C31653B82C91")]
	[Description("A collection of probe point objects.")]
	[CLSCompliant(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class ProbePointCollection : CollectionBase
	{
		public ProbePoint this[int index]
		{
			get
			{
				return (ProbePoint)this.InnerList[index];
			}
			set
			{
				this.InnerList[index] = value;
			}
		}
		[Description("Adds a probe point to the collection.")]
		public int Add(ProbePoint pt)
		{
			return this.InnerList.Add(pt);
		}
		[Description("Copies a probe point to the specified index.")]
		public void CopyTo(ProbePointCollection pts, int index)
		{
			// The array has enough slots for pts's items and for Count items from index, and
			// slots below index stay null when pts is shorter than index.
			Array array = Array.CreateInstance(typeof(ProbePoint), Math.Max(pts.Count, this.Count + index));
			int num = 0;
			while (num < pts.Count)
			{
				array.SetValue(pts[num], num);
				num++;
			}
			// Overwrites the slots from index onward, so pts's items in that range are
			// replaced.
			base.List.CopyTo(array, index);
			// pts is cleared only after the array is filled, so an exception above leaves pts
			// unchanged.
			pts.Clear();
			int num2 = 0;
			while (num2 < array.Length)
			{
				pts.Add((ProbePoint)array.GetValue(num2));
				num2++;
			}
		}
		[Description("Inserts a probe point at the specified index.")]
		public void Insert(int index, ProbePoint value)
		{
			this.InnerList.Insert(index, value);
		}
		[Description("Returns the index of a probe point.")]
		public int IndexOf(ProbePoint value)
		{
			return this.InnerList.IndexOf(value);
		}
		[Description("True if probe point is contained in collection.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public bool Contains(ProbePoint value)
		{
			return this.InnerList.Contains(value);
		}
		[Description("Removes a probe point from the collection.")]
		public void Remove(ProbePoint value)
		{
			this.InnerList.Remove(value);
		}
	}
}
