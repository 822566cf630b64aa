/*
 * Holds one cylindricity outcome: the feature it came from, the fitted cylinder where the
 * deviation was measured, and that deviation. All three are set in the constructor and exposed
 * read-only. Dispose drops the two object references, after which Feature and ResultCylinder
 * return null while MeasuredDeviation keeps its value.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using MidaVex.Geometry;
namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A cylindricity tolerance result object.
    /// </summary>
	[Description("A cylindricity tolerance result object."), ClassInterface(ClassInterfaceType.AutoDual), Guid("4B7510DA-CABD-4B7A-97D5-382639058A3E"), CLSCompliant(true), ComVisible(true)]
	public class GdtCylindricityResult : IDisposable
	{
        // Methods
		public GdtCylindricityResult(GdtFeature feat, GeoCylinder cyl, double dev)
		{
			this.m_pFeature = feat;
			m_pCylinder = cyl;
			m_dMeasuredDeviation = dev;
		}
		// Properties

		[Description("The feature used to compute the cylindricity result.")]
		public GdtFeature Feature
		{
			get
			{
				return m_pFeature;
			}
		}

		[Description("The resultant cylinder where the measured deviation was obtained for the cylindricity tolerance.")]
		public GeoCylinder ResultCylinder
		{
			get
			{
				return m_pCylinder;
			}
		}


		[Description("The measured cylindricity deviation for this feature.")]
		public double MeasuredDeviation
		{
			get
			{
				return m_dMeasuredDeviation;
			}
		}


        private void DisposeManaged()
		{
			this.DisposeUnmanaged();
		}

		private void DisposeUnmanaged()
		{
            // Both dispose paths only null these references; the objects they pointed to are not
            // disposed here.
            this.m_pFeature = null;
            m_pCylinder = null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.DisposeManaged();
			}
			else
			{
				this.DisposeUnmanaged();
			}
		}

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

		// Fields / Variables
		private GdtFeature m_pFeature;
		private GeoCylinder m_pCylinder;
		private double m_dMeasuredDeviation;
	}
}
