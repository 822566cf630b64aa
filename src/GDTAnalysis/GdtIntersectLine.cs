using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GDTAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
	/// <summary>
	/// A constructed intersect line object.
	/// </summary>
	[Description("A constructed intersect line object.")]
	[ClassInterface(ClassInterfaceType.AutoDual)]
	[Guid("37B19E92-1671-47DF-9768-DB43E07DC449")]
	[CLSCompliant(true)]
	[ComVisible(true)]
	public partial class GdtIntersectLine : GdtSimpleLine, IConstructPoints, ICloneable, IGdtPersistance
	{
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
				CCommandErrorQueue*		pCCommandErrorQueue = msgs == null ? null: msgs.m_pCCommandErrorQueue;
				CCommandConfiguration*	pCCommandConfiguration = m_commandConfiguration == null ? null: m_commandConfiguration.m_pCCommandConfiguration;
				bool					flag = m_pCGDTIntersectLine->Compute((GDTActualNominal)which, pCCommandErrorQueue, pCCommandConfiguration);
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
				return m_pCGDTIntersectLine->Compute((GDTActualNominal)which, null, pCCommandConfiguration);
			}
		}

		/// <summary>
		/// Method to release features referenced by this object.
		/// </summary>
		[Description("Method to release features referenced by this object.")]
		[ComVisible(false)]
		public override void ReleaseFeatureReferences()
		{
			// Both plane references are cleared before the base releases its own references.
			SetPlaneFeature1(null);
			SetPlaneFeature2(null);
			base.ReleaseFeatureReferences();
		}

		/// <summary>
		/// The nominal length of the feature.
		/// </summary>
		[Description("The nominal length of the feature.")]
		public unsafe double NomLength
		{
			get
			{
				return m_pCGDTIntersectLine != null ? m_pCGDTIntersectLine->NomLength : 0.0;
			}
			set
			{
				if (m_pCGDTIntersectLine != null)
					m_pCGDTIntersectLine->NomLength = value;
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
			}
		}

		[Description("Returns the nominal origin.")]
		public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
		{
			double[] v = m_pCGDTIntersectLine != null ? m_pCGDTIntersectLine->NomOrigin : new double[3];
			return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
		}

		[Description("Sets the nominal origin.")]
		public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
		{
			if (m_pCGDTIntersectLine != null)
				m_pCGDTIntersectLine->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
		}

		[Description("Returns the nominal direction.")]
		public unsafe MidaVex.Geometry.GeoUnitVector GetNomNormal()
		{
			double[] v = m_pCGDTIntersectLine != null ? m_pCGDTIntersectLine->NomNormal : new double[3];
			return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
		}

		[Description("Sets the nominal direction.")]
		public unsafe void SetNomNormal(MidaVex.Geometry.GeoUnitVector value)
		{
			if (m_pCGDTIntersectLine != null)
				m_pCGDTIntersectLine->NomNormal = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
		}

		/// <summary>
		/// Sets the first plane feature of the intersection.
		/// </summary>
		[Description("Method to set the first plane feature of the intersection.")]
		public unsafe void SetPlaneFeature1(GdtAppliedFeature feature)
		{
			m_pGdtAppliedFeature1 = feature;
			if (m_pCGDTIntersectLine != null)
				m_pCGDTIntersectLine->SetPlaneFeature1(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
		}

		/// <summary>
		/// Returns the first plane feature of the intersection.
		/// </summary>
		[Description("Method to return the first plane feature of the intersection.")]
		public GdtAppliedFeature GetPlaneFeature1()
		{
			return m_pGdtAppliedFeature1;
		}

		/// <summary>
		/// Sets the second plane feature of the intersection.
		/// </summary>
		[Description("Method to set the second plane feature of the intersection.")]
		public unsafe void SetPlaneFeature2(GdtAppliedFeature feature)
		{
			m_pGdtAppliedFeature2 = feature;
			if (m_pCGDTIntersectLine != null)
				m_pCGDTIntersectLine->SetPlaneFeature2(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
		}

		/// <summary>
		/// Returns the second plane feature of the intersection.
		/// </summary>
		[Description("Method to return the second plane feature of the intersection.")]
		public GdtAppliedFeature GetPlaneFeature2()
		{
			return m_pGdtAppliedFeature2;
		}

		private static int m_version = 1;

		/// <summary>
		/// Constructor.
		/// </summary>
		public unsafe GdtIntersectLine()
		{
			try
			{
				unsafe
				{
					// The 560 here and in Delete must stay equal, because they describe the same
					// native block.
					CGDTIntersectLine*	pMemory = (CGDTIntersectLine*)Module1.@new(560);
					CGDTIntersectLine*	pCGDTIntersectLine = null;
					bool				constructed = false;
					try
					{
						if (pMemory != null)
							pCGDTIntersectLine = pMemory->Construct();
						constructed = true;
					}
					finally
					{
						if (!constructed)
							Module1.delete(pMemory, 560);
					}
					m_pCGDTIntersectLine = pCGDTIntersectLine;
					SetSimpleLine((IGDTSimpleLine*)pCGDTIntersectLine); 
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

			// The double is boxed as a double, which is what the (double) unbox in LoadObject
			// requires.
			ValueType	vt_NomLength = NomLength;
			Doubles.Add(new GdtPersistancePair("NomLength", vt_NomLength));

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

			RelatedObjects.Add(new GdtPersistancePair("NomOrigin", GetNomOrigin()));
			RelatedObjects.Add(new GdtPersistancePair("NomNormal", GetNomNormal()));

			// The plane features are saved as related objects rather than as features, so
			// LoadObject restores them from relatedobjects by these names.
			RelatedObjects.Add(new GdtPersistancePair("PlaneFeature1", GetPlaneFeature1()));
			RelatedObjects.Add(new GdtPersistancePair("PlaneFeature2", GetPlaneFeature2()));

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

			GdtAppliedFeature	pGdtAppliedFeature1 = m_pGdtAppliedFeature1;
			if (pGdtAppliedFeature1 != null)
			{
				current = pGdtAppliedFeature1.ReferencedFeatures(current);
			}

			GdtAppliedFeature	pGdtAppliedFeature2 = m_pGdtAppliedFeature2;
			if (pGdtAppliedFeature2 != null)
			{
				current = pGdtAppliedFeature2.ReferencedFeatures(current);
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
			current = base.ReferencedAnnotations(current);
                            
			GdtAppliedFeature	pGdtAppliedFeature1 = m_pGdtAppliedFeature1;
			if (pGdtAppliedFeature1 != null)
			{
				current = pGdtAppliedFeature1.ReferencedAnnotations(current);
			}

			GdtAppliedFeature	pGdtAppliedFeature2 = m_pGdtAppliedFeature2;
			if (pGdtAppliedFeature2 != null)
			{
				current = pGdtAppliedFeature2.ReferencedAnnotations(current);
			}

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

			if (doubles != null)
			{
				int	Index = 0;
				while ((Index < doubles.Count) && (ValueCount < 1))
				{
					GdtPersistancePair	Pair = doubles[Index];
					if (Pair.Name.CompareTo("NomLength") == 0)
					{
						ValueCount++;
						// The unbox throws if the stored object is not exactly a boxed double.
						this.NomLength						= (double)Pair.NamedObject;
					}

					Index++;

					if (ValueCount >= 1)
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

					if (Pair.Name.CompareTo("NomOrigin") == 0)
					{
						ValueCount++;
						// A value of the wrong type becomes null through "as" and is passed to the
						// setter as null.
						this.SetNomOrigin(Pair.NamedObject as GeoPoint);
					}
					else if (Pair.Name.CompareTo("NomNormal") == 0)
					{
						ValueCount++;
						this.SetNomNormal(Pair.NamedObject as GeoUnitVector);
					}
					else if (Pair.Name.CompareTo("PlaneFeature1") == 0)
					{
						ValueCount++;
						this.SetPlaneFeature1(Pair.NamedObject as GdtAppliedFeature);
					}
					else if (Pair.Name.CompareTo("PlaneFeature2") == 0)
					{
						ValueCount++;
						this.SetPlaneFeature2(Pair.NamedObject as GdtAppliedFeature);
					}

					Index++;
					// Scanning stops after four matches; a key that appears twice counts toward
					// the four and its last value wins.
					if (ValueCount >= 4)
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
			return Module1.ResourceString("IDS_INTERSECTLINE");
		}

        //+++start Dispose support.
		/// <summary>
		/// Releases the native line with the 560 bytes it was allocated with.
		/// </summary>
		private unsafe void UnmanagedDispose()
		{
			Module1.ReleaseObject(m_pCGDTIntersectLine, 560);
			m_pCGDTIntersectLine = null;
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

		private unsafe CGDTIntersectLine*	m_pCGDTIntersectLine;

		private GdtAppliedFeature			m_pGdtAppliedFeature1;
		private GdtAppliedFeature			m_pGdtAppliedFeature2;
	}
}
