/*
 * Exposes a native distance-between dimension tolerance to .NET and COM: the constructor allocates
 * and constructs the native object and hands it to the base tolerance, and disposal later releases
 * it with the same size. Most settings are not kept in managed fields but are read and written
 * through the state object of the attached native object, with fixed defaults returned while none
 * is attached. The origin feature is kept both in a managed field and in that state. Most setters
 * raise a nominal-modified event. The persistence overrides write seven integer settings, the
 * origin feature and two geometric objects, and LoadObject reads the same names back after
 * checking the version.
 */
namespace MidaVex.GdtAnalysis
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Security;
    using System.ComponentModel;
    using global::GDTAnalysis;
    using MidaVex.Geometry;

    [ComVisible(true)]
    [Guid("DA737F91-4655-4A35-9D3D-2EB0DD69E568")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Description("A distance between dimension tolerance object.")]
    [CLSCompliant(true)]
    public partial class GdtDistanceBetween : GdtDimensionTolerance, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Persistence format version: returned by GetVersion and required to match exactly in
        /// LoadObject, which rejects any other value.
        /// </summary>
        static int m_version = 1;
        private GdtFeature m_pGdtFeature = null;
        /// <summary>
        /// Owning pointer to the native object; it is null if allocation returned null and after
        /// ReleaseResources.
        /// </summary>
        internal unsafe CGDTDistanceBetween* m_pCGDTDistanceBetween = (CGDTDistanceBetween*)0;

        /// <summary>
        /// Any exception before dispose is set makes the outer finally call base.Dispose(true).
        /// </summary>
        public unsafe GdtDistanceBetween()
        {
            bool dispose = false;
            try
            {
                this.m_pGdtFeature = null;
                // The size 672 must match the one given to delete and ReleaseObject below.
                CGDTDistanceBetween* z = (CGDTDistanceBetween*)Module1.@new(672UL);
                bool ex = false;
                try
                {
                    // If construction throws, ex stays false and the finally frees the raw block
                    // with the same size; if allocation returned null the pointer stays null and
                    // every state-backed property falls back to its default.
                    if (z != null)
                    {
                        this.m_pCGDTDistanceBetween = Module1.ConstructDistanceBetween(z);
                    }
                    else
                    {
                        this.m_pCGDTDistanceBetween = default(CGDTDistanceBetween*);
                    }
                    ex = true;
                }
                finally
                {
                    if (!ex)
                    {
                        Module1.delete(z, 672UL);
                    }
                }
                // Registers the native object with the base through its dimension-tolerance
                // interface; this has to come after construction, and passes null when allocation
                // failed.
                base.SetDimensionTolerance((IGDTDimensionTolerance*)this.m_pCGDTDistanceBetween);
                dispose = true;
            }
            finally
            {
                if (!dispose)
                {
                    base.Dispose(true);
                }
            }
        }

        [Description("True if the distance should be computed normal to the origin and/or tolerance feature.")]
        public unsafe bool NormalTo
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reads from the native object directly rather than through the state; with no
                // native object it reports true.
                CGDTDistanceBetween* z = this.m_pCGDTDistanceBetween;
                bool flag = true;
                if (z != null)
                {
                    flag = Module1.GetNormalTo((IGDTDistanceBetween*)z);
                }
                return flag;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                // When no state is attached the value is not kept anywhere, yet the modified event
                // still fires.
                global::GDTAnalysis.DistanceBetweenState state = DistanceBetweenState;
                if (state != null)
                    state.NormalTo = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The origin feature for the tolerance.")]
        public unsafe GdtFeature OriginFeature
        {
            get
            {
                return this.m_pGdtFeature;
            }
            set
            {
                // The native object gets the feature's native object too, so evaluation uses the
                // same feature.
                this.m_pGdtFeature = value;
                global::GDTAnalysis.DistanceBetweenState state = DistanceBetweenState;
                // A null feature clears the native origin; otherwise the feature's own native
                // state is looked up from its native pointer.
                if (state != null)
                    state.OriginFeature = value != null ? Module1.GetState<global::GDTAnalysis.FeatureState>(value.GetNativePointer()) : null;
                // Origin changes are reported as AnnotationOrigin, whereas the other setters
                // report AnnotationParameter.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationOrigin));
            }
        }

        /// <summary>
        /// The state of the attached native distance between, null while detached.
        /// </summary>
        private unsafe global::GDTAnalysis.DistanceBetweenState DistanceBetweenState
        {
            // The lookup runs on every access rather than being cached, so it follows the pointer
            // becoming null after disposal.
            get { return Module1.GetState<global::GDTAnalysis.DistanceBetweenState>(this.m_pCGDTDistanceBetween); }
        }

        [Description("The direction of the dimension tolerance.")]
        public GdtDistanceBetweenDirection Direction
        {
            get
            {
                global::GDTAnalysis.DistanceBetweenState state = DistanceBetweenState;
                // Enums are stored as plain ints in the native state and cast back; an int outside
                // the enum's members comes back as an undefined enum value rather than an error.
                return state != null ? (GdtDistanceBetweenDirection)state.Direction : GdtDistanceBetweenDirection.None;
            }
            set
            {
                global::GDTAnalysis.DistanceBetweenState state = DistanceBetweenState;
                if (state != null)
                    state.Direction = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The direction/method used to compute the dimension.")]
        public GdtDistanceDimension Dimension
        {
            get
            {
                global::GDTAnalysis.DistanceBetweenState state = DistanceBetweenState;
                return state != null ? (GdtDistanceDimension)state.Dimension : GdtDistanceDimension.Dimension1D;
            }
            set
            {
                global::GDTAnalysis.DistanceBetweenState state = DistanceBetweenState;
                if (state != null)
                    state.Dimension = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The method used to compute the result.")]
        public GdtDistanceComputeAnswerBy ComputeAnswerBy
        {
            get
            {
                global::GDTAnalysis.DistanceBetweenState state = DistanceBetweenState;
                return state != null ? (GdtDistanceComputeAnswerBy)state.ComputeAnswerBy : GdtDistanceComputeAnswerBy.Centroid;
            }
            set
            {
                global::GDTAnalysis.DistanceBetweenState state = DistanceBetweenState;
                if (state != null)
                    state.ComputeAnswerBy = (int)value;
            }
        }

        [Description("For an origin feature of size is the dimension the minimum, center or maximum distance.")]
        public GdtDistanceFeatureOfSizeUsage OriginFeatureFosUsage
        {
            get
            {
                global::GDTAnalysis.DistanceBetweenState state = DistanceBetweenState;
                return state != null ? (GdtDistanceFeatureOfSizeUsage)state.OriginFeatureFosUsage : GdtDistanceFeatureOfSizeUsage.Center;
            }
            set
            {
                global::GDTAnalysis.DistanceBetweenState state = DistanceBetweenState;
                if (state != null)
                    state.OriginFeatureFosUsage = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("For a feature of size is the dimension the minimum, center or maximum distance.")]
        public GdtDistanceFeatureOfSizeUsage FeatureFosUsage
        {
            get
            {
                global::GDTAnalysis.DistanceBetweenState state = DistanceBetweenState;
                return state != null ? (GdtDistanceFeatureOfSizeUsage)state.FeatureFosUsage : GdtDistanceFeatureOfSizeUsage.Center;
            }
            set
            {
                global::GDTAnalysis.DistanceBetweenState state = DistanceBetweenState;
                if (state != null)
                    state.FeatureFosUsage = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// The results of the last evaluation: each holds the nominal, the measured distance, the distance out of tolerance, the nominal point x, y, z and the actual point x, y, z.
        /// </summary>
        [Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtDistanceBetweenResultCollection GetResults()
        {
            GdtDistanceBetweenResultCollection results = new GdtDistanceBetweenResultCollection();
            // Builds a new collection on each call from LastResults, so adding to or removing from
            // it does not change the stored results. Value indexes 0, 1 and 2 give nominal,
            // measured and out-of-tolerance distances; Point(r, 3) and Point(r, 6) take the
            // nominal and actual points, each starting at the x entry named in the summary.
            foreach (global::GDTAnalysis.ToleranceResult r in LastResults)
                results.Add(new GdtDistanceBetweenResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1), global::GDTAnalysis.ResultValues.Value(r, 2), global::GDTAnalysis.ResultValues.Point(r, 3), global::GDTAnalysis.ResultValues.Point(r, 6)));
            return results;
        }

        [Description("A string describing the object type")]
        public override string ToString()
        {
            // The display name comes from a resource string, so it follows the loaded resources.
            return Module1.ResourceString("IDS_DISTANCEBETWEEN");
        }

        [Description("Method to return the features that establish the location for this tolerance.")]
        public override GdtObjectCollection GetControllingFeatures()
        {
            // Starts from the base's controlling features and appends the ones reached through the
            // origin feature.
            GdtObjectCollection coll = base.GetControllingFeatures();
            GdtPersistancePairCollection arr = new GdtPersistancePairCollection();

            GdtFeature feat = this.m_pGdtFeature;
            if (feat != null)
            {
                // The key is the decimal text of the COM IUnknown pointer; Release balances the
                // reference taken by GetIUnknownForObject, so only the string is kept.
                IntPtr ptr = Marshal.GetIUnknownForObject(feat);
                arr.Add(new GdtPersistancePair(ptr.ToString(), this.m_pGdtFeature));
                Marshal.Release(ptr);

                // arr, seeded with the origin, is passed in and replaced by what
                // ReferencedFeatures returns.
                arr = this.m_pGdtFeature.ReferencedFeatures(arr);

                GdtObjectCollection col = this.m_pGdtFeature.GetNotRequiredReferenceFeatures();

                int i = 0;
                GdtPersistancePair txt;
                // Each gathered feature is appended unless the origin lists it as not required;
                // for example, if arr holds O, A and B and only B is not required, O and A are
                // added. The Count check keeps the do-while from reading index 0 of an empty list.
                if (0 < arr.Count)
                {
                    do
                    {
                        txt = arr[i];
                        if (!col.Contains((GdtObject)txt.NamedObject))
                        {
                            coll.Add((GdtObject)txt.NamedObject);
                        }
                        i += 1;

                    } while (i < arr.Count);
                }
            }
            return coll;
        }

        [Description("Method to release features referenced by this object.")]
        [ComVisible(false)]
        public override void ReleaseFeatureReferences()
        {
            // Goes through the setter so the native origin is cleared and an AnnotationOrigin
            // event fires before the base drops its own references.
            this.OriginFeature = null;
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
            return base.GetStrings();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection c = base.GetIntegers();
            // These seven names are the ones LoadObject counts, and it stops scanning after seven
            // matches; NormalTo is stored as 1 or 0 and read back as true for any nonzero value.
            c.Add(new GdtPersistancePair("Direction", (int)this.Direction));
            c.Add(new GdtPersistancePair("Dimension", (int)this.Dimension));
            c.Add(new GdtPersistancePair("ComputeAnswerBy", (int)this.ComputeAnswerBy));
            c.Add(new GdtPersistancePair("NormalTo", this.NormalTo ? 1 : 0));
            c.Add(new GdtPersistancePair("OriginFeatureFosUsage", (int)this.OriginFeatureFosUsage));
            c.Add(new GdtPersistancePair("FeatureFosUsage", (int)this.FeatureFosUsage));
            c.Add(new GdtPersistancePair("PatternTreatment", (int)this.PatternTreatment));
            return c;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            return base.GetDoubles();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection features = base.GetFeatures();

            GdtFeature pOriginFeature = this.m_pGdtFeature;
            if (pOriginFeature != null)
            {
                IntPtr ptr = Marshal.GetIUnknownForObject(pOriginFeature);
                // Uses the same pointer-text key as GetControllingFeatures; the origin is appended
                // after whatever the base wrote.
                features.Add(new GdtPersistancePair(ptr.ToString(), this.m_pGdtFeature));
                Marshal.Release(ptr);
            }
            return features;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {


            return base.GetAnnotations();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection robjs = base.GetRelatedObjects();

            // LoadObject reads these two names back and stops after two matches.
            robjs.Add(new GdtPersistancePair("NominalTransform", this.GetNominalTransform()));
            robjs.Add(new GdtPersistancePair("DirectionVector", this.GetDirectionVector()));

            return robjs;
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
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Only the exact current version loads, and the base must also succeed before any
            // setting here is applied.
            if (version != m_version)
            {
                return false;
            }
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return false;
            }

            int talley = 0;
            int i = 0;
            GdtPersistancePair para;
            // Unknown names are skipped, and each match goes through the public setter with its
            // side effects. Duplicates count too, so two Direction entries leave only five more
            // matches before the scan stops. Each value is unboxed as int, so a boxed value of
            // another type throws.
            while ((integers != null) && (i < integers.Count))
            {
                para = integers[i];
                if (para.Name.CompareTo("Direction") == 0)
                {
                    talley += 1;
                    this.Direction = (GdtDistanceBetweenDirection)((int)para.NamedObject);
                }
                else if (para.Name.CompareTo("Dimension") == 0)
                {
                    talley += 1;
                    this.Dimension = (GdtDistanceDimension)((int)para.NamedObject);
                }
                else if (para.Name.CompareTo("ComputeAnswerBy") == 0)
                {
                    talley += 1;
                    this.ComputeAnswerBy = (GdtDistanceComputeAnswerBy)((int)para.NamedObject);
                }
                else if (para.Name.CompareTo("NormalTo") == 0)
                {
                    talley += 1;
                    bool flag = ((int)para.NamedObject) != 0;
                    this.NormalTo = flag;
                }
                else if (para.Name.CompareTo("OriginFeatureFosUsage") == 0)
                {
                    talley += 1;
                    this.OriginFeatureFosUsage = (GdtDistanceFeatureOfSizeUsage)((int)para.NamedObject);
                }
                else if (para.Name.CompareTo("FeatureFosUsage") == 0)
                {
                    talley += 1;
                    this.FeatureFosUsage = (GdtDistanceFeatureOfSizeUsage)((int)para.NamedObject);
                }
                else if (para.Name.CompareTo("PatternTreatment") == 0)
                {
                    talley += 1;
                    this.PatternTreatment = (GdtPatternTreatmentType)((int)para.NamedObject);
                }

                i += 1;
                if (talley >= 7)
                {
                    break;
                }
            }

            // Only features[1] is read: index 0 is skipped, and after one assignment i is 2, so i
            // - 1 >= 1 ends the loop. With fewer than two entries OriginFeature keeps its current
            // value; an entry that is not a GdtFeature sets it to null through the as cast.
            i = 1;
            GdtPersistancePair pair;
            while ((features != null) && (i < features.Count))
            {
                pair = features[i];
                this.OriginFeature = pair.NamedObject as GdtFeature;
                i += 1;
                if ((i - 1) >= 1)
                {
                    break;
                }
            }

            talley = 0;
            i = 0;
            // Entries are matched by name; an object of the wrong type becomes null through as and
            // is still passed to the setter.
            while ((relatedobjects != null) && (i < relatedobjects.Count))
            {
                para = relatedobjects[i];
                if (para.Name.CompareTo("NominalTransform") == 0)
                {
                    talley += 1;
                    this.SetNominalTransform(para.NamedObject as GeoTransform);
                }
                else if (para.Name.CompareTo("DirectionVector") == 0)
                {
                    talley += 1;
                    this.SetDirectionVector(para.NamedObject as GeoUnitVector);
                }

                i += 1;
                if (talley >= 2)
                {
                    break;
                }
            }

            // Returns true even when none of the named entries were present, which leaves those
            // settings at their current values.
            return true;
        }

        [Description("The direction of the dimension tolerance.")]
        [Guid("4BE2C55A-0461-40D9-B261-4E952624AA47")]
        [ComVisible(true)]
        public enum GdtDistanceBetweenDirection
        {
            /// <summary>
            /// None is 0 and is also what Direction reports while no state is attached.
            /// </summary>
            None,
            XAxis,
            YAxis,
            ZAxis,
            SetVector
        }

        [Description("The method used to compute the result.")]
        [ComVisible(true)]
        [Guid("FC5A978D-C4E6-4909-927E-2AC71ABD59C9")]
        public enum GdtDistanceComputeAnswerBy
        {
            Centroid,
            MinMax
        }

        [Description("The direction/method used to compute the dimension.")]
        [Guid("910FB86F-835D-463B-8F7C-546E6DFA3B4C")]
        [ComVisible(true)]
        public enum GdtDistanceDimension
        {
            Dimension1D,
            Dimension2D,
            Dimension3D
        }

        [Guid("23D7FEFE-A70B-4D66-9F6E-61A750026523")]
        [ComVisible(true)]
        [Description("For features of size is the dimension the minimum, center or maximum distance.")]
        public enum GdtDistanceFeatureOfSizeUsage
        {
            Center,
            MinimumSide,
            MaximumSide
        }

        #region destructor stuff

        /// <summary>
        /// In both paths the local release runs first and the base dispose runs in a finally, so
        /// the base is disposed even if the release throws; the return inside the try still lets
        /// the finally run.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeManaged();
                    return;
                }
                finally
                {
                    base.Dispose(true);
                }
            }

            try
            {
                this.ReleaseResources();
            }
            finally
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Releases the native distance between with the size it was allocated with.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            // The field is cleared before the release call, so a second dispose passes null to
            // ReleaseObject instead of the already released pointer; 672 matches the allocation
            // size.
            CGDTDistanceBetween* p = this.m_pCGDTDistanceBetween;
            this.m_pCGDTDistanceBetween = null;
            Module1.ReleaseObject(p, 672UL);
        }

        private void DisposeManaged()
        {
            this.ReleaseResources();
        }

        #endregion

    }
}
