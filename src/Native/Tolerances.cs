// C# replacement of the native core (namespace GDTAnalysis): the annotation base interfaces that the
// tolerances share (IGDTAnnotation additions, IGDTGeometricTolerance, IGDTWithDatums) and the
// geometric tolerances that refer to datums by location or runout (position, composite position,
// concentricity, symmetry, circular and total runout).
//
// Each native struct holds only the GCHandle of its state (see Memory.cs). The state classes mirror
// the C++ hierarchy AnnotationState -> GeometricToleranceState -> WithDatumsState -> PositionState ...
// Getters and setters store their values in the state; Evaluate is the compute entry point whose
// mathematics a later issue (#8) supplies.
using System;
using System.Collections.Generic;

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
            double[] values = State.Results[index].Values;
            return which < values.Length ? values[which] : 0.0;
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

        /// <summary>The identifier the feature must be valid for (null: any feature).</summary>
        internal virtual GDTIdentifier? Identifier
        {
            get { return null; }
        }

        internal override unsafe bool Check(GDTStandard std, bool checkSemantics, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            if (Feature == null)
            {
                Module1.AddError(errs, "The tolerance has no feature.");
                return false;
            }
            if (Identifier.HasValue && !Feature.IsValidFor(Identifier.Value))
            {
                Module1.AddError(errs, "The feature is not valid for this tolerance.");
                return false;
            }
            return true;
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

        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#8");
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

        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#8");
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

        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#8");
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

        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#8");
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

        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#8");
        }
    }

    /// <summary>State of a total runout tolerance.</summary>
    internal partial class TotalRunoutState : WithDatumsState
    {
        internal override GDTIdentifier? Identifier
        {
            get { return GDTIdentifier.GDT_TOTAL_RUNOUT_C; }
        }

        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#8");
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
    internal static unsafe GDTAnalysis.CGDTCompositePosition* lgi(GDTAnalysis.CGDTCompositePosition* p)
    {
        return AttachState(p, new GDTAnalysis.CompositePositionState());
    }

    private static unsafe bool LowerTierFlag(GDTAnalysis.IGDTCompositePosition* p, GDTAnalysis.CompositePositionState.LowerTierFlag which)
    {
        return GetState<GDTAnalysis.CompositePositionState>(p).LowerTierFlags[(int)which];
    }

    /// <summary>TertiaryInLowerTier.</summary>
    internal static unsafe bool lhe(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.TertiaryInLowerTier);
    }

    /// <summary>SecondaryInLowerTier.</summary>
    internal static unsafe bool lhf(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.SecondaryInLowerTier);
    }

    /// <summary>PrimaryInLowerTier.</summary>
    internal static unsafe bool lhg(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.PrimaryInLowerTier);
    }

    /// <summary>IsTangentPlaneLowerTier.</summary>
    internal static unsafe bool lhh(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.IsTangentPlaneLowerTier);
    }

    /// <summary>UzTolZoneEnabledLowerTier.</summary>
    internal static unsafe bool lhi(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.UzTolZoneEnabledLowerTier);
    }

    /// <summary>IsStatisticalLowerTier.</summary>
    internal static unsafe bool lhl(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.IsStatisticalLowerTier);
    }

    /// <summary>IsMaxToleranceLowerTier.</summary>
    internal static unsafe bool lhn(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.IsMaxToleranceLowerTier);
    }

    /// <summary>ProjectedZoneFromTopLowerTier.</summary>
    internal static unsafe bool lhp(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.ProjectedZoneFromTopLowerTier);
    }

    /// <summary>ProjectedZoneEnabledLowerTier.</summary>
    internal static unsafe bool lhq(GDTAnalysis.IGDTCompositePosition* p)
    {
        return LowerTierFlag(p, GDTAnalysis.CompositePositionState.LowerTierFlag.ProjectedZoneEnabledLowerTier);
    }

    /// <summary>IsPlanarZoneVectorRequired of a composite position.</summary>
    internal static unsafe GDTAnalysis.GDTDirectionVectorSpecification lhx(GDTAnalysis.CGDTCompositePosition* p)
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
