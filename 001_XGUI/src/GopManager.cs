/*
 * Holds named GameObjectPools under one GameObject that survives scene loads and is created lazily
 * through Instance. Awake creates the fixed set of pools up front, Get adds others on demand, and
 * Update lets each pool destroy objects that have waited past its lifetime.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The GameObject pools, one for each kind of pooled object, kept on one persistent GameObject.
/// </summary>
public class GopManager : MonoBehaviour
{
    public const string Empty = "Empty";
    public const string Avatar = "Avatar";
    public const string AvatarEffect = "AvatarEffect";
    public const string Effect = "Effect";
    public const string RoleEffect = "RoleEffect";
    public const string HPBar = "HPBar";
    public const string MirrorScence = "MirrorScence";
    public const string GUIAvatarRoot = "GUIAvatarRoot";
    public const string GUIAvatarScene = "GUIAvatarScene";
    public const string GUIPureAvatarRoot = "GUIPureAvatarRoot";
    public const string UIPrefabLoader = "UIPrefabLoader";

    /// <summary>
    /// The pools Awake creates, one for each constant above.
    /// </summary>
    private static readonly string[] s_PoolNames = { Empty, Avatar, AvatarEffect, Effect, RoleEffect, HPBar, MirrorScence,
        GUIAvatarRoot, GUIAvatarScene, GUIPureAvatarRoot, UIPrefabLoader };

    private static GopManager s_Instance;
    private readonly Dictionary<string, GameObjectPool> m_AllPool = new Dictionary<string, GameObjectPool>();

    public static GopManager Instance
    {
        get
        {
            if (s_Instance == null)
            {
                GameObject go = new GameObject("GopManager");
                DontDestroyOnLoad(go);
                // AddComponent runs Awake at once, so the standard pools exist before Instance
                // returns.
                s_Instance = go.AddComponent<GopManager>();
            }
            return s_Instance;
        }
    }

    public Dictionary<string, GameObjectPool> allPool
    {
        get { return m_AllPool; }
    }

    void Awake()
    {
        foreach (string name in s_PoolNames)
        {
            Get(name);
        }
    }

    void Update()
    {
        foreach (GameObjectPool pool in m_AllPool.Values)
        {
            // A new pool's lifeTimeLength is -1, so nothing expires until a caller sets a positive
            // value.
            pool.CheckLifeTime(Time.time);
        }
    }

    // The pool of that name, or null when there is none.
    public GameObjectPool TryGet(string name)
    {
        GameObjectPool pool;
        m_AllPool.TryGetValue(name, out pool);
        return pool;
    }

    // The pool of that name, made on first use.
    public GameObjectPool Get(string name)
    {
        GameObjectPool pool = TryGet(name);
        if (pool == null)
        {
            // Each pool's root is parented under this object, so pooled objects share its
            // persistence across scenes.
            pool = new GameObjectPool(name, transform);
            m_AllPool.Add(name, pool);
        }
        return pool;
    }
}
