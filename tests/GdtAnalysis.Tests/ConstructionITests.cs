/*
 * Tests the geometric constructions: best-fit features, constructed points, lines, planes, circles
 * and spheres, and the error path. The Make helpers build the inputs. Reference features get only
 * a nominal, measured features get compensated points, and each input is wrapped with the side
 * (actual or nominal) it is read in. Each test sets inputs and options on a construction, calls
 * Compute with a side, then checks the resulting GetAct or GetNom geometry to a fixed number of
 * decimal places. One test changes a static setting on GDTAnalysis and restores it in a finally
 * block, because the value would otherwise stay set for later tests.
 */
using System;
using System.Linq;
using MidaVex.GdtAnalysis;
using MidaVex.Geometry;
using Xunit;

namespace GdtAnalysis.Tests
{
    /// <summary>
    /// Hand-made inputs for the constructions: reference features (their nominal is their actual),
    /// measured features with nominal geometry or nominal points, taken in their nominal.
    /// </summary>
    internal static class Make
    {
        /// <summary>
        /// Short aliases for the two sides, passed to Compute and to Applied.
        /// </summary>
        internal const GdtActualNominal Act = GdtActualNominal.Actual;
        internal const GdtActualNominal Nom = GdtActualNominal.Nominal;

        /// <summary>
        /// A reference point whose only geometry is its nominal; the test of GetActPoint further
        /// down shows its actual reads back as that same point.
        /// </summary>
        internal static GdtReferencePoint Point(double x, double y, double z)
        {
            GdtReferencePoint p = new GdtReferencePoint();
            p.SetNomPoint(new GeoPoint(x, y, z));
            return p;
        }

        /// <summary>A measured point: one compensated point, fitted when its actual is needed.</summary>
        internal static GdtPoint Measured(double x, double y, double z)
        {
            CompPtCollection comps = new CompPtCollection();
            // CompPt takes the actual point and normal first and the nominal second, as the
            // centroid projection test shows; here both are the same point with a +z normal, so
            // actual and nominal coincide.
            comps.Add(new CompPt(new GeoPoint(x, y, z), new GeoUnitVector(0, 0, 1), new GeoPoint(x, y, z), new GeoUnitVector(0, 0, 1)));
            GdtPoint p = new GdtPoint();
            p.SetCompPts(comps);
            return p;
        }

        /// <summary>
        /// (x, y, z) is a point on the line and (i, j, k) its direction.
        /// </summary>
        internal static GdtReferenceLine Line(double x, double y, double z, double i, double j, double k)
        {
            GeoLine g = new GeoLine();
            g.XYZIJK(x, y, z, i, j, k);
            GdtReferenceLine l = new GdtReferenceLine();
            l.SetNomLine(g);
            return l;
        }

        /// <summary>
        /// Bare plane geometry, used where a construction takes a GeoPlane directly, such as a
        /// best-fit plane's nominal or a best-fit line's nominal top.
        /// </summary>
        internal static GeoPlane GeoPlane(double x, double y, double z, double i, double j, double k)
        {
            GeoPlane g = new GeoPlane();
            g.XYZIJK(x, y, z, i, j, k);
            return g;
        }

        internal static GdtReferencePlane Plane(double x, double y, double z, double i, double j, double k)
        {
            GdtReferencePlane p = new GdtReferencePlane();
            p.SetNomPlane(GeoPlane(x, y, z, i, j, k));
            return p;
        }

        /// <summary>A feature holding the points as its (nominal and actual) compensated points.</summary>
        internal static GdtPlane Points(params double[] xyz)
        {
            CompPtCollection comps = new CompPtCollection();
            // Reads the array three values at a time, so its length must be a multiple of three; a
            // leftover one or two values would index past the end.
            for (int n = 0; n < xyz.Length; n += 3)
            {
                GeoPoint p = new GeoPoint(xyz[n], xyz[n + 1], xyz[n + 2]);
                // The nominal side gets its own GeoPoint with the same coordinates.
                comps.Add(new CompPt(p, new GeoUnitVector(0, 0, 1), new GeoPoint(p.X, p.Y, p.Z), new GeoUnitVector(0, 0, 1)));
            }
            GdtPlane plane = new GdtPlane();
            plane.SetCompPts(comps);
            return plane;
        }

        /// <summary>
        /// Defaults to the actual side; callers pass Nom for features that only have nominal
        /// geometry.
        /// </summary>
        internal static GdtAppliedFeature Applied(GdtFeature f, GdtActualNominal which = Act)
        {
            return new GdtAppliedFeature(f, which);
        }

        /// <summary>The sub-features of a best fit: one measured point per x, y, z triple.</summary>
        internal static GdtAppliedFeatureCollection Subs(double[] xyz)
        {
            GdtAppliedFeatureCollection subs = new GdtAppliedFeatureCollection();
            for (int n = 0; n < xyz.Length; n += 3)
            {
                // Each triple becomes its own measured point feature, read on the actual side.
                subs.Add(Applied(Measured(xyz[n], xyz[n + 1], xyz[n + 2])));
            }
            return subs;
        }

        /// <summary>x, y, z of count points at the given angles (degrees) on a circle in a z plane.</summary>
        internal static double[] Ring(double cx, double cy, double z, double r, params double[] degrees)
        {
            // Converts each angle to radians; for example, Ring(0, 0, 3, 2, 0, 90) gives (2, 0, 3)
            // and (0, 2, 3).
            return degrees.SelectMany(d => new[] { cx + r * Math.Cos(d * Math.PI / 180), cy + r * Math.Sin(d * Math.PI / 180), z }).ToArray();
        }

        internal static double[] Every(double step, double to)
        {
            // Gives to / step values starting at 0 and stopping before to, so Every(45, 360) is 0,
            // 45, ..., 315 (eight values) and a full ring never repeats its first point at 360.
            return Enumerable.Range(0, (int)Math.Round(to / step)).Select(n => n * step).ToArray();
        }

        internal static GdtCone Cone(double halfAngleDegrees)
        {
            GeoCone g = new GeoCone();
            // The geometry takes the full angle in radians, so it receives twice the half angle:
            // Cone(45) has a 90 degree cone, with its apex at the origin and its axis along +z.
            g.XYZIJKA(0, 0, 0, 0, 0, 1, 2 * halfAngleDegrees * Math.PI / 180);
            GdtCone cone = new GdtCone();
            cone.SetNomCone(g);
            return cone;
        }

        internal static void At(GeoPoint p, double x, double y, double z)
        {
            // The last argument is the number of decimal places both values are rounded to before
            // they are compared.
            Assert.Equal(x, p.X, 6);
            Assert.Equal(y, p.Y, 6);
            Assert.Equal(z, p.Z, 6);
        }

        /// <summary>Asserts a unit direction equal to (i, j, k) up to its sign.</summary>
        internal static void Axis(double i, double j, double k, double di, double dj, double dk)
        {
            // For unit vectors the dot product is +1 or -1 exactly when they are parallel or
            // opposite, so taking its absolute value accepts either sign; the check depends on
            // both vectors being unit length.
            Assert.Equal(1.0, Math.Abs(i * di + j * dj + k * dk), 6);
        }
    }

    public class BestfitTests
    {
        [Fact]
        public void LineFitsItsSubFeaturesAndKnowsWhenItsAxisIsExtrapolated()
        {
            GdtBestfitLine line = new GdtBestfitLine();
            // Four points on the vertical line through (1, 2), at z = 0, 1, 2, 3.
            line.SetSubFeatures(Make.Subs(new double[] { 1, 2, 0, 1, 2, 1, 1, 2, 2, 1, 2, 3 }));
            Assert.True(line.Compute(Make.Act));
            GeoLine fit = line.GetActLine();
            // The fitted line's point is expected at the mean height, (0 + 1 + 2 + 3) / 4 = 1.5.
            Make.At(new GeoPoint(fit.X, fit.Y, fit.Z), 1, 2, 1.5);
            // DirectionK is compared as +1, not up to sign, so the fitted axis is expected to run
            // from the first sub-feature (z = 0) toward the last (z = 3).
            Assert.Equal(1.0, fit.DirectionK, 9);
            Assert.False(line.IsAxisExtrapolated);

            // A nominal top at z = 5 lies above the highest sub-feature at z = 3, and after
            // recomputing the axis is expected to be reported as extrapolated.
            line.SetNomTop(Make.GeoPlane(0, 0, 5, 0, 0, 1));
            Assert.True(line.Compute(Make.Act));
            Assert.True(line.IsAxisExtrapolated);
        }

        [Fact]
        public void PlaneLeastSquaresAndLeastSquaresHighPoint()
        {
            GdtBestfitPlane plane = new GdtBestfitPlane();
            plane.SetNomPlane(Make.GeoPlane(0, 0, 0, 0, 0, 1));
            // Four corners of a 4 x 4 square at z = 1 and the raised centre (2, 2, 1.3): the
            // raised point sits at the points' mean x and y, so the plane stays level at the mean
            // height (4 + 1.3) / 5 = 1.06.
            plane.SetSubFeatures(Make.Subs(new double[] { 0, 0, 1, 4, 0, 1, 0, 4, 1, 4, 4, 1, 2, 2, 1.3 }));
            Assert.True(plane.Compute(Make.Act));
            Assert.Equal(1.06, plane.GetActPlane().Z, 9);
            Assert.Equal(1.0, plane.GetActPlane().K, 9);

            plane.DesiredComputationTechnique = GdtBestfitPlane.GdtBestfitPlaneEvalTech.LeastSquaresHighPoint;
            // The technique stays set on the object; the high point variant is expected to move
            // the level plane up to the highest point, 1.3.
            Assert.True(plane.Compute(Make.Act));
            Assert.Equal(1.3, plane.GetActPlane().Z, 9);
        }

        [Fact]
        public void PlaneWithoutANominalFacesTheWayItsSubFeaturesFace()
        {
            // Points facing +z at heights 0.03, 0.03, 0, 0 across the diagonals of a square: the least
            // squares plane is level at 0.015, its high point plane at 0.03, its low point plane at 0.
            GdtBestfitPlane plane = new GdtBestfitPlane();
            plane.SetSubFeatures(Make.Subs(new double[] { 0, 0, 0.03, 4, 4, 0.03, 4, 0, 0, 0, 4, 0 }));
            // No nominal plane is set, so the plane's facing comes only from its sub-features.
            HighAndLowPlanesFaceUp(plane);
        }

        [Fact]
        public void PlaneWithoutANominalFacesTheWayItsCirclesFace()
        {
            // Five bores facing +z, whose radial probe normals cancel, centred as above and one at the
            // middle at 0.015: the least squares plane is level at 0.015 again, facing the bores' +z.
            GdtAppliedFeatureCollection bores = new GdtAppliedFeatureCollection();
            foreach (double[] c in new[] { new[] { 0, 0, 0.03 }, new[] { 4, 4, 0.03 }, new[] { 4, 0, 0.0 }, new[] { 0, 4, 0.0 }, new[] { 2, 2, 0.015 } })
            {
                GdtCircle bore = Dims.Measured<GdtCircle>(Dims.Ring(c[0], c[1], c[2], 0.5, 8, true));
                GeoCircle nominal = new GeoCircle();
                // The nominal circle has the bore's centre and a +z normal.
                nominal.XYZIJKR(c[0], c[1], c[2], 0, 0, 1, 0.5);
                bore.SetNomCircle(nominal);
                bores.Add(Make.Applied(bore));
            }
            GdtBestfitPlane plane = new GdtBestfitPlane();
            plane.SetSubFeatures(bores);
            HighAndLowPlanesFaceUp(plane);
        }

        /// <summary>The plane's least squares high point plane lies at 0.03 and its low point plane at 0, both facing +z.</summary>
        private static void HighAndLowPlanesFaceUp(GdtBestfitPlane plane)
        {
            // The same plane object is recomputed once for each technique, paired with the height
            // it should give.
            foreach (var (technique, z) in new[] { (GdtBestfitPlane.GdtBestfitPlaneEvalTech.LeastSquaresHighPoint, 0.03), (GdtBestfitPlane.GdtBestfitPlaneEvalTech.LowPoint, 0.0) })
            {
                plane.DesiredComputationTechnique = technique;
                Assert.True(plane.Compute(Make.Act));
                Assert.Equal(1.0, plane.GetActPlane().K, 6);
                Assert.Equal(z, plane.GetActPlane().Z, 6);
            }
        }

        [Fact]
        public void CircleMinimumCircumscribedIgnoresAnInnerPoint()
        {
            // Eight points on a circle of radius 5 about (1, 2), plus (4, 2, 0), which is only 3
            // from the centre.
            double[] pts = Make.Ring(1, 2, 0, 5, Make.Every(45, 360)).Concat(new double[] { 4, 2, 0 }).ToArray();
            GdtBestfitCircle circle = new GdtBestfitCircle();
            circle.SetSubFeatures(Make.Subs(pts));
            Assert.True(circle.Compute(Make.Act));
            // With the default technique the inner point is expected to pull the fitted radius
            // below 4.9.
            Assert.True(circle.GetActCircle().R < 4.9);

            circle.DesiredComputationTechnique = GdtBestfitCircle.GdtBestfitCircleEvalTech.MinimumCircumscribe;
            // The minimum circumscribed circle only has to enclose the points, so the inner point
            // does not bound it and the ring's radius 5 and centre (1, 2) come back.
            Assert.True(circle.Compute(Make.Act));
            GeoCircle mcc = circle.GetActCircle();
            Assert.Equal(5.0, mcc.R, 4);
            Assert.Equal(1.0, mcc.X, 4);
            Assert.Equal(2.0, mcc.Y, 4);
        }

        [Fact]
        public void ArcOfAQuarterCircle()
        {
            GdtBestfitArc arc = new GdtBestfitArc();
            // Four points at 0, 30, 60 and 90 degrees cover just a quarter of a circle of radius 2
            // at z = 3.
            arc.SetSubFeatures(Make.Subs(Make.Ring(0, 0, 3, 2, 0, 30, 60, 90)));
            Assert.True(arc.Compute(Make.Act));
            GeoCircle fit = arc.GetActCircle();
            Assert.Equal(2.0, fit.R, 6);
            Make.At(new GeoPoint(fit.X, fit.Y, fit.Z), 0, 0, 3);
        }

        [Fact]
        public void EllipseGivesItsFullAxes()
        {
            // Twelve points (every 30 degrees) on an ellipse centred at (1, 1) with half axes 4
            // along x and 2 along y; the fit is expected to report the full axes 8 and 4.
            double[] pts = Make.Every(30, 360).SelectMany(d => new[] { 1 + 4 * Math.Cos(d * Math.PI / 180), 1 + 2 * Math.Sin(d * Math.PI / 180), 0.0 }).ToArray();
            GdtBestfitEllipse ellipse = new GdtBestfitEllipse();
            ellipse.SetSubFeatures(Make.Subs(pts));
            Assert.True(ellipse.Compute(Make.Act));
            GeoEllipse fit = ellipse.GetActEllipse();
            Assert.Equal(8.0, fit.Length, 5);
            Assert.Equal(4.0, fit.Width, 5);
            Make.At(new GeoPoint(fit.X, fit.Y, fit.Z), 1, 1, 0);
            Make.Axis(1, 0, 0, fit.LongitudeI, fit.LongitudeJ, fit.LongitudeK);
        }

        [Fact]
        public void CylinderAxisRunsFromTheFirstSubFeatureToTheLast()
        {
            // Two rings of six points with radius 3 about (1, 1), the first at z = 0 and the
            // second at z = 5.
            double[] pts = Make.Ring(1, 1, 0, 3, Make.Every(60, 360)).Concat(Make.Ring(1, 1, 5, 3, Make.Every(60, 360))).ToArray();
            GdtBestfitCylinder cylinder = new GdtBestfitCylinder();
            cylinder.SetSubFeatures(Make.Subs(pts));
            Assert.True(cylinder.Compute(Make.Act));
            GeoCylinder fit = cylinder.GetActCylinder();
            Assert.Equal(3.0, fit.Radius, 6);
            // Compared as +1, so the axis runs from the z = 0 ring listed first to the z = 5 ring
            // listed last.
            Assert.Equal(1.0, fit.VectorK, 6);
            Assert.Equal(1.0, fit.X, 6);
            Assert.Equal(1.0, fit.Y, 6);
            Assert.False(cylinder.IsAxisExtrapolated);
        }

        [Fact]
        public void ConeGivesItsApexAxisAndFullAngle()
        {
            double tan = Math.Tan(15 * Math.PI / 180);
            // Rings at z = 2, 6 and 10 with radius z * tan 15 degrees lie on a cone with its apex
            // at the origin and a 15 degree half angle; FullAngle is expected to be twice that, in
            // radians.
            double[] pts = new[] { 2.0, 6, 10 }.SelectMany(z => Make.Ring(0, 0, z, z * tan, Make.Every(60, 360))).ToArray();
            GdtBestfitCone cone = new GdtBestfitCone();
            cone.SetSubFeatures(Make.Subs(pts));
            Assert.True(cone.Compute(Make.Act));
            GeoCone fit = cone.GetActCone();
            Make.At(new GeoPoint(fit.X, fit.Y, fit.Z), 0, 0, 0);
            Assert.Equal(1.0, fit.DirectionK, 6);
            Assert.Equal(30 * Math.PI / 180, fit.FullAngle, 6);
        }

        [Fact]
        public void SphereAndTorus()
        {
            GdtBestfitSphere sphere = new GdtBestfitSphere();
            // Six points at plus or minus 2 along each axis from (1, 2, 3).
            sphere.SetSubFeatures(Make.Subs(new double[] { 3, 2, 3, -1, 2, 3, 1, 4, 3, 1, 0, 3, 1, 2, 5, 1, 2, 1 }));
            Assert.True(sphere.Compute(Make.Act));
            Assert.Equal(2.0, sphere.GetActSphere().R, 6);
            Make.At(new GeoPoint(sphere.GetActSphere().X, sphere.GetActSphere().Y, sphere.GetActSphere().Z), 1, 2, 3);

            double[] pts = Make.Every(45, 360).SelectMany(phi => Make.Every(90, 360).SelectMany(theta =>
            {
                // Point on a torus: rho = 5 + cos t is the distance from the z axis and sin t the
                // height, which gives major radius 5 and minor radius 1; 8 values of phi times 4
                // of theta give 32 points.
                double p = phi * Math.PI / 180, t = theta * Math.PI / 180, rho = 5 + Math.Cos(t);
                return new[] { rho * Math.Cos(p), rho * Math.Sin(p), Math.Sin(t) };
            })).ToArray();
            GdtBestfitTorus torus = new GdtBestfitTorus();
            torus.SetSubFeatures(Make.Subs(pts));
            Assert.True(torus.Compute(Make.Act));
            GeoTorus fit = torus.GetActTorus();
            Assert.Equal(5.0, fit.MajorR, 5);
            Assert.Equal(1.0, fit.MinorR, 5);
            Make.Axis(0, 0, 1, fit.VectorI, fit.VectorJ, fit.VectorK);
        }

        [Fact]
        public void ClosedSlotGivesLengthAndWidth()
        {
            // Round-ended slot 10 x 4 centred at (1, 2, 0) along X: straight sides y = 2 +- 2 for
            // x in [-2, 4], end arcs of radius 2 about (-2, 2) and (4, 2).
            double s = Math.Sqrt(2);
            // Six points on the straight sides, the two end caps at x = -4 and x = 6, and four
            // points at 45 degrees on the end arcs, for example (4 + s, 2 + s), which is 2 from
            // (4, 2). The length is 6 - (-4) = 10.
            double[] pts =
            {
                -2, 0, 0, 1, 0, 0, 4, 0, 0, -2, 4, 0, 1, 4, 0, 4, 4, 0,
                -4, 2, 0, 6, 2, 0, 4 + s, 2 + s, 0, 4 + s, 2 - s, 0, -2 - s, 2 + s, 0, -2 - s, 2 - s, 0
            };
            GdtBestfitClosedSlot slot = new GdtBestfitClosedSlot();
            slot.SetSubFeatures(Make.Subs(pts));
            Assert.True(slot.Compute(Make.Act));
            GeoClosedSlot fit = slot.GetActClosedSlot();
            Assert.Equal(10.0, fit.Length, 6);
            Assert.Equal(4.0, fit.Width, 6);
            Make.At(new GeoPoint(fit.X, fit.Y, fit.Z), 1, 2, 0);
            Make.Axis(1, 0, 0, fit.LongitudeI, fit.LongitudeJ, fit.LongitudeK);
        }
    }

    public class PointConstructionTests
    {
        [Fact]
        public void CentroidPointAndCentroidCircleOfAFeaturesPoints()
        {
            // Four points at distance 3 from (1, 1, 1) in the plane z = 1, on the lines x = 1 and
            // y = 1, read on the nominal side.
            GdtPlane feature = Make.Points(4, 1, 1, 1, 4, 1, -2, 1, 1, 1, -2, 1);
            GdtCentroidPoint point = new GdtCentroidPoint();
            point.SetPointFeature(Make.Applied(feature, Make.Nom));
            Assert.True(point.Compute(Make.Act));
            Make.At(point.GetActPoint(), 1, 1, 1);

            GdtCentroidCircle circle = new GdtCentroidCircle();
            circle.SetCentroidFeature(Make.Applied(feature, Make.Nom));
            Assert.True(circle.Compute(Make.Act));
            GeoCircle c = circle.GetActCircle();
            // The centroid circle's radius is the points' common distance 3 from their centroid,
            // and its normal is the points' plane normal +z.
            Assert.Equal(3.0, c.R, 9);
            Make.At(new GeoPoint(c.X, c.Y, c.Z), 1, 1, 1);
            Make.Axis(0, 0, 1, c.I, c.J, c.K);
        }

        [Fact]
        public void CentroidPointProjectsTheNominalCentroidOnTheActualPlane()
        {
            // Nominal points about (1, 1, 0), measured 0.5 along x and 0.1 up: the actual centroid
            // is (1.5, 1, 0.1), the nominal centroid on the actual plane (1, 1, 0.1).
            CompPtCollection comps = new CompPtCollection();
            foreach (double[] p in new[] { new[] { 0.0, 0 }, new[] { 2.0, 0 }, new[] { 0.0, 2 }, new[] { 2.0, 2 } })
            {
                comps.Add(new CompPt(new GeoPoint(p[0] + 0.5, p[1], 0.1), new GeoUnitVector(0, 0, 1), new GeoPoint(p[0], p[1], 0), new GeoUnitVector(0, 0, 1)));
            }
            GdtPlane feature = new GdtPlane();
            feature.SetCompPts(comps);
            GdtCentroidPoint point = new GdtCentroidPoint();
            point.SetPointFeature(Make.Applied(feature));
            // The feature is read on the actual side, the first point of each CompPt.
            Assert.True(point.Compute(Make.Act));
            Make.At(point.GetActPoint(), 1.5, 1, 0.1);
            try
            {
                // A static setting, so it stays in force past this test until it is reset.
                MidaVex.GdtAnalysis.GDTAnalysis.ProjectNominalCentroidOnActual = true;
                Assert.True(point.Compute(Make.Act));
                Make.At(point.GetActPoint(), 1, 1, 0.1);
            }
            finally
            {
                // Restores the defaults even when an assertion above fails.
                MidaVex.GdtAnalysis.GDTAnalysis.ResetThresholdsToDefault();
            }
        }

        [Fact]
        public void MidPointCornerPointVertexPointAndAReferencePointsActual()
        {
            GdtMidPoint mid = new GdtMidPoint();
            mid.SetPointFeature1(Make.Applied(Make.Measured(0, 0, 0)));
            // Halfway between the measured (0, 0, 0) and the reference (2, 4, 6) is (1, 2, 3).
            mid.SetPointFeature2(Make.Applied(Make.Point(2, 4, 6)));
            Assert.True(mid.Compute(Make.Act));
            Make.At(mid.GetActPoint(), 1, 2, 3);

            GdtCornerPoint corner = new GdtCornerPoint();
            corner.SetPlaneFeature1(Make.Applied(Make.Plane(1, 0, 0, 1, 0, 0)));
            corner.SetPlaneFeature2(Make.Applied(Make.Plane(0, 2, 0, 0, 1, 0)));
            // The plane through (6, 0, 0) with normal (1, 1, 1) is x + y + z = 6; with x = 1 and y
            // = 2 from the first two planes, z = 3.
            corner.SetPlaneFeature3(Make.Applied(Make.Plane(6, 0, 0, 1, 1, 1)));
            Assert.True(corner.Compute(Make.Act));
            Make.At(corner.GetActPoint(), 1, 2, 3);
            Make.At(Make.Point(4, 5, 6).GetActPoint(), 4, 5, 6);

            GdtCone cone = Make.Cone(30);
            GdtVertexPoint vertex = new GdtVertexPoint();
            // The cone is passed on the nominal side, so the vertex is its nominal apex at the
            // origin.
            vertex.SetConeFeature(Make.Applied(cone, Make.Nom));
            Assert.True(vertex.Compute(Make.Act));
            Make.At(vertex.GetActPoint(), 0, 0, 0);
        }

        [Fact]
        public void ExtremePointByDirectionVectorAndNominalTransform()
        {
            GdtExtremePoint extreme = new GdtExtremePoint();
            // Points (0, 0, 0), (1, 5, 2), (3, -1, 4) and (-2, 2, 1); before any type is set the
            // expected result is the smallest x, -2.
            extreme.SetFeature(Make.Applied(Make.Points(0, 0, 0, 1, 5, 2, 3, -1, 4, -2, 2, 1), Make.Nom));
            extreme.Direction = GdtExtremePoint.GdtExtremeDirection.XAxis;
            Assert.True(extreme.Compute(Make.Act));
            Make.At(extreme.GetActPoint(), -2, 2, 1);

            extreme.ExtremeType = GdtExtremePoint.GdtExtremeType.Max;
            extreme.Direction = GdtExtremePoint.GdtExtremeDirection.SetVector;
            // Ranking by x + y gives 0, 6, 2 and 0, so the maximum is (1, 5, 2).
            extreme.SetDirectionVector(new GeoUnitVector(1, 1, 0));
            Assert.True(extreme.Compute(Make.Act));
            Make.At(extreme.GetActPoint(), 1, 5, 2);

            // Rotated 90 degrees about Z: the nominal X of a point is its -Y.
            extreme.Direction = GdtExtremePoint.GdtExtremeDirection.XAxis;
            // ExtremeType is still Max from above, so the largest nominal X, that is the largest
            // -y, picks the smallest y = -1, which is (3, -1, 4).
            extreme.SetNominalTransform(new GeoTransform(0, -1, 0, 1, 0, 0, 0, 0, 1, 10, 0, 0));
            Assert.True(extreme.Compute(Make.Act));
            Make.At(extreme.GetActPoint(), 3, -1, 4);
        }

        [Fact]
        public void CurvePointIsTheNearestPointOfThePolyline()
        {
            GdtCurvePoint point = new GdtCurvePoint();
            // The polyline runs (0, 0, 0) to (10, 0, 0) to (10, 10, 0). (12, 6, 5) is sqrt(29)
            // from (10, 6, 0) on the second segment and sqrt(65) from (10, 0, 0), the nearest
            // point of the first.
            point.SetPointFeature1(Make.Applied(Make.Points(0, 0, 0, 10, 0, 0, 10, 10, 0), Make.Nom));
            point.SetPointFeature2(Make.Applied(Make.Point(12, 6, 5)));
            Assert.True(point.Compute(Make.Act));
            Make.At(point.GetActPoint(), 10, 6, 0);
        }
    }

    public class LinePlaneConstructionTests
    {
        [Fact]
        public void MidLineOfParallelAndOfCrossingLines()
        {
            GdtMidLine mid = new GdtMidLine();
            mid.SetFeature1(Make.Applied(Make.Line(0, 0, 0, 1, 0, 0)));
            // Parallel to the first line with opposite direction and 2 away in y, so the midline
            // runs along x at y = 1.
            mid.SetFeature2(Make.Applied(Make.Line(5, 2, 0, -1, 0, 0)));
            Assert.True(mid.Compute(Make.Act));
            GeoLine line = mid.GetActLine();
            Make.At(new GeoPoint(line.X, line.Y, line.Z), 0, 1, 0);
            Make.Axis(1, 0, 0, line.DirectionI, line.DirectionJ, line.DirectionK);

            // Lines at 45 degrees through the origin: the maximum angle (135) is bisected at -67.5
            // degrees, the minimum angle at 22.5 degrees.
            double r = Math.PI / 180;
            mid.SetFeature2(Make.Applied(Make.Line(0, 0, 0, Math.Cos(45 * r), Math.Sin(45 * r), 0)));
            Assert.True(mid.Compute(Make.Act));
            line = mid.GetActLine();
            Make.At(new GeoPoint(line.X, line.Y, line.Z), 0, 0, 0);
            Make.Axis(Math.Cos(-67.5 * r), Math.Sin(-67.5 * r), 0, line.DirectionI, line.DirectionJ, line.DirectionK);
            // The first computations gave the larger angle's bisector, so MaximumAngle was true
            // until this line.
            mid.MaximumAngle = false;
            Assert.True(mid.Compute(Make.Act));
            line = mid.GetActLine();
            Make.Axis(Math.Cos(22.5 * r), Math.Sin(22.5 * r), 0, line.DirectionI, line.DirectionJ, line.DirectionK);
        }

        [Fact]
        public void MidPlaneOfSlotFacesAndOfInclinedPlanes()
        {
            GdtMidPlane mid = new GdtMidPlane();
            mid.SetFeature1(Make.Applied(Make.Plane(0, 0, 0, 0, 0, 1)));
            // Planes z = 0 facing +z and z = 4 facing -z, so the mid plane lies at z = 2.
            mid.SetFeature2(Make.Applied(Make.Plane(3, 1, 4, 0, 0, -1)));
            Assert.True(mid.Compute(Make.Act));
            Assert.Equal(2.0, mid.GetActPlane().Z, 9);
            Make.Axis(0, 0, 1, mid.GetActPlane().I, mid.GetActPlane().J, mid.GetActPlane().K);

            // Normals 60 degrees apart: the bisector of the larger angle (120) has the normal
            // n1 - n2, the one of the smaller angle n1 + n2.
            double c = Math.Cos(Math.PI / 3), s = Math.Sin(Math.PI / 3);
            // With n1 = (0, 0, 1) and n2 = (0, s, c): n1 - n2 = (0, -s, 1 - c), which is already a
            // unit vector since 1 - cos 60 = cos 60. n1 + n2 = (0, s, 1.5) has length sqrt(3), and
            // after normalising it is (0, c, s).
            mid.SetFeature2(Make.Applied(Make.Plane(0, 0, 0, 0, s, c)));
            Assert.True(mid.Compute(Make.Act));
            Make.Axis(0, -s, c, mid.GetActPlane().I, mid.GetActPlane().J, mid.GetActPlane().K);
            mid.MaximumAngle = false;
            Assert.True(mid.Compute(Make.Act));
            Make.Axis(0, c, s, mid.GetActPlane().I, mid.GetActPlane().J, mid.GetActPlane().K);
        }

        [Fact]
        public void GageDistanceLineStartsAtTheFirstOrLastMeetingPoint()
        {
            GdtSphere ball = new GdtSphere();
            GeoSphere g = new GeoSphere();
            g.XYZR(5, 0, 0, 2);
            ball.SetNomSphere(g);
            GdtGageDistanceLine line = new GdtGageDistanceLine();
            line.SetFeature1(Make.Applied(Make.Line(0, 0, 0, 1, 0, 0)));
            // The ball has centre (5, 0, 0) and radius 2, and the line along x from the origin
            // meets it at x = 3 and x = 7.
            line.SetFeature2(Make.Applied(ball, Make.Nom));
            Assert.True(line.Compute(Make.Act));
            Assert.Equal(7.0, line.GetActLine().X, 9);
            // With LastLocation set, the line starts at the far meeting point 7; cleared, it
            // starts at the near one, 3.
            line.LastLocation = false;
            Assert.True(line.Compute(Make.Act));
            Assert.Equal(3.0, line.GetActLine().X, 9);
        }
    }

    public class GageAndSphereConstructionTests
    {
        [Fact]
        public void ConeCircleOfEachTypeAndConeSphere()
        {
            GdtCone cone = Make.Cone(45);
            GdtConeCircle circle = new GdtConeCircle();
            // The cone is passed directly, without an Applied wrapper, and the results are read on
            // the nominal side.
            circle.SetConeFeature(cone);
            circle.Diameter = 4;
            Assert.True(circle.Compute(Make.Nom));
            Assert.Equal(2.0, circle.GetNomCircle().Z, 9);
            // The cone is 90 degrees, so its radius equals the height: diameter 4 gives radius 2
            // at z = 2.
            Assert.Equal(2.0, circle.GetNomCircle().R, 9);

            circle.Type = GdtConeCircle.GdtConeCircleType.DistanceType;
            circle.Distance = 3;
            Assert.True(circle.Compute(Make.Nom));
            // Distance 3 is expected to give radius 3.
            Assert.Equal(3.0, circle.GetNomCircle().R, 9);

            // A ball of radius 1 touches a 90 degree cone along a circle of radius cos 45 at the
            // height cos^2 45 / sin 45.
            circle.Type = GdtConeCircle.GdtConeCircleType.SphereDiameterType;
            circle.Diameter = 2;
            Assert.True(circle.Compute(Make.Nom));
            Assert.Equal(Math.Sqrt(0.5), circle.GetNomCircle().Z, 9);
            Assert.Equal(Math.Sqrt(0.5), circle.GetNomCircle().R, 9);

            GdtConeSphere sphere = new GdtConeSphere();
            sphere.SetConeFeature(cone);
            sphere.Diameter = 2;
            Assert.True(sphere.Compute(Make.Nom));
            // A ball of radius 1 touches a cone with a 45 degree half angle when its centre is at
            // height h with h sin 45 = 1, so h = sqrt(2).
            Assert.Equal(Math.Sqrt(2), sphere.GetNomSphere().Z, 9);
            Assert.Equal(1.0, sphere.GetNomSphere().R, 9);
        }

        [Fact]
        public void MaximumSphereInsideAndMinimumSphereAroundTwoFeatures()
        {
            // Points on a sphere of radius 3 about the origin, split between two features, with
            // one point further out: the largest sphere inside is still the one of radius 3.
            double[] lower = Make.Ring(0, 0, 0, 3, Make.Every(60, 360)).Concat(new double[] { 0, 0, -3 }).ToArray();
            // The second ring is turned 30 degrees from the first, and (0, 0, 4) is the point
            // outside radius 3.
            double[] upper = Make.Ring(0, 0, 0, 3, Make.Every(60, 360).Select(d => d + 30).ToArray()).Concat(new double[] { 0, 0, 3, 0, 0, 4 }).ToArray();
            GdtMaximumSphere maximum = new GdtMaximumSphere();
            maximum.SetFeature1(Make.Applied(Make.Points(lower), Make.Nom));
            maximum.SetFeature2(Make.Applied(Make.Points(upper), Make.Nom));
            Assert.True(maximum.Compute(Make.Act));
            Assert.Equal(3.0, maximum.GetActSphere().R, 3);
            Assert.Equal(0.0, maximum.GetActSphere().Z, 3);

            GdtMinimumSphere minimum = new GdtMinimumSphere();
            minimum.SetFeature1(Make.Applied(Make.Measured(0, 0, 0)));
            minimum.SetFeature2(Make.Applied(Make.Measured(4, 0, 0)));
            Assert.True(minimum.Compute(Make.Act));
            // The smallest sphere around (0, 0, 0) and (4, 0, 0) has both points on a diameter:
            // centre x = 2, radius 2.
            Assert.Equal(2.0, minimum.GetActSphere().R, 5);
            Assert.Equal(2.0, minimum.GetActSphere().X, 5);
        }
    }

    public class ConstructionErrorTests
    {
        [Fact]
        public void MissingOrUnusableInputsFailWithAMessage()
        {
            // One collection is shared by all three failing computations, and each failure is
            // expected to add one message, so the count grows 1, 2, 3.
            CommandErrorMessageCollection msgs = new CommandErrorMessageCollection();
            GdtCornerPoint corner = new GdtCornerPoint();
            corner.SetPlaneFeature1(Make.Applied(Make.Plane(1, 0, 0, 1, 0, 0)));
            corner.SetPlaneFeature2(Make.Applied(Make.Plane(0, 2, 0, 0, 1, 0)));
            // The third plane is never set, so the corner fails and leaves no actual point.
            Assert.False(corner.Compute(Make.Act, msgs));
            Assert.Equal(1, msgs.Count);
            Assert.Null(corner.GetActPoint());

            GdtMidPlane mid = new GdtMidPlane();
            mid.SetFeature1(Make.Applied(Make.Plane(0, 0, 0, 0, 0, 1)));
            // A line is given where a plane is expected.
            mid.SetFeature2(Make.Applied(Make.Line(0, 0, 0, 1, 0, 0)));
            Assert.False(mid.Compute(Make.Act, msgs));
            Assert.Equal(2, msgs.Count);

            GdtBestfitSphere sphere = new GdtBestfitSphere();
            // Three points all lie on infinitely many spheres, so no sphere can be fitted.
            sphere.SetSubFeatures(Make.Subs(new double[] { 0, 0, 0, 1, 0, 0, 0, 1, 0 }));
            Assert.False(sphere.Compute(Make.Act, msgs));
            Assert.Equal(3, msgs.Count);
        }
    }
}
