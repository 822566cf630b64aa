/*
 * Holds straightness results in a typed wrapper over CollectionBase's inner list, exposing indexed
 * reads, Add, IndexOf and Contains to COM clients.
 */
namespace MidaVex.GdtAnalysis
{
  using System;
  using System.Runtime.InteropServices;
  using System.Collections;
  using System.ComponentModel;

  [Guid("90D6D484-CA75-46CB-A67F-B26FDAABDDB8")]
  [ClassInterface(ClassInterfaceType.AutoDual)]
  [CLSCompliant(true)]
  [Description("A collection of straightness tolerance result objects.")]
  [ComVisible(true)]
  public class GdtStraightnessResultCollection : CollectionBase, IDisposable
  {


    public GdtStraightnessResultCollection() : base()
    { }

    [Description("Retrieves a specific straightness result from the collection by index.")]
    public GdtStraightnessResult this[int index]
    {
      // This indexer is read-only, and an index outside 0 to Count-1 throws from the inner list.
      get{ return (GdtStraightnessResult)InnerList[index];}
    }

    [Description("Will add a straightness result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the straightness object.")]
    public Int32 Add(GdtStraightnessResult obj)
    {
      // Returns the zero-based position of the new item, for example 0 for the first add.
      return InnerList.Add(obj);
    }

    [Description("Returns the index of a given straightness result object.")]
    public Int32 IndexOf(GdtStraightnessResult value)
    {
      // Returns -1 when the object is absent; matching uses the items' Equals.
      return InnerList.IndexOf(value);
    }

    [Description("Returns true if the given straightness result object is in the collection.")]
    [return: MarshalAs(UnmanagedType.VariantBool)]
    public bool Contains(GdtStraightnessResult value)
    {
      return InnerList.Contains(value);
    }
    
    #region "Protected"

    /// <summary>
    /// cleanup_native is empty, so neither branch releases anything, and the results held in the
    /// list are not disposed.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        clean_up();
      }
      else
      {
        cleanup_native();
      }
      
    }
    #endregion
    #region "Public"

    public void Dispose()
    {
        Dispose(true);
        // No finalizer is declared in this class, so this call only follows the standard dispose
        // pattern.
        GC.SuppressFinalize(this);
    }


    #endregion

    #region "Private"
    private void clean_up()
    {
      cleanup_native();
    }

    private void cleanup_native()
    {
    }
    #endregion
  }
}
