/*
 * Wraps native geometry objects in managed classes: GeoGeometry holds a shared native pointer, and
 * GeoTransform allocates a native transform, exposes its 3x3 rotation matrix and XYZ offset as
 * doubles, and round-trips them through name/value pair collections. A GeoTransform sets the base
 * pointer to its own native object once construction succeeds, and Dispose releases the native
 * memory in the derived class before the base clears its alias. Every accessor checks for a null
 * native pointer first, so reads return 0.0 and writes do nothing when allocation failed or after
 * disposal. CMyString is a fixed-size native string slot whose copy and release go through
 * Module1.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;

namespace GDTAnalysis
{
  /// <summary>
  /// The explicit Size of 32 bytes fixes the managed layout to the native size, even though the
  /// only declared field is an 8-byte long.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Size = 32)]
  unsafe internal struct CMyString
  {
    private long m_storage;

    /// <summary>
    /// Both arguments are raw pointers, so the caller must keep the two structs pinned or in native
    /// memory for the duration of the call.
    /// </summary>
    public static void CopyFrom(CMyString* target, CMyString* source)
    {
      Module1.CopyNativeString(target, source);
    }

    public static void Release(CMyString* target)
    {
      Module1.DestroyNativeString(target);
    }
  }
}

namespace MidaVex
{
  namespace Geometry
  {
#region General Utility Classes
    public abstract class GeoGeometry : IDisposable
    {
      /// <summary>
      /// Alias of the derived object's native pointer; this class only stores and clears it and
      /// never frees the memory itself.
      /// </summary>
      unsafe private CGeometry* m_pGeoObject;

      [Description("Method to get the native pointer.")]
      [ComVisible(false)]
      unsafe public CGeometry* GetNativePointer()
      {
        return m_pGeoObject;
      }

      unsafe protected GeoGeometry()
      {
        m_pGeoObject = null;
      }

      /// <summary>
      /// Declared private protected, so only derived classes in this assembly can attach a native
      /// object.
      /// </summary>
      unsafe private protected void SetObject(CGeometry* obj)
      {
        m_pGeoObject = obj;
      }

      private void InternalDispose_V()
      {
        InternalDispose();
      }
      unsafe private void InternalDispose()
      {
        m_pGeoObject = null;
      }

      /// <summary>
      /// Both branches end in the same private InternalDispose, which only nulls the pointer, so
      /// the flag makes no difference at this level.
      /// </summary>
      [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
      protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean deleting)
      {
        if (deleting)
          InternalDispose_V();
        else
          InternalDispose();
      }

      /// <summary>
      /// Runs the derived override with true, so a GeoTransform frees its native memory here, then
      /// suppresses finalization.
      /// </summary>
      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
#endregion
#region Annotations
    [Guid("C1E9CE8A-CB2B-4454-A914-EEAFE0C53D51")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Description("An object used to define a transformation.")]
    [CLSCompliant(true)]
    public partial class GeoTransform : GeoGeometry, ICloneable, GdtAnalysis.IGdtPersistance
    {
      /// <summary>
      /// The same native object is also stored in the base pointer through SetObject; this field
      /// owns it and is the one passed to delete.
      /// </summary>
      unsafe private CTransform* m_pCTransform;

      /// <summary>
      /// If allocation returns null, m_pCTransform stays null and the object still finishes
      /// constructing, with every getter returning 0.0.
      /// </summary>
      unsafe public GeoTransform()
      {
        bool constructed = false;
        try
        {
          // Requests 104 bytes, the same size later passed to delete in InternalDispose and in the
          // catch below.
          CTransform* memory = (CTransform*)Module1.@new(104ul);
          try
          {
            if (memory != null)
              m_pCTransform = Module1.ConstructTransform(memory);
            else
              m_pCTransform = null;
          }
          catch
          {
            // Frees the raw block when the native constructor throws, then rethrows so the finally
            // block sees construction as incomplete.
            Module1.delete(memory, 104ul);
            throw;
          }
          SetObject((CGeometry*)m_pCTransform);
          constructed = true;
        }
        finally
        {
          // base.Dispose(true) is a non-virtual call, so on failure it only clears the base
          // pointer and does not reach this class's delete.
          if (!constructed)
            base.Dispose(true);
        }
      }

      unsafe public GeoTransform(double r1c1, double r1c2, double r1c3, double r2c1, double r2c2,
        double r2c3, double r3c1, double r3c2, double r3c3, double x, double y, double z)
      {
        bool constructed = false;
        try
        {
          CTransform* memory = (CTransform*)Module1.@new(104ul);
          try
          {
            if (memory != null)
              m_pCTransform = Module1.ConstructTransform(memory);
            else
              m_pCTransform = null;
          }
          catch
          {
            Module1.delete(memory, 104ul);
            throw;
          }
          // Rotation and XYZ run before SetObject, so if either throws, the base pointer was never
          // set and the finally block clears only a null field.
          Rotation(r1c1, r1c2, r1c3, r2c1, r2c2, r2c3, r3c1, r3c2, r3c3);
          XYZ(x, y, z);
          SetObject((CGeometry*)m_pCTransform);
          constructed = true;
        }
        finally
        {
          if (!constructed)
            base.Dispose(true);
        }
      }

      [Description("Returns the the value of row 1 column 1.")]
      unsafe public double R1C1
      {
        get
        {
          CTransform* fake;
          double toret = 0.0;
          // The matrix is read row-major from one contiguous array, so element (row, col) sits at
          // index (row-1)*3 + (col-1); for example R2C3 gives (2-1)*3 + (3-1) = 5.
          if ((fake = m_pCTransform) != null)
            toret = *Module1.GetTransformMatrix(fake);
          return toret;
        }
      }

      [Description("Returns the the value of row 1 column 2.")]
      unsafe public double R1C2
      {
        get
        {
          CTransform* fake;
          double toret = 0.0;
          if ((fake = m_pCTransform) != null)
            toret = Module1.GetTransformMatrix(fake)[1];
          return toret;
        }
      }

      [Description("Returns the the value of row 1 column 3.")]
      unsafe public double R1C3
      {
        get
        {
          CTransform* fake;
          double toret = 0.0;
          if ((fake = m_pCTransform) != null)
            toret = Module1.GetTransformMatrix(fake)[2];
          return toret;
        }
      }

      [Description("Returns the the value of row 2 column 1.")]
      unsafe public double R2C1
      {
        get
        {
          CTransform* fake;
          double toret = 0.0;
          if ((fake = m_pCTransform) != null)
            toret = Module1.GetTransformMatrix(fake)[3];
          return toret;
        }
      }

      [Description("Returns the the value of row 2 column 2.")]
      unsafe public double R2C2
      {
        get
        {
          CTransform* fake;
          double toret = 0.0;
          if ((fake = m_pCTransform) != null)
            toret = Module1.GetTransformMatrix(fake)[4];
          return toret;
        }
      }

      [Description("Returns the the value of row 2 column 3.")]
      unsafe public double R2C3
      {
        get
        {
          CTransform* fake;
          double toret = 0.0;
          if ((fake = m_pCTransform) != null)
            toret = Module1.GetTransformMatrix(fake)[5];
          return toret;
        }
      }

      [Description("Returns the the value of row 3 column 1.")]
      unsafe public double R3C1
      {
        get
        {
          CTransform* fake;
          double toret = 0.0;
          if ((fake = m_pCTransform) != null)
            toret = Module1.GetTransformMatrix(fake)[6];
          return toret;
        }
      }

      [Description("Returns the the value of row 3 column 2.")]
      unsafe public double R3C2
      {
        get
        {
          CTransform* fake;
          double toret = 0.0;
          if ((fake = m_pCTransform) != null)
            toret = Module1.GetTransformMatrix(fake)[7];
          return toret;
        }
      }

      [Description("Returns the the value of row 3 column 3.")]
      unsafe public double R3C3
      {
        get
        {
          CTransform* fake;
          double toret = 0.0;
          if ((fake = m_pCTransform) != null)
            toret = Module1.GetTransformMatrix(fake)[8];
          return toret;
        }
      }

      [Description("Returns the X offset of the transformation.")]
      unsafe public double X
      {
        get
        {
          CTransform* fake;
          double toret = 0.0;
          // The offset is a separate three-double array from the matrix, indexed 0, 1, 2 for X, Y,
          // Z.
          if ((fake = m_pCTransform) != null)
            toret = Module1.GetTransformOffset(fake)[0];
          return toret;
        }
      }

      [Description("Returns the Y offset of the transformation.")]
      unsafe public double Y
      {
        get
        {
          CTransform* fake;
          double toret = 0.0;
          if ((fake = m_pCTransform) != null)
            toret = Module1.GetTransformOffset(fake)[1];
          return toret;
        }
      }

      [Description("Returns the Z offset of the transformation.")]
      unsafe public double Z
      {
        get
        {
          CTransform* fake;
          double toret = 0.0;
          if ((fake = m_pCTransform) != null)
            toret = Module1.GetTransformOffset(fake)[2];
          return toret;
        }
      }

      [Description("Method to set the rotation matrix, row by row.")]
      unsafe public void Rotation(double r1c1, double r1c2, double r1c3, double r2c1, double r2c2,
        double r2c3, double r3c1, double r3c2, double r3c3)
      {
        CTransform* fake;
        if ((fake = m_pCTransform) != null)
        {
          // Writes through the native pointer in place, so the change is visible to any native
          // code that shares this transform.
          double* m = Module1.GetTransformMatrix(fake);
          m[0] = r1c1;
          m[1] = r1c2;
          m[2] = r1c3;
          m[3] = r2c1;
          m[4] = r2c2;
          m[5] = r2c3;
          m[6] = r3c1;
          m[7] = r3c2;
          m[8] = r3c3;
        }
      }

      [Description("Method to set the X, Y and Z offset of the transformation.")]
      unsafe public void XYZ(double x, double y, double z)
      {
        CTransform* fake;
        if ((fake = m_pCTransform) != null)
        {
          double* t = Module1.GetTransformOffset(fake);
          t[0] = x;
          t[1] = y;
          t[2] = z;
        }
      }

      [Description("Method to clone the object.")]
      unsafe public virtual object Clone()
      {
        // The new instance gets its own native allocation, and CopyTransform then fills it from
        // this object's transform, so the two never share memory.
        GeoTransform toret = new GeoTransform();
        Module1.CopyTransform(toret.m_pCTransform, m_pCTransform);
        return toret;
      }

      /// <summary>
      /// Static, so every instance reports and accepts the same version; LoadObject rejects any
      /// other number.
      /// </summary>
      static private int m_version = 1;

      [ComVisible(false)]
      public virtual int GetVersion()
      {
        return m_version;
      }

      [ComVisible(false)]
      unsafe public virtual GdtAnalysis.GdtPersistancePairCollection GetStrings()
      {
        GdtAnalysis.GdtPersistancePairCollection collection = new GdtAnalysis.GdtPersistancePairCollection();
        return collection;
      }

      [ComVisible(false)]
      unsafe public virtual GdtAnalysis.GdtPersistancePairCollection GetIntegers()
      {
        GdtAnalysis.GdtPersistancePairCollection collection = new GdtAnalysis.GdtPersistancePairCollection();
        return collection;
      }

      [ComVisible(false)]
      unsafe public virtual GdtAnalysis.GdtPersistancePairCollection GetDoubles()
      {
        GdtAnalysis.GdtPersistancePairCollection collection = new GdtAnalysis.GdtPersistancePairCollection();
        collection.Add(new GdtAnalysis.GdtPersistancePair("R1C1", R1C1));
        collection.Add(new GdtAnalysis.GdtPersistancePair("R1C2", R1C2));
        collection.Add(new GdtAnalysis.GdtPersistancePair("R1C3", R1C3));
        collection.Add(new GdtAnalysis.GdtPersistancePair("R2C1", R2C1));
        collection.Add(new GdtAnalysis.GdtPersistancePair("R2C2", R2C2));
        collection.Add(new GdtAnalysis.GdtPersistancePair("R2C3", R2C3));
        collection.Add(new GdtAnalysis.GdtPersistancePair("R3C1", R3C1));
        collection.Add(new GdtAnalysis.GdtPersistancePair("R3C2", R3C2));
        collection.Add(new GdtAnalysis.GdtPersistancePair("R3C3", R3C3));
        collection.Add(new GdtAnalysis.GdtPersistancePair("X", X));
        collection.Add(new GdtAnalysis.GdtPersistancePair("Y", Y));
        collection.Add(new GdtAnalysis.GdtPersistancePair("Z", Z));
        return collection;
      }

      [ComVisible(false)]
      unsafe public virtual GdtAnalysis.GdtPersistancePairCollection GetFeatures()
      {
        GdtAnalysis.GdtPersistancePairCollection collection = new GdtAnalysis.GdtPersistancePairCollection();
        return collection;
      }

      [ComVisible(false)]
      unsafe public virtual GdtAnalysis.GdtPersistancePairCollection GetAnnotations()
      {
        GdtAnalysis.GdtPersistancePairCollection collection = new GdtAnalysis.GdtPersistancePairCollection();
        return collection;
      }

      [ComVisible(false)]
      unsafe public virtual GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects()
      {
        GdtAnalysis.GdtPersistancePairCollection collection = new GdtAnalysis.GdtPersistancePairCollection();
        return collection;
      }

      [ComVisible(false)]
      unsafe public virtual GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures(GdtAnalysis.GdtPersistancePairCollection current)
      {
        return current;
      }

      [ComVisible(false)]
      unsafe public virtual GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(GdtAnalysis.GdtPersistancePairCollection current)
      {
        return current;
      }

      [ComVisible(false)]
      [return: MarshalAs(UnmanagedType.U1)]
      unsafe public virtual bool LoadObject(int version, GdtAnalysis.GdtPersistancePairCollection integers,
        GdtAnalysis.GdtPersistancePairCollection doubles, GdtAnalysis.GdtPersistancePairCollection strings,
        GdtAnalysis.GdtPersistancePairCollection features, GdtAnalysis.GdtPersistancePairCollection annotations,
        GdtAnalysis.GdtPersistancePairCollection relatedobjects)
      {
        // A version mismatch is the only case that returns false; every other input returns true.
        if (version != m_version)
          return false;
        int foundcnt = 0;
        double r1c1 = 0.0, r1c2 = 0.0, r1c3 = 0.0, r2c1 = 0.0, r2c2 = 0.0, r2c3 = 0.0, r3c1 = 0.0, r3c2 = 0.0, r3c3 = 0.0, x = 0.0, y = 0.0, z = 0.0;
        // A null or empty collection skips the loop, leaving foundcnt at 0, so the transform keeps
        // its current values.
        for (int ix = 0; doubles != null && ix < doubles.Count; ix++)
        {
          GdtAnalysis.GdtPersistancePair pair = doubles[ix];
          // Names are compared with CompareTo, and any pair whose name matches none of the twelve
          // is ignored without being counted.
          if (pair.Name.CompareTo("X") == 0)
          {
            ++foundcnt;
            // The cast unboxes NamedObject and throws InvalidCastException if the stored value is
            // not a boxed double.
            x = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("Y") == 0)
          {
            ++foundcnt;
            y = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("Z") == 0)
          {
            ++foundcnt;
            z = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("R1C1") == 0)
          {
            ++foundcnt;
            r1c1 = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("R1C2") == 0)
          {
            ++foundcnt;
            r1c2 = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("R1C3") == 0)
          {
            ++foundcnt;
            r1c3 = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("R2C1") == 0)
          {
            ++foundcnt;
            r2c1 = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("R2C2") == 0)
          {
            ++foundcnt;
            r2c2 = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("R2C3") == 0)
          {
            ++foundcnt;
            r2c3 = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("R3C1") == 0)
          {
            ++foundcnt;
            r3c1 = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("R3C2") == 0)
          {
            ++foundcnt;
            r3c2 = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("R3C3") == 0)
          {
            ++foundcnt;
            r3c3 = (double)pair.NamedObject;
          }
          // The counter tallies matches, not distinct names, so a repeated name counts twice;
          // twelve pairs with one duplicate reach 12 while the missing entry stays 0.0 and the
          // later duplicate wins.
          if (foundcnt >= 12) break;
        }
        // With fewer than twelve matches nothing is applied, yet the method still returns true, so
        // a partial set leaves the existing transform untouched.
        if (foundcnt == 12)
        {
          Rotation(r1c1, r1c2, r1c3, r2c1, r2c2, r2c3, r3c1, r3c2, r3c3);
          XYZ(x, y, z);
        }
        return true;
      }
      private void InternalDispose_V()
      {
        InternalDispose();
      }
      unsafe private void InternalDispose()
      {
        // Deletes the native transform with the 104-byte size used at allocation, then nulls the
        // field so the getters fall back to 0.0.
        Module1.delete(m_pCTransform, 104ul);
        m_pCTransform = null;
      }

      [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
      protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean deleting)
      {
        // Frees this class's native object first, and the finally block makes sure the base
        // pointer is cleared even if delete throws.
        if (deleting)
          try
          {
            InternalDispose_V();
          }
          finally
          {
            base.Dispose(true);
          }
        else
          try
          {
            InternalDispose();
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
