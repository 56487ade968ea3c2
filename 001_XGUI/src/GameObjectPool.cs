using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Released GameObjects, kept inactive under the pool's root and handed out again by asset name, oldest first.
/// A pool with a positive lifeTimeLength destroys what has waited in it longer than that many seconds.
/// </summary>
public class GameObjectPool
{
    public class GameObjectInfo
    {
        public GameObject gameObject;
        public float releaseTime;
    }

    public float lifeTimeLength = -1f;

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

    // A pooled copy of the asset, active, or null.
    public GameObject Get(string assetName)
    {
        GameObject go = Take(assetName);
        if (go != null)
        {
            go.SetActive(true);
        }
        return go;
    }

    // A pooled copy of the asset, active; when none is pooled, a new empty GameObject of that name with newEmpty (the
    // pools of empty holders hand these out), else null.
    public GameObject Get(string assetName, bool newEmpty)
    {
        GameObject go = Get(assetName);
        if (go == null && newEmpty && assetName != null)
        {
            go = new GameObject(assetName);
        }
        return go;
    }

    public bool ContainsKey(string assetName)
    {
        Queue<GameObjectInfo> queue;
        return assetName != null && m_PoolMap.TryGetValue(assetName, out queue) && queue.Count > 0;
    }

    private GameObject Take(string assetName)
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
        queue.Enqueue(new GameObjectInfo { gameObject = go, releaseTime = Time.time });
    }

    // Destroys the objects released more than lifeTimeLength seconds before now.
    public void CheckLifeTime(float now)
    {
        if (lifeTimeLength <= 0f)
        {
            return;
        }
        foreach (Queue<GameObjectInfo> queue in m_PoolMap.Values)
        {
            while (queue.Count > 0 && now - queue.Peek().releaseTime > lifeTimeLength)
            {
                Object.Destroy(queue.Dequeue().gameObject);
            }
        }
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
