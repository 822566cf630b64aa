/*
 * Wraps a native counterbore tolerance of 448 bytes that is evaluated with an optional reference
 * feature and two sets of ISO size characteristics. The constructor allocates and constructs the
 * native object and registers it with the dimension-tolerance base. The ReferenceFeature setter
 * and the characteristic setters keep a managed copy, push the value into the native object's
 * state when one is attached, and raise OnNominalModified. GetResults turns the base's last
 * results into counterbore result objects. Persistence stores the united-feature flag as an
 * integer, the reference feature as a feature entry and the characteristics as named related
 * objects, and LoadObject reads them back through the same setters.
 */
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A counterbore diameter tolerance object.
    /// </summary>
    [System.Runtime.InteropServices.Guid("4EF74A85-5794-4B07-BD7B-D3E1BDEFE3BD")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.CLSCompliant(true)]
    [System.ComponentModel.Description("A counterbore diameter tolerance object.")]
    public partial class GdtCounterBore : GdtDimensionTolerance, System.ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Native counterbore owned by this wrapper; null if the allocation returned null or after
        /// ReleaseNative has run.
        /// </summary>
        private unsafe CGDTCounterBore* m_pCGDTCounterBore;
        /// <summary>
        /// Managed copy of the reference feature, null until the private setter assigns it; the
        /// persistence and reference walks read this field.
        /// </summary>
        private GdtFeature m_pGdtReferenceFeature;
        /// <summary>
        /// Persisted format version; LoadObject rejects data written with any other number.
        /// </summary>
        private static int m_version = 1;

        /// <summary>
        /// Managed copies of the characteristic collections, returned by the getters and written
        /// out by GetRelatedObjects.
        /// </summary>
        private GdtSizeCharacteristicCollection m_pGdtUpperSizeCharacteristicCollection;
        private GdtSizeCharacteristicCollection m_pGdtLowerSizeCharacteristicCollection;

        /// <summary>
        /// Constructor
        /// </summary>
        public unsafe GdtCounterBore()
        {
            bool constructed = false;
            try
            {
                CGDTCounterBore* counterBore;
                // Raw storage of 448 bytes; the same size must be used when this memory is deleted
                // here or released in ReleaseNative.
                var memory = (CGDTCounterBore*)Module1.@new(448ul);
                // Stays false only if the native constructor throws; the finally then frees the
                // raw memory that never became an object.
                bool created = false;
                try
                {
                    if (memory != null)
                    {
                        counterBore = Module1.ConstructCounterBore(memory);
                        created = true;
                    }
                    else
                    {
                        // A null allocation leaves the wrapper with a null native pointer instead
                        // of throwing.
                        counterBore = null;
                        created = true;
                    }
                }
                finally
                {
                    if (!created)
                        Module1.delete(memory, 448ul);
                }
                m_pCGDTCounterBore = counterBore;
                this.m_pGdtReferenceFeature = null;
                // Registers the native object with the base through its dimension-tolerance
                // interface; the base needs it before any inherited member is used.
                SetDimensionTolerance((IGDTDimensionTolerance*)this.m_pCGDTCounterBore);
                constructed = true;
            }
            finally
            {
                // On any failure above, the base is disposed so a half-built wrapper releases what
                // it holds.
                if (!constructed)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// The reference sub feature for the tolerance.
        /// </summary>
        [System.ComponentModel.Description("The reference sub feature for the tolerance.")]
        public unsafe GdtFeature ReferenceFeature
        {
            get { return m_pGdtReferenceFeature; }
            private set
            {
                // The native counterbore gets the feature's native object too.
                m_pGdtReferenceFeature = value;
                // The native state is updated only when one is attached; the managed field and the
                // event change either way.
                global::GDTAnalysis.CounterBoreState state = CounterBoreState;
                if (state != null)
                    state.ReferenceFeature = value != null ? Module1.GetState<global::GDTAnalysis.FeatureState>(value.GetNativePointer()) : null;
                // AnnotationOrigin tells listeners the tolerance's reference changed, while the
                // characteristic setters report AnnotationParameter.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationOrigin));
            }
        }

        /// <summary>
        /// The state of the attached native counterbore, null while detached.
        /// </summary>
        private unsafe global::GDTAnalysis.CounterBoreState CounterBoreState
        {
            // Looks the state up from the current native pointer on every access instead of
            // caching it.
            get { return Module1.GetState<global::GDTAnalysis.CounterBoreState>(m_pCGDTCounterBore); }
        }

        [System.ComponentModel.Description("Method to get the ISO lower size characteristics.")]
        public GdtSizeCharacteristicCollection GetIsoLowerCharacteristics()
        {
            return m_pGdtLowerSizeCharacteristicCollection;
        }

        [System.ComponentModel.Description("Method to set the ISO lower size characteristics.")]
        public void SetIsoLowerCharacteristics(GdtSizeCharacteristicCollection characteristics)
        {
            // Stored and pushed to the native state before the event is raised, so handlers read
            // the new value.
            m_pGdtLowerSizeCharacteristicCollection = characteristics;
            global::GDTAnalysis.CounterBoreState state = CounterBoreState;
            if (state != null)
                state.LowerCharacteristics = characteristics;
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
        }

        [System.ComponentModel.Description("Method to get the ISO upper size characteristics.")]
        public GdtSizeCharacteristicCollection GetIsoUpperCharacteristics()
        {
            return m_pGdtUpperSizeCharacteristicCollection;
        }

        [System.ComponentModel.Description("Method to set the ISO upper size characteristics.")]
        public void SetIsoUpperCharacteristics(GdtSizeCharacteristicCollection characteristics)
        {
            // Same steps as SetIsoLowerCharacteristics, for the upper set.
            m_pGdtUpperSizeCharacteristicCollection = characteristics;
            global::GDTAnalysis.CounterBoreState state = CounterBoreState;
            if (state != null)
                state.UpperCharacteristics = characteristics;
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
        }

        /// <summary>
        /// The results of the last evaluation: each holds the measured value and the distance out of tolerance.
        /// </summary>
        [System.ComponentModel.Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtCounterBoreResultCollection GetResults()
        {
            // A new collection is built on every call, so callers get a snapshot of LastResults
            // rather than a live view.
            GdtCounterBoreResultCollection results = new GdtCounterBoreResultCollection();
            // Each native result supplies its feature and its values at positions 0 and 1, passed
            // to the result constructor in that order.
            foreach (global::GDTAnalysis.ToleranceResult r in LastResults)
                results.Add(new GdtCounterBoreResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1)));
            return results;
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
        /// Returns the object's persisted strings.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            return base.GetStrings();
        }

        /// <summary>
        /// Returns the object's persisted integers.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection obj = base.GetIntegers();
            // The flag is stored as 1 or 0; LoadObject treats any non-zero value as true.
            System.ValueType val = IsoUnitedFeature ? 1 : 0;
            obj.Add(new GdtPersistancePair("IsoUnitedFeature", val));
            return obj;
        }

        /// <summary>
        /// Returns the object's persisted doubles.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            return base.GetDoubles();
        }

        /// <summary>
        /// Returns the object's persisted features.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection obj = base.GetFeatures();
            // The entry is keyed by the feature's COM IUnknown address as text; the reference
            // taken by GetIUnknownForObject is released at once, so only the string is kept.
            GdtFeature val = m_pGdtReferenceFeature;
            if (val != null)
            {
                System.IntPtr num = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(val);
                obj.Add(new GdtPersistancePair(num.ToString(), m_pGdtReferenceFeature));
                System.Runtime.InteropServices.Marshal.Release(num);
            }
            return obj;
        }

        /// <summary>
        /// Returns the object's persisted annotations.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            return base.GetAnnotations();
        }

        /// <summary>
        /// Returns the object's persisted related objects.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection obj = base.GetRelatedObjects();
            obj.Add(new GdtPersistancePair("IsoLowerCharacteristics", GetIsoLowerCharacteristics()));
            obj.Add(new GdtPersistancePair("IsoUpperCharacteristics", GetIsoUpperCharacteristics()));
            return obj;
        }

        /// <summary>
        /// Retrieves all features referenced directly via the object via persistance.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            current = base.ReferencedFeatures(current);
            // Before adding the reference feature, the list is scanned for an entry equal to it;
            // the scan stops at the first match.
            if (m_pGdtReferenceFeature != null)
            {
                int i = 0;
                bool fnd = false;
                while (i < current.Count)
                {
                    bool matched;
                    if (!current[i].NamedObject.Equals(m_pGdtReferenceFeature))
                        matched = fnd;
                    else
                        matched = true;
                    fnd = matched;
                    ++i;
                    if (fnd)
                        break;
                }
                System.IntPtr intptr = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(m_pGdtReferenceFeature);
                // The pair is added whether or not the feature was already present, so the list
                // can hold it more than once.
                current.Add(new GdtPersistancePair(intptr.ToString(), m_pGdtReferenceFeature));
                System.Runtime.InteropServices.Marshal.Release(intptr);
                // Only a feature not already in the list is walked into, so one shared by several
                // objects has its own references collected once.
                if (!fnd)
                    current = m_pGdtReferenceFeature.ReferencedFeatures(current);
            }
            return current;
        }

        /// <summary>
        /// Retrieves all annotations referenced directly via the object via persistance.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return base.ReferencedAnnotations(current);
        }

        /// <summary>
        /// Loads the object from persisted items.
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        [System.Runtime.InteropServices.ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // The version check runs before the base loads, so mismatched data leaves the object
            // unchanged.
            if (version != m_version)
                return false;
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;
            // num1 counts matched names so each loop can stop once its expected entries have been
            // read.
            int num1 = 0;
            int i1 = 0;
            GdtPersistancePair obj1;
            GdtPersistancePair obj2;
            int i2 = 0;
            // Stops after the first IsoUnitedFeature entry; a null list leaves the flag unchanged.
            while (integers != null && i2 < integers.Count)
            {
                obj2 = integers[i2];
                if (obj2.Name.CompareTo("IsoUnitedFeature") == 0)
                {
                    num1++;
                    int flag;
                    // The cast unboxes the stored value, which therefore has to be a boxed int.
                    if ((int)obj2.NamedObject != 0)
                        flag = 1;
                    else
                        flag = 0;
                    bool val = flag != 0;
                    IsoUnitedFeature = val;
                }
                ++i2;
                if (num1 >= 1)
                    break;
            }
            // Index 0 is skipped and only index 1 is read: i1 starts at 1, becomes 2 after one
            // pass, and 2 - 1 >= 1 ends the loop. A list with fewer than two entries leaves
            // ReferenceFeature unchanged.
            i1 = 1;
            while (features != null && i1 < features.Count)
            {
                obj1 = features[i1];
                // The private setter also pushes the feature into the native state and raises the
                // event; an entry that is not a feature sets null.
                ReferenceFeature = obj1.NamedObject as GdtFeature;
                ++i1;
                if (i1 - 1 >= 1)
                    break;
            }
            // Reset so the related-object loop counts its own names; it stops after two matches,
            // duplicates included, so a repeated name can keep the other one from being read.
            num1 = 0;
            int i = 0;
            while (relatedobjects != null && i < relatedobjects.Count)
            {
                obj1 = relatedobjects[i];
                if (obj1.Name.CompareTo("IsoLowerCharacteristics") == 0)
                {
                    num1++;
                    SetIsoLowerCharacteristics(obj1.NamedObject as GdtSizeCharacteristicCollection);
                }
                else if (obj1.Name.CompareTo("IsoUpperCharacteristics") == 0)
                {
                    num1++;
                    SetIsoUpperCharacteristics(obj1.NamedObject as GdtSizeCharacteristicCollection);
                }
                ++i;
                if (num1 >= 2)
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
            return Module1.ResourceString("IDS_COUNTERBORE");
        }

        private void DisposeManagedResources()
        {
            ReleaseNative();
        }

        /// <summary>
        /// Releases the native counterbore with the size it was allocated with.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            // The field is cleared before the release call, so the wrapper never keeps a pointer
            // to freed memory; 448 matches the constructor's allocation.
            CGDTCounterBore* p = m_pCGDTCounterBore;
            m_pCGDTCounterBore = null;
            Module1.ReleaseObject(p, 448ul);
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
