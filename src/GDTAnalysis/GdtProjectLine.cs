/*
 * Wraps a native projected line object for .NET and COM callers, allocating it in the constructor
 * and releasing it in Dispose, and hands the same pointer to the line base through SetSimpleLine.
 * Besides the line feature and the plane feature it is projected onto, it exposes a nominal
 * length, origin and direction that are read from and written to the native object, and each
 * nominal change raises OnNominalModified. The two features also live in managed fields that the
 * getters return. Persistence writes the length among the doubles and the origin, direction and
 * both features among the related objects, and LoadObject reads them back by the same names after
 * the base has loaded.
 */
using System;
using MidaVex.Geometry;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A projected line feature object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), Guid("8B424F01-88DD-4D32-B673-95137F4997B9"), ComVisible(true), System.ComponentModel.Description("A projected line feature object."), CLSCompliant(true)]
    public partial class GdtProjectLine : GdtSimpleLine, IConstructPoints, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Native line owned by this wrapper. It is null when allocation returned null or after
        /// ReleaseNative, and the nominal accessors and setters check for that.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTProjectLine* m_pCGDTProjectLine;
        /// <summary>
        /// Managed reference to the line feature being projected. It is returned by GetLineFeature
        /// and saved as LineFeature.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature1;
        /// <summary>
        /// Managed reference to the plane feature. It is returned by GetPlaneFeature and saved as
        /// PlaneFeature.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature2;

        /// <summary>
        /// Constructs a new line object.
        /// </summary>
        public unsafe GdtProjectLine()
        {
            // Becomes true only after the native object is built and passed to the base, so the
            // outer finally can detect a failed construction.
            bool constructed = false;
            try
            {
                global::GDTAnalysis.CGDTProjectLine* pNative;
                // Allocates 560 bytes. The delete below and ReleaseObject in ReleaseNative use
                // this same size.
                global::GDTAnalysis.CGDTProjectLine* pMemory = (global::GDTAnalysis.CGDTProjectLine*)Module1.@new(560UL);
                bool initialized = false;
                try
                {
                    // A null allocation leaves the native pointer null instead of constructing.
                    if (pMemory != null)
                        pNative = Module1.ConstructProjectLine(pMemory);
                    else
                        pNative = null;
                    initialized = true;
                }
                finally
                {
                    // Runs only if ConstructProjectLine threw, freeing the raw block with its
                    // allocation size.
                    if (!initialized)
                        Module1.delete(pMemory, 560UL);
                }
                m_pCGDTProjectLine = pNative;
                // The base gets the same native object through its simple line interface, so
                // inherited line members act on the object owned here.
                SetSimpleLine((global::GDTAnalysis.IGDTSimpleLine*)pNative);
                constructed = true;
            }
            finally
            {
                // Any throw before this point disposes the base, so a half built wrapper is not
                // left holding resources.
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
                // A null collection maps to a null error queue for the native Compute.
                global::GDTAnalysis.CCommandErrorQueue* pErrorQueue = ((msgs) == null ? default(global::GDTAnalysis.CCommandErrorQueue*) : msgs.m_pCCommandErrorQueue);
                global::GDTAnalysis.CCommandConfiguration* pConfiguration;
                // Uses the inherited configuration, or a null pointer when none is set.
                CommandConfiguration configuration = m_commandConfiguration;
                if (configuration != null)
                    pConfiguration = configuration.m_pCCommandConfiguration;
                else
                    pConfiguration = null;
                bool result = m_pCGDTProjectLine->Compute((global::GDTAnalysis.GDTActualNominal)which, pErrorQueue, pConfiguration);
                // The collection is updated after the native call so it reflects the compute just
                // run. This is skipped when msgs is null.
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
                // Always passes a null error queue, so this overload does not gather messages.
                return m_pCGDTProjectLine->Compute((global::GDTAnalysis.GDTActualNominal)which, null, pConfiguration);
            }
        }
        #endregion

        #region Referenced Features

        /// <summary>
        /// The nominal length of the feature.
        /// </summary>
        [System.ComponentModel.Description("The nominal length of the feature.")]
        public unsafe double NomLength
        {
            get
            {
                // Without a native object the length reads as 0.0.
                return m_pCGDTProjectLine != null ? m_pCGDTProjectLine->NomLength : 0.0;
            }
            set
            {
                if (m_pCGDTProjectLine != null)
                    m_pCGDTProjectLine->NomLength = value;
                // The event fires with FeatureBoundary even when there is no native object to take
                // the value.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }
        }

        [System.ComponentModel.Description("Returns the nominal origin.")]
        public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
        {
            // The native origin arrives as an array read at indexes 0 to 2. Without a native
            // object it is three zeros, giving the point (0, 0, 0).
            double[] v = m_pCGDTProjectLine != null ? m_pCGDTProjectLine->NomOrigin : new double[3];
            return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
        }

        [System.ComponentModel.Description("Sets the nominal origin.")]
        public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
        {
            // A null point is written as zeros rather than leaving the stored origin unchanged.
            if (m_pCGDTProjectLine != null)
                m_pCGDTProjectLine->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
            // Origin and direction changes report FeatureGeometric, while a length change reports
            // FeatureBoundary.
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [System.ComponentModel.Description("Returns the nominal direction.")]
        public unsafe MidaVex.Geometry.GeoUnitVector GetNomNormal()
        {
            // Reads the direction the same way as the origin, defaulting to three zeros when there
            // is no native object.
            double[] v = m_pCGDTProjectLine != null ? m_pCGDTProjectLine->NomNormal : new double[3];
            return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
        }

        [System.ComponentModel.Description("Sets the nominal direction.")]
        public unsafe void SetNomNormal(MidaVex.Geometry.GeoUnitVector value)
        {
            // Writes the I, J and K components in that order. A null vector is written as zeros.
            if (m_pCGDTProjectLine != null)
                m_pCGDTProjectLine->NomNormal = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        /// <summary>
        /// Sets the line feature that is projected.
        /// </summary>
        [System.ComponentModel.Description("Method to set the line feature that is projected.")]
        public unsafe void SetLineFeature(GdtAppliedFeature feature)
        {
            // Stored before the native check, so GetLineFeature reflects the call even without a
            // native object.
            m_pGdtAppliedFeature1 = feature;
            // The Module1 helpers supply the pointer and which value for the feature.
            // ReleaseFeatureReferences sends null through here.
            if (m_pCGDTProjectLine != null)
                m_pCGDTProjectLine->SetLineFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        /// <summary>
        /// Returns the line feature that is projected.
        /// </summary>
        [System.ComponentModel.Description("Method to return the line feature that is projected.")]
        public GdtAppliedFeature GetLineFeature()
        {
            return m_pGdtAppliedFeature1;
        }

        /// <summary>
        /// Sets the plane feature the line is projected onto.
        /// </summary>
        [System.ComponentModel.Description("Method to set the plane feature the line is projected onto.")]
        public unsafe void SetPlaneFeature(GdtAppliedFeature feature)
        {
            // Same pattern as SetLineFeature for the plane feature.
            m_pGdtAppliedFeature2 = feature;
            if (m_pCGDTProjectLine != null)
                m_pCGDTProjectLine->SetPlaneFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        /// <summary>
        /// Returns the plane feature the line is projected onto.
        /// </summary>
        [System.ComponentModel.Description("Method to return the plane feature the line is projected onto.")]
        public GdtAppliedFeature GetPlaneFeature()
        {
            return m_pGdtAppliedFeature2;
        }

        #endregion

        #region Other Overridden Methods

        /// <summary>
        /// Method to release features referenced by this object.
        /// </summary>
        [System.ComponentModel.Description("Method to release features referenced by this object.")]
        [System.Runtime.InteropServices.ComVisible(false)]
        public override void ReleaseFeatureReferences()
        {
            // Both references are cleared through the setters, so the managed fields and the
            // native links reset together before the base releases its own.
            SetLineFeature(null);
            SetPlaneFeature(null);
            base.ReleaseFeatureReferences();
            return;
        }
        #endregion

        #region Project Line From IGdtPersistance Methods

        /// <summary>
        /// Returns the static version that LoadObject requires.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }
        /// <summary>
        /// This override and the next two pass the base result through unchanged, so the line adds
        /// no strings, integers or features of its own.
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
            // NomLength is boxed as a double under the name NomLength. LoadObject unboxes it with
            // a double cast, which throws InvalidCastException if the stored value is any other
            // type.
            GdtPersistancePairCollection gGdtPersistancePairCollection = base.GetDoubles();
            ValueType pNamedObject = NomLength;
            gGdtPersistancePairCollection.Add(new GdtPersistancePair("NomLength", pNamedObject));
            return gGdtPersistancePairCollection;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            return base.GetFeatures();
        }

        /// <summary>
        /// Annotations come only from the base.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            return base.GetAnnotations();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection gGdtPersistancePairCollection = base.GetRelatedObjects();
            // Origin and direction are saved as objects among the related objects, next to the two
            // features. All four names must match LoadObject.
            gGdtPersistancePairCollection.Add(new GdtPersistancePair("NomOrigin", GetNomOrigin()));
            gGdtPersistancePairCollection.Add(new GdtPersistancePair("NomNormal", GetNomNormal()));
            gGdtPersistancePairCollection.Add(new GdtPersistancePair("LineFeature", GetLineFeature()));
            gGdtPersistancePairCollection.Add(new GdtPersistancePair("PlaneFeature", GetPlaneFeature()));
            return gGdtPersistancePairCollection;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // The base adds first, then the line feature, then the plane feature, skipping nulls
            // and carrying the returned collection forward each time.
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
            // The line adds no annotations to the base result.
            return base.ReferencedAnnotations(current);
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Any version other than m_version, currently 1, fails before the base loads.
            if (version != m_version)
                return false;
            // The base must load successfully before the line's own values are applied.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            // Load object pointers that can't be loaded in the constructor.
            int found = 0;
            int n = 0;
            // A null doubles collection skips this scan. Otherwise the scan stops at the first
            // NomLength pair, so a later duplicate is not read.
            while (doubles != null && n < doubles.Count)
            {
                GdtPersistancePair pair = doubles[n];
                if (pair.Name.CompareTo("NomLength") == 0)
                {
                    ++found;
                    // Assigning through the property writes the native value and raises
                    // OnNominalModified during the load.
                    NomLength = (double)pair.NamedObject;
                }
                ++n;
                if (found >= 1)
                    break;
            }
            // Resets the counter so the related-object scan counts only its own matches.
            found = 0;
            int index = 0;
            // A null relatedobjects skips the scan, leaving the origin, direction and features as
            // they were.
            while (relatedobjects != null && index < relatedobjects.Count)
            {
                GdtPersistancePair pair = relatedobjects[index];
                if (pair.Name.CompareTo("NomOrigin") == 0)
                {
                    ++found;
                    // A missing or wrongly typed value becomes null through the as cast, so
                    // SetNomOrigin writes zeros and still raises the event.
                    SetNomOrigin(pair.NamedObject as GeoPoint);
                }
                else if (pair.Name.CompareTo("NomNormal") == 0)
                {
                    ++found;
                    // As with the origin, a non-vector value turns into null and is stored as
                    // zeros.
                    SetNomNormal(pair.NamedObject as GeoUnitVector);
                }
                else if (pair.Name.CompareTo("LineFeature") == 0)
                {
                    ++found;
                    // A value that is not a GdtAppliedFeature clears the line feature.
                    SetLineFeature(pair.NamedObject as GdtAppliedFeature);
                }
                else if (pair.Name.CompareTo("PlaneFeature") == 0)
                {
                    ++found;
                    SetPlaneFeature(pair.NamedObject as GdtAppliedFeature);
                }
                ++index;
                // The scan ends after four matches. With pairs [NomOrigin, NomNormal, LineFeature,
                // PlaneFeature, Extra], found reaches 4 at index 3 and Extra is not read.
                if (found >= 4)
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
            // Returns the display name from resources by key.
            return Module1.ResourceString("IDS_PROJECTLINE");
        }
        #endregion

        /// <summary>
        /// Releases the native line with the 560 bytes it was allocated with.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            Module1.ReleaseObject(m_pCGDTProjectLine, 560UL);
            // Clearing the pointer sends later accessors to their null fallbacks, such as a length
            // of 0.0.
            m_pCGDTProjectLine = null;
        }

        /// <summary>
        /// Used on the disposing path, while the finalizing path calls ReleaseNative directly, so
        /// both paths end in the same release.
        /// </summary>
        private void Destroy()
        {
            ReleaseNative();
        }

        /// <summary>
        /// Both branches release the native object first and call the base Dispose in a finally, so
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
