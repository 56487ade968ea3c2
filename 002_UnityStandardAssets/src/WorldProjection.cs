/*
 * Renders a planar view from a separate, manually driven camera into a RenderTexture and shows it
 * on a target renderer's material. Each LateUpdate reads the main camera, and UpdateCamera creates
 * the helper camera on first use, places it at eyepos and copies the viewer's yaw and roll. When
 * textureSize changes, UpdateCamera rebuilds the texture and binds it to the material.
 * HashRendererCheck then decides whether to call Render this frame, based on a pending-refresh
 * flag, distance and visibility. OnDisable releases the texture, and the next update rebuilds it.
 */
using UnityEngine;

public class WorldProjection : MonoBehaviour
{
    //镜像相机
    private Camera m_Camera;
    private Transform m_CameraTs;
    //当前渲染贴图尺寸
    private int m_OldTextureSize;
    private RenderTexture m_RenderTexture;

    //是否需要强制渲染一次
    private bool m_FirstRenderer;
    //自身变换
    private Transform m_Transform;
    private bool s_InsideMirror;
    //显示投影贴图的渲染器
    public Renderer targetRenderer;
    private Plane[] camPlane;
    //镜像相机的位置校正
    public Vector3 eyepos = Vector3.zero;
    public Vector3 eyerot = Vector3.zero;
    private Vector3 tarrot = Vector3.zero;
    //获得当前渲染相机
    public Camera renderCamera { get { return m_Camera; } }
    //获得当前渲染相机视野裁剪遮罩
    [SerializeField]
    private LayerMask m_CullingMask = -1;
    public LayerMask cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
    //获得当前渲染贴图分辨率
    [SerializeField]
    private int m_TextureSize = 256;
    public int textureSize { get { return m_TextureSize; } set { m_TextureSize = value; } }
    //渲染贴图距离界限
    [SerializeField]
    private float m_RenderDistance = 2f;
    public float renderDistance { get { return m_RenderDistance; } set { m_RenderDistance = value; } }

    private void Start()
    {
        // Cached here because UpdateCamera parents the helper camera to it and the distance and
        // view checks read it, so Start must run before the first LateUpdate.
        m_Transform = transform;
    }

    //更新的时候彻底完全刷新
    public void UpdateCamera(Transform camTs)
    {
        //动态创造一个相机
        if (m_Camera == null)
        {
            GameObject mirrorCamera = new GameObject("__WorldProjectionCamera");
            m_Camera = mirrorCamera.AddComponent<Camera>();
            m_Camera.clearFlags = CameraClearFlags.Skybox;
            m_CameraTs = m_Camera.transform;
            m_CameraTs.SetParent(m_Transform);
        }
        //获得并设置相机角度和投影
        tarrot = camTs.eulerAngles;
        // Tolerances are 0.01 world units and 0.01 degrees. Smaller changes do not force a
        // refresh.
        if ((Vector3.Distance(m_CameraTs.position, eyepos) > 0.01) || (Quaternion.Angle(m_CameraTs.rotation, Quaternion.Euler(m_CameraTs.eulerAngles.x, tarrot.y, tarrot.z)) > 0.01))
        {
            m_FirstRenderer = true;
        }
        m_CameraTs.position = eyepos;
        // eyepos is a world-space position. The helper keeps its own pitch (x) and takes yaw and
        // roll from the viewer.
        m_CameraTs.rotation = Quaternion.Euler(m_CameraTs.eulerAngles.x, tarrot.y, tarrot.z);
        //刷新相机
        if (m_Camera)
        {
            //更新相机参数
            m_Camera.enabled = false;
            m_Camera.cullingMask = cullingMask;
        }
        //更新截图
        if ((!m_RenderTexture) || (m_OldTextureSize != textureSize))
        {
            if (m_RenderTexture)
            {
                DestroyImmediate(m_RenderTexture);
            }
            // Square texture with a 16-bit depth buffer and RGB565 colour, recreated only when the
            // size changes.
            m_RenderTexture = new RenderTexture(textureSize, textureSize, 16, RenderTextureFormat.RGB565);
            m_RenderTexture.name = "__WorldProjection" + m_RenderTexture.GetInstanceID();
            m_RenderTexture.isPowerOfTwo = true;
            m_RenderTexture.hideFlags = HideFlags.DontSave;
            m_OldTextureSize = textureSize;
            //渲染到指向材质
            Material mat = targetRenderer.material;
            if (mat)
            {
                if (mat.HasProperty("_MainTex"))
                {
                    mat.SetTexture("_MainTex", m_RenderTexture);
                }
                else if (mat.HasProperty("_TintColor"))
                {
                    mat.SetTexture("_TintColor", m_RenderTexture);
                }
            }
            //设置为第一次渲染
            m_FirstRenderer = true;
        }
    }

    //调用渲染
    private void LateUpdate()
    {
        // No work at all while the projection surface is missing or hidden.
        if (!targetRenderer || !targetRenderer.enabled) return;
        var cam = Camera.main;
        // Only Camera.main drives the projection; preview and scene-view cameras are ignored.
        if (!cam || cam.cameraType == CameraType.Preview || cam.cameraType == CameraType.SceneView) return;
        var camts = cam.transform;

        UpdateCamera(camts);

        //动态切换贴图
        m_Camera.targetTexture = m_RenderTexture;

        if (HashRendererCheck(camts, cam))
        {
            m_Camera.Render();
            m_FirstRenderer = false;
        }
    }

    //显示镜子边缘
    void OnDrawGizmosSelected()
    {
        if (targetRenderer)
        {
            Gizmos.DrawWireCube(transform.position, targetRenderer.bounds.size);
        }
    }

    //获得当前位置是否在本次渲染相机视野内
    public bool IsInView(Vector3 worldPos, Transform camTs, Camera cam)
    {
        // The forward dot product is needed because a point behind the camera can still map to
        // viewport x and y inside 0..1. Example: a point 5 units straight behind gives x = y = 0.5
        // but a dot of -1, so it returns false.
        Transform curTs = camTs;
        Vector2 posNorm = cam.WorldToViewportPoint(worldPos);
        Vector3 v = (worldPos - curTs.position).normalized;
        if (Vector3.Dot(curTs.forward, v) > 0 && posNorm.x >= 0f && posNorm.x <= 1 && posNorm.y >= 0f && posNorm.y <= 1f)
        {
            return true;
        }
        return false;
    }

    //检测相机和投影面之间的距离，远于指定距离返回true
    private bool CheckDistance(Transform camts)
    {
        // Strictly greater: with renderDistance 2, a camera exactly 2 units away still counts as
        // near.
        return Vector3.Distance(camts.transform.position, m_Transform.position) > renderDistance;
    }

    //判断本帧是否需要渲染投影
    private bool HashRendererCheck(Transform camts, Camera cam)
    {
        //没有相机就无法渲染
        if (!m_Camera)
        {
            return false;
        }
        //需要强制渲染且位于相机视野内时直接渲染
        if (m_FirstRenderer && IsInView(m_Transform.position, camts, cam))
        {
            return true;
        }

        //检测机位距离投影界限是否太远
        if (CheckDistance(camts))
        {
            return false;
        }

        //界定范围内，检测投影对象是否位于相机视野范围之内
        if (!IsInView(m_Transform.position, camts, cam))
        {
            return false;
        }

        return true;
    }

    //销毁渲染贴图
    void OnDisable()
    {
        if (m_RenderTexture)
        {
            // With the reference nulled, the next UpdateCamera sees no texture and builds a new
            // one.
            DestroyImmediate(m_RenderTexture);
            m_RenderTexture = null;
        }
    }
}
