using System;
using System.Collections.Generic;

namespace XGUI.EmojiText
{
    /// <summary>
    /// One emoji of a sprite asset: its tag and its frames (one for a still picture).
    /// </summary>
    [Serializable]
    public class SpriteInforGroup
    {
        public string Tag = "";

        public List<SpriteInfor> ListSpriteInfor = new List<SpriteInfor>();

        public float Width = 1.0f;

        public float Size = 24.0f;
    }
}
