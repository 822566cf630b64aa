using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A constructed cone circle object.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual), Guid("C80C540C-FC26-4FF2-A3A0-8E57835D0EB6"), ComVisible(true)]
    [CLSCompliant(true), Description("A constructed cone circle feature object.")]
    public partial class GdtConeCircle : GdtSimpleCircle, GdtAnalysis.IConstructPoints, System.ICloneable, IGdtPersistance
    {
        /// <summary>
        /// Indicates the type or method used to construct the circle.
        /// </summary>
        [ComVisible(true), Guid("2B580534-F9F4-454E-B159-0DA94C4220F8"), Description("The type or method used to compute the circle at a cones cross section.")]
        public enum GdtConeCircleType
        {
            /// <summary>
            /// Indicates that the method or type used to compute the 
            /// circle is through a diameter measurement at the cone.
            /// </summary>
            DiameterType,

            /// <summary>
            /// Indicates that the method or type used to compute
            /// the is through a distance from the cone to a circle.
            /// </summary>
            DistanceType,

            /// <summary>
            /// Indicates that the method or type used to compute
            /// the is through the two opposite sides of a inscribed
            /// sphere contact points.
            /// </summary>
            SphereDiameterType
        };

        // Members
        private static int m_version = 1;

        /// <summary>
        /// The native cone circle object.
        /// </summary>
        private unsafe CGDTConeCircle* m_pCGDTConeCircle;
        /// <summary>
        /// The cone this circle was built from. It is saved by feature reference, and LoadObject
        /// restores it from the first feature entry.
        /// </summary>
        private GdtSimpleCone m_pGdtSimpleCone;

        /// <summary>
        /// Creates an instance of a GdtConeCircle.  
        /// </summary>
        public GdtConeCircle()
        {
            // The native pointer starts at zero so that a failed construction leaves a pointer the
            // cleanup path can test.
            unsafe
            {
                bool bError = true;
                m_pCGDTConeCircle = (CGDTConeCircle*)IntPtr.Zero;
                try
                {
                    CGDTConeCircle* pMemory = (CGDTConeCircle*)Module1.@new(480ul);
                    try
                    {
                        m_pCGDTConeCircle = (pMemory != null) ? Module1.ConstructConeCircle(pMemory) : (CGDTConeCircle*)IntPtr.Zero;
                    }
                    catch
                    {
                        // The size must match the allocation above and the release in ReleaseNativeObject.
                        Module1.delete(pMemory, 480ul);
                        throw;
                    }
                    if (m_pCGDTConeCircle != (CGDTConeCircle*)IntPtr.Zero)
                        m_pCGDTConeCircle->AddRef();

                    // The base class takes the same native object as its simple circle.
                    SetSimpleCircle((IGDTSimpleCircle*)m_pCGDTConeCircle);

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
            if (m_pCGDTConeCircle != (CGDTConeCircle*)IntPtr.Zero)
                m_pCGDTConeCircle->SetConeFeature(cone != null ? (IGDTFeature*)cone.GetNativePointer() : (IGDTFeature*)IntPtr.Zero);
        }

        /// <summary>
        /// The gage diameter.
        /// </summary>
        [Description("The gage diameter.")]
        public unsafe double Diameter
        {
            get { return m_pCGDTConeCircle != (CGDTConeCircle*)IntPtr.Zero ? m_pCGDTConeCircle->Diameter : 0.0; }
            set { if (m_pCGDTConeCircle != (CGDTConeCircle*)IntPtr.Zero) m_pCGDTConeCircle->Diameter = value; raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric)); }
        }

        /// <summary>
        /// The gage distance.
        /// </summary>
        [Description("The gage distance.")]
        public unsafe double Distance
        {
            get { return m_pCGDTConeCircle != (CGDTConeCircle*)IntPtr.Zero ? m_pCGDTConeCircle->Distance : 0.0; }
            set { if (m_pCGDTConeCircle != (CGDTConeCircle*)IntPtr.Zero) m_pCGDTConeCircle->Distance = value; raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric)); }
        }

        /// <summary>
        /// The type or method used to compute the circle.
        /// </summary>
        [Description("The type or method used to compute the circle at a cones cross section.")]
        public unsafe GdtConeCircleType Type
        {
            get { return m_pCGDTConeCircle != (CGDTConeCircle*)IntPtr.Zero ? (GdtConeCircleType)m_pCGDTConeCircle->Type : GdtConeCircleType.DiameterType; }
            set { if (m_pCGDTConeCircle != (CGDTConeCircle*)IntPtr.Zero) m_pCGDTConeCircle->Type = (int)value; raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric)); }
        }

        /// <summary>
        /// Computes the actual or nominal rendition of feature (Evaluate computes actual).
        /// </summary>
        [Description("Computes the actual or nominal rendition of feature (Evaluate computes actual).")]
        public unsafe bool Compute(GdtAnalysis.GdtActualNominal which, GdtAnalysis.CommandErrorMessageCollection msgs)
        {
            // A missing configuration or message collection becomes a null native pointer, leaving
            // the native side to run without it.
            CCommandConfiguration* pConfig = m_commandConfiguration == null ?
                (CCommandConfiguration*)IntPtr.Zero :
                m_commandConfiguration.m_pCCommandConfiguration;
            CCommandErrorQueue* pErrors = msgs == null ?
                (CCommandErrorQueue*)IntPtr.Zero :
                msgs.m_pCCommandErrorQueue;

            bool bResult = m_pCGDTConeCircle->Compute((GDTActualNominal)which, pErrors, pConfig);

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

            bool bResult = m_pCGDTConeCircle->Compute((GDTActualNominal)which, (CCommandErrorQueue*)IntPtr.Zero, pConfig);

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
        /// Get all of the strings that can be saved to storage from a GdtConeCircle object.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
            return (base.GetStrings());
        }

        /// <summary>
        /// Get all of the integers that can be saved to storage from a GdtConeCircle object.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection coll = base.GetIntegers();

            // The enum is stored by its integer value, so reordering GdtConeCircleType members
            // would change how saved files load.
            coll.Add(new GdtPersistancePair("Type", (int)Type));

            return (coll);
        }

        /// <summary>
        /// Get all of the doubles that can be saved to storage from a GdtConeCircle object.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetDoubles()
        {
            GdtPersistancePairCollection coll = base.GetDoubles();

            coll.Add(new GdtPersistancePair("Diameter", Diameter));
            // Both doubles are always written, whatever the Type, so LoadObject can stop once it
            // has found the two.
            coll.Add(new GdtPersistancePair("Distance", Distance));

            return (coll);
        }

        /// <summary>
        /// Get all of the features that can be saved to storage from a GdtConeCircle object.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetFeatures()
        {
            GdtPersistancePairCollection coll = base.GetFeatures();

            GdtSimpleCone feat = m_pGdtSimpleCone;
            if (feat != null)
            {
                // The IUnknown pointer value serves as the pair's name, giving each referenced
                // object an identity key; the reference is released once the pointer is read.
                IntPtr pUnknown = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(feat);
                GdtPersistancePair pair = new GdtPersistancePair(pUnknown.ToString(), m_pGdtSimpleCone);
                coll.Add(pair);
                System.Runtime.InteropServices.Marshal.Release(pUnknown);
            }

            return (coll);
        }

        /// <summary>
        /// Get all of the annotations that can be saved to storage from a GdtConeCircle object.
        /// </summary>
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetAnnotations()
        {
            return (base.GetAnnotations());
        }

        /// <summary>
        /// Get all of the related objects that can be saved to storage from a GdtConeCircle object.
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
                // This only checks whether the cone was listed before the add below; the pair is
                // added either way.
                for (i = 0; i < current.Count; i++)
                    if (current[i].NamedObject.Equals(m_pGdtSimpleCone))
                        bExists = true;

                IntPtr pUnknown = System.Runtime.InteropServices.Marshal.GetIUnknownForObject(m_pGdtSimpleCone);
                GdtPersistancePair pair = new GdtPersistancePair(pUnknown.ToString(), m_pGdtSimpleCone);
                current.Add(pair);
                System.Runtime.InteropServices.Marshal.Release(pUnknown);

                // Walking the cone's own references only on first sight stops shared or cyclic
                // references from being expanded again.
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
        /// Load all valid persistance data into this GdtConeCircle object.
        /// </summary>
        [ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            if (version != m_version)
                return (false);

            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
                return (false);

            // Load integers
            int nFoundCount = 0;
            int i;
            for (i = 0; integers != null && i < integers.Count; i++)
            {
                GdtPersistancePair pair = integers[i];
                if (pair.Name.CompareTo("Type") == 0)
                {
                    nFoundCount++;
                    // The stored integer is cast straight to the enum, so an out-of-range value is
                    // kept as is.
                    this.Type = (GdtConeCircleType)(int)pair.NamedObject;
                }
                if (nFoundCount >= 1)
                    break;
            }

            // Load doubles
            nFoundCount = 0;
            for (i = 0; doubles != null && i < doubles.Count; i++)
            {
                GdtPersistancePair pair = doubles[i];
                if (pair.Name.CompareTo("Diameter") == 0)
                {
                    nFoundCount++;
                    this.Diameter = (double)pair.NamedObject;
                }
                else if (pair.Name.CompareTo("Distance") == 0)
                {
                    nFoundCount++;
                    this.Distance = (double)pair.NamedObject;
                }
                // The scan stops once Diameter and Distance have both been seen, or after two
                // matches if one name repeats.
                if (nFoundCount >= 2)
                    break;
            }


            // Load features
            if (features != null && features.Count > 0)
            {
                // Only the first feature entry is used and taken as the cone; if it is not a
                // GdtSimpleCone, the cone is set to null.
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
            return (Module1.ResourceString("IDS_CONECIRCLE"));
        }

        /// <summary>
        /// Releases the native cone circle object.
        /// </summary>
        /// <param name="disposing">Specifies a value indicating whether the method was called by the IDisposable.Dispose method.</param>
        /// <summary>
        /// Releases the native object with the size it was allocated with.
        /// </summary>
        private unsafe void ReleaseNativeObject()
        {
            if (m_pCGDTConeCircle != (CGDTConeCircle*)IntPtr.Zero)
            {
                Module1.ReleaseObject(m_pCGDTConeCircle, 480ul);
                m_pCGDTConeCircle = (CGDTConeCircle*)IntPtr.Zero;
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
