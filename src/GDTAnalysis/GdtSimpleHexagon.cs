using System;
using System.Runtime.InteropServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.ExceptionServices;
using System.ComponentModel;

using GDTAnalysis;
namespace MidaVex.GdtAnalysis
{
    /// <summary>
    /// A simple hexagon object, base class for all hexagon feature types.
    /// </summary>
    [ComVisible(true),
    ClassInterface(ClassInterfaceType.AutoDual),
    Description("A simple hexagon object, base class for all hexagon feature types."),
    Guid("40385B8E-E4D0-4621-A22B-B8D8ABCD8447"),
    CLSCompliant(true)]
    public abstract class GdtSimpleHexagon : GdtFeature, IGdtPersistance
    {
         /// <summary>
         /// Static, so every instance writes the same value under "SimpleHexagonVersion"; changing
         /// it changes what all saved hexagons record.
         /// </summary>
         private static int m_version = 1; 
        /// <summary>
        /// Hidden from COM even though the class exposes an AutoDual class interface.
        /// </summary>
        [ComVisible(false)]
        public override int GetVersion() 
        {
            return m_version;
        }
        
        // IGdtPersistance :
        #region IGdtPersistance Members
      
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetStrings()
        {
			// Hexagons add no strings of their own, so only the base entries are saved.
			return base.GetStrings();
        }
      
        [ComVisible(false)]
        public override GdtPersistancePairCollection GetIntegers()
        {
            GdtPersistancePairCollection coll = base.GetIntegers();
            // The version is appended after the base entries, so a base key set comes first in the
            // collection.
            coll.Add(new GdtPersistancePair("SimpleHexagonVersion", m_version));
			return coll;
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
            GdtPersistancePairCollection coll = base.GetRelatedObjects();
			// The nominal hexagon is stored under the key "NomHexagon", next to the related
			// objects from the base.
			coll.Add(new GdtPersistancePair("NomHexagon", GetNomHexagon()));
			return coll;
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
        #endregion // end partial : IGdtPersistance Members
        /// <summary>
        /// Protected constructor.
        /// </summary>
        unsafe protected GdtSimpleHexagon()
        {
            bool disposing = false;
            try
            {
                unsafe
                {
                    m_pGDTSimpleHexagon = null;
                }

                // Set only once the body has run, so the finally block disposes the base only when
                // construction threw before reaching this line.
                disposing = true;
            }
            finally
            { 
                // In case of exception, we must dispose the base.
                if (disposing == false) base.Dispose(true);
            }
        }

        /// <summary>
        /// Sets the GDTSimpleHexagon pointer to the native object.
        /// </summary>
        /// <param name="obj">A pointer to the native GDTSimpleHexagon object.</param>
        unsafe private protected void SetSimpleHexagon(IGDTSimpleHexagon* obj)
        {
            m_pGDTSimpleHexagon = obj;
            // The base keeps the same native object as an IGDTFeature pointer, so this field and
            // the base always point to one object once set.
            this.SetFeature((IGDTFeature*)obj);
        }

        unsafe private IGDTSimpleHexagon* m_pGDTSimpleHexagon;

        [Description("Returns the nominal hexagon.")]
        public unsafe MidaVex.Geometry.GeoHexagon GetNomHexagon()
        {
            MidaVex.Geometry.GeoHexagon result = new MidaVex.Geometry.GeoHexagon();
            if (m_pGDTSimpleHexagon != null)
            {
                m_pGDTSimpleHexagon->GetNomHexagon((global::GDTAnalysis.CHexagon*)result.GetNativePointer());
            }
            return result;
        }

        [Description("Sets the nominal hexagon.")]
        public unsafe void SetNomHexagon(MidaVex.Geometry.GeoHexagon value)
        {
            if (m_pGDTSimpleHexagon != null && value != null && value.GetNativePointer() != null)
            {
                m_pGDTSimpleHexagon->SetNomHexagon((global::GDTAnalysis.CHexagon*)value.GetNativePointer());
                raise_OnNominalModified(this, new NominalModifiedEventArgs(NominalModifiedAction.FeatureGeometric));
            }
        }

        [Description("Returns the actual (fitted) hexagon after Compute, null before.")]
        public unsafe MidaVex.Geometry.GeoHexagon GetActHexagon()
        {
            if (m_pGDTSimpleHexagon == null)
            {
                return null;
            }
            MidaVex.Geometry.GeoHexagon result = new MidaVex.Geometry.GeoHexagon();
            if (!m_pGDTSimpleHexagon->GetActHexagon((global::GDTAnalysis.CHexagon*)result.GetNativePointer()))
            {
                result.Dispose();
                return null;
            }
            return result;
        }

        /// <summary>
        /// Reads back the nominal hexagon saved by GetRelatedObjects, after the base levels.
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
                if (pair.Name.CompareTo("NomHexagon") == 0 && pair.NamedObject is MidaVex.Geometry.GeoHexagon)
                {
                    SetNomHexagon((MidaVex.Geometry.GeoHexagon)pair.NamedObject);
                }
            }
            return true;
        }

#region IDisposable Members

        /// <summary>
        /// Releases the resources of this object when disposed explicitly.
        /// </summary>
        private void DisposeManaged()
        {
            ReleaseNativePointer();
        }

        /// <summary>
        /// Forgets the pointer to the native object.
        /// </summary>
        unsafe private void ReleaseNativePointer()
        {
            // This only forgets the pointer and does not release the native object; that cleanup
            // is left to the base Dispose.
            m_pGDTSimpleHexagon = null;
        }

        #region The GC finalizer and the managed code Dispose call
        /// <summary>
        /// Dispose method of this object resources.
        /// This method is called when disposing this object through Dispose(), or through the finalizer when the garbage collector destroys this object.
        /// </summary> 
        /// <param name="disposing">Set if the Dispose was called explicitly by the managed application code.</param> 
        /// <remarks>
        /// Dispose() calls Dispose(true), then calls SuppressFinalize so that the Dispose is not called twice in the managed memory.<br/>
        /// The GC calls Dispose(false), letting this object do its finalization.<br/>
        /// In both cases this object forgets its native object pointer, 
        /// then notifies the base object to Dispose its resources.
        /// </remarks> 
         // Protected overridable Dispose routine
        // Create a virtual function Dispose that derived classes can override.
        // Indicate whether this object is disposing (MarshalAs converts the native "bool" to C# "bool") :		
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)     
        {
            // Dispose method was called by user code.           
            if (disposing)
            {
                // Dispose of Managed Objects           
                try
                {
                    // The finally block makes sure base.Dispose(true) still runs if forgetting the
                    // pointer throws.
                    DisposeManaged();
                }
                finally
                {
                    // Dispose of Unmanaged resources      
                    base.Dispose(true);
                }
            }
            // Dispose method was called by GC.
            else
            {
                // The finalizer path clears the pointer directly instead of going through
                // DisposeManaged; both paths end with the pointer null before the base runs.
                try
                {
                    // Dispose of Unmanaged resources    
                    unsafe
                    {
                        // Forget the pointer to the native object.
                        m_pGDTSimpleHexagon = null;
                    }
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }
        #endregion // end partial : The GC finalizer and the managed code Dispose call

#endregion // end partial: IDisposable Members

    } // class : GdtSimpleHexagon
} // namespace MidaVex.GdtAnalysis
