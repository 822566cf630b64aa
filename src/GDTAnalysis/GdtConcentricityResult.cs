/*
 * Holds one concentricity result: the feature, the measured deviation, the distance out of
 * tolerance, the tolerance zone size and the solved points. All are set once in the constructor
 * and exposed only through read-only properties. Disposal clears only the feature reference.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using GDTAnalysis;
using MidaVex.Geometry;


namespace MidaVex.GdtAnalysis
{
  [ClassInterface(ClassInterfaceType.AutoDual)]
  [ComVisible(true)]
  [CLSCompliant(true)]
  [Guid("FC5CDD55-6562-4C03-8B78-64F363178FB0")]
  [Description("A concentricity tolerance result object.")]

  public class GdtConcentricityResult : System.IDisposable
  {
    /// <summary>
    /// The feature and point collection are stored as the same references the caller passed. Later
    /// changes the caller makes to that collection show through SolvedPoints.
    /// </summary>
    public GdtConcentricityResult(GdtFeature feat, double measureddeviation, double distoutoftol, double tolzonesize, GeoPointCollection solvedPoints)
    {
      this.m_pFeature           = feat;
      this.m_dMeasuredDeviation = measureddeviation;
      this.m_dDistOutOfTol      = distoutoftol;
      this.m_dTolZoneSize       = tolzonesize;
      this.m_pSolvedPoints      = solvedPoints;
    }
    
    [Description("The feature used to compute the concentricity result.")]
    public GdtFeature Feature
    {
      get
      {
        return m_pFeature;
      }
    }
    
    [Description("The measured concentricity deviation for this feature.")]
    public double MeasuredDeviation
    {
      get
      {
        return m_dMeasuredDeviation;
      }
    }
    
    [Description("The distance out of tolerance for this feature.")]
    public double DistOutOfTol
    {
      get
      {
        return m_dDistOutOfTol;
      }
    }
        
    [Description("The tolerance zone size for this feature.")]
    public double TolZoneSize
    {
      get
      {
        return m_dTolZoneSize;
      }
    }
        
    [Description("The points solved for this concentricity result.  The points are the used in computing this result")]
    public GeoPointCollection SolvedPoints
    {
      get
      {
        return m_pSolvedPoints;
      }
    }

    [HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Both paths reach DisposeMembers. After disposal Feature returns null, while the three
      // numbers and SolvedPoints stay readable.
      bool managed = disposing;
      if (managed)
      {
        this.AbandonMembers();
        return;
      }
      this.DisposeMembers();
    }

    public void Dispose()
    {
      // The object is disposed through the managed path, and finalization is then suppressed.
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    private void AbandonMembers()
    {
      this.DisposeMembers();
    }

    private void DisposeMembers()
    {
        // Only this field is dropped. The point collection is neither cleared nor disposed.
        m_pFeature = null;
    }

    private GdtFeature m_pFeature;

    private double m_dMeasuredDeviation;

    private double m_dDistOutOfTol;

    private double m_dTolZoneSize;

    private GeoPointCollection m_pSolvedPoints;
  }
}
