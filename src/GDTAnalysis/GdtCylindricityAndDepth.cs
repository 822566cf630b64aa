/*
 * Wraps native cylindricity and depth tolerance objects for COM and .NET callers, and defines
 * result collections for depth and diameter results. Each tolerance constructor allocates a native
 * object of a fixed byte size, constructs it and hands it to its base class; Release later frees
 * it with that same size. Several accessors go through a state view of the native object that is
 * null while detached, and they then fall back to a default or skip the write. Persistence writes
 * named integer, double and feature pairs, and LoadObject reads the same names back after checking
 * the version and loading the base.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    [Description("A cylindricity tolerance object.")]
    [Guid("17A6FEE4-A53D-47C8-A0CE-E7B9BA1D1743")]
    [CLSCompliant(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public partial class GdtCylindricity : GdtGeometricTolerance, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Native object owned by this wrapper: set by the constructor and cleared by Release. It
        /// is null if the allocation returned null.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTCylindricity* m_pCGDTCylindricity;

        public unsafe GdtCylindricity()
        {
            // Tracks whether the whole constructor finished. If anything throws before the end,
            // the outer finally disposes the base for the half-built wrapper.
            bool local_constructed = false;
            try
            {
                global::GDTAnalysis.CGDTCylindricity* local__this;
                // 520 is the byte count of the native cylindricity. The same number is passed to
                // delete below and to ReleaseObject, and all three must stay equal.
                global::GDTAnalysis.CGDTCylindricity* local_memory = (global::GDTAnalysis.CGDTCylindricity*)Module1.@new(520ul);
                bool local_initialized = false;
                // If ConstructCylindricity throws, local_initialized stays false and the raw
                // memory is deleted before the exception leaves. On success the pointer passes to
                // the field.
                try
                {
                    if (local_memory != null)
                    {
                        local__this = Module1.ConstructCylindricity(local_memory);
                    }

                    else
                    {
                        local__this = null;
                    }
                    local_initialized = true;
                }

                finally
                {
                    if (!local_initialized)
                    {
                        Module1.delete(local_memory, 520ul);
                    }
                }

                this.m_pCGDTCylindricity = local__this;
                // The base class gets the same pointer, viewed through the geometric tolerance
                // interface. A null pointer from a failed allocation is passed on as null.
                this.SetGeometricTolerance((global::GDTAnalysis.IGDTGeometricTolerance*)local__this);
                local_constructed = true;
            }

            finally
            {
                if (!local_constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// The state of the attached native cylindricity, null while detached.
        /// </summary>
        private unsafe global::GDTAnalysis.CylindricityState CylindricityState
        {
            get { return Module1.GetState<global::GDTAnalysis.CylindricityState>(this.m_pCGDTCylindricity); }
        }

        [Description("The method used to evaluate the tolerance.")]
        public GdtCylindricityEvalTech CylindricityEvaluationTechnique
        {
            get
            {
                global::GDTAnalysis.CylindricityState state = CylindricityState;
                // A detached wrapper reports MinimumSeparation (0). The stored int is cast without
                // a range check, so an unknown number comes back as an unnamed enum value.
                return state != null ? (GdtCylindricityEvalTech)state.EvaluationTechnique : GdtCylindricityEvalTech.MinimumSeparation;
            }
            set
            {
                global::GDTAnalysis.CylindricityState state = CylindricityState;
                // Writes while detached are dropped. LoadObject on a detached wrapper therefore
                // leaves the technique at its default.
                if (state != null)
                    state.EvaluationTechnique = (int)value;
            }
        }

        /// <summary>
        /// The results of the last evaluation: each holds the measured deviation and the solved cylinder x, y, z, i, j, k, r.
        /// </summary>
        [Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtCylindricityResultCollection GetResults()
        {
            // A new collection is built on every call, so adding to it does not touch the native
            // results. While detached it stays empty.
            GdtCylindricityResultCollection results = new GdtCylindricityResultCollection();
            global::GDTAnalysis.CylindricityState state = CylindricityState;
            if (state != null)
            {
                foreach (global::GDTAnalysis.ToleranceResult r in state.Results)
                    results.Add(new GdtCylindricityResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Cylinder(r, 1), global::GDTAnalysis.ResultValues.Value(r, 0)));
            }
            return results;
        }

        [ComVisible(false)]
        public override int GetVersion()
        {
            // Saved with the object. LoadObject rejects any stream whose version differs from
            // this.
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
            // Base integers come first. The technique is appended as its int under the key
            // EvalTech, for example LeastSquares as 3, and LoadObject looks for that exact key.
            GdtPersistancePairCollection local__result = base.GetIntegers();
            ValueType local_value = (int)this.CylindricityEvaluationTechnique;
            local__result.Add(new GdtPersistancePair("EvalTech", local_value));
            return local__result;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection local__result = base.GetDoubles();
            // Tolerance is boxed as a double. LoadObject unboxes it with a double cast, so the
            // stored type must stay double.
            ValueType local_value = this.Tolerance;
            local__result.Add(new GdtPersistancePair("Tolerance", local_value));
            return local__result;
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
            // Only an exact match with m_version (1) is accepted. Any other version returns false
            // before anything is loaded.
            if (version != m_version)
            {
                return false;
            }

            // Base fields load first. If that fails, nothing in this class is changed.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return false;
            }

            int local_found = 0;
            int local_nIndex0 = 0;
            // Finds the first pair named EvalTech and stops after it. A missing pair keeps the
            // current technique and is not an error, and a null collection is skipped.
            while (integers != null && local_nIndex0 < integers.Count)
            {
                GdtPersistancePair local_pThePair0 = integers[local_nIndex0];
                if (local_pThePair0.Name.CompareTo("EvalTech") == 0)
                {
                    local_found++;
                    // The boxed value must be an int, or the unboxing cast throws
                    // InvalidCastException. For example, a stored 4 becomes LeastSquaresInternal.
                    this.CylindricityEvaluationTechnique = (GdtCylindricityEvalTech)(int)local_pThePair0.NamedObject;
                }
                local_nIndex0++;
                if (local_found >= 1)
                {
                    break;
                }
            }

            local_found = 0;
            int local_nIndex = 0;
            // Same single-hit scan over doubles for Tolerance. The method returns true even when
            // neither key was found.
            while (doubles != null && local_nIndex < doubles.Count)
            {
                GdtPersistancePair local_pThePair = doubles[local_nIndex];
                if (local_pThePair.Name.CompareTo("Tolerance") == 0)
                {
                    local_found++;
                    this.Tolerance = (double)local_pThePair.NamedObject;
                }
                local_nIndex++;
                if (local_found >= 1)
                {
                    break;
                }
            }

            return true;
        }

        [Description("A string describing the object type")]
        public override string ToString()
        {
            // The display text comes from the resource table, so it follows the resource entry and
            // not the class name.
            return Module1.ResourceString("IDS_CYLINDRICITY");
        }

        private void Destroy()
        {
            this.Release();
        }

        /// <summary>
        /// Releases the native cylindricity with the size it was allocated with.
        /// </summary>
        private unsafe void Release()
        {
            // The field is cleared before ReleaseObject runs, so the wrapper no longer points at
            // the memory even if that call throws. The size must match the 520 used in the
            // constructor.
            global::GDTAnalysis.CGDTCylindricity* p = this.m_pCGDTCylindricity;
            this.m_pCGDTCylindricity = null;
            Module1.ReleaseObject(p, 520ul);
        }

        protected override void Dispose(bool disposing)
        {
            // Both paths free the native object. The finally blocks make sure the base is disposed
            // with the same flag even if the release throws.
            if (disposing)
            {
                try
                {
                    this.Destroy();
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
                    this.Release();
                }

                finally
                {
                    base.Dispose(false);
                }
            }
        }

        /// <summary>
        /// Raising this makes every stream saved with version 1 fail to load through LoadObject.
        /// </summary>
        private static int m_version = 1;

        [Guid("4250DDA1-39AE-46BA-AD6D-8D0EA88913BA")]
        [ComVisible(true)]
        [Description("The method used to evaluate the tolerance.")]
        public enum GdtCylindricityEvalTech
        {
            /// <summary>
            /// These numbers are saved as ints under EvalTech and passed as ints to the native
            /// state, so existing values must not change.
            /// </summary>
            MinimumSeparation = 0,
            MinimumSeparationInternal = 1,
            MinimumSeparationExternal = 2,
            LeastSquares = 3,
            LeastSquaresInternal = 4,
            LeastSquaresExternal = 5,
            MinimumCircumscribe = 6,
            MaximumInscribe = 7,
        }
    }

    /// <summary>
    /// Typed view over CollectionBase's InnerList for depth results. GdtDepth.GetResults fills a
    /// fresh one on each call.
    /// </summary>
    [Guid("019E42C8-89CB-4981-B3E3-AB8281E9A2ED")]
    [Description("A collection of depth tolerance result objects.")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
    public class GdtDepthResultCollection : CollectionBase, IDisposable
    {
        [Description("A GDT Depth result collection constructor.")]
        public GdtDepthResultCollection()
        {
        }

        [Description("Retrieves a specific depth result from the collection by index.")]
        public GdtDepthResult this[int index]
        {
            get
            {
                // An index outside 0..Count-1 throws ArgumentOutOfRangeException from the
                // underlying ArrayList.
                return (GdtDepthResult)this.InnerList[index];
            }
        }

        [Description("Will add a depth result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the depth object.")]
        public int Add(GdtDepthResult obj)
        {
            // Returns the new item's index. The list accepts null and duplicates.
            return this.InnerList.Add(obj);
        }

        [Description("Returns the index of a given depth result object.")]
        public int IndexOf(GdtDepthResult value)
        {
            // Uses Equals and returns -1 when the result is absent.
            return this.InnerList.IndexOf(value);
        }

        [Description("Returns true if the given depth result object is in the collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Contains(GdtDepthResult value)
        {
            return this.InnerList.Contains(value);
        }

        private void Destroy()
        {
            this.Release();
        }

        /// <summary>
        /// Holds nothing to free, so Dispose leaves the contained results undisposed and still in
        /// the list.
        /// </summary>
        private void Release()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Destroy();
            }

            else
            {
                this.Release();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// One depth result, with values fixed at construction and exposed read-only.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("7FBB9FAB-A7CB-4F81-83A1-998CE5C91A11")]
    [ComVisible(true)]
    [Description("A depth tolerance result object.")]
    [CLSCompliant(true)]
    public class GdtDepthResult : IDisposable
    {
        private GdtFeature m_pFeature;
        private double m_dMeasuredResult;
        private double m_dDistanceOutOfTol;

        /// <summary>
        /// No validation is done: a null feature and any double, NaN included, are stored as given.
        /// </summary>
        public GdtDepthResult(GdtFeature feat, double measuredResult, double distanceOutOfTol)
        {
            this.m_pFeature = feat;
            this.m_dMeasuredResult = measuredResult;
            this.m_dDistanceOutOfTol = distanceOutOfTol;
        }

        [Description("The feature used to compute the depth result.")]
        public GdtFeature Feature
        {
            get
            {
                return this.m_pFeature;
            }
        }

        [Description("The measured depth result for this feature.")]
        public double MeasuredResult
        {
            get
            {
                return this.m_dMeasuredResult;
            }
        }

        [Description("The measured distance out of tolerance for this feature.")]
        public double DistanceOutOfTol
        {
            get
            {
                return this.m_dDistanceOutOfTol;
            }
        }

        private void Destroy()
        {
            this.Release();
        }

        private void Release()
        {
            // Dropping the feature reference is the only cleanup. After Dispose, Feature returns
            // null while both numbers stay readable.
            this.m_pFeature = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Destroy();
            }

            else
            {
                this.Release();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("D95B3103-0DA5-459B-9153-FFD14533F4EE")]
    [ComVisible(true)]
    [Description("A depth dimension tolerance object.")]
    [CLSCompliant(true)]
    public partial class GdtDepth : GdtDimensionTolerance, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Native depth owned by this wrapper, managed the same way as the cylindricity pointer:
        /// allocated in the constructor and cleared by Release.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTDepth* m_pCGDTDepth;
        /// <summary>
        /// May be null. LoadObject sets it, and GetFeatures and ReferencedFeatures write it back
        /// out.
        /// </summary>
        private GdtFeature m_pGdtReferenceFeature;

        public unsafe GdtDepth()
        {
            bool local_constructed = false;
            try
            {
                global::GDTAnalysis.CGDTDepth* local__this;
                // 392 is the byte count of the native depth. It must match the delete call below
                // and ReleaseObject in Release.
                global::GDTAnalysis.CGDTDepth* local_memory = (global::GDTAnalysis.CGDTDepth*)Module1.@new(392ul);
                bool local_initialized = false;
                try
                {
                    if (local_memory != null)
                    {
                        local__this = Module1.ConstructDepth(local_memory);
                    }

                    else
                    {
                        local__this = null;
                    }
                    local_initialized = true;
                }

                finally
                {
                    if (!local_initialized)
                    {
                        Module1.delete(local_memory, 392ul);
                    }
                }

                this.m_pCGDTDepth = local__this;
                // The base class gets the pointer through the dimension tolerance interface. If
                // this throws, the outer finally disposes the base.
                this.SetDimensionTolerance((global::GDTAnalysis.IGDTDimensionTolerance*)local__this);
                local_constructed = true;
            }

            finally
            {
                if (!local_constructed)
                {
                    base.Dispose(true);
                }
            }
        }

        [Description("The reference sub feature for the tolerance.")]
        public GdtFeature ReferenceFeature
        {
            get
            {
                return this.m_pGdtReferenceFeature;
            }
        }

        [Description("True if the tolerance is for the thread depth.")]
        public unsafe bool IsThreadDepth
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                global::GDTAnalysis.CGDTDepth* local__this;
                bool local__result = true;
                local__this = this.m_pCGDTDepth;
                if (local__this != null)
                {
                    // The getter asks the native object directly, while the setter goes through
                    // DepthState.
                    local__result = Module1.GetIsThreadDepth((global::GDTAnalysis.IGDTDepth*)local__this);
                }
                return local__result;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                // Writes are dropped while detached, yet the change event is still raised. Because
                // LoadObject calls this setter, loading also raises it.
                global::GDTAnalysis.DepthState state = DepthState;
                if (state != null)
                    state.IsThreadDepth = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// The state of the attached native depth, null while detached.
        /// </summary>
        private unsafe global::GDTAnalysis.DepthState DepthState
        {
            get { return Module1.GetState<global::GDTAnalysis.DepthState>(this.m_pCGDTDepth); }
        }

        /// <summary>
        /// The results of the last evaluation: each holds the measured depth and the distance out of tolerance.
        /// </summary>
        [Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtDepthResultCollection GetResults()
        {
            GdtDepthResultCollection results = new GdtDepthResultCollection();
            // Value index 0 becomes the measured depth and index 1 the distance out of tolerance.
            // Swapping the indexes swaps the two properties.
            foreach (global::GDTAnalysis.ToleranceResult r in LastResults)
                results.Add(new GdtDepthResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1)));
            return results;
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
            GdtPersistancePairCollection local__result = base.GetIntegers();
            // Stored as 1 or 0 because the pair list holds integers. LoadObject treats any nonzero
            // value as true.
            ValueType local_value = this.IsThreadDepth ? 1 : 0;
            local__result.Add(new GdtPersistancePair("IsThreadDepth", local_value));
            return local__result;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            return base.GetDoubles();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection local__result = base.GetFeatures();
            GdtFeature local_feature = this.m_pGdtReferenceFeature;
            if (local_feature != null)
            {
                // The key is the numeric text of the feature's IUnknown pointer, giving one key
                // per COM object. Marshal.Release balances the reference count added by
                // GetIUnknownForObject.
                IntPtr local_unknown = Marshal.GetIUnknownForObject(local_feature);
                local__result.Add(new GdtPersistancePair(local_unknown.ToString(), this.m_pGdtReferenceFeature));
                Marshal.Release(local_unknown);
            }
            return local__result;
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
            // Base references are collected first. The loop then stops at the first pair whose
            // object equals the reference feature.
            current = base.ReferencedFeatures(current);
            if (this.m_pGdtReferenceFeature != null)
            {
                bool local_found = false;
                int local_nIndex = 0;
                while (local_nIndex < current.Count)
                {
                    if (current[local_nIndex].NamedObject.Equals(this.m_pGdtReferenceFeature))
                    {
                        local_found = true;
                    }
                    local_nIndex++;
                    if (local_found)
                    {
                        break;
                    }
                }

                IntPtr local_unknown = Marshal.GetIUnknownForObject(this.m_pGdtReferenceFeature);
                current.Add(new GdtPersistancePair(local_unknown.ToString(), this.m_pGdtReferenceFeature));
                Marshal.Release(local_unknown);
                // The reference feature's own references are gathered only when it was not already
                // in the list, so a feature already present is not walked again.
                if (!local_found)
                {
                    current = this.m_pGdtReferenceFeature.ReferencedFeatures(current);
                }
            }
            return current;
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
            {
                return false;
            }

            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return false;
            }

            // Finds the first IsThreadDepth pair and stops. A missing pair leaves the flag
            // unchanged.
            int local_found = 0;
            int local_nIndex = 0;
            while (integers != null && local_nIndex < integers.Count)
            {
                GdtPersistancePair local_pThePair0 = integers[local_nIndex];
                if (local_pThePair0.Name.CompareTo("IsThreadDepth") == 0)
                {
                    local_found++;
                    // Any nonzero int reads as true. For example, 1 gives true and 0 gives false.
                    this.IsThreadDepth = (int)local_pThePair0.NamedObject != 0;
                }
                local_nIndex++;
                if (local_found >= 1)
                {
                    break;
                }
            }

            // Starts at index 1 and breaks after one pass, so only the second feature pair is
            // read. With fewer than two pairs, the reference feature keeps its current value.
            int local_nIndex0 = 1;
            while (features != null && local_nIndex0 < features.Count)
            {
                GdtPersistancePair local_pThePair = features[local_nIndex0];
                // A pair whose object is not a GdtFeature yields null here, and that null is also
                // passed to the native side.
                this.m_pGdtReferenceFeature = local_pThePair.NamedObject as GdtFeature;
                unsafe
                {
                    global::GDTAnalysis.DepthState depthState = Module1.GetState<global::GDTAnalysis.DepthState>(this.m_pCGDTDepth);
                    if (depthState != null)
                    {
                        // The native depth is pointed at the feature's own native state, keeping
                        // the managed and native references in step. While detached, only the
                        // managed field changes.
                        depthState.ReferenceFeature = this.m_pGdtReferenceFeature != null ? Module1.GetState<global::GDTAnalysis.FeatureState>(this.m_pGdtReferenceFeature.GetNativePointer()) : null;
                    }
                }
                local_nIndex0++;
                if (local_nIndex0 - 1 >= 1)
                {
                    break;
                }
            }

            return true;
        }

        [Description("A string describing the object type")]
        public override string ToString()
        {
            // The display text is looked up in resources like the cylindricity name.
            return Module1.ResourceString("IDS_DEPTH");
        }

        private void Destroy()
        {
            this.Release();
        }

        /// <summary>
        /// Releases the native depth with the size it was allocated with.
        /// </summary>
        private unsafe void Release()
        {
            // The field is cleared before the release call. The size 392 must equal the
            // constructor's allocation.
            global::GDTAnalysis.CGDTDepth* p = this.m_pCGDTDepth;
            this.m_pCGDTDepth = null;
            Module1.ReleaseObject(p, 392ul);
        }

        protected override void Dispose(bool disposing)
        {
            // Both branches free the native depth. The finally blocks make sure the base is
            // disposed even if the release throws.
            if (disposing)
            {
                try
                {
                    this.Destroy();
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
                    this.Release();
                }

                finally
                {
                    base.Dispose(false);
                }
            }
        }

        /// <summary>
        /// Raising this makes streams saved with version 1 fail in LoadObject.
        /// </summary>
        private static int m_version = 1;
    }

    /// <summary>
    /// Typed view over CollectionBase's InnerList for diameter results, with the same indexer, add
    /// and lookup rules as the depth collection.
    /// </summary>
    [Description("A collection of diameter tolerance result objects.")]
    [Guid("0444F2A7-0EE3-40D9-BE56-5769878B3BED")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
    public class GdtDiameterResultCollection : CollectionBase, IDisposable
    {
        public GdtDiameterResultCollection()
        {
        }

        [Description("Retrieves a specific diameter result from the collection by index.")]
        public GdtDiameterResult this[int index]
        {
            get
            {
                // An out-of-range index throws ArgumentOutOfRangeException.
                return (GdtDiameterResult)this.InnerList[index];
            }
        }

        [Description("Will add a diameter result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the diameter object.")]
        public int Add(GdtDiameterResult obj)
        {
            // Appends and returns the new index. Null and duplicates are accepted.
            return this.InnerList.Add(obj);
        }

        [Description("Returns the index of a given diameter result object.")]
        public int IndexOf(GdtDiameterResult value)
        {
            return this.InnerList.IndexOf(value);
        }

        [Description("Returns true if the given diameter result object is in the collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Contains(GdtDiameterResult value)
        {
            return this.InnerList.Contains(value);
        }

        private void Destroy()
        {
            this.Release();
        }

        /// <summary>
        /// Nothing to free. Disposing the collection does not dispose or remove its items.
        /// </summary>
        private void Release()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Destroy();
            }

            else
            {
                this.Release();
            }
        }

        public void Dispose()
        {
            // Calling Dispose more than once is harmless because Release holds no state.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
