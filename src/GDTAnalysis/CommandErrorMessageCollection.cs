using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.InteropServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    [GuidAttribute("74767F0E-3333-4EAB-B9EF-F3BC4953700F"),ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual), CLSCompliant(true)]
    [Description("A collection of ErrorMessage objects returned from a command.")]
    public partial class CommandErrorMessageCollection : CollectionBase, IDisposable
    {
        //! Constructor.
        /*! Creates an empty collection*/
        unsafe public CommandErrorMessageCollection()
        {
            // The size of 32 bytes must match the size passed to delete below.
            CCommandErrorQueue* mem = (CCommandErrorQueue*)Module1.@new(32ul);
            bool constructed = false;
            CCommandErrorQueue* tmp = null;
            try
            {
                // A null allocation leaves the queue handle null.
                if (mem != null) tmp = Module1.CCommandErrorQueueConstruct(mem);
                constructed = true;
            }
            finally
            {
                // Releases the storage only if the native constructor threw.
                if (!constructed) Module1.delete(mem, 32ul);
            }
            m_pCCommandErrorQueue = tmp;
        }


        //! An internal object containing the error queue.
        unsafe internal CCommandErrorQueue* m_pCCommandErrorQueue;

        /*! \return the error message at the specified zero based index.*/
        virtual new public MidaVex.GdtAnalysis.ErrorMessage this[int index]
        {
            get
            {
                // Hides the CollectionBase indexer so the result is typed and read-only here. An
                // index outside 0 to Count-1 throws ArgumentOutOfRangeException.
                return (ErrorMessage)InnerList[index];
            }
        }

        //! Search for an error message in the collection.
        /*! \return the index of a specified value or -1 if its not in the collection.*/
        [Description("Returns the index for an error message.")]
        public int IndexOf(ErrorMessage value)
        {
            // Returns -1 when the value is not present.
            return InnerList.IndexOf(value);
        }

        //! Search for an error in the collection.        
        /*! \return a True if error is found.*/
        [Description("True if error is contained in the collection.")]
        [return: MarshalAs(UnmanagedType.VariantBool)] 
        public bool Contains(ErrorMessage value)
        {
            return InnerList.Contains(value);
        }
		
        /// <summary>
        /// Brings the list up to date with the native queue: one ErrorMessage per queued message,
        /// oldest first. The queue only grows, so the messages already listed stay as they are.
        /// </summary>
        unsafe internal void Update()
        {
            CCommandErrorQueue* queue = m_pCCommandErrorQueue;
            int count = (queue != null) ? queue->GetCount() : 0;
            if (InnerList.Count > count) InnerList.Clear();
            for (int i = InnerList.Count; i < count; i++)
            {
                ErrorMessage message = new ErrorMessage();
                message.SetErrorMessage(queue->GetAt(i), false);
                InnerList.Add(message);
            }
        }

        /// <summary>
        /// Releases the native queue with its 32-byte allocation size; a second call does nothing.
        /// </summary>
        unsafe private void FreeNativeObject()
        {
            Module1.ReleaseObject(m_pCCommandErrorQueue, 32ul);
            m_pCCommandErrorQueue = null;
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
            // Frees the native queue. Suppressing finalization avoids a second release.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

    }
}
