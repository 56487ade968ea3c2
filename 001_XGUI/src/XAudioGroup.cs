/*
 * An audio group keeps a list of pooled XAudioObject wrappers, each owning an AudioSource.
 * PlayAudio checks the asset, gets a wrapper from GetGenAudioObject, starts it and returns its
 * play id, or -1 when nothing starts. On every fifth frame Update collects ended wrappers, raises
 * onAudioFinish, returns them to AudioManager.s_AudioPool, and calls OnAllPlayEnd when the list
 * drains; subclasses use that to chain tracks. XAudioObject loads its clip from AssetCache or an
 * asynchronous loader and can follow an entity. Release resets it for reuse, and Init must run
 * first because it assigns the AudioSource.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using AssetManagement;

/// <summary>
/// 音效组管理器
/// </summary>
public class XAudioGroup : MonoBehaviour
{
    public int AudioCount
    {
        get { return m_AudioObjects.Count; }
    }

    public int ActiveAudioCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < m_AudioObjects.Count; i++)
            {
                if (!m_AudioObjects[i].IsActive())
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// When false, GetGenAudioObject recycles the oldest wrapper, so the group holds at most one
    /// sound; when true, each play takes a new wrapper from the pool.
    /// </summary>
    public bool isMulti;

    /// <summary>
    /// When true, a string-based play of an asset already in the list returns the existing play id
    /// instead of starting another copy.
    /// </summary>
    public bool isOnly;

    /// <summary>
    /// Copied into each AudioSource's loop flag as GetGenAudioObject hands it out; subclasses set
    /// it before playing.
    /// </summary>
    protected bool m_isLoop;

    protected bool m_isPauseState;

    /// <summary>
    /// Wrappers in play order: new ones are appended, so index 0 is the oldest, which
    /// GetGenAudioObject and RemoveAuido rely on.
    /// </summary>
    [SerializeField] protected List<XAudioObject> m_AudioObjects =
        new List<XAudioObject>();

    protected Transform m_Transform;

    /// <summary>
    /// 目前只支持指定一个输出混音器组
    /// </summary>
    public AudioMixerGroup audioMixerGroup;


    public void Awake()
    {
        m_Transform = transform;
    }

    private UnityAction<string> m_onAudioFinish;

    public UnityAction<string> onAudioFinish
    {
        get { return m_onAudioFinish; }
        set { m_onAudioFinish = value; }
    }

    public int PlayAudio(AudioClip ac, float volume = 1.0f, float delay = 0f)
    {
        var ao = GetGenAudioObject();
        ao.Play(ac, volume,delay);
        return ao.playId;
    }

    /// <summary>
    /// Returns -1 when the asset is not available locally; XAudioQueueGroup uses that value to drop
    /// missing entries.
    /// </summary>
    public int PlayAudio(string assetName, float volume = 1.0f, float delay = 0f)
    {
        //仅本地资源
        if (!AssetUtility.Contains(assetName))
        {
            return -1;
        }

        XAudioObject old;
        if (isOnly && GetPlaying(assetName, out old))
        {
            return old.playId;
        }

        var ao = GetGenAudioObject();
        ao.Play(assetName, volume, delay);
        return ao.playId;
    }

    public int PlayAudio(AudioClip ac, Vector3 position, float volume = 1.0f, float delay = 0f)
    {
        var ao = GetGenAudioObject();
        ao.Play(ac, volume,delay);
        ao.Set3DPosition(position);
        return ao.playId;
    }

    public int PlayAudio(string assetName, Vector3 position, float volume = 1.0f, float delay = 0f)
    {
        //仅本地资源
        if (!AssetUtility.Contains(assetName))
        {
            return -1;
        }

        XAudioObject old;
        if (isOnly && GetPlaying(assetName, out old))
        {
            return old.playId;
        }

        var ao = GetGenAudioObject();
        ao.Play(assetName, volume, delay);
        ao.Set3DPosition(position);
        return ao.playId;
    }

    /// <summary>
    /// The entity is looked up first, so an unknown cguid, or an entity without a transform,
    /// returns -1 before the asset check; on success the sound follows the entity.
    /// </summary>
    public int PlayAudio(string assetName, int cguid, float volume = 1.0f, float delay = 0f)
    {
        PelviZa.GMEntity entity = PelviZa.GMEntityManager.GetEntity(cguid);
        if (entity == null || entity.transform == null)
        {
            return -1;
        }

        //仅本地资源
        if (!AssetUtility.Contains(assetName))
        {
            return -1;
        }
        
        XAudioObject old;
        if (isOnly && GetPlaying(assetName, out old))
        {
            return old.playId;
        }

        var ao = GetGenAudioObject();
        ao.Play(assetName, volume, delay);
        ao.Set3DAttachEntity(entity);
        return ao.playId;
    }

    public virtual void PlayAudio(string[] assetNames)
    {
    }

    public virtual void PlayAudio(string[] assetNames, float volume = 1.0f, bool isloop = false, float startDelay = 0f)
    {
    }

    public virtual void PlayAudio(string[] assetNames, int cguid, float volume = 1.0f, bool isloop = false,
        float startDelay = 0f)
    {
    }

    /// <summary>
    /// Returns the first wrapper whose assetName matches; wrappers that have ended stay in the
    /// list, and still match, until the next Update pass removes them.
    /// </summary>
    protected bool GetPlaying(string assetName, out XAudioObject ao)
    {
        ao = null;
        if (m_AudioObjects.Count > 0)
        {
            foreach (var audio in m_AudioObjects)
            {
                if (audio.assetName == assetName)
                {
                    ao = audio;
                    return true;
                }
            }
        }

        return false;
    }

    protected XAudioObject GetGenAudioObject()
    {
        XAudioObject xAudioObject = null;
        // With isMulti off, the oldest wrapper is taken out, released and appended again, so its
        // clip is dropped and its assetName cleared; the cleared name lets XAudioObject.Play start
        // the same asset again instead of returning early.
        if (!isMulti && m_AudioObjects.Count > 0)
        {
            xAudioObject = m_AudioObjects[0];
            m_AudioObjects.RemoveAt(0);
            xAudioObject.Release();
        }
        else
        {
            xAudioObject = AudioManager.s_AudioPool.Get();
        }

        // These settings are reapplied on every hand-out, because Release resets the mixer group
        // and the loop flag.
        xAudioObject.audioMixerGroup = audioMixerGroup;
        xAudioObject.transform.SetParent(m_Transform);
        xAudioObject.audioSource.loop = m_isLoop;

        m_AudioObjects.Add(xAudioObject);
        return xAudioObject;
    }

    /// <summary>
    /// Static, so all groups share one pending-deletion list; CheckAudioObject fills it, and the
    /// same Update call empties it.
    /// </summary>
    private static List<XAudioObject> m_Temp = new List<XAudioObject>();

    /// <summary>
    /// Only queues the wrapper, because removing it here would change m_AudioObjects while
    /// CheckAudioObject enumerates it, and the foreach would throw.
    /// </summary>
    protected void Delete(XAudioObject ao)
    {
        m_Temp.Add(ao);
    }

    protected virtual void Update()
    {
        // Ended wrappers are polled only on every fifth frame, so a finished sound can stay listed
        // for up to four more frames.
        if (Time.frameCount % 5 != 0)
        {
            return;
        }
        if (m_AudioObjects.Count > 0)
        {
            CheckAudioObject();
            if (m_Temp.Count > 0)
            {
                // OnPlayEnd runs first, while the wrapper is still in the list and not yet handed
                // back to the pool.
                foreach (var ao in m_Temp)
                {
                    OnPlayEnd(ao);
                    m_AudioObjects.Remove(ao);
                    AudioManager.s_AudioPool.Release(ao);
                }

                m_Temp.Clear();
            }

            // Because this sits inside the non-empty check, OnAllPlayEnd fires once, on the pass
            // that empties the list, and not on later passes while it stays empty.
            if (m_AudioObjects.Count == 0)
            {
                OnAllPlayEnd();
            }
        }
    }

    protected virtual void CheckAudioObject()
    {
        foreach (var ao in m_AudioObjects)
        {
            // A wrapper whose load failed also counts as ended through IsEnd.
            if (ao.IsEnd() || !ao.IsActive())
            {
                Delete(ao);
            }
        }
    }

    protected virtual void OnPlayEnd(XAudioObject ao)
    {
        if(onAudioFinish != null)
            onAudioFinish.Invoke(ao.assetName);
    }

    protected virtual void OnAllPlayEnd()
    {
    }

    /// <summary>
    /// m_isPauseState changes only when the group holds wrappers; pausing an empty group leaves the
    /// flag as it was.
    /// </summary>
    public virtual void Pause()
    {
        if (m_AudioObjects.Count > 0)
        {
            m_isPauseState = true;
            foreach (var ao in m_AudioObjects)
            {
                ao.Pause();
            }
        }
    }

    public virtual void UnPause()
    {
        if (m_AudioObjects.Count > 0)
        {
            m_isPauseState = false;
            foreach (var ao in m_AudioObjects)
            {
                ao.UnPause();
            }
        }
    }

    /// <summary>
    /// Returns every wrapper to the pool and empties the list; OnAllPlayEnd is not raised, because
    /// Update checks for drainage only while the list is non-empty.
    /// </summary>
    public virtual void Clear()
    {
        m_isPauseState = false;
        if (m_AudioObjects.Count > 0)
        {
            foreach (var ao in m_AudioObjects)
            {
                AudioManager.s_AudioPool.Release(ao);
            }

            m_AudioObjects.Clear();
        }
    }

    //在m_AudioObjects里删除指定数量的AudioObject
    public virtual void RemoveAuido(int count)
    {
        XAudioObject ao = null;
        // Removes the oldest count wrappers from the front; count must not exceed AudioCount,
        // since each pass reads index 0.
        for (int i = 0; i < count; i++)
        {
            ao = m_AudioObjects[0];

            m_AudioObjects.RemoveAt(0);
            ao.Release();
            AudioManager.s_AudioPool.Release(ao);
        }
    }

    //在m_AudioObjects删除相应名字的AudioObject
    public virtual void RemoveAuidoByName(string assestName)
    {
        XAudioObject ao = null;
        // Only the first wrapper with a matching name is removed; the loop stops right after
        // RemoveAt, so the shifted indices never matter.
        for (int i = 0; i < m_AudioObjects.Count; i++)
        {
            ao = m_AudioObjects[i];
            if(ao.assetName == assestName)
            {
                m_AudioObjects.RemoveAt(i);
                ao.Release();
                AudioManager.s_AudioPool.Release(ao);
                break;
            }   
        }
    }

    //在m_AudioObjects删除相应cguid的AudioObject
    public virtual void RemoveAuidoByCguid(int cguid)
    {
        XAudioObject ao = null;
        for (int i = 0; i < m_AudioObjects.Count; i++)
        {
            ao = m_AudioObjects[i];
            // attachingEntityCguid is -1 for wrappers not attached to an entity, so passing -1
            // removes the first unattached one.
            if (ao.attachingEntityCguid == cguid)
            {
                m_AudioObjects.RemoveAt(i);
                ao.Release();
                AudioManager.s_AudioPool.Release(ao);
                break;
            }
        }
    }

    //按名字查找AudioObject
    public virtual XAudioObject GetAuidoByName(string assestName)
    {
        XAudioObject ao = null;
        for (int i = 0; i < m_AudioObjects.Count; i++)
        {
            if (m_AudioObjects[i].assetName == assestName)
            {
                ao = m_AudioObjects[i];
                break;
            }
        }
        return ao;
    }

    void OnDestroy()
    {
        onAudioFinish = null;
    }
}

/// <summary>
/// Wraps one AudioSource and tracks its asset, its play id and whether loading failed, so that the
/// group can tell when playback has ended.
/// </summary>
public class XAudioObject
{
    private bool isLoadError;
    /// <summary>
    /// Set by Pause so that IsEnd does not treat a paused source, which reports not playing, as
    /// finished.
    /// </summary>
    private bool isPause;

    public float delay;

    /// <summary>
    /// Shared counter that Play pre-increments, so the first id is 2 and each Play that starts a
    /// sound gets a new id.
    /// </summary>
    private static int s_guid = 1;

    public int playId { get; set; }

    public GameObject gameObject { get; private set; }

    public Transform transform { get; private set; }

    public AudioSource audioSource { get; private set; }

    public string assetName { get; private set; }

    public UnityEngine.Animations.ParentConstraint parentConstraint;


    public float volume
    {
        get { return audioSource.volume; }
        set { audioSource.volume = value; }
    }

    public AudioMixerGroup audioMixerGroup
    {
        get { return audioSource.outputAudioMixerGroup; }
        set { audioSource.outputAudioMixerGroup = value; }
    }

    public void Init(GameObject go)
    {
        gameObject = go;
        transform = gameObject.transform;

        audioSource = gameObject.GetComponent<AudioSource>();
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
    }

    private void PlayInternal(AudioClip ac)
    {
        audioSource.clip = ac;
        if (delay > 0)
        {
            audioSource.PlayDelayed(delay);
        }
        else
        {
            audioSource.Play();
        }
    }

    /// <summary>
    /// Pause and UnPause act only when AssetCache knows the current clip; otherwise isPause keeps
    /// its value.
    /// </summary>
    public void Pause()
    {
        if (audioSource.clip != null)
        {
            if (AssetCache.ContainsRawObject(audioSource.clip))
            {
                isPause = true;
                audioSource.Pause();
            }
        }
    }
    public void UnPause()
    {
        if (audioSource.clip != null)
        {
            if (AssetCache.ContainsRawObject(audioSource.clip))
            {
                isPause = false;
                audioSource.UnPause();
            }
        }
    }

    public bool IsEnd()
    {
        // True when the source has stopped with a clip and is not paused, or when loading failed;
        // while an asynchronous load is pending the clip is still null, so the wrapper is not
        // ended.
        return (!audioSource.isPlaying && audioSource.clip != null && !isPause) || isLoadError;
    }

    public bool IsActive()
    {
        // False only when the source reports playing while no clip is assigned.
        return !audioSource.isPlaying || audioSource.clip != null;
    }

    /// <summary>
    /// Defaults shared by every wrapper and applied by Set3DPosition; Play resets spatialBlend to
    /// 0, so a sound stays 2D until a 3D setter runs.
    /// </summary>
    public static float spatialBlend = 1;
    public static float minDistance = 4;
    public static float maxDistance = 20;
    public static AudioRolloffMode logarithmic = AudioRolloffMode.Logarithmic;

    public int attachingEntityCguid = -1;

    public void Play(AudioClip ac, float volume = 1.0f, float delay = 0f)
    {
        playId = ++s_guid;
        this.volume = volume;
        gameObject.name = ac.name;
        this.delay = delay;
        audioSource.spatialBlend = 0;
        PlayInternal(ac);
    }

    public void Play(string assetName, float volume = 1.0f, float delay = 0f)
    {
        this.volume = volume;
        // The volume is set even on the early return, so asking for the asset already assigned
        // only changes its volume, keeps its play id and does not restart it.
        if (this.assetName == assetName)
        {
            return;
        }
        playId = ++s_guid;
        gameObject.name = assetName;
        this.delay = delay;

        this.assetName = assetName;

        audioSource.spatialBlend = 0;

        LoadAudioClip(assetName);
    }

    public void Set3DPosition(Vector3 position)
    {
        transform.position = position;

        audioSource.rolloffMode = logarithmic;
        audioSource.spatialBlend = spatialBlend;
        audioSource.minDistance = minDistance;
        audioSource.maxDistance = maxDistance;
    }

    public void Set3DAttachEntity(PelviZa.GMEntity entity)
    {
        attachingEntityCguid = entity.entityId;
        Set3DAttachTrans(entity.transform);
    }

    public void Set3DAttachTrans(Transform trans)
    {
        if (trans == null || transform == null)
        {
            return;
        }

        //让audio object跟随trans移动
        var component = transform.TryGetComponent<UnityEngine.Animations.ParentConstraint>();
        parentConstraint = component;

        component.constraintActive = trans != null;

        //不能直接修改返回的对象，手动赋回
        if (component.sourceCount > 0)
        {
            var sourceTemp = component.GetSource(0);
            sourceTemp.sourceTransform = trans;
            component.SetSource(0, sourceTemp);
        }
        else
        {
            var source = new UnityEngine.Animations.ConstraintSource
            {
                sourceTransform = trans,
                weight = 1f
            };
            component.AddSource(source);
        }

        //刷新一下，不然音源可能会不跟随移动
        transform.TryGetComponent<UnityEngine.Animations.ParentConstraint>();

        // Places the source at the target's position and switches on the 3D settings.
        Set3DPosition(trans.position);
    }

    private void LoadAudioClip(string assetName)
    {
        //已缓存
        if (AssetCache.ContainsRawObject(assetName))
        {
            // A cached clip plays at once.
            PlayInternal(AssetCache.GetRawObject<AudioClip>(assetName));
        }
        else
        {
            var loader = AssetUtility.LoadAsset<AudioClip>(assetName);
            if (loader == null)
            {
                return;
            }
            loader.onComplete += l =>
            {
                if (string.IsNullOrEmpty(loader.Error))
                {
                    // The wrapper may have been released or given another asset while loading, so
                    // a clip that no longer matches assetName is not played.
                    if (this.assetName == assetName)
                    {
                        AudioClip ac = loader.GetRawObject<AudioClip>();

                        PlayInternal(ac);

                    }
                }
                else
                {
                    // Marks the wrapper as ended so that the group's next check removes it.
                    isLoadError = true;
                }
            };
        }
    }

    public void Release()
    {
        {
            // The clip is destroyed through AssetUtility only if AssetCache knows it.
            if (audioSource.clip != null)
            {
                if (AssetCache.ContainsRawObject(audioSource.clip))
                {
                    AssetUtility.DestroyAsset(audioSource.clip, 0);
                }
            }

            if (parentConstraint != null)
            {
                UnityEngine.Object.DestroyImmediate(this.parentConstraint);
                parentConstraint = null;
            }

            attachingEntityCguid = -1;

            // Clearing assetName lets the next Play of the same asset start it instead of
            // returning early; the other resets return the rolloff, loop, mixer group, flags and
            // delay to their defaults.
            assetName = null;
            audioSource.rolloffMode = AudioRolloffMode.Logarithmic;
            audioSource.clip = null;
            audioSource.loop = false;
            audioSource.outputAudioMixerGroup = null;

            isLoadError = false;
            isPause = false;

            delay = 0f;
        }
    }
}
