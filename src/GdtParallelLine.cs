/*
 * Wraps a native constructed parallel line, allocated in the constructor, and lets callers set the
 * line feature it is parallel to and the point feature it passes through, then compute its actual
 * or nominal form. The two applied features are kept both in managed fields and on the native
 * object: the Get methods, persistence and reference walking read the managed copies, while
 * Compute hands the native object to the native compute routine. Nominal length, origin and
 * direction read and write native fields with zero defaults and raise the nominal-modified event.
 * Persistence adds these values and both features to the base pairs, LoadObject restores them by
 * name, and Dispose releases the 560-byte block.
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
        [Description("A constructed parallel line feature object.")]
        [Guid("1144366D-8BC0-4C13-999C-5B474D27EE33")]
        [ClassInterface(ClassInterfaceType.AutoDual)]
        [ComVisible(true),CLSCompliant(true)]
        public partial class GdtParallelLine : GdtSimpleLine, IConstructPoints, ICloneable, IGdtPersistance
        {
            /// <summary>
            /// Native line owned by this instance and also registered with the base through
            /// SetSimpleLine; null if the allocation returned null and after FinalizeFeature.
            /// </summary>
            unsafe private CGDTParallelLine* m_pCGDTParallelLine;
            /// <summary>
            /// Set by SetLineFeature and SetPointFeature; read by the Get and Referenced methods.
            /// </summary>
            private GdtAppliedFeature m_pGdtAppliedFeature1;
            /// <summary>
            /// Point feature reference, kept beside the native copy so GetPointFeature and
            /// persistence can return the managed object.
            /// </summary>
            private GdtAppliedFeature m_pGdtAppliedFeature2;
            /// <summary>
            /// A 560-byte block is allocated and constructed; if ConstructParallelLine throws,
            /// initialized stays false and delete frees the block, and if anything before
            /// constructed is set fails, base.Dispose(true) runs. A null allocation leaves the
            /// native pointer null without error.
            /// </summary>
            unsafe public GdtParallelLine()
            {
                bool constructed = false;
                try
                {
                    CGDTParallelLine* pCGDTParallelLine;
                    {
                        // The size must match delete below and ReleaseObject in FinalizeFeature.
                        CGDTParallelLine* memory = (CGDTParallelLine*)Module1.@new(560UL);
                        bool initialized = false;
                        try
                        {
                            if ((memory != null))
                            {
                                pCGDTParallelLine = Module1.ConstructParallelLine(memory);
                                initialized = true;
                            }
                            else
                            {
                                pCGDTParallelLine = null;
                                initialized = true;
                            }
                        }
                        finally
                        {
                            if ((initialized == false))
                            {
                                Module1.delete(memory, 560UL);
                            }
                        }
                    }
                    this.m_pCGDTParallelLine = pCGDTParallelLine;
                    // Gives the base class the same native object as a simple line, so base line
                    // members and this class act on one object.
                    this.SetSimpleLine((IGDTSimpleLine*)pCGDTParallelLine);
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
            /// Turns the managed configuration and message collection into native pointers, passing
            /// null for either one that is absent, and returns the native compute result.
            /// </summary>
            [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
            [return: MarshalAs(UnmanagedType.VariantBool)]
            unsafe public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
            {
                CCommandErrorQueue* pCCommandErrorQueue;
                CCommandConfiguration* pCCommandConfiguration;
                // The configuration comes from the inherited m_commandConfiguration field; when
                // that is null the native call receives no configuration.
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
                // The managed enum is cast directly to the native GDTActualNominal, so the two
                // enums need the same numeric values.
                bool val = Module1.ComputeParallelLine((IGDTParallelLine*)this.m_pCGDTParallelLine, (GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);
                // Update runs only after the native call has finished with the queue pointer taken
                // from msgs.
                if ((msgs != null))
                {
                    msgs.Update();
                }
                return val;
            }
            /// <summary>
            /// Same computation without a message collection: a null error queue is passed, so any
            /// messages have no managed collection to reach.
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
                return Module1.ComputeParallelLine((IGDTParallelLine*)this.m_pCGDTParallelLine, (GDTActualNominal)which, null, pCCommandConfiguration);
            }
            /// <summary>
            /// The nominal length of the feature.
            /// </summary>
            [Description("The nominal length of the feature.")]
            public unsafe double NomLength
            {
                // Returns 0.0 when there is no native object.
                get
                {
                    return m_pCGDTParallelLine != null ? m_pCGDTParallelLine->NomLength : 0.0;
                }
                set
                {
                    if (m_pCGDTParallelLine != null)
                        m_pCGDTParallelLine->NomLength = value;
                    // Raised as a FeatureBoundary change even when the write was skipped for lack
                    // of a native object.
                    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
                }
            }

            /// <summary>
            /// Builds a new point from the three native coordinates, or from zeros without a native
            /// object.
            /// </summary>
            [Description("Returns the nominal origin.")]
            public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
            {
                double[] v = m_pCGDTParallelLine != null ? m_pCGDTParallelLine->NomOrigin : new double[3];
                return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
            }

            [Description("Sets the nominal origin.")]
            public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
            {
                if (m_pCGDTParallelLine != null)
                    m_pCGDTParallelLine->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
                // Origin changes are reported as geometric, unlike the length, which is a boundary
                // change.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }

            /// <summary>
            /// Returns the native NomNormal, the value the description calls the direction, as a
            /// unit vector from its I, J, K components.
            /// </summary>
            [Description("Returns the nominal direction.")]
            public unsafe MidaVex.Geometry.GeoUnitVector GetNomNormal()
            {
                double[] v = m_pCGDTParallelLine != null ? m_pCGDTParallelLine->NomNormal : new double[3];
                return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
            }

            /// <summary>
            /// A null vector stores (0, 0, 0); the geometric event fires even without a native
            /// object.
            /// </summary>
            [Description("Sets the nominal direction.")]
            public unsafe void SetNomNormal(MidaVex.Geometry.GeoUnitVector value)
            {
                if (m_pCGDTParallelLine != null)
                    m_pCGDTParallelLine->NomNormal = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }

            /// <summary>
            /// Sets the line feature the line is parallel to.
            /// </summary>
            [Description("Method to set the line feature the line is parallel to.")]
            unsafe public void SetLineFeature(GdtAppliedFeature feature)
            {
                // The managed reference is stored first and in every case, so GetLineFeature
                // returns it even when there is no native object to pass it to.
                this.m_pGdtAppliedFeature1 = feature;
                if ((this.m_pCGDTParallelLine != null))
                {
                    // The native setter receives the two values that AppliedFeaturePointer and
                    // AppliedFeatureWhich compute from the feature; a null feature is passed to
                    // those helpers as is.
                    this.m_pCGDTParallelLine->SetLineFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
                }
            }
            /// <summary>
            /// Returns the line feature the line is parallel to.
            /// </summary>
            [Description("Method to return the line feature the line is parallel to.")]
            public GdtAppliedFeature GetLineFeature()
            {
                // Returns the managed reference last stored, not a value read back from the native
                // object.
                return this.m_pGdtAppliedFeature1;
            }
            /// <summary>
            /// Sets the point feature the line passes through.
            /// </summary>
            [Description("Method to set the point feature the line passes through.")]
            unsafe public void SetPointFeature(GdtAppliedFeature feature)
            {
                // Stored the same way as the line feature, in the second field, before the native
                // setter is called.
                this.m_pGdtAppliedFeature2 = feature;
                if ((this.m_pCGDTParallelLine != null))
                {
                    this.m_pCGDTParallelLine->SetPointFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
                }
            }
            /// <summary>
            /// Returns the point feature the line passes through.
            /// </summary>
            [Description("Method to return the point feature the line passes through.")]
            public GdtAppliedFeature GetPointFeature()
            {
                return this.m_pGdtAppliedFeature2;
            }
            [Description("Method to release features referenced by this object.")]
            [ComVisible(false)]
            public override void ReleaseFeatureReferences()
            {
                // Clearing goes through the setters, so both managed fields and the native object
                // drop their references before the base releases its own.
                this.SetPointFeature(null);
                this.SetLineFeature(null);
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
                // Only NomLength is added here; the base supplies the other doubles.
                GdtPersistancePairCollection current = base.GetDoubles();
                double value = this.NomLength;
                current.Add(new GdtPersistancePair("NomLength", value));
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
                // Writes origin, normal, then the two applied features by name; a feature that was
                // never set is written as a null value under its name.
                GdtPersistancePairCollection current = base.GetRelatedObjects();
                current.Add(new GdtPersistancePair("NomOrigin", this.GetNomOrigin()));
                current.Add(new GdtPersistancePair("NomNormal", this.GetNomNormal()));
                current.Add(new GdtPersistancePair("LineFeature", this.GetLineFeature()));
                current.Add(new GdtPersistancePair("PointFeature", this.GetPointFeature()));
                return current;
            }
            [ComVisible(false)]
            override public GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
            {
                // The collection is threaded through each call: the base adds its references
                // first, then the line feature, then the point feature, each returning the
                // collection to pass on; unset features are skipped.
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
                // either failure returns false with this class's values untouched.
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
                    // With only NomLength to find, the scan stops at the first match.
                    if ((found >= 1))
                    {
                        break;
                    }
                }
                found = 0;
                GdtPersistancePair relatedPair;
                // Matches four names; entries are cast with as, so one of the wrong type passes
                // null to its setter, which for the features also clears the native reference.
                for (i = 0; ((relatedobjects != null) && (i < relatedobjects.Count)); i = (i + 1))
                {
                    relatedPair = relatedobjects[i];
                    if ((relatedPair.Name.CompareTo("NomOrigin") == 0))
                    {
                        found = (found + 1);
                        this.SetNomOrigin(relatedPair.NamedObject as Geometry.GeoPoint);
                    }
                    else if ((relatedPair.Name.CompareTo("NomNormal") == 0))
                    {
                        found = (found + 1);
                        this.SetNomNormal(relatedPair.NamedObject as Geometry.GeoUnitVector);
                    }
                    else if ((relatedPair.Name.CompareTo("LineFeature") == 0))
                    {
                        found = (found + 1);
                        // Goes through SetLineFeature so the loaded feature reaches the native
                        // object as well as the managed field.
                        this.SetLineFeature(relatedPair.NamedObject as GdtAppliedFeature);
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
                // Returns the display name found under the resource key IDS_PARALLELLINE.
                return Module1.ResourceString("IDS_PARALLELLINE");
            }
            /// <summary>
            /// Releases the native line with the 560 bytes it was allocated with.
            /// </summary>
            unsafe private void FinalizeFeature()
            {
                // Setting the pointer to null afterward makes every accessor fall back to its
                // default.
                Module1.ReleaseObject(this.m_pCGDTParallelLine, 560UL);
                this.m_pCGDTParallelLine = null;
            }
            unsafe private void DestroyFeature()
            {
                this.FinalizeFeature();
            }
            /// <summary>
            /// Both branches release the native line first, and finally makes base.Dispose run with
            /// the matching disposing flag even if the release throws.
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
