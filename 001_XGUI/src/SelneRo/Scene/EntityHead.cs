/*
 * Drives a world-space health bar that follows a target transform. LateUpdate places the bar at
 * the target plus an offset, turns it to face the scene camera, fades it with distance and scales
 * it up to a cap. SetCurMax turns current and max into a fill ratio, and SetValue writes that
 * ratio to the main, tween and hit images; the tween image then eases toward it each frame.
 * EntityHeadManager is a lazily created registry of bars keyed by GameObject instance ID.
 * SetTarget and OnDestroy add and remove bars, and Start and Stop show or hide every registered
 * bar at once.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SelneRo.Scene
{
    public class EntityHead : MonoBehaviour
    {
        [HideInInspector]
        public bool bshow = true;
        public Camera UICamera;
        public Camera SceneCamera;
        public Transform target;
        public Image progress_img;
        public Image progress_tween_img;
        public Image progress_hit_img;

        public static float FADE_DISTANCE = 30.6f;
        public static float FADE_THRESHOLD = 0.1f;
        public static float SIZE_MAX = 1.8f;
        public static float SIZE_THRESHOLD = 0.1f;

        public float tweenSpeed = 10f;
        public float duration = 0.5f;
        public bool autoSize = true;
        public float minSize = 0.3f;

        /// <summary>
        /// Fill ratio last applied by SetValue, between 0 and 1 while current is no greater than
        /// max; the tween image eases toward it.
        /// </summary>
        private float m_value = 1f;

        /// <summary>
        /// Starts at -10 so the first SetCurMax call never matches the cached pair and always
        /// applies.
        /// </summary>
        private float curValue = -10f;
        private float maxValue = 1f;

        public Vector3 offSet = Vector3.zero;
        public int belongType = -1;
        private Vector3 auSize = Vector3.zero;
        private Vector3 defualtV = new Vector3(0, 1000, 0);

        private RectTransform m_progress_hit_ts;
        private float m_progress_wdith;
        private RectTransform mtransform;
        
        private void Awake()
        {
            if (null != progress_hit_img)
            {
                m_progress_hit_ts = progress_hit_img.rectTransform;
            }

            if (null != progress_img)
            {
                // Full bar width, which SetValue multiplies by the ratio to place the hit marker.
                m_progress_wdith = progress_img.rectTransform.sizeDelta.x;
            }

            mtransform = this.gameObject.GetComponent<RectTransform>();
            // This may find no CanvasGroup, and LateUpdate then skips distance fading.
            mCanvasGroup = UnityExtension.TryGetComponent<CanvasGroup>(gameObject);
        }

        public bool IsInSceneView()
        {
            if (null == target || SceneCamera == null)
            {
                return false;
            }
            Transform camTransform = SceneCamera.transform;
            Vector3 selfPos = target.position;
            Vector3 pos = SceneCamera.WorldToViewportPoint(selfPos); //相机是否正对着血条
            Vector3 dir = (selfPos - camTransform.position).normalized;
            // The viewport test alone also passes for points behind the camera, so the dot product
            // with the camera's forward must be positive to keep only points in front.
            float dot = Vector3.Dot(camTransform.forward, dir);
            if (dot > 0 && pos.x >= 0 && pos.x <= 1 && pos.y >= 0 && pos.y <= 1) //限定X,Y方向的可见
            {
                return true;
            }
            return false;
        }

        private CanvasGroup mCanvasGroup;
        private Transform SceneCameraTs;
        private void LateUpdate()
        {
            if (!bshow) return;
            
            if (null == target || SceneCamera == null)
            {
                return;
            }

            // The camera transform is cached once, and ClearSceneCameraTs resets it so that a new
            // SceneCamera gets picked up.
            if (!SceneCameraTs)
            {
                SceneCameraTs = SceneCamera.transform;
            }

            if (progress_tween_img != null && progress_tween_img.fillAmount != m_value)
            {
                // Lerping by deltaTime times tweenSpeed closes a fixed share of the gap each
                // frame, for example 10 * 0.016 = 16% per frame at 60 fps, so the trailing image
                // catches up gradually.
                progress_tween_img.fillAmount =
                    Mathf.Lerp(progress_tween_img.fillAmount, m_value, Time.deltaTime * tweenSpeed);
            }

            if (SceneCameraTs)
            {
                mtransform.position = target.position;
                // The offset is added in parent-local space after the bar snaps to the target's
                // world position.
                mtransform.localPosition += offSet;
                mtransform.rotation = Quaternion.LookRotation(SceneCameraTs.forward); //调整血条朝向

                float dis = Vector3.Distance(SceneCameraTs.position, target.position);
                if (mCanvasGroup)
                {
                    // With FADE_DISTANCE 30.6 and FADE_THRESHOLD 0.1, at 35.6 units rangle is 5
                    // and alpha is 0.5, and from 40.6 units on alpha clamps to 0.
                    float rangle = Mathf.Max(dis - FADE_DISTANCE, 0);
                    mCanvasGroup.alpha = Mathf.Max(1 - rangle * FADE_THRESHOLD, 0); //以当前距离再拉远FADE_DISTANCE时候血条不可见
                }

                // Scale grows linearly with distance, so 10 units gives 1, and it stops at
                // SIZE_MAX from 18 units on.
                mtransform.localScale = Vector3.one * Mathf.Min(SIZE_MAX, dis * SIZE_THRESHOLD); //自适应血条大小
            }
        }

        public void UpdateEx(float deltaTime, float time)
        {
        }


        public void Hide()
        {
            // Moves the bar far to the left so it is out of view even though its GameObject stays
            // active.
            mtransform.localPosition = new Vector3(-5000, 0, 0);
            bshow = false;
        }

        public void Show()
        {
            bshow = true;
        }

        public void SetTarget(Transform targ)
        {
            target = targ;
            // Only a non-null target registers the bar, and the manager ignores duplicates, so
            // repeated calls add nothing.
            if (targ != null)
            {
                EntityHeadManager.instance.AddItem(this);
                UpdateEx(Time.deltaTime, Time.time);
            }
            else
            {
                EntityHeadManager.instance.RmoveItem(this);
            }
        }

        /// <summary>
        /// 平移世界位置到屏幕空间
        /// </summary>
        private Vector3 GetScreenPos(Vector3 pos, Vector3 offst)
        {
            if (UICamera == null)
            {
                // defualtV is returned whenever the UI camera or the parent rect is missing.
                return defualtV;
            }

            RectTransform parent = GetParentRTS();
            if (parent == null)
            {
                return defualtV;
            }

            // Maps the world point to scene-camera screen space, then through viewport space into
            // UI-camera screen space, then into the parent rect's local coordinates. The offset is
            // added to x and y only, and z stays 0.
            Vector3 cameraV = SceneCamera.WorldToScreenPoint(pos);
            Vector3 vecPos = UICamera.ViewportToScreenPoint(SceneCamera.ScreenToViewportPoint(cameraV));
            Vector3 retV = Vector3.zero;
            Vector2 vec2d;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(parent, vecPos, UICamera, out vec2d);
            retV.x = vec2d.x + offst.x;
            retV.y = vec2d.y + offst.y;
            return retV;
        }

        private RectTransform m_ParentRts;

        public RectTransform GetParentRTS()
        {
            if (m_ParentRts == null)
            {
                // Looked up once and cached, and the explicit cast throws if the parent is a plain
                // Transform.
                m_ParentRts = (RectTransform) mtransform.parent;
            }

            return m_ParentRts;
        }

        public void SetValue(float value, bool isTween = true)
        {
            // Equal values return early, which is why SetCurMax forces m_value out of range when
            // it must reapply the same ratio.
            if (value == m_value)
            {
                return;
            }

            m_value = value;
            if (null != progress_img)
            {
                progress_img.fillAmount = value;
            }

            if (null != progress_tween_img && !isTween)
            {
                // Without tweening the trailing image jumps straight to the new value; with
                // tweening, LateUpdate eases it there.
                progress_tween_img.fillAmount = value;
            }

            if (null != progress_hit_img)
            {
                // The hit marker is shown only for a partly filled bar and is hidden at 0 or 1.
                // Its x is width times ratio, for example 200 * 0.25 = 50.
                progress_hit_img.enabled = !((value == 0f) || (value == 1f));
                if (m_progress_hit_ts != null)
                {
                    m_progress_hit_ts.anchoredPosition = new Vector2(m_progress_wdith * value, 0f);
                }
            }
        }

        public void SetCurMax(float cur, float max, bool isTween = true, bool force = false)
        {
            if (curValue == cur && maxValue == max)
            {
                return;
            }

            curValue = cur;
            maxValue = max;
            // For example, cur 50 and max 200 give 0.25.
            float value = curValue / maxValue;
            if (force)
            {
                // -1000 can never equal a real ratio, so SetValue reapplies even when the new
                // ratio matches the last one.
                m_value = -1000f;
            }

            SetValue(value, isTween);
        }

        private void OnDestroy()
        {
            // Unregisters the bar so the manager no longer iterates a destroyed one.
            EntityHeadManager.instance.RmoveItem(this);
            this.UICamera = null;
            this.SceneCamera = null;
            target = null;
        }

        public void ClearSceneCameraTs()
        {
            this.SceneCameraTs = null;
        }
    }


    public class EntityHeadManager
    {
        private static EntityHeadManager m_instance;

        public static EntityHeadManager instance
        {
            get
            {
                // Created on first access and kept for the rest of the process.
                if (m_instance == null)
                {
                    m_instance = new EntityHeadManager();
                }

                return m_instance;
            }
        }

        /// <summary>
        /// Registered bars keyed by GameObject instance ID, which keeps one entry per bar object.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, EntityHead> totalBars =
            new System.Collections.Generic.Dictionary<int, EntityHead>();

        private System.Collections.Generic.List<int> needRemoves = new System.Collections.Generic.List<int>();
        private int frameNum = 0;
        private bool b_start = false;

        public void Start()
        {
            // b_start gates UpdateEx, so bars are ticked only between Start and Stop.
            b_start = true;
            foreach (var t in totalBars)
            {
                t.Value.Show();
            }
        }

        public void Stop()
        {
            b_start = false;
            foreach (var t in totalBars)
            {
                t.Value.Hide();
            }
        }

        public void UpdateEx(float deltaTime, float time)
        {
            if (!b_start)
            {
                return;
            }

            foreach (var t in totalBars)
            {
                t.Value.UpdateEx(deltaTime, time);
            }
        }

        public void AddItem(EntityHead item)
        {
            int key = item.gameObject.GetInstanceID();
            if (totalBars.ContainsKey(key))
            {
                return;
            }

            totalBars.Add(key, item);
        }

        public void RmoveItem(EntityHead item)
        {
            int key = item.gameObject.GetInstanceID();
            totalBars.Remove(key);
        }

        public void RemoveAll()
        {
            // Keys are collected first because removing from a dictionary while enumerating it
            // throws. Bars with belongType 0 are kept, and every other bar is dropped from the
            // registry without being hidden or destroyed.
            needRemoves.Clear();
            foreach (var kv in totalBars)
            {
                if (kv.Value.belongType != 0)
                {
                    needRemoves.Add(kv.Key);
                }
            }

            for (int i = 0; i < needRemoves.Count; i++)
            {
                totalBars.Remove(needRemoves[i]);
            }

            needRemoves.Clear();
        }
    }
}
