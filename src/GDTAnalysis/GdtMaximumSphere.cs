/*
 * Wraps a native CGDTMaximumSphere object that the constructor allocates in place, hands to the
 * GdtSimpleSphere base as its sphere interface, and releases on dispose. Two applied features are
 * kept both in managed fields and in the native object: each setter stores the managed reference
 * and forwards the feature's native pointer and selector through Module1. Compute passes the
 * chosen actual-or-nominal mode, an optional error queue and the inherited command configuration
 * to the native Compute. For persistence, the features are written as related objects named
 * Feature1 and Feature2, and LoadObject reads them back under the same names after the base class
 * has loaded its own data.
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
    [Guid("D2FEB2B0-7862-4dc6-AEAC-6A45B99FC226")]
    [CLSCompliant(true)]
    [Description("A constructed cone sphere feature object.")]
    public partial class GdtMaximumSphere : GdtSimpleSphere , IConstructPoints, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Persistence version returned by GetVersion; LoadObject rejects data carrying any other
        /// version, so changing this value stops older saved data from loading.
        /// </summary>
        private static int m_version = 1; /* static version */

        /// <summary>
        /// Owned native object; null when allocation returned null and after
        /// DestructMarshaledObject has released it.
        /// </summary>
        unsafe private CGDTMaximumSphere* m_pCGDTMaximumSphere; /* a pointer to the native class CGDTMaximumSphere */

        /// <summary>
        /// Managed copies of the features last passed to SetFeature1 and SetFeature2; the getters,
        /// persistence and reference walks read these instead of the native object, and holding
        /// them keeps the features reachable while set.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature1;
        private GdtAppliedFeature m_pGdtAppliedFeature2;

        /// <summary>
        /// Allocates and constructs the native sphere, then registers it with the base class; if
        /// allocation yields null, the base receives a null pointer and construction still
        /// completes.
        /// </summary>
        unsafe public GdtMaximumSphere()
            : base()
        {
            // Any exception from allocation, construction or SetSimpleSphere reaches the catch
            // below, which disposes the base class before rethrowing so a half-built object does
            // not keep base resources.
            try
            {
                // The byte count passed here must match the one passed to Module1.delete below
                // and must be large enough for the native CGDTMaximumSphere.
                CGDTMaximumSphere* pMemory = (CGDTMaximumSphere*)Module1.@new(464);
                // Stays false only if Construct throws, in which case the finally frees the raw
                // block; on success the block is owned through m_pCGDTMaximumSphere and freed
                // later by DestructMarshaledObject.
                bool constructed = false;
                try
                {
                    // Construct runs in place on the block from Module1.@new; a null block
                    // leaves the pointer null instead of throwing here.
                    m_pCGDTMaximumSphere = (pMemory != null) ? CGDTMaximumSphere.Construct(pMemory) : null;
                    constructed = true;
                }
                finally
                {
                    if (!constructed)
                        Module1.delete(pMemory, 464);
                }

                /* set the base class pointer */
                SetSimpleSphere((IGDTSimpleSphere*)m_pCGDTMaximumSphere);
            }
            catch
            {
                base.Dispose(true); /* call finalize on the true or "managed" side ONLY (subclass dispose should call its parent) */
                throw;
            }
        }

        /* functions */
        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        unsafe public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
        {
            // Unwraps the optional managed wrappers to native pointers; a null msgs or a null
            // configuration becomes a null native argument.
            CGDTMaximumSphere* pCGDTMaximumSphere = m_pCGDTMaximumSphere;

            CCommandErrorQueue* pCCommandErrorQueue = null;
            if (msgs != null)
                pCCommandErrorQueue = msgs.m_pCCommandErrorQueue;

            CCommandConfiguration* pCCommandConfiguration = null;
            CommandConfiguration commandConfiguration = m_commandConfiguration;
            if (commandConfiguration != null)
                pCCommandConfiguration = commandConfiguration.m_pCCommandConfiguration;

            // The managed enum is cast by value to the native GDTActualNominal, so the two enums
            // must keep matching underlying values.
            bool feature_result = pCGDTMaximumSphere->Compute((global::GDTAnalysis.GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);

            // Update is called only after the native call has finished with the queue, so the
            // managed collection is refreshed from everything Compute added.
            if (msgs != null)
                msgs.Update();

            return feature_result;
        }

        [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        unsafe public bool Compute(GdtActualNominal which)
        {
            // Same as the two-argument overload but always passes a null error queue, so no
            // messages are collected and nothing is updated.
            CGDTMaximumSphere* pCGDTMaximumSphere = m_pCGDTMaximumSphere;

            CCommandErrorQueue* pCCommandErrorQueue = null;

            CCommandConfiguration* pCCommandConfiguration = null;
            CommandConfiguration commandConfiguration = m_commandConfiguration;
            if (commandConfiguration != null)
                pCCommandConfiguration = commandConfiguration.m_pCCommandConfiguration;

            bool feature_result = pCGDTMaximumSphere->Compute((global::GDTAnalysis.GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);

            return feature_result;
        }

        [Description("Method to set the first feature.")]
        unsafe public void SetFeature1(GdtAppliedFeature feature)
        {
            // The managed field is set first and regardless of the native pointer, so GetFeature1
            // returns this feature even when there is no native object; null is stored as is and
            // handed to Module1 like any other value.
            m_pGdtAppliedFeature1 = feature;
            CGDTMaximumSphere* pCGDTMaximumSphere = m_pCGDTMaximumSphere;
            if (pCGDTMaximumSphere != null)
                pCGDTMaximumSphere->SetFeature1(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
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
            CGDTMaximumSphere* pCGDTMaximumSphere = m_pCGDTMaximumSphere;
            if (pCGDTMaximumSphere != null)
                pCGDTMaximumSphere->SetFeature2(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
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
            // the base class releases its own references.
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
        /// Strings, integers, doubles, features and annotations add nothing beyond the base; only
        /// related objects carry this class's own data.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            return base.GetStrings();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            return base.GetIntegers();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            return base.GetDoubles();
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

            // Pairs are added even when a feature is null; these names must match the ones
            // LoadObject looks for.
            pair = new GdtPersistancePair("Feature1",GetFeature1());
            related_objects.Add(pair);
            pair = new GdtPersistancePair("Feature2",GetFeature2());
            related_objects.Add(pair);

            return related_objects;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // Threads the collection through the base and then each non-null feature in order;
            // each call may return a new collection, so every result is kept.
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

            // Counts recognised pairs so the scan stops once both are seen: for [Feature1, Other,
            // Feature2] the count is 1 at index 0 and 2 at index 2, then the loop breaks. A
            // duplicate also counts, so [Feature1, Feature1, Feature2] stops at index 1 without
            // reading Feature2.
            int nRelatedObjectsMatched = 0; 
            int nRelatedObjectsMax = 2;

            /* Next we do our own relationships on this object */
            for (int i = 0; ((relatedobjects != null) && (i < relatedobjects.Count)); i++)
            {
                GdtPersistancePair pair = relatedobjects[i];
                if (pair.Name.CompareTo("Feature1") == 0)
                {
                    nRelatedObjectsMatched++;
                    // A missing or non-feature object becomes null through as, which clears the
                    // feature; a name absent from the list leaves the current feature unchanged.
                    SetFeature1(pair.NamedObject as GdtAppliedFeature);

                }
                else if (pair.Name.CompareTo("Feature2") == 0)
                {
                    nRelatedObjectsMatched++;
                    SetFeature2(pair.NamedObject as GdtAppliedFeature);
                }

                if (nRelatedObjectsMatched >= nRelatedObjectsMax)
                    break;
            }
            // Returns true even when neither feature pair was found.
            return true;
        }

        [Description("A string describing the object type")]
        public override String ToString()
        {
            // The text comes from a resource lookup rather than a literal.
            return Module1.ResourceString("IDS_MAXIMUMSPHERE");
        }

        private void Destruct()
        {
            // Only the native object is released here; the managed feature fields are left as they
            // are.
            DestructMarshaledObject();
        }

        unsafe private void DestructMarshaledObject()
        {
            /* release the native object with the 464 bytes it was allocated with */
            if (m_pCGDTMaximumSphere != null)
            {
                // The pointer is nulled after release so a second call does nothing.
                Module1.ReleaseObject(m_pCGDTMaximumSphere, 464);
                m_pCGDTMaximumSphere = null;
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
