/*
 * GeoEllipse wraps a native CEllipse kept in a 256-byte unmanaged block and exposes its centre,
 * normal vector, longitudinal vector, length and width as read-only properties. All eleven values
 * are written together through XYZIJK. The constructor allocates the block and registers it with
 * the base class through SetObject. The getters fall back to 0.0 or false once the pointer is
 * null. GetDoubles writes the eleven values as named pairs, and LoadObject reads the same names
 * back. Dispose frees the block through Cleanup before calling the base Dispose.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using MidaVex.GdtAnalysis;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ExceptionServices;

namespace MidaVex.Geometry
{
    [System.CLSCompliant(true)]
    [System.ComponentModel.Description("An object used to define the geometry of an ellipse.")]
    [System.Runtime.InteropServices.Guid("287CB5A1-AEBA-4729-8EED-C1C060B4372E")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    public partial class GeoEllipse : GeoGeometry, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Native ellipse owned by this instance; it is set by the constructor and reset to null by
        /// Cleanup, and every accessor checks it for null before dereferencing.
        /// </summary>
        unsafe private GDTAnalysis.CEllipse* m_pCEllipse;
        /// <summary>
        /// Persistence format number returned by GetVersion; LoadObject rejects any other value.
        /// </summary>
        private static int m_version = 1;

        unsafe public GeoEllipse()
        {
            // Stays false until every step below has finished, so the outer finally can release
            // the base object if allocation, construction or SetObject throws.
            bool success = false;
            try
            {
                // The 256-byte size here must match the size passed to Module1.delete in the inner
                // finally and in Cleanup.
                GDTAnalysis.CEllipse* l_pMemory = (GDTAnalysis.CEllipse*)Module1.@new(256ul);
                bool constructed = false;
                try
                {
                    // Constructs in place only when a block came back; with a null block the field
                    // stays null and every getter returns its default.
                    if (l_pMemory != null)
                        *l_pMemory = new GDTAnalysis.CEllipse();
                    constructed = true;
                }
                finally
                {
                    // If the CEllipse constructor throws, constructed is still false, so the block
                    // is released here before the exception reaches the outer finally.
                    if (!constructed)
                        Module1.delete(l_pMemory, 256ul);
                }
                // The field is assigned before SetObject so that the pointer the base class
                // receives and the one this class frees are the same block.
                m_pCEllipse = l_pMemory;
                // The base class is given the same memory viewed as a CGeometry, so the two
                // classes share this one native object.
                SetObject((GDTAnalysis.CGeometry*)m_pCEllipse);
                success = true;
            }
            finally
            {
                // Runs only when something above threw; it disposes the base part before the
                // exception leaves the constructor.
                if (!success)
                    base.Dispose(true);
            }
        }

        [System.ComponentModel.Description("Returns the X coordinate of the ellipse.")]
        unsafe public double X
        {
            get
            {
                // Default returned when there is no native object, for example after Dispose, so a
                // disposed ellipse reads as zeros instead of failing; the other getters follow the
                // same pattern.
                double result = 0.0;
                // Copies the pointer once so the null check and the read below use the same value.
                var l_pCObject = m_pCEllipse;
                if (l_pCObject != null)
                    result = l_pCObject->m_dX;
                return result;
            }
        }

        [System.ComponentModel.Description("Returns the Y coordinate of the ellipse.")]
        unsafe public double Y
        {
            get
            {
                double result = 0.0;
                var l_pCObject = m_pCEllipse;
                if (l_pCObject != null)
                    result = l_pCObject->m_dY;
                return result;
            }
        }

        [System.ComponentModel.Description("Returns the Z coordinate of the ellipse.")]
        unsafe public double Z
        {
            get
            {
                double result = 0.0;
                var l_pCObject = m_pCEllipse;
                if (l_pCObject != null)
                    result = l_pCObject->m_dZ;
                return result;
            }
        }

        [System.ComponentModel.Description("Returns the I component of the ellipses vector.")]
        unsafe public double VectorI
        {
            get
            {
                // XYZIJK stores its i argument here, separately from the longitudinal vector.
                double result = 0.0;
                var l_pCObject = m_pCEllipse;
                if (l_pCObject != null)
                    result = l_pCObject->m_dI;
                return result;
            }
        }

        [System.ComponentModel.Description("Returns the J component of the ellipses vector.")]
        unsafe public double VectorJ
        {
            get
            {
                double result = 0.0;
                var l_pCObject = m_pCEllipse;
                if (l_pCObject != null)
                    result = l_pCObject->m_dJ;
                return result;
            }
        }

        [System.ComponentModel.Description("Returns the K component of the ellipses vector.")]
        unsafe public double VectorK
        {
            get
            {
                double result = 0.0;
                var l_pCObject = m_pCEllipse;
                if (l_pCObject != null)
                    result = l_pCObject->m_dK;
                return result;
            }
        }

        [System.ComponentModel.Description("Returns the I component of the ellipses longitudinal vector.")]
        unsafe public double LongitudeI
        {
            get
            {
                // The longitudinal components live in the nested m_vecLongitude, not in the
                // top-level I, J and K fields.
                double result = 0.0;
                var l_pCObject = m_pCEllipse;
                if (l_pCObject != null)
                    result = l_pCObject->m_vecLongitude.m_dI;
                return result;
            }
        }

        [System.ComponentModel.Description("Returns the J component of the ellipses longitudinal vector.")]
        unsafe public double LongitudeJ
        {
            get
            {
                double result = 0.0;
                var l_pCObject = m_pCEllipse;
                if (l_pCObject != null)
                    result = l_pCObject->m_vecLongitude.m_dJ;
                return result;
            }
        }

        [System.ComponentModel.Description("Returns the K component of the ellipses longitudinal vector.")]
        unsafe public double LongitudeK
        {
            get
            {
                double result = 0.0;
                var l_pCObject = m_pCEllipse;
                if (l_pCObject != null)
                    result = l_pCObject->m_vecLongitude.m_dK;
                return result;
            }
        }

        [System.ComponentModel.Description("Returns the length of the ellipse.")]
        unsafe public double Length
        {
            get
            {
                double result = 0.0;
                var l_pCObject = m_pCEllipse;
                if (l_pCObject != null)
                    result = l_pCObject->m_dLength;
                return result;
            }
        }

        [System.ComponentModel.Description("Returns the width of the ellipse.")]
        unsafe public double Width
        {
            get
            {
                double result = 0.0;
                var l_pCObject = m_pCEllipse;
                if (l_pCObject != null)
                    result = l_pCObject->m_dWidth;
                return result;
            }
        }

        [System.ComponentModel.Description("True if a valid ellipse if defined.")]
        unsafe public bool IsValid
        {
            // VariantBool marshals the result to COM callers as a VARIANT_BOOL (-1 for true, 0 for
            // false) rather than a one-byte bool.
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // False when no native object exists; otherwise the native IsValid decides.
                bool result = false;
                var l_pCObject = m_pCEllipse;
                if (l_pCObject != null)
                    result = (*l_pCObject).IsValid();
                return result;
            }
        }

        [System.ComponentModel.Description("Method to set the centre, the normal, the longitudinal vector, the length and the width of the ellipse.")]
        unsafe public void XYZIJK(double x, double y, double z, double i, double j, double k,
            double longitudeI, double longitudeJ, double longitudeK, double length, double width)
        {
            // Does nothing when the native object is gone, and it stores the values as given
            // without checking them.
            var l_pCObject = m_pCEllipse;
            if (l_pCObject != null)
            {
                // For example, XYZIJK(1, 2, 3, 0, 0, 1, 1, 0, 0, 10, 4) leaves X = 1, VectorK = 1,
                // LongitudeI = 1, Length = 10 and Width = 4.
                l_pCObject->m_dX = x;
                l_pCObject->m_dY = y;
                l_pCObject->m_dZ = z;
                l_pCObject->m_dI = i;
                l_pCObject->m_dJ = j;
                l_pCObject->m_dK = k;
                l_pCObject->m_vecLongitude.m_dI = longitudeI;
                l_pCObject->m_vecLongitude.m_dJ = longitudeJ;
                l_pCObject->m_vecLongitude.m_dK = longitudeK;
                l_pCObject->m_dLength = length;
                l_pCObject->m_dWidth = width;
            }
        }

        [System.ComponentModel.Description("Method to clone the object.")]
        unsafe public virtual Object Clone()
        {
            // The new instance allocates its own block through the constructor, so the clone does
            // not share native memory with this one.
            GeoEllipse l_pGeoEllipse = new GeoEllipse();

            (*l_pGeoEllipse.m_pCEllipse) = *m_pCEllipse;

            // The struct assignment above copies the whole CEllipse value into the clone's block.
            return l_pGeoEllipse;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual int GetVersion()
        {
            // The value 1 is what LoadObject later compares against.
            return m_version;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual GdtPersistancePairCollection GetStrings()
        {
            // An ellipse has no string values to persist, so an empty collection is returned.
            var l_strings = new GdtPersistancePairCollection();
            return l_strings;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual GdtPersistancePairCollection GetIntegers()
        {
            // No integer values are persisted either.
            var l_ints = new GdtPersistancePairCollection();
            return l_ints;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual GdtPersistancePairCollection GetDoubles()
        {
            // Produces exactly eleven pairs; each name must match a string LoadObject tests, or
            // that value is not counted on reload.
            var l_dbls = new GdtPersistancePairCollection();

            // Assigning to ValueType boxes the double; LoadObject unboxes with a (double) cast, so
            // the stored object must remain a boxed double.
            ValueType _x = X;
            l_dbls.Add(new GdtPersistancePair("X", _x));

            ValueType _y = Y;
            l_dbls.Add(new GdtPersistancePair("Y", _y));

            ValueType _z = Z;
            l_dbls.Add(new GdtPersistancePair("Z", _z));

            ValueType _i = VectorI;
            l_dbls.Add(new GdtPersistancePair("I", _i));

            ValueType _j = VectorJ;
            l_dbls.Add(new GdtPersistancePair("J", _j));

            ValueType _k = VectorK;
            l_dbls.Add(new GdtPersistancePair("K", _k));

            ValueType _longI = LongitudeI;
            l_dbls.Add(new GdtPersistancePair("LongitudeI", _longI));

            ValueType _longJ = LongitudeJ;
            l_dbls.Add(new GdtPersistancePair("LongitudeJ", _longJ));

            ValueType _longK = LongitudeK;
            l_dbls.Add(new GdtPersistancePair("LongitudeK", _longK));

            ValueType _length = Length;
            l_dbls.Add(new GdtPersistancePair("Length", _length));

            ValueType _width = Width;
            l_dbls.Add(new GdtPersistancePair("Width", _width));

            return l_dbls;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual GdtPersistancePairCollection GetFeatures()
        {
            // The ellipse references no features, annotations or related objects, so these three
            // collections stay empty.
            var l_features = new GdtPersistancePairCollection();
            return l_features;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual GdtPersistancePairCollection GetAnnotations()
        {
            var l_annotations = new GdtPersistancePairCollection();
            return l_annotations;
        }


        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual GdtPersistancePairCollection GetRelatedObjects()
        {
            var l_objects = new GdtPersistancePairCollection();
            return l_objects;
        }


        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // The ellipse adds no references, so the caller's collection is returned unchanged.
            return current;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return current;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // A version mismatch is the only case that returns false; every other outcome,
            // including an incomplete set of values, returns true.
            if (version != m_version)
                return false;
            // Counts recognised names, so a duplicate name is counted each time it appears.
            int count = 0;

            double dX = 0.0;
            double dY = 0.0;
            double dZ = 0.0;
            double dI = 0.0;
            double dJ = 0.0;
            double dK = 0.0;
            double dLongI = 0.0;
            double dLongJ = 0.0;
            double dLongK = 0.0;
            double dLength = 0.0;
            double dWidth = 0.0;

            // A null doubles collection skips the loop, leaves count at 0, and leaves the ellipse
            // unchanged.
            for (int index = 0; (doubles != null) && (index < doubles.Count); index++)
            {
                var pair = doubles[index];
                if (pair.Name.CompareTo("X") == 0)
                {
                    count++;
                    // The cast unboxes, so a pair whose object is not a boxed double throws
                    // InvalidCastException and the load stops there.
                    dX = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("Y") == 0)
                {
                    count++;
                    dY = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("Z") == 0)
                {
                    count++;
                    dZ = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("I") == 0)
                {
                    count++;
                    dI = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("J") == 0)
                {
                    count++;
                    dJ = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("K") == 0)
                {
                    count++;
                    dK = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("LongitudeI") == 0)
                {
                    count++;
                    dLongI = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("LongitudeJ") == 0)
                {
                    count++;
                    dLongJ = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("LongitudeK") == 0)
                {
                    count++;
                    dLongK = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("Length") == 0)
                {
                    count++;
                    dLength = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("Width") == 0)
                {
                    count++;
                    dWidth = (double)pair.NamedObject;
                }
                // Once eleven recognised pairs have been seen, the remaining pairs are not
                // examined.
                if (count >= 11)
                    break;
            }

            // Values are applied only as a complete set; for example, ten pairs with Width missing
            // give count 10, and the current geometry is kept.
            if (count == 11)
                this.XYZIJK(dX, dY, dZ, dI, dJ, dK, dLongI, dLongJ, dLongK, dLength, dWidth);

            return true;
        }

        private void Destroy()
        {
            // Disposal frees the native block only through Cleanup.
            Cleanup();
        }

        /// <summary>
        /// Frees the 256 bytes allocated in the constructor; the reset makes a second call harmless.
        /// </summary>
        unsafe private void Cleanup()
        {
            if (m_pCEllipse != null)
            {
                // The size must match the 256 bytes requested in the constructor.
                Module1.delete(m_pCEllipse, 256ul);
                m_pCEllipse = null;
            }
        }

        /// <summary>
        /// Under .NET Framework this attribute lets the method handle corrupted-state exceptions
        /// such as access violations raised from native code.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        unsafe protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Explicit disposal frees the block and then disposes the base part; the finally makes
            // sure the base part is disposed even if freeing throws.
            if (disposing)
            {
                try
                {
                    Destroy();
                }
                finally
                {
                    base.Dispose(true);
                }
                // Returns early so that the finalizer branch below does not free the block a
                // second time.
                return;
            }
            try
            {
                // Finalizer path, which frees the same block directly and then tells the base
                // class it is not being disposed explicitly.
                Cleanup();
            }
            finally
            {
                base.Dispose(false);
            }
        }
    }
}
