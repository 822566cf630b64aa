/*
 * Carries a NominalModifiedAction, fixed at construction, to event handlers and exposes it
 * read-only through Action to both .NET and COM callers.
 */
using System;
using System.Runtime.InteropServices;

namespace MidaVex.GdtAnalysis
{
    [ComVisible(true), Guid("74FA4351-7610-43E7-9FE5-5D7086E1A391")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [CLSCompliant(true)]
    public class NominalModifiedEventArgs : EventArgs
    {
        /// <summary>
        /// Assigned only in the constructor, so Action always returns the value the event was
        /// raised with.
        /// </summary>
        private NominalModifiedAction m_action;

        public NominalModifiedEventArgs(NominalModifiedAction action)
        {
            m_action = action;
        }

        [ComVisible(true)]
        public NominalModifiedAction Action { get { return m_action; } }
    }
}
