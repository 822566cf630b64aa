/*
 * Wraps a native bestfit plane for managed and COM callers, in the same shape as the bestfit line.
 * The constructor allocates and constructs a 736-byte native object and passes it to the
 * simple-plane base. Properties and Get/Set methods read and write its nominal values, with
 * defaults when it is absent, and Compute runs the native fit. Persistence writes EvalTech and
 * RequiredSolvedAs as integers, NomLength and NomWidth as doubles, and origin, longitude and sub
 * features as related objects. LoadObject reads those names back after the version check and the
 * base load, and Dispose releases the native object and clears the pointer.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Diagnostics.CodeAnalysis;
using MidaVex.Geometry;
using System.Security.Permissions;
using System.Runtime.Versioning;
using System.Security;


namespace MidaVex.GdtAnalysis
{
    [Guid("D136F6E2-1E5C-432A-A44C-D9C9CB21851D")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
    [Description("A constructed bestfit plane object.")]
    public partial class GdtBestfitPlane : GdtSimplePlane, IGdtSubFeatures, IConstructPoints, ICloneable, IGdtPersistance
    {

        /// <summary>
        /// Native object owned by this class. It is null when allocation returned null or after
        /// dispose, and the accessors then return defaults.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTBestfitPlane* m_pCGDTBestfitPlane;
        private GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection;

        public unsafe GdtBestfitPlane()
        {
            try
            {
                // 736 bytes is the size the object is freed with, both in the failure path here
                // and in DisposeUnManaged.
                global::GDTAnalysis.CGDTBestfitPlane* pMemory = (global::GDTAnalysis.CGDTBestfitPlane*)Module1.@new(736UL);
                global::GDTAnalysis.CGDTBestfitPlane* pCGDTBestfitPlane = null;
                try
                {
                    // If in-place construction throws, the block is deleted and the exception
                    // rethrown before any pointer is stored.
                    if (pMemory != null)
                        pCGDTBestfitPlane = Module1.CGDTBestfitPlane_Construct(pMemory);
                }
                catch
                {
                    Module1.delete(pMemory, 736UL);
                    throw;
                }
                m_pCGDTBestfitPlane = pCGDTBestfitPlane;
                // The base keeps the same object through its plane interface but never releases
                // it; this class does.
                SetSimplePlane(((global::GDTAnalysis.IGDTSimplePlane*)pCGDTBestfitPlane));

            }
            catch
            {
                // A construction failure disposes the base part before rethrowing.
                base.Dispose(true);
                throw;
            }
        }

        [Description("The method used to evaluate the feature.")]
        public unsafe GdtBestfitPlaneEvalTech DesiredComputationTechnique
        {
            get
            {
                global::GDTAnalysis.CGDTBestfitPlane* pCGDTBestfitPlane = m_pCGDTBestfitPlane;
                // With no native object the technique reads as LeastSquares, which is value 0.
                return (pCGDTBestfitPlane != null) ? (GdtBestfitPlaneEvalTech)pCGDTBestfitPlane->DesiredComputationTechnique : GdtBestfitPlaneEvalTech.LeastSquares;
            }
            set
            {
                global::GDTAnalysis.CGDTBestfitPlane* pCGDTBestfitPlane = m_pCGDTBestfitPlane;
                if (pCGDTBestfitPlane != null)
                    pCGDTBestfitPlane->DesiredComputationTechnique = (int)value;
            }
        }

        [Description("The geometry the feature is required to be solved as.")]
        public unsafe GdtFeatureSolvedAs RequiredSolvedAs
        {
            get
            {
                global::GDTAnalysis.CGDTBestfitPlane* pCGDTBestfitPlane = m_pCGDTBestfitPlane;
                // Reads NotSolved with no native object, and the setter is then ignored.
                return (pCGDTBestfitPlane != null) ? (GdtFeatureSolvedAs)pCGDTBestfitPlane->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved;
            }
            set
            {
                global::GDTAnalysis.CGDTBestfitPlane* pCGDTBestfitPlane = m_pCGDTBestfitPlane;
                if (pCGDTBestfitPlane != null)
                    pCGDTBestfitPlane->RequiredSolvedAs = (int)value;
            }
        }

        [Description("The nominal length of the plane.")]
        public unsafe double NomLength
        {
            get
            {
                return (m_pCGDTBestfitPlane != null) ? m_pCGDTBestfitPlane->NomLength : 0.0;
            }
            set
            {
                if (m_pCGDTBestfitPlane != null)
                    m_pCGDTBestfitPlane->NomLength = value;
                // Raised as FeatureBoundary even if no native object took the value.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }
        }

        [Description("The nominal width of the plane.")]
        public unsafe double NomWidth
        {
            get
            {
                return (m_pCGDTBestfitPlane != null) ? m_pCGDTBestfitPlane->NomWidth : 0.0;
            }
            set
            {
                if (m_pCGDTBestfitPlane != null)
                    m_pCGDTBestfitPlane->NomWidth = value;
                // Width, like length, reports FeatureBoundary.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }
        }

        [Description("Returns the nominal origin.")]
        public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
        {
            // Reads the three-element origin array of the bestfit object. With no native object
            // the origin is (0, 0, 0).
            double[] v = m_pCGDTBestfitPlane != null ? m_pCGDTBestfitPlane->NomOrigin : new double[3];
            return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal origin.")]
        public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
        {
            if (m_pCGDTBestfitPlane != null)
                m_pCGDTBestfitPlane->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Returns the nominal longitude.")]
        public unsafe MidaVex.Geometry.GeoUnitVector GetNomLongitude()
        {
            // Components come back as I, J and K, in the order SetNomLongitude writes them.
            double[] v = m_pCGDTBestfitPlane != null ? m_pCGDTBestfitPlane->NomLongitude : new double[3];
            return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal longitude.")]
        public unsafe void SetNomLongitude(MidaVex.Geometry.GeoUnitVector value)
        {
            if (m_pCGDTBestfitPlane != null)
                m_pCGDTBestfitPlane->NomLongitude = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
            // Reported as FeatureGeometric, like the origin and unlike the size setters.
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        #region IGDTFeature implementation

        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
        {

            global::GDTAnalysis.CCommandErrorQueue* pCCommandErrorQueue;
            global::GDTAnalysis.CCommandConfiguration* pCCommandConfiguration;


            // A null configuration or message collection reaches the native compute as a null
            // pointer.
            CommandConfiguration l_commandConfiguration = m_commandConfiguration;
            if (l_commandConfiguration != null)
                pCCommandConfiguration = l_commandConfiguration.m_pCCommandConfiguration;
            else
                pCCommandConfiguration = null;


            if (msgs != null) 
                pCCommandErrorQueue = msgs.m_pCCommandErrorQueue;
            else
                pCCommandErrorQueue = null;






            // Update must follow the native call so that the managed collection picks up what the
            // call queued.
            bool retVal = Module1.CGDTBestfitPlane_Compute((global::GDTAnalysis.IGDTBestfitPlane*)m_pCGDTBestfitPlane, (global::GDTAnalysis.GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);
            
            if (msgs != null) 
                msgs.Update();

            return retVal;
        }

        [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public unsafe bool Compute(GdtActualNominal which)
        {

            global::GDTAnalysis.CCommandErrorQueue* pCCommandErrorQueue;
            global::GDTAnalysis.CCommandConfiguration* pCCommandConfiguration;


            CommandConfiguration l_commandConfiguration = m_commandConfiguration;
            if (l_commandConfiguration != null)
                pCCommandConfiguration = l_commandConfiguration.m_pCCommandConfiguration;
            else
                pCCommandConfiguration = null;


            // Without a queue, messages from this overload are not collected.
            pCCommandErrorQueue = null;


            return Module1.CGDTBestfitPlane_Compute((global::GDTAnalysis.IGDTBestfitPlane*)m_pCGDTBestfitPlane, (global::GDTAnalysis.GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);
        }

        [Description("Method to release features referenced by this object.")]
        [ComVisible(false)]
        public override void ReleaseFeatureReferences()
        {
            // Sub features are detached before the base releases its references.
            SetSubFeatures(null);
            base.ReleaseFeatureReferences();
        }

        #endregion


        #region IGdtPersistance

        /// <summary>
        /// Only version 1 loads. GetVersion writes this number, which is separate from the private
        /// field of the same name in GdtSimplePlane.
        /// </summary>
        static private int m_version = 1;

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

            GdtPersistancePairCollection pCGdtPersistancePairCollection = base.GetIntegers();

            // [EvalTech int]
            System.ValueType value = (int)DesiredComputationTechnique;
            // Saved as the enum's int value, so renumbering GdtBestfitPlaneEvalTech changes what
            // saved data means.
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("EvalTech", value));

            // [RequiredSolvedAs int]
            value = (int)RequiredSolvedAs;
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("RequiredSolvedAs", value));

            return pCGdtPersistancePairCollection;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection pCGdtPersistancePairCollection = base.GetDoubles();

            // [NomLength dbl]
            System.ValueType value = NomLength;
            // Both sizes are boxed as doubles, and LoadObject unboxes them with (double), which
            // accepts only a boxed double.
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("NomLength", value));

            // [NomWidth dbl]
            value = NomWidth;
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("NomWidth", value));


            return pCGdtPersistancePairCollection;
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
            GdtPersistancePairCollection pCGdtPersistancePairCollection = base.GetRelatedObjects();

            // These names must match those LoadObject looks for. Unlike the line, no top or bottom
            // plane is saved.
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("NomOrigin", GetNomOrigin()));
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("NomLongitude", GetNomLongitude()));
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("SubFeatures", GetSubFeatures()));

            return pCGdtPersistancePairCollection;

        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {

            // Base references come first, and the sub features then add theirs to the same
            // collection.
            GdtPersistancePairCollection pCReferencedFeatures = base.ReferencedFeatures(current);

            //	This is a hybrid class, so we need to get the sub features
            GdtAppliedFeatureCollection pSubFeatures;
            pSubFeatures = GetSubFeatures();
            if (pSubFeatures != null)
                pCReferencedFeatures = pSubFeatures.ReferencedFeatures(pCReferencedFeatures);

            return pCReferencedFeatures;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            // Sub features add their annotations to the base result.
            GdtPersistancePairCollection pCReferencedAnnotations = base.ReferencedAnnotations(current);

            //	This is a hybrid class, so we need to get the sub features
            GdtAppliedFeatureCollection pSubFeatures;
            pSubFeatures = GetSubFeatures();
            if (pSubFeatures != null)
                pCReferencedAnnotations = pSubFeatures.ReferencedAnnotations(pCReferencedAnnotations);

            return pCReferencedAnnotations;

        }

        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Rejects any version but 1 before touching any state.
            if (version != m_version)
                return false;


            // The base levels load first, and a failure there ends the load.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            int     numFound = 0;
        
            if (integers != null)
            {
                for (int i = 0; i < integers.Count; ++i)
                {

                    GdtPersistancePair lPersistancePair = integers[i];

                    if (lPersistancePair.Name.CompareTo("EvalTech") == 0)
                    {
                        numFound++;
                        // Unboxing throws InvalidCastException if the stored object is not a boxed
                        // int.
                        DesiredComputationTechnique = (GdtBestfitPlaneEvalTech)(int)lPersistancePair.NamedObject;
                    }
                    else if (lPersistancePair.Name.CompareTo("RequiredSolvedAs") == 0)
                    {
                        numFound++;
                        RequiredSolvedAs = (GdtFeatureSolvedAs) (int)lPersistancePair.NamedObject;
                    }

                    // Stops after two matches. A duplicate also counts, so two EvalTech pairs end
                    // the scan before a later RequiredSolvedAs is read.
                    if (numFound >= 2)
                        break;

                }
            }

            numFound = 0;

            if (doubles != null)
            {
                for (int i = 0; i < doubles.Count; ++i)
                {

                    GdtPersistancePair lPersistancePair = doubles[i];

                    // [NomLength dbl]
                    if (lPersistancePair.Name.CompareTo("NomLength") == 0)
                    {
                        numFound++;
                        // The same unboxing rule applies here: the stored object must be a boxed
                        // double.
                        NomLength = (double)lPersistancePair.NamedObject;
                    }

                    // [NomWidth dbl]
                    else if (lPersistancePair.Name.CompareTo("NomWidth") == 0)
                    {
                        numFound++;
                        NomWidth = (double) lPersistancePair.NamedObject;
                    }

                    
                    if (numFound >= 2)
                        break;

                }
            }


            // Reset for the related-object scan, which expects three keys.
            numFound = 0;

            if (relatedobjects != null)
            {

                for (int i = 0; i < relatedobjects.Count; ++i)
                {

                    GdtPersistancePair lPersistancePair = relatedobjects[i];

                    if (lPersistancePair.Name.CompareTo("NomOrigin") == 0)
                    {
                        numFound++;

                        // The as cast gives null for a mistyped object, and SetNomOrigin then
                        // stores zeros.
                        SetNomOrigin(lPersistancePair.NamedObject as GeoPoint);
                    }

                    else if (lPersistancePair.Name.CompareTo("NomLongitude") == 0)
                    {
                        numFound++;

                        SetNomLongitude(lPersistancePair.NamedObject as GeoUnitVector);
                    }

                    else if (lPersistancePair.Name.CompareTo("SubFeatures") == 0)
                    {
                        numFound++;

                        SetSubFeatures(lPersistancePair.NamedObject as GdtAppliedFeatureCollection);
                    }

                    

                    if (numFound >= 3)
                        break;
                }

            }

            // Missing keys leave the current values in place, and the load still returns true.
            return true;

        }


        #endregion


        [Guid("6C5B7E5E-D558-464E-B6CD-666B3A151479")]
        [ComVisible(true)]
        [Description("The method used to evaluate the feature.")]
        public enum GdtBestfitPlaneEvalTech : int
        {
            /// <summary>
            /// Numbered 0 to 5 in order, so HighPoint is 4. These ints are what is saved and
            /// loaded.
            /// </summary>
            LeastSquares,
            MinimumSeparation,
            LeastSquaresHighPoint,
            LeastSquaresLowPoint,
            HighPoint,
            LowPoint
        }; // GdtBestfitPlaneEvalTech


        [Description("A string describing the object type")]
        public override String ToString()
        {
            // The display name comes from a resource string.
            return Module1.ResourceString("IDS_BESTFITPLANE");
        }



     

        #region IDisposable Members

        private void DisposeManaged()
        {
            // Managed disposal only releases the native object.
            DisposeUnManaged();
        }

        /// <summary>
        /// Releases the native plane with the 736 bytes it was allocated with.
        /// </summary>
        private unsafe void DisposeUnManaged()
        {
            // The pointer is cleared after release so that a second dispose does not free the
            // object again.
            if (m_pCGDTBestfitPlane != null)
            {
                Module1.ReleaseObject(m_pCGDTBestfitPlane, 736UL);
                m_pCGDTBestfitPlane = null;
            }
        }
 
#pragma warning disable 105

        /// <summary>
        /// The native release runs before the base dispose, and the finally keeps the base dispose
        /// running even if the release throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing)
        {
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
                    DisposeUnManaged();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
            return;
        }
#pragma warning restore 105
        #endregion
    }
}
