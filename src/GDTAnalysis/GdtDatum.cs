using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using GDTAnalysis;
using System;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A datum annotation object.
    /// </summary>
    [Guid("E1450098-3770-4DAD-8D95-88006C1C90DE")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
    [Description("A datum annotation object.")]
    [ComVisible(true)]
    public partial class GdtDatum : GdtAnnotation, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Version written by GetVersion and required by LoadObject; data saved under any other
        /// number is rejected.
        /// </summary>
        private static int m_version = 1;

        private protected GdtDatumTargetCollection m_pDatumTargetCollection;
        private unsafe CGDTDatum* m_pCGDTDatum;

        #region "PLATFORM SPECIFIC USER METHODS"

        /// <summary>
        /// Constructor.
        /// </summary>
        public unsafe GdtDatum() : base()
        {
            bool constructed = false;
            try
            {
                // The native block is 248 bytes; the same size must be passed to delete below, so
                // the two numbers have to change together.
                CGDTDatum* memory = (CGDTDatum*)Module1.@new(248ul);
                CGDTDatum* datum;
                bool initialized = false;
                try
                {
                    datum = memory != null ? Module1.ConstructCGDTDatum(memory) : null;
                    initialized = true;
                }
                finally
                {
                    // Only when the native constructor throws is the raw block freed here; once
                    // constructed, ownership passes to m_pCGDTDatum and the base annotation.
                    if (!initialized)
                        Module1.delete(memory, 248ul);
                }
                m_pCGDTDatum = datum;
                // The base class receives the same pointer as m_pCGDTDatum, so both views refer to
                // one native datum.
                SetAnnotation((IGDTAnnotation*)datum);
                constructed = true;
            }
            finally
            {
                // If anything after allocation throws, the base disposal runs so a half-built
                // object does not keep native resources alive.
                if (!constructed)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// The datum identifier, for example "A".
        /// </summary>
        [Description("The datum identifier.")]
        public unsafe string DatumIdentifier
        {
            get
            {
                CGDTDatum* datum = m_pCGDTDatum;
                return datum != null ? datum->DatumIdentifier : string.Empty;
            }
            set
            {
                CGDTDatum* datum = m_pCGDTDatum;
                if (datum != null)
                    datum->DatumIdentifier = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// Sets the datum targets that define this datum; null clears them.
        /// </summary>
        /// <param name="targets">The datum targets.</param>
        [Description("Method to set the datum targets that define this datum.")]
        public unsafe void SetDatumTargets(GdtDatumTargetCollection targets)
        {
            m_pDatumTargetCollection = targets;
            CGDTDatum* datum = m_pCGDTDatum;
            if (datum == null)
                return;
            // The native datum gets the targets' native objects, in the same order.
            System.Collections.Generic.List<DatumTargetState> states = new System.Collections.Generic.List<DatumTargetState>();
            if (targets != null)
            {
                for (int i = 0; i < targets.Count; i++)
                {
                    DatumTargetState state = targets[i] != null ? Module1.GetState<DatumTargetState>(targets[i].GetInternalObject()) : null;
                    if (state != null)
                        states.Add(state);
                }
            }
            datum->SetTargets(states);
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
        }

        #region IGdtPersist

        /// <summary>
        /// Get the version of this class instance for persistance.
        /// </summary>
        /// <returns>Version number.</returns>
        [ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        /// <summary>
        /// Get the strings and names.
        /// </summary>
        /// <returns>The list for strings and names.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            GdtPersistancePairCollection p = base.GetStrings();
            // The name written here must match the name read in LoadObject.
            p.Add(new GdtPersistancePair("DatumIdentifier", DatumIdentifier));
            return p;
        }

        /// <summary>
        /// Get the integers and names.
        /// </summary>
        /// <returns>The list for integers and names.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection p = base.GetIntegers();
            return p;
        }

        /// <summary>
        /// Get the doubles and names.
        /// </summary>
        /// <returns>The list for doubles and names.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection p = base.GetDoubles();
            return p;
        }

        /// <summary>
        /// Get the features and names.
        /// </summary>
        /// <returns>The list for features and names.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection p = base.GetFeatures();
            return p;
        }

        /// <summary>
        /// Get the annotations and names.
        /// </summary>
        /// <returns>The list for annotations and names.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            GdtPersistancePairCollection p = base.GetAnnotations();
            return p;
        }

        /// <summary>
        /// Get the related objects and names.
        /// </summary>
        /// <returns>The list for related objects and names.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection p = base.GetRelatedObjects();
            // The pair is written only when targets exist, so a load without it leaves the target
            // collection as it was.
            if (m_pDatumTargetCollection != null)
                p.Add(new GdtPersistancePair("DatumTargets", m_pDatumTargetCollection));
            return p;
        }

        /// <summary>
        /// Get a list of objects which this class references.
        /// </summary>
        /// <param name="current">A reference pair containing any features referenced curretly.</param>
        /// <returns>Datum references.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            GdtPersistancePairCollection pair = base.ReferencedFeatures(current);
            return pair;
        }

        /// <summary>
        /// Get a list of objects which this class references.
        /// </summary>
        /// <param name="current">A reference pair containing any annotations referenced curretly.</param>
        /// <returns>Datum references.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            GdtPersistancePairCollection pair = base.ReferencedAnnotations(current);
            return pair;
        }

        /// <summary>
        /// Load this object from data in another object.
        /// </summary>
        /// <param name="version">Version from a prior object version.</param>
        /// <param name="doubles">A list of doubles.</param>
        /// <param name="integers">A list of integers.</param>
        /// <param name="strings">A list of strings.</param>
        /// <param name="features">A list of features.</param>
        /// <param name="annotations">A list of annotations.</param>
        /// <param name="relatedobjects">A list of related objects.</param>
        /// <returns>True for passing, false for failing.</returns>
        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Check if the version is valid
            if (version != m_version)
                return false;

            // First load items from the base class
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            int c = 0;
            int i;
            // Load the strings
            {
                int j = 0;
                // A null list counts as empty, so a missing section leaves the current value
                // unchanged and the load still succeeds.
                while (strings != null && j < strings.Count)
                {
                    GdtPersistancePair pair = strings[j];
                    if (pair.Name.CompareTo("DatumIdentifier") == 0)
                    {
                        ++c;
                        // The cast throws if the stored object is not a string, which ends the
                        // load with an exception rather than a false result.
                        this.DatumIdentifier = (string)pair.NamedObject;
                    }
                    ++j;
                    // Only the first matching pair is used; later duplicates with the same name
                    // are ignored. The counter is reset below so the related-object scan gets the
                    // same rule.
                    if (c >= 1)
                        break;
                }
            }
            c = 0;
            // Load the related objects
            {
                i = 0;
                while (relatedobjects != null && i < relatedobjects.Count)
                {
                    GdtPersistancePair pair = relatedobjects[i];
                    if (pair.Name.CompareTo("DatumTargets") == 0)
                    {
                        ++c;
                        // A pair whose object is not a datum target collection passes null here
                        // through the as cast.
                        SetDatumTargets(pair.NamedObject as GdtDatumTargetCollection);
                    }
                    ++i;
                    if (c >= 1)
                        break;
                }
            }

            return true;
        }

        #endregion IGdtPersist

        /// <summary>
        /// Give a string representation of the class as a datum.
        /// </summary>
        /// <returns>String.</returns>
        public override string ToString()
        {
            // The text comes from a localized resource, so it names the kind of object rather than
            // this instance's identifier.
            return Module1.ResourceString("IDS_DATUM");
        }

        /// <summary>
        /// Release resources when disposing explicitly.
        /// </summary>
        private void DisposeManaged()
        {
            DisposeUnmanaged();
        }

        /// <summary>
        /// Releases the native datum with the size it was allocated with.
        /// </summary>
        private unsafe void DisposeUnmanaged()
        {
            CGDTDatum* datum = m_pCGDTDatum;
            if (datum != null)
            {
                m_pCGDTDatum = null;
                Module1.ReleaseObject(datum, 248ul);
            }
            m_pDatumTargetCollection = null;
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="disposing">Management flag.</param>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(
            [MarshalAs(UnmanagedType.U1)] bool disposing
        )
        {
            if (disposing)
            {
                // The base disposal sits in finally so it runs even if releasing this object's
                // native part throws.
                try { DisposeManaged(); }
                finally { base.Dispose(true); }
            }
            else
            {
                // On the finalizer path the same native cleanup runs, with false passed to the
                // base.
                try { DisposeUnmanaged(); }
                finally { base.Dispose(false); }
            }
        }

        #endregion "PLATFORM SPECIFIC USER METHODS"
    }
}
