/*
 * Builds one item per data index by cloning a hidden template and keeps the items in a dictionary
 * keyed by index. When content children whose names contain the parent-name string exist, item i
 * goes under the i-th of them; otherwise it goes under the scroll rect's content. Awake must run
 * first, because it caches the content and collects those parent slots. ForceRefresh creates any
 * missing items and then calls the Lua update event once per item. ScrollToIndex scrolls to an
 * item's parent slot, and ClearAll destroys the items and forgets the slots.
 */
using System.Collections.Generic;
using UnityEngine;
using XGUI;

namespace XGUI
{
    /// <summary>
    /// 用于应对类似于卡牌问题的排序问题
    /// </summary>
    public class XDepthView : XView
    {

        /// <summary>
        /// Invoked once for each newly created item, after the item is stored in listItems and
        /// activated.
        /// </summary>
        [SerializeField] XListView.ListEvent m_OnCreateRenderer = new XListView.ListEvent();
        /// <summary>
        /// Not serialized; every ForceRefresh invokes it once per existing item, passing the item's
        /// instanceID.
        /// </summary>
        XListView.ListEventLua m_OnUpdateRendererLua = new XListView.ListEventLua();
        [SerializeField] private XScrollRect m_ScrollRect;

        private RectTransform m_Content;

        /// <summary>
        /// Changing this creates nothing by itself; new items appear only on the next ForceRefresh.
        /// </summary>
        [SerializeField] private int m_DataCount;
        [SerializeField] private GameObject m_Template;
        [SerializeField] private string m_Template_ParentName;

        /// <summary>
        /// Filled in Awake from direct children of content in sibling order, so slot i is the i-th
        /// matching child.
        /// </summary>
        private List<RectTransform> m_TemplateParents;

        private List<Vector2> m_ParentsPos;


        /// <summary>
        /// Stays null until the first CreateItem, which is why the refresh, scroll and clear paths
        /// check listItems for null.
        /// </summary>
        private Dictionary<int, XListView.ListItemRenderer> m_ListItems;
        public XScrollRect xScrollRect
        {
            get { return m_ScrollRect; }
            set { m_ScrollRect = value; }
        }

        // 子节点集合的父节点
        public RectTransform content
        {
            get { return m_Content; }
        }

        public int dataCount
        {
            set
            {
                if (m_DataCount != value)
                {
                    m_DataCount = value;
                }
            }
            get { 
                return m_DataCount;
            }
        }
        public string templateParentName
        {
            get { return m_Template_ParentName; }
        }
        public List<RectTransform> templateParents
        {
            get
            {
                if (null == m_TemplateParents)
                    m_TemplateParents = new List<RectTransform>();
                return m_TemplateParents;
            }
        }

        public Dictionary<int, XListView.ListItemRenderer> listItems
        {
            get { return m_ListItems; }
        }
        public XListView.ListEvent onCreateRenderer
        {
            get { return m_OnCreateRenderer; }
        }

        public XListView.ListEventLua onUpdateRendererLua
        {
            get { return m_OnUpdateRendererLua; }
        }
        
        void Awake()
        {
            if (null == m_ScrollRect)
                m_ScrollRect = GetComponent<XScrollRect>();

            if (m_ScrollRect)
                m_Content = m_ScrollRect.content;

            if ((!string.IsNullOrEmpty(templateParentName)) && content.childCount > 0)
            {
                foreach (RectTransform item in content)
                {
                    // Substring match, so a parent name "Slot" matches both "Slot0" and "Slot1".
                    if (item.name.Contains(templateParentName))
                    {
                        templateParents.Add(item);
                    }
                }
            }
            // The template is only a source for clones; each clone is activated in
            // OnItemRendererCreate.
            if (m_Template != null && m_Template.activeSelf)
            {
                m_Template.SetActive(false);
            }
        }
  
        public override void Start() {
            base.Start();
        }

        public void ForceRefresh()
        {

            // Items are created first so that newly made items also receive the Lua update below.
            CreateItem();
            forceRefresh();
        }

        private void forceRefresh()
        {
            if (listItems != null)
            {
                foreach (KeyValuePair<int, XListView.ListItemRenderer> item in listItems)
                {
                    try
                    {
                        // An exception from one item is logged, and the loop goes on to the
                        // remaining items.
                        m_OnUpdateRendererLua.Invoke(item.Value.instanceID);
                    }
                    catch (System.Exception e)
                    {
                        XLogger.ERROR(e);
                    }
                }
            }
        }

        private void CreateItem()
        {
            if (m_ListItems == null)
                m_ListItems = new Dictionary<int, XListView.ListItemRenderer>();
            // Only missing indices are filled: with dataCount 5 and items 0 to 2 present, items 3
            // and 4 are created. When dataCount shrinks, extra items are kept.
            if (dataCount > listItems.Count)
            {
                for (int i = 0; i < dataCount; i++)
                {
                    XListView.ListItemRenderer itemClass = null;
                    if (!listItems.TryGetValue(i, out itemClass))
                    {
                        CreateItemRenderer(i);
                    }
                }
            }
        }

        protected void CreateItemRenderer(int index)
        {
            XListView.ListItemRenderer item = new XListView.ListItemRenderer();
            // Passing false keeps the clone's local layout relative to its new parent rather than
            // its world position.
            item.SetData(index, Instantiate(m_Template, GetCreateItemParent(index), false));
            OnItemRendererCreate(index, item);
            try
            {
                m_OnCreateRenderer.Invoke(item);
            }
            catch (System.Exception e)
            {
                XLogger.ERROR(e.ToString());
            }
        }

        /// <summary>
        /// Indices past the slot count fall back to content: with 3 slots and dataCount 5, items 3
        /// and 4 go directly under content.
        /// </summary>
        private RectTransform GetCreateItemParent(int index)
        {
            // 注意：使用模板中的 Parent 当容器时，Content 下个数必须和数据个数一致
            if (templateParents != null && (index >= 0 && index < templateParents.Count))
            {
                return templateParents[index];
            }
            // 默认返回 Content
            return content;
        }

        void OnItemRendererCreate(int index, XListView.ListItemRenderer render)
        {
            // Keyed by the renderer's own index, so a later lookup by data index finds this item.
            listItems[render.index] = render;
            // Zeroing the anchored position centres the clone on its anchors inside its slot.
            render.transform.anchoredPosition3D = Vector3.zero;
            // renderer 默认不激活
            if (!render.gameObject.activeSelf)
                render.gameObject.SetActive(true);
        }
        
        ///滑动到指定位置     /      索引号（从0开始）    /   滑动花费的时间
        public void ScrollToIndex(int index, float smoothTime = 0.1f)
        {
            if (!m_ScrollRect)
                return;
            Vector2 position = GetItemPositionByIndex(index);
            m_ScrollRect.ScrollToPosition(position, smoothTime);
        }

        private Vector2 GetItemPositionByIndex(int index)
        {
            Vector2 vec = new Vector2(0, 0);

            if (listItems != null)
            {
                foreach (KeyValuePair<int, XListView.ListItemRenderer> item in listItems)
                {
                    if (item.Key == index)
                    {
                        // The target is the parent slot's local position, not the item's own
                        // position.
                        vec = item.Value.transform.parent.localPosition;
                        
                        float height = m_ScrollRect.gameObject.GetComponent<RectTransform>().sizeDelta.y;
                        // Half the scroll view's height is added and the y value is negated: a
                        // slot at y -300 in a 400-high view gives y 100. An index that has no item
                        // returns (0,0).
                        vec = new Vector2(vec.x, -(vec.y + height / 2));
                        return vec;
                    }
                }
            }
            return vec;
        }


        public void ClearAll()
        {
            // After this the slot list is rebuilt empty on its next access, and Awake does not run
            // again, so later items go under content.
            if (m_TemplateParents != null)
            {
                m_TemplateParents.Clear();
                m_TemplateParents = null;
            }
            if (listItems != null)
            {
                foreach (KeyValuePair<int, XListView.ListItemRenderer> element in listItems)
                {
                    element.Value.Destroy();
                }
                listItems.Clear();
            }
        }

        

        
        /// <summary>
        /// Listeners are removed and both events are nulled after the items are destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            ClearAll();
            if (m_OnUpdateRendererLua != null)
            {
                m_OnUpdateRendererLua.RemoveAllListeners();
                m_OnUpdateRendererLua = null;
            }

            if (m_OnCreateRenderer != null)
            {
                m_OnCreateRenderer.RemoveAllListeners();
                m_OnCreateRenderer = null;
            }
        }

    }

}
