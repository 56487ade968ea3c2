/*
 * Spawns, animates and recycles floating text labels for one named channel. Create takes a pooled
 * or newly loaded Ft_Text, randomizes its offset and drift, and adds it to the active list.
 * UpdateEx, driven from outside each frame, fades each label, moves it along its direction and
 * maps its anchor's world position into the UI parent's local space. Labels that fade out or lose
 * their target go back into loopPool through DeathOne, keyed by prefab path, and UpdatePool
 * destroys ones left idle for destroyTime. isHide blocks both creation and updating until Show is
 * called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using SelneRo.Scene;
using SelneRo.Fight.Util;



public class Ft_HUDText : MonoBehaviour
{
    /// <summary>
    /// Seconds a label may sit unused in loopPool before UpdatePool destroys it, measured from the
    /// poolTime stamped in DeathOne.
    /// </summary>
    public int destroyTime = 30;
    /// <summary>
    /// Lookup key the manager uses to route Create calls to this channel.
    /// </summary>
    public string nName;
    /// <summary>
    /// Drift speed over a label's age in seconds; with the default keys a label starts still and
    /// reaches 40 at age 3, and that value is then multiplied by floatSpeed.
    /// </summary>
    public AnimationCurve speedCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(3f, 40f));
    /// <summary>
    /// When true, labels track their target's live position; when false, they stay at OrigPos, the
    /// position captured in Create.
    /// </summary>
    public bool fllowTarget = true;
    public float FadeDelayTime;
    /// <summary>
    /// Offset and OffsetB bound the per-axis random offset that Create adds to the anchor position.
    /// </summary>
    public Vector3 Offset = Vector3.zero;
    public Vector3 OffsetB = Vector3.zero;

    [Space(10f)]
    public float FadeSpeed;
    public float floatSpeed = 20f;
    public bool AutoDirection = true;

    private float moveSpeed; //每帧移动的像素
    private Transform parentTransfrom;


    private Camera MCamera;  //场景相机
    public float yAcceleration;
    public float yAccelerationScaleFactor;
    public int fontSize = 50;
    public string fontPrefabName = "";

    public float offSetmovX = 1;
    public float offSetmovY = 1;

    private Camera UiCamera;   //UI相机
    private bool isHide = false;

    private List<Ft_Text> texts = new List<Ft_Text>();

    /// <summary>
    /// Suffix for ftname; it grows by one for each label created.
    /// </summary>
    private int countNum = 1;


    // Use this for initialization
    void Awake()
    {
        parentTransfrom = gameObject.GetComponent<Transform>();
    }

    public Camera SceneCamera
    {
        get
        {
            if (MCamera == null)
            {
                MCamera = XCamera.mainCamera;
            }
            return MCamera;
        }

        set
        {
            MCamera = value;
        }
    }

    /// <summary>
    /// Returns a label to the pool: hides it, records when it was pooled, clears its target and
    /// alpha, and appends it to the list for its prefab path, creating that list on first use.
    /// Removing the label from texts is left to the caller.
    /// </summary>
    private void DeathOne(Ft_Text f_text)
    {
        f_text.visible = false;
        f_text.poolTime = SelneRo.Fight.Util.FtTime.time;
        f_text.DoReset();
        string p = f_text.m_path;
        if (!loopPool.ContainsKey(p))
        {
            loopPool[p] = new List<Ft_Text>();
        }
        loopPool[p].Add(f_text);
    }

    /// <summary>
    /// Disabling the component pools every active label and leaves isHide set, so nothing is
    /// created or updated until Show.
    /// </summary>
    void OnDisable()
    {
        isHide = true;
        for (int i = 0; i < texts.Count; i++)
        {
            DeathOne(texts[i]);
        }
        texts.Clear();
    }

    Dictionary<string, List<Ft_Text>> loopPool = new Dictionary<string, List<Ft_Text>>();

    private Vector3 Lposition = Vector3.zero;

    /// <summary>
    /// Runs only once no labels are active. For each prefab path it destroys at most one label
    /// whose pool age has reached destroyTime, because the loop breaks after the first removal;
    /// with the manager calling every fifth frame, a backlog drains one label per path per call.
    /// </summary>
    public void UpdatePool(float deltaTime, float time)
    {
        if (texts.Count == 0 && loopPool.Count > 0)
        {
            foreach (var pair in loopPool)
            {
                for (int i = 0; i < pair.Value.Count; ++i)
                {
                    if (time - pair.Value[i].poolTime >= destroyTime)
                    {
                        UnityEngine.Object.Destroy(pair.Value[i].gameObject);
                        pair.Value.RemoveAt(i);
                        i--;
                        break;
                    }
                }
            }
        }
    }

    public void UpdateEx(float deltaTime, float time)
    {
        // A scene camera is needed by GetLocalV2; the whole update is skipped while hidden.
        if (isHide || SceneCamera == null || texts.Count == 0)
        {
            return;
        }
        // Alpha lost per frame; e.g. FadeSpeed 100 and deltaTime 0.02 give 0.02, so once
        // FadeDelayTime has passed a label drops from 1 to the 0.1 cutoff in about 45 frames.
        float FadeSpeed2 = deltaTime * (FadeSpeed * 0.01f);
        for (int i = 0; i < texts.Count; i++)
        {
            // A label whose target was cleared or destroyed is pooled at once; i-- keeps the next
            // label from being skipped after RemoveAt.
            if (texts[i].tag_Transform == null)
            {
                DeathOne(texts[i]);
                texts.RemoveAt(i);
                i--;
                continue;
            }
            // Labels scheduled for later stay hidden until their start time.
            if (time < texts[i].m_startTime)
            {
                continue;
            }
            texts[i].visible = true;
            if (time - texts[i].m_startTime > FadeDelayTime)
            {
                texts[i].m_alpha -= FadeSpeed2;
                texts[i].layoutRoot.alpha = texts[i].m_alpha;
            }

            if (texts[i].m_alpha <= 0.1f)
            {
                DeathOne(texts[i]);
                texts.RemoveAt(i);
                i--;
                continue;
            }

            float speedy = texts[i].movY;
            float speedx = texts[i].movX;
            float speed = 0.25f;

            // Yquickness grows each frame and multiplies only the vertical drift, so Up and
            // diagonal labels speed up while Left and Right ones do not.
            texts[i].Yquickness += deltaTime * texts[i].YquicknessScaleFactor;

            float currentAge = time - texts[i].time;
            // Example with the default curve and floatSpeed 20: at age 1.5 the curve gives 20, so
            // moveSpeed is 400; with movY 1, Yquickness 1 and deltaTime 0.02, an Up label gains
            // 0.02*400*1*0.25*1 = 2 units this frame.
            moveSpeed = speedCurve.Evaluate(currentAge) * floatSpeed;
            // Xcountervail and Ycountervail accumulate drift in the parent's local units; a
            // movement value outside these cases leaves both unchanged.
            switch (texts[i].movement)
            {
                case FT_Guidance.Up:    //up
                    texts[i].Ycountervail += deltaTime * moveSpeed * speedy * speed * texts[i].Yquickness;
                    break;
                case FT_Guidance.Down:  //down
                    texts[i].Ycountervail -= deltaTime * moveSpeed * speedy * speed * texts[i].Yquickness;
                    break;
                case FT_Guidance.Left:   //left
                    texts[i].Xcountervail -= deltaTime * moveSpeed * speedx * speed;
                    break;
                case FT_Guidance.Right:   //right
                    texts[i].Xcountervail += deltaTime * moveSpeed * speedx * speed;
                    break;
                case FT_Guidance.RightUp:   //rightUp
                    texts[i].Ycountervail += deltaTime * moveSpeed * speedy * speed * texts[i].Yquickness;
                    texts[i].Xcountervail += deltaTime * moveSpeed * speedx * speed;
                    break;
                case FT_Guidance.RightDown:   //rightDowm
                    texts[i].Ycountervail -= deltaTime * moveSpeed * speedy * speed * texts[i].Yquickness;
                    texts[i].Xcountervail += deltaTime * moveSpeed * speedx * speed;
                    break;
                case FT_Guidance.LeftUp:   //leftUp
                    texts[i].Ycountervail += deltaTime * moveSpeed * speedy * speed * texts[i].Yquickness;
                    texts[i].Xcountervail -= deltaTime * moveSpeed * speedx * speed;
                    break;
                case FT_Guidance.LeftDown:   //leftDown
                    texts[i].Ycountervail -= deltaTime * moveSpeed * speedy * speed * texts[i].Yquickness;
                    texts[i].Xcountervail -= deltaTime * moveSpeed * speedx * speed;
                    break;
            }
            Vector3 pos;
            if (fllowTarget)
            {
                pos = texts[i].tag_Transform.position + texts[i].offset;
            }
            else
            {
                pos = texts[i].OrigPos + texts[i].offset;
            }
            // The anchor is re-projected every frame, so the label follows camera and target
            // motion while the accumulated drift is added on top.
            Vector2 local2 = GetLocalV2(pos, texts[i].Rparent());
            Lposition.x = local2.x + texts[i].Xcountervail;
            Lposition.y = local2.y + texts[i].Ycountervail;
            //z剔除部分
            if (Lposition.z < 0)
            {
                Lposition.z = -5000;
            }
            else if (Lposition.z > 0)
            {
                Lposition.z = 0;
            }
            //取得transfrom位置，使新添加hud FtText 跟随目标
            texts[i].mTransfrom.localPosition = Lposition;
        }
    }

    /// <summary>
    /// Converts a world point to the label parent's local coordinates: world to scene-camera
    /// screen, then to viewport, then to UI-camera screen, then into the parent rectangle. The UI
    /// camera is fetched once and cached.
    /// </summary>
    private Vector2 GetLocalV2(Vector3 point, RectTransform Rparent)
    {
        Vector3 pos1 = SceneCamera.WorldToScreenPoint(point);
        if (UiCamera == null)
        {
            UiCamera = XCamera.guiCamera;
        }
        pos1 = UiCamera.ViewportToScreenPoint(SceneCamera.ScreenToViewportPoint(pos1));
        Vector2 local;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(Rparent, (Vector2)pos1, UiCamera, out local);
        return local;
    }

    /// <summary>
    /// 生成文字
    /// text    文字
    /// trans   生成的位置
    /// fontRatio  字体比率
    /// movement   文字移动方向
    /// belone     门派标识
    /// </summary>
    public void Create(string text, Transform trans, float fontRatio = 1, int movement = 1, string belone = "")
    {
        // Creation is ignored while hidden or when no label object can be obtained, and countNum
        // is left unchanged.
        if (isHide)
        {
            return;
        }
        Ft_Text mText = GetMTextObj(fontPrefabName);
        if (mText == null)
        {
            return;
        }
        mText.ftname = "ft___" + countNum;//临时用于自身判定，可不断重复使用
        mText.DoReset();
        mText.belongKey = belone;
        mText.m_path = fontPrefabName;
        mText.visible = false;
        mText.tag_Transform = trans;
        mText.OrigPos = trans.position;

        mText.movement = (FT_Guidance)movement;
        // 缩放加速度
        mText.Yquickness = yAcceleration;
        mText.YquicknessScaleFactor = yAccelerationScaleFactor;
        //偏移
        float x = UnityEngine.Random.Range(Offset.x, OffsetB.x);
        float y = UnityEngine.Random.Range(Offset.y, OffsetB.y);
        float z = UnityEngine.Random.Range(Offset.z, OffsetB.z);
        // Each axis is drawn independently; e.g. Offset.y 1 and OffsetB.y 2 give a y offset
        // anywhere in [1, 2].
        mText.offset = new Vector3(x, y, z);

        mText.Rect.anchoredPosition = Vector2.zero;

        mText.Xcountervail = 0;
        mText.Ycountervail = 0;

        //上浮
        mText.movX = offSetmovX;
        // A factor of exactly 1 is kept; any other value picks a random factor between 1 and it,
        // e.g. offSetmovX 3 gives a multiplier in [1, 3].
        if (offSetmovX != 1)
        {
            mText.movX = UnityEngine.Random.Range(1, offSetmovX);
        }
        mText.movY = offSetmovY;
        if (offSetmovY != 1)
        {
            mText.movY = UnityEngine.Random.Range(1, offSetmovY);
        }
        // All three stamps get the creation time: m_startTime controls when the label shows and
        // starts fading, and time is the base for the speedCurve age.
        mText.m_startTime = SelneRo.Fight.Util.FtTime.time;
        mText.m_birthTime = SelneRo.Fight.Util.FtTime.time;
        mText.time = SelneRo.Fight.Util.FtTime.time;
        ((TMPro.TMP_Text)mText.m_Text).fontSize = (int)Mathf.Round(fontSize * fontRatio);
        ((TMPro.TMP_Text)mText.m_Text).text = text;
        countNum++;
        // The label starts hidden; UpdateEx makes it visible on its first pass at or after
        // m_startTime.
        texts.Add(mText);
    }
    /// <summary>
    /// Reuses the oldest pooled label for the path, discarding entries whose objects were destroyed
    /// (Equals(null) catches destroyed Unity objects). Only when none survive does it load a new
    /// one from MapftingAssets and parent it under this object without keeping its world position;
    /// it returns null if loading fails.
    /// </summary>
    private Ft_Text GetMTextObj(string path)
    {
        GameObject go;
        if (loopPool.ContainsKey(path) && loopPool[path].Count > 0)
        {
            Ft_Text text;
            text = loopPool[path][0];
            loopPool[path].RemoveAt(0);
            while (text == null || text.gameObject == null || text.gameObject.Equals(null))
            {
                text = null;
                if (loopPool[path].Count == 0)
                {
                    break;
                }
                text = loopPool[path][0];
                loopPool[path].RemoveAt(0);
            }

            if (text != null)
                return text;
        }
        go = MapftingAssets.instance.GetFtTextObj(path);
        if (go == null)
        {
            return null;
        }
        Ft_Text tempText = go.GetComponent<Ft_Text>();
        tempText.transform.SetParent(parentTransfrom, false);
        return tempText;
    }

    /// <summary>
    /// 关闭组件
    /// </summary>
    public void Hide()
    {
        CleanAll();
        isHide = true;
    }

    /// <summary>
    /// 开启组件
    /// </summary>
    public void Show()
    {
        // Only clears the flag; pooled labels stay pooled until Create reuses them.
        isHide = false;
    }

    /// <summary>
    /// 清空所有浮动字
    /// </summary>
    public void CleanAll()
    {
        isHide = true;
        // The i--, i++ pair leaves i at 0, so each pass handles the first label and RemoveAt
        // shifts the rest down until the list is empty.
        for (int i = 0; i < texts.Count; i--, i++)
        {
            DeathOne(texts[i]);
            texts[i].gameObject.SetActive(false);
            texts.RemoveAt(i);
        }
    }
}
