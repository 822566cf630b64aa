/*
 * Wraps a native three-component vector for COM callers. Each constructor creates the native
 * vector and registers it with the geometry base. Component reads, Length, Dot and IJK all work on
 * the native object, and they fall back to 0 or do nothing once it has been released. Persistence
 * stores only the I, J and K doubles, and LoadObject applies them only when all three are present.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.ComponentModel;
using MidaVex.GdtAnalysis;

namespace MidaVex.Geometry
{
    [
    ComVisible(true),
    CLSCompliant(true),
    ClassInterface(ClassInterfaceType.AutoDual),
    Guid("A4052CDC-934C-43BD-8DF3-3AF3D21D5755"),
    Description("An object containing the definition of a vector.")
    ]
    public partial class GeoVector : GeoGeometry, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Persistence format version; LoadObject returns false for any other value.
        /// </summary>
        private static int m_version = 1;

        public GeoVector()
        {
            try
            {
                unsafe
                {
                    m_pCVector = GDTAnalysis.CVector.Create();
                    SetObject((GDTAnalysis.CGeometry*)m_pCVector);
                }
            }
            catch
            {
                // On failure the base is disposed and the exception rethrown, so no partly built
                // vector remains.
                base.Dispose(true);
                throw;
            }
        }

        public GeoVector(double i, double j, double k)
        {
            try
            {
                unsafe
                {
                    m_pCVector = GDTAnalysis.CVector.Create();
                    // Components are written before SetObject, so the base receives a vector
                    // already holding i, j and k.
                    IJK(i, j, k);
                    SetObject((GDTAnalysis.CGeometry*)m_pCVector);
                }
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Owned native vector. It is null after disposal, and the accessors then act as if it were
        /// a zero vector.
        /// </summary>
        private unsafe GDTAnalysis.CVector* m_pCVector;

        [
        Description("Returns the I component of the vector.")
        ]
        public unsafe double I
        {
            get
            {
                unsafe
                {
                    GDTAnalysis.CVector* pCVector = m_pCVector;
                    double i = 0;
                    if (pCVector != null)
                    {
                        // The native accessor returns a pointer to the component, which is
                        // dereferenced here to copy the value out; J and K below work the same
                        // way.
                        i = *Module1.VectorI(pCVector);
                    }
                    return i;
                }
            }
        }

        [
        Description("Returns the J component of the vector.")
        ]
        public unsafe double J
        {
            get
            {
                unsafe
                {
                    GDTAnalysis.CVector* pCVector = m_pCVector;
                    double j = 0;
                    if (pCVector != null)
                    {
                        j = *Module1.VectorJ(pCVector);
                    }
                    return j;
                }
            }
        }

        [
        Description("Returns the K component of the vector.")
        ]
        public unsafe double K
        {
            get
            {
                unsafe
                {
                    GDTAnalysis.CVector* pCVector = m_pCVector;
                    double k = 0;
                    if (pCVector != null)
                    {
                        k = *Module1.VectorK(pCVector);
                    }
                    return k;
                }
            }
        }

        [
        Description("Returns the dot product.")
        ]
        public unsafe double Dot(GeoVector vec)
        {
            // The result stays 0 when vec is null or either vector has been disposed.
            GDTAnalysis.CVector* pCVector = m_pCVector;
            double dot = 0;
            if (vec != null)
            {
                if (pCVector != null && vec.m_pCVector != null)
                {
                    // The argument vector is passed first and this one second. For a dot product
                    // the order does not change the result.
                    dot = Module1.CVectorDot(vec.m_pCVector, pCVector);
                }
            }

            return dot;
        }

        [
        Description("Returns the length of the vector.")
        ]
        public unsafe double Length()
        {
            unsafe
            {
                GDTAnalysis.CVector* pCVector = m_pCVector;
                double l = 0;
                if (pCVector != null)
                {
                    // The native object computes the length.
                    l = pCVector->Length();
                }
                return l;
            }
        }

        [
        Description("Sets the I, J and K components of the vector.")
        ]
        public unsafe void IJK(double i, double j, double k)
        {
            // A disposed vector has nothing to set.
            GDTAnalysis.CVector* pCVector = m_pCVector;
            if (pCVector != null)
            {
                Module1.SetVector(pCVector, i, j, k);
            }
        }

        #region //Overrides


        [
        Description("Method to clone the object.")
        ]
        public new unsafe virtual object Clone()
        {
            // Creates a fresh native vector through the default constructor, then copies this
            // vector's native data into it, so the clone owns its own native object.
            GeoVector newVec = new GeoVector();
            newVec.m_pCVector->Copy(m_pCVector);

            return newVec;
        }

        #region //Persistance overrides

        [ComVisible(false)]
        public virtual int GetVersion()
        {
            return m_version;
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
            GdtPersistancePairCollection doubles = new GdtPersistancePairCollection();
            ValueType vt;

            // Each component is boxed as a double under its single-letter name. LoadObject matches
            // these names and unboxes with (double).
            ValueType vtI = I;
            doubles.Add(new GdtPersistancePair("I", vtI));

            ValueType vtJ = J;
            doubles.Add(new GdtPersistancePair("J", vtJ));

            vt = K;
            doubles.Add(new GdtPersistancePair("K", vt));
            return doubles;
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
            // Nothing is added; the collection passed in is returned as is.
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
            // No base LoadObject is called here; only the version and the doubles are used.
            if (version != m_version)
            {
                return false;
            }

            // Components are gathered into locals first, so a partial set never reaches the native
            // vector.
            int nCountOfReadProperties = 0;
            double dI, dJ, dK;
            dI = 0;
            dJ = 0;
            dK = 0;

            for (int i = 0; (doubles != null) && (i < doubles.Count); ++i)
            {
                GdtPersistancePair pair = doubles[i];
                if (pair.Name.CompareTo("I") == 0)
                {
                    nCountOfReadProperties++;
                    dI = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("J") == 0)
                {
                    nCountOfReadProperties++;
                    dJ = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("K") == 0)
                {
                    nCountOfReadProperties++;
                    dK = (double)pair.NamedObject;
                }

                if (nCountOfReadProperties >= 3)
                {
                    break;
                }
            }

            // Example: doubles holding I = 1 and J = 0 but no K leave the count at 2. IJK is then
            // skipped and the vector keeps its current components, yet the method still returns
            // true. A repeated name counts again, so I, I, J also reaches 3 and sets K to 0.
            if (nCountOfReadProperties == 3)
            {
                IJK(dI, dJ, dK);
            }

            return true;
        }
        #endregion //Persistance overrides

        #endregion //Overrides

        #region //IDisposable Support

        /// <summary>
        /// If you need to clean up anything other than managed objects in the Dispose(), do it here.
        /// </summary>
        private void CleanupObject()
        {
            Cleanup1Attempt3();
        }

        private unsafe void Cleanup1Attempt3()
        {
            // The native vector is destroyed before the field is cleared; afterwards every
            // accessor sees null.
            GDTAnalysis.CVector.Destroy(m_pCVector);
            m_pCVector = null;
        }

        //The bulk of the clean-up code is implemented in Dispose(bool disposing)
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            // Both paths destroy the native vector and then dispose the base in a finally, so the
            // base is disposed even if destruction throws.
            if (disposing)
            {
                // free managed resources when explicitly called
                try
                {
                    CleanupObject();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // When called by runtime from Finalize, don't release
                // other objects, because they may have already been deleted.
                try
                {
                    Cleanup1Attempt3();
                }
                finally
                {
                    base.Dispose(false);
                }

            }
        }
        #endregion //IDisposable Support
    }
}
