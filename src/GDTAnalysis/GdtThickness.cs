/*
 * Wraps a native thickness dimension tolerance whose own input is a single origin feature. The
 * constructor allocates the native object and registers it with the dimension-tolerance base. The
 * OriginFeature setter mirrors each change into the native state found through Module1.GetState.
 * Evaluation output is read from the base's LastResults and repackaged as GdtThicknessResult
 * objects. For persistence, the origin is saved as a feature pair named by its IUnknown address,
 * and LoadObject reads it back from index 1 of the feature list after the base has loaded.
 */
using System;
using GDTAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
#pragma warning disable 465 //finalizer because processes unmanaged memory

    /// <summary>
    /// A thickness dimension tolerance object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("D95B3103-0DA5-459B-9153-FFD14533F4EE")]
    [ComVisible(true)]
    [Description("A thickness dimension tolerance object.")]
    [CLSCompliant(true)]
    public partial class GdtThickness : GdtDimensionTolerance, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Persistence version, reported by GetVersion and required by LoadObject.
        /// </summary>
        private static int m_version = 1;

        private unsafe CGDTThickness* m_pCGDTThickness;
        /// <summary>
        /// Managed origin feature. The getter, GetControllingFeatures and GetFeatures read this
        /// field, not the native state.
        /// </summary>
        private GdtFeature m_pGdtOriginFeature;

        /// <summary>
        /// A GDT thickness tolerance construction method.
        /// </summary>
        public unsafe GdtThickness()
        {
            // Stays true until the native object is registered. On an exception the finally
            // disposes the base.
            bool bUnhandledException = true;
            try
            {
                // Fixed native allocation size, which must match the size passed to
                // Module1.delete below.
                CGDTThickness* pDim = (CGDTThickness*)Module1.@new(384);

                if (pDim != null)
                {
                    try
                    {
                        m_pCGDTThickness = pDim->Construct();
                    }
                    finally
                    {
                        // The field is only set when Construct returns, so null here means
                        // construction failed and the 384-byte block is freed.
                        if (m_pCGDTThickness == null)
                            Module1.delete(pDim, 384);
                    }
                }
                else
                    m_pCGDTThickness = null;

                // The base works on the same native object through its dimension-tolerance
                // interface, receiving null when allocation failed.
                SetDimensionTolerance((IGDTDimensionTolerance*)m_pCGDTThickness);
                bUnhandledException = false;
            }
            finally
            {
                if (bUnhandledException)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// The origin sub feature for the tolerance.
        /// </summary>
        [Description("The origin sub feature for the tolerance.")]
        public unsafe GdtFeature OriginFeature
        {
            get
            {
                return m_pGdtOriginFeature;
            }
            set
            {
                // The native thickness gets the feature's native object too, so evaluation
                // measures from the same origin.
                m_pGdtOriginFeature = value;
                // ThicknessState is null while detached, in which case only the managed reference
                // changes. A null value also clears the native origin.
                global::GDTAnalysis.ThicknessState state = ThicknessState;
                if (state != null)
                    state.OriginFeature = value != null ? Module1.GetState<global::GDTAnalysis.FeatureState>(value.GetNativePointer()) : null;
                // The event is raised even when no native state was updated.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationOrigin));
            }
        }

        /// <summary>
        /// The state of the attached native thickness, null while detached.
        /// </summary>
        private unsafe global::GDTAnalysis.ThicknessState ThicknessState
        {
            // Looked up fresh from the current native pointer on each access instead of being
            // cached.
            get { return Module1.GetState<global::GDTAnalysis.ThicknessState>(m_pCGDTThickness); }
        }

        /// <summary>
        /// The results of the last evaluation: each holds the measured thickness and the distance out of tolerance.
        /// </summary>
        [Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtThicknessResultCollection GetResults()
        {
            GdtThicknessResultCollection results = new GdtThicknessResultCollection();
            // Value 0 of each result becomes the measured thickness and value 1 the distance out
            // of tolerance, matching the GdtThicknessResult constructor order. A new collection is
            // built on every call.
            foreach (global::GDTAnalysis.ToleranceResult r in LastResults)
                results.Add(new GdtThicknessResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1)));
            return results;
        }

        /// <summary>
        /// Method to return the features that establish the location for this tolerance.
        /// </summary>
        [Description("Method to return the features that establish the location for this tolerance.")]
        public override GdtObjectCollection GetControllingFeatures()
        {
            GdtObjectCollection objectCollection = base.GetControllingFeatures();

            GdtPersistancePairCollection referencedFeatures = new GdtPersistancePairCollection();

            if (m_pGdtOriginFeature != null)
            {
                // GetIUnknownForObject adds a COM reference, which is released right after. The
                // pointer's text only serves as the pair's name.
                IntPtr unk = Marshal.GetIUnknownForObject(m_pGdtOriginFeature);
                referencedFeatures.Add(new GdtPersistancePair(unk.ToString(), m_pGdtOriginFeature));
                Marshal.Release(unk);

                // Expands the list with what the origin itself references, so the origin and its
                // dependencies all become candidates.
                referencedFeatures = m_pGdtOriginFeature.ReferencedFeatures(referencedFeatures);

                GdtObjectCollection objectsNotRequired = m_pGdtOriginFeature.GetNotRequiredReferenceFeatures();
                // Each candidate is added unless the origin reports it as not required, and the
                // origin itself is the first candidate. For example, an origin O referencing A and
                // B, with B not required, adds O and A.
                for (int i = 0; i < referencedFeatures.Count; ++i)
                {
                    GdtPersistancePair pair = referencedFeatures[i];

                    if (!objectsNotRequired.Contains((GdtObject)pair.NamedObject))
                    {
                        objectCollection.Add((GdtObject)pair.NamedObject);
                    }
                }
            }

            return objectCollection;
        }

        /// <summary>
        /// Method to release features referenced by this object.
        /// </summary>
        [Description("Method to release features referenced by this object.")]
        [ComVisible(false)]
        public override void ReleaseFeatureReferences()
        {
            // Goes through the setter so the native origin is cleared and the event is raised.
            OriginFeature = null;
            base.ReleaseFeatureReferences();
        }

        [ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            GdtPersistancePairCollection strings = base.GetStrings();
            return strings;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection integers = base.GetIntegers();
            return integers;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection doubles = base.GetDoubles();
            return doubles;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection objects = base.GetFeatures();

            if (m_pGdtOriginFeature != null)
            {
                // Same naming scheme as GetControllingFeatures. The origin is appended after the
                // base's feature pairs.
                IntPtr unk = Marshal.GetIUnknownForObject(m_pGdtOriginFeature);
                objects.Add(new GdtPersistancePair(unk.ToString(), m_pGdtOriginFeature));
                Marshal.Release(unk);
            }
            return objects;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            return base.GetAnnotations();
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            return base.GetRelatedObjects();
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            return base.ReferencedFeatures(current);
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return base.ReferencedAnnotations(current);
        }
        [ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            if (version != m_version)
                return false;

            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            // Reads only the pair at index 1, then stops. With fewer than two pairs the origin is
            // left unchanged, and a pair that is not a GdtFeature sets it to null.
            for (int i = /*FeatureIndex*/1; (features != null) && (i < features.Count); ++i)
            {
                GdtPersistancePair namedFeature = features[i];

                OriginFeature = namedFeature.NamedObject as GdtFeature;

                if (i >= /*FeatureIndex*/1)
                    break;
            }
            return true;
        }
        
        /// <summary>
        /// A string describing the object type
        /// </summary>
        [Description("A string describing the object type")]
        public override string ToString()
        {
            // Returns the resource string for this type's key.
            return Module1.ResourceString("IDS_THICKNESS");
        }

        private void Dispose_True()
        {
            Dispose_False();
        }

        /// <summary>
        /// Releases the native thickness with the size it was allocated with.
        /// </summary>
        private unsafe void Dispose_False()
        {
            // The field is cleared before the release call, so it is already null if ReleaseObject
            // throws.
            CGDTThickness* p = m_pCGDTThickness;
            m_pCGDTThickness = null;
            Module1.ReleaseObject(p, 384);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override unsafe void Dispose(bool bDisposing)
        {
            // base.Dispose sits in a finally on both paths, so the base is disposed even if
            // releasing the native thickness throws.
            if (bDisposing)
            {
                try
                {
                    Dispose_True();
                }
                finally { base.Dispose(true); }
            }
            else
            {
                try
                {
                    Dispose_False();
                }
                finally { base.Dispose(false); }
            }
        }
    }
}
