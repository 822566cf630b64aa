/*
 * Wraps a native curve feature, a 600-byte object, for COM clients. The constructor allocates and
 * constructs the native curve and hands it to the feature base, and Dispose frees it with the same
 * size. Probe and compensated point access is forwarded to Internal helpers. The nominal
 * projection plane lives in the native curve as six doubles: the point X, Y, Z followed by the
 * normal I, J, K. GetRelatedObjects saves it under the name NomProjectionPlane, LoadObject
 * restores it through SetNomProjectionPlane, and each set raises a nominal-modified event.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A curve feature object.
	/// </summary>
	[Guid("142EA9A7-7E06-4250-BCC6-923C952C6B84")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("A curve feature object.")]
	[ComVisibleAttribute(true)]
	[CLSCompliantAttribute(true)]
	public partial class GdtCurve : GdtFeature, IMeasurePoints, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// Persistence version; LoadObject refuses any other value.
		/// </summary>
		static int m_version = 1;
		/// <summary>
		/// Native curve owned by this wrapper; InternalFinalize releases it and sets it to null.
		/// </summary>
		unsafe internal CGDTCurve*	m_pCGDTCurve = null;
		internal IProfileCadProject	m_cadProjector = null;
		unsafe internal ProfileCadProjector* m_pProfileCadProjector = null;

		#region Public Methods

		public unsafe GdtCurve() : base()
		{
			bool init = false;
			try {
				unsafe {
					// If the native constructor throws, save2 is still false and the 600-byte
					// block is freed. A null allocation leaves the field null.
					CGDTCurve* p_ptr2 = (CGDTCurve*)Module1.@new(600); bool save2 = false;
					try {
						m_pCGDTCurve = p_ptr2 != null ? Module1.ConstructCurve(p_ptr2) : null; save2 = true;
					} finally { if (!save2) Module1.delete(p_ptr2, 600); }
				}
				// SetFeature and the resets below run before init is set, so a throw here disposes
				// the base in the finally.
				SetFeature((IGDTFeature*)m_pCGDTCurve);
				m_cadProjector = null;
				m_pProfileCadProjector = null;

				init = true;
			}
			finally {
				if (!init)
					base.Dispose(true);
			}
		}

		/// <summary>
		/// The CAD projector that gives the nominal of each point in a profile evaluation; null
		/// when the points carry their own nominals.
		/// </summary>
		[Description("The CAD projector that gives the nominal of each point in a profile evaluation.")]
		public IProfileCadProject CadProjector
		{
			get { return m_cadProjector; }
			set { m_cadProjector = value; }
		}

		/// <summary>
		/// Get a copy of the probing points assigned to the feature.
		/// </summary>
		/// <returns>A copy of the ProbingPoint collection object assigned to the feature.</returns>
		[Description("Get a copy of the probing points assigned to the feature.")]
 
		public virtual ProbePointCollection	GetProbePoints() 
		{
			return(InternalGetProbePoints());
		}
		[ComVisibleAttribute(false)]

		public virtual void	SetProbePoints(IProbePointAccess source) 
		{
			InternalSetProbePoints(source);
		}

		/// <summary>
		/// Add probing points to the feature.
		/// </summary>
		/// <param name="pts">Probe point collection containing the points to add.</param>
		[Description("Add probing points to the feature.")]
 
		public virtual void	SetProbePoints(ProbePointCollection pts) 
		{
			InternalSetProbePoints(pts);
		}

		/// <summary>
		/// Get a copy of the compensated points assigned to the feature.
		/// </summary>
		/// <returns>A copy of the ProbingPoint collection object assigned to the feature.</returns>
		[Description("Get a copy of the compensated points assigned to the feature.")]
 
		public virtual CompPtCollection GetCompPts() 
		{
			return(InternalGetCompPts());
		}

		[ComVisibleAttribute(false)]
 
		public virtual void	SetCompPts(ICompPointAccess source) 
		{
			InternalSetCompPoints(source);
		}

		/// <summary>
		/// Add compensated points to the feature.
		/// </summary>
		/// <param name="pts">Compensated point collection containing the points to add.</param>
		[Description("Add compensated points to the feature.")]
 
		public virtual void	SetCompPts(CompPtCollection pts) 
		{
			InternalSetCompPoints(pts);
		}

		[ComVisibleAttribute(false)]

		public virtual void GetProbePoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK, ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK, ref double rubyRadius) 
		{
			InternalGetProbePoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK, ref rubyRadius);
		}

		[ComVisibleAttribute(false)]

		public virtual void GetCompPoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK, ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK) 
		{
			InternalGetCompPoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK);
		}

		[ComVisibleAttribute(false)]

		public virtual double[] GetCompPoints(int startIndex, int count, CompPtFlags flags) 
		{
			double[] p_result;
			p_result = InternalGetCompPts(startIndex, count, flags);
			return(p_result);
		}

		#endregion //Public Methods

		[ComVisibleAttribute(false)]
		unsafe public virtual void SetExternalSource(IProbeAndCompPointExternalSource* probeAndCompPoints)
		{
			InternalSetExternalSource(probeAndCompPoints);
		}

		[ComVisibleAttribute(false)]
		unsafe public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
		{
			InternalSetExternalSource(probeAndCompPoints);
		}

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
			GdtPersistancePairCollection pairs = base.GetRelatedObjects();
			// The plane is read again from the native curve on each save, and LoadObject looks for
			// this exact name.
			pairs.Add(new GdtPersistancePair("NomProjectionPlane", GetNomProjectionPlane()));
			return pairs;
		}

		[ComVisibleAttribute(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return base.ReferencedFeatures(current);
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
			int count;
			int pairCount = 0;
			// Stops at the first pair named NomProjectionPlane, compared culture-sensitively by
			// String.CompareTo, and ignores any later pairs with that name. If none is found, the
			// current plane is kept and true is still returned.
			for (count = 0; relatedobjects != null && count < relatedobjects.Count; count++)
			{
				GdtPersistancePair pair = relatedobjects[count];
				if (pair.Name.CompareTo("NomProjectionPlane") == 0)
				{
					pairCount++;
					// A pair whose object is not a GeoPlane gives null here, which sets the plane
					// to six zeros.
					SetNomProjectionPlane(pair.NamedObject as GeoPlane);
				}
				if (pairCount >= 1) break;
			}
			return true;
		}
		[Description("A string describing the object type")]
		public override string ToString() {
			return Module1.ResourceString("IDS_CURVE");
		}
		#region IDisposable Implementation
		private void InternalDispose() 
		{
			this.InternalFinalize();
		}

		[Description("Returns the nominal projection plane.")]
		public unsafe GeoPlane GetNomProjectionPlane()
		{
			// With no native curve, six zeros are used, so the result is a plane with a zero point
			// and a zero normal rather than null. A new GeoPlane is built on each call, so
			// changing it does not change the curve.
			double[] v = m_pCGDTCurve != null ? m_pCGDTCurve->NomProjectionPlane : new double[6];
			GeoPlane result = new GeoPlane();
			result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
			return result;
		}

		[Description("Sets the nominal projection plane.")]
		public unsafe void SetNomProjectionPlane(GeoPlane value)
		{
			if (m_pCGDTCurve != null)
				m_pCGDTCurve->NomProjectionPlane = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
			// The event is raised even when there is no native curve and nothing was stored.
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		/// <summary>
		///   Destroys the native curve and frees its 600-byte block.
		/// </summary>
		private unsafe void InternalFinalize()
		{
			// The null check makes a second release do nothing.
			if (m_pCGDTCurve != null)
			{
				Module1.ReleaseObject(m_pCGDTCurve, 600UL);
				m_pCGDTCurve = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs (UnmanagedType.U1)] bool disposing)
		{
			// The native release comes first, and base.Dispose runs in finally, so the feature
			// base is cleaned up even if the release throws.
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
