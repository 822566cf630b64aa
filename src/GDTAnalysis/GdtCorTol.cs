/*
 * Wraps a natively allocated coordinate tolerance in a managed, COM-visible object. The
 * constructor allocates and constructs the native object and hands it to the base class. Direction
 * and the results are read through it, and Dispose releases it. Persistence saves Direction as an
 * integer and the nominal transform as a related object under fixed names, which LoadObject looks
 * up again after the base class has loaded its own data.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using MidaVex.Geometry;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// This class implements a coordinate tolerance (cortol)
	/// object. This object is used to compute a measured
	/// coordinate tolerance result between two geometric
	/// features.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual),
	Guid("BC8348BC-CE01-4FC7-B3EC-EB30255A836A"),
	CLSCompliant(true), ComVisible(true),
	Description("A coordinate tolerance object.")
	]
	public partial class GdtCorTol : GdtDimensionTolerance, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// Persistence format version. LoadObject rejects any other version, so raising this makes
		/// data saved under version 1 unreadable.
		/// </summary>
		private static int m_version = 1;

		[Guid("90F59B71-8091-4DE3-BFCF-0E0348B1991C"),
		ComVisible(true),
		Description("The direction to apply the CORTOL tolerance.")
		]
		public enum GdtCorTolDirection
		{
			/// <summary>
			/// Values are stored and saved as plain ints (X=0, Y=1, Z=2), and casting an int back
			/// does not check the range.
			/// </summary>
			XAxis=0,
			YAxis,
			ZAxis
		}
		/// <summary>
		/// Native object owned by this instance: allocated as 592 bytes in the constructor and
		/// released with the same size in DisposeUnmanaged, so both sizes must stay in step.
		/// </summary>
		private unsafe CGDTCorTol* m_pCGDTCorTol;

		public unsafe GdtCorTol()
			: base()
		{
			bool constructed = false;
			try
			{
				// Allocation and construction are split so that if the native constructor throws,
				// allocated stays false and the raw block is deleted with the size it was
				// allocated with.
				CGDTCorTol* p = (CGDTCorTol*)Module1.@new(592UL);
				CGDTCorTol* pCorTol;
				bool allocated = false;
				try
				{
					pCorTol = (p != null) ? Module1.ConstructCGDTCorTol(p) : null;
					allocated = true;
				}
				finally
				{
					if (!allocated)
						Module1.delete(p, 592UL);
				}
				m_pCGDTCorTol = pCorTol;
				// If this registration throws, constructed stays false and the outer finally
				// disposes the base.
				SetDimensionTolerance((IGDTDimensionTolerance*)m_pCGDTCorTol);
				constructed = true;
			}
			finally
			{
				if (!constructed)
					base.Dispose(true);
			}
		}

		/// <summary>
		/// The state of the attached native coordinate tolerance, null while detached.
		/// </summary>
		private unsafe global::GDTAnalysis.CorTolState CorTolState
		{
			get { return Module1.GetState<global::GDTAnalysis.CorTolState>(m_pCGDTCorTol); }
		}

		[Description("The direction to apply the CORTOL tolerance.")]
		public GdtCorTolDirection Direction
		{
			get
			{
				global::GDTAnalysis.CorTolState state = CorTolState;
				return state != null ? (GdtCorTolDirection)state.Direction : GdtCorTolDirection.XAxis;
			}
			set
			{
				global::GDTAnalysis.CorTolState state = CorTolState;
				// Without a state the write is dropped and reads fall back to XAxis, but the
				// modification event is raised either way.
				if (state != null)
					state.Direction = (int)value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>
		/// The results of the last evaluation: each holds the nominal, the measured value and the distance out of tolerance.
		/// </summary>
		[Description("The results of the last evaluation, one per evaluated feature.")]
		public GdtCorTolResultCollection GetResults()
		{
			GdtCorTolResultCollection results = new GdtCorTolResultCollection();
			// A new collection is built on each call, so adding to it leaves the stored results
			// unchanged. Value indices 0, 1 and 2 map to nominal, measured value and distance out
			// of tolerance.
			foreach (global::GDTAnalysis.ToleranceResult r in LastResults)
				results.Add(new GdtCorTolResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1), global::GDTAnalysis.ResultValues.Value(r, 2)));
			return results;
		}

		#region IGdtPersistance Members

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
			GdtPersistancePairCollection p;

			p = base.GetIntegers();

			// The name "Direction" must match the lookup in LoadObject.
			p.Add(new GdtPersistancePair("Direction", (int)Direction));

			return p;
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
			GdtPersistancePairCollection p = base.GetRelatedObjects();

			// Saved under the name that LoadObject searches for in the related objects.
			p.Add(new GdtPersistancePair("NominalTransform",
				GetNominalTransform()));

			return p;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(
			GdtPersistancePairCollection current)
		{
			return base.ReferencedFeatures(current);
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(
			GdtPersistancePairCollection current)
		{
			return base.ReferencedAnnotations(current);
		}


		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool	LoadObject(int version, GdtPersistancePairCollection integers,
			GdtPersistancePairCollection doubles,
			GdtPersistancePairCollection strings,
			GdtPersistancePairCollection features,
			GdtPersistancePairCollection annotations,
			GdtPersistancePairCollection relatedobjects)
		{
			// Check version
			if (version != m_version)
				return false;

			// Load base class stuff first
			if (!base.LoadObject(version, integers, doubles, strings,
				features, annotations, relatedobjects))
				return false;


			// Do integers
			{
				// Only the first "Direction" entry is applied and later duplicates are ignored.
				// The unboxing cast throws if its object is not an int, and the property setter
				// raises the modification event.
				int nfound = 0;
				if (integers != null)
				{
					int i = 0;
					while ((i < integers.Count) && (nfound < 1))
					{
						GdtPersistancePair p = integers[i];
						if (0 == p.Name.CompareTo("Direction"))
						{
							nfound++;

							// Direction
							Direction = (GdtCorTolDirection)((int)p.NamedObject);
						}
						i++;
					}
				}
			}

			// Do relateobjects
			{
				int nfound = 0;
				if (relatedobjects != null)
				{
					int i = 0;
					while ((i < relatedobjects.Count) && (nfound < 1))
					{
						GdtPersistancePair p = relatedobjects[i];
						if (0 == p.Name.CompareTo("NominalTransform"))
						{
							// A value that is not a GeoTransform reaches SetNominalTransform as
							// null through the as cast.
							nfound++;

							// NominalTransform (GeoTransform)
							SetNominalTransform(p.NamedObject as GeoTransform);
						}
						i++;
					}
				}
			}
			// Entries that are absent leave the current Direction and transform untouched.
			return true;
		}

		#endregion

		[Description("A string describing the object type")]
		public override string ToString()
		{
			// Returns a resource string naming the type rather than any tolerance values.
			return Module1.ResourceString("IDS_CORTOL");
		}


		#region IDisposable Members
		private void		DisposeTenga()
		{
			DisposeUnmanaged();
		}

		/// <summary>
		/// Releases the native coordinate tolerance with the size it was allocated with.
		/// </summary>
		private unsafe void DisposeUnmanaged()
		{
			CGDTCorTol* p = m_pCGDTCorTol;
			// The field is cleared before the release so this object no longer refers to the freed
			// native memory.
			m_pCGDTCorTol = null;
			Module1.ReleaseObject(p, 592UL);
		}

		[HandleProcessCorruptedStateExceptions]
		protected	override	void	Dispose([MarshalAs(
			UnmanagedType.U1)]	bool	disposing)
		{
			// Both paths release the native object first, and the base Dispose runs in a finally
			// so it happens even if the release throws.
			if (disposing)
			{
				try
				{
					DisposeTenga();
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
					DisposeUnmanaged();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		#endregion
	}
}
