/*
 * Wraps a native corner point of 432 bytes that is built from up to three applied plane features,
 * and exposes it through COM. The constructor allocates and constructs the native object and hands
 * it to the simple-point base. Each SetPlaneFeatureN keeps the managed feature in a field and
 * forwards it to native slot 1, 2 or 3. Compute asks the native side to evaluate the point, using
 * the shared command configuration and an optional error queue. Persistence writes the three
 * features as related objects named Feature1 to Feature3, and LoadObject reads them back through
 * the same setters; disposal frees the native object with its allocation size, then disposes the
 * base.
 */
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A constructed corner point feature object.
    /// </summary>
    [System.Runtime.InteropServices.Guid("FD3F8C9E-09BB-43EC-9AC8-C5DB55DA38BB")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.CLSCompliant(true)]
    [System.ComponentModel.Description("A constructed corner point feature object.")]
    public partial class GdtCornerPoint : GdtSimplePoint, IConstructPoints, System.ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Native corner point owned by this wrapper; null if the allocation returned null or after
        /// ReleaseNative has run. The same pointer is given to the base as its simple point.
        /// </summary>
        private unsafe CGDTCornerPoint* m_pCGDTCornerPoint;
        /// <summary>
        /// Persisted format version; LoadObject rejects any data written with a different number.
        /// </summary>
        private static int m_version = 1;

        /// <summary>
        /// Managed copies of the three plane features, kept so the getters, persistence and
        /// reference walks can return them without asking the native object.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature1;
        private GdtAppliedFeature m_pGdtAppliedFeature2;
        private GdtAppliedFeature m_pGdtAppliedFeature3;

        /// <summary>
        /// Constructor
        /// </summary>
        public unsafe GdtCornerPoint()
        {
            // Set only after every step succeeds; if any step throws, the outer finally disposes
            // the base so a half-built wrapper still releases what it holds.
            bool constructed = false;
            try
            {
                CGDTCornerPoint* point;
                // Raw storage of 432 bytes; the same size must be passed when this memory is
                // deleted here or released in ReleaseNative.
                var memory = (CGDTCornerPoint*)Module1.@new(432ul);
                // Stays false only if the native constructor throws, in which case the finally
                // frees the raw memory that never became an object.
                bool created = false;
                try
                {
                    if (memory != null)
                    {
                        point = Module1.ConstructCornerPoint(memory);
                        created = true;
                    }
                    else
                    {
                        // A null allocation is not treated as an error: the wrapper keeps a null
                        // native pointer, which the setters and ReleaseNative check for.
                        point = null;
                        created = true;
                    }
                }
                finally
                {
                    if (!created)
                        Module1.delete(memory, 432ul);
                }
                m_pCGDTCornerPoint = point;
                // The base reaches the native object through its simple-point interface, so it
                // must be given the pointer before any inherited member is used.
                SetSimplePoint((IGDTSimplePoint*)this.m_pCGDTCornerPoint);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Computes the actual or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        [System.ComponentModel.Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
        {
            CCommandErrorQueue* errorQueue;
            CCommandConfiguration* configuration;
            // Both native handles are optional: a missing configuration or message collection
            // reaches the native computation as null.
            CommandConfiguration commandConfiguration = m_commandConfiguration;
            if (commandConfiguration != null)
                configuration = commandConfiguration.m_pCCommandConfiguration;
            else
                configuration = null;
            if (msgs != null)
                errorQueue = msgs.m_pCCommandErrorQueue;
            else
                errorQueue = null;
            // The managed enum is cast straight to the native enum, so the two must keep matching
            // values.
            bool result = Module1.ComputeCornerPoint((IGDTCornerPoint*)m_pCGDTCornerPoint, (GDTActualNominal)which, errorQueue, configuration);
            // Refreshes the managed message collection after the native call so it shows whatever
            // the computation queued.
            if (msgs != null)
                msgs.Update();
            return result;
        }

        [System.ComponentModel.Description("Method to set plane feature 1.")]
        public unsafe void SetPlaneFeature1(GdtAppliedFeature feature)
        {
            // The managed reference is stored even when there is no native object, so the getter
            // and persistence still see it.
            m_pGdtAppliedFeature1 = feature;
            // Index 1 selects the first of the native object's three plane slots; the feature is
            // passed as its native pointer plus its actual/nominal selection.
            if (m_pCGDTCornerPoint != null)
                m_pCGDTCornerPoint->SetPlaneFeature(1, Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        [System.ComponentModel.Description("Method to get plane feature 1.")]
        public GdtAppliedFeature GetPlaneFeature1()
        {
            return m_pGdtAppliedFeature1;
        }

        [System.ComponentModel.Description("Method to set plane feature 2.")]
        public unsafe void SetPlaneFeature2(GdtAppliedFeature feature)
        {
            m_pGdtAppliedFeature2 = feature;
            // Same as SetPlaneFeature1, for native slot 2.
            if (m_pCGDTCornerPoint != null)
                m_pCGDTCornerPoint->SetPlaneFeature(2, Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        [System.ComponentModel.Description("Method to get plane feature 2.")]
        public GdtAppliedFeature GetPlaneFeature2()
        {
            return m_pGdtAppliedFeature2;
        }

        [System.ComponentModel.Description("Method to set plane feature 3.")]
        public unsafe void SetPlaneFeature3(GdtAppliedFeature feature)
        {
            m_pGdtAppliedFeature3 = feature;
            // Same as SetPlaneFeature1, for native slot 3.
            if (m_pCGDTCornerPoint != null)
                m_pCGDTCornerPoint->SetPlaneFeature(3, Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        [System.ComponentModel.Description("Method to get plane feature 3.")]
        public GdtAppliedFeature GetPlaneFeature3()
        {
            return m_pGdtAppliedFeature3;
        }

        /// <summary>
        /// Computes the actal or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        [System.ComponentModel.Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        public unsafe bool Compute(GdtActualNominal which)
        {
            CCommandConfiguration* configuration;
            CommandConfiguration commandConfiguration = m_commandConfiguration;
            if (commandConfiguration != null)
                configuration = commandConfiguration.m_pCCommandConfiguration;
            else
                configuration = null;
            // Same computation as the overload taking messages, but with no error queue, so native
            // errors are not reported back to the caller.
            return Module1.ComputeCornerPoint((IGDTCornerPoint*)m_pCGDTCornerPoint, (GDTActualNominal)which, null, configuration);
        }

        /// <summary>
        /// Method to release features referenced by this object.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        [System.ComponentModel.Description("Method to release features referenced by this object.")]
        public override void ReleaseFeatureReferences()
        {
            // Clears each slot through its setter so the native object is told as well, not just
            // the managed fields; the base then releases its own references.
            SetPlaneFeature1(null);
            SetPlaneFeature2(null);
            SetPlaneFeature3(null);
            base.ReleaseFeatureReferences();
        }

        /// <summary>
        /// Returns the version of this object.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        /// <summary>
        /// Gets the object's persisted strings.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            return base.GetStrings();
        }

        /// <summary>
        /// Gets the object's persisted integers.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            return base.GetIntegers();
        }

        /// <summary>
        /// Gets the object's persisted doubles.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            return base.GetDoubles();
        }

        /// <summary>
        /// Gets the object's persisted features.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            return base.GetFeatures();
        }

        /// <summary>
        /// Gets the object's persisted annotations.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            return base.GetAnnotations();
        }

        /// <summary>
        /// Gets the object's persisted related objects.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection obj = base.GetRelatedObjects();
            // Each slot is written even when it is null, under the fixed names that LoadObject
            // matches.
            obj.Add(new GdtPersistancePair("Feature1", GetPlaneFeature1()));
            obj.Add(new GdtPersistancePair("Feature2", GetPlaneFeature2()));
            obj.Add(new GdtPersistancePair("Feature3", GetPlaneFeature3()));
            return obj;
        }

        /// <summary>
        /// Gets all the features in referenced in the object.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // The base adds its features first; each non-null plane feature then adds its own in
            // slot order, with the collection threaded through every call.
            current = base.ReferencedFeatures(current);
            GdtAppliedFeature obj;
            var feature1 = m_pGdtAppliedFeature1;
            if (feature1 != null)
                current = feature1.ReferencedFeatures(current);
            var feature2 = m_pGdtAppliedFeature2;
            if (feature2 != null)
                current = feature2.ReferencedFeatures(current);
            obj = m_pGdtAppliedFeature3;
            if (obj != null)
                current = obj.ReferencedFeatures(current);
            return current;
        }

        /// <summary>
        /// Gets all the annotations referenced in the object.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            // Same order as ReferencedFeatures, collecting annotations instead.
            current = base.ReferencedAnnotations(current);
            GdtAppliedFeature obj;
            var feature1 = m_pGdtAppliedFeature1;
            if (feature1 != null)
                current = feature1.ReferencedAnnotations(current);
            var feature2 = m_pGdtAppliedFeature2;
            if (feature2 != null)
                current = feature2.ReferencedAnnotations(current);
            obj = m_pGdtAppliedFeature3;
            if (obj != null)
                current = obj.ReferencedAnnotations(current);
            return current;
        }

        /// <summary>
        /// Loads the object from persisted items.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        [System.Runtime.InteropServices.ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // The version check runs before the base loads anything, so mismatched data leaves the
            // object unchanged.
            if (version != m_version)
                return false;
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;
            // Counts matched names; the loop stops once three have been seen. Duplicates count
            // too: a list holding Feature1 three times stops after the third and never reaches
            // Feature2 or Feature3.
            int num1 = 0;
            GdtPersistancePair obj;
            int i = 0;
            // A null related-object list is accepted and leaves all three slots as they were.
            while (relatedobjects != null && i < relatedobjects.Count)
            {
                obj = relatedobjects[i];
                if (obj.Name.CompareTo("Feature1") == 0)
                {
                    num1++;
                    // An entry whose object is not an applied feature sets the slot to null
                    // through the as cast.
                    SetPlaneFeature1(obj.NamedObject as GdtAppliedFeature);
                }
                else if (obj.Name.CompareTo("Feature2") == 0)
                {
                    num1++;
                    SetPlaneFeature2(obj.NamedObject as GdtAppliedFeature);
                }
                else if (obj.Name.CompareTo("Feature3") == 0)
                {
                    num1++;
                    SetPlaneFeature3(obj.NamedObject as GdtAppliedFeature);
                }
                ++i;
                if (num1 >= 3)
                    break;
            }
            return true;
        }

        /// <summary>
        /// Object type identifier.
        /// </summary>
        [System.ComponentModel.Description("A string describing the object type")]
        public override string ToString()
        {
            return Module1.ResourceString("IDS_CORNERPOINT");
        }

        private void DisposeManagedResources()
        {
            ReleaseNative();
        }

        /// <summary>
        /// Releases the native corner point with the 432 bytes it was allocated with.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            // The null check and the reset make a second call do nothing, so disposal can run more
            // than once.
            if (m_pCGDTCornerPoint != null)
            {
                // 432 matches the size allocated in the constructor.
                Module1.ReleaseObject(m_pCGDTCornerPoint, 432ul);
                m_pCGDTCornerPoint = null;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Both branches free the native object first and call the base in a finally, so the
            // base is disposed even if the release throws.
            if (disposing)
            {
                try
                {
                    DisposeManagedResources();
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
        }
    }
}
