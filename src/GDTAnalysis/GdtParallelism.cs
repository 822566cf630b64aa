/*
 * Wraps a natively allocated parallelism tolerance in a COM-visible managed object that shares its
 * native object with the base orientation class. The constructor allocates and constructs the
 * native object, stores its pointer and hands the same pointer to the base through SetOrientation.
 * Queries read that pointer, and Dispose releases it before disposing the base. The persistence
 * members pass straight through to the base, adding only a version check when loading.
 */
namespace MidaVex.GdtAnalysis
{
  using System;
  using System.Runtime.InteropServices;


  using System.ComponentModel;

  [Guid("C39D89AB-AB8C-405C-A3BA-71C10AB34229")]  
  [ClassInterface(ClassInterfaceType.AutoDual)]
  [CLSCompliant(true)]
  [Description("A parallelism orientation tolerance object.")]
  [ComVisible(true)]
  public partial class GdtParallelism : MidaVex.GdtAnalysis.GdtOrientation, System.ICloneable, IGdtPersistance
  {

    /// <summary>
    /// Owns the native parallelism; set once by the constructor and cleared by cleanup_native,
    /// after which queries fall back to their default result.
    /// </summary>
    private unsafe global::GDTAnalysis.CGDTParallelism* m_pCGDTParallelism;

    /// <summary>
    /// Static, so every instance reports and accepts the same persistence version.
    /// </summary>
    private static int m_version = 1; 
    // constructor

    public GdtParallelism() : base()
    {
      // Stays false if any step below throws, so the finally block disposes the base before the
      // exception leaves the constructor.
      bool succeeded = false;
      try
      {

        unsafe
        {
          global::GDTAnalysis.CGDTParallelism* nativeObject;
          // This byte count is the same one passed to delete and ReleaseObject below; keep the
          // three in step.
          global::GDTAnalysis.CGDTParallelism* memory = (global::GDTAnalysis.CGDTParallelism*)Module1.@new(1640ul);
          bool constructionSucceeded = false;
          try
          {
            // A null allocation leaves nativeObject null rather than throwing, so the object is
            // then built without a native parallelism.
            nativeObject = memory != null ? Module1.ConstructParallelism(memory) : null;
            constructionSucceeded = true;
          }
          finally
          {
            // The flag is false here only when ConstructParallelism threw; the raw memory is then
            // freed and the exception continues.
            if (!constructionSucceeded)
            {
              Module1.delete(memory, 1640ul);
            }
          }
          
          m_pCGDTParallelism = nativeObject;
          // The base receives the same pointer viewed through its orientation interface, so both
          // classes refer to one native object.
          this.SetOrientation((global::GDTAnalysis.IGDTOrientation*)nativeObject);
        }
        succeeded = true;
      }
      finally
      {
        if (!succeeded)
        {
          base.Dispose(true);
        }

      }
    }

    #region "Members"
    
    [Description("Returns if the planar zone vector is required to be set for feature/tolerance zone shape.")]
    public GdtAnnotation.GdtDirectionVectorSpecification IsPlanarZoneVectorRequired()
    {
      unsafe
      {
        int returnValue = 0;
        // Reading the field into a local lets a pointer cleared by cleanup_native be caught before
        // the native call.
        global::GDTAnalysis.CGDTParallelism* p = this.m_pCGDTParallelism;
        if (p != null)
        {
          returnValue = Module1.IsPlanarZoneVectorRequired(p);
        }
        // With no native object, the raw value 0 is cast to the enum.
        return (MidaVex.GdtAnalysis.GdtAnnotation.GdtDirectionVectorSpecification)returnValue;

      }
    }
    #endregion

    #region "Persistance Members"

    [ComVisible(false)]
    public override int GetVersion() 
    {
        return m_version;
    }
    
    [ComVisible(false)]
    public override GdtPersistancePairCollection GetStrings()
    { 
        return base.GetStrings();
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetIntegers()
    {
        return base.GetIntegers();
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetDoubles()
    {
        return base.GetDoubles();
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetFeatures()
    {
        return base.GetFeatures();
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetAnnotations()
    {
        return base.GetAnnotations();
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetRelatedObjects()
    {
        return base.GetRelatedObjects();
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
    {
        return base.ReferencedFeatures(current);
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
    {
        return base.ReferencedAnnotations(current);
    }

    [ComVisible(false)]
    public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
    {
        // Only version 1 data loads; for example, version 2 returns false without calling the
        // base.
        if (version != m_version)
            return false;
        // Convert.ToInt32 turns the base result into 1 or 0, so the comparison returns the base's
        // bool unchanged.
        return (Convert.ToInt32(base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))) != 0;
    }
    #endregion

    #region "Overrides"
    [Description("A string describing the object type")]
    public override String ToString()
    {
      // Returns a resource string looked up by key, not the type name.
      return Module1.ResourceString("IDS_PARALLELISM");
    }
    #endregion

    #region "Private"
    
    unsafe
    private void clean_up()
    {
      cleanup_native();
    }

    /// <summary>
    /// Releases the native parallelism with the size it was allocated with.
    /// </summary>
    unsafe
    private void cleanup_native()
    {
      // The field is cleared before the release so the object no longer holds a pointer to freed
      // memory.
      global::GDTAnalysis.CGDTParallelism* p = this.m_pCGDTParallelism;
      this.m_pCGDTParallelism = null;
      Module1.ReleaseObject(p, 1640ul);
    }
    #endregion

    #region "Protected"

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]    protected override void Dispose(bool disposing)
    {
      // Both branches free the native object, and each finally block makes sure the base is
      // disposed even if the release throws.
      if (disposing)
      {
        try
        {
          clean_up();
        }
        finally
        {
          base.Dispose(true);
        }
      }
      else
      {
        try
        {
          cleanup_native();
        }
        finally
        {
          base.Dispose(false);
        }
      }
    }
    #endregion
  }
}
