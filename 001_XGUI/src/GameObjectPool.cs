using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Released GameObjects, kept inactive under the pool's root and handed out again by asset name, oldest first.
/// </summary>
public class GameObjectPool
{
    public class GameObjectInfo
    {
        public GameObject gameObject;
    }

    private readonly Transform m_Root;
    private readonly Dictionary<string, Queue<GameObjectInfo>> m_PoolMap = new Dictionary<string, Queue<GameObjectInfo>>();

    public GameObjectPool(string name, Transform parent)
    {
        m_Root = new GameObject(name).transform;
        m_Root.SetParent(parent, false);
    }

    public static implicit operator bool(GameObjectPool pool)
    {
        return pool != null;
    }

    public Dictionary<string, Queue<GameObjectInfo>> poolMap
    {
        get { return m_PoolMap; }
    }

    // The number of asset names with a queue.
    public int typeCount
    {
        get { return m_PoolMap.Count; }
    }

    public GameObject Get(string assetName)
    {
        return Get(assetName, true);
    }

    // A pooled copy of the asset, or null; with active false it is handed out still inactive.
    public GameObject Get(string assetName, bool active)
    {
        Queue<GameObjectInfo> queue;
        if (assetName == null || !m_PoolMap.TryGetValue(assetName, out queue))
        {
            return null;
        }
        while (queue.Count > 0)
        {
            GameObject go = queue.Dequeue().gameObject;
            if (go != null)
            {
                if (active)
                {
                    go.SetActive(true);
                }
                return go;
            }
        }
        return null;
    }

    public void Release(GameObject go, string assetName)
    {
        if (go == null || assetName == null)
        {
            return;
        }
        go.SetActive(false);
        go.transform.SetParent(m_Root, false);
        Queue<GameObjectInfo> queue;
        if (!m_PoolMap.TryGetValue(assetName, out queue))
        {
            queue = new Queue<GameObjectInfo>();
            m_PoolMap.Add(assetName, queue);
        }
        queue.Enqueue(new GameObjectInfo { gameObject = go });
    }

    public void UnloadAll()
    {
        foreach (Queue<GameObjectInfo> queue in m_PoolMap.Values)
        {
            foreach (GameObjectInfo info in queue)
            {
                Object.Destroy(info.gameObject);
            }
        }
        m_PoolMap.Clear();
    }
}
