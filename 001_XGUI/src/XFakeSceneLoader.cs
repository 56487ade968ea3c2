/*
 * Takes the shared fake scene from XFakeManager.Instance. If the stored name matches m_AssetName
 * the scene is reused; otherwise it is unloaded and created again. Both paths reset the scroll
 * state, activate the scene, run the optional XiuLian video or TianQi camera setup, and pass the
 * scene to the caller. When m_IsXiuLian is set, LateUpdate advances PointX on every other frame
 * and fires onRefreshEvent once near StopRefreshX. StartMoveX and SetSceneMove start, stop and
 * resume this movement together with the video.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelviZa;
using UnityEngine.UI;
using AssetManagement;
#pragma warning disable
public class XFakeSceneLoader : MonoBehaviour
{

    /// <summary>
    /// 问题：下列参数重置后，一次Load该物体，参数保留
    /// </summary>

    [SerializeField]
    private string m_AssetName;
    
    GameObject m_Prefab;

    public float Length = 1000;
    public float MovePos1 = -250;
    public float MovePos2 = 361;
    [SerializeField]
    public bool isPool = false;
    [SerializeField]
    public bool isMoveScence = false;
    public bool m_IsXiuLian = false;
    public Texture defaultTexture;
    public bool m_IsTianQi = false;

    [SerializeField]
    public float PointX = 0;
    public float StopPointX = 0;
    public float StopRefreshX = 0;
    [SerializeField]
    [Range(0f,1000f)]
    public float Speed = 0;
    [Range(0, 1f)]
    public float[] skySpeed;
    public bool isDestroy= false;
    private bool isJiazai = false;
    Vector2 Xoffest = Vector2.zero;
    private List<Material> m_materials = new List<Material>();
    private Dictionary<string,GameObject> m_Isload_Objects = new Dictionary<string, GameObject>();

    public Action<float> onMoveStateEvent;
    public Action<float> onRefreshEvent;

    public bool m_IsMove;
    public bool m_IsRefreh;
    bool m_IsCaozuo;

    Transform[] m_BGMove_Objects;

    Vector2 m_moving_material = new Vector2(0f,0f);
    Vector3 m_moving_V3 = new Vector3(0f, 0f, 0f);
    Vector3 m_ready_V3 = new Vector3(0f, 0f, 0f);
    Transform m_moving_Object;
    Transform m_ready_Object;

    XVideoPlayer m_XVieoPlayer;
    RenderHeads.Media.AVProVideo.DisplayUGUI m_playerUGUI;

    Color m_AmbientLight;
    Light m_Lighting;
    Camera m_Camera;

    public void LightDown()
    {
        // LightRevert writes back this saved value; without an earlier LightDown it writes the
        // field's default, transparent black.
        m_AmbientLight = RenderSettings.ambientLight;
        RenderSettings.ambientLight = new Color(0, 0, 0, 0);
    }
    public void LightRevert()
    {
        if(m_AmbientLight != null)
        {
            RenderSettings.ambientLight = m_AmbientLight;
        }
    }

    public void GetMirrorScence(SelneRo.ActionX<GameObject> complete)
    {
        GameObject prefab = XFakeManager.Instance.FakeScene;
        string lastScenceName = XFakeManager.Instance.FakeSceneName;
        XFakeManager.isGuanbi = false;
       
        // A different name unloads the held scene and records the new name before a fresh one is
        // created.
        if (lastScenceName != m_AssetName)
        {
            XFakeManager.Instance.UnloadFakeScene();
            XFakeManager.Instance.FakeSceneName = m_AssetName;
            prefab = null;
        }
        
        if (prefab == null)
        {
            // The setup is stored as XFakeManager's completion callback before CreateFakeScene
            // runs, so it applies to the newly created scene.
            XFakeManager.Instance.onCompleteFun = ()=>{
                PointX = 0f;
                StopPointX = 9999;
                Xoffest = Vector2.zero;
                m_IsRefreh = false;
                m_Prefab = XFakeManager.Instance.FakeScene;
                m_Prefab.SetActive(true);

                if (m_IsXiuLian) //修炼相关
                {
                    LoadXiuLianScene();
                }
                if (m_IsTianQi) //巡游天气相关
                {
                    LoadIsTianQi();
                }
                complete(m_Prefab);
            };
            XFakeManager.Instance.CreateFakeScene(m_AssetName);
        }
        else
        {
            // Same steps as the callback, run at once because the held scene is reused.
            PointX = 0f;
            StopPointX = 9999;
            Xoffest = Vector2.zero;
            m_IsRefreh = false;
            m_Prefab = XFakeManager.Instance.FakeScene;
            m_Prefab.SetActive(true);

            if (m_IsXiuLian) //修炼相关
            {
                LoadXiuLianScene();
            }
            if (m_IsTianQi) //巡游天气相关
            {
                LoadIsTianQi();
            }
            complete(m_Prefab);
        }
    }

    public void PushMirrorScence()
    {
        // While isDestroy is set, UpdatePos is skipped. The next eligible UpdateFadeScence repeats
        // this teardown and then clears the flag.
        isDestroy = true;
        m_IsCaozuo = false;
        m_IsMove = false;

        m_playerUGUI = null;
        m_XVieoPlayer = null;

        XFakeManager.isGuanbi = true;
        m_materials.Clear();
        if (m_Prefab != null)
        {
            m_Prefab.SetActive(false);
            isJiazai = false;
        }
    }

    public void LoadIsTianQi()
    {
        // Expects a direct child named "Camera".
        m_Camera = m_Prefab.transform.Find("Camera").GetComponent<Camera>();

        if (m_Camera != null)
        {
            m_Camera.TryGetComponent<CameraFakeEnvControll>();
        }
    }

    public void LoadXiuLianScene()
    {
        if (m_Prefab == null) return;
        
        // The prefab must contain "GameObject/Canvas/Video" with a DisplayUGUI, or the following
        // lines throw.
        Transform Video = m_Prefab.transform.Find("GameObject/Canvas/Video");

        m_XVieoPlayer = Video.TryGetComponent<XVideoPlayer>();
        m_playerUGUI = Video.GetComponent<RenderHeads.Media.AVProVideo.DisplayUGUI>();
        m_XVieoPlayer.isLoop = true;
        m_XVieoPlayer.fileName = "ui_xl02.mp4";
        m_playerUGUI._defaultTexture = defaultTexture;
        m_playerUGUI._noDefaultDisplay = false;
        // Movement is enabled, but the video plays only after StartMoveX or SetSceneMove(true).
        m_IsMove = true;
    }

    private void LateUpdate()
    {
        // Runs only on even frames, yet UpdatePos adds just one frame's deltaTime. At 60 fps with
        // Speed 100 this gives 30 steps of about 1.67, roughly 50 units per second.
        if (Time.frameCount % 2 == 0 && m_IsXiuLian)
        {
            UpdateFadeScence();
        }
    }

    void UpdateFadeScence()
    {
        // Movement also requires isMoveScence, which nothing in this class sets.
        if (isMoveScence && m_IsMove && isDestroy == false)
        {
            UpdatePos();
        }
        if (isDestroy && m_Prefab != null)
        {
            PushMirrorScence();
            isDestroy = false;
        }
    }

    public void StartMoveX(float StopPos,float RefreshPos)
    {
        StopPointX = StopPos;
        StopRefreshX = RefreshPos;
        m_IsMove = true;
        // Clearing m_IsRefreh lets onRefreshEvent fire again during this run.
        m_IsRefreh = false;

        if (m_XVieoPlayer)
        {
            m_XVieoPlayer.PlayerPlay();
        }
    }

    public void UpdatePos()
    {
        // PointX wraps at Length: with Length 1000, PointX 995 and a step of 9.9, it becomes 4.9.
        // Xoffest.x keeps growing by step/Length (0.0099 here) and never wraps.
        PointX = (PointX + Speed * Time.deltaTime) % Length;
        Xoffest.x += Speed * Time.deltaTime / Length;

        // With StopRefreshX 361, the event fires at the first update where PointX lies strictly
        // between 356 and 366, and only once until m_IsRefreh is cleared.
        if (Mathf.Abs(PointX- StopRefreshX) < 5 )
        {
            if(onRefreshEvent!=null && m_IsRefreh == false)
            {
                onRefreshEvent(PointX);
            }
            m_IsRefreh = true;
        }
}

    public void LoadObjects()
    {

    }

    void MoveScence()
    {

    }

    public void SetSceneMove(bool isMove)
    {
        // The video's play or pause state follows the movement flag whenever a player has been set
        // up.
        m_IsMove = isMove;

        if (m_XVieoPlayer)
        {
            if (isMove)
            {
                m_XVieoPlayer.PlayerPlay();
            }
            else
            {
                m_XVieoPlayer.PlayerPause();
            }
        }
    }
}
