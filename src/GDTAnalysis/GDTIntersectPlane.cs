using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using GDTAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A constructed intersect plane feature object.
	/// </summary>
	[ComVisible(true)]
	[Guid("6CFE8618-A606-424A-9EB3-14F7DE525116")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[CLSCompliant(true)]
	[Description("A constructed intersect plane feature object.")]
	public partial class GdtIntersectPlane : GdtSimplePlane
		,IConstructPoints
		,ICloneable
		,IGdtPersistance
	{
		/// <summary>
		/// Points at the same native object that the constructor hands to the base class as its
		/// simple plane.
		/// </summary>
		unsafe private CGDTIntersectPlane * m_pCGDTIntersectPlane;
		private GdtAppliedFeature m_pGdtAppliedFeature1;
		private GdtAppliedFeature m_pGdtAppliedFeature2;

		unsafe public GdtIntersectPlane()
		{
			try
			{
                // If creation or the hand-off to the base throws, the catch below runs the base
                // disposal before rethrowing, so the caller never receives a partly built object.
                m_pCGDTIntersectPlane = Module1.CreateCGDTIntersectPlane();
				SetSimplePlane((IGDTSimplePlane*)m_pCGDTIntersectPlane);
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Computes the actual or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
		unsafe public bool Compute ( GdtActualNominal which, CommandErrorMessageCollection msgs ) 
		{
            // A null message collection or configuration reaches native code as a null pointer, so
            // both are optional.
            CCommandErrorQueue* pCCommandErrorQueue = msgs != null ? msgs.m_pCCommandErrorQueue : null;
            CCommandConfiguration* pCCommandConfiguration = m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null;
			bool returnValue;
            returnValue = Module1.ComputeForGDTIntersectPlane(m_pCGDTIntersectPlane, (GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);
			// Refreshed only after the native call, so the collection reflects whatever the
			// computation queued.
			if (msgs!=null)
				msgs.Update();
			return returnValue;
		}

		/// <summary>
		/// Computes the actal or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
		unsafe public bool Compute(GdtActualNominal which)
		{
            CCommandConfiguration* pCCommandConfiguration = m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null;
            // Same computation without an error queue, so messages raised by native code are not
            // collected here.
            return Module1.ComputeForGDTIntersectPlane(m_pCGDTIntersectPlane, (GDTActualNominal)which, null, pCCommandConfiguration);
		}


		/// <summary>
		/// The nominal length of the feature.
		/// </summary>
		[Description("The nominal length of the feature.")]
		public unsafe double NomLength
		{
			get
			{
				return m_pCGDTIntersectPlane != null ? m_pCGDTIntersectPlane->NomLength : 0.0;
			}
			set
			{
				if (m_pCGDTIntersectPlane != null)
					m_pCGDTIntersectPlane->NomLength = value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
			}
		}

		/// <summary>
		/// The nominal width of the feature.
		/// </summary>
		[Description("The nominal width of the feature.")]
		public unsafe double NomWidth
		{
			get
			{
				return m_pCGDTIntersectPlane != null ? m_pCGDTIntersectPlane->NomWidth : 0.0;
			}
			set
			{
				if (m_pCGDTIntersectPlane != null)
					m_pCGDTIntersectPlane->NomWidth = value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
			}
		}

		/// <summary>
		/// Sets the first feature of the intersection.
		/// </summary>
		[Description("Method to set the first feature of the intersection.")]
		unsafe public void SetFeature1(GdtAppliedFeature feature)
		{
			m_pGdtAppliedFeature1 = feature;
			if (m_pCGDTIntersectPlane != null)
				m_pCGDTIntersectPlane->SetFeature1(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
		}

		/// <summary>
		/// Returns the first feature of the intersection.
		/// </summary>
		[Description("Method to return the first feature of the intersection.")]
		public GdtAppliedFeature GetFeature1()
		{
			return m_pGdtAppliedFeature1;
		}

		/// <summary>
		/// Sets the second feature of the intersection.
		/// </summary>
		[Description("Method to set the second feature of the intersection.")]
		unsafe public void SetFeature2(GdtAppliedFeature feature)
		{
			m_pGdtAppliedFeature2 = feature;
			if (m_pCGDTIntersectPlane != null)
				m_pCGDTIntersectPlane->SetFeature2(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
		}

		/// <summary>
		/// Returns the second feature of the intersection.
		/// </summary>
		[Description("Method to return the second feature of the intersection.")]
		public GdtAppliedFeature GetFeature2()
		{
			return m_pGdtAppliedFeature2;
		}

		/// <summary>
		/// Method to release features referenced by this object.
		/// </summary>
		[Description("Method to release features referenced by this object.")]
		[ComVisible(false)]
		override public void ReleaseFeatureReferences ( )
		{
			// clear links to other features
			SetFeature1(null);
			// This object's links are cleared before the base releases its own references.
			SetFeature2(null);
			base.ReleaseFeatureReferences();
		}

		[ComVisible(false)]
		override public int GetVersion( ) { return m_version; }

		/// <summary>
		///   Get a collection of all the current string names along with their current value. 
		/// </summary>
		[ComVisible(false)]
		override public GdtPersistancePairCollection GetStrings()
		{
			return base.GetStrings();			
		}

		/// <summary>
		///   Get a collection of all the current integer names along with their current value. 
		/// </summary>
		[ComVisible(false)]
		override public GdtPersistancePairCollection GetIntegers()
		{								
			return base.GetIntegers();
		}

		/// <summary>
		///   Get a collection of all the current double names along with their current value. 
		/// </summary>
		[ComVisible(false)]
		override public GdtPersistancePairCollection GetDoubles()
		{			
			GdtPersistancePairCollection returnValue = base.GetDoubles();
			// These names must match the ones LoadObject looks for. A renamed key is skipped on
			// restore, and the nominal size keeps its current value.
			returnValue.Add(new GdtPersistancePair("NomLength", NomLength));
			returnValue.Add(new GdtPersistancePair("NomWidth", NomWidth));
			return returnValue;
		}

		/// <summary>
		///   Get a collection of all the current feature names along with their current value. 
		/// </summary>
		[ComVisible(false)]
		override public GdtPersistancePairCollection GetFeatures()
		{
			// no features for us to be persisted at a time like this at this level
			return base.GetFeatures();
		}

		/// <summary>
		///   Get a collection of all the current annotation names along with their current value. 
		/// </summary>
		[ComVisible(false)]
		override public GdtPersistancePairCollection GetAnnotations()
		{
			// no annotations for us to be persisted at a time like this at this level
			return base.GetAnnotations();
		}

		/// <summary>
		///   Get a collection of all the current related object names along with their current value. 
		/// </summary>
		[ComVisible(false)]
		override public GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection returnValue = base.GetRelatedObjects();
			returnValue.Add(new GdtPersistancePair("NomOrigin", GetNomOrigin()));
			returnValue.Add(new GdtPersistancePair("NomLongitude", GetNomLongitude()));
			// Linked features are saved by reference under these names, and LoadObject restores
			// them by the same names.
			returnValue.Add(new GdtPersistancePair("Feature1", GetFeature1()));
			returnValue.Add(new GdtPersistancePair("Feature2", GetFeature2()));
			return returnValue;
		}

		/// <summary>
		/// Determine a collection of all referenced "Features" and add them to the collection.
		/// </summary>
		[ComVisible(false)]
		override public GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// Base references come first, then each linked feature adds its own in order. A null
			// link is skipped.
			current = base.ReferencedFeatures(current); //explicitly call the base class version
			//if we had a feature, then extend it to include what it finds referenced
			GdtAppliedFeature tempFeature ;
			if((tempFeature=m_pGdtAppliedFeature1)!=null)
				current = tempFeature.ReferencedFeatures(current);
			if ((tempFeature = m_pGdtAppliedFeature2) != null)
				current = tempFeature.ReferencedFeatures(current);
			return current;
		}

		/// <summary>
		///  Determine a collection of all referenced "Annotations" and add them to the collection.
		/// </summary>
		[ComVisible(false)]
		override public GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations(current); //explicitly call the base class version
			//if we had a feature, then extend it to include what it finds referenced
			GdtAppliedFeature tempFeature;
			if ((tempFeature = m_pGdtAppliedFeature1) != null)
				current = tempFeature.ReferencedAnnotations(current);
			if ((tempFeature = m_pGdtAppliedFeature2) != null)
				current = tempFeature.ReferencedAnnotations(current);
			return current;
		}

		/// <summary>
		/// Method to replace the object with a persisted version of itself using the data provided;
		/// Undo Redo use this to perpetrate perpetration.
		/// </summary>
		[ComVisible(false)]
		override public bool LoadObject ( int version
										, GdtPersistancePairCollection integers
										, GdtPersistancePairCollection doubles
										, GdtPersistancePairCollection strings
										, GdtPersistancePairCollection features
										, GdtPersistancePairCollection annotations
										, GdtPersistancePairCollection relatedobjects
										)
		{
			bool returnValue = false;
			// Only data saved under this class's version is loaded. Any other version, or a failed
			// base load, returns false before this class's values are touched.
			if (version == GdtIntersectPlane.m_version)
				returnValue = base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects);
			if (returnValue == false)
				return returnValue;
			int found = 0;
			GdtPersistancePair currDouble;
			int i = 0;
			// Unknown names are ignored, and a missing name leaves that value unchanged. A
			// repeated name also counts toward the total, so the scan can end before the other
			// name is read.
			while (doubles != null && i < doubles.Count)
			{
				currDouble = doubles[i++];	
				if (currDouble.Name.CompareTo("NomLength") == 0)
				{
					found++;
					// The stored value must be a boxed double, or this cast throws.
					NomLength = (double)currDouble.NamedObject;
				}
				else
				if (currDouble.Name.CompareTo("NomWidth") == 0)
				{
					found++;
					NomWidth = (double)currDouble.NamedObject;
				}
				// Both known doubles have been counted, so the rest of the collection is not
				// scanned.
				if (found >= 2)
					break;
			}
			found = 0;
			GdtPersistancePair currRelObj;
			int j = 0;
			while (relatedobjects != null && j < relatedobjects.Count)
			{
				currRelObj = relatedobjects[j++];	
				if (currRelObj.Name.CompareTo("NomOrigin") == 0)
				{
					found++;
					// These as casts yield null when the stored object has another type. A
					// mismatched entry therefore clears that value instead of throwing.
					SetNomOrigin(currRelObj.NamedObject as GeoPoint);
				}
				else
				if (currRelObj.Name.CompareTo("NomLongitude") == 0)
				{
					found++;
					SetNomLongitude(currRelObj.NamedObject as GeoUnitVector);
				}
		        else
		        if (currRelObj.Name.CompareTo("Feature1") == 0)
		        {
		            found++;
		            SetFeature1(currRelObj.NamedObject as GdtAppliedFeature);
		        }
		        else
		        if (currRelObj.Name.CompareTo("Feature2") == 0)
		        {
		            found++;
		            SetFeature2(currRelObj.NamedObject as GdtAppliedFeature);
		        }
				// Four matches end the scan, with the same counting rule as the doubles above.
				if (found >= 4)
					break;
			}			
			return true;
		}

		[Description("A string describing the object type")]
		override public string ToString() { return Module1.ResourceString("IDS_INTERSECTPLANE"); }     

		/// <summary>
		/// Releases the native plane with the size CreateCGDTIntersectPlane allocated it with.
		/// </summary>
		unsafe private void ReleaseNative()
		{
			Module1.ReleaseObject(m_pCGDTIntersectPlane, CGDTIntersectPlane.Size);
			m_pCGDTIntersectPlane = null;
		}

		private void DisposeManaged()
		{
			ReleaseNative();
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// Both paths release the native object. The finally blocks make sure the base disposal
			// still runs if the release throws.
			if (disposing)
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

		// Default version of the object in case that we ever internally change the interface
		static int m_version = 1;
	}
}
