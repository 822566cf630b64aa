/*
 * Wraps a native gage-distance line object behind a COM-visible managed class derived from
 * GdtSimpleLine. The constructor allocates the native object and Dispose frees it. Property
 * accessors and the nominal getters and setters forward to that object and fall back to defaults
 * when its pointer is null. The nominal setters raise OnNominalModified after writing. The two
 * applied features are kept as managed references and are also handed to the native object as a
 * pointer plus a selector. Compute passes the command configuration and an optional error queue to
 * the native routine. The Get* persistence methods and LoadObject write and read back
 * LastLocation, NomLength, the nominal origin and normal, and both features, on top of what the
 * base class stores.
 */
using System;
using System.ComponentModel;

using System.Runtime.InteropServices;
using MidaVex.GdtAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// Summary description for GdtGageDistanceLine.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [CLSCompliant(true)]
    [Guid("37B3F184-3C68-4328-A03A-DDAFDB6AA013")]
    [Description("A constructed GageDistance line feature object.")]
    public partial class GdtGageDistanceLine : GdtSimpleLine, IConstructPoints, ICloneable, IGdtPersistance
    {
        //----------------------------------------------------------------------------
        unsafe private global::GDTAnalysis.CGDTGageDistanceLine* m_pCGDTGageDistanceLine;

        /// <summary>
        /// Managed copy of the feature given to SetFeature1. GetFeature1, GetRelatedObjects and the
        /// Referenced* walks read this field, not the native object, so it must stay in step with
        /// the native link.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature1;
        /// <summary>
        /// Managed copy of the feature given to SetFeature2, read back in the same places as the
        /// first feature.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature2;
        //----------------------------------------------------------------------------
        unsafe public GdtGageDistanceLine()
        {
            // The outer try covers the whole build, including SetSimpleLine. On any failure the
            // base class is disposed before the exception reaches the caller.
            try
            {
                // Allocates 560 raw bytes for the native object. The same size is passed when
                // freeing in the catch below and in ReleaseNativeObject.
                global::GDTAnalysis.CGDTGageDistanceLine* pNew = (global::GDTAnalysis.CGDTGageDistanceLine*)Module1.@new(560ul);
                try
                {
                    // Constructs the native object in place. If the allocation returned null, the
                    // field stays null, and every member below checks for null before touching the
                    // native object.
                    m_pCGDTGageDistanceLine = (pNew != null) ? Module1.ConstructGageDistanceLine(pNew) : null;
                }
                catch
                {
                    // Frees only the raw block, and only when construction threw. The field was
                    // never assigned in that case, so ReleaseNativeObject will not free it a
                    // second time.
                    Module1.delete(pNew, 560ul);

                    throw;
                }
                // Sets the read-only simple line property.
                SetSimpleLine((global::GDTAnalysis.IGDTSimpleLine*)m_pCGDTGageDistanceLine);

            }
            catch
            {
                // Lets the base class clean up whatever it already holds, then the original
                // exception is rethrown unchanged.
                base.Dispose(true);

                throw;
            }

        }
        //----------------------------------------------------------------------------
        [Description("Resulant point should be the second intersection if it exists.")]
        unsafe public bool LastLocation
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Defaults to true, so a line with no native object reports that the second
                // intersection is wanted.
                bool bLastLocation = true;
                if (m_pCGDTGageDistanceLine != null)
                {
                    bLastLocation = Module1.GageDistanceLineLastLocation((global::GDTAnalysis.IGDTGageDistanceLine*)m_pCGDTGageDistanceLine);
                }
                return bLastLocation;
            }
            set
            {
                if (m_pCGDTGageDistanceLine != null)
                {
                    // Without a native object the value is dropped, and the getter keeps returning
                    // its default of true.
                    Module1.GageDistanceLineSetLastLocation((global::GDTAnalysis.IGDTGageDistanceLine*)m_pCGDTGageDistanceLine, value);
                }
            }

        }
        //----------------------------------------------------------------------------
        [Description("The nominal length of the line.")]
        public unsafe double NomLength
        {
            get
            {
                // Reads 0.0 when there is no native object, which is also the value GetDoubles
                // then persists.
                return (m_pCGDTGageDistanceLine != null) ? m_pCGDTGageDistanceLine->NomLength : 0.0;
            }
            set
            {
                if (m_pCGDTGageDistanceLine != null)
                    m_pCGDTGageDistanceLine->NomLength = value;
                // The event is raised even when the native pointer is null. It uses
                // FeatureBoundary, while the origin and normal setters use FeatureGeometric.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }
        }

        //----------------------------------------------------------------------------
        [Description("Returns the nominal origin.")]
        public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
        {
            // Reads the native three-element array. With no native object, a zero array yields the
            // point (0, 0, 0).
            double[] v = m_pCGDTGageDistanceLine != null ? m_pCGDTGageDistanceLine->NomOrigin : new double[3];
            return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal origin.")]
        public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
        {
            // A null point is stored as three zeros. The modified event fires whether or not a
            // native object exists.
            if (m_pCGDTGageDistanceLine != null)
                m_pCGDTGageDistanceLine->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Returns the nominal direction.")]
        public unsafe MidaVex.Geometry.GeoUnitVector GetNomNormal()
        {
            // With no native object, the three components passed to GeoUnitVector are all zero.
            double[] v = m_pCGDTGageDistanceLine != null ? m_pCGDTGageDistanceLine->NomNormal : new double[3];
            return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal direction.")]
        public unsafe void SetNomNormal(MidaVex.Geometry.GeoUnitVector value)
        {
            // A null vector is stored as three zero components, the same rule SetNomOrigin uses
            // for points.
            if (m_pCGDTGageDistanceLine != null)
                m_pCGDTGageDistanceLine->NomNormal = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        //----------------------------------------------------------------------------
        [Description("Method to set the first feature.")]
        unsafe public void SetFeature1(GdtAppliedFeature feature)
        {
            // The field is set first, so GetFeature1 returns the feature even when there is no
            // native object to link it to.
            m_pGdtAppliedFeature1 = feature;
            if (m_pCGDTGageDistanceLine != null)
            {
                // The native side gets the pointer and the selector that Module1 derives from the
                // same feature. ReleaseFeatureReferences calls this with null to clear both the
                // field and the native link.
                m_pCGDTGageDistanceLine->SetFeature1(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
            }
        }
        //----------------------------------------------------------------------------
        [Description("Method to get the first feature.")]
        public GdtAppliedFeature GetFeature1()
        {
            return m_pGdtAppliedFeature1;
        }
        //----------------------------------------------------------------------------
        [Description("Method to set the second feature.")]
        unsafe public void SetFeature2(GdtAppliedFeature feature)
        {
            // Same pattern as SetFeature1: the managed field is updated before and independently
            // of the native link.
            m_pGdtAppliedFeature2 = feature;
            if (m_pCGDTGageDistanceLine != null)
            {
                // The pointer and selector come from Module1 for this feature, as for the first
                // feature.
                m_pCGDTGageDistanceLine->SetFeature2(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
            }
        }
        //----------------------------------------------------------------------------
        [Description("Method to get the second feature.")]
        public GdtAppliedFeature GetFeature2()
        {
            return m_pGdtAppliedFeature2;
        }
        //----------------------------------------------------------------------------
        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        unsafe public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
        {
            // Both native pointers start null and are filled only from the managed wrappers that
            // are present.
            global::GDTAnalysis.CCommandErrorQueue* pCCommandErrorQueue;
            global::GDTAnalysis.CCommandConfiguration* pCCommandConfiguration;

            // With no command configuration attached, the native compute receives a null
            // configuration pointer.
            if (m_commandConfiguration != null)
            {
                pCCommandConfiguration = m_commandConfiguration.m_pCCommandConfiguration;
            }
            else
            {
                pCCommandConfiguration = null;
            }

            // A null message collection becomes a null error queue, so errors are not collected.
            if (msgs != null)
            {
                pCCommandErrorQueue = msgs.m_pCCommandErrorQueue;
            }
            else
            {
                pCCommandErrorQueue = null;
            }

            // The line is passed through its IGDTGageDistanceLine interface, and the managed
            // actual/nominal value is cast straight to the native enumeration.
            bool retval = Module1.ComputeGageDistanceLine((global::GDTAnalysis.IGDTGageDistanceLine*)m_pCGDTGageDistanceLine, (global::GDTAnalysis.GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);

            if (msgs != null)
            {
                // Update runs only after the native call, once the queue it wraps has received
                // this computation's messages.
                msgs.Update();
            }

            return retval;
        }
        //----------------------------------------------------------------------------
        [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        unsafe public bool Compute(GdtActualNominal which)
        {
            // Overload with no message collection: it passes a null error queue and has no Update
            // step.
            global::GDTAnalysis.CCommandConfiguration* pCCommandConfiguration;

            if (m_commandConfiguration != null)
            {
                pCCommandConfiguration = m_commandConfiguration.m_pCCommandConfiguration;
            }
            else
            {
                pCCommandConfiguration = null;
            }

            // Apart from the null queue, this forwards the same arguments as the other overload.
            return Module1.ComputeGageDistanceLine((global::GDTAnalysis.IGDTGageDistanceLine*)m_pCGDTGageDistanceLine, (global::GDTAnalysis.GDTActualNominal)which, null, pCCommandConfiguration);
        }
        //----------------------------------------------------------------------------
        [ComVisible(false)]
        [Description("Method to release features referenced by this object.")]
        override public void ReleaseFeatureReferences()
        {
            // Clears both features through the setters, so the managed fields and the native links
            // are reset together before the base class releases its own references.
            SetFeature1(null);
            SetFeature2(null);

            base.ReleaseFeatureReferences();
        }
        //----------------------------------------------------------------------------
        [ComVisible(false)]
        //----------------------------------------------------------------------------
        override public int GetVersion()
        {
            // Version 1 is what gets written, and LoadObject rejects any other version.
            return m_version;
        }
        private static Int32 m_version = 1;
        //----------------------------------------------------------------------------
        [ComVisible(false)]
        //----------------------------------------------------------------------------
        override public GdtPersistancePairCollection GetStrings()
        {
            return base.GetStrings();
        }
        //----------------------------------------------------------------------------
        [ComVisible(false)]
        //----------------------------------------------------------------------------
        override public GdtPersistancePairCollection GetIntegers()
        {
            // Base pairs come first, then this class appends its own pair.
            GdtPersistancePairCollection colPairs = base.GetIntegers();

            // Encodes the flag as 1 or 0. LoadObject maps any nonzero value back to true.
            Int32 i = LastLocation ? 1 : 0;
            colPairs.Add(new GdtPersistancePair("LastLocation", i));

            return colPairs;
        }
        //----------------------------------------------------------------------------
        [ComVisible(false)]
        //----------------------------------------------------------------------------
        override public GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection colPairs = base.GetDoubles();

            // Read through the property, so a line without a native object persists 0.0.
            double d = NomLength;
            colPairs.Add(new GdtPersistancePair("NomLength", d));

            return colPairs;
        }
        //----------------------------------------------------------------------------
        [ComVisible(false)]
        //----------------------------------------------------------------------------
        override public GdtPersistancePairCollection GetFeatures()
        {
            return base.GetFeatures();
        }
        //----------------------------------------------------------------------------
        [ComVisible(false)]
        //----------------------------------------------------------------------------
        override public GdtPersistancePairCollection GetAnnotations()
        {
            return base.GetAnnotations();
        }
        //----------------------------------------------------------------------------
        [ComVisible(false)]
        //----------------------------------------------------------------------------
        override public GdtPersistancePairCollection GetRelatedObjects()
        {
            // Appends four pairs after the base pairs: the origin and normal as geometry objects,
            // then the two features. These names are the keys LoadObject searches for.
            GdtPersistancePairCollection colPairs = base.GetRelatedObjects();

            // Add geometry
            colPairs.Add(new GdtPersistancePair("NomOrigin", GetNomOrigin()));
            colPairs.Add(new GdtPersistancePair("NomNormal", GetNomNormal()));

            colPairs.Add(new GdtPersistancePair("Feature1", GetFeature1()));
            colPairs.Add(new GdtPersistancePair("Feature2", GetFeature2()));

            return colPairs;
        }
        //----------------------------------------------------------------------------
        [ComVisible(false)]
        //----------------------------------------------------------------------------
        override public GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // The base class contributes first. Each non-null feature then appends its own
            // references to the same collection, which is threaded through every call.
            current = base.ReferencedFeatures(current);

            if (m_pGdtAppliedFeature1 != null)
            {
                current = m_pGdtAppliedFeature1.ReferencedFeatures(current);
            }

            if (m_pGdtAppliedFeature2 != null)
            {
                current = m_pGdtAppliedFeature2.ReferencedFeatures(current);
            }

            return current;
        }
        //----------------------------------------------------------------------------
        [ComVisible(false)]
        //----------------------------------------------------------------------------
        override public GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            // Same accumulation as ReferencedFeatures, applied to annotations.
            current = base.ReferencedAnnotations(current);

            if (m_pGdtAppliedFeature1 != null)
            {
                current = m_pGdtAppliedFeature1.ReferencedAnnotations(current);
            }

            if (m_pGdtAppliedFeature2 != null)
            {
                current = m_pGdtAppliedFeature2.ReferencedAnnotations(current);
            }

            return current;
        }
        //----------------------------------------------------------------------------
        [ComVisible(false)]
        //----------------------------------------------------------------------------
        [return: MarshalAs(UnmanagedType.U1)]
        override public bool LoadObject(Int32 version, GdtPersistancePairCollection integers,
            GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings,
            GdtPersistancePairCollection features, GdtPersistancePairCollection annotations,
            GdtPersistancePairCollection relatedobjects)
        {
            // Check version number
            if (version != m_version)
            {
                // A mismatched version is rejected before the base loads anything, so the object
                // is left unchanged.
                return false;
            }

            // The base state is restored first; if the base refuses, this class loads nothing.
            if (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)
            {
                return false;
            }

            Int32 iCount = 0;

            // A null collection skips the loop. The loop stops at the first LastLocation pair, so
            // any later duplicate is ignored.
            for (Int32 i = 0; integers != null && i < integers.Count; ++i)
            {
                GdtPersistancePair pair = integers[i];

                if (pair.Name.CompareTo("LastLocation") == 0)
                {
                    ++iCount;

                    // The pair must hold a boxed Int32, as GetIntegers writes it; otherwise the
                    // unboxing cast throws. For example, a stored 1 gives true and a stored 0
                    // gives false.
                    Int32 a = ((Int32)pair.NamedObject != 0) ? 1 : 0;
                    bool b = (a != 0) ? true : false;

                    LastLocation = b;
                }

                if (iCount >= 1)
                {
                    break;
                }
            }

            iCount = 0;

            // Only the first NomLength pair is used, and the loop ends once it is found.
            for (Int32 i = 0; doubles != null && i < doubles.Count; ++i)
            {
                GdtPersistancePair pair = doubles[i];

                if (pair.Name.CompareTo("NomLength") == 0)
                {
                    ++iCount;

                    // Assigning through the property also raises the nominal-modified event during
                    // load.
                    NomLength = (Double)pair.NamedObject;
                }

                if (iCount >= 1)
                {
                    break;
                }
            }

            iCount = 0;

            // Each matched name adds to the count, and the loop ends after four matches. A name
            // that is absent leaves the current value in place.
            for (Int32 i = 0; relatedobjects != null && i < relatedobjects.Count; ++i)
            {
                GdtPersistancePair pair = relatedobjects[i];

                if (pair.Name.CompareTo("NomOrigin") == 0)
                {
                    ++iCount;

                    // The as-cast yields null for a pair of the wrong type, and SetNomOrigin then
                    // stores zeros.
                    SetNomOrigin(pair.NamedObject as GeoPoint);
                }
                else if (pair.Name.CompareTo("NomNormal") == 0)
                {
                    ++iCount;

                    // A wrong type likewise becomes null here and is stored as a zero vector.
                    SetNomNormal(pair.NamedObject as GeoUnitVector);
                }
                else if (pair.Name.CompareTo("Feature1") == 0)
                {
                    ++iCount;
                    // A null result from the as-cast clears both the field and the native link for
                    // this feature.
                    SetFeature1(pair.NamedObject as GdtAppliedFeature);
                }
                else if (pair.Name.CompareTo("Feature2") == 0)
                {
                    ++iCount;
                    SetFeature2(pair.NamedObject as GdtAppliedFeature);
                }

                if (iCount >= 4)
                {
                    break;
                }
            }

            // Returns true even when none of the named pairs was present.
            return true;
        }
        //----------------------------------------------------------------------------
        [Description("A string describing the object type")]
        override public String ToString()
        {
            // The text comes from the resource table, not from any state of this object.
            return Module1.ResourceString("IDS_GAGEDISTANCELINE");
        }
        //----------------------------------------------------------------------------
        unsafe private void ReleaseNativeObject()
        {
            // The size must match the 560 bytes allocated in the constructor.
            if (m_pCGDTGageDistanceLine != null)
            {
                // Setting the field back to null makes a second call do nothing, and makes the
                // other members fall back to their defaults.
                Module1.ReleaseObject(m_pCGDTGageDistanceLine, 560ul);
                m_pCGDTGageDistanceLine = null;
            }
        }
        //----------------------------------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            try
            {
                // The base Dispose sits in a finally block, so it runs even if releasing the
                // native object throws.
                ReleaseNativeObject();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
