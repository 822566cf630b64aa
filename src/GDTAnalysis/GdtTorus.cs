using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	[Guid("6185D7D0-AF5F-488E-B8F2-12F9896246D3")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("A torus feature object."), ComVisible(true), CLSCompliant(true)]
	public partial class GdtTorus : GdtSimpleTorus, IMeasurePoints, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// Persistence format version; LoadObject rejects any saved data whose version differs, so
		/// raising this makes earlier saves unloadable unless LoadObject is changed to accept them.
		/// </summary>
		private static int m_version = 1;

		/// <summary>
		/// The method used to evaluate the feature.
		/// </summary>
		[Guid("BFAFC42D-3B6B-4E8A-A2D2-120B8C879DD8")]
		[Description("The method used to evaluate the feature."), ComVisible(true)]
		public enum GdtTorusEvalTech
		{
			/// <summary>
			/// Members take implicit values from zero in declaration order, and that integer is
			/// what GetIntegers saves as "EvalTech"; reordering or inserting members changes the
			/// meaning of saved data.
			/// </summary>
			LeastSquares,	//!< least squares fit
			LeastSquaresHighPoint,	//!< least squares fit of high points
			MinimumSeparation,	//!< minimum separation from "super pin" to pin
			LeastSquaresHighPoint1Stddev,	//!< least squares fit to points 1 stddev outside main body
			LeastSquaresHighPoint2Stddev,	//!< least squares fit to points 2 stddev outside main body
            LeastSquaresHighPointHalfway,   //!< least squares fit to points based on geometric midway
            MinimumSeparationHighPoint, //!< minimum separation from "super pin" to pin determined by the high points
            MinimumSeparationLowPoint   //!< minimum separation from "super pin" to pin determined by the low points
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		public unsafe GdtTorus()
		{
			try
			{
				// The argument is the allocation size passed to the native allocator and must
				// match the native object's size.
				m_pCGDTTorus = CGDTTorus.@new(840u);
				// Hands the same native object to the base class, which works through its
				// simple-torus interface; both references point at one allocation.
				SetSimpleTorus((IGDTSimpleTorus*)m_pCGDTTorus);
			}
			catch
			{
				// Releases whatever was created before the failure so a half-built object does not
				// leak native memory, then rethrows the original exception.
				Dispose(true);
				throw;
			}
		}
		private unsafe CGDTTorus* m_pCGDTTorus;

		/// <summary>
		///   The method used to compute the feature.
		/// </summary>
		[Description("The method used to compute the feature.")]
		public unsafe GdtTorusEvalTech DesiredComputationTechnique
		{
			get { return m_pCGDTTorus != null ? (GdtTorusEvalTech)m_pCGDTTorus->EvalTech : GdtTorusEvalTech.LeastSquares; }
			set { if (m_pCGDTTorus != null) m_pCGDTTorus->EvalTech = (int)value; }
		}

		/// <summary>
		///   The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeatureSolvedAs RequiredSolvedAs
		{
			get { return m_pCGDTTorus != null ? (GdtFeatureSolvedAs)m_pCGDTTorus->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
			set { if (m_pCGDTTorus != null) m_pCGDTTorus->RequiredSolvedAs = (int)value; }
		}

		/// <summary>
		/// True if the torus is a hole, false if pin.
		/// </summary>
        [Description("True if the torus is a hole, false if pin.")]
		public unsafe bool IsInner
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// Without a native object the getter reports a hole (true).
				bool ret = true;
				if (m_pCGDTTorus != null)
				{
					ret = m_pCGDTTorus->IsInner();
				}
				return ret;
			}
			set
			{
				if (m_pCGDTTorus != null)
				{
					m_pCGDTTorus->SetIsInner(value);
				}
			}
		}

		#region IMeasurePoints implementation
		/// <summary>
		/// Get a copy of the probing points assigned to the feature.
		/// </summary>
        [Description("Get a copy of the probing points assigned to the feature.")]
		public virtual ProbePointCollection GetProbePoints()
		{
			return InternalGetProbePoints();
		}

		/// <summary>
		/// Add probing points to the feature.
		/// </summary>
		/// <param name="source">Source points.</param>
		[ComVisible(false)]
		public virtual void SetProbePoints(IProbePointAccess source)
		{
			InternalSetProbePoints(source);
		}

		/// <summary>
		/// Add probing points to the feature.
		/// </summary>
		/// <param name="pts">Collection of probing points</param>
        [Description("Add probing points to the feature.")]
		public virtual void SetProbePoints(ProbePointCollection pts)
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
		/// Add compensated points to the feature.
		/// </summary>
		/// <param name="source">Source of data</param>
		[ComVisible(false)]
		public virtual void SetCompPts(ICompPointAccess source)
		{
			InternalSetCompPoints(source);
		}

		/// <summary>
		/// Add compensated points to the feature.
		/// </summary>
		/// <param name="pts">compensated points</param>
        [Description("Add compensated points to the feature.")]
		public virtual void SetCompPts(CompPtCollection pts)
		{
			InternalSetCompPoints(pts);
		}

		/// <summary>
		/// Return the specified probe and compensated point.
		/// </summary>
		[ComVisible(false)]
		public virtual void GetProbePoint(int index,
							ref double nomPointX, ref double nomPointY, ref double nomPointZ,
							ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK,
							ref double actPointX, ref double actPointY, ref double actPointZ,
							ref double actNormalI, ref double actNormalJ, ref double actNormalK,
							ref double rubyRadius)
		{
			InternalGetProbePoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK, ref rubyRadius);
		}
		/// <summary>
		/// Return the specified probe and compensated point.
		/// </summary>
		[ComVisible(false)]
		public virtual void GetCompPoint(int index,
							ref double nomPointX, ref double nomPointY, ref double nomPointZ,
							ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK,
							ref double actPointX, ref double actPointY, ref double actPointZ,
							ref double actNormalI, ref double actNormalJ, ref double actNormalK)
		{
			InternalGetCompPoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK);
		}

		/// <summary>
		/// Return all of the compensated points in the form P, N on each line.
		/// </summary>
		[ComVisible(false)]
		public virtual double[] GetCompPoints(int startIndex, int count, CompPtFlags flags)
		{
			return InternalGetCompPts(startIndex, count, flags);
		}
		#endregion

		#region IProbeAndCompPointExternalSource implementation for Scripting environments that do not support native C++ interfaces
		/// <summary>
		/// Assign an external source for probe and compensated points.
		/// </summary>
		[ComVisible(false)]
		public unsafe virtual void SetExternalSource(IProbeAndCompPointExternalSource* probeAndCompPoints)
		{
			InternalSetExternalSource(probeAndCompPoints);
		}

		/// <summary>
		/// Assign an external source for probe and compensated points.
		/// </summary>
		[ComVisible(false)]
		public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
		{
			InternalSetExternalSource(probeAndCompPoints);
		}
		#endregion

		#region Persistance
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
			var ret = base.GetIntegers();

			// These three names must match the ones LoadObject looks for; the enum and flag are
			// stored as Int32.
			ret.Add(new GdtPersistancePair("EvalTech", (Int32)DesiredComputationTechnique));
			ret.Add(new GdtPersistancePair("IsInner", IsInner ? 1 : 0));
			ret.Add(new GdtPersistancePair("RequiredSolvedAs", (Int32)this.RequiredSolvedAs));

			return ret;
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
			return base.GetRelatedObjects();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			return base.ReferencedFeatures(current);
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return base.ReferencedAnnotations(current);
		}

		[ComVisible(false)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// Only the exact current version is accepted; any other version fails the whole load.
			if (version != m_version)
				return false;

			// Base state is restored first, and a base failure aborts before any torus settings
			// are applied.
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				return false;

			// Counts recognised entries so the scan stops once all three are found; with a
			// duplicate name the earlier entry wins if the count reaches three first, otherwise
			// the later one.
			int ix = 0;
			// A null integers collection is not an error; the torus settings just keep their
			// current values.
			if (integers != null)
			{
				for (int i = 0; i < integers.Count; i++)
				{
					GdtPersistancePair it = integers[i];
					if (it.Name.CompareTo("EvalTech") == 0)
					{
						ix++;
						// The stored integer is cast without a range check, so an unknown value
						// becomes an undefined enum member.
						DesiredComputationTechnique = (GdtTorusEvalTech)((Int32)it.NamedObject);
					}
					else if (it.Name.CompareTo("IsInner") == 0)
					{
						ix++;
						// Any nonzero stored value means a hole.
						bool onoff = ((Int32)it.NamedObject != 0) ? true : false;
						IsInner = onoff;
					}
					else if (it.Name.CompareTo("RequiredSolvedAs") == 0)
					{
						ix++;
						RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs)((Int32)it.NamedObject);
					}
					if (ix >= 3)
						break;
				}
			}
			return true;
		}
		#endregion

		#region overrides
		/// <summary>
		/// A string describing the object type
		/// </summary>
		[Description("A string describing the object type")]
		public override string ToString()
		{
			return Module1.ResourceString("IDS_TORUS");
		}
		#endregion

		#region AddRef/Release 
		private unsafe void _ReleaseICOMObject()

		{
			// The null check and reset let Dispose run more than once without releasing the native
			// object twice.
			if (m_pCGDTTorus != null)
			{
				m_pCGDTTorus->Release();
				m_pCGDTTorus = null;
			}
		}

		/// <summary>
		/// Lets corrupted-state exceptions raised by native code be caught here, so the finally
		/// block still releases the base class.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The native object is released before the base class disposes, and base.Dispose
				// runs even if the release throws.
				try
				{
					_ReleaseICOMObject();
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
				_ReleaseICOMObject();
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
