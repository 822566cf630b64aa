/*
 * Provides the shared line layer for line features, sitting between GdtFeature and concrete types
 * such as GdtAxis. It holds a borrowed pointer to the native simple-line interface, which a
 * derived constructor supplies through SetSimpleLine. The nominal line is read and written through
 * that pointer, and the actual fitted line is read back as well. In persistence, the nominal line
 * goes out as a "NomLine" related object after GdtFeature's pairs, and LoadObject restores it
 * after the base level has loaded. Dispose only clears the pointer; freeing the native object is
 * left to the derived class.
 */
namespace MidaVex.GdtAnalysis
{
    [System.Runtime.InteropServices.ComVisible(true),
     System.Runtime.InteropServices.Guid("460E8F0E-A0F3-4D2A-B7B8-6D167C932EE5"),
     System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual),
     System.CLSCompliant(true),
     System.ComponentModel.Description("A simple line feature object, base class for all line feature types.")
    ]
    public abstract partial class GdtSimpleLine : GdtFeature, IGdtPersistance
    {
        /// <summary>
        /// Borrowed pointer: it stays null until SetSimpleLine runs, and disposal clears it without
        /// freeing anything.
        /// </summary>
        unsafe private global::GDTAnalysis.IGDTSimpleLine* m_pGDTSimpleLine; // The corresponding data exchange structure in the DLL.

        [System.ComponentModel.Description("Returns the nominal line.")]
        public unsafe MidaVex.Geometry.GeoLine GetNomLine()
        {
            MidaVex.Geometry.GeoLine result = new MidaVex.Geometry.GeoLine();
            // The native side writes into the new GeoLine's own native storage. With no native
            // object, a default GeoLine is returned instead of null.
            if (m_pGDTSimpleLine != null)
            {
                m_pGDTSimpleLine->GetNomLine((global::GDTAnalysis.CLine*)result.GetNativePointer());
            }
            return result;
        }

        [System.ComponentModel.Description("Sets the nominal line.")]
        public unsafe void SetNomLine(MidaVex.Geometry.GeoLine value)
        {
            // The nominal line is set and the FeatureGeometric event raised only when the native
            // object, the line and its native pointer all exist. Otherwise the call does nothing.
            if (m_pGDTSimpleLine != null && value != null && value.GetNativePointer() != null)
            {
                m_pGDTSimpleLine->SetNomLine((global::GDTAnalysis.CLine*)value.GetNativePointer());
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }
        }

        [System.ComponentModel.Description("Returns the actual (fitted) line after Compute, null before.")]
        public unsafe MidaVex.Geometry.GeoLine GetActLine()
        {
            if (m_pGDTSimpleLine == null)
            {
                return null;
            }
            MidaVex.Geometry.GeoLine result = new MidaVex.Geometry.GeoLine();
            // A false result from the native side means there is no fitted line. The unused
            // GeoLine is disposed and null is returned, as when no native object is attached.
            if (!m_pGDTSimpleLine->GetActLine((global::GDTAnalysis.CLine*)result.GetNativePointer()))
            {
                result.Dispose();
                return null;
            }
            return result;
        }

        /// <summary>
        /// Reads back the nominal line saved by GetRelatedObjects, after the base levels.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // The base level loads first, and its failure stops the load before any line value is
            // applied.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return false;
            }
            for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
            {
                GdtPersistancePair pair = relatedobjects[i];
                // Pairs named NomLine that do not hold a GeoLine are skipped. There is no break,
                // so when several match, the last one applied wins.
                if (pair.Name.CompareTo("NomLine") == 0 && pair.NamedObject is MidaVex.Geometry.GeoLine)
                {
                    SetNomLine((MidaVex.Geometry.GeoLine)pair.NamedObject);
                }
            }
            return true;
        }
        static private int m_version = 1;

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

            // The line-level version is saved as an extra integer pair next to the base level's
            // integers.
            integers.Add(new GdtPersistancePair("SimpleLineVersion", m_version));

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
            GdtPersistancePairCollection relObjects = base.GetRelatedObjects();

            // The line comes from GetNomLine, so with no native object a default GeoLine is saved.
            relObjects.Add((new GdtPersistancePair("NomLine", this.GetNomLine())));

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

        // Constructor
        unsafe protected GdtSimpleLine() {
            bool fail = true;
            try{
                // Starts with no native object. Until a derived constructor calls SetSimpleLine,
                // every line accessor takes its null path.
                m_pGDTSimpleLine = (global::GDTAnalysis.IGDTSimpleLine*)0;
                fail = false;
            }
            finally {
                if(fail) {
                    Dispose(true);
                }
            }
        }

        // Sets the simple line structure
        unsafe private protected void SetSimpleLine(global::GDTAnalysis.IGDTSimpleLine* obj) {
            // Passes the same pointer on to GdtFeature, so both levels work on one native object.
            // The derived class keeps ownership of it.
            m_pGDTSimpleLine = obj;
            SetFeature((global::GDTAnalysis.IGDTFeature*)obj);
        }

        private void my_dispose() {
            my_dispose_unmanaged();
        }

        unsafe private void my_dispose_unmanaged() {
            // Only forgets the pointer. The native object stays with the derived class, and
            // GdtAxis frees it before this runs.
            m_pGDTSimpleLine = (global::GDTAnalysis.IGDTSimpleLine*)0;
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]  bool disposing)
        {
            // Both branches clear the pointer and then hand off to GdtFeature's Dispose. The
            // finally makes sure the base runs even if clearing throws.
            if (disposing) {
                try {
                    my_dispose();
                }
                finally {
                    base.Dispose(true);
                }
            } else {
                try {
                    my_dispose_unmanaged();
                }
                finally {
                    base.Dispose(false);
                }
            }
        }
    }
}
