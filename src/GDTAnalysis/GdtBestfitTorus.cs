using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// Class definition for constructed bestfit toruss.
	/// </summary>
	[Guid("F85BD0FA-2C7E-41D4-B03A-C1D2194060C7")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	[Description("A constructed bestfit torus object."), CLSCompliant(true)]
	public partial class GdtBestfitTorus : GdtSimpleTorus, IGdtSubFeatures, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// The unmanaged bestfit torus this object wraps.
		/// </summary>
		private unsafe CGDTBestfitTorus* m_pCGDTBestfitTorus;

		/// <summary>
		/// The sub-features of this bestfit torus.
		/// </summary>
		private GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection;

		#region Constructors
		/// <summary>
		/// Constructor assigns the managed objects back pointer to the COM component.
		/// Do not call the constructor directly, use the factory method instead.
		/// </summary>
		public unsafe GdtBestfitTorus()
		{

			// If allocation or native construction throws, the catch below disposes this partly
			// built wrapper and rethrows, so no half-initialised object escapes.
			try
			{
				// Create the unmanaged gdt bestfit torus object.
				CGDTBestfitTorus* pMemory = (CGDTBestfitTorus*)Module1.@new(592ul);
				// If @new returns null, this stays null and the wrapper is built around
				// a null native pointer instead of throwing.
				CGDTBestfitTorus* pTorus = null;
				if (pMemory != null)
				{
					try
					{
						// The 592 bytes allocated above must match the 592 passed to delete below.
						pTorus = Module1.ConstructBestfitTorus(pMemory);
					}
					catch
					{
						// Free the memory if the unmanaged constructor faults.
						Module1.delete(pMemory, 592ul);
						// The memory is already freed here, and m_pCGDTBestfitTorus is not yet
						// assigned. The outer catch's dispose therefore never sees this block.
						// Rethrowing lets that outer cleanup still run.
						throw;
					}
				}
				// The same native object is held twice: typed as the bestfit torus here, and as
				// the simple torus and feature through SetSimpleTorus.
				m_pCGDTBestfitTorus = pTorus;

				// Set the base classes.
				SetSimpleTorus((IGDTSimpleTorus*)pTorus);
			}
			catch
			{
				// Call dispose on the object if it faults within this constructor.
				base.Dispose(true);
				throw;
			}
		}
		#endregion Constructors

		#region GdtBestfitTorusEvalTech
		/// <summary>
		/// The bestfit evaluation type
		/// </summary>
		[Guid("3626C3E4-ADDE-4288-A216-5159DEF1923F")]
		[ComVisible(true)]
		[Description("The method used to evaluate the feature.")]
		public enum GdtBestfitTorusEvalTech
		{
			/// <summary>
			/// These numbers are saved as plain ints under "EvalTech" and cast back on load, so
			/// existing values must keep their numbers.
			/// </summary>
			LeastSquares = 0,
			MinimumCircumscribe = 1,
			MaximumInscribe = 2,
			MinimumSeparation = 3
		}

		/// <summary>
		/// The method used to evaluate the feature.
		/// </summary>
		[Description("The method used to evaluate the feature.")]
		public GdtBestfitTorusEvalTech DesiredComputationTechnique
		{
			get
			{
				unsafe
				{
					return m_pCGDTBestfitTorus != null ? (GdtBestfitTorusEvalTech)m_pCGDTBestfitTorus->DesiredComputationTechnique : GdtBestfitTorusEvalTech.LeastSquares;
				}
			}
			set
			{
				unsafe
				{
					if (m_pCGDTBestfitTorus != null)
						m_pCGDTBestfitTorus->DesiredComputationTechnique = (int)value;
				}
			}
		}

		/// <summary>
		/// The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		public GdtFeatureSolvedAs RequiredSolvedAs
		{
			get
			{
				unsafe
				{
					return m_pCGDTBestfitTorus != null ? (GdtFeatureSolvedAs)m_pCGDTBestfitTorus->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved;
				}
			}
			set
			{
				unsafe
				{
					if (m_pCGDTBestfitTorus != null)
						m_pCGDTBestfitTorus->RequiredSolvedAs = (int)value;
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// This method will compute the actual or nominal rendition of this feature
		/// </summary>
		/// <param name="which">
		/// Either GdtFeatureManaged.GdtActualNominal.FEATURE_ACTUAL or 
		/// GdtFeatureManaged.GdtActualNominal.FEATURE_NOMINAL.  That determines
		/// if this method will evaluate/construct the actual or nominal rendition
		/// of the feature.
		/// </param>
		/// <param name="msgs">
		/// Returns an errors, warnings, or information message objects if the compute
		/// engine returns error messages while evaluating this feature.  This has to
		/// be passed to an engine that derives from ICommandErrorQueue for the message 
		/// to be logged.
		/// </param>
		/// <returns>
		/// TRUE - If the feature is evaluated without error.
		/// FALSE - If the feature was not evaluated due to an error.
		/// </returns>
		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual)."), ComVisible(true)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
		{
			unsafe
			{
				// If the user didn't declare a command error queue, then send NULL to the unmanaged call.
				CCommandErrorQueue* pCCommandErrorQueue;
				// With no msgs the native call gets a null queue, and Update is skipped below.
				if (msgs != null)
					pCCommandErrorQueue = msgs.m_pCCommandErrorQueue;
				else
					pCCommandErrorQueue = (CCommandErrorQueue*)0;

				// Retrieve the command configuration, it may be null.
				CCommandConfiguration* pCCommandConfiguration = null;
				// The configuration is optional; a null pointer is passed when none is set.
				if(m_commandConfiguration != null)
					pCCommandConfiguration = m_commandConfiguration.m_pCCommandConfiguration;

				// Call the IGDTBestfitTorus method.
				bool retVal = Module1.ComputeBestfitTorus((IGDTBestfitTorus*)m_pCGDTBestfitTorus, (GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);

				// Process the messages produced by this operation if the client passed
				// an engine that can handle the messages.
				if (msgs != null)
					msgs.Update();

				// Messages are already copied into msgs before returning, including when retVal is
				// false.
				return retVal;
			}
		}



		/// <summary>
		/// This method will compute the actal or nominal rendition of this feature
		/// </summary>
		/// <param name="which">
		/// Either GdtFeatureManaged.GdtActualNominal.FEATURE_ACTUAL or 
		/// GdtFeatureManaged.GdtActualNominal.FEATURE_NOMINAL.  That determines
		/// if this method will evaluate/construct the actual or nominal rendition
		/// of the feature.
		/// </param>
		/// <returns>
		/// TRUE - If the feature is evaluated without error.
		/// FALSE - If the feature was not evaluated due to an error.
		/// </returns>
		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual)."), ComVisible(true)]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public bool Compute(GdtActualNominal which)
		{
			unsafe
			{
				// Retrieve the command configuration, it may be null.
				CCommandConfiguration* pCCommandConfiguration = null;
				if(m_commandConfiguration != null)
					pCCommandConfiguration = m_commandConfiguration.m_pCCommandConfiguration;

				// This overload passes a null error queue, so any messages from the engine are not
				// collected.
				return Module1.ComputeBestfitTorus((IGDTBestfitTorus*)m_pCGDTBestfitTorus, (GDTActualNominal)which, null, pCCommandConfiguration);
			}
		}
		#endregion

		#region IGdtSubFeatures

		
		/// <summary>
		/// Method to release features referenced by this object.
		/// </summary>
		[ComVisible(false)]
		[Description("Method to release features referenced by this object.")]
		public override void ReleaseFeatureReferences()
		{
			// IGdtSubFeatures method.
			SetSubFeatures(null);
			// Sub-features are cleared first, then the base class releases its own references.
			base.ReleaseFeatureReferences();
		}

		#endregion IGdtSubFeatures

		#region IGdtPersistance

		/// <summary>
		/// The version number of the unmanaged object this component wraps.  This 
		/// is the version of the component, not this managed wrapper.
		/// </summary>
		static int m_version = 1;

		/// <summary>
		/// Returns the version of this class when persisted to a file.
		/// </summary>
		/// <returns>
		/// Persistance version.
		/// </returns>
		[ComVisible(false)]
		public override int GetVersion()
		{
			// If this version is incremented, you must implement
			// this interface's LoadObject method to handle case versions.

			return m_version;
		}
        
		/// <summary>
		/// Returns an ICorpPersistanceList array of string properties used by DynamO to populate
		/// the feature.
		/// </summary>
		/// <returns>
		/// The ICorpPersistanceList array of string persisantance properties.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			// No GdtBestfitTorus specific strings to persist.
			return base.GetStrings();
		}
		/// <summary>
		/// Returns an ICorpPersistanceList array of properties used by DynamO to
		/// recreate the component.
		/// </summary>
		/// <returns>
		/// The ICorpPersistanceList array of persisantance properties.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			// Get the base class integers.
			GdtPersistancePairCollection persistance = base.GetIntegers();

			// Bestfit Torus specific value types to persist.
			persistance.Add(new GdtPersistancePair("EvalTech" , (int)DesiredComputationTechnique));
			// Both enums are written as ints; LoadObject casts them back to the same enum types.
			persistance.Add(new GdtPersistancePair("RequiredSolvedAs", (int)RequiredSolvedAs));
			return persistance;
		}
		/// <summary>
		/// Returns an ICorpPersistanceList array of double properties used by DynamO to
		/// recreate the component.
		/// </summary>
		/// <returns>
		/// The ICorpPersistanceList array of doubles persisantance properties.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			return base.GetDoubles();
		}
		/// <summary>
		/// Returns an ICorpPersistanceList array of feature properties used by DynamO to
		/// recreate the component.
		/// </summary>
		/// <returns>
		/// The ICorpPersistanceList array of feature persisantance properties.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			// No GdtBestfitTorus specific features to persist.
			return base.GetFeatures();
		}
		/// <summary>
		/// Returns an ICorpPersistanceList array of annotation properties used by DynamO to
		/// recreate the component.
		/// </summary>
		/// <returns>
		/// The ICorpPersistanceList array of annotation persisantance properties.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			// No GdtBestfitTorus specific annotations to persist.
			return base.GetAnnotations();
		}
		/// <summary>
		/// Returns an ICorpPersistanceList array of related objects used by DynamO to
		/// recreate the component.
		/// </summary>
		/// <returns>
		/// The ICorpPersistanceList array of related objects.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection list = base.GetRelatedObjects();
			// LoadObject reads this back under the same "SubFeatures" key.
			list.Add(new GdtPersistancePair("SubFeatures", GetSubFeatures()));
			return list;
		}
		/// <summary>
		/// Returns a list of features referenced by this feature.
		/// </summary>
		/// <param name="current">
		/// Users can pass a feature list collection that gets updated with
		/// the list of referenced features selected by this feature.
		/// </param>
		/// <returns>
		/// A ICorpPersistanceList containing the list of features selected by this
		/// feature.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// Send the base class list of selected related objects.
			current = base.ReferencedFeatures(current);

			// Get the features selected by this features datums/sub-features.
			GdtAppliedFeatureCollection subFeatures = GetSubFeatures();
			// GetSubFeatures can return null when none are set, for example after
			// ReleaseFeatureReferences.
			if (subFeatures != null)
				current = subFeatures.ReferencedFeatures(current);

			return current;
		}
		/// <summary>
		/// Returns a list of annotations referenced by this feature.
		/// </summary>
		/// <param name="current">
		/// Users can pass an annotation list collection that gets updated with
		/// the list of referenced annotations selected by this feature.
		/// </param>
		/// <returns>
		/// A ICorpPersistanceList containing the list of annotations selected by this
		/// feature.
		/// </returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			// Send the base class list of selected related objects.
			current = base.ReferencedAnnotations(current);

			// Get the features selected by this features datums/sub-features.
			GdtAppliedFeatureCollection subFeatures = GetSubFeatures();
			if (subFeatures != null)
				current = subFeatures.ReferencedAnnotations(current);
			return current;
		}

		/// <summary>
		/// This method is called when persisting data.  
		/// </summary>
		/// <param name="version"></param>
		/// <param name="integers"></param>
		/// <param name="doubles"></param>
		/// <param name="strings"></param>
		/// <param name="features"></param>
		/// <param name="annotations"></param>
		/// <param name="relatedobjects"></param>
		/// <returns></returns>
		[ComVisible(false)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers,
			GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, 
			GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, 
			GdtPersistancePairCollection relatedobjects)
		{
			// Only an exact match with version 1 loads. Any other version fails before the base
			// class reads anything. If the base load fails, none of the values below are touched.
			if (version != m_version)
				return false;
			if(!base.LoadObject(version, integers, doubles, strings, 
					features, annotations, relatedobjects))
				return false;


			// Load the GdtBestfitTorus specific value types.
			// Load the values type persistance structures.
			int numFound = 0;
			// A missing key leaves the current value unchanged. Names are compared
			// case-sensitively with String.Compare. The scan ends once two matches are counted.
			if (integers != null)
			{
				for (int i = 0; i < integers.Count; i++)
				{
					GdtPersistancePair pair = integers[i];
					if (String.Compare(pair.Name, "EvalTech") == 0)
					{
						numFound++;
						// The (int) unbox requires NamedObject to hold a boxed int; any other type
						// throws InvalidCastException.
						DesiredComputationTechnique = (GdtBestfitTorusEvalTech)(int)pair.NamedObject;
					}
					else if (String.Compare(pair.Name, "RequiredSolvedAs") == 0)
					{
						numFound++;
						RequiredSolvedAs = (GdtFeatureSolvedAs)(int)pair.NamedObject;
					}
					// If we found all of our persistance items, stop looking.
					if (numFound >= 2)
						break;
				}
			}


			// Load the features in priority order.
			numFound = 0;


			// Load the "SubFeatures" sub-feature.
			if (relatedobjects != null)
			{
				// The counter is reset here, so only the first "SubFeatures" entry is applied.
				for (int i = 0; i < relatedobjects.Count; i++)
				{
					GdtPersistancePair pair = relatedobjects[i];
					if (String.Compare(pair.Name, "SubFeatures") == 0)
					{
						numFound++;
						// If the entry is not a GdtAppliedFeatureCollection, "as" yields null,
						// which clears the sub-features.
						SetSubFeatures(pair.NamedObject as GdtAppliedFeatureCollection);
					}
					// If we found all of our persistance items, stop looking.
					if (numFound >= 1)
						break;
				}
			}
			// Returns true even when none of the keys were present.
			return true;
		}


		#endregion IGdtPersistance

		/// <summary>
		/// Override of the to string method.
		/// </summary>
		/// <returns>
		/// A string representation of the instance object.
		/// </returns>
		[Description("A string describing the object type")]
		public override string ToString()
		{
			// The display name comes from the resource table, not from the instance's state.
			return Module1.ResourceString("IDS_BESTFITTORUS");
		}

		#region Destructor
		/// <summary>
		/// Releases everything held by this object.
		/// </summary>
		private void ReleaseAll()
		{
			ReleaseUnmanaged();
		}

		/// <summary>
		/// Releases the native bestfit torus with the 592 bytes it was allocated with.
		/// </summary>
		private unsafe void ReleaseUnmanaged()
		{
			if (m_pCGDTBestfitTorus != null)
			{
				Module1.ReleaseObject(m_pCGDTBestfitTorus, 592ul);
				m_pCGDTBestfitTorus = null;
			}
		}

		/// <summary>
		/// Calls the ManagedGDTBestfitTorus destructor method which will release
		/// all the resources held on behalf of the managed class methods.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose(bool fDisposing)
		{
			// The disposing path runs ReleaseAll and the finalizer path only ReleaseUnmanaged.
			// base.Dispose runs in finally either way, so a throw in the release step still
			// reaches the base cleanup.
			if (fDisposing)
			{
				// Cleanup managed resources
				try
				{
					// Cleanup unmanaged resources
					ReleaseAll();
				}
				finally
				{

					// Execute base dispose
					base.Dispose(true);
				}
			}
			else
			{
				// Cleanup unmanaged resources
				try
				{
					ReleaseUnmanaged();
				}
				finally
				{
					// Execute base dispose
					base.Dispose(false);
				}

			}

		}
		#endregion Destructor

	}
}
