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
		private unsafe global::GDTAnalysis.IGDTGeometricTolerance* m_pGDTGeometricTolerance;
		private GdtDatum m_pIsoIntersectPlaneIndicatorDatum;
		private GdtDatum m_pIsoOrientationPlaneIndicatorDatum;
		private GdtDatum m_pIsoDirectionFeatureIndicatorDatum;
		private GdtDatum m_pIsoCollectionPlaneIndicatorDatum;
		/// <summary>
		/// Saved as GeometricToleranceVersion. It is the same for all instances.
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
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// The native pointer stays zero until SetGeometricTolerance runs and goes back to
				// zero in ReleaseNative. While it is zero this getter returns false and does not
				// call into native code.
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = Module1.IsTangentPlane(geometricTolerance);
				}
				return result;
			}

		}

		/// <summary>IsoOrientationOnly = the orientation symbol is specified..</summary>
		/// <returns>bool</returns>
		[System.ComponentModel.Description("The orientation symbol is specified.")]
		public unsafe bool IsoOrientationOnly
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				// Same guard as IsTangentPlane: with no native tolerance attached, or after
				// release, the result is false.
				global::GDTAnalysis.IGDTGeometricTolerance* geometricTolerance = m_pGDTGeometricTolerance;
				bool result = false;
				if (geometricTolerance != null)
				{
					result = Module1.IsoOrientationOnly(geometricTolerance);
				}
				return result;
			}

		}

		#endregion
		/// <summary>ReleaseFeatureReferences() = method to release features referenced by this object.</summary>
		/// <returns>void</returns>
		[System.ComponentModel.Description("Method to release features referenced by this object.")]
		[System.Runtime.InteropServices.ComVisible(false)]
		public override void ReleaseFeatureReferences()
		{
			// The datum links are cleared before the base releases its own references, so nothing
			// reaches these datums through this object afterwards.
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
			return m_version;
		}

		#region IGdtPersistance
		/// <summary>GetStrings()</summary>
		/// <returns>GdtPersistancePairCollection</returns>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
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
			// The version is written along with the values, so a reader can tell which set of keys
			// this class wrote.
			result.Add(new GdtPersistancePair("GeometricToleranceVersion", (object) m_version));
			// Flags are saved as 1 or 0, and symbols as the enum's integer value.
			result.Add(new GdtPersistancePair("IsoIntersectPlaneIndicator", (object) (IsoIntersectPlaneIndicator ? 1 : 0)));
			result.Add(new GdtPersistancePair("IsoIntersectPlaneIndicatorSymbol", (object) ((int)IsoIntersectPlaneIndicatorSymbol)));
			result.Add(new GdtPersistancePair("IsoOrientationPlaneIndicator", (object) (IsoOrientationPlaneIndicator ? 1 : 0)));
			result.Add(new GdtPersistancePair("IsoOrientationPlaneIndicatorSymbol", (object) ((int)IsoOrientationPlaneIndicatorSymbol)));
			result.Add(new GdtPersistancePair("IsoDirectionFeatureIndicator", (object) (IsoDirectionFeatureIndicator ? 1 : 0)));
			result.Add(new GdtPersistancePair("IsoDirectionFeatureIndicatorSymbol", (object) ((int)IsoDirectionFeatureIndicatorSymbol)));
			result.Add(new GdtPersistancePair("IsoCollectionPlaneIndicator", (object) (IsoCollectionPlaneIndicator ? 1 : 0)));
			result.Add(new GdtPersistancePair("IsoCollectionPlaneIndicatorSymbol", (object) ((int)IsoCollectionPlaneIndicatorSymbol)));
			int num = ((m_pIsoIntersectPlaneIndicatorDatum != null) ? 1 : 0);
			int num2 = ((m_pIsoOrientationPlaneIndicatorDatum != null) ? 2 : 0);
			int num3 = ((m_pIsoDirectionFeatureIndicatorDatum != null) ? 4 : 0);
			// SpecifiedDatums packs which datums are set into one bit mask: intersect 1,
			// orientation 2, direction 4, collection 8. For example, intersect plus collection
			// gives 1 + 8 = 9, and none set gives 0.
			result.Add(new GdtPersistancePair("SpecifiedDatums", (object) (((m_pIsoCollectionPlaneIndicatorDatum != null) ? 8 : 0) + num3 + num2 + num)));
			result.Add(new GdtPersistancePair("IsoAssociatedToleranceSpec", (object) (IsoAssociatedToleranceSpec ? 1 : 0)));
			result.Add(new GdtPersistancePair("IsoAssociatedToleranceSpecSymbol", (object) ((int)IsoAssociatedToleranceSpecSymbol)));
			result.Add(new GdtPersistancePair("IsoReferenceToleranceSpec", (object) (IsoReferenceToleranceSpec ? 1 : 0)));
			result.Add(new GdtPersistancePair("IsoReferenceToleranceSpecSymbol", (object) ((int)IsoReferenceToleranceSpecSymbol)));
			result.Add(new GdtPersistancePair("IsoDerivedFeature", (object) (IsoDerivedFeature ? 1 : 0)));
			result.Add(new GdtPersistancePair("IsoParameterSpec", (object) (IsoParameterSpec ? 1 : 0)));
			result.Add(new GdtPersistancePair("IsoParameterSpecSymbol", (object) ((int)IsoParameterSpecSymbol)));
			result.Add(new GdtPersistancePair("IsoUnitedFeature", (object) (IsoUnitedFeature ? 1 : 0)));
			result.Add(new GdtPersistancePair("IsoThreadedFeatureIdentifier", (object) (IsoThreadedFeatureIdentifier ? 1 : 0)));
			result.Add(new GdtPersistancePair("IsoThreadedFeatureIdentifierSymbol", (object) ((int)IsoThreadedFeatureIdentifierSymbol)));
			result.Add(new GdtPersistancePair("IsoAnyCrossSection", (object) (IsoAnyCrossSection ? 1 : 0)));
			result.Add(new GdtPersistancePair("IsoAnyLongitudinalSection", (object) (IsoAnyLongitudinalSection ? 1 : 0)));
			result.Add(new GdtPersistancePair("IsoReciprocity", (object) (IsoReciprocity ? 1 : 0)));
			result.Add(new GdtPersistancePair("HasSecondTolerance", (object) (HasSecondTolerance ? 1 : 0)));
			result.Add(new GdtPersistancePair("IsTangentPlane", (object) (IsTangentPlane ? 1 : 0)));
			result.Add(new GdtPersistancePair("IsoOrientationOnly", (object) (IsoOrientationOnly ? 1 : 0)));
			return result;
		}


		/// <summary>GetDoubles()</summary>
		/// <returns>GdtPersistancePairCollection</returns>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection result = base.GetDoubles();
			// SecondTolerance is written whether or not HasSecondTolerance is set; the flag is
			// saved among the integers.
			result.Add(new GdtPersistancePair("SecondTolerance", (object) SecondTolerance));
			return result;
		}


		/// <summary>GetFeatures()</summary>
		/// <returns>GdtPersistancePairCollection</returns>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			return base.GetFeatures();
		}


		/// <summary>GetAnnotations()</summary>
		/// <returns>GdtPersistancePairCollection</returns>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			GdtPersistancePairCollection result = base.GetAnnotations();
			GdtDatum pIsoIntersectPlaneIndicatorDatum = m_pIsoIntersectPlaneIndicatorDatum;
			IntPtr ptr;
			if (pIsoIntersectPlaneIndicatorDatum != null)
			{
				// The key is the datum's IUnknown address written as text, so the same object gets
				// the same key while it lives. GetIUnknownForObject adds a COM reference, and the
				// Release below removes it, leaving the count as it was.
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
			GdtPersistancePairCollection result = base.GetRelatedObjects();
			// Both locations are saved under fixed names, next to the identifiers saved among the
			// strings.
			result.Add(new GdtPersistancePair("Tolerance1Location", GetTolerance1Location()));
			result.Add(new GdtPersistancePair("Tolerance2Location", GetTolerance2Location()));
			return result;
		}


		/// <summary>ReferencedFeatures() = 'current' is DIRTY!</summary>
		/// <param name="current">GdtPersistancePairCollection&amp;</param>
		[System.Runtime.InteropServices.ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// The collection passes along a chain: the base first, then each datum that is set, in
			// a fixed order. Each step gets the result of the one before, so always use the
			// returned value and not the argument.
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
			return base.ReferencedAnnotations(current);
		}


		#endregion
		/// <remarks>Invoked from derived classes.</remarks>
		protected unsafe GdtGeometricTolerance() : base()
		{
			// If any step above throws, success stays false and the base is disposed, so a
			// half-built object does not keep its base resources.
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
		/// This sets this class's typed pointer and the base annotation pointer together, so both
		/// views point at the same native object. Derived classes must call it before the native
		/// getters return real values.
		/// </summary>
		private protected unsafe void SetGeometricTolerance(global::GDTAnalysis.IGDTGeometricTolerance* obj)
		{
			m_pGDTGeometricTolerance = obj;
			SetAnnotation((global::GDTAnalysis.IGDTAnnotation*)obj);
		}


		/// <summary>
		/// Saved as its integer value, so reordering or inserting members changes what saved data
		/// means.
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
		/// Saved as its integer value; NoSymbol must stay 0.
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
		/// Saved as its integer value, so keep the member order.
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
		/// Saved as its integer value; NoRef must stay 0.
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
		/// Saved as its integer value; NoThread must stay 0.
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
		private void DisposeManaged()
		{
			ReleaseNative();
		}


		/// <summary>
		/// This attribute lets corrupted-state exceptions from native cleanup reach this method's
		/// handlers. Each branch still runs the base Dispose in its finally, with the same
		/// disposing flag.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
		{
			if (A_0)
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
		/// This only drops the native pointer and the four datum links. It does not call anything
		/// on the native object, and running it twice has no effect.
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
