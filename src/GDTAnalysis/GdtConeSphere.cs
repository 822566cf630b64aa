using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A constructed cone sphere object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), Guid("862F3A52-3ACA-4C54-8BE4-67DE7F07AA59"), ComVisible(true)]
    [CLSCompliant(true), Description("A constructed cone sphere feature object.")]
    public partial class GdtConeSphere : GdtSimpleSphere, GdtAnalysis.IConstructPoints, System.ICloneable, IGdtPersistance
    {
        // Members
        private static int m_version = 1;

        // The native cone sphere object.
        unsafe private CGDTConeSphere* m_pCGDTConeSphere;

        /// <summary>
        /// The source cone for this sphere; it is saved as a feature and restored from the first
        /// feature entry on load.
        /// </summary>
        private GdtSimpleCone m_pGdtSimpleCone;

        /// <summary>
        /// Creates an instance of a GdtConeSphere.  
        /// </summary>
        public GdtConeSphere()
        {
            // The native pointer starts at zero so that a failure lets the finally block dispose a
            // half-built object.
            unsafe
            {
                bool bError = true;
                m_pCGDTConeSphere = (CGDTConeSphere*)IntPtr.Zero;
                try
                {
                    CGDTConeSphere* pMemory = (CGDTConeSphere*)Module1.@new(464ul);
                    try
                    {
                        m_pCGDTConeSphere = (pMemory != null) ? Module1.ConstructConeSphere(pMemory) : (CGDTConeSphere*)IntPtr.Zero;
                    }
                    catch
                    {
                        // The size must match the allocation above and the release in ReleaseNativeObject.
                        Module1.delete(pMemory, 464ul);
                        throw;
                    }
                    if (m_pCGDTConeSphere != (CGDTConeSphere*)IntPtr.Zero)
                        m_pCGDTConeSphere->AddRef();

                    // The base class takes the same native object as its simple sphere.
                    SetSimpleSphere((IGDTSimpleSphere*)m_pCGDTConeSphere);

                    bError = false;
                }
                finally
                {
                    if (bError)
                        (this as IDisposable).Dispose();
                }
            }
        }

        /// <summary>
        /// Sets the cone the feature is constructed on.
        /// </summary>
        [Description("Method to set the cone feature.")]
        public unsafe void SetConeFeature(GdtSimpleCone cone)
        {
            m_pGdtSimpleCone = cone;
            if (m_pCGDTConeSphere != (CGDTConeSphere*)IntPtr.Zero)
                m_pCGDTConeSphere->SetConeFeature(cone != null ? (IGDTFeature*)cone.GetNativePointer() : (IGDTFeature*)IntPtr.Zero);
        }

        /// <summary>
        /// The gage diameter.
        /// </summary>
        [Description("The gage diameter.")]
        public unsafe double Diameter
        {
            get { return m_pCGDTConeSphere != (CGDTConeSphere*)IntPtr.Zero ? m_pCGDTConeSphere->Diameter : 0.0; }
            set { if (m_pCGDTConeSphere != (CGDTConeSphere*)IntPtr.Zero) m_pCGDTConeSphere->Diameter = value; raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric)); }
        }

        /// <summary>
        /// Computes the actual or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        public unsafe bool Compute(GdtAnalysis.GdtActualNominal which, GdtAnalysis.CommandErrorMessageCollection msgs)
        {
            // A missing configuration or message collection becomes a null native pointer.
            CCommandConfiguration* pConfig = m_commandConfiguration == null ?
                (CCommandConfiguration*)IntPtr.Zero :
                m_commandConfiguration.m_pCCommandConfiguration;
            CCommandErrorQueue* pErrors = msgs == null ?
                (CCommandErrorQueue*)IntPtr.Zero :
                msgs.m_pCCommandErrorQueue;

            bool bResult = m_pCGDTConeSphere->Compute((GDTActualNominal)which, pErrors, pConfig);

            // Update the msgs if present
            if (msgs != null)
                msgs.Update();

            return (bResult);
        }

        /// <summary>
        /// Computes the actal or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        [Description("Computes the actal or nominal rendition of feature (Evaluate computes actual).")]
        public unsafe bool Compute(GdtAnalysis.GdtActualNominal which)
        {
            CCommandConfiguration* pConfig = m_commandConfiguration == null ?
                (CCommandConfiguration*)IntPtr.Zero :
                m_commandConfiguration.m_pCCommandConfiguration;

            bool bResult = m_pCGDTConeSphere->Compute((GDTActualNominal)which, (CCommandErrorQueue*)IntPtr.Zero, pConfig);

            return (bResult);
        }

        /// <summary>
        /// Get the version of the persistance data associated with this object.
        /// </summary>
        [ComVisible(false)]
        public override int GetVersion()
        {
            return (m_version);
        }

        /// <summary>
        /// Get all of the strings that can be saved to storage from a GdtConeSphere object.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            return (base.GetStrings());
        }

        /// <summary>
        /// Get all of the integers that can be saved to storage from a GdtConeSphere object.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            return (base.GetIntegers());
        }

        /// <summary>
        /// Get all of the doubles that can be saved to storage from a GdtConeSphere object.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection coll = base.GetDoubles();

            // Only Diameter is added to the base doubles; LoadObject stops at its first match.
            coll.Add(new GdtPersistancePair("Diameter", Diameter));

            return (coll);
        }

        /// <summary>
        /// Get all of the features that can be saved to storage from a GdtConeSphere object.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection coll = base.GetFeatures();

            GdtSimpleCone feat = m_pGdtSimpleCone;
            if (feat != null)
            {
                // The IUnknown pointer value is used as the pair name; the extra reference is
                // released once the pointer is read.
                IntPtr pUnknown = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(feat);
                GdtPersistancePair pair = new GdtPersistancePair(pUnknown.ToString(), m_pGdtSimpleCone);
                coll.Add(pair);
                System.Runtime.InteropServices.Marshal.Release(pUnknown);
            }

            return (coll);
        }

        /// <summary>
        /// Get all of the annotations that can be saved to storage from a GdtConeSphere object.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            return (base.GetAnnotations());
        }

        /// <summary>
        /// Get all of the related objects that can be saved to storage from a GdtConeSphere object.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetRelatedObjects()
        {
            return (base.GetRelatedObjects());
        }

        /// <summary>
        /// Adds all referenced feature objects which can be saved to file.
        /// </summary>
        /// <param name="current">Specifies the colleciton which should be updated with referenced feature objects.</param>
        /// <returns>Returns a GdtPersistancePairCollection object containing a list of objects that should be saved to file.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            current = base.ReferencedFeatures(current);
            if (m_pGdtSimpleCone != null)
            {
                int i;
                bool bExists = false;
                // This records whether the cone was already listed; the pair below is added
                // regardless.
                for (i = 0; i < current.Count; i++)
                    if (current[i].NamedObject.Equals(m_pGdtSimpleCone))
                        bExists = true;

                IntPtr pUnknown = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(m_pGdtSimpleCone);
                GdtPersistancePair pair = new GdtPersistancePair(pUnknown.ToString(), m_pGdtSimpleCone);
                current.Add(pair);
                System.Runtime.InteropServices.Marshal.Release(pUnknown);

                // The cone's own references are followed only when it was not listed already,
                // which avoids repeated or cyclic expansion.
                if (!bExists)
                    current = m_pGdtSimpleCone.ReferencedFeatures(current);
            }

            return (current);
        }

        /// <summary>
        /// Adds all referenced annotation objects which can be saved to file.
        /// </summary>
        /// <param name="current">Specifies the colleciton which should be updated with referenced annotation objects.</param>
        /// <returns>Returns a GdtPersistancePairCollection object containing a list of annotation objects that should be saved to file.</returns>
        [ComVisible(false)]
        public override GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return (base.ReferencedAnnotations(current));
        }

        /// <summary>
        /// Load all valid persistance data into this GdtConeSphere object.
        /// </summary>
        [ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            if (version != m_version)
                return (false);

            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return (false);

            int i;

            // Load doubles
            int nFoundCount = 0;
            for (i = 0; doubles != null && i < doubles.Count; i++)
            {
                GdtPersistancePair pair = doubles[i];
                if (pair.Name.CompareTo("Diameter") == 0)
                {
                    nFoundCount++;
                    this.Diameter = (double)pair.NamedObject;
                }
                // A duplicate Diameter entry after the first is ignored.
                if (nFoundCount >= 1)
                    break;
            }


            // Load features
            if (features != null && features.Count > 0)
            {
                // Only the first feature entry is used; if it is not a GdtSimpleCone, the cone is
                // cleared to null.
                GdtPersistancePair pair = features[0];
                this.SetConeFeature(pair.NamedObject as GdtSimpleCone);
            }

            return (true);
        }

        /// <summary>
        /// Returns a string representing the object.
        /// </summary>
        [Description("A string describing the object type")]
        public override string ToString()
        {
            return (Module1.ResourceString("IDS_CONESPHERE"));
        }

        /// <summary>
        /// Releases the native cone sphere object.
        /// </summary>
        /// <param name="disposing">Specifies a value indicating whether the method was called by the IDisposable.Dispose method.</param>
        /// <summary>
        /// Releases the native object with the size it was allocated with.
        /// </summary>
        private unsafe void ReleaseNativeObject()
        {
            if (m_pCGDTConeSphere != (CGDTConeSphere*)IntPtr.Zero)
            {
                Module1.ReleaseObject(m_pCGDTConeSphere, 464ul);
                m_pCGDTConeSphere = (CGDTConeSphere*)IntPtr.Zero;
            }
        }

        protected override void Dispose(bool disposing)
        {
            try
            {
                ReleaseNativeObject();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
