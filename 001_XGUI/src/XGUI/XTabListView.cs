/*
 * Lays out a vertical column of tab items cloned from a template. When one tab expands, the tabs
 * below it tween downward to open a gap, and a separate child list view is shown there. Callers
 * set totalCount and call ForceRefresh; the next Update creates any missing items and reports each
 * through the create and Lua update events. OpenExpanded and CloseExpanded then rely on the three
 * position lists built alongside the items. The first open tween to finish places the child list
 * and raises onRefresh.
 */
namespace XGUI
{
    using System.Collections.Generic;
    using UnityEngine;

    using UnityEngine.Events;

    using DG.Tweening;

    /// <summary>
    /// 选项卡列表，展开的节点下方用XListView显示子节点。
    /// </summary>
    public class XTabListView : XView
    {
        #region Data
        //Item原始位置列表
        private List<Vector2> m_originPosList;
        /// <summary>
        /// Per item, its resting position: index times minus the item height.
        /// </summary>
        public List<Vector2> originPosList { get { if (m_originPosList == null) m_originPosList = new List<Vector2>(); return m_originPosList; } }

        //Item显示位置列表
        private List<Vector2> m_listViewPosList;
        /// <summary>
        /// Per item, where the child list goes when that item expands: one item height below its
        /// resting position.
        /// </summary>
        public List<Vector2> listViewPosList { get { if (m_listViewPosList == null) m_listViewPosList = new List<Vector2>(); return m_listViewPosList; } }

        //Item动画中间显示位置列表
        private List<Vector2> m_animPosList;
        /// <summary>
        /// Per item, the base target of the open tween before the child list height is subtracted.
        /// </summary>
        public List<Vector2> animPosList { get { if (m_animPosList == null) m_animPosList = new List<Vector2>(); return m_animPosList; } }


        private List<XTabItemRenderer> m_itemList;
        private List<XTabItemRenderer> itemList
        {
            get
            {
                if (m_itemList == null)
                {
                    m_itemList = new List<XTabItemRenderer>();
                }
                return m_itemList;
            }
        }

        [SerializeField]
        private GameObject m_templateItem;

        [SerializeField]
        private RectTransform m_listViewRect;

        private float listItemHeight; //列表子项的高
        private float listVSpaceing; //列表子项之间的垂直间距

        private Vector2 m_orginSizeData;
        [SerializeField]
        private XListView m_childList;
        #endregion

        #region Event
        private TabItemEvent m_OnCreateRenderer = new TabItemEvent();
        public TabItemEvent onCreateRenderer { get { return m_OnCreateRenderer; } }

        private TabItemEventLua m_OnUpdateRendererLua = new TabItemEventLua();
        public TabItemEventLua onUpdateRendererLua { get { return m_OnUpdateRendererLua; } }

        private TabListEvent m_OnRefresh = new TabListEvent();
        public TabListEvent onRefresh { get { return m_OnRefresh; } }
        #endregion

        #region Func
        public override void Start()
        {
            listVSpaceing = 0;
            listItemHeight = 0;
            // Spacing and the original child-list size are read only when a child list is
            // assigned; OpenExpanded uses that size to restore the full height.
            if (m_childList)
            {
                listVSpaceing = m_childList.verticalSpacing;
                m_orginSizeData = m_listViewRect.sizeDelta;
            }

            // The template stays hidden; only its clones are shown.
            m_templateItem.SetActive(false);
        }

        private bool m_Recalculate;

        void Update()
        {
            // Rebuilds at most once per frame, however many times ForceRefresh was called.
            if (m_Recalculate)
            {
                RecalculateView();
                m_Recalculate = false;
            }
        }

        public void ForceRefresh()
        {
            if (!m_Recalculate)
            {
                m_Recalculate = true;
            }
        }

        private void RecalculateView()
        {
            // Existing items are reported to Lua again, up to totalCount; if they already cover
            // totalCount, nothing is created.
            if (itemList.Count > 0)
            {
                for (int i = 0; i < totalCount && i < itemList.Count; i++)
                {
                    m_OnUpdateRendererLua.Invoke(itemList[i].instanceID);
                }
                if (itemList.Count >= totalCount) return;
            }

            if (totalCount == 0) return;

            RectTransform rect = gameObject.GetComponent<RectTransform>();
            Vector2 viewrect = rect.sizeDelta;

            // All positions are spaced by the template's height, not by each clone's.
            itemHeight = m_templateItem.GetComponent<RectTransform>().sizeDelta.y;
            // Creates only the missing indices, from the current count up to totalCount minus one.
            // With a height of 40, item 2 rests at (0,-80) and its child list goes at (0,-120).
            for (int i = itemList.Count; i < totalCount; i++)
            {
                originPosList.Add(new Vector2(0, i * -itemHeight));
                listViewPosList.Add(new Vector2(0, (i + 1) * -itemHeight));
                animPosList.Add(new Vector2(0, i * -itemHeight));

                GameObject go = UnityEngine.Object.Instantiate(m_templateItem, transform);
                go.SetActive(true);

                tempGo = new XTabItemRenderer();
                tempGo.SetData(i, go);
                tempGo.transform.anchoredPosition = originPosList[i];
                itemList.Add(tempGo);
                // A new item fires the create event and then the Lua update with the clone's
                // instance ID.
                m_OnCreateRenderer.Invoke(tempGo);
                m_OnUpdateRendererLua.Invoke(tempGo.instanceID);
            }
        }
        public int totalCount;
        public int viewChildCount;//列表最多能显示出来的item数量

        /// <summary>
        /// True when no expansion is waiting for its child list to be placed; OpenExpanded clears
        /// it and AnimCompleteRefresh sets it back.
        /// </summary>
        private bool m_HasRefresh = true;
        private XTabItemRenderer tempGo;
        private float itemHeight;//item实际高度

        /// <summary>
        /// 展开指定的节点。（带动画）
        /// </summary>
        /// <param name="index">当前展开的父节点索引</param>
        /// <param name="showCount">显示子节点数量</param>
        public void OpenExpanded(int index, float showCount)
        {
            m_HasRefresh = false;

            //计算子节点显示的view高度
            if (showCount < viewChildCount) //最大显示子节点数量 > 需要显示子节点
            {
                // With row height 30, showCount 3 and spacing 5, the child list becomes 95 high;
                // otherwise the size saved in Start is restored.
                m_listViewRect.sizeDelta = new Vector2(m_listViewRect.sizeDelta.x, m_childList.itemSize.y * showCount + listVSpaceing);
            }
            else
            {
                m_listViewRect.sizeDelta = m_orginSizeData;
            }

            // Caps showCount so the shift never counts more than viewChildCount rows.
            showCount = showCount > viewChildCount ? viewChildCount : showCount;

            // Parks the child list far off screen while the tabs move; it reappears only when
            // AnimCompleteRefresh places it.
            m_listViewRect.anchoredPosition = new Vector2(5000, -5000);
            // Snaps every item back to rest first, so an earlier expansion does not add to this
            // one; at least totalCount items must exist.
            for (int i = 0; i < totalCount; i++)
            {
                itemList[i].transform.anchoredPosition = originPosList[i];
            }

            // The last tab has nothing below it to move, so the child list is placed at once.
            if (index == totalCount - 1)
            {
                AnimCompleteRefresh(index, showCount);
                return;
            }
            // Only tabs below the expanded one move; each tween's completion tries to place the
            // child list.
            for (int i = index + 1; i < totalCount; i++)
            {
                MoveAnim(i, false, index, showCount);
            }
        }

        public void CloseExpanded()
        {
            // Hides the child list at once and tweens every tab back to rest; close tweens never
            // call AnimCompleteRefresh.
            m_listViewRect.anchoredPosition = new Vector2(5000, -5000);
            for (int i = 0; i < totalCount; i++)
            {
                MoveAnim(i, true, i, 0);
            }
        }

        /// <summary>
        /// item动画偏移
        /// </summary>
        /// <param name="index">当前节点索引</param>
        /// <param name="isClose">是否为关闭状态</param>
        /// <param name="listIndex">展开节点索引</param>
        /// <param name="showCount">显示子节点数量</param>
        private void MoveAnim(int index, bool isClose, int listIndex, float showCount)
        {
            if (showCount != 0)
            {
                Vector2 childSize = m_childList.itemSize;
            }
            else
            {
                float parentSize = itemHeight;
            }
            Vector2 tempPos = Vector2.zero;
            if (isClose)
            {
                tempPos = originPosList[index];
            }
            else
            {
                // Open targets drop by the child list's height: the list rect's height when
                // showCount reaches viewChildCount, otherwise rows times height plus spacing. A
                // showCount of 0 gives no shift.
                tempPos = animPosList[index];
                if (showCount > 0 && showCount >= viewChildCount) //最大显示子节点数量 < 需要显示子节点
                {
                    tempPos -= new Vector2(0, m_listViewRect.sizeDelta.y);
                }
                else if (showCount > 0 && showCount < viewChildCount) //最大显示子节点数量 > 需要显示子节点
                {
                    tempPos -= new Vector2(0, m_childList.itemSize.y * showCount + listVSpaceing);
                }
            }
            // Starting a tween kills any running one on the same item, and a killed tween does not
            // run its callback.
            itemList[index].MoveAnim(tempPos, () =>
             {
                 if (!isClose)
                 {
                     AnimCompleteRefresh(listIndex, showCount);
                 }
             });
        }

        private void AnimCompleteRefresh(int listIndex, float showCount)
        {
            // Only the first finished open tween acts; later ones find the flag already set.
            if (!m_HasRefresh)
            {
                m_listViewRect.anchoredPosition = m_listViewPosList[listIndex];
                onRefresh.Invoke();
                m_HasRefresh = true;
            }
        }

        #endregion

        #region BaseFunc
        public override void OnDestroy()
        {
            base.OnDestroy();
            // Destroys each item's clone and drops the list; the position lists are left as they
            // are.
            if (m_itemList != null)
            {
                for (int i = 0; i < m_itemList.Count; i++)
                {
                    Destroy(m_itemList[i].gameObject);
                }
                m_itemList.Clear();
                m_itemList = null;
            }
            tempGo = null;
        }
        #endregion

        public class TabItemEvent : UnityEvent<XTabItemRenderer> { }
        public class TabItemEventLua : UnityEvent<int> { }
        public class TabListEvent : UnityEvent { }
        /// <summary>
        /// Wraps one cloned tab: its index, instance ID, GameObject and RectTransform, all cached
        /// by SetData.
        /// </summary>
        public class XTabItemRenderer
        {
            private int m_Index;//数组中的唯一索引值
            private int m_InstanceID;//预设实例化时的唯一ID值
            private GameObject m_GameObject;
            private RectTransform m_Transform;
            public int index { get { return m_Index; } }
            public int instanceID { get { return m_InstanceID; } }
            public GameObject gameObject { get { return m_GameObject; } }
            public RectTransform transform { get { return m_Transform; } }

            public void SetData(int index, GameObject gameObject)
            {
                this.m_Index = index;
                this.m_GameObject = gameObject;
                this.m_Transform = gameObject.GetComponent<RectTransform>();
                // This instance ID is the value the Lua update event receives.
                this.m_InstanceID = gameObject.GetInstanceID();
            }

            public void MoveAnim(Vector2 targetPos, TweenCallback action)
            {
                // Stops any earlier tween on this item before the 0.2-second move to the target.
                m_Transform.DOKill();
                m_Transform.DOAnchorPos(targetPos, 0.2f).OnComplete(action);
            }

            public void Destroy()
            {
                GameObject.Destroy(m_GameObject);
            }
        }
    }
}
