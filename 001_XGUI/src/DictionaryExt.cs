/*
 * Pairs a Dictionary for lookup with a List of keys for order. Every write updates both, and reads
 * by index go through the list and then the map.
 */
using System.Collections;
using System.Collections.Generic;

// A dictionary that keeps its keys in a list: enumeration, Keys[i], GetValue(i) and RemoveAt(i) follow insertion order,
// or the order Sort gave.
public class DictionaryExt<K, V> : IEnumerable<KeyValuePair<K, V>>
{
    public List<K> mList;
    private readonly Dictionary<K, V> m_Map;

    public DictionaryExt() : this(0)
    {
    }

    public DictionaryExt(int capacity)
    {
        mList = new List<K>(capacity);
        m_Map = new Dictionary<K, V>(capacity);
    }

    public int Count
    {
        get { return mList.Count; }
    }

    /// <summary>
    /// Returns mList itself, not a copy, so edits through it change the key order without touching
    /// the map.
    /// </summary>
    public List<K> Keys
    {
        get { return mList; }
    }

    public IEnumerable<V> Values
    {
        get
        {
            for (int i = 0; i < mList.Count; i++)
            {
                yield return m_Map[mList[i]];
            }
        }
    }

    public V this[K key]
    {
        get { return m_Map[key]; }
        set
        {
            // A new key is appended at the end; assigning to an existing key keeps its position.
            if (!m_Map.ContainsKey(key))
            {
                mList.Add(key);
            }
            m_Map[key] = value;
        }
    }

    public void Add(K key, V value)
    {
        // The map is written first, so a duplicate key throws here before the list is touched.
        m_Map.Add(key, value);
        mList.Add(key);
    }

    public bool Remove(K key)
    {
        if (!m_Map.Remove(key))
        {
            return false;
        }
        // Removing from the list is a linear search over the keys.
        mList.Remove(key);
        return true;
    }

    public void RemoveAt(int index)
    {
        // An out-of-range index throws on mList[index] before the map is changed.
        m_Map.Remove(mList[index]);
        mList.RemoveAt(index);
    }

    public V GetValue(int index)
    {
        return m_Map[mList[index]];
    }

    public bool ContainsKey(K key)
    {
        return m_Map.ContainsKey(key);
    }

    public bool TryGetValue(K key, out V value)
    {
        return m_Map.TryGetValue(key, out value);
    }

    public void Clear()
    {
        m_Map.Clear();
        mList.Clear();
    }

    public void Sort()
    {
        // Only the key list is reordered; values follow because they are looked up by key.
        mList.Sort();
    }

    public void Sort(IComparer<K> comparer)
    {
        mList.Sort(comparer);
    }

    public IEnumerator<KeyValuePair<K, V>> GetEnumerator()
    {
        for (int i = 0; i < mList.Count; i++)
        {
            yield return new KeyValuePair<K, V>(mList[i], m_Map[mList[i]]);
        }
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
