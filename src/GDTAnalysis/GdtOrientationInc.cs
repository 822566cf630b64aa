/*
 * Gives orientation tolerances a managed face over a native orientation object, whose pointer a
 * subclass supplies through SetOrientation. The same pointer also goes to the datum layer. Some
 * getters query the pointer directly through Module1. The remaining properties read and write a
 * state object that is fetched from the pointer on every access. Most setters raise
 * OnNominalModified with AnnotationParameter. GetIntegers, GetDoubles and GetRelatedObjects append
 * named pairs to what the base writes, and LoadObject reads the same names back through the
 * property setters.
 */
namespace MidaVex.GdtAnalysis {
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
  [System.Runtime.InteropServices.Guid("E6B1154C-1480-4A5A-AC30-B97A659986E6")]
  [System.ComponentModel.Description("An orientation tolerance object, base class for all orientation tolerance types.")]
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.CLSCompliant(true)]
  public abstract partial class GdtOrientation : MidaVex.GdtAnalysis.GdtWithDatums, IGdtPersistance {
    /// <summary>
    /// The pointer is not owned here: the subclass allocates and releases the native object, and
    /// this layer only clears the pointer on Dispose.
    /// </summary>
    private unsafe global::GDTAnalysis.IGDTOrientation* m_pGDTOrientation;
    /// <summary>
    /// GetIntegers writes this under the OrientationVersion key.
    /// </summary>
    static private int m_version = 1;
    [System.ComponentModel.Description("The orientation projected zone enabled.")]
    public unsafe bool ProjectedZoneEnabled {
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      get {
        global::GDTAnalysis.IGDTOrientation* obj;
        bool retVal = false;
        obj = m_pGDTOrientation;
        // The getter reads straight from the native object, while the setter goes through
        // OrientationState.
        if (obj != null) retVal = Module1.IGDTOrientation_ProjectedZoneEnabled(obj);
        return retVal;
      }
      [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      set {
        global::GDTAnalysis.OrientationState state = OrientationState;
        // The state is fetched once into a local, so the null check and the write act on the same
        // object.
        if (state != null) state.ProjectedZoneEnabled = value;
        // The event is raised whether or not a state was present to take the value.
        raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
      }
    }
    [System.ComponentModel.Description("True if the projected tolerance zone extends from the top of the feature.")]
    public unsafe bool ProjectedZoneFromTop {
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      get {
        global::GDTAnalysis.IGDTOrientation* obj;
        bool retVal = false;
        obj = m_pGDTOrientation;
        if (obj != null) retVal = Module1.IGDTOrientation_ProjectedZoneFromTop(obj);
        return retVal;
      }
      [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      set {
        global::GDTAnalysis.OrientationState state = OrientationState;
        if (state != null) state.ProjectedZoneFromTop = value;
        raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
      }
    }
    [System.ComponentModel.Description("True if MAX tolerance is set.")]
    public unsafe bool IsMaxTolerance {
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      get {
        global::GDTAnalysis.IGDTOrientation* obj;
        // This getter defaults to true when no native object is attached, unlike the other flags
        // here, which default to false.
        bool retVal = true;
        obj = m_pGDTOrientation;
        if (obj != null) retVal = Module1.IGDTOrientation_IsMaxTolerance(obj);
        return retVal;
      }
      [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      set {
        global::GDTAnalysis.OrientationState state = OrientationState;
        if (state != null) state.IsMaxTolerance = value;
        raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
      }
    }
    [System.ComponentModel.Description("An invalid cross secton found.")]
    public unsafe bool InvalidCrossSectionFound {
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      get {
        global::GDTAnalysis.IGDTOrientation* obj;
        bool retVal = false;
        obj = m_pGDTOrientation;
        // The property has no setter and is not written by GetIntegers, so it is never persisted.
        if (obj != null) retVal = Module1.IGDTOrientation_InvalidCrossSectionFound(obj);
        return retVal;
      }
    }
    /// <summary>
    /// The state of the attached native orientation, null while detached.
    /// </summary>
    private unsafe global::GDTAnalysis.OrientationState OrientationState {
      // The state is fetched afresh on every access, so each property call sees the current native
      // state and nothing is cached in this class.
      get { return Module1.GetState<global::GDTAnalysis.OrientationState>(m_pGDTOrientation); }
    }
    [System.ComponentModel.Description("The orientation zone type.")]
    public GdtOrientationZoneType ZoneType {
      get {
        global::GDTAnalysis.OrientationState state = OrientationState;
        // The stored int is cast without a range check, so a value outside 0 to 2 comes back as an
        // unnamed enum value. When detached, the zone is reported as cylindrical.
        return state != null ? (GdtOrientationZoneType) state.ZoneType : GdtOrientationZoneType.CylindricalOrientation;
      }
      set {
        global::GDTAnalysis.OrientationState state = OrientationState;
        if (state != null) state.ZoneType = (int) value;
        raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
      }
    }
    [System.ComponentModel.Description("The orientation evaluation technique for planes.")]
    public GdtOrientationPlaneEvalTech DesiredPlaneEvalTech {
      get {
        global::GDTAnalysis.OrientationState state = OrientationState;
        return state != null ? (GdtOrientationPlaneEvalTech) state.DesiredPlaneEvalTech : GdtOrientationPlaneEvalTech.ActualPlaneOrientation;
      }
      set {
        global::GDTAnalysis.OrientationState state = OrientationState;
        // Unlike the other setters in this class, this one raises no OnNominalModified event.
        if (state != null) state.DesiredPlaneEvalTech = (int) value;
      }
    }
    [System.ComponentModel.Description("True if each line element of the feature is toleranced.")]
    public bool IsEachElement {
      [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      get {
        global::GDTAnalysis.OrientationState state = OrientationState;
        // Returns false when detached, because the && stops before the state is read.
        return state != null && state.IsEachElement;
      }
      [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
      set {
        global::GDTAnalysis.OrientationState state = OrientationState;
        if (state != null) state.IsEachElement = value;
        raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
      }
    }
    [System.ComponentModel.Description("Method to get the normal of the planes that cut each line element.")]
    public MidaVex.Geometry.GeoUnitVector GetEachElementPlaneNormal() {
      global::GDTAnalysis.OrientationState state = OrientationState;
      // GetRelatedObjects writes this vector under EachElementPlaneNormal, and the private setter
      // restores it.
      return state != null ? global::GDTAnalysis.StateVector.To(state.EachElementPlaneNormal) : null;
    }
    /// <summary>
    /// Sets the normal of the planes that cut each line element (read back by LoadObject).
    /// </summary>
    private void SetEachElementPlaneNormal(MidaVex.Geometry.GeoUnitVector vec) {
      global::GDTAnalysis.OrientationState state = OrientationState;
      // Does nothing when detached. Because it is private, only members of GdtOrientation, such as
      // LoadObject, can set the normal.
      if (state != null) state.EachElementPlaneNormal = global::GDTAnalysis.StateVector.From(vec);
    }
    /// <summary>
    /// Each result holds the measured deviation, the distance out of tolerance, the tolerance zone
    /// size and the error vector i, j, k, with the solved points.
    /// </summary>
    [System.ComponentModel.Description("The results of the last evaluation, one per evaluated feature.")]
    public MidaVex.GdtAnalysis.GdtOrientationResultCollection GetResults() {
      // A new collection is built on each call, so adding to or removing from it leaves the stored
      // results alone. It is empty when detached or when the state holds no results.
      MidaVex.GdtAnalysis.GdtOrientationResultCollection results = new MidaVex.GdtAnalysis.GdtOrientationResultCollection();
      global::GDTAnalysis.OrientationState state = OrientationState;
      if (state != null) {
        // Each native ToleranceResult becomes one managed result, in the state's order.
        foreach (global::GDTAnalysis.ToleranceResult r in state.Results) {
          // Values at indices 0, 1 and 2 feed the three scalar arguments in that order, and the
          // vector is read at index 3. This order must match the GdtOrientationResult constructor.
          results.Add(new MidaVex.GdtAnalysis.GdtOrientationResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1), global::GDTAnalysis.ResultValues.Value(r, 2), global::GDTAnalysis.ResultValues.Vector(r, 3), global::GDTAnalysis.ResultValues.Points(r, 0, -1)));
        }
      }
      return results;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override int GetVersion() {
      return m_version;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetStrings() {
      return base.GetStrings();
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetIntegers() {
      MidaVex.GdtAnalysis.GdtPersistancePairCollection integers;
      integers = base.GetIntegers();
      // Bools are stored as 1 or 0 and enums as their int values, and LoadObject turns any nonzero
      // int back into true. For example, ProjectedZoneEnabled set to true is written as 1 and
      // reads back as true.
      integers.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("OrientationVersion", m_version));
      integers.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("Modifier", (int)Modifier));
      integers.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("ProjectedZoneEnabled", (ProjectedZoneEnabled ? 1 : (0 as System.ValueType))));
      integers.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("ProjectedZoneFromTop", (ProjectedZoneFromTop ? 1 : (0 as System.ValueType))));
      // ZoneType and DesiredPlaneEvalTech are stored as numbers, so renumbering the enums below
      // would change the meaning of saved data.
      integers.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("ZoneType", (int)ZoneType));
      integers.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("IsMaxTolerance", (IsMaxTolerance ? 1 : (0 as System.ValueType))));
      integers.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("DesiredAxialEvalTech", (int)DesiredAxialEvalTech));
      integers.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("DesiredPlaneEvalTech", (int)DesiredPlaneEvalTech));
      integers.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("NearSideProjectedZoneEnabled", (NearSideProjectedZoneEnabled ? 1 : (0 as System.ValueType))));
      integers.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("IsEachElement", (IsEachElement ? 1 : (0 as System.ValueType))));
      return integers;
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetDoubles() {
      MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles;
      doubles = base.GetDoubles();
      // Each value is read from its property at call time. LoadObject unboxes these with a
      // (double) cast, so they must stay boxed doubles.
      doubles.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("Tolerance", Tolerance));
      doubles.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("ProjectedZoneValue", ProjectedZoneValue));
      doubles.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("MaxTolerance", MaxTolerance));
      doubles.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("CrossSectionCriteria", CrossSectionCriteria));
      doubles.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("NearSideProjectedZoneValue", NearSideProjectedZoneValue));
      return doubles;
    }
    /// <summary>
    /// Strings, features and annotations are written only by the base layers; this layer adds
    /// nothing to them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetFeatures() {
      return base.GetFeatures();
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetAnnotations() {
      return base.GetAnnotations();
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects() {
      MidaVex.GdtAnalysis.GdtPersistancePairCollection relatedObjects;
      relatedObjects = base.GetRelatedObjects();
      // The vectors go in as objects and may be null when detached. LoadObject takes them back
      // with an as cast.
      relatedObjects.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("PlanarZoneVector", GetPlanarZoneVector()));
      relatedObjects.Add(new MidaVex.GdtAnalysis.GdtPersistancePair("EachElementPlaneNormal", GetEachElementPlaneNormal()));
      return relatedObjects;
    }
    /// <summary>
    /// ReferencedFeatures and ReferencedAnnotations pass through unchanged, since the orientation
    /// adds no references of its own.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures(MidaVex.GdtAnalysis.GdtPersistancePairCollection current) {
      return base.ReferencedFeatures(current);
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(MidaVex.GdtAnalysis.GdtPersistancePairCollection current) {
      return base.ReferencedAnnotations(current);
    }
    [System.Runtime.InteropServices.ComVisible(false)]
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public override bool LoadObject(int version, MidaVex.GdtAnalysis.GdtPersistancePairCollection integers, MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles, MidaVex.GdtAnalysis.GdtPersistancePairCollection strings, MidaVex.GdtAnalysis.GdtPersistancePairCollection features, MidaVex.GdtAnalysis.GdtPersistancePairCollection annotations, MidaVex.GdtAnalysis.GdtPersistancePairCollection relatedobjects) {
      // Reads back what GetIntegers, GetDoubles and GetRelatedObjects wrote; the version passed in
      // belongs to the subclass, so the orientation layer reads its own keys by name.
      if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects)) return false;
      // The null check sits in the loop condition, so a null collection is skipped. Each known key
      // calls its property setter, so a later duplicate overwrites an earlier one, and each setter
      // that raises OnNominalModified fires once per pair. Unknown keys are ignored.
      for (int i = 0; integers != null && i < integers.Count; i++) {
        MidaVex.GdtAnalysis.GdtPersistancePair pair = integers[i];
        // The (int) cast unboxes, so a pair whose object is of another type, such as a boxed
        // double, throws InvalidCastException.
        if (pair.Name.CompareTo("Modifier") == 0) Modifier = (MidaVex.GdtAnalysis.GdtMCM) (int) pair.NamedObject;
        else if (pair.Name.CompareTo("ProjectedZoneEnabled") == 0) ProjectedZoneEnabled = (int) pair.NamedObject != 0;
        else if (pair.Name.CompareTo("ProjectedZoneFromTop") == 0) ProjectedZoneFromTop = (int) pair.NamedObject != 0;
        else if (pair.Name.CompareTo("ZoneType") == 0) ZoneType = (GdtOrientationZoneType) (int) pair.NamedObject;
        else if (pair.Name.CompareTo("IsMaxTolerance") == 0) IsMaxTolerance = (int) pair.NamedObject != 0;
        else if (pair.Name.CompareTo("DesiredAxialEvalTech") == 0) DesiredAxialEvalTech = (MidaVex.GdtAnalysis.GdtAnnotation.GdtAxialTechnique) (int) pair.NamedObject;
        else if (pair.Name.CompareTo("DesiredPlaneEvalTech") == 0) DesiredPlaneEvalTech = (GdtOrientationPlaneEvalTech) (int) pair.NamedObject;
        else if (pair.Name.CompareTo("NearSideProjectedZoneEnabled") == 0) NearSideProjectedZoneEnabled = (int) pair.NamedObject != 0;
        else if (pair.Name.CompareTo("IsEachElement") == 0) IsEachElement = (int) pair.NamedObject != 0;
      }
      for (int i = 0; doubles != null && i < doubles.Count; i++) {
        MidaVex.GdtAnalysis.GdtPersistancePair pair = doubles[i];
        // Names are compared with string.CompareTo. A boxed int stored under Tolerance would throw
        // InvalidCastException here.
        if (pair.Name.CompareTo("Tolerance") == 0) Tolerance = (double) pair.NamedObject;
        else if (pair.Name.CompareTo("ProjectedZoneValue") == 0) ProjectedZoneValue = (double) pair.NamedObject;
        else if (pair.Name.CompareTo("MaxTolerance") == 0) MaxTolerance = (double) pair.NamedObject;
        else if (pair.Name.CompareTo("CrossSectionCriteria") == 0) CrossSectionCriteria = (double) pair.NamedObject;
        else if (pair.Name.CompareTo("NearSideProjectedZoneValue") == 0) NearSideProjectedZoneValue = (double) pair.NamedObject;
      }
      for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++) {
        MidaVex.GdtAnalysis.GdtPersistancePair pair = relatedobjects[i];
        // A pair whose object is not a GeoUnitVector passes null to the setter.
        if (pair.Name.CompareTo("PlanarZoneVector") == 0) SetPlanarZoneVector(pair.NamedObject as MidaVex.Geometry.GeoUnitVector);
        else if (pair.Name.CompareTo("EachElementPlaneNormal") == 0) SetEachElementPlaneNormal(pair.NamedObject as MidaVex.Geometry.GeoUnitVector);
      }
      // Reports success once the base has succeeded, whichever of these keys were present or
      // missing.
      return true;
    }
    /// <summary>
    /// Leaves the pointer null. A subclass must call SetOrientation afterwards, as GdtAngularity
    /// does, before any getter returns native values.
    /// </summary>
    protected unsafe GdtOrientation() {
      bool @__fcall = false;
      try {
        m_pGDTOrientation = null;
        @__fcall = true;
      } finally {
        // If the constructor body throws, the base part is disposed, because no caller will
        // receive the object.
        if (!@__fcall) base.Dispose(true);
      }
    }
    [System.ComponentModel.Description("The orientation evaluation technique for planes.")]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.Guid("ED6DBF06-3A35-40F3-9F0E-D5BCF6F8B82F")]
    public enum GdtOrientationPlaneEvalTech {
      /// <summary>
      /// GetIntegers persists this as 0 or 1, and a detached object reads back as
      /// ActualPlaneOrientation.
      /// </summary>
      ActualPlaneOrientation = 0,
      MeasurePointsOrientation = 1,
    }
    [System.ComponentModel.Description("The orientation zone type.")]
    [System.Runtime.InteropServices.Guid("8CFC9238-B956-4D80-8DA4-4CCC916B81EA")]
    [System.Runtime.InteropServices.ComVisible(true)]
    public enum GdtOrientationZoneType {
      /// <summary>
      /// These numbers are what GetIntegers stores and what LoadObject casts back, so they must
      /// stay fixed.
      /// </summary>
      CylindricalOrientation = 0,
      PlanarOrientation = 1,
      LinearElementsOrientation = 2,
    }
    private protected unsafe void SetOrientation(global::GDTAnalysis.IGDTOrientation* obj) {
      m_pGDTOrientation = obj;
      // The datum layer gets the same pointer, so datum and orientation members work on one native
      // object.
      SetWithDatums((global::GDTAnalysis.IGDTWithDatums*) obj);
    }
    private void __dtor() {
      __dtor__impl();
    }
    private unsafe void __dtor__impl() {
      // Only the pointer is cleared; freeing the native object is left to the subclass that
      // allocated it.
      m_pGDTOrientation = null;
    }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
      if (disposing) {
        try {
          __dtor();
        } finally {
          // base.Dispose sits in finally, so the datum layer is cleared even if this layer's
          // cleanup throws.
          base.Dispose(true);
        }
      } else {
        try {
          __dtor__impl();
        } finally {
          base.Dispose(false);
        }
      }
    }
  }
}
