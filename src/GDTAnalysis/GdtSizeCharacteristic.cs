/*
 * Holds one size-characteristic setting for COM clients: an enum value that picks how a size is
 * evaluated, plus a restricted-portion flag and distance. It saves itself by splitting this state
 * into named pairs. GetIntegers writes the flag as 0 or 1 and the enum as its int, and GetDoubles
 * writes the distance. LoadObject reads the same names back, but only when the version matches the
 * class's version. The other persistence getters return new empty collections, and the Referenced
 * methods hand their input back, because this object holds no strings, features, annotations or
 * related objects.
 */
using System;
using be = System.Runtime.InteropServices;
using System.ComponentModel;
using System.Runtime.ExceptionServices;

namespace MidaVex.GdtAnalysis
{
	[be::Guid("BC257DCB-AAB4-4B12-A6F5-10FE19E53E91")]
	[be::ComVisible(true)]
	[be::ClassInterface(be::ClassInterfaceType.AutoDual)]
	[Description("A size characteristic object.")]
	[CLSCompliant(true)]
	public class GdtSizeCharacteristic : IGdtPersistance, IDisposable
	{
		/// <summary>
		/// The numeric values are what GetIntegers saves and LoadObject casts back, so renumbering
		/// a member changes the meaning of data that was already saved.
		/// </summary>
		[be::Guid("F720C100-1DFC-4310-8C86-2AE098A22966")]
		[be::ComVisible(true)]
		[Description("Specifies the size characteristic type")]
		public enum GdtSizeCharacteristicType
		{
			Standard = 0,
			TwoPoint = 1,
			LocalSizeSphere = 2,
			LeastSquaresCriterion = 3,
			MaximumInscribeCriterion = 4,
			MinimumCircumscribeCriterion = 5,
			MinSeparationCriterion = 6,
			CircumferenceDiameter = 7,
			AreaDiameter = 8,
			VolumeDiameter = 9,
			MaximumSize = 10,
			MinimumSize = 11,
			AverageSize = 12,
			MedianSize = 13,
			MidRangeSize = 14,
			RangeOfSizes = 15,
			StandardDeviationOfSizes = 16,
			UnitedFeatureOfSize = 17,
			EnvelopeRequirement = 18,
			AnyCrossSection = 19,
			SpecificCrossSection = 20,
			AnyLongitudinalSection = 21,
			CommonToleranceFeature = 22,
			FreeState = 23
		}

		private GdtSizeCharacteristicType m_characteristic;
		private bool m_bHasRestrictedPortion;
		private double m_dDrestrictedPortion;
		/// <summary>
		/// Static and shared by every instance; GetVersion reports it and LoadObject refuses any
		/// other version.
		/// </summary>
		private static int m_version = 1;

		public GdtSizeCharacteristic()
		{
			// A new object is Standard with no restricted portion, and LoadObject leaves these
			// values in place for any name it does not find.
			this.m_characteristic = GdtSizeCharacteristicType.Standard;
			this.m_bHasRestrictedPortion = false;
			this.m_dDrestrictedPortion = 0.0;
		}

		[Description("The feature used to compute the size constraint result.")]
		public GdtSizeCharacteristicType Characteristic
		{
			get
			{
				return m_characteristic;
			}
			set
			{
				m_characteristic = value;
			}
		}

		[Description("The characteristic is for a restricted portion.")]
		public bool HasRestrictedPortion
		{
			// VariantBool marshals the flag as a COM VARIANT_BOOL both ways.
			[return: be::MarshalAs(be::UnmanagedType.VariantBool)]
			get
			{
				return m_bHasRestrictedPortion;
			}
			[param: be::MarshalAs(be::UnmanagedType.VariantBool)]
			set
			{
				m_bHasRestrictedPortion = value;
			}
		}

		[Description("The restricted portion distance.")]
		public double RestrictedPortion
		{
			get
			{
				return m_dDrestrictedPortion;
			}
			set
			{
				m_dDrestrictedPortion = value;
			}
		}

		[be::ComVisible(false)]
		public virtual int GetVersion()
		{
			return m_version;
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection GetStrings()
		{
			return new GdtPersistancePairCollection();
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection pairCollection = new GdtPersistancePairCollection();
			bool hasRestrictedPortion = HasRestrictedPortion;
			// The flag is boxed as an int, so true is saved as 1 and false as 0.
			System.ValueType obj = (hasRestrictedPortion ? 1 : 0);
			pairCollection.Add(new GdtPersistancePair("HasRestrictedPortion", obj));
			// The enum is saved as its underlying int, for example AreaDiameter becomes 8.
			int characteristicValue = (int)Characteristic;
			obj = characteristicValue;
			pairCollection.Add(new GdtPersistancePair("Characteristic", obj));
			return pairCollection;
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection pairCollection = new GdtPersistancePairCollection();
			double restrictedPortion = RestrictedPortion;
			System.ValueType obj = restrictedPortion;
			pairCollection.Add(new GdtPersistancePair("RestrictedPortion", obj));
			return pairCollection;
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection GetFeatures()
		{
			return new GdtPersistancePairCollection();
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection GetAnnotations()
		{
			return new GdtPersistancePairCollection();
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection GetRelatedObjects()
		{
			return new GdtPersistancePairCollection();
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// Adds nothing and returns the same collection, so a caller folding through several
			// objects keeps its result.
			return current;
		}

		[be::ComVisible(false)]
		public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return current;
		}

		[return: be::MarshalAs(be::UnmanagedType.U1)]
		[be::ComVisible(false)]
		public virtual bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// A mismatched version returns false before any field is changed.
			if (version != m_version)
			{
				return false;
			}
			GdtPersistancePair pair;
			// found counts matched names, and the loop stops after two matches. With pairs
			// [HasRestrictedPortion, HasRestrictedPortion, Characteristic] it stops after the
			// second pair, so Characteristic keeps its prior value.
			int found = 0;
			int i = 0;
			while (integers != null && i < integers.Count)
			{
				pair = integers[i];
				if (pair.Name.CompareTo("HasRestrictedPortion") == 0)
				{
					found++;
					// Any nonzero int means true. NamedObject must hold a boxed int, or the
					// unboxing throws InvalidCastException.
					bool hasRestrictedPortion = ((int)pair.NamedObject) != 0;
					this.HasRestrictedPortion = hasRestrictedPortion;
				}
				else
				{
					if (pair.Name.CompareTo("Characteristic") == 0)
					{
						found++;
						// An enum cast does not check the range, so a stored 99 is kept as-is even
						// though no member has that value.
						GdtSizeCharacteristicType characteristic = (GdtSizeCharacteristicType)((int)pair.NamedObject);
						this.Characteristic = characteristic;
					}
				}
				i = i + 1;
				if (found >= 2)
				{
					break;
				}
			}
			// Both counters are reset for the double pass, which stops at the first
			// RestrictedPortion pair it finds.
			found = 0;
			i = 0;
			while (doubles != null && i < doubles.Count)
			{
				pair = doubles[i];
				if (pair.Name.CompareTo("RestrictedPortion") == 0)
				{
					found++;
					// The unboxing needs a boxed double, so a boxed int stored under this name
					// would throw.
					double restrictedPortion = ((double)pair.NamedObject);
					this.RestrictedPortion = restrictedPortion;
				}
				i = i + 1;
				if (found >= 1)
				{
					break;
				}
			}
			// Returns true even when none of the names were present; a null integers or doubles
			// collection just skips that pass.
			return true;
		}

		private void DestroyObject()
		{
		}

		private void ReleaseResources()
		{
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([be::MarshalAs(be::UnmanagedType.U1)] bool disposing)
		{
			// True (from Dispose()) goes to DestroyObject; false goes to ReleaseResources.
			if (disposing)
			{
				DestroyObject();
				return;
			}
			ReleaseResources();
		}

		public void Dispose()
		{
			Dispose(true);
			// Dispose(true) has already run, so the GC is told that finalization is not needed.
			GC.SuppressFinalize(this);
		}
	}
}
