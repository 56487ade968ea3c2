// Stand-in for UnityEngine (the Unity engine, not available here): Canvas, which places a screen-space root canvas over the
// screen or in front of its camera, and runs willRenderCanvases (the UI's layout and mesh rebuilds) once a frame when asked.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [System.Flags]
    public enum AdditionalCanvasShaderChannels
    {
        None = 0,
        TexCoord1 = 1,
        TexCoord2 = 2,
        TexCoord3 = 4,
        Normal = 8,
        Tangent = 16
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public delegate void WillRenderCanvases();

        private static readonly List<Canvas> s_Canvases = new List<Canvas>();
        private static bool s_UpdateRequested;
        private static int s_UpdateFrame;
        private static Object s_UpdateRequester;
        private static bool s_Updating;

        [SerializeField]
        private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;

        [SerializeField]
        private Camera m_Camera;

        [SerializeField]
        private float m_PlaneDistance = 100f;

        [SerializeField]
        private int m_SortingOrder;

        [SerializeField]
        private bool m_OverrideSorting;

        [SerializeField]
        private float m_ScaleFactor = 1f;

        [SerializeField]
        private AdditionalCanvasShaderChannels m_AdditionalShaderChannels;

        public Canvas()
        {
            lock (s_Canvases)
            {
                s_Canvases.Add(this);
            }
            RequestUpdate(this);
        }

        // The UI's rebuilds subscribe here, as in Unity; the stand-in raises it at the start of the frame after a request.
        public static event WillRenderCanvases willRenderCanvases;

        // A nested canvas follows its root canvas.
        public RenderMode renderMode
        {
            get
            {
                Canvas root = rootCanvas;
                return root == this ? m_RenderMode : root.renderMode;
            }
            set
            {
                m_RenderMode = value;
                PlaceOnScreen();
            }
        }

        public Camera worldCamera
        {
            get { return m_Camera; }
            set
            {
                m_Camera = value;
                PlaceOnScreen();
            }
        }

        public float planeDistance
        {
            get { return m_PlaneDistance; }
            set
            {
                m_PlaneDistance = value;
                PlaceOnScreen();
            }
        }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set
            {
                m_ScaleFactor = Mathf.Max(0.0001f, value);
                PlaceOnScreen();
            }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public bool overrideSorting
        {
            get { return m_OverrideSorting; }
            set { m_OverrideSorting = value; }
        }

        public AdditionalCanvasShaderChannels additionalShaderChannels
        {
            get { return m_AdditionalShaderChannels; }
            set { m_AdditionalShaderChannels = value; }
        }

        // The topmost enabled canvas among this one and its parents.
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                Transform t = transform;
                for (Transform p = t != null ? t.parent : null; p != null; p = p.parent)
                {
                    Canvas c = p.GetComponent<Canvas>();
                    if (c != null && c.enabled)
                    {
                        root = c;
                    }
                }
                return root;
            }
        }

        // The screen area the canvas covers, in pixels: the screen, or the camera's pixel rect for a camera canvas.
        public Rect pixelRect
        {
            get
            {
                Canvas root = rootCanvas;
                Camera camera = root.m_Camera;
                if (root.m_RenderMode != RenderMode.ScreenSpaceOverlay && camera != null)
                {
                    return camera.pixelRect;
                }
                return new Rect(0f, 0f, Screen.width, Screen.height);
            }
        }

        // The camera that sees this canvas: null for an overlay (screen point = canvas point).
        internal Camera EventCamera
        {
            get
            {
                Canvas root = rootCanvas;
                if (root.m_RenderMode == RenderMode.ScreenSpaceOverlay || (root.m_RenderMode == RenderMode.ScreenSpaceCamera && root.m_Camera == null))
                {
                    return null;
                }
                return root.m_Camera != null ? root.m_Camera : Camera.main;
            }
        }

        // The order the canvas draws in: a nested canvas without override sorting draws with its parent canvas.
        internal int EffectiveSortingOrder
        {
            get
            {
                if (m_OverrideSorting || transform == null)
                {
                    return m_SortingOrder;
                }
                for (Transform p = transform.parent; p != null; p = p.parent)
                {
                    Canvas c = p.GetComponent<Canvas>();
                    if (c != null && c.enabled)
                    {
                        return c.EffectiveSortingOrder;
                    }
                }
                return m_SortingOrder;
            }
        }

        public static void ForceUpdateCanvases()
        {
            SendWillRenderCanvases();
        }

        // Asks for one willRenderCanvases at the start of the next frame (EngineLoop.Post). A request from an object that is
        // gone is repeated, so that a request lost by EngineLoop.Reset does not block the next one.
        internal static void RequestUpdate(Object requester)
        {
            if (s_UpdateRequested && s_UpdateFrame == Time.frameCount && s_UpdateRequester != null)
            {
                return;
            }
            s_UpdateRequested = true;
            s_UpdateFrame = Time.frameCount;
            s_UpdateRequester = requester;
            EngineLoop.Post(SendWillRenderCanvases);
        }

        // Places the root canvases and raises willRenderCanvases; EngineLoop may call it once a frame, between LateUpdate and
        // rendering, as Unity does.
        internal static void SendWillRenderCanvases()
        {
            if (s_Updating)
            {
                return;
            }
            s_Updating = true;
            s_UpdateRequested = false;
            try
            {
                foreach (Canvas canvas in LiveCanvases())
                {
                    canvas.PlaceOnScreen();
                }
                willRenderCanvases?.Invoke();
            }
            finally
            {
                s_Updating = false;
            }
        }

        private static List<Canvas> LiveCanvases()
        {
            lock (s_Canvases)
            {
                s_Canvases.RemoveAll(c => c.m_Destroyed);
                List<Canvas> live = new List<Canvas>();
                foreach (Canvas canvas in s_Canvases)
                {
                    if (canvas.gameObject != null && !canvas.gameObject.m_IsAsset)
                    {
                        live.Add(canvas);
                    }
                }
                return live;
            }
        }

        // A root screen-space canvas drives its RectTransform, as Unity does: its size is the covered pixels over the scale
        // factor; an overlay canvas sits at the screen centre with the scale factor as scale (one unit per pixel at scale 1);
        // a camera canvas faces the camera at planeDistance, scaled to fill its view.
        internal void PlaceOnScreen()
        {
            GameObject go = gameObject;
            if (go == null || go.m_IsAsset || !enabled || !go.activeInHierarchy || rootCanvas != this || m_RenderMode == RenderMode.WorldSpace)
            {
                return;
            }
            RectTransform rt = transform as RectTransform;
            if (rt == null)
            {
                return;
            }
            Rect pixels = pixelRect;
            Vector2 center = new Vector2(pixels.x + pixels.width * 0.5f, pixels.y + pixels.height * 0.5f);
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(pixels.width, pixels.height) / m_ScaleFactor;
            float unitsPerPixel = 1f;
            Camera camera = m_RenderMode == RenderMode.ScreenSpaceCamera ? m_Camera : null;
            if (camera == null)
            {
                rt.position = new Vector3(center.x, center.y, 0f);
                rt.rotation = Quaternion.identity;
            }
            else
            {
                Vector3 middle = camera.ScreenToWorldPoint(new Vector3(center.x, center.y, m_PlaneDistance));
                Vector3 above = camera.ScreenToWorldPoint(new Vector3(center.x, center.y + 1f, m_PlaneDistance));
                unitsPerPixel = (above - middle).magnitude;
                rt.position = middle;
                rt.rotation = camera.transform.rotation;
            }
            float scale = unitsPerPixel * m_ScaleFactor;
            Vector3 parentScale = rt.parent != null ? rt.parent.lossyScale : Vector3.one;
            rt.localScale = new Vector3(Divide(scale, parentScale.x), Divide(scale, parentScale.y), Divide(scale, parentScale.z));
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? a : a / b;
        }
    }
}
