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
		private static int m_virgin = 0;
		private static CAnnotationMap m_inst;
		protected internal static CAnnotationMap TheInstance()
		{
			// The lock is taken on the type so that only one instance is created. m_virgin, not a
			// null check on m_inst, decides when to build a new one.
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
				// Only one store is in use, chosen by this setting: the managed weak-reference
				// dictionary or the native reference-counted map.
				if (MidaVex.GdtAnalysis.GDTAnalysis.IsUsingWeakReferences())
				{
					result = m_weakRefMap.Count > 0;
				}
				else
				{
					result = Module1.MapSize((NativeLayouts.Block16Record024*)m_refCountedMap) != 0UL;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
			return result;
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
							// Each live target gets one extra COM reference here, held while
							// saving, so it stays alive.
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
							// This call adds one more reference, so the two Releases drop it and
							// the one taken in OnBeforeSerialize.
							IntPtr iUnknownForObject = Marshal.GetIUnknownForObject(target);
							Marshal.Release(iUnknownForObject);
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
					// The native map is freed before the pointer is set to zero, and the null
					// check makes a second call skip this step.
					Module1.ReleaseAnnotationMap(m_refCountedMap, 1u);
					m_refCountedMap = (CAnnotationMapUnmanaged*) 0;
				}
				m_weakRefMap = null;
				// Resetting the flag makes the next TheInstance call build a new map instead of
				// returning this one, whose maps are now gone.
				m_virgin = 0;
			}
			finally
			{
				System.Threading.Monitor.Exit(this);
			}
		}
	}
}
