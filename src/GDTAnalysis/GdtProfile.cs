/*
 * Exposes the settings and results of a native profile tolerance as COM-visible properties, and
 * saves and restores them as named persistence pairs. A subclass attaches the native object
 * through SetProfile. Every property then reads and writes the ProfileState fetched from that
 * pointer. When no state is available, reads return a default and writes do nothing. Most setters
 * raise OnNominalModified so listeners learn the annotation changed. GetIntegers and GetDoubles
 * add the profile's keys after those of GdtWithDatums, and LoadObject reads them back by name
 * through the same property setters, so the native profile must be attached before loading.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A profile tolerance object.
    /// </summary>
    [CLSCompliant(true)]
    [ComVisible(true)]
    [Description("A profile tolerance object.")]
    [Guid("7A60CAF1-5F2C-4D94-969D-55A85EB33A3E")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public abstract partial class GdtProfile : GdtWithDatums, IGdtPersistance
    {
        // control the edge point evalution technique
        [Guid("E1FA3607-D708-43ED-8C14-7911584205C4")]
        [ComVisible(true)]
        [Description("The method used to compute results for edge points")]
        public enum GdtProfileEdgePointEvalTech
        {
            /// <summary>
            /// These members are persisted as their integer positions (Normal 0, AdjacentSurface 1,
            /// All 2), so reordering or inserting members changes the meaning of saved data.
            /// </summary>
            Normal,
            AdjacentSurface,
            All
        }

        // control the method used to evaluate profile tolerance
        [Guid("280879B3-3E08-4567-86C2-21AE8FD3C753")]
        [ComVisible(true)]
        [Description("The method used to evaluate the profile tolerance.")]
        public enum GdtProfileEvaluationTechnique
        {
            /// <summary>
            /// Also stored by position (MinimumDeviation 0, LeastSquares 1, MinimumDeviationFilter
            /// 2), and LoadObject casts the saved integer straight back without a range check.
            /// </summary>
            MinimumDeviation,
            LeastSquares,
            MinimumDeviationFilter
        }

        // contole the zone shape for evaluation
        [Guid("8FB12786-95B7-4B62-992B-A9DDECD6EC2F")]
        [ComVisible(true)]
        [Description("Control the zone shape for evaluation.")]
        public enum GdtProfileZoneType
        {
            /// <summary>
            /// Stored under the ProfileZoneType key as 0 for Standard and 1 for Spherical.
            /// </summary>
            Standard,
            Spherical
        }

        /// <summary>
        /// The state of the attached native profile, null while detached.
        /// </summary>
        private unsafe global::GDTAnalysis.ProfileState ProfileState
        {
            // Fetched again on every access, so each property sees the live native state rather
            // than a cached copy; every caller below tests it for null before use.
            get { return Module1.GetState<global::GDTAnalysis.ProfileState>(m_pGDTProfile); }
        }

        [Description("The method used to compute results for edge points")]
        public GdtProfileEdgePointEvalTech EdgePointEvalution
        {
            get
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                // With no state the getter reports Normal, the same member a stored 0 would cast
                // to.
                return state != null ? (GdtProfileEdgePointEvalTech)state.EdgePointEvalution : GdtProfileEdgePointEvalTech.Normal;
            }
            set
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                // Without state the assignment is dropped silently, and unlike the zone, offset
                // and tolerance setters this one raises no OnNominalModified.
                if (state != null)
                    state.EdgePointEvalution = (int)value;
            }
        }

        [Description("The method used to evaluate the profile tolerance.")]
        public GdtProfileEvaluationTechnique ProfileEvaluationTechnique
        {
            get
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                // A detached profile reports MinimumDeviation; the native integer is cast to the
                // enum unchecked.
                return state != null ? (GdtProfileEvaluationTechnique)state.ProfileEvaluationTechnique : GdtProfileEvaluationTechnique.MinimumDeviation;
            }
            set
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                if (state != null)
                    state.ProfileEvaluationTechnique = (int)value;
            }
        }

        [Description("Control the zone shape for evaluation.")]
        public GdtProfileZoneType ProfileZoneType
        {
            get
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                // A detached profile reports Standard.
                return state != null ? (GdtProfileZoneType)state.ProfileZoneType : GdtProfileZoneType.Standard;
            }
            set
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                if (state != null)
                    state.ProfileZoneType = (int)value;
                // Raised whether or not state existed, so listeners can hear of a change that was
                // dropped.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("True if the tolerance zone is offset from the nominal profile.")]
        public bool OffsetZone
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                // The && short-circuit makes a detached profile read as false.
                return state != null && state.OffsetZone;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                if (state != null)
                    state.OffsetZone = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("True if the profile has a variable angle zone.")]
        public bool VariableAngle
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                return state != null && state.VariableAngle;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                if (state != null)
                    state.VariableAngle = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("True if the profile is a dynamic profile.")]
        public bool IsDynamicProfile
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                return state != null && state.IsDynamicProfile;
            }
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                if (state != null)
                    state.IsDynamicProfile = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The outer (unequally disposed) tolerance value of the profile zone.")]
        public double OuterToleranceValue
        {
            get
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                // A detached profile reports 0.0 here, which cannot be told apart from a stored
                // zero.
                return state != null ? state.OuterToleranceValue : 0.0;
            }
            set
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                if (state != null)
                    state.OuterToleranceValue = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The outer (unequally disposed) tolerance value of the lower tier profile zone.")]
        public double OuterToleranceValueLowerTier
        {
            get
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                // Same fallback of 0.0 as the outer value of the upper tier.
                return state != null ? state.OuterToleranceValueLowerTier : 0.0;
            }
            set
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                if (state != null)
                    state.OuterToleranceValueLowerTier = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        [Description("The method used to cross sections")]
        public GdtLineProfile.GdtLineProfileCrossSectionTech CrossSectionTechnique
        {
            get
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                // The native integer is cast to the line profile's cross section enum; a detached
                // profile reports Standard.
                return state != null ? (GdtLineProfile.GdtLineProfileCrossSectionTech)state.CrossSectionTechnique : GdtLineProfile.GdtLineProfileCrossSectionTech.Standard;
            }
            set
            {
                global::GDTAnalysis.ProfileState state = ProfileState;
                // Like the edge point and evaluation technique setters, this one raises no
                // OnNominalModified.
                if (state != null)
                    state.CrossSectionTechnique = (int)value;
            }
        }

        [Description("Method to get the point on the axis the cross sections revolve about.")]
        public MidaVex.Geometry.GeoPoint GetAxisPoint()
        {
            global::GDTAnalysis.ProfileState state = ProfileState;
            // Converts the stored state vector into a new GeoPoint; null here means no native
            // profile is attached, not a point at the origin.
            return state != null ? global::GDTAnalysis.StateVector.ToPoint(state.AxisPoint) : null;
        }

        [Description("Method to set the point on the axis the cross sections revolve about.")]
        public void SetAxisPoint(MidaVex.Geometry.GeoPoint point)
        {
            global::GDTAnalysis.ProfileState state = ProfileState;
            if (state != null)
                state.AxisPoint = global::GDTAnalysis.StateVector.From(point);
            // Raised even when no state was present to receive the point.
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
        }

        /// <summary>
        /// The results of the last evaluation, one per evaluated comp point: each holds the measured deviation, the distance from nominal, the comp point index, the analysis group index and the comp point (actual x, y, z, i, j, k, nominal x, y, z, i, j, k).
        /// </summary>
        [Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtProfileResultCollection GetResults()
        {
            // A fresh collection is built on each call, so adding to it does not change the native
            // results.
            GdtProfileResultCollection results = new GdtProfileResultCollection();
            global::GDTAnalysis.ProfileState state = ProfileState;
            if (state != null)
            {
                // The arguments follow the GdtProfileResult constructor order: the feature, the
                // comp point from slot 4, the comp point index from count 2, the analysis group
                // index from count 3, the measured deviation from value 0 and the distance from
                // nominal from value 1.
                foreach (global::GDTAnalysis.ToleranceResult r in state.Results)
                    results.Add(new GdtProfileResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.CompPoint(r, 4), global::GDTAnalysis.ResultValues.Count(r, 2), global::GDTAnalysis.ResultValues.Count(r, 3), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1)));
            }
            // Empty, not null, when no state is attached.
            return results;
        }

        [ComVisible(false)]
        public override int GetVersion()
        {
            // One static value shared by every instance; GetIntegers also writes it under the
            // ProfileVersion key.
            return m_version;
        }

        /// <summary>
        /// This override and the pass-throughs below add nothing to the base pairs; the profile's
        /// own data travels only in the integer and double pairs.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            return base.GetStrings();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            // Base pairs come first. The key names added here must match the strings LoadObject
            // compares against exactly, or values are silently skipped on load.
            GdtPersistancePairCollection thisInts = base.GetIntegers();

            // LoadObject does not look for this key.
            thisInts.Add(new GdtPersistancePair("ProfileVersion", m_version));
            // Enums are written as their integer values; the booleans below are written as 1 or 0
            // and read back with any nonzero value meaning true.
            thisInts.Add(new GdtPersistancePair("EdgePointEvalution", (int)EdgePointEvalution));
            thisInts.Add(new GdtPersistancePair("ProfileEvaluationTechnique", (int)ProfileEvaluationTechnique));
            thisInts.Add(new GdtPersistancePair("ProfileZoneType", (int)ProfileZoneType));
            thisInts.Add(new GdtPersistancePair("OffsetZone", OffsetZone ? 1 : 0));
            thisInts.Add(new GdtPersistancePair("VariableAngle", VariableAngle ? 1 : 0));
            thisInts.Add(new GdtPersistancePair("UzTolZone2Enabled", UzTolZone2Enabled ? 1 : 0));
            thisInts.Add(new GdtPersistancePair("IsDynamicProfile", IsDynamicProfile ? 1 : 0));

            return thisInts;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection thisDoubles = base.GetDoubles();

            // Each value is boxed as a double, which LoadObject unboxes with a double cast;
            // storing an int under these keys would make that cast throw.
            thisDoubles.Add(new GdtPersistancePair("Tolerance", Tolerance));
            thisDoubles.Add(new GdtPersistancePair("OuterToleranceValue", OuterToleranceValue));
            thisDoubles.Add(new GdtPersistancePair("UzTolZone2Offset", UzTolZone2Offset));

            return thisDoubles;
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

        /// <summary>
        /// Reads back what GetIntegers and GetDoubles wrote; the version passed in belongs to the
        /// subclass, so the profile layer reads its own keys by name.
        /// </summary>
        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // The datum layer loads first; if it fails, none of the profile keys are applied and
            // false is returned.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;
            // A null collection skips the loop, and unknown names are ignored. A key that appears
            // twice is applied twice, so the last one wins.
            for (int i = 0; integers != null && i < integers.Count; i++)
            {
                GdtPersistancePair pair = integers[i];
                // Each value goes through its public setter, so with no attached state it is
                // dropped, and the zone, offset, angle and dynamic setters raise OnNominalModified
                // during the load. The (int) cast unboxes and throws InvalidCastException unless
                // the pair holds a boxed int.
                if (pair.Name.CompareTo("EdgePointEvalution") == 0)
                    EdgePointEvalution = (GdtProfileEdgePointEvalTech)(int)pair.NamedObject;
                else if (pair.Name.CompareTo("ProfileEvaluationTechnique") == 0)
                    ProfileEvaluationTechnique = (GdtProfileEvaluationTechnique)(int)pair.NamedObject;
                else if (pair.Name.CompareTo("ProfileZoneType") == 0)
                    ProfileZoneType = (GdtProfileZoneType)(int)pair.NamedObject;
                else if (pair.Name.CompareTo("OffsetZone") == 0)
                    OffsetZone = (int)pair.NamedObject != 0;
                else if (pair.Name.CompareTo("VariableAngle") == 0)
                    VariableAngle = (int)pair.NamedObject != 0;
                else if (pair.Name.CompareTo("UzTolZone2Enabled") == 0)
                    UzTolZone2Enabled = (int)pair.NamedObject != 0;
                else if (pair.Name.CompareTo("IsDynamicProfile") == 0)
                    IsDynamicProfile = (int)pair.NamedObject != 0;
            }
            // Same name matching as for the integers; any key not found keeps the property's
            // current value.
            for (int i = 0; doubles != null && i < doubles.Count; i++)
            {
                GdtPersistancePair pair = doubles[i];
                if (pair.Name.CompareTo("Tolerance") == 0)
                    Tolerance = (double)pair.NamedObject;
                else if (pair.Name.CompareTo("OuterToleranceValue") == 0)
                    OuterToleranceValue = (double)pair.NamedObject;
                else if (pair.Name.CompareTo("UzTolZone2Offset") == 0)
                    UzTolZone2Offset = (double)pair.NamedObject;
            }
            // True even when none of the profile keys were present.
            return true;
        }

        protected unsafe GdtProfile()
        {
            // Until a subclass calls SetProfile, the properties report defaults and ignore writes.
            m_pGDTProfile = null;
            m_externalProfile = null;
            m_pProjector = null;
        }

        private protected unsafe void SetProfile(global::GDTAnalysis.IGDTProfile* obj)
        {
            // The same pointer, cast, also becomes the datum layer's native object, so both layers
            // act on one native profile; this must happen before any property is used.
            m_pGDTProfile = obj;
            // inherit from the GdtWithDatums...
            SetWithDatums((global::GDTAnalysis.IGDTWithDatums*)obj);
        }

        private static int m_version = 1;

        // internal data
        private unsafe global::GDTAnalysis.IGDTProfile* m_pGDTProfile;

        /// <summary>
        /// Set only through ExternalProfile, which raises no event; Dispose clears it.
        /// </summary>
        private IProfileExtProject m_externalProfile;
        private unsafe global::GDTAnalysis.ProfileProjector* m_pProjector;

        /// <summary>
        /// The external projector called after each fit of the points to their nominals: it may
        /// give the points new nominals for the next fit, or stop the evaluation; null for none.
        /// </summary>
        [Description("The external projector that may reproject the nominals after each fit of a profile evaluation, or stop it.")]
        public IProfileExtProject ExternalProfile
        {
            get { return m_externalProfile; }
            // Stored as given, with no check and no notification; null means no external
            // projector.
            set { m_externalProfile = value; }
        }

        /// <summary>
        /// Only the pointers are cleared here; the subclass that allocated the native profile
        /// releases it with its size.
        /// </summary>
        private unsafe void ReleaseProfile()
        {
            // After this, ProfileState is looked up from a null pointer.
            m_pGDTProfile = null;
            m_externalProfile = null;
            m_pProjector = null;
        }

        // dispose components
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // Pointers are cleared first, and the finally block makes sure the datum layer's
                // Dispose still runs if this throws.
                ReleaseProfile();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
