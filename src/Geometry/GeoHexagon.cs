/*
 * Wraps a native hexagon geometry object. The constructor allocates it and registers it with the
 * GeoGeometry base through SetObject, and Dispose frees it. Read-only properties expose the
 * centre, the normal vector, the longitudinal vector and the length; each reads 0.0 or false when
 * no native object exists. XYZIJK is the single writer that sets all four values together. Clone
 * copies the native state into a fresh instance. Persistence stores the ten values as named
 * doubles in GetDoubles, and LoadObject writes them back through XYZIJK only after all ten have
 * been counted.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using MidaVex.GdtAnalysis;

namespace MidaVex.Geometry
{
    /// <summary>
    /// Class for defining a hexagon
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [CLSCompliant(true)]
    [Guid("380FEA69-FF82-4DAC-A5CD-A5A09406A0E0")]
    [Description("An object used to define the geometry of a hexagon.")]
    unsafe public partial class GeoHexagon :  GeoGeometry, ICloneable, IGdtPersistance
    {
        //--------------------------------------------------------------------------
        private unsafe GDTAnalysis.CHexagon* m_pCHexagon;
        //--------------------------------------------------------------------------
        unsafe public GeoHexagon()
        {
            // Any failure during the build disposes the base class and rethrows.
            try
            {
                // Allocates 576 raw bytes. The same size is used when freeing in the catch below
                // and in ReleaseNativeObject.
                GDTAnalysis.CHexagon* pNew = (GDTAnalysis.CHexagon*)Module1.@new(576ul);
                try
                {
                    // A null allocation leaves the field null, and each property and XYZIJK then
                    // skip the native calls.
                    m_pCHexagon = (pNew != null) ? Module1.ConstructCHexagon(pNew) : null;
                }
                catch
                {
                    // Frees the raw block only when in-place construction threw. The field is
                    // still unset, so it is not freed a second time later.
                    Module1.delete(pNew, 576ul);

                    throw;
                }
                // The base class receives the same native pointer, typed as its generic geometry
                // object.
                SetObject((GDTAnalysis.CGeometry*)m_pCHexagon);
            }
            catch
            {
                base.Dispose(true);

                throw;
            }
        }
        //--------------------------------------------------------------------------
        [Description("Returns the X coordinate of the hexagon.")]
        unsafe public double X
        {
            get
            {
                double rval = 0.0;
                if (m_pCHexagon != null)
                {
                    // Reads the X field of the native centre point through the returned pointer. Y
                    // and Z below follow the same pattern.
                    rval = *Module1.PointX(Module1.GetHexagonCentre(m_pCHexagon));
                }
                return rval;
            }
        }
        //--------------------------------------------------------------------------
        [Description("Returns the Y coordinate of the hexagon.")]
        unsafe public double Y
        {
            get
            {
                double rval = 0.0;
                if (m_pCHexagon != null)
                {
                    // Same centre point as X, reading its Y field.
                    rval = *Module1.PointY(Module1.GetHexagonCentre(m_pCHexagon));
                }
                return rval;
            }
        }
        //--------------------------------------------------------------------------
        [Description("Returns the Z coordinate of the hexagon.")]
        unsafe public double Z
        {
            get
            {
                double rval = 0.0;
                if (m_pCHexagon != null)
                {
                    // Same centre point as X, reading its Z field.
                    rval = *Module1.PointZ(Module1.GetHexagonCentre(m_pCHexagon));
                }
                return rval;
            }
        }
        //--------------------------------------------------------------------------
        [Description("Returns the I component of the hexagon's vector.")]
        unsafe public double VectorI
        {
            get
            {
                double rval = 0.0;
                if (m_pCHexagon != null)
                {
                    // The normal is read through a CVector pointer cast, and J and K below use the
                    // same cast.
                    rval = *Module1.VectorI((GDTAnalysis.CVector*)Module1.GetHexagonNormal(m_pCHexagon));
                }
                return rval;
            }
        }
        //--------------------------------------------------------------------------
        [Description("Returns the J component of the hexagon's vector.")]
        unsafe public double VectorJ
        {
            get
            {
                double rval = 0.0;
                if (m_pCHexagon != null)
                {
                    // Reads the J component of the normal through the same CVector cast as
                    // VectorI.
                    rval = *Module1.VectorJ((GDTAnalysis.CVector*)Module1.GetHexagonNormal(m_pCHexagon));
                }
                return rval;
            }
        }
        //--------------------------------------------------------------------------
        [Description("Returns the K component of the hexagon's vector.")]
        unsafe public double VectorK
        {
            get
            {
                double rval = 0.0;
                if (m_pCHexagon != null)
                {
                    // Reads the K component of the normal through the same CVector cast as
                    // VectorI.
                    rval = *Module1.VectorK((GDTAnalysis.CVector*)Module1.GetHexagonNormal(m_pCHexagon));
                }
                return rval;
            }
        }
        //--------------------------------------------------------------------------
        [Description("Returns the I component of the hexagon's longitudinal vector.")]
        unsafe public double LongitudeI
        {
            get
            {
                double rval = 0.0;
                if (m_pCHexagon != null)
                {
                    // The longitudinal vector is reached the same way as the normal, but through
                    // GetHexagonLongitude.
                    rval = *Module1.VectorI((GDTAnalysis.CVector*)Module1.GetHexagonLongitude(m_pCHexagon));
                }
                return rval;
            }
        }
        //--------------------------------------------------------------------------
        [Description("Returns the J component of the hexagon's longitudinal vector.")]
        unsafe public double LongitudeJ
        {
            get
            {
                double rval = 0.0;
                if (m_pCHexagon != null)
                {
                    // Reads the J component of the longitudinal vector through the same cast.
                    rval = *Module1.VectorJ((GDTAnalysis.CVector*)Module1.GetHexagonLongitude(m_pCHexagon));
                }
                return rval;
            }
        }
        //--------------------------------------------------------------------------
        [Description("Returns the K component of the hexagon's longitudinal vector.")]
        unsafe public double LongitudeK
        {
            get
            {
                double rval = 0.0;
                if (m_pCHexagon != null)
                {
                    // Reads the K component of the longitudinal vector through the same cast.
                    rval = *Module1.VectorK((GDTAnalysis.CVector*)Module1.GetHexagonLongitude(m_pCHexagon));
                }
                return rval;
            }
        }
        //--------------------------------------------------------------------------
        [Description("Returns the Length of the hexagon")]
        unsafe public double Length
        {
            get
            {
                double rval = 0.0;
                if (m_pCHexagon != null)
                {
                    // Length is read directly through the pointer the native accessor returns.
                    // XYZIJK writes through that same pointer.
                    rval = *Module1.GetHexagonLength(m_pCHexagon);
                }
                return rval;
            }
        }
        //--------------------------------------------------------------------------
        [Description("True if a valid hexagon is defined.")]
        unsafe public bool IsValid
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool retVal = false;
                if (m_pCHexagon != null)
                {
                    // Reports false when there is no native object; otherwise the native check
                    // alone decides.
                    retVal = Module1.IsHexagonValid(m_pCHexagon);
                }
                return retVal;
            }
        }
        //--------------------------------------------------------------------------
        [Description("Method to set the centre, the normal, the longitudinal vector and the length of the hexagon.")]
        unsafe public void XYZIJK(double x, double y, double z, double i, double j, double k,
            double longitudeI, double longitudeJ, double longitudeK, double length)
        {
            // Both vectors are normalised; with no native hexagon there is nothing to set.
            if (m_pCHexagon != null)
            {
                // Writes the centre, normal, longitudinal vector and length in that order, all
                // within one call.
                Module1.SetPoint(Module1.GetHexagonCentre(m_pCHexagon), x, y, z);
                Module1.SetUnitVector(Module1.GetHexagonNormal(m_pCHexagon), i, j, k);
                Module1.SetUnitVector(Module1.GetHexagonLongitude(m_pCHexagon), longitudeI, longitudeJ, longitudeK);
                *Module1.GetHexagonLength(m_pCHexagon) = length;
            }
        }
        //--------------------------------------------------------------------------
        [Description("Method to clone the object.")]
        virtual unsafe public object Clone()
        {
            // The new instance allocates its own 576-byte native hexagon, so the clone and the
            // source never share native memory.
            GeoHexagon hex = new GeoHexagon();

            // Copies from this hexagon into the clone's native object. The destination comes
            // first.
            Module1.CopyHexagon(hex.m_pCHexagon, m_pCHexagon);

            return hex;
        }
        //--------------------------------------------------------------------------
        [ComVisible(false)]
        //--------------------------------------------------------------------------
        virtual public int GetVersion()
        {
            // Version 1 is the only version LoadObject accepts.
            return m_version;
        }
        private static Int32 m_version = 1;
        //--------------------------------------------------------------------------
        [ComVisible(false)]
        //--------------------------------------------------------------------------
        virtual public GdtPersistancePairCollection GetStrings()
        {
            // A hexagon stores nothing as strings, integers, features, annotations or related
            // objects. Only GetDoubles carries data.
            return new GdtPersistancePairCollection();
        }
        //--------------------------------------------------------------------------
        [ComVisible(false)]
        //--------------------------------------------------------------------------
        virtual public GdtPersistancePairCollection GetIntegers()
        {
            return new GdtPersistancePairCollection();
        }
        //--------------------------------------------------------------------------
        [ComVisible(false)]
        //--------------------------------------------------------------------------
        virtual public GdtPersistancePairCollection GetDoubles()
        {
            // Writes ten pairs whose names are the keys LoadObject looks for. For example, "I" is
            // the normal's first component and "LongitudeI" is the longitudinal vector's.
            GdtPersistancePairCollection colPairs = new GdtPersistancePairCollection();

            double d = X;
            colPairs.Add(new GdtPersistancePair("X", d));

            d = Y;
            colPairs.Add(new GdtPersistancePair("Y", d));

            d = Z;
            colPairs.Add(new GdtPersistancePair("Z", d));

            d = VectorI;
            colPairs.Add(new GdtPersistancePair("I", d));

            d = VectorJ;
            colPairs.Add(new GdtPersistancePair("J", d));

            d = VectorK;
            colPairs.Add(new GdtPersistancePair("K", d));

            d = LongitudeI;
            colPairs.Add(new GdtPersistancePair("LongitudeI", d));

            d = LongitudeJ;
            colPairs.Add(new GdtPersistancePair("LongitudeJ", d));

            d = LongitudeK;
            colPairs.Add(new GdtPersistancePair("LongitudeK", d));

            // Length is written last. Without a native object, all ten values persist as 0.0.
            d = Length;
            colPairs.Add(new GdtPersistancePair("Length", d));

            return colPairs;
        }
        //--------------------------------------------------------------------------
        [ComVisible(false)]
        //--------------------------------------------------------------------------
        virtual public GdtPersistancePairCollection GetFeatures()
        {
            return new GdtPersistancePairCollection();
        }
        //--------------------------------------------------------------------------
        [ComVisible(false)]
        //--------------------------------------------------------------------------
        virtual public GdtPersistancePairCollection GetAnnotations()
        {
            return new GdtPersistancePairCollection();
        }
        //--------------------------------------------------------------------------
        [ComVisible(false)]
        //--------------------------------------------------------------------------
        virtual public GdtPersistancePairCollection GetRelatedObjects()
        {
            return new GdtPersistancePairCollection();
        }
        //--------------------------------------------------------------------------
        [ComVisible(false)]
        //--------------------------------------------------------------------------
        virtual public GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // A hexagon references no features, so the accumulated collection passes through
            // unchanged.
            return current;
        }
        //--------------------------------------------------------------------------
        [ComVisible(false)]
        //--------------------------------------------------------------------------
        virtual public GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            // No annotations are referenced either, so the collection comes back as received.
            return current;
        }
        //--------------------------------------------------------------------------
        [ComVisible(false)]
        //--------------------------------------------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        virtual public bool LoadObject(Int32 version, GdtPersistancePairCollection integers,
            GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings,
            GdtPersistancePairCollection features, GdtPersistancePairCollection annotations,
            GdtPersistancePairCollection relatedobjects)
        {
            // Check version number
            if (version != m_version)
            {
                // A mismatched version leaves the hexagon untouched.
                return false;
            }

            Int32 iCount = 0;

            // These locals start at 0.0, but they reach XYZIJK only after the count of matched
            // names reaches ten.
            double x = 0.0, y = 0.0, z = 0.0;
            double i = 0.0, j = 0.0, k = 0.0;
            double iLon = 0.0, jLon = 0.0, kLon = 0.0;
            double L = 0.0;

            // A null collection skips the loop. Each recognised name adds one to the count, and
            // the loop ends at ten.
            for (Int32 n = 0; doubles != null && n < doubles.Count; ++n)
            {
                GdtPersistancePair pair = doubles[n];

                if (pair.Name.CompareTo("X") == 0)
                {
                    ++iCount;
                    // Each pair must hold a boxed double, as GetDoubles writes it; otherwise the
                    // unboxing cast throws.
                    x = (Double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("Y") == 0)
                {
                    ++iCount;
                    y = (Double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("Z") == 0)
                {
                    ++iCount;
                    z = (Double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("I") == 0)
                {
                    ++iCount;
                    i = (Double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("J") == 0)
                {
                    ++iCount;
                    j = (Double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("K") == 0)
                {
                    ++iCount;
                    k = (Double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("LongitudeI") == 0)
                {
                    ++iCount;
                    iLon = (Double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("LongitudeJ") == 0)
                {
                    ++iCount;
                    jLon = (Double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("LongitudeK") == 0)
                {
                    ++iCount;
                    kLon = (Double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("Length") == 0)
                {
                    ++iCount;
                    L = (Double)pair.NamedObject;
                }

                if (iCount >= 10)
                {
                    break;
                }
            }

            // For example, when all ten names are present, XYZIJK applies them. If "Length" is
            // missing, the count is 9 and the hexagon keeps its previous values.
            if (iCount == 10)
            {
                XYZIJK(x, y, z, i, j, k, iLon, jLon, kLon, L);
            }

            // Returns true even when too few values were found to apply.
            return true;
        }
        //--------------------------------------------------------------------------
        unsafe private void ReleaseNativeObject()
        {
            // Frees the 576 bytes allocated in the constructor; the reset makes a second call
            // harmless.
            if (m_pCHexagon != null)
            {
                Module1.delete(m_pCHexagon, 576ul);
                m_pCHexagon = null;
            }
        }
        //--------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Releasing the native object runs first. The base Dispose in the finally block
                // runs even if that release throws.
                ReleaseNativeObject();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
