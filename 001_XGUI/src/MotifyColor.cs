/*
 * Applies a four-part avatar colour set to up to two material components, looked up by index 1 and
 * 2 in a lazily created dictionary. Assigning avatarColor stores the value and repaints at once.
 * ClearMaterialComponentDictionary drops the cached components whenever a different code is
 * passed, so later repaints find nothing until entries exist again.
 */
using UnityEngine;
using System.Collections.Generic;
using SelneRo;
using XLua;

public class MotifyColor : MonoBehaviour
{
    public string mode = "player";

    public XStoryAvatarChangeControl StoryAvatar;
    public XStoryAvatarSimpleControl StorySimpleAvatar;

    /// <summary>
    /// Code the dictionary currently belongs to. It starts at 0, so passing 0 first does not clear
    /// anything.
    /// </summary>
    int mCode = 0;

    Dictionary<int, XMaterialComponent> m_materialComponentDictionary;
    Dictionary<int, XMaterialComponent> materialComponentDictionary
    {
        get
        {
            if (m_materialComponentDictionary == null)
            {
                m_materialComponentDictionary = new Dictionary<int, XMaterialComponent>();
            }

            return m_materialComponentDictionary;
        }
    }

    /// <summary>
    /// Returns null for an absent index, which ChangeAllColor treats as nothing to recolour.
    /// </summary>
    XMaterialComponent GetMatComponent(int idx)
    {
        XMaterialComponent comp = null;
        materialComponentDictionary.TryGetValue(idx, out comp);
        return comp;
    }

    public void ClearMaterialComponentDictionary(int code)
    {
        if (code != mCode)
        {
            materialComponentDictionary.Clear();
            mCode = code;
        }
    }

    [GCOptimize]
    public struct AvatarColor
    {
        public uint clothesColor;
        public uint baldricColor;
        public uint metalColor;
        public uint hairColor;
    }

    AvatarColor m_avatarColor;
    public AvatarColor avatarColor
    {
        get
        {
            return m_avatarColor;
        }
        set
        {
            m_avatarColor = value;
            ChangeAllColor();
        }
    }

    /// <summary>
    /// Index 1 gets the clothes, baldric and metal colours in slots 0 to 2; index 2 gets the same
    /// three plus the hair colour.
    /// </summary>
    public void ChangeAllColor()
    {
        XMaterialComponent matComp = GetMatComponent(1);
        if (matComp != null)
        {
            matComp.UpdateMaterialColor(0, m_avatarColor.clothesColor);
            matComp.UpdateMaterialColor(1, m_avatarColor.baldricColor);
            matComp.UpdateMaterialColor(2, m_avatarColor.metalColor);
        }
       XMaterialComponent matComp2 = GetMatComponent(2);
        if (matComp2 != null)
        {
            matComp2.UpdateHairColor(m_avatarColor.hairColor);
            matComp2.UpdateMaterialColor(0, m_avatarColor.clothesColor);
            matComp2.UpdateMaterialColor(1, m_avatarColor.baldricColor);
            matComp2.UpdateMaterialColor(2, m_avatarColor.metalColor);
        }
    }
}
