/*
 * Wraps a native composite distance-between tolerance in a COM-visible managed object, exposing
 * its settings as properties and saving and loading them as named pairs. The constructor allocates
 * and constructs the native object, and ReleaseNative frees it with the same 776-byte size when
 * Dispose runs. Nearly every property reads or writes a state object fetched from the native
 * pointer on each access, and falls back to a fixed default while that state is null. The two
 * origin-feature properties also keep a managed reference, and most setters raise
 * OnNominalModified so listeners learn of changes. The Get* methods and LoadObject form a
 * persistence pair that must agree on names, counts, feature order and version.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A composite distance between dimension tolerance object.
    /// </summary>
    [Guid("329A6AA4-9227-4E91-9834-980221CEC99D")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [CLSCompliant(true)]
    [Description("A composite distance between dimension tolerance object.")]
    public partial class GdtCompositeDistanceBetween : GdtDimensionTolerance, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Owned native object, allocated with 776 bytes in the constructor and freed with that
        /// same size by ReleaseNative, which then sets it to null; it is also null when the
        /// allocation returned null.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTCompositeDistanceBetween* m_pCGDTCompositeDistanceBetween;
        /// <summary>
        /// Managed origin feature kept alongside the native link, so the getter,
        /// GetControllingFeatures and GetFeatures can return the same object; outside the
        /// constructor it is assigned only through OriginFeature.
        /// </summary>
        private GdtFeature m_pGdtFeature;
        /// <summary>
        /// Managed origin feature for the feature-locating tier, assigned outside the constructor
        /// only through OriginFeatureIntraFeature and saved second by GetFeatures.
        /// </summary>
        private GdtFeature m_pGdtFeatureOriginIntraFeature;
        private GdtBlockTolerances m_pGdtBlockTolerancesIntraFeature;

        public unsafe GdtCompositeDistanceBetween()
        {
            // Stays false until every step has run, so the finally block can tell that an
            // exception escaped and dispose the base part of the half-built object.
            bool constructed = false;
            try
            {
                m_pGdtFeature = null;
                m_pGdtFeatureOriginIntraFeature = null;
                m_pGdtBlockTolerancesIntraFeature = null;
                global::GDTAnalysis.CGDTCompositeDistanceBetween* pNative = null;
                // Raw allocation of 776 bytes, kept equal to the size ReleaseNative later passes
                // to Module1.ReleaseObject.
                global::GDTAnalysis.CGDTCompositeDistanceBetween* pMemory = (global::GDTAnalysis.CGDTCompositeDistanceBetween*)Module1.@new(776ul);
                // If the allocation returns null, pNative stays null and the object is built
                // detached: getters return their defaults and setters store nothing natively.
                if (pMemory != null)
                {
                    try
                    {
                        // Runs the native constructor in the allocated block; the pointer it
                        // returns, not pMemory, becomes the owned pointer.
                        pNative = Module1.ConstructCompositeDistanceBetween(pMemory);
                    }
                    catch
                    {
                        // The block was allocated but never constructed, so it is freed raw with
                        // the allocation size rather than through ReleaseNative; the bare throw
                        // keeps the original exception for the outer finally.
                        Module1.delete(pMemory, 776ul);
                        throw;
                    }
                }
                m_pCGDTCompositeDistanceBetween = pNative;
                // Hands the same native object to the base class as its dimension tolerance, so
                // base members and this class work on one native instance.
                SetDimensionTolerance((global::GDTAnalysis.IGDTDimensionTolerance*)pNative);
                constructed = true;
            }
            finally
            {
                // Reached only when an exception left constructed false; disposes the base part
                // before the exception leaves the constructor, since no caller receives the object
                // to dispose it.
                if (!constructed)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// The origin feature for the tolerance.
        /// </summary>
        [Description("The origin feature for the tolerance.")]
        public unsafe GdtFeature OriginFeature
        {
            get
            {
                return m_pGdtFeature;
            }
            set
            {
                // The native object gets the feature's native object too, so evaluation uses the
                // same feature.
                m_pGdtFeature = value;
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                // The managed field is updated even when the state is null, so the getter returns
                // the value while detached although the native side keeps nothing; a null value
                // clears the native link.
                if (state != null)
                    state.OriginFeature = value != null ? Module1.GetState<global::GDTAnalysis.FeatureState>(value.GetNativePointer()) : null;
                // Origin changes are reported as AnnotationOrigin and parameter changes elsewhere
                // as AnnotationParameter, so listeners can tell the two kinds apart.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationOrigin));
            }
        }

        /// <summary>
        /// True if the distance should be computed normal to the origin and/or tolerance feature.
        /// </summary>
        [Description("True if the distance should be computed normal to the origin and/or tolerance feature.")]
        public bool NormalTo
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Defaults to true when no native object exists; unlike the other getters it reads
                // through Module1.GetNormalTo on the pointer rather than through the state object.
                bool retVal = true;
                unsafe
                {
                    if (m_pCGDTCompositeDistanceBetween != null)
                        retVal = Module1.GetNormalTo((global::GDTAnalysis.IGDTDistanceBetween*)m_pCGDTCompositeDistanceBetween);
                }
                return retVal;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                // The setter, by contrast, writes through the state object, so a detached object
                // ignores the value while still raising the event.
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                if (state != null)
                    state.NormalTo = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// The origin feature for the feature locating portion of the tolerance.
        /// </summary>
        [Description("The origin feature for the feature locating portion of the tolerance.")]
        public unsafe GdtFeature OriginFeatureIntraFeature
        {
            get
            {
                return m_pGdtFeatureOriginIntraFeature;
            }
            set
            {
                // The native object gets the feature's native object too, so evaluation uses the
                // same feature.
                m_pGdtFeatureOriginIntraFeature = value;
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                // Same pattern as OriginFeature: the managed field always takes the value, and the
                // native link is set or cleared only while the state exists.
                if (state != null)
                    state.OriginFeatureIntraFeature = value != null ? Module1.GetState<global::GDTAnalysis.FeatureState>(value.GetNativePointer()) : null;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationOrigin));
            }
        }

        /// <summary>
        /// The state of the attached native composite distance between, null while detached.
        /// </summary>
        private unsafe global::GDTAnalysis.CompositeDistanceBetweenState CompositeDistanceBetweenState
        {
            // Fetched anew on every access from the current pointer rather than cached, so every
            // property follows the pointer's present value, including after ReleaseNative clears
            // it.
            get { return Module1.GetState<global::GDTAnalysis.CompositeDistanceBetweenState>(m_pCGDTCompositeDistanceBetween); }
        }

        [Description("The direction of the dimension tolerance.")]
        public GdtDistanceBetween.GdtDistanceBetweenDirection Direction
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                // Enum values cross the native boundary as plain ints in both directions; a
                // detached object reports None.
                return state != null ? (GdtDistanceBetween.GdtDistanceBetweenDirection)state.Direction : GdtDistanceBetween.GdtDistanceBetweenDirection.None;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                if (state != null)
                    state.Direction = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The direction/method used to compute the dimension.")]
        public GdtDistanceBetween.GdtDistanceDimension Dimension
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                // A detached object reports Dimension1D.
                return state != null ? (GdtDistanceBetween.GdtDistanceDimension)state.Dimension : GdtDistanceBetween.GdtDistanceDimension.Dimension1D;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                if (state != null)
                    state.Dimension = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The method used to compute the result.")]
        public GdtDistanceBetween.GdtDistanceComputeAnswerBy ComputeAnswerBy
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                // A detached object reports Centroid.
                return state != null ? (GdtDistanceBetween.GdtDistanceComputeAnswerBy)state.ComputeAnswerBy : GdtDistanceBetween.GdtDistanceComputeAnswerBy.Centroid;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                // This setter raises no OnNominalModified event, so listeners are not told when
                // the compute method changes.
                if (state != null)
                    state.ComputeAnswerBy = (int)value;
            }
        }

        [Description("For an origin feature of size is the dimension the minimum, center or maximum distance.")]
        public GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage OriginFeatureFosUsage
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                // All four feature-of-size usage properties fall back to Center while detached.
                return state != null ? (GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage)state.OriginFeatureFosUsage : GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage.Center;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                if (state != null)
                    state.OriginFeatureFosUsage = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("For a feature of size is the dimension the minimum, center or maximum distance.")]
        public GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage FeatureFosUsage
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                return state != null ? (GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage)state.FeatureFosUsage : GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage.Center;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                if (state != null)
                    state.FeatureFosUsage = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("For the feature locating origin feature of size is the dimension the minimum, center or maximum distance.")]
        public GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage OriginFeatureFosUsageIntraFeature
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                return state != null ? (GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage)state.OriginFeatureFosUsageIntraFeature : GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage.Center;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                if (state != null)
                    state.OriginFeatureFosUsageIntraFeature = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("For the feature locating feature of size is the dimension the minimum, center or maximum distance.")]
        public GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage FeatureFosUsageIntraFeature
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                return state != null ? (GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage)state.FeatureFosUsageIntraFeature : GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage.Center;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                if (state != null)
                    state.FeatureFosUsageIntraFeature = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The type of dimension tolerance for the feature locating portion.")]
        public GdtDimensionType TypeIntraFeature
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                // The feature-locating tolerance values live in the state's IntraFeature
                // sub-object rather than on the state itself; a detached object reports
                // NoTolerance.
                return state != null ? (GdtDimensionType)state.IntraFeature.Type : GdtDimensionType.NoTolerance;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                if (state != null)
                    state.IntraFeature.Type = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The number of decimal places that selects the block tolerance for the feature locating portion.")]
        public int BlockToleranceDecimalPlacesIntraFeature
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                // A detached object reports 0, as do the four numeric feature-locating values
                // below with 0.0.
                return state != null ? state.IntraFeature.BlockToleranceDecimalPlaces : 0;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                if (state != null)
                    state.IntraFeature.BlockToleranceDecimalPlaces = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The nominal value of the feature locating portion.")]
        public double NominalIntraFeature
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                return state != null ? state.IntraFeature.Nominal : 0.0;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                if (state != null)
                    state.IntraFeature.Nominal = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The minus tolerance of the feature locating portion.")]
        public double MinusToleranceIntraFeature
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                return state != null ? state.IntraFeature.MinusTolerance : 0.0;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                if (state != null)
                    state.IntraFeature.MinusTolerance = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The plus tolerance of the feature locating portion.")]
        public double PlusToleranceIntraFeature
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                return state != null ? state.IntraFeature.PlusTolerance : 0.0;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                if (state != null)
                    state.IntraFeature.PlusTolerance = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The upper limit of the feature locating portion.")]
        public double UpperLimitIntraFeature
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                return state != null ? state.IntraFeature.UpperLimit : 0.0;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                if (state != null)
                    state.IntraFeature.UpperLimit = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The lower limit of the feature locating portion.")]
        public double LowerLimitIntraFeature
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                return state != null ? state.IntraFeature.LowerLimit : 0.0;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                if (state != null)
                    state.IntraFeature.LowerLimit = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The ISO limits and fits code of the feature locating portion.")]
        public string LimitsAndFitsCodeIntraFeature
        {
            get
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                // The empty string is the detached default.
                return state != null ? state.IntraFeature.LimitsAndFitsCode : string.Empty;
            }
            set
            {
                global::GDTAnalysis.CompositeDistanceBetweenState state = CompositeDistanceBetweenState;
                // A null value is stored as the empty string.
                if (state != null)
                    state.IntraFeature.LimitsAndFitsCode = value ?? string.Empty;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// Method to return the features that establish the location for this tolerance.
        /// </summary>
        [Description("Method to return the features that establish the location for this tolerance.")]
        public override GdtObjectCollection GetControllingFeatures()
        {
            // Starts from the base class's controlling features and appends the origin feature and
            // the features it references; the feature-locating origin is not included here.
            GdtObjectCollection retVal = base.GetControllingFeatures();
            GdtPersistancePairCollection featureCol = new GdtPersistancePairCollection();
            GdtFeature originFeature = m_pGdtFeature;
            if (originFeature != null)
            {
                // The COM IUnknown pointer serves as an identity key: its decimal text names the
                // pair, so a pointer at 0x10 becomes the name "16". Marshal.Release balances the
                // reference GetIUnknownForObject added.
                IntPtr pUnknown = Marshal.GetIUnknownForObject(originFeature);
                featureCol.Add(new GdtPersistancePair(pUnknown.ToString(), m_pGdtFeature));
                Marshal.Release(pUnknown);
                // The returned collection replaces featureCol and holds the origin pair plus
                // whatever the feature adds for the features it references.
                featureCol = m_pGdtFeature.ReferencedFeatures(featureCol);
                // Features in this collection are filtered out below, so only required references
                // reach the result.
                GdtObjectCollection notRequiredReferenceFeatures = m_pGdtFeature.GetNotRequiredReferenceFeatures();
                int icnt = 0;
                while (icnt < featureCol.Count)
                {
                    GdtPersistancePair pair = featureCol[icnt];
                    // Each entry, including the origin pair if it is still present, is added only
                    // when absent from the filter; nothing checks it against what the base list
                    // already holds.
                    if (!notRequiredReferenceFeatures.Contains((GdtObject)pair.NamedObject))
                    {
                        retVal.Add((GdtObject)pair.NamedObject);
                    }
                    icnt += 1;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Create the corresponding distance between tolerance for the pattern locating feature.
        /// </summary>
        [Description("Create the corresponding distance between tolerance for the pattern locating feature.")]
        public unsafe GdtDistanceBetween PatternLocatingDistanceBetween()
        {
            GdtDistanceBetween retVal = null;
            // Returns null while detached; otherwise a new GdtDistanceBetween is created and its
            // native pointer is passed as the target of Module1.PatternLocatingDistanceBetween.
            if (m_pCGDTCompositeDistanceBetween != null)
            {
                retVal = new GdtDistanceBetween();
                Module1.PatternLocatingDistanceBetween((global::GDTAnalysis.IGDTCompositeDistanceBetween*)m_pCGDTCompositeDistanceBetween, retVal.m_pCGDTDistanceBetween);
            }
            return retVal;
        }

        /// <summary>
        /// Create the corresponding distance between tolerance for feature locating.
        /// </summary>
        [Description("Create the corresponding distance between tolerance for feature locating.")]
        public unsafe GdtDistanceBetween FeatureLocatingDistanceBetween()
        {
            GdtDistanceBetween retVal = null;
            if (m_pCGDTCompositeDistanceBetween != null)
            {
                retVal = new GdtDistanceBetween();
                // Same shape as PatternLocatingDistanceBetween, but the new wrapper's native
                // object is passed to Module1.FeatureLocatingDistanceBetween instead.
                Module1.FeatureLocatingDistanceBetween((global::GDTAnalysis.IGDTCompositeDistanceBetween*)m_pCGDTCompositeDistanceBetween, retVal.m_pCGDTDistanceBetween);
            }
            return retVal;
        }

        /// <summary>
        /// Method to release features referenced by this object.
        /// </summary>
        [Description("Method to release features referenced by this object.")]
        [ComVisible(false)]
        public override void ReleaseFeatureReferences()
        {
            // Clearing through the properties rather than the fields also clears the native links
            // and raises an AnnotationOrigin event for each of the two features before the base
            // releases its own references.
            OriginFeature = null;
            OriginFeatureIntraFeature = null;
            base.ReleaseFeatureReferences();
        }

        [ComVisible(false)]
        public override int GetVersion()
        {
            // Version 1 is saved with the data, and LoadObject refuses any other value.
            return m_version;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            GdtPersistancePairCollection retVal = base.GetStrings();
            // The names given here are the keys LoadObject matches on, so renaming one on either
            // side drops that value on load without an error.
            retVal.Add(new GdtPersistancePair("LimitsAndFitsCodeIntraFeature", LimitsAndFitsCodeIntraFeature));
            return retVal;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection retVal = base.GetIntegers();
            // Enums are saved as their int values and NormalTo as 1 or 0; ten pairs follow the
            // base's, matching the count at which LoadObject's integer scan stops. Values come
            // from the getters, so a detached object saves its defaults.
            retVal.Add(new GdtPersistancePair("Direction", (int)Direction));
            retVal.Add(new GdtPersistancePair("Dimension", (int)Dimension));
            retVal.Add(new GdtPersistancePair("ComputeAnswerBy", (int)ComputeAnswerBy));
            retVal.Add(new GdtPersistancePair("NormalTo", NormalTo ? 1 : 0));
            retVal.Add(new GdtPersistancePair("OriginFeatureFosUsage", (int)OriginFeatureFosUsage));
            retVal.Add(new GdtPersistancePair("FeatureFosUsage", (int)FeatureFosUsage));
            retVal.Add(new GdtPersistancePair("OriginFeatureFosUsageIntraFeature", (int)OriginFeatureFosUsageIntraFeature));
            retVal.Add(new GdtPersistancePair("FeatureFosUsageIntraFeature", (int)FeatureFosUsageIntraFeature));
            retVal.Add(new GdtPersistancePair("TypeIntraFeature", (int)TypeIntraFeature));
            retVal.Add(new GdtPersistancePair("BlockToleranceDecimalPlacesIntraFeature", BlockToleranceDecimalPlacesIntraFeature));
            return retVal;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection retVal = base.GetDoubles();
            // Five pairs, matching the count at which LoadObject's doubles scan stops.
            retVal.Add(new GdtPersistancePair("NominalIntraFeature", NominalIntraFeature));
            retVal.Add(new GdtPersistancePair("MinusToleranceIntraFeature", MinusToleranceIntraFeature));
            retVal.Add(new GdtPersistancePair("PlusToleranceIntraFeature", PlusToleranceIntraFeature));
            retVal.Add(new GdtPersistancePair("UpperLimitIntraFeature", UpperLimitIntraFeature));
            retVal.Add(new GdtPersistancePair("LowerLimitIntraFeature", LowerLimitIntraFeature));
            return retVal;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection retVal = base.GetFeatures();
            // LoadObject reads features by position rather than by name: it skips index 0, treats
            // index 1 as OriginFeature and index 2 as OriginFeatureIntraFeature, so the order of
            // the two Add calls matters. Each pair is named by the decimal text of the feature's
            // IUnknown pointer, and that reference is released right after.
            GdtFeature originFeature = m_pGdtFeature;
            if (originFeature != null)
            {
                IntPtr pUnknown = Marshal.GetIUnknownForObject(originFeature);
                retVal.Add(new GdtPersistancePair(pUnknown.ToString(), m_pGdtFeature));
                Marshal.Release(pUnknown);
            }
            GdtFeature originFeatureIntraFeature = m_pGdtFeatureOriginIntraFeature;
            if (originFeatureIntraFeature != null)
            {
                IntPtr pUnknown = Marshal.GetIUnknownForObject(originFeatureIntraFeature);
                retVal.Add(new GdtPersistancePair(pUnknown.ToString(), m_pGdtFeatureOriginIntraFeature));
                Marshal.Release(pUnknown);
            }
            return retVal;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            // Adds nothing to the base annotations.
            GdtPersistancePairCollection retVal = base.GetAnnotations();
            return retVal;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection retVal = base.GetRelatedObjects();
            // The transform and direction come from base getters, and LoadObject restores them
            // through the matching setters.
            retVal.Add(new GdtPersistancePair("NominalTransform", GetNominalTransform()));
            retVal.Add(new GdtPersistancePair("DirectionVector", GetDirectionVector()));
            return retVal;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // Adds nothing of its own; the origin features are reported through GetFeatures and
            // GetControllingFeatures instead.
            GdtPersistancePairCollection retVal = base.ReferencedFeatures(current);
            return retVal;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            // Passes the base result through unchanged.
            GdtPersistancePairCollection retVal = base.ReferencedAnnotations(current);
            return retVal;
        }

        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // A version mismatch fails before the base loads anything, so no partial state is
            // written.
            if (version != m_version)
                return false;
            // The base loads first; if it fails, nothing here is applied and false is returned.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;
            int icntLoaded = 0;
            int icnt = 0;

            // Each loop scans its list by name, skips names it does not know, such as the base's,
            // and stops once it has seen as many matches as this class writes. Values go through
            // the property setters, so each one raises the event its setter raises, and a detached
            // object discards them.
            while (integers != null)
            {
                if (icnt >= integers.Count)
                    break;
                GdtPersistancePair pair = integers[icnt];
                if (pair.Name.CompareTo("Direction") == 0)
                {
                    icntLoaded += 1;
                    // The cast unboxes, so a stored value of any type other than int throws
                    // InvalidCastException, and the load ends with that exception.
                    Direction = (GdtDistanceBetween.GdtDistanceBetweenDirection)(int)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("Dimension") == 0)
                {
                    icntLoaded += 1;
                    Dimension = (GdtDistanceBetween.GdtDistanceDimension)(int)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("ComputeAnswerBy") == 0)
                {
                    icntLoaded += 1;
                    ComputeAnswerBy = (GdtDistanceBetween.GdtDistanceComputeAnswerBy)(int)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("NormalTo") == 0)
                {
                    icntLoaded += 1;
                    // Any nonzero int reads as true, which covers the 1 or 0 that GetIntegers
                    // writes.
                    bool val = ((int)pair.NamedObject != 0) ? true : false;
                    NormalTo = val;
                }
                else if (pair.Name.CompareTo("OriginFeatureFosUsage") == 0)
                {
                    icntLoaded += 1;
                    OriginFeatureFosUsage = (GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage)(int)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("FeatureFosUsage") == 0)
                {
                    icntLoaded += 1;
                    FeatureFosUsage = (GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage)(int)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("OriginFeatureFosUsageIntraFeature") == 0)
                {
                    icntLoaded += 1;
                    OriginFeatureFosUsageIntraFeature = (GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage)(int)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("FeatureFosUsageIntraFeature") == 0)
                {
                    icntLoaded += 1;
                    FeatureFosUsageIntraFeature = (GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage)(int)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("TypeIntraFeature") == 0)
                {
                    icntLoaded += 1;
                    TypeIntraFeature = (GdtDimensionTolerance.GdtDimensionType)(int)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("BlockToleranceDecimalPlacesIntraFeature") == 0)
                {
                    icntLoaded += 1;
                    BlockToleranceDecimalPlacesIntraFeature = (Int32)pair.NamedObject;
                }
                icnt += 1;
                // A name found twice counts twice toward the ten, the later value wins, and the
                // scan can end before later names are reached. Example: with base pairs at indices
                // 0 and 1 and this class's ten at 2 to 11, the loop exits after index 11.
                if (icntLoaded >= 10)
                    break;
            }

            icntLoaded = 0;
            icnt = 0;
            while (doubles != null)
            {
                if (icnt >= doubles.Count)
                    break;
                GdtPersistancePair pair = doubles[icnt];
                if (pair.Name.CompareTo("NominalIntraFeature") == 0)
                {
                    icntLoaded += 1;
                    NominalIntraFeature = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("MinusToleranceIntraFeature") == 0)
                {
                    icntLoaded += 1;
                    MinusToleranceIntraFeature = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("PlusToleranceIntraFeature") == 0)
                {
                    icntLoaded += 1;
                    PlusToleranceIntraFeature = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("UpperLimitIntraFeature") == 0)
                {
                    icntLoaded += 1;
                    UpperLimitIntraFeature = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("LowerLimitIntraFeature") == 0)
                {
                    icntLoaded += 1;
                    LowerLimitIntraFeature = (double)pair.NamedObject;
                }
                icnt += 1;
                // Stops after five matches, the number GetDoubles writes.
                if (icntLoaded >= 5)
                    break;
            }
            icntLoaded = 0;
            icnt = 0;
            while (strings != null)
            {
                if (icnt >= strings.Count)
                    break;
                GdtPersistancePair pair = strings[icnt];
                if (pair.Name.CompareTo("LimitsAndFitsCodeIntraFeature") == 0)
                {
                    icntLoaded += 1;
                    // A null string passes the cast, and the setter turns it into the empty
                    // string.
                    LimitsAndFitsCodeIntraFeature = (string)pair.NamedObject;
                }
                icnt += 1;
                // One match ends the scan.
                if (icntLoaded >= 1)
                    break;
            }

            icntLoaded = 0;
            // Starts at index 1 and skips index 0. With a Count of 3, slot 1 sets OriginFeature
            // and slot 2 sets OriginFeatureIntraFeature; with a Count of 2 only OriginFeature is
            // set, and the feature-locating origin keeps its current value.
            icnt = 1;
            while (features != null)
            {
                if (icnt >= features.Count)
                    break;
                GdtPersistancePair pair = features[icnt];
                // Every visited slot counts toward the two, whatever it holds.
                icntLoaded += 1;
                if (icnt == 1)
                {
                    // An object that is not a GdtFeature becomes null through 'as', which clears
                    // the origin rather than throwing.
                    OriginFeature = (pair.NamedObject as GdtFeature);
                }
                else
                {
                    OriginFeatureIntraFeature = (pair.NamedObject as GdtFeature);
                }
                icnt += 1;
                if (icntLoaded >= 2)
                    break;
            }

            icntLoaded = 0;
            icnt = 0;
            while (relatedobjects != null)
            {
                if (icnt >= relatedobjects.Count)
                    break;
                GdtPersistancePair pair = relatedobjects[icnt];
                // Objects of the wrong type reach the setters as null through 'as'.
                if (pair.Name.CompareTo("NominalTransform") == 0)
                {
                    icntLoaded += 1;
                    SetNominalTransform(pair.NamedObject as GeoTransform);
                }
                else if (pair.Name.CompareTo("DirectionVector") == 0)
                {
                    icntLoaded += 1;
                    SetDirectionVector(pair.NamedObject as GeoUnitVector);
                }
                icnt += 1;
                if (icntLoaded >= 2)
                    break;
            }
            // Returns true even when names were missing; an absent value keeps whatever the object
            // held before the load.
            return true;
        }

        /// <summary>
        /// A string describing the object type
        /// </summary>
        [Description("A string describing the object type")]
        public override string ToString()
        {
            // The display name comes from the resource table, not from the type name.
            return Module1.ResourceString("IDS_COMPOSITEDISTANCEBETWEEN");
        }

        private void Destroy()
        {
            // Disposing reduces to freeing the native object; the managed feature fields are left
            // as they are.
            ReleaseNative();
        }

        /// <summary>
        /// Releases the native composite distance between with the size it was allocated with.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            // The field is cleared before the release call, so the object no longer holds the
            // pointer even if ReleaseObject throws, and a repeated call passes null.
            global::GDTAnalysis.CGDTCompositeDistanceBetween* p = m_pCGDTCompositeDistanceBetween;
            m_pCGDTCompositeDistanceBetween = null;
            // 776 matches the size passed to Module1.@new in the constructor.
            Module1.ReleaseObject(p, 776ul);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches free the native object, since it is unmanaged memory that must also be
            // released on finalization; the finally blocks make the base dispose run even if the
            // release throws.
            if (disposing)
            {
                try
                {
                    Destroy();
                }
                finally
                {
                    // Passes true here and false in the other branch, so the base receives the
                    // same flag the caller gave.
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    ReleaseNative();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

        /// <summary>
        /// Static and shared by every instance; GetVersion reports it and LoadObject compares
        /// against it, so changing it makes data saved under the old value fail to load.
        /// </summary>
        private static int m_version = 1;

    }
}
