using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	///   A constructed pierce point feature object.
	/// </summary>
	[CLSCompliant(true), ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual), Description("A constructed pierce point feature object."), Guid("6AE60635-BF2F-46C6-97CD-AE9ED240D553")]
	public partial class GdtPiercePoint : GdtSimplePoint, IConstructPoints, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// Native engine object created in the constructor. The same pointer is also handed to the
		/// base class through SetSimplePoint, so both refer to one native object.
		/// </summary>
		private unsafe global::GDTAnalysis.CGDTPiercePoint* m_pCGDTPiercePoint;

		/// <summary>
		///   Default newable constructor.
		/// </summary>
		public GdtPiercePoint() : base()
		{
			// Stays false until the whole native setup finishes, so the finally block can tear
			// down the base part if any step throws.
			bool constructed = false;
			try
			{
				// create the native object...
				unsafe
				{
					// The size passed to delete below must stay equal to this allocation size.
					global::GDTAnalysis.CGDTPiercePoint* memory = (global::GDTAnalysis.CGDTPiercePoint*)Module1.@new(408UL);
					global::GDTAnalysis.CGDTPiercePoint* native = null;
					bool initialized = false;
					try
					{
						// If allocation returns null, native stays null and no exception is
						// raised, so the object is built around a null engine pointer.
						if ( memory != null )
							native = Module1.ConstructPiercePoint(memory);
						initialized = true;
					}
					finally
					{
						// Reached only when ConstructPiercePoint throws. The raw block is then
						// freed here, because no managed field owns it yet.
						if ( !initialized )
							Module1.delete(memory, 408UL);
					}
					// Assigned only after construction succeeded, so a failed construction never
					// leaves a dangling pointer in this field.
					m_pCGDTPiercePoint = native;

					// forward the shadow pointer to our m_pCGDTSimplePoint...
					SetSimplePoint((global::GDTAnalysis.IGDTSimplePoint*)native);
				}
				// Any exception before this point, including from SetSimplePoint, makes the
				// finally block dispose the base.
				constructed = true;
			}
			finally
			{
				if ( !constructed )
					base.Dispose(true);
			}
		}
		/// <summary>
		///   Computes the actual or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		/// <param name="which">Gets the actual or nominal representation. Evaluate gives a return value for the actual feature.</param>
		/// <returns></returns>
		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
		[return:MarshalAs(UnmanagedType.VariantBool)]
		public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
		{
			bool retval;
			unsafe
			{
				// A null message collection or null configuration is passed to the engine as a
				// null pointer, not as an empty object.
				retval = Module1.ComputePiercePoint((global::GDTAnalysis.IGDTPiercePoint*)m_pCGDTPiercePoint, (global::GDTAnalysis.GDTActualNominal)which, msgs == null ? (global::GDTAnalysis.CCommandErrorQueue*)0 : msgs.m_pCCommandErrorQueue, m_commandConfiguration == null ? (global::GDTAnalysis.CCommandConfiguration*)0 : m_commandConfiguration.m_pCCommandConfiguration);
			}
			// Runs after the engine call so the managed collection reflects errors the engine
			// queued during this compute.
			if ( msgs != null )
				msgs.Update();
			return retval;
		}
		/// <summary>
		///   Computes the actal or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		/// <param name="which">Gets the actual or nominal representation. Evaluate gives a return value for the actual feature.</param>
		/// <returns></returns>
		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
		[return:MarshalAs(UnmanagedType.VariantBool)]
		public bool Compute(GdtActualNominal which)
		{
			// Passes a null error queue, so engine errors from this overload are not collected
			// anywhere.
			unsafe
			{	return Module1.ComputePiercePoint((global::GDTAnalysis.IGDTPiercePoint*)m_pCGDTPiercePoint, (global::GDTAnalysis.GDTActualNominal)which, (global::GDTAnalysis.CCommandErrorQueue*)0, m_commandConfiguration == null ? (global::GDTAnalysis.CCommandConfiguration*)0 : m_commandConfiguration.m_pCCommandConfiguration);		}
		}
		/// <summary>
		///   Sets the line feature that pierces the surface.
		/// </summary>
		[Description("Method to set the line feature that pierces the surface.")]
		public void SetLineFeature(GdtAppliedFeature feature)
		{
			m_pGdtAppliedFeature1 = feature;
			unsafe
			{
				if ( m_pCGDTPiercePoint != null )
					m_pCGDTPiercePoint->SetLineFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
			}
		}
		/// <summary>
		///   Returns the line feature that pierces the surface.
		/// </summary>
		[Description("Method to return the line feature that pierces the surface.")]
		public GdtAppliedFeature GetLineFeature()
		{
			return m_pGdtAppliedFeature1;
		}
		/// <summary>
		///   Sets the feature the line pierces.
		/// </summary>
		[Description("Method to set the feature the line pierces.")]
		public void SetFeature(GdtAppliedFeature feature)
		{
			m_pGdtAppliedFeature2 = feature;
			unsafe
			{
				if ( m_pCGDTPiercePoint != null )
					m_pCGDTPiercePoint->SetFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
			}
		}
		/// <summary>
		///   Returns the feature the line pierces.
		/// </summary>
		[Description("Method to return the feature the line pierces.")]
		public GdtAppliedFeature GetFeature()
		{
			return m_pGdtAppliedFeature2;
		}
		/// <summary>
		///   Method to release features referenced by this object.
		/// </summary>
		/// <remarks>
		///   Any objects referencing features cannot be used after a call to this method.
		/// </remarks>
		[ComVisible(false), Description("Method to release features referenced by this object.")]
		public override void ReleaseFeatureReferences()
		{
			// The two links are cleared before the base releases its own references.
			SetLineFeature(null);
			SetFeature(null);
			base.ReleaseFeatureReferences();
		}
		/// <summary>
		///   Current instance version for this class object.
		/// </summary>
		static private int m_version = 1;
		/// <summary>
		/// Set by SetLineFeature and SetFeature; read, null-checked, by the Get and Referenced methods.
		/// </summary>
		private GdtAppliedFeature m_pGdtAppliedFeature1;
		private GdtAppliedFeature m_pGdtAppliedFeature2;

		#region IGdtPersistance Members
		/// <summary>
		///   Get the current instance version for this object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override int GetVersion()
		{
				return m_version;
		}

		/// <summary>
		///   Overridable method to gather the strings used by this object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
				return base.GetStrings();
		}

		/// <summary>
		///   Overridable method to gather the integers used by this object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
				return base.GetIntegers();
		}

		/// <summary>
		///   Overridable method to gather the doubles used by this object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
				return base.GetDoubles();
		}

		/// <summary>
		///   Overridable method to gather the features used by this object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
				return base.GetFeatures();
		}

		/// <summary>
		///   Overridable method to gather the annotations used by this object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
				return base.GetAnnotations();
		}

		/// <summary>
		///   Overridable method to gather the names of the object properties used by this object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
				GdtPersistancePairCollection retval = base.GetRelatedObjects();

				// These names must match the strings LoadObject looks for, or the links are
				// silently not restored.
				retval.Add(new GdtPersistancePair("LineFeature", this.GetLineFeature()));
				retval.Add(new GdtPersistancePair("Feature", this.GetFeature()));

				return (retval);
		}

		/// <summary>
		///   Overridable method called by all objects in an expression tree needing to gather the features in an expression.
		/// </summary>
		/// <param name="current">If not null, any new features detected should be appended to this collection.</param>
		/// <returns>A non-null features collection (either current with the feature and/or subfeatures appended, or a new collection).</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// Each call may return a new collection, so the result is reassigned every time. The
			// base's entries come first.
			current = base.ReferencedFeatures(current);

			if ( m_pGdtAppliedFeature1 != null )
				current = m_pGdtAppliedFeature1.ReferencedFeatures(current);
			if ( m_pGdtAppliedFeature2 != null )
				current = m_pGdtAppliedFeature2.ReferencedFeatures(current);
			
			return (current);
		}

		/// <summary>
		///   Overridable method called by all objects in an expression tree needing to gather the annotations in an expression.
		/// </summary>
		/// <param name="current">If not null, any new annotations detected should be appended to this collection.</param>
		/// <returns>A non-null annotations collection (either current with the feature and/or subannotations appended, or a new collection).</returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations(current);

			if ( m_pGdtAppliedFeature1 != null )
				current = m_pGdtAppliedFeature1.ReferencedAnnotations(current);
			if ( m_pGdtAppliedFeature2 != null )
				current = m_pGdtAppliedFeature2.ReferencedAnnotations(current);
			
			return (current);
		}

		/// <summary>
		///   Overridable method to load this object.
		/// </summary>
		/// <param name="version">The version this object was saved using.</param>
		/// <param name="integers">A collection of the integers required by this object.</param>
		/// <param name="doubles">A collection of the doubles required by this object.</param>
		/// <param name="strings">A collection of the strings required by this object.</param>
		/// <param name="features">A collection of the features required by this object.</param>
		/// <param name="annotations">A collection of the annotations required by this object.</param>
		/// <param name="relatedobjects">A collection of the related objects required by this object.</param>
		[ComVisible(false)]
		[return:MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			// Any version other than 1, older or newer, is rejected before anything is loaded.
			if ( version != m_version )
				return false;
			if ( !base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) )
				return false;

	// A null relatedobjects skips the loop. A link with no matching entry keeps its current value.
	int countOfSucceeds = 0;
	for ( int loop = 0 ; relatedobjects != null && loop < relatedobjects.Count ; ++loop )
	{
		GdtPersistancePair pair = relatedobjects[loop];
		if ( pair.Name.CompareTo("LineFeature") == 0 )
		{
			++countOfSucceeds;
			// If the stored object is not a GdtAppliedFeature, "as" yields null and the link is
			// cleared.
			SetLineFeature(pair.NamedObject as GdtAppliedFeature);
		}
		else if ( pair.Name.CompareTo("Feature") == 0 )
		{
			++countOfSucceeds;
			SetFeature(pair.NamedObject as GdtAppliedFeature);
		}
		// Stops after two recognized names. A duplicate name also counts, so two "LineFeature"
		// entries can hide a later "Feature".
		if ( 2 <= countOfSucceeds )
			break;
	}

			// Returns true even when neither link was found.
			return true;
		}

		#endregion

		[Description("A string describing the object type")]
		public override string ToString()
		{
			return Module1.ResourceString("IDS_PIERCEPOINT");
		}
		/// <summary>
		///   Releases any resources used by this object.
		/// </summary>
		/// <summary>
		///   Releases the native point with the 408 bytes it was allocated with.
		/// </summary>
		private unsafe void ReleaseNativeObject()
		{
			Module1.ReleaseObject(m_pCGDTPiercePoint, 408UL);
			m_pCGDTPiercePoint = null;
		}
		private void CustomDispose()
		{
			ReleaseNativeObject();
		}
		/// <summary>
		///   Releases any resources used by this object.
		/// </summary>
		/// <param name="disposing">Specifies whether Dispose was called explicitly or whether the Finalizer is disposing of this object.</param>
		[HandleProcessCorruptedStateExceptions]		/// <exclude/>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Base disposal sits in finally so it still runs if releasing the native object
			// throws.
			if ( disposing )
			{
				try
				{
					CustomDispose();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				// The finalizer path releases the native object directly and then always runs
				// base.Dispose(false).
				try
				{
					ReleaseNativeObject();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}
}
