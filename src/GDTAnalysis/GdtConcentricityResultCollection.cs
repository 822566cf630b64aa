/*
 * Provides a typed list of concentricity results over CollectionBase, adding typed indexing, add,
 * search and membership calls. Disposal does nothing: the items are neither disposed nor removed.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.ComponentModel;
using System.Runtime.ExceptionServices;

namespace MidaVex.GdtAnalysis
{
  [ClassInterface(ClassInterfaceType.AutoDual)]
  [ComVisible(true)]
  [CLSCompliant(true)]
  [Guid("B11073B9-351D-4027-A868-4C7936E3B026")]
  [Description("A collection of concentricity result objects.")]
  public class GdtConcentricityResultCollection : System.Collections.CollectionBase, System.IDisposable
  {
    public GdtConcentricityResultCollection()
    {
    }
    
    [Description("Retrieves a specific concentricity result from the collection by index.")]
    public GdtConcentricityResult this[int index]
    {
      get
      {
        // Each stored item is cast back to GdtConcentricityResult. An index outside 0 to Count - 1
        // makes the inner list throw.
        return (GdtConcentricityResult) InnerList[index];
      }
    }
    
    [Description("Will add a concentricity result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the concentricity object.")]
    public int Add(GdtConcentricityResult obj)
    {
      // Returns the index of the new item. Null and duplicate entries are accepted.
      return InnerList.Add(obj);
    }
    
    [Description("Returns the index of a given concentricity result object.")]
    public int IndexOf(GdtConcentricityResult value)
    {
      // Matching uses Equals. GdtConcentricityResult does not override Equals, so it matches the
      // same instance. Returns -1 when the item is absent.
      return InnerList.IndexOf(value);
    }
    
    [Description("Returns true if the given concentricity result object is in the collection.")]
    [return : MarshalAs(UnmanagedType.VariantBool)]
    public bool Contains(GdtConcentricityResult value)
    {
      return InnerList.Contains(value);
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Both paths end in the empty DisposeMembers, so disposing leaves the list and its results
      // untouched.
      bool managed = disposing;
      if (managed)
      {
        this.AbandonMembers();
        return;
      }
      this.DisposeMembers();
    }

    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void AbandonMembers()
    {
      this.DisposeMembers();
    }

    private void DisposeMembers()
{
    }
  }
}
