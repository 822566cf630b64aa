/*
 * Wraps a native angle-between-circular tolerance object and exposes it as a COM-visible GDT
 * dimension tolerance. The constructor allocates the 480-byte native object and hands it to the
 * base class. The supplement flag, pattern type and plane vectors are read and written through the
 * native state found from that pointer. Once the pointer is null, each accessor falls back to a
 * default or does nothing. Origin and center features are kept as managed references and mirrored
 * into the native state. The persistence overrides write these values into named pair collections,
 * and LoadObject reads them back in the same shape.
 */
namespace MidaVex.GdtAnalysis {
    using MidaVex.Geometry;
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    
    
    [Description("An angle between dimension object.")]
    [CLSCompliant(true)]
    [Guid("FFECC8BF-AC0C-461a-9935-5875EFDC359C")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public partial class GdtAngleBetweenCircular : GdtDimensionTolerance, ICloneable, IGdtPersistance {
        
        /// <summary>
        /// The owned native object, set once in the constructor and nulled by ReleaseUnmanaged;
        /// after that, every state accessor sees null and treats the object as detached.
        /// </summary>
        [ComVisible(false)]
        private unsafe global::GDTAnalysis.CGDTAngleBetweenCircular* m_pCGDTAngleBetweenCircular;
        
        /// <summary>
        /// The persistence version returned by GetVersion; LoadObject refuses data saved with any
        /// other value, so raising it makes earlier saved data fail to load.
        /// </summary>
        [ComVisible(false)]
        private static int m_version = 1;
        
        /// <summary>
        /// The managed reference to the origin feature; the native state holds that feature's
        /// native state separately, and the OriginFeature setter keeps the two in step.
        /// </summary>
        [ComVisible(false)]
        private GdtFeature m_pGdtOriginFeature;
        
        /// <summary>
        /// The managed reference to the center feature, kept in step with the native state by the
        /// CenterFeature setter in the same way as the origin.
        /// </summary>
        private GdtFeature m_pGdtCenterFeature;
        
        public unsafe GdtAngleBetweenCircular() : 
                base() {
            bool flag = false;
            try {
                this.m_pGdtOriginFeature = null;
                this.m_pGdtCenterFeature = null;
                global::GDTAnalysis.CGDTAngleBetweenCircular* ptr;
                // Raw allocation of 480 bytes; the same size is passed to delete here and to
                // ReleaseObject on release, so the three sizes stay equal.
                global::GDTAnalysis.CGDTAngleBetweenCircular* ptr2 = ((global::GDTAnalysis.CGDTAngleBetweenCircular*)(Module1.@new(480ul)));
                bool flag2 = false;
                try {
                    if ((ptr2 != null)) {
                        // If the native constructor throws, flag2 stays false and the finally
                        // frees the raw block so it does not leak; a null allocation leaves ptr
                        // null and the object detached.
                        ptr = Module1.ConstructAngleBetweenCircular(ptr2);
                    }
                    else {
                        ptr = null;
                    }
                    flag2 = true;
                }
                finally {
                    if (!flag2) {
                        Module1.delete(ptr2, 480ul);
                    }
                }
                this.m_pCGDTAngleBetweenCircular = ptr;
                // Gives the base class the same native object, seen as a dimension tolerance, so
                // base members act on this object's native state too.
                this.SetDimensionTolerance(((global::GDTAnalysis.IGDTDimensionTolerance*)(ptr)));
                flag = true;
            }
            finally {
                // Any exception after allocation arrives here with flag still false, and the base
                // is disposed before the exception leaves the constructor.
                if ((flag == false)) {
                    base.Dispose(true);
                }
            }
        }
        
        [Description("The origin feature for the tolerance.")]
        public unsafe GdtFeature OriginFeature {
            get {
                return this.m_pGdtOriginFeature;
            }
            set {
                // The native angle gets the feature's native object too, so evaluation uses the
                // same feature.
                this.m_pGdtOriginFeature = value;
                global::GDTAnalysis.AngleBetweenCircularState state = this.AngleBetweenCircularState;
                if ((state != null)) {
                    // A null value clears the native link as well; otherwise the feature's own
                    // native state is looked up from its native pointer.
                    state.OriginFeature = ((value != null) ? Module1.GetState<global::GDTAnalysis.FeatureState>(value.GetNativePointer()) : null);
                }
                // Raised even when detached and no state was written; ReleaseFeatureReferences
                // also triggers it by assigning null.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationOrigin));
            }
        }
        
        [Description("The origin feature for the tolerance.")]
        public unsafe GdtFeature CenterFeature {
            get {
                return this.m_pGdtCenterFeature;
            }
            set {
                // The native angle gets the feature's native object too, so evaluation uses the
                // same feature.
                this.m_pGdtCenterFeature = value;
                global::GDTAnalysis.AngleBetweenCircularState state = this.AngleBetweenCircularState;
                if ((state != null)) {
                    state.CenterFeature = ((value != null) ? Module1.GetState<global::GDTAnalysis.FeatureState>(value.GetNativePointer()) : null);
                }
                // Raised with the same origin action as OriginFeature, so listeners cannot tell a
                // center change from an origin change by the action alone.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationOrigin));
            }
        }
        
        [Description("True if the supplement to the angle should be evaluated.")]
        public unsafe bool Supplement {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get {
                global::GDTAnalysis.CGDTAngleBetweenCircular* ptr;
                // A detached object reports true, not false.
                bool result = true;
                ptr = this.m_pCGDTAngleBetweenCircular;
                if ((ptr != null)) {
                    result = Module1.GetSupplement(((global::GDTAnalysis.IGDTAngleBetweenCircular*)(ptr)));
                }
                return result;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set {
                global::GDTAnalysis.AngleBetweenCircularState state = this.AngleBetweenCircularState;
                if ((state != null)) {
                    state.Supplement = value;
                }
                // Raised as a parameter change even when the object is detached and nothing was
                // stored.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }
        
        /// <summary>
        /// The state of the attached native angle, null while detached.
        /// </summary>
        private unsafe global::GDTAnalysis.AngleBetweenCircularState AngleBetweenCircularState {
            get {
                return Module1.GetState<global::GDTAnalysis.AngleBetweenCircularState>(this.m_pCGDTAngleBetweenCircular);
            }
        }
        
        [Description("Whether or not to use basline dimensioning or chain dimensioning.")]
        public GdtPatternDimensionType PatternDimensionType {
            get {
                global::GDTAnalysis.AngleBetweenCircularState state = this.AngleBetweenCircularState;
                // The native int is cast straight to the enum; a detached object reports Baseline.
                return ((state != null) ? ((GdtPatternDimensionType)(state.PatternDimensionType)) : GdtPatternDimensionType.Baseline);
            }
            set {
                global::GDTAnalysis.AngleBetweenCircularState state = this.AngleBetweenCircularState;
                if ((state != null)) {
                    // Stored as its int value, 0 for Baseline or 1 for Chain.
                    state.PatternDimensionType = ((int)(value));
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }
        
        [Description("Method to get the nominal vector of the plane the angles are measured in.")]
        public GeoUnitVector GetNomPlaneVector() {
            global::GDTAnalysis.AngleBetweenCircularState state = this.AngleBetweenCircularState;
            // Null when detached; otherwise StateVector converts the native vector into a new
            // GeoUnitVector.
            return ((state != null) ? global::GDTAnalysis.StateVector.To(state.NomPlaneVector) : null);
        }
        
        [Description("Method to set the nominal vector of the plane the angles are measured in.")]
        public void SetNomPlaneVector(GeoUnitVector vector) {
            global::GDTAnalysis.AngleBetweenCircularState state = this.AngleBetweenCircularState;
            if ((state != null)) {
                state.NomPlaneVector = global::GDTAnalysis.StateVector.From(vector);
            }
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
        }
        
        [Description("Method to get the actual vector of the plane the angles are measured in.")]
        public GeoUnitVector GetActPlaneVector() {
            global::GDTAnalysis.AngleBetweenCircularState state = this.AngleBetweenCircularState;
            return ((state != null) ? global::GDTAnalysis.StateVector.To(state.ActPlaneVector) : null);
        }
        
        [Description("Method to set the actual vector of the plane the angles are measured in.")]
        public void SetActPlaneVector(GeoUnitVector vector) {
            global::GDTAnalysis.AngleBetweenCircularState state = this.AngleBetweenCircularState;
            if ((state != null)) {
                // Only the native state is updated; unlike SetNomPlaneVector, no nominal-modified
                // event is raised for the actual vector.
                state.ActPlaneVector = global::GDTAnalysis.StateVector.From(vector);
            }
        }
        
        [Description("Method to return the features that establish the location for this tolerance.")]
        public override GdtObjectCollection GetControllingFeatures() {
            // Starts from the base's controlling features and appends the features reached from
            // the origin and then from the center.
            GdtObjectCollection result = base.GetControllingFeatures();
            GdtPersistancePairCollection pairs = new GdtPersistancePairCollection();
            GdtFeature origin = this.m_pGdtOriginFeature;
            if ((origin != null)) {
                GdtPersistancePair pair;
                GdtObjectCollection notrequired;
                // The feature's IUnknown address, as a string, names its pair; Release balances
                // the reference count that GetIUnknownForObject added, and the string serves only
                // as an identifier.
                IntPtr pUnk = Marshal.GetIUnknownForObject(origin);
                pairs.Add(new GdtPersistancePair(pUnk.ToString(), this.m_pGdtOriginFeature));
                Marshal.Release(pUnk);
                // ReferencedFeatures takes the collection gathered so far and returns it with the
                // features this one depends on; each is added to result unless the feature lists
                // it as not required.
                pairs = this.m_pGdtOriginFeature.ReferencedFeatures(pairs);
                notrequired = this.m_pGdtOriginFeature.GetNotRequiredReferenceFeatures();
                for (int index = 0; (index < pairs.Count); index = (index + 1)) {
                    pair = pairs[index];
                    if ((notrequired.Contains((GdtObject)pair.NamedObject) == false)) {
                        result.Add((GdtObject)pair.NamedObject);
                    }
                }
            }
            GdtFeature center = this.m_pGdtCenterFeature;
            if ((center != null)) {
                GdtPersistancePair pair_0;
                GdtObjectCollection notrequired_0;
                IntPtr pUnk_0 = Marshal.GetIUnknownForObject(center);
                pairs.Add(new GdtPersistancePair(pUnk_0.ToString(), this.m_pGdtCenterFeature));
                Marshal.Release(pUnk_0);
                // The center feature is expanded and filtered the same way as the origin.
                pairs = this.m_pGdtCenterFeature.ReferencedFeatures(pairs);
                notrequired_0 = this.m_pGdtCenterFeature.GetNotRequiredReferenceFeatures();
                for (int index_0 = 0; (index_0 < pairs.Count); index_0 = (index_0 + 1)) {
                    pair_0 = pairs[index_0];
                    if ((notrequired_0.Contains((GdtObject)pair_0.NamedObject) == false)) {
                        result.Add((GdtObject)pair_0.NamedObject);
                    }
                }
            }
            return result;
        }
        
        [ComVisible(false)]
        [Description("Method to release features referenced by this object.")]
        public override void ReleaseFeatureReferences() {
            // Assigning null through the properties clears the native links too and raises an
            // origin-change event for each, before the base releases its own references.
            this.OriginFeature = null;
            this.CenterFeature = null;
            base.ReleaseFeatureReferences();
        }
        
        [ComVisible(false)]
        public override int GetVersion() {
            return m_version;
        }
        
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings() {
            return base.GetStrings();
        }
        
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers() {
            GdtPersistancePairCollection result = base.GetIntegers();
            // Stored as 0 or 1, and LoadObject treats any nonzero value as true; the pair names
            // must match the ones LoadObject looks for.
            ValueType supplmement = Convert.ToInt32(this.Supplement);
            result.Add(new GdtPersistancePair("Supplement", supplmement));
            // The enum is stored by its int value, 0 for Baseline or 1 for Chain.
            ValueType patterndimensiontype = ((int)(this.PatternDimensionType));
            result.Add(new GdtPersistancePair("PatternDimensionType", patterndimensiontype));
            return result;
        }
        
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles() {
            return base.GetDoubles();
        }
        
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures() {
            GdtPersistancePairCollection result = base.GetFeatures();
            // Origin is appended before center, after the base's features; LoadObject reads them
            // back by position, not by name.
            if ((this.m_pGdtOriginFeature != null)) {
                IntPtr pUnk = Marshal.GetIUnknownForObject(this.m_pGdtOriginFeature);
                result.Add(new GdtPersistancePair(pUnk.ToString(), this.m_pGdtOriginFeature));
                Marshal.Release(pUnk);
            }
            if ((this.m_pGdtCenterFeature != null)) {
                IntPtr pUnk_0 = Marshal.GetIUnknownForObject(this.m_pGdtCenterFeature);
                result.Add(new GdtPersistancePair(pUnk_0.ToString(), this.m_pGdtCenterFeature));
                Marshal.Release(pUnk_0);
            }
            return result;
        }
        
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations() {
            return base.GetAnnotations();
        }
        
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects() {
            GdtPersistancePairCollection result = base.GetRelatedObjects();
            // Both vectors are null when detached; LoadObject finds them by name and passes them
            // back to the setters.
            result.Add(new GdtPersistancePair("NomPlaneVector", this.GetNomPlaneVector()));
            result.Add(new GdtPersistancePair("ActPlaneVector", this.GetActPlaneVector()));
            return result;
        }
        
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current) {
            return base.ReferencedFeatures(current);
        }
        
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current) {
            return base.ReferencedAnnotations(current);
        }
        
        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects) {
            // Data saved with any other version is refused before anything is changed.
            if ((version != m_version)) {
                return false;
            }
            if ((base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)) {
                return false;
            }
            int num = 0;
            GdtPersistancePair pair;
            // Each recognised name is applied through its property setter, so each raises its own
            // event. Unknown names are skipped, a missing name leaves the current value, and the
            // loop stops after two recognised entries.
            for (int index = 0; ((integers != null) 
                        && (index < integers.Count)); index = (index + 1)) {
                pair = integers[index];
                if ((pair.Name.CompareTo("Supplement") == 0)) {
                    num = (num + 1);
                    this.Supplement = ((int)(pair.NamedObject) != 0);
                }
                else if ((pair.Name.CompareTo("PatternDimensionType") == 0)) {
                    num = (num + 1);
                    this.PatternDimensionType = ((GdtPatternDimensionType)((int)(pair.NamedObject)));
                }
                if ((num >= 2)) {
                    break;
                }
            }
            num = 0;
            // Entry 0 is skipped, and entries 1 and 2 become origin and center in that order. With
            // three entries, both are set from the list. With exactly two, index 1 sets the
            // origin, the loop ends at index 2, and the check below sets the center.
            int index_0 = 1;
            for (; ((((features != null) 
                        && (index_0 < features.Count)) 
                        && (num < 2)) == true); ) {
                GdtPersistancePair pair_0 = features[index_0];
                num = (num + 1);
                if ((num == 1)) {
                    // The as cast yields null for an entry that is not a GdtFeature, which clears
                    // the origin.
                    this.OriginFeature = (pair_0.NamedObject as GdtFeature);
                    index_0 = (index_0 + 1);
                }
                else {
                    this.CenterFeature = (pair_0.NamedObject as GdtFeature);
                    index_0 = (index_0 + 1);
                    if ((num >= 2)) {
                        break;
                    }
                }
            }
            // With exactly two entries, the center is taken from the base Feature instead of from
            // the list.
            if (((features != null) 
                        && (features.Count == 2))) {
                this.CenterFeature = this.Feature;
            }
            num = 0;
            // Plane vectors are matched by name like the integers; an entry of another type
            // reaches the setter as null through the as cast.
            for (int index_1 = 0; ((relatedobjects != null) 
                        && (index_1 < relatedobjects.Count)); index_1 = (index_1 + 1)) {
                pair = relatedobjects[index_1];
                if ((pair.Name.CompareTo("NomPlaneVector") == 0)) {
                    num = (num + 1);
                    this.SetNomPlaneVector((pair.NamedObject as GeoUnitVector));
                }
                else if ((pair.Name.CompareTo("ActPlaneVector") == 0)) {
                    num = (num + 1);
                    this.SetActPlaneVector((pair.NamedObject as GeoUnitVector));
                }
                if ((num >= 2)) {
                    break;
                }
            }
            // Returns true once the version and base checks pass, whether or not any named value
            // was found.
            return true;
        }
        
        /// <summary>
        /// The results of the last evaluation: each holds the nominal angle, the measured angle and
        /// the angle out of tolerance.
        /// </summary>
        [Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtAngleBetweenResultCollection GetResults() {
            return GdtAngleBetweenResultCollection.Of(this.LastResults);
        }
        
        [Description("A string describing the object type")]
        public override string ToString() {
            // The display name comes from the resource table by key, not from the type name.
            return Module1.ResourceString("IDS_ANGLEBETWEENCIRCULAR");
        }
        
        /// <summary>
        /// Managed and unmanaged release do the same work here: both free the native object.
        /// </summary>
        private void ReleaseManaged() {
            this.ReleaseUnmanaged();
        }
        
        /// <summary>
        /// Releases the native angle with the size it was allocated with.
        /// </summary>
        private unsafe void ReleaseUnmanaged() {
            // The field is nulled before the release, so accessors called afterwards see a
            // detached object, and a second call passes null.
            global::GDTAnalysis.CGDTAngleBetweenCircular* ptr = this.m_pCGDTAngleBetweenCircular;
            this.m_pCGDTAngleBetweenCircular = null;
            Module1.ReleaseObject(ptr, 480ul);
        }
        
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // The base is disposed in finally so it runs even if releasing the native object
            // throws; the flag passed on to the base matches disposing.
            if (disposing) {
                try {
                    this.ReleaseManaged();
                }
                finally {
                    base.Dispose(true);
                }
            }
            else {
                try {
                    this.ReleaseUnmanaged();
                }
                finally {
                    base.Dispose(false);
                }
            }
        }
        
        [ComVisible(true)]
        [Guid("6981C186-1749-4149-B0E2-75CE507C29D5")]
        [Description("Whether or not to use basline dimensioning or chain dimensioning.")]
        public enum GdtPatternDimensionType {
            
            /// <summary>
            /// These values are persisted as ints through GetIntegers and read back by cast, so
            /// renumbering them changes what saved data loads as.
            /// </summary>
            Baseline = 0,
            
            Chain = 1,
        }
    }
}
