/*
 * Wraps a native position-tolerance object and exposes its settings as COM-visible properties. The
 * constructor allocates and constructs the native object, then hands the same pointer to the base
 * class through SetWithDatums. Each property reads or writes through that pointer and falls back
 * to a fixed default when it is null. Most setters raise OnNominalModified with
 * AnnotationParameter. For persistence, GetIntegers, GetDoubles and GetRelatedObjects add named
 * pairs on top of the base pairs, and LoadObject reads them back by name after the base has
 * loaded. Dispose releases the native memory and then disposes the base.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis {
    /// <summary>
    /// A position tolerance object.
    /// </summary>
    [Guid("47E4C459-4217-4F2C-90E8-30AA2EC9546A")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [CLSCompliant(true)]
    [Description("A position tolerance object.")]
    public partial class GdtPosition : MidaVex.GdtAnalysis.GdtWithDatums, ICloneable, IGdtPersistance {

        // This module defines GD&T Position tolerance class

        #region Version number
        private static int m_version = 1;
        #endregion

        /// <summary>
        /// Owning pointer to the native position object. It is null when allocation returned null
        /// or after ReleaseNative has run, and every member checks it for null before dereferencing
        /// it.
        /// </summary>
        private unsafe CGDTPosition* m_pCGDTPosition;

        public GdtPosition() {
            try {
                unsafe {
                    // The 1632-byte size must stay identical to the size passed to delete below
                    // and to ReleaseObject in ReleaseNative.
                    CGDTPosition* pMemory = (CGDTPosition*) Module1.@new(1632ul);
                    // fConstructed stays false only if the native constructor throws. In that case
                    // the finally block frees the raw block; once it is set, ownership belongs to
                    // m_pCGDTPosition.
                    bool fConstructed = false;
                    try {
                        // A null allocation does not throw here. The instance still constructs,
                        // and every property then returns its default value.
                        if (pMemory == null) {
                            m_pCGDTPosition = null;
                        } else {
                            m_pCGDTPosition = Module1.CGDTPosition_Construct(pMemory);
                        }
                        fConstructed = true;
                    } finally {
                        if (!fConstructed) {
                            Module1.delete(pMemory, 1632ul);
                        }
                    }
                    // Gives the base class the same native object viewed through its datum
                    // interface, so the base members act on the same memory. If allocation failed,
                    // the base receives null.
                    SetWithDatums((IGDTWithDatums*)m_pCGDTPosition);
                }
            } catch {
                // Disposes the base with disposing set to true before rethrowing, so a half-built
                // instance releases its base resources.
                base.Dispose(true);
                throw;
            }
        }

        #region ProjectedZoneEnabled
        /// <summary>
        /// The position projected zone enabled.
        /// </summary>
        [Description("The position projected zone enabled.")]
        public bool ProjectedZoneEnabled {
            // Marshals as a COM VARIANT_BOOL, so COM callers see -1 or 0 rather than a one-byte
            // bool.
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get {
                unsafe {
                    CGDTPosition* pPos = m_pCGDTPosition;
                    // Returns false when there is no native object.
                    bool fRetVal = false;
                    if (pPos != null) {
                        fRetVal = Module1.IGDTPosition_ProjectedZoneEnabled((IGDTPosition*)pPos);
                    }
                    return fRetVal;
                }
            }
            // The setter writes through the datum interface view of the native object.
            set {
                unsafe {
                    CGDTPosition* pPos = m_pCGDTPosition;
                    if (pPos != null) {
                        ((IGDTWithDatums*)pPos)->SetProjectedZoneEnabled(value);
                    }
                }
                // The event is raised even when the pointer is null and nothing was stored.
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }
        #endregion

        #region ProjectedZoneFromTop
        /// <summary>
        /// True if the projected tolerance zone extends from the top of the feature.
        /// </summary>
        [Description("True if the projected tolerance zone extends from the top of the feature.")]
        public bool ProjectedZoneFromTop {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get {
                unsafe {
                    CGDTPosition* pPos = m_pCGDTPosition;
                    // Unlike ProjectedZoneEnabled, the fallback with no native object is true.
                    bool fRetVal = true;
                    if (pPos != null) {
                        fRetVal = Module1.IGDTPosition_ProjectedZoneFromTop((IGDTPosition*)pPos);
                    }
                    return fRetVal;
                }
            }
            set {
                unsafe {
                    CGDTPosition* pPos = m_pCGDTPosition;
                    if (pPos != null) {
                        ((IGDTWithDatums*)pPos)->SetProjectedZoneFromTop(value);
                    }
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }
        #endregion

        #region IsMaxTolerance
        /// <summary>
        /// True if MAX tolerance is set.
        /// </summary>
        [Description("True if MAX tolerance is set.")]
        public bool IsMaxTolerance {
            [return: MarshalAs(UnmanagedType.VariantBool)]
            get {
                unsafe {
                    CGDTPosition* pPos = m_pCGDTPosition;
                    // Also falls back to true when there is no native object.
                    bool fRetVal = true;
                    if (pPos != null) {
                        fRetVal = Module1.IGDTPosition_IsMaxTolerance((IGDTPosition*)pPos);
                    }
                    return fRetVal;
                }
            }
            set {
                unsafe {
                    CGDTPosition* pPos = m_pCGDTPosition;
                    if (pPos != null) {
                        ((IGDTWithDatums*)pPos)->SetIsMaxTolerance(value);
                    }
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
            }
        }
        #endregion

		#region Check Enumerated types
		/// <summary>
		/// The tolerance zone type by shape.
		/// </summary>
		[Description("The tolerance zone type by shape.")]
		[Guid("28558E52-7840-4CD6-9FF3-F42C98C7F7DF")]
		[ComVisible(true)]
		public enum GdtPositionZoneType {
			/// <summary>
			/// The numeric values are cast directly to and from the native int in ZoneType and
			/// saved as ints by GetIntegers. Renumbering them would change both native meaning and
			/// saved data.
			/// </summary>
			CylindricalPosition = 0,
			PlanarPosition = 1,
			SphericalPosition = 2,
			RadialPositionArc = 3,
			RadialPositionPlanar = 4,
			Boundary = 5,
			PlanarPositionSlotWidth = 6,
			PlanarPositionSlotLength = 7,
			PlanarPositionSlotSquare = 8,
		}

		/// <summary>
		/// The technique used to evaluate plane features.
		/// </summary>
		[Description("The technique used to evaluate plane features.")]
		[Guid("F5514B86-1D30-4D87-AF9D-2493C0DFAFA4")]
		[ComVisible(true)]
		public enum GdtPositionPlaneEvalTech {
			/// <summary>
			/// The values are passed to the native side and to persistence as raw ints, so they
			/// must keep these numbers.
			/// </summary>
			ActualPlane = 0,
			MeasurePoints = 1,
		}

		/// <summary>
		/// The technique used to compute the position tolerance at MMC, the center line, plane or point of the feature or the individual measurement points.
		/// </summary>
		[Description("The technique used to compute the position tolerance at MMC, the center line, plane or point of the feature or the individual measurement points.")]
		[Guid("9F41E666-F813-43b5-BC59-BC5A3DA63500")]
		[ComVisible(true)]
		public enum GdtPositionAtMCMTech {
			/// <summary>
			/// Stored on the native object and in persisted data as 0 or 1.
			/// </summary>
			ResolvedCenter = 0,
			SurfacePoints = 1,
		}
		#endregion

		#region InvalidCrossSectionFound
		/// <summary>
		/// An invalid cross secton found.
		/// </summary>
		[Description("An invalid cross secton found.")]
		public bool InvalidCrossSectionFound {
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get {
                unsafe {
                    CGDTPosition* pPos = m_pCGDTPosition;
                    bool fRetVal = false;
                    if (pPos != null) {
                        // Read-only and not included in any persistence collection. It reports
                        // state from the native object only.
                        fRetVal = Module1.IGDTPosition_InvalidCrossSectionFound((IGDTPosition*)pPos);
                    }
                    return fRetVal;
                }
			}
		}
		#endregion

		#region UzTolZoneEnabled
		/// <summary>
		/// The position projected zone enabled.
		/// </summary>
		[Description("The position projected zone enabled.")]
		public bool UzTolZoneEnabled {
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get {
                unsafe {
                    CGDTPosition* pPos = m_pCGDTPosition;
                    bool fRetVal = false;
                    if (pPos != null) {
                        // Returns false without a native object. The setter below reaches the
                        // native object through the IGDTPosition view.
                        fRetVal = Module1.IGDTPosition_UzTolZoneEnabled((IGDTPosition*)pPos);
                    }
                    return fRetVal;
                }
			}
			set {
                unsafe {
                    CGDTPosition* pPos = m_pCGDTPosition;
                    if (pPos != null) {
                        ((IGDTPosition*)pPos)->SetUzTolZoneEnabled(value);
                    }
                }
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}
		#endregion

		#region IsPlanarZoneVectorRequired
		/// <summary>
		/// Returns if the planar zone vector is required to be set for feature/tolerance zone shape.
		/// </summary>
		[Description("Returns if the planar zone vector is required to be set for feature/tolerance zone shape.")]
		public GdtAnnotation.GdtDirectionVectorSpecification IsPlanarZoneVectorRequired() {
			// nVal stays 0 when there is no native object, so the result is whichever
			// GdtDirectionVectorSpecification member has value 0.
			int nVal = 0;
            unsafe {
                CGDTPosition* pPos = m_pCGDTPosition;
                if (pPos != null) {
                    nVal = (int) Module1.CGDTPosition_IsPlanarZoneVectorRequired(pPos);
                }
            }
			return (GdtAnnotation.GdtDirectionVectorSpecification)nVal;
		}
		#endregion

		#region Position values
		/// <summary>
		/// The tolerance zone type by shape.
		/// </summary>
		[Description("The tolerance zone type by shape.")]
		public GdtPositionZoneType ZoneType {
			get {
				unsafe {
					CGDTPosition* pPos = m_pCGDTPosition;
					// The cast does not check the range, so an out-of-range native int comes back
					// as an unnamed enum value. A null pointer yields CylindricalPosition (0).
					return pPos != null ? (GdtPositionZoneType)((IGDTPosition*)pPos)->ZoneType : GdtPositionZoneType.CylindricalPosition;
				}
			}
			set {
				unsafe {
					CGDTPosition* pPos = m_pCGDTPosition;
					if (pPos != null) {
						((IGDTPosition*)pPos)->ZoneType = (int)value;
					}
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>
		/// The technique used to evaluate plane features.
		/// </summary>
		[Description("The technique used to evaluate plane features.")]
		public GdtPositionPlaneEvalTech DesiredPlaneEvalTech {
			get {
				unsafe {
					CGDTPosition* pPos = m_pCGDTPosition;
					return pPos != null ? (GdtPositionPlaneEvalTech)((IGDTPosition*)pPos)->DesiredPlaneEvalTech : GdtPositionPlaneEvalTech.ActualPlane;
				}
			}
			// Unlike most setters in this class, this one raises no OnNominalModified event.
			set {
				unsafe {
					CGDTPosition* pPos = m_pCGDTPosition;
					if (pPos != null) {
						((IGDTPosition*)pPos)->DesiredPlaneEvalTech = (int)value;
					}
				}
			}
		}

		/// <summary>
		/// The technique used to compute the position tolerance at MMC.
		/// </summary>
		[Description("The technique used to compute the position tolerance at MMC, the center line, plane or point of the feature or the individual measurement points.")]
		public GdtPositionAtMCMTech DesiredMCMTech {
			get {
				unsafe {
					CGDTPosition* pPos = m_pCGDTPosition;
					// This is read directly on CGDTPosition rather than through an interface cast,
					// and it defaults to ResolvedCenter (0).
					return pPos != null ? (GdtPositionAtMCMTech)pPos->DesiredMCMTech : GdtPositionAtMCMTech.ResolvedCenter;
				}
			}
			// This setter also raises no modified event.
			set {
				unsafe {
					CGDTPosition* pPos = m_pCGDTPosition;
					if (pPos != null) {
						pPos->DesiredMCMTech = (int)value;
					}
				}
			}
		}

		/// <summary>
		/// The unequally disposed tolerance zone offset.
		/// </summary>
		[Description("The unequally disposed tolerance zone offset.")]
		public double UzTolZoneOffset {
			get {
				unsafe {
					CGDTPosition* pPos = m_pCGDTPosition;
					// The fallback is 0.0 when there is no native object.
					return pPos != null ? ((IGDTPosition*)pPos)->UzTolZoneOffset : 0.0;
				}
			}
			set {
				unsafe {
					CGDTPosition* pPos = m_pCGDTPosition;
					if (pPos != null) {
						((IGDTPosition*)pPos)->UzTolZoneOffset = value;
					}
				}
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
			}
		}

		/// <summary>
		/// Method to get the planar zone vector, null if not set.
		/// </summary>
		[Description("Method to get the planar zone vector, null if not set.")]
		public new MidaVex.Geometry.GeoVector GetPlanarZoneVector() {
			// The new keyword hides the base method. The base unit vector is copied component by
			// component into a plain GeoVector, and null stays null. GetRelatedObjects calls this
			// version, so it saves a GeoVector, which matches the as GeoVector cast in LoadObject.
			MidaVex.Geometry.GeoUnitVector vector = base.GetPlanarZoneVector();
			return vector != null ? new MidaVex.Geometry.GeoVector(vector.ComponentI, vector.ComponentJ, vector.ComponentK) : null;
		}

		/// <summary>
		/// Method to get the vector overriding the axis of a cylindrical zone, null if not set.
		/// </summary>
		[Description("Method to get the vector overriding the axis of a cylindrical zone, null if not set.")]
		public MidaVex.Geometry.GeoVector GetOverrideCylindricalZoneVector() {
			unsafe {
				CGDTPosition* pPos = m_pCGDTPosition;
				double i, j, k;
				// When the native call returns false, no override is set and the out components
				// are ignored.
				if (pPos != null && pPos->GetOverrideCylindricalZoneVector(out i, out j, out k)) {
					return new MidaVex.Geometry.GeoVector(i, j, k);
				}
				return null;
			}
		}

		/// <summary>
		/// Method to set the vector overriding the axis of a cylindrical zone, null to clear it.
		/// </summary>
		[Description("Method to set the vector overriding the axis of a cylindrical zone, null to clear it.")]
		public void SetOverrideCylindricalZoneVector(MidaVex.Geometry.GeoVector vector) {
			unsafe {
				CGDTPosition* pPos = m_pCGDTPosition;
				if (pPos != null) {
					// Null clears the override by passing a false flag with zero components. A
					// non-null vector is stored with the flag set to true.
					if (vector != null) {
						pPos->SetOverrideCylindricalZoneVector(true, vector.I, vector.J, vector.K);
					} else {
						pPos->SetOverrideCylindricalZoneVector(false, 0.0, 0.0, 0.0);
					}
				}
			}
			// Raised for both set and clear, and also when there is no native object.
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.AnnotationParameter));
		}

		/// <summary>
		/// The results of the last evaluation, one per evaluated feature.
		/// </summary>
		[Description("The results of the last evaluation, one per evaluated feature.")]
		public GdtPositionResultCollection GetResults() {
			GdtPositionResultCollection results = new GdtPositionResultCollection();
			// ResultCount is read on every pass. Each index i yields one GdtPositionResult built
			// from its feature, three values and its points.
			for (int i = 0; i < ResultCount; i++) {
				// Each result holds the measured deviation, the distance out of tolerance and the
				// tolerance zone size, in that order.
				results.Add(new GdtPositionResult(GetResultFeature(i), GetResultValue(i, 0), GetResultValue(i, 1), GetResultValue(i, 2), GetResultPoints(i)));
			}
			return results;
		}
		#endregion

		#region IGDTPersistance
		/// <summary>
		/// Retrieves the version.
		/// </summary>
		[ComVisible(false)]
		public override int GetVersion() {
			// Always 1. LoadObject rejects any other version.
			return m_version;
		}

		/// <summary>
		/// Retrieves strings for persistence.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings() {
			return base.GetStrings();
		}
		
		/// <summary>
		/// Retrieves integers for persistence.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers() {
			// The base pairs come first, then eleven names. LoadObject matches these exact names,
			// so renaming any of them stops saved data from loading.
			GdtPersistancePairCollection values = base.GetIntegers();

			// Add name value pairs
			values.Add(new GdtPersistancePair("Modifier", (int) Modifier));
			// Booleans are stored as 1 or 0, and LoadObject treats any nonzero value as true.
			values.Add(new GdtPersistancePair("ProjectedZoneEnabled", ProjectedZoneEnabled ? 1 : 0));
			values.Add(new GdtPersistancePair("ProjectedZoneFromTop", ProjectedZoneFromTop ? 1 : 0));
			values.Add(new GdtPersistancePair("ZoneType", (int) ZoneType));
			values.Add(new GdtPersistancePair("IsMaxTolerance", IsMaxTolerance ? 1 : 0));
			values.Add(new GdtPersistancePair("DesiredPlaneEvalTech", (int) DesiredPlaneEvalTech));
			values.Add(new GdtPersistancePair("DesiredAxialEvalTech", (int) DesiredAxialEvalTech));
			values.Add(new GdtPersistancePair("UzTolZoneEnabled", UzTolZoneEnabled ? 1 : 0));
			values.Add(new GdtPersistancePair("DesiredMCMTech", (int) DesiredMCMTech));
			values.Add(new GdtPersistancePair("UzTolZone2Enabled", UzTolZone2Enabled ? 1 : 0));
			values.Add(new GdtPersistancePair("NearSideProjectedZoneEnabled", NearSideProjectedZoneEnabled ? 1 : 0));

			// Return
			return values;
		}
		
		/// <summary>
		/// Retrieves doubles for persistence.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles() {
			// The base pairs come first, then seven named doubles. LoadObject expects each value
			// to be a boxed double.
			GdtPersistancePairCollection values = base.GetDoubles();

			// Add name value pairs
			values.Add(new GdtPersistancePair("Tolerance", Tolerance));
			values.Add(new GdtPersistancePair("ProjectedZoneValue", ProjectedZoneValue));
			values.Add(new GdtPersistancePair("MaxTolerance", MaxTolerance));
			values.Add(new GdtPersistancePair("CrossSectionCriteria", CrossSectionCriteria));
			values.Add(new GdtPersistancePair("UzTolZoneOffset", UzTolZoneOffset));
			values.Add(new GdtPersistancePair("UzTolZone2Offset", UzTolZone2Offset));
			values.Add(new GdtPersistancePair("NearSideProjectedZoneValue", NearSideProjectedZoneValue));

			// Return
			return values;
		}
		
		/// <summary>
		/// Retrieves features for persistence.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures() {
			return base.GetFeatures();
		}
		
		/// <summary>
		/// Retrieves annotations for persistence.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations() {
			return base.GetAnnotations();
		}
		
		/// <summary>
		/// Retrieves related objects for persistence.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects() {
			// A vector that is not set is saved as a pair with a null object. On load this passes
			// null to the setter, which clears the vector.
			GdtPersistancePairCollection values = base.GetRelatedObjects();

			// Add name value pairs
			values.Add(new GdtPersistancePair("PlanarZoneVector", GetPlanarZoneVector()));
			values.Add(new GdtPersistancePair("OverrideCylindricalZoneVector", GetOverrideCylindricalZoneVector()));

			// Return
			return values;
		}

		/// <summary>
		/// Returns referenced features.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current) {
			return base.ReferencedFeatures(current);
		}

		/// <summary>
		/// Returns referenced annotations.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current) {
			return base.ReferencedAnnotations(current);
		}

		/// <summary>
		/// Loads the object.
		/// </summary>
		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects) {
			// The version must match exactly; this is checked before anything is loaded.
			if (version != m_version) return false;
			
			// Load from base
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects)) {
				return false;
			}
			
			// Get integers from list passed in
			GdtPersistancePair data;
			// Counts recognised names so the loop can stop once all eleven integer pairs have been
			// applied. A duplicated name counts twice, which can end the loop before later names
			// are read. Names that are missing are simply left at their current values.
			int nLoadCount = 0;
			if (integers != null) {
				// Load in each value if present
                for (int nIndex = 0; nIndex < integers.Count; nIndex++) {
                    data = integers[nIndex];
					// CompareTo returns 0 only for equal names. Names that are not recognised are
					// skipped.
					if (data.Name.CompareTo("Modifier") == 0) {
						nLoadCount++;
						// The unboxing cast requires the object to be a boxed int; any other boxed
						// type throws InvalidCastException. The int is then reinterpreted as
						// GdtMCM without a range check.
						Modifier = (GdtMCM) (int) data.NamedObject;
					} else if (data.Name.CompareTo("ProjectedZoneEnabled") == 0) {
						nLoadCount++;
						// Any nonzero integer loads as true, so a value of 5 sets the property to
						// true.
						ProjectedZoneEnabled = ((int) data.NamedObject) != 0 ? true : false;
					} else if (data.Name.CompareTo("ProjectedZoneFromTop") == 0) {
						nLoadCount++;
						ProjectedZoneFromTop = ((int) data.NamedObject) != 0 ? true : false;
					} else if (data.Name.CompareTo("ZoneType") == 0) {
						nLoadCount++;
						// These go through the public setters, so most of them raise
						// OnNominalModified once per loaded value.
						ZoneType = (GdtPosition.GdtPositionZoneType) (int) data.NamedObject;
					} else if (data.Name.CompareTo("IsMaxTolerance") == 0) {
						nLoadCount++;
						IsMaxTolerance = ((int) data.NamedObject) != 0 ? true : false;
					} else if (data.Name.CompareTo("DesiredPlaneEvalTech") == 0) {
						nLoadCount++;
						DesiredPlaneEvalTech = (GdtPosition.GdtPositionPlaneEvalTech) (int) data.NamedObject;
					} else if (data.Name.CompareTo("DesiredAxialEvalTech") == 0) {
						nLoadCount++;
						DesiredAxialEvalTech = (GdtAnnotation.GdtAxialTechnique) (int) data.NamedObject;
					} else if (data.Name.CompareTo("UzTolZoneEnabled") == 0) {
						nLoadCount++;
						UzTolZoneEnabled = ((int) data.NamedObject) != 0 ? true : false;
					} else if (data.Name.CompareTo("DesiredMCMTech") == 0) {
						nLoadCount++;
						DesiredMCMTech = (GdtPosition.GdtPositionAtMCMTech) (int) data.NamedObject;
					} else if (data.Name.CompareTo("UzTolZone2Enabled") == 0) {
						nLoadCount++;
						UzTolZone2Enabled = ((int) data.NamedObject) != 0 ? true : false;
					} else if (data.Name.CompareTo("NearSideProjectedZoneEnabled") == 0) {
						nLoadCount++;
						NearSideProjectedZoneEnabled = ((int) data.NamedObject) != 0 ? true : false;
					}
					
					// Exit if we have all our pairs
					if (nLoadCount >= 11) break;
				}
			}

			// Get doubles from list passed in
			nLoadCount = 0;
			// The counter was reset above, and seven matches ends the loop, one for each name
			// GetDoubles writes.
			if (doubles != null) {
				// Load in each value if present
                for(int nIndex = 0; nIndex < doubles.Count; nIndex++) {
                    data = doubles[nIndex];
					if (data.Name.CompareTo("Tolerance") == 0) {
						nLoadCount++;
						// Unboxing requires a boxed double. For example, a boxed int 3 throws
						// InvalidCastException instead of loading 3.0.
						Tolerance = (double) data.NamedObject;
					} else if (data.Name.CompareTo("ProjectedZoneValue") == 0) {
						nLoadCount++;
						ProjectedZoneValue = (double) data.NamedObject;
					} else if (data.Name.CompareTo("MaxTolerance") == 0) {
						nLoadCount++;
						MaxTolerance = (double) data.NamedObject;
					} else if (data.Name.CompareTo("CrossSectionCriteria") == 0) {
						nLoadCount++;
						CrossSectionCriteria = (double) data.NamedObject;
					} else if (data.Name.CompareTo("UzTolZoneOffset") == 0) {
						nLoadCount++;
						UzTolZoneOffset = (double) data.NamedObject;
					} else if (data.Name.CompareTo("UzTolZone2Offset") == 0) {
						nLoadCount++;
						UzTolZone2Offset = (double) data.NamedObject;
					} else if (data.Name.CompareTo("NearSideProjectedZoneValue") == 0) {
						nLoadCount++;
						NearSideProjectedZoneValue = (double) data.NamedObject;
					}
							
					// Exit if we have all our pairs
					if (nLoadCount >= 7) break;
				}
			}
			
			// Get related objects from list passed in
			nLoadCount = 0;
			// Two matches end this loop, one for each vector saved by GetRelatedObjects.
			if (relatedobjects != null) {
				// Load in each value if present
                for (int nIndex = 0; nIndex < relatedobjects.Count; nIndex++) {
                    data = relatedobjects[nIndex];
					if (data.Name.CompareTo("PlanarZoneVector") == 0) {
						nLoadCount++;
						// The as cast turns any object that is not a GeoVector, including null,
						// into null, and the setter treats that as clearing the vector.
						SetPlanarZoneVector(data.NamedObject as MidaVex.Geometry.GeoVector);
					} else if (data.Name.CompareTo("OverrideCylindricalZoneVector") == 0) {
						nLoadCount++;
						// Null clears the override axis and raises the modified event through
						// SetOverrideCylindricalZoneVector.
						SetOverrideCylindricalZoneVector(data.NamedObject as MidaVex.Geometry.GeoVector);
					}
							
					// Exit if we have all our pairs
					if (nLoadCount >= 2) break;
				}
			}
			
			// Return success
			return true;
		}
		#endregion

		#region ToString
		/// <summary>
		/// A string describing the object type
		/// </summary>
		[Description("A string describing the object type")]
		public override string ToString() {
			// Return
			return Module1.ResourceString("IDS_POSITION");
		}
		#endregion

		#region Dispose
		/// <summary>
		/// Used on the disposing path; it delegates straight to ReleaseNative.
		/// </summary>
		private void DisposeNative() {
			ReleaseNative();
		}

		/// <summary>
		/// Releases the native position with the size it was allocated with.
		/// </summary>
		private void ReleaseNative() {
			// The field is cleared before the release, so a second call finds null and does
			// nothing.
			unsafe {
				CGDTPosition* pPos = m_pCGDTPosition;
				if (pPos != null) {
					m_pCGDTPosition = null;
					// Releases the native object with the same 1632 bytes that the constructor
					// allocated.
					Module1.ReleaseObject(pPos, 1632ul);
				}
			}
		}

		/// <summary>
		/// Lets this method catch corrupted-state exceptions on the .NET Framework. Both branches
		/// release the native object, and the finally blocks make sure the base is disposed with
		/// the same flag even if the release throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			if (disposing) {
				try {
					DisposeNative();
				} finally {
					base.Dispose(true);
				}
			} else {
				try {
					ReleaseNative();
				} finally {
					base.Dispose(false);
				}
			}
		}
		#endregion
	}
}
