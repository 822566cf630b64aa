/*
 * Wraps a native total runout object as a COM-visible tolerance with datums. The constructor
 * allocates and constructs the native object, then passes it to the datum base class through
 * SetWithDatums. Persistence adds only the Tolerance double to the base class's pairs, and
 * LoadObject restores it after the base class loads. GetResults turns each result index into a
 * result object holding the feature, value 0 and the points. Dispose clears the pointer and
 * releases the native object.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;
using MidaVex.Geometry;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A total runout tolerance object.
    /// </summary>
    [ComVisible(true), Guid("8CB3F770-B9FA-405C-BCBE-018B7B9037D1"), Description("A total runout tolerance object."), ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true)]
    public partial class GdtTotalRunout : GdtWithDatums, ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Constructor ( zero parameters ) will create a total runout tolerance object.
        /// </summary>
        public unsafe GdtTotalRunout()
            : base()
        {
            try
            {
                // The size 1496ul is repeated in the catch below and in DisposeManagedObjects, and
                // all three must stay equal.
                CGDTTotalRunout* pNative = (CGDTTotalRunout*)Module1.@new(1496ul);
                try
                {
                    // A null block leaves the pointer null instead of constructing into it.
                    m_pCGDTTotalRunout = (pNative != null) ? Module1.ConstructTotalRunout(pNative) : null;
                }
                catch
                {
                    // The block is freed here only when construction throws, then the exception
                    // goes on to the outer catch.
                    Module1.delete(pNative, 1496ul);
                    throw;
                }
                // The pointer, null or not, is handed to the base class as its datum interface.
                SetWithDatums((IGDTWithDatums*)m_pCGDTTotalRunout);
            }
            catch
            {
                // Disposing releases anything already assigned, and base resources, before the
                // exception is rethrown.
                Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Native total runout owned by this wrapper. It is null after a null allocation or after
        /// disposal.
        /// </summary>
        private unsafe CGDTTotalRunout* m_pCGDTTotalRunout;

        /// <summary>
        /// Shared by GetVersion and LoadObject. Data saved under any other number is rejected.
        /// </summary>
        private static Int32 m_version = 1;

        [ComVisible(false)]
        public override Int32 GetVersion()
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
            GdtPersistancePairCollection doubles = base.GetDoubles();
            // Only Tolerance is added, under the name LoadObject looks for.
            doubles.Add(new GdtPersistancePair("Tolerance", Tolerance));
            return doubles;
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
        public override Boolean LoadObject(Int32 version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // A version mismatch returns false before the base class or Tolerance is touched.
            if (version != m_version)	//dont bother if version doesnt match
                return false;

            // The base class must load first. If it fails, Tolerance is left unchanged.
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return false;

            Int32 count = 0;
            // The scan stops at the first "Tolerance" pair; other names are skipped.
            foreach (GdtPersistancePair obj in doubles)
            {
                if (obj.Name.CompareTo("Tolerance") == 0)
                {
                    count++;
                    // Unboxing needs a boxed Double. An Int32 value throws InvalidCastException.
                    Tolerance = (Double)obj.NamedObject;
                }

                if (count >= 1)	//should only ever be 1
                    break;
            }

            // The method returns true even when no Tolerance pair was found, keeping the current
            // value.
            return true;
        }

        /// <summary>
        /// The results of the last evaluation, one per evaluated feature.
        /// </summary>
        [Description("The results of the last evaluation, one per evaluated feature.")]
        public GdtTotalRunoutResultCollection GetResults()
        {
            GdtTotalRunoutResultCollection results = new GdtTotalRunoutResultCollection();
            // Indices run from 0 to ResultCount - 1, so a zero count yields an empty collection.
            for (int i = 0; i < ResultCount; i++)
            {
                // Each result holds the measured deviation.
                results.Add(new GdtTotalRunoutResult(GetResultFeature(i), GetResultValue(i, 0), GetResultPoints(i)));
            }
            return results;
        }

        /// <summary>
        /// A string describing the object type
        /// </summary>
        [Description("A string describing the object type")]
        public override String ToString()
        {
            return Module1.ResourceString("IDS_TOTALRUNOUT");
        }

        #region IDisposable interface

        private void DisposeObjects()
        {
            DisposeManagedObjects(); //Dispose any managed objects
        }

        /// <summary>
        /// Releases the native total runout with the size it was allocated with.
        /// </summary>
        private unsafe void DisposeManagedObjects()
        {
            // The null check makes a second Dispose a no-op. The field is cleared before the
            // release so later access sees a detached object.
            CGDTTotalRunout* pNative = m_pCGDTTotalRunout;
            if (pNative != null)
            {
                m_pCGDTTotalRunout = null;
                Module1.ReleaseObject(pNative, 1496ul);
            }
        }


        /// <summary>
        /// Implement IDisposable.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            // Both branches release the native object, and base.Dispose runs in a finally block
            // even if that release throws.
            if (disposing)
            {
                try
                {
                    DisposeObjects();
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
                    //force release the backing store
                    DisposeObjects();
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
