using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A sphere feature object
	/// </summary>
	[GuidAttribute("BDA7B2D3-2508-4373-AB18-EDDFFC1616A1")]
	[ComVisibleAttribute(true), CLSCompliant(true), ClassInterfaceAttribute(ClassInterfaceType.AutoDual), Description("A sphere feature object.")]
	public class GdtSphere
		: GdtSimpleSphere, IMeasurePoints, IConstructPoints, ICloneable
		, IGdtPersistance
	{
		/// <summary>
		/// The method used to compute the feature.
		/// </summary>
		[GuidAttribute("190C87B3-03C7-4F6E-B390-122DA12C2E91"), ComVisible(true), Description("The method used to compute the feature.")]
		public enum GdtSphereEvalTech
		{
			/// <summary>
			/// Constant 0
			/// </summary>
			LeastSquares = 0,
			/// <summary>
			/// Constant 1
			/// </summary>
			MinimumCircumscribe = 1,
			/// <summary>
			/// Constant 2
			/// </summary>
			MaximumInscribe = 2,
			/// <summary>
			/// Constant 3
			/// </summary>
			MinimumSeparation = 3,
			/// <summary>
			/// Constant 4
			/// </summary>
			LeastSquaresHighPoint = 4,
			/// <summary>
			/// Constant 5
			/// </summary>
			LeastSquaresHighPoint1Stddev = 5,
			/// <summary>
			/// Constant 6
			/// </summary>
			LeastSquaresHighPoint2Stddev = 6,
			/// <summary>
			/// Constant 7
			/// </summary>
			LeastSquaresHighPointHalfway = 7,
			/// <summary>
			/// Constant 8
			/// </summary>
			MinimumSeparationHighPoint = 8,
			/// <summary>
			/// Constant 9
			/// </summary>
			MinimumSeparationLowPoint = 9
		}

		/// <summary>
		/// LoadObject rejects saved data whose version differs from this value. Changing this
		/// number therefore makes all previously saved spheres fail to load unless LoadObject is
		/// changed to match.
		/// </summary>
		static int m_version = 1;

		unsafe global::GDTAnalysis.CGDTSphere* m_pCGDTSphere;

		/// <summary>
		/// A sphere feature object
		/// </summary>
		public unsafe GdtSphere() : base()
		{
			// If the allocation returns null, temp4 is null and SetSimpleSphere is called with a
			// null pointer. This constructor does not throw in that case.
			try
			{
				// XYZ sphere
				global::GDTAnalysis.CGDTSphere* memory = (global::GDTAnalysis.CGDTSphere*)Module1.@new(768ul);
				global::GDTAnalysis.CGDTSphere* temp4;
				bool initialized = false;
				try
				{
					if(memory != null)
						temp4 = Module1.ConstructSphere(memory);
					else
						temp4 = null;
					initialized = true;
				}
				finally
				{
					// This frees the allocation only when construction did not finish. After
					// initialized is set, ownership of the block passes to temp4 and then to
					// m_pCGDTSphere, so freeing it here would leave a dangling pointer.
					if(!initialized)
						Module1.delete(memory, 768ul);
				}
				// The same native pointer is kept here and also handed to the base class as its
				// simple-sphere interface. Both references point at one object, which
				// DestroySphere or ReleaseNative release during disposal.
				m_pCGDTSphere = temp4;
				SetSimpleSphere((global::GDTAnalysis.IGDTSimpleSphere*)temp4);

			}
			catch
			{
				// Clean up our mess if something dies 
				// before the object construction is complete
				base.Dispose(true);
				// The exception is rethrown after base.Dispose(true), so a caller never receives a
				// half-built sphere. Any native state already passed to the base is released
				// before the throw.
				throw;
			}
		}

		/// <summary>
		/// Get a copy of the probing points assigned to the feature.
		/// </summary>
		/// <returns>A copy of the probing points.</returns>
		[Description("Get a copy of the probing points assigned to the feature.")]
		public virtual ProbePointCollection GetProbePoints()
		{
			return InternalGetProbePoints();
		}

		/// <summary>
		/// Set the probing points.  Deletes any existing probing points first.
		/// </summary>
		/// <param name="source">A probing point access object.</param>
		[ComVisible(false)]
		public virtual unsafe void SetProbePoints(IProbePointAccess source)
		{
			InternalSetProbePoints(source);
		}

		/// <summary>
		/// Add probing points to the feature.
		/// </summary>
		/// <param name="pts">An array of doubles where each set of six values point 
		///			(x,y,z) and normal (i,j,k).</param>
		[Description("Add probing points to the feature.")]
		public virtual void SetProbePoints(ProbePointCollection pts)
		{
			InternalSetProbePoints(pts);
		}

		/// <summary>
		/// Get a copy of the compensated points assigned to the feature.
		/// </summary>
		/// <returns>A copy of the compensated points.</returns>
		[Description("Get a copy of the compensated points assigned to the feature.")]
		public virtual CompPtCollection GetCompPts()
		{
			return InternalGetCompPts();
		}

		/// <summary>
		/// Set the compensated points.  Deletes any existing compensated points first.
		/// </summary>
		/// <param name="source">A comp point access object.</param>
		[ComVisible(false)]
		public virtual unsafe void SetCompPts(ICompPointAccess source)
		{
			InternalSetCompPoints(source);
		}

		/// <summary>
		/// Add compensated points to the feature.
		/// </summary>
		/// <param name="pts">An array of doubles where each set of six values point 
		///			(x,y,z) and normal (i,j,k).</param>
		[Description("Add compensated points to the feature.")]
		public virtual void SetCompPts(CompPtCollection pts)
		{
			InternalSetCompPoints(pts);
		}

		/// <summary>
		/// Get one probing point.
		/// </summary>
		/// <param name="index">The numeric index of the desired probing point.</param>
		/// <param name="nomPointX">Coordinate of the probe point on the output coordinate system.
		/// If the part is loaded this is in part space, otherwise it is machine space.</param>
		/// <param name="nomPointY">Coordinate of the probe point on the output coordinate system.
		/// If the part is loaded this is in part space, otherwise it is machine space.</param>
		/// <param name="nomPointZ">Coordinate of the probe point on the output coordinate system.
		/// If the part is loaded this is in part space, otherwise it is machine space.</param>
		/// <param name="nomNormalI">The i component of the normal to the surface at the probe point on
		/// the output coordinate system.  If the part is loaded this is in part space,
		/// otherwise it is in machine space.</param>
		/// <param name="nomNormalJ">The j component of the normal to the surface at the probe point on
		/// the output coordinate system.  If the part is loaded this is in part space,
		/// otherwise it is in machine space.</param>
		/// <param name="nomNormalK">The k component of the normal to the surface at the probe point on
		/// the output coordinate system.  If the part is loaded this is in part space,
		/// otherwise it is in machine space.</param>
		/// <param name="actPointX">Coordinate of the probe point on the original coordinate system.
		/// If the part is loaded this is in machine space, otherwise it is in the
		/// units of the uninspected CAD file</param>
		/// <param name="actPointY">Coordinate of the probe point on the original coordinate system.
		/// If the part is loaded this is in machine space, otherwise it is in the
		/// units of the uninspected CAD file</param>
		/// <param name="actPointZ">Coordinate of the probe point on the original coordinate system.
		/// If the part is loaded this is in machine space, otherwise it is in the
		/// units of the uninspected CAD file</param>
		/// <param name="actNormalI">The i component of the normal to the surface at the probe point
		/// on the original coordinate system.  If the part is loaded this is
		/// in machine space, otherwise it is the normal to the surface at
		/// the original coordinate system.</param>
		/// <param name="actNormalJ">The j component of the normal to the surface at the probe point
		/// on the original coordinate system.  If the part is loaded this is
		/// in machine space, otherwise it is the normal to the surface at
		/// the original coordinate system.</param>
		/// <param name="actNormalK">The k component of the normal to the surface at the probe point
		/// on the original coordinate system.  If the part is loaded this is
		/// in machine space, otherwise it is the normal to the surface at
		/// the original coordinate system.</param>
		/// <param name="rubyRadius">The ruby radius of the probe at this point.</param>
		[ComVisible(false)]
		public virtual void GetProbePoint(int index,ref double nomPointX,ref double nomPointY,ref double nomPointZ,
			ref double nomNormalI,ref double nomNormalJ,ref double nomNormalK,
			ref double actPointX,ref double actPointY,ref double actPointZ,
			ref double actNormalI,ref double actNormalJ,ref double actNormalK,ref double rubyRadius
			)
		{
			InternalGetProbePoint(index,ref nomPointX,ref nomPointY,ref nomPointZ,
				ref nomNormalI,ref nomNormalJ,ref nomNormalK,
				ref actPointX,ref actPointY,ref actPointZ,
				ref actNormalI,ref actNormalJ,ref actNormalK,ref rubyRadius
				);
		}

		/// <summary>
		/// Get one compensated point.
		/// </summary>
		/// <param name="index">The numeric index of the desired compensated point.</param>
		/// <param name="nomPointX">Coordinate of the compensated point on the output coordinate system.
		/// If the part is loaded this is in part space, otherwise it is machine space.</param>
		/// <param name="nomPointY">Coordinate of the compensated point on the output coordinate system.
		/// If the part is loaded this is in part space, otherwise it is machine space.</param>
		/// <param name="nomPointZ">Coordinate of the compensated point on the output coordinate system.
		/// If the part is loaded this is in part space, otherwise it is machine space.</param>
		/// <param name="nomNormalI">The i component of the normal to the surface at the compensated point on
		/// the output coordinate system.  If the part is loaded this is in part space,
		/// otherwise it is in machine space.</param>
		/// <param name="nomNormalJ">The j component of the normal to the surface at the compensated point on
		/// the output coordinate system.  If the part is loaded this is in part space,
		/// otherwise it is in machine space.</param>
		/// <param name="nomNormalK">The k component of the normal to the surface at the compensated point on
		/// the output coordinate system.  If the part is loaded this is in part space,
		/// otherwise it is in machine space.</param>
		/// <param name="actPointX">Coordinate of the compensated point on the original coordinate system.
		/// If the part is loaded this is in machine space, otherwise it is in the
		/// units of the uninspected CAD file</param>
		/// <param name="actPointY">Coordinate of the compensated point on the original coordinate system.
		/// If the part is loaded this is in machine space, otherwise it is in the
		/// units of the uninspected CAD file</param>
		/// <param name="actPointZ">Coordinate of the compensated point on the original coordinate system.
		/// If the part is loaded this is in machine space, otherwise it is in the
		/// units of the uninspected CAD file</param>
		/// <param name="actNormalI">The i component of the normal to the surface at the compensated point
		/// on the original coordinate system.  If the part is loaded this is
		/// in machine space, otherwise it is the normal to the surface at
		/// the original coordinate system.</param>
		/// <param name="actNormalJ">The j component of the normal to the surface at the compensated point
		/// on the original coordinate system.  If the part is loaded this is
		/// in machine space, otherwise it is the normal to the surface at
		/// the original coordinate system.</param>
		/// <param name="actNormalK">The k component of the normal to the surface at the compensated point
		/// on the original coordinate system.  If the part is loaded this is
		/// in machine space, otherwise it is the normal to the surface at
		/// the original coordinate system.</param>
		[ComVisible(false)]
		public virtual void GetCompPoint(int index,ref double nomPointX,ref double nomPointY,ref double nomPointZ,
			ref double nomNormalI,ref double nomNormalJ,ref double nomNormalK,
			ref double actPointX,ref double actPointY,ref double actPointZ,
			ref double actNormalI,ref double actNormalJ,ref double actNormalK
			)
		{
			InternalGetCompPoint(index,ref nomPointX,ref nomPointY,ref nomPointZ,
				ref nomNormalI,ref nomNormalJ,ref nomNormalK,
				ref actPointX,ref actPointY,ref actPointZ,
				ref actNormalI,ref actNormalJ,ref actNormalK
				);
		}

		/// <summary>
		/// Get a copy of some of the compensated points from a feature.
		/// </summary>
		/// <param name="startIndex">The first zero based index of the desired range of compensated points.</param>
		/// <param name="count">The number of points to retrieve in the range.</param>
		/// <param name="flags">Flags list what components of each compensated point to return.</param>
		/// <returns>An array of doubles.  The elements returned vary based
		/// on the input flags.</returns>
		[ComVisible(false)]
		public virtual double[] GetCompPoints(int startIndex,int count,CompPtFlags flags)
		{
			return InternalGetCompPts(startIndex,count,flags);
		}

		/// <summary>
		/// Attaches a post processor queue directly to the procedure object allowing the
		/// processor to load unmeasured data into the procedure object.
		/// </summary>
		/// <param name="probeAndCompPoints">The post processor queue object.</param>
		[ComVisible(false)]
		public virtual unsafe void SetExternalSource(global::GDTAnalysis.IProbeAndCompPointExternalSource *probeAndCompPoints)
		{
			InternalSetExternalSource(probeAndCompPoints);
		}

		/// <summary>
		/// Attaches a post processor queue directly to the procedure object allowing the
		/// processor to load unmeasured data into the procedure object.
		/// </summary>
		/// <param name="probeAndCompPoints">The post processor queue object.</param>
		[ComVisible(false)]
		public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
		{
			InternalSetExternalSource(probeAndCompPoints);
		}

		/// <summary>
		/// Get the version of this procedure.
		/// </summary>
		/// <returns>An integer containing the version.</returns>
		[ComVisible(false)]
		public override int GetVersion()
		{
			return m_version;
		}

		/// <summary>
		/// Get a collection of strings that describe the object's state.
		/// </summary>
		/// <returns>A possibly empty array of strings.</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			// This and the overrides below add nothing for the sphere. The sphere's only extra
			// persisted state lives in the integer pairs.
			return (base.GetStrings());
		}

		/// <summary>
		/// Get a collection of integers that describe the object's state.
		/// </summary>
		/// <returns>A possibly empty array of integers.</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			// The base pairs come first and three sphere settings are appended after them.
			// LoadObject reads these by name, so the names "EvalTech", "IsInner" and
			// "RequiredSolvedAs" must stay identical in both methods.
			GdtPersistancePairCollection temp9 = base.GetIntegers();
			{
				// The enum is stored as its underlying integer. For example,
				// MinimumSeparationHighPoint is saved as 8, so the numeric values of
				// GdtSphereEvalTech must not be renumbered without breaking saved data.
				int k = (int)DesiredComputationTechnique;
				temp9.Add(new GdtPersistancePair("EvalTech", k));
			}
			{
				bool k = IsInner;
				// A bool is saved as 1 or 0. On load, any nonzero value is read back as true.
				temp9.Add(new GdtPersistancePair("IsInner", k ? 1 : 0));
			}
			{
				GdtFeature.GdtFeatureSolvedAs k = RequiredSolvedAs;
				temp9.Add(new GdtPersistancePair("RequiredSolvedAs", (int) k ));
			}

			return temp9;
		}

		/// <summary>
		/// Get a collection of doubles that describe the object's state.
		/// </summary>
		/// <returns>A possibly empty array of doubles.</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			return (base.GetDoubles());
		}

		/// <summary>
		/// Get a collection of names of features that this object depends on.
		/// </summary>
		/// <returns>A possibly empty array.</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			return (base.GetFeatures());
		}

		/// <summary>
		/// Get a collection of names of annotations that this object depends on.
		/// </summary>
		/// <returns>A possibly empty array.</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			return (base.GetAnnotations());
		}

		/// <summary>
		/// Get a collection of names of other objects that this object depends on.
		/// </summary>
		/// <returns>A possibly empty array.</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			return (base.GetRelatedObjects());
		}

		/// <summary>
		/// Get a collection of the features referenced by this object.
		/// </summary>
		/// <returns>A possibly empty array.</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return (base.ReferencedFeatures(current));
		}

		/// <summary>
		/// Get a collection of the annotations referenced by this object.
		/// </summary>
		/// <returns>A possibly empty array.</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return (base.ReferencedAnnotations(current));
		}

		/// <summary>
		/// Restores all of the object's state from the provided structures.
		/// </summary>
		/// <param name="version">The version number accompanying the saved data.</param>
		/// <param name="integers">The list of integer name-value pairs.</param>
		/// <param name="doubles">The list of double name-value pairs.</param>
		/// <param name="strings">The list of string name-value pairs.</param>
		/// <param name="features">The list of feature pairs.</param>
		/// <param name="annotations">The list of annotation pairs.</param>
		/// <param name="relatedobjects">The list of related object pairs.</param>
		/// <returns>True if the object was successfully restored.</returns>
		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version,GdtPersistancePairCollection integers,GdtPersistancePairCollection doubles,GdtPersistancePairCollection strings,
			GdtPersistancePairCollection features,GdtPersistancePairCollection annotations,GdtPersistancePairCollection relatedobjects)
		{
			int nLoaded = 0;
			GdtPersistancePair aName;

			// A version mismatch is rejected before the base restores anything, so the object is
			// left untouched in that case.
			if(version != m_version)
				return false;

			// The base state is restored first. If that fails, none of the sphere settings are
			// applied.
			if(base.LoadObject(version,integers,doubles,strings,features,annotations,relatedobjects) == false)
				return false;


			// A null integers collection is treated like an empty one. The settings then keep
			// their current values and the method still returns true.
			for(int i = 0;integers != null && i < integers.Count;++i)
			{
				aName = integers[i];
				// Names are compared ordinally by CompareTo, so case matters. Unrecognised names
				// are skipped without error.
				if(aName.Name.CompareTo("EvalTech") == 0)
				{
					++nLoaded;
					// The stored integer is cast without a range check. A value outside 0 to 9
					// becomes an unnamed GdtSphereEvalTech value rather than an error.
					DesiredComputationTechnique = (GdtSphere.GdtSphereEvalTech)((int) aName.NamedObject );
				}
				else if(aName.Name.CompareTo("IsInner") == 0)
				{
					++nLoaded;
					bool val = 0 != ((int) aName.NamedObject );
					IsInner = val;
				}
				else if(aName.Name.CompareTo("RequiredSolvedAs") == 0)
				{
					++nLoaded;
					RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs)((int) aName.NamedObject );
				}
				// The loop stops after three matches. If a name appears twice, the count can reach
				// three before another name is ever seen; a later duplicate overwrites the earlier
				// value only while the count is below three.
				if(nLoaded >= 3)	// All values loaded
					break;
			}

			// The result is true even when none of the three settings were found. Missing entries
			// leave their properties unchanged.
			return true;
		}

		/// <summary>
		/// A string describing the object type
		/// </summary>
		[Description("A string describing the object type")]
		public override string ToString()
		{
			// The display name comes from a resource lookup by key, so it follows whatever
			// localized string is stored under IDS_SPHERE.
			return Module1.ResourceString("IDS_SPHERE");
		}

		private void DestroySphere()
		{
			ReleaseNative();
		}

		/// <summary>
		///   The method used to compute the feature.
		/// </summary>
		[Description("The method used to compute the feature.")]
		public unsafe GdtSphereEvalTech DesiredComputationTechnique
		{
			get { return m_pCGDTSphere != null ? (GdtSphereEvalTech)m_pCGDTSphere->EvalTech : GdtSphereEvalTech.LeastSquares; }
			set { if (m_pCGDTSphere != null) m_pCGDTSphere->EvalTech = (int)value; }
		}

		/// <summary>
		///   The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeatureSolvedAs RequiredSolvedAs
		{
			get { return m_pCGDTSphere != null ? (GdtFeatureSolvedAs)m_pCGDTSphere->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
			set { if (m_pCGDTSphere != null) m_pCGDTSphere->RequiredSolvedAs = (int)value; }
		}

		/// <summary>
		///   True if the sphere is a hole, false if pin.
		/// </summary>
		[Description("True if the sphere is a hole, false if pin.")]
		public unsafe bool IsInner
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get { return m_pCGDTSphere != null ? m_pCGDTSphere->IsInner : true; }
			set { if (m_pCGDTSphere != null) m_pCGDTSphere->IsInner = value; }
		}

		/// <summary>
		///   Destroys the native sphere and frees its 768-byte block.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			if (m_pCGDTSphere != null)
			{
				Module1.ReleaseObject(m_pCGDTSphere, 768UL);
				m_pCGDTSphere = null;
			}
		}

		/// <summary>
		/// This attribute lets a corrupted-state exception thrown from native cleanup reach the
		/// finally blocks, so base.Dispose still runs.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// With disposing true, the sphere is released through DestroySphere, and the base is always
			// disposed afterwards because of the finally block. With disposing false, ReleaseNative is called
			// directly and the base is told it is finalizing.
			if(disposing)
			try
			{
				DestroySphere();
			}
			finally
			{
				base.Dispose(true);
			}
			else
			try
			{
				ReleaseNative();
			}
			finally
			{
				base.Dispose(false);
			}
		}
	}
}
