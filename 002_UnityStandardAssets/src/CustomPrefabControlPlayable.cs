using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>
/// Owns one instance of a prefab for the life of a timeline graph: made under the parent when created, shown while
/// playing, left as postPlayback says when paused, and destroyed with the graph. The instance keeps the prefab's name,
/// under which AvatarControlClip caches it.
/// </summary>
public class CustomPrefabControlPlayable : PlayableBehaviour
{
    public ActivationControlPlayable.PostPlaybackState postPlayback = ActivationControlPlayable.PostPlaybackState.Revert;

    private GameObject m_Instance;
    private bool m_ActiveBeforePlay;

    public GameObject prefabInstance
    {
        get { return m_Instance; }
    }

    public static ScriptPlayable<CustomPrefabControlPlayable> Create(PlayableGraph graph, GameObject prefab, Transform parent)
    {
        if (prefab == null)
        {
            return default(ScriptPlayable<CustomPrefabControlPlayable>);
        }
        ScriptPlayable<CustomPrefabControlPlayable> playable = ScriptPlayable<CustomPrefabControlPlayable>.Create(graph);
        playable.GetBehaviour().Initialize(prefab, parent);
        return playable;
    }

    public GameObject Initialize(GameObject prefab, Transform parent)
    {
        m_Instance = Object.Instantiate(prefab, parent, false);
        m_Instance.name = prefab.name;
        m_ActiveBeforePlay = m_Instance.activeSelf;
        return m_Instance;
    }

    public override void OnBehaviourPlay(Playable playable, FrameData info)
    {
        if (m_Instance == null)
        {
            return;
        }
        m_ActiveBeforePlay = m_Instance.activeSelf;
        m_Instance.SetActive(true);
    }

    public override void OnBehaviourPause(Playable playable, FrameData info)
    {
        if (m_Instance == null)
        {
            return;
        }
        switch (postPlayback)
        {
            case ActivationControlPlayable.PostPlaybackState.Active:
                m_Instance.SetActive(true);
                break;
            case ActivationControlPlayable.PostPlaybackState.Inactive:
                m_Instance.SetActive(false);
                break;
            default:
                m_Instance.SetActive(m_ActiveBeforePlay);
                break;
        }
    }

    public override void OnPlayableDestroy(Playable playable)
    {
        if (m_Instance != null)
        {
            Object.Destroy(m_Instance);
        }
        m_Instance = null;
    }
}
