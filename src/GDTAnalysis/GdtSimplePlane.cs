/*
 * Base for plane features. It keeps a plane interface pointer that a derived class supplies
 * through SetSimplePlane, which also registers the same object with the feature base. Its nominal
 * plane, origin and longitude members move geometry between the native object and managed geometry
 * objects through their native pointers, and return default objects when no interface is set. It
 * saves the nominal plane as a related object along with a version integer, and LoadObject applies
 * the plane again after the base load. It never frees the native object: disposal only drops the
 * pointer and leaves the release to the derived class that allocated it.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using MidaVex.Geometry;
using System.Security.Permissions;
using System.Runtime.Versioning;
using System.Security;


namespace MidaVex.GdtAnalysis
{
    [Guid("22E5AD8B-36D8-4B98-AB3A-20266AE649D1")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
    [Description("A simple plane feature object, base class for all plane feature types.")]
    public abstract partial class GdtSimplePlane : GdtFeature, IGdtPersistance
    {

        /// <summary>
        /// Borrowed interface to the derived class's native object. It is null until SetSimplePlane
        /// runs and after dispose.
        /// </summary>
        private unsafe global::GDTAnalysis.IGDTSimplePlane* m_pGDTSimplePlane;

        [Description("Returns the nominal plane.")]
        public unsafe MidaVex.Geometry.GeoPlane GetNomPlane()
        {
            MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
            if (m_pGDTSimplePlane != null)
            {
                // The native call writes into the result's own native storage. With no interface,
                // the new default plane is returned unchanged.
                m_pGDTSimplePlane->GetNomPlane((global::GDTAnalysis.CPlane*)result.GetNativePointer());
            }
            return result;
        }

        [Description("Sets the nominal plane.")]
        public unsafe void SetNomPlane(MidaVex.Geometry.GeoPlane value)
        {
            // A null value, or one with no native storage, is ignored, and no event is raised in
            // that case.
            if (m_pGDTSimplePlane != null && value != null && value.GetNativePointer() != null)
            {
                m_pGDTSimplePlane->SetNomPlane((global::GDTAnalysis.CPlane*)value.GetNativePointer());
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }
        }


        [Description("Returns the nominal origin of the plane.")]
        public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
        {
            MidaVex.Geometry.GeoPoint result = new MidaVex.Geometry.GeoPoint();
            // Struct assignment copies the native point value into the result's storage.
            if (m_pGDTSimplePlane != null)
            {
                *(global::GDTAnalysis.CPoint*)result.GetNativePointer() = *m_pGDTSimplePlane->GetNomOrigin();
            }
            return result;
        }

        [Description("Sets the nominal origin of the plane.")]
        public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
        {
            // Writes through the pointer that GetNomOrigin returns, so the native origin itself is
            // overwritten.
            if (m_pGDTSimplePlane != null && value != null && value.GetNativePointer() != null)
            {
                *m_pGDTSimplePlane->GetNomOrigin() = *(global::GDTAnalysis.CPoint*)value.GetNativePointer();
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }
        }

        [Description("Returns the nominal longitude (in-plane direction) of the plane.")]
        public unsafe MidaVex.Geometry.GeoUnitVector GetNomLongitude()
        {
            MidaVex.Geometry.GeoUnitVector result = new MidaVex.Geometry.GeoUnitVector();
            // Same copy as the origin, using the unit-vector struct.
            if (m_pGDTSimplePlane != null)
            {
                *(global::GDTAnalysis.CUnitVector*)result.GetNativePointer() = *m_pGDTSimplePlane->GetNomLongitude();
            }
            return result;
        }

        [Description("Sets the nominal longitude (in-plane direction) of the plane.")]
        public unsafe void SetNomLongitude(MidaVex.Geometry.GeoUnitVector value)
        {
            if (m_pGDTSimplePlane != null && value != null && value.GetNativePointer() != null)
            {
                *m_pGDTSimplePlane->GetNomLongitude() = *(global::GDTAnalysis.CUnitVector*)value.GetNativePointer();
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }
        }
        [Description("Returns the actual (fitted) plane after Compute, null before.")]
        public unsafe MidaVex.Geometry.GeoPlane GetActPlane()
        {
            // With no interface there is no plane at all, so this returns null rather than a
            // default plane.
            if (m_pGDTSimplePlane == null)
            {
                return null;
            }
            MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
            // When the native side reports no actual plane, the temporary plane is disposed and
            // null is returned.
            if (!m_pGDTSimplePlane->GetActPlane((global::GDTAnalysis.CPlane*)result.GetNativePointer()))
            {
                result.Dispose();
                return null;
            }
            return result;
        }

        /// <summary>
        /// Reads back the nominal plane saved by GetRelatedObjects, after the base levels.
        /// </summary>
        [ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return false;
            }
            // Every NomPlane pair holding a GeoPlane is applied, so with duplicates the last one
            // wins; pairs of other types are skipped.
            for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
            {
                GdtPersistancePair pair = relatedobjects[i];
                if (pair.Name.CompareTo("NomPlane") == 0 && pair.NamedObject is MidaVex.Geometry.GeoPlane)
                {
                    SetNomPlane((MidaVex.Geometry.GeoPlane)pair.NamedObject);
                }
            }
            return true;
        }

        #region IGdtPersistance

        /// <summary>
        /// Saved as SimplePlaneVersion. LoadObject in this class does not compare it.
        /// </summary>
        static private int m_version = 1;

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

            GdtPersistancePairCollection pCGdtPersistancePairCollection = base.GetIntegers();

            // [SimplePlaneVersion int]
            System.ValueType value = m_version;
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("SimplePlaneVersion", value));

            return pCGdtPersistancePairCollection;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            return base.GetDoubles();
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
            GdtPersistancePairCollection pCGdtPersistancePairCollection = base.GetRelatedObjects();
            // Uses the NomPlane key that LoadObject searches for.
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("NomPlane", GetNomPlane()));

            return pCGdtPersistancePairCollection;
        }


        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            return base.ReferencedFeatures(current);
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return base.ReferencedAnnotations(current);
        }

        #endregion

        #region IDisposable Members

        protected unsafe GdtSimplePlane()
        {
            try
            {
                // Starts with no interface, so the members return defaults until SetSimplePlane
                // runs.
                m_pGDTSimplePlane = null;

            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Stores the derived class's object and passes it on as the feature interface. The derived
        /// constructors call this after in-place construction.
        /// </summary>
        private protected unsafe void SetSimplePlane(global::GDTAnalysis.IGDTSimplePlane* obj)
        {
            m_pGDTSimplePlane = obj;
            SetFeature((global::GDTAnalysis.IGDTFeature*)obj);
        }

        private void DisposeManaged()
        {
            DisposeUnManaged();
        }


        private unsafe void DisposeUnManaged()
        {
            // Only forgets the pointer. The derived class that allocated the object is the one
            // that releases it.
            m_pGDTSimplePlane = null;
        }
#pragma warning disable 105
        /// <summary>
        /// Clears the pointer before the base dispose, which the finally runs even if that step
        /// throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeManaged();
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
                    DisposeUnManaged();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
            return;
        }
#pragma warning restore 105

        #endregion
    }
}
