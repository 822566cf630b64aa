/*
 * Wraps one native radius dimension tolerance for COM and managed callers. The constructor
 * allocates and constructs the native object and registers it with the base dimension tolerance.
 * Results come from the base's LastResults. Persistence adds only the pattern treatment and torus
 * dimension type integers to what the base saves and loads. Dispose clears the pointer and
 * releases the native object with its allocation size before the base is disposed.
 */
namespace MidaVex.GdtAnalysis
{
    using global::GDTAnalysis;
    using System;
    using System.ComponentModel;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    [Guid("43003515-048B-4D73-BA4A-402A38E2DBFB"), CLSCompliant(true), ComVisible(true), Description("A radius dimension tolerance object."), ClassInterface(ClassInterfaceType.AutoDual)]
    public partial class GdtRadius : MidaVex.GdtAnalysis.GdtDimensionTolerance, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Version returned by GetVersion; LoadObject rejects data saved under any other number.
        /// </summary>
        private static int m_version = 1;
        /// <summary>
        /// Native radius owned by this instance; null if the allocation returned null or after
        /// disposal.
        /// </summary>
        private unsafe global::GDTAnalysis.CGDTRadius* m_pCGDTRadius;

        public unsafe GdtRadius()
        {
            bool flag = false;
            try
            {
                global::GDTAnalysis.CGDTRadius* rdtradiusPtr2;
                // This size must match the one passed to delete below and to ReleaseObject in
                // OnFinalize.
                global::GDTAnalysis.CGDTRadius* objA = (global::GDTAnalysis.CGDTRadius*) Module1.@new(0x188UL);
                bool flag2 = false;
                try
                {
                    // A null allocation leaves the pointer null and still registers it with the
                    // base, without throwing.
                    if (!(objA == null))
                    {
                        rdtradiusPtr2 = Module1.ConstructRadius(objA);
                        flag2 = true;
                    }
                    else
                    {
                        rdtradiusPtr2 = null;
                        flag2 = true;
                    }
                }
                finally
                {
                    if (!flag2)
                    {
                        Module1.delete(objA, 0x188UL);
                    }
                }
                // The same pointer is kept here and handed to the base as its dimension tolerance
                // interface, so both refer to one native object.
                this.m_pCGDTRadius = rdtradiusPtr2;
                this.SetDimensionTolerance((IGDTDimensionTolerance*) rdtradiusPtr2);
                flag = true;
            }
            finally
            {
                if (!flag)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// The results of the last evaluation: each holds the measured radius, the distance out of tolerance and the nominal radius.
        /// </summary>
        [Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtRadiusResultCollection GetResults()
        {
            // A new collection is built on each call, with one result per entry in LastResults, in
            // that order. Values 0 to 2 are passed in the order the summary lists them.
            GdtRadiusResultCollection results = new GdtRadiusResultCollection();
            foreach (global::GDTAnalysis.ToleranceResult r in LastResults)
                results.Add(new GdtRadiusResult(global::GDTAnalysis.ResultValues.Feature(r), global::GDTAnalysis.ResultValues.Value(r, 0), global::GDTAnalysis.ResultValues.Value(r, 1), global::GDTAnalysis.ResultValues.Value(r, 2)));
            return results;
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
            // Two pairs are appended to the base pairs, and LoadObject stops after matching two
            // names. Both are enums boxed as int and must be unboxed as int on load.
            GdtPersistancePairCollection integers = base.GetIntegers();
            object obj2 = (int) this.PatternTreatment;
            integers.Add(new GdtPersistancePair("PatternTreatment", obj2));
            object obj3 = (int) this.TorusDimensionType;
            integers.Add(new GdtPersistancePair("TorusDimensionType", obj3));
            return integers;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            // No radius-specific doubles are added; all of them come from the base.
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

        [ComVisible(false)]
        [return: MarshalAs(UnmanagedType.U1)]
        public override unsafe bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            if (version != m_version)
            {
                return false;
            }
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return false;
            }
            // num stops the scan once both names are found. A repeated name also counts, so it can
            // end the scan early. The null check sits in the loop condition, so null integers
            // simply skip the loop.
            int num = 0;
            int index = 0;
            while ((integers != null) && (index < integers.Count))
            {
                GdtPersistancePair pair = integers[index];
                if (pair.Name.CompareTo("PatternTreatment") == 0)
                {
                    num++;
                    // Cast without a range check, so an int outside the enum still loads.
                    this.PatternTreatment = (GdtPatternTreatmentType) ((int) pair.NamedObject);
                }
                else if (pair.Name.CompareTo("TorusDimensionType") == 0)
                {
                    num++;
                    this.TorusDimensionType = (GdtTorusDimensionType) ((int) pair.NamedObject);
                }
                if (num >= 2)
                {
                    break;
                }
                index++;
            }
            // Returns true even if neither name was present; missing settings keep their current
            // values.
            return true;
        }

        [Description("A string describing the object type")]
        public override string ToString()
        {
            return Module1.ResourceString("IDS_RADIUS");
        }

        private void OnDispose()
        {
            this.OnFinalize();
        }

        /// <summary>
        /// Releases the native radius with the size it was allocated with.
        /// </summary>
        private unsafe void OnFinalize()
        {
            // Cleared before the release so no later call reaches freed native memory.
            global::GDTAnalysis.CGDTRadius* p = this.m_pCGDTRadius;
            this.m_pCGDTRadius = null;
            Module1.ReleaseObject(p, 0x188UL);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Both paths release the native object and then dispose the base in a finally, so the
            // base runs even if the release throws.
            if (disposing)
            {
                try
                {
                    this.OnDispose();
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
                    this.OnFinalize();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
