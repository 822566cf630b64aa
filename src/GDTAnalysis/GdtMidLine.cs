/*
 * Wraps a native midline object of 560 bytes, created in the constructor and released on dispose,
 * behind a COM-visible managed class. Most accessors forward to that native object when the
 * pointer is set; when it is null they fall back to fixed defaults: true, 0.0 or zero vectors. The
 * two parent features are also kept in managed fields, so the getters and the reference walks read
 * them without asking native code. For persistence, GetIntegers, GetDoubles and GetRelatedObjects
 * add named pairs after the base class's entries. LoadObject checks the version, lets the base
 * load first, and then applies the same names through the public setters.
 */
using GDTAnalysis;
using MidaVex.Geometry;
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    [CLSCompliant(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("125D8D85-949F-471A-A42A-4FF606E53171")]
    [Description("A constructed midline feature object.")]
    public partial class GdtMidLine : GdtSimpleLine, IConstructPoints, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Returned by GetVersion and required exactly by LoadObject, so data saved under any other
        /// version number is refused.
        /// </summary>
        private static int m_version = 1;
        //A pointer to the native counter part.
        unsafe private CGDTMidLine* m_pCGDTMidLine;

        //Parent of this child.
        GdtAppliedFeature m_pGdtAppliedFeature1;

        //Parent of this child.
        GdtAppliedFeature m_pGdtAppliedFeature2;

        /// <summary>
        /// With no native object the getter reports true, so GetIntegers then saves 1 for this
        /// value.
        /// </summary>
        [Description("True if the resultant plane bisects the maximum angle.")]
        unsafe public bool MaximumAngle
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // The native midline is reached through its IGDTMidLine view, and the Module1
                // helper is called on that pointer.
                if (m_pCGDTMidLine != null)
                    return Module1.IGDTMidLine_get_MaximumAngle((IGDTMidLine*)m_pCGDTMidLine);
                else
                    return true;
            }
            set
            {
                // Unlike NomLength, this setter raises no NominalModified event, and it does
                // nothing when there is no native object.
                SetMaximumAngle(value);
            }
        }

        [Description("The nominal length of the line.")]
        public unsafe double NomLength
        {
            get
            {
                // Reads 0.0 when there is no native object, and GetDoubles saves that value.
                return (m_pCGDTMidLine != null) ? m_pCGDTMidLine->NomLength : 0.0;
            }
            set
            {
                if (m_pCGDTMidLine != null)
                    m_pCGDTMidLine->NomLength = value;
                // The event is raised even when there is no native object to store the value.
                // Length changes are tagged FeatureBoundary, while origin and normal changes are
                // tagged FeatureGeometric.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }
        }

        [Description("Returns the nominal origin.")]
        public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
        {
            // The native value is read as a three-element array in X, Y, Z order. Without a native
            // object the point is (0, 0, 0).
            double[] v = m_pCGDTMidLine != null ? m_pCGDTMidLine->NomOrigin : new double[3];
            return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal origin.")]
        public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
        {
            if (m_pCGDTMidLine != null)
                m_pCGDTMidLine->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Returns the nominal direction.")]
        public unsafe MidaVex.Geometry.GeoUnitVector GetNomNormal()
        {
            // Same layout as the origin, read as I, J, K components. Without a native object all
            // three are zero.
            double[] v = m_pCGDTMidLine != null ? m_pCGDTMidLine->NomNormal : new double[3];
            return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal direction.")]
        public unsafe void SetNomNormal(MidaVex.Geometry.GeoUnitVector value)
        {
            if (m_pCGDTMidLine != null)
                m_pCGDTMidLine->NomNormal = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        unsafe private void SetMaximumAngle(bool value)
        {
            if (m_pCGDTMidLine != null)
                Module1.IGDTMidLine_set_MaximumAngle((IGDTMidLine*)m_pCGDTMidLine, value);
        }

        [Description("Method to set the first feature.")]
        unsafe public void SetFeature1(GdtAppliedFeature feature)
        {
            // The managed field is stored before the native call, so GetFeature1 returns the
            // feature even when no native object exists. A null feature is passed on to the
            // Module1 helpers as well.
            m_pGdtAppliedFeature1 = feature;
            if (m_pCGDTMidLine != null)
                m_pCGDTMidLine->SetFeature1(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        [Description("Method to get the first feature.")]
        public GdtAppliedFeature GetFeature1()
        {
            // Read from the managed field, not from the native object.
            return m_pGdtAppliedFeature1;
        }

        [Description("Method to set the second feature.")]
        unsafe public void SetFeature2(GdtAppliedFeature feature)
        {
            // Mirrors SetFeature1 for the second parent, again storing the managed field first.
            m_pGdtAppliedFeature2 = feature;
            if (m_pCGDTMidLine != null)
                m_pCGDTMidLine->SetFeature2(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        [Description("Method to get the second feature.")]
        public GdtAppliedFeature GetFeature2()
        {
            return m_pGdtAppliedFeature2;
        }

        unsafe public GdtMidLine()
        {
            // Stays true until the native object exists and SetSimpleLine has returned. Any
            // exception before that makes the outer finally call base.Dispose(true).
            Boolean failed = true;

            try
            {
                {
                    // Raw memory is allocated first and the native constructor then runs in place.
                    // The 560 must match the size used by delete below and by ReleaseObject in
                    // _FinalDispose.
                    CGDTMidLine* newMem = (CGDTMidLine*)Module1.@new(560ul);
                    CGDTMidLine* constructed;
                    Boolean constructedOk = false;
                    try
                    {
                        // If allocation returned null, the pointer stays null and every accessor
                        // falls back to its default.
                        if (newMem != null)
                            constructed = Module1.CGDTMidLine_Constructor(newMem);
                        else
                            constructed = null;
                        constructedOk = true;
                    }
                    finally
                    {
                        // constructedOk is still false only if the native constructor threw, and
                        // then the raw block is freed with the size it was allocated with.
                        if (!constructedOk)
                            Module1.delete(newMem, 560ul);
                    }
                    // Assigned only after construction finished, so the field never holds a
                    // half-built object.
                    m_pCGDTMidLine = constructed;
                }
                // support multiple inheritance interop
                SetSimpleLine((IGDTSimpleLine*)m_pCGDTMidLine) ;

                // Reached only after SetSimpleLine has also handed the same pointer to the base
                // class as its simple-line view.
                failed = false;
            }
            finally
            {
                if (failed)
                    base.Dispose(true);
            }
        }



        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        unsafe public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
        {
            // Managed wrappers are turned into their native pointers, and a null wrapper becomes a
            // null pointer.
            CCommandErrorQueue* _msgs = (msgs == null) ? null : msgs.m_pCCommandErrorQueue;
            // Uses the inherited command configuration when one is set, otherwise passes null.
            CCommandConfiguration* _cc = (m_commandConfiguration == null) ? null : m_commandConfiguration.m_pCCommandConfiguration;

            // The enum is converted through its integer value, so GdtActualNominal and
            // GDTActualNominal must share numbering.
            bool result = Module1.IGDTMidLine_Compute((IGDTMidLine*)m_pCGDTMidLine, (global::GDTAnalysis.GDTActualNominal)(int)which, _msgs, _cc);

            // Refreshes the managed message collection after the native call has queued its
            // errors.
            if (msgs != null)
                msgs.Update();

            return result;
        }


        [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        unsafe public bool Compute(GdtActualNominal which)
        {
            CCommandConfiguration* _cc = (m_commandConfiguration == null) ? null : m_commandConfiguration.m_pCCommandConfiguration;

            // Passes a null error queue, so no messages are collected by this overload.
            return Module1.IGDTMidLine_Compute((IGDTMidLine*)m_pCGDTMidLine, (global::GDTAnalysis.GDTActualNominal)(int)which, null, _cc);
        }


        [Description("Method to release features referenced by this object.")]
        [ComVisible(false)]
        public override void ReleaseFeatureReferences()
        {
            // Both parents are cleared in managed and native state before the base class releases
            // its own references.
            SetFeature1(null);
            SetFeature2(null);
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
            GdtPersistancePairCollection pCurrent = base.GetIntegers();
            // Saved as 1 or 0. LoadObject reads any nonzero value back as true.
            pCurrent.Add(new GdtPersistancePair("MaximumAngle", ((MaximumAngle == true) ? 1 : 0)));
            return pCurrent;
        }


        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection pCurrent = base.GetDoubles();
            // Saved under the name that LoadObject matches in the doubles collection.
            pCurrent.Add(new GdtPersistancePair("NomLength", NomLength));
            return pCurrent;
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
            GdtPersistancePairCollection pCurrent = base.GetRelatedObjects();
            // These four names must match the ones LoadObject looks for in relatedobjects.
            pCurrent.Add(new GdtPersistancePair("NomOrigin", GetNomOrigin()));
            pCurrent.Add(new GdtPersistancePair("NomNormal", GetNomNormal()));
            pCurrent.Add(new GdtPersistancePair("Feature1", GetFeature1()));
            pCurrent.Add(new GdtPersistancePair("Feature2", GetFeature2()));
            return pCurrent;
        }


        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // The base entries come first, then each parent adds its own referenced features to
            // the same collection, which is passed along in turn.
            current = base.ReferencedFeatures(current);

            if (m_pGdtAppliedFeature1 != null)
                current = m_pGdtAppliedFeature1.ReferencedFeatures(current);

            if (m_pGdtAppliedFeature2 != null)
                current = m_pGdtAppliedFeature2.ReferencedFeatures(current);


            return current;
        }


        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            current = base.ReferencedAnnotations(current);

            // Same chaining as ReferencedFeatures, but for annotations, with each null parent
            // skipped.
            if (m_pGdtAppliedFeature1 != null)
                current = m_pGdtAppliedFeature1.ReferencedAnnotations(current);

            if (m_pGdtAppliedFeature2 != null)
                current = m_pGdtAppliedFeature2.ReferencedAnnotations(current);

            return current;
        }


        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Checked before anything is loaded, so a refused version leaves the object unchanged.
            if (version != m_version)
                return false;

            // The base class must load its part first, and its failure stops this load.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            // c counts matches so each loop can stop early. Only the first MaximumAngle or
            // NomLength entry is applied.
            int c = 0;
            if (integers != null)
            {
                for (int i = 0; i < integers.Count; ++i)
                {
                    GdtPersistancePair pGdtPersistancePair = integers[i];

                    if (pGdtPersistancePair.Name.CompareTo("MaximumAngle") == 0)
                    {
                        ++c;
                        // The unboxing cast throws InvalidCastException if the stored object is
                        // not a boxed Int32.
                        Boolean lValue = (((Int32)pGdtPersistancePair.NamedObject) == 0 ? false : true);
                        // Goes through the property, so nothing is stored when there is no native
                        // object.
                        MaximumAngle = lValue;
                    }

                    // optimization to exit the loop early.
                    if (c >= 1)
                        break;

                }
            }

            c = 0;
            if (doubles != null)
            {
                for (int i = 0; i < doubles.Count; ++i)
                {
                    GdtPersistancePair pGdtPersistancePair = doubles[i];

                    if (pGdtPersistancePair.Name.CompareTo("NomLength") == 0)
                    {
                        ++c;
                        // Unboxes a double. The NomLength setter then raises a FeatureBoundary
                        // event during loading.
                        NomLength = (double)pGdtPersistancePair.NamedObject;
                    }


                    // optimization to exit the loop early.
                    if (c >= 1)
                        break;
                }
            }

            c = 0;
            if (relatedobjects != null)
            {
                for (int i = 0; i < relatedobjects.Count; ++i)
                {
                    GdtPersistancePair pGdtPersistancePair = relatedobjects[i];

                    // Each matching name adds one to c, duplicates included. For example, with
                    // NomOrigin, NomOrigin, NomNormal, Feature1, Feature2, c reaches 4 at Feature1
                    // and the loop stops there.
                    if (pGdtPersistancePair.Name.CompareTo("NomOrigin") == 0)
                    {
                        ++c;
                        // `as` yields null for an object of another type, and SetNomOrigin stores
                        // null as zeros.
                        SetNomOrigin(pGdtPersistancePair.NamedObject as global::MidaVex.Geometry.GeoPoint);
                    }
                    else
                        if (pGdtPersistancePair.Name.CompareTo("NomNormal") == 0)
                        {
                            ++c;
                            SetNomNormal(pGdtPersistancePair.NamedObject as global::MidaVex.Geometry.GeoUnitVector);
                        }
                        else
                            if (pGdtPersistancePair.Name.CompareTo("Feature1") == 0)
                            {
                                ++c;
                                // An entry that is not a GdtAppliedFeature becomes null and clears
                                // the first parent.
                                SetFeature1(pGdtPersistancePair.NamedObject as global::MidaVex.GdtAnalysis.GdtAppliedFeature);
                            }
                            else
                                if (pGdtPersistancePair.Name.CompareTo("Feature2") == 0)
                                {
                                    ++c;
                                    SetFeature2(pGdtPersistancePair.NamedObject as global::MidaVex.GdtAnalysis.GdtAppliedFeature);
                                }

                    // optimization to exit the loop early.
                    if (c >= 4)
                        break;
                }
            }

            // Returns true even when a named entry is absent, so missing values keep what the
            // object already had.
            return true;
        }


        [Description("A string describing the object type")]
        public override string ToString()
        {
            // The display name comes from the resource string IDS_MIDLINE, not from the class
            // name.
            return Module1.ResourceString("IDS_MIDLINE");
        }

        unsafe private void _Dispose()
        {
            _FinalDispose();
        }

        unsafe private void _FinalDispose()
        {
            // The size must match the 560 bytes allocated in the constructor.
            if (m_pCGDTMidLine != null)
            {
                // Clearing the pointer afterwards makes a second call do nothing and sends
                // accessors to their defaults.
                Module1.ReleaseObject(m_pCGDTMidLine, 560ul);
                m_pCGDTMidLine = null;
            }
        }


        [HandleProcessCorruptedStateExceptions]
        unsafe protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {


            // In the disposing path, return skips the second block, and the finally still runs
            // base.Dispose. Either path frees the native object and calls the base once.
            if (disposing)
            {
                try
                {
                    _Dispose();
                    return;
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }

            try
            {
                // The finalizer path frees the same native memory without going through _Dispose.
                _FinalDispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
