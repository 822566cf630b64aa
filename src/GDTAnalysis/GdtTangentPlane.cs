/*
 * Wraps a native tangent-plane object for COM and .NET callers. The plane is built from a circle
 * feature and a point feature, plus a flag choosing the second of two answers. The constructor
 * allocates and constructs the native plane and registers it with the simple-plane base. Accessors
 * forward to that pointer with defaults while it is null. The two features are held as managed
 * references for the getters and passed to the native plane as pointer and selector. Persistence
 * adds named integer, double and related-object pairs to the base's pairs, and LoadObject reads
 * them back by name.
 */
using System;
using MidaVex.Geometry;
using GDTAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
#pragma warning disable 465 //finalizer because processes unmanaged memory

    [CLSCompliant(true)]
    [Description("A constructed tangent plane feature object.")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("70179888-EBFB-4C0F-9164-39A77A865EEF")]
    public partial class GdtTangentPlane : GdtSimplePlane, IConstructPoints, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Persistence format version, reported by GetVersion and required by LoadObject.
        /// </summary>
        private static int m_version = 1;

        /// <summary>
        /// Native plane owned by this wrapper. It is null after a failed allocation or after
        /// Dispose.
        /// </summary>
        private unsafe CGDTTangentPlane* m_pCGDTTangentPlane;

        /// <summary>
        /// Feature 1 holds the circle feature and feature 2 the point feature. Their getters,
        /// ReferencedFeatures and ReferencedAnnotations read these managed copies.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature1;
        private GdtAppliedFeature m_pGdtAppliedFeature2;

        public unsafe GdtTangentPlane()
        {
            // If anything before the flag is cleared throws, the finally below disposes the base
            // before the exception propagates.
            bool bUnhandledException = true;
            try
            {
                // Fixed native allocation size, which must match the size passed to
                // Module1.delete below.
                CGDTTangentPlane* pPlane = (CGDTTangentPlane*)Module1.@new(544);

                // A null allocation leaves the wrapper detached. Accessors then return defaults
                // and setters do nothing.
                if (pPlane != null)
                    try
                    {
                        m_pCGDTTangentPlane = pPlane->Construct();
                    }
                    finally
                    {
                        // A null field means Construct threw or returned null, so the raw block is
                        // freed with the same 544 bytes.
                        if (m_pCGDTTangentPlane == null)
                            Module1.delete(pPlane, 544);
                    }
                else
                    m_pCGDTTangentPlane = null;

                // The base receives the same native object under its simple-plane interface.
                SetSimplePlane((IGDTSimplePlane*)m_pCGDTTangentPlane);

                bUnhandledException = false;
            }
            finally
            {
                if (bUnhandledException)
                    base.Dispose(true);
            }
        }

        [Description("Resulant plane should be the second tangent.")]
        public unsafe bool SecondAnswer
        {
            get
            {
                CGDTTangentPlane* pPlane;
                // Unlike ThruPoint on the tangent line, the detached default here is true, so a
                // detached plane is saved with SecondAnswer = 1.
                bool bSecond = true;

                pPlane = m_pCGDTTangentPlane;
                if (pPlane != null) // Sanity check.
                {
                    bSecond = pPlane->SecondAnswer_Get();
                }

                return bSecond;
            }
            set
            {
                CGDTTangentPlane* pPlane;

                pPlane = m_pCGDTTangentPlane;
                // Writes while detached are dropped and raise no event.
                if (pPlane != null)
                {
                    pPlane->SecondAnswer_Set(value);
                }
            }
        }

        /// <summary>
        /// Computes the actual or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
        {
            CGDTTangentPlane* pPlane;
            CCommandErrorQueue* pError;
            CCommandConfiguration* pConfig;

            // Missing configuration or message collection becomes a null native pointer.
            CommandConfiguration config = m_commandConfiguration;

            if (config != null)
                pConfig = config.m_pCCommandConfiguration;
            else
                pConfig = null;

            pPlane = m_pCGDTTangentPlane;

            if (msgs != null)
                pError = msgs.m_pCCommandErrorQueue;
            else
                pError = null;

            // The managed enum value is cast directly to the native enum. msgs.Update then
            // refreshes the managed collection from the native queue the call wrote to.
            bool bResult = pPlane->Compute((GDTActualNominal)which, pError, pConfig);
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

            // Native errors are not collected in this overload because no queue is passed.
            return m_pCGDTTangentPlane->Compute((GDTActualNominal)which, null, pConfig);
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
                return m_pCGDTTangentPlane != null ? m_pCGDTTangentPlane->NomLength : 0.0;
            }
            set
            {
                if (m_pCGDTTangentPlane != null)
                    m_pCGDTTangentPlane->NomLength = value;
                // The event fires whether or not a native plane is attached. Both length and width
                // count as FeatureBoundary changes.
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
                // Reads 0.0 while detached.
                return m_pCGDTTangentPlane != null ? m_pCGDTTangentPlane->NomWidth : 0.0;
            }
            set
            {
                if (m_pCGDTTangentPlane != null)
                    m_pCGDTTangentPlane->NomWidth = value;
                // Raised even when the write was dropped.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }
        }

        /// <summary>
        /// Sets the circle feature the plane is tangent to.
        /// </summary>
        [Description("Method to set the circle feature the plane is tangent to.")]
        public unsafe void SetCircleFeature(GdtAppliedFeature feature)
        {
            // The managed reference is stored regardless of the native pointer, so
            // GetCircleFeature returns it even on a detached plane.
            m_pGdtAppliedFeature1 = feature;
            if (m_pCGDTTangentPlane != null)
                m_pCGDTTangentPlane->SetCircleFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        /// <summary>
        /// Returns the circle feature the plane is tangent to.
        /// </summary>
        [Description("Method to return the circle feature the plane is tangent to.")]
        public GdtAppliedFeature GetCircleFeature()
        {
            return m_pGdtAppliedFeature1;
        }

        /// <summary>
        /// Sets the point feature the plane passes through.
        /// </summary>
        [Description("Method to set the point feature the plane passes through.")]
        public unsafe void SetPointFeature(GdtAppliedFeature feature)
        {
            // Same pattern as SetCircleFeature for the point feature, kept in the second field.
            m_pGdtAppliedFeature2 = feature;
            if (m_pCGDTTangentPlane != null)
                m_pCGDTTangentPlane->SetPointFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
        }

        /// <summary>
        /// Returns the point feature the plane passes through.
        /// </summary>
        [Description("Method to return the point feature the plane passes through.")]
        public GdtAppliedFeature GetPointFeature()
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
            // Going through the setters clears the native pointers as well as the managed fields,
            // and this happens before the base releases its references.
            SetCircleFeature(null);
            SetPointFeature(null);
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

            // Saved as boxed int 1 or 0. For example, a detached plane stores 1 because the getter
            // defaults to true.
            object arg = SecondAnswer ? (1/*true*/) : 0/*false*/;
            integers.Add(new GdtPersistancePair("SecondAnswer", arg));

            return integers;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection doubles = base.GetDoubles();
            double argD1, argD2;

            // Length and width are appended under their own names, so LoadObject does not depend
            // on their order.
            argD1 = NomLength;

            doubles.Add(new GdtPersistancePair("NomLength", argD1));

            argD2 = NomWidth;
            
            doubles.Add(new GdtPersistancePair("NomWidth", argD2));
            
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

            // Origin and longitude come from base accessors. The four names must match the strings
            // LoadObject compares against.
            relatedobjects.Add(new GdtPersistancePair("NomOrigin", GetNomOrigin()));
            relatedobjects.Add(new GdtPersistancePair("NomLongitude", GetNomLongitude()));
            relatedobjects.Add(new GdtPersistancePair("CircleFeature", GetCircleFeature()));
            relatedobjects.Add(new GdtPersistancePair("PointFeature", GetPointFeature()));

            return relatedobjects;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // Extends the collection through the base, then the circle feature, then the point
            // feature.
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
            // Same order as ReferencedFeatures, applied to annotations.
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
            // Any version other than m_version is refused before the base loads.
            if (version != m_version)
                return false;

            // If the base load fails, none of this plane's values are applied.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            #region Integers
            int cntInts = 0;
            for (int i = 0; (integers != null) && (i < integers.Count); ++i)
            {
                GdtPersistancePair nameInt = integers[i];

                if (nameInt.Name.CompareTo("SecondAnswer") == 0)
                {
                    ++cntInts;
                    // Nonzero means true. The pair must hold a boxed int or the cast throws.
                    bool bSecondAnswer = ((int)nameInt.NamedObject != 0);

                    this.SecondAnswer = bSecondAnswer;
                }
                // Only the first SecondAnswer pair is applied.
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
                    // Setting through the property raises the nominal-modified event for each
                    // loaded value.
                    NomLength = (double)namedDouble.NamedObject;
                }
                else if (namedDouble.Name.CompareTo("NomWidth") == 0)
                {
                    ++cntInts;
                    NomWidth = (double)namedDouble.NamedObject;
                }
                // Stops after two matches. If NomLength appears twice before NomWidth, the two
                // matches are reached first and NomWidth is never read.
                if (cntInts >= 2)
                    break;
            }
            #endregion

            #region RelatedObjects
            int cnt = 0;
            for (int i = 0; (relatedobjects != null) && (i < relatedobjects.Count); ++i)
            {
                GdtPersistancePair named = relatedobjects[i];
                // Matching is by name, and the scan ends after four matches of any of the names.
                if (named.Name.CompareTo("NomOrigin") == 0)
                {
                    ++cnt;
                    SetNomOrigin(named.NamedObject as GeoPoint);
                }
                else if (named.Name.CompareTo("NomLongitude") == 0)
                {
                    ++cnt;
                    // A value that is not a GeoUnitVector is passed as null.
                    SetNomLongitude(named.NamedObject as GeoUnitVector);
                }
                else if (named.Name.CompareTo("CircleFeature") == 0)
                {
                    ++cnt;
                    // A value that is not a GdtAppliedFeature clears the circle feature.
                    SetCircleFeature(named.NamedObject as GdtAppliedFeature);
                }
                else if (named.Name.CompareTo("PointFeature") == 0)
                {
                    ++cnt;
                    SetPointFeature(named.NamedObject as GdtAppliedFeature);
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
            return Module1.ResourceString("IDS_TANGENTPLANE");
        }

        // Releases the native plane with the 544 bytes it was allocated with.
        private unsafe void Dispose_False()
        {
            // Releases with the 544-byte size used at allocation, then clears the field.
            Module1.ReleaseObject(m_pCGDTTangentPlane, 544);
            m_pCGDTTangentPlane = null;
        }

        private void Dispose_True()
        {
            Dispose_False();
        }

        [HandleProcessCorruptedStateExceptions]
        protected override unsafe void Dispose(bool bDisposing)
        {
            // base.Dispose runs in a finally on both paths, so base cleanup follows even if the
            // native release throws.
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
