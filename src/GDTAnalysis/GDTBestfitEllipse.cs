using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;
using MidaVex.GdtAnalysis;


namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A derived data object from GDT_SimpleEllipse<p>
	/// A Constructed Bestfit ellipse is an Ellipse that is determined by performing a best fit process on a set of 
	/// points from features in its SubFeatures collection according to the method specified by its Method property.
	/// </summary>
	/// <remarks>
	/// <para><tt>
	/// Dim gdtbestfitellipse1 As New GdtBestfitEllipse
	/// </tt></para>
	/// </remarks>
	[CLSCompliant(true), ClassInterface(ClassInterfaceType.AutoDual)]
	[Description("A constructed bestfit ellipse object.")]
	[GuidAttribute("109D869C-01DE-4670-AA07-5DADA281E619")]
	[ComVisible(true)]
	public partial class GdtBestfitEllipse : GdtSimpleEllipse, IGdtSubFeatures, IConstructPoints, System.ICloneable, IGdtPersistance
	{
		#region GDTBestfitEllipse Data members and methods...

		/// <summary>
		/// Same native object as the base's simple ellipse pointer, typed for the bestfit calls.
		/// </summary>
		private unsafe global::GDTAnalysis.CGDTBestfitEllipse* m_pCGDTBestfitEllipse;
		private GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection;

		/// <summary>
		/// Must match the version passed to LoadObject, or loading returns false; a separate value
		/// from the base's version.
		/// </summary>
		static private int m_version = 1;

		[ComVisible(true)]
		[GuidAttribute("884463F3-738A-4F6A-8846-D77D673FB831")]
		[Description("The method used to evaluate the feature.")]
		public enum GdtBestfitEllipseEvalTech 
		{
			/// <summary>
			/// Least squares method
			/// </summary>
			LeastSquares = 0,
		}

		/// <summary>
		/// The method used to evaluate the feature.
		/// </summary>
		[Description("The method used to evaluate the feature.")]
		unsafe public GdtBestfitEllipseEvalTech DesiredComputationTechnique
		{
			get
			{
				return (m_pCGDTBestfitEllipse == null)? GdtBestfitEllipseEvalTech.LeastSquares : (GdtBestfitEllipseEvalTech)m_pCGDTBestfitEllipse->DesiredComputationTechnique;
			}
			set
			{
				if (m_pCGDTBestfitEllipse != null)
					m_pCGDTBestfitEllipse->DesiredComputationTechnique = (int)value;
			}
		}

		/// <summary>
		/// The geometry the feature is required to be solved as.
		/// </summary>
		[Description("The geometry the feature is required to be solved as.")]
		unsafe public GdtFeature.GdtFeatureSolvedAs RequiredSolvedAs
		{
			get
			{
				return (m_pCGDTBestfitEllipse == null)? GdtFeature.GdtFeatureSolvedAs.NotSolved : (GdtFeature.GdtFeatureSolvedAs)m_pCGDTBestfitEllipse->RequiredSolvedAs;
			}
			set
			{
				if (m_pCGDTBestfitEllipse != null)
					m_pCGDTBestfitEllipse->RequiredSolvedAs = (int)value;
			}
		}

		/// <summary>
		/// The constructor sets all properties to their default initial values.
		/// </summary>
		unsafe public GdtBestfitEllipse() : base()
		{
			try
			{
				// Size 1128 must match the allocation passed to delete if GetInstance throws; the
				// two numbers must change together.
				global::GDTAnalysis.CGDTBestfitEllipse* pmem = (global::GDTAnalysis.CGDTBestfitEllipse*)Module1.@new(1128);
				global::GDTAnalysis.CGDTBestfitEllipse* pobj;
				try
				{
					// A null allocation yields a null object rather than an exception, so the
					// pointer can stay null after construction.
					pobj = (pmem == null)? null : global::GDTAnalysis.CGDTBestfitEllipse.GetInstance(pmem);
				}
				catch
				{
					// GetInstance failed, so the raw block is freed here because nothing else owns
					// it yet.
					Module1.delete(pmem, 1128);
					throw;
				}
				m_pCGDTBestfitEllipse = pobj;
				// set simple ellipse object...
				SetSimpleEllipse((global::GDTAnalysis.IGDTSimpleEllipse*)m_pCGDTBestfitEllipse);
			}
			catch
			{
				// Any failure, including in SetSimpleEllipse, makes the base release what it holds
				// before the exception propagates.
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Computes the actual or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		unsafe public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
		{
			// A null message collection passes a null queue, and errors are then not collected.
			global::GDTAnalysis.CCommandErrorQueue* pmsgs = (msgs == null)? null : msgs.m_pCCommandErrorQueue;
			global::GDTAnalysis.CCommandConfiguration* pd = (m_commandConfiguration == null)? null : m_commandConfiguration.m_pCCommandConfiguration;
			bool ret = ((global::GDTAnalysis.IGDTBestfitEllipse*)m_pCGDTBestfitEllipse)->Compute((global::GDTAnalysis.GDTActualNominal)which, pmsgs, pd);
			// The managed collection is refreshed from the native queue after the call so it
			// reflects the new messages.
			if (msgs != null)
				msgs.Update();
			return ret;
		} // unsafe public bool Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)

		/// <summary>
		/// Computes the actal or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		unsafe public bool Compute(GdtActualNominal which)
		{
			global::GDTAnalysis.CCommandConfiguration* pd = (m_commandConfiguration == null)? null : m_commandConfiguration.m_pCCommandConfiguration;
			// Passes no error queue, so compute errors are not reported to the caller.
			return ((global::GDTAnalysis.IGDTBestfitEllipse*)m_pCGDTBestfitEllipse)->Compute((global::GDTAnalysis.GDTActualNominal)which, null, pd);
		} // unsafe public bool Compute(GdtActualNominal which)

		/// <summary>
		/// Method to release features referenced by this object.
		/// This method is invoked when releasing object references for subsequent release by reference counting of the referenced objects.
		/// </summary>
		[Description("Method to release features referenced by this object.")]
		[ComVisible(false)]
		public override void ReleaseFeatureReferences () 
		{
			// Subfeatures are released first, before the base drops its own references.
			SetSubFeatures(null);
			base.ReleaseFeatureReferences();
		}

		/// <summary>
		/// Returns the version of feature for persistance of feature instances.
		/// </summary>
		[ComVisible(false)]
		public override int GetVersion () 
		{ 
			return m_version;
		}

		/// <summary>
		/// Returns the strings property of the object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings () 
		{
			return base.GetStrings();
		}

		/// <summary>
		/// Returns the integers property of the object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers () 
		{
			// Get the base properties from base class...
			GdtPersistancePairCollection integers = base.GetIntegers();

			// Add object specific integers...
			integers.Add(new GdtPersistancePair("EvalTech", (int)DesiredComputationTechnique));
			// Saved as ints; LoadObject casts them back to the enums, so enum values must stay
			// stable.
			integers.Add(new GdtPersistancePair("RequiredSolvedAs", (int)RequiredSolvedAs));

			return integers;
		}

		/// <summary>
		/// Returns the doubles property of the object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles () 
		{
			// Get the base properties from base class...
			GdtPersistancePairCollection doubles = base.GetDoubles();

			return doubles;
		}

		/// <summary>
		/// Returns the features property of the object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures () 
		{
			// Get the base properties from base class...
			GdtPersistancePairCollection features = base.GetFeatures();

			return features;
		}

		/// <summary>
		/// Returns the annotations property of the object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations () 
		{
			// Get the base properties from base class...
			GdtPersistancePairCollection annotations = base.GetAnnotations();

			return annotations;
		}

		/// <summary>
		/// Returns the related objects property of the object.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects () 
		{
			// Get the base properties from base class...
			GdtPersistancePairCollection relatedobjects = base.GetRelatedObjects();

			// Add object specific related objects...
			relatedobjects.Add(new GdtPersistancePair("SubFeatures", GetSubFeatures()));

			return relatedobjects;
		}

		/// <summary>
		/// Called to accumulate a list of referenced GDT_Features
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current) 
		{
			current = base.ReferencedFeatures(current);
			GdtAppliedFeatureCollection features = GetSubFeatures();

			// Subfeatures may be unset; then only the base references are collected.
			if (features != null)
				current = features.ReferencedFeatures(current);
			return current;
		}

		/// <summary>
		/// Called to accumulate a list of referenced GDT_Annotations
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current) 
		{
			current = base.ReferencedAnnotations(current);
			GdtAppliedFeatureCollection features = GetSubFeatures();

			if (features != null)
				current = features.ReferencedAnnotations(current);
			return current;
		}

		/// <summary>
		/// Load the entire object...
		/// </summary>
		[ComVisible(false)]
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool LoadObject (System.Int32 version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, 
			GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, 
			GdtPersistancePairCollection relatedobjects) 
		{
			// Must be correct version...
			if (version != m_version)
				return false;

			// First do base class load...
			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				return false;

			// Load integers...
			int found = 0;
			// A null collection is treated as empty, and missing names leave their properties
			// unchanged.
			for (int i=0;integers!=null && i<integers.Count; ++i)
			{
				GdtPersistancePair pair = integers[i];

				if (pair.Name.CompareTo("EvalTech") == 0)
				{
					++found;
					// Stored values are cast back without a range check, so any saved integer is
					// accepted.
					DesiredComputationTechnique = (GdtBestfitEllipseEvalTech)(int)pair.NamedObject;
				}
				else if (pair.Name.CompareTo("RequiredSolvedAs") == 0)
				{
					++found;
					this.RequiredSolvedAs = (GdtFeatureSolvedAs)(int)pair.NamedObject;
				}
				else
					continue;
				// Stops once both names have been found; a later duplicate entry is then ignored.
				if (found >= 2)	// we've loaded them all crap out loop...
					break;
			}

			// load related objects...
			found = 0;
			// Only the first "SubFeatures" entry is applied; a value that is not a collection sets
			// subfeatures to null.
			for (int i=0;relatedobjects!=null && i<relatedobjects.Count; ++i)
			{
				GdtPersistancePair pair = relatedobjects[i];

				if (pair.Name.CompareTo("SubFeatures") == 0)
				{
					++found;
					SetSubFeatures(pair.NamedObject as GdtAppliedFeatureCollection);
				}
				else
					continue;
				if (found >= 1)	// we've loaded them all crap out loop...
					break;
			}

			// Success...
			return true;
		} // public override bool LoadObject ()

		/// <summary>
		/// A string describing the object type
		/// </summary>
		[Description("A string describing the object type")]
		public override string ToString () 
		{
			// Type name comes from a resource, so it follows the resource language.
			return Module1.ResourceString("IDS_BESTFITELLIPSE");
		}

		private void DisposeManaged ()
		{
			Free();
		}

		/// <summary>
		/// Releases the native bestfit ellipse with the 1128 bytes it was allocated with.
		/// </summary>
		unsafe private void Free ()
		{
			if (m_pCGDTBestfitEllipse != null)
			{
				Module1.ReleaseObject(m_pCGDTBestfitEllipse, 1128);
				m_pCGDTBestfitEllipse = null;
			}
		}

		/// <summary>
		/// Release all referenced, unmanaged objects
		/// </summary>
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose ([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					// Dispose all unmanaged, referenced objects
					DisposeManaged();
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else // disposing
			{
				try
				{
					// Releases the native object; the base dispose still runs in finally.
					Free();
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
		} // protected override void Dispose (bool disposing)

		#endregion

	} // public class GdtBestfitEllipse : GdtSimpleEllipse, IGdtSubFeatures, IConstructPoints, System.ICloneable, IGdtPersistance

} // namespace MidaVex.GdtAnalysis
