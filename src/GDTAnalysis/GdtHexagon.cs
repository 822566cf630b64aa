using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GDTAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A hexagon feature object.
	/// </summary>
	[Description("A hexagon feature object.")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("D9DC8A1C-102E-4046-AE8D-54596180E769")]
	[CLSCompliant(true)]
	[ComVisible(true)]
	public partial class GdtHexagon : GdtSimpleHexagon, IMeasurePoints, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// Persisted data is only loaded when its version equals this value, so changing the set or
		/// meaning of saved values here means changing this number.
		/// </summary>
		private static int m_version = 1;

		/// <summary>
		/// This points at the same native object that the constructor hands to the base class
		/// through SetSimpleHexagon, so both views share one native instance.
		/// </summary>
		private unsafe CGDTHexagon*	m_pCGDTHexagon;

//+++begin eval tech support.

		/// <summary>
		/// The method used to evaluate the feature.
		/// </summary>
		[Description("The method used to evaluate the feature.")]
		[Guid("E14B54AE-1EE6-4922-BA99-4DBA1FE48C30")]
		[ComVisible(true)]
		public enum GdtHexagonEvalTech
		{
			/// <summary>
			/// These numbers are cast to and from Int32 by GetIntegers and LoadObject under
			/// "EvalTech", so existing values must keep their numbers or saved files will reload
			/// with a different method.
			/// </summary>
			LeastSquares = 0,
			LeastSquaresHighPoint = 1,
			MinimumCircumscribe = 2,
			MaximumInscribe = 3,
			MinimumSeparation = 4,
			LeastSquaresHighPoint1Stddev = 5,
			LeastSquaresHighPoint2Stddev = 6,
			LeastSquaresHighPointHalfway = 7,
			MinimumSeparationHighPoint = 8,
			MinimumSeparationLowPoint = 9,
		}

		/// <summary>
		///   The method used to compute the feature.
		/// </summary>
		[Description("The method used to compute the feature.")]
		public unsafe GdtHexagonEvalTech DesiredComputationTechnique
		{
			get { return m_pCGDTHexagon != null ? (GdtHexagonEvalTech)m_pCGDTHexagon->EvalTech : GdtHexagonEvalTech.LeastSquares; }
			set { if (m_pCGDTHexagon != null) m_pCGDTHexagon->EvalTech = (int)value; }
		}

		/// <summary>
		///   The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeatureSolvedAs RequiredSolvedAs
		{
			get { return m_pCGDTHexagon != null ? (GdtFeatureSolvedAs)m_pCGDTHexagon->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
			set { if (m_pCGDTHexagon != null) m_pCGDTHexagon->RequiredSolvedAs = (int)value; }
		}

		/// <summary>
		///   True if the hexagon is a hole, false if pin.
		/// </summary>
		[Description("True if the hexagon is a hole, false if pin.")]
		public unsafe bool IsInner
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get { return m_pCGDTHexagon != null ? m_pCGDTHexagon->IsInner : true; }
			set { if (m_pCGDTHexagon != null) m_pCGDTHexagon->IsInner = value; }
		}

//---end eval tech support.

		/// <summary>
		/// Constructor.
		/// </summary>
		public unsafe GdtHexagon()
		{
			// If anything below throws, the catch disposes the base part of the object before
			// rethrowing, so a half-built object does not keep native resources.
			try
			{
//+++begin constructor implementation.
				unsafe
				{
					// The size passed to New must match the size passed to Delete below, so the
					// two 1872 literals have to change together.
					CGDTHexagon*	pMemory = (CGDTHexagon*)Module1.@new(1872);
					CGDTHexagon*	pCGDTHexagon = null;
					bool			constructed = false;
					try
					{
						// If the allocation returns null, Construct is skipped and a null pointer
						// is stored and passed on to the base class.
						if (pMemory != null)
							pCGDTHexagon = pMemory->Construct();
						// This is reached only when Construct returned normally; if Construct
						// throws, the finally block frees the raw memory because no object was
						// built in it.
						constructed = true;
					}
					finally
					{
						if (!constructed)
							Module1.delete(pMemory, 1872);
					}
					// The field is assigned only after construction succeeds, so it never holds
					// memory that the finally block has already freed.
					m_pCGDTHexagon = pCGDTHexagon;
					this.SetSimpleHexagon((IGDTSimpleHexagon*)pCGDTHexagon);
//---end constructor implementation.
				}
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Get a copy of the probing points assigned to the feature.
		/// </summary>
		/// <returns>A collection of probing points.</returns>        
		[Description("Get a copy of the probing points assigned to the feature.")]
		public virtual ProbePointCollection GetProbePoints()
		{
//+++begin GetCopyOfProbingPoints.
			return this.InternalGetProbePoints();
//---end GetCopyOfProbingPoints.
		}

//+++begin Internal GetProbePoints.
		/// <summary>
		/// Sets the feature's probe points based on the collection passed in.
		/// These probing points can be accessed with custom unmanaged collection code.
		/// </summary>
		/// <param name="source">An object that accesses probe points through a collection.</param>
        [ComVisible(false)]
        public virtual void SetProbePoints(IProbePointAccess source)
		{
			this.InternalSetProbePoints(source);
		}
//---end Internal GetProbePoints.

//+++begin Set Probe Points.
		/// <summary>
		/// Add probing points to the feature.
		/// </summary>
		/// <param name="pts">The probing points.</param>
		[Description("Add probing points to the feature.")]
		public virtual void SetProbePoints(ProbePointCollection pts)
		{
			this.InternalSetProbePoints(pts);
		}
//---end Set Probe Points.

		/// <summary>
		/// Get a copy of the compensated points assigned to the feature.
		/// </summary>
		/// <returns>A collection of compensated points.</returns>        
		[Description("Get a copy of the compensated points assigned to the feature.")]
		public virtual CompPtCollection GetCompPts()
		{
//+++begin Get Compensation Points merge point 1.
			return this.InternalGetCompPts();
//---end Get Compensation Points merge point 1.
		}

//+++begin CompPts support.
		/// <summary>
		/// Sets the feature's compensated points based on the collection passed in.
		/// These compensated points can be accessed with custom unmanaged
		/// collection code.
		/// </summary>
		/// <param name="source">An object that accesses compensated points
		/// through a collection.</param>        
        [ComVisible(false)]
        public virtual void SetCompPts(ICompPointAccess source)
		{
			this.InternalSetCompPoints(source);
		}

		/// <summary>
		/// Add compensated points to the feature.
		/// </summary>
		/// <param name="pts">The compensated points.</param>
		[Description("Add compensated points to the feature.")]
		public virtual void SetCompPts(CompPtCollection pts)
		{
			this.InternalSetCompPoints(pts);
		}
//---end CompPts support.

		/// <summary>
		/// Gets one of the feature's probe points.
		/// </summary>
		/// <param name="index">The index of the point.</param>
		/// <param name="nomPointX">The nominal point's X coordinate.</param>
		/// <param name="nomPointY">The nominal point's Y coordinate.</param>
		/// <param name="nomPointZ">The nominal point's Z coordinate.</param>
		/// <param name="nomNormalI">The I value of the vector pendicular to nominal point.</param>
		/// <param name="nomNormalJ">The J value of the vector pendicular to nominal point.</param>
		/// <param name="nomNormalK">The K value of the vector pendicular to nominal point.</param>
		/// <param name="actPointX">The actual point's X coordinate.</param>
		/// <param name="actPointY">The actual point's Y coordinate.</param>
		/// <param name="actPointZ">The actual point's Z coordinate.</param>
		/// <param name="actNormalI">The I value of the vector pendicular to actual point.</param>
		/// <param name="actNormalJ">The J value of the vector pendicular to actual point.</param>
		/// <param name="actNormalK">The K value of the vector pendicular to actual point.</param>
		/// <param name="rubyRadius">The ruby radius, if the ruby ball compensation method was used.</param>
        [ComVisible(false)]
        public virtual void GetProbePoint(int index, 
                ref double nomPointX,
                ref double nomPointY,
                ref double nomPointZ,
                ref double nomNormalI,
                ref double nomNormalJ,
                ref double nomNormalK,
                ref double actPointX,
                ref double actPointY,
                ref double actPointZ,
                ref double actNormalI,
                ref double actNormalJ,
                ref double actNormalK,
                ref double rubyRadius)
		{
//+++begin Get Probing Points merge point 1.
			this.InternalGetProbePoint(index, ref nomPointX,
                ref nomPointY, ref nomPointZ, ref nomNormalI,
                ref nomNormalJ, ref nomNormalK, ref actPointX,
                ref actPointY, ref actPointZ, ref actNormalI,
                ref actNormalJ, ref actNormalK, ref rubyRadius);
//---end Get Probing Points merge point 1.
		}

		/// <summary>
		/// Gets one of the feature's compensated points.
		/// </summary>
		/// <param name="index">The index of the point.</param>
		/// <param name="nomPointX">The nominal point's X coordinate.</param>
		/// <param name="nomPointY">The nominal point's Y coordinate.</param>
		/// <param name="nomPointZ">The nominal point's Z coordinate.</param>
		/// <param name="nomNormalI">The I value of the vector pendicular to nominal point.</param>
		/// <param name="nomNormalJ">The J value of the vector pendicular to nominal point.</param>
		/// <param name="nomNormalK">The K value of the vector pendicular to nominal point.</param>
		/// <param name="actPointX">The actual point's X coordinate.</param>
		/// <param name="actPointY">The actual point's Y coordinate.</param>
		/// <param name="actPointZ">The actual point's Z coordinate.</param>
		/// <param name="actNormalI">The I value of the vector pendicular to actual point.</param>
		/// <param name="actNormalJ">The J value of the vector pendicular to actual point.</param>
		/// <param name="actNormalK">The K value of the vector pendicular to actual point.</param>
        [ComVisible(false)]
        public virtual void GetCompPoint(int index, 
                ref double nomPointX,
                ref double nomPointY,
                ref double nomPointZ,
                ref double nomNormalI,
                ref double nomNormalJ,
                ref double nomNormalK,
                ref double actPointX,
                ref double actPointY,
                ref double actPointZ,
                ref double actNormalI,
                ref double actNormalJ,
                ref double actNormalK)
		{
//+++begin Get Comp Points merge point 1.
			this.InternalGetCompPoint(index, ref nomPointX,
                ref nomPointY, ref nomPointZ, ref nomNormalI,
                ref nomNormalJ, ref nomNormalK, ref actPointX,
                ref actPointY, ref actPointZ, ref actNormalI,
                ref actNormalJ, ref actNormalK);
//---end Get Comp Points merge point 1.
		}

		/// <summary>
		/// Gets a portion of the compensated points.
		/// </summary>
		/// <param name="startIndex">The index to begin retrieving values. 0 for the first value.</param>
		/// <param name="count">The number of values to retrieve per point.</param>
		/// <param name="flags">Flags to indicate which values to retrieve.</param>
		/// <returns>The values requested.</returns>
        [ComVisible(false)]
        public virtual double[] GetCompPoints(
                Int32 startIndex,
                Int32 count,
                CompPtFlags flags)
        {
//+++begin Get multiple CompPoints. merge point 1
			return this.InternalGetCompPts(startIndex, count, flags);
//---end Get multiple CompPoints. merge point 1
        }

//+++begin Set ExternalSource
		/// <summary>
		/// Sets the builtin external source for retrieving probing and compensation points.
		/// </summary>
		/// <param name="probeAndCompPoints">An instance of a built-in implementation.</param>
		[ComVisible(false)]
		public virtual unsafe void SetExternalSource(IProbeAndCompPointExternalSource* probeAndCompPoints)
		{
			// This overload takes a native interface pointer; the overload below takes a managed
			// implementation of the same role.
			this.InternalSetExternalSource(probeAndCompPoints);
		}

		/// <summary>
		/// Sets the managed interface based external source for retrieving probing and compensation points.
		/// </summary>
		/// <param name="probeAndCompPoints">An instance of a managed interface implementation.</param>
        [ComVisible(false)]
        public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
        {
			this.InternalSetExternalSource(probeAndCompPoints);
		}
//---end Set ExternalSource

		/// <summary>
		/// Return the version number of the data associated with this object.
		/// </summary>
		[ComVisible(false)]
		public override int GetVersion()
		{
			return m_version;
		}

		/// <summary>
		/// Return and list of managed string values that are to be persisted.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			GdtPersistancePairCollection	Strings;

			// The base entries come first and this class adds none, so the list is exactly what
			// the base persists.
			Strings = base.GetStrings();

			return Strings;
		}

		/// <summary>
		/// Return and list of managed integer values that are to be persisted.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection	Integers;

			Integers = base.GetIntegers();

			// The enum is stored as Int32 so that LoadObject can unbox it with an (Int32) cast; a
			// different boxed type would make that cast throw.
			ValueType	vt_EvalTech = (Int32)this.DesiredComputationTechnique;
			Integers.Add(new GdtPersistancePair("EvalTech", vt_EvalTech));

			// The bool is saved as 1 or 0; LoadObject treats any nonzero value as true.
			ValueType	vt_IsInner = this.IsInner ? 1 : 0;
			Integers.Add(new GdtPersistancePair("IsInner", vt_IsInner));

			ValueType	vt_ReqSolveAs = (Int32)this.RequiredSolvedAs;
			Integers.Add(new GdtPersistancePair("RequiredSolvedAs", vt_ReqSolveAs));

			return Integers;
		}

		/// <summary>
		/// Return and list of managed double values that are to be persisted.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection	Doubles;

			Doubles = base.GetDoubles();

			return Doubles;
		}

		/// <summary>
		/// Return and list of managed feature values that are to be persisted.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			GdtPersistancePairCollection	Features;

			Features = base.GetFeatures();

			return Features;
		}

		/// <summary>
		/// Return and list of managed annotation values that are to be persisted.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			GdtPersistancePairCollection	Annotations;

			Annotations = base.GetAnnotations();

			return Annotations;
		}

		/// <summary>
		/// Return and list of managed support class values that are to be persisted.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection	RelatedObjects;

			RelatedObjects = base.GetRelatedObjects();

			return RelatedObjects;
		}

		/// <summary>
		/// Return and list of managed feature values that are referenced by
		/// this feature.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			current = base.ReferencedFeatures(current);

			return current;
		}

		/// <summary>
		/// Return and list of managed annotation values that are referenced by
		/// this feature.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations(current);

			return current;
		}

		/// <summary>
		/// Construct an object based upon the persisted results.
		/// </summary>
		/// <param name="version">The version of the data.</param>
		/// <param name="integers">A list of integer value pairs.</param>
		/// <param name="doubles">A list of double value pairs.</param>
		/// <param name="strings">A list of string value pairs.</param>
		/// <param name="features">A list of feature objects indexed by a string
		/// key.</param>
		/// <param name="annotations">A list of annotation objects indexed by a
		/// string key.</param>
		/// <param name="relatedobjects">A list of support objects indexed by a
		/// string key.</param>
		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, 
			GdtPersistancePairCollection integers, 
			GdtPersistancePairCollection doubles,
			GdtPersistancePairCollection strings,
			GdtPersistancePairCollection features,
			GdtPersistancePairCollection annotations,
			GdtPersistancePairCollection relatedobjects)
		{
			// Data saved under any other version is rejected as a whole rather than partly
			// applied.
			if (version != m_version)
				return false;

			// The base state is restored first, and this class only goes on if that succeeds.
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				return false;

			int	ValueCount = 0 ;

			if (integers != null)
			{
				int	I = 0;
				// The loop stops once all three known keys have been read; unknown names are
				// skipped, and keys that are missing keep their current values.
				while ((I < integers.Count) && (ValueCount < 3))
				{
					GdtPersistancePair	Pair = integers[I];
					if (Pair.Name.CompareTo("EvalTech") == 0)
					{
						ValueCount++;
						// An integer outside the defined enum values is still cast and assigned
						// without checking.
						this.DesiredComputationTechnique			= (GdtHexagon.GdtHexagonEvalTech)(Int32)Pair.NamedObject;
					}
					else if (Pair.Name.CompareTo("IsInner") == 0)
					{
						ValueCount++;
						// Any nonzero value counts as true, which matches the 1/0 that GetIntegers
						// writes.
						bool	flag = ((Int32)Pair.NamedObject == 0) ? false: true;
						this.IsInner						= flag;
					}
					else if (Pair.Name.CompareTo("RequiredSolvedAs") == 0)
					{
						ValueCount++;
						this.RequiredSolvedAs				= (GdtFeature.GdtFeatureSolvedAs)(Int32)Pair.NamedObject;
					}

					I++;

					if (ValueCount >= 3)
						break;
				}
			}

			return true;
		}

		/// <summary>
		/// A string describing the object type
		/// </summary>
		[Description("A string describing the object type")]
		public override string ToString()
		{
			return Module1.ResourceString("IDS_HEXAGON");
		}

        //+++start Dispose support.
		private void ManagedDispose()
		{
			this.UnmanagedDispose();
		}

		/// <summary>
		///   Destroys the native hexagon and frees its 1872-byte block.
		/// </summary>
		private unsafe void UnmanagedDispose()
		{
			if (m_pCGDTHexagon != null)
			{
				Module1.ReleaseObject(m_pCGDTHexagon, 1872UL);
				m_pCGDTHexagon = null;
			}
		}

        /// <summary>
        /// This attribute lets the method catch corrupted-state exceptions raised in native code,
        /// so the base cleanup in the finally blocks still runs.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(
                [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // In both branches the native side is released first and the base Dispose runs in a
            // finally block, so the base cleanup happens even if the native release throws.
            if (disposing)
            {
				try
				{
                	this.ManagedDispose();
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
					this.UnmanagedDispose();
				}
				finally
				{
					base.Dispose(false);
				}
            }
        }
        //---end Dispose support.
	}
}
