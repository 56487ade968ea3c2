/*
 * Holds the state for one floating label and the components it drives. Awake caches the text,
 * rect, transform, Animation and a CanvasGroup. Ft_HUDText writes the timing, drift and alpha
 * fields and moves mTransfrom, while the visible setter and DoReset prepare the label for showing
 * or pooling.
 */
using System;
using UnityEngine;

using XGUI;


/// <summary>
/// 单个浮动字
/// </summary>
public class Ft_Text : MonoBehaviour
{
    [HideInInspector]
    public string ftname;   //浮动字名字，模块唯一，好用作判断进而重复利用
    [HideInInspector]
    public CanvasGroup layoutRoot;  //浮动字ui画布，用于设置浮动字渐隐速度

    [HideInInspector]
    public XTextMeshProUGUI m_Text;
    [HideInInspector]
    public RectTransform Rect;
    [HideInInspector]
    public Transform mTransfrom;

    private bool bVisible = true;

    [HideInInspector]
    public float poolTime;

    private Animation anim; //浮动字动画
    private RectTransform r_Parent;  //浮动字xy坐标位置

    public Transform tag_Transform;   //目标Transfrom
    public string belongKey;  //此浮动字所属的门派

    [HideInInspector]
    public Vector3 offset = Vector3.zero;

    //缩放增加量
    [HideInInspector]
    public float Yquickness;
    [HideInInspector]
    public float YquicknessScaleFactor;

    [HideInInspector]
    public Vector3 OrigPos;  //起始位置


    [HideInInspector]
    public float time;  //浮动字对象计时
    [HideInInspector]
    public float m_birthTime;  //出生时间
    [HideInInspector]
    public float m_startTime;  //起始计时
    [HideInInspector]
    public float m_alpha;  // 透明度
    [HideInInspector]
    public string m_path;  //对象池资源key
    [HideInInspector]
    public FT_Guidance movement; //移动方向
    [HideInInspector]
    public float Xcountervail;  //横向反方向浮动值
    [HideInInspector]
    public float Ycountervail;  //纵向反方向浮动值
    [HideInInspector]
    public float movY;
    [HideInInspector]
    public float movX;

    void Awake()
    {
        m_Text = gameObject.GetComponent<XTextMeshProUGUI>();
        Rect = gameObject.GetComponent<RectTransform>();
        mTransfrom = gameObject.GetComponent<Transform>();
        anim = gameObject.GetComponent<Animation>();
        layoutRoot = gameObject.GetComponent<CanvasGroup>();
        // A CanvasGroup is added when the prefab has none, since fading works through
        // layoutRoot.alpha; interaction and raycasts are turned off so labels don't block input.
        if (layoutRoot == null)
        {
            layoutRoot = gameObject.AddComponent<CanvasGroup>();
        }
        layoutRoot.interactable = false;
        layoutRoot.blocksRaycasts = false;
        m_Text.alignment = TMPro.TextAlignmentOptions.Center;
    }

    /// <summary>
    /// Cached on the first call; the parent must be a RectTransform for the cast to succeed.
    /// </summary>
    public RectTransform Rparent()
    {
        if (r_Parent == null)
        {
            r_Parent = (RectTransform)mTransfrom.parent;
        }
        return r_Parent;
    }
    /// <summary>
    /// Acts only when the value changes. Showing activates the object and plays the Animation if it
    /// has a clip; hiding stops it and moves the label to world y 20000 instead of deactivating it.
    /// bVisible starts true, so a fresh label must be set false before setting it true has any
    /// effect.
    /// </summary>
    public bool visible
    {
        set
        {
            if (bVisible != value)
            {
                bVisible = value;
                if (value)
                {
                    if (!base.gameObject.activeSelf)
                    {
                        base.gameObject.SetActive(true);
                    }
                    if (anim.clip != null && !anim.clip.Equals(null))
                    {
                        anim.Play();
                    }
                }
                else
                {
                    anim.Stop();
                    mTransfrom.position = new Vector3(0f, 20000f, 0f);
                }
                if (!base.gameObject.activeSelf)
                {
                    if (value)
                    {
                        base.gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Clears the target and owner key and restores full opacity; UpdateEx pools a label once
    /// m_alpha falls to 0.1.
    /// </summary>
    public void DoReset()
    {
        tag_Transform = null;
        belongKey = string.Empty;
        layoutRoot.alpha = 1;
        m_alpha = 1f;
    }
}
