/*
 * Lays out gift items in a grid inside an XScrollRect and reveals them one at a time, optionally
 * scaling each one in with a DOTween tween. PlayGiftAnim clears the previous layout, then a
 * coroutine places one index per delay: it computes the cell, grows the content, scrolls to the
 * bottom and takes a renderer from the recycle pool or a new template instance. Stored positions
 * let scrolling recycle items outside the viewport and recreate those that come back.
 * ShowGiftImmediately hands the remaining indices to Update, which builds them in batches per
 * frame.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using AssetManagement;

namespace XGUI
{
    public class XGiftView : XView
    {
        /// <summary>
        /// Asset path loaded from Start by LoadTemplateAsset; when the load reports no error, the
        /// result replaces m_Template.
        /// </summary>
        [SerializeField]
        private string                          m_TemplateAsset = "GUI_Good_Item.prefab";
        [SerializeField]
        private GameObject                      m_Template;
        [SerializeField]  
        private int                             m_DataCount;
        /// <summary>
        /// Used throughout as the number of items per horizontal line (columns); m_TotalLine is
        /// derived from it and m_DataCount by CalculateTotalLine.
        /// </summary>
        [SerializeField]        
        private int                             m_TotalRow;
        private int                             m_TotalLine;
        /// <summary>
        /// Filled from the template's sizeDelta by the itemSize getter; stays zero until a template
        /// exists.
        /// </summary>
        private Vector2                         m_itemSize = Vector2.zero;
        /// <summary>
        /// Grid step between neighbouring cells, x across and y down; the item itself can be a
        /// different size.
        /// </summary>
        [SerializeField]
        private Vector2                         m_Size = new Vector2(128, 100);
        /// <summary>
        /// Overwritten with the height of the last positioned renderer; IsVistable uses it as the
        /// distance above the viewport at which an item counts as out of view.
        /// </summary>
        private float                           m_RenderHigt = 86;          //itemRender高度        
        [SerializeField]
        private float                           m_DelayTime = 0.12f;
        [SerializeField]
        private float                           m_FastDelayTime = 0.08f;
        /// <summary>
        /// Duration of the scale tween from m_StartScale to m_EndScale; a value above zero also
        /// gives new items a centred pivot and shifts positions by half the item size.
        /// </summary>
        [Tooltip("参数小于0即不播放礼物Tween")]
        public float                            m_TweenSpeed = -1f;
        public Vector3                          m_StartScale = Vector3.one;
        public Vector3                          m_EndScale = Vector3.one;
        /// <summary>
        /// Once m_DataCount reaches this count, m_FastDelayTime is used instead of m_DelayTime;
        /// with the defaults, 10 or more gifts appear every 0.08 s.
        /// </summary>
        [SerializeField]
        public int                              m_FastCount = 10;
        private float                           delayTime = 0;        
        private bool                            isShowTween = false;
        /// <summary>
        /// Index most recently laid out; ShowGiftImmediately queues everything after it.
        /// </summary>
        private int                             m_CurShowIndex = -1;
        /// <summary>
        /// When set, recycled items are deactivated; otherwise they stay active, their tween is
        /// killed and they are parked at (-999, -999).
        /// </summary>
        [SerializeField]
        private bool                            m_RecycleDeActive;
        private XScrollRect                     m_ScrollView;
        private Coroutine                       coroutine;
        private XListView.ListEvent             m_OnUpdateRenderer = new XListView.ListEvent();
        private XListView.ListEvent             m_OnRecycleRenderer = new XListView.ListEvent();
        private XListView.ListEvent             m_OnCreateRenderer = new XListView.ListEvent();
        /// <summary>
        /// Renderers currently shown, keyed by data index; m_ListItemPositions keeps the position
        /// of every item laid out so far, and m_RecyclePool holds renderers ready for reuse.
        /// </summary>
        private Dictionary<int, XListView.ListItemRenderer> m_ListItems;
        private Dictionary<int, Vector2>        m_ListItemPositions;
        private Queue<XListView.ListItemRenderer>  m_RecyclePool;
        /// <summary>
        /// Set when the reveal has run to the end or ShowGiftImmediately has taken over; SetPause
        /// does nothing once it is true.
        /// </summary>
        public bool IsAnimationEnd = false;

        private XListView.ListEventLua          m_OnUpdateRendererLua = new XListView.ListEventLua();
        private XListView.ListEventLua          m_OnRecycleRendererLua = new XListView.ListEventLua();

        /// <summary>
        /// Content position at the previous scroll callback, used to tell the scroll direction.
        /// </summary>
        private Vector2                         curScrollPos = Vector2.zero;
        private bool                            m_Pause = false;

        //延时创建每帧队列个数限制
        private int                             m_WaitCreateCount = 10;
        /// <summary>
        /// Indices waiting for Update to build them; m_Temp collects those handled in a frame so
        /// they can be removed after the loop.
        /// </summary>
        private List<int>                       m_WaitCreateList = new List<int>();
        private List<int>                       m_Temp;

        /// <summary>
        /// Set when PlayGiftAnim is called before Start has found the scroll view, so Start replays
        /// it.
        /// </summary>
        private bool                            b_IsStartPlayGiftAnim;

        public string templateAsset
        {
            get { return m_TemplateAsset; }
            set
            {
                if (m_TemplateAsset == value)
                    return;
            
                m_TemplateAsset = value;
            }
        }

        //数据个数
        public int dataCount
        {
            get { return m_DataCount; }
            set
            {
                // Only a changed value recalculates the line count, and setting it to 0 recycles
                // every shown item.
                if (m_DataCount != value)
                {
                    m_DataCount = value;
                    CalculateTotalLine();
                }
            }
        }

        //行数
        public int totalRow
        {
            get { return m_TotalRow; }
            set
            {
                if (m_TotalRow != value)
                {
                    m_TotalRow = value;
                    CalculateTotalLine();
                }
            }
        }

        //item的大小
        private Vector2 itemSize
        {
            get
            {
                // Read lazily because m_Template can arrive later from the asset load.
                if (m_itemSize == Vector2.zero && m_Template != null)
                    m_itemSize = m_Template.GetComponent<RectTransform>().sizeDelta;

                return m_itemSize;
            }
        }

        //更新事件
        public XListView.ListEvent onUpdateRenderer
        {
            get { return m_OnUpdateRenderer; }
        }

        //回收事件
        public XListView.ListEvent onRecycleRenderer
        {
            get { return m_OnRecycleRenderer; }
        }

        //创建事件
        public XListView.ListEvent onCreateRenderer
        {
            get { return m_OnCreateRenderer; }
        }

        //更新事件
        public XListView.ListEventLua onUpdateRendererLua
        {
            get { return m_OnUpdateRendererLua; }
        }

        //回收事件
        public XListView.ListEventLua onRecycleRendererLua
        {
            get { return m_OnRecycleRendererLua; }
        }

        public bool Pause
        {
            get { return m_Pause; }
        }

        public int waitCreateCount
        {
            get { return m_WaitCreateCount; }
            set { m_WaitCreateCount = value; }
        }
    
        //初始化
        public override void Start()
        {
            // Hides the template so it is never shown itself, then starts loading m_TemplateAsset;
            // the load coroutine calls PlayGiftAnim when it finishes. A PlayGiftAnim requested
            // before this point is replayed here.
            if (m_ScrollView == null)
            {
                m_ScrollView = gameObject.GetComponent<XScrollRect>();
            }

            if (m_ListItems == null)
            {
                m_ListItems = new Dictionary<int, XListView.ListItemRenderer>();
            }

            if (m_RecyclePool == null)
            {
                m_RecyclePool = new Queue<XListView.ListItemRenderer>();
            }

            if (m_Template)
            {
                m_Template.SetActive(false);
            }

            CalculateTotalLine();

            if (!string.IsNullOrEmpty(m_TemplateAsset))
            {
                LoadTemplateAsset();
            }

            if(b_IsStartPlayGiftAnim)
            {
                PlayGiftAnim();
                b_IsStartPlayGiftAnim = false;
            }
        }

        //刷新列表
        public void Update()
        {
            // Builds the indices queued by ShowGiftImmediately. The counter is checked after an
            // index is built and recorded, so a frame handles up to waitCreateCount + 1 indices
            // (11 with the default of 10). Handled indices are removed after the loop so the
            // loop's indexing is not shifted.
            if(m_WaitCreateList.Count > 0)
            {
                int count = 0;
                for(int i = 0;i < m_WaitCreateList.Count;i++)
                {
                    int idx = m_WaitCreateList[i];
                    PlayGiftAnimRecursion(idx);

                    if (m_Temp == null)
                        m_Temp = new List<int>();

                    m_Temp.Add(idx);

                    if (++count > waitCreateCount)
                        break;
                }

                if(m_Temp.Count > 0)
                {
                    for(int i = 0;i < m_Temp.Count;i++)
                    {
                        if (m_WaitCreateList.Contains(m_Temp[i]))
                            m_WaitCreateList.Remove(m_Temp[i]);
                    }
                    m_Temp.Clear();
                }
            }
        }

        //播放动画
        public void PlayGiftAnim()
        {
            // Needs data, a column count and a template; without the scroll view the request is
            // deferred to Start. Each call recycles the previous layout and restarts the reveal
            // from index 0.
            if (m_TotalRow == 0 || m_DataCount == 0 || m_TotalLine == 0)
                return;

            if (m_Template == null || m_Template.IsNull())
                return;

            if(m_ScrollView == null)
            {
                b_IsStartPlayGiftAnim = true;
                return;
            }

            // A tween speed of 0 or below lays items out without scaling.
            isShowTween = m_TweenSpeed > 0;
            IsAnimationEnd = false;
            Recycles();
            Initialize();

            if (coroutine != null)
                StopCoroutine(coroutine);

            coroutine = StartCoroutine(DelayCallCoroutine());
        }

        public void SetPause(bool value)
        {
            // Pausing holds DelayCallCoroutine after its current delay; it has no effect once the
            // reveal has ended.
            if (IsAnimationEnd)
                return;

            m_Pause = value;
        }

        //直接显示
        public void ShowGiftImmediately()
        {
            // Stops the timed reveal and queues every index after m_CurShowIndex for Update; with
            // 20 gifts and index 7 last shown, indices 8 to 19 are queued. Nothing happens if no
            // reveal was started or it already ended.
            if (coroutine == null)
                return;

            if (IsAnimationEnd)
                return;

            StopCoroutine(coroutine);

            for (int i = m_CurShowIndex + 1; i < m_DataCount; i++)
            {
                m_WaitCreateList.Add(i);
            }

            IsAnimationEnd = true;
        }

        private void Initialize()
        {
            // Chooses the per-item delay, scrolls to the top, subscribes to scroll changes and
            // records the starting content position for direction tracking.
            if (m_DataCount >= m_FastCount)
                delayTime = m_FastDelayTime;
            else
                delayTime = m_DelayTime;

            m_ScrollView.ScrollToTop(0f);
            m_ScrollView.onValueChanged.AddListener(OnScrollValueChanged);
            curScrollPos = m_ScrollView.content.anchoredPosition;

            m_CurShowIndex = 0;
            m_Pause = false;
        }

        private IEnumerator DelayCallCoroutine()
        {
            // Lays out one item, waits the chosen delay, then waits while paused before the next;
            // the end flag is set only after the last index.
            for (int i = 0; i < m_DataCount; i++)
            {
                PlayGiftAnimRecursion(i);
                yield return new WaitForSeconds(delayTime);
                yield return new WaitUntil(() =>
                {
                    return !m_Pause;
                });
            }
            IsAnimationEnd = true;
        }

        protected virtual void OnScrollValueChanged(Vector2 normalizedPosition)
        {
            // Any scroll change runs the recycling pass; the normalized position itself is not
            // used.
            UpdateHorizontalAndVertical();
        }

        private void PlayGiftAnimRecursion(int index)
        {
            m_CurShowIndex = index;

            //计算排在第几列
            int row = CalculateRow(index + 1);
            //计算排在第几行
            int line = CalculateLine(index + 1);

            //根据所处行  计算content实际高度 content大小
            float height = (line - 1) * m_Size.y + itemSize.y;
            // Width spans all columns: (m_TotalRow - 1) steps plus one item width.
            m_ScrollView.content.sizeDelta = new Vector2((m_TotalRow - 1) * m_Size.x + itemSize.x, height);
            m_ScrollView.ScrollToBottom(0.1f);

            // A last line that is not full is centred. With m_TotalRow 4, m_Size.x 128 and 6
            // gifts, remain is 2, and the items in columns 1 and 2 get x 128 and 256, the middle
            // two of the full-line positions 0, 128, 256, 384; a single leftover item gets x 192.
            XListView.ListItemRenderer render;

            //数据总数/行数
            int remain = m_DataCount % m_TotalRow;
            //最终x 轴坐标
            float posx = 0;
            //最终y 轴坐标
            float posy = -((line - 1)) * m_Size.y;

            //如果列数是最后一列  且不正好铺满
            if (m_TotalLine == line && remain != 0)
            {
                //最后一列 即无右边item 向左移动
                posx = (m_TotalRow * m_Size.x) / 2 - (-row + (int)(remain / 2) + 1) * m_Size.x - m_Size.x / 2 * (remain % 2);
            }
            else//根据行数  列数计算坐标
            {
                // Full lines place columns m_Size.x apart from 0; the first term is the float
                // remainder of m_Size.x / 2 * m_TotalRow by 2, which is 0 for the defaults.
                posx = (m_Size.x / 2 * m_TotalRow) % 2 + (row - 1) * m_Size.x;
            }

            // With a tween the pivot is the item centre, so the position moves by half the item
            // size to keep the same cell.
            posx = isShowTween ? posx + itemSize.x / 2 : posx;
            posy = isShowTween ? posy - itemSize.y / 2 : posy;

            //创建render
            Vector3 pos = new Vector3(posx, posy);
            CreateItemRenderer(index, pos, out render);

            if (render.gameObject == null)
                return;

            if (isShowTween)
            {
                // Toggling the object off and on and killing earlier tweens restarts a reused
                // renderer before it scales from m_StartScale to m_EndScale.
                if (render.gameObject.activeSelf)
                    render.gameObject.SetActive(false);
                render.transform.DOKill();
                render.gameObject.SetActive(true);
                render.transform.localScale = m_StartScale;

                render.transform.DOScale(m_EndScale, m_TweenSpeed);
            }
            else
            {
                render.gameObject.transform.localScale = Vector3.one;
            }

            if (m_ListItemPositions == null)
                m_ListItemPositions = new Dictionary<int, Vector2>();

            // Only the first position per index is kept; the scroll pass recreates items from
            // these.
            if (!m_ListItemPositions.ContainsKey(index))
            {
                m_ListItemPositions.Add(index, pos);
            }
        }

        //创建 item
        protected void CreateItemRenderer(int index, Vector2 position, out XListView.ListItemRenderer render)
        {
            // Reuses a pooled renderer when one exists, otherwise instantiates the template under
            // the content. Only new instances get the anchor, the pivot and the create event, so a
            // pooled one keeps the pivot chosen when it was made. Both paths then position the
            // item, record its height in m_RenderHigt, fire the update events and register it
            // under the index if absent.
            render = null;
            if (m_RecyclePool != null && m_RecyclePool.Count > 0)
            {
                render = m_RecyclePool.Dequeue();
                render.SetData(index, render.gameObject);
                render.gameObject.name = "ItemRenderer" + index;
                if (!render.gameObject.activeSelf)
                    render.gameObject.SetActive(true);           
            }
            else
            {
                render = new XListView.ListItemRenderer();
                render.SetData(index, Instantiate<GameObject>(m_Template, m_ScrollView.content, false));
                render.gameObject.name = "ItemRenderer" + index;
                if (!render.gameObject.activeSelf)
                    render.gameObject.SetActive(true);

                //设置 item的锚点和轴心
                render.transform.anchorMax = render.transform.anchorMin = new Vector2(0, 1);

                // Centred pivot when tweening so the scale grows from the middle; top-left
                // otherwise to match the grid coordinates.
                float pivotX = isShowTween ? 0.5f : 0;
                float pivotY = isShowTween ? 0.5f : 1;
                render.transform.pivot = new Vector2(pivotX, pivotY);

                m_OnCreateRenderer.Invoke(render);
            }

            //设置 位置
            render.transform.localPosition = position;
            m_RenderHigt = render.transform.sizeDelta.y;
            InvokeUpdateEvent(render);
            if(render != null && !m_ListItems.ContainsKey(index))
                m_ListItems.Add(index, render); 
        }

        //刷新事件
        private void InvokeUpdateEvent(XListView.ListItemRenderer render)
        {
            // Listener exceptions are logged so a failing handler does not stop layout; the Lua
            // event receives the renderer's instance id.
            try
            {
                m_OnUpdateRenderer.Invoke(render);
                m_OnUpdateRendererLua.Invoke(render.instanceID);
            }
            catch (System.Exception ex)
            {
                XLogger.ERROR(ex);
            }
        }

        //计算排在第几列
        private int CalculateRow(int index)
        {
            // Takes a 1-based position and returns its 1-based column: with m_TotalRow 4, position
            // 4 gives 4 and 5 gives 1.
            int row = 0;
            int remain = index % m_TotalRow;
            if (remain == 0)
                row = m_TotalRow;
            else
                row = remain;
            return row; ;
        }

        //计算排在第几行
        private int CalculateLine(int index)
        {
            // 1-based line for a 1-based position, rounded up: with m_TotalRow 4, positions 1 to 4
            // give 1 and 5 gives 2.
            int line = 0;
            int remain = index / m_TotalRow;
            if (index % m_TotalRow == 0)
                line = remain;
            else
                line = Mathf.FloorToInt(remain) + 1;
            return line;
        }

        //计算行数反转
        private int CalculateRowReverse(int index)
        {
            // Column when the partial line comes first: with 6 gifts and m_TotalRow 4, positions 1
            // and 2 take columns 1 and 2, then positions 3 to 6 take columns 1 to 4.
            int row = 0;
            //如果能铺满屏幕
            if (m_DataCount % m_TotalRow == 0)
            {
                int remain = index % m_TotalRow;
                if (remain == 0)
                    row = m_TotalRow;
                else
                    row = remain;
            }
            else//如果不能铺满屏幕
            {
                //如果 总数小于总行数
                if(m_DataCount <= m_TotalRow)
                {
                    int remain1 = index % m_TotalRow;
                    if (remain1 == 0)
                        row = m_TotalRow;
                    else
                        row = remain1;
                }
                else
                {
                    //数据总数/行数
                    int remainder = m_DataCount % m_TotalRow;

                    //如果 索引小于余数
                    if (index <= remainder)
                    {
                        row = index;
                    }
                    else
                    {
                        int remain = (index - remainder) % m_TotalRow;
                        if (remain == 0)
                            row = m_TotalRow;
                        else
                            row = remain;
                    }
                }                
            }

            return row;
        }

        //计算列数反转
        private int CalculateLineReverse(int index)
        {
            int line = 0;

            //如果能铺满屏幕
            if(m_DataCount % m_TotalRow == 0)
            {
                int remain = index / m_TotalRow;
                if (index % m_TotalRow == 0)
                    line = remain;
                else
                    line = Mathf.FloorToInt(remain) + 1;
            }
            else//如果不能铺满屏幕
            {
                //数据总数/行数
                int remainder = m_DataCount % m_TotalRow;

                //如果 索引小于余数
                if(index <= remainder)
                {
                    line = 1;
                }
                else
                {
                    int remain = (index - remainder) / m_TotalRow;
                    if((index - remainder) % m_TotalRow == 0)
                        line = remain + 1;
                    else
                        line = Mathf.FloorToInt(remain) + 2;
                }
            }

            return line;
        }

        //计算总行数
        private void CalculateTotalLine()
        {
            // Zero gifts or zero columns recycle everything and leave m_TotalLine as it was, which
            // also keeps the division below from dividing by zero. Otherwise the line count is
            // rounded up: 6 gifts in 4 columns give 2.
            if (m_TotalRow == 0 || m_DataCount == 0)
            {
                Recycles();
                return;
            }

            int ret = m_DataCount / m_TotalRow;
            if (m_DataCount % m_TotalRow == 0)
                m_TotalLine = ret;
            else
                m_TotalLine = Mathf.FloorToInt(ret) + 1;
        }

        //是否可见
        private bool IsVistable(float offsety)//offsety 应该是这个itemRender的上边和content父物体上边的距离
        {
            // Returns true when the item lies outside the viewport, and callers recycle it then.
            // px is the item's top edge relative to the viewport top, with the centred tween pivot
            // shifted back by half a height; the item counts as out when about one item height
            // above the top or at least a viewport height below it.
            Vector2 scrollViewSize = m_ScrollView.viewport.rect.size;//ScrollView大小
            float px = (isShowTween ? offsety + itemSize.y / 2 : offsety) + m_ScrollView.content.anchoredPosition.y;
            if (px >= m_RenderHigt - 1 || Mathf.Abs(px) >= scrollViewSize.y)
                return true;
            return false;
        }

        //滑动动态更新列表 回收显示
        protected void UpdateHorizontalAndVertical()
        {
            // Walks every laid-out position: items outside the viewport are recycled, and missing
            // items inside it are rebuilt, from the pool when possible, at their stored position.
            if (m_DataCount < 1)
                return;

            if (m_ListItemPositions == null)
                return;

            if (m_ListItems == null)
                m_ListItems = new Dictionary<int, XListView.ListItemRenderer>();

            //计算滑动
            float padding = m_ScrollView.content.anchoredPosition.y - curScrollPos.y;
            // padding is the change in content y since the last call; it only chooses whether
            // positions are walked forward or from the highest index down.
            curScrollPos = m_ScrollView.content.anchoredPosition;

            //向上滑动
            if (padding >= 0)
            {
                foreach (KeyValuePair<int, Vector2> pair in m_ListItemPositions)
                {
                    if (IsVistable(pair.Value.y))
                    {
                        if (m_ListItems.ContainsKey(pair.Key))
                        {
                            Recycle(pair.Key);
                            m_ListItems.Remove(pair.Key);
                        }
                    }
                    else
                    {
                        if (!m_ListItems.ContainsKey(pair.Key))
                        {
                            XListView.ListItemRenderer render = new XListView.ListItemRenderer();
                            CreateItemRenderer(pair.Key, pair.Value, out render);
                        }
                    }
                }
            }
            //向下滑动
            else
            {
                // Reads each stored position by its index key, from the highest index down.
                for (int i = m_ListItemPositions.Count - 1; i >= 0; i--)
                {
                    var pair = m_ListItemPositions[i];
                    if (IsVistable(pair.y))
                    {
                        if (m_ListItems.ContainsKey(i))
                        {
                            Recycle(i);
                            m_ListItems.Remove(i);
                        }
                    }
                    else
                    {
                        if (!m_ListItems.ContainsKey(i))
                        {
                            XListView.ListItemRenderer render = new XListView.ListItemRenderer();
                            CreateItemRenderer(i, pair, out render);
                        }
                    }
                }
            }
        }

        //加载模板
        public void LoadTemplateAsset()
        {
            // StopAllCoroutines also stops a running reveal; the load restarts it through
            // PlayGiftAnim.
            if (string.IsNullOrEmpty(m_TemplateAsset))
                return;
            StopAllCoroutines();
            StartCoroutine(LoadCoroutine());
        }

        private IEnumerator LoadCoroutine()
        {
            // A failed load keeps any template already assigned; PlayGiftAnim runs either way and
            // returns early without a template.
            var loader = AssetUtility.LoadAsset<GameObject>(m_TemplateAsset);
            if (loader == null)
                yield break;
            yield return loader;
            if (string.IsNullOrEmpty(loader.Error))
                m_Template = loader.GetRawObject<GameObject>();

            PlayGiftAnim();
        }

        //将itemRender放入对象池中
        private void Recycle(int idx)
        {
            // Moves a shown renderer into the pool, removes it from m_ListItems and fires both
            // recycle events; an index that is not shown is ignored.
            if (m_ListItems == null)
                return;

            XListView.ListItemRenderer comp = null;
            if (m_ListItems.TryGetValue(idx, out comp))
            {
                if (m_RecyclePool == null)
                    m_RecyclePool = new Queue<XListView.ListItemRenderer>();

                m_RecyclePool.Enqueue(comp);
                m_ListItems.Remove(idx);
                m_OnRecycleRenderer.Invoke(comp);
                m_OnRecycleRendererLua.Invoke(comp.instanceID);

                if (m_RecycleDeActive)
                {
                    comp.gameObject.SetActive(false);
                }
                else
                {
                    comp.transform.DOKill();
                    comp.transform.localScale = m_EndScale;
                    comp.transform.localPosition = new Vector3(-999, -999, 0);
                }
            }
        }

        //回收全部
        private void Recycles()
        {
            // Pools every shown item that has a stored position, then drops the position table so
            // the scroll pass stops until new items are laid out. Any renderer still in
            // m_ListItems afterwards is destroyed instead of pooled.
            if (m_ListItems == null)
                return;

            if (m_ListItemPositions != null)
            {
                foreach (KeyValuePair<int, Vector2> pair in m_ListItemPositions)
                {
                    if (m_ListItems.ContainsKey(pair.Key))
                        Recycle(pair.Key);
                }

                m_ListItemPositions.Clear();
                m_ListItemPositions = null;
            }

            if (m_ListItems != null)
            {
                foreach (KeyValuePair<int, XListView.ListItemRenderer> pair in m_ListItems)
                {
                    pair.Value.transform.DOKill();
                    pair.Value.Destroy();
                }
                m_ListItems.Clear();
            }          
        }

        //回收全部
        public void RecyclesAll()
        {
            // Stops the reveal first so the coroutine lays out no further items.
            if (coroutine != null)
                StopCoroutine(coroutine);

            Recycles();
        }

        //清空
        public void ClearAll()
        {
            // Unlike Recycles, this also destroys the pooled renderers, leaving nothing to reuse.
            if (coroutine != null)
                StopCoroutine(coroutine);

            if (m_RecyclePool != null)
            {
                while (m_RecyclePool.Count > 0)
                {
                    XListView.ListItemRenderer render = m_RecyclePool.Dequeue();
                    render.Destroy();
                }
                m_RecyclePool.Clear();
            }

            if (m_ListItemPositions != null)
            {
                m_ListItemPositions.Clear();
                m_ListItemPositions = null;
            }

            if (m_ListItems != null)
            {
                foreach (KeyValuePair<int, XListView.ListItemRenderer> pair in m_ListItems)
                {
                    pair.Value.transform.DOKill();
                    pair.Value.Destroy();
                }
                m_ListItems.Clear();
            }         
        }

        public override void OnDestroy()
        {
            // The template is released through AssetUtility only when AssetCache holds it;
            // otherwise it is left as is.
            if (m_Template != null && AssetCache.ContainsRawObject(m_Template))
            {
                AssetUtility.DestroyAsset(m_Template, 0f);
                m_Template = null;
                m_TemplateAsset = null;
            }

            ClearAll();

            // Listeners are removed and the events released once the renderers are gone.
            if (m_OnRecycleRenderer != null)
            {
                m_OnRecycleRenderer.RemoveAllListeners();
                m_OnRecycleRenderer = null;
            }

            if (m_OnUpdateRenderer != null)
            {
                m_OnUpdateRenderer.RemoveAllListeners();
                m_OnUpdateRenderer = null;
            }

            m_OnCreateRenderer.RemoveAllListeners();
            m_OnCreateRenderer = null;

            m_OnUpdateRendererLua.RemoveAllListeners();
            m_OnUpdateRendererLua = null;

            m_OnRecycleRendererLua.RemoveAllListeners();
            m_OnRecycleRendererLua = null;
        }
    }
}
