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
			/// Written as "SimplePointVersion" among the integers so a record carries this level's
			/// version.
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

			[ComVisible(false)]
			public override GdtPersistancePairCollection GetRelatedObjects()
			{
				// get super
				GdtPersistancePairCollection list = base.GetRelatedObjects();

				// we reference the nominal point and vector
				list.Add(new GdtPersistancePair("NomPoint", GetNomPoint()));
				// The nominal point and vector are saved as related objects, in this order.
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
			// If setup fails, the base is disposed before rethrowing.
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
		/// Stores the native pointer here and hands the same object to the feature base, so both
		/// levels refer to one native object.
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
		/// Only drops the pointer; the native object is not freed here.
		/// </summary>
		unsafe private void ReleaseUnmanaged()
		{
			m_pGDTSimplePoint = null;
		}

		/// <summary>
		/// Either path clears the pointer and then always reaches the base Dispose, even if
		/// clearing throws.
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
	}
}
