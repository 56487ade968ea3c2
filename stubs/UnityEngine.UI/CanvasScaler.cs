// Stand-in for UnityEngine.UI (Unity's UI package, not available here): CanvasScaler, which sets its root canvas's scale
// factor each frame from the canvas's pixel size: fixed, matched to a reference resolution (width and height weighed on a
// log scale by matchWidthOrHeight), or by the screen's dpi (72 points an inch); a world canvas gets dynamicPixelsPerUnit.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2
        }

        [SerializeField]
        private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;

        [SerializeField]
        private float m_ScaleFactor = 1f;

        [SerializeField]
        private Vector2 m_ReferenceResolution = new Vector2(800f, 600f);

        [SerializeField]
        private float m_MatchWidthOrHeight;

        [SerializeField]
        private float m_DynamicPixelsPerUnit = 1f;

        public ScaleMode uiScaleMode
        {
            get { return m_UiScaleMode; }
            set
            {
                m_UiScaleMode = value;
                Handle();
            }
        }

        public Vector2 referenceResolution
        {
            get { return m_ReferenceResolution; }
            set
            {
                m_ReferenceResolution = value;
                Handle();
            }
        }

        // 0 matches the width, 1 the height.
        public float matchWidthOrHeight
        {
            get { return m_MatchWidthOrHeight; }
            set
            {
                m_MatchWidthOrHeight = value;
                Handle();
            }
        }

        public float dynamicPixelsPerUnit
        {
            get { return m_DynamicPixelsPerUnit; }
            set
            {
                m_DynamicPixelsPerUnit = value;
                Handle();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Handle();
        }

        protected override void OnDisable()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.scaleFactor = 1f;
            }
            base.OnDisable();
        }

        protected virtual void Update()
        {
            Handle();
        }

        protected virtual void Handle()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || !IsActive() || canvas.rootCanvas != canvas)
            {
                return;
            }
            float scale;
            if (canvas.renderMode == RenderMode.WorldSpace)
            {
                scale = m_DynamicPixelsPerUnit;
            }
            else if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize)
            {
                Rect pixels = canvas.pixelRect;
                float logWidth = (float)System.Math.Log(pixels.width / m_ReferenceResolution.x, 2.0);
                float logHeight = (float)System.Math.Log(pixels.height / m_ReferenceResolution.y, 2.0);
                // This stub always blends width and height by matchWidthOrHeight; Unity's
                // CanvasScaler also has a screenMatchMode whose Expand and Shrink modes pick the
                // smaller or larger ratio instead.
                scale = Mathf.Pow(2f, Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight));
            }
            else if (m_UiScaleMode == ScaleMode.ConstantPhysicalSize)
            {
                // This stub always divides by 72 and has no fallback, so a Screen.dpi of 0 gives a
                // scale of 0; Unity uses fallbackScreenDPI (96 by default) when dpi is 0 and
                // divides by the chosen physicalUnit.
                scale = Screen.dpi / 72f;
            }
            else
            {
                scale = m_ScaleFactor;
            }
            if (canvas.scaleFactor != scale)
            {
                canvas.scaleFactor = scale;
            }
        }
    }
}
