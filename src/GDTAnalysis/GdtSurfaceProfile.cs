using System;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A surface profile tolerance object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.ComponentModel.Description("A surface profile tolerance object.")]
    [System.Runtime.InteropServices.Guid("86750ADD-C4AD-4317-B909-584DE9C01201")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
    public partial class GdtSurfaceProfile : MidaVex.GdtAnalysis.GdtProfile, System.ICloneable, MidaVex.GdtAnalysis.IGdtPersistance
    {

        /// <summary>
        /// A unmanaged C object reference.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTSurfaceProfile* m_pCGDTSurfaceProfile;

        /// <summary>
        /// A surface profile object constructor.
        /// </summary>
        public unsafe GdtSurfaceProfile()
        {
            // Stays false until the native object is attached to the base. If any earlier step
            // throws, the finally below calls base.Dispose(true) and the exception still
            // propagates.
            bool constructed = false;
            try
            {
                // Allocates a raw 1496-byte block. The same byte count is passed to delete below,
                // so the two values must change together.
                global::GDTAnalysis.CGDTSurfaceProfile* pNative = (global::GDTAnalysis.CGDTSurfaceProfile*)Module1.@new(1496ul);
                global::GDTAnalysis.CGDTSurfaceProfile* pCGDTSurfaceProfile = null;
                bool initialized = false;
                // The block is freed here only when ConstructSurfaceProfile throws.
                try
                {
                    // When the allocation returns null, the constructor is skipped and the base
                    // receives a null pointer.
                    if (pNative != null)
                        pCGDTSurfaceProfile = Module1.ConstructSurfaceProfile(pNative);
                    initialized = true;
                }
                finally
                {
                    if (!initialized)
                        Module1.delete(pNative, 1496ul);
                }
                m_pCGDTSurfaceProfile = pCGDTSurfaceProfile;
                // The same native object is held here and, as its profile interface, by the base.
                base.SetProfile((global::GDTAnalysis.IGDTProfile*)pCGDTSurfaceProfile);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    base.Dispose(true);
            }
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
            // This type adds no pairs of its own. Every group comes from the base, and LoadObject
            // likewise reads only what the base reads.
            return base.GetIntegers();
        }

        /// <summary>
        /// Gets all attribute group for serialization.
        /// </summary>
        /// <returns>The double pairs used for serialization.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            return base.GetDoubles();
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
            // Any version other than the current one is rejected before the base reads anything.
            if (version != m_version)
                return false;

            // The result is exactly the base's result.
            if (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == true)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Get the description of this graphic annotation.
        /// </summary>
        /// <returns>The description.</returns>
        [System.ComponentModel.Description("A string describing the object type")]
        public override string ToString()
        {
            return Module1.ResourceString("IDS_SURFACEPROFILE");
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
        /// Releases the native surface profile with the size it was allocated with.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            global::GDTAnalysis.CGDTSurfaceProfile* p = m_pCGDTSurfaceProfile;
            m_pCGDTSurfaceProfile = null;
            Module1.ReleaseObject(p, 1496ul);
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
