/*
 * Wraps a 184-byte native composite-profile subsequent-tier object and exposes its datum-repeat
 * flags, tolerance-mode flags and four tolerance values as properties that are persisted through
 * IGdtPersistance. The boolean getters read the native instance directly. Every setter, and both
 * directions of the double properties, go through the ProfileTierState returned by TierState. So a
 * missing native instance makes reads return defaults and writes do nothing. GetIntegers and
 * GetDoubles save the seven flags as 1/0 integers and the four doubles under fixed names, and
 * LoadObject reads those same names back. Dispose releases the native block and clears the
 * pointer.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// An object containing the definition of a subsequent tier.
	/// </summary>
	[Guid("B2C3920C-4D36-473a-91EC-BDA4AEBB03C6")]
	[ComVisible(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("An object containing the definition of a subsequent tier.")]
	[CLSCompliant(true)]
	public partial class CompositeSurfaceProfileSubsequentTier : IGdtPersistance, IDisposable
    {
		/// <summary>
		/// Owned native instance, allocated in the constructor as a 184-byte block and released
		/// with the same size by ReleaseUnmanaged. It is null when allocation returned null or
		/// after disposal, which is the case every getter checks for.
		/// </summary>
		private unsafe CCompositeSurfaceProfileSubsequentTier* m_pCCompositeSurfaceProfileSubsequentTier;
		/// <summary>
		/// LoadObject compares the incoming version with the literal 1, not with this field, so the
		/// two must be kept equal.
		/// </summary>
		private static int m_version = 1;

		/// <summary>
		/// Constructor.
		/// </summary>
		public unsafe CompositeSurfaceProfileSubsequentTier()
		{
			// The block is allocated first and then constructed in place. If allocation returns
			// null, the field stays null and the object works only with defaults.
			CCompositeSurfaceProfileSubsequentTier* pUnmanaged = (CCompositeSurfaceProfileSubsequentTier*)Module1.@new(184UL);
			// Set only after construction returns, so the finally below frees the raw block
			// exactly when ConstructCCompositeSurfaceProfileSubsequentTier throws. On success,
			// ownership has passed to the field.
			bool exceptionCaught = false;
			try
			{
				this.m_pCCompositeSurfaceProfileSubsequentTier = ((pUnmanaged != null) ? Module1.ConstructCCompositeSurfaceProfileSubsequentTier(pUnmanaged) : null);
				exceptionCaught = true;
			}
			finally
			{
				if (!exceptionCaught)
					Module1.delete(pUnmanaged, 184UL);
			}
		}

		/// <summary>
		/// True if the primary datum is repeated in the subsequent lower tier.
		/// </summary>
		[Description("True if the primary datum is repeated in the subsequent lower tier.")]
		public unsafe bool Primary
		{
			// Reads the native field directly and reports false when there is no native instance.
			[return: MarshalAs(UnmanagedType.VariantBool)] get
			{
				CCompositeSurfaceProfileSubsequentTier* pCCompositeSurfaceProfileSubsequentTier = this.m_pCCompositeSurfaceProfileSubsequentTier;
				bool result = false;
				if (pCCompositeSurfaceProfileSubsequentTier != null)
				{
					result = pCCompositeSurfaceProfileSubsequentTier->Primary;
				}
				return result;
			}
			// Writes go through TierState rather than the pointer. When TierState is null the
			// assignment is dropped with no error, and LoadObject still reports success.
			[param: MarshalAs(UnmanagedType.VariantBool)] set
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				if (state != null)
				{
					state.Primary = value;
				}
			}
		}

		/// <summary>
		/// True if the secondary datum is repeated in the subsequent lower tier.
		/// </summary>
		[Description("True if the secondary datum is repeated in the subsequent lower tier.")]
		public unsafe bool Secondary
		{
			[return: MarshalAs(UnmanagedType.VariantBool)] get
			{
				CCompositeSurfaceProfileSubsequentTier* pCCompositeSurfaceProfileSubsequentTier = this.m_pCCompositeSurfaceProfileSubsequentTier;
				bool result = false;
				if (pCCompositeSurfaceProfileSubsequentTier != null)
				{
					result = pCCompositeSurfaceProfileSubsequentTier->Secondary;
				}
				return result;
			}
			[param: MarshalAs(UnmanagedType.VariantBool)] set
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				if (state != null)
				{
					state.Secondary = value;
				}
			}
		}

		/// <summary>
		/// True if the tertiary datum is repeated in the subsequent lower tier.
		/// </summary>
		[Description("True if the tertiary datum is repeated in the subsequent lower tier.")]
		public unsafe bool Tertiary
		{
			[return: MarshalAs(UnmanagedType.VariantBool)] get
			{
				CCompositeSurfaceProfileSubsequentTier* pCCompositeSurfaceProfileSubsequentTier = this.m_pCCompositeSurfaceProfileSubsequentTier;
				bool result = false;
				if (pCCompositeSurfaceProfileSubsequentTier != null)
				{
					result = pCCompositeSurfaceProfileSubsequentTier->Tertiary;
				}
				return result;
			}
			[param: MarshalAs(UnmanagedType.VariantBool)] set
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				if (state != null)
				{
					state.Tertiary = value;
				}
			}
		}

		/// <summary>
		/// True if the tolerance value for the subsequent lower tier is based on statistical tolerancing.
		/// </summary>
		[Description("True if the tolerance value for the subsequent lower tier is based on statistical tolerancing.")]
		public unsafe bool IsStatistical
		{
			[return: MarshalAs(UnmanagedType.VariantBool)] get
			{
				CCompositeSurfaceProfileSubsequentTier* pCCompositeSurfaceProfileSubsequentTier = this.m_pCCompositeSurfaceProfileSubsequentTier;
				// Unlike most flags, this one reads as true when there is no native instance, so
				// GetIntegers on such an object saves IsStatistical as 1.
				bool result = true;
				if (pCCompositeSurfaceProfileSubsequentTier != null)
				{
					result = pCCompositeSurfaceProfileSubsequentTier->IsStatistical;
				}
				return result;
			}
			[param: MarshalAs(UnmanagedType.VariantBool)] set
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				if (state != null)
				{
					state.IsStatistical = value;
				}
			}
		}

		/// <summary>
		/// True if the tolerance value for the subsequent lower tier is per unit length.
		/// </summary>
		[Description("True if the tolerance value for the subsequent lower tier is per unit length.")]
		public unsafe bool IsPerUnitLength
		{
			[return: MarshalAs(UnmanagedType.VariantBool)] get
			{
				CCompositeSurfaceProfileSubsequentTier* pCCompositeSurfaceProfileSubsequentTier = this.m_pCCompositeSurfaceProfileSubsequentTier;
				bool result = false;
				if (pCCompositeSurfaceProfileSubsequentTier != null)
				{
					result = pCCompositeSurfaceProfileSubsequentTier->IsPerUnitLength;
				}
				return result;
			}
			[param: MarshalAs(UnmanagedType.VariantBool)] set
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				if (state != null)
				{
					state.IsPerUnitLength = value;
				}
			}
		}

		/// <summary>
		/// True if the tolerance value for the subsequent lower tier is dynamic profile.
		/// </summary>
		[Description("True if the tolerance value for the subsequent lower tier is dynamic profile.")]
		public unsafe bool IsDynamicProfile
		{
			[return: MarshalAs(UnmanagedType.VariantBool)] get
			{
				CCompositeSurfaceProfileSubsequentTier* pCCompositeSurfaceProfileSubsequentTier = this.m_pCCompositeSurfaceProfileSubsequentTier;
				// Also defaults to true without a native instance, matching IsStatistical. The
				// other five flags default to false.
				bool result = true;
				if (pCCompositeSurfaceProfileSubsequentTier != null)
				{
					result = pCCompositeSurfaceProfileSubsequentTier->IsDynamicProfile;
				}
				return result;
			}
			[param: MarshalAs(UnmanagedType.VariantBool)] set
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				if (state != null)
				{
					state.IsDynamicProfile = value;
				}
			}
		}

		/// <summary>
		/// True if tangent plane is specified.
		/// </summary>
		[Description("True if tangent plane is specified.")]
		public unsafe bool IsTangentPlane
		{
			[return: MarshalAs(UnmanagedType.VariantBool)] get
			{
				CCompositeSurfaceProfileSubsequentTier* pCCompositeSurfaceProfileSubsequentTier = this.m_pCCompositeSurfaceProfileSubsequentTier;
				bool result = false;
				if (pCCompositeSurfaceProfileSubsequentTier != null)
				{
					result = pCCompositeSurfaceProfileSubsequentTier->IsTangentPlane;
				}
				return result;
			}
			[param: MarshalAs(UnmanagedType.VariantBool)] set
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				if (state != null)
				{
					state.IsTangentPlane = value;
				}
			}
		}

		/// <summary>
		/// Returns the static version, 1, which is the only version LoadObject accepts.
		/// </summary>
		[ComVisible(false)]
		public virtual int GetVersion()
		{
			return CompositeSurfaceProfileSubsequentTier.m_version;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetStrings()
		{
			// The tier stores no strings. Like GetFeatures, GetAnnotations and GetRelatedObjects,
			// this returns a fresh empty collection on each call.
			return new GdtPersistancePairCollection();
		}

		/// <summary>
		/// The state of the unmanaged instance, null while there is none.
		/// </summary>
		internal unsafe global::GDTAnalysis.ProfileTierState TierState
		{
			// Looks up the state object for the current native pointer through Module1.GetState.
			// The four double properties and every setter depend on it, and a null result turns
			// reads into 0.0 and writes into no-ops.
			get { return Module1.GetState<global::GDTAnalysis.ProfileTierState>(this.m_pCCompositeSurfaceProfileSubsequentTier); }
		}

		/// <summary>
		/// The tolerance value of the subsequent lower tier.
		/// </summary>
		[Description("The tolerance value of the subsequent lower tier.")]
		public double Tolerance
		{
			get
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				// Unlike the boolean getters, the doubles are read through TierState as well, so
				// reads and writes use the same object.
				return (state != null) ? state.Tolerance : 0.0;
			}
			set
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				if (state != null)
				{
					state.Tolerance = value;
				}
			}
		}

		/// <summary>
		/// The outer (unequally disposed) tolerance value of the subsequent lower tier.
		/// </summary>
		[Description("The outer (unequally disposed) tolerance value of the subsequent lower tier.")]
		public double OuterToleranceValue
		{
			get
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				return (state != null) ? state.OuterToleranceValue : 0.0;
			}
			set
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				if (state != null)
				{
					state.OuterToleranceValue = value;
				}
			}
		}

		/// <summary>
		/// The length of each unit of the per unit length tolerance of the subsequent lower tier.
		/// </summary>
		[Description("The length of each unit of the per unit length tolerance of the subsequent lower tier.")]
		public double PerUnitLengthDistance
		{
			get
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				return (state != null) ? state.PerUnitLengthDistance : 0.0;
			}
			set
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				if (state != null)
				{
					state.PerUnitLengthDistance = value;
				}
			}
		}

		/// <summary>
		/// The step over, in percent of the unit length, between units of the per unit length tolerance of the subsequent lower tier.
		/// </summary>
		[Description("The step over, in percent of the unit length, between units of the per unit length tolerance of the subsequent lower tier.")]
		public double PerUnitLengthStepOverPercent
		{
			get
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				return (state != null) ? state.PerUnitLengthStepOverPercent : 0.0;
			}
			set
			{
				global::GDTAnalysis.ProfileTierState state = this.TierState;
				if (state != null)
				{
					state.PerUnitLengthStepOverPercent = value;
				}
			}
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetIntegers()
		{
			// Each flag becomes a boxed int under the property's own name, 1 for true and 0 for
			// false. For example, a tier with only Secondary and IsStatistical set yields
			// Primary=0, Secondary=1, Tertiary=0, IsStatistical=1 and 0 for the remaining three.
			GdtPersistancePairCollection pairCollection = new GdtPersistancePairCollection();
			bool flag = this.Primary;
			// Boxing through ValueType keeps an int, the exact type LoadObject unboxes with (int).
			// A boxed bool here would make that cast throw InvalidCastException.
			ValueType value = flag ? 1 : 0;
			pairCollection.Add(new GdtPersistancePair("Primary", value));
			flag = this.Secondary;
			value = (flag ? 1 : 0);
			pairCollection.Add(new GdtPersistancePair("Secondary", value));
			flag = this.Tertiary;
			value = (flag ? 1 : 0);
			pairCollection.Add(new GdtPersistancePair("Tertiary", value));
			flag = this.IsStatistical;
			value = (flag ? 1 : 0);
			pairCollection.Add(new GdtPersistancePair("IsStatistical", value));
			flag = this.IsPerUnitLength;
			value = (flag ? 1 : 0);
			pairCollection.Add(new GdtPersistancePair("IsPerUnitLength", value));
			flag = this.IsDynamicProfile;
			value = (flag ? 1 : 0);
			pairCollection.Add(new GdtPersistancePair("IsDynamicProfile", value));
			flag = this.IsTangentPlane;
			value = (flag ? 1 : 0);
			pairCollection.Add(new GdtPersistancePair("IsTangentPlane", value));
			return pairCollection;
        }

        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetDoubles()
        {
            // The four values LoadObject reads back, under the same names.
            GdtPersistancePairCollection pairCollection = new GdtPersistancePairCollection();
            // Values are boxed doubles, matching the (double) unboxing in LoadObject.
            pairCollection.Add(new GdtPersistancePair("Tolerance", this.Tolerance));
            pairCollection.Add(new GdtPersistancePair("OuterToleranceValue", this.OuterToleranceValue));
            pairCollection.Add(new GdtPersistancePair("PerUnitLengthDistance", this.PerUnitLengthDistance));
            pairCollection.Add(new GdtPersistancePair("PerUnitLengthStepOverPercent", this.PerUnitLengthStepOverPercent));
            return pairCollection;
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

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection GetRelatedObjects()
		{
			return new GdtPersistancePairCollection();
		}

		/// <summary>
		/// The tier references nothing, so the caller's collection comes back unchanged.
		/// </summary>
		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return current;
		}

		[ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return current;
		}

		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles,
									   GdtPersistancePairCollection strings, GdtPersistancePairCollection features,
									   GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// Any version other than 1 returns false before any property is touched.
			if ( version != 1 )
				return( false );

			// Doubles load first. j counts matched names, a repeated name included, and the loop
			// stops after the fourth match. Unknown names are skipped, names that are absent leave
			// the current values in place, and a null collection skips the loop.
			for ( int i = 0, j = 0;  doubles != null && i < doubles.Count; ++i )
			{
				GdtPersistancePair persistancePair = doubles[i];
				if ( persistancePair.Name.CompareTo( "Tolerance" ) == 0)
				{
					++j;
					// Unboxing needs an exact boxed double. A boxed int or float here throws
					// InvalidCastException instead of converting.
					this.Tolerance = (double)persistancePair.NamedObject;
				}
				else if ( persistancePair.Name.CompareTo( "OuterToleranceValue" ) == 0)
				{
					++j;
					this.OuterToleranceValue = (double)persistancePair.NamedObject;
                }
                else if ( persistancePair.Name.CompareTo( "PerUnitLengthDistance" ) == 0)
                {
                    ++j;
                    this.PerUnitLengthDistance = (double)persistancePair.NamedObject;
                }
                else if ( persistancePair.Name.CompareTo( "PerUnitLengthStepOverPercent" ) == 0)
                {
                    ++j;
                    this.PerUnitLengthStepOverPercent = (double)persistancePair.NamedObject;
                }

                if ( j >= 4 )
					break;
			}

			// Flags load the same way and stop after seven matches. A stored 0 gives false, and
			// any other int, such as 1 or -1, gives true.
			for ( int i = 0, j = 0;  integers != null && i < integers.Count; ++i )
			{
				GdtPersistancePair persistancePair = integers[i];

				if ( persistancePair.Name.CompareTo( "Primary" ) == 0)
				{
					++j;
					this.Primary = ((int)persistancePair.NamedObject == 0) ? false : true;
				}
				else if ( persistancePair.Name.CompareTo( "Secondary" ) == 0)
				{
					++j;
					this.Secondary = ((int)persistancePair.NamedObject == 0) ? false : true;
				}
				else if ( persistancePair.Name.CompareTo( "Tertiary" ) == 0)
				{
					++j;
					this.Tertiary = ((int)persistancePair.NamedObject == 0) ? false : true;
				}
				else if ( persistancePair.Name.CompareTo( "IsStatistical" ) == 0)
				{
					++j;
					this.IsStatistical = ((int)persistancePair.NamedObject == 0) ? false : true;
				}
                else if ( persistancePair.Name.CompareTo( "IsPerUnitLength" ) == 0)
                {
                    ++j;
                    this.IsPerUnitLength = ((int)persistancePair.NamedObject == 0) ? false : true;
                }
                else if ( persistancePair.Name.CompareTo( "IsDynamicProfile" ) == 0)
                {
                    ++j;
                    this.IsDynamicProfile = ((int)persistancePair.NamedObject == 0) ? false : true;
                }
                else if ( persistancePair.Name.CompareTo( "IsTangentPlane" ) == 0)
                {
                    ++j;
                    this.IsTangentPlane = ((int)persistancePair.NamedObject == 0) ? false : true;
				}

				if ( j >= 7 )
					break;
			}

			// Returns true even when both collections were null or empty, in which case every
			// property is left unchanged.
			return( true );
		}

		/// <summary>
		/// Returns the pointer of the underlying unmanaged class instance.
		/// </summary>
		[ComVisible(false)]
		public unsafe CCompositeSurfaceProfileSubsequentTier* GetInternalObject()
		{
			// The pointer stays owned by this object. It is null after a failed allocation and
			// after Dispose, and must not be used once ReleaseUnmanaged has run.
			return m_pCCompositeSurfaceProfileSubsequentTier;
        }

		private void Destroy()
		{
			ReleaseUnmanaged();
		}

		/// <summary>
		/// Releases the unmanaged instance with the size it was allocated with.
		/// </summary>
		private unsafe void ReleaseUnmanaged()
		{
			// The field is cleared before ReleaseObject runs, so later getter reads see null and
			// return their defaults. The size passed matches the 184 bytes allocated in the
			// constructor.
			CCompositeSurfaceProfileSubsequentTier* p = this.m_pCCompositeSurfaceProfileSubsequentTier;
			this.m_pCCompositeSurfaceProfileSubsequentTier = null;
			Module1.ReleaseObject(p, 184UL);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches end in ReleaseUnmanaged; disposing only decides whether it is reached
			// through Destroy.
			if (disposing)
				Destroy();
			else
				ReleaseUnmanaged();
		}

		public void Dispose()
		{
			// After this call the native instance is gone and getters return defaults.
			// GC.SuppressFinalize follows the usual Dispose pattern.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

	}
}
