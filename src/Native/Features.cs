// C# replacement of the native core (namespace GDTAnalysis): the feature base (IGDTFeature storage of
// probe points, compensated points, the external point source and sub-features), the simple shape
// features IGDTSimple<Shape> with their nominal and actual geometry, and the support records
// CProbePoint, CCompPt, CCadReference and CTriangleIndexes.
//
// CProbePoint, CCompPt and CTriangleIndexes have no virtual behaviour and the managed code frees them
// with a plain delete, so they keep their numbers inside their block like the geometry records (a
// GCHandle there would never be freed). CCadReference holds strings and is released through
// Module1.ReleaseObject, so it has a state.
//
// Probe compensation: a probe point is the centre of the probe ruby; its actual normal is the surface
// normal, pointing out of the material towards the probe centre. The compensated point is the centre
// moved by the ruby radius along that normal, onto the surface: comp = centre - radius * normal.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace GDTAnalysis
{
    // ---- support records ----------------------------------------------------------------------

    /// <summary>
    /// A probe point (136 bytes): actual centre and normal, nominal point and normal, ruby radius.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 136)]
    public unsafe partial struct CProbePoint
    {
        public CPoint ActPoint;
        public CVector ActNormal;
        public CPoint NomPoint;
        public CVector NomNormal;
        public double Radius;
    }

    /// <summary>
    /// A compensated point (144 bytes): actual point and normal, nominal point and normal.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 144)]
    public unsafe partial struct CCompPt
    {
        public CPoint ActPoint;
        public CUnitVector ActNormal;
        public CPoint NomPoint;
        public CUnitVector NomNormal;
    }

    /// <summary>
    /// The three vertex indexes of a triangle.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public unsafe partial struct CTriangleIndexes
    {
        public long Header;
        public int Index1;
        public int Index2;
        public int Index3;

        /// <summary>Allocates and constructs a triangle (0, 0, 0).</summary>
        public static CTriangleIndexes* @new()
        {
            return (CTriangleIndexes*)Module1.@new((ulong)sizeof(CTriangleIndexes));
        }

        public void SetIndexes(int index1, int index2, int index3)
        {
            Index1 = index1;
            Index2 = index2;
            Index3 = index3;
        }
    }

    /// <summary>
    /// A CAD reference (72 bytes): the CAD identifier and file of an object.
    /// </summary>
    public unsafe partial struct CCadReference
    {
        public IntPtr m_state;

        private CadReferenceState State
        {
            get { return Module1.GetState<CadReferenceState>(m_state); }
        }

        public string GetCadIdentifier() { return State.CadIdentifier; }

        public void SetCadIdentifier(string value) { State.CadIdentifier = value ?? string.Empty; }

        public string GetCadFile() { return State.CadFile; }

        public void SetCadFile(string value) { State.CadFile = value ?? string.Empty; }
    }

    internal sealed class CadReferenceState : NativeState
    {
        internal string CadIdentifier = string.Empty;
        internal string CadFile = string.Empty;
    }

    // ---- points as the feature stores them ----------------------------------------------------

    /// <summary>A probe point held by a feature.</summary>
    internal struct ProbePointData
    {
        internal Vec3 ActPoint;
        internal Vec3 ActNormal;
        internal Vec3 NomPoint;
        internal Vec3 NomNormal;
        internal double Radius;

        /// <summary>The compensated point: the centre moved by the radius onto the surface.</summary>
        internal CompPointData Compensate()
        {
            Vec3 n = ActNormal.Normalized();
            return new CompPointData
            {
                ActPoint = ActPoint - n * Radius,
                ActNormal = n,
                NomPoint = NomPoint,
                NomNormal = NomNormal.Normalized(),
                HasNominal = NomNormal.Length > 0.0
            };
        }
    }

    /// <summary>A compensated point held by a feature.</summary>
    internal struct CompPointData
    {
        internal Vec3 ActPoint;
        internal Vec3 ActNormal;
        internal Vec3 NomPoint;
        internal Vec3 NomNormal;
        internal bool HasNominal;
    }

    /// <summary>A sub-feature of a construction and which of its geometries is used.</summary>
    internal struct AppliedFeatureData
    {
        internal FeatureState Feature;
        internal GDTActualNominal Which;
    }

    // ---- external point source ----------------------------------------------------------------

    /// <summary>
    /// Native interface of a source that holds probe and compensated points outside the feature.
    /// </summary>
    public unsafe partial struct IProbeAndCompPointExternalSource
    {
        public IntPtr m_state;
    }

    /// <summary>
    /// The native source that forwards to a managed IGdtProbeAndCompPointExternalSource (16 bytes).
    /// </summary>
    public unsafe partial struct MeasureDataExternalSource
    {
        public IntPtr m_state;
    }

    /// <summary>State of an IProbeAndCompPointExternalSource.</summary>
    internal abstract class ExternalSourceState : NativeState
    {
        internal abstract int Count();
        internal abstract Vec3 GetActPoint(int index);
        internal abstract void PutActPoint(int index, Vec3 value);
        internal abstract Vec3 GetActNormal(int index);
        internal abstract void PutActNormal(int index, Vec3 value);
        internal abstract bool GetNomPointVector(int index, out Vec3 point, out Vec3 vector);
        internal abstract CompPointData GetCompPoint(int index);
        internal abstract double GetRubyRadius(int index);
        internal abstract bool IsCompensated { get; set; }

        /// <summary>The probe point at index, as the source holds it.</summary>
        internal ProbePointData GetProbePoint(int index)
        {
            ProbePointData p = new ProbePointData();
            p.ActPoint = GetActPoint(index);
            p.ActNormal = GetActNormal(index);
            Vec3 np, nv;
            if (GetNomPointVector(index, out np, out nv))
            {
                p.NomPoint = np;
                p.NomNormal = nv;
            }
            p.Radius = GetRubyRadius(index);
            return p;
        }

        /// <summary>
        /// Compensates the points once: writes the compensated points and their unit normals back
        /// to the source, then tells it that its points are compensated.
        /// </summary>
        internal void EnsureCompensated()
        {
            if (IsCompensated)
            {
                return;
            }
            int n = Count();
            for (int i = 0; i < n; i++)
            {
                CompPointData c = GetProbePoint(i).Compensate();
                PutActPoint(i, c.ActPoint);
                PutActNormal(i, c.ActNormal);
            }
            IsCompensated = true;
        }
    }

    /// <summary>State of a MeasureDataExternalSource: forwards to the managed source.</summary>
    internal sealed class MeasureDataExternalSourceState : ExternalSourceState
    {
        internal MidaVex.GdtAnalysis.IGdtProbeAndCompPointExternalSource Source;

        internal override int Count() { return Source.Count(); }

        internal override Vec3 GetActPoint(int index)
        {
            double x = 0, y = 0, z = 0;
            Source.get_ActPoint(index, ref x, ref y, ref z);
            return new Vec3(x, y, z);
        }

        internal override void PutActPoint(int index, Vec3 value)
        {
            double x = value.X, y = value.Y, z = value.Z;
            Source.put_ActPoint(index, ref x, ref y, ref z);
        }

        internal override Vec3 GetActNormal(int index)
        {
            double i = 0, j = 0, k = 0;
            Source.get_ActNormal(index, ref i, ref j, ref k);
            return new Vec3(i, j, k);
        }

        internal override void PutActNormal(int index, Vec3 value)
        {
            double i = value.X, j = value.Y, k = value.Z;
            Source.put_ActNormal(index, ref i, ref j, ref k);
        }

        internal override bool GetNomPointVector(int index, out Vec3 point, out Vec3 vector)
        {
            double x = 0, y = 0, z = 0, i = 0, j = 0, k = 0;
            bool known = Source.get_NomPointVector(index, ref x, ref y, ref z, ref i, ref j, ref k);
            point = new Vec3(x, y, z);
            vector = new Vec3(i, j, k);
            return known;
        }

        internal override CompPointData GetCompPoint(int index)
        {
            double ax = 0, ay = 0, az = 0, ai = 0, aj = 0, ak = 0, nx = 0, ny = 0, nz = 0, ni = 0, nj = 0, nk = 0;
            bool hasNominals = false;
            Source.get_CompPointDoubles(index, ref ax, ref ay, ref az, ref ai, ref aj, ref ak, ref nx, ref ny, ref nz, ref ni, ref nj, ref nk, ref hasNominals);
            return new CompPointData
            {
                ActPoint = new Vec3(ax, ay, az),
                ActNormal = new Vec3(ai, aj, ak).Normalized(),
                NomPoint = new Vec3(nx, ny, nz),
                NomNormal = new Vec3(ni, nj, nk).Normalized(),
                HasNominal = hasNominals
            };
        }

        internal override double GetRubyRadius(int index) { return Source.get_RubyRadius(index); }

        internal override bool IsCompensated
        {
            get { return Source.get_IsCompensated(); }
            set { Source.put_IsCompensated(value); }
        }
    }

    // ---- the feature base ---------------------------------------------------------------------

    public unsafe partial struct IGDTObject
    {
        public void nativeSetSuppressed(bool value)
        {
            ObjectState s = Module1.GetState<ObjectState>(m_state);
            if (s != null)
            {
                s.IsSuppressed = value;
            }
        }

        /// <summary>Gives a feature the configuration its own fits read (null: the global one).</summary>
        public void nativeSetConfiguration(CCommandConfiguration* cfg)
        {
            FeatureState s = Module1.GetState<FeatureState>(m_state);
            if (s != null)
            {
                s.Configuration = Module1.GetState<ConfigurationState>(cfg);
                s.InputsChanged();
            }
        }
    }

    /// <summary>
    /// Storage of every feature: probe points, compensated points, the external source and the
    /// sub-features of a construction.
    /// </summary>
    internal abstract partial class FeatureState
    {
        internal readonly List<ProbePointData> ProbePoints = new List<ProbePointData>();
        internal readonly List<CompPointData> CompPoints = new List<CompPointData>();
        internal ExternalSourceState ExternalSource;
        internal readonly List<AppliedFeatureData> SubFeatures = new List<AppliedFeatureData>();

        /// <summary>
        /// The probe points: those of the external source when one is set, else the stored ones.
        /// </summary>
        internal List<ProbePointData> GetProbePoints()
        {
            if (ExternalSource == null)
            {
                return new List<ProbePointData>(ProbePoints);
            }
            int n = ExternalSource.Count();
            List<ProbePointData> pts = new List<ProbePointData>(n);
            for (int i = 0; i < n; i++)
            {
                pts.Add(ExternalSource.GetProbePoint(i));
            }
            return pts;
        }

        /// <summary>
        /// The compensated points a computation uses: those of the external source (compensated
        /// first if it is not), else the stored compensated points, else the stored probe points
        /// compensated.
        /// </summary>
        internal List<CompPointData> GetCompPoints()
        {
            List<CompPointData> pts;
            if (ExternalSource != null)
            {
                ExternalSource.EnsureCompensated();
                int n = ExternalSource.Count();
                pts = new List<CompPointData>(n);
                for (int i = 0; i < n; i++)
                {
                    pts.Add(ExternalSource.GetCompPoint(i));
                }
                return pts;
            }
            if (CompPoints.Count > 0)
            {
                return new List<CompPointData>(CompPoints);
            }
            pts = new List<CompPointData>(ProbePoints.Count);
            foreach (ProbePointData p in ProbePoints)
            {
                pts.Add(p.Compensate());
            }
            return pts;
        }

        /// <summary>Probe point index (of the external source when one is set).</summary>
        internal ProbePointData GetProbePointAt(int index)
        {
            return ExternalSource != null ? ExternalSource.GetProbePoint(index) : ProbePoints[index];
        }

        /// <summary>Compensated point index, taken as GetCompPoints does.</summary>
        internal CompPointData GetCompPointAt(int index)
        {
            if (ExternalSource != null)
            {
                ExternalSource.EnsureCompensated();
                return ExternalSource.GetCompPoint(index);
            }
            return CompPoints.Count > 0 ? CompPoints[index] : ProbePoints[index].Compensate();
        }

        internal int GetNbProbePoints()
        {
            return ExternalSource != null ? ExternalSource.Count() : ProbePoints.Count;
        }

        internal int GetNbCompPoints()
        {
            if (ExternalSource != null)
            {
                return ExternalSource.Count();
            }
            return CompPoints.Count > 0 ? CompPoints.Count : ProbePoints.Count;
        }

        /// <summary>The actual (or nominal) positions of the compensated points.</summary>
        internal List<Vec3> GetCompPointPositions(GDTActualNominal which)
        {
            List<Vec3> pts = new List<Vec3>();
            foreach (CompPointData c in GetCompPoints())
            {
                if (which == GDTActualNominal.GDT_ACTUAL)
                {
                    pts.Add(c.ActPoint);
                }
                else if (c.HasNominal)
                {
                    pts.Add(c.NomPoint);
                }
            }
            return pts;
        }

        /// <summary>
        /// Bumped whenever the points, an option or the configuration of the feature change, so that
        /// a feature that fits its own points (a measured feature) fits again at its next Ensure.
        /// </summary>
        internal int InputVersion;

        /// <summary>
        /// The feature's own configuration (the object's Configuration), read by its fits in Ensure
        /// while its block is alive; null (or released): the global one.
        /// </summary>
        internal ConfigurationState Configuration;

        /// <summary>FitStamp() of the inputs of the current fit; -1 when there is none.</summary>
        private long m_fitStamp = -1;

        internal void InputsChanged()
        {
            InputVersion++;
        }

        /// <summary>True for a feature that fits its own points in Ensure (the measured features).</summary>
        internal virtual bool FitsOnDemand
        {
            get { return false; }
        }

        /// <summary>
        /// A number that changes whenever anything the fit reads changes: the inputs, or a value of
        /// any configuration (both counts only grow, so their sum changes with either).
        /// </summary>
        internal virtual long FitStamp()
        {
            return InputVersion + ConfigurationState.Changes;
        }

        /// <summary>True when the actual geometry is there (always for features without one).</summary>
        internal virtual bool HasActual
        {
            get { return true; }
        }

        /// <summary>Drops the actual geometry (an outdated or failed fit).</summary>
        internal virtual void ClearActual()
        {
        }

        /// <summary>True when the nominal geometry is there.</summary>
        internal virtual bool HasNominal
        {
            get { return true; }
        }

        /// <summary>
        /// Makes the geometry named by which available to a consumer (a construction, a datum, a
        /// tolerance, a read-back). A measured feature fits its points here, with its own
        /// configuration (else the global one), when they, its options or a configuration value
        /// changed since its last fit (always with an external source, whose points may change
        /// unseen); a failed fit leaves no actual and its error message goes to errs (errs null: to
        /// the process-wide queue that ErrorMessageCollection shows). Its missing nominal is built
        /// from the nominal points (Compute(Nominal)). Other features answer whether their computed
        /// geometry is there. True when the geometry is there.
        /// </summary>
        internal virtual unsafe bool Ensure(GDTActualNominal which, CCommandErrorQueue* errs)
        {
            if (!FitsOnDemand)
            {
                return which == GDTActualNominal.GDT_NOMINAL || HasActual;
            }
            CCommandConfiguration* cfg = Configuration != null ? (CCommandConfiguration*)Configuration.Self : null;
            if (which == GDTActualNominal.GDT_NOMINAL)
            {
                return HasNominal || Compute(which, errs, cfg);
            }
            long stamp = FitStamp();
            if (HasActual && stamp == m_fitStamp && ExternalSource == null)
            {
                return true;
            }
            ClearActual();
            m_fitStamp = -1;
            if (!Compute(which, errs, cfg))
            {
                ClearActual();
                return false;
            }
            m_fitStamp = stamp;
            return HasActual;
        }

        /// <summary>
        /// The points this feature offers to a construction: its compensated points. Features
        /// without points offer the location of their geometry (see the simple shapes).
        /// </summary>
        internal virtual bool GetConstructPoints(GDTActualNominal which, List<Vec3> pts)
        {
            int before = pts.Count;
            pts.AddRange(GetCompPointPositions(which));
            return pts.Count > before;
        }
    }

    public unsafe partial struct IGDTFeature
    {
        private FeatureState FeatureBase
        {
            get { return Module1.GetState<FeatureState>(m_state); }
        }

        // -- probe points

        public void ClearProbePoints()
        {
            FeatureBase.InputsChanged();
            FeatureBase.ProbePoints.Clear();
            FeatureBase.CompPoints.Clear();
            FeatureBase.ExternalSource = null;
        }

        public void AddProbePoint(CProbePoint* p)
        {
            FeatureBase.ProbePoints.Add(Module1.ToProbePointData(p));
            FeatureBase.InputsChanged();
        }

        public int GetNbProbePoints()
        {
            FeatureState s = FeatureBase;
            return s == null ? 0 : s.GetNbProbePoints();
        }

        /// <summary>Copies probe point index into dst; false when there is no such point.</summary>
        public bool GetProbePoint(int index, CProbePoint* dst)
        {
            FeatureState s = FeatureBase;
            if (dst == null || index < 0 || index >= s.GetNbProbePoints())
            {
                return false;
            }
            ProbePointData p = s.GetProbePointAt(index);
            Module1.SetPoint(&dst->ActPoint, p.ActPoint.X, p.ActPoint.Y, p.ActPoint.Z);
            Module1.SetVector(&dst->ActNormal, p.ActNormal.X, p.ActNormal.Y, p.ActNormal.Z);
            Module1.SetPoint(&dst->NomPoint, p.NomPoint.X, p.NomPoint.Y, p.NomPoint.Z);
            Module1.SetVector(&dst->NomNormal, p.NomNormal.X, p.NomNormal.Y, p.NomNormal.Z);
            dst->Radius = p.Radius;
            return true;
        }

        // -- compensated points

        public void ClearCompPoints()
        {
            FeatureBase.InputsChanged();
            FeatureBase.CompPoints.Clear();
            FeatureBase.ExternalSource = null;
        }

        public void AddCompPoint(CCompPt* p)
        {
            FeatureBase.CompPoints.Add(Module1.ToCompPointData(p));
            FeatureBase.InputsChanged();
        }

        public int GetNbCompPoints()
        {
            FeatureState s = FeatureBase;
            return s == null ? 0 : s.GetNbCompPoints();
        }

        /// <summary>Copies compensated point index into dst; false when there is no such point.</summary>
        public bool GetCompPoint(int index, CCompPt* dst)
        {
            FeatureState s = FeatureBase;
            if (dst == null || index < 0 || index >= s.GetNbCompPoints())
            {
                return false;
            }
            CompPointData c = s.GetCompPointAt(index);
            Module1.SetPoint(&dst->ActPoint, c.ActPoint.X, c.ActPoint.Y, c.ActPoint.Z);
            Module1.SetUnitVector(&dst->ActNormal, c.ActNormal.X, c.ActNormal.Y, c.ActNormal.Z);
            Module1.SetPoint(&dst->NomPoint, c.NomPoint.X, c.NomPoint.Y, c.NomPoint.Z);
            Module1.SetUnitVector(&dst->NomNormal, c.NomNormal.X, c.NomNormal.Y, c.NomNormal.Z);
            return true;
        }

        /// <summary>
        /// The compensated points from startIndex on (count of them, or all for a negative count), as
        /// doubles in the order actual point, actual normal, nominal point, nominal normal, each part
        /// only when its flag (1, 2, 4, 8) is set.
        /// </summary>
        public double[] GetCompPointDoubles(int startIndex, int count, int flags)
        {
            List<CompPointData> pts = FeatureBase.GetCompPoints();
            if (startIndex < 0)
            {
                startIndex = 0;
            }
            int available = Math.Max(0, pts.Count - startIndex);
            if (count < 0 || count > available)
            {
                count = available;
            }
            List<double> values = new List<double>();
            for (int n = startIndex; n < startIndex + count; n++)
            {
                CompPointData c = pts[n];
                if ((flags & 1) != 0) { values.Add(c.ActPoint.X); values.Add(c.ActPoint.Y); values.Add(c.ActPoint.Z); }
                if ((flags & 2) != 0) { values.Add(c.ActNormal.X); values.Add(c.ActNormal.Y); values.Add(c.ActNormal.Z); }
                if ((flags & 4) != 0) { values.Add(c.NomPoint.X); values.Add(c.NomPoint.Y); values.Add(c.NomPoint.Z); }
                if ((flags & 8) != 0) { values.Add(c.NomNormal.X); values.Add(c.NomNormal.Y); values.Add(c.NomNormal.Z); }
            }
            return values.ToArray();
        }

        // -- external source

        /// <summary>Sets (or with null clears) the external source of the points.</summary>
        public void SetExternalSource(IProbeAndCompPointExternalSource* source)
        {
            FeatureBase.ExternalSource = Module1.GetState<ExternalSourceState>(source);
            FeatureBase.InputsChanged();
        }

        // -- construction

        /// <summary>The points offered to a construction, as x, y, z triples; null when none.</summary>
        public double[] GetConstructPoints(GDTActualNominal which)
        {
            List<Vec3> pts = new List<Vec3>();
            FeatureState s = FeatureBase;
            if (s == null || !s.GetConstructPoints(which, pts))
            {
                return null;
            }
            double[] xyz = new double[pts.Count * 3];
            for (int i = 0; i < pts.Count; i++)
            {
                xyz[3 * i] = pts[i].X;
                xyz[3 * i + 1] = pts[i].Y;
                xyz[3 * i + 2] = pts[i].Z;
            }
            return xyz;
        }

        // -- sub-features

        public void ClearSubFeatures()
        {
            FeatureBase.SubFeatures.Clear();
        }

        public void AddSubFeature(IGDTFeature* feature, GDTActualNominal which)
        {
            FeatureState f = Module1.GetState<FeatureState>(feature);
            if (f != null)
            {
                FeatureBase.SubFeatures.Add(new AppliedFeatureData { Feature = f, Which = which });
            }
        }

        public int GetNbSubFeatures()
        {
            FeatureState s = FeatureBase;
            return s == null ? 0 : s.SubFeatures.Count;
        }

        /// <summary>Sub-feature index (null once it is released) and which of its geometries is used.</summary>
        public IGDTFeature* GetSubFeature(int index, GDTActualNominal* which)
        {
            AppliedFeatureData a = FeatureBase.SubFeatures[index];
            if (which != null)
            {
                *which = a.Which;
            }
            return (IGDTFeature*)a.Feature.Self;
        }
    }

    // ---- the simple shapes --------------------------------------------------------------------

    /// <summary>
    /// State of a simple shape feature: the nominal and actual geometry records of the shape, kept in
    /// unmanaged blocks. The nominal is always a constructed record; the actual is meaningful only
    /// once a computation has set it (ActualValid).
    /// </summary>
    internal abstract unsafe class SimpleFeatureState<T> : FeatureState where T : unmanaged
    {
        internal T* Nominal;
        internal T* Actual;
        internal bool ActualValid;

        protected SimpleFeatureState()
        {
            Nominal = (T*)Module1.@new((ulong)sizeof(T));
            Actual = (T*)Module1.@new((ulong)sizeof(T));
            InitRecord(Nominal);
            InitRecord(Actual);
        }

        ~SimpleFeatureState()
        {
            Module1.delete(Nominal, (ulong)sizeof(T));
            Module1.delete(Actual, (ulong)sizeof(T));
            Nominal = null;
            Actual = null;
        }

        /// <summary>Constructs an empty record of the shape in place.</summary>
        protected abstract void InitRecord(T* p);

        /// <summary>The characteristic point of the shape (centre, origin, vertex...).</summary>
        internal abstract Vec3 Location(T* p);

        internal void SetNominal(T* src)
        {
            if (src != null)
            {
                *Nominal = *src;
                InputsChanged();
            }
        }

        /// <summary>True when the record defines the shape (a nominal that was set or built).</summary>
        internal virtual bool IsValidRecord(T* p)
        {
            return true;
        }

        internal override bool HasActual
        {
            get { return ActualValid; }
        }

        internal override void ClearActual()
        {
            ActualValid = false;
        }

        internal override bool HasNominal
        {
            get { return IsValidRecord(Nominal); }
        }

        internal bool GetNominal(T* dst)
        {
            if (dst == null)
            {
                return false;
            }
            *dst = *Nominal;
            return true;
        }

        /// <summary>Stores the computed geometry and marks the actual as valid.</summary>
        internal void SetActual(T* src)
        {
            if (src != null)
            {
                *Actual = *src;
                ActualValid = true;
            }
        }

        /// <summary>Stores a computed record as the actual (GDT_ACTUAL) or as the nominal.</summary>
        internal void Store(GDTActualNominal which, T* rec)
        {
            if (which == GDTActualNominal.GDT_ACTUAL)
            {
                SetActual(rec);
            }
            else
            {
                SetNominal(rec);
            }
        }

        /// <summary>Copies the actual geometry into dst; false (dst untouched) before a computation.</summary>
        internal bool GetActual(T* dst)
        {
            if (dst == null || !ActualValid)
            {
                return false;
            }
            *dst = *Actual;
            return true;
        }

        /// <summary>The actual geometry, or null before a computation.</summary>
        internal T* ActualOrNull
        {
            get { return ActualValid ? Actual : null; }
        }

        /// <summary>The geometry named by which: the nominal, or the actual (null before a computation).</summary>
        internal T* Geometry(GDTActualNominal which)
        {
            return which == GDTActualNominal.GDT_ACTUAL ? ActualOrNull : Nominal;
        }

        /// <summary>
        /// The construction points: by default the compensated points, else the location of the
        /// geometry; the shapes with a centre or an axis offer those instead (see ConstructPoints).
        /// </summary>
        internal override bool GetConstructPoints(GDTActualNominal which, List<Vec3> pts)
        {
            int before = pts.Count;
            ConstructPoints(which, pts);
            return pts.Count > before;
        }

        /// <summary>Adds the construction points of the shape to pts.</summary>
        internal virtual void ConstructPoints(GDTActualNominal which, List<Vec3> pts)
        {
            if (!base.GetConstructPoints(which, pts) && Ensure(which, null))
            {
                pts.Add(Location(Geometry(which)));
            }
        }

        /// <summary>The centre (location) of the shape, once its geometry is there.</summary>
        protected void CentreConstructPoint(GDTActualNominal which, List<Vec3> pts)
        {
            if (Ensure(which, null) && Geometry(which) != null)
            {
                pts.Add(Location(Geometry(which)));
            }
        }

        /// <summary>
        /// Points on an axis through p along d: at the lowest and highest station of the feature's
        /// points (actual or nominal positions) along it, else p itself.
        /// </summary>
        protected void AxisConstructPoints(GDTActualNominal which, Vec3 p, Vec3 d, List<Vec3> pts)
        {
            List<Vec3> own = GetCompPointPositions(which);
            if (own.Count == 0 || d.Length <= 0)
            {
                pts.Add(p);
                return;
            }
            d = d.Normalized();
            double lo = double.MaxValue, hi = double.MinValue;
            foreach (Vec3 q in own)
            {
                double s = (q - p).Dot(d);
                lo = Math.Min(lo, s);
                hi = Math.Max(hi, s);
            }
            pts.Add(p + d * lo);
            if (hi - lo > 1e-12)
            {
                pts.Add(p + d * hi);
            }
        }

        internal override bool IsValidFor(GDTIdentifier id)
        {
            return Array.IndexOf(ValidKinds, id) >= 0;
        }

        /// <summary>The annotations that apply to the shape.</summary>
        protected abstract GDTIdentifier[] ValidKinds { get; }
    }

    internal static class SimpleKinds
    {
        internal static readonly GDTIdentifier[] Point =
        {
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C,
            GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_SURFACE_PROFILE_C, GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Line =
        {
            GDTIdentifier.GDT_STRAIGHTNESS_C, GDTIdentifier.GDT_PARALLELISM_C, GDTIdentifier.GDT_PERPENDICULARITY_C,
            GDTIdentifier.GDT_ANGULARITY_C, GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_POSITION_C,
            GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_ANGLE_BETWEEN_C,
            GDTIdentifier.GDT_LENGTH_C, GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C,
            GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Plane =
        {
            GDTIdentifier.GDT_FLATNESS_C, GDTIdentifier.GDT_STRAIGHTNESS_C, GDTIdentifier.GDT_PARALLELISM_C,
            GDTIdentifier.GDT_PERPENDICULARITY_C, GDTIdentifier.GDT_ANGULARITY_C, GDTIdentifier.GDT_DATUM_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_ANGLE_BETWEEN_C,
            GDTIdentifier.GDT_SURFACE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C,
            GDTIdentifier.GDT_CIRCULAR_RUNOUT_C, GDTIdentifier.GDT_TOTAL_RUNOUT_C, GDTIdentifier.GDT_SURFACE_FINISH_C,
            GDTIdentifier.GDT_ROUGHNESS_C, GDTIdentifier.GDT_TANGENCY_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Circle =
        {
            GDTIdentifier.GDT_DIAMETER_C, GDTIdentifier.GDT_RADIUS_C, GDTIdentifier.GDT_CIRCULARITY_C,
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C,
            GDTIdentifier.GDT_CONCENTRICITY_C, GDTIdentifier.GDT_CIRCULAR_RUNOUT_C, GDTIdentifier.GDT_PARALLELISM_C,
            GDTIdentifier.GDT_PERPENDICULARITY_C, GDTIdentifier.GDT_ANGULARITY_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_ANGLE_BETWEEN_C,
            GDTIdentifier.GDT_PATTERN_ANGLE_BETWEEN_C, GDTIdentifier.GDT_LINE_PROFILE_C,
            GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C, GDTIdentifier.GDT_COUNTERBORE_C,
            GDTIdentifier.GDT_COUNTERSINK_DIAMETER_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Cylinder =
        {
            GDTIdentifier.GDT_DIAMETER_C, GDTIdentifier.GDT_RADIUS_C, GDTIdentifier.GDT_CYLINDRICITY_C,
            GDTIdentifier.GDT_CIRCULARITY_C, GDTIdentifier.GDT_STRAIGHTNESS_C, GDTIdentifier.GDT_DATUM_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_PARALLELISM_C,
            GDTIdentifier.GDT_PERPENDICULARITY_C, GDTIdentifier.GDT_ANGULARITY_C, GDTIdentifier.GDT_CONCENTRICITY_C,
            GDTIdentifier.GDT_CIRCULAR_RUNOUT_C, GDTIdentifier.GDT_TOTAL_RUNOUT_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_ANGLE_BETWEEN_C,
            GDTIdentifier.GDT_PATTERN_ANGLE_BETWEEN_C, GDTIdentifier.GDT_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C, GDTIdentifier.GDT_COUNTERBORE_C, GDTIdentifier.GDT_DEPTH_C,
            GDTIdentifier.GDT_LENGTH_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Cone =
        {
            GDTIdentifier.GDT_CONE_ANGLE_C, GDTIdentifier.GDT_CIRCULARITY_C, GDTIdentifier.GDT_STRAIGHTNESS_C,
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C,
            GDTIdentifier.GDT_PARALLELISM_C, GDTIdentifier.GDT_PERPENDICULARITY_C, GDTIdentifier.GDT_ANGULARITY_C,
            GDTIdentifier.GDT_CONCENTRICITY_C, GDTIdentifier.GDT_CIRCULAR_RUNOUT_C, GDTIdentifier.GDT_TOTAL_RUNOUT_C,
            GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_ANGLE_BETWEEN_C, GDTIdentifier.GDT_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C, GDTIdentifier.GDT_COUNTERSINK_ANGLE_C,
            GDTIdentifier.GDT_COUNTERSINK_DIAMETER_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Sphere =
        {
            GDTIdentifier.GDT_DIAMETER_C, GDTIdentifier.GDT_RADIUS_C, GDTIdentifier.GDT_CIRCULARITY_C,
            GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C,
            GDTIdentifier.GDT_CONCENTRICITY_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Torus =
        {
            GDTIdentifier.GDT_DIAMETER_C, GDTIdentifier.GDT_RADIUS_C, GDTIdentifier.GDT_DATUM_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Ellipse =
        {
            GDTIdentifier.GDT_WIDTH_C, GDTIdentifier.GDT_LENGTH_C, GDTIdentifier.GDT_DATUM_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] ClosedSlot =
        {
            GDTIdentifier.GDT_WIDTH_C, GDTIdentifier.GDT_LENGTH_C, GDTIdentifier.GDT_DATUM_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_CENTRAL_SYMMETRY_C,
            GDTIdentifier.GDT_PARALLELISM_C, GDTIdentifier.GDT_PERPENDICULARITY_C, GDTIdentifier.GDT_ANGULARITY_C,
            GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C,
            GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C,
            GDTIdentifier.GDT_SURFACE_PROFILE_C, GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Hexagon =
        {
            GDTIdentifier.GDT_WIDTH_C, GDTIdentifier.GDT_DATUM_C, GDTIdentifier.GDT_POSITION_C,
            GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_CENTRAL_SYMMETRY_C,
            GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_COR_TOL_C
        };

        internal static readonly GDTIdentifier[] Notch =
        {
            GDTIdentifier.GDT_WIDTH_C, GDTIdentifier.GDT_DEPTH_C, GDTIdentifier.GDT_DATUM_C,
            GDTIdentifier.GDT_POSITION_C, GDTIdentifier.GDT_COMPOSITE_POSITION_C, GDTIdentifier.GDT_CENTRAL_SYMMETRY_C,
            GDTIdentifier.GDT_DISTANCE_BETWEEN_C, GDTIdentifier.GDT_LINE_PROFILE_C, GDTIdentifier.GDT_SURFACE_PROFILE_C,
            GDTIdentifier.GDT_COR_TOL_C
        };
    }

    /// <summary>Simple point: a CPoint plus the nominal vector (approach direction).</summary>
    internal abstract unsafe class SimplePointState : SimpleFeatureState<CPoint>
    {
        internal CUnitVector* NomVector;

        protected SimplePointState()
        {
            NomVector = Module1.CUnitVectorConstruct((CUnitVector*)Module1.@new((ulong)sizeof(CUnitVector)));
        }

        ~SimplePointState()
        {
            Module1.delete(NomVector, (ulong)sizeof(CUnitVector));
            NomVector = null;
        }

        protected override void InitRecord(CPoint* p) { Module1.ConstructCPoint(p); }

        internal override Vec3 Location(CPoint* p) { return new Vec3(p->X, p->Y, p->Z); }

        /// <summary>
        /// True once the nominal point is set (SetNomPoint) or built from the nominal points
        /// (Compute(Nominal)): every record holds some point, so the record alone cannot tell.
        /// </summary>
        internal bool NominalSet;

        /// <summary>The nominal defines the point once it is set or built; any other record does.</summary>
        internal override bool IsValidRecord(CPoint* p) { return p != Nominal || NominalSet; }

        internal override void ConstructPoints(GDTActualNominal which, List<Vec3> pts) { CentreConstructPoint(which, pts); }

        protected override GDTIdentifier[] ValidKinds { get { return SimpleKinds.Point; } }
    }

    internal abstract unsafe class SimpleLineState : SimpleFeatureState<CLine>
    {
        protected override void InitRecord(CLine* p) { Module1.ConstructLine(p); }

        internal override Vec3 Location(CLine* p) { return new Vec3(p->Start.X, p->Start.Y, p->Start.Z); }

        internal override bool IsValidRecord(CLine* p) { return Module1.LineIsValid(p); }

        protected override GDTIdentifier[] ValidKinds { get { return SimpleKinds.Line; } }
    }

    /// <summary>Simple plane: a CPlane plus the nominal origin and longitude (in-plane direction).</summary>
    internal abstract unsafe class SimplePlaneState : SimpleFeatureState<CPlane>
    {
        internal CPoint* NomOrigin;
        internal CUnitVector* NomLongitude;

        protected SimplePlaneState()
        {
            NomOrigin = Module1.ConstructCPoint((CPoint*)Module1.@new((ulong)sizeof(CPoint)));
            NomLongitude = Module1.CUnitVectorConstruct((CUnitVector*)Module1.@new((ulong)sizeof(CUnitVector)));
        }

        ~SimplePlaneState()
        {
            Module1.delete(NomOrigin, (ulong)sizeof(CPoint));
            Module1.delete(NomLongitude, (ulong)sizeof(CUnitVector));
            NomOrigin = null;
            NomLongitude = null;
        }

        protected override void InitRecord(CPlane* p) { Module1.ConstructCPlane(p); }

        internal override Vec3 Location(CPlane* p) { return new Vec3(p->Point.X, p->Point.Y, p->Point.Z); }

        internal override bool IsValidRecord(CPlane* p) { return Module1.IsValidPlane(p); }

        protected override GDTIdentifier[] ValidKinds { get { return SimpleKinds.Plane; } }
    }

    internal abstract unsafe class SimpleCircleState : SimpleFeatureState<CCircle>
    {
        protected override void InitRecord(CCircle* p) { Module1.ConstructCCircle(p); }

        internal override Vec3 Location(CCircle* p) { return new Vec3(p->Centre.X, p->Centre.Y, p->Centre.Z); }

        internal override bool IsValidRecord(CCircle* p) { return Module1.IsCircleValid(p); }

        internal override void ConstructPoints(GDTActualNominal which, List<Vec3> pts) { CentreConstructPoint(which, pts); }

        protected override GDTIdentifier[] ValidKinds { get { return SimpleKinds.Circle; } }
    }

    internal abstract unsafe class SimpleCylinderState : SimpleFeatureState<CCylinder>
    {
        protected override void InitRecord(CCylinder* p) { Module1.ConstructCylinder(p); }

        internal override Vec3 Location(CCylinder* p) { return new Vec3(p->Point.X, p->Point.Y, p->Point.Z); }

        internal override bool IsValidRecord(CCylinder* p) { return Module1.IsCylinderValid(p); }

        internal override void ConstructPoints(GDTActualNominal which, List<Vec3> pts)
        {
            if (Ensure(which, null) && Geometry(which) != null)
            {
                CCylinder* g = Geometry(which);
                AxisConstructPoints(which, Location(g), new Vec3(g->Axis.I, g->Axis.J, g->Axis.K), pts);
            }
        }

        protected override GDTIdentifier[] ValidKinds { get { return SimpleKinds.Cylinder; } }
    }

    internal abstract unsafe class SimpleConeState : SimpleFeatureState<CCone>
    {
        protected override void InitRecord(CCone* p) { *p = new CCone(); }

        internal override Vec3 Location(CCone* p) { return new Vec3(p->mX, p->mY, p->mZ); }

        internal override bool IsValidRecord(CCone* p) { return p->IsValid(); }

        internal override void ConstructPoints(GDTActualNominal which, List<Vec3> pts)
        {
            if (Ensure(which, null) && Geometry(which) != null)
            {
                CCone* g = Geometry(which);
                AxisConstructPoints(which, Location(g), new Vec3(g->mVector.mi, g->mVector.mj, g->mVector.mz), pts);
            }
        }

        protected override GDTIdentifier[] ValidKinds { get { return SimpleKinds.Cone; } }
    }

    internal abstract unsafe class SimpleSphereState : SimpleFeatureState<CSphere>
    {
        protected override void InitRecord(CSphere* p) { CSphere.Construct(p); }

        internal override Vec3 Location(CSphere* p) { return new Vec3(p->m_location.X, p->m_location.Y, p->m_location.Z); }

        internal override bool IsValidRecord(CSphere* p) { return p->IsValid(); }

        internal override void ConstructPoints(GDTActualNominal which, List<Vec3> pts) { CentreConstructPoint(which, pts); }

        protected override GDTIdentifier[] ValidKinds { get { return SimpleKinds.Sphere; } }
    }

    internal abstract unsafe class SimpleTorusState : SimpleFeatureState<CTorus>
    {
        protected override void InitRecord(CTorus* p) { CTorus.Construct(p); }

        internal override Vec3 Location(CTorus* p) { return new Vec3(p->m_location.X, p->m_location.Y, p->m_location.Z); }

        internal override bool IsValidRecord(CTorus* p) { return p->IsValid(); }

        internal override void ConstructPoints(GDTActualNominal which, List<Vec3> pts) { CentreConstructPoint(which, pts); }

        protected override GDTIdentifier[] ValidKinds { get { return SimpleKinds.Torus; } }
    }

    internal abstract unsafe class SimpleEllipseState : SimpleFeatureState<CEllipse>
    {
        protected override void InitRecord(CEllipse* p) { *p = new CEllipse(); }

        internal override Vec3 Location(CEllipse* p) { return new Vec3(p->m_dX, p->m_dY, p->m_dZ); }

        internal override bool IsValidRecord(CEllipse* p) { return p->IsValid(); }

        internal override void ConstructPoints(GDTActualNominal which, List<Vec3> pts) { CentreConstructPoint(which, pts); }

        protected override GDTIdentifier[] ValidKinds { get { return SimpleKinds.Ellipse; } }
    }

    internal abstract unsafe class SimpleClosedSlotState : SimpleFeatureState<CClosedSlot>
    {
        protected override void InitRecord(CClosedSlot* p) { *p = new CClosedSlot(); }

        internal override Vec3 Location(CClosedSlot* p) { return new Vec3(p->origin.x, p->origin.y, p->origin.z); }

        internal override bool IsValidRecord(CClosedSlot* p) { return p->is_valid(); }

        internal override void ConstructPoints(GDTActualNominal which, List<Vec3> pts) { CentreConstructPoint(which, pts); }

        protected override GDTIdentifier[] ValidKinds { get { return SimpleKinds.ClosedSlot; } }
    }

    internal abstract unsafe class SimpleHexagonState : SimpleFeatureState<CHexagon>
    {
        protected override void InitRecord(CHexagon* p) { Module1.ConstructCHexagon(p); }

        internal override Vec3 Location(CHexagon* p) { return new Vec3(p->Centre.X, p->Centre.Y, p->Centre.Z); }

        internal override bool IsValidRecord(CHexagon* p) { return Module1.IsHexagonValid(p); }

        internal override void ConstructPoints(GDTActualNominal which, List<Vec3> pts) { CentreConstructPoint(which, pts); }

        protected override GDTIdentifier[] ValidKinds { get { return SimpleKinds.Hexagon; } }
    }

    internal abstract unsafe class SimpleNotchState : SimpleFeatureState<CNotch>
    {
        protected override void InitRecord(CNotch* p) { Module1.ConstructCNotch(p); }

        internal override Vec3 Location(CNotch* p) { return new Vec3(p->Location.X, p->Location.Y, p->Location.Z); }

        internal override bool IsValidRecord(CNotch* p) { return Module1.IsNotchValid(p); }

        protected override GDTIdentifier[] ValidKinds { get { return SimpleKinds.Notch; } }
    }

    // IGDTSimple<Shape>: the nominal and actual geometry of the shape. GetAct* makes the actual
    // available first (Ensure: a measured feature fits its points, its error message going to the
    // process-wide queue); it returns false (and leaves dst untouched) when there is no actual.

    public unsafe partial struct IGDTSimplePoint
    {
        public IntPtr m_state;

        private SimplePointState SimpleState { get { return Module1.GetState<SimplePointState>(m_state); } }

        public bool GetNomPoint(CPoint* dst) { return SimpleState.GetNominal(dst); }

        public void SetNomPoint(CPoint* src) { SimpleState.SetNominal(src); SimpleState.NominalSet |= src != null; }

        public bool GetActPoint(CPoint* dst) { SimpleState.Ensure(GDTActualNominal.GDT_ACTUAL, null); return SimpleState.GetActual(dst); }

        public CUnitVector* GetNomVector() { return SimpleState.NomVector; }

        public void SetNomVector(double i, double j, double k) { Module1.SetUnitVector(SimpleState.NomVector, i, j, k); SimpleState.InputsChanged(); }
    }

    public unsafe partial struct IGDTSimpleLine
    {
        public IntPtr m_state;

        private SimpleLineState SimpleState { get { return Module1.GetState<SimpleLineState>(m_state); } }

        public bool GetNomLine(CLine* dst) { return SimpleState.GetNominal(dst); }

        public void SetNomLine(CLine* src) { SimpleState.SetNominal(src); }

        public bool GetActLine(CLine* dst) { SimpleState.Ensure(GDTActualNominal.GDT_ACTUAL, null); return SimpleState.GetActual(dst); }
    }

    public unsafe partial struct IGDTSimplePlane
    {
        public IntPtr m_state;

        private SimplePlaneState SimpleState { get { return Module1.GetState<SimplePlaneState>(m_state); } }

        public bool GetNomPlane(CPlane* dst) { return SimpleState.GetNominal(dst); }

        public void SetNomPlane(CPlane* src) { SimpleState.SetNominal(src); }

        public bool GetActPlane(CPlane* dst) { SimpleState.Ensure(GDTActualNominal.GDT_ACTUAL, null); return SimpleState.GetActual(dst); }

        public CPoint* GetNomOrigin() { return SimpleState.NomOrigin; }

        public CUnitVector* GetNomLongitude() { return SimpleState.NomLongitude; }
    }

    public unsafe partial struct IGDTSimpleCircle
    {
        public IntPtr m_state;

        private SimpleCircleState SimpleState { get { return Module1.GetState<SimpleCircleState>(m_state); } }

        public bool GetNomCircle(CCircle* dst) { return SimpleState.GetNominal(dst); }

        public void SetNomCircle(CCircle* src) { SimpleState.SetNominal(src); }

        public bool GetActCircle(CCircle* dst) { SimpleState.Ensure(GDTActualNominal.GDT_ACTUAL, null); return SimpleState.GetActual(dst); }
    }

    public unsafe partial struct IGDTSimpleCylinder
    {
        public IntPtr m_state;

        private SimpleCylinderState SimpleState { get { return Module1.GetState<SimpleCylinderState>(m_state); } }

        public bool GetNomCylinder(CCylinder* dst) { return SimpleState.GetNominal(dst); }

        public void SetNomCylinder(CCylinder* src) { SimpleState.SetNominal(src); }

        public bool GetActCylinder(CCylinder* dst) { SimpleState.Ensure(GDTActualNominal.GDT_ACTUAL, null); return SimpleState.GetActual(dst); }
    }

    public unsafe partial struct IGDTSimpleCone
    {
        public IntPtr m_state;

        private SimpleConeState SimpleState { get { return Module1.GetState<SimpleConeState>(m_state); } }

        public bool GetNomCone(CCone* dst) { return SimpleState.GetNominal(dst); }

        public void SetNomCone(CCone* src) { SimpleState.SetNominal(src); }

        public bool GetActCone(CCone* dst) { SimpleState.Ensure(GDTActualNominal.GDT_ACTUAL, null); return SimpleState.GetActual(dst); }
    }

    public unsafe partial struct IGDTSimpleSphere
    {
        public IntPtr m_state;

        private SimpleSphereState SimpleState { get { return Module1.GetState<SimpleSphereState>(m_state); } }

        public bool GetNomSphere(CSphere* dst) { return SimpleState.GetNominal(dst); }

        public void SetNomSphere(CSphere* src) { SimpleState.SetNominal(src); }

        public bool GetActSphere(CSphere* dst) { SimpleState.Ensure(GDTActualNominal.GDT_ACTUAL, null); return SimpleState.GetActual(dst); }
    }

    public unsafe partial struct IGDTSimpleTorus
    {
        public IntPtr m_state;

        private SimpleTorusState SimpleState { get { return Module1.GetState<SimpleTorusState>(m_state); } }

        public bool GetNomTorus(CTorus* dst) { return SimpleState.GetNominal(dst); }

        public void SetNomTorus(CTorus* src) { SimpleState.SetNominal(src); }

        public bool GetActTorus(CTorus* dst) { SimpleState.Ensure(GDTActualNominal.GDT_ACTUAL, null); return SimpleState.GetActual(dst); }
    }

    public unsafe partial struct IGDTSimpleEllipse
    {
        public IntPtr m_state;

        private SimpleEllipseState SimpleState { get { return Module1.GetState<SimpleEllipseState>(m_state); } }

        public bool GetNomEllipse(CEllipse* dst) { return SimpleState.GetNominal(dst); }

        public void SetNomEllipse(CEllipse* src) { SimpleState.SetNominal(src); }

        public bool GetActEllipse(CEllipse* dst) { SimpleState.Ensure(GDTActualNominal.GDT_ACTUAL, null); return SimpleState.GetActual(dst); }
    }

    public unsafe partial struct IGDTSimpleClosedSlot
    {
        public IntPtr m_state;

        private SimpleClosedSlotState SimpleState { get { return Module1.GetState<SimpleClosedSlotState>(m_state); } }

        public bool GetNomClosedSlot(CClosedSlot* dst) { return SimpleState.GetNominal(dst); }

        public void SetNomClosedSlot(CClosedSlot* src) { SimpleState.SetNominal(src); }

        public bool GetActClosedSlot(CClosedSlot* dst) { SimpleState.Ensure(GDTActualNominal.GDT_ACTUAL, null); return SimpleState.GetActual(dst); }
    }

    public unsafe partial struct IGDTSimpleHexagon
    {
        public IntPtr m_state;

        private SimpleHexagonState SimpleState { get { return Module1.GetState<SimpleHexagonState>(m_state); } }

        public bool GetNomHexagon(CHexagon* dst) { return SimpleState.GetNominal(dst); }

        public void SetNomHexagon(CHexagon* src) { SimpleState.SetNominal(src); }

        public bool GetActHexagon(CHexagon* dst) { SimpleState.Ensure(GDTActualNominal.GDT_ACTUAL, null); return SimpleState.GetActual(dst); }
    }

    public unsafe partial struct IGDTSimpleNotch
    {
        public IntPtr m_state;

        private SimpleNotchState SimpleState { get { return Module1.GetState<SimpleNotchState>(m_state); } }

        public bool GetNomNotch(CNotch* dst) { return SimpleState.GetNominal(dst); }

        public void SetNomNotch(CNotch* src) { SimpleState.SetNominal(src); }

        public bool GetActNotch(CNotch* dst) { SimpleState.Ensure(GDTActualNominal.GDT_ACTUAL, null); return SimpleState.GetActual(dst); }
    }
}

internal partial class Module1
{
    /// <summary>
    /// Module initialisation run by every GdtObject constructor. The C++/CLI module had to set up
    /// its native half here; the C# replacement initialises its statics where they are declared,
    /// so nothing is left to do.
    /// </summary>
    internal static void Initialize(int count)
    {
    }

    // ---- CProbePoint (136 bytes) --------------------------------------------------------------

    /// <summary>CProbePoint constructor: points and normals (0, 0, 0), radius 0.</summary>
    internal static unsafe CProbePoint* ConstructProbePoint(CProbePoint* p)
    {
        if (p != null)
        {
            *p = new CProbePoint();
            ConstructCPoint(&p->ActPoint);
            ConstructCPoint(&p->NomPoint);
            p->ActNormal.Header.Kind = GeometryKind.Vector;
            p->NomNormal.Header.Kind = GeometryKind.Vector;
        }
        return p;
    }

    /// <summary>CProbePoint copy constructor.</summary>
    internal static unsafe CProbePoint* ConstructProbePoint(CProbePoint* p, CProbePoint* src)
    {
        ConstructProbePoint(p);
        if (p != null && src != null)
        {
            *p = *src;
        }
        return p;
    }

    internal static unsafe double GetProbeRadius(CProbePoint* p)
    {
        return p->Radius;
    }

    internal static unsafe void SetProbeRadius(CProbePoint* p, double radius)
    {
        p->Radius = radius;
    }

    internal static unsafe CPoint* GetActPoint(CProbePoint* p)
    {
        return &p->ActPoint;
    }

    internal static unsafe CPoint* GetNomPoint(CProbePoint* p)
    {
        return &p->NomPoint;
    }

    internal static unsafe CVector* GetActNormal(CProbePoint* p)
    {
        return &p->ActNormal;
    }

    internal static unsafe CVector* GetNomNormal(CProbePoint* p)
    {
        return &p->NomNormal;
    }

    /// <summary>The probe point record as the feature stores it.</summary>
    internal static unsafe ProbePointData ToProbePointData(CProbePoint* p)
    {
        return new ProbePointData
        {
            ActPoint = new Vec3(p->ActPoint.X, p->ActPoint.Y, p->ActPoint.Z),
            ActNormal = new Vec3(p->ActNormal.I, p->ActNormal.J, p->ActNormal.K),
            NomPoint = new Vec3(p->NomPoint.X, p->NomPoint.Y, p->NomPoint.Z),
            NomNormal = new Vec3(p->NomNormal.I, p->NomNormal.J, p->NomNormal.K),
            Radius = p->Radius
        };
    }

    // ---- CCompPt (144 bytes) ------------------------------------------------------------------

    /// <summary>CCompPt constructor: points and normals (0, 0, 0).</summary>
    internal static unsafe CCompPt* ConstructCompPt(CCompPt* p)
    {
        if (p != null)
        {
            *p = new CCompPt();
            ConstructCPoint(&p->ActPoint);
            ConstructCPoint(&p->NomPoint);
            CUnitVectorConstruct(&p->ActNormal);
            CUnitVectorConstruct(&p->NomNormal);
        }
        return p;
    }

    /// <summary>CCompPt copy constructor.</summary>
    internal static unsafe CCompPt* ConstructCompPt(CCompPt* p, CCompPt* src)
    {
        ConstructCompPt(p);
        if (p != null && src != null)
        {
            *p = *src;
        }
        return p;
    }

    /// <summary>CCompPt actual point.</summary>
    internal static unsafe CPoint* GetActPoint(CCompPt* p)
    {
        return &p->ActPoint;
    }

    /// <summary>CCompPt nominal point.</summary>
    internal static unsafe CPoint* GetNomPoint(CCompPt* p)
    {
        return &p->NomPoint;
    }

    /// <summary>CCompPt actual normal.</summary>
    internal static unsafe CUnitVector* GetActNormal(CCompPt* p)
    {
        return &p->ActNormal;
    }

    /// <summary>CCompPt nominal normal.</summary>
    internal static unsafe CUnitVector* GetNomNormal(CCompPt* p)
    {
        return &p->NomNormal;
    }

    /// <summary>The compensated point record as the feature stores it.</summary>
    internal static unsafe CompPointData ToCompPointData(CCompPt* p)
    {
        Vec3 nomNormal = new Vec3(p->NomNormal.I, p->NomNormal.J, p->NomNormal.K);
        return new CompPointData
        {
            ActPoint = new Vec3(p->ActPoint.X, p->ActPoint.Y, p->ActPoint.Z),
            ActNormal = new Vec3(p->ActNormal.I, p->ActNormal.J, p->ActNormal.K),
            NomPoint = new Vec3(p->NomPoint.X, p->NomPoint.Y, p->NomPoint.Z),
            NomNormal = nomNormal,
            HasNominal = nomNormal.Length > 0.0
        };
    }

    // ---- CCadReference (72 bytes) -------------------------------------------------------------

    internal static unsafe CCadReference* CCadReferenceConstruct(CCadReference* p)
    {
        return AttachState(p, new CadReferenceState());
    }

    // ---- external source (16 bytes) -----------------------------------------------------------

    /// <summary>Constructs the native source that forwards to the managed source.</summary>
    internal static unsafe MeasureDataExternalSource* ConstructMeasureDataExternalSource(MeasureDataExternalSource* p, MidaVex.GdtAnalysis.IGdtProbeAndCompPointExternalSource source)
    {
        return AttachState(p, new MeasureDataExternalSourceState { Source = source });
    }
}
