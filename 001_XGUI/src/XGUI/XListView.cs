/*
 * A change of data, template, layout or spacing only raises m_Recalculate through ForceRefresh.
 * The next Update then runs RecalculateView, which sizes the items and the content, recycles
 * entries that left the viewport and hands each visible index to UpdateVisibleItem. An index
 * without an entry takes a pooled one at once, or is queued in m_WaitCreateList so that Update can
 * build it from the template. Update callbacks are deferred the same way through
 * m_WaitFrameUpdateIndexList. Scrolling reruns only the visibility pass, through onValueChanged.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace XGUI
{
    /// <summary>
    /// Virtualised list over an XScrollRect: it keeps only on-screen entries in m_ListItems, parks
    /// scrolled-away ones in m_RecyclePool, and spreads creation and update callbacks over frames,
    /// at most m_WaitCreateCount per frame when that count is above zero.
    /// </summary>
    public class XListView : XView, XIEvent
    {
        /// <summary>
        /// 滑动组件
        /// </summary>
        [SerializeField]
        private XScrollRect m_ScrollRect;
        /// <summary>
        /// While this is set, Update returns at once, so nothing is recalculated or created.
        /// UpdateCustomLayout reads it to keep the existing entries and add only indices from
        /// listItems.Count on, then resets it to false.
        /// </summary>
        public bool customNotRecalculate;

        public XScrollRect xScrollRect
        {
            get
            {
                return m_ScrollRect;
            }
            set
            {
                m_ScrollRect = value;
            }
        }

        /// <summary>
        /// Grid only. With ColumnCount, m_GridConstraintCount entries sit side by side along x and
        /// further rows go down y; with RowCount they stack along y and further columns go along x,
        /// as GetGridAxis returns.
        /// </summary>
        [SerializeField]
        private XListView.GridConstraint m_GridConstraint;
        /// <summary>
        /// Entries per line across the grid; GetGridLineCount divides dataCount by it, so 10
        /// entries with a count of 3 make 4 lines.
        /// </summary>
        [SerializeField]
        private int m_GridConstraintCount = 2;

        /// <summary>
        /// Raised by ForceRefresh and cleared by Update after RecalculateView. While it is set,
        /// visible entries are moved and updated again in UpdateVisibleItem, ScrollToIndex waits
        /// for DelayScroll, and a Custom layout rebuilds.
        /// </summary>
        private bool m_Recalculate;

        /// <summary>
        /// A ScrollToIndex made during a recalculation is stored with its target and time, and
        /// DelayScroll runs it once the layout is rebuilt.
        /// </summary>
        private bool m_IsScroll = false;
        private float m_ScrollTime = 0.0f;

        /// <summary>
        /// 自动控制Item的大小
        /// </summary>
        [SerializeField]
        private bool m_ControllChildSize = false;

        /// <summary>
        /// 数据数量
        /// </summary>
        [SerializeField]
        private int m_DataCount = 0;

        /// <summary>
        /// 布局方式
        /// </summary>
        [SerializeField]
        private ListLayout m_ListLayout = ListLayout.Vertical;

        private Vector2 m_ScrollPos = Vector2.zero;

        /// <summary>
        /// 单元格大小（自动控制Item的大小则不起效)
        /// </summary>
        [SerializeField]
        private Vector2 m_CellSize = new Vector2(100, 100);

        /// <summary>
        /// Item真实的大小
        /// </summary>
        private Vector2 m_ItemSize = Vector2.zero;

        private Vector3 m_ContentSize = Vector3.zero;

        /// <summary>
        /// 滚动区域偏移量
        /// </summary>
        private Vector2 m_ScrollOffset = Vector2.zero;

        /// <summary>
        /// 是否控制Item的锚点布局方式（居左上锚点)
        /// </summary>
        [SerializeField]
        private bool m_AnchorsAutoChange = true;

        /// <summary>
        /// 等待创建数
        /// </summary>
        [SerializeField]
        private int m_WaitCreateCount = 0;

        /// <summary>
        /// 整体等待创建数
        /// </summary>
        public static int GloablFrameCreateCount = 0;

        /// <summary>
        /// 是否缓存Item对象
        /// </summary>
        [SerializeField]
        private bool m_IsCacheItem = false;

        /// <summary>
        /// 是否使用deActive方式回收item（与m_IsCacheItem同时开启有效）
        /// </summary>
        [SerializeField]
        private bool m_RecycleDeActive = false;

        /// <summary>
        /// 列表项（已创建的）
        /// </summary>
        private Dictionary<int, ListItemRenderer> m_ListItems;

        /// <summary>
        /// 回收池
        /// </summary>
        private List<ListItemRenderer> m_RecyclePool;

        /// <summary>
        /// Scratch list: entries to recycle, or to remove from the queue, are collected here first,
        /// because a Dictionary cannot be changed while it is being enumerated.
        /// </summary>
        private List<ListItemRenderer> m_Temp;

        /// <summary>
        /// 等待创建
        /// </summary>
        private Dictionary<int, ListItemRenderer> m_WaitCreateList;

        /// <summary>
        /// 等待每帧更新
        /// </summary>
        private List<int> m_WaitFrameUpdateIndexList;

        /// <summary>
        /// Set in Initialize, either from the scroll rect or as this transform with its child named
        /// Content; when there is no such child, this transform serves as the content too.
        /// </summary>
        private RectTransform m_Viewport;

        private RectTransform m_Content;

        /// <summary>
        /// Custom layout only: the children of content found in Initialize, except names starting
        /// with Ignore and the template. Entry i is created under the i-th of them, or under
        /// content when i is past the end.
        /// </summary>
        private List<RectTransform> m_CustomParents;

        /// <summary>
        /// Custom layout only: when content has a LayoutGroup, each custom rebuild marks content
        /// for a layout rebuild so the group places the entries.
        /// </summary>
        private LayoutGroup m_ContentLayoutGroup;

        /// <summary>
        /// Ready-made objects that CreateItemGameObject takes from the front before it uses the
        /// cache pool or the template; a null at the front stops their use.
        /// </summary>
        [SerializeField] 
        public List<GameObject> preCreateItemGameObject;

        /// <summary>
        /// 列表项对应的预知
        /// </summary>
        [SerializeField]
        private GameObject m_Template;

        /// <summary>
        /// Asset name loaded by LoadTemplateAsset, which Initialize calls only when m_Template is
        /// empty; CreateItemGameObject also asks PreCreateCachePool for objects under this name.
        /// </summary>
        [SerializeField]
        private string m_TemplateAsset;

        [SerializeField]
        private bool m_IsBatch;

        public Vector2 itemSize
        {
            get { return m_ItemSize; }
        }

        public int waitCreateCount
        {
            get { return m_WaitCreateCount; }
            set { m_WaitCreateCount = value; }
        }

        public GameObject template
        {
            get { return m_Template; }
            set
            {
                if (m_Template == value)
                {
                    return;
                }
                // Existing and pooled entries were built from the old template, so their objects
                // are destroyed before the switch.
                ClearAll();
                m_Template = value;
                ForceRefresh();
            }
        }

        public string templateAsset
        {
            get { return m_TemplateAsset; }
            set
            {
                if(m_TemplateAsset == value)
                    return;
                m_TemplateAsset = value;
            }
        }

        public ListLayout layout
        {
            get { return m_ListLayout; }
            set
            {
                if (m_ListLayout != value)
                {
                    m_ListLayout = value;
                    ForceRefresh();
                }
            }
        }

        public float horizontalSpacing
        {
            get { return m_Spacing.x; }
            set
            {
                if (m_Spacing.x != value)
                {
                    m_Spacing.x = value;
                    ForceRefresh();
                }
            }
        }

        public float verticalSpacing
        {
            get { return m_Spacing.y; }
            set
            {
                if (m_Spacing.y != value)
                {
                    m_Spacing.y = value;
                    ForceRefresh();
                }
            }
        }

        public int dataCount
        {
            get
            {
                return m_DataCount;
            }
            set
            {
                // An equal count triggers no refresh; call ForceRefresh to redraw entries whose
                // data changed under the same count.
                if (m_DataCount != value)
                {
                    m_DataCount = value;
                    ForceRefresh();
                }
            }
        }

        public int GridConstraintCount
        {
            get { return m_GridConstraintCount; }
        }

        /// <summary>
        /// The live dictionary of on-screen entries by data index; it is null until the first entry
        /// is placed.
        /// </summary>
        public Dictionary<int, ListItemRenderer> listItems
        {
            get { return m_ListItems; }
        }

        public Vector2 scrollOffset
        {
            get { return m_ScrollOffset; }
        }

        public RectTransform content
        {
            get { return m_Content; }
        }

        public RectTransform viewRect
        {
            get { return m_Viewport; }
        }

        public Vector2 velocity
        {
            get
            {
                if (!m_ScrollRect)
                {
                    return Vector2.zero;
                }
                return m_ScrollRect.velocity;
            }
            set
            {
                if (m_ScrollRect)
                {
                    m_ScrollRect.velocity = value;
                }
            }
        }

        /// <summary>
        /// Scratch list shared by every XListView; UpdateCustomLayout fills it and reads it within
        /// one call.
        /// </summary>
        private static List<int> s_TempSortKeys = new List<int>();

        #region EventHandle
        [Serializable]
        public class ListEvent : UnityEvent<ListItemRenderer>
        {
        }

        public class ListEventLua : UnityEvent<int>
        {
        }
        
        [SerializeField]
        private ListEvent m_OnUpdateRenderer = new ListEvent();
        private ListEvent m_OnRecycleRenderer = new ListEvent();
        private ListEvent m_OnCreateRenderer = new ListEvent();
        
        /// <summary>
        /// Raised with 0 after a recalculation when nothing will be built over later frames, and
        /// again in each frame in which the creation queue becomes empty.
        /// </summary>
        private ListEventLua m_OnUpdatePost = new ListEventLua();

        private ListEventLua m_OnUpdateRendererLua = new ListEventLua();

        private ListEventLua m_OnRecycleRendererLua = new ListEventLua();

        /// <summary>
        /// Raised with the instance id of the last entry updated, when the deferred updates run out
        /// and no creation is queued.
        /// </summary>
        private ListEventLua m_OnDataUpdateComplete = new ListEventLua();

        public ListEvent onUpdateRenderer
        {
            get { return m_OnUpdateRenderer; }
        }

        public ListEventLua onUpdateRendererLua
        {
            get { return m_OnUpdateRendererLua; }
        }

        public ListEvent onRecycleRenderer
        {
            get { return m_OnRecycleRenderer; }
        }

        public ListEventLua onRecycleRendererLua
        {
            get { return m_OnRecycleRendererLua; }
        }

        public ListEvent onCreateRenderer
        {
            get { return m_OnCreateRenderer; }
        }

        public ListEventLua onUpdatePost
        {
            get { return m_OnUpdatePost; }
        }

        public ListEventLua onDataUpdateComplete
        {
            get { return m_OnDataUpdateComplete;}
        }

        #endregion

        #region 主逻辑


        void Awake()
        {
            if (m_Template != null && !string.IsNullOrEmpty(m_TemplateAsset))
            {
                Debug.LogWarningFormat("同时含有m_Template和m_TemplateAsset请检查你的预制体 {0}", m_TemplateAsset);
            }
            // The global count applies only to lists whose own count is 0.
            if (GloablFrameCreateCount > 0 && m_WaitCreateCount == 0)
            {
                m_WaitCreateCount = GloablFrameCreateCount;
            }
            if (m_Template != null)
            {
                // The template stays inactive and serves only as a source; copies of it start
                // inactive too, and SetData activates them.
                m_Template.SetActive(false);
                CalculateItemSize();
            }
        }

        public override void Start()
        {
            base.Start();
            Initialize();
        }

        private void Initialize()
        {
            if (m_ScrollRect == null)
                m_ScrollRect = GetComponent<XScrollRect>();

            if (m_ScrollRect)
            {
                m_Viewport = m_ScrollRect.viewport;
                m_Content = m_ScrollRect.content;

                // Every change of the scroll position reruns the visibility pass through
                // OnScrollValueChanged.
                m_ScrollRect.onValueChanged.AddListener(OnScrollValueChanged);
            }
            else
            {
                m_Viewport = GetComponent<RectTransform>();
                m_Content = m_Viewport.Find("Content") as RectTransform;
                if (m_Content == null)
                    m_Content = GetComponent<RectTransform>();
            }

            if (m_Content && !m_IsBatch)
            {
                m_Content.SetLayer(LayerMask.NameToLayer("UI"));
            }

            if (m_ListLayout == ListLayout.Custom && m_Content != null)
            {
                m_ContentLayoutGroup = m_Content.GetComponent<LayoutGroup>();
                if (m_Content.childCount > 0)
                {
                    m_CustomParents = new List<RectTransform>();
                    foreach (RectTransform t in m_Content)
                    {
                        if (!t.name.StartsWith("Ignore") && t.gameObject != m_Template)
                        {
                            m_CustomParents.Add(t);
                        }
                    }
                }
            }

            // With only an asset name, the template arrives later through LoadDone, and Update
            // does nothing until then.
            if (!string.IsNullOrEmpty(m_TemplateAsset) && !m_Template)
            {
                LoadTemplateAsset();
            }
        }

        private void UpdatePost()
        {
            // Listener errors are logged, so Update goes on.
            try
            {
                onUpdatePost.Invoke(0);
            }
            catch (Exception ex)
            {
                XLogger.ERROR(ex.ToString());
            }
        }

        public void Update()
        {
            // Without a template nothing runs, so a list whose template is still loading stays
            // empty.
            if (m_Template == null || customNotRecalculate)
                return;

            if (m_Recalculate)
            {
                RecalculateView();
                m_Recalculate = false;
                // With no data, or with no per-frame limit, nothing is built over later frames, so
                // the post event fires now; otherwise it waits for the creation queue to empty.
                if(m_DataCount ==0 || m_WaitCreateCount <=0)
                {
                    UpdatePost();    
                }
            }

            // Queued entries are built in the dictionary's enumeration order. For example, 10
            // queued entries with m_WaitCreateCount 3 are built over four frames (3, 3, 3, 1), and
            // onUpdatePost fires in the fourth.
            if (m_WaitCreateList != null && m_WaitCreateList.Count > 0)
            {
                if (m_Temp == null)
                {
                    m_Temp = new List<ListItemRenderer>();
                }
                int num = 0;
                // If m_WaitCreateCount is 0 or less, every pending entry is created in this frame.
                foreach (var kvp in m_WaitCreateList)
                {
                    m_Temp.Add(kvp.Value);
                    UpdateWiatCreateItem(kvp.Key, kvp.Value);
                    if (m_WaitCreateCount > 0 && ++num >= m_WaitCreateCount)
                        break;
                }
                if (m_Temp.Count > 0)
                {
                    foreach (var temp in m_Temp)
                    {
                        m_WaitCreateList.Remove(temp.index);
                    }
                    m_Temp.Clear();
                }
                if(m_WaitCreateList.Count ==0)
                {
                    UpdatePost();    
                }

            }

            // Runs the deferred update callbacks, oldest first, at most m_WaitCreateCount per
            // frame; an index whose entry was recycled meanwhile is dropped without counting
            // toward the limit.
            if (m_WaitFrameUpdateIndexList != null && m_WaitFrameUpdateIndexList.Count > 0)
            {
                int index = -1;
                int updateNum = 0;
                ListItemRenderer render = null;
                while (m_WaitFrameUpdateIndexList.Count > 0)
                {
                    index = m_WaitFrameUpdateIndexList[0];
                    m_WaitFrameUpdateIndexList.RemoveAt(0);
                    // An index still waiting for creation is built now so its update can run; with
                    // m_WaitCreateCount above zero, UpdateWiatCreateItem queues its update again
                    // at the end of this list.
                    if (!m_ListItems.ContainsKey(index) && m_WaitCreateList.ContainsKey(index))
                    {
                        UpdateWiatCreateItem(index, m_WaitCreateList[index]);
                        m_WaitCreateList.Remove(index);
                    }
                    if (m_ListItems.TryGetValue(index, out render))
                    {
                        ++updateNum;
                        InvokeUpdateEvent(render, true, false);
                        if (m_WaitFrameUpdateIndexList.Count == 0 && m_WaitCreateList.Count == 0)
                        {
                            m_OnDataUpdateComplete.Invoke(render.instanceID);
                        }
                    }
                    if (updateNum >= m_WaitCreateCount)
                        break;
                }
            }
           
        }

        protected virtual void OnScrollValueChanged(Vector2 normalizedPosition)
        {
            UpdateView();
        }

        /// <summary>
        /// m_ScrollOffset is the position of the content's top-left corner relative to the
        /// viewport's, with y growing downward like the item offsets. Content scrolled up by 200
        /// (anchoredPosition.y 200) gives y = -200, so an entry at 250 shows 50 below the viewport
        /// top.
        /// </summary>
        private void UpdateOffset()
        {
            m_ScrollOffset.Set(content.anchoredPosition.x, -content.anchoredPosition.y);
        }

        private void UpdateView()
        {
            if (m_Template == null)
                return;
            if (LockContentPos())
            {
                return;
            }
            UpdateOffset();
            UpdateItems();
        }


        /// <summary>
        /// For Unrestricted scroll rects only, this keeps the content from moving more than half a
        /// viewport past either end. With a 600-high viewport and 2000-high content, y is clamped
        /// into [-300, 1700]; when it clamps it returns true, and UpdateView skips this pass.
        /// </summary>
        private bool LockContentPos()
        {
            if (xScrollRect.movementType != ScrollRect.MovementType.Unrestricted)
            {
                return false;
            }
            float offY = m_Viewport.rect.size.y / 2;
            if (content.anchoredPosition.y >= content.rect.size.y - offY)
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, content.rect.size.y - offY);
                return true;
            }

            if (content.anchoredPosition.y <= -offY)
            {
                content.anchoredPosition = new Vector2(content.anchoredPosition.x, -offY);
             
                return true;
            }
            return false;
        }

        protected void UpdateItems()
        {
            // During a recalculation with no data the passes still run, so leftover entries get
            // recycled.
            if (m_DataCount < 1 && !m_Recalculate)
            {
                return;
            }
            if (m_ListLayout == ListLayout.Grid)
            {
                UpdateHorizontalAndVertical();
            }
            else if (m_ListLayout == ListLayout.Horizontal)
            {
                UpdateHorizontalOrVertical(0);
            }
            else if (m_ListLayout == ListLayout.Vertical)
            {
                UpdateHorizontalOrVertical(1);
            }
            else if (m_ListLayout == ListLayout.Custom)
            {
                // Custom entries do not move with the scroll offset, so they are rebuilt only on a
                // recalculation.
                if (!m_Recalculate)
                    return;
                UpdateCustomLayout();
                if (m_ContentLayoutGroup != null)
                {
                    LayoutRebuilder.MarkLayoutForRebuild(m_Content);
                }
            }
        }

        protected void UpdateHorizontalAndVertical()
        {
            int itemOffsetIndex = 0;
            Vector2 offsetTemp = Vector2.zero;
            Vector2 viewContentSize = Vector2.zero;
            Vector3 viewportSize = viewRect.rect.size;

            // view[0] is the axis along which rows advance and view[1] the axis across a row; for
            // ColumnCount these are y and x.
            var view = GetGridAxis();
            int constraintIndex = (int)view[0];
            int lineIndex = (int)view[1];

            Vector2 rowRange = GetVisibleIndexRange(0);
            Vector2 lineRange = GetVisibleIndexRange(1);
            // GetGridLineCount gives exactly m_GridConstraintCount entries per line whenever there
            // is data, so the column loop always runs to the last column, and the bounds test
            // below skips columns out of view.
            lineRange[1] = Mathf.Max(m_GridConstraintCount - 1, lineRange[1]);

            if (!m_IsCacheItem && listItems != null)
            {
                foreach (var kvp in listItems)
                {
                    // Row and column of an existing entry from its index, where lineRange[1] + 1
                    // is the number of entries per row: with 3 per row, index 7 is row 2, column
                    // 1.
                    var normal = Mathf.FloorToInt(kvp.Value.index / (lineRange[1] + 1));
                    var transverse = kvp.Value.index % ((int)lineRange[1] + 1);
                    viewContentSize[constraintIndex] = normal * m_ItemSize[constraintIndex] +
                                                       normal * m_Spacing[constraintIndex];
                    viewContentSize[lineIndex] = transverse * m_ItemSize[lineIndex] +
                                                 transverse * m_Spacing[lineIndex];
                    offsetTemp[constraintIndex] = m_ScrollOffset[constraintIndex] + viewContentSize[constraintIndex];
                    offsetTemp[lineIndex] = m_ScrollOffset[lineIndex] + viewContentSize[lineIndex];

                    // Entries past a shrunk dataCount are recycled even when they lie in view.
                    var limitVal = kvp.Value.index >= dataCount;
                    // An entry is out of view only when its rectangle lies wholly left of, right
                    // of, above or below the viewport; partly visible entries stay.
                    if (offsetTemp.x + m_ItemSize.x < 0 || offsetTemp.x > viewportSize.x ||
                        offsetTemp.y + m_ItemSize.y < 0 || offsetTemp.y > viewportSize.y || limitVal)
                    {
                        if (m_Temp == null)
                        {
                            m_Temp = new List<ListItemRenderer>();
                        }
                        m_Temp.Add(kvp.Value);
                    }
                }
                if (m_Temp != null && m_Temp.Count > 0)
                {
                    foreach (var temp in m_Temp)
                    {
                        Recycle(temp.index);
                    }
                    m_Temp.Clear();
                }
            }
            if (m_DataCount < 1)
                return;

            int idx = 0;
            for (int row = (int)rowRange[0]; row <= rowRange[1]; ++row)
            {
                for (int col = (int)lineRange[0]; col <= lineRange[1]; ++col)
                {
                    // Indices grow with each step, so the first one past dataCount ends the pass.
                    // With 3 per row, 100x100 items and spacing 10, index 4 is row 1, column 1,
                    // placed at (110, 110) in content coordinates.
                    idx = row * m_GridConstraintCount + col;
                    if (idx >= dataCount)
                        return;
                    viewContentSize[constraintIndex] = row * m_ItemSize[constraintIndex] + row * m_Spacing[constraintIndex];
                    viewContentSize[lineIndex] = col * m_ItemSize[lineIndex] + col * m_Spacing[lineIndex];
                    offsetTemp = m_ScrollOffset + viewContentSize;
                    if (offsetTemp.x + m_ItemSize.x < 0 || offsetTemp.x > viewportSize.x ||
                        offsetTemp.y + m_ItemSize.y < 0 || offsetTemp.y > viewportSize.y)
                    {
                        continue;
                    }
                    UpdateVisibleItem(idx, itemOffsetIndex++, viewContentSize);
                }
            }
        }


        protected void UpdateHorizontalOrVertical(int axis)
        {
            int itemOffsetIndex = 0;
            float normalPos = 0.0f;
            Vector2 offset = Vector2.zero;
            Vector3 viewSize = viewRect.rect.size;
            if (!m_IsCacheItem && listItems != null)
            {
                foreach (var kvp in listItems)
                {
                    // axis is 0 for a horizontal list and 1 for a vertical one. Each entry starts
                    // at index × (size + spacing) in content, and adding m_ScrollOffset gives its
                    // start in the viewport.
                    normalPos = kvp.Value.index * m_ItemSize[axis] + kvp.Value.index * m_Spacing[axis];
                    offset[axis] = m_ScrollOffset[axis] + normalPos;

                    if (offset[axis] + m_ItemSize[axis] < 0 || offset[axis] > viewSize[axis] ||
                        kvp.Value.index >= dataCount)
                    {
                        if (m_Temp == null)
                        {
                            m_Temp = new List<ListItemRenderer>();
                        }
                        m_Temp.Add(kvp.Value);
                    }
                }
                if (m_Temp != null && m_Temp.Count > 0)
                {
                    foreach (var temp in m_Temp)
                    {
                        Recycle(temp.index);
                    }
                    m_Temp.Clear();
                }
            }
            if (m_DataCount < 1)
                return;
            // With height 100, spacing 10, scroll offset -250 and a 300 viewport, the range is 2
            // to 5; index 2 starts at 220, which is -30 in view, so its lower 70 still shows.
            Vector2 visibleRange = GetVisibleIndexRange(axis);
            normalPos = visibleRange[0] * m_ItemSize[axis] + visibleRange[0] * m_Spacing[axis];
            for (int i = (int)visibleRange[0]; i <= visibleRange[1]; ++i)
            {
                offset[axis] = m_ScrollOffset[axis] + normalPos;
                if (offset[axis] + m_ItemSize[axis] < 0 || offset[axis] > viewSize[axis])
                {
                    normalPos += m_ItemSize[axis] + m_Spacing[axis];
                    continue;
                }
                // The entry is placed by its content position; the scroll offset only decided
                // whether it is visible.
                offset[axis] = normalPos;
                UpdateVisibleItem(i, itemOffsetIndex++, offset);
                normalPos += m_ItemSize[axis] + m_Spacing[axis];
            }
        }

        protected void UpdateCustomLayout()
        {
            int customID = 0;
            if (listItems != null)
            {
                if (!customNotRecalculate)
                {
                    // Existing entries are recycled in ascending index order and
                    // CreateItemRenderer takes from the front of the pool, so with a pool that was
                    // empty beforehand, entry i gets back the object that showed index i.
                    s_TempSortKeys.Clear();
                    s_TempSortKeys.AddRange(listItems.Keys);
                    s_TempSortKeys.Sort();
                    foreach (var index in s_TempSortKeys)
                    {
                        Recycle(index);
                    }
                }
                else
                {
                    customID = listItems.Count;
                }
            }
            if (m_DataCount < 1)
                return;
            Vector2 offset = Vector2.zero;

            for (int i = (!customNotRecalculate ? 0 : customID); i < m_DataCount; ++i)
            {
                // Custom entries all get offset zero; their place comes from their parent, the
                // layout group or the local position restored from the pool.
                ListItemRenderer renderer = UpdateVisibleItem(i, i, offset);
                // A renderer still queued for creation has no transform yet, so only pooled
                // entries are moved to the end of their parent's children here, following index
                // order.
                if (renderer != null && renderer.transform != null)
                    renderer.transform.SetAsLastSibling();
            }

            // When customNotRecalculate was set, m_Recalculate and the flag itself are both
            // cleared, so the next recalculation rebuilds fully; otherwise both keep their values.
            m_Recalculate = !customNotRecalculate && m_Recalculate;
            customNotRecalculate = customNotRecalculate ? !customNotRecalculate : customNotRecalculate;
        }

        /*
		*得到数据索引的显示范围
		*/
        private Vector2 GetVisibleIndexRange(int axis)
        {
            Vector2 visibleRange = new Vector2();
            if (m_ListLayout != ListLayout.Grid)
            {
                // The first index is the number of whole steps of size plus spacing that the
                // content has scrolled past. The last is the first plus the steps that fit in the
                // viewport, rounded up. Both are clamped into 0 to dataCount - 1.
                visibleRange[0] = Mathf.Clamp(
                    Mathf.FloorToInt(Mathf.FloorToInt(-m_ScrollOffset[axis] / (m_ItemSize[axis] + m_Spacing[axis]))), 0,
                    Mathf.Max(0, m_DataCount - 1));
                visibleRange[1] = Mathf.Clamp(
                    visibleRange[0] +
                    Mathf.CeilToInt(viewRect.rect.size[axis] / (m_ItemSize[axis] + m_Spacing[axis])), 0,
                    Mathf.Max(0, m_DataCount - 1));
            }
            else
            {
                // In Grid, axis 0 asks for the row range along the rows' axis and axis 1 for the
                // column range across it, each clamped to its line count.
                Vector2 axisSelect = GetGridAxis();
                Vector2 lineCount = GetGridLineCount();
                var normalDirection = (int)axisSelect[axis];
                int normalCount = (int)lineCount[axis];
                visibleRange[0] = Mathf.Clamp(
                    Mathf.FloorToInt(Mathf.FloorToInt(-m_ScrollOffset[normalDirection] / (m_ItemSize[normalDirection] + m_Spacing[normalDirection]))), 0,
                    Mathf.Max(0, normalCount - 1));
                visibleRange[1] = Mathf.Clamp(
                    visibleRange[0] + Mathf.CeilToInt(viewRect.rect.size[normalDirection] / (m_ItemSize[normalDirection] + m_Spacing[normalDirection])), 0,
                    Mathf.Max(0, normalCount - 1));
            }
            return visibleRange;
        }

        protected ListItemRenderer UpdateVisibleItem(int index, int order, Vector2 offset)
        {
            if (m_ListItems == null)
            {
                m_ListItems = new Dictionary<int, ListItemRenderer>();
            }

            ListItemRenderer renderer;

            // A missing index is created or queued. An existing entry is touched only during a
            // recalculation, so plain scrolling leaves visible entries alone. The result is null
            // for an index already queued, and an objectless renderer for one just queued.
            if (!listItems.TryGetValue(index, out renderer))
            {
                CreateItemRenderer(index, offset, out renderer);
            }
            else if (m_Recalculate)
            {
                UpdateItemPosition(index, offset, renderer);

                InvokeUpdateEvent(renderer, true, true);
            }

            return renderer;
        }

        protected void Recycle(int idx)
        {
            if (listItems == null)
                return;

            ListItemRenderer renderer;

            if (listItems.TryGetValue(idx, out renderer))
            {
                // The local position is kept so that a Custom layout can put the object back where
                // it was when it is reused.
                renderer.recyclePos = renderer.transform.localPosition;

                if (m_RecyclePool == null)
                {
                    m_RecyclePool = new List<ListItemRenderer>();
                }
                m_RecyclePool.Add(renderer);
                listItems.Remove(idx);
                // Recycle events fire after the entry leaves listItems and before its object is
                // hidden.
                m_OnRecycleRenderer.Invoke(renderer);
                m_OnRecycleRendererLua.Invoke(renderer.instanceID);
                // A recycled object is either deactivated or parked at (-9999, -9999) while still
                // active; UpdateItemPosition activates it again when it is reused.
                if (m_RecycleDeActive)
                {
                    renderer.gameObject.SetActive(false);
                }
                else
                {
                    renderer.transform.localPosition = new Vector3(-9999f, -9999f, 0);
                }
            }
        }

        /// <summary>
        /// Only on-screen entries are found; a recycled, queued or unknown index gives null.
        /// </summary>
        public virtual ListItemRenderer GetItemRenderer(int index)
        {
            ListItemRenderer renderer;
            listItems.TryGetValue(index, out renderer);
            return renderer;
        }

        protected RectTransform GetCreateItemParent(int index)
        {
            if (m_ListLayout == ListLayout.Custom)
            {
                return m_CustomParents == null || (index < 0 || index >= m_CustomParents.Count) ? content : m_CustomParents[index];
            }
            return content;
        }

        protected void CreateItemRenderer(int index, Vector2 offset, out ListItemRenderer render)
        {
            render = null;

            // A pooled renderer is reused at once, oldest first: SetData rebinds it to the new
            // index and activates its object, and its update event fires or is deferred. Any
            // queued creation for the same index is dropped.
            if (m_RecyclePool != null && m_RecyclePool.Count > 0)
            {
                render = m_RecyclePool[0];
                m_RecyclePool.RemoveAt(0);
                render.SetData(index, render.gameObject);
                if (m_ListLayout == ListLayout.Custom)
                {
                    var parent = GetCreateItemParent(index);
                    render.transform.SetParent(parent);
                }
                OnItemRendererCreate(index, offset, render);
                if (m_ListLayout == ListLayout.Custom)
                {
                    // OnItemRendererCreate has just set the position to zero; Custom entries go
                    // back to where they were when they were recycled.
                    render.transform.localPosition = render.recyclePos;
                }
                InvokeUpdateEvent(render, true, true);

                if (m_WaitCreateList.ContainsKey(index))
                {
                    m_WaitCreateList.Remove(index);
                }
            }
            else
            {
                // Without a pooled renderer, a placeholder holding the content offset is queued,
                // and Update builds its object later. An index that is already queued keeps its
                // first placeholder and offset.
                if (m_WaitCreateList == null)
                    m_WaitCreateList = new Dictionary<int, ListItemRenderer>();
                if (!m_WaitCreateList.ContainsKey(index))
                {
                    render = new ListItemRenderer();
                    render.offset = offset;
                    m_WaitCreateList.Add(index, render);
                }
            }
        }

        private void OnItemRendererCreate(int index, Vector2 offset, ListItemRenderer render)
        {
            listItems[render.index] = render;
            RectTransform tf = render.transform;
            if (m_ListLayout != ListLayout.Custom && m_AnchorsAutoChange)
            {
                
                // Anchors and pivot go to the top-left corner, so the anchoredPosition (x, -y)
                // from UpdateItemPosition is the entry's corner measured from the content's
                // top-left.
                tf.anchorMax = tf.anchorMin = tf.pivot = new Vector2(0, 1);
                tf.anchoredPosition = Vector2.zero;
            }
            // Stretches the entry across the list: to the full viewport width in Vertical, the
            // full height in Horizontal, and m_CellSize otherwise. When m_AnchorsAutoChange is
            // also set, UpdateItemPosition then sets the size to m_ItemSize.
            if (m_ControllChildSize)
            {
                if (m_ListLayout == ListLayout.Vertical)
                {
                    tf.sizeDelta = new Vector2(viewRect.rect.size.x, tf.sizeDelta.y);
                }
                else if (m_ListLayout == ListLayout.Horizontal)
                {
                    tf.sizeDelta = new Vector2(tf.sizeDelta.x, viewRect.rect.size.y);
                }
                else
                {
                    tf.sizeDelta = m_CellSize;
                }
            }
            UpdateItemPosition(index, offset, render);
        }

        protected void UpdateWiatCreateItem(int index, ListItemRenderer render)
        {
            // Builds the object for a queued placeholder and places it at the offset stored when
            // it was queued. It then fires the create event, logging any error, and the update
            // event, which is deferred again when m_WaitCreateCount is above zero.
            var itemGameObject = CreateItemGameObject(m_Template, GetCreateItemParent(index));
            render.SetData(index,itemGameObject);
            OnItemRendererCreate(index, render.offset, render);
            try
            {
                m_OnCreateRenderer.Invoke(render);
            }
            catch (Exception ex)
            {
                XLogger.ERROR(ex);
            }
            InvokeUpdateEvent(render, true, true);
        }
        
        
        protected GameObject CreateItemGameObject(GameObject rawGameObject,Transform parent)
        {
            GameObject itemGameObject = null;
            // Sources in order: the front of preCreateItemGameObject, then an object from
            // PreCreateCachePool under m_TemplateAsset, then a copy of the template. Outside play
            // mode only the first source is tried, so the result can be null.
            if (preCreateItemGameObject != null && preCreateItemGameObject.Count > 0 && preCreateItemGameObject[0] != null)
            {
                itemGameObject = preCreateItemGameObject[0];
                preCreateItemGameObject.RemoveAt(0);
                if (parent != content)
                {
                    itemGameObject.transform.SetParent(content);
                }
            }
            else if(Application.isPlaying)
            {
                if (!string.IsNullOrEmpty(m_TemplateAsset))
                    itemGameObject = PreCreateCachePool.TryGetGameObject(m_TemplateAsset);
                if (itemGameObject)
                {
                    itemGameObject.transform.SetParentOEx(parent);
                }
                else
                {
                    itemGameObject = Instantiate(rawGameObject, parent, false);
                }
            }
            
            return itemGameObject;
        }

        private void InvokeUpdateEvent(ListItemRenderer render, bool isLuaUpdate = false, bool addWait = true)
        {
            // With a per-frame limit the update is deferred by data index, once per index.
            // Otherwise the C# event fires now, and with isLuaUpdate the Lua event fires too with
            // the instance id. Listener errors are logged, not thrown.
            if (m_WaitCreateCount > 0 & addWait)
            {
                if (m_WaitFrameUpdateIndexList == null)
                    m_WaitFrameUpdateIndexList = new List<int>();
                if (!m_WaitFrameUpdateIndexList.Contains(render.index))
                {
                    m_WaitFrameUpdateIndexList.Add(render.index);
                }
                
            }
            else
            {
                try
                {
                    m_OnUpdateRenderer.Invoke(render);
                    if (isLuaUpdate)
                        m_OnUpdateRendererLua.Invoke(render.instanceID);
                }

                catch (Exception ex)
                {
                    XLogger.ERROR(ex);
                }
            }

        }

        protected void UpdateItemPosition(int index, Vector2 offset, ListItemRenderer render)
        {
            // Offsets grow right and down while UI y grows up, so y is negated: offset (110, 220)
            // gives anchoredPosition (110, -220).
            render.transform.anchoredPosition = new Vector2(offset.x, -offset.y);

            if (m_ItemSize != render.transform.sizeDelta && m_AnchorsAutoChange)
            {
                render.transform.sizeDelta = m_ItemSize;
            }
            if (!render.gameObject.activeSelf)
            {
                render.gameObject.SetActive(true);
            }
        }

        private void CalculateContentSize()
        {
            // Custom content, or content whose entries keep their own anchors, is left as it is;
            // with no data the previous size stays as well.
            if (m_ListLayout == ListLayout.Custom || !m_AnchorsAutoChange)
            {
                return;
            }

            if (m_DataCount == 0)
            {
                return;
            }

            if (m_ListLayout == ListLayout.Horizontal)
            {
                // n entries take n sizes and n - 1 gaps: 10 entries 100 wide with spacing 10 need
                // 1090.
                m_ContentSize.x = m_DataCount * m_ItemSize.x + (Mathf.Max(0, m_DataCount - 1)) * m_Spacing.x;
                m_ContentSize.y = m_Viewport.rect.size.y;
            }

            if (m_ListLayout == ListLayout.Vertical)
            {
                m_ContentSize.x = m_Viewport.rect.size.x;
                m_ContentSize.y = m_DataCount * m_ItemSize.y + (Mathf.Max(0, m_DataCount - 1)) * m_Spacing.y;
            }

            if (m_ListLayout == ListLayout.Grid)
            {
                Vector2 lineCount = GetGridLineCount();
                Vector2 axisSelect = GetGridAxis();
                // With ColumnCount 3 and 10 entries of 100x100 at spacing 10, there are 4 rows of
                // 3, so the content is 320 wide and 430 high.
                m_ContentSize[(int)axisSelect[0]] = m_ItemSize[(int)axisSelect[0]] * lineCount[0] + (Mathf.Max(0, lineCount[0] - 1)) * m_Spacing[(int)axisSelect[0]];
                m_ContentSize[(int)axisSelect[1]] = m_ItemSize[(int)axisSelect[1]] * lineCount[1] + (Mathf.Max(0, lineCount[1] - 1)) * m_Spacing[(int)axisSelect[1]];
            }
            if (m_ListLayout != ListLayout.Custom && m_AnchorsAutoChange)
            {
                content.anchorMax = content.anchorMin = content.pivot = new Vector2(0, 1);
            }
            // The scroll position is kept while m_Recalculate is set, as it is when Update runs
            // RecalculateView; otherwise the content goes back to the origin.
            content.anchoredPosition = m_Recalculate ? content.anchoredPosition : Vector2.zero;
            content.sizeDelta = m_ContentSize;
        }

        /// <summary>
        /// 返回构造类型对应的坐标轴（GridConstraint.ColumnCount=1, GridConstraint.RowCount=0)
        /// </summary>
        /// <returns></returns>
        protected Vector2 GetGridAxis()
        {
            // Axes are 0 for x and 1 for y, returned as (the axis rows advance along, the axis
            // across a row).
            int conAxis = m_GridConstraint == GridConstraint.ColumnCount ? 1 : 0;
            int lineAxis = conAxis == 0 ? 1 : 0;
            return new Vector2(conAxis, lineAxis);
        }

        /// <summary>
        /// X为RowCount的数量，Y为ColumnCount数量
        /// </summary>
        /// <returns></returns>
        protected Vector2 GetGridLineCount()
        {
            // Line count first, then entries per line, never fewer than m_GridConstraintCount: 2
            // entries with a constraint of 3 give 1 line of 3.
            int rowNum = Mathf.CeilToInt(m_DataCount / (float)m_GridConstraintCount);
            int colNum = Mathf.Max(m_GridConstraintCount, Mathf.CeilToInt(m_DataCount / (float)rowNum));
            return new Vector2(rowNum, colNum);
        }

        protected void CalculateItemSize()
        {
            if (m_Template != null)
            {
                Vector2 size = m_Template.GetComponent<RectTransform>().rect.size;
                // A non-positive template dimension keeps the previous size, which starts at zero.
                m_ItemSize.Set(size.x > 0 ? size.x : m_ItemSize.x, size.y > 0 ? size.y : m_ItemSize.y);
            }
        }

        /// <summary>
        /// 返回索引对应Item的滚动位置（索引从0开始）
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Vector2 GetItemPositionByIndex(int index)
        {
            Vector2 pos = Vector2.zero;
            if (index >= 0 && index < m_DataCount)
            {
                // The result is the content anchoredPosition that brings the entry to the
                // viewport's start: negative x for a horizontal list, positive y for a vertical
                // one. An index outside the data gives zero.
                if (m_ListLayout == ListLayout.Horizontal || m_ListLayout == ListLayout.Vertical)
                {
                    pos.x = m_ListLayout == ListLayout.Horizontal ? -(index * m_ItemSize.x + index * m_Spacing.x) : 0;
                    pos.y = m_ListLayout == ListLayout.Horizontal ? 0 : index * m_ItemSize.y + index * m_Spacing.y;
                }
                else if (m_ListLayout == ListLayout.Custom)
                {
                    // Custom entries are looked up among the on-screen entries, so an index
                    // without one gives zero.
                    ListItemRenderer renderer;
                    if (m_ListItems != null && m_ListItems.TryGetValue(index, out renderer))
                    {
                        pos = renderer.transform.localPosition;
                        pos.x *= -1;
                        pos.x += renderer.transform.rect.size.x * 0.5f;
                        pos.y += renderer.transform.rect.size.y * 0.5f;
                    }
                }
                else
                {

                    Vector2 lineCount = GetGridLineCount();
                    Vector2 axisSelect = GetGridAxis();
                    var normalDirection = (int)axisSelect[0];
                    var transverse = (int)axisSelect[1];
                    int normalCount = (int)lineCount[normalDirection];
                    int transverseCount = (int)lineCount[transverse];
                    if (m_GridConstraint == GridConstraint.ColumnCount)
                    {
                        // index / normalCount is integer division, so the row is rounded down
                        // before CeilToInt: with 3 columns, index 7 lies in row 2.
                        int colIndex = Mathf.CeilToInt(index / normalCount);
                        pos.y = colIndex * m_ItemSize.y + colIndex * m_Spacing.y;
                    }
                    else if (m_GridConstraint == GridConstraint.RowCount)
                    {
                        int rowIndex = Mathf.CeilToInt(index / transverseCount);
                        pos.x = rowIndex * m_ItemSize.x + rowIndex * m_Spacing.x;
                        pos.x = -pos.x;
                    }
                }
            }

            return pos;
        }

        public void ScrollToIndex(int index, float smoothTime = 0.1f, bool center = false, float offsetX = 0, float offsetY = 0)
        {
            if (!m_ScrollRect)
            {
                return;
            }
            Vector2 pos = GetItemPositionByIndex(index);
            if (center && m_Viewport != null)
            {
                float hCenter = (m_ListLayout == ListLayout.Horizontal || m_ListLayout == ListLayout.Grid) ? 1 : 0;
                float vCenter = (m_ListLayout == ListLayout.Vertical || m_ListLayout == ListLayout.Grid) ? 1 : 0;
                Vector2 maxCenter = new Vector2(hCenter, vCenter);
                if (m_ListLayout == ListLayout.Custom)
                {
                    maxCenter.Set(1, 1);
                }
                // Centering moves the target back by half the viewport less half an item. For a
                // vertical list with a 600 viewport, 100-high items and spacing 10, index 5 turns
                // y = 550 into 300.
                pos.x += maxCenter.x * (m_Viewport.rect.size.x * 0.5f - m_ItemSize.x * 0.5f);
                pos.y -= maxCenter.y * (m_Viewport.rect.size.y * 0.5f - m_ItemSize.y * 0.5f);
            }
            pos.x += offsetX;
            pos.y += offsetY;
            m_ScrollPos = pos;
            m_ScrollTime = smoothTime;
            // During a recalculation the layout is about to change, so the scroll is stored and
            // DelayScroll runs it after RecalculateView; otherwise it runs now and any stored
            // scroll is dropped.
            if (!m_Recalculate)
            {
                m_ScrollRect.ScrollToPosition(pos, smoothTime);
            }
            m_IsScroll = m_Recalculate;
        }
        private void DelayScroll()
        {
            if (m_IsScroll)
            {
                m_ScrollRect.ScrollToPosition(m_ScrollPos, m_ScrollTime);
                m_IsScroll = false;
            }
        }

        public void ScrollToVisible(int index, float smoothTime = 0.0f)
        {
            Vector2 anchoredPos = m_ScrollRect.content.anchoredPosition;
            float scrollValue = Math.Abs(m_ListLayout == ListLayout.Horizontal ? anchoredPos.x : anchoredPos.y);
            float viewLength = m_ListLayout == ListLayout.Horizontal ? m_Viewport.rect.width : m_Viewport.rect.height;
            float itemSize = m_ListLayout == ListLayout.Horizontal ? m_ItemSize.x : m_ItemSize.y;
            float scrollTreeValue = itemSize * index + (m_ListLayout == ListLayout.Horizontal ? horizontalSpacing : verticalSpacing) * index;
            float dis = scrollTreeValue - scrollValue;

            float scorllChange = 0.0f;
            // Scrolls as little as needed along the list axis, which is vertical unless the layout
            // is Horizontal. An entry starting before the view, or less than one item length into
            // it, is aligned to the view start. An entry ending past the view end is aligned to
            // that end, and this case wins. With a 300 view, 100 items, no spacing and the content
            // scrolled to 250, index 1 gives y 100 and index 5 gives y 300.
            if (dis < 0 || (dis > 0 && dis < itemSize))
            {
                scorllChange = dis;
            }
            if (scrollTreeValue + itemSize > scrollValue + viewLength)
            {
                scorllChange = scrollTreeValue + itemSize - (scrollValue + viewLength);
            }
            if (scorllChange != 0)
            {
                Vector2 pos = Vector2.zero;
                pos.x = m_ListLayout == ListLayout.Horizontal ? anchoredPos.x - scorllChange : anchoredPos.x;
                pos.y = m_ListLayout == ListLayout.Horizontal ? anchoredPos.y : anchoredPos.y + scorllChange;
                m_ScrollRect.ScrollToPosition(pos, smoothTime);
            }
        }

        public void StopScrollTween()
        {
            if (!m_ScrollRect)
            {
                return;
            }
            m_ScrollRect.StopMovement();
        }

        protected void RecalculateView()
        {
            // Order matters: the content size needs the item size, the visibility pass needs the
            // new content, and a stored scroll must target the rebuilt layout.
            CalculateItemSize();
            CalculateContentSize();
            UpdateView();
            DelayScroll();
        }

        #endregion

        #region 预加载

        public void LoadTemplateAsset()
        {
            if (string.IsNullOrEmpty(m_TemplateAsset))
                return;
            loader = AssetManagement.AssetUtility.LoadAsset<GameObject>(m_TemplateAsset);
            loader.onComplete += LoadDone;
        }
        AssetManagement.AssetInternalLoader loader;
        void LoadDone(AssetManagement.AssetInternalLoader load)
        {
            // On success the template is the loaded prefab itself, and entries are copies of it;
            // on error the old template stays. The list is refreshed either way.
            if (string.IsNullOrEmpty(loader.Error))
            {
                m_Template = loader.GetRawObject<GameObject>();
            }
            CalculateItemSize();
            ForceRefresh();
        }
        #endregion

        #region 立即刷新功能

        public void ForceRefresh()
        {
            // Several calls before the next Update cost only one recalculation.
            if (!m_Recalculate)
                m_Recalculate = true;
        }

        #endregion

        public void ClearAll()
        {
            // Destroys the objects of on-screen and pooled entries; queued creations and deferred
            // updates stay in their lists.
            if (m_RecyclePool != null)
            {
                foreach (var temp in m_RecyclePool)
                {
                    temp.Destroy();
                }
                m_RecyclePool.Clear();
            }
            if (listItems != null)
            {
                foreach (var kvp in listItems)
                {
                    kvp.Value.Destroy();
                }
                listItems.Clear();
            }
        }

        public override void ClearEvent()
        {
            base.ClearEvent();
            // The events are set to null, not only emptied; OnDestroy calls this last, after the
            // entries are destroyed.
            if (m_OnCreateRenderer != null)
            {
                m_OnCreateRenderer.RemoveAllListeners();
                m_OnCreateRenderer = null;
            }
            if (m_OnRecycleRenderer != null)
            {
                m_OnRecycleRenderer.RemoveAllListeners();
                m_OnRecycleRenderer = null;
            }
            if (m_OnRecycleRendererLua != null)
            {
                m_OnRecycleRendererLua.RemoveAllListeners();
                m_OnRecycleRendererLua = null;
            }
            if (m_OnUpdateRenderer != null)
            {
                m_OnUpdateRenderer.RemoveAllListeners();
                m_OnUpdateRenderer = null;
            }
            if (m_OnUpdateRendererLua != null)
            {
                m_OnUpdateRendererLua.RemoveAllListeners();
                m_OnUpdateRendererLua = null;
            }
            if (this.m_OnUpdatePost != null)
            {
                m_OnUpdatePost.RemoveAllListeners();
                m_OnUpdatePost = null;
            }

            if (m_OnDestroy != null)
            {
                m_OnDestroy.RemoveAllListeners();
                m_OnDestroy = null;
            }
        }
        /// <summary>
        /// One entry: its data index, its object and RectTransform, and the object's instance id,
        /// which the Lua events carry. While queued it holds only offset; SetData binds it, or
        /// rebinds it, to an index and activates the object.
        /// </summary>
        public class ListItemRenderer
        {
            private int m_Index;
            private int m_InstanceID;
            private GameObject m_GameObject;
            private RectTransform m_Transform;

            public int index
            {
                get { return m_Index; }
            }

            public int instanceID
            {
                get { return m_InstanceID; }
            }

            public GameObject gameObject
            {
                get { return m_GameObject; }
            }

            public RectTransform transform
            {
                get
                {
                    return m_Transform;
                }
            }

            public Vector2 offset { get; set; }
            public Vector3 recyclePos { get; set; }
            public void SetData(int index, GameObject gameObject)
            {
                m_Index = index;
                m_GameObject = gameObject;
                m_GameObject.SetActive(true);
                m_Transform = gameObject.GetComponent<RectTransform>();
                m_InstanceID = gameObject.GetInstanceID();
            }

            public void Destroy()
            {
                UnityEngine.Object.Destroy(m_GameObject);
            }
        }

        /// <summary>
        /// Horizontal and Vertical scroll along one axis and Grid follows m_GridConstraint; Custom
        /// creates every entry at once under m_CustomParents or content.
        /// </summary>
        public enum ListLayout
        {
            Horizontal = 0,
            Vertical = 1,
            Grid = 2,
            Custom,
        }

        public enum GridConstraint
        {
            ColumnCount = 0,
            RowCount = 1,
        }

        /// <summary>
        /// Gap between entries on each axis, used by the position, visibility and content-size
        /// calculations.
        /// </summary>
        [SerializeField] private Vector2 m_Spacing = Vector2.zero;

        public override void OnDestroy()
        {
            if (loader != null)
            {
                loader.onComplete -= LoadDone;
                loader = null;
            }
            // Only a template held by the asset cache, such as one loaded from m_TemplateAsset, is
            // released through the asset system; a scene template is left in place.
            if (m_Template != null)
            {
                if (AssetManagement.AssetCache.ContainsRawObject(m_Template))
                {
                    AssetManagement.AssetUtility.DestroyAsset(m_Template);
                    m_Template = null;
                    m_TemplateAsset = null;
                }
            }
            base.OnDestroy();
            ClearAll();
            ClearEvent();
        }
        
    }
}
