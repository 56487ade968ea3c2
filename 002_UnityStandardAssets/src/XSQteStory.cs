/*
 * Runs a timed tap window: enabling slows global time, shows a UI effect and plays a progress bar
 * over totalTime real seconds. A left mouse press inside the window reports true through
 * onQteCallBack, and running out of time reports false. Either outcome restores time, hides the
 * effects and stops the progress coroutine. Timing uses unscaled time throughout so the slowdown
 * does not stretch the window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class XSQteStory : MonoBehaviour
{
    public float timeScale = 0.02f;
    public float totalTime = 2.0f;
    /// <summary>
    /// Unscaled time at enable; the timeout and the particle playback are both measured from it.
    /// </summary>
    private float m_LastTime = -1;
    private bool isSuceess = false;

    /// <summary>
    /// 激活是回调函数，true为在激活结束前成功，false为失败
    /// </summary>
    public Action<bool> onQteCallBack;
    [SerializeField]
    private GameObject m_QteUIEffect;
    private ParticleSystem m_QteUIEffectParticle;
    private Animation m_KuangAnim;
    public AudioSource qte_Audio;
    /// <summary>
    /// Cleared after the first report, so each enable calls onQteCallBack at most once.
    /// </summary>
    private bool isCallback = true;

    private void OnEnable()
    {
        Time.timeScale = timeScale;
        isSuceess = false;
        isCallback = true;
        m_LastTime = Time.unscaledTime;

        // The effect is spawned only once and reused on later enables.
        if (m_QteUIEffect && !m_QteUIEffectParticle)
        {
            var go = GameObject.Instantiate(m_QteUIEffect, transform);
            if (go)
            {
                m_QteUIEffectParticle = go.GetComponentInChildren<ParticleSystem>();
                m_KuangAnim = go.GetComponentInChildren<Animation>();
            }
        }

        if (m_QteUIEffectParticle)
        {
            m_QteUIEffectParticle.gameObject.SetActive(true);
        }

        if (m_KuangAnim)
        {
            m_KuangAnim.gameObject.SetActive(true);
        }

        if (m_KuangAnim == null || m_KuangAnim.clip == null)
        {
            Debug.LogWarningFormat("XSQteStory::OnEnable  m_KuangAnim is null  QTE 的进度条动画是空的");
        }
        else
        {
            StartCoroutine(KuangAnimation());
        }
    }

    private IEnumerator KuangAnimation()
    {
        // Drives the clip by hand on unscaled time so its progress matches totalTime while time is
        // slowed; with totalTime 2, half a real second sets normalizedTime to 0.25.
        var animationState = m_KuangAnim[m_KuangAnim.clip.name];

        var progressTime = 0f;

        while (true)
        {
            progressTime += Time.unscaledDeltaTime;
            animationState.normalizedTime = progressTime / totalTime;

            if (animationState.normalizedTime >= 1f)
            {
                animationState.normalizedTime = 1f;
                m_KuangAnim.Stop();
                yield break;
            }

            m_KuangAnim.Sample();
            yield return 0;
        }
    }

    private void Update()
    {
        // The click is checked before the timeout, so a click on the frame the window runs out
        // still counts as success.
        if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            isSuceess = true;
            if (isCallback)
            {
                if (qte_Audio)
                    qte_Audio.Play();
                isCallback = false;
                if (onQteCallBack != null)
                {
                    onQteCallBack(isSuceess);
                }
            }
            // SetOnDisable leaves the component enabled, so Update keeps running; isCallback stops
            // a second report.
            SetOnDisable();
        }

        if (m_QteUIEffectParticle)
        {
            // Simulate restarts by default, re-running the system from zero up to the elapsed real
            // time each frame.
            m_QteUIEffectParticle.Simulate(Time.unscaledTime - m_LastTime);
        }

        if (Time.unscaledTime - m_LastTime >= totalTime)
        {
            isSuceess = false;
            if (isCallback)
            {
                isCallback = false;
                if (onQteCallBack != null)
                {
                    onQteCallBack(isSuceess);
                }
            }
            SetOnDisable();
        }
    }

    private void SetOnDisable()
    {
        Time.timeScale = 1f; //恢复游戏运行时间
        if (m_QteUIEffectParticle)
        {
            m_QteUIEffectParticle.gameObject.SetActive(false);
        }

        if (m_KuangAnim)
        {
            m_KuangAnim.gameObject.SetActive(false);
        }
        // Stops the progress-bar coroutine.
        StopAllCoroutines();
    }

    private void OnDisable()
    {
        SetOnDisable();
    }
}
