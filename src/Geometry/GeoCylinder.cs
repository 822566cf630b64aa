using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;

namespace MidaVex.Geometry
{
    /// <summary>
    /// An object used to define the geometry of a cylinder.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)] 
    [GuidAttribute("F3AFEFA7-0C4D-49E7-9501-7D908E91EB87")] 
    [ComVisible(true)]
    [Description("An object used to define the geometry of a cylinder.")]
    [CLSCompliant(true)]
    public partial class GeoCylinder : GeoGeometry, ICloneable, GdtAnalysis.IGdtPersistance
    {
        /// <summary>
        /// Saved version of the persisted layout. LoadObject rejects any other version, so changing
        /// this makes data saved under the old number unloadable.
        /// </summary>
        private static int m_version = 1;

        /// <summary>
        /// Constructor. Creates the underlying native cylinder.
        /// </summary>
        public unsafe GeoCylinder()
        {
            // Stays false if anything below throws, so the finally block hands the partly built
            // object to the base disposal.
            bool ok = false;
            try
            {
                GDTAnalysis.CCylinder* cylinder;
                // Raw block of 96 bytes for the native cylinder. The same size is passed to delete
                // below, so the two values must stay equal.
                GDTAnalysis.CCylinder* handle = (GDTAnalysis.CCylinder*)Module1.@new(96);
                bool constructed = false;
                try
                {
                    // A null allocation leaves the cylinder null. Every getter then returns 0 and
                    // IsValid returns false, rather than failing.
                    if( handle != null ) cylinder = Module1.ConstructCylinder(handle);
                    else cylinder = null;
                    // Once construction has returned, the native object owns the block, so the
                    // finally block must not free it.
                    constructed = true;
                }
                finally
                {
                    // Frees the raw block only when the native constructor threw, so the
                    // allocation is never leaked or freed twice.
                    if( !constructed ) Module1.delete(handle, 96);
                }
                // The typed pointer is kept here for the cylinder getters. The base receives the
                // same object as a CGeometry.
                m_pCCylinder = cylinder;
                SetObject((GDTAnalysis.CGeometry*)m_pCCylinder);
                ok = true;
            }
            finally
            {
                if (!ok) base.Dispose(true);
            }
        }

        /// <summary>
        /// Native cylinder owned by this object and freed by ReleaseCylinder on disposal. It is
        /// null if allocation failed.
        /// </summary>
        unsafe private GDTAnalysis.CCylinder* m_pCCylinder;

        /// <summary>
        /// Returns the X coordinate of the cylinder.
        /// </summary>
        [Description("Returns the X coordinate of the cylinder.")]
        public unsafe double X
        {
            get
            {
                GDTAnalysis.CCylinder* ptr = m_pCCylinder;
                // With no native cylinder this returns 0, so a zero coordinate does not by itself
                // show a cylinder at the origin.
                if( ptr != null ) return *Module1.PointX(Module1.GetCylinderPoint(ptr));
                return 0;
            }
        }

        /// <summary>
        /// Returns the Y coordinate of the cylinder.
        /// </summary>
        [Description("Returns the Y coordinate of the cylinder.")]
        public unsafe double Y
        {
            get
            {
                GDTAnalysis.CCylinder* ptr = m_pCCylinder;
                if (ptr != null) return *Module1.PointY(Module1.GetCylinderPoint(ptr));
                return 0;
            }
        }

        /// <summary>
        /// Returns the Z coordinate of the cylinder.
        /// </summary>
        [Description("Returns the Z coordinate of the cylinder.")]
        public unsafe double Z
        {
            get
            {
                GDTAnalysis.CCylinder* ptr = m_pCCylinder;
                if (ptr != null) return *Module1.PointZ(Module1.GetCylinderPoint(ptr));
                return 0;
            }
        }

        /// <summary>
        /// Returns the I component of the cylinders vector.
        /// </summary>
        [Description("Returns the I component of the cylinders vector.")]
        public unsafe double VectorI
        {
            get
            {
                GDTAnalysis.CCylinder* ptr = m_pCCylinder;
                // The cylinder's vector is read through the CVector accessors. The same cast is
                // used for J and K.
                if (ptr != null) return *Module1.VectorI((GDTAnalysis.CVector*)Module1.GetCylinderVector(ptr));
                return 0;
            }
        }

        /// <summary>
        /// Returns the J component of the cylinders vector.
        /// </summary>
        [Description("Returns the J component of the cylinders vector.")]
        public unsafe double VectorJ
        {
            get
            {
                GDTAnalysis.CCylinder* ptr = m_pCCylinder;
                if (ptr != null) return *Module1.VectorJ((GDTAnalysis.CVector*)Module1.GetCylinderVector(ptr));
                return 0;
            }
        }

        /// <summary>
        /// Returns the K component of the cylinders vector.
        /// </summary>
        [Description("Returns the K component of the cylinders vector.")]
        public unsafe double VectorK
        {
            get
            {
                GDTAnalysis.CCylinder* ptr = m_pCCylinder;
                if (ptr != null) return *Module1.VectorK((GDTAnalysis.CVector*)Module1.GetCylinderVector(ptr));
                return 0;
            }
        }

        /// <summary>
        /// Returns the radius of the cylinder
        /// </summary>
        [Description("Returns the radius of the cylinder")]
        public unsafe double Radius
        {
            get
            {
                GDTAnalysis.CCylinder* ptr = m_pCCylinder;
                if (ptr != null) return *Module1.GetCylinderRadius(ptr);
                return 0;
            }
        }

        /// <summary>
        /// True if a valid cylinder is defined.
        /// </summary>
        [Description("True if a valid cylinder is defined.")]
        public unsafe bool IsValid
        {
            // Marshalled as VARIANT_BOOL so COM clients get the automation boolean (-1 for true, 0
            // for false).
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                GDTAnalysis.CCylinder* ptr = m_pCCylinder;
                bool pRet = false;
                if (ptr != null) pRet = Module1.IsCylinderValid(ptr);
                return pRet;
            }
        }

        /// <summary>
        /// Sets the axis point, the axis vector and the radius; the vector is normalised.
        /// </summary>
        [Description("Method to set the axis point, the axis vector and the radius of the cylinder.")]
        public unsafe void XYZIJKR(double x, double y, double z, double i, double j, double k, double r)
        {
            GDTAnalysis.CCylinder* ptr = m_pCCylinder;
            if (ptr != null)
            {
                Module1.SetPoint(Module1.GetCylinderPoint(ptr), x, y, z);
                Module1.SetUnitVector(Module1.GetCylinderVector(ptr), i, j, k);
                *Module1.GetCylinderRadius(ptr) = r;
            }
        }

        /// <summary>
        /// Standard Cloneable protocol.
        /// </summary>
        virtual public unsafe object Clone()
        {
            // The copy gets its own newly allocated native cylinder, so later changes to either
            // object do not affect the other.
            GeoCylinder geop = new GeoCylinder();
            // The first argument is the destination: the new copy's cylinder receives this
            // cylinder's values.
            Module1.CopyCylinder(geop.m_pCCylinder, m_pCCylinder);
            return geop;
        }

        /// <summary>
        /// Version number used when persisting objects.
        /// </summary>
        [ComVisible(false)]
        virtual public int GetVersion()
        {
            return m_version;
        }

        /// <summary>
        /// Strings linked to object, none for this class. Used when persisting objects.
        /// </summary>
        /// <returns>None for this class</returns>
        [ComVisible(false)]
        virtual public GdtAnalysis.GdtPersistancePairCollection GetStrings()
        {
            return new GdtAnalysis.GdtPersistancePairCollection();
        }

        /// <summary>
        /// Integers linked to object, none for this class. Used when persisting objects.
        /// </summary>
        /// <returns>None for this class</returns>
        [ComVisible(false)]
        virtual public GdtAnalysis.GdtPersistancePairCollection GetIntegers()
        {
            return new GdtAnalysis.GdtPersistancePairCollection();
        }

        /// <summary>
        /// Doubles linked to this object. Used when persisting objects.
        /// </summary>
        /// <returns>X, Y, Z, I, J, K and R values of the cylinder</returns>
        [ComVisible(false)]
        virtual public GdtAnalysis.GdtPersistancePairCollection GetDoubles()
        {
            //Save the defining coordinates
            GdtAnalysis.GdtPersistancePairCollection coll = new GdtAnalysis.GdtPersistancePairCollection();
            // Values are read through the properties, so a cylinder with no native object saves
            // seven zeros. The names X, Y, Z, I, J, K and R must match those LoadObject looks for.
            double x=X, y=Y, z=Z, i=VectorI, j=VectorJ, k=VectorK, r=Radius;
            coll.Add(new GdtAnalysis.GdtPersistancePair("X",x));
            coll.Add(new GdtAnalysis.GdtPersistancePair("Y",y));
            coll.Add(new GdtAnalysis.GdtPersistancePair("Z",z));
            coll.Add(new GdtAnalysis.GdtPersistancePair("I",i));
            coll.Add(new GdtAnalysis.GdtPersistancePair("J",j));
            coll.Add(new GdtAnalysis.GdtPersistancePair("K",k));
            coll.Add(new GdtAnalysis.GdtPersistancePair("R",r));
            return coll;
        }

        /// <summary>
        /// Objects linked to this object, none for this class. Objects referenced by this object should be included 
        /// for the purposes of registering with current feature table. Used when persisting objects.
        /// </summary>
        /// <returns>None for this class</returns>
        [ComVisible(false)]
        virtual public GdtAnalysis.GdtPersistancePairCollection GetFeatures()
        {
            return new GdtAnalysis.GdtPersistancePairCollection();
        }

        /// <summary>
        /// Annotations linked to this object, must be included to ensure proper registration. Used when persisting objects.
        /// </summary>
        /// <returns>None for this class</returns>
        [ComVisible(false)]
        virtual public GdtAnalysis.GdtPersistancePairCollection GetAnnotations()
        {
            return new GdtAnalysis.GdtPersistancePairCollection();
        }

        /// <summary>
        /// Additional data objects linked to this object for use on LoadObject, none for this class.
        /// </summary>
        /// <returns>None for this class</returns>
        [ComVisible(false)]
        virtual public GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects()
        {
            return new GdtAnalysis.GdtPersistancePairCollection();
        }
 
        /// <summary>
        /// Referenced features, none for this class.
        /// </summary>
        /// <param name="current">The current list of referenced features</param>
        /// <returns>The current list passed in</returns>
        [ComVisible(false)]
        virtual public GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures( GdtAnalysis.GdtPersistancePairCollection current )
        {
            return current;
        }
  
        /// <summary>
        /// None for this class.
        /// </summary>
        /// <param name="current">The current list of referenced annotations</param>
        /// <returns>The current list passed in</returns>
        [ComVisible(false)]
        virtual public GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(GdtAnalysis.GdtPersistancePairCollection current)
        {
            return current;
        }

        /// <summary>
        /// Load values from outside source. Version is to allow for future upgrades.
        /// </summary>
        /// <param name="version">Current version of the feature. If this does not match when persisting saved version, 
        /// objects will not be loaded. This is a safety mechanism in case the structure of the feature ever changes. </param>
        /// <param name="integers">Set of integer pairs, type specified by TypeName</param>
        /// <param name="doubles">Set of double pairs, type specified by TypeName</param>
        /// <param name="strings">Set of string pairs, type specified by TypeName</param>
        /// <param name="features">Set of referenced features obtained earlier through ReferencedFeatures</param>
        /// <param name="annotations">Set of referenced annotations obtained earlier through ReferencedAnnotations</param>
        /// <param name="relatedobjects">Items passed back from GetRelatedObjects.</param>
        /// <returns>False if the version does not match, true otherwise</returns>
        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        virtual public bool LoadObject(int version, GdtAnalysis.GdtPersistancePairCollection integers,
                            GdtAnalysis.GdtPersistancePairCollection doubles, GdtAnalysis.GdtPersistancePairCollection strings,
                            GdtAnalysis.GdtPersistancePairCollection features, GdtAnalysis.GdtPersistancePairCollection annotations,
                            GdtAnalysis.GdtPersistancePairCollection relatedobjects)
        {
            // A mismatch returns false before anything is read, leaving the cylinder unchanged.
            if (version != m_version)
            {
                return false;
            }
            int n = 0;
            double x=0, y=0, z=0, dx=0, dy=0, dz=0, r=0;
            // A null collection is treated as empty. No value is matched, and the method still
            // returns true.
            for (int i = 0; doubles != null && i < doubles.Count; ++i)
            {
                GdtAnalysis.GdtPersistancePair pair = doubles[i];
                // Only the seven names written by GetDoubles are recognised. Any other pair is
                // skipped and not counted.
                if (pair.Name.CompareTo("X") == 0)
                {
                    ++n;
                    // The unboxing cast throws InvalidCastException if the stored object is not a
                    // boxed double.
                    x = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("Y") == 0)
                {
                    ++n;
                    y = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("Z") == 0)
                {
                    ++n;
                    z = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("I") == 0)
                {
                    ++n;
                    dx = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("J") == 0)
                {
                    ++n;
                    dy = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("K") == 0)
                {
                    ++n;
                    dz = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("R") == 0)
                {
                    ++n;
                    r = (double)pair.NamedObject;
                }
                // Every recognised pair counts, including a repeated name whose later value wins.
                // Seven matches can therefore still leave one value at 0.
                if( n >= 7 ) break;
            }
            // The cylinder is set only when seven values were matched. Fewer leaves it unchanged
            // while the method still returns true.
            if (n == 7)
            {
                XYZIJKR(x, y, z, dx, dy, dz, r);
            }
            return true;
        }

        private void Dispose()
        {
            ReleaseCylinder();
        }

        /// <summary>
        /// Frees the 96 bytes allocated in the constructor; the reset makes a second call harmless.
        /// </summary>
        private unsafe void ReleaseCylinder()
        {
            if (m_pCCylinder != null)
            {
                Module1.delete(m_pCCylinder, 96);
                m_pCCylinder = null;
            }
        }

        /// <summary>
        /// Lets the handlers here respond to corrupted-state exceptions raised by native code, so
        /// the base disposal in the finally blocks is still reached.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        override protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // True means explicit disposal, false the finalizer path. Both release the native
            // cylinder first and then call the base disposal from a finally block, so the base
            // runs even if the release throws.
            if (disposing)
            {
                try
                {
                    Dispose();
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
                    ReleaseCylinder();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
