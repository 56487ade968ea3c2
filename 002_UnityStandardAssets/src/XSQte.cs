/*
 * Slows global time to scale while enabled and restores normal speed on disable.
 */
using UnityEngine;

public class XSQte : MonoBehaviour
{
    public float scale = 0.02f;

    void OnEnable()
    {
        Time.timeScale = scale;
    }

    void OnDisable()
    {
        Time.timeScale = 1f;
    }
}
