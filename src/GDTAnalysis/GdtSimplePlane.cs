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
        /// Stays null until a derived class calls SetSimplePlane.
        /// </summary>
        private unsafe global::GDTAnalysis.IGDTSimplePlane* m_pGDTSimplePlane;

        #region IGdtPersistance

        /// <summary>
        /// Private to this class, so a derived class reports its own value from GetVersion while
        /// this one is still written out under SimplePlaneVersion.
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
            // Saved under the name NomPlane; a loader must look for the same name.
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
                m_pGDTSimplePlane = null;

            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Stores the native plane and hands the same pointer to SetFeature, so the base class
        /// works on the same object. Derived constructors call this once the native object is
        /// built.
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


        /// <summary>
        /// Only the reference is cleared; this class does not free the native object.
        /// </summary>
        private unsafe void DisposeUnManaged()
        {
            m_pGDTSimplePlane = null;
        }
#pragma warning disable 105
        /// <summary>
        /// Own cleanup runs first and the base is disposed in a finally, so the base still runs if
        /// the cleanup throws.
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
