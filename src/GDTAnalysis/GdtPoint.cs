using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	///   A point feature object.
	/// </summary>
	[CLSCompliant(true), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Description("A point feature object."), Guid("27E5DC4D-5A88-41E7-8C52-636B47547EF4")]
	public partial class GdtPoint : GdtSimplePoint, IMeasurePoints, IConstructPoints, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// Native engine object. The same pointer is forwarded to the base class through
		/// SetSimplePoint, so both refer to one native object.
		/// </summary>
		private unsafe global::GDTAnalysis.CGDTPoint* m_pCGDTPoint;

		/// <summary>
		///   Default newable constructor.
		/// </summary>
		public GdtPoint() : base()
		{
			bool constructed = false;
			try
			{
				// create the native object...
				unsafe
				{
					// The delete below must use this same byte count.
					global::GDTAnalysis.CGDTPoint* memory = (global::GDTAnalysis.CGDTPoint*)Module1.@new(648UL);
					global::GDTAnalysis.CGDTPoint* native = null;
					bool initialized = false;
					try
					{
						// A null allocation leaves native null without throwing, and the point is
						// still built.
						if ( memory != null )
							native = Module1.ConstructPoint(memory);
						initialized = true;
					}
					finally
					{
						// Runs only when ConstructPoint throws. It frees the raw block that no
						// field owns yet.
						if ( !initialized )
							Module1.delete(memory, 648UL);
					}
					m_pCGDTPoint = native;

					// forward the shadow pointer to our m_pCGDTSimplePoint...
					SetSimplePoint((global::GDTAnalysis.IGDTSimplePoint*)native);
				}
				constructed = true;
			}
			finally
			{
				// Any exception before constructed is set, including from SetSimplePoint, disposes
				// the base part.
				if ( !constructed )
					base.Dispose(true);
			}
		}

		/// <remarks>
		///   Enumeration detailing the method used to compute the feature.
		/// </remarks>
		[ComVisible(true), Guid("12D4A39E-078D-428D-80EC-A8D0B8B31EA5"), Description("The method used to compute the feature.")]
		public enum GdtPointEvalTech
		{
			/// <summary>
			/// These numbers are saved as plain ints under "EvalTech" and cast back on load.
			/// Renumbering a member changes how existing saved data loads.
			/// </summary>
			LeastSquares = 0,
			LeastSquaresHighPoint = 1,
			LeastSquaresHighPoint1Stddev = 2,
			LeastSquaresHighPoint2Stddev = 3,
			LeastSquaresHighPointHalfway = 4,
			HighPoint = 5,
			MinimumSeparation = 6,
			MinimumSeparationHighPoint = 7,
			MinimumSeparationLowPoint = 8,
		}

		/// <summary>
		///   The method used to compute the feature.
		/// </summary>
		[Description("The method used to compute the feature.")]
		public unsafe GdtPointEvalTech DesiredComputationTechnique
		{
			get { return m_pCGDTPoint != null ? (GdtPointEvalTech)m_pCGDTPoint->EvalTech : GdtPointEvalTech.LeastSquares; }
			set { if ( m_pCGDTPoint != null ) m_pCGDTPoint->EvalTech = (int)value; }
		}

		/// <summary>
		///   The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeatureSolvedAs RequiredSolvedAs
		{
			get { return m_pCGDTPoint != null ? (GdtFeatureSolvedAs)m_pCGDTPoint->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
			set { if ( m_pCGDTPoint != null ) m_pCGDTPoint->RequiredSolvedAs = (int)value; }
		}

		/// <summary>
		///   Get a copy of the probing points assigned to the feature.
		/// </summary>
		[Description("Get a copy of the probing points assigned to the feature.")]
		public virtual ProbePointCollection GetProbePoints()
		{
			// The returned collection is a copy, so changing it does not alter the feature until
			// it is passed back to SetProbePoints.
			return InternalGetProbePoints();
		}

		[ComVisible(false)]
		public virtual void SetProbePoints(IProbePointAccess source)
		{
			InternalSetProbePoints(source);
		}

		/// <summary>
		///   Add probing points to the feature.
		/// </summary>
		///       <param name="pts">A collection of probing points.</param>
		[Description("Add probing points to the feature.")]
		public virtual void SetProbePoints(ProbePointCollection pts)
		{
			InternalSetProbePoints(pts);
		}

		/// <summary>
		///   Get a copy of the compensated points assigned to the feature.
		/// </summary>
		[Description("Get a copy of the compensated points assigned to the feature.")]
		public virtual CompPtCollection GetCompPts()
		{
			return InternalGetCompPts();
		}

		[ComVisible(false)]
		public virtual void SetCompPts(ICompPointAccess source)
		{
			InternalSetCompPoints(source);
		}

		/// <summary>
		///   Add compensated points to the feature.
		/// </summary>
		///       <param name="pts">A collection of compensated points.</param>
		[Description("Add compensated points to the feature.")]
		public virtual void SetCompPts(CompPtCollection pts)
		{
			InternalSetCompPoints(pts);
		}

		[ComVisible(false)]
		public virtual void GetProbePoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK, ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK, ref double rubyRadius)
		{
			InternalGetProbePoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK, ref rubyRadius);
		}

		[ComVisible(false)]
		public virtual void GetCompPoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK, ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK)
		{
			InternalGetCompPoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK);
		}

		/// <summary>
		/// Returns the selected compensated points as a flat double array, starting at startIndex
		/// for count points. flags choose which values are included.
		/// </summary>
		[ComVisible(false)]
		public virtual double[] GetCompPoints(int startIndex, int count, CompPtFlags flags)
		{
			return InternalGetCompPts(startIndex, count, flags);
		}

		/// <summary>
		/// Takes a raw native pointer, so it is hidden from COM and needs an unsafe caller.
		/// </summary>
		[ComVisible(false)]
		public unsafe virtual void SetExternalSource(global::GDTAnalysis.IProbeAndCompPointExternalSource* probeAndCompPoints)
		{
			InternalSetExternalSource(probeAndCompPoints);
		}

		[ComVisible(false)]
		public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
		{
			InternalSetExternalSource(probeAndCompPoints);
		}
		/// <summary>
		///   Current instance version for this class object.
		/// </summary>
		static private int m_version = 1;

		#region IGdtPersistance Members
		/// <summary>
		///   Get the current instance version for this object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override int GetVersion()
		{
				return m_version;
		}

		/// <summary>
		///   Overridable method to gather the strings used by this object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
				return base.GetStrings();
		}

		/// <summary>
		///   Overridable method to gather the integers used by this object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
				GdtPersistancePairCollection retval = base.GetIntegers();

				// The enum values are stored as boxed ints. LoadObject unboxes them as Int32, so
				// the stored type must stay int.
				retval.Add(new GdtPersistancePair("EvalTech", (int)this.DesiredComputationTechnique));
				// The names written here must match the strings LoadObject compares against.
				retval.Add(new GdtPersistancePair("RequiredSolvedAs", (int)RequiredSolvedAs));

				return (retval);
		}

		/// <summary>
		///   Overridable method to gather the doubles used by this object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
				return base.GetDoubles();
		}

		/// <summary>
		///   Overridable method to gather the features used by this object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
				return base.GetFeatures();
		}

		/// <summary>
		///   Overridable method to gather the annotations used by this object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
				return base.GetAnnotations();
		}

		/// <summary>
		///   Overridable method to gather the names of the object properties used by this object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
				return base.GetRelatedObjects();
		}

		/// <summary>
		///   Overridable method called by all objects in an expression tree needing to gather the features in an expression.
		/// </summary>
		/// <param name="current">If not null, any new features detected should be appended to this collection.</param>
		/// <returns>A non-null features collection (either current with the feature and/or subfeatures appended, or a new collection).</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return base.ReferencedFeatures(current);
		}

		/// <summary>
		///   Overridable method called by all objects in an expression tree needing to gather the annotations in an expression.
		/// </summary>
		/// <param name="current">If not null, any new annotations detected should be appended to this collection.</param>
		/// <returns>A non-null annotations collection (either current with the feature and/or subannotations appended, or a new collection).</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return base.ReferencedAnnotations(current);
		}

		/// <summary>
		///   Overridable method to load this object.
		/// </summary>
		/// <param name="version">The version this object was saved using.</param>
		/// <param name="integers">A collection of the integers required by this object.</param>
		/// <param name="doubles">A collection of the doubles required by this object.</param>
		/// <param name="strings">A collection of the strings required by this object.</param>
		/// <param name="features">A collection of the features required by this object.</param>
		/// <param name="annotations">A collection of the annotations required by this object.</param>
		/// <param name="relatedobjects">A collection of the related objects required by this object.</param>
		[ComVisible(false)]
		[return:MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			if ( version != m_version )
				return false;
			if ( !base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) )
				return false;

	int countOfSucceeds = 0;
	// A null integers collection skips the loop. Settings with no matching entry keep their
	// current values.
	for ( int loop = 0 ; integers != null && loop < integers.Count ; ++loop )
	{
		GdtPersistancePair pair = integers[loop];
		if ( pair.Name.CompareTo("EvalTech") == 0 )
		{
			++countOfSucceeds;
			// Unboxing throws InvalidCastException if the stored object is not an int. An
			// out-of-range int is accepted and stored without any check.
			DesiredComputationTechnique = (GdtPoint.GdtPointEvalTech)(Int32)pair.NamedObject;
		}
		else if ( pair.Name.CompareTo("RequiredSolvedAs") == 0 )
		{
			++countOfSucceeds;
			RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs)(Int32)pair.NamedObject;
		}
		// Stops after two recognized names. A repeated "EvalTech" counts too, so it can keep
		// "RequiredSolvedAs" from being read.
		if ( 2 <= countOfSucceeds )
			break;
	}

			// Returns true even if neither setting was present.
			return true;
		}

		#endregion

		[Description("A string describing the object type")]
		public override string ToString()
		{
			return Module1.ResourceString("IDS_POINT");
		}
		/// <summary>
		///   Releases any resources used by this object.
		/// </summary>
		private void CustomDispose()
		{
			ReleaseNativeObject();
		}
		/// <summary>
		///   Destroys the native point and frees its 648-byte block.
		/// </summary>
		private unsafe void ReleaseNativeObject()
		{
			if ( m_pCGDTPoint != null )
			{
				Module1.ReleaseObject(m_pCGDTPoint, 648UL);
				m_pCGDTPoint = null;
			}
		}
		/// <summary>
		///   Releases any resources used by this object.
		/// </summary>
		/// <param name="disposing">Specifies whether Dispose was called explicitly or whether the Finalizer is disposing of this object.</param>
		[HandleProcessCorruptedStateExceptions]		/// <exclude/>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// base.Dispose is in finally so base resources are released even if
			// ReleaseNativeObject throws. The finalizer branch calls ReleaseNativeObject directly.
			if ( disposing )
			{
				try
				{
					CustomDispose();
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
					ReleaseNativeObject();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}
}
