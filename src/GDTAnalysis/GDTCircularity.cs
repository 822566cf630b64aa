/*
 * Wraps a native circularity tolerance object for managed and COM callers. The constructor
 * allocates and builds the native object, then hands it to the base geometric tolerance.
 * Properties and results are read and written through a state object fetched from that native
 * pointer; when there is no state, getters return defaults and setters store nothing. The Get*
 * persistence methods write named pairs that LoadObject reads back by the same names, after an
 * exact version check and a successful base load. Dispose releases the native object first and
 * then disposes the base.
 */
using System;


namespace MidaVex.GdtAnalysis
{
    //
    // GdtCircularity public class
    //
    [System.CLSCompliant(true)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("B8657F10-BD9A-41B2-8040-CF886FC7BEE4")]
    [System.ComponentModel.Description("A circularity tolerance object.")]
    public partial class GdtCircularity: GdtGeometricTolerance, System.ICloneable, IGdtPersistance
    {
        /// <summary>
        /// GetVersion returns this value and LoadObject compares against it, so saved data with any
        /// other version number is rejected.
        /// </summary>
        private static int m_version = 1;
        //
        // native class pointer
        private unsafe global::GDTAnalysis.CGDTCircularity* m_pCGDTCircularity;
        //
        // constructor
        public unsafe GdtCircularity()
        {
            // Stays false until the native object is attached, so the outer finally disposes the
            // base whenever any step below throws.
            bool init_done = false;
            try {
                // Raw block of CircularitySize bytes; a null result leaves m_pCGDTCircularity null
                // rather than throwing, and SetGeometricTolerance then receives null.
                global::GDTAnalysis.CGDTCircularity* memory = (global::GDTAnalysis.CGDTCircularity*)Module1.@new(Module1.CircularitySize);
                bool constructed = false;
                try {
                    // Construction runs in place in the block just allocated, so that block and
                    // the native object are the same allocation, later released with the same
                    // size.
                    m_pCGDTCircularity = memory != null ? Module1.ConstructCircularity(memory) : null;
                    constructed = true;
                }
                finally {
                    // The block is freed here only when ConstructCircularity threw.
                    if(!constructed) {
                        Module1.delete(memory, Module1.CircularitySize);
                    }
                }
                // Must follow construction, because the base class is handed the pointer as its
                // interface type and works through it from then on.
                this.SetGeometricTolerance((global::GDTAnalysis.IGDTGeometricTolerance*)m_pCGDTCircularity);
                init_done = true; // everything constructed well
            }
            finally {
                if(!init_done) {
                    // Reached when allocation, construction or SetGeometricTolerance threw,
                    // including after the inner finally has already freed the block.
                    base.Dispose(true);
                }
            }
        }
        //--------------------
        //
        // enums

        // the evaluation methods
        [System.Runtime.InteropServices.ComVisible(true)]
        [System.Runtime.InteropServices.Guid("E3A10D39-C914-430B-9188-EBF26EC6A1CA")]
        [System.ComponentModel.Description("The method used to evaluate the tolerance.")]
        public enum GdtCircularityEvalTech
        {
          /// <summary>
          /// Values are cast to int, stored in the native state and persisted under "EvalTech",
          /// then cast back on load, so saved data depends on these numbers staying as they are.
          /// </summary>
          MinimumSeparation = 0,
          MinimumSeparationInternal = 1,
          MinimumSeparationExternal = 2,
          LeastSquares = 3,
          LeastSquaresInternal = 4,
          LeastSquaresExternal = 5,
          MinimumCircumscribe = 6,
          MaximumInscribe = 7
        }
        // slices
        [System.Runtime.InteropServices.ComVisible(true)]
        [System.Runtime.InteropServices.Guid("3DD5C824-A4E0-4513-8E1E-EB409B76791C")]
        [System.ComponentModel.Description("The which way to slice circular cross sections for sphere.")]
        public enum GdtCircularitySphereZone {
          /// <summary>
          /// Persisted as an int under "SphereZone" and cast back on load, so the numbers are part
          /// of the saved format.
          /// </summary>
          RadialCircles = 0,
          ParallelCircles = 1
        }
        //--------------------
        //
        // methods...
        //
        // unmanaged inquiry method
        [System.ComponentModel.Description("True if an invalid cross section is found (less than 1 point)")]
        unsafe public bool InvalidCrossSectionFound
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            get {
                // The pointer is null after disposal or a failed allocation; the property then
                // reports false instead of calling into native code.
                if(m_pCGDTCircularity != null) {
                    return Module1.GetInvalidCrossSectionFound(m_pCGDTCircularity);
                }
                return false;
            }
        }
        //
        // the state of the attached native circularity, null while detached
        private unsafe global::GDTAnalysis.CircularityState CircularityState {
            // The getters and setters below treat a null result as having no native object to read
            // or write.
            get { return Module1.GetState<global::GDTAnalysis.CircularityState>(m_pCGDTCircularity); }
        }
        [System.ComponentModel.Description("The method used to evaluate the tolerance.")]
        public GdtCircularityEvalTech CircularityEvaluationTechnique {
            get {
                global::GDTAnalysis.CircularityState state = CircularityState;
                // With no state the getter reports MinimumSeparation, the value 0, which is also
                // what gets persisted in that case.
                return state != null ? (GdtCircularityEvalTech)state.EvaluationTechnique : GdtCircularityEvalTech.MinimumSeparation;
            }
            set {
                global::GDTAnalysis.CircularityState state = CircularityState;
                if(state != null) {
                    // Unlike the sphere zone and direction setters, this setter raises no
                    // nominal-modified event.
                    state.EvaluationTechnique = (int)value;
                }
            }
        }
        [System.ComponentModel.Description("The which way to slice circular cross sections for sphere.")]
        public GdtCircularitySphereZone CircularitySphereZone {
            get {
                global::GDTAnalysis.CircularityState state = CircularityState;
                return state != null ? (GdtCircularitySphereZone)state.SphereZone : GdtCircularitySphereZone.RadialCircles;
            }
            set {
                global::GDTAnalysis.CircularityState state = CircularityState;
                if(state != null) {
                    state.SphereZone = (int)value;
                }
                // Raised even when there is no state and nothing was stored.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }
        [System.ComponentModel.Description("Method to get the direction the circular cross sections of a sphere are sliced along.")]
        public Geometry.GeoUnitVector GetSphereDirectionVector() {
            global::GDTAnalysis.CircularityState state = CircularityState;
            // Returns null when there is no state; GetRelatedObjects then persists a pair whose
            // object is null.
            return state != null ? global::GDTAnalysis.StateVector.To(state.SphereDirectionVector) : null;
        }
        [System.ComponentModel.Description("Method to set the direction the circular cross sections of a sphere are sliced along.")]
        public void SetSphereDirectionVector(Geometry.GeoUnitVector vec) {
            global::GDTAnalysis.CircularityState state = CircularityState;
            if(state != null) {
                state.SphereDirectionVector = global::GDTAnalysis.StateVector.From(vec);
            }
            // The event fires whether or not the vector was stored.
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
        }
        //
        // results: each holds the measured deviation and the solved circle x, y, z, i, j, k, r,
        // with the solved points
        [System.ComponentModel.Description("The results of the last evaluation, one per evaluated cross section.")]
        public GdtCircularityResultCollection GetResults() {
            // The caller always gets a collection, which stays empty when there is no state.
            GdtCircularityResultCollection results = new GdtCircularityResultCollection();
            global::GDTAnalysis.CircularityState state = CircularityState;
            if(state != null) {
                foreach(global::GDTAnalysis.ToleranceResult r in state.Results) {
                    // One result is built per native ToleranceResult, in the native order, from
                    // its feature, circle, value and point list; the arguments 1, 0 and 0, -1 are
                    // passed to ResultValues exactly as shown.
                    results.Add(new GdtCircularityResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Circle(r, 1), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Points(r, 0, -1)));
                }
            }
            return results;
        }
        //
        // version method
        [System.Runtime.InteropServices.ComVisible(false)]
        public override int GetVersion() {
            return m_version;
        }
        //
        // collections
        //
        // strings
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings() {
            // get base
            GdtPersistancePairCollection new_strings = base.GetStrings();

            return new_strings;
        }
        //
        // integers
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers() {
            // get base
            GdtPersistancePairCollection new_integers = base.GetIntegers();

            // my stuff
            ValueType _evaltech = (int)CircularityEvaluationTechnique;
            // Boxed as int because LoadObject unboxes with an (int) cast; for example LeastSquares
            // is stored as 3 and read back as 3.
            new_integers.Add(new GdtPersistancePair("EvalTech", _evaltech));

            ValueType _spherezone = (int)CircularitySphereZone;
            // Same boxing rule as EvalTech; ParallelCircles is stored as 1.
            new_integers.Add(new GdtPersistancePair("SphereZone", _spherezone));

            return new_integers;
        }
        //
        // doubles
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles() {
            // get base
            GdtPersistancePairCollection new_doubles = base.GetDoubles();

            // my stuff
            ValueType _tol = Tolerance;
            // Boxed as double because LoadObject unboxes with a (double) cast; a pair boxed as any
            // other type would throw there.
            new_doubles.Add(new GdtPersistancePair("Tolerance", _tol));

            ValueType _cross_section_criteria = CrossSectionCriteria;
            new_doubles.Add(new GdtPersistancePair("CrossSectionCriteria", _cross_section_criteria));
            return new_doubles;
        }
        //
        // features
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures() {
            // get base
            GdtPersistancePairCollection new_features = base.GetFeatures();

            return new_features;
        }
        //
        // annotations
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations() {
            // get base
            GdtPersistancePairCollection new_annote = base.GetAnnotations();

            return new_annote;
        }
        //
        // related objects
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects() {
            // get base
            GdtPersistancePairCollection new_related = base.GetRelatedObjects();
            // These pair names must match the names LoadObject looks for, or the vectors are
            // silently skipped on load.
            new_related.Add(new GdtPersistancePair("SphereDirectionVector", this.GetSphereDirectionVector()));
            new_related.Add(new GdtPersistancePair("NonSurfaceNormalEvaluationVector", this.GetNonSurfaceNormalEvaluationVector()));

            return new_related;
        }
        //
        // referenced items
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current) {
            // get base
            GdtPersistancePairCollection referenced = base.ReferencedFeatures(current);

            return referenced;
        }
        //
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current) {
            // get base
            GdtPersistancePairCollection referenced = base.ReferencedAnnotations(current);

            return referenced;
        }
        //
        // the load method
        //
        [System.Runtime.InteropServices.ComVisible(false)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool LoadObject(int version,
                     GdtPersistancePairCollection integers,
                     GdtPersistancePairCollection doubles,
                     GdtPersistancePairCollection strings,
                     GdtPersistancePairCollection features,
                     GdtPersistancePairCollection annotations,
                     GdtPersistancePairCollection relatedobjects)
        {
            // Only an exact match loads; data saved with any other version returns false before
            // anything is changed.
            if (version != m_version) {
                return false;
            }
            // Base values load first; if the base load fails, none of this class's values are
            // applied.
            if(! base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects)) {
                return false;
            }
            // The scan stops once two matching names have been counted; with pairs EvalTech,
            // EvalTech, SphereZone the second EvalTech wins, count reaches 2, and SphereZone is
            // never read.
            int count = 0;
            for (int i = 0; ((integers != null) && (i < integers.Count)); i++) {
                GdtPersistancePair item = integers[i];
                if (item.Name.CompareTo("EvalTech") == 0) {
                    count++;
                    // Set through the property, so an object that is not a boxed int throws
                    // InvalidCastException, and a missing state means the value is dropped.
                    this.CircularityEvaluationTechnique = (GdtCircularityEvalTech)(int)item.NamedObject;
                } else if (item.Name.CompareTo("SphereZone") == 0) {
                    count++;
                    // Going through the property setter also raises the nominal-modified event for
                    // each loaded zone.
                    this.CircularitySphereZone = (GdtCircularitySphereZone)(int)item.NamedObject;
                }
                if (count >= 2) break;
            }
            // doubles
            count = 0;
            for (int i = 0; ((doubles != null) && (i < doubles.Count)); i++) {
                GdtPersistancePair prpair = doubles[i];
                if (prpair.Name.CompareTo("Tolerance") == 0) {
                    count++;
                    // The unboxing cast throws for a NamedObject that is not a boxed double, such
                    // as a boxed int or float.
                    this.Tolerance = (double)prpair.NamedObject;
                }
                else if (prpair.Name.CompareTo("CrossSectionCriteria") == 0) {
                    count++;
                    this.CrossSectionCriteria = (double)prpair.NamedObject;
                }
                if (count >= 2) break;
            }
            // related objects
            count = 0;
            for(int i = 0; ((relatedobjects != null) && (i < relatedobjects.Count)); i++) {
                GdtPersistancePair item = relatedobjects[i];
                if(item.Name.CompareTo("SphereDirectionVector") == 0) {
                    count++;
                    // The as cast turns any non-vector object into null, which is then passed on
                    // to the setter.
                    this.SetSphereDirectionVector(item.NamedObject as Geometry.GeoUnitVector);
                }
                else if(item.Name.CompareTo("NonSurfaceNormalEvaluationVector") == 0) {
                    count++;
                    this.SetNonSurfaceNormalEvaluationVector(item.NamedObject as Geometry.GeoUnitVector);
                }
                if (count >= 2) break;
            }
            // Names that are missing leave their current values in place and still return true.
            return true;
        }
        //
        // description
        [System.ComponentModel.Description("A string describing the object type")]
        public override string ToString() {
            // The type name comes from the resource string under IDS_CIRCULARITY, not from a
            // literal.
            return Module1.ResourceString("IDS_CIRCULARITY");
        }
        //
        // destructor
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
            // Both branches release the native object first, and the finally makes sure the base
            // is disposed with the same flag even when that release throws.
            if(disposing) {
                try {
                    _Dispose();
                }
                finally {
                    base.Dispose(true);
                }
            }
            else {
                try {
                    _Dispose();
                }
                finally {
                    base.Dispose(false);
                }
            }
        }
        //
        // destructor worker
        private void _Dispose() {
            DisposeNativeResources();
        }
        //
        // releases the native circularity with the size it was allocated with
        private unsafe void DisposeNativeResources() {
            // The field is cleared before the release, so afterwards getters see null and fall
            // back to defaults, and a later Dispose does not pass the same pointer again.
            global::GDTAnalysis.CGDTCircularity* p = m_pCGDTCircularity;
            m_pCGDTCircularity = null;
            // The size must be the CircularitySize that the constructor allocated with.
            Module1.ReleaseObject(p, Module1.CircularitySize);
        }
    }
}
