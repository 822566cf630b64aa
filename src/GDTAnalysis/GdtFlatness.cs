/*
 * Wraps one native flatness tolerance object behind a COM-visible managed class. The constructor
 * allocates and constructs the native object, keeps the pointer and hands it to the base geometric
 * tolerance. Most settings then read and write a FlatnessState obtained from that pointer: with no
 * state, reads return fixed defaults and writes are skipped. Every setter except the evaluation
 * technique raises NominalModified, even when nothing was written. GetIntegers, GetDoubles and
 * GetRelatedObjects flatten the settings into named pairs that LoadObject reads back by the same
 * names, and Dispose clears the pointer and releases the native object.
 */
namespace MidaVex.GdtAnalysis
{
    using global::GDTAnalysis;
    using MidaVex.Geometry;
    using System;
    using System.ComponentModel;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    [CLSCompliant(true), Description("A flatness tolerance object."), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Guid("E17E5800-63A0-4F90-9142-172CF84A7C32")]
    public partial class GdtFlatness : MidaVex.GdtAnalysis.GdtGeometricTolerance, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Format version returned by GetVersion and required exactly by LoadObject; data saved
        /// under any other number is rejected there.
        /// </summary>
        private static int m_version = 1;
        /// <summary>
        /// Native flatness owned by this instance; null if the allocation returned null or after
        /// disposal. PerUnitArea and OpposedPointsNotFound test this pointer directly, while the
        /// other accessors go through FlatnessState.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTFlatness* m_pCGDTFlatness;

        public unsafe GdtFlatness()
        {
            bool flag = false;
            try
            {
                global::GDTAnalysis.CGDTFlatness* rdtflatnessPtr2;
                // The same size is passed again to delete below and to ReleaseObject in
                // OnFinalize; the three values must stay equal.
                global::GDTAnalysis.CGDTFlatness* objA = (global::GDTAnalysis.CGDTFlatness*) Module1.@new(0x278UL);
                bool flag2 = false;
                try
                {
                    // A null allocation is not treated as an error: the pointer simply stays null
                    // and a null native object is registered with the base.
                    if (!(objA == null))
                    {
                        rdtflatnessPtr2 = Module1.ConstructFlatness(objA);
                        flag2 = true;
                    }
                    else
                    {
                        rdtflatnessPtr2 = null;
                        flag2 = true;
                    }
                }
                finally
                {
                    // flag2 is still false only when ConstructFlatness threw, so the raw memory is
                    // freed here and the exception continues outward.
                    if (!flag2)
                    {
                        Module1.delete(objA, 0x278UL);
                    }
                }
                // The same pointer is kept here for the flatness-specific members and given to the
                // base as its general tolerance interface, so both refer to one native object.
                this.m_pCGDTFlatness = rdtflatnessPtr2;
                this.SetGeometricTolerance((IGDTGeometricTolerance*) rdtflatnessPtr2);
                flag = true;
            }
            finally
            {
                // flag is false here only if an exception escaped, so the partly built instance
                // disposes what the base holds before the exception leaves the constructor.
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }

        [Description("True if per unit area tolerance is in effect, otherwise, false.")]
        public unsafe bool PerUnitArea
        {
            // Read straight from the native object rather than through FlatnessState; false when
            // the pointer is null.
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                global::GDTAnalysis.CGDTFlatness* rdtflatnessPtr1;
                bool flag = false;
                if ((rdtflatnessPtr1 = this.m_pCGDTFlatness) != null)
                {
                    flag = Module1.GetPerUnitArea((global::GDTAnalysis.IGDTFlatness*) rdtflatnessPtr1);
                }
                return flag;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                // The write goes through FlatnessState, so it is dropped when no state is
                // available, yet the event below still fires.
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                if (state != null)
                {
                    state.PerUnitArea = value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The flatness opposed points not found.")]
        public unsafe bool OpposedPointsNotFound
        {
            // Read-only result flag taken from the native object; false when the pointer is null.
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                global::GDTAnalysis.CGDTFlatness* rdtflatnessPtr1;
                bool flag = false;
                if ((rdtflatnessPtr1 = this.m_pCGDTFlatness) != null)
                {
                    flag = Module1.GetOpposedPointsNotFound((global::GDTAnalysis.IGDTFlatness*) rdtflatnessPtr1);
                }
                return flag;
            }
        }

        /// <summary>
        /// The state of the attached native flatness, null while detached.
        /// </summary>
        private unsafe global::GDTAnalysis.FlatnessState FlatnessState
        {
            get
            {
                return Module1.GetState<global::GDTAnalysis.FlatnessState>(this.m_pCGDTFlatness);
            }
        }

        /// <summary>
        /// Stored in the state as an int, with SurfaceFlatness as 0 and PlanarMedianFlatness as 1;
        /// the getter reports SurfaceFlatness when no state is available. The int is cast back
        /// without a range check, so an unexpected stored number comes back as an unnamed enum
        /// value.
        /// </summary>
        [Description("The flatness zone type.")]
        public GdtFlatnessZoneType ZoneType
        {
            get
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                return state != null ? (GdtFlatnessZoneType) state.ZoneType : GdtFlatnessZoneType.SurfaceFlatness;
            }
            set
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                if (state != null)
                {
                    state.ZoneType = (int) value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The method used to evaluate the tolerance.")]
        public GdtFlatnessEvalTech FlatnessEvaluationTechnique
        {
            get
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                return state != null ? (GdtFlatnessEvalTech) state.EvaluationTechnique : GdtFlatnessEvalTech.MinimumSeparation;
            }
            // Unlike the other setters, this one raises no NominalModified event after the write.
            set
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                if (state != null)
                {
                    state.EvaluationTechnique = (int) value;
                }
            }
        }

        /// <summary>
        /// Stored as an int, with RectangularArea as 0 and CircularArea as 1; the getter reports
        /// RectangularArea when no state is available.
        /// </summary>
        [Description("The flatness unit area type.")]
        public GdtPerUnitAreaType PerUnitAreaType
        {
            get
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                return state != null ? (GdtPerUnitAreaType) state.PerUnitAreaType : GdtPerUnitAreaType.RectangularArea;
            }
            set
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                if (state != null)
                {
                    state.PerUnitAreaType = (int) value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// This value and the following size and step-over values read as 0.0 with no state and
        /// raise NominalModified on every set, whether or not a state took the value.
        /// </summary>
        [Description("The length of the rectangular unit area.")]
        public double PerUnitAreaLength
        {
            get
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                return state != null ? state.PerUnitAreaLength : 0.0;
            }
            set
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                if (state != null)
                {
                    state.PerUnitAreaLength = value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// A percentage kept as an independent value; nothing here checks it against
        /// PerUnitAreaLength or limits its range.
        /// </summary>
        [Description("The step over, in percent of the length, between rectangular unit areas.")]
        public double PerUnitAreaLengthStepOverPercent
        {
            get
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                return state != null ? state.PerUnitAreaLengthStepOverPercent : 0.0;
            }
            set
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                if (state != null)
                {
                    state.PerUnitAreaLengthStepOverPercent = value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The width of the rectangular unit area.")]
        public double PerUnitAreaWidth
        {
            get
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                return state != null ? state.PerUnitAreaWidth : 0.0;
            }
            set
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                if (state != null)
                {
                    state.PerUnitAreaWidth = value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// Like the length step over, stored exactly as given and not tied to PerUnitAreaWidth.
        /// </summary>
        [Description("The step over, in percent of the width, between rectangular unit areas.")]
        public double PerUnitAreaWidthStepOverPercent
        {
            get
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                return state != null ? state.PerUnitAreaWidthStepOverPercent : 0.0;
            }
            set
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                if (state != null)
                {
                    state.PerUnitAreaWidthStepOverPercent = value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// Kept alongside the rectangular length and width; GetDoubles saves all three, whichever
        /// PerUnitAreaType is selected.
        /// </summary>
        [Description("The diameter of the circular unit area.")]
        public double PerUnitAreaDiameter
        {
            get
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                return state != null ? state.PerUnitAreaDiameter : 0.0;
            }
            set
            {
                global::GDTAnalysis.FlatnessState state = this.FlatnessState;
                if (state != null)
                {
                    state.PerUnitAreaDiameter = value;
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("Method to get the direction of the length of the rectangular unit area.")]
        public GeoUnitVector GetPerUnitAreaLengthDirection()
        {
            global::GDTAnalysis.FlatnessState state = this.FlatnessState;
            // Converted through StateVector.To on each call; null when no state is available, and
            // GetRelatedObjects then saves that null as the pair value.
            return state != null ? global::GDTAnalysis.StateVector.To(state.PerUnitAreaLengthDirection) : null;
        }

        [Description("Method to set the direction of the length of the rectangular unit area.")]
        public void SetPerUnitAreaLengthDirection(GeoUnitVector vec)
        {
            global::GDTAnalysis.FlatnessState state = this.FlatnessState;
            if (state != null)
            {
                // Converted through StateVector.From before it is stored; the event below fires
                // even when the state is missing.
                state.PerUnitAreaLengthDirection = global::GDTAnalysis.StateVector.From(vec);
            }
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
        }

        /// <summary>
        /// Each result holds the measured deviation, the distance out of tolerance, the tolerance
        /// zone size and the solved plane x, y, z, i, j, k, with the solved points.
        /// </summary>
        [Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtFlatnessResultCollection GetResults()
        {
            // A fresh collection is built on each call, so adding to it leaves the state's results
            // untouched; it stays empty when no state is available.
            GdtFlatnessResultCollection results = new GdtFlatnessResultCollection();
            global::GDTAnalysis.FlatnessState state = this.FlatnessState;
            if (state != null)
            {
                foreach (global::GDTAnalysis.ToleranceResult r in state.Results)
                {
                    // One result is added per entry in state.Results, in the state's order. Value
                    // indices 0 to 2 are passed in the order the summary lists them.
                    results.Add(new GdtFlatnessResult(ResultValues.Feature(r), ResultValues.Plane(r, 3), ResultValues.Value(r, 0), ResultValues.Value(r, 1), ResultValues.Value(r, 2), ResultValues.Points(r, 0, -1)));
                }
            }
            return results;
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
            // Five pairs are appended after the base pairs. LoadObject stops reading integers
            // after matching five names, so a new key here needs that count raised too.
            GdtPersistancePairCollection integers = base.GetIntegers();
            // Stored as 1 or 0 because this collection holds integers; LoadObject treats any
            // nonzero value as true.
            object obj2 = this.PerUnitArea ? 1 : 0;
            integers.Add(new GdtPersistancePair("PerUnitArea", obj2));
            // Enum values are boxed as int, and LoadObject unboxes them with (int), so the stored
            // object must stay a boxed int for loading to work.
            object obj3 = (int) base.Modifier;
            integers.Add(new GdtPersistancePair("Modifier", obj3));
            object obj4 = (int) this.PerUnitAreaType;
            integers.Add(new GdtPersistancePair("PerUnitAreaType", obj4));
            object obj5 = (int) this.FlatnessEvaluationTechnique;
            // Saved under the key EvalTech, not the property name, and LoadObject matches that
            // exact key.
            integers.Add(new GdtPersistancePair("EvalTech", obj5));
            object obj6 = (int) this.ZoneType;
            integers.Add(new GdtPersistancePair("ZoneType", obj6));
            return integers;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            // Seven pairs are appended after the base pairs, matching the seven names counted by
            // the double loop in LoadObject. Each value is a boxed double and is unboxed as double
            // on load.
            GdtPersistancePairCollection doubles = base.GetDoubles();
            object obj2 = this.Tolerance;
            doubles.Add(new GdtPersistancePair("Tolerance", obj2));
            object obj3 = this.PerUnitAreaLength;
            doubles.Add(new GdtPersistancePair("PerUnitAreaLength", obj3));
            object obj4 = this.PerUnitAreaLengthStepOverPercent;
            doubles.Add(new GdtPersistancePair("PerUnitAreaLengthStepOverPercent", obj4));
            object obj5 = this.PerUnitAreaWidth;
            doubles.Add(new GdtPersistancePair("PerUnitAreaWidth", obj5));
            object obj6 = this.PerUnitAreaWidthStepOverPercent;
            doubles.Add(new GdtPersistancePair("PerUnitAreaWidthStepOverPercent", obj6));
            object obj7 = this.PerUnitAreaDiameter;
            doubles.Add(new GdtPersistancePair("PerUnitAreaDiameter", obj7));
            object obj8 = this.OpposedCriteria;
            doubles.Add(new GdtPersistancePair("OpposedCriteria", obj8));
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
            GdtPersistancePairCollection relatedObjects = base.GetRelatedObjects();
            // Saved as an object pair rather than as numbers; the value is null when no state is
            // available.
            relatedObjects.Add(new GdtPersistancePair("PerUnitAreaLengthDirection", this.GetPerUnitAreaLengthDirection()));
            return relatedObjects;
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
        public override unsafe bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Only data saved with the current m_version is accepted, and the base load must also
            // succeed before any flatness value is applied.
            if (version != m_version)
            {
                return false;
            }
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return false;
            }
            // num counts recognised names so the scan can stop once five have been seen. A name
            // that appears twice counts twice and can end the scan before a later name is read.
            // Unknown names, including the base class's own pairs, are skipped.
            int num = 0;
            if (integers != null)
            {
                int index = 0;
                while (index < integers.Count)
                {
                    GdtPersistancePair pair = integers[index];
                    if (pair.Name.CompareTo("PerUnitArea") == 0)
                    {
                        num++;
                        // Any nonzero stored value means true, matching the 1 or 0 written by
                        // GetIntegers.
                        bool flag = (int) pair.NamedObject != 0;
                        // Values are applied through the property setters, so most raise
                        // NominalModified as an edit would and are dropped when no state is
                        // available.
                        this.PerUnitArea = flag;
                    }
                    else if (pair.Name.CompareTo("Modifier") == 0)
                    {
                        num++;
                        // The stored int is cast to GdtMCM without a range check.
                        base.Modifier = (GdtMCM) ((int) pair.NamedObject);
                    }
                    else if (pair.Name.CompareTo("PerUnitAreaType") == 0)
                    {
                        num++;
                        this.PerUnitAreaType = (GdtPerUnitAreaType) ((int) pair.NamedObject);
                    }
                    else if (pair.Name.CompareTo("EvalTech") == 0)
                    {
                        num++;
                        this.FlatnessEvaluationTechnique = (GdtFlatnessEvalTech) ((int) pair.NamedObject);
                    }
                    else if (pair.Name.CompareTo("ZoneType") == 0)
                    {
                        num++;
                        this.ZoneType = (GdtFlatnessZoneType) ((int) pair.NamedObject);
                    }
                    if (num >= 5)
                    {
                        break;
                    }
                    index++;
                }
            }
            // Reset so the double scan counts its own seven names, independent of the integer
            // scan.
            num = 0;
            if (doubles != null)
            {
                int index = 0;
                while (index < doubles.Count)
                {
                    GdtPersistancePair pair = doubles[index];
                    if (pair.Name.CompareTo("Tolerance") == 0)
                    {
                        num++;
                        // Unboxing with (double) needs a boxed double; a boxed int or any other
                        // type throws InvalidCastException.
                        this.Tolerance = (double) pair.NamedObject;
                    }
                    else if (pair.Name.CompareTo("PerUnitAreaLength") == 0)
                    {
                        num++;
                        this.PerUnitAreaLength = (double) pair.NamedObject;
                    }
                    else if (pair.Name.CompareTo("PerUnitAreaLengthStepOverPercent") == 0)
                    {
                        num++;
                        this.PerUnitAreaLengthStepOverPercent = (double) pair.NamedObject;
                    }
                    else if (pair.Name.CompareTo("PerUnitAreaWidth") == 0)
                    {
                        num++;
                        this.PerUnitAreaWidth = (double) pair.NamedObject;
                    }
                    else if (pair.Name.CompareTo("PerUnitAreaWidthStepOverPercent") == 0)
                    {
                        num++;
                        this.PerUnitAreaWidthStepOverPercent = (double) pair.NamedObject;
                    }
                    else if (pair.Name.CompareTo("PerUnitAreaDiameter") == 0)
                    {
                        num++;
                        this.PerUnitAreaDiameter = (double) pair.NamedObject;
                    }
                    else if (pair.Name.CompareTo("OpposedCriteria") == 0)
                    {
                        num++;
                        this.OpposedCriteria = (double) pair.NamedObject;
                    }
                    if (num >= 7)
                    {
                        break;
                    }
                    index++;
                }
            }
            // Only one related object is read, and the loop stops at its first match.
            num = 0;
            if (relatedobjects != null)
            {
                for (int i = 0; i < relatedobjects.Count; i++)
                {
                    GdtPersistancePair pair2 = relatedobjects[i];
                    if (pair2.Name.CompareTo("PerUnitAreaLengthDirection") == 0)
                    {
                        num++;
                        // A value that is not a GeoUnitVector becomes null through the as cast
                        // before it reaches the setter.
                        this.SetPerUnitAreaLengthDirection(pair2.NamedObject as GeoUnitVector);
                    }
                    if (num >= 1)
                    {
                        break;
                    }
                }
            }
            // Returns true even when some names were absent; missing values keep whatever the
            // object held before.
            return true;
        }

        [Description("A string describing the object type")]
        public override string ToString()
        {
            // The display text comes from a resource string, not from any state value.
            return Module1.ResourceString("IDS_FLATNESS");
        }

        private void OnDispose()
        {
            this.OnFinalize();
        }

        /// <summary>
        /// Releases the native flatness with the size it was allocated with.
        /// </summary>
        private unsafe void OnFinalize()
        {
            // The field is cleared before the release so later accessors see a null pointer
            // instead of freed memory.
            global::GDTAnalysis.CGDTFlatness* p = this.m_pCGDTFlatness;
            this.m_pCGDTFlatness = null;
            Module1.ReleaseObject(p, 0x278UL);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches release the native object first and call the base Dispose in a
            // finally, so the base runs even if the release throws; only the flag passed to the
            // base differs.
            if (disposing)
            {
                try
                {
                    this.OnDispose();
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
                    this.OnFinalize();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

        /// <summary>
        /// Values are stored and saved as their ints, so reordering or inserting members changes
        /// the meaning of data already saved.
        /// </summary>
        [Description("The flatness zone type."), ComVisible(true), Guid("CA5B93DB-746F-42c2-8131-71B9A232959D")]
        public enum GdtFlatnessZoneType
        {
            SurfaceFlatness,
            PlanarMedianFlatness
        }

        /// <summary>
        /// Saved as its int under the key EvalTech; MinimumSeparation, which is 0, is the value
        /// reported when no state is available.
        /// </summary>
        [Description("The method used to evaluate the tolerance."), Guid("396BCFE5-467C-40CE-8E6F-53C29F183D12"), ComVisible(true)]
        public enum GdtFlatnessEvalTech
        {
            MinimumSeparation,
            MinimumSeparationInternal,
            MinimumSeparationExternal,
            LeastSquares,
            LeastSquaresInternal,
            LeastSquaresExternal,
            MinimumCircumscribe,
            MaximumInscribe
        }

        /// <summary>
        /// Saved as its int; RectangularArea, which is 0, is the value reported when no state is
        /// available.
        /// </summary>
        [Description("The flatness unit area type."), Guid("74357DBE-3104-4B17-B08A-46889766B1FE"), ComVisible(true)]
        public enum GdtPerUnitAreaType
        {
            RectangularArea,
            CircularArea
        }
    }
}
