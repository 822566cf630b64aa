/*
 * Wraps a native tangent-line object for COM and .NET callers. The constructor allocates and
 * constructs the native line, then hands it to the simple-line base. The properties forward to
 * that pointer and fall back to defaults while it is null. The two tangent features are kept both
 * as managed references, which the getters return, and as native pointers obtained through Module1
 * helpers. Persistence has two halves: the Get* methods add named pairs on top of the base's
 * pairs, and LoadObject reads them back by name after the base has loaded. Dispose returns the
 * native block with its allocation size before disposing the base.
 */
using MidaVex.Geometry;
using GDTAnalysis;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace MidaVex.GdtAnalysis
{
#pragma warning disable 465 //finalizer because processes unmanaged memory

    /// <summary>
    /// A constructed tangent line feature object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("1159FB73-221F-45C8-B6BE-9CE00D585DA5")]
    [ComVisible(true)]
    [Description("A constructed tangent line feature object.")]
    [CLSCompliant(true)]
    public partial class GdtTangentLine : GdtSimpleLine, IConstructPoints, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Persistence format version. GetVersion reports it and LoadObject refuses any other
        /// value, so changing it makes data saved with the current value fail to load here.
        /// </summary>
        private static int m_version = 1;

        /// <summary>
        /// Native line owned by this wrapper. It is null when allocation failed or after Dispose,
        /// and the property accessors check for that.
        /// </summary>
        private unsafe CGDTTangentLine* m_pCGDTTangentLine;

        /// <summary>
        /// Managed copies of the tangent features. The native side only receives a pointer and a
        /// selector, so GetFeature1/GetFeature2, ReferencedFeatures, ReferencedAnnotations and
        /// GetRelatedObjects all read these copies instead.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature1;
        private GdtAppliedFeature m_pGdtAppliedFeature2;

        public unsafe GdtTangentLine()
        {
            // Stays true until the native line is handed to the base. If anything in the try
            // throws, the finally calls base.Dispose(true) before the exception leaves the
            // constructor.
            bool bUnhandledException = true;
            try
            {
                // The native object is allocated with a fixed byte size, and the same size must be
                // passed to Module1.delete below.
                CGDTTangentLine* pLine = (CGDTTangentLine*)Module1.@new(568);

                // If the allocator returns null, the field stays null and the wrapper runs
                // detached: property getters return defaults and property setters do nothing.
                if (pLine != null)
                    try
                    {
                        m_pCGDTTangentLine = pLine->Construct();
                    }
                    finally
                    {
                        // The field is assigned only once Construct returns. A null field here
                        // therefore means Construct threw or returned null, and the raw block is
                        // freed with the same 568 bytes.
                        if (m_pCGDTTangentLine == null)
                            Module1.delete(pLine, 568);
                    }
                else
                    m_pCGDTTangentLine = null;

                // Gives the base the same native object under its simple-line interface, so base
                // members act on this line. A null pointer is passed through when allocation
                // failed.
                SetSimpleLine((IGDTSimpleLine*)m_pCGDTTangentLine);
                bUnhandledException = false;
            }
            finally
            {
                // The flag is still set here only when an exception is propagating out of the try.
                if (bUnhandledException)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// True if the tangent line is thru the point.
        /// </summary>
        [Description(@"True if the tangent line is thru the point.")]
        public unsafe bool ThruPoint
        {
            get
            {
                CGDTTangentLine* pLine;
                bool bResult = false;

                pLine = m_pCGDTTangentLine;
                // A detached wrapper reports false instead of failing.
                if (pLine != null)
                    bResult = pLine->ThruPoint_Get();

                return bResult;
            }
            set
            {
                CGDTTangentLine* pLine;

                pLine = m_pCGDTTangentLine;
                // Setting while detached is dropped. Unlike NomLength, no nominal-modified event
                // is raised here.
                if (pLine != null)
                    pLine->ThruPoint_Set(value);
            }
        }

        /// <summary>
        /// Computes the actual or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
        {
            CGDTTangentLine* pLine;
            CCommandErrorQueue* pError;
            CCommandConfiguration* pConfig;

            // Resolves the managed configuration and message collection to their native pointers,
            // using null for whichever one is missing.
            CommandConfiguration config = m_commandConfiguration;

            if (config != null)
                pConfig = config.m_pCCommandConfiguration;
            else
                pConfig = null;

            if (msgs != null)
                pError = msgs.m_pCCommandErrorQueue;
            else
                pError = null;

            pLine = m_pCGDTTangentLine;

            // The managed enum is cast straight to the native enum, so both must keep the same
            // underlying values. Update runs after the native call so the managed collection
            // reflects what the native queue gathered.
            bool bResult = pLine->Compute((GDTActualNominal)which, pError, pConfig);
            if (msgs != null)
                msgs.Update();

            return bResult;
        }

        /// <summary>
        /// Computes the actal or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        public unsafe bool Compute(GdtActualNominal which)
        {
            CCommandConfiguration* pConfig;

            CommandConfiguration config = m_commandConfiguration;

            if (config != null)
                pConfig = config.m_pCCommandConfiguration;
            else
                pConfig = null;

            // Same as the overload above, except no error queue is passed, so native errors never
            // reach a managed collection.
            return m_pCGDTTangentLine->Compute((GDTActualNominal)which, null, pConfig);
        }
        
        /// <summary>
        /// The nominal length of the feature.
        /// </summary>
        [Description("The nominal length of the feature.")]
        public unsafe double NomLength
        {
            get
            {
                // Reads 0.0 while detached.
                return m_pCGDTTangentLine != null ? m_pCGDTTangentLine->NomLength : 0.0;
            }
            set
            {
                if (m_pCGDTTangentLine != null)
                    m_pCGDTTangentLine->NomLength = value;
                // The event fires even when no native line is attached. Length changes are tagged
                // FeatureBoundary, while the origin and direction setters below use
                // FeatureGeometric.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }
        }

        [Description("Returns the nominal origin.")]
        public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
        {
            // The native array is read as X, Y, Z. A detached line yields the point (0, 0, 0) from
            // the zero-filled array.
            double[] v = m_pCGDTTangentLine != null ? m_pCGDTTangentLine->NomOrigin : new double[3];
            return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal origin.")]
        public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
        {
            // A null point stores three zeros instead of keeping the previous origin.
            if (m_pCGDTTangentLine != null)
                m_pCGDTTangentLine->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Returns the nominal direction.")]
        public unsafe MidaVex.Geometry.GeoUnitVector GetNomNormal()
        {
            // Components are read in I, J, K order. A detached line gives a vector built from
            // three zeros.
            double[] v = m_pCGDTTangentLine != null ? m_pCGDTTangentLine->NomNormal : new double[3];
            return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal direction.")]
        public unsafe void SetNomNormal(MidaVex.Geometry.GeoUnitVector value)
        {
            // A null direction is stored as three zeros.
            if (m_pCGDTTangentLine != null)
                m_pCGDTTangentLine->NomNormal = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        /// <summary>
        /// Sets the first feature the line is tangent to.
        /// </summary>
        [Description("Method to set the first feature the line is tangent to.")]
        public unsafe void SetFeature1(GdtAppliedFeature feature)
        {
            // The managed reference is stored before the native check, so GetFeature1 returns it
            // even on a detached line. Module1 supplies the native pointer and the selector for
            // the feature.
            m_pGdtAppliedFeature1 = feature;
            if (m_pCGDTTangentLine != null)
                m_pCGDTTangentLine->SetFeature1(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        /// <summary>
        /// Returns the first feature the line is tangent to.
        /// </summary>
        [Description("Method to return the first feature the line is tangent to.")]
        public GdtAppliedFeature GetFeature1()
        {
            return m_pGdtAppliedFeature1;
        }

        /// <summary>
        /// Sets the second feature the line is tangent to.
        /// </summary>
        [Description("Method to set the second feature the line is tangent to.")]
        public unsafe void SetFeature2(GdtAppliedFeature feature)
        {
            // Mirrors SetFeature1 for the second tangent feature.
            m_pGdtAppliedFeature2 = feature;
            if (m_pCGDTTangentLine != null)
                m_pCGDTTangentLine->SetFeature2(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        /// <summary>
        /// Returns the second feature the line is tangent to.
        /// </summary>
        [Description("Method to return the second feature the line is tangent to.")]
        public GdtAppliedFeature GetFeature2()
        {
            return m_pGdtAppliedFeature2;
        }

        /// <summary>
        /// Method to release features referenced by this object.
        /// </summary>
        [Description("Method to release features referenced by this object.")]
        [ComVisible(false)]
        public override void ReleaseFeatureReferences()
        {
            // Clearing through the setters drops both the managed references and the native
            // pointers before the base releases its own references.
            SetFeature1(null);
            SetFeature2(null);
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
            GdtPersistancePairCollection strings = base.GetStrings();
            return strings;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection integers = base.GetIntegers();

            // ThruPoint is saved as a boxed int, 1 or 0, which LoadObject turns back into a bool
            // with a nonzero test.
            object arg = ThruPoint ? (1/*true*/) : 0/*false*/;

            integers.Add(new GdtPersistancePair("ThruPoint", arg));
            return integers;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection doubles = base.GetDoubles();
            double argD1;

            argD1 = NomLength;

            // NomLength is appended after the base's doubles. LoadObject finds it by name, so its
            // position does not matter.
            doubles.Add(new GdtPersistancePair("NomLength", argD1));

            return doubles;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection objects = base.GetFeatures();
            return objects;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            GdtPersistancePairCollection objects = base.GetAnnotations();
            return objects;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection relatedobjects = base.GetRelatedObjects();

            // These four names must match the ones LoadObject looks for. An unset feature is added
            // with a null object.
            relatedobjects.Add(new GdtPersistancePair("NomOrigin", GetNomOrigin()));
            relatedobjects.Add(new GdtPersistancePair("NomNormal", GetNomNormal()));
            relatedobjects.Add(new GdtPersistancePair("Feature1", GetFeature1()));
            relatedobjects.Add(new GdtPersistancePair("Feature2", GetFeature2()));

            return relatedobjects;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // The collection is threaded through the base, then feature 1, then feature 2. Each
            // step returns the collection that the next one extends.
            current = base.ReferencedFeatures(current);

            if (m_pGdtAppliedFeature1 != null)
            {
                current = m_pGdtAppliedFeature1.ReferencedFeatures(current);
            }

            if (m_pGdtAppliedFeature2 != null)
            {
                current = m_pGdtAppliedFeature2.ReferencedFeatures(current);
            }

            return current;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            // Same threading order as ReferencedFeatures, but collecting annotations.
            current = base.ReferencedAnnotations(current);

            if (m_pGdtAppliedFeature1 != null)
            {
                current = m_pGdtAppliedFeature1.ReferencedAnnotations(current);
            }
            if (m_pGdtAppliedFeature2 != null)
            {
                current = m_pGdtAppliedFeature2.ReferencedAnnotations(current);
            }

            return current;
        }
        [ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Data with any other version is rejected before the base sees it.
            if (version != m_version)
                return false;

            // The base loads first. If it fails, the method returns without touching this line's
            // values.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            #region Integers
            int cntInts = 0;
            // A null collection skips the whole section.
            for (int i = 0; (integers != null) && (i < integers.Count); ++i)
            {
                GdtPersistancePair nameInt = integers[i];

                if (nameInt.Name.CompareTo("ThruPoint") == 0)
                {
                    ++cntInts;
                    // A stored 1 gives true and a stored 0 gives false. The cast expects the pair
                    // to hold a boxed int.
                    bool bThru = ((int)nameInt.NamedObject != 0);

                    this.ThruPoint = bThru;
                }
                // The scan stops at the first ThruPoint pair, so a repeated name later in the list
                // is ignored.
                if (cntInts >= 1)
                    break;
            }
            #endregion

            #region Doubles           
            cntInts = 0;
            for (int i = 0; (doubles != null) && (i < doubles.Count); ++i)
            {
                GdtPersistancePair namedDouble = doubles[i];

                if (namedDouble.Name.CompareTo("NomLength") == 0)
                {
                    ++cntInts;
                    // The pair must hold a boxed double. Assigning through the property also
                    // raises the nominal-modified event.
                    NomLength = (double)namedDouble.NamedObject;
                }
                if (cntInts >= 1)
                    break;
            }
            #endregion

            #region RelatedObjects
            int cnt = 0;
            for (int i = 0; (relatedobjects != null) && (i < relatedobjects.Count); ++i)
            {
                GdtPersistancePair named = relatedobjects[i];
                // Each recognised name adds one to the count, and the scan stops after four
                // matches. A repeated name also counts toward the four.
                if (named.Name.CompareTo("NomOrigin") == 0)
                {
                    ++cnt;
                    // The as-casts turn a value of the wrong type into null. SetNomOrigin and
                    // SetNomNormal store null as zeros, and the feature setters store it as no
                    // managed feature.
                    SetNomOrigin(named.NamedObject as GeoPoint);
                }
                else if (named.Name.CompareTo("NomNormal") == 0)
                {
                    ++cnt;
                    SetNomNormal(named.NamedObject as GeoUnitVector);
                }
                else if (named.Name.CompareTo("Feature1") == 0)
                {
                    ++cnt;
                    SetFeature1(named.NamedObject as GdtAppliedFeature);
                }
                else if (named.Name.CompareTo("Feature2") == 0)
                {
                    ++cnt;
                    SetFeature2(named.NamedObject as GdtAppliedFeature);
                }
                if (cnt >= 4)
                    break;
            }
            #endregion

            return true;
        }
        
        /// <summary>
        /// A string describing the object type
        /// </summary>
        [Description("A string describing the object type")]
        public override string ToString()
        {
            // Returns the resource string for this type's key.
            return Module1.ResourceString("IDS_TANGENTLINE");
        }

        // Releases the native line with the 568 bytes it was allocated with.
        private unsafe void Dispose_False()
        {
            // Passes the allocation size back with the pointer, then clears the field so any later
            // accessor sees a detached line.
            Module1.ReleaseObject(m_pCGDTTangentLine, 568);
            m_pCGDTTangentLine = null;
        }

        private void Dispose_True()
        {
            Dispose_False();
        }

        [HandleProcessCorruptedStateExceptions]
        protected override unsafe void Dispose(bool bDisposing)
        {
            // Both branches release the native line the same way. base.Dispose sits in a finally,
            // so the base is disposed even if the native release throws.
            if (bDisposing)
            {
                try
                {
                    Dispose_True();
                }
                finally { base.Dispose(true); }
            }
            else
            {
                try
                {
                    Dispose_False();
                }
                finally { base.Dispose(false); }
            }
        }
    }
}
