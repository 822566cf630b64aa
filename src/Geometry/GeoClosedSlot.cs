using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex.Geometry
{
	/// <summary>
	/// An Geometry object used to refer to a closed slot.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[CLSCompliant(true), Description("An object used to define the geometry of a closed slot.")]
	[ComVisible(true)]
	[Guid("D566DDB3-A40A-432C-9FEB-7E335B986267")]
	public unsafe partial class GeoClosedSlot : GeoGeometry, System.ICloneable, GdtAnalysis.IGdtPersistance
	{
		// initalized by constructor, freed by FinalizeNative, see Dispose below
		private CClosedSlot* pCClosedSlot;

		/// <summary>
		/// The constructor for the closed Slot object.
		/// </summary>
		public GeoClosedSlot()
		{
			// The native slot is created here and handed to the base class, which disposes of it.
			// Every getter still checks for null and falls back to a default.
			pCClosedSlot = (CClosedSlot*)Module1.@new((ulong)sizeof(CClosedSlot));
			if (pCClosedSlot != null)
				*pCClosedSlot = new CClosedSlot();
			SetObject((CGeometry*)pCClosedSlot);			// FinalizeNative frees the native slot.
		}

		/// <summary>
		/// The expressible closed slot types.
		/// </summary>
		[ComVisible(true)]
		[Guid("06C6860D-573C-4EFB-927E-5BB6D65CD37B")]
		[Description("The closed slot end type.")]
		public enum GdtClosedSlotType
		{
			/// <summary>
			/// Circular ended closed slot.
			/// </summary>
			Round,
			/// <summary>
			/// Rectangular ended closed slot.
			/// </summary>
			Square,
		}
		/// <summary>
		/// Returns the type of the closed slot.
		/// </summary>
		/// <earlybind>GDTAnalysis.clsd_slot_type IClosedSlot::type.</earlybind>
		/// <latebind>clsd_slot_type IClosedSlot type</latebind>
		[Description("Returns the slot type.")]
		public GdtClosedSlotType Type
		{
			get
			{
				// Zero is Round, so an object without a native slot reports a round end.
				GdtClosedSlotType retval = 0;
				if (pCClosedSlot != null)
				{
					// The value is converted through int, so the native type values must keep the
					// same numbers as this enum (Round 0, Square 1).
					retval = (GdtClosedSlotType)pCClosedSlot->type;
				}
				return retval;
			}
		} // Type

		/// <summary>
		/// Returns the X coordinate of the closed slot.
		/// </summary>
		/// <earlybind>GDTAnalysis.Point3d IClosedSlot::origin</earlybind>
		/// <latebind>double IClosedSlot clsd_slot_x</latebind>
		[Description("Returns the X coordinate of the closed slot.")]
		public double X
		{
			get
			{
				// Each coordinate, vector and size getter returns 0.0 when no native object is
				// attached, so persisting such an object saves all zeros.
				double retval = 0.0;
				if (pCClosedSlot != null)
				{
					retval = pCClosedSlot->origin.x;
				}
				return retval;
			}
		} // X

		/// <summary>
		/// Returns the Y coordinate of the closed slot.
		/// </summary>
		/// <earlybind>GDTAnalysis.Point3d IClosedSlot::origin;</earlybind>
		/// <latebind>double IClosedSlot clsd_slot_y</latebind>
		[Description("Returns the Y coordinate of the closed slot.")]
		public double Y
		{
			get
			{
				double retval = 0.0;
				if (pCClosedSlot != null)
				{
					retval = pCClosedSlot->origin.y;
				}
				return retval;
			}
		} // Y

		/// <summary>
		/// Returns the Z coordinate of the closed slot.
		/// </summary>
		/// <earlybind>GDTAnalysis.Point3d IClosedSlot::origin;</earlybind>
		/// <latebind>double IClosedSlot clsd_slot_z</latebind>
		[Description("Returns the Z coordinate of the closed slot.")]
		public double Z
		{
			get
			{
				double retval = 0.0;
				if (pCClosedSlot != null)
				{
					retval = pCClosedSlot->origin.z;
				}
				return retval;
			}
		} // Z

		/// <summary>
		/// Returns the I component of the closed slots vector.
		/// </summary>
		/// <earlybind>GDTAnalysis.GeoVector IClosedSlot::vector.</earlybind>
		/// <latebind>Double IClosedSlot clsd_slot_i_cmpnt.</latebind>
		[Description("Returns the I component of the closed slots vector.")]
		public double VectorI
		{
			get
			{
				double retval = 0.0;
				if (pCClosedSlot != null)
				{
					retval = pCClosedSlot->vector.i;
				}
				return retval;
			}
		} // VectorI

		/// <summary>
		/// Returns the J component of the closed slots vector.
		/// </summary>
		/// <earlybind>GDTAnalysis.GeoVector IClosedSlot::vector.</earlybind>
		/// <latebind>Double IClosedSlot clsd_slot_j_cmpnt.</latebind>
		[Description("Returns the J component of the closed slots vector.")]
		public double VectorJ
		{
			get
			{
				double retval = 0.0;
				if (pCClosedSlot != null)
				{
					retval = pCClosedSlot->vector.j;
				}
				return retval;
			}
		} // VectorJ

		/// <summary>
		/// Returns the K component of the closed slots vector.
		/// </summary>
		/// <earlybind>GDTAnalysis.GeoVector IClosedSlot::vector.</earlybind>
		/// <latebind>Double IClosedSlot clsd_slot_k_cmpnt.</latebind>
		[Description("Returns the K component of the closed slots vector.")]
		public double VectorK
		{
			get
			{
				double retval = 0.0;
				if (pCClosedSlot != null)
				{
					retval = pCClosedSlot->vector.k;
				}
				return retval;
			}
		} // VectorK


		/// <summary>
		/// Returns the I component of the closed slots longitudinal vector.
		/// </summary>
		/// <earlybind>GDTAnalysis.GeoVector IClosedSlot::longaxis.</earlybind>
		/// <latebind>Double IClosedSlot clsd_slot_long_i_cmpnt.</latebind>
		[Description("Returns the I component of the closed slots longitudinal vector.")]
		public double LongitudeI
		{
			get
			{
				double retval = 0.0;
				if (pCClosedSlot != null)
				{
					retval = pCClosedSlot->longaxis.i;
				}
				return retval;
			}
		} // LongitudeI

		/// <summary>
		/// Returns the J component of the closed slots longitudinal vector.
		/// </summary>
		/// <earlybind>GDTAnalysis.GeoVector IClosedSlot::longaxis.</earlybind>
		/// <latebind>Double IClosedSlot clsd_slot_long_j_cmpnt.</latebind>
		[Description("Returns the J component of the closed slots longitudinal vector.")]
		public double LongitudeJ
		{
			get
			{
				double retval = 0.0;
				if (pCClosedSlot != null)
				{
					retval = pCClosedSlot->longaxis.j;
				}
				return retval;
			}
		} // LongitudeJ

		/// <summary>
		/// Returns the K component of the closed slots longitudinal vector.
		/// </summary>
		/// <earlybind>GDTAnalysis.GeoVector IClosedSlot::longaxis.</earlybind>
		/// <latebind>Double IClosedSlot clsd_slot_long_k_cmpnt.</latebind>
		[Description("Returns the K component of the closed slots longitudinal vector.")]
		public double LongitudeK
		{
			get
			{
				double retval = 0.0;
				if (pCClosedSlot != null)
				{
					retval = pCClosedSlot->longaxis.k;
				}
				return retval;
			}
		} // LongitudeK
		
		/// <summary>
		/// Returns the length of the closed slot.
		/// </summary>
		/// <earlybind>Double IClosedSlot::length.</earlybind>
		/// <latebind>Double IClosedSlot clsd_slot_longth.</latebind>
		[Description("Returns the length of the closed slot.")]
		public double Length
		{
			get
			{
				double retval = 0.0;
				if (pCClosedSlot != null)
				{
					retval = pCClosedSlot->length;
				}
				return retval;
			}
		} // Length

		/// <summary>
		/// Returns the width of the closed slot.
		/// </summary>
		/// <earlybind>double IClosedSlot::width</earlybind>
		/// <latebind>double CClosedSlot::width</latebind>
		[Description("Returns the width of the closed slot.")]
		public double Width
		{
			get
			{
				double retval = 0.0;
				if (pCClosedSlot != null)
				{
					retval = pCClosedSlot->width;
				}
				return retval;
			}
		}

		/// <summary>
		/// Returns true if a valid closed slot is defined.
		/// </summary>
		/// <earlybind>bool IClosedSlot::is_valid().</earlybind>
		/// <latebind>bool IClosedSlot clsd_slot_valid.</latebind>
		[Description("True if a valid closed slot if defined.")]
		public bool IsValid
		{
			// Marshalled as a COM VARIANT_BOOL (true is -1) rather than a four-byte BOOL.
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// Reports invalid when no native object is attached.
				bool retval = false;
				if (pCClosedSlot != null)
				{
					retval = pCClosedSlot->is_valid();
				}
				return retval;
			}
		} // IsValid

		/// <summary>
		/// Sets the type, origin, vector, long axis, length and width of the closed slot.
		/// </summary>
		[Description("Method to set the type, origin, vectors, length and width of the closed slot.")]
		public void XYZIJK(GdtClosedSlotType type, double x, double y, double z, double i, double j, double k,
			double longitudeI, double longitudeJ, double longitudeK, double length, double width)
		{
			if (pCClosedSlot != null)
			{
				pCClosedSlot->type = (int)type;
				pCClosedSlot->origin.x = x;
				pCClosedSlot->origin.y = y;
				pCClosedSlot->origin.z = z;
				pCClosedSlot->vector.i = i;
				pCClosedSlot->vector.j = j;
				pCClosedSlot->vector.k = k;
				pCClosedSlot->longaxis.i = longitudeI;
				pCClosedSlot->longaxis.j = longitudeJ;
				pCClosedSlot->longaxis.k = longitudeK;
				pCClosedSlot->length = length;
				pCClosedSlot->width = width;
			}
		} // XYZIJK

		/// <summary>
		/// The clone function is used to create a deep copy of the geometry object.
		/// </summary>
		/// <returns>Returns a new copy of this geometry object</returns>
		[Description("Method to clone the object.")]
		public virtual object Clone()
		{
			// The constructor gives the new instance its own native object. _copy is then called
			// on it with this object's native slot as the source, so the two instances never share
			// one native object.
			GeoClosedSlot retval = new GeoClosedSlot();
			retval.pCClosedSlot->_copy(pCClosedSlot);
			return retval;
		} // Clone

		/// <summary>
		/// LoadObject refuses any version but this one. Raising it makes data saved under the old
		/// number unloadable unless LoadObject is changed with it.
		/// </summary>
		static int m_version = 1;

		/// <summary>
		/// The version stamp for this object when persisted.
		/// </summary>
		/// <returns>Returns a version number for this object.</returns>
		[ComVisible(false)]
		public virtual int GetVersion()
		{
			return m_version;
		} // GetVersion

		/// <summary>
		/// Returns a strings persistance collection of related strings.  This method is a no-op for
		/// this feature type.
		/// </summary>
		/// <returns>Returns a strings versistance collection to persist.</returns>
		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection GetStrings()
		{
			/// return persisted strings
			GdtAnalysis.GdtPersistancePairCollection retval = new GdtAnalysis.GdtPersistancePairCollection();
			return retval;
		} // GetStrings

		/// <summary>
		/// Returns the list of integers that are to persisted.
		/// </summary>
		/// <returns>Returns a collection of integers to persist.</returns>
		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection GetIntegers()
		{
			GdtAnalysis.GdtPersistancePairCollection retval = new GdtAnalysis.GdtPersistancePairCollection();
			// Stored as a plain int under "Type". LoadObject unboxes it with an int cast, so the
			// boxed type and the key must stay in step.
			object obj = (int)Type;
			retval.Add(new GdtAnalysis.GdtPersistancePair("Type", obj));
			return retval;
		}

		/// <summary>
		/// Returns the list of doubles that are to be persisted.
		/// </summary>
		/// <returns>Return a collection of doubles to persist.</returns>
		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection GetDoubles()
		{
			GdtAnalysis.GdtPersistancePairCollection retval = new GdtAnalysis.GdtPersistancePairCollection();
			object obj;
		
			// These eleven names must match the keys LoadObject searches for. It applies the
			// values only when all eleven are found.
			obj = X;
			retval.Add(new GdtAnalysis.GdtPersistancePair("X", obj));

			obj = Y;
			retval.Add(new GdtAnalysis.GdtPersistancePair("Y", obj));

			obj = Z;
			retval.Add(new GdtAnalysis.GdtPersistancePair("Z", obj));

			obj = VectorI;
			retval.Add(new GdtAnalysis.GdtPersistancePair("I", obj));

			obj = VectorJ;
			retval.Add(new GdtAnalysis.GdtPersistancePair("J", obj));

			obj = VectorK;
			retval.Add(new GdtAnalysis.GdtPersistancePair("K", obj));

			obj = LongitudeI;
			retval.Add(new GdtAnalysis.GdtPersistancePair("LongitudeI", obj));

			obj = LongitudeJ;
			retval.Add(new GdtAnalysis.GdtPersistancePair("LongitudeJ", obj));

			obj = LongitudeK;
			retval.Add(new GdtAnalysis.GdtPersistancePair("LongitudeK", obj));

			obj = Length;
			retval.Add(new GdtAnalysis.GdtPersistancePair("Length", obj));

			obj = Width;
			retval.Add(new GdtAnalysis.GdtPersistancePair("Width", obj));

			return retval;
		}

		/// <summary>
		/// This method is a nop for this object type.
		/// </summary>
		/// <returns>Returns an empty collection.</returns>
		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection GetFeatures()
		{
			GdtAnalysis.GdtPersistancePairCollection retval = new GdtAnalysis.GdtPersistancePairCollection();
			return retval;
		} // GetFeatures

		/// <summary>
		/// This method is a nop for this object type.
		/// </summary>
		/// <returns>Returns an empty collection.</returns>
		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection GetAnnotations()
		{
			GdtAnalysis.GdtPersistancePairCollection retval = new GdtAnalysis.GdtPersistancePairCollection();
			return retval;
		} // GetAnnotations

		/// <summary>
		/// This method is a nop for this object type.
		/// </summary>
		/// <returns>Returns an empty collection.</returns>
		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtAnalysis.GdtPersistancePairCollection retval = new GdtAnalysis.GdtPersistancePairCollection();
			return retval;
		}

		/// <summary>
		/// Add any referenced features to the list of referenced features.
		/// </summary>
		/// <param name="current">Doesn't do anything.</param>
		/// <returns>The references collection.</returns>
		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures(GdtAnalysis.GdtPersistancePairCollection current)
		{
			return current;
		} // ReferencedFeatures

		/// <summary>
		/// Add any referenced annotations to the list of annotations referenced
		/// </summary>
		/// <param name="current"></param>
		/// <returns></returns>
		[ComVisible(false)]
		public virtual GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(GdtAnalysis.GdtPersistancePairCollection current)
		{
			return current;
		} // ReferencedAnnotations

		/// <summary>
		/// Load persisted data.
		/// </summary>
		/// <param name="version">The version number used to persist the feature.</param>
		/// <param name="integers">The integers persisted for the feature.</param>
		/// <param name="doubles">The doubles persisted for the feature.</param>
		/// <param name="strings">Any strings persisted for the feature.</param>
		/// <param name="features">Any features persisted for the feature.</param>
		/// <param name="annotations">Any annotations persisted for the feature.</param>
		/// <param name="relatedobjects">Any related objects that were persisted for the feature.</param>
		/// <returns>Returns true on success, false otherwise.</returns>
		[ComVisible(false)]
		public virtual bool LoadObject(int version, GdtAnalysis.GdtPersistancePairCollection integers,GdtAnalysis.GdtPersistancePairCollection doubles,GdtAnalysis.GdtPersistancePairCollection strings,GdtAnalysis.GdtPersistancePairCollection features,GdtAnalysis.GdtPersistancePairCollection annotations,GdtAnalysis.GdtPersistancePairCollection relatedobjects)
		{
			/// you cannot load a different version
			if (version != m_version)
			{
				// A version mismatch is the only case that returns false.
				return false;
			}

			int j, k;

			/// load any saved parameters.
			int nFound = 0;
			GdtClosedSlotType nClosedSlotType = GdtClosedSlotType.Round;
			k = 0;
			// The scan stops at the first "Type" entry, so later duplicates are ignored. A null or
			// empty collection leaves nTypeFound at zero.
			while(integers != null && (k < integers.Count))
			{
				GdtAnalysis.GdtPersistancePair pObject = integers[k];
				if (0 == pObject.Name.CompareTo("Type"))
				{
					nFound++;
					// The value must unbox as int, and any other boxed type throws
					// InvalidCastException. The number is not range checked, so an unknown value
					// becomes an unnamed enum value.
					nClosedSlotType = (GdtClosedSlotType)((int)pObject.NamedObject);
				}
				k++;
				if (nFound >= 1) break;
			}

			// Kept apart because nFound is reused to count the doubles.
			int nTypeFound = nFound;
			nFound = 0;

			double fX, fY, fZ, fI, fJ, fK, fLongitudeI, fLongitudeJ, fLongitudeK, fLength, fWidth;
			fX = 0.0;
			fY = 0.0;
			fZ = 0.0;
			fI = 0.0;
			fJ = 0.0;
			fK = 0.0;
			fLongitudeI = 0.0;
			fLongitudeJ = 0.0;
			fLongitudeK = 0.0;
			fLength = 0.0;
			fWidth = 0.0;

			j = 0;
			while(doubles != null && (j < doubles.Count))
			{
				GdtAnalysis.GdtPersistancePair pObject = doubles[j];
				if (0 == pObject.Name.CompareTo("X"))
				{
					nFound++;
					// Each value must be a boxed double. A boxed int or float throws
					// InvalidCastException on unboxing.
					fX = (double)pObject.NamedObject;
				}
				else if (0 == pObject.Name.CompareTo("Y"))
				{
					nFound++;
					fY = (double)pObject.NamedObject;
				}
				else if (0 == pObject.Name.CompareTo("Z"))
				{
					nFound++;
					fZ = (double)pObject.NamedObject;
				}
				else if (0 == pObject.Name.CompareTo("I"))
				{
					nFound++;
					fI = (double)pObject.NamedObject;
				}
				else if (0 == pObject.Name.CompareTo("J"))
				{
					nFound++;
					fJ = (double)pObject.NamedObject;
				}
				else if (0 == pObject.Name.CompareTo("K"))
				{
					nFound++;
					fK = (double)pObject.NamedObject;
				}
				else if (0 == pObject.Name.CompareTo("LongitudeI"))
				{
					nFound++;
					fLongitudeI = (double)pObject.NamedObject;
				}
				else if (0 == pObject.Name.CompareTo("LongitudeJ"))
				{
					nFound++;
					fLongitudeJ = (double)pObject.NamedObject;
				}
				else if (0 == pObject.Name.CompareTo("LongitudeK"))
				{
					nFound++;
					fLongitudeK = (double)pObject.NamedObject;
				}
				else if (0 == pObject.Name.CompareTo("Length"))
				{
					nFound++;
					fLength = (double)pObject.NamedObject;
				}
				else if (0 == pObject.Name.CompareTo("Width"))
				{
					nFound++;
					fWidth = (double)pObject.NamedObject;
				}
				j++;
				// Repeated names also count, so a duplicate key can reach eleven and stop the scan
				// while another value is still 0.0. Unknown names are skipped without counting.
				if (nFound >= 11) break;
			}

			// make sure we restored our persistance
			if ((nFound == 11) && (nTypeFound == 1))
			{
				// The values are applied only when all eleven and the type were found. Otherwise
				// the object keeps its current geometry.
				XYZIJK(nClosedSlotType, fX, fY, fZ, fI, fJ, fK, fLongitudeI, fLongitudeJ, fLongitudeK, fLength, fWidth);
			}
			// Returns true whether or not the values were applied.
			return true;

		} // LoadObject


		/// <summary>
		/// Private helper for the explicit dispose path. Being private, it does not satisfy
		/// IDisposable.Dispose.
		/// </summary>
		private void Dispose()
		{
			FinalizeNative();
		} // Dispose

		/// <summary>
		/// Frees the native slot allocated in the constructor; the reset makes a second call harmless.
		/// </summary>
		private void FinalizeNative()
		{
			if (pCClosedSlot != null)
			{
				Module1.delete(pCClosedSlot, (ulong)sizeof(CClosedSlot));
				pCClosedSlot = null;
			}
		} // FinalizeNative

		/// <summary>
		/// The disposer.
		/// </summary>
		/// <param name="disposing"></param>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing) 
		{
			// check if attempting to dispose of the geometry
			if (disposing == true)
			{
				/// explicity (user) disposing of feature, call appropriate dispose
				try 
				{
					// Both branches end in FinalizeNative. The finally makes sure the base release
					// runs even if the native cleanup throws.
					Dispose();
				}
				finally
				{
					/// call base object release method
					base.Dispose(disposing);
				}
			}
			else
			{
				/// garbase collecgted disposing of feature, call appropriate dispose
				try 
				{
					FinalizeNative();
				} 
				finally 
				{
					/// call base object release method
					base.Dispose(disposing);
				}
			}
		} // disposing
	}
}
