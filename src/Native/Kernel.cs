// C# replacement of the native core (namespace GDTAnalysis): the shared fitting kernel.
//
// Least squares: singular value decomposition for point, line and plane; Levenberg-Marquardt for
// circle (in its plane), sphere, cylinder, cone, torus and ellipse, started from the nominal geometry
// when one is given, else from an algebraic fit. The other techniques minimise their own objective
// with Nelder-Mead, started from the least squares answer: minimum circumscribed (largest outward
// distance), maximum inscribed (smallest inward distance) and minimum zone (range of the distances).
// High-point fits keep the points that lie beyond the mean by a number of standard deviations. The
// shapes whose points lie at a size from a locating element (circle, sphere, cylinder, torus, closed
// slot, hexagon, notch, width) share FitSized; the minimum zone boundaries (MinimumZoneOuter/Inner)
// size the minimum zone location to its largest or smallest distance. Surfaces, curves and surfaces
// of revolution fit a motion or an axis by least squares on the points' deviations from their
// nominals; a surface's minimum deviation motion then solves linear programmes (a small simplex
// method) on the linearised deviations until its largest deviation stops falling.
using System;
using System.Collections.Generic;
using System.Linq;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Optimization;

namespace GDTAnalysis
{
    /// <summary>
    /// A point or direction in space.
    /// </summary>
    internal struct Vec3
    {
        internal double X, Y, Z;

        internal Vec3(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vec3 operator +(Vec3 a, Vec3 b) { return new Vec3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vec3 operator -(Vec3 a, Vec3 b) { return new Vec3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vec3 operator -(Vec3 a) { return new Vec3(-a.X, -a.Y, -a.Z); }
        public static Vec3 operator *(Vec3 a, double s) { return new Vec3(a.X * s, a.Y * s, a.Z * s); }
        public static Vec3 operator *(double s, Vec3 a) { return a * s; }

        internal double Dot(Vec3 b) { return X * b.X + Y * b.Y + Z * b.Z; }
        internal Vec3 Cross(Vec3 b) { return new Vec3(Y * b.Z - Z * b.Y, Z * b.X - X * b.Z, X * b.Y - Y * b.X); }
        internal double Length { get { return Math.Sqrt(Dot(this)); } }

        internal Vec3 Normalized()
        {
            double l = Length;
            return l > 0 ? this * (1.0 / l) : this;
        }

        /// <summary>
        /// A unit vector perpendicular to this one.
        /// </summary>
        internal Vec3 AnyPerpendicular()
        {
            Vec3 other = Math.Abs(X) < 0.9 ? new Vec3(1, 0, 0) : new Vec3(0, 1, 0);
            return Cross(other).Normalized();
        }
    }

    /// <summary>
    /// The objective a fit minimises.
    /// </summary>
    internal enum FitTechnique
    {
        LeastSquares,
        MinimumCircumscribed,
        MaximumInscribed,
        MinimumZone,
        /// <summary>The minimum zone location, sized to the largest distance (outer zone boundary).</summary>
        MinimumZoneOuter,
        /// <summary>The minimum zone location, sized to the smallest distance (inner zone boundary).</summary>
        MinimumZoneInner
    }

    /// <summary>
    /// The axis of a cylinder or cone, or the centre and normal of a circle, torus or ellipse.
    /// </summary>
    internal struct FitAxis
    {
        internal Vec3 Point;
        internal Vec3 Direction;
    }

    /// <summary>
    /// The stop criteria of a fit, from the configuration of the object being computed: the
    /// convergence tolerance of the minimum zone (minimum separation) search, as NelderMeadSimplex
    /// takes it (relative spread of the objective over the simplex), and the convergence tolerance
    /// of the least squares solve (on the largest component of the gradient of the sum of squares)
    /// with its iteration cap. Without one a fit uses the defaults.
    /// </summary>
    internal sealed class FitStops
    {
        internal double Zone = 1e-12;
        internal double LeastSquares = 1e-15;
        internal int Iterations = 500;

        internal static readonly FitStops Default = new FitStops();

        /// <summary>The minimum zone tolerance of a technique (the defaults for the others).</summary>
        internal double For(FitTechnique technique)
        {
            return technique == FitTechnique.MinimumZone || technique == FitTechnique.MinimumZoneOuter || technique == FitTechnique.MinimumZoneInner ? Zone : Default.Zone;
        }
    }

    internal static class FittingKernel
    {
        private const double Tiny = 1e-12;

        internal static Vec3 Centroid(IList<Vec3> pts)
        {
            Vec3 c = new Vec3();
            foreach (Vec3 p in pts)
            {
                c = c + p;
            }
            return pts.Count > 0 ? c * (1.0 / pts.Count) : c;
        }

        /// <summary>
        /// Principal directions of the points about their centroid, largest spread first, with the
        /// singular values.
        /// </summary>
        private static Vec3[] PrincipalDirections(IList<Vec3> pts, Vec3 c, out double[] spread)
        {
            Matrix<double> m = Matrix<double>.Build.Dense(pts.Count, 3);
            for (int i = 0; i < pts.Count; i++)
            {
                Vec3 d = pts[i] - c;
                m[i, 0] = d.X;
                m[i, 1] = d.Y;
                m[i, 2] = d.Z;
            }
            var svd = m.Svd(true);
            Matrix<double> vt = svd.VT;
            spread = new double[3];
            Vec3[] dirs = new Vec3[3];
            for (int k = 0; k < 3; k++)
            {
                spread[k] = k < svd.S.Count ? svd.S[k] : 0.0;
                dirs[k] = new Vec3(vt[k, 0], vt[k, 1], vt[k, 2]).Normalized();
            }
            return dirs;
        }

        /// <summary>
        /// The extents of the points along their directions of largest and of second largest spread:
        /// the length and the width they span.
        /// </summary>
        internal static void Extents(IList<Vec3> pts, out double length, out double width)
        {
            length = width = 0;
            if (pts.Count < 2)
            {
                return;
            }
            double[] spread;
            Vec3 c = Centroid(pts);
            Vec3[] dirs = PrincipalDirections(pts, c, out spread);
            length = Range(pts.Select(p => (p - c).Dot(dirs[0])).ToArray());
            width = Range(pts.Select(p => (p - c).Dot(dirs[1])).ToArray());
        }

        /// <summary>
        /// Least squares line: the centroid and the direction of largest spread. Needs two distinct
        /// points.
        /// </summary>
        internal static bool FitLine(IList<Vec3> pts, out Vec3 origin, out Vec3 direction)
        {
            origin = Centroid(pts);
            direction = new Vec3();
            if (pts.Count < 2)
            {
                return false;
            }
            double[] spread;
            Vec3[] dirs = PrincipalDirections(pts, origin, out spread);
            direction = dirs[0];
            return spread[0] > Tiny;
        }

        /// <summary>
        /// Least squares plane: the centroid and the direction of least spread. Needs three points
        /// that are not on one line.
        /// </summary>
        internal static bool FitPlane(IList<Vec3> pts, out Vec3 origin, out Vec3 normal)
        {
            origin = Centroid(pts);
            normal = new Vec3();
            if (pts.Count < 3)
            {
                return false;
            }
            double[] spread;
            Vec3[] dirs = PrincipalDirections(pts, origin, out spread);
            normal = dirs[2];
            return spread[1] > Tiny;
        }

        /// <summary>
        /// Signed distances of the points from a plane.
        /// </summary>
        internal static double[] PlaneDistances(IList<Vec3> pts, Vec3 origin, Vec3 normal)
        {
            return pts.Select(p => (p - origin).Dot(normal)).ToArray();
        }

        /// <summary>
        /// A plane fitted with the given technique. Least squares and minimum zone lie in the middle of
        /// the points; minimum circumscribed and maximum inscribed touch the outermost and innermost
        /// point along the normal.
        /// </summary>
        internal static bool FitPlane(IList<Vec3> pts, FitTechnique technique, out Vec3 origin, out Vec3 normal)
        {
            return FitPlane(pts, technique, new Vec3(), out origin, out normal);
        }

        /// <summary>
        /// Distances of the points from a line.
        /// </summary>
        internal static double[] LineDistances(IList<Vec3> pts, Vec3 origin, Vec3 direction)
        {
            return pts.Select(p => (p - origin).Cross(direction).Length).ToArray();
        }

        /// <summary>
        /// A circle in 3D: fitted in its plane (the given normal, else the least squares plane).
        /// The start is the given centre and radius, else the algebraic circle.
        /// </summary>
        internal static bool FitCircle(IList<Vec3> pts, FitTechnique technique, Vec3? normalStart, Vec3? centreStart, double? radiusStart,
            out Vec3 centre, out Vec3 normal, out double radius, FitStops stops = null)
        {
            centre = new Vec3();
            radius = 0;
            Vec3 origin;
            if (normalStart.HasValue && normalStart.Value.Length > Tiny)
            {
                normal = normalStart.Value.Normalized();
                origin = Centroid(pts);
            }
            else if (!FitPlane(pts, out origin, out normal))
            {
                return false;
            }
            if (pts.Count < 3)
            {
                return false;
            }
            Vec3 u = normal.AnyPerpendicular(), v = normal.Cross(u);
            double[] x = pts.Select(p => (p - origin).Dot(u)).ToArray();
            double[] y = pts.Select(p => (p - origin).Dot(v)).ToArray();
            double[] start;
            if (centreStart.HasValue && radiusStart.HasValue && radiusStart.Value > 0)
            {
                Vec3 c = centreStart.Value - origin;
                start = new[] { c.Dot(u), c.Dot(v), radiusStart.Value };
            }
            else if (!AlgebraicCircle(x, y, out start))
            {
                return false;
            }
            Func<double[], double[]> dist = q => x.Select((xi, i) => Math.Sqrt((xi - q[0]) * (xi - q[0]) + (y[i] - q[1]) * (y[i] - q[1]))).ToArray();
            double[] best = FitSized(dist, start, technique, out radius, stops);
            if (best == null)
            {
                return false;
            }
            centre = origin + u * best[0] + v * best[1];
            return true;
        }

        /// <summary>
        /// An arc (a circle over part of its circumference), fitted as FitCircle does, except that
        /// minimum circumscribed and maximum inscribed keep the least squares centre and take the
        /// largest or smallest distance of the points from it in the plane as the radius: a centre
        /// moved to the least enclosing or largest inscribed circle runs away on a partial arc.
        /// </summary>
        internal static bool FitArc(IList<Vec3> pts, FitTechnique technique, Vec3? normalStart, Vec3? centreStart, double? radiusStart,
            out Vec3 centre, out Vec3 normal, out double radius, FitStops stops = null)
        {
            bool sized = technique == FitTechnique.MinimumCircumscribed || technique == FitTechnique.MaximumInscribed;
            if (!FitCircle(pts, sized ? FitTechnique.LeastSquares : technique, normalStart, centreStart, radiusStart, out centre, out normal, out radius, stops))
            {
                return false;
            }
            if (sized)
            {
                Vec3 c = centre, n = normal;
                radius = SizeFor(pts.Select(p => { Vec3 w = p - c; return (w - n * w.Dot(n)).Length; }).ToArray(), technique);
            }
            return true;
        }

        /// <summary>
        /// A sphere, started from the given centre and radius, else the algebraic sphere.
        /// </summary>
        internal static bool FitSphere(IList<Vec3> pts, FitTechnique technique, Vec3? centreStart, double? radiusStart,
            out Vec3 centre, out double radius, FitStops stops = null)
        {
            centre = new Vec3();
            radius = 0;
            if (pts.Count < 4)
            {
                return false;
            }
            double[] start;
            if (centreStart.HasValue && radiusStart.HasValue && radiusStart.Value > 0)
            {
                start = new[] { centreStart.Value.X, centreStart.Value.Y, centreStart.Value.Z, radiusStart.Value };
            }
            else if (!AlgebraicSphere(pts, out start))
            {
                return false;
            }
            Func<double[], double[]> dist = q => pts.Select(p => (p - new Vec3(q[0], q[1], q[2])).Length).ToArray();
            double[] best = FitSized(dist, start, technique, out radius, stops);
            if (best == null)
            {
                return false;
            }
            centre = new Vec3(best[0], best[1], best[2]);
            return true;
        }

        /// <summary>
        /// A cylinder, started from the given axis and radius, else from the points' direction of
        /// largest spread through their centroid. The axis point returned is the foot of the
        /// centroid of the points.
        /// </summary>
        internal static bool FitCylinder(IList<Vec3> pts, FitTechnique technique, FitAxis? axisStart, double? radiusStart,
            out FitAxis axis, out double radius, FitStops stops = null)
        {
            axis = new FitAxis();
            radius = 0;
            if (pts.Count < 5)
            {
                return false;
            }
            // Without a start, each principal direction of the points through their centroid is tried
            // as the axis (a short cylinder spreads most across its axis); the fit with the smallest
            // residual wins.
            List<FitAxis> starts = AxisStarts(pts, axisStart);
            double bestResidual = double.MaxValue;
            foreach (FitAxis a0 in starts)
            {
                Func<double[], FitAxis> axisOf = Tilted(a0);
                Func<double[], double[]> dist = q => { FitAxis ax = axisOf(q); return LineDistances(pts, ax.Point, ax.Direction); };
                double r0 = radiusStart.HasValue && radiusStart.Value > 0 ? radiusStart.Value : dist(new double[4]).Average();
                double size;
                double[] found = FitSized(dist, new double[] { 0, 0, 0, 0, r0 }, technique, out size, stops);
                double residual = found == null ? double.MaxValue : dist(found).Sum(d => (d - size) * (d - size));
                if (residual < bestResidual)
                {
                    bestResidual = residual;
                    axis = AtCentroid(axisOf(found), pts);
                    radius = size;
                }
            }
            return bestResidual < double.MaxValue;
        }

        /// <summary>
        /// A cone: axis point and direction, radius at that point and half angle. Started from the
        /// given values, else from the cylinder start with a small angle. The apex is
        /// point - direction * radius / tan(halfAngle).
        /// </summary>
        internal static bool FitCone(IList<Vec3> pts, FitTechnique technique, FitAxis? axisStart, double? radiusStart, double? halfAngleStart,
            out FitAxis axis, out double radius, out double halfAngle, FitStops stops = null)
        {
            axis = new FitAxis();
            radius = 0;
            halfAngle = 0;
            if (pts.Count < 6)
            {
                return false;
            }
            // Without a start, each principal direction of the points through their centroid is tried
            // as the axis, with the radius and angle of the line of radial distance over station; the
            // least squares cone with the smallest residual wins.
            List<FitAxis> starts = AxisStarts(pts, axisStart);
            double[] p = null;
            Func<double[], FitAxis> axisOf = null;
            Func<double[], double, double[]> dist = null;
            double best = double.MaxValue;
            foreach (FitAxis a0 in starts)
            {
                Func<double[], FitAxis> ax = Tilted(a0);
                // Radial distance at each point's station, less the cone's growth along the axis.
                Func<double[], double, double[]> di = (q, angle) =>
                {
                    FitAxis fa = ax(q);
                    return pts.Select(pt => (pt - fa.Point).Cross(fa.Direction).Length - (pt - fa.Point).Dot(fa.Direction) * Math.Tan(angle)).ToArray();
                };
                double t0, r0;
                if (axisStart.HasValue && axisStart.Value.Direction.Length > Tiny)
                {
                    t0 = halfAngleStart.HasValue ? halfAngleStart.Value : 0.1;
                    r0 = radiusStart.HasValue && radiusStart.Value > 0 ? radiusStart.Value : di(new double[4], t0).Average();
                }
                else
                {
                    double[] st = pts.Select(pt => (pt - a0.Point).Dot(a0.Direction)).ToArray();
                    double[] rho = LineDistances(pts, a0.Point, a0.Direction);
                    double ms = st.Average(), mr = rho.Average(), vs = st.Sum(x => (x - ms) * (x - ms));
                    double slope = vs > Tiny ? st.Select((x, i) => (x - ms) * (rho[i] - mr)).Sum() / vs : 0;
                    t0 = Math.Atan(slope);
                    r0 = mr - slope * ms;
                }
                Func<double[], double[]> re = q => di(q, q[5]).Select(d => (d - q[4]) * Math.Cos(q[5])).ToArray();
                double[] found = LeastSquares(re, new double[] { 0, 0, 0, 0, r0, t0 });
                double ssr = found == null ? double.MaxValue : re(found).Sum(d => d * d);
                if (ssr < best)
                {
                    best = ssr;
                    p = found;
                    axisOf = ax;
                    dist = di;
                }
            }
            if (p == null)
            {
                return false;
            }
            halfAngle = p[5];
            double[] loc = p;
            if (technique != FitTechnique.LeastSquares)
            {
                double angle = p[5];
                Func<double[], double, double[]> di = dist;
                loc = Minimize(q => Objective(di(q, angle), technique), p.Take(4).ToArray(), 1e-3, (stops ?? FitStops.Default).For(technique));
                p[4] = SizeFor(di(loc, angle), technique);
            }
            axis = axisOf(loc);
            radius = p[4];
            if (halfAngle < 0)
            {
                halfAngle = -halfAngle;
                axis.Direction = -axis.Direction;
            }
            return true;
        }

        /// <summary>
        /// A torus: centre, normal of its mid plane, major radius (centre to tube centre) and minor
        /// radius (tube), started from the given values, else from the least squares plane and circle.
        /// </summary>
        internal static bool FitTorus(IList<Vec3> pts, FitAxis? axisStart, double? majorStart, double? minorStart,
            out FitAxis axis, out double major, out double minor)
        {
            return FitTorus(pts, FitTechnique.LeastSquares, axisStart, majorStart, minorStart, out axis, out major, out minor);
        }

        /// <summary>
        /// Distance of p from the centre circle of a torus.
        /// </summary>
        internal static double TorusTube(Vec3 p, FitAxis axis, double major)
        {
            Vec3 w = p - axis.Point;
            double z = w.Dot(axis.Direction);
            double rho = (w - axis.Direction * z).Length;
            return Math.Sqrt((rho - major) * (rho - major) + z * z);
        }

        /// <summary>
        /// An ellipse in its plane (the given normal, else the least squares plane): centre, major axis
        /// direction and the two semi-axes, started from the given values, else from the least squares
        /// circle and the points' direction of largest spread. The residual of a point is its distance
        /// from the centre less the ellipse's radius in that direction.
        /// </summary>
        internal static bool FitEllipse(IList<Vec3> pts, Vec3? normalStart, Vec3? centreStart, Vec3? majorStart, double? aStart, double? bStart,
            out Vec3 centre, out Vec3 normal, out Vec3 majorAxis, out double a, out double b)
        {
            centre = majorAxis = normal = new Vec3();
            a = b = 0;
            double r;
            if (pts.Count < 5 || !FitCircle(pts, FitTechnique.LeastSquares, normalStart, null, null, out centre, out normal, out r))
            {
                return false;
            }
            Vec3 origin = centreStart ?? centre, n = normal;
            Vec3 u = majorStart.HasValue && majorStart.Value.Length > Tiny ? (majorStart.Value - n * majorStart.Value.Dot(n)).Normalized() : n.AnyPerpendicular();
            if (!majorStart.HasValue)
            {
                double[] spread;
                Vec3 d = PrincipalDirections(pts, Centroid(pts), out spread)[0];
                u = (d - n * d.Dot(n)).Normalized();
            }
            Vec3 v = n.Cross(u);
            double[] x = pts.Select(p => (p - origin).Dot(u)).ToArray();
            double[] y = pts.Select(p => (p - origin).Dot(v)).ToArray();
            double a0 = aStart ?? x.Max(Math.Abs), b0 = bStart ?? y.Max(Math.Abs);
            double[] best = LeastSquares(q =>
            {
                double c = Math.Cos(q[2]), s = Math.Sin(q[2]);
                return x.Select((xi, i) =>
                {
                    double dx = xi - q[0], dy = y[i] - q[1];
                    double xe = dx * c + dy * s, ye = -dx * s + dy * c, rho = Math.Sqrt(xe * xe + ye * ye);
                    if (rho < Tiny)
                    {
                        return -Math.Min(Math.Abs(q[3]), Math.Abs(q[4]));
                    }
                    double ct = xe / rho, st = ye / rho;
                    return rho - q[3] * q[4] / Math.Sqrt(q[4] * q[4] * ct * ct + q[3] * q[3] * st * st);
                }).ToArray();
            }, new double[] { 0, 0, 0, a0, b0 });
            if (best == null)
            {
                return false;
            }
            double cs = Math.Cos(best[2]), sn = Math.Sin(best[2]);
            centre = origin + u * best[0] + v * best[1];
            majorAxis = (u * cs + v * sn).Normalized();
            a = Math.Abs(best[3]);
            b = Math.Abs(best[4]);
            if (b > a)
            {
                double t = a;
                a = b;
                b = t;
                majorAxis = n.Cross(majorAxis);
            }
            return true;
        }

        /// <summary>
        /// Indexes of the points whose residual lies beyond the mean by the given number of standard
        /// deviations (towards the positive side): the high points.
        /// </summary>
        internal static int[] HighPoints(double[] residuals, double deviations)
        {
            double mean = residuals.Average();
            double sd = Math.Sqrt(residuals.Average(r => (r - mean) * (r - mean)));
            return Enumerable.Range(0, residuals.Length).Where(i => residuals[i] >= mean + deviations * sd).ToArray();
        }

        /// <summary>
        /// Levenberg-Marquardt least squares of the residual function, started at p0. Returns null when
        /// the solver fails.
        /// </summary>
        internal static double[] LeastSquares(Func<double[], double[]> residuals, double[] p0, FitStops stops = null)
        {
            stops = stops ?? FitStops.Default;
            int n = residuals(p0).Length;
            if (n < p0.Length)
            {
                return null;
            }
            Vector<double> index = Vector<double>.Build.Dense(n, i => i);
            Vector<double> zero = Vector<double>.Build.Dense(n);
            IObjectiveModel model = ObjectiveFunction.NonlinearModel((p, xs) => Vector<double>.Build.DenseOfArray(residuals(p.ToArray())), index, zero);
            try
            {
                NonlinearMinimizationResult result = new LevenbergMarquardtMinimizer(1e-3, stops.LeastSquares, 1e-15, 1e-15, stops.Iterations).FindMinimum(model, Vector<double>.Build.DenseOfArray(p0));
                double[] best = result.MinimizingPoint.ToArray();
                return best.All(d => !double.IsNaN(d) && !double.IsInfinity(d)) ? best : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Nelder-Mead minimum of an objective, started at q0 with steps of the given size, until the
        /// relative spread of the objective over the simplex is below tolerance.
        /// </summary>
        internal static double[] Minimize(Func<double[], double> objective, double[] q0, double step, double tolerance = 1e-12)
        {
            if (q0.Length == 0)
            {
                return q0;
            }
            IObjectiveFunction f = ObjectiveFunction.Value(q => objective(q.ToArray()));
            Vector<double> start = Vector<double>.Build.DenseOfArray(q0);
            Vector<double> steps = Vector<double>.Build.Dense(q0.Length, step);
            try
            {
                return NelderMeadSimplex.Minimum(f, start, steps, tolerance, 5000).MinimizingPoint.ToArray();
            }
            catch (MaximumIterationsException)
            {
                return q0;
            }
        }

        /// <summary>
        /// Fits a shape whose points lie at a size (radius) from its locating element: dist(q) gives
        /// each point's distance from the element located by q. The least squares fit solves q and
        /// the size together; the other techniques then move the element to minimise their objective
        /// and take the size from it. Returns q (without the size), or null when the fit fails.
        /// </summary>
        internal static double[] FitSized(Func<double[], double[]> dist, double[] start, FitTechnique technique, out double size, FitStops stops = null)
        {
            size = 0;
            int m = start.Length - 1;
            stops = stops ?? FitStops.Default;
            double[] p = LeastSquares(q => dist(q).Select(d => d - q[m]).ToArray(), start, stops);
            if (p == null)
            {
                return null;
            }
            double[] loc = p.Take(m).ToArray();
            size = Math.Abs(p[m]);
            if (technique != FitTechnique.LeastSquares)
            {
                double scale = Math.Max(size, 1.0) * 1e-3;
                loc = Minimize(q => Objective(dist(q), technique), loc, scale, stops.For(technique));
                size = SizeFor(dist(loc), technique);
            }
            return loc;
        }

        private static double Objective(double[] d, FitTechnique technique)
        {
            switch (technique)
            {
                case FitTechnique.MinimumCircumscribed:
                    return d.Max();
                case FitTechnique.MaximumInscribed:
                    return -d.Min();
                default:
                    return Range(d);
            }
        }

        private static double SizeFor(double[] d, FitTechnique technique)
        {
            switch (technique)
            {
                case FitTechnique.MinimumCircumscribed:
                    return d.Max();
                case FitTechnique.MaximumInscribed:
                    return d.Min();
                case FitTechnique.MinimumZone:
                    return (d.Max() + d.Min()) / 2;
                case FitTechnique.MinimumZoneOuter:
                    return d.Max();
                case FitTechnique.MinimumZoneInner:
                    return d.Min();
                default:
                    return d.Average();
            }
        }

        internal static double Range(double[] d)
        {
            return d.Length == 0 ? 0 : d.Max() - d.Min();
        }

        /// <summary>
        /// The start axes of a cylinder or cone: the given axis, else each principal direction of the
        /// points through their centroid.
        /// </summary>
        private static List<FitAxis> AxisStarts(IList<Vec3> pts, FitAxis? axisStart)
        {
            if (axisStart.HasValue && axisStart.Value.Direction.Length > Tiny)
            {
                return new List<FitAxis> { new FitAxis { Point = axisStart.Value.Point, Direction = axisStart.Value.Direction.Normalized() } };
            }
            double[] spread;
            Vec3 c = Centroid(pts);
            return PrincipalDirections(pts, c, out spread).Select(d => new FitAxis { Point = c, Direction = d }).ToList();
        }

        /// <summary>
        /// The axis a0 tilted by q[0], q[1] and moved across by q[2], q[3], along u =
        /// a0.Direction.AnyPerpendicular() and v = a0.Direction x u.
        /// </summary>
        private static Func<double[], FitAxis> Tilted(FitAxis a0)
        {
            Vec3 u = a0.Direction.AnyPerpendicular(), v = a0.Direction.Cross(u);
            return q => new FitAxis { Point = a0.Point + u * q[2] + v * q[3], Direction = (a0.Direction + u * q[0] + v * q[1]).Normalized() };
        }

        /// <summary>
        /// The same axis, with its point moved to the foot of the points' centroid.
        /// </summary>
        private static FitAxis AtCentroid(FitAxis axis, IList<Vec3> pts)
        {
            Vec3 c = Centroid(pts);
            return new FitAxis { Point = axis.Point + axis.Direction * (c - axis.Point).Dot(axis.Direction), Direction = axis.Direction };
        }

        /// <summary>
        /// A plane fitted with the given technique whose normal points to the side of outward (when
        /// outward is not zero): the outer boundary techniques then lie on that side of the points.
        /// Every technique but least squares tilts the plane to the least range of the distances.
        /// </summary>
        internal static bool FitPlane(IList<Vec3> pts, FitTechnique technique, Vec3 outward, out Vec3 origin, out Vec3 normal, FitStops stops = null)
        {
            if (!FitPlane(pts, out origin, out normal))
            {
                return false;
            }
            if (normal.Dot(outward) < 0)
            {
                normal = -normal;
            }
            if (technique == FitTechnique.LeastSquares)
            {
                return true;
            }
            Vec3 o = origin, n0 = normal, u = n0.AnyPerpendicular(), v = n0.Cross(u);
            Func<double[], Vec3> tilt = q => (n0 + u * q[0] + v * q[1]).Normalized();
            double[] best = Minimize(q => Range(PlaneDistances(pts, o, tilt(q))), new double[2], 1e-3, (stops ?? FitStops.Default).For(FitTechnique.MinimumZone));
            normal = tilt(best);
            origin = o + normal * SizeFor(PlaneDistances(pts, o, normal), technique);
            return true;
        }

        /// <summary>
        /// The tangent element on the high side of the points: q tilts the element and heights(q)
        /// gives the points' heights above it; the element touches the highest point and q minimises
        /// the sum (or, squared, the sum of squares) of the gaps between the element and the points.
        /// Returns q, started at zero (the least squares element).
        /// </summary>
        internal static double[] FitTangent(Func<double[], double[]> heights, int dims, bool squared)
        {
            return Minimize(q =>
            {
                double[] h = heights(q);
                double top = h.Max();
                return h.Sum(d => squared ? (top - d) * (top - d) : top - d);
            }, new double[dims], 1e-3);
        }

        /// <summary>
        /// Coordinates of the points in the plane through origin with the given normal, along the
        /// in-plane axes u and v (u = normal.AnyPerpendicular(), v = normal x u).
        /// </summary>
        internal static void PlaneCoordinates(IList<Vec3> pts, Vec3 origin, Vec3 normal, out Vec3 u, out Vec3 v, out double[] x, out double[] y)
        {
            Vec3 uu = normal.AnyPerpendicular(), vv = normal.Cross(uu);
            x = pts.Select(p => (p - origin).Dot(uu)).ToArray();
            y = pts.Select(p => (p - origin).Dot(vv)).ToArray();
            u = uu;
            v = vv;
        }

        /// <summary>
        /// A torus fitted with the given technique: the least squares torus, started from the given
        /// values, else from the least squares plane and circle; then for the other techniques the
        /// centre circle moved to minimise the objective and the tube radius taken from it.
        /// </summary>
        internal static bool FitTorus(IList<Vec3> pts, FitTechnique technique, FitAxis? axisStart, double? majorStart, double? minorStart,
            out FitAxis axis, out double major, out double minor, FitStops stops = null)
        {
            axis = new FitAxis();
            major = minor = 0;
            if (pts.Count < 7)
            {
                return false;
            }
            FitAxis a0;
            double R0, r0;
            if (axisStart.HasValue && axisStart.Value.Direction.Length > Tiny && majorStart.HasValue && majorStart.Value > 0 && minorStart.HasValue && minorStart.Value > 0)
            {
                a0 = new FitAxis { Point = axisStart.Value.Point, Direction = axisStart.Value.Direction.Normalized() };
                R0 = majorStart.Value;
                r0 = minorStart.Value;
            }
            else
            {
                Vec3 c, n;
                double rc;
                if (!FitCircle(pts, FitTechnique.LeastSquares, null, null, null, out c, out n, out rc))
                {
                    return false;
                }
                a0 = new FitAxis { Point = c, Direction = n };
                R0 = rc;
                r0 = Math.Sqrt(pts.Select(p => TorusTube(p, a0, R0)).Average(d => d * d));
            }
            Vec3 u = a0.Direction.AnyPerpendicular(), v = a0.Direction.Cross(u);
            Func<double[], FitAxis> axisOf = q => new FitAxis { Point = a0.Point + u * q[2] + v * q[3] + a0.Direction * q[4], Direction = (a0.Direction + u * q[0] + v * q[1]).Normalized() };
            double[] best = FitSized(q => pts.Select(p => TorusTube(p, axisOf(q), q[5])).ToArray(), new double[] { 0, 0, 0, 0, 0, R0, r0 }, technique, out minor, stops);
            if (best == null)
            {
                return false;
            }
            axis = axisOf(best);
            major = best[5];
            return major > Tiny && minor > Tiny;
        }

        /// <summary>
        /// An ellipse fitted with the given technique: the least squares ellipse (see FitEllipse);
        /// the other techniques move its centre and turn it in its plane to minimise their objective
        /// on the radial residuals, then offset both semi-axes by the matching amount.
        /// </summary>
        internal static bool FitEllipse(IList<Vec3> pts, FitTechnique technique, Vec3? normalStart, Vec3? centreStart, Vec3? majorStart, double? aStart, double? bStart,
            out Vec3 centre, out Vec3 normal, out Vec3 majorAxis, out double a, out double b, FitStops stops = null)
        {
            if (!FitEllipse(pts, normalStart, centreStart, majorStart, aStart, bStart, out centre, out normal, out majorAxis, out a, out b))
            {
                return false;
            }
            if (technique == FitTechnique.LeastSquares)
            {
                return true;
            }
            Vec3 c0 = centre, n = normal, u = majorAxis, v = n.Cross(u);
            double[] x = pts.Select(p => (p - c0).Dot(u)).ToArray();
            double[] y = pts.Select(p => (p - c0).Dot(v)).ToArray();
            double sa = a, sb = b;
            Func<double[], double[]> res = q =>
            {
                double c = Math.Cos(q[2]), s = Math.Sin(q[2]);
                return x.Select((xi, i) =>
                {
                    double dx = xi - q[0], dy = y[i] - q[1];
                    return EllipseResidual(dx * c + dy * s, -dx * s + dy * c, sa, sb);
                }).ToArray();
            };
            double[] best = Minimize(q => Objective(res(q), technique), new double[3], Math.Max(sb, 1.0) * 1e-3, (stops ?? FitStops.Default).For(technique));
            double delta = SizeFor(res(best), technique);
            centre = c0 + u * best[0] + v * best[1];
            majorAxis = (u * Math.Cos(best[2]) + v * Math.Sin(best[2])).Normalized();
            a = sa + delta;
            b = sb + delta;
            return a > Tiny && b > Tiny;
        }

        /// <summary>
        /// Distance of (xe, ye) from the centre of an ellipse with semi-axes a (along x) and b, less
        /// the ellipse's radius in that direction.
        /// </summary>
        internal static double EllipseResidual(double xe, double ye, double a, double b)
        {
            double rho = Math.Sqrt(xe * xe + ye * ye);
            if (rho < Tiny)
            {
                return -Math.Min(Math.Abs(a), Math.Abs(b));
            }
            double ct = xe / rho, st = ye / rho;
            return rho - a * b / Math.Sqrt(b * b * ct * ct + a * a * st * st);
        }

        /// <summary>
        /// A closed slot in its plane, from the points' plane coordinates: slot = centre x, y, angle
        /// of the long axis, e and the half width w. Round ends: the points lie at w from the segment
        /// of half length e along the long axis (e = length / 2 - w). Square ends: the rectangle of
        /// half length e + w and half width w. Started from start, else from the points' extents
        /// along their direction of largest spread. The other techniques keep the least squares e
        /// and move the slot to minimise their objective, then take w from it.
        /// </summary>
        internal static bool FitClosedSlot2D(double[] x, double[] y, bool round, FitTechnique technique, double[] start, out double[] slot, FitStops stops = null)
        {
            slot = null;
            if (x.Length < 5)
            {
                return false;
            }
            double[] s0 = start ?? ExtentStart(x, y, true);
            if (s0 == null)
            {
                return false;
            }
            double size;
            double[] loc = FitSized(q => ClosedSlotDistances(x, y, round, q), new[] { s0[0], s0[1], s0[2], s0[3], s0[4] }, FitTechnique.LeastSquares, out size);
            if (loc != null && technique != FitTechnique.LeastSquares)
            {
                double e = loc[3];
                double[] moved = FitSized(q => ClosedSlotDistances(x, y, round, new[] { q[0], q[1], q[2], e }), new[] { loc[0], loc[1], loc[2], size }, technique, out size, stops);
                loc = moved == null ? null : new[] { moved[0], moved[1], moved[2], e };
            }
            if (loc == null || size <= Tiny)
            {
                return false;
            }
            slot = new[] { loc[0], loc[1], loc[2], Math.Max(loc[3], 0.0), size };
            return true;
        }

        /// <summary>
        /// Distances of plane points from the middle element of a closed slot (x, y, angle, e): the
        /// segment of half length e (round ends) or the rectangle core (square ends).
        /// </summary>
        internal static double[] ClosedSlotDistances(double[] x, double[] y, bool round, double[] q)
        {
            double c = Math.Cos(q[2]), s = Math.Sin(q[2]);
            return x.Select((xi, i) =>
            {
                double dx = xi - q[0], dy = y[i] - q[1];
                double xl = Math.Abs(dx * c + dy * s) - q[3], yl = Math.Abs(-dx * s + dy * c);
                return round ? Math.Sqrt(Math.Max(xl, 0) * Math.Max(xl, 0) + yl * yl) : Math.Max(yl, xl);
            }).ToArray();
        }

        /// <summary>
        /// Start of a slot: centre x, y in the middle of the extents along the direction of largest
        /// spread (angle), half extent across (w) and half extent along less w (e).
        /// </summary>
        private static double[] ExtentStart(double[] x, double[] y, bool centred)
        {
            double mx = x.Average(), my = y.Average(), sxx = 0, sxy = 0, syy = 0;
            for (int i = 0; i < x.Length; i++)
            {
                sxx += (x[i] - mx) * (x[i] - mx);
                sxy += (x[i] - mx) * (y[i] - my);
                syy += (y[i] - my) * (y[i] - my);
            }
            double theta = 0.5 * Math.Atan2(2 * sxy, sxx - syy), c = Math.Cos(theta), s = Math.Sin(theta);
            double[] xl = x.Select((xi, i) => (xi - mx) * c + (y[i] - my) * s).ToArray();
            double[] yl = x.Select((xi, i) => -(xi - mx) * s + (y[i] - my) * c).ToArray();
            double w = (yl.Max() - yl.Min()) / 2, e = Math.Max((xl.Max() - xl.Min()) / 2 - w, 0.0);
            if (w <= Tiny)
            {
                return null;
            }
            double xm = centred ? (xl.Max() + xl.Min()) / 2 : 0, ym = (yl.Max() + yl.Min()) / 2;
            return new[] { mx + xm * c - ym * s, my + xm * s + ym * c, theta, e, w };
        }

        /// <summary>
        /// A regular hexagon in its plane, from the points' plane coordinates: hexagon = centre x, y,
        /// angle of the normal of one flat, and the apothem (half the distance across flats). The
        /// distance of a point is its largest distance along the six flat normals. Started from start
        /// (x, y, angle, apothem), else from the centroid and the best of a sweep of angles.
        /// </summary>
        internal static bool FitHexagon2D(double[] x, double[] y, FitTechnique technique, double[] start, out double[] hexagon, FitStops stops = null)
        {
            hexagon = null;
            if (x.Length < 4)
            {
                return false;
            }
            Func<double[], double[]> dist = q => HexagonDistances(x, y, q);
            double[] s0 = start;
            if (s0 == null)
            {
                double cx = x.Average(), cy = y.Average(), spread = double.MaxValue;
                s0 = new double[4];
                for (int k = 0; k < 60; k++)
                {
                    double[] d = dist(new[] { cx, cy, k * Math.PI / 180 });
                    double mean = d.Average(), sd = d.Sum(di => (di - mean) * (di - mean));
                    if (sd < spread)
                    {
                        spread = sd;
                        s0 = new[] { cx, cy, k * Math.PI / 180, mean };
                    }
                }
            }
            double size;
            double[] loc = FitSized(dist, new[] { s0[0], s0[1], s0[2], s0[3] }, technique, out size, stops);
            if (loc == null || size <= Tiny)
            {
                return false;
            }
            hexagon = new[] { loc[0], loc[1], loc[2], size };
            return true;
        }

        /// <summary>
        /// Largest distance of each plane point from the hexagon centre (x, y) along the six flat
        /// normals (the first at the given angle).
        /// </summary>
        internal static double[] HexagonDistances(double[] x, double[] y, double[] q)
        {
            return x.Select((xi, i) =>
            {
                double best = double.MinValue;
                for (int k = 0; k < 6; k++)
                {
                    double t = q[2] + k * Math.PI / 3;
                    best = Math.Max(best, (xi - q[0]) * Math.Cos(t) + (y[i] - q[1]) * Math.Sin(t));
                }
                return best;
            }).ToArray();
        }

        /// <summary>
        /// Distances of plane points from the middle element of a notch (x, y of the closed end
        /// centre, angle towards the open side): the half line (round end) or the square core.
        /// </summary>
        internal static double[] NotchDistances(double[] x, double[] y, bool round, double[] q)
        {
            double c = Math.Cos(q[2]), s = Math.Sin(q[2]);
            return x.Select((xi, i) =>
            {
                double dx = xi - q[0], dy = y[i] - q[1];
                double xl = dx * c + dy * s, yl = Math.Abs(-dx * s + dy * c);
                return round ? (xl >= 0 ? yl : Math.Sqrt(xl * xl + yl * yl)) : Math.Max(yl, -xl);
            }).ToArray();
        }

        /// <summary>
        /// A notch (a slot closed at one end) in its plane, from the points' plane coordinates: notch =
        /// x, y of the centre of the closed end, angle of the direction from the closed end towards
        /// the open side, and the half width w. Round end: a half circle of radius w about the centre;
        /// square end: a line w behind the centre. Started from start, else from the points'
        /// extents along theta (the orientation must be known).
        /// </summary>
        internal static bool FitNotch2D(double[] x, double[] y, bool round, FitTechnique technique, double theta, double[] start, out double[] notch)
        {
            notch = null;
            if (x.Length < 4)
            {
                return false;
            }
            double[] s0 = start;
            if (s0 == null)
            {
                double c = Math.Cos(theta), s = Math.Sin(theta);
                double[] xl = x.Select((xi, i) => xi * c + y[i] * s).ToArray();
                double[] yl = x.Select((xi, i) => -xi * s + y[i] * c).ToArray();
                double w = (yl.Max() - yl.Min()) / 2, xm = xl.Min() + w, ym = (yl.Max() + yl.Min()) / 2;
                if (w <= Tiny)
                {
                    return false;
                }
                s0 = new[] { xm * c - ym * s, xm * s + ym * c, theta, w };
            }
            double size;
            double[] loc = FitSized(q => NotchDistances(x, y, round, q), new[] { s0[0], s0[1], s0[2], s0[3] }, technique, out size);
            if (loc == null || size <= Tiny)
            {
                return false;
            }
            notch = new[] { loc[0], loc[1], loc[2], size };
            return true;
        }

        /// <summary>
        /// A width: two parallel planes at half from the mid plane (origin, normal). Started from the
        /// given normal through the points' centroid. With inPlaneAxis the normal only turns about
        /// that axis (a width measured in one section).
        /// </summary>
        internal static bool FitWidth(IList<Vec3> pts, FitTechnique technique, Vec3 normalStart, Vec3? inPlaneAxis,
            out Vec3 origin, out Vec3 normal, out double half)
        {
            origin = normal = new Vec3();
            half = 0;
            bool section = inPlaneAxis.HasValue && inPlaneAxis.Value.Length > Tiny;
            if (pts.Count < (section ? 3 : 4) || normalStart.Length <= Tiny)
            {
                return false;
            }
            Vec3 o = Centroid(pts), n0 = normalStart.Normalized();
            Vec3 u, v;
            if (section)
            {
                Vec3 axis = inPlaneAxis.Value.Normalized();
                n0 = (n0 - axis * n0.Dot(axis)).Normalized();
                u = axis.Cross(n0);
                v = new Vec3();
            }
            else
            {
                u = n0.AnyPerpendicular();
                v = n0.Cross(u);
            }
            int m = section ? 1 : 2;
            Func<double[], Vec3> normalOf = q => section ? (n0 * Math.Cos(q[0]) + u * Math.Sin(q[0])) : (n0 + u * q[0] + v * q[1]).Normalized();
            Func<double[], double[]> dist = q =>
            {
                Vec3 n = normalOf(q), c = o + n * q[m];
                return pts.Select(p => Math.Abs((p - c).Dot(n))).ToArray();
            };
            double h0 = pts.Average(p => Math.Abs((p - o).Dot(n0)));
            double[] start = new double[m + 2];
            start[m + 1] = h0;
            double[] loc = FitSized(dist, start, technique, out half);
            if (loc == null || half <= Tiny)
            {
                return false;
            }
            normal = normalOf(loc);
            origin = o + normal * loc[m];
            return true;
        }

        /// <summary>
        /// The rigid transform that moves the nominal points onto the actual points along their
        /// nominal normals: the residual of a point is (actual - T(nominal)) . R(nominal normal).
        /// The motion is expressed in a frame (12 numbers: the rows of its axes, then its origin):
        /// translations tx, ty, tz along its axes and rotations rx, ry, rz about them; free says which
        /// of the six move. Least squares (Levenberg-Marquardt), or with minimax the largest absolute
        /// residual minimised (MinimaxResiduals from the least squares answer, the rotations measured
        /// by the nominal points' largest lever arm about the frame origin). rotation is row by row;
        /// a point moves to rotation * p + translation.
        /// </summary>
        internal static bool FitRigid(IList<Vec3> act, IList<Vec3> nom, IList<Vec3> nomNormals, bool[] free, double[] frame, bool minimax,
            out double[] rotation, out Vec3 translation, out double[] residuals)
        {
            rotation = null;
            translation = new Vec3();
            residuals = null;
            int[] index = Enumerable.Range(0, 6).Where(k => free[k]).ToArray();
            if (act.Count < Math.Max(index.Length, 1) || act.Count != nom.Count || act.Count != nomNormals.Count)
            {
                return false;
            }
            Vec3 fx = new Vec3(frame[0], frame[1], frame[2]).Normalized(), fy = new Vec3(frame[3], frame[4], frame[5]).Normalized();
            Vec3 fz = new Vec3(frame[6], frame[7], frame[8]).Normalized(), fo = new Vec3(frame[9], frame[10], frame[11]);
            Vec3[] axes = { fx, fy, fz };
            Func<double[], double[]> full = q =>
            {
                double[] p = new double[6];
                for (int k = 0; k < index.Length; k++)
                {
                    p[index[k]] = q[k];
                }
                return p;
            };
            // Rotation about the frame axes (x, then y, then z), as a function on vectors.
            Func<double[], Func<Vec3, Vec3>> rotOf = p => w =>
            {
                for (int k = 0; k < 3; k++)
                {
                    w = Rotate(w, axes[k], p[3 + k]);
                }
                return w;
            };
            Func<double[], double[]> res = q =>
            {
                double[] p = full(q);
                Func<Vec3, Vec3> rot = rotOf(p);
                Vec3 t = fx * p[0] + fy * p[1] + fz * p[2];
                return act.Select((a, i) => (a - (fo + rot(nom[i] - fo) + t)).Dot(rot(nomNormals[i]))).ToArray();
            };
            double[] best = index.Length == 0 ? new double[0] : LeastSquares(res, new double[index.Length]);
            if (best == null)
            {
                return false;
            }
            if (minimax && index.Length > 0)
            {
                double lever = Math.Max(1, nom.Max(n => (n - fo).Length));
                best = MinimaxResiduals(res, best, index.Select(k => k < 3 ? 1 : lever).ToArray());
            }
            double[] pf = full(best);
            Func<Vec3, Vec3> rf = rotOf(pf);
            Vec3 cx = rf(new Vec3(1, 0, 0)), cy = rf(new Vec3(0, 1, 0)), cz = rf(new Vec3(0, 0, 1));
            rotation = new[] { cx.X, cy.X, cz.X, cx.Y, cy.Y, cz.Y, cx.Z, cy.Z, cz.Z };
            translation = fo - rf(fo) + fx * pf[0] + fy * pf[1] + fz * pf[2];
            residuals = res(best);
            return true;
        }

        /// <summary>
        /// The parameters from q0 with the least largest absolute residual. Each round minimises the
        /// largest linearised residual |r + J d| over steps d within a trust region (a linear
        /// programme), takes the step when the true largest residual falls (widening the region when
        /// the step gained at least half its prediction) and otherwise narrows the region, until a
        /// step can gain nothing. unit[k] is what one of parameter k moves the residuals by (about),
        /// so that the steps of different kinds compare.
        /// </summary>
        internal static double[] MinimaxResiduals(Func<double[], double[]> residuals, double[] q0, double[] unit)
        {
            int n = q0.Length;
            double[] q = (double[])q0.Clone(), r = residuals(q);
            double f = r.Max(v => Math.Abs(v)), radius = f;
            for (int round = 0; round < 200 && radius > f * 1e-10; round++)
            {
                // Central differences per unit step: jac[k][i] = d r_i / d (q_k unit_k).
                const double h = 1e-4;
                double[][] jac = new double[n][];
                for (int k = 0; k < n; k++)
                {
                    double[] qp = (double[])q.Clone(), qm = (double[])q.Clone();
                    qp[k] += h / unit[k];
                    qm[k] -= h / unit[k];
                    double[] rp = residuals(qp), rm = residuals(qm);
                    jac[k] = rp.Select((v, i) => (v - rm[i]) / (2 * h)).ToArray();
                }
                // max s over x = (d+, d-, s) >= 0: +-(r_i + J_i (d+ - d-)) + s <= f, d+-_k <= radius.
                int m = r.Length;
                double[,] a = new double[2 * m + 2 * n, 2 * n + 1];
                double[] b = new double[2 * m + 2 * n], c = new double[2 * n + 1];
                for (int i = 0; i < m; i++)
                {
                    for (int k = 0; k < n; k++)
                    {
                        a[2 * i, k] = a[2 * i + 1, n + k] = jac[k][i];
                        a[2 * i, n + k] = a[2 * i + 1, k] = -jac[k][i];
                    }
                    a[2 * i, 2 * n] = a[2 * i + 1, 2 * n] = 1;
                    b[2 * i] = f - r[i];
                    b[2 * i + 1] = f + r[i];
                }
                for (int k = 0; k < 2 * n; k++)
                {
                    a[2 * m + k, k] = 1;
                    b[2 * m + k] = radius;
                }
                c[2 * n] = 1;
                double[] x = SimplexMax(a, b, c);
                if (x == null)
                {
                    break;
                }
                double[] d = Enumerable.Range(0, n).Select(k => x[k] - x[n + k]).ToArray();
                double predicted = r.Select((v, i) => Math.Abs(v + Enumerable.Range(0, n).Sum(k => jac[k][i] * d[k]))).Max();
                if (f - predicted <= f * 1e-10)
                {
                    break;
                }
                double[] qn = q.Select((v, k) => v + d[k] / unit[k]).ToArray(), rn = residuals(qn);
                double fn = rn.Max(v => Math.Abs(v));
                if (fn < f)
                {
                    radius = (f - fn) >= 0.5 * (f - predicted) ? Math.Max(radius, 2 * d.Max(v => Math.Abs(v))) : radius;
                    q = qn;
                    r = rn;
                    f = fn;
                }
                else
                {
                    radius = d.Max(v => Math.Abs(v)) / 4;
                }
            }
            return q;
        }

        /// <summary>
        /// The simplex method for: maximise c x subject to a x &lt;= b and x &gt;= 0, where b &gt;= 0
        /// (so x = 0 is a vertex). A condensed tableau: row i reads basic(i) + sum_j t[i, j]
        /// nonbasic(j) = t[i, n], the last row z + sum_j t[m, j] nonbasic(j) = t[m, n]; Bland's rule
        /// (the lowest label enters and leaves) keeps degenerate steps from cycling. Returns x, or
        /// null when the objective is unbounded or the pivots do not finish.
        /// </summary>
        private static double[] SimplexMax(double[,] a, double[] b, double[] c)
        {
            int m = b.Length, n = c.Length;
            double[,] t = new double[m + 1, n + 1];
            int[] basic = new int[m], nonbasic = new int[n];
            for (int i = 0; i < m; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    t[i, j] = a[i, j];
                }
                t[i, n] = b[i];
                basic[i] = n + i;
            }
            for (int j = 0; j < n; j++)
            {
                t[m, j] = -c[j];
                nonbasic[j] = j;
            }
            const double eps = 1e-12;
            for (int pivots = 0; pivots < 50 * (m + n); pivots++)
            {
                int q = -1, p = -1;
                for (int j = 0; j < n; j++)
                {
                    if (t[m, j] < -eps && (q < 0 || nonbasic[j] < nonbasic[q]))
                    {
                        q = j;
                    }
                }
                if (q < 0)
                {
                    double[] x = new double[n];
                    for (int i = 0; i < m; i++)
                    {
                        if (basic[i] < n)
                        {
                            x[basic[i]] = t[i, n];
                        }
                    }
                    return x;
                }
                double least = double.PositiveInfinity;
                for (int i = 0; i < m; i++)
                {
                    if (t[i, q] > eps)
                    {
                        double ratio = t[i, n] / t[i, q];
                        if (ratio < least || (ratio == least && basic[i] < basic[p]))
                        {
                            least = ratio;
                            p = i;
                        }
                    }
                }
                if (p < 0)
                {
                    return null;
                }
                double pivot = t[p, q];
                for (int i = 0; i <= m; i++)
                {
                    if (i != p && t[i, q] != 0)
                    {
                        double ratio = t[i, q] / pivot;
                        for (int j = 0; j <= n; j++)
                        {
                            t[i, j] = j == q ? -ratio : t[i, j] - ratio * t[p, j];
                        }
                    }
                }
                for (int j = 0; j <= n; j++)
                {
                    t[p, j] = j == q ? 1 / pivot : t[p, j] / pivot;
                }
                int label = basic[p];
                basic[p] = nonbasic[q];
                nonbasic[q] = label;
            }
            return null;
        }

        /// <summary>
        /// w turned by angle (radians) about the unit axis (Rodrigues).
        /// </summary>
        private static Vec3 Rotate(Vec3 w, Vec3 axis, double angle)
        {
            double c = Math.Cos(angle), s = Math.Sin(angle);
            return w * c + axis.Cross(w) * s + axis * (axis.Dot(w) * (1 - c));
        }

        /// <summary>
        /// The axis of a surface of revolution: each point's distance from the axis should equal its
        /// nominal radius. Least squares from the given axis; the axis point stays at the station of
        /// the start point. residuals are distance - nominal radius.
        /// </summary>
        internal static bool FitRevolution(IList<Vec3> pts, double[] nominalRadii, FitAxis axisStart, out FitAxis axis, out double[] residuals)
        {
            axis = new FitAxis();
            residuals = null;
            if (pts.Count < 4 || pts.Count != nominalRadii.Length || axisStart.Direction.Length <= Tiny)
            {
                return false;
            }
            FitAxis a0 = new FitAxis { Point = axisStart.Point, Direction = axisStart.Direction.Normalized() };
            Func<double[], FitAxis> axisOf = Tilted(a0);
            Func<double[], double[]> res = q => { FitAxis ax = axisOf(q); return LineDistances(pts, ax.Point, ax.Direction).Select((d, i) => d - nominalRadii[i]).ToArray(); };
            double[] best = LeastSquares(res, new double[4]);
            if (best == null)
            {
                return false;
            }
            axis = axisOf(best);
            residuals = res(best);
            return true;
        }

        /// <summary>
        /// The algebraic (Kasa) circle through 2D points: x^2 + y^2 + D x + E y + F = 0.
        /// </summary>
        private static bool AlgebraicCircle(double[] x, double[] y, out double[] circle)
        {
            circle = null;
            Matrix<double> a = Matrix<double>.Build.Dense(x.Length, 3, (i, j) => j == 0 ? x[i] : j == 1 ? y[i] : 1.0);
            Vector<double> b = Vector<double>.Build.Dense(x.Length, i => -(x[i] * x[i] + y[i] * y[i]));
            Vector<double> s = a.Svd(true).Solve(b);
            double cx = -s[0] / 2, cy = -s[1] / 2, r2 = cx * cx + cy * cy - s[2];
            if (r2 <= 0 || double.IsNaN(r2))
            {
                return false;
            }
            circle = new[] { cx, cy, Math.Sqrt(r2) };
            return true;
        }

        /// <summary>
        /// The algebraic sphere: x^2 + y^2 + z^2 + D x + E y + F z + G = 0.
        /// </summary>
        private static bool AlgebraicSphere(IList<Vec3> pts, out double[] sphere)
        {
            sphere = null;
            Matrix<double> a = Matrix<double>.Build.Dense(pts.Count, 4, (i, j) => j == 0 ? pts[i].X : j == 1 ? pts[i].Y : j == 2 ? pts[i].Z : 1.0);
            Vector<double> b = Vector<double>.Build.Dense(pts.Count, i => -pts[i].Dot(pts[i]));
            Vector<double> s = a.Svd(true).Solve(b);
            double cx = -s[0] / 2, cy = -s[1] / 2, cz = -s[2] / 2, r2 = cx * cx + cy * cy + cz * cz - s[3];
            if (r2 <= 0 || double.IsNaN(r2))
            {
                return false;
            }
            sphere = new[] { cx, cy, cz, Math.Sqrt(r2) };
            return true;
        }
    }
}
