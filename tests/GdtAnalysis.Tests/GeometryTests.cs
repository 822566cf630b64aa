/*
 * Checks the plain geometry value types. It covers point distances and copies, vector dot products
 * and unit normalisation, and the fields of circles, cylinders, spheres and transforms after
 * Persist.Reload and Clone. Each test builds a value, changes, copies or reloads it, then compares
 * its fields one by one. Some of these are exact comparisons and others use a number of decimal
 * places.
 */
using System;
using MidaVex.GdtAnalysis;
using MidaVex.Geometry;
using Xunit;

namespace GdtAnalysis.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void PointsMeasureDistanceCloneAndReload()
        {
            GeoPoint p = new GeoPoint(1, 2, 3);
            GeoPoint q = new GeoPoint(4, 6, 3);
            // The two points differ by (3, 4, 0), so the distance is 5 and its square 25; the
            // third argument of Assert.Equal is the number of decimal places compared.
            Assert.Equal(5.0, p.Distance(q), 12);
            Assert.Equal(25.0, p.SquareDistance(q), 12);
            GeoPoint clone = (GeoPoint)p.Clone();
            // Moving p to (7, 8, 9) after Clone must leave the clone's Y at 2, and the reload
            // below must carry the new coordinates.
            p.XYZ(7, 8, 9);
            Assert.Equal(2.0, clone.Y);
            GeoPoint back = Persist.Reload(p);
            Assert.Equal(new[] { 7.0, 8.0, 9.0 }, new[] { back.X, back.Y, back.Z });
        }

        [Fact]
        public void VectorsDotAndNormalise()
        {
            GeoVector a = new GeoVector(3, 4, 0);
            Assert.Equal(5.0, a.Length(), 12);
            Assert.Equal(11.0, a.Dot(new GeoVector(1, 2, 7)), 12);
            // (0, 3, 4) has length 5, so the stored components become 0.6 and 0.8.
            GeoUnitVector u = new GeoUnitVector(0, 3, 4);
            Assert.True(u.IsValid);
            Assert.Equal(0.6, u.ComponentJ, 12);
            Assert.Equal(0.8, u.ComponentK, 12);
            // A zero vector has no direction to scale to length 1, and it reports IsValid false.
            Assert.False(new GeoUnitVector(0, 0, 0).IsValid);

            // A disposed vector has no value: the dot product with it is 0.
            GeoUnitVector gone = new GeoUnitVector(1, 0, 0);
            gone.Dispose();
            Assert.Equal(0.0, u.Dot(gone));
            GeoVector goneVector = new GeoVector(1, 0, 0);
            goneVector.Dispose();
            Assert.Equal(0.0, a.Dot(goneVector));
        }

        [Fact]
        public void PrimitivesKeepTheirValuesThroughReload()
        {
            GeoCircle circle = new GeoCircle();
            circle.XYZIJKR(1, 2, 3, 0, 0, 2, 5);
            GeoCircle c2 = Persist.Reload(circle);
            Assert.True(c2.IsValid);
            // The axis was given as (0, 0, 2) and comes back as (0, 0, 1): the direction is
            // normalised while the centre and the radius 5 keep their values.
            Assert.Equal(new[] { 1.0, 2.0, 3.0, 0.0, 0.0, 1.0, 5.0 }, new[] { c2.X, c2.Y, c2.Z, c2.I, c2.J, c2.K, c2.R });

            GeoCylinder cyl = new GeoCylinder();
            cyl.XYZIJKR(0, 0, 1, 1, 0, 0, 2.5);
            GeoCylinder cyl2 = (GeoCylinder)Persist.Reload(cyl).Clone();
            Assert.Equal(2.5, cyl2.Radius);
            // The cylinder's axis (1, 0, 0) and radius 2.5 must survive both a reload and a Clone
            // in turn.
            Assert.Equal(1.0, cyl2.VectorI);

            GeoSphere sphere = new GeoSphere();
            sphere.XYZR(4, 5, 6, 1.5);
            GeoSphere s2 = Persist.Reload(sphere);
            Assert.Equal(new[] { 4.0, 5.0, 6.0, 1.5 }, new[] { s2.X, s2.Y, s2.Z, s2.R });
            Assert.False(new GeoSphere().IsValid);
        }

        [Fact]
        public void TransformElementsRoundTrip()
        {
            // The first nine arguments fill the rotation row by row, R1C1 to R3C3, and the last
            // three fill the translation X, Y, Z.
            GeoTransform t = new GeoTransform(0, -1, 0, 1, 0, 0, 0, 0, 1, 10, 20, 30);
            Assert.Equal(-1.0, t.R1C2);
            Assert.Equal(1.0, t.R2C1);
            Assert.Equal(20.0, t.Y);
            t.XYZ(1, 2, 3);
            // After XYZ(1, 2, 3), only the translation changes in the round-tripped values and the
            // rotation keeps its nine original entries.
            GeoTransform back = (GeoTransform)Persist.Reload(t).Clone();
            Assert.Equal(new[] { 0.0, -1.0, 0.0, 1.0, 0.0, 0.0, 0.0, 0.0, 1.0, 1.0, 2.0, 3.0 },
                new[] { back.R1C1, back.R1C2, back.R1C3, back.R2C1, back.R2C2, back.R2C3, back.R3C1, back.R3C2, back.R3C3, back.X, back.Y, back.Z });
        }
    }
}
