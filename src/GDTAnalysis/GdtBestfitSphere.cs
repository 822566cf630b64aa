/*
 * Wraps a native best-fit sphere object that the constructor allocates and hands to the
 * GdtSimpleSphere base through SetSimpleSphere, so the base and this class work on one native
 * instance. The evaluation technique and the required solved-as geometry are read and written
 * directly through the native pointer. Compute passes that pointer, the chosen rendition, an
 * optional error queue and the inherited command configuration to the native compute. Persistance
 * extends each base collection: it adds two integers and a SubFeatures related object on save, and
 * LoadObject reads them back after the base has loaded. Dispose releases the native object once
 * and then lets the base dispose.
 */
using System.Runtime.CompilerServices;
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using MidaVex.GdtAnalysis;
namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A constructed bestfit sphere object.
    /// </summary>
	[Guid("95223DEB-9C34-47BC-8BF0-AF6EB01A4BEB")]
	[Description("A constructed bestfit sphere object.")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
	public partial class GdtBestfitSphere : MidaVex.GdtAnalysis.GdtSimpleSphere,
							MidaVex.GdtAnalysis.IGdtSubFeatures,  
							System.ICloneable,
							MidaVex.GdtAnalysis.IGdtPersistance
	{
		/// <summary>
		/// Format version returned by GetVersion; LoadObject rejects any other value before
		/// touching the base or any pair.
		/// </summary>
		private static int m_version=1;
		/// <summary>
		/// Native object owned by this instance; it is null when allocation returned null or after
		/// ReleaseNativeResources, and every accessor here checks for null before dereferencing it.
		/// </summary>
		unsafe global::GDTAnalysis.CGDTBestfitSphere* m_pCGDTBestfitSphere;
		MidaVex.GdtAnalysis.GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection = null;
		/// <summary>
		/// Values are cast to int when written to the native object and when saved under EvalTech,
		/// so each number must match the native meaning and stay fixed for data already saved.
		/// </summary>
		[Guid("0AE6A05E-ECD7-43CB-B70A-EC055749593A")]
        [ComVisible(true)]
        [Description("The method used to evaluate the feature.")]
		public enum GdtBestfitSphereEvalTech
		{
            /// <summary>
            /// Least squares technique.
            /// </summary>
			LeastSquares=0,
            /// <summary>
            /// Minimum Circumscribe technique.
            /// </summary>
			MinimumCircumscribe=1,
            /// <summary>
            /// Maximum inscribe technique.
            /// </summary>
			MaximumInscribe=2,
            /// <summary>
            /// Minimum separation technique.
            /// </summary>
			MinimumSeparation=3
		}
        /// <summary>
        /// Constructor
        /// </summary>
		public unsafe GdtBestfitSphere()
		{
			// If allocation, construction or SetSimpleSphere throws, the base part is disposed and
			// the exception is rethrown.
			try
			{
				// Raw 640-byte block; the same size is passed wherever it is freed.
				global::GDTAnalysis.CGDTBestfitSphere* pMemory = (global::GDTAnalysis.CGDTBestfitSphere*)Module1.@new(640);
				bool constructed = false;
				// constructed stays false only if Construct throws, and then the finally block
				// returns the raw block.
				try
				{
					// A null allocation leaves the pointer null, and the properties then fall back
					// to their defaults.
					m_pCGDTBestfitSphere = (pMemory != null)
                                                    ? global::GDTAnalysis.CGDTBestfitSphere.Construct(pMemory)
                                                    : (global::GDTAnalysis.CGDTBestfitSphere*)0;
					constructed = true;
				}
				finally
				{
					if (!constructed)
						Module1.delete(pMemory, 640);
				}
				// Gives the base class the same native object, viewed through its simple-sphere
				// interface.
				SetSimpleSphere((global::GDTAnalysis.IGDTSimpleSphere*)m_pCGDTBestfitSphere);
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}
        [Description("The method used to evaluate the feature.")]
        public unsafe GdtBestfitSphereEvalTech DesiredComputationTechnique
        {
            get
            {
                // With no native object the getter reports LeastSquares, the enum's zero value.
                return m_pCGDTBestfitSphere != null ? (GdtBestfitSphereEvalTech)m_pCGDTBestfitSphere->DesiredComputationTechnique : GdtBestfitSphereEvalTech.LeastSquares;
            }
            set
            {
                // Writes are dropped without error when there is no native object.
                if (m_pCGDTBestfitSphere != null)
                    m_pCGDTBestfitSphere->DesiredComputationTechnique = (int)value;
            }
        }
        [Description("The geometry the feature is required to be solved as.")]
        public unsafe GdtFeature.GdtFeatureSolvedAs RequiredSolvedAs
        {
            get
            {
                // Reports NotSolved when there is no native object; the setter likewise ignores
                // writes in that case.
                return m_pCGDTBestfitSphere != null ? (GdtFeature.GdtFeatureSolvedAs)m_pCGDTBestfitSphere->RequiredSolvedAs : GdtFeature.GdtFeatureSolvedAs.NotSolved;
            }
            set
            {
                if (m_pCGDTBestfitSphere != null)
                    m_pCGDTBestfitSphere->RequiredSolvedAs = (int)value;
            }
        }
        /// <summary>
        /// Computes the actual or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return:MarshalAs(UnmanagedType.VariantBool)]
        public unsafe bool Compute(MidaVex.GdtAnalysis.GdtActualNominal which,
                  MidaVex.GdtAnalysis.CommandErrorMessageCollection msgs
                     )
        {
            // A null msgs becomes a null queue, so the native compute runs without collecting
            // errors.
            global::GDTAnalysis.CCommandErrorQueue* pErrors = msgs is null? (global::GDTAnalysis.CCommandErrorQueue*) 0 : msgs.m_pCCommandErrorQueue;                                
            // The configuration comes from the inherited m_commandConfiguration field; null is
            // passed when it is unset.
            global::GDTAnalysis.CCommandConfiguration* pCCommandConfiguration = m_commandConfiguration == null ? (global::GDTAnalysis.CCommandConfiguration*)0 : m_commandConfiguration.m_pCCommandConfiguration;
            // The rendition is converted through int, so GdtActualNominal and the native
            // GDTActualNominal must share numeric values.
            bool r = global::GDTAnalysis.CGDTBestfitSphere.Compute((global::GDTAnalysis.IGDTBestfitSphere*)(m_pCGDTBestfitSphere),( global::GDTAnalysis.GDTActualNominal) (int)(which),  pErrors, pCCommandConfiguration);
            // Update is called only after the native compute has finished with the queue, and only
            // when a collection was passed.
            if (msgs !=null)
                msgs.Update();
            return r;
        }
        /// <summary>
        /// Computes the actal or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        [return:MarshalAs(UnmanagedType.VariantBool)]
        public unsafe bool Compute(MidaVex.GdtAnalysis.GdtActualNominal which)
        {
            global::GDTAnalysis.CCommandConfiguration* pCCommandConfiguration = m_commandConfiguration == null ? (global::GDTAnalysis.CCommandConfiguration*)0 : m_commandConfiguration.m_pCCommandConfiguration;
            // The same native call as the overload above, but with a null error queue.
            var r = global::GDTAnalysis.CGDTBestfitSphere.Compute((global::GDTAnalysis.IGDTBestfitSphere*)(m_pCGDTBestfitSphere), (global::GDTAnalysis.GDTActualNominal)(int)(which), (global::GDTAnalysis.CCommandErrorQueue*)0, pCCommandConfiguration);                                                               
            return r;           
        }
        /// <summary>
        /// Method to release features referenced by this object.
        /// </summary>
		[ComVisible(false)]
		[Description("Method to release features referenced by this object.")]
		public override void ReleaseFeatureReferences(  )
		{
           
            // Clears this layer's sub-feature references before the base releases its own.
            SetSubFeatures(null); 

			base.ReleaseFeatureReferences();
		}

		[ComVisible(false)]
        public override int GetVersion()
		{
			return m_version;
		}
		[ComVisible(false)]
        public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetStrings()
		{
			MidaVex.GdtAnalysis.GdtPersistancePairCollection strings = base.GetStrings();
			return strings;
		}

		[ComVisible(false)]
        public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetIntegers()
		{
			MidaVex.GdtAnalysis.GdtPersistancePairCollection integers = base.GetIntegers();

			// Boxed as an int under EvalTech; LoadObject looks for exactly this name and unboxes
			// it as int.
			ValueType iEvalTech = (int)(DesiredComputationTechnique);
			MidaVex.GdtAnalysis.GdtPersistancePair EvalTech = new MidaVex.GdtAnalysis.GdtPersistancePair("EvalTech", iEvalTech);
			integers.Add(EvalTech);
			
			ValueType iRosa = (int)(RequiredSolvedAs);
			MidaVex.GdtAnalysis.GdtPersistancePair rosaPair = new MidaVex.GdtAnalysis.GdtPersistancePair("RequiredSolvedAs", iRosa);
			integers.Add(rosaPair);

			return integers;
		}
		[ComVisible(false)]
        public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetDoubles()
		{
			MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles = base.GetDoubles();
			return doubles;
		}

		[ComVisible(false)]
        public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetFeatures()
		{
			MidaVex.GdtAnalysis.GdtPersistancePairCollection features = base.GetFeatures();
			return features;
		}

		[ComVisible(false)]
        public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetAnnotations()
		{
			MidaVex.GdtAnalysis.GdtPersistancePairCollection annotations = base.GetAnnotations();
			return annotations;
		}

		[ComVisible(false)]
        public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects()
		{
			MidaVex.GdtAnalysis.GdtPersistancePairCollection relatedobjects = base.GetRelatedObjects();

 			// The pair is added even when GetSubFeatures returns null, so saved data from this
 			// method always has a SubFeatures entry.
 			MidaVex.GdtAnalysis.GdtPersistancePair wrSubFeatures=new MidaVex.GdtAnalysis.GdtPersistancePair("SubFeatures",GetSubFeatures());
			relatedobjects.Add(wrSubFeatures);

			return relatedobjects;
		}

		[ComVisible(false)]
        public override MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures(MidaVex.GdtAnalysis.GdtPersistancePairCollection current)
		{
			// The base result is taken first and then handed to the sub-features, and each step
			// returns the collection that the next step extends.
			current = base.ReferencedFeatures(current);
			MidaVex.GdtAnalysis.GdtAppliedFeatureCollection wrSubFeatures = GetSubFeatures() ;
			if (wrSubFeatures != null)
			{
				current = wrSubFeatures.ReferencedFeatures(current);
			}
			return current;
		}

		[ComVisible(false)]
        public override MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(MidaVex.GdtAnalysis.GdtPersistancePairCollection current)
		{
			// The same chaining as ReferencedFeatures, applied to annotations.
			current = base.ReferencedAnnotations(current);
			MidaVex.GdtAnalysis.GdtAppliedFeatureCollection wrSubFeatures = GetSubFeatures() ;
			if (wrSubFeatures != null)
			{
				current = wrSubFeatures.ReferencedAnnotations(current);
			}
			return current;
		}

		[ComVisible(false)]
		[return:MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(
                                int version,
								MidaVex.GdtAnalysis.GdtPersistancePairCollection integers,
								MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles,
								MidaVex.GdtAnalysis.GdtPersistancePairCollection strings,
								MidaVex.GdtAnalysis.GdtPersistancePairCollection features,
								MidaVex.GdtAnalysis.GdtPersistancePairCollection annotations,
								MidaVex.GdtAnalysis.GdtPersistancePairCollection relatedobjects	
						  )
		{
			// A version mismatch returns false before the base loads, so nothing changes.
			if (version != m_version)
				return false;
			// Base state is restored first; if that fails, this class loads nothing more.
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				return false;

			// count tallies matches, not distinct names, and stops the scan at two, so two
			// EvalTech pairs end the loop before a later RequiredSolvedAs is read.
			int count = 0;
			if (integers!=null)
			{
				for (int i=0; i<integers.Count; i++)
				{
					MidaVex.GdtAnalysis.GdtPersistancePair pair = integers[i];
					if (pair.Name.CompareTo("EvalTech")==0)
					{
						count++;
						// The stored value is unboxed as int, so any other boxed type throws
						// InvalidCastException; a name that never appears leaves the current
						// setting as it is.
						DesiredComputationTechnique = (MidaVex.GdtAnalysis.GdtBestfitSphere.GdtBestfitSphereEvalTech)(int)(pair.NamedObject);
					}
					else if (pair.Name.CompareTo("RequiredSolvedAs")==0)
					{
						count++;
						RequiredSolvedAs = (MidaVex.GdtAnalysis.GdtFeature.GdtFeatureSolvedAs)(int)(pair.NamedObject);
					}
					if(count >= 2)
						break;
				}
			}

			// Only the first SubFeatures pair is used.
			count = 0;
			if (relatedobjects != null)
			{
				for(int i=0; i<relatedobjects.Count; i++)
				{
					MidaVex.GdtAnalysis.GdtPersistancePair pair = relatedobjects[i];
					if (pair.Name.CompareTo("SubFeatures")==0)
					{
						count++;
                        // The as cast yields null for any other object type, and that clears the
                        // sub-features.
                        SetSubFeatures(  pair.NamedObject as MidaVex.GdtAnalysis.GdtAppliedFeatureCollection);
					}
					if(count >= 1)
						break;
				}
			}
			// Returns true even when none of the keys were present, because missing values keep
			// their current state.
			return true;
		}
        /// <summary>
        /// A string describing the object type
        /// </summary>
        [Description("A string describing the object type")]
		public override string ToString()
		{
            // The text comes from the IDS_BESTFITSPHERE resource and does not depend on the
            // sphere's values.
            return Module1.ResourceString("IDS_BESTFITSPHERE");
		}

		#region Disposable

		private void DisposeManagedResources()
		{
		ReleaseNativeResources();
		}
		private unsafe void ReleaseNativeResources()
		{
			// The size must equal the 640 bytes allocated in the constructor.
			if (m_pCGDTBestfitSphere != null)
			{
				// The pointer is nulled after release, so a later Dispose or finalizer call skips
				// this block.
				Module1.ReleaseObject(m_pCGDTBestfitSphere, 640);
				m_pCGDTBestfitSphere = null;
			}
		}
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
				// Both branches release the native object and then call the base Dispose with the
				// same flag; the finally blocks run the base even if the release throws.
				if(disposing)
				{
					try
					{
						DisposeManagedResources();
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
						ReleaseNativeResources();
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
