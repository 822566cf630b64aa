/*
 * Wraps a native surface-of-revolution object that the constructor allocates as a 536-byte block
 * and hands to GdtFeature through SetFeature, so the base class and this class work on the same
 * native object. The nominal axis moves in and out of that object as six doubles, the point XYZ
 * followed by the direction IJK, and every set raises a nominal-modified event. Probe and
 * compensated point calls are passed straight to the base class's Internal helpers. For
 * persistence, the axis is written as a "NomAxis" related object, and LoadObject restores it only
 * after the base class has loaded its own data. Disposal releases the native block and clears the
 * pointer, so a second release does nothing.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using GDTAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
    [GuidAttribute("CFA03B90-D75D-4372-BDD6-2EC7C8C450AD"),
	ComVisible(true),
	System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual),
	CLSCompliant(true),
	Description("A surface of revolution feature object.")]
    public partial class GdtSurfaceOfRevolution : GdtFeature, IMeasurePoints, ICloneable, IGdtPersistance
    {
        #region Constructor Destructor

        /// <summary>
        /// Version returned by GetVersion and the only one LoadObject accepts. It is static, so
        /// every instance reports the same value.
        /// </summary>
        static int m_version = 1;

        /// <summary>
        /// Allocates the native block, constructs the object in place, and registers it with the
        /// base class, in that order. If any step throws, the partly built object is disposed and
        /// the original exception reaches the caller.
        /// </summary>
        public GdtSurfaceOfRevolution()
        {
            try
            {
                // create the CGDTSurfaceOfRevolution object
                unsafe
                {
                    // create the CGDTSurfaceOfRevolution object
                    m_pCGDTSurfaceOfRevolution = (CGDTSurfaceOfRevolution*)Module1.@new(536);
                    // Module1.ConstructSurfaceOfRevolution runs only on a successful allocation, so a null from
                    // Module1.@new reaches SetFeature as null.
                    if (m_pCGDTSurfaceOfRevolution != null)
                        m_pCGDTSurfaceOfRevolution = Module1.ConstructSurfaceOfRevolution(m_pCGDTSurfaceOfRevolution);
                    else
                        m_pCGDTSurfaceOfRevolution = null;

                    // tell the parent class (GdtFeature) about the feature object
                    SetFeature((IGDTFeature*)(m_pCGDTSurfaceOfRevolution));
                    // Neither projector is set at construction, so CadProjector reads null until a
                    // caller assigns one.
                    m_cadProjector = null;
                    m_pProfileCadProjector = null;
                }
            }
            catch
            {
                // Runs the dispose path, which releases the native block when the pointer is set,
                // before rethrowing.
                Dispose();
                throw;
            }
        }

        #endregion // Constructor Destructor

        [Description("A string describing the object type")]
        public override String ToString()
        { return Module1.ResourceString("IDS_SURFACEOFREVOLUTION"); }

        #region Dispose
        /// <summary>
        /// Managed projector stored and returned by CadProjector; nothing else in this class reads
        /// it.
        /// </summary>
        IProfileCadProject m_cadProjector;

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

        /// <summary>
        /// Both branches release the native block first and call the base dispose in a finally, so
        /// the base cleanup still runs if the release throws. The two paths free the same memory,
        /// because DisposeManaged only forwards to DisposeUnmanaged.
        /// </summary>
        protected override void Dispose(bool bDisposing)
        {
            if (bDisposing == true)
            {
                // dispose of managed resources
                try
                {
                    DisposeManaged();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // dispose of unmanaged resources
                try
                {
                    DisposeUnmanaged();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

        /// <summary>
        /// Has nothing of its own to free and only forwards, so explicit disposal and finalization
        /// release the native object the same way.
        /// </summary>
        private unsafe void DisposeManaged()
        {
            // dispose unmanaged
            DisposeUnmanaged();
        }

        /// <summary>
        ///   Destroys the native surface of revolution and frees its 536-byte block.
        /// </summary>
        private unsafe void DisposeUnmanaged()
        {
            // Checking for null and then clearing the pointer means a repeated Dispose, or one
            // after a failed allocation, does not release the block again.
            if (m_pCGDTSurfaceOfRevolution != null)
            {
                // The size passed here must equal the 536 bytes requested from Module1.@new in the
                // constructor.
                Module1.ReleaseObject(m_pCGDTSurfaceOfRevolution, 536UL);
                m_pCGDTSurfaceOfRevolution = null;
            }
        }

        #endregion // Dispose

        #region GdtObj
        /// <summary>
        /// Owned by this object and also registered with GdtFeature. It is null after disposal or
        /// when allocation returned null.
        /// </summary>
        private unsafe CGDTSurfaceOfRevolution* m_pCGDTSurfaceOfRevolution;
        #endregion // GdtObj

        [Description("Returns the nominal axis.")]
        public unsafe GeoLine GetNomAxis()
        {
            // Without a native object, six zeros are used, which gives an axis at the origin with
            // a zero direction.
            double[] v = m_pCGDTSurfaceOfRevolution != null ? m_pCGDTSurfaceOfRevolution->NomAxis : new double[6];
            GeoLine result = new GeoLine();
            // Index order 0–2 is the point and 3–5 is the direction, the same order SetNomAxis
            // writes.
            result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
            return result;
        }

        [Description("Sets the nominal axis.")]
        public unsafe void SetNomAxis(GeoLine value)
        {
            // A null GeoLine stores six zeros, which reads back as the same zero axis GetNomAxis
            // builds when there is no native object.
            if (m_pCGDTSurfaceOfRevolution != null)
                m_pCGDTSurfaceOfRevolution->NomAxis = value != null ? new double[] { value.X, value.Y, value.Z, value.DirectionI, value.DirectionJ, value.DirectionK } : new double[6];
            // The event is raised even when there is no native object and nothing was stored.
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        #region interface IGdtProbeAndCompPointAccess

        /// <summary>
        /// This method and the other point accessors below add no logic of their own and delegate
        /// to GdtFeature's Internal methods.
        /// </summary>
        [Description("Get a copy of the probing points assigned to the feature.")]
        public virtual ProbePointCollection GetProbePoints()
        {
            return InternalGetProbePoints();
        }
        [ComVisible(false)]
        public virtual void SetProbePoints(IProbePointAccess source)
        {
            InternalSetProbePoints(source);
        }
        [Description("Add probing points to the feature.")]
        public virtual void SetProbePoints(ProbePointCollection pts)
        {
            InternalSetProbePoints(pts);
        }

        [Description("Get a copy of the compensated points assigned to the feature.")]
        public virtual CompPtCollection GetCompPts()
        {
            return InternalGetCompPts();
        }
        [ComVisible(false)]
        public virtual void SetCompPts(ICompPointAccess source)
        {
            InternalSetCompPoints(source);
        }
        [Description("Add compensated points to the feature.")]
        public virtual void SetCompPts(CompPtCollection pts)
        {
            InternalSetCompPoints(pts);
        }

        #endregion

        #region Interface IGdtProbeAndCompPointExternalSource
        [ComVisible(false)]
        public virtual void GetProbePoint(
            int index,
            ref Double nomPointX, ref Double nomPointY, ref Double nomPointZ,
            ref Double nomNormalI, ref Double nomNormalJ, ref Double nomNormalK,
            ref Double actPointX, ref Double actPointY, ref Double actPointZ,
            ref Double actNormalI, ref Double actNormalJ, ref Double actNormalK,
            ref Double rubyRadius
            )
        {
            InternalGetProbePoint(
                index,
                ref nomPointX, ref nomPointY, ref nomPointZ,
                ref nomNormalI, ref nomNormalJ, ref nomNormalK,
                ref actPointX, ref actPointY, ref actPointZ,
                ref actNormalI, ref actNormalJ, ref actNormalK,
                ref rubyRadius);
        }
        [ComVisible(false)]
        public virtual void GetCompPoint(
            int index,
            ref Double nomPointX, ref Double nomPointY, ref Double nomPointZ,
            ref Double nomNormalI, ref Double nomNormalJ, ref Double nomNormalK,
            ref Double actPointX, ref Double actPointY, ref Double actPointZ,
            ref Double actNormalI, ref Double actNormalJ, ref Double actNormalK
            )
        {
            InternalGetCompPoint(
                index,
                ref nomPointX, ref nomPointY, ref nomPointZ,
                ref nomNormalI, ref nomNormalJ, ref nomNormalK,
                ref actPointX, ref actPointY, ref actPointZ,
                ref actNormalI, ref actNormalJ, ref actNormalK);
        }
        [ComVisible(false)]
        public virtual Double[] GetCompPoints(
            int startIndex, int count,
            CompPtFlags flags)
        {
            return InternalGetCompPts(startIndex, count, flags);
        }

        /// <summary>
        /// Two overloads accept an external source, one as a native interface pointer and one as a
        /// managed interface, and both delegate to the base.
        /// </summary>
        [ComVisible(false)]
        public unsafe virtual void SetExternalSource(IProbeAndCompPointExternalSource* probeAndCompPoints)
        {
            InternalSetExternalSource(probeAndCompPoints);
        }
        [ComVisible(false)]
        public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
        {
            InternalSetExternalSource(probeAndCompPoints);
        }

        #endregion

        #region interface IGdtPersistance

        [ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        /// <summary>
        /// These persistence overrides return the base collections unchanged. Only
        /// GetRelatedObjects adds an entry.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            return base.GetStrings();
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            return base.GetIntegers();
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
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
            // Base entries come first, then the axis as a new GeoLine built by GetNomAxis, which
            // LoadObject looks up by the name "NomAxis".
            GdtPersistancePairCollection current = base.GetRelatedObjects();

            current.Add(new GdtPersistancePair("NomAxis", GetNomAxis()));
            return current;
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

        /// <summary>
        /// Returns false on a version mismatch before touching the base class, and also if the base
        /// load fails. A missing or null relatedobjects collection still returns true and leaves
        /// the axis as it was.
        /// </summary>
        [ComVisible(false)]
        public override Boolean LoadObject(
            int version,
            GdtPersistancePairCollection integers,
            GdtPersistancePairCollection doubles,
            GdtPersistancePairCollection strings,
            GdtPersistancePairCollection features,
            GdtPersistancePairCollection annotations,
            GdtPersistancePairCollection relatedobjects)
        {
            // only accept our version	
            if (version != m_version)
                return false;

            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            int nFound = 0;

            // The loop stops at the first "NomAxis" entry, so any later duplicates are ignored.
            for (int i = 0; relatedobjects != null && (i < relatedobjects.Count); i++)
            {
                GdtPersistancePair ppC = relatedobjects[i];
                if (ppC.Name.CompareTo("NomAxis") == 0)
                {
                    nFound++;
                    // If the entry does not hold a GeoLine, the as cast yields null and the axis
                    // is set to zeros.
                    SetNomAxis(ppC.NamedObject as GeoLine);
                }
                if (nFound >= 1)
                    break;
            }

            return true;
        }

        #endregion		// interface IGdtPersistance

    }
} // namespace MidaVex.GdtAnalysis
