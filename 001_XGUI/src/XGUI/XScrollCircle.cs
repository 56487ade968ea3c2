using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace XGUI
{
    /// <summary>
    /// Arranges list entries on an ellipse and turns them by horizontal drags. Without
    /// m_Continuous, a release snaps to the nearest entry angle.
    /// </summary>
    public class XScrollCircle : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        protected float m_HorizontalAxisLength = 720;
        /// <summary>
        /// These halves are kept in sync by the property setters, and are refreshed from the
        /// serialized lengths on Awake and on inspector validation.
        /// </summary>
        protected float m_SemiHorizontalAxisLength = 360;

        [SerializeField]
        protected float m_VerticalAxisLength = 220;
        protected float m_SemiVerticalAxisLength = 110;

        public const float c_2PI = 2 * Mathf.PI;
        protected float m_Radian = 0;
        protected float m_PreviousRadian = 0;
        protected float m_StartRadian = Mathf.PI;

        public bool m_Continuous = false;

        public bool m_Inertia = false;
        public float m_Restitution = 0;
        protected float m_RadianVelocity = 0;
        protected float m_TargetRadian = 0;

        public bool m_Limited = true;
        /// <summary>
        /// The radian value is clamped to this range on every drag and every animation step.
        /// </summary>
        public float m_MaxLimitedRadian = 6.2657323f;
        public float m_MinLimitedRadian = 0.8975979f;

        public float m_RadianDeceleration = 0.08726646f;

        protected Vector2 m_PointerStartLocalCursor = Vector2.zero;

        public class ScrollEventLua : UnityEvent<float> {}
        protected ScrollEventLua m_OnRadianChanged = new ScrollEventLua();

        private bool m_Dragging = false;
        protected float m_StartDragRadian = 0;

        public XListView m_ListView;

        public float horizontalAxisLength
        {
            get { return m_HorizontalAxisLength; }
            set
            {
                m_HorizontalAxisLength = value;
                m_SemiHorizontalAxisLength = m_HorizontalAxisLength / 2f;
                Calculate();
            }
        }

        public float verticalAxisLength
        {
            get { return m_VerticalAxisLength; }
            set
            {
                m_VerticalAxisLength = value;
                m_SemiVerticalAxisLength = m_VerticalAxisLength / 2f;
                Calculate();
            }
        }

        /// <summary>
        /// Wraps the value into [0, 2π), assuming the input is above -2π, and saves the old value
        /// for the drag velocity estimate.
        /// </summary>
        public float radian
        {
            get { return m_Radian; }
            set
            {
                m_PreviousRadian = m_Radian;
                if (value < 0)
                {
                    value += c_2PI;
                }
                m_Radian = value % c_2PI;
            }
        }

        public float startRadian
        {
            get { return m_StartRadian; }
            set
            {
                m_StartRadian = value;
            }
        }

        public ScrollEventLua onRadianChanged => m_OnRadianChanged;

        protected override void Awake()
        {
            base.Awake();
            m_SemiHorizontalAxisLength = m_HorizontalAxisLength / 2f;
            m_SemiVerticalAxisLength = m_VerticalAxisLength / 2f;
        }

#if UNITY_EDITOR
        protected override void OnValidate()
        {
            base.OnValidate();
            m_SemiHorizontalAxisLength = m_HorizontalAxisLength / 2f;
            m_SemiVerticalAxisLength = m_VerticalAxisLength / 2f;
        }
#endif

        protected override void OnDisable()
        {
            base.OnDisable();
            m_Dragging = false;
            m_RadianVelocity = 0;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (m_OnRadianChanged != null)
            {
                m_OnRadianChanged.RemoveAllListeners();
                m_OnRadianChanged = null;
            }
        }

        protected void LateUpdate()
        {
            float deltaTime = Time.unscaledDeltaTime;
            if (!m_Dragging)
            {
                if (m_Continuous)
                {
                    // Inertia only runs while the speed is at least one degree per second.
                    if (Mathf.Abs(m_RadianVelocity) >= Mathf.Deg2Rad)
                    {
                        if (m_Inertia)
                        {
                            // Speed shrinks by m_RadianDeceleration each second, independent of
                            // frame rate. For example, 0.087 leaves about 8.7% after one second.
                            m_RadianVelocity *= Mathf.Pow(m_RadianDeceleration, deltaTime);
                            if (Mathf.Abs(m_RadianVelocity) < 0.08726646f)
                            {
                                m_RadianVelocity = 0;
                            }
                            radian = Mathf.Clamp(radian + m_RadianVelocity * deltaTime, m_MinLimitedRadian, m_MaxLimitedRadian);
                        }
                        else
                        {
                            m_RadianVelocity = 0;
                        }
                        m_OnRadianChanged.Invoke(radian);
                        Calculate();
                    }
                }
                else
                {
                    Vector3 v1 = new Vector3(Mathf.Sin(radian), Mathf.Cos(radian), 0).normalized;
                    Vector3 v2 = new Vector3(Mathf.Sin(m_TargetRadian), Mathf.Cos(m_TargetRadian), 0).normalized;
                    // Signed shortest angle from the target to the current radian, so snapping
                    // goes the short way round the circle.
                    float d = Vector3.Cross(v2, v1).normalized.z * Mathf.Acos(Vector3.Dot(v2, v1));
                    if (Mathf.Abs(d) >= Mathf.Deg2Rad)
                    {
                        radian = Mathf.Clamp(Mathf.SmoothDamp(radian, radian + d, ref m_RadianVelocity, 0.1f, Mathf.Infinity, deltaTime), m_MinLimitedRadian, m_MaxLimitedRadian);
                        m_OnRadianChanged.Invoke(radian);
                        Calculate();
                    }
                }
            }
            else
            {
                // While dragging, velocity is estimated from this frame's change in angle. On a
                // change of direction it resets, then it is smoothed so a release can carry on.
                float preval = 0, inst = m_RadianVelocity;
                Vector3 previous = new Vector3(Mathf.Sin(m_PreviousRadian), Mathf.Cos(m_PreviousRadian), 0).normalized;
                Vector3 current = new Vector3(Mathf.Sin(radian), Mathf.Cos(radian), 0).normalized;
                preval = Mathf.Acos(Mathf.Clamp(Vector3.Dot(previous, current), -1, 1));
                inst = -Vector3.Cross(previous, current).normalized.z * preval / deltaTime;
                if (m_RadianVelocity * inst < 0)
                {
                    m_RadianVelocity = 0;
                }
                m_RadianVelocity = Mathf.Lerp(m_RadianVelocity, inst, deltaTime * 10);
            }
        }

        #region Drag

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            m_RadianVelocity = 0;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            if (!IsActive())
                return;

            m_PointerStartLocalCursor = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.pressEventCamera, out m_PointerStartLocalCursor);
            m_StartDragRadian = radian;
            m_Dragging = true;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging)
                return;

            if (!IsActive())
                return;

            Vector2 pointerCurrentLocalCursor;
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.pressEventCamera, out pointerCurrentLocalCursor))
                return;

            float x = (pointerCurrentLocalCursor - m_PointerStartLocalCursor).x;

            // Drags are scaled by the longer semi-axis. Example: with 360 and 110, a 360-unit drag
            // turns the ring 1 radian.
            float semiAxisLength = m_SemiVerticalAxisLength >= m_SemiHorizontalAxisLength ? m_SemiVerticalAxisLength : m_SemiHorizontalAxisLength;
            float offsetRadian = x / semiAxisLength;
            radian = Mathf.Clamp(m_StartDragRadian - offsetRadian, m_MinLimitedRadian, m_MaxLimitedRadian);
            m_OnRadianChanged.Invoke(radian);

            Calculate();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            if (!m_Continuous)
            {
                int dataCount = m_ListView.dataCount;
                // The angle between neighbouring entries. A dataCount of 0 makes this infinite.
                float deltaRadian = c_2PI / dataCount;

                Vector2 localCursor;
                if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform, eventData.position, eventData.pressEventCamera, out localCursor))
                    return;

                // A leftward drag rounds up to the next entry angle, a rightward drag rounds down.
                // m_Restitution biases where the rounding flips.
                if ((localCursor - m_PointerStartLocalCursor).x < 0 ? true : false)
                {
                    m_TargetRadian = Mathf.Clamp((Mathf.Ceil(radian / deltaRadian - m_Restitution) * deltaRadian) % c_2PI, m_MinLimitedRadian, m_MaxLimitedRadian);
                }
                else
                {
                    m_TargetRadian = Mathf.Clamp((Mathf.Floor(radian / deltaRadian + m_Restitution) * deltaRadian) % c_2PI, m_MinLimitedRadian, m_MaxLimitedRadian);
                }
            }
            m_Dragging = false;
        }
        #endregion

        public void Calculate()
        {
            if (m_HorizontalAxisLength > 0 && m_VerticalAxisLength > 0)
            {
                int dataCount = m_ListView.dataCount;
                for (int i = 0; i < dataCount; i++)
                {
                    // Entry i sits 2π·i/dataCount further round, plus the scroll radian and the
                    // start offset. X uses sine and Y uses cosine, so radian 0 is at the top.
                    float rotateRadian = (c_2PI / dataCount) * i + radian + m_StartRadian;
                    Vector2 pos = new Vector2(m_SemiHorizontalAxisLength * Mathf.Sin(rotateRadian), m_SemiVerticalAxisLength * Mathf.Cos(rotateRadian));
                    XListView.ListItemRenderer item;
                    if (m_ListView.listItems.TryGetValue(i, out item))
                    {
                        item.transform.anchoredPosition = pos;
                    }
                }
            }
        }
        
        /// <summary>
        /// Moves toward the target only in non-continuous mode, where LateUpdate eases toward
        /// m_TargetRadian.
        /// </summary>
        public void ScrollTo(float targetRadian)
        {
            m_RadianVelocity = Mathf.PI;
            m_TargetRadian = targetRadian;
        }

        public void SetTargetRadian(float targetRadian)
        {
            m_RadianVelocity = Mathf.PI;
            m_TargetRadian = targetRadian;
        }
    }

}
