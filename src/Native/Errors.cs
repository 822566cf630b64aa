// C# replacement of the native core: the error queue (CCommandErrorQueue) that commands report into,
// its messages (CErrorMessage) and the error string (errorstring).
//
// A command that fails reports with Module1.AddError(errs, ...); errs may be null, and then the message
// goes to the process-wide queue that ErrorMessageCollection shows. CommandErrorMessageCollection.Update
// reads a queue back into ErrorMessage objects.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GDTAnalysis;

internal partial class Module1
{
    /// <summary>
    /// Number and severity (ErrorMessage.Severity.SevereError) of a message reported by text only.
    /// </summary>
    internal const int GenericErrorNumber = 1;
    internal const int SevereErrorSeverity = 3;

    /// <summary>
    /// How many of the latest messages reported without a queue are kept.
    /// </summary>
    internal const int UnqueuedErrorCapacity = 256;

    private static unsafe CCommandErrorQueue* s_unqueuedErrors;

    /// <summary>
    /// Constructs an empty error queue in the 32-byte block p.
    /// </summary>
    internal static unsafe CCommandErrorQueue* CCommandErrorQueueConstruct(CCommandErrorQueue* p)
    {
        return AttachState(p, new ErrorQueueState());
    }

    /// <summary>
    /// Reports an error with the generic number and severe severity. A null errs sends it to the
    /// process-wide queue.
    /// </summary>
    internal static unsafe void AddError(CCommandErrorQueue* errs, string text)
    {
        AddError(errs, GenericErrorNumber, SevereErrorSeverity, text);
    }

    /// <summary>
    /// Reports an error with its number and severity (the values of ErrorMessage.Severity). A null
    /// errs sends it to the process-wide queue.
    /// </summary>
    internal static unsafe void AddError(CCommandErrorQueue* errs, int number, int severity, string text)
    {
        CErrorMessage* message = (CErrorMessage*)@new(112ul);
        CErrorMessageConstruct(message);
        ErrorMessageState state = GetState<ErrorMessageState>(message);
        state.Number = number;
        state.Severity = severity;
        state.Text = text ?? string.Empty;
        if (errs == null)
        {
            errs = UnqueuedErrors();
        }
        ErrorQueueState queue = GetState<ErrorQueueState>(errs);
        queue.Messages.Add((IntPtr)message);
        if (errs == s_unqueuedErrors && queue.Messages.Count > UnqueuedErrorCapacity)
        {
            ReleaseObject((void*)queue.Messages[0], 112ul);
            queue.Messages.RemoveAt(0);
        }
    }

    /// <summary>
    /// The process-wide queue of messages reported without a queue (made on first use).
    /// </summary>
    internal static unsafe CCommandErrorQueue* UnqueuedErrors()
    {
        lock (typeof(ErrorQueueState))
        {
            if (s_unqueuedErrors == null)
            {
                s_unqueuedErrors = CCommandErrorQueueConstruct((CCommandErrorQueue*)@new(32ul));
            }
            return s_unqueuedErrors;
        }
    }

    /// <summary>
    /// Constructs an empty message (number 0, severity 0, no text) in the 112-byte block p.
    /// </summary>
    internal static unsafe CErrorMessage* CErrorMessageConstruct(CErrorMessage* p)
    {
        return AttachState(p, new ErrorMessageState());
    }

    /// <summary>
    /// Copies number, severity and text of src into dst.
    /// </summary>
    internal static unsafe CErrorMessage* CErrorMessageAssign(CErrorMessage* dst, CErrorMessage* src)
    {
        ErrorMessageState to = GetState<ErrorMessageState>(dst);
        ErrorMessageState from = GetState<ErrorMessageState>(src);
        to.Number = from.Number;
        to.Severity = from.Severity;
        to.Text = from.Text;
        return dst;
    }

    internal static unsafe int CErrorMessageGetNumber(CErrorMessage* p)
    {
        return GetState<ErrorMessageState>(p).Number;
    }

    internal static unsafe int CErrorMessageGetSeverity(CErrorMessage* p)
    {
        return GetState<ErrorMessageState>(p).Severity;
    }
}

namespace GDTAnalysis
{
    public unsafe partial struct CCommandErrorQueue
    {
        /// <summary>
        /// Number of messages in the queue.
        /// </summary>
        public int GetCount()
        {
            ErrorQueueState s = Module1.GetState<ErrorQueueState>(m_state);
            return s == null ? 0 : s.Messages.Count;
        }

        /// <summary>
        /// The message at the zero based index, oldest first.
        /// </summary>
        public CErrorMessage* GetAt(int index)
        {
            return (CErrorMessage*)Module1.GetState<ErrorQueueState>(m_state).Messages[index];
        }
    }

    /// <summary>
    /// An error message (112 bytes): number, severity and text.
    /// </summary>
    public unsafe partial struct CErrorMessage
    {
        public IntPtr m_state;
    }

    /// <summary>
    /// An error text (40 bytes): the handle of the text.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    public unsafe partial struct errorstring
    {
        public IntPtr m_state;
    }

    /// <summary>
    /// State of an error queue: its messages, native CErrorMessage blocks of 112 bytes that the
    /// queue owns.
    /// </summary>
    internal sealed class ErrorQueueState : NativeState
    {
        internal readonly List<IntPtr> Messages = new List<IntPtr>();

        /// <summary>
        /// The queue's messages go with it once its handle is freed.
        /// </summary>
        ~ErrorQueueState()
        {
            foreach (IntPtr message in Messages)
            {
                unsafe
                {
                    Module1.ReleaseObject((void*)message, 112ul);
                }
            }
            Messages.Clear();
        }
    }

    /// <summary>
    /// State of an error message.
    /// </summary>
    internal sealed class ErrorMessageState : NativeState
    {
        internal int Number;
        internal int Severity;
        internal string Text = string.Empty;
    }
}
