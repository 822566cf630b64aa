/*
 * Wraps a native size constraint so it can be configured, persisted and queried through COM. The
 * constructor creates the native object and hands it to the annotation base. Every setting then
 * goes through SizeConstraintState, which is looked up from the native pointer, and each setter
 * raises OnNominalModified even when no state is attached. Persistence splits the settings into
 * integer, double, feature and related-object pairs, and LoadObject reads them back by name
 * through the same setters. Dispose clears the native pointer and releases the native object with
 * its allocated size.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    [
    ComVisible(true),
    CLSCompliant(true),
    ClassInterface(ClassInterfaceType.AutoDual),
    Guid("07DE12AA-756F-492E-8D9B-D9F5DFDFB555"),
    Description("A size constraint tolerance object.")
    ]
    public partial class GdtSizeConstraint : GdtAnnotation, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Persistence format version. GetVersion reports it, and LoadObject returns false for any
        /// other version before touching any data.
        /// </summary>
        private static int m_version = 1;

        /// <summary>
        /// Native object created in the constructor and released by Cleanup1Attempt3. It is set to
        /// null once released, after which OpposedPointsNotFound returns false.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTSizeConstraint* m_pCGDTSizeConstraint;
        /// <summary>
        /// Managed copy of the reference feature, kept alongside the native state so GetFeatures
        /// and ReferencedFeatures can report it.
        /// </summary>
        private GdtFeature m_pGdtReferenceFeature;
        /// <summary>
        /// Held as given by SetCharacteristics and returned unchanged by GetCharacteristics; null
        /// until set.
        /// </summary>
        private GdtSizeCharacteristicCollection m_pGdtSizeCharacteristicCollection;

        public GdtSizeConstraint()
        {
            // If creation or attachment throws, the base is disposed and the exception rethrown,
            // so a half-built object does not remain.
            try
            {
                unsafe
                {
                    m_pCGDTSizeConstraint = global::GDTAnalysis.CGDTSizeConstraint.Create();
                    // The base receives the native object through its annotation interface. This
                    // must follow Create because it uses the pointer just created.
                    SetAnnotation((global::GDTAnalysis.IGDTAnnotation*)m_pCGDTSizeConstraint);
                    m_pGdtReferenceFeature = null;
                    m_pGdtSizeCharacteristicCollection = null;
                }
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        [
        Description("Specifies the type of size constraint"),
        Guid("476BBB5B-1E48-437B-83AC-DC5805F6B327"),
        ComVisible(true)
        ]
        public enum GdtSizeConstraintType : int
        {
            StandardDeviationOfSizes = 0,
            RangeOfSizes = 1,
        }

        [
        Description("The opposed points not found.")
        ]
        public unsafe bool OpposedPointsNotFound
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reads the flag straight from the native object through its size-constraint
                // interface.
                global::GDTAnalysis.CGDTSizeConstraint* pCSizeConstraint = m_pCGDTSizeConstraint;
                bool notFound = false;
                if (pCSizeConstraint != null)
                {
                    notFound = ((global::GDTAnalysis.IGDTSizeConstraint*)pCSizeConstraint)->OpposedPointsNotFound();
                }
                return notFound;
            }
        }

        [
        Description("The reference sub feature for the tolerance.")
        ]
        public GdtFeature ReferenceFeature
        {
            get
            {
                return m_pGdtReferenceFeature;
            }
            private set
            {
                // Stores the managed feature first, then points the native state at the feature's
                // own state, or clears it for null, so both sides name the same feature. The event
                // marks this as an origin change rather than a parameter change.
                m_pGdtReferenceFeature = value;
                global::GDTAnalysis.SizeConstraintState state = SizeConstraintState;
                unsafe
                {
                    if (state != null)
                        state.ReferenceFeature = value != null ? Module1.GetState<global::GDTAnalysis.FeatureState>(value.GetNativePointer()) : null;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationOrigin));
            }
        }

        /// <summary>
        /// The state of the attached native size constraint, null while detached.
        /// </summary>
        private unsafe global::GDTAnalysis.SizeConstraintState SizeConstraintState
        {
            get { return Module1.GetState<global::GDTAnalysis.SizeConstraintState>(m_pCGDTSizeConstraint); }
        }

        [Description("Specifies the type of size constraint")]
        public GdtSizeConstraintType ConstraintType
        {
            get
            {
                global::GDTAnalysis.SizeConstraintState state = SizeConstraintState;
                // When no state is attached, the getter falls back to StandardDeviationOfSizes and
                // the setter below only raises the event.
                return state != null ? (GdtSizeConstraintType)state.ConstraintType : GdtSizeConstraintType.StandardDeviationOfSizes;
            }
            set
            {
                global::GDTAnalysis.SizeConstraintState state = SizeConstraintState;
                if (state != null)
                    state.ConstraintType = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The size constraint tolerance value.")]
        public double Tolerance
        {
            get
            {
                global::GDTAnalysis.SizeConstraintState state = SizeConstraintState;
                // Returns 0.0 while detached. A value set while detached is not kept, since only
                // the native state stores it.
                return state != null ? state.Tolerance : 0.0;
            }
            set
            {
                global::GDTAnalysis.SizeConstraintState state = SizeConstraintState;
                if (state != null)
                    state.Tolerance = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("Method to get the size characteristics the constraint applies to.")]
        public GdtSizeCharacteristicCollection GetCharacteristics()
        {
            return m_pGdtSizeCharacteristicCollection;
        }

        [Description("Method to set the size characteristics the constraint applies to.")]
        public void SetCharacteristics(GdtSizeCharacteristicCollection characteristics)
        {
            // The managed reference is stored before the state check, so GetCharacteristics
            // returns it even when no native state is attached.
            m_pGdtSizeCharacteristicCollection = characteristics;
            global::GDTAnalysis.SizeConstraintState state = SizeConstraintState;
            if (state != null)
                state.Characteristics = characteristics;
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
        }

        /// <summary>
        /// The results of the last evaluation: each holds the measured value and the distance out of tolerance.
        /// </summary>
        [Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtSizeConstraintResultCollection GetResults()
        {
            // Stays empty while detached.
            GdtSizeConstraintResultCollection results = new GdtSizeConstraintResultCollection();
            global::GDTAnalysis.SizeConstraintState state = SizeConstraintState;
            if (state != null)
            {
                // Each native result becomes one managed result built from its feature, the value
                // at index 0 and the value at index 1, in that order.
                foreach (global::GDTAnalysis.ToleranceResult r in state.Results)
                    results.Add(new GdtSizeConstraintResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1)));
            }
            return results;
        }

        #region //Overrides

        [
        Description("A string describing the object type")
        ]
        public override string ToString()
        {
            return Module1.ResourceString("IDS_SIZE_CONSTRAINT");
        }

        #region //Persistance overrides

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
            GdtPersistancePairCollection integers = base.GetIntegers();

            // Stored as a boxed int under ConstraintType. LoadObject unboxes it with (int), which
            // only succeeds if the pair holds an int.
            ValueType vtType = (int)ConstraintType;
            integers.Add(new GdtPersistancePair("ConstraintType", vtType));
            return integers;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection doubles = base.GetDoubles();
            ValueType vt;

            // OpposedCriteria and Tolerance are stored as boxed doubles under their own names.
            // LoadObject reads them back with a (double) cast, so both must stay double.
            ValueType vtCriteria = OpposedCriteria;
            doubles.Add(new GdtPersistancePair("OpposedCriteria", vtCriteria));

            vt = Tolerance;
            doubles.Add(new GdtPersistancePair("Tolerance", vt));
            return doubles;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection features = base.GetFeatures();
            GdtFeature feature = m_pGdtReferenceFeature;
            if (feature != null)
            {
                // The pair is keyed by the feature's IUnknown address as text.
                // GetIUnknownForObject adds a reference, which the Release below gives back.
                IntPtr pUnknown = Marshal.GetIUnknownForObject(feature);
                features.Add(new GdtPersistancePair(pUnknown.ToString(), m_pGdtReferenceFeature));
                Marshal.Release(pUnknown);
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
            GdtPersistancePairCollection relatedObjects = base.GetRelatedObjects();
            // Stored even when null, under the name LoadObject looks for.
            relatedObjects.Add(new GdtPersistancePair("Characteristics", GetCharacteristics()));
            return relatedObjects;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // Starts from what the base collects, then adds the reference feature. The scan below
            // stops at the first entry equal to it. The pair is appended either way, but the
            // feature's own references are followed only when it was not already in the
            // collection, so a feature reached twice is walked once.
            current = base.ReferencedFeatures(current);
            if (m_pGdtReferenceFeature != null)
            {
                bool bFound = false;
                for (int i = 0; i < current.Count; ++i)
                {
                    if (current[i].NamedObject.Equals(m_pGdtReferenceFeature))
                    {
                        bFound = true;
                    }

                    if (bFound)
                    {
                        break;
                    }
                }

                IntPtr pUnknown = Marshal.GetIUnknownForObject(m_pGdtReferenceFeature);
                current.Add(new GdtPersistancePair(pUnknown.ToString(), m_pGdtReferenceFeature));
                Marshal.Release(pUnknown);

                if (!bFound)
                {
                    current = m_pGdtReferenceFeature.ReferencedFeatures(current);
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
            // The version is checked before the base loads, so a mismatched version leaves the
            // object untouched.
            if (version != m_version)
            {
                return false;
            }

            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return false;
            }

            // Each loop counts the names it recognises and stops as soon as all expected ones are
            // read; unknown names are skipped. Values go through the public setters, so each one
            // raises OnNominalModified.
            int nCountOfReadProperties = 0;
            for (int i = 0; (integers != null) && (i < integers.Count); ++i)
            {
                GdtPersistancePair pair = integers[i];
                if (pair.Name.CompareTo("ConstraintType") == 0)
                {
                    nCountOfReadProperties++;
                    ConstraintType = (GdtSizeConstraintType)(int)pair.NamedObject;
                }

                if (nCountOfReadProperties >= 1)
                {
                    break;
                }
            }

            nCountOfReadProperties = 0;
            for (int i = 0; (doubles != null) && (i < doubles.Count); ++i)
            {
                GdtPersistancePair pair = doubles[i];
                if (pair.Name.CompareTo("OpposedCriteria") == 0)
                {
                    nCountOfReadProperties++;
                    OpposedCriteria = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("Tolerance") == 0)
                {
                    nCountOfReadProperties++;
                    Tolerance = (double)pair.NamedObject;
                }

                if (nCountOfReadProperties >= 2)
                {
                    break;
                }
            }

            // Only the entry at index 1 is read, and the loop ends after it. A collection with one
            // or no entries leaves ReferenceFeature unchanged, and a non-feature entry sets it to
            // null through the as cast.
            for (int i = 1; (features != null) && (i < features.Count); ++i)
            {
                GdtPersistancePair pair = features[i];
                ReferenceFeature = pair.NamedObject as GdtFeature;

                if (i >= 1)
                {
                    break;
                }
            }

            nCountOfReadProperties = 0;
            for (int i = 0; (relatedobjects != null) && (i < relatedobjects.Count); ++i)
            {
                GdtPersistancePair pair = relatedobjects[i];
                if (pair.Name.CompareTo("Characteristics") == 0)
                {
                    nCountOfReadProperties++;
                    // A pair holding something other than a characteristics collection sets null
                    // through the as cast.
                    SetCharacteristics(pair.NamedObject as GdtSizeCharacteristicCollection);
                }

                if (nCountOfReadProperties >= 1)
                {
                    break;
                }
            }

            // Returns true once the version and base load pass, even if none of this class's named
            // values were found.
            return true;
        }
        #endregion //Persistance overrides

        #endregion //Overrides

        #region //IDisposable Support

        /// <summary>
        /// If you need to clean up anything other than managed objects in the Dispose(), do it here.
        /// </summary>
        private void CleanupObject()
        {
            Cleanup1Attempt3();
        }

        /// <summary>
        /// Releases the native size constraint with the size it was allocated with.
        /// </summary>
        private unsafe void Cleanup1Attempt3()
        {
            // The field is cleared before the release, so later reads see null rather than a freed
            // pointer.
            global::GDTAnalysis.CGDTSizeConstraint* p = m_pCGDTSizeConstraint;
            m_pCGDTSizeConstraint = null;
            Module1.ReleaseObject(p, Module1.SizeConstraintSize);
        }

        //The bulk of the clean-up code is implemented in Dispose(bool disposing)
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            // Both branches release the native object and then dispose the base, which the finally
            // runs even if the release throws.
            if (disposing)
            {
                // free managed resources when explicitly called
                try
                {
                    CleanupObject();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // When called by runtime from Finalize, don't release
                // other objects, because they may have already been deleted.
                try
                {
                    // The finalizer path calls the release directly, bypassing CleanupObject.
                    Cleanup1Attempt3();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        #endregion //IDisposable Support
    }
}
