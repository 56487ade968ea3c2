/*
 * Shows scene items as pooled GameObjects, making only those whose bounds fall inside the camera
 * frustum and recycling the rest. CreateItem records each index's template, position and bounds,
 * and ForceRefresh asks the next Update to run a visibility pass. Visible indices reuse a pooled
 * renderer of the same template, or are queued and loaded asynchronously, at most five per frame.
 * In HUD mode, items are also reported to the parent view's Lua callbacks as inside or outside a
 * sector in front of the camera. Lines between items are drawn as cubic Bezier curves on
 * LineRenderers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AssetManagement;
using System;

namespace XGUI
{

    public class XRealSceneList : XView, XIEvent
    {
        /// <summary>
        /// Maximum number of queued items whose template load is started in a single Update.
        /// </summary>
        private static int GloablFrameCreateCount = 5; 
        /// <summary>
        /// Number of segments a connecting line is split into; the Bezier parameter steps by
        /// 1/VertexCont.
        /// </summary>
        private static int VertexCont = 10;
        /// <summary>
        /// Binds one item index to a spawned GameObject; the object moves between m_ListItems, the
        /// recycle pool and the wait queue instead of being rebuilt.
        /// </summary>
        public class ListItemRenderer
        {
            private int m_Index;
            /// <summary>
            /// 窗口索引
            /// </summary>
            private int m_listIndex;
            /// <summary>
            /// Cached from the GameObject in SetInstance; this id, not the item index, is what
            /// update and recycle callbacks receive.
            /// </summary>
            private int m_InstanceID;
            private GameObject m_GameObject;
            private Transform m_Transform;
            private string m_templateName;
            public int index { get { return m_Index; } }
            /// <summary>
            /// 窗口索引
            /// </summary>
            public int listIndex { get { return m_listIndex; } }
            public int instanceID { get { return m_InstanceID; } }
            public GameObject gameObject { get { return m_GameObject; } }
            public Transform transform { get { return m_Transform; } }
            public string templateName { get { return m_templateName; } }
            /// <summary>
            /// 设置数据
            /// </summary>
            /// <param name="listIndex"></param>
            /// <param name="index"></param>
            /// <param name="templateName"></param>
            public void SetData(int listIndex, int index, string templateName)
            {
                this.m_listIndex = listIndex;
                this.m_Index = index;
                this.m_templateName = templateName;
            }
            /// <summary>
            /// Also re-caches transform and instance id, so it is called again when a pooled
            /// renderer is reused.
            /// </summary>
            public void SetInstance(GameObject gameObject)
            {
                this.m_GameObject = gameObject;
                this.m_GameObject.SetActive(true);
                this.m_Transform = gameObject.transform;
                this.m_InstanceID = gameObject.GetInstanceID();
            }
            public void Destroy()
            {
                GameObject.Destroy(this.m_GameObject);
            }
        }

        /// <summary>
        /// Passed as the first argument of every callback so the parent view can tell which list
        /// raised it.
        /// </summary>
        public int listIndex;
        /// <summary>
        /// 管理的父层级View
        /// </summary>
        public XRealSceneListView realSceneListView;


        /// <summary>
        /// 是否需要重新计算
        /// </summary>
        private bool m_Recalculate;
        /// <summary>
        /// 回收列表
        /// </summary>
        private Dictionary<string, List<ListItemRenderer>> m_RecyclePool = new Dictionary<string, List<ListItemRenderer>>();


        /// <summary>
        /// 相机渲染控制器
        /// </summary>
        private XCameraScroll _cameraScroll;
        /// <summary>
        /// item对应的库存储实际位置
        /// </summary>
        private Dictionary<int, Vector3> _itemPosition;
        /// <summary>
        /// 是否显示在hud层
        /// </summary>
        private bool _isHud;

        public XCameraScroll cameraScroll {
            get
            {
                return _cameraScroll;
            }
            set
            {
                _cameraScroll = value;
            }
        }

        public bool isHud
        {
            get { return _isHud; }
            set
            {
                if (_isHud != value)
                {
                    _isHud = value;
                }
            }
        }
        /// <summary>
        /// item对应的模板
        /// </summary>
        private Dictionary<int, string> _templateAsset;
        /// <summary>
        /// item对应bounds
        /// </summary>
        private Dictionary<int, Bounds> _itemBounds;

        /// <summary>
        /// 请求异步加载item携程
        /// </summary>
        private Dictionary<int, Coroutine> _loadTemplateContine;


        //根据场景数据生成
        private Dictionary<int, ListItemRenderer> m_ListItems;
        /// <summary>
        /// Scratch list collecting the entries handled in one Update, because the wait queue cannot
        /// be changed while it is being enumerated.
        /// </summary>
        private List<ListItemRenderer> m_Temp;
        //等待初始化的
        private Dictionary<int, ListItemRenderer> m_WaitCreateList;
        private List<int> m_WaitFrameUpdateIndexList;

        /// <summary>
        /// Parent of all item instances; lines live under a separate root so the two sets never
        /// mix.
        /// </summary>
        private GameObject _listRootObj;
        private GameObject _lineRootObj;

        /// <summary>
        /// Creates both roots at this object's local origin, so item positions and line points are
        /// in this object's local space.
        /// </summary>
        private void Awake()
        {
            if (_listRootObj == null)
            {
                GameObject content = new GameObject("Content");
                content.transform.SetParent(this.transform);
                content.transform.localPosition = Vector3.zero;
                _listRootObj = content;
            }
            if (_lineRootObj == null)
            {
                var content = new GameObject("Content_Line");
                content.transform.SetParent(this.transform);
                content.transform.localPosition = Vector3.zero;
                _lineRootObj = content;
            }
        }


        /// <summary>
        /// The recalculation flag is cleared only after the pass, because UpdateVisibleItem reads
        /// it to decide whether existing items are repositioned.
        /// </summary>
        public void Update()
        {
            if (m_Recalculate)
            {
                CheckItemVisiable();
                m_Recalculate = false;
            }
            //分帧item
            if (m_WaitCreateList != null && m_WaitCreateList.Count > 0)
            {
                if (m_Temp == null)
                {
                    m_Temp = new List<ListItemRenderer>();
                }
                // Counts handled entries; with eight queued items, five are started this frame and
                // three the next.
                int index = 0;
                //确保循环一次顺序
                foreach (var item in m_WaitCreateList)
                {
                    m_Temp.Add(item.Value);
                    UpdateWiatCreateItem(item.Key, item.Value);
                    index++;
                    if (index >= GloablFrameCreateCount)
                    {
                        break;
                    }
                }

                // Removal uses render.index, which SetData set to the same value as the dictionary
                // key.
                if (m_Temp.Count > 0)
                {
                    foreach (var item in m_Temp)
                    {
                        m_WaitCreateList.Remove(item.index);
                    }
                    m_Temp.Clear();
                }
                // Once the queue drains, the HUD sector state is refreshed for everything now
                // active.
                if (m_WaitCreateList.Count == 0)
                {
                    CheckVisiableInCameraSector();
                }
            }
        }

        

        /// <summary>
        /// 初始化插入item
        /// </summary>
        /// <param name="index"></param>
        /// <param name="tempAsset"></param>
        /// <param name="position"></param>
        public void CreateItem(int index, string tempAsset, Vector3 position,Bounds bounds)
        {
            if (_templateAsset == null)
            {
                _templateAsset = new Dictionary<int, string>();
            }
            if (_itemPosition == null)
            {
                _itemPosition = new Dictionary<int, Vector3>();
            }
            if (_itemBounds == null)
            {
                _itemBounds = new Dictionary<int, Bounds>();
            }
            // The first registration for an index wins; a later call with the same index changes
            // nothing, including position and bounds.
            if (!_templateAsset.ContainsKey(index))
            {
                _templateAsset.Add(index, tempAsset);
            }
            if (!_itemPosition.ContainsKey(index))
            {
                _itemPosition.Add(index, position);
            }
            if (!_itemBounds.ContainsKey(index))
            {
                _itemBounds.Add(index, bounds);
            }
        }

        
        /// <summary>
        /// 更新特定索引位置是否在视野内
        /// </summary>
        /// <param name="index"></param>
        protected ListItemRenderer UpdateVisibleItem(int index)
        {
            // Created lazily here, so LoadTemplateAsset and the sector check can rely on it once
            // any item has become visible.
            if (m_ListItems == null)
            {
                m_ListItems = new Dictionary<int, ListItemRenderer>();
            }
            ListItemRenderer render;
            if (!m_ListItems.TryGetValue(index, out render))
            {
                //生成一个新的
                CreateItemRenderer(index, out render);
            }
            else if (m_Recalculate)
            {
                // Runs only during a pass started by ForceRefresh, so an already active item is
                // moved to its stored position and Lua is told to refresh it.
                UpdateItemPosition(_itemPosition[index], render);
                try
                {
                    realSceneListView.onUpdateRendererLua.Invoke(listIndex, render.instanceID);
                }
                catch (Exception e)
                {
                    XLogger.ERROR(e);
                }
            }
            return render;
        }

        /// <summary>
        /// 视角移动到项目
        /// </summary>
        /// <param name="index"></param>
        /// <param name="offSetX"></param>
        /// <param name="offSetZ"></param>
        /// <param name="smoothTime"></param>
        public void ScrollToIndex(int index, float offSetX, float offSetZ,float smoothTime)
        {
            // Throws if the index was never registered through CreateItem.
            Vector3 pos = this._itemPosition[index];
            if (_cameraScroll)
            {
                // Only the ground-plane coordinates are used; an item at (10, 0, 20) with offsets
                // 1 and -2 scrolls to (11, 18).
                _cameraScroll.ScrollToPosition(new Vector2(pos.x + offSetX, pos.z + offSetZ), smoothTime);
            }

        }

        /// <summary>
        /// 检测显示到视线内的对象
        /// </summary>
        public void CheckItemVisiable()
        {
            //使用bounds检测视野中内容
            CheckVisiableInCameraByBounds();
            CheckVisiableInCameraSector();
        }
        private void CheckVisiableInCameraByBounds()
        {
            // Without a camera or any registered items there is nothing to test, and active items
            // keep their state.
            if(!_cameraScroll || !_cameraScroll.camera || _itemBounds == null)
            {
                return;
            }
            foreach (var item in _itemBounds)
            {
                // Every registered index is tested on each pass, not only active ones, so newly
                // visible items are found as well.
                if (GeometryUtility.TestPlanesAABB(cameraScroll.cameraPlane, item.Value))
                {
                    UpdateVisibleItem(item.Key);
                }
                else
                {
                    // Recycle ignores indices that are not active, so this is a no-op for items
                    // already hidden or still loading.
                    Recycle(item.Key);
                }
            }
        }

        /// <summary>
        /// 在当前扇形区域中显示元素（主要用于三大文明地图隐藏扇形区域HUD）
        /// </summary>
        public void CheckVisiableInCameraSector()
        {
            //只有当是hud图层渲染时候才显示
            if(!_isHud || !_cameraScroll || !_cameraScroll.camera || m_ListItems == null)
            {
                return;
            }

            // Each active item is reported every time as either added or removed; there is no
            // stored inside or outside state.
            foreach (var item in m_ListItems)
            {
                // Camera position is the root's local position plus the camera's local offset,
                // flattened to the ground plane on the next line.
                Vector3 cameraPos = _cameraScroll.cameraRoot.transform.localPosition + _cameraScroll.camera.transform.localPosition;
                Vector3 cameraDiect = new Vector3(cameraPos.x, 0, cameraPos.z);
                Vector3 renderPos = new Vector3(item.Value.transform.localPosition.x, 0, item.Value.transform.localPosition.z);

                // The camera terms cancel, so this is always radius times -Z: the sector's axis
                // points toward negative Z from the camera.
                Vector3 ZeroToCamera = cameraDiect + _cameraScroll.radius * -Vector3.forward - cameraDiect;
                Vector3 renderToCamera = renderPos - cameraDiect;
                float mag = Vector3.Distance(cameraDiect, renderPos);
                // Angle in degrees between that axis and the direction to the item; an item
                // exactly under the camera has a zero direction, a dot product of 0 and so 90
                // degrees.
                float angle = Mathf.Acos(Vector3.Dot(ZeroToCamera.normalized, renderToCamera.normalized))*Mathf.Rad2Deg;
                // With radius 10 and angle 30, an item 5 units toward -Z is inside (distance 5,
                // angle 0), while one 5 units toward +X is outside (angle 90).
                if (mag <= _cameraScroll.radius && angle <= _cameraScroll.angle)
                {
                    try
                    {
                        realSceneListView.onAddRendererHUDLua.Invoke(listIndex, item.Value.index);
                    }
                    catch (Exception e)
                    {
                        XLogger.ERROR(e);
                    }
                }
                else
                {
                    try
                    {
                        realSceneListView.onRemoveRendererHUDLua.Invoke(listIndex, item.Value.index);
                    }
                    catch (Exception e)
                    {
                        XLogger.ERROR(e);
                    }
                }
            }
        }

        protected void CreateItemRenderer(int index, out ListItemRenderer render)
        {
            render = null;
            List<ListItemRenderer> list;
            // Pools are keyed by template name, so a renderer is only reused for an item of the
            // same template.
            if (m_RecyclePool.TryGetValue(_templateAsset[index], out list) && list.Count > 0)
            {
                // Takes the oldest pooled renderer first.
                render = list[0];
                list.RemoveAt(0);
                //把对象名字也改变了吧
                render.SetData(this.listIndex, index, _templateAsset[index]);
                // Reactivates the reused object and re-caches its id; its position was parked far
                // away by Recycle.
                render.SetInstance(render.gameObject);
                render.gameObject.name = "ItemRenderer_" + index;
                UpdateItemPosition(_itemPosition[index], render);
                m_ListItems[index] = render;
                try
                {
                    realSceneListView.onUpdateRendererLua.Invoke(listIndex, render.instanceID);
                }
                catch (Exception e)
                {
                    XLogger.ERROR(e);
                }
            }
            else
            {
                if (m_WaitCreateList == null)
                {
                    m_WaitCreateList = new Dictionary<int, ListItemRenderer>();
                }
                // An index already queued is not queued twice; in that case render stays null and
                // the caller gets null.
                if (!m_WaitCreateList.ContainsKey(index))
                {
                    render = new ListItemRenderer();
                    render.SetData(this.listIndex, index, _templateAsset[index]);
                    m_WaitCreateList.Add(index, render);
                }
            }
        }

        /// <summary>
        /// 更新要等待创建的个数
        /// </summary>
        /// <param name="index"></param>
        /// <param name="render"></param>
        protected void UpdateWiatCreateItem(int index,ListItemRenderer render)
        {
            // Items registered without a template are dropped from the queue without loading
            // anything.
            if (string.IsNullOrEmpty(_templateAsset[index]))
            {
                return;
            }

            if (_loadTemplateContine == null)
            {
                _loadTemplateContine = new Dictionary<int, Coroutine>();
            }
            if (!_loadTemplateContine.ContainsKey(index))
            {
                // The placeholder goes in before StartCoroutine because the coroutine runs
                // synchronously until its first yield; a cached template finishes and removes the
                // entry before StartCoroutine returns.
                _loadTemplateContine.Add(index, null);
                var loadTemplateContine = StartCoroutine(LoadTemplateAsset(index, render));
                // Stores the handle only if the coroutine is still running, so a load that already
                // finished is not marked as pending again.
                if (_loadTemplateContine.ContainsKey(index))
                {
                    _loadTemplateContine[index] = loadTemplateContine;
                }
            }
        }

        public IEnumerator LoadTemplateAsset(int index, ListItemRenderer render)
        {
            if (string.IsNullOrEmpty(_templateAsset[index]))
            {
                XLogger.WARNING_Format("XRealSceneList.LoadTemplateAsset TemplateAssetName IsNullOrEmpty index:{0}", index);
                _loadTemplateContine.Remove(index);
                yield break;
            }
            GameObject asset = null;
            // A template already in the asset cache is used directly, with no yield.
            if (AssetCache.ContainsRawObject(_templateAsset[index]))
            {
                asset = AssetCache.GetRawObject<GameObject>(_templateAsset[index]);
            }
            if (!asset)
            {
                // Otherwise waits for the loader; on error the pending entry is removed and
                // nothing is created.
                AssetInternalLoader async = AssetUtility.LoadAsset<GameObject>(_templateAsset[index]);
                yield return async;

                if (!string.IsNullOrEmpty(async.Error))
                {
                    XLogger.WARNING_Format("XRealSceneList.LoadTemplateAsset load error index:{0}  {1}",index, async.Error);
                    _loadTemplateContine.Remove(index);
                    yield break;
                }
                asset = async.GetRawObject<GameObject>();
            }
            // Cleared before instantiation so the index can be queued and loaded again later.
            _loadTemplateContine.Remove(index);
            
            if (asset)
            {
                GameObject instance = null;
                {
                instance = UnityEngine.Object.Instantiate(asset, this._listRootObj.transform, false);
                }
                if (instance)
                {
                    // If a pooled renderer took this index while the load ran, it goes back to the
                    // pool and the new instance replaces it.
                    if (m_ListItems.ContainsKey(index))
                    {
                        Recycle(index);
                    }
                    m_ListItems[index] = render;
                    render.SetInstance(instance);
                    instance.name = "ItemRenderer_" + index;
                    UpdateItemPosition(_itemPosition[index],render);
                    // The instance is placed even if the item left the view during loading; the
                    // next bounds pass recycles it.
                    if (m_WaitCreateList.Count == 0)
                    {
                        CheckVisiableInCameraSector();
                    }
                    try
                    {
                        // onCreateRenderer receives the renderer object itself; if it throws, the
                        // update callback after it is skipped.
                        realSceneListView.onCreateRenderer.Invoke(listIndex, render);
                        realSceneListView.onUpdateRendererLua.Invoke(listIndex, render.instanceID);
                    }
                    catch (Exception e)
                    {
                        XLogger.ERROR(e);
                    }
                }
            }
        }

        protected void UpdateItemPosition(Vector3 position, ListItemRenderer render)
        {
            // Also re-activates the object when it is inactive; Recycle itself does not
            // deactivate.
            render.transform.localPosition = position;
            if(!render.gameObject.activeSelf)
            {
                render.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// 回收对象
        /// </summary>
        /// <param name="index"></param>
        protected void Recycle(int index)
        {
            if (m_ListItems == null)
                return;
            ListItemRenderer render;
            if (m_ListItems.TryGetValue(index, out render))
            {
                List<ListItemRenderer> list;
                // Pools are created on first use per template name.
                if (!m_RecyclePool.TryGetValue(render.templateName, out list))
                {
                    list = new List<ListItemRenderer>();
                    m_RecyclePool.Add(render.templateName, list);
                }

                // Lua is notified after pooling while the renderer's instance id is still valid,
                // and before it is removed from the active set.
                list.Add(render);
                //添加回收通知
                try
                {
                    realSceneListView.onRecycleRendererLua.Invoke(listIndex, render.instanceID);
                }
                catch (Exception e)
                {
                    XLogger.ERROR(e);
                }

                m_ListItems.Remove(index);
                // Recycled objects stay active and are parked far outside the scene instead of
                // being hidden.
                render.transform.localPosition = new Vector3(-9999, -9999, 0);
            }
        }

        /// <summary>
        /// Only sets a flag; the actual visibility pass happens in the next Update.
        /// </summary>
        public void ForceRefresh()
        {
            if (!m_Recalculate)
                m_Recalculate = true;
        }

        private Dictionary<Tuple<int,int>, LineRenderer> _lineItems;
        /// <summary>
        /// Reuses the LineRenderer keyed by the ordered pair of item indices, so calling again with
        /// the same pair redraws that line; (1, 2) and (2, 1) are separate lines.
        /// </summary>
        public void CreateLine(int itemIndex1, int itemIndex2, Vector3 point1, Vector3 point2, Vector3 tangencyPoint1, Vector3 tangencyPoint2,string materialName)
        {
            if(_lineItems == null)
            {
                _lineItems = new Dictionary<Tuple<int, int>, LineRenderer>();
            }
            LineRenderer render;
            // Tuple compares by value, so a new key instance still finds the existing renderer.
            Tuple<int,int> keyIndex = new Tuple<int, int>(itemIndex1, itemIndex2);
            if (!_lineItems.TryGetValue(keyIndex,out render))
            {
                GameObject go = new GameObject("XRealSceneListBg");
                go.transform.SetParent(_lineRootObj.transform);
                go.transform.localPosition = Vector3.zero;
                go.name = "LineRenderer_"+itemIndex1+"_"+itemIndex2;
                render = go.AddComponent<LineRenderer>();
                _lineItems.Add(keyIndex, render);
            }
            // Item points are the curve's ends and the tangency points its two inner control
            // points.
            List<Vector3> positions = this.GetBezierCurvePoints(point1, point2, tangencyPoint1, tangencyPoint2);
            Material material = XShader.GetMaterial(materialName);
            render.positionCount = positions.Count;
            // Positions are local to the line object, which sits at the origin of the line root,
            // so they share the items' coordinate space.
            render.useWorldSpace = false;
            render.material = material;
            //render平铺
            render.textureMode = LineTextureMode.Tile;
            render.SetPositions(positions.ToArray());
        }

        private List<Vector3> GetBezierCurvePoints(Vector3 itemPoint1,Vector3 itemPoint2, Vector3 tangencyPoint1, Vector3 tangencyPoint2)
        {
            // Order matters: start, first control, second control, end form a cubic Bezier.
            Vector3[] vertexPoints = new Vector3[] { itemPoint1, tangencyPoint1, tangencyPoint2, itemPoint2 };
            List<Vector3> points = new List<Vector3>();
            float index = 0f;
            // Samples t = 0, 0.1, 0.2 and so on; float rounding of the accumulated step decides
            // whether t = 1 itself is sampled.
            while (index <= 1)
            {
                points.Add(CalculateBezierCurvePoint(vertexPoints, index));
                index += 1.0f / VertexCont;
            }
            // Appending the end point guarantees the line ends exactly on itemPoint2, whatever the
            // rounding did.
            points.Add(vertexPoints[vertexPoints.Length-1]);
            return points;
        }
        private Vector3 CalculateBezierCurvePoint(Vector3[] points, float t)
        {
            // Works on a copy so the caller's control points are not overwritten.
            Vector3[] temPoints = new Vector3[points.Length];
            for (int i = 0; i < temPoints.Length; ++i)
            {
                temPoints[i] = points[i];
            }

            int len = temPoints.Length - 1;
            // Repeated interpolation between neighbours: with four points, the rounds do 3, 2 and
            // 1 lerps.
            for (int i = 0; i < len; ++i)
            {
                //循环迭代算法
                for (int j = 0; j < len - i; ++j)
                {
                    temPoints[j] = Vector3.Lerp(temPoints[j], temPoints[j + 1], t);
                }
            }
            // For t = 0.5 and points (0,0,0), (0,0,2), (2,0,2), (2,0,0), the rounds give (0,0,1),
            // (1,0,2), (2,0,1), then (0.5,0,1.5), (1.5,0,1.5), and finally (1,0,1.5).
            return temPoints[0];
        }
    }
}
