/*
 * Wraps a native axis object for .NET and COM clients, as the concrete line feature built on
 * GdtSimpleLine. The constructor allocates and constructs the native axis, then hands the same
 * pointer down through SetSimpleLine, so the line and feature levels work on this object without
 * owning it. Only this class releases the native object, in my_dispose_unmanaged, and Dispose does
 * that before the base levels clear their own pointers. Evaluation technique, extrapolation,
 * required solved-as and the nominal top and bottom planes are read from or written to the native
 * object, with fixed defaults when it is absent. For persistence, these values go out as integer
 * and related-object pairs on top of the base levels' pairs, and LoadObject reads them back after
 * the base has loaded.
 */
using System;

namespace MidaVex.GdtAnalysis
{
    [System.CLSCompliant(true),
     System.ComponentModel.Description("An axis feature object."),
     System.Runtime.InteropServices.ComVisible(true),
     System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual),
     System.Runtime.InteropServices.Guid("290521E4-E5D5-422D-B404-1F1AD9302654")
    ]
    public partial class GdtAxis : GdtSimpleLine, IMeasurePoints, IConstructPoints, System.ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Owning pointer to the native axis, null if allocation returned null or after disposal.
        /// Every accessor checks it before use.
        /// </summary>
        unsafe private global::GDTAnalysis.CGDTAxis* m_pCGDTAxis; // Pointer to the corresponding GD&T feature structure.
        static private int m_version = 1;

        [System.ComponentModel.Description("The method used to evaluate the feature."),
         System.Runtime.InteropServices.Guid("116C143A-6342-4507-84DD-AD866EED930C"),
         System.Runtime.InteropServices.ComVisible(true)
        ]
        public enum GdtAxisEvalTech
        {
            LeastSquares = 0,
            MinimumSeparation = 1
        }

        // Constructor
        unsafe public GdtAxis() {
            bool fail = true;
            try {
                // The same 1072 value appears in the allocation here, in the delete below and in
                // ReleaseObject, so the three stay in step.
                global::GDTAnalysis.CGDTAxis* axis = (global::GDTAnalysis.CGDTAxis*)Module1.@new(1072);
                bool allocFail = true;
                try {
                    // A null block leaves m_pCGDTAxis null instead of constructing into it, and
                    // every later accessor then falls back to its default.
                    m_pCGDTAxis = (axis != (global::GDTAnalysis.CGDTAxis*)0) ? Module1.ConstructAxis(axis) : (global::GDTAnalysis.CGDTAxis*)0;
                    allocFail = false;
                }
                finally {
                    // If ConstructAxis throws, the raw block is returned here, because m_pCGDTAxis
                    // was never set and Dispose could not free it.
                    if (allocFail) {
                        Module1.delete(axis, 1072);
                    }
                }
                // Shares the axis pointer with GdtSimpleLine, and through it with GdtFeature. This
                // must follow construction, because the base levels only borrow the pointer.
                SetSimpleLine((global::GDTAnalysis.IGDTSimpleLine*)m_pCGDTAxis);
                fail = false;
            }
            finally {
                // Any failure before fail is cleared disposes the partly built object, which
                // releases the native axis if it was already constructed.
                if (fail) {
                    Dispose(true);
                }
            }
        }

        // Getters and Setters
        [System.ComponentModel.Description("True if the axis should be extrapolated.")]
        unsafe public bool IsAxisExtrapolated
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            get
            {
                bool axX;
                global::GDTAnalysis.CGDTAxis* arg;
                if ((arg = m_pCGDTAxis) != (global::GDTAnalysis.CGDTAxis*)0)
                {
                    axX = Module1.IsAxisExtrapolated((global::GDTAnalysis.IGDTAxis*)arg);
                }
                else
                {
                    // With no native axis, the getter reports true and the setter below does
                    // nothing.
                    axX = true;
                }
                return axX;
            }
            set
            {
                global::GDTAnalysis.CGDTAxis* arg;
                if ((arg = m_pCGDTAxis) != (global::GDTAnalysis.CGDTAxis*)0)
                {
                    Module1.SetAxisExtrapolated((global::GDTAnalysis.IGDTAxis*)arg, value);
                }
            }
        }

        [System.ComponentModel.Description("Get a copy of the probing points assigned to the feature.")]
        public virtual ProbePointCollection GetProbePoints()
        {
            // The probe and compensated point members in this group only forward to the inherited
            // Internal* helpers and add no logic of their own.
            return InternalGetProbePoints();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual void SetProbePoints(IProbePointAccess source)
        {
            InternalSetProbePoints(source);

        }

        [System.ComponentModel.Description("Add probing points to the feature.")]
        public virtual void SetProbePoints(ProbePointCollection pts)
        {
            InternalSetProbePoints(pts);
        }

        [System.ComponentModel.Description("Get a copy of the compensated points assigned to the feature.")]
        public virtual CompPtCollection GetCompPts()
        {
            return InternalGetCompPts();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual void SetCompPts(ICompPointAccess source)
        {
            InternalSetCompPoints(source);

        }

        [System.ComponentModel.Description("Add compensated points to the feature.")]
        public virtual void SetCompPts(CompPtCollection pts)
        {
            InternalSetCompPoints(pts);
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual void GetProbePoint(int index,
                                   ref Double nomPointX, ref Double nomPointY, ref Double nomPointZ,
                                   ref Double nomNormalI, ref Double nomNormalJ, ref Double nomNormalK,
                                   ref Double actPointX, ref Double actPointY, ref Double actPointZ,
                                   ref Double actNormalI, ref Double actNormalJ, ref Double actNormalK,
                                   ref Double rubyRadius)
        {
            InternalGetProbePoint(index, ref nomPointX, ref nomPointY, ref nomPointZ,
                                  ref nomNormalI, ref nomNormalJ, ref nomNormalK,
                                  ref actPointX, ref actPointY, ref actPointZ,
                                  ref actNormalI, ref actNormalJ, ref actNormalK,
                                  ref rubyRadius);
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual void GetCompPoint(int index,
                                        ref Double nomPointX, ref Double nomPointY, ref Double nomPointZ,
                                        ref Double nomNormalI, ref Double nomNormalJ, ref Double nomNormalK,
                                        ref Double actPointX, ref Double actPointY, ref Double actPointZ,
                                        ref Double actNormalI, ref Double actNormalJ, ref Double actNormalK)
        {
            InternalGetCompPoint(index, ref nomPointX, ref nomPointY, ref nomPointZ,
                                  ref nomNormalI, ref nomNormalJ, ref nomNormalK,
                                  ref actPointX, ref actPointY, ref actPointZ,
                                  ref actNormalI, ref actNormalJ, ref actNormalK);
        }

        //NOT CALLABLE BY VBA CLIENTS
        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual double[] GetCompPoints(int startIndex, int count, CompPtFlags flags)
        {
            return InternalGetCompPts(startIndex, count, flags);
        }

        //NOT CALLABLE BY VBA CLIENTS
        [System.Runtime.InteropServices.ComVisible(false)]
        unsafe public virtual void SetExternalSource(global::GDTAnalysis.IProbeAndCompPointExternalSource* probeAndCompPoints)
        {
            InternalSetExternalSource(probeAndCompPoints);
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
        {
            InternalSetExternalSource(probeAndCompPoints);
        }

        // Persistance
        [System.Runtime.InteropServices.ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            return base.GetStrings();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection integers = base.GetIntegers();

            // Enums and the flag are stored as plain ints, and the flag as 1 or 0. LoadObject
            // unboxes them with (int), so each NamedObject must be a boxed int.
            integers.Add(new GdtPersistancePair("EvalTech", (int)this.DesiredComputationTechnique));

            integers.Add(new GdtPersistancePair("IsAxisExtrapolated", this.IsAxisExtrapolated ? 1 : 0));

            integers.Add(new GdtPersistancePair("RequiredSolvedAs", (int)this.RequiredSolvedAs));

            return integers;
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
            // The base pairs come first, and NomLine among them. The planes are appended as
            // GeoPlane objects copied from the native values.
            GdtPersistancePairCollection relObjects = base.GetRelatedObjects();

            relObjects.Add(new GdtPersistancePair("NomTop", this.GetNomTop()));

            relObjects.Add(new GdtPersistancePair("NomBottom", this.GetNomBottom()));

            return relObjects;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(
            GdtPersistancePairCollection current)
        {
            return base.ReferencedFeatures(current);
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(
            GdtPersistancePairCollection current)
        {
            return base.ReferencedAnnotations(current);
        }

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
            // The version check happens before the base load, so a mismatch leaves every level
            // untouched.
            if (version != m_version) return false;

            // The ! binds to the call result before == true. The net effect is to return false
            // whenever the base load fails, which also means NomLine is restored before the axis
            // values.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == true) return false;

            int found = 0;

            int i = 0;

            // Unknown names are ignored. The scan stops once three recognised pairs have been
            // applied, and repeats count toward that: two "EvalTech" pairs followed by
            // "IsAxisExtrapolated" end the loop, so a later "RequiredSolvedAs" is not read.
            while ((integers != null) && (i < integers.Count))
            {
                GdtPersistancePair item = integers[i];

                if (item.Name.CompareTo("EvalTech") == 0)
                {
                    ++found;
                    // The stored int is cast back to the enum without a range check, so an
                    // out-of-range number is written to the native object as is.
                    this.DesiredComputationTechnique = (GdtAxis.GdtAxisEvalTech)(int)item.NamedObject;
                }
                else if (item.Name.CompareTo("IsAxisExtrapolated") == 0)
                {
                    ++found;
                    this.IsAxisExtrapolated = (((int)item.NamedObject) != 0);
                }
                else if (item.Name.CompareTo("RequiredSolvedAs") == 0)
                {
                    ++found;
                    this.RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs)(int)item.NamedObject;
                }
                ++i;
                if (found >= 3) break;
            }

            // The counter is reset so the plane scan gets its own limit of two matches.
            found = 0;

            int j = 0;

            while ((relatedobjects != null) && (j < relatedobjects.Count))
            {
                GdtPersistancePair item = relatedobjects[j];

                if (item.Name.CompareTo("NomTop") == 0)
                {
                    ++found;
                    // The as-cast yields null for anything that is not a GeoPlane, and SetNomTop
                    // stores six zeros in that case.
                    this.SetNomTop(item.NamedObject as MidaVex.Geometry.GeoPlane);
                }
                else if (item.Name.CompareTo("NomBottom") == 0)
                {
                    ++found;
                    this.SetNomBottom(item.NamedObject as MidaVex.Geometry.GeoPlane);
                }

                ++j;

                if (found >= 2) break;
            }

            return true;
        }

        [System.ComponentModel.Description("A string describing the object type")]
        public override string ToString()
        {
            // The display name comes from the resource string with key IDS_AXIS and does not
            // depend on the object's state.
            return Module1.ResourceString("IDS_AXIS");
        }

        private void my_dispose() {
            my_dispose_unmanaged();
        }

        /// <summary>
        ///   The method used to compute the feature.
        /// </summary>
        [System.ComponentModel.Description("The method used to compute the feature.")]
        public unsafe GdtAxisEvalTech DesiredComputationTechnique
        {
            // Without a native axis, the getter reports LeastSquares and the setter below is a
            // no-op.
            get { return m_pCGDTAxis != null ? (GdtAxisEvalTech)m_pCGDTAxis->EvalTech : GdtAxisEvalTech.LeastSquares; }
            set { if (m_pCGDTAxis != null) m_pCGDTAxis->EvalTech = (int)value; }
        }

        /// <summary>
        ///   The geometry the feature is required to be solved as.
        /// </summary>
        [System.ComponentModel.Description("The geometry the feature is required to be solved as.")]
        public unsafe GdtFeatureSolvedAs RequiredSolvedAs
        {
            // Without a native axis, the getter reports NotSolved and the setter does nothing.
            get { return m_pCGDTAxis != null ? (GdtFeatureSolvedAs)m_pCGDTAxis->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
            set { if (m_pCGDTAxis != null) m_pCGDTAxis->RequiredSolvedAs = (int)value; }
        }

        [System.ComponentModel.Description("Returns the nominal top plane.")]
        public unsafe MidaVex.Geometry.GeoPlane GetNomTop()
        {
            // The six values are read in the order X, Y, Z, I, J, K, matching the order SetNomTop
            // writes them. Without a native axis, the plane is built from six zeros.
            double[] v = m_pCGDTAxis != null ? m_pCGDTAxis->NomTop : new double[6];
            MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
            result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
            return result;
        }

        [System.ComponentModel.Description("Sets the nominal top plane.")]
        public unsafe void SetNomTop(MidaVex.Geometry.GeoPlane value)
        {
            // A null plane is stored as six zeros rather than rejected.
            if (m_pCGDTAxis != null)
                m_pCGDTAxis->NomTop = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
            // The FeatureBoundary event is raised on every call, including when there is no native
            // axis and nothing was stored.
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
        }

        [System.ComponentModel.Description("Returns the nominal bottom plane.")]
        public unsafe MidaVex.Geometry.GeoPlane GetNomBottom()
        {
            double[] v = m_pCGDTAxis != null ? m_pCGDTAxis->NomBottom : new double[6];
            MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
            result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
            return result;
        }

        [System.ComponentModel.Description("Sets the nominal bottom plane.")]
        public unsafe void SetNomBottom(MidaVex.Geometry.GeoPlane value)
        {
            if (m_pCGDTAxis != null)
                m_pCGDTAxis->NomBottom = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
        }

        /// <summary>
        ///   Destroys the native axis and frees its 1072-byte block.
        /// </summary>
        private unsafe void my_dispose_unmanaged()
        {
            // The null check makes a second dispose a no-op. Clearing the field stops the
            // accessors above from touching freed memory.
            if (m_pCGDTAxis != null)
            {
                Module1.ReleaseObject(m_pCGDTAxis, 1072UL);
                m_pCGDTAxis = null;
            }
        }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        // Both branches release the native axis before the base Dispose runs, so GdtSimpleLine and
        // GdtFeature only clear pointers to an object that is already gone. The finally still runs
        // the base dispose if the release throws.
        if (disposing)
        {
            try
            {
                my_dispose();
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
                // The finalizer path does the same native release as the disposing path, because
                // my_dispose does nothing beyond my_dispose_unmanaged.
                my_dispose_unmanaged();
            }
            finally
            {
                base.Dispose(false);
            }
        }
    }
    }
}
