// C# replacement of the native core (namespace GDTAnalysis): the annotation base interfaces that the
// tolerances share (IGDTAnnotation additions, IGDTGeometricTolerance, IGDTWithDatums) and the
// geometric tolerances that refer to datums by location or runout (position, composite position,
// concentricity, symmetry, circular and total runout).
//
// Each native struct holds only the GCHandle of its state (see Memory.cs). The state classes mirror
// the C++ hierarchy AnnotationState -> GeometricToleranceState -> WithDatumsState -> PositionState ...
// Getters and setters store their values in the state. Evaluate locates the toleranced features
// (the feature, or the features of a pattern) in the datum reference frame of Datums.cs and keeps
// one result per feature or cross section: measured deviation, distance out of tolerance and zone
// size (runout: the measured deviation), with the solved points in part coordinates.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GDTAnalysis
{
    /// <summary>The ISO flags of a geometric tolerance, by index into its flag table.</summary>
    public enum GDTIsoFlag
    {
        IntersectPlaneIndicator = 0,
        OrientationPlaneIndicator,
        DirectionFeatureIndicator,
        CollectionPlaneIndicator,
        AssociatedToleranceSpec,
        ReferenceToleranceSpec,
        DerivedFeature,
        ParameterSpec,
        ThreadedFeatureIdentifier,
        AnyCrossSection,
        AnyLongitudinalSection,
        Reciprocity,
        SecondTolerance,
        TangentPlane,
        OrientationOnly,
        Count
    }

    /// <summary>The ISO symbols of a geometric tolerance, by index into its symbol table.</summary>
    public enum GDTIsoSymbol
    {
        IntersectPlaneIndicator = 0,
        OrientationPlaneIndicator,
        DirectionFeatureIndicator,
        CollectionPlaneIndicator,
        AssociatedToleranceSpec,
        ReferenceToleranceSpec,
        ParameterSpec,
        ThreadedFeatureIdentifier,
        Count
    }

    /// <summary>The datum flags kept per datum tier (primary, secondary, tertiary).</summary>
    public enum GDTDatumFlag
    {
        AnyCrossSection = 0,
        AnyLongitudinalSection,
        ContactingFeature,
        IsFreeState,
        IsBSC,
        Count
    }

    /// <summary>Same numbers as GdtAnnotation.GdtDirectionVectorSpecification.</summary>
    public enum GDTDirectionVectorSpecification
    {
        GDT_VECTOR_NOT_REQUIRED = 0,
        GDT_VECTOR_REQUIRED = 1,
        GDT_VECTOR_OPTIONAL = 2
    }

    /// <summary>
    /// The bridge that forwards multiple-analysis updates to the managed IGdtMultipleAnalysisUpdate.
    /// </summary>
    public unsafe partial struct MultipleAnalysisUpdate
    {
        public IntPtr m_state;
    }

    public unsafe partial struct IGDTAnnotation
    {
        /// <summary>Hands the feature (its native object, or null) to the annotation.</summary>
        public void SetFeature(IGDTObject* feature)
        {
            State.Feature = Module1.GetState<FeatureState>(feature);
        }

        public void SetFreeState(bool value) { State.IsFreeState = value; }

        public void SetStatistical(bool value) { State.IsStatistical = value; }

        public void SetToBeInspected(bool value) { State.IsToBeInspected = value; }

        public int PatternZoneTreatment
        {
            get { return State.PatternZoneTreatment; }
            set { State.PatternZoneTreatment = value; }
        }

        public bool IsoUnitedFeature
        {
            get { return State.IsoUnitedFeature; }
            set { State.IsoUnitedFeature = value; }
        }

        public double OpposedCriteria
        {
            get { return State.OpposedCriteria; }
            set { State.OpposedCriteria = value; }
        }

        /// <summary>The annotation plane vector; false when none is set.</summary>
        public bool GetAnnotationPlaneVector(out double i, out double j, out double k)
        {
            return Module1.ReadVector(State.AnnotationPlaneVector, out i, out j, out k);
        }

        public void SetAnnotationPlaneVector(bool isSet, double i, double j, double k)
        {
            State.AnnotationPlaneVector = isSet ? new double[] { i, j, k } : null;
        }
    }

    public unsafe partial struct IGDTGeometricTolerance
    {
        public IntPtr m_state;

        private GeometricToleranceState State
        {
            get { return Module1.GetState<GeometricToleranceState>(m_state); }
        }

        public double Tolerance
        {
            get { return State.Tolerance; }
            set { State.Tolerance = value; }
        }

        /// <summary>The material condition modifier; same numbers as GdtMCM.</summary>
        public int Modifier
        {
            get { return State.Modifier; }
            set { State.Modifier = value; }
        }

        public double MaxTolerance
        {
            get { return State.MaxTolerance; }
            set { State.MaxTolerance = value; }
        }

        public double CrossSectionCriteria
        {
            get { return State.CrossSectionCriteria; }
            set { State.CrossSectionCriteria = value; }
        }

        public double SecondTolerance
        {
            get { return State.SecondTolerance; }
            set { State.SecondTolerance = value; }
        }

        public string IsoFilterDefinition
        {
            get { return State.IsoFilterDefinition; }
            set { State.IsoFilterDefinition = value; }
        }

        public bool GetIsoFlag(GDTIsoFlag which)
        {
            return State.IsoFlags[(int)which];
        }

        public void SetIsoFlag(GDTIsoFlag which, bool value)
        {
            State.IsoFlags[(int)which] = value;
        }

        public int GetIsoSymbol(GDTIsoSymbol which)
        {
            return State.IsoSymbols[(int)which];
        }

        public void SetIsoSymbol(GDTIsoSymbol which, int value)
        {
            State.IsoSymbols[(int)which] = value;
        }

        /// <summary>The identifier of tolerance 1 or 2 (index 0 or 1).</summary>
        public string GetToleranceIdentifier(int index)
        {
            return State.ToleranceIdentifiers[index];
        }

        public void SetToleranceIdentifier(int index, string value)
        {
            State.ToleranceIdentifiers[index] = value;
        }

        /// <summary>The location of tolerance 1 or 2 (index 0 or 1); false when none is set.</summary>
        public bool GetToleranceLocation(int index, out double x, out double y, out double z)
        {
            return Module1.ReadVector(State.ToleranceLocations[index], out x, out y, out z);
        }

        public void SetToleranceLocation(int index, bool isSet, double x, double y, double z)
        {
            State.ToleranceLocations[index] = isSet ? new double[] { x, y, z } : null;
        }

        public bool GetPlanarZoneVector(out double i, out double j, out double k)
        {
            return Module1.ReadVector(State.PlanarZoneVector, out i, out j, out k);
        }

        public void SetPlanarZoneVector(bool isSet, double i, double j, double k)
        {
            State.PlanarZoneVector = isSet ? new double[] { i, j, k } : null;
        }

        public bool GetNonSurfaceNormalEvaluationVector(out double i, out double j, out double k)
        {
            return Module1.ReadVector(State.NonSurfaceNormalEvaluationVector, out i, out j, out k);
        }

        public void SetNonSurfaceNormalEvaluationVector(bool isSet, double i, double j, double k)
        {
            State.NonSurfaceNormalEvaluationVector = isSet ? new double[] { i, j, k } : null;
        }

        /// <summary>The number of results kept by the last Evaluate.</summary>
        public int ResultCount
        {
            get { return State.Results.Count; }
        }

        /// <summary>The feature of one result (null when it has none).</summary>
        public IGDTFeature* GetResultFeature(int index)
        {
            FeatureState feature = State.Results[index].Feature;
            return feature == null ? null : (IGDTFeature*)feature.Self;
        }

        /// <summary>One number of a result; which numbers a result holds depends on the tolerance.</summary>
        public double GetResultValue(int index, int which)
        {
            return ResultValues.Value(State.Results[index], which);
        }

        public int GetResultPointCount(int index)
        {
            return State.Results[index].Points.Count;
        }

        public void GetResultPoint(int index, int point, out double x, out double y, out double z)
        {
            double[] p = State.Results[index].Points[point];
            x = p[0];
            y = p[1];
            z = p[2];
        }
    }

    public unsafe partial struct IGDTWithDatums
    {
        public IntPtr m_state;

        private WithDatumsState State
        {
            get { return Module1.GetState<WithDatumsState>(m_state); }
        }

        public int GetDatumsDontFit()
        {
            return State.DatumsDontFit ? 1 : 0;
        }

        public bool GetDatumFlag(int tier, GDTDatumFlag which)
        {
            return State.DatumFlags[tier, (int)which];
        }

        public void SetDatumFlag(int tier, GDTDatumFlag which, bool value)
        {
            State.DatumFlags[tier, (int)which] = value;
        }

        /// <summary>The override flag and the six DOFs tx, ty, tz, rx, ry, rz.</summary>
        public void GetOverrideDOFs(bool* overrideDOFs, bool* dofs)
        {
            WithDatumsState s = State;
            *overrideDOFs = s.OverrideDOFs;
            for (int i = 0; i < 6; i++)
            {
                dofs[i] = s.OverrideDOF[i];
            }
        }

        public void SetOverrideDOFs(bool overrideDOFs, bool* dofs)
        {
            WithDatumsState s = State;
            s.OverrideDOFs = overrideDOFs;
            for (int i = 0; i < 6; i++)
            {
                s.OverrideDOF[i] = dofs[i];
            }
        }

        public double ProjectedZoneValue
        {
            get { return State.ProjectedZoneValue; }
            set { State.ProjectedZoneValue = value; }
        }

        public bool NearSideProjectedZoneEnabled
        {
            get { return State.NearSideProjectedZoneEnabled; }
            set { State.NearSideProjectedZoneEnabled = value; }
        }

        public double NearSideProjectedZoneValue
        {
            get { return State.NearSideProjectedZoneValue; }
            set { State.NearSideProjectedZoneValue = value; }
        }

        /// <summary>Same numbers as GdtAnnotation.GdtAxialTechnique.</summary>
        public int DesiredAxialEvalTech
        {
            get { return State.DesiredAxialEvalTech; }
            set { State.DesiredAxialEvalTech = value; }
        }

        public bool UzTolZone2Enabled
        {
            get { return State.UzTolZone2Enabled; }
            set { State.UzTolZone2Enabled = value; }
        }

        public double UzTolZone2Offset
        {
            get { return State.UzTolZone2Offset; }
            set { State.UzTolZone2Offset = value; }
        }

        public double ToleranceLowerTier
        {
            get { return State.ToleranceLowerTier; }
            set { State.ToleranceLowerTier = value; }
        }

        public void SetProjectedZoneEnabled(bool value) { State.ProjectedZoneEnabled = value; }

        public void SetProjectedZoneFromTop(bool value) { State.ProjectedZoneFromTop = value; }

        public void SetIsMaxTolerance(bool value) { State.IsMaxTolerance = value; }
    }

    public unsafe partial struct IGDTPosition
    {
        public IntPtr m_state;

        private PositionState State
        {
            get { return Module1.GetState<PositionState>(m_state); }
        }

        /// <summary>Same numbers as GdtPosition.GdtPositionZoneType.</summary>
        public int ZoneType
        {
            get { return State.ZoneType; }
            set { State.ZoneType = value; }
        }

        /// <summary>Same numbers as GdtPosition.GdtPositionPlaneEvalTech.</summary>
        public int DesiredPlaneEvalTech
        {
            get { return State.DesiredPlaneEvalTech; }
            set { State.DesiredPlaneEvalTech = value; }
        }

        public double UzTolZoneOffset
        {
            get { return State.UzTolZoneOffset; }
            set { State.UzTolZoneOffset = value; }
        }

        public void SetUzTolZoneEnabled(bool value) { State.UzTolZoneEnabled = value; }
    }

    public unsafe partial struct CGDTPosition
    {
        public IntPtr m_state;

        private PositionState State
        {
            get { return Module1.GetState<PositionState>(m_state); }
        }

        /// <summary>Same numbers as GdtPosition.GdtPositionAtMCMTech.</summary>
        public int DesiredMCMTech
        {
            get { return State.DesiredMCMTech; }
            set { State.DesiredMCMTech = value; }
        }

        public bool GetOverrideCylindricalZoneVector(out double i, out double j, out double k)
        {
            return Module1.ReadVector(State.OverrideCylindricalZoneVector, out i, out j, out k);
        }

        public void SetOverrideCylindricalZoneVector(bool isSet, double i, double j, double k)
        {
            State.OverrideCylindricalZoneVector = isSet ? new double[] { i, j, k } : null;
        }
    }

    public unsafe partial struct IGDTCompositePosition
    {
        public IntPtr m_state;

        private CompositePositionState State
        {
            get { return Module1.GetState<CompositePositionState>(m_state); }
        }

        public int ModifierLowerTier
        {
            get { return State.ModifierLowerTier; }
            set { State.ModifierLowerTier = value; }
        }

        public double ProjectedZoneValueLowerTier
        {
            get { return State.ProjectedZoneValueLowerTier; }
            set { State.ProjectedZoneValueLowerTier = value; }
        }

        public double MaxToleranceLowerTier
        {
            get { return State.MaxToleranceLowerTier; }
            set { State.MaxToleranceLowerTier = value; }
        }

        public double UzTolZoneOffsetLowerTier
        {
            get { return State.UzTolZoneOffsetLowerTier; }
            set { State.UzTolZoneOffsetLowerTier = value; }
        }

        public bool NearSideProjectedZoneEnabledLowerTier
        {
            get { return State.NearSideProjectedZoneEnabledLowerTier; }
            set { State.NearSideProjectedZoneEnabledLowerTier = value; }
        }

        public double NearSideProjectedZoneValueLowerTier
        {
            get { return State.NearSideProjectedZoneValueLowerTier; }
            set { State.NearSideProjectedZoneValueLowerTier = value; }
        }

        internal void SetLowerTierFlag(CompositePositionState.LowerTierFlag which, bool value)
        {
            State.LowerTierFlags[(int)which] = value;
        }

        /// <summary>Hands the subsequent tiers (their states, in order) to the composite position.</summary>
        internal void SetSubsequentTiers(List<CompositePositionTierState> tiers)
        {
            State.SubsequentTiers.Clear();
            State.SubsequentTiers.AddRange(tiers);
        }
    }

    public unsafe partial struct CGDTCompositePosition
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTConcentricity
    {
        public IntPtr m_state;

        private ConcentricityState State
        {
            get { return Module1.GetState<ConcentricityState>(m_state); }
        }

        public bool GetProjectedZoneEnabled() { return State.ProjectedZoneEnabled; }

        public bool GetProjectedZoneFromTop() { return State.ProjectedZoneFromTop; }

        public bool GetInvalidCrossSectionFound() { return State.InvalidCrossSectionFound; }

        public bool GetIsMaxTolerance() { return State.IsMaxTolerance; }

        /// <summary>Same numbers as GdtConcentricity.GdtConcentricityZoneType.</summary>
        public int ZoneType
        {
            get { return State.ZoneType; }
            set { State.ZoneType = value; }
        }

        /// <summary>Same numbers as GdtConcentricity.GdtConcentricityAxisEvalTech.</summary>
        public int DesiredAxisEvalTech
        {
            get { return State.DesiredAxisEvalTech; }
            set { State.DesiredAxisEvalTech = value; }
        }
    }

    public unsafe partial struct IGDTSymmetry
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTSymmetry
    {
        public IntPtr m_state;

        private SymmetryState State
        {
            get { return Module1.GetState<SymmetryState>(m_state); }
        }

        /// <summary>Same numbers as GdtSymmetry.GdtSymmetryPlaneEvalTech.</summary>
        public int DesiredPlaneEvalTech
        {
            get { return State.DesiredPlaneEvalTech; }
            set { State.DesiredPlaneEvalTech = value; }
        }

        /// <summary>Same numbers as GdtSymmetry.GdtSymmetryWidthEvalTech.</summary>
        public int DesiredWidthEvalTech
        {
            get { return State.DesiredWidthEvalTech; }
            set { State.DesiredWidthEvalTech = value; }
        }

        public bool GetZoneDirection(out double i, out double j, out double k)
        {
            return Module1.ReadVector(State.ZoneDirection, out i, out j, out k);
        }

        public void SetZoneDirection(bool isSet, double i, double j, double k)
        {
            State.ZoneDirection = isSet ? new double[] { i, j, k } : null;
        }
    }

    public unsafe partial struct CGDTCircularRunout
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CGDTTotalRunout
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CCompositePositionSubsequentTier
    {
        public IntPtr m_state;

        /// <summary>The size the subsequent tier is allocated with.</summary>
        internal const ulong AllocationSize = 120;

        private static CompositePositionTierState StateOf(CCompositePositionSubsequentTier* p)
        {
            return Module1.GetState<CompositePositionTierState>(p);
        }

        /// <summary>Allocates and constructs a subsequent tier.</summary>
        public static CCompositePositionSubsequentTier* Create()
        {
            CCompositePositionSubsequentTier* p = (CCompositePositionSubsequentTier*)Module1.@new(AllocationSize);
            return Module1.AttachState(p, new CompositePositionTierState());
        }

        public static bool GetPrimary(CCompositePositionSubsequentTier* p) { return StateOf(p).Primary; }

        public static bool GetSecondary(CCompositePositionSubsequentTier* p) { return StateOf(p).Secondary; }

        public static bool GetTertiary(CCompositePositionSubsequentTier* p) { return StateOf(p).Tertiary; }

        public static bool GetIsMaxToleranceRequired(CCompositePositionSubsequentTier* p) { return StateOf(p).IsMaxTolerance; }

        public static bool IsProjectedZoneEnabled(CCompositePositionSubsequentTier* p) { return StateOf(p).ProjectedZoneEnabled; }

        public static bool GetProjectedZoneFromTop(CCompositePositionSubsequentTier* p) { return StateOf(p).ProjectedZoneFromTop; }

        public static bool GetIsStatistical(CCompositePositionSubsequentTier* p) { return StateOf(p).IsStatistical; }

        public static bool GetIsTangentPlaneRequired(CCompositePositionSubsequentTier* p) { return StateOf(p).IsTangentPlane; }

        public static bool IsUzTolZoneEnabled(CCompositePositionSubsequentTier* p) { return StateOf(p).UzTolZoneEnabled; }

        public static bool IsNearSideProjectedZoneEnabled(CCompositePositionSubsequentTier* p) { return StateOf(p).NearSideProjectedZoneEnabled; }

        internal static void SetFlag(CCompositePositionSubsequentTier* p, CompositePositionTierState.TierFlag which, bool value)
        {
            CompositePositionTierState s = StateOf(p);
            switch (which)
            {
                case CompositePositionTierState.TierFlag.Primary: s.Primary = value; break;
                case CompositePositionTierState.TierFlag.Secondary: s.Secondary = value; break;
                case CompositePositionTierState.TierFlag.Tertiary: s.Tertiary = value; break;
                case CompositePositionTierState.TierFlag.IsMaxTolerance: s.IsMaxTolerance = value; break;
                case CompositePositionTierState.TierFlag.ProjectedZoneEnabled: s.ProjectedZoneEnabled = value; break;
                case CompositePositionTierState.TierFlag.ProjectedZoneFromTop: s.ProjectedZoneFromTop = value; break;
                case CompositePositionTierState.TierFlag.IsStatistical: s.IsStatistical = value; break;
                case CompositePositionTierState.TierFlag.IsTangentPlane: s.IsTangentPlane = value; break;
                case CompositePositionTierState.TierFlag.UzTolZoneEnabled: s.UzTolZoneEnabled = value; break;
                case CompositePositionTierState.TierFlag.NearSideProjectedZoneEnabled: s.NearSideProjectedZoneEnabled = value; break;
            }
        }

        /// <summary>Same numbers as GdtMCM.</summary>
        public static int GetModifier(CCompositePositionSubsequentTier* p) { return StateOf(p).Modifier; }

        public static void SetModifier(CCompositePositionSubsequentTier* p, int value) { StateOf(p).Modifier = value; }

        /// <summary>The tier's numbers: tolerance, projected zone value, max tolerance, UZ offset, near side projected zone value.</summary>
        internal static double GetValue(CCompositePositionSubsequentTier* p, CompositePositionTierState.TierValue which)
        {
            return StateOf(p).Values[(int)which];
        }

        internal static void SetValue(CCompositePositionSubsequentTier* p, CompositePositionTierState.TierValue which, double value)
        {
            StateOf(p).Values[(int)which] = value;
        }
    }

    /// <summary>
    /// One result of an evaluation: the evaluated feature (or section), its numbers and its solved
    /// points. What the numbers mean depends on the tolerance (position: measured deviation, distance
    /// out of tolerance, tolerance zone size; runout: measured deviation).
    /// </summary>
    internal sealed class ToleranceResult
    {
        internal FeatureState Feature;
        internal double[] Values = new double[0];
        internal readonly List<double[]> Points = new List<double[]>();
    }

    internal abstract partial class AnnotationState
    {
        /// <summary>Same numbers as GdtAnnotation.GdtPatternZoneTreatment.</summary>
        internal int PatternZoneTreatment;
        internal bool IsoUnitedFeature;
        internal double OpposedCriteria;
        internal double[] AnnotationPlaneVector;

        /// <summary>The identifier the feature must be valid for (null: any feature).</summary>
        internal virtual GDTIdentifier? Identifier
        {
            get { return null; }
        }

        /// <summary>
        /// False with a message when the annotation (a tolerance, dimension, ...: kind) has no
        /// feature or one of the wrong kind.
        /// </summary>
        internal unsafe bool HasValidFeature(CCommandErrorQueue* errs, string kind)
        {
            if (Feature == null)
            {
                Module1.AddError(errs, "The " + kind + " has no feature.");
                return false;
            }
            if (Identifier.HasValue && !Feature.IsValidFor(Identifier.Value))
            {
                Module1.AddError(errs, "The feature is not valid for this " + kind + ".");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Before analysis current (counted from 1) of the count that an evaluation runs (tiers of
        /// a composite, members of a pattern): see the static form, for this annotation.
        /// </summary>
        internal unsafe bool NextAnalysis(int count, int current, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return NextAnalysis(new[] { this }, count, current, errs, cfg);
        }

        /// <summary>
        /// Before analysis current (counted from 1) of count, when there are several: tells the
        /// multiple analysis update of each annotation's wrapper (GdtAnnotation.GdtMultipleAnalysis),
        /// then reads StopEvaluation. False with a message when an update or the switch stops it.
        /// </summary>
        internal static unsafe bool NextAnalysis(IEnumerable<AnnotationState> annotations, int count, int current, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            if (count <= 1)
            {
                return true;
            }
            bool stop = false;
            List<MidaVex.GdtAnalysis.IGdtMultipleAnalysisUpdate> updates = annotations
                .Select(a => MidaVex.GdtAnalysis.GdtAnnotation.GetAnnotationWrapper((IGDTAnnotation*)a.Self))
                .Where(w => w != null && w.GdtMultipleAnalysis != null).Select(w => w.GdtMultipleAnalysis).Distinct().ToList();
            foreach (MidaVex.GdtAnalysis.IGdtMultipleAnalysisUpdate update in updates)
            {
                update.CurrentState(count, current, ref stop);
                if (stop)
                {
                    Module1.AddError(errs, "The multiple analysis was stopped before analysis " + current + " of " + count + ".");
                    return false;
                }
            }
            return !EvaluationStopped(errs, cfg);
        }

        /// <summary>
        /// True, with a message, when the configuration (the object's, else the global one) asks
        /// the running evaluation to stop (StopEvaluation): read between the steps of an evaluation.
        /// </summary>
        internal static unsafe bool EvaluationStopped(CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return EvaluationStopped(errs, Module1.ConfigurationOf(cfg));
        }

        /// <summary>The same for the configuration state that an evaluation kept from its Evaluate.</summary>
        internal static unsafe bool EvaluationStopped(CCommandErrorQueue* errs, ConfigurationState c)
        {
            if (!c.StopEvaluation)
            {
                return false;
            }
            Module1.AddError(errs, "The evaluation was stopped (StopEvaluation).");
            return true;
        }
    }

    /// <summary>
    /// State of every geometric tolerance (IGDTGeometricTolerance): tolerance value, modifier, the
    /// ISO indications and the results of the last evaluation.
    /// </summary>
    internal abstract partial class GeometricToleranceState : AnnotationState
    {
        internal double Tolerance;
        internal int Modifier;
        internal double MaxTolerance;
        internal double CrossSectionCriteria;
        internal double SecondTolerance;
        internal string IsoFilterDefinition = string.Empty;
        internal readonly bool[] IsoFlags = new bool[(int)GDTIsoFlag.Count];
        internal readonly int[] IsoSymbols = new int[(int)GDTIsoSymbol.Count];
        internal readonly string[] ToleranceIdentifiers = { string.Empty, string.Empty };
        internal readonly double[][] ToleranceLocations = new double[2][];
        internal double[] PlanarZoneVector;
        internal double[] NonSurfaceNormalEvaluationVector;

        /// <summary>The results of the last evaluation, one per evaluated feature or section.</summary>
        internal readonly List<ToleranceResult> Results = new List<ToleranceResult>();

        internal override unsafe bool Check(GDTStandard std, bool checkSemantics, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return HasValidFeature(errs, "tolerance");
        }

        /// <summary>Whether the planar zone vector must be set for the feature and zone shape.</summary>
        internal virtual GDTDirectionVectorSpecification IsPlanarZoneVectorRequired()
        {
            return GDTDirectionVectorSpecification.GDT_VECTOR_NOT_REQUIRED;
        }

        /// <summary>True when the feature of the tolerance is planar (a plane or a width).</summary>
        internal bool FeatureIsPlanar
        {
            get { return Feature != null && Feature.IsValidFor(GDTIdentifier.GDT_FLATNESS_C); }
        }
    }

    /// <summary>
    /// State of every tolerance that refers to datums (IGDTWithDatums): the datum reference frame
    /// (primary, secondary, tertiary datums and their flags), the overridden DOFs and the projected
    /// zone values shared by position, orientation and concentricity.
    /// </summary>
    internal abstract partial class WithDatumsState : GeometricToleranceState
    {
        internal readonly DatumReferenceState[] Datums = { new DatumReferenceState(), new DatumReferenceState(), new DatumReferenceState() };
        internal readonly bool[,] DatumFlags = new bool[3, (int)GDTDatumFlag.Count];
        internal bool OverrideDOFs;
        internal readonly bool[] OverrideDOF = new bool[6];
        internal bool DatumsDontFit;
        internal bool ProjectedZoneEnabled;
        internal bool ProjectedZoneFromTop = true;
        internal bool IsMaxTolerance;
        internal bool InvalidCrossSectionFound;
        internal double ProjectedZoneValue;
        internal bool NearSideProjectedZoneEnabled;
        internal double NearSideProjectedZoneValue;
        internal int DesiredAxialEvalTech;
        internal bool UzTolZone2Enabled;
        internal double UzTolZone2Offset;
        internal double ToleranceLowerTier;
    }

    /// <summary>
    /// The zone settings of one tier of a position: tolerance, material condition modifier (GdtMCM
    /// numbers), MAX tolerance, projected zone and unequally disposed zone.
    /// </summary>
    internal struct PositionZone
    {
        internal double Tolerance;
        internal int Modifier;
        internal bool IsMaxTolerance;
        internal double MaxTolerance;
        internal bool ProjectedZoneEnabled;
        internal bool ProjectedZoneFromTop;
        internal double ProjectedZoneValue;
        internal bool NearSideProjectedZoneEnabled;
        internal double NearSideProjectedZoneValue;
        internal bool UzTolZoneEnabled;
        internal double UzTolZoneOffset;
    }

    /// <summary>
    /// A toleranced feature located in the datum reference frames: its nominal and actual elements
    /// and measured points in frame coordinates, and its sizes.
    /// </summary>
    internal sealed class LocatedFeature
    {
        internal FeatureState Feature;
        internal DatumElement Nominal;
        internal DatumElement Actual;
        internal double NominalSize;
        internal double ActualSize;
        internal bool IsInner;
        /// <summary>The actual compensated points, in actual frame coordinates.</summary>
        internal List<Vec3> Points = new List<Vec3>();
        /// <summary>The actual compensated normals, in actual frame axes.</summary>
        internal List<Vec3> Normals = new List<Vec3>();
        /// <summary>
        /// The nominal points of Points, in nominal frame coordinates (a point without a nominal: its
        /// actual point). What sorts the points into the feature's nominal cross sections.
        /// </summary>
        internal List<Vec3> NominalPoints = new List<Vec3>();

        internal bool HasAxis
        {
            get { return Nominal.Kind == DatumElementKind.Axis || Nominal.Kind == DatumElementKind.AxisPoint; }
        }

        /// <summary>
        /// The points that locate the actual feature: the ends of its axis over the extent of its
        /// points (or of the projected zone), its point, or for a plane its points or the corners of
        /// the actual plane over them.
        /// </summary>
        internal List<Vec3> EvaluationPoints(PositionZone zone, bool planeMeasurePoints, DatumFrame nominal)
        {
            List<Vec3> pts = new List<Vec3>();
            if (Nominal.Kind == DatumElementKind.Plane)
            {
                if (Points.Count == 0)
                {
                    pts.Add(Actual.Point);
                }
                else if (planeMeasurePoints)
                {
                    pts.AddRange(Points);
                }
                else
                {
                    Vec3 n = Actual.Direction, u = new Vec3(1, 0, 0) - n * n.X;
                    if (u.Length < 1e-6) u = new Vec3(0, 1, 0) - n * n.Y;
                    u = u.Normalized();
                    Vec3 v = n.Cross(u);
                    double[] su = Points.Select(p => (p - Actual.Point).Dot(u)).ToArray(), sv = Points.Select(p => (p - Actual.Point).Dot(v)).ToArray();
                    foreach (double a in new[] { su.Min(), su.Max() })
                    {
                        foreach (double b in new[] { sv.Min(), sv.Max() })
                        {
                            pts.Add(Actual.Point + u * a + v * b);
                        }
                    }
                }
                return pts;
            }
            if (!HasAxis)
            {
                pts.Add(Actual.Point);
                return pts;
            }
            Vec3 d = Actual.Direction;
            double t0 = 0.0, t1 = 0.0;
            if (Points.Count > 0)
            {
                t0 = Points.Min(p => (p - Actual.Point).Dot(d));
                t1 = Points.Max(p => (p - Actual.Point).Dot(d));
            }
            if (zone.ProjectedZoneEnabled && zone.ProjectedZoneValue > 0.0)
            {
                double near = zone.NearSideProjectedZoneEnabled ? zone.NearSideProjectedZoneValue : 0.0;
                double a = zone.ProjectedZoneFromTop ? t1 + near : t0 - near - zone.ProjectedZoneValue;
                t0 = a;
                t1 = a + zone.ProjectedZoneValue;
            }
            pts.Add(Actual.Point + d * t0);
            if (t1 != t0)
            {
                pts.Add(Actual.Point + d * t1);
            }
            return pts;
        }
    }

    internal abstract partial class WithDatumsState
    {
        /// <summary>
        /// What every evaluation starts with: the results cleared, the feature there and valid for
        /// the tolerance, the datums (where required) establishing their frames, and the toleranced
        /// features (the feature, or the features of a pattern) located in them. False with a
        /// message when the tolerance cannot be evaluated.
        /// </summary>
        internal unsafe bool BeginEvaluate(CCommandErrorQueue* errs, CCommandConfiguration* cfg, out DatumFrame nominal, out DatumFrame actual, out List<LocatedFeature> features)
        {
            Results.Clear();
            InvalidCrossSectionFound = false;
            nominal = actual = null;
            features = null;
            if (!HasValidFeature(errs, "tolerance"))
            {
                return false;
            }
            if (RequiresDatums && !HasDatums)
            {
                Module1.AddError(errs, "The tolerance has no datums.");
                return false;
            }
            if (!Frames(errs, cfg, out nominal, out actual))
            {
                if (DatumsDontFit)
                {
                    Module1.AddError(errs, "The datums do not fit.");
                }
                return false;
            }
            DatumElement e;
            double size;
            List<FeatureState> toleranced = new List<FeatureState>();
            if (DatumGeometry.Shape(Feature, GDTActualNominal.GDT_NOMINAL, out e, out size) || Feature.SubFeatures.Count == 0)
            {
                toleranced.Add(Feature);
            }
            else
            {
                toleranced.AddRange(Feature.SubFeatures.Select(s => s.Feature));
            }
            features = new List<LocatedFeature>();
            foreach (FeatureState f in toleranced)
            {
                LocatedFeature lf = Locate(f, nominal, actual, errs);
                if (lf == null)
                {
                    return false;
                }
                features.Add(lf);
            }
            return true;
        }

        private static unsafe LocatedFeature Locate(FeatureState f, DatumFrame nominal, DatumFrame actual, CCommandErrorQueue* errs)
        {
            LocatedFeature lf = new LocatedFeature { Feature = f };
            DatumElement nom, act;
            if (!f.Ensure(GDTActualNominal.GDT_NOMINAL, errs) || !DatumGeometry.Shape(f, GDTActualNominal.GDT_NOMINAL, out nom, out lf.NominalSize))
            {
                Module1.AddError(errs, "The feature has no nominal geometry to evaluate.");
                return null;
            }
            if (!f.Ensure(GDTActualNominal.GDT_ACTUAL, errs) || !DatumGeometry.Shape(f, GDTActualNominal.GDT_ACTUAL, out act, out lf.ActualSize))
            {
                Module1.AddError(errs, "The feature has no actual geometry to evaluate.");
                return null;
            }
            List<CompPointData> comp = f.GetCompPoints();
            double side = 0.0;
            foreach (CompPointData c in comp)
            {
                Vec3 off = c.ActPoint - act.Point;
                if (act.Kind != DatumElementKind.Point) off = off - act.Direction * off.Dot(act.Direction);
                side += off.Dot(c.ActNormal);
                lf.Points.Add(actual.ToFrame(c.ActPoint));
                lf.Normals.Add(actual.DirToFrame(c.ActNormal));
                lf.NominalPoints.Add(c.HasNominal ? nominal.ToFrame(c.NomPoint) : lf.Points[lf.Points.Count - 1]);
            }
            lf.IsInner = comp.Count > 0 && side != 0.0 ? side < 0.0 : FlagIsInner(f);
            lf.Nominal = nom;
            lf.Nominal.Point = nominal.ToFrame(nom.Point);
            lf.Nominal.Direction = nominal.DirToFrame(nom.Direction);
            lf.Actual = act;
            lf.Actual.Point = actual.ToFrame(act.Point);
            lf.Actual.Direction = actual.DirToFrame(act.Direction);
            if (lf.Actual.Direction.Dot(lf.Nominal.Direction) < 0.0)
            {
                lf.Actual.Direction = -lf.Actual.Direction;
            }
            return lf;
        }

        /// <summary>The inner flag a feature was given, where it has one (a hole when it has none).</summary>
        private static bool FlagIsInner(FeatureState f)
        {
            if (f is CircleState) return ((CircleState)f).IsInner;
            if (f is CylinderState) return ((CylinderState)f).IsInner;
            if (f is SphereState) return ((SphereState)f).IsInner;
            if (f is ClosedSlotState) return ((ClosedSlotState)f).IsInner;
            if (f is HexagonState) return ((HexagonState)f).IsInner;
            return true;
        }

        /// <summary>A vector given in part coordinates, in nominal frame axes (null when not set).</summary>
        internal static Vec3? InFrame(double[] v, DatumFrame frame)
        {
            if (v == null || (v[0] == 0.0 && v[1] == 0.0 && v[2] == 0.0))
            {
                return null;
            }
            return frame.DirToFrame(new Vec3(v[0], v[1], v[2]).Normalized());
        }

        /// <summary>
        /// Keeps one result: the measured deviation, the distance out of tolerance and the zone size,
        /// with the solved points (part coordinates).
        /// </summary>
        internal void AddResult(FeatureState feature, double measured, double zone, IEnumerable<Vec3> solved)
        {
            Results.Add(ToleranceGeometry.Result(feature, solved, measured, Math.Max(0.0, measured - zone), zone));
        }

        /// <summary>
        /// Sections of points: runs of points whose key (axial station or radius) lies within the
        /// cross section criteria of the previous one (the coincidence threshold when no criteria is
        /// set).
        /// </summary>
        internal unsafe List<List<int>> Sections(List<Vec3> pts, Func<Vec3, double> key, CCommandConfiguration* cfg)
        {
            double gap = CrossSectionCriteria > 0.0 ? CrossSectionCriteria : DatumThresholds.Of(cfg).Coincident;
            List<List<int>> sections = new List<List<int>>();
            double last = double.NaN;
            foreach (int i in Enumerable.Range(0, pts.Count).OrderBy(i => key(pts[i])))
            {
                if (sections.Count == 0 || key(pts[i]) - last > gap)
                {
                    sections.Add(new List<int>());
                }
                sections[sections.Count - 1].Add(i);
                last = key(pts[i]);
            }
            return sections;
        }

        /// <summary>
        /// The median points of opposed points about the frame's z axis: each point with the point of
        /// its section (by the nominal points' axial station) lying most opposite it about the axis.
        /// </summary>
        internal unsafe List<Vec3> OpposedMedians(List<Vec3> pts, List<Vec3> nominalPts, CCommandConfiguration* cfg)
        {
            List<Vec3> medians = new List<Vec3>();
            foreach (List<int> section in Sections(nominalPts, p => p.Z, cfg))
            {
                foreach (int i in section)
                {
                    Vec3 a = new Vec3(pts[i].X, pts[i].Y, 0.0).Normalized();
                    int best = -1;
                    double cos = 0.0;
                    foreach (int j in section)
                    {
                        double c = a.Dot(new Vec3(pts[j].X, pts[j].Y, 0.0).Normalized());
                        if (j != i && c < cos)
                        {
                            cos = c;
                            best = j;
                        }
                    }
                    if (best >= 0)
                    {
                        medians.Add((pts[i] + pts[best]) * 0.5);
                    }
                }
            }
            return medians;
        }
    }

    internal partial class PositionState
    {
        /// <summary>Same numbers as GdtPosition.GdtPositionZoneType.</summary>
        internal const int CylindricalZone = 0, PlanarZone = 1, SphericalZone = 2, RadialArcZone = 3, RadialPlanarZone = 4,
            BoundaryZone = 5, SlotWidthZone = 6, SlotLengthZone = 7, SlotSquareZone = 8;

        internal PositionZone UpperZone
        {
            get
            {
                return new PositionZone
                {
                    Tolerance = Tolerance,
                    Modifier = Modifier,
                    IsMaxTolerance = IsMaxTolerance,
                    MaxTolerance = MaxTolerance,
                    ProjectedZoneEnabled = ProjectedZoneEnabled,
                    ProjectedZoneFromTop = ProjectedZoneFromTop,
                    ProjectedZoneValue = ProjectedZoneValue,
                    NearSideProjectedZoneEnabled = NearSideProjectedZoneEnabled,
                    NearSideProjectedZoneValue = NearSideProjectedZoneValue,
                    UzTolZoneEnabled = UzTolZoneEnabled,
                    UzTolZoneOffset = UzTolZoneOffset
                };
            }
        }

        /// <summary>
        /// The position of each toleranced feature in the datum reference frame: each point that
        /// locates the actual feature against the nominal, across the zone (2 x radial distance for
        /// a cylindrical zone, 2 x distance along the zone direction for a planar zone, 2 x distance
        /// for a spherical zone). The zone is the tolerance plus the bonus of the MMC or LMC modifier
        /// (how far the actual size departs from the nominal size, taken as the MMC and LMC size,
        /// towards LMC or MMC), limited to the MAX tolerance when it is set. With DesiredMCMTech
        /// SurfacePoints the measured points are held against the virtual condition instead.
        /// The analyses told to NextAnalysis are the tiers of a composite position, else the
        /// members of a pattern.
        /// </summary>
        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            DatumFrame nominal, actual;
            List<LocatedFeature> features;
            if (!BeginEvaluate(errs, cfg, out nominal, out actual, out features) || !ZoneDirectionsKnown(features, errs))
            {
                return false;
            }
            PrepareZone(nominal);
            if (!NextAnalysis(TierCount, 1, errs, cfg))
            {
                return false;
            }
            int member = 0;
            foreach (LocatedFeature lf in features)
            {
                if (TierCount == 1 && !NextAnalysis(features.Count, ++member, errs, cfg))
                {
                    return false;
                }
                List<Vec3> solved;
                double zone;
                double measured = Deviation(lf, UpperZone, nominal, null, new Vec3(), out solved, out zone);
                AddResult(lf.Feature, measured, zone, solved.Select(actual.FromFrame));
            }
            return EvaluateLowerTiers(nominal, actual, features, errs, cfg);
        }

        /// <summary>The number of tiers: the upper tier and the lower tiers of a composite position.</summary>
        internal virtual int TierCount
        {
            get { return 1; }
        }

        /// <summary>
        /// The tiers below the upper tier (a composite position has them); false when the
        /// evaluation is stopped before one of them.
        /// </summary>
        internal virtual unsafe bool EvaluateLowerTiers(DatumFrame nominal, DatumFrame actual, List<LocatedFeature> features, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return true;
        }

        /// <summary>False with a message when a planar zone has no direction to be measured along.</summary>
        internal unsafe bool ZoneDirectionsKnown(List<LocatedFeature> features, CCommandErrorQueue* errs)
        {
            foreach (LocatedFeature lf in features)
            {
                if (lf.Nominal.Kind != DatumElementKind.Plane && ZoneDirections(lf, null).Count == 0)
                {
                    Module1.AddError(errs, "The planar zone of the position has no direction.");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The directions across the zone (in nominal frame axes) for a planar zone, one list per
        /// direction to judge separately; empty for a planar zone without direction. Null frame: the
        /// directions are only tested for existence.
        /// </summary>
        private List<Vec3> ZoneDirections(LocatedFeature lf, DatumFrame nominal)
        {
            List<Vec3> dirs = new List<Vec3>();
            Vec3? v = nominal != null ? InFrame(PlanarZoneVector, nominal) : (PlanarZoneVector != null ? new Vec3(1, 0, 0) : null);
            Vec3? across = lf.Nominal.Clock.HasValue && lf.HasAxis ? lf.Nominal.Direction.Cross(lf.Nominal.Clock.Value).Normalized() : null;
            switch (ZoneType)
            {
                case PlanarZone:
                case RadialPlanarZone:
                    if (v.HasValue) dirs.Add(v.Value);
                    break;
                case RadialArcZone:
                    Vec3 radial = new Vec3(lf.Nominal.Point.X, lf.Nominal.Point.Y, 0.0);
                    if (radial.Length > 0.0) dirs.Add(radial.Normalized());
                    else if (v.HasValue) dirs.Add(v.Value);
                    break;
                case SlotWidthZone:
                    if (v.HasValue) dirs.Add(v.Value);
                    else if (across.HasValue) dirs.Add(across.Value);
                    break;
                case SlotLengthZone:
                    if (lf.Nominal.Clock.HasValue) dirs.Add(lf.Nominal.Clock.Value);
                    else if (v.HasValue) dirs.Add(v.Value);
                    break;
                case SlotSquareZone:
                    if (v.HasValue || across.HasValue) dirs.Add(v ?? across.Value);
                    if (lf.Nominal.Clock.HasValue) dirs.Add(lf.Nominal.Clock.Value);
                    else if (v.HasValue && lf.HasAxis) dirs.Add(lf.Nominal.Direction.Cross(v.Value).Normalized());
                    break;
                default:
                    dirs.Add(new Vec3());
                    break;
            }
            return dirs;
        }

        /// <summary>
        /// The measured deviation of one feature for one tier: 2 x the largest distance of its
        /// locating points (moved by the motion of a lower tier fit, when given) from the nominal,
        /// across the zone; zone receives the zone size.
        /// </summary>
        internal double Deviation(LocatedFeature lf, PositionZone z, DatumFrame nominal, double[] motion, Vec3 centre, out List<Vec3> solved, out double zone)
        {
            zone = z.Tolerance;
            bool mcm = z.Modifier == (int)MidaVex.GdtAnalysis.GdtMCM.MMC || z.Modifier == (int)MidaVex.GdtAnalysis.GdtMCM.LMC;
            bool sized = !double.IsNaN(lf.NominalSize) && !double.IsNaN(lf.ActualSize);
            bool mmc = z.Modifier == (int)MidaVex.GdtAnalysis.GdtMCM.MMC;
            if (mcm && sized && DesiredMCMTech == 1 && lf.Points.Count > 0 && lf.Nominal.Kind != DatumElementKind.Plane)
            {
                // Surface points against the virtual condition: the largest (hole at MMC, pin at
                // LMC) or smallest boundary about the nominal that the points clear.
                solved = lf.Points.Select(p => Moved(p, motion, centre)).ToList();
                double[] r = solved.Select(p => Across(lf, p)).ToArray();
                bool smallest = lf.IsInner == mmc;
                double measured = smallest ? lf.NominalSize - 2.0 * r.Min() : 2.0 * r.Max() - lf.NominalSize;
                zone = Limit(z, z.Tolerance);
                return Math.Max(0.0, measured);
            }
            if (mcm && sized)
            {
                double grow = lf.ActualSize - lf.NominalSize;
                double bonus = lf.IsInner == mmc ? grow : -grow;
                zone = z.Tolerance + Math.Max(0.0, bonus);
            }
            zone = Limit(z, zone);
            List<Vec3> pts = lf.EvaluationPoints(z, DesiredPlaneEvalTech == 1, nominal).Select(p => Moved(p, motion, centre)).ToList();
            solved = pts;
            double uz = z.UzTolZoneEnabled ? z.UzTolZoneOffset : 0.0;
            if (lf.Nominal.Kind == DatumElementKind.Plane)
            {
                return 2.0 * pts.Max(p => Math.Abs((p - lf.Nominal.Point).Dot(lf.Nominal.Direction) - uz));
            }
            List<Vec3> dirs = ZoneDirections(lf, nominal);
            if (dirs.Count == 1 && dirs[0].Length == 0.0)
            {
                return 2.0 * pts.Max(p => Across(lf, p));
            }
            return 2.0 * dirs.Max(v => pts.Max(p => Math.Abs((p - lf.Nominal.Point).Dot(v) - uz)));
        }

        private static double Limit(PositionZone z, double zone)
        {
            return z.IsMaxTolerance ? Math.Min(zone, z.MaxTolerance) : zone;
        }

        private static Vec3 Moved(Vec3 p, double[] motion, Vec3 centre)
        {
            return motion == null ? p : RigidFit.Apply(motion, centre, p);
        }

        /// <summary>
        /// The distance of a point from the nominal across a cylindrical or spherical zone: from the
        /// zone axis (the override vector, else the feature's axis) through the nominal location, or
        /// from the nominal location for a spherical zone or a feature without an axis.
        /// </summary>
        private double Across(LocatedFeature lf, Vec3 p)
        {
            Vec3 off = p - lf.Nominal.Point;
            if (ZoneType == SphericalZone)
            {
                return off.Length;
            }
            Vec3? axis = OverrideCylindricalZoneVector != null ? new Vec3(OverrideCylindricalZoneVector[0], OverrideCylindricalZoneVector[1], OverrideCylindricalZoneVector[2]) : null;
            Vec3 a = axis.HasValue && axis.Value.Length > 0.0 ? OverrideAxis : lf.Nominal.Direction;
            return lf.HasAxis || (axis.HasValue && axis.Value.Length > 0.0) ? off.Cross(a).Length : off.Length;
        }

        /// <summary>The override cylindrical zone vector in nominal frame axes, set by Evaluate.</summary>
        private Vec3 OverrideAxis;

        /// <summary>The rows of a lower tier fit: each locating point held to the nominal across the zone.</summary>
        internal void FitRows(LocatedFeature lf, PositionZone z, DatumFrame nominal, List<RigidFitRow> rows)
        {
            List<Vec3> dirs;
            if (lf.Nominal.Kind == DatumElementKind.Plane)
            {
                dirs = new List<Vec3> { lf.Nominal.Direction };
            }
            else
            {
                dirs = ZoneDirections(lf, nominal);
                if (dirs.Count == 1 && dirs[0].Length == 0.0)
                {
                    Vec3 a = OverrideCylindricalZoneVector != null ? OverrideAxis : lf.Nominal.Direction;
                    bool axial = ZoneType != SphericalZone && (lf.HasAxis || OverrideCylindricalZoneVector != null);
                    Vec3 u = axial ? a.AnyPerpendicular() : new Vec3(1, 0, 0);
                    dirs = axial ? new List<Vec3> { u, a.Cross(u) } : new List<Vec3> { new Vec3(1, 0, 0), new Vec3(0, 1, 0), new Vec3(0, 0, 1) };
                }
            }
            foreach (Vec3 p in lf.EvaluationPoints(z, DesiredPlaneEvalTech == 1, nominal))
            {
                rows.Add(new RigidFitRow { Point = p, Target = lf.Nominal.Point, Directions = dirs.ToArray() });
            }
        }

        /// <summary>Takes the override cylindrical zone vector into the nominal frame.</summary>
        internal void PrepareZone(DatumFrame nominal)
        {
            Vec3? v = InFrame(OverrideCylindricalZoneVector, nominal);
            OverrideAxis = v ?? new Vec3();
        }
    }

    internal partial class CompositePositionState
    {
        /// <summary>
        /// The upper tier as a position with all its datums; then each lower tier (the first lower
        /// tier, then the subsequent tiers): the pattern of features is fitted to its nominal by
        /// the motions the datums repeated in that tier do not stop (translations always, rotations
        /// unless a repeated datum stops them), and each feature is judged against that tier's zone.
        /// The results are the upper tier's (one per feature), then each lower tier's. Each tier is
        /// told to NextAnalysis before it is evaluated.
        /// </summary>
        internal override int TierCount
        {
            get { return 2 + SubsequentTiers.Count; }
        }

        internal override unsafe bool EvaluateLowerTiers(DatumFrame nominal, DatumFrame actual, List<LocatedFeature> features, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            List<KeyValuePair<PositionZone, bool[]>> tiers = new List<KeyValuePair<PositionZone, bool[]>>();
            tiers.Add(new KeyValuePair<PositionZone, bool[]>(new PositionZone
            {
                Tolerance = ToleranceLowerTier,
                Modifier = ModifierLowerTier,
                IsMaxTolerance = LowerTierFlags[(int)LowerTierFlag.IsMaxToleranceLowerTier],
                MaxTolerance = MaxToleranceLowerTier,
                ProjectedZoneEnabled = LowerTierFlags[(int)LowerTierFlag.ProjectedZoneEnabledLowerTier],
                ProjectedZoneFromTop = LowerTierFlags[(int)LowerTierFlag.ProjectedZoneFromTopLowerTier],
                ProjectedZoneValue = ProjectedZoneValueLowerTier,
                NearSideProjectedZoneEnabled = NearSideProjectedZoneEnabledLowerTier,
                NearSideProjectedZoneValue = NearSideProjectedZoneValueLowerTier,
                UzTolZoneEnabled = LowerTierFlags[(int)LowerTierFlag.UzTolZoneEnabledLowerTier],
                UzTolZoneOffset = UzTolZoneOffsetLowerTier
            }, new[] { LowerTierFlags[(int)LowerTierFlag.PrimaryInLowerTier], LowerTierFlags[(int)LowerTierFlag.SecondaryInLowerTier], LowerTierFlags[(int)LowerTierFlag.TertiaryInLowerTier] }));
            foreach (CompositePositionTierState t in SubsequentTiers)
            {
                tiers.Add(new KeyValuePair<PositionZone, bool[]>(new PositionZone
                {
                    Tolerance = t.Values[(int)CompositePositionTierState.TierValue.Tolerance],
                    Modifier = t.Modifier,
                    IsMaxTolerance = t.IsMaxTolerance,
                    MaxTolerance = t.Values[(int)CompositePositionTierState.TierValue.MaxTolerance],
                    ProjectedZoneEnabled = t.ProjectedZoneEnabled,
                    ProjectedZoneFromTop = t.ProjectedZoneFromTop,
                    ProjectedZoneValue = t.Values[(int)CompositePositionTierState.TierValue.ProjectedZoneValue],
                    NearSideProjectedZoneEnabled = t.NearSideProjectedZoneEnabled,
                    NearSideProjectedZoneValue = t.Values[(int)CompositePositionTierState.TierValue.NearSideProjectedZoneValue],
                    UzTolZoneEnabled = t.UzTolZoneEnabled,
                    UzTolZoneOffset = t.Values[(int)CompositePositionTierState.TierValue.UzTolZoneOffset]
                }, new[] { t.Primary, t.Secondary, t.Tertiary }));
            }
            int step = 1;
            foreach (KeyValuePair<PositionZone, bool[]> tier in tiers)
            {
                if (!NextAnalysis(TierCount, ++step, errs, cfg))
                {
                    return false;
                }
                bool[] enabled = { true, true, true, true, true, true };
                for (int t = 0; t < 3; t++)
                {
                    for (int r = 0; r < 3; r++)
                    {
                        if (tier.Value[t] && nominal.TierRotations[t][r])
                        {
                            enabled[3 + r] = false;
                        }
                    }
                }
                List<RigidFitRow> rows = new List<RigidFitRow>();
                foreach (LocatedFeature lf in features)
                {
                    FitRows(lf, tier.Key, nominal, rows);
                }
                Vec3 centre = FittingKernel.Centroid(features.Select(f => f.Nominal.Point).ToList());
                double[] motion = RigidFit.Solve(rows, centre, enabled);
                foreach (LocatedFeature lf in features)
                {
                    List<Vec3> solved;
                    double zone;
                    double measured = Deviation(lf, tier.Key, nominal, motion, centre, out solved, out zone);
                    AddResult(lf.Feature, measured, zone, lf.EvaluationPoints(tier.Key, DesiredPlaneEvalTech == 1, nominal).Select(actual.FromFrame));
                }
            }
            return true;
        }

        /// <summary>The lower tier tolerance must lie between zero and the upper tier tolerance.</summary>
        internal override unsafe bool Check(GDTStandard std, bool checkSemantics, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            if (!base.Check(std, checkSemantics, errs, cfg))
            {
                return false;
            }
            if (ToleranceLowerTier < 0.0 || ToleranceLowerTier > Tolerance)
            {
                Module1.AddError(errs, "The lower tier tolerance must lie between zero and the upper tier tolerance.");
                return false;
            }
            return true;
        }
    }

    internal partial class ConcentricityState
    {
        internal override bool RequiresDatums
        {
            get { return true; }
        }

        /// <summary>
        /// 2 x the largest distance of the median points of the feature from the datum axis (the
        /// frame's z axis), or from the datum point (the frame's origin) for a spherical zone. The
        /// median points are the mid points of opposed points in each cross section, or with
        /// ActualAxisConcentricity (or without opposed points) the ends of the actual axis.
        /// </summary>
        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            DatumFrame nominal, actual;
            List<LocatedFeature> features;
            if (!BeginEvaluate(errs, cfg, out nominal, out actual, out features))
            {
                return false;
            }
            int member = 0;
            foreach (LocatedFeature lf in features)
            {
                if (!NextAnalysis(features.Count, ++member, errs, cfg))
                {
                    return false;
                }
                List<Vec3> medians = DesiredAxisEvalTech == 1 ? new List<Vec3>() : OpposedMedians(lf.Points, lf.NominalPoints, cfg);
                if (medians.Count == 0)
                {
                    medians = lf.EvaluationPoints(new PositionZone(), false, nominal);
                }
                double measured = 2.0 * medians.Max(m => ZoneType == 1 ? m.Length : new Vec3(m.X, m.Y, 0.0).Length);
                AddResult(lf.Feature, measured, IsMaxTolerance ? Math.Min(Tolerance, MaxTolerance) : Tolerance, medians.Select(actual.FromFrame));
            }
            return true;
        }
    }

    internal partial class SymmetryState
    {
        internal override bool RequiresDatums
        {
            get { return true; }
        }

        /// <summary>
        /// 2 x the largest distance of the median points of the feature from the datum center plane:
        /// the plane through the frame's origin normal to the zone direction (the feature's normal
        /// for a planar feature). The median points are the mid points of opposed points (points
        /// facing opposite ways along the zone direction, nearest across it), or the actual feature's
        /// location with the resolved or actual plane technique or when no opposed points are found
        /// (OpposedPointsNotFound).
        /// </summary>
        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            OpposedPointsNotFound = false;
            DatumFrame nominal, actual;
            List<LocatedFeature> features;
            if (!BeginEvaluate(errs, cfg, out nominal, out actual, out features))
            {
                return false;
            }
            int member = 0;
            foreach (LocatedFeature lf in features)
            {
                if (!NextAnalysis(features.Count, ++member, errs, cfg))
                {
                    return false;
                }
                Vec3? n = InFrame(ZoneDirection, nominal);
                if (!n.HasValue && lf.Nominal.Kind == DatumElementKind.Plane)
                {
                    n = lf.Nominal.Direction;
                }
                if (!n.HasValue)
                {
                    Module1.AddError(errs, "The symmetry needs its zone direction.");
                    Results.Clear();
                    return false;
                }
                bool resolved = lf.Nominal.Kind == DatumElementKind.Plane ? DesiredPlaneEvalTech == 0 : DesiredWidthEvalTech == 1;
                List<Vec3> medians = new List<Vec3>();
                if (!resolved)
                {
                    for (int i = 0; i < lf.Points.Count; i++)
                    {
                        if (lf.Normals[i].Dot(n.Value) <= 0.0) continue;
                        int best = -1;
                        double dist = double.MaxValue;
                        for (int j = 0; j < lf.Points.Count; j++)
                        {
                            Vec3 off = lf.Points[j] - lf.Points[i];
                            double across = (off - n.Value * off.Dot(n.Value)).Length;
                            if (lf.Normals[j].Dot(n.Value) < 0.0 && across < dist)
                            {
                                dist = across;
                                best = j;
                            }
                        }
                        if (best >= 0)
                        {
                            medians.Add((lf.Points[i] + lf.Points[best]) * 0.5);
                        }
                    }
                    OpposedPointsNotFound |= medians.Count == 0;
                }
                if (medians.Count == 0)
                {
                    medians.Add(lf.Actual.Point);
                }
                double measured = 2.0 * medians.Max(m => Math.Abs(m.Dot(n.Value)));
                AddResult(lf.Feature, measured, IsMaxTolerance ? Math.Min(Tolerance, MaxTolerance) : Tolerance, medians.Select(actual.FromFrame));
            }
            return true;
        }

        internal override unsafe bool Check(GDTStandard std, bool checkSemantics, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            if (!base.Check(std, checkSemantics, errs, cfg))
            {
                return false;
            }
            if (IsZoneDirectionRequired() == GDTDirectionVectorSpecification.GDT_VECTOR_REQUIRED && ZoneDirection == null)
            {
                Module1.AddError(errs, "The symmetry needs its zone direction.");
                return false;
            }
            return true;
        }
    }

    internal abstract partial class WithDatumsState
    {
        /// <summary>
        /// Runout about the datum axis (the frame's z axis): the radial distances of the measured
        /// points from it, or their axial positions for a planar (face) feature. Circular runout
        /// keeps the range of each cross section (by the nominal points' axial station, or radius on
        /// a face, about the nominal datum axis) that covers the required angle about the axis
        /// (InvalidCrossSectionFound for the others); total runout the range over all points.
        /// </summary>
        internal unsafe bool EvaluateRunout(bool circular, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            DatumFrame nominal, actual;
            List<LocatedFeature> features;
            if (!BeginEvaluate(errs, cfg, out nominal, out actual, out features))
            {
                return false;
            }
            if (!EstablishesAxis(actual, DatumThresholds.Of(cfg)))
            {
                Module1.AddError(errs, "The datums of the runout do not establish an axis.");
                return false;
            }
            double required = Math.Acos(Math.Max(-1.0, Math.Min(1.0, Module1.ConfigurationOf(cfg).CircularCrossSectionRequiredCoverageAngle)));
            int member = 0;
            foreach (LocatedFeature lf in features)
            {
                if (!NextAnalysis(features.Count, ++member, errs, cfg))
                {
                    return false;
                }
                if (lf.Points.Count == 0)
                {
                    Module1.AddError(errs, "The feature has no measured points to evaluate runout.");
                    Results.Clear();
                    return false;
                }
                bool face = lf.Nominal.Kind == DatumElementKind.Plane;
                Func<Vec3, double> radius = p => new Vec3(p.X, p.Y, 0.0).Length;
                Func<Vec3, double> value = face ? (p => p.Z) : radius;
                List<List<int>> sections = circular ? Sections(lf.NominalPoints, face ? radius : (p => p.Z), cfg) : new List<List<int>> { Enumerable.Range(0, lf.Points.Count).ToList() };
                foreach (List<int> section in sections)
                {
                    if (sections.Count > 1 && EvaluationStopped(errs, cfg))
                    {
                        return false;
                    }
                    if (circular && Coverage(section.Select(i => lf.Points[i]).ToList()) < required - 1e-9)
                    {
                        InvalidCrossSectionFound = true;
                        continue;
                    }
                    double[] v = section.Select(i => value(lf.Points[i])).ToArray();
                    AddResult(lf.Feature, v.Max() - v.Min(), Tolerance, section.Select(i => actual.FromFrame(lf.Points[i])));
                }
            }
            if (Results.Count == 0)
            {
                Module1.AddError(errs, "No cross section of the feature covers the required angle.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when the frame's z axis is a datum axis: a tier's datums give an axis along it (a
        /// cylinder, two points, coaxial features...) and the frame fixes both the axis' location
        /// (tx, ty) and its direction (rx, ry). A plane alone, or planes only, establish none.
        /// </summary>
        private static bool EstablishesAxis(DatumFrame frame, DatumThresholds th)
        {
            if (!frame.Dofs[0] || !frame.Dofs[1] || !frame.Dofs[3] || !frame.Dofs[4])
            {
                return false;
            }
            for (int t = 0; t < frame.TierCount; t++)
            {
                DatumElement e;
                string error;
                if (frame.Members[t].Count > 0 && DatumGeometry.Combine(frame.Members[t].Select(m => m.Value).ToList(), th, out e, out error)
                    && (e.Kind == DatumElementKind.Axis || e.Kind == DatumElementKind.AxisPoint) && th.Parallel(e.Direction, frame.Z))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The angle about the frame's z axis that the points cover (2 pi less the largest gap).</summary>
        private static double Coverage(List<Vec3> pts)
        {
            if (pts.Count < 2)
            {
                return 0.0;
            }
            double[] a = pts.Select(p => Math.Atan2(p.Y, p.X)).OrderBy(x => x).ToArray();
            double gap = 2.0 * Math.PI - (a[a.Length - 1] - a[0]);
            for (int i = 1; i < a.Length; i++)
            {
                gap = Math.Max(gap, a[i] - a[i - 1]);
            }
            return 2.0 * Math.PI - gap;
        }
    }
    /// <summary>State of a position tolerance (CGDTPosition, IGDTPosition).</summary>
    internal partial class PositionState : WithDatumsState
    {
        internal int ZoneType;
        internal int DesiredPlaneEvalTech;
        internal int DesiredMCMTech;
        internal bool UzTolZoneEnabled;
        internal double UzTolZoneOffset;
        internal double[] OverrideCylindricalZoneVector;

        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_POSITION_C; }
        }

        /// <summary>
        /// A planar zone (planar, radial planar, slot width/length/square) needs its direction, except
        /// for a planar feature whose normal gives it.
        /// </summary>
        internal override GDTDirectionVectorSpecification IsPlanarZoneVectorRequired()
        {
            switch (ZoneType)
            {
                case 1:
                case 4:
                case 6:
                case 7:
                case 8:
                    return FeatureIsPlanar ? GDTDirectionVectorSpecification.GDT_VECTOR_NOT_REQUIRED : GDTDirectionVectorSpecification.GDT_VECTOR_REQUIRED;
                default:
                    return GDTDirectionVectorSpecification.GDT_VECTOR_NOT_REQUIRED;
            }
        }
    }

    /// <summary>State of a composite position tolerance: the upper tier is the position, plus the lower tiers.</summary>
    internal partial class CompositePositionState : PositionState
    {
        internal enum LowerTierFlag
        {
            PrimaryInLowerTier = 0,
            SecondaryInLowerTier,
            TertiaryInLowerTier,
            IsMaxToleranceLowerTier,
            ProjectedZoneEnabledLowerTier,
            ProjectedZoneFromTopLowerTier,
            IsStatisticalLowerTier,
            IsTangentPlaneLowerTier,
            UzTolZoneEnabledLowerTier,
            Count
        }

        internal readonly bool[] LowerTierFlags = new bool[(int)LowerTierFlag.Count];
        internal int ModifierLowerTier;
        internal double ProjectedZoneValueLowerTier;
        internal double MaxToleranceLowerTier;
        internal double UzTolZoneOffsetLowerTier;
        internal bool NearSideProjectedZoneEnabledLowerTier;
        internal double NearSideProjectedZoneValueLowerTier;
        internal readonly List<CompositePositionTierState> SubsequentTiers = new List<CompositePositionTierState>();

        internal CompositePositionState()
        {
            LowerTierFlags[(int)LowerTierFlag.ProjectedZoneFromTopLowerTier] = true;
        }

        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_COMPOSITE_POSITION_C; }
        }

    }

    /// <summary>State of one subsequent lower tier of a composite position.</summary>
    internal sealed class CompositePositionTierState : NativeState
    {
        internal enum TierFlag
        {
            Primary,
            Secondary,
            Tertiary,
            IsMaxTolerance,
            ProjectedZoneEnabled,
            ProjectedZoneFromTop,
            IsStatistical,
            IsTangentPlane,
            UzTolZoneEnabled,
            NearSideProjectedZoneEnabled
        }

        internal enum TierValue
        {
            Tolerance = 0,
            ProjectedZoneValue,
            MaxTolerance,
            UzTolZoneOffset,
            NearSideProjectedZoneValue,
            Count
        }

        internal bool Primary;
        internal bool Secondary;
        internal bool Tertiary;
        internal bool IsMaxTolerance;
        internal bool ProjectedZoneEnabled;
        internal bool ProjectedZoneFromTop = true;
        internal bool IsStatistical;
        internal bool IsTangentPlane;
        internal bool UzTolZoneEnabled;
        internal bool NearSideProjectedZoneEnabled;
        internal int Modifier;
        internal readonly double[] Values = new double[(int)TierValue.Count];
    }

    /// <summary>State of a concentricity tolerance.</summary>
    internal partial class ConcentricityState : WithDatumsState
    {
        internal int ZoneType;
        internal int DesiredAxisEvalTech;

        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_CONCENTRICITY_C; }
        }

    }

    /// <summary>State of a symmetry tolerance.</summary>
    internal partial class SymmetryState : WithDatumsState
    {
        internal int DesiredPlaneEvalTech;
        internal int DesiredWidthEvalTech;
        internal bool OpposedPointsNotFound;
        internal double[] ZoneDirection;

        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_CENTRAL_SYMMETRY_C; }
        }


        /// <summary>
        /// The zone direction is given by a planar feature (plane, width); other features need it.
        /// </summary>
        internal GDTDirectionVectorSpecification IsZoneDirectionRequired()
        {
            return FeatureIsPlanar ? GDTDirectionVectorSpecification.GDT_VECTOR_NOT_REQUIRED : GDTDirectionVectorSpecification.GDT_VECTOR_REQUIRED;
        }
    }

    /// <summary>State of a circular runout tolerance.</summary>
    internal partial class CircularRunoutState : WithDatumsState
    {
        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_CIRCULAR_RUNOUT_C; }
        }

        internal override bool RequiresDatums
        {
            get { return true; }
        }

        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return EvaluateRunout(true, errs, cfg);
        }
    }

    /// <summary>State of a total runout tolerance.</summary>
    internal partial class TotalRunoutState : WithDatumsState
    {
        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_TOTAL_RUNOUT_C; }
        }

        internal override bool RequiresDatums
        {
            get { return true; }
        }

        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return EvaluateRunout(false, errs, cfg);
        }
    }
}

internal partial class Module1
{
    /// <summary>Copies a stored vector or point (null when not set) into i, j, k; false when not set.</summary>
    internal static bool ReadVector(double[] v, out double i, out double j, out double k)
    {
        if (v == null)
        {
            i = j = k = 0.0;
            return false;
        }
        i = v[0];
        j = v[1];
        k = v[2];
        return true;
    }

    internal static unsafe bool IsTangentPlane(GDTAnalysis.IGDTGeometricTolerance* p)
    {
        return p->GetIsoFlag(GDTAnalysis.GDTIsoFlag.TangentPlane);
    }

    internal static unsafe bool IsoOrientationOnly(GDTAnalysis.IGDTGeometricTolerance* p)
    {
        return p->GetIsoFlag(GDTAnalysis.GDTIsoFlag.OrientationOnly);
    }

    internal static unsafe GDTAnalysis.CGDTPosition* CGDTPosition_Construct(GDTAnalysis.CGDTPosition* p)
    {
        return AttachState(p, new GDTAnalysis.PositionState());
    }

    internal static unsafe GDTAnalysis.GDTDirectionVectorSpecification CGDTPosition_IsPlanarZoneVectorRequired(GDTAnalysis.CGDTPosition* p)
    {
        return GetState<GDTAnalysis.GeometricToleranceState>(p).IsPlanarZoneVectorRequired();
    }

    internal static unsafe bool IGDTPosition_ProjectedZoneEnabled(GDTAnalysis.IGDTPosition* p)
    {
        return GetState<GDTAnalysis.WithDatumsState>(p).ProjectedZoneEnabled;
    }

    internal static unsafe bool IGDTPosition_ProjectedZoneFromTop(GDTAnalysis.IGDTPosition* p)
    {
        return GetState<GDTAnalysis.WithDatumsState>(p).ProjectedZoneFromTop;
    }

    internal static unsafe bool IGDTPosition_IsMaxTolerance(GDTAnalysis.IGDTPosition* p)
    {
        return GetState<GDTAnalysis.WithDatumsState>(p).IsMaxTolerance;
    }

    internal static unsafe bool IGDTPosition_InvalidCrossSectionFound(GDTAnalysis.IGDTPosition* p)
    {
        return GetState<GDTAnalysis.WithDatumsState>(p).InvalidCrossSectionFound;
    }

    internal static unsafe bool IGDTPosition_UzTolZoneEnabled(GDTAnalysis.IGDTPosition* p)
    {
        return GetState<GDTAnalysis.PositionState>(p).UzTolZoneEnabled;
    }

    /// <summary>Constructs a composite position in place.</summary>
    internal static unsafe GDTAnalysis.CGDTCompositePosition* ConstructCompositePosition(GDTAnalysis.CGDTCompositePosition* p)
    {
        return AttachState(p, new GDTAnalysis.CompositePositionState());
    }

    private static unsafe bool LowerTierFlag(GDTAnalysis.IGDTCompositePosition* p, GDTAnalysis.CompositePositionState.LowerTierFlag which)
    {
        return GetState<GDTAnalysis.CompositePositionState>(p).LowerTierFlags[(int)which];
    }

    /// <summary>TertiaryInLowerTier.</summary>
    internal static unsafe bool IGDTCompositePosition_TertiaryInLowerTier(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.TertiaryInLowerTier);
    }

    /// <summary>SecondaryInLowerTier.</summary>
    internal static unsafe bool IGDTCompositePosition_SecondaryInLowerTier(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.SecondaryInLowerTier);
    }

    /// <summary>PrimaryInLowerTier.</summary>
    internal static unsafe bool IGDTCompositePosition_PrimaryInLowerTier(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.PrimaryInLowerTier);
    }

    /// <summary>IsTangentPlaneLowerTier.</summary>
    internal static unsafe bool IGDTCompositePosition_IsTangentPlaneLowerTier(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.IsTangentPlaneLowerTier);
    }

    /// <summary>UzTolZoneEnabledLowerTier.</summary>
    internal static unsafe bool IGDTCompositePosition_UzTolZoneEnabledLowerTier(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.UzTolZoneEnabledLowerTier);
    }

    /// <summary>IsStatisticalLowerTier.</summary>
    internal static unsafe bool IGDTCompositePosition_IsStatisticalLowerTier(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.IsStatisticalLowerTier);
    }

    /// <summary>IsMaxToleranceLowerTier.</summary>
    internal static unsafe bool IGDTCompositePosition_IsMaxToleranceLowerTier(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.IsMaxToleranceLowerTier);
    }

    /// <summary>ProjectedZoneFromTopLowerTier.</summary>
    internal static unsafe bool IGDTCompositePosition_ProjectedZoneFromTopLowerTier(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.ProjectedZoneFromTopLowerTier);
    }

    /// <summary>ProjectedZoneEnabledLowerTier.</summary>
    internal static unsafe bool IGDTCompositePosition_ProjectedZoneEnabledLowerTier(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.ProjectedZoneEnabledLowerTier);
    }

    /// <summary>IsPlanarZoneVectorRequired of a composite position.</summary>
    internal static unsafe GDTAnalysis.GDTDirectionVectorSpecification IsPlanarZoneVectorRequired(GDTAnalysis.CGDTCompositePosition* p)
    {
        return GetState<GDTAnalysis.GeometricToleranceState>(p).IsPlanarZoneVectorRequired();
    }

    internal static unsafe GDTAnalysis.CGDTConcentricity* ConstructConcentricity(GDTAnalysis.CGDTConcentricity* p)
    {
        return AttachState(p, new GDTAnalysis.ConcentricityState());
    }

    internal static unsafe GDTAnalysis.CGDTSymmetry* ConstructSymmetry(GDTAnalysis.CGDTSymmetry* p)
    {
        return AttachState(p, new GDTAnalysis.SymmetryState());
    }

    internal static unsafe bool SymmetryOpposedPointsNotFound(GDTAnalysis.IGDTSymmetry* p)
    {
        return GetState<GDTAnalysis.SymmetryState>(p).OpposedPointsNotFound;
    }

    internal static unsafe bool SymmetryIsMaxTolerance(GDTAnalysis.IGDTSymmetry* p)
    {
        return GetState<GDTAnalysis.WithDatumsState>(p).IsMaxTolerance;
    }

    internal static unsafe GDTAnalysis.GDTDirectionVectorSpecification SymmetryZoneDirectionRequired(GDTAnalysis.CGDTSymmetry* p)
    {
        return GetState<GDTAnalysis.SymmetryState>(p).IsZoneDirectionRequired();
    }

    internal static unsafe GDTAnalysis.CGDTCircularRunout* ConstructCircularRunout(GDTAnalysis.CGDTCircularRunout* p)
    {
        return AttachState(p, new GDTAnalysis.CircularRunoutState());
    }

    internal static unsafe GDTAnalysis.CGDTTotalRunout* ConstructTotalRunout(GDTAnalysis.CGDTTotalRunout* p)
    {
        return AttachState(p, new GDTAnalysis.TotalRunoutState());
    }
}
