/*
 * Abstract base for cone features that holds a pointer to a native simple-cone interface and gives
 * access through it to the nominal cone and the fitted cone. A derived class creates the native
 * object and passes it in through SetSimpleCone, which also hands it to GdtFeature; until then the
 * accessors return empty results. Persistence adds the nominal cone and a version integer on top
 * of what GdtFeature saves, and LoadObject restores the cone after the base levels load. Disposal
 * only clears the pointer and leaves the freeing to the derived class that allocated it.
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
	/// A simple cone feature object, base class for all cone feature types.
	/// </summary>
	[ComVisible(true),ClassInterface(ClassInterfaceType.AutoDual),Description("A simple cone feature object, base class for all cone feature types."),Guid("21B6A92C-2850-4EE0-A2C2-1366F79772C3"),CLSCompliant(true)]
	public abstract partial class GdtSimpleCone : GdtFeature, IGdtPersistance {
		/// <summary>
		/// Copy of a pointer owned by the derived class; null until SetSimpleCone runs, and null
		/// again after Dispose.
		/// </summary>
		unsafe private global::GDTAnalysis.IGDTSimpleCone* m_pGDTSimpleCone;

		[Description("Returns the nominal cone.")]
		public unsafe MidaVex.Geometry.GeoCone GetNomCone()
		{
			MidaVex.Geometry.GeoCone result = new MidaVex.Geometry.GeoCone();
			if (m_pGDTSimpleCone != null)
			{
				// Native code fills the new GeoCone's own native storage in place; with no native
				// object, a default GeoCone is returned.
				m_pGDTSimpleCone->GetNomCone((global::GDTAnalysis.CCone*)result.GetNativePointer());
			}
			return result;
		}

		[Description("Sets the nominal cone.")]
		public unsafe void SetNomCone(MidaVex.Geometry.GeoCone value)
		{
			// A null cone, or one with no native storage, is ignored and no event is raised.
			if (m_pGDTSimpleCone != null && value != null && value.GetNativePointer() != null)
			{
				m_pGDTSimpleCone->SetNomCone((global::GDTAnalysis.CCone*)value.GetNativePointer());
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
			}
		}

		[Description("Returns the actual (fitted) cone after Compute, null before.")]
		public unsafe MidaVex.Geometry.GeoCone GetActCone()
		{
			if (m_pGDTSimpleCone == null)
			{
				return null;
			}
			MidaVex.Geometry.GeoCone result = new MidaVex.Geometry.GeoCone();
			// A false return means no fitted cone is available, so the temporary GeoCone is
			// disposed and null is returned.
			if (!m_pGDTSimpleCone->GetActCone((global::GDTAnalysis.CCone*)result.GetNativePointer()))
			{
				result.Dispose();
				return null;
			}
			return result;
		}

		/// <summary>
		/// Reads back the nominal cone saved by GetRelatedObjects, after the base levels.
		/// </summary>
		[ComVisible(false)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// The version is not checked here; the derived class's LoadObject checks its own
			// version before calling in.
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
			{
				return false;
			}
			// Every pair is checked with no early exit, so with several NomCone entries the last
			// one wins, and entries that are not a GeoCone are skipped.
			for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
			{
				GdtPersistancePair pair = relatedobjects[i];
				if (pair.Name.CompareTo("NomCone") == 0 && pair.NamedObject is MidaVex.Geometry.GeoCone)
				{
					SetNomCone((MidaVex.Geometry.GeoCone)pair.NamedObject);
				}
			}
			return true;
		}
		private static int m_version = 1;


		unsafe protected GdtSimpleCone() {
			m_pGDTSimpleCone = null;
		}

		/// <summary>
		/// Hands the same pointer on to GdtFeature, so all three levels address one native object.
		/// </summary>
		unsafe private protected void SetSimpleCone(global::GDTAnalysis.IGDTSimpleCone* obj) {
			m_pGDTSimpleCone = obj;
			SetFeature((global::GDTAnalysis.IGDTFeature*) obj);
		}

		private void DisposeManagedResources() {
			ReleaseNativeResources();
		}

		unsafe private void ReleaseNativeResources() {
			// Only clears the pointer; the block is freed by the derived class, for example
			// GdtBestfitCone's 1024-byte release.
			m_pGDTSimpleCone = null;
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
			// The finally makes sure the base levels dispose even if clearing throws.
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
			// Written under its own name, so it sits beside the derived class's integers without
			// clashing.
			result.Add(new GdtPersistancePair("SimpleConeVersion", m_version));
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
			// Saved under NomCone, the name LoadObject looks for.
			result.Add(new GdtPersistancePair("NomCone", GetNomCone()));
			return result;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current) {
			return base.ReferencedFeatures(current);
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current) {
			return base.ReferencedAnnotations(current);
		}

	}

}
