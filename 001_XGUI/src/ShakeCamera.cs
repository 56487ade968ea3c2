using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Shakes the transform it sits on (a camera) around its local position, then puts it back.
/// ShakeScreen jitters it: every interval seconds it jumps to a new offset along mShakeDir of
/// between mMinWave and mMaxWave, fading by dampingSpeed as the duration runs out.
/// ShakeScreenByCurve swings it along mShakeDir as a sine of amplitude mMaxWave, loopCount times
/// over the duration, fading to rest.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
    public enum ShakeOrient
    {
        Random,
        Horizontal,
        Vertical,
        Forward,
    }

    public float mPeriod;
    public float mOffPeriod;
    public ShakeOrient mShakeOrient = ShakeOrient.Random;
    public float mShakeTime;
    public float mMaxWave;
    public float mMinWave;
    public bool mIsShake;
    public Vector3 mDefaultPos;
    public Vector3 mShakeDir;
    public Transform mCamerTrans;

    private bool m_ByCurve;
    private float m_Duration;
    private int m_RandomAmount;
    private float m_DampingSpeed;
    private bool m_Recoverable;
    private bool m_IsCritical;
    private int m_LoopCount;
    private float m_Sign = 1f;
    private UnityAction m_Callback;

    void Awake()
    {
        mCamerTrans = transform;
    }

    public Transform GetTransform()
    {
        return mCamerTrans;
    }

    /// <summary>
    /// randomAmount is the percent by which each new direction strays from mShakeOrient toward a
    /// random one. A critical shake is not cut short by a plain one.
    /// </summary>
    public void ShakeScreen(int randomAmount, float delta, float duration, float interval, float randomness,
        float dampingSpeed = 1f, bool recoverable = true, UnityAction callback = null, bool isCriticalShake = false)
    {
        if (mIsShake && m_IsCritical && !isCriticalShake)
        {
            return;
        }
        Begin(duration, recoverable, callback);
        m_ByCurve = false;
        m_IsCritical = isCriticalShake;
        m_RandomAmount = randomAmount;
        m_DampingSpeed = dampingSpeed;
        mPeriod = interval;
        mOffPeriod = 0;
        mMaxWave = delta;
        mMinWave = delta * (1f - Mathf.Clamp01(randomness));
    }

    public void ShakeScreenByCurve(int loopCount, float duration, UnityAction callback = null)
    {
        if (mIsShake && m_IsCritical)
        {
            return;
        }
        Begin(duration, true, callback);
        m_ByCurve = true;
        m_IsCritical = false;
        m_LoopCount = loopCount;
        if (mShakeDir == Vector3.zero)
        {
            mShakeDir = OrientAxis();
        }
    }

    public void OnDisable()
    {
        StopShaking();
    }

    public void ShakeCameraByDir()
    {
        mOffPeriod -= Time.deltaTime;
        if (mOffPeriod <= 0)
        {
            mOffPeriod = mPeriod;
            m_Sign = -m_Sign;
            Vector3 dir = Vector3.Lerp(OrientAxis() * m_Sign, RandomDirection(), Mathf.Clamp01(m_RandomAmount / 100f));
            mShakeDir = dir.normalized;
            float fade = m_Duration > 0 ? Mathf.Pow(Mathf.Clamp01(mShakeTime / m_Duration), m_DampingSpeed) : 1f;
            mCamerTrans.localPosition = mDefaultPos + mShakeDir * Random.Range(mMinWave, mMaxWave) * fade;
        }
    }

    public void ShakeCameraByCuvre()
    {
        float t = m_Duration > 0 ? Mathf.Clamp01(1f - mShakeTime / m_Duration) : 1f;
        float wave = Mathf.Sin(t * m_LoopCount * 2f * Mathf.PI) * mMaxWave * (1f - t);
        mCamerTrans.localPosition = mDefaultPos + mShakeDir * wave;
    }

    public void LateUpdate()
    {
        if (!mIsShake || mCamerTrans == null)
        {
            return;
        }
        mShakeTime -= Time.deltaTime;
        if (mShakeTime <= 0)
        {
            StopShaking();
            return;
        }
        if (m_ByCurve)
        {
            ShakeCameraByCuvre();
        }
        else
        {
            ShakeCameraByDir();
        }
    }

    /// <summary>
    /// Ends the shake: a recoverable one puts the transform back, and the callback runs.
    /// </summary>
    public void StopShaking()
    {
        if (!mIsShake)
        {
            return;
        }
        mIsShake = false;
        m_IsCritical = false;
        if (m_Recoverable && mCamerTrans != null)
        {
            mCamerTrans.localPosition = mDefaultPos;
        }
        UnityAction callback = m_Callback;
        m_Callback = null;
        if (callback != null)
        {
            callback();
        }
    }

    private void Begin(float duration, bool recoverable, UnityAction callback)
    {
        if (mCamerTrans == null)
        {
            mCamerTrans = transform;
        }
        if (!mIsShake)
        {
            mDefaultPos = mCamerTrans.localPosition;
        }
        mIsShake = true;
        mShakeTime = duration;
        m_Duration = duration;
        m_Recoverable = recoverable;
        m_Callback = callback;
    }

    private Vector3 OrientAxis()
    {
        switch (mShakeOrient)
        {
            case ShakeOrient.Horizontal:
                return Vector3.right;
            case ShakeOrient.Vertical:
                return Vector3.up;
            case ShakeOrient.Forward:
                return Vector3.forward;
            default:
                return RandomDirection();
        }
    }

    private static Vector3 RandomDirection()
    {
        Vector3 dir = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        return dir == Vector3.zero ? Vector3.up : dir.normalized;
    }
}
