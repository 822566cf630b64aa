using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;
using MidaVex.GdtAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A simple ellipse feature object, base class for all ellipse feature types.
	/// </summary>
	[Guid("3BCDB2DA-57D2-4E1B-A357-581E8875506D")]
	[ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true)]
	[Description("A simple ellipse feature object, base class for all ellipse feature types.")]
	[ComVisible(true)]
	abstract public partial class GdtSimpleEllipse : GdtFeature, IGdtPersistance
	{
		#region GDTSimpleEllipse Data members and methods...

		/// <summary>
		/// Holds the same native object that SetSimpleEllipse also passes to the base as its
		/// feature pointer, so both views always refer to one instance.
		/// </summary>
		private unsafe global::GDTAnalysis.IGDTSimpleEllipse* m_pGDTSimpleEllipse;

		[Description("Returns the nominal ellipse.")]
		public unsafe MidaVex.Geometry.GeoEllipse GetNomEllipse()
		{
			MidaVex.Geometry.GeoEllipse result = new MidaVex.Geometry.GeoEllipse();
			if (m_pGDTSimpleEllipse != null)
			{
				m_pGDTSimpleEllipse->GetNomEllipse((global::GDTAnalysis.CEllipse*)result.GetNativePointer());
			}
			return result;
		}

		[Description("Sets the nominal ellipse.")]
		public unsafe void SetNomEllipse(MidaVex.Geometry.GeoEllipse value)
		{
			if (m_pGDTSimpleEllipse != null && value != null && value.GetNativePointer() != null)
			{
				m_pGDTSimpleEllipse->SetNomEllipse((global::GDTAnalysis.CEllipse*)value.GetNativePointer());
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
			}
		}

		[Description("Returns the actual (fitted) ellipse after Compute, null before.")]
		public unsafe MidaVex.Geometry.GeoEllipse GetActEllipse()
		{
			if (m_pGDTSimpleEllipse == null)
			{
				return null;
			}
			MidaVex.Geometry.GeoEllipse result = new MidaVex.Geometry.GeoEllipse();
			if (!m_pGDTSimpleEllipse->GetActEllipse((global::GDTAnalysis.CEllipse*)result.GetNativePointer()))
			{
				result.Dispose();
				return null;
			}
			return result;
		}

		/// <summary>
		/// Reads back the nominal ellipse saved by GetRelatedObjects, after the base levels.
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
				if (pair.Name.CompareTo("NomEllipse") == 0 && pair.NamedObject is MidaVex.Geometry.GeoEllipse)
				{
					SetNomEllipse((MidaVex.Geometry.GeoEllipse)pair.NamedObject);
				}
			}
			return true;
		}

		/// <summary>
		/// Saved under "SimpleEllipseVersion" by GetIntegers; any change to what this class
		/// persists should raise it.
		/// </summary>
		static private int m_version = 1;

		/// <summary>
		/// Returns the version of feature for persistance of feature instances.
		/// </summary>
		[ComVisible(false)]
		public override int GetVersion () 
		{ 
			return m_version;
		}

		/// <summary>
		/// Returns the strings property of the object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings () 
		{
			return base.GetStrings();
		}

		/// <summary>
		/// Returns the integers property of the object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers () 
		{
			// Get the base properties from base class...
			GdtPersistancePairCollection integers = base.GetIntegers();

			// Add object specific integers...
			integers.Add(new GdtPersistancePair("SimpleEllipseVersion", m_version));

			// Base integers come first and this class's version is appended, so each level of the
			// hierarchy adds its own named pairs.
			return integers;
		}

		/// <summary>
		/// Returns the doubles property of the object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles () 
		{
			// Get the base properties from base class...
			GdtPersistancePairCollection doubles = base.GetDoubles();

			return doubles;
		}

		/// <summary>
		/// Returns the features property of the object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures () 
		{
			// Get the base properties from base class...
			GdtPersistancePairCollection features = base.GetFeatures();

			return features;
		}

		/// <summary>
		/// Returns the annotations property of the object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations () 
		{
			// Get the base properties from base class...
			GdtPersistancePairCollection annotations = base.GetAnnotations();

			return annotations;
		}

		/// <summary>
		/// Returns the related objects property of the object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects () 
		{
			// Get the base properties from base class...
			GdtPersistancePairCollection relatedobjects = base.GetRelatedObjects();

			// Add object specific related objects...
			relatedobjects.Add(new GdtPersistancePair("NomEllipse", GetNomEllipse()));

			// The nominal ellipse is saved as a related object, not as a feature, so it is kept
			// with this object's links.
			return relatedobjects;
		}

		/// <summary>
		/// Called to accumulate a list of referenced GDT_Features
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current) 
		{
			return base.ReferencedFeatures(current);
		}

		/// <summary>
		/// Called to accumulate a list of referenced GDT_Annotations
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current) 
		{
			return base.ReferencedAnnotations(current);
		}

		/// <summary>
		/// This constructor can only be called by derived classes...
		/// </summary>
		unsafe protected GdtSimpleEllipse () : base() 
		{
			try
			{
				// Starts null until a derived constructor supplies the native object through
				// SetSimpleEllipse.
				m_pGDTSimpleEllipse = null;
			}
			catch
			{
				// If construction fails, the base releases what it already holds before the
				// exception propagates.
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Proected routine used by all derived classes to store the SimpleEllipse.
		/// </summary>
		unsafe private protected void SetSimpleEllipse (global::GDTAnalysis.IGDTSimpleEllipse* obj) 
		{
			m_pGDTSimpleEllipse = obj;
			// The same pointer is handed to the base as a feature, so the base and this class
			// never see different native objects.
			SetFeature((global::GDTAnalysis.IGDTFeature*)obj);
		}

		private void DisposeManaged ()
		{
			Free();
		}

		private unsafe void Free ()
		{
			// Only clears the pointer and does not delete the object; the native object is
			// released elsewhere, not by this class.
			m_pGDTSimpleEllipse = null;
		}

		/// <summary>
		/// Release all referenced, unmanaged objects
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose ([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// Both branches clear the pointer before the base runs, so no stale pointer outlives
			// the base's release.
			if (disposing)
			{
				try
				{
					// Dispose all unmanaged, referenced objects
					DisposeManaged();
				}
				finally
				{
					// Runs in finally so the base always releases its resources, even when
					// clearing here throws.
					base.Dispose(disposing);
				}
			}
			else // disposing
			{
				try
				{
					unsafe
					{
						Free();
					}
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
		} // protected override void Dispose (bool disposing)

		#endregion

	} // public abstract class GdtSimpleEllipse : GdtFeature, IGdtPersistance

} // namespace MidaVex.GdtAnalysis
