/*
 * Wraps a native simple-circle object behind a COM-visible managed feature class and adds
 * circle-specific state to the feature's persistence. A derived class supplies the native object
 * through SetSimpleCircle, which stores it here and also hands it to the base feature. Nominal and
 * actual circles are copied between the native object and GeoCircle wrappers through the
 * GeoCircle's native pointer. Saving adds a version integer and a "NomCircle" related object.
 * Loading reads that object back through SetNomCircle, so a load also raises the nominal-modified
 * event.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using GDTAnalysis;



namespace MidaVex.GdtAnalysis
{
	[ClassInterface(ClassInterfaceType.AutoDual), Description("A simple circle object, base class for all circle feature types."), CLSCompliant(true), ComVisible(true), Guid("E61903D7-3F5B-4DE9-93A5-50D8FDDC8038")]
	public abstract partial class GdtSimpleCircle : GdtFeature, IGdtPersistance
	{
		/// <summary>
		/// Null until SetSimpleCircle runs and again after Dispose; every native call below checks
		/// it first.
		/// </summary>
		private unsafe IGDTSimpleCircle* m_pGDTSimpleCircle;

		[Description("Returns the nominal circle.")]
		public unsafe MidaVex.Geometry.GeoCircle GetNomCircle()
		{
			// A new default GeoCircle is returned even when there is no native object, so callers
			// never get null here, unlike GetActCircle.
			MidaVex.Geometry.GeoCircle result = new MidaVex.Geometry.GeoCircle();
			if (m_pGDTSimpleCircle != null)
			{
				m_pGDTSimpleCircle->GetNomCircle((global::GDTAnalysis.CCircle*)result.GetNativePointer());
			}
			return result;
		}

		[Description("Sets the nominal circle.")]
		public unsafe void SetNomCircle(MidaVex.Geometry.GeoCircle value)
		{
			// A null value, a value without a native circle, or no native object makes the call a
			// silent no-op, and no event is raised.
			if (m_pGDTSimpleCircle != null && value != null && value.GetNativePointer() != null)
			{
				m_pGDTSimpleCircle->SetNomCircle((global::GDTAnalysis.CCircle*)value.GetNativePointer());
				// Raised only after the native write, so handlers already see the new nominal.
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
			}
		}

		[Description("Returns the actual (fitted) circle after Compute, null before.")]
		public unsafe MidaVex.Geometry.GeoCircle GetActCircle()
		{
			if (m_pGDTSimpleCircle == null)
			{
				return null;
			}
			MidaVex.Geometry.GeoCircle result = new MidaVex.Geometry.GeoCircle();
			// The native call reports whether a fitted circle exists; when it does not, the circle
			// allocated above is disposed rather than leaked, and null is returned.
			if (!m_pGDTSimpleCircle->GetActCircle((global::GDTAnalysis.CCircle*)result.GetNativePointer()))
			{
				result.Dispose();
				return null;
			}
			return result;
		}

		/// <summary>
		/// Reads back the nominal circle saved by GetRelatedObjects, after the base levels.
		/// </summary>
		[ComVisible(false)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
			{
				return false;
			}
			// A null collection skips the loop and the load still succeeds; if several "NomCircle"
			// pairs are present, each is applied in order and the last one wins.
			for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
			{
				GdtPersistancePair pair = relatedobjects[i];
				// Pairs with the right name but an object that is not a GeoCircle are ignored.
				if (pair.Name.CompareTo("NomCircle") == 0 && pair.NamedObject is MidaVex.Geometry.GeoCircle)
				{
					SetNomCircle((MidaVex.Geometry.GeoCircle)pair.NamedObject);
				}
			}
			return true;
		}

		/// <summary>
		/// Both pointers must refer to the same native object, which is why the base feature
		/// pointer is set from the same argument here.
		/// </summary>
		private protected unsafe void SetSimpleCircle(IGDTSimpleCircle* obj)
		{
			m_pGDTSimpleCircle = obj;
			SetFeature((IGDTFeature*)obj);
		}

		[ComVisible(false)]
		public override int GetVersion()
		{
			return m_version;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			return base.GetStrings();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection gdtPersistancePairCollection = base.GetIntegers();
			// Boxed to ValueType because the pair constructor stores a value type.
			ValueType value = m_version;
			gdtPersistancePairCollection.Add(new GdtPersistancePair("SimpleCircleVersion", value));
			return gdtPersistancePairCollection;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			return base.GetDoubles();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			return base.GetFeatures();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			return base.GetAnnotations();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection gdtPersistancePairCollection = base.GetRelatedObjects();
			// The circle comes from GetNomCircle, so without a native object a default circle is
			// saved.
			gdtPersistancePairCollection.Add(new GdtPersistancePair("NomCircle", GetNomCircle()));
			return gdtPersistancePairCollection;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return base.ReferencedFeatures(current);
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return base.ReferencedAnnotations(current);
		}

		protected GdtSimpleCircle()
		{
			// If the assignment throws, the finally block disposes the base before the exception
			// leaves the constructor.
			bool flag = false;
			try
			{
				unsafe
				{
					m_pGDTSimpleCircle = null;
					flag = true;
				}
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		private void ReleaseManaged()
		{
			ReleaseUnmanaged();
		}

		private unsafe void ReleaseUnmanaged()
		{
			// Only clears the reference; this class does not delete the native object itself.
			m_pGDTSimpleCircle = null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					ReleaseManaged();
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
					ReleaseUnmanaged();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		/// <summary>
		/// Shared by every instance and written under "SimpleCircleVersion".
		/// </summary>
		private static int m_version = 1;
	}
}
