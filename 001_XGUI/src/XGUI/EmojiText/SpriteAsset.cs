using System.Collections.Generic;
using UnityEngine;

namespace XGUI.EmojiText
{
    /// <summary>
    /// One atlas texture with its sprite groups. Each group may hold a different number of frames.
    /// </summary>
    public class SpriteAsset : ScriptableObject
    {
        //支持动态
        public bool IsStatic;

        //对应的图集
        public Texture  TexSource;

        //表情集合列表 支持动态图片 不同集合有不同集合中图片数量不一样
        public List<SpriteInforGroup> ListSpriteGroup;

        //通用参数 记录最大 TEX_COORD_0
        public float maxUVX = 1;

        //设备对应的id
        public int Id;
    }
}
