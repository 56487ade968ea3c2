// Stand-in for UnityEngine.UI (Unity's UI package, not available here): Text. There are no fonts: every character, the line
// breaks and rich-text tags included, is a fontSize-square cell laid from the rect's top-left corner, and a rebuild gives one
// quad a character (four vertices, six stream vertices), as Unity's text generator did. The preferred size is estimated the
// same way, without the tags: the longest line's characters times fontSize wide, and the lines (wrapped to the rect's width
// when it has one) times fontSize high.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic, ILayoutElement
    {
        private static readonly Regex s_Tags = new Regex("</?(b|i|size|color|material|quad)(=[^>]*)?>");

        [SerializeField]
        private string m_Text = string.Empty;

        [SerializeField]
        private int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string next = value ?? string.Empty;
                if (m_Text == next)
                {
                    return;
                }
                m_Text = next;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public virtual float minWidth
        {
            get { return 0f; }
        }

        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in Lines())
                {
                    longest = Math.Max(longest, line.Length);
                }
                return longest * m_FontSize;
            }
        }

        public virtual float flexibleWidth
        {
            get { return -1f; }
        }

        public virtual float minHeight
        {
            get { return 0f; }
        }

        public virtual float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.rect.width : 0f;
                int perLine = width > 0f ? Math.Max(1, (int)(width / m_FontSize)) : int.MaxValue;
                int count = 0;
                foreach (string line in Lines())
                {
                    count += Math.Max(1, (line.Length + perLine - 1) / perLine);
                }
                return count * m_FontSize;
            }
        }

        public virtual float flexibleHeight
        {
            get { return -1f; }
        }

        public virtual int layoutPriority
        {
            get { return 0; }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        private string[] Lines()
        {
            return s_Tags.Replace(m_Text, string.Empty).Split('\n');
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = rectTransform.rect;
            float size = m_FontSize;
            int column = 0;
            int line = 0;
            foreach (char c in m_Text)
            {
                float x = r.xMin + column * size;
                float y = r.yMax - (line + 1) * size;
                AddQuad(vh, new Rect(x, y, size, size), color, new Vector4(0f, 0f, 1f, 1f));
                if (c == '\n')
                {
                    column = 0;
                    line++;
                }
                else
                {
                    column++;
                }
            }
        }
    }
}
