/*
 * Holds an ordered list of GdtAppliedFeature objects and takes part in the GdtPersistance save and
 * load scheme. On save, the collection contributes no strings, integers, doubles, features or
 * annotations. Its whole content goes out through GetRelatedObjects, as one "AppliedFeature" pair
 * per item in list order. LoadObject rebuilds the list from those pairs and appends to whatever is
 * already held. ReferencedFeatures and ReferencedAnnotations pass a single accumulator collection
 * through every held feature in turn and return the final one.
 */
namespace MidaVex.GdtAnalysis
{
    [System.Runtime.InteropServices.ComVisible(true),
     System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual),
     System.Runtime.InteropServices.Guid("23BD090F-6008-4787-9B44-441F0AA87F09"),
     System.CLSCompliant(true),
     System.ComponentModel.Description("A collection of applied feature objects.")
    ]
    public class GdtAppliedFeatureCollection : System.Collections.CollectionBase, IGdtPersistance
    {
        /// <summary>
        /// Format version of the saved collection: GetVersion reports it, and LoadObject rejects
        /// any other value.
        /// </summary>
        static private int m_version = 1;

        [System.ComponentModel.Description("Returns or sets the applied feature at the specified index")]
        public GdtAppliedFeature this[int index]
        {
            get
            {
                return (MidaVex.GdtAnalysis.GdtAppliedFeature)List[index];
            }
            set
            {
                // The setter goes through List, so CollectionBase's validation and set hooks run
                // and the index is range-checked. Add, Insert, IndexOf, Contains and Remove below
                // go straight to InnerList and skip those hooks.
                List[index] = value;
            }
        }

        [System.ComponentModel.Description("Method to add an applied feature.")]
        public int Add(GdtAppliedFeature dat)
        {
            // ArrayList.Add returns the zero-based slot the item landed in. Nulls and duplicates
            // are accepted.
            return InnerList.Add(dat);
        }

        [System.ComponentModel.Description("Method to copy a feature to an index.")]
        public void CopyTo(MidaVex.GdtAnalysis.GdtAppliedFeatureCollection dats, int index)
        {
            int i;
            // Creates a combined array sized this.Count + index, or dats.Count when larger. The
            // caller's first items fill slots 0 through index-1, and this collection is copied in
            // starting at index. For example, with dats holding 2 and this holding 3, index 2 gives
            // a 5-slot result: two of dats, then three of this. When dats holds more than index
            // items, its later items are overwritten or kept past the copied range.
            System.Array array = System.Array.CreateInstance(typeof(MidaVex.GdtAnalysis.GdtAppliedFeature), System.Math.Max(dats.Count, this.Count + index));
            // Fills slots 0 through dats.Count-1 with the caller's items. The guard before the
            // do-while stops an empty dats from reading dats[0].
            i = 0; if (0 < dats.Count) do
                {
                    array.SetValue(dats[i], i);
                    ++i;
                } while (i < dats.Count);
            // Copies this collection in from slot index onward. A negative index makes
            // ArrayList.CopyTo throw before dats is touched.
            this.List.CopyTo(array, index);
            // Clears dats only after its items are already in the array, because its old contents
            // are part of the result.
            dats.Clear();
            // Every slot is re-added, including unfilled ones as nulls. For example, with dats
            // holding 1, this holding 2 and index 3, the array has 5 slots: slot 0 from dats,
            // slots 1 and 2 null, slots 3 and 4 from this, so dats ends with 5 entries.
            i = 0; if (0 < array.Length) do
                {
                    dats.Add((MidaVex.GdtAnalysis.GdtAppliedFeature)array.GetValue(i));
                    ++i;
                } while (i < array.Length);
        }

        [System.ComponentModel.Description("Method to insert an applied feature.")]
        public void Insert(int index, MidaVex.GdtAnalysis.GdtAppliedFeature value)
        {
            InnerList.Insert(index, value);
        }

        [System.ComponentModel.Description("Method that returns the index of an applied feature.")]
        public int IndexOf(MidaVex.GdtAnalysis.GdtAppliedFeature value)
        {
            return InnerList.IndexOf(value);
        }

        [System.ComponentModel.Description("True if feature in contained in the collection.")]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        public bool Contains(MidaVex.GdtAnalysis.GdtAppliedFeature value)
        {
            return InnerList.Contains(value);
        }

        [System.ComponentModel.Description("Method to remove an applied feature from the collection.")]
        public void Remove(MidaVex.GdtAnalysis.GdtAppliedFeature value)
        {
            // ArrayList.Remove drops only the first item that Equals value. An absent value leaves
            // the list unchanged.
            InnerList.Remove(value);
        }

        // Persistance
        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual int GetVersion()
        {
            return m_version;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetStrings()
        {
            return new GdtPersistancePairCollection();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetIntegers()
        {
            return new GdtPersistancePairCollection();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetDoubles()
        {
            return new GdtPersistancePairCollection();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetFeatures()
        {
            return new GdtPersistancePairCollection();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetAnnotations()
        {
            return new GdtPersistancePairCollection();
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects()
        {
            // Each saved pair holds the feature object itself, in list order, which is what
            // LoadObject reads back.
            GdtPersistancePairCollection related = new GdtPersistancePairCollection();
            for (int i = 0; i < InnerList.Count; i++)
            {
                related.Add(new GdtPersistancePair("AppliedFeature", InnerList[i]));
            }
            return related;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures(
        MidaVex.GdtAnalysis.GdtPersistancePairCollection current)
        {
            int i = 0;

            if (0 < InnerList.Count)
                do
                {
                    // The accumulator returned by one feature is handed to the next, so results
                    // build up in list order. With an empty list, current comes back unchanged.
                    current = ((MidaVex.GdtAnalysis.GdtAppliedFeature)InnerList[i]).ReferencedFeatures(current);
                    ++i;
                } while (i < InnerList.Count);

            return current;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(
            MidaVex.GdtAnalysis.GdtPersistancePairCollection current)
        {
            int i = 0;

            if (0 < InnerList.Count)
                do
                {
                    current = ((MidaVex.GdtAnalysis.GdtAppliedFeature)InnerList[i]).ReferencedAnnotations(current);
                    ++i;
                } while (i < InnerList.Count);

            return current;
        }

        [System.Runtime.InteropServices.ComVisible(false)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool LoadObject(int version,
            MidaVex.GdtAnalysis.GdtPersistancePairCollection integers,
            MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles,
            MidaVex.GdtAnalysis.GdtPersistancePairCollection strings,
            MidaVex.GdtAnalysis.GdtPersistancePairCollection features,
            MidaVex.GdtAnalysis.GdtPersistancePairCollection annotations,
            MidaVex.GdtAnalysis.GdtPersistancePairCollection relatedobjects)
        {
            // Any version other than 1 is refused before anything is added.
            if (version != m_version) return false;

            int i = 0;

            // Loading appends and never clears, so loading into a non-empty collection keeps the
            // old items ahead of the new ones. Pair names are not checked, and a null
            // relatedobjects loads nothing but still returns true.
            while ((relatedobjects != null) && (i < relatedobjects.Count))
            {
                MidaVex.GdtAnalysis.GdtPersistancePair item = relatedobjects[i];

                if (item.NamedObject != null)
                {
                    // A NamedObject that is not a GdtAppliedFeature makes this cast throw
                    // InvalidCastException.
                    MidaVex.GdtAnalysis.GdtAppliedFeature obj = (MidaVex.GdtAnalysis.GdtAppliedFeature)item.NamedObject;

                    // Applied features with no Feature set are skipped silently, so the loaded
                    // count can be smaller than the number of pairs.
                    if (obj.Feature != null)
                    {
                        this.Add(obj);
                    }
                }
                ++i;
            }

            return true;
        }
    }
}
