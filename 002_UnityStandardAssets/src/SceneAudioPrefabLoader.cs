/*
 * Loads a named prefab through XSInterface.gameInterface, instantiates it under this object at its
 * local origin and, when maxDistance is positive, sets the instance's AudioSource range.
 * m_IsDestroy links OnDestroy and the load callback: whichever runs second hands the raw prefab
 * back through DestroyAsset, provided the cache still holds it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class SceneAudioPrefabLoader : MonoBehaviour 
{
    [SerializeField]
    public string prefabName;
    [SerializeField]
    public float maxDistance;
    GameObject m_InstanceGameObject;
    GameObject m_RawGameObject;
    bool m_IsDestroy;

    void Start()
    {
        if(XSInterface.gameInterface == null)
        {
            return;
        }
        if(string.IsNullOrEmpty(prefabName))
        {
            return;
        }
        // A name without the extension gets it, so "Fire" becomes "Fire.prefab".
        if(!prefabName.EndsWith(".prefab"))
        {
            prefabName += ".prefab";
        }
        XSInterface.gameInterface.LoadAsset(prefabName,OnLoadComplete);
    }

    void OnLoadComplete(UnityEngine.Object obj)
    {
        m_RawGameObject = obj as GameObject;

        // The component was destroyed before the load finished, so the asset is released instead
        // of instantiated.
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
            if (m_InstanceGameObject != null)
            {
                m_InstanceGameObject.transform.localPosition = Vector3.zero;

                AudioSource source = m_InstanceGameObject.GetComponent<AudioSource>();
                // Zero or negative keeps the range set on the prefab.
                if (source != null && maxDistance > 0)
                    source.maxDistance = maxDistance;
            }
            
        }
    }

    void OnDestroy()
    {  
        m_IsDestroy = true;

        if(XSInterface.gameInterface == null)
        {
            return;
        }

        if(m_RawGameObject && XSInterface.gameInterface.CacheContainsRawObject(m_RawGameObject))
        {
            XSInterface.gameInterface.DestroyAsset(m_RawGameObject, 0);
        }
    }
}
