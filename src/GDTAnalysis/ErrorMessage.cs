/*
 * Wraps a native error message record for COM and .NET callers. The constructor allocates and
 * builds a 112-byte native object, the read-only properties fetch its number and severity through
 * Module1, and SetErrorMessage overwrites its contents from another native message, as
 * CommandErrorMessageCollection.Update does for each queued entry. Each accessor checks the native
 * pointer first, so an object whose allocation returned null, or that has been disposed, reports
 * number 0 and severity NoError.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    [Guid("C4B63718-DB10-4D23-8665-3F5545E60B96"),ComVisible(true)]
    [Description("A error message object.")]
    [ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true)]
    public partial class ErrorMessage : IDisposable
    {
        /// <summary>
        /// ErrorSeverity casts the native integer directly to this type, so a native value of 2
        /// reads as WarningError, and a value outside 0 to 4 still casts without error.
        /// </summary>
        [Guid("D6840CA0-AF55-4FD5-83BF-CE8523644A66"), ComVisible(true)]
        [Description("The severity of the error message.")]
        public enum Severity
        {
            NoError = 0,
            InfoError = 1,
            WarningError = 2,
            SevereError = 3,
            FatalError = 4
        }

        //! Constructor.
        /*! Creates a generic GDTAnalysis error object.*/        
        unsafe public ErrorMessage()
        {
            // A null result from the allocator skips construction and leaves the pointer null,
            // which the accessors treat as an empty message; if the native constructor throws, the
            // finally block returns the 112 bytes because constructed is still false.
            CErrorMessage* mem = (CErrorMessage*)Module1.@new(112ul);
            bool constructed = false;
            CErrorMessage* tmp = null;
            try
            {
                if (mem != null) tmp = Module1.CErrorMessageConstruct(mem);
                constructed = true;
            }
            finally
            {
                if (!constructed) Module1.delete(mem, 112ul);
            }
            m_pCErrorMessage = tmp;
            m_bRaw = false;
        }

        /// Pointer to the internal error message
        [ComVisible(false)]
        unsafe private CErrorMessage* m_pCErrorMessage;

        /// True if raw.
        private bool m_bRaw;

        /*! \return the error message number.*/           
        [Description("Returns the error number.")]
        unsafe public int ErrorNumber
        {            
            get
            {
                int val = 0;
                CErrorMessage* tmp = m_pCErrorMessage;
                if (tmp!=null) val = Module1.CErrorMessageGetNumber(tmp);
                return val;
            }
        }

        /*! \return the error message severity.*/           
        [Description("Returns the error severity.")]
        public Severity ErrorSeverity
        {
            get
            {
                int val = 0;
                unsafe
                {
                    CErrorMessage* tmp = m_pCErrorMessage;
                    if (tmp!=null) val = Module1.CErrorMessageGetSeverity(tmp);
                }               
                return (Severity) val;
            }
        }

        //! Set the error message.
        /*! Creates a copy of the specified CErrorMessage.*/            
        [ComVisible(false)]
        unsafe internal void SetErrorMessage(CErrorMessage* obj, bool raw)
        {
            CErrorMessage* tmp = this.m_pCErrorMessage;
            // Copying happens only when both pointers are set, but the raw flag is stored even
            // when nothing was copied.
            if ((tmp!=null)&&(obj!=null)) Module1.CErrorMessageAssign(tmp, obj);      
            m_bRaw = raw;
        }

        /// <summary>
        /// Releases the native message with its 112-byte allocation size; a second call does
        /// nothing.
        /// </summary>
        unsafe private void FreeNativeObject()
        {
            // Uses the same 112-byte size as the allocation; nulling the pointer afterward makes
            // later property reads fall back to 0.
            Module1.ReleaseObject(m_pCErrorMessage, 112ul);
            m_pCErrorMessage = null;
        }

        /* Implementation of IDisposable*/
        private void ExplicitDisposal()
        {
            FreeNativeObject();
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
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
            // Suppression follows the release so the runtime does not finalize an object whose
            // native memory has already been handed back.
            System.GC.SuppressFinalize(this);
        }
    }
}
