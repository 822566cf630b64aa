using System;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A surfacefinish tolerance object.
    /// </summary>
    [System.Runtime.InteropServices.Guid("1B1137CE-0D3D-4DAD-9AC3-1B9AC460FBCB")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.ComponentModel.Description("A surfacefinish tolerance object.")]
    [CLSCompliant(true)]
    public partial class GdtSurfaceFinish : MidaVex.GdtAnalysis.GdtAnnotation, System.ICloneable, MidaVex.GdtAnalysis.IGdtPersistance
    {
        /// <summary>
        /// A unmanaged C object reference.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTSurfaceFinish* m_pCGDTSurfaceFinish;

        /// <summary>
        /// A GDT SurfaceFinish object constructor.
        /// </summary>
        public unsafe GdtSurfaceFinish()
        {
            // Stays false until the native object is attached to the base. If any earlier step
            // throws, the finally below calls base.Dispose(true) and the exception still
            // propagates.
            bool constructed = false;
            try
            {
                // Allocates a raw 232-byte block. The same byte count is passed to delete below,
                // so the two values must change together.
                global::GDTAnalysis.CGDTSurfaceFinish* pNative = (global::GDTAnalysis.CGDTSurfaceFinish*)Module1.@new(232ul);
                global::GDTAnalysis.CGDTSurfaceFinish* pCGDTSurfaceFinish = null;
                bool initialized = false;
                // The block is freed here only when ConstructSurfaceFinish throws.
                try
                {
                    // When the allocation returns null, the constructor is skipped and the base
                    // receives a null pointer.
                    if (pNative != null)
                        pCGDTSurfaceFinish = Module1.ConstructSurfaceFinish(pNative);
                    initialized = true;
                }
                finally
                {
                    if (!initialized)
                        Module1.delete(pNative, 232ul);
                }
                m_pCGDTSurfaceFinish = pCGDTSurfaceFinish;
                // This type derives directly from GdtAnnotation, so the native object is attached
                // through SetAnnotation rather than a datum or profile setter.
                base.SetAnnotation((global::GDTAnalysis.IGDTAnnotation*)pCGDTSurfaceFinish);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    base.Dispose(true);
            }

        }

        /// <summary>
        /// The state of the attached native surface finish, null while detached.
        /// </summary>
        private unsafe global::GDTAnalysis.SurfaceFinishState SurfaceFinishState
        {
            get { return Module1.GetState<global::GDTAnalysis.SurfaceFinishState>(m_pCGDTSurfaceFinish); }
        }

        [System.ComponentModel.Description("The surface finish tolerance value.")]
        public double Tolerance
        {
            get
            {
                global::GDTAnalysis.SurfaceFinishState state = SurfaceFinishState;
                return state != null ? state.Tolerance : 0.0;
            }
            set
            {
                global::GDTAnalysis.SurfaceFinishState state = SurfaceFinishState;
                if (state != null)
                    state.Tolerance = value;
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// The results of the last evaluation: each holds the measured value and the distance out of tolerance.
        /// </summary>
        [System.ComponentModel.Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtSurfaceFinishResultCollection GetResults()
        {
            GdtSurfaceFinishResultCollection results = new GdtSurfaceFinishResultCollection();
            global::GDTAnalysis.SurfaceFinishState state = SurfaceFinishState;
            if (state != null)
            {
                foreach (global::GDTAnalysis.ToleranceResult r in state.Results)
                    results.Add(new GdtSurfaceFinishResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1)));
            }
            return results;
        }

        /// <summary>
        /// Gets the version number for serialization.
        /// </summary>
        /// <returns>An integer version number.</returns>
        [ComVisible(false)]
        public override int GetVersion()
        {
            return m_version;
        }

        /// <summary>
        /// Gets all attribute group for serialization.
        /// </summary>
        /// <returns>The string pairs used for serialization.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            return base.GetStrings();
        }

        /// <summary>
        /// Gets all attribute group for serialization.
        /// </summary>
        /// <returns>The integer pairs used for serialization.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            return base.GetIntegers();
        }

        /// <summary>
        /// Gets all attribute group for serialization.
        /// </summary>
        /// <returns>The double pairs used for serialization.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            // Tolerance is appended after the base doubles, under the name LoadObject reads.
            GdtPersistancePairCollection components = base.GetDoubles();

            // Boxed as double. LoadObject unboxes with (double), so the boxed type must stay
            // double.
            System.ValueType val = Tolerance;
            components.Add(new GdtPersistancePair("Tolerance", val));

            return components;
        }

        /// <summary>
        /// Gets all attribute group for serialization.
        /// </summary>
        /// <returns>The feature pairs used for serialization.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            return base.GetFeatures();
        }

        /// <summary>
        /// Gets all attribute group for serialization.
        /// </summary>
        /// <returns>The annotation pairs used for serialization.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            return base.GetAnnotations();
        }

        /// <summary>
        /// Gets all attribute group for serialization.
        /// </summary>
        /// <returns>The related objects pairs used for serialization.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            return base.GetRelatedObjects();
        }

        /// <summary>
        /// Gets all the referenced features.
        /// </summary>
        /// <param name="current">The current group of referenced features.</param>
        /// <returns>The collection of referenced features.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            return base.ReferencedFeatures(current);
        }

        /// <summary>
        /// Gets all the referenced annotations.
        /// </summary>
        /// <param name="current">The pair collection of referenced annotations.</param>
        /// <returns>The pair collection of referenced annotations.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return base.ReferencedAnnotations(current);
        }

        /// <summary>
        /// Loads the graphic annotation from the serialized format.
        /// </summary>
        /// <param name="version">The AttributeOwner version number.</param>
        /// <param name="integers">The integer pairs.</param>
        /// <param name="doubles">The double pairs.</param>
        /// <param name="strings">The string pairs.</param>
        /// <param name="features">The feature pairs.</param>
        /// <param name="annotations">The annotation pairs.</param>
        /// <param name="relatedobjects">The related objects pairs.</param>
        /// <returns>True if the AttributeOwner was read.</returns>
        [ComVisible(false)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // Only the exact current version is accepted. The base is loaded first, and a failure
            // there returns false before Tolerance is touched.
            if (version != m_version)
                return false;

            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            int intCount = 0;

            //doubles
            intCount = 0;
            // A null or empty collection, or one without a Tolerance pair, leaves the current
            // tolerance unchanged. Name matching is case-sensitive.
            for (int j = 0; ((doubles != null) && (j < doubles.Count)); j++)
            {
                GdtPersistancePair ppair = doubles[j];
                if (ppair.Name.CompareTo("Tolerance") == 0)
                {
                    intCount = intCount + 1;
                    // Throws InvalidCastException if the boxed value is not a double.
                    Tolerance = (double)ppair.NamedObject;
                }
                // The scan stops at the first Tolerance match, so a later repeated Tolerance pair
                // is never read.
                if (intCount >= 1)
                    break;
            }

            // Returns true even when Tolerance was absent.
            return true;
        }

        /// <summary>
        /// Get the description of this graphic annotation.
        /// </summary>
        /// <returns>The description.</returns>
        [System.ComponentModel.Description("A string describing the object type")]
        public override string ToString()
        {
            return Module1.ResourceString("IDS_SURFACEFINISH");
        }

        /// <summary>
        /// Releases the resources when the object is disposed explicitly.
        /// </summary>
        private void Destroy()
        {
            {
                ReleaseNative();
            }
        }

        /// <summary>
        /// Releases the native surface finish with the size it was allocated with.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            global::GDTAnalysis.CGDTSurfaceFinish* p = m_pCGDTSurfaceFinish;
            m_pCGDTSurfaceFinish = null;
            Module1.ReleaseObject(p, 232ul);
        }


        /// <summary>
        /// Releases the unsafe pointers in this object.
        /// </summary>
        /// <param name="disposing">True if it is safe to access managed objects.</param>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            unsafe
            {
                // For explicit disposal, the base is always disposed through the finally, even if
                // releasing the native state throws.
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
                    // This is the finalizer path: ReleaseNative runs directly, and the base
                    // receives false.
                    try
                    {
                        ReleaseNative();
                    }
                    finally
                    {
                        base.Dispose(disposing);
                    }
                }
            }
        }

        /// <summary>
        /// The serialization version number.
        /// </summary>
        private static int m_version = 1;
    }
}
