/*
 * Wraps a natively allocated perpendicularity tolerance in a COM-visible managed object whose
 * native object is also used by the base orientation class. Construction allocates the native
 * object, constructs it in place, keeps its pointer and passes that pointer to the base through
 * SetOrientation. The planar zone query reads the pointer, and Dispose frees it and then disposes
 * the base. Persistence calls go straight to the base, with a version check added on load.
 */
namespace MidaVex.GdtAnalysis
{
  using System;
  using System.Runtime.InteropServices;


  using System.ComponentModel;

  [Guid("425137BB-DCF0-4130-91F0-7EB34491A394")]  
  [ClassInterface(ClassInterfaceType.AutoDual)]
  [CLSCompliant(true)]
  [Description("A perpendicularity orientation tolerance object.")]
  [ComVisible(true)]
  public partial class GdtPerpendicularity : MidaVex.GdtAnalysis.GdtOrientation, System.ICloneable, IGdtPersistance
  {

    /// <summary>
    /// Owns the native perpendicularity; assigned in the constructor and set to null by
    /// cleanup_native, after which the query returns its default.
    /// </summary>
    private unsafe global::GDTAnalysis.CGDTPerpendicularity* m_pCGDTPerpendicularity;

    /// <summary>
    /// Shared by all instances as the single version written and accepted by persistence.
    /// </summary>
    private static int m_version = 1; 
    // constructor

    public GdtPerpendicularity() : base()
    {
      // Remains false if anything below throws, so the finally block disposes the base before the
      // exception propagates.
      bool succeeded = false;
      try
      {

        unsafe
        {
          global::GDTAnalysis.CGDTPerpendicularity* nativeObject;
          // The same byte count is used by delete and ReleaseObject below; change all three
          // together.
          global::GDTAnalysis.CGDTPerpendicularity* memory = (global::GDTAnalysis.CGDTPerpendicularity*)Module1.@new(1640ul);
          bool constructionSucceeded = false;
          try
          {
            // When allocation returns null, nativeObject is null and construction continues
            // without a native perpendicularity.
            nativeObject = memory != null ? Module1.ConstructPerpendicularity(memory) : null;
            constructionSucceeded = true;
          }
          finally
          {
            // Reached with the flag false only if ConstructPerpendicularity threw; the
            // unconstructed memory is freed and the exception keeps going.
            if (!constructionSucceeded)
            {
              Module1.delete(memory, 1640ul);
            }
          }
          
          m_pCGDTPerpendicularity = nativeObject;
          // The base is given the same pointer through its orientation interface, so both classes
          // work on one native object.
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
        // Taking a local copy lets the null check catch a pointer already cleared by
        // cleanup_native.
        global::GDTAnalysis.CGDTPerpendicularity* p = this.m_pCGDTPerpendicularity;
        if (p != null)
        {
          returnValue = Module1.IsPlanarZoneVectorRequired(p);
        }
        // If there is no native object, the raw value 0 is cast to the enum.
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
        // Any version other than 1 is rejected; version 2, for instance, returns false without
        // reaching the base.
        if (version != m_version)
            return false;
        // Convert.ToInt32 maps the base result to 1 or 0, and comparing with 0 gives back the same
        // bool.
        return (Convert.ToInt32(base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))) != 0;
    }
    #endregion

    #region "Overrides"
    [Description("A string describing the object type")]
    public override String ToString()
    {
      // The display text comes from a resource string keyed by name, not from the type name.
      return Module1.ResourceString("IDS_PERPENDICULARITY");
    }
    #endregion

    #region "Private"
    
    unsafe
    private void clean_up()
    {
      cleanup_native();
    }

    /// <summary>
    /// Releases the native perpendicularity with the size it was allocated with.
    /// </summary>
    unsafe
    private void cleanup_native()
    {
      // Clearing the field first keeps the object from holding a pointer to released memory.
      global::GDTAnalysis.CGDTPerpendicularity* p = this.m_pCGDTPerpendicularity;
      this.m_pCGDTPerpendicularity = null;
      Module1.ReleaseObject(p, 1640ul);
    }
    #endregion

    #region "Protected"

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]    protected override void Dispose(bool disposing)
    {
      // Both branches release the native object, and each finally block ensures the base is still
      // disposed if that release throws.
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
