/*
 * Wraps a native open-slot geometry record, held through a raw pointer, and exposes its origin,
 * direction vector, width and validity as read-only properties, with XYZIJK setting them all in
 * one call. The constructor allocates the native record through Module1 and registers it with the
 * base geometry via SetObject, and Dispose frees it. Every property getter checks the pointer
 * first, so a missing record reads as zeros and invalid. For persistence, GetDoubles saves seven
 * named values and LoadObject reads them back, applying them through XYZIJK only when the version
 * matches and all seven are counted.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using GDTAnalysis;

namespace MidaVex.Geometry
{
   /// <summary>
   /// Represents an open slot.
   /// </summary>
   [Guid("83E9850E-6EEE-4691-9279-572BB6800FAB")]
   [ClassInterface(ClassInterfaceType.AutoDual)]
   [Description("An object used to define the geometry of an open slot.")]
   [CLSCompliant(true)]
   [ComVisible(true)]
   public unsafe partial class GeoOpenSlot : GeoGeometry, ICloneable, MidaVex.GdtAnalysis.IGdtPersistance
   {
      #region Generic Members
      /// <summary>
      /// Format version for persistence. GetVersion reports it and LoadObject refuses any other
      /// value, so the saved pair names and this number belong together.
      /// </summary>
      private static int m_version = 1;
      #endregion

      #region Member Variables
      /// <summary>
      /// Native record owned by this object. It is null if allocation returned null, and again
      /// after ReleaseNative.
      /// </summary>
      COpenSlot* m_pCOpenSlot;
      #endregion

      #region Constructors & Destructors
      public GeoOpenSlot() : base()
      {
         // Raw storage of exactly the struct's size is allocated and then overwritten with a
         // default-constructed COpenSlot, so its fields are initialised before the base class sees
         // the pointer.
         m_pCOpenSlot = (COpenSlot*)Module1.@new((ulong)sizeof(COpenSlot));
         if (m_pCOpenSlot != null)
            *m_pCOpenSlot = new COpenSlot();
         // The base class receives the same address as its generic geometry, so base operations
         // and this class act on one native record.
         SetObject((CGeometry*)m_pCOpenSlot);
      }

      protected override void Dispose(bool disposing)
      {
         try
         {
            // The native record is freed before the base dispose runs, and the finally block
            // ensures the base dispose still runs if the release throws.
            ReleaseNative();
         }
         finally
         {
            base.Dispose(disposing);
         }
      }

      /// <summary>
      /// Frees the native slot allocated in the constructor; the reset makes a second call harmless.
      /// </summary>
      private void ReleaseNative()
      {
         if (m_pCOpenSlot != null)
         {
            // The size passed here must match the size used for the allocation in the constructor.
            Module1.delete(m_pCOpenSlot, (ulong)sizeof(COpenSlot));
            m_pCOpenSlot = null;
         }
      }
      #endregion

      #region Properties
      /// <summary>
      /// Returns the X coordinate of the open slot.
      /// </summary>
      [Description("Returns the X coordinate of the open slot.")]
      public double X
      {
         get
         {
            double x = 0.0;
            // With no native record this returns 0.0 instead of dereferencing null. Y, Z, VectorI,
            // VectorJ, VectorK and Width follow the same pattern.
            if (m_pCOpenSlot != null)
            {
               x = m_pCOpenSlot->X();
            }
            return x;
         }
      }

      /// <summary>
      /// Returns the Y coordinate of the open slot.
      /// </summary>
      [Description("Returns the Y coordinate of the open slot.")]
      public double Y
      {
         get
         {
            double y = 0.0;
            if (m_pCOpenSlot != null)
            {
               y = m_pCOpenSlot->Y();
            }
            return y;
         }
      }

      /// <summary>
      /// Returns the Z coordinate of the open slot.
      /// </summary>
      [Description("Returns the Z coordinate of the open slot.")]
      public double Z
      {
         get
         {
            double z = 0.0;
            if (m_pCOpenSlot != null)
            {
               z = m_pCOpenSlot->Z();
            }
            return z;
         }
      }

      /// <summary>
      /// Returns the I component of the open slots vector.
      /// </summary>
      [Description("Returns the I component of the open slots vector.")]
      public double VectorI
      {
         get
         {
            double i = 0.0;
            if (m_pCOpenSlot != null)
            {
               i = m_pCOpenSlot->I();
            }
            return i;
         }
      }

      /// <summary>
      /// Returns the J component of the open slots vector.
      /// </summary>
      [Description("Returns the J component of the open slots vector.")]
      public double VectorJ
      {
         get
         {
            double j = 0.0;
            if (m_pCOpenSlot != null)
            {
               j = m_pCOpenSlot->J();
            }
            return j;
         }
      }

      /// <summary>
      /// Returns the K component of the open slots vector.
      /// </summary>
      [Description("Returns the K component of the open slots vector.")]
      public double VectorK
      {
         get
         {
            double k = 0.0;
            if (m_pCOpenSlot != null)
            {
               k = m_pCOpenSlot->K();
            }
            return k;
         }
      }

      /// <summary>
      /// Returns the width of the open slot.
      /// </summary>
      [Description("Returns the width of the open slot.")]
      public double Width
      {
         get
         {
            double width = 0.0;
            if (m_pCOpenSlot != null)
            {
               width = m_pCOpenSlot->Width();
            }
            return width;
         }
      }

      /// <summary>
      /// True if a valid open slot if defined.
      /// </summary>
      [Description("True if a valid open slot if defined.")]
      public bool IsValid
      {
         // VariantBool marshals the result to COM as a VARIANT_BOOL, where true is -1 rather than
         // 1.
         [return: MarshalAs(UnmanagedType.VariantBool)]
         get
         {
            // False whenever the native record is absent; otherwise the native record decides.
            bool isvalid = false;
            if (m_pCOpenSlot != null)
            {
               isvalid = m_pCOpenSlot->IsValid();
            }
            return isvalid;
         }
      }
      #endregion

      #region Methods
      /// <summary>
      /// Sets the origin, the vector and the width of the open slot; the vector is normalised.
      /// </summary>
      [Description("Method to set the origin, the vector and the width of the open slot.")]
      public void XYZIJK(double x, double y, double z, double i, double j, double k, double width)
      {
         // Without a native record the call does nothing and no error is raised.
         if (m_pCOpenSlot != null)
         {
            Module1.SetPoint(&m_pCOpenSlot->Origin, x, y, z);
            Module1.SetUnitVector(&m_pCOpenSlot->Vector, i, j, k);
            // Width is stored as given, with no range or sign check here.
            m_pCOpenSlot->m_width = width;
         }
      }

      /// <summary>
      /// Method to clone the object.
      /// </summary>
      [Description("Method to clone the object.")]
      public virtual Object Clone()
      {
         // The copy allocates its own native record in its constructor.
         GeoOpenSlot geoslot = new GeoOpenSlot();
         // CopyFrom fills the clone's record from this one. Each object keeps its own allocation,
         // so disposing one does not free the other's memory.
         geoslot.m_pCOpenSlot->CopyFrom(m_pCOpenSlot);
         return geoslot;
      }   

      #region IGdtPersistance
      [ComVisible(false)]
      public virtual int GetVersion()
      {
         return m_version;
      }

      [ComVisible(false)]
      public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetStrings()
      {
         // An open slot persists no strings, integers, features, annotations or related objects,
         // so these getters return empty collections.
         return new GdtAnalysis.GdtPersistancePairCollection();
      }

      [ComVisible(false)]
      public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetIntegers()
      {
         return new GdtAnalysis.GdtPersistancePairCollection();
      }

      [ComVisible(false)]
      public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetDoubles()
      {
         // The pair names written here must match those LoadObject looks for. Values are read
         // through the property getters, so an object without a native record saves seven zeros.
         GdtAnalysis.GdtPersistancePairCollection coll = new GdtAnalysis.GdtPersistancePairCollection();
         double X = this.X;
         coll.Add(new GdtAnalysis.GdtPersistancePair("X", X));
         double Y = this.Y;
         coll.Add(new GdtAnalysis.GdtPersistancePair("Y", Y));
         double Z = this.Z;
         coll.Add(new GdtAnalysis.GdtPersistancePair("Z", Z));
         double I = this.VectorI;
         coll.Add(new GdtAnalysis.GdtPersistancePair("I", I));
         double J = this.VectorJ;
         coll.Add(new GdtAnalysis.GdtPersistancePair("J", J));
         double K = this.VectorK;
         coll.Add(new GdtAnalysis.GdtPersistancePair("K", K));
         double Width = this.Width;
         coll.Add(new GdtAnalysis.GdtPersistancePair("Width", Width));
         return coll;
      }

      [ComVisible(false)]
      public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetFeatures()
      {
         return new GdtAnalysis.GdtPersistancePairCollection();
      }

      [ComVisible(false)]
      public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetAnnotations()
      {
         return new GdtAnalysis.GdtPersistancePairCollection();
      }

      [ComVisible(false)]
      public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects()
      {
         return new GdtAnalysis.GdtPersistancePairCollection();
      }

      [ComVisible(false)]
      public virtual GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures(GdtAnalysis.GdtPersistancePairCollection current)
      {
         // A slot adds no references of its own, so the caller's collection is passed back
         // unchanged.
         return current;
      }

      [ComVisible(false)]
      public virtual GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(GdtAnalysis.GdtPersistancePairCollection current)
      {
         return current;
      }

      [ComVisible(false)]
      public virtual bool LoadObject(int version,
                     MidaVex.GdtAnalysis.GdtPersistancePairCollection integers,
                     MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles,
                     MidaVex.GdtAnalysis.GdtPersistancePairCollection strings,
                     MidaVex.GdtAnalysis.GdtPersistancePairCollection features,
                     MidaVex.GdtAnalysis.GdtPersistancePairCollection annotations,
                     MidaVex.GdtAnalysis.GdtPersistancePairCollection relatedobjects)
      {
         // A different version is the only case that returns false.
         if (version != m_version)
         {
            return false;
         }

         int propertiescount = 0;

         MidaVex.GdtAnalysis.GdtPersistancePair pair;

         int i;
         double X = 0, Y = 0, Z = 0, I = 0, J = 0, K = 0, width = 0;

         // A null collection is treated as empty: the count stays 0, nothing is applied and the
         // method still returns true.
         for (i = 0; doubles != null && i < doubles.Count; i++)
         {
            pair = doubles[i];
            // Names must match exactly, and pairs with any other name are skipped without
            // counting.
            if (pair.Name.CompareTo("X") == 0)
            {
               // Every match increments the count, including repeats. For example, X, X, Y, Z, I,
               // J, K reaches 7 at K, so Width stays 0 and is still applied.
               propertiescount++;
               X = (double)pair.NamedObject;
            }
            else if (pair.Name.CompareTo("Y") == 0)
            {
               propertiescount++;
               Y = (double)pair.NamedObject;
            }
            else if (pair.Name.CompareTo("Z") == 0)
            {
               propertiescount++;
               Z = (double)pair.NamedObject;
            }
            else if (pair.Name.CompareTo("I") == 0)
            {
               propertiescount++;
               I = (double)pair.NamedObject;
            }
            else if (pair.Name.CompareTo("J") == 0)
            {
               propertiescount++;
               J = (double)pair.NamedObject;
            }
            else if (pair.Name.CompareTo("K") == 0)
            {
               propertiescount++;
               K = (double)pair.NamedObject;
            }
            else if (pair.Name.CompareTo("Width") == 0)
            {
               propertiescount++;
               width = (double)pair.NamedObject;
            }

            // All the values are found.
            if (propertiescount >= 7)
            {
               break;
            }
         }

         // Because the loop breaks at 7, the count cannot exceed 7 here. With fewer matches the
         // object keeps its previous geometry.
         if (propertiescount == 7)
         {
            XYZIJK(X, Y, Z, I, J, K, width);
         }

         // True means only that the version was accepted, not that values were applied.
         return true;
      }  
      #endregion      
      #endregion
   }
}
