namespace MidaVex.GdtAnalysis {
    using System;
    using System.ComponentModel;
    using System.Runtime;
    using System.Runtime.InteropServices;
    using global::GDTAnalysis;

    /// <summary>
    /// Extrude Feature Object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), CLSCompliant(true)]
    [Description("A pocket feature object.")]	
    [GuidAttribute("DDC1E977-5F3D-4561-ABF9-EC21EFFDBD32")]
    public unsafe partial class GdtExtrude : GdtFeature, IGdtSubFeatures, ICloneable, IGdtPersistance {
        /// <summary>
        /// Pointer to the native extrude object. Every native accessor checks it for null first, so
        /// it can be null when it is never set or after cleanup.
        /// </summary>
        private CGDTExtrude* m_pCGDTExtrude;
        private GdtFeature m_pGdtReferenceFeature;
        private GdtFeature m_pGdtBottomFeature;
        private GdtFeature m_pGdtTopBlends;
        private GdtFeature m_pGdtBottomBlends;
        private GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection;
        /// <summary>
        /// Version of the persisted layout written by the Get* methods. LoadObject rejects any
        /// other version, so a change to what is saved needs this number raised.
        /// </summary>
        private static int m_version = 1;

        /// <summary>
        /// Initializes a new instance of the GdtExtrude class.
        /// </summary>
        public GdtExtrude() : base() {
            // If any step fails, the base object is disposed before the exception is rethrown, so
            // a half-built instance does not keep the native feature.
            try {
                CGDTExtrude* feat;
                feat = CGDTExtrude.Create();
                m_pCGDTExtrude = feat;

                m_pGdtReferenceFeature = null;
                m_pGdtBottomFeature = null;
                m_pGdtTopBlends = null;
                m_pGdtBottomBlends = null;

                // Hands the native object to the base class as its generic feature, after the four
                // related features have been cleared.
                SetFeature((IGDTFeature*)feat);
            } catch {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Retrieves a TRUE value if the pocket is blind
        /// </summary>
        [Description("True if the pocket is blind.")]
        public bool IsBlind {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get {
                // When no native object exists the getter reports true, not false.
                bool result = true;
                if (m_pCGDTExtrude != null)
                    result = m_pCGDTExtrude->GetIsBlind();
                return result;
            }
            set {
                if (m_pCGDTExtrude != null)
                    m_pCGDTExtrude->SetIsBlind(value);
            }
        }

        /// <summary>
        /// Retrieves a TRUE value if the feature is internal, FALSE if external
        /// </summary>
        [Description("True if internal feature, false if external.")]
        public bool IsInner {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get {
                // When no native object exists the getter reports true, so a feature with no
                // native object is treated as internal.
                bool result = true;
                if (m_pCGDTExtrude != null)
                    result = m_pCGDTExtrude->GetIsInner();
                return result;
            }
            set {
                if (m_pCGDTExtrude != null)
                    m_pCGDTExtrude->SetIsInner(value);
            }
        }

        /// <summary>
        /// Method to return the referenced features that are not required
        /// </summary>
        /// <returns>collection of features that can be added to the pattern</returns>
        [Description("Method to return the referenced features that are not required for controlling feature.")]
        public override GdtObjectCollection GetNotRequiredReferenceFeatures() {
            // Starts from the base list and then adds the reference feature and every feature that
            // it references in turn.
            GdtObjectCollection result = base.GetNotRequiredReferenceFeatures();

            GdtPersistancePairCollection features = new GdtPersistancePairCollection();
            if (m_pGdtReferenceFeature != null) {
                // The pair name is the IUnknown pointer value as text, which acts as an identity
                // key. The reference taken by GetIUnknownForObject is released straight after its
                // value has been read.
                IntPtr pIntPtr = Marshal.GetIUnknownForObject(m_pGdtReferenceFeature);
                features.Add(new GdtPersistancePair(pIntPtr.ToString(), m_pGdtReferenceFeature));
                Marshal.Release(pIntPtr);
                features = m_pGdtReferenceFeature.ReferencedFeatures(features);
            }

            for(int i = 0; i < features.Count; i++) {
                GdtPersistancePair feat = features[i];
                result.Add(feat.NamedObject as GdtObject);
            }

            return (result);
        }

        /// <summary>
        /// Method to return the nominal direction of the extrusion
        /// </summary>
        [Description("Returns the nominal direction.")]
        public MidaVex.Geometry.GeoUnitVector GetNomNormal() {
            double[] v = m_pCGDTExtrude != null ? m_pCGDTExtrude->NomNormal : new double[3];
            return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
        }

        /// <summary>
        /// Method to set the nominal direction of the extrusion
        /// </summary>
        [Description("Sets the nominal direction.")]
        public void SetNomNormal(MidaVex.Geometry.GeoUnitVector value) {
            if (m_pCGDTExtrude != null)
                m_pCGDTExtrude->NomNormal = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        /// <summary>
        /// Method to set the reference feature the pocket is measured from
        /// </summary>
        /// <param name="feature">the feature, or null to clear it</param>
        [Description("Method to set the reference feature the pocket is measured from.")]
        public void SetReferenceFeature(GdtFeature feature) {
            m_pGdtReferenceFeature = feature;
            if (m_pCGDTExtrude != null)
                m_pCGDTExtrude->SetSpecifiedFeature(SPECIFIEDFEATURES.FEAT_REFERENCE, Module1.FeaturePointer(feature));
        }

        /// <summary>
        /// Method to set the bottom feature of a blind pocket
        /// </summary>
        /// <param name="feature">the feature, or null to clear it</param>
        [Description("Method to set the bottom feature of a blind pocket.")]
        public void SetBottomFeature(GdtFeature feature) {
            m_pGdtBottomFeature = feature;
            if (m_pCGDTExtrude != null)
                m_pCGDTExtrude->SetSpecifiedFeature(SPECIFIEDFEATURES.FEAT_BOTTOM, Module1.FeaturePointer(feature));
        }

        /// <summary>
        /// Method to set the blend features at the top of the pocket
        /// </summary>
        /// <param name="feature">the feature, or null to clear it</param>
        [Description("Method to set the blend features at the top of the pocket.")]
        public void SetTopBlends(GdtFeature feature) {
            m_pGdtTopBlends = feature;
            if (m_pCGDTExtrude != null)
                m_pCGDTExtrude->SetSpecifiedFeature(SPECIFIEDFEATURES.FEAT_TOPBLENDS, Module1.FeaturePointer(feature));
        }

        /// <summary>
        /// Method to set the blend features at the bottom of the pocket
        /// </summary>
        /// <param name="feature">the feature, or null to clear it</param>
        [Description("Method to set the blend features at the bottom of the pocket.")]
        public void SetBottomBlends(GdtFeature feature) {
            m_pGdtBottomBlends = feature;
            if (m_pCGDTExtrude != null)
                m_pCGDTExtrude->SetSpecifiedFeature(SPECIFIEDFEATURES.FEAT_BOTTOMBLENDS, Module1.FeaturePointer(feature));
        }

        /// <summary>
        /// Method to set the references to the reference feature object to null
        /// </summary>
        [Description("Method to release features referenced by this object.")]
        [ComVisible(false)]
        public override void ReleaseFeatureReferences() {
            // Sub-features are cleared before the four related features, and the base runs last so
            // that its cleanup follows these.
            SetSubFeatures(null);

            SetReferenceFeature(null);
            SetBottomFeature(null);
            SetTopBlends(null);
            SetBottomBlends(null);

            base.ReleaseFeatureReferences();
        }

        /// <summary>
        /// Method to retrieve the version number of the Get* methods.
        /// </summary>
        /// <returns>version number of the Get* methods</returns>
        [ComVisible(false)]
        public override int GetVersion() {
            return (m_version);
        }

        /// <summary>
        /// Method to retrieve the strings associated with this object
        /// </summary>
        /// <returns>name-value pairs of strings associated with this object</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings() {
            return (base.GetStrings());
        }

        /// <summary>
        /// Method to retrieve the integers associated with this object
        /// </summary>
        /// <returns>name-value pairs of integers associated with this object</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers() {
            GdtPersistancePairCollection gdtpc = base.GetIntegers();

            // Booleans are stored as 1 or 0. LoadObject reads any nonzero value as true.
            ValueType valBlind = IsBlind ? 1 : 0;
            gdtpc.Add(new GdtPersistancePair("IsBlind", valBlind));

            ValueType valInner = IsInner ? 1 : 0;
            gdtpc.Add(new GdtPersistancePair("IsInner", valInner));

            // A bit mask of the related features that are present. LoadObject reads bit 0 as
            // reference, bit 1 as bottom, bit 2 as top blends and bit 3 as bottom blends, so the
            // enum values must match those bits. For example, reference plus top blends gives 1 +
            // 4 = 5.
            int specifiedfeatures = (m_pGdtReferenceFeature == null ? 0 : (int)SPECIFIEDFEATURES.FEAT_REFERENCE) +
                                    (m_pGdtBottomFeature == null ? 0 : (int)SPECIFIEDFEATURES.FEAT_BOTTOM) +
                                    (m_pGdtTopBlends == null ? 0 : (int)SPECIFIEDFEATURES.FEAT_TOPBLENDS) +
                                    (m_pGdtBottomBlends == null ? 0 : (int)SPECIFIEDFEATURES.FEAT_BOTTOMBLENDS);
            ValueType valSpecifiedFeatures = specifiedfeatures;
            gdtpc.Add(new GdtPersistancePair("SpecifiedFeats", valSpecifiedFeatures));

            return (gdtpc);
        }

        /// <summary>
        /// Method to retrieve the doubles associated with this object
        /// </summary>
        /// <returns>name-value pairs of doubles associated with this object</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles() {
            return (base.GetDoubles());
        }

        /// <summary>
        /// Method to retrieve the features associated with this object
        /// </summary>
        /// <returns>name-value pairs of features associated with this object</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures() {
            // Features are appended in the order reference, bottom, top blends, bottom blends,
            // which is the same order as the mask bits. LoadObject matches entries by position, so
            // the order must not change and absent features must be skipped, not stored as null.
            GdtPersistancePairCollection gdtpc = base.GetFeatures();

            GdtFeature refsurf = m_pGdtReferenceFeature;
            if (refsurf != null) {
                IntPtr pRefIntPtr = Marshal.GetIUnknownForObject(refsurf);
                gdtpc.Add(new GdtPersistancePair(pRefIntPtr.ToString(), m_pGdtReferenceFeature));
                Marshal.Release(pRefIntPtr);
            }

            GdtFeature bottomfeat = m_pGdtBottomFeature;
            if (bottomfeat != null) {
                IntPtr pBtmIntPtr = Marshal.GetIUnknownForObject(bottomfeat);
                gdtpc.Add(new GdtPersistancePair(pBtmIntPtr.ToString(), m_pGdtBottomFeature));
                Marshal.Release(pBtmIntPtr);
            }

            GdtFeature topblends = m_pGdtTopBlends;
            if (topblends != null) {
                IntPtr pTopIntPtr = Marshal.GetIUnknownForObject(topblends);
                gdtpc.Add(new GdtPersistancePair(pTopIntPtr.ToString(), m_pGdtTopBlends));
                Marshal.Release(pTopIntPtr);
            }

            GdtFeature bottomblends = m_pGdtBottomBlends;
            if (bottomblends != null) {
                IntPtr pBottomIntPtr = Marshal.GetIUnknownForObject(bottomblends);
                gdtpc.Add(new GdtPersistancePair(pBottomIntPtr.ToString(), m_pGdtBottomBlends));
                Marshal.Release(pBottomIntPtr);
            }

            return (gdtpc);
        }

        /// <summary>
        /// Method to retrieve the annotations associated with this object
        /// </summary>
        /// <returns>name-value pairs of annotations associated with this object</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations() {
            return (base.GetAnnotations());
        }

        /// <summary>
        /// Method to retrieve the related objects associated with this object
        /// </summary>
        /// <returns>name-value pairs of related objects associated with this object</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects() {
            GdtPersistancePairCollection gdtpc = base.GetRelatedObjects();

            gdtpc.Add(new GdtPersistancePair("SubFeatures", GetSubFeatures()));
            gdtpc.Add(new GdtPersistancePair("NomNormal", GetNomNormal()));

            return (gdtpc);            
        }
        
        /// <summary>
        /// Method to retrieve the referenced features associated with this object
        /// </summary>
        /// <returns>name-value pairs of referenced features associated with this object</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current) {
            // Each related feature is added as a pair even when it is already present. Its own
            // references are walked only when it was absent, which prevents endless recursion on
            // cycles.
            current = base.ReferencedFeatures(current);
            current = GetSubFeatures().ReferencedFeatures(current);

            if (m_pGdtReferenceFeature != null) {
                bool exists = false;
                // Stops at the first existing pair whose object equals this feature.
                for(int i = 0; i < current.Count; i++) {
                    if (current[i].NamedObject.Equals(m_pGdtReferenceFeature))
                        exists = true;
                    if (exists)
                        break;
                }
                IntPtr pIntPtr = Marshal.GetIUnknownForObject(m_pGdtReferenceFeature);
                current.Add(new GdtPersistancePair(pIntPtr.ToString(), m_pGdtReferenceFeature));
                Marshal.Release(pIntPtr);
                if (!exists)
                    current = m_pGdtReferenceFeature.ReferencedFeatures(current);
            }

            if (m_pGdtBottomFeature != null) {
                bool exists = false;
                for(int i = 0; i < current.Count; i++) {
                    if (current[i].NamedObject.Equals(m_pGdtBottomFeature))
                        exists = true;
                    if (exists)
                        break;
                }
                IntPtr pIntPtr = Marshal.GetIUnknownForObject(m_pGdtBottomFeature);
                current.Add(new GdtPersistancePair(pIntPtr.ToString(), m_pGdtBottomFeature));
                Marshal.Release(pIntPtr);
                if (!exists)
                    current = m_pGdtBottomFeature.ReferencedFeatures(current);
            }

            // Here bottom blends are walked before top blends. This order is not the one
            // GetFeatures uses.
            if (m_pGdtBottomBlends != null) {
                bool exists = false;
                for(int i = 0; i < current.Count; i ++) {
                    if(current[i].NamedObject.Equals(m_pGdtBottomBlends))
                        exists = true;
                    if(exists)
                        break;
                }
                IntPtr pIntPtr = Marshal.GetIUnknownForObject(m_pGdtBottomBlends);
                current.Add(new GdtPersistancePair(pIntPtr.ToString(), m_pGdtBottomBlends));
                Marshal.Release(pIntPtr);
                if (!exists)
                    current = m_pGdtBottomBlends.ReferencedFeatures(current);
            }

            if (m_pGdtTopBlends != null) {
                bool exists = false;
                for(int i = 0; i < current.Count; i ++) {
                    if(current[i].NamedObject.Equals(m_pGdtTopBlends))
                        exists = true;
                    if(exists)
                        break;
                }
                IntPtr pIntPtr = Marshal.GetIUnknownForObject(m_pGdtTopBlends);
                current.Add(new GdtPersistancePair(pIntPtr.ToString(), m_pGdtTopBlends));
                Marshal.Release(pIntPtr);
                if (!exists)
                    current = m_pGdtTopBlends.ReferencedFeatures(current);
            }

            return (current);
        }

        /// <summary>
        /// Method to retrieve the referenced annotations associated with this object
        /// </summary>
        /// <returns>name-value pairs of referenced annotations associated with this object</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current) {
            current = base.ReferencedAnnotations(current);
            current = GetSubFeatures().ReferencedAnnotations(current);
            return (current);
        }

        /// <summary>
        /// Method to load the persisted variables back into the object in memory.
        /// </summary>
        /// <param name="version">version of the Get* methods</param>
        /// <param name="integers">name-value pairs of integers associated with this object</param>
        /// <param name="doubles">name-value pairs of doubles associated with this object</param>
        /// <param name="strings">name-value pairs of strings associated with this object</param>
        /// <param name="features">name-value pairs of features associated with this object</param>
        /// <param name="annotations">name-value pairs of annotations associated with this object</param>
        /// <param name="relatedobjects">name-value pairs of related objects associated with this object</param>
        /// <returns>TRUE if object was successfully persisted</returns>
        [ComVisible(false)]
        public override bool LoadObject(int version,        
                                        GdtPersistancePairCollection integers,
                                        GdtPersistancePairCollection doubles,
                                        GdtPersistancePairCollection strings,
                                        GdtPersistancePairCollection features,
                                        GdtPersistancePairCollection annotations,
                                        GdtPersistancePairCollection relatedobjects) {
            // Any other version is refused outright, and nothing is loaded.
            if (version != m_version) {
                return false;
            }
            // Base attributes must load first. If the base load fails, this object is not
            // populated at all.
            if(!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects)) {
                return (false);
            }

            //the 'loaded' variable is to allow cancellation of the load if all of the parameters are already loaded
            //for example, if there is a related object - typically this is a subfeature pattern, when the subfeature
            //pattern is loaded, this means that all of the features in the pattern are loaded, so no more processing
            //is necessary.
            int loaded = 0;
            // Each loop stops early once all of its expected keys have been seen, so a duplicate
            // key that appears later is ignored.
            for(int i = 0; ((integers != null) && (i < integers.Count)); i++) {
                GdtPersistancePair gdtpp = integers[i];
                if (gdtpp.Name.CompareTo("IsBlind") == 0) {
                    loaded ++;
                    // The value is unboxed as int, so a stored value of any other boxed type
                    // throws an InvalidCastException.
                    bool isblind = ((int)gdtpp.NamedObject != 0);
                    IsBlind = isblind;
                } else if (gdtpp.Name.CompareTo("IsInner") == 0) {
                    loaded++;
                    bool isinner = ((int)gdtpp.NamedObject != 0);
                    IsInner = isinner;
                } else if (gdtpp.Name.CompareTo("SpecifiedFeats") == 0) {
                    loaded++;
                    //variable is used at the bottom of the function
                }
                if (loaded >= 3)
                    break;
            }

            loaded = 0;
            for (int i = 0; ((relatedobjects != null) && (i < relatedobjects.Count)); i++) {
                GdtPersistancePair gdtpp = relatedobjects[i];
                if (gdtpp.Name.CompareTo("SubFeatures") == 0) {
                    loaded++;
                    // The "as" cast turns an entry of the wrong type into null, which clears the
                    // sub-features.
                    SetSubFeatures(gdtpp.NamedObject as GdtAppliedFeatureCollection);
                } else if (gdtpp.Name.CompareTo("NomNormal") == 0) {
                    loaded++;
                    SetNomNormal(gdtpp.NamedObject as MidaVex.Geometry.GeoUnitVector);
                }
                if (loaded >= 2)
                    break;
            }

            loaded = 0;
            //note: this function must be called last in the Load function because we need
            //to ensure that the features are refreshed *AFTER* the attributes of the features
            //have been loaded, otherwise the features will be 'empty'.
            int specifiedfeatures = (int)SPECIFIEDFEATURES.FEAT_NONE;
            for(int i = 0; ((integers != null) && (i < integers.Count)); i++) {
                GdtPersistancePair gdtpp = integers[i];
                if (gdtpp.Name.CompareTo("SpecifiedFeats") == 0) {
                    loaded++;
                    specifiedfeatures = (int)gdtpp.NamedObject;
                }
                if (loaded >= 1)
                    break;
            }

            loaded = 0;
            // Walks the four mask bits in order and takes the next unused entry of features for
            // each set bit. If features holds fewer entries than the set bits, the rest are left
            // unset.
            for (int i = 0; ((features != null) && (i < 4)); i ++) {
                if (((1 << i) & specifiedfeatures) != (int)SPECIFIEDFEATURES.FEAT_NONE) {
                    if (i == 0) {
                        if (loaded < features.Count) {
                            GdtPersistancePair gdtpp = features[loaded];
                            SetReferenceFeature(gdtpp.NamedObject as GdtFeature);
                            loaded ++;
                        }
                    }
                    else if (i == 1) {
                        if (loaded < features.Count) {
                            GdtPersistancePair gdtpp = features[loaded];
                            SetBottomFeature(gdtpp.NamedObject as GdtFeature);
                            loaded ++;
                        }
                    }
                    else if (i == 2) {
                        if (loaded < features.Count) {
                            GdtPersistancePair gdtpp = features[loaded];
                            SetTopBlends(gdtpp.NamedObject as GdtFeature);
                            loaded ++;
                        }
                    }
                    else if (i == 3) {
                        if (loaded < features.Count) {
                            GdtPersistancePair gdtpp = features[loaded];
                            SetBottomBlends(gdtpp.NamedObject as GdtFeature);
                            loaded ++;
                        }
                    }
                }
            }
            
            return (true);
        }
	
        /// <summary>
        /// Method to display a string associated with this object.
        /// </summary>
        /// <returns>string associated with this object</returns>
        [Description("A string describing the object type")]
        public override string ToString() {
            // The displayed text comes from a resource, so it follows the resource strings and not
            // the type name.
            return (Module1.ResourceString("IDS_EXTRUDE"));
        }

        /// <summary>
        /// Releases the native extrude with the size CGDTExtrude.Create allocated it with.
        /// </summary>
        private void DisposeFinalizeCleanup() {
            Module1.ReleaseObject(m_pCGDTExtrude, CGDTExtrude.Size);
            m_pCGDTExtrude = null;
        }

        private void DisposeCleanup() {
            DisposeFinalizeCleanup();
        }

        /// <summary>
        /// Dispose of any member variables associated with this object.
        /// </summary>
        /// <param name="disposing">TRUE to dispose of managed resources</param>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // With disposing true, managed cleanup goes through DisposeCleanup. In both branches
            // the base is disposed in finally, so it runs even if cleanup throws.
            if (disposing) {
                try {
                    DisposeCleanup();
                } finally {
                    base.Dispose(true);
                }
            } else {
                try {
                    DisposeFinalizeCleanup();
                } finally {
                    base.Dispose(false);
                }
            }
        }
    }
}
