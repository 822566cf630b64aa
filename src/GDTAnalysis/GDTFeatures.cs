/*
 * Wraps three native reference features (a plane, a point and a line) as COM-visible .NET objects.
 * Each one holds a pointer to a native object of a fixed byte size that it constructs in place,
 * hands to its base class, and later releases with that same size. The plane and the line read and
 * write their nominal values straight from the native fields, fall back to zeros when the pointer
 * is null, and raise a nominal-modified event on every set. On save, persistence appends these
 * values to the base class's name/value collections. On load, it matches them back by name, but
 * only after the base class has loaded its own part and only when the stored version equals the
 * class's version.
 */
using System;
using System.Runtime.InteropServices;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    [ClassInterface(ClassInterfaceType.AutoDual), Description("A constructed midplane feature object."), Guid("B95375C5-D895-461A-B2CD-3CDC9D3F1E43"), ComVisible(true), CLSCompliant(true)]
    public partial class GdtReferencePlane : GdtSimplePlane, IConstructPoints, System.ICloneable, IGdtPersistance
    {
        /// <summary>
        /// GetVersion reports this value and LoadObject rejects any other, so changing it makes
        /// data saved under the old value fail to load.
        /// </summary>
        private static int m_version = 1;  // persistance version

        /// <summary>
        /// Native plane owned by this wrapper. It is null when allocation returned null or after
        /// ReleaseNative, and in those cases the accessors fall back to zero values.
        /// </summary>
        private unsafe CGDTReferencePlane* m_pCGDTReferencePlane;

        #region Wrapper Methods
        #region Constructors
        /// <summary>
        /// Allocates a 512-byte block, constructs the native plane in it and registers it with the
        /// base class through SetSimplePlane. The size must match the one ReleaseNative frees.
        /// </summary>
        public unsafe GdtReferencePlane()
        {
            try
            {
                // If allocation returns null, the construct call is skipped, pPlane stays null and
                // the wrapper is built with no native object.
                CGDTReferencePlane* pMemory = (CGDTReferencePlane*)Module1.@new(512UL);
                CGDTReferencePlane* pPlane = null;
                bool constructed = false;
                try
                {
                    if (pMemory != null)
                    {
                        pPlane = Module1.ConstructReferencePlane(pMemory);
                    }
                    constructed = true;
                }
                finally
                {
                    // constructed becomes true only after the construct call returns, so if that
                    // call throws, the raw 512-byte block is freed here before the exception moves
                    // on.
                    if (!constructed)
                    {
                        Module1.delete(pMemory, 512UL);
                    }
                }
                m_pCGDTReferencePlane = pPlane;
                // The field must be assigned before this call, because the base class is handed
                // the stored pointer, viewed as its simple-plane interface, and its members then
                // act on this native object.
                this.SetSimplePlane((IGDTSimplePlane*)this.m_pCGDTReferencePlane);
            }
            catch (Exception)
            {
                // Any failure during construction runs the base class's disposal before rethrowing
                // the original exception.
                base.Dispose(true);
                throw;
            }
        }
        #endregion

        [Description("The nominal length of the plane.")]
        public unsafe double NomLength
        {
            get
            {
                // Returns 0.0 when there is no native object, so a read never dereferences a null
                // pointer.
                return (this.m_pCGDTReferencePlane != null) ? this.m_pCGDTReferencePlane->NomLength : 0.0;
            }
            set
            {
                if (this.m_pCGDTReferencePlane != null)
                {
                    this.m_pCGDTReferencePlane->NomLength = value;
                }
                // Listeners are told the feature boundary changed, and the event fires even when
                // no native object exists and the value was not stored.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }
        }

        [Description("The nominal width of the plane.")]
        public unsafe double NomWidth
        {
            get
            {
                return (this.m_pCGDTReferencePlane != null) ? this.m_pCGDTReferencePlane->NomWidth : 0.0;
            }
            set
            {
                if (this.m_pCGDTReferencePlane != null)
                {
                    this.m_pCGDTReferencePlane->NomWidth = value;
                }
                // Also reported as a boundary change, again whether or not a native object
                // received the value.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }
        }

        [Description("Returns the nominal origin.")]
        public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
        {
            // With no native object, a zeroed three-element array is used, so the result is the
            // point (0, 0, 0). Otherwise the native field supplies x, y and z in that order.
            double[] v = this.m_pCGDTReferencePlane != null ? this.m_pCGDTReferencePlane->NomOrigin : new double[3];
            return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal origin.")]
        public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
        {
            // A null value stores three zeros and a non-null one is written as X, Y, Z. Nothing is
            // stored when the native object is missing, but the event below still fires.
            if (this.m_pCGDTReferencePlane != null)
                this.m_pCGDTReferencePlane->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
            // Origin changes are reported as geometric, unlike length and width, which are
            // reported as boundary changes.
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Returns the nominal longitude.")]
        public unsafe MidaVex.Geometry.GeoUnitVector GetNomLongitude()
        {
            // Components are read in the order I, J, K. With no native object, the vector is built
            // from three zeros.
            double[] v = this.m_pCGDTReferencePlane != null ? this.m_pCGDTReferencePlane->NomLongitude : new double[3];
            return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal longitude.")]
        public unsafe void SetNomLongitude(MidaVex.Geometry.GeoUnitVector value)
        {
            // A null vector stores three zeros. The event below fires whether or not a native
            // object exists.
            if (this.m_pCGDTReferencePlane != null)
                this.m_pCGDTReferencePlane->NomLongitude = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        #region Persistance

        [ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            // The plane adds no strings, integers, features or annotations of its own. Its values
            // go only into the doubles and related-object collections.
            GdtPersistancePairCollection pStrings = base.GetStrings();

            return pStrings;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection pInteger = base.GetIntegers();

            return pInteger;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection pDoubles = base.GetDoubles();
            // Both values are boxed and appended after the base class's entries, under the names
            // NomLength and NomWidth that LoadObject matches exactly.
            object NomLengtho = NomLength;
            pDoubles.Add(new GdtPersistancePair("NomLength", NomLengtho));
            object NomWidtho = NomWidth;
            pDoubles.Add(new GdtPersistancePair("NomWidth", NomWidtho));

            return pDoubles;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection pFeatures = base.GetFeatures();

            return pFeatures;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            GdtPersistancePairCollection pAnnotations = base.GetAnnotations();

            return pAnnotations;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection pRelatedObjects = base.GetRelatedObjects();
            // Origin and longitude are stored as geometry objects rather than raw arrays, so
            // LoadObject reads them back with as casts to GeoPoint and GeoUnitVector.
            object NomOrigino = GetNomOrigin();
            pRelatedObjects.Add(new GdtPersistancePair("NomOrigin", NomOrigino));
            object NomLongitudeo = GetNomLongitude();
            pRelatedObjects.Add(new GdtPersistancePair("NomLongitude", NomLongitudeo));

            return pRelatedObjects;
        }


        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            GdtPersistancePairCollection pReferencedFeatures = base.ReferencedFeatures(current);

            return pReferencedFeatures;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            GdtPersistancePairCollection pReferencedAnnotations = base.ReferencedAnnotations(current);

            return pReferencedAnnotations;
        }

        /// <summary>
        /// Restores the plane. It first checks the version, then lets the base class load its part,
        /// then scans doubles for length and width and related objects for origin and longitude.
        /// Each value is applied through the public setters, so a nominal-modified event fires for
        /// every value found.
        /// </summary>
        [ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            if (version != m_version)
            {

                // Nothing has been changed yet, so a version mismatch leaves the object as it was.
                return false;
            }

            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {

                // When the base class fails, none of the plane's own values are read.
                return false;
            }
            // Counts entries matched by name, and reaching two ends the scan. Every match counts,
            // so two NomLength entries also end it before a later NomWidth is read.
            int nRequiredArgs = 0;

            {
                int i = 0;
                // A null collection skips the scan. Entries with other names are passed over, and
                // a name absent from the data leaves that value unchanged.
                for(;((doubles != null) && (i < doubles.Count));)
                {
                    {
                        GdtPersistancePair pThisPair = doubles[i];
                        if (pThisPair.Name.CompareTo("NomLength") == 0)
                        {
                            nRequiredArgs = nRequiredArgs + 1;
                            {
                                // The stored object is unboxed with a direct cast, which throws
                                // InvalidCastException if it is not a boxed double.
                                NomLength = (double)pThisPair.NamedObject;
                            }
                        }
                        else
                        {
                            if (pThisPair.Name.CompareTo("NomWidth") == 0)
                            {
                                nRequiredArgs = nRequiredArgs + 1;
                                {
                                    NomWidth = (double)pThisPair.NamedObject;
                                }
                            }
                        }
                    }
                    i = i + 1;
                    // Checked after i advances, so once both names are found the rest is not
                    // examined. For example, entries [A, NomLength, NomWidth, B] stop after index
                    // 2 with a count of 2.
                    if (nRequiredArgs >= 2)
                    {
                        break;
                    }
                }
            }

            // Reset so that the related-object scan counts its own two names independently of the
            // doubles scan.
            nRequiredArgs = 0;
            {
                int i = 0;
                for(;((relatedobjects != null) && (i < relatedobjects.Count));)
                {
                    {
                        GdtPersistancePair pThisPair = relatedobjects[i];
                        if (pThisPair.Name.CompareTo("NomOrigin") == 0)
                        {
                            nRequiredArgs = nRequiredArgs + 1;
                            {
                                // as gives null for any other type, and SetNomOrigin then stores
                                // the zero point instead of failing.
                                SetNomOrigin(pThisPair.NamedObject as MidaVex.Geometry.GeoPoint);
                            }
                        }
                        else
                        {
                            if (pThisPair.Name.CompareTo("NomLongitude") == 0)
                            {
                                nRequiredArgs = nRequiredArgs + 1;
                                {
                                    // A wrong type likewise gives null, which SetNomLongitude
                                    // stores as three zeros.
                                    SetNomLongitude(pThisPair.NamedObject as MidaVex.Geometry.GeoUnitVector);
                                }
                            }
                        }
                    }
                    i = i + 1;
                    if (nRequiredArgs >= 2)
                    {
                        break;
                    }
                }
            }

            // Success is reported even when none of the plane's four names were present.
            return true;
        }

        #endregion

        [Description("A string describing the object type")]
        public override string ToString()
        {
            // Returns the resource string for the IDS_REFERENCEPLANE key, not a description of
            // this object's values.
            return Module1.ResourceString("IDS_REFERENCEPLANE");
        }

        private unsafe void Destroy()
        {
            // Disposal and finalization reach the same release. Destroy adds nothing beyond it.
            this.ReleaseNative();
        }

        /// <summary>
        /// Releases the native object with the 512 bytes it was allocated with.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            if (this.m_pCGDTReferencePlane != null)
            {
                // The size passed must match the 512 bytes allocated in the constructor.
                Module1.ReleaseObject(this.m_pCGDTReferencePlane, 512UL);
                // Clearing the field makes a second call do nothing and sends later property reads
                // to their zero fallbacks.
                this.m_pCGDTReferencePlane = null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected unsafe override void Dispose(bool disposing)
        {
            // The native release runs inside try, so the base class's disposal in finally still
            // happens if the release throws.
            try
            {
                if (disposing)
                {
                    this.Destroy();
                }
                else
                {
                    // Finalizer path (disposing false): only native memory is released.
                    this.ReleaseNative();
                }
            }
            finally
            {
                // Always runs, and passes the same disposing flag to the base class.
                base.Dispose(disposing);
            }
        }
        #endregion
    }

    [Description("A constructed midpoint feature object."), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true), Guid("2319989F-3035-4313-988E-06333317742D")]
    public partial class GdtReferencePoint : GdtSimplePoint, IConstructPoints, System.ICloneable, IGdtPersistance
    {
        /// <summary>
        /// LoadObject refuses any stored version that differs from this one.
        /// </summary>
        private static int m_version = 1;  // persistance version

        /// <summary>
        /// Native point owned by this wrapper. It is null when allocation returned null or after
        /// ReleaseNative.
        /// </summary>
        private unsafe CGDTReferencePoint* m_pCGDTReferencePoint;

        #region Wrapper Methods
        #region Constructors
        /// <summary>
        /// Follows the plane's pattern with a 352-byte block: construct in place, free the raw
        /// block if construction throws, then register the pointer with the base class through
        /// SetSimplePoint.
        /// </summary>
        public unsafe GdtReferencePoint()
        {
            try
            {
                // If allocation returns null, no construct call is made and the wrapper keeps a
                // null native pointer.
                CGDTReferencePoint* pMemory = (CGDTReferencePoint*)Module1.@new(352UL);
                CGDTReferencePoint* pPoint = null;
                bool constructed = false;
                try
                {
                    if (pMemory != null)
                    {
                        pPoint = Module1.ConstructReferencePoint(pMemory);
                    }
                    constructed = true;
                }
                finally
                {
                    // The raw block is freed only when the construct call threw. On success the
                    // block belongs to the field.
                    if (!constructed)
                    {
                        Module1.delete(pMemory, 352UL);
                    }
                }
                m_pCGDTReferencePoint = pPoint;
                // The field is assigned first because the base class receives the stored pointer
                // as its simple-point interface.
                this.SetSimplePoint((IGDTSimplePoint*)this.m_pCGDTReferencePoint);
            }
            catch (Exception)
            {
                // Runs the base class's disposal before rethrowing any construction failure.
                base.Dispose(true);
                throw;
            }
        }
        #endregion

        #region Persistance

        [ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            // The point adds no values of its own to any collection. Everything it persists comes
            // from the base class.
            GdtPersistancePairCollection pStrings = base.GetStrings();

            return pStrings;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection pInteger = base.GetIntegers();

            return pInteger;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection pDoubles = base.GetDoubles();

            return pDoubles;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection pFeatures = base.GetFeatures();

            return pFeatures;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            GdtPersistancePairCollection pAnnotations = base.GetAnnotations();

            return pAnnotations;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection pRelatedObjects = base.GetRelatedObjects();

            return pRelatedObjects;
        }


        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            GdtPersistancePairCollection pReferencedFeatures = base.ReferencedFeatures(current);

            return pReferencedFeatures;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            GdtPersistancePairCollection pReferencedAnnotations = base.ReferencedAnnotations(current);

            return pReferencedAnnotations;
        }

        /// <summary>
        /// Checks the version, then defers wholly to the base class, since the point has no values
        /// of its own to restore.
        /// </summary>
        [ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            if (version != m_version)
            {

                return false;
            }

            if (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return true;
            }
            return false;
        }

        #endregion

        [Description("A string describing the object type")]
        public override string ToString()
        {
            // Returns the resource string for the IDS_REFERENCEPOINT key.
            return Module1.ResourceString("IDS_REFERENCEPOINT");
        }

        private unsafe void Destroy()
        {
            this.ReleaseNative();
        }

        /// <summary>
        /// Releases the native object with the 352 bytes it was allocated with.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            if (this.m_pCGDTReferencePoint != null)
            {
                // The size must match the 352 bytes allocated in the constructor.
                Module1.ReleaseObject(this.m_pCGDTReferencePoint, 352UL);
                // Clearing the field makes repeated release calls do nothing.
                this.m_pCGDTReferencePoint = null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected unsafe override void Dispose(bool disposing)
        {
            // Both branches release the native point, and the base class's disposal follows in
            // finally either way.
            try
            {
                if (disposing)
                {
                    this.Destroy();
                }
                else
                {
                    this.ReleaseNative();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion
    }

    [Description("A constructed reference line feature object."), ComVisible(true), Guid("DBDFD856-1C73-4EB7-B9CF-3A11CC5D6CD2"), ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true)]
    public partial class GdtReferenceLine : GdtSimpleLine, IConstructPoints, System.ICloneable, IGdtPersistance
    {
        private static int m_version = 1;  // persistance version

        /// <summary>
        /// Native line owned by this wrapper. It is null when allocation returned null or after
        /// ReleaseNative, and then reads return zeros.
        /// </summary>
        private unsafe CGDTReferenceLine* m_pCGDTReferenceLine;

        #region Wrapper Methods
        #region Constructors
        /// <summary>
        /// Follows the same pattern with a 448-byte block, registered with the base class through
        /// SetSimpleLine.
        /// </summary>
        public unsafe GdtReferenceLine()
        {
            try
            {
                CGDTReferenceLine* pMemory = (CGDTReferenceLine*)Module1.@new(448UL);
                CGDTReferenceLine* pLine = null;
                bool constructed = false;
                try
                {
                    if (pMemory != null)
                    {
                        pLine = Module1.ConstructReferenceLine(pMemory);
                    }
                    constructed = true;
                }
                finally
                {
                    // The raw block is freed only if the construct call threw before constructed
                    // was set.
                    if (!constructed)
                    {
                        Module1.delete(pMemory, 448UL);
                    }
                }
                m_pCGDTReferenceLine = pLine;
                this.SetSimpleLine((IGDTSimpleLine*)this.m_pCGDTReferenceLine);
            }
            catch (Exception)
            {
                // Runs the base class's disposal before rethrowing any construction failure.
                base.Dispose(true);
                throw;
            }
        }
        #endregion

        [Description("The nominal length of the line.")]
        public unsafe double NomLength
        {
            get
            {
                // Returns 0.0 when there is no native object.
                return (this.m_pCGDTReferenceLine != null) ? this.m_pCGDTReferenceLine->NomLength : 0.0;
            }
            set
            {
                if (this.m_pCGDTReferenceLine != null)
                {
                    this.m_pCGDTReferenceLine->NomLength = value;
                }
                // Reported as a boundary change, and raised even when no native object took the
                // value.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }
        }

        [Description("Returns the nominal origin.")]
        public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
        {
            // With no native object, the result is the point (0, 0, 0).
            double[] v = this.m_pCGDTReferenceLine != null ? this.m_pCGDTReferenceLine->NomOrigin : new double[3];
            return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal origin.")]
        public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
        {
            // Null input stores zeros. The event fires even when nothing could be stored.
            if (this.m_pCGDTReferenceLine != null)
                this.m_pCGDTReferenceLine->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        #region Persistance

        [ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            GdtPersistancePairCollection pStrings = base.GetStrings();

            return pStrings;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection pInteger = base.GetIntegers();

            return pInteger;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection pDoubles = base.GetDoubles();
            // The line stores only a length among its doubles, and no width.
            object NomLengtho = NomLength;
            pDoubles.Add(new GdtPersistancePair("NomLength", NomLengtho));

            return pDoubles;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection pFeatures = base.GetFeatures();

            return pFeatures;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            GdtPersistancePairCollection pAnnotations = base.GetAnnotations();

            return pAnnotations;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection pRelatedObjects = base.GetRelatedObjects();
            // The line stores only an origin as a related object, and no longitude.
            object NomOrigino = GetNomOrigin();
            pRelatedObjects.Add(new GdtPersistancePair("NomOrigin", NomOrigino));

            return pRelatedObjects;
        }


        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            GdtPersistancePairCollection pReferencedFeatures = base.ReferencedFeatures(current);

            return pReferencedFeatures;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            GdtPersistancePairCollection pReferencedAnnotations = base.ReferencedAnnotations(current);

            return pReferencedAnnotations;
        }

        /// <summary>
        /// Works like the plane's LoadObject, but each scan looks for one name only: NomLength in
        /// doubles and NomOrigin in related objects.
        /// </summary>
        [ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            if (version != m_version)
            {

                return false;
            }

            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {

                return false;
            }
            int nRequiredArgs = 0;

            {
                int i = 0;
                for(;((doubles != null) && (i < doubles.Count));)
                {
                    {
                        GdtPersistancePair pThisPair = doubles[i];
                        if (pThisPair.Name.CompareTo("NomLength") == 0)
                        {
                            nRequiredArgs = nRequiredArgs + 1;
                            {
                                // A direct cast, which throws InvalidCastException unless the
                                // stored object is a boxed double.
                                NomLength = (double)pThisPair.NamedObject;
                            }
                        }
                    }
                    i = i + 1;
                    // One match is all this scan needs, so it stops right after the first
                    // NomLength entry and ignores any later one.
                    if (nRequiredArgs >= 1)
                    {
                        break;
                    }
                }
            }

            // Reset so that the related-object scan counts on its own.
            nRequiredArgs = 0;
            {
                int i = 0;
                for(;((relatedobjects != null) && (i < relatedobjects.Count));)
                {
                    {
                        GdtPersistancePair pThisPair = relatedobjects[i];
                        if (pThisPair.Name.CompareTo("NomOrigin") == 0)
                        {
                            nRequiredArgs = nRequiredArgs + 1;
                            {
                                // as gives null for any type other than GeoPoint, and SetNomOrigin
                                // then stores the zero point.
                                SetNomOrigin(pThisPair.NamedObject as MidaVex.Geometry.GeoPoint);
                            }
                        }
                    }
                    i = i + 1;
                    if (nRequiredArgs >= 1)
                    {
                        break;
                    }
                }
            }

            // Success is reported even when neither name was present.
            return true;
        }

        #endregion

        [Description("A string describing the object type")]
        public override string ToString()
        {
            // Returns the resource string for the IDS_REFERENCELINE key.
            return Module1.ResourceString("IDS_REFERENCELINE");
        }

        private unsafe void Destroy()
        {
            this.ReleaseNative();
        }

        /// <summary>
        /// Releases the native object with the 448 bytes it was allocated with.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            if (this.m_pCGDTReferenceLine != null)
            {
                // The size must match the 448 bytes allocated in the constructor.
                Module1.ReleaseObject(this.m_pCGDTReferenceLine, 448UL);
                // Clearing the field makes repeated release calls do nothing.
                this.m_pCGDTReferenceLine = null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected unsafe override void Dispose(bool disposing)
        {
            // The native release is guarded by try, so the base class's disposal in finally always
            // runs.
            try
            {
                if (disposing)
                {
                    this.Destroy();
                }
                else
                {
                    this.ReleaseNative();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion
    }
}
