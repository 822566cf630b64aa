/*
 * Wraps a native cylinder whose settings live in the native object and are read and written
 * through properties: evaluation technique, hole or pin, thread data, blind or through, axis
 * extrapolation and the nominal end planes. The constructor allocates and constructs that object
 * and passes it to the base through SetSimpleCylinder, and ReleaseNative frees it with the
 * matching size. Probe and compensated point access forwards to the Internal helpers. The
 * persistence overrides flatten the settings into named string, integer, double and related-object
 * pairs, and LoadObject reads the same names back, so the names and encodings on both sides must
 * stay in step.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using MidaVex.Geometry;
namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A cylinder feature object.
    /// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true), Guid("50EE0745-360B-4040-B687-33A677DB3DA1"), Description("A cylinder feature object.")]
	public partial class GdtCylinder : GdtSimpleCylinder, IMeasurePoints, IConstructPoints, ICloneable, IGdtPersistance
	{
        // Methods
		unsafe public GdtCylinder(): base()
		{
			// If construction fails anywhere below, this stays false and the finally disposes the
			// base part.
			bool constructed = false;
			try
			{
				global::GDTAnalysis.CGDTCylinder* ptr3;
				// 0x4d0 is 1232 bytes, the size ReleaseNative passes back; the two must agree.
				global::GDTAnalysis.CGDTCylinder* memory = (global::GDTAnalysis.CGDTCylinder*) Module1.@new(0x4d0);
				bool initialized = false;
				try
				{
					// A null block leaves m_pCGDTCylinder null, and the property accessors then
					// fall back to their defaults.
					if (memory != null)
					{
						ptr3 = Module1.ConstructCGDTCylinder(memory);
					}
					else
					{
						ptr3 = null;
					}
					initialized = true;
				}
				finally
				{
					// This is reached only if ConstructCGDTCylinder throws; the block has no owner
					// yet, so it is freed here.
					if (!initialized)
					{
						Module1.delete(memory, 0x4d0);
					}
				}
				// The field owns the pointer from here on, and the base gets the same object
				// through its simple-cylinder interface.
				this.m_pCGDTCylinder = ptr3;
				base.SetSimpleCylinder((global::GDTAnalysis.IGDTSimpleCylinder*) ptr3);
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					base.Dispose(true);
				}
			}
		}

		// Properties
		/// <summary>
        /// True if the cylinder axis should be extrapolated.
        /// </summary>
		[Description("True if the cylinder axis should be extrapolated.")]
		unsafe public bool IsAxisExtrapolated
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// Without a native object the getter reports true, and the setter does nothing.
				bool flag = true;
				global::GDTAnalysis.CGDTCylinder* ptr = this.m_pCGDTCylinder;
				if (ptr != null)
				{
					flag = Module1.IsCylinderAxisExtrapolated((global::GDTAnalysis.IGDTCylinder*) ptr);
				}
				return flag;
			}
			// A write is dropped without notice when there is no native object.
			set
			{
				global::GDTAnalysis.CGDTCylinder* ptr = this.m_pCGDTCylinder;
				if (ptr != null)
				{
					Module1.SetCylinderAxisExtrapolated((global::GDTAnalysis.IGDTCylinder*) ptr, value);
				}
			}
		}

		/// <summary>
        /// True if the cylinder is threaded.
        /// </summary>
		[Description("True if the cylinder is threaded.")]
		unsafe public bool IsThreaded
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// This defaults to true without a native object, like the other flags in this
				// class.
				bool flag = true;
				global::GDTAnalysis.CGDTCylinder* ptr = this.m_pCGDTCylinder;
				if (ptr != null)
				{
					flag = Module1.IsCylinderThreaded((global::GDTAnalysis.IGDTCylinder*) ptr);
				}
				return flag;
			}
			set
			{
				global::GDTAnalysis.CGDTCylinder* ptr = this.m_pCGDTCylinder;
				if (ptr != null)
				{
					Module1.SetCylinderThreaded((global::GDTAnalysis.IGDTCylinder*) ptr, value);
				}
			}
		}

		/// <summary>
        /// True if the cylinder is blind, false if it is through.
        /// </summary>
		[Description("True if the cylinder is blind, false if it is through.")]
		unsafe public bool IsBlind
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// This also reports true without a native object, which reads as blind.
				bool flag = true;
				global::GDTAnalysis.CGDTCylinder* ptr = this.m_pCGDTCylinder;
				if (ptr != null)
				{
					flag = Module1.IsCylinderBlind((global::GDTAnalysis.IGDTCylinder*) ptr);
				}
				return flag;
			}
			set
			{
				global::GDTAnalysis.CGDTCylinder* ptr = this.m_pCGDTCylinder;
				if (ptr != null)
				{
					Module1.SetCylinderBlind((global::GDTAnalysis.IGDTCylinder*) ptr, value);
				}
			}
		}

        // Methods
		[Description("Get a copy of the probing points assigned to the feature.")]
		public virtual ProbePointCollection GetProbePoints()
		{
			// These probe and compensated point members only forward to the matching Internal
			// helpers, so their behaviour on bad indexes or null sources is decided there.
			return this.InternalGetProbePoints();
		}

		[ComVisible(false)]
		public virtual void SetProbePoints(IProbePointAccess source)
		{
			// This overload takes any IProbePointAccess source and is hidden from COM; the
			// collection overload below is the COM-visible one.
			this.InternalSetProbePoints(source);
		}

		[Description("Add probing points to the feature.")]
		public virtual void SetProbePoints(ProbePointCollection pts)
		{
			this.InternalSetProbePoints(pts);
		}

		[Description("Get a copy of the compensated points assigned to the feature.")]
		public virtual CompPtCollection GetCompPts()
		{
			return this.InternalGetCompPts();
		}

		[ComVisible(false)]
		public virtual void SetCompPts(ICompPointAccess source)
		{
			this.InternalSetCompPoints(source);
		}

		[Description("Add compensated points to the feature.")]
		public virtual void SetCompPts(CompPtCollection pts)
		{
			this.InternalSetCompPoints(pts);
		}

		/// <summary>
		/// All thirteen values are passed by ref and filled in by InternalGetProbePoint for the
		/// point at index.
		/// </summary>
		[ComVisible(false)]
		public virtual void GetProbePoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK, ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK, ref double rubyRadius)
		{
			this.InternalGetProbePoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK, ref rubyRadius);
		}

		[ComVisible(false)]
		public virtual void GetCompPoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK, ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK)
		{
			this.InternalGetCompPoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK);
		}

		/// <summary>
		/// This returns the points as a flat double array for count points starting at startIndex,
		/// shaped by flags.
		/// </summary>
		[ComVisible(false)]
		public virtual double[] GetCompPoints(int startIndex, int count, CompPtFlags flags)
		{
			return this.InternalGetCompPts(startIndex, count, flags);
		}

		/// <summary>
		/// One overload takes the native interface pointer and the next takes the managed
		/// interface; both end in InternalSetExternalSource.
		/// </summary>
		[ComVisible(false)]
		unsafe public virtual void SetExternalSource(global::GDTAnalysis.IProbeAndCompPointExternalSource* probeAndCompPoints)
		{
			this.InternalSetExternalSource(probeAndCompPoints);
		}

		[ComVisible(false)]
		public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
		{
			this.InternalSetExternalSource(probeAndCompPoints);
		}

		[ComVisible(false)]
		public override int GetVersion()
		{
			return m_version;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			GdtPersistancePairCollection strings = base.GetStrings();
			// The designation is saved as a string pair, and LoadObject reads it back under the
			// same name.
			strings.Add(new GdtPersistancePair("ThreadDesignation", this.ThreadDesignation));
			return strings;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection integers = base.GetIntegers();
			// Enums are stored as their int values and booleans as 1 or 0, and LoadObject casts
			// them back, so renumbering an enum changes what saved data means.
			integers.Add(new GdtPersistancePair("EvalTech", (int) this.DesiredComputationTechnique));
			integers.Add(new GdtPersistancePair("IsInner", this.IsInner ? 1 : 0));
			integers.Add(new GdtPersistancePair("IsAxisExtrapolated", this.IsAxisExtrapolated ? 1 : 0));
			integers.Add(new GdtPersistancePair("IsThreaded", this.IsThreaded ? 1 : 0));
			integers.Add(new GdtPersistancePair("RequiredSolvedAs", (int) this.RequiredSolvedAs));
			integers.Add(new GdtPersistancePair("IsBlind", this.IsBlind ? 1 : 0));
			return integers;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection doubles = base.GetDoubles();
			// The depth is saved as a boxed double, which LoadObject unboxes with a double cast.
			doubles.Add(new GdtPersistancePair("ThreadDepth", this.ThreadDepth));
			return doubles;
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
			GdtPersistancePairCollection relatedObjects = base.GetRelatedObjects();
			// The nominal end planes are saved as GeoPlane objects; without a native object
			// GetNomTop and GetNomBottom return planes built from six zeros.
			relatedObjects.Add(new GdtPersistancePair("NomTop", this.GetNomTop()));
			relatedObjects.Add(new GdtPersistancePair("NomBottom", this.GetNomBottom()));
			return relatedObjects;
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
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			bool flag;
			// Any version other than m_version returns false before anything is read.
			if (version == m_version)
			{
				// When the base load fails, none of the cylinder's own pairs are applied.
				if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				{
					flag = false;
				}
				else
				{
					int num = 0;
					int index = 0;
					// Each section scans its collection only until it has counted as many matches
					// as it expects, six here, and a null collection is skipped.
					while ((integers != null) && (index < integers.Count))
					{
						GdtPersistancePair pair = integers[index];
						if (pair.Name.CompareTo("EvalTech") == 0)
						{
							num++;
							// Unboxing with an int cast needs a boxed int; a value of any other
							// type throws InvalidCastException.
							this.DesiredComputationTechnique = (GdtCylinderEvalTech) (int) pair.NamedObject;
						}
						else if (pair.Name.CompareTo("IsInner") == 0)
						{
							num++;
							this.IsInner = ((int) pair.NamedObject != 0);
						}
						else if (pair.Name.CompareTo("IsAxisExtrapolated") == 0)
						{
							num++;
							this.IsAxisExtrapolated = ((int) pair.NamedObject != 0);
						}
						else if (pair.Name.CompareTo("IsThreaded") == 0)
						{
							num++;
							this.IsThreaded = ((int) pair.NamedObject != 0);
						}
						else if (pair.Name.CompareTo("RequiredSolvedAs") == 0)
						{
							num++;
							this.RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs) (int) pair.NamedObject;
						}
						else if (pair.Name.CompareTo("IsBlind") == 0)
						{
							num++;
							this.IsBlind = ((int) pair.NamedObject != 0);
						}
						index++;
						if (num >= 6)
						{
							break;
						}
					}
					// The counter is reset so that the doubles scan stops after its single name.
					num = 0;
					int num3 = 0;
					while ((doubles != null) && (num3 < doubles.Count))
					{
						GdtPersistancePair pair2 = doubles[num3];
						if (pair2.Name.CompareTo("ThreadDepth") == 0)
						{
							num++;
							// The double cast likewise needs a boxed double; a stored int would
							// throw.
							this.ThreadDepth = (double) pair2.NamedObject;
						}
						num3++;
						if (num >= 1)
						{
							break;
						}
					}
					num = 0;
					int num4 = 0;
					while ((strings != null) && (num4 < strings.Count))
					{
						GdtPersistancePair pair3 = strings[num4];
						if (pair3.Name.CompareTo("ThreadDesignation") == 0)
						{
							num++;
							// A null stored value passes through the cast and is handed to the
							// setter unchanged.
							this.ThreadDesignation = (string) pair3.NamedObject;
						}
						num4++;
						if (num >= 1)
						{
							break;
						}
					}
					num = 0;
					int num2 = 0;
					while ((relatedobjects != null) && (num2 < relatedobjects.Count))
					{
						GdtPersistancePair pair4 = relatedobjects[num2];
						if (pair4.Name.CompareTo("NomTop") == 0)
						{
							num++;
							// The as cast gives null for anything that is not a GeoPlane, and
							// SetNomTop stores six zeros for null.
							this.SetNomTop(pair4.NamedObject as GeoPlane);
						}
						else if (pair4.Name.CompareTo("NomBottom") == 0)
						{
							num++;
							this.SetNomBottom(pair4.NamedObject as GeoPlane);
						}
						num2++;
						if (num >= 2)
						{
							break;
						}
					}
					flag = true;
				}
			}
			else
			{
				flag = false;
			}
			return flag;
		}

		[Description("A string describing the object type")]
		public override string ToString()
		{
			return Module1.ResourceString("IDS_CYLINDER");
		}

        /// <summary>
        /// The method used to evaluate the feature.
        /// </summary>
		[Guid("C1E24A03-4047-4D98-BC42-09D7D971F981"), ComVisible(true), Description("The method used to evaluate the feature.")]
		public enum GdtCylinderEvalTech
		{
		    /// <summary>
		    /// The members are not listed in numeric order, and EvalTech is persisted as these
		    /// numbers, so renumbering them changes how saved data loads.
		    /// </summary>
		    MaximumInscribe = 2,
			LeastSquares = 0,
			LeastSquaresHighPoint = 4,
			LeastSquaresHighPoint1Stddev = 5,
			LeastSquaresHighPoint2Stddev = 6,
			LeastSquaresHighPointHalfway = 7,
			MinimumCircumscribe = 1,
			MinimumSeparation = 3,
			MinimumSeparationHighPoint = 8,
			MinimumSeparationLowPoint = 9
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// As in the other features, the native block is released first and the finally still
			// runs the base Dispose.
			if (disposing)
			{
				try
				{
					this.DisposeManaged();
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
					this.ReleaseNative();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		private void DisposeManaged()
		{
			this.ReleaseNative();
		}

		/// <summary>
		///   The method used to compute the feature.
		/// </summary>
		[Description("The method used to compute the feature.")]
		public unsafe GdtCylinderEvalTech DesiredComputationTechnique
		{
			// Without a native object the getter reports LeastSquares and the setter ignores the
			// value; the native field holds a plain int.
			get { return m_pCGDTCylinder != null ? (GdtCylinderEvalTech)m_pCGDTCylinder->EvalTech : GdtCylinderEvalTech.LeastSquares; }
			set { if (m_pCGDTCylinder != null) m_pCGDTCylinder->EvalTech = (int)value; }
		}

		/// <summary>
		///   The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeatureSolvedAs RequiredSolvedAs
		{
			// Without a native object this reports NotSolved and drops writes.
			get { return m_pCGDTCylinder != null ? (GdtFeatureSolvedAs)m_pCGDTCylinder->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
			set { if (m_pCGDTCylinder != null) m_pCGDTCylinder->RequiredSolvedAs = (int)value; }
		}

		/// <summary>
		///   True if the cylinder is a hole, false if pin.
		/// </summary>
		[Description("True if the cylinder is a hole, false if pin.")]
		public unsafe bool IsInner
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get { return m_pCGDTCylinder != null ? m_pCGDTCylinder->IsInner : true; }
			set { if (m_pCGDTCylinder != null) m_pCGDTCylinder->IsInner = value; }
		}

		/// <summary>
		///   The thread depth of a threaded cylinder.
		/// </summary>
		[Description("The thread depth of a threaded cylinder.")]
		public unsafe double ThreadDepth
		{
			// Without a native object the depth reads as 0.0.
			get { return m_pCGDTCylinder != null ? m_pCGDTCylinder->ThreadDepth : 0.0; }
			set { if (m_pCGDTCylinder != null) m_pCGDTCylinder->ThreadDepth = value; }
		}

		/// <summary>
		///   The thread designation of a threaded cylinder.
		/// </summary>
		[Description("The thread designation of a threaded cylinder.")]
		public unsafe string ThreadDesignation
		{
			// Without a native object the designation reads as an empty string.
			get { return m_pCGDTCylinder != null ? m_pCGDTCylinder->ThreadDesignation : string.Empty; }
			set { if (m_pCGDTCylinder != null) m_pCGDTCylinder->ThreadDesignation = value; }
		}

		[Description("Returns the nominal top plane.")]
		public unsafe GeoPlane GetNomTop()
		{
			// The six values run X, Y, Z, I, J, K; without a native object the zeroed array gives
			// a plane at the origin with a zero direction.
			double[] v = m_pCGDTCylinder != null ? m_pCGDTCylinder->NomTop : new double[6];
			GeoPlane result = new GeoPlane();
			result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
			return result;
		}

		[Description("Sets the nominal top plane.")]
		public unsafe void SetNomTop(GeoPlane value)
		{
			if (m_pCGDTCylinder != null)
				m_pCGDTCylinder->NomTop = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
			// The event is raised even when there was no native object to update.
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		[Description("Returns the nominal bottom plane.")]
		public unsafe GeoPlane GetNomBottom()
		{
			double[] v = m_pCGDTCylinder != null ? m_pCGDTCylinder->NomBottom : new double[6];
			GeoPlane result = new GeoPlane();
			result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
			return result;
		}

		[Description("Sets the nominal bottom plane.")]
		public unsafe void SetNomBottom(GeoPlane value)
		{
			if (m_pCGDTCylinder != null)
				m_pCGDTCylinder->NomBottom = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		/// <summary>
		///   Destroys the native cylinder and frees its 1232-byte block.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			if (m_pCGDTCylinder != null)
			{
				Module1.ReleaseObject(m_pCGDTCylinder, 1232UL);
				// Nulling the pointer makes a second release do nothing.
				m_pCGDTCylinder = null;
			}
		}


		// Fields / Variables
		private static int m_version = 1;
		unsafe private global::GDTAnalysis.CGDTCylinder* m_pCGDTCylinder;
	}
}
