/*
 * Wraps one pooled HUD text GameObject, caching its RectTransform and XTextMeshProUGUI. It also
 * carries public motion fields such as start time, speeds, offsets, start position, follow target
 * and direction, which are read and written by code elsewhere. Setting alpha forwards to the text
 * component only when the value changes. Reset clears only the follow target, so the other fields
 * keep their values between uses from HUDFloatRoot's pool.
 */
using UnityEngine;
using XGUI;

namespace PelviZa
{
    /// <summary>
    /// Hud 查看器上面的消息对象
    /// </summary>
    public class HUDTextObject
    {
        /// <summary>
        /// 文本运动的速率
        /// </summary>
        public float yquickness;

        public float yquicknessScaleFactor;
        public RectTransform rectTransform
        {
            get;
            private set;
        }
        public XTextMeshProUGUI text
        {
            get;
            private set;
        }
        public int cameraIdx
        {
            get;
            set;
        }

        public float startTime;

        public float xcountervail, ycountervail;

        public float movY, movX;

        public Vector3 startPos;

        public Transform fllowTarget;

        public Vector3 offset = Vector3.zero;

        public HUDTextGroup.Direction direction;

        private float m_Alpha = 0f;
        //字体渐变
        public float alpha
        {
            get { return m_Alpha; }
            set {

                // Equal values return early, so the text component is not touched when nothing
                // changed.
                if (m_Alpha == value) return;
                m_Alpha = value;
                text.alpha = m_Alpha;
            }
        }

        public HUDTextObject(GameObject go, int cameraIdx =0)
        {
            // The GameObject must carry both components. A missing XTextMeshProUGUI would make the
            // next line throw a NullReferenceException.
            rectTransform = go.GetComponent<RectTransform>();
            text = go.GetComponent<XTextMeshProUGUI>();
            text.maskable = false;
            text.tintAllSprites = true;
            this.cameraIdx = cameraIdx;
        }

        public bool IsNull()
        {
            // Returns true when the cached rect transform reference is null or its IsNull check
            // reports true.
            return rectTransform == null || rectTransform.IsNull();
        }

        public void Reset()
        {
            fllowTarget = null;
        }
    }
} // namespace PelviZa
