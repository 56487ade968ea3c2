/*
 * Holds the serializable data for a tree list. TreeItemInfo nodes nest through list and point back
 * through parent, while ListTreeObj wraps a row template and lazily caches its RectTransform and
 * size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace XGUI
{
    [Serializable]
    public class TreeItemInfo
    {
        public string title;
        public bool multiple;
        public bool layerSele;
        public bool notclickCancel;
        public TreeItemInfo[] list;

        // Calced Data
        public string key;
        public int index;

        // Runtime Data
        public int count;
        public int layer;
        /// <summary>
        /// Not serialized, because list already records the nesting from parent to child.
        /// </summary>
        [NonSerialized] public TreeItemInfo parent;
        public TreeItem parent_item = null;
    }

    #region new ListTreeObj

    [Serializable]
    public class ListTreeObj
    {
        public GameObject template;
        public Vector2 size
        {
            get
            {
                // A zero cache counts as unread, so a template whose sizeDelta is zero is read
                // again on every call.
                if (m_size == Vector2.zero) m_size = transform.sizeDelta;
                return m_size;
            }
        }
        public Vector2 gap = Vector2.zero;

        public RectTransform transform
        {
            get
            {
                // Cached on first use, so template must be assigned before transform or size is
                // first read.
                if (m_rect == null) m_rect = template.GetComponent<RectTransform>();
                return m_rect;
            }
        }

        private Vector2 m_size = Vector2.zero;
        private RectTransform m_rect = null;
    }

    #endregion
}
