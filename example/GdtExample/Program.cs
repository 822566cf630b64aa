// The library's start: a short caller that plays the measurement program. It builds a datum plane
// and a hole from probe points, reads the fitted hole, attaches a position tolerance to the hole with
// the plane as its primary datum and a flatness to the plane, evaluates both, and saves and reloads
// the position.
using System;
using MidaVex.GdtAnalysis;
using MidaVex.Geometry;

namespace GdtExample
{
    internal static class Program
    {
        private const double ProbeRadius = 1.0;

        private static int Main()
        {
            // The datum plane z = 0, probed from above.
            GdtPlane plane = new GdtPlane();
            ProbePointCollection planePoints = new ProbePointCollection();
            foreach (double[] xy in new[] { new[] { 0.0, 0.0 }, new[] { 50.0, 0.0 }, new[] { 50.0, 40.0 }, new[] { 0.0, 40.0 } })
            {
                planePoints.Add(Probe(xy[0], xy[1], 0, 0, 0, 1));
            }
            plane.SetProbePoints(planePoints);

            // A hole of radius 5 at (20.03, 15.04), nominally at (20, 15), probed from inside.
            GdtCircle hole = new GdtCircle();
            GeoCircle nominal = new GeoCircle();
            nominal.XYZIJKR(20, 15, 0, 0, 0, 1, 5);
            hole.SetNomCircle(nominal);
            ProbePointCollection holePoints = new ProbePointCollection();
            for (int i = 0; i < 8; i++)
            {
                double a = i * Math.PI / 4;
                holePoints.Add(Probe(20.03 + 5 * Math.Cos(a), 15.04 + 5 * Math.Sin(a), 0, -Math.Cos(a), -Math.Sin(a), 0));
            }
            hole.SetProbePoints(holePoints);
            GeoCircle fitted = hole.GetActCircle();
            Console.WriteLine("{0}: {1} probe points, fitted centre ({2:F3}, {3:F3}), radius {4:F3}",
                hole, hole.GetNbProbePoints(), fitted.X, fitted.Y, fitted.R);

            GdtDatum datumA = new GdtDatum();
            datumA.DatumIdentifier = "A";
            datumA.Feature = plane;
            GdtAppliedDatumCollection primary = new GdtAppliedDatumCollection();
            primary.Add(new GdtAppliedDatum(datumA));

            GdtPosition position = new GdtPosition();
            position.Feature = hole;
            position.Tolerance = 0.1;
            position.Modifier = GdtMCM.MMC;
            position.SetPrimaryDatums(primary);
            CommandErrorMessageCollection msgs = new CommandErrorMessageCollection();
            if (!position.EvaluateWithMsgs(msgs))
            {
                Console.WriteLine("{0} could not be evaluated: {1} messages", position, msgs.Count);
                return 1;
            }
            GdtPositionResult result = position.GetResults()[0];
            Console.WriteLine("{0} of {1} to datum {2}: deviation {3:F3}, zone {4:F3}, out of tolerance by {5:F3}",
                position, position.Feature, datumA.DatumIdentifier, result.MeasuredDeviation, result.TolZoneSize, result.DistOutOfTol);

            GdtFlatness flatness = new GdtFlatness();
            flatness.Feature = plane;
            flatness.Tolerance = 0.05;
            flatness.Evaluate();
            Console.WriteLine("{0} of {1}: deviation {2:F3}", flatness, plane, flatness.GetResults()[0].MeasuredDeviation);

            GdtPosition reloaded = new GdtPosition();
            reloaded.LoadObject(position.GetVersion(), position.GetIntegers(), position.GetDoubles(), position.GetStrings(),
                position.GetFeatures(), position.GetAnnotations(), position.GetRelatedObjects());
            Console.WriteLine("Reloaded {0}: tolerance {1}, modifier {2}", reloaded, reloaded.Tolerance, reloaded.Modifier);
            return reloaded.Tolerance == position.Tolerance ? 0 : 1;
        }

        /// <summary>
        /// A probe point whose ruby centre lies one probe radius off the surface point along the
        /// surface normal.
        /// </summary>
        private static ProbePoint Probe(double x, double y, double z, double i, double j, double k)
        {
            GeoPoint surface = new GeoPoint(x, y, z);
            GeoPoint centre = new GeoPoint(x + i * ProbeRadius, y + j * ProbeRadius, z + k * ProbeRadius);
            GeoVector normal = new GeoVector(i, j, k);
            return new ProbePoint(centre, normal, surface, normal, ProbeRadius);
        }
    }
}
