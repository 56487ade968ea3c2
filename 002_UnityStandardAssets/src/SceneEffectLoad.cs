/*
 * Loads a named prefab through XSInterface.gameInterface and instantiates it under this object;
 * m_IsDestroy lets the load callback and OnDestroy agree on who releases the raw prefab, so a load
 * finishing after destruction is handed back through DestroyAsset rather than instantiated.
 */
using UnityEngine;
using UnityEngine.Events;

public class SceneEffectLoad : MonoBehaviour
{
    public string prefabName;

    GameObject m_InstanceGameObject;
    GameObject m_RawGameObject;

    bool m_IsDestroy;

    void Start()
    {
        if (XSInterface.gameInterface == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(prefabName))
        {
            return;
        }

        // Names without the extension get ".prefab" appended before the request.
        if (!prefabName.EndsWith(".prefab"))
        {
            prefabName += ".prefab";
        }
        XSInterface.gameInterface.LoadAsset(prefabName, OnLoadComplete);
    }

    void OnLoadComplete(UnityEngine.Object obj)
    {
        m_RawGameObject = obj as GameObject;

        if (m_IsDestroy)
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
                m_InstanceGameObject = GameObject.Instantiate(m_RawGameObject, transform) as GameObject;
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

        // A load that never delivered leaves the field null, so nothing is released.
        if (m_RawGameObject && XSInterface.gameInterface.CacheContainsRawObject(m_RawGameObject))
        {
            XSInterface.gameInterface.DestroyAsset(m_RawGameObject, 0);
        }
    }
}
