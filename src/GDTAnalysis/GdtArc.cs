/*
 * Wraps a native arc object that the constructor allocates and Destruct releases. Its evaluation
 * technique, solved-as type, inner and threaded flags and nominal projection plane are exposed as
 * properties, each of which falls back to a default when the native pointer is null. The
 * persistence overrides extend the base circle's pair collections: GetIntegers adds four arc
 * integers and GetRelatedObjects adds the projection plane. LoadObject reads those same names
 * back, but only after the version matches and the base class has loaded its own data. The
 * constructor hands the same native pointer to the base class through SetSimpleCircle, so both
 * layers work on one native object, and Dispose frees it before the base class cleans up.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using GDTAnalysis;

using GdtPersistancePairCollection = MidaVex.GdtAnalysis.GdtPersistancePairCollection;
using GdtPersistancePair = MidaVex.GdtAnalysis.GdtPersistancePair;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// Arc feature object
    /// </summary>
    [ComVisible(true),
     ClassInterface(ClassInterfaceType.AutoDual),
     CLSCompliant(true),
     Guid("B3CD62CC-A958-4d65-BDCF-A4F2FFBEE980"),
     Description("An arc feature object.")]
    public partial class GdtArc : GdtSimpleCircle, IMeasurePoints, IConstructPoints, ICloneable, IGdtPersistance
    {
        #region IGdtPersistance
        /// <summary>
        /// Version written by GetVersion and required exactly by LoadObject; any other version
        /// makes LoadObject return false before any state is touched.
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
            // The arc adds no strings of its own, so the base circle's collection is returned as
            // it is.
            GdtPersistancePairCollection st = base.GetStrings();
            return st;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection ints = base.GetIntegers();
            int val;

            // Enums and flags are stored as integers. The technique is stored as its numeric value
            // (MaximumInscribe becomes 2) and each flag as 1 or 0, which matches the decoding in
            // LoadObject.
            val = (int)this.DesiredComputationTechnique;
            ints.Add(new GdtPersistancePair("EvalTech", val));

            val = this.IsInner ? 1 : 0;
            ints.Add(new GdtPersistancePair("IsInner", val));
            val = this.IsThreaded ? 1 : 0;
            ints.Add(new GdtPersistancePair("IsThreaded", val));

            // The solved-as requirement is stored under RequiredSolvedAs as its enum's integer
            // value.
            val = (int)this.RequiredSolvedAs;
            ints.Add(new GdtPersistancePair("RequiredSolvedAs", val));

            return ints;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            // The arc adds no doubles of its own; only the base circle's values are returned.
            GdtPersistancePairCollection dbls = base.GetDoubles();
            return dbls;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection feats = base.GetFeatures();
            return feats;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            GdtPersistancePairCollection annos = base.GetAnnotations();
            return annos;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection objs = base.GetRelatedObjects();
            MidaVex.Geometry.GeoPlane val;

            // GetNomProjectionPlane builds a new GeoPlane from the native six-value array on every
            // call, so the stored pair holds a fresh object rather than one kept by this arc.
            val = this.GetNomProjectionPlane();
            objs.Add(new GdtPersistancePair("NomProjectionPlane", val));

            return objs;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // No arc-specific feature references are added; the base result passes straight
            // through.
            return base.ReferencedFeatures(current);
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return base.ReferencedAnnotations(current);
        }
        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(
            int version,
            GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings,
            GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // The version is checked before the base load, so a mismatch leaves both the base and
            // the arc state untouched.
            if (version != m_version)
                return false;

            // If the base circle fails to load, the arc pairs are not read and false is returned.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            //load the arc information
            int got = 0;

            // Pairs are matched by exact name in any order and unknown names are skipped. A name
            // that is absent leaves its property at its current value, and a null collection skips
            // the loop entirely.
            for (int index = 0; (integers != null) && (index < integers.Count); ++index)
            {
                GdtPersistancePair pr = integers[index];
                if (pr.Name.CompareTo("EvalTech") == 0)
                {
                    got += 1;
                    // The stored integer is cast back to the enum, reversing the cast done in
                    // GetIntegers.
                    this.DesiredComputationTechnique = (MidaVex.GdtAnalysis.GdtArc.GdtArcEvalTech)(int)pr.NamedObject;
                }
                else if (pr.Name.CompareTo("IsInner") == 0)
                {
                    got += 1;
                    // Any nonzero integer reads as true, so the 1 written by GetIntegers comes
                    // back as true.
                    bool val = ((int)pr.NamedObject != 0) ? true : false;
                    this.IsInner = val;
                }
                else if (pr.Name.CompareTo("IsThreaded") == 0)
                {
                    got += 1;
                    bool val = ((int)pr.NamedObject != 0) ? true : false;
                    this.IsThreaded = val;
                }
                else if (pr.Name.CompareTo("RequiredSolvedAs") == 0)
                {
                    got += 1;
                    this.RequiredSolvedAs = (GdtFeature.GdtFeatureSolvedAs)(int)pr.NamedObject;
                }
                if (got >= 5)
                    break;
            }

            // The counter is reset so that the related-objects loop can stop as soon as the plane
            // is found.
            got = 0;
            for (int index = 0; (relatedobjects != null) && (index < relatedobjects.Count); ++index)
            {
                GdtPersistancePair pr = relatedobjects[index];
                if (pr.Name.CompareTo("NomProjectionPlane") == 0)
                {
                    got += 1;
                    // The 'as' cast turns a value that is not a GeoPlane into null, which
                    // SetNomProjectionPlane stores as six zeros. Setting the plane also raises the
                    // nominal-modified event.
                    this.SetNomProjectionPlane(pr.NamedObject as MidaVex.Geometry.GeoPlane);
                }
                if (got >= 1)
                    break;
            }
            // Once the version and the base load succeed, the result is true even when none of the
            // arc pairs were present.
            return true;
        }
        #endregion

        #region Implementation of IMeasurePoints
        /// <summary>
        /// Get a copy of the probing points assigned to the feature.
        /// </summary>
        /// <returns>Zero or more probing points</returns>
        [Description("Get a copy of the probing points assigned to the feature.")]
        public virtual ProbePointCollection GetProbePoints()
        {
            // Each point method in this class forwards unchanged to the matching Internal method
            // inherited from the base class.
            return this.InternalGetProbePoints();
        }
        /// <summary>
        /// Add probing points to the feature
        /// </summary>
        [ComVisible(false)]
        public virtual void SetProbePoints(IProbePointAccess source)
        {
            this.InternalSetProbePoints(source);
        }
        /// <summary>
        /// Add probing points to the feature
        /// </summary>
        [Description("Add probing points to the feature.")]
        public virtual void SetProbePoints(ProbePointCollection pts)
        {
            this.InternalSetProbePoints(pts);
        }
        #endregion

        #region Implementation of IConstructPoints
        /// <summary>
        /// Get a copy of the compensated points assigned to the feature.
        /// </summary>
        /// <returns>Zero or more compensated points</returns>
        [Description("Get a copy of the compensated points assigned to the feature.")]
        public virtual CompPtCollection GetCompPts()
        {
            return this.InternalGetCompPts();
        }
        /// <summary>
        /// Add compensation points to the feature
        /// </summary>
        [ComVisible(false)]
        public virtual void SetCompPts(ICompPointAccess source)
        {
            this.InternalSetCompPoints(source);
        }
        /// <summary>
        /// Add compensation points to the feature
        /// </summary>
        [Description("Add compensated points to the feature.")]
        public virtual void SetCompPts(CompPtCollection pts)
        {
            this.InternalSetCompPoints(pts);
        }
        [ComVisible(false)]
        public virtual void GetProbePoint(int index,
            ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK,
            ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK,
            ref double rubyRadius)
        {
            // The nominal point and normal, the actual point and normal, and the ruby radius are
            // returned through the ref arguments.
            this.InternalGetProbePoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK,
                ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK, ref rubyRadius);
        }
        [ComVisible(false)]
        public virtual void GetCompPoint(int index,
            ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK,
            ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK)
        {
            this.InternalGetCompPoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK,
                ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK);
        }
        [ComVisible(false)]
        public virtual double[] GetCompPoints(int startIndex, int count, CompPtFlags flags)
        {
            return this.InternalGetCompPts(startIndex, count, flags);
        }
        #endregion

        #region Implementation of IProbeAndCompPoints
        [ComVisible(false)]
        public virtual unsafe void SetExternalSource(IProbeAndCompPointExternalSource* probeAndCompPoints)
        {
            // Both overloads attach an external point source, one through a native pointer and one
            // through a managed interface.
            this.InternalSetExternalSource(probeAndCompPoints);
        }
        [ComVisible(false)]
        public virtual void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
        {
            this.InternalSetExternalSource(probeAndCompPoints);
        }
        #endregion

        /// <summary>
        /// Methods of evaluating arc features.
        /// </summary>
        [ComVisible(true),
        Guid("5E463884-C06D-483d-B306-148763D42EC5"),
        Description("The method used to evaluate the feature.")]
        public enum GdtArcEvalTech
        {
            /// <summary>
            /// Only the first four members have explicit values, and the rest continue counting
            /// from 3, so LeastSquaresHighPoint is 4 and MinimumSeparationLowPoint is 9.
            /// GetIntegers persists these numbers, so reordering or inserting members changes how
            /// previously saved values load.
            /// </summary>
            LeastSquares = 0, 
            MinimumCircumscribe = 1,
            MaximumInscribe = 2,
            MinimumSeparation = 3,
            LeastSquaresHighPoint,
            LeastSquaresHighPoint1Stddev,
            LeastSquaresHighPoint2Stddev,
            LeastSquaresHighPointHalfway,
            MinimumSeparationHighPoint,
            MinimumSeparationLowPoint
        }
        //member variables
        unsafe private CGDTArc* m_pCGDTArc;
        /// <summary>
        /// Default constructor for the arc feature object.
        /// </summary>
        public unsafe GdtArc() : base()
        {
            // success covers the whole constructor: if anything below throws, the outer finally
            // disposes the base part.
            bool success = false;
            try
            {
                //allocate memory for the CGDTArc object and call the 
                //appropriate internal constructor
                CGDTArc* pnew = (CGDTArc*)Module1.@new(992ul);
                // constructed stays false only if ConstructGDTArc throws. In that case the raw
                // block is freed with the same 992-byte size it was allocated with.
                bool constructed = false;
                try
                {
                    // A null allocation leaves the pointer null, and every property then returns
                    // its default instead of dereferencing it.
                    if(pnew != null)
                        m_pCGDTArc = Module1.ConstructGDTArc(pnew);
                    else
                        m_pCGDTArc = null;
                    constructed = true;
                }
                finally
                {
                    if (!constructed)
                        Module1.delete(pnew, 992ul);
                }

                //set the base class interface pointer
                SetSimpleCircle((IGDTSimpleCircle*)m_pCGDTArc);

                // Reached only after the native arc exists and the base class holds it as its
                // simple-circle pointer.
                success = true;
            }
            finally
            {
                if(!success)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// A string describing the object type
        /// </summary>
        /// <returns>Object type</returns>
        [Description("A string describing the object type")]
        public override string ToString()
        {
            // The text comes from a resource lookup, so it follows the resource table rather than
            // the class name.
            return Module1.ResourceString("IDS_ARC");
        }

        private void DisposeObject()
        {
            Destruct();
        }

        /// <summary>
        ///   The method used to compute the feature.
        /// </summary>
        [Description("The method used to compute the feature.")]
        public unsafe GdtArcEvalTech DesiredComputationTechnique
        {
            // With no native object the getter reports LeastSquares and the setter does nothing,
            // so a value set at that point is lost.
            get { return m_pCGDTArc != null ? (GdtArcEvalTech)m_pCGDTArc->EvalTech : GdtArcEvalTech.LeastSquares; }
            set { if (m_pCGDTArc != null) m_pCGDTArc->EvalTech = (int)value; }
        }

        /// <summary>
        ///   The geometry the feature is required to be solved as.
        /// </summary>
        [Description("The geometry the feature is required to be solved as.")]
        public unsafe GdtFeatureSolvedAs RequiredSolvedAs
        {
            // A null native pointer reads as NotSolved, and writes are dropped.
            get { return m_pCGDTArc != null ? (GdtFeatureSolvedAs)m_pCGDTArc->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
            set { if (m_pCGDTArc != null) m_pCGDTArc->RequiredSolvedAs = (int)value; }
        }

        /// <summary>
        ///   True if the arc is a hole, false if pin.
        /// </summary>
        [Description("True if the arc is a hole, false if pin.")]
        public unsafe bool IsInner
        {
            // Marshalled to COM as a VARIANT_BOOL. With no native object it reads as true.
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get { return m_pCGDTArc != null ? m_pCGDTArc->IsInner : true; }
            set { if (m_pCGDTArc != null) m_pCGDTArc->IsInner = value; }
        }

        [Description("Returns the nominal projection plane.")]
        public unsafe MidaVex.Geometry.GeoPlane GetNomProjectionPlane()
        {
            // The native value is six doubles in X, Y, Z, I, J, K order. With no native object six
            // zeros are passed to XYZIJK instead.
            double[] v = m_pCGDTArc != null ? m_pCGDTArc->NomProjectionPlane : new double[6];
            MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
            result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
            return result;
        }

        [Description("Sets the nominal projection plane.")]
        public unsafe void SetNomProjectionPlane(MidaVex.Geometry.GeoPlane value)
        {
            // A null plane is stored as six zeros. The event below is raised even when the native
            // pointer is null and nothing was stored.
            if (m_pCGDTArc != null)
                m_pCGDTArc->NomProjectionPlane = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
        }

        /// <summary>
        ///   Destroys the native arc and frees its 992-byte block.
        /// </summary>
        private unsafe void Destruct()
        {
            // The pointer is cleared after release, so a second call does nothing and the
            // properties fall back to their defaults from then on.
            if (m_pCGDTArc != null)
            {
                Module1.ReleaseObject(m_pCGDTArc, 992UL);
                m_pCGDTArc = null;
            }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches release the native arc first and then run the base Dispose in a
            // finally with the same disposing flag, so the base class still cleans up if the
            // release throws.
            if (disposing)
            {
                //perform operations to ensure that this object is destructed
                try
                {
                    DisposeObject();
                }
                finally
                {
                    base.Dispose(true); //call parent
                }
            }
            else
            {
                try
                {
                    Destruct();
                }
                finally 
                {
                    base.Dispose(false); //call parent
                }
            }
        }

        /// <summary>
        /// If true, the arc as defined is threaded.
        /// </summary>
        [Description("True if the arc is threaded.")]
        public unsafe bool IsThreaded
        {
            // Threading is read through the native circle interface rather than a stored field.
            // With no native object it reads as true, and the setter does nothing.
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get{
                bool val = true;
                if (m_pCGDTArc != null)
                    val = Module1.IsCircleThreaded((IGDTCircle*)m_pCGDTArc);
                return val;
            }
            set{
                if (m_pCGDTArc != null)
                    Module1.SetCircleThreaded((IGDTCircle*)m_pCGDTArc, value);
            }
        }
    }
}
