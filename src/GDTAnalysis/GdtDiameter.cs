/*
 * Wraps a native diameter tolerance object that is allocated through Module1. It exposes the
 * object's requirement flags, its ISO lower and upper size characteristic collections and the
 * per-feature diameter results of the last evaluation, and it saves and restores its settings as
 * named persistence pairs. The constructor allocates and constructs the native object, then hands
 * the pointer to the base class through SetDimensionTolerance. The characteristic setters update
 * the local field and the base DimensionToleranceState, then raise OnNominalModified. Each Get*
 * persistence method extends the base method's pairs, and LoadObject reads them back by name after
 * the base has loaded.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A diameter dimension tolerance object.
    /// </summary>
    [Guid("87809430-763B-4255-8296-99F638B7BE5E")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
    [ComVisible(true)]
    [Description("A diameter dimension tolerance object.")]
    unsafe public partial class GdtDiameter : GdtDimensionTolerance, ICloneable, IGdtPersistance
	{
		#region Constructors
        /// <summary>
        /// The constructor.
        /// </summary>
		public GdtDiameter()
		{
			// Set only after every step has succeeded, so the outer finally calls
			// base.Dispose(true) to undo a partly built object when allocation, construction or
			// SetDimensionTolerance throws.
			bool bConstructed = false;
			try
			{
				// Allocates a raw block of DiameterSize bytes. If the allocation returns null,
				// m_pCGDTDiameter stays null, the base receives a null pointer, and every getter
				// below falls back to false.
				CGDTDiameter* pMemory = (CGDTDiameter*)Module1.@new(Module1.DiameterSize);
				// After ConstructDiameter returns, the block belongs to m_pCGDTDiameter and is
				// freed later by ReleaseNativeResources with the same DiameterSize.
				bool bAllocated = false;
				try
				{
					m_pCGDTDiameter = pMemory != null ? Module1.ConstructDiameter(pMemory) : null;
					bAllocated = true;
				}
				finally
				{
					// The block is freed here only when the construction threw.
					if(!bAllocated)
						Module1.delete(pMemory, Module1.DiameterSize);
				}

				// Set the low level object
				SetDimensionTolerance((IGDTDimensionTolerance*)m_pCGDTDiameter);
				bConstructed = true;
			}
			finally
			{
				if(!bConstructed)
					base.Dispose(true);
			}
		}
		#endregion Constructors

		#region Properties
        /// <summary>
        /// Tells if the tolerance is the one with applied the independency.
        /// </summary>
        [Description("True if the ASME independency requirement applies to the tolerance.")]
        unsafe public bool IsIndependencyRequirement
        {
            // Marshals the result as a COM VARIANT_BOOL, where true is -1 and false is 0, for COM
            // clients of the AutoDual interface.
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            { 
                bool bRetVal = false;
                // The null check returns false instead of dereferencing once
                // ReleaseNativeResources has cleared the pointer, or when the allocation returned
                // null.
                if(m_pCGDTDiameter != null)
                    bRetVal = m_pCGDTDiameter->IsIndependencyRequirement;
                return bRetVal;
            }
        }


        /// <summary>
        /// Tells if the tolerance is the one with applied the ISO Envelope.
        /// </summary>
        [Description("True if ISO envelope requirement applies to the tolerance.")]
        unsafe public bool IsEnvelopeRequirement
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            { 
                bool bRetVal = false;
                if(m_pCGDTDiameter != null)
                    bRetVal = m_pCGDTDiameter->IsEnvelopeRequirement;
                return bRetVal;
            }
        }


        /// <summary>
        /// Tells if exists opposed points not found.
        /// </summary>
        [Description("The opposed points not found.")]
        unsafe public bool OpposedPointsNotFound
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            { 
                // The same pattern as the other flags: false is the answer whenever no native
                // object is present.
                bool bRetVal = false;

                if(m_pCGDTDiameter != null)
                    bRetVal = m_pCGDTDiameter->OpposedPointsNotFound;

                return bRetVal;
            }
        }

		/// <summary>
		/// Returns the cached managed collection rather than reading the native object, so the
		/// value is null until a setter or LoadObject has supplied one.
		/// </summary>
		[Description("Method to get the ISO lower size characteristics.")]
		public GdtSizeCharacteristicCollection GetIsoLowerCharacteristics()
		{
			return m_pGdtLowerSizeCharacteristicCollection;
		}

		[Description("Method to set the ISO lower size characteristics.")]
		public void SetIsoLowerCharacteristics(GdtSizeCharacteristicCollection characteristics)
		{
			// The field is stored first, the base state is synced only when it exists, and the
			// event fires last, so listeners read the new collection from either place. A null
			// collection is accepted and stored as is.
			m_pGdtLowerSizeCharacteristicCollection = characteristics;
			global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
			if (state != null)
				state.LowerCharacteristics = characteristics;
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
		}

		[Description("Method to get the ISO upper size characteristics.")]
		public GdtSizeCharacteristicCollection GetIsoUpperCharacteristics()
		{
			return m_pGdtUpperSizeCharacteristicCollection;
		}

		[Description("Method to set the ISO upper size characteristics.")]
		public void SetIsoUpperCharacteristics(GdtSizeCharacteristicCollection characteristics)
		{
			// Mirrors SetIsoLowerCharacteristics for the upper limit: field first, then the
			// optional state, then the AnnotationParameter notification.
			m_pGdtUpperSizeCharacteristicCollection = characteristics;
			global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
			if (state != null)
				state.UpperCharacteristics = characteristics;
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
		}

		/// <summary>
		/// The results of the last evaluation: each holds the measured diameter, the distance out of tolerance and the nominal diameter.
		/// </summary>
		[Description("The results of the last evaluation, one per evaluated feature.")]
		public GdtDiameterResultCollection GetResults()
		{
			// A new collection is built on each call, so callers may change it freely. Value
			// indices 0, 1 and 2 go to measured result, distance out of tolerance and nominal
			// diameter, in the order of the GdtDiameterResult constructor. No results gives an
			// empty collection.
			GdtDiameterResultCollection results = new GdtDiameterResultCollection();
			foreach (global::GDTAnalysis.ToleranceResult r in LastResults)
				results.Add(new GdtDiameterResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1), global::GDTAnalysis.ResultValues.Value(r, 2)));
			return results;
		}

		#endregion Properties

		#region GDTDimensionTolerance Implementation
		#region Persistence
		/// <exclude></exclude>
		[ComVisible(false)]
		override public int GetVersion()
		{ 
			// Shared by every instance. LoadObject refuses any saved version other than this one.
			return m_version;
		}
		
		/// <exclude></exclude>
		[ComVisible(false)]
		override public GdtPersistancePairCollection GetStrings()
		{ 
			return base.GetStrings();
		}
		
		/// <exclude></exclude>
		[ComVisible(false)]
		override public GdtPersistancePairCollection GetIntegers()
		{ 
			// The base pairs come first and the diameter's own pairs are appended. Enums are
			// stored as their int values and booleans as 1 or 0, which is the form LoadObject
			// casts back.
			GdtPersistancePairCollection oRetVal = base.GetIntegers();

			// Add integers
			oRetVal.Add( new GdtPersistancePair("PatternTreatment" , (int)PatternTreatment) );

            // Read through the getter, so a released native object is saved as 0.
            oRetVal.Add( new GdtPersistancePair("IsIndependencyRequirement", IsIndependencyRequirement ? 1 : 0 ) );

            oRetVal.Add( new GdtPersistancePair("IsEnvelopeRequirement", IsEnvelopeRequirement ? 1 : 0 ) );

			oRetVal.Add( new GdtPersistancePair("TorusDimensionType" , (int)TorusDimensionType) );

			oRetVal.Add( new GdtPersistancePair("IsoUnitedFeature" , IsoUnitedFeature ? 1 : 0) );

			return oRetVal;
		}

		/// <exclude></exclude>
		[ComVisible(false)]
		override public GdtPersistancePairCollection GetDoubles()
		{ 
			// OpposedCriteria is the only double this class adds, and LoadObject scans for exactly
			// this name.
			GdtPersistancePairCollection oRetVal = base.GetDoubles();

			// Add doubles
			oRetVal.Add( new GdtPersistancePair("OpposedCriteria" , OpposedCriteria) );

			return oRetVal;
		}

		/// <exclude></exclude>
		[ComVisible(false)]
		override public GdtPersistancePairCollection GetFeatures()
		{ 
			return base.GetFeatures();
		}
		
		/// <exclude></exclude>
		[ComVisible(false)]
		override public GdtPersistancePairCollection GetAnnotations()
		{ 
			return base.GetAnnotations();
		}

		/// <exclude></exclude>
		[ComVisible(false)]
		override public GdtPersistancePairCollection GetRelatedObjects()
		{ 
			GdtPersistancePairCollection oRetVal = base.GetRelatedObjects();

			// The collections are stored as objects rather than copied values, and either may be
			// null if never set.
			oRetVal.Add( new GdtPersistancePair("IsoLowerCharacteristics" , GetIsoLowerCharacteristics()) );

			oRetVal.Add( new GdtPersistancePair("IsoUpperCharacteristics" , GetIsoUpperCharacteristics()) );

			return oRetVal;
		}
		
		/// <exclude></exclude>
		[ComVisible(false)]
		override public GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{ 
			return base.ReferencedFeatures(current);
		}

		/// <exclude></exclude>
		[ComVisible(false)]
		override public GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{ 
			return base.ReferencedAnnotations(current);
		}

		/// <exclude></exclude>
		[ComVisible(false)]
		override public bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{ 
			// Only an exact version match loads. For example, data saved as version 2 returns
			// false before the base class sees any of it.
			if(version != m_version)
				return false;

			// The base must load successfully first; its failure aborts the load before any
			// diameter setting is touched.
			if(!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				return false;

			// Load integers
			int iCountLoaded = 0;
			GdtPersistancePair oPersistancePair;
			
			for(int ii=0; integers!=null && ii<integers.Count; ii++)
			{
				oPersistancePair = integers[ii];

				if(oPersistancePair.Name.CompareTo("PatternTreatment") == 0)
				{
					iCountLoaded++;
					// The boxed value is unboxed as int before the enum cast, so a pair holding
					// any other type throws InvalidCastException.
					PatternTreatment = (GdtPatternTreatmentType)((int)oPersistancePair.NamedObject);
				}

 				if(oPersistancePair.Name.CompareTo("IsIndependencyRequirement") == 0)
				{
					iCountLoaded++;
					// Writes straight to the native object. Any nonzero integer becomes true,
					// matching the 1/0 form written by GetIntegers.
					m_pCGDTDiameter->IsIndependencyRequirement = ((int)oPersistancePair.NamedObject == 0 ? false : true);
				}

 				if(oPersistancePair.Name.CompareTo("IsEnvelopeRequirement") == 0)
				{
					iCountLoaded++;
					m_pCGDTDiameter->IsEnvelopeRequirement = ((int)oPersistancePair.NamedObject == 0 ? false : true);
				}

				if(oPersistancePair.Name.CompareTo("TorusDimensionType") == 0)
				{
					iCountLoaded++;
					TorusDimensionType = (GdtTorusDimensionType)((int)oPersistancePair.NamedObject);
				}

				if(oPersistancePair.Name.CompareTo("IsoUnitedFeature") == 0)
				{
					iCountLoaded++;
					IsoUnitedFeature = ((int)oPersistancePair.NamedObject == 0 ? false : true);
				}
				
				// Five integer names are expected. The loop stops once five matches have been
				// counted instead of reading the rest of the collection.
				if(iCountLoaded >= 5)
					break;	// Found them all...
			}

			// Load doubles
			iCountLoaded = 0;

			GdtPersistancePair oDoublePair;
			
			for(int ii=0; doubles!=null && ii<doubles.Count; ii++)
			{
				oDoublePair = doubles[ii];

				if(oDoublePair.Name.CompareTo("OpposedCriteria") == 0)
				{
					iCountLoaded++;
					// The stored value must be a boxed double for the unbox to succeed.
					OpposedCriteria = (double)oDoublePair.NamedObject;
				}
				
				if(iCountLoaded >= 1)
					break;	// Found them all...
			}

			// Load related objects
			iCountLoaded = 0;
			
			GdtPersistancePair oRelatedPair;
			for(int ii=0; relatedobjects!=null && ii<relatedobjects.Count; ii++)
			{
				oRelatedPair = relatedobjects[ii];
				
				// Goes through the public setters, so each loaded collection also updates
				// DimensionToleranceState and raises OnNominalModified. The as cast turns a pair
				// of the wrong type into null.
				if(oRelatedPair.Name.CompareTo("IsoLowerCharacteristics") == 0)
				{
					iCountLoaded++;
					SetIsoLowerCharacteristics(oRelatedPair.NamedObject as GdtSizeCharacteristicCollection); 
				}
				else if(oRelatedPair.Name.CompareTo("IsoUpperCharacteristics") == 0)
				{
					iCountLoaded++;
					SetIsoUpperCharacteristics(oRelatedPair.NamedObject as GdtSizeCharacteristicCollection); 
				}

				if(iCountLoaded >= 2)
					break;	// Found them all...
			}

			
		// Returns true even when some names were absent; those settings keep their current values.
		return true;
		} 
		#endregion
		#endregion GDTDimensionTolerance Implementation

		#region Overridables
        /// <summary>
        /// A string describing the object type
        /// </summary>
        [Description("A string describing the object type")]
        override public string ToString()
		{
			// The text comes from the resource string table, so it follows whatever the module's
			// resource lookup returns for IDS_DIAMETER.
			return Module1.ResourceString("IDS_DIAMETER");
		}
		#endregion

		#region Privates
		private static int m_version = 1; 
		/// <summary>
		/// Owned by this instance from construction until ReleaseNativeResources clears it. It is
		/// also handed to the base as its IGDTDimensionTolerance.
		/// </summary>
		unsafe private CGDTDiameter* m_pCGDTDiameter;
		private GdtSizeCharacteristicCollection m_pGdtUpperSizeCharacteristicCollection;
		private GdtSizeCharacteristicCollection m_pGdtLowerSizeCharacteristicCollection;

		private void ReleaseResources()
		{
			ReleaseNativeResources();
		}

		/// <summary>
		/// Releases the native diameter with the size it was allocated with.
		/// </summary>
		private unsafe void ReleaseNativeResources()
		{
			// The field is cleared before the release, so the getters see null afterwards and a
			// second Dispose passes null to ReleaseObject instead of the already freed block.
			CGDTDiameter* p = m_pCGDTDiameter;
			m_pCGDTDiameter = null;
			Module1.ReleaseObject(p, Module1.DiameterSize);
		}

		override unsafe protected void Dispose(bool disposing) 
		{
			// Both branches release the native object and then dispose the base with the same
			// flag. The finally makes sure the base disposal still runs if the release throws.
			if(disposing)
			{
                try
                {
                    ReleaseResources();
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
                    ReleaseNativeResources();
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
