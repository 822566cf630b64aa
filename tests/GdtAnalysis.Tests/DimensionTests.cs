/*
 * Checks the library's dimension evaluations against synthetic measured features whose geometry is
 * exact, so every expected value can be worked out by hand. The static helper builds points on
 * rings, cones, lines and grids, wraps them in measured features, and configures plus/minus
 * dimensions. Each test then sets a type or option, calls Evaluate, and compares the first
 * result's measured value and out-of-tolerance distance with hand-derived numbers. Many tests
 * reuse one dimension and change a single property between evaluations, relying on each evaluation
 * to recompute from the current settings. PointList captures the points that a roughness result
 * reports through the point-accessor interface.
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
    /// Features for the dimensions: compensated points whose nominal is the point itself, on known
    /// shapes, and dimensions with a plus / minus tolerance.
    /// </summary>
    internal static class Dims
    {
        /// <summary>
        /// The same coordinates and direction fill both point/vector pairs of the CompPt. The i, j,
        /// k values are passed through as given, so callers must supply unit-length components.
        /// Every caller here does: cos/sin pairs, cone and torus normals, or axis values.
        /// </summary>
        internal static CompPt Pt(double x, double y, double z, double i, double j, double k)
        {
            return new CompPt(new GeoPoint(x, y, z), new GeoUnitVector(i, j, k), new GeoPoint(x, y, z), new GeoUnitVector(i, j, k));
        }

        /// <summary>
        /// Copies the points into a new collection in enumeration order and hands it to a freshly
        /// constructed T. The new() constraint lets any measurable feature type with a
        /// parameterless constructor be built this way. Lazy sequences from Ring or Cone are
        /// enumerated here exactly once.
        /// </summary>
        internal static T Measured<T>(IEnumerable<CompPt> pts) where T : IMeasurePoints, new()
        {
            CompPtCollection c = new CompPtCollection();
            foreach (CompPt p in pts)
            {
                c.Add(p);
            }
            T f = new T();
            f.SetCompPts(c);
            return f;
        }

        /// <summary>n points on the circle of radius r about (cx, cy) at height z; normals outward, or inward for a hole.</summary>
        internal static IEnumerable<CompPt> Ring(double cx, double cy, double z, double r, int n, bool hole = false)
        {
            // Point k lies at angle 2πk/n, starting on +x and evenly spaced. With n = 12 the step
            // is 30 degrees, and every point k has an opposite point k + 6, which the two-point
            // size tests depend on. If n is 0 the sequence is empty.
            return Enumerable.Range(0, n).Select(k =>
            {
                // The factor o turns the normal toward the centre for a hole. For example, with r
                // 5, k 0 and hole true, the point is (cx + 5, cy, z) and its normal is (-1, 0, 0).
                double c = Math.Cos(2 * Math.PI * k / n), s = Math.Sin(2 * Math.PI * k / n), o = hole ? -1 : 1;
                return Pt(cx + r * c, cy + r * s, z, o * c, o * s, 0);
            });
        }

        /// <summary>Rings of 8 points on the cone with apex (0, 0, apexZ), axis +z and the half angle (degrees).</summary>
        internal static IEnumerable<CompPt> Cone(double apexZ, double halfDegrees, params double[] zs)
        {
            // Converts the half angle from degrees to radians before it is used in Tan, Cos and
            // Sin.
            double a = halfDegrees * Math.PI / 180;
            return zs.SelectMany(z => Enumerable.Range(0, 8).Select(k =>
            {
                // The radius grows linearly from the apex. With apex 0, half angle 30 and z 2, r =
                // 2·tan 30° ≈ 1.1547. A height below the apex would give a negative r and mirror
                // the point across the axis; every caller here passes heights above the apex.
                double c = Math.Cos(k * Math.PI / 4), s = Math.Sin(k * Math.PI / 4), r = (z - apexZ) * Math.Tan(a);
                // The normal (cos a·c, cos a·s, −sin a) has zero dot product with the generator
                // direction (sin a·c, sin a·s, cos a), so it is a true surface normal. It tilts
                // toward −z.
                return Pt(r * c, r * s, z, Math.Cos(a) * c, Math.Cos(a) * s, -Math.Sin(a));
            }));
        }

        /// <summary>A measured cylinder along z (its nominal, r 10, starts the fit) of the points.</summary>
        internal static GdtCylinder Cylinder(IEnumerable<CompPt> pts)
        {
            // The nominal below always has its axis through the origin along +z with radius 10,
            // even for the hole rings of radius 8 or 4 used by the compound-hole tests.
            GdtCylinder c = Measured<GdtCylinder>(pts);
            GeoCylinder g = new GeoCylinder();
            g.XYZIJKR(0, 0, 0, 0, 0, 1, 10);
            c.SetNomCylinder(g);
            return c;
        }

        /// <summary>
        /// Builds a reference plane from nominal geometry only; no measured points are attached.
        /// </summary>
        internal static GdtReferencePlane Plane(double x, double y, double z, double i, double j, double k)
        {
            GeoPlane g = new GeoPlane();
            g.XYZIJK(x, y, z, i, j, k);
            GdtReferencePlane p = new GdtReferencePlane();
            p.SetNomPlane(g);
            return p;
        }

        /// <summary>
        /// Builds a reference point from nominal geometry only, for use as an origin or centre.
        /// </summary>
        internal static GdtReferencePoint Point(double x, double y, double z)
        {
            GdtReferencePoint p = new GdtReferencePoint();
            p.SetNomPoint(new GeoPoint(x, y, z));
            return p;
        }

        /// <summary>
        /// Returns the same instance so a new dimension can be configured inline. The limits are
        /// nominal + plus and nominal − minus. The tests read DistanceOutOfTol as the signed excess
        /// beyond the nearer limit: 25 against 24.9 ± 0.05 gives 25 − 24.95 = 0.05, and a value
        /// below the lower limit gives a negative number.
        /// </summary>
        internal static T Dim<T>(T dim, GdtFeature feature, double nominal, double plus, double minus) where T : GdtDimensionTolerance
        {
            dim.Feature = feature;
            dim.Type = GdtDimensionTolerance.GdtDimensionType.PlusMinusDimension;
            dim.Nominal = nominal;
            dim.PlusTolerance = plus;
            dim.MinusTolerance = minus;
            return dim;
        }

        /// <summary>
        /// Adds one characteristic per type, in the order given. Passing no types yields an empty
        /// collection.
        /// </summary>
        internal static GdtSizeCharacteristicCollection Chars(params GdtSizeCharacteristic.GdtSizeCharacteristicType[] types)
        {
            GdtSizeCharacteristicCollection c = new GdtSizeCharacteristicCollection();
            foreach (GdtSizeCharacteristic.GdtSizeCharacteristicType t in types)
            {
                c.Add(new GdtSizeCharacteristic { Characteristic = t });
            }
            return c;
        }

        /// <summary>
        /// Each sub-feature is applied with its actual geometry. The reference feature is the plane
        /// that depths and countersink diameters are taken from.
        /// </summary>
        internal static GdtCompoundHole Hole(GdtFeature reference, params GdtFeature[] subs)
        {
            GdtAppliedFeatureCollection c = new GdtAppliedFeatureCollection();
            foreach (GdtFeature f in subs)
            {
                c.Add(new GdtAppliedFeature(f, GdtActualNominal.Actual));
            }
            GdtCompoundHole hole = new GdtCompoundHole();
            hole.SetSubFeatures(c);
            hole.SetReferenceFeature(reference);
            return hole;
        }

        /// <summary>Evaluates and returns (measured, out of tolerance) of the first result.</summary>
        internal static double[] Eval(GdtDimensionTolerance dim, Func<double[]> first)
        {
            // Asserts success before calling first, because that delegate reads GetResults()[0],
            // which would be meaningless after a failed evaluation.
            Assert.True(dim.Evaluate());
            return first();
        }

        /// <summary>
        /// Compares element by element with an absolute tolerance, 1e-6 by default. The lengths
        /// must match first, so a missing value fails the test rather than being skipped.
        /// </summary>
        internal static void Near(double[] expected, double[] actual, double tol = 1e-6)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int n = 0; n < expected.Length; n++)
            {
                Assert.True(Math.Abs(expected[n] - actual[n]) <= tol, "value " + n + ": expected " + expected[n] + ", got " + actual[n]);
            }
        }
    }

    /// <summary>
    /// Records every point passed through the accessor, in call order, and ignores the index.
    /// Because SetNbPoints clears the list, reusing one PointList for a second GetResult call keeps
    /// only that call's points.
    /// </summary>
    internal sealed class PointList : IPointAccessor
    {
        internal readonly List<double[]> Points = new List<double[]>();

        public void SetNbPoints(int count) { Points.Clear(); }

        public void AddPoint(int index, double x, double y, double z) { Points.Add(new[] { x, y, z }); }
    }

    public class DimensionTests
    {
        /// <summary>
        /// Returns the measured diameter, its out-of-tolerance distance and the nominal diameter
        /// from the first result.
        /// </summary>
        private static double[] Diameter(GdtDiameter d)
        {
            Assert.True(d.Evaluate());
            GdtDiameterResult r = d.GetResults()[0];
            return new[] { r.MeasuredResult, r.DistanceOutOfTol, r.NominalDiameter };
        }

        [Fact]
        public void DiameterIsHeldAgainstPlusMinusAndIsoLimitsAndFits()
        {
            // A ring of radius 12.5 gives diameter 25. IsInner false makes it a pin, so shaft
            // codes apply to it.
            GdtCircle pin = Dims.Measured<GdtCircle>(Dims.Ring(0, 0, 0, 12.5, 12));
            pin.IsInner = false;
            GdtDiameter d = Dims.Dim(new GdtDiameter(), pin, 24.9, 0.05, 0.05);
            // The upper limit is 24.9 + 0.05 = 24.95, so 25 is 0.05 over.
            Dims.Near(new[] { 25, 0.05, 24.9 }, Diameter(d));

            // ISO 286 at 25 mm (18 .. 30): IT6 13, IT7 21 um; g: es -7 um. g6 = -0.020 .. -0.007, H7 = 0 .. +0.021.
            d.Type = GdtDimensionTolerance.GdtDimensionType.ISOLimitsAndFits;
            d.Nominal = 25;
            d.LimitsAndFitsCode = "g6";
            // g6 spans 24.980 to 24.993, so 25 is 0.007 above the upper limit. Under H7 (25.000 to
            // 25.021), 25 sits on the lower limit, giving 0.
            Dims.Near(new[] { 25, 0.007, 25 }, Diameter(d));
            d.LimitsAndFitsCode = "H7";
            Dims.Near(new[] { 25.0, 0, 25 }, Diameter(d));
            d.LimitsAndFitsCode = "H7/g6";
            // For this pin, the combined code is expected to apply its shaft part g6, giving the
            // same 0.007 as g6 alone.
            Dims.Near(new[] { 25, 0.007, 25 }, Diameter(d));
            // With the main code emptied, the tolerance comes from LimitsAndFitsOdCode. The
            // expected −0.002 puts the k6 lower limit at 25.002.
            d.LimitsAndFitsCode = "";
            d.LimitsAndFitsOdCode = "k6";
            Dims.Near(new[] { 25, -0.002, 25 }, Diameter(d));
        }

        [Fact]
        public void IsoLimitsAndFitsComeFromTheTablesOfIso286()
        {
            // At 6 .. 10 mm: IT6 9, IT7 15 um; p: ei +15, delta (IT7) 6; j6: ei -2. Hole 10.02, pin 10.03.
            GdtCircle hole = Dims.Measured<GdtCircle>(Dims.Ring(0, 0, 0, 5.01, 12, true));
            GdtDiameter d = Dims.Dim(new GdtDiameter(), hole, 10, 0, 0);
            d.Type = GdtDimensionTolerance.GdtDimensionType.ISOLimitsAndFits;
            d.LimitsAndFitsCode = "H7";
            Dims.Near(new[] { 10.02, 0.005, 10 }, Diameter(d));
            // For P7, ES = −15 + 6 = −9 µm and EI = −9 − 15 = −24 µm, so the band is 9.976 to
            // 9.991 and 10.02 is 0.029 over.
            d.LimitsAndFitsCode = "P7";
            Dims.Near(new[] { 10.02, 0.029, 10 }, Diameter(d));
            GdtCircle pin = Dims.Measured<GdtCircle>(Dims.Ring(0, 0, 0, 5.015, 12));
            pin.IsInner = false;
            d.Feature = pin;
            // The pin of radius 5.015 gives 10.03. Its shaft part p6 runs from ei +15 to es +15 +
            // 9 = +24 µm, so the band is 10.015 to 10.024 and 10.03 is 0.006 over.
            d.LimitsAndFitsCode = "H7/p6";
            Dims.Near(new[] { 10.03, 0.006, 10 }, Diameter(d));
            // j6 runs from ei −2 to es −2 + 9 = +7 µm, so the band is 9.998 to 10.007 and 10.03 is
            // 0.023 over.
            d.LimitsAndFitsCode = "j6";
            Dims.Near(new[] { 10.03, 0.023, 10 }, Diameter(d));
        }

        [Fact]
        public void SizeCharacteristicsAndSizeConstraintUseTwoPointSizes()
        {
            // Rings of radius 10 and 10.05: two-point sizes 20 and 20.1, the least squares size 20.05.
            GdtCylinder cyl = Dims.Cylinder(Dims.Ring(0, 0, 0, 10, 12).Concat(Dims.Ring(0, 0, 10, 10.05, 12)));
            // The limits are 19.99 to 20.09. With both limits checked by two-point sizes, the
            // largest size 20.1 is 0.01 over and the smallest, 20, is within.
            GdtDiameter d = Dims.Dim(new GdtDiameter(), cyl, 20.04, 0.05, 0.05);
            d.SetIsoUpperCharacteristics(Dims.Chars(GdtSizeCharacteristic.GdtSizeCharacteristicType.TwoPoint));
            d.SetIsoLowerCharacteristics(Dims.Chars(GdtSizeCharacteristic.GdtSizeCharacteristicType.TwoPoint));
            Dims.Near(new[] { 20.1, 0.01, 20.04 }, Diameter(d));
            Assert.False(d.OpposedPointsNotFound);
            // With least squares on the upper limit and no lower characteristic, the single fitted
            // size 20.05 lies inside the limits.
            d.SetIsoUpperCharacteristics(Dims.Chars(GdtSizeCharacteristic.GdtSizeCharacteristicType.LeastSquaresCriterion));
            d.SetIsoLowerCharacteristics(null);
            Dims.Near(new[] { 20.05, 0, 20.04 }, Diameter(d));

            // The range of sizes is 20.1 − 20 = 0.1, which exceeds the 0.04 tolerance by 0.06.
            GdtSizeConstraint range = new GdtSizeConstraint { Feature = cyl, Tolerance = 0.04, ConstraintType = GdtSizeConstraint.GdtSizeConstraintType.RangeOfSizes };
            Assert.True(range.Evaluate());
            Dims.Near(new[] { 0.1, 0.06 }, new[] { range.GetResults()[0].MeasuredResult, range.GetResults()[0].DistanceOutOfTol });
            // There are six sizes of 20 and six of 20.1, each 0.05 from the mean 20.05. The
            // expected 0.05 to six places matches dividing by the count of sizes; dividing by the
            // count minus one would give about 0.0522.
            range.ConstraintType = GdtSizeConstraint.GdtSizeConstraintType.StandardDeviationOfSizes;
            Assert.True(range.Evaluate());
            Assert.Equal(0.05, range.GetResults()[0].MeasuredResult, 6);
        }

        [Fact]
        public void PerStandardSizeTakesTheEnvelopeByDefault()
        {
            // The rings above against 20.04 +- 0.05: per a standard the envelope's upper limit is
            // the largest two-point size 20.1, 0.01 over; without the default the fitted 20.05.
            GdtCylinder cyl = Dims.Cylinder(Dims.Ring(0, 0, 0, 10, 12).Concat(Dims.Ring(0, 0, 10, 10.05, 12)));
            GdtDiameter d = Dims.Dim(new GdtDiameter(), cyl, 20.04, 0.05, 0.05);
            // Starts from the library's default command configuration. Its envelope-principle
            // default drives the first expectation below.
            d.Configuration = MidaVex.GdtAnalysis.GDTAnalysis.CreateCommandConfiguration();
            Assert.True(d.EvaluatePerStandard(GdtObject.GdtStandard.ASME09));
            Dims.Near(new[] { 20.1, 0.01 }, new[] { d.GetResults()[0].MeasuredResult, d.GetResults()[0].DistanceOutOfTol });
            // The same object returned by Configuration is changed in place, so the next
            // per-standard evaluation sees the change.
            d.Configuration.UseEnvelopePrincipalAsDefaultForPerStandard = false;
            Assert.True(d.EvaluatePerStandard(GdtObject.GdtStandard.ASME09));
            Dims.Near(new[] { 20.05, 0 }, new[] { d.GetResults()[0].MeasuredResult, d.GetResults()[0].DistanceOutOfTol });
        }

        [Fact]
        public void RestrictedPortionsCoverTheWholeLength()
        {
            // Two-point sizes 20, 20.06, 20.12 at z 0, 10, 20: portions 0 .. 10 and 10 .. 20 give 20.06 and 20.12.
            double[] radii = { 10, 10.03, 10.06, 10.2 };
            // Only the first three radii are used here, giving rings at z 0, 10 and 20. radii[3]
            // joins in the second case.
            GdtCylinder cyl = Dims.Cylinder(Enumerable.Range(0, 3).SelectMany(k => Dims.Ring(0, 0, 10 * k, radii[k], 12)));
            GdtSizeCharacteristicCollection chars = new GdtSizeCharacteristicCollection();
            GdtSizeCharacteristic portion = new GdtSizeCharacteristic { Characteristic = GdtSizeCharacteristic.GdtSizeCharacteristicType.TwoPoint, HasRestrictedPortion = true, RestrictedPortion = 10 };
            chars.Add(portion);
            GdtSizeConstraint range = new GdtSizeConstraint { Feature = cyl, Tolerance = 0.1, ConstraintType = GdtSizeConstraint.GdtSizeConstraintType.RangeOfSizes };
            range.SetCharacteristics(chars);
            Assert.True(range.Evaluate());
            // Each portion's largest two-point size is 20.06 for 0 .. 10 and 20.12 for 10 .. 20.
            // The result is their spread, 0.06, so the ring at z 10 counts in both portions.
            Assert.Equal(0.06, range.GetResults()[0].MeasuredResult, 6);

            // With 20.40 at z 30, portions of 15 (0 .. 15, 15 .. 30) give 20.06 and 20.40.
            range.Feature = Dims.Cylinder(Enumerable.Range(0, 4).SelectMany(k => Dims.Ring(0, 0, 10 * k, radii[k], 12)));
            // The characteristic is changed in place after SetCharacteristics, so the test relies
            // on the constraint holding this same instance.
            portion.RestrictedPortion = 15;
            Assert.True(range.Evaluate());
            // The spread of the portion values is 20.40 − 20.06 = 0.34, which is 0.24 over the 0.1
            // tolerance.
            Dims.Near(new[] { 0.34, 0.24 }, new[] { range.GetResults()[0].MeasuredResult, range.GetResults()[0].DistanceOutOfTol });
        }

        [Fact]
        public void RadiusOfATorusFollowsItsDimensionType()
        {
            List<CompPt> pts = new List<CompPt>();
            for (int k = 0; k < 6; k++)
            {
                for (int j = 0; j < 4; j++)
                {
                    // Six angles around z, 60 degrees apart, and four angles around the tube, 90
                    // degrees apart.
                    double c = Math.Cos(k * Math.PI / 3), s = Math.Sin(k * Math.PI / 3), ct = Math.Cos(j * Math.PI / 2), st = Math.Sin(j * Math.PI / 2);
                    // The tube centre lies at radius 10 and the tube radius is 2. The normal
                    // points outward from the tube centre.
                    pts.Add(Dims.Pt((10 + 2 * ct) * c, (10 + 2 * ct) * s, 2 * st, ct * c, ct * s, st));
                }
            }
            GdtRadius r = Dims.Dim(new GdtRadius(), Dims.Measured<GdtTorus>(pts), 11.9, 0.05, 0.05);
            double[] expected = { 10, 2, 8, 12 };
            for (int t = 0; t < 4; t++)
            {
                // Casting 0 to 3 walks the enum's members in declaration order. The expected radii
                // 10, 2, 8 and 12 show that order: tube centre radius, tube radius, 10 − 2, then
                // 10 + 2.
                r.TorusDimensionType = (GdtDimensionTolerance.GdtTorusDimensionType)t;
                Assert.True(r.Evaluate());
                // With limits 11.85 and 11.95, for example 12 gives 0.05 and 10 gives −1.85.
                Dims.Near(new[] { expected[t], Math.Min(0, expected[t] - 11.85) + Math.Max(0, expected[t] - 11.95), 11.9 },
                    new[] { r.GetResults()[0].MeasuredResult, r.GetResults()[0].DistanceOutOfTol, r.GetResults()[0].NominalRadius }, 1e-5);
            }
        }

        [Fact]
        public void WidthOfAnOpenSlotByFitOrByTwoPointSizes()
        {
            // Walls at x = -5 and 5, one opposed pair at -5.1 and 5.1: local sizes 10 (x5) and 10.2.
            List<CompPt> pts = new List<CompPt>();
            foreach (double y in new[] { 0.0, 5, 10 })
            {
                foreach (double z in new[] { 0.0, 3 })
                {
                    // Only the pair at y 10, z 3 is pushed out to ±5.1, so five opposed pairs
                    // measure 10 and one measures 10.2.
                    double h = y == 10 && z == 3 ? 5.1 : 5;
                    // The normals on both walls point toward the slot's middle plane, x = 0.
                    pts.Add(Dims.Pt(h, y, z, -1, 0, 0));
                    pts.Add(Dims.Pt(-h, y, z, 1, 0, 0));
                }
            }
            GdtWidth w = Dims.Dim(new GdtWidth(), Dims.Measured<GdtOpenSlot>(pts), 10, 0.1, 0.1);
            Assert.True(w.Evaluate());
            // The fitted width from all twelve points is expected to stay within 9.9 to 10.1.
            Assert.Equal(0.0, w.GetResults()[0].DistanceOutOfTol, 9);
            // The independency requirement switches to two-point sizes. The largest, 10.2, is 0.1
            // over 10.1.
            w.IsIndependencyRequirement = true;
            Assert.True(w.Evaluate());
            Dims.Near(new[] { 10.2, 0.1 }, new[] { w.GetResults()[0].MeasuredResult, w.GetResults()[0].DistanceOutOfTol });
            Assert.False(w.OpposedPointsNotFound);
        }

        [Fact]
        public void BlockTolerancesApplyToALengthWithoutItsOwnTolerance()
        {
            // Six points at x 0 to 50 along x give a measured length of 50.
            GdtLength len = new GdtLength { Feature = Dims.Measured<GdtLine>(Enumerable.Range(0, 6).Select(k => Dims.Pt(10 * k, 0, 0, 0, 0, 1))) };
            len.Type = GdtDimensionTolerance.GdtDimensionType.BlockTolerance;
            len.Nominal = 50.5;
            Func<double[]> first = () => new[] { len.GetResults()[0].MeasuredResult, len.GetResults()[0].DistanceOutOfTol };
            GdtBlockTolerances block = len.BlockTolerances;
            // BlockTolerances returns the same instance on each access, so the settings made on
            // block below reach len.
            Assert.Same(block, len.BlockTolerances);

            // ISO 2768-1 medium, 30 .. 120 mm: +-0.3.
            block.BlockToleranceType = GdtBlockTolerances.GdtBlockToleranceType.ISO2768;
            block.ISO2768PartType = GdtBlockTolerances.GdtISO2768PartType.Medium;
            Assert.Equal(8, block.GetISO2768NbTableEntries(GdtBlockTolerances.GdtISO2768DimensionType.Linear));
            // 50.5 ± 0.3 gives a lower limit of 50.2, so 50 is 0.2 under.
            Dims.Near(new[] { 50, -0.2 }, Dims.Eval(len, first));
            // The expected −0.4 shows this override puts the tolerance at 0.1, making the lower
            // limit 50.4.
            block.SetISO2768Tolerance(GdtBlockTolerances.GdtISO2768DimensionType.Linear, 3, 120, 0.1);
            Dims.Near(new[] { 50, -0.4 }, Dims.Eval(len, first));
            // Clearing the override restores the table value ±0.3, so the −0.2 result returns.
            block.ClearISO2768Override(GdtBlockTolerances.GdtISO2768DimensionType.Linear);
            Dims.Near(new[] { 50, -0.2 }, Dims.Eval(len, first));

            // ASME inch: the block of the dimension's decimal places; the general block.
            block.BlockToleranceType = GdtBlockTolerances.GdtBlockToleranceType.ASMEInch;
            block.Linear2Places = 2;
            block.Linear2 = 0.01;
            // The dimension's two decimal places select Linear2, ±0.01, so the lower limit is
            // 50.49 and 50 is 0.49 under.
            len.BlockToleranceDecimalPlaces = 2;
            Dims.Near(new[] { 50, -0.49 }, Dims.Eval(len, first));
            block.BlockToleranceType = GdtBlockTolerances.GdtBlockToleranceType.GeneralBlock;
            block.GeneralBlockLinear = 0.6;
            // 50.5 ± 0.6 spans 49.9 to 51.1, which contains 50.
            Dims.Near(new[] { 50.0, 0 }, Dims.Eval(len, first));
        }

        [Fact]
        public void DistanceBetweenByDirectionDimensionAndFeatureOfSizeUsage()
        {
            // The circle's centre is (30, 0, 0) and its radius is 5. The origin plane is x = 0,
            // since its normal is +x and the 7 in y does not move it.
            GdtCircle circle = Dims.Measured<GdtCircle>(Dims.Ring(30, 0, 0, 5, 8));
            GdtDistanceBetween d = Dims.Dim(new GdtDistanceBetween(), circle, 34.9, 0.05, 0.05);
            d.OriginFeature = Dims.Plane(0, 7, 0, 1, 0, 0);
            d.FeatureFosUsage = GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage.MaximumSide;
            // With MaximumSide, the far side x = 35 is measured against 34.95, giving 0.05 over.
            // Both reported points are still the centre.
            Assert.True(d.Evaluate());
            GdtDistanceBetweenResult r = d.GetResults()[0];
            Dims.Near(new[] { 34.9, 35, 0.05, 30, 0, 0, 30, 0, 0 }, new[] { r.Nominal, r.MeasuredResult, r.DistanceOutOfTol,
                r.NominalPoint.X, r.NominalPoint.Y, r.NominalPoint.Z, r.ActualPoint.X, r.ActualPoint.Y, r.ActualPoint.Z }, 1e-5);

            // From the point (0, 40, 0) to the centre: 30 along x, 40 along y, 50 in space, 40 across x.
            d.OriginFeature = Dims.Point(0, 40, 0);
            d.FeatureFosUsage = GdtDistanceBetween.GdtDistanceFeatureOfSizeUsage.Center;
            var cases = new[]
            {
                (GdtDistanceBetween.GdtDistanceBetweenDirection.XAxis, GdtDistanceBetween.GdtDistanceDimension.Dimension1D, 30.0),
                (GdtDistanceBetween.GdtDistanceBetweenDirection.YAxis, GdtDistanceBetween.GdtDistanceDimension.Dimension1D, 40.0),
                (GdtDistanceBetween.GdtDistanceBetweenDirection.XAxis, GdtDistanceBetween.GdtDistanceDimension.Dimension3D, 50.0),
                (GdtDistanceBetween.GdtDistanceBetweenDirection.XAxis, GdtDistanceBetween.GdtDistanceDimension.Dimension2D, 40.0)
            };
            foreach (var c in cases)
            {
                d.Direction = c.Item1;
                d.Dimension = c.Item2;
                Assert.True(d.Evaluate());
                Assert.Equal(c.Item3, d.GetResults()[0].MeasuredResult, 5);
            }
        }

        [Fact]
        public void CompositeDistanceLocatesThePatternAndTheFeature()
        {
            // The circle's centre sits at x 30.05.
            GdtCompositeDistanceBetween c = Dims.Dim(new GdtCompositeDistanceBetween(), Dims.Measured<GdtCircle>(Dims.Ring(30.05, 0, 0, 5, 8)), 30, 0.1, 0.1);
            c.OriginFeature = Dims.Plane(0, 0, 0, 1, 0, 0);
            c.OriginFeatureIntraFeature = Dims.Plane(10, 0, 0, 1, 0, 0);
            c.TypeIntraFeature = GdtDimensionTolerance.GdtDimensionType.PlusMinusDimension;
            c.NominalIntraFeature = 20;
            c.PlusToleranceIntraFeature = 0.01;
            c.MinusToleranceIntraFeature = 0.01;
            // The composite is evaluated first; its two component distances are then taken from it
            // and evaluated on their own.
            Assert.True(c.Evaluate());
            GdtDistanceBetween pattern = c.PatternLocatingDistanceBetween(), feature = c.FeatureLocatingDistanceBetween();
            Assert.True(pattern.Evaluate());
            Assert.True(feature.Evaluate());
            // Against the x = 0 plane, 30.05 is within 30 ± 0.1. Against the x = 10 plane, 20.05
            // exceeds 20.01 by 0.04.
            Dims.Near(new[] { 30.05, 0, 20.05, 0.04 }, new[] { pattern.GetResults()[0].MeasuredResult, pattern.GetResults()[0].DistanceOutOfTol,
                feature.GetResults()[0].MeasuredResult, feature.GetResults()[0].DistanceOutOfTol }, 1e-5);
        }

        [Fact]
        public void AngleBetweenPlanesIn3DIn2DAndItsIso2768Limit()
        {
            // s = 0.5 and c ≈ 0.866, so the plane's normal (0, −0.5, 0.866) is tilted 30 degrees
            // from +z.
            double s = Math.Sin(Math.PI / 6), c = Math.Cos(Math.PI / 6);
            GdtAngleBetween a = Dims.Dim(new GdtAngleBetween(), Dims.Plane(0, 0, 5, 0, -s, c), 30.5, 0.2, 0.2);
            a.OriginFeature = Dims.Plane(0, 0, 0, 0, 0, 1);
            Func<double[]> first = () => new[] { a.GetResults()[0].Nominal, a.GetResults()[0].MeasuredResult, a.GetResults()[0].AngleOutOfTol };
            a.Dimension = GdtAngleBetween.GdtAngleDimension.Dimension3D;
            // The limits are 30.3 to 30.7, so 30 is 0.3 under.
            Dims.Near(new[] { 30.5, 30, -0.3 }, Dims.Eval(a, first));
            a.Dimension = GdtAngleBetween.GdtAngleDimension.Dimension2D;
            a.Direction = GdtAngleBetween.GdtAngleBetweenDirection.XAxis;
            // The supplement 180 − 30 = 150 exceeds 30.7 by 119.3.
            a.Supplement = true;
            Dims.Near(new[] { 30.5, 150, 119.3 }, Dims.Eval(a, first));

            // ISO 2768 medium, shorter leg up to 10 mm: +-1 degree.
            a.Supplement = false;
            a.Type = GdtDimensionTolerance.GdtDimensionType.BlockTolerance;
            a.Nominal = 32;
            a.BlockTolerances.BlockToleranceType = GdtBlockTolerances.GdtBlockToleranceType.ISO2768;
            a.BlockTolerances.ISO2768PartType = GdtBlockTolerances.GdtISO2768PartType.Medium;
            // 32 ± 1 gives a lower limit of 31, so 30 is 1 under. The ±0.2 set by Dim is not
            // expected to apply under the block type.
            Dims.Near(new[] { 32.0, 30, -1 }, Dims.Eval(a, first));
        }

        [Fact]
        public void ConeAngleAndAngleSizeOfAFittedCone()
        {
            // Three rings at z 2, 4 and 6 on a cone whose full angle is 60 degrees.
            GdtCone cone = Dims.Measured<GdtCone>(Dims.Cone(0, 30, 2, 4, 6));
            GdtConeAngle full = Dims.Dim(new GdtConeAngle(), cone, 59.5, 0.2, 0.2);
            Assert.True(full.Evaluate());
            // The upper limit is 59.7, so 60 is 0.3 over.
            Dims.Near(new[] { 60, 0.3 }, new[] { full.GetResults()[0].MeasuredResult, full.GetResults()[0].AngleOutOfTol }, 1e-5);
            full.IsHalfAngle = true;
            Assert.True(full.Evaluate());
            // The half angle 30 is still compared with 59.5 ± 0.2, so it is 59.3 − 30 = 29.3
            // under.
            Dims.Near(new[] { 30, -29.3 }, new[] { full.GetResults()[0].MeasuredResult, full.GetResults()[0].AngleOutOfTol }, 1e-5);
            GdtAngleSize size = Dims.Dim(new GdtAngleSize(), cone, 60, 0.1, 0.1);
            Assert.True(size.Evaluate());
            Assert.Equal(60, size.GetResults()[0].MeasuredResult, 5);
        }

        /// <summary>A measured hole r 2 at the angle (degrees) on the circle r 20 about the origin.</summary>
        private static GdtCircle HoleAt(double degrees)
        {
            double a = degrees * Math.PI / 180;
            // The hole's centre lies on the radius-20 circle at the given angle; its ring has
            // radius 2 and eight points.
            return Dims.Measured<GdtCircle>(Dims.Ring(20 * Math.Cos(a), 20 * Math.Sin(a), 0, 2, 8, true));
        }

        private static GdtPattern HolePattern(params double[] degrees)
        {
            GdtAppliedFeatureCollection members = new GdtAppliedFeatureCollection();
            foreach (double a in degrees)
            {
                // Members are added in argument order, and results are expected in that order.
                members.Add(new GdtAppliedFeature(HoleAt(a), GdtActualNominal.Actual));
            }
            GdtPattern pattern = new GdtPattern();
            pattern.SetSubFeatures(members);
            return pattern;
        }

        [Fact]
        public void AngleAboutACentreOfAPatternAndOfAMeasuredCircle()
        {
            // Holes at 30, 90 and 200 degrees, the origin feature on +x.
            GdtAngleBetweenCircular c = Dims.Dim(new GdtAngleBetweenCircular(), HolePattern(30, 90, 200), 30, 0.5, 0.5);
            c.CenterFeature = Dims.Point(0, 0, 0);
            c.OriginFeature = Dims.Point(20, 0, 0);
            c.SetNomPlaneVector(new GeoUnitVector(0, 0, 1));
            Assert.True(c.Evaluate());
            GdtAngleBetweenResultCollection r = c.GetResults();
            // Each hole gets its own result measured from +x about the z vector. 90 exceeds 30.5
            // by 59.5, and 200 is reported as 200, not −160, so it exceeds 30.5 by 169.5.
            Dims.Near(new[] { 30, 30, 0, 90, 59.5, 200, 169.5 }, new[] { r[0].Nominal, r[0].MeasuredResult, r[0].AngleOutOfTol,
                r[1].MeasuredResult, r[1].AngleOutOfTol, r[2].MeasuredResult, r[2].AngleOutOfTol }, 1e-6);
            // Replacing the pattern with a single hole gives one angle from +x.
            c.Feature = HoleAt(45);
            Assert.True(c.Evaluate());
            Assert.Equal(45, c.GetResults()[0].MeasuredResult, 6);
        }

        [Fact]
        public void PatternAngleBetweenNeighbours()
        {
            GdtPatternAngleBetween p = Dims.Dim(new GdtPatternAngleBetween(), HolePattern(0, 60, 180), 60, 0.5, 0.5);
            Assert.True(p.Evaluate());
            GdtAngleBetweenResultCollection r = p.GetResults();
            // Three holes give two results, 0 to 60 and 60 to 180, with no closing pair from 180
            // back to 0.
            Assert.Equal(2, r.Count);
            // 120 exceeds 60.5 by 59.5.
            Dims.Near(new[] { 60, 60, 0, 120, 59.5 }, new[] { r[0].Nominal, r[0].MeasuredResult, r[0].AngleOutOfTol, r[1].MeasuredResult, r[1].AngleOutOfTol }, 1e-6);
        }

        [Fact]
        public void CounterboreDiameterAndDepthOfACompoundHole()
        {
            // Counterbore r 8 from z 0 to -5 over a hole r 4 down to z -20, under the top plane z 0.
            GdtCylinder bore = Dims.Cylinder(Dims.Ring(0, 0, -1, 8, 8, true).Concat(Dims.Ring(0, 0, -4, 8, 8, true)));
            GdtCylinder hole = Dims.Cylinder(Dims.Ring(0, 0, -6, 4, 8, true).Concat(Dims.Ring(0, 0, -20, 4, 8, true)));
            // The sub-features are given counterbore first, then hole, under the top plane.
            GdtCompoundHole compound = Dims.Hole(Dims.Plane(0, 0, 0, 0, 0, 1), bore, hole);
            GdtCounterBore cb = Dims.Dim(new GdtCounterBore(), compound, 16.1, 0.05, 0.05);
            Assert.True(cb.Evaluate());
            // The counterbore diameter 16 is 0.05 below the lower limit 16.05.
            Dims.Near(new[] { 16, -0.05 }, new[] { cb.GetResults()[0].MeasuredResult, cb.GetResults()[0].DistanceOutOfTol }, 1e-5);
            GdtDiameter d = Dims.Dim(new GdtDiameter(), compound, 8, 0.05, 0.05);
            // The diameter of the compound is expected to be the r 4 hole's, 8, not the
            // counterbore's 16.
            Dims.Near(new[] { 8.0, 0, 8 }, Diameter(d), 1e-5);
            GdtDepth depth = Dims.Dim(new GdtDepth(), compound, 19.9, 0.05, 0.05);
            depth.IsThreadDepth = false;
            Assert.True(depth.Evaluate());
            // The depth runs from the top plane to the lowest ring at z −20, so 20 exceeds 19.95
            // by 0.05.
            Dims.Near(new[] { 20, 0.05 }, new[] { depth.GetResults()[0].MeasuredResult, depth.GetResults()[0].DistanceOutOfTol }, 1e-9);
        }

        [Fact]
        public void CountersinkDiameterAtTheTopPlaneAndItsAngle()
        {
            // A 90 degree cone with its apex at z -10: radius 10 at the top plane z 0.
            GdtCompoundHole sink = Dims.Hole(Dims.Plane(0, 0, 0, 0, 0, 1), Dims.Measured<GdtCone>(Dims.Cone(-10, 45, -6, -4, -2)));
            GdtCounterSinkDiameter d = Dims.Dim(new GdtCounterSinkDiameter(), sink, 20.1, 0.05, 0.05);
            Assert.True(d.Evaluate());
            // 20 is 0.05 below the lower limit 20.05.
            Dims.Near(new[] { 20, -0.05 }, new[] { d.GetResults()[0].MeasuredResult, d.GetResults()[0].DistanceOutOfTol }, 1e-5);
            GdtCounterSinkAngle a = Dims.Dim(new GdtCounterSinkAngle(), sink, 90, 0.5, 0.5);
            Assert.True(a.Evaluate());
            Dims.Near(new[] { 90.0, 0 }, new[] { a.GetResults()[0].MeasuredResult, a.GetResults()[0].AngleOutOfTol }, 1e-5);
        }

        [Fact]
        public void DepthOfAThroughHoleIgnoresItsBottomPlane()
        {
            // A hole r 4 from z -1 to -20 under the top plane z 0, a bottom plane at z -22.
            GdtCompoundHole compound = Dims.Hole(Dims.Plane(0, 0, 0, 0, 0, 1), Dims.Cylinder(Dims.Ring(0, 0, -1, 4, 8, true).Concat(Dims.Ring(0, 0, -20, 4, 8, true))));
            compound.SetBottomFeature(Dims.Plane(0, 0, -22, 0, 0, 1));
            GdtDepth depth = Dims.Dim(new GdtDepth(), compound, 20, 0.05, 0.05);
            // Before IsBlind is set false, the depth is expected to reach the bottom plane at 22.
            Assert.True(depth.Evaluate());
            Assert.Equal(22, depth.GetResults()[0].MeasuredResult, 9);
            // As a through hole, the depth ends at the cylinder's last ring, z −20.
            compound.IsBlind = false;
            Assert.True(depth.Evaluate());
            Dims.Near(new[] { 20.0, 0 }, new[] { depth.GetResults()[0].MeasuredResult, depth.GetResults()[0].DistanceOutOfTol }, 1e-9);
        }

        [Fact]
        public void CountersinkDiameterAndCounterboreOfAMeasuredCircle()
        {
            GdtCircle edge = Dims.Measured<GdtCircle>(Dims.Ring(0, 0, 0, 10, 8, true));
            GdtCounterSinkDiameter sink = Dims.Dim(new GdtCounterSinkDiameter(), edge, 20.1, 0.05, 0.05);
            GdtCounterBore bore = Dims.Dim(new GdtCounterBore(), edge, 19.9, 0.05, 0.05);
            // The && stops after a failed first evaluation, so the bore is evaluated only if the
            // sink succeeds.
            Assert.True(sink.Evaluate() && bore.Evaluate());
            GdtCounterSinkDiameterResult s = sink.GetResults()[0];
            GdtCounterBoreResult b = bore.GetResults()[0];
            // The ring of radius 10 gives 20 for both. 20 is 0.05 under the sink's 20.05 and 0.05
            // over the bore's 19.95.
            Dims.Near(new[] { 20, -0.05, 20, 0.05 }, new[] { s.MeasuredResult, s.DistanceOutOfTol, b.MeasuredResult, b.DistanceOutOfTol }, 1e-6);
        }

        [Fact]
        public void ThicknessCoordinateAndChamfer()
        {
            // Thickness: points at z 5 over the origin plane z 0, one at 5.2.
            GdtPlane top = Dims.Measured<GdtPlane>(new[] { Dims.Pt(0, 0, 5, 0, 0, 1), Dims.Pt(10, 0, 5, 0, 0, 1), Dims.Pt(0, 10, 5, 0, 0, 1), Dims.Pt(10, 10, 5.2, 0, 0, 1) });
            GdtThickness t = Dims.Dim(new GdtThickness(), top, 5, 0.1, 0.1);
            t.OriginFeature = Dims.Plane(0, 0, 0, 0, 0, 1);
            Assert.True(t.Evaluate());
            // The largest height, 5.2, exceeds 5.1 by 0.1.
            Dims.Near(new[] { 5.2, 0.1 }, new[] { t.GetResults()[0].MeasuredResult, t.GetResults()[0].DistanceOutOfTol });

            // (10, 20, 30) turned 90 degrees about z and moved by (0, 0, -30): (20, -10, 0).
            GdtCorTol cor = Dims.Dim(new GdtCorTol(), Dims.Point(10, 20, 30), -10.02, 0.01, 0.01);
            // Read as rows (0, 1, 0), (−1, 0, 0) and (0, 0, 1) with translation (0, 0, −30), this
            // matches the mapping stated in the comment above.
            cor.SetNominalTransform(new GeoTransform(0, 1, 0, -1, 0, 0, 0, 0, 1, 0, 0, -30));
            cor.Direction = GdtCorTol.GdtCorTolDirection.YAxis;
            Assert.True(cor.Evaluate());
            // The y component −10 is 0.01 above the upper limit −10.01.
            Dims.Near(new[] { -10.02, -10, 0.01 }, new[] { cor.GetResults()[0].Nominal, cor.GetResults()[0].MeasuredResult, cor.GetResults()[0].DistanceOutOfTol });

            // A 45 degree conical chamfer from z 8 to 10: 2 along and 2 across the axis.
            GdtChamferDimension ch = Dims.Dim(new GdtChamferDimension(), Dims.Measured<GdtChamfer>(Dims.Cone(0, 45, 8, 9, 10)), 1.9, 0.05, 0.05);
            Assert.True(ch.Evaluate());
            // The radii run from 8 to 10 over z 8 to 10, so both legs are 2, which is 0.05 over
            // 1.95.
            Dims.Near(new[] { 2, 0.05 }, new[] { ch.GetResults()[0].MeasuredResult, ch.GetResults()[0].OutOfTol }, 1e-5);
            ch.ChamferType = GdtChamferDimension.GdtChamferDimensionType.Angle;
            // The nominal must change with the type, because the test reads the result as an
            // angle.
            ch.Nominal = 45;
            Assert.True(ch.Evaluate());
            Assert.Equal(45, ch.GetResults()[0].MeasuredResult, 4);
        }

        [Fact]
        public void RoughnessOfAKnownProfileBySection()
        {
            // Points x = 0 .. 15 and 16.5 along a plane, heights +A, -A, 0, -A, +A at x 2 .. 6 and 10 .. 14.
            const double A = 0.001;
            // h[x % 8] repeats every 8 points, so x 2 to 6 and x 10 to 14 carry +A, −A, 0, −A, +A.
            double[] h = { 0, 0, A, -A, 0, -A, A, 0 };
            List<CompPt> pts = Enumerable.Range(0, 16).Select(x => Dims.Pt(x, 0, h[x % 8], 0, 0, 1)).ToList();
            pts.Add(Dims.Pt(16.5, 0, 0, 0, 0, 1));
            GdtRoughness r = new GdtRoughness { Feature = Dims.Measured<GdtPlane>(pts), TravelLength = 8, EvaluationLength = 4, Tolerance = 0.01 };
            Assert.True(r.Evaluate());
            // Evaluation still succeeds when an invalid section is flagged; two section results
            // are expected.
            Assert.True(r.InvalidSectionFound);
            GdtRoughnessResultCollection results = r.GetResults();
            Assert.Equal(2, results.Count);
            GdtFeature feature = null;
            GeoPlane plane = null;
            double ra = 0;
            PointList solved = new PointList(), leading = new PointList(), trailing = new PointList();
            Assert.True(r.GetResult(1, ref feature, ref plane, ref ra, solved, leading, trailing));
            // Result 1 is the section starting at x 10. The mean absolute height of its five
            // points is (A + A + 0 + A + A) / 5 = 0.8A.
            Assert.Equal(0.8 * A, ra, 12);
            Assert.Equal(new[] { 5, 2, 1 }, new[] { solved.Points.Count, leading.Points.Count, trailing.Points.Count });
            // The section plane's normal is expected along ±y, perpendicular to the profile line
            // along x.
            Dims.Near(new[] { 10.0, 0, A, 0, 1 }, new[] { solved.Points[0][0], solved.Points[0][1], solved.Points[0][2], plane.I, Math.Abs(plane.J) }, 1e-9);
            // Only indices 0 and 1 exist, so index 2 returns false.
            Assert.False(r.GetResult(2, ref feature, ref plane, ref ra, solved));
            r.RoughnessType = GdtRoughness.GdtRoughnessType.Rz;
            Assert.True(r.Evaluate());
            // Rz is peak to valley: +A − (−A) = 2A.
            Assert.Equal(2 * A, r.GetResults()[0].MeasuredDeviation, 12);
        }

        [Fact]
        public void SurfaceFinishIsTheMeanDeviationFromTheFittedPlane()
        {
            List<CompPt> pts = new List<CompPt>();
            for (int a = 0; a < 4; a++)
            {
                for (int b = 0; b < 4; b++)
                {
                    // A checkerboard of ±0.01 on a symmetric grid. Every row, column and sum is
                    // balanced, so the least-squares plane is z = 0.
                    pts.Add(Dims.Pt(10 * a - 15, 10 * b - 15, (a + b) % 2 == 0 ? 0.01 : -0.01, 0, 0, 1));
                }
            }
            GdtSurfaceFinish f = new GdtSurfaceFinish { Feature = Dims.Measured<GdtPlane>(pts), Tolerance = 0.008 };
            Assert.True(f.Evaluate());
            // Every point is 0.01 from that plane, so the mean deviation 0.01 is 0.002 over 0.008.
            Dims.Near(new[] { 0.01, 0.002 }, new[] { f.GetResults()[0].MeasuredResult, f.GetResults()[0].DistanceOutOfTol }, 1e-9);
        }

        [Fact]
        public void MissingOrWrongFeaturesAndBadCodesFailWithAMessage()
        {
            // Returns the number of messages reported, after asserting that evaluation failed.
            Func<GdtAnnotation, int> fails = t =>
            {
                CommandErrorMessageCollection msgs = new CommandErrorMessageCollection();
                Assert.False(t.EvaluateWithMsgs(msgs));
                return msgs.Count;
            };
            // A dimension with no feature.
            Assert.True(fails(new GdtDiameter()) > 0);
            // A diameter on a plane. The following cases add a distance without an origin feature
            // and a circular angle on a plane with no centre feature.
            Assert.True(fails(Dims.Dim(new GdtDiameter(), Dims.Plane(0, 0, 0, 0, 0, 1), 10, 0.1, 0.1)) > 0);
            Assert.True(fails(Dims.Dim(new GdtDistanceBetween(), Dims.Point(1, 2, 3), 10, 0.1, 0.1)) > 0);
            Assert.True(fails(Dims.Dim(new GdtAngleBetweenCircular { OriginFeature = Dims.Point(1, 0, 0) }, Dims.Plane(0, 0, 0, 0, 0, 1), 10, 0.1, 0.1)) > 0);
            GdtDiameter code = Dims.Dim(new GdtDiameter(), Dims.Measured<GdtCircle>(Dims.Ring(0, 0, 0, 5, 8)), 10, 0, 0);
            code.Type = GdtDimensionTolerance.GdtDimensionType.ISOLimitsAndFits;
            code.LimitsAndFitsCode = "Q7";
            Assert.True(fails(code) > 0);
            // A failed evaluation with the rejected code is expected to leave no results.
            Assert.Equal(0, code.GetResults().Count);
        }
    }
}
