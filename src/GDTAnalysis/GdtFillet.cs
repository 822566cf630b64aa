/*
 * Wraps a natively allocated fillet: the constructor builds a 328-byte native object, and Dispose
 * frees it. IsInner and Radius are exposed as COM-visible properties that read and write through
 * the cast pointer and fall back to defaults while that pointer is null. The constructor hands the
 * same pointer to the base feature through SetFeature. The point-access methods only forward to
 * the base class's Internal helpers. For persistence, IsInner is written as 0 or 1 among the
 * integers and Radius among the doubles. LoadObject reads them back by name after the base has
 * loaded, and it rejects any version other than m_version.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    [Guid("46102167-B9DD-417A-87AD-EF920F1A942C")]
    [Description("A fillet feature object.")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [CLSCompliant(true)]
    public partial class GdtFillet : GdtFeature, IMeasurePoints, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Persistence format version. GetVersion reports it and LoadObject refuses any other
        /// number, so raising it makes data saved under the old number fail to load.
        /// </summary>
        private static int m_version = 1;
        /// <summary>
        /// Native fillet held by this wrapper. It is null if the allocation returned null or after
        /// release; then the getters return defaults and the setters skip the native call.
        /// </summary>
        private unsafe CGDTFillet* m_pCGDTFillet;

        public GdtFillet()
        {
            // On any failure below, the base is disposed before the exception is rethrown to the
            // caller.
            try
            {
                unsafe
                {
                    // Stays null unless Construct runs, so a null allocation leaves the wrapper
                    // without a native object instead of throwing.
                    CGDTFillet* pFillet = null;
                    // The same 328-byte size must be used in Module1.delete; change both
                    // together.
                    CGDTFillet* meas = (CGDTFillet*)Module1.@new(328);
                    // Becomes true only after Construct returns. If Construct throws, the finally
                    // block sees false and frees the raw 328-byte block, because nothing else
                    // refers to it yet.
                    bool constructed = false;
                    try
                    {
                        if (meas != null)
                            pFillet = meas->Construct();
                        constructed = true;
                    }
                    finally
                    {
                        if (!constructed)
                            Module1.delete(meas, 328);
                    }
 
                    // Stored only after construction succeeded. The base receives the same
                    // pointer, cast to the feature interface, so both refer to one native object.
                    m_pCGDTFillet = pFillet;
                    SetFeature((IGDTFeature*)pFillet);
                }
            }
            catch { base.Dispose(true); throw; }
        }

        #region "Public Properties"
        /// <summary>
        /// True if the fillet is a hole, false if pin.
        /// </summary>
        [Description("True if the fillet is a hole, false if pin.")]
        public bool IsInner
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reports true while no native fillet exists.
                bool bRet = true;
                unsafe
                {
                    IGDTFillet* pFillet = (IGDTFillet*)m_pCGDTFillet;
                    if (pFillet != null) bRet = pFillet->IsInner();
                }
                return bRet;
            }
            set
            {
                unsafe
                {
                    IGDTFillet* pFillet = (IGDTFillet*)m_pCGDTFillet;
                    // Unlike the Radius setter, setting IsInner raises no nominal-modified event.
                    if (pFillet != null) pFillet->SetIsInner(value);
                }
            }
        }

        /// <summary>
        /// The fillet Radius.
        /// </summary>
        [Description("The fillet Radius.")]
        public double Radius
        {
            get
            {
                // Reports 0 while no native fillet exists.
                double dRet = 0;
                unsafe
                {
                    IGDTFillet* pFillet = (IGDTFillet*)m_pCGDTFillet;
                    if (pFillet != null) dRet = pFillet->Radius();
                }
                return dRet;
            }
            set
            {
                unsafe
                {
                    IGDTFillet* pFillet = (IGDTFillet*)m_pCGDTFillet;
                    if (pFillet != null) pFillet->SetRadius(value);
                }
                // Raised even when the native pointer is null, so the event does not prove the
                // value was stored. LoadObject also triggers it when it restores Radius.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }
        }
        #endregion

        #region "Public Methods"
        /// <summary>
        /// Get a copy of the probing points assigned to the feature.
        /// </summary>
        [Description("Get a copy of the probing points assigned to the feature.")]
        public virtual ProbePointCollection GetProbePoints()
        {
            return InternalGetProbePoints();
        }
        /// <summary>
        /// Hidden from COM. Both overloads of SetProbePoints end in InternalSetProbePoints; COM
        /// clients use the collection overload.
        /// </summary>
        [ComVisible(false)]
        public virtual void SetProbePoints(IProbePointAccess source)
        {
            InternalSetProbePoints(source);
        }
        /// <summary>
        /// Add probing points to the feature.
        /// </summary>
        [Description("Add probing points to the feature.")]
        public virtual void SetProbePoints(ProbePointCollection pts)
        {
            InternalSetProbePoints(pts);
        }

        /// <summary>
        /// Get a copy of the compensated points assigned to the feature.
        /// </summary>
        [Description("Get a copy of the compensated points assigned to the feature.")]
        public virtual CompPtCollection GetCompPts()
        {
            return InternalGetCompPts();
        }
        [ComVisible(false)]
        public virtual void SetCompPts(ICompPointAccess source)
        {
            InternalSetCompPoints(source);
        }
        /// <summary>
        /// Add compensated points to the feature.
        /// </summary>
        [Description("Add compensated points to the feature.")]
        public virtual void SetCompPts(CompPtCollection pts)
        {
            InternalSetCompPoints(pts);
        }

        /// <summary>
        /// Returns one probing point at index through 13 ref outputs: nominal position and normal,
        /// actual position and normal, then the ruby radius.
        /// </summary>
        [ComVisible(false)]
        public virtual void GetProbePoint(int index,
                                       ref double nomPointX, ref double nomPointY, ref double nomPointZ,
                                       ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK,
                                       ref double actPointX, ref double actPointY, ref double actPointZ,
                                       ref double actNormalI, ref double actNormalJ, ref double actNormalK,
                                       ref double rubyRadius)
        {
            InternalGetProbePoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK, ref rubyRadius);
        }
        [ComVisible(false)]
        public virtual void GetCompPoint(int index,
                                         ref double nomPointX, ref double nomPointY, ref double nomPointZ,
                                         ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK,
                                         ref double actPointX, ref double actPointY, ref double actPointZ,
                                         ref double actNormalI, ref double actNormalJ, ref double actNormalK)
        {
            InternalGetCompPoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK);
        }
        /// <summary>
        /// Returns a flat array for count compensated points starting at startIndex. The flags are
        /// passed unchanged to the base helper.
        /// </summary>
        [ComVisible(false)]
        public virtual double[] GetCompPoints(int startIndex,
                                              int count,
                                              CompPtFlags flags)
        {
            return InternalGetCompPts(startIndex, count, flags);
        }

        /// <summary>
        /// Hidden from COM because it takes a raw native pointer; the managed-interface overload
        /// below goes to the same base helper.
        /// </summary>
        [ComVisible(false)]
        public virtual unsafe void SetExternalSource(IProbeAndCompPointExternalSource* probeAndCompPoints)
        {
            InternalSetExternalSource(probeAndCompPoints);
        }

        [ComVisible(false)]
        public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
        {
           InternalSetExternalSource(probeAndCompPoints);
        }

        #endregion
        #region "IGDTPersistance Interface"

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
            GdtPersistancePairCollection col = base.GetIntegers();

            ValueType value;
            // Stored as 1 or 0 so it fits the integer collection; LoadObject treats any nonzero
            // value as true.
            value = IsInner ? 1 : 0;
            col.Add(new GdtPersistancePair("IsInner", value));

            return col;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection col = base.GetDoubles();

            ValueType value;
            // Boxed as a double. LoadObject unboxes it with (double), which needs the stored
            // object to be exactly a boxed double.
            value = Radius;
            col.Add(new GdtPersistancePair("Radius", value));

            return col;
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
            return base.GetRelatedObjects();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            return base.ReferencedFeatures(current);
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return base.ReferencedAnnotations(current);
        }

        [ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Checked before the base load, so a mismatched version returns false without this
            // method touching any property.
            if (version != m_version)
                return false;

            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            int found = 0;
            int ii = 0;
            // Scans the integers for the first pair named IsInner and stops there. If the
            // collection is null or has no such pair, IsInner keeps its current value.
            while (integers != null && ii < integers.Count)
            {
                GdtPersistancePair pair = integers[ii];
                if (pair.Name.CompareTo("IsInner") == 0)
                {
                    found++;
                    // For example, a stored 5 gives true and 0 gives false. The (int) unbox throws
                    // InvalidCastException if the object is not a boxed int.
                    bool bInner = ((int)pair.NamedObject == 0 ? 0 : 1) != 0;
                    IsInner = bInner;
                }
                ii++;
                if (found >= 1) break;
            }

            found = 0;
            ii = 0;
            // Same scan for Radius. It stops at the first match and leaves Radius unchanged when
            // there is none.
            while (doubles != null && ii < doubles.Count)
            {
                GdtPersistancePair pair = doubles[ii];
                if (pair.Name.CompareTo("Radius") == 0)
                {
                    found++;
                    // Assigned through the property, so the native radius is set and the geometric
                    // modified event fires during loading.
                    this.Radius = (double)pair.NamedObject;
                }
                ii++;
                if (found >= 1) break;
            }
            
            return true;
        }

        #endregion

        #region "Overrides"
        /// <summary>
        /// A string describing the object type
        /// </summary>
        [Description("A string describing the object type")]
        public override string ToString()
        {
            // The type name comes from the resource table, not from the class name.
            return Module1.ResourceString("IDS_FILLET");
        }
        #endregion

        #region "Private Methods"

        /// <summary>
        /// Managed and unmanaged cleanup are the same here, so both Dispose paths end in
        /// InternalReleaseReferences.
        /// </summary>
        private void InternalDispose()
        {
            InternalReleaseReferences();
        }

        /// <summary>
        ///   Destroys the native fillet and frees its 328-byte block.
        /// </summary>
        private unsafe void InternalReleaseReferences()
        {
            if (m_pCGDTFillet != null)
            {
                // The size must match the 328 used in the constructor. Clearing the field
                // afterwards makes a second call skip the release.
                Module1.ReleaseObject(m_pCGDTFillet, 328UL);
                m_pCGDTFillet = null;
            }
        }

        #endregion

        #region "IDispose Interface"
        /// <summary>
        /// Releases the native fillet first and runs the base Dispose in finally, so the base
        /// cleanup still happens if the release throws. The disposing flag is passed on to the base
        /// unchanged.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    InternalDispose();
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
                    InternalReleaseReferences();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        #endregion

    }
}
