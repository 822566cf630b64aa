using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// Class definition for centroid points.
	/// </summary>
	[Guid("9D5B5487-744D-4988-AC5C-C3A6241A76C4")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[ComVisible(true)]
	[Description("A centriod point feature object."), CLSCompliant(true)]
	public partial class GdtCentroidPoint : GdtSimplePoint, IConstructPoints, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// The unmanaged centroid point this object wraps.
		/// </summary>
		private unsafe CGDTCentroidPoint* m_pCGDTCentroidPoint;

		/// <summary>
		/// The feature the centroid point is constructed from.
		/// </summary>
		private GdtAppliedFeature m_pGdtAppliedFeature;
    
		#region Constructors
		/// <summary>
		/// Constructor assigns the managed objects back pointer to the COM component.
		/// Do not call the constructor directly, use the factory method instead.
		/// </summary>
		public unsafe GdtCentroidPoint()
		{

			// If allocation or native construction throws, the wrapper is disposed and the
			// exception rethrown, so a half-built object is never returned.
			try
			{
				// Create the unmanaged gdt centroid point object.
				CGDTCentroidPoint* pMemory = (CGDTCentroidPoint*)Module1.@new(400ul);
				// A null result from @new leaves this null. The wrapper is then built
				// around a null native pointer rather than failing.
				CGDTCentroidPoint* pPoint = null;
				if (pMemory != null)
				{
					try
					{
						// The 400 bytes allocated must match the size passed to delete below.
						pPoint = Module1.ConstructCentroidPoint(pMemory);
					}
					catch
					{
						// Free the memory if the unmanaged constructor faults.
						Module1.delete(pMemory, 400ul);
						// m_pCGDTCentroidPoint is not assigned yet, so the outer dispose cannot
						// reach this memory. It is freed here, and rethrowing still runs the outer
						// cleanup.
						throw;
					}
				}
				// The same native object is stored here as a centroid point and passed to the base
				// classes as a simple point.
				m_pCGDTCentroidPoint = pPoint;

				// Set the base classes.
				SetSimplePoint((IGDTSimplePoint*)pPoint);
			}
			catch
			{
				// Call dispose on the object if it faults within this constructor.
				base.Dispose(true);
				throw;
			}
		}
		#endregion Constructors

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
				// A null msgs sends a null queue to the engine and skips Update below.
				if (msgs != null)
					pCCommandErrorQueue = msgs.m_pCCommandErrorQueue;
				else
					pCCommandErrorQueue = (CCommandErrorQueue*)0;

				// Retrieve the command configuration, it may be null.
				CCommandConfiguration* pCCommandConfiguration = null;
				// The configuration is optional; without one a null pointer is passed.
				if(m_commandConfiguration != null)
					pCCommandConfiguration = m_commandConfiguration.m_pCCommandConfiguration;

				// The native result is returned unchanged; messages are copied into msgs first,
				// even on failure.
				bool retVal = Module1.ComputeCentroidPoint((IGDTCentroidPoint*)m_pCGDTCentroidPoint, (GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);

				// Process the messages produced by this operation if the client passed
				// an engine that can handle the messages.
				if (msgs != null)
					msgs.Update();

				// true means the feature was evaluated without error; false means the engine
				// reported an error.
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

				// Passing a null queue means engine messages are dropped in this overload.
				return Module1.ComputeCentroidPoint((IGDTCentroidPoint*)m_pCGDTCentroidPoint, (GDTActualNominal)which, null, pCCommandConfiguration);
			}
		}
		#endregion

		/// <summary>
		/// Sets the feature the centroid point is constructed from.
		/// </summary>
		[Description("Method to set the point feature.")]
		public unsafe void SetPointFeature(GdtAppliedFeature feature)
		{
			m_pGdtAppliedFeature = feature;
			if (m_pCGDTCentroidPoint != null)
				m_pCGDTCentroidPoint->SetPointFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
		}

		/// <summary>
		/// Returns the feature the centroid point is constructed from.
		/// </summary>
		[Description("Method to get the point feature.")]
		public GdtAppliedFeature GetPointFeature()
		{
			return m_pGdtAppliedFeature;
		}

		#region IGdtSubFeatures

		
		/// <summary>
		/// Method to release features referenced by this object.
		/// </summary>
		[ComVisible(false)]
		[Description("Method to release features referenced by this object.")]
		public override void ReleaseFeatureReferences()
		{
			// The point feature is cleared before the base class releases its own references.
			SetPointFeature(null);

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
			// No Centroid Point specific strings to persist.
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

			// No Centroid Point specific value types to persist.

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
			// No Centroid Point specific doubles to persist.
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
			// No Centroid Point specific features to persist.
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
			// No Centroid Point specific annotations to persist.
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
			// LoadObject restores this under the same "PointFeature" key. The value may be null
			// when no feature is set.
			list.Add(new GdtPersistancePair("PointFeature", GetPointFeature()));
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

			// Get the central object for this centroid point.
			GdtAppliedFeature m_pCentralObject = m_pGdtAppliedFeature;
			// This reads the field directly rather than calling GetPointFeature. A null field adds
			// nothing to the list.
			if (m_pCentralObject != null)
				current = m_pCentralObject.ReferencedFeatures(current);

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

			// Get the central object for this centroid point.
			GdtAppliedFeature m_pCentralObject = m_pGdtAppliedFeature;
			// A null source feature leaves the list as the base class returned it.
			if (m_pCentralObject != null)
				current = m_pCentralObject.ReferencedAnnotations(current);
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
			// Only version 1 is accepted. A mismatch, or a failed base load, returns false before
			// the point feature is set.
			if (version != m_version)
				return false;
			if(!base.LoadObject(version, integers, doubles, strings, 
					features, annotations, relatedobjects))
				return false;


			// Load the features in priority order.
			int numFound = 0;


			// Load the "PointFeature" sub-feature.
			if (relatedobjects != null)
			{
				// Only the first "PointFeature" entry is applied. The loop stops after one match,
				// and keys are compared case-sensitively.
				for (int i = 0; i < relatedobjects.Count; i++)
				{
					GdtPersistancePair pair = relatedobjects[i];
					if (String.Compare(pair.Name, "PointFeature") == 0)
					{
						numFound++;
						// A value that is not a GdtAppliedFeature becomes null through "as", which
						// clears the point feature.
						SetPointFeature(pair.NamedObject as GdtAppliedFeature);
					}
					// If we found all of our persistance items, stop looking.
					if (numFound >= 1)
						break;
				}
			}
			// A missing "PointFeature" entry still counts as a successful load and leaves the
			// current feature unchanged.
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
			// The text comes from the resource table and is the same for every instance.
			return Module1.ResourceString("IDS_CENTROIDPOINT");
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
		/// Releases the native centroid point with the 400 bytes it was allocated with.
		/// </summary>
		private unsafe void ReleaseUnmanaged()
		{
			if (m_pCGDTCentroidPoint != null)
			{
				Module1.ReleaseObject(m_pCGDTCentroidPoint, 400ul);
				m_pCGDTCentroidPoint = null;
			}
		}

		/// <summary>
		/// Calls the ManagedGDTCentroidPoint destructor method which will release
		/// all the resources held on behalf of the managed class methods.
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose(bool fDisposing)
		{
			// Disposing runs ReleaseAll, and the finalizer path only ReleaseUnmanaged. The base
			// dispose sits in finally, so it runs even if the release throws.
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
