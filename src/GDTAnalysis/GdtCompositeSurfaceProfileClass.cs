/*
 * Wraps a natively allocated composite surface profile and adds the lower-tier settings on top of
 * the GdtProfile base. The constructor creates the native profile and hands it to the base through
 * SetProfile, so both classes work on one native object. Lower-tier getters read directly from the
 * native pointer. Setters instead write through the CompositeSurfaceProfileState looked up from
 * that pointer and then raise OnNominalModified with an AnnotationDatum or AnnotationParameter
 * action. SetSubsequentLowerTier keeps the tier collection and copies each tier's state, in order,
 * into the native profile's list. The persistance overrides append lower-tier pairs to the base's
 * pairs, LoadObject applies them after the base has loaded, and Dispose frees the native profile
 * before disposing the base.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A composite surface profile tolerance object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [CLSCompliant(true)]
    [Guid("CBFEF241-33A3-4369-A5E7-8558112A0907")]
    [Description("A composite surface profile tolerance object.")]
    public partial class GdtCompositeSurfaceProfile : GdtProfile, ICloneable,
        IGdtPersistance
    {
        /// <summary>
        /// The version.
        /// </summary>
        private static int m_version = 1;

        /// <summary>
        /// Native composite profile owned by this object; the same object is also given to the base
        /// class as its profile, and the field is set to null on release.
        /// </summary>
        unsafe private CGDTCompositeSurfaceProfile* m_pCGDTCompositeSurfaceProfile;

        /// <summary>
        /// Subsequent tiers as last passed to SetSubsequentLowerTier. They are kept so
        /// GetRelatedObjects can save them, and the field is null when none were set or they were
        /// cleared.
        /// </summary>
        private CompositeSurfaceProfileSubsequentTierCollection m_pSubsequentTierCollection;

        /// <summary>
        /// Initializes a new instance of the GdtCompositeSurfaceProfile 
        /// class.
        /// </summary>
        unsafe public GdtCompositeSurfaceProfile() : base()
        {
            // Records whether construction finished; if any step below throws, the finally block
            // disposes the base before the exception leaves the constructor.
            bool bCreatedProfile = false;
            try
            {
                // If creation throws, the field stays null and only the base is disposed.
                m_pCGDTCompositeSurfaceProfile =
                    CGDTCompositeSurfaceProfile.CreateCompositeSurfaceProfile
                    ();
                m_pSubsequentTierCollection = null;
                // The base receives the same native object viewed through its profile interface,
                // so base-class members and this class act on one native profile.
                SetProfile((global::GDTAnalysis.IGDTProfile*)m_pCGDTCompositeSurfaceProfile);
                bCreatedProfile = true;
            }
            finally
            {
                // This branch runs only while an exception is propagating; the exception is not
                // caught and still leaves the constructor.
                if (!bCreatedProfile)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// Read from the native profile, but written through the state object's LowerTier record.
        /// </summary>
        [Description("True if the primary datum is repeated in the lower " +
            "tier.")]
        unsafe public bool PrimaryInLowerTier
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reads as false once the native profile is released.
                bool bOutput = false;
                CGDTCompositeSurfaceProfile* pCGDTCompositeSurfaceProfile =
                    m_pCGDTCompositeSurfaceProfile;
                if (pCGDTCompositeSurfaceProfile != null)
                    bOutput =
                        CGDTCompositeSurfaceProfile.GetPrimaryInLowerTier(
                        pCGDTCompositeSurfaceProfile);
                return bOutput;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                // The state is looked up on each write and is null once the native profile is
                // gone; the value is then dropped.
                global::GDTAnalysis.CompositeSurfaceProfileState state =
                    CompositeSurfaceProfileState;
                if (state != null)
                    state.LowerTier.Primary = value;
                // The event is raised even when the state was null and nothing changed. All three
                // datum flags report AnnotationDatum.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// Same pattern as PrimaryInLowerTier for the secondary datum.
        /// </summary>
        [Description("True if the secondary datum is repeated in the lower " +
            "tier.")]
        unsafe public bool SecondaryInLowerTier
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool bOutput = false;
                CGDTCompositeSurfaceProfile* pCGDTCompositeSurfaceProfile =
                    m_pCGDTCompositeSurfaceProfile;
                if (pCGDTCompositeSurfaceProfile != null)
                    bOutput =
                        CGDTCompositeSurfaceProfile.GetSecondaryInLowerTier(
                        pCGDTCompositeSurfaceProfile);
                return bOutput;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                global::GDTAnalysis.CompositeSurfaceProfileState state =
                    CompositeSurfaceProfileState;
                // Dropped when detached; the event below still fires.
                if (state != null)
                    state.LowerTier.Secondary = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// Same pattern for the tertiary datum.
        /// </summary>
        [Description("True if the tertiary datum is repeated in the lower " +
            "tier.")]
        unsafe public bool TertiaryInLowerTier
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool bOutput = false;
                CGDTCompositeSurfaceProfile* pCGDTCompositeSurfaceProfile =
                    m_pCGDTCompositeSurfaceProfile;
                if (pCGDTCompositeSurfaceProfile != null)
                    bOutput =
                        CGDTCompositeSurfaceProfile.GetTertiaryInLowerTier(
                        pCGDTCompositeSurfaceProfile);
                return bOutput;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                global::GDTAnalysis.CompositeSurfaceProfileState state =
                    CompositeSurfaceProfileState;
                if (state != null)
                    state.LowerTier.Tertiary = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// Read through GetIsStatisticalLowerTier and written to LowerTier.IsStatistical.
        /// </summary>
        [Description("True if the tolerance value for the lower tier is " +
            "based on statistical tolerancing.")]
        unsafe public bool IsStatisticalLowerTier
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Unlike the other lower-tier flags, the fallback is true, so a released profile
                // saves IsStatisticalLowerTier as 1.
                bool bOutput = true;
                CGDTCompositeSurfaceProfile* pCGDTCompositeSurfaceProfile =
                    m_pCGDTCompositeSurfaceProfile;
                if (pCGDTCompositeSurfaceProfile != null)
                    bOutput =
                        CGDTCompositeSurfaceProfile.GetIsStatisticalLowerTier(
                        pCGDTCompositeSurfaceProfile);
                return bOutput;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                global::GDTAnalysis.CompositeSurfaceProfileState state =
                    CompositeSurfaceProfileState;
                if (state != null)
                    state.LowerTier.IsStatistical = value;
                // Settings other than datum repetition report AnnotationParameter instead of
                // AnnotationDatum.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// Enables the per-unit-length lower tier. Its unit length and step-over are the two double
        /// properties that read and write the state object directly.
        /// </summary>
        [Description("True if the tolerance value for the lower tier is " +
            "per unit length.")]
        unsafe public bool IsPerUnitLengthLowerTier
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reads as false once the native profile is released.
                bool bOutput = false;
                CGDTCompositeSurfaceProfile* pCGDTCompositeSurfaceProfile =
                    m_pCGDTCompositeSurfaceProfile;
                if (pCGDTCompositeSurfaceProfile != null)
                    bOutput =
                        CGDTCompositeSurfaceProfile.GetIsPerUnitLengthLowerTier
                            (
                            pCGDTCompositeSurfaceProfile);
                return bOutput;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                global::GDTAnalysis.CompositeSurfaceProfileState state =
                    CompositeSurfaceProfileState;
                if (state != null)
                    state.LowerTier.IsPerUnitLength = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// A read-only result reported by the native profile. It has no setter and is not saved by
        /// GetIntegers or restored by LoadObject.
        /// </summary>
        [Description("The surface profile per unit length invalid cross " +
            "section found.")]
        unsafe public bool InvalidCrossSectionFound
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reads as false once the native profile is released.
                bool bOutput = false;
                CGDTCompositeSurfaceProfile* pCGDTCompositeSurfaceProfile =
                    m_pCGDTCompositeSurfaceProfile;
                if (pCGDTCompositeSurfaceProfile != null)
                    bOutput =
                        CGDTCompositeSurfaceProfile.GetInvalidCrossSectionFound
                            (
                            pCGDTCompositeSurfaceProfile);
                return bOutput;
            }
        }

        /// <summary>
        /// Read through GetIsDynamicProfileLowerTier and written to LowerTier.IsDynamicProfile.
        /// </summary>
        [Description("True if the tolerance value for the lower tier is " +
            "based on statistical tolerancing.")]
        unsafe public bool IsDynamicProfileLowerTier
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool bOutput = false;
                CGDTCompositeSurfaceProfile* pCGDTCompositeSurfaceProfile =
                    m_pCGDTCompositeSurfaceProfile;
                if (pCGDTCompositeSurfaceProfile != null)
                    bOutput =
                        CGDTCompositeSurfaceProfile.GetIsDynamicProfileLowerTier
                            (
                            pCGDTCompositeSurfaceProfile);
                return bOutput;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                global::GDTAnalysis.CompositeSurfaceProfileState state =
                    CompositeSurfaceProfileState;
                if (state != null)
                    state.LowerTier.IsDynamicProfile = value;
                // Reported as AnnotationParameter, like the other non-datum lower-tier flags.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// Read through IsTangentPlaneRequiredLowerTier and written to LowerTier.IsTangentPlane.
        /// </summary>
        [Description("True if tangent plane is specified for lower tier.")]
        unsafe public bool IsTangentPlaneLowerTier
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reads as false once the native profile is released.
                bool bOutput = false;
                CGDTCompositeSurfaceProfile* pCGDTCompositeSurfaceProfile =
                    m_pCGDTCompositeSurfaceProfile;
                if (pCGDTCompositeSurfaceProfile != null)
                    bOutput =
                        CGDTCompositeSurfaceProfile.IsTangentPlaneRequiredLowerTier
                            (
                            pCGDTCompositeSurfaceProfile);
                return bOutput;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                global::GDTAnalysis.CompositeSurfaceProfileState state =
                    CompositeSurfaceProfileState;
                if (state != null)
                    state.LowerTier.IsTangentPlane = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// The state of the attached native composite surface profile, null while detached.
        /// </summary>
        private unsafe global::GDTAnalysis.CompositeSurfaceProfileState CompositeSurfaceProfileState
        {
            // Looked up from the current pointer on every access rather than cached, so it follows
            // the pointer through release.
            get { return Module1.GetState<global::GDTAnalysis.CompositeSurfaceProfileState>(m_pCGDTCompositeSurfaceProfile); }
        }

        /// <summary>
        /// Unlike the flags above, both directions go through the state object; reads give 0.0 when
        /// the state is null.
        /// </summary>
        [Description("The length of each unit of the per unit length tolerance of the lower tier.")]
        public double PerUnitLengthDistanceLowerTier
        {
            get
            {
                global::GDTAnalysis.CompositeSurfaceProfileState state = CompositeSurfaceProfileState;
                // The 0.0 fallback is also what GetDoubles saves for a detached object.
                return state != null ? state.LowerTier.PerUnitLengthDistance : 0.0;
            }
            set
            {
                global::GDTAnalysis.CompositeSurfaceProfileState state = CompositeSurfaceProfileState;
                if (state != null)
                    state.LowerTier.PerUnitLengthDistance = value;
                // The event is raised even when the state is null and the value was dropped.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// The value is a percent of PerUnitLengthDistanceLowerTier, so 25.0 stands for a quarter
        /// of that distance; both directions use the state object.
        /// </summary>
        [Description("The step over, in percent of the unit length, between units of the per unit length tolerance of the lower tier.")]
        public double PerUnitLengthStepOverPercentLowerTier
        {
            get
            {
                global::GDTAnalysis.CompositeSurfaceProfileState state = CompositeSurfaceProfileState;
                // Reads as 0.0 when the state is null.
                return state != null ? state.LowerTier.PerUnitLengthStepOverPercent : 0.0;
            }
            set
            {
                global::GDTAnalysis.CompositeSurfaceProfileState state = CompositeSurfaceProfileState;
                if (state != null)
                    state.LowerTier.PerUnitLengthStepOverPercent = value;
                // The event is raised whether or not the write reached the state.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// Replaces, rather than appends to, the subsequent tiers held by this object and the
        /// native profile.
        /// </summary>
        [Description("Method to set the subsequent lower tiers, null to clear them.")]
        public void SetSubsequentLowerTier(
            CompositeSurfaceProfileSubsequentTierCollection tiers)
        {
            // The reference is stored before the state check, so even a detached object keeps the
            // collection and GetRelatedObjects will save it.
            m_pSubsequentTierCollection = tiers;
            global::GDTAnalysis.CompositeSurfaceProfileState state =
                CompositeSurfaceProfileState;
            // Without a state there is nothing to mirror, and no event is raised.
            if (state == null)
                return;
            // The native composite profile gets the tiers' native objects, in order.
            state.SubsequentTiers.Clear();
            // A null collection just leaves the native list empty. Null entries and entries
            // without a TierState are skipped, so three tiers with a null in the middle give two
            // native entries in their original relative order.
            for (int i = 0; (tiers != null) && (i < tiers.Count); i++)
            {
                global::GDTAnalysis.ProfileTierState tier =
                    (tiers[i] != null) ? tiers[i].TierState : null;
                if (tier != null)
                    state.SubsequentTiers.Add(tier);
            }
            // Raised once for the whole replacement, not once per tier.
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
        }

        /// <summary>
        /// Tells whether the planar zone vector must be set, in the form of a direction-vector
        /// specification.
        /// </summary>
        [Description("Returns if the planar zone vector is required to be " +
            "set for feature/tolerance zone shape.")]
        unsafe public GdtAnnotation.GdtDirectionVectorSpecification
            IsPlanarZoneVectorRequired()
        {
            // Stays 0 when the native profile is released, and is cast to the enum like a native
            // result.
            int nPlanarZoneVectorRequired = 0;

            CGDTCompositeSurfaceProfile* pCGDTCompositeSurfaceProfile =
                m_pCGDTCompositeSurfaceProfile;
            if (pCGDTCompositeSurfaceProfile != null)
                nPlanarZoneVectorRequired =
                    CGDTCompositeSurfaceProfile.IsPlanarZoneVectorRequired(
                    pCGDTCompositeSurfaceProfile);

            // The native int is cast directly, with no check that it names a
            // GdtDirectionVectorSpecification member.
            return (GdtAnnotation.GdtDirectionVectorSpecification)
                nPlanarZoneVectorRequired;
        }

        #region IGdtPersistance Members

        /// <summary>
        /// Gets the version of this object used for persistance.
        /// </summary>
        /// <returns>The version of this object used for persistance.</returns>
        [ComVisible(false)]
        override public int GetVersion()
        {
            // Returns this class's version rather than the base's; LoadObject checks incoming data
            // against it.
            return m_version;
        }

        /// <summary>
        /// Gets the string values for this objects persistance.
        /// </summary>
        /// <returns>A collection of GdtPersistancePairs.</returns>
        [ComVisible(false)]
        override public GdtPersistancePairCollection GetStrings()
        {
            // Strings come entirely from the base; the lower tier adds none.
            return base.GetStrings();
        }

        /// <summary>
        /// Gets the integer values for this objects persistance.
        /// </summary>
        /// <returns>A collection of GdtPersistancePairs.</returns>
        [ComVisible(false)]
        override public GdtPersistancePairCollection GetIntegers()
        {
            // Starts from the base's integer pairs and appends seven lower-tier flags as 1 or 0;
            // the appended names must match the ones LoadObject searches for.
            GdtPersistancePairCollection
                pPersistancePairCollection =
                    base.GetIntegers();

            // Each flag is read through its getter, so the native profile's current value is
            // saved, or the fallback when it is released.
            GdtPersistancePair
                oPrimaryInLowerTierPersistancePair =
                    new GdtPersistancePair(
                    "PrimaryInLowerTier",
                     PrimaryInLowerTier ? 1 : 0);
            pPersistancePairCollection.Add(
                oPrimaryInLowerTierPersistancePair);

            GdtPersistancePair
                oSecondaryInLowerTierPersistancePair =
                    new GdtPersistancePair(
                    "SecondaryInLowerTier",
                     SecondaryInLowerTier ? 1 : 0);
            pPersistancePairCollection.Add(
                oSecondaryInLowerTierPersistancePair);

            GdtPersistancePair
                oTertiaryInLowerTierPersistancePair =
                    new GdtPersistancePair(
                    "TertiaryInLowerTier",
                     TertiaryInLowerTier ? 1 : 0);
            pPersistancePairCollection.Add(oTertiaryInLowerTierPersistancePair)
                ;

            GdtPersistancePair
                oIsStatisticalLowerTierPersistancePair =
                    new GdtPersistancePair(
                    "IsStatisticalLowerTier",
                    IsStatisticalLowerTier ? 1 : 0);
            pPersistancePairCollection.Add(
                oIsStatisticalLowerTierPersistancePair);

            GdtPersistancePair
                oIsPerUnitLengthLowerTierPersistancePair =
                    new GdtPersistancePair(
                    "IsPerUnitLengthLowerTier",
                    IsPerUnitLengthLowerTier ? 1 : 0);
            pPersistancePairCollection.Add(
                oIsPerUnitLengthLowerTierPersistancePair);

            // IsDynamicProfileLowerTier is saved like the other flags, while the read-only
            // InvalidCrossSectionFound is not saved at all.
            GdtPersistancePair oIsDynamicProfileLowerTierPersistancePair =
                new GdtPersistancePair(
                "IsDynamicProfileLowerTier",
                IsDynamicProfileLowerTier ? 1 : 0);
            pPersistancePairCollection.Add(
                oIsDynamicProfileLowerTierPersistancePair);

            GdtPersistancePair
                oIsTangentPlaneLowerTierPersistancePair =
                   new GdtPersistancePair(
                   "IsTangentPlaneLowerTier",
                   IsTangentPlaneLowerTier ? 1 : 0);
            pPersistancePairCollection.Add(
                oIsTangentPlaneLowerTierPersistancePair);

            // The base pairs come first, followed by the seven appended here.
            return pPersistancePairCollection;
        }

        /// <summary>
        /// Gets the float values for this objects persistance.
        /// </summary>
        /// <returns>A collection of GdtPersistancePairs.</returns>
        [ComVisible(false)]
        override public GdtPersistancePairCollection GetDoubles()
        {
            // Appends five lower-tier doubles to the base's doubles; the two per-unit-length
            // values come from the state object and are saved as 0.0 when it is null.
            GdtPersistancePairCollection
                pPersistancePairCollection =
                    base.GetDoubles();

            GdtPersistancePair
                oToleranceLowerTierPersistancePair =
                new GdtPersistancePair(
                "ToleranceLowerTier",
                ToleranceLowerTier);
            pPersistancePairCollection.Add(
                oToleranceLowerTierPersistancePair);

            GdtPersistancePair
                oOuterToleranceValueLowerTierPersistancePair =
                    new GdtPersistancePair(
                    "OuterToleranceValueLowerTier",
                    OuterToleranceValueLowerTier);
            pPersistancePairCollection.Add(
                oOuterToleranceValueLowerTierPersistancePair);

            GdtPersistancePair
                oCrossSectionCriteriaPersistancePair =
                new GdtPersistancePair(
                "CrossSectionCriteria",
                CrossSectionCriteria);
            pPersistancePairCollection.Add(
                oCrossSectionCriteriaPersistancePair);

            GdtPersistancePair
                oPerUnitLengthDistanceLowerTierPersistancePair =
                    new GdtPersistancePair(
                    "PerUnitLengthDistanceLowerTier",
                     PerUnitLengthDistanceLowerTier);
            pPersistancePairCollection.Add(
                oPerUnitLengthDistanceLowerTierPersistancePair);

            GdtPersistancePair
                oPerUnitLengthStepOverPercentLowerTierPersistancePair =
                    new GdtPersistancePair(
                    "PerUnitLengthStepOverPercentLowerTier",
                    PerUnitLengthStepOverPercentLowerTier);
            pPersistancePairCollection.Add(
                oPerUnitLengthStepOverPercentLowerTierPersistancePair);

            // Holds the base's doubles followed by the five names LoadObject's doubles loop stops
            // at.
            return pPersistancePairCollection;
        }

        /// <summary>
        /// Gets the features on this object for this objects persistance.
        /// </summary>
        /// <returns>A collection of GdtPersistancePairs.</returns>
        [ComVisible(false)]
        override public GdtPersistancePairCollection GetFeatures()
        {
            // No lower-tier features are added to those of the base.
            return base.GetFeatures();
        }

        /// <summary>
        /// Gets the annotations on this object for this objects persistance.
        /// </summary>
        /// <returns>A collection of GdtPersistancePairs.</returns>
        [ComVisible(false)]
        override public GdtPersistancePairCollection GetAnnotations()
        {
            // No lower-tier annotations are added to those of the base.
            return base.GetAnnotations();
        }

        /// <summary>
        /// Gets the related objects on this object for this objects
        /// persistance.
        /// </summary>
        /// <returns>A collection of GdtPersistancePairs.</returns>
        [ComVisible(false)]
        override public GdtPersistancePairCollection GetRelatedObjects()
        {
            // Adds PlanarZoneVector to the base pairs every time, and SubsequentTiers only when a
            // collection has been set.
            GdtPersistancePairCollection
                pPersistancePairCollection =
                    base.GetRelatedObjects();

            GdtPersistancePair oPlanarZoneLowerTierPersistancePair =
                new GdtPersistancePair(
                "PlanarZoneVector",
                GetPlanarZoneVector());
            pPersistancePairCollection.Add(
                oPlanarZoneLowerTierPersistancePair);

            // Leaving the pair out when null means a later load never calls SetSubsequentLowerTier
            // and keeps whatever tiers the target object already has.
            if (m_pSubsequentTierCollection != null)
            {
                GdtPersistancePair oSubsequentTierCollectionPersistancePair =
                    new GdtPersistancePair("SubsequentTiers",
                        m_pSubsequentTierCollection);
                pPersistancePairCollection.Add(
                    oSubsequentTierCollectionPersistancePair);
            }
            return pPersistancePairCollection;
        }

        /// <summary>
        /// Takes the GdtFeatureId pairs for the specified object and 
        /// stores them as referenced features on this object for
        /// this objects persistance.
        /// </summary>
        /// <param name="current">The pairs for a live object.</param>
        /// <returns>new pairs for the in memory object.</returns>
        [ComVisible(false)]
        override public GdtPersistancePairCollection ReferencedFeatures(
            GdtPersistancePairCollection current
            )
        {
            // Feature translation is left entirely to the base.
            return base.ReferencedFeatures(current);
        }

        /// <summary>
        /// Takes the GdtAnnotationId pairs for the specified object and 
        /// stores them as referenced annotations on this object for
        /// this objects persistance.
        /// </summary>
        /// <param name="current">The pairs for a live object.</param>
        /// <returns>new pairs for the in memory object.</returns>
        [ComVisible(false)]
        override public GdtPersistancePairCollection ReferencedAnnotations(
            GdtPersistancePairCollection current
            )
        {
            // Annotation translation is left entirely to the base.
            return base.ReferencedAnnotations(current);
        }

        /// <summary>
        /// Loads an object from the supplied persistance values.
        /// </summary>
        /// <param name="version">
        /// the version of this object, reserved for 
        /// seialization changes.
        /// </param>
        /// <param name="integers">The integers for this object</param>
        /// <param name="doubles">The doubles for this object</param>
        /// <param name="strings">The strings for this object</param>
        /// <param name="features">The features for this object</param>
        /// <param name="annotations">The annotations for this object</param>
        /// <param name="relatedobjects">The related objects that 
        /// should be used to 
        /// hook this object up.</param>
        /// <returns>An bool indicating success or failure.</returns>
        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        override public
            bool LoadObject(
            int version,
            GdtPersistancePairCollection integers,
            GdtPersistancePairCollection doubles,
            GdtPersistancePairCollection strings,
            GdtPersistancePairCollection features,
            GdtPersistancePairCollection annotations,
            GdtPersistancePairCollection relatedobjects
            )
        {
            // A version mismatch fails before even the base is loaded.
            if (version != m_version)
                return false;

            // The base loads its own pairs from the same collections first, and its failure aborts
            // before any lower-tier value is applied.
            if (!base.LoadObject(
                    version,
                    integers,
                    doubles,
                    strings,
                    features,
                    annotations,
                    relatedobjects))
                return false;

            // Each section counts matches so it can stop early: five doubles, seven integers and
            // two related objects. Doubles are applied before integers here.
            int itemsHit = 0;

            if (doubles != null)
            {
                for (
                    int i = 0;
                    i < doubles.Count;
                    i++)
                {
                    GdtPersistancePair
                        oPersistancePair = doubles[i];
                    if (
                        oPersistancePair.Name.CompareTo("ToleranceLowerTier")
                        == 0)
                    {
                        itemsHit++;
                        // The value is unboxed directly to double, so a boxed value of another
                        // numeric type throws InvalidCastException.
                        ToleranceLowerTier =
                            (double)oPersistancePair.NamedObject;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo(
                        "OuterToleranceValueLowerTier")
                        == 0)
                    {
                        itemsHit++;
                        OuterToleranceValueLowerTier =
                            (double)oPersistancePair.NamedObject;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo(
                        "CrossSectionCriteria") == 0)
                    {
                        itemsHit++;
                        CrossSectionCriteria =
                            (double)oPersistancePair.NamedObject;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo(
                        "PerUnitLengthDistanceLowerTier")
                        == 0)
                    {
                        itemsHit++;
                        // This setter writes the state object and raises OnNominalModified, so
                        // loading a detached object drops the value but still fires the event.
                        PerUnitLengthDistanceLowerTier =
                            (double)oPersistancePair.NamedObject;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo(
                        "PerUnitLengthStepOverPercentLowerTier")
                        == 0)
                    {
                        itemsHit++;
                        PerUnitLengthStepOverPercentLowerTier =
                            (double)oPersistancePair.NamedObject;
                    }
                    // Five is the number of double names handled above; a repeated name counts
                    // again and can end the scan early.
                    if (itemsHit >= 5) break;
                }
            }

            // The counter is reset for the integers, which have their own limit of seven.
            itemsHit = 0;

            if (integers != null)
            {
                for (
                    int i = 0;
                    i < integers.Count;
                    i++)
                {
                    GdtPersistancePair
                        oPersistancePair = integers[i];
                    if (
                        oPersistancePair.Name.CompareTo(
                        "PrimaryInLowerTier") == 0)
                    {
                        itemsHit++;
                        // Each lower-tier flag setter raises OnNominalModified, so a load fires
                        // one event for every flag it finds. Any nonzero stored integer means
                        // true.
                        PrimaryInLowerTier =
                            ((int)oPersistancePair.NamedObject != 0) ?
                            true : false;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo(
                        "SecondaryInLowerTier")
                        == 0)
                    {
                        itemsHit++;
                        // Unboxing requires a boxed int; any other type throws
                        // InvalidCastException, and null throws NullReferenceException.
                        SecondaryInLowerTier =
                            ((int)(oPersistancePair.NamedObject) != 0) ?
                            true : false;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo(
                        "TertiaryInLowerTier")
                        == 0)
                    {
                        itemsHit++;
                        TertiaryInLowerTier =
                            ((int)(oPersistancePair.NamedObject) != 0) ?
                            true : false;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo(
                        "IsStatisticalLowerTier")
                        == 0)
                    {
                        itemsHit++;
                        IsStatisticalLowerTier =
                            ((int)(oPersistancePair.NamedObject) != 0) ?
                            true : false;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo(
                        "IsPerUnitLengthLowerTier")
                        == 0)
                    {
                        itemsHit++;
                        IsPerUnitLengthLowerTier =
                            ((int)(oPersistancePair.NamedObject) != 0) ?
                            true : false;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo(
                        "IsDynamicProfileLowerTier")
                        == 0)
                    {
                        itemsHit++;
                        IsDynamicProfileLowerTier =
                            ((int)(oPersistancePair.NamedObject) != 0) ?
                            true : false;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo(
                        "IsTangentPlaneLowerTier")
                        == 0)
                    {
                        itemsHit++;
                        IsTangentPlaneLowerTier =
                            ((int)(oPersistancePair.NamedObject) != 0) ?
                            true : false;
                    }
                    // Seven is the number of integer names handled above.
                    if (itemsHit >= 7) break;
                }
            }

            // The counter is reset for the related objects, which have a limit of two.
            itemsHit = 0;

            if (relatedobjects != null)
            {
                for (
                    int i = 0;
                    i < relatedobjects.Count;
                    i++)
                {
                    GdtPersistancePair
                        oPersistancePair = relatedobjects[i];
                    if (oPersistancePair.Name.CompareTo("PlanarZoneVector")
                        == 0)
                    {
                        itemsHit++;
                        // `as` yields null when the stored object is not a GeoUnitVector, so a
                        // wrong-typed value passes null to SetPlanarZoneVector instead of
                        // throwing.
                        SetPlanarZoneVector(
                            oPersistancePair.NamedObject as
                            GeoUnitVector);
                    }
                    else if (oPersistancePair.Name.CompareTo("SubsequentTiers")
                        == 0)
                    {
                        itemsHit++;
                        // A wrong-typed value likewise becomes null, which clears the subsequent
                        // tiers both here and in the native profile.
                        SetSubsequentLowerTier(
                            oPersistancePair.NamedObject as
                            CompositeSurfaceProfileSubsequentTierCollection);
                    }

                    // Stops once both related names have been seen.
                    if (itemsHit >= 2) break;
                }
            }
            // Returns true whenever the version matches and the base load succeeded, even if none
            // of the lower-tier names were present.
            return true;
        }
        #endregion

        #region System overrides
        /// <summary>
        /// A string describing the object type
        /// </summary>
        /// <returns>string describing the object type</returns>
        [Description("A string describing the object type")]
        public override string ToString()
        {
            // The text comes from a resource lookup keyed by IDS_COMPOSITESURFACEPROFILE, so it is
            // the same for every instance and does not reflect its settings.
            return Module1.ResourceString("IDS_COMPOSITESURFACEPROFILE");
        }
        #endregion

        private void DestroyObject()
        {
            // The disposing path reaches the same release as the non-disposing path.
            ReleaseNativeObject();
        }

        /// <summary>
        /// Releases the native composite surface profile with the size it was allocated with.
        /// </summary>
        private unsafe void ReleaseNativeObject()
        {
            // The pointer is copied and the field cleared before the release call, so getters
            // return their fallbacks afterwards and setters see a null state.
            CGDTCompositeSurfaceProfile* p = m_pCGDTCompositeSurfaceProfile;
            m_pCGDTCompositeSurfaceProfile = null;
            Module1.ReleaseObject(p, Module1.CompositeSurfaceProfileSize);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void
            Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // Both branches free the native profile first and dispose the base in a finally block,
            // so the base is disposed even if the native release throws. The flag is forwarded to
            // the base unchanged.
            if (bDisposing)
            {
                try
                {
                    DestroyObject();
                }
                finally
                {
                    // The base is disposed after the native profile it was given through
                    // SetProfile has already been released.
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    ReleaseNativeObject();
                }
                finally
                {
                    // The non-disposing path also passes its false flag on to the base.
                    base.Dispose(false);
                }
            }
        }
    }
}
