using System.Collections.Generic;

public class ObjectPoolStatic
{
    public static List<PoolInterface> s_AllObjectPool = new List<PoolInterface>();
}

public static class ListPool<T>
{
    /// <summary>
    /// Clear is handed to the pool so a returned list comes back empty and no entries carry over to
    /// the next caller.
    /// </summary>
    static readonly ObjectPool<List<T>> s_ListPool = new ObjectPool<List<T>>(null, Clear);

    static void Clear(List<T> l) { l.Clear(); }

    public static List<T> Get() { return s_ListPool.Get(); }

    public static void Release(List<T> toRelease) { s_ListPool.Release(toRelease); }
}

public static class DictionaryPool<K,V>
{
    /// <summary>
    /// Same pattern as ListPool: a released dictionary is emptied so the next Get starts with no
    /// keys.
    /// </summary>
    static readonly ObjectPool<Dictionary<K,V>> s_DicPool = new ObjectPool<Dictionary<K,V>>(null, Clear);

    static void Clear(Dictionary<K,V> l) { l.Clear(); }

    public static Dictionary<K,V> Get() { return s_DicPool.Get(); }

    public static void Release(Dictionary<K,V> toRelease) { s_DicPool.Release(toRelease); }
}


public static class Pool<T> where T : new()
{
    /// <summary>
    /// No reset callbacks here, so a released object keeps its field values and callers must reset
    /// it themselves.
    /// </summary>
    static readonly ObjectPool<T> s_ObjectPool = new ObjectPool<T>(null, null);

    public static T Get() { return s_ObjectPool.Get(); }

    public static void Release(T element) { s_ObjectPool.Release(element); }
}
