/*
 * Tests for the construction features. Each test builds inputs with the helpers in C2 and passes
 * them to a construction object through its setters. It then calls Compute for the actual or the
 * nominal and checks the result to six or nine decimal places. Most inputs are reference features
 * or nominal-only features wrapped with N. The offset and compound-width cases use features built
 * from compensated points. Several tests reuse one construction object, change a flag, a nominal
 * or an input, and compute again, which shows which of two answers each setting picks.
 */
using System;
using MidaVex.GdtAnalysis;
using MidaVex.Geometry;
using Xunit;

namespace GdtAnalysis.Tests
{
    /// <summary>Inputs for the constructions: reference features (their nominal is their actual),
    /// measured features with nominals or compensated points, and checks.</summary>
    internal static class C2
    {
        /// <summary>
        /// Shorthands used both as the argument to Compute and as the actual-or-nominal choice for
        /// an applied feature.
        /// </summary>
        internal const GdtActualNominal Act = GdtActualNominal.Actual;
        internal const GdtActualNominal Nom = GdtActualNominal.Nominal;

        /// <summary>
        /// Builds the plane from a point and a normal and sets only its nominal. The normal is
        /// passed on unchanged, so callers may give unnormalised vectors such as (1, 0, 1).
        /// </summary>
        internal static GdtReferencePlane RefPlane(double x, double y, double z, double i, double j, double k)
        {
            GeoPlane g = new GeoPlane();
            g.XYZIJK(x, y, z, i, j, k);
            GdtReferencePlane p = new GdtReferencePlane();
            p.SetNomPlane(g);
            return p;
        }

        /// <summary>
        /// Same as RefPlane but for a line through (x, y, z) along (i, j, k), passed on
        /// unnormalised.
        /// </summary>
        internal static GdtReferenceLine RefLine(double x, double y, double z, double i, double j, double k)
        {
            GeoLine g = new GeoLine();
            g.XYZIJK(x, y, z, i, j, k);
            GdtReferenceLine l = new GdtReferenceLine();
            l.SetNomLine(g);
            return l;
        }

        /// <summary>
        /// A reference point; like the other reference helpers it sets only the nominal.
        /// </summary>
        internal static GdtReferencePoint RefPoint(double x, double y, double z)
        {
            GdtReferencePoint p = new GdtReferencePoint();
            p.SetNomPoint(new GeoPoint(x, y, z));
            return p;
        }

        /// <summary>A measured plane known by its nominal.</summary>
        internal static GdtPlane NomPlane(double x, double y, double z, double i, double j, double k)
        {
            // Unlike RefPlane this makes a measured GdtPlane with no compensated points, so tests
            // wrap it with N or pass it straight to a compound setter.
            GeoPlane g = new GeoPlane();
            g.XYZIJK(x, y, z, i, j, k);
            GdtPlane p = new GdtPlane();
            p.SetNomPlane(g);
            return p;
        }

        /// <summary>A measured circle (or arc) known by its nominal.</summary>
        internal static T NomCircle<T>(double x, double y, double z, double r) where T : GdtSimpleCircle, new()
        {
            // The normal is fixed at +z, so every circle or arc made here lies parallel to the XY
            // plane.
            GeoCircle g = new GeoCircle();
            g.XYZIJKR(x, y, z, 0, 0, 1, r);
            T c = new T();
            c.SetNomCircle(g);
            return c;
        }

        /// <summary>A measured point: one compensated point at (ax, ay, az), its nominal (nx, ny, nz).</summary>
        internal static GdtPoint MeasuredPoint(double ax, double ay, double az, double nx, double ny, double nz)
        {
            // The deviation from nominal is (ax - nx, ay - ny, az - nz); the offset tests set only
            // the z part, for example 0.3 for the point (1, 2, 0.3) against (1, 2, 0).
            GdtPoint p = new GdtPoint();
            CompPtCollection comps = new CompPtCollection();
            // Both the measured and the nominal vector of the compensated point are +z; only the
            // positions differ.
            comps.Add(new CompPt(new GeoPoint(ax, ay, az), new GeoUnitVector(0, 0, 1), new GeoPoint(nx, ny, nz), new GeoUnitVector(0, 0, 1)));
            p.SetCompPts(comps);
            // The feature's own nominal is set to the same position as the compensated point's
            // nominal.
            p.SetNomPoint(new GeoPoint(nx, ny, nz));
            return p;
        }

        /// <summary>A measured plane through points (x, y, z), their normals along (i, 0, 0).</summary>
        internal static GdtPlane PointsPlane(double i, params double[] xyz)
        {
            GdtPlane p = new GdtPlane();
            CompPtCollection comps = new CompPtCollection();
            // Reads the values three at a time; one or two trailing values are ignored because the
            // loop needs n + 2 < Length.
            for (int n = 0; n + 2 < xyz.Length; n += 3)
            {
                GeoPoint at = new GeoPoint(xyz[n], xyz[n + 1], xyz[n + 2]);
                // The nominal position equals the measured one, so these planes carry no deviation
                // in their compensated points.
                comps.Add(new CompPt(at, new GeoUnitVector(i, 0, 0), at, new GeoUnitVector(i, 0, 0)));
            }
            p.SetCompPts(comps);
            return p;
        }

        /// <summary>
        /// Wraps a feature so that constructions use its actual geometry.
        /// </summary>
        internal static GdtAppliedFeature A(GdtFeature f)
        {
            return new GdtAppliedFeature(f, Act);
        }

        /// <summary>
        /// Wraps a feature so that constructions use its nominal. Tests use this for features that
        /// only have a nominal.
        /// </summary>
        internal static GdtAppliedFeature N(GdtFeature f)
        {
            return new GdtAppliedFeature(f, Nom);
        }

        /// <summary>
        /// Expected values come first. The precision of 6 means both values are compared after
        /// rounding to six decimals.
        /// </summary>
        internal static void Xyz(double x, double y, double z, double ax, double ay, double az)
        {
            Assert.Equal(x, ax, 6);
            Assert.Equal(y, ay, 6);
            Assert.Equal(z, az, 6);
        }

        internal static void At(GeoPoint p, double x, double y, double z)
        {
            // Checks a point's three coordinates against the expected values with Xyz.
            Xyz(x, y, z, p.X, p.Y, p.Z);
        }
    }

    public class ConstructionIITests
    {
        [Fact]
        public void ProjectionsLandOnThePlane()
        {
            // The target plane is z = 2 with a +z normal. Each projection below should keep x and
            // y and move z to 2.
            GdtReferencePlane plane = C2.RefPlane(0, 0, 2, 0, 0, 1);

            GdtProjectPoint point = new GdtProjectPoint();
            // The point (1, 2, 7) drops 5 along the normal to (1, 2, 2).
            point.SetPointFeature(C2.A(C2.RefPoint(1, 2, 7)));
            point.SetProjectFeature(C2.A(plane));
            Assert.True(point.Compute(C2.Act));
            C2.At(point.GetActPoint(), 1, 2, 2);

            GdtProjectLine line = new GdtProjectLine();
            // The line rises along (1, 0, 1). Its point (0, 0, 5) projects to (0, 0, 2), and its
            // direction loses the k part, leaving the unit vector (1, 0, 0).
            line.SetLineFeature(C2.A(C2.RefLine(0, 0, 5, 1, 0, 1)));
            line.SetPlaneFeature(C2.A(plane));
            Assert.True(line.Compute(C2.Act));
            GeoLine l = line.GetActLine();
            C2.Xyz(0, 0, 2, l.X, l.Y, l.Z);
            C2.Xyz(1, 0, 0, l.DirectionI, l.DirectionJ, l.DirectionK);

            GdtProjectCircle circle = new GdtProjectCircle();
            // The circle lies parallel to the plane, so only its centre moves, from z = 9 to z =
            // 2, and the radius 1.5 is unchanged.
            circle.SetProjectFeature(C2.N(C2.NomCircle<GdtCircle>(3, 4, 9, 1.5)));
            circle.SetProjectPlaneFeature(C2.A(plane));
            Assert.True(circle.Compute(C2.Act));
            GeoCircle c = circle.GetActCircle();
            C2.Xyz(3, 4, 2, c.X, c.Y, c.Z);
            Assert.Equal(1.5, c.R, 9);

            GdtProjectArc arc = new GdtProjectArc();
            // An arc below the plane, centre z = -4, is projected upward the same way, to z = 2.
            arc.SetProjectFeature(C2.N(C2.NomCircle<GdtArc>(-3, 0, -4, 2)));
            arc.SetProjectPlaneFeature(C2.A(plane));
            Assert.True(arc.Compute(C2.Act));
            C2.Xyz(-3, 0, 2, arc.GetActCircle().X, arc.GetActCircle().Y, arc.GetActCircle().Z);

            GeoEllipse nomEllipse = new GeoEllipse();
            // The long axis (1, 1, 0) already lies parallel to the plane, so the test expects it
            // back as the unit vector (sqrt 0.5, sqrt 0.5, 0) with the value 6 unchanged.
            nomEllipse.XYZIJK(0, 0, 10, 0, 0, 1, 1, 1, 0, 6, 4);
            GdtEllipse ellipse = new GdtEllipse();
            ellipse.SetNomEllipse(nomEllipse);
            GdtProjectEllipse pe = new GdtProjectEllipse();
            pe.SetProjectFeature(C2.N(ellipse));
            pe.SetProjectPlaneFeature(C2.A(plane));
            Assert.True(pe.Compute(C2.Act));
            GeoEllipse e = pe.GetActEllipse();
            C2.Xyz(0, 0, 2, e.X, e.Y, e.Z);
            C2.Xyz(Math.Sqrt(0.5), Math.Sqrt(0.5), 0, e.LongitudeI, e.LongitudeJ, e.LongitudeK);
            Assert.Equal(6, e.Length, 9);

            // A slot whose long axis rises out of the plane: the projected axis lies in the plane.
            GeoClosedSlot nomSlot = new GeoClosedSlot();
            // Removing the normal part from the long axis (0, 1, 1) leaves (0, 1, 0). The width 4
            // lies across the axis and is expected unchanged.
            nomSlot.XYZIJK(GeoClosedSlot.GdtClosedSlotType.Round, 5, 0, 8, 0, 0, 1, 0, 1, 1, 10, 4);
            GdtClosedSlot slot = new GdtClosedSlot();
            slot.SetNomClosedSlot(nomSlot);
            GdtProjectClosedSlot ps = new GdtProjectClosedSlot();
            ps.SetProjectFeature(C2.N(slot));
            ps.SetProjectPlaneFeature(C2.A(plane));
            Assert.True(ps.Compute(C2.Act));
            GeoClosedSlot s = ps.GetActClosedSlot();
            C2.Xyz(5, 0, 2, s.X, s.Y, s.Z);
            C2.Xyz(0, 1, 0, s.LongitudeI, s.LongitudeJ, s.LongitudeK);
            Assert.Equal(4, s.Width, 9);
        }

        [Fact]
        public void IntersectionsOfLinesAndPlanes()
        {
            // Planes z = 0 and x = 0 at 90 degrees meet in the y axis; the point of the line nearest
            // the middle of the planes' points (2.5, 4, 3.5) is (0, 4, 0).
            GdtIntersectLine line = new GdtIntersectLine();
            line.SetPlaneFeature1(C2.A(C2.RefPlane(5, 5, 0, 0, 0, 1)));
            line.SetPlaneFeature2(C2.A(C2.RefPlane(0, 3, 7, 1, 0, 0)));
            Assert.True(line.Compute(C2.Act));
            GeoLine l = line.GetActLine();
            C2.Xyz(0, 4, 0, l.X, l.Y, l.Z);
            // The expected direction +y equals plane 1's normal crossed with plane 2's, (0, 0, 1)
            // x (1, 0, 0) = (0, 1, 0).
            C2.Xyz(0, 1, 0, l.DirectionI, l.DirectionJ, l.DirectionK);

            GdtIntersectPoint point = new GdtIntersectPoint();
            // A vertical line through x = 1, y = 1 running downward meets the plane z = 2 at (1,
            // 1, 2).
            point.SetFeature1(C2.A(C2.RefLine(1, 1, 10, 0, 0, -1)));
            point.SetFeature2(C2.A(C2.RefPlane(0, 0, 2, 0, 0, 1)));
            Assert.True(point.Compute(C2.Act));
            C2.At(point.GetActPoint(), 1, 1, 2);

            // Two lines crossing at (1, 2, 3) span the plane z = 3.
            GdtIntersectPlane plane = new GdtIntersectPlane();
            // One line runs along x at y = 2, z = 3 and the other along y at x = 1, z = 3; they
            // cross at (1, 2, 3).
            plane.SetFeature1(C2.A(C2.RefLine(0, 2, 3, 1, 0, 0)));
            plane.SetFeature2(C2.A(C2.RefLine(1, 0, 3, 0, 1, 0)));
            Assert.True(plane.Compute(C2.Act));
            GeoPlane p = plane.GetActPlane();
            C2.Xyz(1, 2, 3, p.X, p.Y, p.Z);
            // Only the absolute value of K is checked, because the sign of the plane normal is
            // left open here.
            Assert.Equal(1, Math.Abs(p.K), 9);
        }

        [Fact]
        public void IntersectPointTakesTheSecondAnswerOnlyWhenAsked()
        {
            // The x axis, run from x = -10, crosses the circle of radius 5 first at -5, then at 5.
            GdtIntersectPoint point = new GdtIntersectPoint();
            point.SetFeature1(C2.N(C2.NomCircle<GdtCircle>(0, 0, 0, 5)));
            point.SetFeature2(C2.A(C2.RefLine(-10, 0, 0, 1, 0, 0)));
            // With the flag off, the test expects the crossing reached first along the line's
            // direction, x = -5.
            point.SecondAnswerIfValid = false;
            Assert.True(point.Compute(C2.Act));
            C2.At(point.GetActPoint(), -5, 0, 0);
            // The same object is computed again after only the flag changes, and the result
            // switches to the far crossing.
            point.SecondAnswerIfValid = true;
            Assert.True(point.Compute(C2.Act));
            C2.At(point.GetActPoint(), 5, 0, 0);
        }

        [Fact]
        public void IntersectCircleCutsSphereCylinderAndTorus()
        {
            GdtReferencePlane plane = C2.RefPlane(0, 0, 3, 0, 0, 1);
            GeoSphere nomSphere = new GeoSphere();
            nomSphere.XYZR(0, 0, 0, 5);
            GdtSphere sphere = new GdtSphere();
            sphere.SetNomSphere(nomSphere);
            GdtIntersectCircle circle = new GdtIntersectCircle();
            // The plane is passed as a plain feature, not wrapped with A or N. The sphere of
            // radius 5 cut at z = 3 gives radius sqrt(25 - 9) = 4.
            circle.SetPlaneFeature(plane);
            circle.SetIntersectFeature(C2.N(sphere));
            Assert.True(circle.Compute(C2.Act));
            GeoCircle c = circle.GetActCircle();
            C2.Xyz(0, 0, 3, c.X, c.Y, c.Z);
            Assert.Equal(4, c.R, 9);

            GeoCylinder nomCylinder = new GeoCylinder();
            // The cylinder's axis runs along +z through (1, 1). A cut at z = 3 is centred at (1,
            // 1, 3) with the cylinder's radius 2.
            nomCylinder.XYZIJKR(1, 1, -2, 0, 0, 1, 2);
            GdtCylinder cylinder = new GdtCylinder();
            cylinder.SetNomCylinder(nomCylinder);
            circle.SetIntersectFeature(C2.N(cylinder));
            Assert.True(circle.Compute(C2.Act));
            c = circle.GetActCircle();
            C2.Xyz(1, 1, 3, c.X, c.Y, c.Z);
            Assert.Equal(2, c.R, 9);

            // Torus R 10, r 2 cut at height 1: circles of radius 10 +- sqrt(3).
            GeoTorus nomTorus = new GeoTorus();
            // The torus is centred at z = 2, so the plane z = 3 is 1 above it. The tube of radius
            // 2 is sqrt(4 - 1) = sqrt 3 wide at that height.
            nomTorus.XYZIJK(0, 0, 2, 0, 0, 1, 10, 2);
            GdtTorus torus = new GdtTorus();
            torus.SetNomTorus(nomTorus);
            circle.SetIntersectFeature(C2.N(torus));
            // The flag has not been set on this object, so this checks that it starts as true.
            // With true the inner circle, 10 - sqrt 3, is expected.
            Assert.True(circle.SecondAnswerIfValid);
            Assert.True(circle.Compute(C2.Act));
            Assert.Equal(10 - Math.Sqrt(3), circle.GetActCircle().R, 9);
            // Turning the flag off selects the outer circle, 10 + sqrt 3.
            circle.SecondAnswerIfValid = false;
            Assert.True(circle.Compute(C2.Act));
            Assert.Equal(10 + Math.Sqrt(3), circle.GetActCircle().R, 9);
        }

        [Fact]
        public void OffsetsFollowTheMeasuredInputs()
        {
            // The measured point sits 0.3 above its nominal; the offset point keeps its nominal offset.
            GdtPoint measured = C2.MeasuredPoint(1, 2, 0.3, 1, 2, 0);
            GdtOffsetPoint point = new GdtOffsetPoint();
            // The nominal (1, 2, 5) picks up the measured point's deviation (0, 0, 0.3), giving
            // (1, 2, 5.3).
            point.SetNomPoint(new GeoPoint(1, 2, 5));
            point.SetPointFeature(C2.A(measured));
            Assert.True(point.Compute(C2.Act));
            C2.At(point.GetActPoint(), 1, 2, 5.3);

            // Points 1 off either side of the nominal x axis, both measured 0.2 high: the line z = 0.2.
            GdtPoint p1 = C2.MeasuredPoint(0, 1, 0.2, 0, 1, 0), p2 = C2.MeasuredPoint(10, -1, 0.2, 10, -1, 0);
            GdtAppliedFeatureCollection subs = new GdtAppliedFeatureCollection();
            subs.Add(C2.A(p1));
            subs.Add(C2.A(p2));
            GdtOffsetLine line = new GdtOffsetLine();
            GeoLine nomLine = new GeoLine();
            nomLine.XYZIJK(0, 0, 0, 1, 0, 0);
            line.SetNomLine(nomLine);
            line.SetSubFeatures(subs);
            Assert.True(line.Compute(C2.Act));
            GeoLine l = line.GetActLine();
            // The direction stays the nominal x axis. The location (5, 0, 0.2) lies midway between
            // x = 0 and x = 10, on the x axis raised by 0.2.
            C2.Xyz(5, 0, 0.2, l.X, l.Y, l.Z);
            C2.Xyz(1, 0, 0, l.DirectionI, l.DirectionJ, l.DirectionK);

            // Points nominally 1, 2 and 3 above the plane z = 0, each measured 0.5 higher.
            GdtAppliedFeatureCollection three = new GdtAppliedFeatureCollection();
            double[][] at = { new double[] { 0, 0, 1 }, new double[] { 10, 0, 2 }, new double[] { 0, 10, 3 } };
            foreach (double[] q in at)
            {
                // Each point is measured 0.5 above its nominal, so the plane keeps its nominal
                // normal and moves from z = 0 to z = 0.5.
                three.Add(C2.A(C2.MeasuredPoint(q[0], q[1], q[2] + 0.5, q[0], q[1], q[2])));
            }
            GdtOffsetPlane plane = new GdtOffsetPlane();
            GeoPlane nomPlane = new GeoPlane();
            nomPlane.XYZIJK(0, 0, 0, 0, 0, 1);
            plane.SetNomPlane(nomPlane);
            plane.SetSubFeatures(three);
            Assert.True(plane.Compute(C2.Act));
            GeoPlane p = plane.GetActPlane();
            Assert.Equal(0.5, p.Z, 6);
            C2.Xyz(0, 0, 1, p.I, p.J, p.K);
        }

        [Fact]
        public void ParallelAndPerpendicularThroughThePoint()
        {
            GdtReferenceLine axis = C2.RefLine(0, 0, 0, 1, 0, 0);
            GdtReferencePoint at = C2.RefPoint(3, 4, 0);

            GdtParallelLine parallel = new GdtParallelLine();
            parallel.SetLineFeature(C2.A(axis));
            parallel.SetPointFeature(C2.A(at));
            // The parallel line takes the axis direction (1, 0, 0) through the point (3, 4, 0).
            Assert.True(parallel.Compute(C2.Act));
            GeoLine l = parallel.GetActLine();
            C2.Xyz(3, 4, 0, l.X, l.Y, l.Z);
            C2.Xyz(1, 0, 0, l.DirectionI, l.DirectionJ, l.DirectionK);

            GdtPerpendicularLine perpendicular = new GdtPerpendicularLine();
            perpendicular.SetLineFeature(C2.A(axis));
            perpendicular.SetPointFeature(C2.A(at));
            // The foot of the point on the x axis is (3, 0, 0). From there to (3, 4, 0) is (0, 4,
            // 0), which normalises to the direction (0, 1, 0); the line is located at the point
            // itself.
            Assert.True(perpendicular.Compute(C2.Act));
            l = perpendicular.GetActLine();
            C2.Xyz(3, 4, 0, l.X, l.Y, l.Z);
            C2.Xyz(0, 1, 0, l.DirectionI, l.DirectionJ, l.DirectionK);

            GdtPerpendicularPlane cross = new GdtPerpendicularPlane();
            cross.SetLineFeature(C2.A(axis));
            cross.SetPointFeature(C2.A(at));
            // The plane's normal is the axis direction, placed through the point, so the plane is
            // x = 3.
            Assert.True(cross.Compute(C2.Act));
            GeoPlane p = cross.GetActPlane();
            C2.Xyz(3, 4, 0, p.X, p.Y, p.Z);
            C2.Xyz(1, 0, 0, p.I, p.J, p.K);

            GdtParallelPlane level = new GdtParallelPlane();
            // The plane keeps the normal of z = 0 but passes through (3, 4, 5), so it becomes z =
            // 5.
            level.SetPlaneFeature(C2.A(C2.RefPlane(0, 0, 0, 0, 0, 1)));
            level.SetPointFeature(C2.A(C2.RefPoint(3, 4, 5)));
            Assert.True(level.Compute(C2.Act));
            p = level.GetActPlane();
            C2.Xyz(3, 4, 5, p.X, p.Y, p.Z);
            C2.Xyz(0, 0, 1, p.I, p.J, p.K);
        }

        [Fact]
        public void TangentsToCirclesAndCylinders()
        {
            // From (10, 0, 0) to the circle of radius 5 about the origin: tangent points (2.5, -+4.33).
            double h = 5 * Math.Sqrt(0.75);
            GdtTangentLine line = new GdtTangentLine();
            line.ThruPoint = true;
            line.SetFeature1(C2.A(C2.RefPoint(10, 0, 0)));
            line.SetFeature2(C2.N(C2.NomCircle<GdtCircle>(0, 0, 0, 5)));
            Assert.True(line.Compute(C2.Act));
            GeoLine l = line.GetActLine();
            C2.Xyz(10, 0, 0, l.X, l.Y, l.Z);
            // From (10, 0, 0) to (2.5, -h) is (-7.5, -4.33), of length sqrt 75; normalised it is
            // (-sqrt 0.75, -0.5). Without a nominal the -y tangent is expected.
            C2.Xyz(-Math.Sqrt(0.75), -0.5, 0, l.DirectionI, l.DirectionJ, l.DirectionK);
            GeoLine nominal = new GeoLine();
            // The nominal direction (-7.5, h, 0) points at the +y tangent point. Once it is set,
            // the +y answer is expected.
            nominal.XYZIJK(10, 0, 0, -7.5, h, 0);
            line.SetNomLine(nominal);
            Assert.True(line.Compute(C2.Act));
            Assert.True(line.GetActLine().DirectionJ > 0);

            // A plane through (10, 0, 3) tangent to the cylinder of radius 5 about the z axis.
            GeoCylinder nomCylinder = new GeoCylinder();
            nomCylinder.XYZIJKR(0, 0, 0, 0, 0, 1, 5);
            GdtCylinder cylinder = new GdtCylinder();
            cylinder.SetNomCylinder(nomCylinder);
            GdtTangentPlane plane = new GdtTangentPlane();
            plane.SetCircleFeature(C2.N(cylinder));
            plane.SetPointFeature(C2.A(C2.RefPoint(10, 0, 3)));
            Assert.True(plane.Compute(C2.Act));
            GeoPlane p = plane.GetActPlane();
            // The plane touches the cylinder at (2.5, h, 3). Its normal is the radial direction
            // there, (2.5, h) / 5 = (0.5, sqrt 0.75).
            C2.Xyz(2.5, h, 3, p.X, p.Y, p.Z);
            C2.Xyz(0.5, Math.Sqrt(0.75), 0, p.I, p.J, p.K);
            // The second answer is the mirror tangent plane on the -y side.
            plane.SecondAnswer = true;
            Assert.True(plane.Compute(C2.Act));
            C2.Xyz(0.5, -Math.Sqrt(0.75), 0, plane.GetActPlane().I, plane.GetActPlane().J, plane.GetActPlane().K);

            // Radius 2 circle in the corner of the x and y axes nearest the nominal centre.
            GdtTangentCircle corner = new GdtTangentCircle();
            GeoCircle nomCircle = new GeoCircle();
            // A circle of radius 2 touching both axes has its centre at (+-2, +-2). The nominal
            // (2.2, 1.9) is nearest (2, 2).
            nomCircle.XYZIJKR(2.2, 1.9, 0, 0, 0, 1, 2);
            corner.SetNomCircle(nomCircle);
            corner.SetFeature1(C2.A(C2.RefLine(0, 0, 0, 1, 0, 0)));
            corner.SetFeature2(C2.A(C2.RefLine(0, 0, 0, 0, 1, 0)));
            Assert.True(corner.Compute(C2.Act));
            GeoCircle c = corner.GetActCircle();
            C2.Xyz(2, 2, 0, c.X, c.Y, c.Z);
            Assert.Equal(2, c.R, 9);

            // Radius 2.5 through (0, 4, 0) and tangent to the x axis: centres (+-2, 2.5).
            nomCircle.XYZIJKR(1.8, 2.4, 0, 0, 0, 1, 2.5);
            corner.SetNomCircle(nomCircle);
            // The same object is reused with ThruPoint on, so Feature1 is now a point that the
            // circle must pass through.
            corner.ThruPoint = true;
            corner.SetFeature1(C2.A(C2.RefPoint(0, 4, 0)));
            corner.SetFeature2(C2.A(C2.RefLine(0, 0, 0, 1, 0, 0)));
            // Tangent to the x axis puts the centre at y = 2.5. Reaching (0, 4) needs x^2 + 1.5^2
            // = 2.5^2, so x = +-2, and the nominal x 1.8 picks +2.
            Assert.True(corner.Compute(C2.Act));
            c = corner.GetActCircle();
            C2.Xyz(2, 2.5, 0, c.X, c.Y, c.Z);
        }

        [Fact]
        public void PiercePointIsTheNearestPiercing()
        {
            GeoCylinder nomCylinder = new GeoCylinder();
            nomCylinder.XYZIJKR(0, 0, 0, 0, 0, 1, 5);
            GdtCylinder cylinder = new GdtCylinder();
            cylinder.SetNomCylinder(nomCylinder);
            GdtPiercePoint pierce = new GdtPiercePoint();
            pierce.SetLineFeature(C2.A(C2.RefLine(-20, 0, 1, 1, 0, 0)));
            pierce.SetFeature(C2.N(cylinder));
            Assert.True(pierce.Compute(C2.Act));
            // The line crosses the cylinder at x = -5 and x = 5. The test expects -5, the crossing
            // nearer the line's point at x = -20.
            C2.At(pierce.GetActPoint(), -5, 0, 1);
        }

        [Fact]
        public void CompoundSlotNotchAndWidthFromTheirPlanes()
        {
            // Side planes y = -2 and y = 2 facing each other, round ends of radius 2 at x = 0 and 10.
            GdtCompoundClosedSlot3D slot = new GdtCompoundClosedSlot3D();
            // The two sides' normals face each other across the gap, which the test expects to
            // make IsInner true. Their y values of -2 and 2 give the width 4 and the centre y = 0.
            slot.SetPlaneFeature1(C2.NomPlane(0, -2, 0, 0, 1, 0));
            slot.SetPlaneFeature2(C2.NomPlane(5, 2, 0, 0, -1, 0));
            slot.SetEndFeature1(C2.NomCircle<GdtCircle>(0, 0, 0, 2));
            // The round ends span x = -2 to 12: a length of 14 centred at x = 5.
            slot.SetEndFeature2(C2.NomCircle<GdtCircle>(10, 0, 0, 2));
            Assert.True(slot.Compute(C2.Nom));
            GeoClosedSlot s = slot.GetNomClosedSlot();
            C2.Xyz(5, 0, 0, s.X, s.Y, s.Z);
            C2.Xyz(1, 0, 0, s.LongitudeI, s.LongitudeJ, s.LongitudeK);
            Assert.Equal(14, s.Length, 9);
            Assert.Equal(4, s.Width, 9);
            Assert.True(slot.IsInner);

            // The same sides, closed at x = 0, open at x = 12, top at z = 5.
            GdtCompoundNotch notch = new GdtCompoundNotch();
            notch.SetPlaneFeature1(C2.NomPlane(0, -2, 0, 0, 1, 0));
            notch.SetPlaneFeature2(C2.NomPlane(5, 2, 0, 0, -1, 0));
            notch.SetClosedEndFeature(C2.NomCircle<GdtCircle>(0, 0, 0, 2));
            // Closed at the end circle's far side, x = -2, and open at x = 12, the notch is 14
            // long. Its centre is x = 5, at the top plane's height z = 5.
            notch.SetOpenSideReferenceFeature(C2.RefPlane(12, 0, 0, 1, 0, 0));
            notch.SetTopReferenceFeature(C2.RefPlane(0, 0, 5, 0, 0, 1));
            Assert.True(notch.Compute(C2.Nom));
            GeoNotch n = notch.GetNomNotch();
            C2.Xyz(5, 0, 5, n.X, n.Y, n.Z);
            C2.Xyz(0, 0, 1, n.I, n.J, n.K);
            Assert.Equal(14, n.Length, 9);
            Assert.Equal(4, n.Width, 9);
            // A circle as the closed end is expected to give the Round notch type.
            Assert.Equal(GeoNotch.GdtNotchType.Round, n.Type);

            // Outward normals pointing away from each other: an outer width (a tab) of 10.
            GdtCompoundWidth width = new GdtCompoundWidth();
            // IsInner is set to true only so the test can show that Compute replaces it from the
            // normals.
            width.IsInner = true;
            width.SetPlaneFeature1(C2.NomPlane(0, 0, 0, -1, 0, 0));
            // The normals -x at x = 0 and +x at x = 10 point away from each other, so this is an
            // outer width of 10. The expected location (5, 1, 0) is the midpoint of the two
            // planes' points.
            width.SetPlaneFeature2(C2.NomPlane(10, 2, 0, 1, 0, 0));
            Assert.True(width.Compute(C2.Nom));
            GeoOpenSlot w = width.GetNomCompoundWidth();
            C2.Xyz(5, 1, 0, w.X, w.Y, w.Z);
            Assert.Equal(10, w.Width, 9);
            Assert.False(width.IsInner);
        }

        [Fact]
        public void CompoundWidthTechniquePlacesTheSidePlanes()
        {
            // Side 1 at x = 0 with one point 0.2 into the slot; side 2 flat at x = 10.
            GdtPlane side1 = C2.PointsPlane(1, 0, 0, 0, 0, 10, 0, 0, 0, 10, 0, 10, 10, 0.2, 5, 5);
            GdtPlane side2 = C2.PointsPlane(-1, 10, 0, 0, 10, 10, 0, 10, 0, 10, 10, 10, 10);
            GdtCompoundWidth width = new GdtCompoundWidth();
            width.SetPlaneFeature1(side1);
            width.SetPlaneFeature2(side2);
            width.DesiredComputationTechnique = GdtCompoundWidth.GdtCompoundWidthEvalTech.MaximumInscribe;
            Assert.True(width.Compute(C2.Act));
            GeoPointCollection origin = new GeoPointCollection();
            Assert.True(width.GetConstructPoints(C2.Act, origin));
            // Maximum inscribe places side 1 at its point reaching furthest into the slot, x =
            // 0.2. The expected midpoint is (0.2 + 10) / 2 = 5.1.
            Assert.Equal(5.1, origin[0].X, 6);
            width.DesiredComputationTechnique = GdtCompoundWidth.GdtCompoundWidthEvalTech.LeastSquares;
            Assert.True(width.Compute(C2.Act));
            // The same collection is passed again without clearing, and the test reads index 1 for
            // this second result.
            width.GetConstructPoints(C2.Act, origin);
            // Least squares places side 1 at the mean x, 0.2 / 5 = 0.04. The expected midpoint is
            // (0.04 + 10) / 2 = 5.02.
            Assert.Equal(5.02, origin[1].X, 6);
        }

        [Fact]
        public void CompoundWedgeOfAVGroove()
        {
            // Flanks x + z = 0 and z - x = 0 with normals into the groove: a 90 degree V along y.
            GdtCompoundWedge wedge = new GdtCompoundWedge();
            // The point (-1, 0, 1) with normal (1, 0, 1) gives the flank x + z = 0. Likewise (1,
            // 0, 1) with normal (-1, 0, 1) gives z - x = 0.
            wedge.SetPlaneFeature1(C2.RefPlane(-1, 0, 1, 1, 0, 1));
            wedge.SetPlaneFeature2(C2.RefPlane(1, 0, 1, -1, 0, 1));
            wedge.SetNomWidthLocation(new GeoPoint(0, 0, 3));
            Assert.True(wedge.Compute(C2.Nom));
            GeoWedge w = wedge.GetNomCompoundWedge();
            // The flanks meet along the y axis, so the origin is on it and the axis is +-y.
            C2.Xyz(0, 0, 0, w.X, w.Y, w.Z);
            Assert.Equal(1, Math.Abs(w.J), 9);
            // The sum of the two normals is (0, 0, 2), and the test expects that bisector
            // normalised as the direction. The normals' dot product is 0, which gives the angle of
            // pi / 2.
            C2.Xyz(0, 0, 1, w.DirectionI, w.DirectionJ, w.DirectionK);
            Assert.Equal(Math.PI / 2, w.Angle, 9);
            Assert.True(wedge.IsInner);

            // The width across the flanks' lines in the plane z = 3 needs the intersect plane,
            // which a reload keeps.
            wedge.SetIntersectPlaneFeature(C2.RefPlane(0, 0, 3, 0, 0, 1));
            wedge.WidthTechnique = GdtCompoundWedge.GdtCompoundWedgeWidthTech.TwoIntersectLinesFromInteresctPlane;
            // Only Compute returning true after the reload is checked, not the width it produces.
            Assert.True(Persist.Reload(wedge).Compute(C2.Nom));
        }

        [Fact]
        public void HoleExtrudeAndPatternOfferTheirDerivedGeometry()
        {
            GeoCylinder nomCylinder = new GeoCylinder();
            // The bore's axis runs down through (3, 4), and the expected construct point is where
            // it meets the reference plane z = 0. Compute is not called before asking for
            // construct points.
            nomCylinder.XYZIJKR(3, 4, -5, 0, 0, -1, 2);
            GdtCylinder bore = new GdtCylinder();
            bore.SetNomCylinder(nomCylinder);
            GdtAppliedFeatureCollection subs = new GdtAppliedFeatureCollection();
            subs.Add(C2.N(bore));
            GdtCompoundHole hole = new GdtCompoundHole();
            hole.SetSubFeatures(subs);
            hole.SetReferenceFeature(C2.RefPlane(0, 0, 0, 0, 0, 1));
            GeoPointCollection pts = new GeoPointCollection();
            Assert.True(hole.GetConstructPoints(C2.Act, pts));
            C2.At(pts[0], 3, 4, 0);

            GdtAppliedFeatureCollection corners = new GdtAppliedFeatureCollection();
            corners.Add(C2.A(C2.RefPoint(0, 0, -1)));
            corners.Add(C2.A(C2.RefPoint(2, 0, -1)));
            corners.Add(C2.A(C2.RefPoint(2, 2, -1)));
            corners.Add(C2.A(C2.RefPoint(0, 2, -1)));
            GdtExtrude pocket = new GdtExtrude();
            pocket.SetSubFeatures(corners);
            pocket.SetReferenceFeature(C2.RefPlane(0, 0, 0, 0, 0, 1));
            pts = new GeoPointCollection();
            // The corners form a 2 x 2 square at z = -1. The expected point (1, 1, 0) is its
            // centre carried onto the reference plane z = 0.
            Assert.True(pocket.GetConstructPoints(C2.Act, pts));
            C2.At(pts[0], 1, 1, 0);

            GdtPattern pattern = new GdtPattern();
            // The corners collection is shared with the pocket. The pattern gives one point per
            // sub-feature, and index 2 is the third corner.
            pattern.SetSubFeatures(corners);
            pts = new GeoPointCollection();
            Assert.True(pattern.GetConstructPoints(C2.Act, pts));
            Assert.Equal(4, pts.Count);
            C2.At(pts[2], 2, 2, -1);
        }

        [Fact]
        public void MissingOrParallelInputsFailWithAMessage()
        {
            CommandErrorMessageCollection msgs = new CommandErrorMessageCollection();
            GdtIntersectLine line = new GdtIntersectLine();
            line.SetPlaneFeature1(C2.A(C2.RefPlane(0, 0, 0, 0, 0, 1)));
            // Only one plane has been set. Compute returns false, adds one message and leaves the
            // actual line null.
            Assert.False(line.Compute(C2.Act, msgs));
            Assert.Equal(1, msgs.Count);
            Assert.Null(line.GetActLine());

            // This plane is parallel to the first, with its normal reversed. It still fails, and
            // because msgs is reused the count grows to 2.
            line.SetPlaneFeature2(C2.A(C2.RefPlane(0, 0, 5, 0, 0, -1)));
            Assert.False(line.Compute(C2.Act, msgs));
            Assert.Equal(2, msgs.Count);
        }
    }
}
