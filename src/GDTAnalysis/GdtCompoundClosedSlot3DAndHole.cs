/*
 * Wraps two native measurement objects, a compound closed slot in 3D and a compound hole, as
 * COM-visible managed features. Each class allocates its native object in its constructor and
 * forwards property reads and writes to it, falling back to fixed defaults when the pointer is
 * null. Alongside each native link set through Module1, it keeps a managed reference to the
 * feature it is built from. Persistance is split into integer, related-object and feature
 * collections: GetIntegers records a bitmask of which referenced features are present, GetFeatures
 * appends those features in bit order, and LoadObject reverses both. Dispose frees the native
 * object with the same byte size it was allocated with.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
	[ComVisible(true)]
	[Guid("7B31E557-484F-4C0B-ACF3-A004E8B0D0B2")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[CLSCompliant(true)]
	[Description("A 3D closed slot feature object.")]
	public partial class GdtCompoundClosedSlot3D : GdtSimpleClosedSlot, IConstructPoints, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// Members take implicit values 0 to 9. The native object stores them as int and
		/// GetIntegers persists them as int, so inserting or reordering members changes what saved
		/// data and the native evaluator read.
		/// </summary>
		[ComVisible(true)]
		[Guid("5AB8BDCF-B181-4C20-A6B1-D378D5514120")]
		[Description("The method used to evaluate the feature.")]
		public enum GdtCompoundClosedSlot3DEvalTech
		{
			LeastSquares,
			LeastSquaresHighPoint,
			MinimumCircumscribe,
			MaximumInscribe,
			MinimumSeparation,
			LeastSquaresHighPoint1Stddev,
			LeastSquaresHighPoint2Stddev,
			LeastSquaresHighPointHalfway,
			MinimumSeparationHighPoint,
			MinimumSeparationLowPoint
		}

		/// <summary>
		/// Persistance format version, reported by GetVersion; LoadObject refuses any other value.
		/// </summary>
		private static int m_version = 1;

		/// <summary>
		/// Native slot object owned by this instance, allocated as 1448 bytes in the constructor
		/// and freed in Dispose. It is null after release or when allocation returned null, and
		/// then every accessor uses its fallback value.
		/// </summary>
		private unsafe CGDTCompoundClosedSlot3D* m_pCGDTCompoundClosedSlot3D;

		/// <summary>
		/// Managed references to the component features, kept in step with the native links by the
		/// Set*Feature methods. Their presence drives the SpecifiedFeats bitmask in GetIntegers and
		/// the order of GetFeatures.
		/// </summary>
		private GdtPlane m_pGdtPlaneFeature1;

		private GdtPlane m_pGdtPlaneFeature2;

		private IMeasurePoints m_pGdtEndFeature1;

		private IMeasurePoints m_pGdtEndFeature2;

		private GdtFeature m_pGdtBottomFeature;

		[Description("True if the closed slot is blind.")]
		public unsafe bool IsBlind
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				CGDTCompoundClosedSlot3D* pCGDTCompoundClosedSlot3D = m_pCGDTCompoundClosedSlot3D;
				// With no native object the slot reports itself as blind.
				bool result = true;
				if (pCGDTCompoundClosedSlot3D != null)
				{
					result = Module1.IGDTCompoundClosedSlot3D_IsBlind((IGDTCompoundClosedSlot3D*)pCGDTCompoundClosedSlot3D);
				}
				return result;
			}
			set
			{
				// Routed through SetIsBlind, which calls the native interface function rather than
				// writing a field.
				SetIsBlind(value);
			}
		}

		[Description("The method used to compute the feature.")]
		public unsafe GdtCompoundClosedSlot3DEvalTech DesiredComputationTechnique
		{
			get
			{
				CGDTCompoundClosedSlot3D* pCGDTCompoundClosedSlot3D = m_pCGDTCompoundClosedSlot3D;
				// LeastSquares (0) is the fallback when there is no native object.
				GdtCompoundClosedSlot3DEvalTech result = GdtCompoundClosedSlot3DEvalTech.LeastSquares;
				if (pCGDTCompoundClosedSlot3D != null)
				{
					result = (GdtCompoundClosedSlot3DEvalTech)pCGDTCompoundClosedSlot3D->EvalTech;
				}
				return result;
			}
			set
			{
				CGDTCompoundClosedSlot3D* pCGDTCompoundClosedSlot3D = m_pCGDTCompoundClosedSlot3D;
				if (pCGDTCompoundClosedSlot3D != null)
				{
					// The enum is stored as its integer value, which the getter casts back.
					pCGDTCompoundClosedSlot3D->EvalTech = (int)value;
				}
			}
		}

		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeatureSolvedAs RequiredSolvedAs
		{
			get
			{
				CGDTCompoundClosedSlot3D* pCGDTCompoundClosedSlot3D = m_pCGDTCompoundClosedSlot3D;
				// NotSolved is the fallback when there is no native object.
				GdtFeatureSolvedAs result = GdtFeatureSolvedAs.NotSolved;
				if (pCGDTCompoundClosedSlot3D != null)
				{
					result = (GdtFeatureSolvedAs)pCGDTCompoundClosedSlot3D->RequiredSolvedAs;
				}
				return result;
			}
			set
			{
				CGDTCompoundClosedSlot3D* pCGDTCompoundClosedSlot3D = m_pCGDTCompoundClosedSlot3D;
				if (pCGDTCompoundClosedSlot3D != null)
				{
					pCGDTCompoundClosedSlot3D->RequiredSolvedAs = (int)value;
				}
			}
		}

		[Description("True if internal feature, false if external.")]
		public unsafe bool IsInner
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				CGDTCompoundClosedSlot3D* pCGDTCompoundClosedSlot3D = m_pCGDTCompoundClosedSlot3D;
				// With no native object the feature reports itself as inner.
				bool result = true;
				if (pCGDTCompoundClosedSlot3D != null)
				{
					result = pCGDTCompoundClosedSlot3D->IsInner;
				}
				return result;
			}
			set
			{
				CGDTCompoundClosedSlot3D* pCGDTCompoundClosedSlot3D = m_pCGDTCompoundClosedSlot3D;
				if (pCGDTCompoundClosedSlot3D != null)
				{
					pCGDTCompoundClosedSlot3D->IsInner = value;
				}
			}
		}

		/// <summary>
		/// Does nothing without a native object, so the value is lost and IsBlind then reports
		/// true.
		/// </summary>
		private unsafe void SetIsBlind(bool value)
		{
			CGDTCompoundClosedSlot3D* pCGDTCompoundClosedSlot3D = m_pCGDTCompoundClosedSlot3D;
			if (pCGDTCompoundClosedSlot3D != null)
			{
				Module1.IGDTCompoundClosedSlot3D_SetIsBlind((IGDTCompoundClosedSlot3D*)pCGDTCompoundClosedSlot3D, value);
			}
		}

		[Description("Returns the nominal top plane.")]
		public unsafe MidaVex.Geometry.GeoPlane GetNomTop()
		{
			// The plane is read as six doubles, position XYZ then direction IJK. With no native
			// object a zero array gives a plane at the origin with a zero direction.
			double[] v = m_pCGDTCompoundClosedSlot3D != null ? m_pCGDTCompoundClosedSlot3D->NomTop : new double[6];
			MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
			result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
			return result;
		}

		[Description("Sets the nominal top plane.")]
		public unsafe void SetNomTop(MidaVex.Geometry.GeoPlane value)
		{
			if (m_pCGDTCompoundClosedSlot3D != null)
				m_pCGDTCompoundClosedSlot3D->NomTop = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
			// The event fires even when there is no native object to hold the value, so listeners
			// hear of a boundary change in every case.
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		[Description("Returns the nominal bottom plane.")]
		public unsafe MidaVex.Geometry.GeoPlane GetNomBottom()
		{
			// Same six-double layout and zero fallback as GetNomTop.
			double[] v = m_pCGDTCompoundClosedSlot3D != null ? m_pCGDTCompoundClosedSlot3D->NomBottom : new double[6];
			MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
			result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
			return result;
		}

		[Description("Sets the nominal bottom plane.")]
		public unsafe void SetNomBottom(MidaVex.Geometry.GeoPlane value)
		{
			if (m_pCGDTCompoundClosedSlot3D != null)
				m_pCGDTCompoundClosedSlot3D->NomBottom = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		[Description("Method to set the first side plane feature of the slot.")]
		public unsafe void SetPlaneFeature1(GdtPlane feature)
		{
			// The managed reference is updated first and unconditionally, so GetIntegers and
			// GetFeatures see it even without a native object. Passing null clears both links,
			// which ReleaseFeatureReferences relies on.
			m_pGdtPlaneFeature1 = feature;
			if (m_pCGDTCompoundClosedSlot3D != null)
			{
				Module1.IGDTCompoundClosedSlot3D_SetPlaneFeature1((IGDTCompoundClosedSlot3D*)m_pCGDTCompoundClosedSlot3D, Module1.FeaturePointer(feature));
			}
		}

		[Description("Method to set the second side plane feature of the slot.")]
		public unsafe void SetPlaneFeature2(GdtPlane feature)
		{
			m_pGdtPlaneFeature2 = feature;
			if (m_pCGDTCompoundClosedSlot3D != null)
			{
				Module1.IGDTCompoundClosedSlot3D_SetPlaneFeature2((IGDTCompoundClosedSlot3D*)m_pCGDTCompoundClosedSlot3D, Module1.FeaturePointer(feature));
			}
		}

		[Description("Method to set the first end feature of the slot.")]
		public unsafe void SetEndFeature1(IMeasurePoints feature)
		{
			m_pGdtEndFeature1 = feature;
			if (m_pCGDTCompoundClosedSlot3D != null)
			{
				// The as cast yields null for an IMeasurePoints that is not a GdtFeature. In that
				// case FeaturePointer receives null while the managed field still holds the
				// object.
				Module1.IGDTCompoundClosedSlot3D_SetEndFeature1((IGDTCompoundClosedSlot3D*)m_pCGDTCompoundClosedSlot3D, Module1.FeaturePointer(feature as GdtFeature));
			}
		}

		[Description("Method to set the second end feature of the slot.")]
		public unsafe void SetEndFeature2(IMeasurePoints feature)
		{
			m_pGdtEndFeature2 = feature;
			if (m_pCGDTCompoundClosedSlot3D != null)
			{
				Module1.IGDTCompoundClosedSlot3D_SetEndFeature2((IGDTCompoundClosedSlot3D*)m_pCGDTCompoundClosedSlot3D, Module1.FeaturePointer(feature as GdtFeature));
			}
		}

		[Description("Method to set the bottom feature of a blind slot.")]
		public unsafe void SetBottomFeature(GdtFeature feature)
		{
			// Stored whether or not the slot is blind; GetNotRequiredReferenceFeatures checks
			// IsBlind to decide how it is reported.
			m_pGdtBottomFeature = feature;
			if (m_pCGDTCompoundClosedSlot3D != null)
			{
				Module1.IGDTCompoundClosedSlot3D_SetBottomFeature((IGDTCompoundClosedSlot3D*)m_pCGDTCompoundClosedSlot3D, Module1.FeaturePointer(feature));
			}
		}

		/// <summary>
		/// Allocates 1448 bytes of native memory and constructs the slot in place. If the native
		/// constructor throws, the inner finally frees the raw block. If anything later throws, the
		/// outer finally disposes the base so no half-built object remains.
		/// </summary>
		public unsafe GdtCompoundClosedSlot3D()
		{
			bool flag = false;
			try
			{
				CGDTCompoundClosedSlot3D* ptr = (CGDTCompoundClosedSlot3D*)Module1.@new(1448uL);
				CGDTCompoundClosedSlot3D* ptr2;
				bool constructed = false;
				try
				{
					// A null allocation skips construction and leaves the pointer null, so every
					// property falls back to its default.
					if (ptr != null)
					{
						ptr2 = Module1.CGDTCompoundClosedSlot3D_Construct(ptr);
					}
					else
					{
						ptr2 = null;
					}
					constructed = true;
				}
				finally
				{
					if (!constructed)
					{
						Module1.delete(ptr, 1448uL);
					}
				}
				m_pCGDTCompoundClosedSlot3D = ptr2;
				m_pGdtPlaneFeature1 = null;
				m_pGdtPlaneFeature2 = null;
				m_pGdtEndFeature1 = null;
				m_pGdtEndFeature2 = null;
				m_pGdtBottomFeature = null;
				// Registers the same native object with the base class through its simple closed
				// slot interface, so base members act on this instance's native slot.
				SetSimpleClosedSlot((IGDTSimpleClosedSlot*)ptr2);
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
		{
			CCommandConfiguration* ptr;
			// Passes the native command configuration when one is attached, otherwise null.
			CommandConfiguration commandConfiguration = m_commandConfiguration;
			if (commandConfiguration != null)
			{
				ptr = commandConfiguration.m_pCCommandConfiguration;
			}
			else
			{
				ptr = null;
			}
			CCommandErrorQueue* pCCommandErrorQueue;
			// msgs is optional; when it is null no error queue is passed to the native call.
			if (msgs != null)
			{
				pCCommandErrorQueue = msgs.m_pCCommandErrorQueue;
			}
			else
			{
				pCCommandErrorQueue = null;
			}
			// The managed actual/nominal value is cast directly to the native enum, so both enums
			// must keep the same numbering.
			bool num = Module1.IGDTCompoundClosedSlot3D_Compute((IGDTCompoundClosedSlot3D*)m_pCGDTCompoundClosedSlot3D, (GDTActualNominal)which, pCCommandErrorQueue, ptr);
			if (msgs != null)
			{
				// Refreshes the managed message collection from the native queue the compute call
				// wrote into.
				msgs.Update();
			}
			return num;
		}

		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe bool Compute(GdtActualNominal which)
		{
			CCommandConfiguration* ptr;
			CommandConfiguration commandConfiguration = m_commandConfiguration;
			if (commandConfiguration != null)
			{
				ptr = commandConfiguration.m_pCCommandConfiguration;
			}
			else
			{
				ptr = null;
			}
			// Same as the other overload but with no error queue, so native messages are not
			// collected.
			return Module1.IGDTCompoundClosedSlot3D_Compute((IGDTCompoundClosedSlot3D*)m_pCGDTCompoundClosedSlot3D, (GDTActualNominal)which, null, ptr);
		}

		[Description("Method to return the referenced features that are not required for controlling feature.")]
		public override unsafe GdtObjectCollection GetNotRequiredReferenceFeatures()
		{
			// Starts from the base result. The bottom feature and everything it references are
			// reported as not required only when the slot is not blind; for a blind slot they are
			// left out.
			GdtObjectCollection gdtObjectCollection = base.GetNotRequiredReferenceFeatures();
			GdtPersistancePairCollection gdtPersistancePairCollection2 = new GdtPersistancePairCollection();
			if (m_pGdtBottomFeature != null)
			{
				CGDTCompoundClosedSlot3D* pCGDTCompoundClosedSlot3D = m_pCGDTCompoundClosedSlot3D;
				if (pCGDTCompoundClosedSlot3D != null && !Module1.IGDTCompoundClosedSlot3D_IsBlind((IGDTCompoundClosedSlot3D*)pCGDTCompoundClosedSlot3D))
				{
					// The IUnknown address, as text, serves as the pair's name, and Release
					// balances the reference count that GetIUnknownForObject added.
					IntPtr item = Marshal.GetIUnknownForObject(m_pGdtBottomFeature);
					gdtPersistancePairCollection2.Add(new GdtPersistancePair(item.ToString(), m_pGdtBottomFeature));
					Marshal.Release(item);
					// Then collects the bottom feature's own references into the same collection.
					gdtPersistancePairCollection2 = m_pGdtBottomFeature.ReferencedFeatures(gdtPersistancePairCollection2);
				}
			}
			// Every pair gathered, including the bottom feature itself, is cast to GdtObject and
			// appended.
			for (int num = 0; num < gdtPersistancePairCollection2.Count; num++)
			{
				GdtPersistancePair gdtPersistancePair = gdtPersistancePairCollection2[num];
				gdtObjectCollection.Add((GdtObject)gdtPersistancePair.NamedObject);
			}
			return gdtObjectCollection;
		}

		[Description("Method to release features referenced by this object.")]
		[ComVisible(false)]
		public override void ReleaseFeatureReferences()
		{
			// Each setter clears both the managed field and the native link, and only then does
			// the base release its own references.
			SetPlaneFeature1(null);
			SetPlaneFeature2(null);
			SetEndFeature1(null);
			SetEndFeature2(null);
			SetBottomFeature(null);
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
			// There are no slot-specific strings, only those of the base class.
			return base.GetStrings();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			// Appends to the base integers. Each key name here must match one that LoadObject
			// looks for.
			GdtPersistancePairCollection integers = base.GetIntegers();
			GdtPersistancePair item = new GdtPersistancePair("EvalTech", (int)DesiredComputationTechnique);
			integers.Add(item);
			// Booleans are stored as 1 or 0.
			item = new GdtPersistancePair("IsInner", IsInner ? 1 : 0);
			integers.Add(item);
			item = new GdtPersistancePair("IsBlind", IsBlind ? 1 : 0);
			integers.Add(item);
			// Each present feature sets one bit: plane1 is 1, plane2 is 2, end1 is 4, end2 is 8
			// and bottom is 16. For example, plane1, end2 and bottom give 1 + 8 + 16 = 25, which
			// tells LoadObject to expect three feature entries in that order.
			int num = (m_pGdtPlaneFeature1 != null) ? 1 : 0;
			int num2 = (m_pGdtPlaneFeature2 != null) ? 2 : 0;
			int num3 = (m_pGdtEndFeature1 != null) ? 4 : 0;
			int num4 = (m_pGdtEndFeature2 != null) ? 8 : 0;
			int num5 = (m_pGdtBottomFeature != null) ? 16 : 0;
			item = new GdtPersistancePair("SpecifiedFeats", num5 + num4 + num3 + num2 + num);
			integers.Add(item);
			item = new GdtPersistancePair("RequiredSolvedAs", (int)RequiredSolvedAs);
			integers.Add(item);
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
			// Appends only the features that are set, in SpecifiedFeats bit order: plane1, plane2,
			// end1, end2, bottom. LoadObject depends on this order to pair entries with bits.
			GdtPersistancePairCollection features = base.GetFeatures();
			GdtPersistancePair item;
			IntPtr item2;
			GdtPlane pGdtPlaneFeature = m_pGdtPlaneFeature1;
			if (pGdtPlaneFeature != null)
			{
				// The name is the IUnknown address as text, and Release balances the count that
				// GetIUnknownForObject added.
				item2 = Marshal.GetIUnknownForObject(pGdtPlaneFeature);
				item = new GdtPersistancePair(item2.ToString(), m_pGdtPlaneFeature1);
				features.Add(item);
				Marshal.Release(item2);
			}
			pGdtPlaneFeature = m_pGdtPlaneFeature2;
			if (pGdtPlaneFeature != null)
			{
				item2 = Marshal.GetIUnknownForObject(pGdtPlaneFeature);
				item = new GdtPersistancePair(item2.ToString(), m_pGdtPlaneFeature2);
				features.Add(item);
				Marshal.Release(item2);
			}
			IMeasurePoints pGdtEndFeature = m_pGdtEndFeature1;
			if (pGdtEndFeature != null)
			{
				item2 = Marshal.GetIUnknownForObject(pGdtEndFeature);
				item = new GdtPersistancePair(item2.ToString(), m_pGdtEndFeature1);
				features.Add(item);
				Marshal.Release(item2);
			}
			pGdtEndFeature = m_pGdtEndFeature2;
			if (pGdtEndFeature != null)
			{
				item2 = Marshal.GetIUnknownForObject(pGdtEndFeature);
				item = new GdtPersistancePair(item2.ToString(), m_pGdtEndFeature2);
				features.Add(item);
				Marshal.Release(item2);
			}
			GdtFeature pGdtBottomFeature = m_pGdtBottomFeature;
			if (pGdtBottomFeature != null)
			{
				item2 = Marshal.GetIUnknownForObject(pGdtBottomFeature);
				item = new GdtPersistancePair(item2.ToString(), m_pGdtBottomFeature);
				features.Add(item);
				Marshal.Release(item2);
			}
			return features;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			return base.GetAnnotations();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			// The nominal top and bottom planes are saved as GeoPlane objects under fixed names
			// that LoadObject matches.
			GdtPersistancePairCollection relatedObjects = base.GetRelatedObjects();
			GdtPersistancePair item = new GdtPersistancePair("NomTop", GetNomTop());
			relatedObjects.Add(item);
			item = new GdtPersistancePair("NomBottom", GetNomBottom());
			relatedObjects.Add(item);
			return relatedObjects;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// Gathers into current the transitive set of features this slot depends on, after the
			// base class adds its own.
			current = base.ReferencedFeatures(current);
			IntPtr unknownForObject;
			if (m_pGdtPlaneFeature1 != null)
			{
				// Linear search for the feature among the pairs already gathered, stopping at the
				// first match.
				bool flag = false;
				int num = 0;
				while (num < current.Count)
				{
					if (current[num].NamedObject.Equals(m_pGdtPlaneFeature1))
					{
						flag = true;
					}
					num++;
					if (flag)
					{
						break;
					}
				}
				// The feature is appended whether or not it was found. Only the descent into its
				// own references is skipped when it was found, so a shared feature is not walked
				// again.
				unknownForObject = Marshal.GetIUnknownForObject(m_pGdtPlaneFeature1);
				current.Add(new GdtPersistancePair(unknownForObject.ToString(), m_pGdtPlaneFeature1));
				Marshal.Release(unknownForObject);
				if (!flag)
				{
					current = m_pGdtPlaneFeature1.ReferencedFeatures(current);
				}
			}
			if (m_pGdtPlaneFeature2 != null)
			{
				bool flag3 = false;
				int num3 = 0;
				while (num3 < current.Count)
				{
					if (current[num3].NamedObject.Equals(m_pGdtPlaneFeature2))
					{
						flag3 = true;
					}
					num3++;
					if (flag3)
					{
						break;
					}
				}
				unknownForObject = Marshal.GetIUnknownForObject(m_pGdtPlaneFeature2);
				current.Add(new GdtPersistancePair(unknownForObject.ToString(), m_pGdtPlaneFeature2));
				Marshal.Release(unknownForObject);
				if (!flag3)
				{
					current = m_pGdtPlaneFeature2.ReferencedFeatures(current);
				}
			}
			if (m_pGdtEndFeature1 != null)
			{
				bool flag4 = false;
				int num5 = 0;
				while (num5 < current.Count)
				{
					if (current[num5].NamedObject.Equals(m_pGdtEndFeature1))
					{
						flag4 = true;
					}
					num5++;
					if (flag4)
					{
						break;
					}
				}
				unknownForObject = Marshal.GetIUnknownForObject(m_pGdtEndFeature1);
				current.Add(new GdtPersistancePair(unknownForObject.ToString(), m_pGdtEndFeature1));
				Marshal.Release(unknownForObject);
				if (!flag4)
				{
					// Recursion goes through the GdtFeature view of the end feature, since the
					// field holds it as IMeasurePoints.
					current = (m_pGdtEndFeature1 as GdtFeature).ReferencedFeatures(current);
				}
			}
			if (m_pGdtEndFeature2 != null)
			{
				bool flag5 = false;
				int num7 = 0;
				while (num7 < current.Count)
				{
					if (current[num7].NamedObject.Equals(m_pGdtEndFeature2))
					{
						flag5 = true;
					}
					num7++;
					if (flag5)
					{
						break;
					}
				}
				unknownForObject = Marshal.GetIUnknownForObject(m_pGdtEndFeature2);
				current.Add(new GdtPersistancePair(unknownForObject.ToString(), m_pGdtEndFeature2));
				Marshal.Release(unknownForObject);
				if (!flag5)
				{
					current = (m_pGdtEndFeature2 as GdtFeature).ReferencedFeatures(current);
				}
			}
			if (m_pGdtBottomFeature != null)
			{
				bool flag6 = false;
				int num9 = 0;
				while (num9 < current.Count)
				{
					if (current[num9].NamedObject.Equals(m_pGdtBottomFeature))
					{
						flag6 = true;
					}
					num9++;
					if (flag6)
					{
						break;
					}
				}
				unknownForObject = Marshal.GetIUnknownForObject(m_pGdtBottomFeature);
				current.Add(new GdtPersistancePair(unknownForObject.ToString(), m_pGdtBottomFeature));
				Marshal.Release(unknownForObject);
				if (!flag6)
				{
					current = m_pGdtBottomFeature.ReferencedFeatures(current);
				}
			}
			return current;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			return base.ReferencedAnnotations(current);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		[ComVisible(false)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// Only the current format version loads; any other returns false before the base reads
			// anything.
			if (version != m_version)
			{
				return false;
			}
			// Base state is restored first, and a base failure aborts before any slot-specific
			// value is applied.
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
			{
				return false;
			}
			// num counts recognised keys so the scan can stop early. num2 receives the
			// SpecifiedFeats bitmask and stays 0 if that key is absent, in which case no features
			// are restored.
			int num = 0;
			int num2 = 0;
			int num4 = 0;
			while (integers != null && num4 < integers.Count)
			{
				GdtPersistancePair gdtPersistancePair = integers[num4];
				string name = gdtPersistancePair.Name;
				if (name.CompareTo("EvalTech") == 0)
				{
					num++;
					// Writes go through the properties, so with no native object the stored values
					// are dropped.
					DesiredComputationTechnique = (GdtCompoundClosedSlot3DEvalTech)(int)gdtPersistancePair.NamedObject;
				}
				else if (name.CompareTo("IsInner") == 0)
				{
					num++;
					IsInner = (int)gdtPersistancePair.NamedObject != 0;
				}
				else if (name.CompareTo("IsBlind") == 0)
				{
					num++;
					IsBlind = (int)gdtPersistancePair.NamedObject != 0;
				}
				else if (name.CompareTo("SpecifiedFeats") == 0)
				{
					num++;
					num2 = (int)gdtPersistancePair.NamedObject;
				}
				else if (name.CompareTo("RequiredSolvedAs") == 0)
				{
					num++;
					RequiredSolvedAs = (GdtFeatureSolvedAs)(int)gdtPersistancePair.NamedObject;
				}
				num4++;
				// Stops after five recognised keys. A repeated key also counts, so a duplicate can
				// end the scan before a later key is read.
				if (num >= 5)
				{
					break;
				}
			}
			// The counter is reused for the related-object scan, which stops after two recognised
			// names.
			num = 0;
			int num7 = 0;
			while (relatedobjects != null && num7 < relatedobjects.Count)
			{
				GdtPersistancePair gdtPersistancePair2 = relatedobjects[num7];
				string name2 = gdtPersistancePair2.Name;
				if (name2.CompareTo("NomTop") == 0)
				{
					num++;
					// A value that is not a GeoPlane becomes null, which SetNomTop stores as six
					// zeros.
					SetNomTop(gdtPersistancePair2.NamedObject as GeoPlane);
				}
				else if (name2.CompareTo("NomBottom") == 0)
				{
					num++;
					SetNomBottom(gdtPersistancePair2.NamedObject as GeoPlane);
				}
				num7++;
				if (num >= 2)
				{
					break;
				}
			}
			// Walks bits 0 to 4 in order and takes the next features entry for each set bit,
			// starting at index 0, mirroring GetFeatures. With mask 25 (bits 0, 3 and 4),
			// features[0] becomes plane1, features[1] end2 and features[2] bottom.
			num = 0;
			for (int i = 0; features != null && i < 5; i++)
			{
				if (0 == ((1 << i) & num2))
				{
					continue;
				}
				if (i == 0)
				{
					// If the list has fewer entries than set bits, the remaining features keep
					// their current values.
					if (num < features.Count)
					{
						GdtPersistancePair gdtPersistancePair3 = features[num];
						SetPlaneFeature1(gdtPersistancePair3.NamedObject as GdtPlane);
						num++;
					}
				}
				else if (i == 1)
				{
					if (num < features.Count)
					{
						GdtPersistancePair gdtPersistancePair4 = features[num];
						SetPlaneFeature2(gdtPersistancePair4.NamedObject as GdtPlane);
						num++;
					}
				}
				else if (i == 2)
				{
					if (num < features.Count)
					{
						GdtPersistancePair gdtPersistancePair5 = features[num];
						SetEndFeature1(gdtPersistancePair5.NamedObject as IMeasurePoints);
						num++;
					}
				}
				else if (i == 3)
				{
					if (num < features.Count)
					{
						GdtPersistancePair gdtPersistancePair6 = features[num];
						SetEndFeature2(gdtPersistancePair6.NamedObject as IMeasurePoints);
						num++;
					}
				}
				else if (i == 4 && num < features.Count)
				{
					GdtPersistancePair gdtPersistancePair7 = features[num];
					SetBottomFeature(gdtPersistancePair7.NamedObject as GdtFeature);
					num++;
				}
			}
			// Returns true even when keys or feature entries were missing.
			return true;
		}

		[Description("A string describing the object type")]
		public override string ToString()
		{
			// The display name comes from a resource string rather than the type name.
			return Module1.ResourceString("IDS_COMPOUNDCLOSEDSLOT3D");
		}

		/// <summary>
		/// Releases the native slot with the 1448 bytes it was allocated with.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			Module1.ReleaseObject(m_pCGDTCompoundClosedSlot3D, 1448uL);
			m_pCGDTCompoundClosedSlot3D = null;
		}

		private void DisposeNative()
		{
			ReleaseNative();
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeNative();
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
	}
	[ComVisible(true)]
	[Guid("0679D5D6-31F1-4D93-AAD7-93571AACE046")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("A compound hole feature object that includes counterbore and countersink holes.")]
	[CLSCompliant(true)]
	public partial class GdtCompoundHole : GdtFeature, IGdtSubFeatures, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// Members take implicit values 0 to 3, so their order fixes the integer behind each type.
		/// </summary>
		[ComVisible(true)]
		[Guid("4E36AC7C-67CC-4A8B-821B-32640B38AB7E")]
		[Description("The type of compound hole.")]
		public enum GdtCompoundHoleType
		{
			Counterbore,
			Countersink,
			Compound,
			Simple
		}

		/// <summary>
		/// Persistance version, checked by LoadObject.
		/// </summary>
		private static int m_version = 1;

		/// <summary>
		/// Native hole object, 464 bytes, owned by this instance; it is null after release or after
		/// a failed allocation.
		/// </summary>
		private unsafe CGDTCompoundHole* m_pCGDTCompoundHole;

		/// <summary>
		/// Managed reference kept beside its native link. Its presence sets bit 1 of
		/// SpecifiedFeats, and the bottom feature sets bit 2.
		/// </summary>
		private GdtFeature m_pGdtReferenceFeature;

		private GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection;

		private GdtFeature m_pGdtBottomFeature;

		[Description("True if the compound hole is a blind hole.")]
		public unsafe bool IsBlind
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				CGDTCompoundHole* pCGDTCompoundHole = m_pCGDTCompoundHole;
				// Reports blind when there is no native object.
				bool result = true;
				if (pCGDTCompoundHole != null)
				{
					result = Module1.IGDTCompoundHole_IsBlind((IGDTCompoundHole*)pCGDTCompoundHole);
				}
				return result;
			}
			set
			{
				SetIsBlind(value);
			}
		}

		private unsafe void SetIsBlind(bool value)
		{
			CGDTCompoundHole* pCGDTCompoundHole = m_pCGDTCompoundHole;
			// Does nothing without a native object.
			if (pCGDTCompoundHole != null)
			{
				Module1.IGDTCompoundHole_SetIsBlind((IGDTCompoundHole*)pCGDTCompoundHole, value);
			}
		}

		[Description("Method to set the reference feature the hole is measured from.")]
		public unsafe void SetReferenceFeature(GdtFeature feature)
		{
			// The reference and bottom features share one native setter and are told apart by the
			// SPECIFIEDFEATURES selector.
			m_pGdtReferenceFeature = feature;
			if (m_pCGDTCompoundHole != null)
			{
				Module1.IGDTCompoundHole_SetSpecifiedFeature((IGDTCompoundHole*)m_pCGDTCompoundHole, SPECIFIEDFEATURES.FEAT_REFERENCE, Module1.FeaturePointer(feature));
			}
		}

		[Description("Method to set the bottom feature of a blind hole.")]
		public unsafe void SetBottomFeature(GdtFeature feature)
		{
			m_pGdtBottomFeature = feature;
			if (m_pCGDTCompoundHole != null)
			{
				Module1.IGDTCompoundHole_SetSpecifiedFeature((IGDTCompoundHole*)m_pCGDTCompoundHole, SPECIFIEDFEATURES.FEAT_BOTTOM, Module1.FeaturePointer(feature));
			}
		}

		/// <summary>
		/// Uses the same two-level allocation guard as the slot constructor, with a 464-byte block.
		/// The native object is then handed to the base class through SetFeature.
		/// </summary>
		public unsafe GdtCompoundHole()
		{
			bool flag = false;
			try
			{
				CGDTCompoundHole* ptr = (CGDTCompoundHole*)Module1.@new(464uL);
				CGDTCompoundHole* ptr2;
				bool constructed = false;
				try
				{
					if (ptr != null)
					{
						ptr2 = Module1.CGDTCompoundHole_Construct(ptr);
					}
					else
					{
						ptr2 = null;
					}
					constructed = true;
				}
				finally
				{
					if (!constructed)
					{
						Module1.delete(ptr, 464uL);
					}
				}
				m_pCGDTCompoundHole = ptr2;
				m_pGdtReferenceFeature = null;
				m_pGdtBottomFeature = null;
				SetFeature((IGDTFeature*)ptr2);
				flag = true;
			}
			finally
			{
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		[Description("Method to return the referenced features that are not required for controlling feature.")]
		public override GdtObjectCollection GetNotRequiredReferenceFeatures()
		{
			// Here the reference feature and everything it references count as not required, with
			// no blind check.
			GdtObjectCollection gdtObjectCollection = base.GetNotRequiredReferenceFeatures();
			GdtPersistancePairCollection gdtPersistancePairCollection2 = new GdtPersistancePairCollection();
			GdtFeature pGdtReferenceFeature = m_pGdtReferenceFeature;
			if (pGdtReferenceFeature != null)
			{
				// The IUnknown address as text names the pair, and Release balances the added
				// reference count.
				IntPtr item = Marshal.GetIUnknownForObject(pGdtReferenceFeature);
				gdtPersistancePairCollection2.Add(new GdtPersistancePair(item.ToString(), m_pGdtReferenceFeature));
				Marshal.Release(item);
				gdtPersistancePairCollection2 = m_pGdtReferenceFeature.ReferencedFeatures(gdtPersistancePairCollection2);
			}
			for (int num = 0; num < gdtPersistancePairCollection2.Count; num++)
			{
				GdtPersistancePair gdtPersistancePair = gdtPersistancePairCollection2[num];
				gdtObjectCollection.Add((GdtObject)gdtPersistancePair.NamedObject);
			}
			return gdtObjectCollection;
		}

		[Description("Method to release features referenced by this object.")]
		[ComVisible(false)]
		public override void ReleaseFeatureReferences()
		{
			// Clears the sub-feature collection as well as both specified features before the base
			// releases its own.
			SetSubFeatures(null);
			SetReferenceFeature(null);
			SetBottomFeature(null);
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
			// Bits are 1 for the reference feature and 2 for the bottom feature, so both set gives
			// 3.
			GdtPersistancePairCollection integers = base.GetIntegers();
			GdtPersistancePair item = new GdtPersistancePair("IsBlind", IsBlind ? 1 : 0);
			integers.Add(item);
			int num = (m_pGdtReferenceFeature != null) ? 1 : 0;
			int num2 = (m_pGdtBottomFeature != null) ? 2 : 0;
			item = new GdtPersistancePair("SpecifiedFeats", num2 + num);
			integers.Add(item);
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
			// Appends the reference feature, then the bottom feature, matching the bit order
			// LoadObject reads.
			GdtPersistancePairCollection features = base.GetFeatures();
			GdtFeature pGdtReferenceFeature = m_pGdtReferenceFeature;
			if (pGdtReferenceFeature != null)
			{
				IntPtr item = Marshal.GetIUnknownForObject(pGdtReferenceFeature);
				GdtPersistancePair item2 = new GdtPersistancePair(item.ToString(), m_pGdtReferenceFeature);
				features.Add(item2);
				Marshal.Release(item);
			}
			pGdtReferenceFeature = m_pGdtBottomFeature;
			if (pGdtReferenceFeature != null)
			{
				IntPtr item2 = Marshal.GetIUnknownForObject(pGdtReferenceFeature);
				GdtPersistancePair item3 = new GdtPersistancePair(item2.ToString(), m_pGdtBottomFeature);
				features.Add(item3);
				Marshal.Release(item2);
			}
			return features;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			return base.GetAnnotations();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection relatedObjects = base.GetRelatedObjects();
			// Saves the sub-feature collection itself as a related object, which LoadObject
			// restores through SetSubFeatures.
			GdtPersistancePair item = new GdtPersistancePair("SubFeatures", GetSubFeatures());
			relatedObjects.Add(item);
			return relatedObjects;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			current = base.ReferencedFeatures(current);
			// Sub-features add their references before the reference and bottom features are
			// checked.
			current = GetSubFeatures().ReferencedFeatures(current);
			IntPtr unknownForObject;
			if (m_pGdtReferenceFeature != null)
			{
				// Same search-then-append pattern as the slot: the feature is always appended, but
				// recursed into only when it was not already present.
				bool flag = false;
				int num = 0;
				while (num < current.Count)
				{
					if (current[num].NamedObject.Equals(m_pGdtReferenceFeature))
					{
						flag = true;
					}
					num++;
					if (flag)
					{
						break;
					}
				}
				unknownForObject = Marshal.GetIUnknownForObject(m_pGdtReferenceFeature);
				current.Add(new GdtPersistancePair(unknownForObject.ToString(), m_pGdtReferenceFeature));
				Marshal.Release(unknownForObject);
				if (!flag)
				{
					current = m_pGdtReferenceFeature.ReferencedFeatures(current);
				}
			}
			if (m_pGdtBottomFeature != null)
			{
				bool flag3 = false;
				int num3 = 0;
				while (num3 < current.Count)
				{
					if (current[num3].NamedObject.Equals(m_pGdtBottomFeature))
					{
						flag3 = true;
					}
					num3++;
					if (flag3)
					{
						break;
					}
				}
				unknownForObject = Marshal.GetIUnknownForObject(m_pGdtBottomFeature);
				current.Add(new GdtPersistancePair(unknownForObject.ToString(), m_pGdtBottomFeature));
				Marshal.Release(unknownForObject);
				if (!flag3)
				{
					current = m_pGdtBottomFeature.ReferencedFeatures(current);
				}
			}
			return current;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations(current);
			// Annotations come only from the base and the sub-features.
			return GetSubFeatures().ReferencedAnnotations(current);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		[ComVisible(false)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			if (version != m_version)
			{
				return false;
			}
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
			{
				return false;
			}
			int num = 0;
			// num2 defaults to 1, so data without SpecifiedFeats still restores the first features
			// entry as the reference feature.
			int num2 = 1;
			int num4 = 0;
			while (integers != null && num4 < integers.Count)
			{
				GdtPersistancePair gdtPersistancePair = integers[num4];
				string name = gdtPersistancePair.Name;
				if (name.CompareTo("IsBlind") == 0)
				{
					num++;
					IsBlind = (int)gdtPersistancePair.NamedObject != 0;
				}
				else if (name.CompareTo("SpecifiedFeats") == 0)
				{
					num++;
					num2 = (int)gdtPersistancePair.NamedObject;
				}
				num4++;
				// Stops after two recognised keys, counting duplicates.
				if (num >= 2)
				{
					break;
				}
			}
			num = 0;
			int num6 = 0;
			while (relatedobjects != null && num6 < relatedobjects.Count)
			{
				GdtPersistancePair gdtPersistancePair2 = relatedobjects[num6];
				if (gdtPersistancePair2.Name.CompareTo("SubFeatures") == 0)
				{
					num++;
					// A value that is not a GdtAppliedFeatureCollection is passed on as null.
					SetSubFeatures(gdtPersistancePair2.NamedObject as GdtAppliedFeatureCollection);
				}
				num6++;
				if (num >= 1)
				{
					break;
				}
			}
			num = 0;
			// Bit 0 takes the next entry as the reference feature and bit 1 the following one as
			// the bottom. With mask 2, only features[0] is read, and it becomes the bottom.
			for (int i = 0; features != null && i < 2; i++)
			{
				if (0 == ((1 << i) & num2))
				{
					continue;
				}
				if (i == 0)
				{
					if (num < features.Count)
					{
						GdtPersistancePair gdtPersistancePair3 = features[num];
						SetReferenceFeature(gdtPersistancePair3.NamedObject as GdtFeature);
						num++;
					}
				}
				else if (i == 1 && num < features.Count)
				{
					GdtPersistancePair gdtPersistancePair4 = features[num];
					SetBottomFeature(gdtPersistancePair4.NamedObject as GdtFeature);
					num++;
				}
			}
			// Returns true regardless of how many entries were found.
			return true;
		}

		[Description("A string describing the object type")]
		public override string ToString()
		{
			// The display name comes from a resource string.
			return Module1.ResourceString("IDS_COMPOUNDHOLE");
		}

		/// <summary>
		/// Releases the native hole with the 464 bytes it was allocated with.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			Module1.ReleaseObject(m_pCGDTCompoundHole, 464uL);
			m_pCGDTCompoundHole = null;
		}

		private void DisposeNative()
		{
			ReleaseNative();
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeNative();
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
	}
}
