/*
 * Stores CompPt references in CollectionBase's InnerList behind typed members. Every member works
 * on InnerList directly, so CollectionBase's OnInsert, OnSet and OnValidate hooks are not called.
 * Items are stored and shared by reference, never cloned. CopyTo merges this collection into
 * another one by rebuilding the target.
 */
using System;
using System.Collections;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis {
   /// <summary>
   /// CompPt Collection.
   /// </summary>
   [System.ComponentModel.Description("A collection of CompPt objects.")]
   [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
   [System.Runtime.InteropServices.Guid("B5F7CE64-888E-4E6E-B2A8-E2C4C7485F02")]
   [System.CLSCompliant(true)]
   [System.Runtime.InteropServices.ComVisible(true)]   
public class CompPtCollection : CollectionBase 
{
   [System.ComponentModel.Description("Gets or Sets an item at a given index.")]
   public CompPt this[int index] 
      {
      get 
         {
         // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
         return (CompPt)base.InnerList[index];
         }
      set 
         {
         base.InnerList[index] = value;
         }
      }

   [System.ComponentModel.Description("Adds an item to the collection.")]
   public int Add(CompPt pt) 
      {
      // Returns the new item's index; a null reference is accepted and stored.
      return InnerList.Add(pt);
      }

   [System.ComponentModel.Description("Copies a comp pt to the specified index.")]
   public void CopyTo(CompPtCollection pts, int index){
      // Array sized Count + index, or pts's count when larger: pts keeps its items below index, and
      // this collection's items overwrite from index on. Example: pts holds 4, this holds 3, index
      // 1 gives pts[0] then this[0..2].
      Array cArray = Array.CreateInstance(typeof(CompPt),Math.Max(pts.Count,this.Count+index));
      for(int i=0;i<pts.Count;++i)
      {
         cArray.SetValue(pts[i],i);
      }
      // Only references are copied, so afterwards both collections hold the same CompPt objects.
      this.List.CopyTo(cArray,index);
      pts.Clear();
      // Array slots that neither collection filled stay null and are added as nulls. Example: pts
      // holds 1, this holds 2, index 3 gives length 5, with slots 1 and 2 null.
      for(int i=0;i<cArray.Length;++i)
      {
    pts.Add((CompPt)cArray.GetValue(i));
      }
   }

   [System.ComponentModel.Description("Inserts a comp pt at the specified index.")]
public void Insert(int index, CompPt value) 
   {
   InnerList.Insert(index, value);
   }

   [System.ComponentModel.Description("Returns the index of a comp pt.")]
   public int IndexOf(CompPt value) 
      {
      return InnerList.IndexOf(value);
      }

   [System.ComponentModel.Description("True if comp pt is contained in collection.")]
   [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
   public bool Contains(CompPt value) 
      {
      return InnerList.Contains(value);
      }

   [System.ComponentModel.Description("Removes a comp pt from the collection.")]
   public void Remove(CompPt value) 
      {
      // Removes only the first matching item and does nothing if there is no match.
      InnerList.Remove(value);
      }
}
}
