/*
 * Generic pools that hand out reused objects to cut allocations. ListPool and DictionaryPool wrap
 * an ObjectPool that empties each collection when it is released, while Pool<T> reuses objects
 * with no callbacks. Every ObjectPool constructed, including the static ones behind these
 * wrappers, adds itself to ObjectPoolStatic.s_AllObjectPool. Callers pair each Get with one
 * Release and must not use the object after releasing it.
 */
using System.Collections.Generic;

public class ObjectPoolStatic
{
    public static List<PoolInterface> s_AllObjectPool = new List<PoolInterface>();
}

public static class ListPool<T>
{
    /// <summary>
    /// Clear runs on release, so Get returns either a fresh list or one already emptied.
    /// </summary>
    static readonly ObjectPool<List<T>> s_ListPool = new ObjectPool<List<T>>(null, Clear);

    static void Clear(List<T> l) { l.Clear(); }

    public static List<T> Get() { return s_ListPool.Get(); }

    public static void Release(List<T> toRelease) { s_ListPool.Release(toRelease); }
}

public static class DictionaryPool<K,V>
{
    static readonly ObjectPool<Dictionary<K,V>> s_DicPool = new ObjectPool<Dictionary<K,V>>(null, Clear);

    static void Clear(Dictionary<K,V> l) { l.Clear(); }

    public static Dictionary<K,V> Get() { return s_DicPool.Get(); }

    public static void Release(Dictionary<K,V> toRelease) { s_DicPool.Release(toRelease); }
}


public static class Pool<T> where T : new()
{
    /// <summary>
    /// With no callbacks, a reused object keeps whatever state it had when released.
    /// </summary>
    static readonly ObjectPool<T> s_ObjectPool = new ObjectPool<T>(null, null);

    public static T Get() { return s_ObjectPool.Get(); }

    public static void Release(T element) { s_ObjectPool.Release(element); }
}

/// <summary>
/// A stack of released objects handed out again by Get; it lists itself in ObjectPoolStatic.s_AllObjectPool for the
/// profiler.
/// </summary>
public class ObjectPool<T> : PoolInterface where T : new()
{
    private readonly Stack<T> m_Stack = new Stack<T>();
    private readonly System.Action<T> m_ActionOnGet;
    private readonly System.Action<T> m_ActionOnRelease;

    /// <summary>
    /// Counts only objects created inside Get; ClearAll subtracts the ones it drops.
    /// </summary>
    public int countAll { get; private set; }

    /// <summary>
    /// Example: Get creates 5 objects and 2 are released, so countAll 5 minus countInactive 2 gives
    /// 3 active.
    /// </summary>
    public int countActive { get { return countAll - countInactive; } }

    public int countInactive { get { return m_Stack.Count; } }

    public System.Type objectType { get { return typeof(T); } }

    public System.Collections.ICollection collection { get { return m_Stack; } }

    public ObjectPool() : this(null, null)
    {
    }

    public ObjectPool(System.Action<T> actionOnGet, System.Action<T> actionOnRelease)
    {
        m_ActionOnGet = actionOnGet;
        m_ActionOnRelease = actionOnRelease;
        ObjectPoolStatic.s_AllObjectPool.Add(this);
    }

    public T Get()
    {
        T element;
        if (m_Stack.Count == 0)
        {
            element = new T();
            countAll++;
        }
        else
        {
            element = m_Stack.Pop();
        }
        if (m_ActionOnGet != null)
        {
            m_ActionOnGet(element);
        }
        return element;
    }

    public void Release(T element)
    {
        // Only the top of the stack is compared, so a repeated release is caught only when it
        // directly follows the first release of that object.
        if (m_Stack.Count > 0 && ReferenceEquals(m_Stack.Peek(), element))
        {
            UnityEngine.Debug.LogError("Internal error. Trying to destroy object that is already released to pool.");
            return;
        }
        if (m_ActionOnRelease != null)
        {
            m_ActionOnRelease(element);
        }
        m_Stack.Push(element);
    }

    public void ClearAll()
    {
        // The dropped objects were all inactive, so countActive stays the same.
        countAll -= m_Stack.Count;
        m_Stack.Clear();
    }
}
