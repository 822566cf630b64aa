/*
 * Wraps a native countersink angle tolerance in a COM-visible managed object. The constructor
 * allocates and constructs the native object and hands it to the dimension tolerance base, and
 * Dispose releases it with the same 384-byte size. One optional reference feature is kept on the
 * managed side. GetFeatures and ReferencedFeatures write it out keyed by its IUnknown pointer
 * value, and LoadObject reads it back and mirrors it into the native state while one is attached.
 * GetResults turns the base's last results into result objects.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A countersink angle dimesnion tolerance object.
	/// </summary>
	[GuidAttribute("3C77BFE5-60C1-46DA-AA64-B87D5AB281DB")]
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[Description("A countersink angle dimesnion tolerance object.")]
	[ComVisibleAttribute(true)]
	[CLSCompliantAttribute(true)]
	public partial class GdtCounterSinkAngle:GdtDimensionTolerance, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// Persistence version: LoadObject refuses any other value, and GetVersion reports it.
		/// </summary>
		static int m_version = 1;
		/// <summary>
		/// Native object owned by this wrapper, created in the constructor and set to null by
		/// InternalFinalize before it is released.
		/// </summary>
		unsafe internal CGDTCounterSinkAngle* m_pCGDTCounterSinkAngle;
		/// <summary>
		/// Optional reference feature: null until LoadObject assigns it, then written by
		/// GetFeatures and walked by ReferencedFeatures.
		/// </summary>
		GdtFeature m_pGdtReferenceFeature;
		#region Constructors
		/// <summary>
		/// Constructs a new instance of GdtCounterSinkAngle.
		/// </summary>
		public unsafe GdtCounterSinkAngle()
		{
			bool init = false;
			try {
				unsafe {
					// If the native constructor throws, save2 stays false and the finally frees
					// the raw 384-byte block, so a failed construct leaves nothing allocated. A
					// null allocation leaves the field null rather than constructing into it.
					CGDTCounterSinkAngle* p_ptr2 = (CGDTCounterSinkAngle*)Module1.@new(384); bool save2 = false;
					try {
						m_pCGDTCounterSinkAngle = p_ptr2 != null ? Module1.ConstructCounterSinkAngle(p_ptr2) : null; save2 = true;
					} finally { if (!save2) Module1.delete(p_ptr2, 384); }
				}
				// The base receives the same pointer viewed as its tolerance interface. If this
				// step or anything before it throws, init stays false and base.Dispose(true) runs.
				SetDimensionTolerance((IGDTDimensionTolerance*)m_pCGDTCounterSinkAngle);
				init = true;
			}       
			finally {
				if (!init)
					base.Dispose(true);
			}
		}
		#endregion //Constructors
		/// <summary>
		/// The state of the attached native countersink angle, null while detached.
		/// </summary>
		private unsafe global::GDTAnalysis.CounterSinkAngleState CounterSinkAngleState
		{
			get { return Module1.GetState<global::GDTAnalysis.CounterSinkAngleState>(m_pCGDTCounterSinkAngle); }
		}

		/// <summary>
		/// The results of the last evaluation: each holds the measured value and the distance out of tolerance.
		/// </summary>
		[Description("The results of the last evaluation, one per evaluated feature.")]
		public GdtCounterSinkAngleResultCollection GetResults()
		{
			GdtCounterSinkAngleResultCollection results = new GdtCounterSinkAngleResultCollection();
			// A new collection is built on each call. Value slot 0 becomes the measured result and
			// slot 1 the angle out of tolerance, following the result constructor's parameter
			// order.
			foreach (global::GDTAnalysis.ToleranceResult r in LastResults)
				results.Add(new GdtCounterSinkAngleResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1)));
			return results;
		}
		/// <summary>
		/// The reference subfeature for the tolerance.
		/// </summary>
		[Description("The reference sub feature for the tolerance.")]
		public GdtFeature ReferenceFeature
		{
			get
			{
				return m_pGdtReferenceFeature;
			}
		}
		#region Methods
		[ComVisibleAttribute(false)]
		public override int GetVersion()
		{
			return m_version;
		}
		
		[ComVisibleAttribute(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			return base.GetStrings();
		}

		[ComVisibleAttribute(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			return base.GetIntegers();
		}

		[ComVisibleAttribute(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			return base.GetDoubles();
		}

		[ComVisibleAttribute(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			GdtPersistancePairCollection pairs = base.GetFeatures();
			if(m_pGdtReferenceFeature != null) 
			{
				// The key is the decimal value of the feature's IUnknown pointer. The reference
				// count taken by GetIUnknownForObject is dropped right after, because only the
				// number is kept.
				IntPtr unknown = Marshal.GetIUnknownForObject(m_pGdtReferenceFeature);
				pairs.Add(new GdtPersistancePair(unknown.ToString(), m_pGdtReferenceFeature));
				Marshal.Release(unknown);
			}
			return pairs;
		}

		[ComVisibleAttribute(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			return base.GetAnnotations();
		}

		[ComVisibleAttribute(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			return base.GetRelatedObjects();
		}

		[ComVisibleAttribute(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			current = base.ReferencedFeatures(current);
			if (m_pGdtReferenceFeature != null)
			{
				bool found = false;
				// The scan only decides whether to recurse. The pair is appended in either case,
				// but the reference feature's own references are walked only when it was not
				// already listed, so a feature already in the list is not expanded again.
				for (int i = 0; i < current.Count && !found; i++)
				{
					if(current[i].NamedObject.Equals(m_pGdtReferenceFeature))
					{
						found = true;
					}
				}
				IntPtr unknown = Marshal.GetIUnknownForObject(m_pGdtReferenceFeature);
				current.Add(new GdtPersistancePair(unknown.ToString(), m_pGdtReferenceFeature));
				Marshal.Release(unknown);
				if(!found)
				{
					current = m_pGdtReferenceFeature.ReferencedFeatures(current);
				}
			}
			return current;
		}

		[ComVisibleAttribute(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return base.ReferencedAnnotations(current);
		}

		[ComVisibleAttribute(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			if (version != m_version) return false;
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects)) return false;
			int count = 0;
			// Index 0 is skipped and the loop breaks after one pass, so only features[1] is read.
			// With three entries, index 1 is taken and index 2 is ignored. With fewer than two
			// entries or a null collection, the field keeps its earlier value and true is still
			// returned.
			for (int i=1; features != null && i < features.Count; i++)
			{
				GdtPersistancePair pair = features[i];
				m_pGdtReferenceFeature = pair.NamedObject as GdtFeature;
				unsafe
				{
					// The native state is updated only while attached. A null entry, or one that
					// is not a GdtFeature, clears the native reference as well.
					if (CounterSinkAngleState != null)
						CounterSinkAngleState.ReferenceFeature = m_pGdtReferenceFeature != null ? Module1.GetState<global::GDTAnalysis.FeatureState>(m_pGdtReferenceFeature.GetNativePointer()) : null;
				}
				count++;
				if (count >= 1) break;
			}
			return true;
		}
		#endregion Methods
		[Description("A string describing the object type")]
		public override string ToString() {
			// Returns a localized resource text, not any of the object's data.
			return Module1.ResourceString("IDS_COUNTERSINKANGLE");
		}
		#region IDisposable Implementation
		private void InternalDispose() 
		{
			this.InternalFinalize();
		}

		/// <summary>
		/// Releases the native countersink angle with the size it was allocated with.
		/// </summary>
		private unsafe void InternalFinalize()
		{
			// The field is cleared before the release, so this object never keeps a pointer to
			// freed memory.
			CGDTCounterSinkAngle* p = m_pCGDTCounterSinkAngle;
			m_pCGDTCounterSinkAngle = null;
			Module1.ReleaseObject(p, 384);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs (UnmanagedType.U1)] bool disposing)
		{
			// Both branches release the native object first and call base.Dispose in finally, so
			// the base cleanup runs even if the release throws.
			if(disposing)
			{
				try
				{
					this.InternalDispose();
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
					this.InternalFinalize();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		#endregion //IDisposable Implementation
	}
}
