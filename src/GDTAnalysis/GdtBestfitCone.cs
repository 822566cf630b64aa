/*
 * Wraps a native best-fit cone object held in unmanaged memory and gives managed and COM callers
 * its settings, its nominal top and bottom planes, and its compute calls. The constructor
 * allocates and builds the native object, then hands the same pointer to the GdtSimpleCone base
 * through SetSimpleCone, so inherited members work on the same native state. Getters and setters
 * go straight to that pointer and fall back to defaults when it is null. Persistence adds three
 * integers and three related objects on top of what the base levels write, and LoadObject reads
 * them back after the base levels have loaded. Dispose frees the native block with the same
 * 1024-byte size used when allocating it, then lets the base levels drop their copies of the
 * pointer.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using System.CodeDom.Compiler;
using MidaVex.Geometry;
using GDTAnalysis;
#pragma warning disable 1591

namespace MidaVex.GdtAnalysis {
	/// <summary>
	/// A constructed bestfit cone object.
	/// </summary>
	[ComVisible(true),ClassInterface(ClassInterfaceType.AutoDual),Description("A constructed bestfit cone object."),Guid("42899251-11A7-454B-8955-315BD75C7002"),CLSCompliant(true)]
	public partial class GdtBestfitCone : GdtSimpleCone, IGdtSubFeatures, IConstructPoints, ICloneable, IGdtPersistance {
		/// <summary>
		/// Owning pointer to the native object; base classes receive copies of it through
		/// SetSimpleCone, but only this class frees it, in ReleaseNativeResources.
		/// </summary>
		unsafe private global::GDTAnalysis.CGDTBestfitCone* m_pCGDTBestfitCone;
		/// <summary>
		/// Persistence version reported by GetVersion; LoadObject refuses any other value, so
		/// changing it makes data saved under the old value fail to load.
		/// </summary>
		private static int m_version = 1;

		private GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection;

		/// <summary>
		/// The method used to evaluate the feature.
		/// </summary>
		[ComVisible(true),Guid("B88C7B86-DCE3-4916-A7F3-DFC0264D0D82"),Description("The method used to evaluate the feature.")]
		public enum GdtBestfitConeEvalTech {
			/// <summary>
			/// These numbers are stored as is in the native DesiredComputationTechnique int, so
			/// they must keep the values 0 and 1.
			/// </summary>
			LeastSquares = 0,
			MinimumSeparation = 1
		}

		unsafe public GdtBestfitCone() {
			CGDTBestfitCone* instance;
			// Raw 1024-byte block; the object is built in place next, and the same size is passed
			// when the block is freed.
			CGDTBestfitCone* memory = (CGDTBestfitCone*) (Module1.@new(1024));
			try {
				// If allocation returned null, instance stays null and every accessor below
				// returns its default instead of touching native memory.
				instance = (memory != null) ? Module1.ConstructBestfitCone(memory) : null;
			}
			catch {
				// Building in place threw, so the block is freed here, because no managed object
				// will ever own it.
				Module1.delete(memory, 1024);
				throw;
			}
			m_pCGDTBestfitCone = instance;
			// Registers the pointer with GdtSimpleCone and, through it, with GdtFeature, so
			// inherited members act on this same native object.
			SetSimpleCone((IGDTSimpleCone*) instance);
		}

		[Description("True if the cone axis should be extrapolated.")]
		public bool IsAxisExtrapolated {
			[return: MarshalAs(UnmanagedType.VariantBool)] get {
				unsafe {
					// With no native object the property reports true.
					bool result = true;
					CGDTBestfitCone* cone = m_pCGDTBestfitCone;
					if (cone != null) {
						// Read through a native helper rather than a direct field read, unlike the
						// two properties below.
						result = Module1.BestfitConeIsAxisExtrapolated((IGDTBestfitCone*) cone);
					}
					return result;
				}
			}
			set {
				unsafe {
					CGDTBestfitCone* cone = m_pCGDTBestfitCone;
					if (cone != null) {
						Module1.BestfitConeSetIsAxisExtrapolated((IGDTBestfitCone*) cone, value);
					}
				}
			}
		}

		[Description("The method used to evaluate the feature.")]
		public GdtBestfitConeEvalTech DesiredComputationTechnique {
			get {
				unsafe {
					CGDTBestfitCone* cone = m_pCGDTBestfitCone;
					// The native int is cast straight to the enum, so a value other than 0 or 1
					// gives an unnamed enum value rather than an error.
					return (cone != null) ? (GdtBestfitConeEvalTech) cone->DesiredComputationTechnique : GdtBestfitConeEvalTech.LeastSquares;
				}
			}
			set {
				unsafe {
					CGDTBestfitCone* cone = m_pCGDTBestfitCone;
					if (cone != null) {
						cone->DesiredComputationTechnique = (int) value;
					}
				}
			}
		}

		[Description("The geometry the feature is required to be solved as.")]
		public GdtFeatureSolvedAs RequiredSolvedAs {
			get {
				unsafe {
					CGDTBestfitCone* cone = m_pCGDTBestfitCone;
					// NotSolved is the fallback when no native object exists.
					return (cone != null) ? (GdtFeatureSolvedAs) cone->RequiredSolvedAs : GdtFeatureSolvedAs.NotSolved;
				}
			}
			set {
				unsafe {
					CGDTBestfitCone* cone = m_pCGDTBestfitCone;
					if (cone != null) {
						cone->RequiredSolvedAs = (int) value;
					}
				}
			}
		}

		[Description("Returns the nominal top plane.")]
		public unsafe MidaVex.Geometry.GeoPlane GetNomTop()
		{
		    // Six doubles in X, Y, Z, I, J, K order, a point on the plane followed by its
		    // direction; with no native object all six are zero.
		    double[] v = m_pCGDTBestfitCone != null ? m_pCGDTBestfitCone->NomTop : new double[6];
		    MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
		    result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
		    return result;
		}

		[Description("Sets the nominal top plane.")]
		public unsafe void SetNomTop(MidaVex.Geometry.GeoPlane value)
		{
		    // A null plane is stored as six zeros.
		    if (m_pCGDTBestfitCone != null)
		        m_pCGDTBestfitCone->NomTop = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
		    // The event fires even when there is no native object to write to, tagged
		    // FeatureBoundary rather than the FeatureGeometric that the cone setter uses.
		    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		[Description("Returns the nominal bottom plane.")]
		public unsafe MidaVex.Geometry.GeoPlane GetNomBottom()
		{
		    // Same six-value layout and zero fallback as GetNomTop.
		    double[] v = m_pCGDTBestfitCone != null ? m_pCGDTBestfitCone->NomBottom : new double[6];
		    MidaVex.Geometry.GeoPlane result = new MidaVex.Geometry.GeoPlane();
		    result.XYZIJK(v[0], v[1], v[2], v[3], v[4], v[5]);
		    return result;
		}

		[Description("Sets the nominal bottom plane.")]
		public unsafe void SetNomBottom(MidaVex.Geometry.GeoPlane value)
		{
		    // Mirrors SetNomTop, including the zero fill for a null plane and the event that
		    // always fires.
		    if (m_pCGDTBestfitCone != null)
		        m_pCGDTBestfitCone->NomBottom = value != null ? new double[] { value.X, value.Y, value.Z, value.I, value.J, value.K } : new double[6];
		    raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
		}

		/// <summary>
		/// Computes the actual or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
unsafe 		public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs) {
			CCommandErrorQueue* errorQueue;
			CCommandConfiguration* nativeConfiguration;
			// m_commandConfiguration comes from a base class; when it is unset, the native compute
			// receives a null configuration.
			CommandConfiguration configuration = m_commandConfiguration;
			if (configuration != null) {
				nativeConfiguration = configuration.m_pCCommandConfiguration;
			}
			else {
				nativeConfiguration = null;
			}
			if (msgs != null) {
				errorQueue = msgs.m_pCCommandErrorQueue;
			}
			else {
				errorQueue = null;
			}
			// The managed enum is cast straight to the native one, so their numeric values must
			// line up.
			bool retVal = Module1.ComputeBestfitCone((IGDTBestfitCone*) m_pCGDTBestfitCone, (global::GDTAnalysis.GDTActualNominal) which, errorQueue, nativeConfiguration);
			if (msgs != null) {
				// Update runs only after the native compute has been given the queue pointer and
				// has returned.
				msgs.Update();
			}
			return retVal;
		}

		/// <summary>
		/// Computes the actal or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		unsafe public bool Compute(GdtActualNominal which) {
			CCommandConfiguration* nativeConfiguration;
			CommandConfiguration configuration = m_commandConfiguration;
			if (configuration != null) {
				nativeConfiguration = configuration.m_pCCommandConfiguration;
			}
			else {
				nativeConfiguration = null;
			}
			// Same as the overload above, except that a null error queue is passed.
			return Module1.ComputeBestfitCone((IGDTBestfitCone*) m_pCGDTBestfitCone, (global::GDTAnalysis.GDTActualNominal) which, null, nativeConfiguration);
		}

		[ComVisible(false),Description("Method to release features referenced by this object.")]
		public override void ReleaseFeatureReferences() {
			// Sub-features are cleared before the base levels release their own references.
			SetSubFeatures(null);
			base.ReleaseFeatureReferences();
		}

		[ComVisible(false)]
		public override int GetVersion() {
			return m_version;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings() {
			return base.GetStrings();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers() {
			GdtPersistancePairCollection result;
			result = base.GetIntegers();
			// The enum values and the bool are stored as ints, the bool as 1 or 0; LoadObject
			// looks for these same three names.
			result.Add(new GdtPersistancePair("EvalTech", (int) DesiredComputationTechnique));
			result.Add(new GdtPersistancePair("IsAxisExtrapolated", IsAxisExtrapolated ? 1 : 0));
			result.Add(new GdtPersistancePair("RequiredSolvedAs", (int) RequiredSolvedAs));
			return result;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles() {
			return base.GetDoubles();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures() {
			return base.GetFeatures();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations() {
			return base.GetAnnotations();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects() {
			GdtPersistancePairCollection result;
			result = base.GetRelatedObjects();
			// Each getter builds a new GeoPlane from the current values, so later edits to the
			// cone do not change the saved pairs.
			result.Add(new GdtPersistancePair("NomTop", GetNomTop()));
			result.Add(new GdtPersistancePair("NomBottom", GetNomBottom()));
			result.Add(new GdtPersistancePair("SubFeatures", GetSubFeatures()));
			return result;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current) {
			// The collection is passed along: the base levels add to it first, then the
			// sub-feature collection, if there is one, adds its own.
			current = base.ReferencedFeatures(current);
			GdtAppliedFeatureCollection subFeatures = GetSubFeatures();
			if (subFeatures != null) {
				current = subFeatures.ReferencedFeatures(current);
			}
			return current;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current) {
			current = base.ReferencedAnnotations(current);
			GdtAppliedFeatureCollection subFeatures = GetSubFeatures();
			if (subFeatures != null) {
				current = subFeatures.ReferencedAnnotations(current);
			}
			return current;
		}

		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects) {
			// The version is checked before any base loading, so a mismatch leaves the object
			// untouched.
			if (version != m_version) {
				return false;
			}
			// GdtSimpleCone's LoadObject restores the nominal cone before the settings here are
			// applied.
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects)) {
				return false;
			}
			{
				int count = 0;
				int j = 0;
				// Scans the integers in order; a missing name leaves the current value, and a
				// later duplicate overwrites an earlier one.
				while (integers != null && j < integers.Count) {
					GdtPersistancePair item = integers[j];
					if (item.Name.CompareTo("EvalTech") == 0) {
						count++;
						// The int cast unboxes, so it throws InvalidCastException if the stored
						// object is not a boxed int.
						DesiredComputationTechnique = (GdtBestfitConeEvalTech) ((int) item.NamedObject);
					}
					else if (item.Name.CompareTo("IsAxisExtrapolated") == 0) {
						count++;
						IsAxisExtrapolated = (((int) item.NamedObject) != 0);
					}
					else if (item.Name.CompareTo("RequiredSolvedAs") == 0) {
						count++;
						RequiredSolvedAs = (GdtFeatureSolvedAs) ((int) item.NamedObject);
					}
					j++;
					// Stops once three matches have been counted, and a duplicate counts too; for
					// example, EvalTech twice followed by IsAxisExtrapolated ends the scan before
					// RequiredSolvedAs is read.
					if (count >= 3) {
						break;
					}
				}
				count = 0;
				int i = 0;
				while (relatedobjects != null && i < relatedobjects.Count) {
					GdtPersistancePair item = relatedobjects[i];
					if (item.Name.CompareTo("NomTop") == 0) {
						count++;
						// An object that is not a GeoPlane becomes null through "as", and
						// SetNomTop then stores six zeros.
						SetNomTop(item.NamedObject as GeoPlane);
					}
					else if (item.Name.CompareTo("NomBottom") == 0) {
						count++;
						SetNomBottom(item.NamedObject as GeoPlane);
					}
					else if (item.Name.CompareTo("SubFeatures") == 0) {
						count++;
						// A wrong type becomes null here, the same argument
						// ReleaseFeatureReferences passes to SetSubFeatures.
						SetSubFeatures(item.NamedObject as GdtAppliedFeatureCollection);
					}
					i++;
					if (count >= 3) {
						break;
					}
				}
			}
			return true;
		}

		/// <summary>
		/// A string describing the object type
		/// </summary>
		[Description("A string describing the object type")]
		public override string ToString() {
			// The text is looked up from resources by key rather than held as a literal.
			return Module1.ResourceString("IDS_BESTFITCONE");
		}

		private void DisposeManagedResources() {
			ReleaseNativeResources();
		}

		unsafe private void ReleaseNativeResources() {
			// The size must match the 1024 bytes allocated in the constructor.
			if (m_pCGDTBestfitCone != null) {
				// The pointer is nulled after freeing, so a second call does nothing.
				Module1.ReleaseObject(m_pCGDTBestfitCone, 1024);
				m_pCGDTBestfitCone = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			// Both branches release the native block first; the finally makes sure the base levels
			// still dispose and drop their copies of the pointer even if the release throws.
			if (disposing) {
				try {
					DisposeManagedResources();
				} finally {
					base.Dispose(true);
				}
			}
			else {
				try {
					ReleaseNativeResources();
				} finally {
					base.Dispose(false);
				}
			}
		}

	}

}
