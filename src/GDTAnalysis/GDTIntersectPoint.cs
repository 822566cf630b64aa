using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using GDTAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A constructed intersect point object.
	/// </summary>
	[Guid("44358B39-55A4-4444-B51D-2F4914205596")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("A constructed intersect point object.")]
	[ComVisible(true)]
	[CLSCompliant(true)]
	public partial class GdtIntersectPoint : GdtSimplePoint
		,IConstructPoints
		,ICloneable
		,IGdtPersistance
	{
		/// <summary>
		/// Points at the same native object that the constructor hands to the base class as its
		/// simple point.
		/// </summary>
		unsafe private CGDTIntersectPoint* m_pCGDTIntersectPoint;
		private GdtAppliedFeature m_pGdtAppliedFeature1;
		private GdtAppliedFeature m_pGdtAppliedFeature2;

		unsafe public GdtIntersectPoint()
		{
			try
			{
				// If creation or the hand-off to the base throws, the base disposal runs before
				// the exception is rethrown, so no partly built object is returned.
				m_pCGDTIntersectPoint = Module1.CreateCGDTIntersectPoint();
				SetSimplePoint((IGDTSimplePoint*)m_pCGDTIntersectPoint);
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Resulant point should be the second intersection if it exists.
		/// </summary>
		[Description("Resulant point should be the second intersection if it exists.")]
		unsafe public bool SecondAnswerIfValid 
		{
            [return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// With no native object the getter reports true, and the setter below does
				// nothing.
				bool returnvalue = true;
				CGDTIntersectPoint* pCGDTIntersectPoint;
				if ((pCGDTIntersectPoint = m_pCGDTIntersectPoint) != null)
                    returnvalue = Module1.IntersectPointSecondAnswerIfValid(pCGDTIntersectPoint);
				return returnvalue;
			}
			set
			{
				CGDTIntersectPoint* pCGDTIntersectPoint;
				if ((pCGDTIntersectPoint = m_pCGDTIntersectPoint) != null)
                    Module1.SetIntersectPointSecondAnswerIfValid(pCGDTIntersectPoint, value);
			}
		}

		/// <summary>
		/// Computes the actual or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return:MarshalAs(UnmanagedType.VariantBool)]
		unsafe public bool Compute ( GdtActualNominal which, CommandErrorMessageCollection msgs ) 
		{

            // A null message collection or configuration is passed to native code as a null
            // pointer, so neither is required.
            CCommandErrorQueue* pCCommandErrorQueue = msgs != null ? msgs.m_pCCommandErrorQueue : null;
            CCommandConfiguration* pCCommandConfiguration = m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null;
			bool returnValue;
            returnValue = Module1.ComputeForGDTIntersectPoint(m_pCGDTIntersectPoint, (GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);
			// Refreshed after the native call so the collection picks up what the computation
			// queued.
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
            // No error queue is passed, so any messages from native code are not collected.
            return Module1.ComputeForGDTIntersectPoint(m_pCGDTIntersectPoint, (GDTActualNominal)which, null, pCCommandConfiguration);
		}

		/// <summary>
		/// Sets the first feature of the intersection.
		/// </summary>
		[Description("Method to set the first feature of the intersection.")]
		unsafe public void SetFeature1(GdtAppliedFeature feature)
		{
			m_pGdtAppliedFeature1 = feature;
			if (m_pCGDTIntersectPoint != null)
				m_pCGDTIntersectPoint->SetFeature1(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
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
			if (m_pCGDTIntersectPoint != null)
				m_pCGDTIntersectPoint->SetFeature2(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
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
		[ComVisible(false)]
		[Description("Method to release features referenced by this object.")]
		override public void ReleaseFeatureReferences ( )
		{
			// clear links to other features
			SetFeature1(null);
			// Both links are cleared first, then the base releases its own references.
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
			GdtPersistancePairCollection returnValue = base.GetIntegers();
			// The flag is saved as 1 or 0 because this collection holds integers. LoadObject
			// treats any nonzero value as true.
			returnValue.Add(new GdtPersistancePair("SecondAnswerIfValid", SecondAnswerIfValid?1:0));
			return returnValue;
		}

		/// <summary>
		///   Get a collection of all the current double names along with their current value. 
		/// </summary>
		[ComVisible(false)]
		override public GdtPersistancePairCollection GetDoubles()
		{			
			return base.GetDoubles();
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
			// LoadObject restores these links by the same names, so the keys must stay in step.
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
			// Base references come first, then those of each linked feature. A null link adds
			// nothing.
			current = base.ReferencedFeatures(current); //explicitly call the base class version
			//if we had features, then extend it to include what it finds referenced
			GdtAppliedFeature tempFeature;
			if ((tempFeature = m_pGdtAppliedFeature1) != null)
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
			//if we had features, then extend it to include what it finds referenced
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
			// Only data saved under this class's version is accepted. Any other version, or a
			// failed base load, returns false before the flag or links change.
			if (version == GdtIntersectPoint.m_version)
				returnValue = base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects);
			if (returnValue == false)
				return returnValue;
			int found = 0;
			GdtPersistancePair currInteger;
			int i = 0;
			// A missing entry leaves the flag as it is, and other names are ignored.
			while (integers != null && i < integers.Count)
			{
				currInteger = integers[i++];	
				if (currInteger.Name.CompareTo("SecondAnswerIfValid") == 0)
				{
					found++;
					// The stored value must be a boxed int, or this cast throws.
					bool temp = ( (int) currInteger.NamedObject != 0 ) ? true:false;
					SecondAnswerIfValid = temp;
				}
				// Only one name is sought, so the first match ends the scan.
				if(found >=1)
					break;
			}
			found = 0;
			GdtPersistancePair currRelObj;
			int j = 0;
			while (relatedobjects != null && j < relatedobjects.Count)
			{
				currRelObj = relatedobjects[j++];	
				if (currRelObj.Name.CompareTo("Feature1") == 0)
				{
					found++;
					// The as cast yields null for an object of another type, which clears the link
					// instead of throwing.
					SetFeature1(currRelObj.NamedObject as GdtAppliedFeature);
				}
		        else
		        if (currRelObj.Name.CompareTo("Feature2") == 0)
		        {
		            found++;
		            SetFeature2(currRelObj.NamedObject as GdtAppliedFeature);
		        }
				// Two matches end the scan. A repeated name also counts, so a repeat can stop it
				// before the other link is read.
				if (found >= 2)
					break;
			}			
			return true;
		}

		[Description("A string describing the object type")]
		override public string ToString() { return Module1.ResourceString("IDS_INTERSECTPOINT"); }     

		/// <summary>
		/// Releases the native point with the size CreateCGDTIntersectPoint allocated it with.
		/// </summary>
		unsafe private void ReleaseNative()
		{
			Module1.ReleaseObject(m_pCGDTIntersectPoint, CGDTIntersectPoint.Size);
			m_pCGDTIntersectPoint = null;
		}

		private void DisposeManaged()
		{
			ReleaseNative();
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// Each path releases the native object and then, through finally, always runs the base
			// disposal, even if the release throws.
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
