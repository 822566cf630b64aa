/*
 * Wraps a natively allocated pattern feature for managed and COM callers, adding a collection of
 * sub features to what the GdtFeature base provides. The constructor allocates the native object
 * and hands it to the base through SetFeature, and Dispose frees it with CleanUpUnmanaged before
 * the base disposes. For persistence, the Get* methods return this object's values as named pairs
 * and LoadObject reads them back. Beyond the base's pairs, only the sub feature collection is
 * added, under the name "SubFeatures". ReferencedFeatures and ReferencedAnnotations add the sub
 * features' references to those the base gathers.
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
    /// A GDT pattern feature object.
    /// </summary>
    [Description("A GDT pattern feature object."), ClassInterface(ClassInterfaceType.AutoDual),
	   ComVisible(true), Guid("199506A4-4354-4C33-8F4B-87B7EA6364D5"), CLSCompliant(true)]
    public partial class GdtPattern : GdtFeature, IGdtSubFeatures, ICloneable, IGdtPersistance
    {
        #region Enum: GdtPatternType

        /// <summary>
        /// The type of pattern feature.
        /// </summary>
        [Description("The type of pattern feature."), ComVisible(true), Guid("CACE4942-031F-4B7D-8787-F58C8A33ADCD")]
        public enum GdtPatternType {
            /// <summary>
            /// Every value is set explicitly and the values run consecutively from 1000, so a
            /// stored or COM-side number maps to a member by value alone. Renumbering a member
            /// would change what existing numbers mean.
            /// </summary>
            Plane = 1000,
            Cylinder = 1001,
            Pattern = 1002,
            Sphere = 1003,
            OpenSlot = 1004,
            Cone = 1005,
            Circle = 1006,
            Point = 1007,
            Line = 1008,
            Curve = 1009,
            Surface = 1010,
            ClosedSlot = 1011,
            ClosedSlot3D = 1012,
            Ellipse = 1013,
            EdgePoint = 1014,
            ConeCircle = 1015,
            BestfitCone = 1016,
            BestfitPlane = 1017,
            OffsetPlane = 1018,
            BestfitLine = 1019,
            OffsetLine = 1020,
            IntersectCircle = 1021,
            MidPlane = 1022,
            MidLine = 1023,
            ProjectLine = 1024,
            IntersectLine = 1025,
            VertexPoint = 1026,
            MidPoint = 1027,
            OffsetPoint = 1028,
            ProjectPoint = 1029,
            IntersectPoint = 1030,
            CentroidPoint = 1031,
            CurvePoint = 1032,
            ExtremePoint = 1033,
            PiercePoint = 1034,
            ParallelPlane = 1035,
            ParallelLine = 1036,
            PerpendicularPlane = 1037,
            PerpendicularLine = 1038,
            TangentPlane = 1039,
            TangentCircle = 1040,
            TangentLine = 1041,
            ProjectCircle = 1042,
            ProjectArc = 1043,
            ProjectClosedSlot = 1044,
            ProjectEllipse = 1045,
            BestfitArc = 1046,
            BestfitCircle = 1047,
            BestfitCylinder = 1048,
            BestfitClosedSlot = 1049,
            BestfitEllipse = 1050,
            BestfitSphere = 1051,
            CompoundHole = 1052,
            Fillet = 1053,
            SurfaceOfRevolution = 1054,
            Chamfer = 1055,
            CornerPoint = 1056,
            Arc = 1057,
            Extrude = 1058,
            Notch = 1059,
            IntersectPlane = 1060,
            CompoundWidth = 1061,
            CompoundNotch = 1062,
            CompoundClosedSlot3D = 1063,
            Torus = 1064,
            CentroidCircle = 1065,
            Hexagon = 1066,
            BestfitHexagon = 1067,
            BestfitTorus = 1068,
            Axis = 1069,
            ConeSphere = 1070,
            ReferencePlane = 1071,
            ReferenceLine = 1072,
            ReferencePoint = 1073,
            CompoundWedge = 1074,
            MinimumSphere = 1075
        }

        #endregion

		/// <summary>
		/// Static and shared by all instances. GetVersion reports it, and LoadObject rejects data
		/// saved under any other number.
		/// </summary>
		private static int m_version = 1;

		/// <summary>
		/// This object owns the native pattern. CleanUpUnmanaged frees it and sets the field to
		/// null.
		/// </summary>
		[NonSerialized]
		unsafe private CGDTPattern * m_pCGDTPattern;

		// sub features
		private GdtAppliedFeatureCollection m_pGdtAppliedFeatureCollection;

        /// <summary>
        /// Initializes a new instance of the <see cref="MidaVex.GdtAnalysis.GdtPattern"/> class.
        /// </summary>
		unsafe public GdtPattern()
			: base()
		{
			// If allocation or SetFeature throws, the base is disposed before the exception is
			// rethrown, so a half-built object does not keep base resources.
			try
			{
				m_pCGDTPattern = CGDTPattern.@new();
				// Cast to the native feature interface so that the base class operates on the same
				// native object this class allocated.
				SetFeature((IGDTFeature *)m_pCGDTPattern);
			}
			catch
			{
				base.Dispose(true);
				throw;
			}
		}

		/// <summary>
		/// Method to release features referenced by this object.
		/// </summary>
		[ComVisible(false), Description("Method to release features referenced by this object.")]
		override public void ReleaseFeatureReferences()
		{
			// The sub features are cleared before the base releases its own references.
			SetSubFeatures(null);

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
			return base.GetDoubles();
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
			// Added after the base's pairs. LoadObject searches for this exact name.
			pairs.Add(new GdtPersistancePair("SubFeatures", this.GetSubFeatures()));

			return pairs;
		}

		[ComVisible(false)]
		override public GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
		{
			current = base.ReferencedFeatures(current);

			// The base adds its references first, then the sub feature collection appends its own
			// to the same collection.
			return this.GetSubFeatures().ReferencedFeatures(current);
		}

		[ComVisible(false)]
		override public GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
		{
			current = base.ReferencedAnnotations(current);

			return this.GetSubFeatures().ReferencedAnnotations(current);
		}

		[ComVisible(false)]
		unsafe override public bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles,
			GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations,
			GdtPersistancePairCollection relatedobjects)
		{
			// The version is checked before base.LoadObject runs, so data with a mismatched
			// version is not loaded by the base either.
			if (version != m_version)
				return false;

			if (base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects) == false)
				return false;

			int i=0;

			int count = 0;
			// A null relatedobjects leaves count at 0. The loop is skipped and true is returned
			// with the sub features unchanged.
			if (relatedobjects != null)
			{
				count = relatedobjects.Count;
			}
			GdtPersistancePair objectPair;
			for ( i=0; i<count; ++i)
			{
				objectPair = relatedobjects[i];

				// SubFeatures
				if (objectPair.Name.CompareTo("SubFeatures") == 0)
				{
					// The "as" cast gives null when the pair holds something other than a
					// GdtAppliedFeatureCollection, so the sub features are then set to null. The
					// break means the first matching pair wins and any later duplicates are
					// ignored.
					this.SetSubFeatures(objectPair.NamedObject as GdtAppliedFeatureCollection);
					break;
				}
			}

			return true;
		}

		/// <summary>
		/// A string describing the object type
		/// </summary>
		[Description("A string describing the object type")]
		override public String ToString()
		{
			// The display name comes from the resource table rather than from the type name.
			return Module1.ResourceString("IDS_PATTERN");
		}

        #region CleanUp Methods

		// Releases the native pattern with the size CGDTPattern.@new allocated it with.
		unsafe private void CleanUpUnmanaged()
		{
			Module1.ReleaseObject(m_pCGDTPattern, CGDTPattern.Size);
			// Cleared so the field no longer holds the freed address.
			m_pCGDTPattern = null;
		}

		private void CleanUpManaged()
		{
			CleanUpUnmanaged();
		}

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="GdtPattern"/>
        /// and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><see langword="true"/> to release both managed and unmanaged resources;
        /// <see langword="false"/> to release only unmanaged resources.</param>
		[HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
			// Both branches free the native pattern and then pass the same flag to the base. The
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
