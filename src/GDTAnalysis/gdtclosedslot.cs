using System.ComponentModel;
using System.Runtime.InteropServices;
using System;

namespace MidaVex.GdtAnalysis {
		/// <summary>
		///    <para>A 2D closed slot feature object.</para>
		/// </summary>
		[
			CLSCompliant(true),
			Description("A 2D closed slot feature object."),
			ComVisible(true),
			ClassInterface(ClassInterfaceType.AutoDual),
			Guid("4AA8E3EA-0B47-4448-8253-AA1EEDBA6DDD")
		]
		public partial class GdtClosedSlot : GdtSimpleClosedSlot, IConstructPoints, IMeasurePoints, ICloneable, IGdtPersistance {
		#region Internal Data

			// pointer to the ClosedSlot core object.
			private unsafe global::GDTAnalysis.CGDTClosedSlot *m_pCGDTClosedSlot;

		#region Enumerations
			// setting the enumerations for this class and SimpleClosedSlot
			/// <summary>
			/// <para>The evaluation techniques which may be specifically
			/// requested when using this feature.</para>
			/// </summary>
			/// <remarks>
			/// These enumerations may be used to evaluate the object with a given technique.  This has no
			/// effect on the toleracning calculation as they do not specify a good part criteria, but are for
			/// informational purposes only.
			/// Notes:<br/>
			/// 
			/// a)  This is the default evaluation technique.<br/>
			/// 
			/// b)  This technique is set for planar features.<br/>
			/// 
			/// c)  This technique is set for planar features.  Exception will be thrown if attempted to use
			/// with non-planar feature.<br/>
			/// 
			/// d)  For automatic evaluation, the radii of the feature must be known.  Not implemented for this construct.<br/>
			/// 
			/// e)  For automatic evaluation, the radii of the feature must be known.  Not implemented for this construct.<br/>
			/// 
			/// f)  For automatic evaluation, the radii of the feature must be known.<br/>
			/// 
			/// g)  For automatic evaluation, the feature must be planar.<br/>
			/// 
			/// h)  For automatic evaluation, the feature must be planar.<br/>
			/// 
			/// i)  For automatic evaluation, the feature must be planar.<br/>
			/// </remarks>
			[
				Description("The method used to evaluate the feature."),
				ComVisible(true),
				Guid("818D799D-E5CE-4DD8-AD38-AC199B174E1F")
			]
			public enum GdtClosedSlotEvalTech : int {
				/// <summary>
				/// <para> This technique is always available and will evaluate the feature
				/// based on a least squares fitting technique.</para>
				/// </summary>
				LeastSquares,			
				/// <summary>
				/// <para> This technique is only available for datum feature simulators.
				/// This evaluation type will use the largest measured deviation from the actual
				/// data to the nominal data.</para>
				/// </summary>
				LeastSquaresHighPoint,
				/// <summary>
				/// <para> If this technique is set and the feature is internal, evaluation is
				/// based on minimum circumscribed condition.  If the feature is external, evaluation
				/// is based on maximum inscribed condition.</para>
				/// </summary>
				MinimumCircumscribe,
				/// <summary>
				/// <para> If this technique is set and the feature is internal, evaluation is
				/// based on maximum inscribe condition.  If the feature is external, evaluation
				/// is based on minimum circumscribed condition.</para>
				/// </summary>
				MaximumInscribe,			
				/// <summary>
				/// <para> This value will set evaluation technique to tangential fitting</para>
				/// </summary>
				MinimumSeparation,
				/// <summary>
				/// <para> For automatic suggestions.  The radii are adjusted until all are less than this.</para>
				/// </summary>
				LeastSquaresHighPoint1Stddev,
				/// <summary>
				/// <para> For automatic suggestions.  The radii are adjusted until all are less than this.</para>
				/// </summary>
				LeastSquaresHighPoint2Stddev,
				/// <summary>
				/// <para> For automatic suggestions.  The radii are adjusted until all are less than this.</para>
				/// </summary>
				LeastSquaresHighPointHalfway,
				/// <summary>
				/// <para> This value will set evaluation technique to tangential fitting, treating
				/// the actual data as the nominal data</para>
				/// </summary>
				MinimumSeparationHighPoint,
				/// <summary>
				/// <para> This value will set evaluation technique to tangential fitting, treating
				/// the actual data as the nominal data</para>
				/// </summary>
				MinimumSeparationLowPoint
			}
		#endregion

		#endregion

		#region Properties
		/// <summary>
		///   The method used to compute the feature.
		/// </summary>
		[Description("The method used to compute the feature.")]
		public unsafe GdtClosedSlotEvalTech DesiredComputationTechnique
		{
			get { return m_pCGDTClosedSlot != null ? (GdtClosedSlotEvalTech)m_pCGDTClosedSlot->EvalTech : GdtClosedSlotEvalTech.LeastSquares; }
			set { if (m_pCGDTClosedSlot != null) m_pCGDTClosedSlot->EvalTech = (int)value; }
		}

		/// <summary>
		///   The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeatureSolvedAs RequiredSolvedAs
		{
			get { return m_pCGDTClosedSlot != null ? (GdtFeatureSolvedAs)m_pCGDTClosedSlot->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
			set { if (m_pCGDTClosedSlot != null) m_pCGDTClosedSlot->RequiredSolvedAs = (int)value; }
		}

		/// <summary>
		///   True if the slot is a hole, false if pin.
		/// </summary>
		[Description("True if the slot is a hole, false if pin.")]
		public unsafe bool IsInner
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get { return m_pCGDTClosedSlot != null ? m_pCGDTClosedSlot->IsInner : true; }
			set { if (m_pCGDTClosedSlot != null) m_pCGDTClosedSlot->IsInner = value; }
		}

		[Description("Returns the nominal projection plane.")]
		public unsafe Geometry.GeoPlane GetNomProjectionPlane()
		{
			double[] v = m_pCGDTClosedSlot != null ? m_pCGDTClosedSlot->NomProjectionPlane : new double[6];
			Geometry.GeoPlane result = new Geometry.GeoPlane();
			result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
			return result;
		}

		[Description("Sets the nominal projection plane.")]
		public unsafe void SetNomProjectionPlane(Geometry.GeoPlane value)
		{
			if (m_pCGDTClosedSlot != null)
				m_pCGDTClosedSlot->NomProjectionPlane = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		#endregion

		#region Constructors
		/// <summary>
		/// <para>Default constructor</para>
		/// </summary>
		public unsafe GdtClosedSlot() {
			try {
				// If creation succeeds but SetSimpleClosedSlot throws, Dispose(true) lets the base
				// release what it holds before the exception is rethrown.
				// The 912-byte size must match the size Dispose_True_NonObservingCase frees.
				global::GDTAnalysis.CGDTClosedSlot *memory = (global::GDTAnalysis.CGDTClosedSlot*)Module1.@new(912UL);
				bool initialized = false;
				try {
					m_pCGDTClosedSlot = (memory != null) ? Module1.ConstructClosedSlot(memory) : null;
					initialized = true;
				} finally {
					if (!initialized)
						Module1.delete(memory, 912UL);
				}
				SetSimpleClosedSlot((global::GDTAnalysis.IGDTSimpleClosedSlot*)m_pCGDTClosedSlot);
			} catch {
				this.Dispose(true);
				throw;
			}
		}
		#endregion

		#region IConstructPoints and IMeasurePoints methods
		/// <summary>
		/// <para>Get a copy of the probing points assigned to the feature</para>
		/// </summary>
		/// <remarks>
		/// When retrieving probing points from this feature, both the actual and nominal
		/// probe points are returned. <see cref="ProbePointCollection"/>.  If the
		/// user wishes to control a specific copy of the data, this method should not
		/// be used as they are returned by copy.
		/// </remarks>
		[
			Description("Get a copy of the probing points assigned to the feature.")
		]
		public virtual ProbePointCollection GetProbePoints() {
			return(InternalGetProbePoints());
		}

		/// <summary>
		/// <para>Add a copy of a collection of probe points to the feature.</para>
		/// </summary>
		/// <param name="source">The collection of points to set.</param>
		/// <remarks>
		/// When supplying probing points to this feature, both the actual and nominal probe points are supplied.
		/// <see cref="ProbePointCollection"/>.  Providing this pointer, does not give direct control to the feature
		/// to the points themselves.  The feature holds copies of the data to maintain integrity.  Setting
		/// probing points is the typical method when automating data.
		/// </remarks>
		[
			ComVisible(false)
		]
		public virtual void SetProbePoints(MidaVex.GdtAnalysis.IProbePointAccess source) {
			InternalSetProbePoints(source);
		}

		/// <summary>
		/// <para>Add a copy of a collection of probe points to the feature.</para>
		/// </summary>
		/// <param name="pts">The collection of points to set.</param>
		/// <remarks>
		/// When supplying probing points to this feature, both the actual and nominal probe points are supplied.
		/// <see cref="ProbePointCollection"/>.  These points are copied from the supplied collection into the
		/// the features internal collection.
		/// </remarks>
		[
			Description("Add probing points to the feature.")
		]
		public virtual void SetProbePoints(ProbePointCollection pts) {
			InternalSetProbePoints(pts);
		}

		/// <summary>
		/// <para>Get a copy of the compensated points assigned to the feature</para>
		/// </summary>
		/// <remarks>
		/// When retrieving compensated points from this feature, both the actual and nominal
		/// compensated points are returned. <see cref="CompPtCollection"/>.  If the
		/// user wishes to control a specific copy of the data, this method should not
		/// be used as they are returned by copy.
		/// </remarks>
		[
			Description("Get a copy of the compensated points assigned to the feature.")
		]
		public virtual CompPtCollection GetCompPts() {
			return(InternalGetCompPts());
		}

		/// <summary>
		/// <para> Gets a specific set of compensated points.  <see cref="GetCompPoints(int, int, CompPtFlags)"/></para>
		/// </summary>
		/// <param name="startIndex">The index of the surrounding collection to start with.</param>
		/// <param name="count">The number of entries to step.</param>
		/// <param name="flags">The data to retrieve.</param>
		/// <returns>The requested data.</returns>
		/// <remarks>
		/// <para>
		/// Description: Use this method to read a portion of the collection.  This method can be used to improve performance
		/// in macro languages.  The cost associated with many independent calls across the interface is decreased
		/// by retrieving an array of data.  This method allows the user to retrieve a set of data suitable for a
		/// graphing algorithm.</para>
		/// <para>
		/// Precodition: Before this method is called, the feature should be evaluated.</para>
		/// <para>
		/// Postcondition: None</para>
		/// <para>
		/// Errors/Exceptions: Start and count will be checked against the entire collection even for flags specifying a
		/// subset of data.</para>
		/// </remarks>
		[
			ComVisible(false),
			Description("Returns an array of doubles representing the requested data.  The data will always be in the order Actual Point, Actual Normal, Nominal Point, Nominal Normal.  If data is not requested, it will not be returned.  The returned array will be 3 * numFlagsPresent * count.")
		]
		public virtual double[] GetCompPoints(int startIndex, int count, CompPtFlags flags) {
			// The returned array holds 3 doubles per requested part per point; asking for actual
			// point and actual normal over 4 points gives 3 * 2 * 4 = 24 values.
			return(InternalGetCompPts(startIndex,count,flags));
		}

		/// <summary>
		/// <para>Add a copy of a collection of compensated points to the feature.</para>
		/// </summary>
		/// <param name="source">The collection of points to set.</param>
		/// <remarks>
		/// When supplying compensated points to this feature, both the actual and nominal
		/// compensated points are supplied. <see cref="CompPtCollection"/>.  Providing
		/// this pointer, does not give direct control to the feature to the points themselves.
		/// The feature holds copies of the data to maintain integrity.  Setting of compensated
		/// points is the typical method when automating data.
		/// </remarks>
		[
			ComVisible(false)
		]
		public virtual void SetCompPts(ICompPointAccess source) {
			InternalSetCompPoints(source);
		}

		/// <summary>
		/// <para>Add a copy of a collection of compensated points to the feature.</para>
		/// </summary>
		/// <param name="pts">The collection of points to set.</param>
		/// <remarks>
		/// When supplying compensated points to this feature, both the actual and nominal
		/// compensated points are supplied. <see cref="CompPtCollection"/>.  These
		/// points are copied from the supplied collection into the
		/// the features internal collection.
		/// </remarks>
		[
			Description("Add compensated points to the feature.")
		]
		public virtual void SetCompPts(CompPtCollection pts) {
			InternalSetCompPoints(pts);
		}

		/// <summary>
		/// <para>Sets the value of each parameter by retrieving a probing
		/// point from the collection.</para>
		/// </summary>
		/// <param name="index">The index of the data point to retrieve.</param>
		/// <param name="nomPointX">Output value for nominal X-value.</param>
		/// <param name="nomPointY">Output value for nominal Y-value.</param>
		/// <param name="nomPointZ">Output value for nominal Z-value.</param>
		/// <param name="nomNormalI">Output value for nominal normal i position.</param>
		/// <param name="nomNormalJ">Output value for nominal normal j position.</param>
		/// <param name="nomNormalK">Output value for nominal normal k position</param>
		/// <param name="actPointX">Output value for actual X-value.</param>
		/// <param name="actPointY">Output value for actual Y-value.</param>
		/// <param name="actPointZ">Output value for actual Z-value.</param>
		/// <param name="actNormalI">Output value for actual normal i-position.</param>
		/// <param name="actNormalJ">Output value for actual normal j-position.</param>
		/// <param name="actNormalK">Output value for actual normal k-position.</param>
		/// <param name="rubyRadius">Optional output value for ruby radius.</param>
		/// <remarks>
		/// <para>
		/// <b>Description:</b> This method provides this feature with probing points from an external source.</para>
		/// <para>
		/// <b>Precondition:</b> None</para>
		/// <para>
		/// <b>Postcondition:</b> None</para>
		/// <para>
		/// <b>Errors/Exceptions:</b> None</para>
		/// </remarks>
		[
			ComVisible(false)
		]
		public virtual void GetProbePoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ,
										ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK,
										ref double actPointX, ref double actPointY, ref double actPointZ,
										ref double actNormalI, ref double actNormalJ, ref double actNormalK,
										ref double rubyRadius) {
			InternalGetProbePoint(index,ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI,
			                    ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ,
			                    ref actNormalI, ref actNormalJ, ref actNormalK, ref rubyRadius);
		}

		/// <summary>
		/// <para>Sets the value of each parameter by retrieving a compensated point
		/// from the collection.</para>
		/// </summary>
		/// <param name="index">The index of the data point to retrieve.</param>
		/// <param name="nomPointX">Output value for nominal X-value.</param>
		/// <param name="nomPointY">Output value for nominal Y-value.</param>
		/// <param name="nomPointZ">Output value for nominal Z-value.</param>
		/// <param name="nomNormalI">Output value for nominal normal i-position.</param>
		/// <param name="nomNormalJ">Output value for nominal normal j-position.</param>
		/// <param name="nomNormalK">Output value for nominal normal k-position.</param>
		/// <param name="actPointX">Output value for actual X-value.</param>
		/// <param name="actPointY">Output value for actual Y-value.</param>
		/// <param name="actPointZ">Output value for actual Z-value.</param>
		/// <param name="actNormalI">Output value for actual normal i-position.</param>
		/// <param name="actNormalJ">Output value for actual normal j-position.</param>
		/// <param name="actNormalK">Output value for actual normal k-position.</param>
		/// <remarks>
		/// <para>
		/// <b>Description:</b> This method provides this feature with compensated points from an external source.</para>
		/// <para>
		/// <b>Preconditions:</b> None</para>
		/// <para>
		/// <b>Postcondition:</b> None</para>
		/// <para>
		/// <b>Errors/Exceptions:</b> None</para>
		/// </remarks>
		[
			ComVisible(false)
		]
		public virtual void GetCompPoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ,
									   ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK,
									   ref double actPointX, ref double actPointY, ref double actPointZ,
									   ref double actNormalI, ref double actNormalJ, ref double actNormalK) {
			InternalGetCompPoint(index,ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI,
			                   ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ,
			                   ref actNormalI, ref actNormalJ, ref actNormalK);
		}

		/// <summary>
		/// <para> Sets an optional external source of the Actual and Nominal PRobe
		/// and Comp point collection that is used.</para>
		/// </summary>
		/// <remarks>
		/// <para>
		/// <b>Description:</b> This method provides this feature with probing and compensated points
		/// from an external source.  The source uses a collection implmenting the
		/// <see cref="IProbeAndCompPointExternalSource"/> interface to access the points of interest.</para>
		/// <para>
		/// <b>Precondition:</b> None</para>
		/// <para>
		/// <b>Postcondition:</b> None</para>
		/// <para>
		/// <b>Errors/Exceptions:</b> None</para>
		/// </remarks>
		[
			ComVisible(false)
		]
		public virtual unsafe void SetExternalSource(global::GDTAnalysis.IProbeAndCompPointExternalSource *probeAndCompPoints) {
			InternalSetExternalSource(probeAndCompPoints);
		}

		/// <summary>
		/// <para> Sets an optional external source of the Actual and Nominal PRobe
		/// and Comp point collection that is used.</para>
		/// </summary>
		[
			ComVisible(false)
		]
		public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints) {
			InternalSetExternalSource(probeAndCompPoints);
		}
		#endregion

		#region static helper data structures and methods
		/// <summary>
		/// The class version number
		/// </summary>
		static int m_version = 1;	//The version number for this object persistance
		#endregion

		#region ICloneable Members
		#endregion

		#region IGdtPersistance non interface methods
		/// <summary>
		/// <para>Required for IGdtPersistance interface.  Returns the version number of
		/// this GdtItem.</para>
		/// </summary>
		/// <returns>The version number of this GdtItem.</returns>
		[ComVisible(false)]
		public override int GetVersion() {
			// LoadObject refuses any other version, so changing this breaks loading of objects
			// saved at version 1.
			return(m_version);
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings() {
			GdtPersistancePairCollection strings = base.GetStrings();

			return strings;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers() {
			GdtPersistancePairCollection integers = base.GetIntegers();

			ValueType tempint;
			// The enum is stored as its int value; reordering or inserting members of
			// GdtClosedSlotEvalTech changes what saved numbers mean on reload.
			integers.Add(new GdtPersistancePair("EvalTech",
			                                    tempint = (int)DesiredComputationTechnique));

			// Stored as 1 or 0; on load any nonzero value is read back as true.
			integers.Add(new GdtPersistancePair("IsInner",
			                                    tempint = (IsInner? 1 : 0)));

			integers.Add(new GdtPersistancePair("RequiredSolvedAs",
			                                    tempint = (int)RequiredSolvedAs));

			return integers;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles() {
			GdtPersistancePairCollection doubles = base.GetDoubles();

			return doubles;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures() {
			GdtPersistancePairCollection features = base.GetFeatures();

			return features;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations() {
			GdtPersistancePairCollection annotations = base.GetAnnotations();

			return annotations;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects() {
			GdtPersistancePairCollection related = base.GetRelatedObjects();

			// Saved under the name LoadObject matches; the plane is read back with "as GeoPlane".
			related.Add(new GdtPersistancePair("NomProjectionPlane", GetNomProjectionPlane()));

			return related;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current) {
			return base.ReferencedFeatures(current);
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current) {
			return base.ReferencedAnnotations(current);
		}

		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers,
			GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings,
			GdtPersistancePairCollection features, GdtPersistancePairCollection annotations,
			GdtPersistancePairCollection relatedobjects) {
			//Check if provided with correct version number
			if(version != m_version) {
				return(false);
			}

			//Load base class
			if(base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false) {
				return (false);
			}

			int i;
			int iters = 0;
			GdtPersistancePair pair;

			// A null collection counts as empty and leaves the three settings as they were.
			for(i = 0; (integers != null) && (i < integers.Count); i++) {
				pair = integers[i];
				if(pair.Name.CompareTo("EvalTech") == 0) {
					iters++;
					// The int is unboxed directly as the enum; a number outside the defined
					// members is accepted without check, and a non-int value throws
					// InvalidCastException.
					DesiredComputationTechnique = (GdtClosedSlotEvalTech)pair.NamedObject;
				}
				else if(pair.Name.CompareTo("IsInner") == 0) {
					iters++;
					IsInner = ((int)pair.NamedObject == 0)? false : true;
				}
				else if(pair.Name.CompareTo("RequiredSolvedAs") == 0) {
					iters++;
					RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs)pair.NamedObject;
				}
				// Stops after three matches, so repeated names can use up the count and leave a
				// later setting unread.
				if(iters >= 3) { break; }
			}

			iters = 0;
			for(i = 0; (relatedobjects != null) && (i < relatedobjects.Count); i++) {
				GdtPersistancePair pair2 = relatedobjects[i];
				if(pair2.Name.CompareTo("NomProjectionPlane") == 0) {
					iters++;
					// A value that is not a GeoPlane is passed on as null rather than throwing.
					SetNomProjectionPlane(pair2.NamedObject as Geometry.GeoPlane);
				}
				if(iters >= 1) { break; }
			}

			return(true);
		}
		#endregion

		#region Non-interface methods
		/// <summary>
		///    <para>A string describing the object
		///       type</para>
		/// </summary>
		/// <returns><para>This model type</para></returns>
		/// <remarks>
		/// This method should not be invoked directly.  Instead, it should be invoked
		/// via the static <see cref="System.Convert.ToString"/> method to manage any null reference
		/// exceptions which may occur.
		/// </remarks>
		[
			Description("A string describing the object type")
		]
		public override string ToString() {
			return Module1.ResourceString("IDS_CLOSEDSLOT");
		}
		#endregion

		#region DisposePattern
		void Dispose_True_CompleteCase()
		{
			Dispose_True_NonObservingCase();
		}

		/// <summary>
		///   Destroys the native closed slot and frees its 912-byte block.
		/// </summary>
		private unsafe void Dispose_True_NonObservingCase()
		{
			if (m_pCGDTClosedSlot != null)
			{
				Module1.ReleaseObject(m_pCGDTClosedSlot, 912UL);
				m_pCGDTClosedSlot = null;
			}
		}

		[
			System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions(),
		]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool Explicitly)
		{
			if(Explicitly)
			{
			    // The base dispose is in finally so it still runs if this class's own cleanup
			    // throws.
			    try
			    {
			        Dispose_True_CompleteCase();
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
					Dispose_True_NonObservingCase();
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
