/*
 * Wraps a native 400-byte offset-point object. The constructor builds it and registers it with the
 * base point through SetSimplePoint, Compute forwards to the native computation with an optional
 * configuration and error queue, and Dispose frees the block. The one extra piece of state is the
 * applied point feature being offset, which SetPointFeature stores as a managed reference and also
 * pushes into the native object. Persistence saves that feature under the related-object name
 * OffsetPoint, and LoadObject restores it through SetPointFeature after the version check and the
 * base load succeed.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
	[ComVisible(true)]
	[CLSCompliant(true)]
	[Guid("558FF611-2BF6-40FC-B0B2-8B6AC4F3EAA6")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("An offset point feature object.")]
	public partial class GdtOffsetPoint : GdtSimplePoint, IConstructPoints, System.ICloneable, IGdtPersistance
	{

		#region member variables

		/// <summary>
		/// Native object owned by this wrapper: set in the constructor, shared with the base point,
		/// and nulled by ReleaseNative.
		/// </summary>
		private unsafe global::GDTAnalysis.CGDTOffsetPoint* m_pCGDTOffsetPoint;

		/// <summary>
		/// Managed copy of the offset source. GetPointFeature, reference traversal and persistence
		/// all read it, so it must only be changed through SetPointFeature to stay in step with the
		/// native side.
		/// </summary>
		private GdtAppliedFeature m_pGdtAppliedFeature;

		private static int m_version = 1;

		#endregion

		#region constructors and destructor

		public unsafe GdtOffsetPoint()
		{
			bool flag = false;

			try
			{
				global::GDTAnalysis.CGDTOffsetPoint* ptr;
				// Allocates 400 bytes, the same size later given to delete and ReleaseObject.
				global::GDTAnalysis.CGDTOffsetPoint* memory = (global::GDTAnalysis.CGDTOffsetPoint*)Module1.@new(400u);

				bool flag2 = false;

				try
				{
					if (memory != (global::GDTAnalysis.CGDTOffsetPoint*)null)
					{
						ptr = Module1.ConstructOffsetPoint(memory);
						flag2 = true;
					}
					else
					{
						ptr = (global::GDTAnalysis.CGDTOffsetPoint*)null;
						flag2 = true;
					}
				}
				finally
				{
					// flag2 is false only if ConstructOffsetPoint threw, and the raw block is then
					// freed with its allocation size.
					if (!flag2)
					{
						Module1.delete(memory, 400u);
					}
				}

				this.m_pCGDTOffsetPoint = ptr;

				// The base point receives the same pointer through its simple-point interface.
				base.SetSimplePoint((global::GDTAnalysis.IGDTSimplePoint*)ptr);

				flag = true;
			}
			finally
			{
				// If construction failed, the base class is disposed before the exception escapes.
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		#endregion

		#region methods

		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
		{
			global::GDTAnalysis.CCommandErrorQueue* errorQueue;

			global::GDTAnalysis.CCommandConfiguration* configuration;

			if (base.m_commandConfiguration != null)
			{
				configuration = base.m_commandConfiguration.m_pCCommandConfiguration;
			}
			else
			{
				configuration = (global::GDTAnalysis.CCommandConfiguration*)null;
			}

			// A null msgs gives a null native queue, and the Update call below is skipped.
			if (msgs != null)
			{
				errorQueue = msgs.m_pCCommandErrorQueue;
			}
			else
			{
				errorQueue = (global::GDTAnalysis.CCommandErrorQueue*)null;
			}

			bool result = Module1.ComputeOffsetPoint((global::GDTAnalysis.IGDTOffsetPoint*)this.m_pCGDTOffsetPoint, (global::GDTAnalysis.GDTActualNominal)which, errorQueue, configuration);

			if (msgs != null)
			{
				// Refreshes the managed messages from the native queue after the compute.
				msgs.Update();
			}

			return result;
		}

		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe bool Compute(GdtActualNominal which)
		{
			global::GDTAnalysis.CCommandConfiguration* configuration;

			if (base.m_commandConfiguration != null)
			{
				configuration = base.m_commandConfiguration.m_pCCommandConfiguration;
			}
			else
			{
				configuration = (global::GDTAnalysis.CCommandConfiguration*)null;
			}

			// Has no error queue, so compute errors are not gathered.
			return Module1.ComputeOffsetPoint((global::GDTAnalysis.IGDTOffsetPoint*)this.m_pCGDTOffsetPoint, (global::GDTAnalysis.GDTActualNominal)which, (global::GDTAnalysis.CCommandErrorQueue*)null, configuration);
		}

		[Description("Method to set the point feature that is offset.")]
		public unsafe void SetPointFeature(GdtAppliedFeature feature)
		{
			// The managed reference is stored even when the native pointer is null, so
			// GetPointFeature and persistence still see it.
			this.m_pGdtAppliedFeature = feature;
			if (this.m_pCGDTOffsetPoint != null)
			{
				// The native side receives the values that Module1.AppliedFeaturePointer and
				// Module1.AppliedFeatureWhich derive from the managed feature.
				this.m_pCGDTOffsetPoint->SetPointFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
			}
		}

		[Description("Method to return the point feature that is offset.")]
		public GdtAppliedFeature GetPointFeature()
		{
			return this.m_pGdtAppliedFeature;
		}

		[ComVisible(false)]
		public override int GetVersion()
		{
			return GdtOffsetPoint.m_version;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			return base.GetStrings();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			return base.GetIntegers();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection gdtPersistancePairCollection = base.GetDoubles();
			return gdtPersistancePairCollection;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			GdtPersistancePairCollection gdtPersistancePairCollection = base.GetFeatures();
			return gdtPersistancePairCollection;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			GdtPersistancePairCollection gdtPersistancePairCollection = base.GetAnnotations();
			return gdtPersistancePairCollection;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection gdtPersistancePairCollection = base.GetRelatedObjects();
			// Saved under OffsetPoint, the name LoadObject looks for; a null feature is added as
			// well.
			gdtPersistancePairCollection.Add(new GdtPersistancePair("OffsetPoint", this.GetPointFeature()));
			return gdtPersistancePairCollection;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			current = base.ReferencedFeatures(current);
			// References held by the offset source are appended after the base ones, if a source
			// is set.
			GdtAppliedFeature gdtAppliedFeature = this.m_pGdtAppliedFeature;
			if (gdtAppliedFeature != null)
			{
				current = gdtAppliedFeature.ReferencedFeatures(current);
			}
			return current;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations(current);
			GdtAppliedFeature gdtAppliedFeature = this.m_pGdtAppliedFeature;
			if (gdtAppliedFeature != null)
			{
				current = gdtAppliedFeature.ReferencedAnnotations(current);
			}
			return current;
		}

		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// Data from any version other than this class's is refused before any state changes.
			if (version != GdtOffsetPoint.m_version)
			{
				return false;
			}
			if (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)
			{
				return false;
			}
			int num = 0;
			// Scans related objects until the first OffsetPoint match; if none is found, the
			// current feature stays as it was.
			for (int i = 0; i < ((relatedobjects != null) ? relatedobjects.Count : 0); i++)
			{
				GdtPersistancePair gdtPersistancePair = relatedobjects[i];
				if (gdtPersistancePair.Name.CompareTo("OffsetPoint") == 0)
				{
					num++;
					// as yields null for a wrong-typed object, which clears the feature on both
					// the managed and native sides.
					this.SetPointFeature(gdtPersistancePair.NamedObject as GdtAppliedFeature);
				}
				if (num >= 1)
				{
					break;
				}
			}
			return true;
		}

		#endregion

		#region cformspecific

		[Description("A string describing the object type")]
		public override string ToString()
		{
			// Resource string looked up by a fixed key, so it is identical for every instance.
			return Module1.ResourceString("IDS_OFFSETPOINT");
		}

		#endregion
		#region destructors and finalizers

		/// <summary>
		/// Releases the native point with the 400 bytes it was allocated with.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			Module1.ReleaseObject(this.m_pCGDTOffsetPoint, 400UL);
			// Once the pointer is nulled, later native calls in SetPointFeature are skipped.
			this.m_pCGDTOffsetPoint = null;
		}

		private void Destruct()
		{
			this.ReleaseNative();
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Either path frees the native point first, and the base Dispose runs in a finally
			// even if that release throws.
			if (disposing)
			{
				try
				{
					this.Destruct();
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
					this.ReleaseNative();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}

		#endregion

	}
}
