/*
 * Wraps a native CGDTMidPlane object that the constructor allocates in place, hands to the
 * GdtSimplePlane base and releases on dispose. Properties and getters read through the native
 * pointer and fall back to defaults when it is null: true for MaximumAngle, 0.0 for length and
 * width, and a zero vector for origin and longitude. Nominal setters write through when they can
 * and then raise OnNominalModified. Two applied features are kept in managed fields and forwarded
 * to the native object through Module1. For persistence, MaximumAngle is written as an integer,
 * NomLength and NomWidth as doubles, and origin, longitude and features as related objects;
 * LoadObject reads them back by the same names after the base class has loaded.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;
using MidaVex.Geometry;
using MidaVex;
using MidaVex.GdtAnalysis;

namespace MidaVex.GdtAnalysis
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("FB7E996B-D1B9-4099-B844-751F1AE386A5")]
    [CLSCompliant(true)]
    [Description("A constructed midplane feature object.")]
    public partial class GdtMidPlane : GdtSimplePlane , IConstructPoints, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Persistence version returned by GetVersion; LoadObject rejects data carrying any other
        /// version.
        /// </summary>
        private static int m_version = 1; /* static version */

        /// <summary>
        /// Owned native object; null when allocation returned null and after
        /// DestructMarshaledObject has released it.
        /// </summary>
        unsafe private CGDTMidPlane* m_pCGDTMidPlane; /* a pointer to the native class CGDTMidPlane */
        
        /// <summary>
        /// Managed copies of the features last passed to the setters; getters, persistence and
        /// reference walks read these, and holding them keeps the features reachable while set.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature1;
        private GdtAppliedFeature m_pGdtAppliedFeature2;

        /// <summary>
        /// Allocates and constructs the native plane, then registers it with the base class; a null
        /// allocation leaves the pointer null and construction still completes.
        /// </summary>
        unsafe public GdtMidPlane()
            : base()
        {
            // Any exception from allocation, construction or SetSimplePlane reaches the catch
            // below, which disposes the base class before rethrowing.
            try
            {
                // The byte count passed here must match the one passed to Module1.delete below
                // and must be large enough for the native CGDTMidPlane.
                CGDTMidPlane* pMemory = (CGDTMidPlane*)Module1.@new(544);
                // Stays false only if Construct throws, in which case the finally frees the raw
                // block; otherwise the block is owned through m_pCGDTMidPlane.
                bool constructed = false;
                try
                {
                    // Construct runs in place on the block from Module1.@new; a null block
                    // leaves the pointer null instead of throwing here.
                    m_pCGDTMidPlane = (pMemory != null) ? CGDTMidPlane.Construct(pMemory) : null;
                    constructed = true;
                }
                finally
                {
                    if (!constructed)
                        Module1.delete(pMemory, 544);
                }

                /* set the base class pointer */
                SetSimplePlane((IGDTSimplePlane*)m_pCGDTMidPlane);
            }
            catch
            {
                base.Dispose(true); /* call finalize on the true or "managed" side ONLY (subclass dispose should call its parent) */
                throw;
            }
        }

        /* properties */
        [Description("True if the resultant plane bisects the maximum angle.")]
        unsafe public bool MaximumAngle
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                CGDTMidPlane* pCGDTMidPlane = null;

                // Defaults to true when there is no native object, so such a plane reports
                // MaximumAngle as true and persists it as 1.
                bool maximum_angle = true;
                pCGDTMidPlane = m_pCGDTMidPlane;
                if (pCGDTMidPlane != null)
                    maximum_angle = pCGDTMidPlane->MaximumAngle();

                return maximum_angle;
            }
            set
            {
                // With no native object the value is discarded, so a following get still returns
                // true.
                CGDTMidPlane* pCGDTMidPlane = m_pCGDTMidPlane;
                if (pCGDTMidPlane != null)
                    pCGDTMidPlane->SetMaximumAngle(value);
            }
        }

        /* functions */
        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        unsafe public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
        {
            // Unwraps the optional managed wrappers to native pointers; a null msgs or
            // configuration becomes a null native argument.
            CGDTMidPlane* pCGDTMidPlane = m_pCGDTMidPlane;

            CCommandErrorQueue* pCCommandErrorQueue = null;
            if (msgs != null)
                pCCommandErrorQueue = msgs.m_pCCommandErrorQueue;

            CCommandConfiguration* pCCommandConfiguration = null;
            CommandConfiguration commandConfiguration = m_commandConfiguration;
            if (commandConfiguration != null)
                pCCommandConfiguration = commandConfiguration.m_pCCommandConfiguration;

            // The managed enum is cast by value to the native GDTActualNominal, so both enums must
            // keep matching underlying values.
            bool feature_result = pCGDTMidPlane->Compute((global::GDTAnalysis.GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);

            // Update is called only after the native call has finished with the queue.
            if (msgs != null)
                msgs.Update();

            return feature_result;
        }

        [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        unsafe public bool Compute(GdtActualNominal which)
        {
            // Same as the two-argument overload but always passes a null error queue, so no
            // messages are collected.
            CGDTMidPlane* pCGDTMidPlane = m_pCGDTMidPlane;

            CCommandErrorQueue* pCCommandErrorQueue = null;

            CCommandConfiguration* pCCommandConfiguration = null;
            CommandConfiguration commandConfiguration = m_commandConfiguration;
            if (commandConfiguration != null)
                pCCommandConfiguration = commandConfiguration.m_pCCommandConfiguration;

            bool feature_result = pCGDTMidPlane->Compute((global::GDTAnalysis.GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);

            return feature_result;
        }

        [Description("The nominal length of the plane.")]
        public unsafe double NomLength
        {
            get
            {
                // Reads 0.0 when there is no native object.
                return (m_pCGDTMidPlane != null) ? m_pCGDTMidPlane->NomLength : 0.0;
            }
            set
            {
                // The event is raised even when there is no native object and nothing was stored;
                // size changes report FeatureBoundary, while origin and longitude report
                // FeatureGeometric.
                if (m_pCGDTMidPlane != null)
                    m_pCGDTMidPlane->NomLength = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }
        }

        [Description("The nominal width of the plane.")]
        public unsafe double NomWidth
        {
            get
            {
                // Reads 0.0 when there is no native object.
                return (m_pCGDTMidPlane != null) ? m_pCGDTMidPlane->NomWidth : 0.0;
            }
            set
            {
                // As with NomLength, the event fires whether or not a value was stored.
                if (m_pCGDTMidPlane != null)
                    m_pCGDTMidPlane->NomWidth = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }
        }

        [Description("Returns the nominal origin.")]
        public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
        {
            // The native array is read at indices 0 to 2; without a native object the point is (0,
            // 0, 0).
            double[] v = m_pCGDTMidPlane != null ? m_pCGDTMidPlane->NomOrigin : new double[3];
            return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal origin.")]
        public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
        {
            // A null point is written as (0, 0, 0); otherwise X, Y and Z are copied into a new
            // three-element array.
            if (m_pCGDTMidPlane != null)
                m_pCGDTMidPlane->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Returns the nominal longitude.")]
        public unsafe MidaVex.Geometry.GeoUnitVector GetNomLongitude()
        {
            // Components I, J and K come from indices 0 to 2; without a native object all three
            // are zero.
            double[] v = m_pCGDTMidPlane != null ? m_pCGDTMidPlane->NomLongitude : new double[3];
            return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal longitude.")]
        public unsafe void SetNomLongitude(MidaVex.Geometry.GeoUnitVector value)
        {
            // A null vector is written as all zeros, and the event fires whether or not anything
            // was written.
            if (m_pCGDTMidPlane != null)
                m_pCGDTMidPlane->NomLongitude = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Method to set the first feature.")]
        unsafe public void SetFeature1(GdtAppliedFeature feature)
        {
            // The managed field is set first and regardless of the native pointer, so GetFeature1
            // returns this feature even without a native object; null is handed to Module1 like
            // any other value.
            m_pGdtAppliedFeature1 = feature;
            CGDTMidPlane* pCGDTMidPlane = m_pCGDTMidPlane;
            if (pCGDTMidPlane != null)
                pCGDTMidPlane->SetFeature1(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        [Description("Method to get the first feature.")]
        public GdtAppliedFeature GetFeature1()
        {
            return m_pGdtAppliedFeature1;
        }

        [Description("Method to set the second feature.")]
        unsafe public void SetFeature2(GdtAppliedFeature feature)
        {
            // Same as SetFeature1, for the second feature slot.
            m_pGdtAppliedFeature2 = feature;
            CGDTMidPlane* pCGDTMidPlane = m_pCGDTMidPlane;
            if (pCGDTMidPlane != null)
                pCGDTMidPlane->SetFeature2(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        [Description("Method to get the second feature.")]
        public GdtAppliedFeature GetFeature2()
        {
            return m_pGdtAppliedFeature2;
        }

        [ComVisible(false)]
        [Description("Method to release features referenced by this object.")]
        public override void ReleaseFeatureReferences()
        {
            // Going through the setters clears both the managed fields and the native links before
            // the base releases its own references.
            SetFeature1(null);
            SetFeature2(null);

            base.ReleaseFeatureReferences();
        }

        /* IGdtPersistance */
        [ComVisible(false)]
        public override int GetVersion()
        {
 	        return m_version;
        }

        /// <summary>
        /// Strings, features and annotations add nothing beyond the base.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            return base.GetStrings();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection integers = base.GetIntegers();

            // MaximumAngle is stored as int 1 or 0; LoadObject unboxes it with an int cast, so the
            // pair value must stay a boxed int.
            object mvalue = (MaximumAngle == true ? 1 : 0);
            GdtPersistancePair pair = new GdtPersistancePair("MaximumAngle",mvalue);
            integers.Add(pair);

            return integers;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection doubles = base.GetDoubles();

            object mvalue;
            GdtPersistancePair pair;

            // Values are boxed doubles; LoadObject unboxes them with a double cast, so a pair
            // holding another numeric type would throw InvalidCastException there.
            mvalue = NomLength;
            pair = new GdtPersistancePair("NomLength",mvalue);
            doubles.Add(pair);

            mvalue = NomWidth;
            pair = new GdtPersistancePair("NomWidth",mvalue);
            doubles.Add(pair);

            return doubles;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            return base.GetFeatures();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            return base.GetAnnotations();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection related_objects = base.GetRelatedObjects();
            
            GdtPersistancePair pair;

            // Origin and longitude travel as geometry objects among the related objects, next to
            // the features; pairs are added even when a feature is null.
            pair = new GdtPersistancePair("NomOrigin",GetNomOrigin());
            related_objects.Add(pair);
            pair = new GdtPersistancePair("NomLongitude",GetNomLongitude());
            related_objects.Add(pair);
            pair = new GdtPersistancePair("Feature1",GetFeature1());
            related_objects.Add(pair);
            pair = new GdtPersistancePair("Feature2",GetFeature2());
            related_objects.Add(pair);

            return related_objects;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // Threads the collection through the base and then each non-null feature in order,
            // keeping every returned collection.
            current = base.ReferencedFeatures(current);

            GdtAppliedFeature gdtAppliedFeature;

            gdtAppliedFeature = m_pGdtAppliedFeature1;
            if (gdtAppliedFeature != null)
                current = gdtAppliedFeature.ReferencedFeatures(current);

            gdtAppliedFeature = m_pGdtAppliedFeature2;
            if (gdtAppliedFeature != null)
                current = gdtAppliedFeature.ReferencedFeatures(current);

            return current;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            // Same chaining as ReferencedFeatures, applied to annotations.
            current = base.ReferencedAnnotations(current);

            GdtAppliedFeature gdtAppliedFeature;

            gdtAppliedFeature = m_pGdtAppliedFeature1;
            if (gdtAppliedFeature != null)
                current = gdtAppliedFeature.ReferencedAnnotations(current);

            gdtAppliedFeature = m_pGdtAppliedFeature2;
            if (gdtAppliedFeature != null)
                current = gdtAppliedFeature.ReferencedAnnotations(current);

            return current;
        }

        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version,
                                          GdtPersistancePairCollection integers,
                                          GdtPersistancePairCollection doubles,
                                          GdtPersistancePairCollection strings,
                                          GdtPersistancePairCollection features,
                                          GdtPersistancePairCollection annotations,
                                          GdtPersistancePairCollection relatedobjects)
        {
            // A version mismatch returns false before anything is loaded, base data included.
            if (version != m_version)
                return false;

            if (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)
                return false;

            // Each section has its own counter and limit (1, then 2, then 4), so each scan stops
            // once every expected name has been seen.
            int nNumbersMatched = 0;
            int nNumbersMax = 1;

            /* get integers */
            for (int i = 0; ((integers != null) && (i < integers.Count)); i++)
            {
                GdtPersistancePair pair = integers[i];
                if (pair.Name.CompareTo("MaximumAngle") == 0)
                {
                    nNumbersMatched++;
                    // Any nonzero value loads as true: 1 or 5 give true, 0 gives false; the setter
                    // stores it only when the native object exists.
                    bool maximum_angle = ((int)pair.NamedObject == 0 ? false : true);
                    MaximumAngle = maximum_angle;
                }

                if (nNumbersMatched >= nNumbersMax)
                    break;
            }

            nNumbersMatched = 0;
            nNumbersMax = 2;

            /* get doubles */
            for (int i = 0; ((doubles != null) && (i < doubles.Count)); i++)
            {
                GdtPersistancePair pair = doubles[i];
                if (pair.Name.CompareTo("NomLength") == 0)
                {
                    nNumbersMatched++;
                    // Setting through the properties raises OnNominalModified once for each loaded
                    // value.
                    NomLength = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("NomWidth") == 0)
                {
                    nNumbersMatched++;
                    NomWidth = (double)pair.NamedObject;
                }

                if (nNumbersMatched >= nNumbersMax)
                    break;
            }

            nNumbersMatched = 0; 
            // With pairs [NomOrigin, Feature1, NomLongitude, Feature2] the count reaches 4 at
            // index 3 and the loop ends; a duplicate name also counts and can end the scan before
            // a later name is read.
            nNumbersMax = 4;

            /* Next we do our own relationships on this object */
            for (int i = 0; ((relatedobjects != null) && (i < relatedobjects.Count)); i++)
            {
                GdtPersistancePair pair = relatedobjects[i];
                if (pair.Name.CompareTo("NomOrigin") == 0)
                {
                    nNumbersMatched++;
                    // A missing or mistyped object becomes null through as, which SetNomOrigin
                    // writes as a zero point; SetNomLongitude below treats null the same way.
                    SetNomOrigin(pair.NamedObject as GeoPoint);
                }
                else if (pair.Name.CompareTo("NomLongitude") == 0)
                {
                    nNumbersMatched++;
                    SetNomLongitude(pair.NamedObject as GeoUnitVector);
                }
                else if (pair.Name.CompareTo("Feature1") == 0)
                {
                    nNumbersMatched++;
                    // A null or non-feature object clears the feature; a name absent from the list
                    // leaves the earlier value in place.
                    SetFeature1(pair.NamedObject as GdtAppliedFeature);
                }
                else if (pair.Name.CompareTo("Feature2") == 0)
                {
                    nNumbersMatched++;
                    SetFeature2(pair.NamedObject as GdtAppliedFeature);

                }

                if (nNumbersMatched >= nNumbersMax)
                    break;
            }
            // Returns true once the version check and base load succeed, however many pairs
            // matched.
            return true;
        }

        [Description("A string describing the object type")]
        public override String ToString()
        {
            // The text comes from a resource lookup rather than a literal.
            return Module1.ResourceString("IDS_MIDPLANE");
        }

        private void Destruct()
        {
            // Only the native object is released here; the managed feature fields are left as they
            // are.
            DestructMarshaledObject();
        }

        unsafe private void DestructMarshaledObject()
        {
            /* release the native object with the 544 bytes it was allocated with */
            if (m_pCGDTMidPlane != null)
            {
                // The pointer is nulled after release so a second call does nothing.
                Module1.ReleaseObject(m_pCGDTMidPlane, 544);
                m_pCGDTMidPlane = null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        override protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            // Both branches release the native object and then call the base Dispose with the same
            // flag in a finally, so the base is disposed even if the release throws.
            if (disposing)
            {
                try
                {
                    /* dispose called by the user so pass true... */
                    /* so we need to dispose all managed and unmanaged resources this object owns... in other words invoke the true or "managed" side dispose... */
                    Destruct();
                }
                finally
                {
                    base.Dispose(true); //dispose should call its parent...
                }
            }
            else
            {
                try
                {
                    /* dispose called by the GC so pass false... */
                    /* we need to dispose all unmanaged resources this object owns... */
                    DestructMarshaledObject();
                }
                finally
                {
                    base.Dispose(false); //dispose should call its parent...
                }
            }
        }
    }
}
