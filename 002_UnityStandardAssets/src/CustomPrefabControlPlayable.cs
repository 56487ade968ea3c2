using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

/// <summary>
/// Makes one instance of a prefab under the parent when created, shows it while playing and leaves it as postPlayback
/// says when paused. The instance keeps the prefab's name, under which AvatarControlClip caches it and hands it to the
/// next graph, so it outlives the graph; the clip's ClearPart destroys it.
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
}
