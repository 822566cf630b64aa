using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// This class is the abstract base classes for simple toruss.
	/// </summary>
	[Guid("4B3D8E28-4D26-47DF-A1F8-D702E9F48221")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	[Description("A simple torus object, base class for all torus feature types."), CLSCompliant(true)]
	public abstract partial class GdtSimpleTorus : GdtFeature, IGdtPersistance
	{
		/// <summary>
		/// The unmanaged simple torus this object wraps.
		/// </summary>
		private unsafe IGDTSimpleTorus* m_pGDTSimpleTorus;

		[Description("Returns the nominal torus.")]
		public unsafe MidaVex.Geometry.GeoTorus GetNomTorus()
		{
			MidaVex.Geometry.GeoTorus result = new MidaVex.Geometry.GeoTorus();
			if (m_pGDTSimpleTorus != null)
			{
				m_pGDTSimpleTorus->GetNomTorus((global::GDTAnalysis.CTorus*)result.GetNativePointer());
			}
			return result;
		}

		[Description("Sets the nominal torus.")]
		public unsafe void SetNomTorus(MidaVex.Geometry.GeoTorus value)
		{
			if (m_pGDTSimpleTorus != null && value != null && value.GetNativePointer() != null)
			{
				m_pGDTSimpleTorus->SetNomTorus((global::GDTAnalysis.CTorus*)value.GetNativePointer());
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
			}
		}

		[Description("Returns the actual (fitted) torus after Compute, null before.")]
		public unsafe MidaVex.Geometry.GeoTorus GetActTorus()
		{
			if (m_pGDTSimpleTorus == null)
			{
				return null;
			}
			MidaVex.Geometry.GeoTorus result = new MidaVex.Geometry.GeoTorus();
			if (!m_pGDTSimpleTorus->GetActTorus((global::GDTAnalysis.CTorus*)result.GetNativePointer()))
			{
				result.Dispose();
				return null;
			}
			return result;
		}

		/// <summary>
		/// Reads back the nominal torus saved by GetRelatedObjects, after the base levels.
		/// </summary>
		[ComVisible(false)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
			{
				return false;
			}
			for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
			{
				GdtPersistancePair pair = relatedobjects[i];
				if (pair.Name.CompareTo("NomTorus") == 0 && pair.NamedObject is MidaVex.Geometry.GeoTorus)
				{
					SetNomTorus((MidaVex.Geometry.GeoTorus)pair.NamedObject);
				}
			}
			return true;
		}

		#region Constructors
		/// <summary>
		/// protected constructor.
		/// </summary>
		protected unsafe GdtSimpleTorus() : base()
		{
			// Starts null; a derived constructor supplies the native torus through SetSimpleTorus.
			m_pGDTSimpleTorus = (IGDTSimpleTorus*) 0;
		}
		#endregion Constructors

		/// <summary>
		/// Sets the unmanaged simple torus and passes it on to the base class.
		/// </summary>
		/// <param name="obj">
		/// The unmanaged simple torus.
		/// </param>
		private protected unsafe void SetSimpleTorus(IGDTSimpleTorus* obj)
		{
			// Both this pointer and the base feature pointer refer to the same native object.
			// Setting them in one call keeps the two from drifting apart.
			m_pGDTSimpleTorus = obj;
			SetFeature((IGDTFeature*)obj);
		}

		#region Destructor
		/// <summary>
		/// Releases everything held by this object.
		/// </summary>
		private void ReleaseAll()
		{
			ReleaseUnmanaged();
		}

		/// <summary>
		/// Releases the reference to the unmanaged simple torus.
		/// </summary>
		private unsafe void ReleaseUnmanaged()
		{
			// This only drops this wrapper's copy of the pointer. Nothing here frees or releases
			// the native torus.
			m_pGDTSimpleTorus = (IGDTSimpleTorus*) 0;
		}

		/// <summary>
		/// Protected method to cleanup unmanaged resources
		/// </summary>
		/// <param name="fDisposing">
		/// true
		/// </param>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose(bool fDisposing)
		{
			// The disposing path runs ReleaseAll, while the finalizer path only clears the
			// unmanaged pointer. In both, base.Dispose runs in a finally block, so the base class
			// is cleaned up even if the release step throws.
			if (fDisposing)
			{
				// Cleanup managed resources
				try
				{
					// Cleanup unmanaged resources
					ReleaseAll();
				}
				finally
				{
					// Execute base dispose
					base.Dispose(true);
				}
			}
			else
			{
				// Cleanup unmanaged resources
				try
				{
					ReleaseUnmanaged();
				}
				finally
				{
					// Execute base dispose
					base.Dispose(false);
				}

			}

		}

		#endregion Destructor

		#region IGdtPersistance

		/// <summary>
		/// The version number of the unmanaged object this component wraps.  This 
		/// is the version of the component, not this managed wrapper.
		/// </summary>
		static int m_version = 1;

		/// <summary>
		/// This is level 1 of the hierarchy. Derived classes return their own m_version from their
		/// overrides.
		/// </summary>
		[ComVisible(false)]
		public override int GetVersion()
		{
			return m_version;
		}
		/// <summary>
		/// Returns a string array of the IGdtPersistance properties used by DynamO to populate
		/// the object.
		/// </summary>
		/// <returns>
		/// The string array of persistance properties.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			// This method uses the base class to return this objects strings (we
			// don't have our own, so we just use the base class providing its strings.)
			return base.GetStrings();
		}
		/// <summary>
		/// Returns a string array of the Value Type properties used by DynamO to populate
		/// the object.
		/// </summary>
		/// <returns>
		/// The string array of persistance properties.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			// Use the base class and add the simple torus version.
			GdtPersistancePairCollection Integers = base.GetIntegers();
			// The key name is part of the saved data, so renaming it changes what later loads can
			// find. The value written is m_version, currently 1.
			Integers.Add(new GdtPersistancePair("SimpleTorusVersion", m_version));
			return Integers;
				
		}
		/// <summary>
		/// Returns a string array of the double properties used by DynamO to populate
		/// the object.
		/// </summary>
		/// <returns>
		/// The string array of persistance properties.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			return base.GetDoubles();
		}
		/// <summary>
		/// Returns an NamedObject array of the feature properties used by DynamO to populate
		/// the object.
		/// </summary>
		/// <returns>
		/// The array of NamedObject persistance properties.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			// Return our base classes since we don't have our own feature properties.
			return base.GetFeatures();
		}
		/// <summary>
		/// Returns an NamedObject array of the feature annotation properties used by DynamO 
		/// to populate the object.
		/// </summary>
		/// <returns>
		/// The array of NamedObject persistance properties.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			// Return our base classes since we don't have our own feature properties.
			return base.GetAnnotations();
		}
		/// <summary>
		/// Returns an NamedObject array of the feature related objects properties used by DynamO 
		/// to populate the object.
		/// </summary>
		/// <returns>
		/// The array of NamedObject persistance properties.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			// Add the nominal torus to the base class related objects.
			GdtPersistancePairCollection RelatedObjs = base.GetRelatedObjects();
			// The nominal torus is saved under "NomTorus" as a related object. Whatever
			// GetNomTorus returns is added as is.
			RelatedObjs.Add(new GdtPersistancePair("NomTorus", GetNomTorus()));
			return RelatedObjs;
		}
		/// <summary>
		/// Returns the IGdtPersistance list of direct referenced features when this feature is selected
		/// in DynamO.
		/// </summary>
		/// <param name="current">
		/// The list of current selected referenced features selected.
		/// </param>
		/// <returns>
		/// The list of current selected referenced features.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// Call our base classes implementation to get the base classes list.
			return base.ReferencedFeatures(current);
		}
		/// <summary>
		/// Returns the IGdtPersistance list of referenced annotations when this 
		/// annotation is selected in DynamO.
		/// </summary>
		/// <param name="current">
		/// The list of current selected referenced annotations selected.
		/// </param>
		/// <returns>
		/// The list of current selected referenced annotations.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			// Call our base classes implementation to get the base classes list.
			return base.ReferencedAnnotations(current);
		}
		#endregion IGdtPersistance

	}
}
