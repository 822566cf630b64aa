// C# replacement of the native core (namespace GDTAnalysis): memory and the object model that every
// native type shares.
//
// Every native object (CGDT*, IGDT*, queues, configuration, probe and comp points, statistics...) is a
// block of unmanaged memory whose first field is an IntPtr holding a GCHandle to a managed state
// object. The Construct function of the type allocates the state and attaches it; the destroy or
// release function frees the handle. All types of one cast chain (IGDTObject <- IGDTFeature <-
// IGDTSimpleCircle <- CGDTBestfitCircle, ...) read the same handle, so the reinterpreting casts of the
// managed code reach the same state object, and the virtual methods of the state stand for the C++
// virtual calls.
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// operator new: a zero-filled block of the given size.
    /// </summary>
    internal static unsafe void* @new(ulong size)
    {
        IntPtr block = Marshal.AllocHGlobal((IntPtr)(long)size);
        byte* p = (byte*)block;
        for (ulong i = 0; i < size; i++)
        {
            p[i] = 0;
        }
        return (void*)block;
    }

    /// <summary>
    /// Attaches a managed state object to the native block p, whose first 8 bytes hold the handle.
    /// </summary>
    internal static unsafe T* AttachState<T>(T* p, GDTAnalysis.NativeState state) where T : unmanaged
    {
        if (p != null)
        {
            state.Self = (IntPtr)p;
            *(IntPtr*)p = GCHandle.ToIntPtr(GCHandle.Alloc(state));
        }
        return p;
    }

    /// <summary>
    /// The state object attached to the native block p, or null for a null or released block.
    /// </summary>
    internal static unsafe TState GetState<TState>(void* p) where TState : GDTAnalysis.NativeState
    {
        return p == null ? null : GetState<TState>(*(IntPtr*)p);
    }

    /// <summary>
    /// The state object behind a handle field (the first field of every native struct).
    /// </summary>
    internal static TState GetState<TState>(IntPtr handle) where TState : GDTAnalysis.NativeState
    {
        return handle == IntPtr.Zero ? null : GCHandle.FromIntPtr(handle).Target as TState;
    }

    /// <summary>
    /// The native destructor: frees the handle of the block's state. The block itself stays, so the
    /// caller frees it with delete and its allocation size.
    /// </summary>
    internal static unsafe void DestroyState(void* p)
    {
        if (p != null && *(IntPtr*)p != IntPtr.Zero)
        {
            GCHandle handle = GCHandle.FromIntPtr(*(IntPtr*)p);
            if (handle.Target is GDTAnalysis.NativeState state && state.Self == (IntPtr)p)
            {
                state.Self = IntPtr.Zero;
            }
            handle.Free();
            *(IntPtr*)p = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Destroys the state of p and frees the block with the size it was allocated with.
    /// </summary>
    internal static unsafe void ReleaseObject(void* p, ulong size)
    {
        if (p != null)
        {
            DestroyState(p);
            delete(p, size);
        }
    }
}

namespace GDTAnalysis
{
    /// <summary>
    /// Base of every managed state object behind a native block.
    /// </summary>
    internal abstract class NativeState
    {
        /// <summary>
        /// The native block this state is attached to (zero once released).
        /// </summary>
        internal IntPtr Self;

        /// <summary>
        /// The COM-style reference count used by AddRef and Release.
        /// </summary>
        internal int RefCount = 1;
    }
}
