/*
 * Shows a HUD view that follows a scene target, with optional world-space lines. The constructor
 * makes an empty root object with a unique guid. LoadAsset starts an async load, and
 * OnLoadComplete places the view under that root, takes its CanvasGroup and reports to
 * GMEntityManager. Each frame, Update fades the view in, keeps it hidden until any show delay
 * passes, moves the root to the target's offset point and turns it to face the camera. ReleasePool
 * resets the object for reuse and fades it out; Dispose destroys it.
 */
using System;
using AssetManagement;
using DG.Tweening;
using UnityEngine;

namespace PelviZa {
    public class SceneHUDObject : IDisposable {
        public static float SIZE_THRESHOLD = 0.12f;
        public static float SIZE_MAX = 0.9f;
        /// <summary>
        /// Pending loader for the line material; m_exLoader does the same job for the outline
        /// material.
        /// </summary>
        private AssetInternalLoader m_Loader;
        private AssetInternalLoader m_exLoader;
        private GameObject m_lineObj;
        private GameObject m_outLineObj;
        private LineRenderer m_LineRenderer;
        private LineRenderer m_OutLineRenderer;
        private Material m_LineMaterial;
        private Material m_OutLineMaterial;

        public Transform container { get; set; }

        public Transform target { get; set; }

        public CanvasGroup canvasGroup { get; private set; }

        public GameObject gameObject { get; private set; }

        public Transform transform { get; private set; }

        public GameObject viewGameObject { get; private set; }

        public Transform viewTransform { get; private set; }

        /// <summary>
        /// Builds the "line" child on first access and takes m_LineMaterial as it stands at that
        /// moment, so LoadMaterial must have finished before the first access for the material to
        /// show.
        /// </summary>
        public LineRenderer lineRenderer {
            get {
                if (m_LineRenderer == null) {
                    m_lineObj = new GameObject ("line");
                    m_LineRenderer = m_lineObj.TryGetComponent<LineRenderer> ();
                    m_lineObj.transform.SetParentOEx (transform);
                    m_LineRenderer.startColor = m_LineRenderer.endColor = new Color (1, 1, 1, 1);
                    m_LineRenderer.sharedMaterial = m_LineMaterial;
                    m_LineRenderer.useWorldSpace = true;
                    m_LineRenderer.startWidth = 1;
                    m_LineRenderer.endWidth = 1;
                }
                return m_LineRenderer;
            }
        }

        /// <summary>
        /// Built on first access like lineRenderer, and uses m_OutLineMaterial as it stands at that
        /// moment.
        /// </summary>
        public LineRenderer outLineRenderer {
            get {
                if (m_OutLineRenderer == null) {
                    m_outLineObj = new GameObject ("outLine");
                    m_OutLineRenderer = m_outLineObj.TryGetComponent<LineRenderer> ();
                    m_outLineObj.transform.SetParentOEx (transform);
                    m_OutLineRenderer.startColor = m_OutLineRenderer.endColor = new Color (1, 1, 1, 1);
                    m_OutLineRenderer.sharedMaterial = m_OutLineMaterial;
                    m_OutLineRenderer.useWorldSpace = true;
                    m_OutLineRenderer.startWidth = 1;
                    m_OutLineRenderer.endWidth = 1;
                }

                return m_OutLineRenderer;
            }
        }

        /// <summary>
        /// When true, Update places the root at m_TargetNullOffeset instead of m_Offeset.
        /// </summary>
        public bool enabledNullOffset { get; private set; }

        public int type { get; private set; }

        public int uid { get; set; }

        public int guid { get; private set; }

        public string assetName { get; private set; }

        public bool isNeedLoad { get; private set; }

        /// <summary>
        /// Absolute Time.realtimeSinceStartup timestamp set by SetDelayShowTime; 0 means no delay.
        /// </summary>
        public float delayShowTime { get; private set; }

        public float fadeSpeed { get; set; }

        public float alpha { get; set; }

        public int cameraIdx { get; set; }

        /// <summary>
        /// Shared by all instances and pre-incremented, so the first guid is 1.
        /// </summary>
        private static int s_GUID = 0;
        private Vector3 m_Offeset = Vector3.zero;
        private Vector3 m_TargetNullOffeset = new Vector3 (0, 2, 0); //头顶
        private AssetInternalLoader m_AssetInternalLoader;

        private static int GetGUID () {
            return ++s_GUID;
        }

        /// <summary>
        /// Only creates the root object; the view loads later through LoadAsset. For prefab "hp",
        /// type 3 and guid 7, the root is named "hp_3_7".
        /// </summary>
        public SceneHUDObject (string prefab, int uid, int type, int cameraIdx = 0) {
            guid = GetGUID ();

            string name = string.Format ("{0}_{1}_{2}", prefab, type, guid);
            gameObject = new GameObject (name);
            transform = gameObject.transform;

            this.uid = uid;

            if (guid == -1) {
                guid = GetGUID ();
            }

            fadeSpeed = 3f;
            assetName = prefab;
            this.type = type;
            isNeedLoad = true;
            this.cameraIdx = cameraIdx;
            alpha = 1f;
        }

        public void LoadAsset () {
            // Cleared before the checks, so even a call that returns early counts as handled.
            isNeedLoad = false;
            // An existing view is kept and not loaded again.
            if (string.IsNullOrEmpty (assetName) || viewGameObject) {
                return;
            }

            m_AssetInternalLoader = AssetUtility.LoadAsset<GameObject> (assetName);
            m_AssetInternalLoader.onComplete += OnLoadComplete;
        }
        private void OnLoadComplete (AssetInternalLoader obj) {
            m_AssetInternalLoader = null;
            // On a load error there is no view or canvasGroup, so Update keeps returning early.
            if (!string.IsNullOrEmpty (obj.Error)) {
                return;
            }

            viewGameObject = obj.Instantiate<GameObject> (transform);
            viewTransform = viewGameObject.transform;
            viewTransform.localPosition = Vector3.zero;
            canvasGroup = viewGameObject.TryGetComponent<CanvasGroup> ();
            // Starting at 0 lets Update fade the view in from transparent.
            if (fadeSpeed > 0) {
                canvasGroup.alpha = 0f;
            }

            GMEntityManager.HUD_OnLoadCompleteHUDObject (this);
        }

        public void Update () {
            if (target == null || viewGameObject == null) {
                return;
            }

            float globalAlpha = 1;
            // Lerp moves a fixed share of the remaining gap each frame. With fadeSpeed 3 and a
            // frame of 0.0167 s, t is 0.05, so alpha goes 0 → 0.05 → 0.0975 and approaches 1
            // without reaching it exactly.
            if (fadeSpeed > 0) {
                canvasGroup.alpha = Mathf.Lerp (canvasGroup.alpha, globalAlpha, fadeSpeed * Time.deltaTime);
            } else {
                canvasGroup.alpha = globalAlpha;
            }

            // Forcing alpha to 0 each frame makes the next Lerp start from 0 again, so the fade-in
            // only begins once the delay has passed.
            if (delayShowTime > 0) {
                if (Time.realtimeSinceStartup < delayShowTime) {
                    canvasGroup.alpha = 0;
                }
            }
            // cameraIdx must be a valid index into camerasHUD; an empty slot falls back to the
            // main camera.
            Transform cameraTransform = GMEntityManager.camerasHUD[cameraIdx] != null ? GMEntityManager.camerasHUD[cameraIdx].transform : XCamera.mainCameraTransform;
            if (cameraTransform) {
                Vector3 offset = enabledNullOffset ? m_TargetNullOffeset : m_Offeset;
                // The offset is in the target's local space, so it moves with the target's
                // rotation and scale.
                this.transform.position = target.TransformPoint (offset);
                // Copying the camera's forward direction keeps the view parallel to the screen.
                this.transform.rotation = Quaternion.LookRotation (cameraTransform.forward);
            }
        }

        /// <summary>
        /// Removes handlers from earlier loads that are still pending, so an older result cannot
        /// overwrite the newer one.
        /// </summary>
        public void LoadMaterial () {
            if (m_Loader != null) {
                m_Loader.onComplete -= OnLineMatLoadComplete;
                m_Loader = null;
            }
            if (m_exLoader != null) {
                m_exLoader.onComplete -= OnOutLineMatLoadComplete;
                m_exLoader = null;
            }

            m_Loader = AssetUtility.LoadAsset<Material> ("ui_boss_twglow_xian 1.mat");
            m_Loader.onComplete += OnLineMatLoadComplete;

            m_exLoader = AssetUtility.LoadAsset<Material> ("ui_boss_fz 3.mat");
            m_exLoader.onComplete += OnOutLineMatLoadComplete;

        }

        private void OnLineMatLoadComplete (AssetInternalLoader loader) {
            if (m_Loader != null) {
                m_Loader.onComplete -= OnLineMatLoadComplete;
                m_Loader = null;
            }
            if (!string.IsNullOrEmpty (loader.Error)) {
                return;
            }

            Material m = loader.Instantiate<Material> (null);
            // If no instance comes back, the previous material stays in place.
            if (m) {
                m_LineMaterial = m;
            }
        }
        private void OnOutLineMatLoadComplete (AssetInternalLoader loader) {
            if (m_exLoader != null) {
                m_exLoader.onComplete -= OnOutLineMatLoadComplete;
                m_exLoader = null;
            }
            if (!string.IsNullOrEmpty (loader.Error)) {
                return;
            }

            Material m = loader.Instantiate<Material> (null);
            if (m) {
                m_OutLineMaterial = m;
            }

        }

        /// <summary>
        /// Used only while enabledNullOffset is false.
        /// </summary>
        public void SetOffset (float x, float y, float z) {
            m_Offeset.Set (x, y, z);
        }

        /// <summary>
        /// Grows the root in step with the target's depth in front of the camera, so its size on
        /// screen stays about the same. For scale 1 at depth 20 the local scale is 1 × 20 × 0.1 =
        /// 2. target must be set first.
        /// </summary>
        public void SetScale (float scale) {
            Transform cameraTransform = GMEntityManager.camerasHUD[cameraIdx] != null ? GMEntityManager.camerasHUD[cameraIdx].transform : XCamera.mainCameraTransform;
            if (cameraTransform) {
                float distance = cameraTransform.InverseTransformPoint (this.target.position).z;
                this.transform.localScale = Vector3.one * scale * distance * 0.1f;
            } else {
                this.transform.localScale = Vector3.one * scale;
            }
        }

        public void SetTargetNullOffset (float x, float y, float z) {
            m_TargetNullOffeset.Set (x, y, z);
        }

        public void SetCameraIdx (int cameraIdx) {
            this.cameraIdx = cameraIdx;
        }

        /// <summary>
        /// Both renderers take the same two world-space points and are created here on first use.
        /// </summary>
        public void DrawLine (float x1, float y1, float z1, float x2, float y2, float z2) {
            Vector3 start = new Vector3 (x1, y1, z1);
            Vector3 end = new Vector3 (x2, y2, z2);

            lineRenderer.SetPosition (0, start);
            lineRenderer.SetPosition (1, end);
            lineRenderer.SetWidth (1f, 1f);

            outLineRenderer.SetPosition (0, start);
            outLineRenderer.SetPosition (1, end);
            outLineRenderer.SetWidth (1f, 1f);

        }

        /// <summary>
        /// Hides the lines by setting alpha to 0 instead of disabling them. Renderers that don't
        /// exist yet are not created.
        /// </summary>
        public void SheildLine (bool sheild) {
            if (m_LineRenderer) {
                m_LineRenderer.startColor = m_LineRenderer.endColor = sheild ? new Color (1, 1, 1, 0) : new Color (1, 1, 1, 1);
            }
            if (m_OutLineRenderer) {
                m_OutLineRenderer.startColor = m_OutLineRenderer.endColor = sheild ? new Color (1, 1, 1, 0) : new Color (1, 1, 1, 1);
            }
        }

        public void SetDelayShowTime (float value) {
            // For example, value 2 at realtime 100 makes the view hidden until 102.
            delayShowTime = Time.realtimeSinceStartup + value;
        }

        public void Init () {
            // Stops the fade-out that ReleasePool may still be running, so a reused object doesn't
            // fade away.
            canvasGroup.DOKill ();
            transform.SetActive (true);
        }

        public void ReleasePool (Action onRelease) {
            // Resets the per-use state so a pooled instance starts clean when it is used again.
            alpha = 1;
            target = null;
            enabledNullOffset = false;
            m_Offeset.Set (0, 0, 0);
            delayShowTime = 0;
            // onRelease runs only once the 0.3 second fade has finished; with no canvasGroup,
            // which means the view never loaded, it is invoked at once.
            if (canvasGroup) {
                canvasGroup.DOKill ();
                canvasGroup.DOFade (0f, 0.3f).OnComplete (() => {
                    onRelease?.Invoke ();
                });
            } else {
                onRelease?.Invoke ();
            }
            // A load still in flight is unhooked. Without a view, isNeedLoad is set so the next
            // use calls LoadAsset again and starts a new load.
            if (m_AssetInternalLoader != null) {
                if (!viewGameObject) {
                    isNeedLoad = true;
                }
                m_AssetInternalLoader.onComplete -= OnLoadComplete;
            }
        }

        /// <summary>
        /// Kills tweens before destroying anything, so no fade runs against a destroyed
        /// CanvasGroup. The view goes through AssetUtility, the root through GameObject.Destroy.
        /// </summary>
        public void Dispose () {
            if (canvasGroup) {
                canvasGroup.DOKill ();
                canvasGroup = null;
            }
            if (viewGameObject) {
                AssetUtility.DestroyAsset (viewGameObject, 0f);
            }
            viewGameObject = null;
            viewTransform = null;
            if (m_AssetInternalLoader != null) {
                m_AssetInternalLoader.onComplete -= OnLoadComplete;
            }
            GameObject.Destroy (gameObject);
        }
    }
}
