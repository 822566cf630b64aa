using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using MidaVex.Geometry;
using System.Runtime.ExceptionServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// This is a constructed perpendicular plane feature object.
	/// </summary>
	/// <remarks>
	/// <para>
	///		The <see cref="GdtPerpendicularPlane"/> object creates a geometric plane which is perpendicular to a given
	///		<see cref="GdtLine"/> and passes through a given <see cref="GdtPoint"/> thus creating a perpendicular
	///		constructed <see cref="GdtPlane"/>.  The plane also lies parallel to the line.
	/// </para>
	/// <para>
	///		<see cref="GdtPerpendicularPlane"/> also uses standard constructed plane properties for nominal
	///		origin, nominal longitude and nominal normal.  Nominal origin always points to the
	///		midpoint of the feature region tolerance bounds.  With a <see cref="GdtPerpendicularPlane"/>
	///		object this is the point that the plane passes through.  The nominal longitude and nominal normal are recomputed
	///		with the nominal value of the associated <see cref="GdtLine"/>, so that the plane lies parallel to the line and the values are not directly
	///		accessible.
	/// </para>
	/// </remarks>
	[ComVisible(true)]
	[CLSCompliant(true)]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("2EACBBB5-07DB-4119-A305-506A2EB1E42B")]
	[Description("A constructed perpendicular plane feature object.")]
	public partial class GdtPerpendicularPlane : GdtSimplePlane, IConstructPoints, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// LoadObject rejects any other number, so data saved under a different value will not
		/// load.
		/// </summary>
		static private int m_version = 1;

		private unsafe CGDTPerpendicularPlane* m_pCGDTPerpendicularPlane;
		private GdtAppliedFeature m_pGdtAppliedFeature1;
		private GdtAppliedFeature m_pGdtAppliedFeature2;

		#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		public unsafe GdtPerpendicularPlane() : base()
		#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
		{
			// If anything after allocation throws, the outer finally runs base.Dispose(true) so
			// the base part does not stay half-built.
			bool constructed = false;
			try
			{
				// The 544-byte native block is later handed to the native plane; the same size is
				// given to delete if setup fails before ownership passes.
				CGDTPerpendicularPlane* pCObject = (CGDTPerpendicularPlane*) Module1.@new(544UL);
				CGDTPerpendicularPlane* pPlane = null;
				bool initialized = false;
				try
				{
					if (pCObject != null)
						pPlane = Module1.PutUnmanagedPerpendicularPlane(pCObject);
					// Set only after PutUnmanagedPerpendicularPlane returns, so the finally below
					// frees the raw block only when that call threw.
					initialized = true;
				}
				finally
				{
					if (!initialized)
						Module1.delete(pCObject, 544UL);
				}

				m_pCGDTPerpendicularPlane = pPlane;
				// The base class works on the same native object through its IGDTSimplePlane view,
				// so both fields point at one instance.
				SetSimplePlane((IGDTSimplePlane*)pPlane);
				constructed = true;
			}
			finally
			{
				if (!constructed)
					base.Dispose(true);
			}
		}

		#region public methods

		/// <summary>
		/// Computes the actual or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		/// <remarks>
		/// <para><b>See also</b></para>
		/// <list type="bullet">
		/// <item><description><see cref="Analyze.AnalyzePartResults"/></description></item>
		/// <item><description><see cref="Application.Evaluate(GdtActualNominal,AnnotationCollection,FeatureCollection,AuditErrorCollection)"/></description></item>
		/// </list>
		/// </remarks>
		/// <param name="which">Whether actual or nominal is to be calculated.</param>
		/// <param name="msgs">Error messages returned from command.  If <c>null</c> then no error messages.</param>
		/// <returns>Success or failure.</returns>
		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
			#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
		{
			CCommandErrorQueue* pMsgs = null;
			CCommandConfiguration* pConfig;
			// The configuration is read once into a local; when there is none, the native call
			// gets a null configuration.
			CommandConfiguration temp = m_commandConfiguration;
			if (temp != null)
				pConfig = temp.m_pCCommandConfiguration;
			else
				pConfig = null;
			if (msgs != null)
				pMsgs = msgs.m_pCCommandErrorQueue;
			bool bRet = m_pCGDTPerpendicularPlane->Compute((GDTActualNominal)which, pMsgs, pConfig);
			// Copies the errors the native call queued into the managed collection.
			if (msgs!=null)
				msgs.Update();
			return (bRet);
		}

		/// <summary>
		/// Computes the actal or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		/// <remarks>
		/// <para><b>See also</b></para>
		/// <list type="bullet">
		/// <item><description><see cref="Analyze.AnalyzePartResults"/></description></item>
		/// <item><description><see cref="Application.Evaluate(GdtActualNominal,AnnotationCollection,FeatureCollection,AuditErrorCollection)"/></description></item>
		/// </list>
		/// </remarks>
		/// <param name="which">Whether actual or nominal is to be calculated.</param>
		/// <returns>Success or failure.</returns>
		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
		public unsafe bool Compute(GdtActualNominal which)
			#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
		{
			CCommandConfiguration* pConfig;
			CommandConfiguration temp = m_commandConfiguration;
			if (temp != null)
				pConfig = temp.m_pCCommandConfiguration;
			else
				pConfig = null;
			// No error queue is passed, so errors from this call are not reported to the caller.
			return (m_pCGDTPerpendicularPlane->Compute((GDTActualNominal)which,null, pConfig));
		}
		#endregion public methods

		#region IGdtPersistance members

		/// <summary>
		/// The nominal length of the feature.
		/// </summary>
		[Description("The nominal length of the feature.")]
		public unsafe double NomLength
		{
			get
			{
				return m_pCGDTPerpendicularPlane != null ? m_pCGDTPerpendicularPlane->NomLength : 0.0;
			}
			set
			{
				if (m_pCGDTPerpendicularPlane != null)
					m_pCGDTPerpendicularPlane->NomLength = value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
			}
		}

		/// <summary>
		/// The nominal width of the feature.
		/// </summary>
		[Description("The nominal width of the feature.")]
		public unsafe double NomWidth
		{
			get
			{
				return m_pCGDTPerpendicularPlane != null ? m_pCGDTPerpendicularPlane->NomWidth : 0.0;
			}
			set
			{
				if (m_pCGDTPerpendicularPlane != null)
					m_pCGDTPerpendicularPlane->NomWidth = value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
			}
		}

		/// <summary>
		/// Sets the line feature the plane is perpendicular to.
		/// </summary>
		/// <param name="feature">The applied feature, or <c>null</c> to clear it.</param>
		[Description("Method to set the line feature the plane is perpendicular to.")]
		public unsafe void SetLineFeature(GdtAppliedFeature feature)
		{
			m_pGdtAppliedFeature1 = feature;
			if (m_pCGDTPerpendicularPlane != null)
				m_pCGDTPerpendicularPlane->SetLineFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
		}

		/// <summary>
		/// Returns the line feature the plane is perpendicular to.
		/// </summary>
		/// <returns>The applied feature, or <c>null</c>.</returns>
		[Description("Method to return the line feature the plane is perpendicular to.")]
		public GdtAppliedFeature GetLineFeature()
		{
			return m_pGdtAppliedFeature1;
		}

		/// <summary>
		/// Sets the point feature the plane passes through.
		/// </summary>
		/// <param name="feature">The applied feature, or <c>null</c> to clear it.</param>
		[Description("Method to set the point feature the plane passes through.")]
		public unsafe void SetPointFeature(GdtAppliedFeature feature)
		{
			m_pGdtAppliedFeature2 = feature;
			if (m_pCGDTPerpendicularPlane != null)
				m_pCGDTPerpendicularPlane->SetPointFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
		}

		/// <summary>
		/// Returns the point feature the plane passes through.
		/// </summary>
		/// <returns>The applied feature, or <c>null</c>.</returns>
		[Description("Method to return the point feature the plane passes through.")]
		public GdtAppliedFeature GetPointFeature()
		{
			return m_pGdtAppliedFeature2;
		}

		/// <summary>
		/// Method to release features referenced by this object.
		/// </summary>
		[ComVisible(false)]
		[Description("Method to release features referenced by this object.")]
		public override void ReleaseFeatureReferences()
		{
			// Clears the line and point links before the base releases its own references.
			SetLineFeature(null);
			SetPointFeature(null);
			base.ReleaseFeatureReferences();
		}

		/// <summary>
		/// Returns the persistance version.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override int GetVersion()
		{
			return (m_version);
		}

		/// <summary>
		/// Persist strings found in this object.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			GdtPersistancePairCollection coll = base.GetStrings();
			return coll;
		}

		/// <summary>
		/// Persist integers.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection coll = base.GetIntegers();
			return coll;
		}

		/// <summary>
		/// Persist doubles.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection coll = base.GetDoubles();

			// These names must match the ones LoadObject looks for, or the values are not
			// restored.
			coll.Add(new GdtPersistancePair("NomLength", NomLength));
			coll.Add(new GdtPersistancePair("NomWidth", NomWidth));
			return coll;
		}

		/// <summary>
		/// Persist features.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			GdtPersistancePairCollection coll = base.GetFeatures();
			return coll;
		}

		/// <summary>
		/// Persist annotations.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			GdtPersistancePairCollection coll = base.GetAnnotations();
			return coll;
		}

		/// <summary>
		/// Persist related objects.
		/// </summary>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection coll = base.GetRelatedObjects();

			coll.Add(new GdtPersistancePair("NomOrigin", GetNomOrigin()));
			coll.Add(new GdtPersistancePair("NomLongitude", GetNomLongitude()));
			// The linked line and point features are saved by name; LoadObject restores them
			// through SetLineFeature and SetPointFeature.
			coll.Add(new GdtPersistancePair("LineFeature", GetLineFeature()));
			coll.Add(new GdtPersistancePair("PointFeature", GetPointFeature()));
			return coll;
		}

		/// <summary>
		/// Returns a collection of features referenced by this object.
		/// </summary>
		/// <param name="current"></param>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// The collection is passed along from the base, then the line, then the point feature;
			// a null link is skipped.
			current = base.ReferencedFeatures(current);
			GdtAppliedFeature gdtFeature = m_pGdtAppliedFeature1;
			if (gdtFeature!=null)
				current = gdtFeature.ReferencedFeatures(current);
			gdtFeature = m_pGdtAppliedFeature2;
			if (gdtFeature!=null)
				current = gdtFeature.ReferencedFeatures(current);
			return (current);
		}

		/// <summary>
		/// Returns a collection of annotations referenced by this object.
		/// </summary>
		/// <param name="current"></param>
		/// <returns></returns>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations(current);
			GdtAppliedFeature gdtFeature = m_pGdtAppliedFeature1;
			if (gdtFeature!=null)
				current = gdtFeature.ReferencedAnnotations(current);
			gdtFeature = m_pGdtAppliedFeature2;
			if (gdtFeature!=null)
				current = gdtFeature.ReferencedAnnotations(current);
			return (current);
		}

		/// <summary>
		/// Load this object.
		/// </summary>
		/// <param name="version"></param>
		/// <param name="integers"></param>
		/// <param name="doubles"></param>
		/// <param name="strings"></param>
		/// <param name="features"></param>
		/// <param name="annotations"></param>
		/// <param name="relatedobjects"></param>
		/// <returns></returns>
		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject(int version,
			GdtPersistancePairCollection integers,
			GdtPersistancePairCollection doubles,
			GdtPersistancePairCollection strings,
			GdtPersistancePairCollection features,
			GdtPersistancePairCollection annotations,
			GdtPersistancePairCollection relatedobjects)
		{
			// Only the current persistence version loads; any other version returns false before
			// anything is read.
			if (version != m_version)
				return false;
			// The base state loads first; if it fails, none of this plane's values are applied.
			if (!base.LoadObject(version,integers,doubles,strings,features,annotations,relatedobjects))
				return false;

			int cntr = 0;
			int c;
			GdtPersistancePair curr;
			// A null collection skips the loop. Missing names leave the current values unchanged.
			for (c=0;doubles!=null && c<doubles.Count;++c)
			{
				curr = doubles[c];
				if (curr.Name.CompareTo("NomLength")==0)
				{
					++cntr;
					// The cast throws if the stored value is not a boxed double.
					NomLength = (double) curr.NamedObject;
				}
				else if (curr.Name.CompareTo("NomWidth")==0)
				{
					++cntr;
					NomWidth = (double) curr.NamedObject;
				}
				// Every match counts toward this stop, including a repeated name, so the scan can
				// end before the second name is read.
				if (cntr>=2)
					break;
			}

			// The counter restarts so the related-object scan gets its own limit of four matches.
			cntr = 0;
			for (c=0;relatedobjects!=null && c<relatedobjects.Count;++c)
			{
				curr = relatedobjects[c];
				if (curr.Name.CompareTo("NomOrigin")==0)
				{
					++cntr;
					// A value of the wrong type becomes null through "as" and is passed to the
					// setter as null.
					this.SetNomOrigin(curr.NamedObject as GeoPoint);
				}
				else if (curr.Name.CompareTo("NomLongitude")==0)
				{
					++cntr;
					this.SetNomLongitude(curr.NamedObject as GeoUnitVector);
				}
				else if (curr.Name.CompareTo("LineFeature")==0)
				{
					++cntr;
					this.SetLineFeature(curr.NamedObject as GdtAppliedFeature);
				}
				else if (curr.Name.CompareTo("PointFeature")==0)
				{
					++cntr;
					this.SetPointFeature(curr.NamedObject as GdtAppliedFeature);
				}
				if (cntr>=4)
					break;
			}
			return true;
		}
		#endregion IGdtPersistance members

		#region object overrides
		/// <summary>
		/// A string describing the object type
		/// </summary>
		[Description("A string describing the object type")]
		public override string ToString()
		{
			// The type name comes from the resource table, so its text follows the resources in
			// use.
			return (Module1.ResourceString("IDS_PERPENDICULARPLANE"));
		}
		#endregion object overrides

		/// <summary>
		/// Releases the native plane with the 544 bytes it was allocated with.
		/// </summary>
		private unsafe void MyRealFinalize()
		{
			Module1.ReleaseObject(m_pCGDTPerpendicularPlane, 544UL);
			m_pCGDTPerpendicularPlane = null;
		}

		private void MyRealDispose()
		{
			this.MyRealFinalize();
		}

		#region IDisposable Members

		/// <summary>
		/// Lets this method handle corrupted-state exceptions from the native release, so the
		/// finally blocks still run base.Dispose.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			// Both branches end in base.Dispose, even when releasing the native plane throws.
			if (disposing)
			{
				try
				{
					this.MyRealDispose();
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				try
				{
					this.MyRealFinalize();
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
		}

		#endregion
	}
}
