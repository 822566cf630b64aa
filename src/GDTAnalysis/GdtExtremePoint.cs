/*
 * Wraps a natively allocated extreme-point object so that managed and COM callers can configure
 * it, compute it and persist it. The constructor allocates and constructs the native object and
 * hands it to the GdtSimplePoint base through SetSimplePoint. The property setters, the Set
 * methods and Compute then forward to that native pointer, and each geometry change raises
 * OnNominalModified. The Get* persistence overrides extend the base collections with this object's
 * direction, extreme type, feature, transform and vector, and LoadObject reads the same names
 * back. Dispose releases the native object before the base disposes.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Resources;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// An extreme point feature object.
    /// </summary>
    /// <remarks></remarks>
    [CLSCompliant(true)]
    [Guid("09dbc625-cc11-4607-b729-f1f2e6411b3a")]
    [ComVisible(true)]
    [Description("An extreme point feature object."), ClassInterface(ClassInterfaceType.AutoDual)]
    public partial class GdtExtremePoint : GdtSimplePoint, IConstructPoints
    {
        /// <summary>
        /// Persistence format version. GetVersion reports it, and LoadObject rejects any stored
        /// data whose version differs from it.
        /// </summary>
        private static int m_version = 1;
        #region Standards Type definitions

        /// <summary>
        /// The direction to use to compute the extreme point.
        /// </summary>
        /// <remarks></remarks>
        [Guid("f89495ee-50af-45e2-aa50-41dd8f6e8968")]
        [ComVisible(true)]
        [Description("The direction to use to compute the extreme point.")]
        public enum GdtExtremeDirection
        {
            /// <summary>
            /// The X-axis can be used to define the direction.
            /// </summary>
            /// <remarks></remarks>
            XAxis = 0,
            /// <summary>
            /// The Y-axis can be used to define the direction.
            /// </summary>
            /// <remarks></remarks>
            YAxis = 1,
            /// <summary>
            /// The Z-axis can be used to define the direction.
            /// </summary>
            /// <remarks></remarks>
            ZAxis = 2,
            /// <summary>
            /// A user defined vector can be usd to define the direction.
            /// </summary>
            /// <remarks></remarks>
            SetVector = 3,
            /// <summary>
            /// The point radial to the origin.
            /// </summary>
            /// <remarks></remarks>
            Radial = 4,
            /// <summary>
            /// The Max distance to the origin in X,Y,Z is the extreme point.
            /// </summary>
            /// <remarks></remarks>
            DistanceXYZ = 5,
            /// <summary>
            /// The Max distance to the origin in X,Y is the extreme point.
            /// </summary>
            /// <remarks></remarks>
            DistanceXY = 6,
            /// <summary>
            /// The Max distance to the origin in Y,Z is the extreme point.
            /// </summary>
            /// <remarks></remarks>
            DistanceYZ = 7,
            /// <summary>
            /// The Max distance to the origin in X,Z is the extreme point.
            /// </summary>
            /// <remarks></remarks>
            DistanceXZ = 8,
        }
        /// <summary>
        /// The type of extreme point.
        /// </summary>
        /// <remarks></remarks>
        [Guid("8366cc07-560a-4730-aa73-f0c634c8424c")]
        [ComVisible(true)]
        [Description("The type of extreme point.")]
        public enum GdtExtremeType
        {
            /// <summary>
            /// Use the minimum distance to the feature.
            /// </summary>
            /// <remarks></remarks>
            Min = 0,
            /// <summary>
            /// Use the maximum distance to the feature.
            /// </summary>
            /// <remarks></remarks>
            Max = 1,
        }
        #endregion
        /// <summary>
        /// Native object owned by this instance. It is null until the constructor assigns it and
        /// again after DestroyObject. Most members check it for null, but both Compute overloads
        /// dereference it directly, so they need a live, undisposed object.
        /// </summary>
        unsafe private CGDTExtremePoint* m_pCGDTExtremePoint = null;

        /// <summary>
        /// Managed copy of the feature last passed to SetFeature. GetFeature, persistence and
        /// reference collection read it, so it keeps its value even when the native pointer is
        /// null.
        /// </summary>
        private GdtAppliedFeature m_pGdtAppliedFeature;

        /// <summary>
        /// Instanciates a new extreme point.
        /// </summary>
        /// <remarks></remarks>
        unsafe public GdtExtremePoint()
        {
            // If any step fails, the catch disposes the base and rethrows, so a half-built object
            // does not keep the base's resources.
            try
            {
                // The size passed to @new must match the size later given to delete here and to
                // ReleaseObject in DestroyObject.
                CGDTExtremePoint* pNew = (CGDTExtremePoint*)Module1.@new(664UL);
                bool constructed = false;
                // The flag shows whether ConstructExtremePoint returned. If it threw, the finally
                // frees the raw allocation so the memory is not leaked.
                try
                {
                    m_pCGDTExtremePoint = pNew != null ? Module1.ConstructExtremePoint(pNew) : null;
                    constructed = true;
                }
                finally
                {
                    if (!constructed) { Module1.delete(pNew, 664UL); }
                }
                // Registers the same native object with the base class, so base members act on
                // this extreme point. This happens only after construction has succeeded.
                SetSimplePoint((IGDTSimplePoint*)m_pCGDTExtremePoint);
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }
        /// <summary>
        /// Computes the actual or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        /// <param name="which"></param>
        /// <param name="msgs"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        unsafe public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
        {
            // A null msgs collection becomes a null error queue, so the native compute runs
            // without reporting errors.
            CCommandErrorQueue* pCCommandErrorQueue =
                msgs == null ? (CCommandErrorQueue*)0 : msgs.m_pCCommandErrorQueue;
            // The command configuration is optional and is passed as null when it is not set.
            CCommandConfiguration* pCCommandConfiguration =
                m_commandConfiguration == null ? (CCommandConfiguration*)0 : m_commandConfiguration.m_pCCommandConfiguration;
            var ret = m_pCGDTExtremePoint->Compute((GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);
            // Update is called only after the native Compute has finished writing to the queue.
            if (msgs != null) { msgs.Update(); }
            return ret;
        }
        /// <summary>
        /// Computes the actal or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        /// <param name="which"></param>
        /// <returns></returns>
        /// <remarks></remarks>
        [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        unsafe public bool Compute(GdtActualNominal which)
        {
            // Same as the other overload, but a null error queue is always passed, so native
            // errors are not collected.
            CCommandConfiguration* pCCommandConfiguration =
                m_commandConfiguration == null ? (CCommandConfiguration*)0 : m_commandConfiguration.m_pCCommandConfiguration;
            return m_pCGDTExtremePoint->Compute((GDTActualNominal)which, null, pCCommandConfiguration);
        }
        [Description("The direction to use to compute the extreme point.")]
        public unsafe GdtExtremeDirection Direction
        {
            // Falls back to XAxis when there is no native object.
            get
            {
                return m_pCGDTExtremePoint != null ? (GdtExtremeDirection)m_pCGDTExtremePoint->Direction : GdtExtremeDirection.XAxis;
            }
            set
            {
                // The event is raised even when no native object exists to receive the value.
                if (m_pCGDTExtremePoint != null) { m_pCGDTExtremePoint->Direction = (int)value; }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }
        }

        [Description("The type of extreme point.")]
        public unsafe GdtExtremeType ExtremeType
        {
            get
            {
                // Falls back to Min when there is no native object.
                return m_pCGDTExtremePoint != null ? (GdtExtremeType)m_pCGDTExtremePoint->ExtremeType : GdtExtremeType.Min;
            }
            set
            {
                if (m_pCGDTExtremePoint != null) { m_pCGDTExtremePoint->ExtremeType = (int)value; }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }
        }

        [Description("Method to set the feature the extreme point is found on.")]
        public unsafe void SetFeature(GdtAppliedFeature feature)
        {
            // The managed field is stored before the native call and even when the native object
            // is null, so GetFeature always returns the last argument.
            m_pGdtAppliedFeature = feature;
            if (m_pCGDTExtremePoint != null)
            {
                // The native side takes the feature as a pointer together with a selector, both
                // obtained from Module1 helpers.
                m_pCGDTExtremePoint->SetFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
            }
        }

        [Description("Method to get the feature the extreme point is found on.")]
        public GdtAppliedFeature GetFeature()
        {
            return m_pGdtAppliedFeature;
        }

        [Description("Method to set the direction vector used with the SetVector direction.")]
        public unsafe void SetDirectionVector(MidaVex.Geometry.GeoUnitVector vector)
        {
            if (m_pCGDTExtremePoint != null)
            {
                // A null vector is passed on as a null pointer.
                m_pCGDTExtremePoint->SetDirectionVector(vector != null ? vector.GetNativePointer() : null);
            }
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Method to get the direction vector used with the SetVector direction.")]
        public unsafe MidaVex.Geometry.GeoUnitVector GetDirectionVector()
        {
            // Returns null when there is no native object or the native object reports that it has
            // no vector, so callers can tell "unset" apart from a zero vector.
            if (m_pCGDTExtremePoint == null || !m_pCGDTExtremePoint->HasDirectionVector) { return null; }
            // Builds a new managed vector on every call and passes its native pointer to the
            // native getter.
            MidaVex.Geometry.GeoUnitVector vector = new MidaVex.Geometry.GeoUnitVector();
            m_pCGDTExtremePoint->GetDirectionVector(vector.GetNativePointer());
            return vector;
        }

        [Description("Method to set the nominal transform.")]
        public unsafe void SetNominalTransform(MidaVex.Geometry.GeoTransform transform)
        {
            if (m_pCGDTExtremePoint != null)
            {
                // A null transform is passed on as a null pointer.
                m_pCGDTExtremePoint->SetNominalTransform(transform != null ? transform.GetNativePointer() : null);
            }
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
        }

        [Description("Method to get the nominal transform.")]
        public unsafe MidaVex.Geometry.GeoTransform GetNominalTransform()
        {
            // Returns null when no transform is held; otherwise a new GeoTransform is built on
            // each call and handed to the native getter.
            if (m_pCGDTExtremePoint == null || !m_pCGDTExtremePoint->HasNominalTransform) { return null; }
            MidaVex.Geometry.GeoTransform transform = new MidaVex.Geometry.GeoTransform();
            m_pCGDTExtremePoint->GetNominalTransform(transform.GetNativePointer());
            return transform;
        }

        [ComVisible(false)]
        [Description("Method to release features referenced by this object.")]
        /// <summary>
        /// Method to release features referenced by this object.
        /// </summary>
        /// <remarks></remarks>
        public override unsafe void ReleaseFeatureReferences()
        {
            // Clears the feature on both the managed and native sides before the base releases its
            // own references.
            SetFeature(null);
            base.ReleaseFeatureReferences();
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
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            // Starts from the base integers and appends this class's enums, stored as int values
            // under the names LoadObject looks for.
            GdtPersistancePairCollection integers = base.GetIntegers();

            // Boxed as an int rather than as the enum type; LoadObject unboxes it with an (int)
            // cast.
            ValueType enumvalue = (int)Direction;
            integers.Add(new GdtPersistancePair("Direction", enumvalue));

            enumvalue = (int)ExtremeType;
            integers.Add(new GdtPersistancePair("ExtremeType", enumvalue));


            return integers;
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
            // Adds three named entries, and any of them may hold null. For example, an unset
            // direction vector is saved as ("DirectionVector", null).
            GdtPersistancePairCollection relatedobjects = base.GetRelatedObjects();

            relatedobjects.Add(new GdtPersistancePair("Feature", GetFeature()));
            relatedobjects.Add(new GdtPersistancePair("NominalTransform", GetNominalTransform()));
            relatedobjects.Add(new GdtPersistancePair("DirectionVector", GetDirectionVector()));

            return relatedobjects;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            // The collection is passed through the base first and then through the referenced
            // feature, so all references build up in one collection.
            current = base.ReferencedFeatures(current);

            // Without a feature, only the base's references are returned.
            if (m_pGdtAppliedFeature != null) { current = m_pGdtAppliedFeature.ReferencedFeatures(current); }

            return current;
        }
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            current = base.ReferencedAnnotations(current);

            // Gathers annotations the same way ReferencedFeatures gathers features, from the base
            // and then from the referenced feature.
            if (m_pGdtAppliedFeature != null) { current = m_pGdtAppliedFeature.ReferencedAnnotations(current); }

            return current;
        }
        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles,
             GdtPersistancePairCollection strings, GdtPersistancePairCollection features,
             GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Only data saved with the current version (1) is accepted; any other version fails
            // before the base load runs.
            if (version != m_version) { return false; }

            // The base state is loaded first, and a base failure stops the load before any of this
            // class's values are set.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return false;
            }

            // The counter stops the scan once two matching entries have been read. It counts
            // matches, not distinct names, so two "Direction" entries also end the scan.
            int cnt = 0;
            GdtPersistancePair pu;
            if (integers != null)
            {
                for (int i = 0; i < integers.Count; i++)
                {
                    pu = integers[i];
                    if (pu.Name.CompareTo("Direction") == 0)
                    {
                        cnt += 1;
                        // Assigns through the property setter, so each loaded value also raises
                        // OnNominalModified.
                        Direction = (GdtExtremeDirection)(int)pu.NamedObject;
                    }
                    else if (pu.Name.CompareTo("ExtremeType") == 0)
                    {
                        cnt += 1;
                        // If a name is missing from the collection, the value set by the
                        // constructor or an earlier load stays in place.
                        ExtremeType = (GdtExtremeType)(int)pu.NamedObject;
                    }

                    if (cnt >= 2) { break; }
                }
            }

            // The counter is reset so the related-object scan can stop after its own three
            // matches.
            cnt = 0;
            if (relatedobjects != null)
            {
                for (int i = 0; i < relatedobjects.Count; i++)
                {
                    pu = relatedobjects[i];
                    if (pu.Name.CompareTo("Feature") == 0)
                    {
                        cnt += 1;
                        // The "as" cast turns an entry of another type into null, which clears the
                        // feature rather than failing the load.
                        SetFeature(pu.NamedObject as GdtAppliedFeature);
                    }
                    else if (pu.Name.CompareTo("DirectionVector") == 0)
                    {
                        cnt += 1;
                        // Entries may appear in any order; GetRelatedObjects writes the transform
                        // before the vector, but this loop does not depend on that.
                        SetDirectionVector(pu.NamedObject as MidaVex.Geometry.GeoUnitVector);
                    }
                    else if (pu.Name.CompareTo("NominalTransform") == 0)
                    {
                        cnt += 1;
                        // A null entry, as saved when no transform was held, clears the native
                        // transform.
                        SetNominalTransform(pu.NamedObject as MidaVex.Geometry.GeoTransform);
                    }

                    if (cnt >= 3) { break; }
                }
            }

            // Returns true even when none of the expected names were found.
            return true;
        }

        [Description("A string describing the object type")]
        public override string ToString()
        {
            // The display name comes from the resource string keyed IDS_EXTREMEPOINT.
            return Module1.ResourceString("IDS_EXTREMEPOINT");
        }
        /// <summary>
        /// Releases the native extreme point with the 664 bytes it was allocated with.
        /// </summary>
        private unsafe void DestroyObject()
        {
            // The null check lets this run more than once, and clearing the pointer afterwards
            // stops the other members from using freed memory.
            if (m_pCGDTExtremePoint != null)
            {
                Module1.ReleaseObject(m_pCGDTExtremePoint, 664UL);
                m_pCGDTExtremePoint = null;
            }
        }
        protected override void Dispose(bool disposing)
        {
                // Both branches release the native object first. The finally makes sure the base
                // is disposed with the same disposing flag even if the release throws.
                if (disposing)
                {
                    try
                    {
                        this.DestroyObject();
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
                        this.DestroyObject();
                    }
                    finally
                    {
                        base.Dispose(false);
                    }
                }
        }

    }

}
