/*
 * Find gives null for a key never added, and Add replaces any value already stored under that key.
 */
using System.Collections.Generic;

namespace Tangent.Game
{
    // A cache of values by key.
    public class GenericPool<K, V> where V : class
    {
        private readonly Dictionary<K, V> m_items = new Dictionary<K, V>();

        public V Find(K key)
        {
            V value;
            return m_items.TryGetValue(key, out value) ? value : null;
        }

        public void Add(K key, V value)
        {
            m_items[key] = value;
        }
    }
}
