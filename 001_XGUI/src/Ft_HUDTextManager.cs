/*
 * Owns every Ft_HUDText under this object and routes calls to them by nName. Start gathers the
 * channels, including inactive children, into a dictionary keyed by name and then publishes the
 * static instance. An outside caller drives UpdateEx each frame. Create resolves a bone by combine
 * ID before passing the text to the named channel.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

using SelneRo.Scene;
using SelneRo.Fight.Util;


/// <summary>
/// 浮动字总控制
/// </summary>
public class Ft_HUDTextManager : MonoBehaviour
{
    public static Ft_HUDTextManager instance;
    public bool isEnable = true;

    private Ft_HUDText[] m_totalHUDTexts;
    private int frameNum = 0;  
    private Dictionary<string, Ft_HUDText> totalHudDic;  

    void Start()
    {    
        m_totalHUDTexts = totalHUDTexts;
        totalHudDic = new Dictionary<string, Ft_HUDText>();
        foreach (Ft_HUDText text in m_totalHUDTexts)
        {
            // Remove then Add lets a later channel with a duplicate nName replace an earlier one
            // instead of throwing.
            totalHudDic.Remove(text.nName);
            totalHudDic.Add(text.nName, text);
        }
        instance = this;
    }

    public void UpdateEx(float deltaTime, float time)
    {
        if (!isEnable)
        {
            return;
        }
        foreach (Ft_HUDText text in m_totalHUDTexts)
        {
            text.UpdateEx(deltaTime, time);
			//隔几帧执行一次
            if (FtTime.frameCount % 5 == 0)
            {
                text.UpdatePool(deltaTime, time);
            }

        }
    }

    public Ft_HUDText[] totalHUDTexts
    {
        get
        {
            if (m_totalHUDTexts == null)
            {
                m_totalHUDTexts = gameObject.GetComponentsInChildren<Ft_HUDText>(true);
            }
            return m_totalHUDTexts;
        }
    }

    /// <summary>
    /// 生成浮动字
    /// nName			总浮动字控件名称
    /// text			内容
    /// combineID		创建位置combine
    /// fontRatio		缩放比率
    /// movement		移动方向
    /// belone          门派
    /// </summary> 

    public void Create(string nName, string text, string combineID, float fontRatio = 1, int movement = 1, string belone = "")
    {
        Ft_HUDText m_HUDText = null;
        // No text is created when the bone can't be found or when nName matches no channel.
        Transform boneTransform = EntityHeadBarBones.GetBone(combineID);
        if (boneTransform == null)
        {
            return;
        }

        if (this.totalHudDic.TryGetValue(nName, out m_HUDText))
        {
            m_HUDText.Create(text, boneTransform, fontRatio, movement, belone);
        }
    }

    /// <summary>
    /// 根据总浮动字控件名称判断是否自生成方向
    /// nName			总浮动字控件名称
    /// </summary>
    public bool autoDirection(string nName)
    {
        Ft_HUDText m_HUDText = null;
        if (this.totalHudDic.TryGetValue(nName, out m_HUDText))
        {
            return m_HUDText.AutoDirection;
        }
        // Unknown channel names report false.
        return false;
    }

    public void SetCamera(Camera camera)
    {
        foreach (Ft_HUDText text in m_totalHUDTexts)
        {
            text.SceneCamera = camera;
        }
    }

    public void Show()
    {
        foreach (Ft_HUDText text in m_totalHUDTexts)
        {
            text.Show();
        }
    }

    public void Hide()
    {
        foreach (Ft_HUDText text in m_totalHUDTexts)
        {
            text.Hide();
        }
    }
}
