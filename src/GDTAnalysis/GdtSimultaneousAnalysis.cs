/*
 * Runs a simultaneous tolerance evaluation through a native evaluator that the object allocates on
 * construction and frees on disposal. Each evaluate or check call first hands the evaluator the
 * tolerances chosen by the current configuration. It then calls the native routine with an
 * optional error queue and the configuration's native pointer, or null when no configuration is
 * set. The variants that take messages refresh their managed collection from the native queue
 * after the call.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using GDTAnalysis;

namespace MidaVex.GdtAnalysis
{
    [ClassInterface(ClassInterfaceType.AutoDual), Description("An object to analyze tolerances simultaneously."), CLSCompliant(true), Guid("ED9B5824-51C2-46E6-9302-129782931100"), ComVisible(true)]
    public partial class GdtSimultaneousAnalysis : System.IDisposable
    {
        #region Fields

        #region CPP WRAPPER VARIABLES
        /// <summary>
        /// Owned evaluator of 128 bytes, cleared on release. While it is null, HandTolerances hands
        /// nothing over.
        /// </summary>
        private unsafe CSimultaneousEvaluator* m_pCSimultaneousEvaluator;
        #endregion

        /// <summary>
        /// Null means the global configuration applies, both when choosing tolerances and in the
        /// native calls.
        /// </summary>
        private CommandConfiguration m_commandConfiguration;

        #endregion

        #region Wrapper Methods

        #region CPP WRAPPER METHODS
        #region Constructors
        public unsafe GdtSimultaneousAnalysis()
        {
            // The size must match the 128 bytes ReleaseNative frees. If construction throws, the
            // finally block frees the raw block, and there is no base class to clean up.
            CSimultaneousEvaluator* pMemory = (CSimultaneousEvaluator*)Module1.@new(128UL);
            CSimultaneousEvaluator* pEvaluator = null;
            bool constructed = false;
            try
            {
                if (pMemory != null)
                {
                    pEvaluator = Module1.ConstructSimultaneousEvaluator(pMemory);
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    Module1.delete(pMemory, 128UL);
                }
            }
            m_pCSimultaneousEvaluator = pEvaluator;
            m_commandConfiguration = null;
        }
        #endregion

        #region Properties
        [Description("A command specific configuration if not specified, otherwise the global configuration is used.")]
        public CommandConfiguration Configuration
        {
            get
            {
                return m_commandConfiguration;
            }
            set
            {
                m_commandConfiguration = value;
            }
        }
        #endregion

        #region Methods
        [Description("Method to evaluate the tolerance.  A false return signifies an error in evaluation.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public unsafe bool Evaluate()
        {
            // Tolerances are handed over again on every call, so a configuration changed since the
            // last call takes effect here.
            HandTolerances();
            // No error queue is passed, so only the boolean result reports a failure.
            return Module1.EvaluateSimultaneous((ISimultaneousEvaluator*)this.m_pCSimultaneousEvaluator, (CCommandErrorQueue*)null, (m_commandConfiguration != null) ? m_commandConfiguration.m_pCCommandConfiguration : null);
        }

        [Description("Method to check the validity of the tolerance.  A false return signifies an error in the tolerance.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public unsafe bool Check()
        {
            HandTolerances();
            // Same sequence as Evaluate, but calls the native check routine.
            return Module1.CheckSimultaneous((ISimultaneousEvaluator*)this.m_pCSimultaneousEvaluator, (CCommandErrorQueue*)null, (m_commandConfiguration != null) ? m_commandConfiguration.m_pCCommandConfiguration : null);
        }

        [Description("Method to evaluate the tolerance.  A false return signifies an error in evaluation.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public unsafe bool EvaluateWithMsgs(CommandErrorMessageCollection msgs)
        {
            HandTolerances();
            // A null msgs passes a null queue, which matches what Evaluate does.
            bool flag = Module1.EvaluateSimultaneous((ISimultaneousEvaluator*)this.m_pCSimultaneousEvaluator, (msgs != null) ? msgs.m_pCCommandErrorQueue : null, (m_commandConfiguration != null) ? m_commandConfiguration.m_pCCommandConfiguration : null);
            if (msgs != null)
            {
                // Update runs after the native call so that the managed collection reflects the
                // messages queued during it.
                msgs.Update();
            }

            return flag;
        }

        [Description("Method to check the validity of the tolerance.  A false return signifies an error in the tolerance.")]
        [return: MarshalAs(UnmanagedType.VariantBool)]
        public unsafe bool CheckWithMsgs(CommandErrorMessageCollection msgs)
        {
            HandTolerances();
            // Same as EvaluateWithMsgs but runs the check routine. A null msgs again passes a null
            // queue.
            bool flag = Module1.CheckSimultaneous((ISimultaneousEvaluator*)this.m_pCSimultaneousEvaluator, (msgs != null) ? msgs.m_pCCommandErrorQueue : null, (m_commandConfiguration != null) ? m_commandConfiguration.m_pCCommandConfiguration : null);
            if (msgs != null)
            {
                msgs.Update();
            }

            return flag;
        }
        #endregion
        #endregion

        /// <summary>
        /// Hands the tolerances to evaluate together to the native evaluator: the live tolerances
        /// with datums that share this analysis's command configuration (with none, those that use
        /// the global configuration).
        /// </summary>
        private unsafe void HandTolerances()
        {
            if (m_pCSimultaneousEvaluator != null)
            {
                m_pCSimultaneousEvaluator->SetAnnotations(GdtWithDatums.TolerancesSharing(m_commandConfiguration));
            }
        }

        #region Object Cleanup
        private unsafe void Destroy()
        {
            this.ReleaseNative();
        }

        /// <summary>
        /// Releases the native evaluator with the size it was allocated with.
        /// </summary>
        private unsafe void ReleaseNative()
        {
            // The field is cleared before the native release, so a repeated call finds null and
            // does nothing.
            CSimultaneousEvaluator* pEvaluator = m_pCSimultaneousEvaluator;
            if (pEvaluator != null)
            {
                m_pCSimultaneousEvaluator = null;
                Module1.ReleaseObject(pEvaluator, 128UL);
            }
            // The configuration reference is dropped here without being disposed.
            m_commandConfiguration = null;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(bool disposing)
        {
            // Both paths release the same native evaluator.
            if (disposing)
            {
                this.Destroy();

                return;
            }
            this.ReleaseNative();
        }

        #region IDisposable Members
        public void Dispose()
        {
            this.Dispose(true);
            // Finalization is suppressed because the native memory has already been released.
            GC.SuppressFinalize(this);
        }
        #endregion

        #endregion

        #endregion
    }
}
