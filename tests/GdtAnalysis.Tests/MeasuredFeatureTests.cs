/*
 * Fits each measured feature type to points generated on known shapes and compares the fit with
 * the shape. Shapes builds the points as { x, y, z, i, j, k } arrays and moves them along their
 * normals by deviations that cancel. It then wraps them into CompPt collections. ProbeSource
 * stands in for an external point source and records what a circle writes back to it. Several
 * tests change static thresholds on GDTAnalysis and restore them with ResetThresholdsToDefault in
 * a finally block, so that later tests see the defaults. Others set the same limits on a feature's
 * own Configuration, which needs no reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MidaVex.GdtAnalysis;
using MidaVex.Geometry;
using Xunit;

namespace GdtAnalysis.Tests
{
    /// <summary>
    /// Points generated on known shapes. A point is { x, y, z, i, j, k }: the compensated point and
    /// its actual normal (out of the material). Deviations are applied along that normal and are
    /// chosen symmetric, so that the least squares answer is the shape itself.
    /// </summary>
    internal static class Shapes
    {
        /// <summary>
        /// The deviation used by Ring and by the tests, 0.01. It is small enough that every
        /// expected value is checked to 1e-6 or better.
        /// </summary>
        internal const double D = 0.01;

        internal static double[] P(double x, double y, double z, double i = 0, double j = 0, double k = 0)
        {
            return new[] { x, y, z, i, j, k };
        }

        /// <summary>p moved by dev along its normal.</summary>
        internal static double[] Dev(double[] p, double dev)
        {
            // The position moves by dev times the normal and the normal is kept. For example, (5,
            // 0, 0) with normal (1, 0, 0) and dev 0.01 becomes (5.01, 0, 0).
            return P(p[0] + dev * p[3], p[1] + dev * p[4], p[2] + dev * p[5], p[3], p[4], p[5]);
        }

        internal static CompPtCollection Comp(IEnumerable<double[]> pts)
        {
            CompPtCollection c = new CompPtCollection();
            foreach (double[] p in pts)
            {
                // Every point gets the origin as its nominal point and a zero nominal normal.
                // GeometryTests shows that such a normal is invalid, so these points carry no
                // usable nominal.
                c.Add(new CompPt(new GeoPoint(p[0], p[1], p[2]), new GeoUnitVector(p[3], p[4], p[5]), new GeoPoint(), new GeoUnitVector(0, 0, 0)));
            }
            return c;
        }

        /// <summary>n points on a circle about (cx, cy, z) in the XY plane, normals outward, the k-th moved by +D (even k) or -D.</summary>
        internal static IEnumerable<double[]> Ring(double cx, double cy, double z, double r, int n, double dev = D)
        {
            return Enumerable.Range(0, n).Select(k =>
            {
                // For n = 8 the angles are 0, 45, ..., 315 degrees. With an even n, half the
                // points move out and half move in by dev, so the mean radius stays r.
                double t = 2 * Math.PI * k / n;
                return Dev(P(cx + r * Math.Cos(t), cy + r * Math.Sin(t), z, Math.Cos(t), Math.Sin(t), 0), k % 2 == 0 ? dev : -dev);
            });
        }

        internal static GeoPlane Plane(double x, double y, double z, double i, double j, double k)
        {
            GeoPlane g = new GeoPlane();
            g.XYZIJK(x, y, z, i, j, k);
            return g;
        }

        internal static void Near(double[] expected, double[] actual, double tol = 1e-6)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int n = 0; n < expected.Length; n++)
            {
                // The message names the failing index with both values, because Assert.True alone
                // would not show them.
                Assert.True(Math.Abs(expected[n] - actual[n]) <= tol, "value " + n + ": expected " + expected[n] + ", got " + actual[n]);
            }
        }

        /// <summary>The direction (i, j, k) up to its sign.</summary>
        internal static void Axis(double[] expected, double i, double j, double k, double tol = 1e-6)
        {
            // The measured direction is flipped when it points away from the expected one, so a
            // fitted axis of (0, 0, -1) still matches (0, 0, 1).
            double s = expected[0] * i + expected[1] * j + expected[2] * k < 0 ? -1 : 1;
            Near(expected, new[] { s * i, s * j, s * k }, tol);
        }

        internal static double[] Xyz(GeoPoint p)
        {
            return new[] { p.X, p.Y, p.Z };
        }

        internal static List<double[]> ConstructPoints(GdtFeature f)
        {
            GeoPointCollection pts = new GeoPointCollection();
            // The test fails at once when the feature refuses to give actual construct points.
            Assert.True(f.GetConstructPoints(GdtActualNominal.Actual, pts));
            return Enumerable.Range(0, pts.Count).Select(n => Xyz(pts[n])).ToList();
        }
    }

    /// <summary>
    /// A source holding probe points outside the feature, recording what the feature writes back.
    /// </summary>
    internal sealed class ProbeSource : IGdtProbeAndCompPointExternalSource
    {
        /// <summary>
        /// Act and Normal are parallel lists indexed like the source's points. The put_ methods
        /// overwrite entries in place, so a test reads the compensated values back from them.
        /// </summary>
        internal readonly List<double[]> Act = new List<double[]>();
        internal readonly List<double[]> Normal = new List<double[]>();
        internal double Ruby;
        internal bool Compensated;
        /// <summary>
        /// This counts put_IsCompensated calls, so a test can check that the flag was set exactly
        /// once.
        /// </summary>
        internal int CompensatedCalls;

        public int Count() { return Act.Count; }

        public void get_ActPoint(int index, ref double x, ref double y, ref double z) { x = Act[index][0]; y = Act[index][1]; z = Act[index][2]; }

        public void put_ActPoint(int index, ref double x, ref double y, ref double z) { Act[index] = new[] { x, y, z }; }

        public void get_ActNormal(int index, ref double i, ref double j, ref double k) { i = Normal[index][0]; j = Normal[index][1]; k = Normal[index][2]; }

        public void put_ActNormal(int index, ref double i, ref double j, ref double k) { Normal[index] = new[] { i, j, k }; }

        /// <summary>
        /// The source holds no nominal data: this returns false, and get_CompPointDoubles reports
        /// hasNominals false.
        /// </summary>
        public bool get_NomPointVector(int index, ref double x, ref double y, ref double z, ref double i, ref double j, ref double k) { return false; }

        public void get_CompPointDoubles(int index, ref double actX, ref double actY, ref double actZ, ref double actI, ref double actJ, ref double actK,
            ref double nomX, ref double nomY, ref double nomZ, ref double nomI, ref double nomJ, ref double nomK, ref bool hasNominals)
        {
            actX = Act[index][0]; actY = Act[index][1]; actZ = Act[index][2];
            actI = Normal[index][0]; actJ = Normal[index][1]; actK = Normal[index][2];
            hasNominals = false;
        }

        /// <summary>
        /// Every point shares the single ruby radius set on the source.
        /// </summary>
        public double get_RubyRadius(int index) { return Ruby; }

        public bool get_IsCompensated() { return Compensated; }

        public void put_IsCompensated(bool isComped) { Compensated = isComped; CompensatedCalls++; }
    }

    public class MeasuredFeatureTests
    {
        [Fact]
        public void PointIsTheCentroidOrTheHighestHitAndRefitsWhenTheTechniqueChanges()
        {
            GdtPoint point = new GdtPoint();
            // The mean of the z values 3.01, 2.99 and 3.0 is 3.0, and the x values 1, 1.02 and
            // 0.98 average to 1.
            point.SetCompPts(Shapes.Comp(new[] { Shapes.P(1, 2, 3.01), Shapes.P(1.02, 2, 2.99), Shapes.P(0.98, 2, 3.0) }));
            point.SetNomVector(new GeoUnitVector(0, 0, 1));
            Shapes.Near(new[] { 1.0, 2.0, 3.0 }, Shapes.Xyz(point.GetActPoint()));
            // HighPoint takes the hit farthest along the nominal vector +z, which is (1, 2, 3.01).
            // Setting the technique alone refits the point without new data, and the single
            // construct point follows.
            point.DesiredComputationTechnique = GdtPoint.GdtPointEvalTech.HighPoint;
            Shapes.Near(new[] { 1.0, 2.0, 3.01 }, Shapes.Xyz(point.GetActPoint()));
            Shapes.Near(new[] { 1.0, 2.0, 3.01 }, Shapes.ConstructPoints(point).Single());
        }

        [Fact]
        public void LineThroughAlternatingPointsStartsAtTheFirstPoint()
        {
            GdtLine line = new GdtLine();
            // The z offsets +D, -D, -D, +D cancel about the x axis, so the least squares line lies
            // at z 0 and starts at the first point's x.
            line.SetCompPts(Shapes.Comp(new[] { Shapes.P(0, 0, Shapes.D), Shapes.P(1, 0, -Shapes.D), Shapes.P(2, 0, -Shapes.D), Shapes.P(3, 0, Shapes.D) }));
            GeoLine g = line.GetActLine();
            Shapes.Near(new[] { 0.0, 0, 0, 1, 0, 0 }, new[] { g.X, g.Y, g.Z, g.DirectionI, g.DirectionJ, g.DirectionK });
        }

        [Fact]
        public void PlaneLiesMidwayOrOnTheHighPointsAndKeepsTheNominalPoint()
        {
            GdtPlane plane = new GdtPlane();
            // The corners alternate between 5 + D and 5 - D in z, so the fit is the plane z = 5.
            plane.SetCompPts(Shapes.Comp(new[] { Shapes.P(1, 1, 5 + Shapes.D, 0, 0, 1), Shapes.P(-1, -1, 5 + Shapes.D, 0, 0, 1), Shapes.P(1, -1, 5 - Shapes.D, 0, 0, 1), Shapes.P(-1, 1, 5 - Shapes.D, 0, 0, 1) }));
            plane.SetNomPlane(Shapes.Plane(3, 4, 0, 0, 0, 1));
            GeoPlane g = plane.GetActPlane();
            // X and Y come from the nominal point (3, 4), and only Z comes from the fitted plane.
            Shapes.Near(new[] { 3.0, 4, 5, 0, 0, 1 }, new[] { g.X, g.Y, g.Z, g.I, g.J, g.K });
            plane.DesiredComputationTechnique = GdtPlane.GdtPlaneEvalTech.HighPoint;
            // HighPoint lifts the plane onto the highest hit along +z, which is 5 + D.
            Assert.Equal(5 + Shapes.D, plane.GetActPlane().Z, 9);
        }

        [Fact]
        public void LeastSquaresPlaneStatisticsComeFromTheResiduals()
        {
            GeoPointCollection pts = new GeoPointCollection();
            foreach (double[] p in new[] { new[] { 1.0, 1, Shapes.D }, new[] { -1.0, -1, Shapes.D }, new[] { 1.0, -1, -Shapes.D }, new[] { -1.0, 1, -Shapes.D } })
            {
                pts.Add(new GeoPoint(p[0], p[1], p[2]));
            }
            LeastSquares lsq = new LeastSquares();
            GeoPlane pln = new GeoPlane();
            Assert.True(lsq.Plane(pts, pln));
            Shapes.Axis(new[] { 0.0, 0, 1 }, pln.I, pln.J, pln.K);
            GdtStatistics s = lsq.Statistics;
            Assert.Equal(4, s.NbPts);
            // The residuals are +D, +D, -D, -D: mean 0 and variance D^2 when divided by the count
            // 4, so the stddev is D. Skewness is 0 and kurtosis is D^4 / (D^2)^2 = 1. MinDev is
            // -D, MaxDev is D, and Form is the range 2D.
            Shapes.Near(new[] { 0, Shapes.D, Shapes.D * Shapes.D, 0, 1, -Shapes.D, Shapes.D, 2 * Shapes.D },
                new[] { s.Mean, s.Stddev, s.Variance, s.Skewness, s.Kurtosis, s.MinDev, s.MaxDev, s.Form }, 1e-9);
            // An empty collection yields no plane.
            Assert.False(lsq.Plane(new GeoPointCollection(), pln));
        }

        [Fact]
        public void CircleFitsItsPointsAndOffersItsCentre()
        {
            GdtCircle circle = new GdtCircle();
            // Eight points at radius 5 ± D about (10, 20, 0) fit the nominal circle exactly,
            // because the deviations cancel.
            circle.SetCompPts(Shapes.Comp(Shapes.Ring(10, 20, 0, 5, 8)));
            GeoCircle g = circle.GetActCircle();
            Shapes.Near(new[] { 10.0, 20, 0, 5 }, new[] { g.X, g.Y, g.Z, g.R });
            Shapes.Axis(new[] { 0.0, 0, 1 }, g.I, g.J, g.K);
            // A circle's single construct point is its centre.
            Shapes.Near(new[] { 10.0, 20, 0 }, Shapes.ConstructPoints(circle).Single());
        }

        [Fact]
        public void ArcFitsAQuarterCircle()
        {
            GdtArc arc = new GdtArc();
            // Five undisturbed points from 0 to 90 degrees in steps of 22.5, at radius 4 about (1,
            // 2, 3): a quarter arc is enough to recover the whole circle.
            arc.SetCompPts(Shapes.Comp(Enumerable.Range(0, 5).Select(k => Shapes.P(1 + 4 * Math.Cos(k * Math.PI / 8), 2 + 4 * Math.Sin(k * Math.PI / 8), 3))));
            GeoCircle g = arc.GetActCircle();
            Shapes.Near(new[] { 1.0, 2, 3, 4 }, new[] { g.X, g.Y, g.Z, g.R });
        }

        [Fact]
        public void ArcCircumscribedAndInscribedKeepTheLeastSquaresCentre()
        {
            // A quarter of radius 10 at 0, 30, 60, 90 degrees, moved out by -a, 0.02, -0.02, a with
            // a = 0.01 (sqrt(3) - 1): orthogonal to 1, cos and sin of the angles, so the least squares
            // arc stays about the origin with radius 10; the sizes are then 10.02 and 9.98.
            double a = 0.01 * (Math.Sqrt(3) - 1);
            double[] dev = { -a, 0.02, -0.02, a };
            List<double[]> pts = Enumerable.Range(0, 4).Select(k => Shapes.Dev(Shapes.P(10 * Math.Cos(k * Math.PI / 6), 10 * Math.Sin(k * Math.PI / 6), 0,
                Math.Cos(k * Math.PI / 6), Math.Sin(k * Math.PI / 6), 0), dev[k])).ToList();
            GdtArc arc = new GdtArc();
            arc.SetCompPts(Shapes.Comp(pts));
            // a is about 0.0073, so the extreme deviations are +0.02 and -0.02.
            // MinimumCircumscribe keeps the least squares centre and takes the largest radius, 10
            // + 0.02; MaximumInscribe takes the smallest, 10 - 0.02.
            arc.DesiredComputationTechnique = GdtArc.GdtArcEvalTech.MinimumCircumscribe;
            GeoCircle g = arc.GetActCircle();
            Shapes.Near(new[] { 0.0, 0, 0, 10.02 }, new[] { g.X, g.Y, g.Z, g.R });
            arc.DesiredComputationTechnique = GdtArc.GdtArcEvalTech.MaximumInscribe;
            Assert.Equal(9.98, arc.GetActCircle().R, 6);

            GdtBestfitArc bestfit = new GdtBestfitArc();
            // The same four points are passed as point sub-features built from the x, y, z of
            // each. The best fit arc construction must give the same circumscribed circle.
            bestfit.SetSubFeatures(Make.Subs(pts.SelectMany(p => p.Take(3)).ToArray()));
            bestfit.DesiredComputationTechnique = GdtBestfitArc.GdtBestfitArcEvalTech.MinimumCircumscribe;
            Assert.True(bestfit.Compute(GdtActualNominal.Actual));
            Shapes.Near(new[] { 0.0, 0, 0, 10.02 }, new[] { bestfit.GetActCircle().X, bestfit.GetActCircle().Y, bestfit.GetActCircle().Z, bestfit.GetActCircle().R });
        }

        [Fact]
        public void MissingNominalIsBuiltFromTheNominalPoints()
        {
            CompPtCollection pts = new CompPtCollection();
            for (int k = 0; k < 4; k++)
            {
                double c = Math.Cos(k * Math.PI / 2), s = Math.Sin(k * Math.PI / 2);
                // The actual points lie at radius 5.1 and their nominal points at radius 5, both
                // about (1, 1, 0), with outward normals.
                pts.Add(new CompPt(new GeoPoint(1 + 5.1 * c, 1 + 5.1 * s, 0), new GeoUnitVector(c, s, 0), new GeoPoint(1 + 5 * c, 1 + 5 * s, 0), new GeoUnitVector(c, s, 0)));
            }
            GdtCircle circle = new GdtCircle();
            circle.SetCompPts(pts);
            // No nominal circle was set, so it starts invalid.
            Assert.False(circle.GetNomCircle().IsValid);
            GeoPointCollection centre = new GeoPointCollection();
            Assert.True(circle.GetConstructPoints(GdtActualNominal.Nominal, centre));
            Shapes.Near(new[] { 1.0, 1, 0 }, Shapes.Xyz(centre[0]));
            // Asking for nominal construct points has built the nominal circle from the nominal
            // points, with radius 5. The actual circle is still fitted from the measured points at
            // 5.1.
            Assert.Equal(5.0, circle.GetNomCircle().R, 9);
            Assert.Equal(5.1, circle.GetActCircle().R, 9);
        }

        [Fact]
        public void PointTakesItsNominalFromItsNominalPoint()
        {
            // Four points measured at radius 5.1 about (1, 1, 0), their nominal points at radius 5:
            // a best fit circle computed as nominal from them has radius 5.
            GdtAppliedFeatureCollection subs = new GdtAppliedFeatureCollection();
            List<GdtPoint> points = new List<GdtPoint>();
            for (int k = 0; k < 4; k++)
            {
                double c = Math.Cos(k * Math.PI / 2), s = Math.Sin(k * Math.PI / 2);
                CompPtCollection pts = new CompPtCollection();
                pts.Add(new CompPt(new GeoPoint(1 + 5.1 * c, 1 + 5.1 * s, 0), new GeoUnitVector(c, s, 0), new GeoPoint(1 + 5 * c, 1 + 5 * s, 0), new GeoUnitVector(c, s, 0)));
                points.Add(new GdtPoint());
                points[k].SetCompPts(pts);
                // Each GdtPoint holds one CompPt and is applied as Actual; the best fit below
                // still chooses which of its values to use.
                subs.Add(new GdtAppliedFeature(points[k], GdtActualNominal.Actual));
            }
            GdtBestfitCircle circle = new GdtBestfitCircle();
            circle.SetSubFeatures(subs);
            // Computing as Nominal uses each point's nominal point, so the circle has radius 5.
            // The first point's nominal, (1 + 5, 1, 0), stays readable from the point.
            Assert.True(circle.Compute(GdtActualNominal.Nominal));
            Assert.Equal(5.0, circle.GetNomCircle().R, 9);
            Shapes.Near(new[] { 6.0, 1, 0 }, Shapes.Xyz(points[0].GetNomPoint()));
        }

        [Fact]
        public void MinimumCircumscribedCircleEnclosesThePushedOutPoint()
        {
            // Eight points on r = 5, the one at 0 degrees pushed out to 5.3: the smallest enclosing
            // circle touches it and the point at 180 degrees, so its centre is (0.15, 0), r = 5.15.
            List<double[]> pts = Shapes.Ring(0, 0, 0, 5, 8, 0).ToList();
            // Ring with dev 0 leaves the other seven points exactly at radius 5 with outward
            // normals; only the point at 0 degrees moves out.
            pts[0] = Shapes.P(5.3, 0, 0, 1, 0, 0);
            GdtCircle circle = new GdtCircle();
            circle.IsInner = false;
            circle.SetCompPts(Shapes.Comp(pts));
            // Least squares spreads the single 0.3 over the whole circle, so its radius stays
            // below 5.1.
            Assert.True(circle.GetActCircle().R < 5.1);
            circle.DesiredComputationTechnique = GdtCircle.GdtCircleEvalTech.MinimumCircumscribe;
            GeoCircle g = circle.GetActCircle();
            // The circle through (5.3, 0) and (-5, 0) has centre (5.3 - 5) / 2 = 0.15 and radius
            // (5.3 + 5) / 2 = 5.15, checked to 1e-4.
            Shapes.Near(new[] { 0.15, 0, 0, 5.15 }, new[] { g.X, g.Y, g.Z, g.R }, 1e-4);
        }

        [Fact]
        public void MinimumSeparationStopsAtItsShapesTolerance()
        {
            // The ring above: both points on the x axis lie 5.15 from (0.15, 0), the minimum zone
            // centre; the least squares centre is near (0.075, 0). A circle tolerance of 1 stops
            // the search on its first simplex there; the plane's tolerance leaves circles alone.
            List<double[]> pts = Shapes.Ring(0, 0, 0, 5, 8, 0).ToList();
            pts[0] = Shapes.P(5.3, 0, 0, 1, 0, 0);
            // Each call fits a fresh circle, so the thresholds in force at that moment apply.
            Func<double> centreX = () =>
            {
                GdtCircle circle = new GdtCircle { IsInner = false, DesiredComputationTechnique = GdtCircle.GdtCircleEvalTech.MinimumSeparation };
                circle.SetCompPts(Shapes.Comp(pts));
                return circle.GetActCircle().X;
            };
            try
            {
                Assert.Equal(0.15, centreX(), 4);
                // A plane tolerance of 1 leaves the circle's search alone, and the centre stays at
                // 0.15.
                MidaVex.GdtAnalysis.GDTAnalysis.MinimumSeparationPlaneTolerance = 1;
                Assert.Equal(0.15, centreX(), 4);
                MidaVex.GdtAnalysis.GDTAnalysis.MinimumSeparationCircleTolerance = 1;
                // With the circle tolerance at 1, the search stops near the least squares centre,
                // about 2 / 8 x 0.3 = 0.075.
                Assert.True(Math.Abs(centreX() - 0.075) < 0.01);
            }
            finally
            {
                MidaVex.GdtAnalysis.GDTAnalysis.ResetThresholdsToDefault();
            }
        }

        [Fact]
        public void LinesAndPlanesNeedTheirSpacingAndWidth()
        {
            // A plane of points 10 apart, a strip 10 by 0.05 (0.5 percent) and a line 10 long.
            Func<double, double, GeoPlane> plane = (length, width) =>
            {
                GdtPlane p = new GdtPlane();
                // These are the four corners of a length by width rectangle in the plane z = 0.
                p.SetCompPts(Shapes.Comp(new[] { Shapes.P(0, 0, 0), Shapes.P(length, 0, 0), Shapes.P(0, width, 0), Shapes.P(length, width, 0) }));
                return p.GetActPlane();
            };
            Func<GeoLine> line = () =>
            {
                GdtLine l = new GdtLine();
                l.SetCompPts(Shapes.Comp(new[] { Shapes.P(0, 0, 0), Shapes.P(10, 0, 0) }));
                return l.GetActLine();
            };
            // A best fit plane construction of the 10 x 10 corners, as point sub-features.
            GdtBestfitPlane bestfit = new GdtBestfitPlane();
            // The flat array holds x, y, z triples for the four corners of a 10 by 10 square.
            bestfit.SetSubFeatures(Make.Subs(new double[] { 0, 0, 0, 10, 0, 0, 0, 10, 0, 10, 10, 0 }));
            try
            {
                Assert.NotNull(plane(10, 10));
                Assert.True(bestfit.Compute(Make.Act));
                // A width of 0.05 is 0.5 percent of the length 10, which is below the default
                // minimum ratio, so no plane is fitted.
                Assert.Null(plane(10, 0.05));
                Assert.NotNull(line());
                // Lowering the minimum to 0.4 admits the 0.5 percent strip.
                MidaVex.GdtAnalysis.GDTAnalysis.MinimumPercentBetweenLengthAndWidthForPlaneFeature = 0.4;
                Assert.NotNull(plane(10, 0.05));
                // A plane spacing minimum of 100 exceeds the 10 spread of the corners. Both the
                // plane and the best fit plane construction then fail, while the line, held to its
                // own minimum, still fits.
                MidaVex.GdtAnalysis.GDTAnalysis.SpacingMinimumForPlaneFeature = 100;
                Assert.Null(plane(10, 10));
                Assert.False(bestfit.Compute(Make.Act));
                Assert.NotNull(line());
                // The line is 10 long, which is below a line spacing minimum of 20, so it gets no
                // fit.
                MidaVex.GdtAnalysis.GDTAnalysis.SpacingMinimumForLineFeature = 20;
                Assert.Null(line());
            }
            finally
            {
                MidaVex.GdtAnalysis.GDTAnalysis.ResetThresholdsToDefault();
            }
        }

        [Fact]
        public void AMeasuredFeatureFitsWithItsOwnConfiguration()
        {
            // The pushed out ring above: a circle tolerance of 1 in the circle's own configuration
            // stops its minimum zone search near the least squares centre (0.075, 0), not at 0.15.
            List<double[]> pts = Shapes.Ring(0, 0, 0, 5, 8, 0).ToList();
            pts[0] = Shapes.P(5.3, 0, 0, 1, 0, 0);
            GdtCircle circle = new GdtCircle { IsInner = false, DesiredComputationTechnique = GdtCircle.GdtCircleEvalTech.MinimumSeparation };
            circle.SetCompPts(Shapes.Comp(pts));
            // Only this circle's configuration changes, so the global thresholds stay at their
            // defaults and no reset is needed.
            circle.Configuration = MidaVex.GdtAnalysis.GDTAnalysis.CreateCommandConfiguration();
            circle.Configuration.MinimumSeparationCircleTolerance = 1;
            // The feature's own circle tolerance of 1 stops the search near 0.075, exactly as the
            // global setting did in the earlier test.
            Assert.True(Math.Abs(circle.GetActCircle().X - 0.075) < 0.01);
        }

        [Fact]
        public void AChangedThresholdRefitsAFittedFeature()
        {
            // The plane z = 2 of the corners of a 10 x 10 square, fitted once: a spacing minimum of
            // 100, global or in its own configuration, then leaves it no plane.
            GdtPlane plane = new GdtPlane();
            plane.SetCompPts(Shapes.Comp(new[] { Shapes.P(0, 0, 2), Shapes.P(10, 0, 2), Shapes.P(0, 10, 2), Shapes.P(10, 10, 2) }));
            try
            {
                // The first fit gives z = 2. Raising the global spacing minimum afterwards makes
                // the same feature return null, so the change forces a refit.
                Assert.Equal(2.0, plane.GetActPlane().Z, 9);
                MidaVex.GdtAnalysis.GDTAnalysis.SpacingMinimumForPlaneFeature = 100;
                Assert.Null(plane.GetActPlane());
            }
            finally
            {
                MidaVex.GdtAnalysis.GDTAnalysis.ResetThresholdsToDefault();
            }
            // After the reset, a fresh configuration fits the plane again, and setting its own
            // spacing minimum of 100 then leaves no plane.
            plane.Configuration = MidaVex.GdtAnalysis.GDTAnalysis.CreateCommandConfiguration();
            Assert.Equal(2.0, plane.GetActPlane().Z, 9);
            plane.Configuration.SpacingMinimumForPlaneFeature = 100;
            Assert.Null(plane.GetActPlane());
        }

        [Fact]
        public void ProbePointsAreCompensatedOntoTheSurface()
        {
            // A hole of radius 5: the surface normal points to the axis, a ruby of radius 1 touches
            // the wall with its centre at radius 4; the compensated point is back at radius 5.
            ProbePointCollection probes = new ProbePointCollection();
            for (int k = 0; k < 6; k++)
            {
                double c = Math.Cos(k * Math.PI / 3), s = Math.Sin(k * Math.PI / 3);
                // Each probe has its ruby centre at radius 4 and an approach vector toward the
                // axis. Its nominal point is on radius 5, and the ruby radius is 1.
                probes.Add(new ProbePoint(new GeoPoint(4 * c, 4 * s, 1), new GeoVector(-c, -s, 0), new GeoPoint(5 * c, 5 * s, 1), new GeoVector(-c, -s, 0), 1.0));
            }
            GdtCircle hole = new GdtCircle();
            hole.SetProbePoints(probes);
            Assert.Equal(6, hole.GetNbProbePoints());
            CompPt first = hole.GetCompPts()[0];
            // The contact lies one ruby radius beyond the centre, against the approach vector (-c,
            // -s): 4 c + 1 c = 5 c, so (5, 0, 1) for k = 0.
            Shapes.Near(new[] { 5.0, 0, 1 }, Shapes.Xyz(first.GetActPoint()));
            Assert.Equal(5.0, hole.GetActCircle().R, 9);

            // Two points copied into the six from index 1 replace the second and third and keep
            // the rest.
            ProbePointCollection lastTwo = new ProbePointCollection();
            lastTwo.Add(probes[4]);
            lastTwo.Add(probes[5]);
            // CopyTo writes from index 1 and leaves the count at 6.
            lastTwo.CopyTo(probes, 1);
            Assert.Equal(6, probes.Count);
            Assert.Same(lastTwo[0], probes[1]);
            Assert.Same(lastTwo[1], probes[5]);
        }

        [Fact]
        public void ExternalSourceReceivesTheCompensatedPoints()
        {
            ProbeSource source = new ProbeSource { Ruby = 1 };
            for (int k = 0; k < 6; k++)
            {
                double c = Math.Cos(k * Math.PI / 3), s = Math.Sin(k * Math.PI / 3);
                // The points lie at radius 6 with outward normals of length 2; the ruby radius is
                // 1.
                source.Act.Add(new[] { 6 * c, 6 * s, 0 });
                source.Normal.Add(new[] { 2 * c, 2 * s, 0 });
            }
            GdtCircle pin = new GdtCircle();
            pin.SetExternalSource(source);
            // Each point is compensated 1 toward the centre, onto radius 5. The written-back
            // normal has unit length, so (2, 0, 0) becomes (1, 0, 0).
            Assert.Equal(5.0, pin.GetActCircle().R, 9);
            Shapes.Near(new[] { 5.0, 0, 0, 1, 0, 0 }, source.Act[0].Concat(source.Normal[0]).ToArray());
            Assert.True(source.Compensated);
            // The circle marks the source as compensated with a single put_IsCompensated call.
            Assert.Equal(1, source.CompensatedCalls);
            Assert.Equal(6, pin.GetNbCompPoints());
        }

        [Fact]
        public void TooFewPointsOrAWrongSolvedAsGiveNoFitAndAnError()
        {
            GdtCircle circle = new GdtCircle();
            // Two points are too few for a circle: there is no fit, and a severe error is added.
            circle.SetCompPts(Shapes.Comp(Shapes.Ring(0, 0, 0, 5, 2)));
            int before = new ErrorMessageCollection().Count;
            Assert.Null(circle.GetActCircle());
            ErrorMessageCollection errors = new ErrorMessageCollection();
            // The count before and after is compared unless it already stood at 256 or more, in
            // which case growth is not required; the last entry must still be the severe error.
            Assert.True(errors.Count > before || before >= 256);
            Assert.Equal(ErrorMessage.Severity.SevereError, errors[errors.Count - 1].ErrorSeverity);
            circle.SetCompPts(Shapes.Comp(Shapes.Ring(0, 0, 0, 5, 3)));
            Assert.NotNull(circle.GetActCircle());
            // With three points the circle fits, but requiring SolvedAsPlane makes the same circle
            // return null.
            circle.RequiredSolvedAs = GdtFeature.GdtFeatureSolvedAs.SolvedAsPlane;
            Assert.Null(circle.GetActCircle());
        }

        [Fact]
        public void CylinderAndAxisFitTheSurfaceAndOfferPointsOnTheAxis()
        {
            // Three rings of 6 points at z 0, 5 and 10, with radius 3 ± D about (1, 2).
            List<double[]> pts = new[] { 0.0, 5, 10 }.SelectMany(z => Shapes.Ring(1, 2, z, 3, 6)).ToList();
            GdtCylinder cyl = new GdtCylinder();
            cyl.SetCompPts(Shapes.Comp(pts));
            GeoCylinder g = cyl.GetActCylinder();
            // The cylinder's point is at mid height z 5 of the data, on the axis through (1, 2).
            Shapes.Near(new[] { 1.0, 2, 5, 3 }, new[] { g.X, g.Y, g.Z, g.Radius });
            Shapes.Axis(new[] { 0.0, 0, 1 }, g.VectorI, g.VectorJ, g.VectorK);
            // The construct points are the axis ends at the lowest and highest data heights, 0 and
            // 10, sorted by z.
            Shapes.Near(new[] { 1.0, 2, 0, 1, 2, 10 }, Shapes.ConstructPoints(cyl).OrderBy(p => p[2]).SelectMany(p => p).ToArray());
            cyl.SetNomBottom(Shapes.Plane(0, 0, -1, 0, 0, 1));
            cyl.SetNomTop(Shapes.Plane(0, 0, 12, 0, 0, 1));
            // With nominal end planes at z -1 and 12 and extrapolation on, the axis ends move onto
            // those planes.
            cyl.IsAxisExtrapolated = true;
            Shapes.Near(new[] { 1.0, 2, -1, 1, 2, 12 }, Shapes.ConstructPoints(cyl).SelectMany(p => p).ToArray());

            GdtAxis axis = new GdtAxis();
            axis.SetCompPts(Shapes.Comp(pts));
            GeoLine l = axis.GetActLine();
            // An axis fitted from the same points runs through (1, 2, 5) along z.
            Shapes.Near(new[] { 1.0, 2, 5 }, new[] { l.X, l.Y, l.Z });
            Shapes.Axis(new[] { 0.0, 0, 1 }, l.DirectionI, l.DirectionJ, l.DirectionK);
        }

        [Fact]
        public void SphereFitsItsPoints()
        {
            // Six points on the axes moved out by D, eight on the diagonals moved in by 0.75 D: the
            // mean radius stays 2.
            List<double[]> pts = new List<double[]>();
            for (int a = 0; a < 3; a++)
            {
                foreach (int s in new[] { -1, 1 })
                {
                    double[] n = new double[3];
                    n[a] = s;
                    // These axis points lie at distance 2 from (1, 1, 1) and are moved out by D
                    // along their outward normals.
                    pts.Add(Shapes.Dev(Shapes.P(1 + 2 * n[0], 1 + 2 * n[1], 1 + 2 * n[2], n[0], n[1], n[2]), Shapes.D));
                }
            }
            double q = 1 / Math.Sqrt(3);
            foreach (int sx in new[] { -1, 1 })
            foreach (int sy in new[] { -1, 1 })
            foreach (int sz in new[] { -1, 1 })
            {
                // The diagonal points lie at distance 2 and are moved in by 0.75 D. Six points out
                // by D and eight in by 0.75 D give 6 D - 6 D = 0 in total.
                pts.Add(Shapes.Dev(Shapes.P(1 + 2 * q * sx, 1 + 2 * q * sy, 1 + 2 * q * sz, q * sx, q * sy, q * sz), -0.75 * Shapes.D));
            }
            GdtSphere sphere = new GdtSphere();
            sphere.SetCompPts(Shapes.Comp(pts));
            GeoSphere g = sphere.GetActSphere();
            Shapes.Near(new[] { 1.0, 1, 1, 2 }, new[] { g.X, g.Y, g.Z, g.R });
            Shapes.Near(new[] { 1.0, 1, 1 }, Shapes.ConstructPoints(sphere).Single());
        }

        [Fact]
        public void ConeFitsItsApexAxisAndAngle()
        {
            // Apex at the origin, axis +z, half angle 30 degrees; eight points per ring at z = 2, 4,
            // 6, moved alternately by +D and -D along the outward surface normal.
            double a = Math.PI / 6;
            List<double[]> pts = new List<double[]>();
            foreach (double z in new[] { 2.0, 4, 6 })
            {
                for (int k = 0; k < 8; k++)
                {
                    double c = Math.Cos(k * Math.PI / 4), s = Math.Sin(k * Math.PI / 4), r = z * Math.Tan(a);
                    // The normal (cos a c, cos a s, -sin a) is perpendicular to the generator (sin
                    // a c, sin a s, cos a) and points out of the cone.
                    pts.Add(Shapes.Dev(Shapes.P(r * c, r * s, z, Math.Cos(a) * c, Math.Cos(a) * s, -Math.Sin(a)), k % 2 == 0 ? Shapes.D : -Shapes.D));
                }
            }
            GdtCone cone = new GdtCone();
            cone.SetCompPts(Shapes.Comp(pts));
            GeoCone g = cone.GetActCone();
            // FullAngle is twice the half angle: 2 x 30 degrees = 60 degrees, which is PI / 3.
            Shapes.Near(new[] { 0.0, 0, 0, 0, 0, 1, Math.PI / 3 }, new[] { g.X, g.Y, g.Z, g.DirectionI, g.DirectionJ, g.DirectionK, g.FullAngle });
        }

        [Fact]
        public void TorusFitsItsRadii()
        {
            // Major radius 10, tube radius 2; the outer and inner points moved out by D, the top and
            // bottom ones in by D.
            List<double[]> pts = new List<double[]>();
            for (int k = 0; k < 6; k++)
            {
                for (int j = 0; j < 4; j++)
                {
                    double c = Math.Cos(k * Math.PI / 3), s = Math.Sin(k * Math.PI / 3), ct = Math.Cos(j * Math.PI / 2), st = Math.Sin(j * Math.PI / 2);
                    // At each of 6 angles about the axis the tube is sampled at 0, 90, 180 and 270
                    // degrees: outer, top, inner and bottom. The normals (ct c, ct s, st) point
                    // out of the tube.
                    pts.Add(Shapes.Dev(Shapes.P((10 + 2 * ct) * c, (10 + 2 * ct) * s, 2 * st, ct * c, ct * s, st), j % 2 == 0 ? Shapes.D : -Shapes.D));
                }
            }
            GdtTorus torus = new GdtTorus();
            torus.SetCompPts(Shapes.Comp(pts));
            GeoTorus g = torus.GetActTorus();
            Shapes.Near(new[] { 0.0, 0, 0, 10, 2 }, new[] { g.X, g.Y, g.Z, g.MajorR, g.MinorR });
            Shapes.Axis(new[] { 0.0, 0, 1 }, g.VectorI, g.VectorJ, g.VectorK);
        }

        [Fact]
        public void TorusLeastSquaresStopsAtItsToleranceOrIterationCap()
        {
            // Points on the torus R 10, r 2; the fit starts from the nominal R 9, r 2.5 at z 0.5,
            // and stays there when the start already meets the tolerance.
            GeoTorus nominal = new GeoTorus();
            // The fit starts from this nominal: centre (0, 0, 0.5), axis +z, major radius 9, minor
            // radius 2.5.
            nominal.XYZIJK(0, 0, 0.5, 0, 0, 1, 9, 2.5);
            // There are 16 undisturbed points; the tube angle runs at three times the axial angle,
            // so the points spread around both circles.
            List<double[]> pts = Enumerable.Range(0, 16).Select(n => Shapes.P((10 + 2 * Math.Cos(n * 3 * Math.PI / 8)) * Math.Cos(n * Math.PI / 8),
                (10 + 2 * Math.Cos(n * 3 * Math.PI / 8)) * Math.Sin(n * Math.PI / 8), 2 * Math.Sin(n * 3 * Math.PI / 8))).ToList();
            Func<double[]> radii = () =>
            {
                GdtTorus torus = new GdtTorus();
                torus.SetNomTorus(nominal);
                torus.SetCompPts(Shapes.Comp(pts));
                GeoTorus g = torus.GetActTorus();
                return new[] { g.MajorR, g.MinorR };
            };
            try
            {
                Shapes.Near(new[] { 10.0, 2 }, radii());
                // A single iteration from the nominal start leaves the minor radius more than 0.01
                // away from 2.
                MidaVex.GdtAnalysis.GDTAnalysis.MaxTorusLsqIterations = 1;
                Assert.True(Math.Abs(radii()[1] - 2) > 0.01);
                MidaVex.GdtAnalysis.GDTAnalysis.ResetThresholdsToDefault();
                // A tolerance of 1000 is met at the start, so the nominal radii 9 and 2.5 come
                // back unchanged.
                MidaVex.GdtAnalysis.GDTAnalysis.LsqTorusTolerance = 1e3;
                Shapes.Near(new[] { 9.0, 2.5 }, radii());
            }
            finally
            {
                MidaVex.GdtAnalysis.GDTAnalysis.ResetThresholdsToDefault();
            }
        }

        [Fact]
        public void EllipseFitsItsAxes()
        {
            // The semi-axes are 4 and 2 about (1, 1, 0); Length and Width are the full axes, 8 and
            // 4.
            List<double[]> pts = Enumerable.Range(0, 12).Select(k => Shapes.P(1 + 4 * Math.Cos(k * Math.PI / 6), 1 + 2 * Math.Sin(k * Math.PI / 6), 0)).ToList();
            GdtEllipse ellipse = new GdtEllipse();
            ellipse.SetCompPts(Shapes.Comp(pts));
            GeoEllipse g = ellipse.GetActEllipse();
            Shapes.Near(new[] { 1.0, 1, 0, 8, 4 }, new[] { g.X, g.Y, g.Z, g.Length, g.Width });
            Shapes.Axis(new[] { 1.0, 0, 0 }, g.LongitudeI, g.LongitudeJ, g.LongitudeK);
        }

        /// <summary>A round slot about the origin, long axis x, length 10, width 4, at height z.</summary>
        private static IEnumerable<double[]> Slot(double z)
        {
            // The flanks are y = 2 and y = -2 at x -2, 0 and 2. The ends are half circles of
            // radius 2 centred at x = 3 and x = -3, reaching 5 each way for a length of 10.
            foreach (double x in new[] { -2.0, 0, 2 })
            {
                yield return Shapes.P(x, 2, z);
                yield return Shapes.P(x, -2, z);
            }
            foreach (double t in new[] { -45.0, 0, 45 })
            {
                double c = Math.Cos(t * Math.PI / 180), s = Math.Sin(t * Math.PI / 180);
                yield return Shapes.P(3 + 2 * c, 2 * s, z);
                yield return Shapes.P(-3 - 2 * c, 2 * s, z);
            }
        }

        [Fact]
        public void ClosedSlotsFitTheirLengthAndWidth()
        {
            GdtClosedSlot slot = new GdtClosedSlot();
            slot.SetCompPts(Shapes.Comp(Slot(0)));
            GeoClosedSlot g = slot.GetActClosedSlot();
            // A slot with round ends is recognised as Round without any nominal being set.
            Assert.Equal(GeoClosedSlot.GdtClosedSlotType.Round, g.Type);
            Shapes.Near(new[] { 0.0, 0, 0, 10, 4 }, new[] { g.X, g.Y, g.Z, g.Length, g.Width });
            Shapes.Axis(new[] { 1.0, 0, 0 }, g.LongitudeI, g.LongitudeJ, g.LongitudeK);

            // The 3D slot is taken along the bottom plane's normal (here tilted about x, so its
            // points at heights 1 and 3 project onto one slot); its centre is at the points' mean.
            double c = Math.Cos(0.1), s = Math.Sin(0.1);
            GdtClosedSlot3D slot3 = new GdtClosedSlot3D();
            // Each point is rotated 0.1 radian about x: y' = y c - z s and z' = y s + z c.
            slot3.SetCompPts(Shapes.Comp(Slot(1).Concat(Slot(3)).Select(p => Shapes.P(p[0], p[1] * c - p[2] * s, p[1] * s + p[2] * c))));
            // The bottom plane's normal (0, -s, c) is +z after the same rotation, so it gives the
            // direction along which the slot is taken.
            slot3.SetNomBottom(Shapes.Plane(0, 0, 0, 0, -s, c));
            GeoClosedSlot g3 = slot3.GetActClosedSlot();
            // The points' mean height is 2 along the tilted normal, so the centre is (0, -2 s, 2
            // c).
            Shapes.Near(new[] { 0.0, -2 * s, 2 * c, 10, 4 }, new[] { g3.X, g3.Y, g3.Z, g3.Length, g3.Width });
            Shapes.Axis(new[] { 0.0, -s, c }, g3.VectorI, g3.VectorJ, g3.VectorK);
            Shapes.Near(new[] { 0.0, -2 * s, 2 * c }, Shapes.ConstructPoints(slot3).Single());
        }

        [Fact]
        public void OpenSlotFindsItsMidPlane()
        {
            // Walls at x = -1.9 and x = 2.1 (normals into the slot); the nominal origin (1, 5, 0)
            // moves onto the mid plane x = 0.1.
            List<double[]> pts = new List<double[]>();
            foreach (double y in new[] { 0.0, 5 })
            {
                foreach (double z in new[] { 0.0, 3 })
                {
                    // There are four points per wall, at y 0 and 5 and at z 0 and 3.
                    pts.Add(Shapes.P(2.1, y, z, -1, 0, 0));
                    pts.Add(Shapes.P(-1.9, y, z, 1, 0, 0));
                }
            }
            GdtOpenSlot slot = new GdtOpenSlot();
            GeoOpenSlot nominal = new GeoOpenSlot();
            // The nominal origin is (1, 5, 0), the normal +x and the width 4. The walls are 2.1 -
            // (-1.9) = 4 apart, so only the position moves.
            nominal.XYZIJK(1, 5, 0, 1, 0, 0, 4);
            slot.SetNomOpenSlot(nominal);
            slot.SetCompPts(Shapes.Comp(pts));
            Shapes.Near(new[] { 0.1, 5, 0 }, Shapes.ConstructPoints(slot).Single());
        }

        [Fact]
        public void HexagonFitsItsWidthAcrossFlats()
        {
            List<double[]> pts = new List<double[]>();
            for (int k = 0; k < 6; k++)
            {
                double c = Math.Cos(k * Math.PI / 3), s = Math.Sin(k * Math.PI / 3);
                // There are two points per flat, 2 either side of the flat's midpoint at distance
                // 5 from (3, 4) in direction k x 60 degrees, so the width across the flats is 10.
                pts.Add(Shapes.P(3 + 5 * c - 2 * s, 4 + 5 * s + 2 * c, 0));
                pts.Add(Shapes.P(3 + 5 * c + 2 * s, 4 + 5 * s - 2 * c, 0));
            }
            GdtHexagon hexagon = new GdtHexagon();
            hexagon.SetCompPts(Shapes.Comp(pts));
            GeoHexagon g = hexagon.GetActHexagon();
            // cos(6 theta) = 1 accepts the long axis at any multiple of 60 degrees, since all six
            // flats are equivalent.
            Shapes.Near(new[] { 3.0, 4, 0, 10, 1 }, new[] { g.X, g.Y, g.Z, g.Length, Math.Cos(6 * Math.Atan2(g.LongitudeJ, g.LongitudeI)) });
        }

        [Fact]
        public void NotchFitsItsDeepestPointWidthAndLength()
        {
            // A round ended notch of width 4 opening to +x, its end circle centred at (0.1, 0.2, 0):
            // the deepest point is (-1.9, 0.2, 0); the farthest point is at x = 5.1, 7 beyond it.
            List<double[]> pts = new List<double[]>();
            foreach (double x in new[] { 1.0, 3, 5 })
            {
                // The flanks are y = 0.2 + 2 and y = 0.2 - 2, at x 1.1, 3.1 and 5.1.
                pts.Add(Shapes.P(0.1 + x, 2.2, 0));
                pts.Add(Shapes.P(0.1 + x, -1.8, 0));
            }
            foreach (double t in new[] { 135.0, 180, 225 })
            {
                // The end arc has radius 2 about (0.1, 0.2, 0), sampled at 135, 180 and 225
                // degrees.
                pts.Add(Shapes.P(0.1 + 2 * Math.Cos(t * Math.PI / 180), 0.2 + 2 * Math.Sin(t * Math.PI / 180), 0));
            }
            GeoNotch nominal = new GeoNotch();
            // The nominal notch is round at (-2, 0, 0) with normal +z, opens to +x, and has length
            // 7 and width 4.
            nominal.XYZIJK(GeoNotch.GdtNotchType.Round, -2, 0, 0, 0, 0, 1, 1, 0, 0, 7, 4);
            GdtNotch notch = new GdtNotch();
            notch.SetNomNotch(nominal);
            notch.SetCompPts(Shapes.Comp(pts));
            GeoNotch g = notch.GetActNotch();
            Shapes.Near(new[] { -1.9, 0.2, 0, 1, 0, 0, 7, 4 }, new[] { g.X, g.Y, g.Z, g.LongitudeI, g.LongitudeJ, g.LongitudeK, g.Length, g.Width });
        }

        [Fact]
        public void EdgePointLiesOnTheSurfaceAboveTheEdgeHit()
        {
            // Surface hits at z = 0.02 (normal +z), an edge hit on the side face x = -0.01
            // (normal -x) lower down: the edge point is the edge hit lifted onto the surface.
            GdtEdgePoint edge = new GdtEdgePoint();
            edge.SetNomPoint(new GeoPoint(0, 0, 0));
            edge.SetNomVector(new GeoUnitVector(0, 0, 1));
            edge.SetNomAdjacentSurfaceVector(new GeoUnitVector(-1, 0, 0));
            // Two surface hits lie at z 0.02 with normal +z, and one edge hit lies on the side
            // face at x -0.01 with normal -x.
            edge.SetCompPts(Shapes.Comp(new[] { Shapes.P(1, 0, 0.02, 0, 0, 1), Shapes.P(2, 1, 0.02, 0, 0, 1), Shapes.P(-0.01, 0.5, -0.5, -1, 0, 0) }));
            // x and y come from the edge hit and z from the surface hits.
            Shapes.Near(new[] { -0.01, 0.5, 0.02 }, Shapes.ConstructPoints(edge).Single());
        }
    }
}
