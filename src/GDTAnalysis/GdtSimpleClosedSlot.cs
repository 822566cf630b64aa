/*
 * Wraps a native closed-slot feature pointer so managed code can read and set the nominal slot,
 * read the fitted slot, and save and load the nominal slot. The pointer starts null and is set
 * only when a derived class calls SetSimpleClosedSlot, which also passes it to the base feature.
 * While it is null, the nominal getter returns a default slot, the actual getter returns null, and
 * the setter does nothing. Saving adds a version integer and the nominal slot under
 * "NomClosedSlot"; LoadObject reads that name back after the base levels load.
 */
using System;
using System.ComponentModel;
using System.Resources;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis {
#region "Simple Closed Slot"
    [Guid("FC16658E-7452-4CE8-BCE5-010F65A44172")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Description("A simple closed slot feature object, base class for all closed slot feature types.")]
    [CLSCompliant(true)]
    public abstract partial class GdtSimpleClosedSlot : GdtFeature, IGdtPersistance {
        /// <summary>
        /// Static version number, written as the "SimpleClosedSlotVersion" integer and returned by
        /// GetVersion.
        /// </summary>
        private static int m_version = 1;
        /// <summary>
        /// Native interface pointer that every geometry call goes through; clearing it in this
        /// class releases nothing native.
        /// </summary>
        unsafe private IGDTSimpleClosedSlot* m_pGDTSimpleClosedSlot = default(IGDTSimpleClosedSlot*);

        [Description("Returns the nominal closed slot.")]
        public unsafe MidaVex.Geometry.GeoClosedSlot GetNomClosedSlot()
        {
            // A slot is created even when the pointer is null, so callers receive a default slot
            // rather than null.
            MidaVex.Geometry.GeoClosedSlot result = new MidaVex.Geometry.GeoClosedSlot();
            if (m_pGDTSimpleClosedSlot != null)
            {
                // The native call fills the managed slot's own native storage in place through its
                // pointer.
                m_pGDTSimpleClosedSlot->GetNomClosedSlot((global::GDTAnalysis.CClosedSlot*)result.GetNativePointer());
            }
            return result;
        }

        [Description("Sets the nominal closed slot.")]
        public unsafe void SetNomClosedSlot(MidaVex.Geometry.GeoClosedSlot value)
        {
            // A null value, or one without native storage, is ignored silently and no event is
            // raised.
            if (m_pGDTSimpleClosedSlot != null && value != null && value.GetNativePointer() != null)
            {
                m_pGDTSimpleClosedSlot->SetNomClosedSlot((global::GDTAnalysis.CClosedSlot*)value.GetNativePointer());
                // The event fires only after the native set has been made, and is tagged as a
                // geometric change of the feature.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }
        }

        [Description("Returns the actual (fitted) closed slot after Compute, null before.")]
        public unsafe MidaVex.Geometry.GeoClosedSlot GetActClosedSlot()
        {
            // With no native pointer there is nothing to fit, so null is returned instead of an
            // empty slot.
            if (m_pGDTSimpleClosedSlot == null)
            {
                return null;
            }
            MidaVex.Geometry.GeoClosedSlot result = new MidaVex.Geometry.GeoClosedSlot();
            // A false result from the native side means there is no fitted slot; the unused
            // wrapper is disposed so its native storage is not left held.
            if (!m_pGDTSimpleClosedSlot->GetActClosedSlot((global::GDTAnalysis.CClosedSlot*)result.GetNativePointer()))
            {
                result.Dispose();
                return null;
            }
            return result;
        }

        /// <summary>
        /// Reads back the nominal closed slot saved by GetRelatedObjects, after the base levels.
        /// </summary>
        [ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Base levels load first; if they fail, the method stops before the nominal slot is
            // touched.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return false;
            }
            // A null collection counts as empty. Every matching pair is applied in order, so with
            // duplicates the last one wins, and each one raises a nominal-modified event.
            for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
            {
                GdtPersistancePair pair = relatedobjects[i];
                // String.CompareTo compares by culture, so the name must equal "NomClosedSlot"
                // under that comparison and hold a slot object.
                if (pair.Name.CompareTo("NomClosedSlot") == 0 && pair.NamedObject is MidaVex.Geometry.GeoClosedSlot)
                {
                    SetNomClosedSlot((MidaVex.Geometry.GeoClosedSlot)pair.NamedObject);
                }
            }
            return true;
        }
        #region "Persistance"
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
            GdtPersistancePairCollection collection = base.GetIntegers();
            // Appended after the base integers.
            collection.Add(new GdtPersistancePair("SimpleClosedSlotVersion", m_version));
            return collection;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles() {
            return base.GetDoubles();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures() {
            return base.GetFeatures();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations() {
            return base.GetAnnotations();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects() {
            GdtPersistancePairCollection collection = base.GetRelatedObjects();
            // GetNomClosedSlot builds a new object on each call, so the saved pair holds a
            // snapshot.
            collection.Add(new GdtPersistancePair("NomClosedSlot", GetNomClosedSlot()));
            return collection;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current) {
            return base.ReferencedFeatures(current);
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current) {
            return base.ReferencedAnnotations(current);
        }
        #endregion
        #region "Constructor / Destructor"
        /// <summary>
        /// Leaves the pointer null; a derived class must call SetSimpleClosedSlot before any
        /// geometry call has an effect.
        /// </summary>
        unsafe protected GdtSimpleClosedSlot() {
            bool constructed = false;
            try {
                m_pGDTSimpleClosedSlot = default(IGDTSimpleClosedSlot*);
                constructed = true;
            } finally {
                // If the assignment did not complete, the base is disposed so a half-built object
                // is not left holding resources.
                if (!constructed) base.Dispose(true);
            }
        }

        /// <summary>
        /// Stores the same pointer both here and, cast to the feature interface, in the base.
        /// </summary>
        unsafe private protected void SetSimpleClosedSlot(IGDTSimpleClosedSlot* obj) {
            m_pGDTSimpleClosedSlot = obj;
            base.SetFeature((IGDTFeature*)obj);
        }

        private void Destroy() {
            ReleaseNative();
        }

        unsafe private void ReleaseNative() {
            m_pGDTSimpleClosedSlot = default(IGDTSimpleClosedSlot*);
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                try {
                    Destroy();
                } finally {
                    base.Dispose(true);
                }
            } else {
                try {
                    ReleaseNative();
                } finally {
                    base.Dispose(false);
                }
            }
        }
        #endregion
    }
#endregion
}
