/*
 * Lazily builds one CAnnotationMap whose m_map points at a 64-byte native block from Module1.@new,
 * initialized in place by Module1.ConstructAnnotationTree. TheInstance is the way in: its first
 * call runs the private constructor, and later calls return the stored m_inst.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

namespace std
{
	[DebugInfoInPDB]
	[MiscellaneousBits(65)]
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 16)]
	internal struct _Fac_node
	{
		private long _Next;
	}
}
[DebugInfoInPDB]
[MiscellaneousBits(65)]
[NativeCppClass]
[StructLayout(LayoutKind.Sequential, Size = 36)]
internal struct _s__RTTIBaseClassDescriptor2
{
	private int pTypeDescriptor;
}
namespace std
{
	[DebugInfoInPDB]
	[MiscellaneousBits(64)]
	[NativeCppClass]
	[StructLayout(LayoutKind.Sequential, Size = 8)]
	internal struct _Iterator_base_aux
	{
		private long _Container;
	}
}
// class <CAnnotationMap>
internal class CAnnotationMap
{
	// method <TheInstance>
	protected internal static CAnnotationMap TheInstance()
	{
		// m_virgin turns 1 only after the constructor returns, so if the constructor throws, it
		// stays 0 and the next call tries again.
		if (m_virgin == 0)
		{
			m_inst = new CAnnotationMap();
			m_virgin = 1;
		}
		return m_inst;
	}

	// field <m_virgin>
	private static int m_virgin = 0;

	// field <m_map>
	private unsafe CAnnotationMapUnmanaged* m_map;

	// field <m_inst>
	private static CAnnotationMap m_inst;

	// field <m_lock>
	private bool m_lock;

	// method <CAnnotationMap>
	private unsafe CAnnotationMap()
	{
		CAnnotationMapUnmanaged* pValue;
		unsafe
		{
			m_lock = false;
			pValue = (CAnnotationMapUnmanaged*)Module1.@new(64u);
			bool flag = false;
			CAnnotationMapUnmanaged* result;
			try
			{
				if (pValue != null)
				{
					Module1.ConstructAnnotationTree((std.AnnotationTree*)pValue);
					result = pValue;
					flag = true;
				}
				else
				{
					// A null allocation is not an error here: m_map just ends up null.
					result = null;
					flag = true;
				}
			}
			finally
			{
				// flag is still false only when ConstructAnnotationTree threw, so the block is
				// freed before the exception leaves.
				if (!flag)
				{
					Module1.delete(pValue);
				}
			}
			m_map = result;
		}
	}
}
