/*
 * Wraps a native bestfit line object for managed and COM callers. The constructor allocates and
 * constructs the native object and hands it to the simple-line base. The properties and Get/Set
 * methods read and write its nominal values, and Compute runs the native fit. Nominal setters
 * raise OnNominalModified so that listeners learn of boundary or geometric changes. For
 * persistence, GetIntegers, GetDoubles and GetRelatedObjects write named pairs, and LoadObject
 * reads them back by the same names after the version check and the base class load. Dispose
 * releases the native object with the size it was allocated with and clears the pointer.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
    [Guid("09CD6DBA-6277-4B21-8804-DC55B1FF9006")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
    [Description("A constructed bestfit line object.")]
    public partial class GdtBestfitLine : GdtSimpleLine, IGdtSubFeatures, IConstructPoints, ICloneable, IGdtPersistance
    {

        /// <summary>
        /// Persistence version of this class. GetVersion reports it, and LoadObject returns false
        /// for any other number: data saved as version 2 is rejected while this field holds 1.
        /// </summary>
        static int            m_version = 1;

        /// <summary>
        /// Native bestfit object owned by this class. It is null if allocation returned null or
        /// after dispose, and the properties and Get/Set methods then fall back to defaults.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTBestfitLine* m_pCGDTBestfitLine;
        private GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection;

        public unsafe GdtBestfitLine()
        {
            try
            {
                // Raw 1040-byte block for the native object. The same size is passed to delete on
                // failure here and to ReleaseObject in DisposeUnManaged.
                global::GDTAnalysis.CGDTBestfitLine* pMemory = (global::GDTAnalysis.CGDTBestfitLine*)Module1.@new(1040UL);
                global::GDTAnalysis.CGDTBestfitLine* pCGDTBestfitLine = null;
                try
                {
                    // Construct runs in place only when allocation succeeded. If it throws, the
                    // block is freed and the exception rethrown before any pointer is stored.
                    if (pMemory != null)
                        pCGDTBestfitLine = Module1.CGDTBestfitLine_Construct(pMemory);
                }
                catch
                {
                    Module1.delete(pMemory, 1040UL);
                    throw;
                }
                m_pCGDTBestfitLine = pCGDTBestfitLine;
                // Hands the same object to the simple-line base as its line interface, so base
                // members work on the object this class owns.
                SetSimpleLine(((global::GDTAnalysis.IGDTSimpleLine*)pCGDTBestfitLine));

            }
            catch
            {
                // A failure anywhere in construction disposes the base part before rethrowing.
                base.Dispose(true);
                throw;
            }
        }

        #region IGDTBestfitLine implementation

        [Description("True if the line should be extrapolated.")]
        public unsafe bool IsAxisExtrapolated
        {
            [return : MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                global::GDTAnalysis.CGDTBestfitLine* pCGDTBestfitLine = m_pCGDTBestfitLine;
                
                // With no native object this reads as true, while the other properties here fall
                // back to zero or a fixed enum value.
                bool ret = true;
                if (pCGDTBestfitLine != null)
                    ret = Module1.CGDTBestfitLine_get_IsAxisExtrapolated((global::GDTAnalysis.IGDTBestfitLine*)pCGDTBestfitLine);

                return ret;

            }
            set
            {
                global::GDTAnalysis.CGDTBestfitLine* pCGDTBestfitLine = m_pCGDTBestfitLine;

                // Setting with no native object is silently ignored.
                if (pCGDTBestfitLine != null)
                    Module1.CGDTBestfitLine_set_IsAxisExtrapolated((global::GDTAnalysis.IGDTBestfitLine*)pCGDTBestfitLine, value);
            }
        }

        [Description("The method used to evaluate the feature.")]
        public unsafe GdtBestfitLineEvalTech DesiredComputationTechnique
        {
            get
            {
                global::GDTAnalysis.CGDTBestfitLine* pCGDTBestfitLine = m_pCGDTBestfitLine;
                // The technique is stored natively as an int and cast back to the enum. With no
                // native object it reads as LeastSquares.
                return (pCGDTBestfitLine != null) ? (GdtBestfitLineEvalTech)pCGDTBestfitLine->DesiredComputationTechnique : GdtBestfitLineEvalTech.LeastSquares;
            }
            set
            {
                global::GDTAnalysis.CGDTBestfitLine* pCGDTBestfitLine = m_pCGDTBestfitLine;
                if (pCGDTBestfitLine != null)
                    pCGDTBestfitLine->DesiredComputationTechnique = (int)value;
            }
        }

        [Description("The geometry the feature is required to be solved as.")]
        public unsafe GdtFeatureSolvedAs RequiredSolvedAs
        {
            get
            {
                global::GDTAnalysis.CGDTBestfitLine* pCGDTBestfitLine = m_pCGDTBestfitLine;
                // Reads NotSolved when there is no native object, and the setter then does
                // nothing.
                return (pCGDTBestfitLine != null) ? (GdtFeatureSolvedAs)pCGDTBestfitLine->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved;
            }
            set
            {
                global::GDTAnalysis.CGDTBestfitLine* pCGDTBestfitLine = m_pCGDTBestfitLine;
                if (pCGDTBestfitLine != null)
                    pCGDTBestfitLine->RequiredSolvedAs = (int)value;
            }
        }


        [Description("The nominal length of the line.")]
        public unsafe double NomLength
        {
            get
            {
                return (m_pCGDTBestfitLine != null) ? m_pCGDTBestfitLine->NomLength : 0.0;
            }
            set
            {
                if (m_pCGDTBestfitLine != null)
                    m_pCGDTBestfitLine->NomLength = value;
                // The event fires even when no native object took the value. FeatureBoundary is
                // used here, while origin and normal changes report FeatureGeometric.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }
        }

        [Description("Returns the nominal origin.")]
        public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
        {
            // The native origin is a three-element array of X, Y and Z. With no native object the
            // point is built from zeros, giving (0, 0, 0).
            double[] v = m_pCGDTBestfitLine != null ? m_pCGDTBestfitLine->NomOrigin : new double[3];
            return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal origin.")]
        public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
        {
            // A null point stores zeros rather than keeping the old origin. As a result, a
            // related-object pair that is not a GeoPoint resets the origin to (0, 0, 0).
            if (m_pCGDTBestfitLine != null)
                m_pCGDTBestfitLine->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Returns the nominal direction.")]
        public unsafe MidaVex.Geometry.GeoUnitVector GetNomNormal()
        {
            // Components are I, J and K, in the same order that SetNomNormal writes them.
            double[] v = m_pCGDTBestfitLine != null ? m_pCGDTBestfitLine->NomNormal : new double[3];
            return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal direction.")]
        public unsafe void SetNomNormal(MidaVex.Geometry.GeoUnitVector value)
        {
            if (m_pCGDTBestfitLine != null)
                m_pCGDTBestfitLine->NomNormal = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Returns the nominal top plane.")]
        public unsafe MidaVex.Geometry.GeoPlane GetNomTop()
        {
            // The six values are a point X, Y, Z followed by a direction I, J, K, passed to XYZIJK
            // in that order.
            double[] v = m_pCGDTBestfitLine != null ? m_pCGDTBestfitLine->NomTop : new double[6];
            MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
            result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
            return result;
        }

        [Description("Sets the nominal top plane.")]
        public unsafe void SetNomTop(MidaVex.Geometry.GeoPlane value)
        {
            // A null plane stores six zeros. Like NomLength, a change here is reported as
            // FeatureBoundary.
            if (m_pCGDTBestfitLine != null)
                m_pCGDTBestfitLine->NomTop = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
        }

        [Description("Returns the nominal bottom plane.")]
        public unsafe MidaVex.Geometry.GeoPlane GetNomBottom()
        {
            double[] v = m_pCGDTBestfitLine != null ? m_pCGDTBestfitLine->NomBottom : new double[6];
            MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
            result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
            return result;
        }

        [Description("Sets the nominal bottom plane.")]
        public unsafe void SetNomBottom(MidaVex.Geometry.GeoPlane value)
        {
            // Same layout and null handling as SetNomTop, applied to the bottom plane.
            if (m_pCGDTBestfitLine != null)
                m_pCGDTBestfitLine->NomBottom = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
        }

        #endregion

        #region IGDTFeature implementation

        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
        {


            global::GDTAnalysis.CCommandErrorQueue* pCCommandErrorQueue;
            global::GDTAnalysis.CCommandConfiguration* pCCommandConfiguration;


            // Either pointer may be null: a missing configuration or message collection reaches
            // the native compute as a null pointer.
            CommandConfiguration l_commandConfiguration = m_commandConfiguration;
            if (l_commandConfiguration != null)
                pCCommandConfiguration = l_commandConfiguration.m_pCCommandConfiguration;
            else
                pCCommandConfiguration = null;


            if (msgs != null) 
                pCCommandErrorQueue = msgs.m_pCCommandErrorQueue;
            else
                pCCommandErrorQueue = null;






            // The native call fills the error queue owned by msgs. Update must come after it so
            // that the managed collection picks up what was queued.
            bool retVal = Module1.CGDTBestfitLine_Compute((global::GDTAnalysis.IGDTBestfitLine*)m_pCGDTBestfitLine, (global::GDTAnalysis.GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);
            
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


            // No queue is passed, so native messages from this overload are not collected.
            pCCommandErrorQueue = null;


            return Module1.CGDTBestfitLine_Compute((global::GDTAnalysis.IGDTBestfitLine*)m_pCGDTBestfitLine, (global::GDTAnalysis.GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);
        }

        [Description("Method to release features referenced by this object.")]
        [ComVisible(false)]
        public override void ReleaseFeatureReferences()
        {
            // Sub features are detached first, then the base drops its own references.
            SetSubFeatures(null);
            base.ReleaseFeatureReferences();
        }

        #endregion


        #region IGdtPersistance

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
            // The enum is saved as its int value and LoadObject casts it back, so the enum's
            // numbering is part of the saved format.
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("EvalTech", value));

            // [IsAxisExtrapolated int] bool
            value = (IsAxisExtrapolated ? 1:0);
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("IsAxisExtrapolated", value));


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
            // Boxed as a double. LoadObject unboxes it with (double), which accepts only a boxed
            // double.
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("NomLength", value));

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

            // Each key must match a name that LoadObject checks for. A key it does not recognise
            // loads as absent and leaves the current value.
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("NomOrigin", GetNomOrigin()));
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("NomNormal", GetNomNormal()));
            // The sub-feature collection is saved as the object itself, and LoadObject passes it
            // back to SetSubFeatures.
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("SubFeatures", GetSubFeatures()));
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("NomTop", GetNomTop()));
            pCGdtPersistancePairCollection.Add(new GdtPersistancePair("NomBottom", GetNomBottom()));


            return pCGdtPersistancePairCollection;
        }


        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {

            // The base result is threaded through the sub features, which add their references to
            // the same collection.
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
            GdtPersistancePairCollection pCReferencedAnnotations = base.ReferencedAnnotations(current);


            GdtAppliedFeatureCollection pSubFeatures;
            pSubFeatures = GetSubFeatures();
            // Sub features add their annotations to the base result in the same way.
            if (pSubFeatures != null)
                pCReferencedAnnotations = pSubFeatures.ReferencedAnnotations(pCReferencedAnnotations);


            return pCReferencedAnnotations;
        }



        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Only data saved as version 1 loads. Any other number returns false before any state
            // is changed.
            if (version != m_version)
                return false;


            // The base levels load first, and a failure there ends the load with false.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            // Counts matched names so that each scan can stop early once it has seen the expected
            // number of keys.
            int     numFound = 0;
        
            if (integers != null)
            {
                for (int i = 0; i < integers.Count; ++i)
                {

                    GdtPersistancePair lPersistancePair = integers[i];

                    if (lPersistancePair.Name.CompareTo("EvalTech") == 0)
                    {
                        numFound++;
                        // The unboxing cast throws InvalidCastException unless the stored object
                        // is a boxed int.
                        DesiredComputationTechnique = (GdtBestfitLineEvalTech)(int)lPersistancePair.NamedObject;
                    }
                    else if  (lPersistancePair.Name.CompareTo("RequiredSolvedAs") == 0)
                    {
                        numFound++;
                        RequiredSolvedAs = (GdtFeatureSolvedAs)(int)lPersistancePair.NamedObject;
                    }
                    else if (lPersistancePair.Name.CompareTo("IsAxisExtrapolated") == 0)
                    {
                        numFound++;
                        IsAxisExtrapolated = (((int)(lPersistancePair.NamedObject) != 0) ? true : false);
                    }

                    // A duplicate name also counts. With EvalTech twice and then RequiredSolvedAs,
                    // the count reaches 3 and a later IsAxisExtrapolated pair is never read.
                    if (numFound >= 3)
                        break;

                }
            }

            // Reset for the doubles scan, which stops after its single key.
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
                        NomLength = (double)lPersistancePair.NamedObject;
                    }

                    if (numFound >= 1)
                        break;

                }
            }


            // Reset for the related-object scan, which expects five keys.
            numFound = 0;

            if (relatedobjects != null)
            {

                for (int i = 0; i < relatedobjects.Count; ++i)
                {

                    GdtPersistancePair lPersistancePair = relatedobjects[i];

                    if (lPersistancePair.Name.CompareTo("NomOrigin") == 0)
                    {
                        numFound++;

                        // The as cast yields null for a mistyped object, and the setter then
                        // stores zeros.
                        SetNomOrigin(lPersistancePair.NamedObject as MidaVex.Geometry.GeoPoint);
                    }

                    else if (lPersistancePair.Name.CompareTo("NomNormal") == 0)
                    {
                        numFound++;

                        SetNomNormal(lPersistancePair.NamedObject as GeoUnitVector);
                    }

                    else if (lPersistancePair.Name.CompareTo("SubFeatures") == 0)
                    {
                        numFound++;

                        // Passes null when the object is not a GdtAppliedFeatureCollection.
                        SetSubFeatures(lPersistancePair.NamedObject as GdtAppliedFeatureCollection);
                    }

                    else if (lPersistancePair.Name.CompareTo("NomTop") == 0)
                    {
                        numFound++;

                        SetNomTop(lPersistancePair.NamedObject as GeoPlane);
                    }

                    else if (lPersistancePair.Name.CompareTo("NomBottom") == 0)
                    {
                        numFound++;

                        SetNomBottom(lPersistancePair.NamedObject as GeoPlane);
                    }

                    if (numFound >= 5)
                        break;
                }

            }

            // Missing keys are not an error: the load succeeds and those values keep what they
            // held.
            return true;

        }


        #endregion


        [Guid("358F62F0-C506-4ABD-86B0-E56E968F8CA9")]
        [ComVisible(true)]
        [Description("The method used to evaluate the feature.")]
        public enum GdtBestfitLineEvalTech : int
        {
            /// <summary>
            /// Default numbering makes LeastSquares 0 and MinimumSeparation 1. These ints are what
            /// GetIntegers saves.
            /// </summary>
            LeastSquares,
            MinimumSeparation
        }; // GdtBestfitLineEvalTech


        [Description("A string describing the object type")]
        public override String ToString()
        {
            // The display name comes from a resource string, not from the type name.
            return Module1.ResourceString("IDS_BESTFITLINE");
        }




        #region IDisposable Members

        private void DisposeManaged()
        {
            // Managed disposal frees nothing extra of its own, so it only releases the native
            // object.
            DisposeUnManaged();
        }

        /// <summary>
        /// Releases the native line with the 1040 bytes it was allocated with.
        /// </summary>
        private unsafe void DisposeUnManaged()
        {
            // Clearing the pointer after release makes a second dispose skip the release, and
            // afterwards the accessors return their defaults.
            if (m_pCGDTBestfitLine != null)
            {
                Module1.ReleaseObject(m_pCGDTBestfitLine, 1040UL);
                m_pCGDTBestfitLine = null;
            }
        }

        /// <summary>
        /// Both paths release the native object first and run the base dispose in a finally, so the
        /// base is disposed even if the release throws.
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
        #endregion
    }
}
