using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.ComponentModel;

namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A simple cylinder feature object, base class for all cylinder feature types.
    /// </summary>
    [ComVisible(true)]
    [GuidAttribute("319B1BBF-5236-409E-9315-B7E25A763C7D")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Description("A simple cylinder feature object, base class for all cylinder feature types.")]
    [CLSCompliant(true)]
    public abstract partial class GdtSimpleCylinder : GdtFeature, GdtAnalysis.IGdtPersistance
    {
        /// <summary>
        /// This version is separate from GeoCylinder's. It is also saved as the
        /// SimpleCylinderVersion integer.
        /// </summary>
        private static int m_version = 1;

        /// <summary>
        /// The same native object the base feature holds, typed as a simple cylinder. It is null
        /// until SetSimpleCylinder is called. Disposal only clears this field and never frees the
        /// object.
        /// </summary>
        unsafe private global::GDTAnalysis.IGDTSimpleCylinder* m_pGDTSimpleCylinder;

        [Description("Returns the nominal cylinder.")]
        public unsafe MidaVex.Geometry.GeoCylinder GetNomCylinder()
        {
            MidaVex.Geometry.GeoCylinder result = new MidaVex.Geometry.GeoCylinder();
            if (m_pGDTSimpleCylinder != null)
            {
                m_pGDTSimpleCylinder->GetNomCylinder((global::GDTAnalysis.CCylinder*)result.GetNativePointer());
            }
            return result;
        }

        [Description("Sets the nominal cylinder.")]
        public unsafe void SetNomCylinder(MidaVex.Geometry.GeoCylinder value)
        {
            if (m_pGDTSimpleCylinder != null && value != null && value.GetNativePointer() != null)
            {
                m_pGDTSimpleCylinder->SetNomCylinder((global::GDTAnalysis.CCylinder*)value.GetNativePointer());
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }
        }

        [Description("Returns the actual (fitted) cylinder after Compute, null before.")]
        public unsafe MidaVex.Geometry.GeoCylinder GetActCylinder()
        {
            if (m_pGDTSimpleCylinder == null)
            {
                return null;
            }
            MidaVex.Geometry.GeoCylinder result = new MidaVex.Geometry.GeoCylinder();
            if (!m_pGDTSimpleCylinder->GetActCylinder((global::GDTAnalysis.CCylinder*)result.GetNativePointer()))
            {
                result.Dispose();
                return null;
            }
            return result;
        }

        /// <summary>
        /// Reads back the nominal cylinder saved by GetRelatedObjects, after the base levels.
        /// </summary>
        [ComVisible(false)]
        public override bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            if (!base.LoadObject(version, integers, doubles, strings, features, annotations, relatedobjects))
            {
                return false;
            }
            for (int i = 0; relatedobjects != null && i < relatedobjects.Count; i++)
            {
                GdtPersistancePair pair = relatedobjects[i];
                if (pair.Name.CompareTo("NomCylinder") == 0 && pair.NamedObject is MidaVex.Geometry.GeoCylinder)
                {
                    SetNomCylinder((MidaVex.Geometry.GeoCylinder)pair.NamedObject);
                }
            }
            return true;
        }

        /// <summary>
        /// Version number, increment when changing the structure of objects.
        /// </summary>
        /// <returns>m_version</returns>
        [ComVisible(false)]
        override public int GetVersion()
        {
            // Returns this class's version rather than the base version, so LoadObject calls are
            // checked against it.
            return m_version;
        }

        /// <summary>
        /// None for this class.
        /// </summary>
        /// <returns>None for this class</returns>
        [ComVisible(false)]
        override public GdtPersistancePairCollection GetStrings()
        {
            return base.GetStrings();
        }

        /// <summary>
        /// Saves version number as an integer for use with LoadObject. Otherwise none.
        /// </summary>
        /// <returns>Version number</returns>
        [ComVisible(false)]
        override public GdtPersistancePairCollection GetIntegers()
        {
            // The version is appended after the base integers, so base pairs keep their place and
            // this pair comes last.
            GdtPersistancePairCollection coll = base.GetIntegers();
            int version = m_version;
            coll.Add(new GdtPersistancePair("SimpleCylinderVersion",version));
            return coll;
        }

        /// <summary>
        /// None for this class.
        /// </summary>
        /// <returns>None for this class</returns>
        [ComVisible(false)]
        override public GdtPersistancePairCollection GetDoubles()
        {
            return base.GetDoubles();
        }

        /// <summary>
        /// None for this class.
        /// </summary>
        /// <returns>None for this class</returns>
        [ComVisible(false)]
        override public GdtPersistancePairCollection GetFeatures()
        {
            return base.GetFeatures();
        }

        /// <summary>
        /// None for this class.
        /// </summary>
        /// <returns>None for this class</returns>
        [ComVisible(false)]
        override public GdtPersistancePairCollection GetAnnotations()
        {
            return base.GetAnnotations();
        }

        /// <summary>
        /// Includes nominal cylinder used to define cylinder type feature.
        /// </summary>
        /// <returns>Nominal cylinder obtained from GetNomCylinder</returns>
        [ComVisible(false)]
        override public GdtPersistancePairCollection GetRelatedObjects()
        {
            GdtPersistancePairCollection coll = base.GetRelatedObjects();
            // The nominal cylinder is passed as a related object under the name NomCylinder, so it
            // can be given back to LoadObject.
            coll.Add(new GdtPersistancePair("NomCylinder", GetNomCylinder()));
            return coll;
        }

        /// <summary>
        /// None for this class.
        /// </summary>
        /// <param name="current">Current features saved</param>
        /// <returns>Passed current</returns>
        [ComVisible(false)]
        override public GdtAnalysis.GdtPersistancePairCollection ReferencedFeatures( GdtAnalysis.GdtPersistancePairCollection current )
        {
            return base.ReferencedFeatures( current );
        }
  
        /// <summary>
        /// None for this class.
        /// </summary>
        /// <param name="current">Current annotations saved</param>
        /// <returns>Passed current</returns>
        [ComVisible(false)]
        override public GdtAnalysis.GdtPersistancePairCollection ReferencedAnnotations(GdtAnalysis.GdtPersistancePairCollection current)
        {
            return base.ReferencedAnnotations(current);
        }
  
        /// <summary>
        /// Constructor, should only be called internally.
        /// </summary>
        unsafe protected GdtSimpleCylinder()
        {
            // Same pattern as other constructors: if setup throws, the base is disposed.
            bool ok = false;
            try
            {
                m_pGDTSimpleCylinder = null;
                ok = true;
            }
            finally
            {
                if (!ok) base.Dispose(true);
            }
        }

        /// <summary>
        /// Sets the object the current pointer references.
        /// </summary>
        /// <param name="obj">GDTAnalysis.IGDTSimpleCylinder pointer to set</param>
        unsafe private protected void SetSimpleCylinder(global::GDTAnalysis.IGDTSimpleCylinder* obj)
        {
            // Both this field and the base feature pointer must refer to the same object. This
            // field is set first, then the base receives it as an IGDTFeature.
            m_pGDTSimpleCylinder = obj;
            SetFeature((global::GDTAnalysis.IGDTFeature*)obj);
        }

        unsafe private void Dispose()
        {
            // Only forgets the pointer, because the native object is not owned by this field.
            m_pGDTSimpleCylinder = null;
        }

        [HandleProcessCorruptedStateExceptions]
        override protected unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // True means explicit disposal, false the finalizer path. Either way the pointer is
            // cleared and the base disposal runs from a finally block.
            if (disposing)
            {
                try
                {
                    Dispose();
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
                    m_pGDTSimpleCylinder = null;
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
    }
}
