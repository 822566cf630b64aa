using System;
using MidaVex.GdtAnalysis;

namespace MidaVex.Geometry {
/// <summary>
///  The CPoint wrapper class.
/// </summary>
/// 
   [System.ComponentModel.Description("An object used to define the geometry of a point.")]
   [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
   [System.Runtime.InteropServices.Guid("D1645C2F-CC10-46E1-8662-82DB674CAFAB")]
   [System.CLSCompliant(true)]
   [System.Runtime.InteropServices.ComVisible(true)]
   public partial class GeoPoint : GeoGeometry , ICloneable, IGdtPersistance{
   /// <summary>
   /// Owns a 32-byte native CPoint; the size must match the one ReleaseNative passes to delete.
   /// </summary>
   private unsafe GDTAnalysis.CPoint * m_pCPoint;

   private static int m_version = 1;

/// <summary>
///  Initializes a new instance of the <see cref="GeoPoint">GeoPoint</see>
///  class.
/// </summary>
   public unsafe GeoPoint() {
      // If anything after allocation throws, constructed stays false and the base is disposed in
      // the finally block.
      bool constructed = false;
      try {
         GDTAnalysis.CPoint * allocated = (GDTAnalysis.CPoint *) Module1.@new(32);
         bool initialized = false;
         GDTAnalysis.CPoint * point = null;
         try {
            // A failed allocation leaves m_pCPoint null; the coordinates then read as 0 and
            // Distance returns 0 instead of throwing.
            if (allocated != null)
               {
               point = Module1.ConstructCPoint(allocated);
               initialized = true;
               }
            else
               {
               point = null;
               initialized = true;
               }
         }
         finally
            {
            // initialized stays false only when ConstructCPoint throws; the raw block is then freed before the
            // exception propagates.
            if (!initialized) {
               Module1.delete(allocated, 32);
            }
            }
         m_pCPoint = point;
         // The base receives the same native pointer, viewed as a CGeometry.
         SetObject((GDTAnalysis.CGeometry *) point);
         constructed = true;
         return;
      }
      finally
      {
         if (!constructed) {
            base.Dispose(true);
         }
      }
   }

   public unsafe GeoPoint(double x, double y, double z) {
      bool constructed = false;
      try {
         GDTAnalysis.CPoint * allocated = (GDTAnalysis.CPoint *) Module1.@new(32);
         bool initialized = false;
         GDTAnalysis.CPoint * point = null;
         try {
            if (allocated != null)
               {
               point = Module1.ConstructCPoint(allocated);
               initialized = true;
               }
            else
               {
               point = null;
               initialized = true;
               }
         }
         finally
            {
            if (!initialized) {
               Module1.delete(allocated, 32);
            }
            }
         m_pCPoint = point;
         XYZ(x, y, z);
         SetObject((GDTAnalysis.CGeometry *) m_pCPoint);
         constructed = true;
         return;
      }
      finally
      {
         if (!constructed) {
            base.Dispose(true);
         }
      }
   }

/// <summary>
///  Gets the X coordinate of the point.
/// </summary>
   [System.ComponentModel.Description("Returns the X coordinate of the plane.")]
   public unsafe double X {
      get
      {
         GDTAnalysis.CPoint * thisack = m_pCPoint;
         double result = 0;
         // With no native point, the coordinate reads as 0.
         if (thisack != null) {
            result = *Module1.PointX(thisack);
         }
         return result;
      }
   }

/// <summary>
///  Gets the Y coordinate of the point.
/// </summary>
   [System.ComponentModel.Description("Returns the Y coordinate of the plane.")]
   public unsafe double Y {
      get
      {
         GDTAnalysis.CPoint * thisack = m_pCPoint;
         double result = 0;
         if (thisack != null) {
            result = *Module1.PointY(thisack);
         }
         return result;
      }
   }

/// <summary>
///  Gets the Z coordinate of the point.
/// </summary>
   [System.ComponentModel.Description("Returns the Z coordinate of the plane.")]
   public unsafe double Z {
      get
      {
         GDTAnalysis.CPoint * thisack = m_pCPoint;
         double result = 0;
         if (thisack != null) {
            result = *Module1.PointZ(thisack);
         } 
         return result;
      }
   }

   [System.ComponentModel.Description("Sets the X, Y and Z coordinates of the point.")]
   public unsafe void XYZ(double x, double y, double z) {
      GDTAnalysis.CPoint * thisack = m_pCPoint;
      // With no native point there is nothing to set.
      if (thisack != null) {
         Module1.SetPoint(thisack, x, y, z);
      }
   }

/// <summary>
///  Returns the spatial distance from one point to another.
/// </summary>
/// <param name="pt">
///  The GeoPoint to calculate distance to.
/// </param>
/// <returns>
///  Returns the distance.
/// </returns>
///  <remarks>
///  The distance is Euclidean distance in the 3 dimensional space determined by
///  the X, Y, Z coordinates of the points.
///  </remarks>
   [System.ComponentModel.Description("Returns the distance to a point.")]
   public unsafe double Distance(GeoPoint pt) {
      double result = 0;
      GDTAnalysis.CPoint * thisack = m_pCPoint;
      // A null argument or a missing native point on either side returns 0, the same result as for
      // two coincident points.
      if (thisack != null && pt != null) {
         GDTAnalysis.CPoint * other = pt.m_pCPoint;
         if (other != null) {
            result = Module1.PointDistance(thisack, other);
         }
      }
      return result;
   }

/// <summary>
///  Returns the square distance from one point to another. Square distance is
///  defined as the square of the distance.
/// </summary>
/// <param name="pt">
///  The GeoPoint to calculate distance to.
/// </param>
/// <returns>
///  Returns the distance.
/// </returns>
///  <remarks>
///  The distance is the square of the Euclidean distance in the 3 dimensional
///  space determined by the
///  X, Y, Z coordinates of the points. It is more efficient to deal with square
///  distances for comparison purposes instead of deal with actual distances.
///  </remarks>
   [System.ComponentModel.Description("Returns the square distance to a point.")]
   public unsafe double SquareDistance(GeoPoint pt) {
      // Example: (0,0,0) to (1,2,2) gives 9 here, while Distance gives 3.
      double result = 0;
      GDTAnalysis.CPoint * thisack = m_pCPoint;
      if (thisack != null && pt != null) {
         GDTAnalysis.CPoint * other = pt.m_pCPoint;
         if (other != null) {
            result = Module1.PointDistanceSquared(thisack, other);
         }
      }
      return result;
   }

   public virtual unsafe object Clone() {
      GeoPoint geoPoint = new GeoPoint();
      // Copies the native contents into the clone's own freshly allocated point, so the two never
      // share native memory.
      Module1.CopyPoint(geoPoint.m_pCPoint, m_pCPoint);
      return geoPoint;
   }
   [System.Runtime.InteropServices.ComVisible(false)]
   public virtual int GetVersion() {
      return m_version;
   }
   [System.Runtime.InteropServices.ComVisible(false)]
   public virtual GdtPersistancePairCollection GetStrings() {
      return new GdtPersistancePairCollection();
   }
   [System.Runtime.InteropServices.ComVisible(false)]
   public virtual GdtPersistancePairCollection GetIntegers() {
      return new GdtPersistancePairCollection();
   }
   [System.Runtime.InteropServices.ComVisible(false)]
   public virtual GdtPersistancePairCollection GetDoubles() {
      // Saved under the names "X", "Y" and "Z", which LoadObject matches exactly.
      GdtPersistancePairCollection gdtPersistancePairCollection = new GdtPersistancePairCollection();
      double num = X;
      gdtPersistancePairCollection.Add(new GdtPersistancePair("X", num));
      double num2 = Y;
      gdtPersistancePairCollection.Add(new GdtPersistancePair("Y", num2));
      double num3 = Z;
      gdtPersistancePairCollection.Add(new GdtPersistancePair("Z", num3));
      return gdtPersistancePairCollection;
   }
   [System.Runtime.InteropServices.ComVisible(false)]
   public virtual GdtPersistancePairCollection GetFeatures() {
      return new GdtPersistancePairCollection();
   }
   [System.Runtime.InteropServices.ComVisible(false)]
   public virtual GdtPersistancePairCollection GetAnnotations() {
      return new GdtPersistancePairCollection();
   }
   [System.Runtime.InteropServices.ComVisible(false)]
   public virtual GdtPersistancePairCollection GetRelatedObjects() {
      return new GdtPersistancePairCollection();
   }
   [System.Runtime.InteropServices.ComVisible(false)]
   public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current) {
      return current;
   }
   [System.Runtime.InteropServices.ComVisible(false)]
   public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current) {
      return current;
   }
   [System.Runtime.InteropServices.ComVisible(false)]
   [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
   public virtual bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects) {
      // Any other version is rejected and the point is left unchanged.
      if (version != m_version)
         {
         return false;
         }
      int num = 0;
      double num2 = 0;
      double num3 = 0;
      double num4 = 0;
      int num5 = 0;
      // A null doubles collection is treated as empty.
      while (doubles != null && num5 < doubles.Count) {
         GdtPersistancePair gdtPersistancePair = doubles[num5];
         if (gdtPersistancePair.Name.CompareTo("X") == 0) {
            num++;
            // Throws InvalidCastException if the stored object is not a boxed double.
            double num6 = (double) gdtPersistancePair.NamedObject;
            num2 = num6;
         }
         else if (gdtPersistancePair.Name.CompareTo("Y") == 0) {
            num++;
            double num6 = (double) gdtPersistancePair.NamedObject;
            num3 = num6;
         }
         else if (gdtPersistancePair.Name.CompareTo("Z") == 0) {
            num++;
            double num6 = (double) gdtPersistancePair.NamedObject;
            num4 = num6;
         }
         num5++;
         // Each matching name counts, duplicates included: X, X, Y reaches three, so Z is applied
         // as 0.
         if (num >= 3) {
            break;
         }
      }
      // With fewer than three matches the coordinates stay as they were, yet the load still
      // reports true.
      if (num == 3)
         {
         XYZ(num2, num3, num4);
         }
      return true;
   }
   private void ReleaseManaged() {
      ReleaseNative();
   }
   private unsafe void ReleaseNative() {
      GDTAnalysis.CPoint * point = m_pCPoint;
      // The null check and reset let this run more than once without freeing twice.
      if (point != null) {
         Module1.delete(point, 32);
         m_pCPoint = null;
      }
   }
   [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
   protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
      // Both paths free the native point, and the base always gets the same flag.
      if (disposing) {
         try {
            ReleaseManaged();
         }
         finally
         {
            base.Dispose(true);
         }
      }
      else {
         try {
            ReleaseNative();
         }
         finally
         {
            base.Dispose(false);
         } 
      }
   }
}
}
