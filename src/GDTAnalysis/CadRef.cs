using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    [Guid("804DFCE7-9EDE-4D50-8451-CB2A54D75369"),ComVisible(true)]
    [Description("A CAD Reference object.")]
    [ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true)]
    public partial class CadRef : ICloneable,IGdtPersistance, IDisposable
    {
        //! Constructor.
        unsafe public CadRef()
        {
            // Raw storage is allocated first and the native constructor runs on it in place. The
            // size of 72 bytes must match the size passed to delete below.
            CCadReference* mem = (CCadReference*)Module1.@new(72ul);
            bool constructed = false;
            CCadReference* tmp = null;
            try
            {
                // If allocation returns null, tmp stays null and the object has no native handle.
                // Code that reads the handle must allow for null.
                if (mem != null) tmp = Module1.CCadReferenceConstruct(mem);
                constructed = true;
            }
            finally
            {
                // Reached only when the native constructor throws. The storage is released so it
                // is not leaked, and the exception still propagates.
                if (!constructed) Module1.delete(mem, 72ul);
            }
            // The field is set only after construction finished, so it never points at half-built
            // memory.
            m_pCCadReference = tmp;
        }


        /// The current version.
        static private int m_version = 1;

        /// The internal CAD reference handle.
        unsafe CCadReference* m_pCCadReference;

        //! Get the current version.
        /*! 
            By convention if the loaded object is not equal to the version of the object, its not loaded.
            \return The current version.
        */
        [ComVisible(false)]
        public virtual int GetVersion()
        {
            // Shared by all instances. LoadObject rejects any other version.
            return m_version;
        }


        //! Get all the named strings that the object contains.
        /*! 
            \return A list of all the name value pairs that represent the referenced strings.
        */
        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetStrings()
        {
            GdtPersistancePairCollection obj = new GdtPersistancePairCollection();
            // These names must match the ones LoadObject looks for.
            obj.Add(new GdtPersistancePair("CadIdentifier", this.CadIdentifier));
            obj.Add(new GdtPersistancePair("CadFile", this.CadFile));
            return obj;
        }


        //! Get all the named integers that the object contains.
        /*! 
            \return A list of all the name value pairs that represent the referenced integers.
        */
        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetIntegers()
        {
            return new GdtPersistancePairCollection();
        }


        //! Get all the named doubles that the object contains.
        /*! 
            \return A list of all the name value pairs that represent the referenced doubles.
        */
        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetDoubles()
        {
            return new GdtPersistancePairCollection();
        }

        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetFeatures()
        {
            return new GdtPersistancePairCollection();
        }

        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetAnnotations()
        {
            return new GdtPersistancePairCollection();
        }

        [ComVisible(false)]
        public virtual GdtPersistancePairCollection GetRelatedObjects()
        {
            return new GdtPersistancePairCollection();
        }

        [ComVisible(false)]
        public virtual GdtPersistancePairCollection ReferencedFeatures(GdtPersistancePairCollection current)
        {
            return current;
        }

        [ComVisible(false)]
        public virtual GdtPersistancePairCollection ReferencedAnnotations(GdtPersistancePairCollection current)
        {
            return current;
        }

        //! Initialize from a collection of name value pairs.
        /*! 
            \return True if the object loaded ok, otherwise false.
        */
        [ComVisible(false)]
        public virtual bool LoadObject(int version, GdtPersistancePairCollection integers, GdtPersistancePairCollection doubles, GdtPersistancePairCollection strings, GdtPersistancePairCollection features, GdtPersistancePairCollection annotations, GdtPersistancePairCollection relatedobjects)
        {
            // A version mismatch changes nothing and returns false.
            if (version != m_version) return false;

            int cnt = 0;
            // A null strings collection is treated as empty. The current values are kept and true
            // is still returned.
            for (int n = 0; strings != null && n < strings.Count; ++n)
            {
                GdtPersistancePair i = strings[n];
                if (i.Name.CompareTo("CadIdentifier") == 0)
                {
                    ++cnt;
                    // The cast throws InvalidCastException if the stored value is not a string. A
                    // null value is accepted.
                    CadIdentifier = (string)i.NamedObject;
                }
                else if (i.Name.CompareTo("CadFile") == 0)
                {
                    ++cnt;
                    CadFile = (string)i.NamedObject;
                }

                // cnt counts matches, not distinct names. Two CadIdentifier pairs end the scan
                // before a later CadFile is read. Unknown names are skipped.
                if (cnt >= 2) break;
            }
            // True means only that the version matched. Names that are absent keep their previous
            // values.
            return true;
        }


        [Description("The CAD identifier.")]
        unsafe public string CadIdentifier
        {
            get { return m_pCCadReference != null ? m_pCCadReference->GetCadIdentifier() : string.Empty; }
            set { if (m_pCCadReference != null) m_pCCadReference->SetCadIdentifier(value); }
        }

        [Description("The CAD file.")]
        unsafe public string CadFile
        {
            get { return m_pCCadReference != null ? m_pCCadReference->GetCadFile() : string.Empty; }
            set { if (m_pCCadReference != null) m_pCCadReference->SetCadFile(value); }
        }

        [Description("Method to clone the object.")]
        public virtual object Clone()
        {
            CadRef copy = new CadRef();
            copy.CadIdentifier = this.CadIdentifier;
            copy.CadFile = this.CadFile;
            return copy;
        }

        [ComVisible(false)]
        unsafe public CCadReference* GetInternalObject()
        {
            return m_pCCadReference;
        }
        /* Implementation of IDisposable*/
        private void ExplicitDisposal()
        {
            FreeNativeObject();
        }

        unsafe private void FreeNativeObject()
        {
            Module1.ReleaseObject(m_pCCadReference, 72ul);
            m_pCCadReference = null;
        }




        /// <summary>
        /// Lets this method handle corrupted-state exceptions raised by native code.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            // Both branches free the native object. The flag only tells whether the call came from
            // Dispose or from finalization.
            if (disposing)
            {
                ExplicitDisposal();
            }
            else
            {
                FreeNativeObject();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            // The native object is already freed, so finalization has nothing left to do.
            System.GC.SuppressFinalize(this);
        }

    }
}
