/*
 * Wraps a native vertex point that is allocated at 400 bytes and handed to the simple-point base
 * class, which then works on the same object. Compute passes the optional error queue and command
 * configuration to the native object. The cone whose vertex is the point is kept twice: as a
 * managed reference, which GetConeFeature returns, and as a native pointer set at the same time.
 * Persistence saves that cone under related objects as "ConeFeature" and restores it through
 * SetConeFeature, so both copies stay in step. Dispose releases the native object before the base
 * class is disposed.
 */
using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
	[Guid("ED462322-EAFD-42B5-AC48-E831B865C3AC")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("A vertex point object, constructed at the vertex of a cone."), ComVisible(true), CLSCompliant(true)]
	public partial class GdtVertexPoint : GdtSimplePoint, IConstructPoints, ICloneable, IGdtPersistance
	{
		private static int m_version = 1;
		/// <summary>
		/// Constructor.
		/// </summary>
		public unsafe GdtVertexPoint()
		{
			// If allocating or registering the native point throws, Dispose(true) frees whatever
			// was created before the exception is rethrown.
			try
			{
				m_pCGDTVertexPoint = CGDTVertexPoint.@new(400u);
				SetSimplePoint((IGDTSimplePoint*)m_pCGDTVertexPoint);
			}
			catch
			{
				Dispose(true);
				throw;
			}
		}
		private unsafe CGDTVertexPoint* m_pCGDTVertexPoint;	// pointer to COM interface
		private GdtAppliedFeature m_pGdtAppliedFeature;

		/// <summary>
		/// Computes the actual or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
		{
			// Each pointer stays null when its managed wrapper is missing, and the native Compute
			// then gets null in its place.
			CCommandErrorQueue* queue=null;
			CCommandConfiguration* config=null;
			if(this.m_commandConfiguration!=null)
				config=this.m_commandConfiguration.m_pCCommandConfiguration;
			if(msgs!=null)
				queue=msgs.m_pCCommandErrorQueue;
			bool ret=m_pCGDTVertexPoint->Compute((GDTActualNominal)which,queue,config);
			// Update runs after the native call so the managed collection shows the messages the
			// native code put in the queue.
			if(msgs!=null)
				msgs.Update();
			return ret;
		}

		/// <summary>
		/// Computes the actal or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe bool Compute(GdtActualNominal which)
		{
			CCommandConfiguration* config=null;
			if(this.m_commandConfiguration!=null)
				config=this.m_commandConfiguration.m_pCCommandConfiguration;
			return m_pCGDTVertexPoint->Compute((GDTActualNominal)which,null,config);
		}

		/// <summary>
		/// Sets the cone whose vertex is the point.
		/// </summary>
		[Description("Method to set the cone feature.")]
		public unsafe void SetConeFeature(GdtAppliedFeature feature)
		{
			// The managed reference is stored even when the native pointer is already gone, so
			// GetConeFeature still returns what was last set.
			m_pGdtAppliedFeature = feature;
			if (m_pCGDTVertexPoint != null)
				m_pCGDTVertexPoint->SetConeFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
		}
		/// <summary>
		/// Returns the cone whose vertex is the point.
		/// </summary>
		[Description("Method to get the cone feature.")]
		public GdtAppliedFeature GetConeFeature()
		{
			return m_pGdtAppliedFeature;
		}
		/// <summary>
		/// Method to release features referenced by this object.
		/// </summary>
		[Description("Method to release features referenced by this object.")]
		[ComVisible(false)]
		public override void ReleaseFeatureReferences()
		{
			// Passing null clears the managed reference and the native link together, before the
			// base class drops its own references.
			this.SetConeFeature(null);
			base.ReleaseFeatureReferences();
		}

		#region Persistance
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
			return base.GetIntegers();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			return base.GetDoubles();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			return base.GetFeatures();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			return base.GetAnnotations();
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			var ret = base.GetRelatedObjects();
			// The pair is added even when no cone is set, and then it holds null.
			ret.Add(new GdtPersistancePair("ConeFeature", GetConeFeature()));
			return ret;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// The base collection is filled first, then the cone adds its own referenced features
			// to the same collection.
			current = base.ReferencedFeatures(current);
			if (m_pGdtAppliedFeature != null)
			{
				current = m_pGdtAppliedFeature.ReferencedFeatures(current);
			}
			return current;
		}

		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations(current);
			if (m_pGdtAppliedFeature != null)
			{
				current = m_pGdtAppliedFeature.ReferencedAnnotations(current);
			}
			return current;
		}

		[ComVisible(false)]
		public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
		{
			if (version != m_version)
				return false;

			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				return false;

			int ix = 0;

			// Loading succeeds even when no "ConeFeature" entry is found; the cone is then left as
			// it was.
			if (relatedobjects != null)
			{
				for (int i = 0; i < relatedobjects.Count; i++)
				{
					GdtPersistancePair it = relatedobjects[i];
					if (it.Name.CompareTo("ConeFeature") == 0)
					{
						ix++;
						// An entry whose object is not a GdtAppliedFeature becomes null through
						// the as cast, which clears the cone.
						SetConeFeature(it.NamedObject as GdtAppliedFeature);
					}
					// Only one entry is expected, so the scan stops at the first match.
					if (ix >= 1)
						break;
				}
			}

			return true;
		}
		#endregion

		#region overrides
		/// <summary>
		/// A string describing the object type
		/// </summary>
		[Description("A string describing the object type")]
		public override string ToString()
		{
			return Module1.ResourceString("IDS_VERTEXPOINT");
		}
		#endregion

		#region AddRef/Release 
		/// <summary>
		/// Releases the native vertex point with the 400 bytes it was allocated with; the base
		/// class only drops its copy of the pointer.
		/// </summary>
		private unsafe void _ReleaseICOMObject()
		{
			if (m_pCGDTVertexPoint != null)
			{
				Module1.ReleaseObject(m_pCGDTVertexPoint, 400u);
				// Setting the pointer to null makes a second Dispose skip the release.
				m_pCGDTVertexPoint = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// In both branches the base Dispose sits in finally, so it runs even when
				// releasing the native object throws.
				try
				{
					_ReleaseICOMObject();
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
				_ReleaseICOMObject();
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
