/*
 * Flashes a light through a timed sequence of intensity steps, using the scene sun when none is
 * assigned, with optional global _GlobalRimColor changes and a sound. Awake saves the light's
 * intensity and the rim colour and prepares an AudioSource. OnEnable runs one flash, or in loop
 * mode calls StartFlash by name after startTime and then every repeatTime. Each flash restarts the
 * Thunder coroutine. OnDisable puts back the saved intensity and rim colour and cancels both the
 * coroutine and the repeat.
 */
using System.Collections;
using UnityEngine;

public class XSFlashLight : MonoBehaviour
{
    public enum FlashMode
    {
        once = 1,
        loop
    }

    private float oldIntensity;
    private Color oldColor;
    public Light thunderLight;
    public float waitTime;//闪电光间隔
    public Color colorLight;
    //x:亮度 y:创建阳光时间
    public Vector2[] intensityArray;
    public FlashMode mFlashMode = FlashMode.once;
    public float repeatTime = 4f;
    public float startTime = 4f;
    public Color[] colors;//依次闪电颜色 为空则不变
    public AudioClip sound;
    public float soundVolume = 1f;
    AudioSource source;
    void Awake()
    {
        if (thunderLight == null && RenderSettings.sun)
        {
            thunderLight = RenderSettings.sun;
        }
        if (thunderLight)
        {
            oldIntensity = thunderLight.intensity;
            // Only intensity and rim colour are saved for later restore.
            thunderLight.color = colorLight;
            oldColor = Shader.GetGlobalColor("_GlobalRimColor");
        }
        if (sound)
        {
            source = gameObject.GetComponent<AudioSource>();
            if (!source)
            {
                source = gameObject.AddComponent<AudioSource>();
            }
            source.volume = soundVolume;
            source.clip = sound;
        }
    }

    void OnEnable()
    {
        if (mFlashMode == FlashMode.once)
        {
            StartFlash();
        }
        else
        {
            // The method name string must match StartFlash and the CancelInvoke call in OnDisable.
            InvokeRepeating("StartFlash", startTime, repeatTime);
        }
    }

    IEnumerator Thunder()
    {
        yield return new WaitForSeconds(waitTime);
        for (int i = 0; i < intensityArray.Length; i++)
        {
            Vector2 intensityValue = intensityArray[i];
            thunderLight.intensity = intensityValue.x;
            // Colours apply only to steps they cover. With three steps and two colours, the third
            // step keeps colors[1].
            if (colors.Length >= i + 1)
            {
                Shader.SetGlobalColor("_GlobalRimColor", colors[i]);
            }
            yield return new WaitForSeconds(intensityValue.y);
        }
        // In once mode the rim colour is restored, but intensity stays at the last step until
        // OnDisable. Loop mode keeps the last colour until the next flash.
        if (mFlashMode == FlashMode.once)
        {
            StopAllCoroutines();
            Shader.SetGlobalColor("_GlobalRimColor", oldColor);
        }
    }
    private void StartFlash()
    {
        if (source)
        {
            source.Play();
        }
        // Stopping first keeps a repeated flash from overlapping one still running.
        StopAllCoroutines();
        StartCoroutine(Thunder());
    }

    void OnDisable()
    {
        thunderLight.intensity = oldIntensity;
        StopAllCoroutines();
        CancelInvoke("StartFlash");
        Shader.SetGlobalColor("_GlobalRimColor", oldColor);
    }
}
