/*
 * Keeps one lazily created CAnnotationMap wrapping an unmanaged map pointer; TheInstance builds it
 * under a lock on the type, and DisposeMemory passes any held pointer to Module1.jci before
 * clearing it.
 */
using System.Windows.Ink;
using MidaVex;
namespace MidaVex.GdtAnalysis
{
    internal class CAnnotationMap
    {
        private unsafe CAnnotationMapUnmanaged* m_map;

        // instance of the singleton
        private static CAnnotationMap m_inst;

        protected internal static CAnnotationMap TheInstance()
        {
            lock (typeof(CAnnotationMap))
            {
                if (m_virgin == 0)
                {
                    m_inst = new CAnnotationMap();
                    m_virgin = 1;
                }
            }
            return m_inst;
        }

        protected internal unsafe void DisposeMemory()
        {
            lock (this)
            {
                CAnnotationMapUnmanaged* map = m_map;
                if (map != null)
                {
                    Module1.jci(map, 1u);
                    m_map = null;
                }
                // Resetting the flag makes the next TheInstance call create a new object rather
                // than return this disposed one.
                m_virgin = 0;
            }
        }

        // class (static) data
        private static int m_virgin = 0;
    }
}
