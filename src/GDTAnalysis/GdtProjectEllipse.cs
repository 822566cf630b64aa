/*
 * Wraps a native projected ellipse object for .NET and COM callers, allocating it in the
 * constructor and releasing it in Dispose. The same native pointer is handed to the ellipse base
 * through SetSimpleEllipse, so inherited ellipse members and this class share one native object.
 * The projected feature and the plane feature it is projected onto are held as managed fields and
 * also pushed into the native object, and the getters read only the managed fields.
 * GetRelatedObjects saves the two features under fixed names, and LoadObject restores them by
 * those names only after the base has loaded and the version has matched.
 */
using System;
using MidaVex.Geometry;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A projected ellipse feature object.
    /// </summary>
    [Guid("79B0B756-F6D8-4F92-AE23-1A1EF1AC3A2C"), ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), System.ComponentModel.Description("A projected ellipse feature object."), CLSCompliant(true)]
    public partial class GdtProjectEllipse : GdtSimpleEllipse, IConstructPoints, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Native ellipse owned by this wrapper. It is null if allocation returned null or once
        /// ReleaseNative has run, and the setters test for that.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTProjectEllipse* m_pCGDTProjectEllipse;
        /// <summary>
        /// Managed reference to the feature being projected. It is the value GetProjectFeature
        /// returns and persistence saves.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature1;
        /// <summary>
        /// Managed reference to the plane feature. ReferencedFeatures walks it after the first
        /// feature.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature2;

        /// <summary>
        /// Constructs a new ellipse object.
        /// </summary>
        public unsafe GdtProjectEllipse()
        {
            // Set only after the native object exists and the base has it. Until then, the outer
            // finally treats construction as failed.
            bool constructed = false;
            try
            {
                global::GDTAnalysis.CGDTProjectEllipse* pNative;
                // Requests 800 bytes of raw storage. Both the delete below and ReleaseObject in
                // ReleaseNative use this same size.
                global::GDTAnalysis.CGDTProjectEllipse* pMemory = (global::GDTAnalysis.CGDTProjectEllipse*)Module1.@new(800UL);
                bool initialized = false;
                try
                {
                    // When allocation yields null, construction is skipped and the wrapper keeps a
                    // null native pointer.
                    if (pMemory != null)
                        pNative = Module1.ConstructProjectEllipse(pMemory);
                    else
                        pNative = null;
                    initialized = true;
                }
                finally
                {
                    // True only if ConstructProjectEllipse threw. The unconstructed block is freed
                    // with its allocation size.
                    if (!initialized)
                        Module1.delete(pMemory, 800UL);
                }
                m_pCGDTProjectEllipse = pNative;
                // The base receives the same native object cast to its simple ellipse interface,
                // so base members operate on it.
                SetSimpleEllipse((global::GDTAnalysis.IGDTSimpleEllipse*)pNative);
                constructed = true;
            }
            finally
            {
                // A throw anywhere before constructed is set triggers base disposal, so the partly
                // built wrapper is torn down.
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
                // No message collection means a null error queue is handed to the native Compute.
                global::GDTAnalysis.CCommandErrorQueue* pErrorQueue = ((msgs) == null ? default(global::GDTAnalysis.CCommandErrorQueue*) : msgs.m_pCCommandErrorQueue);
                global::GDTAnalysis.CCommandConfiguration* pConfiguration;
                // Reads the inherited configuration. A missing configuration becomes a null
                // pointer for the native call.
                CommandConfiguration configuration = m_commandConfiguration;
                if (configuration != null)
                    pConfiguration = configuration.m_pCCommandConfiguration;
                else
                    pConfiguration = null;

                bool result = m_pCGDTProjectEllipse->Compute((global::GDTAnalysis.GDTActualNominal)which, pErrorQueue, pConfiguration);
                // After the native compute, the managed collection is refreshed through Update.
                // This happens only when a collection was supplied.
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
                // Passes a null error queue in every call, so this overload never gathers compute
                // messages.
                return m_pCGDTProjectEllipse->Compute((global::GDTAnalysis.GDTActualNominal)which, null, pConfiguration);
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
            // Stored first, so the getter reflects the new value even when the native object is
            // null.
            m_pGdtAppliedFeature1 = feature;
            // The Module1 helpers turn the feature into the pointer and which value the native
            // setter takes. A null feature takes the same route when references are released.
            if (m_pCGDTProjectEllipse != null)
                m_pCGDTProjectEllipse->SetProjectFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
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
            // Same pattern as SetProjectFeature, applied to the plane feature.
            m_pGdtAppliedFeature2 = feature;
            if (m_pCGDTProjectEllipse != null)
                m_pCGDTProjectEllipse->SetProjectPlaneFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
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
            // Setting both features to null clears the managed fields and the native links before
            // the base drops its own references.
            SetProjectFeature(null);
            SetProjectPlaneFeature(null);
            base.ReleaseFeatureReferences();
            return;
        }
        #endregion

        #region Project Ellipse From IGdtPersistance Methods

        /// <summary>
        /// Returns the static version that LoadObject compares against.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        /// <summary>
        /// This override and the four after it only forward to the base, so the ellipse adds no
        /// values in these categories.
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
            // Adds ProjectFeature and ProjectPlaneFeature after the base entries. These strings
            // must match the names LoadObject looks for, and null features are still written.
            GdtPersistancePairCollection gGdtPersistancePairCollection = base.GetRelatedObjects();
            gGdtPersistancePairCollection.Add(new GdtPersistancePair("ProjectFeature", GetProjectFeature()));
            gGdtPersistancePairCollection.Add(new GdtPersistancePair("ProjectPlaneFeature", GetProjectPlaneFeature()));
            return gGdtPersistancePairCollection;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // The base adds its features first, then each non-null referenced feature adds its
            // own, with the returned collection carried forward each time.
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
            // A version mismatch returns false at once. Only version 1 is accepted while m_version
            // is 1.
            if (version != m_version)
                return false;
            // Base data must load successfully before the feature references are restored.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            // Load object pointers that can't be loaded in the constructor.
            int found = 0;
            int n = 0;
            // With a null relatedobjects the loop is skipped and true is returned with the
            // references unchanged.
            while (relatedobjects != null && n < relatedobjects.Count)
            {
                GdtPersistancePair pair = relatedobjects[n];
                if (pair.Name.CompareTo("ProjectFeature") == 0)
                {
                    ++found;
                    // A NamedObject that is not a GdtAppliedFeature becomes null through the as
                    // cast and clears the reference.
                    SetProjectFeature(pair.NamedObject as GdtAppliedFeature);
                }
                else if (pair.Name.CompareTo("ProjectPlaneFeature") == 0)
                {
                    ++found;
                    SetProjectPlaneFeature(pair.NamedObject as GdtAppliedFeature);
                }
                ++n;
                // The scan ends after two matches. With [ProjectPlaneFeature, ProjectFeature,
                // Other], found hits 2 at index 1 and Other is not examined.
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
            // Returns a localized type name from resources.
            return Module1.ResourceString("IDS_PROJECTELLIPSE");
        }
        #endregion

        /// <summary>
        /// Releases the native ellipse with the 800 bytes it was allocated with.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            Module1.ReleaseObject(m_pCGDTProjectEllipse, 800UL);
            // Nulling the pointer keeps the setters from reaching the released native object.
            m_pCGDTProjectEllipse = null;
        }

        /// <summary>
        /// Used on the disposing path, while the finalizing path calls ReleaseNative directly, so
        /// both paths release the native object the same way.
        /// </summary>
        private void Destroy()
        {
            ReleaseNative();
        }

        /// <summary>
        /// Each branch releases the native object, then calls the base Dispose from a finally so
        /// base cleanup runs even if the release throws.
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
        /// Format version shared by GetVersion and LoadObject.
        /// </summary>
        private static int m_version = 1;
    }
}
