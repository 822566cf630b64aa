using MidaVex.Geometry;
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis {
	/// <summary>
	/// A 3D closed slot feature object.
	/// </summary>
	[ClassInterface( ClassInterfaceType.AutoDual )]
	[Guid( "6801a0b8-24dc-4d43-8c67-f1ac5f5ca80b" )]
	[ComVisible( true )]
	[CLSCompliant( true )]
	[Description( "A 3D closed slot feature object." )]
	public partial class GdtClosedSlot3D : GdtSimpleClosedSlot, IMeasurePoints, System.ICloneable, IGdtPersistance {

		/// <summary>
		/// Written by GetVersion and the only version LoadObject accepts. Raising it makes data
		/// saved under the old value fail to load.
		/// </summary>
		static int m_version = 1;

		/// <summary>
		/// Constructor
		/// </summary>
		public unsafe GdtClosedSlot3D() {
			// The flag lets the outer finally release base state if any step below throws,
			// including SetSimpleClosedSlot.
			bool constructed = false;
			try {
				CGDTClosedSlot3D* pnew = null;
				// The block size passed here must match the size passed to Module1.delete below.
				CGDTClosedSlot3D* memory = (CGDTClosedSlot3D*)Module1.@new( 1560ul );
				bool initialized = false;
				try {
					if ( memory != null ) {
						pnew = Module1.ConstructClosedSlot3D( memory );
					}
					initialized = true;
				} finally {
					// The native constructor threw, so only the raw block exists and it is freed
					// here; the field is never set to a half-built object.
					if ( !initialized ) {
						Module1.delete(memory, 1560ul );
					}
				}
				// Stored only after the native constructor has returned.
				m_pCGDTClosedSlot3D = pnew;

				// implement the xgdtsimpleclosedslot interface
				SetSimpleClosedSlot( (IGDTSimpleClosedSlot*)pnew );
				constructed = true;
			} finally {
				if ( !constructed ) {
					// A failed constructor returns no object to the caller, so base state is
					// released here.
					base.Dispose( true );
				}
			}
		}

		private unsafe CGDTClosedSlot3D* m_pCGDTClosedSlot3D;

		/// <summary>
		///   The method used to compute the feature.
		/// </summary>
		[Description("The method used to compute the feature.")]
		public unsafe GdtClosedSlot3DEvalTech DesiredComputationTechnique
		{
			get { return m_pCGDTClosedSlot3D != null ? (GdtClosedSlot3DEvalTech)m_pCGDTClosedSlot3D->EvalTech : GdtClosedSlot3DEvalTech.LeastSquares; }
			set { if (m_pCGDTClosedSlot3D != null) m_pCGDTClosedSlot3D->EvalTech = (int)value; }
		}

		/// <summary>
		///   The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeatureSolvedAs RequiredSolvedAs
		{
			get { return m_pCGDTClosedSlot3D != null ? (GdtFeatureSolvedAs)m_pCGDTClosedSlot3D->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
			set { if (m_pCGDTClosedSlot3D != null) m_pCGDTClosedSlot3D->RequiredSolvedAs = (int)value; }
		}

		/// <summary>
		///   True if the slot is a hole, false if pin.
		/// </summary>
		[Description("True if the slot is a hole, false if pin.")]
		public unsafe bool IsInner
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get { return m_pCGDTClosedSlot3D != null ? m_pCGDTClosedSlot3D->IsInner : true; }
			set { if (m_pCGDTClosedSlot3D != null) m_pCGDTClosedSlot3D->IsInner = value; }
		}

		[Description("Returns the nominal top plane.")]
		public unsafe GeoPlane GetNomTop()
		{
			double[] v = m_pCGDTClosedSlot3D != null ? m_pCGDTClosedSlot3D->NomTop : new double[6];
			GeoPlane result = new GeoPlane();
			result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
			return result;
		}

		[Description("Sets the nominal top plane.")]
		public unsafe void SetNomTop(GeoPlane value)
		{
			if (m_pCGDTClosedSlot3D != null)
				m_pCGDTClosedSlot3D->NomTop = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		[Description("Returns the nominal bottom plane.")]
		public unsafe GeoPlane GetNomBottom()
		{
			double[] v = m_pCGDTClosedSlot3D != null ? m_pCGDTClosedSlot3D->NomBottom : new double[6];
			GeoPlane result = new GeoPlane();
			result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
			return result;
		}

		[Description("Sets the nominal bottom plane.")]
		public unsafe void SetNomBottom(GeoPlane value)
		{
			if (m_pCGDTClosedSlot3D != null)
				m_pCGDTClosedSlot3D->NomBottom = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		/// <summary>
		/// The method used to evaluate the feature.
		/// </summary>
		[Guid( "2904A8FF-7846-4FE3-A291-83744C3FDDE8" )]
		[ComVisible( true )]
		[Description( "The method used to evaluate the feature." )]
		public enum GdtClosedSlot3DEvalTech {
			/// <summary>
			/// Least Squares Evaluation
			/// </summary>
			LeastSquares = 0,
			/// <summary>
			/// Least Squares High Point Evaluation
			/// </summary>
			LeastSquaresHighPoint = 1,
			/// <summary>
			/// Minimum Circumscribe Evaluation
			/// </summary>
			MinimumCircumscribe = 2,
			/// <summary>
			/// Maximum Inscribe Evaluation
			/// </summary>
			MaximumInscribe = 3,
			/// <summary>
			/// Minimum Separation Evaluation
			/// </summary>
			MinimumSeparation = 4,
			/// <summary>
			/// Least Squares High Point + 1 Standard Deviation Evaluation
			/// </summary>
			LeastSquaresHighPoint1Stddev = 5,
			/// <summary>
			/// Least Squares High Point + 2 Standard Deviation Evaluation
			/// </summary>
			LeastSquaresHighPoint2Stddev = 6,
			/// <summary>
			/// Least Squares High Point + Halfway Evaluation
			/// </summary>
			LeastSquaresHighPointHalfway = 7,
			/// <summary>
			/// Minimum Separation High Point Evaluation
			/// </summary>
			MinimumSeparationHighPoint = 8,
			/// <summary>
			/// Minimum Separation Low Point Evaluation
			/// </summary>
			MinimumSeparationLowPoint = 9,
		}

		#region IMeasurePoints

		#region Get Point Methods 
		/// <summary>
		/// Get a copy of the probing points assigned to the feature.
		/// </summary>
		[Description( "Get a copy of the probing points assigned to the feature." )]
		public virtual ProbePointCollection GetProbePoints () {
			return InternalGetProbePoints();
		}
		/// <summary>
		/// Hidden from COM. COM clients use the ProbePointCollection overload.
		/// </summary>
		[ComVisible( false )]
		public virtual void SetProbePoints ( IProbePointAccess source ) {
			InternalSetProbePoints(source);
		}

		/// <summary>
		/// Add probing points to the feature.
		/// </summary>
		/// <param name="pts">Probing points to assign to the feature.  Sequence is important in the collection.</param>
		[Description("Add probing points to the feature.")]
		public virtual void SetProbePoints( ProbePointCollection pts) {
			InternalSetProbePoints(pts);
		}

		/// <summary>
		/// Get a copy of the compensated points assigned to the feature.
		/// </summary>
		[Description("Get a copy of the compensated points assigned to the feature.")]
		public virtual CompPtCollection GetCompPts() {
			return InternalGetCompPts();
		}

		/// <summary>
		/// Hidden from COM. COM clients use the CompPtCollection overload.
		/// </summary>
		[ComVisible( false )]
		public virtual void SetCompPts ( ICompPointAccess source ) {
			InternalSetCompPoints(source);
		}

		/// <summary>
		 /// Add compensated points to the feature.
		 /// </summary>
		 /// <param name="pts">Compensated points to assign to the feature.  Sequence is important in the collection.</param>
		[Description("Add compensated points to the feature.")]
		public virtual void SetCompPts( CompPtCollection pts) {
			InternalSetCompPoints(pts);
		}
		#endregion

		#region AV Interop
		/// <summary>
		/// Hidden from COM because of the long ref parameter list. The values are returned through
		/// the ref arguments.
		/// </summary>
		[ComVisible( false )]
		public virtual unsafe void GetProbePoint ( int index,ref double nomPointX,ref double nomPointY,
			ref double nomPointZ,ref double nomNormalI,ref double nomNormalJ,ref double nomNormalK,ref double actPointX,ref double actPointY,ref double actPointZ,
			ref double actNormalI,ref double actNormalJ,ref double actNormalK,ref double rubyRadius) {
			InternalGetProbePoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK, ref rubyRadius);
		}
		[ComVisible( false )]
		public virtual unsafe void GetCompPoint ( int index,ref double nomPointX,ref double nomPointY,
			ref double nomPointZ,ref double nomNormalI,ref double nomNormalJ,ref double nomNormalK,ref double actPointX,ref double actPointY,ref double actPointZ,
			ref double actNormalI,ref double actNormalJ,ref double actNormalK) {
			InternalGetCompPoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK);
		}
		[ComVisible( false )]
		public virtual unsafe double[] GetCompPoints ( int startIndex,int count, CompPtFlags flags) {
			return InternalGetCompPts(startIndex, count, flags);
		}
		[ComVisible( false )]
		public virtual unsafe void SetExternalSource ( IProbeAndCompPointExternalSource* probeAndCompPoints ) {
			InternalSetExternalSource(probeAndCompPoints);
		}
		[ComVisible( false )]
		public virtual void SetExternalSource ( IGdtProbeAndCompPointExternalSource probeAndCompPoints ) {
			InternalSetExternalSource(probeAndCompPoints);
		}
		#endregion
		#endregion

		#region IGdtFeature persistance requirements

		/// <summary>
		/// Effective version of the object.
		/// </summary>
		[ComVisible( false )]
		public override int GetVersion () {
			return m_version;
		}

		/// <summary>
		/// Array of pairs that represent the string values of the object's state.
		/// </summary>
		[ComVisible( false )]
		public override GdtPersistancePairCollection GetStrings () {
			return base.GetStrings();
		}

		/// <summary>
		/// Array of pairs that represent the integer values of the object's state.
		/// </summary>
		[ComVisible( false )]
		public override GdtPersistancePairCollection GetIntegers () {
			GdtPersistancePairCollection arr = base.GetIntegers();
			object tArr;
			object tArra;
			// The key names written here must match the names LoadObject looks for.
			object tArr1 = (int)(DesiredComputationTechnique);
			arr.Add( new GdtPersistancePair( "EvalTech",  tArr1) );
			// Stored as 1 or 0. LoadObject treats any non-zero value as true.
			tArra = IsInner ? 1: 0;
			arr.Add( new GdtPersistancePair( "IsInner",  tArra) );
			tArr = (int) RequiredSolvedAs;
			arr.Add( new GdtPersistancePair("RequiredSolvedAs"  , tArr) );
			return arr;
		}

		/// <summary>
		/// Array of pairs that represent the double values of the object's state.
		/// </summary>
		[ComVisible( false )]
		public override GdtPersistancePairCollection GetDoubles () {
			return base.GetDoubles();
		}

		/// <summary>
		/// Array of pairs that represent the GdtFeatures referenced by the object.
		/// </summary>
		[ComVisible( false )]
		public override GdtPersistancePairCollection GetFeatures () {
			return base.GetFeatures();
		}

		/// <summary>
		/// Array of pairs that represent the GdtAnnotations referenced by the object.
		/// </summary>
		[ComVisible( false )]
		public override GdtPersistancePairCollection GetAnnotations () {
			return base.GetAnnotations();
		}

		/// <summary>
		/// Array of pairs that represent the other GdtObjects referenced by the object.
		/// </summary>
		[ComVisible( false )]
		public override GdtPersistancePairCollection GetRelatedObjects () {
			GdtPersistancePairCollection arr = base.GetRelatedObjects();

			// Read back by name in LoadObject. Renaming a key stops saved planes from being
			// restored.
			arr.Add( new GdtPersistancePair( "NomTop", this.GetNomTop() ) );
			arr.Add( new GdtPersistancePair( "NomBottom", this.GetNomBottom() ) );

			return arr;
		}

		/// <summary>
		/// Append referenced persistant features to an array
		/// </summary>
		[ComVisible( false )]
		public override GdtPersistancePairCollection ReferencedFeatures ( GdtPersistancePairCollection current ) {
			return base.ReferencedFeatures(current);
		}

		/// <summary>
		/// Append referenced persistant annotations to an array
		/// </summary>
		[ComVisible( false )]
		public override GdtPersistancePairCollection ReferencedAnnotations ( GdtPersistancePairCollection current ) {
			return base.ReferencedAnnotations(current);
		}

		/// <summary>
		/// Populate the object
		/// </summary>
		[return: MarshalAs( UnmanagedType.U1 )]
		[ComVisible( false )]
		public override bool LoadObject ( int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects) {

			// The version is checked before base loading, so a mismatch leaves the object
			// unchanged.
			if ( version != m_version ) {
				return false;
			}
			if ( !base.LoadObject( version, integers, doubles, strings, features, annotations, relatedobjects ) ) {
				return false;
			}

			// Counts recognized keys so the scan can stop early. A missing key leaves the current
			// value unchanged.
			int c = 0;
			if ( integers != null ) {
				for ( int i = 0; i < integers.Count; i++ ) {
					GdtPersistancePair p = integers[i];
					if ( p.Name.CompareTo( "EvalTech" ) == 0 ) {
						c++;
						// The value must be a boxed int or the unbox throws InvalidCastException.
						// An int outside the enum range is not rejected by the cast.
						DesiredComputationTechnique = (GdtClosedSlot3DEvalTech)(int) p.NamedObject;
					}
					else if ( p.Name.CompareTo( "IsInner" ) == 0 ) {
						c++;
						bool tIsInner = (int) p.NamedObject != 0;
						IsInner = tIsInner;
					}
					else if ( p.Name.CompareTo( "RequiredSolvedAs" ) == 0 ) {
						c++;
						RequiredSolvedAs = ( GdtFeature.GdtFeatureSolvedAs )(int) p.NamedObject;
					}
					// A repeated key also counts. For example, EvalTech stored three times stops
					// the scan before IsInner or RequiredSolvedAs are read.
					if ( c >= 3 ) {
						break;
					}
				}
			}
			// The counter is reused for the related-object scan.
			c = 0;
			if ( relatedobjects != null ) {
				for ( int i = 0; i < relatedobjects.Count; i++ ) {
					GdtPersistancePair p = relatedobjects[i];
					if ( p.Name.CompareTo( "NomTop" ) == 0 ) {
						c++;
						// A pair that is not a GeoPlane is passed on as null.
						SetNomTop( p.NamedObject as GeoPlane );
					}
					else if ( p.Name.CompareTo( "NomBottom" ) == 0 ) {
						c++;
						SetNomBottom( p.NamedObject as GeoPlane );
					}
					// As above, a repeated NomTop counts toward the limit of two and can hide
					// NomBottom.
					if ( c >= 2 ) {
						break;
					}
				}
			}
			return true;
		}
		#endregion

		#region general
		/// <summary>
		/// Get the object type in string form.
		/// </summary>
		[Description( "A string describing the object type" )]
		public override string ToString () {
			// The text comes from resources, so it can vary with the localization in use.
			return Module1.ResourceString( "IDS_CLOSEDSLOT3D" );
		}
		#endregion

		/// <summary>
		/// Lets the finally blocks still run base Dispose if the native release raises a
		/// corrupted-state exception such as an access violation.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose ( [MarshalAs( UnmanagedType.U1 )]bool disposing ) {
			// True on explicit disposal. False on the finalizer path, where only native memory is
			// released.
			if ( disposing ) {
				try {
					DestroyManaged();
				} finally {
					// In a finally so base cleanup runs even when the native release throws.
					base.Dispose(true);
				}
			}
			else {
				try {
					ReleaseNative();
				} finally {
					base.Dispose(false);
				}
			}
		}

		private void DestroyManaged ()
		{
			ReleaseNative();
		}

		/// <summary>
		///   Destroys the native 3D closed slot and frees its 1560-byte block.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			if (m_pCGDTClosedSlot3D != null)
			{
				Module1.ReleaseObject(m_pCGDTClosedSlot3D, 1560UL);
				m_pCGDTClosedSlot3D = null;
			}
		}
	}
}
