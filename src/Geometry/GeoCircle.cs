/*
 * Represents a circle by a native circle object of 96 bytes, which each instance allocates in its
 * constructor and frees on Dispose. The centre, normal and radius getters read through Module1
 * accessors and fall back to 0, or to false for IsValid, once the pointer is null. XYZIJKR writes
 * all three parts in one call. Persistence stores the seven numbers as doubles named X, Y, Z, I,
 * J, K and R. LoadObject applies them only when all seven are present. Clone gives each copy its
 * own native object.
 */
namespace MidaVex.Geometry {
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
  [System.Runtime.InteropServices.Guid("DB70723C-7E17-4427-93C2-29E71A43850B")]
  [System.ComponentModel.Description("An object used to define the geometry of a circle.")]
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.CLSCompliant(true)]
  public partial class GeoCircle : MidaVex.Geometry.GeoGeometry, System.ICloneable, MidaVex.GdtAnalysis.IGdtPersistance {
    /// <summary>
    /// LoadObject refuses any version other than this one.
    /// </summary>
    static private int m_version = 1;
    private unsafe GDTAnalysis.CCircle* m_pCCircle;
    public unsafe GeoCircle() {
      bool @__fcall = false;
      try {
        GDTAnalysis.CCircle* obj;
        {
          GDTAnalysis.CCircle* ptmp;
          {
            // The matching delete here and in __dtor__impl uses the same byte count, so the two
            // must stay in step.
            void* mem = Module1.@new(96ul);
            bool @__fcall2 = false;
            try {
              // If the allocation yields null, the circle stays without a native object and every
              // getter returns its default.
              ptmp = mem != null ? Module1.ConstructCCircle((GDTAnalysis.CCircle*) mem) : null;
              @__fcall2 = true;
            } finally {
              // A failed construction frees the raw memory. The outer finally then disposes the
              // base part, because __fcall is still false.
              if (!@__fcall2) Module1.delete(mem, 96ul);
            }
          }
          obj = ptmp;
        }
        m_pCCircle = obj;
        // Registers the pointer with GeoGeometry, so the base class works on the same native
        // object.
        SetObject((GDTAnalysis.CGeometry*) obj);
        @__fcall = true;
      } finally {
        if (!@__fcall) base.Dispose(true);
      }
    }
    [System.ComponentModel.Description("Returns the X coordinate of the circle.")]
    public unsafe double X {
      get {
        GDTAnalysis.CCircle* obj;
        double retVal = 0;
        obj = m_pCCircle;
        // The accessors return pointers into the native circle, and these are dereferenced to copy
        // the value out.
        if (obj != null) retVal = *Module1.PointX(Module1.GetCircleCentre(obj));
        return retVal;
      }
    }
    [System.ComponentModel.Description("Returns the Y coordinate of the circle.")]
    public unsafe double Y {
      get {
        GDTAnalysis.CCircle* obj;
        double retVal = 0;
        obj = m_pCCircle;
        if (obj != null) retVal = *Module1.PointY(Module1.GetCircleCentre(obj));
        return retVal;
      }
    }
    [System.ComponentModel.Description("Returns the Z coordinate of the circle.")]
    public unsafe double Z {
      get {
        GDTAnalysis.CCircle* obj;
        double retVal = 0;
        obj = m_pCCircle;
        if (obj != null) retVal = *Module1.PointZ(Module1.GetCircleCentre(obj));
        return retVal;
      }
    }
    [System.ComponentModel.Description("Returns the I component of the circle's vector.")]
    public unsafe double I {
      get {
        GDTAnalysis.CCircle* obj;
        double retVal = 0;
        obj = m_pCCircle;
        // The normal is read through a CVector pointer, so the same vector accessors serve I, J
        // and K.
        if (obj != null) retVal = *Module1.VectorI((GDTAnalysis.CVector*) Module1.GetCircleNormal(obj));
        return retVal;
      }
    }
    [System.ComponentModel.Description("Returns the J component of the circle's vector.")]
    public unsafe double J {
      get {
        GDTAnalysis.CCircle* obj;
        double retVal = 0;
        obj = m_pCCircle;
        if (obj != null) retVal = *Module1.VectorJ((GDTAnalysis.CVector*) Module1.GetCircleNormal(obj));
        return retVal;
      }
    }
    [System.ComponentModel.Description("Returns the K component of the circle's vector.")]
    public unsafe double K {
      get {
        GDTAnalysis.CCircle* obj;
        double retVal = 0;
        obj = m_pCCircle;
        if (obj != null) retVal = *Module1.VectorK((GDTAnalysis.CVector*) Module1.GetCircleNormal(obj));
        return retVal;
      }
    }
    [System.ComponentModel.Description("Returns the radius of the circle")]
    public unsafe double R {
      get {
        GDTAnalysis.CCircle* obj;
        double retVal = 0;
        obj = m_pCCircle;
        // The stored radius is read as is; whether it forms a usable circle is left to IsValid.
        if (obj != null) retVal = *Module1.GetCircleRadius(obj);
        return retVal;
      }
    }
    [System.ComponentModel.Description("True if a valid circle is defined.")]
    public unsafe bool IsValid {
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      get {
        GDTAnalysis.CCircle* obj;
        bool retVal = false;
        obj = m_pCCircle;
        // Returns false both when detached and when the native check fails.
        if (obj != null) retVal = Module1.IsCircleValid(obj);
        return retVal;
      }
    }
    [System.ComponentModel.Description("Method to set the centre, the normal and the radius of the circle.")]
    public unsafe void XYZIJKR(double x, double y, double z, double i, double j, double k, double r) {
      GDTAnalysis.CCircle* obj;
      obj = m_pCCircle;
      // The normal is normalised; with no native circle there is nothing to set.
      if (obj != null) {
        // For example, XYZIJKR(0, 0, 0, 0, 0, 2, 5) puts the centre at the origin, the normal at
        // 0, 0, 1 after normalising, and the radius at 5.
        Module1.SetPoint(Module1.GetCircleCentre(obj), x, y, z);
        Module1.SetUnitVector(Module1.GetCircleNormal(obj), i, j, k);
        *Module1.GetCircleRadius(obj) = r;
      }
    }
    [System.ComponentModel.Description("Method to clone the object.")]
    public virtual unsafe object Clone() {
      // The new circle allocates its own native object in its constructor, so disposing one copy
      // never frees the other's memory.
      Geometry.GeoCircle circle = new Geometry.GeoCircle();
      Module1.CopyCircle(circle.m_pCCircle, m_pCCircle);
      return circle;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public virtual int GetVersion() {
      return m_version;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetStrings() {
      // Only the doubles carry data. The other Get methods return new empty collections, which
      // callers can add to without affecting anything shared.
      return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetIntegers() {
      return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetDoubles() {
      MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles;
      doubles = new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
      // Values are read through the getters, so a disposed circle writes seven zeros.
      doubles.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("X", X));
      doubles.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("Y", Y));
      doubles.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("Z", Z));
      doubles.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("I", I));
      doubles.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("J", J));
      doubles.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("K", K));
      doubles.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("R", R));
      return doubles;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetFeatures() {
      return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetAnnotations() {
      return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects() {
      return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures(MidaVex.GdtAnalysis.GdtPersistancePairCollection current) {
      // A circle references no features or annotations, so the collection is passed back
      // unchanged.
      return current;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(MidaVex.GdtAnalysis.GdtPersistancePairCollection current) {
      return current;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public virtual bool LoadObject(int version, MidaVex.GdtAnalysis.GdtPersistancePairCollection integers, MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles, MidaVex.GdtAnalysis.GdtPersistancePairCollection strings, MidaVex.GdtAnalysis.GdtPersistancePairCollection features, MidaVex.GdtAnalysis.GdtPersistancePairCollection annotations, MidaVex.GdtAnalysis.GdtPersistancePairCollection relatedobjects) {
      if (version != m_version) return false;
      // Counts the recognised names. String switch cases compare ordinally and by case, so a pair
      // named x in lower case is not counted.
      int vals_found = 0;
      double x = 0, y = 0, z = 0, i = 0, j = 0, k = 0, r = 0;
      for (int index = 0; doubles != null && index < doubles.Count; ++ index) {
        MidaVex.GdtAnalysis.GdtPersistancePair pair = doubles[index];
        switch (pair.Name) {
          case "X": {
            ++ vals_found;
            // The cast unboxes, so a boxed int stored under X throws InvalidCastException.
            x = (double) pair.NamedObject;
            break;
          }
          case "Y": {
            ++ vals_found;
            y = (double) pair.NamedObject;
            break;
          }
          case "Z": {
            ++ vals_found;
            z = (double) pair.NamedObject;
            break;
          }
          case "I": {
            ++ vals_found;
            i = (double) pair.NamedObject;
            break;
          }
          case "J": {
            ++ vals_found;
            j = (double) pair.NamedObject;
            break;
          }
          case "K": {
            ++ vals_found;
            k = (double) pair.NamedObject;
            break;
          }
          case "R": {
            ++ vals_found;
            r = (double) pair.NamedObject;
            break;
          }
        }
        // Scanning stops once seven names have matched, so any later pairs are not examined.
        if (vals_found >= 7) break;
      }
      // For example, doubles holding X, Y, Z, I, J and K but no R give vals_found 6. The circle
      // then keeps its current values, yet the method still returns true.
      if (vals_found == 7) XYZIJKR(x, y, z, i, j, k, r);
      // True only means the version matched, not that any values were applied.
      return true;
    }
    private unsafe void __dtor__impl() {
      // Frees the 96 bytes allocated in the constructor; the null check and reset make a second
      // call harmless.
      if (m_pCCircle != null) {
        Module1.delete(m_pCCircle, 96ul);
        m_pCCircle = null;
      }
    }
    private void __dtor() {
      __dtor__impl();
    }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
      if (disposing) {
        try {
          // The base Dispose runs in finally, so the base layer is released even if freeing the
          // native circle throws.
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
