/*
 * Fades CameraUnreal's grayScaleAmount from 0 up to 0.8 after SetGrayUnreal(true), and sets it
 * straight to 0 on false.
 */
using XImageEffects;
using UnityEngine;

public class CameraUnrealReplace : MonoBehaviour
{
    public int Speed = 5;

    private CameraUnreal m_CameraUnreal;
    private bool m_isGray = false;
    private float lerpValue;

    void Start()
    {
        m_CameraUnreal = GetComponent<CameraUnreal>();
    }

    void Update()
    {
        if (m_isGray)
        {
            // Grows by Speed per second, capped at 0.8; at the default 5 it reaches 0.8 after 0.16
            // s, then stops updating.
            lerpValue += Time.deltaTime * Speed;
            lerpValue = Mathf.Min(lerpValue, 0.8f);
            m_CameraUnreal.grayScaleAmount = lerpValue;
            if(lerpValue >= 0.8f)
            {
                m_isGray = false;
            }
        }
    }

    public void SetGrayUnreal(bool isGray)
    {
        m_isGray = isGray;
        if(isGray)
        {
            lerpValue = 0;
        }
        else
        {
            m_CameraUnreal.grayScaleAmount = 0;
        }
    }
}
