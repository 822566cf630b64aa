using System;
using System.Runtime.InteropServices;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary> Class <c>GdtLength</c> stores the information about a length dimension tolerance. </summary>
	[
	System.Runtime.InteropServices.ComVisible(true), 
	System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual),
	System.Runtime.InteropServices.Guid("AA451171-4F4F-4120-BF0F-E07630AD2E49"),
	CLSCompliant(true),
	Description("A length dimension tolerance object.")
	]
	public partial class GdtLength : GdtDimensionTolerance, ICloneable, IGdtPersistance
	{

		#region Type Declarations
		/// <summary> Defines the LengthType of the dimension </summary>
		/// 
		[
		System.Runtime.InteropServices.ComVisible(true),
		Description("Defines the type of dimension."),
		System.Runtime.InteropServices.Guid("78F30F99-2F45-48D6-ADB1-FE95BC67AC5B")
		]
		public enum GdtLengthType
		{
			/// <summary> Measurement from the end of the feature to the other end </summary>
			EndToEnd = 0,

			/// <summary> Measurement from the center of the feature to the other center (e.g. center to center distance) </summary>
			CenterToCenter = 1
		}
		#endregion

		#region Properties
		/// <summary>
		/// The state of the attached native length, null while detached.
		/// </summary>
		private unsafe global::GDTAnalysis.LengthState LengthState
		{
			get { return Module1.GetState<global::GDTAnalysis.LengthState>((CGDTLength*)m_pCGDTLength); }
		}

		[Description("Defines the type of dimension.")]
		public GdtLengthType LengthType
		{
			get
			{
				global::GDTAnalysis.LengthState state = LengthState;
				return state != null ? (GdtLengthType)state.LengthType : GdtLengthType.EndToEnd;
			}
			set
			{
				global::GDTAnalysis.LengthState state = LengthState;
				if (state != null)
					state.LengthType = (int)value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>
		/// The results of the last evaluation: each holds the measured length and the distance out of tolerance.
		/// </summary>
		[Description("The results of the last evaluation, one per evaluated feature.")]
		public GdtLengthResultCollection GetResults()
		{
			GdtLengthResultCollection results = new GdtLengthResultCollection();
			foreach (global::GDTAnalysis.ToleranceResult r in LastResults)
				results.Add(new GdtLengthResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1)));
			return results;
		}

		#endregion


		#region Private Data Members
		
        private IntPtr m_pCGDTLength; 
        private static int m_version = 1;

		#endregion

		#region Public Methods

		/// <summary>
		/// Initializes a new instance of the GdtLength class.  This constructor creates
		/// a CGDTLength object and attaches this object to it.
		/// </summary>
		public GdtLength()
			: base()
		{
			unsafe
			{
				bool bCreated = false;
				try
				{
					CGDTLength* pCGDTLength = null;
					// Raw native storage is allocated before the in-place constructor runs; the
					// finally below returns this block, with the same size, only if construction
					// throws.
					CGDTLength* pMemory = (CGDTLength*)Module1.@new(392ul);
					bool bConstructed = false;
					try
					{
						// When allocation returns null, construction is skipped and a null native
						// pointer is stored.
						if (pMemory != null)
							pCGDTLength = Module1.CGDTLengthConstructor(pMemory);
						bConstructed = true;
					}
					finally
					{
						// Once constructed, the native object belongs to the wrapper and the base
						// tolerance, so it is freed here only when construction failed.
						if (!bConstructed)
							Module1.delete(pMemory, 392ul);
					}

					m_pCGDTLength = new IntPtr(pCGDTLength);
					// The base class works on the same native instance through its tolerance
					// interface, so base persistence covers the shared fields.
					SetDimensionTolerance((IGDTDimensionTolerance*)pCGDTLength);
					bCreated = true;
				}
				finally
				{
					// If attaching fails, the base part is disposed at once so that no half-built
					// wrapper remains.
					if (!bCreated)
						base.Dispose(true);
				}
			}
		}
		#endregion

		#region IGdtPersistance

		/// <summary>
		/// Gets the persistence version of the length object.
		/// </summary>
		/// <returns> The version number.</returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override int GetVersion()
		{
			return m_version;
		}

		/// <summary>
		/// Function <c>GetString</c> returns an array of string material 
		/// member data that defines the internal data of the object.  
		/// String material data can be used to persist the object as a string.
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
		/// Function GetIntegers returns an array of integer material member data that defines the
		/// internal data of the object.  Integer material data can be used to 
		/// persist the object as a string.
		/// </summary>
		/// <returns></returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection GdtPersistancePairCollection = base.GetIntegers();

			GdtPersistancePair GdtPersistancePair = null;

			// 1. LengthType
			object value = (int)LengthType;
			GdtPersistancePair = new GdtPersistancePair("LengthType", value);
			GdtPersistancePairCollection.Add(GdtPersistancePair);

			return GdtPersistancePairCollection;
		}

		/// <summary>
		/// Function GetDoubles returns an array of double material member data that defines the
		/// internal data of the object.  Double material data can be used to 
		/// persist the object as a string.
		/// </summary>
		/// <returns> </returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection GdtPersistancePairCollection = base.GetDoubles();

			return GdtPersistancePairCollection;
		}

		/// <summary>
		/// Function GetFeatures returns a reference to any "owned" feature 
		/// member data that defines the internal data of the object.  
		/// Owned features are those that are destroyed with the object.
		/// </summary>
		/// <returns> </returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection GetFeatures()
		{
			GdtPersistancePairCollection GdtPersistancePairCollection = base.GetFeatures();

			return GdtPersistancePairCollection;
		}

		/// <summary>
		/// Function GetAnnotations returns a reference to any "owned" annotation 
		/// member data that defines the internal data of the object.  
		/// Owned annotations are those that are destroyed with the object.
		/// </summary>
		/// <returns> </returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			GdtPersistancePairCollection GdtPersistancePairCollection = base.GetAnnotations();

			return GdtPersistancePairCollection;
		}

		/// <summary>
		/// Function GetRelatedObject returns any other object member data 
		/// that defines the internal data of the object.  Unlike anything
		/// that is returned from GetFeature / GetAnnotations, these objects
		/// are not destroyed with the object; hence, we don't treat them
		/// like a parent / child relationship.
		/// </summary>
		/// <returns> </returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection GdtPersistancePairCollection = base.GetRelatedObjects();

			return GdtPersistancePairCollection;
		}

		/// <summary>
		/// Function GetReferencedFeatures returns an array of referenced 
		/// feature member data that defines the internal data 
		/// of the object.  Referenced features are only referenced and not owned.  
		/// We do not delete these objects when we destroy this object.
		/// </summary>
		/// <returns> </returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			GdtPersistancePairCollection GdtPersistancePairCollection = base.ReferencedFeatures(current);

			return GdtPersistancePairCollection;
		}

		/// <summary>
		/// Function GetReferencedAnnotations returns an array of referenced 
		/// annotation member data that defines the internal data of the object.  
		/// Referenced annotations only referenced and not owned.  
		/// We do not delete these objects when we destroy this object.
		/// </summary>
		/// <param name="current">array of annotation currently associated 
		/// with another object</param>
		/// <returns> </returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			GdtPersistancePairCollection GdtPersistancePairCollection = base.ReferencedAnnotations(current);

			return GdtPersistancePairCollection;
		}

		/// <summary>
		/// Function LoadObject accepts a fully instantiated GDT Object and loads 
		/// integers into the internal data of the object.
		/// </summary>
		/// <returns> </returns>
		[
		System.Runtime.InteropServices.ComVisibleAttribute(false)
		]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// Any version other than the current one is refused before anything changes.
			if (version != m_version)
				return false;

			// Base fields load first; a base failure returns false before LengthType is touched.
			if (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)
				return false;

			int found = 0;
			if (integers != null)
			{
				for (int i = 0; i < integers.Count; i++)
				{
					GdtPersistancePair GdtPersistancePair = integers[i];
					if (GdtPersistancePair.Name.CompareTo("LengthType") == 0)
					{
						found++;
						// The stored value must be a boxed int; an int with no enum member still
						// casts through and is assigned without any check.
						LengthType = (GdtLength.GdtLengthType)(int)GdtPersistancePair.NamedObject;
					}

					// Only one name is expected, so the scan ends at the first match and later
					// duplicates are ignored.
					if (found >= 1)
						break;
				}
			}

			return true;
		}
		#endregion

		#region Overloaded Methods


		/// <summary>
		/// Function ToString returns a string representation of this
		/// tolerance object.
		/// </summary>
		/// <returns></returns>
		[
		Description("A string describing the object type")
		]
		public override string ToString()
		{
			return Module1.ResourceString("IDS_LENGTH");
		}

		private void DisposeObject()
		{
			ReleaseObject();
		}

		/// <summary>
		/// Releases the native length with the size it was allocated with.
		/// </summary>
		private unsafe void ReleaseObject()
		{
			CGDTLength* p = (CGDTLength*)m_pCGDTLength;
			m_pCGDTLength = IntPtr.Zero;
			Module1.ReleaseObject(p, 392ul);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{

			if (disposing)
			{
				// Call the class destructor
				try
				{
					// The return still runs the finally, so the base is always disposed after this
					// class has released its own object.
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
				// On the finalizer path this object is released first and the base part is
				// disposed afterwards, even if the release throws.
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
