/*
 * Holds the solved points of a datum surface simulation in a point collection that the simulator
 * creates in its constructor and owns. SolvedPoints returns that same instance. Dispose empties
 * the collection and drops it, so SolvedPoints returns null afterwards.
 */
namespace MidaVex.GdtAnalysis {
  [System.ComponentModel.Description("A Datum Surface Simulator")]
  [System.Runtime.InteropServices.Guid("C5223740-7E24-4a2a-BAE1-F9CA26996405")]
  [System.Runtime.InteropServices.ComVisible(true)]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
  [System.CLSCompliant(true)]
  public class DatumSurfaceSimulator : MidaVex.GdtAnalysis.DatumSimulator {
    private Geometry.GeoPointCollection m_pSolvedPoints;
    internal DatumSurfaceSimulator() {
      bool @__fcall = false;
      try {
        m_pSolvedPoints = new Geometry.GeoPointCollection();
        @__fcall = true;
      } finally {
        // If building the collection throws, the base part is disposed here, because the caller
        // never receives an object it could dispose.
        if (!@__fcall) base.Dispose(true);
      }
    }
    [System.ComponentModel.Description("The datum solve points.")]
    public Geometry.GeoPointCollection SolvedPoints {
      get {
        // This is the live collection and not a copy, so changes a caller makes are seen by the
        // simulator.
        return m_pSolvedPoints;
      }
    }
    private void __dtor() {
      __dtor__impl();
    }
    private void __dtor__impl() {
      m_pSolvedPoints.Clear();
      m_pSolvedPoints = null;
    }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
      if (disposing) {
        try {
          // The base Dispose is in finally, so the base cleanup still runs if clearing the
          // collection throws.
          __dtor();
        } finally {
          base.Dispose(true);
        }
      } else {
        try {
          __dtor__impl();
        } finally {
          base.Dispose(false);
        }
      }
    }
  }
}
