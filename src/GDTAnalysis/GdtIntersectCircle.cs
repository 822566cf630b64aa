using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GDTAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A constructed intersect circle feature object.
	/// </summary>
	[Description("A constructed intersect circle feature object.")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("E54743AF-10B4-43CA-A358-ACB87287EFDF")]
	[CLSCompliant(true)]
	[ComVisible(true)]
	public partial class GdtIntersectCircle : GdtSimpleCircle, IConstructPoints, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// Resulant point should be the second intersection if it exists.
		/// </summary>
		[Description("Resulant point should be the second intersection if it exists.")]
		public unsafe bool SecondAnswerIfValid
		{
			[return: MarshalAs(UnmanagedType.VariantBool)]
			get
			{
				CGDTIntersectCircle*	pCGDTIntersectCircle = m_pCGDTIntersectCircle;
				// A missing native object reads as true, so the default reported before
				// construction or after disposal is "second answer".
				return pCGDTIntersectCircle == null ? true: pCGDTIntersectCircle->GetSecondAnswerIfValid() ? true: false;
			}
			set
			{
				CGDTIntersectCircle*	pCGDTIntersectCircle = m_pCGDTIntersectCircle;
				// Setting the value does nothing when there is no native object.
				if (pCGDTIntersectCircle != null)
					pCGDTIntersectCircle->SetSecondAnswerIfValid(value);
			}
		}

		/// <summary>
		/// Computes the actual or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		/// <param name="which">Nominal or actual.</param>
		/// <param name="msgs">Error messages.</param>
		/// <returns>None zero if successful.</returns>
       	[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe bool Compute(
			GdtActualNominal which, 
			CommandErrorMessageCollection msgs)
		{
			unsafe
			{
				// Either argument may be null; null is passed through to native code in place of
				// an error queue or configuration.
				CCommandErrorQueue*		pCCommandErrorQueue = msgs == null ? null: msgs.m_pCCommandErrorQueue;
				CCommandConfiguration*	pCCommandConfiguration = m_commandConfiguration == null ? null: m_commandConfiguration.m_pCCommandConfiguration;
				// The native pointer is used without a null check, so calling this after disposal,
				// or when allocation returned null, dereferences null.
				bool					flag = m_pCGDTIntersectCircle->Compute((GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);
				// The managed message collection is refreshed from the native queue only after
				// Compute returns.
				if (msgs != null)
					msgs.Update();
				return flag;
			}
		}

		/// <summary>
		/// Computes the actal or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		/// <param name="which">Nominal or actual.</param>
		/// <returns>None zero if successful.</returns>
		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
		[return: MarshalAs(UnmanagedType.VariantBool)]
		public unsafe bool Compute(GdtActualNominal which)
		{
			unsafe
			{
				CCommandConfiguration*	pCCommandConfiguration = m_commandConfiguration == null ? null: m_commandConfiguration.m_pCCommandConfiguration;
				return m_pCGDTIntersectCircle->Compute((GDTActualNominal)which, null, pCCommandConfiguration);
			}
		}

		/// <summary>
		/// Method to release features referenced by this object.
		/// </summary>
		[Description("Method to release features referenced by this object.")]
		[ComVisible(false)]
		public override void ReleaseFeatureReferences()
		{
			// Both references are cleared before the base releases its own references.
			SetPlaneFeature(null);
			SetIntersectFeature(null);
			base.ReleaseFeatureReferences();
		}

		/// <summary>
		/// Sets the plane feature that is intersected.
		/// </summary>
		[Description("Method to set the plane feature that is intersected.")]
		public unsafe void SetPlaneFeature(GdtFeature feature)
		{
			m_pGdtFeature = feature;
			if (m_pCGDTIntersectCircle != null)
				m_pCGDTIntersectCircle->SetPlaneFeature(Module1.FeaturePointer(feature));
		}

		/// <summary>
		/// Sets the feature that is intersected with the plane.
		/// </summary>
		[Description("Method to set the feature that is intersected with the plane.")]
		public unsafe void SetIntersectFeature(GdtAppliedFeature feature)
		{
			m_pGdtAppliedFeature = feature;
			if (m_pCGDTIntersectCircle != null)
				m_pCGDTIntersectCircle->SetIntersectFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
		}

		/// <summary>
		/// Returns the feature that is intersected with the plane.
		/// </summary>
		[Description("Method to return the feature that is intersected with the plane.")]
		public GdtAppliedFeature GetIntersectFeature()
		{
			return m_pGdtAppliedFeature;
		}

		private static int m_version = 1;

		/// <summary>
		/// Constructor.
		/// </summary>
		public unsafe GdtIntersectCircle()
		{
			try
			{
				unsafe
				{
					// The 480 here and in Delete must stay equal, because they describe the same
					// native block.
					CGDTIntersectCircle*	pMemory = (CGDTIntersectCircle*)Module1.@new(480);
					CGDTIntersectCircle*	pCGDTIntersectCircle = null;
					bool					constructed = false;
					try
					{
						if (pMemory != null)
							pCGDTIntersectCircle = pMemory->Construct();
						constructed = true;
					}
					finally
					{
						if (!constructed)
							Module1.delete(pMemory, 480);
					}
					m_pCGDTIntersectCircle = pCGDTIntersectCircle;
					this.SetSimpleCircle((IGDTSimpleCircle*)pCGDTIntersectCircle); 
				}
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Return the version number of the data associated with this object.
		/// </summary>
		[ComVisible(false)]
		public override int GetVersion()
		{
			return m_version;
		}

		/// <summary>
		/// Return and list of managed string values that are to be persisted.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetStrings()
		{
			GdtPersistancePairCollection	Strings;

			Strings = base.GetStrings();

			return Strings;
		}

		/// <summary>
		/// Return and list of managed integer values that are to be persisted.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetIntegers()
		{
			GdtPersistancePairCollection	Integers;

			Integers = base.GetIntegers();

			// Saved as 1 or 0 under "SecondAnswerIfValid", and read back the same way in
			// LoadObject.
			ValueType	vt_SecondAnswer = this.SecondAnswerIfValid ? 1 : 0;
			Integers.Add(new GdtPersistancePair("SecondAnswerIfValid", vt_SecondAnswer));

			return Integers;
		}

		/// <summary>
		/// Return and list of managed double values that are to be persisted.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection	Doubles;

			Doubles = base.GetDoubles();

			return Doubles;
		}

		/// <summary>
		/// Return and list of managed feature values that are to be persisted.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetFeatures()
		{
			GdtPersistancePairCollection	Features;

			Features = base.GetFeatures();

			GdtFeature	pGdtFeature = m_pGdtFeature;
			if (pGdtFeature != null)
			{
				// The key is the numeric value of the object's COM IUnknown pointer, so it
				// identifies this instance only within the running process.
				IntPtr ip = Marshal.GetIUnknownForObject(pGdtFeature);
				Features.Add(new GdtPersistancePair(ip.ToString(), pGdtFeature));
				// GetIUnknownForObject adds a reference to the object, and this call releases it,
				// so the key is taken without leaking that reference.
				Marshal.Release(ip);
			}

			return Features;
		}

		/// <summary>
		/// Return and list of managed annotation values that are to be persisted.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetAnnotations()
		{
			GdtPersistancePairCollection	Annotations;

			Annotations = base.GetAnnotations();

			return Annotations;
		}

		/// <summary>
		/// Return and list of managed support class values that are to be persisted.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection	RelatedObjects;

			RelatedObjects = base.GetRelatedObjects();

			// This entry is added even when GetIntersectFeature returns null, so the saved list
			// always contains the key.
			RelatedObjects.Add(new GdtPersistancePair("IntersectFeature", GetIntersectFeature()));

			return RelatedObjects;
		}

		/// <summary>
		/// Return and list of managed feature values that are referenced by
		/// this feature.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			current = base.ReferencedFeatures(current);
                            
			/*	Start With referenced features from base.	*/

			GdtFeature	pGdtFeature = m_pGdtFeature;
			if (pGdtFeature != null)
			{
				// The referenced feature's own dependencies are added before the feature itself.
				current = pGdtFeature.ReferencedFeatures(current);
				IntPtr	ip = Marshal.GetIUnknownForObject(m_pGdtFeature);
				current.Add(new GdtPersistancePair(ip.ToString(), m_pGdtFeature));
				Marshal.Release(ip);
			}

			GdtAppliedFeature	pGdtAppliedFeature = m_pGdtAppliedFeature;
			if (pGdtAppliedFeature != null)
			{
				current = pGdtAppliedFeature.ReferencedFeatures(current);
			}

			return current;
		}

		/// <summary>
		/// Return and list of managed annotation values that are referenced by
		/// this feature.
		/// </summary>
		[ComVisible(false)]
		public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			// Annotations from the base class and the referenced features are reported.
			current = base.ReferencedAnnotations(current);

			GdtFeature	pGdtFeature = m_pGdtFeature;
			if (pGdtFeature != null)
				current = pGdtFeature.ReferencedAnnotations(current);

			GdtAppliedFeature	pGdtAppliedFeature = m_pGdtAppliedFeature;
			if (pGdtAppliedFeature != null)
				current = pGdtAppliedFeature.ReferencedAnnotations(current);

			return current;
		}

		/// <summary>
		/// Construct an object based upon the persisted results.
		/// </summary>
		/// <param name="version">The version of the data.</param>
		/// <param name="integers">A list of integer value pairs.</param>
		/// <param name="doubles">A list of double value pairs.</param>
		/// <param name="strings">A list of string value pairs.</param>
		/// <param name="features">A list of feature objects indexed by a string
		/// key.</param>
		/// <param name="annotations">A list of annotation objects indexed by a
		/// string key.</param>
		/// <param name="relatedobjects">A list of support objects indexed by a
		/// string key.</param>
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
			if (version != m_version)
				return false;

			if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
				return false;

			int	ValueCount = 0 ;

			if (integers != null)
			{
				int	Index = 0;
				while ((Index < integers.Count) && (ValueCount < 1))
				{
					GdtPersistancePair	Pair = integers[Index];
					if (Pair.Name.CompareTo("SecondAnswerIfValid") == 0)
					{
						ValueCount++;
						bool	flag = ((Int32)Pair.NamedObject == 0) ? false: true;
						this.SecondAnswerIfValid						= flag;
					}

					Index++;

					if (ValueCount >= 1)
						break;
				}
			}

			ValueCount = 0;

			if (features != null)
			{
				int	Index = 0;
				// Only the first entry in features is used, whatever its name, because the loop
				// breaks after one entry; a non-GdtFeature object becomes a null plane feature.
				while (Index < features.Count)
				{
					GdtPersistancePair	Pair = features[Index];

					SetPlaneFeature(Pair.NamedObject as GdtFeature);

					Index++;

					if (Index >= 1)
						break;
				}
			}

			ValueCount = 0;

			if (relatedobjects != null)
			{
				int	Index = 0;
				while (Index < relatedobjects.Count)
				{
					GdtPersistancePair	Pair = relatedobjects[Index];

					// Entries with other names are skipped, and scanning ends at the first
					// "IntersectFeature".
					if (Pair.Name.CompareTo("IntersectFeature") == 0)
					{
						ValueCount++;
						this.SetIntersectFeature(Pair.NamedObject as GdtAppliedFeature);
					}

					Index++;
					if (ValueCount >= 1)
						break;
				}
			}

			return true;
		}

		/// <summary>
		/// A string describing the object type
		/// </summary>
		[Description("A string describing the object type")]
		public override string ToString()
		{
			return Module1.ResourceString("IDS_INTERSECTCIRCLE");
		}

        //+++start Dispose support.
		/// <summary>
		/// Releases the native circle with the 480 bytes it was allocated with.
		/// </summary>
		private unsafe void UnmanagedDispose()
		{
			Module1.ReleaseObject(m_pCGDTIntersectCircle, 480);
			m_pCGDTIntersectCircle = null;
		}

		private void ManagedDispose()
		{
			this.UnmanagedDispose();
		}

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose(
                [MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
				try
				{
                	this.ManagedDispose();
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
					this.UnmanagedDispose();
				}
				finally
				{
					base.Dispose(false);
				}
            }
        }
        //---end Dispose support.

		private unsafe CGDTIntersectCircle*	m_pCGDTIntersectCircle;

		private GdtFeature			m_pGdtFeature;
		private GdtAppliedFeature			m_pGdtAppliedFeature;
	}
}
