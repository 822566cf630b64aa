// C# replacement of the native core (namespace GDTAnalysis): datums, datum targets, common datum
// groups, the datum reference frame of the tolerances with datums, RPS alignment and the
// simultaneous evaluator.
//
// Each native struct holds only the GCHandle of its state (see Memory.cs). A datum's state holds its
// feature's state (AnnotationState.Feature) and its targets' states; a tolerance with datums holds
// the states of its primary, secondary and tertiary datums. The datum reference frame, RPS and
// simultaneous evaluation are the compute entry points whose mathematics a later issue (#7) supplies.
using System;
using System.Collections.Generic;

namespace GDTAnalysis
{
    public unsafe partial struct CGDTDatum
    {
        public IntPtr m_state;

        private DatumState State
        {
            get { return Module1.GetState<DatumState>(m_state); }
        }

        public string DatumIdentifier
        {
            get { return State.DatumIdentifier; }
            set { State.DatumIdentifier = value ?? string.Empty; }
        }

        /// <summary>Hands the datum targets (their states, in order) to the datum.</summary>
        internal void SetTargets(List<DatumTargetState> targets)
        {
            State.Targets.Clear();
            State.Targets.AddRange(targets);
        }
    }

    /// <summary>
    /// A datum target. Its block (120 bytes) begins with the CMyString of its identifier, so the
    /// handle at offset 0 is released through DestroyNativeString.
    /// </summary>
    public unsafe partial struct CDatumTarget
    {
        public IntPtr m_state;

        private DatumTargetState State
        {
            get { return Module1.GetState<DatumTargetState>(m_state); }
        }

        public string TargetIdentifier
        {
            get { return State.TargetIdentifier; }
            set { State.TargetIdentifier = value ?? string.Empty; }
        }

        /// <summary>Same numbers as GdtDatumTarget.GdtDatumTargetAreaType.</summary>
        public void SetAreaType(int value) { State.AreaType = value; }

        public void SetCircularAreaDiameter(double value) { State.CircularAreaDiameter = value; }

        public void SetRectangularAreaLength(double value) { State.RectangularAreaLength = value; }

        public void SetRectangularAreaWidth(double value) { State.RectangularAreaWidth = value; }

        public void SetSquareAreaLength(double value) { State.SquareAreaLength = value; }

        public void SetIsMovable(bool value) { State.IsMovable = value; }

        public void SetIsSuppressed(bool value) { State.IsSuppressed = value; }

        public void SetUserAttribute(int value) { State.UserAttribute = value; }
    }

    /// <summary>A group of datums that act together as one common datum (A-B).</summary>
    public unsafe partial struct CCommonDatumGroup
    {
        public IntPtr m_state;
    }

    public unsafe partial struct ISimultaneousEvaluator
    {
        public IntPtr m_state;
    }

    public unsafe partial struct CSimultaneousEvaluator
    {
        public IntPtr m_state;
    }

    public unsafe partial struct IGDTWithDatums
    {
        /// <summary>
        /// Hands the datums of one tier (0 primary, 1 secondary, 2 tertiary) to the tolerance: the
        /// datums' states and the common datum groups, each a list of datum states.
        /// </summary>
        internal void SetDatums(int tier, List<DatumState> datums, List<CommonDatumGroupState> commonGroups)
        {
            DatumReferenceState reference = State.Datums[tier];
            reference.Datums.Clear();
            reference.Datums.AddRange(datums);
            reference.CommonGroups.Clear();
            reference.CommonGroups.AddRange(commonGroups);
        }

        /// <summary>The nominal DOFs tx, ty, tz, rx, ry, rz of the datum combination.</summary>
        public void NominalDOFs(GDTStandard std, bool* dofs)
        {
            State.NominalDOFs(std, dofs);
        }

        /// <summary>The actual DOFs tx, ty, tz, rx, ry, rz of the datum combination.</summary>
        public void ActualDOFs(GDTStandard std, bool* dofs, bool* dofsLimited)
        {
            State.ActualDOFs(std, dofs, dofsLimited);
        }

        /// <summary>The allowed shift (x, y, z) along direction by the datum modifiers.</summary>
        public void DOFLimits(GDTStandard std, double* direction, double* axisVector, double* planeVector, double* transform, double* shift)
        {
            State.DOFLimits(std, direction, axisVector, planeVector, transform, shift);
        }

        /// <summary>
        /// Verifies the datums and returns the nominal or actual datum transform (rotation rows, then
        /// x, y, z); false when the datums are not valid.
        /// </summary>
        public bool VerifyDatums(GDTActualNominal which, GDTStandard std, double* transform, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            return State.VerifyDatums(which, std, transform, errs, cfg);
        }

        /// <summary>
        /// Verifies the actual datums with the DOFs limited by the datum zones; the zones receive the
        /// feature deviations used.
        /// </summary>
        internal bool VerifyActualDatumsLimitedDOF(GDTStandard std, bool* datumsFit, double* transform, List<KeyValuePair<FeatureState, double>> zones, CCommandConfiguration* cfg)
        {
            return State.VerifyActualDatumsLimitedDOF(std, datumsFit, transform, zones, cfg);
        }

        /// <summary>The datum table number and whether the tertiary datum is parallel.</summary>
        public void GetDatumClassInfo(GDTStandard std, int* datumTable, bool* tertiaryParallel)
        {
            State.GetDatumClassInfo(std, datumTable, tertiaryParallel);
        }
    }

    /// <summary>State of a datum annotation (CGDTDatum): its identifier and targets.</summary>
    internal partial class DatumState : AnnotationState
    {
        internal string DatumIdentifier = string.Empty;
        internal readonly List<DatumTargetState> Targets = new List<DatumTargetState>();

        internal override unsafe bool Evaluate(GDTStandard std, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#7");
        }

        internal override unsafe bool Check(GDTStandard std, bool checkSemantics, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            if (Feature == null)
            {
                Module1.AddError(errs, "The datum has no feature.");
                return false;
            }
            if (!Feature.IsValidFor(GDTIdentifier.GDT_DATUM_C))
            {
                Module1.AddError(errs, "The feature is not valid for a datum.");
                return false;
            }
            return true;
        }
    }

    /// <summary>State of a datum target (CDatumTarget).</summary>
    internal sealed class DatumTargetState : NativeState
    {
        internal string TargetIdentifier = string.Empty;
        internal int AreaType;
        internal double CircularAreaDiameter;
        internal double RectangularAreaLength;
        internal double RectangularAreaWidth;
        internal double SquareAreaLength;
        internal bool IsMovable;
        internal bool IsSuppressed;
        internal int UserAttribute;
    }

    /// <summary>State of a common datum group (CCommonDatumGroup): the datums acting together.</summary>
    internal sealed class CommonDatumGroupState : NativeState
    {
        internal readonly List<DatumState> Datums = new List<DatumState>();
    }

    /// <summary>The datums of one tier of a datum reference frame.</summary>
    internal sealed class DatumReferenceState
    {
        internal readonly List<DatumState> Datums = new List<DatumState>();
        internal readonly List<CommonDatumGroupState> CommonGroups = new List<CommonDatumGroupState>();

        internal bool IsEmpty
        {
            get { return Datums.Count == 0 && CommonGroups.Count == 0; }
        }
    }

    internal abstract partial class WithDatumsState
    {
        internal virtual unsafe void NominalDOFs(GDTStandard std, bool* dofs)
        {
            throw new NotImplementedException("#7");
        }

        internal virtual unsafe void ActualDOFs(GDTStandard std, bool* dofs, bool* dofsLimited)
        {
            throw new NotImplementedException("#7");
        }

        internal virtual unsafe void DOFLimits(GDTStandard std, double* direction, double* axisVector, double* planeVector, double* transform, double* shift)
        {
            throw new NotImplementedException("#7");
        }

        internal virtual unsafe bool VerifyDatums(GDTActualNominal which, GDTStandard std, double* transform, CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#7");
        }

        internal virtual unsafe bool VerifyActualDatumsLimitedDOF(GDTStandard std, bool* datumsFit, double* transform, List<KeyValuePair<FeatureState, double>> zones, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#7");
        }

        internal virtual unsafe void GetDatumClassInfo(GDTStandard std, int* datumTable, bool* tertiaryParallel)
        {
            throw new NotImplementedException("#7");
        }
    }

    /// <summary>State of the simultaneous evaluator: the tolerances evaluated together.</summary>
    internal sealed class SimultaneousEvaluatorState : NativeState
    {
        internal readonly List<AnnotationState> Annotations = new List<AnnotationState>();

        internal unsafe bool Evaluate(CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            throw new NotImplementedException("#7");
        }

        /// <summary>Checks every tolerance of the group; false when one of them fails.</summary>
        internal unsafe bool Check(CCommandErrorQueue* errs, CCommandConfiguration* cfg)
        {
            bool ok = true;
            foreach (AnnotationState annotation in Annotations)
            {
                if (!annotation.Check(GDTStandard.GDT_ANY, false, errs, cfg))
                {
                    ok = false;
                }
            }
            return ok;
        }
    }
}

internal partial class Module1
{
    internal static unsafe GDTAnalysis.CGDTDatum* ConstructCGDTDatum(GDTAnalysis.CGDTDatum* p)
    {
        return AttachState(p, new GDTAnalysis.DatumState());
    }

    /// <summary>Constructs a datum target in place.</summary>
    internal static unsafe GDTAnalysis.CDatumTarget* lpo(GDTAnalysis.CDatumTarget* p)
    {
        return AttachState(p, new GDTAnalysis.DatumTargetState());
    }

    private static unsafe GDTAnalysis.DatumTargetState DatumTargetOf(GDTAnalysis.CDatumTarget* p)
    {
        return GetState<GDTAnalysis.DatumTargetState>(p);
    }

    /// <summary>IsSuppressed of a datum target.</summary>
    internal static unsafe bool lpk(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).IsSuppressed;
    }

    /// <summary>UserAttribute of a datum target.</summary>
    internal static unsafe int lpp(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).UserAttribute;
    }

    /// <summary>SquareAreaLength of a datum target.</summary>
    internal static unsafe double lpq(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).SquareAreaLength;
    }

    /// <summary>RectangularAreaWidth of a datum target.</summary>
    internal static unsafe double lpr(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).RectangularAreaWidth;
    }

    /// <summary>RectangularAreaLength of a datum target.</summary>
    internal static unsafe double lps(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).RectangularAreaLength;
    }

    /// <summary>CircularAreaDiameter of a datum target.</summary>
    internal static unsafe double lpt(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).CircularAreaDiameter;
    }

    /// <summary>IsMovable of a datum target.</summary>
    internal static unsafe bool lpu(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).IsMovable;
    }

    /// <summary>AreaType of a datum target.</summary>
    internal static unsafe int lpv(GDTAnalysis.CDatumTarget* p)
    {
        return DatumTargetOf(p).AreaType;
    }

    /// <summary>The destructor of a common datum group.</summary>
    internal static unsafe void kny(GDTAnalysis.CCommonDatumGroup* p)
    {
        DestroyState(p);
    }

    internal static unsafe GDTAnalysis.CSimultaneousEvaluator* ConstructSimultaneousEvaluator(GDTAnalysis.CSimultaneousEvaluator* p)
    {
        return AttachState(p, new GDTAnalysis.SimultaneousEvaluatorState());
    }

    internal static unsafe bool EvaluateSimultaneous(GDTAnalysis.ISimultaneousEvaluator* p, GDTAnalysis.CCommandErrorQueue* errs, GDTAnalysis.CCommandConfiguration* cfg)
    {
        return GetState<GDTAnalysis.SimultaneousEvaluatorState>(p).Evaluate(errs, cfg);
    }

    internal static unsafe bool CheckSimultaneous(GDTAnalysis.ISimultaneousEvaluator* p, GDTAnalysis.CCommandErrorQueue* errs, GDTAnalysis.CCommandConfiguration* cfg)
    {
        return GetState<GDTAnalysis.SimultaneousEvaluatorState>(p).Check(errs, cfg);
    }

    /// <summary>
    /// RPS alignment: finds the transform (rotation rows, then x, y, z; it holds the starting
    /// transform on entry) that brings the actual points onto the nominal points along the nominal
    /// vectors, moving only in the enabled DOFs (tx, ty, tz, rx, ry, rz). Each constraint gives its
    /// nominal point, nominal vector, actual point and nominal coordinates (3 numbers each) and its
    /// type (RpsConstraint.RpsConstraintType).
    /// </summary>
    internal static unsafe bool RpsOptimization(GDTAnalysis.GDTActualNominal which, double[] nomPoints, double[] nomVectors, double[] actPoints, double[] nomCoordinates, int[] types, double* transform, bool* enabled, double* residual, GDTAnalysis.CCommandErrorQueue* errs)
    {
        throw new NotImplementedException("#7");
    }
}
