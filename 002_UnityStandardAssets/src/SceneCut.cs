/*
 * Loads a named prefab through XSInterface.gameInterface and instantiates it as a child, with
 * m_IsDestroy deciding whether the load callback or OnDestroy releases the raw asset. LowMemory
 * entries are skipped on devices with too little memory.
 */
using UnityEngine;
using UnityEngine.Events;

public class SceneCut : MonoBehaviour {

    public enum  CutType
    {
        Important = 0,
        LowMemory = 1,
    }

    public CutType cutType;
    public string assetName;

    public int memorySize = 1024;

    GameObject m_RawGameObject;

    bool m_IsDestroy;

    void Start()
    {
        if (XSInterface.gameInterface == null)
        {
            return;
        }
        if (string.IsNullOrEmpty(assetName))
        {
            return;
        }

        if (!assetName.EndsWith(".prefab"))
        {
            assetName += ".prefab";
        }

        // systemMemorySize is in megabytes: with memorySize 1024 a 1024 MB device skips the load
        // and a 2048 MB one loads it; Important always loads.
        if (cutType == CutType.LowMemory && SystemInfo.systemMemorySize <= memorySize)
            return;

        XSInterface.gameInterface.LoadAsset(assetName, OnLoadComplete);
    }


    void OnLoadComplete(UnityEngine.Object obj)
    {
        m_RawGameObject = obj as GameObject;


       if(m_IsDestroy)
        {
            if (m_RawGameObject && XSInterface.gameInterface.CacheContainsRawObject(m_RawGameObject))
            {
                XSInterface.gameInterface.DestroyAsset(m_RawGameObject, 0);
            }
        }
        else
        {
            if (m_RawGameObject != null)
            {
                GameObject go = GameObject.Instantiate(m_RawGameObject) as GameObject;

                // SetParent keeps the world position the prefab was instantiated at rather than
                // moving it onto this object; the instance is not kept in a field.
                go.transform.SetParent(transform);
            }
        }
        
    }

    void OnDestroy()
    {
        m_IsDestroy = true;
        if (XSInterface.gameInterface == null)
        {
            return;
        }

        if (m_RawGameObject && XSInterface.gameInterface.CacheContainsRawObject(m_RawGameObject))
        {
            XSInterface.gameInterface.DestroyAsset(m_RawGameObject, 0);
        }
    }
}
