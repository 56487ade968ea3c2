/*
 * Animates this RectTransform's sizeDelta from startValue to endValue with a DOTween ease. By
 * default it plays each time the object is enabled. With the defaults the element widens from 0 to
 * 740 while its height stays 416. ResetEx and Stop kill the tween and snap to the start or end
 * size.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace XGUI
{
    /// <summary>
    /// 界面变化尺寸
    /// </summary>
    public class XSizeDataTween : MonoBehaviour
    {
        public Ease m_ease = Ease.InOutBack;

        public Vector2 startValue = new Vector2(0, 416);

        public Vector2 endValue = new Vector2(740, 416);

        public float duration = 1f;

        public bool playAutomatically = true;

        private RectTransform rm_transform;

        private float value;

        void Awake()
        {
            rm_transform = this.gameObject.GetComponent<RectTransform>();
        }

        void OnEnable()
        {
            if (playAutomatically)
            {
                Play();
            }
        }

        public void Play()
        {
            // Sets the start size first so each play animates the full range even if a previous
            // run ended elsewhere.
            rm_transform.sizeDelta = startValue;
            rm_transform.DOSizeDelta(endValue,duration).SetEase(m_ease);
        }

        public void ResetEx()
        {
            rm_transform.sizeDelta = startValue;
            rm_transform.DOKill();
        }

        public void Stop()
        {
            rm_transform.sizeDelta = endValue;
            rm_transform.DOKill();
        }

        void OnDestroy()
        {
            this.rm_transform.DOKill();
        }
    }
}
