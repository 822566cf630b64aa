// C# replacement of the native core (namespace GDTAnalysis): the shared fitting kernel.
//
// Least squares: singular value decomposition for point, line and plane; Levenberg-Marquardt for
// circle (in its plane), sphere, cylinder, cone, torus and ellipse, started from the nominal geometry
// when one is given, else from an algebraic fit. The other techniques minimise their own objective
// with Nelder-Mead, started from the least squares answer: minimum circumscribed (largest outward
// distance), maximum inscribed (smallest inward distance) and minimum zone (range of the distances).
// High-point fits keep the points that lie beyond the mean by a number of standard deviations.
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
        MinimumZone
    }

    /// <summary>
    /// The axis of a cylinder or cone, or the centre and normal of a circle, torus or ellipse.
    /// </summary>
    internal struct FitAxis
    {
        internal Vec3 Point;
        internal Vec3 Direction;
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
            if (!FitPlane(pts, out origin, out normal))
            {
                return false;
            }
            if (technique == FitTechnique.LeastSquares)
            {
                return true;
            }
            Vec3 o = origin, n0 = normal, u = n0.AnyPerpendicular(), v = n0.Cross(u);
            Func<double[], Vec3> tilt = q => (n0 + u * q[0] + v * q[1]).Normalized();
            double[] best = Minimize(q => Range(PlaneDistances(pts, o, tilt(q))), new double[2], 1e-3);
            normal = tilt(best);
            double[] d = PlaneDistances(pts, o, normal);
            double offset = technique == FitTechnique.MinimumCircumscribed ? d.Max()
                : technique == FitTechnique.MaximumInscribed ? d.Min() : (d.Max() + d.Min()) / 2;
            origin = o + normal * offset;
            return true;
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
            out Vec3 centre, out Vec3 normal, out double radius)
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
            double[] best = FitSized(dist, start, technique, out radius);
            if (best == null)
            {
                return false;
            }
            centre = origin + u * best[0] + v * best[1];
            return true;
        }

        /// <summary>
        /// A sphere, started from the given centre and radius, else the algebraic sphere.
        /// </summary>
        internal static bool FitSphere(IList<Vec3> pts, FitTechnique technique, Vec3? centreStart, double? radiusStart,
            out Vec3 centre, out double radius)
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
            double[] best = FitSized(dist, start, technique, out radius);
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
            out FitAxis axis, out double radius)
        {
            axis = new FitAxis();
            radius = 0;
            if (pts.Count < 5)
            {
                return false;
            }
            FitAxis a0 = StartAxis(pts, axisStart);
            Vec3 u = a0.Direction.AnyPerpendicular(), v = a0.Direction.Cross(u);
            Func<double[], FitAxis> axisOf = q => new FitAxis { Point = a0.Point + u * q[2] + v * q[3], Direction = (a0.Direction + u * q[0] + v * q[1]).Normalized() };
            Func<double[], double[]> dist = q => { FitAxis ax = axisOf(q); return LineDistances(pts, ax.Point, ax.Direction); };
            double r0 = radiusStart.HasValue && radiusStart.Value > 0 ? radiusStart.Value : dist(new double[4]).Average();
            double[] best = FitSized(dist, new double[] { 0, 0, 0, 0, r0 }, technique, out radius);
            if (best == null)
            {
                return false;
            }
            axis = AtCentroid(axisOf(best), pts);
            return true;
        }

        /// <summary>
        /// A cone: axis point and direction, radius at that point and half angle. Started from the
        /// given values, else from the cylinder start with a small angle. The apex is
        /// point - direction * radius / tan(halfAngle).
        /// </summary>
        internal static bool FitCone(IList<Vec3> pts, FitTechnique technique, FitAxis? axisStart, double? radiusStart, double? halfAngleStart,
            out FitAxis axis, out double radius, out double halfAngle)
        {
            axis = new FitAxis();
            radius = 0;
            halfAngle = 0;
            if (pts.Count < 6)
            {
                return false;
            }
            FitAxis a0 = StartAxis(pts, axisStart);
            Vec3 u = a0.Direction.AnyPerpendicular(), v = a0.Direction.Cross(u);
            Func<double[], FitAxis> axisOf = q => new FitAxis { Point = a0.Point + u * q[2] + v * q[3], Direction = (a0.Direction + u * q[0] + v * q[1]).Normalized() };
            // Radial distance at each point's station, less the cone's growth along the axis.
            Func<double[], double, double[]> dist = (q, angle) =>
            {
                FitAxis ax = axisOf(q);
                return pts.Select(p => (p - ax.Point).Cross(ax.Direction).Length - (p - ax.Point).Dot(ax.Direction) * Math.Tan(angle)).ToArray();
            };
            double t0 = halfAngleStart.HasValue ? halfAngleStart.Value : 0.1;
            double r0 = radiusStart.HasValue && radiusStart.Value > 0 ? radiusStart.Value : dist(new double[4], t0).Average();
            double[] p = LeastSquares(q => dist(q, q[5]).Select(d => (d - q[4]) * Math.Cos(q[5])).ToArray(), new double[] { 0, 0, 0, 0, r0, t0 });
            if (p == null)
            {
                return false;
            }
            halfAngle = p[5];
            double[] best = p;
            if (technique != FitTechnique.LeastSquares)
            {
                double angle = p[5];
                best = Minimize(q => Objective(dist(q, angle), technique), p.Take(4).ToArray(), 1e-3);
                p[4] = SizeFor(dist(best, angle), technique);
            }
            axis = axisOf(best);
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
            axis = new FitAxis();
            major = minor = 0;
            if (pts.Count < 7)
            {
                return false;
            }
            FitAxis a0;
            double R0, r0;
            if (axisStart.HasValue && majorStart.HasValue && minorStart.HasValue)
            {
                a0 = axisStart.Value;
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
            double[] best = LeastSquares(q => pts.Select(p => TorusTube(p, axisOf(q), q[5]) - q[6]).ToArray(), new double[] { 0, 0, 0, 0, 0, R0, r0 });
            if (best == null)
            {
                return false;
            }
            axis = axisOf(best);
            major = best[5];
            minor = best[6];
            return true;
        }

        /// <summary>
        /// Distance of p from the centre circle of a torus.
        /// </summary>
        private static double TorusTube(Vec3 p, FitAxis axis, double major)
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
        internal static double[] LeastSquares(Func<double[], double[]> residuals, double[] p0)
        {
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
                NonlinearMinimizationResult result = new LevenbergMarquardtMinimizer(1e-3, 1e-15, 1e-15, 1e-15, 500).FindMinimum(model, Vector<double>.Build.DenseOfArray(p0));
                double[] best = result.MinimizingPoint.ToArray();
                return best.All(d => !double.IsNaN(d) && !double.IsInfinity(d)) ? best : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Nelder-Mead minimum of an objective, started at q0 with steps of the given size.
        /// </summary>
        internal static double[] Minimize(Func<double[], double> objective, double[] q0, double step)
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
                return NelderMeadSimplex.Minimum(f, start, steps, 1e-12, 5000).MinimizingPoint.ToArray();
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
        private static double[] FitSized(Func<double[], double[]> dist, double[] start, FitTechnique technique, out double size)
        {
            size = 0;
            int m = start.Length - 1;
            double[] p = LeastSquares(q => dist(q).Select(d => d - q[m]).ToArray(), start);
            if (p == null)
            {
                return null;
            }
            double[] loc = p.Take(m).ToArray();
            size = Math.Abs(p[m]);
            if (technique != FitTechnique.LeastSquares)
            {
                double scale = Math.Max(size, 1.0) * 1e-3;
                loc = Minimize(q => Objective(dist(q), technique), loc, scale);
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
                default:
                    return d.Average();
            }
        }

        private static double Range(double[] d)
        {
            return d.Length == 0 ? 0 : d.Max() - d.Min();
        }

        private static FitAxis StartAxis(IList<Vec3> pts, FitAxis? axisStart)
        {
            if (axisStart.HasValue && axisStart.Value.Direction.Length > Tiny)
            {
                return new FitAxis { Point = axisStart.Value.Point, Direction = axisStart.Value.Direction.Normalized() };
            }
            Vec3 o, d;
            FitLine(pts, out o, out d);
            return new FitAxis { Point = o, Direction = d };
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
