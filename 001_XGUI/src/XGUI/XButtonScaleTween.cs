using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

namespace XGUI
{
    /// <summary>
    /// Press feedback for a control: pressing shrinks it to pressScale of its own scale, releasing
    /// brings it back, each over duration seconds.
    /// </summary>
    public class XButtonScaleTween : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public float pressScale = 0.9f;

        public float duration = 0.1f;

        private Vector3 m_OriginScale;
        private bool m_HasOrigin;

        public void OnPointerDown(PointerEventData eventData)
        {
            TweenTo(pressScale);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            TweenTo(1f);
        }

        private void TweenTo(float scale)
        {
            if (!m_HasOrigin)
            {
                m_OriginScale = transform.localScale;
                m_HasOrigin = true;
            }
            transform.DOKill();
            transform.DOScale(m_OriginScale * scale, duration);
        }

        private void OnDisable()
        {
            transform.DOKill();
            if (m_HasOrigin)
            {
                transform.localScale = m_OriginScale;
            }
        }
    }
}
