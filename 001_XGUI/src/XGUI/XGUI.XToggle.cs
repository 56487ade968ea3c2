/*
 * A Toggle that slides a child RectTransform between two positions and can refuse clicks. Start
 * measures both positions by re-anchoring the child, then SetPos snaps it to match isOn. On a
 * click, the base class flips isOn first, and PlayEffect then tweens toward the position for the
 * new state with DOTween. While enabledSelect is false, clicks leave isOn unchanged and raise
 * onInvalidSelect instead. OnDestroy removes all listeners from both events.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

namespace XGUI
{
    public  class InvalidSelectEvent : UnityEvent { }
    /// <summary>
    /// 说明Toggle
    /// </summary>
    public class XToggle : Toggle
    {
        /// <summary>
        /// 移动游戏对象
        /// </summary>
        [SerializeField]
        public RectTransform m_MoveGameObject;

        /// <summary>
        /// 起点
        /// </summary>
        public Vector3 StartVec3;

        /// <summary>
        /// 终点
        /// </summary>
        public Vector3 EndVec3;

        /// <summary>
        /// 是否触发点击事件
        /// </summary>
        public bool enabledSelect = true;

        /// <summary>
        /// 选择无效等相关状态时触发
        /// </summary>
        public InvalidSelectEvent onInvalidSelect = new InvalidSelectEvent();

        public void ClearEvent()
        {
            if(onValueChanged != null)
            {
                onValueChanged.RemoveAllListeners();
                onValueChanged = null;
            }

            if (onInvalidSelect != null)
            {
                onInvalidSelect.RemoveAllListeners();
                onInvalidSelect = null;
            }
        }

        protected override void Start()
        {
            base.Start();

            if (m_MoveGameObject != null)
            {
                m_MoveGameObject.anchorMin = new Vector2(1, 0.5f);
                m_MoveGameObject.anchorMax = new Vector2(1, 0.5f);
                m_MoveGameObject.anchoredPosition = new Vector2(0f, 0f);
                // End point: the position with zero offset from the right-middle anchor, moved
                // left by the child's own width. For example, a right-anchored x of 50 and a width
                // of 40 give an end x of 10.
                EndVec3 = new Vector3(m_MoveGameObject.localPosition.x- m_MoveGameObject.rect.width, m_MoveGameObject.localPosition.y, m_MoveGameObject.localPosition.z);

                m_MoveGameObject.anchorMin = new Vector2(0f, 0.5f);
                m_MoveGameObject.anchorMax = new Vector2(0f, 0.5f);
                m_MoveGameObject.anchoredPosition = new Vector2(0f, 0f);

                // Start point: zero offset from the left-middle anchor; the child keeps this
                // anchoring afterwards.
                StartVec3 = m_MoveGameObject.localPosition;

                SetPos();
            }
        }

        /// <summary>
        /// The child must be assigned before this is called; Start only calls it inside the null
        /// check.
        /// </summary>
        public void SetPos()
        {
            if (isOn)
            {
                m_MoveGameObject.localPosition = EndVec3;
                return;
            }

            m_MoveGameObject.localPosition = StartVec3;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (enabledSelect)
            {
                
                // The base handler flips isOn here, so PlayEffect reads the new state.
                base.OnPointerClick(eventData);
                Action action = PlayEffect;
                action();
            }
            else
            {
                // The base class is skipped, so isOn keeps its value and nothing moves.
                onInvalidSelect.Invoke();
            }
        }

        public void PlayEffect()
        {
            if (m_MoveGameObject != null)
            {
                if (isOn)
                {
                    // A 0.3-second tween with InQuint easing that starts from wherever the child
                    // currently is.
                    m_MoveGameObject.DOLocalMove(EndVec3, 0.3f).SetEase(Ease.InQuint);
                }
                else
                {
                    m_MoveGameObject.DOLocalMove(StartVec3, 0.3f).SetEase(Ease.InQuint);
                }
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Runs after the base teardown and nulls both events; the null checks in ClearEvent
            // make a repeated call harmless.
            ClearEvent();
        }

    }
}
