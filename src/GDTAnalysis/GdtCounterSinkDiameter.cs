/*
 * Wraps a native countersink diameter tolerance for COM clients, together with its result type and
 * result collection. The constructor allocates a 384-byte native object, constructs it and passes
 * it to the dimension tolerance base; Dispose frees it with the same size. One optional reference
 * feature is held on the managed side. Persistence writes it keyed by its IUnknown pointer value,
 * LoadObject restores it and mirrors it into the native state, and ReferencedFeatures follows it.
 * GetResults copies the base's last results into new result objects, each holding a feature, a
 * measured value and a distance out of tolerance.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A countersink diameter dimension tolerance object.
	/// </summary>
	[GuidAttribute("84E21CCD-D3CE-48B3-BA6F-40CD4D2B2797")]
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[Description("A countersink diameter dimension tolerance object.")]
	[ComVisibleAttribute(true)]
	[CLSCompliantAttribute(true)]
	public partial class GdtCounterSinkDiameter:GdtDimensionTolerance, ICloneable, IGdtPersistance
	{	static int m_version = 1;
		/// <summary>
		/// Native object owned by this wrapper; null after InternalFinalize or when the allocation
		/// returned null.
		/// </summary>
		unsafe internal CGDTCounterSinkDiameter* m_pCGDTCounterSinkDiameter;
		/// <summary>
		/// Optional reference feature, assigned by LoadObject in this class and read by the
		/// persistence methods.
		/// </summary>
		GdtFeature m_pGdtReferenceFeature;

		#region Constructors
		public unsafe GdtCounterSinkDiameter()
		{
			bool init = false;
			try {
				unsafe {
					// save2 turns true only after construction returns. If the native constructor
					// throws, the finally frees the 384-byte block so it is not leaked.
					CGDTCounterSinkDiameter* p_ptr2 = (CGDTCounterSinkDiameter*)Module1.@new(384); bool save2 = false;
					try {
						m_pCGDTCounterSinkDiameter = p_ptr2 != null ? Module1.ConstructCounterSinkDiameter(p_ptr2) : null; save2 = true;
					} finally { if (!save2) Module1.delete(p_ptr2, 384); }
				}
				// A throw from here or from the allocation step leaves init false, and the outer
				// finally then disposes the base.
				SetDimensionTolerance((IGDTDimensionTolerance*)m_pCGDTCounterSinkDiameter);
				init = true;
			}       
			finally {
				if (!init)
					base.Dispose(true);
			}
		}
		#endregion //Constructors
		/// <summary>
		/// The state of the attached native countersink diameter, null while detached.
		/// </summary>
		private unsafe global::GDTAnalysis.CounterSinkDiameterState CounterSinkDiameterState
		{
			// Calls into Module1 on each read, so LoadObject fetches the state twice when it sets
			// the reference.
			get { return Module1.GetState<global::GDTAnalysis.CounterSinkDiameterState>(m_pCGDTCounterSinkDiameter); }
		}

		/// <summary>
		/// The results of the last evaluation: each holds the measured value and the distance out of tolerance.
		/// </summary>
		[Description("The results of the last evaluation, one per evaluated feature.")]
		public GdtCounterSinkDiameterResultCollection GetResults()
		{
			GdtCounterSinkDiameterResultCollection results = new GdtCounterSinkDiameterResultCollection();
			// Each call returns a fresh collection. For each result, value 0 is passed as the
			// measured result and value 1 as the distance out of tolerance.
			foreach (global::GDTAnalysis.ToleranceResult r in LastResults)
				results.Add(new GdtCounterSinkDiameterResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1)));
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
				// Only the pointer's number is kept, as the pair's name, so the reference taken by
				// GetIUnknownForObject is released at once.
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
			// The base's referenced features are collected first, and the reference feature is
			// then appended to that list.
			current = base.ReferencedFeatures(current);
			if (m_pGdtReferenceFeature != null)
			{
				bool found = false;
				// found controls only the recursion below. The pair is added even when the feature
				// is already listed, but the feature's own references are expanded only if it was
				// absent, which stops a feature from being walked twice.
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
			// A version mismatch or a failed base load returns false before any field of this
			// class changes.
			if (version != m_version) return false;
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects)) return false;
			int count = 0;
			// Reads at most one entry, features[1], and skips index 0. For example, with four
			// entries, index 1 is read, count reaches 1 and the loop ends. A null or single-entry
			// collection leaves the reference feature unchanged and still returns true.
			for (int i=1; features != null && i < features.Count; i++)
			{
				GdtPersistancePair pair = features[i];
				// as yields null for an entry that is not a GdtFeature, and that null then also
				// clears the native reference below.
				m_pGdtReferenceFeature = pair.NamedObject as GdtFeature;
				unsafe
				{
					if (CounterSinkDiameterState != null)
						CounterSinkDiameterState.ReferenceFeature = m_pGdtReferenceFeature != null ? Module1.GetState<global::GDTAnalysis.FeatureState>(m_pGdtReferenceFeature.GetNativePointer()) : null;
				}
				count++;
				if (count >= 1) break;
			}
			return true;
		}
		#endregion //Methods
		[Description("A string describing the object type")]
		public override string ToString() {
			// Localized display name taken from resources.
			return Module1.ResourceString("IDS_COUNTERSINKDIAMETER");
		}
		#region IDisposable Implementation
		private void InternalDispose() 
		{
			this.InternalFinalize();
		}

		/// <summary>
		/// Releases the native countersink diameter with the size it was allocated with.
		/// </summary>
		private unsafe void InternalFinalize()
		{
			// Because the field is cleared before the release, a later call passes null here
			// rather than the freed pointer.
			CGDTCounterSinkDiameter* p = m_pCGDTCounterSinkDiameter;
			m_pCGDTCounterSinkDiameter = null;
			Module1.ReleaseObject(p, 384);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs (UnmanagedType.U1)] bool disposing)
		{
			// Each branch frees the native object and then lets base.Dispose run in finally, so
			// the base cleanup is not skipped when the release throws.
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

	/// <summary>
	/// A countersink diameter tolerance result object.
	/// </summary>
	[GuidAttribute("16933499-ED60-4931-A743-D246C2BE7C4C")]
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[Description("A countersink diameter tolerance result object.")]
	[ComVisibleAttribute(true)]
	[CLSCompliantAttribute(true)]
	public class GdtCounterSinkDiameterResult:System.IDisposable
	{
		/// <summary>
		/// Feature the result belongs to. InternalFinalize sets it to null, while the numeric
		/// values stay.
		/// </summary>
		GdtFeature m_pFeature;
		double m_dMeasuredResult = 0.0;
		double m_dDistanceOutOfTol = 0.0;

		#region Constructors
		/// <summary>
		/// Stores the arguments unchecked; a null feature and any double are accepted.
		/// </summary>
		public GdtCounterSinkDiameterResult(GdtFeature feat, double measuredResult, double distanceOutOfTol)
		{
			m_pFeature = feat;
			m_dMeasuredResult = measuredResult;
			m_dDistanceOutOfTol = distanceOutOfTol;
		}
		#endregion //Constructors
		[Description("The feature used to compute the countersinkdiameter result.")]
		public GdtFeature Feature
		{
			get { return m_pFeature; }
		}
		[Description("The measured countersinkdiameter result for this feature.")]
		public double MeasuredResult
		{
			get { return m_dMeasuredResult; }
		}
		[Description("The measured distance out of tolerance for this feature.")]
		public double DistanceOutOfTol
		{
			get { return m_dDistanceOutOfTol; }
		}
		#region IDisposable Implementation
		private void InternalDispose() 
		{
			this.InternalFinalize();
		}
		private void InternalFinalize() 
		{
			m_pFeature = null;
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs (UnmanagedType.U1)] bool disposing)
		{
			if(disposing)
			{
				this.InternalDispose();
			}
			else
			{
				this.InternalFinalize();
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		#endregion //IDisposable Implementation
	}

	/// <summary>
	/// A collection of countersink diameter tolerance result objects.
	/// </summary>
	[GuidAttribute("6DEF7B89-8248-4014-8421-C0BB05AEBBED")]
	[ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]
	[Description("A collection of countersink diameter tolerance result objects.")]
	[ComVisibleAttribute(true)]
	[CLSCompliantAttribute(true)]
	public class GdtCounterSinkDiameterResultCollection:System.Collections.CollectionBase, System.IDisposable
	{
		#region Constructors
		public GdtCounterSinkDiameterResultCollection()
		{}
		#endregion //Constructors

		#region Methods
		[Description("Retrieves a specific countersinkdiameter result from the collection by index.")]
		public GdtCounterSinkDiameterResult this[int index]
		{
			get
			{
				// An index outside 0 to Count-1 throws ArgumentOutOfRangeException from the
				// underlying list.
				return (GdtCounterSinkDiameterResult)InnerList[index];
			}
		}
		[Description("Will add a countersinkdiameter result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the countersinkdiameter object.")]
		public int Add(GdtCounterSinkDiameterResult obj)
		{
			// Appends through InnerList, bypassing the CollectionBase validation hooks. The
			// tolerance object is not changed by this, since its GetResults builds a new
			// collection each time.
			return InnerList.Add(obj);
		}
		[Description("Returns the index of a given countersinkdiameter result object.")]
		public int IndexOf(GdtCounterSinkDiameterResult value)
		{
			return InnerList.IndexOf(value);
		}
		[Description("Returns true if the given countersinkdiameter result object is in the collection")]
		[return: MarshalAs (UnmanagedType.VariantBool)]
		public bool Contains(GdtCounterSinkDiameterResult value)
		{
			// The result class does not override Equals, so Contains and IndexOf match only the
			// same instance, not equal values.
			return InnerList.Contains(value);
		}
		#endregion //Methods

		#region IDisposable Implementation
		private void InternalDispose() 
		{
			this.InternalFinalize();
		}
		/// <summary>
		/// Nothing to release: disposing the collection leaves its results in place and undisposed.
		/// </summary>
		private void InternalFinalize() 
		{
		}
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs (UnmanagedType.U1)] bool disposing)
		{
			if(disposing)
			{
				this.InternalDispose();
			}
			else
			{
				this.InternalFinalize();
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		#endregion //IDisposable Implementation

	}
}
