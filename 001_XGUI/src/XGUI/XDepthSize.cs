/*
 * Scales and shifts a UI item by how far its position lies above or below a target RectTransform's
 * pivot, and slides it vertically with a scroll rect. SetSize turns the inspector values into
 * per-unit ratios. ChangeSize applies them using three inputs: the item's point in target space,
 * the scroll rect's vertical position and the Y captured in Awake. Each property setter reruns
 * SetSize when its value changes. Awake hooks ChangeSize to the scroll rect's onValueChanged so
 * the item is updated on every scroll, and without a target ChangeSize leaves the item untouched.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

//控件改变尺寸大小

namespace XGUI
{
    public class XDepthSize : MonoBehaviour
    {
        public XScrollRect xScrollRect
        {
            get
            {
                return m_ScrollRect;
            }

            set
            {
                m_ScrollRect = value;
            }
        }
        [SerializeField]
        private XScrollRect m_ScrollRect;
        /// <summary>
        /// Fetched in Awake; ChangeSize maps its world position into target space.
        /// </summary>
        private RectTransform rect;

        public RectTransform target
        {
            get
            {
                return m_Target;
            }
            set
            {
                // Equal values return early so SetSize reruns only on a change; the other setters
                // do the same.
                if (m_Target == value)
                    return;

                m_Target = value;

                SetSize();
            }
        }
        [SerializeField]
        private RectTransform m_Target;

        /// <summary>
        /// 取值 1 代替 11 (m_Mrhpa - multiple = 10) 目标在中间的时 x轴 显示的多
        /// </summary>
        public float mrhpa
        {
            get
            {
                return m_Mrhpa;
            }
            set
            {
                if (m_Mrhpa == value)
                    return;

                m_Mrhpa = value;

                SetSize();
            }
        }
        [SerializeField]
        private float m_Mrhpa = 1;

        /// <summary>
        /// 控制倍数 比例大小
        /// </summary>
        public float multiple
        {
            get { return m_Multiple; }
            set
            {
                if (m_Multiple == value)
                    return;

                m_Multiple = value;

                SetSize();
            }
        }
        [SerializeField]
        private float m_Multiple = 1;
        /// <summary>
        /// Scale lost per unit of target-space Y, set by SetSize: scale = mrhpa - y *
        /// multiple_Ratio.
        /// </summary>
        private float multiple_Ratio = 1;


        /// <summary>
        /// 横向偏移值
        /// </summary>
        public float offsetX
        {
            get { return m_OffsetX; }
            set
            {
                if (m_OffsetX == value)
                    return;

                m_OffsetX = value;

                SetSize();
            }
        }
        [SerializeField]
        private float m_OffsetX = 0;

        /// <summary>
        /// 比例系统
        /// </summary>
        public float squareRatio
        {
            get { return square_Ratio; }
            set
            {
                if (square_Ratio == value)
                    return;

                square_Ratio = value;

                SetSize();
            }
        }
        [SerializeField]
        private float square_Ratio = 0;

        private float offsetX_Ratio = 0;
        /// <summary>
        /// Local Y captured in Awake; ChangeSize always positions the item from this base, not from
        /// its current Y.
        /// </summary>
        private float item_Y;
        private void Awake()
        {
            rect = gameObject.GetComponent<RectTransform>();

            item_Y = transform.localPosition.y;

            SetSize();

            // Only a scroll rect assigned before Awake gets the listener; setting xScrollRect
            // later does not subscribe ChangeSize.
            if (xScrollRect != null)
                m_ScrollRect.onValueChanged.AddListener(ChangeSize);
        }

        private void OnDestroy()
        {
            if (m_ScrollRect != null)
                m_ScrollRect.onValueChanged.RemoveListener(ChangeSize);
        }



        /// <summary>
        /// 设置控件大小
        /// </summary>
        public void SetSize()
        {
            if (target != null)
            {
                // Example: mrhpa 1, multiple 0.5 and height 1000 give 0.0005, so scale is 1 at the
                // pivot and 0.5 at y 1000, reaching zero at y 2000.
                multiple_Ratio = (mrhpa - multiple) / target.sizeDelta.y;
                offsetX_Ratio = offsetX / target.sizeDelta.y;
            }
            else
            {
                multiple_Ratio = (mrhpa - multiple) / Screen.height;
                offsetX_Ratio = offsetX / Screen.height;
            }

            // The argument is ignored. ChangeSize reads xScrollRect itself, so xScrollRect should be
            // assigned before Awake runs for the item to follow it.
            ChangeSize(new Vector2(0, 0));
        }


        private void Update()
        {


        }


        /// <summary>
        /// 改变尺寸大小
        /// </summary>
        public void ChangeSize(Vector2 normalizedPosition)
        {
            float scrollValue = xScrollRect != null ? xScrollRect.verticalNormalizedPosition : 0;

            // Example: item_Y 50, square_Ratio 100 and a vertical position of 0.5 give a Y of 0; a
            // missing scroll rect counts as position 0.
            float item_Y2 = item_Y - scrollValue * square_Ratio;

            if (target != null)
            {
                Vector3 pos = target.InverseTransformPoint(rect.position);

                float multiple_ZYRatio = mrhpa - (pos.y) * multiple_Ratio;
                // With offsetX 100 and height 1000 the ratio is 0.1, so y 200 puts the item at
                // local X 20, replacing whatever X it had.
                float offsetX_ZYRatio = (pos.y) * offsetX_Ratio;

                Vector3 locPos = transform.localPosition;

                transform.localScale = new Vector3(multiple_ZYRatio, multiple_ZYRatio, multiple_ZYRatio);

                transform.localPosition = new Vector3(offsetX_ZYRatio, item_Y2, locPos.z);
            }
        }

    }
}
