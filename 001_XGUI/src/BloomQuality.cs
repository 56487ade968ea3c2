/*
 * Adjusts bloom and post-processing on this object whenever the quality level changes. Awake
 * limits any PostProcessLayer's volumes to the "UIModel" layer, subscribes to
 * QualityManager.onChange and applies settings once. UpdateQuality runs again on every quality
 * change and whenever bloomActive or bloomPlusState is set to a new value. It turns off whichever
 * Bloom and BloomPlus references are present and, only when checkPostState is set, enables the
 * post-process layer at Middle quality or above. OnDestroy removes the handler so the static event
 * does not keep calling a destroyed component.
 */
using UnityEngine;
using XImageEffects;

public class BloomQuality : MonoBehaviour
{
    public enum BloomType
    {
        HM,
        HML,
        M,
    };

    public bool isUI;
    private Bloom m_Bloom;
    private BloomPlus m_BloomPlus;

    public Bloom bloom
    {
        get { return m_Bloom; }
    }
    public BloomPlus bloomPlus
    {
        get { return m_BloomPlus; }
    }

    private bool m_BloomActive = true;
    public bool bloomActive
    {
        set
        {
            // Assigning the current value again does nothing; only a real change triggers
            // UpdateQuality.
            if (m_BloomActive != value)
            {
                m_BloomActive = value;
                UpdateQuality();
            }
        }
        get { return m_BloomActive; }
    }

    /// <summary>
    /// Starts at -1, so the first assignment of any other value counts as a change and refreshes
    /// quality.
    /// </summary>
    private int m_BloomPlusState = -1;
    public int bloomPlusState
    {
        set
        {
            if (m_BloomPlusState != value)
            {
                m_BloomPlusState = value;
                UpdateQuality();
            }
        }
        get { return m_BloomPlusState; }
    }

    private UnityEngine.Rendering.PostProcessing.PostProcessLayer ppl;
    void Awake()
    {
        ppl = gameObject.GetComponent<UnityEngine.Rendering.PostProcessing.PostProcessLayer>();
        if (ppl)
        {
            // A mask with only the UIModel layer's bit set; for example, if that layer is 5 the
            // mask is 1 << 5 = 32.
            ppl.volumeLayer = 1 << LayerMask.NameToLayer("UIModel");
        }

        QualityManager.onChange = System.Delegate.Combine(QualityManager.onChange, new UnityEngine.Events.UnityAction<QualityManager.QualityLevel, QualityManager.QualityLevel>(OnQualityChange)) as UnityEngine.Events.UnityAction<QualityManager.QualityLevel, QualityManager.QualityLevel>;
        UpdateQuality();
    }

    private void OnQualityChange(QualityManager.QualityLevel arg0, QualityManager.QualityLevel arg1)
    {
        UpdateQuality();
    }

    private void OnDestroy()
    {
        // Removing a newly built delegate works because delegates compare equal by target and
        // method, so it matches the one added in Awake.
        QualityManager.onChange = System.Delegate.Remove(QualityManager.onChange, new UnityEngine.Events.UnityAction<QualityManager.QualityLevel, QualityManager.QualityLevel>(OnQualityChange)) as UnityEngine.Events.UnityAction<QualityManager.QualityLevel, QualityManager.QualityLevel>;
    }

    public float bloomThreshold = 0.7f;
    public BloomType bloomType;
    public bool checkPostState;


    public void UpdateQuality()
    {

        if (bloomPlus)
            bloomPlus.enabled = false;

        if (bloom)
            bloom.enabled = false;

        if (ppl && checkPostState)
        {
            // Relies on the enum order, so every level declared after Middle also keeps
            // post-processing on.
            ppl.enabled = QualityManager.currentLevel >= QualityManager.QualityLevel.Middle;
        }
    }
}
