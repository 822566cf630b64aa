/*
 * Wraps a native datum target record in a COM-visible managed object. The record is a raw 120-byte
 * block held through a pointer, and the object can be saved and restored as named value pairs. The
 * constructors allocate and construct the block, and each property then reads or writes it through
 * Module1 helpers or native setters, falling back to a default when the pointer is null.
 * GetStrings, GetIntegers and GetDoubles split the state into three typed pair collections, and
 * LoadObject reads the same names back after checking the version. Dispose or the finalizer frees
 * the block and clears the pointer, so later calls find nothing to release.
 */
namespace MidaVex.GdtAnalysis
{
	using System;
	using System.ComponentModel;
	using System.Runtime.ExceptionServices;
	using System.Runtime.InteropServices;
	using Guid = System.Runtime.InteropServices.GuidAttribute;

	#region Public Enums, Class, Etc.

	/// <summary>
	/// GdtDatumTarget class.
	/// </summary>
	[CLSCompliant(true)]
	[ComVisible(true)]
	[@Guid("E00C4971-E3EE-45D1-956C-9557C82A7446")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("A GDT datum target object.")]
	public partial class GdtDatumTarget : IGdtPersistance, IDisposable
	{	
		#region Constructors

		/// <summary>
		/// Default constructor.
		/// </summary>
		unsafe public GdtDatumTarget() 
		{ 
			// Allocates the raw 120-byte block before construction, and the same size is passed to
			// @delete here and in ReleaseNativeObject. If @new returns null, the field stays null
			// and every property then reads its default and ignores writes.
			global::GDTAnalysis.CDatumTarget* po = (global::GDTAnalysis.CDatumTarget*)Module1.@new(120);	
			// constructed stays false only when ConstructDatumTarget throws, which is the case the
			// finally block tests.
			bool constructed = false;
			try 
			{ 
				m_pCDatumTarget = (po != null) ? Module1.ConstructDatumTarget(po) : null;
				constructed = true;
			} 
			finally 
			{ 
				// The block is freed only when ConstructDatumTarget threw, so the memory from @new is not lost on a
				// failed initialisation.
				if (!constructed) 
				{	
					Module1.@delete(po, 120); 
				} 
			} 
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		unsafe public GdtDatumTarget(
			string targetIdentifier,
			GdtDatumTargetAreaType areaType,
			bool isMovable) 
		{ 
			// Same allocation and cleanup as the default constructor. The native object has to
			// exist before the three assignments below, because their setters drop values when the
			// pointer is null.
			global::GDTAnalysis.CDatumTarget* po = (global::GDTAnalysis.CDatumTarget*)Module1.@new(120);	
			bool constructed = false;
			try 
			{ 
				m_pCDatumTarget = (po != null) ? Module1.ConstructDatumTarget(po) : null;
				constructed = true;
			} 
			finally 
			{ 
				if (!constructed) 
				{	
					Module1.@delete(po, 120); 
				} 
			} 

			// These go through the property setters, so after a failed allocation they are ignored
			// and the getters return an empty string, None and false.
			TargetIdentifier = targetIdentifier;
			AreaType = areaType;
			IsMovable = isMovable;
		}

		#endregion

		#region Public Enums

		/// <summary>
		/// GdtDatumTargetAreaType enumeration.
		/// </summary>
		[CLSCompliant(true)]
		[ComVisible(true)]
		[@Guid("FC09D28A-C1B1-4F53-AD3F-116829436B32")]
		[Description("The target area type.")]
		public enum GdtDatumTargetAreaType
		{
			/// <summary>No area.</summary>
			None					= 0,
			/// <summary>Circular area.</summary>
			CircularArea			= 1,
			/// <summary>Rectangular area.</summary>
			RectangularArea			= 2,
			/// <summary>Square area.</summary>
			SquareArea				= 3,
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// TargetIdentifier property.
		/// </summary>
		[Description("The target identifier, for example \"A1\".")]
		public unsafe string TargetIdentifier
		{
			// Returns an empty string, not null, when there is no native object.
			get
			{
				string value = string.Empty;
				var ptr = m_pCDatumTarget;
				if (ptr != null)
				{
					value = ptr->TargetIdentifier;
				}
				return value;
			}
			// Writes are dropped without error when the native object is missing or already
			// released.
			set
			{
				var ptr = m_pCDatumTarget;
				if (ptr != null)
				{
					ptr->TargetIdentifier = value;
				}
			}
		}

		/// <summary>
		/// AreaType property.
		/// </summary>
		[Description("The target area type.")]
		public unsafe GdtDatumTargetAreaType AreaType
		{ 
			// The native integer is cast to the enum without a range check. A stored 7 therefore
			// comes back as an undefined GdtDatumTargetAreaType value rather than throwing.
			get 
			{ 
				int value = 0; 

				int prop;
				{
					prop = 0;
					var ptr = m_pCDatumTarget;
					if (ptr != null)
					{
						prop = Module1.DatumTargetAreaType(ptr);
					}
				}
								
				value = prop;

				return (GdtDatumTargetAreaType)value; 			
			} 
			set
			{
				var ptr = m_pCDatumTarget;
				if (ptr != null)
				{
					// The enum's numeric value is passed as it is, for example RectangularArea is
					// sent as 2.
					ptr->SetAreaType((int)value);
				}
			}
		}

		/// <summary>
		/// CircularAreaDiameter property.
		/// </summary>
		[Description("The circular area diameter.")]
		public unsafe double CircularAreaDiameter
		{ 
			// Reads 0.0 when there is no native object, which cannot be told apart from a stored
			// zero diameter.
			get
			{ 
				var value = (double)0; 

				double prop;
				{
					prop = 0;
					var ptr = m_pCDatumTarget;
					if (ptr != null)
					{
						prop = (double)Module1.DatumTargetCircularAreaDiameter(ptr);
					}
				}
								
				value = prop;

				return value; 			
			} 
			set
			{
				var ptr = m_pCDatumTarget;
				if (ptr != null)
				{
					ptr->SetCircularAreaDiameter(value);
				}
			}
		}

		/// <summary>
		/// RectangularAreaLength property.
		/// </summary>
		[Description("The rectangular area length.")]
		public unsafe double RectangularAreaLength
		{ 
			get
			{ 
				var value = (double)0; 

				double prop;
				{
					prop = 0;
					var ptr = m_pCDatumTarget;
					if (ptr != null)
					{
						prop = (double)Module1.DatumTargetRectangularAreaLength(ptr);
					}
				}
								
				value = prop;

				return value; 			
			} 
			set
			{
				var ptr = m_pCDatumTarget;
				if (ptr != null)
				{
					ptr->SetRectangularAreaLength(value);
				}
			}
		}

		/// <summary>
		/// RectangularAreaWidth property.
		/// </summary>
		[Description("The rectangular area width.")]
		public unsafe double RectangularAreaWidth
		{ 
			get
			{ 
				var value = (double)0; 

				double prop;
				{
					prop = 0;
					var ptr = m_pCDatumTarget;
					if (ptr != null)
					{
						prop = (double)Module1.DatumTargetRectangularAreaWidth(ptr);
					}
				}
								
				value = prop;

				return value; 			
			} 
			set
			{
				var ptr = m_pCDatumTarget;
				if (ptr != null)
				{
					ptr->SetRectangularAreaWidth(value);
				}
			}
		}

		/// <summary>
		/// SquareAreaLength property.
		/// </summary>
		[Description("The square area length.")]
		public unsafe double SquareAreaLength
		{ 
			get
			{ 
				var value = (double)0; 

				double prop;
				{
					prop = 0;
					var ptr = m_pCDatumTarget;
					if (ptr != null)
					{
						prop = (double)Module1.DatumTargetSquareAreaLength(ptr);
					}
				}
								
				value = prop;

				return value; 			
			} 
			set
			{
				var ptr = m_pCDatumTarget;
				if (ptr != null)
				{
					ptr->SetSquareAreaLength(value);
				}
			}
		}

		/// <summary>
		/// IsMovable property.
		/// </summary>
		[Description("Is the target movable.")]
		public unsafe bool IsMovable
		{ 
			// VariantBool marshalling exposes this to COM clients as a VARIANT_BOOL. The managed
			// value is false when the native pointer is null.
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get 
			{ 
				bool value = false; 

				bool prop;
				{
					prop = false;
					var ptr = m_pCDatumTarget;
					if (ptr != null)
					{
						prop = Module1.DatumTargetIsMovable(ptr);
					}
				}
								
				value = prop;

				return value; 			
			} 
			set
			{
				var ptr = m_pCDatumTarget;
				if (ptr != null)
				{
					ptr->SetIsMovable(value);
				}
			}
		}

		/// <summary>
		/// IsSuppressed property.
		/// </summary>
		[Description("Is the target suppressed.")]
		public unsafe bool IsSuppressed 
		{ 
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get 
			{ 
				bool value = false; 

				bool prop;
				{
					prop = false;
					var ptr = m_pCDatumTarget;
					if (ptr != null)
					{
						prop = Module1.DatumTargetIsSuppressed(ptr);
					}
				}
								
				value = prop;

				return value; 			
			} 
			set
			{
				var ptr = m_pCDatumTarget;
				if (ptr != null)
				{
					ptr->SetIsSuppressed(value);
				}
			}
		}

		/// <summary>
		/// UserAttribute property.
		/// </summary>
		[Description("The user attribute.")]
		public unsafe int UserAttribute
		{ 
			// Defaults to 0 without a native object.
			get
			{ 
				var value = 0; 

				int prop;
				{
					prop = 0;
					var ptr = m_pCDatumTarget;
					if (ptr != null)
					{
						prop = Module1.DatumTargetUserAttribute(ptr);
					}
				}
								
				value = prop;

				return value; 			
			} 
			set
			{
				var ptr = m_pCDatumTarget;
				if (ptr != null)
				{
					ptr->SetUserAttribute(value);
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Get the version value.
		/// </summary>
		/// <returns>Current version.</returns>
		[ComVisible(false)]
		virtual public int GetVersion()
		{ 
			// m_version is static, so every instance reports and accepts the same number, and
			// LoadObject rejects any other.
			return m_version; 
		}

		/// <summary>
		/// Get strings value.
		/// </summary>
		/// <returns>Current values.</returns>
		[ComVisible(false)]
		virtual public GdtPersistancePairCollection GetStrings()
		{ 
			var pairs = new GdtPersistancePairCollection(); 

			// Only TargetIdentifier is stored as a string. An object without a native block writes
			// an empty string here.
			pairs.Add(new GdtPersistancePair("TargetIdentifier", TargetIdentifier));

			return pairs;
		}

		/// <summary>
		/// Get integers value.
		/// </summary>
		/// <returns>Current values.</returns>
		[ComVisible(false)]
		virtual public GdtPersistancePairCollection GetIntegers()
		{ 
			var pairs = new GdtPersistancePairCollection(); 

			// Each value is boxed, and the booleans become 1 or 0, so all four pairs hold boxed
			// ints that match the (int) unboxing in LoadObject.
			var AreaType = (ValueType)(int)this.AreaType;
			var IsMovable = (ValueType)(this.IsMovable ? 1 : 0);
			var IsSuppressed = (ValueType)(this.IsSuppressed ? 1 : 0);
			var UserAttribute = (ValueType)this.UserAttribute;
		
			pairs.Add(new GdtPersistancePair("AreaType", AreaType));
			pairs.Add(new GdtPersistancePair("IsMovable", IsMovable));
			pairs.Add(new GdtPersistancePair("IsSuppressed", IsSuppressed));
			pairs.Add(new GdtPersistancePair("UserAttribute", UserAttribute));

			return pairs;
		}

		/// <summary>
		/// Get doubles value.
		/// </summary>
		/// <returns>Current values.</returns>
		[ComVisible(false)]
		virtual public GdtPersistancePairCollection GetDoubles()
		{ 
			var pairs = new GdtPersistancePairCollection(); 

			// All four dimensions are saved whatever AreaType is, so a circular target still
			// writes whatever the native object returns for its rectangular and square values.
			var CircularAreaDiameter = (ValueType)this.CircularAreaDiameter;
			var RectangularAreaLength = (ValueType)this.RectangularAreaLength;
			var RectangularAreaWidth = (ValueType)this.RectangularAreaWidth;
			var SquareAreaLength = (ValueType)this.SquareAreaLength;
		
			pairs.Add(new GdtPersistancePair("CircularAreaDiameter", CircularAreaDiameter));
			pairs.Add(new GdtPersistancePair("RectangularAreaLength", RectangularAreaLength));
			pairs.Add(new GdtPersistancePair("RectangularAreaWidth", RectangularAreaWidth));
			pairs.Add(new GdtPersistancePair("SquareAreaLength", SquareAreaLength));

			return pairs;
		}

		/// <summary>
		/// Fetch the referenced features.
		/// </summary>
		/// <returns>Updated pairs.</returns>
		[ComVisible(false)]
		virtual public GdtPersistancePairCollection GetFeatures()
		{ 
			// No feature references are kept, so a new empty collection is returned, as for
			// annotations and related objects.
			var pairs = new GdtPersistancePairCollection(); 
			return pairs;
		}

		/// <summary>
		/// Fetch the referenced annotations.
		/// </summary>
		/// <returns>Updated pairs.</returns>
		[ComVisible(false)]
		virtual public GdtPersistancePairCollection GetAnnotations()
		{ 
			var pairs = new GdtPersistancePairCollection(); 
			return pairs;
		}

		/// <summary>
		/// Fetch the related objects.
		/// </summary>
		/// <returns>Updated pairs.</returns>
		[ComVisible(false)]
		virtual public GdtPersistancePairCollection GetRelatedObjects()
		{ 
			var pairs = new GdtPersistancePairCollection();
			return pairs;
		}

		/// <summary>
		/// Adjust the referenced features.
		/// </summary>
		/// <param name="current">Current pairs.</param>
		/// <returns>Updated pairs.</returns>
		[ComVisible(false)]
		virtual public GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{ 
			// Returns the same collection instance unchanged, since this type holds no references
			// to rewrite.
			return current;
		}

		/// <summary>
		/// Adjust the referenced annotations.
		/// </summary>
		/// <param name="current">Current pairs.</param>
		/// <returns>Updated pairs.</returns>
		[ComVisible(false)]
		virtual public GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{ 
			return current;
		}

		/// <summary>
		/// Load the object.
		/// </summary>
		/// <param name="version">Version.</param>
		/// <param name="integers">Integers.</param>
		/// <param name="doubles">Doubles.</param>
		/// <param name="strings">Strings.</param>
		/// <param name="features">Features.</param>
		/// <param name="annotations">Annotations.</param>
		/// <param name="relatedobjects">Related objects.</param>
		/// <returns>Success.</returns>
		[ComVisible(false)]
		virtual public bool LoadObject(int version,
			GdtPersistancePairCollection integers,
			GdtPersistancePairCollection doubles,
			GdtPersistancePairCollection strings,
			GdtPersistancePairCollection features,
			GdtPersistancePairCollection annotations,
			GdtPersistancePairCollection relatedobjects)
		{ 
			// A version mismatch returns false before any property is touched, so a rejected load
			// leaves the object as it was.
			if (version != m_version) { return false; }

			// found_pair counts matched names within one collection and is reset before each of
			// the three scans.
			var found_pair = new Int32();
			{
				// A null collection is treated as empty, and any name not found keeps its current
				// value.
				for (var i = 0; strings != null && i < strings.Count; ++i)
				{
					var pair = strings[i];

					// A result of 0 from CompareTo is the equality test. A pair whose Name is null
					// throws NullReferenceException here.
					if (pair.Name.CompareTo("TargetIdentifier") == 0)
					{
						found_pair += 1;
						// A NamedObject that is not a string throws InvalidCastException, while a
						// null one passes null to the setter.
						this.TargetIdentifier = (string)pair.NamedObject;
					}
				
					if (found_pair >= 1) { break; }
				}
			}

			found_pair = 0;
			{
				for (var i = 0; integers != null && i < integers.Count; ++i)
				{
					var pair = integers[i];

					if (pair.Name.CompareTo("AreaType") == 0)
					{
						found_pair += 1;
						// The (int) unboxing needs a boxed int or an int-backed enum. A boxed long
						// or double throws InvalidCastException, and a null NamedObject throws
						// NullReferenceException.
						this.AreaType = (GdtDatumTargetAreaType)(int)pair.NamedObject;
					}				
					else if (pair.Name.CompareTo("IsMovable") == 0)
					{
						found_pair += 1;
						// Any nonzero value reads as true, so a stored 1 or 5 both give true,
						// matching the 1 or 0 written by GetIntegers.
						var value_b = (((int)pair.NamedObject) != 0) ? true : false;
						this.IsMovable = value_b;
					}				
					else if (pair.Name.CompareTo("IsSuppressed") == 0)
					{
						found_pair += 1;
						var value_b = (((int)pair.NamedObject) != 0) ? true : false;
						this.IsSuppressed = value_b;
					}				
					else if (pair.Name.CompareTo("UserAttribute") == 0)
					{
						found_pair += 1;
						this.UserAttribute = (int)pair.NamedObject;
					}				
				
					// Every match counts, repeats of one name included, so any four matches end
					// the scan whatever names they were.
					if (found_pair >= 4) { break; }
				}
			}

			found_pair = 0;
			{
				for (var i = 0; doubles != null && i < doubles.Count; ++i)
				{
					var pair = doubles[i];

					if (pair.Name.CompareTo("CircularAreaDiameter") == 0)
					{
						found_pair += 1;
						// Unboxing needs a boxed double, so a boxed int such as 5 throws
						// InvalidCastException rather than converting.
						this.CircularAreaDiameter = (double)pair.NamedObject;
					}				
					else if (pair.Name.CompareTo("RectangularAreaLength") == 0)
					{
						found_pair += 1;
						this.RectangularAreaLength = (double)pair.NamedObject;
					}				
					else if (pair.Name.CompareTo("RectangularAreaWidth") == 0)
					{
						found_pair += 1;
						this.RectangularAreaWidth = (double)pair.NamedObject;
					}				
					else if (pair.Name.CompareTo("SquareAreaLength") == 0)
					{
						found_pair += 1;
						this.SquareAreaLength = (double)pair.NamedObject;
					}				
				
					if (found_pair >= 4) { break; }
				}
			}

			// true means only that the version matched, not that any pair was found.
			return true;
		}

		/// <summary>
		/// Get the CDatumTarget* pointer.
		/// </summary>
		/// <returns>GDT object.</returns>
		[ComVisible(false)]
		unsafe public global::GDTAnalysis.CDatumTarget* GetInternalObject()
		{
			// The pointer stays owned by this object and is freed by Dispose or the finalizer. It
			// is null after either, or after a failed allocation, so callers must not keep or
			// delete it.
			return m_pCDatumTarget;
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Finalizer.
		/// </summary>
		~GdtDatumTarget()
		{ 
			// The finalizer passes false, which goes straight to ReleaseNativeObject.
			this.Dispose(false);
		}

		/// <summary>
		/// Dispose.
		/// </summary>
		/// <param name="disposing">Explicit.</param>
		[HandleProcessCorruptedStateExceptions]
		virtual protected void Dispose(bool disposing)
		{ 
			// Both branches end in ReleaseNativeObject, and only explicit disposal goes through
			// Dtor.
			if (disposing)
			{
				this.Dtor();
			}
			else
			{
				this.ReleaseNativeObject();
			}
		}

		/// <summary>
		/// Dispose.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			// Suppressing finalization after the release stops the finalizer from running the
			// release a second time.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		void Dtor()
		{ 	
			this.ReleaseNativeObject();
		}

		/// <summary>
		/// Release the native object.
		/// </summary>
		unsafe void ReleaseNativeObject()
		{
			{			
				var ptr = m_pCDatumTarget;
				if (ptr != null)
				{
					// The native pointer is handed to DestroyNativeString, then its block is
					// returned with the 120-byte size used by @new in the constructors.
					Module1.DestroyNativeString((global::GDTAnalysis.CMyString*)ptr);
					Module1.@delete(ptr, 120); 
				}
			}
			
			// Clearing the field makes repeated Dispose calls and later property access see a null
			// pointer and fall back to defaults.
			m_pCDatumTarget = null;
		}

		#endregion

		#region Data Members

		/// <summary>
		/// Version.
		/// </summary>
		static int m_version = 1;

		/// <summary>
		/// GDT datum target.
		/// </summary>
		unsafe global::GDTAnalysis.CDatumTarget* m_pCDatumTarget;

		#endregion
	}

	#endregion
}
