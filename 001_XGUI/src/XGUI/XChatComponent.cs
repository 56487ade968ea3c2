/*
 * Shows a virtualized vertical chat list inside an XScrollRect. Each message is keyed by its
 * insert index and stored as a record of template, position and size, while only cells near the
 * viewport exist as live XChatNode objects. InsertItem binds a pooled or newly cloned cell.
 * CalculatePos then stacks that cell under the previous message, grows the content and copies
 * every live cell's layout into the records. OnVisualization runs after layout and on every scroll
 * change: it returns cells outside a padded window to per-template queues and rebinds in-window
 * records through InsertItem. Templates are named content children or are loaded asynchronously,
 * and inserts made while a load is pending are queued and replayed once loading ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XGUI.EmojiText;

namespace XGUI
{
    public class XChatComponent : XView
    {
        /// <summary>
        /// Raised once for each newly cloned node, after SetData and before the node is bound to a
        /// message.
        /// </summary>
        public class ChatViewEvent : UnityEngine.Events.UnityEvent<XChatComponent.XChatNode>
        {
            
        }

        /// <summary>
        /// Event with a single int: a cell's instance ID for updates, or a message insert index for
        /// removals.
        /// </summary>
        public class ChatViewtLua : UnityEngine.Events.UnityEvent<int>
        {
            
        }

        /// <summary>
        /// Cells currently bound to a message; each cell's index property holds the insert index it
        /// shows.
        /// </summary>
        private List<XChatNode> m_ListItems;

        private List<XChatNode> listItem { get { if (m_ListItems == null) m_ListItems = new List<XChatNode>(); return m_ListItems; } }

        /// <summary>
        /// Unbound cells queued by template index. InsertItem creates the queue for a template
        /// before the first cell of that template exists, and pushToPool relies on this.
        /// </summary>
        private Dictionary<int, Queue<XChatNode>> m_RecyclePool;

        private Dictionary<int, Queue<XChatNode>> recyclePool { get { if (m_RecyclePool == null) m_RecyclePool = new Dictionary<int, Queue<XChatNode>>(); return m_RecyclePool; } }

        public ChatViewEvent onCreateRenderer => m_OnCreateRenderer;
        private ChatViewEvent m_OnCreateRenderer = new ChatViewEvent();

        /// <summary>
        /// Invoked with the cell's instanceID every time InsertItem binds a cell, new or reused, so
        /// listeners can fill in its content.
        /// </summary>
        public ChatViewtLua onUpdateRendererLua => m_OnUpdateRendererLua;
        public ChatViewtLua onRecycleRendererLua => m_OnRecycleRendererLua;
        /// <summary>
        /// Invoked with the insert index of the oldest record when checkPushFront drops it to stay
        /// within m_limitNum.
        /// </summary>
        public ChatViewtLua onRemoveRendererLua => m_OnRemoveRendererLua;
        
        private ChatViewtLua m_OnUpdateRendererLua = new ChatViewtLua();
        private ChatViewtLua m_OnRecycleRendererLua = new ChatViewtLua();
        private ChatViewtLua m_OnRemoveRendererLua = new ChatViewtLua();

        [UnityEngine.SerializeField]
        private GameObject m_UpArrow;

        [UnityEngine.SerializeField]
        private GameObject m_DownArrow;

        /// <summary>
        /// When empty, templates are content children named cell_tpl followed by the index.
        /// Otherwise they are loaded from the asset path m_fontName + index + ".prefab".
        /// </summary>
        [UnityEngine.SerializeField]
        private string m_fontName = "";

        /// <summary>
        /// Margin, scaled by UIAdpat.AdpTargetScale, that OnVisualization adds past the negative
        /// end of its window, beyond minus the viewport height.
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_upHide = 200;

        /// <summary>
        /// Margin for the positive end of the OnVisualization window: cells whose viewport-space y
        /// exceeds this scaled value are recycled.
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_lowerHide = 150;

        /// <summary>
        /// Last scroll choice passed to CalculatePos. InsertItem passes it on, so a call made with
        /// false keeps later inserts from snapping the view.
        /// </summary>
        private bool isScroll = true;

        /// <summary>
        /// Scratch field holding the cell InsertItem is binding; it keeps the last bound cell
        /// between calls.
        /// </summary>
        private XChatNode node;

        private GameObject obj;

        /// <summary>
        /// Number of template loads in progress. While it is nonzero, InsertItem queues requests in
        /// insertOrder and CalculatePos does nothing.
        /// </summary>
        private int loadingCount = 0;

        /// <summary>
        /// A deferred InsertItem call, replayed by CheckInsertOrder.
        /// </summary>
        private struct XChatInsertData
        {
            public int templateIndex;
            public int insertIndex;

            public XChatInsertData(int templateIndex,int insertIndex)
            {
                this.templateIndex = templateIndex;
                this.insertIndex = insertIndex;
            }
        }

        private XChatInsertData insertData;

        /// <summary>
        /// Sum of the heights of laid-out messages. CalculatePos uses it to size the content, and
        /// checkPushFront rebuilds it after a trim.
        /// </summary>
        private float contentSizeY = 0;

        private XScrollRect m_scrollRect;

        public XScrollRect scrollRect
        {
            get
            {
                if (m_scrollRect == null)
                    m_scrollRect = GetComponent<XScrollRect>();

                return m_scrollRect;
            }
        }

        /// <summary>
        /// Template objects by template index, taken from content children or loaded assets; each
        /// new cell is cloned from one of them.
        /// </summary>
        private Dictionary<int, GameObject> m_templateObjDic;

        private Dictionary<int, GameObject> templateObjDic
        {
            get
            {
                if (m_templateObjDic == null)
                    m_templateObjDic = new Dictionary<int, GameObject>();

                return m_templateObjDic;
            }
        }

        /// <summary>
        /// Inserts waiting on template loads, kept in request order, with at most one entry per
        /// insert index (see ContainInsert).
        /// </summary>
        private List<XChatInsertData> m_insertOrder;

        private List<XChatInsertData> insertOrder
        {
            get
            {
                if (m_insertOrder == null)
                    m_insertOrder = new List<XChatInsertData>();

                return m_insertOrder;
            }
        }

        /// <summary>
        /// Layout record for every message, live or not, keyed by insert index. Cells come and go
        /// with scrolling, but a record stays until checkPushFront trims it or ClearAll runs.
        /// </summary>
        private Dictionary<int, XChatRecycleData> m_chatRecycleList;
        private Dictionary<int, XChatRecycleData> chatRecycleList
        {
            get
            {
                if (m_chatRecycleList == null)
                    m_chatRecycleList = new Dictionary<int, XChatRecycleData>();

                return m_chatRecycleList;
            }
        }

        /// <summary>
        /// pos and size are copies of the cell's localPosition and sizeDelta, taken in
        /// CalculatePos. isCalculatePos marks them as valid, and only records with it set take part
        /// in OnVisualization.
        /// </summary>
        private class XChatRecycleData
        {
            public int templateIndex;
            public int insertIndex;
            public Vector3 pos;
            public Vector2 size;
            public bool isCalculatePos;
        }

        private RectTransform m_rectTransform;

        private RectTransform rectTransform
        {
            get
            {
                if (m_rectTransform == null)
                    m_rectTransform = GetComponent<RectTransform>();

                return m_rectTransform;
            }
        }

        /// <summary>
        /// Maximum number of message records kept; 0 or less means no limit.
        /// </summary>
        [UnityEngine.SerializeField]
        private int m_limitNum = 0;
        //是否创建item时从上到下排列，从上到下复用，true表示从上到下，false表示从下到上
        [UnityEngine.SerializeField]
        private bool m_ScorllToTop = false;
        private bool scrolling = false;

        /// <summary>
        /// Re-culls cells and refreshes the arrow whenever the scroll position changes.
        /// </summary>
        public override void Start()
        {
            if (scrollRect != null)
            {
                scrollRect.onValueChanged.AddListener(OnScrollValueChanged);
            }
        }

        /// <summary>
        /// Previous record while checkPushFront reflows; it is reset at the start of each trim.
        /// </summary>
        XChatRecycleData preData;

        /// <summary>
        /// Runs just before a new record is added. Once the count has reached m_limitNum, it drops
        /// the record with the smallest insert index, tells Lua, pools that record's live cell and
        /// reflows the rest from y 0. Each following index gets y = previous y - previous height,
        /// and contentSizeY becomes the sum of the remaining heights. Example: limit 3 with records
        /// 5, 6, 7 of heights 40, 60, 30. Record 5 goes, record 6 moves to y 0, record 7 to y -60,
        /// and contentSizeY is 90; the new record brings the count back to three.
        /// </summary>
        private void checkPushFront()
        {
            if(m_limitNum > 0)
            {
                if(chatRecycleList.Count >= m_limitNum)
                {
                    preData = null;
                    contentSizeY = 0;
                    var listdelIdx = int.MaxValue;
                    foreach (var idx in chatRecycleList.Keys)
                    {
                        if (idx < listdelIdx)
                        {
                            listdelIdx = idx;
                        }
                    }
                    chatRecycleList.Remove(listdelIdx);
                    onRemoveRendererLua.Invoke(listdelIdx);
                    
                    Node = null;
                    for (int i = 0; i < listItem.Count; i++)
                    {
                        if(listItem[i].index == listdelIdx)
                        {
                            Node = listItem[i];
                        }
                    }
                    if(Node != null)
                    {
                        pushToPool(Node);
                    }
                    for (int i = listdelIdx + 1; i <=chatRecycleList.Keys.Count + listdelIdx; i++)
                    {
                        if (chatRecycleList.ContainsKey(i))
                        {
                            chatRecycleList[i].pos = new Vector3(chatRecycleList[i].pos.x, (preData != null ? preData.pos.y - preData.size.y : 0f), 1);
                            preData = chatRecycleList[i];

                            for (int j = 0; j < listItem.Count; j++)
                            {
                                // Live cells move to the new y (rounded by Convert.ToInt32) with
                                // their stored size, so no layout rebuild happens.
                                if (listItem[j].index == i)
                                    listItem[j].Active(i,Convert.ToInt32(chatRecycleList[i].pos.y), chatRecycleList[i].size);
                            }
                            contentSizeY += chatRecycleList[i].size.y;
                        }
                    }
                }
            }
        }

        XChatNode Node;

        /// <summary>
        /// Unbinds a cell: it leaves listItem, joins its template's queue and is parked by Recycle.
        /// Its record in chatRecycleList is untouched, so OnVisualization can bind it again later.
        /// </summary>
        private void pushToPool(XChatNode chatNode)
        {
            listItem.Remove(chatNode);
            //xchat for reuse
            recyclePool[chatNode.templateIndex].Enqueue(chatNode);
            chatNode.Recycle();
        }

        /// <summary>
        /// Shared out-variable for the TryGetValue calls in InsertItem and CalculatePos.
        /// </summary>
        XChatRecycleData chatRecycleData = null;
        /// <summary>
        /// Rebinds an existing record. Because the record exists, InsertItem takes only branches
        /// that neither add nor remove records, and CalculatePos returns at once for a positioned
        /// record. This keeps OnVisualization's loop over chatRecycleList valid.
        /// </summary>
        private void popFromPool(XChatRecycleData recycleData)
        {
            InsertItem(recycleData.templateIndex, recycleData.insertIndex);
        }

        /// <summary>
        /// Binds a cell for message insertIndex using template templateIndex and returns true. If
        /// the template is missing or any load is pending, it queues the request and returns false
        /// instead.
        /// </summary>
        public bool InsertItem(int templateIndex, int insertIndex)
        {
            bool isNewNode = false;
            bool isRecyleCell = false;
            GameObject templateObj;

            string tpName = String.Concat("cell_tpl", templateIndex.ToString());
            // A named child is looked up only when no asset path is set. With m_fontName set, a
            // template not yet cached stays null and is loaded further down.
            if (!templateObjDic.TryGetValue(templateIndex, out templateObj) && string.IsNullOrEmpty(m_fontName))
            {
                templateObj = scrollRect.content.Find(tpName).gameObject;
                templateObjDic[templateIndex] = templateObj;
            }

            // Any pending load blocks every insert, not just those for the loading template, so
            // queued inserts replay in their original order.
            if (templateObj != null && loadingCount == 0)
            {
                if (!recyclePool.ContainsKey(templateIndex))
                    recyclePool.Add(templateIndex, new Queue<XChatNode>());

                if (recyclePool[templateIndex].Count > 0)
                {
                    node = recyclePool[templateIndex].Dequeue();
                    isRecyleCell = true;
                }
                else
                {
                    obj = GameObject.Instantiate(templateObj, scrollRect.content);
                    // SetAsFirstSibling puts the clone before the other content children in draw
                    // order.
                    obj.transform.SetAsFirstSibling();

                    node = new XChatNode();
                    node.SetData(templateIndex, obj, templateObj);
                    onCreateRenderer.Invoke(node);

                    // An existing record here means a message laid out earlier is being shown
                    // again with no pooled cell free, so its stored position and size are reused.
                    if (chatRecycleList.TryGetValue(insertIndex, out chatRecycleData))
                    {
                        isNewNode = true;
                    }
                    else
                    {
                        // Trimming before adding keeps the count at m_limitNum once the new record
                        // is in.
                        checkPushFront();
                        chatRecycleData = new XChatRecycleData();
                        chatRecycleData.templateIndex = templateIndex;
                        chatRecycleData.insertIndex = insertIndex;
                        chatRecycleList[insertIndex] = chatRecycleData;
                    }
                }
                
                // Three cases: a new clone for an existing record, a pooled cell for an existing
                // or new record, or a new clone for a new record. A new record starts at y 0 with
                // a layout rebuild, and CalculatePos then places it.
                if (isNewNode)
                {
                    if (chatRecycleList.TryGetValue(insertIndex, out chatRecycleData))
                    {
                        node.Active(insertIndex, chatRecycleData.pos.y, chatRecycleData.size);
                    }
                } else if(isRecyleCell)
                {
                    if (chatRecycleList.TryGetValue(insertIndex, out chatRecycleData))
                    {
                        node.Active(insertIndex, chatRecycleData.pos.y, chatRecycleData.size);
                    }
                    else
                    {
                        //xchat FrontItemLimit
                        checkPushFront();

                        chatRecycleData = new XChatRecycleData();
                        chatRecycleData.templateIndex = templateIndex;
                        chatRecycleData.insertIndex = insertIndex;
                        chatRecycleList[insertIndex] = chatRecycleData;
                        node.Active(insertIndex);
                    }
                }
                else
                {
                    node.Active(insertIndex);
                }


                listItem.Add(node);

                onUpdateRendererLua.Invoke(node.instanceID);
                // Places the cell and, for a new record, extends the content; for a record that is
                // already positioned it returns at once.
                CalculatePos(isScroll, insertIndex);
                return true;
            }
            else
            {
                // A load starts only for a template not already queued, so several inserts of one
                // missing template start a single load.
                if(templateObj == null && !ContainOrder(templateIndex))
                {
                    LoadTemplateAsset(templateIndex);
                }
                
                // A request for an insert index that is already queued is dropped, and the first
                // template given is kept.
                if (!ContainInsert(insertIndex))
                {
                    insertData = new XChatInsertData(templateIndex, insertIndex);
                    insertOrder.Add(insertData);
                }
            }
            return false;
        }

        private bool ContainOrder(int templateIndex)
        {
            for (int i = 0; i < insertOrder.Count; i++)
            {
                if (insertOrder[i].templateIndex == templateIndex)
                {
                    return true;
                }
            }
            return false;
        }

        private bool ContainInsert(int insertIndex)
        {
            for (int i = 0; i < insertOrder.Count; i++)
            {
                if (insertOrder[i].insertIndex == insertIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Drops every queued insert that needed the failed template, then lets the rest replay if
        /// no other load is pending.
        /// </summary>
        private void OnTemplateLoadFailed(int templateIndex)
        {
            loadingCount--;
            insertOrder.RemoveAll(d => d.templateIndex == templateIndex);
            CheckInsertOrder(templateIndex);
        }

        /// <summary>
        /// Cells that CalculatePos finds for the message being placed and for the one before it.
        /// </summary>
        XChatNode currentNode;
        XChatNode preNode;

        /// <summary>
        /// Places the live cell for insertIndex under message insertIndex - 1 and records the
        /// layout. Nothing happens for -1, for an already positioned record, when there are no live
        /// cells, or while loads are pending. Example: a previous cell at y -120 with height 40
        /// puts this one at y -160. The first message has nothing before it and goes to y 0, so
        /// content grows toward negative y.
        /// </summary>
        public void CalculatePos(bool isScroll = true, int insertIndex = -1)
        {
            if(insertIndex == -1)
            {
                return;
            }

            if (chatRecycleList.TryGetValue(insertIndex, out chatRecycleData))
            {
                if (chatRecycleData.isCalculatePos)
                {
                    return;
                }
            }

            this.isScroll = isScroll;

            if (listItem.Count == 0 || loadingCount != 0)
            {
                return;
            }
            // Scrolling and culling here do not recycle the new cell: its record is not yet
            // positioned, so OnVisualization skips it.
            if (isScroll)
            {
                if (m_ScorllToTop)
                {
                    scrollRect.ScrollToTop(0);
                }
                else
                {
                    scrollRect.ScrollToBottom(0);
                }
            }
            OnVisualization();

            preNode = null;
            for (int i = 0; i < listItem.Count; i++)
            {
                if (listItem[i].index == insertIndex)
                {
                    currentNode = listItem[i];
                }
                else if (listItem[i].index == (insertIndex - 1))
                {
                    preNode = listItem[i];

                }
            }

            // Stacks the cell directly below the previous message: y = previous y - previous
            // height. When the previous message has no live cell, its stored record is used.
            XChatRecycleData preRecord;
            if (preNode == null && chatRecycleList.TryGetValue(insertIndex - 1, out preRecord) && preRecord.isCalculatePos)
                currentNode.CalculatePos(preRecord.pos, preRecord.size);
            else
                currentNode.CalculatePos(preNode != null ? preNode.rectTransform.localPosition : Vector3.zero, preNode != null ? preNode.rectTransform.sizeDelta : Vector2.zero);

            // Content height is the message total, but never less than this component's own
            // height. Example: 300 of messages in a 500-high view gives 500.
            contentSizeY += currentNode.rectTransform.sizeDelta.y;
            float height = contentSizeY;

            if (contentSizeY < rectTransform.rect.height)
            {
                height = rectTransform.rect.height;
            }
            scrollRect.content.sizeDelta = new Vector2(scrollRect.content.sizeDelta.x, height);

            // Each live cell's position and size are copied into its record. This marks the new
            // message as positioned, so it now takes part in culling.
            for (int i = 0; i < listItem.Count;i++)
            {
                if (chatRecycleList.TryGetValue(listItem[i].index, out chatRecycleData))
                {
                    chatRecycleData.pos = listItem[i].rectTransform.localPosition;
                    chatRecycleData.size = listItem[i].rectTransform.sizeDelta;
                    chatRecycleData.isCalculatePos = true;
                }
            }   

            // Scroll and cull again now that the content has grown and the new cell has a valid
            // record.
            if (isScroll)
            {
                if (m_ScorllToTop)
                {
                    scrollRect.ScrollToTop(0);
                }
                else
                {
                    scrollRect.ScrollToBottom(0);
                }
            }
            OnVisualization();
        }

        /// <summary>
        /// The counter is raised before the coroutine starts so that InsertItem calls queue right
        /// away; LoadCoroutine or OnTemplateLoadFailed lowers it again.
        /// </summary>
        private void LoadTemplateAsset(int templateIndex)
        {
            loadingCount++;
            StartCoroutine(LoadCoroutine(templateIndex));
        }

        /// <summary>
        /// Loads the template prefab through AssetManagement. On success it stores the template and
        /// replays queued inserts; a null loader or a loader Error goes to OnTemplateLoadFailed.
        /// </summary>
        private IEnumerator LoadCoroutine(int templateIndex)
        {
            string url = string.Format("{0}{1}.prefab", m_fontName,templateIndex);
            var loader = AssetManagement.AssetUtility.LoadAsset<GameObject>(url);
            if(loader == null)
            {
                OnTemplateLoadFailed(templateIndex);
                yield break;
            }
            yield return loader;

            if (string.IsNullOrEmpty(loader.Error))
            {
                loadingCount--;
                
                // Written to the backing field directly. The dictionary already exists, because
                // InsertItem read templateObjDic before starting the load.
                m_templateObjDic[templateIndex] = loader.GetRawObject<GameObject>();

                CheckInsertOrder(templateIndex);
            }
            else
            {
                Debug.Log(loader.Error);
                OnTemplateLoadFailed(templateIndex);
            }
        }

        /// <summary>
        /// Does nothing when no XScrollRect is attached; otherwise scrolls to the offset from
        /// GetItemPositionByIndex over smoothTime.
        /// </summary>
        public void ScrollToIndex(int index, float smoothTime = 0.1f)
        {
            if (!scrollRect)
                return;

            Vector2 scrollPos = GetItemPositionByIndex(index);
                scrollRect.ScrollToPosition(scrollPos, smoothTime);
        }

        /// <summary>
        /// Scroll offset for a message: the sum of stored heights of records whose insert index is
        /// below index - 1. Example: records 0 to 3 of height 40 with index 3 count records 0 and
        /// 1, giving y 80. A negative index gives zero.
        /// </summary>
        public Vector2 GetItemPositionByIndex(int index)
        {
            Vector2 scrollPos = Vector2.zero;
            if (index >= 0)
            {
                foreach (var chatidx in chatRecycleList.Keys)
                {
                    if (chatRecycleList[chatidx].insertIndex < (index - 1))
                        scrollPos.y += chatRecycleList[chatidx].size.y;
                }
            }
            return scrollPos;
        }

        /// <summary>
        /// Replays queued inserts in request order only when no load is pending, then empties the
        /// queue.
        /// </summary>
        public void CheckInsertOrder(int templateIndex)
        {
            if(loadingCount == 0 || loadingCount < 0)
            {
                for (int i = 0; i < insertOrder.Count; i++)
                {
                    InsertItem(insertOrder[i].templateIndex, insertOrder[i].insertIndex);
                }
                insertOrder.Clear();
            }
        }

        private void OnScrollValueChanged(Vector2 delate)
        {
            scrolling = true;
            if (scrolling)
            {
                OnVisualization();
                scrolling = false;
            }
            VisibleArrow();
        }

        private void Update()
        {
        }

        private List<XChatNode> m_needToPushPool;
        private List<XChatNode> NeedToPushPool
        {
            get
            {
                if (m_needToPushPool == null)
                    m_needToPushPool = new List<XChatNode>();

                return m_needToPushPool;
            }
        }

        private HashSet<int> m_needPassDic;
        private HashSet<int> NeedPassDic
        {
            get
            {
                if (m_needPassDic == null)
                    m_needPassDic = new HashSet<int>();

                return m_needPassDic;
            }
        }

        /// <summary>
        /// The down arrow shows only when the content is taller than this component and the
        /// vertical normalized position is above 0.05; otherwise it is hidden.
        /// </summary>
        private void VisibleArrow()
        {
            
            if (rectTransform.rect.height < scrollRect.content.rect.height)
            {
                if (m_DownArrow)
                {
                    m_DownArrow.gameObject.SetActive(!(scrollRect.verticalNormalizedPosition <= 0.05));
                }
            }
            else
            {
                if (m_DownArrow)
                {
                    m_DownArrow.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Culls against a window in viewport space from -(viewport height + m_upHide × scale) to
        /// m_lowerHide × scale. Example: a 600-high viewport with the default margins and scale 1
        /// gives -800 to 150. Live positioned cells outside the window go to the pool, and
        /// positioned records inside with no live cell are rebound through popFromPool. NeedPassDic
        /// holds the indexes of live cells found inside so they are not bound twice.
        /// </summary>
        private void OnVisualization()
        {
            NeedToPushPool.Clear();

            float itemY1 = -scrollRect.viewport.rect.height - m_upHide * UIAdpat.AdpTargetScale;
            float itemY2 = m_lowerHide * UIAdpat.AdpTargetScale;

            for (int i = 0; i < listItem.Count; i++)
            {
                if (chatRecycleList.ContainsKey(listItem[i].index) && chatRecycleList[listItem[i].index].isCalculatePos)
                {
                    // Record positions are in content space; they pass through world space into
                    // viewport space so the current scroll offset is applied.
                    Vector2 position = (Vector2)scrollRect.viewport.InverseTransformPoint(scrollRect.content.TransformPoint(chatRecycleList[listItem[i].index].pos));                    
                    
                    if (position.y < itemY1 || position.y > itemY2)
                    {  
                        NeedToPushPool.Add(listItem[i]);
                    }
                    else
                    {
                        NeedPassDic.Add(listItem[i].index);
                    }
                }
            }

            // Pooling waits until after the scan because pushToPool removes cells from listItem,
            // which the scan walks by index.
            for (int i = 0; i < NeedToPushPool.Count; i++)
            {
                pushToPool(NeedToPushPool[i]);
            }
            NeedToPushPool.Clear();

            foreach (var chatidx in chatRecycleList.Keys)
            {
                if (!NeedPassDic.Contains(chatRecycleList[chatidx].insertIndex) && chatRecycleList[chatidx].isCalculatePos)
                {
                    Vector2 position = (Vector2)scrollRect.viewport.InverseTransformPoint(scrollRect.content.TransformPoint(chatRecycleList[chatidx].pos));
                    if (position.y >= itemY1 && position.y <= itemY2)
                    {
                        popFromPool(chatRecycleList[chatidx]);
                    }
                }
            }
            NeedPassDic.Clear();
        }

        /// <summary>
        /// Abandons pending loads and forgets all messages. Live cells with positioned records go
        /// back to the pool. Templates and pooled cells are kept, so later inserts reuse them
        /// without new clones.
        /// </summary>
        public void ClearAll()
        {
            StopAllCoroutines();

            loadingCount = 0;
            for (int i = 0; i < listItem.Count; i++)
            {
                XChatRecycleData recycleData;
                if (chatRecycleList.TryGetValue(listItem[i].index, out recycleData))
                {
                    if (recycleData.isCalculatePos)
                    {
                        NeedToPushPool.Add(listItem[i]);
                    }
                }
            }

            for (int i = 0; i < NeedToPushPool.Count; i++)
            {
                pushToPool(NeedToPushPool[i]);
            }

            insertOrder.Clear();
            NeedToPushPool.Clear();
            NeedPassDic.Clear();

            listItem.Clear();
            chatRecycleList.Clear();

            contentSizeY = 0;
        }

        /// <summary>
        /// Removes all listeners and nulls the event fields, including the base m_OnDestroy, so the
        /// event properties return null afterwards.
        /// </summary>
        public override void ClearEvent()
        {
            base.ClearEvent();

            if(m_OnCreateRenderer != null)
            {
                m_OnCreateRenderer.RemoveAllListeners();
                m_OnCreateRenderer = null;
            }

            if (m_OnRecycleRendererLua != null)
            {
                m_OnRecycleRendererLua.RemoveAllListeners();
                m_OnRecycleRendererLua = null;
            }

            if (m_OnUpdateRendererLua != null)
            {
                m_OnUpdateRendererLua.RemoveAllListeners();
                m_OnUpdateRendererLua = null;
            }

            if (m_OnRemoveRendererLua != null)
            {
                m_OnRemoveRendererLua.RemoveAllListeners();
                m_OnRemoveRendererLua = null;
            }

            if (m_OnDestroy != null)
            {
                m_OnDestroy.RemoveAllListeners();
                m_OnDestroy = null;
            }
        }

        /// <summary>
        /// Destroys the GameObject of every pooled and live cell. Templates that
        /// AssetManagement.AssetCache reports as cached are released through
        /// AssetUtility.DestroyAsset; all others are only dropped from the dictionary.
        /// </summary>
        private void ClearAllOnDestroy()
        {
            foreach (var key in recyclePool.Keys)
            {
                if (recyclePool[key] != null)
                {
                    foreach (var item in recyclePool[key])
                    {
                        item.Destroy();
                    }
                    recyclePool[key].Clear();
                }
            }
            recyclePool.Clear();

            foreach (var item in listItem)
            {
                item.Destroy();
            }
            listItem.Clear();

            insertOrder.Clear();

            foreach (var key in templateObjDic.Keys)
            {
                if (templateObjDic[key] != null && AssetManagement.AssetCache.ContainsRawObject(templateObjDic[key]))
                {
                    AssetManagement.AssetUtility.DestroyAsset(templateObjDic[key], 0f);
                }
            }
            templateObjDic.Clear();
            NeedToPushPool.Clear();
            NeedPassDic.Clear();
        }

        /// <summary>
        /// Listeners are cleared before any objects are destroyed.
        /// </summary>
        public override void OnDestroy()
        {
            ClearEvent();
            ClearAllOnDestroy();

            base.OnDestroy();
        }
        /// <summary>
        /// Wraps one cloned cell: its GameObject, RectTransform, optional XInlineText child and the
        /// message index it currently shows.
        /// </summary>
        public class XChatNode
        {
            private int m_InstanceID;
            private int m_TemplateIdex;
            private int m_Index;

            private GameObject m_GameObject;
            public int instanceID => m_InstanceID;
            public int templateIndex => m_TemplateIdex;
            public int index => m_Index;
            public GameObject gameObject => m_GameObject;
            
            private RectTransform m_Transform;
            public RectTransform rectTransform => m_Transform;

            private XInlineText m_hreftext;
            public XInlineText hreftext => m_hreftext;
            
            private RectTransform m_OriginRectTransform;

            /// <summary>
            /// Binds a fresh clone: resets scale and anchored position and names the GameObject
            /// after its instance ID. It also keeps the template's RectTransform, whose sizeDelta
            /// Active uses as the starting size.
            /// </summary>
            public void SetData(int templateIndex, GameObject gameObject, GameObject templateObj)
            {
                m_GameObject = gameObject;
                m_Transform = gameObject.GetComponent<RectTransform>();
                m_InstanceID = gameObject.GetInstanceID();

                m_TemplateIdex = templateIndex;

                m_Transform.localScale = Vector3.one;
                m_Transform.anchoredPosition = Vector2.zero;

                m_GameObject.name = m_InstanceID.ToString();

                if (m_OriginRectTransform == null)
                {
                    m_OriginRectTransform = templateObj.GetComponent<RectTransform>();
                }

                m_hreftext = this.gameObject.GetComponentInChildren<XInlineText>();

                m_GameObject.SetActive(true);
            }

            /// <summary>
            /// Binds the cell to message idx at y posY. A non-default size is applied directly; the
            /// default (0,0) makes the cell rebuild its layout to measure its content instead. The
            /// index is set even if the GameObject is gone.
            /// </summary>
            public void Active(int idx, float posY = 0.0f, Vector2 size = default(Vector2))
            {
                if (m_GameObject)
                {
                    rectTransform.sizeDelta = m_OriginRectTransform.sizeDelta;

                    if (size != default(Vector2))
                    {
                        rectTransform.sizeDelta = size;
                    }
                    else
                    {
                        UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(m_Transform);
                    }

                    rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, posY, rectTransform.localPosition.z);
                }
                this.m_Index = idx;
            }
            /// <summary>
            /// Rebuilds the cell's layout, marks the inline text dirty, and sets y to fontPos.y -
            /// fontSize.y, just below a cell at fontPos of height fontSize.y.
            /// </summary>
            public void CalculatePos(Vector3 fontPos, Vector2 fontSize)
            {
                UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(m_Transform);

                if (hreftext != null)
                {
                    hreftext.SetAllDirty();
                }

                m_Transform.localPosition = new Vector2(m_Transform.localPosition.x, fontPos.y - fontSize.y);
            }

            /// <summary>
            /// Parks the cell at a fixed far-off y instead of deactivating it, and clears its
            /// inline text.
            /// </summary>
            public void Recycle()
            {
                if (m_GameObject)
                {
                    m_Transform.localPosition = new Vector3(m_Transform.localPosition.x, -9191589f, m_Transform.localPosition.z);
                    if (hreftext != null)
                    {
                        hreftext.text = "";
                    }            
                }
            }

            public void Destroy()
            {
                GameObject.Destroy(m_GameObject);
            }
        }
    }
}
