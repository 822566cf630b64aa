/*
 * Holds one coordinate tolerance result: the feature, its nominal, the measured value and the
 * distance out of tolerance. These are set once in the constructor and exposed read-only, and
 * GdtCorTol.GetResults creates one per entry of its last evaluation.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
[ClassInterface(ClassInterfaceType.AutoDual),
Guid("4EBFBA34-6355-4B20-8A67-7D24AEE19D5D"),
CLSCompliant(true), ComVisible(true),
Description("A coordinate tolerance result object.")
]
public class GdtCorTolResult : IDisposable
{
	/// <summary>
	/// Refers to a feature held elsewhere, and disposing only drops this reference without
	/// disposing the feature.
	/// </summary>
	private GdtFeature m_pFeature;
	private double m_dNominal;
	private double m_dMeasuredResult;
	private double m_dDistanceOutOfTol;

	public GdtCorTolResult(GdtFeature feat, double nominal,
		double measuredResult, double distanceOutOfTol)
	{
		m_pFeature = feat;
		m_dNominal = nominal;
		m_dMeasuredResult = measuredResult;
		m_dDistanceOutOfTol = distanceOutOfTol;
	}

	// Properties
	[Description("The feature used to compute the cortol result.")]
	public GdtFeature Feature
	{
		get
		{
			return m_pFeature;
		}
	}

	[Description("The nominal value for this feature.")]
	public double Nominal
	{
		get
		{
			return m_dNominal;
		}
	}

	[Description("The measured cortol result for this feature.")]
	public double MeasuredResult
	{
		get
		{
			return m_dMeasuredResult;
		}
	}

	[Description("The measured distance out of tolerance for this feature.")]
	public double DistanceOutOfTol
	{
		get
		{
			return m_dDistanceOutOfTol;
		}
	}

	#region IDisposable Members
	private void	DisposeUnmanaged()
	{
		DisposeTenga();
	}

	private void	DisposeTenga()
	{
		m_pFeature = null;
	}

	[HandleProcessCorruptedStateExceptions]
	protected	virtual	void	Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
	{
		// Both branches only clear the feature reference, so after Dispose Feature returns null
		// while the numeric values stay readable.
		if (disposing)
		{
			DisposeUnmanaged();
		}
		else
		{
			DisposeTenga();
		}
	}

	public	void	Dispose()
	{
		// Repeated calls are harmless because disposal only sets a field to null.
		Dispose(true);
		GC.SuppressFinalize(this);
	}
	#endregion
}

}
