/*
 * Wraps an AudioSource so that setting the clip, volume or loop flag takes effect at once. It can
 * also replay the clip each time the component is enabled. Awake caches the source, and PlayAudio
 * fills in a missing one by lookup or by adding a new component. The volume and loop setters write
 * straight to the cached source.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class WXAudioSourceEx : MonoBehaviour
{
    [SerializeField]
    private AudioSource m_AudioSource;
    [SerializeField]
    private AudioClip m_AudioClip;
    [SerializeField]
    private float m_Volume = 0;
    [SerializeField]
    private bool m_Loop;
    [SerializeField]
    private bool m_OnEnablePaly;
    public AudioSource AudioSource
    {
        get
        {
            return m_AudioSource;
        }

        set
        {
            m_AudioSource = value;
        }
    }

    public AudioClip AudioClip
    {
        get
        {
            return m_AudioClip;
        }

        set
        {
            m_AudioClip = value;
            // Assigning a clip starts playing the new clip immediately.
            PlayAudio();
        }
    }

    public float Volume
    {
        get
        {
            return m_Volume;
        }

        set
        {
            m_Volume = value;
            SetVolume(m_Volume);
        }
    }

    public bool Loop
    {
        get
        {
            return m_Loop;
        }

        set
        {
            m_Loop = value;
            SetLoop(m_Loop);
        }
    }

    public bool OnEnablePaly
    {
        get
        {
            return m_OnEnablePaly;
        }

        set
        {
            m_OnEnablePaly = value;
        }
    }

    void Awake()
    {
        // A source assigned in the Inspector takes precedence over the one found on this object.
        if (m_AudioSource == null)
        {
            m_AudioSource = GetComponent<AudioSource>();
        }
    }

    void OnEnable()
    {
        if (m_OnEnablePaly)
        {
            PlayAudio();
        }
    }

    public void PlayAudio()
    {
        if (m_AudioSource == null)
        {
            m_AudioSource = GetComponent<AudioSource>();
        }

        // This second check covers GetComponent finding nothing, so the clip always has a source
        // to play on.
        if (m_AudioSource == null)
        {
            m_AudioSource = gameObject.AddComponent<AudioSource>();
        }
        m_AudioSource.clip = m_AudioClip;
        m_AudioSource.Play();
    }

    void SetLoop(bool isloop)
    {
        m_AudioSource.loop = isloop;
    }

    void SetVolume(float volume)
    {
        m_AudioSource.volume = volume;
    }

    void Update()
    {

    }

    void OnDestroy()
    {

    }

}
