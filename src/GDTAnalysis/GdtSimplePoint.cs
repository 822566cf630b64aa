/*
 * Wraps a native simple-point object for managed callers, exposing its nominal point, nominal
 * vector and computed actual point, and saving the nominal values. A derived class must pass its
 * native object to SetSimplePoint, which stores it here and hands it on to the feature base. Until
 * then the nominal getters return default-constructed values, GetActPoint returns null, and the
 * setters do nothing. Saving adds a version integer and stores the nominal point and vector as
 * named related objects. LoadObject reads those back by name once the base levels have loaded.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A managed object to encapsulate the GDT simple point features
	/// </summary>
	///
	[Guid("8352CD9A-3DFD-481D-93F4-92BA423B6F19")]
	[ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true)]
	 [CLSCompliant(true), Description("A simple point feature object, base class for all point feature types.")]
	public abstract partial class GdtSimplePoint : GdtFeature
	{
		#region Persistance Functions
			/// <summary>
			/// Static, so every instance shares it; GetIntegers writes it out under
			/// "SimplePointVersion".
			/// </summary>
			static int m_version = 1;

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
			/// <summary>
			/// Adds this level's version to the base integers; LoadObject here does not read it
			/// back.
			/// </summary>
			[ComVisible(false)]
			public override GdtPersistancePairCollection GetIntegers()
			{
				// call super
				GdtPersistancePairCollection list = base.GetIntegers();

				// add our version
				list.Add(new GdtPersistancePair("SimplePointVersion", m_version));

				// return result
				return list;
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
				return base.GetAnnotations ();
			}

			/// <summary>
			/// Both entries are added even without a native object, and then hold the getters'
			/// default values; LoadObject matches on these two names.
			/// </summary>
			[ComVisible(false)]
			public override GdtPersistancePairCollection GetRelatedObjects()
			{
				// get super
				GdtPersistancePairCollection list = base.GetRelatedObjects();

				// we reference the nominal point and vector
				list.Add(new GdtPersistancePair("NomPoint", GetNomPoint()));
				list.Add(new GdtPersistancePair("NomVector", GetNomVector()));

				// return result
				return list;
			}
			[ComVisible(false)]
			public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
			{
				// call super
				return base.ReferencedFeatures(current);
			}

			[ComVisible(false)]
			public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
			{
				// call super
				return base.ReferencedAnnotations(current);
			}
		#endregion

		unsafe protected GdtSimplePoint()
		{
			try
			{
				m_pGDTSimplePoint = null;
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Must run before the getters and setters do anything; SetFeature receives the same
		/// pointer, so both levels address one native object.
		/// </summary>
		unsafe private protected void SetSimplePoint(global::GDTAnalysis.IGDTSimplePoint * obj)
		{
			m_pGDTSimplePoint = obj;
			SetFeature((global::GDTAnalysis.IGDTFeature *) obj);
		}

		private void DisposeManaged()
		{
			ReleaseUnmanaged();
		}

		/// <summary>
		/// Only clears the field so later calls skip the native object; the pointer is not freed
		/// here.
		/// </summary>
		unsafe private void ReleaseUnmanaged()
		{
			m_pGDTSimplePoint = null;
		}

		/// <summary>
		/// Both paths clear the pointer first, and the finally blocks make the base dispose run
		/// even if clearing throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				try
				{
					DisposeManaged();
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

		// tell me about unmanaged things
		unsafe private global::GDTAnalysis.IGDTSimplePoint * m_pGDTSimplePoint;

		[Description("Returns the nominal point.")]
		public unsafe MidaVex.Geometry.GeoPoint GetNomPoint()
		{
			MidaVex.Geometry.GeoPoint result = new MidaVex.Geometry.GeoPoint();
			if (m_pGDTSimplePoint != null)
			{
				// The native call fills the new GeoPoint's storage in place through its native
				// pointer.
				m_pGDTSimplePoint->GetNomPoint((global::GDTAnalysis.CPoint*)result.GetNativePointer());
			}
			return result;
		}

		[Description("Sets the nominal point.")]
		public unsafe void SetNomPoint(MidaVex.Geometry.GeoPoint value)
		{
			// A null value or one without native storage is ignored, and the event fires only
			// after the native setter actually ran.
			if (m_pGDTSimplePoint != null && value != null && value.GetNativePointer() != null)
			{
				m_pGDTSimplePoint->SetNomPoint((global::GDTAnalysis.CPoint*)value.GetNativePointer());
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
			}
		}

		[Description("Returns the nominal vector of the point.")]
		public unsafe MidaVex.Geometry.GeoUnitVector GetNomVector()
		{
			MidaVex.Geometry.GeoUnitVector result = new MidaVex.Geometry.GeoUnitVector();
			if (m_pGDTSimplePoint != null)
			{
				// The vector's components are copied only when Module1 reports it valid; otherwise
				// the caller gets a default GeoUnitVector.
				global::GDTAnalysis.CUnitVector* v = m_pGDTSimplePoint->GetNomVector();
				if (Module1.CUnitVectorIsValid(v))
				{
					result.IJK(v->I, v->J, v->K);
				}
			}
			return result;
		}

		[Description("Sets the nominal vector of the point.")]
		public unsafe void SetNomVector(MidaVex.Geometry.GeoUnitVector value)
		{
			if (m_pGDTSimplePoint != null && value != null)
			{
				m_pGDTSimplePoint->SetNomVector(value.ComponentI, value.ComponentJ, value.ComponentK);
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
			}
		}

		[Description("Returns the actual (computed) point after Compute, null before.")]
		public unsafe MidaVex.Geometry.GeoPoint GetActPoint()
		{
			if (m_pGDTSimplePoint == null)
			{
				return null;
			}
			MidaVex.Geometry.GeoPoint result = new MidaVex.Geometry.GeoPoint();
			// A false return means no actual point is available yet; the unused GeoPoint is
			// disposed and null returned, so callers must check for null.
			if (!m_pGDTSimplePoint->GetActPoint((global::GDTAnalysis.CPoint*)result.GetNativePointer()))
			{
				result.Dispose();
				return null;
			}
			return result;
		}

		/// <summary>
		/// Reads back the nominal point and vector saved by GetRelatedObjects, after the base levels.
		/// </summary>
		[ComVisible(false)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// If the base levels fail to load, this level loads nothing.
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
			{
				return false;
			}
			for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
			{
				GdtPersistancePair pair = relatedobjects[i];
				// A pair with the right name but the wrong object type is skipped. The version
				// argument is not checked here, and every pair is scanned, so a repeated name is
				// applied again and the last one wins.
				if (pair.Name.CompareTo("NomPoint") == 0 && pair.NamedObject is MidaVex.Geometry.GeoPoint)
				{
					SetNomPoint((MidaVex.Geometry.GeoPoint)pair.NamedObject);
				}
				else if (pair.Name.CompareTo("NomVector") == 0 && pair.NamedObject is MidaVex.Geometry.GeoUnitVector)
				{
					SetNomVector((MidaVex.Geometry.GeoUnitVector)pair.NamedObject);
				}
			}
			return true;
		}
	}
}
