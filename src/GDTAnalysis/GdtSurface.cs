using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using GDTAnalysis;
using MidaVex.Geometry;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
    /// *************************************************************************************
    /// <summary>A surface feature object.</summary>
    /// *************************************************************************************
    [DescriptionAttribute("A surface feature object.")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [GuidAttribute("AD254D1C-FF13-4ad4-AD26-DF9AAC4183DE")]
    [ComVisible(true)]

    [CLSCompliant(true)]
    public partial class GdtSurface : GdtFeature, IMeasurePoints, ICloneable, IGdtPersistance
    {

        /// ********************************************************************************
        /// <summary>Create a new surface feature object.</summary>
        /// ********************************************************************************
        public unsafe GdtSurface()
            : base()
        {
            bool constructed = false;
            try
            {
                // Reserves 760 bytes of native memory for the surface object; the same size must
                // be passed to Module1.delete below.
                CGDTSurface* pMemory = (CGDTSurface*)Module1.@new(760ul);
                CGDTSurface* pCGDTSurface = null;
                bool initialized = false;
                // If Module1.ConstructSurface throws, initialized stays false and the finally block frees
                // pMemory, so a failed initialisation does not leak the allocation.
                try
                {
                    // When the allocation returns null, pCGDTSurface stays null and the feature is
                    // built with no native surface; DatumDefinitionType then reports Default.
                    if (pMemory != null)
                        pCGDTSurface = Module1.ConstructSurface(pMemory);
                    initialized = true;
                }
                finally
                {
                    if (!initialized)
                        Module1.delete(pMemory, 760ul);
                }

                // From here on the native object is owned by this instance and is released through
                // ReleaseNative in Dispose.
                m_pCGDTSurface = pCGDTSurface;

                SetFeature((IGDTFeature*)pCGDTSurface);

                m_cadProjector = null;
                m_pProfileCadProjector = null;
                constructed = true;
            }
            finally
            {
                // Any exception after the allocation leaves constructed false, so the base object
                // is disposed before the exception leaves the constructor.
                if (!constructed)
                    base.Dispose( true );
            }
        }

        #region IGdtPersistance Members
        /// <summary>
        /// LoadObject accepts only data saved with this exact number, so change it whenever the set
        /// or meaning of the saved pairs changes.
        /// </summary>
        private static int m_version = 1;
        [ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            GdtPersistancePairCollection strings = base.GetStrings();

            return strings;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection integers = base.GetIntegers();

            // Enums are stored as plain ints, so the numeric values of
            // GdtDatumSurfaceEvaluationTech must stay fixed for saved data to load back.
            object eval = (int)DatumSurfaceEvaluationTechnique;
            // The pair names written here must match the names LoadObject compares against,
            // character for character.
            integers.Add(new GdtPersistancePair("DatumSurfaceEvaluationTechnique", eval));

            // Saved separately from the transform because LoadObject needs this value before it
            // can apply DatumDefinitionTransform.
            object defType = (int)DatumDefinitionType;
            integers.Add(new GdtPersistancePair("DatumDefinitionType", defType));
 
            return integers;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection doubles = base.GetDoubles();

            return doubles;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection features = base.GetFeatures();

            return features;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            GdtPersistancePairCollection annotations = base.GetAnnotations();

            return annotations;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection relatedObjects = base.GetRelatedObjects();

            GeoPlane plane = GetNominalDatumPlane();
            // Plane, line and transform are written in this order, but LoadObject finds them by
            // name, so the order is not part of the format.
            relatedObjects.Add(new GdtPersistancePair("NominalDatumPlane", plane));

            GeoLine line = GetNominalDatumLine();
            relatedObjects.Add(new GdtPersistancePair("NominalDatumLine", line));
            
            GeoTransform transform = GetDatumDefinitionTransform();
            relatedObjects.Add(new GdtPersistancePair("DatumDefinitionTransform", transform));

            return relatedObjects;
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

        [ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Any other version is refused outright, with nothing applied, not even the base class
            // data.
            if (version != m_version)
                return false;

            int loaded = 0;
            // Stays Default when no DatumDefinitionType pair is present, and that value is then
            // used for the transform below.
            GdtDatumDefinitionType type = GdtDatumDefinitionType.Default;
            if (integers != null)
            {
                for (int i = 0; i < integers.Count; ++i)
                {
                    GdtPersistancePair pair = integers[i];

                    // Names are compared by exact string value; a pair with an unknown name is
                    // skipped.
                    if (pair.Name.CompareTo("DatumSurfaceEvaluationTechnique") == 0)
                    {
                        ++loaded;
                        // The cast unboxes an int, so a NamedObject that is null or not a boxed
                        // int throws instead of being skipped.
                        DatumSurfaceEvaluationTechnique = (GdtDatumSurfaceEvaluationTech)((int)pair.NamedObject);
                    }
                    else if (pair.Name.CompareTo("DatumDefinitionType") == 0)
                    {
                        ++loaded;
                        // Only kept locally here; the type takes effect through SetDatumDefinition
                        // together with the transform.
                        type = (GdtDatumDefinitionType)((int)pair.NamedObject);
                    }
                    // Scanning stops as soon as two matching pairs have been seen, so for a name
                    // that appears more than once only the first is used.
                    if (loaded >= 2)
                        break;
                }
            }

            // Related objects are read after the integers, because the definition type has to be
            // known before the transform is applied.
            int loadedRelated = 0;
            if (relatedobjects != null)
            {
                for (int i = 0; i < relatedobjects.Count; ++i)
                {
                    GdtPersistancePair pair = relatedobjects[i];

                    if (pair.Name.CompareTo("NominalDatumPlane") == 0)
                    {
                        ++loadedRelated;
                        // as yields null when the stored object is of another type, and that null
                        // is passed to the setter.
                        SetNominalDatumPlane(pair.NamedObject as GeoPlane);
                    }
                    else if (pair.Name.CompareTo("NominalDatumLine") == 0)
                    {
                        ++loadedRelated;
                        SetNominalDatumLine(pair.NamedObject as GeoLine);
                    }
                    else if (pair.Name.CompareTo("DatumDefinitionTransform") == 0)
                    {
                        ++loadedRelated;
                        // The type and transform are set together, so a saved type is applied only
                        // when a DatumDefinitionTransform pair is also present.
                        SetDatumDefinition(type, pair.NamedObject as GeoTransform);
                    }
                    // Stops after three matching pairs, one for each related object written by
                    // GetRelatedObjects.
                    if (loadedRelated >= 3)
                        break;
                }
            }
     
            // The base data is loaded last; if it fails, the surface settings above have already
            // been applied even though false is returned.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;
            else
                return true;
        }
        #endregion

        #region STL for interop
        /// ********************************************************************************
        /// <summary>Get a copy of the probing points assigned to the feature.</summary>
        /// ********************************************************************************
        [DescriptionAttribute("Get a copy of the probing points assigned to the feature.")]
        public virtual ProbePointCollection GetProbePoints()
        {
            // Accessible from COM, unlike the interface-based overload of SetProbePoints.
            return InternalGetProbePoints();
        }

        /// ********************************************************************************
        /// <summary>Add probing points to the feature.</summary>
        /// ********************************************************************************
        [ComVisible(false)]
        public virtual void SetProbePoints(IProbePointAccess source)
        {
            // Hidden from COM so the AutoDual class interface exposes only the collection overload
            // under this name.
            InternalSetProbePoints(source);
        }

        /// ********************************************************************************
        /// <summary>Add probing points to the feature.</summary>
        /// ********************************************************************************
        [DescriptionAttribute("Add probing points to the feature.")]
        public virtual void SetProbePoints(ProbePointCollection pts)
        {
            InternalSetProbePoints(pts);
        }

        /// ********************************************************************************
        /// <summary>Get a copy of the compensated points assigned to the feature.</summary>
        /// ********************************************************************************
        [DescriptionAttribute("Get a copy of the compensated points assigned to the feature.")]
        public virtual CompPtCollection GetCompPts()
        {
            return InternalGetCompPts();
        }

        /// ********************************************************************************
        /// <summary>Add compensated points to the feature.</summary>
        /// ********************************************************************************
        [ComVisible(false)]
        public virtual void SetCompPts(ICompPointAccess source)
        {
            // Hidden from COM for the same reason as the interface-based SetProbePoints overload.
            InternalSetCompPoints(source);
        }

        /// ********************************************************************************
        /// <summary>Add compensated points to the feature.</summary>
        /// ********************************************************************************
        [DescriptionAttribute("Add compensated points to the feature.")]
        public virtual void SetCompPts(CompPtCollection pts)
        {
            InternalSetCompPoints(pts);
        }

        #endregion

        #region STL for COM
        /// ********************************************************************************
        /// <summary>Retrieve probe point information.</summary>
        /// <param name="index">Index of probe pt to get.</param>
        /// <param name="nomPointX">X coordinate of point on nominal.</param>
        /// <param name="nomPointY">Y coordinate of point on nominal.</param>
        /// <param name="nomPointZ">Z coordinate of point on nominal.</param>
        /// <param name="nomNormalI">I component of toleranced unit normal.</param>
        /// <param name="nomNormalJ">J component of toleranced unit normal.</param>
        /// <param name="nomNormalK">K component of toleranced unit normal.</param>
        /// <param name="actPointX">X coordinate of measured point 1.</param>
        /// <param name="actPointY">Y coordinate of measured point 1.</param>
        /// <param name="actPointZ">Z coordinate of measured point 1.</param>
        /// <param name="actNormalI">I component of measured unit normal 1.</param>
        /// <param name="actNormalJ">J component of measured unit normal 1.</param>
        /// <param name="actNormalK">K component of measured unit normal 1.</param>
        /// <param name="rubyRadius">Ruby radius - MEASURED POINT 2 ONLY - for derivation of point 2 from point 1.</param>
        /// ********************************************************************************
        [ComVisible(false)]
        public virtual void GetProbePoint(int index, ref Double nomPointX, ref Double nomPointY, ref Double nomPointZ,
            ref Double nomNormalI, ref Double nomNormalJ, ref Double nomNormalK,
            ref Double actPointX, ref Double actPointY, ref Double actPointZ,
            ref Double actNormalI, ref Double actNormalJ, ref Double actNormalK,
            ref Double rubyRadius)
        {
            // index is passed through unchanged; any range check happens in InternalGetProbePoint.
            InternalGetProbePoint(index,
                ref nomPointX, ref nomPointY, ref nomPointZ,
                ref nomNormalI, ref nomNormalJ, ref nomNormalK,
                ref actPointX, ref actPointY, ref actPointZ,
                ref actNormalI, ref actNormalJ, ref actNormalK,
                ref rubyRadius);
        }

        /// ********************************************************************************
        /// <summary>Retrieve compensated point information.</summary>
        /// <param name="index">Index of probe pt to get.</param>
        /// <param name="nomPointX">X coordinate of point on nominal.</param>
        /// <param name="nomPointY">Y coordinate of point on nominal.</param>
        /// <param name="nomPointZ">Z coordinate of point on nominal.</param>
        /// <param name="nomNormalI">I component of toleranced unit normal.</param>
        /// <param name="nomNormalJ">J component of toleranced unit normal.</param>
        /// <param name="nomNormalK">K component of toleranced unit normal.</param>
        /// <param name="actPointX">X coordinate of measured point 1.</param>
        /// <param name="actPointY">Y coordinate of measured point 1.</param>
        /// <param name="actPointZ">Z coordinate of measured point 1.</param>
        /// <param name="actNormalI">I component of measured unit normal 1.</param>
        /// <param name="actNormalJ">J component of measured unit normal 1.</param>
        /// <param name="actNormalK">K component of measured unit normal 1.</param>
        /// ********************************************************************************
        [ComVisible(false)]
        public virtual void GetCompPoint(int index, ref Double nomPointX, ref Double nomPointY, ref Double nomPointZ,
            ref Double nomNormalI, ref Double nomNormalJ, ref Double nomNormalK,
            ref Double actPointX, ref Double actPointY, ref Double actPointZ,
            ref Double actNormalI, ref Double actNormalJ, ref Double actNormalK)
        {
            InternalGetCompPoint(index,
                ref nomPointX, ref nomPointY, ref nomPointZ,
                ref nomNormalI, ref nomNormalJ, ref nomNormalK,
                ref actPointX, ref actPointY, ref actPointZ,
                ref actNormalI, ref actNormalJ, ref actNormalK);
        }

        /// ********************************************************************************
        /// <summary>Retrieve compensated point array.</summary>
        /// <param name="startIndex">Index of compensated pt to use as start.</param>
        /// <param name="count">Number of compensated pts to get.</param>
        /// <param name="flags">Flags specifying which info to include.</param>
        /// ********************************************************************************
        [ComVisible(false)]
        public virtual double[] GetCompPoints(Int32 startIndex, Int32 count, CompPtFlags flags)
        {
            return InternalGetCompPts(startIndex, count, flags);
        }

        /// ********************************************************************************
        /// <summary>Set an external source of probing data for the feature.</summary>
        /// ********************************************************************************
        [ComVisible(false)]
        public virtual unsafe void SetExternalSource(IProbeAndCompPointExternalSource* probeAndCompPoints)
        {
            // Hidden from COM because a raw native pointer cannot be marshalled through the class
            // interface.
            InternalSetExternalSource(probeAndCompPoints);
        }

        /// ********************************************************************************
        /// <summary>Set an external source of probing data for the feature.</summary>
        /// ********************************************************************************
        [ComVisible(false)]
        public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
        {
            InternalSetExternalSource(probeAndCompPoints);
        }
        #endregion

        #region STL for both C# and COM
        /// ********************************************************************************
        /// <summary>The method used to evaluate the surface datum.</summary>
        /// ********************************************************************************
        [DescriptionAttribute("The method used to evaluate the surface datum.")]
        [GuidAttribute("0BDEA3A8-01E3-475c-86BC-7BEAF14B0054")]
        [ComVisible(true)]
        public enum GdtDatumSurfaceEvaluationTech
        {
            /// ********************************************************************************
            /// <summary>The surface is evaluated using the minimum deviation.</summary>
            /// ********************************************************************************
            MinimumDeviation = 0,

            /// ********************************************************************************
            /// <summary>The surface is evaluated using least squares.</summary>
            /// ********************************************************************************
            LeastSquares = 1
        };

        /// ********************************************************************************
        /// <summary>The method used to evaluate the surface datum.</summary>
        /// ********************************************************************************
        [DescriptionAttribute("The method used to evaluate the surface datum.")]
        [GuidAttribute("CA00B5B9-F17A-4cf4-904A-A4F077D6B431")]
        [ComVisible(true)]
        public enum GdtDatumDefinitionType
        {
            /// <summary>
            /// These values are persisted as ints by GetIntegers, so existing numbers must not be
            /// reordered or reused.
            /// </summary>
            Default = 0,
            TxTyTz = 1,
            TxTyRxRy = 2,
            TzRxRy = 3
        };

        /// ********************************************************************************
        /// <summary>Surface datum type.</summary>
        /// ********************************************************************************
        [DescriptionAttribute("Surface datum type.")]
        public unsafe GdtDatumDefinitionType DatumDefinitionType
        {
            get
            {
                CGDTSurface* pCGDTSurface = m_pCGDTSurface;
                int type = 0;
                // With no native surface the getter falls back to 0, which is Default.
                if (pCGDTSurface != null)
                    type = Module1.SurfaceDatumDefinitionType(pCGDTSurface);

                // The native value is cast without a range check, so a value outside this enum
                // comes back as an unnamed GdtDatumDefinitionType.
                return (GdtDatumDefinitionType)type;
            }
        }
        #endregion

        #region Coordinate systems
        private IProfileCadProject m_cadProjector;
        private unsafe ProfileCadProjector* m_pProfileCadProjector;

        /// <summary>
        /// The CAD projector that gives the nominal of each point in a profile evaluation; null
        /// when the points carry their own nominals.
        /// </summary>
        [Description("The CAD projector that gives the nominal of each point in a profile evaluation.")]
        public IProfileCadProject CadProjector
        {
            get { return m_cadProjector; }
            set { m_cadProjector = value; }
        }
        #endregion

        #region m_pCGDTSurface
        private unsafe CGDTSurface* m_pCGDTSurface;
        #endregion

        /// ********************************************************************************
        /// <summary>Get information about the object.</summary>
        /// ********************************************************************************
        [DescriptionAttribute("A string describing the object type")]
        public override string ToString()
        {
            // The text comes from the resource table, so it may differ between localised builds.
            return Module1.ResourceString("IDS_SURFACE");
        }

        #region destructor
        private void ReleaseSurface()
        {
            ReleaseNative();
        }

        /// <summary>
        ///   The method used to evaluate the surface datum.
        /// </summary>
        [Description("The method used to evaluate the surface datum.")]
        public unsafe GdtDatumSurfaceEvaluationTech DatumSurfaceEvaluationTechnique
        {
            get { return m_pCGDTSurface != null ? (GdtDatumSurfaceEvaluationTech)m_pCGDTSurface->DatumSurfaceEvaluationTechnique : GdtDatumSurfaceEvaluationTech.MinimumDeviation; }
            set { if (m_pCGDTSurface != null) m_pCGDTSurface->DatumSurfaceEvaluationTechnique = (int)value; }
        }

        [Description("Returns the nominal datum plane.")]
        public unsafe GeoPlane GetNominalDatumPlane()
        {
            double[] v = m_pCGDTSurface != null ? m_pCGDTSurface->NominalDatumPlane : new double[6];
            GeoPlane result = new GeoPlane();
            result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
            return result;
        }

        [Description("Sets the nominal datum plane.")]
        public unsafe void SetNominalDatumPlane(GeoPlane value)
        {
            if (m_pCGDTSurface != null)
                m_pCGDTSurface->NominalDatumPlane = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Returns the nominal datum line.")]
        public unsafe GeoLine GetNominalDatumLine()
        {
            double[] v = m_pCGDTSurface != null ? m_pCGDTSurface->NominalDatumLine : new double[6];
            GeoLine result = new GeoLine();
            result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
            return result;
        }

        [Description("Sets the nominal datum line.")]
        public unsafe void SetNominalDatumLine(GeoLine value)
        {
            if (m_pCGDTSurface != null)
                m_pCGDTSurface->NominalDatumLine = value != null ? new double[] { value.X, value.Y, value.Z, value.DirectionI, value.DirectionJ, value.DirectionK } : new double[6];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [DescriptionAttribute("Returns the transform of the datum definition.")]
        public unsafe GeoTransform GetDatumDefinitionTransform()
        {
            double[] v = m_pCGDTSurface != null ? m_pCGDTSurface->DatumDefinitionTransform : new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 };
            return new GeoTransform(v[0], v[1], v[2], v[3], v[4], v[5], v[6], v[7], v[8], v[9], v[10], v[11]);
        }

        [DescriptionAttribute("Sets the datum definition type and its transform.")]
        public unsafe void SetDatumDefinition(GdtDatumDefinitionType type, GeoTransform transform)
        {
            if (m_pCGDTSurface != null)
                m_pCGDTSurface->SetDatumDefinition((int)type, transform != null
                    ? new double[] { transform.R1C1, transform.R1C2, transform.R1C3, transform.R2C1, transform.R2C2, transform.R2C3, transform.R3C1, transform.R3C2, transform.R3C3, transform.X, transform.Y, transform.Z }
                    : new double[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 });
        }

        /// <summary>
        ///   Destroys the native surface and frees its 760-byte block.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            if (m_pCGDTSurface != null)
            {
                Module1.ReleaseObject(m_pCGDTSurface, 760UL);
                m_pCGDTSurface = null;
            }
        }

        /// <summary>
        /// Lets the finally blocks run base.Dispose even when the native release raises a
        /// corrupted-state exception such as an access violation.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        unsafe protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches release the native surface through ReleaseNative and then always call
            // base.Dispose with the same disposing flag.
            if (disposing)
                try
                {
                    ReleaseSurface();
                }
                finally
                {
                    base.Dispose( true );
                }
            else
                try
                {
                    // On the finalizer path ReleaseNative is called directly instead of through
                    // ReleaseSurface.
                    ReleaseNative();
                }
                finally
                {
                    base.Dispose( false );
                }
        }
        #endregion

    }
}
