/*
 * Shows or hides particle objects under this object according to the game's global quality level.
 * On Start it reads the level from XSInterface.gameInterface, subscribes for changes and walks the
 * hierarchy, either directly or as a coroutine. Every transform whose layer lies in the particle
 * layer range is collected, and the level is applied to it at once. Later level changes rerun the
 * rule over the collected list, and OnDestroy clears the list and unsubscribes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XNode;

public class ParticleQualityComponent : MonoBehaviour
{
    public bool async = true;

    /// <summary>
    /// Shared across instances, so the layer names are resolved only once, by the first component
    /// to start.
    /// </summary>
    public static bool initLayer = false;
    public static int ParticleHighLayer;
    public static int ParticleMidLayer;
    public static int ParticleLowLayer;
    public static int ParticleSHideLayer;

    private List<Transform> m_List;

    [SerializeField, HideInInspector] QualityLevel m_QualityLevel;

    private void Start()
    {
        if (false == initLayer)
        {
            initLayer = true;
            ParticleHighLayer = LayerMask.NameToLayer("Particle_High");
            ParticleMidLayer = LayerMask.NameToLayer("Particle_Mid");
            ParticleLowLayer = LayerMask.NameToLayer("Particle_Low");
            ParticleSHideLayer = LayerMask.NameToLayer("Particle_SHide");
        }

        if(XSInterface.gameInterface!=null)
        {
            m_QualityLevel = (QualityLevel)Enum.ToObject(typeof(QualityLevel), XSInterface.gameInterface.GetQualityLevel());
            XSInterface.gameInterface.AddQualityEvent(OnGlobalQualityChange);
        }
           
        m_List = new List<Transform>();

        if (async)
        {
            StartCoroutine(FindAllAsync(transform, m_List));
        }
        else
        {
            FindAll(transform, m_List);
        }
    }

    private void AddChildNode(Transform child)
    {
        int layerValue = child.gameObject.layer;

        // Relies on the four particle layers having ascending indices in the order High, Mid, Low,
        // SHide; any layer whose index falls between them also counts as a particle object.
        if (layerValue >= ParticleHighLayer && layerValue <= ParticleSHideLayer)
        {
            m_List.Add(child);
            SetObjectQuality(m_QualityLevel, child.gameObject);
        }
    }

    /// <summary>
    /// An object stays active when its layer index is at or above the threshold for the level, so
    /// lower quality hides more layers. At Middle, a Particle_High object is hidden, while
    /// Particle_Low and Particle_SHide objects stay visible. None hides everything, and Invalid or
    /// unlisted values leave the active state unchanged.
    /// </summary>
    private void SetObjectQuality(QualityLevel level, GameObject go)
    {
        if(level == QualityLevel.Low || level == QualityLevel.SLow)
        {
            go.SetActive(go.layer >= ParticleLowLayer);
        }
        else if(level == QualityLevel.Middle)
        {
            go.SetActive(go.layer >= ParticleMidLayer);
        }
        else if(level == QualityLevel.High || level == QualityLevel.Shigh)
        {
            go.SetActive(go.layer >= ParticleHighLayer);
        }
        else if(level == 0)
        {
            go.SetActive(false);
        }
    }

    private IEnumerator FindAllAsync(Transform node, List<Transform> list)
    {
        AddChildNode(node);

        if (node.childCount > 0)
        {
            foreach (Transform child in node)
            {
                // Yielding the child enumerator lets Unity run that subtree as a nested coroutine
                // before moving on to the next sibling.
                yield return FindAllAsync(child, list);
            }
        }
    }

    private void FindAll(Transform node, List<Transform> list)
    {
        AddChildNode(node);

        if(node.childCount > 0)
        {
            foreach(Transform child in node)
            {
                FindAll(child, list);
            }
        }
    }

    private void OnGlobalQualityChange(int arg1, int arg2)
    {
        // The callback arguments are ignored; the level is read again from the interface.
        m_QualityLevel = (QualityLevel)Enum.ToObject(typeof(QualityLevel), XSInterface.gameInterface.GetQualityLevel());
        UpdateQuality();
    }

    public enum QualityLevel : int
    {
        Invalid = -1,
        None = 0,
        SLow,
        Low,
        Middle,
        High,
        Shigh,
    }

    public void UpdateQuality()
    {
        if (m_List != null  && m_List.Count > 0)
        {
            foreach(Transform child in m_List)
            {
                if (child)
                {
                    SetObjectQuality(m_QualityLevel, child.gameObject);
                }
            }
        }
    }

    private void OnDestroy()
    {
        if (m_List != null)
        {
            m_List.Clear();
        }
        m_List = null;
        if(XSInterface.gameInterface != null)
        {
            XSInterface.gameInterface.RemovieQualityEvent(OnGlobalQualityChange);
        }
    }
}
