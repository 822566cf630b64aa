/*
 * Wraps a native curve point built from two applied point features, and keeps managed references
 * to those features beside the native object. The constructor allocates and constructs the native
 * object and hands it to the base through SetSimplePoint. The setters store each feature on the
 * managed side and also push it into the native object, and Compute runs the native computation
 * with the inherited command configuration. The persistence overrides save the two features as
 * related objects named PointFeature1 and PointFeature2, and LoadObject restores them by those
 * names. Dispose frees the native block with the same size it was allocated with.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A curve point feature object.
    /// </summary>
	[ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("0A5BFF76-5A5F-4E22-A6C1-E7FF760607FC"), CLSCompliant(true), Description("A curve point feature object.")]
	public partial class GdtCurvePoint : GdtSimplePoint, IConstructPoints, ICloneable, IGdtPersistance
	{
        // Methods
		unsafe public GdtCurvePoint(): base()
		{
			// This stays false if anything below throws, so the outer finally disposes the base
			// part instead of leaving a half-built object behind.
			bool constructed = false;
			try
			{
				global::GDTAnalysis.CGDTCurvePoint* ptr3;
				// This is a raw block of 0x198 bytes, and ReleaseNative frees it with the same
				// size, so the two numbers must change together.
				global::GDTAnalysis.CGDTCurvePoint* memory = (global::GDTAnalysis.CGDTCurvePoint*) Module1.@new(0x198);
				bool initialized = false;
				try
				{
					// A null block skips construction and leaves a null native pointer, which the
					// setters and ReleaseNative check for.
					if (memory != null)
					{
						ptr3 = Module1.ConstructCurvePoint(memory);
					}
					else
					{
						ptr3 = null;
					}
					initialized = true;
				}
				finally
				{
					// This is reached only when ConstructCurvePoint throws; the block is returned
					// here because no field owns it yet.
					if (!initialized)
					{
						Module1.delete(memory, 0x198);
					}
				}
				// The field takes ownership before the base is given the same pointer through its
				// simple-point interface, so ReleaseNative can free it later.
				this.m_pCGDTCurvePoint = ptr3;
				this.SetSimplePoint((global::GDTAnalysis.IGDTSimplePoint*) ptr3);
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

  	    /// <summary>
        /// Computes the actual or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		unsafe public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
		{
			global::GDTAnalysis.CCommandConfiguration* ptr2;
			global::GDTAnalysis.CCommandErrorQueue* ptr;
			// The configuration comes from an inherited field; when none is set, a null pointer is
			// passed to the native call.
			CommandConfiguration m_commandConfiguration = this.m_commandConfiguration;
			if (m_commandConfiguration != null)
			{
				ptr2 = m_commandConfiguration.m_pCCommandConfiguration;
			}
			else
			{
				ptr2 = null;
			}
			if (msgs != null)
			{
				ptr = msgs.m_pCCommandErrorQueue;
			}
			else
			{
				ptr = null;
			}
			// The native call does the work; which is cast to the native enum, so the two enums
			// must keep matching numeric values.
			bool flag = Module1.ComputeCurvePoint((global::GDTAnalysis.IGDTCurvePoint*) this.m_pCGDTCurvePoint, (global::GDTAnalysis.GDTActualNominal) which, ptr, ptr2);
			// Update runs only after the native call and only when a collection was supplied, so
			// the collection is refreshed after messages may have been queued.
			if (msgs != null)
			{
				msgs.Update();
			}
			return flag;
		}

  	    /// <summary>
        /// Computes the actal or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		unsafe public bool Compute(GdtActualNominal which)
		{
			global::GDTAnalysis.CCommandConfiguration* ptr2;
			CommandConfiguration m_commandConfiguration = this.m_commandConfiguration;
			if (m_commandConfiguration != null)
			{
				ptr2 = m_commandConfiguration.m_pCCommandConfiguration;
			}
			else
			{
				ptr2 = null;
			}
			// This does the same computation with a null error queue, so no messages are
			// collected.
			return Module1.ComputeCurvePoint((global::GDTAnalysis.IGDTCurvePoint*) this.m_pCGDTCurvePoint, (global::GDTAnalysis.GDTActualNominal) which, null, ptr2);
		}

		[Description("Method to set the first point feature.")]
		unsafe public void SetPointFeature1(GdtAppliedFeature feature)
		{
			// The managed reference is kept even without a native object, so GetPointFeature1 and
			// persistence still see it.
			this.m_pGdtAppliedFeature1 = feature;
			if (this.m_pCGDTCurvePoint != null)
			{
				// The native object receives the feature's pointer and selector from the Module1
				// helpers, not the managed object itself.
				this.m_pCGDTCurvePoint->SetPointFeature1(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
			}
		}

		[Description("Method to get the first point feature.")]
		public GdtAppliedFeature GetPointFeature1()
		{
			return this.m_pGdtAppliedFeature1;
		}

		[Description("Method to set the second point feature.")]
		unsafe public void SetPointFeature2(GdtAppliedFeature feature)
		{
			// This mirrors SetPointFeature1 for the second feature slot.
			this.m_pGdtAppliedFeature2 = feature;
			if (this.m_pCGDTCurvePoint != null)
			{
				this.m_pCGDTCurvePoint->SetPointFeature2(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
			}
		}

		[Description("Method to get the second point feature.")]
		public GdtAppliedFeature GetPointFeature2()
		{
			return this.m_pGdtAppliedFeature2;
		}

		[Description("Method to release features referenced by this object."), ComVisible(false)]
		public override void ReleaseFeatureReferences()
		{
			// Clearing through the setters also clears the native links before the base releases
			// its own references.
			this.SetPointFeature1(null);
			this.SetPointFeature2(null);
			base.ReleaseFeatureReferences();
		}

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
			return base.GetIntegers();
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
			GdtPersistancePairCollection relatedObjects = base.GetRelatedObjects();
			// Pairs are added even when a feature is null; LoadObject matches them by these exact
			// names.
			relatedObjects.Add(new GdtPersistancePair("PointFeature1", this.GetPointFeature1()));
			relatedObjects.Add(new GdtPersistancePair("PointFeature2", this.GetPointFeature2()));
			return relatedObjects;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// The base adds its features first, then each non-null point feature adds its own
			// references to the same collection, which is passed along and returned.
			current = base.ReferencedFeatures(current);
			GdtAppliedFeature m_pGdtAppliedFeature = this.m_pGdtAppliedFeature1;
			if (m_pGdtAppliedFeature != null)
			{
				current = m_pGdtAppliedFeature.ReferencedFeatures(current);
			}
			m_pGdtAppliedFeature = this.m_pGdtAppliedFeature2;
			if (m_pGdtAppliedFeature != null)
			{
				current = m_pGdtAppliedFeature.ReferencedFeatures(current);
			}
			return current;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations(current);
			// The same chaining as ReferencedFeatures, applied to annotations.
			GdtAppliedFeature m_pGdtAppliedFeature = this.m_pGdtAppliedFeature1;
			if (m_pGdtAppliedFeature != null)
			{
				current = m_pGdtAppliedFeature.ReferencedAnnotations(current);
			}
			m_pGdtAppliedFeature = this.m_pGdtAppliedFeature2;
			if (m_pGdtAppliedFeature != null)
			{
				current = m_pGdtAppliedFeature.ReferencedAnnotations(current);
			}
			return current;
		}

		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			bool flag;
			// Only data whose version equals m_version is accepted; any other version returns
			// false without changing the object.
			if (version == m_version)
			{
				// When the base load fails, this returns early and the point features are left
				// untouched.
				if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				{
					flag = false;
				}
				else
				{
					int num = 0;
					int index = 0;
					// A null relatedobjects collection counts as empty, and the method still
					// returns true.
					while ((relatedobjects != null) && (index < relatedobjects.Count))
					{
						GdtPersistancePair pair = relatedobjects[index];
						if (pair.Name.CompareTo("PointFeature1") == 0)
						{
							num++;
							// The as cast turns an object of another type into null, so the
							// feature is cleared instead of an exception being raised.
							this.SetPointFeature1(pair.NamedObject as GdtAppliedFeature);
						}
						else if (pair.Name.CompareTo("PointFeature2") == 0)
						{
							num++;
							this.SetPointFeature2(pair.NamedObject as GdtAppliedFeature);
						}
						index++;
						// num counts matches, not distinct names. Two PointFeature1 entries also
						// reach 2 and end the scan, with the later entry winning.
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
			return Module1.ResourceString("IDS_CURVEPOINT");
		}


        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both paths release the native block before the base disposes; the finally makes the
			// base run even if the release throws.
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
		/// Releases the native curve point with the 0x198 (408) bytes it was allocated with.
		/// </summary>
		unsafe private void ReleaseNative()
		{
			if (this.m_pCGDTCurvePoint != null)
			{
				Module1.ReleaseObject(this.m_pCGDTCurvePoint, 0x198);
				// Nulling the pointer makes a second release do nothing.
				this.m_pCGDTCurvePoint = null;
			}
		}


		// Fields / Variables
		private static int m_version = 1;
		unsafe private global::GDTAnalysis.CGDTCurvePoint* m_pCGDTCurvePoint;
		private GdtAppliedFeature m_pGdtAppliedFeature1;
		private GdtAppliedFeature m_pGdtAppliedFeature2;
	}
}
