// The library's start: a short caller that plays the measurement program. It builds a datum plane
// and a hole from probe points, attaches a position tolerance to the hole with the plane as its
// primary datum, and saves and reloads the tolerance.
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

            // A hole of radius 5 at (20, 15), probed from inside.
            GdtCircle hole = new GdtCircle();
            GeoCircle nominal = new GeoCircle();
            nominal.XYZIJKR(20, 15, 0, 0, 0, 1, 5);
            hole.SetNomCircle(nominal);
            ProbePointCollection holePoints = new ProbePointCollection();
            for (int i = 0; i < 8; i++)
            {
                double a = i * Math.PI / 4;
                holePoints.Add(Probe(20 + 5 * Math.Cos(a), 15 + 5 * Math.Sin(a), 0, -Math.Cos(a), -Math.Sin(a), 0));
            }
            hole.SetProbePoints(holePoints);
            Console.WriteLine("{0}: {1} probe points, {2} compensated", hole, hole.GetNbProbePoints(), hole.GetNbCompPoints());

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
            Console.WriteLine("{0} of {1} to datum {2}, valid: {3}", position, position.Feature, datumA.DatumIdentifier, position.Check());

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
