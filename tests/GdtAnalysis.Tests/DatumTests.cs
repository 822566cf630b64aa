using System;
using System.Linq;
using MidaVex.GdtAnalysis;
using MidaVex.Geometry;
using Xunit;

namespace GdtAnalysis.Tests
{
    /// <summary>
    /// Measured features of a block (x, y, z >= 0) and its holes, made from exact points: the
    /// nominal points, and the actual points moved by a rigid motion (rotation about z, then shift).
    /// </summary>
    internal static class Block
    {
        internal struct Motion
        {
            internal double Deg, Dx, Dy, Dz;

            internal Motion(double deg, double dx, double dy, double dz)
            {
                Deg = deg;
                Dx = dx;
                Dy = dy;
                Dz = dz;
            }

            internal GeoPoint Point(double x, double y, double z)
            {
                double c = Math.Cos(Deg * Math.PI / 180), s = Math.Sin(Deg * Math.PI / 180);
                return new GeoPoint(c * x - s * y + Dx, s * x + c * y + Dy, z + Dz);
            }

            internal GeoUnitVector Normal(double i, double j, double k)
            {
                double c = Math.Cos(Deg * Math.PI / 180), s = Math.Sin(Deg * Math.PI / 180);
                return new GeoUnitVector(c * i - s * j, s * i + c * j, k);
            }
        }

        internal static readonly Motion Still = new Motion();

        private static CompPt Comp(Motion m, double x, double y, double z, double i, double j, double k)
        {
            return new CompPt(m.Point(x, y, z), m.Normal(i, j, k), new GeoPoint(x, y, z), new GeoUnitVector(i, j, k));
        }

        /// <summary>A measured plane: a 3 x 3 grid of points 10 apart around (x, y, z), normal i, j, k.</summary>
        internal static GdtPlane Plane(double x, double y, double z, double i, double j, double k, Motion m)
        {
            double[] u = Math.Abs(k) > 0.9 ? new double[] { 1, 0, 0 } : new double[] { 0, 0, 1 };
            double[] v = { j * u[2] - k * u[1], k * u[0] - i * u[2], i * u[1] - j * u[0] };
            CompPtCollection pts = new CompPtCollection();
            for (int a = -1; a <= 1; a++)
                for (int b = -1; b <= 1; b++)
                    pts.Add(Comp(m, x + 10 * (a * u[0] + b * v[0]), y + 10 * (a * u[1] + b * v[1]), z + 10 * (a * u[2] + b * v[2]), i, j, k));
            GeoPlane nominal = new GeoPlane();
            nominal.XYZIJK(x, y, z, i, j, k);
            GdtPlane plane = new GdtPlane();
            plane.SetNomPlane(nominal);
            plane.SetCompPts(pts);
            return plane;
        }

        /// <summary>
        /// A measured cylinder along z from z0 to z1: nominal at (cx, cy) with radius r; its actual
        /// points on radius ar about (cx + dx, cy + dy), moved by m; 8 points at each of 3 heights.
        /// A hole's normals point at its axis; taper grows the actual radius per unit of z.
        /// </summary>
        internal static GdtCylinder Cylinder(double cx, double cy, double r, double z0, double z1, bool hole, double dx = 0, double dy = 0, double ar = 0, Motion m = default(Motion), double taper = 0)
        {
            ar = ar > 0 ? ar : r;
            double sign = hole ? -1 : 1;
            CompPtCollection pts = new CompPtCollection();
            foreach (double z in new[] { z0, (z0 + z1) / 2, z1 })
            {
                double rz = ar + taper * (z - z0);
                for (int n = 0; n < 8; n++)
                {
                    double a = n * Math.PI / 4, c = Math.Cos(a), s = Math.Sin(a);
                    pts.Add(new CompPt(m.Point(cx + dx + rz * c, cy + dy + rz * s, z), m.Normal(sign * c, sign * s, 0), new GeoPoint(cx + r * c, cy + r * s, z), new GeoUnitVector(sign * c, sign * s, 0)));
                }
            }
            GeoCylinder nominal = new GeoCylinder();
            nominal.XYZIJKR(cx, cy, z0, 0, 0, 1, r);
            GdtCylinder cylinder = new GdtCylinder();
            cylinder.IsInner = hole;
            cylinder.SetNomCylinder(nominal);
            cylinder.SetCompPts(pts);
            return cylinder;
        }

        /// <summary>The bottom (A), left (B) and front (C) faces of the block, moved by m.</summary>
        internal static GdtFeature[] Faces(Motion m)
        {
            return new GdtFeature[] { Plane(15, 15, 0, 0, 0, -1, m), Plane(0, 15, 5, -1, 0, 0, m), Plane(15, 0, 5, 0, -1, 0, m) };
        }

        internal static GdtAppliedDatumCollection Datum(string id, params GdtFeature[] features)
        {
            GdtAppliedDatumCollection tier = new GdtAppliedDatumCollection();
            GdtCommonDatumGroup group = new GdtCommonDatumGroup();
            foreach (GdtFeature f in features)
            {
                GdtDatum d = new GdtDatum();
                d.Feature = f;
                d.DatumIdentifier = id;
                if (features.Length == 1)
                    tier.Add(new GdtAppliedDatum(d));
                else
                    group.Add(new GdtAppliedDatum(d));
            }
            if (group.Count > 0)
                tier.CommonDatumGroup.Add(group);
            return tier;
        }

        /// <summary>Gives the tolerance the datums: primary, secondary, tertiary (those given).</summary>
        internal static T With<T>(T tol, params GdtFeature[] datums) where T : GdtWithDatums
        {
            if (datums.Length > 0) tol.SetPrimaryDatums(Datum("A", datums[0]));
            if (datums.Length > 1) tol.SetSecondaryDatums(Datum("B", datums[1]));
            if (datums.Length > 2) tol.SetTertiaryDatums(Datum("C", datums[2]));
            return tol;
        }

        internal static bool[] Dofs(GdtWithDatums tol)
        {
            bool tx = false, ty = false, tz = false, rx = false, ry = false, rz = false;
            tol.NominalDOFs(ref tx, ref ty, ref tz, ref rx, ref ry, ref rz);
            return new[] { tx, ty, tz, rx, ry, rz };
        }
    }

    public class DatumTests
    {
        private const double Eps = 1e-6;

        [Fact]
        public void ActualTransformFollowsARotatedAndShiftedPart()
        {
            GdtPosition tol = Block.With(new GdtPosition(), Block.Faces(new Block.Motion(2, 0.5, -0.3, 0.2)));
            GeoTransform nom = tol.VerifyNominalDatums();
            // z = A's normal (0, 0, -1), x = B's normal (-1, 0, 0), y = z x x = (0, 1, 0), origin 0.
            Assert.Equal(-1, nom.R1C1, 9);
            Assert.Equal(1, nom.R2C2, 9);
            Assert.Equal(-1, nom.R3C3, 9);
            Assert.Equal(0, nom.X, 9);

            GeoTransform act = tol.VerifyActualDatums();
            double c = Math.Cos(2 * Math.PI / 180), s = Math.Sin(2 * Math.PI / 180);
            Assert.Equal(-c, act.R1C1, 6);
            Assert.Equal(-s, act.R1C2, 6);
            Assert.Equal(-s, act.R2C1, 6);
            Assert.Equal(c, act.R2C2, 6);
            Assert.Equal(-1, act.R3C3, 6);
            Assert.Equal(0.5, act.X, 6);
            Assert.Equal(-0.3, act.Y, 6);
            Assert.Equal(0.2, act.Z, 6);
            Assert.False(tol.DatumsDontFit);
        }

        [Fact]
        public void DegreesOfFreedomAndClassOfPlaneLinePointFrames()
        {
            GdtFeature plane = Block.Plane(15, 15, 0, 0, 0, 1, Block.Still);
            GdtReferenceLine line = new GdtReferenceLine();
            GeoLine g = new GeoLine();
            g.XYZIJK(0, 0, 0, 1, 0, 0);
            line.SetNomLine(g);
            GdtReferencePoint point = new GdtReferencePoint();
            point.SetNomPoint(new GeoPoint(0, 0, 0));

            int table = 0;
            bool parallel = true;
            GdtPosition tol = Block.With(new GdtPosition(), plane);
            Assert.Equal(new[] { false, false, true, true, true, false }, Block.Dofs(tol));
            tol.GetDatumClassInfo(ref table, ref parallel);
            Assert.Equal(4, table);

            Block.With(tol, plane, line);
            Assert.Equal(new[] { false, true, true, true, true, true }, Block.Dofs(tol));
            tol.GetDatumClassInfo(ref table, ref parallel);
            Assert.Equal(6, table);

            Block.With(tol, plane, line, point);
            Assert.Equal(new[] { true, true, true, true, true, true }, Block.Dofs(tol));
            tol.GetDatumClassInfo(ref table, ref parallel);
            Assert.Equal(7, table);
            Assert.False(parallel);

            // Overriding the DOFs to the primary's narrows the actual DOFs and reports the limit.
            tol.SetOverrideDOFs(true, false, false, true, true, true, false);
            bool tx = true, ty = true, tz = false, rx = false, ry = false, rz = true, limited = false;
            tol.ActualDOFs(ref tx, ref ty, ref tz, ref rx, ref ry, ref rz, ref limited);
            Assert.Equal(new[] { false, false, true, true, true, false }, new[] { tx, ty, tz, rx, ry, rz });
            Assert.True(limited);
        }

        [Fact]
        public void CommonDatumAxisRunsThroughBothCylinders()
        {
            // A at x = 0.1 (z 0..10) and B at x = -0.1 (z 30..40): the common axis joins their axis
            // points (0.1, 0, 5) and (-0.1, 0, 35); the origin is where it crosses the plane z = 0
            // normal to it.
            GdtCylinder a = Block.Cylinder(0, 0, 5, 0, 10, false, 0.1, 0);
            GdtCylinder b = Block.Cylinder(0, 0, 5, 30, 40, false, -0.1, 0);
            GdtPosition tol = new GdtPosition();
            tol.SetPrimaryDatums(Block.Datum("A-B", a, b));
            GeoTransform act = tol.VerifyActualDatums();
            double l2 = 0.2 * 0.2 + 30 * 30;
            Assert.Equal(-0.2 / Math.Sqrt(l2), act.R3C1, 7);
            Assert.Equal(30 / Math.Sqrt(l2), act.R3C3, 7);
            Assert.Equal(0.2 * 600 / l2, act.X, 7);
            Assert.Equal(20 - 30 * 600 / l2, act.Z, 7);
            Assert.Equal(new[] { true, true, false, true, true, false }, Block.Dofs(tol));
        }

        [Fact]
        public void LimitedDofFitKeepsOnlyTheEnabledMotionAndReportsTheDatumZones()
        {
            GdtFeature[] faces = Block.Faces(new Block.Motion(0, 0.5, -0.3, 0.2));
            GdtPosition tol = Block.With(new GdtPosition(), faces);
            tol.SetOverrideDOFs(true, false, false, true, true, true, false);
            bool fit = true;
            DatumZoneCollection zones = new DatumZoneCollection();
            GeoTransform t = tol.VerifyActualDatumsLimitedDOF(ref fit, zones);
            Assert.Equal(0, t.X, 9);
            Assert.Equal(0, t.Y, 9);
            Assert.Equal(0.2, t.Z, 9);
            Assert.False(fit);
            Assert.Equal(3, zones.Count);
            Assert.Same(faces[1], zones[1].Feature);
            Assert.Equal(-0.001, zones[0].ZoneDeviation, 9);
            Assert.Equal(0.5 - 0.001, zones[1].ZoneDeviation, 9);
            Assert.Equal(0.3 - 0.001, zones[2].ZoneDeviation, 9);
        }

        [Fact]
        public void RpsFindsTheKnownOffsetAndRotation()
        {
            // 3-2-1 plane constraints; the actual points are the nominal ones turned 1 degree about z
            // and moved by d, so the alignment is Rz(-1 degree) and -Rz(-1 degree) d.
            double[][] nom = { new double[] { 0, 0, 0, 0, 0, 1 }, new double[] { 100, 0, 0, 0, 0, 1 }, new double[] { 0, 100, 0, 0, 0, 1 }, new double[] { 0, 20, 5, 1, 0, 0 }, new double[] { 0, 80, 5, 1, 0, 0 }, new double[] { 30, 0, 5, 0, 1, 0 } };
            Block.Motion m = new Block.Motion(1, 0.4, -0.25, 0.1);
            RpsConstraintCollection cons = new RpsConstraintCollection();
            foreach (double[] n in nom)
                cons.Add(new RpsConstraint(new GeoPoint(n[0], n[1], n[2]), new GeoUnitVector(n[3], n[4], n[5]), m.Point(n[0], n[1], n[2]), RpsConstraint.RpsConstraintType.Plane));
            GeoTransform t = new GeoTransform();
            bool tx = true, ty = true, tz = true, rx = true, ry = true, rz = true;
            double residual = -1;
            Assert.True(GdtWithDatums.RpsOptimization(GdtActualNominal.Actual, cons, t, ref tx, ref ty, ref tz, ref rx, ref ry, ref rz, ref residual, null));
            double c = Math.Cos(Math.PI / 180), s = Math.Sin(Math.PI / 180);
            Assert.Equal(c, t.R1C1, 9);
            Assert.Equal(s, t.R1C2, 9);
            Assert.Equal(-(c * 0.4 + s * -0.25), t.X, 9);
            Assert.Equal(-(-s * 0.4 + c * -0.25), t.Y, 9);
            Assert.Equal(-0.1, t.Z, 9);
            Assert.Equal(0, residual, 9);
            Assert.True(tx && ty && tz && rx && ry && rz);
        }

        [Fact]
        public void SimultaneousAnalysisEvaluatesThePositionsOfItsConfigurationInOneFrame()
        {
            GdtFeature[] faces = Block.Faces(Block.Still);
            CommandConfiguration cfg = MidaVex.GdtAnalysis.GDTAnalysis.CreateCommandConfiguration();
            GdtPosition p1 = Block.With(new GdtPosition(), faces);
            GdtPosition p2 = Block.With(new GdtPosition(), faces);
            GdtPosition other = Block.With(new GdtPosition(), faces);
            p1.Feature = Block.Cylinder(20, 15, 3, 0, 10, true, 0.03, 0.04);
            p2.Feature = Block.Cylinder(40, 15, 3, 0, 10, true, 0, -0.1);
            other.Feature = p1.Feature;
            p1.Tolerance = p2.Tolerance = 0.15;
            p1.Configuration = p2.Configuration = cfg;

            GdtSimultaneousAnalysis analysis = new GdtSimultaneousAnalysis();
            analysis.Configuration = cfg;
            Assert.True(analysis.Check());
            Assert.True(analysis.Evaluate());
            Assert.Equal(0.1, p1.GetResults()[0].MeasuredDeviation, 6);
            Assert.Equal(0, p1.GetResults()[0].DistOutOfTol, 6);
            Assert.Equal(0.2, p2.GetResults()[0].MeasuredDeviation, 6);
            Assert.Equal(0.05, p2.GetResults()[0].DistOutOfTol, 6);
            Assert.Equal(0, other.GetResults().Count);
        }

        /// <summary>Records each call as "current/count" and stops at analysis StopAt.</summary>
        private sealed class Progress : IGdtMultipleAnalysisUpdate
        {
            internal int StopAt;
            internal readonly System.Collections.Generic.List<string> Calls = new System.Collections.Generic.List<string>();

            public void CurrentState(int numberOfAnalysis, int currentAnalysis, ref bool stop)
            {
                Calls.Add(currentAnalysis + "/" + numberOfAnalysis);
                stop = currentAnalysis == StopAt;
            }
        }

        [Fact]
        public void SimultaneousAnalysisReportsItsProgressAndStopsWhenAsked()
        {
            GdtFeature[] faces = Block.Faces(Block.Still);
            CommandConfiguration cfg = MidaVex.GdtAnalysis.GDTAnalysis.CreateCommandConfiguration();
            GdtPosition[] positions = new GdtPosition[2];
            for (int i = 0; i < 2; i++)
            {
                positions[i] = Block.With(new GdtPosition(), faces);
                positions[i].Feature = Block.Cylinder(20 + 20 * i, 15, 3, 0, 10, true);
                positions[i].Tolerance = 0.15;
                positions[i].Configuration = cfg;
            }
            Progress progress = new Progress();
            positions[1].GdtMultipleAnalysis = progress;

            GdtSimultaneousAnalysis analysis = new GdtSimultaneousAnalysis { Configuration = cfg };
            Assert.True(analysis.Evaluate());
            Assert.Equal(new[] { "1/2", "2/2" }, progress.Calls);

            progress.Calls.Clear();
            progress.StopAt = 2;
            CommandErrorMessageCollection msgs = new CommandErrorMessageCollection();
            Assert.False(analysis.EvaluateWithMsgs(msgs));
            Assert.True(msgs.Count > 0);
            Assert.Equal(new[] { "1/2", "2/2" }, progress.Calls);
        }

        /// <summary>The cylinder with its actual points turned by deg about the y axis.</summary>
        private static GdtCylinder Tilted(GdtCylinder cylinder, double deg)
        {
            double c = Math.Cos(deg * Math.PI / 180), s = Math.Sin(deg * Math.PI / 180);
            CompPtCollection pts = new CompPtCollection();
            for (int n = 0; n < cylinder.GetNbCompPoints(); n++)
            {
                double nx = 0, ny = 0, nz = 0, ni = 0, nj = 0, nk = 0, ax = 0, ay = 0, az = 0, ai = 0, aj = 0, ak = 0;
                cylinder.GetCompPoint(n, ref nx, ref ny, ref nz, ref ni, ref nj, ref nk, ref ax, ref ay, ref az, ref ai, ref aj, ref ak);
                pts.Add(new CompPt(new GeoPoint(c * ax + s * az, ay, -s * ax + c * az), new GeoUnitVector(c * ai + s * ak, aj, -s * ai + c * ak), new GeoPoint(nx, ny, nz), new GeoUnitVector(ni, nj, nk)));
            }
            cylinder.SetCompPts(pts);
            return cylinder;
        }

        [Fact]
        public void DatumTableThresholdsDecideContainmentAndPerpendicularity()
        {
            // A point 0.5 off the primary axis (z through 0) is not contained within it at the
            // default 0.001, so it clocks x towards itself; within 1 it is contained and x stays.
            CommandConfiguration cfg = MidaVex.GdtAnalysis.GDTAnalysis.CreateCommandConfiguration();
            GdtPosition tol = Block.With(new GdtPosition(), C2.RefLine(0, 0, 0, 0, 0, 1), C2.RefPoint(0, 0.5, 10));
            tol.Configuration = cfg;
            Assert.Equal(1, tol.VerifyNominalDatums().R1C2, 9);
            cfg.DatumEvaluatorNotContainedWithin = 1;
            Assert.Equal(1, tol.VerifyNominalDatums().R1C1, 9);

            // An axis through (15, 15, 5) rising 0.5 degree from the primary plane z = 0 is
            // perpendicular to its normal within the default 1 degree: it lies along the plane and
            // leaves x free (origin x 0). Within 0.1 degree it is not, and pierces the plane at
            // x = 15 - 5 / tan(0.5 degree).
            double a = 0.5 * Math.PI / 180;
            Block.With(tol, Block.Plane(15, 15, 0, 0, 0, 1, Block.Still), C2.RefLine(15, 15, 5, Math.Cos(a), 0, Math.Sin(a)));
            Assert.Equal(0, tol.VerifyNominalDatums().X, 9);
            cfg.DatumEvaluatorVectorPerpendicular = 0.1 * Math.PI / 180;
            GeoTransform t = tol.VerifyNominalDatums();
            Assert.Equal(15 - 5 / Math.Tan(a), t.X, 6);
            Assert.Equal(15, t.Y, 9);
        }

        [Fact]
        public void DatumFrameSwitchesChangeHowDatumsAreSimulated()
        {
            CommandConfiguration cfg = MidaVex.GdtAnalysis.GDTAnalysis.CreateCommandConfiguration();
            GdtPosition tol = new GdtPosition { Configuration = cfg };

            // Three points along y = 20 above the primary plane: a rotation datum by default (the
            // origin keeps y = 0), a line datum when asked (y = 20).
            tol.SetPrimaryDatums(Block.Datum("A", Block.Plane(15, 15, 0, 0, 0, 1, Block.Still)));
            tol.SetSecondaryDatums(Block.Datum("B", C2.RefPoint(10, 20, 5), C2.RefPoint(20, 20, 5), C2.RefPoint(30, 20, 5)));
            Assert.Equal(0, tol.VerifyNominalDatums().Y, 9);
            cfg.UsePatternOfLinearPointsAsLineDatum = true;
            Assert.Equal(20, tol.VerifyNominalDatums().Y, 9);

            // Common datum planes around x = 15 and x = 115, the second measured 0.1 off its nominal.
            // One by one they give a level mid plane. Fitted as one element (coplanar, the ISO way)
            // or at their basic distance (10 apart) they give one plane through all 18 points,
            // rising 45 / 46200 per unit of x (sums over x - 65 and z - 0.05).
            double rise = 45.0 / 46200, tilt = -rise / Math.Sqrt(1 + rise * rise);
            Block.Motion up = new Block.Motion(0, 0, 0, 0.1);
            tol.SetSecondaryDatums(new GdtAppliedDatumCollection());
            GdtFeature[] ab = { Block.Plane(15, 15, 0, 0, 0, 1, Block.Still), Block.Plane(115, 15, 0, 0, 0, 1, up) };
            tol.SetPrimaryDatums(Block.Datum("A-B", ab));
            Assert.Equal(0, tol.VerifyActualDatums().R3C1, 9);
            // Evaluated for an ISO standard, the common datum is simulated the ISO way whatever the
            // switch; for the other standards only with it. The plane z = 10 over x 55 .. 75, profiled
            // to A-B, lies 9.95 above the level mid plane; the ISO plane through (65, 15, 0.05) turns
            // its distances to (9.95 -+ 10 rise) / sqrt(1 + rise^2). Parallel to A-B it spans 20 |tilt|.
            GdtSurfaceProfile profile = new GdtSurfaceProfile { Feature = Block.Plane(65, 15, 10, 0, 0, 1, Block.Still), Tolerance = 0.1, Configuration = cfg };
            profile.SetPrimaryDatums(Block.Datum("A-B", ab));
            GdtParallelism parallelism = new GdtParallelism { Feature = profile.Feature, Tolerance = 0.1, Configuration = cfg };
            parallelism.SetPrimaryDatums(Block.Datum("A-B", ab));
            Func<GdtObject.GdtStandard, double[]> deviations = std =>
            {
                Assert.True(profile.EvaluatePerStandard(std) && parallelism.EvaluatePerStandard(std));
                double[] d = profile.GetResults().Cast<GdtProfileResult>().Select(r => r.MeasuredDeviation).ToArray();
                return new[] { d.Min(), d.Max(), parallelism.GetResults()[0].MeasuredDeviation }.Select(v => Math.Round(v, 6)).ToArray();
            };
            double[] level = { -0.05, -0.05, 0 }, iso = new[] { (9.95 - 10 * rise) / Math.Sqrt(1 + rise * rise) - 10, (9.95 + 10 * rise) / Math.Sqrt(1 + rise * rise) - 10, -20 * tilt }.Select(v => Math.Round(v, 6)).ToArray();
            Assert.Equal(iso, deviations(GdtObject.GdtStandard.ISO12));
            Assert.Equal(tilt, tol.VerifyActualDatums(GdtObject.GdtStandard.ISO17, null).R3C1, 6);
            Assert.Equal(level, deviations(GdtObject.GdtStandard.ASME09));
            cfg.UseISOCommonDatums = true;
            Assert.Equal(iso, deviations(GdtObject.GdtStandard.ASME09));
            Assert.Equal(tilt, tol.VerifyActualDatums().R3C1, 6);
            tol.SetPrimaryDatums(Block.Datum("A-B", Block.Plane(15, 15, 0, 0, 0, 1, Block.Still), Block.Plane(115, 15, 10, 0, 0, 1, up)));
            Assert.Equal(0, tol.VerifyActualDatums().R3C1, 9);
            cfg.UseASME09BasicDistance = true;
            Assert.Equal(tilt, tol.VerifyActualDatums().R3C1, 6);
            cfg.UseASME09BasicDistance = false;

            // Parallel cylinders 50 apart: a long one (z 0..40) measured 0.4 degree tilted, a short
            // one (z 0..10) straight. One after another the mid axis leans by half the tilt; fitted
            // with one direction, by the tilt weighted by their spreads along z, 6400 : 400.
            double half = Math.Sin(0.2 * Math.PI / 180), weighted = Math.Sin(0.4 * 16.0 / 17 * Math.PI / 180);
            GdtFeature[] pair = { Tilted(Block.Cylinder(0, 0, 5, 0, 40, false), 0.4), Block.Cylinder(50, 0, 5, 0, 10, false) };
            tol.SetPrimaryDatums(Block.Datum("A-B", pair));
            Assert.Equal(half, tol.VerifyActualDatums().R3C1, 9);
            cfg.SolveCommonDatumParallelLinearCylindersSimultaneously = true;
            Assert.Equal(weighted, tol.VerifyActualDatums().R3C1, 6);
            // The same cylinders as a pattern (both datums side by side in the tier), switched in the
            // global configuration, the only one that has this switch.
            GdtAppliedDatumCollection pattern = new GdtAppliedDatumCollection();
            foreach (GdtFeature f in pair)
                pattern.Add(new GdtAppliedDatum(new GdtDatum { Feature = f, DatumIdentifier = "A" }));
            GdtPosition global = new GdtPosition();
            global.SetPrimaryDatums(pattern);
            Assert.Equal(half, global.VerifyActualDatums().R3C1, 9);
            try
            {
                MidaVex.GdtAnalysis.GDTAnalysis.SolveParallelCylindersSimultaneously = true;
                Assert.Equal(weighted, global.VerifyActualDatums().R3C1, 6);
            }
            finally
            {
                MidaVex.GdtAnalysis.GDTAnalysis.SolveParallelCylindersSimultaneously = false;
            }
        }

        [Fact]
        public void DatumsThatDoNotFitStopTheEvaluation()
        {
            // A-B nominally coaxial, but B is measured tilted by 10 degrees.
            GdtCylinder a = Block.Cylinder(0, 0, 5, 0, 10, false);
            GdtCylinder b = Block.Cylinder(0, 0, 5, 30, 40, false, 0, 0, 0, new Block.Motion(0, 0, 0, 0));
            CompPtCollection tilted = new CompPtCollection();
            double t = Math.Tan(10 * Math.PI / 180);
            for (int n = 0; n < b.GetNbCompPoints(); n++)
            {
                double nx = 0, ny = 0, nz = 0, ni = 0, nj = 0, nk = 0, ax = 0, ay = 0, az = 0, ai = 0, aj = 0, ak = 0;
                b.GetCompPoint(n, ref nx, ref ny, ref nz, ref ni, ref nj, ref nk, ref ax, ref ay, ref az, ref ai, ref aj, ref ak);
                tilted.Add(new CompPt(new GeoPoint(ax + az * t, ay, az), new GeoUnitVector(ai, aj, ak), new GeoPoint(nx, ny, nz), new GeoUnitVector(ni, nj, nk)));
            }
            b.SetCompPts(tilted);
            GdtPosition tol = new GdtPosition();
            tol.SetPrimaryDatums(Block.Datum("A-B", a, b));
            tol.Feature = Block.Cylinder(0, 0, 2, 15, 25, true);
            tol.Tolerance = 0.1;

            Assert.NotNull(tol.VerifyNominalDatums());
            CommandErrorMessageCollection msgs = new CommandErrorMessageCollection();
            Assert.Null(tol.VerifyActualDatums(msgs));
            Assert.True(msgs.Count > 0);
            Assert.True(tol.DatumsDontFit);
            msgs = new CommandErrorMessageCollection();
            Assert.False(tol.EvaluateWithMsgs(msgs));
            Assert.True(msgs.Count > 0);
            Assert.Equal(0, tol.GetResults().Count);
        }

        /// <summary>
        /// A free-form patch z = F(x) + F(y), F(u) = (u^3 / 3 - 250 u) / 300, on a 4 x 4 grid at
        /// +-10, +-20: slopes F' = -0.5 at +-10 and 0.5 at +-20, so every normal has length
        /// sqrt(1.5). The actual points are raised by 0.02 c(x) c(y) along the normal (c = 1 at +-10,
        /// -1 at +-20: a pattern no motion of the patch reproduces), turned 0.5 degree about x and
        /// shifted by (0.1, 0, 0.3).
        /// </summary>
        private static GdtSurface Patch()
        {
            Func<double, double> f = u => (u * u * u / 3 - 250 * u) / 300, df = u => (u * u - 250) / 300;
            double a = 0.5 * Math.PI / 180, ca = Math.Cos(a), sa = Math.Sin(a), nl = Math.Sqrt(1.5);
            CompPtCollection pts = new CompPtCollection();
            foreach (double x in new[] { -20.0, -10, 10, 20 })
                foreach (double y in new[] { -20.0, -10, 10, 20 })
                {
                    double i = -df(x) / nl, j = -df(y) / nl, k = 1 / nl, z = f(x) + f(y), d = 0.02 * (Math.Abs(x) == 10 ? 1 : -1) * (Math.Abs(y) == 10 ? 1 : -1);
                    double px = x + d * i, py = y + d * j, pz = z + d * k;
                    pts.Add(new CompPt(new GeoPoint(px + 0.1, ca * py - sa * pz, sa * py + ca * pz + 0.3), new GeoUnitVector(i, ca * j - sa * k, sa * j + ca * k),
                        new GeoPoint(x, y, z), new GeoUnitVector(i, j, k)));
                }
            GdtSurface patch = new GdtSurface();
            patch.SetCompPts(pts);
            return patch;
        }

        [Fact]
        public void SurfaceDatumFitsTheMotionsOfItsDefinitionType()
        {
            // The patch profiled to itself as datum A: all six motions fitted (minimum deviation)
            // leave the raised +-0.02; with TzRxRy the shift 0.1 along x stays, 0.1 x -F'/sqrt(1.5).
            GdtSurface patch = Patch();
            GdtSurfaceProfile profile = Block.With(new GdtSurfaceProfile { Feature = patch, Tolerance = 0.1 }, patch);
            Assert.True(profile.Evaluate());
            double[] expected = patch.GetCompPts().Cast<CompPt>().Select(c => 0.02 * (Math.Abs(c.GetNomPoint().X) == 10 ? 1 : -1) * (Math.Abs(c.GetNomPoint().Y) == 10 ? 1 : -1)).ToArray();
            Assert.Equal(expected, profile.GetResults().Cast<GdtProfileResult>().Select(r => Math.Round(r.MeasuredDeviation, 4)));

            patch.DatumSurfaceEvaluationTechnique = GdtSurface.GdtDatumSurfaceEvaluationTech.LeastSquares;
            patch.SetDatumDefinition(GdtSurface.GdtDatumDefinitionType.TzRxRy, null);
            Assert.True(profile.Evaluate());
            double shift = 0.1 * 0.5 / Math.Sqrt(1.5);
            expected = patch.GetCompPts().Cast<CompPt>().Select((c, n) => expected[n] + (Math.Abs(c.GetNomPoint().X) == 10 ? shift : -shift)).Select(d => Math.Round(d, 4)).ToArray();
            Assert.Equal(expected, profile.GetResults().Cast<GdtProfileResult>().Select(r => Math.Round(r.MeasuredDeviation, 4)));
        }

        [Fact]
        public void MinimumDeviationSurfaceDatumReachesTheLeastLargestDeviation()
        {
            // z = 0.02x^2 - 0.015y^2 + 0.005xy + 0.1x on a 4 x 4 grid; point i raised by
            // 0.012 sin(1.7i + 0.3) cos(0.9i) along its normal, then the whole turned by
            // Rz 0.2, Ry -0.3, Rx 0.4 degrees (x first) and shifted by (0.15, -0.08, 0.25): the
            // least largest deviation is 0.007607, with 7 points at the bound.
            double[] g = { -30, -10, 10, 30 };
            double r = Math.PI / 180, cz = Math.Cos(0.2 * r), sz = Math.Sin(0.2 * r), cy = Math.Cos(-0.3 * r), sy = Math.Sin(-0.3 * r), cx = Math.Cos(0.4 * r), sx = Math.Sin(0.4 * r);
            Func<double[], double[]> turn = v =>
            {
                double y1 = cx * v[1] - sx * v[2], z1 = sx * v[1] + cx * v[2];
                double x2 = cy * v[0] + sy * z1, z2 = -sy * v[0] + cy * z1;
                return new[] { cz * x2 - sz * y1, sz * x2 + cz * y1, z2 };
            };
            CompPtCollection pts = new CompPtCollection();
            for (int i = 0; i < 16; i++)
            {
                double x = g[i / 4], y = g[i % 4], fx = 0.04 * x + 0.005 * y + 0.1, fy = -0.03 * y + 0.005 * x, nl = Math.Sqrt(fx * fx + fy * fy + 1);
                double[] n = { -fx / nl, -fy / nl, 1 / nl };
                double d = 0.012 * Math.Sin(1.7 * i + 0.3) * Math.Cos(0.9 * i), z = 0.02 * x * x - 0.015 * y * y + 0.005 * x * y + 0.1 * x;
                double[] a = turn(new[] { x + d * n[0], y + d * n[1], z + d * n[2] }), an = turn(n);
                pts.Add(new CompPt(new GeoPoint(a[0] + 0.15, a[1] - 0.08, a[2] + 0.25), new GeoUnitVector(an[0], an[1], an[2]), new GeoPoint(x, y, z), new GeoUnitVector(n[0], n[1], n[2])));
            }
            GdtSurface surface = new GdtSurface { DatumSurfaceEvaluationTechnique = GdtSurface.GdtDatumSurfaceEvaluationTech.MinimumDeviation };
            surface.SetCompPts(pts);
            GdtSurfaceProfile profile = Block.With(new GdtSurfaceProfile { Feature = surface, Tolerance = 0.1 }, surface);
            Assert.True(profile.Evaluate());
            double[] dev = profile.GetResults().Cast<GdtProfileResult>().Select(p => Math.Abs(p.MeasuredDeviation)).ToArray();
            Assert.Equal(0.007607, dev.Max(), 6);
            Assert.Equal(7, dev.Count(v => v > dev.Max() - 1e-6));
        }

        [Fact]
        public void PatternOfTwoHolesAsDatumBLocatesAndClocksTheFrame()
        {
            // B: holes at (10, 10) and (30, 10) measured 0.1 below and above: the frame turns by
            // atan(0.01) about their centre (20, 10), which moves the exact hole at (20, 20) by
            // 20 sin(atan(0.01) / 2) from where the frame expects it.
            GdtPattern pattern = new GdtPattern();
            GdtAppliedFeatureCollection holes = new GdtAppliedFeatureCollection();
            holes.Add(new GdtAppliedFeature(Block.Cylinder(10, 10, 3, 0, 10, true, 0, -0.1), GdtActualNominal.Actual));
            holes.Add(new GdtAppliedFeature(Block.Cylinder(30, 10, 3, 0, 10, true, 0, 0.1), GdtActualNominal.Actual));
            pattern.SetSubFeatures(holes);
            GdtPosition tol = Block.With(new GdtPosition(), Block.Plane(15, 15, 0, 0, 0, 1, Block.Still), pattern);
            tol.Feature = Block.Cylinder(20, 20, 3, 0, 10, true);
            tol.Tolerance = 0.3;
            Assert.Equal(new[] { true, true, true, true, true, true }, Block.Dofs(tol));
            Assert.True(tol.Evaluate());
            Assert.Equal(40 * Math.Sin(Math.Atan(0.01) / 2), tol.GetResults()[0].MeasuredDeviation, 5);
        }

        [Fact]
        public void OpenSlotAndCompoundWidthAsDatumBGiveTheirMidPlane()
        {
            // Walls at x = -2 and 2 measured 0.1 further along x: the mid plane B at x = 0.1 takes
            // the hole's 0.1 offset in x away, leaving 2 x 0.04.
            CompPtCollection pts = new CompPtCollection();
            foreach (double x in new[] { -2.0, 2 })
                foreach (double y in new[] { 10.0, 20 })
                    foreach (double z in new[] { 2.0, 8 })
                        pts.Add(new CompPt(new GeoPoint(x + 0.1, y, z), new GeoUnitVector(-x / 2, 0, 0), new GeoPoint(x, y, z), new GeoUnitVector(-x / 2, 0, 0)));
            GdtOpenSlot slot = new GdtOpenSlot();
            GeoOpenSlot nominal = new GeoOpenSlot();
            nominal.XYZIJK(0, 15, 5, 1, 0, 0, 4);
            slot.SetNomOpenSlot(nominal);
            slot.SetCompPts(pts);
            Block.Motion shift = new Block.Motion(0, 0.1, 0, 0);
            GdtCompoundWidth width = new GdtCompoundWidth();
            width.SetPlaneFeature1(Block.Plane(-2, 15, 5, 1, 0, 0, shift));
            width.SetPlaneFeature2(Block.Plane(2, 15, 5, -1, 0, 0, shift));
            foreach (GdtFeature b in new GdtFeature[] { slot, width })
            {
                GdtPosition tol = Block.With(new GdtPosition(), Block.Plane(15, 15, 0, 0, 0, 1, Block.Still), b, Block.Plane(15, 0, 5, 0, -1, 0, Block.Still));
                tol.Feature = Block.Cylinder(20, 15, 3, 0, 10, true, 0.1, 0.04);
                tol.Tolerance = 0.1;
                Assert.Equal(0.1, tol.VerifyActualDatums().X, 6);
                Assert.True(tol.Evaluate());
                Assert.Equal(0.08, tol.GetResults()[0].MeasuredDeviation, 6);
            }
        }
        [Fact]
        public void ConstructedAndFreeFormKindsGiveTheirDatumElements()
        {
            // As datum A: a compound hole (about a circle), an extrude (about its centre) and a surface
            // of revolution give an axis along z, a V groove its mid plane x = 0, an edge point a
            // point, a curve its plane z = 0 (measured at z = 0.2).
            GdtAppliedFeatureCollection circles = new GdtAppliedFeatureCollection();
            circles.Add(C2.N(C2.NomCircle<GdtCircle>(3, 4, -5, 2)));
            GdtCompoundHole hole = new GdtCompoundHole();
            hole.SetSubFeatures(circles);
            hole.SetReferenceFeature(C2.RefPlane(0, 0, 0, 0, 0, 1));
            GdtExtrude pocket = new GdtExtrude();
            pocket.SetSubFeatures(circles);
            pocket.SetReferenceFeature(C2.RefPlane(0, 0, 0, 0, 0, 1));
            GdtSurfaceOfRevolution revolution = new GdtSurfaceOfRevolution();
            GeoLine axis = new GeoLine();
            axis.XYZIJK(0, 0, 0, 0, 0, 1);
            revolution.SetNomAxis(axis);
            GdtCompoundWedge groove = new GdtCompoundWedge();
            groove.SetPlaneFeature1(C2.RefPlane(-1, 0, 1, 1, 0, 1));
            groove.SetPlaneFeature2(C2.RefPlane(1, 0, 1, -1, 0, 1));
            groove.SetNomWidthLocation(new GeoPoint(0, 0, 3));
            GdtEdgePoint edge = new GdtEdgePoint();
            edge.SetNomPoint(new GeoPoint(1, 2, 3));
            GdtCurve curve = new GdtCurve();
            CompPtCollection pts = new CompPtCollection();
            foreach (double x in new[] { 0.0, 5, 10 })
                pts.Add(new CompPt(new GeoPoint(x, x * x / 10, 0.2), new GeoUnitVector(0, 1, 0), new GeoPoint(x, x * x / 10, 0), new GeoUnitVector(0, 1, 0)));
            curve.SetCompPts(pts);

            bool[] axial = { true, true, false, true, true, false }, planar = { false, false, true, true, true, false };
            Assert.Equal(axial, Block.Dofs(Block.With(new GdtPosition(), hole)));
            Assert.Equal(axial, Block.Dofs(Block.With(new GdtPosition(), pocket)));
            Assert.Equal(axial, Block.Dofs(Block.With(new GdtPosition(), revolution)));
            GdtPosition tol = Block.With(new GdtPosition(), groove);
            Assert.Equal(1, Math.Abs(tol.VerifyNominalDatums().R3C1), 9);
            Assert.Equal(new[] { true, true, true, false, false, false }, Block.Dofs(Block.With(tol, edge)));
            Assert.Equal(2, tol.VerifyNominalDatums().Y, 9);
            Block.With(tol, curve);
            Assert.Equal(planar, Block.Dofs(tol));
            Assert.Equal(0.2, tol.VerifyActualDatums().Z, 9);
        }
    }
}
