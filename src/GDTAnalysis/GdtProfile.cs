using System;
using System.ComponentModel;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A profile tolerance object.
    /// </summary>
    [CLSCompliant(true)]
    [ComVisible(true)]
    [Description("A profile tolerance object.")]
    [Guid("7A60CAF1-5F2C-4D94-969D-55A85EB33A3E")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public abstract partial class GdtProfile : GdtWithDatums, IGdtPersistance
    {
        // control the edge point evalution technique
        [Guid("E1FA3607-D708-43ED-8C14-7911584205C4")]
        [ComVisible(true)]
        [Description("The method used to compute results for edge points")]
        public enum GdtProfileEdgePointEvalTech
        {
            /// <summary>
            /// Saved as its integer value under "EdgePointEvalution". Reordering or inserting
            /// members changes how existing saved data loads.
            /// </summary>
            Normal,
            AdjacentSurface,
            All
        }

        // control the method used to evaluate profile tolerance
        [Guid("280879B3-3E08-4567-86C2-21AE8FD3C753")]
        [ComVisible(true)]
        [Description("The method used to evaluate the profile tolerance.")]
        public enum GdtProfileEvaluationTechnique
        {
            /// <summary>
            /// Saved as its integer value under "ProfileEvaluationTechnique". Member order must
            /// stay fixed for saved data to load correctly.
            /// </summary>
            MinimumDeviation,
            LeastSquares,
            MinimumDeviationFilter
        }

        // contole the zone shape for evaluation
        [Guid("8FB12786-95B7-4B62-992B-A9DDECD6EC2F")]
        [ComVisible(true)]
        [Description("Control the zone shape for evaluation.")]
        public enum GdtProfileZoneType
        {
            /// <summary>
            /// Saved as its integer value under "ProfileZoneType". Member order must stay fixed.
            /// </summary>
            Standard,
            Spherical
        }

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
            GdtPersistancePairCollection thisInts = base.GetIntegers();

            // Adds this class's version to the base class's integer pairs, so both levels can be
            // versioned independently.
            thisInts.Add(new GdtPersistancePair("ProfileVersion", m_version));
            thisInts.Add(new GdtPersistancePair("EdgePointEvalution", (int)EdgePointEvalution));
            thisInts.Add(new GdtPersistancePair("ProfileEvaluationTechnique", (int)ProfileEvaluationTechnique));
            thisInts.Add(new GdtPersistancePair("ProfileZoneType", (int)ProfileZoneType));
            // Booleans are stored as 1 or 0, because the collection holds integers.
            thisInts.Add(new GdtPersistancePair("OffsetZone", OffsetZone ? 1 : 0));
            thisInts.Add(new GdtPersistancePair("VariableAngle", VariableAngle ? 1 : 0));
            thisInts.Add(new GdtPersistancePair("UzTolZone2Enabled", UzTolZone2Enabled ? 1 : 0));
            thisInts.Add(new GdtPersistancePair("IsDynamicProfile", IsDynamicProfile ? 1 : 0));

            return thisInts;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection thisDoubles = base.GetDoubles();

            // The tolerance values are added after the base class's doubles, so the base entries
            // come first.
            thisDoubles.Add(new GdtPersistancePair("Tolerance", (double)this.Tolerance));
            thisDoubles.Add(new GdtPersistancePair("OuterToleranceValue", (double)this.OuterToleranceValue));
            thisDoubles.Add(new GdtPersistancePair("UzTolZone2Offset", (double)this.UzTolZone2Offset));

            return thisDoubles;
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
            return base.GetRelatedObjects();
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            return base.ReferencedFeatures(current);
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return base.ReferencedAnnotations(current);
        }

        /// <summary>
        /// All native pointers stay null until a derived class calls SetProfile.
        /// </summary>
        protected unsafe GdtProfile()
        {
            m_pGDTProfile = null;
            m_externalProfile = null;
            m_pProjector = null;
        }

        /// <summary>
        /// The same native object is also passed to the base as IGDTWithDatums, so both levels
        /// refer to one native profile.
        /// </summary>
        private protected unsafe void SetProfile(global::GDTAnalysis.IGDTProfile* obj)
        {
            m_pGDTProfile = obj;
            // inherit from the GdtWithDatums...
            SetWithDatums((global::GDTAnalysis.IGDTWithDatums*)obj);
        }

        /// <summary>
        /// Written as "ProfileVersion" in GetIntegers.
        /// </summary>
        private static int m_version = 1;

        // internal data
        private unsafe global::GDTAnalysis.IGDTProfile* m_pGDTProfile;

        private IProfileExtProject m_externalProfile;
        private unsafe ProfileProjector* m_pProjector;

        // dispose components
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // The finally block makes sure base cleanup runs even if ReleaseProfile throws.
            try
            {
                ReleaseProfile();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
