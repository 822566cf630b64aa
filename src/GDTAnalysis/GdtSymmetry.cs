using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A symmetry tolerance object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.ComponentModel.Description("A symmetry tolerance object.")]
    [System.Runtime.InteropServices.Guid("7425E696-F26E-41E2-9CF6-59DF55F3EC49")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
    public partial class GdtSymmetry : MidaVex.GdtAnalysis.GdtWithDatums, System.ICloneable, MidaVex.GdtAnalysis.IGdtPersistance
    {

        /// <summary>
        /// A unmanaged C object reference.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTSymmetry* m_pCGDTSymmetry;

        /// <summary>
        /// A symmetry object constructor.
        /// </summary>
        public unsafe GdtSymmetry()
        {
            // Stays false until the native object is attached to the base. If any earlier step
            // throws, the finally below calls base.Dispose(true) and the exception still
            // propagates.
            bool constructed = false;
            try
            {
                // Allocates a raw 1504-byte block for the native evaluator. The same byte count is
                // passed to delete below, so the two values must change together.
                global::GDTAnalysis.CGDTSymmetry* pNative = (global::GDTAnalysis.CGDTSymmetry*)Module1.@new(1504ul);
                global::GDTAnalysis.CGDTSymmetry* pCGDTSymmetry = null;
                bool initialized = false;
                // The block is freed here only when ConstructSymmetry throws. After a normal
                // return, initialized is true and the block belongs to the constructed object.
                try
                {
                    // When the allocation returns null, the native constructor is skipped and the
                    // pointer stays null. The getters and IsZoneDirectionRequired below check for
                    // null before calling native code.
                    if (pNative != null)
                        pCGDTSymmetry = Module1.ConstructSymmetry(pNative);
                    initialized = true;
                }
                finally
                {
                    if (!initialized)
                        Module1.delete(pNative, 1504ul);
                }
                // One native object is held twice: here as the symmetry type, and in the base as
                // its datum interface.
                m_pCGDTSymmetry = pCGDTSymmetry;
                base.SetWithDatums((global::GDTAnalysis.IGDTWithDatums*)pCGDTSymmetry);
                constructed = true;
            }
            finally
            {
                if (!constructed)
                    base.Dispose(true);
            }
        }

        /// <summary>
        /// The symmetry plane evaluation techniques.
        /// </summary>
        [ComVisible(true)]
        [Description("The symmetry evaluation technique for planes.")]
        [Guid("A3B2A1D6-CE61-43ae-8515-337CAA642C8C")]
        public enum GdtSymmetryPlaneEvalTech
        {
            /// <summary>
            /// Specifies evaluation by minimizing mean deviation between the points on one surface and points resulting from the reflection of points on a surface.
            /// </summary>
            ActualPlaneSymmetry = 0,

            /// <summary>
            /// Specifies evaluation by minimizing mean deviation between the opposed points.
            /// </summary>
            MeasurePointsSymmetry = 1
        };

        /// <summary>
        /// The symmetry width evaluation techniques.
        /// </summary>
        [ComVisible(true)]
        [Description("The symmetry evaluation technique for widths.")]
        [Guid("F87BEC6A-1B61-4335-B3E3-B0CF091652E4")]
        public enum GdtSymmetryWidthEvalTech
        {
            /// <summary>
            /// Specifies evaluation by minimizing the mean difference between the opposed points.
            /// </summary>
            OpposedPointsSymmetry = 0,

            /// <summary>
            /// Specifies evaluation by generating the maximum inscribed shape between the features and generating an axis or central plane based on the resultant shape.
            /// </summary>
            ResolvedGeometrySymmetry = 1
        };
 
 

        /// <summary>
        /// The symmetry opposed points not found flag.
        /// </summary>
        [System.ComponentModel.Description("The symmetry opposed points not found.")]
        public bool OpposedPointsNotFound
        {
            // Marshalled to COM as VARIANT_BOOL. Reports false when there is no native object.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            get
            {
                unsafe
                {
                    global::GDTAnalysis.CGDTSymmetry* pCGDTSymmetry;
                    
                    bool bOpposedPointsNotFound = false;

                    pCGDTSymmetry = m_pCGDTSymmetry;
                    if (pCGDTSymmetry != null)
                        bOpposedPointsNotFound = Module1.SymmetryOpposedPointsNotFound((global::GDTAnalysis.IGDTSymmetry*)pCGDTSymmetry);

                    return bOpposedPointsNotFound;

                }
            }
        }

        /// <summary>
        /// The symmetry is the maximum tolerance.
        /// </summary>
        [System.ComponentModel.Description("True if MAX tolerance is set.")]
        public bool IsMaxTolerance
        {
            // Marshalled to COM as VARIANT_BOOL. Without a native object this reports true, unlike
            // OpposedPointsNotFound, which reports false.
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.VariantBool)]
            get
            {
                unsafe
                {
                    global::GDTAnalysis.CGDTSymmetry* pCGDTSymmetry;
                    bool MaxTolerance = true;

                    pCGDTSymmetry = m_pCGDTSymmetry;
                    if (pCGDTSymmetry != null)
                        MaxTolerance = Module1.SymmetryIsMaxTolerance((global::GDTAnalysis.IGDTSymmetry*)pCGDTSymmetry);

                    return MaxTolerance;
                }
            }
            // The setter goes through SetMaxToleranceFlag, not the native call the getter uses.
            set
            {
                SetMaxToleranceFlag(value);
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }

        /// <summary>
        /// Return true if a zone direction vector may or must be set for this object.
        /// </summary>
        [System.ComponentModel.Description("Returns true if the zone vector is required to be set for feature/tolerance zone shape.")]
        public MidaVex.GdtAnalysis.GdtAnnotation.GdtDirectionVectorSpecification IsZoneDirectionRequired()
        {
            unsafe
            {
                // With no native object the result is the enum member whose value is 0. The native
                // integer is cast without a range check, so a value outside the enum is returned
                // as is.
                int DirVectorSpec = 0;
                global::GDTAnalysis.CGDTSymmetry* pCGDTSymmetry = m_pCGDTSymmetry;
                if (pCGDTSymmetry != null)
                    DirVectorSpec = (int)Module1.SymmetryZoneDirectionRequired(pCGDTSymmetry);
                return (GdtAnnotation.GdtDirectionVectorSpecification)DirVectorSpec;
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
            // Base pairs come first, then four pairs for this type. Each name must match the one
            // LoadObject looks for exactly.
            GdtPersistancePairCollection components = base.GetIntegers();

            System.ValueType val = (int)Modifier;
            components.Add(new GdtPersistancePair("Modifier", val));

            // Stored as 1 or 0. LoadObject treats any nonzero value as true.
            val = IsMaxTolerance ? 1 : 0;
            components.Add(new GdtPersistancePair("IsMaxTolerance", val));

            // Enums are stored as their underlying int and cast back on load.
            val = (int)DesiredPlaneEvalTech;
            components.Add(new GdtPersistancePair("DesiredPlaneEvalTech", val));

            val = (int)DesiredWidthEvalTech;
            components.Add(new GdtPersistancePair("DesiredWidthEvalTech", val));

            return components;
        }

        /// <summary>
        /// Gets all attribute group for serialization.
        /// </summary>
        /// <returns>The double pairs used for serialization.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            // Three doubles are appended after the base pairs, under the names LoadObject reads.
            GdtPersistancePairCollection components = base.GetDoubles();

            // Boxed as double. LoadObject unboxes with (double), so the boxed type must stay
            // double.
            System.ValueType val = Tolerance;
            components.Add(new GdtPersistancePair("Tolerance", val));

            val = OpposedCriteria;
            components.Add(new GdtPersistancePair("OpposedCriteria", val));

            val = MaxTolerance;
            components.Add(new GdtPersistancePair("MaxTolerance", val));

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
            GdtPersistancePairCollection components = base.GetRelatedObjects();
            // Read back in LoadObject with "as GeoUnitVector".
            components.Add(new GdtPersistancePair("ZoneDirection", GetZoneDirection()));
            return components;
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
            int intCount = 0;
            GdtPersistancePair ppair;
            GdtPersistancePair ppair1;
            int i;

            // Only the exact current version is accepted. The base is loaded first, and a failure
            // there returns false before any value of this type is touched.
            if (version != m_version)
                return false;
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            //integers
            intCount = 0;
            // A null or empty collection skips the loop. Any name not present leaves its current
            // value unchanged. Name matching is case-sensitive.
            for (i = 0; ((integers != null) && (i < integers.Count)); i++)
            {
                ppair = integers[i];
                if (ppair.Name.CompareTo("Modifier") == 0)
                {
                    intCount = intCount + 1;
                    // Unboxing with (int) throws InvalidCastException if the stored value is not a
                    // boxed int. The enum value is not range-checked.
                    Modifier = (MidaVex.GdtAnalysis.GdtMCM)((int)ppair.NamedObject);
                }
                else if (ppair.Name.CompareTo("IsMaxTolerance") == 0)
                {
                    intCount = intCount + 1;
                    this.IsMaxTolerance = ((int)ppair.NamedObject != 0) ? true : false;
                }
                else if (ppair.Name.CompareTo("DesiredPlaneEvalTech") == 0)
                {
                    intCount = intCount + 1;
                    DesiredPlaneEvalTech = (MidaVex.GdtAnalysis.GdtSymmetry.GdtSymmetryPlaneEvalTech)(int)ppair.NamedObject;
                }
                else if (ppair.Name.CompareTo("DesiredWidthEvalTech") == 0)
                {
                    intCount = intCount + 1;
                    DesiredWidthEvalTech = (MidaVex.GdtAnalysis.GdtSymmetry.GdtSymmetryWidthEvalTech)(int)ppair.NamedObject;
                }
                // Every match counts, including a repeated name, and the scan stops after four
                // matches. Unknown names do not count. For example, Modifier, Modifier,
                // IsMaxTolerance, DesiredPlaneEvalTech ends the scan before a later
                // DesiredWidthEvalTech is read.
                if (intCount >= 4)
                    break;
            }

            //doubles
            intCount = 0;
            for (int j = 0; ((doubles != null) && (j < doubles.Count)); j++)
            {
                ppair1 = doubles[j];
                if (ppair1.Name.CompareTo("Tolerance") == 0)
                {
                    intCount = intCount + 1;
                    // Throws InvalidCastException if the boxed value is not a double; a boxed int
                    // also throws.
                    Tolerance = (double)ppair1.NamedObject;
                }
                else if (ppair1.Name.CompareTo("OpposedCriteria") == 0)
                {
                    intCount = intCount + 1;
                    OpposedCriteria = (double)ppair1.NamedObject;
                }
                else if (ppair1.Name.CompareTo("MaxTolerance") == 0)
                {
                    intCount = intCount + 1;
                    MaxTolerance = (double)ppair1.NamedObject;
                }
                // Stops after three matches, counted the same way as the integer loop.
                if (intCount >= 3)
                    break;
            }

            //related objects
            intCount = 0;
            for (int j = 0; ((relatedobjects != null) && (j < relatedobjects.Count)); j++)
            {
                ppair1 = relatedobjects[j];
                if (ppair1.Name.CompareTo("ZoneDirection") == 0)
                {
                    intCount = intCount + 1;
                    // A value that is not a GeoUnitVector is passed on as null.
                    SetZoneDirection(ppair1.NamedObject as MidaVex.Geometry.GeoUnitVector);
                }
                if (intCount >= 1)
                    break;
            }

            // Returns true even when some expected names were absent.
            return true;
        }

        /// <summary>
        /// Get the description of this graphic annotation.
        /// </summary>
        /// <returns>The description.</returns>
        [System.ComponentModel.Description("A string describing the object type")]
        public override string ToString()
        {
            return Module1.ResourceString("IDS_SYMMETRY");
        }

        /// <summary>
        /// The symmetry evaluation technique for planes.
        /// </summary>
        [System.ComponentModel.Description("The symmetry evaluation technique for planes.")]
        public GdtSymmetryPlaneEvalTech DesiredPlaneEvalTech
        {
            get
            {
                unsafe
                {
                    global::GDTAnalysis.CGDTSymmetry* pCGDTSymmetry = m_pCGDTSymmetry;
                    return pCGDTSymmetry != null ? (GdtSymmetryPlaneEvalTech)pCGDTSymmetry->DesiredPlaneEvalTech : GdtSymmetryPlaneEvalTech.ActualPlaneSymmetry;
                }
            }
            set
            {
                unsafe
                {
                    global::GDTAnalysis.CGDTSymmetry* pCGDTSymmetry = m_pCGDTSymmetry;
                    if (pCGDTSymmetry != null)
                        pCGDTSymmetry->DesiredPlaneEvalTech = (int)value;
                }
            }
        }

        /// <summary>
        /// The symmetry evaluation technique for widths.
        /// </summary>
        [System.ComponentModel.Description("The symmetry evaluation technique for widths.")]
        public GdtSymmetryWidthEvalTech DesiredWidthEvalTech
        {
            get
            {
                unsafe
                {
                    global::GDTAnalysis.CGDTSymmetry* pCGDTSymmetry = m_pCGDTSymmetry;
                    return pCGDTSymmetry != null ? (GdtSymmetryWidthEvalTech)pCGDTSymmetry->DesiredWidthEvalTech : GdtSymmetryWidthEvalTech.OpposedPointsSymmetry;
                }
            }
            set
            {
                unsafe
                {
                    global::GDTAnalysis.CGDTSymmetry* pCGDTSymmetry = m_pCGDTSymmetry;
                    if (pCGDTSymmetry != null)
                        pCGDTSymmetry->DesiredWidthEvalTech = (int)value;
                }
            }
        }

        /// <summary>
        /// Sets or clears the MAX tolerance flag.
        /// </summary>
        [System.ComponentModel.Description("Method to set or clear the MAX tolerance flag.")]
        public void SetMaxToleranceFlag(bool isMaxTolerance)
        {
            unsafe
            {
                global::GDTAnalysis.CGDTSymmetry* pCGDTSymmetry = m_pCGDTSymmetry;
                if (pCGDTSymmetry != null)
                    ((global::GDTAnalysis.IGDTWithDatums*)pCGDTSymmetry)->SetIsMaxTolerance(isMaxTolerance);
            }
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
        }

        /// <summary>
        /// Gets the direction of the tolerance zone, null if not set.
        /// </summary>
        [System.ComponentModel.Description("Method to get the direction of the tolerance zone, null if not set.")]
        public MidaVex.Geometry.GeoUnitVector GetZoneDirection()
        {
            unsafe
            {
                global::GDTAnalysis.CGDTSymmetry* pCGDTSymmetry = m_pCGDTSymmetry;
                double i, j, k;
                if (pCGDTSymmetry != null && pCGDTSymmetry->GetZoneDirection(out i, out j, out k))
                    return new MidaVex.Geometry.GeoUnitVector(i, j, k);
                return null;
            }
        }

        /// <summary>
        /// Sets the direction of the tolerance zone; null clears it.
        /// </summary>
        [System.ComponentModel.Description("Method to set the direction of the tolerance zone, null to clear it.")]
        public void SetZoneDirection(MidaVex.Geometry.GeoUnitVector direction)
        {
            unsafe
            {
                global::GDTAnalysis.CGDTSymmetry* pCGDTSymmetry = m_pCGDTSymmetry;
                if (pCGDTSymmetry != null)
                {
                    if (direction != null)
                        pCGDTSymmetry->SetZoneDirection(true, direction.ComponentI, direction.ComponentJ, direction.ComponentK);
                    else
                        pCGDTSymmetry->SetZoneDirection(false, 0.0, 0.0, 0.0);
                }
            }
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
        }

        /// <summary>
        /// The results of the last evaluation, one per evaluated feature.
        /// </summary>
        [System.ComponentModel.Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtSymmetryResultCollection GetResults()
        {
            GdtSymmetryResultCollection results = new GdtSymmetryResultCollection();
            for (int i = 0; i < ResultCount; i++)
            {
                // Each result holds the measured deviation, the distance out of tolerance and the
                // tolerance zone size, in that order.
                results.Add(new GdtSymmetryResult(GetResultFeature(i), GetResultValue(i, 0), GetResultValue(i, 1), GetResultValue(i, 2), GetResultPoints(i)));
            }
            return results;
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
        /// Releases the native symmetry with the size it was allocated with.
        /// </summary>
        private void ReleaseNative()
        {
            unsafe
            {
                global::GDTAnalysis.CGDTSymmetry* pCGDTSymmetry = m_pCGDTSymmetry;
                if (pCGDTSymmetry != null)
                {
                    m_pCGDTSymmetry = null;
                    Module1.ReleaseObject(pCGDTSymmetry, 1504ul);
                }
            }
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
