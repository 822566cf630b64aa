/*
 * Wraps a native offset-plane object in a COM-visible managed feature. The constructor allocates
 * and constructs a 736-byte native block and passes it to the base plane through SetSimplePlane.
 * Every property and Compute call then reads or forwards through that one pointer, and the
 * properties fall back to defaults when it is null. Persistence has two sides: the Get* methods
 * append named pairs to the base class's collections, and LoadObject reads the same names back
 * once the version check and the base load succeed. Dispose frees the native block and clears the
 * pointer before the base class disposes.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
	[ComVisible(true)]
	[CLSCompliant(true)]
	[Guid("7DBED24B-F1C6-416F-A262-CC8D043C1321")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("An offset plane feature object.")]
	public partial class GdtOffsetPlane : GdtSimplePlane, IGdtSubFeatures, IConstructPoints, System.ICloneable, IGdtPersistance
	{

		#region member variables

		/// <summary>
		/// Native object owned by this wrapper: set once in the constructor and nulled by
		/// ReleaseNative. The same address is handed to the base class, so both layers work on one
		/// block.
		/// </summary>
		private unsafe global::GDTAnalysis.CGDTOffsetPlane* m_pCGDTOffsetPlane;

		private GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection;

		/// <summary>
		/// Persistence format version: GetVersion reports it, and LoadObject rejects data carrying
		/// any other value.
		/// </summary>
		private static int m_version = 1;

		/// <summary>
		/// Values are cast to and from the native EvalTech int, so the implicit numbering
		/// (LeastSquares = 0, MinimumSeparation = 1) is also the stored encoding.
		/// </summary>
		[ComVisible(true)]
		[Guid("812BFA50-E4B3-41DD-AAB3-1CC50809AAE0")]
		[Description("The method used to compute the feature.")]
		public enum GdtOffsetPlaneEvalTech
		{
			LeastSquares,
			MinimumSeparation
		}

		#endregion

		#region constructors and destructor

		public unsafe GdtOffsetPlane()
		{
			bool flag = false;

			try
			{
				global::GDTAnalysis.CGDTOffsetPlane* ptr;
				// Raw allocation of exactly 736 bytes; delete and ReleaseObject are given the same
				// size, so all three numbers must stay in step.
				global::GDTAnalysis.CGDTOffsetPlane* memory = (global::GDTAnalysis.CGDTOffsetPlane*)Module1.@new(736u);

				bool flag2 = false;

				try
				{
					// A null allocation is not treated as an error: construction continues with a
					// null pointer, and the property guards then return defaults.
					if (memory != (global::GDTAnalysis.CGDTOffsetPlane*)null)
					{
						ptr = Module1.ConstructOffsetPlane(memory);
						flag2 = true;
					}
					else
					{
						ptr = (global::GDTAnalysis.CGDTOffsetPlane*)null;
						flag2 = true;
					}
				}
				finally
				{
					// flag2 is false only if ConstructOffsetPlane threw; in that case the raw
					// block is freed with its allocation size while the exception propagates.
					if (!flag2)
					{
						Module1.delete(memory, 736u);
					}
				}

				this.m_pCGDTOffsetPlane = ptr;

				// The base plane receives the same pointer, cast to its simple-plane interface, so
				// inherited members operate on this native object.
				base.SetSimplePlane((global::GDTAnalysis.IGDTSimplePlane*)ptr);

				flag = true;
			}
			finally
			{
				// If any step above threw, the base class is disposed so its partly built state is
				// released before the exception leaves the constructor.
				if (!flag)
				{
					base.Dispose(true);
				}
			}
		}

		#endregion
		#region methods

		[Description("The method used to compute the feature.")]
		public unsafe GdtOffsetPlaneEvalTech DesiredComputationTechnique
		{
			get
			{
				// The stored native int is cast straight to the enum, so an out-of-range int
				// yields an unnamed enum value rather than an exception.
				return this.m_pCGDTOffsetPlane != null ? (GdtOffsetPlaneEvalTech)this.m_pCGDTOffsetPlane->EvalTech : GdtOffsetPlaneEvalTech.LeastSquares;
			}
			set
			{
				if (this.m_pCGDTOffsetPlane != null)
					this.m_pCGDTOffsetPlane->EvalTech = (int)value;
			}
		}

		[Description("The geometry the feature is required to be solved as.")]
		public unsafe GdtFeature.GdtFeatureSolvedAs RequiredSolvedAs
		{
			get
			{
				return this.m_pCGDTOffsetPlane != null ? (GdtFeature.GdtFeatureSolvedAs)this.m_pCGDTOffsetPlane->RequiredSolvedAs : GdtFeature.GdtFeatureSolvedAs.NotSolved;
			}
			set
			{
				if (this.m_pCGDTOffsetPlane != null)
					this.m_pCGDTOffsetPlane->RequiredSolvedAs = (int)value;
			}
		}

		[Description("The nominal length of the feature.")]
		public unsafe double NomLength
		{
			get
			{
				return this.m_pCGDTOffsetPlane != null ? this.m_pCGDTOffsetPlane->NomLength : 0.0;
			}
			set
			{
				if (this.m_pCGDTOffsetPlane != null)
					this.m_pCGDTOffsetPlane->NomLength = value;
				// The event is raised on every set, even when the pointer is null and the value is
				// dropped, and also for each value LoadObject restores.
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
			}
		}

		[Description("The nominal width of the feature.")]
		public unsafe double NomWidth
		{
			get
			{
				return this.m_pCGDTOffsetPlane != null ? this.m_pCGDTOffsetPlane->NomWidth : 0.0;
			}
			set
			{
				if (this.m_pCGDTOffsetPlane != null)
					this.m_pCGDTOffsetPlane->NomWidth = value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
			}
		}

		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
		{
			global::GDTAnalysis.CCommandErrorQueue* errorQueue;

			global::GDTAnalysis.CCommandConfiguration* configuration;

			// Configuration and error queue are both optional; a missing managed wrapper becomes a
			// null native pointer.
			if (base.m_commandConfiguration != null)
			{
				configuration = base.m_commandConfiguration.m_pCCommandConfiguration;
			}
			else
			{
				configuration = (global::GDTAnalysis.CCommandConfiguration*)null;
			}

			if (msgs != null)
			{
				errorQueue = msgs.m_pCCommandErrorQueue;
			}
			else
			{
				errorQueue = (global::GDTAnalysis.CCommandErrorQueue*)null;
			}

			bool result = Module1.ComputeOffsetPlane((global::GDTAnalysis.IGDTOffsetPlane*)this.m_pCGDTOffsetPlane, (global::GDTAnalysis.GDTActualNominal)which, errorQueue, configuration);

			if (msgs != null)
			{
				// Runs after the native compute so the managed collection is refreshed from its
				// native queue.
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

			// Same call as the overload above, but with a null error queue, so no messages are
			// gathered.
			return Module1.ComputeOffsetPlane((global::GDTAnalysis.IGDTOffsetPlane*)this.m_pCGDTOffsetPlane, (global::GDTAnalysis.GDTActualNominal)which, (global::GDTAnalysis.CCommandErrorQueue*)null, configuration);
		}

		[Description("Method to release features referenced by this object.")]
		[ComVisible(false)]
		public override void ReleaseFeatureReferences()
		{
			// Sub-feature links are cleared before the base releases its own references.
			this.SetSubFeatures(null);

			base.ReleaseFeatureReferences();
		}

		[ComVisible(false)]
		public override int GetVersion()
		{
			return GdtOffsetPlane.m_version;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			return base.GetStrings();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection gdtPersistancePairCollection = base.GetIntegers();

			// The enum is stored as a boxed int under a fixed name that LoadObject matches
			// exactly.
			System.ValueType evalTech = (int)this.DesiredComputationTechnique;
			gdtPersistancePairCollection.Add(new GdtPersistancePair("EvalTech", evalTech));

			System.ValueType solvedAs = (int)this.RequiredSolvedAs;
			gdtPersistancePairCollection.Add(new GdtPersistancePair("RequiredSolvedAs", solvedAs));

			return gdtPersistancePairCollection;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection gdtPersistancePairCollection = base.GetDoubles();
			gdtPersistancePairCollection.Add(new GdtPersistancePair("NomLength", NomLength));
			gdtPersistancePairCollection.Add(new GdtPersistancePair("NomWidth", NomWidth));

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

			// Origin, longitude and the sub-feature collection are saved as related objects;
			// LoadObject restores them by these three names.
			gdtPersistancePairCollection.Add(new GdtPersistancePair("NomOrigin", base.GetNomOrigin()));
			gdtPersistancePairCollection.Add(new GdtPersistancePair("NomLongitude", base.GetNomLongitude()));
			gdtPersistancePairCollection.Add(new GdtPersistancePair("SubFeatures", this.GetSubFeatures()));
			return gdtPersistancePairCollection;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// Base references come first, then those reachable through the sub-features are
			// appended to the same collection.
			current = base.ReferencedFeatures(current);
			GdtAppliedFeatureCollection subFeatures = this.GetSubFeatures();
			if (subFeatures != null)
			{
				current = subFeatures.ReferencedFeatures(current);
			}
			return current;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations(current);
			GdtAppliedFeatureCollection subFeatures = this.GetSubFeatures();
			if (subFeatures != null)
			{
				current = subFeatures.ReferencedAnnotations(current);
			}
			return current;
		}

		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// Only this class's version is accepted; a mismatch returns false before anything on
			// the object changes.
			if (version != GdtOffsetPlane.m_version)
			{
				return false;
			}
			if (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)
			{
				return false;
			}
			int num = 0;
			// A null collection counts as empty. num counts recognised names and ends the scan at
			// two, so a duplicate counts too: with two EvalTech pairs first, the loop stops before
			// a later RequiredSolvedAs is read.
			for (int i = 0; i < ((integers != null) ? integers.Count : 0); i++)
			{
				GdtPersistancePair gdtPersistancePair = integers[i];
				if (gdtPersistancePair.Name.CompareTo("EvalTech") == 0)
				{
					num++;
					// NamedObject must hold a boxed int; any other type makes the unboxing cast
					// throw.
					this.DesiredComputationTechnique = (GdtOffsetPlane.GdtOffsetPlaneEvalTech)((int)gdtPersistancePair.NamedObject);
				}
				else
				{
					if (gdtPersistancePair.Name.CompareTo("RequiredSolvedAs") == 0)
					{
						num++;
						this.RequiredSolvedAs = ((GdtFeature.GdtFeatureSolvedAs)((int)gdtPersistancePair.NamedObject));
					}
				}
				if (num >= 2)
				{
					break;
				}
			}
			num = 0;
			for (int j = 0; j < ((doubles != null) ? doubles.Count : 0); j++)
			{
				GdtPersistancePair gdtPersistancePair2 = doubles[j];
				if (gdtPersistancePair2.Name.CompareTo("NomLength") == 0)
				{
					num++;
					// Assigning through the property raises the nominal-modified event once for
					// each value loaded.
					this.NomLength = ((double)gdtPersistancePair2.NamedObject);
				}
				else
				{
					if (gdtPersistancePair2.Name.CompareTo("NomWidth") == 0)
					{
						num++;
						this.NomWidth = ((double)gdtPersistancePair2.NamedObject);
					}
				}
				if (num >= 2)
				{
					break;
				}
			}
			num = 0;
			for (int k = 0; k < ((relatedobjects != null) ? relatedobjects.Count : 0); k++)
			{
				GdtPersistancePair gdtPersistancePair3 = relatedobjects[k];
				if (gdtPersistancePair3.Name.CompareTo("NomOrigin") == 0)
				{
					num++;
					// as yields null for a wrong-typed object, and that null is still passed on to
					// the setter.
					base.SetNomOrigin(gdtPersistancePair3.NamedObject as MidaVex.Geometry.GeoPoint);
				}
				else
				{
					if (gdtPersistancePair3.Name.CompareTo("NomLongitude") == 0)
					{
						num++;
						base.SetNomLongitude(gdtPersistancePair3.NamedObject as MidaVex.Geometry.GeoUnitVector);
					}
					else
					{
						if (gdtPersistancePair3.Name.CompareTo("SubFeatures") == 0)
						{
							num++;
							this.SetSubFeatures(gdtPersistancePair3.NamedObject as GdtAppliedFeatureCollection);
						}
					}
				}
				// Three names are sought here, so the scan ends after three matches.
				if (num >= 3)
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
			// The text is a resource string looked up by a fixed key, so it is the same for every
			// instance.
			return Module1.ResourceString("IDS_OFFSETPLANE");
		}

		#endregion
		#region destructors and finalizers

		/// <summary>
		/// Releases the native plane with the 736 bytes it was allocated with.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			Module1.ReleaseObject(this.m_pCGDTOffsetPlane, 736UL);
			// With the pointer nulled, the property guards return defaults after release.
			this.m_pCGDTOffsetPlane = null;
		}

		private void Destruct()
		{
			this.ReleaseNative();
		}

		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches release the native block first and run the base Dispose in a finally,
			// so the base still disposes if the release throws. The managed path goes through
			// Destruct; the finalizer path calls ReleaseNative directly.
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
