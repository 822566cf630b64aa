using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;
using MidaVex.Geometry;
using GDTAnalysis;
namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// An Angle Between tolerance object.
    /// </summary>
    [CLSCompliant(true), ClassInterface(ClassInterfaceType.AutoDual),
        Guid("63D37069-8484-4A76-B10F-742D75D03113"), ComVisible(true), Description("An angle between dimension object.")]
    public partial class GdtAngleBetween : GdtDimensionTolerance, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// The direction used to define the angle.
        /// </summary>
        [Guid("4F14B788-0B14-42F6-A134-51235A78E977"), ComVisible(true), Description("The direction used to define the angle.")]
        public enum GdtAngleBetweenDirection
        {
            /// <summary>
            /// The x axis direction.
            /// </summary>
            XAxis = 0,
            /// <summary>
            /// The y axis direction.
            /// </summary>
            YAxis = 1,
            /// <summary>
            /// The z axis direction.
            /// </summary>
            ZAxis = 2,
            /// <summary>
            /// A vector whose value is set directly.
            /// </summary>
            SetVector = 3
        };
        /// <summary>
        /// The angle dimension type, when 2D the direction must also be set.
        /// </summary>
        [Guid("5B44D9D4-8155-49F3-B03E-7D687CE5B48F"), ComVisible(true), Description("The angle dimension type, when 2D the direction must also be set.")]
        public enum GdtAngleDimension
        {
            /// <summary>
            /// A two dimensional measurement.
            /// </summary>
            Dimension2D,
            /// <summary>
            /// A three dimensional measurement.
            /// </summary>
            Dimension3D
        }
        #region Construction

        /// <summary>
        /// Public simple constructor.
        /// </summary>
        unsafe public GdtAngleBetween()
            :base()
        {
            try
            {
                m_pGdtFeature = null;
                // Raw memory of 656 bytes for the native object; it must be at least the size the
                // native constructor fills.
                CGDTAngleBetween* pNative = (CGDTAngleBetween*)Module1.@new(656ul);
                CGDTAngleBetween* pConstructed;
                bool constructed = false;
                try
                {
                    // The constructor runs only on a non-null allocation; otherwise the stored
                    // pointer stays null and members that check it fall back to defaults.
                    pConstructed = pNative != null ? Module1.CGDTAngleBetweenConstructor(pNative) : null;
                    constructed = true;
                }
                finally
                {
                    // If the native constructor throws, the raw memory is freed here, since no
                    // pointer was stored for Dispose to release.
                    if (!constructed)
                        Module1.delete(pNative, 656ul);
                }
                m_pCGDTAngleBetween = pConstructed;
                // The base class works on the same native object through its dimension tolerance
                // interface.
                SetDimensionTolerance((IGDTDimensionTolerance*)pConstructed);
            }
            catch 
            {
                // Any failure during construction disposes the base before rethrowing, so a partly
                // built object does not keep native resources.
                base.Dispose(true);
                throw;
            }
        }
        #endregion
        /// <summary>
        /// The origin feature for the tolerance.
        /// </summary>
        [Description("The origin feature for the tolerance.")]
        unsafe public GdtFeature OriginFeature
        {
            get { return m_pGdtFeature; }
            set
            {
                // The native angle between gets the feature's native object too, so evaluation
                // measures from the same origin.
                m_pGdtFeature = value;
                AngleBetweenState state = AngleBetweenState;
                if (state != null)
                    state.OriginFeature = value != null ? Module1.GetState<FeatureState>(value.GetNativePointer()) : null;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationOrigin));
            }
        }
        /// <summary>
        /// True if the supplement to the angle should be evaluated.
        /// </summary>
        [Description("True if the supplement to the angle should be evaluated.")]
        unsafe public bool Supplement 
        { 
            // Marshalled as a COM VARIANT_BOOL for automation clients.
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get 
            { 
                // Reports true when no native object exists.
                bool val = true;
                if(m_pCGDTAngleBetween != null)
                    val = Module1.GetSupplement((IGDTAngleBetween*)m_pCGDTAngleBetween);
                return val; 
            } 
            [param: MarshalAs(UnmanagedType.VariantBool)]
            set
            {
                AngleBetweenState state = AngleBetweenState;
                if (state != null)
                    state.Supplement = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }
        /// <summary>
        /// Method to return the features that establish the location for this tolerance.
        /// </summary>
        /// <returns>Returns the collection of features.</returns>
        /// <summary>
        /// The state of the attached native angle between, null while detached.
        /// </summary>
        unsafe private AngleBetweenState AngleBetweenState
        {
            get { return Module1.GetState<AngleBetweenState>(m_pCGDTAngleBetween); }
        }
        [Description("The direction used to define the angle.")]
        public GdtAngleBetweenDirection Direction
        {
            get
            {
                AngleBetweenState state = AngleBetweenState;
                return state != null ? (GdtAngleBetweenDirection)state.Direction : GdtAngleBetweenDirection.XAxis;
            }
            set
            {
                AngleBetweenState state = AngleBetweenState;
                if (state != null)
                    state.Direction = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }
        [Description("The angle dimension type, when 2D the direction must also be set.")]
        public GdtAngleDimension Dimension
        {
            get
            {
                AngleBetweenState state = AngleBetweenState;
                return state != null ? (GdtAngleDimension)state.Dimension : GdtAngleDimension.Dimension2D;
            }
            set
            {
                AngleBetweenState state = AngleBetweenState;
                if (state != null)
                    state.Dimension = (int)value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }
        /// <summary>
        /// The results of the last evaluation: each holds the nominal angle, the measured angle and
        /// the angle out of tolerance.
        /// </summary>
        [Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtAngleBetweenResultCollection GetResults()
        {
            return GdtAngleBetweenResultCollection.Of(LastResults);
        }
        [Description("Method to return the features that establish the location for this tolerance.")]
        override public GdtObjectCollection GetControllingFeatures()
        {
            GdtObjectCollection objs = base.GetControllingFeatures();
            GdtPersistancePairCollection coll = new GdtPersistancePairCollection();

            if (m_pGdtFeature != null)
            {
                // GetIUnknownForObject adds a COM reference, released just below; the pointer
                // value only serves as the pair's name.
                IntPtr ptr = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(m_pGdtFeature);
                coll.Add(new GdtPersistancePair(ptr.ToString(), m_pGdtFeature));
                Marshal.Release(ptr);
                // Expands the collection with the features the origin feature references, keeping
                // the origin's own entry.
                coll = m_pGdtFeature.ReferencedFeatures(coll);
                GdtObjectCollection notreqd =  m_pGdtFeature.GetNotRequiredReferenceFeatures();
                for (int i = 0; i < coll.Count; i++)
                {
                    GdtPersistancePair p = coll[i];
                    // Features the origin marks as not required are left out of the controlling
                    // set.
                    if (!notreqd.Contains((GdtObject)p.NamedObject))
                        objs.Add((GdtObject)p.NamedObject);
                }
            }
            return objs;
        }
        /// <summary>
        /// Method to release features referenced by this object.
        /// </summary>
        [ComVisible(false), Description("Method to release features referenced by this object.")]
        public override void ReleaseFeatureReferences()
        {
            // The origin feature is cleared before the base releases its own references.
            OriginFeature = null;
            base.ReleaseFeatureReferences();
        }

        /// <summary>
        /// Saved as the object version; LoadObject rejects any other value, so changing it makes
        /// previously saved data fail to load unless LoadObject also accepts the old number.
        /// </summary>
        [ComVisible(false)]
        static int m_version = 1;



        #region PersistanceMethods

        /// <summary>
        /// Retrieves the version of this object.
        /// </summary>
        /// <returns>Returns the version.</returns>
        [ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }
        /// <summary>
        /// Method to retrieve the strings used in persistance of this object.
        /// </summary>
        /// <returns>Returns the strings.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            return base.GetStrings();
        }
        /// <summary>
        /// Method to retrieve the integers used in persistance of this object.
        /// </summary>
        /// <returns>Returns the integers.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection coll = base.GetIntegers();
            ValueType val = (int)Direction;
            // These names must match the ones LoadObject compares against, or a saved value is
            // silently ignored on load.
            coll.Add(new GdtPersistancePair("Direction", val));
            val = (int)Dimension;
            coll.Add(new GdtPersistancePair("Dimension", val));
            // Stored as 1 or 0 because this collection holds integers only.
            val = Supplement ? 1 : 0;
            coll.Add(new GdtPersistancePair("Supplement", val));
            return coll;
        }
        /// <summary>
        /// Method to retrieve the doubles used in persistance of this object.
        /// </summary>
        /// <returns>Returns the doubles.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            return base.GetDoubles();
        }
        /// <summary>
        /// Method to retrieve the features used in persistance of this object.
        /// </summary>
        /// <returns>Returns the feaures.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection coll = base.GetFeatures();
            if (m_pGdtFeature != null)
            {
                // Same pointer-name scheme as GetControllingFeatures; the reference taken here is
                // released before returning.
                IntPtr ptr = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(m_pGdtFeature);
                coll.Add(new GdtPersistancePair(ptr.ToString(), m_pGdtFeature));
                System.Runtime.InteropServices.Marshal.Release(ptr);
            }
            return coll;
        }
        /// <summary>
        /// Method to retrieve the annotations used in persistance of this object.
        /// </summary>
        /// <returns>Returns the annotations.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            return base.GetAnnotations();
        }
        /// <summary>
        /// Method to retrieve the related objects used in persistance of this object.
        /// </summary>
        /// <returns>Returns the objects.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection coll = base.GetRelatedObjects();
            // Transform and direction vector are held by the base class but saved here under names
            // that LoadObject reads back.
            coll.Add(new GdtPersistancePair("NominalTransform", base.GetNominalTransform()));
            coll.Add(new GdtPersistancePair("DirectionVector", base.GetDirectionVector()));
            return coll;
        }
        /// <summary>
        /// Method to retrieve features referenced by this object.
        /// </summary>
        /// <param name="current">Should be input as null.</param>
        /// <returns>Returns features referenced by this object.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            return base.ReferencedFeatures(current);
        }
        /// <summary>
        ///  Method to retrieve annotations referenced by this object.
        /// </summary>
        /// <param name="current">Should be input as null.</param>
        /// <returns>Returns annotations referenced by this object.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return base.ReferencedAnnotations(current);
        }
        /// <summary>
        /// Method to create an object based upon the supplied persistance collections.
        /// </summary>
        /// <param name="version">The version.</param>
        /// <param name="integers">The collection of integer data.</param>
        /// <param name="doubles">The collection of double data.</param>
        /// <param name="strings">The collection of string data.</param>
        /// <param name="features">The collection of features.</param>
        /// <param name="annotations">The collection of features.</param>
        /// <param name="relatedobjects">The collection of feaures.</param>
        /// <returns>Returns true if the object is created from the persistance collections.</returns>
        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles,
                                        GdtPersistancePairCollection strings, GdtPersistancePairCollection features, 
                                        GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Only an exact version match loads; the base class is loaded first, and a failure
            // there aborts before any angle settings are applied.
            if (version != m_version)
                return false;
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;
            int cnt = 0;
            if (integers != null)
            {
                for (int i = 0; i < integers.Count; i++)
                {
                    GdtPersistancePair p = integers[i];
                    if (p.Name.CompareTo("Direction") == 0)
                    {
                        cnt++;
                        // The unboxing cast needs a boxed int; any other boxed type throws
                        // InvalidCastException instead of being skipped.
                        Direction = (GdtAngleBetweenDirection)((int)p.NamedObject);
                    }
                    else if (p.Name.CompareTo("Dimension") == 0)
                    {
                        cnt++;
                        Dimension = (GdtAngleDimension)((int)p.NamedObject);
                    }
                    else if (p.Name.CompareTo("Supplement") == 0)
                    {
                        cnt++;
                        // Any nonzero value reads as true, matching the 1 or 0 written by
                        // GetIntegers.
                        bool store = (int)p.NamedObject == 0 ? false : true;
                        Supplement = store;
                    }
                    // Stops after three matched names; a repeated name also counts, so a duplicate
                    // can end the scan before a later key is read.
                    if (cnt >= 3)
                        break;
                }
            }
            if (features != null)
            {
                for (int i = 1; i < features.Count; i++)
                {
                    GdtPersistancePair p = features[i];
                    OriginFeature = p.NamedObject as GdtFeature;
                    if (i >= 1)
                        break;
                }
            }
            // The counter is reset so the related-object scan stops after its own two names,
            // independent of the integer scan.
            cnt = 0;
            if (relatedobjects != null)
            {
                for (int i = 0; i < relatedobjects.Count; i++)
                {
                    GdtPersistancePair p = relatedobjects[i];
                    if (p.Name.CompareTo("NominalTransform") == 0)
                    {
                        cnt++;
                        // The as cast gives null for an object of another type, and that null is
                        // passed on.
                        SetNominalTransform(p.NamedObject as GeoTransform);
                    }
                    else if (p.Name.CompareTo("DirectionVector") == 0)
                    {
                        cnt++;
                        SetDirectionVector(p.NamedObject as GeoUnitVector);
                    }
                    if (cnt >= 2)
                        break;
                }
            }
            return true;
        }

        #endregion
        #region Overrides
        /// <summary>
        /// A string describing the object type
        /// </summary>
        /// <returns>The string.</returns>
        [Description("A string describing the object type")]
        public override string ToString()
        {
            // Localized text from the resource table, not the class name.
            return Module1.ResourceString("IDS_ANGLEBETWEEN");
        }

        private void DisposeManaged()
        {
            FreeNative();
        }

        /// <summary>
        /// Releases the native angle between with the size it was allocated with.
        /// </summary>
        unsafe private void FreeNative()
        {
            CGDTAngleBetween* p = m_pCGDTAngleBetween;
            m_pCGDTAngleBetween = null;
            Module1.ReleaseObject(p, 656ul);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeManaged();
                }
                finally
                {
                    // In a finally block so the base still disposes if freeing the native object
                    // throws.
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
                    // The finalizer path frees the native object and then lets the base release
                    // its unmanaged state.
                    base.Dispose(false);
                }
            }
        }

        #endregion
        #region Data
        /// <summary>
        /// Native object owned by this instance; it is null when allocation returned null, and the
        /// members that use it check for that.
        /// </summary>
        [ComVisible(false)]
        unsafe private CGDTAngleBetween * m_pCGDTAngleBetween;
        [ComVisible(false)]
        private GdtFeature m_pGdtFeature;
        #endregion
    }
}
