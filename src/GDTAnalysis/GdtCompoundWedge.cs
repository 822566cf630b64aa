/*
 * Wraps a natively allocated compound wedge feature in a COM-visible managed class. The
 * constructor allocates and constructs the native block and passes it to the base through
 * SetFeature. Each property and Get/Set pair then reads or writes that block through
 * m_pCGDTCompoundWedge, returning a default when the pointer is null. The three plane features are
 * held both as managed fields and as native pointers, and the two stay in step only when set
 * through the three plane setters. Persistence writes state into integer, double, feature and
 * related-object collections, which LoadObject reads back, decoding planes from the SpecifiedFeats
 * bit mask.
 */
using System;
using System.Configuration.Assemblies;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using GDTAnalysis;
using MidaVex.GdtAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A class representing a wedge.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[CLSCompliant(true)]
	[Description("An open slot feature object.")]
	[ComVisible(true)]
	[Guid("CE2FF4B4-F26F-4d98-8290-C457E1080E4C")]
  public partial class GdtCompoundWedge : GdtFeature, ICloneable, GdtAnalysis.IGdtPersistance
	{
		#region Private Data Members
    /// <summary>
    /// Native compound wedge owned by this object. It is null if allocation returned null, and
    /// after ReleaseNative. Getters then return fixed defaults and setters skip the native write.
    /// </summary>
    private unsafe CGDTCompoundWedge* m_pCGDTCompoundWedge;
    /// <summary>
    /// Managed reference to the first plane, written together with the native pointer by
    /// SetPlaneFeature1. GetIntegers, GetFeatures and ReferencedFeatures read this field, not the
    /// native side, to decide what to save and walk.
    /// </summary>
    private GdtFeature m_pGdtPlaneFeature1;
    /// <summary>
    /// Managed reference to the second plane, kept in step with the native side by
    /// SetPlaneFeature2.
    /// </summary>
    private GdtFeature m_pGdtPlaneFeature2;
    /// <summary>
    /// Managed reference to the intersecting plane, kept in step with the native side by
    /// SetIntersectPlaneFeature.
    /// </summary>
    private GdtFeature m_pGdtIntersectPlaneFeature;

		#endregion

		#region Constructor/Destructor
		/// <summary>
		/// Constructor.
		/// </summary>
    public GdtCompoundWedge() 
			: base()
		{
			// Stays false until every step has succeeded, so the outer finally disposes the base
			// if anything throws part-way through construction.
			bool constructed = false;
			try
			{
				// Setup the handle members
				unsafe
				{
					// The 816 bytes must match the size passed to Module1.delete below.
					CGDTCompoundWedge* pMemory = (CGDTCompoundWedge*)Module1.@new(816ul);
					// Stays null when the allocation returns null; the object is then built with a
					// null handle instead of throwing.
					CGDTCompoundWedge* pPCompoundWedge = null;
					if (pMemory != null)
					{
						// If ConstructCompoundWedge throws, initialized stays false and the raw
						// block is freed with the same 816-byte size before the exception
						// propagates.
						bool initialized = false;
						try
						{
							pPCompoundWedge = Module1.ConstructCompoundWedge(pMemory);
							initialized = true;
						}
						finally
						{
							if (!initialized)
								Module1.delete(pMemory, 816ul);
						}
					}
					// The handle is stored only after native construction has finished. The plane
					// fields start null, which GetIntegers saves as a SpecifiedFeats mask of 0.
					m_pCGDTCompoundWedge = pPCompoundWedge;
          m_pGdtPlaneFeature1 = null;
          m_pGdtPlaneFeature2 = null;
          m_pGdtIntersectPlaneFeature = null;
					// Setup the handle member
					this.SetFeature((IGDTFeature*)pPCompoundWedge);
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


		#region Methods

		/// <summary>
		/// True if the open slot is a inner, false if outer.
		/// </summary>
		[Description("True if the open slot is a hole-like, false if pin-like.")]
    public bool IsInner
    {
			// With no native object, the getter reports true; the setter goes through SetIsInner,
			// which then does nothing.
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get {
				unsafe {
          CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
          return h != null ? Module1.CompoundWedgeIsInner(h) : true;
				};
			}
			set {
				SetIsInner(value);
			}
    }

    /// <summary>
    /// Computes the actual or nominal rendition of feature (Evaluate computes actual).
    /// </summary>
    [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
    [return: MarshalAs(UnmanagedType.VariantBool)]
    public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
    {
      unsafe
      {
        // The message queue and the inherited command configuration are passed as native pointers,
        // and either is null when its managed object is absent.
        CCommandErrorQueue* pMsgs = msgs != null ? msgs.m_pCCommandErrorQueue : null;
        CCommandConfiguration* pConfig = m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null;
        bool result = Module1.ComputeCompoundWedge((IGDTCompoundWedge*)m_pCGDTCompoundWedge, (GDTActualNominal)which, pMsgs, pConfig);
        // After the native compute, Update brings whatever the native queue collected into the
        // managed collection, so callers see messages only when they pass one in.
        if (msgs != null)
          msgs.Update();
        return result;
      }
    }
    /// <summary>
    /// Computes the actal or nominal rendition of feature (Evaluate computes actual).
    /// </summary>
    [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
    [return: MarshalAs(UnmanagedType.VariantBool)]
    public bool Compute(GdtActualNominal which)
    {
      unsafe
      {
        // Same native call as the overload above, but with no message queue, so any messages the
        // compute produces are not collected.
        CCommandConfiguration* pConfig = m_commandConfiguration != null ? m_commandConfiguration.m_pCCommandConfiguration : null;
        return Module1.ComputeCompoundWedge((IGDTCompoundWedge*)m_pCGDTCompoundWedge, (GDTActualNominal)which, null, pConfig);
      }
    }

    /// <summary>
    /// Method to release features referenced by this object.
    /// </summary>
    [Description("The method used to compute the feature.")]
    public GdtCompoundWedgeEvalTech DesiredComputationTechnique
    {
      // Stored natively as an int and cast to the enum. Without a native object the getter returns
      // LeastSquares, the first member, and the setter is ignored.
      get {
        unsafe {
          CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
          return h != null ? (GdtCompoundWedgeEvalTech)h->EvalTech : GdtCompoundWedgeEvalTech.LeastSquares;
        }
      }
      set {
        unsafe {
          CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
          if (h != null)
            h->EvalTech = (int)value;
        }
      }
    }

    [Description("The method used to compute the width dimension.")]
    public GdtCompoundWedgeWidthTech WidthTechnique
    {
      // Without a native object the getter returns MidPlaneAtPoint, the first member, and the
      // setter is ignored.
      get {
        unsafe {
          CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
          return h != null ? (GdtCompoundWedgeWidthTech)h->WidthTechnique : GdtCompoundWedgeWidthTech.MidPlaneAtPoint;
        }
      }
      set {
        unsafe {
          CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
          if (h != null)
            h->WidthTechnique = (int)value;
        }
      }
    }

    [Description("The geometry the feature is required to be solved as.")]
    public GdtFeatureSolvedAs RequiredSolvedAs
    {
      // Without a native object the getter returns NotSolved and the setter is ignored.
      get {
        unsafe {
          CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
          return h != null ? (GdtFeatureSolvedAs)h->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved;
        }
      }
      set {
        unsafe {
          CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
          if (h != null)
            h->RequiredSolvedAs = (int)value;
        }
      }
    }

    [Description("The nominal length of the wedge.")]
    public double NomLength
    {
      // Reads 0.0 when there is no native object.
      get {
        unsafe {
          CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
          return h != null ? h->NomLength : 0.0;
        }
      }
      set {
        unsafe {
          CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
          if (h != null)
            h->NomLength = value;
        }
        // Raised as FeatureBoundary on every assignment, even when there was no native object to
        // write, so listeners also hear of values restored by LoadObject.
        raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
      }
    }

    [Description("The nominal height of the wedge.")]
    public double NomHeight
    {
      get {
        unsafe {
          CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
          // Reads 0.0 when there is no native object.
          return h != null ? h->NomHeight : 0.0;
        }
      }
      set {
        unsafe {
          CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
          if (h != null)
            h->NomHeight = value;
        }
        // As with NomLength, FeatureBoundary is raised whether or not the native write happened.
        raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
      }
    }

    /// <summary>
    /// Only writer for IsInner; with a null handle the value is dropped.
    /// </summary>
    private void SetIsInner(bool value)
    {
      unsafe {
        CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
        if (h != null)
          Module1.SetCompoundWedgeIsInner(h, value);
      }
    }

    [Description("Returns the nominal origin.")]
    public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
    {
      // Falls back to a zeroed three-element array, so a missing native object yields the point
      // (0, 0, 0).
      double[] v = this.m_pCGDTCompoundWedge != null ? this.m_pCGDTCompoundWedge->NomOrigin : new double[3];
      return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
    }

    [Description("Sets the nominal origin.")]
    public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
    {
      // A null point is stored as three zeros rather than cleared, unlike SetNomCompoundWedge and
      // SetNomWidthLocation, which store null.
      if (this.m_pCGDTCompoundWedge != null)
        this.m_pCGDTCompoundWedge->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
      // Raised as FeatureGeometric even when nothing was written.
      raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
    }

    [Description("Method to set the nominal compound wedge.")]
    public void SetNomCompoundWedge(GeoWedge wedge)
    {
      unsafe {
        // Ten values are packed in this order: vertex X, Y, Z; vector I, J, K; mid direction I, J,
        // K; then angle. GetNomCompoundWedge unpacks them by these indexes, so the two must change
        // together.
        CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
        // A null wedge clears the nominal.
        if (h != null)
          h->NomCompoundWedge = wedge == null ? null : new double[] { wedge.X, wedge.Y, wedge.Z, wedge.I, wedge.J, wedge.K, wedge.DirectionI, wedge.DirectionJ, wedge.DirectionK, wedge.Angle };
      }
      // Raised as FeatureGeometric on every call, including a clear and a null handle.
      raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
    }

    [Description("Method to return the nominal compound wedge.")]
    public GeoWedge GetNomCompoundWedge()
    {
      // The wedge is created before reading, so the caller always gets an object back, never null,
      // even when the handle itself is null.
      GeoWedge wedge = new GeoWedge();
      unsafe {
        CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
        // v[0] to v[9] go to XYZIJK in the same order SetNomCompoundWedge packed them; indexes 6
        // to 8 are written through SetUnitVector there.
        double[] v = h != null ? h->NomCompoundWedge : null;
        // An unset nominal returns a default wedge.
        if (v != null)
          wedge.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9]);
      }
      return wedge;
    }

    [Description("Method to set the nominal location at which the width is measured.")]
    public void SetNomWidthLocation(GeoPoint location)
    {
      unsafe {
        // Stored as a three-element X, Y, Z array that GetNomWidthLocation reads back by index.
        CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
        // A null point clears the nominal.
        if (h != null)
          h->NomWidthLocation = location == null ? null : new double[] { location.X, location.Y, location.Z };
      }
      // Raised as FeatureGeometric on every call.
      raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
    }

    [Description("Method to return the nominal location at which the width is measured.")]
    public GeoPoint GetNomWidthLocation()
    {
      // A fresh default point is returned when nothing is stored or the handle is null; otherwise
      // it is filled from the three stored coordinates.
      GeoPoint location = new GeoPoint();
      unsafe {
        CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
        double[] v = h != null ? h->NomWidthLocation : null;
        // An unset nominal returns a default point.
        if (v != null)
          location.XYZ(v[0], v[1], v[2]);
      }
      return location;
    }

    [Description("Method to set the first plane feature of the wedge.")]
    public void SetPlaneFeature1(GdtFeature feature)
    {
      // The managed field is set first, and even without a native object, so persistence still
      // sees the feature. Passing null clears the managed reference.
      m_pGdtPlaneFeature1 = feature;
      unsafe {
        CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
        if (h != null)
          h->SetPlaneFeature1(Module1.FeaturePointer(feature));
      }
    }

    [Description("Method to set the second plane feature of the wedge.")]
    public void SetPlaneFeature2(GdtFeature feature)
    {
      // Same pattern as SetPlaneFeature1, for the second plane.
      m_pGdtPlaneFeature2 = feature;
      unsafe {
        CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
        if (h != null)
          h->SetPlaneFeature2(Module1.FeaturePointer(feature));
      }
    }

    [Description("Method to set the plane feature that intersects the wedge.")]
    public void SetIntersectPlaneFeature(GdtFeature feature)
    {
      // Same pattern as SetPlaneFeature1, for the intersecting plane.
      m_pGdtIntersectPlaneFeature = feature;
      unsafe {
        CGDTCompoundWedge* h = this.m_pCGDTCompoundWedge;
        if (h != null)
          h->SetIntersectPlaneFeature(Module1.FeaturePointer(feature));
      }
    }

    [ComVisible(false)]
    [Description("Method to release features referenced by this object.")]
    public override void ReleaseFeatureReferences()
    {
      // All three references are cleared through their setters, so the managed and native sides
      // are cleared together; then the base releases its own references.
      this.SetPlaneFeature1(null);
      this.SetPlaneFeature2(null);
      this.SetIntersectPlaneFeature(null);
      base.ReleaseFeatureReferences();
    }

		#endregion

		#region The Compound Wedge feature "evaluation" enumeration
  
		/// <summary>
		/// The method used to compute the feature.
		/// </summary>
    [ComVisible(true)]
    [Guid("3C7915A3-05C3-44ed-BE2D-911CBE44BE7F")]
		[Description("The method used to compute the feature.")]
    public enum GdtCompoundWedgeEvalTech
		{
			/// <summary>
			/// Saved by ordinal as EvalTech in GetIntegers, so inserting or reordering members
			/// changes what older saved values load as.
			/// </summary>
			LeastSquares,
			MinimumSeparation,
			LeastSquaresHighPoint,
      MinimumSeparationHighPoint,
      LeastSquaresHighPoint1Stddev,
      LeastSquaresHighPoint2Stddev,
      LeastSquaresHighPointHalfway,
      MinimumSeparationLowPoint
		};

    
    /// <summary>
    /// The method used to compute the width dimension.
    /// </summary>
    [ComVisible(true)]
    [Guid("1F17915F-AD11-44d3-8EA6-8DFDBD350FB9")]
    [Description("The method used to compute the width dimension.")]
    public enum GdtCompoundWedgeWidthTech
    {
      /// <summary>
      /// Saved by ordinal as WidthTechnique, so member order is part of the saved format.
      /// </summary>
      MidPlaneAtPoint,
      TwoIntersectLinesFromInteresctPlane
    };

		#endregion

		#region IGdtPersistance

		/// <summary>
		/// Instance version, increment every time the persistance routines change for this object.
		/// </summary>
		static private int m_version = 1;

		/// <summary>
		/// LoadObject rejects any version other than this one, so data saved under a different
		/// version does not load.
		/// </summary>
		[ComVisible(false)]
		public override int GetVersion()
		{
			return m_version;
		}

    [ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetStrings()
    {
      // Adds nothing of its own; the strings come from the base alone.
      MidaVex.GdtAnalysis.GdtPersistancePairCollection strings = base.GetStrings();
      return (strings);
    }

    [ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetIntegers()
    {
      MidaVex.GdtAnalysis.GdtPersistancePairCollection coll = base.GetIntegers();

      // Enums are written as their int values through the public getters, so defaults are saved
      // when the handle is null.
      coll.Add( new GdtPersistancePair( "EvalTech", (int)DesiredComputationTechnique ) );
      // Saved as 1 for inner and 0 otherwise.
      coll.Add( new GdtPersistancePair( "IsInner", IsInner ? 1 : 0) );
      // A bit mask, not a count: plane 1 adds 1, plane 2 adds 2, and the intersect plane adds 4.
      // With plane 2 and the intersect plane set, numFeats is 2 + 4 = 6. LoadObject uses these
      // bits to map the saved features back to their slots.
      int numFeats = ((m_pGdtPlaneFeature1 != null) ? 1 : 0) + ((m_pGdtPlaneFeature2 != null) ? 2 : 0) + ((m_pGdtIntersectPlaneFeature != null) ? 4 : 0);
      coll.Add( new GdtPersistancePair( "SpecifiedFeats", numFeats) );
      coll.Add(new GdtPersistancePair("RequiredSolvedAs", (int)this.RequiredSolvedAs));

      coll.Add(new GdtPersistancePair("WidthTechnique", (int)WidthTechnique));



      return (coll);
    }

    [ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetDoubles()
    {
      MidaVex.GdtAnalysis.GdtPersistancePairCollection coll = base.GetDoubles();

      // Written through the getters, so 0.0 is saved for both when there is no native object.
      coll.Add( new GdtPersistancePair( "NomLength", NomLength ) );
      coll.Add( new GdtPersistancePair( "NomHeight", NomHeight ) );

      return (coll);
    }

    [ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetFeatures()
    {
      MidaVex.GdtAnalysis.GdtPersistancePairCollection coll = base.GetFeatures();

      if (m_pGdtPlaneFeature1 != null) {
        // Each feature is keyed by the text of its IUnknown pointer. The reference that
        // GetIUnknownForObject adds is released straight after the key is made.
        IntPtr  p = Marshal.GetIUnknownForObject(m_pGdtPlaneFeature1);
        coll.Add(new GdtPersistancePair(p.ToString(), m_pGdtPlaneFeature1));
        Marshal.Release(p);
      }

      // Plane 1 is written before plane 2, then the intersect plane. LoadObject reads features by
      // position in this order.
      if (m_pGdtPlaneFeature2 != null) {
        IntPtr  p = Marshal.GetIUnknownForObject(m_pGdtPlaneFeature2);
        coll.Add(new GdtPersistancePair(p.ToString(), m_pGdtPlaneFeature2));
        Marshal.Release(p);
      }

      if (m_pGdtIntersectPlaneFeature != null) {
        IntPtr  p = Marshal.GetIUnknownForObject(m_pGdtIntersectPlaneFeature);
        coll.Add(new GdtPersistancePair(p.ToString(), m_pGdtIntersectPlaneFeature));
        Marshal.Release(p);
      }

      return (coll);
    }

    [ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetAnnotations()
    {
      MidaVex.GdtAnalysis.GdtPersistancePairCollection coll = base.GetAnnotations();
      return (coll);
    }

    [ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection GetRelatedObjects()
    {
      MidaVex.GdtAnalysis.GdtPersistancePairCollection coll = base.GetRelatedObjects();

      // Each getter returns a new default object rather than null when nothing is stored, so all
      // three entries are always written.
      coll.Add( new GdtPersistancePair( "NomCompoundWedge", GetNomCompoundWedge() ) );
      coll.Add( new GdtPersistancePair( "NomOrigin", GetNomOrigin() ) );
      coll.Add( new GdtPersistancePair( "NomWidthLocation", GetNomWidthLocation() ) );

      return (coll);
    }

    [ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures(MidaVex.GdtAnalysis.GdtPersistancePairCollection current)
    {
      // The base's features are collected first; the planes then follow in the same order
      // GetFeatures uses.
      current = base.ReferencedFeatures (current);

      if ( m_pGdtPlaneFeature1 != null) {
        // exists is computed before the pair is appended. The plane is therefore added again if
        // already present, but its own references are walked only the first time it appears.
        bool    exists = false;
        for (int i=0; !exists && i < current.Count; ++i)
          exists = current[i].NamedObject.Equals(m_pGdtPlaneFeature1);
        IntPtr  p = Marshal.GetIUnknownForObject(m_pGdtPlaneFeature1);
        current.Add(new GdtPersistancePair(p.ToString(), m_pGdtPlaneFeature1));
        Marshal.Release(p);
        if (!exists)
          current = m_pGdtPlaneFeature1.ReferencedFeatures(current);
      }

      // Same check-then-append step for the second plane.
      if ( m_pGdtPlaneFeature2 != null) {
        bool    exists = false;
        for (int i=0; !exists && i < current.Count; ++i)
          exists = current[i].NamedObject.Equals(m_pGdtPlaneFeature2);
        IntPtr  p = Marshal.GetIUnknownForObject(m_pGdtPlaneFeature2);
        current.Add(new GdtPersistancePair(p.ToString(), m_pGdtPlaneFeature2));
        Marshal.Release(p);
        if (!exists)
          current = m_pGdtPlaneFeature2.ReferencedFeatures(current);
      }

      // Same check-then-append step for the intersecting plane.
      if ( m_pGdtIntersectPlaneFeature != null) {
        bool    exists = false;
        for (int i=0; !exists && i < current.Count; ++i)
          exists = current[i].NamedObject.Equals(m_pGdtIntersectPlaneFeature);
        IntPtr  p = Marshal.GetIUnknownForObject(m_pGdtIntersectPlaneFeature);
        current.Add(new GdtPersistancePair(p.ToString(), m_pGdtIntersectPlaneFeature));
        Marshal.Release(p);
        if (!exists)
          current = m_pGdtIntersectPlaneFeature.ReferencedFeatures(current);
      }

      return (current);
    }

    [ComVisible(false)]
    public override MidaVex.GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(MidaVex.GdtAnalysis.GdtPersistancePairCollection current)
    {
      // No annotations of its own; the base's result is returned unchanged.
      return (base.ReferencedAnnotations (current));
    }

    [ComVisible(false)]
    [return:MarshalAs(UnmanagedType.U1)]
    public override bool LoadObject(int version,
                       MidaVex.GdtAnalysis.GdtPersistancePairCollection integers,
                       MidaVex.GdtAnalysis.GdtPersistancePairCollection doubles,
                       MidaVex.GdtAnalysis.GdtPersistancePairCollection strings,
                       MidaVex.GdtAnalysis.GdtPersistancePairCollection features,
                       MidaVex.GdtAnalysis.GdtPersistancePairCollection annotations,
                       MidaVex.GdtAnalysis.GdtPersistancePairCollection relatedobjects)
    {
      // The version check comes first, then the base must load its own data, before any wedge
      // field is touched.
      if (version != m_version) {
        return false;
      }
      
      if (!base.LoadObject (version, integers, doubles, strings, features, annotations, relatedobjects)) {
        return false;
      }

      int n1 = 0;

      // Defaults to 0, so data without SpecifiedFeats restores no plane features.
      int traitFlags = 0;
      if (integers != null) {
        for (int i = 0; i < integers.Count; i++)
        {
          GdtPersistancePair pair = integers[i];
          // The casts below unbox, so each NamedObject for these names must hold a boxed int; any
          // other type throws.
          if (pair.Name.CompareTo("EvalTech") == 0)
          {
            ++n1;
            DesiredComputationTechnique = (GdtCompoundWedgeEvalTech)(int)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("IsInner") == 0)
          {
            ++n1;
            // Applied through the IsInner property, so any nonzero value means inner.
            IsInner = ((int)pair.NamedObject != 0);
          }
          else if (pair.Name.CompareTo("SpecifiedFeats") == 0)
          {
            ++n1;
            traitFlags = ((int) pair.NamedObject);
          }
          else if (pair.Name.CompareTo("RequiredSolvedAs") == 0)
          {
            ++n1;
            RequiredSolvedAs = (MidaVex.GdtAnalysis.GdtFeature.GdtFeatureSolvedAs)(int)pair.NamedObject;
          }
          else if (pair.Name.CompareTo("WidthTechnique") == 0)
          {
            ++n1;
            WidthTechnique = (GdtCompoundWedgeWidthTech)(int)pair.NamedObject;
          }


          // Stops once five recognised names have been read, the number GetIntegers writes.
          if (n1 >= 5) break;
        }
      }

      n1 = 0;
      if (doubles != null) {
        for (int i = 0; i < doubles.Count; i++)
        {
          GdtPersistancePair pair = doubles[i];
          if (pair.Name.CompareTo("NomLength") == 0)
          {
            ++n1;
            // Assigning through the properties raises OnNominalModified for each loaded value.
            this.NomLength = (double) pair.NamedObject;
          }
          else if (pair.Name.CompareTo("NomHeight") == 0)
          {
            ++n1;
            this.NomHeight = (double) pair.NamedObject;
          }

          // Stops after the two names that GetDoubles writes.
          if (n1 >= 2) break;
        }
      }

      n1 = 0;
      if (relatedobjects != null) {
        for (int i = 0; i < relatedobjects.Count; i++)
        {
          GdtPersistancePair pair = relatedobjects[i];
          if (pair.Name.CompareTo("NomWidthLocation") == 0)
          {
            ++n1;
            // The as casts turn a wrong type into null, which these setters treat as a clear, or
            // as zeros for NomOrigin.
            this.SetNomWidthLocation(pair.NamedObject as GeoPoint);
          }
          else if (pair.Name.CompareTo("NomOrigin") == 0)
          {
            ++n1;
            this.SetNomOrigin(pair.NamedObject as GeoPoint);
          }
          else if (pair.Name.CompareTo("NomCompoundWedge") == 0)
          {
            ++n1;
            this.SetNomCompoundWedge(pair.NamedObject as GeoWedge);
          }

          // Stops after the three names that GetRelatedObjects writes.
          if (n1 >= 3) break;
        }
      }


      n1 = 0;
      // The loop walks mask bits 0 to 2 while n1 indexes features in order. For example, a mask of
      // 2 makes features[0] plane 2. Bit 2 is the intersect plane.
      for (int i = 0; features != null && i < 3; ++i) 
      {
        // With a mask of 5, features[0] becomes plane 1 and features[1] the intersect plane. A set
        // bit with no feature left at index n1 is skipped.
        if (((1 << i) & traitFlags) != 0)
          if (i == 0) {
            if (n1 < features.Count)
            {
              GdtPersistancePair pair = features[n1];
              this.SetPlaneFeature1( pair.NamedObject as GdtFeature );
              n1++;
            }
          } else if (i == 1) {
            if (n1 < features.Count)
            {
              GdtPersistancePair pair = features[n1];
              this.SetPlaneFeature2( pair.NamedObject as GdtFeature );
              n1++;
            }
          } else if (i == 2) {
            if (n1 < features.Count)
            {
              GdtPersistancePair pair = features[n1];
              this.SetIntersectPlaneFeature( pair.NamedObject as GdtFeature );
              n1++;
            }
          } 
      }

      // Returns true even when entries were missing; anything not found keeps its current value.
      return true;
    }
    /// <summary>
    /// A string describing the object type
    /// </summary>
    [Description("A string describing the object type")]
    public override String ToString()
    {
      // The type name comes from a resource string, not from the class name.
      return Module1.ResourceString("IDS_COMPOUNDWEDGE");
    }
    #endregion

		#region Dispose

    // Releases the native wedge with the 816 bytes it was allocated with.
    private unsafe void ReleaseNative()
    {
      Module1.ReleaseObject(this.m_pCGDTCompoundWedge, 816ul);
      // Clearing the handle makes later getters return defaults and setters skip the native write.
      this.m_pCGDTCompoundWedge = null;
    }

    private void InternalDispose()
    {
      ReleaseNative();
    }
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing)
    {
      // Both branches release the native block. base.Dispose sits in finally, so it runs even if
      // the release throws.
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
