/*
 * Gives a story camera its own bloom and level-of-detail bias. Start adds and configures a
 * BloomQuality only if the object has none. It copies BloomParams when SetBloomParameter was
 * called earlier, and otherwise enables envset. An existing BloomQuality is left untouched.
 */
using UnityEngine;

public class StoryCameraEnv : MonoBehaviour
{
    static public int lodid = 90;
    private float lastlodBias;

    private BloomQuality m_BloomQuality;
    private BloomParams m_BloomParams;
    void Start()
    {
        m_BloomQuality = gameObject.GetComponent<BloomQuality>();
        if (m_BloomQuality == null)
        {
            m_BloomQuality = gameObject.AddComponent<BloomQuality>();
        }
        else
        {
            return;
        }
        m_BloomQuality.bloomType = BloomQuality.BloomType.M;
        if (m_BloomQuality.bloom)
        {
            if (m_BloomParams!=null)
            {
                m_BloomQuality.bloom.threshold = m_BloomParams.threshold;
                m_BloomQuality.bloom.intensity = m_BloomParams.intensity;
                m_BloomQuality.bloom.blurSize = m_BloomParams.blursize;
                m_BloomQuality.bloom.tonemapping = m_BloomParams.tonemapping;
            }
            else
            {
                m_BloomQuality.bloom.envset = true;
            }
        }
        m_BloomQuality.UpdateQuality();
    }

    void OnPreRender()
    {
        lastlodBias = QualitySettings.lodBias;
        // The quality for lodid scales lodBias during this camera's render only: 7 gives 0.7, and
        // -1 falls back to 10, giving 1.0. OnPostRender restores the saved bias.
        int quality = GlobalQualitySetting.GetQuality(lodid);
        if (quality == -1)
        {
            quality = 10;
        }
        QualitySettings.lodBias = quality * 0.1f;
    }

    void OnPostRender()
    {
        QualitySettings.lodBias = lastlodBias;
    }

    internal void SetBloomParameter(BloomParams bloomParams)
    {
        m_BloomParams = bloomParams;
    }
}
/// <summary>
/// Bloom values copied into BloomQuality.bloom in StoryCameraEnv.Start.
/// </summary>
public class BloomParams
{
    public float threshold;
    public float intensity;
    public float blursize;
    public Vector3 tonemapping=new Vector3(0,0,0);
}
