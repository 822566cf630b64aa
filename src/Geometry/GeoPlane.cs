/*
 * Wraps a native plane made of a point and a normal vector; the constructor allocates it and
 * Dispose frees it. X, Y and Z read the native point and I, J and K read the native vector, and
 * each returns 0 when the native pointer is null. XYZIJK is the only setter and writes the point
 * and vector together. Persistence writes the six values as named doubles, and LoadObject applies
 * them only when six matching pairs are counted. Clone creates a new plane and copies the native
 * state into it.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using GDTAnalysis;

using GdtPersistancePairCollection = MidaVex.GdtAnalysis.GdtPersistancePairCollection;
using GdtPersistancePair = MidaVex.GdtAnalysis.GdtPersistancePair;
using System.ComponentModel;

namespace MidaVex.Geometry
{
    /// <summary>
    /// Defines the geometry of a plane in the three dimensions
    /// </summary>
    [ComVisible(true),
     ClassInterface(ClassInterfaceType.AutoDual),
     CLSCompliant(true),
     Guid("466F85B1-28D8-4ad8-AED1-83714E049331"),
     Description("An object used to define the geometry of a plane.")]
    public partial class GeoPlane : GeoGeometry, ICloneable, GdtAnalysis.IGdtPersistance
    {
        #region IGdtPersistance
        /// <summary>
        /// Version written by GetVersion; LoadObject rejects any other value.
        /// </summary>
        private static int m_version = 1;
        [ComVisible(false)]
        public virtual int GetVersion()
        {
            return m_version;
        }
        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetStrings()
        {
            // A plane has no strings, integers, features, annotations or related objects, so these
            // collections are always returned empty.
            GdtPersistancePairCollection st = new GdtPersistancePairCollection();
            return st;
        }
        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection ints = new GdtPersistancePairCollection();
            return ints;
        }
        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection dbls = new GdtPersistancePairCollection();
            double val;

            //x, y, z
            val = this.X;
            // The six doubles are stored under the names X, Y, Z, I, J and K, which LoadObject
            // matches exactly.
            dbls.Add(new GdtPersistancePair("X", val));
            val = this.Y;
            dbls.Add(new GdtPersistancePair("Y", val));
            val = this.Z; 
			dbls.Add(new GdtPersistancePair("Z", val));

            //vector
            val = this.I;
            dbls.Add(new GdtPersistancePair("I", val));
            val = this.J;
            dbls.Add(new GdtPersistancePair("J", val));
            val = this.K;
            dbls.Add(new GdtPersistancePair("K", val));

            return dbls;
        }
        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection feats = new GdtPersistancePairCollection();
            return feats;

        }
        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetAnnotations()
        {
            GdtPersistancePairCollection annos = new GdtPersistancePairCollection();
            return annos;
        }
        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection objs = new GdtPersistancePairCollection();
            return objs;
        }
        [ComVisible(false)]
        public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // No references are added; the caller's collection object itself is returned.
            return current;
        }
        [ComVisible(false)]
        public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return current;
        }
        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool LoadObject(
            int version, 
            GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings,
            GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            if (version != m_version)
                return false;

            int got = 0;

            // These values default to 0 but are applied only when six names have been counted.
            double x = 0, y = 0, z = 0, i = 0, j = 0, k = 0;

            // A null collection skips the loop and leaves got at 0.
            for (int index = 0; (doubles != null) && (index < doubles.Count); ++index)
            {
                GdtPersistancePair pr = doubles[index];
                if (pr.Name.CompareTo("X") == 0)
                {
                    got += 1;
                    // The stored object is unboxed as a double, so it must have been saved as a
                    // double; a boxed integer would throw InvalidCastException.
                    x = (double)pr.NamedObject;
                }
                else if (pr.Name.CompareTo("Y") == 0)
                {
                    got += 1;
                    y = (double)pr.NamedObject;
                }
                else if (pr.Name.CompareTo("Z") == 0)
                {
                    got += 1;
                    z = (double)pr.NamedObject;
                }
                else if (pr.Name.CompareTo("I") == 0)
                {
                    got += 1;
                    i = (double)pr.NamedObject;
                }
                else if (pr.Name.CompareTo("J") == 0)
                {
                    got += 1;
                    j = (double)pr.NamedObject;
                }
                else if (pr.Name.CompareTo("K") == 0)
                {
                    got += 1;
                    k = (double)pr.NamedObject;
                }
                // The loop stops as soon as six names have been counted.
                if (got >= 6)
                    break;
            }
            // With fewer pairs the plane is left unchanged, but the method still returns true. For
            // example, a collection holding only X, Y and Z gives got = 3 and no update.
            if (got == 6)
            {
                
                XYZIJK(x, y, z, i, j, k);
            }

            return true;
        }
        #endregion

        #region member variables
        //unsafe pointer to CPlane object
        unsafe private GDTAnalysis.CPlane* m_pCPlane;
        #endregion

        #region constructors and destructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public unsafe GeoPlane() //constructor
        {
            // If anything throws before success is set, the finally disposes the base part.
            bool success = false;
            try
            {
                //allocate memory for the CPlane object and 
                //create the internal CPlane object
                CPlane* pnew = (CPlane*)Module1.@new(80ul);
                // constructed is false only when ConstructCPlane throws. The raw 80-byte block is
                // then released with the same size used to allocate it.
                bool constructed = false;
                try
                {
                    // A null allocation leaves the pointer null; the getters then return 0 and
                    // IsValid returns false.
                    if(pnew != null)
                        m_pCPlane = Module1.ConstructCPlane(pnew);
                    else
                        m_pCPlane = null;
                    constructed = true;
                }
                finally
                {
                    if (!constructed)
                        Module1.delete(pnew, 80ul);
                }

                //set parent interface pointer
                SetObject((CGeometry*)m_pCPlane);

                // Reached only after the base class has been given the native plane as its
                // geometry object.
                success = true;
            }
            finally
            {
                if(!success)
                    base.Dispose(true);
            }
        }
        private void DisposeObject()
        {
            Destruct();
        }
        unsafe private void Destruct()
        {
            // Frees the block with the same 80-byte size the constructor allocated and clears the
            // pointer, so the getters return 0 afterwards.
            Module1.delete(m_pCPlane, 80ul);
            m_pCPlane = null;
        }
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(
            [MarshalAs(UnmanagedType.U1)] bool 
            disposing)
        {
            // Both branches free the native plane first and then run the base Dispose in a finally
            // with the same disposing flag.
            if (disposing)
            {
                try
                {
                    DisposeObject();
                }
                finally
				{
                    base.Dispose(true); //parent object
				}
            }
            else
            {
                try
                {
                    Destruct();
                }
                finally 
				{
                    base.Dispose(false); //parent object
				}
            }
        }
        #endregion

        #region public properites
        /// <summary>
        /// X parameter of plane definition
        /// </summary>
        [Description("Returns the X coordinate of the plane.")]
        public unsafe double X
        {
            get
            {
                double val = 0.0;
                // Each getter fetches the native point or vector and dereferences the returned
                // coordinate pointer; with no native object it returns 0.0.
                if (m_pCPlane != null)
                    val = *Module1.PointX(Module1.GetPlanePoint(m_pCPlane));
                return val;
            }
        }
        /// <summary>
        /// Y Parameter of plane definition
        /// </summary>
        [Description("Returns the Y coordinate of the plane.")]
        public unsafe double Y
        {
            get
            {
                double val = 0.0;
                if (m_pCPlane != null)
                    val = *Module1.PointY(Module1.GetPlanePoint(m_pCPlane));
                return val;
            }
        }
        /// <summary>
        /// Z Parameter of plane definition
        /// </summary>
        [Description("Returns the Z coordinate of the plane.")]
        public unsafe double Z
        {
            get
            {
                double val = 0.0;
                if (m_pCPlane != null)
                    val = *Module1.PointZ(Module1.GetPlanePoint(m_pCPlane));
                return val;
            }
        }
        /// <summary>
        /// I Parameter of plane vector definition
        /// </summary>
        [Description("Returns the I component of the plane's vector.")]
        public unsafe double I
        {
            get
            {
                double val = 0.0;
                // The plane's vector is cast to CVector* before its component is read.
                if (m_pCPlane != null)
                    val = *Module1.VectorI((CVector*)Module1.GetPlaneVector(m_pCPlane));
                return val;
            }
        }
        /// <summary>
        /// J Parameter of plane vector definition
        /// </summary>
        [Description("Returns the J component of the plane's vector.")]
        public unsafe double J
        {
            get
            {
                double val = 0.0;
                if (m_pCPlane != null)
                    val = *Module1.VectorJ((CVector*)Module1.GetPlaneVector(m_pCPlane));
                return val;
            }
        }
        /// <summary>
        /// K Parameter of plane vector definition
        /// </summary>
        [Description("Returns the K component of the plane's vector.")]
        public unsafe double K
        {
            get
            {
                double val = 0.0;
                if (m_pCPlane != null)
                    val = *Module1.VectorK((CVector*)Module1.GetPlaneVector(m_pCPlane));
                return val;
            }
        }
        /// <summary>
        /// If true, a valid plane is defined.
        /// </summary>
        [Description("True if a valid circle is defined.")]
        public unsafe bool IsValid
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get{
                // Validity is decided by the native check, and having no native object counts as
                // invalid.
                bool val = false;
                if (m_pCPlane != null)
                    val = Module1.IsValidPlane(m_pCPlane);
                return val;
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Sets the point and the normal of the plane; the normal is normalised.
        /// </summary>
        [Description("Method to set the point and the normal of the plane.")]
        public unsafe void XYZIJK(double x, double y, double z, double i, double j, double k)
        {
            if (m_pCPlane != null)
            {
                // The point is stored as given, while the vector goes through SetUnitVector, so a
                // call with (0, 0, 2) is expected to read back K as 1.
                Module1.SetPoint(Module1.GetPlanePoint(m_pCPlane), x, y, z);
                Module1.SetUnitVector(Module1.GetPlaneVector(m_pCPlane), i, j, k);
            }
        }
        /// <summary>
        /// creates a copy of the object.
        /// </summary>
        [Description("Method to clone the object.")]
        public virtual unsafe object Clone()
        {
            // The copy gets its own native object from its constructor, and CopyPlane then fills
            // it from this plane's native object.
            GeoPlane cpy = new GeoPlane();
            Module1.CopyPlane(cpy.m_pCPlane, this.m_pCPlane);
            return cpy;
        }
        #endregion
    }
}
