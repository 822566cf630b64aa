/*
 * Wraps a natively allocated wedge geometry in a COM-visible class with read-only properties: a
 * vertex, a vector, a mid vector between the planes, and an angle. Values are written only through
 * XYZIJK, or copied as a whole by Clone. Every coordinate getter returns 0.0, and IsValid returns
 * false, when the native handle is null. Persistence saves the ten values as doubles, and
 * LoadObject applies them in a single XYZIJK call only after all ten are found. Dispose frees the
 * block with the same byte count the constructor allocated.
 */
using System;
using System.Configuration.Assemblies;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;
using MidaVex.GdtAnalysis;

namespace MidaVex.Geometry
{
  /// <summary>
  /// A class representing a wedge.
  /// </summary>
  [ClassInterface(ClassInterfaceType.AutoDual)]
  [CLSCompliant(true)]
  [Description("An object used to define the geometry of an wedge.")]
  [ComVisible(true)]
  [Guid("721A2152-4D81-4dfb-8C63-9D5565950C2F")]
  public partial class GeoWedge : GeoGeometry, ICloneable, GdtAnalysis.IGdtPersistance
  {
    #region Private Data Member

    /// <summary>
    /// Native wedge owned by this object; it is null if allocation returned null, and after
    /// ReleaseNative.
    /// </summary>
    private unsafe CWedge* m_pCWedge;

    #endregion

    #region Constructor/Destructor

    /// <summary>
    /// Constructor.
    /// </summary>
    public GeoWedge() 
      : base()

    {
      // Stays false until construction completes, so a throw at any step disposes the base in the
      // outer finally.
      bool constructed = false;
      try
      {
        // Setup the handle members
        unsafe
        {
          // The 136 bytes must match the size passed to delete below, because the native block
          // is sized by hand.
          CWedge* pMemory = (CWedge*)Module1.@new(136ul);
          // Stays null when the allocation returns null, leaving an object whose getters all
          // return defaults.
          CWedge* pWedge = null;
          if (pMemory != null)
          {
            // If ConstructWedge throws, the raw block is deleted with the matching 136-byte size
            // before the exception propagates.
            bool initialized = false;
            try
            {
              pWedge = Module1.ConstructWedge(pMemory);
              initialized = true;
            }
            finally
            {
              if (!initialized)
                Module1.delete(pMemory, 136ul);
            }
          }
          m_pCWedge = pWedge;
          // The base receives the same pointer cast to CGeometry, while m_pCWedge keeps the typed
          // view used by every accessor here and by ReleaseNative.
          SetObject((CGeometry*)pWedge);
        }
        constructed = true;
      }
      finally
      {
        if (!constructed)
          base.Dispose(true);
      }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Returns the X coordinate of the wedge.
    /// </summary>
    [Description("Returns the X coordinate of the wedge.")]
    public double X
    {
      get {
        unsafe {
          CWedge* h = this.m_pCWedge;
          // Module1.WedgeX returns a pointer into the native wedge, which is dereferenced; with no
          // native object the getter returns 0.0. The other coordinate getters follow the same
          // pattern.
          return h != null ? *Module1.WedgeX(h) : 0.0;
        };
      }
    }

    /// <summary>
    /// Returns the Y coordinate of the wedge.
    /// </summary>
    [Description("Returns the Y coordinate of the wedge.")]
    public double Y
    {
      get {
        unsafe {
          CWedge* h = this.m_pCWedge;
          return h != null ? *Module1.WedgeY(h) : 0.0;
        };
      }
    }

    /// <summary>
    /// Returns the Z coordinate of the wedge.
    /// </summary>
    [Description("Returns the Z coordinate of the wedge.")]
    public double Z
    {
      get {
        unsafe {
          CWedge* h = this.m_pCWedge;
          return h != null ? *Module1.WedgeZ(h) : 0.0;
        };
      }
    }

    /// <summary>
    /// Returns the I component of the wedges vector.
    /// </summary>
    [Description("Returns the I component of the wedges vector.")]
    public double I
    {
      get {
        unsafe {
          CWedge* h = this.m_pCWedge;
          // I, J and K read the wedge's own vector, not the mid vector behind DirectionI to
          // DirectionK.
          return h != null ? *Module1.WedgeI(h) : 0.0;
        };
      }
    }

    /// <summary>
    /// Returns the J component of the wedges vector.
    /// </summary>
    [Description("Returns the J component of the wedges vector.")]
    public double J
    {
      get {
        unsafe {
          CWedge* h = this.m_pCWedge;
          return h != null ? *Module1.WedgeJ(h) : 0.0;
        };
      }
    }

    /// <summary>
    /// Returns the K component of the wedges vector.
    /// </summary>
    [Description("Returns the K component of the wedges vector.")]
    public double K
    {
      get {
        unsafe {
          CWedge* h = this.m_pCWedge;
          return h != null ? *Module1.WedgeK(h) : 0.0;
        };
      }
    }

    /// <summary>
    /// Returns the I component of the wedges mid vector between the planes.
    /// </summary>
    [Description("Returns the I component of the wedges mid vector between the planes.")]
    public double DirectionI
    {
      get {
        unsafe {
          CWedge* h = this.m_pCWedge;
          // Reads through the mid vector returned by WedgeMidVector, cast to CVector so the shared
          // vector accessors can be used.
          return h != null ? *Module1.VectorI((CVector*)Module1.WedgeMidVector(h)) : 0.0;
        };
      }
    }

    /// <summary>
    /// Returns the J component of the wedges mid vector between the planes.
    /// </summary>
    [Description("Returns the J component of the wedges mid vector between the planes.")]
    public double DirectionJ
    {
      get {
        unsafe {
          CWedge* h = this.m_pCWedge;
          return h != null ? *Module1.VectorJ((CVector*)Module1.WedgeMidVector(h)) : 0.0;
        };
      }
    }

    /// <summary>
    /// Returns the K component of the wedges mid vector between the planes.
    /// </summary>
    [Description("Returns the K component of the wedges mid vector between the planes.")]
    public double DirectionK
    {
      get {
        unsafe {
          CWedge* h = this.m_pCWedge;
          return h != null ? *Module1.VectorK((CVector*)Module1.WedgeMidVector(h)) : 0.0;
        };
      }
    }

    /// <summary>
    /// Returns the angle of the wedge.
    /// </summary>
    [Description("Returns the angle of the wedge.")]
    public double Angle
    {
      get {
        unsafe {
          CWedge* h = this.m_pCWedge;
          // Returns the angle as stored natively; XYZIJK writes it unchanged.
          return h != null ? *Module1.WedgeAngle(h) : 0.0;
        };
      }
    }

    /// <summary>
    /// True if a valid wedge if defined.
    /// </summary>
    [Description("True if a valid wedge if defined.")]
    public bool IsValid
    {
      [return: MarshalAs(UnmanagedType.VariantBool)]
      get {
        unsafe {
          CWedge* h = this.m_pCWedge;
          // Short-circuits to false when there is no native object, before WedgeIsValid is called.
          return h != null && Module1.WedgeIsValid(h);
        };
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Sets the vertex, the vector, the mid vector and the angle (radians) of the wedge. The mid
    /// vector is normalised.
    /// </summary>
    [Description("Method to set the vertex, the vectors and the angle of the wedge.")]
    public void XYZIJK(double x, double y, double z, double i, double j, double k,
                       double directionI, double directionJ, double directionK, double angle)
    {
      unsafe
      {
        CWedge* h = this.m_pCWedge;
        // Values are written in place through the accessor pointers. With no native object the
        // whole call does nothing.
        if (h != null)
        {
          *Module1.WedgeX(h) = x;
          *Module1.WedgeY(h) = y;
          *Module1.WedgeZ(h) = z;
          *Module1.WedgeI(h) = i;
          *Module1.WedgeJ(h) = j;
          *Module1.WedgeK(h) = k;
          // The mid vector is set in one SetUnitVector call instead of three separate component
          // writes.
          Module1.SetUnitVector(Module1.WedgeMidVector(h), directionI, directionJ, directionK);
          *Module1.WedgeAngle(h) = angle;
        }
      }
    }

    /// <summary>
    /// Method to clone the object.
    /// </summary>
    /// <returns>Clone of this object</returns>
    [Description("Method to clone the object.")]
    public virtual Object Clone()
    {
      // Builds a new wedge with its own native block, then CopyWedge fills it from this wedge; the
      // new wedge is passed first.
      GeoWedge g = new MidaVex.Geometry.GeoWedge();
      unsafe {
        Module1.CopyWedge(g.m_pCWedge, m_pCWedge);
      }
      return g;
    }

    #endregion

    #region IGdtPersistance

    /// <summary>
    /// Instance version, increment every time the persistance routines change for this object.
    /// </summary>
    static private int m_version = 1;

    [ComVisible(false)]
    public virtual int GetVersion()
    {
      return m_version;
    }

    [ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetStrings()
    {
      // Only doubles carry wedge state; the string, integer, feature, annotation and
      // related-object collections are empty.
      return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
    }

    [ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetIntegers()
    {
      return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
    }

    [ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetDoubles()
    {
      MidaVex.GdtAnalysis.GdtPersistancePairCollection coll =
          new MidaVex.GdtAnalysis.GdtPersistancePairCollection();

      // These ten names must match the names LoadObject looks for. Each value goes through a
      // getter, so 0.0 is saved when there is no native object.
      coll.Add( new MidaVex.GdtAnalysis.GdtPersistancePair( "X", this.X ) );
      coll.Add( new MidaVex.GdtAnalysis.GdtPersistancePair( "Y", this.Y ) );
      coll.Add( new MidaVex.GdtAnalysis.GdtPersistancePair( "Z", this.Z ) );
      coll.Add( new MidaVex.GdtAnalysis.GdtPersistancePair( "I", this.I ) );
      coll.Add( new MidaVex.GdtAnalysis.GdtPersistancePair( "J", this.J ) );
      coll.Add( new MidaVex.GdtAnalysis.GdtPersistancePair( "K", this.K ) );
      coll.Add( new MidaVex.GdtAnalysis.GdtPersistancePair( "DirectionI", this.DirectionI ) );
      coll.Add( new MidaVex.GdtAnalysis.GdtPersistancePair( "DirectionJ", this.DirectionJ ) );
      coll.Add( new MidaVex.GdtAnalysis.GdtPersistancePair( "DirectionK", this.DirectionK ) );
      coll.Add( new MidaVex.GdtAnalysis.GdtPersistancePair( "Angle", this.Angle ) );

      return coll;
    }

    [ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetFeatures()
    {
      return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
    }

    [ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetAnnotations()
    {
      return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
    }

    [ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects()
    {
      return new MidaVex.GdtAnalysis.GdtPersistancePairCollection();
    }

    [ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures(MidaVex.GdtAnalysis.GdtPersistancePairCollection current)
    {
      // A wedge references no features, so current is returned unchanged.
      return current;
    }

    [ComVisible(false)]
    public virtual MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(MidaVex.GdtAnalysis.GdtPersistancePairCollection current)
    {
      // A wedge references no annotations, so current is returned unchanged.
      return current;
    }

    [ComVisible(false)]
    [return:MarshalAs(UnmanagedType.U1)]
    public virtual bool LoadObject(int version,
                       MidaVex.GdtAnalysis.GdtPersistancePairCollection integers,
                       MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles,
                       MidaVex.GdtAnalysis.GdtPersistancePairCollection strings,
                       MidaVex.GdtAnalysis.GdtPersistancePairCollection features,
                       MidaVex.GdtAnalysis.GdtPersistancePairCollection annotations,
                       MidaVex.GdtAnalysis.GdtPersistancePairCollection relatedobjects)
    {
      if (version != m_version) {
        return false;
      }

      int n1 = 0;

      // Values are gathered into locals so they can be applied together in one XYZIJK call at the
      // end.
      double x = 0.0, y = 0.0, z = 0.0;
      double vecI = 0.0, vecJ = 0.0, vecK = 0.0;
      double dirI = 0.0, dirJ = 0.0, dirK = 0.0;
      double angle = 0.0;

      if (doubles != null) {
        for (int i = 0; i < doubles.Count; i++)
        {
          GdtPersistancePair pair = doubles[i];
          if (pair.Name.CompareTo("X") == 0)
          {
            ++n1;
            // The casts below unbox, so each value must be a boxed double; any other type throws.
            x = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("Y") == 0)
          {
            ++n1;
            y = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("Z") == 0)
          {
            ++n1;
            z = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("I") == 0)
          {
            ++n1;
            vecI = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("J") == 0)
          {
            ++n1;
            vecJ = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("K") == 0)
          {
            ++n1;
            vecK = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("DirectionI") == 0)
          {
            ++n1;
            dirI = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("DirectionJ") == 0)
          {
            ++n1;
            dirJ = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("DirectionK") == 0)
          {
            ++n1;
            dirK = (double)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("Angle") == 0)
          {
            ++n1;
            angle = (double)pair.NamedObject;
          }

          // Stops once ten recognised names have been read, the number GetDoubles writes.
          if (n1 >= 10) break;
        }
      }

      // Applied only when all ten were read. Data missing Angle gives n1 = 9, so nothing is set;
      // the wedge keeps its current values and true is still returned.
      if (n1 == 10) {
        XYZIJK(x, y, z, vecI, vecJ, vecK, dirI, dirJ, dirK, angle);
      }

      return true;
    }
    #endregion

    #region Dispose

    private void InternalDispose()
    {
      // The disposing path goes through this wrapper, while the finalizer path calls ReleaseNative
      // directly; both end in the same release.
      ReleaseNative();
    }

    /// <summary>
    /// Frees the 136 bytes allocated in the constructor; the reset makes a second call harmless.
    /// </summary>
    private unsafe void ReleaseNative()
    {
      if (m_pCWedge != null)
      {
        Module1.delete(m_pCWedge, 136ul);
        m_pCWedge = null;
      }
    }

    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
      // Both branches call ReleaseNative, directly or through InternalDispose, and base.Dispose in
      // finally runs even if the delete throws.
      if (disposing) {
        try {
          InternalDispose();
        }
        finally {
          base.Dispose(disposing);
        }
      } else {
        try {
          ReleaseNative();
        }
        finally {
          base.Dispose(disposing);
        }
      }
    }

    #endregion
  }
}
