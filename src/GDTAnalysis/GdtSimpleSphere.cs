using System;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    ///     A simple sphere feature object, base class for all sphere feature types.
    /// </summary>
    [System.ComponentModel.Description("A simple sphere feature object, base class for all sphere feature types.")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    [Guid("C6740C6D-7D1E-45E6-8748-7634FCA3A5CD")]
    [CLSCompliantAttribute(true)]
    public abstract partial class GdtSimpleSphere : GdtFeature, IGdtPersistance
    {
        static int m_version = 1;

        /// <summary>
        ///     IGDTSimpleSphere object.
        /// </summary>
        unsafe global::GDTAnalysis.IGDTSimpleSphere * m_pGDTSimpleSphere;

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
            GdtPersistancePairCollection en = base.GetIntegers();
            // The version goes out with the saved integers so a loader can tell which sphere
            // layout it is reading.
            en.Add(new GdtPersistancePair("SimpleSphereVersion", (int)m_version));
            return en;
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
            GdtPersistancePairCollection en = base.GetRelatedObjects();

            //Add the nominal sphere to the output collection
            en.Add(new GdtPersistancePair("NomSphere", GetNomSphere()));

            return en;
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures( GdtPersistancePairCollection current )
        {
            return base.ReferencedFeatures(current);
        }

        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations( GdtPersistancePairCollection current )
        {
            return base.ReferencedAnnotations(current);
        }

        /// <summary>
        /// The constructor.
        /// </summary>
        unsafe protected GdtSimpleSphere()
        {
            try
            {
                m_pGDTSimpleSphere = null;
            }
            catch
            {
                // If construction fails, the base is disposed before the exception is rethrown
                // unchanged, so a half-built object keeps no base state.
                base.Dispose(true);
                throw;
            }
        }

        unsafe private protected void SetSimpleSphere(global::GDTAnalysis.IGDTSimpleSphere * obj)
        {
            m_pGDTSimpleSphere = obj;
            // The same pointer is also handed to the base as its feature, so both fields refer to
            // one native object, and obj must really be an IGDTSimpleSphere.
            SetFeature( (global::GDTAnalysis.IGDTFeature *) obj);
        }

        unsafe private void dcor()
        {
            m_pGDTSimpleSphere = null;
        }

        private void dcom()
        {
            dcor();
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool A_0)
        {
            // A_0 is true for an explicit Dispose and false on the finalizer path; both paths
            // clear this class's pointer before the base runs.
            if (A_0)
            {
                try
                {
                    dcom();
                }
                finally
                {
                    base.Dispose( true );
                }


            }
            else
            {
                try
                {
                    dcor();
                }
                finally
                {
                    base.Dispose(false);
                }

            }

        }
    }
}
