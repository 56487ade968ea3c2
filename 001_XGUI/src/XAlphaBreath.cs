/*
 * Makes a UI element pulse by driving a CanvasGroup's alpha back and forth between alphaTween.x
 * and alphaTween.y. It starts at y and fades toward x first.
 */
using UnityEngine;

/// <summary>
/// 给UI通过配置参数实现渐隐渐现效果  
/// </summary>
public class XAlphaBreath : MonoBehaviour
{
    public Vector2 alphaTween = new Vector2(1f, 1f);
    public float speed = 1f;
    [SerializeField]
    bool ignoreParentGroups = true;

    private CanvasGroup m_canvasgroup;
    private float coutAlpha = 1f;
    public float delay = 0f;
    [SerializeField]
    bool interactable = false;
    [SerializeField]
    bool blocksRaycasts = false;
    bool isforward = false;
    float timeintal;
    void Awake()
    {
        // Reuses an existing CanvasGroup or adds one. With the serialized defaults it neither
        // takes input nor blocks raycasts.
        m_canvasgroup = gameObject.GetComponent<CanvasGroup>();
        if (m_canvasgroup == null)
        {
            m_canvasgroup = gameObject.AddComponent<CanvasGroup>();
        }
        m_canvasgroup.interactable = interactable;
        m_canvasgroup.blocksRaycasts = blocksRaycasts;
        m_canvasgroup.ignoreParentGroups = ignoreParentGroups;
        m_canvasgroup.alpha = alphaTween.y;
        coutAlpha = m_canvasgroup.alpha;
    }
    void Update()
    {
        timeintal += Time.deltaTime;
        if (timeintal <= delay)
        {
            return;
        }
        
        // speed is the number of seconds per half-cycle: with x 0.2, y 1, speed 2 and no delay,
        // alpha is 0.6 one second in. Lerp clamps, so each end is reached exactly. Resetting
        // timeintal makes delay pause again before each turn.
        if (isforward)
        {
            coutAlpha = Mathf.Lerp(alphaTween.x, alphaTween.y, (timeintal-delay) / speed);
            if (coutAlpha >= alphaTween.y)
            {
                timeintal = 0;
                isforward = false;
            }
        }
        else
        {
            coutAlpha = Mathf.Lerp(alphaTween.y, alphaTween.x, (timeintal - delay) / speed);
            if (coutAlpha <= alphaTween.x)
            {
                timeintal = 0;
                isforward = true;
            }
        }
        m_canvasgroup.alpha = coutAlpha;     
    }
}
