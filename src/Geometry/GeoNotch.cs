/*
 * Owns one native notch record, allocated in the constructor as a 152-byte block and freed by
 * ReleaseNative, and exposes it to managed and COM callers. Every read goes through a Module1
 * accessor on that pointer and falls back to zero, Round or false when the pointer is null. XYZIJK
 * is the single write path and replaces all fields at once. GetIntegers and GetDoubles save the
 * end type and eleven named doubles, and LoadObject reads exactly those names back and passes them
 * to XYZIJK, so the saved names, the load loop and the count of eleven must change together.
 */
namespace MidaVex.Geometry
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;
	using System.ComponentModel;
	using MidaVex.GdtAnalysis;
	
	
	[Guid("E37E7835-B645-432D-B6AA-E3AC9A2B0325")][Description("An object used to define the geometry of a notch.")][CLSCompliant(true)][ComVisible(true)][ClassInterface(ClassInterfaceType.AutoDual)]public partial class GeoNotch : GeoGeometry, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// Set to 1 by the static constructor; LoadObject refuses any other version, so raising it
		/// makes older saved data fail to load.
		/// </summary>
		private static int m_version;
		
		/// <summary>
		/// Owned by this instance: created in the constructor, then freed and set to null in
		/// ReleaseNative. It stays null if the native allocation returns null, in which case the
		/// object reads as an empty notch.
		/// </summary>
		private unsafe global::GDTAnalysis.CNotch* m_pCNotch;

		/// <summary>
		/// The numeric values are what XYZIJK writes into the native m_type field and what
		/// GetIntegers saves, so they must not be renumbered.
		/// </summary>
		[Guid("D13676ED-E935-4373-B6DB-40DD2F31AFB4")][Description("The notch features end type.")][ComVisible(true)]public enum GdtNotchType
		{
			Round = 0,
			Square = 1
		}


		static GeoNotch()
		{
			m_version = 1;
		}

		[Description("True if a valid notch if defined.")]public unsafe bool IsValid
		{
			[return : MarshalAs(UnmanagedType.VariantBool)]get
			{
				global::GDTAnalysis.CNotch* tmp = this.m_pCNotch;
				bool result;
				
				if (tmp != null)
				{
					// A native record that is present can still be invalid; false here covers that
					// case as well as a released or never-allocated notch.
					result = Module1.IsNotchValid(tmp);
				}
				else
				{
					result = false;
				}
				
				return result;
			}
		}

		[Description("Returns the X coordinate of the notch.")]public unsafe double X
		{
			get
			{
				global::GDTAnalysis.CNotch* tmp = this.m_pCNotch;
				double result;
				
				if (tmp != null)
				{
					// PointX returns a pointer into the location point, so the value is read in
					// place. Zero is also the fallback for a missing record, so check IsValid to
					// tell it apart from a real zero coordinate.
					result = *Module1.PointX(Module1.GetNotchLocation(tmp));
				}
				else
				{
					result = 0;
				}
				
				return result;
			}
		}

		[Description("Returns the Y coordinate of the notch.")]public unsafe double Y
		{
			get
			{
				global::GDTAnalysis.CNotch* tmp = this.m_pCNotch;
				double result;
				
				if (tmp != null)
				{
					result = *Module1.PointY(Module1.GetNotchLocation(tmp));
				}
				else
				{
					result = 0;
				}
				
				return result;
			}
		}

		[Description("Returns the Z coordinate of the notch.")]public unsafe double Z
		{
			get
			{
				global::GDTAnalysis.CNotch* tmp = this.m_pCNotch;
				double result;
				
				if (tmp != null)
				{
					result = *Module1.PointZ(Module1.GetNotchLocation(tmp));
				}
				else
				{
					result = 0;
				}
				
				return result;
			}
		}

		/// <summary>
		/// I, J and K come from the vector returned by GetNotchNormal. The Longitude values use the same
		/// component readers on the vector returned by GetNotchLongitude.
		/// </summary>
		[Description("Returns the I component of the notchs vector.")]public unsafe double I
		{
			get
			{
				global::GDTAnalysis.CNotch* tmp = this.m_pCNotch;
				double result;
				
				if (tmp != null)
				{
					// The pointer from GetNotchNormal is cast to CVector before VectorI reads the
					// component in place.
					result = *Module1.VectorI((global::GDTAnalysis.CVector*)Module1.GetNotchNormal(tmp));
				}
				else
				{
					result = 0;
				}
				
				return result;
			}
		}

		[Description("Returns the J component of the notch's vector.")]public unsafe double J
		{
			get
			{
				global::GDTAnalysis.CNotch* tmp = this.m_pCNotch;
				double result;
				
				if (tmp != null)
				{
					result = *Module1.VectorJ((global::GDTAnalysis.CVector*)Module1.GetNotchNormal(tmp));
				}
				else
				{
					result = 0;
				}
				
				return result;
			}
		}

		[Description("Returns the K component of the notch's vector.")]public unsafe double K
		{
			get
			{
				global::GDTAnalysis.CNotch* tmp = this.m_pCNotch;
				double result;
				
				if (tmp != null)
				{
					result = *Module1.VectorK((global::GDTAnalysis.CVector*)Module1.GetNotchNormal(tmp));
				}
				else
				{
					result = 0;
				}
				
				return result;
			}
		}

		[Description("Returns the I component of the notch's longitudinal vector.")]public unsafe double LongitudeI
		{
			get
			{
				global::GDTAnalysis.CNotch* tmp = this.m_pCNotch;
				double result;
				
				if (tmp != null)
				{
					result = *Module1.VectorI((global::GDTAnalysis.CVector*)Module1.GetNotchLongitude(tmp));
				}
				else
				{
					result = 0;
				}
				
				return result;
			}
		}

		[Description("Returns the J component of the ellipses longitudinal vector.")]public unsafe double LongitudeJ
		{
			get
			{
				global::GDTAnalysis.CNotch* tmp = this.m_pCNotch;
				double result;
				
				if (tmp != null)
				{
					result = *Module1.VectorJ((global::GDTAnalysis.CVector*)Module1.GetNotchLongitude(tmp));
				}
				else
				{
					result = 0;
				}
				
				return result;
			}
		}

		[Description("Returns the K component of the notch's longitudinal vector.")]public unsafe double LongitudeK
		{
			get
			{
				global::GDTAnalysis.CNotch* tmp = this.m_pCNotch;
				double result;
				
				if (tmp != null)
				{
					result = *Module1.VectorK((global::GDTAnalysis.CVector*)Module1.GetNotchLongitude(tmp));
				}
				else
				{
					result = 0;
				}
				
				return result;
			}
		}

		[Description("Returns the length of the notch.")]public unsafe double Length
		{
			get
			{
				global::GDTAnalysis.CNotch* tmp = this.m_pCNotch;
				double result;
				
				if (tmp != null)
				{
					// GetNotchLength returns a pointer to the stored length, and XYZIJK writes
					// through the same pointer, so reads and writes share one field.
					result = *Module1.GetNotchLength(tmp);
				}
				else
				{
					result = 0;
				}
				
				return result;
			}
		}

		[Description("Returns the width of the notch.")]public unsafe double Width
		{
			get
			{
				global::GDTAnalysis.CNotch* tmp = this.m_pCNotch;
				double result;
				
				if (tmp != null)
				{
					result = *Module1.GetNotchWidth(tmp);
				}
				else
				{
					result = 0;
				}
				
				return result;
			}
		}

		[Description("Returns the notch type.")]public unsafe GeoNotch.GdtNotchType Type
		{
			get
			{
				// Starts at 0 so that a missing record reads as Round.
				int result = 0;
				global::GDTAnalysis.CNotch* tmp_0 = this.m_pCNotch;
				
				if (tmp_0 != null)
				{
					result = Module1.GetNotchType(tmp_0);
				}
				
				// An int outside 0 and 1 from the native record still casts without error and
				// gives an unnamed enum value.
				return (GeoNotch.GdtNotchType)result;
			}
		}

		/// <summary>
		/// Sets the end type, location, normal, longitudinal vector, length and width. Both
		/// vectors are normalised.
		/// </summary>
		[Description("Method to set the type, location, vectors, length and width of the notch.")]public unsafe void XYZIJK(GeoNotch.GdtNotchType type, double x, double y, double z, double i, double j, double k, double longitudeI, double longitudeJ, double longitudeK, double length, double width)
		{
			global::GDTAnalysis.CNotch* tmp = this.m_pCNotch;
			
			// With no native record, every argument is dropped and nothing reports it.
			if (tmp != null)
			{
				// The end type goes straight into the native field as its int value, while the
				// other values go through accessor calls.
				tmp->m_type = (int)type;
				Module1.SetPoint(Module1.GetNotchLocation(tmp), x, y, z);
				Module1.SetUnitVector(Module1.GetNotchNormal(tmp), i, j, k);
				Module1.SetUnitVector(Module1.GetNotchLongitude(tmp), longitudeI, longitudeJ, longitudeK);
				*Module1.GetNotchLength(tmp) = length;
				*Module1.GetNotchWidth(tmp) = width;
			}
		}

		/// <summary>
		/// The new instance builds its own native notch in its constructor, and CopyNotch then fills it
		/// from this one. The clone keeps no link to the source's native object.
		/// </summary>
		[Description("Method to clone the object.")]public virtual unsafe object Clone()
		{
			// Returns object to satisfy ICloneable, so callers cast the result back to GeoNotch.
			GeoNotch result = new GeoNotch();
			Module1.CopyNotch(result.m_pCNotch, this.m_pCNotch);
			return result;
		}

		[ComVisible(false)]public virtual int GetVersion()
		{
			return m_version;
		}

		[ComVisible(false)]public virtual GdtPersistancePairCollection GetStrings()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]public virtual GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection collection = new GdtPersistancePairCollection();
			// Saved as a boxed int, which LoadObject unboxes with an (int) cast.
			ValueType val_safe_val319 = (int)this.Type;
			
			collection.Add(new GdtPersistancePair("Type", val_safe_val319));
			return collection;
		}

		[ComVisible(false)]public virtual GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection collection = new GdtPersistancePairCollection();
			// Reads the eleven values through the properties, so a notch with no native record
			// saves zeros for all of them.
			ValueType val_safe_val320 = this.X;
			
			collection.Add(new GdtPersistancePair("X", val_safe_val320));
			ValueType val_safe_val321 = this.Y;
			
			collection.Add(new GdtPersistancePair("Y", val_safe_val321));
			ValueType val_safe_val322 = this.Z;
			
			collection.Add(new GdtPersistancePair("Z", val_safe_val322));
			ValueType val_safe_val323 = this.I;
			
			collection.Add(new GdtPersistancePair("I", val_safe_val323));
			ValueType val_safe_val324 = this.J;
			
			collection.Add(new GdtPersistancePair("J", val_safe_val324));
			ValueType val_safe_val325 = this.K;
			
			collection.Add(new GdtPersistancePair("K", val_safe_val325));
			ValueType val_safe_val326 = this.LongitudeI;
			
			collection.Add(new GdtPersistancePair("LongitudeI", val_safe_val326));
			ValueType val_safe_val327 = this.LongitudeJ;
			
			collection.Add(new GdtPersistancePair("LongitudeJ", val_safe_val327));
			ValueType val_safe_val328 = this.LongitudeK;
			
			collection.Add(new GdtPersistancePair("LongitudeK", val_safe_val328));
			ValueType val_safe_val329 = this.Length;
			
			collection.Add(new GdtPersistancePair("Length", val_safe_val329));
			ValueType val_safe_val330 = this.Width;
			
			collection.Add(new GdtPersistancePair("Width", val_safe_val330));
			return collection;
		}

		[ComVisible(false)]public virtual GdtPersistancePairCollection GetFeatures()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]public virtual GdtPersistancePairCollection GetAnnotations()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]public virtual GdtPersistancePairCollection GetRelatedObjects()
		{
			return new GdtPersistancePairCollection();
		}

		[ComVisible(false)]public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return current;
		}

		[ComVisible(false)]public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return current;
		}

		[ComVisible(false)][return : MarshalAs(UnmanagedType.U1)]public virtual bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			bool result;
			
			// A version mismatch returns false before any pair is read, leaving the notch
			// unchanged.
			if (version != m_version)
			{
				result = false;
			}
			else
			{
				double x = 0;
				double y = 0;
				double z = 0;
				double I = 0;
				double J = 0;
				double K = 0;
				double LongitudeI = 0;
				double LongitudeJ = 0;
				double LongitudeK = 0;
				double Length = 0;
				double Width = 0;
				GeoNotch.GdtNotchType type = GeoNotch.GdtNotchType.Round;
				// Counts Type pairs found; it can only reach 1, because the loop stops at the
				// first match.
				int numRead_I = 0;
				
				for (int i = 0; (integers != null) && (i < integers.Count); ++i)
				{
					GdtPersistancePair pair = integers[i];
					
					if (pair.Name.CompareTo("Type") == 0)
					{
						++numRead_I;
						// Unboxing throws InvalidCastException unless the stored value's type is
						// int or has int as its underlying type.
						type = (GeoNotch.GdtNotchType)(int)pair.NamedObject;
					}
					
					if (numRead_I >= 1)
					{
						break;
					}
				}
				
				int numRead_D = 0;
				
				for (int i_0 = 0; (doubles != null) && (i_0 < doubles.Count); ++i_0)
				{
					GdtPersistancePair pair_0 = doubles[i_0];
					
					if (pair_0.Name.CompareTo("X") == 0)
					{
						++numRead_D;
						// Each double is unboxed the same way, and it throws InvalidCastException
						// if the pair holds any other type, such as a boxed int or float.
						x = (double)pair_0.NamedObject;
					}
					else if (pair_0.Name.CompareTo("Y") == 0)
					{
						++numRead_D;
						y = (double)pair_0.NamedObject;
					}
					else if (pair_0.Name.CompareTo("Z") == 0)
					{
						++numRead_D;
						z = (double)pair_0.NamedObject;
					}
					else if (pair_0.Name.CompareTo("I") == 0)
					{
						++numRead_D;
						I = (double)pair_0.NamedObject;
					}
					else if (pair_0.Name.CompareTo("J") == 0)
					{
						++numRead_D;
						J = (double)pair_0.NamedObject;
					}
					else if (pair_0.Name.CompareTo("K") == 0)
					{
						++numRead_D;
						K = (double)pair_0.NamedObject;
					}
					else if (pair_0.Name.CompareTo("LongitudeI") == 0)
					{
						++numRead_D;
						LongitudeI = (double)pair_0.NamedObject;
					}
					else if (pair_0.Name.CompareTo("LongitudeJ") == 0)
					{
						++numRead_D;
						LongitudeJ = (double)pair_0.NamedObject;
					}
					else if (pair_0.Name.CompareTo("LongitudeK") == 0)
					{
						++numRead_D;
						LongitudeK = (double)pair_0.NamedObject;
					}
					else if (pair_0.Name.CompareTo("Length") == 0)
					{
						++numRead_D;
						Length = (double)pair_0.NamedObject;
					}
					else if (pair_0.Name.CompareTo("Width") == 0)
					{
						++numRead_D;
						Width = (double)pair_0.NamedObject;
					}
					
					// The counter rises once per matching pair, not once per distinct name, so the
					// loop ends at the eleventh match. With X through Width each present once in
					// that order, it stops right after reading Width.
					if (numRead_D >= 11)
					{
						break;
					}
				}
				
				// Nothing is written unless one Type and eleven matching doubles were counted;
				// otherwise the notch keeps its current values and the method still returns true.
				if ((numRead_D == 11) && (numRead_I == 1))
				{
					XYZIJK(type, x, y, z, I, J, K, LongitudeI, LongitudeJ, LongitudeK, Length, Width);
				}
				
				result = true;
			}
			
			return result;
		}

		private void DisposeManaged()
		{
			ReleaseNative();
		}

		/// <summary>
		/// Frees the 152 bytes allocated in the constructor; the reset makes a second call harmless.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			if (this.m_pCNotch != null)
			{
				Module1.delete(m_pCNotch, 152ul);
				this.m_pCNotch = null;
			}
		}

		/// <summary>
		/// Both paths run ReleaseNative to release native state. The finally block makes sure the base still
		/// disposes even if ReleaseNative throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeManaged();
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

		public unsafe GeoNotch()
		{
			bool constructed = false;
			
			try
			{
				global::GDTAnalysis.CNotch* notch;
				// Raw native allocation of 152 bytes, which must match the size passed to delete
				// below. If ConstructCNotch throws, the inner finally frees the block so it does not leak.
				global::GDTAnalysis.CNotch* memory = (global::GDTAnalysis.CNotch*)Module1.@new(152ul);
				bool initialized = false;
				
				try
				{
					// A null block from new skips construction and leaves the notch null, so the
					// instance behaves as empty rather than throwing.
					if (memory != null)
					{
						notch = Module1.ConstructCNotch(memory);
					}
					else
					{
						notch = null;
					}
					
					initialized = true;
				}
				finally
				{
					if (!initialized)
					{
						Module1.delete(memory, 152ul);
					}
				}
				
				this.m_pCNotch = notch;
				// Registers the same pointer with the base class as its geometry, so base members
				// and this class refer to one native record, which ReleaseNative frees.
				SetObject((global::GDTAnalysis.CGeometry*)notch);
				constructed = true;
			}
			finally
			{
				// Reached with constructed still false only when something in the try throws, so
				// the base is disposed before the exception leaves the constructor.
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}
	}
}
