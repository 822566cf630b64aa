/*
 * Wraps a natively allocated composite line profile so COM and managed callers can use it, and
 * pairs it with a managed collection of subsequent tiers. The constructor allocates 1760 bytes,
 * constructs the native object in them and passes the pointer to the base profile through
 * SetProfile. Getters read through that pointer and fall back to a default while it is null.
 * Setters write through the native state object and then raise a nominal-modified event. The
 * persistence methods append this type's values to the pairs the base class produces, LoadObject
 * reads them back by name after the base has loaded, and Dispose frees the native object with the
 * size it was allocated with.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using MidaVex.Geometry;


namespace MidaVex.GdtAnalysis
{
	/// <summary>
	///A composite line profile tolerance object.
	///</summary>
	[Description("A composite line profile tolerance object.")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	[Guid("34AEB9DA-E487-4C6B-8A0A-82BA31BF67B0")]
	[CLSCompliant(true)]
	public partial class GdtCompositeLineProfile : GdtProfile, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// Native object owned by this wrapper; null when allocation returned null, when
		/// construction threw, or after ReleaseNative, and every getter checks it before use.
		/// </summary>
		unsafe global::GDTAnalysis.CGDTCompositeLineProfile* m_pCGDTCompositeLineProfile;

		/// <summary>
		/// Managed collection last passed to SetSubsequentLowerTier, kept so GetRelatedObjects can
		/// save it; it is null until a collection is set.
		/// </summary>
		CompositeLineProfileSubsequentTierCollection m_pSubsequentTierCollection;

		/// <summary>
		/// Format version returned by GetVersion; LoadObject rejects any other version.
		/// </summary>
		private static int m_version = 1;

		/* constructors */

		///<summary>
		///Constructor.
		///</summary>
		public unsafe GdtCompositeLineProfile() 
		{
			// If anything in the constructor throws, base.Dispose(true) releases what the base
			// already holds and the exception is rethrown, so no half-built wrapper stays alive.
			try  
			{
				//Allocate and construct the native instance: 
				void* pMemory = Module1.@new(1760);

				// Stays null when allocation returns null, so the field and SetProfile then
				// receive null and the wrapper acts as detached.
				global::GDTAnalysis.CGDTCompositeLineProfile* pProfile = null;

				// Becomes true only once Construct has returned, so the finally frees the raw
				// memory exactly when Construct threw.
				bool bConstructed = false;

				try
				{
					// When the allocation is null, Construct is skipped but bConstructed still
					// becomes true, so delete is never called on a null block.
					if( pMemory != null)

						pProfile = global::GDTAnalysis.CGDTCompositeLineProfile.Construct((global::GDTAnalysis.CGDTCompositeLineProfile*)pMemory);

					bConstructed = true;
				}
				finally
				{
					//Free the allocation if the native constructor failed: 
					if( !bConstructed) Module1.delete(pMemory, 1760);
				}

				// Assigned only after construction succeeded, so a throwing Construct leaves the
				// field null for Dispose.
				m_pCGDTCompositeLineProfile = pProfile;

				m_pSubsequentTierCollection = null;

				// Gives the base class the same native object through its profile interface, which
				// the base members then operate on.
				SetProfile((global::GDTAnalysis.IGDTProfile*)m_pCGDTCompositeLineProfile);
			}
			catch(Exception)
			{

				//Release any resourcess acquired up to failure: 

				base.Dispose(true);

				//Give the exception back to the caller: 

				throw;
			} 
		}

		/* properties */

		/// <summary>
		///The line profile invalid cross section found.
		///</summary>
		[Description("The line profile invalid cross section found.")]
		public unsafe bool InvalidCrossSectionFound
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]

			get 
			{
				// Getter pattern used throughout: copy the field to a local, test it for null and
				// return false while detached.
				global::GDTAnalysis.CGDTCompositeLineProfile* CGDTCompositeLineProfile;
				bool bRetVal = false;

				if( (CGDTCompositeLineProfile = m_pCGDTCompositeLineProfile) != null) 

					bRetVal = CGDTCompositeLineProfile->get_InvalidCrossSectionFound();

				return bRetVal;
			}
		}

		/// <summary>
		///True if the primary datum is repeated in the lower tier.
		///</summary>
		[Description("True if the primary datum is repeated in the lower tier.")]
		public unsafe bool PrimaryInLowerTier
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]

			get 
			{
				global::GDTAnalysis.CGDTCompositeLineProfile* CGDTCompositeLineProfile;
				bool bRetVal = false;

				if( (CGDTCompositeLineProfile = m_pCGDTCompositeLineProfile) != null) 

					bRetVal = CGDTCompositeLineProfile->get_PrimaryInLowerTier();

				return bRetVal;
			}

			[param: MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				// Setter pattern used throughout: the value is written into the native lower tier
				// state, and while detached the state is null, so the value is dropped but the
				// event is still raised.
				global::GDTAnalysis.CompositeLineProfileState state = CompositeLineProfileState;
				if( state != null)
					state.LowerTier.Primary = value;
				// Datum flags report AnnotationDatum, while the statistical, dynamic and tangent
				// plane flags below report AnnotationParameter.
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
			}
		}

		/// <summary>
		///True if the secondary datum is repeated in the lower tier.
		///</summary>
		[Description("True if the secondary datum is repeated in the lower tier.")]
		public unsafe bool SecondaryInLowerTier
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]

			get 
			{
				global::GDTAnalysis.CGDTCompositeLineProfile* CGDTCompositeLineProfile;
				bool bRetVal = false;

				if( (CGDTCompositeLineProfile = m_pCGDTCompositeLineProfile) != null) 

					bRetVal = CGDTCompositeLineProfile->get_SecondaryInLowerTier();

				return bRetVal;
			}

			[param: MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				global::GDTAnalysis.CompositeLineProfileState state = CompositeLineProfileState;
				if( state != null)
					state.LowerTier.Secondary = value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
			}

		}

		/// <summary>
		///True if the tertiary datum is repeated in the lower tier.
		///</summary>
		[Description("True if the tertiary datum is repeated in the lower tier.")]
		public unsafe bool TertiaryInLowerTier
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]

			get 
			{
				global::GDTAnalysis.CGDTCompositeLineProfile* CGDTCompositeLineProfile;
				bool bRetVal = false;

				if( (CGDTCompositeLineProfile = m_pCGDTCompositeLineProfile) != null) 

					bRetVal = CGDTCompositeLineProfile->get_TertiaryInLowerTier();

				return bRetVal;
			}

			[param: MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				global::GDTAnalysis.CompositeLineProfileState state = CompositeLineProfileState;
				if( state != null)
					state.LowerTier.Tertiary = value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
			}

		}

		/// <summary>
		///True if the tolerance value for the lower tier is based on statistical tolerancing.
		///</summary>
		[Description("True if the tolerance value for the lower tier is based on statistical tolerancing.")]
		public unsafe bool IsStatisticalLowerTier
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]

			get 
			{
				global::GDTAnalysis.CGDTCompositeLineProfile* CGDTCompositeLineProfile;
				// Unlike the other flags, this getter reports true while detached.
				bool bRetVal = true;

				if( (CGDTCompositeLineProfile = m_pCGDTCompositeLineProfile) != null) 

					bRetVal = CGDTCompositeLineProfile->get_IsStatisticalLowerTier();

				return bRetVal;
			}

			[param: MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				global::GDTAnalysis.CompositeLineProfileState state = CompositeLineProfileState;
				if( state != null)
					state.LowerTier.IsStatistical = value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>
		///True if the tolerance value for the lower tier is based on statistical tolerancing.
		///</summary>
		[Description("True if the tolerance value for the lower tier is based on statistical tolerancing.")]
		public unsafe bool IsDynamicProfileLowerTier
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]

			get 
			{
				// Reads the native dynamic profile flag for the lower tier, or false while
				// detached.
				global::GDTAnalysis.CGDTCompositeLineProfile* CGDTCompositeLineProfile;
				bool bRetVal = false;

				if( (CGDTCompositeLineProfile = m_pCGDTCompositeLineProfile) != null) 

					bRetVal = CGDTCompositeLineProfile->get_IsDynamicProfileLowerTier();

				return bRetVal;
			}

			[param: MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				global::GDTAnalysis.CompositeLineProfileState state = CompositeLineProfileState;
				if( state != null)
					state.LowerTier.IsDynamicProfile = value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}

		}

		/// <summary>
		///True if tangent plane is specified for lower tier.
		///</summary>
		[Description("True if tangent plane is specified for lower tier.")]
		public unsafe bool IsTangentPlaneLowerTier
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]

			get 
			{
				global::GDTAnalysis.CGDTCompositeLineProfile* CGDTCompositeLineProfile;
				bool bRetVal = false;

				if( (CGDTCompositeLineProfile = m_pCGDTCompositeLineProfile) != null) 

					bRetVal = CGDTCompositeLineProfile->get_IsTangentPlaneLowerTier();

				return bRetVal;
			}

			[param: MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				global::GDTAnalysis.CompositeLineProfileState state = CompositeLineProfileState;
				if( state != null)
					state.LowerTier.IsTangentPlane = value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}

		}

		/// <summary>
		/// The state of the attached native composite line profile, null while detached.
		/// </summary>
		private unsafe global::GDTAnalysis.CompositeLineProfileState CompositeLineProfileState
		{
			// The setters and SetSubsequentLowerTier take a null result to mean detached and skip
			// the write.
			get { return Module1.GetState<global::GDTAnalysis.CompositeLineProfileState>(m_pCGDTCompositeLineProfile); }
		}

		/// <summary>
		///Method to set the subsequent lower tiers, null to clear them.
		///</summary>
		[Description("Method to set the subsequent lower tiers, null to clear them.")]
		public void SetSubsequentLowerTier(CompositeLineProfileSubsequentTierCollection tiers)
		{
			// Stored before the detached check, so the collection is still saved by
			// GetRelatedObjects when no native object exists.
			m_pSubsequentTierCollection = tiers;
			global::GDTAnalysis.CompositeLineProfileState state = CompositeLineProfileState;
			if( state == null) return;
			// The native composite profile gets the tiers' native objects, in order.
			state.SubsequentTiers.Clear();
			// A null collection leaves the native list empty. Null entries and entries without a
			// TierState are skipped, so three tiers with a null middle one give two native tiers,
			// still in order.
			for( int i = 0; (tiers != null) && (i < tiers.Count); i++)
			{
				global::GDTAnalysis.ProfileTierState tier = (tiers[i] != null) ? tiers[i].TierState : null;
				if( tier != null) state.SubsequentTiers.Add(tier);
			}
			// Raised only when attached, unlike the property setters, which raise their event even
			// while detached.
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
		}

		/* method */

		/// <summary>
		///Returns if the planar zone vector is required to be set for feature/tolerance zone shape.
		///</summary>
		[Description("Returns if the planar zone vector is required to be set for feature/tolerance zone shape.")]
		public unsafe GdtAnnotation.GdtDirectionVectorSpecification IsPlanarZoneVectorRequired()
		{ 
			global::GDTAnalysis.CGDTCompositeLineProfile* CGDTCompositeLineProfile;  
			// Zero is returned while detached and cast to the enum like any native result.
			int eRetVal = 0;

			if( (CGDTCompositeLineProfile = m_pCGDTCompositeLineProfile) != null) 

				eRetVal = CGDTCompositeLineProfile->IsPlanarZoneVectorRequired();

			return (GdtAnnotation.GdtDirectionVectorSpecification)eRetVal;
		}

		/// <summary>
		///A string describing the object type.
		///</summary>
		[Description("A string describing the object type")]
		public override string ToString()
		{
			// The text comes from the resource table, so it follows the loaded resources rather
			// than a fixed literal.
			return Module1.ResourceString("IDS_COMPOSITELINEPROFILE");
		}

		/* IGdtPersistance support */

		[ComVisible(false)]
		public override int GetVersion()
		{
			// Same static value that LoadObject requires.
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
			// Flags are saved as 1 or 0 and the enum as its int value; these names must match the
			// ones LoadObject searches for.
			GdtPersistancePairCollection integers = base.GetIntegers();

			integers.Add(new GdtPersistancePair("PrimaryInLowerTier",(PrimaryInLowerTier)?1:0));
			integers.Add(new GdtPersistancePair("SecondaryInLowerTier",(SecondaryInLowerTier)?1:0));
			integers.Add(new GdtPersistancePair("TertiaryInLowerTier",(TertiaryInLowerTier)?1:0));
			integers.Add(new GdtPersistancePair("IsStatisticalLowerTier",(IsStatisticalLowerTier)?1:0));
			integers.Add(new GdtPersistancePair("CrossSectionTechnique",(int)CrossSectionTechnique));
			integers.Add(new GdtPersistancePair("IsDynamicProfileLowerTier",(IsDynamicProfileLowerTier)?1:0));
			integers.Add(new GdtPersistancePair("IsTangentPlaneLowerTier",(IsTangentPlaneLowerTier)?1:0));

			return integers;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection doubles = base.GetDoubles();
				
			// Appended to the base doubles under names that LoadObject matches exactly.
			doubles.Add(new GdtPersistancePair("ToleranceLowerTier",ToleranceLowerTier));
			doubles.Add(new GdtPersistancePair("OuterToleranceValueLowerTier",OuterToleranceValueLowerTier));
			doubles.Add(new GdtPersistancePair("CrossSectionCriteria",CrossSectionCriteria));

			return doubles;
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
			GdtPersistancePairCollection rel = base.GetRelatedObjects();

			// PlanarZoneVector and AxisPoint are always written, while SubsequentTiers is written
			// only when a collection has been set.
			rel.Add(new GdtPersistancePair("PlanarZoneVector",GetPlanarZoneVector()));

			CompositeLineProfileSubsequentTierCollection coll = m_pSubsequentTierCollection;

			if( coll!=null)
			{
				rel.Add(new GdtPersistancePair("SubsequentTiers",coll));
			}

			rel.Add(new GdtPersistancePair("AxisPoint",GetAxisPoint()));

			return rel;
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
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version,GdtPersistancePairCollection integers,GdtPersistancePairCollection doubles,GdtPersistancePairCollection strings,GdtPersistancePairCollection features,GdtPersistancePairCollection annotations,GdtPersistancePairCollection relatedobjects)
		{
			// The version is checked before the base loads, so a mismatch fails without changing
			// anything.
			if( version!=m_version) return false;

			if( !base.LoadObject(version,integers,doubles,strings,features,annotations,relatedobjects)) return false;

			// Counts recognized names so each scan can stop once all its names are found; a
			// repeated name also counts, so repeats can end a scan early.
			int nMatched = 0;

			int i;

			for(i=0;(doubles!=null)&&(i<doubles.Count);i++)
			{
				GdtPersistancePair pair = doubles[i];
				
				if( pair.Name.CompareTo("ToleranceLowerTier")==0) 
				{
					nMatched++;

					// Unboxing to double throws InvalidCastException if the pair holds a boxed
					// value of another type.
					ToleranceLowerTier = (double)pair.NamedObject;
				}
				else if( pair.Name.CompareTo("OuterToleranceValueLowerTier")==0)
				{
					nMatched++;
					
					OuterToleranceValueLowerTier = (double)pair.NamedObject;

				}
				else if( pair.Name.CompareTo("CrossSectionCriteria")==0)
				{
					nMatched++;
					
					CrossSectionCriteria = (double)pair.NamedObject;
				}

				if( nMatched>=3) break;
			}
			
			// Reset for the integer scan, which looks for seven names.
			nMatched = 0;

			for(i=0;(integers!=null)&&(i<integers.Count);i++)
			{
				GdtPersistancePair pair = integers[i];
				
				if( pair.Name.CompareTo("PrimaryInLowerTier")==0) 
				{
					nMatched++;

					// Any nonzero value loads as true, so 1 and -1 both give true.
					PrimaryInLowerTier = (((int)pair.NamedObject)!=0)?true:false;
				}
				else if( pair.Name.CompareTo("SecondaryInLowerTier")==0)
				{
					nMatched++;
					
					SecondaryInLowerTier = (((int)pair.NamedObject)!=0)?true:false;

				}
				else if( pair.Name.CompareTo("TertiaryInLowerTier")==0)
				{
					nMatched++;
					
					TertiaryInLowerTier = (((int)pair.NamedObject)!=0)?true:false;
				}
				else if( pair.Name.CompareTo("IsStatisticalLowerTier")==0)
				{
					nMatched++;
					
					IsStatisticalLowerTier = (((int)pair.NamedObject)!=0)?true:false;
				}
				else if( pair.Name.CompareTo("CrossSectionTechnique")==0)
				{
					nMatched++;
					
					// The saved int value is cast back to the cross section technique enum.
					CrossSectionTechnique = (GdtLineProfile.GdtLineProfileCrossSectionTech)(int)pair.NamedObject;
				}
				else if( pair.Name.CompareTo("IsDynamicProfileLowerTier")==0)
				{
					nMatched++;

					IsDynamicProfileLowerTier = (((int)pair.NamedObject)!=0)?true:false;
				}
				else if( pair.Name.CompareTo("IsTangentPlaneLowerTier")==0)
				{
					nMatched++;

					IsTangentPlaneLowerTier = (((int)pair.NamedObject)!=0)?true:false;
				}

				if( nMatched>=7) break;
			}

			// Reset for the related objects scan. The as casts turn an object of another type into
			// null, and for SubsequentTiers that null clears the tiers.
			nMatched = 0;

			for(i=0;(relatedobjects!=null)&&(i<relatedobjects.Count);i++)
			{
				GdtPersistancePair pair = relatedobjects[i];
				
				if( pair.Name.CompareTo("PlanarZoneVector")==0) 
				{
					nMatched++;

					SetPlanarZoneVector(pair.NamedObject as GeoUnitVector);
				}
				else if( pair.Name.CompareTo("SubsequentTiers")==0)
				{
					nMatched++;
					
					SetSubsequentLowerTier(pair.NamedObject as CompositeLineProfileSubsequentTierCollection);

				}
				else if( pair.Name.CompareTo("AxisPoint")==0)
				{
					nMatched++;

					SetAxisPoint(pair.NamedObject as GeoPoint);
				}

				if( nMatched>=3) break;
			}

			// Succeeds even when names are missing; properties without a saved pair keep their
			// current values.
			return true;
		}

		/* cleanup */

		private void ReleaseManaged()
		{
			// Only releases the native object, so the disposing and finalizing paths free it the
			// same way.
			ReleaseNative();
		}

		/// <summary>
		/// Releases the native composite line profile with the size it was allocated with.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			// The field is cleared before the release, so later getters see a detached object.
			global::GDTAnalysis.CGDTCompositeLineProfile* p = m_pCGDTCompositeLineProfile;
			m_pCGDTCompositeLineProfile = null;
			// The size must match the 1760 bytes allocated in the constructor.
			Module1.ReleaseObject(p, 1760);
		}

		/// <summary>
		/// Both branches release the native object, and the finally blocks dispose the base even if
		/// that release throws.
		/// </summary>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if( disposing)
			{
				try
				{
					ReleaseManaged();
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
					ReleaseNative();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}

	/// <summary>
	///A collection of CompositeLineProfileSubsequentTier objects returned from a GdtCompositeLineProfile.
	///</summary>
	[ComVisible(true)]
	[Guid("67BE9997-78BF-4c90-BCB7-5B8B94EDF5C0")]
	[CLSCompliant(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("A collection of CompositeLineProfileSubsequentTier objects returned from a GdtCompositeLineProfile.")]
	public class CompositeLineProfileSubsequentTierCollection : System.Collections.CollectionBase, IGdtPersistance
	{
		/// <summary>
		/// Format version of the collection, checked by its LoadObject.
		/// </summary>
		private static int m_version = 1;

		/* indexer */

		public virtual CompositeLineProfileSubsequentTier this[int index]
		{
			get { 
				// The indexer and the methods below work on InnerList directly, which bypasses the
				// CollectionBase OnInsert, OnSet and OnRemove hooks.
				return(CompositeLineProfileSubsequentTier)(InnerList[index]);
			}

			set { 
				InnerList[index] = value;
			}
		}

		/* methods */

		/// <summary>
		///Adds a composite position tier to the collection.
		///</summary>
		[Description("Adds a composite position tier to the collection.")]
		public int Add(CompositeLineProfileSubsequentTier tier)
		{
			// Returns the index at which the tier was appended.
			return(InnerList.Add(tier));
		}

		/// <summary>
		///Copies a composite position tier to the specified index.
		///</summary>
		[Description("Copies a composite position tier to the specified index.")]
		public void CopyTo(CompositeLineProfileSubsequentTierCollection tiers,int index)
		{
			int i;

			// The temporary array is sized Count+index, or tiers.Count when larger, so it holds this
			// collection's items at index onward, with slots 0..index-1 taken from tiers; tiers
			// entries from index on are overwritten. Example: Count 3, index 2 gives 5 slots,
			// tiers[0..1] then this[0..2].
			Array temp = Array.CreateInstance(typeof(CompositeLineProfileSubsequentTier),Math.Max(tiers.Count,Count+index));

			for( i=0;i<tiers.Count;i++)
			{
				temp.SetValue(tiers[i],i);
			}

			// Writes this collection's items into the temporary array starting at index, over any
			// tiers entries copied there.
			List.CopyTo(temp,index);

			// The target is rebuilt from the temporary array, so afterwards it holds exactly its
			// items, with any null slots added as null when tiers had fewer than index items.
			tiers.Clear();

			for( i=0;i<temp.Length;i++)
			{
				tiers.Add((CompositeLineProfileSubsequentTier)temp.GetValue(i));
			}
		}

		/// <summary>
		///Returns the index for a composite position tier index.
		///</summary>
		[Description("Returns the index for a composite position tier index.")]
		public int IndexOf(CompositeLineProfileSubsequentTier value)
		{
			// Returns -1 when the tier is not in the list.
			return(InnerList.IndexOf(value));
		}

		/// <summary>
		///Inserts a composite position tier at the specified index.
		///</summary>
		[Description("Inserts a composite position tier at the specified index.")]
		public void Insert(int index,CompositeLineProfileSubsequentTier value)
		{
			// An index equal to Count appends at the end.
			InnerList.Insert(index,value);
		}

		/// <summary>
		///True if the composite position tier index is contained in the collection.
		///</summary>
		[Description("True if the composite position tier index is contained in the collection.")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public bool Contains(CompositeLineProfileSubsequentTier value)
		{	
			return(InnerList.Contains(value));
		}

		/// <summary>
		///Removes a composite position tier from the collection.
		///</summary>
		[Description("Removes a composite position tier from the collection.")]
		public void Remove(CompositeLineProfileSubsequentTier value)
		{
			// Removes only the first matching entry and does nothing when the tier is absent.
			InnerList.Remove(value);
		}

		[ComVisible(false)]
		public virtual int GetVersion()
		{
			return m_version;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetStrings()
		{
			// The collection saves no strings, integers, doubles, features or annotations; all of
			// its content goes through related objects.
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetIntegers()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetDoubles()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetFeatures()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetAnnotations()
		{
			return new GdtPersistancePairCollection();
		}

		/// <summary>
		/// The tiers are saved as related objects, in list order, which is where LoadObject reads
		/// them.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection pairs = new GdtPersistancePairCollection();
			for( int i = 0; i < Count; i++)
			{
				// Every entry is written under the same name, null entries included.
				pairs.Add(new GdtPersistancePair("SubsequentTier", this[i]));
			}
			return pairs;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// Passes the list through unchanged because the collection references no features.
			return current;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return current;
		}

		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool LoadObject(int version,GdtPersistancePairCollection integers,GdtPersistancePairCollection doubles,GdtPersistancePairCollection strings,GdtPersistancePairCollection features,GdtPersistancePairCollection annotations,GdtPersistancePairCollection relatedobjects)
		{
			// Any version other than m_version fails before anything is added.
			if( version!=m_version) return false;

			// Every pair with a non-null object is added whatever its name, and the direct cast
			// throws InvalidCastException for other types. Null entries saved by GetRelatedObjects
			// are dropped here, so the count can shrink.
			for(int i = 0;(relatedobjects!=null)&&(i<relatedobjects.Count);i++)
			{
				GdtPersistancePair pair = relatedobjects[i];
				
				if( pair.NamedObject!=null)
				{
					CompositeLineProfileSubsequentTier member = (CompositeLineProfileSubsequentTier)pair.NamedObject;

					if( member!=null) Add(member);
					
				}
			}

			// Existing entries are not cleared first, so loading into a non-empty collection
			// appends to it.
			return true;
		}
	}
}
