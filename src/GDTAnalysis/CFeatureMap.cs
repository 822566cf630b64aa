/*
 * Keeps one lazily created CFeatureMap wrapping an unmanaged map pointer; TheInstance creates it
 * on first call under a lock on the type, and DisposeMemory hands any held pointer to Module1.jfw.
 */
using MidaVex;
namespace MidaVex.GdtAnalysis
{
    internal class CFeatureMap
    {
        private unsafe CFeatureMapUnmanaged* m_map;

        // instance of the singleton
        private static CFeatureMap m_inst;

        protected internal static CFeatureMap TheInstance()
        {
            lock (typeof(CFeatureMap))
            {
                if (m_virgin == 0)
                {
                    m_inst = new CFeatureMap();
                    m_virgin = 1;
                }
            }
            return m_inst;
        }

        protected internal unsafe void DisposeMemory()
        {
            lock (this)
            {
                CFeatureMapUnmanaged* map = m_map;
                if (map != null)
                {
                    Module1.jfw(map, 1u);
                    // Nulling the field means a second DisposeMemory call skips Module1.jfw
                    // instead of passing the same pointer again.
                    m_map = null;
                }
                m_virgin = 0;
            }
        }

        // class (static) data
        private static int m_virgin = 0;
    }
}
