/*
 * Wraps a native best-fit circle object that the constructor allocates, constructs and hands to
 * the GdtSimpleCircle base through SetSimpleCircle as its circle interface. The evaluation
 * technique and the required solved-as geometry are read and written directly on that native
 * object. Compute passes it, with the optional configuration and error queue, to
 * Module1.ComputeBestfitCircle. Persistence adds two integers for the settings and one related
 * object for the sub-feature collection to the base's pairs, and LoadObject reads them back after
 * the base has loaded. Dispose frees the native object with its allocation size and then disposes
 * the base.
 */
using System;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A constructed bestfit circle object.
    /// </summary>
	[System.Runtime.InteropServices.ComVisible(true), System.ComponentModel.Description("A constructed bestfit circle object."), Guid("8E398CB7-B1FA-42F5-AF35-78AEF28656B9"), CLSCompliant(true), System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public partial class GdtBestfitCircle : GdtSimpleCircle, IGdtSubFeatures, IConstructPoints, ICloneable, IGdtPersistance
	{
		// The method used to evaluate the feature.
		[Guid("B4306ABB-E534-4CAF-89D0-CBAE6E841667"), System.Runtime.InteropServices.ComVisible(true), System.ComponentModel.Description("The method used to evaluate the feature.")]public enum GdtBestfitCircleEvalTech 
		{
			/// <summary>
			/// These values 0 to 3 are cast to and from the native int setting and are stored under
			/// EvalTech. Reordering the members therefore changes both saved data and what the
			/// native side receives.
			/// </summary>
			LeastSquares	= 0,  //Use least squares technique.
			MinimumCircumscribe	,  //Use minimum circumscribe technique.
			MaximumInscribe		,  //Use maximum inscribe technique.
			MinimumSeparation	  //Use minimum separation technique.
		};

		public unsafe GdtBestfitCircle()
		{
			// Guards the outer block: if anything after allocation throws, the finally disposes
			// the base so a half-built wrapper does not keep resources.
			bool constructed = false;
			try
			{
				global::GDTAnalysis.CGDTBestfitCircle* pBestfit;
				// 840 bytes are allocated for the native object. The same size must be passed to
				// delete below and to ReleaseObject in ReleaseResources.
				global::GDTAnalysis.CGDTBestfitCircle* pMemory = (global::GDTAnalysis.CGDTBestfitCircle*)Module1.@new(840ul);
				bool initialized = false;
				try
				{
					// A null allocation gives a null pointer instead of an exception, which leaves
					// the wrapper with no native object; the properties then return their defaults
					// and their setters do nothing.
					pBestfit = pMemory != null ? global::GDTAnalysis.CGDTBestfitCircle.Construct(pMemory) : null;
					initialized = true;
				}
				finally
				{
					// If Construct throws, initialized stays false and the raw memory is returned
					// before the exception propagates.
					if (!initialized)
						Module1.delete(pMemory, 840ul);
				}

				m_pCGDTBestfitCircle = pBestfit;
				// The base receives the same native pointer viewed as its circle interface, not a
				// separate allocation.
				SetSimpleCircle((global::GDTAnalysis.IGDTSimpleCircle*)pBestfit);
				constructed = true;
			}
			finally
			{
				if (!constructed)
					base.Dispose(true);
			}
		}
    


		[System.ComponentModel.Description("The method used to evaluate the feature.")]
		public unsafe GdtBestfitCircleEvalTech DesiredComputationTechnique
		{
			get
			{
				// With no native object the getter reports LeastSquares and the setter drops the
				// value.
				return m_pCGDTBestfitCircle != null ? (GdtBestfitCircleEvalTech)m_pCGDTBestfitCircle->DesiredComputationTechnique : GdtBestfitCircleEvalTech.LeastSquares;
			}
			set
			{
				if (m_pCGDTBestfitCircle != null)
					m_pCGDTBestfitCircle->DesiredComputationTechnique = (int)value;
			}
		}

		[System.ComponentModel.Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeature.GdtFeatureSolvedAs RequiredSolvedAs
		{
			get
			{
				// NotSolved is reported when there is no native object.
				return m_pCGDTBestfitCircle != null ? (GdtFeature.GdtFeatureSolvedAs)m_pCGDTBestfitCircle->RequiredSolvedAs : GdtFeature.GdtFeatureSolvedAs.NotSolved;
			}
			set
			{
				if (m_pCGDTBestfitCircle != null)
					m_pCGDTBestfitCircle->RequiredSolvedAs = (int)value;
			}
		}

		// Method to compute the circle.
		[System.ComponentModel.Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
		{
			global::GDTAnalysis.CCommandErrorQueue* pCCommandErrorQueue;
			global::GDTAnalysis.CCommandConfiguration* pCCommandConfiguration;

			{
				// A missing configuration or message collection is passed to the native call as a
				// null pointer.
				CommandConfiguration _cfg = m_commandConfiguration;
				pCCommandConfiguration = _cfg==null ? null : _cfg.m_pCCommandConfiguration;
			}

			{
				pCCommandErrorQueue = msgs==null ? null : msgs.m_pCCommandErrorQueue;
			}

			bool bret = Module1.ComputeBestfitCircle((global::GDTAnalysis.IGDTBestfitCircle*)m_pCGDTBestfitCircle,(global::GDTAnalysis.GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);

			// Update runs after the native call, so the managed collection reflects whatever the
			// native queue received during the computation.
			if (msgs != null)
				msgs.Update();

			return bret;
		}

		[System.ComponentModel.Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe bool Compute(GdtActualNominal which)
		{
			global::GDTAnalysis.CCommandConfiguration* pCCommandConfiguration;

			{
				CommandConfiguration _cfg = m_commandConfiguration;
				pCCommandConfiguration = _cfg == null ? null : _cfg.m_pCCommandConfiguration;
			}

			// The same computation with a null error queue, so any messages the native side
			// produces are not collected.
			return Module1.ComputeBestfitCircle((global::GDTAnalysis.IGDTBestfitCircle*)m_pCGDTBestfitCircle,(global::GDTAnalysis.GDTActualNominal) which, null, pCCommandConfiguration);
		}



		// Method to release features referenced by this object.
		[ComVisible(false)]
		[System.ComponentModel.Description("Method to release features referenced by this object.")]
		public override void ReleaseFeatureReferences()
		{
			// Sub-features are cleared first, and then the base releases its own references.
			SetSubFeatures(null);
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
			GdtPersistancePairCollection pPersistancePairCollection = base.GetStrings();

			return pPersistancePairCollection;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection pPersistancePairCollection = base.GetIntegers();

			// These pairs are appended after the base's integers, and their names must match the
			// ones LoadObject looks for.
			ValueType gdteval = (int)DesiredComputationTechnique;
			pPersistancePairCollection.Add(new GdtPersistancePair("EvalTech", gdteval));


			ValueType reqsolved = (int)RequiredSolvedAs;
			pPersistancePairCollection.Add(new GdtPersistancePair("RequiredSolvedAs", reqsolved));

			return pPersistancePairCollection;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection pPersistancePairCollection = base.GetDoubles();

			return pPersistancePairCollection;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			GdtPersistancePairCollection pPersistancePairCollection = base.GetFeatures();

			return pPersistancePairCollection;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			GdtPersistancePairCollection pPersistancePairCollection = base.GetAnnotations();

			return pPersistancePairCollection;
		}


		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection pPersistancePairCollection = base.GetRelatedObjects();

			// The whole collection, which may be null, is stored as one related object and
			// restored by name in LoadObject.
			pPersistancePairCollection.Add(new GdtPersistancePair("SubFeatures", GetSubFeatures()));

			return pPersistancePairCollection;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// The base's features are gathered first and then the sub-features'. The same
			// collection is passed through both steps, so every reference ends up in one list.
			current = base.ReferencedFeatures(current);
			GdtAppliedFeatureCollection pCGdtAppliedFeatureCollection=GetSubFeatures();
			if(pCGdtAppliedFeatureCollection!=null)
			{
				current=pCGdtAppliedFeatureCollection.ReferencedFeatures(current);
			}
			return current;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations(current);
			GdtAppliedFeatureCollection pCGdtAppliedFeatureCollection=GetSubFeatures();
			if(pCGdtAppliedFeatureCollection!=null)
			{
				current=pCGdtAppliedFeatureCollection.ReferencedAnnotations(current);
			}
			return current;
		}

		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers,GdtPersistancePairCollection doubles,GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			if(version != m_version)
				return false;

			// The base must also load successfully before this class's own settings are read.
			if(!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				return false;

			int num = 0;
			int i = 0;
			GdtPersistancePair pPair;

			// Scanning stops once two matching entries have been seen. Names that are not found
			// leave the current settings as they were, and the setters do nothing when there is no
			// native object.
			for (i=0;integers != null && i<integers.Count;i++)
			{
				pPair = integers[i];

				if(pPair.Name.CompareTo("EvalTech")==0)
				{
					num++;
					DesiredComputationTechnique=(GdtBestfitCircleEvalTech)pPair.NamedObject;
				}
				else if(pPair.Name.CompareTo("RequiredSolvedAs")==0)
				{
					num++;
					RequiredSolvedAs=(GdtFeature.GdtFeatureSolvedAs)pPair.NamedObject;
				}

				if(num >= 2) break;
			}
			num=0;
			// Only the first SubFeatures entry is used; an object of another type becomes null
			// through the as cast.
			for (i=0;relatedobjects != null && i<relatedobjects.Count;i++)
			{
				GdtPersistancePair rPair = relatedobjects[i];
				if(rPair.Name.CompareTo("SubFeatures")==0)
				{
					num++;
					SetSubFeatures(rPair.NamedObject as GdtAppliedFeatureCollection);
				}
				if(num >= 1) break;
			}
			return true;
		}

		[System.ComponentModel.Description("A string describing the object type")]
		public override string ToString()
		{
			// Returns a type name looked up by resource key, not any circle data.
			return Module1.ResourceString("IDS_BESTFITCIRCLE");
		}

		/////////////////////////////////////
		//private
		private static int m_version = 1;

		private void Cleanup() 
		{
			ReleaseResources();
		}

		private unsafe void ReleaseResources()
		{
			// The size must match the 840 bytes allocated in the constructor.
			if (m_pCGDTBestfitCircle != null)
			{
				Module1.ReleaseObject(m_pCGDTBestfitCircle, 840ul);
				m_pCGDTBestfitCircle = null;
			}
		}
	
		
		#region IDisposable Members
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if(disposing)
			{
				// The try/finally makes sure the base is disposed even if freeing the native
				// object throws. The non-disposing branch frees the same native object, calling
				// ReleaseResources directly instead of through Cleanup.
				try
				{
					Cleanup();
				}
				finally { base.Dispose(true); }
			}
			else
			{
				try
				{
					ReleaseResources();
				}
				finally { base.Dispose(false); }
			}
		}
		#endregion

        /// <summary>
        /// The base class holds the same native object through its circle interface; it is freed
        /// here, by ReleaseResources, with the size it was allocated with.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTBestfitCircle* m_pCGDTBestfitCircle;

		private GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection;
	}
}
