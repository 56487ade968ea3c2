/*
 * Sets up a persistent audio root the first time any static member is used. Once the Init
 * coroutine has loaded the mixer asset, it indexes the mixer's groups under Master by name.
 * Callers register XAudioGroup components against those mixer groups and play clips through them
 * by group name. Volume calls write exposed mixer parameters, either directly or by tween, and can
 * save each value per parameter name. A child AudioListener is moved each frame to whatever
 * transform Follow last set. AddGroup can only succeed after Init has filled the mixer group map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AssetManagement;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Audio;

public class AudioManager : MonoBehaviour
{
    #region Inspector provide members
    [SerializeField]
    private AudioMixer m_AudioMixer;
    #endregion
    #region Members
    #region Consts
    /// <summary>
    /// Key for saved volumes. For the name "Music" it formats to AudioManager.SetVolume.Music, and
    /// both setters and GetSaveVolume use it.
    /// </summary>
    const string SaveKey = "AudioManager.SetVolume.{0}";
    #endregion

    #region NonSerialized Members
    /// <summary>
    /// Set to true once the mixer asset loads without error. Nothing here sets it back to false.
    /// </summary>
    public static bool isInitSuccessful = false;
    /// <summary>
    /// Acts as a lock for _SetTweenVolume: it is 1 while a volume tween runs and returns to 0 when
    /// that tween completes.
    /// </summary>
    public static int tweenInt = 0;

    /// <summary>
    /// Mixer groups found under Master, keyed by group name. LoadCoroutine fills it and
    /// AddAudioGroup reads it.
    /// </summary>
    Dictionary<string, AudioMixerGroup> m_AudioMixerGroupMap = new Dictionary<string, AudioMixerGroup>();
    Dictionary<string, XAudioGroup> m_XAudioGroups = new Dictionary<string, XAudioGroup>();
    Transform m_AudioListenerTs;
    AudioListener m_AudioListener;
    Transform m_followTarget = null;
    #endregion

    #region Static
    static AudioManager s_AudioManager;
    public static ObjectPool<XAudioObject> s_AudioPool;
    #endregion
    #endregion
    #region MonoBehaviour
    /// <summary>
    /// The listener is created as a child, so it lives and dies with the manager; Update then moves
    /// it.
    /// </summary>
    public void Awake()
    {
        var _go = new GameObject("AudioListener");
        m_AudioListenerTs = _go.transform;
        m_AudioListenerTs.SetParent(transform);
        m_AudioListener = _go.AddComponent<AudioListener>();
    }

    public Transform followTarget
    {
        get
        {
            return m_followTarget;
        }
        set
        {
            m_followTarget = value;
        }
    }

    void Update()
    {
        // With no target set, the listener stays where it was last placed.
        if(m_followTarget == null) return;
        m_AudioListenerTs.position = m_followTarget.position;
    }
    #endregion

    /// <summary>
    /// Ticks the loader once before yielding it. On a load error it logs and stops, leaving
    /// isInitSuccessful false and the group map empty. On success the loaded mixer replaces any
    /// mixer assigned in the inspector.
    /// </summary>
    private IEnumerator LoadCoroutine()
    {
        var loader = AssetUtility.LoadAsset<AudioMixer>("SelneRoAudioMixer.mixer");
        if(loader == null) yield break;
        loader.Update();
        yield return loader;
        if(!string.IsNullOrEmpty(loader.Error))
        {
            XLogger.ERROR($"AudioManager::Start loaded AudioMixer {loader.Error} ");
            yield break;
        }
        else
        {
            m_AudioMixer = loader.GetRawObject<AudioMixer>();
        }

        isInitSuccessful = true;
        
        var mixers = m_AudioMixer.FindMatchingGroups("Master");
        foreach(var mixer in mixers)
        {
            // When group names repeat, the first group found is kept and each later duplicate is
            // logged.
            if(m_AudioMixerGroupMap.ContainsKey(mixer.name))
            {
                XLogger.ERROR($"AudioManager::Start m_AudioMixerGroupMap exist key={mixer.name} ");
                continue;
            }
            m_AudioMixerGroupMap.Add(mixer.name, mixer);
        }
    }

    /// <summary>
    /// Returns null, creating nothing, when the mixer group is unknown or the group name is already
    /// taken. Otherwise it builds a child GameObject named after the component type. groupType must
    /// be an XAudioGroup type, because the as-cast result is used without a null check.
    /// </summary>
    XAudioGroup AddAudioGroup(string groupName, string mixerGroupName, Type groupType, bool isMulti = false , bool isOnly = false)
    {
        XAudioGroup audioGroup = null;
        AudioMixerGroup mixerGroup;
        if(!m_AudioMixerGroupMap.TryGetValue(mixerGroupName, out mixerGroup))
        {
            XLogger.WARNING($"AudioManager::AddAudioGroup  AudioMixerGroup not exist name={mixerGroupName}  type={groupType}");
            return null;
        }
        if(m_XAudioGroups.ContainsKey(groupName))
        {
            XLogger.WARNING($"AudioManager::AddAudioGroup  m_XAudioGroups already exist name={groupName}  type={groupType}");
            return null;
        }
        var _go = new GameObject(groupType.Name);
        audioGroup = _go.AddComponent(groupType) as XAudioGroup;
        audioGroup.isMulti = isMulti;
        audioGroup.isOnly = isOnly;
        audioGroup.audioMixerGroup = mixerGroup;
        _go.transform.SetParent(transform);
        m_XAudioGroups.Add(groupName, audioGroup);
        return audioGroup;
    }

    XAudioGroup GetAudioGroup(string groupName)
    {
        if(!m_XAudioGroups.ContainsKey(groupName)) return null;
        return m_XAudioGroups[groupName];
    }

    AudioMixerGroup GetAudioMixerGroup(string mixerGroupName)
    {
        if(!m_AudioMixerGroupMap.ContainsKey(mixerGroupName)) return null;
        return m_AudioMixerGroupMap[mixerGroupName];
    }

    #region Static Interface

    /// <summary>
    /// Runs on first use of any static member, so static calls need no scene object. AddComponent
    /// on the new persistent root triggers Awake, which creates the listener; a holder named
    /// AudioPool is added beneath the root.
    /// </summary>
    static AudioManager()
    {
        var obj = new GameObject("AudioManager");
        GameObject.DontDestroyOnLoad(obj);
        s_AudioManager = obj.AddComponent<AudioManager>();

        var poolts = new GameObject("AudioPool").transform;
        poolts.SetParent(obj.transform);

        // The first callback gives a pooled object a new GameObject if it has none, and otherwise
        // reactivates it. The second callback releases the object and parks it inactive under
        // AudioPool.
        s_AudioPool = new ObjectPool<XAudioObject>(
            (ao) =>
            {
                if(ao.gameObject == null)
                {
                    var newObj = new GameObject();
                    ao.Init(newObj);
                }
                else
                {
                    ao.gameObject.SetActive(true);
                }
            },
            (value) =>
            {
                value.Release();
                value.transform.SetParent(poolts);
                value.gameObject.SetActive(false);
            }
        );

    }

    /// <summary>
    /// Must be run as a coroutine, for example through StartCoroutine, before any group can be
    /// added.
    /// </summary>
    public static IEnumerator Init()
    {
        return s_AudioManager.LoadCoroutine();
    }

    public static XAudioGroup AddGroup(string groupName, string mixerGroupName, Type groupType, bool isMulti = false , bool isOnly = false)
    {
        return s_AudioManager.AddAudioGroup(groupName, mixerGroupName, groupType, isMulti, isOnly);
    }

    public static XAudioGroup GetGroup(string groupName)
    {
        return s_AudioManager.GetAudioGroup(groupName);
    }

    public static AudioMixerGroup GetMixerGroup(string mixerGroupName)
    {
        return s_AudioManager.GetAudioMixerGroup(mixerGroupName);
    }

    public static void PlayGUIAudio(string assetName, float volume = 1f)
    {
        // Plays through the group registered as Effect_GUIOther, and does nothing if that group
        // was never added.
        var group = GetGroup("Effect_GUIOther");
        if(group != null)
        {
            group.PlayAudio(assetName, 1f, 0f);
        }
    }


    public static void PlayTaskTalkAudio(string assetName)
    {
        var group = GetGroup("Effect_Track");
        if(group != null)
        {
            group.PlayAudio(assetName, 1f, 0f);
        }
    }

    public static void SetTweenVolume(string name, float volume, float duration = 5f, bool isSave = true)
    {
        s_AudioManager._SetTweenVolume(name, volume, duration, isSave);
    }

    public static void SetVolume(string name, float volume, bool isSave = true)
    {
        s_AudioManager._SetVolume(name, volume, isSave);
    }

    void _SetTweenVolume(string name, float volume, float duration = 5f, bool isSave = true)
    {
        // A call made while another tween is running is dropped entirely, including its save.
        if(tweenInt == 1)
        {
            return;
        }

        if(isSave)
        {
            LocalCacheUtility.SaveFloat(string.Format(SaveKey, name), volume);
        }

        // Starts from the mixer's current value. The setter writes every step to the exposed
        // parameter and keeps cur in step, so the getter reports progress; for example, a tween
        // from -20 to 0 over 5 s writes -10 at 2.5 s with linear easing.
        float cur = _GetVolume(name);
        tweenInt = 1;
        DOTween.To(() => {
            return cur;
        }, (x => {
            m_AudioMixer.SetFloat(name, x);
            cur = x;
        }), volume, duration).OnComplete(delegate
        {
            tweenInt = 0;
        });
    }
    

    public static float GetSaveVolume(string name)
    {
        return s_AudioManager._GetSaveVolume(name);
    }

    public static float GetVolume(string name)
    {
        return s_AudioManager._GetVolume(name);
    }

    public static void Follow(Transform trans)
    {
        s_AudioManager.followTarget = trans;
    }

    /// <summary>
    /// The saved value is written before the mixer is changed.
    /// </summary>
    void _SetVolume(string name, float volume, bool isSave = true)
    {
        if(isSave)
        {
            LocalCacheUtility.SaveFloat(string.Format(SaveKey, name), volume);
        }
        m_AudioMixer.SetFloat(name, volume);
    }

    float _GetVolume(string name)
    {
        var v = -999f;
        // GetFloat's success flag is ignored; the method returns whatever value the out parameter
        // holds.
        m_AudioMixer.GetFloat(name, out v);
        return v;
    }

    float _GetSaveVolume(string name)
    {
        return LocalCacheUtility.GetFloat(string.Format(SaveKey, name));
    }
    #endregion
}
