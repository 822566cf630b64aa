/*
 * Wraps a native compound notch object held in a 944-byte block and exposes its blind and inner
 * flags, evaluation technique, required solved-as geometry and nominal bottom plane as properties.
 * These properties forward to the native object and fall back to fixed defaults when its pointer
 * is null. Six managed feature references are cached next to the pointer; each setter stores the
 * managed object and then hands its native pointer to the native notch. Compute passes the native
 * notch, the inherited command configuration and an optional error queue to one native routine.
 * Persistence writes named integers, including a bitmask of which features are set, and the
 * features in a fixed order, which LoadObject reads back by pairing mask bits with list positions.
 * Dispose releases the native block and then always lets the base class dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Runtime.ExceptionServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A notch feature object.
    /// </summary>
    [CLSCompliant(true)]
    [ComVisible(true),
    ClassInterface(ClassInterfaceType.AutoDual)]
    [Description("A notch feature object.")]
    [Guid("382EAE77-C71E-4465-BFAA-B3F4FF70B1D9")]
    public partial class GdtCompoundNotch : GdtSimpleNotch, IConstructPoints
    {
        #region Construction and destruction methods ...
        /// <summary>
        /// The compound notch evaluation techniques
        /// </summary>
        [ComVisible(true)]
        [Description("The method used to compute the feature.")]
        [Guid("2B1B4F3A-4824-48AD-A8C7-F07A2A7A804E")]
        public enum GdtCompoundNotchEvalTech : int
        {
            /// <summary>
            /// The method of least squares.
            /// </summary>
            LeastSquares = 0
        }
        #region Constructs and destructors


        /// <summary>
        /// Releases the resources held by this object.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        unsafe protected override void Dispose(bool Disposing)
        {
            // Disposing is true for an explicit Dispose and false from the finalizer. Both
            // branches end in the same native release here. In each branch the finally makes
            // base.Dispose run with the matching flag even if the release throws.
            if (Disposing)
            {
                try { this.compound_notch_dtor(); } finally { base.Dispose(true); }
            }
            else
            {
                try { this.compound_notch_finalizer(); } finally { base.Dispose(false); }

            }
        }

        /// <summary>
        /// Releases the native notch with the 944 bytes it was allocated with.
        /// </summary>
        unsafe void compound_notch_finalizer()
        {
            // The size passed here must match the 944 bytes requested from Module1.@new in the
            // constructor. Nulling the pointer afterwards makes every property getter and setter
            // that checks it fall back to defaults or do nothing after disposal.
            Module1.ReleaseObject(this.m_pCGDTCompoundNotch, 944ul);
            this.m_pCGDTCompoundNotch = null;
        }

        /// <summary>
        /// Explicit-dispose path; it delegates to the same release the finalizer path uses, so both
        /// paths free the block identically.
        /// </summary>
        void compound_notch_dtor()
        {
            this.compound_notch_finalizer();
        }
        #endregion

        /// <summary>
        /// Native object owned by this wrapper. It is null when the allocation returned null or
        /// after disposal. The properties and setters test it before use, while Compute passes it
        /// to ComputeNative as it stands.
        /// </summary>
        unsafe global::GDTAnalysis.CGDTCompoundNotch* m_pCGDTCompoundNotch;

        /// <summary>
        /// Managed references are kept alongside the native pointers so that persistence, reference
        /// gathering and ReleaseFeatureReferences can see which features are set. The native side
        /// only receives pointers.
        /// </summary>
        GdtFeature m_pGdtTopReferenceFeature;
        GdtFeature m_pGdtOpenSideReferenceFeature;

        /// <summary>
        /// The two side planes are typed as GdtPlane, so LoadObject restores them with an "as
        /// GdtPlane" conversion.
        /// </summary>
        GdtPlane m_pGdtPlaneFeature1;
        GdtPlane m_pGdtPlaneFeature2;
        /// <summary>
        /// Held as IMeasurePoints, but every conversion to a native pointer or reference walk uses
        /// "as GdtFeature". For any other implementation that conversion yields null.
        /// </summary>
        IMeasurePoints m_pGdtClosedEndFeature;

        /// <summary>
        /// For a blind notch this feature is skipped by GetNotRequiredReferenceFeatures, though it
        /// is still persisted and walked by ReferencedFeatures.
        /// </summary>
        GdtFeature m_pGdtBottomFeature;

        #endregion

        #region Construction, destruction and finalization.

        /// <summary>
        /// The default constructor.
        /// </summary>
        unsafe public GdtCompoundNotch() : base()
        {
            // Remains false until every step below completes. If anything throws first, the outer
            // finally disposes the base so its resources are not left half-built.
            bool success = false;
            try
            {
                global::GDTAnalysis.CGDTCompoundNotch* pCGDTCompoundNotch;
                // The native object is built in place in 944 bytes from Module1.@new. If
                // CreateNativeNotch throws, constructed stays false and the finally frees that
                // block, so nothing leaks.
                global::GDTAnalysis.CGDTCompoundNotch* pMemory = (global::GDTAnalysis.CGDTCompoundNotch*)Module1.@new(944ul);
                // Set only after CreateNativeNotch returns. If it throws, the inner finally
                // deletes the raw 944-byte block so nothing leaks.
                bool constructed = false;
                try
                {
                    // When @new returns null, the wrapper keeps a null pointer and every checked
                    // member falls back to its default instead of failing here.
                    if (pMemory != null)
                        pCGDTCompoundNotch = Module1.CreateNativeNotch(pMemory);
                    else
                        pCGDTCompoundNotch = null;
                    constructed = true;
                }
                finally
                {
                    if (!constructed)
                        Module1.delete(pMemory, 944ul);
                }

                this.m_pCGDTCompoundNotch = pCGDTCompoundNotch;

                // All six references start unset, so the SpecifiedFeats mask written by
                // GetIntegers starts at 0.
                this.m_pGdtTopReferenceFeature = null;
                this.m_pGdtOpenSideReferenceFeature = null;

                this.m_pGdtPlaneFeature1 = null;
                this.m_pGdtPlaneFeature2 = null;
                this.m_pGdtClosedEndFeature = null;
                this.m_pGdtBottomFeature = null;

                // Registers the same native object with the base class under its simple-notch
                // interface type, so base-class members act on this compound notch.
                this.SetSimpleNotch((global::GDTAnalysis.IGDTSimpleNotch*)pCGDTCompoundNotch);
                success = true;
            }         
            finally
            {
                // Only reached on failure. The native block may already have been built at this
                // point, but only the base is disposed here.
                if (!success)
                    base.Dispose(true);
            }
   
		}

        /// <summary>
        /// True if blind.
        /// </summary>
        [Description("True if blind.")]
        unsafe public bool IsBlind
        {
            // VariantBool makes COM clients see the value as a VARIANT_BOOL, where true is -1,
            // instead of a four-byte BOOL.
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get 
            {
                // Reports blind when there is no native object. Unlike IsInner, the value is read
                // through Module1 rather than from a native field.
                bool isBlind = true;
                global::GDTAnalysis.CGDTCompoundNotch* pCGDTcompoundNotch = this.m_pCGDTCompoundNotch;

                if (pCGDTcompoundNotch != null)
                    isBlind = Module1.IsNativeBlind((global::GDTAnalysis.IGDTCompoundNotch*)pCGDTcompoundNotch);

                return isBlind;
            }
            set
            {
                // Routed through SetIsBlind, which does nothing without a native object.
                this.SetIsBlind(value);
            }
        }

        /// <summary>
        /// The method used to compute the feature.
        /// </summary>
        [Description("The method used to compute the feature.")]
        unsafe public GdtCompoundNotchEvalTech DesiredComputationTechnique
        {
            get
            {
                // LeastSquares is the enum's only member and the default when no native object
                // exists.
                GdtCompoundNotchEvalTech technique = GdtCompoundNotchEvalTech.LeastSquares;
                global::GDTAnalysis.CGDTCompoundNotch* pCGDTCompoundNotch = this.m_pCGDTCompoundNotch;

                if (pCGDTCompoundNotch != null)
                    technique = (GdtCompoundNotchEvalTech)pCGDTCompoundNotch->EvalTech;

                return technique;
            }
            set
            {
                global::GDTAnalysis.CGDTCompoundNotch* pCGDTCompoundNotch = this.m_pCGDTCompoundNotch;

                // Without a native object the assignment is silently dropped, and the getter then
                // keeps reporting LeastSquares.
                if (pCGDTCompoundNotch != null)
                    pCGDTCompoundNotch->EvalTech = (int)value;
            }
        }

        /// <summary>
        /// The geometry the feature is required to be solved as.
        /// </summary>
        [Description("The geometry the feature is required to be solved as.")]
        unsafe public GdtFeature.GdtFeatureSolvedAs RequiredSolvedAs
        {
            get
            {
                // NotSolved is reported whenever there is no native object to ask.
                GdtFeature.GdtFeatureSolvedAs solvedAs = GdtFeature.GdtFeatureSolvedAs.NotSolved;
                global::GDTAnalysis.CGDTCompoundNotch* pCGDTCompoundNotch = this.m_pCGDTCompoundNotch;

                if (pCGDTCompoundNotch != null)
                    solvedAs = (GdtFeature.GdtFeatureSolvedAs)pCGDTCompoundNotch->RequiredSolvedAs;

                return solvedAs;
            }
            set
            {
                global::GDTAnalysis.CGDTCompoundNotch* pCGDTCompoundNotch = this.m_pCGDTCompoundNotch;

                if (pCGDTCompoundNotch != null)
                    pCGDTCompoundNotch->RequiredSolvedAs = (int)value;
            }
        }

        /// <summary>
        /// True if internal feature, false if external.
        /// </summary>
        [Description("True if internal feature, false if external.")]
        unsafe public bool IsInner
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reports internal when there is no native object.
                bool isInner = true;
                global::GDTAnalysis.CGDTCompoundNotch* pCGDTCompoundNotch = this.m_pCGDTCompoundNotch;

                if (pCGDTCompoundNotch != null)
                    isInner = pCGDTCompoundNotch->IsInner;

                return isInner;
            }
            set
            {
                global::GDTAnalysis.CGDTCompoundNotch* pCGDTCompoundNotch = this.m_pCGDTCompoundNotch;

                if (pCGDTCompoundNotch != null)
                    pCGDTCompoundNotch->IsInner = value;
            }
        }

        /// <summary>
        /// Hands the blind flag to the native notch.
        /// </summary>
        unsafe private void SetIsBlind(bool value)
        {
            global::GDTAnalysis.CGDTCompoundNotch* pCGDTCompoundNotch = this.m_pCGDTCompoundNotch;

            // The flag is written through Module1 rather than a field, matching how the IsBlind
            // getter reads it.
            if (pCGDTCompoundNotch != null)
                Module1.SetNativeBlind((global::GDTAnalysis.IGDTCompoundNotch*)pCGDTCompoundNotch, value);
        }

        [Description("Returns the nominal bottom plane.")]
        public unsafe MidaVex.Geometry.GeoPlane GetNomBottom()
        {
            // The native value is six doubles in X, Y, Z, I, J, K order, the same order
            // SetNomBottom writes. Without a native object, six zeros are used, giving a plane at
            // the origin with a zero direction vector.
            double[] v = this.m_pCGDTCompoundNotch != null ? this.m_pCGDTCompoundNotch->NomBottom : new double[6];
            MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
            // For example, {1, 2, 3, 0, 0, 1} passes 1, 2, 3 as X, Y, Z and 0, 0, 1 as I, J, K.
            result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
            return result;
        }

        [Description("Sets the nominal bottom plane.")]
        public unsafe void SetNomBottom(MidaVex.Geometry.GeoPlane value)
        {
            if (this.m_pCGDTCompoundNotch != null)
                this.m_pCGDTCompoundNotch->NomBottom = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
            // Raised even when there is no native object, so listeners hear of a feature-boundary
            // change whether or not anything was stored.
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
        }

        /// <summary>
        /// Sets the top reference feature of the notch.
        /// </summary>
        [Description("Method to set the top reference feature of the notch.")]
        unsafe public void SetTopReferenceFeature(GdtFeature feature)
        {
            // The managed reference is stored before the native check, so persistence sees it even
            // without a native object. Passing null clears it, which ReleaseFeatureReferences
            // relies on.
            this.m_pGdtTopReferenceFeature = feature;
            global::GDTAnalysis.CGDTCompoundNotch* pCGDTCompoundNotch = this.m_pCGDTCompoundNotch;

            if (pCGDTCompoundNotch != null)
                pCGDTCompoundNotch->SetTopReferenceFeature(Module1.FeaturePointer(feature));
        }

        /// <summary>
        /// Sets the open side reference feature of the notch.
        /// </summary>
        [Description("Method to set the open side reference feature of the notch.")]
        unsafe public void SetOpenSideReferenceFeature(GdtFeature feature)
        {
            // Same pattern as the top reference: managed field first, then the native pointer when
            // a native object exists.
            this.m_pGdtOpenSideReferenceFeature = feature;
            global::GDTAnalysis.CGDTCompoundNotch* pCGDTCompoundNotch = this.m_pCGDTCompoundNotch;

            if (pCGDTCompoundNotch != null)
                pCGDTCompoundNotch->SetOpenSideReferenceFeature(Module1.FeaturePointer(feature));
        }

        /// <summary>
        /// Sets the first side plane feature of the notch.
        /// </summary>
        [Description("Method to set the first side plane feature of the notch.")]
        unsafe public void SetPlaneFeature1(GdtPlane feature)
        {
            // First side plane; it is bit 2 of the SpecifiedFeats mask and is not included by
            // GetNotRequiredReferenceFeatures.
            this.m_pGdtPlaneFeature1 = feature;
            global::GDTAnalysis.CGDTCompoundNotch* pCGDTCompoundNotch = this.m_pCGDTCompoundNotch;

            if (pCGDTCompoundNotch != null)
                pCGDTCompoundNotch->SetPlaneFeature1(Module1.FeaturePointer(feature));
        }

        /// <summary>
        /// Sets the second side plane feature of the notch.
        /// </summary>
        [Description("Method to set the second side plane feature of the notch.")]
        unsafe public void SetPlaneFeature2(GdtPlane feature)
        {
            // Second side plane; it is bit 3 of the mask and, like the first, is not included by
            // GetNotRequiredReferenceFeatures.
            this.m_pGdtPlaneFeature2 = feature;
            global::GDTAnalysis.CGDTCompoundNotch* pCGDTCompoundNotch = this.m_pCGDTCompoundNotch;

            if (pCGDTCompoundNotch != null)
                pCGDTCompoundNotch->SetPlaneFeature2(Module1.FeaturePointer(feature));
        }

        /// <summary>
        /// Sets the closed end feature of the notch.
        /// </summary>
        [Description("Method to set the closed end feature of the notch.")]
        unsafe public void SetClosedEndFeature(IMeasurePoints feature)
        {
            // Stored as passed, so the managed field can hold an IMeasurePoints that is not a
            // GdtFeature.
            this.m_pGdtClosedEndFeature = feature;
            global::GDTAnalysis.CGDTCompoundNotch* pCGDTCompoundNotch = this.m_pCGDTCompoundNotch;

            if (pCGDTCompoundNotch != null)
                pCGDTCompoundNotch->SetClosedEndFeature(Module1.FeaturePointer(feature as GdtFeature));
        }

        /// <summary>
        /// Sets the bottom feature of a blind notch.
        /// </summary>
        [Description("Method to set the bottom feature of a blind notch.")]
        unsafe public void SetBottomFeature(GdtFeature feature)
        {
            // Bit 5 of the mask. Whether it counts as not required depends on IsBlind at the time
            // of the query.
            this.m_pGdtBottomFeature = feature;
            global::GDTAnalysis.CGDTCompoundNotch* pCGDTCompoundNotch = this.m_pCGDTCompoundNotch;

            if (pCGDTCompoundNotch != null)
                pCGDTCompoundNotch->SetBottomFeature(Module1.FeaturePointer(feature));
        }

        /// <summary>
        /// Method to return the referenced features that are not required for controlling feature.
        /// </summary>
        [Description("Method to return the referenced features that are not required for controlling feature.")]
        public override GdtObjectCollection GetNotRequiredReferenceFeatures()
        {
            // Starts from the base list. It then gathers the top reference, the open-side
            // reference and, for a non-blind notch only, the bottom feature, together with
            // everything each of those references. The side planes and closed end are not gathered
            // here.
            GdtObjectCollection gdtObjectCollection = base.GetNotRequiredReferenceFeatures();

            // A separate collection is used so that ReferencedFeatures can append the dependencies
            // of each feature before everything is copied into the result.
            GdtPersistancePairCollection refFeatures = new GdtPersistancePairCollection();

            if (this.m_pGdtTopReferenceFeature != null)
            {
                // The key is the numeric IUnknown address written as text, which identifies the
                // object in this collection. The reference that GetIUnknownForObject adds is
                // released straight after use.
                var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtTopReferenceFeature);
                refFeatures.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtTopReferenceFeature));
                Marshal.Release(pUnknown);

                // Appends the top feature's own dependencies to the collection, following the same
                // walk as ReferencedFeatures below.
                refFeatures = this.m_pGdtTopReferenceFeature.ReferencedFeatures(refFeatures);
            }

            if (this.m_pGdtOpenSideReferenceFeature != null)
            {
                var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtOpenSideReferenceFeature);
                refFeatures.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtOpenSideReferenceFeature));
                Marshal.Release(pUnknown);

                refFeatures = this.m_pGdtOpenSideReferenceFeature.ReferencedFeatures(refFeatures);
            }

            if (this.m_pGdtBottomFeature != null)
            {
                unsafe
                {
                    global::GDTAnalysis.CGDTCompoundNotch* pCGDTNotch = this.m_pCGDTCompoundNotch;
                    if (pCGDTNotch != null)
                    {
                        // The bottom feature is gathered only when the native notch reports not
                        // blind. It is also skipped entirely when there is no native object to
                        // ask.
                        if (Module1.IsNativeBlind((global::GDTAnalysis.IGDTCompoundNotch*)pCGDTNotch) == false)
                        {
                            var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtBottomFeature);
                            refFeatures.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtBottomFeature));
                            Marshal.Release(pUnknown);

                            refFeatures = this.m_pGdtBottomFeature.ReferencedFeatures(refFeatures);
                        }
                    }
                } // unsafe
            } // if

            // Copies every gathered object into the result in gathering order. No duplicate check
            // is made at this step, and each NamedObject is cast to GdtObject.
            int iAt = 0;
            while (iAt < refFeatures.Count)
            {
                GdtPersistancePair gdtPersistancePair = refFeatures[iAt];
                gdtObjectCollection.Add((GdtObject)gdtPersistancePair.NamedObject);

                ++iAt;
            } // while

            return gdtObjectCollection;
        }

        /// <summary>
        /// Computes the actual or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        /// <param name="which">Specifies the actual or nominal rendition.</param>
        /// <param name="msgs">error messages and data.</param>
        /// <returns>true if suceeded.</returns>
        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        unsafe public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
        {
            global::GDTAnalysis.CCommandErrorQueue* pCGDTCommandErrorQueue;

            global::GDTAnalysis.CCommandConfiguration* pCCommandConfiguration;
            {
                // The configuration pointer comes from the inherited m_commandConfiguration, and
                // null is passed when none is set.
                CommandConfiguration commandConfiguration = this.m_commandConfiguration;
                if (commandConfiguration != null)
                    pCCommandConfiguration = commandConfiguration.m_pCCommandConfiguration;
                else
                    pCCommandConfiguration = null;
            } // using

            // With no message collection, the native routine receives a null error queue.
            if (msgs != null)
                pCGDTCommandErrorQueue = msgs.m_pCCommandErrorQueue;
            else
                pCGDTCommandErrorQueue = null;

            // The actual-or-nominal choice is passed as a cast of the managed enum value. The
            // native notch pointer is passed without a null check.
            bool returnValue = Module1.ComputeNative((global::GDTAnalysis.IGDTCompoundNotch*)this.m_pCGDTCompoundNotch, (global::GDTAnalysis.GDTActualNominal)which, pCGDTCommandErrorQueue, pCCommandConfiguration);

            // Called after the native run so the managed collection can pick up whatever the
            // native queue gathered.
            if (msgs != null)
                msgs.Update();

            return returnValue;
        }

        /// <summary>
        /// Computes the actal or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        /// <param name="which">Specifies the actual or nominal rendition.</param>
        /// <returns>true if suceeded.</returns>
        [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        unsafe public bool Compute(GdtActualNominal which)
        {
            // Same steps as the overload above but with no message collection, so any errors the
            // native side reports are not surfaced to the caller.
            global::GDTAnalysis.CCommandConfiguration* pCCommandConfiguration;
            {
                CommandConfiguration commandConfiguration = this.m_commandConfiguration;
                if (commandConfiguration != null)
                    pCCommandConfiguration = commandConfiguration.m_pCCommandConfiguration;
                else
                    pCCommandConfiguration = null;
            } // using

            // A null error queue is passed, and the result is the native routine's return value
            // unchanged.
            bool returnValue = Module1.ComputeNative((global::GDTAnalysis.IGDTCompoundNotch*)this.m_pCGDTCompoundNotch, (global::GDTAnalysis.GDTActualNominal)which, null, pCCommandConfiguration);

            return returnValue;
        }

        /// <summary>
        /// Method to release features referenced by this object.
        /// </summary>
        [ComVisible(false),
        Description("Method to release features referenced by this object.")]
        public override void ReleaseFeatureReferences()
        {
            // Clearing through the setters nulls both the managed field and the native pointer for
            // each of the six features. This happens before the base releases its own references.
            SetTopReferenceFeature(null);
            SetOpenSideReferenceFeature(null);

            SetPlaneFeature1(null);
            SetPlaneFeature2(null);
            SetClosedEndFeature(null);
            SetBottomFeature(null);

            base.ReleaseFeatureReferences();
        }
        #endregion

        #region Persistance Methods ...
        /// <summary>
        /// GetVersion writes this value, and LoadObject rejects any saved object whose version is
        /// not exactly this.
        /// </summary>
        static int m_version = 1;
        /// <summary>
        /// The version of the software.
        /// </summary>
        [ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        /// <summary>
        /// Method to get strings to persist.
        /// </summary>
        /// <returns>the persistent string name value pairs.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            // No strings of this class's own are saved; the base list is returned unchanged.
            GdtPersistancePairCollection gdtPersistancePairCollection = base.GetStrings();
            return gdtPersistancePairCollection;
        }

        /// <summary>
        /// Method to get integers to persist.
        /// </summary>
        /// <returns>the persistent integer name value pairs.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection gdtPersistancePairCollection = base.GetIntegers();
            GdtPersistancePair gdtPersistancePair;

            // This method adds five named integers, and LoadObject stops scanning after
            // recognising five names.
            gdtPersistancePair = new GdtPersistancePair("EvalTech", (int)this.DesiredComputationTechnique);
            gdtPersistancePairCollection.Add(gdtPersistancePair);

            // Booleans are saved as 1 or 0. LoadObject treats any non-zero value as true.
            gdtPersistancePair = new GdtPersistancePair("IsInner", (this.IsInner ? 1 : 0));
            gdtPersistancePairCollection.Add(gdtPersistancePair);

            gdtPersistancePair = new GdtPersistancePair("IsBlind", (this.IsBlind ? 1 : 0));
            gdtPersistancePairCollection.Add(gdtPersistancePair);

            // One bit per feature: top is 1, open side 2, plane 1 is 4, plane 2 is 8, closed end
            // 16 and bottom 32. For example, top, plane 1 and bottom give 1 | 4 | 32 = 37.
            int flags = (this.m_pGdtTopReferenceFeature != null ? 1 : 0) |
                  (this.m_pGdtOpenSideReferenceFeature != null ? 1 << 1 : 0) |
                  (this.m_pGdtPlaneFeature1 != null ? 1 << 2 : 0) |
                  (this.m_pGdtPlaneFeature2 != null ? 1 << 3 : 0) |
                  (this.m_pGdtClosedEndFeature != null ? 1 << 4 : 0) |
                  (this.m_pGdtBottomFeature != null ? 1 << 5 : 0);

            gdtPersistancePair = new GdtPersistancePair("SpecifiedFeats", flags);
            gdtPersistancePairCollection.Add(gdtPersistancePair);

            gdtPersistancePair = new GdtPersistancePair("RequiredSolvedAs", (int)this.RequiredSolvedAs);
            gdtPersistancePairCollection.Add(gdtPersistancePair);

            return gdtPersistancePairCollection;
        }

        /// <summary>
        /// Method to get doubles to persist.
        /// </summary>
        /// <returns>the persistent double name value pairs.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            // Nothing but the base doubles is saved; the nominal bottom travels as a related
            // object instead.
            GdtPersistancePairCollection gdtPersistancePairCollection = base.GetDoubles();
            return gdtPersistancePairCollection;
        }

        /// <summary>
        /// Method to get features to persist.
        /// </summary>
        /// <returns>persistent feature name value pairs.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            // Features are appended in mask-bit order: top, open side, plane 1, plane 2, closed
            // end, bottom. LoadObject relies on that order to pair positions with bits.
            GdtPersistancePairCollection gdtPersistancePairCollection = base.GetFeatures();

            if (this.m_pGdtTopReferenceFeature != null)
            {
                // Each key is the IUnknown address as text, and the temporary COM reference is
                // released immediately.
                var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtTopReferenceFeature);
                gdtPersistancePairCollection.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtTopReferenceFeature));
                Marshal.Release(pUnknown);
            }

            if (this.m_pGdtOpenSideReferenceFeature != null)
            {
                var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtOpenSideReferenceFeature);
                gdtPersistancePairCollection.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtOpenSideReferenceFeature));
                Marshal.Release(pUnknown);
            }

            if (this.m_pGdtPlaneFeature1 != null)
            {
                var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtPlaneFeature1);
                gdtPersistancePairCollection.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtPlaneFeature1));
                Marshal.Release(pUnknown);
            }

            if (this.m_pGdtPlaneFeature2 != null)
            {
                var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtPlaneFeature2);
                gdtPersistancePairCollection.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtPlaneFeature2));
                Marshal.Release(pUnknown);
            }

            if (this.m_pGdtClosedEndFeature != null)
            {
                // The closed end is keyed the same way, even though it is held only as
                // IMeasurePoints.
                var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtClosedEndFeature);
                gdtPersistancePairCollection.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtClosedEndFeature));
                Marshal.Release(pUnknown);
            }

            if (this.m_pGdtBottomFeature != null)
            {
                var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtBottomFeature);
                gdtPersistancePairCollection.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtBottomFeature));
                Marshal.Release(pUnknown);
            }

            return gdtPersistancePairCollection;
        }


        /// <summary>
        /// Method to get annotations to persist.
        /// </summary>
        /// <returns>persistent annotation name value pairs.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            // Annotations are not extended by this class.
            GdtPersistancePairCollection gdtPersistancePairCollection = base.GetAnnotations();
            return gdtPersistancePairCollection;
        }

        /// <summary>
        /// Method to get related objects to persist, expects points.
        /// </summary>
        /// <returns>persistent related object name value pairs.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection gdtPersistancePairCollection = base.GetRelatedObjects();

            // The nominal bottom is saved as a GeoPlane object under the name NomBottom. When
            // there is no native object, that plane is built from zeros.
            gdtPersistancePairCollection.Add(new GdtPersistancePair("NomBottom", this.GetNomBottom()));


            return gdtPersistancePairCollection;
        }

        /// <summary>
        /// Method to gather all features on which this object depends.
        /// </summary>
        /// <param name="current">The collection of all features found.</param>
        /// <returns>the updated set of features.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // For each set feature, the loop checks whether it is already in current and appends a
            // pair either way. It recurses into that feature only when the feature was not already
            // present, so features reached twice are not walked again.
            current = base.ReferencedFeatures(current);

            if (this.m_pGdtTopReferenceFeature != null)
            {
                bool found = false;

                int iAt = 0;

                while (iAt < current.Count)
                {
                    // Comparison uses Equals on the stored objects. The loop breaks at the first
                    // match, so a feature listed early stops the scan quickly.
                    found |= current[iAt].NamedObject.Equals(this.m_pGdtTopReferenceFeature);

                    ++iAt;
                    if (found) break;
                } // while

                var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtTopReferenceFeature);
                // Added even when found, so one feature reached along several paths can appear
                // several times in current.
                current.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtTopReferenceFeature));
                Marshal.Release(pUnknown);

                // The recursion runs only on first sight, which keeps shared dependencies from
                // being walked repeatedly.
                if (found == false)
                    current = this.m_pGdtTopReferenceFeature.ReferencedFeatures(current);
            }

            if (this.m_pGdtOpenSideReferenceFeature != null)
            {
                bool found = false;

                int iAt = 0;

                while (iAt < current.Count)
                {
                    found |= current[iAt].NamedObject.Equals(this.m_pGdtOpenSideReferenceFeature);

                    ++iAt;
                    if (found) break;
                } // while

                var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtOpenSideReferenceFeature);
                current.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtOpenSideReferenceFeature));
                Marshal.Release(pUnknown);

                if (found == false)
                    current = this.m_pGdtOpenSideReferenceFeature.ReferencedFeatures(current);
            }

            if (this.m_pGdtPlaneFeature1 != null)
            {
                bool found = false;

                int iAt = 0;

                while (iAt < current.Count)
                {
                    found |= current[iAt].NamedObject.Equals(this.m_pGdtPlaneFeature1);

                    ++iAt;
                    if (found) break;
                } // while

                var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtPlaneFeature1);
                current.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtPlaneFeature1));
                Marshal.Release(pUnknown);

                if (found == false)
                    current = this.m_pGdtPlaneFeature1.ReferencedFeatures(current);
            }

            if (this.m_pGdtPlaneFeature2 != null)
            {
                bool found = false;

                int iAt = 0;

                while (iAt < current.Count)
                {
                    found |= current[iAt].NamedObject.Equals(this.m_pGdtPlaneFeature2);

                    ++iAt;
                    if (found) break;
                } // while

                var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtPlaneFeature2);
                current.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtPlaneFeature2));
                Marshal.Release(pUnknown);

                if (found == false)
                    current = this.m_pGdtPlaneFeature2.ReferencedFeatures(current);
            }

            if (this.m_pGdtClosedEndFeature != null)
            {
                bool found = false;

                int iAt = 0;

                while (iAt < current.Count)
                {
                    found |= current[iAt].NamedObject.Equals(this.m_pGdtClosedEndFeature);

                    ++iAt;
                    if (found) break;
                } // while

                var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtClosedEndFeature);
                current.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtClosedEndFeature));
                Marshal.Release(pUnknown);

                // The closed end is walked through an "as GdtFeature" conversion, matching how it
                // is handed to native code.
                if (found == false)
                    current = (this.m_pGdtClosedEndFeature as GdtFeature).ReferencedFeatures(current);
            }

            if (this.m_pGdtBottomFeature != null)
            {
                bool found = false;

                int iAt = 0;

                while (iAt < current.Count)
                {
                    found |= current[iAt].NamedObject.Equals(this.m_pGdtBottomFeature);

                    ++iAt;
                    if (found) break;
                } // while

                var pUnknown = Marshal.GetIUnknownForObject(this.m_pGdtBottomFeature);
                current.Add(new GdtPersistancePair(pUnknown.ToString(), this.m_pGdtBottomFeature));
                Marshal.Release(pUnknown);

                if (found == false)
                    current = this.m_pGdtBottomFeature.ReferencedFeatures(current);
            }
            return current;
        }

        /// <summary>
        /// Method to gather all annotations on which this object depends.
        /// </summary>
        /// <param name="current">The collection of all annotations found.</param>
        /// <returns>the updated set of annotations.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            // No annotations are added beyond those the base gathers.
            current = base.ReferencedAnnotations(current);
            return current;
        }

        /// <summary>
        /// Method to get the state of this object.  For persistance.
        /// </summary>
        /// <param name="version">the version saved.</param>
        /// <param name="integers">the integers from the file.</param>
        /// <param name="doubles">the doubles from the file.</param>
        /// <param name="strings">the strings from the file.</param>
        /// <param name="features">the features from the file.</param>
        /// <param name="annotations">the annotations from the file.</param>
        /// <param name="relatedobjects">related objects.</param>
        /// <returns>true if succeed.</returns>
        [ComVisible(false)]
        public override bool LoadObject
        (
            int version,						// the version saved.
            GdtPersistancePairCollection integers,					// the integers from the file.
            GdtPersistancePairCollection doubles,					// the doubles from the file.
            GdtPersistancePairCollection strings,					// the strings from the file.
            GdtPersistancePairCollection features,					// the features from the file.
            GdtPersistancePairCollection annotations,				// the annotations from the file.
            GdtPersistancePairCollection relatedobjects				// related objects
        )
        {
            // Exact match only: any other version fails before the base is consulted.
            if (version != m_version)
                return false;

            // The base state loads first. If the base refuses, nothing of this class is applied.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            // Counts recognised integer names. The scan stops at five, which assumes each name
            // appears once.
            int m_hits = 0;
            int iAt;

            int flags = 0;

            iAt = 0;
            // A null integers collection skips this loop, leaving the native defaults and the
            // flags mask at 0.
            while (integers != null && iAt < integers.Count)
            {
                GdtPersistancePair gdtPersistancePair = integers[iAt];

                if (gdtPersistancePair.Name.CompareTo("EvalTech") == 0)
                {
                    ++m_hits;
                    // The unbox with (int) needs a boxed int. Any other boxed type throws
                    // InvalidCastException.
                    this.DesiredComputationTechnique = (GdtCompoundNotchEvalTech)(int)gdtPersistancePair.NamedObject;
                }
                else if (gdtPersistancePair.Name.CompareTo("IsInner") == 0)
                {
                    ++m_hits;
                    this.IsInner = ((int)gdtPersistancePair.NamedObject != 0);
                }
                else if (gdtPersistancePair.Name.CompareTo("IsBlind") == 0)
                {
                    ++m_hits;
                    // Goes through the property setter, and therefore through SetIsBlind, to the
                    // native object.
                    this.IsBlind = ((int)gdtPersistancePair.NamedObject != 0);
                }
                else if (gdtPersistancePair.Name.CompareTo("SpecifiedFeats") == 0)
                {
                    ++m_hits;
                    // Kept for the feature loop below. If the name is absent, flags stays 0 and no
                    // features are restored.
                    flags = (int)gdtPersistancePair.NamedObject;
                }
                else if (gdtPersistancePair.Name.CompareTo("RequiredSolvedAs") == 0)
                {
                    ++m_hits;
                    this.RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs)(int)gdtPersistancePair.NamedObject;
                }

                ++iAt;
                if (m_hits >= 5)
                    break;
            } // while

            // The counter is reused for related objects, where only NomBottom is looked for.
            m_hits = 0;

            iAt = 0;
            while (relatedobjects != null && iAt < relatedobjects.Count)
            {
                GdtPersistancePair gdtPersistancePair = relatedobjects[iAt];

                if (gdtPersistancePair.Name.CompareTo("NomBottom") == 0)
                {
                    ++m_hits;
                    // If NamedObject is not a GeoPlane, "as" yields null and SetNomBottom stores
                    // zeros.
                    this.SetNomBottom(gdtPersistancePair.NamedObject as MidaVex.Geometry.GeoPlane);
                }

                ++iAt;
                if (m_hits >= 1)
                    break;
            } // while

            // Counts position in the features list. It advances only for set bits, so the saved
            // list is dense. For example, flags 37 (bits 0, 2, 5) maps features[0] to top,
            // features[1] to plane 1 and features[2] to bottom.
            int iFeature;

            iFeature = 0;
            // Bits are tested in order 0 to 5, matching the order GetFeatures wrote them.
            for (iAt = 0; features != null && iAt < 6; iAt++)
            {
                if ((1 << iAt & flags) != 0)
                {
                    if ((iAt == 0))
                    {
                        // A set bit with no remaining entry is skipped silently rather than
                        // failing the load.
                        if (iFeature < features.Count)
                        {
                            GdtPersistancePair gdtPersistancePair = features[iFeature];
                            this.SetTopReferenceFeature(gdtPersistancePair.NamedObject as GdtFeature);
                            ++iFeature;
                        }
                    }
                    else if ((iAt == 1))
                    {
                        if (iFeature < features.Count)
                        {
                            GdtPersistancePair gdtPersistancePair = features[iFeature];
                            this.SetOpenSideReferenceFeature(gdtPersistancePair.NamedObject as GdtFeature);
                            ++iFeature;
                        }
                    }
                    else if ((iAt == 2))
                    {
                        if (iFeature < features.Count)
                        {
                            GdtPersistancePair gdtPersistancePair = features[iFeature];
                            this.SetPlaneFeature1(gdtPersistancePair.NamedObject as GdtPlane);
                            ++iFeature;
                        }
                    }
                    else if ((iAt == 3))
                    {
                        if (iFeature < features.Count)
                        {
                            GdtPersistancePair gdtPersistancePair = features[iFeature];
                            this.SetPlaneFeature2(gdtPersistancePair.NamedObject as GdtPlane);
                            ++iFeature;
                        }
                    }
                    else if ((iAt == 4))
                    {
                        if (iFeature < features.Count)
                        {
                            GdtPersistancePair gdtPersistancePair = features[iFeature];
                            // Converted with "as IMeasurePoints". An entry that does not implement
                            // it clears the closed end instead.
                            this.SetClosedEndFeature(gdtPersistancePair.NamedObject as IMeasurePoints);
                            ++iFeature;
                        }
                    }
                    else if ((iAt == 5))
                    {
                        if (iFeature < features.Count)
                        {
                            GdtPersistancePair gdtPersistancePair = features[iFeature];
                            this.SetBottomFeature(gdtPersistancePair.NamedObject as GdtFeature);
                            ++iFeature;
                        }
                    }
                }
            }

            // Returns true even when some flagged features had no matching entry.
            return true;
           
        }
        #endregion

        /// <summary>
        /// A string describing the object type
        /// </summary>
        /// <returns></returns>
        [Description("A string describing the object type")]
        public override string ToString()
        {
            // The display text is looked up as a resource string by key rather than built from the
            // object's state.
            return Module1.ResourceString("IDS_COMPOUNDNOTCH");
        }
    }
}
