/*
 * Wraps a native composite position tolerance object that is allocated in the constructor and
 * released on Dispose, and exposes it through COM-visible properties. The file also supplies a
 * collection type for the subsequent lower tiers. Upper-tier values are read and written through
 * the native IGDTPosition and IGDTWithDatums views of that one object. Lower-tier values go
 * through IGDTCompositePosition, mostly as flags set by SetLowerTierFlag with a LowerTierFlag
 * member. Persistence runs in pairs: GetIntegers, GetDoubles and GetRelatedObjects write named
 * values, and LoadObject matches them back by the same names after the base class has loaded its
 * own. The tier collection saves each tier as a related object and rebuilds itself from those
 * objects in the same order.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A composite position tolerance object.
    /// </summary>
    [ComVisibleAttribute(true), GuidAttribute("18DBAC43-C7D1-4235-A6F8-CF4E7BB7F791"), ClassInterfaceAttribute(ClassInterfaceType.AutoDual), System.ComponentModel.Description("A composite position tolerance object."), CLSCompliant(true)]
	public partial class GdtCompositePosition : GdtWithDatums, ICloneable, IGdtPersistance
	{
		
		#region Construction/initialation
		/// <summary>
		/// Builds the native object completely before handing it to the base class, so the base
		/// only ever receives a constructed object or null. A construction exception reaches the
		/// caller after the raw block has been freed.
		/// </summary>
		public GdtCompositePosition() : base()
		{
            unsafe
            {
                // Requests 2080 bytes for the native object. NativeDispose and the catch block
                // below release with the same byte count, so the three literals must stay equal.
                global::GDTAnalysis.CGDTCompositePosition* pNative = (global::GDTAnalysis.CGDTCompositePosition*) Module1.@new(2080ul);
                try
                {
                    // ConstructCompositePosition runs on the raw block. If it throws, the block is freed and the
                    // exception is rethrown, so a failed construction releases the memory. A null
                    // allocation leaves the pointer null, and every getter below then returns its
                    // default.
                    m_pCGDTCompositePosition = (pNative != null) ? Module1.ConstructCompositePosition(pNative) : null;
                }
                catch
                {
                    // This is reached only when ConstructCompositePosition threw, which requires a
                    // non-null pNative, so the delete always receives the block that was allocated
                    // just above.
                    Module1.delete(pNative, 2080ul);
                    // Rethrows with the original stack. m_pCGDTCompositePosition keeps its default
                    // null, and SetWithDatums is never called for this instance.
                    throw;
                }
                // Starts with no managed tier collection, so GetRelatedObjects writes no
                // SubsequentTiers pair until SetSubsequentLowerTier receives a non-null
                // collection.
                m_pSubsequentTierCollection = null;
                // Gives the base class the same native instance through its datum interface, so
                // inherited members and the properties here act on one native object. When the
                // allocation returned null, null is passed.
                SetWithDatums((global::GDTAnalysis.IGDTWithDatums*) m_pCGDTCompositePosition);
            }
		}

        /// <summary>
        /// Disposing-path release. It only forwards to NativeDispose, so both Dispose branches free
        /// the native object the same way.
        /// </summary>
        private void ReleaseObject()
        {
            NativeDispose();
        }

        /// <summary>
        /// Releases the native composite position with the size it was allocated with.
        /// </summary>
        private void NativeDispose()
        {
            unsafe
            {
                global::GDTAnalysis.CGDTCompositePosition* pNative = m_pCGDTCompositePosition;
                if (pNative != null)
                {
                    // The field is cleared before Module1.ReleaseObject runs. A second call, for
                    // example a dispose followed by the finalizer path, then finds null and
                    // releases nothing, and later property reads fall back to their null-object
                    // defaults.
                    m_pCGDTCompositePosition = null;
                    Module1.ReleaseObject(pNative, 2080ul);
                }
            }
        }

	    /// <summary>
	    /// Both branches release the native object first and call the base Dispose in a finally
	    /// block, so base cleanup runs even when the native release throws. The branches differ
	    /// only in whether the release goes through ReleaseObject or calls NativeDispose directly.
	    /// </summary>
	    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
	    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
	    { 
            if (disposing) 
            {
                try { ReleaseObject(); } finally { base.Dispose(true); } 
            } 
            else 
            { 
                try { NativeDispose(); } finally { base.Dispose(false); } 
            } 
        } 
		
		#endregion

		#region Object Properties

		/// <summary>True if the projected zone is enabled for the upper tier.</summary>
        [System.ComponentModel.Description("True if the projected zone is enabled for the upper tier.")]
        public bool ProjectedZoneEnabled
		{
			// Reads through the native IGDTPosition view, while the setter writes through
			// IGDTWithDatums. Both casts address the same native object. The result is false when
			// no native object exists.
			[return: MarshalAs(UnmanagedType.VariantBool)] get
		    {
		        bool projectedZoneEnabled = false;
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        projectedZoneEnabled = Module1.IGDTPosition_ProjectedZoneEnabled((global::GDTAnalysis.IGDTPosition*) m_pCGDTCompositePosition);
                }
		        return projectedZoneEnabled;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTWithDatums*) m_pCGDTCompositePosition)->SetProjectedZoneEnabled(value);
			    }
			    // The event is raised whether or not a native object took the value.
			    // AnnotationParameter marks a parameter change, as distinct from the
			    // AnnotationDatum used by the datum-repeat flags.
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
			
		}

		/// <summary>True if primary datum repeated in lower tier</summary>
        [System.ComponentModel.Description("True if primary datum repeated in lower tier")]
        public bool PrimaryInLowerTier
		{
			[return: MarshalAs(UnmanagedType.VariantBool)] get
		    {
		        // Each lower-tier flag is read by its own Module1 function but written through the
		        // shared SetLowerTierFlag, keyed by a LowerTierFlag member. The getter returns
		        // false when no native object exists.
		        bool primaryInLowerTier = false;
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        primaryInLowerTier = Module1.IGDTCompositePosition_PrimaryInLowerTier((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition);
                }
		        return primaryInLowerTier;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->SetLowerTierFlag(global::GDTAnalysis.CompositePositionState.LowerTierFlag.PrimaryInLowerTier, value);
			    }
			    // Repeat-datum changes are reported as AnnotationDatum. The secondary and tertiary
			    // setters do the same, while every other setter here reports AnnotationParameter.
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
			}
			
		}

        /// <summary>True if secondary datum repeated in lower tier</summary>
        [System.ComponentModel.Description("True if secondary datum repeated in lower tier")]
        public bool SecondaryInLowerTier
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {            
                // Falls back to false when no native object exists, so GetIntegers would then save
                // SecondaryInLowerTier as 0.
                bool secondaryInLowerTier = false;
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        secondaryInLowerTier = Module1.IGDTCompositePosition_SecondaryInLowerTier((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition);
                }
                return secondaryInLowerTier;
            }
            set
            {
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->SetLowerTierFlag(global::GDTAnalysis.CompositePositionState.LowerTierFlag.SecondaryInLowerTier, value);
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
            }
            
        }

		/// <summary>True if tertiary datum repeated in lower tier</summary>
        [System.ComponentModel.Description("True if tertiary datum repeated in lower tier")]
        public bool TertiaryInLowerTier
		{
			[return: MarshalAs(UnmanagedType.VariantBool)] get
		    {
		        // Falls back to false without a native object. The setter uses the
		        // TertiaryInLowerTier flag member of the shared lower-tier flag setter.
		        bool tertiaryInLowerTier = false;
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        tertiaryInLowerTier = Module1.IGDTCompositePosition_TertiaryInLowerTier((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition);
                }
		        return tertiaryInLowerTier;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->SetLowerTierFlag(global::GDTAnalysis.CompositePositionState.LowerTierFlag.TertiaryInLowerTier, value);
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationDatum));
			}
			
		}

        /// <summary>True if MAX tolerance is specified for the upper tier.</summary>
        [System.ComponentModel.Description("True if MAX tolerance is specified for the upper tier.")]
        public bool IsMaxTolerance
		{
			
			[return: MarshalAs(UnmanagedType.VariantBool)] get
		    {
		        // Without a native object this reports true, unlike the false default of the
		        // projected-zone flags. GetIntegers would then save IsMaxTolerance as 1.
		        bool isMaxTolerance = true;
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        isMaxTolerance = Module1.IGDTPosition_IsMaxTolerance((global::GDTAnalysis.IGDTPosition*) m_pCGDTCompositePosition);
                }
		        return isMaxTolerance;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTWithDatums*) m_pCGDTCompositePosition)->SetIsMaxTolerance(value);
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
			
		}

		/// <summary>True if MAX tolerance is specified for the lower tier.</summary>
        [System.ComponentModel.Description("True if MAX tolerance is specified for the lower tier.")]
        public bool IsMaxToleranceLowerTier
		{
			
			[return: MarshalAs(UnmanagedType.VariantBool)] get
		    {
		        // Also defaults to true when no native object exists. It is read through
		        // IGDTCompositePosition, while the upper-tier counterpart above is read through
		        // IGDTPosition.
		        bool isMaxToleranceLowerTier = true;
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        isMaxToleranceLowerTier = Module1.IGDTCompositePosition_IsMaxToleranceLowerTier((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition);
                }
		        return isMaxToleranceLowerTier;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->SetLowerTierFlag(global::GDTAnalysis.CompositePositionState.LowerTierFlag.IsMaxToleranceLowerTier, value);
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
			
		}

        /// <summary>True if the projected tolerance zone is enabled for the lower tier.</summary>
        [System.ComponentModel.Description("True if the projected tolerance zone is enabled for the lower tier.")]
        public bool ProjectedZoneEnabledLowerTier
        {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get
            {
                // Defaults to false without a native object. It is written as the
                // ProjectedZoneEnabledLowerTier flag rather than through the upper tier's
                // SetProjectedZoneEnabled.
                bool projectedZoneEnabledLowerTier = false;
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        projectedZoneEnabledLowerTier = Module1.IGDTCompositePosition_ProjectedZoneEnabledLowerTier((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition);
                }
                return projectedZoneEnabledLowerTier;
            }
            set
            {
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->SetLowerTierFlag(global::GDTAnalysis.CompositePositionState.LowerTierFlag.ProjectedZoneEnabledLowerTier, value);
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }

        }

		/// <summary>True if the projected tolerance zone for the upper tier extends from the top of the feature.</summary>
        [System.ComponentModel.Description("True if the projected tolerance zone for the upper tier extends from the top of the feature.")]
        public bool ProjectedZoneFromTop
		{
			[return: MarshalAs(UnmanagedType.VariantBool)] get
		    {
		        // Defaults to true without a native object. The getter uses the IGDTPosition view
		        // and the setter uses IGDTWithDatums, both on the same native instance.
		        bool projectedZoneFromTop = true;
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        projectedZoneFromTop = Module1.IGDTPosition_ProjectedZoneFromTop((global::GDTAnalysis.IGDTPosition*) m_pCGDTCompositePosition);
                }
		        return projectedZoneFromTop;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTWithDatums*) m_pCGDTCompositePosition)->SetProjectedZoneFromTop(value);
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
			
		}

		/// <summary>True if the projected tolerance zone for the lower tier extends from the top of the feature.</summary>
        [System.ComponentModel.Description("True if the projected tolerance zone for the lower tier extends from the top of the feature.")]
        public bool ProjectedZoneFromTopLowerTier
		{
			[return: MarshalAs(UnmanagedType.VariantBool)] get
		    {
		        // Defaults to true without a native object, matching the upper-tier
		        // ProjectedZoneFromTop default.
		        bool projectedZoneFromTopLowerTier = true;
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        projectedZoneFromTopLowerTier = Module1.IGDTCompositePosition_ProjectedZoneFromTopLowerTier((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition);
                }
		        return projectedZoneFromTopLowerTier;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->SetLowerTierFlag(global::GDTAnalysis.CompositePositionState.LowerTierFlag.ProjectedZoneFromTopLowerTier, value);
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>True if the tolerance value for the lower tier is based on statistical tolerancing.</summary>
        [System.ComponentModel.Description("True if the tolerance value for the lower tier is based on statistical tolerancing.")]
        public bool IsStatisticalLowerTier
		{
			[return: MarshalAs(UnmanagedType.VariantBool)] get
		    {
		        // Defaults to true without a native object, so GetIntegers would then write
		        // IsStatisticalLowerTier as 1.
		        bool isStatisticalLowerTier = true;
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        isStatisticalLowerTier = Module1.IGDTCompositePosition_IsStatisticalLowerTier((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition);
                }
		        return isStatisticalLowerTier;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->SetLowerTierFlag(global::GDTAnalysis.CompositePositionState.LowerTierFlag.IsStatisticalLowerTier, value);
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
			
		}

		/// <summary>An invalid cross secton found.</summary>
        [System.ComponentModel.Description("An invalid cross secton found.")]
        public bool InvalidCrossSectionFound
		{
			// Read-only, and GetIntegers does not write it, so the flag is neither changed through
			// this class nor persisted. It reads false without a native object.
			[return: MarshalAs(UnmanagedType.VariantBool)] get
		    {
		        bool invalidCrossSectionFound = false;
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        invalidCrossSectionFound = Module1.IGDTPosition_InvalidCrossSectionFound((global::GDTAnalysis.IGDTPosition*) m_pCGDTCompositePosition);
                }
		        return invalidCrossSectionFound;
			}
			
		}

		/// <summary>True if tangent plane is specified for lower tier.</summary>
        [System.ComponentModel.Description("True if tangent plane is specified for lower tier.")]
        public bool IsTangentPlaneLowerTier
		{
			[return: MarshalAs(UnmanagedType.VariantBool)] get
		    {
		        // Defaults to false without a native object. The setter uses the
		        // IsTangentPlaneLowerTier flag member.
		        bool isTangentPlaneLowerTier = false;
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        isTangentPlaneLowerTier = Module1.IGDTCompositePosition_IsTangentPlaneLowerTier((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition);
                }
		        return isTangentPlaneLowerTier;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->SetLowerTierFlag(global::GDTAnalysis.CompositePositionState.LowerTierFlag.IsTangentPlaneLowerTier, value);
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
			
		}

		/// <summary>The position UZ tolerance zone enabled.</summary>
        [System.ComponentModel.Description("The position UZ tolerance zone enabled.")]
        public bool UzTolZoneEnabled
		{
			[return: MarshalAs(UnmanagedType.VariantBool)] get
		    {
		        // Unlike its lower-tier counterpart, both read and write go through the
		        // IGDTPosition view. It falls back to false with no native object.
		        bool uzTolZoneEnabled = false;
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        uzTolZoneEnabled = Module1.IGDTPosition_UzTolZoneEnabled((global::GDTAnalysis.IGDTPosition*) m_pCGDTCompositePosition);
                }
		        return uzTolZoneEnabled;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTPosition*) m_pCGDTCompositePosition)->SetUzTolZoneEnabled(value);
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
			
		}

		/// <summary>The position projected zone enabled for lower tier.</summary>
        [System.ComponentModel.Description("The position projected zone enabled for lower tier.")]
        public bool UzTolZoneEnabledLowerTier
		{
			[return: MarshalAs(UnmanagedType.VariantBool)] get
		    {
		        // Read through a dedicated Module1 function and written as the
		        // UzTolZoneEnabledLowerTier flag. It falls back to false with no native object.
		        bool uzTolZoneEnabledLowerTier = false;
                unsafe
                {
                    if (m_pCGDTCompositePosition != null)
                        uzTolZoneEnabledLowerTier = Module1.IGDTCompositePosition_UzTolZoneEnabledLowerTier((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition);
                }
		        return uzTolZoneEnabledLowerTier;
                
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->SetLowerTierFlag(global::GDTAnalysis.CompositePositionState.LowerTierFlag.UzTolZoneEnabledLowerTier, value);
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
			
		}

		/// <summary>Returns if the planar zone vector is required to be set for feature/tolerance zone shape.</summary>
        [System.ComponentModel.Description("Returns if the planar zone vector is required to be set for feature/tolerance zone shape.")]
        public GdtAnnotation.GdtDirectionVectorSpecification IsPlanarZoneVectorRequired()
		{
            // The native result is carried through int and cast to GdtDirectionVectorSpecification
            // without range checking, so an undefined native number becomes an unnamed enum value.
            // With no native object, the result is whichever member has the value 0.
            int result = 0;
            unsafe
            {
                if (m_pCGDTCompositePosition != null)
                    result = (int) Module1.IsPlanarZoneVectorRequired(m_pCGDTCompositePosition);
            }
            return (GdtAnnotation.GdtDirectionVectorSpecification) result;
		    
		}
		/// <summary>The tolerance zone type by shape.</summary>
        [System.ComponentModel.Description("The tolerance zone type by shape.")]
        public GdtPosition.GdtPositionZoneType ZoneType
		{
			get
			{
			    // The zone type is stored natively as an int, and the enum cast does no
			    // validation. The fallback is CylindricalPosition when no native object exists.
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            return (GdtPosition.GdtPositionZoneType) ((global::GDTAnalysis.IGDTPosition*) m_pCGDTCompositePosition)->ZoneType;
			    }
			    return GdtPosition.GdtPositionZoneType.CylindricalPosition;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTPosition*) m_pCGDTCompositePosition)->ZoneType = (int) value;
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>The technique used to evaluate plane features.</summary>
        [System.ComponentModel.Description("The technique used to evaluate plane features.")]
        public GdtPosition.GdtPositionPlaneEvalTech DesiredPlaneEvalTech
		{
			get
			{
			    // Falls back to ActualPlane when no native object exists.
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            return (GdtPosition.GdtPositionPlaneEvalTech) ((global::GDTAnalysis.IGDTPosition*) m_pCGDTCompositePosition)->DesiredPlaneEvalTech;
			    }
			    return GdtPosition.GdtPositionPlaneEvalTech.ActualPlane;
			}
			set
			{
			    // This setter stores the value without raising OnNominalModified.
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTPosition*) m_pCGDTCompositePosition)->DesiredPlaneEvalTech = (int) value;
			    }
			}
		}

		/// <summary>The unequally disposed tolerance zone offset for the upper tier.</summary>
        [System.ComponentModel.Description("The unequally disposed tolerance zone offset for the upper tier.")]
        public double UzTolZoneOffset
		{
			get
			{
			    // Falls back to 0.0 without a native object. The matching setter writes through
			    // the same IGDTPosition view.
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            return ((global::GDTAnalysis.IGDTPosition*) m_pCGDTCompositePosition)->UzTolZoneOffset;
			    }
			    return 0.0;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTPosition*) m_pCGDTCompositePosition)->UzTolZoneOffset = value;
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>The material condition modifier for the lower tier.</summary>
        [System.ComponentModel.Description("The material condition modifier for the lower tier.")]
        public GdtMCM ModifierLowerTier
		{
			get
			{
			    // Returns 0 cast to GdtMCM when no native object exists, so GetIntegers then saves
			    // ModifierLowerTier as 0.
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            return (GdtMCM) ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->ModifierLowerTier;
			    }
			    return 0;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->ModifierLowerTier = (int) value;
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>The projected tolerance zone value for the lower tier.</summary>
        [System.ComponentModel.Description("The projected tolerance zone value for the lower tier.")]
        public double ProjectedZoneValueLowerTier
		{
			get
			{
			    // Falls back to 0.0 without a native object. The value is read and written through
			    // IGDTCompositePosition.
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            return ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->ProjectedZoneValueLowerTier;
			    }
			    return 0.0;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->ProjectedZoneValueLowerTier = value;
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>The MAX tolerance value for the lower tier.</summary>
        [System.ComponentModel.Description("The MAX tolerance value for the lower tier.")]
        public double MaxToleranceLowerTier
		{
			get
			{
			    // Falls back to 0.0 without a native object, independent of the
			    // IsMaxToleranceLowerTier flag, which defaults to true.
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            return ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->MaxToleranceLowerTier;
			    }
			    return 0.0;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->MaxToleranceLowerTier = value;
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>The unequally disposed tolerance zone offset for the lower tier.</summary>
        [System.ComponentModel.Description("The unequally disposed tolerance zone offset for the lower tier.")]
        public double UzTolZoneOffsetLowerTier
		{
			get
			{
			    // Falls back to 0.0 without a native object. It is stored separately from the
			    // upper-tier UzTolZoneOffset.
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            return ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->UzTolZoneOffsetLowerTier;
			    }
			    return 0.0;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->UzTolZoneOffsetLowerTier = value;
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>True if the near side projected tolerance zone is enabled for the lower tier.</summary>
        [System.ComponentModel.Description("True if the near side projected tolerance zone is enabled for the lower tier.")]
        public bool NearSideProjectedZoneEnabledLowerTier
		{
			get
			{
			    // Falls back to false without a native object. Both read and write use the
			    // IGDTCompositePosition view.
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            return ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->NearSideProjectedZoneEnabledLowerTier;
			    }
			    return false;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->NearSideProjectedZoneEnabledLowerTier = value;
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>The near side projected tolerance zone value for the lower tier.</summary>
        [System.ComponentModel.Description("The near side projected tolerance zone value for the lower tier.")]
        public double NearSideProjectedZoneValueLowerTier
		{
			get
			{
			    // Falls back to 0.0 without a native object.
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            return ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->NearSideProjectedZoneValueLowerTier;
			    }
			    return 0.0;
			}
			set
			{
			    unsafe
			    {
			        if (m_pCGDTCompositePosition != null)
			            ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->NearSideProjectedZoneValueLowerTier = value;
			    }
			    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>Method to get the planar zone vector, null if not set.</summary>
        [System.ComponentModel.Description("Method to get the planar zone vector, null if not set.")]
        public new MidaVex.Geometry.GeoVector GetPlanarZoneVector()
		{
            // Hides the base method rather than overriding it, so a caller holding a base-typed
            // reference still gets the base GeoUnitVector. This version copies the three
            // components into a plain GeoVector, the type that LoadObject later expects.
            MidaVex.Geometry.GeoUnitVector vector = base.GetPlanarZoneVector();
            return (vector != null) ? new MidaVex.Geometry.GeoVector(vector.ComponentI, vector.ComponentJ, vector.ComponentK) : null;
		}

		/// <summary>Method to set the subsequent lower tiers, null to clear them.</summary>
        [System.ComponentModel.Description("Method to set the subsequent lower tiers, null to clear them.")]
        public void SetSubsequentLowerTier(CompositePositionSubsequentTierCollection tiers)
		{
            // The managed collection is kept even when no native object exists, so
            // GetRelatedObjects can still save it. It is the caller's instance, not a copy, so
            // later edits to it show up when saving.
            m_pSubsequentTierCollection = tiers;
            unsafe
            {
                // Without a native object the method returns here, before the modification event,
                // unlike the property setters.
                if (m_pCGDTCompositePosition == null)
                    return;
                // The native composite position gets the tiers' native objects, in order.
                System.Collections.Generic.List<global::GDTAnalysis.CompositePositionTierState> states = new System.Collections.Generic.List<global::GDTAnalysis.CompositePositionTierState>();
                // Null tiers, null entries and entries whose native state is null are skipped, so
                // the native list can be shorter than tiers. For example, [t0, null, t2] sends two
                // states, t0's first and then t2's. Passing null sends an empty list.
                for (int cnt = 0; (tiers != null) && (cnt < tiers.Count); cnt++)
                {
                    global::GDTAnalysis.CompositePositionTierState state = (tiers[cnt] != null) ? Module1.GetState<global::GDTAnalysis.CompositePositionTierState>(tiers[cnt].GetInternalObject()) : null;
                    if (state != null)
                        states.Add(state);
                }
                ((global::GDTAnalysis.IGDTCompositePosition*) m_pCGDTCompositePosition)->SetSubsequentTiers(states);
            }
            raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
		}

		/// <summary>
		/// The results of the last evaluation: one per evaluated feature for the upper tier, then one
		/// per feature for the lower tier, then for each subsequent lower tier.
		/// </summary>
        [System.ComponentModel.Description("The results of the last evaluation: one per evaluated feature for the upper tier, then one per feature for the lower tier, then for each subsequent lower tier.")]
        public GdtPositionResultCollection GetResults()
		{
            // A new collection is built on every call. ResultCount is read again on each pass, and
            // when it is 0 the result is empty.
            GdtPositionResultCollection results = new GdtPositionResultCollection();
            for (int i = 0; i < ResultCount; i++)
            {
                // Each result holds the measured deviation, the distance out of tolerance and the
                // tolerance zone size, in that order.
                results.Add(new GdtPositionResult(GetResultFeature(i), GetResultValue(i, 0), GetResultValue(i, 1), GetResultValue(i, 2), GetResultPoints(i)));
            }
            return results;
		}

		#endregion
		
		#region IGdtPersistance

		[ ComVisibleAttribute(false)]
        public override int GetVersion()
		{
			// Returns the static m_version, which all instances share. LoadObject refuses any
			// other number, so data saved under a different version loads as false.
			return m_version;
		}
		[ ComVisibleAttribute(false) ]
        public override GdtPersistancePairCollection GetStrings() 
		{
			// Adds no strings of its own to the base class's strings.
			GdtPersistancePairCollection result = base.GetStrings();
			return result;
		}
		[ ComVisibleAttribute(false) ]
        public override GdtPersistancePairCollection GetIntegers() 
		{
            // Booleans are saved as 1 or 0 and enums as their int values, under names that
            // LoadObject matches exactly. There are 20 names here, the same count at which
            // LoadObject ends its integer pass.
            GdtPersistancePairCollection result = base.GetIntegers();

            result.Add(new GdtPersistancePair("Modifier", (int)Modifier));
            result.Add(new GdtPersistancePair("ProjectedZoneEnabled", (ProjectedZoneEnabled) ? 1 : 0)); 
            result.Add(new GdtPersistancePair("ProjectedZoneFromTop", (ProjectedZoneFromTop) ? 1 : 0));
            result.Add(new GdtPersistancePair("ProjectedZoneEnabledLowerTier", (ProjectedZoneEnabledLowerTier) ? 1 : 0));
            result.Add(new GdtPersistancePair("ProjectedZoneFromTopLowerTier", (ProjectedZoneFromTopLowerTier) ? 1 : 0)); 
            result.Add(new GdtPersistancePair("ZoneType", (int)ZoneType)); 
            result.Add(new GdtPersistancePair("ModifierLowerTier", (int)ModifierLowerTier));
            result.Add(new GdtPersistancePair("PrimaryInLowerTier", (PrimaryInLowerTier) ? 1 : 0));
            result.Add(new GdtPersistancePair("SecondaryInLowerTier", (SecondaryInLowerTier) ? 1 : 0));
            result.Add(new GdtPersistancePair("TertiaryInLowerTier", (TertiaryInLowerTier) ? 1 : 0)); 
            result.Add(new GdtPersistancePair("IsMaxTolerance", (IsMaxTolerance) ? 1 : 0));
            result.Add(new GdtPersistancePair("IsMaxToleranceLowerTier", (IsMaxToleranceLowerTier) ? 1 : 0));
            result.Add(new GdtPersistancePair("IsStatisticalLowerTier", (IsStatisticalLowerTier) ? 1 : 0));
            result.Add(new GdtPersistancePair("DesiredPlaneEvalTech", (int)DesiredPlaneEvalTech)); 
            result.Add(new GdtPersistancePair("DesiredAxialEvalTech", (int)DesiredAxialEvalTech));
            result.Add(new GdtPersistancePair("IsTangentPlaneLowerTier", (IsTangentPlaneLowerTier) ? 1 : 0));
            result.Add(new GdtPersistancePair("UzTolZoneEnabled", (UzTolZoneEnabled) ? 1 : 0));
            result.Add(new GdtPersistancePair("UzTolZoneEnabledLowerTier", (UzTolZoneEnabledLowerTier) ? 1 : 0));
            result.Add(new GdtPersistancePair("NearSideProjectedZoneEnabled", (NearSideProjectedZoneEnabled) ? 1 : 0));
		    result.Add(new GdtPersistancePair("NearSideProjectedZoneEnabledLowerTier", (NearSideProjectedZoneEnabledLowerTier) ? 1 : 0));
			return result;
		}
		[ ComVisibleAttribute(false) ]
        public override GdtPersistancePairCollection GetDoubles() 
		{
            // Eleven values are written, matching the eleven names LoadObject reads before it
            // stops at 11 matches. Each is boxed as a double, which the load unboxes with a double
            // cast.
            GdtPersistancePairCollection result = base.GetDoubles();

            result.Add(new GdtPersistancePair("Tolerance", Tolerance)); 
            result.Add(new GdtPersistancePair("ToleranceLowerTier", ToleranceLowerTier));
            result.Add(new GdtPersistancePair("ProjectedZoneValue", ProjectedZoneValue));
            result.Add(new GdtPersistancePair("ProjectedZoneValueLowerTier", ProjectedZoneValueLowerTier));
            result.Add(new GdtPersistancePair("MaxTolerance", MaxTolerance));
            result.Add(new GdtPersistancePair("MaxToleranceLowerTier", MaxToleranceLowerTier)); 
            result.Add(new GdtPersistancePair("CrossSectionCriteria", CrossSectionCriteria));
            result.Add(new GdtPersistancePair("UzTolZoneOffset", UzTolZoneOffset));
            result.Add(new GdtPersistancePair("UzTolZoneOffsetLowerTier", UzTolZoneOffsetLowerTier));
            result.Add(new GdtPersistancePair("NearSideProjectedZoneValue", NearSideProjectedZoneValue));
		    result.Add(new GdtPersistancePair("NearSideProjectedZoneValueLowerTier", NearSideProjectedZoneValueLowerTier));

			return result;
		}
		[ ComVisibleAttribute(false) ]
        public override GdtPersistancePairCollection GetFeatures() 
		{ 
			// Base class takes care of us...
			return base.GetFeatures();
		}
		[ ComVisibleAttribute(false) ]
        public override GdtPersistancePairCollection GetAnnotations() 
		{
			// Annotations come only from the base class; this class contributes none.
			return base.GetAnnotations();
		}
        [ComVisibleAttribute(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            // PlanarZoneVector is always written, with a null value when no vector is set.
            // SubsequentTiers is written only when a collection has been set. The vector comes
            // from the hiding GetPlanarZoneVector above, so it is a GeoVector.
            GdtPersistancePairCollection result = base.GetRelatedObjects();
            result.Add(new GdtPersistancePair("PlanarZoneVector", GetPlanarZoneVector()));
            if (m_pSubsequentTierCollection != null)
                result.Add(new GdtPersistancePair("SubsequentTiers", m_pSubsequentTierCollection));
            return result;
        }
		[ ComVisibleAttribute(false) ]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current) 
		{
			// Both Referenced methods pass the current collection through the base class
			// unchanged; this class adds no references.
			return base.ReferencedFeatures(current);
		}
		[ ComVisibleAttribute(false) ]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current) 
		{
			return base.ReferencedAnnotations(current);
		}
        [ComVisibleAttribute(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // The version is checked before the base loads anything, so a mismatch leaves the
            // object untouched. A base failure likewise returns false before any value here is
            // applied.
            if (version != m_version)
                return false;
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;
            // nNumFound counts matched names in each pass and is reset between the integer, double
            // and related-object passes. A name missing from the input leaves its property at its
            // current value.
            int nNumFound = 0;
            {
                GdtPersistancePair integer;
                // A null integers collection skips this pass. Each value is unboxed with an int
                // cast, so a pair whose object is not a boxed int throws InvalidCastException and
                // ends the load.
                for (int i = 0; (integers != null) && (i < integers.Count); i++)
                {
                    integer = integers[i];
                {
                    // Names are compared case-sensitively. Each matched setter runs as in normal
                    // use, so the setters that raise OnNominalModified do so once per loaded
                    // value.
                    if (integer.Name.CompareTo("Modifier") == 0)
                    {
                        nNumFound++;
                        Modifier = (GdtMCM) ((int) integer.NamedObject);
                    }
                    else if (integer.Name.CompareTo("ModifierLowerTier") == 0)
                    {
                        nNumFound++;
                        ModifierLowerTier = (GdtMCM) ((int) integer.NamedObject);
                    }
                    else if (integer.Name.CompareTo("ProjectedZoneEnabled") == 0)
                    {
                        nNumFound++;
                        // Any nonzero value loads as true, so both 1 and 5 set
                        // ProjectedZoneEnabled.
                        ProjectedZoneEnabled = (((int) integer.NamedObject) != 0);
                    }
                    else if (integer.Name.CompareTo("ProjectedZoneEnabledLowerTier") == 0)
                    {
                        nNumFound++;
                        ProjectedZoneEnabledLowerTier = (((int) integer.NamedObject) != 0);
                    }
                    else if (integer.Name.CompareTo("ProjectedZoneFromTop") == 0)
                    {
                        nNumFound++;
                        ProjectedZoneFromTop = (((int) integer.NamedObject) != 0);
                    }
                    else if (integer.Name.CompareTo("ProjectedZoneFromTopLowerTier") == 0)
                    {
                        nNumFound++;
                        ProjectedZoneFromTopLowerTier = (((int) integer.NamedObject) != 0);
                    }
                    else if (integer.Name.CompareTo("ZoneType") == 0)
                    {
                        nNumFound++;
                        // The int is cast to the enum without validation, so an unknown number is
                        // stored as an unnamed ZoneType value.
                        ZoneType = (GdtPosition.GdtPositionZoneType) ((int) integer.NamedObject);
                    }
                    else if (integer.Name.CompareTo("PrimaryInLowerTier") == 0)
                    {
                        nNumFound++;
                        PrimaryInLowerTier = (((int) integer.NamedObject) != 0);
                    }
                    else if (integer.Name.CompareTo("SecondaryInLowerTier") == 0)
                    {
                        nNumFound++;
                        SecondaryInLowerTier = (((int) integer.NamedObject) != 0);
                    }
                    else if (integer.Name.CompareTo("TertiaryInLowerTier") == 0)
                    {
                        nNumFound++;
                        TertiaryInLowerTier = (((int) integer.NamedObject) != 0);
                    }
                    else if (integer.Name.CompareTo("IsMaxTolerance") == 0)
                    {
                        nNumFound++;
                        IsMaxTolerance = (((int) integer.NamedObject) != 0);
                    }
                    else if (integer.Name.CompareTo("IsMaxToleranceLowerTier") == 0)
                    {
                        nNumFound++;
                        IsMaxToleranceLowerTier = (((int) integer.NamedObject) != 0);
                    }
                    else if (integer.Name.CompareTo("IsStatisticalLowerTier") == 0)
                    {
                        nNumFound++;
                        IsStatisticalLowerTier = (((int) integer.NamedObject) != 0);
                    }
                    else if (integer.Name.CompareTo("DesiredPlaneEvalTech") == 0)
                    {
                        nNumFound++;
                        DesiredPlaneEvalTech = (GdtPosition.GdtPositionPlaneEvalTech) ((int) integer.NamedObject);
                    }
                    else if (integer.Name.CompareTo("DesiredAxialEvalTech") == 0)
                    {
                        nNumFound++;
                        DesiredAxialEvalTech = (GdtAnnotation.GdtAxialTechnique) ((int) integer.NamedObject);
                    }
                    else if (integer.Name.CompareTo("IsTangentPlaneLowerTier") == 0)
                    {
                        nNumFound++;
                        IsTangentPlaneLowerTier = (((int) integer.NamedObject) != 0);
                    }
                    else if (integer.Name.CompareTo("UzTolZoneEnabled") == 0)
                    {
                        nNumFound++;
                        UzTolZoneEnabled = (((int) integer.NamedObject) != 0);
                    }
                    else if (integer.Name.CompareTo("UzTolZoneEnabledLowerTier") == 0)
                    {
                        nNumFound++;
                        UzTolZoneEnabledLowerTier = (((int) integer.NamedObject) != 0);
                    }
                    else if (integer.Name.CompareTo("NearSideProjectedZoneEnabled") == 0)
                    {
                        nNumFound++;
                        NearSideProjectedZoneEnabled = (((int) integer.NamedObject) != 0);
                    }
                    else if (integer.Name.CompareTo("NearSideProjectedZoneEnabledLowerTier") == 0)
                    {
                        nNumFound++;
                        NearSideProjectedZoneEnabledLowerTier = (((int) integer.NamedObject) != 0);
                    }
                }
                // The pass stops once 20 names have matched, the number GetIntegers writes. A
                // repeated name counts each time it appears, so repeats can end the pass before
                // later names are read.
                if (nNumFound >= 2*10)
                    break;
                }
            }
            nNumFound = 0;
            {
                GdtPersistancePair dbl;
                // A null doubles collection skips this pass. The double unboxing requires a boxed
                // double, so a pair holding a boxed int throws InvalidCastException.
                for (int i = 0; (doubles != null) && (i < doubles.Count); i++)
                {
                    dbl = doubles[i];
                    if (dbl.Name.CompareTo("Tolerance") == 0)
                    {
                        nNumFound++;
                        Tolerance = (double) dbl.NamedObject;
                    }
                    else if (dbl.Name.CompareTo("ToleranceLowerTier") == 0)
                    {
                        nNumFound++;
                        ToleranceLowerTier = (double) dbl.NamedObject;
                    }
                    else if (dbl.Name.CompareTo("ProjectedZoneValue") == 0)
                    {
                        nNumFound++;
                        ProjectedZoneValue = (double) dbl.NamedObject;
                    }
                    else if (dbl.Name.CompareTo("ProjectedZoneValueLowerTier") == 0)
                    {
                        nNumFound++;
                        ProjectedZoneValueLowerTier = (double) dbl.NamedObject;
                    }
                    else if (dbl.Name.CompareTo("MaxTolerance") == 0)
                    {
                        nNumFound++;
                        MaxTolerance = (double) dbl.NamedObject;
                    }
                    else if (dbl.Name.CompareTo("MaxToleranceLowerTier") == 0)
                    {
                        nNumFound++;
                        MaxToleranceLowerTier = (double) dbl.NamedObject;
                    }
                    else if (dbl.Name.CompareTo("CrossSectionCriteria") == 0)
                    {
                        nNumFound++;
                        CrossSectionCriteria = (double) dbl.NamedObject;
                    }
                    else if (dbl.Name.CompareTo("UzTolZoneOffset") == 0)
                    {
                        nNumFound++;
                        UzTolZoneOffset = (double) dbl.NamedObject;
                    }
                    else if (dbl.Name.CompareTo("UzTolZoneOffsetLowerTier") == 0)
                    {
                        nNumFound++;
                        UzTolZoneOffsetLowerTier = (double) dbl.NamedObject;
                    }
                    else if (dbl.Name.CompareTo("NearSideProjectedZoneValue") == 0)
                    {
                        nNumFound++;
                        NearSideProjectedZoneValue = (double) dbl.NamedObject;
                    }
                    else if (dbl.Name.CompareTo("NearSideProjectedZoneValueLowerTier") == 0)
                    {
                        nNumFound++;
                        NearSideProjectedZoneValueLowerTier = (double) dbl.NamedObject;
                    }
                    // Stops after 11 matches, the count GetDoubles writes. Names not listed here,
                    // such as the base class's own doubles, do not count.
                    if (nNumFound >= 11)
                        break;
                }
            }
            nNumFound = 0;
            {
                GdtPersistancePair rltd;

                // A null relatedobjects collection skips this pass, leaving the planar vector and
                // the tiers as they were.
                for (int i = 0; (relatedobjects != null) && (i < relatedobjects.Count); i++)
                {
                    rltd = relatedobjects[i];
                    if (rltd.Name.CompareTo("PlanarZoneVector") == 0)
                    {
                        nNumFound++;
                        // The as cast yields null for anything that is not a GeoVector, including
                        // a null pair value, and SetPlanarZoneVector then receives null.
                        SetPlanarZoneVector(rltd.NamedObject as MidaVex.Geometry.GeoVector);
                    }
                    else if (rltd.Name.CompareTo("SubsequentTiers") == 0)
                    {
                        nNumFound++;
                        // A missing or wrongly typed value passes null, which
                        // SetSubsequentLowerTier treats as an empty tier list for the native
                        // object.
                        SetSubsequentLowerTier(rltd.NamedObject as CompositePositionSubsequentTierCollection);
                    }
                    // Stops after both names have matched. Because SubsequentTiers is absent when
                    // none was saved, this pass normally runs to the end.
                    if (nNumFound >= 2)
                        break;
                }
            }
            // Returns true even when no name matched, so empty collections load successfully and
            // leave every value unchanged.
            return true;
        }
		#endregion

		#region Miscellaneous
		
		/// <summary>A string describing the object type</summary>
		[System.ComponentModel.Description("A string describing the object type")] 
		public override string ToString()
		{
			// The text comes from the IDS_COMPOSITEPOSITION resource, so it follows whatever
			// resources are loaded.
			return(Module1.ResourceString("IDS_COMPOSITEPOSITION"));
		}
		#endregion
			
		#region Private data members
        /// <summary>
        /// The owned native object. The constructor sets it, and NativeDispose nulls it and
        /// releases it. While it is null, reads return fixed defaults and writes are dropped.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTCompositePosition* m_pCGDTCompositePosition;
		/// <summary>
		/// Static and shared by every instance. GetVersion returns it and LoadObject requires it.
		/// </summary>
		private static int m_version = 1; 
	    /// <summary>
	    /// The last collection passed to SetSubsequentLowerTier. Only GetRelatedObjects reads it;
	    /// it is never refreshed from the native object.
	    /// </summary>
	    private CompositePositionSubsequentTierCollection m_pSubsequentTierCollection;
		#endregion
		
	}
	#region CompositePositionSubsequentTierCollection
	/// <summary>
	/// A collection of CompositePositionSubsequentTier objects.
	/// Returned from a GdtCompositePosition
	/// </summary>
	[ GuidAttribute("16A5F632-0E1D-434c-A018-A1F3AC4C7423"),
System.ComponentModel.Description("A collection of CompositePositionSubsequentTier objects returned from a GdtCompositePosition."),
	ClassInterfaceAttribute(ClassInterfaceType.AutoDual), ComVisibleAttribute(true)
	,CLSCompliant(true)
	]
	public class CompositePositionSubsequentTierCollection : CollectionBase, IGdtPersistance
	{

		public CompositePositionSubsequentTierCollection ()
			: base ()
		{
		}

		/// <summary>
		/// Reads and writes InnerList directly, so CollectionBase's OnValidate and OnSet hooks are
		/// not called. The get cast throws InvalidCastException if a non-tier object was stored
		/// through the untyped IList.
		/// </summary>
		public virtual CompositePositionSubsequentTier this[int index]
		{
			get
			{
				return (CompositePositionSubsequentTier)InnerList[index];
			}

			set
			{
				InnerList[index] = value;
			}
		}

		/// <summary>
        /// Adds a composite position tier to the collection.
		/// </summary>
        [System.ComponentModel.Description("Adds a composite position tier to the collection.")] 
		public int Add (CompositePositionSubsequentTier tier)
		{
			// Returns the index of the new entry. Null is accepted, and SetSubsequentLowerTier
			// later skips it.
			return InnerList.Add (tier);
		}

		/// <summary>
        /// Copies a composite position tier to the specified index.
		/// </summary>
        [System.ComponentModel.Description("Copies a composite position tier to the specified index.")] 
		public void CopyTo (CompositePositionSubsequentTierCollection tiers, int index)
		{
		    int cnt;
			// The buffer length is this collection's Count plus index, or tiers.Count when larger.
			// For example, if tiers holds [a,b,c], this collection holds [x,y] and index is 1, the
			// length is 3. The array fills as [a,b,c] and becomes [a,x,y] after List.CopyTo, so
			// tiers ends as [a,x,y].
			Array array = Array.CreateInstance (typeof (CompositePositionSubsequentTier), Math.Max (tiers.Count, Count + index));
			// The existing entries of tiers are placed first, so positions below index survive.
			for (cnt = 0; cnt < tiers.Count; cnt++)
				array.SetValue (tiers[cnt], cnt);

			// Copies this collection's items into the buffer starting at index, overwriting the
			// copies of tiers' entries in that range. A negative index makes this call throw.
			List.CopyTo (array, index);
			tiers.Clear ();

			// Rebuilds tiers from the whole buffer, so gaps become null entries. For example,
			// tiers [a], this collection [x] and index 3 give length 4, and tiers ends as [a,
			// null, null, x].
			for (cnt = 0; cnt < array.Length; cnt++)
				tiers.Add ((CompositePositionSubsequentTier)array.GetValue (cnt));
		}

		/// <summary>
        /// Returns the index for a composite position tier index.
		/// </summary>
        [System.ComponentModel.Description("Returns the index for a composite position tier index.")] 
		public int IndexOf (CompositePositionSubsequentTier value)
		{
			// Matches by Equals and returns -1 when the tier is absent.
			return InnerList.IndexOf (value);
		}

		/// <summary>
        /// Inserts a composite position tier at the specified index.
		/// </summary>
        [System.ComponentModel.Description("Inserts a composite position tier at the specified index.")] 
		public void Insert (int index, CompositePositionSubsequentTier value)
		{
			// The index may equal Count to append. A negative index or one above Count throws
			// ArgumentOutOfRangeException.
			InnerList.Insert (index, value);
		}

		/// <summary>
        /// True if the composite position tier index is contained in the collection.
		/// </summary>
		[System.ComponentModel.Description("True if the composite position tier index is contained in the collection.")]
		[return: MarshalAs(UnmanagedType.VariantBool)] 
		public bool Contains (CompositePositionSubsequentTier value)
		{
			// Matches by Equals, so a tier type that overrides Equals can match a different
			// instance.
			return InnerList.Contains(value);
		}	

		/// <summary>
        /// Removes a composite position tier from the collection.
		/// </summary>
        [System.ComponentModel.Description("Removes a composite position tier from the collection.")] 
		public void Remove (CompositePositionSubsequentTier value)
		{
			// Removes only the first match. A tier that is not present leaves the collection
			// unchanged.
			InnerList.Remove (value);
		}
		
		#region IGdtPersistance
		/// <summary>
		/// The collection's own version number, separate from the composite position's m_version,
		/// although both are 1.
		/// </summary>
		private static int m_version = 1;
        [ComVisibleAttribute(false)]
		public virtual int GetVersion ()
		{
			return m_version;
		}
		[ComVisibleAttribute(false)]
        public virtual GdtPersistancePairCollection GetStrings()
		{
			// This method and the three that follow return a fresh empty collection each time, so
			// tiers are persisted only as related objects.
			return new GdtPersistancePairCollection();
		}
		[ComVisibleAttribute(false)]
        public virtual GdtPersistancePairCollection GetIntegers()
		{ 
			return new GdtPersistancePairCollection();
		}
        [ComVisibleAttribute(false)]
		public virtual GdtPersistancePairCollection GetDoubles()
		{ 
			return new GdtPersistancePairCollection (); 
		}
        [ComVisibleAttribute(false)]
		public virtual GdtPersistancePairCollection GetFeatures()
		{ 
			return new GdtPersistancePairCollection(); 
		}
        [ComVisibleAttribute(false)]
		public virtual GdtPersistancePairCollection GetAnnotations()
		{ 
			return new GdtPersistancePairCollection();
		}
        [ComVisibleAttribute(false)]
		public virtual GdtPersistancePairCollection GetRelatedObjects()
		{
			// The tiers are saved as related objects, which is where LoadObject reads them.
			GdtPersistancePairCollection pairs = new GdtPersistancePairCollection();
			// Writes one pair per tier in index order, and LoadObject appends them in that same
			// order. Null entries are written with a null value and dropped on load.
			for (int cnt = 0; cnt < Count; cnt++)
				pairs.Add(new GdtPersistancePair("SubsequentTier", this[cnt]));
			return pairs;
		}
        [ComVisibleAttribute(false)]
		public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// Tiers reference no features, so the current collection is returned unchanged;
			// ReferencedAnnotations below does the same.
			return current;
		}
        [ComVisibleAttribute(false)]
		public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return current;
		}
		[ComVisibleAttribute(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool LoadObject(int version, GdtPersistancePairCollection integers,
			GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings,
			GdtPersistancePairCollection features, GdtPersistancePairCollection annotations,
			GdtPersistancePairCollection relatedobjects)
		{
			// A version mismatch returns false before anything is added.
			if (version != m_version)
				return false;
			
			// Each tier object is saved as a related object, so just go through
			// the related objects collection and build our tier list...
            for (int r = 0; (relatedobjects != null) && (r < relatedobjects.Count); r++)
			{
                // Pair names are not checked: every non-null related object is treated as a tier,
                // and the cast throws InvalidCastException if one is not a tier.
                GdtPersistancePair pair = relatedobjects[r];
                if (pair.NamedObject != null)
                {
                    CompositePositionSubsequentTier tier = (CompositePositionSubsequentTier) pair.NamedObject;
                    // Tiers are appended to whatever the collection already holds, so loading into
                    // a non-empty collection keeps the existing entries first.
                    if (tier != null)
                        Add(tier);
                }				
			}
			// Returns true even when no related objects were supplied, which leaves the collection
			// as it was.
			return true;
		}
		#endregion

	}
	#endregion
}
