using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis {
    // Explicit GUID assignment for class, matches GDTGUID.h
    // detail GDTAnalysisObjectTypes enum in GDT.h
    [GuidAttribute("A8A6B9D8-8467-4ABC-891F-C057B50FA338")]

    [ComVisible(true)]

    // Description which appears in .NET tooltips
    [Description("A projected point feature object.")]

    // Register class with COM registry
    [ClassInterfaceAttribute(ClassInterfaceType.AutoDual)]

    // Compliant with CLS conventions
    [CLSCompliant(true)]


    // Class definition with dot NET usage Interface inheritance
    public class GdtProjectPoint
	    :
	    GdtSimplePoint,
	    IConstructPoints, System.ICloneable,
	    IGdtPersistance
    {

        // CGDTProjectPoint is defined in the COM library and so has global namespace scope
        /// @cond InternalDocs
        unsafe private global::GDTAnalysis.CGDTProjectPoint *m_pCGDTProjectPoint;
        /// @endcond	


	    /// @cond InternalDocs

        // version number
        private static int m_version = 1;
        /// @endcond

        // applied features
	    private GdtAppliedFeature	m_pGdtAppliedFeature1;
	    private GdtAppliedFeature	m_pGdtAppliedFeature2;


	    //***********************************************
	    //IGDTPROJECTPOINT METHOD WRAPPERS
	    //***********************************************

	    // default constructor
        unsafe public GdtProjectPoint()
        {
            // Stays false until SetSimplePoint returns. Any exception before that leaves it false,
            // so the outer finally disposes the base part.
            bool bConstructed = false;

            try
            {
                // local variable is initialized below
                global::GDTAnalysis.CGDTProjectPoint* pCGDTProjectPoint;

                // allocate the native object
                global::GDTAnalysis.CGDTProjectPoint* pMemory = (global::GDTAnalysis.CGDTProjectPoint *) Module1.@new(408ul);
                // Set only after the native constructor returns. If ConstructProjectPoint throws,
                // the finally block frees the 408 bytes so the allocation does not leak.
                bool bInitialized = false;

                try
                {
                    // run the native constructor on the allocated memory
                    if (pMemory != null)
                    {
                        pCGDTProjectPoint = Module1.ConstructProjectPoint(pMemory);
                    }
                    else
                    {
                        // A failed allocation leaves the native pointer null here rather than
                        // throwing, and construction goes on with a null object.
                        pCGDTProjectPoint = null;
                    }
                    // Marks the memory as owned by the constructed object, so the finally block no
                    // longer frees it.
                    bInitialized = true;
                }
                finally
                {
                    // free the memory if the native constructor failed
                    if (!bInitialized)
                    {
                        // The size must match the 408 passed to @new above.
                        Module1.delete(pMemory, 408ul);
                    }
                }

                m_pCGDTProjectPoint = pCGDTProjectPoint;

                // call the base class misc
                this.SetSimplePoint((global::GDTAnalysis.IGDTSimplePoint *) m_pCGDTProjectPoint);

                // Reached only after the native object exists and the base class holds it, which
                // turns off the failure cleanup.
                bConstructed = true;
            }

            // cleanup if fail
            finally
            {
                if (!bConstructed)
                {
                    // Calls base.Dispose directly, so only base cleanup runs on a failed
                    // construction and this class's destructor body does not.
                    base.Dispose(true);
                }
            }
        }


	    // ***********************************************
	    //
	    // GENERIC COMPUTE METHODS MISC
	    //
	    // ***********************************************

        /// <summary>
        /// Computes the actual or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        /// <param name="which"> The requested actual or nominal affine.</param>
        /// <param name="msgs"> The list of error messages from computing the tolerance.</param>	
        /// <returns> Returns true if the compute succeeds without errors and false otherwise.</returns>	
        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAsAttribute(UnmanagedType.VariantBool)]

        // compute with user provided error message
	    public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
	    {

            global::GDTAnalysis.CCommandErrorQueue* pCCommandErrorQueue;
            global::GDTAnalysis.CCommandConfiguration* pCCommandConfiguration;

            // The configuration is optional; when none is set the native compute gets a null
            // configuration.
            if (this.m_commandConfiguration != null)
            {
                pCCommandConfiguration = this.m_commandConfiguration.m_pCCommandConfiguration;
            }
            else
            {
                pCCommandConfiguration = null;
            }

            // The message collection is optional; with null, the native compute gets no error
            // queue and messages are not collected.
            if (msgs != null)
            {
                pCCommandErrorQueue = msgs.m_pCCommandErrorQueue;
            }
            else
            {
                pCCommandErrorQueue = null;
            }

            // call the CGDT wrapper method
            bool bReturn = Module1.ComputeProjectPoint((global::GDTAnalysis.IGDTProjectPoint*) this.m_pCGDTProjectPoint, (global::GDTAnalysis.GDTActualNominal) which, pCCommandErrorQueue, pCCommandConfiguration);

		    // update the error messages
		    if (msgs != null)
		    {
			    // Update runs after the native call so the managed collection picks up whatever
			    // was queued during the compute.
			    msgs.Update();
		    }

		    // return the error state
		    return bReturn;
	    }


        /// <summary>
        /// Computes the actal or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        /// <param name="which"> The requested actual or nominal affine.</param>
        /// <returns> Returns true if the compute succeeds without errors and false otherwise.</returns>
        [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAsAttribute(UnmanagedType.VariantBool)]

        // compute with internal error messages
	    public unsafe bool Compute(GdtActualNominal which)
	    {
            global::GDTAnalysis.CCommandConfiguration* pCCommandConfiguration;

            // No error queue is passed in this overload, so compute messages are not returned to
            // the caller; only the boolean result reports failure.
            pCCommandConfiguration = null;
            if (this.m_commandConfiguration != null)
            {
                pCCommandConfiguration = this.m_commandConfiguration.m_pCCommandConfiguration;
            }

            // call the CGDT wrapper method, not an error
            return Module1.ComputeProjectPoint((global::GDTAnalysis.IGDTProjectPoint*) this.m_pCGDTProjectPoint, (global::GDTAnalysis.GDTActualNominal) which, null, pCCommandConfiguration);
	    }


        /// <summary>
        /// Sets the point feature that is projected.
        /// </summary>
        /// <param name="feature"> The applied feature, or null to clear it.</param>
        [Description("Method to set the point feature that is projected.")]
        unsafe public void SetPointFeature(GdtAppliedFeature feature)
        {
            m_pGdtAppliedFeature1 = feature;
            if (m_pCGDTProjectPoint != null)
            {
                m_pCGDTProjectPoint->SetPointFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
            }
        }


        /// <summary>
        /// Returns the point feature that is projected.
        /// </summary>
        /// <returns> The applied feature, or null.</returns>
        [Description("Method to return the point feature that is projected.")]
        public GdtAppliedFeature GetPointFeature()
        {
            return m_pGdtAppliedFeature1;
        }


        /// <summary>
        /// Sets the feature the point is projected onto.
        /// </summary>
        /// <param name="feature"> The applied feature, or null to clear it.</param>
        [Description("Method to set the feature the point is projected onto.")]
        unsafe public void SetProjectFeature(GdtAppliedFeature feature)
        {
            m_pGdtAppliedFeature2 = feature;
            if (m_pCGDTProjectPoint != null)
            {
                m_pCGDTProjectPoint->SetProjectFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
            }
        }


        /// <summary>
        /// Returns the feature the point is projected onto.
        /// </summary>
        /// <returns> The applied feature, or null.</returns>
        [Description("Method to return the feature the point is projected onto.")]
        public GdtAppliedFeature GetProjectFeature()
        {
            return m_pGdtAppliedFeature2;
        }


        /// <summary>
        /// Method to release features referenced by this object.
        /// </summary>
        /// 
        /// <example>
        /// This method is like delete in Pascal or free in c in that it should be used
        /// to completely unreference another object just before this object
        /// is unreferenced. For example, it is advisable to call the \e ReleaseFeatureReferences
        /// method for all of a feature's member or ME object references before releasing its
        /// own references. Once those objects are released by the feature, they may
        /// still be referencced by other objects, and the user may have to take additional
        /// steps to remove them.
		/// 
		/// For example, consider a cylinder feature is constructed from
		/// three parallel and one orthogonal applied features.
		/// <code>
		/// m_pDatumPoint1->ReleaseFeatureReferences();
		/// m_pDatumPoint1 = null;
		/// m_pDatumPoint2->ReleaseFeatureReferences();
		/// m_pDatumPoint2 = null;
		/// m_pDatumPoint3->ReleaseFeatureReferences();
		/// m_pDatumPoint3 = null;
		/// m_pOrthogonalDatumPoint->ReleaseFeatureReferences();
		/// m_pOrthogonalDatumPoint = null;
		/// </code>
		/// This might result in all (or none) of the parallel datum points being
		/// removed from the object model, since each may have other references to it.
		/// Consider the scenario where each parallel and orthogonal datum point
		/// in this example is generated from the same one applied feature 
		/// as part of a thrree applied feature length size feature. \e ReleaseFeatureReferences
		/// would be called on that length size feature, which would also release its references
		/// to the applied features. Since the applied features are still being referenced by
		/// this cylinder feature, the applied, datum, and point features down the chain
		/// would still persist.
		/// </example>
        [Description("Method to release features referenced by this object.")]
        [ComVisibleAttribute(false)]
        public override void ReleaseFeatureReferences()
 	    {
            // unreference and call base class
            SetPointFeature(null);
            // This class clears both of its references before the base class releases its own.
            SetProjectFeature(null);
            base.ReleaseFeatureReferences();
	    }
 


        // ***********************************************
        //
        // IGdtPersistance virtual methods
        //
        // ***********************************************


        //@cond INTERNALDOCS

        //==========================================================================
        /// @brief Method to return the individual override's version number for this
        /// object management system object regeneration purposes.
        /// 
        /// @retval llVersion	Returns the individual override's version number for this object.
        //==========================================================================
        [ComVisibleAttribute(false)]
        public override int GetVersion()
	    {
		    // LoadObject compares saved data against this number, so a bump must go with a
		    // matching change in the saved layout.
		    return m_version ;
	    }


        // @cond OMIT

        //==========================================================================
        /// @brief Virtual method to return a vector of saved strings.
        ///
        /// @param pStrings	The strings vector to be used to store the strings.
        /// 
        /// @retval pStrings Returns the strings vector containing the strings that need to be preserved for object regeneration.
        //==========================================================================
        [ComVisibleAttribute(false)]
        public override GdtPersistancePairCollection GetStrings()
	    {
            // This class adds no strings, integers, doubles, features or annotations of its own;
            // these getters return only what the base class saves.
            return base.GetStrings();
	    }


        //==========================================================================
        /// @brief Virtual method to return a vector of saved integers.
        ///
        /// @param pCIntegers	The integers vector to be used to store the integers.
        /// 
        /// @retval pIntegers Returns the integers vector containing the integers that need to be preserved for object regeneration.
        //==========================================================================
        [ComVisibleAttribute(false)]
        public override GdtPersistancePairCollection GetIntegers()
	    {
 		    return base.GetIntegers();
	    }



        //==========================================================================
        /// @brief Virtual method to return a vector of saved doubles.
        ///
        /// @param pDoubles	The doubles vector to be used to store the doubles.
        /// 
        /// @retval pDoubles Returns the doubles vector containing the doubles that need to be preserved for object regeneration.
        //==========================================================================
        [ComVisibleAttribute(false)]
        public override GdtPersistancePairCollection GetDoubles()
	    {
 		    return base.GetDoubles();
	    }



        //==========================================================================
        /// @brief Virtual method to return a vector of saved features.
        ///
        /// @param pFeatures	The features vector to be used to store the features.
        /// 
        /// @retval pFeatures Returns the features vector containing the features that need to be preserved for object regeneration.
        //==========================================================================
        [ComVisibleAttribute(false)]
        public override GdtPersistancePairCollection GetFeatures()
	    {
		    return base.GetFeatures();
	    }



        //==========================================================================
        /// @brief Virtual method to return a vector of saved annotations.
        ///
        /// @param pAnnotations	The annotations used to store the annotations.
        /// 
        /// @retval pAnnotations Returns the annotations vector containing the annotations that need to be preserved for object regeneration.
        //==========================================================================
        [ComVisibleAttribute(false)]
        public override GdtPersistancePairCollection GetAnnotations()
	    {
		    return base.GetAnnotations();
	    }



        //==========================================================================
	    /// @brief Virtual method to return a vector of referenced object relationships.
	    ///
	    /// @param pRelatedObjects	The related objects vector to be used to store the relationships.
        /// 
        /// @retval pRelatedObjects Returns the related objects vector containing the parent-child relationships that need to be preserved for object regeneration.
        //==========================================================================
        [ComVisibleAttribute(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection pRelatedObjects;

            // call the base misc
            pRelatedObjects = base.GetRelatedObjects();

            // The names "PointFeature" and "ProjectFeature" must match the strings compared in
            // LoadObject, or the two features are not restored.
            pRelatedObjects.Add(new GdtPersistancePair("PointFeature", GetPointFeature()));
            pRelatedObjects.Add(new GdtPersistancePair("ProjectFeature", GetProjectFeature()));

            return pRelatedObjects;
	    }



        // @endcond

	    //==========================================================================
	    /// @brief Method collect all of the features for this object.
	    ///
	    /// @param pFeatures	A pointer to the vector to be used to store the features.
        /// 
        /// @retval pFeatures Returns the features vector containing the features that need to be preserved for object regeneration.
	    //==========================================================================
	    [ComVisibleAttribute(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // call the base misc
            current = base.ReferencedFeatures(current);

            // Add the applied features to the shallow copy features vector from the base class
            if(m_pGdtAppliedFeature1 != null)
		    { 
                // append to the vector from the irreducible features vectors
			    current = m_pGdtAppliedFeature1.ReferencedFeatures(current);
		    }
            // Each applied feature that is set appends its own referenced features to the
            // collection returned so far. A null feature is skipped.
            if(m_pGdtAppliedFeature2  != null)
		    { 
                // append to the vector from the irreducible features vectors
			    current = m_pGdtAppliedFeature2.ReferencedFeatures(current);
		    }

		    // The returned collection holds the base features followed by those of the two applied
		    // features, in that order.
		    return current;
	    }



	    //==========================================================================
        /// @brief Method collect all of the annotations for this object.
        ///
        /// @param pAnnotations	The vector to be used to store the annotations.
        /// 
        /// @retval pAnnotations Returns the annotations vector containing the annotations that need to be preserved for object regeneration.
        //==========================================================================
        [ComVisibleAttribute(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
	    {
            // call the base misc
            current = base.ReferencedAnnotations(current);

            // No annotations are added beyond those of the base class.
            return current;
	    }




	    // ***********************************************
	    //
	    // PERSISTANCE RELATED METHODS
	    //
	    // ***********************************************

        /// @brief Method to update this tolerance using the supplied data.
        ///
        /// @returns  true if the method is successful, false otherwise.
        [ComVisibleAttribute(false)]
        [return: MarshalAsAttribute(UnmanagedType.U1)]
        public override bool LoadObject(
            int version,
            GdtPersistancePairCollection integers,
            GdtPersistancePairCollection doubles,
            GdtPersistancePairCollection strings,
            GdtPersistancePairCollection features,
            GdtPersistancePairCollection annotations,
            GdtPersistancePairCollection relatedobjects
            ) 
	    {

	        int			iFound;
	        GdtPersistancePair  pPersistancePair;

		    // newest should always match
		    if (version != m_version)
		    {
			    // Only an exact version match is accepted. Older or newer data is rejected before
			    // anything is loaded, so changing m_version makes earlier saved data unloadable.
			    return false ;
		    }

		    // call on main wrapper
		    if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                // A base failure stops the load before any related objects are applied.
                return false;
            }


		// now for related objects
		iFound = 0 ;
        // A null collection skips the loop and the method still returns true, leaving both
        // features as they were.
        for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
        {
            pPersistancePair = relatedobjects[i];

            // will match
            if (pPersistancePair.Name.CompareTo("PointFeature") == 0)
            {
                iFound++;
                // The "as" cast yields null when the saved object is not a GdtAppliedFeature, so
                // the point feature is then set to null without an error.
                SetPointFeature(pPersistancePair.NamedObject as GdtAppliedFeature);
            }

            // will match
            else if (pPersistancePair.Name.CompareTo("ProjectFeature") == 0)
            {
                iFound++;
                SetProjectFeature(pPersistancePair.NamedObject as GdtAppliedFeature);
            }

            // list is done
            if (iFound >= 2)
            {
                // Stops once two names have matched. Duplicate names also count, so two
                // "PointFeature" entries end the loop before any "ProjectFeature" entry is read.
                break;
            }
        }

        // success
        return true;
	    }
        // @endcond



        // ***********************************************
        //
        // MISC METHODS
        //
        // ***********************************************


        //==========================================================================
	    /// @brief Method to provide the description of the object.
        ///
        /// @return returns a string containing the description.
        //==========================================================================
        [Description("A string describing the object type")]
        public override String ToString()
	    {
		    // The text comes from the resource table, so it can differ with the loaded resources.
		    return Module1.ResourceString("IDS_PROJECTPOINT");
	    }



        // @cond INTERNALDOCS

        // release code: frees the native point with the 408 bytes it was allocated with
        unsafe private void OPENGDT_DESTRUCTOR_BODY()
        {
            Module1.ReleaseObject(m_pCGDTProjectPoint, 408ul);
            m_pCGDTProjectPoint = null;
        }

        // complex dot net release code
        private void OPENGDT_DESTRUCTOR_BODYImp()
        {
            // transfer control to the release code
            OPENGDT_DESTRUCTOR_BODY();
        }

        // complex dot net disposal code
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAsAttribute(UnmanagedType.U1)] bool bDisposing)
        {

            if (bDisposing)
            {
                try
                {
                    // Both paths run this class's release code first and the base disposal in a
                    // finally block, so base cleanup still runs if the release code throws. The
                    // attribute lets that finally block run for corrupted-state exceptions raised
                    // in native code.
                    OPENGDT_DESTRUCTOR_BODYImp();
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
                    OPENGDT_DESTRUCTOR_BODY();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        // @endcond

    }
}
