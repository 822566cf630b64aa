/*
 * Wraps a native line feature held through an unmanaged pointer, and exposes its nominal length,
 * origin, direction, projection plane and evaluation settings as managed members. The constructor
 * allocates and constructs the native object, then hands the same pointer to the base class
 * through SetSimpleLine, so both layers work on one native object until Dispose frees it. Probe
 * and compensated point calls pass straight to Internal* helpers. For persistence, each Get*
 * method adds this class's values to the base's collection under fixed names, and LoadObject reads
 * those names back after the base has loaded. Loading succeeds only for a matching version.
 */
using System;
using System.Runtime.InteropServices;   
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A line feature object.
    /// </summary>
    [ComVisible(true),Guid("C739CBA9-0175-42f7-8633-221876682E84"), ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true)]
    [Description("A line feature object.")]

    public partial class GdtLine: GdtSimpleLine , IMeasurePoints , IConstructPoints, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Written out by GetVersion and compared in LoadObject, which rejects every other number,
        /// so changing it makes previously saved data fail to load.
        /// </summary>
        private static int m_version = 1;
        /// <summary>
        /// Null until the constructor finishes and again after FreeNative; every property and
        /// accessor below checks it and falls back to a default value when it is null.
        /// </summary>
        unsafe private global::GDTAnalysis.CGDTLine* m_pCGDTLine;
        public GdtLine()
        {
            try
            {
                unsafe
                {
                    // Raw allocation of 1040 bytes; the same size must be passed to delete here
                    // and to ReleaseObject in FreeNative.
                    global::GDTAnalysis.CGDTLine* line = (global::GDTAnalysis.CGDTLine*)Module1.@new(1040ul);
                    bool constructed = false;
                    try
                    {
                        // If the allocation returned null, construction is skipped and the field
                        // ends up null, so the accessors return their defaults instead of touching
                        // memory.
                        line = (null != line) ? Module1.ConstructLine(line) : null;
                        constructed = true;
                    }
                    finally
                    {
                        // Runs only when ConstructLine threw: the block holds no constructed
                        // object yet, so it is returned with delete rather than ReleaseObject, and
                        // the exception continues to the outer catch.
                        if (!constructed)
                            Module1.delete(line, 1040ul);
                    }
                    m_pCGDTLine = line;
                    // The base class receives the same native object seen through its simple-line
                    // interface, so base members and this class read and write one shared object.
                    SetSimpleLine((global::GDTAnalysis.IGDTSimpleLine*)m_pCGDTLine);

                }
            }
            catch
            {
                // Disposes the base part before rethrowing, so a constructor failure does not
                // leave base resources held by an object the caller never receives.
                base.Dispose(true);
                throw;
            }
        }

        [Description("Get a copy of the probing points assigned to the feature.")]
        virtual public ProbePointCollection GetProbePoints()//IMeasurePoints
        {
            return InternalGetProbePoints();

        }


        [ComVisible(false)]
        virtual public void SetProbePoints(IProbePointAccess source)//IMeasurePoints
        {
            InternalSetProbePoints(source);
        }

        [Description("Add probing points to the feature.")]
        virtual public void SetProbePoints(ProbePointCollection pts)//IMeasurePoints
        {
            InternalSetProbePoints(pts);
        }

        [Description("Get a copy of the compensated points assigned to the feature.")]
        virtual public CompPtCollection GetCompPts()//IConstructPoints
        {
            return InternalGetCompPts();
        }

        [ComVisible(false)]
        virtual public void SetCompPts(ICompPointAccess source)//IConstructPoints
        {
            InternalSetCompPoints(source);
        }
        [Description("Add compensated points to the feature.")]
        virtual public void SetCompPts(CompPtCollection pts)//IConstructPoints
        {
            InternalSetCompPoints(pts);
        }

       
        /// <summary>
        /// Fills the caller's variables with the nominal and actual point, both normals and the
        /// ruby radius of the probe point at the given index.
        /// </summary>
        [ComVisible(false)]
        virtual public void GetProbePoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK, ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK, ref double rubyRadius)//IProbePointAccess
        {
            InternalGetProbePoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK, ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK, ref rubyRadius);
        }

        [ComVisible(false)]
        virtual public void GetCompPoint(int index, ref double nomPointX, ref double nomPointY, ref double nomPointZ, ref double nomNormalI, ref double nomNormalJ, ref double nomNormalK,ref double actPointX, ref double actPointY, ref double actPointZ, ref double actNormalI, ref double actNormalJ, ref double actNormalK) //ICompPointAccess
        {
            InternalGetCompPoint(index, ref nomPointX, ref nomPointY, ref nomPointZ, ref nomNormalI, ref nomNormalJ, ref nomNormalK,ref actPointX, ref actPointY, ref actPointZ, ref actNormalI, ref actNormalJ, ref actNormalK);
        }

        /// <summary>
        /// Returns a range of compensated points as a flat array of doubles, selected by
        /// startIndex, count and flags.
        /// </summary>
        [ComVisible(false)]
        virtual public double[] GetCompPoints(int startIndex, int count, CompPtFlags flags)
        {
            return InternalGetCompPts(startIndex, count,flags);
        }

        /// <summary>
        /// Overload for callers that hold a native source pointer; the overload below takes the
        /// managed interface.
        /// </summary>
        [ComVisible(false)]
        virtual unsafe public void SetExternalSource(global::GDTAnalysis.IProbeAndCompPointExternalSource* probeAndCompPoints)
        {
            InternalSetExternalSource(probeAndCompPoints);
        }


        [ComVisible(false)]
        virtual public void SetExternalSource(IGdtProbeAndCompPointExternalSource probeAndCompPoints)
        {
            InternalSetExternalSource(probeAndCompPoints);
        }

       
        [ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            return base.GetStrings();
        }

        /// <summary>
        /// Adds this class's two enum settings, stored as boxed ints, to the base integers; the
        /// names must match the ones LoadObject compares, e.g. LeastSquaresHighPoint is saved as
        /// ("EvalTech", 2).
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection retVal = base.GetIntegers();

            int intValue = (int)this.DesiredComputationTechnique;
            object intObject = intValue;
            retVal.Add(new GdtPersistancePair("EvalTech", (ValueType)intObject));

            intValue = (int)this.RequiredSolvedAs;
            intObject = intValue;
            retVal.Add(new GdtPersistancePair("RequiredSolvedAs", (ValueType)intObject));
            return retVal;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection retVal = base.GetDoubles();
           // Stores the nominal length as a boxed double, which LoadObject unboxes with a (double)
           // cast.
           retVal.Add(new GdtPersistancePair("NomLength", this.NomLength));
               
            return retVal;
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
            GdtPersistancePairCollection retVal = base.GetRelatedObjects();
            // Each pair holds a new geometry object built from the native values at the time of
            // the call, not a live view of the line.
            retVal.Add(new GdtPersistancePair("NomOrigin", GetNomOrigin()));
            retVal.Add(new GdtPersistancePair("NomNormal", GetNomNormal()));
            retVal.Add(new GdtPersistancePair("NomProjectionPlane", GetNomProjectionPlane()));
          
            return retVal;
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
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers,
            GdtPersistancePairCollection doubles,
            GdtPersistancePairCollection strings,
            GdtPersistancePairCollection features,
            GdtPersistancePairCollection annotations,
            GdtPersistancePairCollection relatedobjects)
        {
            // The version is checked before the base loads, so a mismatch leaves the object
            // unchanged.
            if (version != m_version)
                return false;

            if (!base.LoadObject(version, integers,   
                doubles,   
                strings,   
                features,   
                annotations,  
                relatedobjects))
                return false;

            {
                // Counts the names matched so far, so the scan can stop once both expected
                // integers have been read; a name that is absent leaves the current setting as it
                // was.
                int integerFound=0;
                if (null != integers)
                {
                    int count = integers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        GdtPersistancePair pair = integers[i];
                        if (0 == pair.Name.CompareTo("EvalTech"))
                        {
                            ++integerFound;
                            // The boxed int saved by GetIntegers unboxes directly to the int-based
                            // enum.
                            this.DesiredComputationTechnique = (GdtLineEvalTech)pair.NamedObject;

                        }
                        else if (0 == pair.Name.CompareTo("RequiredSolvedAs"))
                        {
                            ++integerFound;
                            this.RequiredSolvedAs = (GdtFeatureSolvedAs)pair.NamedObject;

                        }
                        if (2 <= integerFound)
                            break;


                    }
                }
                // The counter is reused for the doubles, where only NomLength is expected.
                integerFound = 0;
                if (null != doubles)
                {
                    int count = doubles.Count;
                    for (int i = 0; i < count; i++)
                    {
                        GdtPersistancePair pair = doubles[i];
                        if (0 == pair.Name.CompareTo("NomLength"))
                        {
                            ++integerFound;
                            // Uses the NomLength setter, so loading also raises OnNominalModified.
                            this.NomLength = (double)pair.NamedObject;

                        }
                    
                        if (1 <= integerFound)
                            break;


                    }
                }
                // Three related objects are expected; the loop stops after the third match.
                integerFound = 0;
                if (null != relatedobjects)
                {
                    int count = relatedobjects.Count;
                    for (int i = 0; i < count; i++)
                    {
                        GdtPersistancePair pair = relatedobjects[i];
                        if (0 == pair.Name.CompareTo("NomOrigin"))
                        {
                            ++integerFound;
                            // The as-cast yields null when the stored object is not a GeoPoint,
                            // and the setter then writes zeros, so a wrong type loads as origin
                            // (0,0,0).
                            SetNomOrigin(pair.NamedObject as MidaVex.Geometry.GeoPoint);

                        }
                        else if (0 == pair.Name.CompareTo("NomNormal"))
                        {
                            ++integerFound;
                            SetNomNormal(pair.NamedObject as MidaVex.Geometry.GeoUnitVector);
                        }
                        else if (0 == pair.Name.CompareTo("NomProjectionPlane"))
                        {
                            ++integerFound;
                            SetNomProjectionPlane(pair.NamedObject as MidaVex.Geometry.GeoPlane);
                        }
                      
                        if (3 <= integerFound)
                            break;


                    }
                }

            }

            
            // Returns true even when some names were missing, because absent values simply keep
            // their current settings.
            return true;
        }

        /// <summary>
        /// Stringizer.
        /// </summary>
        [Description("A string describing the object type")]
        public override string ToString()
        {
            // Text comes from the module's resource table, not from the object's data.
            return Module1.ResourceString("IDS_LINE");

        }

        private void Destroy()
        {
            FreeNative();
        }

        /// <summary>
        ///   The method used to compute the feature.
        /// </summary>
        [Description("The method used to compute the feature.")]
        public unsafe GdtLineEvalTech DesiredComputationTechnique
        {
            // Reports LeastSquares when there is no native object.
            get { return m_pCGDTLine != null ? (GdtLineEvalTech)m_pCGDTLine->EvalTech : GdtLineEvalTech.LeastSquares; }
            set { if (m_pCGDTLine != null) m_pCGDTLine->EvalTech = (int)value; }
        }

        /// <summary>
        ///   The geometry the feature is required to be solved as.
        /// </summary>
        [Description("The geometry the feature is required to be solved as.")]
        public unsafe GdtFeatureSolvedAs RequiredSolvedAs
        {
            get { return m_pCGDTLine != null ? (GdtFeatureSolvedAs)m_pCGDTLine->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved; }
            set { if (m_pCGDTLine != null) m_pCGDTLine->RequiredSolvedAs = (int)value; }
        }

        /// <summary>
        ///   The nominal length of the line.
        /// </summary>
        [Description("The nominal length of the line.")]
        public unsafe double NomLength
        {
            get { return m_pCGDTLine != null ? m_pCGDTLine->NomLength : 0.0; }
            // The event is raised even when there is no native object to update, because the raise
            // call sits outside the null check.
            set { if (m_pCGDTLine != null) m_pCGDTLine->NomLength = value; raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary)); }
        }

        [Description("Returns the nominal origin.")]
        public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
        {
            // Three doubles X, Y, Z; without a native object the origin is (0,0,0).
            double[] v = m_pCGDTLine != null ? m_pCGDTLine->NomOrigin : new double[3];
            return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal origin.")]
        public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
        {
            // A null argument writes zeros rather than leaving the old origin in place.
            if (m_pCGDTLine != null)
                m_pCGDTLine->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Returns the nominal direction.")]
        public unsafe MidaVex.Geometry.GeoUnitVector GetNomNormal()
        {
            // Three components I, J, K are read in order, the same order in which SetNomNormal
            // writes them.
            double[] v = m_pCGDTLine != null ? m_pCGDTLine->NomNormal : new double[3];
            return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
        }

        [Description("Sets the nominal direction.")]
        public unsafe void SetNomNormal(MidaVex.Geometry.GeoUnitVector value)
        {
            if (m_pCGDTLine != null)
                m_pCGDTLine->NomNormal = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Returns the nominal projection plane.")]
        public unsafe MidaVex.Geometry.GeoPlane GetNomProjectionPlane()
        {
            // Six values: a point X, Y, Z followed by a direction I, J, K, the same layout
            // SetNomProjectionPlane writes.
            double[] v = m_pCGDTLine != null ? m_pCGDTLine->NomProjectionPlane : new double[6];
            MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
            result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
            return result;
        }

        [Description("Sets the nominal projection plane.")]
        public unsafe void SetNomProjectionPlane(MidaVex.Geometry.GeoPlane value)
        {
            if (m_pCGDTLine != null)
                m_pCGDTLine->NomProjectionPlane = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
            // A plane change is reported as FeatureBoundary, while origin and direction changes
            // are reported as FeatureGeometric.
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
        }

        /// <summary>
        ///   Destroys the native line and frees its 1040-byte block.
        /// </summary>
        private unsafe void FreeNative()
        {
            if (m_pCGDTLine != null)
            {
                // Destroys and frees the native object with the 1040-byte size used at allocation;
                // clearing the field afterward makes a repeated call do nothing.
                Module1.ReleaseObject(m_pCGDTLine, 1040UL);
                m_pCGDTLine = null;
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both branches free the native line first and then dispose the base in a finally
            // block, so the base is disposed even if freeing throws.
            if (disposing)
            {
                try
                {
                    Destroy();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                try
                {
                    FreeNative();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

     
     

        /// <summary>
        /// The method used to evaluate the feature.
        /// </summary>
        [ComVisible(true), Guid("51657173-829a-4fa2-aaac-8f66ba80b25e")]
        [Description("The method used to evaluate the feature.")]
        public enum GdtLineEvalTech : int 
        {
            /// <summary>
            /// These numbers are persisted as plain ints under "EvalTech", so changing a value
            /// changes the meaning of saved data.
            /// </summary>
            LeastSquares=0,
            MinimumSeparation=1,
            LeastSquaresHighPoint =2,
            MinimumSeparationHighPoint=3,
            HighPoint2D=4,
            EqualizedHighPoint2D=5,
            EqualizedLsqHighPoint2D=6,
            LeastSquaresHighPoint1Stddev=7,
            LeastSquaresHighPoint2Stddev=8,
            LeastSquaresHighPointHalfway=9,
            MinimumSeparationLowPoint=10
        }


    };
};
