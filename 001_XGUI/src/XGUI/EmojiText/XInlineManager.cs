using System.Collections.Generic;
using UnityEngine;

namespace XGUI.EmojiText
{
    /// <summary>
    /// Holds the emoji sprite assets that the XInlineTexts under it draw from.
    /// </summary>
    public class XInlineManager : MonoBehaviour
    {
        [SerializeField]
        private List<SpriteAsset> m_SpriteAssets = new List<SpriteAsset>();
    }
}
