/*
 * Plain records for the pieces of a rich-text layout: styled text runs, images, animations and
 * line breaks. A cache record pairs a created GameObject with an in-use flag. Each element
 * subclass sets its RichType in its constructor, and the protected setters fix the values once the
 * element is built. Only the custom sizes and the cache flag are public fields that stay writable
 * afterwards.
 */
using UnityEngine;

namespace XGUI
{
    /// <summary>
    /// Common base where type tells which subclass an element is, so code can switch on it and
    /// cast. All kinds share color and data, but only the text constructor sets color; images,
    /// animations and newlines keep the default.
    /// </summary>
    internal class LRichElement : UnityEngine.Object
    {
        public RichType type { get; protected set; }
        public Color color { get; protected set; }
        public string data { get; protected set; }
    }

    internal class LRichElementText : LRichElement
    {
        public string txt { get; protected set; }

        // 下划线
        public bool isUnderLine { get; protected set; }
        // 描边
        public bool isOutLine { get; protected set; }


        // 渐变
        public bool isGradient { get; protected set; }


        public int fontSize { get; protected set; }

        // 描边颜色
        public Color outLineColor { get; protected set; }


        // 渐变顶部色
        public Color topColor { get; protected set; }

        // 渐变底部色
        public Color bottomColor { get; protected set; }

        public LRichElementText(Color color, string txt, int fontSize, bool isUnderLine, bool isOutLine, Color outLineColor, bool isGradient, Color topColor, Color bottomColor, string data)
        {
            this.type = RichType.TEXT;
            this.color = color;
            this.txt = txt;
            this.fontSize = fontSize;
            this.isUnderLine = isUnderLine;
            this.isOutLine = isOutLine;
            this.outLineColor = outLineColor;
            this.isGradient = isGradient;
            this.topColor = topColor;
            this.bottomColor = bottomColor;
            this.data = data;
        }
    }

    /// <summary>
    /// customWidth and customHeight start at 0 and are overwritten with whatever the constructor
    /// receives.
    /// </summary>
    internal class LRichElementImage : LRichElement
    {
        public string path { get; protected set; }

        public float customWidth = 0;

        public float customHeight = 0;

        public LRichElementImage(string path, string data, float customWidth, float customHeight)
        {
            this.type = RichType.IMAGE;
            this.path = path;
            this.data = data;
            this.customWidth = customWidth;
            this.customHeight = customHeight;
        }
    }

    internal class LRichElementAnim : LRichElement
    {
        public string path { get; protected set; }
        public float fs { get; protected set; }

        public float customWidth = 0;

        public float customHeight = 0;

        public LRichElementAnim(string path, float fs, string data, float customWidth, float customHeight)
        {
            this.type = RichType.ANIM;
            this.path = path;
            this.data = data;
            this.fs = fs;
            this.customWidth = customWidth;
            this.customHeight = customHeight;
        }
    }

    /// <summary>
    /// Carries only its type; color keeps its default and data stays null.
    /// </summary>
    internal class LRichElementNewline : LRichElement
    {
        public LRichElementNewline()
        {
            this.type = RichType.NEWLINE;
        }
    }

    // 缓存
    internal class LRichCacheElement : UnityEngine.Object
    {
        /// <summary>
        /// New cache entries start unused, and nothing in this class changes the flag afterwards.
        /// </summary>
        public bool isUse = false;
        public GameObject node;

        public LRichCacheElement(GameObject node)
        {
            this.node = node;
        }
    }
}
