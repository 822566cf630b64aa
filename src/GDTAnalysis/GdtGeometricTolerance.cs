/*
 * Wraps a native geometric-tolerance interface pointer as a COM-visible managed annotation whose
 * properties and Get/Set methods read from and write to that native object. When no native object
 * is attached, the native-backed getters return a fixed default: 0, false, an empty string, null
 * or a zero-valued enum member. The setters write through when a native object exists and raise
 * OnNominalModified with the AnnotationParameter action in either case. The four ISO indicator
 * datums are held only in managed fields. The persistence overrides append this class's named
 * pairs after the base class's pairs, and LoadObject reads the same names back through the public
 * setters.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using MidaVex.GdtAnalysis;
using MidaVex.Mapping;

namespace MidaVex.GdtAnalysis
{
	[Guid("854A2677-DF49-442a-A9C1-1962EA00EE6A")]
	[System.Runtime.InteropServices.ClassInterface(ClassInterfaceType.AutoDual)]
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.CLSCompliant(true)]
	[System.ComponentModel.Description("A geometric object, base class for all geomeric tolerance.")]
	public abstract partial class GdtGeometricTolerance: GdtAnnotation, IGdtPersistance
	{
		/// <summary>
		/// Native interface behind the tolerance properties. It is null until a derived class calls
		/// SetGeometricTolerance, and ReleaseNative sets it back to null. The accessors that test
		/// it fall back to a default rather than dereference it.
		/// </summary>
		private unsafe global::GDTAnalysis.IGDTGeometricTolerance* m_pGDTGeometricTolerance;
		/// <summary>
		/// The native object never sees these datums. GetIntegers records which of the four are
		/// non-null as the SpecifiedDatums bit mask (intersect 1, orientation 2, direction 4,
		/// collection 8). GetAnnotations writes the set ones in that same order, and LoadObject
		/// relies on that order.
		/// </summary>
		private GdtDatum m_pIsoIntersectPlaneIndicatorDatum;
		private GdtDatum m_pIsoOrientationPlaneIndicatorDatum;
		private GdtDatum m_pIsoDirectionFeatureIndicatorDatum;
		private GdtDatum m_pIsoCollectionPlaneIndicatorDatum;
		/// <summary>
		/// Format number of this class's own persisted pairs. GetIntegers writes it under
		/// GeometricToleranceVersion, and GetVersion returns it.
		/// </summary>
		private static int m_version = 1;
		
		#region GdtGeometricTolerance
		/// <summary>IsoIntersectPlaneIndicatorDatum = the tolerance zone intersect plane indicator datum.</summary>
		/// <returns>GdtDatum</returns>
		[System.ComponentModel.Description("The tolerance zone intersect plane indicator datum.")]
		public GdtDatum IsoIntersectPlaneIndicatorDatum { get => m_pIsoIntersectPlaneIndicatorDatum; set => m_pIsoIntersectPlaneIndicatorDatum = value; }

		/// <summary>IsoOrientationPlaneIndicatorDatum = the tolerance zone orientation plane indicator datum.</summary>
		/// <returns>GdtDatum</returns>
		[System.ComponentModel.Description("The tolerance zone orientation plane indicator datum.")]
		public GdtDatum IsoOrientationPlaneIndicatorDatum { get => m_pIsoOrientationPlaneIndicatorDatum; set => m_pIsoOrientationPlaneIndicatorDatum = value; }

		/// <summary>IsoDirectionFeatureIndicatorDatum = the tolerance zone direction feature indicator datum.</summary>
		/// <returns>GdtDatum</returns>
		[System.ComponentModel.Description("The tolerance zone direction feature indicator datum.")]
		public GdtDatum IsoDirectionFeatureIndicatorDatum { get => m_pIsoDirectionFeatureIndicatorDatum; set => m_pIsoDirectionFeatureIndicatorDatum = value; }

		/// <summary>IsoCollectionPlaneIndicatorDatum = the tolerance zone collection plane indicator datum.</summary>
		/// <returns>GdtDatum</returns>
		[System.ComponentModel.Description("The tolerance zone collection plane indicator datum.")]
		public GdtDatum IsoCollectionPlaneIndicatorDatum { get => m_pIsoCollectionPlaneIndicatorDatum; set => m_pIsoCollectionPlaneIndicatorDatum = value; }

		/// <summary>IsTangentPlane = true if tangent plane is specified..</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("True if tangent plane is specified.")]
		public unsafe bool IsTangentPlane
		{
			// The getter returns false when there is no native object. The read goes through
			// Module1.IsTangentPlane, but the setter writes the TangentPlane ISO flag directly, so
			// the two go by different routes to the native object.
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = Module1.IsTangentPlane(geometricTolerance);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.TangentPlane, value);
				}
				// The event is raised whether or not a native object took the value, so listeners
				// are notified after every assignment.
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}

		}

		/// <summary>IsoOrientationOnly = the orientation symbol is specified..</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("The orientation symbol is specified.")]
		public unsafe bool IsoOrientationOnly
		{
			// Same split as IsTangentPlane: the read goes through Module1.IsoOrientationOnly, and
			// the write sets the OrientationOnly ISO flag.
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = Module1.IsoOrientationOnly(geometricTolerance);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.OrientationOnly, value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}

		}

		/// <summary>Tolerance = the tolerance value.</summary>
		/// <returns>double</returns>
		[System.ComponentModel.Description("The tolerance value.")]
		public unsafe double Tolerance
		{
			// The native Tolerance value is passed through unchanged; with no native object the
			// result is 0.0.
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				double result = 0.0;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->Tolerance;
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->Tolerance = value;
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>Modifier = the material condition modifier.</summary>
		/// <returns>GdtMCM</returns>
		[System.ComponentModel.Description("The material condition modifier.")]
		public unsafe GdtMCM Modifier
		{
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				// With no native object the result is the value 0 cast to GdtMCM. Otherwise the
				// native integer is cast directly, so GdtMCM's numbering must match the native
				// numbering.
				GdtMCM result = 0;
				if (geometricTolerance != null)
				{
					result = (GdtMCM)geometricTolerance->Modifier;
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					// The enum is handed to the native object as its plain integer value, the
					// reverse of the cast in the getter.
					geometricTolerance->Modifier = (int)value;
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>MaxTolerance = the MAX tolerance value.</summary>
		/// <returns>double</returns>
		[System.ComponentModel.Description("The MAX tolerance value.")]
		public unsafe double MaxTolerance
		{
			// Same pass-through pattern as Tolerance, with 0.0 when there is no native object.
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				double result = 0.0;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->MaxTolerance;
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->MaxTolerance = value;
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>CrossSectionCriteria = the criteria used to group the points into cross sections.</summary>
		/// <returns>double</returns>
		[System.ComponentModel.Description("The criteria used to group the points into cross sections.")]
		public unsafe double CrossSectionCriteria
		{
			// Same pass-through pattern, read and written as the native CrossSectionCriteria
			// double.
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				double result = 0.0;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->CrossSectionCriteria;
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->CrossSectionCriteria = value;
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>SecondTolerance = the second tolerance value.</summary>
		/// <returns>double</returns>
		[System.ComponentModel.Description("The second tolerance value.")]
		public unsafe double SecondTolerance
		{
			// This is the value of the second tolerance. Whether one is specified is a separate
			// ISO flag exposed by HasSecondTolerance, and GetDoubles persists only this value.
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				double result = 0.0;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->SecondTolerance;
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SecondTolerance = value;
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoIntersectPlaneIndicator = true if the intersection plane indicator is specified.</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("True if the intersection plane indicator is specified.")]
		public unsafe bool IsoIntersectPlaneIndicator
		{
			// Each Iso* flag property from here on reads and writes one named GDTIsoFlag of the
			// native object. Each returns false without a native object, and GetIntegers saves it
			// as 1 or 0.
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					// The getter and the setter must name the same GDTIsoFlag member, or a saved
					// flag would load into a different one.
					result = geometricTolerance->GetIsoFlag(global::GDTAnalysis.GDTIsoFlag.IntersectPlaneIndicator);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.IntersectPlaneIndicator, value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoOrientationPlaneIndicator = true if the orientation plane indicator is specified.</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("True if the orientation plane indicator is specified.")]
		public unsafe bool IsoOrientationPlaneIndicator
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->GetIsoFlag(global::GDTAnalysis.GDTIsoFlag.OrientationPlaneIndicator);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.OrientationPlaneIndicator, value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoDirectionFeatureIndicator = true if the direction feature indicator is specified.</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("True if the direction feature indicator is specified.")]
		public unsafe bool IsoDirectionFeatureIndicator
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->GetIsoFlag(global::GDTAnalysis.GDTIsoFlag.DirectionFeatureIndicator);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.DirectionFeatureIndicator, value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoCollectionPlaneIndicator = true if the collection plane indicator is specified.</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("True if the collection plane indicator is specified.")]
		public unsafe bool IsoCollectionPlaneIndicator
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->GetIsoFlag(global::GDTAnalysis.GDTIsoFlag.CollectionPlaneIndicator);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.CollectionPlaneIndicator, value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoAssociatedToleranceSpec = true if the associated tolerance feature specification is specified.</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("True if the associated tolerance feature specification is specified.")]
		public unsafe bool IsoAssociatedToleranceSpec
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->GetIsoFlag(global::GDTAnalysis.GDTIsoFlag.AssociatedToleranceSpec);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.AssociatedToleranceSpec, value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoReferenceToleranceSpec = true if the reference feature specification is specified.</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("True if the reference feature specification is specified.")]
		public unsafe bool IsoReferenceToleranceSpec
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->GetIsoFlag(global::GDTAnalysis.GDTIsoFlag.ReferenceToleranceSpec);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.ReferenceToleranceSpec, value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoDerivedFeature = true if the derived feature is specified.</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("True if the derived feature is specified.")]
		public unsafe bool IsoDerivedFeature
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->GetIsoFlag(global::GDTAnalysis.GDTIsoFlag.DerivedFeature);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.DerivedFeature, value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoParameterSpec = true if the parameter specification is specified.</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("True if the parameter specification is specified.")]
		public unsafe bool IsoParameterSpec
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->GetIsoFlag(global::GDTAnalysis.GDTIsoFlag.ParameterSpec);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.ParameterSpec, value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoThreadedFeatureIdentifier = true if the threaded feature identifier is specified.</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("True if the threaded feature identifier is specified.")]
		public unsafe bool IsoThreadedFeatureIdentifier
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->GetIsoFlag(global::GDTAnalysis.GDTIsoFlag.ThreadedFeatureIdentifier);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.ThreadedFeatureIdentifier, value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoAnyCrossSection = true if any cross section (ACS) is specified.</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("True if any cross section (ACS) is specified.")]
		public unsafe bool IsoAnyCrossSection
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->GetIsoFlag(global::GDTAnalysis.GDTIsoFlag.AnyCrossSection);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.AnyCrossSection, value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoAnyLongitudinalSection = true if any longitudinal section (ALS) is specified.</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("True if any longitudinal section (ALS) is specified.")]
		public unsafe bool IsoAnyLongitudinalSection
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->GetIsoFlag(global::GDTAnalysis.GDTIsoFlag.AnyLongitudinalSection);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.AnyLongitudinalSection, value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoReciprocity = true if the reciprocity requirement is specified.</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("True if the reciprocity requirement is specified.")]
		public unsafe bool IsoReciprocity
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->GetIsoFlag(global::GDTAnalysis.GDTIsoFlag.Reciprocity);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.Reciprocity, value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>HasSecondTolerance = true if a second tolerance is specified.</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("True if a second tolerance is specified.")]
		public unsafe bool HasSecondTolerance
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					// The SecondTolerance flag read here is distinct from the SecondTolerance
					// double property.
					result = geometricTolerance->GetIsoFlag(global::GDTAnalysis.GDTIsoFlag.SecondTolerance);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoFlag(global::GDTAnalysis.GDTIsoFlag.SecondTolerance, value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoIntersectPlaneIndicatorSymbol = the intersection plane indicator symbol.</summary>
		/// <returns>GdtIsoIndicatorSymbol</returns>
		[System.ComponentModel.Description("The intersection plane indicator symbol.")]
		public unsafe GdtIsoIndicatorSymbol IsoIntersectPlaneIndicatorSymbol
		{
			// The native GetIsoSymbol result is cast straight to the enum, so a member's position
			// in GdtIsoIndicatorSymbol is the stored number. NoSymbol (0) is returned when there
			// is no native object.
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				GdtIsoIndicatorSymbol result = GdtIsoIndicatorSymbol.NoSymbol;
				if (geometricTolerance != null)
				{
					result = (GdtIsoIndicatorSymbol)geometricTolerance->GetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.IntersectPlaneIndicator);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					// The symbol is written as its integer value into the IntersectPlaneIndicator
					// slot. The four indicator-symbol properties differ only in the slot they use.
					geometricTolerance->SetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.IntersectPlaneIndicator, (int)value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoOrientationPlaneIndicatorSymbol = the orientation plane indicator symbol.</summary>
		/// <returns>GdtIsoIndicatorSymbol</returns>
		[System.ComponentModel.Description("The orientation plane indicator symbol.")]
		public unsafe GdtIsoIndicatorSymbol IsoOrientationPlaneIndicatorSymbol
		{
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				GdtIsoIndicatorSymbol result = GdtIsoIndicatorSymbol.NoSymbol;
				if (geometricTolerance != null)
				{
					result = (GdtIsoIndicatorSymbol)geometricTolerance->GetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.OrientationPlaneIndicator);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.OrientationPlaneIndicator, (int)value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoDirectionFeatureIndicatorSymbol = the direction feature indicator symbol.</summary>
		/// <returns>GdtIsoIndicatorSymbol</returns>
		[System.ComponentModel.Description("The direction feature indicator symbol.")]
		public unsafe GdtIsoIndicatorSymbol IsoDirectionFeatureIndicatorSymbol
		{
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				GdtIsoIndicatorSymbol result = GdtIsoIndicatorSymbol.NoSymbol;
				if (geometricTolerance != null)
				{
					result = (GdtIsoIndicatorSymbol)geometricTolerance->GetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.DirectionFeatureIndicator);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.DirectionFeatureIndicator, (int)value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoCollectionPlaneIndicatorSymbol = the collection plane indicator symbol.</summary>
		/// <returns>GdtIsoIndicatorSymbol</returns>
		[System.ComponentModel.Description("The collection plane indicator symbol.")]
		public unsafe GdtIsoIndicatorSymbol IsoCollectionPlaneIndicatorSymbol
		{
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				GdtIsoIndicatorSymbol result = GdtIsoIndicatorSymbol.NoSymbol;
				if (geometricTolerance != null)
				{
					result = (GdtIsoIndicatorSymbol)geometricTolerance->GetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.CollectionPlaneIndicator);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.CollectionPlaneIndicator, (int)value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoAssociatedToleranceSpecSymbol = the associated tolerance feature specification symbol.</summary>
		/// <returns>GdtIsoAssociatedSpec</returns>
		[System.ComponentModel.Description("The associated tolerance feature specification symbol.")]
		public unsafe GdtIsoAssociatedSpec IsoAssociatedToleranceSpecSymbol
		{
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				// NoAssoc (0) is the default without a native object. Any other native number is
				// cast without a range check.
				GdtIsoAssociatedSpec result = GdtIsoAssociatedSpec.NoAssoc;
				if (geometricTolerance != null)
				{
					result = (GdtIsoAssociatedSpec)geometricTolerance->GetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.AssociatedToleranceSpec);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.AssociatedToleranceSpec, (int)value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoReferenceToleranceSpecSymbol = the reference feature specification symbol.</summary>
		/// <returns>GdtIsoReferenceSpec</returns>
		[System.ComponentModel.Description("The reference feature specification symbol.")]
		public unsafe GdtIsoReferenceSpec IsoReferenceToleranceSpecSymbol
		{
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				// NoRef (0) is the default without a native object.
				GdtIsoReferenceSpec result = GdtIsoReferenceSpec.NoRef;
				if (geometricTolerance != null)
				{
					result = (GdtIsoReferenceSpec)geometricTolerance->GetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.ReferenceToleranceSpec);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.ReferenceToleranceSpec, (int)value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoParameterSpecSymbol = the parameter specification symbol.</summary>
		/// <returns>GdtIsoParameterSpec</returns>
		[System.ComponentModel.Description("The parameter specification symbol.")]
		public unsafe GdtIsoParameterSpec IsoParameterSpecSymbol
		{
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				// GdtIsoParameterSpec has no "none" member, so the default without a native object
				// is TotalRangeOfDeviations, the zero member.
				GdtIsoParameterSpec result = GdtIsoParameterSpec.TotalRangeOfDeviations;
				if (geometricTolerance != null)
				{
					result = (GdtIsoParameterSpec)geometricTolerance->GetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.ParameterSpec);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.ParameterSpec, (int)value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoThreadedFeatureIdentifierSymbol = the threaded feature identifier symbol.</summary>
		/// <returns>GdtIsoThreadedFeatureIdentifier</returns>
		[System.ComponentModel.Description("The threaded feature identifier symbol.")]
		public unsafe GdtIsoThreadedFeatureIdentifier IsoThreadedFeatureIdentifierSymbol
		{
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				// NoThread (0) is the default without a native object.
				GdtIsoThreadedFeatureIdentifier result = GdtIsoThreadedFeatureIdentifier.NoThread;
				if (geometricTolerance != null)
				{
					result = (GdtIsoThreadedFeatureIdentifier)geometricTolerance->GetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.ThreadedFeatureIdentifier);
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					geometricTolerance->SetIsoSymbol(global::GDTAnalysis.GDTIsoSymbol.ThreadedFeatureIdentifier, (int)value);
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>IsoFilterDefinition = the ISO filter definition.</summary>
		/// <returns>string</returns>
		[System.ComponentModel.Description("The ISO filter definition.")]
		public unsafe string IsoFilterDefinition
		{
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				// An empty string, not null, is returned when there is no native object.
				string result = string.Empty;
				if (geometricTolerance != null)
				{
					result = geometricTolerance->IsoFilterDefinition;
				}
				return result;
			}
			set
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				if (geometricTolerance != null)
				{
					// A null value is stored as an empty string, so reading back after assigning
					// null gives "".
					geometricTolerance->IsoFilterDefinition = value ?? string.Empty;
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>GetTolerance1Identifier() = method to get the identifier of tolerance 1.</summary>
		/// <returns>string</returns>
		[System.ComponentModel.Description("Method to get the identifier of tolerance 1.")]
		public unsafe string GetTolerance1Identifier()
		{
			global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
			string result = string.Empty;
			if (geometricTolerance != null)
			{
				// Index 0 selects tolerance 1; the tolerance 2 methods use index 1 on the same
				// native calls.
				result = geometricTolerance->GetToleranceIdentifier(0);
			}
			return result;
		}

		/// <summary>SetTolerance1Identifier() = method to set the identifier of tolerance 1.</summary>
		[System.ComponentModel.Description("Method to set the identifier of tolerance 1.")]
		public unsafe void SetTolerance1Identifier(string identifier)
		{
			global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
			if (geometricTolerance != null)
			{
				// A null identifier becomes an empty string before it reaches the native object.
				geometricTolerance->SetToleranceIdentifier(0, identifier ?? string.Empty);
			}
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
		}

		/// <summary>GetTolerance1Location() = method to get the location of tolerance 1, null if not set.</summary>
		/// <returns>GeoPoint</returns>
		[System.ComponentModel.Description("Method to get the location of tolerance 1, null if not set.")]
		public unsafe MidaVex.Geometry.GeoPoint GetTolerance1Location()
		{
			global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
			MidaVex.Geometry.GeoPoint result = null;
			double x, y, z;
			// The native call reports whether a location is set and fills x, y and z. A GeoPoint
			// is built only on true, so an unset location or a missing native object gives null.
			// Each call returns a new GeoPoint.
			if (geometricTolerance != null && geometricTolerance->GetToleranceLocation(0, out x, out y, out z))
			{
				result = new MidaVex.Geometry.GeoPoint(x, y, z);
			}
			return result;
		}

		/// <summary>SetTolerance1Location() = method to set the location of tolerance 1, null to clear it.</summary>
		[System.ComponentModel.Description("Method to set the location of tolerance 1, null to clear it.")]
		public unsafe void SetTolerance1Location(MidaVex.Geometry.GeoPoint location)
		{
			global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
			if (geometricTolerance != null)
			{
				// A null location clears the stored location by passing false with zero
				// coordinates, which GetTolerance1Location then reports as null.
				if (location != null)
					geometricTolerance->SetToleranceLocation(0, true, location.X, location.Y, location.Z);
				else
					geometricTolerance->SetToleranceLocation(0, false, 0.0, 0.0, 0.0);
			}
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
		}

		/// <summary>GetTolerance2Identifier() = method to get the identifier of tolerance 2.</summary>
		/// <returns>string</returns>
		[System.ComponentModel.Description("Method to get the identifier of tolerance 2.")]
		public unsafe string GetTolerance2Identifier()
		{
			global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
			string result = string.Empty;
			if (geometricTolerance != null)
			{
				result = geometricTolerance->GetToleranceIdentifier(1);
			}
			return result;
		}

		/// <summary>SetTolerance2Identifier() = method to set the identifier of tolerance 2.</summary>
		[System.ComponentModel.Description("Method to set the identifier of tolerance 2.")]
		public unsafe void SetTolerance2Identifier(string identifier)
		{
			global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
			if (geometricTolerance != null)
			{
				geometricTolerance->SetToleranceIdentifier(1, identifier ?? string.Empty);
			}
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
		}

		/// <summary>GetTolerance2Location() = method to get the location of tolerance 2, null if not set.</summary>
		/// <returns>GeoPoint</returns>
		[System.ComponentModel.Description("Method to get the location of tolerance 2, null if not set.")]
		public unsafe MidaVex.Geometry.GeoPoint GetTolerance2Location()
		{
			global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
			MidaVex.Geometry.GeoPoint result = null;
			double x, y, z;
			// Same as tolerance 1, with index 1.
			if (geometricTolerance != null && geometricTolerance->GetToleranceLocation(1, out x, out y, out z))
			{
				result = new MidaVex.Geometry.GeoPoint(x, y, z);
			}
			return result;
		}

		/// <summary>SetTolerance2Location() = method to set the location of tolerance 2, null to clear it.</summary>
		[System.ComponentModel.Description("Method to set the location of tolerance 2, null to clear it.")]
		public unsafe void SetTolerance2Location(MidaVex.Geometry.GeoPoint location)
		{
			global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
			if (geometricTolerance != null)
			{
				// Null clears location 1 in the same way as SetTolerance1Location.
				if (location != null)
					geometricTolerance->SetToleranceLocation(1, true, location.X, location.Y, location.Z);
				else
					geometricTolerance->SetToleranceLocation(1, false, 0.0, 0.0, 0.0);
			}
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
		}

		/// <summary>GetPlanarZoneVector() = method to get the planar zone vector, null if not set.</summary>
		/// <returns>GeoUnitVector</returns>
		[System.ComponentModel.Description("Method to get the planar zone vector, null if not set.")]
		public unsafe MidaVex.Geometry.GeoUnitVector GetPlanarZoneVector()
		{
			global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
			MidaVex.Geometry.GeoUnitVector result = null;
			double i, j, k;
			// Only a true result from the native call yields a vector; otherwise the result is
			// null.
			if (geometricTolerance != null && geometricTolerance->GetPlanarZoneVector(out i, out j, out k))
			{
				result = new MidaVex.Geometry.GeoUnitVector(i, j, k);
			}
			return result;
		}

		/// <summary>SetPlanarZoneVector() = method to set the planar zone vector, null to clear it.</summary>
		[System.ComponentModel.Description("Method to set the planar zone vector, null to clear it.")]
		public unsafe void SetPlanarZoneVector(MidaVex.Geometry.GeoUnitVector vector)
		{
			global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
			if (geometricTolerance != null)
			{
				// Null clears the vector by passing false with zeros.
				if (vector != null)
					geometricTolerance->SetPlanarZoneVector(true, vector.ComponentI, vector.ComponentJ, vector.ComponentK);
				else
					geometricTolerance->SetPlanarZoneVector(false, 0.0, 0.0, 0.0);
			}
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
		}

		/// <summary>SetPlanarZoneVector() = method to set the planar zone vector from a vector, null to clear it.</summary>
		[System.ComponentModel.Description("Method to set the planar zone vector from a vector, null to clear it.")]
		public unsafe void SetPlanarZoneVector(MidaVex.Geometry.GeoVector vector)
		{
			global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
			if (geometricTolerance != null)
			{
				// This overload reads I, J and K from a GeoVector and passes them as given;
				// nothing here scales them to unit length.
				if (vector != null)
					geometricTolerance->SetPlanarZoneVector(true, vector.I, vector.J, vector.K);
				else
					geometricTolerance->SetPlanarZoneVector(false, 0.0, 0.0, 0.0);
			}
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
		}

		/// <summary>GetNonSurfaceNormalEvaluationVector() = method to get the non surface normal evaluation vector, null if not set.</summary>
		/// <returns>GeoUnitVector</returns>
		[System.ComponentModel.Description("Method to get the non surface normal evaluation vector, null if not set.")]
		public unsafe MidaVex.Geometry.GeoUnitVector GetNonSurfaceNormalEvaluationVector()
		{
			global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
			MidaVex.Geometry.GeoUnitVector result = null;
			double i, j, k;
			// Same set/unset protocol as the planar zone vector, with null meaning not set.
			if (geometricTolerance != null && geometricTolerance->GetNonSurfaceNormalEvaluationVector(out i, out j, out k))
			{
				result = new MidaVex.Geometry.GeoUnitVector(i, j, k);
			}
			return result;
		}

		/// <summary>SetNonSurfaceNormalEvaluationVector() = method to set the non surface normal evaluation vector, null to clear it.</summary>
		[System.ComponentModel.Description("Method to set the non surface normal evaluation vector, null to clear it.")]
		public unsafe void SetNonSurfaceNormalEvaluationVector(MidaVex.Geometry.GeoUnitVector vector)
		{
			global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
			if (geometricTolerance != null)
			{
				// Null clears the vector by passing false with zeros.
				if (vector != null)
					geometricTolerance->SetNonSurfaceNormalEvaluationVector(true, vector.ComponentI, vector.ComponentJ, vector.ComponentK);
				else
					geometricTolerance->SetNonSurfaceNormalEvaluationVector(false, 0.0, 0.0, 0.0);
			}
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
		}

		#endregion
		/// <summary>ReleaseFeatureReferences() = method to release features referenced by this object.</summary>
		/// <returns>void</returns>
		[System.ComponentModel.Description("Method to release features referenced by this object.")]
		[System.Runtime.InteropServices.ComVisible(false)]
		public override void ReleaseFeatureReferences()
		{
			// The four datums are cleared before the base runs its own release, so this object no
			// longer holds any datum after the call.
			IsoIntersectPlaneIndicatorDatum = null;
			IsoOrientationPlaneIndicatorDatum = null;
			IsoDirectionFeatureIndicatorDatum = null;
			IsoCollectionPlaneIndicatorDatum = null;
			base.ReleaseFeatureReferences();
		}

		/// <summary>GetVersion()</summary>
		/// <returns>int</returns>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override int GetVersion()
		{
			// The value is static, so every instance of every derived class reports the same
			// number here.
			return m_version;
		}

		#region IGdtPersistance
		/// <summary>GetStrings()</summary>
		/// <returns>GdtPersistancePairCollection</returns>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			// The base pairs come first and this class's three strings follow. The names must
			// match the ones LoadObject compares against.
			GdtPersistancePairCollection result = base.GetStrings();
			result.Add(new GdtPersistancePair("Tolerance1Identifier", GetTolerance1Identifier()));
			result.Add(new GdtPersistancePair("Tolerance2Identifier", GetTolerance2Identifier()));
			result.Add(new GdtPersistancePair("IsoFilterDefinition", IsoFilterDefinition));
			return result;
		}


		/// <summary>GetIntegers()</summary>
		/// <returns>GdtPersistancePairCollection</returns>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection result = base.GetIntegers();
			// Stored alongside the base integers, so this class's format number can be read
			// independently of the base's.
			result.Add(new GdtPersistancePair("GeometricToleranceVersion", m_version));
			// Each flag is saved as 1 or 0 and each symbol as its enum integer. LoadObject treats
			// any nonzero flag value as true.
			result.Add(new GdtPersistancePair("IsoIntersectPlaneIndicator", IsoIntersectPlaneIndicator ? 1 : 0));
			result.Add(new GdtPersistancePair("IsoIntersectPlaneIndicatorSymbol", (int)IsoIntersectPlaneIndicatorSymbol));
			result.Add(new GdtPersistancePair("IsoOrientationPlaneIndicator", IsoOrientationPlaneIndicator ? 1 : 0));
			result.Add(new GdtPersistancePair("IsoOrientationPlaneIndicatorSymbol", (int)IsoOrientationPlaneIndicatorSymbol));
			result.Add(new GdtPersistancePair("IsoDirectionFeatureIndicator", IsoDirectionFeatureIndicator ? 1 : 0));
			result.Add(new GdtPersistancePair("IsoDirectionFeatureIndicatorSymbol", (int)IsoDirectionFeatureIndicatorSymbol));
			result.Add(new GdtPersistancePair("IsoCollectionPlaneIndicator", IsoCollectionPlaneIndicator ? 1 : 0));
			result.Add(new GdtPersistancePair("IsoCollectionPlaneIndicatorSymbol", (int)IsoCollectionPlaneIndicatorSymbol));
			// The datum bit mask is built from the managed fields. For example, intersect and
			// direction datums set give 1 + 4 = 5, and the collection datum alone gives 8.
			int num = ((m_pIsoIntersectPlaneIndicatorDatum != null) ? 1 : 0);
			int num2 = ((m_pIsoOrientationPlaneIndicatorDatum != null) ? 2 : 0);
			int num3 = ((m_pIsoDirectionFeatureIndicatorDatum != null) ? 4 : 0);
			result.Add(new GdtPersistancePair("SpecifiedDatums", ((m_pIsoCollectionPlaneIndicatorDatum != null) ? 8 : 0) + num3 + num2 + num));
			result.Add(new GdtPersistancePair("IsoAssociatedToleranceSpec", IsoAssociatedToleranceSpec ? 1 : 0));
			result.Add(new GdtPersistancePair("IsoAssociatedToleranceSpecSymbol", (int)IsoAssociatedToleranceSpecSymbol));
			result.Add(new GdtPersistancePair("IsoReferenceToleranceSpec", IsoReferenceToleranceSpec ? 1 : 0));
			result.Add(new GdtPersistancePair("IsoReferenceToleranceSpecSymbol", (int)IsoReferenceToleranceSpecSymbol));
			result.Add(new GdtPersistancePair("IsoDerivedFeature", IsoDerivedFeature ? 1 : 0));
			result.Add(new GdtPersistancePair("IsoParameterSpec", IsoParameterSpec ? 1 : 0));
			result.Add(new GdtPersistancePair("IsoParameterSpecSymbol", (int)IsoParameterSpecSymbol));
			result.Add(new GdtPersistancePair("IsoUnitedFeature", IsoUnitedFeature ? 1 : 0));
			result.Add(new GdtPersistancePair("IsoThreadedFeatureIdentifier", IsoThreadedFeatureIdentifier ? 1 : 0));
			result.Add(new GdtPersistancePair("IsoThreadedFeatureIdentifierSymbol", (int)IsoThreadedFeatureIdentifierSymbol));
			result.Add(new GdtPersistancePair("IsoAnyCrossSection", IsoAnyCrossSection ? 1 : 0));
			result.Add(new GdtPersistancePair("IsoAnyLongitudinalSection", IsoAnyLongitudinalSection ? 1 : 0));
			result.Add(new GdtPersistancePair("IsoReciprocity", IsoReciprocity ? 1 : 0));
			result.Add(new GdtPersistancePair("HasSecondTolerance", HasSecondTolerance ? 1 : 0));
			result.Add(new GdtPersistancePair("IsTangentPlane", IsTangentPlane ? 1 : 0));
			result.Add(new GdtPersistancePair("IsoOrientationOnly", IsoOrientationOnly ? 1 : 0));
			return result;
		}


		/// <summary>GetDoubles()</summary>
		/// <returns>GdtPersistancePairCollection</returns>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection result = base.GetDoubles();
			// SecondTolerance is the only double this class adds to the base doubles.
			result.Add(new GdtPersistancePair("SecondTolerance", SecondTolerance));
			return result;
		}


		/// <summary>GetFeatures()</summary>
		/// <returns>GdtPersistancePairCollection</returns>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			// No features are added here; the datums are written through GetAnnotations instead.
			return base.GetFeatures();
		}


		/// <summary>GetAnnotations()</summary>
		/// <returns>GdtPersistancePairCollection</returns>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			// Each set datum is keyed by its COM IUnknown pointer printed as text.
			// GetIUnknownForObject adds a COM reference and Release drops it at once, so only the
			// pointer value is kept as an identity.
			GdtPersistancePairCollection result = base.GetAnnotations();
			GdtDatum pIsoIntersectPlaneIndicatorDatum = m_pIsoIntersectPlaneIndicatorDatum;
			IntPtr ptr;
			if (pIsoIntersectPlaneIndicatorDatum != null)
			{
				ptr = Marshal.GetIUnknownForObject(pIsoIntersectPlaneIndicatorDatum);
				result.Add(new GdtPersistancePair(ptr.ToString(), m_pIsoIntersectPlaneIndicatorDatum));
				Marshal.Release(ptr);
			}
			GdtDatum pIsoOrientationPlaneIndicatorDatum = m_pIsoOrientationPlaneIndicatorDatum;
			if (pIsoOrientationPlaneIndicatorDatum != null)
			{
				ptr = Marshal.GetIUnknownForObject(pIsoOrientationPlaneIndicatorDatum);
				result.Add(new GdtPersistancePair(ptr.ToString(), m_pIsoOrientationPlaneIndicatorDatum));
				Marshal.Release(ptr);
			}
			GdtDatum pIsoDirectionFeatureIndicatorDatum = m_pIsoDirectionFeatureIndicatorDatum;
			if (pIsoDirectionFeatureIndicatorDatum != null)
			{
				ptr = Marshal.GetIUnknownForObject(pIsoDirectionFeatureIndicatorDatum);
				result.Add(new GdtPersistancePair(ptr.ToString(), m_pIsoDirectionFeatureIndicatorDatum));
				Marshal.Release(ptr);
			}
			GdtDatum pIsoCollectionPlaneIndicatorDatum = m_pIsoCollectionPlaneIndicatorDatum;
			if (pIsoCollectionPlaneIndicatorDatum != null)
			{
				ptr = Marshal.GetIUnknownForObject(pIsoCollectionPlaneIndicatorDatum);
				result.Add(new GdtPersistancePair(ptr.ToString(), m_pIsoCollectionPlaneIndicatorDatum));
				Marshal.Release(ptr);
			}
			return result;
		}


		/// <summary>GetRelatedObjects()</summary>
		/// <returns>GdtPersistancePairCollection</returns>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			// An unset location is stored as a null GeoPoint. On load it reaches the location
			// setter as null, which clears the location.
			GdtPersistancePairCollection result = base.GetRelatedObjects();
			result.Add(new GdtPersistancePair("Tolerance1Location", GetTolerance1Location()));
			result.Add(new GdtPersistancePair("Tolerance2Location", GetTolerance2Location()));
			return result;
		}


		/// <summary>ReferencedFeatures() = 'current' is DIRTY!</summary>
		/// <param name="current">GdtPersistancePairCollection&amp;</param>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// current accumulates: the base adds its features first, then each set datum adds its
			// own in intersect, orientation, direction, collection order.
			current = base.ReferencedFeatures(current);
			GdtDatum pIsoIntersectPlaneIndicatorDatum = m_pIsoIntersectPlaneIndicatorDatum;
			if (pIsoIntersectPlaneIndicatorDatum != null)
			{
				current = pIsoIntersectPlaneIndicatorDatum.ReferencedFeatures(current);
			}
			GdtDatum pIsoOrientationPlaneIndicatorDatum = m_pIsoOrientationPlaneIndicatorDatum;
			if (pIsoOrientationPlaneIndicatorDatum != null)
			{
				current = pIsoOrientationPlaneIndicatorDatum.ReferencedFeatures(current);
			}
			GdtDatum pIsoDirectionFeatureIndicatorDatum = m_pIsoDirectionFeatureIndicatorDatum;
			if (pIsoDirectionFeatureIndicatorDatum != null)
			{
				current = pIsoDirectionFeatureIndicatorDatum.ReferencedFeatures(current);
			}
			GdtDatum pIsoCollectionPlaneIndicatorDatum = m_pIsoCollectionPlaneIndicatorDatum;
			if (pIsoCollectionPlaneIndicatorDatum != null)
			{
				current = pIsoCollectionPlaneIndicatorDatum.ReferencedFeatures(current);
			}
			return current;
		}


		/// <summary>ReferencedAnnotations() = 'current' is DIRTY!</summary>
		/// <param name="current">GdtPersistancePairCollection&amp;</param>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			// No annotations are added beyond the base's; the datums are reported through
			// GetAnnotations.
			return base.ReferencedAnnotations(current);
		}


		/// <summary>LoadObject() = reads back what the Get* methods of this class wrote.</summary>
		/// <returns>bool</returns>
		[System.Runtime.InteropServices.ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// The version belongs to the derived class, which has checked it.
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
			{
				// When the base fails to load, this class's state is left untouched.
				return false;
			}
			// The mask is held until every integer has been read, because the datums are assigned
			// only afterwards.
			int specifiedDatums = 0;
			// A null collection skips the loop, and unknown names are ignored.
			for (int i = 0; strings != null && i < strings.Count; i++)
			{
				GdtPersistancePair pair = strings[i];
				if (pair.Name.CompareTo("Tolerance1Identifier") == 0)
					SetTolerance1Identifier(pair.NamedObject as string);
				else if (pair.Name.CompareTo("Tolerance2Identifier") == 0)
					SetTolerance2Identifier(pair.NamedObject as string);
				else if (pair.Name.CompareTo("IsoFilterDefinition") == 0)
					IsoFilterDefinition = pair.NamedObject as string;
			}
			for (int i = 0; integers != null && i < integers.Count; i++)
			{
				GdtPersistancePair pair = integers[i];
				string name = pair.Name;
				// The cast unboxes, so every integer pair must hold a boxed int; any other type
				// throws InvalidCastException.
				int value = (int)pair.NamedObject;
				// Pairs are applied in the order they appear, so a repeated name leaves the last
				// value in place.
				if (name.CompareTo("IsoIntersectPlaneIndicator") == 0) IsoIntersectPlaneIndicator = value != 0;
				else if (name.CompareTo("IsoIntersectPlaneIndicatorSymbol") == 0) IsoIntersectPlaneIndicatorSymbol = (GdtIsoIndicatorSymbol)value;
				else if (name.CompareTo("IsoOrientationPlaneIndicator") == 0) IsoOrientationPlaneIndicator = value != 0;
				else if (name.CompareTo("IsoOrientationPlaneIndicatorSymbol") == 0) IsoOrientationPlaneIndicatorSymbol = (GdtIsoIndicatorSymbol)value;
				else if (name.CompareTo("IsoDirectionFeatureIndicator") == 0) IsoDirectionFeatureIndicator = value != 0;
				else if (name.CompareTo("IsoDirectionFeatureIndicatorSymbol") == 0) IsoDirectionFeatureIndicatorSymbol = (GdtIsoIndicatorSymbol)value;
				else if (name.CompareTo("IsoCollectionPlaneIndicator") == 0) IsoCollectionPlaneIndicator = value != 0;
				else if (name.CompareTo("IsoCollectionPlaneIndicatorSymbol") == 0) IsoCollectionPlaneIndicatorSymbol = (GdtIsoIndicatorSymbol)value;
				else if (name.CompareTo("SpecifiedDatums") == 0) specifiedDatums = value;
				else if (name.CompareTo("IsoAssociatedToleranceSpec") == 0) IsoAssociatedToleranceSpec = value != 0;
				else if (name.CompareTo("IsoAssociatedToleranceSpecSymbol") == 0) IsoAssociatedToleranceSpecSymbol = (GdtIsoAssociatedSpec)value;
				else if (name.CompareTo("IsoReferenceToleranceSpec") == 0) IsoReferenceToleranceSpec = value != 0;
				else if (name.CompareTo("IsoReferenceToleranceSpecSymbol") == 0) IsoReferenceToleranceSpecSymbol = (GdtIsoReferenceSpec)value;
				else if (name.CompareTo("IsoDerivedFeature") == 0) IsoDerivedFeature = value != 0;
				else if (name.CompareTo("IsoParameterSpec") == 0) IsoParameterSpec = value != 0;
				else if (name.CompareTo("IsoParameterSpecSymbol") == 0) IsoParameterSpecSymbol = (GdtIsoParameterSpec)value;
				else if (name.CompareTo("IsoUnitedFeature") == 0) IsoUnitedFeature = value != 0;
				else if (name.CompareTo("IsoThreadedFeatureIdentifier") == 0) IsoThreadedFeatureIdentifier = value != 0;
				else if (name.CompareTo("IsoThreadedFeatureIdentifierSymbol") == 0) IsoThreadedFeatureIdentifierSymbol = (GdtIsoThreadedFeatureIdentifier)value;
				else if (name.CompareTo("IsoAnyCrossSection") == 0) IsoAnyCrossSection = value != 0;
				else if (name.CompareTo("IsoAnyLongitudinalSection") == 0) IsoAnyLongitudinalSection = value != 0;
				else if (name.CompareTo("IsoReciprocity") == 0) IsoReciprocity = value != 0;
				else if (name.CompareTo("HasSecondTolerance") == 0) HasSecondTolerance = value != 0;
				else if (name.CompareTo("IsTangentPlane") == 0) IsTangentPlane = value != 0;
				else if (name.CompareTo("IsoOrientationOnly") == 0) IsoOrientationOnly = value != 0;
			}
			// Only the first SecondTolerance pair is used. The cast requires a boxed double.
			for (int i = 0; doubles != null && i < doubles.Count; i++)
			{
				GdtPersistancePair pair = doubles[i];
				if (pair.Name.CompareTo("SecondTolerance") == 0)
				{
					SecondTolerance = (double)pair.NamedObject;
					break;
				}
			}
			// GetAnnotations writes the datums that are set, in the order of the SpecifiedDatums
			// bits (intersect 1, orientation 2, direction 4, collection 8).
			int next = 0;
			// For example, specifiedDatums 10 (8 + 2) skips bits 0 and 2. It gives annotations[0]
			// to the orientation datum and annotations[1] to the collection datum.
			for (int bit = 0; bit < 4; bit++)
			{
				if ((specifiedDatums & (1 << bit)) == 0)
					continue;
				GdtDatum datum = null;
				// When there are fewer annotations than set bits, the remaining datums are
				// assigned null.
				if (annotations != null && next < annotations.Count)
					datum = annotations[next].NamedObject as GdtDatum;
				// next advances even when no datum was found, keeping later bits aligned with
				// their positions.
				next++;
				switch (bit)
				{
					case 0: IsoIntersectPlaneIndicatorDatum = datum; break;
					case 1: IsoOrientationPlaneIndicatorDatum = datum; break;
					case 2: IsoDirectionFeatureIndicatorDatum = datum; break;
					// Bit 3, the collection plane datum.
					default: IsoCollectionPlaneIndicatorDatum = datum; break;
				}
			}
			// Locations are applied last through the setters, so a null pair clears the location.
			for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
			{
				GdtPersistancePair pair = relatedobjects[i];
				if (pair.Name.CompareTo("Tolerance1Location") == 0)
					SetTolerance1Location(pair.NamedObject as MidaVex.Geometry.GeoPoint);
				else if (pair.Name.CompareTo("Tolerance2Location") == 0)
					SetTolerance2Location(pair.NamedObject as MidaVex.Geometry.GeoPoint);
			}
			return true;
		}


		#endregion
		/// <remarks>Invoked from derived classes.</remarks>
		protected unsafe GdtGeometricTolerance() : base()
		{
			// If any assignment below throws, success stays false and the finally block disposes
			// the base. A half-built object then does not keep base resources.
			bool success = false;
			try
			{
				m_pGDTGeometricTolerance = (global::GDTAnalysis.IGDTGeometricTolerance*) 0;
				m_pIsoIntersectPlaneIndicatorDatum = null;
				m_pIsoOrientationPlaneIndicatorDatum = null;
				m_pIsoDirectionFeatureIndicatorDatum = null;
				m_pIsoCollectionPlaneIndicatorDatum = null;
				success = true;
			}
			finally
			{
				if (!success)
				{
					base.Dispose(true);
				}
			}
		}
		/// <summary>
		/// Derived classes call this once they have a native tolerance. The same pointer goes to
		/// the base as the annotation interface, so both layers refer to one native object.
		/// </summary>
		private protected unsafe void SetGeometricTolerance(global::GDTAnalysis.IGDTGeometricTolerance* obj)
		{
			m_pGDTGeometricTolerance = obj;
			SetAnnotation((global::GDTAnalysis.IGDTAnnotation*)obj);
		}

		/// <summary>
		/// The number of results the last Evaluate kept; the derived classes build their result
		/// collections from them.
		/// </summary>
		private protected unsafe int ResultCount
		{
			// Returns 0 when there is no native object, which keeps loops bounded by it from
			// running at all.
			get
			{
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				return geometricTolerance != null ? geometricTolerance->ResultCount : 0;
			}
		}

		/// <summary>The feature of one result (null when it has none).</summary>
		private protected unsafe GdtFeature GetResultFeature(int index)
		{
			// This method and the two after it dereference the native pointer without a null
			// check. Call them only with a native object attached and an index from 0 to
			// ResultCount − 1.
			return GdtFeature.GetFeatureWrapper(m_pGDTGeometricTolerance->GetResultFeature(index));
		}

		/// <summary>One number of one result; which numbers a result holds depends on the tolerance.</summary>
		private protected unsafe double GetResultValue(int index, int which)
		{
			// The meaning of the value at which is set by the derived tolerance type; the value is
			// passed through unchanged.
			return m_pGDTGeometricTolerance->GetResultValue(index, which);
		}

		/// <summary>The solved points of one result.</summary>
		private protected unsafe MidaVex.Geometry.GeoPointCollection GetResultPoints(int index)
		{
			MidaVex.Geometry.GeoPointCollection points = new MidaVex.Geometry.GeoPointCollection();
			global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
			// The native count is the loop bound. The returned collection is new on every call,
			// and empty when the count is 0.
			int count = geometricTolerance->GetResultPointCount(index);
			for (int i = 0; i < count; i++)
			{
				double x, y, z;
				// Points are read one at a time by result index and point index.
				geometricTolerance->GetResultPoint(index, i, out x, out y, out z);
				points.Add(new MidaVex.Geometry.GeoPoint(x, y, z));
			}
			return points;
		}


		/// <summary>
		/// Members are persisted and passed to the native object as their integer positions, so
		/// reordering or inserting members changes what saved data means.
		/// </summary>
		[Guid("72B682DE-71CA-4935-A2C8-8560BCF54A60")]
		[ComVisible(true)]
		[System.ComponentModel.Description("The associated tolerance feature specification symbol.")]
		public enum GdtIsoAssociatedSpec
		{
			NoAssoc,
			MinMaxAssoc,
			LeastSquaresAssoc,
			MinimumCircumscribeAssoc,
			MaximumInscribeAssoc
		}


		/// <summary>
		/// Used by all four indicator-symbol properties. Its positions are the integers GetIntegers
		/// saves.
		/// </summary>
		[Guid("B6548208-6023-483e-9735-A0558264CEBA")]
		[ComVisible(true)]
		[System.ComponentModel.Description("The indicator symbol.")]
		public enum GdtIsoIndicatorSymbol
		{
			NoSymbol,
			Parallel,
			Perpendicular,
			DefinedAngle,
			Symmetrical,
			Runout
		}


		/// <summary>
		/// TotalRangeOfDeviations (0) doubles as the default when there is no native object.
		/// </summary>
		[System.ComponentModel.Description("The parameter specification symbol")]
		[Guid("69300CEE-3AB4-4bf8-8E7F-2B17F2F20EE7")]
		[ComVisible(true)]
		public enum GdtIsoParameterSpec
		{
			TotalRangeOfDeviations,
			PeakHeight,
			ValleyDepth,
			StandardDeviation
		}


		/// <summary>
		/// Saved as the integer position, like the other symbol enums.
		/// </summary>
		[System.ComponentModel.Description("The reference feature specification symbol")]
		[Guid("6CA02298-1B37-4fc6-9B29-2CFFD1E67BB0")]
		[ComVisible(true)]
		public enum GdtIsoReferenceSpec
		{
			NoRef,
			MinMaxNoConstraintRef,
			MinMaxExternalRef,
			MinMaxInternalRef,
			LeastSquaresNoConstraintRef,
			LeastSquaresExternalRef,
			LeastSquaresInternalRef,
			MinimumCircumscribedRef,
			MaximumInscibedRef
		}


		/// <summary>
		/// NoThread (0) is the default when there is no native object.
		/// </summary>
		[System.ComponentModel.Description("The threaded tolerance feature identifier symbol")]
		[ComVisible(true)]
		[Guid("78F9F654-10E4-4609-A29C-ACA0E8777BDB")]
		public enum GdtIsoThreadedFeatureIdentifier
		{
			NoThread,
			MinorDiameter,
			MajorDiameter,
			PitchDiameter
		}

                #region IDisposable
		/// <summary>
		/// Managed disposal only clears the pointer and the datum references.
		/// </summary>
		private void DisposeManaged()
		{
			ReleaseNative();
		}


		/// <summary>
		/// Both branches run ReleaseNative and then the base with the same disposing flag. The
		/// finally blocks make sure the base runs even if ReleaseNative throws.
		/// </summary>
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
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					ReleaseNative();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
		#endregion
		/// <summary>
		/// Only references are cleared here; nothing is freed. Afterwards every accessor that tests
		/// the pointer returns its default.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			m_pGDTGeometricTolerance = (global::GDTAnalysis.IGDTGeometricTolerance*) 0;
			m_pIsoIntersectPlaneIndicatorDatum = null;
			m_pIsoOrientationPlaneIndicatorDatum = null;
			m_pIsoDirectionFeatureIndicatorDatum = null;
			m_pIsoCollectionPlaneIndicatorDatum = null;
		}
	}
}
