/*
 * Wraps a natively allocated tangency annotation, a 200-byte block built in the constructor and
 * released on Dispose, together with a managed reference to an origin feature. Setting
 * OriginFeature keeps both sides aligned: the managed field holds the wrapper, and the native
 * TangencyState receives that feature's own native state. GetControllingFeatures and GetFeatures
 * both key the origin by its IUnknown address. LoadObject restores the origin from the features
 * collection after the base load. ReleaseFeatureReferences clears the origin through the setter,
 * so the native link is dropped as well.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    [Guid("B22210BA-D922-4FF4-B729-527DF9A2DB1C")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Description("A Tangency annotation object.")]
    [CLSCompliant(true)]
    public partial class GdtTangency : GdtAnnotation, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Native tangency held by this wrapper; it is null if the allocation returned null or
        /// after release.
        /// </summary>
        private unsafe CGDTTangency* m_pCGDTTangency;
        /// <summary>
        /// Managed origin feature; the getter returns this field, not the native state's link.
        /// </summary>
        private GdtFeature m_pGdtFeature;

        public GdtTangency()
        {
            // On any failure below, the base is disposed before the exception is rethrown.
            try
            {
                m_pGdtFeature = null;

                unsafe
                {
                    CGDTTangency* pTangency = null;
                    // The same 200-byte size must be passed to Module1.delete below; the two
                    // numbers have to change together.
                    CGDTTangency* tang = (CGDTTangency*)Module1.@new(200);
                    // Stays false if Construct throws, so the finally block frees the raw 200-byte
                    // block.
                    bool constructed = false;
                    try
                    {
                        if (tang != null)
                            pTangency = tang->Construct();
                        constructed = true;
                    }
                    finally
                    {
                        if (!constructed)
                            Module1.delete(tang, 200);
                    }

                    m_pCGDTTangency = pTangency;
                    // The base annotation receives the same pointer, cast to the annotation
                    // interface.
                    SetAnnotation((IGDTAnnotation*)pTangency);
                }
            }
            catch { base.Dispose(true); throw; }
        }

        #region "Publich Properties"

        /// <summary>
        /// The origin feature for the tolerance.
        /// </summary>
        [Description("The origin feature for the tolerance.")]
        public unsafe GdtFeature OriginFeature
        {
            get
            {
                return m_pGdtFeature;
            }
            set
            {
                // The native object gets the feature's native object too, so evaluation uses the
                // same feature.
                m_pGdtFeature = value;
                global::GDTAnalysis.TangencyState state = TangencyState;
                // With no native state, only the managed field changes. The origin event is raised
                // either way.
                if (state != null)
                    state.OriginFeature = value != null ? Module1.GetState<global::GDTAnalysis.FeatureState>(value.GetNativePointer()) : null;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationOrigin));
            }
        }

        /// <summary>
        /// The state of the attached native tangency, null while detached.
        /// </summary>
        private unsafe global::GDTAnalysis.TangencyState TangencyState
        {
            // Fetched anew on each access and checked for null by the caller.
            get { return Module1.GetState<global::GDTAnalysis.TangencyState>(m_pCGDTTangency); }
        }

        #endregion

        #region "Public Methods"
        /// <summary>
        /// Method to return the features that establish the location for this tolerance.
        /// </summary>
        [Description("Method to return the features that establish the location for this tolerance.")]
        public override GdtObjectCollection GetControllingFeatures()
        {
            GdtObjectCollection feats = base.GetControllingFeatures();
            int i = 0;

            // Seeds the lookup with the origin itself, keyed by its IUnknown address in decimal,
            // so ReferencedFeatures can build on it.
            GdtPersistancePairCollection pairs = new GdtPersistancePairCollection();
            GdtPersistancePair pair;
            GdtFeature feat = this.OriginFeature;

            if (feat != null)
            {
                IntPtr unknown = Marshal.GetIUnknownForObject(feat);
                pairs.Add(new GdtPersistancePair(unknown.ToString(), this.m_pGdtFeature));
                // Balances the reference added by GetIUnknownForObject; only the numeric address
                // is kept as the key.
                Marshal.Release(unknown);

                pairs = this.m_pGdtFeature.ReferencedFeatures(pairs);
                GdtObjectCollection notReqRef = this.m_pGdtFeature.GetNotRequiredReferenceFeatures();
                // Adds each returned feature unless the origin lists it as not required. The
                // direct cast to GdtObject throws if a pair holds another type.
                for (i = 0; i < pairs.Count; i++)
                {
                    pair = pairs[i];
                    if (!notReqRef.Contains((GdtObject)pair.NamedObject))
                        feats.Add((GdtObject)pair.NamedObject);
                }
            }

            return feats;

        }

        /// <summary>
        /// Method to release features referenced by this object.
        /// </summary>
        [Description("Method to release features referenced by this object.")]
        [ComVisible(false)]
        public override void ReleaseFeatureReferences()
        {
            // Cleared through the property, so the native state loses its link and an origin event
            // is raised before the base releases its own references.
            this.OriginFeature = null;
            base.ReleaseFeatureReferences();
        }

        #endregion

        #region "IGDTPersistance Interface"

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
            return base.GetIntegers();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            return base.GetDoubles();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection col = base.GetFeatures();

            GdtFeature feat = this.m_pGdtFeature;
            if (feat != null)
            {
                // Appended after the base entries and keyed like in GetControllingFeatures; a null
                // origin adds nothing.
                IntPtr unknown = Marshal.GetIUnknownForObject(feat);
                col.Add(new GdtPersistancePair(unknown.ToString(), this.m_pGdtFeature));
                Marshal.Release(unknown);
            }
            
            return col;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            return base.GetAnnotations();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            return base.GetRelatedObjects();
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

        [ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Checked before the base load, so a wrong version returns false without this method
            // touching the origin.
            if (version != m_version)
                return false;

            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            // Starts at index 1 and breaks after one pass, so only features[1] is read. With fewer
            // than two entries, OriginFeature stays unchanged. A NamedObject that is not a
            // GdtFeature sets the origin to null through the as cast.
            int ii = 1;
            while (features != null && ii < features.Count)
            {
                GdtPersistancePair pair = features[ii];
                OriginFeature = pair.NamedObject as GdtFeature;
                ii++;
                if (ii - 1 >= 1) break;
            }

            return true;
        }

        #endregion
        #region "Overrides"
        /// <summary>
        /// A string describing the object type.
        /// </summary>
        public override string ToString()
        {
            return Module1.ResourceString("IDS_TANGENCY");
        }
        /// <summary>
        /// Persistence version shared by GetVersion and LoadObject.
        /// </summary>
        private static int m_version = 1;
        #endregion

        #region "Private Methods"

        private void InternalDispose()
        {
            InternalReleaseReferences();
        }

        /// <summary>
        /// Releases the native tangency with the size it was allocated with.
        /// </summary>
        private unsafe void InternalReleaseReferences()
        {
            // The field is cleared before ReleaseObject runs, so a later Dispose does not pass the
            // same pointer again. 200 must match the constructor's allocation.
            CGDTTangency* p = m_pCGDTTangency;
            m_pCGDTTangency = null;
            Module1.ReleaseObject(p, 200);
        }

        #endregion

        #region "IDispose Interface"
        /// <summary>
        /// Releases the native object, then always runs the base Dispose in finally with the same
        /// disposing flag.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    InternalDispose();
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
                    InternalReleaseReferences();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        #endregion
    }
}
