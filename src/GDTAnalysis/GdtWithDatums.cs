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
			return VerifyNominalDatums(GdtStandard.GdtAny, (CommandErrorMessageCollection)null);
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
			return VerifyActualDatums(GdtStandard.GdtAny, (CommandErrorMessageCollection)null);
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
			return RpsOptimization(which, constraints, transform, ref tx, ref ty, ref tz, ref rx, ref ry, ref rz, ref residual, (CommandErrorMessageCollection)null);
		}


        /// <summary>
        /// Method to get the persistence version of this object.
        /// </summary>
        /// <returns>The version number.</returns>
        [ComVisible(false)]
        public override int GetVersion()
        {
            return (int)m_version;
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
                value = (int)m_version;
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
            // Runs after the field is assigned, so both views are set when this method returns.
            SetGeometricTolerance((IGDTGeometricTolerance*)obj);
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
