/*
 * Wraps a native GDT feature pointer for managed and COM callers and registers each wrapper in the
 * shared CFeatureMap, so native feature pointers can be turned back into their managed wrappers. A
 * derived class supplies the native object through SetFeature, which also hands it to the base as
 * an IGDTObject. The public and protected methods forward to that native object: checks of which
 * GDT types fit the feature, probe and compensated points, external point sources, construction
 * points and sub-features. Persistence adds only a feature version integer to the base pairs.
 * Disposal takes the wrapper out of the map and frees the native wrapper of a managed external
 * source.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;
using MidaVex.Mapping;

namespace MidaVex.GdtAnalysis
{
  [Guid("1719CE0C-FFE2-48A4-8FF1-E2F24442415E")]
  [ClassInterface(ClassInterfaceType.AutoDual)]
  [ComVisible(true)]
  [CLSCompliant(true)]
  [System.ComponentModel.Description("A GDT feature object, base class for all feature types.")]
  public abstract partial class GdtFeature : GdtObject, IGdtPersistance
  {
    /// <summary>
    /// Written under the key FeatureVersion by GetIntegers and returned by GetVersion; the new
    /// modifier hides the base member of the same name, so code in the base class still reads its
    /// own value.
    /// </summary>
    private static new int m_version = 1;
    /// <summary>
    /// Native feature this wrapper forwards to, and the key under which the wrapper sits in
    /// CFeatureMap; it is null until SetFeature and again after ClearFromMap.
    /// </summary>
    private unsafe IGDTFeature* m_pGDTFeature;
    /// <summary>
    /// Managed external source that m_externalSourceUnmanaged wraps; both are set together in
    /// InternalSetExternalSource and cleared together in ReleaseExternalSource.
    /// </summary>
    private IGdtProbeAndCompPointExternalSource m_externalSource;
    /// <summary>
    /// Native wrapper around m_externalSource; it is allocated with ExternalSourceSize bytes and
    /// freed only by ReleaseExternalSource.
    /// </summary>
    private unsafe MeasureDataExternalSource* m_externalSourceUnmanaged;

    [System.ComponentModel.Description("defines the angle between origin type.")]
    [ComVisible(true), Guid("39B46D1F-D654-4BBF-B073-6E63CF8FC2F3")]
    public enum GdtAngleBetweenOriginType
    {
      DistancePlane,
      DistanceLine,
      NotValid
    }

    /// <summary>
    /// Shares member names with GdtAngleBetweenOriginType but not values: NotValid is 2 there and 3
    /// here, so convert between the two enums by name, not by casting.
    /// </summary>
    [System.ComponentModel.Description("Defines the distance between origin type.")]
    [ComVisible(true), Guid("B13DD650-8F08-4AAB-A07C-75EEB2EB3275")]
    public enum GdtDistanceBetweenOriginType
    {
      DistancePlane = 0,
      DistanceLine,
      DistancePoint,
      NotValid
    }

    /// <summary>
    /// Describes the method used to solve the feature.
    /// </summary>
    [ComVisible(true), Guid("A85160E9-E5DA-4EE5-8BC7-DC6070D8BE6E")]
    [System.ComponentModel.Description("Defines the method used to solve a feature.")]
    public enum GdtFeatureSolvedAs
    {
      /// <summary>
      /// NotSolved is 0, the default value of a field of this type.
      /// </summary>
      NotSolved = 0,
      SolvedAsCylinder,
      SolvedAsSphere,
      SolvedAsCircle,
      SolvedAsPlane,
      SolvedAsLine,
      SolvedAsPoint,
      SolvedAsCone,
      SolvedAsClosedSlot,
      SolvedAsEllipse,
      SolvedAsNotch,
      SolvedAsTorus,
      SolvedAsHexagon,
    }

    /// <summary>
    /// Method to return the referenced features that are not required for controlling feature
    /// </summary>
    /// <returns>The referenced features that are not required for controlling feature</returns>
    [System.ComponentModel.Description("Method to return the referenced features that are not required for controlling feature.")]
    public virtual GdtObjectCollection GetNotRequiredReferenceFeatures()
    {
      // The base gives a new empty collection on each call; derived features override this to
      // return their own references.
      return new GdtObjectCollection();
    }

    /// <summary>
    /// Method to return if the feature is valid for the input GDT type
    /// </summary>
    /// <param name="gdtType">The type of GDT to check against the feature</param>
    /// <returns>True if the feature is valid for the GDT, false otherwise</returns>
    [System.ComponentModel.Description("Method to return if the feature is valid for the input GDT type.")]
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool IsValidFor(Type gdtType)
    {
      // Chooses the native identifier by exact type equality, so a class derived from one of these
      // GDT types matches none of them and ends in false.
      if (gdtType == typeof(GdtFlatness))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_FLATNESS_C);
      }

      if (gdtType == typeof(GdtCylindricity))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_CYLINDRICITY_C);
      }

      if (gdtType == typeof(GdtDiameter))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_DIAMETER_C);
      }

      if (gdtType == typeof(GdtRadius))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_RADIUS_C);
      }

      if (gdtType == typeof(GdtWidth))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_WIDTH_C);
      }

      if (gdtType == typeof(GdtLength))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_LENGTH_C);
      }

      if (gdtType == typeof(GdtDatum))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_DATUM_C);
      }

      if (gdtType == typeof(GdtPosition))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_POSITION_C);
      }

      if (gdtType == typeof(GdtCompositePosition))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_COMPOSITE_POSITION_C);
      }

      if (gdtType == typeof(GdtAngularity))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_ANGULARITY_C);
      }

      if (gdtType == typeof(GdtPerpendicularity))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_PERPENDICULARITY_C);
      }

      if (gdtType == typeof(GdtParallelism))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_PARALLELISM_C);
      }

      if (gdtType == typeof(GdtStraightness))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_STRAIGHTNESS_C);
      }

      if (gdtType == typeof(GdtCircularity))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_CIRCULARITY_C);
      }

      if (gdtType == typeof(GdtCircularRunout))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_CIRCULAR_RUNOUT_C);
      }

      if (gdtType == typeof(GdtTotalRunout))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_TOTAL_RUNOUT_C);
      }

      if (gdtType == typeof(GdtSymmetry))
      {
        // GdtSymmetry is checked with the central symmetry identifier.
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_CENTRAL_SYMMETRY_C);
      }

      if (gdtType == typeof(GdtConcentricity))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_CONCENTRICITY_C);
      }

      if (gdtType == typeof(GdtSurfaceProfile))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_SURFACE_PROFILE_C);
      }

      if (gdtType == typeof(GdtLineProfile))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_LINE_PROFILE_C);
      }

      if (gdtType == typeof(GdtCompositeSurfaceProfile))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_COMPOSITE_SURFACE_PROFILE_C);
      }

      if (gdtType == typeof(GdtCompositeLineProfile))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_COMPOSITE_LINE_PROFILE_C);
      }

      if (gdtType == typeof(GdtCorTol))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_COR_TOL_C);
      }

      if (gdtType == typeof(GdtDistanceBetween))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_DISTANCE_BETWEEN_C);
      }

      if (gdtType == typeof(GdtAngleBetween))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_ANGLE_BETWEEN_C);
      }

      if (gdtType == typeof(GdtConeAngle))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_CONE_ANGLE_C);
      }

      if (gdtType == typeof(GdtCounterBore))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_COUNTERBORE_C);
      }

      if (gdtType == typeof(GdtCounterSinkAngle))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_COUNTERSINK_ANGLE_C);
      }

      if (gdtType == typeof(GdtCounterSinkDiameter))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_COUNTERSINK_DIAMETER_C);
      }

      if (gdtType == typeof(GdtDepth))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_DEPTH_C);
      }

      if (gdtType == typeof(GdtChamferDimension))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_CHAMFER_DIMENSION_C);
      }

      if (gdtType == typeof(GdtCompositeDistanceBetween))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_COMPOSITE_DISTANCE_BETWEEN_C);
      }

      if (gdtType == typeof(GdtSurfaceFinish))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_SURFACE_FINISH_C);
      }

      if (gdtType == typeof(GdtPatternAngleBetween))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_PATTERN_ANGLE_BETWEEN_C);
      }

      if (gdtType == typeof(GdtTangency))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_TANGENCY_C);
      }

      if (gdtType == typeof(GdtRoughness))
      {
        return this.m_pGDTFeature->IsValidFor(GDTIdentifier.GDT_ROUGHNESS_C);
      }

      // Reached for any type not listed, and for a null gdtType, since no typeof comparison
      // matches null; the native feature is not asked in that case.
      return false;
    }

    [ComVisible(false)]
    public override int GetVersion()
    {
      // Reads this class's static, not the hidden base field.
      return GdtFeature.m_version;
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetStrings()
    {
      // The feature level adds no strings of its own.
      GdtPersistancePairCollection coll = base.GetStrings();
      return coll;
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetIntegers()
    {
      GdtPersistancePairCollection coll = base.GetIntegers();

      // Boxed because the persistence pair holds its value as a ValueType.
      ValueType value = GdtFeature.m_version;

      // Appended after the base pairs, so the base entries keep their order.
      coll.Add(new GdtPersistancePair("FeatureVersion", value));

      return coll;
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetDoubles()
    {
      // This override and the ones below pass straight through: the feature level adds nothing to
      // doubles, features, annotations, related objects or references.
      return base.GetDoubles();
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetFeatures()
    {
      return base.GetFeatures();
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetAnnotations()
    {
      return base.GetAnnotations();
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection GetRelatedObjects()
    {
      return base.GetRelatedObjects();
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
    {
      return base.ReferencedFeatures(current);
    }

    [ComVisible(false)]
    public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
    {
      return base.ReferencedAnnotations(current);
    }

    protected unsafe GdtFeature()
      : base()
    {
      // If anything before initSuccess = true throws, the finally block disposes the base so a
      // half-built object holds nothing.
      bool initSuccess = false;

      try
      {
        // A new feature has no native object; the methods that check for null give defaults until
        // a derived class calls SetFeature.
        m_pGDTFeature = null;
        m_externalSource = null;
        m_externalSourceUnmanaged = null;

        initSuccess = true;
      }

      finally
      {
        if (!initSuccess)
        {
          base.Dispose(true);
        }
      }
    }

    /// <summary>
    /// Moves the map entry from the old native pointer to the new one, so the map never keeps the
    /// old pointer pointing at this wrapper; the old native object is not freed here.
    /// </summary>
    private protected unsafe void SetFeature(IGDTFeature* obj)
    {
      IGDTFeature* currentFeature = m_pGDTFeature;

      if (currentFeature != null)
      {
        // Erase must come before the field changes, because the field still holds the old key.
        CFeatureMap.TheInstance().Erase(currentFeature);

        m_pGDTFeature = obj;
        CFeatureMap.TheInstance().Add(obj, this);     
      }
      else 
      {
        m_pGDTFeature = obj;
        CFeatureMap.TheInstance().Add(obj, this);
      }

      // The base keeps the same pointer, seen as an IGDTObject.
      SetObject((IGDTObject*)obj);
    }

    /// <summary>
    /// Only removes the map entry and forgets the pointer; the native object is not freed, and the
    /// pointer given to the base through SetObject is left as it was.
    /// </summary>
    private protected unsafe void ClearFromMap()
    {
      IGDTFeature* currentFeature = m_pGDTFeature;

      if (currentFeature != null)
      {
        CFeatureMap.TheInstance().Erase(currentFeature);

        m_pGDTFeature = null;
      }
    }

    /// <summary>
    /// A null pointer gives null without consulting the map; otherwise the result is whatever
    /// wrapper GetWrapper writes into featureWrapper, or null if it writes none.
    /// </summary>
    internal static unsafe GdtFeature GetFeatureWrapper(IGDTFeature* feat)
    {
      GdtFeature featureWrapper = null;

      if (feat != null)
      {
        CFeatureMap.TheInstance().GetWrapper(feat, ref featureWrapper);
      }

      return featureWrapper;
    }

    /// <summary>
    /// This method and the next two are static and forward to the single shared map, so they act on
    /// all features at once, not on one instance.
    /// </summary>
    internal static void OnBeforeSerialize()
    {
      CFeatureMap.TheInstance().OnBeforeSerialize();
    }

    internal static void OnAfterSerialize()
    {
      CFeatureMap.TheInstance().OnAfterSerialize();
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasReferenceFeatures()
    {
      return CFeatureMap.TheInstance().HasReferenceFeatures();
    }

    /// <summary>
    /// disposing true means explicit disposal, false the finalizer path. Base disposal sits in finally on
    /// both paths, so it runs even if the feature cleanup throws. The attribute lets
    /// corrupted-state exceptions raised in native code reach these handlers.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // False is the finalizer path: only the feature's own cleanup runs, then the base is
      // disposed with false.
      if (!disposing) 
      {
        try
        {
          this.CleanUp();
        }
        finally
        {
          base.Dispose(false);
        } 
      }
      else 
      {
        // The disposing path runs the same cleanup as the finalizer path, reached through Destroy.
        try
        {
          // Destroy leads to the same CleanUp as the finalizer path, followed by
          // base.Dispose(true).
          this.Destroy();
        }
        finally
        {
          base.Dispose(true);
        }
      }
    }

    #region Supplementary methods

    /// <summary>
    /// Same as CleanUp; Dispose reaches cleanup through this on the disposing path.
    /// </summary>
    private void Destroy()
    {
      this.CleanUp();
    }

    /// <summary>
    /// The feature's own cleanup: leaves the feature map, releases the native wrapper of the
    /// external source and forgets the managed source. The native feature itself is released by
    /// the derived class that allocated it.
    /// </summary>
    private unsafe void CleanUp()
    {
      // Leaves the map first, then frees the external source wrapper; neither step frees the
      // native feature.
      this.ClearFromMap();
      this.ReleaseExternalSource();
    }

    private unsafe void ReleaseExternalSource()
    {
      // Both fields are cleared before the release, so a second call, for example from a later
      // setter or a repeated Dispose, finds null and frees nothing twice.
      MeasureDataExternalSource* externalSourceUnmanaged = m_externalSourceUnmanaged;
      m_externalSourceUnmanaged = null;
      m_externalSource = null;
      if (externalSourceUnmanaged != null)
      {
        // Released with the same byte count it was allocated with in InternalSetExternalSource.
        Module1.ReleaseObject(externalSourceUnmanaged, ExternalSourceSize);
      }
    }

    /// <summary>
    /// Size of the native MeasureDataExternalSource that wraps a managed external source.
    /// </summary>
    private const ulong ExternalSourceSize = 16ul;

    #endregion

    #region Probe and compensated points

    [System.ComponentModel.Description("Returns the number of probe points.")]
    [ComVisible(false)]
    public unsafe int GetNbProbePoints()
    {
      // A feature with no native object reports 0 points; the next method relies on this for its
      // count.
      return m_pGDTFeature != null ? m_pGDTFeature->GetNbProbePoints() : 0;
    }

    [System.ComponentModel.Description("Returns the number of compensated points.")]
    [ComVisible(false)]
    public unsafe int GetNbCompPoints()
    {
      return m_pGDTFeature != null ? m_pGDTFeature->GetNbCompPoints() : 0;
    }

    /// <summary>
    /// A copy of the probe points (those of the external source when one is set).
    /// </summary>
    private protected unsafe ProbePointCollection InternalGetProbePoints()
    {
      // With no native feature the count is 0, so an empty collection is returned. Each point is a
      // new managed ProbePoint filled by the native GetProbePoint, whose result is ignored here.
      ProbePointCollection pts = new ProbePointCollection();
      int count = GetNbProbePoints();
      for (int i = 0; i < count; i++)
      {
        ProbePoint pt = new ProbePoint();
        m_pGDTFeature->GetProbePoint(i, pt.GetInternalObject());
        pts.Add(pt);
      }
      return pts;
    }

    /// <summary>
    /// Replaces the probe points (and drops the compensated points and the external source).
    /// </summary>
    private protected unsafe void InternalSetProbePoints(ProbePointCollection pts)
    {
      // With no native feature nothing changes, not even the external source.
      if (m_pGDTFeature == null)
      {
        return;
      }
      // The source is released first; otherwise the feature would keep reading its points from the
      // source instead of the ones added below.
      ReleaseExternalSource();
      m_pGDTFeature->ClearProbePoints();
      // A null collection just leaves the feature empty, and null entries are skipped: three
      // entries with a null middle one add two points.
      for (int i = 0; pts != null && i < pts.Count; i++)
      {
        if (pts[i] != null && pts[i].GetInternalObject() != null)
        {
          m_pGDTFeature->AddProbePoint(pts[i].GetInternalObject());
        }
      }
    }

    private protected unsafe void InternalSetProbePoints(IProbePointAccess source)
    {
      if (m_pGDTFeature == null)
      {
        return;
      }
      ReleaseExternalSource();
      m_pGDTFeature->ClearProbePoints();
      // A null source or a count of zero or less leaves the feature cleared, with no probe points.
      int count = source != null ? source.GetNbProbePoints() : 0;
      if (count <= 0)
      {
        return;
      }
      // One native point is allocated once and refilled for each index. The finally block deletes
      // it even if the source throws midway, and in that case the points added before the throw
      // stay on the feature.
      CProbePoint* pt = Module1.ConstructProbePoint((CProbePoint*)Module1.@new(136ul));
      try
      {
        for (int i = 0; i < count; i++)
        {
          // Reset to 0 on every pass, so any value the source does not write is 0 rather than the
          // previous point's value.
          double nx = 0, ny = 0, nz = 0, ni = 0, nj = 0, nk = 0, ax = 0, ay = 0, az = 0, ai = 0, aj = 0, ak = 0, r = 0;
          source.GetProbePoint(i, ref nx, ref ny, ref nz, ref ni, ref nj, ref nk, ref ax, ref ay, ref az, ref ai, ref aj, ref ak, ref r);
          Module1.SetPoint(Module1.GetNomPoint(pt), nx, ny, nz);
          Module1.SetVector(Module1.GetNomNormal(pt), ni, nj, nk);
          Module1.SetPoint(Module1.GetActPoint(pt), ax, ay, az);
          Module1.SetVector(Module1.GetActNormal(pt), ai, aj, ak);
          // Probe points carry a radius as well; compensated points below do not.
          Module1.SetProbeRadius(pt, r);
          m_pGDTFeature->AddProbePoint(pt);
        }
      }
      finally
      {
        // Deleted with the same size as in the allocation above.
        Module1.delete(pt, 136ul);
      }
    }

    /// <summary>
    /// A copy of the compensated points: the external source's, the ones set, or else the probe
    /// points compensated.
    /// </summary>
    private protected unsafe CompPtCollection InternalGetCompPts()
    {
      // Copies through the native GetCompPoint one index at a time; with no native feature the
      // count is 0 and the collection is empty.
      CompPtCollection pts = new CompPtCollection();
      int count = GetNbCompPoints();
      for (int i = 0; i < count; i++)
      {
        CompPt pt = new CompPt();
        m_pGDTFeature->GetCompPoint(i, pt.GetInternalObject());
        pts.Add(pt);
      }
      return pts;
    }

    /// <summary>
    /// The flags go through as their integer value, and startIndex and count go through unchecked;
    /// with no native feature the result is an empty array, not null.
    /// </summary>
    private protected unsafe double[] InternalGetCompPts(int startIndex, int count, CompPtFlags flags)
    {
      if (m_pGDTFeature == null)
      {
        return new double[0];
      }
      return m_pGDTFeature->GetCompPointDoubles(startIndex, count, (int)flags);
    }

    /// <summary>
    /// Replaces the compensated points (and drops the external source); the probe points stay.
    /// </summary>
    private protected unsafe void InternalSetCompPoints(CompPtCollection pts)
    {
      if (m_pGDTFeature == null)
      {
        return;
      }
      // Only the compensated points are cleared; probe points remain, but the external source is
      // dropped as in the probe setters.
      ReleaseExternalSource();
      m_pGDTFeature->ClearCompPoints();
      for (int i = 0; pts != null && i < pts.Count; i++)
      {
        if (pts[i] != null && pts[i].GetInternalObject() != null)
        {
          m_pGDTFeature->AddCompPoint(pts[i].GetInternalObject());
        }
      }
    }

    private protected unsafe void InternalSetCompPoints(ICompPointAccess source)
    {
      if (m_pGDTFeature == null)
      {
        return;
      }
      ReleaseExternalSource();
      m_pGDTFeature->ClearCompPoints();
      // As for probe points, a null source or a count of zero or less leaves no compensated
      // points.
      int count = source != null ? source.GetNbCompPoints() : 0;
      if (count <= 0)
      {
        return;
      }
      // The same single-allocation pattern as the probe setter, with its own size that must match
      // the delete below.
      CCompPt* pt = Module1.ConstructCompPt((CCompPt*)Module1.@new(144ul));
      try
      {
        for (int i = 0; i < count; i++)
        {
          double nx = 0, ny = 0, nz = 0, ni = 0, nj = 0, nk = 0, ax = 0, ay = 0, az = 0, ai = 0, aj = 0, ak = 0;
          source.GetCompPoint(i, ref nx, ref ny, ref nz, ref ni, ref nj, ref nk, ref ax, ref ay, ref az, ref ai, ref aj, ref ak);
          Module1.SetPoint(Module1.GetNomPoint(pt), nx, ny, nz);
          // Compensated normals go through SetUnitVector, while probe normals go through
          // SetVector.
          Module1.SetUnitVector(Module1.GetNomNormal(pt), ni, nj, nk);
          Module1.SetPoint(Module1.GetActPoint(pt), ax, ay, az);
          Module1.SetUnitVector(Module1.GetActNormal(pt), ai, aj, ak);
          m_pGDTFeature->AddCompPoint(pt);
        }
      }
      finally
      {
        Module1.delete(pt, 144ul);
      }
    }

    /// <summary>
    /// If there is no native feature, or the native GetProbePoint returns false, no ref argument is
    /// written and the caller keeps its own values.
    /// </summary>
    private protected unsafe void InternalGetProbePoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK, ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK, ref double rubyRadius)
    {
      if (m_pGDTFeature == null)
      {
        return;
      }
      CProbePoint* pt = Module1.ConstructProbePoint((CProbePoint*)Module1.@new(136ul));
      try
      {
        // A scratch native point receives the copy and is deleted in finally once its values have
        // been read out.
        if (m_pGDTFeature->GetProbePoint(index, pt))
        {
          nomPointX = *Module1.PointX(Module1.GetNomPoint(pt));
          nomPointY = *Module1.PointY(Module1.GetNomPoint(pt));
          nomPointZ = *Module1.PointZ(Module1.GetNomPoint(pt));
          nomNormalI = *Module1.VectorI(Module1.GetNomNormal(pt));
          nomNormalJ = *Module1.VectorJ(Module1.GetNomNormal(pt));
          nomNormalK = *Module1.VectorK(Module1.GetNomNormal(pt));
          actPointX = *Module1.PointX(Module1.GetActPoint(pt));
          actPointY = *Module1.PointY(Module1.GetActPoint(pt));
          actPointZ = *Module1.PointZ(Module1.GetActPoint(pt));
          actNormalI = *Module1.VectorI(Module1.GetActNormal(pt));
          actNormalJ = *Module1.VectorJ(Module1.GetActNormal(pt));
          actNormalK = *Module1.VectorK(Module1.GetActNormal(pt));
          rubyRadius = Module1.GetProbeRadius(pt);
        }
      }
      finally
      {
        Module1.delete(pt, 136ul);
      }
    }

    /// <summary>
    /// Same contract as InternalGetProbePoint without the radius: outputs stay untouched when there
    /// is no feature or the native call returns false.
    /// </summary>
    private protected unsafe void InternalGetCompPoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK, ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK)
    {
      if (m_pGDTFeature == null)
      {
        return;
      }
      CCompPt* pt = Module1.ConstructCompPt((CCompPt*)Module1.@new(144ul));
      try
      {
        if (m_pGDTFeature->GetCompPoint(index, pt))
        {
          nomPointX = *Module1.PointX(Module1.GetNomPoint(pt));
          nomPointY = *Module1.PointY(Module1.GetNomPoint(pt));
          nomPointZ = *Module1.PointZ(Module1.GetNomPoint(pt));
          // Compensated-point normals are read through a cast to CVector* before the component
          // accessors are used.
          nomNormalI = *Module1.VectorI((CVector*)Module1.GetNomNormal(pt));
          nomNormalJ = *Module1.VectorJ((CVector*)Module1.GetNomNormal(pt));
          nomNormalK = *Module1.VectorK((CVector*)Module1.GetNomNormal(pt));
          actPointX = *Module1.PointX(Module1.GetActPoint(pt));
          actPointY = *Module1.PointY(Module1.GetActPoint(pt));
          actPointZ = *Module1.PointZ(Module1.GetActPoint(pt));
          actNormalI = *Module1.VectorI((CVector*)Module1.GetActNormal(pt));
          actNormalJ = *Module1.VectorJ((CVector*)Module1.GetActNormal(pt));
          actNormalK = *Module1.VectorK((CVector*)Module1.GetActNormal(pt));
        }
      }
      finally
      {
        Module1.delete(pt, 144ul);
      }
    }

    /// <summary>
    /// Takes the points from a native source held outside the feature; null goes back to the
    /// points set on the feature.
    /// </summary>
    private protected unsafe void InternalSetExternalSource(global::GDTAnalysis.IProbeAndCompPointExternalSource* probeAndCompPoints)
    {
      // Any earlier managed wrapper is freed even when there is no native feature; the native
      // source pointer is passed as given and is not freed by this class.
      ReleaseExternalSource();
      if (m_pGDTFeature != null)
      {
        m_pGDTFeature->SetExternalSource(probeAndCompPoints);
      }
    }

    /// <summary>
    /// Takes the points from a managed source held outside the feature; null goes back to the
    /// points set on the feature.
    /// </summary>
    private protected unsafe void InternalSetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
    {
      // Freed before the null checks, so the previous wrapper goes away even when there is no
      // feature or the new source is null.
      ReleaseExternalSource();
      if (m_pGDTFeature == null)
      {
        return;
      }
      if (probeAndCompPoints == null)
      {
        m_pGDTFeature->SetExternalSource(null);
        return;
      }
      // If ConstructMeasureDataExternalSource throws, the constructed flag stays false and the raw
      // memory is deleted; m_externalSourceUnmanaged is then still null from the release above,
      // and the exception propagates.
      MeasureDataExternalSource* allocated = (MeasureDataExternalSource*)Module1.@new(ExternalSourceSize);
      bool constructed = false;
      try
      {
        m_externalSourceUnmanaged = Module1.ConstructMeasureDataExternalSource(allocated, probeAndCompPoints);
        constructed = true;
      }
      finally
      {
        if (!constructed)
        {
          Module1.delete(allocated, ExternalSourceSize);
        }
      }
      // The managed source is kept alongside its native wrapper, and both are cleared together
      // later.
      m_externalSource = probeAndCompPoints;
      // The native feature reads points through the wrapper, viewed as the native source
      // interface.
      m_pGDTFeature->SetExternalSource((global::GDTAnalysis.IProbeAndCompPointExternalSource*)m_externalSourceUnmanaged);
    }

    #endregion

    #region Constructions

    /// <summary>
    /// Method to return the points this feature offers to a construction
    /// </summary>
    [System.ComponentModel.Description("Returns the collection of points that would be used in a construction.")]
    [return: MarshalAs(UnmanagedType.U1)]
    public virtual unsafe bool GetConstructPoints(GdtActualNominal which, MidaVex.Geometry.GeoPointCollection pts)
    {
      // Returns false when there is no feature or no collection. The collection is appended to,
      // not cleared first.
      if (m_pGDTFeature == null || pts == null)
      {
        return false;
      }
      double[] xyz = m_pGDTFeature->GetConstructPoints((GDTActualNominal)which);
      if (xyz == null)
      {
        return false;
      }
      // Reads the array as x, y, z triples and drops a trailing incomplete one: 7 doubles give
      // points at i = 0 and 3, and i = 6 stops because 8 < 7 is false.
      for (int i = 0; i + 2 < xyz.Length; i += 3)
      {
        pts.Add(new MidaVex.Geometry.GeoPoint(xyz[i], xyz[i + 1], xyz[i + 2]));
      }
      // True even when the native array was empty and no point was added.
      return true;
    }

    /// <summary>
    /// Method to return the sub-features of a construction
    /// </summary>
    [System.ComponentModel.Description("Returns the collection of sub-features.")]
    public virtual unsafe GdtAppliedFeatureCollection GetSubFeatures()
    {
      GdtAppliedFeatureCollection feats = new GdtAppliedFeatureCollection();
      // No native feature means no sub-features and an empty collection.
      int count = m_pGDTFeature != null ? m_pGDTFeature->GetNbSubFeatures() : 0;
      for (int i = 0; i < count; i++)
      {
        // Starts as actual; the native call may overwrite it with the way this sub-feature is
        // applied.
        GDTActualNominal which = GDTActualNominal.GDT_ACTUAL;
        GdtFeature feature = GetFeatureWrapper(m_pGDTFeature->GetSubFeature(i, &which));
        // Sub-features with no wrapper in the map are skipped, so the collection can hold fewer
        // items than the native count.
        if (feature != null)
        {
          feats.Add(new GdtAppliedFeature(feature, (GdtActualNominal)which));
        }
      }
      return feats;
    }

    /// <summary>
    /// Method to set the sub-features of a construction
    /// </summary>
    [System.ComponentModel.Description("Method to set the sub-features.")]
    public virtual unsafe void SetSubFeatures(GdtAppliedFeatureCollection feats)
    {
      if (m_pGDTFeature == null)
      {
        return;
      }
      // Cleared before the null check on feats, so passing null removes all sub-features.
      m_pGDTFeature->ClearSubFeatures();
      for (int i = 0; feats != null && i < feats.Count; i++)
      {
        GdtAppliedFeature applied = feats[i];
        if (applied != null && applied.Feature != null)
        {
          // Each entry's wrapper supplies its native pointer, cast to IGDTFeature*; entries that
          // are null or have no Feature are skipped.
          m_pGDTFeature->AddSubFeature((IGDTFeature*)applied.Feature.GetNativePointer(), (GDTActualNominal)applied.ActualNominal);
        }
      }
    }

    #endregion
  }
}
