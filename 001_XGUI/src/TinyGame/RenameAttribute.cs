/*
 * Inspector property attributes that carry a display name or title plus an HTML colour string; the
 * two-argument constructors replace the default colour, and RenameInEditorAttribute carries only a
 * name with no colour.
 */
using UnityEngine;

namespace TinyGame
{
    public class RenameAttribute : PropertyAttribute
    {
        public string name = "";
        /// <summary>
        /// Default kept when the single-argument constructor is used.
        /// </summary>
        public string htmlColor = "#B4B4B4";

        public RenameAttribute(string name)
        {
            this.name = name;
        }
        public RenameAttribute(string name, string htmlColor)
        {
            this.name = name;
            this.htmlColor = htmlColor;
        }
    }

    public class TitleAttribute : PropertyAttribute
    {
        public string title = "";
        /// <summary>
        /// Default kept when only a title is given.
        /// </summary>
        public string htmlColor = "#B3B3B3";

        public TitleAttribute(string title)
        {
            this.title = title;
        }

        public TitleAttribute(string title, string htmlColor)
        {
            this.title = title;
            this.htmlColor = htmlColor;
        }
    }

    public class RenameInEditorAttribute : PropertyAttribute
    {
        public string name = "";


        public RenameInEditorAttribute(string name)
        {
            this.name = name;
        }
    }
}
