// Stand-in for UnityEngine (the Unity engine, not available here): Camera, with real projection maths and Unity's render callbacks; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);

        public static CameraCallback onPreRender;

        private static readonly List<Camera> s_Cameras = new List<Camera>();
        private static readonly Dictionary<Type, MethodInfo> s_RenderImageMethods = new Dictionary<Type, MethodInfo>();

        [SerializeField]
        private float m_Aspect = -1f;

        public Camera()
        {
            lock (s_Cameras)
            {
                s_Cameras.Add(this);
            }
        }

        public float fieldOfView { get; set; } = 60f;

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float farClipPlane { get; set; } = 1000f;

        public float depth { get; set; }

        public int cullingMask { get; set; } = -1;

        public int eventMask { get; set; } = -1;

        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;

        public Color backgroundColor { get; set; } = new Color(0.192f, 0.302f, 0.475f, 0f);

        public DepthTextureMode depthTextureMode { get; set; }

        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

        public CameraType cameraType { get; set; } = CameraType.Game;

        public RenderTexture targetTexture { get; set; }

        public bool allowHDR { get; set; } = true;

        public bool allowMSAA { get; set; } = true;

        public bool allowDynamicResolution { get; set; }

        public bool useOcclusionCulling { get; set; } = true;

        // Normalized viewport rectangle on the target.
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        // The first enabled camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera camera in LiveCameras())
                {
                    if (camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // The camera rendering now, during its callbacks; else null.
        public static Camera current { get; private set; }

        // Enabled cameras in active objects, by depth.
        public static Camera[] allCameras
        {
            get
            {
                List<Camera> list = new List<Camera>();
                foreach (Camera camera in LiveCameras())
                {
                    if (camera.isActiveAndEnabled)
                    {
                        list.Add(camera);
                    }
                }
                list.Sort((a, b) => a.depth.CompareTo(b.depth));
                return list.ToArray();
            }
        }

        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                float xMin = Mathf.Clamp01(r.x) * w;
                float yMin = Mathf.Clamp01(r.y) * h;
                float xMax = Mathf.Clamp01(r.x + r.width) * w;
                float yMax = Mathf.Clamp01(r.y + r.height) * h;
                return new Rect(xMin, yMin, Math.Max(0f, xMax - xMin), Math.Max(0f, yMax - yMin));
            }
            set
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        // Width over height of the pixel rect, unless set.
        public float aspect
        {
            get
            {
                if (m_Aspect > 0f)
                {
                    return m_Aspect;
                }
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set { m_Aspect = value; }
        }

        // OpenGL-style clip space, as Unity's projectionMatrix.
        public Matrix4x4 projectionMatrix
        {
            get
            {
                float n = nearClipPlane;
                float f = farClipPlane;
                Matrix4x4 m = new Matrix4x4();
                if (orthographic)
                {
                    float top = orthographicSize;
                    float right = top * aspect;
                    m.m00 = 1f / right;
                    m.m11 = 1f / top;
                    m.m22 = -2f / (f - n);
                    m.m23 = -(f + n) / (f - n);
                    m.m33 = 1f;
                }
                else
                {
                    float cot = 1f / (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
                    m.m00 = cot / aspect;
                    m.m11 = cot;
                    m.m22 = -(f + n) / (f - n);
                    m.m23 = -2f * f * n / (f - n);
                    m.m32 = -1f;
                }
                return m;
            }
        }

        // Camera space looks down -z, as in Unity; the transform's scale is left out.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                Matrix4x4 flip = Matrix4x4.identity;
                flip.m22 = -1f;
                return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
        }

        // Viewport x and y in 0..1 across the camera's rect; z is the distance in front of the camera.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            if (Math.Abs(clip.w) < 1e-20f)
            {
                return new Vector3(0.5f, 0.5f, -view.z);
            }
            return new Vector3((clip.x / clip.w + 1f) * 0.5f, (clip.y / clip.w + 1f) * 0.5f, -view.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
        }

        // z is the distance in front of the camera.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            ViewportToCameraSpace(position, out Vector3 near, out Vector3 far);
            float span = far.z - near.z;
            float t = Math.Abs(span) < 1e-20f ? 0f : (-position.z - near.z) / span;
            return worldToCameraMatrix.inverse.MultiplyPoint3x4(near + (far - near) * t);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        // The ray starts on the near plane, as in Unity.
        public Ray ViewportPointToRay(Vector3 position)
        {
            ViewportToCameraSpace(position, out Vector3 near, out Vector3 far);
            Matrix4x4 toWorld = worldToCameraMatrix.inverse;
            Vector3 origin = toWorld.MultiplyPoint3x4(near);
            return new Ray(origin, toWorld.MultiplyPoint3x4(far) - origin);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            return ViewportPointToRay(ScreenToViewportPoint(position));
        }

        private void ViewportToCameraSpace(Vector3 viewport, out Vector3 near, out Vector3 far)
        {
            Matrix4x4 inverse = projectionMatrix.inverse;
            float x = viewport.x * 2f - 1f;
            float y = viewport.y * 2f - 1f;
            near = inverse.MultiplyPoint(new Vector3(x, y, -1f));
            far = inverse.MultiplyPoint(new Vector3(x, y, 1f));
        }

        // Settings, position, rotation and layer become those of the other camera.
        public void CopyFrom(Camera other)
        {
            if (other == null)
            {
                return;
            }
            fieldOfView = other.fieldOfView;
            orthographic = other.orthographic;
            orthographicSize = other.orthographicSize;
            nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane;
            depth = other.depth;
            cullingMask = other.cullingMask;
            eventMask = other.eventMask;
            clearFlags = other.clearFlags;
            backgroundColor = other.backgroundColor;
            depthTextureMode = other.depthTextureMode;
            renderingPath = other.renderingPath;
            cameraType = other.cameraType;
            targetTexture = other.targetTexture;
            allowHDR = other.allowHDR;
            allowMSAA = other.allowMSAA;
            allowDynamicResolution = other.allowDynamicResolution;
            useOcclusionCulling = other.useOcclusionCulling;
            rect = other.rect;
            m_Aspect = other.m_Aspect;
            transform.position = other.transform.position;
            transform.rotation = other.transform.rotation;
            gameObject.layer = other.gameObject.layer;
        }

        // Replacement shaders change only how a real camera would draw.
        public void SetReplacementShader(Shader shader, string replacementTag)
        {
        }

        // Runs what Unity runs for one camera frame: the culling groups that target this camera, onPreRender,
        // OnPreRender, OnPostRender and the OnRenderImage chain of the enabled scripts on the camera's object.
        public void Render()
        {
            Camera previous = current;
            current = this;
            try
            {
                CullingGroup.UpdateGroups(this);
                if (onPreRender != null)
                {
                    foreach (CameraCallback callback in onPreRender.GetInvocationList())
                    {
                        EngineLoop.Call(() => callback(this));
                    }
                }
                SendToScripts("OnPreRender");
                SendToScripts("OnPostRender");
                RunRenderImage();
            }
            finally
            {
                current = previous;
            }
        }

        // One frame of rendering: every enabled camera, those with a target texture first, then by depth.
        internal static void RenderAll()
        {
            List<Camera> cameras = new List<Camera>(allCameras);
            cameras.Sort((a, b) => a.targetTexture != null && b.targetTexture == null ? -1
                : a.targetTexture == null && b.targetTexture != null ? 1 : a.depth.CompareTo(b.depth));
            foreach (Camera camera in cameras)
            {
                if (camera.isActiveAndEnabled)
                {
                    camera.Render();
                }
            }
        }

        private static List<Camera> LiveCameras()
        {
            lock (s_Cameras)
            {
                s_Cameras.RemoveAll(c => c.m_Destroyed);
                List<Camera> live = new List<Camera>();
                foreach (Camera camera in s_Cameras)
                {
                    if (camera.gameObject != null && !camera.gameObject.m_IsAsset)
                    {
                        live.Add(camera);
                    }
                }
                return live;
            }
        }

        private List<MonoBehaviour> EnabledScripts()
        {
            List<MonoBehaviour> scripts = new List<MonoBehaviour>();
            foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
            {
                if (mb.isActiveAndEnabled)
                {
                    scripts.Add(mb);
                }
            }
            return scripts;
        }

        private void SendToScripts(string message)
        {
            foreach (MonoBehaviour mb in EnabledScripts())
            {
                EngineLoop.SendMessageTo(mb, message, null);
            }
        }

        private static MethodInfo FindRenderImage(Type type)
        {
            lock (s_RenderImageMethods)
            {
                if (!s_RenderImageMethods.TryGetValue(type, out MethodInfo method))
                {
                    method = type.GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                        null, new[] { typeof(RenderTexture), typeof(RenderTexture) }, null);
                    s_RenderImageMethods[type] = method;
                }
                return method;
            }
        }

        // Each image effect reads the previous one's output; the last writes to the target texture (null: the screen).
        private void RunRenderImage()
        {
            List<KeyValuePair<MonoBehaviour, MethodInfo>> effects = new List<KeyValuePair<MonoBehaviour, MethodInfo>>();
            foreach (MonoBehaviour mb in EnabledScripts())
            {
                MethodInfo method = FindRenderImage(mb.GetType());
                if (method != null)
                {
                    effects.Add(new KeyValuePair<MonoBehaviour, MethodInfo>(mb, method));
                }
            }
            if (effects.Count == 0)
            {
                return;
            }
            int w = Math.Max(1, (int)pixelRect.width);
            int h = Math.Max(1, (int)pixelRect.height);
            // The first source here is a fresh temporary texture with nothing rendered into it. In
            // Unity, the first OnRenderImage source holds the frame the camera has just rendered.
            RenderTexture source = RenderTexture.GetTemporary(w, h, 24);
            for (int i = 0; i < effects.Count; i++)
            {
                bool last = i == effects.Count - 1;
                RenderTexture destination = last ? targetTexture : RenderTexture.GetTemporary(w, h, 24);
                MonoBehaviour mb = effects[i].Key;
                MethodInfo method = effects[i].Value;
                RenderTexture src = source;
                EngineLoop.Call(() => method.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, new object[] { src, destination }, null));
                RenderTexture.ReleaseTemporary(source);
                source = destination;
            }
        }
    }
}
