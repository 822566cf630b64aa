using System;
using System.Collections.Generic;
using System.Linq;
using MidaVex.GdtAnalysis;
using MidaVex.Geometry;
using Xunit;

namespace GdtAnalysis.Tests
{
    /// <summary>
    /// Measured features made of generated points (actual = nominal + a known offset along the
    /// normal), datums on them, and the messages of a failed call.
    /// </summary>
    internal static class Parts
    {
        /// <summary>A comp point at (x, y, z) + d * n with nominal (x, y, z), normal n for both.</summary>
        internal static CompPt Pt(double x, double y, double z, double i, double j, double k, double d = 0)
        {
            GeoUnitVector n = new GeoUnitVector(i, j, k);
            return new CompPt(new GeoPoint(x + d * n.ComponentI, y + d * n.ComponentJ, z + d * n.ComponentK), n,
                new GeoPoint(x, y, z), new GeoUnitVector(i, j, k));
        }

        internal static CompPtCollection Pts(IEnumerable<CompPt> pts)
        {
            CompPtCollection c = new CompPtCollection();
            foreach (CompPt p in pts)
            {
                c.Add(p);
            }
            return c;
        }

        /// <summary>A plane feature of the points, its nominal the plane z = z0.</summary>
        internal static GdtPlane Plane(IEnumerable<CompPt> pts, double z0 = 0)
        {
            GdtPlane plane = new GdtPlane();
            GeoPlane nominal = new GeoPlane();
            nominal.XYZIJK(0, 0, z0, 0, 0, 1);
            plane.SetNomPlane(nominal);
            plane.SetCompPts(Pts(pts));
            return plane;
        }

        /// <summary>Grid points x, y in -20 .. 20 (step 10) at height z(x, y), normal +z.</summary>
        internal static IEnumerable<CompPt> Grid(Func<double, double, double> z)
        {
            for (int a = -2; a <= 2; a++)
            {
                for (int b = -2; b <= 2; b++)
                {
                    yield return Pt(10 * a, 10 * b, z(10 * a, 10 * b), 0, 0, 1);
                }
            }
        }

        /// <summary>
        /// Rings of 36 points (z, centre x, radius(angle)) of a cylinder along z with nominal
        /// radius 10; normals point outward.
        /// </summary>
        internal static GdtCylinder Cylinder(params (double z, double cx, Func<double, double> r)[] rings)
        {
            List<CompPt> pts = new List<CompPt>();
            foreach (var ring in rings)
            {
                for (int k = 0; k < 36; k++)
                {
                    double t = k * Math.PI / 18, c = Math.Cos(t), s = Math.Sin(t);
                    pts.Add(Pt(ring.cx + 10 * c, 10 * s, ring.z, c, s, 0, ring.r(t) - 10));
                }
            }
            GdtCylinder cylinder = new GdtCylinder();
            GeoCylinder nominal = new GeoCylinder();
            nominal.XYZIJKR(0, 0, 0, 0, 0, 1, 10);
            cylinder.SetNomCylinder(nominal);
            cylinder.SetCompPts(Pts(pts));
            return cylinder;
        }

        internal static GdtDatum Datum(GdtFeature feature)
        {
            GdtDatum datum = new GdtDatum();
            datum.DatumIdentifier = "A";
            datum.Feature = feature;
            return datum;
        }

        internal static void Primary(GdtWithDatums tolerance, GdtFeature datumFeature)
        {
            GdtAppliedDatumCollection datums = new GdtAppliedDatumCollection();
            datums.Add(new GdtAppliedDatum(Datum(datumFeature)));
            tolerance.SetPrimaryDatums(datums);
        }

        /// <summary>The datum plane z = -10 (actual = nominal).</summary>
        internal static GdtPlane DatumPlane()
        {
            return Plane(Grid((x, y) => -10), -10);
        }

        /// <summary>Evaluates and returns the message count (0 on success).</summary>
        internal static int FailingEvaluate(GdtAnnotation tolerance)
        {
            CommandErrorMessageCollection msgs = new CommandErrorMessageCollection();
            Assert.False(tolerance.EvaluateWithMsgs(msgs));
            return msgs.Count;
        }
    }

    public class FormToleranceTests
    {
        [Fact]
        public void FlatnessIsTheRangeAboutTheMinimumZonePlane()
        {
            // A bowl z = 0.0001 (x^2 + y^2): symmetric, so the zone planes stay level and the
            // flatness is 0.0001 * 800 = 0.08; tolerance 0.05 leaves it 0.03 out.
            GdtFlatness flatness = new GdtFlatness { Feature = Parts.Plane(Parts.Grid((x, y) => 1e-4 * (x * x + y * y))), Tolerance = 0.05 };
            Assert.True(flatness.Evaluate());
            GdtFlatnessResult r = flatness.GetResults()[0];
            Assert.Equal(0.08, r.MeasuredDeviation, 5);
            Assert.Equal(0.03, r.DistOutOfTol, 5);
            Assert.Equal(1.0, Math.Abs(r.ResultPlane.K), 6);
        }

        [Fact]
        public void FlatnessPerUnitAreaAndMedianPlane()
        {
            // One corner point raised 0.05: the 10 x 10 unit area around it (4 points) has the
            // twist 0.05 / 4 each way, a flatness of 0.025 (least squares).
            GdtFlatness flatness = new GdtFlatness { Feature = Parts.Plane(Parts.Grid((x, y) => x == 20 && y == 20 ? 0.05 : 0)), Tolerance = 0.03 };
            flatness.FlatnessEvaluationTechnique = GdtFlatness.GdtFlatnessEvalTech.LeastSquares;
            flatness.PerUnitArea = true;
            flatness.PerUnitAreaLength = 10;
            flatness.PerUnitAreaWidth = 10;
            Assert.True(flatness.Evaluate());
            Assert.Equal(0.025, flatness.GetResults()[0].MeasuredDeviation, 6);
            Assert.Equal(0.0, flatness.GetResults()[0].DistOutOfTol, 6);

            // A single face has no opposed points for a median plane.
            GdtFlatness median = new GdtFlatness { Feature = Parts.Plane(Parts.Grid((x, y) => 0)), Tolerance = 0.1 };
            median.ZoneType = GdtFlatness.GdtFlatnessZoneType.PlanarMedianFlatness;
            Assert.True(Parts.FailingEvaluate(median) > 0);
            Assert.True(median.OpposedPointsNotFound);
        }

        [Fact]
        public void StraightnessAcrossTheLineAndPerUnitLength()
        {
            // Five points along x, the middle one 0.02 up: 0.02 across (planar zone vector z);
            // per 20 long the three points (0, 0, 0.02) leave 0.01.
            GdtLine line = new GdtLine();
            line.SetCompPts(Parts.Pts(Enumerable.Range(0, 5).Select(n => Parts.Pt(10 * n, 0, 0, 0, 0, 1, n == 2 ? 0.02 : 0))));
            GdtStraightness straightness = new GdtStraightness { Feature = line, Tolerance = 0.015 };
            straightness.ZoneType = GdtStraightness.GdtStraightnessZoneType.PlanarMedianStraightness;
            Assert.True(Parts.FailingEvaluate(straightness) > 0);

            straightness.SetPlanarZoneVector(new GeoUnitVector(0, 0, 1));
            Assert.True(straightness.Evaluate());
            Assert.Equal(0.02, straightness.GetResults()[0].MeasuredDeviation, 6);
            Assert.Equal(0.005, straightness.GetResults()[0].DistOutOfTol, 6);

            straightness.PerUnitLength = true;
            straightness.PerUnitLengthDistance = 20;
            Assert.True(straightness.Evaluate());
            Assert.Equal(0.01, straightness.GetResults()[0].MeasuredDeviation, 6);
        }

        [Fact]
        public void CircularityPerCrossSectionAndCylindricity()
        {
            // Oval rings r = 10 + a cos 2t: circularity 2a per ring; a ring of two points is invalid.
            GdtCylinder oval = Parts.Cylinder((0, 0, t => 10 + 0.01 * Math.Cos(2 * t)), (10, 0, t => 10 + 0.005 * Math.Cos(2 * t)));
            GdtCircularity circularity = new GdtCircularity { Feature = oval, Tolerance = 0.015 };
            Assert.True(circularity.Evaluate());
            GdtCircularityResultCollection rings = circularity.GetResults();
            Assert.Equal(2, rings.Count);
            Assert.Equal(new[] { 0.02, 0.01 }, rings.Cast<GdtCircularityResult>().OrderBy(r => r.ResultCircle.Z).Select(r => Math.Round(r.MeasuredDeviation, 5)));
            Assert.False(circularity.InvalidCrossSectionFound);

            // A taper: radius 10 at z = 0 and 10.02 at z = 10 is 0.02 out of cylinder.
            GdtCylindricity cylindricity = new GdtCylindricity { Feature = Parts.Cylinder((0, 0, t => 10), (10, 0, t => 10.02)), Tolerance = 0.01 };
            Assert.True(cylindricity.Evaluate());
            Assert.Equal(0.02, cylindricity.GetResults()[0].MeasuredDeviation, 4);
            Assert.Equal(10.01, cylindricity.GetResults()[0].ResultCylinder.Radius, 4);
        }

        [Fact]
        public void StopEvaluationStopsCircularityBetweenItsSections()
        {
            GdtCircularity circularity = new GdtCircularity { Feature = Parts.Cylinder((0, 0, t => 10), (10, 0, t => 10)), Tolerance = 0.01 };
            circularity.Configuration = MidaVex.GdtAnalysis.GDTAnalysis.CreateCommandConfiguration();
            circularity.Configuration.StopEvaluation = true;
            Assert.True(Parts.FailingEvaluate(circularity) > 0);
            circularity.Configuration.StopEvaluation = false;
            Assert.True(circularity.Evaluate());
            Assert.Equal(2, circularity.GetResults().Count);
        }

        [Fact]
        public void MinimumZoneFlatnessStopsAtThePlaneTolerance()
        {
            // One corner of the grid raised 0.05. Least squares plane: slopes 0.05 * 20 / 5000 =
            // 0.0002 along x and y, height 0.002, so residuals from -0.008 (x + y = 30) to 0.04 (the
            // corner), a range of 0.048. The minimum zone tilts 0.000625 along both, which sets the
            // corner level with the opposite one, 40 * 0.000625 = 0.025 up, and (20, 10) 0.01875
            // down: 0.04375. A plane tolerance of 1 stops the search on its first simplex, at the
            // least squares plane; the line's tolerance leaves planes alone.
            GdtFlatness flatness = new GdtFlatness { Feature = Parts.Plane(Parts.Grid((x, y) => x == 20 && y == 20 ? 0.05 : 0)), Tolerance = 0.1 };
            flatness.Configuration = MidaVex.GdtAnalysis.GDTAnalysis.CreateCommandConfiguration();
            flatness.Configuration.MinimumSeparationLineTolerance = 1;
            Assert.True(flatness.Evaluate());
            Assert.Equal(0.04375, flatness.GetResults()[0].MeasuredDeviation, 5);
            flatness.Configuration.MinimumSeparationPlaneTolerance = 1;
            Assert.True(flatness.Evaluate());
            Assert.Equal(0.048, flatness.GetResults()[0].MeasuredDeviation, 5);
        }

        [Fact]
        public void FlatnessAndStraightnessNeedTheSpacingOfAPlaneAndALine()
        {
            // The level 40 x 40 grid (flatness 0) is no plane under a spacing minimum of 100 in the
            // flatness' configuration; five points 40 along x, the middle one 0.02 up (straightness
            // 0.02 across), are no line under a global spacing minimum of 50.
            GdtFlatness flatness = new GdtFlatness { Feature = Parts.Plane(Parts.Grid((x, y) => 0)), Tolerance = 0.1 };
            flatness.Configuration = MidaVex.GdtAnalysis.GDTAnalysis.CreateCommandConfiguration();
            Assert.True(flatness.Evaluate());
            Assert.Equal(0.0, flatness.GetResults()[0].MeasuredDeviation, 6);
            flatness.Configuration.SpacingMinimumForPlaneFeature = 100;
            Assert.Equal(1, Parts.FailingEvaluate(flatness));
            GdtLine line = new GdtLine();
            line.SetCompPts(Parts.Pts(Enumerable.Range(0, 5).Select(n => Parts.Pt(10 * n, 0, 0, 0, 0, 1, n == 2 ? 0.02 : 0))));
            GdtStraightness straightness = new GdtStraightness { Feature = line, Tolerance = 0.1 };
            straightness.ZoneType = GdtStraightness.GdtStraightnessZoneType.PlanarMedianStraightness;
            straightness.SetPlanarZoneVector(new GeoUnitVector(0, 0, 1));
            Assert.True(straightness.Evaluate());
            Assert.Equal(0.02, straightness.GetResults()[0].MeasuredDeviation, 6);
            try
            {
                MidaVex.GdtAnalysis.GDTAnalysis.SpacingMinimumForLineFeature = 50;
                Assert.Equal(1, Parts.FailingEvaluate(straightness));
            }
            finally
            {
                MidaVex.GdtAnalysis.GDTAnalysis.ResetThresholdsToDefault();
            }
        }
    }

    public class OrientationToleranceTests
    {
        [Fact]
        public void ParallelismOfATiltedPlane()
        {
            // z = 10 + 0.001 x over x in -20 .. 20: the actual plane spans 0.04 across the zone
            // parallel to datum plane A.
            GdtParallelism parallelism = new GdtParallelism { Feature = Parts.Plane(Parts.Grid((x, y) => 10 + 0.001 * x), 10), Tolerance = 0.03 };
            Parts.Primary(parallelism, Parts.DatumPlane());
            Assert.True(parallelism.Check());
            Assert.True(parallelism.Evaluate());
            GdtOrientationResult r = parallelism.GetResults()[0];
            Assert.Equal(0.04, r.MeasuredDeviation, 6);
            Assert.Equal(0.01, r.DistOutOfTol, 6);
        }

        [Fact]
        public void PerpendicularityOfAnAxisWithProjectedZone()
        {
            // The top ring is shifted 0.05 in x over 50: the axis ends lie 0.05 (+ 2 R sin^2 of the
            // tilt = 0.00002 from the rings' spread along the axis) across the axis zone normal to
            // A; projected 100 above the top, 0.1.
            GdtPerpendicularity perpendicularity = new GdtPerpendicularity { Feature = Parts.Cylinder((0, 0, t => 9.98), (50, 0.05, t => 9.98)), Tolerance = 0.06 };
            Parts.Primary(perpendicularity, Parts.DatumPlane());
            Assert.True(perpendicularity.Evaluate());
            Assert.Equal(0.05002, perpendicularity.GetResults()[0].MeasuredDeviation, 5);
            Assert.Equal(0.0, perpendicularity.GetResults()[0].DistOutOfTol, 6);

            perpendicularity.ProjectedZoneEnabled = true;
            perpendicularity.ProjectedZoneValue = 100;
            Assert.True(perpendicularity.Evaluate());
            Assert.Equal(0.1, perpendicularity.GetResults()[0].MeasuredDeviation, 5);
            Assert.Equal(0.04, perpendicularity.GetResults()[0].DistOutOfTol, 5);

            // At MMC the pin, 0.04 under its nominal diameter, adds a bonus of 0.04; MAX 0.08 caps it.
            perpendicularity.Modifier = GdtMCM.MMC;
            Assert.True(perpendicularity.Evaluate());
            Assert.Equal(0.1, perpendicularity.GetResults()[0].TolZoneSize, 4);
            perpendicularity.IsMaxTolerance = true;
            perpendicularity.MaxTolerance = 0.08;
            Assert.True(perpendicularity.Evaluate());
            Assert.Equal(0.02, perpendicularity.GetResults()[0].DistOutOfTol, 4);
        }

        [Fact]
        public void ParallelismOfEachLineElement()
        {
            // A twisted plane z = 10 + 0.001 x y / 20: its rows (cut normal to y) rise 0.002 |y|
            // over their 40 length; one result per row.
            GdtParallelism parallelism = new GdtParallelism { Feature = Parts.Plane(Parts.Grid((x, y) => 10 + 0.001 * x * y / 20), 10), Tolerance = 0.03 };
            Parts.Primary(parallelism, Parts.DatumPlane());
            parallelism.IsEachElement = true;
            Assert.True(Parts.FailingEvaluate(parallelism) > 0);
            parallelism.SetPlanarZoneVector(new GeoUnitVector(0, 1, 0));
            Assert.True(parallelism.Evaluate());
            Assert.Equal(new[] { 0.04, 0.02, 0.0, 0.02, 0.04 }, parallelism.GetResults().Cast<GdtOrientationResult>().Select(r => Math.Round(r.MeasuredDeviation, 6)));
        }

        [Fact]
        public void AngularityTakesTheBasicAngleFromTheNominals()
        {
            // Nominal 30 degrees to A, actual 0.001 rad more: 40 long across the zone, 40 sin 0.001.
            double a0 = Math.PI / 6, a = a0 + 0.001;
            List<CompPt> pts = new List<CompPt>();
            for (int s = 0; s <= 40; s += 10)
            {
                for (int y = 0; y <= 20; y += 10)
                {
                    pts.Add(Parts.Pt(s * Math.Cos(a), y, -s * Math.Sin(a), Math.Sin(a), 0, Math.Cos(a)));
                }
            }
            GdtPlane feature = Parts.Plane(pts);
            GeoPlane nominal = new GeoPlane();
            nominal.XYZIJK(0, 0, 0, Math.Sin(a0), 0, Math.Cos(a0));
            feature.SetNomPlane(nominal);
            GdtAngularity angularity = new GdtAngularity { Feature = feature, Tolerance = 0.05 };
            Parts.Primary(angularity, Parts.DatumPlane());
            Assert.True(angularity.CheckPerStandard(GdtObject.GdtStandard.GdtAny, true));
            Assert.True(angularity.Evaluate());
            Assert.Equal(40 * Math.Sin(0.001), angularity.GetResults()[0].MeasuredDeviation, 6);
        }

        [Fact]
        public void ChecksAndEvaluateFailWithAMessage()
        {
            // No datum; a perpendicularity whose nominal plane is parallel to its datum; no feature.
            GdtPlane feature = Parts.Plane(Parts.Grid((x, y) => 10), 10);
            GdtParallelism parallelism = new GdtParallelism { Feature = feature, Tolerance = 0.1 };
            CommandErrorMessageCollection msgs = new CommandErrorMessageCollection();
            Assert.False(parallelism.CheckWithMsgs(msgs));
            Assert.True(msgs.Count > 0);
            Assert.True(Parts.FailingEvaluate(parallelism) > 0);

            GdtPerpendicularity perpendicularity = new GdtPerpendicularity { Feature = feature, Tolerance = 0.1 };
            Parts.Primary(perpendicularity, Parts.DatumPlane());
            Assert.True(perpendicularity.Check());
            Assert.False(perpendicularity.CheckPerStandard(GdtObject.GdtStandard.GdtAny, true));

            Assert.True(Parts.FailingEvaluate(new GdtPerpendicularity { Tolerance = 0.1 }) > 0);
        }

        [Fact]
        public void SemanticsAngleSetsHowFarAParallelismMayTilt()
        {
            // The nominal plane tilted 3 degrees from datum A: parallel within the default 5
            // degrees, not within the 2 degrees of the tolerance's own configuration.
            double a = 3 * Math.PI / 180;
            GdtParallelism parallelism = new GdtParallelism { Feature = Make.Plane(0, 0, 10, Math.Sin(a), 0, Math.Cos(a)), Tolerance = 0.1 };
            Parts.Primary(parallelism, Parts.DatumPlane());
            Assert.True(parallelism.CheckPerStandard(GdtObject.GdtStandard.GdtAny, true));
            parallelism.Configuration = MidaVex.GdtAnalysis.GDTAnalysis.CreateCommandConfiguration();
            parallelism.Configuration.PerpendicularityParallelismSemanticsAngle = 2 * Math.PI / 180;
            Assert.False(parallelism.CheckPerStandard(GdtObject.GdtStandard.GdtAny, true));
        }

        [Fact]
        public void TangencyNeedsARoundOriginFeature()
        {
            // The plane x = 10 touches the cylinder of radius 10 about z.
            List<CompPt> pts = new List<CompPt>();
            for (int y = -20; y <= 20; y += 10)
            {
                for (int z = 0; z <= 10; z += 5)
                {
                    pts.Add(Parts.Pt(10, y, z, 1, 0, 0));
                }
            }
            GdtTangency tangency = new GdtTangency { Feature = Parts.Plane(pts) };
            Assert.True(Parts.FailingEvaluate(tangency) > 0);
            tangency.OriginFeature = Parts.DatumPlane();
            Assert.True(Parts.FailingEvaluate(tangency) > 0);
            tangency.OriginFeature = Parts.Cylinder((0, 0, t => 10), (10, 0, t => 10));
            Assert.True(tangency.Evaluate());
        }

        [Fact]
        public void TangencyFailsBeyondTheCoincidenceDistance()
        {
            // The plane x = 10.5 stands 0.5 off the cylinder of radius 10 about z: more than the
            // default coincidence distance (0.001), within a configuration's 0.6.
            IEnumerable<CompPt> pts = Enumerable.Range(0, 15).Select(n => Parts.Pt(10.5, -20 + 10 * (n / 3), 5 * (n % 3), 1, 0, 0));
            GdtTangency tangency = new GdtTangency { Feature = Parts.Plane(pts), OriginFeature = Parts.Cylinder((0, 0, t => 10), (10, 0, t => 10)) };
            Assert.Equal(1, Parts.FailingEvaluate(tangency));
            CommandConfiguration cfg = MidaVex.GdtAnalysis.GDTAnalysis.CreateCommandConfiguration();
            cfg.CheckPerStandardCoincident = 0.6;
            tangency.Configuration = cfg;
            Assert.True(tangency.Evaluate());
        }
    }

    public class ProfileToleranceTests
    {
        private static double[] Deviations(GdtProfile profile, int group)
        {
            return profile.GetResults().Cast<GdtProfileResult>().Where(r => r.AnalysisGroupIndex == group).Select(r => Math.Round(r.MeasuredDeviation, 6)).ToArray();
        }

        [Fact]
        public void SurfaceProfileDeviationsAgainstANominalPlaneAndCylinder()
        {
            // Located by datum A (z = -10), the plane's offsets come back as they were made.
            double[] offsets = { 0.01, -0.02, 0.03, 0.0, 0.05 };
            List<CompPt> pts = Enumerable.Range(0, 5).Select(n => Parts.Pt(10 * n, 5 * n, 0, 0, 0, 1, offsets[n])).ToList();
            GdtSurfaceProfile plane = new GdtSurfaceProfile { Feature = Parts.Plane(pts), Tolerance = 0.1 };
            Parts.Primary(plane, Parts.DatumPlane());
            Assert.True(plane.Evaluate());
            GdtProfileResultCollection results = plane.GetResults();
            Assert.Equal(5, results.Count);
            Assert.Equal(offsets, Deviations(plane, 0));
            Assert.Equal(offsets, results.Cast<GdtProfileResult>().Select(r => Math.Round(r.DistanceFromNominal, 6)));
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, results.Cast<GdtProfileResult>().Select(r => r.CompPointIndex));
            Assert.Equal(30.0, results[3].CompPoint.GetActPoint().X, 9);

            // Without datums a cylinder 0.03 oversize all round stays 0.03 after the best fit.
            GdtSurfaceProfile cylinder = new GdtSurfaceProfile { Feature = Parts.Cylinder((0, 0, t => 10.03), (10, 0, t => 10.03)), Tolerance = 0.1 };
            Assert.True(cylinder.Evaluate());
            Assert.Equal(72, cylinder.GetResults().Count);
            Assert.All(cylinder.GetResults().Cast<GdtProfileResult>(), r => Assert.Equal(0.03, r.MeasuredDeviation, 5));
        }

        [Fact]
        public void UnequalZoneFitsThePointsToItsMiddle()
        {
            // Zone 0.1 with 0.08 outside: -0.02 .. 0.08, middle 0.03; the free plane moves there.
            GdtSurfaceProfile profile = new GdtSurfaceProfile { Feature = Parts.Plane(Parts.Grid((x, y) => 0)), Tolerance = 0.1 };
            profile.ProfileEvaluationTechnique = GdtProfile.GdtProfileEvaluationTechnique.LeastSquares;
            Assert.True(profile.Evaluate());
            Assert.All(Deviations(profile, 0), d => Assert.Equal(0.0, d));
            profile.OuterToleranceValue = 0.08;
            Assert.True(profile.Evaluate());
            Assert.All(Deviations(profile, 0), d => Assert.Equal(0.03, d));
            Assert.All(profile.GetResults().Cast<GdtProfileResult>(), r => Assert.Equal(0.0, r.DistanceFromNominal, 9));
        }

        [Fact]
        public void ZoneReductionKeepsTheZoneOfAllPoints()
        {
            // The grid measured 0.0001 (x^2 + y^2) above its nominal plane z = 0: the free fit
            // lifts it 0.04, midway between the centre and the corners, with or without zone
            // reduction; every point is reported.
            List<CompPt> pts = Parts.Grid((x, y) => 0).Select(p => p.GetNomPoint()).Select(p => Parts.Pt(p.X, p.Y, 0, 0, 0, 1, 1e-4 * (p.X * p.X + p.Y * p.Y))).ToList();
            GdtSurfaceProfile profile = new GdtSurfaceProfile { Feature = Parts.Plane(pts), Tolerance = 0.1 };
            profile.Configuration = MidaVex.GdtAnalysis.GDTAnalysis.CreateCommandConfiguration();
            foreach (bool reduce in new[] { false, true })
            {
                profile.Configuration.AllowZoneReductionWhenEvaluatingSurfaceProfile = reduce;
                Assert.True(profile.Evaluate());
                Assert.Equal(25, profile.GetResults().Count);
                Assert.Equal(0.04, Deviations(profile, 0).Max(), 5);
                Assert.Equal(-0.04, Deviations(profile, 0).Min(), 5);
            }
        }

        [Fact]
        public void CompositeProfileLowerTierPassesWhileTheUpperFails()
        {
            // 0.2 above nominal with a twist of +-0.005: the upper tier (datum A, zone +-0.05)
            // sees 0.2 +- 0.005, the lower tier (free, zone +-0.01) only the twist.
            List<CompPt> pts = new List<CompPt>();
            foreach (int x in new[] { -10, 10 })
            {
                foreach (int y in new[] { -10, 10 })
                {
                    pts.Add(Parts.Pt(x, y, 0, 0, 0, 1, 0.2 + 0.005 * Math.Sign(x * y)));
                }
            }
            GdtCompositeSurfaceProfile profile = new GdtCompositeSurfaceProfile { Feature = Parts.Plane(pts), Tolerance = 0.1, ToleranceLowerTier = 0.02 };
            profile.ProfileEvaluationTechnique = GdtProfile.GdtProfileEvaluationTechnique.LeastSquares;
            Parts.Primary(profile, Parts.DatumPlane());
            Assert.True(profile.Check());
            Assert.True(profile.Evaluate());
            Assert.Equal(new[] { 0.205, 0.195, 0.195, 0.205 }, Deviations(profile, 0));
            Assert.Equal(new[] { 0.005, -0.005, -0.005, 0.005 }, Deviations(profile, 1));
            Assert.True(Deviations(profile, 0).Max(Math.Abs) > 0.05 && Deviations(profile, 1).Max(Math.Abs) <= 0.01);

            // The lower tier may not repeat a datum the upper tier lacks.
            profile.SetPrimaryDatums(null);
            profile.PrimaryInLowerTier = true;
            Assert.False(profile.Check());
        }

        [Fact]
        public void CurveProfileAgainstACubicSpline()
        {
            // A spline through the circle r = 10 in 2 degree steps; the curve's points lie at
            // r = 10.1 and carry no nominals: the spline gives each its nominal point and outward
            // normal.
            CubicSpline spline = new CubicSpline();
            Assert.False(spline.IsValid);
            GeoPointCollection knots = new GeoPointCollection();
            for (int k = 0; k <= 180; k++)
            {
                knots.Add(new GeoPoint(10 * Math.Cos(k * Math.PI / 90), 10 * Math.Sin(k * Math.PI / 90), 0));
            }
            spline.SetPoints(knots);
            Assert.True(spline.IsValid);

            List<CompPt> pts = new List<CompPt>();
            for (int k = 0; k < 12; k++)
            {
                double t = (30 * k + 7) * Math.PI / 180;
                pts.Add(new CompPt(new GeoPoint(10.1 * Math.Cos(t), 10.1 * Math.Sin(t), 0), new GeoUnitVector(Math.Cos(t), Math.Sin(t), 0), new GeoPoint(0, 0, 0), new GeoUnitVector(0, 0, 0)));
            }
            GdtCurve curve = new GdtCurve();
            curve.SetCompPts(Parts.Pts(pts));
            GdtLineProfile profile = new GdtLineProfile { Feature = curve, Tolerance = 0.1 };
            profile.SetPlanarZoneVector(new GeoUnitVector(0, 0, 1));
            Assert.True(Parts.FailingEvaluate(profile) > 0);

            curve.CadProjector = spline;
            Assert.True(profile.Evaluate());
            Assert.All(profile.GetResults().Cast<GdtProfileResult>(), r =>
            {
                Assert.Equal(0.1, r.MeasuredDeviation, 4);
                Assert.Equal(0.1, r.DistanceFromNominal, 4);
                Assert.Equal(10.0, Math.Sqrt(Math.Pow(r.CompPoint.GetNomPoint().X, 2) + Math.Pow(r.CompPoint.GetNomPoint().Y, 2)), 4);
            });
        }

        /// <summary>Gives each point its nominal on the sphere of radius 10 about the origin.</summary>
        private sealed class SphereCad : IProfileCadProject
        {
            public void ProjectPoint(GdtFeature feature, GeoPoint trfActPoint, GeoPoint nominalLocation, GeoUnitVector nominalNormal)
            {
                double r = Math.Sqrt(trfActPoint.X * trfActPoint.X + trfActPoint.Y * trfActPoint.Y + trfActPoint.Z * trfActPoint.Z);
                nominalLocation.XYZ(10 * trfActPoint.X / r, 10 * trfActPoint.Y / r, 10 * trfActPoint.Z / r);
                nominalNormal.IJK(trfActPoint.X / r, trfActPoint.Y / r, trfActPoint.Z / r);
            }
        }

        [Fact]
        public void SurfaceProfileOnASurfaceThroughItsCadProjector()
        {
            // Points 0.05 outside the sphere r = 10, symmetric about its centre, with no nominals:
            // the projector gives each its nominal; no motion takes up a uniform offset.
            List<CompPt> pts = new List<CompPt>();
            foreach (double a in new[] { 45, 90, 135 })
            {
                foreach (double b in new[] { 0, 90, 180, 270 })
                {
                    double s = Math.Sin(a * Math.PI / 180), i = s * Math.Cos(b * Math.PI / 180), j = s * Math.Sin(b * Math.PI / 180), k = Math.Cos(a * Math.PI / 180);
                    pts.Add(new CompPt(new GeoPoint(10.05 * i, 10.05 * j, 10.05 * k), new GeoUnitVector(i, j, k), new GeoPoint(0, 0, 0), new GeoUnitVector(0, 0, 0)));
                }
            }
            GdtSurface surface = new GdtSurface();
            surface.SetCompPts(Parts.Pts(pts));
            GdtSurfaceProfile profile = new GdtSurfaceProfile { Feature = surface, Tolerance = 0.2 };
            Assert.True(Parts.FailingEvaluate(profile) > 0);

            surface.CadProjector = new SphereCad();
            Assert.True(profile.Evaluate());
            Assert.Equal(12, profile.GetResults().Count);
            Assert.All(profile.GetResults().Cast<GdtProfileResult>(), r =>
            {
                Assert.Equal(0.05, r.MeasuredDeviation, 4);
                Assert.Equal(0.05, r.DistanceFromNominal, 9);
            });
        }

        /// <summary>Records each fit's deviation, moves every nominal to z = Lift and stops when told.</summary>
        private sealed class Reprojector : IProfileExtProject
        {
            internal double Lift;
            internal bool Stop;
            internal readonly List<double> Seen = new List<double>();

            public void Project(GdtFeature feature, GeoTransform nom, GeoTransform act, GeoTransform fitFromActual, double currentMeasuredDeviation, ref bool stop, CompPtCollection reProject)
            {
                Seen.Add(Math.Round(currentMeasuredDeviation, 6));
                foreach (CompPt p in reProject)
                {
                    p.SetNomPoint(new GeoPoint(p.GetNomPoint().X, p.GetNomPoint().Y, Lift));
                }
                stop = Stop;
            }
        }

        [Fact]
        public void ExternalProjectorMovesTheNominalsOrStopsTheEvaluation()
        {
            // 0.05 above the nominal z = 0, datum A holds the height: the projector moves the
            // nominals to z = 0.03 after the first fit, the refit deviates 0.02, the next call
            // changes nothing.
            Reprojector projector = new Reprojector { Lift = 0.03 };
            GdtSurfaceProfile profile = new GdtSurfaceProfile { Feature = Parts.Plane(Enumerable.Range(0, 5).Select(n => Parts.Pt(10 * n, 5 * n, 0, 0, 0, 1, 0.05))), Tolerance = 0.1 };
            Parts.Primary(profile, Parts.DatumPlane());
            profile.ExternalProfile = projector;
            Assert.True(profile.Evaluate());
            Assert.Equal(new[] { 0.05, 0.02 }, projector.Seen);
            Assert.Equal(new[] { 0.02, 0.02, 0.02, 0.02, 0.02 }, Deviations(profile, 0));
            Assert.All(profile.GetResults().Cast<GdtProfileResult>(), r => Assert.Equal(0.03, r.CompPoint.GetNomPoint().Z, 9));

            // Stopping at the first fit of a composite: its nominals stay, the lower tier is never evaluated.
            projector = new Reprojector { Lift = 0.03, Stop = true };
            GdtCompositeSurfaceProfile composite = new GdtCompositeSurfaceProfile { Feature = profile.Feature, Tolerance = 0.1, ToleranceLowerTier = 0.02 };
            Parts.Primary(composite, Parts.DatumPlane());
            composite.ExternalProfile = projector;
            Assert.True(composite.Evaluate());
            Assert.Equal(new[] { 0.05 }, projector.Seen);
            Assert.Equal(5, composite.GetResults().Count);
            Assert.Equal(new[] { 0.05, 0.05, 0.05, 0.05, 0.05 }, Deviations(composite, 0));
        }

        [Fact]
        public void StopEvaluationStopsACompositeProfileBetweenItsTiers()
        {
            GdtCompositeSurfaceProfile profile = new GdtCompositeSurfaceProfile { Feature = Parts.Plane(Parts.Grid((x, y) => 0)), Tolerance = 0.1, ToleranceLowerTier = 0.02 };
            profile.Configuration = MidaVex.GdtAnalysis.GDTAnalysis.CreateCommandConfiguration();
            profile.Configuration.StopEvaluation = true;
            Assert.True(Parts.FailingEvaluate(profile) > 0);
            profile.Configuration.StopEvaluation = false;
            Assert.True(profile.Evaluate());
            Assert.Equal(50, profile.GetResults().Count);
        }

        [Fact]
        public void ProfileWithoutFeatureOrNominalsFails()
        {
            Assert.True(Parts.FailingEvaluate(new GdtSurfaceProfile { Tolerance = 0.1 }) > 0);
            GdtPlane plane = new GdtPlane();
            plane.SetCompPts(Parts.Pts(new[] { new CompPt(new GeoPoint(0, 0, 0), new GeoUnitVector(0, 0, 1), new GeoPoint(0, 0, 0), new GeoUnitVector(0, 0, 0)) }));
            Assert.True(Parts.FailingEvaluate(new GdtSurfaceProfile { Feature = plane, Tolerance = 0.1 }) > 0);
        }
    }
}
