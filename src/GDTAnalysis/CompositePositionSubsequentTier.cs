/*
 * Wraps one natively allocated subsequent-tier record for a composite position tolerance and
 * exposes it to .NET and COM callers. The constructor allocates the native record and keeps its
 * pointer in a single field. Every property reads through its own native getter and writes either
 * a flag through SetFlag, a number through SetValue, or the modifier through SetModifier. Once the
 * pointer is null, reads return fixed fallbacks and writes do nothing. GetIntegers and GetDoubles
 * turn the settings into named pairs, and LoadObject applies pairs with those same names back
 * through the setters after a version check. Dispose frees the native record and nulls the
 * pointer, after which the object only yields fallbacks.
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
    /// An object containing the definition of a subsequent tier.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [CLSCompliant(true)]
    [Guid("98D6B9AD-991F-4485-923A-C6A7B60A8056")]
    [Description("An object containing the definition of a subsequent " +
        "tier.")]
    public partial class CompositePositionSubsequentTier : IGdtPersistance,
        IDisposable
    {
        /// <summary>
        /// Pointer to the native tier that holds every setting this class exposes; it is created in
        /// the constructor, set to null by ReleaseNativeObject, and tested for null by each
        /// accessor before any native call.
        /// </summary>
        unsafe private CCompositePositionSubsequentTier*
            m_pCCompositePositionSubsequentTier;

        /// <summary>
        /// The version.
        /// </summary>
        private static int m_version = 1;

        /// <summary>
        /// Initializes a new instance of this class.
        /// </summary>
        unsafe public CompositePositionSubsequentTier()
        {
            // The native tier is allocated here and owned by this instance until Dispose; the
            // fallback values in the getters below apply only once this pointer is null, not to a
            // freshly created tier.
            m_pCCompositePositionSubsequentTier =
                CCompositePositionSubsequentTier.Create();
        }

        /// <summary>
        /// Reads go through GetPrimary, while writes set the Primary bit through the shared SetFlag
        /// entry point, so each direction uses a different native function.
        /// </summary>
        [Description("True if primary datum repeated in subsequent lower " +
            "tier")]
        unsafe public bool Primary
        {
            // For COM callers the result is marshalled as a VARIANT_BOOL (-1 for true, 0 for
            // false) rather than as a one-byte bool.
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Fallback for a released tier: the primary datum reads as not repeated.
                bool bOutput = false;
                // The field is copied to a local so that the null test and the native call both
                // use the same pointer value.
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    bOutput = CCompositePositionSubsequentTier.GetPrimary(
                        pCCompositePositionSub);
                // Returns the native answer when the tier is live and the false fallback
                // otherwise; the caller cannot tell the two cases apart.
                return bOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                // After Dispose the pointer is null and the assignment is dropped without any
                // exception, so a later read returns the fallback instead of the value just set.
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetFlag(pCCompositePositionSub,
                        CompositePositionTierState.TierFlag.Primary, value);
            }
        }

        /// <summary>
        /// Same pattern as Primary, reading through GetSecondary and writing the Secondary flag.
        /// </summary>
        [Description("True if secondary datum repeated in subsequent lower " +
            "tier")]
        unsafe public bool Secondary
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reads as false once the tier is released.
                bool bOutput = false;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    bOutput = CCompositePositionSubsequentTier.GetSecondary(
                        pCCompositePositionSub);
                return bOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                // Ignored when the tier is released.
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetFlag(pCCompositePositionSub,
                        CompositePositionTierState.TierFlag.Secondary, value);
            }
        }

        /// <summary>
        /// Same pattern again, reading through GetTertiary and writing the Tertiary flag.
        /// </summary>
        [Description("True if tertiary datum repeated in subsequent lower " +
            "tier")]
        unsafe public bool Tertiary
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reads as false once the tier is released.
                bool bOutput = false;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    bOutput = CCompositePositionSubsequentTier.GetTertiary(
                        pCCompositePositionSub);
                return bOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                // Ignored when the tier is released.
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetFlag(pCCompositePositionSub,
                        CompositePositionTierState.TierFlag.Tertiary, value);
            }
        }

        /// <summary>
        /// Read through GetIsMaxToleranceRequired but written as the IsMaxTolerance flag; the value
        /// that goes with it is held separately in MaxTolerance.
        /// </summary>
        [Description("True if MAX tolerance is specified for the subsequent " +
            "lower tier.")]
        unsafe public bool IsMaxTolerance
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Unlike most flags here, the fallback is true, so a released tier reports a MAX
                // tolerance as specified and GetIntegers would save it as 1.
                bool bOutput = true;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    bOutput = CCompositePositionSubsequentTier.GetIsMaxToleranceRequired
                        (pCCompositePositionSub);
                return bOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetFlag(pCCompositePositionSub,
                        CompositePositionTierState.TierFlag.IsMaxTolerance, value);
            }
        }

        /// <summary>
        /// Read through IsProjectedZoneEnabled and written as the ProjectedZoneEnabled flag; the
        /// matching numeric setting is ProjectedZoneValue.
        /// </summary>
        [Description("True if the projected tolerance zone is enabled for " +
            "the subsequent lower tier.")]
        unsafe public bool ProjectedZoneEnabled
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reads as false once the tier is released.
                bool bOutput = false;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    bOutput =
                        CCompositePositionSubsequentTier.
                            IsProjectedZoneEnabled(
                            pCCompositePositionSub);
                return bOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetFlag(pCCompositePositionSub,
                        CompositePositionTierState.TierFlag.ProjectedZoneEnabled, value);
            }
        }

        /// <summary>
        /// Read through GetProjectedZoneFromTop and written as the ProjectedZoneFromTop flag.
        /// </summary>
        [Description("True if the projected tolerance zone for the " +
            "subsequent lower tier extends from the top of the feature.")]
        unsafe public bool ProjectedZoneFromTop
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // The fallback is true, so a released tier reports the projected zone as extending
                // from the top.
                bool bOutput = true;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    bOutput =
                        CCompositePositionSubsequentTier.
                            GetProjectedZoneFromTop(
                            pCCompositePositionSub);
                return bOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetFlag(pCCompositePositionSub,
                        CompositePositionTierState.TierFlag.ProjectedZoneFromTop, value);
            }
        }

        /// <summary>
        /// Read through GetIsStatistical and written as the IsStatistical flag.
        /// </summary>
        [Description("True if the tolerance value for the subsequent lower " +
            "tier is based on statistical tolerancing.")]
        unsafe public bool IsStatistical
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // The fallback is true, so a released tier reports statistical tolerancing.
                bool bOutput = true;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    bOutput =
                        CCompositePositionSubsequentTier.GetIsStatistical(
                        pCCompositePositionSub);
                return bOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetFlag(pCCompositePositionSub,
                        CompositePositionTierState.TierFlag.IsStatistical, value);
            }
        }

        /// <summary>
        /// Read through GetIsTangentPlaneRequired and written as the IsTangentPlane flag.
        /// </summary>
        [Description("True if tangent plane is specified.")]
        unsafe public bool IsTangentPlane
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reads as false once the tier is released.
                bool bOutput = false;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    bOutput =
                        CCompositePositionSubsequentTier.GetIsTangentPlaneRequired(
                            pCCompositePositionSub);
                return bOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetFlag(pCCompositePositionSub,
                        CompositePositionTierState.TierFlag.IsTangentPlane, value);
            }
        }

        /// <summary>
        /// Read through IsUzTolZoneEnabled and written as the UzTolZoneEnabled flag; the matching
        /// numeric setting is UzTolZoneOffset.
        /// </summary>
        [Description("The position UZ tolerance zone enabled.")]
        unsafe public bool UzTolZoneEnabled
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reads as false once the tier is released.
                bool bOutput = false;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    bOutput =
                        CCompositePositionSubsequentTier.IsUzTolZoneEnabled(
                        pCCompositePositionSub);
                return bOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetFlag(pCCompositePositionSub,
                        CompositePositionTierState.TierFlag.UzTolZoneEnabled, value);
            }
        }

        /// <summary>
        /// The only enum-valued setting. It travels to and from the native tier as a plain int
        /// through GetModifier and SetModifier rather than through SetFlag.
        /// </summary>
        [Description("The material condition modifier for the subsequent " +
            "lower tier.")]
        unsafe public GdtMCM Modifier
        {
            get
            {
                // The fallback is the GdtMCM value 0, whether or not a named member has that
                // value.
                GdtMCM output = 0;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    output = (GdtMCM)CCompositePositionSubsequentTier.GetModifier(
                        pCCompositePositionSub);
                return output;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                // The enum is cast to int unchecked, so any GdtMCM value, named or not, is passed
                // on to the native tier.
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetModifier(
                        pCCompositePositionSub, (int)value);
            }
        }

        /// <summary>
        /// Read through IsNearSideProjectedZoneEnabled and written as the
        /// NearSideProjectedZoneEnabled flag; the matching numeric setting is
        /// NearSideProjectedZoneValue.
        /// </summary>
        [Description("True if the near side projected tolerance zone is " +
            "enabled for the subsequent lower tier.")]
        unsafe public bool NearSideProjectedZoneEnabled
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reads as false once the tier is released.
                bool bOutput = false;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    bOutput =
                        CCompositePositionSubsequentTier.IsNearSideProjectedZoneEnabled(
                        pCCompositePositionSub);
                return bOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetFlag(pCCompositePositionSub,
                        CompositePositionTierState.TierFlag.NearSideProjectedZoneEnabled, value);
            }
        }

        /// <summary>
        /// All five numeric settings share GetValue and SetValue and are selected by a TierValue
        /// key; this property uses the Tolerance key.
        /// </summary>
        [Description("The tolerance value for the subsequent lower tier.")]
        unsafe public double Tolerance
        {
            get
            {
                // Every numeric setting reads as 0.0 once the tier is released, which also means
                // 0.0 is saved for it by GetDoubles.
                double dOutput = 0.0;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    dOutput = CCompositePositionSubsequentTier.GetValue(
                        pCCompositePositionSub,
                        CompositePositionTierState.TierValue.Tolerance);
                return dOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                // The value is passed through unchanged; no range check happens on this side, so
                // negative or NaN values reach the native tier as given.
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetValue(
                        pCCompositePositionSub,
                        CompositePositionTierState.TierValue.Tolerance, value);
            }
        }

        /// <summary>
        /// Uses the ProjectedZoneValue key; it pairs with the ProjectedZoneEnabled and
        /// ProjectedZoneFromTop flags.
        /// </summary>
        [Description("The projected tolerance zone value for the subsequent lower tier.")]
        unsafe public double ProjectedZoneValue
        {
            get
            {
                double dOutput = 0.0;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    dOutput = CCompositePositionSubsequentTier.GetValue(
                        pCCompositePositionSub,
                        CompositePositionTierState.TierValue.ProjectedZoneValue);
                return dOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetValue(
                        pCCompositePositionSub,
                        CompositePositionTierState.TierValue.ProjectedZoneValue, value);
            }
        }

        /// <summary>
        /// Uses the MaxTolerance key; it pairs with the IsMaxTolerance flag.
        /// </summary>
        [Description("The MAX tolerance value for the subsequent lower tier.")]
        unsafe public double MaxTolerance
        {
            get
            {
                double dOutput = 0.0;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    dOutput = CCompositePositionSubsequentTier.GetValue(
                        pCCompositePositionSub,
                        CompositePositionTierState.TierValue.MaxTolerance);
                return dOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetValue(
                        pCCompositePositionSub,
                        CompositePositionTierState.TierValue.MaxTolerance, value);
            }
        }

        /// <summary>
        /// Uses the UzTolZoneOffset key; it pairs with the UzTolZoneEnabled flag.
        /// </summary>
        [Description("The unequally disposed tolerance zone offset for the subsequent lower tier.")]
        unsafe public double UzTolZoneOffset
        {
            get
            {
                double dOutput = 0.0;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    dOutput = CCompositePositionSubsequentTier.GetValue(
                        pCCompositePositionSub,
                        CompositePositionTierState.TierValue.UzTolZoneOffset);
                return dOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetValue(
                        pCCompositePositionSub,
                        CompositePositionTierState.TierValue.UzTolZoneOffset, value);
            }
        }

        /// <summary>
        /// Uses the NearSideProjectedZoneValue key; it pairs with the NearSideProjectedZoneEnabled
        /// flag.
        /// </summary>
        [Description("The near side projected tolerance zone value for the subsequent lower tier.")]
        unsafe public double NearSideProjectedZoneValue
        {
            get
            {
                double dOutput = 0.0;
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    dOutput = CCompositePositionSubsequentTier.GetValue(
                        pCCompositePositionSub,
                        CompositePositionTierState.TierValue.NearSideProjectedZoneValue);
                return dOutput;
            }
            set
            {
                CCompositePositionSubsequentTier* pCCompositePositionSub =
                    m_pCCompositePositionSubsequentTier;
                if (pCCompositePositionSub != null)
                    CCompositePositionSubsequentTier.SetValue(
                        pCCompositePositionSub,
                        CompositePositionTierState.TierValue.NearSideProjectedZoneValue, value);
            }
        }

        #region IGdtPersistance Members

        /// <summary>
        /// Gets the version of this object used for persistance.
        /// </summary>
        /// <returns>The version of this object used for persistance.</returns>
        [ComVisible(false)]
        virtual public int GetVersion()
        {
            // LoadObject compares against this same value, so saved pairs are applied only when
            // the version passed in equals this one.
            return m_version;
        }

        /// <summary>
        /// Gets the string values for this objects persistance.
        /// </summary>
        /// <returns>A collection of GdtPersistancePairs.</returns>
        [ComVisible(false)]
        virtual public GdtPersistancePairCollection GetStrings()
        {
            // A new empty collection is built on every call because the tier saves no strings; a
            // caller that adds to it does not affect later calls.
            GdtPersistancePairCollection
                pPersistancePairCollection =
                    new GdtPersistancePairCollection();
            return pPersistancePairCollection;
        }

        /// <summary>
        /// Gets the integer values for this objects persistance.
        /// </summary>
        /// <returns>A collection of GdtPersistancePairs.</returns>
        [ComVisible(false)]
        virtual public GdtPersistancePairCollection GetIntegers()
        {
            // Builds eleven pairs: ten flags stored as 1 or 0, plus the modifier stored as its int
            // value. The order of the pairs does not matter to LoadObject, which matches them by
            // name.
            GdtPersistancePairCollection
                pPersistancePairCollection =
                    new GdtPersistancePairCollection();

            // Each flag is read through its property, so a released tier saves the getter
            // fallbacks (for example 1 for ProjectedZoneFromTop and 0 for ProjectedZoneEnabled).
            GdtPersistancePair
                oProjectedZoneEnabledPersistancePair =
                    new GdtPersistancePair(
                    "ProjectedZoneEnabled",
                     ProjectedZoneEnabled ? 1 : 0);
            pPersistancePairCollection.Add(
                oProjectedZoneEnabledPersistancePair);

            GdtPersistancePair
                oProjectedZoneFromTopPersistancePair =
                    new GdtPersistancePair(
                    "ProjectedZoneFromTop",
                    ProjectedZoneFromTop ? 1 : 0);
            pPersistancePairCollection.Add(
                oProjectedZoneFromTopPersistancePair);

            // The modifier is saved as the enum's underlying int; a value of 2 is stored as 2 and
            // cast back to GdtMCM on load.
            GdtPersistancePair
                oModifierPersistancePair =
                new GdtPersistancePair(
                "Modifier",
                (Int32)Modifier);
            pPersistancePairCollection.Add(
                oModifierPersistancePair);

            GdtPersistancePair
                oPrimaryPersistancePair =
                new GdtPersistancePair(
                "Primary",
                 Primary ? 1 : 0);
            pPersistancePairCollection.Add(oPrimaryPersistancePair);

            GdtPersistancePair
                oSecondaryPersistancePair =
                new GdtPersistancePair(
                "Secondary",
                 Secondary ? 1 : 0);
            pPersistancePairCollection.Add(oSecondaryPersistancePair);

            GdtPersistancePair
                oTertiaryPersistancePair =
                 new GdtPersistancePair(
                "Tertiary",
                 Tertiary ? 1 : 0);
            pPersistancePairCollection.Add(oTertiaryPersistancePair);

            GdtPersistancePair
                oIsMaxTolerancePersistancePair =
                new GdtPersistancePair(
                "IsMaxTolerance",
                 IsMaxTolerance ? 1 : 0);
            pPersistancePairCollection.Add(oIsMaxTolerancePersistancePair);

            GdtPersistancePair
                oIsStatisticalPersistancePair =
                new GdtPersistancePair(
                "IsStatistical",
                 IsStatistical ? 1 : 0);
            pPersistancePairCollection.Add(oIsStatisticalPersistancePair);

            GdtPersistancePair
                oIsTangentPlanePersistancePair =
                    new GdtPersistancePair(
                    "IsTangentPlane",
                    IsTangentPlane ? 1 : 0);
            pPersistancePairCollection.Add(oIsTangentPlanePersistancePair);

            GdtPersistancePair
                oUzTolZoneEnabledPersistancePair =
                    new GdtPersistancePair(
                    "UzTolZoneEnabled",
                    UzTolZoneEnabled ? 1 : 0);
            pPersistancePairCollection.Add(oUzTolZoneEnabledPersistancePair);

            GdtPersistancePair
                oNearSideProjectedZoneEnabledPersistancePair =
                    new GdtPersistancePair(
                    "NearSideProjectedZoneEnabled",
                    NearSideProjectedZoneEnabled ? 1 : 0);
            pPersistancePairCollection.Add(
                oNearSideProjectedZoneEnabledPersistancePair);
            // The eleven names here are exactly the ones LoadObject's integer loop looks for,
            // which is why that loop stops after eleven matches.
            return pPersistancePairCollection;
        }

        /// <summary>
        /// Gets the float values for this objects persistance.
        /// </summary>
        /// <returns>A collection of GdtPersistancePairs.</returns>
        [ComVisible(false)]
        virtual public GdtPersistancePairCollection GetDoubles()
        {
            // Saves the five numeric settings under their property names, each read through its
            // getter.
            GdtPersistancePairCollection
                pPersistancePairCollection =
                    new GdtPersistancePairCollection();

            GdtPersistancePair
                oTolerancePersistancePair =
                new GdtPersistancePair(
                "Tolerance",
                Tolerance);
            pPersistancePairCollection.Add(oTolerancePersistancePair);

            GdtPersistancePair
                oProjectedZoneValuePersistancePair =
                new GdtPersistancePair(
                "ProjectedZoneValue",
                ProjectedZoneValue);
            pPersistancePairCollection.Add(
                oProjectedZoneValuePersistancePair);

            GdtPersistancePair
                oMaxTolerancePersistancePair =
                new GdtPersistancePair(
                "MaxTolerance",
                MaxTolerance);
            pPersistancePairCollection.Add(oMaxTolerancePersistancePair);

            GdtPersistancePair
                oUzTolZoneOffsetPersistancePair =
                new GdtPersistancePair(
                "UzTolZoneOffset",
                UzTolZoneOffset);
            pPersistancePairCollection.Add(oUzTolZoneOffsetPersistancePair);

            GdtPersistancePair
                oNearSideProjectedZoneValuePersistancePair =
                    new GdtPersistancePair(
                    "NearSideProjectedZoneValue",
                    NearSideProjectedZoneValue);
            pPersistancePairCollection.Add(
                oNearSideProjectedZoneValuePersistancePair);
            // Five pairs, the count at which LoadObject's doubles loop stops.
            return pPersistancePairCollection;
        }

        /// <summary>
        /// Gets the features on this object for this objects persistance.
        /// </summary>
        /// <returns>A collection of GdtPersistancePairs.</returns>
        [ComVisible(false)]
        virtual public GdtPersistancePairCollection GetFeatures()
        {
            // The tier references no features, so an empty collection is returned.
            GdtPersistancePairCollection
                pPersistancePairCollection =
                    new GdtPersistancePairCollection();
            return pPersistancePairCollection;
        }

        /// <summary>
        /// Gets the annotations on this object for this objects persistance.
        /// </summary>
        /// <returns>A collection of GdtPersistancePairs.</returns>
        [ComVisible(false)]
        virtual public GdtPersistancePairCollection GetAnnotations()
        {
            // No annotations are saved for a tier, so an empty collection is returned.
            GdtPersistancePairCollection
                pPersistancePairCollection =
                    new GdtPersistancePairCollection();
            return pPersistancePairCollection;
        }

        /// <summary>
        /// Gets the related objects on this object for this objects
        /// persistance.
        /// </summary>
        /// <returns>A collection of GdtPersistancePairs.</returns>
        [ComVisible(false)]
        virtual public GdtPersistancePairCollection GetRelatedObjects()
        {
            // No related objects are saved for a tier; an owning profile saves its tiers as a
            // related object instead.
            GdtPersistancePairCollection
                pPersistancePairCollection =
                    new GdtPersistancePairCollection();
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
        virtual public GdtPersistancePairCollection ReferencedFeatures(
            GdtPersistancePairCollection current
            )
        {
            // The same collection instance is handed back unchanged.
            return current;
        }

        /// <summary>
        /// Takes the GdtAnnotationId pairs for the specified object and 
        /// stores them as referenced annotations on this object for
        /// this objects persistance.
        /// </summary>
        /// <param name="current">The pairs for a live object.</param>
        /// <returns>new pairs for the in memory object.</returns>
        [ComVisible(false)]
        virtual public GdtPersistancePairCollection ReferencedAnnotations(
            GdtPersistancePairCollection current
            )
        {
            // The same collection instance is handed back unchanged.
            return current;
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
        virtual public 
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
            // A version mismatch rejects the whole load before any property is touched, leaving
            // the tier exactly as it was.
            if (version != m_version)
                return false;

            // Counts recognized names so the scan can stop once all eleven integer settings have
            // been applied; unrecognized names are passed over without being counted.
            int itemsHit = 0;

            // A null collection skips the integers entirely and keeps the current flag and
            // modifier values.
            if (integers != null)
            {
                for (
                    int i = 0;
                    i < integers.Count;
                    i++)
                {
                    GdtPersistancePair
                        oPersistancePair = integers[i];
                    // Names are compared with string.CompareTo, a culture-sensitive comparison in
                    // which a result of 0 counts as a match.
                    if (
                        oPersistancePair.Name.CompareTo("Modifier") == 0)
                    {
                        itemsHit++;
                        // NamedObject is unboxed to int before the cast to GdtMCM, so a stored
                        // value that is not a boxed int throws InvalidCastException and a null one
                        // throws NullReferenceException.
                        Modifier = (GdtMCM)(int)
                            oPersistancePair.NamedObject;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo(
                        "ProjectedZoneEnabled") == 0)
                    {
                        itemsHit++;
                        // Any nonzero integer means true: a stored 1 or 5 both enable the flag,
                        // and only 0 clears it.
                        ProjectedZoneEnabled =
                            ((int)oPersistancePair.NamedObject != 0) ?
                            true : false;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo(
                        "ProjectedZoneFromTop") == 0)
                    {
                        itemsHit++;
                        ProjectedZoneFromTop =
                            ((int)oPersistancePair.NamedObject != 0) ?
                            true : false;
                    }
                    else if (oPersistancePair.Name.CompareTo("Primary") == 0)
                    {
                        itemsHit++;
                        // As with every setter here, the write is dropped if the tier has already
                        // been released, yet it still counts toward itemsHit.
                        Primary =
                            ((int)oPersistancePair.NamedObject != 0) ?
                            true : false;
                    }
                    else if (oPersistancePair.Name.CompareTo("Secondary") == 0)
                    {
                        itemsHit++;
                        Secondary =
                            ((int)oPersistancePair.NamedObject != 0) ?
                            true : false;
                    }
                    else if (oPersistancePair.Name.CompareTo("Tertiary") == 0)
                    {
                        itemsHit++;
                        Tertiary =
                            ((int)oPersistancePair.NamedObject != 0) ?
                            true : false;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo("IsMaxTolerance") == 0)
                    {
                        itemsHit++;
                        IsMaxTolerance =
                            ((int)oPersistancePair.NamedObject != 0) ?
                            true : false;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo("IsStatistical") == 0)
                    {
                        itemsHit++;
                        IsStatistical =
                            ((int)oPersistancePair.NamedObject != 0) ?
                            true : false;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo("IsTangentPlane") == 0)
                    {
                        itemsHit++;
                        IsTangentPlane =
                            ((int)oPersistancePair.NamedObject != 0) ?
                            true : false;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo("UzTolZoneEnabled") == 0)
                    {
                        itemsHit++;
                        UzTolZoneEnabled =
                            ((int)oPersistancePair.NamedObject != 0) ?
                            true : false;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo(
                        "NearSideProjectedZoneEnabled") == 0)
                    {
                        itemsHit++;
                        NearSideProjectedZoneEnabled =
                            ((int)oPersistancePair.NamedObject != 0) ?
                            true : false;
                    }
                    // Eleven is the number of names handled above. A name that appears twice is
                    // counted twice, so repeated names can end the scan before later pairs are
                    // read.
                    if (itemsHit >= 11) break;
                }
            }

            // The counter is reset because the doubles are counted against their own limit.
            itemsHit = 0;

            // A null collection leaves all numeric settings unchanged.
            if (doubles != null)
            {
                for (
                    int i = 0;
                    i < doubles.Count;
                    i++)
                {
                    GdtPersistancePair
                        oPersistancePair = doubles[i];
                    if (oPersistancePair.Name.CompareTo("Tolerance") == 0)
                    {
                        itemsHit++;
                        // The value is unboxed directly to double, so a boxed int or float here
                        // throws InvalidCastException instead of being converted.
                        Tolerance = (double)oPersistancePair.NamedObject;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo("ProjectedZoneValue")
                        == 0)
                    {
                        itemsHit++;
                        ProjectedZoneValue =
                            (double)oPersistancePair.NamedObject;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo("MaxTolerance") == 0)
                    {
                        itemsHit++;
                        MaxTolerance = (double)oPersistancePair.NamedObject;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo("UzTolZoneOffset") == 0)
                    {
                        itemsHit++;
                        UzTolZoneOffset = (double)oPersistancePair.NamedObject;
                    }
                    else if (
                        oPersistancePair.Name.CompareTo(
                        "NearSideProjectedZoneValue") == 0)
                    {
                        itemsHit++;
                        NearSideProjectedZoneValue =
                            (double)oPersistancePair.NamedObject;
                    }
                    // Stops after five matches, the number of numeric names handled above.
                    if (itemsHit >= 5) break;
                }
            }
            // Returns true whenever the version matches, even when no names matched or both
            // collections were null; strings, features, annotations and related objects are not
            // read.
            return true;
        }
        #endregion

        /// <summary>
        /// Exposes the raw native pointer for other code that needs the native tier. It stays owned
        /// by this object, is null after Dispose, and must not be used once Dispose has run.
        /// </summary>
        [ComVisible(false)]
        unsafe public CCompositePositionSubsequentTier* GetInternalObject()
        {
            return m_pCCompositePositionSubsequentTier;
        }

        private void DestroyObject()
        {
            // The disposing path reaches the same release as the non-disposing path.
            ReleaseNativeObject();
        }

        /// <summary>
        /// Releases the native tier with the size it was allocated with.
        /// </summary>
        unsafe private void ReleaseNativeObject()
        {
            CCompositePositionSubsequentTier* pCCompositePositionSub =
                m_pCCompositePositionSubsequentTier;
            // A null pointer means the tier was already released, so repeated calls do nothing.
            if (pCCompositePositionSub != null)
            {
                // The field is cleared before the native release, so the accessors and any later
                // Dispose see null instead of a freed pointer.
                m_pCCompositePositionSubsequentTier = null;
                // The local copy taken before clearing is the pointer actually freed.
                Module1.ReleaseObject(pCCompositePositionSub,
                    CCompositePositionSubsequentTier.AllocationSize);
            }
        }

        [HandleProcessCorruptedStateExceptions]
        unsafe protected virtual void
            Dispose([MarshalAs(UnmanagedType.U1)] bool bDisposing)
        {
            // Both branches free only the native tier; the flag chooses which helper runs, not
            // what gets released.
            if (bDisposing)
            {
                DestroyObject();
            }
            else
            {
                ReleaseNativeObject();
            }
        }

        public void Dispose()
        {
            // After the release, SuppressFinalize tells the runtime not to call a finalizer for
            // this instance.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
