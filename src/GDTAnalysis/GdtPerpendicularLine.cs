/*
 * Wraps a native perpendicular line for managed and COM callers. The line is built from a line
 * feature it is perpendicular to and a point feature it passes through. The feature setters store
 * the managed reference and pass its native pointer to the native object. The getters return only
 * the stored managed reference, so each setter keeps both sides in step. Nominal length, origin
 * and direction are read and written straight through to the native object, and their setters
 * raise OnNominalModified. Compute runs the native computation. Persistence saves NomLength as a
 * double and saves the origin, normal and both features as related objects, which LoadObject
 * restores by name.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using MidaVex.Geometry;
using System.ComponentModel;

using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A constructed perpendicular line feature object.
    /// </summary>
	[Description("A constructed perpendicular line feature object."), ClassInterface( ClassInterfaceType.AutoDual),
	   ComVisible(true), Guid("869867E7-A20E-48E3-9B11-BB9E84A69CA2"), CLSCompliant(true)]
	public partial class GdtPerpendicularLine : GdtSimpleLine, IConstructPoints, ICloneable, IGdtPersistance
	{
		/// <summary>
		/// Static and shared by all instances. LoadObject rejects data saved under any other
		/// number.
		/// </summary>
		private static int m_version = 1;

		[NonSerialized]
		unsafe private CGDTPerpendicularLine * m_pCGDTPerpendicularLine;

		// sub features
		private GdtAppliedFeature m_pGdtAppliedFeature1;
		/// <summary>
		/// Holds the point feature, set by SetPointFeature. The field above holds the line feature,
		/// set by SetLineFeature.
		/// </summary>
		private GdtAppliedFeature m_pGdtAppliedFeature2;

		unsafe public GdtPerpendicularLine()
			: base()
		{
			// If allocation or SetSimpleLine throws, the base is disposed before the exception is
			// rethrown.
			try
			{
				m_pCGDTPerpendicularLine = CGDTPerpendicularLine.@new();
				// Cast to the simple line interface so that the base class works on the same
				// native object.
				SetSimpleLine((IGDTSimpleLine *)m_pCGDTPerpendicularLine);
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Computes the actual or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		[Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
		unsafe public Boolean Compute(GdtActualNominal which, CommandErrorMessageCollection msgs)
		{
			// A null configuration or a null message collection is passed to the native call as a
			// null pointer.
			CCommandErrorQueue * cmsgs;
			CCommandConfiguration *cc;
			CommandConfiguration cfg = this.m_commandConfiguration;
			if( cfg != null )
				cc = cfg.m_pCCommandConfiguration;
			else
				cc = null;
			if ( msgs != null )
				cmsgs = msgs.m_pCCommandErrorQueue;
			else
				cmsgs = null;
			// The managed enum is cast to the native one by number, so the two enums must keep
			// matching values.
			Boolean retval = this.m_pCGDTPerpendicularLine->Compute(( GDTActualNominal )which, cmsgs, cc );
			// Update runs only after the native call returns, once any messages for this run have
			// been queued.
			if ( msgs != null ) 
				msgs.Update();
			return retval;
		}

		/// <summary>
		/// Computes the actual or nominal rendition of feature (Evaluate computes actual).
		/// </summary>
		[Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
		unsafe public Boolean Compute(GdtActualNominal which )
		{
			// This overload passes a null error queue, so the caller sees only the returned
			// Boolean.
			CCommandConfiguration *cc;
			CommandConfiguration cfg = this.m_commandConfiguration;
			if( cfg != null )
				cc = cfg.m_pCCommandConfiguration;
			else
				cc = null;
			return this.m_pCGDTPerpendicularLine->Compute(( GDTActualNominal )which, null, cc);
		}

		/// <summary>
		/// The nominal length of the feature.
		/// </summary>
		[Description("The nominal length of the feature.")]
		public unsafe double NomLength
		{
			get
			{
				// Once the native line is released, the getter returns 0.0 and the setter stores
				// nothing. The event is still raised in that case.
				return m_pCGDTPerpendicularLine != null ? m_pCGDTPerpendicularLine->NomLength : 0.0;
			}
			set
			{
				if (m_pCGDTPerpendicularLine != null)
					m_pCGDTPerpendicularLine->NomLength = value;
				// A length change is reported as FeatureBoundary, while origin and direction
				// changes are reported as FeatureGeometric.
				raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureBoundary));
			}
		}

		[Description("Returns the nominal origin.")]
		public unsafe MidaVex.Geometry.GeoPoint GetNomOrigin()
		{
			// A released native line yields the point (0, 0, 0). Each call builds a new GeoPoint
			// from the three components.
			double[] v = m_pCGDTPerpendicularLine != null ? m_pCGDTPerpendicularLine->NomOrigin : new double[3];
			return new MidaVex.Geometry.GeoPoint(v[0], v[1], v[2]);
		}

		[Description("Sets the nominal origin.")]
		public unsafe void SetNomOrigin(MidaVex.Geometry.GeoPoint value)
		{
			// A null value is stored as the zero vector {0, 0, 0}.
			if (m_pCGDTPerpendicularLine != null)
				m_pCGDTPerpendicularLine->NomOrigin = value != null ? new double[] { value.X, value.Y, value.Z } : new double[3];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
		}

		[Description("Returns the nominal direction.")]
		public unsafe MidaVex.Geometry.GeoUnitVector GetNomNormal()
		{
			// A released native line yields the components (0, 0, 0).
			double[] v = m_pCGDTPerpendicularLine != null ? m_pCGDTPerpendicularLine->NomNormal : new double[3];
			return new MidaVex.Geometry.GeoUnitVector(v[0], v[1], v[2]);
		}

		[Description("Sets the nominal direction.")]
		public unsafe void SetNomNormal(MidaVex.Geometry.GeoUnitVector value)
		{
			// A null value is stored as (0, 0, 0).
			if (m_pCGDTPerpendicularLine != null)
				m_pCGDTPerpendicularLine->NomNormal = value != null ? new double[] { value.ComponentI, value.ComponentJ, value.ComponentK } : new double[3];
			raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
		}

		/// <summary>
		/// Sets the line feature the line is perpendicular to.
		/// </summary>
		[Description("Method to set the line feature the line is perpendicular to.")]
		unsafe public void SetLineFeature(GdtAppliedFeature feature)
		{
			// The managed reference is stored even when the native line is gone, so GetLineFeature
			// still returns it after disposal. Null is also passed here, by
			// ReleaseFeatureReferences.
			m_pGdtAppliedFeature1 = feature;
			if ( m_pCGDTPerpendicularLine != null )
				m_pCGDTPerpendicularLine->SetLineFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
		}

		/// <summary>
		/// Returns the line feature the line is perpendicular to.
		/// </summary>
		[Description("Method to return the line feature the line is perpendicular to.")]
		public GdtAppliedFeature GetLineFeature()
		{
			return m_pGdtAppliedFeature1;
		}

		/// <summary>
		/// Sets the point feature the line passes through.
		/// </summary>
		[Description("Method to set the point feature the line passes through.")]
		unsafe public void SetPointFeature(GdtAppliedFeature feature)
		{
			// Works the same way as SetLineFeature, for the point feature.
			m_pGdtAppliedFeature2 = feature;
			if ( m_pCGDTPerpendicularLine != null )
				m_pCGDTPerpendicularLine->SetPointFeature(Module1.AppliedFeaturePointer(feature), Module1.AppliedFeatureWhich(feature));
		}

		/// <summary>
		/// Returns the point feature the line passes through.
		/// </summary>
		[Description("Method to return the point feature the line passes through.")]
		public GdtAppliedFeature GetPointFeature()
		{
			return m_pGdtAppliedFeature2;
		}

		/// <summary>
		/// Method to release features referenced by this object.
		/// </summary>
		[ComVisible(false), Description("Method to release features referenced by this object.")]
		override public void ReleaseFeatureReferences()
		{
			// Clears the point feature and then the line feature, before the base releases its own
			// references.
			SetPointFeature( null );
			SetLineFeature( null );

			base.ReleaseFeatureReferences();
		}

		[ComVisible(false)]
		override public int GetVersion()
		{
			return m_version;
		}

		[ComVisible(false)]
		override public GdtPersistancePairCollection GetStrings()
		{
			return base.GetStrings();
		}

		[ComVisible(false)]
		override public GdtPersistancePairCollection GetIntegers()
		{
			return base.GetIntegers();
		}

		[ComVisible(false)]
		override public GdtPersistancePairCollection GetDoubles()
		{
			GdtPersistancePairCollection pairs = base.GetDoubles();

			// Boxed as a double. LoadObject unboxes it with a (double) cast, which throws if the
			// pair holds null or another type.
			ValueType v = NomLength;
			pairs.Add(new GdtPersistancePair("NomLength", v));

			return pairs;
		}

		[ComVisible(false)]
		override public GdtPersistancePairCollection GetFeatures()
		{
			return base.GetFeatures();
		}

		[ComVisible(false)]
		override public GdtPersistancePairCollection GetAnnotations()
		{
			return base.GetAnnotations();
		}

		[ComVisible(false)]
		override public GdtPersistancePairCollection GetRelatedObjects()
		{
			GdtPersistancePairCollection pairs = base.GetRelatedObjects();
			// These four names must match the names LoadObject looks for.
			pairs.Add(new GdtPersistancePair("NomOrigin", GetNomOrigin()));
			pairs.Add(new GdtPersistancePair("NomNormal", GetNomNormal()));
			pairs.Add(new GdtPersistancePair("LineFeature", GetLineFeature()));
			pairs.Add(new GdtPersistancePair("PointFeature", GetPointFeature()));

			return pairs;
		}

		[ComVisible(false)]
		override public GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			// The base adds its references first, then each non-null feature appends its own, line
			// feature before point feature.
			current = base.ReferencedFeatures(current);

			GdtAppliedFeature feature;
			feature = m_pGdtAppliedFeature1;
			if( feature != null )
				current = feature.ReferencedFeatures(current);

			feature = m_pGdtAppliedFeature2;
			if( feature != null )
				current = feature.ReferencedFeatures(current);

			return current;
		}

		[ComVisible(false)]
		override public GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations(current);

			GdtAppliedFeature feature;
			feature = m_pGdtAppliedFeature1;
			if( feature != null )
				current = feature.ReferencedAnnotations(current);

			feature = m_pGdtAppliedFeature2;
			if( feature != null )
				current = feature.ReferencedAnnotations(current);

			return current;
		}

		[ComVisible(false)]
		override public bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles,
			GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations,
			GdtPersistancePairCollection relatedobjects)
		{
			// The version is checked before the base loads anything.
			if (version != m_version)
				return false;

			if (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)
				return false;

			// Counts the names matched so far. Each loop stops once it has as many matches as it
			// expects.
			int found = 0;

			// value pairs
			int count=0;
			if (doubles != null)
			{
				count = doubles.Count;
			}
			GdtPersistancePair aPair;
			int i=0;
			for ( i=0; i<count; ++i)
			{
				aPair = doubles[i];

				if (aPair.Name.CompareTo("NomLength") == 0)
				{
					++found;
					this.NomLength = (double)aPair.NamedObject;
				}

				// The loop stops after the first "NomLength", so any later duplicates are ignored.
				if( found >= 1) // all values
					break;
			}

			// Reset for the related objects, where four matches are expected. Duplicates also
			// count toward the four. For example, with the pairs NomOrigin, NomOrigin, NomNormal,
			// LineFeature, PointFeature, the count reaches 4 at LineFeature and PointFeature is
			// never read.
			found = 0;
			count = 0;
			if (relatedobjects != null)
			{
				count = relatedobjects.Count;
			}
			GdtPersistancePair objectPair;
			for ( i=0; i<count; ++i)
			{
				objectPair = relatedobjects[i];

				if (objectPair.Name.CompareTo("NomOrigin") == 0)
				{
					++found;
					// The "as" cast gives null for a wrongly typed pair, and the setter then
					// stores zeros. Names that are absent leave the current values untouched.
					this.SetNomOrigin(objectPair.NamedObject as MidaVex.Geometry.GeoPoint);
				}
				else if (objectPair.Name.CompareTo("NomNormal") == 0)
				{
					++found;
					this.SetNomNormal(objectPair.NamedObject as MidaVex.Geometry.GeoUnitVector);
				}
				else if (objectPair.Name.CompareTo("LineFeature") == 0)
				{
					++found;
					this.SetLineFeature(objectPair.NamedObject as GdtAppliedFeature);
				}
				else if (objectPair.Name.CompareTo("PointFeature") == 0)
				{
					++found;
					this.SetPointFeature(objectPair.NamedObject as GdtAppliedFeature);
				}
				if( found >= 4) // all values
					break;
			}

			// Returns true even if none of the expected names were found.
			return true;
		}

		/// <summary>
		/// A string describing the object type
		/// </summary>
		[Description("A string describing the object type")]
		override public String ToString()
		{
			return Module1.ResourceString("IDS_PERPENDICULARLINE");
		}

		#region CleanUp Methods

		// Releases the native line with the size CGDTPerpendicularLine.@new allocated it with.
		unsafe private void CleanUpUnmanaged()
		{
			Module1.ReleaseObject(m_pCGDTPerpendicularLine, CGDTPerpendicularLine.Size);
			// Setting the field to null makes the accessors' null checks fall back to defaults and
			// skip native calls after release.
			m_pCGDTPerpendicularLine = null;
		}

		private void CleanUpManaged()
		{
			CleanUpUnmanaged();
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="GdtPerpendicularLine"/>
		/// and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources;
		/// <see langword="false"/> to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions()]
		protected override void Dispose(bool disposing)
		{
			// Both branches free the native line and then pass the same flag to the base. The
			// finally blocks make sure the base is disposed even if the release throws.
			if ( disposing ) {
				try {
					CleanUpManaged();
				}
				finally {
					base.Dispose(true);
				}
			}
			else {
				try {
					CleanUpUnmanaged();
				}
				finally {
					base.Dispose(false);
				}
			}
		}

		#endregion

	}
}
