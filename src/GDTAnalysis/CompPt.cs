/*
 * Wraps a native compensated-point object that holds an actual point with its normal and a nominal
 * point with its normal. Each constructor allocates a 0x90-byte native block and builds the object
 * in place; the four-argument form then fills it through the four setters. The getters copy native
 * coordinates into new managed GeoPoint and GeoUnitVector objects, and the setters write managed
 * values back into the native sub-objects. Clone gives the copy its own native block. Dispose
 * frees the block and nulls the pointer, after which getters return default-constructed values and
 * setters do nothing.
 */
using System;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
   /// <summary>
   /// The CCompPt wrapper class.
   /// </summary>
   [System.ComponentModel.Description("A compensated point object.")]
   [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
   [System.Runtime.InteropServices.Guid("B63FBDEC-48B6-4569-A3DE-EDE26BCD80EA")]
   [System.CLSCompliant(true)]
   [System.Runtime.InteropServices.ComVisible(true)]
   public partial class CompPt : ICloneable, IDisposable {

      /// <summary>
      /// Native object owned by this instance. It is null when allocation returned null or after
      /// Dispose, and every accessor checks it before use.
      /// </summary>
      unsafe private global::GDTAnalysis.CCompPt* m_pCCompPt;
      
      public unsafe CompPt()
      {
         // 0x90 is 144 bytes, the same size that Clone allocates and ReleaseNative frees.
         global::GDTAnalysis.CCompPt* allocated = (global::GDTAnalysis.CCompPt*)Module1.@new(0x90);

         bool flag = false;

         global::GDTAnalysis.CCompPt* ptrCCompPt_ = null;

         try
            {
            if (allocated != null)
               {
               ptrCCompPt_ = Module1.ConstructCompPt(allocated);

               flag = true;
               }
            else
               {
               // A null allocation leaves the wrapper usable but empty: getters return default
               // values and setters are skipped. flag is set so the finally block does not free a
               // null block.
               ptrCCompPt_ = null;

               flag = true;
               }
            }
         finally
            {
            // flag stays false only when ConstructCompPt throws; the raw block is then freed before the
            // exception propagates.
            if (!flag)
               {
               Module1.delete(allocated, 0x90);
               }
            }

         // The field is assigned only after construction has finished, so it never points at a
         // half-built object.
         m_pCCompPt = ptrCCompPt_;
      }

      public unsafe CompPt(GeoPoint actpt,GeoUnitVector actvec,GeoPoint nompt,GeoUnitVector nomvec)
      {
         global::GDTAnalysis.CCompPt* allocated = (global::GDTAnalysis.CCompPt*)Module1.@new(0x90);

         bool flag = false;

         global::GDTAnalysis.CCompPt* ptrCCompPt_ = null;

         try
            {
            if (allocated != null)
               {
               ptrCCompPt_ = Module1.ConstructCompPt(allocated);

               flag = true;
               }
            else
               {
               ptrCCompPt_ = null;

               flag = true;
               }
            }
         finally
            {
            if (!flag)
               {
               Module1.delete(allocated, 0x90);
               }
            }

         m_pCCompPt = ptrCCompPt_;

         // Each setter ignores a null argument, so that part keeps whatever ConstructCompPt gave
         // it.
         SetActPoint(actpt);
         SetActNormal(actvec);
         SetNomPoint(nompt);
         SetNomNormal(nomvec);
      }
      /// <summary>
      /// Returns the nominal comp pt.
      /// </summary>
      /// <returns></returns>
      [System.ComponentModel.Description("Returns the nominal point.")]
      public unsafe GeoPoint GetNomPoint() {
         // The result is a fresh copy each call, so changing it does not change this comp point;
         // use SetNomPoint for that.
         GeoPoint result = new GeoPoint();
         global::GDTAnalysis.CCompPt* thisack = m_pCCompPt;
         if (thisack != null) {
            // The native nominal point is fetched once per coordinate, three lookups in all.
            result.XYZ(*Module1.PointX(Module1.GetNomPoint(m_pCCompPt)), *Module1.PointY(Module1.GetNomPoint(m_pCCompPt)), *Module1.PointZ(Module1.GetNomPoint(m_pCCompPt)));
         }
         return result;
      }

      /// <summary>
      /// Returns the actual comp pt.
      /// </summary>
      /// <returns></returns>
      [System.ComponentModel.Description("Returns the actual point.")]
      public unsafe GeoPoint GetActPoint() {
         GeoPoint result = new GeoPoint();
         global::GDTAnalysis.CCompPt* thisack = m_pCCompPt;
         if (thisack != null) {
            result.XYZ(*Module1.PointX(Module1.GetActPoint(m_pCCompPt)), *Module1.PointY(Module1.GetActPoint(m_pCCompPt)), *Module1.PointZ(Module1.GetActPoint(m_pCCompPt)));
         }
         return result;
      }

      /// <summary>
      /// Returns the nominal comp pt's normal.
      /// </summary>
      /// <returns></returns>
      [System.ComponentModel.Description("Returns the nominal point normal.")]
      public unsafe GeoUnitVector GetNomNormal() {
         // As with the points, the returned vector is a detached copy.
         GeoUnitVector result = new GeoUnitVector();
         global::GDTAnalysis.CCompPt* thisack = m_pCCompPt;
         if (thisack != null) {
            // The normals are read through GetNomNormal cast to CVector, one component per call.
            result.IJK(*Module1.VectorI((global::GDTAnalysis.CVector*)Module1.GetNomNormal(m_pCCompPt)), *Module1.VectorJ((global::GDTAnalysis.CVector*)Module1.GetNomNormal(m_pCCompPt)), *Module1.VectorK((global::GDTAnalysis.CVector*)Module1.GetNomNormal(m_pCCompPt)));
         }
         return result;
      }

      /// <summary>
      /// Returns the actual comp pt's normal.
      /// </summary>
      /// <returns></returns>
      [System.ComponentModel.Description("Returns the actual point normal.")]
      public unsafe GeoUnitVector GetActNormal() {
         GeoUnitVector result = new GeoUnitVector();
         global::GDTAnalysis.CCompPt* thisack = m_pCCompPt;
         if (thisack != null) {
            result.IJK(*Module1.VectorI((global::GDTAnalysis.CVector*)Module1.GetActNormal(m_pCCompPt)), *Module1.VectorJ((global::GDTAnalysis.CVector*)Module1.GetActNormal(m_pCCompPt)), *Module1.VectorK((global::GDTAnalysis.CVector*)Module1.GetActNormal(m_pCCompPt)));
         }
         return result;
      }

      [System.ComponentModel.Description("Sets the nominal point.")]
      public unsafe void SetNomPoint(GeoPoint pt) {
         global::GDTAnalysis.CCompPt* thisack = m_pCCompPt;
         // Writes straight into the nominal point sub-object that GetNomPoint exposes, so no new
         // native object is created.
         if (thisack != null && pt != null) {
            Module1.SetPoint(Module1.GetNomPoint(thisack), pt.X, pt.Y, pt.Z);
         }
      }

      [System.ComponentModel.Description("Sets the actual point.")]
      public unsafe void SetActPoint(GeoPoint pt) {
         global::GDTAnalysis.CCompPt* thisack = m_pCCompPt;
         if (thisack != null && pt != null) {
            Module1.SetPoint(Module1.GetActPoint(thisack), pt.X, pt.Y, pt.Z);
         }
      }

      [System.ComponentModel.Description("Sets the nominal point normal.")]
      public unsafe void SetNomNormal(GeoUnitVector vec) {
         global::GDTAnalysis.CCompPt* thisack = m_pCCompPt;
         if (thisack != null && vec != null) {
            // The three components are passed as they stand; GeoUnitVector supplies them.
            Module1.SetUnitVector(Module1.GetNomNormal(thisack), vec.ComponentI, vec.ComponentJ, vec.ComponentK);
         }
      }

      [System.ComponentModel.Description("Sets the actual point normal.")]
      public unsafe void SetActNormal(GeoUnitVector vec) {
         global::GDTAnalysis.CCompPt* thisack = m_pCCompPt;
         if (thisack != null && vec != null) {
            Module1.SetUnitVector(Module1.GetActNormal(thisack), vec.ComponentI, vec.ComponentJ, vec.ComponentK);
         }
      }

      /// <summary>
      /// The native comp pt, for the features that copy it.
      /// </summary>
      internal unsafe global::GDTAnalysis.CCompPt* GetInternalObject() {
         // Ownership stays with this wrapper. The pointer is freed by this instance's Dispose and
         // must not be used after that.
         return m_pCCompPt;
      }

      /// <summary>
      /// Method to clone the comp pt.
      /// </summary>
      /// <returns>new cloned comp pt</returns>
      [System.ComponentModel.Description("Method to clone the object.")]
      public virtual unsafe object Clone() {
         CompPt cClone = new CompPt();

         // The default native object made by the constructor is freed at once, so the clone can
         // hold a copy of this one instead.
         Module1.delete(cClone.m_pCCompPt, 144);

         global::GDTAnalysis.CCompPt* temp = (global::GDTAnalysis.CCompPt*)Module1.@new(144);

         bool status = false;

         global::GDTAnalysis.CCompPt* copy = null;

         try
            {
            if (temp != null)
               {
               // The two-argument ConstructCompPt builds the new native object from this one.
               copy = Module1.ConstructCompPt(temp, m_pCCompPt);

               status = true;
               }
            else
               {
               copy = null;

               status = true;
               }
            }
         finally
            {
            if (!status)
               {
               Module1.delete(temp, 144);
               }
            }

         // The clone owns a separate native block, so disposing either object leaves the other
         // intact.
         cClone.m_pCCompPt = copy;

         return cClone;
      }

      private void ReleaseManaged()
      {
         ReleaseNative();
      }

      private unsafe void ReleaseNative()
      {
         Module1.delete(m_pCCompPt, 144);

         // Nulling the pointer turns later getters and setters into their empty-object paths.
         m_pCCompPt = null;
      }

      [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
      protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
      {
         // Both branches end in ReleaseNative; disposing only chooses the route there.
         if (disposing)
            {
            ReleaseManaged();
            }
         else
            {
            ReleaseNative();
            }
      }

      public void Dispose(){
         Dispose(true);
         // Tells the garbage collector not to run a finalizer for this object, since the native
         // block is already freed.
         System.GC.SuppressFinalize(this);
      }

   }
}
