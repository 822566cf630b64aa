// C# replacement of the native core: the runtime pieces. These are the C++/CLI module support that
// src/GDTAnalysis.NET.cs and src/ModuleSupport use (module load and unload bookkeeping, the atexit
// tables, the cookie lock), the C++ library records that the Module1 wrappers take (map, iterator and
// buffer layouts in NativeLayouts), and the native maps behind MidaVex.Mapping.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Set once the module's startup has run (LoadModuleSafely); read by IsNativeStartupComplete.
    /// </summary>
    [FixedAddressValueType]
    internal static bool ModuleStartupDone;

    /// <summary>
    /// True while the per-process initialization of the default domain stands.
    /// </summary>
    [FixedAddressValueType]
    internal static bool PerProcessInitialized;

    /// <summary>
    /// Number of loaded modules that still have to run their exit processing.
    /// </summary>
    [FixedAddressValueType]
    internal static int ModulesToExit;

    /// <summary>
    /// True while the native initialization stands; _cexit runs only then.
    /// </summary>
    [FixedAddressValueType]
    internal static bool NativeInitialized;

    /// <summary>
    /// True while the native initialization made from the type constructor stands.
    /// </summary>
    [FixedAddressValueType]
    internal static bool NativeInitializedFromTypeConstructor;

    /// <summary>
    /// Begin of the per-process exit table (encoded), its size in slots, and its end (encoded).
    /// </summary>
    [FixedAddressValueType]
    internal static unsafe delegate*<void>* ExitTableBegin;

    [FixedAddressValueType]
    internal static ulong ExitTableSize;

    [FixedAddressValueType]
    internal static unsafe delegate*<void>* ExitTableEnd;

    /// <summary>
    /// Where the native startup stands.
    /// </summary>
    internal static __scrt_native_startup_state __scrt_current_native_startup_state;

    /// <summary>
    /// The reason of the DllMain call under way; none (all bits set) outside DllMain.
    /// </summary>
    internal static uint __scrt_native_dllmain_reason = uint.MaxValue;

    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [System.Security.SuppressUnmanagedCodeSecurity]
    [System.Security.SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    public static extern unsafe void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Whether the module has per-process initializers. The C# replacement has none.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasPerProcessInitializers()
    {
        return false;
    }

    /// <summary>
    /// Whether the module has native initializers. The C# replacement has none.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool HasNativeInitializers()
    {
        return false;
    }

    /// <summary>
    /// Initializes the default domain: the per-process and native parts that exist and have not
    /// run yet are marked as run.
    /// </summary>
    [SecurityCritical]
    internal static void InitializeDefaultDomain()
    {
        if (ShouldRunNativeExit())
        {
            if (HasPerProcessInitializers())
            {
                PerProcessInitialized = true;
            }
            if (HasNativeInitializers())
            {
                NativeInitialized = true;
                NativeInitializedFromTypeConstructor = true;
                __scrt_current_native_startup_state = __scrt_native_startup_state.__scrt_native_startup_initialized;
            }
        }
    }

    /// <summary>
    /// The module startup: default domain, then the unload events. Each step sets the message
    /// that a failure reports.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void StartModule(LanguageSupport* e)
    {
        ModuleStartupDone = true;
        SetDefaultAppDomainError(e);
        RegisterUnloadEvents(e);
        HandlerCount = 1;
    }

    /// <summary>
    /// Run by the last module to unload: the default domain's exit processing, if it was
    /// initialized.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void RunDefaultDomainExit()
    {
        if (PerProcessInitialized || NativeInitialized || NativeInitializedFromTypeConstructor)
        {
            OnExitCallback(null);
        }
    }

    /// <summary>
    /// Stores the cookie object behind a new handle.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void StoreCookie(object value)
    {
        GCHandle handle = GCHandle.Alloc(value);
        StartupCookie = GCHandle.ToIntPtr(handle).ToPointer();
    }

    /// <summary>
    /// The cookie object, or null when none is stored.
    /// </summary>
    [SecurityCritical]
    internal static object GetCookie()
    {
        ValueType value = GetCookieValue();
        return value == null ? null : ((GCHandle)value).Target;
    }

    /// <summary>
    /// Frees the cookie handle.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void FreeCookie()
    {
        ValueType value = GetCookieValue();
        if (value != null)
        {
            ((GCHandle)value).Free();
            StartupCookie = null;
        }
    }

    /// <summary>
    /// Runs the application domain's exit table, newest entry first, and frees it.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void _app_exit_callback()
    {
        RunExitTable(ref __onexitbegin_app_domain, ref __onexitend_app_domain);
        __exit_list_size_app_domain = 0;
    }

    /// <summary>
    /// Runs the per-process exit table, newest entry first, and frees it.
    /// </summary>
    [SecurityCritical]
    internal static unsafe void _exit_callback()
    {
        RunExitTable(ref ExitTableBegin, ref ExitTableEnd);
        ExitTableSize = 0;
    }

    private static unsafe void RunExitTable(ref delegate*<void>* begin, ref delegate*<void>* end)
    {
        if (begin == null)
        {
            return;
        }
        delegate*<void>* first = (delegate*<void>*)DecodePointer(begin);
        delegate*<void>* last = (delegate*<void>*)DecodePointer(end);
        begin = null;
        end = null;
        for (delegate*<void>* slot = last - 1; slot >= first; slot--)
        {
            delegate*<void> function = (delegate*<void>)DecodePointer(*slot);
            if (function != null)
            {
                function();
            }
        }
        Marshal.FreeHGlobal((IntPtr)first);
    }

    /// <summary>
    /// Destroys count elements of size bytes from ptr on, the last one first.
    /// </summary>
    [SecurityCritical]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    internal static unsafe void __ehvec_dtor(void* ptr, ulong size, ulong count, delegate*<void*, void> destructor)
    {
        byte* element = (byte*)ptr + size * count;
        while (count > 0)
        {
            element -= size;
            destructor(element);
            count--;
        }
    }

    /// <summary>
    /// Frees the storage of a three-pointer buffer (first, last, end) and empties it.
    /// </summary>
    internal static unsafe void FreeBuffer(NativeLayouts.NativeBuffer* buffer)
    {
        if (buffer->_Myfirst != null)
        {
            Marshal.FreeHGlobal((IntPtr)buffer->_Myfirst);
        }
        buffer->_Myfirst = null;
        buffer->_Mylast = null;
        buffer->_Myend = null;
    }

    /// <summary>
    /// The doubles between first and last of a buffer of doubles.
    /// </summary>
    internal static unsafe double[] BufferValues(NativeLayouts.NativeBlock35* buffer)
    {
        if (buffer == null || buffer->_Myfirst == null)
        {
            return new double[0];
        }
        double[] values = new double[buffer->_Mylast - buffer->_Myfirst];
        for (int i = 0; i < values.Length; i++)
        {
            values[i] = buffer->_Myfirst[i];
        }
        return values;
    }

    /// <summary>
    /// Number of entries of the annotation map.
    /// </summary>
    internal static unsafe ulong MapSize(NativeLayouts.AnnotationMapTree* map)
    {
        GDTAnalysis.ObjectMapState state = GetState<GDTAnalysis.ObjectMapState>(map);
        return state == null ? 0UL : (ulong)state.Entries.Count;
    }

    /// <summary>
    /// Number of entries of the feature map.
    /// </summary>
    internal static unsafe ulong MapSize(NativeLayouts.FeatureMapTree* map)
    {
        GDTAnalysis.ObjectMapState state = GetState<GDTAnalysis.ObjectMapState>(map);
        return state == null ? 0UL : (ulong)state.Entries.Count;
    }
}

/// <summary>
/// Where the native startup stands.
/// </summary>
internal enum __scrt_native_startup_state
{
    __scrt_native_startup_not_initialized = 0,
    __scrt_native_startup_initializing = 1,
    __scrt_native_startup_initialized = 2
}

/// <summary>
/// Progress of a step of the module startup.
/// </summary>
internal enum Progress
{
    NotStarted = 0,
    Started = 1,
    Completed = 2
}

/// <summary>
/// An 8-byte slot holding a GCHandle.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct GcHandleSlot
{
    private long m_handle;
}

/// <summary>
/// The module's startup object: its first field is the handle of the message that a failed load
/// reports.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 8)]
internal struct LanguageSupport
{
    private GcHandleSlot m_message;
}

/// <summary>
/// Names this module (its metadata handle resolves method tokens).
/// </summary>
internal class ThisModule
{
}

/// <summary>
/// Thrown when the module fails to load.
/// </summary>
[Serializable]
internal class ModuleLoadException : Exception
{
    public ModuleLoadException(string message) : base(message)
    {
    }

    public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
    {
    }

    protected ModuleLoadException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }
}

/// <summary>
/// Thrown when the cleanup after a failed load fails too: keeps both exceptions.
/// </summary>
[Serializable]
internal class ModuleLoadExceptionHandlerException : ModuleLoadException
{
    public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
    {
        NestedException = nestedException;
    }

    protected ModuleLoadExceptionHandlerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }

    /// <summary>
    /// The exception raised while cleaning up.
    /// </summary>
    public Exception NestedException { get; }
}

/// <summary>
/// The native block of the annotation map (16 bytes): the handle of its entries.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal unsafe struct CAnnotationMapUnmanaged
{
    public IntPtr m_state;

    /// <summary>
    /// Adds or replaces the entry of key.
    /// </summary>
    public void Insert(IntPtr key, object value)
    {
        Module1.GetState<GDTAnalysis.ObjectMapState>(m_state).Entries[key] = value;
    }

    /// <summary>
    /// Removes the entry of key, if any.
    /// </summary>
    public void Erase(IntPtr key)
    {
        Module1.GetState<GDTAnalysis.ObjectMapState>(m_state).Entries.Remove(key);
    }

    /// <summary>
    /// The value of key, or null.
    /// </summary>
    public object Find(IntPtr key)
    {
        object value;
        return Module1.GetState<GDTAnalysis.ObjectMapState>(m_state).Entries.TryGetValue(key, out value) ? value : null;
    }
}

/// <summary>
/// The native block of the feature map (16 bytes): the handle of its entries.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 16)]
internal unsafe struct CFeatureMapUnmanaged
{
    public IntPtr m_state;

    /// <summary>
    /// Adds or replaces the entry of key.
    /// </summary>
    public void Insert(IntPtr key, object value)
    {
        Module1.GetState<GDTAnalysis.ObjectMapState>(m_state).Entries[key] = value;
    }

    /// <summary>
    /// Removes the entry of key, if any.
    /// </summary>
    public void Erase(IntPtr key)
    {
        Module1.GetState<GDTAnalysis.ObjectMapState>(m_state).Entries.Remove(key);
    }

    /// <summary>
    /// The value of key, or null.
    /// </summary>
    public object Find(IntPtr key)
    {
        object value;
        return Module1.GetState<GDTAnalysis.ObjectMapState>(m_state).Entries.TryGetValue(key, out value) ? value : null;
    }
}

namespace GDTAnalysis
{
    /// <summary>
    /// State of a native map from native object to its managed wrapper; the map holds its
    /// wrappers alive (counted references).
    /// </summary>
    internal sealed class ObjectMapState : NativeState
    {
        internal readonly Dictionary<IntPtr, object> Entries = new Dictionary<IntPtr, object>();
    }

    /// <summary>
    /// Base of the objective functions of the datum fits.
    /// </summary>
    public unsafe partial struct CObjectiveFunction
    {
        public IntPtr m_state;
    }

    /// <summary>
    /// Objective function of a common datum fit; starts with the CObjectiveFunction layout.
    /// </summary>
    public unsafe partial struct CCommonDatumObjectiveFunction
    {
        public IntPtr m_state;
    }

    /// <summary>
    /// Statistics kept inside another object; starts with the CStatistics layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 80)]
    public unsafe struct CStatisticsInternal
    {
        public CStatistics Statistics;
    }
}

namespace NativeLayouts
{
    /// <summary>
    /// A buffer of three pointers: first element, one past the last element, end of storage.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal unsafe struct NativeBuffer
    {
        public void* _Myfirst;
        public void* _Mylast;
        public void* _Myend;
    }

    /// <summary>A buffer (24 bytes) laid out as NativeBuffer.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal unsafe struct NativeBlock33
    {
        public void* _Myfirst;
        public void* _Mylast;
        public void* _Myend;
    }

    /// <summary>A buffer (24 bytes) laid out as NativeBuffer.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal unsafe struct NativeBlock14
    {
        public void* _Myfirst;
        public void* _Mylast;
        public void* _Myend;
    }

    /// <summary>A buffer of doubles (24 bytes) laid out as NativeBuffer.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    internal unsafe struct NativeBlock35
    {
        public double* _Myfirst;
        public double* _Mylast;
        public double* _Myend;
    }

    /// <summary>The annotation map (16 bytes): the handle of its entries.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct AnnotationMapTree
    {
        public IntPtr m_state;
    }

    /// <summary>The annotation map as constructed (16 bytes).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct AnnotationStdMap
    {
        public IntPtr m_state;
    }

    /// <summary>The feature map (16 bytes): the handle of its entries.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct FeatureMapTree
    {
        public IntPtr m_state;
    }

    /// <summary>The feature map as constructed (16 bytes).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct FeatureStdMap
    {
        public IntPtr m_state;
    }

    /// <summary>The annotation map an iterator belongs to (16 bytes).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct IteratedAnnotationMap
    {
        public IntPtr m_state;
    }

    /// <summary>The feature map an iterator belongs to (16 bytes).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal struct IteratedFeatureMap
    {
        public IntPtr m_state;
    }

    /// <summary>A node of the annotation map (48 bytes).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    internal unsafe struct AnnotationMapNode
    {
        public void* _Left;
        public void* _Parent;
        public void* _Right;
    }

    /// <summary>A node of the feature map (48 bytes).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 48)]
    internal unsafe struct FeatureMapNode
    {
        public void* _Left;
        public void* _Parent;
        public void* _Right;
    }

    /// <summary>An iterator of the annotation map: the node it stands on.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct AnnotationMapIteratorBase
    {
        public AnnotationMapNode* _Ptr;
    }

    /// <summary>Annotation map iterator (AnnotationMapIteratorBase layout).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct AnnotationMapConstIterator
    {
        public AnnotationMapNode* _Ptr;
    }

    /// <summary>Annotation map iterator (AnnotationMapIteratorBase layout).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct AnnotationMapIterator
    {
        public AnnotationMapNode* _Ptr;
    }

    /// <summary>Annotation map iterator (AnnotationMapIteratorBase layout).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct AnnotationMapUncheckedIterator
    {
        public AnnotationMapNode* _Ptr;
    }

    /// <summary>An iterator of the feature map: the node it stands on.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct FeatureMapIteratorBase
    {
        public FeatureMapNode* _Ptr;
    }

    /// <summary>Feature map iterator (FeatureMapIteratorBase layout).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct FeatureMapConstIterator
    {
        public FeatureMapNode* _Ptr;
    }

    /// <summary>Feature map iterator (FeatureMapIteratorBase layout).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct FeatureMapIterator
    {
        public FeatureMapNode* _Ptr;
    }

    /// <summary>Feature map iterator (FeatureMapIteratorBase layout).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal unsafe struct FeatureMapUncheckedIterator
    {
        public FeatureMapNode* _Ptr;
    }

    /// <summary>A pair of annotation map iterators (a range).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal unsafe struct NativeCursorPair
    {
        public AnnotationMapNode* First;
        public AnnotationMapNode* Second;
    }

    /// <summary>A range of the annotation map (NativeCursorPair layout).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal unsafe struct AnnotationMapRange
    {
        public AnnotationMapNode* First;
        public AnnotationMapNode* Second;
    }

    /// <summary>A pair of feature map iterators (a range).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal unsafe struct NativeLinkPair
    {
        public FeatureMapNode* First;
        public FeatureMapNode* Second;
    }

    /// <summary>A range of the feature map (NativeLinkPair layout).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal unsafe struct FeatureMapRange
    {
        public FeatureMapNode* First;
        public FeatureMapNode* Second;
    }

    /// <summary>The container base of an iterator; it holds nothing.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 1)]
    internal struct _Container_base0
    {
    }

    /// <summary>An iterator over an array of uint: its container and the element it stands on.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal unsafe struct UintArrayIteratorBase
    {
        public _Container_base0* _Container;
        public uint* _Ptr;
    }

    /// <summary>Iterator over an array of uint (UintArrayIteratorBase layout).</summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    internal unsafe struct UintArrayIterator
    {
        public _Container_base0* _Container;
        public uint* _Ptr;
    }
}
