/*
 * Wraps a native constructed parallel plane, allocated in the constructor, and lets callers name
 * the plane feature it is parallel to and the point feature it passes through, then compute its
 * actual or nominal form. The two applied features live both in managed fields and on the native
 * object. The Get methods, persistence and reference walking read the managed copies, while
 * Compute passes the native object to the native compute routine. Nominal length and width read
 * and write native fields with 0.0 defaults and raise a boundary change. Persistence adds them,
 * the nominal origin and longitude and both features to the base pairs, LoadObject restores them
 * by name, and Dispose releases the 544-byte block.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex
{
    namespace GdtAnalysis
    {
        [Guid("066A52C3-51B8-4182-8966-0FECF05E7D48")]
        [ClassInterface(ClassInterfaceType.AutoDual)]
        [ComVisible(true),CLSCompliant(true)]
        [Description("A constructed parallel plane feature object.")]
        public partial class GdtParallelPlane : GdtSimplePlane, IConstructPoints, ICloneable, IGdtPersistance
        {
            /// <summary>
            /// Native plane owned by this instance and registered with the base through
            /// SetSimplePlane; null if the allocation returned null and after FinalizeFeature.
            /// </summary>
            unsafe private CGDTParallelPlane* m_pCGDTParallelPlane;
            /// <summary>
            /// Set by SetPlaneFeature and SetPointFeature; read by the Get and Referenced methods.
            /// </summary>
            private GdtAppliedFeature m_pGdtAppliedFeature1;
            /// <summary>
            /// Point feature reference, kept beside the native copy so GetPointFeature and
            /// persistence can return the managed object.
            /// </summary>
            private GdtAppliedFeature m_pGdtAppliedFeature2;

            /// <summary>
            /// A 544-byte block is allocated and constructed; if ConstructParallelPlane throws,
            /// initialized stays false and delete frees the block, and if any later step fails
            /// before constructed is set, base.Dispose(true) runs. A null allocation leaves the
            /// pointer null without error.
            /// </summary>
            unsafe public GdtParallelPlane()
            {
                bool constructed = false;
                try
                {
                    CGDTParallelPlane* pCGDTParallelPlane;
                    {
                        // The size must match delete below and ReleaseObject in FinalizeFeature.
                        CGDTParallelPlane* memory = (CGDTParallelPlane*)Module1.@new(544UL);
                        bool initialized = false;
                        try
                        {
                            if ((memory != null))
                            {
                                pCGDTParallelPlane = Module1.ConstructParallelPlane(memory);
                                initialized = true;
                            }
                            else
                            {
                                pCGDTParallelPlane = null;
                                initialized = true;
                            }
                        }
                        finally
                        {
                            if ((initialized == false))
                            {
                                Module1.delete(memory, 544UL);
                            }
                        }
                    }
                    this.m_pCGDTParallelPlane = pCGDTParallelPlane;
                    // Gives the base class the same native object as a simple plane, so base plane
                    // members and this class act on one object.
                    this.SetSimplePlane((IGDTSimplePlane*)pCGDTParallelPlane);
                    constructed = true;
                }
                finally
                {
                    if ((constructed == false))
                    {
                        base.Dispose(true);
                    }
                }
            }
            /// <summary>
            /// Turns the managed configuration and message collection into native pointers, null
            /// for either one that is absent, and returns the native compute result.
            /// </summary>
            [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            unsafe public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
            {
                CCommandErrorQueue* pCCommandErrorQueue;
                CCommandConfiguration* pCCommandConfiguration;
                // Read from the inherited m_commandConfiguration field; a null configuration
                // reaches the native call as a null pointer.
                CommandConfiguration configuration = this.m_commandConfiguration;
                if ((configuration != null))
                {
                    pCCommandConfiguration = configuration.m_pCCommandConfiguration;
                }
                else
                {
                    pCCommandConfiguration = null;
                }
                CommandErrorMessageCollection errorMessages = msgs;
                if ((errorMessages != null))
                {
                    pCCommandErrorQueue = errorMessages.m_pCCommandErrorQueue;
                }
                else
                {
                    pCCommandErrorQueue = null;
                }
                // The managed enum is cast straight to GDTActualNominal, so both enums need the
                // same numeric values.
                bool val = Module1.ComputeParallelPlane((IGDTParallelPlane*)this.m_pCGDTParallelPlane, (GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);
                // Update runs only after the native call has finished with the queue pointer taken
                // from msgs.
                if ((msgs != null))
                {
                    msgs.Update();
                }
                return val;
            }
            /// <summary>
            /// Same computation with a null error queue, so any messages have no managed collection
            /// to reach.
            /// </summary>
            [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            unsafe public bool Compute(GdtActualNominal which)
            {
                CCommandConfiguration* pCCommandConfiguration;
                CommandConfiguration configuration = this.m_commandConfiguration;
                if ((configuration != null))
                {
                    pCCommandConfiguration = configuration.m_pCCommandConfiguration;
                }
                else
                {
                    pCCommandConfiguration = null;
                }
                return Module1.ComputeParallelPlane((IGDTParallelPlane*)this.m_pCGDTParallelPlane, (GDTActualNominal)which, null, pCCommandConfiguration);
            }
            /// <summary>
            /// The nominal length of the feature.
            /// </summary>
            [Description("The nominal length of the feature.")]
            public unsafe double NomLength
            {
                get
                {
                    // Returns 0.0 without a native object.
                    return m_pCGDTParallelPlane != null ? m_pCGDTParallelPlane->NomLength : 0.0;
                }
                set
                {
                    if (m_pCGDTParallelPlane != null)
                        m_pCGDTParallelPlane->NomLength = value;
                    // The boundary change is raised even when no native object took the value.
                    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
                }
            }

            /// <summary>
            /// The nominal width of the feature.
            /// </summary>
            [Description("The nominal width of the feature.")]
            public unsafe double NomWidth
            {
                get
                {
                    // Returns 0.0 without a native object.
                    return m_pCGDTParallelPlane != null ? m_pCGDTParallelPlane->NomWidth : 0.0;
                }
                set
                {
                    if (m_pCGDTParallelPlane != null)
                        m_pCGDTParallelPlane->NomWidth = value;
                    // Width changes are reported as boundary changes, like length.
                    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
                }
            }

            /// <summary>
            /// Sets the plane feature the plane is parallel to.
            /// </summary>
            [Description("Method to set the plane feature the plane is parallel to.")]
            unsafe public void SetPlaneFeature(GdtAppliedFeature feature)
            {
                // The managed reference is stored first and in every case, so GetPlaneFeature
                // returns it even without a native object.
                this.m_pGdtAppliedFeature1 = feature;
                if ((this.m_pCGDTParallelPlane != null))
                {
                    // The native setter receives the two values AppliedFeaturePointer and
                    // AppliedFeatureWhich compute from the feature; a null feature is passed to
                    // them as is.
                    this.m_pCGDTParallelPlane->SetPlaneFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
                }
            }
            /// <summary>
            /// Returns the plane feature the plane is parallel to.
            /// </summary>
            [Description("Method to return the plane feature the plane is parallel to.")]
            public GdtAppliedFeature GetPlaneFeature()
            {
                // Returns the managed reference last stored, not a value read back from the native
                // object.
                return this.m_pGdtAppliedFeature1;
            }
            /// <summary>
            /// Sets the point feature the plane passes through.
            /// </summary>
            [Description("Method to set the point feature the plane passes through.")]
            unsafe public void SetPointFeature(GdtAppliedFeature feature)
            {
                // Stored like the plane feature, in the second field, before the native setter
                // runs.
                this.m_pGdtAppliedFeature2 = feature;
                if ((this.m_pCGDTParallelPlane != null))
                {
                    this.m_pCGDTParallelPlane->SetPointFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
                }
            }
            /// <summary>
            /// Returns the point feature the plane passes through.
            /// </summary>
            [Description("Method to return the point feature the plane passes through.")]
            public GdtAppliedFeature GetPointFeature()
            {
                return this.m_pGdtAppliedFeature2;
            }
            [Description("Method to release features referenced by this object.")]
            [ComVisible(false)]
            public override void ReleaseFeatureReferences()
            {
                // Clearing goes through the setters, so the managed fields and the native object
                // both drop their references before the base releases its own.
                this.SetPlaneFeature(null);
                this.SetPointFeature(null);
                base.ReleaseFeatureReferences();
            }
            [ComVisible(false)]
            override public int GetVersion()
            {
                return m_version;
            }
            [ComVisible(false)]
            override public GdtPersistancePairCollection GetStrings()
            {
                return base.GetStrings();
            }
            [ComVisible(false)]
            override public GdtPersistancePairCollection GetIntegers()
            {
                return base.GetIntegers();
            }
            [ComVisible(false)]
            override public GdtPersistancePairCollection GetDoubles()
            {
                // Appends NomLength then NomWidth after the base doubles; LoadObject finds them by
                // name, so their order is not significant.
                GdtPersistancePairCollection current = base.GetDoubles();
                double value = this.NomLength;
                current.Add(new GdtPersistancePair("NomLength", value));
                double width = this.NomWidth;
                current.Add(new GdtPersistancePair("NomWidth", width));
                return current;
            }
            [ComVisible(false)]
            override public GdtPersistancePairCollection GetFeatures()
            {
                return base.GetFeatures();
            }
            [ComVisible(false)]
            override public GdtPersistancePairCollection GetAnnotations()
            {
                return base.GetAnnotations();
            }
            [ComVisible(false)]
            override public GdtPersistancePairCollection GetRelatedObjects()
            {
                // Writes nominal origin and longitude, then the two applied features, under the
                // four names LoadObject searches for; an unset feature is written as null.
                GdtPersistancePairCollection current = base.GetRelatedObjects();
                current.Add(new GdtPersistancePair("NomOrigin", this.GetNomOrigin()));
                current.Add(new GdtPersistancePair("NomLongitude", this.GetNomLongitude()));
                current.Add(new GdtPersistancePair("PlaneFeature", this.GetPlaneFeature()));
                current.Add(new GdtPersistancePair("PointFeature", this.GetPointFeature()));
                return current;
            }
            [ComVisible(false)]
            override public GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
            {
                // The base adds its references first, then the plane feature, then the point
                // feature; each call returns the collection passed to the next, and unset features
                // are skipped.
                current = base.ReferencedFeatures(current);
                GdtAppliedFeature feature1 = this.m_pGdtAppliedFeature1;
                if ((feature1 != null))
                {
                    current = feature1.ReferencedFeatures(current);
                }
                GdtAppliedFeature feature2 = this.m_pGdtAppliedFeature2;
                if ((feature2 != null))
                {
                    current = feature2.ReferencedFeatures(current);
                }
                return current;
            }
            [ComVisible(false)]
            override public GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
            {
                // Same chaining order as ReferencedFeatures, applied to annotations.
                current = base.ReferencedAnnotations(current);
                GdtAppliedFeature feature1 = this.m_pGdtAppliedFeature1;
                if ((feature1 != null))
                {
                    current = feature1.ReferencedAnnotations(current);
                }
                GdtAppliedFeature feature2 = this.m_pGdtAppliedFeature2;
                if ((feature2 != null))
                {
                    current = feature2.ReferencedAnnotations(current);
                }
                return current;
            }
            [ComVisible(false)]
            override public bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
            {
                // Data whose version is not m_version is rejected, and the base loads first;
                // either failure returns false before this class changes anything.
                if ((version != m_version))
                {
                    return false;
                }
                if ((base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false))
                {
                    return false;
                }
                int found = 0;
                int i = 0;
                for (i = 0; ((doubles != null) && (i < doubles.Count)); i = (i + 1))
                {
                    GdtPersistancePair gpp = doubles[i];
                    if ((gpp.Name.CompareTo("NomLength") == 0))
                    {
                        found = (found + 1);
                        this.NomLength = (double)gpp.NamedObject;
                    }
                    else if ((gpp.Name.CompareTo("NomWidth") == 0))
                    {
                        found = (found + 1);
                        this.NomWidth = (double)gpp.NamedObject;
                    }
                    // Stops after two matches; a repeated name counts again, so later entries are
                    // then not read.
                    if ((found >= 2))
                    {
                        break;
                    }
                }
                found = 0;
                GdtPersistancePair relatedPair;
                // found restarts at zero for the four related-object names; entries are cast with
                // as, so one of the wrong type passes null to its setter.
                for (i = 0; ((relatedobjects != null) && (i < relatedobjects.Count)); i = (i + 1))
                {
                    relatedPair = relatedobjects[i];
                    if ((relatedPair.Name.CompareTo("NomOrigin") == 0))
                    {
                        found = (found + 1);
                        this.SetNomOrigin(relatedPair.NamedObject as Geometry.GeoPoint);
                    }
                    else if ((relatedPair.Name.CompareTo("NomLongitude") == 0))
                    {
                        found = (found + 1);
                        this.SetNomLongitude(relatedPair.NamedObject as Geometry.GeoUnitVector);
                    }
                    else if ((relatedPair.Name.CompareTo("PlaneFeature") == 0))
                    {
                        found = (found + 1);
                        // Goes through SetPlaneFeature so the loaded feature reaches the native
                        // object as well as the managed field.
                        this.SetPlaneFeature(relatedPair.NamedObject as GdtAppliedFeature);
                    }
                    else if ((relatedPair.Name.CompareTo("PointFeature") == 0))
                    {
                        found = (found + 1);
                        this.SetPointFeature(relatedPair.NamedObject as GdtAppliedFeature);
                    }
                    if ((found >= 4))
                    {
                        break;
                    }
                }
                return true;
            }
            [Description("A string describing the object type")]
            override unsafe public string ToString()
            {
                // Returns the display name found under the resource key IDS_PARALLELPLANE.
                return Module1.ResourceString("IDS_PARALLELPLANE");
            }
            /// <summary>
            /// Releases the native plane with the 544 bytes it was allocated with.
            /// </summary>
            unsafe private void FinalizeFeature()
            {
                // Setting the pointer to null afterward makes the accessors fall back to their
                // defaults.
                Module1.ReleaseObject(this.m_pCGDTParallelPlane, 544UL);
                this.m_pCGDTParallelPlane = null;
            }
            unsafe private void DestroyFeature()
            {
                this.FinalizeFeature();
            }
            /// <summary>
            /// Both branches release the native plane first, and finally makes base.Dispose run
            /// with the matching disposing flag even if the release throws.
            /// </summary>
            [HandleProcessCorruptedStateExceptions]
            override protected void Dispose(bool disposing)
            {
                if (disposing)
                {
                    try
                    {
                        this.DestroyFeature();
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
                        this.FinalizeFeature();
                    }
                    finally
                    {
                        base.Dispose(false);
                    }
                }
            }
            /// <summary>
            /// Persistence format version; LoadObject refuses data saved under any other number.
            /// </summary>
            private static int m_version = 1;
        }
    }
}
