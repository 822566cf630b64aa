/*
 * Wraps a native straightness object behind a COM-visible GD&T tolerance class. The constructor
 * allocates and constructs the native object, then hands it to the base class through
 * SetGeometricTolerance. Some properties read the native pointer directly. The others go through a
 * StraightnessState that is fetched again on every access, and most of their setters raise
 * OnNominalModified. GetIntegers, GetDoubles and GetRelatedObjects write named pairs that
 * LoadObject reads back by the same names. Dispose clears the pointer and releases the native
 * object with the size it was allocated with.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A straightness form tolerance object.
    /// </summary>
    [ComVisible(true), Guid("6FC0D3BC-C47E-4BE8-9AF8-3E7BA4FDC347"), Description("A straightness form tolerance object."), ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true)]
    public partial class GdtStraightness : GdtGeometricTolerance, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// The straightness zone type by shape.
        /// </summary>
        [ComVisible(true), Guid("2D66EED1-0579-4105-9DB1-FA1B0BD0B0D2"), Description("The straightness zone type by shape.")]
        public enum GdtStraightnessZoneType
        {
            /// <summary>
            /// Members take implicit values 0, 1 and 2 in order. ZoneType casts them to and from
            /// the Int32 held in the state, and GetIntegers saves that number, so reordering or
            /// inserting a member changes how saved data loads.
            /// </summary>
            CylindricalStraightness,
            PlanarMedianStraightness,
            SurfaceStraightness,
        }

        /// <summary>
        /// The method used to evaluate the tolerance.
        /// </summary>
        [ComVisible(true), Guid("D77881FA-893D-4F7F-9960-0497198CC815"), Description("The method used to evaluate the tolerance.")]
        public enum GdtStraightnessEvalTech									// evaluation technique
        {
            /// <summary>
            /// Members take implicit values 0 to 7 in order; for example, LeastSquares is 3.
            /// StraightnessEvaluationTechnique stores that number in the state and GetIntegers
            /// saves it as "EvalTech", so the order must stay fixed for saved data to load back the
            /// same way.
            /// </summary>
            MinimumSeparation,
            MinimumSeparationInternal,
            MinimumSeparationExternal,
            LeastSquares,
            LeastSquaresInternal,
            LeastSquaresExternal,
            MinimumCircumscribe,
            MaximumInscribe,
        }

        /// <summary>
        /// Constructor (zero parameters) will create a straightness form object.
        /// </summary>
        public unsafe GdtStraightness()
            : base()
        {
            // If any step after base construction throws, the catch below disposes this partly
            // built object before the exception propagates.
            try
            {
                // The block is allocated with Module1.StraightnessSize, the same size
                // DisposeManagedObjects later passes to ReleaseObject, so both must use this one
                // constant.
                CGDTStraightness* memory = (CGDTStraightness*)Module1.@new(Module1.StraightnessSize);
                bool constructed = false;
                try
                {
                    // A null block leaves m_pCGDTStraightness null instead of constructing into
                    // it. The accessors below then return their detached defaults.
                    m_pCGDTStraightness = memory != null ? Module1.ConstructStraightness(memory) : null;
                    // This is set only after ConstructStraightness returns, so the finally block
                    // can tell whether construction threw.
                    constructed = true;
                }
                finally
                {
                    // The block is freed here only when ConstructStraightness threw.
                    if (!constructed)
                        Module1.delete(memory, Module1.StraightnessSize);
                }
                // This runs even when the pointer is null, so the base class is always given
                // whatever this object holds.
                SetGeometricTolerance((IGDTGeometricTolerance*)m_pCGDTStraightness);
            }
            catch
            {
                // Dispose(true) runs DisposeObjects and then base.Dispose, so the native pointer
                // is cleared and released before the exception is rethrown.
                Dispose(true);
                throw;
            }
        }


        /// <summary>
        /// Native straightness object owned by this wrapper. It is null after a null allocation or
        /// after disposal, and each accessor either checks it or goes through StraightnessState.
        /// </summary>
        private unsafe CGDTStraightness* m_pCGDTStraightness;





        /// <summary>
        /// True if per unit length tolerance is in effect, otherwise, false.
        /// </summary>
        [Description("True if per unit length tolerance is in effect, otherwise, false.")]
        public unsafe Boolean PerUnitLength
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // A detached object reports false.
                Boolean ret = false;
                CGDTStraightness* v1 = m_pCGDTStraightness;
                if (v1 != null)
                    ret = m_pCGDTStraightness->PerUnitLength();

                return ret;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                // The value is written through the state. When detached, the write is skipped but
                // the event below is still raised.
                StraightnessState state = StraightnessState;
                if (state != null)
                    state.PerUnitLength = value;
                // Listeners are told an annotation parameter changed. LoadObject calls this setter
                // too, so loading raises this event once per restored boolean.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }


        /// <summary>
        /// True if an invalid cross section is found (less than 1 point)
        /// </summary>
        [Description("True if an invalid cross section is found (less than 1 point)")]
        public unsafe Boolean InvalidCrossSectionFound
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Read-only and taken straight from the native object; it is false while detached.
                Boolean ret = false;
                CGDTStraightness* v1 = m_pCGDTStraightness;
                if (v1 != null)
                    ret = m_pCGDTStraightness->InvalidCrossSectionFound();

                return ret;
            }
        }

        /// <summary>
        /// True if MAX tolerance is set.
        /// </summary>
        [Description("True if MAX tolerance is set.")]
        public unsafe Boolean IsMaxTolerance
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Unlike PerUnitLength, a detached object reports true here.
                Boolean ret = true;
                CGDTStraightness* v1 = m_pCGDTStraightness;
                if (v1 != null)
                    ret = m_pCGDTStraightness->IsMaxTolerance();

                return ret;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                StraightnessState state = StraightnessState;
                if (state != null)
                    state.IsMaxTolerance = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// Returns if the planar zone vector is required to be set for feature/tolerance zone shape.
        /// </summary>
        [Description("Returns if the planar zone vector is required to be set for feature/tolerance zone shape.")]
        public unsafe GdtAnnotation.GdtDirectionVectorSpecification IsPlanarZoneVectorRequired()
        {
            // The native call returns an Int32 that is cast to the annotation enum. A detached
            // object yields 0, which is whichever member has the value zero.
            Int32 ret = 0;
            CGDTStraightness* v1 = m_pCGDTStraightness;
            if (v1 != null)
                ret = m_pCGDTStraightness->IsPlanarZoneVectorRequired();

            return (GdtAnnotation.GdtDirectionVectorSpecification)ret;
        }


        /// <summary>
        /// The state of the attached native straightness, null while detached.
        /// </summary>
        private unsafe StraightnessState StraightnessState
        {
            // A new lookup is made on every access. Callers copy the result to a local so they
            // null-check and use the same state once.
            get { return Module1.GetState<StraightnessState>(m_pCGDTStraightness); }
        }

        /// <summary>
        /// The straightness zone type by shape.
        /// </summary>
        [Description("The straightness zone type by shape.")]
        public GdtStraightnessZoneType ZoneType
        {
            get
            {
                StraightnessState state = StraightnessState;
                // A detached object reports CylindricalStraightness, the zero member.
                return state != null ? (GdtStraightnessZoneType)state.ZoneType : GdtStraightnessZoneType.CylindricalStraightness;
            }
            set
            {
                StraightnessState state = StraightnessState;
                if (state != null)
                    state.ZoneType = (Int32)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// The method used to evaluate the tolerance.
        /// </summary>
        [Description("The method used to evaluate the tolerance.")]
        public GdtStraightnessEvalTech StraightnessEvaluationTechnique
        {
            get
            {
                StraightnessState state = StraightnessState;
                // A detached object reports MinimumSeparation, the zero member.
                return state != null ? (GdtStraightnessEvalTech)state.EvaluationTechnique : GdtStraightnessEvalTech.MinimumSeparation;
            }
            set
            {
                StraightnessState state = StraightnessState;
                if (state != null)
                    state.EvaluationTechnique = (Int32)value;
            }
        }

        /// <summary>
        /// The length of each unit of the per unit length tolerance.
        /// </summary>
        [Description("The length of each unit of the per unit length tolerance.")]
        public Double PerUnitLengthDistance
        {
            get
            {
                StraightnessState state = StraightnessState;
                // A detached object reports 0.0.
                return state != null ? state.PerUnitLengthDistance : 0.0;
            }
            set
            {
                StraightnessState state = StraightnessState;
                if (state != null)
                    state.PerUnitLengthDistance = value;
                // Like the other parameter setters, this raises OnNominalModified even when the
                // write was skipped because the object is detached.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// The step over, in percent of the unit length, between units of the per unit length tolerance.
        /// </summary>
        [Description("The step over, in percent of the unit length, between units of the per unit length tolerance.")]
        public Double PerUnitLengthStepOverPercent
        {
            get
            {
                StraightnessState state = StraightnessState;
                // A detached object reports 0.0.
                return state != null ? state.PerUnitLengthStepOverPercent : 0.0;
            }
            set
            {
                StraightnessState state = StraightnessState;
                if (state != null)
                    state.PerUnitLengthStepOverPercent = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// The results of the last evaluation, one per evaluated feature or line element: each
        /// holds the measured deviation, the distance out of tolerance, the tolerance zone size and
        /// the solved line x, y, z, i, j, k, with the solved points.
        /// </summary>
        [Description("The results of the last evaluation, one per evaluated feature or line element.")]
        public GdtStraightnessResultCollection GetResults()
        {
            // A new collection is built on every call. It is empty when the object is detached or
            // the state holds no results.
            GdtStraightnessResultCollection results = new GdtStraightnessResultCollection();
            StraightnessState state = StraightnessState;
            if (state != null)
            {
                // Each ToleranceResult becomes one GdtStraightnessResult. Values 0, 1 and 2 are
                // passed in the order of the result constructor's parameters.
                foreach (ToleranceResult r in state.Results)
                    results.Add(new GdtStraightnessResult(ResultValues.Feature(r), ResultValues.Line(r, 3), ResultValues.Value(r, 0), ResultValues.Value(r, 1), ResultValues.Value(r, 2), ResultValues.Points(r, 0, -1)));
            }
            return results;
        }

        [ComVisible(false)]
        public override Int32 GetVersion()
        {
            // The same static number is checked by LoadObject, which rejects data saved under any
            // other version.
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
            // Five pairs are appended after the base class's pairs. Their names must match the
            // strings LoadObject compares against.
            GdtPersistancePairCollection ints = base.GetIntegers();
            ints.Add(new GdtPersistancePair("Modifier", (Int32)Modifier));
            // Booleans are saved as 1 or 0. LoadObject treats any nonzero value as true.
            ints.Add(new GdtPersistancePair("PerUnitLength", PerUnitLength ? 1 : 0));
            ints.Add(new GdtPersistancePair("ZoneType", (Int32)ZoneType));
            ints.Add(new GdtPersistancePair("IsMaxTolerance", IsMaxTolerance ? 1 : 0));
            ints.Add(new GdtPersistancePair("EvalTech", (Int32)StraightnessEvaluationTechnique));
            return ints;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection doubles = base.GetDoubles();
            // Five doubles are appended after the base class's pairs, read through their
            // properties at the time of saving.
            doubles.Add(new GdtPersistancePair("Tolerance", Tolerance));
            doubles.Add(new GdtPersistancePair("CrossSectionCriteria", CrossSectionCriteria));
            doubles.Add(new GdtPersistancePair("PerUnitLengthDistance", PerUnitLengthDistance));
            doubles.Add(new GdtPersistancePair("PerUnitLengthStepOverPercent", PerUnitLengthStepOverPercent));
            doubles.Add(new GdtPersistancePair("MaxTolerance", MaxTolerance));
            return doubles;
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
            GdtPersistancePairCollection related = base.GetRelatedObjects();
            // The vector is stored as an object pair. LoadObject casts it back with "as
            // GeoUnitVector".
            related.Add(new GdtPersistancePair("PlanarZoneVector", GetPlanarZoneVector()));
            return related;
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
        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean LoadObject(Int32 version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // A mismatch returns false before anything is applied, including the base class data.
            if (version != m_version)	//dont bother if version doesnt match
                return false;

            // The base class loads first. If it fails, none of this class's values are applied.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            // Pairs with unknown names are ignored. The loop stops once five matches are counted,
            // so if only four names are present it scans the whole collection. A repeated name is
            // counted twice, which can end the scan before a later name is reached.
            Int32 count = 0;
            foreach (GdtPersistancePair obj in integers)
            {
                if (obj.Name.CompareTo("Modifier") == 0)
                {
                    count++;
                    // Unboxing with (Int32) needs a boxed Int32. A value boxed as any other type
                    // throws InvalidCastException.
                    Modifier = (GdtMCM)(Int32)obj.NamedObject;
                }
                else if (obj.Name.CompareTo("PerUnitLength") == 0)
                {
                    count++;
                    // Any nonzero value, for example 2, loads as true.
                    Boolean tmp = (Int32)obj.NamedObject == 0 ? false : true;
                    PerUnitLength = tmp;
                }
                else if (obj.Name.CompareTo("ZoneType") == 0)
                {
                    count++;
                    // The number is cast without a range check, so a value outside 0 to 2 becomes
                    // an unnamed enum value.
                    ZoneType = (GdtStraightness.GdtStraightnessZoneType)(Int32)obj.NamedObject;
                }
                else if (obj.Name.CompareTo("IsMaxTolerance") == 0)
                {
                    count++;
                    Boolean tmp = (Int32)obj.NamedObject == 0 ? false : true;
                    IsMaxTolerance = tmp;
                }
                else if (obj.Name.CompareTo("EvalTech") == 0)
                {
                    count++;
                    StraightnessEvaluationTechnique = (GdtStraightness.GdtStraightnessEvalTech)(Int32)obj.NamedObject;
                }

                if (count >= 5) //should only ever be 5
                    break;
            }

            // The count restarts so the doubles get their own limit of five matches.
            count = 0;
            foreach (GdtPersistancePair obj in doubles)
            {
                if (obj.Name.CompareTo("Tolerance") == 0)
                {
                    count++;
                    // Unboxing with (Double) needs a boxed Double. A boxed Int32 such as 5 throws
                    // InvalidCastException instead of converting.
                    Tolerance = (Double)obj.NamedObject;
                }
                else if (obj.Name.CompareTo("CrossSectionCriteria") == 0)
                {
                    count++;
                    CrossSectionCriteria = (Double)obj.NamedObject;
                }
                else if (obj.Name.CompareTo("PerUnitLengthDistance") == 0)
                {
                    count++;
                    PerUnitLengthDistance = (Double)obj.NamedObject;
                }
                else if (obj.Name.CompareTo("PerUnitLengthStepOverPercent") == 0)
                {
                    count++;
                    PerUnitLengthStepOverPercent = (Double)obj.NamedObject;
                }
                else if (obj.Name.CompareTo("MaxTolerance") == 0)
                {
                    count++;
                    MaxTolerance = (Double)obj.NamedObject;
                }

                if (count >= 5) //should only ever be 5
                    break;
            }

            // Only the first "PlanarZoneVector" pair is applied.
            count = 0;
            foreach (GdtPersistancePair obj in relatedobjects)
            {
                if (obj.Name.CompareTo("PlanarZoneVector") == 0)
                {
                    count++;
                    // A stored object that is not a GeoUnitVector becomes null through "as", and
                    // that null is passed to SetPlanarZoneVector.
                    SetPlanarZoneVector(obj.NamedObject as GeoUnitVector);
                }

                if (count >= 1) //should only ever be 1
                    break;
            }


            // The method returns true even when some names were absent. Those properties keep the
            // values they had before loading.
            return true;
        }

        /// <summary>
        /// A string describing the object type
        /// </summary>
        [Description("A string describing the object type")]
        public override String ToString()
        {
            // The type name is looked up by resource key rather than written into the code.
            return Module1.ResourceString("IDS_STRAIGHTNESS");
        }


        #region IDisposable interface

        /// <summary>
        /// Both Dispose branches route through here, so the release logic lives in one place.
        /// </summary>
        private void DisposeObjects()
        {
            DisposeManagedObjects(); //Dispose any managed objects
        }

        /// <summary>
        /// Releases the native straightness with the size it was allocated with.
        /// </summary>
        private unsafe void DisposeManagedObjects()
        {
            // The field is cleared before ReleaseObject so that anything reached during or after
            // the release sees a detached object.
            CGDTStraightness* p = m_pCGDTStraightness;
            m_pCGDTStraightness = null;
            // The release uses the same size the constructor allocated with.
            Module1.ReleaseObject(p, Module1.StraightnessSize);
        }


        /// <summary>
        /// Shared by GetVersion and LoadObject. Raising it makes data saved under the old number
        /// fail to load.
        /// </summary>
        private static Int32 m_version = 1;

        /// <summary>
        /// Implement IDisposable.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            // Both branches do the same work. In each, base.Dispose sits in a finally block so it
            // runs even if releasing the native object throws.
            if (disposing)
            {
                try
                {
                    DisposeObjects();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                try
                {
                    //force release the backing store
                    DisposeObjects();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
        }

        #endregion
    }
}
