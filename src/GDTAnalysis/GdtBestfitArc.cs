/*
 * Wraps a native bestfit arc object, reached through a raw pointer, as a managed feature. The
 * wrapper exposes the object's evaluation technique and required solved-as geometry, runs the
 * bestfit circle computation, and saves and restores its state as named pairs. The constructor
 * allocates and builds the native object, keeps the pointer, and hands it to the base
 * simple-circle class. Dispose frees the object again through ReleaseNativeObject. GetIntegers and
 * GetRelatedObjects add entries under the names "EvalTech", "RequiredSolvedAs" and "SubFeatures",
 * and LoadObject reads them back under the same names after checking the version and letting the
 * base load first.
 */
#pragma warning disable CS0108
#pragma warning disable CS0162
#pragma warning disable CS0219
#pragma warning disable 0169, 0414  // disable warnings on unused private fields
#pragma warning disable CS1591      // disable warnings on missing comments
using System;
using System.Resources;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using System.ComponentModel;
namespace MidaVex.GdtAnalysis
{
#pragma warning disable CS1591

	#region ExternalTypes
	#endregion

	#region Type declarations

	#region Interfaces

	#region Enums
	#endregion
	#endregion

	#region Value Types
	#endregion

	#region RefClasses

    /// <summary>
    /// A constructed bestfit arc feature object.
    /// </summary>
    [Guid("98BE9F15-BD78-4888-8C6F-DDD83C56ACA7")]
    [CLSCompliant(true)]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Description("A constructed bestfit arc feature object.")]
    public unsafe partial class GdtBestfitArc : GdtSimpleCircle, IGdtSubFeatures, IConstructPoints, System.ICloneable, IGdtPersistance
    {
        /// <summary>
        /// These values reach the native field as plain int casts in DesiredComputationTechnique,
        /// and LoadObject casts stored values back to this enum, so each name has to keep its
        /// current number.
        /// </summary>
        [Guid("02979907-E6E3-47D5-A9F0-8EE174491C4B")]
        [Description("The method used to evaluate the feature.")]
        [ComVisible(true)]
        public enum GdtBestfitArcEvalTech
        {
            LeastSquares = 0,
            MinimumCircumscribe = 1,
            MaximumInscribe = 2,
            MinimumSeparation = 3,
        };
        /// <summary>
        /// This instance owns the pointer. It is null if the allocation returned null, and again
        /// after ReleaseNativeObject, and every member that reads it checks for null first.
        /// </summary>
        unsafe private global::GDTAnalysis.CGDTBestfitArc* m_pCGDTBestfitArc;

        GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection = null;

        [Description("The method used to evaluate the feature.")]
        unsafe public GdtBestfitArcEvalTech DesiredComputationTechnique
        {
            get
            {
                // With no native object the getter reports LeastSquares, so a released object
                // reads as the default instead of dereferencing null.
                return (m_pCGDTBestfitArc != null) ? (GdtBestfitArcEvalTech)m_pCGDTBestfitArc->DesiredComputationTechnique : GdtBestfitArcEvalTech.LeastSquares;
            }
            set
            {
                // With no native object the write is dropped without error, so LoadObject on a
                // released object quietly loses the stored technique.
                if(m_pCGDTBestfitArc != null)
                    m_pCGDTBestfitArc->DesiredComputationTechnique = (int)value;
            }
        }

        [Description("The geometry the feature is required to be solved as.")]
        unsafe public GdtFeature.GdtFeatureSolvedAs RequiredSolvedAs
        {
            get
            {
                // Falls back to NotSolved when there is no native object, the same way
                // DesiredComputationTechnique falls back to LeastSquares.
                return (m_pCGDTBestfitArc != null) ? (GdtFeature.GdtFeatureSolvedAs)m_pCGDTBestfitArc->RequiredSolvedAs : GdtFeature.GdtFeatureSolvedAs.NotSolved;
            }
            set
            {
                if(m_pCGDTBestfitArc != null)
                    m_pCGDTBestfitArc->RequiredSolvedAs = (int)value;
            }
        }

        /// <summary>
        /// Allocates 840 bytes and constructs the native arc inside them. If construction throws,
        /// the block is freed with the same size and the exception is rethrown. If the allocation
        /// returns null, construction is skipped and a null pointer is stored and passed on. Any
        /// failure also disposes the base before rethrowing.
        /// </summary>
        unsafe public GdtBestfitArc() /* MdFuncName="GdtBestfitArc_GdtBestfitArc" MdGuid="1EC53A63-E12E-4D19-A23F-064D26476DEE" */
        {
            try
            {
                global::GDTAnalysis.CGDTBestfitArc* pMemory = (global::GDTAnalysis.CGDTBestfitArc*)Module1.@new(840ul);
                global::GDTAnalysis.CGDTBestfitArc* pObject = null;
                if(pMemory != null)
                {
                    try
                    {
                        pObject = Module1.ConstructBestfitArc(pMemory);
                    }
                    catch
                    {
                        Module1.delete(pMemory, 840ul);
                        throw;
                    }
                }
                m_pCGDTBestfitArc = pObject;
                // Passes the same native object to the base class, viewed through its
                // simple-circle interface, so the base and this class share one native instance.
                SetSimpleCircle((global::GDTAnalysis.IGDTSimpleCircle*)pObject);
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        unsafe public new bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs) /* UFunc MdMtdMapToUFunc=IGdtBestfitCircle::Compute opString="" bFatalGDTError="0" MdGuid="583DC53C-52A6-40E1-A806-F9BA56D5E42A" */
        {
            // A null msgs sends a null error queue, so the native side has nowhere to report
            // messages.
            global::GDTAnalysis.CCommandErrorQueue* p0 = (msgs != null) ? msgs.m_pCCommandErrorQueue : null;

            var cc = m_commandConfiguration;    //Important to keep a reference to the underlying command configuration
            global::GDTAnalysis.CCommandConfiguration* p2 = (cc != null) ? cc.m_pCCommandConfiguration : null;
            // The arc is computed by the bestfit circle routine through the circle interface of
            // the same native object. The managed enum is cast directly to the native
            // actual/nominal type, and the result is returned unchanged.
            bool result = Module1.ComputeBestfitCircle((global::GDTAnalysis.IGDTBestfitCircle*)m_pCGDTBestfitArc, (global::GDTAnalysis.GDTActualNominal)which, p0, p2);
            // Refreshes the managed message collection from the native queue after the call has
            // filled it.
            if(msgs != null)
                msgs.Update();
            return result;
        }

        [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        unsafe public new bool Compute(GdtActualNominal which) /* UFunc MdMtdMapToUFunc=IGdtBestfitCircle::Compute opString="" bFatalGDTError="0" MdGuid="E6A58C84-0459-42DA-82DD-ECD1705B9314" */
        {
            var cc = m_commandConfiguration;    //Important to keep a reference to the underlying command configuration
            global::GDTAnalysis.CCommandConfiguration* p2 = (cc != null) ? cc.m_pCCommandConfiguration : null;
            // Identical to the overload above except that a null error queue is always passed, so
            // no messages come back to the caller.
            bool result = Module1.ComputeBestfitCircle((global::GDTAnalysis.IGDTBestfitCircle*)m_pCGDTBestfitArc, (global::GDTAnalysis.GDTActualNominal)which, null, p2);
            return result;
        }

        /// <summary>
        /// The only version this class writes and accepts. LoadObject rejects any other number
        /// before reading a single pair.
        /// </summary>
        private static int m_version = 1;

        [Description("Method to release features referenced by this object.")]
        [ComVisible(false)]
        public override void ReleaseFeatureReferences() /* UFunc MdMtdMapToUFunc=IGdtPersistance::ReleaseFeatureReferences opString="" bFatalGDTError="0" MdGuid="137095C1-BC96-4A86-A9F7-3DBF2580D5B4" */
        {
            // Clears this class's sub-feature references before the base releases its own.
            SetSubFeatures(null);
            base.ReleaseFeatureReferences();
        }

        [ComVisible(false)]
        public override int GetVersion() /* UFunc MdMtdMapToUFunc=IGdtPersistance::GetVersion opString="" bFatalGDTError="0" MdGuid="360B4DB9-80CB-40AD-9A96-8B21511720A6" */
        {
            return m_version;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings() /* UFunc MdMtdMapToUFunc=IGdtPersistance::GetStrings opString="" bFatalGDTError="0" MdGuid="2141035D-4CF6-433D-859A-FFAE04E65230" */
        {
            GdtPersistancePairCollection _persist = base.GetStrings();

            return _persist;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers() /* UFunc MdMtdMapToUFunc=IGdtPersistance::GetIntegers opString="" bFatalGDTError="0" MdGuid="DCF4A2C8-8388-41B9-A419-1BC42F59D75E" */
        {
            GdtPersistancePairCollection _persist = base.GetIntegers();

            // The values come through the properties, so an object without a native instance saves
            // LeastSquares and NotSolved. These names must match the strings LoadObject compares
            // against.
            _persist.Add(new GdtPersistancePair("EvalTech", DesiredComputationTechnique));
            _persist.Add(new GdtPersistancePair("RequiredSolvedAs", RequiredSolvedAs));
            return _persist;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles() /* UFunc MdMtdMapToUFunc=IGdtPersistance::GetDoubles opString="" bFatalGDTError="0" MdGuid="045CB2CB-8CE9-49F3-AB50-1535B0623ECA" */
        {
            GdtPersistancePairCollection _persist = base.GetDoubles();

            return _persist;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures() /* UFunc MdMtdMapToUFunc=IGdtPersistance::GetFeatures opString="" bFatalGDTError="0" MdGuid="2EA3D304-F9FC-4031-899F-80FA9384C6A2" */
        {
            GdtPersistancePairCollection _persist = base.GetFeatures();

            return _persist;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations() /* UFunc MdMtdMapToUFunc=IGdtPersistance::GetAnnotations opString="" bFatalGDTError="0" MdGuid="43FEEED6-77B1-43A9-AE1C-46A1A6233D82" */
        {
            GdtPersistancePairCollection _persist = base.GetAnnotations();

            return _persist;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects() /* UFunc MdMtdMapToUFunc=IGdtPersistance::GetRelatedObjects opString="" bFatalGDTError="0" MdGuid="F2C8B3D7-0526-4D63-AC21-6140ADDE81B0" */
        {
            GdtPersistancePairCollection _persist = base.GetRelatedObjects();

            // Stores the sub-feature collection under "SubFeatures", the one key LoadObject looks
            // for among related objects.
            _persist.Add(new GdtPersistancePair("SubFeatures", GetSubFeatures()));
            return _persist;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current) /* UFunc MdMtdMapToUFunc=IGdtPersistance::ReferencedFeatures opString="" bFatalGDTError="0" MdGuid="FA22B414-F0CB-43F6-85A9-D01107EE027A" */
        {
            current = base.ReferencedFeatures(current);

            // The base entries are collected first and the sub-features' references are appended
            // to the same collection. When there are no sub-features, only the base entries come
            // back.
            GdtAppliedFeatureCollection pGdtSubFeatures = GetSubFeatures();
            if(pGdtSubFeatures != null)
                current = pGdtSubFeatures.ReferencedFeatures(current);

            return current;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current) /* UFunc MdMtdMapToUFunc=IGdtPersistance::ReferencedAnnotations opString="" bFatalGDTError="0" MdGuid="33F19410-D2D2-4B31-9099-C621157BE794" */
        {
            current = base.ReferencedAnnotations(current);

            GdtAppliedFeatureCollection pGdtSubFeatures = GetSubFeatures();
            if(pGdtSubFeatures != null)
                current = pGdtSubFeatures.ReferencedAnnotations(current);
            return current;
        }

        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(System.Int32 version,
                                        GdtPersistancePairCollection integers,
                                        GdtPersistancePairCollection doubles,
                                        GdtPersistancePairCollection strings,
                                        GdtPersistancePairCollection features,
                                        GdtPersistancePairCollection annotations,
                                        GdtPersistancePairCollection relatedobjects) /* UFunc MdMtdMapToUFunc=IGdtPersistance::LoadObject opString="" bFatalGDTError="0" MdGuid="A2F17106-655E-43F9-881C-A4791F6D0B7F" */
        {
            // For example, data saved with version 2 returns false here, and the base is never
            // asked to load.
            if(version != m_version)
                return false;

            if(!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            {
                System.Int32 found = 0;
                // Tolerates a null integers collection and skips unknown names. The loop stops
                // after two matches, and duplicates count too, so two "EvalTech" entries end the
                // loop before a later "RequiredSolvedAs" is read.
                for(System.Int32 i = 0; ((integers != null) && (i < integers.Count)); i = i + 1)
                {
                    GdtPersistancePair pair = integers[i];

                    {
                        {
                            if(pair.Name.CompareTo("EvalTech") == 0)
                            {
                                found = found + 1;
                                // Casting NamedObject to the enum unboxes it, so this throws if
                                // the stored value cannot be unboxed to that enum type.
                                DesiredComputationTechnique = (GdtBestfitArc.GdtBestfitArcEvalTech)pair.NamedObject;
                            }
                            else if(pair.Name.CompareTo("RequiredSolvedAs") == 0)
                            {
                                found = found + 1;
                                RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs)pair.NamedObject;
                            }
                        }
                        if(found >= 2)
                            break;
                    }
                }
            }
            {
                System.Int32 found = 0;
                for(System.Int32 i = 0; ((relatedobjects != null) && (i < relatedobjects.Count)); i = i + 1)
                {
                    GdtPersistancePair pair = relatedobjects[i];

                    {
                        {
                            if(pair.Name.CompareTo("SubFeatures") == 0)
                            {
                                found = found + 1;
                                // The as cast yields null when the stored object is not a
                                // GdtAppliedFeatureCollection, so a mismatched value clears the
                                // sub-features instead of throwing.
                                SetSubFeatures(pair.NamedObject as GdtAppliedFeatureCollection);
                            }
                        }
                        if(found >= 1)
                            break;
                    }
                }
            }
            // Returns true even when none of the keys were found. In that case the properties and
            // sub-features keep their previous values.
            return true;
        }

        [Description("A string describing the object type")]
        public override string ToString() /* UFunc MdMtdMapToUFunc=IGdtFeature::ToString opString="" bFatalGDTError="0" MdGuid="7BD05555-DC11-4DD3-BEBB-B32E47686B4C" */
        {
            // The display text is looked up from the resource table under IDS_BESTFITARC, not
            // taken from the type name.
            return Module1.ResourceString("IDS_BESTFITARC");
        }

        /// <summary>
        /// Release step for the disposing path. It currently does nothing beyond freeing the native
        /// object.
        /// </summary>
        private void Destroy()
        {
            ReleaseNativeObject();
        }

        unsafe private void ReleaseNativeObject()
        {
            // The size must match the 840 bytes allocated in the constructor.
            if(m_pCGDTBestfitArc != null)
            {
                Module1.ReleaseObject(m_pCGDTBestfitArc, 840ul);
                // Clearing the pointer makes a later release a no-op, and after this point the
                // properties return their defaults.
                m_pCGDTBestfitArc = null;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) /* MdDtor */
        {
            // Both branches free the native object first and call the base Dispose in a finally
            // block, so base cleanup still runs if freeing throws. The disposing path goes through
            // Destroy, while the finalizer path frees the object directly.
            if (disposing)
            {
                try
                {
                    Destroy();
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
                    ReleaseNativeObject();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
    #endregion

    #region interfaces
    #endregion

    #region Constants and Global Variables
    #endregion

    #region Static Functions
    #endregion
    #endregion
}
