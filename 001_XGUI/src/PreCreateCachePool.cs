/*
 * Keeps per-asset pools of pre-instantiated prefabs, all held as components on one shared root
 * that survives scene loads. CreateCachePool registers a pool once per asset name; the pool loads
 * the asset in Start, then Update adds one instance every third frame until it holds min(500,
 * maxCount). TryGetGameObject hands out the oldest waiting instance, still parented to the root
 * and parked at (5000, 5000, 5000), or null when the name is unknown or the pool is empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PreCreateCachePool : MonoBehaviour
{
    public string assetName { get; private set; }
    public int maxCount { get; private set; }
    private List<GameObject> m_InstanceGameobjets = new List<GameObject>();
    private GameObject m_RawGameObject;
    private Transform m_Transform;
    public int currentCount;

    IEnumerator Start()
    {
        m_Transform = this.transform;

        var loader = AssetManagement.AssetUtility.LoadAsset<GameObject>(assetName);

        yield return loader;

        // On a load error m_RawGameObject stays null, so Update never instantiates for this pool.
        if (!string.IsNullOrEmpty(loader.Error))
        {
            yield break;
        }

        m_RawGameObject = loader.GetRawObject<GameObject>();
    }

    void Update()
    {
        if (!m_RawGameObject)
        {
            return;
        }

        currentCount = m_InstanceGameobjets.Count;

        // Spreads the creation cost; for example, 60 instances take about 180 frames to fill.
        if ((Time.frameCount % 3) != 0)
        {
            return;
        }

        int count = Mathf.Min(500, maxCount);

        if (m_InstanceGameobjets.Count >= count)
        {
            return;
        }

        GameObject gameObject = GameObject.Instantiate(m_RawGameObject, Vector3.one * 5000, Quaternion.identity, m_Transform);

        m_InstanceGameobjets.Add(gameObject);
    }

    public GameObject GetGameObject()
    {
        GameObject gameObject = null;

        if (m_InstanceGameobjets.Count > 0)
        {
            gameObject = m_InstanceGameobjets[0];
            m_InstanceGameobjets.RemoveAt(0);
        }

        return gameObject;
    }

    private static Dictionary<string, PreCreateCachePool> s_pools = new Dictionary<string, PreCreateCachePool>();
    private static GameObject s_rootGameObject;

    public static void CreateCachePool(string assetName, int maxCount)
    {
        if(!s_rootGameObject)
        {
            s_rootGameObject = new GameObject("PreCreateCachePool");
            GameObject.DontDestroyOnLoad(s_rootGameObject);
        }

        if(string.IsNullOrEmpty(assetName))
        {
            return;
        }

        // A repeated name keeps the first pool and its maxCount.
        if(s_pools.ContainsKey(assetName))
        {
            return;
        }

        var pool = s_rootGameObject.AddComponent<PreCreateCachePool>();
        pool.assetName = assetName;
        pool.maxCount = maxCount;
        s_pools.Add(assetName, pool);
    }

    public static GameObject TryGetGameObject(string assetName)
    {
        PreCreateCachePool pool;

        if(s_pools.TryGetValue(assetName, out pool))
        {
            return pool.GetGameObject();
        }

        return null;
    }
}
