/*
 * Stores GeoPoint references in CollectionBase's InnerList behind typed members. Every member
 * works on InnerList directly, so CollectionBase's change hooks are not called. Items are shared
 * by reference and never cloned. CopyTo merges this collection into another one by rebuilding the
 * target.
 */
using System;
using System.Collections;

namespace MidaVex.Geometry {
   [System.ComponentModel.Description("A collection of GeoPoint objects.")]
   [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
   [System.Runtime.InteropServices.Guid("7F39CBDE-B62B-4344-B374-325196C56648")]
   [System.CLSCompliant(true)]
   [System.Runtime.InteropServices.ComVisible(true)]
public class GeoPointCollection : CollectionBase {
   public GeoPoint this[int index] {
      get
      {
         // An index outside 0..Count-1 throws ArgumentOutOfRangeException.
         return (GeoPoint) base.InnerList[index];
      }

      set
      {
         base.InnerList[index] = value;
      }
   }

   [System.ComponentModel.Description("Adds a  point to the collection.")]
   public int Add(GeoPoint pt) {
      // Returns the new item's index; null is accepted.
      return InnerList.Add(pt);
   }
   [System.ComponentModel.Description("Copies a point to the specified index.")]
   public void CopyTo(GeoPointCollection pts, int index) {
      int k;
      // Array sized Count + index, or pts's count when larger: slots below index keep the items of
      // pts, and this collection's items land from index on, overwriting pts there. Example: pts
      // holds 5, this holds 2, index 3 gives pts[0..2] then this[0..1].
      Array tArray = Array.CreateInstance(typeof(GeoPoint), Math.Max(pts.Count, base.Count + index));
      
      k = 0;
      // The count check keeps the do-while from running, and from reading pts[0], when pts is
      // empty.
      if (0 < pts.Count) {
         do {
            tArray.SetValue(pts[k], k);
            k = k + 1;
         }
         while (k < pts.Count);
      }
      
      // Only references are copied, so both collections end up sharing the same GeoPoint objects.
      this.List.CopyTo(tArray, index);
      pts.Clear();
      int i = 0;
      // Unfilled slots stay null and are added as nulls. Example: pts empty, this holds 2, index 2
      // gives length 4, with slots 0 and 1 null. If both collections are empty and index is 0, pts
      // ends up empty.
      if (0 < tArray.Length) {
         do {
            pts.Add((GeoPoint) tArray.GetValue(i));
            i = i + 1;
         }
         while (i < tArray.Length);
      }
   }

   [System.ComponentModel.Description("Inserts a GeoPoint at the specified index.")]
   public void Insert(int index, GeoPoint value) {
      this.InnerList.Insert(index, value);
   }

   [System.ComponentModel.Description("Returns the index of a GeoPoint.")]
   public int IndexOf(GeoPoint value) {
      return this.InnerList.IndexOf(value);
   }

   [System.ComponentModel.Description("True if GeoPoint is contained in collection.")]
   [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
   public bool Contains(GeoPoint value) {
      return this.InnerList.Contains(value);
   }

   [System.ComponentModel.Description("Removes a GeoPoint from the collection.")]
   public void Remove(GeoPoint value) {
      // Removes only the first matching item; an absent item is ignored.
      this.InnerList.Remove(value);
   }
}
}
