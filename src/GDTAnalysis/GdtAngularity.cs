/*
 * Creates and owns a native angularity tolerance object and plugs it into the orientation layer
 * beneath it. The constructor allocates 1640 bytes, builds the native object in them and passes
 * the pointer to SetOrientation. From then on the inherited orientation and datum members act on
 * this one object. Persistence adds no keys of its own: each Get method forwards to the base, and
 * only the version check belongs to this class. Dispose releases the native object, and then the
 * base layers clear their copies of the pointer.
 */
namespace MidaVex.GdtAnalysis {
  [System.Runtime.InteropServices.Guid("5D86CFF0-D2A0-40CE-B6D7-EA340A778BE9")]
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
  [System.CLSCompliant(true)]
  [System.ComponentModel.Description("An angularity tolerance object.")]
  public partial class GdtAngularity : MidaVex.GdtAnalysis.GdtOrientation, System.ICloneable, IGdtPersistance {
    /// <summary>
    /// This is the version written for this class, and LoadObject rejects any other value.
    /// </summary>
    static private int m_version = 1;
    private unsafe global::GDTAnalysis.CGDTAngularity* m_pCGDTAngularity;
    public unsafe GdtAngularity() {
      bool @__fcall = false;
      try {
        global::GDTAnalysis.CGDTAngularity* obj;
        {
          global::GDTAnalysis.CGDTAngularity* ptmp;
          {
            // The native object is built in raw memory of a fixed size, and the same size must be
            // passed when freeing it, both here and in __dtor__impl.
            void* mem = Module1.@new(1640ul);
            bool @__fcall2 = false;
            try {
              ptmp = mem != null ? Module1.ConstructAngularity((global::GDTAnalysis.CGDTAngularity*) mem) : null;
              @__fcall2 = true;
            } finally {
              // Construction failed, so the raw memory is freed at once. The outer finally then
              // disposes the base part, because __fcall is still false.
              if (!@__fcall2) Module1.delete(mem, 1640ul);
            }
          }
          obj = ptmp;
        }
        m_pCGDTAngularity = obj;
        // Shares the pointer with GdtOrientation, which passes it on to the datum layer. Until
        // this runs, the inherited getters return their defaults.
        SetOrientation((global::GDTAnalysis.IGDTOrientation*) obj);
        @__fcall = true;
      } finally {
        if (!@__fcall) base.Dispose(true);
      }
    }
    [System.ComponentModel.Description("Returns if the planar zone vector is required to be set for feature/tolerance zone shape.")]
    public unsafe GdtAnnotation.GdtDirectionVectorSpecification IsPlanarZoneVectorRequired() {
      int retVal = 0;
      global::GDTAnalysis.CGDTAngularity* obj;
      obj = m_pCGDTAngularity;
      // Without a native object the result is the enum value numbered 0.
      if (obj != null) retVal = Module1.IsPlanarZoneVectorRequired(obj);
      return ((MidaVex.GdtAnalysis.GdtAnnotation.GdtDirectionVectorSpecification) retVal);
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override int GetVersion() {
      return m_version;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetStrings() {
      return base.GetStrings();
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetIntegers() {
      return base.GetIntegers();
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetDoubles() {
      return base.GetDoubles();
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetFeatures() {
      return base.GetFeatures();
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetAnnotations() {
      return base.GetAnnotations();
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects() {
      return base.GetRelatedObjects();
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures(MidaVex.GdtAnalysis.GdtPersistancePairCollection current) {
      return base.ReferencedFeatures(current);
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(MidaVex.GdtAnalysis.GdtPersistancePairCollection current) {
      return base.ReferencedAnnotations(current);
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public override bool LoadObject(int version, MidaVex.GdtAnalysis.GdtPersistancePairCollection integers, MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles, MidaVex.GdtAnalysis.GdtPersistancePairCollection strings, MidaVex.GdtAnalysis.GdtPersistancePairCollection features, MidaVex.GdtAnalysis.GdtPersistancePairCollection annotations, MidaVex.GdtAnalysis.GdtPersistancePairCollection relatedobjects) {
      if (version != m_version) return false;
      // Returns whatever the orientation layer reports, since the angularity keeps no extra values
      // of its own to read.
      if (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects)) return true; else return false;
    }
    [System.ComponentModel.Description("A string describing the object type")]
    public override string ToString() {
      // The text comes from the resource table under the shown key and not from the type name.
      return Module1.ResourceString("IDS_ANGULARITY");
    }
    private void __dtor() {
      __dtor__impl();
    }
    /// <summary>
    /// Releases the native angularity with the size it was allocated with.
    /// </summary>
    private unsafe void __dtor__impl() {
      global::GDTAnalysis.CGDTAngularity* obj = m_pCGDTAngularity;
      // The field is cleared before the release call, so getters such as
      // IsPlanarZoneVectorRequired fall back to their defaults afterwards.
      m_pCGDTAngularity = null;
      Module1.ReleaseObject(obj, 1640ul);
    }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
      if (disposing) {
        try {
          // The base Dispose runs in finally, so the orientation layer's copy of the pointer is
          // cleared even if this release throws.
          __dtor();
        } finally {
          base.Dispose(true);
        }
      } else {
        try {
          __dtor__impl();
        } finally {
          base.Dispose(false);
        }
      }
    }
  }
}
