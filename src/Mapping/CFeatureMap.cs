/*
 * Maps native feature pointers to their managed GdtFeature wrappers through one shared instance
 * obtained from TheInstance. Each entry goes to one of two stores, and
 * GDTAnalysis.IsUsingWeakReferences picks the store on every call: a dictionary of weak references
 * keyed by pointer, or a native reference-counted map built in the constructor. Every access to
 * the stores happens under a lock on the instance. OnBeforeSerialize and OnAfterSerialize form a
 * pair around serialization. DisposeMemory frees the native map and clears the created flag, so
 * the next TheInstance call builds a fresh instance.
 */
namespace MidaVex.Mapping {
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Runtime.InteropServices;

    using MidaVex.GdtAnalysis;
    using NativeLayouts;

    internal class CFeatureMap {
        #region Private Data Members
        /// <summary>
        /// Entries stay here after their targets are collected, until Erase removes them.
        /// </summary>
        private Dictionary<IntPtr, WeakReference> m_weakRefMap;
        /// <summary>
        /// Null when the native allocation returned null or after DisposeMemory; every method
        /// checks for null before using it.
        /// </summary>
        private unsafe CFeatureMapUnmanaged* m_refCountedMap;
        private static CFeatureMap m_inst;
        /// <summary>
        /// Zero means no instance has been built yet; DisposeMemory sets it back to zero.
        /// </summary>
        private static Int32 m_virgin;
        #endregion

        #region Constructor
        /// <summary>
        /// Sets up both stores: the weak-reference dictionary and the native reference-counted map
        /// (16 bytes, the size ReleaseFeatureMap frees).
        /// </summary>
        private unsafe CFeatureMap() {
            m_weakRefMap = new Dictionary<IntPtr, WeakReference>();
            CFeatureMapUnmanaged* mem = (CFeatureMapUnmanaged*)Module1.@new(16ul);
            Boolean constructed = false;
            CFeatureMapUnmanaged* tmp = null;
            try {
                // If InitFeatureMap throws, constructed stays false and the finally block frees
                // the 16 bytes before the exception leaves the constructor.
                if (mem!=null) tmp = Module1.InitFeatureMap(mem);
                constructed = true;
            }
            finally {
                if (!constructed) Module1.delete((void*)mem, 16ul);
            }
            m_refCountedMap = tmp;
        }

        /// <summary>
        /// This is a singleton class.
        /// </summary>
        protected internal static CFeatureMap TheInstance() {
            // Locking on the type object means two threads calling at once still create only one
            // instance.
            Monitor.Enter(typeof(CFeatureMap));
            try {
                if (m_virgin==0) {
                    m_inst = new CFeatureMap();
                    m_virgin = 1;
                }
            }
            finally {
                Monitor.Exit(typeof(CFeatureMap));
            }
            return m_inst;
        }
        #endregion

        // Use of SyncLock is okay.
        [return: MarshalAs(UnmanagedType.U1)]
        protected internal unsafe Boolean HasReferenceFeatures() {
            Boolean func = false;
            Monitor.Enter(this);
            try {
                if (GDTAnalysis.IsUsingWeakReferences()) {
                    // Counts entries whose weak targets may already be collected, so a true result
                    // does not promise a live wrapper.
                    func = m_weakRefMap.Count>0;
                }
                else {
                    func = Module1.MapSize((FeatureMapTree*)m_refCountedMap)!=0;
                }
            }
            finally {
                Monitor.Exit(this);
            }
            return func;
        }

        /// <summary>
        /// Registers wrapper as the managed object of the native feature obj, in the store the
        /// weak-reference mode selects. A null obj is not registered.
        /// </summary>
        protected internal unsafe void Add(global::GDTAnalysis.IGDTFeature* obj, GdtFeature wrapper) {
            if (obj==null) {
                return;
            }
            Monitor.Enter(this);
            try {
                if (GDTAnalysis.IsUsingWeakReferences()) {
                    // The indexer replaces an earlier entry for the same pointer instead of
                    // throwing on a duplicate key.
                    m_weakRefMap[(IntPtr)obj] = new WeakReference(wrapper);
                }
                else if (m_refCountedMap!=null) {
                    m_refCountedMap->Insert((IntPtr)obj, wrapper);
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes the entry of the native feature obj from both stores.
        /// </summary>
        protected internal unsafe void Erase(global::GDTAnalysis.IGDTFeature* obj) {
            Monitor.Enter(this);
            try {
                // Both stores are cleared whatever the current mode, so no stale entry is left
                // behind in the other store. Removing a missing key does nothing.
                m_weakRefMap.Remove((IntPtr)obj);
                if (m_refCountedMap!=null) {
                    m_refCountedMap->Erase((IntPtr)obj);
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Sets wrapper to the managed object registered for the native feature obj. wrapper is
        /// left as it is when none is registered or a weak one has been collected.
        /// </summary>
        protected internal unsafe void GetWrapper(global::GDTAnalysis.IGDTFeature* obj, ref GdtFeature wrapper) {
            Monitor.Enter(this);
            try {
                Object target = null;
                WeakReference weak;
                if (GDTAnalysis.IsUsingWeakReferences()) {
                    if (m_weakRefMap.TryGetValue((IntPtr)obj, out weak)) {
                        target = weak.Target;
                    }
                }
                else if (m_refCountedMap!=null) {
                    target = m_refCountedMap->Find((IntPtr)obj);
                }
                // A collected weak target or a non-GdtFeature object gives null here, which leaves
                // the caller's wrapper unchanged.
                GdtFeature found = target as GdtFeature;
                if (found!=null) {
                    wrapper = found;
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }

        protected internal void OnBeforeSerialize() {
            Monitor.Enter(this);
            try {
                if (GDTAnalysis.IsUsingWeakReferences()) {
                    foreach (WeakReference item in m_weakRefMap.Values) {
                        Object obj = item.Target;
                        if (obj!=null) {
                            // Taking the IUnknown adds a COM reference that keeps the live wrapper
                            // from being collected during serialization; it is deliberately not
                            // released here.
                            Marshal.GetIUnknownForObject(obj);
                        }
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }

        protected internal void OnAfterSerialize() {
            Monitor.Enter(this);
            try {
                if (GDTAnalysis.IsUsingWeakReferences()) {
                    foreach (WeakReference item in m_weakRefMap.Values) {
                        Object obj = item.Target;
                        if (obj!=null) {
                            IntPtr punk = Marshal.GetIUnknownForObject(obj);
                            IntPtr i = punk;
                            // Two releases: one for the reference just taken above, one for the
                            // reference OnBeforeSerialize took, so the two methods must be called
                            // as a pair.
                            Marshal.Release(punk);
                            Marshal.Release(punk);
                        }
                    }
                }
            }
            finally {
                Monitor.Exit(this);
            }
        }

        protected internal unsafe void DisposeMemory() {
            Monitor.Enter(this);
            try {
                CFeatureMapUnmanaged* refrefs = m_refCountedMap;
                if (refrefs!=null) {
                    // make sure that the feature map gets released.
                    void* dummy = Module1.ReleaseFeatureMap(refrefs, 0x0001);
                    // Nulling the field makes later Add, Erase and GetWrapper calls skip the
                    // native map.
                    m_refCountedMap = null;
                }
                m_weakRefMap = null;
                // Lets TheInstance build a new instance on its next call instead of returning this
                // one.
                m_virgin = 0;
            }
            finally {
                Monitor.Exit(this);
            }
        }
    } // end of class CFeatureMap

} // end of root namespace
