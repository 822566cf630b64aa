/*
 * Defines the abstract managed base class for dimension tolerance annotations. Its values live in
 * a native DimensionToleranceState, reached through a pointer that derived classes attach with
 * SetDimensionTolerance. Each property getter reads that state or returns a fixed default while
 * none is attached. Each setter writes the state when it exists and raises OnNominalModified in
 * either case. GetStrings, GetIntegers and GetDoubles add this layer's named values to the base
 * class's collections, LoadObject reads them back by name, and Dispose releases the lazily created
 * block tolerances and clears the native pointers.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.ComponentModel;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A dimension tolerance object, base class for all dimension tolerance types.
    /// </summary>
    [Description("A dimension tolerance object, base class for all dimension tolerance types.")]
    [Guid("BA81C1CC-B826-4688-A8A1-D73AC4BD6F88")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
    [ComVisible(true)]
    public abstract partial class GdtDimensionTolerance : GdtAnnotation, IGdtPersistance
    {
        [ComVisible(false)]
        public override int GetVersion()
        {
            // Every instance reports the same static m_version, which is also written under the
            // DimensionToleranceVersion key.
            return m_version;
        }

        #region Strings
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            GdtPersistancePairCollection ret = base.GetStrings();
            // These key names must match the names LoadObject compares against, or the values are
            // silently skipped on load.
            ret.Add(new GdtPersistancePair("LimitsAndFitsCode", LimitsAndFitsCode));
            ret.Add(new GdtPersistancePair("LimitsAndFitsIdCode", LimitsAndFitsIdCode));
            ret.Add(new GdtPersistancePair("LimitsAndFitsOdCode", LimitsAndFitsOdCode));
            return ret;
        }
        #endregion

        #region Integers
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection ret = base.GetIntegers();
            ret.Add(new GdtPersistancePair("DimensionToleranceVersion", m_version));
            // Type is stored as its int value, and LoadObject casts it back to GdtDimensionType,
            // so the enum numbers are what persist.
            ret.Add(new GdtPersistancePair("Type", (int)Type));
            // Stored as a plain int and read back unboxed as int.
            ret.Add(new GdtPersistancePair("BlockToleranceDecimalPlaces", BlockToleranceDecimalPlaces));
            return ret;
        }
        #endregion
        #region Doubles
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection ret = base.GetDoubles();
            // Order does not matter here because LoadObject matches each double by its name, not
            // by its position.
            ret.Add(new GdtPersistancePair("Nominal", Nominal));
            ret.Add(new GdtPersistancePair("MinusTolerance", MinusTolerance));
            ret.Add(new GdtPersistancePair("PlusTolerance", PlusTolerance));
            ret.Add(new GdtPersistancePair("UpperLimit", UpperLimit));
            ret.Add(new GdtPersistancePair("LowerLimit", LowerLimit));
            return ret;
        }
        #endregion

        #region Features

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            // This layer adds no features of its own, so the base list is returned as it is.
            return base.GetFeatures();
        }
        #endregion
        #region Annotations
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            return base.GetAnnotations();
        }
        #endregion
        #region RelatedObjects
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            return base.GetRelatedObjects();
        }
        #endregion
        #region References
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // This layer adds no referenced features to those the base class collects.
            return base.ReferencedFeatures(current);
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            // This layer adds no referenced annotations to those the base class collects.
            return base.ReferencedAnnotations(current);
        }
        #endregion
        #region Load
        /// <summary>
        /// Reads back what GetStrings, GetIntegers and GetDoubles wrote; the version passed in
        /// belongs to the subclass, so this layer reads its own keys by name.
        /// </summary>
        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // The base class loads first. If it fails, none of this layer's keys are read and the
            // method returns false.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return false;
            }
            // A null collection skips the loop, unknown names are ignored, and for a duplicated
            // name the last pair wins. Every matched key goes through a property setter, so each
            // one raises OnNominalModified.
            for (int i = 0; strings != null && i < strings.Count; i++)
            {
                GdtPersistancePair pair = strings[i];
                if (pair.Name.CompareTo("LimitsAndFitsCode") == 0)
                {
                    // The as cast gives null for a non-string value, and the setter then stores
                    // string.Empty when a state is attached.
                    LimitsAndFitsCode = pair.NamedObject as string;
                }
                else if (pair.Name.CompareTo("LimitsAndFitsIdCode") == 0)
                {
                    LimitsAndFitsIdCode = pair.NamedObject as string;
                }
                else if (pair.Name.CompareTo("LimitsAndFitsOdCode") == 0)
                {
                    LimitsAndFitsOdCode = pair.NamedObject as string;
                }
            }
            for (int i = 0; integers != null && i < integers.Count; i++)
            {
                GdtPersistancePair pair = integers[i];
                if (pair.Name.CompareTo("Type") == 0)
                {
                    // Unboxes to int first, so a stored object that is not a boxed int throws
                    // InvalidCastException. A stored 2, for example, becomes LimitDimension.
                    Type = (GdtDimensionType)(int)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("BlockToleranceDecimalPlaces") == 0)
                {
                    BlockToleranceDecimalPlaces = (int)pair.NamedObject;
                }
            }
            for (int i = 0; doubles != null && i < doubles.Count; i++)
            {
                GdtPersistancePair pair = doubles[i];
                if (pair.Name.CompareTo("Nominal") == 0)
                {
                    // A direct unbox to double, so a boxed int here would throw
                    // InvalidCastException rather than convert.
                    Nominal = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("MinusTolerance") == 0)
                {
                    MinusTolerance = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("PlusTolerance") == 0)
                {
                    PlusTolerance = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("UpperLimit") == 0)
                {
                    UpperLimit = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("LowerLimit") == 0)
                {
                    LowerLimit = (double)pair.NamedObject;
                }
            }
            // Returning true means the base load succeeded. Missing keys simply leave their
            // properties unchanged.
            return true;
        }
        #endregion
        #region Construction

        /// <summary>
        /// Starts detached, with both pointers null, so every getter returns its default until a
        /// derived class calls SetDimensionTolerance.
        /// </summary>
        protected unsafe GdtDimensionTolerance()
        {
            bool constructed = false;
            try
            {
                this.m_pGDTDimensionTolerance = ((global::GDTAnalysis.IGDTDimensionTolerance*)null);
                this.m_pGdtBlockTolerances = null;
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    // Runs only if an assignment above threw, and releases what the base class had
                    // already set up.
                    base.Dispose(true);
                }
            }
        }

        // Called by derived classes
        unsafe private protected void SetDimensionTolerance(global::GDTAnalysis.IGDTDimensionTolerance *obj)
        {
            // The typed pointer and the base annotation pointer are set to the same native object,
            // so both layers see one state.
            m_pGDTDimensionTolerance = obj;
            SetAnnotation((global::GDTAnalysis.IGDTAnnotation*)obj);
        }

        #region Disposal
        void CleanupRuntimeCallableWrapper()
        {
            // The block tolerances made by BlockTolerances belong to this dimension.
            if (m_pGdtBlockTolerances != null)
            {
                // The block tolerances created by the BlockTolerances getter are disposed before
                // the fields are cleared.
                m_pGdtBlockTolerances.Dispose();
            }
            CleanupUnmanagedFields();
        }
        unsafe void CleanupUnmanagedFields()
        {
            // Only clears the references; no native object is freed in this method.
            m_pGDTDimensionTolerance = ((global::GDTAnalysis.IGDTDimensionTolerance*)null);
            m_pGdtBlockTolerances = null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Get rid of managed resources
            if (disposing)
            {
                // The finally block makes sure base.Dispose(true) runs even if the block tolerance
                // cleanup throws.
                try
                {
                    CleanupRuntimeCallableWrapper();
                }
                finally
                {
                    base.Dispose(true);
                }
                return;
            }
            // Only get rid of unmanaged resources
            try
            {
                // The false path only clears fields and does not call Dispose on the managed block
                // tolerance object.
                CleanupUnmanagedFields();
            }
            finally
            {
                base.Dispose(false);
            }
            return;
        }
        #endregion
        #endregion

        #region Fields
        // Sets the version number of the class for serialization and visitor purposes
        static int m_version = 1;
        /// <summary>
        /// Null until the BlockTolerances getter first runs while a state is attached.
        /// </summary>
        private GdtBlockTolerances m_pGdtBlockTolerances;
        /// <summary>
        /// Null while detached. Every property reaches the native state through this pointer.
        /// </summary>
        private unsafe global::GDTAnalysis.IGDTDimensionTolerance* m_pGDTDimensionTolerance;

        [Description("The block tolerance object.")]
        public GdtBlockTolerances BlockTolerances
        {
            // Made on first use and handed to the native dimension, which takes its tolerance from
            // it when no explicit tolerance is given; null while no native dimension is attached.
            get
            {
                // For example, a first read while attached creates the block tolerances and links
                // their state, and later reads return the same object. A read while detached and
                // with nothing yet created returns null.
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                if (m_pGdtBlockTolerances == null && state != null)
                {
                    m_pGdtBlockTolerances = new GdtBlockTolerances();
                    unsafe
                    {
                        // The state of the new block tolerances is stored in the dimension's
                        // state, which links the two native objects.
                        state.BlockTolerances = Module1.GetState<global::GDTAnalysis.BlockTolerancesState>(m_pGdtBlockTolerances.m_pCGDTBlockTolerances);
                    }
                }
                return m_pGdtBlockTolerances;
            }
        }

        /// <summary>
        /// The state of the attached native dimension tolerance, null while detached.
        /// </summary>
        private protected unsafe global::GDTAnalysis.DimensionToleranceState DimensionToleranceState
        {
            get { return Module1.GetState<global::GDTAnalysis.DimensionToleranceState>(m_pGDTDimensionTolerance); }
        }

        /// <summary>
        /// The results of the last evaluation, one per evaluated feature (none while detached); the
        /// derived classes build their result collections from them.
        /// </summary>
        private protected System.Collections.Generic.IEnumerable<global::GDTAnalysis.ToleranceResult> LastResults
        {
            get
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                // Each detached read returns a new empty list, so callers never get null back.
                return state != null ? state.Results : new System.Collections.Generic.List<global::GDTAnalysis.ToleranceResult>();
            }
        }

        [Description("The type of dimension tolerance.")]
        public GdtDimensionType Type
        {
            get
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                // Defaults to NoTolerance while detached.
                return state != null ? (GdtDimensionType)state.Values.Type : GdtDimensionType.NoTolerance;
            }
            set
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                if (state != null)
                {
                    state.Values.Type = (int)value;
                }
                // The event fires even when no state is attached and nothing was written.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The number of decimal places that selects the block tolerance.")]
        public int BlockToleranceDecimalPlaces
        {
            get
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                // Defaults to 0 decimal places while detached.
                return state != null ? state.Values.BlockToleranceDecimalPlaces : 0;
            }
            set
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                if (state != null)
                {
                    state.Values.BlockToleranceDecimalPlaces = value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The nominal value of the dimension.")]
        public double Nominal
        {
            get
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                // Every double value below defaults to 0.0 while detached, and its setter writes
                // through to the native state only when one is attached.
                return state != null ? state.Values.Nominal : 0.0;
            }
            set
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                if (state != null)
                {
                    // Nominal, the plus and minus tolerances and the limits are stored
                    // independently; none of these setters derives one value from another.
                    state.Values.Nominal = value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The plus tolerance of the dimension.")]
        public double PlusTolerance
        {
            get
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                return state != null ? state.Values.PlusTolerance : 0.0;
            }
            set
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                if (state != null)
                {
                    state.Values.PlusTolerance = value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The minus tolerance of the dimension.")]
        public double MinusTolerance
        {
            get
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                return state != null ? state.Values.MinusTolerance : 0.0;
            }
            set
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                if (state != null)
                {
                    state.Values.MinusTolerance = value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The upper limit of the dimension.")]
        public double UpperLimit
        {
            get
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                return state != null ? state.Values.UpperLimit : 0.0;
            }
            set
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                if (state != null)
                {
                    state.Values.UpperLimit = value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The lower limit of the dimension.")]
        public double LowerLimit
        {
            get
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                return state != null ? state.Values.LowerLimit : 0.0;
            }
            set
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                if (state != null)
                {
                    state.Values.LowerLimit = value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The ISO limits and fits code.")]
        public string LimitsAndFitsCode
        {
            get
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                // Strings default to string.Empty while detached, so a caller never reads null
                // here.
                return state != null ? state.Values.LimitsAndFitsCode : string.Empty;
            }
            set
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                if (state != null)
                {
                    // A null value is stored as string.Empty, so reading back after writing null
                    // returns an empty string.
                    state.Values.LimitsAndFitsCode = value ?? string.Empty;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The ISO limits and fits code of the inner (hole) feature.")]
        public string LimitsAndFitsIdCode
        {
            get
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                return state != null ? state.Values.LimitsAndFitsIdCode : string.Empty;
            }
            set
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                if (state != null)
                {
                    state.Values.LimitsAndFitsIdCode = value ?? string.Empty;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The ISO limits and fits code of the outer (shaft) feature.")]
        public string LimitsAndFitsOdCode
        {
            get
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                return state != null ? state.Values.LimitsAndFitsOdCode : string.Empty;
            }
            set
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                if (state != null)
                {
                    state.Values.LimitsAndFitsOdCode = value ?? string.Empty;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("Specifies how pattern features should be treated for dimensions; individually or collectively.")]
        public GdtPatternTreatmentType PatternTreatment
        {
            get
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                // Defaults to IndividualFeatures while detached, and the value is stored as an
                // int.
                return state != null ? (GdtPatternTreatmentType)state.PatternTreatment : GdtPatternTreatmentType.IndividualFeatures;
            }
            set
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                if (state != null)
                {
                    state.PatternTreatment = (int)value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("Specifies the parameter of the torus to be toleranced.")]
        public GdtTorusDimensionType TorusDimensionType
        {
            get
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                // Defaults to MajorDiameter while detached.
                return state != null ? (GdtTorusDimensionType)state.TorusDimensionType : GdtTorusDimensionType.MajorDiameter;
            }
            set
            {
                global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
                if (state != null)
                {
                    state.TorusDimensionType = (int)value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("Method to get the nominal transform of the dimension.")]
        public GeoTransform GetNominalTransform()
        {
            global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
            // Both a detached state and a missing array result in a null return.
            double[] t = state != null ? state.NominalTransform : null;
            if (t == null)
            {
                return null;
            }
            // The array holds the nine rotation entries row by row (R1C1 to R3C3), followed by the
            // X, Y and Z translation. This is the same order SetNominalTransform writes, and an
            // array shorter than 12 entries throws IndexOutOfRangeException.
            return new GeoTransform(t[0], t[1], t[2], t[3], t[4], t[5], t[6], t[7], t[8], t[9], t[10], t[11]);
        }

        [Description("Method to set the nominal transform of the dimension.")]
        public void SetNominalTransform(GeoTransform transform)
        {
            global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
            if (state != null)
            {
                // A null transform clears the stored array, so GetNominalTransform then returns
                // null.
                state.NominalTransform = transform == null ? null : new double[]
                {
                    transform.R1C1, transform.R1C2, transform.R1C3,
                    transform.R2C1, transform.R2C2, transform.R2C3,
                    transform.R3C1, transform.R3C2, transform.R3C3,
                    transform.X, transform.Y, transform.Z
                };
            }
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
        }

        [Description("Method to get the direction vector of the dimension.")]
        public GeoUnitVector GetDirectionVector()
        {
            global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
            // Converts through StateVector.To, and returns null while detached.
            return state != null ? global::GDTAnalysis.StateVector.To(state.DirectionVector) : null;
        }

        [Description("Method to set the direction vector of the dimension.")]
        public void SetDirectionVector(GeoUnitVector vector)
        {
            global::GDTAnalysis.DimensionToleranceState state = DimensionToleranceState;
            if (state != null)
            {
                // Converts the vector through StateVector.From before storing it.
                state.DirectionVector = global::GDTAnalysis.StateVector.From(vector);
            }
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
        }

        #endregion

        /// <summary>
        /// The type of dimension tolerance.
        /// </summary>
        [Guid("857A3322-7AC3-44AA-8D52-76A4B8E91D30")]
        [ComVisible(true)]
        [Description("The type of dimension tolerance.")]
        public enum GdtDimensionType
        {
            /// <summary>
            /// These numbers are stored in the native state and written by GetIntegers, so
            /// renumbering a member changes how saved data loads.
            /// </summary>
            NoTolerance = 0,
            PlusMinusDimension = 1,
            LimitDimension = 2,
            PlusMinusNoNominal = 3,
            MINTolerance = 4,
            MAXTolerance = 5,
            ISOLimitsAndFits = 6,
            ISOLimitsAndFitsNoNominal = 7,
            BlockTolerance = 8,
            BlockToleranceNoNominal = 9
        }


        /// <summary>
        /// Specifies the parameter of the torus to be toleranced.
        /// </summary>
        [Guid("4AB0AD15-D38A-49DE-82D2-DF02B4863641")]
        [ComVisible(true)]
        [Description("Specifies the parameter of the torus to be toleranced.")]
        public enum GdtTorusDimensionType
        {
            /// <summary>
            /// Stored as an int in the state, so these numeric values must stay stable.
            /// </summary>
            MajorDiameter = 0,
            MinorDiameter = 1,
            Inner = 2,
            Outer = 3
        }
        /// <summary>
        /// Specifies how pattern features should be treated for dimensions; individually or collectively.
        /// </summary>
        [Guid("B63654AF-C35C-4932-AA61-8DA535D1BB68")]
        [ComVisible(true)]
        [Description("Specifies how pattern features should be treated for dimensions; individually or collectively.")]
        public enum GdtPatternTreatmentType
        {
            /// <summary>
            /// IndividualFeatures, value 0, is also the default while detached.
            /// </summary>
            IndividualFeatures = 0,
            CircularPattern = 1
        }
    }
}
