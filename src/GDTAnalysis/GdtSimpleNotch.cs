/*
 * Exposes a native simple-notch feature as a managed, COM-visible object whose nominal and fitted
 * notches are passed around as GeoNotch wrappers. A derived type must call SetSimpleNotch to
 * supply the native interface. Until then GetNomNotch returns an empty notch, GetActNotch returns
 * null and SetNomNotch does nothing. For saving, GetIntegers adds a version number and
 * GetRelatedObjects adds the nominal notch under "NomNotch" on top of the base pairs. LoadObject
 * looks up that same name and feeds the notch back through SetNomNotch.
 */
namespace MidaVex.GdtAnalysis
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.ExceptionServices;
	using global::GDTAnalysis;
	using System.ComponentModel;
	
	[ComVisible(true)][Guid("3D56CA2E-DCFE-46B3-A80A-C7A771E2B52C")][ClassInterface(ClassInterfaceType.AutoDual)][Description("A simple notch feature object, base class for all notch feature types.")][CLSCompliant(true)]public abstract partial class GdtSimpleNotch : GdtFeature, IGdtPersistance
	{
		/// <summary>
		/// Set to 1 by the static constructor; GetVersion returns it and GetIntegers saves it as
		/// SimpleNotchVersion.
		/// </summary>
		private static int m_version;
		
		/// <summary>
		/// Borrowed pointer: ReleaseNative only clears it, and nothing in this class frees it. It
		/// is null until SetSimpleNotch runs, and each native call checks it first.
		/// </summary>
		private unsafe global::GDTAnalysis.IGDTSimpleNotch* m_pGDTSimpleNotch;

		[Description("Returns the nominal notch.")]
		public unsafe MidaVex.Geometry.GeoNotch GetNomNotch()
		{
			// A fresh wrapper is made even when there is no native feature, so callers get an
			// empty notch rather than null, and they own the returned object.
			MidaVex.Geometry.GeoNotch result = new MidaVex.Geometry.GeoNotch();
			if (m_pGDTSimpleNotch != null)
			{
				m_pGDTSimpleNotch->GetNomNotch((global::GDTAnalysis.CNotch*)result.GetNativePointer());
			}
			return result;
		}

		[Description("Sets the nominal notch.")]
		public unsafe void SetNomNotch(MidaVex.Geometry.GeoNotch value)
		{
			// A null feature, a null value or a value with no native notch makes the call a silent
			// no-op, and then no modified event is raised.
			if (m_pGDTSimpleNotch != null && value != null && value.GetNativePointer() != null)
			{
				m_pGDTSimpleNotch->SetNomNotch((global::GDTAnalysis.CNotch*)value.GetNativePointer());
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
			}
		}

		[Description("Returns the actual (fitted) notch after Compute, null before.")]
		public unsafe MidaVex.Geometry.GeoNotch GetActNotch()
		{
			if (m_pGDTSimpleNotch == null)
			{
				return null;
			}
			MidaVex.Geometry.GeoNotch result = new MidaVex.Geometry.GeoNotch();
			// A false return means the native side has no fitted notch; disposing the unused
			// wrapper frees its native block before null is returned.
			if (!m_pGDTSimpleNotch->GetActNotch((global::GDTAnalysis.CNotch*)result.GetNativePointer()))
			{
				result.Dispose();
				return null;
			}
			return result;
		}

		/// <summary>
		/// Reads back the nominal notch saved by GetRelatedObjects, after the base levels.
		/// </summary>
		[ComVisible(false)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
			{
				return false;
			}
			// Every pair named NomNotch that holds a GeoNotch is applied in order, so with
			// duplicates the last one wins; pairs with other names are skipped here.
			for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
			{
				GdtPersistancePair pair = relatedobjects[i];
				if (pair.Name.CompareTo("NomNotch") == 0 && pair.NamedObject is MidaVex.Geometry.GeoNotch)
				{
					SetNomNotch((MidaVex.Geometry.GeoNotch)pair.NamedObject);
				}
			}
			return true;
		}

		static GdtSimpleNotch()
		{
			m_version = 1;
		}

		private protected unsafe void SetSimpleNotch(global::GDTAnalysis.IGDTSimpleNotch* obj)
		{
			this.m_pGDTSimpleNotch = obj;
			// Hands the same pointer to the base class as its feature interface, so both levels
			// refer to one native object.
			SetFeature((global::GDTAnalysis.IGDTFeature*)obj);
		}

		[ComVisible(false)]public override int GetVersion()
		{
			return m_version;
		}

		[ComVisible(false)]public override GdtPersistancePairCollection GetStrings()
		{
			return base.GetStrings();
		}

		[ComVisible(false)]public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection collection = base.GetIntegers();
			ValueType val_safe_val314 = m_version;
			
			collection.Add(new GdtPersistancePair("SimpleNotchVersion", val_safe_val314));
			return collection;
		}

		[ComVisible(false)]public override GdtPersistancePairCollection GetDoubles()
		{
			return base.GetDoubles();
		}

		[ComVisible(false)]public override GdtPersistancePairCollection GetFeatures()
		{
			return base.GetFeatures();
		}

		[ComVisible(false)]public override GdtPersistancePairCollection GetAnnotations()
		{
			return base.GetAnnotations();
		}

		[ComVisible(false)]public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection baseRels = base.GetRelatedObjects();
			
			// GetNomNotch makes a new wrapper on each call, so the saved pair holds its own
			// GeoNotch rather than one shared with this feature.
			baseRels.Add(new GdtPersistancePair("NomNotch", GetNomNotch()));
			return baseRels;
		}

		[ComVisible(false)]public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return base.ReferencedFeatures(current);
		}

		[ComVisible(false)]public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return base.ReferencedAnnotations(current);
		}

		private void DisposeManaged()
		{
			this.ReleaseNative();
		}

		private unsafe void ReleaseNative()
		{
			this.m_pGDTSimpleNotch = null;
		}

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
					this.ReleaseNative();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		protected unsafe GdtSimpleNotch()
		{
			bool constructed = false;
			
			try
			{
				this.m_pGDTSimpleNotch = null;
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}
	}
	
}
