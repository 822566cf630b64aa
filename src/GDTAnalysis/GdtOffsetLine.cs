/*
 * Wraps a native offset-line object, allocated as a 696-byte block, in a COM-visible managed
 * feature class derived from GdtSimpleLine. The constructor allocates and constructs the native
 * object and passes the same pointer to the base class through SetSimpleLine. The properties and
 * the nominal get/set methods read and write native fields, and fall back to fixed defaults when
 * the pointer is null. Compute hands the pointer, the inherited command configuration and an
 * optional error queue to a native routine. The persistence overrides append this class's values
 * by name to the base collections, and LoadObject reads them back only after the base load
 * succeeds.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

using MidaVex.Geometry;
using GDTAnalysis;

using System.Security.Permissions;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// An offset line feature object.
    /// </summary>
    [CLSCompliant(true)]
    [ComVisible(true), Guid("697EA8E9-B2BD-4F11-810C-910A58BDD384")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Description("An offset line feature object.") ]
    public unsafe partial class GdtOffsetLine : GdtSimpleLine , IGdtSubFeatures , IConstructPoints , ICloneable , IGdtPersistance
    {
        /// <summary>
        /// Version written by GetVersion and required by LoadObject, which rejects any other value,
        /// so changing it stops LoadObject from accepting data saved under the old number.
        /// </summary>
        private static int m_version = 1;
        /// <summary>
        /// Native object owned by this instance; every accessor checks it for null, and
        /// ReleaseUnmanaged sets it back to null.
        /// </summary>
        private unsafe CGDTOffsetLine* m_pCGDTOffsetLine;
        private GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection;

        /// <summary>
        /// Returns the type of method used to evaluate the offset line.
        /// </summary>
        [Description("The method used to compute the feature.") ]
        [ComVisible(true), Guid("FC6BB798-CCCE-4444-B1F8-35A379D921D0") ]
        public enum GdtOffsetLineEvalTech : int {
        /// <summary>
        /// The numeric values are cast directly to and from the native EvalTech integer and are
        /// also saved as integers, so renumbering changes the meaning of native and saved values.
        /// </summary>
        LeastSquares=0,
        MinimumSeparation=1,
        }
    
        /// <summary>
        /// Constructor.
        /// </summary>
        public GdtOffsetLine()
        {
            try
            {
                CGDTOffsetLine* pCGDTOffsetLine;
                // The byte count must match the 696 passed to delete and ReleaseObject, which free
                // the block.
                pCGDTOffsetLine = (CGDTOffsetLine*)Module1.@new(696);
                try
                {
                    // If allocation returned null the pointer stays null, and the object is still
                    // built; its accessors then return their defaults and setters do nothing.
                    if (pCGDTOffsetLine != null)
                        pCGDTOffsetLine = Module1.ConstructOffsetLine(pCGDTOffsetLine);
                    else
                        pCGDTOffsetLine = null;
                }
                catch
                {
                    // Native construction failed before the field was assigned, so Dispose could
                    // never free this block; it is freed here before the exception is rethrown.
                    Module1.delete(pCGDTOffsetLine, 696);
                    throw;
                }
                this.m_pCGDTOffsetLine = pCGDTOffsetLine;
                // The base class works on the same native memory through its simple-line
                // interface, so both layers see one object.
                this.SetSimpleLine((IGDTSimpleLine*) pCGDTOffsetLine);
            }
            catch
            {
                // Any failure during construction disposes the base part before the exception
                // propagates.
                base.Dispose(true);
                throw;
            }
        }

        [Description("The method used to compute the feature.")]
        public unsafe GdtOffsetLineEvalTech DesiredComputationTechnique
        {
            get
            {
                // Returns LeastSquares when there is no native object; the native integer is cast
                // without a range check, so an unknown value comes back as an unnamed enum number.
                return this.m_pCGDTOffsetLine != null ? (GdtOffsetLineEvalTech)this.m_pCGDTOffsetLine->EvalTech : GdtOffsetLineEvalTech.LeastSquares;
            }
            set
            {
                if (this.m_pCGDTOffsetLine != null)
                    this.m_pCGDTOffsetLine->EvalTech = (int)value;
            }
        }

        [Description("The geometry the feature is required to be solved as.")]
        public unsafe GdtFeature.GdtFeatureSolvedAs RequiredSolvedAs
        {
            get
            {
                // A missing native object reports NotSolved; as with EvalTech, the stored integer
                // is cast without validation.
                return this.m_pCGDTOffsetLine != null ? (GdtFeature.GdtFeatureSolvedAs)this.m_pCGDTOffsetLine->RequiredSolvedAs : GdtFeature.GdtFeatureSolvedAs.NotSolved;
            }
            set
            {
                if (this.m_pCGDTOffsetLine != null)
                    this.m_pCGDTOffsetLine->RequiredSolvedAs = (int)value;
            }
        }

        [Description("The nominal length of the feature.")]
        public unsafe double NomLength
        {
            get
            {
                return this.m_pCGDTOffsetLine != null ? this.m_pCGDTOffsetLine->NomLength : 0.0;
            }
            set
            {
                if (this.m_pCGDTOffsetLine != null)
                    this.m_pCGDTOffsetLine->NomLength = value;
                // The event fires even when the pointer is null and nothing was stored; length
                // changes report FeatureBoundary, while origin and normal changes report
                // FeatureGeometric.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }
        }

        [Description("Returns the nominal origin.")]
        public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
        {
            // Without a native object the result is the point (0, 0, 0), built from a new
            // three-element array.
            double[] v = m_pCGDTOffsetLine != null ? m_pCGDTOffsetLine->NomOrigin : new double[3];
            return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal origin.")]
        public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
        {
            if (m_pCGDTOffsetLine != null)
                m_pCGDTOffsetLine->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Returns the nominal direction.")]
        public unsafe MidaVex.Geometry.GeoUnitVector GetNomNormal()
        {
            double[] v = m_pCGDTOffsetLine != null ? m_pCGDTOffsetLine->NomNormal : new double[3];
            return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal direction.")]
        public unsafe void SetNomNormal(MidaVex.Geometry.GeoUnitVector value)
        {
            if (m_pCGDTOffsetLine != null)
                m_pCGDTOffsetLine->NomNormal = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).") ]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
        {
            CCommandErrorQueue* pCGDTCommandErrorQueue;
            CCommandConfiguration* pCGDTCommandConfiguration;
            // The configuration is inherited; when it is null, the native routine receives a null
            // configuration pointer.
            CommandConfiguration pCommandConfiguration = this.m_commandConfiguration;
            if (pCommandConfiguration != null)
                pCGDTCommandConfiguration = pCommandConfiguration.m_pCCommandConfiguration;
            else
                pCGDTCommandConfiguration = null;
            if (msgs != null)
                pCGDTCommandErrorQueue = msgs.m_pCCommandErrorQueue;
            else
                pCGDTCommandErrorQueue = null;
            // The managed enum is cast straight to the native one, so both must keep the same
            // numbering.
            bool flag = Module1.ComputeOffsetLine((IGDTOffsetLine*)this.m_pCGDTOffsetLine, (GDTActualNominal) which, pCGDTCommandErrorQueue, pCGDTCommandConfiguration);
            // Update runs after the native call so that the managed collection picks up whatever
            // the native queue collected during the computation.
            if (msgs != null)
                msgs.Update();
            return flag;
        }
        
        [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).") ]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public bool Compute(GdtActualNominal which)
        {
            CCommandConfiguration* pCGDTCommandConfiguration;
            CommandConfiguration pCommandConfiguration = this.m_commandConfiguration;
            if (pCommandConfiguration != null)
                pCGDTCommandConfiguration = pCommandConfiguration.m_pCCommandConfiguration;
            else
                pCGDTCommandConfiguration = null;
            // A null error queue is passed, so no messages reach any managed collection from this
            // overload.
            bool flag = Module1.ComputeOffsetLine((IGDTOffsetLine*)this.m_pCGDTOffsetLine, (GDTActualNominal) which, null, pCGDTCommandConfiguration);
            return flag;
        }

        // methods required by IGdtPersistance interface
        /// <summary>
        /// Method to release features referenced by this object.
        /// </summary>
        [ComVisible(false)]
        [Description("Method to release features referenced by this object.") ]
            public override void ReleaseFeatureReferences()
        {
            // Subfeature references are cleared before the base class releases its own references.
            this.SetSubFeatures(null);
            base.ReleaseFeatureReferences();
        }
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
            GdtPersistancePairCollection aggregatePersist = base.GetIntegers();
            // Each value is stored as a boxed int under a fixed name; LoadObject looks for exactly
            // "EvalTech" and "RequiredSolvedAs" and unboxes as Int32.
            ValueType item = (int)DesiredComputationTechnique;
            aggregatePersist.Add(new GdtPersistancePair("EvalTech", item));

            item = (int)RequiredSolvedAs;
            aggregatePersist.Add(new GdtPersistancePair("RequiredSolvedAs", item));
            return aggregatePersist;
        }

        [ComVisible(false)]
            public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection aggregatePersist = base.GetDoubles();
            // Stored as a boxed double, which LoadObject unboxes with a direct double cast.
            ValueType item = NomLength;
            aggregatePersist.Add(new GdtPersistancePair("NomLength", item));
            return aggregatePersist;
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
            GdtPersistancePairCollection aggregatePersist = base.GetRelatedObjects();
            // Origin and normal are saved as geometry objects, and the subfeature collection is
            // saved as whatever GetSubFeatures returns, possibly null.
            aggregatePersist.Add(new GdtPersistancePair("NomOrigin", this.GetNomOrigin()));
            aggregatePersist.Add(new GdtPersistancePair("NomNormal", this.GetNomNormal()));
            aggregatePersist.Add(new GdtPersistancePair("SubFeatures", this.GetSubFeatures()));
            return aggregatePersist;
        }

        [ComVisible(false)]
            public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // The base references are gathered first; the subfeature collection then adds its own,
            // and it is skipped when null.
            current = base.ReferencedFeatures(current);
            GdtAppliedFeatureCollection aggregate = this.GetSubFeatures();
            if(aggregate != null)
               current = aggregate.ReferencedFeatures(current);
            return current;
        }

        [ComVisible(false)]
            public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            current = base.ReferencedAnnotations(current);
            
            GdtAppliedFeatureCollection aggregate = this.GetSubFeatures();
            if(aggregate != null)
                current = aggregate.ReferencedAnnotations(current);
            return current;
        }

        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
            public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // A version mismatch returns false before the base load runs, so nothing is changed.
            if (version != m_version)
                return false;

            // Base state is loaded first; if it fails, none of this class's values are applied.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            int cnt = 0;
            GdtPersistancePair gdtPair;

            // The loop ends once two matching names have been counted, so duplicates count too.
            // For example, entries EvalTech, EvalTech, RequiredSolvedAs reach cnt 2 after the
            // second entry, and RequiredSolvedAs is never read.
            for (int i = 0; (integers != null) && (i < integers.Count); i++)
            {
                gdtPair = integers[i];
                if (gdtPair.Name.CompareTo("EvalTech") == 0)
                {
                    cnt += 1;
                    // The unboxing cast requires a boxed Int32; any other stored type throws
                    // InvalidCastException.
                    this.DesiredComputationTechnique = (GdtOffsetLine.GdtOffsetLineEvalTech)(Int32)(gdtPair.NamedObject);
                }
                else if (gdtPair.Name.CompareTo("RequiredSolvedAs") == 0)
                {
                    cnt += 1;
                    this.RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs)(Int32)(gdtPair.NamedObject);
                }
                if (cnt >= 2)
                    break;
            }

            cnt = 0;
            for (int i = 0; (doubles != null) && (i < doubles.Count); i++)
            {
                gdtPair = doubles[i];
                if (gdtPair.Name.CompareTo("NomLength") == 0)
                {
                    cnt = cnt + 1;
                    // Going through the property setter means the nominal-modified event is raised
                    // during loading as well.
                    this.NomLength = (double)(gdtPair.NamedObject);
                }
                if (cnt >= 1)
                    break;
            }

            cnt = 0;
            for (int i = 0; (relatedobjects != null) && (i < relatedobjects.Count); i++)
            {
                gdtPair = relatedobjects[i];
                if (gdtPair.Name.CompareTo("NomOrigin") == 0)
                {
                    cnt = cnt + 1;
                    // The "as" cast yields null for a wrong type, and SetNomOrigin then stores
                    // zeros; the same applies to NomNormal below.
                    this.SetNomOrigin(gdtPair.NamedObject as GeoPoint);
                }
                else if (gdtPair.Name.CompareTo("NomNormal") == 0)
                {
                    cnt = cnt + 1;
                    this.SetNomNormal(gdtPair.NamedObject as GeoUnitVector);
                }
                else if (gdtPair.Name.CompareTo("SubFeatures") == 0)
                {
                    cnt = cnt + 1;
                    // A missing or wrongly typed value clears the subfeatures by passing null.
                    this.SetSubFeatures(gdtPair.NamedObject as GdtAppliedFeatureCollection);
                }
                if (cnt >= 3)
                    break;
            }
            // Missing names are not an error; any value not found keeps whatever it held before
            // the load.
            return true;
        }

        [Description("A string describing the object type") ]
        public override string ToString()
        {
            // The display name comes from a resource string, not from the class name.
            return Module1.ResourceString("IDS_OFFSETLINE");
        }

        // IDisposable methods
        /// <summary>
        /// Releases the native line with the 696 bytes it was allocated with.
        /// </summary>
        private unsafe void ReleaseUnmanaged()
        {
            // The size passed here must equal the 696 bytes allocated in the constructor.
            Module1.ReleaseObject(this.m_pCGDTOffsetLine, 696);
            // Nulling the pointer makes later accessors return defaults instead of touching freed
            // memory.
            this.m_pCGDTOffsetLine = null;
        }

        /// <summary>
        /// Non-managed code cleanup.
        /// </summary>
        private void DestructorHook()
        {
            ReleaseUnmanaged();
        }
    
        /// <summary>
        /// Dispose pattern called by garbage collector.
        /// </summary>
        /// <param name="disposing"></param>
       [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches release the native object; the flag only changes what the base class
            // receives, and the finally blocks make sure base disposal runs even if the release
            // throws.
            if (disposing)
                try
                {
                    DestructorHook();
                }
                finally
                {
                    base.Dispose(true);
                }
            else
                try
                {
                    ReleaseUnmanaged();
                }
                finally
                {
                    base.Dispose(false);
                }
        }
    }
}
