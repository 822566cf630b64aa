/*
 * Wraps a native open-slot feature object, reached through a raw pointer allocated in the
 * constructor, and exposes its settings, nominal geometry and measured points to managed and COM
 * callers. Each property and Get/Set pair reads or writes a field of the native object and falls
 * back to a fixed default when the pointer is null. Setters of nominal values then raise the
 * nominal-modified event with a boundary or geometric action. The point methods only forward to
 * Internal helpers of the base class. GetIntegers, GetDoubles and GetRelatedObjects turn the same
 * values into named persistence pairs, which LoadObject reads back by name after the base class
 * has loaded its own part. Dispose releases the native block and then runs the base disposal.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex
{
    namespace GdtAnalysis
    {
        [Description("An open slot feature object.")]
        [Guid("C438B0D0-6D3B-4944-909E-152309138742")]
        [ClassInterface(ClassInterfaceType.AutoDual)]
        [ComVisible(true),CLSCompliant(true)]
        public partial class GdtOpenSlot : GdtFeature, IMeasurePoints, ICloneable, IGdtPersistance
        {
            /// <summary>
            /// Selects how the feature is evaluated; the chosen value is kept in the native
            /// EvalTech field as an int.
            /// </summary>
            [Description("The method used to compute the feature.")]
            [Guid("2D80D4F4-125B-4ED4-9ACE-122898044360")]
            [ComVisible(true)]
            public enum GdtOpenSlotEvalTech
            {
                /// <summary>
                /// Members take implicit values counting from 0 in declaration order, so
                /// LeastSquares is 0 and MinimumSeparationLowPoint is 9; the native field and the
                /// persisted "EvalTech" integer hold these numbers, so inserting or reordering
                /// members changes what already stored values mean.
                /// </summary>
                LeastSquares,
                MinimumCircumscribe,
                MaximumInscribe,
                LeastSquaresHighPoint,
                LeastSquaresHighPoint1Stddev,
                LeastSquaresHighPoint2Stddev,
                LeastSquaresHighPointHalfway,
                MinimumSeparation,
                MinimumSeparationHighPoint,
                MinimumSeparationLowPoint
            }
            /// <summary>
            /// Stored in the native Dimension field and persisted as the "Dimension" integer.
            /// </summary>
            [Description("The number of dimensions to use for the open slot.")]
            [Guid("650BF190-D9BD-47b9-8BC2-B8EF29699348")]
            [ComVisible(true)]
            public enum GdtOpenSlotDimension
            {
                /// <summary>
                /// OpenSlot3D is 0 and OpenSlot2D is 1 by declaration order; a stored 1 loads back
                /// as OpenSlot2D.
                /// </summary>
                OpenSlot3D,
                OpenSlot2D
            }
            /// <summary>
            /// Native object owned by this instance: set once in the constructor, null when the
            /// allocation returned null, and set back to null by FinalizeFeature, so every accessor
            /// tests it before dereferencing.
            /// </summary>
            unsafe private CGDTOpenSlot* m_pCGDTOpenSlot;
            /// <summary>
            ///   The method used to compute the feature.
            /// </summary>
            [Description("The method used to compute the feature.")]
            public unsafe GdtOpenSlotEvalTech DesiredComputationTechnique
            {
                // The native int is cast straight to the enum with no range check; with no native
                // object the answer is LeastSquares.
                get { return m_pCGDTOpenSlot != null ? (GdtOpenSlotEvalTech)m_pCGDTOpenSlot->EvalTech : GdtOpenSlotEvalTech.LeastSquares; }
                // With no native object the assignment is dropped without any error.
                set { if (m_pCGDTOpenSlot != null) m_pCGDTOpenSlot->EvalTech = (int)value; }
            }

            /// <summary>
            ///   The geometry the feature is required to be solved as.
            /// </summary>
            [Description("The geometry the feature is required to be solved as.")]
            public unsafe GdtFeatureSolvedAs RequiredSolvedAs
            {
                // Without a native object this reports NotSolved.
                get { return m_pCGDTOpenSlot != null ? (GdtFeatureSolvedAs)m_pCGDTOpenSlot->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
                set { if (m_pCGDTOpenSlot != null) m_pCGDTOpenSlot->RequiredSolvedAs = (int)value; }
            }

            /// <summary>
            ///   True if the slot is a hole, false if pin.
            /// </summary>
            [Description("True if the slot is a hole, false if pin.")]
            public unsafe bool IsInner
            {
                // Marshals the result to COM as a VARIANT_BOOL; with no native object the slot
                // reads as inner (true).
                [return: MarshalAs(UnmanagedType.VariantBool)]
                get { return m_pCGDTOpenSlot != null ? m_pCGDTOpenSlot->IsInner : true; }
                set { if (m_pCGDTOpenSlot != null) m_pCGDTOpenSlot->IsInner = value; }
            }

            /// <summary>
            ///   The number of dimensions to use for the open slot.
            /// </summary>
            [Description("The number of dimensions to use for the open slot.")]
            public unsafe GdtOpenSlotDimension Dimension
            {
                // Cast from the native int; without a native object the default is OpenSlot3D.
                get { return m_pCGDTOpenSlot != null ? (GdtOpenSlotDimension)m_pCGDTOpenSlot->Dimension : GdtOpenSlotDimension.OpenSlot3D; }
                set { if (m_pCGDTOpenSlot != null) m_pCGDTOpenSlot->Dimension = (int)value; }
            }

            /// <summary>
            ///   The nominal length of the open slot.
            /// </summary>
            [Description("The nominal length of the open slot.")]
            public unsafe double NomLength
            {
                get { return m_pCGDTOpenSlot != null ? m_pCGDTOpenSlot->NomLength : 0.0; }
                // The event fires with a FeatureBoundary action even when there is no native
                // object and the value was not stored, so listeners are notified either way.
                set { if (m_pCGDTOpenSlot != null) m_pCGDTOpenSlot->NomLength = value; raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary)); }
            }

            /// <summary>
            ///   The nominal height of the open slot.
            /// </summary>
            [Description("The nominal height of the open slot.")]
            public unsafe double NomHeight
            {
                get { return m_pCGDTOpenSlot != null ? m_pCGDTOpenSlot->NomHeight : 0.0; }
                // Same pattern as NomLength: the write happens only with a native object, then a
                // FeatureBoundary change is raised in every case.
                set { if (m_pCGDTOpenSlot != null) m_pCGDTOpenSlot->NomHeight = value; raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary)); }
            }

            /// <summary>
            /// Returns a new GeoOpenSlot built from the seven doubles the native object holds, in
            /// the order SetNomOpenSlot writes them: position X, Y, Z, axis I, J, K, then width.
            /// </summary>
            [Description("Returns the nominal open slot.")]
            public unsafe Geometry.GeoOpenSlot GetNomOpenSlot()
            {
                // With no native object a zero-filled array of seven is used, giving a slot at the
                // origin with a zero axis and zero width.
                double[] v = m_pCGDTOpenSlot != null ? m_pCGDTOpenSlot->NomOpenSlot : new double[7];
                Geometry.GeoOpenSlot result = new Geometry.GeoOpenSlot();
                // Index order must match the array built in SetNomOpenSlot; for example {1, 2, 3,
                // 0, 0, 1, 5} gives position (1, 2, 3), axis (0, 0, 1) and width 5.
                result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5], v[6]);
                return result;
            }

            /// <summary>
            /// Copies the slot into a seven-element array and hands it to the native object; a null
            /// slot stores all zeros rather than leaving the previous value.
            /// </summary>
            [Description("Sets the nominal open slot.")]
            public unsafe void SetNomOpenSlot(Geometry.GeoOpenSlot value)
            {
                if (m_pCGDTOpenSlot != null)
                    m_pCGDTOpenSlot->NomOpenSlot = value != null ? new double[] { value.X, value.Y, value.Z, value.VectorI, value.VectorJ, value.VectorK, value.Width } : new double[7];
                // Raised whether or not a native object exists; this change is reported as
                // geometric, while length and height are boundary changes.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }

            /// <summary>
            /// Builds a new GeoPoint from the three native origin coordinates on each call; without
            /// a native object the point is (0, 0, 0).
            /// </summary>
            [Description("Returns the nominal origin.")]
            public unsafe Geometry.GeoPoint GetNomOrigin()
            {
                double[] v = m_pCGDTOpenSlot != null ? m_pCGDTOpenSlot->NomOrigin : new double[3];
                return new Geometry.GeoPoint(v[0], v[1], v[2]);
            }

            /// <summary>
            /// A null point stores (0, 0, 0); the native write is skipped with no native object,
            /// but the geometric change event is raised in every case.
            /// </summary>
            [Description("Sets the nominal origin.")]
            public unsafe void SetNomOrigin(Geometry.GeoPoint value)
            {
                if (m_pCGDTOpenSlot != null)
                    m_pCGDTOpenSlot->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }

            /// <summary>
            /// Reads the nominal longitude as the three components I, J, K; without a native object
            /// the vector is built from (0, 0, 0).
            /// </summary>
            [Description("Returns the nominal longitude direction.")]
            public unsafe Geometry.GeoUnitVector GetNomLongitude()
            {
                double[] v = m_pCGDTOpenSlot != null ? m_pCGDTOpenSlot->NomLongitude : new double[3];
                return new Geometry.GeoUnitVector(v[0], v[1], v[2]);
            }

            /// <summary>
            /// Writes I, J, K in the same order GetNomLongitude reads them by index; a null vector
            /// stores zeros.
            /// </summary>
            [Description("Sets the nominal longitude direction.")]
            public unsafe void SetNomLongitude(Geometry.GeoUnitVector value)
            {
                if (m_pCGDTOpenSlot != null)
                    m_pCGDTOpenSlot->NomLongitude = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }

            /// <summary>
            /// Same three-component read as GetNomLongitude, applied to the native projected zone
            /// direction.
            /// </summary>
            [Description("Returns the nominal projected zone direction.")]
            public unsafe Geometry.GeoUnitVector GetNomProjectedZoneDirection()
            {
                double[] v = m_pCGDTOpenSlot != null ? m_pCGDTOpenSlot->NomProjectedZoneDirection : new double[3];
                return new Geometry.GeoUnitVector(v[0], v[1], v[2]);
            }

            /// <summary>
            /// Unlike the origin and longitude setters, this one reports a FeatureBoundary change
            /// rather than a geometric one.
            /// </summary>
            [Description("Sets the nominal projected zone direction.")]
            public unsafe void SetNomProjectedZoneDirection(Geometry.GeoUnitVector value)
            {
                if (m_pCGDTOpenSlot != null)
                    m_pCGDTOpenSlot->NomProjectedZoneDirection = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
            }

            /// <summary>
            /// Allocates a 936-byte native block, constructs the open slot in it and registers the
            /// result with the base class through SetFeature. Two nested try/finally blocks handle
            /// failure. If ConstructOpenSlot throws, initialized stays false and the block goes
            /// back through delete with the same size. If anything up to SetFeature throws,
            /// constructed stays false and base.Dispose(true) runs before the exception leaves the
            /// constructor.
            /// </summary>
            unsafe public GdtOpenSlot()
            {
                bool constructed = false;
                try
                {
                    CGDTOpenSlot* pCGDTOpenSlot;
                    {
                        // This byte count must match the size given to delete below and to
                        // ReleaseObject in FinalizeFeature.
                        CGDTOpenSlot* memory = (CGDTOpenSlot*)Module1.@new(936UL);
                        bool initialized = false;
                        try
                        {
                            // A null allocation is not treated as an error: the pointer stays null
                            // and initialized is set, so nothing is freed, and the object is built
                            // with no native feature, making every accessor return its default.
                            if ((memory != null))
                            {
                                pCGDTOpenSlot = Module1.ConstructOpenSlot(memory);
                                initialized = true;
                            }
                            else
                            {
                                pCGDTOpenSlot = null;
                                initialized = true;
                            }
                        }
                        finally
                        {
                            if ((initialized == false))
                            {
                                Module1.delete(memory, 936UL);
                            }
                        }
                    }
                    this.m_pCGDTOpenSlot = pCGDTOpenSlot;
                    // Gives the base class the same native object through its general feature
                    // interface, so base members and this class's accessors work on one object.
                    this.SetFeature((IGDTFeature*)pCGDTOpenSlot);
                    constructed = true;
                }
                finally
                {
                    if ((constructed == false))
                    {
                        base.Dispose(true);
                    }
                }
            }
            /// <summary>
            /// Forwards to the base helper, which supplies the collection returned to the caller.
            /// </summary>
            [Description("Get a copy of the probing points assigned to the feature.")]
            public virtual ProbePointCollection GetProbePoints()
            {
                return InternalGetProbePoints();
            }
            /// <summary>
            /// Hidden from COM; accepts any IProbePointAccess source, while the overload below
            /// takes the COM-visible collection type.
            /// </summary>
            [ComVisible(false)]
            public virtual void SetProbePoints(IProbePointAccess source)
            {
                InternalSetProbePoints(source);
            }
            [Description("Add probing points to the feature.")]
            public virtual void SetProbePoints(ProbePointCollection pts)
            {
                InternalSetProbePoints(pts);
            }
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
            [Description("Add compensated points to the feature.")]
            public virtual void SetCompPts(CompPtCollection pts)
            {
                InternalSetCompPoints(pts);
            }
            /// <summary>
            /// Copies the indexed probe point's nominal and actual position and normal, plus the
            /// ruby radius, into the caller's variables through the ref parameters.
            /// </summary>
            [ComVisible(false)]
            public virtual void GetProbePoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK, ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK, ref double rubyRadius)
            {
                InternalGetProbePoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK, ref rubyRadius);
            }
            /// <summary>
            /// Works like GetProbePoint but for a compensated point, which has no ruby radius
            /// parameter.
            /// </summary>
            [ComVisible(false)]
            public virtual void GetCompPoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK, ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK)
            {
                InternalGetCompPoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK);
            }
            /// <summary>
            /// Returns the requested range of compensated points as a flat double array chosen by
            /// flags; the layout of the array comes from the base helper.
            /// </summary>
            [ComVisible(false)]
            virtual public double[] GetCompPoints(int startIndex, int count, CompPtFlags flags)
            {
                return InternalGetCompPts(startIndex, count, flags);
            }
            /// <summary>
            /// Raw-pointer overload hidden from COM; this and the interface overload below both
            /// pass the external source straight to the base helper.
            /// </summary>
            [ComVisible(false)]
            unsafe public virtual void SetExternalSource(IProbeAndCompPointExternalSource* probeAndCompPoints)
            {
                InternalSetExternalSource(probeAndCompPoints);
            }
            [ComVisible(false)]
            public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
            {
                InternalSetExternalSource(probeAndCompPoints);
            }
            /// <summary>
            /// Reports the static m_version, which LoadObject requires saved data to match.
            /// </summary>
            [ComVisible(false)]
            override public int GetVersion()
            {
                return m_version;
            }
            [ComVisible(false)]
            override public GdtPersistancePairCollection GetStrings()
            {
                return base.GetStrings();
            }
            /// <summary>
            /// Appends four integers after the base entries: the evaluation technique, the inner
            /// flag, the required solved-as value and the dimension, each as its enum's int value.
            /// </summary>
            [ComVisible(false)]
            override public GdtPersistancePairCollection GetIntegers()
            {
                GdtPersistancePairCollection current = base.GetIntegers();
                int value = (int)this.DesiredComputationTechnique;
                current.Add(new GdtPersistancePair("EvalTech", value));
                // The boolean is stored as 1 or 0; LoadObject treats any non-zero value as true.
                int inner = this.IsInner ? 1 : 0;
                current.Add(new GdtPersistancePair("IsInner", inner));
                int solvedAs = (int)this.RequiredSolvedAs;
                current.Add(new GdtPersistancePair("RequiredSolvedAs", solvedAs));
                int dimension = (int)this.Dimension;
                current.Add(new GdtPersistancePair("Dimension", dimension));
                return current;
            }
            /// <summary>
            /// Appends NomLength and NomHeight after the base doubles, read through the properties
            /// so a missing native object gives 0.0 for both.
            /// </summary>
            [ComVisible(false)]
            override public GdtPersistancePairCollection GetDoubles()
            {
                GdtPersistancePairCollection current = base.GetDoubles();
                double value = this.NomLength;
                current.Add(new GdtPersistancePair("NomLength", value));
                double height = this.NomHeight;
                current.Add(new GdtPersistancePair("NomHeight", height));
                return current;
            }
            [ComVisible(false)]
            override public GdtPersistancePairCollection GetFeatures()
            {
                return base.GetFeatures();
            }
            [ComVisible(false)]
            override public GdtPersistancePairCollection GetAnnotations()
            {
                return base.GetAnnotations();
            }
            /// <summary>
            /// Adds the four nominal geometry objects by name; each getter builds a new object, so
            /// the collection holds the values as they are at this call.
            /// </summary>
            [ComVisible(false)]
            override public GdtPersistancePairCollection GetRelatedObjects()
            {
                GdtPersistancePairCollection current = base.GetRelatedObjects();
                current.Add(new GdtPersistancePair("NomOpenSlot", this.GetNomOpenSlot()));
                current.Add(new GdtPersistancePair("NomOrigin", this.GetNomOrigin()));
                current.Add(new GdtPersistancePair("NomLongitude", this.GetNomLongitude()));
                current.Add(new GdtPersistancePair("NomProjectedZoneDirection", this.GetNomProjectedZoneDirection()));
                return current;
            }
            [ComVisible(false)]
            override public GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
            {
                return base.ReferencedFeatures(current);
            }
            [ComVisible(false)]
            override public GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
            {
                return base.ReferencedAnnotations(current);
            }
            /// <summary>
            /// Rebuilds the feature from collections shaped like those the Get methods produce. The
            /// version must equal m_version and the base must load its own part first; either
            /// failure returns false before this class changes anything. Each collection is then
            /// scanned by name, and a name that is absent leaves the current value unchanged.
            /// </summary>
            [ComVisible(false)]
            override public bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
            {
                if ((version != m_version))
                {
                    return false;
                }
                if ((base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false))
                {
                    return false;
                }
                int found = 0;
                int i = 0;
                // A null collection makes the loop condition false at once, so the scan is skipped
                // rather than failing.
                for (i = 0; ((integers != null) && (i < integers.Count)); i = (i + 1))
                {
                    GdtPersistancePair gpp = integers[i];
                    if ((gpp.Name.CompareTo("EvalTech") == 0))
                    {
                        found = (found + 1);
                        // The boxed value is unboxed as int before the enum cast, so an entry
                        // holding any other type throws InvalidCastException.
                        this.DesiredComputationTechnique = (GdtOpenSlot.GdtOpenSlotEvalTech)(int)gpp.NamedObject;
                    }
                    else if ((gpp.Name.CompareTo("IsInner") == 0))
                    {
                        found = (found + 1);
                        // Any non-zero integer loads as true, for example 1 or 2; only 0 gives
                        // false.
                        bool isInner = (((int)gpp.NamedObject) != 0);
                        this.IsInner = isInner;
                    }
                    else if ((gpp.Name.CompareTo("RequiredSolvedAs") == 0))
                    {
                        found = (found + 1);
                        this.RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs)(int)gpp.NamedObject;
                    }
                    else if ((gpp.Name.CompareTo("Dimension") == 0))
                    {
                        found = (found + 1);
                        this.Dimension = (GdtOpenSlot.GdtOpenSlotDimension)(int)gpp.NamedObject;
                    }
                    // Each match, a repeated name included, adds one to found, so the scan ends
                    // after the fourth match and later entries are not read.
                    if ((found >= 4))
                    {
                        break;
                    }
                }
                // found restarts at zero because each collection has its own stopping count, two
                // here for length and height.
                found = 0;
                for (i = 0; ((doubles != null) && (i < doubles.Count)); i = (i + 1))
                {
                    GdtPersistancePair doublePair = doubles[i];
                    if ((doublePair.Name.CompareTo("NomLength") == 0))
                    {
                        found = (found + 1);
                        // Unboxed straight to double; as in normal use, these setters raise
                        // boundary change events while loading.
                        this.NomLength = (double)doublePair.NamedObject;
                    }
                    else if ((doublePair.Name.CompareTo("NomHeight") == 0))
                    {
                        found = (found + 1);
                        this.NomHeight = (double)doublePair.NamedObject;
                    }
                    if ((found >= 2))
                    {
                        break;
                    }
                }
                // Related objects are cast with as, so an entry of the wrong type passes null and
                // the matching setter stores zeros.
                found = 0;
                GdtPersistancePair relatedPair;
                for (i = 0; ((relatedobjects != null) && (i < relatedobjects.Count)); i = (i + 1))
                {
                    relatedPair = relatedobjects[i];
                    if ((relatedPair.Name.CompareTo("NomOrigin") == 0))
                    {
                        found = (found + 1);
                        this.SetNomOrigin(relatedPair.NamedObject as Geometry.GeoPoint);
                    }
                    else if ((relatedPair.Name.CompareTo("NomLongitude") == 0))
                    {
                        found = (found + 1);
                        this.SetNomLongitude(relatedPair.NamedObject as Geometry.GeoUnitVector);
                    }
                    else if ((relatedPair.Name.CompareTo("NomOpenSlot") == 0))
                    {
                        found = (found + 1);
                        this.SetNomOpenSlot(relatedPair.NamedObject as Geometry.GeoOpenSlot);
                    }
                    else if ((relatedPair.Name.CompareTo("NomProjectedZoneDirection") == 0))
                    {
                        found = (found + 1);
                        this.SetNomProjectedZoneDirection(relatedPair.NamedObject as Geometry.GeoUnitVector);
                    }
                    if ((found >= 4))
                    {
                        break;
                    }
                }
                // Reached even when none of the named entries were present; the result only
                // reflects the version and base checks.
                return true;
            }
            [Description("A string describing the object type")]
            override unsafe public string ToString()
            {
                // Returns the display name found under the resource key IDS_OPENSLOT instead of
                // the type name.
                return Module1.ResourceString("IDS_OPENSLOT");
            }
            /// <summary>
            /// Used on the disposing path; it performs the same release as the finalizer path.
            /// </summary>
            unsafe private void DestroyFeature()
            {
                this.FinalizeFeature();
            }
            /// <summary>
            ///   Destroys the native open slot and frees its 936-byte block.
            /// </summary>
            private unsafe void FinalizeFeature()
            {
                // After the first release the pointer is null, so a repeat call does nothing.
                if (m_pCGDTOpenSlot != null)
                {
                    Module1.ReleaseObject(m_pCGDTOpenSlot, 936UL);
                    m_pCGDTOpenSlot = null;
                }
            }

            /// <summary>
            /// The attribute lets this method handle process-corrupted-state exceptions raised by
            /// the native release. Both branches free the native object first and use finally, so
            /// base.Dispose still runs with the same disposing flag if the release throws.
            /// </summary>
            [HandleProcessCorruptedStateExceptions]
            override protected void Dispose(bool disposing)
            {
                if (disposing)
                {
                    try
                    {
                        this.DestroyFeature();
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
                        this.FinalizeFeature();
                    }
                    finally
                    {
                        base.Dispose(false);
                    }
                }
            }
            /// <summary>
            /// Persistence format version; GetVersion reports it and LoadObject rejects data saved
            /// under any other number.
            /// </summary>
            private static int m_version = 1;
        }
    }
}
