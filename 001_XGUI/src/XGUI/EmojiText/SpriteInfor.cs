using System;
using UnityEngine;
namespace XGUI.EmojiText
{
    /// <summary>
    /// 图片数据类
    /// </summary>
    [Serializable]
    public class SpriteInfor
    {
        //图片名称
        public string Name;

        //图片id 唯一标识
        public int Id;

        //表情在图集中的pivot点
        public Vector2 Pivot;

        //表情的矩形区域
        public Rect Rect;

        //表情的sprite
        public Sprite Sprite;

        //表情的uv坐标信息
        public Vector2[] Uv;

        //表情的tag信息
        public string Tag;

    }
}
