using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// Class <c>GdtWidth</c> stores the information about a width dimension tolerance.
	/// </summary>
	[
	System.Runtime.InteropServices.ComVisible(true), 
	System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual),
	System.Runtime.InteropServices.Guid("A03B034F-8069-442C-8217-888FE251A943"),
	CLSCompliant(true),
	Description("A width dimension tolerance object.")
	]
	public partial class GdtWidth : GdtDimensionTolerance, ICloneable, IGdtPersistance
	{
		#region Private Data Members

		IntPtr m_pCGDTWidth;

		/// <summary>
		/// A pointer to an array of size characteristics for the part on the upper side of the width
		/// </summary>
		GdtSizeCharacteristicCollection m_pGdtUpperSizeCharacteristicCollection;

		/// <summary>
		/// A pointer to an array of size characteristics for the part on the lower side of the width
		/// </summary>
		GdtSizeCharacteristicCollection m_pGdtLowerSizeCharacteristicCollection;

        /// <summary>
        /// The persistence version of the width object.
        /// </summary>
        private static int m_version = 1;

        #endregion


        #region Public Methods

        /// <summary>
		///	Initializes a new instance of the <c>GDTWidth</c> class.  This constructor 
		///	creates a <c>CGDTWidth</c> object and attaches this object to it.
		/// </summary>
		public GdtWidth() : base()
		{
			unsafe
			{
				bool bCreated = false;
				try
				{
					CGDTWidth* pCGDTWidth = null;
					// Raw native storage is allocated first so the constructor can run in place;
					// if construction throws, the finally block below hands this block back with
					// the same size.
					CGDTWidth* pMemory = (CGDTWidth*)Module1.@new(456ul);
					bool bConstructed = false;
					try
					{
						// A null allocation skips construction and leaves the pointer null, which
						// every getter below treats as "no native object" and answers false.
						if (pMemory != null)
							pCGDTWidth = Module1.CGDTWidthConstructor(pMemory);
						bConstructed = true;
					}
					finally
					{
						// Only memory whose constructor failed is deleted here; once constructed,
						// the object belongs to this wrapper and the base tolerance and must not
						// be freed twice.
						if (!bConstructed)
							Module1.delete(pMemory, 456ul);
					}

					m_pCGDTWidth = new IntPtr(pCGDTWidth);
					// The base class is given the same native object through its tolerance
					// interface, so base persistence and the accessors here work on one instance.
					SetDimensionTolerance((IGDTDimensionTolerance*)pCGDTWidth);
					bCreated = true;
				}
				finally
				{
					// Any failure before the wrapper is fully attached disposes the base part at
					// once, so a half-built object never survives and never waits for
					// finalization.
					if (!bCreated)
						base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// True if the ASME independency requirement applies to the tolerance.
		/// </summary>
		[
		Description("True if the ASME independency requirement applies to the tolerance.")
		]
		public bool IsIndependencyRequirement
		{
			// VariantBool makes the value cross COM as VARIANT_BOOL, so script and VB callers see
			// true as -1 rather than 1.
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				unsafe
				{
					// A null pointer is possible when allocation returned null; the getter then
					// reports false rather than dereferencing it.
					CGDTWidth* pCGDTWidth = (CGDTWidth*)m_pCGDTWidth;

					bool bRetVal = false;

					if (pCGDTWidth != null)
						bRetVal = pCGDTWidth->IsIndependencyRequirement();

					return bRetVal;
				}
			}
			[param: MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				global::GDTAnalysis.WidthState state = WidthState;
				if (state != null)
					state.IsIndependencyRequirement = value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>
		/// True if ISO envelope requirement applies to the tolerance.
		/// </summary>
		[
		Description("True if ISO envelope requirement applies to the tolerance.")
		]
		public bool IsEnvelopeRequirement
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				unsafe
				{
					CGDTWidth* pCGDTWidth = (CGDTWidth *)m_pCGDTWidth;

					bool bRetVal = false;

					if (pCGDTWidth != null)
						bRetVal = pCGDTWidth->IsEnvelopeRequirement();

					return bRetVal;
				}
			}
			[param: MarshalAs(UnmanagedType.VariantBool)]
			set
			{
				global::GDTAnalysis.WidthState state = WidthState;
				if (state != null)
					state.IsEnvelopeRequirement = value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>
		/// The opposed points not found.
		/// </summary>
		[
		Description("The opposed points not found.")
		]
		public bool OpposedPointsNotFound
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				unsafe
				{
					CGDTWidth* pCGDTWidth = (CGDTWidth *)m_pCGDTWidth;

					bool bRetVal = false;

					if (pCGDTWidth != null)
						bRetVal = pCGDTWidth->OpposedPointsNotFound();

					return bRetVal;
				}
			}
		}

		/// <summary>
		/// The state of the attached native width, null while detached.
		/// </summary>
		private unsafe global::GDTAnalysis.WidthState WidthState
		{
			get { return Module1.GetState<global::GDTAnalysis.WidthState>((CGDTWidth*)m_pCGDTWidth); }
		}

		[Description("Method to get the ISO lower size characteristics.")]
		public GdtSizeCharacteristicCollection GetIsoLowerCharacteristics()
		{
			return m_pGdtLowerSizeCharacteristicCollection;
		}

		[Description("Method to set the ISO lower size characteristics.")]
		public void SetIsoLowerCharacteristics(GdtSizeCharacteristicCollection characteristics)
		{
			m_pGdtLowerSizeCharacteristicCollection = characteristics;
			global::GDTAnalysis.WidthState state = WidthState;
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
			m_pGdtUpperSizeCharacteristicCollection = characteristics;
			global::GDTAnalysis.WidthState state = WidthState;
			if (state != null)
				state.UpperCharacteristics = characteristics;
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
		}

		/// <summary>
		/// The results of the last evaluation: each holds the measured width and the distance out of tolerance.
		/// </summary>
		[Description("The results of the last evaluation, one per evaluated feature.")]
		public GdtWidthResultCollection GetResults()
		{
			GdtWidthResultCollection results = new GdtWidthResultCollection();
			foreach (global::GDTAnalysis.ToleranceResult r in LastResults)
				results.Add(new GdtWidthResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1)));
			return results;
		}

		#endregion




		#region IGdtPersistance

        /// <summary>
        /// Gets the version.
        /// </summary>
        /// <returns></returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override int GetVersion()
		{
			// LoadObject refuses any other version, so this number has to change whenever the set
			// of saved names or their meaning changes.
			return m_version;
		}

        /// <summary>
        /// Function <c>GetString()</c> returns an array of string material member data that defines the internal data of the object.  String material data can be used
        /// to persist the object as a string
        /// </summary>
        /// <returns></returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection GetStrings()
		{
			GdtPersistancePairCollection GdtPersistancePairCollection = base.GetStrings();

			return GdtPersistancePairCollection;
		}

        /// <summary>
        /// Function <c>GetIntegers</c> returns an array of integer material member data that defines the internal data of the object.  Integer material data can be used
        /// to persist the object as a string
        /// </summary>
        /// <returns></returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection GdtPersistancePairCollection = base.GetIntegers();

			GdtPersistancePair GdtPersistancePair = null;

			object value = null;

			// Flags are stored as 1 or 0; LoadObject reads any nonzero value as true.
			value = IsIndependencyRequirement ? 1 : 0;
			GdtPersistancePair = new GdtPersistancePair("IsIndependencyRequirement", value);
			GdtPersistancePairCollection.Add(GdtPersistancePair);

			value = IsEnvelopeRequirement ? 1 : 0;
			GdtPersistancePair = new GdtPersistancePair("IsEnvelopeRequirement", value);
			GdtPersistancePairCollection.Add(GdtPersistancePair);

			// Saved under its own name so LoadObject can restore it without depending on where it
			// sits in the collection.
			value = IsoUnitedFeature ? 1 : 0;
			GdtPersistancePair = new GdtPersistancePair("IsoUnitedFeature", value);
			GdtPersistancePairCollection.Add(GdtPersistancePair);

			return GdtPersistancePairCollection;
		}

        /// <summary>
        /// Function <c>GetDoubles</c> returns an array of double material member data that defines the internal data of the object.  Double material data can be used
        /// to persist the object as a string
        /// </summary>
        /// <returns></returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection GdtPersistancePairCollection = base.GetDoubles();

			GdtPersistancePair GdtPersistancePair = null;

			object value;

			value = OpposedCriteria;
			GdtPersistancePair = new GdtPersistancePair("OpposedCriteria", value);
			GdtPersistancePairCollection.Add(GdtPersistancePair);

			return GdtPersistancePairCollection;
		}
		/// <summary>
		/// Function <c>GetFeatures</c>returns a reference to any "owned" feature member data that defines the internal data of the object.  Owned features are those that are destroyed with the object.
		/// </summary>
		/// <returns></returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection GetFeatures()
		{
			GdtPersistancePairCollection sArrayOfPersistancePairs = base.GetFeatures();

			return sArrayOfPersistancePairs;
		}

		/// <summary>
		/// Function <c>GetAnnotations</c>returns a reference to any "owned" annotation member data that defines the internal data of the object.  Owned annotations are those that are destroyed with the object.
		/// </summary>
		/// <returns></returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			GdtPersistancePairCollection GdtPersistancePairCollection = base.GetAnnotations();

			return GdtPersistancePairCollection;
		}

        /// <summary>
        /// Function <c>GetRelatedObject()</c> returns any other object member data that defines the internal data of the object.  Unlike anything that is returned from GetFeature / GetAnnotations,
        /// these objects are not destroyed with the object; hence, we don't treat them like a parent / child relationship.
        /// </summary>
        /// <returns></returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection GdtPersistancePairCollection = base.GetRelatedObjects();

			// The characteristic collections are saved as related objects, not owned features,
			// because this object is not responsible for destroying them.
			GdtPersistancePairCollection.Add(new GdtPersistancePair("IsoLowerCharacteristics", GetIsoLowerCharacteristics()));
			GdtPersistancePairCollection.Add(new GdtPersistancePair("IsoUpperCharacteristics", GetIsoUpperCharacteristics()));

			return GdtPersistancePairCollection;
		}

		/// <summary>
		/// Function <c>GetReferencedFeatures</c> returns an array of referenced feature member data that defines the internal data of the object.  Referenced features are only referenced and not owned.  We do not delete these objects when we destroy this object.
		/// </summary>
		/// <returns></returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			GdtPersistancePairCollection GdtPersistancePairCollection = base.ReferencedFeatures(current);

			return GdtPersistancePairCollection;
		}

        /// <summary>
		/// Function <c>GetReferencedAnnotations</c> returns an array of referenced annotation member data that defines the internal data of the object.  Referenced annotations only referenced and not owned.  
		/// We do not delete these objects when we destroy this object.
        /// </summary>
        /// <param name="current">Array of annotations currently associated with another object</param>
        /// <returns></returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			GdtPersistancePairCollection arrayOfPersistancePairs = base.ReferencedAnnotations(current);

			return arrayOfPersistancePairs;
		}

		/// <summary>
		/// Function <c>LoadObject</c> accepts a fully instantiated GDT Object and loads its persisted data into the internal data of the object.
		/// </summary>
		/// <returns></returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// A version mismatch stops loading before any field changes, so the object keeps its
			// current settings.
			if (version != m_version)
				return false;

			// Base data is restored first; if it fails, the width-specific values below stay
			// untouched.
			if (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)
				return false;

			// The counter lets the scan stop once all three known flags have been read, for
			// example after the third match in a list of ten pairs.
			int found = 0;
			if (integers != null)
			{
				for (int i = 0; i < integers.Count; i++)
				{
					GdtPersistancePair GdtPersistancePair = integers[i];
					if (GdtPersistancePair.Name.CompareTo("IsIndependencyRequirement") == 0)
					{
						found++;
						// The stored value is unboxed straight to int, so it must have been saved
						// as a boxed int as GetIntegers does; any other type throws an
						// InvalidCastException here.
						IsIndependencyRequirement = ((int)GdtPersistancePair.NamedObject != 0);
					}
					else if (GdtPersistancePair.Name.CompareTo("IsEnvelopeRequirement") == 0)
					{
						found++;
						IsEnvelopeRequirement = ((int)GdtPersistancePair.NamedObject != 0);
					}
					else if (GdtPersistancePair.Name.CompareTo("IsoUnitedFeature") == 0)
					{
						found++;
						IsoUnitedFeature = ((int)GdtPersistancePair.NamedObject != 0);
					}

					// A name that appears twice counts twice, so a duplicate can end the scan
					// before a later flag is read.
					if (found >= 3)
						break;
				}
			}

			// Each group of pairs is counted separately, so the counter is reset before every
			// scan.
			found = 0;
			if (doubles != null)
			{
				for (int i = 0; i < doubles.Count; i++)
				{
					GdtPersistancePair doubleArray = doubles[i];
					if (doubleArray.Name.CompareTo("OpposedCriteria") == 0)
					{
						found++;
						// The unbox needs a boxed double exactly; an int saved under this name
						// would throw.
						OpposedCriteria = (double)doubleArray.NamedObject;
					}

					if (found >= 1)
						break;
				}
			}

			found = 0;
			if (relatedobjects != null)
			{
				for (int i = 0; i < relatedobjects.Count; i++)
				{
					GdtPersistancePair relatedObject = relatedobjects[i];
					if (relatedObject.Name.CompareTo("IsoLowerCharacteristics") == 0)
					{
						found++;
						// A pair whose value is not a GdtSizeCharacteristicCollection is passed on
						// as null by the "as" cast.
						SetIsoLowerCharacteristics(relatedObject.NamedObject as GdtSizeCharacteristicCollection);
					}
					else if (relatedObject.Name.CompareTo("IsoUpperCharacteristics") == 0)
					{
						found++;
						SetIsoUpperCharacteristics(relatedObject.NamedObject as GdtSizeCharacteristicCollection);
					}

					if (found >= 2)
						break;
				}
			}

			return true;
		}

		#endregion




		#region Overloaded Methods

        /// <summary>
		/// Returns a string describing the width object type.
		/// </summary>
		/// <returns>A string describing the width object.</returns>
		[
		Description("A string describing the object type")
		]
		public override string ToString()
		{
			return Module1.ResourceString("IDS_WIDTH");
		}

		private void DisposeObject()
		{
			ReleaseObject();
		}

		/// <summary>
		/// Releases the native width with the size it was allocated with.
		/// </summary>
		private unsafe void ReleaseObject()
		{
			CGDTWidth* p = (CGDTWidth*)m_pCGDTWidth;
			m_pCGDTWidth = IntPtr.Zero;
			Module1.ReleaseObject(p, 456ul);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Call the class destructor
				try
				{
					// The return still runs the finally, so the base part is always disposed after
					// this class has released its own object.
					DisposeObject();
					return;
				}
				// we need to ensure that we call the parent object's destructor
				// as well.
				finally
				{
					base.Dispose(disposing);
				}
			}

			// Release the object, then call the parent class destructor
			try
			{
				// The finalizer path releases only this object and then the base part, whether or
				// not the release throws.
				ReleaseObject();
				return;
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		#endregion

	}
}
