using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.ComponentModel;

using MidaVex.Geometry;


namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A cone object
	/// </summary>
	[Guid("B5065189-7175-41C1-B7A4-4EFA4A5A60C0")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	[Description("A cone feature object.")]
	[CLSCompliant(true)]
	public partial class GdtCone : GdtSimpleCone, IMeasurePoints, IConstructPoints, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// The unmanaged cone object
		/// </summary>
		private unsafe global::GDTAnalysis.CGDTCone* m_pCGDTCone;

		/// <summary>
		/// The cone evaluation techniques
		/// </summary>
		[Guid("CAE936FD-BFF5-48FC-808A-0D5DEFBFD943")]
		[ComVisible(true)]
		[Description("The method used to evaluate the feature.")]
		public enum GdtConeEvalTech
		{
			/// <summary>
			/// The smallest size of cone to completely enclose all the probing points from a least
			/// squares algorithm
			/// </summary>
			LeastSquares,
			/// <summary>
			/// The smallest distance between two parallel planes that enclose the probing points with
			/// the constraint that the cone axis must lie within the two planes
			/// </summary>
			MinimumSeparation,
			/// <summary>
			/// The waviness over all the probing points is estimated with a band-pass filter derived
			/// from the least squares computations.
			/// </summary>
			LeastSquaresHighPoint,
			/// <summary>
			/// Only the highest 1 standard deviation from the mean radii of the probing points are
			/// used to compute the axis
			/// </summary>
			LeastSquaresHighPoint1Stddev,
			/// <summary>
			/// Only the highest 2 standard deviations from the mean radii of the probing points are
			/// used to compute the axis
			/// </summary>
			LeastSquaresHighPoint2Stddev,
			/// <summary>
			/// The waviness over all the probing points is adjusted vertically half the total amount
			/// of the waviness from the least squares evaluation
			/// </summary>
			LeastSquaresHighPointHalfway,
			/// <summary>
			/// The waviness over all the probing points is estimated with a band-pass filter derived
			/// from the least squares computations as well as by fitting two parallel planes around
			/// one side of the points.
			/// </summary>
			MinimumSeparationHighPoint,
			/// <summary>
			/// The waviness over all the probing points is estimated with a band-pass filter derived
			/// from the least squares computations as well as by fitting two parallel planes around
			/// the other side of the points.
			/// </summary>
			MinimumSeparationLowPoint,
		}
		
		/// <summary>
		/// Default constructor
		/// </summary>
		public GdtCone() : base()
		{
			bool constructed = false;
			try
			{
				unsafe
				{
					global::GDTAnalysis.CGDTCone* pCon;
					// Raw storage for the native cone comes from the native allocator, sized for
					// CGDTCone. It is constructed in place below, and the matching delete must use
					// the same size.
					global::GDTAnalysis.CGDTCone* pMem = (global::GDTAnalysis.CGDTCone*)Module1.@new(1208);
					bool allocated = false;
					try
					{
						// A null allocation leaves pCon null instead of throwing. The getters
						// below then return their defaults.
						pCon = (pMem != null) ? global::GDTAnalysis.CGDTCone.Construct(pMem) : null;
						// This is reached only if Construct returned. If it throws, allocated
						// stays false and the finally block frees the raw memory, so no half-built
						// block leaks.
						allocated = true;
					}
					finally
					{
						if (!allocated)
							Module1.delete(pMem, 1208);
					}

					// The same native object is held twice: typed as a cone here, and handed to
					// the base class through its simple-cone interface. Both refer to one
					// allocation, so it must be released exactly once.
					m_pCGDTCone = pCon;
					SetSimpleCone((global::GDTAnalysis.IGDTSimpleCone*)pCon);
				}
				// This is set only after the native object is attached. Any earlier exception
				// makes the finally block dispose the base, so a failed constructor releases what
				// the base already holds.
				constructed = true;
			}
			finally
			{
				if (!constructed)
					base.Dispose(true);
			}
		}

		/// <summary>
		/// True if the cone is a hole, false if pin.
		/// </summary>
		[Description("True if the cone is a hole, false if pin.")]
		public bool IsInner
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// With no native cone, this reports true rather than failing.
				bool ret = true;
				unsafe
				{
					global::GDTAnalysis.CGDTCone* pCon;
pCon = m_pCGDTCone;
					if (pCon != null)
					ret = pCon->IsInner();
				}
				return ret;
			}
			set
			{
				unsafe
				{
					global::GDTAnalysis.CGDTCone* pCon = m_pCGDTCone;
					if (pCon != null)
					pCon->SetIsInner(value);
				}
			}
		}

		/// <summary>
		/// True if the cone axis should be extrapolated.
		/// </summary>
		[Description("True if the cone axis should be extrapolated.")]
		public bool IsAxisExtrapolated
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// With no native cone, this reports true.
				bool ret = true;
				unsafe
				{
					global::GDTAnalysis.CGDTCone* pCon;
pCon = m_pCGDTCone;
					if (pCon != null)
					ret = pCon->IsAxisExtrapolated();
				}
				return ret;
			}
			set
			{
				unsafe
				{
					global::GDTAnalysis.CGDTCone* pCon = m_pCGDTCone;
					if (pCon != null)
					pCon->SetIsAxisExtrapolated(value);
				}
			}
		}

		/// <summary>
		/// True if the cone is threaded.
		/// </summary>
		[Description("True if the cone is threaded.")]
		public bool IsThreaded
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// With no native cone, this reports true.
				bool ret = true;
				unsafe
				{
					global::GDTAnalysis.CGDTCone* pCon;
pCon = m_pCGDTCone;
					if (pCon != null)
					ret = pCon->IsThreaded();
				}
				return ret;
			}
			set
			{
				unsafe
				{
					global::GDTAnalysis.CGDTCone* pCon = m_pCGDTCone;
					if (pCon != null)
					pCon->SetIsThreaded(value);
				}
			}
		}

		/// <summary>
		/// Get a copy of the probing points assigned to the feature.
		/// </summary>
		[Description("Get a copy of the probing points assigned to the feature.")]
		public virtual ProbePointCollection GetProbePoints()
		{
			return InternalGetProbePoints();
		}

		/// <summary>
		/// Set the probing points
		/// </summary>
		[ComVisible(false)]
		public virtual void SetProbePoints(IProbePointAccess source)
		{
			InternalSetProbePoints(source);
		}

		/// <summary>
		/// Add probing points to the feature.
		/// </summary>
		[Description("Add probing points to the feature.")]
		public virtual void
			SetProbePoints(ProbePointCollection pts)
		{
			InternalSetProbePoints(pts);
		}

		/// <summary>
		/// Get a copy of the compensated points assigned to the feature.
		/// </summary>
		[Description("Get a copy of the compensated points assigned to the feature.")]
		public virtual CompPtCollection GetCompPts()
		{
			return InternalGetCompPts();
		}

		/// <summary>
		/// Set the compensated probe points
		/// </summary>
		[ComVisible(false)]
		public virtual void SetCompPts(ICompPointAccess source)
		{
			InternalSetCompPoints(source);
		}	

		/// <summary>
		/// Add compensated points to the feature.
		/// </summary>
		[Description("Add compensated points to the feature.")]
		public virtual void
			SetCompPts(CompPtCollection pts)
		{
			InternalSetCompPoints(pts);
		}

		/// <summary>
		/// Get probing points.
		/// </summary>
		[ComVisible(false)]
		public virtual void GetProbePoint(int	index,
										ref double	nomPointX,
										ref double	nomPointY,
										ref double	nomPointZ,
										ref double	nomNormalI,
										ref double	nomNormalJ,
										ref double	nomNormalK,
										ref double	actPointX,
										ref double	actPointY,
										ref double	actPointZ,
										ref double	actNormalI,
										ref double	actNormalJ,
										ref double	actNormalK,
										ref double	rubyRadius)
		{
			InternalGetProbePoint(index,
								ref nomPointX,
								ref nomPointY,
								ref nomPointZ,
								ref nomNormalI,
								ref nomNormalJ,
								ref nomNormalK,
								ref actPointX,
								ref actPointY,
								ref actPointZ,
								ref actNormalI,
								ref actNormalJ,
								ref actNormalK,
								ref rubyRadius);
		}

		/// <summary>
		/// Get compensated measured points.
		/// </summary>
		[ComVisible(false)]
		public virtual void GetCompPoint(int	index,
										ref double	nomPointX,
										ref double	nomPointY,
										ref double	nomPointZ,
										ref double	nomNormalI,
										ref double	nomNormalJ,
										ref double	nomNormalK,
										ref double	actPointX,
										ref double	actPointY,
										ref double	actPointZ,
										ref double	actNormalI,
										ref double	actNormalJ,
										ref double	actNormalK)
		{
			InternalGetCompPoint(index,
								ref nomPointX,
								ref nomPointY,
								ref nomPointZ,
								ref nomNormalI,
								ref nomNormalJ,
								ref nomNormalK,
								ref actPointX,
								ref actPointY,
								ref actPointZ,
								ref actNormalI,
								ref actNormalJ,
								ref actNormalK);
		}

		/// <summary>
		/// Get compensated measured points.
		/// </summary>
		[ComVisible(false)]
		public virtual double[] GetCompPoints(	int startIndex,
												int count,
	                                     		CompPtFlags flags)
		{
			return InternalGetCompPts(startIndex, count, flags);
		}

		/// <summary>
		/// Set the measurement and compensation point i/o interface.
		/// </summary>
		[ComVisible(false)]
		public virtual unsafe void SetExternalSource(global::GDTAnalysis.IProbeAndCompPointExternalSource* probeAndCompPoints)
		{
			InternalSetExternalSource(probeAndCompPoints);
		}

		/// <summary>
		/// Set the measurement and compensation point i/o interface.
		/// </summary>
		[ComVisible(false)]
		public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
		{
			InternalSetExternalSource(probeAndCompPoints);
		}

		/// <summary>
		/// Version of the feature
		/// </summary>
		private static int m_version = 1;

		/// <summary>
		/// The version number of this object type
		/// </summary>
		[ComVisible(false)]
		public override int GetVersion()
		{
			return m_version;
		}

		/// <summary>
		/// Get all of the strings associated with a computed feature.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			// The base pairs come first and the cone adds its own. LoadObject looks these up by
			// the same names, so a rename must change both places.
			GdtPersistancePairCollection pairs = base.GetStrings();

			pairs.Add(new GdtPersistancePair("ThreadDesignation", ThreadDesignation));

			return pairs;
		}

		/// <summary>
		/// Get all of the integers associated with a computed feature.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection pairs = base.GetIntegers();

			// Enums are saved as their int values and booleans as 1 or 0. Reordering
			// GdtConeEvalTech changes what older saved values load as.
			pairs.Add(new GdtPersistancePair("EvalTech", (int)DesiredComputationTechnique));
			pairs.Add(new GdtPersistancePair("IsInner", IsInner ? 1 : 0));
			pairs.Add(new GdtPersistancePair("IsAxisExtrapolated", IsAxisExtrapolated ? 1 : 0));
			pairs.Add(new GdtPersistancePair("RequiredSolvedAs", (int)RequiredSolvedAs));
			pairs.Add(new GdtPersistancePair("IsThreaded", IsThreaded ? 1 : 0));

			return pairs;
		}

		/// <summary>
		/// Get all of the doubles associated with a computed feature.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection pairs = base.GetDoubles();

			pairs.Add(new GdtPersistancePair("ThreadDepth", ThreadDepth));

			return pairs;
		}

		/// <summary>
		/// Get all of the features associated with a computed feature.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			return base.GetFeatures();
		}

		/// <summary>
		/// Get all of the annotations associated with a computed feature.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			return base.GetAnnotations();
		}

		/// <summary>
		/// Get all of the other objects associated with a computed feature.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection pairs = base.GetRelatedObjects();

			// Both nominal planes are saved as objects. LoadObject reads them back with an "as
			// GeoPlane" cast.
			pairs.Add(new GdtPersistancePair("NomTop", GetNomTop()));
			pairs.Add(new GdtPersistancePair("NomBottom", GetNomBottom()));

			return pairs;
		}

		/// <summary>
		/// Get all of the features that this feature references.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return base.ReferencedFeatures(current);
		}

		/// <summary>
		/// Get all of the annotations that this feature references.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return base.ReferencedAnnotations(current);
		}

		/// <summary>
		/// Load the object from the given pairs
		/// </summary>
		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override
			bool LoadObject(int version,
							GdtPersistancePairCollection integers,
							GdtPersistancePairCollection doubles,
							GdtPersistancePairCollection strings,
							GdtPersistancePairCollection features,
							GdtPersistancePairCollection annotations,
							GdtPersistancePairCollection relatedobjects)
		{
			// Only data written under the same version number loads. Any other version is rejected
			// before the base class reads anything.
			if (version != m_version) return false;

			// The base class restores its own state first. If it fails, none of the cone-specific
			// values are applied.
			if (base.LoadObject(version,
								integers,
								doubles,
								strings,
								features,
								annotations,
								relatedobjects) == false) return false;

			int count;
			// The count lets the scan stop once all five known integer names have been seen. Each
			// repeated name also counts, so duplicates can end the scan before every name has been
			// read.
			count = 0;
			if (integers != null)
			foreach (GdtPersistancePair thePair in integers)
			{
				if (thePair.Name.CompareTo("EvalTech") == 0)
				{
					count++;
					// Unboxing with (int) requires the stored object to be a boxed int. Any other
					// type throws InvalidCastException here.
					DesiredComputationTechnique =
							(GdtCone.GdtConeEvalTech)(int)thePair.NamedObject;
				}
				else if (thePair.Name.CompareTo("IsInner") == 0)
				{
					count++;
					// Any nonzero int loads as true.
					IsInner = Convert.ToBoolean((int)thePair.NamedObject);
				}
				else if (thePair.Name.CompareTo("IsAxisExtrapolated") == 0)
				{
					count++;
					IsAxisExtrapolated = Convert.ToBoolean((int)thePair.NamedObject);
				}
				else if (thePair.Name.CompareTo("RequiredSolvedAs") == 0)
				{
					count++;
					RequiredSolvedAs =
							(GdtFeature.GdtFeatureSolvedAs)(int)thePair.NamedObject;
				}
				else if (thePair.Name.CompareTo("IsThreaded") == 0)
				{
					count++;
					IsThreaded = Convert.ToBoolean((int)thePair.NamedObject);
				}

				// Names not listed above are skipped without counting.
				if (count >= 5) break;
			}
			

			count = 0;
			if (doubles != null)
			foreach (GdtPersistancePair thePair in doubles)
			{
				if (thePair.Name.CompareTo("ThreadDepth") == 0)
				{
					count++;
					// The unboxing requires a boxed double. A stored int or float would throw.
					ThreadDepth = (double)thePair.NamedObject;
				}

				if (count >= 1) break;
			}

			count = 0;
			if (strings != null)
			foreach (GdtPersistancePair thePair in strings)
			{
				if (thePair.Name.CompareTo("ThreadDesignation") == 0)
				{
					count++;
					// A null entry is passed through as a null designation.
					ThreadDesignation = (string)thePair.NamedObject;
				}

				if (count >= 1) break;
			}

			count = 0;
			if (relatedobjects != null)
			foreach (GdtPersistancePair thePair in relatedobjects)
			{
				if (thePair.Name.CompareTo("NomTop") == 0)
				{
					count++;
					// An entry that is not a GeoPlane is passed on as null rather than throwing.
					SetNomTop(thePair.NamedObject as GeoPlane);
				}
				else if (thePair.Name.CompareTo("NomBottom") == 0)
				{
					count++;
					SetNomBottom(thePair.NamedObject as GeoPlane);
				}

				// The scan stops after two matching names, even if both are NomTop.
				if (count >= 2) break;
			}

			// Missing names leave the current values unchanged, and the load still reports
			// success.
			return true;
		}
		
		
		/// <summary>
		/// Returns the name of a pattern
		/// </summary>
		[Description("A string describing the object type")]
		public override string ToString()
		{
			// The display name comes from resources, so it follows the UI language rather than the
			// type name.
			return Module1.ResourceString("IDS_CONE");
		}

		private void DisposeManaged()
		{
			// Managed disposal does nothing of its own here. It only runs the native release.
			DisposeUnmanaged();
		}

		/// <summary>
		///   The method used to compute the feature.
		/// </summary>
		[Description("The method used to compute the feature.")]
		public unsafe GdtConeEvalTech DesiredComputationTechnique
		{
			get { return m_pCGDTCone != null ? (GdtConeEvalTech)m_pCGDTCone->EvalTech : GdtConeEvalTech.LeastSquares; }
			set { if (m_pCGDTCone != null) m_pCGDTCone->EvalTech = (int)value; }
		}

		/// <summary>
		///   The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeatureSolvedAs RequiredSolvedAs
		{
			get { return m_pCGDTCone != null ? (GdtFeatureSolvedAs)m_pCGDTCone->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
			set { if (m_pCGDTCone != null) m_pCGDTCone->RequiredSolvedAs = (int)value; }
		}

		/// <summary>
		///   The thread depth of a threaded cone.
		/// </summary>
		[Description("The thread depth of a threaded cone.")]
		public unsafe double ThreadDepth
		{
			get { return m_pCGDTCone != null ? m_pCGDTCone->ThreadDepth : 0.0; }
			set { if (m_pCGDTCone != null) m_pCGDTCone->ThreadDepth = value; }
		}

		/// <summary>
		///   The thread designation of a threaded cone.
		/// </summary>
		[Description("The thread designation of a threaded cone.")]
		public unsafe string ThreadDesignation
		{
			get { return m_pCGDTCone != null ? m_pCGDTCone->ThreadDesignation : string.Empty; }
			set { if (m_pCGDTCone != null) m_pCGDTCone->ThreadDesignation = value; }
		}

		[Description("Returns the nominal top plane.")]
		public unsafe GeoPlane GetNomTop()
		{
			double[] v = m_pCGDTCone != null ? m_pCGDTCone->NomTop : new double[6];
			GeoPlane result = new GeoPlane();
			result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
			return result;
		}

		[Description("Sets the nominal top plane.")]
		public unsafe void SetNomTop(GeoPlane value)
		{
			if (m_pCGDTCone != null)
				m_pCGDTCone->NomTop = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		[Description("Returns the nominal bottom plane.")]
		public unsafe GeoPlane GetNomBottom()
		{
			double[] v = m_pCGDTCone != null ? m_pCGDTCone->NomBottom : new double[6];
			GeoPlane result = new GeoPlane();
			result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
			return result;
		}

		[Description("Sets the nominal bottom plane.")]
		public unsafe void SetNomBottom(GeoPlane value)
		{
			if (m_pCGDTCone != null)
				m_pCGDTCone->NomBottom = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		/// <summary>
		///   Destroys the native cone and frees its 1208-byte block.
		/// </summary>
		private unsafe void DisposeUnmanaged()
		{
			if (m_pCGDTCone != null)
			{
				Module1.ReleaseObject(m_pCGDTCone, 1208UL);
				m_pCGDTCone = null;
			}
		}


		/// <summary>
		/// Releases the resources held by the object.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose([MarshalAsAttribute(UnmanagedType.U1)] bool disposing)
		{
			// Both branches call the base in a finally block. The base then releases its state
			// even if freeing the cone throws.
			if (disposing) {
				try {
					// free native resources if there are any.
					DisposeManaged();
				}
				finally {
					// This always passes true to match the disposing branch. The finalizer branch
					// below passes false.
					base.Dispose(true);
				}
			} else {
				try {
					// free native resources if there are any.
					DisposeUnmanaged();
				}
				finally {
					base.Dispose(false);
				}
			}
		}
	}

	/// <summary>
	/// A collection of cone angle result objects.
	/// </summary>
	[Guid("00C4458B-3A34-48C3-9EB6-9750EB4C100C")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	[CLSCompliant(true)]
	[Description("A collection of cone angle result objects.")]
	public class GdtConeAngleResultCollection : System.Collections.CollectionBase, IDisposable
	{

		/// <summary>
		/// Creates a new cone angle result collection
		/// </summary>
		public GdtConeAngleResultCollection() // ctor
		{

		}	

		/// <summary>
		/// Retrieves a specific cone angle result from the collection by index.
		/// </summary>
		[Description("Retrieves a specific cone angle result from the collection by index.")]
		public GdtConeAngleResult this[int index] 
		{
			get
			{
				// The cast assumes only GdtConeAngleResult objects were stored. Anything added
				// through the non-generic IList interface would throw InvalidCastException here.
				return (GdtConeAngleResult)(InnerList[index]);
			}
		}


		/// <summary>
		/// Will add a cone angle result to the collection.  It is not expected that this method will be used, nor will
		/// the data be added to the internal structures for the cone angle object.
		/// </summary>
		[Description("Will add a cone angle result to the collection.  It is not expected that this method will be used, nor will the data be added to the internal structures for the cone angle object.")]
		public int Add(GdtConeAngleResult obj) 
		{
			// The result goes only into this list. The cone angle object's own data is not
			// changed.
			return InnerList.Add(obj);
		}


		/// <summary>
		/// Returns the index of a given cone angle result object.
		/// </summary>
		[Description("Returns the index of a given cone angle result object.")]
		public int IndexOf(GdtConeAngleResult value)
		{
			// This uses reference equality unless GdtConeAngleResult overrides Equals, and returns
			// -1 when the item is not found.
			return(InnerList.IndexOf(value));
		}

		/// <summary>
		/// Returns true if the given cone angle result object is in the collection
		/// </summary>
		[Description("Returns true if the given cone angle result object is in the collection")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public bool Contains(GdtConeAngleResult value)
		{
			return(InnerList.Contains(value));
		}

		private void DisposeManaged()
		{
			DisposeUnmanaged();
		}

		private void DisposeUnmanaged()
		{
		}

		/// <summary>
		/// Releases the resources held by the collection.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose([MarshalAsAttribute(UnmanagedType.U1)] bool disposing)
		{
			// No native resources are held, so both paths do nothing. The stored results are not
			// disposed with the collection.
			if (disposing) {
				DisposeManaged();
			} else {
				DisposeUnmanaged();
			}
		}

		/// <summary>
		/// Releases the resources held by the collection.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// SuppressFinalize keeps the pattern consistent for subclasses. This class defines no
			// finalizer itself.
			GC.SuppressFinalize(this);
		}
	}

	/// <summary>
	/// A cone angle tolerance result.
	/// </summary>
	[Guid("71581004-B3DF-4431-9964-01D41AFA455B")]
	[ComVisible(true)]
	[CLSCompliant(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("A cone angle tolerance result.")]
	public class GdtConeAngleResult : IDisposable
	{	
		/// <summary>
		/// The feature used to compute this data.
		/// </summary>
		private GdtFeature m_pFeature;

		/// <summary>
		/// The measured cone angle result
		/// </summary>
		private double m_dMeasuredResult;

		/// <summary>
		/// The measured out of tolerance for this cone angle result
		/// </summary>
		private double m_dAngleOutOfTol;

		/// <summary>
		/// Constructs the object
		/// </summary>
		public GdtConeAngleResult(GdtFeature feat,
									double measuredResult,
									double angleOutOfTol)
		{
			// The feature is held by reference and not copied, so the result sees any later
			// changes to it.
			m_pFeature = feat;
			m_dMeasuredResult = measuredResult;
			m_dAngleOutOfTol = angleOutOfTol;
		}

		/// <summary>
		/// The feature used to compute this cone angle tolerance result.
		/// </summary>
		[Description("The feature used to compute the cone angle result.")]
		public GdtFeature Feature 
		{
			get
			{
				return m_pFeature;
			}
		}

		/// <summary>
		/// The measured cone angle result.
		/// </summary>
		[Description("The measured cone angle result for this feature.")]
		public double MeasuredResult 
		{
			get
			{
				return m_dMeasuredResult;
			}
		}


		/// <summary>
		/// The cone angle that is outside of tolerance result.
		/// </summary>
		[Description("The measured angle out of tolerance for this feature.")]
		public double AngleOutOfTol 
		{
			get
			{
				return m_dAngleOutOfTol;
			}
		}


		private void DisposeManaged()
		{
			DisposeUnmanaged();
		}
		private void DisposeUnmanaged()
		{
			// This only drops the reference to the feature. It does not dispose the feature, so
			// the feature stays usable by other holders.
			m_pFeature = null;
		}

		/// <summary>
		/// Releases the resources held by the result.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected virtual void Dispose([MarshalAsAttribute(UnmanagedType.U1)] bool disposing)
		{
			// Both paths only clear the feature reference. After disposal, Feature returns null.
			if (disposing) {
				DisposeManaged();
			} else {
				DisposeUnmanaged();
			}
		}

		/// <summary>
		/// Releases the resources held by the result.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Like the collection, this suppresses finalization for subclasses, since no finalizer
			// is declared here.
			GC.SuppressFinalize(this);
		}
	}
}
