using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A cubic spline object.
    /// </summary>
    [CLSCompliant(true)]
    [ComVisible(true)]
    [Description("A cubic spline object.")]
    [Guid("B4D541A2-3A72-4285-8FA0-BB00DAA8112D")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class CubicSpline : ICloneable, IProfileCadProject, IDisposable
    {
        /// <summary>
        /// The version number for this class's saved form.
        /// </summary>
        private static int m_version = 1;

        /// <summary>
        /// Nullary constructor.
        /// </summary>
        public unsafe CubicSpline()
        {
            // Allocates a native spline that this object owns until ReleaseSpline deletes it.
            m_pCCubicSpline = Module1.CreateCubicSpline3D();
        }

        /// <summary>
        /// True if the underlying spline is valid.
        /// </summary>
        [Description("True if the ASME independency requirement applies to the tolerance.")]
        public unsafe bool IsValid
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // The pointer is null after disposal, so it is checked before any native call.
                return m_pCCubicSpline != null && Module1.IsCubicSplineValid(m_pCCubicSpline);
            }
        }

        /// <summary>
        /// Method to clone the object.
        /// </summary>
        [Description("Method to clone the object.")]
        public virtual unsafe object Clone()
        {
            // The constructor already allocates its own native spline. It is deleted before being
            // replaced so that allocation is not leaked.
            CubicSpline obj = new CubicSpline();
            if (obj.m_pCCubicSpline != null)
                Module1.ReleaseCubicSpline3D(obj.m_pCCubicSpline, 1u);

            // The clone gets a separate native copy, so disposing either object leaves the other
            // usable.
            obj.m_pCCubicSpline = Module1.CreateCubicSpline3D(m_pCCubicSpline);
            return obj;
        }

        /// <summary>
        /// Projects the transformed actual point on the spline and sets the nominal location and
        /// normal there (IProfileCadProject).
        /// </summary>
        [Description("Projects a point on the spline and sets the nominal location and normal.")]
        public unsafe void ProjectPoint(GdtFeature feature, MidaVex.Geometry.GeoPoint trfActPoint, MidaVex.Geometry.GeoPoint nominalLocation, MidaVex.Geometry.GeoUnitVector nominalNormal)
        {
            // The nearest point of the spline and the normal there; an invalid spline leaves the
            // nominal as it was given.
            double x, y, z, i, j, k;
            if (trfActPoint == null || !Module1.ProjectOnCubicSpline(m_pCCubicSpline, trfActPoint.X, trfActPoint.Y, trfActPoint.Z, out x, out y, out z, out i, out j, out k))
                return;
            if (nominalLocation != null)
                nominalLocation.XYZ(x, y, z);
            if (nominalNormal != null)
                nominalNormal.IJK(i, j, k);
        }

        /// <summary>
        /// Makes the spline pass through the points (natural cubic spline, chord length parameter).
        /// The spline is valid once it has two distinct points.
        /// </summary>
        [Description("Makes the spline pass through the points; valid with two distinct points.")]
        public unsafe void SetPoints(MidaVex.Geometry.GeoPointCollection points)
        {
            System.Collections.Generic.List<double[]> pts = new System.Collections.Generic.List<double[]>();
            for (int n = 0; points != null && n < points.Count; n++)
                pts.Add(new double[] { points[n].X, points[n].Y, points[n].Z });
            if (m_pCCubicSpline != null)
                Module1.SetCubicSplinePoints(m_pCCubicSpline, pts);
        }

        private unsafe global::GDTAnalysis.CCubicSpline3D* m_pCCubicSpline;

        ~CubicSpline()
        {
            Dispose(false);
        }

        private unsafe void ReleaseSpline()
        {
            // release unmanaged resources and perform other cleanup operations.
            if (m_pCCubicSpline != null)
                Module1.ReleaseCubicSpline3D(m_pCCubicSpline, 1u);
            // Clearing the pointer makes later Dispose or finalizer calls skip Delete, so the
            // spline is never deleted twice.
            m_pCCubicSpline = null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            ReleaseSpline();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
