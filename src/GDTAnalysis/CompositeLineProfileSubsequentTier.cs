using System;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// An object containing the definition of a subsequent tier.
	/// </summary>
	[ComVisible(true)]
	[Guid("C3772A7D-E50A-415b-AB95-6110F3C26C14")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[System.ComponentModel.Description("An object containing the definition of a subsequent tier.")]
	[CLSCompliant(true)] 
	public partial class CompositeLineProfileSubsequentTier : IGdtPersistance, IDisposable
	{
					
		private unsafe CCompositeLineProfileSubsequentTier* m_pCCompositeLineProfileSubsequentTier;
		private static int m_version = 1;
		/// <summary>
		/// CTOR to create internal object.
		/// </summary>
		public unsafe CompositeLineProfileSubsequentTier()
		{
			// The native object is placed in 160 bytes of unmanaged memory and constructed in
			// place, so this size must cover the native type.
			CCompositeLineProfileSubsequentTier* p = (CCompositeLineProfileSubsequentTier*)Marshal.AllocHGlobal(160);
			bool constructed = false;
			try
			{
				if (p != null)
				{
					// Construct returns the pointer that is kept, so the field holds whatever the
					// native constructor hands back.
					p = p->Construct();
				}
				constructed = true;
			}
			finally
			{
				// If Construct throws, the raw block is freed here so the failed allocation does
				// not leak; on success ownership passes to the field.
				if (!constructed)
				{
					Marshal.FreeHGlobal((IntPtr)p);
				}
			}
			m_pCCompositeLineProfileSubsequentTier = p;
		}
        #region Properties
		/// <summary>
		/// True if the primary datum is repeated in the subsequent lower tier.
		/// </summary>
		[System.ComponentModel.Description("True if the primary datum is repeated in the subsequent lower tier.")]
		public unsafe bool Primary
		{
			[return:MarshalAs(UnmanagedType.VariantBool)]
			get			
			{
				
				CCompositeLineProfileSubsequentTier* p;
				bool b = false;
				p = m_pCCompositeLineProfileSubsequentTier;
				if (p != null)
				{
					b = p->get_Primary();
				}
				return b;
			}
			[param:MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				global::GDTAnalysis.ProfileTierState state = TierState;
				if (state != null)
				{
					state.Primary = value;
				}
			}
		}
		/// <summary>
		/// True if the secondary datum is repeated in the subsequent lower tier.
		/// </summary>
		[System.ComponentModel.Description("True if the secondary datum is repeated in the subsequent lower tier.")]
		public unsafe bool Secondary
		{
			[return:MarshalAs(UnmanagedType.VariantBool)]
			get			
			{
				
				CCompositeLineProfileSubsequentTier* p;
				bool b = false;
				p = m_pCCompositeLineProfileSubsequentTier;
				if (p != null)
				{
					b = p->get_Secondary();
				}
				return b;
			}
			[param:MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				global::GDTAnalysis.ProfileTierState state = TierState;
				if (state != null)
				{
					state.Secondary = value;
				}
			}
		}
		/// <summary>
		/// True if the tertiary datum is repeated in the subsequent lower tier.
		/// </summary>
		[System.ComponentModel.Description("True if the tertiary datum is repeated in the subsequent lower tier.")]
		public unsafe bool Tertiary
		{
			[return:MarshalAs(UnmanagedType.VariantBool)]
			get			
			{
				
				CCompositeLineProfileSubsequentTier* p;
				bool b = false;
				p = m_pCCompositeLineProfileSubsequentTier;
				if (p != null)
				{
					b = p->get_Tertiary();
				}
				return b;
			}
			[param:MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				global::GDTAnalysis.ProfileTierState state = TierState;
				if (state != null)
				{
					state.Tertiary = value;
				}
			}
		}
		/// <summary>
		/// True if the tolerance value for the subsequent lower tier is based on statistical tolerancing.
		/// </summary>
		[System.ComponentModel.Description("True if the tolerance value for the subsequent lower tier is based on statistical tolerancing.")]
		public unsafe bool IsStatistical
		{
			[return:MarshalAs(UnmanagedType.VariantBool)]
			get			
			{
				
				CCompositeLineProfileSubsequentTier* p;
				// With no internal object this getter reports true rather than false, so a tier
				// that failed to build still reads as statistical.
				bool b = true;
				p = m_pCCompositeLineProfileSubsequentTier;
				if (p != null)
				{
					b = p->get_IsStatistical();
				}
				return b;
			}
			[param:MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				global::GDTAnalysis.ProfileTierState state = TierState;
				if (state != null)
				{
					state.IsStatistical = value;
				}
			}
		}
		/// <summary>
		/// True if the tolerance value for the subsequent lower tier is dynamic profile.
		/// </summary>
		[System.ComponentModel.Description("True if the tolerance value for the subsequent lower tier is dynamic profile.")]
		public unsafe bool IsDynamicProfile
		{
			[return:MarshalAs(UnmanagedType.VariantBool)]
			get			
			{
				
				CCompositeLineProfileSubsequentTier* p;
				// As with IsStatistical, the fallback with no internal object is true.
				bool b = true;
				p = m_pCCompositeLineProfileSubsequentTier;
				if (p != null)
				{
					b = p->get_IsDynamicProfile();
				}
				return b;
			}
			[param:MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				global::GDTAnalysis.ProfileTierState state = TierState;
				if (state != null)
				{
					state.IsDynamicProfile = value;
				}
			}
		}
		/// <summary>
		/// True if tangent plane is specified.
		/// </summary>
		[System.ComponentModel.Description("True if tangent plane is specified.")]
		public unsafe bool IsTangentPlane
		{
			[return:MarshalAs(UnmanagedType.VariantBool)]
			get			
			{
				
				CCompositeLineProfileSubsequentTier* p;
				bool b = false;
				p = m_pCCompositeLineProfileSubsequentTier;
				if (p != null)
				{
					b = p->get_IsTangentPlane();
				}
				return b;
			}
			[param:MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				global::GDTAnalysis.ProfileTierState state = TierState;
				if (state != null)
				{
					state.IsTangentPlane = value;
				}
			}
		}
		/// <summary>
		/// The state of the internal object, null while there is none.
		/// </summary>
		internal unsafe global::GDTAnalysis.ProfileTierState TierState
		{
			get { return Module1.GetState<global::GDTAnalysis.ProfileTierState>(m_pCCompositeLineProfileSubsequentTier); }
		}
		/// <summary>
		/// The tolerance value of the subsequent lower tier.
		/// </summary>
		[System.ComponentModel.Description("The tolerance value of the subsequent lower tier.")]
		public double Tolerance
		{
			get
			{
				global::GDTAnalysis.ProfileTierState state = TierState;
				return state != null ? state.Tolerance : 0.0;
			}
			set
			{
				global::GDTAnalysis.ProfileTierState state = TierState;
				if (state != null)
				{
					state.Tolerance = value;
				}
			}
		}
		/// <summary>
		/// The outer (unequally disposed) tolerance value of the subsequent lower tier.
		/// </summary>
		[System.ComponentModel.Description("The outer (unequally disposed) tolerance value of the subsequent lower tier.")]
		public double OuterToleranceValue
		{
			get
			{
				global::GDTAnalysis.ProfileTierState state = TierState;
				return state != null ? state.OuterToleranceValue : 0.0;
			}
			set
			{
				global::GDTAnalysis.ProfileTierState state = TierState;
				if (state != null)
				{
					state.OuterToleranceValue = value;
				}
			}
		}
		#endregion
		#region IGdtPersistance Members

		/// <summary>
		/// Returns the version of the object.	
		/// </summary>
		[ComVisible(false)]
		public virtual int GetVersion()
		{
			return m_version;
		}

		/// <summary>
		/// This function returns the collection of String Name-Value pairs for the object.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetStrings()
		{
			GdtPersistancePairCollection coll = new GdtPersistancePairCollection();
			return coll;
		}

		/// <summary>
		/// This function returns the collection of Integer Name-Value pairs.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection coll = new GdtPersistancePairCollection();
			System.ValueType val;
			// Flags are saved as 1 or 0 under fixed names, and LoadObject must match these names
			// exactly.
			val = Primary?1:0;
			coll.Add(new GdtPersistancePair("Primary",val));
			val = Secondary?1:0;

			coll.Add(new GdtPersistancePair("Secondary",val));
			val = Tertiary?1:0;

			coll.Add(new GdtPersistancePair("Tertiary",val));
			val = IsStatistical? 1: 0;

			coll.Add(new GdtPersistancePair("IsStatistical",val));
			val = IsDynamicProfile? 1:0;

			coll.Add(new GdtPersistancePair("IsDynamicProfile",val));
			val = IsTangentPlane? 1:0;

			coll.Add(new GdtPersistancePair("IsTangentPlane",val));

			return coll;
		}

		/// <summary>
		/// This function returns the collection of Double real Name-Value pairs.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection coll = new GdtPersistancePairCollection();
			System.ValueType val;
			// Tolerance and OuterToleranceValue are saved as doubles and are cast back with
			// (double) on load, so the stored values must stay boxed doubles.
			val = this.Tolerance;
			coll.Add(new GdtPersistancePair("Tolerance",val));
			val = this.OuterToleranceValue;
			coll.Add(new GdtPersistancePair("OuterToleranceValue",val));


			return coll;
		}

		/// <summary>
		/// This function returns the collection of Features pairs.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetFeatures()
		{
			GdtPersistancePairCollection coll = new GdtPersistancePairCollection();
			return coll;
		}

		/// <summary>
		/// This function returns the collection of Annotations pairs.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetAnnotations()
		{
			GdtPersistancePairCollection coll = new GdtPersistancePairCollection();
			return coll;
		}

		/// <summary>
		/// This function returns the collection of Related Object (other classes) pairs.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection coll = new GdtPersistancePairCollection();
			return coll;
		}

		/// <summary>
		/// This function is to be  used to replace pairs of value types with actual references to the information they term.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return current;
		}

		/// <summary>
		/// This function is to be  used to replace pairs of value types with actual references to the information they term.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return current;
		}

		/// <summary>
		/// Loads the object from the collection of parameters.
		/// </summary>
		[ComVisible(false)]
		[return:MarshalAs(UnmanagedType.U1)]
		public virtual bool LoadObject(
			int version, 
			GdtPersistancePairCollection integers, 
			GdtPersistancePairCollection doubles, 
			GdtPersistancePairCollection strings, 
			GdtPersistancePairCollection features, 
			GdtPersistancePairCollection annotations, 
			GdtPersistancePairCollection relatedobjects)
		{
			// Only data saved at the same version loads; any other version returns false and
			// leaves the object unchanged.
			if (version != m_version)    
				return false;

			int cnt;
			GdtPersistancePair pp;
			int i;
			cnt = 0;
			if (doubles != null)
			{
				i = 0;
				while (i < doubles.Count)
				{
					pp = doubles[i];
					// Name matching is exact and ordinal-free through CompareTo, so a name that
					// differs in case is skipped.
					if (pp.Name.CompareTo("Tolerance") == 0)
					{
						cnt += 1;
						Tolerance = (double) pp.NamedObject;

					} 
					else if(pp.Name.CompareTo("OuterToleranceValue") == 0)
					{
						cnt += 1;
						OuterToleranceValue = (double) pp.NamedObject;
					}
	
					i+=1;
					// The scan stops once two matches are counted, so if a name repeats before the
					// other appears, the later copy wins and the scan may end early.
					if (cnt >= 2)
						break;
				}	
			}
			// The counter is reset so integer matches are counted apart from the doubles.
			cnt = 0;
			if (integers != null)
			{
				i = 0;
				while (i < integers.Count)
				{
					pp = integers[i];
					if (pp.Name.CompareTo("Primary") == 0)
					{
						cnt+=1;
						// Any nonzero stored value reads as true, for example 2 loads the same as
						// 1.
						Primary = ((int) pp.NamedObject == 0) ? false:true;
					} 
					else if(pp.Name.CompareTo("Secondary") == 0)
					{
						cnt+=1;
						Secondary = ((int) pp.NamedObject == 0) ? false:true;

					}
					else if(pp.Name.CompareTo("Tertiary") == 0)
					{
						cnt+=1;
						Tertiary = ((int) pp.NamedObject == 0) ? false:true;
					}
					else if(pp.Name.CompareTo("IsStatistical") == 0)
					{
						cnt+=1;
						IsStatistical = ((int) pp.NamedObject == 0) ? false:true;
					}
					else if(pp.Name.CompareTo("IsDynamicProfile") == 0)
					{
						cnt+=1;
						IsDynamicProfile = ((int) pp.NamedObject == 0) ? false:true;
					}
					else if(pp.Name.CompareTo("IsTangentPlane") == 0)
					{

						IsTangentPlane = ((int) pp.NamedObject == 0) ? false:true;
						cnt+=1;
					}	
					i+=1;
					// Six matches end the scan; pairs with other names are passed over without
					// error.
					if (cnt >= 6)
						break;
				}
			}

		
		

			// Success is reported even when some or all named pairs are absent; missing values
			// keep what the object already held.
			return true;
		}
		
		/// <summary>
		/// Returns a pointer to the internal object.	
		/// </summary>
		[ComVisible(false)]
		public unsafe CCompositeLineProfileSubsequentTier* GetInternalObject()
		{
			return m_pCCompositeLineProfileSubsequentTier;
		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// This is the executes the destructor.  Internal variables are deleted, and internal cleanup is handling.	
		/// </summary>
		private void CleanUp()
		{
			ReleaseInternal();
		}
		/// <summary>
		/// Releases the internal object with the size it was allocated with (AllocHGlobal, 160
		/// bytes).
		/// </summary>
		private unsafe void ReleaseInternal()
		{
			CCompositeLineProfileSubsequentTier* p = m_pCCompositeLineProfileSubsequentTier;
			m_pCCompositeLineProfileSubsequentTier = null;
			Module1.ReleaseObject(p, 160);
		}
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
		{
			
			// Both branches end up in ReleaseInternal, so disposing and finalizing release the
			// same state.
			if (disposing)
			{
				CleanUp();
			}
			else
			{
				ReleaseInternal();
			}
		}

		/// <summary>
		/// Releases the internal object.
		/// </summary>
		public void Dispose()
		{
			// This object will be cleaned up by the Dispose method.
			// Therefore, you should call GC.SupressFinalize to
			// take this object off the finalization queue 
			// and prevent finalization code for this object
			// from executing a second time.
			Dispose(true);
			// Suppressing finalization after an explicit Dispose keeps the release from running a
			// second time.
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
