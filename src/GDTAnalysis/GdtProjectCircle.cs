/*
 * Wraps a native projected-circle object for COM and managed callers on top of the simple-circle
 * wrapper. Construction allocates 480 bytes, builds the native circle there and passes it to the
 * base with SetSimpleCircle. Disposal gives the block back with that same size. Compute hands the
 * native circle the queue and configuration of the optional managed error collection and command
 * configuration. The projected feature and the plane it is projected onto live in two managed
 * fields and are also set on the native circle. They are saved as named related objects, and
 * LoadObject matches those names to restore them.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Runtime.Versioning;


namespace MidaVex.GdtAnalysis
{
    //------------------------------------------------------------------ 
    // GdtProjectCircle
    //
    // Simple projected circle implementation.
    //------------------------------------------------------------------ 
    [ComVisible(true)]
    [CLSCompliant(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("C64DF082-D328-4FF5-9528-0F1568BBA1CC")]
    [Description("A projected circle feature object.")]
    public partial class GdtProjectCircle : GdtSimpleCircle, IConstructPoints, ICloneable, IGdtPersistance
    {
        // Native circle object.
        private unsafe global::GDTAnalysis.CGDTProjectCircle* m_pCGDTProjectCircle;

        // Referenced features.
        private GdtAppliedFeature m_pGdtAppliedFeature1;
        /// <summary>
        /// Holds the plane feature, while m_pGdtAppliedFeature1 holds the projected feature;
        /// getters, persistence and ReferencedFeatures use these fields and never query the native
        /// circle.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature2;

        // Constructor
        public GdtProjectCircle()
        {
            try
            {
                unsafe
                {
                    // Memory is reserved before the native circle is constructed in it, which lets
                    // a failed constructor return just this block; 480 must match the size used on
                    // release.
                    global::GDTAnalysis.CGDTProjectCircle* memory = (global::GDTAnalysis.CGDTProjectCircle*)Module1.@new(480ul);
                    global::GDTAnalysis.CGDTProjectCircle* circle = null;
                    // A null allocation skips construction and leaves the native pointer null; the
                    // project setters check for null before touching native code.
                    if(null != memory)
                    {
                        try
                        {
                            circle = Module1.ConstructProjectCircle(memory);
                        }
                        catch
                        {
                            // Free the raw memory if construction failed.
                            Module1.delete(memory, 480ul);
                            // After the block is freed, the rethrown exception reaches the outer
                            // catch, which disposes the base before passing it to the caller.
                            throw;
                        }
                    }
                    m_pCGDTProjectCircle = circle;

                    // The base stores this same pointer cast to its simple-circle interface, so
                    // inherited circle operations work on this native circle.
                    SetSimpleCircle((global::GDTAnalysis.IGDTSimpleCircle*)m_pCGDTProjectCircle);

                    // Success.
                }
            }
            catch
            {
                // Kill our internal object.
                base.Dispose(true);

                // Rethrow.
                throw;
            }
        }

        // Computes actual or nominal.
        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public Boolean Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
        {
            unsafe
            {
                // Passing a 0 for these pointer parameters signals to use default configuration and that we don't care
                // about our errors.
                global::GDTAnalysis.CCommandErrorQueue *cmdErrorQueue = null;
                // A supplied collection lends its native queue to the call; Update below then
                // copies what the native code recorded.
                if(null != msgs)
                {
                    cmdErrorQueue = msgs.m_pCCommandErrorQueue;
                }
        
                global::GDTAnalysis.CCommandConfiguration *cmdConfig = null;
                // Only the native pointer of the configuration is passed, read once from the field
                // into a local.
                CommandConfiguration cfg = m_commandConfiguration;
                if(null != cfg)
                {
                    cmdConfig = cfg.m_pCCommandConfiguration;
                }

                // The cast keeps the numeric value of which, so the managed and native
                // actual/nominal enums must keep matching members.
                Boolean result = m_pCGDTProjectCircle->Compute((global::GDTAnalysis.GDTActualNominal)which, 
                                                               cmdErrorQueue, cmdConfig);
                // Update our error queue.
                if(null != msgs)
                {
                    // Refreshing after the native call is what makes this computation's messages
                    // visible in msgs.
                    msgs.Update();
                }

                return result;
            }
        }
        // Computes actual or nominal.
        [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public Boolean Compute(GdtActualNominal which)
        {
            unsafe
            {
                // Passing a 0 for these pointer parameters signals to use default configuration and that we wish no
                // error reporting.
                global::GDTAnalysis.CCommandErrorQueue *cmdErrorQueue = null;
            
                global::GDTAnalysis.CCommandConfiguration *cmdConfig = null;
                CommandConfiguration cfg = m_commandConfiguration;
                if(null != cfg)
                {
                    cmdConfig = cfg.m_pCCommandConfiguration;
                }

                // Behaves like the overload above with a null queue, so any messages raised by the
                // native computation are discarded.
                return m_pCGDTProjectCircle->Compute((global::GDTAnalysis.GDTActualNominal)which,
                                                              cmdErrorQueue, cmdConfig);
            }
        }



        // Sets the feature that is projected.
        [Description("Method to set the feature that is projected.")]
        public void SetProjectFeature(GdtAppliedFeature feature)
        {
            // The field is set before the native pointer is checked, so GetProjectFeature still
            // returns the feature when no native circle exists.
            m_pGdtAppliedFeature1 = feature;
            unsafe
            {
                if(null != m_pCGDTProjectCircle)
                {
                    // The native circle receives the feature as the pointer and selector returned
                    // by the Module1 helpers rather than as a managed reference.
                    m_pCGDTProjectCircle->SetProjectFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
                }
            }
        }

        // Returns the feature that is projected.
        [Description("Method to return the feature that is projected.")]
        public GdtAppliedFeature GetProjectFeature()
        {
            return(m_pGdtAppliedFeature1);
        }

        // Sets the plane the feature is projected onto.
        [Description("Method to set the plane feature the feature is projected onto.")]
        public void SetProjectPlaneFeature(GdtAppliedFeature feature)
        {
            m_pGdtAppliedFeature2 = feature;
            unsafe
            {
                if(null != m_pCGDTProjectCircle)
                {
                    // Mirrors SetProjectFeature for the plane: the field first, then the native
                    // circle when present.
                    m_pCGDTProjectCircle->SetProjectPlaneFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
                }
            }
        }

        // Returns the plane the feature is projected onto.
        [Description("Method to return the plane feature the feature is projected onto.")]
        public GdtAppliedFeature GetProjectPlaneFeature()
        {
            return(m_pGdtAppliedFeature2);
        }

        /// <summary>
        /// Uses the setters with null so each feature is dropped on both the managed and native
        /// side, then passes on to the base for its own references.
        /// </summary>
        [Description("Method to release features referenced by this object.")]
        [ComVisible(false)]
        public override void ReleaseFeatureReferences()
        {
            // Free my references.
            SetProjectFeature(null);
            SetProjectPlaneFeature(null);

            // Pass to GdtSimpleCircle (will release its references, like DCS).
            base.ReleaseFeatureReferences();
        }

        [ComVisible(false)]
        public override Int32 GetVersion()
        {
            // Returns the static version shared by every instance; LoadObject rejects any other
            // number.
            return m_version;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            // These value getters return only what the base gathers; the two features are saved
            // solely through GetRelatedObjects.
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
            // Call base.
            GdtPersistancePairCollection results = base.GetRelatedObjects();
        
            // A pair is written even for a null feature; the names must stay identical to those
            // LoadObject compares.
            results.Add(new GdtPersistancePair("ProjectFeature", GetProjectFeature()));
            results.Add(new GdtPersistancePair("ProjectPlaneFeature", GetProjectPlaneFeature()));
            return results;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // The base adds its features first, then each set feature adds its own, in order; null
            // features are skipped and each returned collection is passed on.
            current = base.ReferencedFeatures(current);

            GdtAppliedFeature af = null;
            af = m_pGdtAppliedFeature1;
            if(null != af)
            {
                current = af.ReferencedFeatures(current);
            }
            af = m_pGdtAppliedFeature2;
            if(null != af)
            {
                current = af.ReferencedFeatures(current);
            }

            // Return.
            return current;
        }


        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return base.ReferencedAnnotations(current);
        }

        [ComVisible(false)]
        public override Boolean LoadObject(Int32 version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Data with another version is refused before the base loads anything; with m_version
            // at 1, version 2 returns false.
            if(version != m_version)
            {
                return false;
            }

            // Call base to load pattern.
            if(false == base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return false;
            }

            // The count lets the scan end after two matches; when relatedobjects is null the loop
            // does not run and the load returns true.
            Int32 count = 0;
            // Only look for relatedobjects.
            for(Int32 i = 0; null != relatedobjects && i < relatedobjects.Count; i++)
            {
                GdtPersistancePair p = relatedobjects[i];
                if(0 == p.Name.CompareTo("ProjectFeature"))
                {
                    ++count;
                    // A NamedObject that is not an applied feature becomes null through the as
                    // cast and so clears the projected feature.
                    SetProjectFeature(p.NamedObject as GdtAppliedFeature);
                }
                else if(0 == p.Name.CompareTo("ProjectPlaneFeature"))
                {
                    ++count;
                    SetProjectPlaneFeature(p.NamedObject as GdtAppliedFeature);
                }
        
                // Break out of loop early if we got all the data
                if(2 <= count)
                {
                    // Repeated names also count: two ProjectPlaneFeature entries end the loop
                    // before any ProjectFeature that follows them.
                    break;
                }
            }

            // Success.
            return true;
        }

        [Description("A string describing the object type")]
        public override String ToString()
        {
            // The type description comes from the resource table under this key.
            return(Module1.ResourceString("IDS_PROJECTCIRCLE"));
        }

        // Unmanaged clean-up: releases the native circle with the 480 bytes it was allocated with.
        private unsafe void DisposeUnmanagedObject()
        {
            // Reached from both dispose paths; nulling the pointer afterwards makes the project
            // setters skip the native call.
            Module1.ReleaseObject(m_pCGDTProjectCircle, 480ul);
            m_pCGDTProjectCircle = null;
        }

        // Managed clean-up; also releases the unmanaged object.
        private void DisposeManagedObject()
        {
            DisposeUnmanagedObject();
        }

        protected override void Dispose(Boolean disposing)
        {
            // Each path disposes the base in a finally block, so the base is cleaned up even when
            // releasing the native circle throws.
            if(disposing)
            {
                // Execute our clean-up code (this code may differ for managed vs unmanaged code).
                try
                {
                    this.DisposeManagedObject();
                }
                finally
                {
                    // Pass to base class.
                    base.Dispose(true);
                }
            }
            else
            {
                // This is a finalize() call; allow this object to execute unmanaged clean-up code (but do not reach
                //  out to other managed objects that may themselves have been finalized).
                try
                {
                    this.DisposeUnmanagedObject();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }


        // Version number.
        private static Int32 m_version = 1;
    }
}
