using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Resources;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// The constructed best fit closed slot is used to compute the best fit closed slot to a set of points.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[CLSCompliant(true), Description("A constructed bestfit closed slot object.")]
	[ComVisible(true)]
	[Guid("A3155E5E-BAD7-4BB5-A75D-88749685027A")]
	public partial class GdtBestfitClosedSlot : GdtSimpleClosedSlot, IConstructPoints, IGdtSubFeatures, System.ICloneable, IGdtPersistance
	{
		// initialized by constructor, released by FinalizeNative with the size it was allocated with.
		private unsafe CGDTBestfitClosedSlot* pCGDTBestfitClosedSlot;

		private GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection;

		/// <summary>
		/// This constructor fires up the object assuming the closed slot end default is round.
		/// </summary>
		public unsafe GdtBestfitClosedSlot()
		{
			// The native object is shared with the base class through its closed slot interface,
			// and released by FinalizeNative.
			try
			{
				CGDTBestfitClosedSlot* pMemory = (CGDTBestfitClosedSlot*)Module1.@new(1128ul);
				try
				{
					pCGDTBestfitClosedSlot = (pMemory != null) ? Module1.ConstructBestfitClosedSlot(pMemory) : null;
				}
				catch
				{
					// The size must match the allocation above.
					Module1.delete(pMemory, 1128ul);
					throw;
				}
				SetSimpleClosedSlot((IGDTSimpleClosedSlot*)pCGDTBestfitClosedSlot);
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		} // constructor

		/// <summary>
		/// The method used to evaluate the feature.
		/// </summary>
		[ComVisible(true)]
		[Guid("17CC760D-8E3A-46B2-A1D9-089C4D2D7585")]
		[Description("The method used to evaluate the feature.")]
		public enum GdtBestfitClosedSlotEvalTech
		{
			/// <summary>
			/// The computation technique
			/// </summary>
			LeastSquares,
		}

		/// <summary>
		/// The method used to evaluate the feature.
		/// </summary>
		[Description("The method used to evaluate the feature.")]
		public unsafe GdtBestfitClosedSlotEvalTech DesiredComputationTechnique
		{
			get
			{
				return (pCGDTBestfitClosedSlot != null) ? (GdtBestfitClosedSlotEvalTech)pCGDTBestfitClosedSlot->DesiredComputationTechnique : GdtBestfitClosedSlotEvalTech.LeastSquares;
			}
			set
			{
				if (pCGDTBestfitClosedSlot != null)
				{
					pCGDTBestfitClosedSlot->DesiredComputationTechnique = (int)value;
				}
			}
		}

		/// <summary>
		/// The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeature.GdtFeatureSolvedAs RequiredSolvedAs
		{
			get
			{
				return (pCGDTBestfitClosedSlot != null) ? (GdtFeature.GdtFeatureSolvedAs)pCGDTBestfitClosedSlot->RequiredSolvedAs : GdtFeature.GdtFeatureSolvedAs.NotSolved;
			}
			set
			{
				if (pCGDTBestfitClosedSlot != null)
				{
					pCGDTBestfitClosedSlot->RequiredSolvedAs = (int)value;
				}
			}
		}

		/// <summary>
		/// Computes the actual or nominal rendition of the closed slot. Will attempt to update
		/// the UI with all of the input and constructed feautures.
		/// </summary>
		/// <param name="which">Actual or nominal.</param>
		/// <param name="msgs">Command Error collection.</param>
		/// <returns>Return true on success, false otherwise.</returns>
		/// <earlybind>bool IGDTBestfitClosedSlot::Compute(enum GdtActualNominal, CCommandQueue*, CCommandConfiguration*).</earlybind>
		/// <latebind>bool CGDTBestfitClosedSlot compute.</latebind>
		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
		{
			CCommandConfiguration* cfg;
			// Without a command configuration, the native compute receives a null configuration.
			CommandConfiguration cCommandConfiguration = m_commandConfiguration;
			if (cCommandConfiguration != null)
			{
				cfg = cCommandConfiguration.m_pCCommandConfiguration;
			}
			else
			{
				cfg = null;
			}

			CCommandErrorQueue* pErrors;
			if (msgs != null)
			{
				pErrors = msgs.m_pCCommandErrorQueue;
			}
			else
			{
				pErrors = null;
			}

			// The managed enum is cast through its number, so GdtActualNominal and
			// GDTActualNominal must keep the same values.
			bool retval = pCGDTBestfitClosedSlot->compute((GDTActualNominal)which,pErrors,cfg);
			if (msgs != null)
			{
				// Called after the native compute so that msgs reflects whatever the native call
				// queued into its error queue.
				msgs.Update();
			}

			return retval;
		} // Compute

		/// <summary>
		/// Computes the actual or nominal rendition of the closed slot. Will attempt to update
		/// the UI with all of the input and constructed feautures.
		/// </summary>
		/// <param name="which">Actual or nominal.</param>
		/// <returns>Return true on success, false otherwise.</returns>
		/// <earlybind>bool IGDTBestfitClosedSlot::Compute(enum GdtActualNominal, CCommandQueue*, CCommandConfiguration * ).</earlybind>
		/// <latebind>bool CGDTBestfitClosedSlot compute.</latebind>
		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe bool Compute(GdtActualNominal which)
		{
			CCommandConfiguration* cfg;
			CommandConfiguration cCommandConfiguration = m_commandConfiguration;
			if (cCommandConfiguration != null)
			{
				cfg = cCommandConfiguration.m_pCCommandConfiguration;
			}
			else
			{
				cfg = null;
			}
			// This overload passes no error queue, so errors raised by the computation are not
			// collected.
			return pCGDTBestfitClosedSlot->compute((GDTActualNominal)which, null, cfg);
		} // Compute

		/// <summary>
		/// Releases the references to the feature this geometry references.
		/// </summary>
		/// <returns>Nothing.</returns>
		[Description("Method to release features referenced by this object.")]
		[ComVisible(false)]
		public override void ReleaseFeatureReferences()
		{
			// Sub features are cleared before the base class releases its own references.
			SetSubFeatures(null);
			
			/// call base object release     
			base.ReleaseFeatureReferences();
		} // ReleaseFeatureReferences

		/// <summary>
		/// The same version number is passed on to base.LoadObject. This value and the base class
		/// version have to stay equal, or every load fails.
		/// </summary>
		static int m_version = 1;

		/// <summary>
		/// Returns the version number for this object.
		/// </summary>
		/// <returns>Return the version number for this feature.</returns>
		[ComVisible(false)]
		public override int GetVersion()
		{
			return m_version;
		} // GetVersion

		/// <summary>
		/// Return the strings to persist for the feature 
		/// </summary>
		/// <returns>Return the strings to persist.</returns>
		[ComVisible(false)]
		public override GdtAnalysis.GdtPersistancePairCollection GetStrings()
		{
			return base.GetStrings();
		}

		/// <summary>
		/// Returns the integers to persist for the feature
		/// </summary>
		/// <returns>Returns the integers to persist.</returns>
		[ComVisible(false)]
		public override GdtAnalysis.GdtPersistancePairCollection GetIntegers()
		{
			GdtAnalysis.GdtPersistancePairCollection retval = base.GetIntegers();
			// These entries are appended after the base class integers. The key names must match
			// the ones LoadObject looks for.
			object obj = (int)DesiredComputationTechnique;
			retval.Add(new GdtAnalysis.GdtPersistancePair("EvalTech", obj));
			obj = (int)RequiredSolvedAs;
			retval.Add(new GdtAnalysis.GdtPersistancePair("RequiredSolvedAs", obj));
			return retval;
		}

		/// <summary>
		/// Retuns the doubles to persist for the object.
		/// </summary>
		/// <returns>Returns the doubles to persist</returns>
		[ComVisible(false)]
		public override GdtAnalysis.GdtPersistancePairCollection GetDoubles()
		{
			return base.GetDoubles();
		}

		/// <summary>
		/// No-op for this object type, check on our base class.
		/// </summary>
		/// <returns>Returns the features persisted, our base class.</returns>
		[ComVisible(false)]
		public override GdtAnalysis.GdtPersistancePairCollection GetFeatures()
		{
			return base.GetFeatures();
		}

		/// <summary>
		/// Returns the annotations to persist.
		/// </summary>
		/// <returns>Annotations to persist, as given by our base class.</returns>
		[ComVisible(false)]
		public override GdtAnalysis.GdtPersistancePairCollection GetAnnotations()
		{
			return base.GetAnnotations();
		}

		/// <summary>
		/// Return the related objects to persis. This object adds and sub features.
		/// </summary>
		/// <returns>Return the related objects persisted.</returns>
		[ComVisible(false)]
		public override GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtAnalysis.GdtPersistancePairCollection retval = base.GetRelatedObjects();
			// The collection is stored as the object itself under "SubFeatures" and restored
			// through SetSubFeatures.
			retval.Add(new GdtAnalysis.GdtPersistancePair("SubFeatures", GetSubFeatures()));
			return retval;
		}

		/// <summary>
		/// Add references to any features this feature references.
		/// </summary>
		/// <param name="current">The current referenced features.</param>
		/// <returns>The referenced features.</returns>
		[ComVisible(false)]
		public override GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures(GdtAnalysis.GdtPersistancePairCollection current)
		{
			// Base references are gathered first, then those of the sub features when any are set.
			current = base.ReferencedFeatures (current);
			GdtAppliedFeatureCollection subfeatures;
			subfeatures = GetSubFeatures();
			if (subfeatures != null)
			{
				current = subfeatures.ReferencedFeatures(current);
			}
			return current;
		}

		/// <summary>
		/// Add any referenced annotations.
		/// </summary>
		/// <param name="current">The current list of annotations.</param>
		/// <returns>The list of annotations.</returns>
		[ComVisible(false)]
		public override GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(GdtAnalysis.GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations (current);
			GdtAppliedFeatureCollection subfeatures;
			subfeatures = GetSubFeatures();
			if (subfeatures != null)
			{
				current = subfeatures.ReferencedAnnotations(current);
			}
			return current;
		}

		/// <summary>
		/// Load the feature from persisted data this object.  Do the parts delegated to the base object
		/// first.
		/// </summary>
		/// <param name="version">The version used to persist this object.</param>
		/// <param name="integers">The integers used to persist this object.</param>
		/// <param name="doubles">The doubles used to persist this object.</param>
		/// <param name="strings">The strings used to persist this object.</param>
		/// <param name="features">The features used to persist this object.</param>
		/// <param name="annotations">The annotations used to persist this object.</param>
		/// <param name="relatedobjects">The related objects used to persist this object.</param>
		/// <returns>Returns true on success, false otherwise.</returns>
		[ComVisible(false)]
		public override bool LoadObject(int version, GdtAnalysis.GdtPersistancePairCollection integers,GdtAnalysis.GdtPersistancePairCollection doubles,GdtAnalysis.GdtPersistancePairCollection strings,GdtAnalysis.GdtPersistancePairCollection features,GdtAnalysis.GdtPersistancePairCollection annotations,GdtAnalysis.GdtPersistancePairCollection relatedobjects)
		{
			/// you cannot load a different version
			if (version != m_version)
			{
				return false;
			}

			/// load up anything from our base class.
			if (base.LoadObject(version,integers,doubles,strings,features,annotations,relatedobjects) == false)
			{
				return false;
			}

			int nFound = 0;
			int i,j;

			/// load any saved parameters.
			j = 0;
			// Scanning stops once both keys are found. A repeated key also counts, which can end
			// the scan before the other key is seen.
			while(integers != null && (j < integers.Count))
			{
				GdtAnalysis.GdtPersistancePair pObject = integers[j];
				if (0 == pObject.Name.CompareTo("EvalTech"))
				{
					nFound++;
					// Both values must unbox as int, and neither is range checked against its
					// enum.
					DesiredComputationTechnique = (GdtBestfitClosedSlotEvalTech)((int)pObject.NamedObject);
				}
				else if (0 == pObject.Name.CompareTo("RequiredSolvedAs"))
				{
					nFound++;
					RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs)((int)pObject.NamedObject);
				}
				j++;
				if (nFound >= 2) break;
			}

			/// the related objects that need to be turned over.
			nFound = 0;
			i = 0;
			while(relatedobjects != null && (i < relatedobjects.Count))
			{
				GdtAnalysis.GdtPersistancePair pObject = relatedobjects[i];
				if (0 == pObject.Name.CompareTo("SubFeatures"))
				{
					nFound++;
					// as gives null for any other object type, so such an entry clears the sub
					// features.
					SetSubFeatures(pObject.NamedObject as GdtAppliedFeatureCollection);
				}
				i++;
				if (nFound >= 1) break;
			}

			// Missing entries leave the current technique, solved-as setting and sub features as
			// they were, and the method still returns true.
			return true;
		} // LoadObject
		[Description("A string describing the object type")]
		public override string ToString()
		{
			return Module1.ResourceString("IDS_BESTFITCLOSEDSLOT");
		}


		private void Dispose()
		{
			FinalizeNative();
		}

		/// <summary>
		/// Releases the native closed slot with the size it was allocated with.
		/// </summary>
		private unsafe void FinalizeNative()
		{
			if (pCGDTBestfitClosedSlot != null)
			{
				Module1.ReleaseObject(pCGDTBestfitClosedSlot, 1128ul);
				pCGDTBestfitClosedSlot = null;
			}
		}

		/// <summary>
		/// The inherited disposer.
		/// </summary>
		/// <param name="disposing"></param>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// check if attempting to dispose of the geometry
			if (disposing == true)
			{
				/// explicity (user) disposing of feature, call appropriate dispose
				try 
				{
					// As in the geometry class, both paths end in FinalizeNative, and the finally
					// keeps base.Dispose running even if that throws.
					Dispose();
				}
				finally
				{
					/// call base object release method
					base.Dispose(disposing);
				}
			}
			else
			{
				/// garbase collecgted disposing of feature, call appropriate dispose
				try 
				{
					FinalizeNative();
				} 
				finally 
				{
					/// call base object release method
					base.Dispose(disposing);
				}
			}
		} // Dispose
	}
}
