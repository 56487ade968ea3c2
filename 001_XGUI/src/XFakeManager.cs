/*
 * A lazily created singleton that survives scene loads. It loads one prefab from an asset bundle,
 * keeps a hidden instance of it under itself, and calls onCompleteFun once that instance exists.
 * The static isGuanbi flag stops a completed load from creating the instance. Through LateUpdate
 * it also hides an existing instance on every frame it is set.
 */
using UnityEngine;
using AssetManagement;
using System;

public class XFakeManager : MonoBehaviour
{
    public static XFakeManager s_Instance;
    AssetInternalLoader m_LoadScene;
    GameObject m_Prefab;
    string m_AssetName;
    public System.Action onCompleteFun { get; set; }
    public GameObject FakeScene
    {
        get { return m_Prefab; }
        set { m_Prefab = value; }
    }
    public string FakeSceneName
    {
        get { return m_AssetName; }
        set { m_AssetName = value; }
    }
    static public XFakeManager Instance
    {
        get
        {
            // Unity's overloaded bool test is also true after the old manager was destroyed, so a
            // fresh one is created then too.
            if (!s_Instance)
            {
                var tGO = new GameObject("XFakeManager");
                s_Instance = tGO.AddComponent<XFakeManager>();
                DontDestroyOnLoad(tGO);
            }
            return s_Instance;
        }
    }
    public void CreateFakeScene(string scene)
    {
        m_LoadScene = AssetManager.Instance.LoadBundleAsset(scene, typeof(GameObject));
        // The callback ignores results that arrive from a superseded load, when an instance
        // already exists or when isGuanbi is set; in those cases it stays attached.
        m_LoadScene.onComplete = (AssetInternalLoader loader) =>
        {
            if (loader != m_LoadScene || m_Prefab != null || isGuanbi) return;
            loader.onComplete = null;
            if (string.IsNullOrEmpty(loader.Error))
            {
                m_Prefab = loader.Instantiate<GameObject>(null);
                m_Prefab.transform.SetParent(transform);
                m_Prefab.SetActive(false);
                DontDestroyOnLoad(m_Prefab);

                if (onCompleteFun != null)
                {
                    onCompleteFun();
                    // The callback is cleared after it runs, so it fires at most once for each
                    // assignment.
                    onCompleteFun = null;
                }
            }
        };
    }
    public void UnloadFakeScene()
    {
        // After an unload m_Prefab is null again, so the next completed CreateFakeScene can build
        // a new instance.
        if (m_Prefab == null) return;
        AssetUtility.DestroyAsset(m_Prefab);

        m_Prefab = null;
    }

    public static bool isGuanbi = false;

    void LateUpdate()
    {
        // This runs every frame, so anything that shows the instance while isGuanbi is set is
        // hidden again in the same frame.
        if (m_Prefab && isGuanbi && m_Prefab.activeSelf)
        {
            m_Prefab.SetActive(false);
        }
    }
}
