/*
 * Exercises the location and runout tolerances on synthetic parts. It covers position with its
 * material condition bonus and composite tiers, concentricity, circular and total runout,
 * symmetry, and the checks that reject an invalid set-up. The helpers HolePosition and OnShaft
 * attach datums through Block.With before setting the toleranced Feature and Tolerance. Each test
 * then calls Evaluate or EvaluateWithMsgs and reads MeasuredDeviation, DistOutOfTol, TolZoneSize
 * and SolvedPoints from GetResults. The expected numbers follow from the offsets, tapers and tilts
 * each part is built with, as the test comments trace.
 */
using System;
using System.Linq;
using MidaVex.GdtAnalysis;
using MidaVex.Geometry;
using Xunit;

namespace GdtAnalysis.Tests
{
    public class LocationToleranceTests
    {
        /// <summary>A hole at (20, 15) through the block located by its faces A, B, C.</summary>
        private static GdtPosition HolePosition(double dx, double dy, double ar = 3)
        {
            // Datums are attached first and the hole second; dx and dy shift the measured axis off
            // its nominal (20, 15), and ar is the measured radius against the nominal 3.
            GdtPosition tol = Block.With(new GdtPosition(), Block.Faces(Block.Still));
            tol.Feature = Block.Cylinder(20, 15, 3, 0, 10, true, dx, dy, ar);
            return tol;
        }

        [Fact]
        public void PositionIsTwiceTheRadialOffsetOfTheAxisEnds()
        {
            // An offset of (0.03, 0.04) is 0.05 radially, so the diametral reading is 2 x 0.05 =
            // 0.1, which is inside a zone of 0.12 and leaves nothing out of tolerance.
            GdtPosition tol = HolePosition(0.03, 0.04);
            tol.Tolerance = 0.12;
            Assert.True(tol.Evaluate());
            GdtPositionResult r = tol.GetResults()[0];
            Assert.Equal(0.1, r.MeasuredDeviation, 6);
            Assert.Equal(0, r.DistOutOfTol, 9);
            Assert.Equal(0.12, r.TolZoneSize, 9);
            // There is one solved point for each end of the axis, and each carries the same (0.03,
            // 0.04) shift.
            Assert.Equal(2, r.SolvedPoints.Count);
            Assert.Equal(20.03, r.SolvedPoints[0].X, 6);
            Assert.Equal(15.04, r.SolvedPoints[1].Y, 6);

            // The same 0.1 measured against a smaller zone of 0.08 exceeds it by 0.1 - 0.08 =
            // 0.02; Evaluate must be called again after the change.
            tol.Tolerance = 0.08;
            Assert.True(tol.Evaluate());
            Assert.Equal(0.02, tol.GetResults()[0].DistOutOfTol, 6);
        }

        [Fact]
        public void MmcBonusIsTheDepartureOfTheHoleSizeFromMmc()
        {
            // Diameter 6.04 against 6 at MMC: a bonus of 0.04 on 0.08, limited by MAX 0.1.
            GdtPosition tol = HolePosition(0.03, 0.04, 3.02);
            // At MMC the zone grows by the hole's departure from its smallest size: 0.08 + (6.04 -
            // 6.00) = 0.12, which again holds the measured 0.1.
            tol.Tolerance = 0.08;
            tol.Modifier = GdtMCM.MMC;
            Assert.True(tol.Evaluate());
            Assert.Equal(0.12, tol.GetResults()[0].TolZoneSize, 6);
            Assert.Equal(0, tol.GetResults()[0].DistOutOfTol, 6);

            // With MAX set, the bonus zone of 0.12 is capped at 0.1, which still just holds the
            // 0.1 deviation.
            tol.IsMaxTolerance = true;
            tol.MaxTolerance = 0.1;
            Assert.True(tol.Evaluate());
            Assert.Equal(0.1, tol.GetResults()[0].TolZoneSize, 6);

            // RFS takes the bonus away, so the zone drops back to 0.08 and the deviation is 0.02
            // over it again.
            tol.Modifier = GdtMCM.RFS;
            Assert.True(tol.Evaluate());
            Assert.Equal(0.02, tol.GetResults()[0].DistOutOfTol, 6);
        }

        [Fact]
        public void CompositeLowerTierFitsThePatternWithTheRepeatedDatumsOrientationOnly()
        {
            // Both holes 0.1 off in x, the second also 0.03 in y.
            GdtPattern pattern = new GdtPattern();
            GdtAppliedFeatureCollection holes = new GdtAppliedFeatureCollection();
            // The arguments after true shift each hole's measured axis: both holes move 0.1 in x,
            // and the second also moves 0.03 in y.
            holes.Add(new GdtAppliedFeature(Block.Cylinder(20, 15, 3, 0, 10, true, 0.1, 0), GdtActualNominal.Actual));
            holes.Add(new GdtAppliedFeature(Block.Cylinder(40, 15, 3, 0, 10, true, 0.1, 0.03), GdtActualNominal.Actual));
            pattern.SetSubFeatures(holes);
            GdtCompositePosition tol = Block.With(new GdtCompositePosition(), Block.Faces(Block.Still));
            tol.Feature = pattern;
            tol.Tolerance = 0.3;
            tol.ToleranceLowerTier = 0.05;
            tol.PrimaryInLowerTier = true;
            tol.SecondaryInLowerTier = true;
            Assert.True(tol.Evaluate());
            GdtPositionResultCollection r = tol.GetResults();
            // There are four results: the upper tier for each hole, then the lower tier for each
            // hole, in the same hole order.
            Assert.Equal(4, r.Count);
            Assert.Equal(0.2, r[0].MeasuredDeviation, 6);
            // Against the full datum frame the second hole is 2 x sqrt(0.1^2 + 0.03^2), about
            // 0.2088, off.
            Assert.Equal(2 * Math.Sqrt(0.01 + 0.0009), r[1].MeasuredDeviation, 6);
            // B repeated stops the rotation: the pattern only shifts by (0.1, 0.015).
            Assert.Equal(0.03, r[2].MeasuredDeviation, 6);
            // Shifting the pattern by (0.1, 0.015) leaves the first hole 0.015 below and the
            // second 0.015 above their nominals, so each reads 2 x 0.015 = 0.03. That is within
            // the lower tier's 0.05 zone.
            Assert.Equal(0.03, r[3].MeasuredDeviation, 6);
            Assert.Equal(0.05, r[3].TolZoneSize, 9);

            // Without B the pattern may also turn, which takes the 0.03 up (the holes are
            // 20.0000225 apart instead of 20, which leaves 2 x 0.0000113).
            tol.SecondaryInLowerTier = false;
            Assert.True(tol.Evaluate());
            // Four decimal places are enough to accept the tiny residual the comment above
            // derives.
            Assert.Equal(0, tol.GetResults()[3].MeasuredDeviation, 4);
        }

        /// <summary>A shaft (datum A) along z at the origin, and a second diameter of it above.</summary>
        private static T OnShaft<T>(T tol, double dx, double taper = 0) where T : GdtWithDatums
        {
            // The datum shaft has radius 10 along z from 0 to 20. The toleranced diameter has
            // radius 5 from z 30 to 40, is shifted by dx in x and may taper.
            Block.With(tol, Block.Cylinder(0, 0, 10, 0, 20, false));
            tol.Feature = Block.Cylinder(0, 0, 5, 30, 40, false, dx, 0, 0, default(Block.Motion), taper);
            tol.Tolerance = 0.05;
            return tol;
        }

        [Fact]
        public void ConcentricityIsTwiceTheOffsetOfTheMedianPoints()
        {
            GdtConcentricity tol = OnShaft(new GdtConcentricity(), 0.02);
            Assert.True(tol.Evaluate());
            GdtConcentricityResult r = tol.GetResults()[0];
            // Every median point lies 0.02 off the datum axis, so the reading is 2 x 0.02 = 0.04
            // against a tolerance of 0.05.
            Assert.Equal(0.04, r.MeasuredDeviation, 6);
            Assert.Equal(0, r.DistOutOfTol, 9);
            // There are 24 solved points: the three rings of eight that the runout test below
            // finds as its sections.
            Assert.Equal(24, r.SolvedPoints.Count);
        }

        [Fact]
        public void ConcentricityPairsThePointsOfEachNominalRingOfATiltedFeature()
        {
            // The shaft turned 22.5 degree about its axis, 0.05 off, then tilted 0.3 degree about x:
            // each ring's medians are its centre, (0.0462, 0.0191 c - 40 s) at most, 2 x 0.19583 off.
            double c = Math.Cos(0.3 * Math.PI / 180), s = Math.Sin(0.3 * Math.PI / 180);
            GdtConcentricity tol = Block.With(new GdtConcentricity { Tolerance = 0.05 }, Block.Cylinder(0, 0, 10, 0, 20, false));
            // Motion turns the measured shaft 22.5 degrees about its axis, and 0.05 is its offset
            // in x.
            GdtCylinder shaft = Block.Cylinder(0, 0, 5, 30, 40, false, 0.05, 0, 0, new Block.Motion(22.5, 0, 0, 0));
            CompPtCollection pts = new CompPtCollection();
            // Only the actual point of each CompPt is rotated 0.3 degree about x (y' = c y - s z,
            // z' = s y + c z); its normal, nominal point and nominal normal are copied unchanged.
            foreach (CompPt p in shaft.GetCompPts())
            {
                GeoPoint a = p.GetActPoint();
                pts.Add(new CompPt(new GeoPoint(a.X, c * a.Y - s * a.Z, s * a.Y + c * a.Z), p.GetActNormal(), p.GetNomPoint(), p.GetNomNormal()));
            }
            shaft.SetCompPts(pts);
            tol.Feature = shaft;
            Assert.True(tol.Evaluate());
            // The result pairs points by their nominal ring and not by their tilted heights, and
            // reads 2 x 0.19583 = 0.39166 at the worst ring.
            Assert.Equal(0.39166, tol.GetResults()[0].MeasuredDeviation, 5);
        }

        [Fact]
        public void RunoutIsTheRangeOfRadiiPerSectionOrOverall()
        {
            // Offset 0.02 and radii 5, 5.01, 5.02 by section: 0.04 per section, 0.06 overall.
            GdtCircularRunout circular = OnShaft(new GdtCircularRunout(), 0.02, 0.002);
            // The taper of 0.002 gives section radii 5, 5.01 and 5.02, each with its centre 0.02
            // off the datum axis.
            Assert.True(circular.Evaluate());
            GdtCircularRunoutResultCollection sections = circular.GetResults();
            Assert.Equal(3, sections.Count);
            // Within one section the radii run from r - 0.02 to r + 0.02, a range of 0.04 over its
            // 8 points.
            Assert.Equal(0.04, sections[2].MeasuredDeviation, 6);
            Assert.Equal(8, sections[2].SolvedPoints.Count);

            GdtTotalRunout total = OnShaft(new GdtTotalRunout(), 0.02, 0.002);
            Assert.True(total.Evaluate());
            // Total runout gives one result over all points: from 5 - 0.02 = 4.98 to 5.02 + 0.02 =
            // 5.04, a range of 0.06.
            Assert.Equal(1, total.GetResults().Count);
            Assert.Equal(0.06, total.GetResults()[0].MeasuredDeviation, 6);
        }

        [Fact]
        public void CircularRunoutSectionsAreTheNominalRingsOfATiltedOrOffCentreFeature()
        {
            // (a) The shaft 0.05 off in x, then tilted 0.3 degree about x: each ring's actual heights
            // spread by +-5 sin 0.3, yet it stays one section, spanning about 2 z tan 0.3 over its 8
            // points (0.314, 0.367, 0.419).
            double c = Math.Cos(0.3 * Math.PI / 180), s = Math.Sin(0.3 * Math.PI / 180);
            GdtCircularRunout shaft = OnShaft(new GdtCircularRunout(), 0.05);
            CompPtCollection pts = new CompPtCollection();
            // This is the same tilt as in the concentricity test, applied to the actual points of
            // the feature this runout already holds.
            foreach (CompPt p in ((GdtCylinder)shaft.Feature).GetCompPts())
            {
                GeoPoint a = p.GetActPoint();
                pts.Add(new CompPt(new GeoPoint(a.X, c * a.Y - s * a.Z, s * a.Y + c * a.Z), p.GetActNormal(), p.GetNomPoint(), p.GetNomNormal()));
            }
            ((GdtCylinder)shaft.Feature).SetCompPts(pts);
            Assert.True(shaft.Evaluate());
            // 2 z tan 0.3 degree at the ring heights 30, 35 and 40 gives 0.3141, 0.3665 and
            // 0.4189, so each ring stays one section even though its heights spread.
            Assert.Equal(new[] { 0.3141, 0.3665, 0.4189 }, shaft.GetResults().Cast<GdtCircularRunoutResult>().Select(r => Math.Round(r.MeasuredDeviation, 4)));

            // (b) An end face in rings r 2 and 4, rising 0.001 per unit of x, to a journal measured
            // 0.01 off the rings' centre: 2 r 0.001 per ring.
            pts = new CompPtCollection();
            // These are two rings of 8 points on the face z = 50, each raised by 0.001 x; the
            // nominal points stay flat at z = 50, and all normals are +z.
            foreach (double r in new[] { 2.0, 4 })
                for (int n = 0; n < 8; n++)
                {
                    double x = r * Math.Cos(n * Math.PI / 4), y = r * Math.Sin(n * Math.PI / 4);
                    pts.Add(new CompPt(new GeoPoint(x, y, 50 + 0.001 * x), new GeoUnitVector(0, 0, 1), new GeoPoint(x, y, 50), new GeoUnitVector(0, 0, 1)));
                }
            GdtPlane face = Block.Plane(0, 0, 50, 0, 0, 1, Block.Still);
            face.SetCompPts(pts);
            // The datum journal is measured 0.01 off in x while the face's rings stay centred on
            // the origin; for each ring the face rises and falls by 2 r 0.001.
            GdtCircularRunout end = Block.With(new GdtCircularRunout { Feature = face, Tolerance = 0.05 }, Block.Cylinder(0, 0, 10, 0, 20, false, 0.01));
            Assert.True(end.Evaluate());
            Assert.Equal(new[] { 0.004, 0.008 }, end.GetResults().Cast<GdtCircularRunoutResult>().Select(r => Math.Round(r.MeasuredDeviation, 6)));
        }

        [Fact]
        public void RunoutNeedsADatumAxis()
        {
            // A plane alone stops the tilts but gives no axis: both runouts refuse it. The face A
            // with the shaft B as diameter does: offset 0.02 gives 0.04.
            GdtFeature face = Block.Plane(0, 0, 0, 0, 0, 1, Block.Still);
            // Both runout kinds go through the same two set-ups in turn, each with the same
            // tolerance of 0.05.
            foreach (GdtWithDatums runout in new GdtWithDatums[] { new GdtCircularRunout(), new GdtTotalRunout() })
            {
                Block.With(runout, face);
                runout.Feature = Block.Cylinder(50, 0, 5, 30, 40, false);
                runout.Tolerance = 0.05;
                CommandErrorMessageCollection msgs = new CommandErrorMessageCollection();
                // With the plane as its only datum, evaluation fails and reports exactly one
                // message.
                Assert.False(runout.EvaluateWithMsgs(msgs));
                Assert.Equal(1, msgs.Count);

                // The second set-up uses the face and the shaft of radius 10 as datums, with the
                // toleranced diameter 0.02 off in x.
                Block.With(runout, face, Block.Cylinder(0, 0, 10, 0, 20, false));
                runout.Feature = Block.Cylinder(0, 0, 5, 30, 40, false, 0.02);
                Assert.True(runout.Evaluate());
                // The result types differ, so the cast picks the right GetResults; both kinds
                // expect 2 x 0.02 = 0.04.
                Assert.Equal(0.04, runout is GdtCircularRunout ? ((GdtCircularRunout)runout).GetResults()[0].MeasuredDeviation : ((GdtTotalRunout)runout).GetResults()[0].MeasuredDeviation, 6);
            }
        }

        [Fact]
        public void SymmetryIsTwiceTheOffsetOfTheOpposedMedians()
        {
            // A slot 10 wide along y, 0.03 off the datum center plane x = 0.
            CompPtCollection pts = new CompPtCollection();
            // add places a measured point 0.03 to +x of its nominal point; the measured and
            // nominal points share one normal.
            Action<double, double, double, double> add = (x, y, i, j) => pts.Add(new CompPt(new GeoPoint(x + 0.03, y, 0), new GeoUnitVector(i, j, 0), new GeoPoint(x, y, 0), new GeoUnitVector(i, j, 0)));
            foreach (double y in new[] { -10.0, 0, 10 })
            {
                // The straight walls at x = 5 and x = -5 are sampled at y -10, 0 and 10, with
                // normals pointing into the slot.
                add(5, y, -1, 0);
                add(-5, y, 1, 0);
            }
            foreach (double deg in new[] { 45.0, 90, 135 })
            {
                double c = Math.Cos(deg * Math.PI / 180), s = Math.Sin(deg * Math.PI / 180);
                // The round ends of radius 5 are centred at y = +15 and y = -15 and sampled at 45,
                // 90 and 135 degrees; the normals again point to the slot's inside.
                add(5 * c, 15 + 5 * s, -c, -s);
                add(5 * c, -15 - 5 * s, -c, s);
            }
            GeoClosedSlot nominal = new GeoClosedSlot();
            // The nominal slot is round, centred at the origin, with normal +z, long axis +y,
            // length 40 and width 10.
            nominal.XYZIJK(GeoClosedSlot.GdtClosedSlotType.Round, 0, 0, 0, 0, 0, 1, 0, 1, 0, 40, 10);
            GdtClosedSlot slot = new GdtClosedSlot();
            slot.SetNomClosedSlot(nominal);
            slot.SetCompPts(pts);
            GdtSymmetry tol = Block.With(new GdtSymmetry(), Block.Plane(0, 0, 5, 1, 0, 0, Block.Still));
            tol.Feature = slot;
            tol.Tolerance = 0.05;
            // The zone is set across x, the direction in which every point was moved.
            tol.SetZoneDirection(new GeoUnitVector(1, 0, 0));
            Assert.True(tol.Evaluate());
            GdtSymmetryResult r = tol.GetResults()[0];
            // Every pair of opposed points has its median 0.03 off x = 0: 2 x 0.03 = 0.06, which
            // is 0.01 over the zone of 0.05.
            Assert.Equal(0.06, r.MeasuredDeviation, 6);
            Assert.Equal(0.01, r.DistOutOfTol, 6);
            // Every point has its opposite, so no pair is missing.
            Assert.False(tol.OpposedPointsNotFound);
        }

        [Fact]
        public void CheckFailsForAnInvalidToleranceAndEvaluateNeedsAFeature()
        {
            GdtCompositePosition composite = Block.With(new GdtCompositePosition(), Block.Faces(Block.Still));
            composite.Feature = Block.Cylinder(20, 15, 3, 0, 10, true);
            composite.Tolerance = 0.1;
            composite.ToleranceLowerTier = 0.05;
            // A lower tier of 0.05 inside an upper tier of 0.1 passes Check; a lower tier of 0.2
            // above the upper tier fails and reports at least one message.
            Assert.True(composite.Check());
            composite.ToleranceLowerTier = 0.2;
            CommandErrorMessageCollection msgs = new CommandErrorMessageCollection();
            Assert.False(composite.CheckWithMsgs(msgs));
            Assert.True(msgs.Count > 0);

            GdtPosition planar = HolePosition(0, 0);
            // The planar position zone type makes Check fail for this cylindrical hole set-up.
            planar.ZoneType = GdtPosition.GdtPositionZoneType.PlanarPosition;
            Assert.False(planar.Check());

            msgs = new CommandErrorMessageCollection();
            // A new position with no feature and no datums cannot be evaluated, and it reports
            // why.
            Assert.False(new GdtPosition().EvaluateWithMsgs(msgs));
            Assert.True(msgs.Count > 0);
        }
    }
}
