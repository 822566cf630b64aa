/*
 * Wraps a native sphere-feature interface pointer in an abstract, COM-visible feature class that
 * exposes the nominal sphere, the fitted sphere, and persistence of the nominal sphere. A subclass
 * supplies the native pointer through SetSimpleSphere, which also registers it with the base
 * feature; until then the getters and setters fall back to empty results or do nothing.
 * Persistence works in pairs: GetIntegers appends a version entry, GetRelatedObjects appends the
 * nominal sphere under "NomSphere", and LoadObject reads that entry back after the base levels
 * have loaded.
 */
using System;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    ///     A simple sphere feature object, base class for all sphere feature types.
    /// </summary>
    [System.ComponentModel.Description("A simple sphere feature object, base class for all sphere feature types.")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("C6740C6D-7D1E-45E6-8748-7634FCA3A5CD")]
    [CLSCompliantAttribute(true)]
    public abstract partial class GdtSimpleSphere : GdtFeature, IGdtPersistance
    {
        /// <summary>
        /// Written under "SimpleSphereVersion" by GetIntegers and returned by GetVersion; it is
        /// static, so one value serves every instance.
        /// </summary>
        static int m_version = 1;

        /// <summary>
        ///     IGDTSimpleSphere object.
        /// </summary>
        unsafe global::GDTAnalysis.IGDTSimpleSphere * m_pGDTSimpleSphere;

        [System.ComponentModel.Description("Returns the nominal sphere.")]
        public unsafe MidaVex.Geometry.GeoSphere GetNomSphere()
        {
            // The new sphere is returned even with no native pointer, so callers get a newly
            // constructed sphere, never null; the native call fills the wrapper's own native
            // storage in place.
            MidaVex.Geometry.GeoSphere result = new MidaVex.Geometry.GeoSphere();
            if (m_pGDTSimpleSphere != null)
            {
                m_pGDTSimpleSphere->GetNomSphere((global::GDTAnalysis.CSphere*)result.GetNativePointer());
            }
            return result;
        }

        [System.ComponentModel.Description("Sets the nominal sphere.")]
        public unsafe void SetNomSphere(MidaVex.Geometry.GeoSphere value)
        {
            // A null value, or one without native storage, is ignored silently and no event is
            // raised.
            if (m_pGDTSimpleSphere != null && value != null && value.GetNativePointer() != null)
            {
                m_pGDTSimpleSphere->SetNomSphere((global::GDTAnalysis.CSphere*)value.GetNativePointer());
                // The event fires only after the native set, tagged FeatureGeometric, so listeners
                // observe the updated geometry.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }
        }

        [System.ComponentModel.Description("Returns the actual (fitted) sphere after Compute, null before.")]
        public unsafe MidaVex.Geometry.GeoSphere GetActSphere()
        {
            // Unlike GetNomSphere, the absence of a native pointer yields null here.
            if (m_pGDTSimpleSphere == null)
            {
                return null;
            }
            MidaVex.Geometry.GeoSphere result = new MidaVex.Geometry.GeoSphere();
            // When the native call reports no fitted sphere, the temporary wrapper is disposed and
            // null is returned.
            if (!m_pGDTSimpleSphere->GetActSphere((global::GDTAnalysis.CSphere*)result.GetNativePointer()))
            {
                result.Dispose();
                return null;
            }
            return result;
        }

        /// <summary>
        /// Reads back the nominal sphere saved by GetRelatedObjects, after the base levels.
        /// </summary>
        [ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Base levels load first; if they fail, loading stops and the nominal sphere is left
            // untouched.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return false;
            }
            // A null collection is treated as empty, and pairs whose object is not a GeoSphere are
            // skipped. Each matching pair is applied in order, so with duplicates the last one
            // wins and every match raises a nominal-modified event.
            for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
            {
                GdtPersistancePair pair = relatedobjects[i];
                if (pair.Name.CompareTo("NomSphere") == 0 && pair.NamedObject is MidaVex.Geometry.GeoSphere)
                {
                    SetNomSphere((MidaVex.Geometry.GeoSphere)pair.NamedObject);
                }
            }
            return true;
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
            GdtPersistancePairCollection en = base.GetIntegers();
            // Appended after the base integers, so the base entries keep their positions.
            en.Add(new GdtPersistancePair("SimpleSphereVersion", m_version));
            return en;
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
            // GetNomSphere returns a new GeoSphere object; with no native pointer, a newly
            // constructed sphere is still saved under "NomSphere".
            GdtPersistancePairCollection en = base.GetRelatedObjects();

            //Add the nominal sphere to the output collection
            en.Add(new GdtPersistancePair("NomSphere", GetNomSphere()));

            return en;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures( GdtPersistancePairCollection current )
        {
            return base.ReferencedFeatures(current);
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations( GdtPersistancePairCollection current )
        {
            return base.ReferencedAnnotations(current);
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        unsafe protected GdtSimpleSphere()
        {
            try
            {
                // The pointer stays null until a subclass calls SetSimpleSphere.
                m_pGDTSimpleSphere = null;
            }
            catch
            {
                // If construction fails, the base is disposed before the exception is rethrown.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// The same native object is handed to the base as its feature interface, so this level and
        /// the base level both refer to one instance.
        /// </summary>
        unsafe private protected void SetSimpleSphere(global::GDTAnalysis.IGDTSimpleSphere * obj)
        {
            m_pGDTSimpleSphere = obj;
            SetFeature( (global::GDTAnalysis.IGDTFeature *) obj);
        }

        unsafe private void dcor()
        {
            m_pGDTSimpleSphere = null;
        }

        private void dcom()
        {
            dcor();
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // disposing is true for an explicit Dispose and false on the finalizer path; both paths
            // clear this class's pointer before the base runs.
            if (disposing)
            {
                try
                {
                    // dcom only delegates to dcor; the finally block ensures the base is disposed
                    // even if clearing the pointer throws.
                    dcom();
                }
                finally
                {
                    base.Dispose( true );
                }


            }
            else
            {
                try
                {
                    dcor();
                }
                finally
                {
                    base.Dispose(false);
                }

            }

        }
    }
}
