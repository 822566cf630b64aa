/*
 * Wraps a native unit vector as a GeoGeometry that COM and .NET callers can read, compare, clone
 * and persist. Each constructor allocates a 40-byte native vector, optionally sets its components
 * through IJK, and hands it to the base class through SetObject; a failure at any step disposes
 * the base. Component reads, validity and the dot product go through Module1 and return zero or
 * false when the native pointer is null. GetDoubles writes the components as named pairs I, J and
 * K and LoadObject reads them back under the same names and version, so the two must change
 * together.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using MidaVex.GdtAnalysis;
using GDTAnalysis;


namespace MidaVex.Geometry
{
    [GuidAttribute("B62236B6-9805-4DB1-BABD-630FAFD2AD02"), ComVisible(true)]
    [Description("An object containing the definition of a unit vector.")]
    [ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true)]
    public partial class GeoUnitVector : GeoGeometry, System.ICloneable, IGdtPersistance
    {
        //! Constructor.
        /*! Make a unit vector.*/
        unsafe public GeoUnitVector()
        {
            // Two guards nest here: the inner finally returns the 40 bytes when the native
            // constructor throws, and the outer finally disposes the base object when anything
            // after it throws, such as SetObject.
            bool constructed = false;
            try
            {
                CUnitVector* mem = (CUnitVector*)Module1.@new(40ul);
                bool nativeBuilt = false;
                CUnitVector* tmp = null;
                try
                {
                    if (mem != null) tmp = Module1.CUnitVectorConstruct(mem);
                    nativeBuilt = true;
                }
                finally
                {
                    if (!nativeBuilt) Module1.delete(mem, 40ul);
                }
                m_pCUnitVector = tmp;
                // The base class receives the same native object as a CGeometry pointer, and only
                // after the native constructor has returned.
                SetObject((CGeometry*)m_pCUnitVector);
                constructed = true;
            }
            finally
            {
                if (!constructed) base.Dispose(true);
            }
        }

        //! Constructor.
        /*! Make a unit vector with the specified components.*/
        unsafe public GeoUnitVector(double i, double j, double k)
        {
            bool constructed = false;
            try
            {
                CUnitVector* mem = (CUnitVector*)Module1.@new(40ul);
                bool nativeBuilt = false;
                CUnitVector* tmp = null;
                try
                {
                    if (mem != null) tmp = Module1.CUnitVectorConstruct(mem);
                    nativeBuilt = true;
                }
                finally
                {
                    if (!nativeBuilt) Module1.delete(mem, 40ul);
                }
                m_pCUnitVector = tmp;
                // Components are set before SetObject hands the pointer to the base; with a null
                // pointer IJK does nothing.
                IJK(i, j, k);
                SetObject((CGeometry*)m_pCUnitVector);
                constructed = true;
            }
            finally
            {
                if (!constructed) base.Dispose(true);
            }
        }

        unsafe private CUnitVector* m_pCUnitVector;

        [Description("Returns the I component of the vector.")]
        public unsafe double ComponentI
        {
            get
            {
                CUnitVector* tmp = this.m_pCUnitVector;
                double dv = 0.0;
                if (tmp != null) dv = *Module1.VectorI((CVector*)tmp);
                return dv;
            }
        }

        [Description("Returns the J component of the vector.")]
        public unsafe double ComponentJ
        {
            get
            {
                CUnitVector* tmp = this.m_pCUnitVector;
                double dv = 0.0;
                if (tmp != null) dv = *Module1.VectorJ((CVector*)tmp);
                return dv;
            }
        }

        [Description("Returns the K component of the vector.")]
        public unsafe double ComponentK
        {
            get
            {
                CUnitVector* tmp = this.m_pCUnitVector;
                double dv = 0.0;
                if (tmp != null) dv = *Module1.VectorK((CVector*)tmp);
                return dv;
            }
        }

        [Description("True if a valid vector.")]
        public unsafe bool IsValid
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                CUnitVector* tmp = this.m_pCUnitVector;
                bool bv = false;
                if (tmp != null) bv = Module1.CUnitVectorIsValid(tmp);
                return bv;
            }
        }

        [Description("Sets the I, J and K components of the vector; they are normalised to unit length.")]
        unsafe public void IJK(double i, double j, double k)
        {
            CUnitVector* tmp = this.m_pCUnitVector;
            // A missing native object has nothing to set.
            if (tmp != null) Module1.SetUnitVector(tmp, i, j, k);
        }

        [Description("Returns the dot product.")]
        unsafe public double Dot(MidaVex.Geometry.GeoUnitVector vec)
        {
            double d = 0;
            if (vec != null)
            {
                CUnitVector* tmp = this.m_pCUnitVector;
                // Both vectors need a native object; otherwise the result is 0, which a caller
                // cannot tell apart from perpendicular vectors such as (1,0,0) and (0,1,0).
                if (tmp != null && vec.m_pCUnitVector != null)
                {
                    // The dot product is symmetric, so passing the argument first gives the same
                    // value; for (0.6,0.8,0) and (1,0,0) it is 0.6.
                    d = Module1.CVectorDot((CVector*)vec.m_pCUnitVector, (CVector*)tmp);
                }
            }
            return d;
        }

        #region "ICloneable Implementation"

        [Description("Method to clone the object.")]
        unsafe public virtual object Clone()
        {
            // The copy starts as a default vector with its own native allocation and then takes
            // this vector's native state through CUnitVectorAssign.
            GeoUnitVector vec = new MidaVex.Geometry.GeoUnitVector();
            Module1.CUnitVectorAssign(vec.m_pCUnitVector, this.m_pCUnitVector);
            return vec;
        }

        #endregion "ICloneable Implementation"

        #region "IGdtPersistance Implementation"

        [ComVisible(false)]
        public virtual int GetVersion()
        {
            return GeoUnitVector.m_version;
        }


        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetStrings()
        {
            return new GdtPersistancePairCollection();
        }


        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetIntegers()
        {
            return new GdtPersistancePairCollection();
        }


        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetDoubles()
        {
            // Components are stored as doubles under the names I, J and K, which LoadObject
            // matches by name.
            GdtPersistancePairCollection list = new GdtPersistancePairCollection();
            list.Add(new GdtPersistancePair("I", ComponentI));
            list.Add(new GdtPersistancePair("J", ComponentJ));
            list.Add(new GdtPersistancePair("K", ComponentK));
            return list;
        }

        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetFeatures()
        {
            return new GdtPersistancePairCollection();
        }

        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetAnnotations()
        {
            return new GdtPersistancePairCollection();
        }

        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetRelatedObjects()
        {
            return new GdtPersistancePairCollection();
        }

        [ComVisible(false)]
        public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            return current;
        }

        [ComVisible(false)]
        public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return current;
        }


        [ComVisible(false)]
        public virtual bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // A version mismatch is the only false return; missing or partial data still reports
            // success.
            if (version != GeoUnitVector.m_version) return false;
            int cnt = 0;
            double i = 0.0;
            double j = 0.0;
            double k = 0.0;
            // The loop stops once three matching names have been counted; a null doubles list
            // skips it and leaves the vector unchanged.
            for (int idx = 0; doubles != null && idx < doubles.Count; ++idx)
            {
                GdtPersistancePair n = doubles[idx];
                if (n.Name.CompareTo("I") == 0)
                {
                    ++cnt;
                    // The unboxing cast needs a boxed double; any other stored type, such as a
                    // boxed int, throws InvalidCastException.
                    i = (double)n.NamedObject;
                }
                else if (n.Name.CompareTo("J") == 0)
                {
                    ++cnt;
                    j = (double)n.NamedObject;
                }
                else if (n.Name.CompareTo("K") == 0)
                {
                    ++cnt;
                    k = (double)n.NamedObject;
                }
                if (cnt >= 3) break;
            }
            if (cnt == 3) IJK(i, j, k);
            return true;
        }

        #endregion "IGdtPersistance Implementation"

        /* Implementation of IDisposable*/
        private void ExplicitDisposal()
        {
            FreeNativeObject();
        }

        unsafe private void FreeNativeObject()
        {
            // Frees the block with delete using the 40-byte size from the constructors, and nulls
            // the pointer so later reads return zero.
            Module1.delete(m_pCUnitVector, 40ul);
            m_pCUnitVector = null;
        }


        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally blocks make the base class dispose, with the same disposing flag,
                // even if freeing the native vector throws.
                try
                {
                    ExplicitDisposal();                    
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
                    FreeNativeObject();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

        /// <summary>
        /// Shared by all instances; GetVersion returns it and LoadObject compares against it.
        /// </summary>
        static private int m_version = 1;

    }
}
