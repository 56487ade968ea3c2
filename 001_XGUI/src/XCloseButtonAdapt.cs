/*
 * At start, scales itself by the inverse of UIAdpat.AdpTargetScale.
 */
using UnityEngine;

public class XCloseButtonAdapt : MonoBehaviour
{
    void Start()
    {
        this.transform.localScale = Vector3.one / UIAdpat.AdpTargetScale;
    }
}
