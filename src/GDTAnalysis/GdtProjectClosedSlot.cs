/*
 * Wraps a native projected closed slot object for .NET and COM callers, allocating it in the
 * constructor and releasing it in Dispose. The constructor also hands the same native pointer to
 * the closed-slot base through SetSimpleClosedSlot, so base members and this class act on one
 * native object. Two applied features, the feature being projected and the plane it is projected
 * onto, are kept both as managed fields and inside the native object, and the getters read only
 * the managed fields. Persistence writes those two features as named related objects, and
 * LoadObject reads them back by name after the base has loaded its own data, so the names used in
 * GetRelatedObjects and LoadObject must stay identical.
 */
using System;
using MidaVex.Geometry;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A projected closed slot feature object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), Guid("3FF1D4A6-5AB3-4108-A832-3B428A5BAABB"), System.ComponentModel.Description("A projected closed slot feature object."), ComVisible(true), CLSCompliant(true)]
    public partial class GdtProjectClosedSlot : GdtSimpleClosedSlot, IConstructPoints, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Native closed slot owned by this wrapper. It is null when allocation returned null or
        /// after ReleaseNative, and the setters check for null before using it.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTProjectClosedSlot* m_pCGDTProjectClosedSlot;
        /// <summary>
        /// Managed copy of the feature being projected. GetProjectFeature returns it and
        /// ReferencedFeatures walks it.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature1;
        /// <summary>
        /// Managed copy of the plane feature the slot is projected onto. It is kept in step with
        /// the native object by SetProjectPlaneFeature.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature2;

        /// <summary>
        /// Constructs a new closed slot object.
        /// </summary>
        public unsafe GdtProjectClosedSlot()
        {
            // Stays false until the native object is built and handed to the base, so the outer
            // finally can tell that construction failed part way.
            bool constructed = false;
            try
            {
                global::GDTAnalysis.CGDTProjectClosedSlot* pNative;
                // Allocates 912 bytes of raw storage. The same size is passed to delete below and
                // to ReleaseObject in ReleaseNative, so the three must match.
                global::GDTAnalysis.CGDTProjectClosedSlot* pMemory = (global::GDTAnalysis.CGDTProjectClosedSlot*)Module1.@new(912UL);
                bool initialized = false;
                try
                {
                    // A null allocation skips construction and leaves the wrapper with a null
                    // native pointer rather than throwing here.
                    if (pMemory != null)
                        pNative = Module1.ConstructProjectClosedSlot(pMemory);
                    else
                        pNative = null;
                    initialized = true;
                }
                finally
                {
                    // Reached only when ConstructProjectClosedSlot threw, so the raw block, which
                    // is not yet an object, is freed with the size it was allocated with.
                    if (!initialized)
                        Module1.delete(pMemory, 912UL);
                }
                m_pCGDTProjectClosedSlot = pNative;
                // Gives the base class the same native object, seen through its simple closed slot
                // interface, so base members work on the object this class owns.
                SetSimpleClosedSlot((global::GDTAnalysis.IGDTSimpleClosedSlot*)pNative);
                constructed = true;
            }
            finally
            {
                // If anything throws before constructed is set, the base disposal runs so a partly
                // built wrapper does not keep base resources.
                if (!constructed)
                    base.Dispose(true);
            }
        }

        #region Features IConstructPoints, IEvaluate

        /// <summary>
        /// Computes the actual or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        /// <param name="which">Which rendition to compute.</param>
        /// <param name="msgs">Accumulator for messages encountered at compute time.
        /// </param>
        /// <returns>TRUE if no AutoCAD exceptions are thrown; otherwise FALSE.
        /// </returns>
        [System.ComponentModel.Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
        {
            unsafe
            {
                // A null message collection becomes a null error queue, and that null is what the
                // native Compute receives in place of a queue.
                global::GDTAnalysis.CCommandErrorQueue* pErrorQueue = ((msgs) == null ? default(global::GDTAnalysis.CCommandErrorQueue*) : msgs.m_pCCommandErrorQueue);
                global::GDTAnalysis.CCommandConfiguration* pConfiguration;
                // The configuration comes from an inherited field. When none is set, the native
                // call receives a null configuration.
                CommandConfiguration configuration = m_commandConfiguration;
                if (configuration != null)
                    pConfiguration = configuration.m_pCCommandConfiguration;
                else
                    pConfiguration = null;
                bool result = m_pCGDTProjectClosedSlot->Compute((global::GDTAnalysis.GDTActualNominal)which, pErrorQueue, pConfiguration);
                // Update runs only after the native call, so the managed collection is refreshed
                // once computing is done. It is skipped when no collection was given.
                if (msgs != null)
                    msgs.Update();

                return result;
            }
        }

        /// <summary>
        /// Computes the actal or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        /// <param name="which">Which rendition to compute.</param>
        /// <returns>TRUE if no AutoCAD exceptions are thrown; otherwise FALSE.
        /// </returns>
        [System.ComponentModel.Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public unsafe bool Compute(GdtActualNominal which)
        {
            unsafe
            {
                global::GDTAnalysis.CCommandConfiguration* pConfiguration;
                CommandConfiguration configuration = m_commandConfiguration;
                if (configuration != null)
                    pConfiguration = configuration.m_pCCommandConfiguration;
                else
                    pConfiguration = null;
                // Same as the overload above, except that it always passes a null error queue, so
                // messages from the compute are not collected.
                return m_pCGDTProjectClosedSlot->Compute((global::GDTAnalysis.GDTActualNominal)which, null, pConfiguration);
            }
        }
        #endregion

        #region Referenced Features

        /// <summary>
        /// Sets the feature that is projected.
        /// </summary>
        [System.ComponentModel.Description("Method to set the feature that is projected.")]
        public unsafe void SetProjectFeature(GdtAppliedFeature feature)
        {
            // The managed reference is stored before the native check, so GetProjectFeature
            // returns it even when no native object exists.
            m_pGdtAppliedFeature1 = feature;
            // The native object receives the feature's pointer and its which value from the
            // Module1 helpers. ReleaseFeatureReferences sends null through this same path.
            if (m_pCGDTProjectClosedSlot != null)
                m_pCGDTProjectClosedSlot->SetProjectFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        /// <summary>
        /// Returns the feature that is projected.
        /// </summary>
        [System.ComponentModel.Description("Method to return the feature that is projected.")]
        public GdtAppliedFeature GetProjectFeature()
        {
            return m_pGdtAppliedFeature1;
        }

        /// <summary>
        /// Sets the plane feature the feature is projected onto.
        /// </summary>
        [System.ComponentModel.Description("Method to set the plane feature the feature is projected onto.")]
        public unsafe void SetProjectPlaneFeature(GdtAppliedFeature feature)
        {
            // Mirrors SetProjectFeature for the plane feature, keeping the managed field and the
            // native object in step.
            m_pGdtAppliedFeature2 = feature;
            if (m_pCGDTProjectClosedSlot != null)
                m_pCGDTProjectClosedSlot->SetProjectPlaneFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        /// <summary>
        /// Returns the plane feature the feature is projected onto.
        /// </summary>
        [System.ComponentModel.Description("Method to return the plane feature the feature is projected onto.")]
        public GdtAppliedFeature GetProjectPlaneFeature()
        {
            return m_pGdtAppliedFeature2;
        }

        #endregion

        #region Other Overridden Methods

        /// <summary>
        /// Method to release features referenced by this object.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false), System.ComponentModel.Description("Method to release features referenced by this object.")]
        public override void ReleaseFeatureReferences()
        {
            // Clearing both references through the setters resets the managed fields and the
            // native links together, before the base releases its own references.
            SetProjectFeature(null);
            SetProjectPlaneFeature(null);
            base.ReleaseFeatureReferences();
            return;
        }
        #endregion

        #region Project Closed Slot From IGdtPersistance Methods

        /// <summary>
        /// Returns the static format version. LoadObject rejects any other version.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        /// <summary>
        /// This and the next four overrides return the base result unchanged. This class adds no
        /// strings, integers, doubles, features or annotations of its own.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            return base.GetStrings();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            return base.GetIntegers();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            return base.GetDoubles();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            return base.GetFeatures();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            return base.GetAnnotations();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            // The two names added here are the keys LoadObject matches. A null feature is still
            // written as a pair.
            GdtPersistancePairCollection gGdtPersistancePairCollection = base.GetRelatedObjects();
            gGdtPersistancePairCollection.Add(new GdtPersistancePair("ProjectFeature", GetProjectFeature()));
            gGdtPersistancePairCollection.Add(new GdtPersistancePair("ProjectPlaneFeature", GetProjectPlaneFeature()));
            return gGdtPersistancePairCollection;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // The collection passes through the base first and then through each non-null
            // referenced feature. Each call returns the collection that the next one extends.
            current = base.ReferencedFeatures(current);
            GdtAppliedFeature secondFeature;
            GdtAppliedFeature firstFeature = m_pGdtAppliedFeature1;
            if (firstFeature != null)
                current = firstFeature.ReferencedFeatures(current);
            secondFeature = m_pGdtAppliedFeature2;
            if (secondFeature != null)
                current = secondFeature.ReferencedFeatures(current);
            return current;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return base.ReferencedAnnotations(current);
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Any version other than m_version, currently 1, fails the load before the base reads
            // anything.
            if (version != m_version)
                return false;
            // The base loads its own data first. Only then are the two feature references
            // restored, since the constructor cannot load them.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            // Load object pointers that can't be loaded in the constructor.
            int found = 0;
            int n = 0;
            // A null relatedobjects skips the loop, and the load still succeeds with both
            // references left as they were.
            while (relatedobjects != null && n < relatedobjects.Count)
            {
                GdtPersistancePair pair = relatedobjects[n];
                if (pair.Name.CompareTo("ProjectFeature") == 0)
                {
                    ++found;
                    // The as cast turns an object of another type into null, which clears the
                    // reference instead of throwing.
                    SetProjectFeature(pair.NamedObject as GdtAppliedFeature);
                }
                else if (pair.Name.CompareTo("ProjectPlaneFeature") == 0)
                {
                    ++found;
                    SetProjectPlaneFeature(pair.NamedObject as GdtAppliedFeature);
                }
                ++n;
                // Scanning stops once two matches are counted. For pairs [Other, ProjectFeature,
                // ProjectPlaneFeature, Extra], found reaches 2 at index 2 and Extra is never read.
                if (found >= 2)
                    break;
            }
            return true;
        }

        /// <summary>
        /// A string describing the object type
        /// </summary>
        [System.ComponentModel.Description("A string describing the object type")]
        public override string ToString()
        {
            // The display name is looked up from resources by key.
            return Module1.ResourceString("IDS_PROJECTCLOSEDSLOT");
        }
        #endregion

        /// <summary>
        /// Releases the native closed slot with the 912 bytes it was allocated with.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            Module1.ReleaseObject(m_pCGDTProjectClosedSlot, 912UL);
            // Clearing the pointer makes the setters' null checks skip the native object once it
            // has been released.
            m_pCGDTProjectClosedSlot = null;
        }

        /// <summary>
        /// The disposing path reaches the release through this method, while the finalizing path
        /// calls ReleaseNative directly. Both end in the same release.
        /// </summary>
        private void Destroy()
        {
            ReleaseNative();
        }

        /// <summary>
        /// Both branches release the native object first and run the base Dispose in a finally, so
        /// base cleanup happens even if the release throws. The disposing flag is passed to the
        /// base unchanged.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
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
            }
            else
            {
                try
                {
                    ReleaseNative();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
            return;
        }
        /// <summary>
        /// Format version returned by GetVersion and required by LoadObject.
        /// </summary>
        private static int m_version = 1;
    }
}
