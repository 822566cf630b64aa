/*
 * Keeps a process-wide map from native annotation pointers to their managed wrappers, so the same
 * native object yields the same managed object. GDTAnalysis.IsUsingWeakReferences chooses which
 * store Add, GetWrapper and HasReferenceAnnotations use: a weak-reference dictionary or a native
 * reference-counted map. Erase clears both stores. Every instance method locks on the instance,
 * and DisposeMemory frees the native map and lets TheInstance build a new one.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MidaVex.GdtAnalysis;

namespace MidaVex.Mapping
{
	internal class CAnnotationMap
	{
		private Dictionary<IntPtr, WeakReference> m_weakRefMap;
		private unsafe CAnnotationMapUnmanaged* m_refCountedMap;
		/// <summary>
		/// 0 means no instance yet. TheInstance sets it to 1, and DisposeMemory sets it back to 0.
		/// </summary>
		private static int m_virgin = 0;
		private static CAnnotationMap m_inst;
		/// <summary>
		/// Sets up both stores: the weak-reference dictionary and the native reference-counted map
		/// (16 bytes, the size ReleaseAnnotationMap frees).
		/// </summary>
		private unsafe CAnnotationMap()
		{
			m_weakRefMap = new Dictionary<IntPtr, WeakReference>();
			CAnnotationMapUnmanaged* mem = (CAnnotationMapUnmanaged*)Module1.@new(16ul);
			bool constructed = false;
			CAnnotationMapUnmanaged* tmp = null;
			try
			{
				// If allocation returned null, tmp stays null, and the later methods skip the
				// native map.
				if (mem != null) tmp = Module1.InitAnnotationMap(mem);
				constructed = true;
			}
			finally
			{
				// The 16 bytes are freed only when InitAnnotationMap threw.
				if (!constructed) Module1.delete((void*)mem, 16ul);
			}
			m_refCountedMap = tmp;
		}
		protected internal static CAnnotationMap TheInstance()
		{
			// The lock is on the type object, so concurrent first calls create a single instance.
			System.Threading.Monitor.Enter(typeof(CAnnotationMap));
			try
			{
				if (m_virgin == 0)
				{
					m_inst = new CAnnotationMap();
					m_virgin = 1;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(typeof(CAnnotationMap));
			}
			return m_inst;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		protected internal unsafe bool HasReferenceAnnotations()
		{
			bool result = false;
			System.Threading.Monitor.Enter(this);
			try
			{
				if (MidaVex.GdtAnalysis.GDTAnalysis.IsUsingWeakReferences())
				{
					result = m_weakRefMap.Count > 0;
				}
				else
				{
					result = Module1.MapSize((NativeLayouts.AnnotationMapTree*)m_refCountedMap) != 0UL;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
			return result;
		}
		
		/// <summary>
		/// Registers wrapper as the managed object of the native annotation obj, in the store the
		/// weak-reference setting selects. A null obj is not registered.
		/// </summary>
		protected internal unsafe void Add(global::GDTAnalysis.IGDTAnnotation* obj, GdtAnnotation wrapper)
		{
			if (obj == null)
			{
				return;
			}
			System.Threading.Monitor.Enter(this);
			try
			{
				if (MidaVex.GdtAnalysis.GDTAnalysis.IsUsingWeakReferences())
				{
					// An existing entry for the pointer is overwritten.
					m_weakRefMap[(IntPtr)obj] = new WeakReference(wrapper);
				}
				else if (m_refCountedMap != null)
				{
					m_refCountedMap->Insert((IntPtr)obj, wrapper);
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Removes the entry of the native annotation obj from both stores.
		/// </summary>
		protected internal unsafe void Erase(global::GDTAnalysis.IGDTAnnotation* obj)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				// Both stores are cleared whatever the mode, so a mode switch cannot leave an
				// entry behind.
				m_weakRefMap.Remove((IntPtr)obj);
				if (m_refCountedMap != null)
				{
					m_refCountedMap->Erase((IntPtr)obj);
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		/// <summary>
		/// Sets wrapper to the managed object registered for the native annotation obj. wrapper is
		/// left as it is when none is registered or a weak one has been collected.
		/// </summary>
		protected internal unsafe void GetWrapper(global::GDTAnalysis.IGDTAnnotation* obj, ref GdtAnnotation wrapper)
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				object target = null;
				WeakReference weak;
				if (MidaVex.GdtAnalysis.GDTAnalysis.IsUsingWeakReferences())
				{
					if (m_weakRefMap.TryGetValue((IntPtr)obj, out weak))
					{
						target = weak.Target;
					}
				}
				else if (m_refCountedMap != null)
				{
					target = m_refCountedMap->Find((IntPtr)obj);
				}
				GdtAnnotation found = target as GdtAnnotation;
				if (found != null)
				{
					wrapper = found;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}

		protected internal void OnBeforeSerialize()
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (MidaVex.GdtAnalysis.GDTAnalysis.IsUsingWeakReferences())
				{
					foreach (var current in m_weakRefMap.Values)
					{
						object target = current.Target;
						if (target != null)
						{
							// Each live wrapper gets one extra COM reference that is not released
							// here. OnAfterSerialize must follow.
							IntPtr iUnknownForObject = Marshal.GetIUnknownForObject(target);
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		
		protected internal void OnAfterSerialize()
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (MidaVex.GdtAnalysis.GDTAnalysis.IsUsingWeakReferences())
				{
					foreach (var current in m_weakRefMap.Values)
					{
						object target = current.Target;
						if (target != null)
						{
							IntPtr iUnknownForObject = Marshal.GetIUnknownForObject(target);
							Marshal.Release(iUnknownForObject);
							// One more reference is taken and two are released, a net drop of one
							// that balances OnBeforeSerialize for wrappers alive in both calls.
							Marshal.Release(iUnknownForObject);
						}
					}
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
		
		protected internal unsafe void DisposeMemory()
		{
			System.Threading.Monitor.Enter(this);
			try
			{
				if (m_refCountedMap != (CAnnotationMapUnmanaged*) 0)
				{
					Module1.ReleaseAnnotationMap(m_refCountedMap, 1u);
					m_refCountedMap = (CAnnotationMapUnmanaged*) 0;
				}
				m_weakRefMap = null;
				// Reset so that the next TheInstance builds a fresh map.
				m_virgin = 0;
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
	}
}
