/*
 * Queues strings and floats each one as a pooled text copy that drifts up or down and then fades
 * out. Show adds to a wait queue. Update releases at most one queued string per frame, and only
 * once more than interval seconds have passed since the last release. GetItem takes a pooled copy
 * or clones the template under this RectTransform, resets it to startPos with full alpha, and
 * stamps when its fade starts. Update then moves and fades every active copy, and PushItem parks
 * finished copies for reuse. Movement and fading use scaled deltaTime, while release timing and
 * fade start use unscaled time.
 */
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// UI飘字组件
    /// </summary>
    public class XFloatTexts : MonoBehaviour
    {
        /// <summary>
        /// 飘字间隔时间 
        /// </summary>
        public float interval = 0.2f;

        /// <summary>
        /// 飘字速度
        /// </summary>
        public float speed = 2f;
        /// <summary>
        /// 渐隐速度
        /// </summary>
        public float fadeSpeed = 1f;
        /// <summary>
        /// 开始渐隐延迟
        /// </summary>
        public float fadeDelay = 0.1f;

        /// <summary>
        /// 飘字开始坐标
        /// </summary>
        public Vector2 startPos = Vector2.zero;
        /// <summary>
        /// 飘字的 FloatText
        /// </summary>
        [SerializeField]
        private XTextMeshProUGUI template = default;
        /// <summary>
        /// Selects the sign of the vertical step applied in Update; there is no horizontal
        /// movement.
        /// </summary>
        [SerializeField]
        private FloatDir direction = FloatDir.UP;

        /// <summary>
        /// When set, Update queues "+300" every 20th frame so the effect can be watched without
        /// callers.
        /// </summary>
        [SerializeField]
        private bool showEditor = false;

        /// <summary>
        /// 缓存
        /// </summary>
        private List<FloatData> loops = new List<FloatData>();
        /// <summary>
        /// Copies currently on screen; Update walks this list every frame and moves finished
        /// entries to loops.
        /// </summary>
        private List<FloatData> floats = new List<FloatData>();
        /// <summary>
        /// 等待执行
        /// </summary>
        private List<string> waits = new List<string>();
        /// <summary>
        /// FloatText容器
        /// </summary>
        private RectTransform m_transform;

        /// <summary>
        /// Unscaled time of the last release from waits; zero means nothing has been released yet.
        /// </summary>
        private float markInterval;

        /// <summary>
        /// 数据
        /// </summary>
        private class FloatData
        {
            public XTextMeshProUGUI text;
            public RectTransform rect;
            public Vector2 position;
            public float alpha = 1f;
            public CanvasGroup canvsgroup;

            /// <summary>
            /// Unscaled time when fading begins: creation time plus fadeDelay, not the creation
            /// time itself.
            /// </summary>
            public float birthTime;

            /// <summary>
            /// Pushes the simulated position and alpha to the UI; Update calls it after each step.
            /// </summary>
            public void Draw()
            {
                rect.anchoredPosition = position;
                canvsgroup.alpha = alpha;
            }
        }

        /// <summary>
        /// 飘字方向
        /// </summary>
        public enum FloatDir
        {
            UP,
            DOWN,
        }

        /// <summary>
        /// MonoBehaviour.Awake
        /// </summary>
        private void Awake()
        {
            // Clones are parented here, so the component must sit on a UI object.
            m_transform = gameObject.GetComponent<RectTransform>();

            if (template != null) template.SetActive(false);
        }

        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="str"></param>
        public void Show(string str)
        {
            // Null or empty strings are dropped and never take an interval slot.
            if (string.IsNullOrEmpty(str)) return;
            waits.Add(str);
        }

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private FloatData GetItem(string str)
        {
            FloatData floatData = null;
            // Reuse is first-in first-out from the pool; a new clone is made only when the pool is
            // empty.
            if (loops.Count > 0)
            {
                floatData = loops[0];
                loops.RemoveAt(0);
            }
            else
            {
                XTextMeshProUGUI text = Object.Instantiate(template);
                text.SetActive(true);
                text.transform.SetParentOEx(m_transform);

                // CanvasGroup lets alpha fade the whole clone; one is added if the template lacks
                // it.
                CanvasGroup group = text.gameObject.GetComponent<CanvasGroup>();
                if (group == null)
                {
                    group = text.gameObject.AddComponent<CanvasGroup>();
                }
                floatData = new FloatData();
                floatData.text = text;
                floatData.rect = text.rectTransform;
                floatData.canvsgroup = group;
            }
            floatData.text.text = str;
            floatData.alpha = 1f;
            floatData.position = startPos;
            // Example: with fadeDelay 0.1, fadeSpeed 1 and speed 2, a copy moves for about 1.1 s
            // and covers about 2.2 units before alpha reaches zero.
            floatData.birthTime = Time.unscaledTime + fadeDelay;
            return floatData;
        }

        /// <summary>
        /// 缓存数据
        /// </summary>
        /// <param name="fdata"></param>
        private void PushItem(FloatData fdata)
        {
            // Pooled copies stay active and are moved far off the visible area instead of being
            // disabled.
            fdata.rect.anchoredPosition = new Vector2(0, 10000);
            loops.Add(fdata);
        }

        /// <summary>
        /// MonoBehaviour.Update
        /// </summary>
        private void Update()
        {
            //测试飘字延迟代码：
            if (showEditor)
            {
                if (Time.frameCount % 20 == 0)
                {
                    Show("+300");
                }
            }

            // Movement and fading both use this frame's scaled delta.
            float deltatime = Time.deltaTime;
            float time = Time.unscaledTime;

            //出场
            if (waits.Count > 0)
            {
                // The comparison is strict. With interval 0.2, three strings shown in one frame
                // leave one at a time, each more than 0.2 s after the last.
                if (markInterval == 0 || (time - markInterval > interval))
                {
                    markInterval = time;
                    floats.Add(GetItem(waits[0]));
                    waits.RemoveAt(0);
                }
            }

            //入场
            if (floats.Count > 0)
            {
                for (int i = 0; i < floats.Count; i++)
                {
                    FloatData floatData = floats[i];

                    // Before birthTime a copy only moves; after it, alpha drops by fadeSpeed per
                    // second.
                    if (time > floatData.birthTime)
                    {
                        floatData.alpha -= fadeSpeed * deltatime;
                        if (floatData.alpha <= 0f)
                        {
                            // Draw is called before parking so the zero alpha is applied and the
                            // text stays invisible in the pool.
                            floatData.Draw();
                            PushItem(floatData);
                            // Removing while iterating forward needs i-- so the element shifted
                            // into slot i is not skipped.
                            floats.RemoveAt(i);
                            i--;
                            continue;
                        }
                    }

                    float newX = floatData.position.x;
                    float newY = floatData.position.y;

                    // Only y changes; x is carried over unchanged from startPos.
                    switch (direction)
                    {
                        case FloatDir.UP:
                            newY += (speed * deltatime);
                            break;
                        case FloatDir.DOWN:
                            newY -= (speed * deltatime);
                            break;
                    }

                    floatData.position.x = newX;
                    floatData.position.y = newY;
                    floatData.Draw();
                }
            }
        }

        /// <summary>
        /// 清空
        /// </summary>
        public void Clear()
        {
            // Only pending strings are dropped; copies already floating finish their fade
            // normally.
            waits.Clear();
        }
    }

}
