using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A constructed centroid circle feature object
	/// </summary>
[CLSCompliant(true), ClassInterface(ClassInterfaceType.AutoDual), ComVisible(true), Guid("36E0DDC6-3426-4B99-9EE6-99C4ECDD33A6"),
	Description("A constructed centroid circle feature object.")]
	public partial class GdtCentroidCircle : GdtSimpleCircle,
		IConstructPoints
	{
		// <summary>
		/// Constructor
		/// </summary>
		unsafe public GdtCentroidCircle() : base()
		{
			// If any step fails, the base is disposed before rethrowing so a half-built object
			// does not keep native state alive.
			try
			{
				global::GDTAnalysis.CGDTCentroidCircle * pMem = (global::GDTAnalysis.CGDTCentroidCircle *)Module1.@new(464ul);
				global::GDTAnalysis.CGDTCentroidCircle * pNew;
				try
				{
					// A null allocation leaves pNew null, so the field and the simple-circle
					// pointer both end up null rather than throwing.
					if(pMem != null) pNew = Module1.ConstructCentroidCircle(pMem);
					else pNew = null;
				}
				catch
				{
					// Construction of the native object threw after allocation, so the 464-byte
					// block is freed here with the same size it was allocated with, then the error
					// propagates.
					Module1.delete(pMem, 464ul);
					throw;
				}
				m_pCGDTCentroidCircle = pNew;
				// Registers the same native object with the simple-circle base, so base operations
				// act on this centroid circle.
				SetSimpleCircle((global::GDTAnalysis.IGDTSimpleCircle *)m_pCGDTCentroidCircle);
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Compute the Actual or Nominal Rendition of this feature
		/// </summary>
		/// <returns></returns>
		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		unsafe public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
		{
			global::GDTAnalysis.CGDTCentroidCircle * pObj = m_pCGDTCentroidCircle;

			// allow a null error queue
			global::GDTAnalysis.CCommandErrorQueue * pQueue;
			// Without a queue, errors from the native compute are not collected and no Update is
			// made.
			if(msgs != null) pQueue = msgs.m_pCCommandErrorQueue;
			else pQueue = null;

			// allow a null configuration
			global::GDTAnalysis.CCommandConfiguration * pConfig;
			CommandConfiguration cc = m_commandConfiguration;
			// A missing configuration passes null to the native compute.
			if(cc != null) pConfig = cc.m_pCCommandConfiguration;
			else pConfig = null;

			// Compute
			bool rc = Module1.ComputeCentroidCircle((global::GDTAnalysis.IGDTCentroidCircle *)pObj, (global::GDTAnalysis.GDTActualNominal)which, pQueue, pConfig);

			// update
			if(msgs != null) msgs.Update();

			// return success state
			return rc;
		}

		/// <summary>
		/// Compute the Actual or Nominal Rendition of this feature
		/// </summary>
		/// <returns></returns>
		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		unsafe public bool Compute(GdtActualNominal which)
		{
			// allow a null configuration
			global::GDTAnalysis.CCommandConfiguration * pConfig;
			CommandConfiguration cc = m_commandConfiguration;
			if(cc != null) pConfig = cc.m_pCCommandConfiguration;
			else pConfig = null;

			// Compute
			bool rc = Module1.ComputeCentroidCircle((global::GDTAnalysis.IGDTCentroidCircle *)m_pCGDTCentroidCircle, (global::GDTAnalysis.GDTActualNominal)which, null, pConfig);

			// return success state
			return rc;
		}

		/// <summary>
		/// Let go of any object references we have
		/// </summary>
		[Description("Method to release features referenced by this object.")]
		[ComVisible(false)]
		public override void ReleaseFeatureReferences()
		{
			// release the centroid feature, then super
			SetCentroidFeature(null);
			// The centroid feature is cleared first, then the base releases its own references.
			base.ReleaseFeatureReferences();
		}
		/// <summary>
		/// Sets the feature whose centroid the circle is constructed through.
		/// </summary>
		[Description("Method to set the centroid feature.")]
		unsafe public void SetCentroidFeature(GdtAppliedFeature feature)
		{
			m_pGdtAppliedFeature = feature;
			if(m_pCGDTCentroidCircle != null)
				m_pCGDTCentroidCircle->SetCentroidFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
		}

		/// <summary>
		/// Returns the feature whose centroid the circle is constructed through.
		/// </summary>
		[Description("Method to get the centroid feature.")]
		public GdtAppliedFeature GetCentroidFeature()
		{
			return m_pGdtAppliedFeature;
		}

		#region Persistance Functions
			/// <summary>
			/// Shared by all instances; LoadObject rejects any record whose version differs from
			/// this.
			/// </summary>
			static int m_version = 1;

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
				return base.GetAnnotations ();
			}

			[ComVisible(false)]
			public override GdtPersistancePairCollection GetRelatedObjects()
			{
				// get super
				GdtPersistancePairCollection list = base.GetRelatedObjects();

				// we reference the centroid feature
				list.Add(new GdtPersistancePair("CentroidFeature", GetCentroidFeature()));

				// return result
				return list;
			}

			/// <summary>
			/// Adds features reachable through the held applied feature to those the base reports;
			/// a null applied feature adds nothing.
			/// </summary>
			[ComVisible(false)]
			public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
			{
				// call super
				current = base.ReferencedFeatures(current);

				// add any in our applied feature
				GdtAppliedFeature af = m_pGdtAppliedFeature;
				if(af != null) current = af.ReferencedFeatures(current);

				// return result
				return current;
			}

			/// <summary>
			/// Adds annotations reachable through the held applied feature to those the base reports.
			/// </summary>
			[ComVisible(false)]
			public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
			{
				current = base.ReferencedAnnotations(current);
				GdtAppliedFeature af = m_pGdtAppliedFeature;
				if(af != null) current = af.ReferencedAnnotations(current);
				return current;
			}

			[ComVisible(false)]
			public override bool LoadObject(
				int version, GdtPersistancePairCollection integers,
				GdtPersistancePairCollection doubles,
				GdtPersistancePairCollection strings,
				GdtPersistancePairCollection features,
				GdtPersistancePairCollection annotations,
				GdtPersistancePairCollection relatedobjects)
			{
				// check our version
				if(version != m_version) return false;

				// call super
				if(!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects)) return false;

				// Load information
				int count = 0;
				// A null related-object collection is allowed and loads nothing, still returning
				// true.
				for (int i = 0; relatedobjects != null && i < relatedobjects.Count; ++i)
				{
					// get pair
					GdtPersistancePair pair = relatedobjects[i];

					// look for our inputs
					if(pair.Name.CompareTo("CentroidFeature")==0)
					{
						// mark we loaded
						++count;

						// set it
						SetCentroidFeature(pair.NamedObject as GdtAppliedFeature);
					}
					// Only the first "CentroidFeature" pair is used; later duplicates are ignored.
					// A pair whose object is not a GdtAppliedFeature sets the centroid feature to
					// null.
					if(count >= 1)
						break;
				}

				// success
				return true;
			}

			[Description("A string describing the object type")]
			public override string ToString()
			{
				return Module1.ResourceString("IDS_CENTROIDCIRCLE");
			}

		#endregion

		private void DisposeManaged()
		{
			ReleaseNative();
		}

		/// <summary>
		/// Releases the native centroid circle with the 464 bytes it was allocated with.
		/// </summary>
		unsafe private void ReleaseNative()
		{
			if(m_pCGDTCentroidCircle != null)
			{
				Module1.ReleaseObject(m_pCGDTCentroidCircle, 464ul);
				m_pCGDTCentroidCircle = null;
			}
		}

		/// <summary>
		/// Both paths run their own cleanup and always reach the base Dispose, even if cleanup
		/// throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				try
				{
					DisposeManaged();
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
					ReleaseNative();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		unsafe private global::GDTAnalysis.CGDTCentroidCircle * m_pCGDTCentroidCircle;		// my C++ object
		private GdtAppliedFeature m_pGdtAppliedFeature;			// my corresponding managed object
	}
}
