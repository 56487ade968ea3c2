/*
 * Sets up the required AudioSource at Start: playOnAwake on and, when is3D, full 3D blending with
 * linear rolloff; source stays null until Start runs.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SceneAudioSource : MonoBehaviour 
{
    string audioName = string.Empty;
    AudioSource m_source;
    public bool is3D = true;

    void Start()
    {
        m_source = gameObject.GetComponent<AudioSource>();

        m_source.playOnAwake = true;

        if(is3D)
        {
            m_source.spatialBlend = 1;
            m_source.rolloffMode = AudioRolloffMode.Linear;
        }
    }

    public AudioSource source
    {
        get
        {
            return m_source;
        }
    }
}
