/*
 * Wraps a natively allocated roughness annotation: a 272-byte block built in the constructor and
 * released on Dispose. Its settings are reached through a state object that Module1.GetState
 * fetches from the native pointer on every access. Each setter writes into that state only when
 * the state exists, then raises an AnnotationParameter nominal-modified event. GetResult and
 * GetResults read the state's result list and split each result's points into solved, leading and
 * trailing runs, using the counts stored in that result. Persistence stores the peak-valley count
 * and the type as integers and the other four values as doubles; LoadObject restores them by name
 * after the base load.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using MidaVex.Geometry;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    [Guid("0A1BEEDE-ED75-4420-8BC5-7A14C34D5698")]
    [Description("A roughness tolerance object.")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [CLSCompliant(true)]
    public partial class GdtRoughness : GdtAnnotation,  ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Native roughness held by this wrapper; it is null when the allocation returned null or
        /// after release.
        /// </summary>
        private unsafe CGDTRoughness* m_pCGDTRoughness;

        public GdtRoughness()
        {
            // On any failure below, the base is disposed before the exception is rethrown.
            try
            {
                unsafe
                {
                    // Stays null unless Construct runs, so a null allocation leaves the wrapper
                    // detached instead of throwing.
                    CGDTRoughness* pRoughness = null;
                    // The same 272-byte size must be passed to Module1.delete; the two numbers
                    // must match.
                    CGDTRoughness* meas = (CGDTRoughness*)Module1.@new(272);
                    // Stays false if Construct throws, so the finally block frees the raw 272-byte
                    // block.
                    bool constructed = false;
                    try
                    {
                        if (meas != null)
                            pRoughness = meas->Construct();
                        constructed = true;
                    }
                    finally
                    {
                        if (!constructed)
                            Module1.delete(meas, 272);
                    }

                    m_pCGDTRoughness = pRoughness;
                    // The base annotation receives the same pointer, cast to the annotation
                    // interface.
                    SetAnnotation((IGDTAnnotation*)pRoughness);
                }
            }
            catch { base.Dispose(true); throw; }
        }
        #region "Public Properties"
        /// <summary>
        /// True if an invalid cross section is found (less than 1 point)
        /// </summary>
        [Description("True if an invalid cross section is found (less than 1 point)")]
        public bool InvalidSectionFound
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Reports false while no native roughness exists.
                bool bRet = false;
                unsafe
                {
                    IGDTRoughness* pRoughness = (IGDTRoughness*)m_pCGDTRoughness;
                    if (pRoughness != null)
                        bRet = pRoughness->InvalidSectionFound();
                }
                return bRet;
            }
        }
        /// <summary>
        /// The state of the attached native roughness, null while detached.
        /// </summary>
        private unsafe global::GDTAnalysis.RoughnessState RoughnessState
        {
            // Fetched anew on each access rather than cached, and each caller checks it for null
            // before using it.
            get { return Module1.GetState<global::GDTAnalysis.RoughnessState>(m_pCGDTRoughness); }
        }

        [Description("The roughness tolerance value.")]
        public double Tolerance
        {
            get
            {
                global::GDTAnalysis.RoughnessState state = RoughnessState;
                // Reports 0.0 while detached; the other numeric getters below follow the same
                // pattern.
                return state != null ? state.Tolerance : 0.0;
            }
            set
            {
                global::GDTAnalysis.RoughnessState state = RoughnessState;
                if (state != null)
                    state.Tolerance = value;
                // Raised even when the state is null, so listeners hear of a change that was not
                // stored. The remaining setters behave the same way.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The roughness type.")]
        public GdtRoughnessType RoughnessType
        {
            get
            {
                global::GDTAnalysis.RoughnessState state = RoughnessState;
                // The stored int is cast straight to the enum. C# does not check the range, so a
                // value other than 0 or 1 comes back as an undefined GdtRoughnessType. A detached
                // object reports Ra.
                return state != null ? (GdtRoughnessType)state.RoughnessType : GdtRoughnessType.Ra;
            }
            set
            {
                global::GDTAnalysis.RoughnessState state = RoughnessState;
                if (state != null)
                    state.RoughnessType = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The number of peaks and valleys averaged for Rz.")]
        public int RzNbPeaksValleys
        {
            get
            {
                global::GDTAnalysis.RoughnessState state = RoughnessState;
                return state != null ? state.RzNbPeaksValleys : 0;
            }
            set
            {
                global::GDTAnalysis.RoughnessState state = RoughnessState;
                if (state != null)
                    state.RzNbPeaksValleys = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The evaluation length.")]
        public double EvaluationLength
        {
            get
            {
                global::GDTAnalysis.RoughnessState state = RoughnessState;
                return state != null ? state.EvaluationLength : 0.0;
            }
            set
            {
                global::GDTAnalysis.RoughnessState state = RoughnessState;
                if (state != null)
                    state.EvaluationLength = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The travel length.")]
        public double TravelLength
        {
            get
            {
                global::GDTAnalysis.RoughnessState state = RoughnessState;
                return state != null ? state.TravelLength : 0.0;
            }
            set
            {
                global::GDTAnalysis.RoughnessState state = RoughnessState;
                if (state != null)
                    state.TravelLength = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The maximum probe tip radius.")]
        public double MaxProbeTipRadius
        {
            get
            {
                global::GDTAnalysis.RoughnessState state = RoughnessState;
                return state != null ? state.MaxProbeTipRadius : 0.0;
            }
            set
            {
                global::GDTAnalysis.RoughnessState state = RoughnessState;
                if (state != null)
                    state.MaxProbeTipRadius = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }
        #endregion

        #region "Public Methods"

        /// <summary>
        /// Provides access to the results without creation of result objects or point data.
        /// </summary>
        [Description("Provides access to the results without creation of result objects or point data.")]
        public bool GetResult(uint index,
                              ref GdtFeature feature,
                              ref GeoPlane resultPlane,
                              ref double measuredDeviation,
                              IPointAccessor solvedPtAccess)
        {
           // Passes null for the leading and trailing accessors to the full overload.
           return GetResult(index, ref feature, ref resultPlane, ref measuredDeviation, solvedPtAccess, null, null);
        }

        /// <summary>
        /// Provides access to the results without creation of result objects or point data. Each
        /// result of the last evaluation holds the measured deviation, the result plane x, y, z,
        /// i, j, k and the numbers of solved, leading and trailing points, with those points in
        /// that order.
        /// </summary>
        [Description("Provides access to the results without creation of result objects or point data.")]
        public bool GetResult(uint index,
                              ref GdtFeature feature,
                              ref GeoPlane resultPlane,
                              ref double measuredDeviation,
                              IPointAccessor solvedPtAccess,
                              IPointAccessor leadingPtAccess,
                              IPointAccessor trailingPtAccess)
        {
            // Returns false for a detached object or for an index at or past the result count. A
            // uint cannot be negative, so this one upper check covers the whole range.
            global::GDTAnalysis.RoughnessState state = RoughnessState;
            if (state == null || index >= (uint)state.Results.Count)
                return false;
            global::GDTAnalysis.ToleranceResult r = state.Results[(int)index];
            // Following the layout in the summary, the three point counts come from value slots 7
            // to 9, the deviation from slot 0 and the plane from slots starting at 1.
            int nbSolved = global::GDTAnalysis.ResultValues.Count(r, 7);
            int nbLeading = global::GDTAnalysis.ResultValues.Count(r, 8);
            int nbTrailing = global::GDTAnalysis.ResultValues.Count(r, 9);
            feature = global::GDTAnalysis.ResultValues.Feature(r);
            resultPlane = global::GDTAnalysis.ResultValues.Plane(r, 1);
            measuredDeviation = global::GDTAnalysis.ResultValues.Value(r, 0);
            // Points are stored back to back. With 5 solved, 2 leading and 3 trailing, the solved
            // points are read from offset 0 for 5, the leading from 5 for 2 and the trailing from
            // 7 for 3.
            global::GDTAnalysis.ResultValues.Points(r, 0, nbSolved, solvedPtAccess);
            global::GDTAnalysis.ResultValues.Points(r, nbSolved, nbLeading, leadingPtAccess);
            global::GDTAnalysis.ResultValues.Points(r, nbSolved + nbLeading, nbTrailing, trailingPtAccess);
            // The ref arguments are written only on this path; when false is returned they keep
            // what the caller passed.
            return true;
        }

        /// <summary>
        /// The results of the last evaluation, one per evaluated section (see GetResult).
        /// </summary>
        [Description("The results of the last evaluation, one per evaluated section.")]
        public GdtRoughnessResultCollection GetResults()
        {
            // Returns a non-null collection, which is empty when the object is detached or the
            // state holds no results.
            GdtRoughnessResultCollection results = new GdtRoughnessResultCollection();
            global::GDTAnalysis.RoughnessState state = RoughnessState;
            if (state != null)
            {
                foreach (global::GDTAnalysis.ToleranceResult r in state.Results)
                {
                    int nbSolved = global::GDTAnalysis.ResultValues.Count(r, 7);
                    int nbLeading = global::GDTAnalysis.ResultValues.Count(r, 8);
                    int nbTrailing = global::GDTAnalysis.ResultValues.Count(r, 9);
                    // Uses the same offsets as GetResult, but asks Points for collections instead
                    // of filling caller accessors.
                    results.Add(new GdtRoughnessResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Plane(r, 1), global::GDTAnalysis.ResultValues.Value(r, 0),
                        global::GDTAnalysis.ResultValues.Points(r, 0, nbSolved), global::GDTAnalysis.ResultValues.Points(r, nbSolved, nbLeading), global::GDTAnalysis.ResultValues.Points(r, nbSolved + nbLeading, nbTrailing)));
                }
            }
            return results;
        }
        #endregion
        #region "IGDTPersistance Interface"

        [ComVisible(false)]
        public override int GetVersion()
        {
            // m_version is declared further down. LoadObject rejects any other value.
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
            // Stored as ints. RoughnessType is cast with (int) so LoadObject can unbox it with
            // (int) and cast it back to the enum.
            value = RzNbPeaksValleys;
            col.Add(new GdtPersistancePair("RzNbPeaksValleys", value));

            value = (int)RoughnessType;
            col.Add(new GdtPersistancePair("RoughnessType", value));
            
            return col;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection col = base.GetDoubles();

            ValueType value;
            // All four values are boxed as doubles to match the (double) unboxing in LoadObject. A
            // detached object saves 0.0 for each.
            value = Tolerance;
            col.Add(new GdtPersistancePair("Tolerance", value));
            value = EvaluationLength;
            col.Add(new GdtPersistancePair("EvaluationLength", value));
            value = TravelLength;
            col.Add(new GdtPersistancePair("TravelLength", value));
            value = MaxProbeTipRadius;
            col.Add(new GdtPersistancePair("MaxProbeTipRadius", value));
            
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
            // Checked before the base load, so a wrong version returns false without this method
            // setting any property.
            if (version != m_version)
                return false;

            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            int found = 0;
            int ii = 0;
            // Scans the integers until two matches have been counted or the list ends. A missing
            // name leaves that property unchanged. Each assignment goes through the setter and so
            // raises a modified event.
            while (integers != null && ii < integers.Count)
            {
                GdtPersistancePair pair = integers[ii];
                if (pair.Name.CompareTo("RzNbPeaksValleys") == 0)
                {
                    found++;
                    this.RzNbPeaksValleys = (int)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("RoughnessType") == 0)
                {
                    found++;
                    this.RoughnessType = (GdtRoughnessType)((int)pair.NamedObject);
                }
                ii++;
                if (found >= 2) break;
            }

            found = 0;
            ii = 0;
            // The same scan over the doubles, stopping once four matches have been counted.
            while (doubles != null && ii < doubles.Count)
            {
                GdtPersistancePair pair = doubles[ii];
                if (pair.Name.CompareTo("Tolerance") == 0)
                {
                    found++;
                    this.Tolerance = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("EvaluationLength") == 0)
                {
                    found++;
                    this.EvaluationLength = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("TravelLength") == 0)
                {
                    found++;
                    this.TravelLength = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("MaxProbeTipRadius") == 0)
                {
                    found++;
                    this.MaxProbeTipRadius = (double)pair.NamedObject;
                }
                ii++;
                if (found >= 4) break;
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
            // The type name comes from the resource table.
            return Module1.ResourceString("IDS_ROUGHNESS");
        }
        /// <summary>
        /// Persistence version shared by GetVersion and LoadObject.
        /// </summary>
        private static int m_version = 1;
        #endregion

        #region "Private Methods"

        /// <summary>
        /// Both Dispose paths end in the same release of the native object.
        /// </summary>
        private void InternalDispose()
        {
            InternalReleaseReferences();
        }

        /// <summary>
        /// Releases the native roughness with the size it was allocated with.
        /// </summary>
        private unsafe void InternalReleaseReferences()
        {
            // The field is cleared before ReleaseObject runs. If the release throws, the wrapper
            // no longer holds the pointer and a later Dispose will not pass it again.
            CGDTRoughness* p = m_pCGDTRoughness;
            m_pCGDTRoughness = null;
            // 272 must match the size allocated in the constructor.
            Module1.ReleaseObject(p, 272);
        }

        #endregion

        #region "IDispose Interface"
        /// <summary>
        /// Releases the native object first, then always runs the base Dispose in finally, passing
        /// the disposing flag on unchanged.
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


       #region "Nested Objects"

       /// <summary>
       /// The roughness type.
       /// </summary>
       [ComVisible(true)]
       [Guid("8CFC9238-B956-4D80-8DA4-4CCC916B81EA")]
       [Description("The roughness type.")]
       public enum GdtRoughnessType
       {
          /// <summary>
          /// The measurement is to be Ra
          /// </summary>
          Ra = 0,
          /// <summary>
          /// The measurement is to be Rz
          /// </summary>
          Rz = 1
       }
       #endregion
    }
}
