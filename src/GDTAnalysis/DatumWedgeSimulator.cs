/*
 * Keeps a reference to the wedge a datum wedge simulator was built with and exposes it through
 * DatumWedge. The wedge is stored as passed, and Dispose only drops the reference. The wedge
 * itself is never disposed here and stays with whoever created it.
 */
namespace MidaVex.GdtAnalysis {
  [System.CLSCompliant(true)]
  [System.ComponentModel.Description("A Datum Wedge Simulator")]
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
  [System.Runtime.InteropServices.Guid("C64F509E-A3D5-44af-97E2-B728F3047956")]
  [System.Runtime.InteropServices.ComVisible(true)]
  public class DatumWedgeSimulator : MidaVex.GdtAnalysis.DatumSimulator {
    private Geometry.GeoWedge m_pDatumWedge;
    internal DatumWedgeSimulator(Geometry.GeoWedge wedge) {
      bool @__fcall = false;
      try {
        m_pDatumWedge = wedge;
        @__fcall = true;
      } finally {
        if (!@__fcall) base.Dispose(true);
      }
    }
    [System.ComponentModel.Description("The datum wedge.")]
    public Geometry.GeoWedge DatumWedge {
      get {
        return m_pDatumWedge;
      }
    }
    private void __dtor() {
      __dtor__impl();
    }
    private void __dtor__impl() {
      // Only the reference is cleared, and DatumWedge returns null afterwards.
      m_pDatumWedge = null;
    }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing) {
      if (disposing) {
        try {
          // The base cleanup sits in finally, so it runs even if this class's own cleanup throws.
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
