using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

using GDTAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// An GDT With Datums object used by all tolerances that reference datums.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[CLSCompliant(true)]
	[Guid("B7BC9196-66B2-4CBA-9B04-4CED123CBDF2")]
	[ComVisible(true)]
	[Description("An GDT With Datums object used by all tolerances that reference datums.")]
	public abstract partial class GdtWithDatums : GdtGeometricTolerance, IGdtPersistance
	{
        /// <summary>
        /// Persistence layout version, written as the "WithDatumsVersion" integer pair and returned
        /// by GetVersion.
        /// </summary>
        static int m_version = 1;

        /// <summary>
        /// One applied-datum collection per datum slot (primary, secondary, tertiary), and each may
        /// be null.
        /// </summary>
        private protected GdtAppliedDatumCollection m_pGdtAppliedDatumCollection1 = null;
        private protected GdtAppliedDatumCollection m_pGdtAppliedDatumCollection2 = null;
        private protected GdtAppliedDatumCollection m_pGdtAppliedDatumCollection3 = null;

        /// <summary>
        /// Native object behind this wrapper, set through SetWithDatums. While it is null,
        /// DatumsDontFit reports false.
        /// </summary>
        unsafe IGDTWithDatums* m_pGDTWithDatums = null;

        #region Managed
        /// <summary>
        /// True if the datums won't fit with Material Condition Modifier other than RFS.
        /// </summary>
        [Description("True if the datums won't fit with Material Condition Modifier other than RFS.")]
		public unsafe bool DatumsDontFit
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get 
			{
				bool val = false;

				// Copy the pointer to a local so the null check and the call use the same value.
				IGDTWithDatums *lpObj = m_pGDTWithDatums;
				if (lpObj!=null)
				{
					// Any nonzero native result counts as true.
					val = lpObj->GetDatumsDontFit()==0?false:true;
				}

				return val;
			}
		}

		/// <summary>
		/// Method to retrieve the nominal degrees of freedom for the datum combination.  Datums with MMC will be false.
		/// </summary>
		/// <param name="tx">DOF in translation about the x-axis</param>
		/// <param name="ty">DOF in translation about the y-axis</param>
		/// <param name="tz">DOF in translation about the z-axis</param>
		/// <param name="rx">DOF in rotation about the x-axis</param>
		/// <param name="ry">DOF in rotation about the y-axis</param>
		/// <param name="rz">DOF in rotation about the z-axis</param>
		[Description("Method to retrieve the nominal degrees of freedom for the datum combination.  Datums with MMC will be false.")]
		public void NominalDOFs(ref bool tx, ref bool ty, ref bool tz, ref bool rx, ref bool ry, ref bool rz)
		{
			// Uses GdtStandard.GdtAny when the caller names no standard. The other standard-less
			// overloads below do the same.
			NominalDOFs(GdtStandard.GdtAny, ref tx, ref ty, ref tz, ref rx, ref ry, ref rz);
		}


		/// <summary>
		/// Method to retrieve the actual degrees of freedom for the datum combination.  Datums with MMC will be true. Overridden DOF's will effect these results.
		/// </summary>
		/// <param name="tx">DOF in translation about the x-axis</param>
		/// <param name="ty">DOF in translation about the y-axis</param>
		/// <param name="tz">DOF in translation about the z-axis</param>
		/// <param name="rx">DOF in rotation about the x-axis</param>
		/// <param name="ry">DOF in rotation about the y-axis</param>
		/// <param name="rz">DOF in rotation about the z-axis</param>
		/// <param name="dofsLimited">True - DOF's limited due to overriden DOF's</param>
		[Description("Method to retrieve the actual degrees of freedom for the datum combination.  Datums with MMC will be true. Overridden DOF's will effect these results.")]
		public void ActualDOFs(ref bool tx, ref bool ty, ref bool tz, ref bool rx, ref bool ry, ref bool rz, ref bool dofsLimited)
		{
			ActualDOFs(GdtStandard.GdtAny, ref tx, ref ty, ref tz, ref rx, ref ry, ref rz, ref dofsLimited);
		}

		/// <summary>
		/// Method to retrieve the allowed shift in the direction by virtue of material condition modifiers. Overridden DOF's will effect these results.
		/// </summary>
		/// <param name="direction">direction for gap</param>
		/// <param name="axisVector">axis vector</param>
		/// <param name="planeVector">plane vector</param>
		/// <param name="actual">measured transform</param>
		[Description("Method to retrieve the allowed shift in the direction by virtue of material condition modifiers. Overridden DOF's will effect these results.")]
		public GeoVector DOFLimits(GeoUnitVector direction, GeoUnitVector axisVector, GeoUnitVector planeVector, GeoTransform actual)
		{
			return DOFLimits(GdtStandard.GdtAny, direction, axisVector, planeVector, actual);
		}

		/// <summary>
		/// Method to return the features that establish the location for this tolerance.
		/// </summary>
		/// <returns>The collection of features.</returns>
		[Description("Method to return the features that establish the location for this tolerance.")]
		public override GdtObjectCollection GetControllingFeatures() 
		{
			// Starts from the base class's features, then appends the primary, secondary and
			// tertiary datum features in that order.
			GdtObjectCollection features = base.GetControllingFeatures();

			Module1.CollectReferencedObjects(GetPrimaryDatums(), features);
			Module1.CollectReferencedObjects(GetSecondaryDatums(), features);
			Module1.CollectReferencedObjects(GetTertiaryDatums(), features);

			return features;
		}

		/// <summary>
		/// Method to verify the datums are valid and return the nominal datum transform.
		/// </summary>
		/// <param name="msgs">input messages</param>
		/// <returns>Nominal datum transform</returns>
		[Description("Method to verify the datums are valid and return the nominal datum transform.")]
		public GeoTransform VerifyNominalDatums(CommandErrorMessageCollection msgs)
		{
			return VerifyNominalDatums(GdtStandard.GdtAny, msgs);
		}

		/// <summary>
		/// Method to verify the datums are valid and return the nominal datum transform.
		/// </summary>
		/// <returns>Nominal datum transform</returns>
		[Description("Method to verify the datums are valid and return the nominal datum transform.")]
		public GeoTransform VerifyNominalDatums()
		{
			// A null message collection is passed explicitly, so the overload that takes a
			// standard receives no message sink.
			return VerifyNominalDatums(GdtStandard.GdtAny, null);
		}

		/// <summary>
		/// Method to verify the datums are valid and return the actual datum transform.
		/// </summary>
		/// <param name="msgs">input messages</param>
		/// <returns>Actual Datum transform</returns>
		[Description("Method to verify the datums are valid and return the actual datum transform.")]
		public GeoTransform VerifyActualDatums(CommandErrorMessageCollection msgs)
		{
			return VerifyActualDatums(GdtStandard.GdtAny, msgs);
		}

		/// <summary>
		/// Method to verify the datums are valid and return the actual datum transform.
		/// </summary>
		/// <returns>Actual Datum transform</returns>
		[Description("Method to verify the datums are valid and return the actual datum transform.")]
		public GeoTransform VerifyActualDatums()
		{
			return VerifyActualDatums(GdtStandard.GdtAny, null);
		}

		/// <summary>
		/// Method to verify the datums are valid and return the actual datum transform.
		/// </summary>
		/// <param name="datumsFit">boolean to indicate if the datums fit.</param>
		/// <param name="datumZoneDeviations">Collection of feature deviations used to establish the Degrees Of Freedom.</param>
		/// <returns>Actual Datum transform</returns>
		[Description("Method to verify the datums are valid and return the actual datum transform.")]
		public GeoTransform VerifyActualDatumsLimitedDOF(ref bool datumsFit, DatumZoneCollection datumZoneDeviations)
		{
			return VerifyActualDatumsLimitedDOF(GdtStandard.GdtAny, ref datumsFit, datumZoneDeviations);
		}

		/// <summary>
		/// Method to retrieve datum table entry information.
		/// </summary>
		/// <param name="datumTable">datum table number used for the datum combination.</param>
		/// <param name="tertiaryParallel">True - tertiary datum is perpendicular, false - tertiary datum is parallel.</param>
		[Description("Method to retrieve datum table entry information.")]
		public void GetDatumClassInfo(ref int datumTable, ref bool tertiaryParallel)
		{
			GetDatumClassInfo(GdtStandard.GdtAny, ref datumTable, ref tertiaryParallel);
		}

        /// <summary>
        /// Method to get the primary datums, null if not set.
        /// </summary>
        [Description("Method to get the primary datums, null if not set.")]
        public GdtAppliedDatumCollection GetPrimaryDatums()
        {
            return m_pGdtAppliedDatumCollection1;
        }

        /// <summary>
        /// Method to set the primary datums, null to clear them.
        /// </summary>
        [Description("Method to set the primary datums, null to clear them.")]
        public void SetPrimaryDatums(GdtAppliedDatumCollection datums)
        {
            m_pGdtAppliedDatumCollection1 = datums;
            SetNativeDatums(0, datums);
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
        }

        /// <summary>
        /// Method to get the secondary datums, null if not set.
        /// </summary>
        [Description("Method to get the secondary datums, null if not set.")]
        public GdtAppliedDatumCollection GetSecondaryDatums()
        {
            return m_pGdtAppliedDatumCollection2;
        }

        /// <summary>
        /// Method to set the secondary datums, null to clear them.
        /// </summary>
        [Description("Method to set the secondary datums, null to clear them.")]
        public void SetSecondaryDatums(GdtAppliedDatumCollection datums)
        {
            m_pGdtAppliedDatumCollection2 = datums;
            SetNativeDatums(1, datums);
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
        }

        /// <summary>
        /// Method to get the tertiary datums, null if not set.
        /// </summary>
        [Description("Method to get the tertiary datums, null if not set.")]
        public GdtAppliedDatumCollection GetTertiaryDatums()
        {
            return m_pGdtAppliedDatumCollection3;
        }

        /// <summary>
        /// Method to set the tertiary datums, null to clear them.
        /// </summary>
        [Description("Method to set the tertiary datums, null to clear them.")]
        public void SetTertiaryDatums(GdtAppliedDatumCollection datums)
        {
            m_pGdtAppliedDatumCollection3 = datums;
            SetNativeDatums(2, datums);
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
        }

        /// <summary>
        /// True if any cross section (ACS) is specified for the primary datum.
        /// </summary>
        [Description("True if any cross section (ACS) is specified for the primary datum.")]
        public unsafe bool PrimaryAnyCrossSection
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(0, GDTDatumFlag.AnyCrossSection);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(0, GDTDatumFlag.AnyCrossSection, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// True if any cross section (ACS) is specified for the secondary datum.
        /// </summary>
        [Description("True if any cross section (ACS) is specified for the secondary datum.")]
        public unsafe bool SecondaryAnyCrossSection
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(1, GDTDatumFlag.AnyCrossSection);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(1, GDTDatumFlag.AnyCrossSection, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// True if any cross section (ACS) is specified for the tertiary datum.
        /// </summary>
        [Description("True if any cross section (ACS) is specified for the tertiary datum.")]
        public unsafe bool TertiaryAnyCrossSection
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(2, GDTDatumFlag.AnyCrossSection);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(2, GDTDatumFlag.AnyCrossSection, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// True if any longitudinal section (ALS) is specified for the primary datum.
        /// </summary>
        [Description("True if any longitudinal section (ALS) is specified for the primary datum.")]
        public unsafe bool PrimaryAnyLongitudinalSection
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(0, GDTDatumFlag.AnyLongitudinalSection);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(0, GDTDatumFlag.AnyLongitudinalSection, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// True if any longitudinal section (ALS) is specified for the secondary datum.
        /// </summary>
        [Description("True if any longitudinal section (ALS) is specified for the secondary datum.")]
        public unsafe bool SecondaryAnyLongitudinalSection
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(1, GDTDatumFlag.AnyLongitudinalSection);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(1, GDTDatumFlag.AnyLongitudinalSection, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// True if any longitudinal section (ALS) is specified for the tertiary datum.
        /// </summary>
        [Description("True if any longitudinal section (ALS) is specified for the tertiary datum.")]
        public unsafe bool TertiaryAnyLongitudinalSection
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(2, GDTDatumFlag.AnyLongitudinalSection);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(2, GDTDatumFlag.AnyLongitudinalSection, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// True if contacting feature (CF) is specified for the primary datum.
        /// </summary>
        [Description("True if contacting feature (CF) is specified for the primary datum.")]
        public unsafe bool PrimaryContactingFeature
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(0, GDTDatumFlag.ContactingFeature);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(0, GDTDatumFlag.ContactingFeature, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// True if contacting feature (CF) is specified for the secondary datum.
        /// </summary>
        [Description("True if contacting feature (CF) is specified for the secondary datum.")]
        public unsafe bool SecondaryContactingFeature
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(1, GDTDatumFlag.ContactingFeature);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(1, GDTDatumFlag.ContactingFeature, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// True if contacting feature (CF) is specified for the tertiary datum.
        /// </summary>
        [Description("True if contacting feature (CF) is specified for the tertiary datum.")]
        public unsafe bool TertiaryContactingFeature
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(2, GDTDatumFlag.ContactingFeature);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(2, GDTDatumFlag.ContactingFeature, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// True if free state is specified for the primary datum.
        /// </summary>
        [Description("True if free state is specified for the primary datum.")]
        public unsafe bool PrimaryIsFreeState
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(0, GDTDatumFlag.IsFreeState);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(0, GDTDatumFlag.IsFreeState, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// True if free state is specified for the secondary datum.
        /// </summary>
        [Description("True if free state is specified for the secondary datum.")]
        public unsafe bool SecondaryIsFreeState
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(1, GDTDatumFlag.IsFreeState);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(1, GDTDatumFlag.IsFreeState, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// True if free state is specified for the tertiary datum.
        /// </summary>
        [Description("True if free state is specified for the tertiary datum.")]
        public unsafe bool TertiaryIsFreeState
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(2, GDTDatumFlag.IsFreeState);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(2, GDTDatumFlag.IsFreeState, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// True if basic (BSC) is specified for the primary datum.
        /// </summary>
        [Description("True if basic (BSC) is specified for the primary datum.")]
        public unsafe bool PrimaryIsBSC
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(0, GDTDatumFlag.IsBSC);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(0, GDTDatumFlag.IsBSC, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// True if basic (BSC) is specified for the secondary datum.
        /// </summary>
        [Description("True if basic (BSC) is specified for the secondary datum.")]
        public unsafe bool SecondaryIsBSC
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(1, GDTDatumFlag.IsBSC);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(1, GDTDatumFlag.IsBSC, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// True if basic (BSC) is specified for the tertiary datum.
        /// </summary>
        [Description("True if basic (BSC) is specified for the tertiary datum.")]
        public unsafe bool TertiaryIsBSC
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->GetDatumFlag(2, GDTDatumFlag.IsBSC);
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->SetDatumFlag(2, GDTDatumFlag.IsBSC, value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
        }

        /// <summary>
        /// The projected tolerance zone value.
        /// </summary>
        [Description("The projected tolerance zone value.")]
        public unsafe double ProjectedZoneValue
        {
            get
            {
                double val = 0.0;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->ProjectedZoneValue;
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->ProjectedZoneValue = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// True if the near side projected tolerance zone is enabled.
        /// </summary>
        [Description("True if the near side projected tolerance zone is enabled.")]
        public unsafe bool NearSideProjectedZoneEnabled
        {
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->NearSideProjectedZoneEnabled;
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->NearSideProjectedZoneEnabled = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// The near side projected tolerance zone value.
        /// </summary>
        [Description("The near side projected tolerance zone value.")]
        public unsafe double NearSideProjectedZoneValue
        {
            get
            {
                double val = 0.0;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->NearSideProjectedZoneValue;
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->NearSideProjectedZoneValue = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// The technique used to evaluate axial features.
        /// </summary>
        [Description("The technique used to evaluate axial features.")]
        public unsafe GdtAnnotation.GdtAxialTechnique DesiredAxialEvalTech
        {
            get
            {
                GdtAnnotation.GdtAxialTechnique val = GdtAnnotation.GdtAxialTechnique.PerStandard;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = (GdtAnnotation.GdtAxialTechnique)lpObj->DesiredAxialEvalTech;
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->DesiredAxialEvalTech = (int)value;
            }
        }

        /// <summary>
        /// True if the second unequally disposed tolerance zone is enabled.
        /// </summary>
        [Description("True if the second unequally disposed tolerance zone is enabled.")]
        public unsafe bool UzTolZone2Enabled
        {
            get
            {
                bool val = false;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->UzTolZone2Enabled;
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->UzTolZone2Enabled = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// The second unequally disposed tolerance zone offset.
        /// </summary>
        [Description("The second unequally disposed tolerance zone offset.")]
        public unsafe double UzTolZone2Offset
        {
            get
            {
                double val = 0.0;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->UzTolZone2Offset;
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->UzTolZone2Offset = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// The tolerance value of the lower tier.
        /// </summary>
        [Description("The tolerance value of the lower tier.")]
        public unsafe double ToleranceLowerTier
        {
            get
            {
                double val = 0.0;
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    val = lpObj->ToleranceLowerTier;
                return val;
            }
            set
            {
                IGDTWithDatums* lpObj = m_pGDTWithDatums;
                if (lpObj != null)
                    lpObj->ToleranceLowerTier = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// Method to retrieve the overridden degrees of freedom.
        /// </summary>
        /// <param name="overrideDOFs">True - the DOF's are overridden</param>
        /// <param name="tx">DOF in translation about the x-axis</param>
        /// <param name="ty">DOF in translation about the y-axis</param>
        /// <param name="tz">DOF in translation about the z-axis</param>
        /// <param name="rx">DOF in rotation about the x-axis</param>
        /// <param name="ry">DOF in rotation about the y-axis</param>
        /// <param name="rz">DOF in rotation about the z-axis</param>
        [Description("Method to retrieve the overridden degrees of freedom.")]
        public unsafe void GetOverrideDOFs(ref bool overrideDOFs, ref bool tx, ref bool ty, ref bool tz, ref bool rx, ref bool ry, ref bool rz)
        {
            IGDTWithDatums* lpObj = m_pGDTWithDatums;
            if (lpObj != null)
            {
                bool over;
                bool* dofs = stackalloc bool[6];
                lpObj->GetOverrideDOFs(&over, dofs);
                overrideDOFs = over;
                tx = dofs[0];
                ty = dofs[1];
                tz = dofs[2];
                rx = dofs[3];
                ry = dofs[4];
                rz = dofs[5];
            }
        }

        /// <summary>
        /// Method to override the degrees of freedom of the datum combination.
        /// </summary>
        [Description("Method to override the degrees of freedom of the datum combination.")]
        public unsafe void SetOverrideDOFs(bool overrideDOFs, bool tx, bool ty, bool tz, bool rx, bool ry, bool rz)
        {
            IGDTWithDatums* lpObj = m_pGDTWithDatums;
            if (lpObj != null)
            {
                bool* dofs = stackalloc bool[6];
                dofs[0] = tx;
                dofs[1] = ty;
                dofs[2] = tz;
                dofs[3] = rx;
                dofs[4] = ry;
                dofs[5] = rz;
                lpObj->SetOverrideDOFs(overrideDOFs, dofs);
            }
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
        }

        /// <summary>
        /// Method to retrieve the nominal degrees of freedom for the datum combination per standard.  Datums with MMC will be false.
        /// </summary>
        [Description("Method to retrieve the nominal degrees of freedom for the datum combination per standard.  Datums with MMC will be false.")]
        public unsafe void NominalDOFs(GdtStandard standard, ref bool tx, ref bool ty, ref bool tz, ref bool rx, ref bool ry, ref bool rz)
        {
            IGDTWithDatums* lpObj = m_pGDTWithDatums;
            if (lpObj != null)
            {
                bool* dofs = stackalloc bool[6];
                lpObj->NominalDOFs((GDTStandard)standard, dofs);
                tx = dofs[0];
                ty = dofs[1];
                tz = dofs[2];
                rx = dofs[3];
                ry = dofs[4];
                rz = dofs[5];
            }
        }

        /// <summary>
        /// Method to retrieve the actual degrees of freedom for the datum combination per standard.  Datums with MMC will be true. Overridden DOF's will effect these results.
        /// </summary>
        [Description("Method to retrieve the actual degrees of freedom for the datum combination per standard.  Datums with MMC will be true. Overridden DOF's will effect these results.")]
        public unsafe void ActualDOFs(GdtStandard standard, ref bool tx, ref bool ty, ref bool tz, ref bool rx, ref bool ry, ref bool rz, ref bool dofsLimited)
        {
            IGDTWithDatums* lpObj = m_pGDTWithDatums;
            if (lpObj != null)
            {
                bool limited;
                bool* dofs = stackalloc bool[6];
                lpObj->ActualDOFs((GDTStandard)standard, dofs, &limited);
                tx = dofs[0];
                ty = dofs[1];
                tz = dofs[2];
                rx = dofs[3];
                ry = dofs[4];
                rz = dofs[5];
                dofsLimited = limited;
            }
        }

        /// <summary>
        /// Method to retrieve the allowed shift in the direction by virtue of material condition modifiers per standard. Overridden DOF's will effect these results.
        /// </summary>
        [Description("Method to retrieve the allowed shift in the direction by virtue of material condition modifiers per standard. Overridden DOF's will effect these results.")]
        public unsafe GeoVector DOFLimits(GdtStandard standard, GeoUnitVector direction, GeoUnitVector axisVector, GeoUnitVector planeVector, GeoTransform actual)
        {
            GeoVector shift = null;
            IGDTWithDatums* lpObj = m_pGDTWithDatums;
            if (lpObj != null)
            {
                double* vectors = stackalloc double[9];
                double* transform = stackalloc double[12];
                double* result = stackalloc double[3];
                CopyVector(direction, vectors);
                CopyVector(axisVector, vectors + 3);
                CopyVector(planeVector, vectors + 6);
                CopyTransform(actual, transform);
                lpObj->DOFLimits((GDTStandard)standard, vectors, vectors + 3, vectors + 6, transform, result);
                shift = new GeoVector(result[0], result[1], result[2]);
            }
            return shift;
        }

        /// <summary>
        /// Method to verify the datums are valid per standard and return the nominal datum transform.
        /// </summary>
        [Description("Method to verify the datums are valid per standard and return the nominal datum transform.")]
        public GeoTransform VerifyNominalDatums(GdtStandard standard, CommandErrorMessageCollection msgs)
        {
            return VerifyDatums(GDTActualNominal.GDT_NOMINAL, standard, msgs);
        }

        /// <summary>
        /// Method to verify the datums are valid per standard and return the actual datum transform.
        /// </summary>
        [Description("Method to verify the datums are valid per standard and return the actual datum transform.")]
        public GeoTransform VerifyActualDatums(GdtStandard standard, CommandErrorMessageCollection msgs)
        {
            return VerifyDatums(GDTActualNominal.GDT_ACTUAL, standard, msgs);
        }

        /// <summary>
        /// Method to verify the datums are valid per standard and return the actual datum transform with the DOF's limited by the datum zones.
        /// </summary>
        [Description("Method to verify the datums are valid per standard and return the actual datum transform with the DOF's limited by the datum zones.")]
        public unsafe GeoTransform VerifyActualDatumsLimitedDOF(GdtStandard standard, ref bool datumsFit, DatumZoneCollection datumZoneDeviations)
        {
            GeoTransform result = null;
            IGDTWithDatums* lpObj = m_pGDTWithDatums;
            if (lpObj != null)
            {
                bool fit;
                double* transform = stackalloc double[12];
                System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<FeatureState, double>> zones = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<FeatureState, double>>();
                bool ok = lpObj->VerifyActualDatumsLimitedDOF((GDTStandard)standard, &fit, transform, zones, m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null);
                datumsFit = fit;
                if (datumZoneDeviations != null)
                {
                    foreach (System.Collections.Generic.KeyValuePair<FeatureState, double> zone in zones)
                    {
                        GdtFeature feature = zone.Key != null ? GdtFeature.GetFeatureWrapper((IGDTFeature*)zone.Key.Self) : null;
                        datumZoneDeviations.Add(new DatumZone(feature, zone.Value));
                    }
                }
                if (ok)
                    result = NewTransform(transform);
            }
            return result;
        }

        /// <summary>
        /// Method to retrieve datum table entry information per standard.
        /// </summary>
        [Description("Method to retrieve datum table entry information per standard.")]
        public unsafe void GetDatumClassInfo(GdtStandard standard, ref int datumTable, ref bool tertiaryParallel)
        {
            IGDTWithDatums* lpObj = m_pGDTWithDatums;
            if (lpObj != null)
            {
                int table;
                bool parallel;
                lpObj->GetDatumClassInfo((GDTStandard)standard, &table, &parallel);
                datumTable = table;
                tertiaryParallel = parallel;
            }
        }

        /// <summary>
        /// Method to compute the RPS alignment from the input data.
        /// </summary>
        /// <param name="which">Actual or Nominal</param>
        /// <param name="constraints">Collection of RPS constraints</param>
        /// <param name="transform">Starting transform</param>
        /// <param name="tx">Enabled in X transform</param>
        /// <param name="ty">Enabled in Y transform</param>
        /// <param name="tz">Enabled in Z transform</param>
        /// <param name="rx">Enabled in X rotation</param>
        /// <param name="ry">Enabled in Y rotation</param>
        /// <param name="rz">Enabled in Z rotation</param>
        /// <param name="residual">final residual</param>
        /// <param name="msgs">error messages</param>
        /// <returns>True if success, false if fail</returns>
        [Description("Method to compute the RPS alignment from the input data.")]
        [return: MarshalAs(UnmanagedType.U1)]
        public static unsafe bool RpsOptimization(GdtActualNominal which, RpsConstraintCollection constraints, GeoTransform transform, ref bool tx, ref bool ty, ref bool tz, ref bool rx, ref bool ry, ref bool rz, ref double residual, CommandErrorMessageCollection msgs)
        {
            int count = constraints != null ? constraints.Count : 0;
            double[] nomPoints = new double[3 * count];
            double[] nomVectors = new double[3 * count];
            double[] actPoints = new double[3 * count];
            double[] nomCoordinates = new double[3 * count];
            int[] types = new int[count];
            for (int i = 0; i < count; i++)
            {
                RpsConstraint constraint = constraints[i];
                CopyPoint(constraint.NomPoint, nomPoints, 3 * i);
                if (constraint.NomVector != null)
                {
                    nomVectors[3 * i] = constraint.NomVector.ComponentI;
                    nomVectors[3 * i + 1] = constraint.NomVector.ComponentJ;
                    nomVectors[3 * i + 2] = constraint.NomVector.ComponentK;
                }
                CopyPoint(constraint.ActPoint, actPoints, 3 * i);
                // Without seed coordinates the nominal point stands for them.
                CopyPoint(constraint.NomCoordinates != null ? constraint.NomCoordinates : constraint.NomPoint, nomCoordinates, 3 * i);
                types[i] = (int)constraint.ConstraintType;
            }
            double* matrix = stackalloc double[12];
            CopyTransform(transform, matrix);
            bool* enabled = stackalloc bool[6];
            enabled[0] = tx;
            enabled[1] = ty;
            enabled[2] = tz;
            enabled[3] = rx;
            enabled[4] = ry;
            enabled[5] = rz;
            double res = residual;
            bool ok = Module1.RpsOptimization((GDTActualNominal)which, nomPoints, nomVectors, actPoints, nomCoordinates, types, matrix, enabled, &res, msgs != null ? msgs.m_pCCommandErrorQueue : null);
            if (msgs != null)
                msgs.Update();
            tx = enabled[0];
            ty = enabled[1];
            tz = enabled[2];
            rx = enabled[3];
            ry = enabled[4];
            rz = enabled[5];
            residual = res;
            if (ok && transform != null)
            {
                transform.Rotation(matrix[0], matrix[1], matrix[2], matrix[3], matrix[4], matrix[5], matrix[6], matrix[7], matrix[8]);
                transform.XYZ(matrix[9], matrix[10], matrix[11]);
            }
            return ok;
        }

		/// <summary>
		/// Method to release features referenced by this object.
		/// </summary>
		[ComVisible(false)]
        [Description("Method to release features referenced by this object.")]
		public override void ReleaseFeatureReferences()
		{
			// The datum collections are cleared before the base class releases its own references.
			SetPrimaryDatums(null);
			SetSecondaryDatums(null);
			SetTertiaryDatums(null);

			base.ReleaseFeatureReferences();
		}


		/// <summary>
		/// Method to compute the RPS alignment from the input data.
		/// </summary>
		/// <param name="which">Actual or Nominal</param>
		/// <param name="constraints">Collection of RPS constraints</param>
		/// <param name="transform">Starting transform</param>
		/// <param name="tx">Enabled in X transform</param>
		/// <param name="ty">Enabled in Y transform</param>
		/// <param name="tz">Enabled in Z transform</param>
		/// <param name="rx">Enabled in X rotation</param>
		/// <param name="ry">Enabled in Y rotation</param>
		/// <param name="rz">Enabled in Z rotation</param>
		/// <param name="residual">final residual</param>
		/// <returns>True if success, false if fail</returns>
		[Description("Method to compute the RPS alignment from the input data.")]
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool RpsOptimization(GdtActualNominal which, RpsConstraintCollection constraints, GeoTransform transform, ref bool tx, ref bool ty, ref bool tz, ref bool rx, ref bool ry, ref bool rz, ref double residual)
		{
			// Runs the full overload with no message collection, so failures show up only as a
			// false result and the residual.
			return RpsOptimization(which, constraints, transform, ref tx, ref ty, ref tz, ref rx, ref ry, ref rz, ref residual, null);
		}


        /// <summary>
        /// Method to get the persistence version of this object.
        /// </summary>
        /// <returns>The version number.</returns>
        [ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        /// <summary>
        /// Method to get stringified version of this.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            GdtPersistancePairCollection pairs = base.GetStrings();

            return pairs;
        }

        /// <summary>
        /// Method to get integer version of this.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection pairs = base.GetIntegers();
            ValueType value;


            {
                // The version pair goes first so a reader can check it before reading the fields
                // that follow.
                value = m_version;
                pairs.Add(new GdtPersistancePair("WithDatumsVersion", value));
            }


            {
                // Every flag starts false, so any flag the getter leaves unset is saved as 0.
                bool overrideDOFs = false, tx = false, ty = false, tz = false, rx = false, ry = false, rz = false;
                GetOverrideDOFs(ref overrideDOFs, ref tx, ref ty, ref tz, ref rx, ref ry, ref rz);

                // Booleans are saved as the integers 1 or 0 under fixed key names. Renaming a key
                // changes the saved format.
                value = overrideDOFs ? 1 : 0;
                pairs.Add(new GdtPersistancePair("Override", value));

                value = tx ? 1 : 0;
                pairs.Add(new GdtPersistancePair("Tx", value));

                value = ty ? 1 : 0;
                pairs.Add(new GdtPersistancePair("Ty", value));

                value = tz ? 1 : 0;
                pairs.Add(new GdtPersistancePair("Tz", value));

                value = rx ? 1 : 0;
                pairs.Add(new GdtPersistancePair("Rx", value));

                value = ry ? 1 : 0;
                pairs.Add(new GdtPersistancePair("Ry", value));

                value = rz ? 1 : 0;
                pairs.Add(new GdtPersistancePair("Rz", value));
            }


            // The per-datum flags are written in primary, secondary, tertiary order for each
            // property.
            value = PrimaryAnyCrossSection ? 1 : 0;
            pairs.Add(new GdtPersistancePair("PrimaryAnyCrossSection", value));

            value = SecondaryAnyCrossSection ? 1 : 0;
            pairs.Add(new GdtPersistancePair("SecondaryAnyCrossSection", value));

            value = TertiaryAnyCrossSection ? 1 : 0;
            pairs.Add(new GdtPersistancePair("TertiaryAnyCrossSection", value));


            value = PrimaryAnyLongitudinalSection ? 1 : 0;
            pairs.Add(new GdtPersistancePair("PrimaryAnyLongitudinalSection", value));

            value = SecondaryAnyLongitudinalSection ? 1 : 0;
            pairs.Add(new GdtPersistancePair("SecondaryAnyLongitudinalSection", value));

            value = TertiaryAnyLongitudinalSection ? 1 : 0;
            pairs.Add(new GdtPersistancePair("TertiaryAnyLongitudinalSection", value));


            value = PrimaryContactingFeature ? 1 : 0;
            pairs.Add(new GdtPersistancePair("PrimaryContactingFeature", value));

            value = SecondaryContactingFeature ? 1 : 0;
            pairs.Add(new GdtPersistancePair("SecondaryContactingFeature", value));

            value = TertiaryContactingFeature ? 1 : 0;
            pairs.Add(new GdtPersistancePair("TertiaryContactingFeature", value));


            value = PrimaryIsFreeState ? 1 : 0;
            pairs.Add(new GdtPersistancePair("PrimaryIsFreeState", value));

            value = SecondaryIsFreeState ? 1 : 0;
            pairs.Add(new GdtPersistancePair("SecondaryIsFreeState", value));

            value = TertiaryIsFreeState ? 1 : 0;
            pairs.Add(new GdtPersistancePair("TertiaryIsFreeState", value));


            value = PrimaryIsBSC ? 1 : 0;
            pairs.Add(new GdtPersistancePair("PrimaryIsBSC", value));

            value = SecondaryIsBSC ? 1 : 0;
            pairs.Add(new GdtPersistancePair("SecondaryIsBSC", value));

            value = TertiaryIsBSC ? 1 : 0;
            pairs.Add(new GdtPersistancePair("TertiaryIsBSC", value));

            return pairs;
        }

        /// <summary>
        /// Method to get values version of this.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection pairs = base.GetDoubles();

            return pairs;
        }

        /// <summary>
        /// Method to return the features that establish the location for this tolerance.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection pairs = base.GetFeatures();

            return pairs;
        }

        /// <summary>
        /// Method to get annotation version of this.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            GdtPersistancePairCollection pairs = base.GetAnnotations();

            return pairs;
        }

        /// <summary>
        /// Method to return the related GD&amp;T objects. Related GD&amp;T objects are name-value pairs. 
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection pairs = base.GetRelatedObjects();

            // These pairs are added even when a getter returns null, whereas ReferencedFeatures
            // and ReferencedAnnotations skip null collections.
            pairs.Add(new GdtPersistancePair("PrimaryDatums", GetPrimaryDatums()));
            pairs.Add(new GdtPersistancePair("SecondaryDatums", GetSecondaryDatums()));
            pairs.Add(new GdtPersistancePair("TertiaryDatums", GetTertiaryDatums()));

            return pairs;
        }

        /// <summary>
        /// Method to recursively get referenced features version of this.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // Each call may return a different collection, so the result must be reassigned before
            // it is passed on.
            current = base.ReferencedFeatures(current);


            GdtAppliedDatumCollection	a;

            // Datum features are gathered after the base class's features, in primary, secondary,
            // tertiary order.
            a = GetPrimaryDatums();	
            if (a != null)
                current = a.ReferencedFeatures(current);


            a = GetSecondaryDatums();	
            if (a != null)
                current = a.ReferencedFeatures(current);


            a = GetTertiaryDatums();		
            if (a != null)
                current = a.ReferencedFeatures(current);

            return current;
        }

        /// <summary>
        /// Method to recursively get referenced GDT Annotations version of this.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            // Each call may return a different collection, so the result must be reassigned before
            // it is passed on.
            current = base.ReferencedAnnotations(current);


            GdtAppliedDatumCollection	a;

            // Datum annotations are gathered after the base class's annotations, in primary,
            // secondary, tertiary order.
            a = GetPrimaryDatums();	
            if (a != null)
                current = a.ReferencedAnnotations(current);


            a = GetSecondaryDatums();	
            if (a != null)
                current = a.ReferencedAnnotations(current);


            a = GetTertiaryDatums();		
            if (a != null)
                current = a.ReferencedAnnotations(current);

            return current;
        }

        /// <summary>
        /// Method to read back what the Get* methods of this class wrote.
        /// </summary>
        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // The version belongs to the derived class, which has checked it.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            bool overrideDOFs = false, tx = false, ty = false, tz = false, rx = false, ry = false, rz = false;
            GetOverrideDOFs(ref overrideDOFs, ref tx, ref ty, ref tz, ref rx, ref ry, ref rz);
            for (int i = 0; integers != null && i < integers.Count; i++)
            {
                GdtPersistancePair pair = integers[i];
                string name = pair.Name;
                bool value = (int)pair.NamedObject != 0;
                if (name.CompareTo("Override") == 0) overrideDOFs = value;
                else if (name.CompareTo("Tx") == 0) tx = value;
                else if (name.CompareTo("Ty") == 0) ty = value;
                else if (name.CompareTo("Tz") == 0) tz = value;
                else if (name.CompareTo("Rx") == 0) rx = value;
                else if (name.CompareTo("Ry") == 0) ry = value;
                else if (name.CompareTo("Rz") == 0) rz = value;
                else if (name.CompareTo("PrimaryAnyCrossSection") == 0) PrimaryAnyCrossSection = value;
                else if (name.CompareTo("SecondaryAnyCrossSection") == 0) SecondaryAnyCrossSection = value;
                else if (name.CompareTo("TertiaryAnyCrossSection") == 0) TertiaryAnyCrossSection = value;
                else if (name.CompareTo("PrimaryAnyLongitudinalSection") == 0) PrimaryAnyLongitudinalSection = value;
                else if (name.CompareTo("SecondaryAnyLongitudinalSection") == 0) SecondaryAnyLongitudinalSection = value;
                else if (name.CompareTo("TertiaryAnyLongitudinalSection") == 0) TertiaryAnyLongitudinalSection = value;
                else if (name.CompareTo("PrimaryContactingFeature") == 0) PrimaryContactingFeature = value;
                else if (name.CompareTo("SecondaryContactingFeature") == 0) SecondaryContactingFeature = value;
                else if (name.CompareTo("TertiaryContactingFeature") == 0) TertiaryContactingFeature = value;
                else if (name.CompareTo("PrimaryIsFreeState") == 0) PrimaryIsFreeState = value;
                else if (name.CompareTo("SecondaryIsFreeState") == 0) SecondaryIsFreeState = value;
                else if (name.CompareTo("TertiaryIsFreeState") == 0) TertiaryIsFreeState = value;
                else if (name.CompareTo("PrimaryIsBSC") == 0) PrimaryIsBSC = value;
                else if (name.CompareTo("SecondaryIsBSC") == 0) SecondaryIsBSC = value;
                else if (name.CompareTo("TertiaryIsBSC") == 0) TertiaryIsBSC = value;
            }
            SetOverrideDOFs(overrideDOFs, tx, ty, tz, rx, ry, rz);

            for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
            {
                GdtPersistancePair pair = relatedobjects[i];
                if (pair.Name.CompareTo("PrimaryDatums") == 0)
                    SetPrimaryDatums(pair.NamedObject as GdtAppliedDatumCollection);
                else if (pair.Name.CompareTo("SecondaryDatums") == 0)
                    SetSecondaryDatums(pair.NamedObject as GdtAppliedDatumCollection);
                else if (pair.Name.CompareTo("TertiaryDatums") == 0)
                    SetTertiaryDatums(pair.NamedObject as GdtAppliedDatumCollection);
            }
            return true;
        }
        #endregion

        #region Unmanaged
        unsafe protected GdtWithDatums()
            :base()
        {
            // The flag is set only after every field has been cleared. The finally block therefore
            // disposes the base only when the try block exits early with an exception.
            bool throwing = false;

            try
            {
                m_pGDTWithDatums = null;
                m_pGdtAppliedDatumCollection1 = null;
                m_pGdtAppliedDatumCollection2 = null;
                m_pGdtAppliedDatumCollection3 = null;

                throwing = true;
            }
            finally
            {
                if (!throwing)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// The same native pointer also becomes the base class's geometric-tolerance object, so
        /// both layers refer to one native instance.
        /// </summary>
        unsafe private protected void SetWithDatums(IGDTWithDatums *obj)
        {
            m_pGDTWithDatums = obj;
            if (obj != null)
                RegisterLiveTolerance(this);
            // Runs after the field is assigned, so both views are set when this method returns.
            SetGeometricTolerance((IGDTGeometricTolerance*)obj);
        }

        /// <summary>
        /// The tolerances with datums made so far and still alive, in the order they were made.
        /// </summary>
        private static readonly System.Collections.Generic.List<WeakReference> s_liveTolerances = new System.Collections.Generic.List<WeakReference>();

        private static void RegisterLiveTolerance(GdtWithDatums tolerance)
        {
            lock (s_liveTolerances)
            {
                s_liveTolerances.RemoveAll(w => !w.IsAlive);
                s_liveTolerances.Add(new WeakReference(tolerance));
            }
        }

        /// <summary>
        /// The native states of the live tolerances with datums whose command configuration is the
        /// given one (null: those that use the global configuration), in the order they were made:
        /// the tolerances a GdtSimultaneousAnalysis with that configuration evaluates together.
        /// </summary>
        unsafe internal static System.Collections.Generic.List<AnnotationState> TolerancesSharing(CommandConfiguration configuration)
        {
            System.Collections.Generic.List<AnnotationState> states = new System.Collections.Generic.List<AnnotationState>();
            lock (s_liveTolerances)
            {
                foreach (WeakReference w in s_liveTolerances)
                {
                    GdtWithDatums tolerance = w.Target as GdtWithDatums;
                    if (tolerance != null && tolerance.m_pGDTWithDatums != null && tolerance.Configuration == configuration)
                        states.Add(Module1.GetState<AnnotationState>(tolerance.m_pGDTWithDatums));
                }
            }
            return states;
        }

        /// <summary>
        /// Hands the datums of one tier to the native tolerance: the states of the datums and of
        /// the common datum groups.
        /// </summary>
        unsafe private void SetNativeDatums(int tier, GdtAppliedDatumCollection datums)
        {
            IGDTWithDatums* lpObj = m_pGDTWithDatums;
            if (lpObj == null)
                return;
            System.Collections.Generic.List<DatumState> states = new System.Collections.Generic.List<DatumState>();
            System.Collections.Generic.List<CommonDatumGroupState> groups = new System.Collections.Generic.List<CommonDatumGroupState>();
            if (datums != null)
            {
                for (int i = 0; i < datums.Count; i++)
                {
                    DatumState state = DatumStateOf(datums[i]);
                    if (state != null)
                        states.Add(state);
                }
                for (int i = 0; i < datums.CommonDatumGroup.Count; i++)
                {
                    GdtCommonDatumGroup group = datums.CommonDatumGroup[i];
                    if (group == null)
                        continue;
                    CommonDatumGroupState groupState = new CommonDatumGroupState();
                    for (int j = 0; j < group.Count; j++)
                    {
                        DatumState state = DatumStateOf(group[j]);
                        if (state != null)
                            groupState.Datums.Add(state);
                    }
                    groups.Add(groupState);
                }
            }
            lpObj->SetDatums(tier, states, groups);
        }

        unsafe private static DatumState DatumStateOf(GdtAppliedDatum applied)
        {
            if (applied == null || applied.Datum == null)
                return null;
            return Module1.GetState<DatumState>(applied.Datum.GetNativePointer());
        }

        unsafe private static void CopyVector(GeoUnitVector vector, double* target)
        {
            target[0] = vector != null ? vector.ComponentI : 0.0;
            target[1] = vector != null ? vector.ComponentJ : 0.0;
            target[2] = vector != null ? vector.ComponentK : 0.0;
        }

        private static void CopyPoint(GeoPoint point, double[] target, int offset)
        {
            if (point != null)
            {
                target[offset] = point.X;
                target[offset + 1] = point.Y;
                target[offset + 2] = point.Z;
            }
        }

        /// <summary>
        /// The rotation rows then x, y, z of a transform; the identity for null.
        /// </summary>
        unsafe private static void CopyTransform(GeoTransform transform, double* target)
        {
            if (transform == null)
            {
                for (int i = 0; i < 12; i++)
                    target[i] = (i == 0 || i == 4 || i == 8) ? 1.0 : 0.0;
                return;
            }
            target[0] = transform.R1C1;
            target[1] = transform.R1C2;
            target[2] = transform.R1C3;
            target[3] = transform.R2C1;
            target[4] = transform.R2C2;
            target[5] = transform.R2C3;
            target[6] = transform.R3C1;
            target[7] = transform.R3C2;
            target[8] = transform.R3C3;
            target[9] = transform.X;
            target[10] = transform.Y;
            target[11] = transform.Z;
        }

        unsafe private static GeoTransform NewTransform(double* m)
        {
            return new GeoTransform(m[0], m[1], m[2], m[3], m[4], m[5], m[6], m[7], m[8], m[9], m[10], m[11]);
        }

        unsafe private GeoTransform VerifyDatums(GDTActualNominal which, GdtStandard standard, CommandErrorMessageCollection msgs)
        {
            GeoTransform result = null;
            IGDTWithDatums* lpObj = m_pGDTWithDatums;
            if (lpObj != null)
            {
                double* transform = stackalloc double[12];
                bool ok = lpObj->VerifyDatums(which, (GDTStandard)standard, transform, msgs != null ? msgs.m_pCCommandErrorQueue : null, m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null);
                if (msgs != null)
                    msgs.Update();
                if (ok)
                    result = NewTransform(transform);
            }
            return result;
        }




		#region SafeDispose
        private void SafeDispose()
        {
            SafeFinalize();
        }

        /// <summary>
        /// Only drops references. No native object is released here.
        /// </summary>
        unsafe private void SafeFinalize()
        {
            m_pGDTWithDatums = null;
            m_pGdtAppliedDatumCollection1 = null;
            m_pGdtAppliedDatumCollection2 = null;
            m_pGdtAppliedDatumCollection3 = null;
        }
		#endregion


        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches clear this class's fields first and then forward the disposing flag to
            // the base.
            if (disposing)
            {
                try
                {
                    SafeDispose();
                }
                finally
                {
                    // Sits in a finally block so the base is disposed even if clearing the fields
                    // throws.
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    SafeFinalize();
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
