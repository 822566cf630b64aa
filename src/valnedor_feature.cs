/*
 * Gives CFeatureMap the same single-instance setup as CAnnotationMap. On its first TheInstance
 * call, the private constructor allocates 64 bytes, builds a FeatureTree in place and stores the
 * pointer in m_map.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Microsoft.VisualC;

[DebugInfoInPDB]
[StructLayout(LayoutKind.Sequential, Size = 64)]
[NativeCppClass]
[MiscellaneousBits(64)]
internal struct CAnnotationMapUnmanaged
{
	private long dummy;
}
[StructLayout(LayoutKind.Sequential, Size = 64)]
[DebugInfoInPDB]
[NativeCppClass]
[MiscellaneousBits(64)]
internal struct CFeatureMapUnmanaged
{
	private long dummy;
}
// class <CFeatureMap>
internal class CFeatureMap
{
	// method <TheInstance>
	protected internal static CFeatureMap TheInstance()
	{
		if (m_virgin == 0)
		{
			m_inst = new CFeatureMap();
			m_virgin = 1;
		}
		return m_inst;
	}

	// field <m_virgin>
	private static int m_virgin = 0;

	// field <m_map>
	private unsafe CFeatureMapUnmanaged* m_map;

	// field <m_inst>
	private static CFeatureMap m_inst;

	// field <m_lock>
	private bool m_lock;

	// method <CFeatureMap>
	private unsafe CFeatureMap()
	{
		CFeatureMapUnmanaged* pValue;
		unsafe
		{
			m_lock = false;
			// The request matches the declared Size of CFeatureMapUnmanaged, so the struct covers
			// the whole block.
			pValue = (CFeatureMapUnmanaged*)Module1.@new(64u);
			bool flag = false;
			CFeatureMapUnmanaged* result;
			try
			{
				if (pValue != null)
				{
					Module1.ConstructFeatureTree((std.FeatureTree*)pValue);
					result = pValue;
					flag = true;
				}
				else
				{
					// A null block gives a null m_map rather than an exception.
					result = null;
					flag = true;
				}
			}
			finally
			{
				// The block is freed only when ConstructFeatureTree threw, before m_map could
				// point at it.
				if (!flag)
				{
					Module1.delete(pValue);
				}
			}
			m_map = result;
		}
	}
}
