/*
 * Shows an off-screen 3D scene behind a UI view. The scene is taken from an object pool or loaded
 * asynchronously, then placed under a root object far from the origin that survives scene loads.
 * Template lists are created on demand for each index and filled from the Lua-facing structs. Each
 * camera move syncs an optional minimap and asks every list to check its item visibility. Presses
 * are raycast through the GUI camera into the scene camera and raise Lua events with a list index
 * and an item instance id. OnInitialize must run before GetTemplateList, because new lists are
 * parented under the root it creates.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using AssetManagement;
using PelviZa;
using XLua;
using Object = UnityEngine.Object;

namespace XGUI
{
    /// <summary>
    /// 该类是可以展示美术模板的ListView
    /// </summary>
    [RequireComponent(typeof(XCameraScroll), typeof(XTouchClick))]
    public class XRealSceneListView : XView, XIEvent
    {
        /// <summary>
        /// Invoked after the scene is taken from the pool or after the async load ends, including
        /// when the load reported an error and no scene was created.
        /// </summary>
        public UnityAction onSceneLoadFinish { get; set; }

        /// <summary>
        /// The pointer down, up and click events are raised here with the list index and the
        /// GameObject instance id of the item that was hit.
        /// </summary>
        public ListEventLua onUpdateRendererLua => m_OnUpdateRendererLua;

        public ListEventLua onClickRendererLua => m_onClickRendererLua;

        public ListEventLua onRemoveRendererHUDLua => m_onRemoveRendererHUDLua;

        public ListEventLua onAddRendererHUDLua => m_onAddRendererHUDLua;

        public ListEventLua onPointDownRendererLua => m_onPointDownRendererLua;

        public ListEventLua onPointUpRendererLua => m_onPointUpRendererLua;

        public ListEventLua onRecycleRendererLua => m_OnRecycleRendererLua;
        
        public ListEvent onCreateRenderer => m_OnCreateRenderer;
        
        /// <summary>
        /// A value of -1 in both means no press is pending; onPointerDownFunc sets the pair
        /// together and release or drag clears it together.
        /// </summary>
        private int _clickListIndex = -1, _clickItemIntenceId = -1;
        /// <summary>
        /// Seconds a press must be held before camera dragging is locked; Update compares it with
        /// _clickInterval. At 60 fps, 19 frames (about 0.317 s) pass it, while 18 frames (exactly
        /// 0.3) do not.
        /// </summary>
        private float _clickSensitivity = 0.3f;

        private GameObject _rootObj, _sceneRootObj;
        private GameObject _sceneObj;
        private AssetInternalLoader _loader;
        private Transform _cameraTrans;
        private Camera _sceneCamera;
        
        /// <summary>
        /// One list per list index, created by GetTemplateList and walked on every camera move.
        /// </summary>
        private Dictionary<int, XRealSceneList> _templateDic = new Dictionary<int, XRealSceneList>();

        public void OnInitialize()
        {
            InitRootTrans();
            TryLoadScene();
        }
        
        /// <summary>
        /// The null checks cover the time before the async load has produced the scene and camera.
        /// </summary>
        public void OnEnabled()
        {
            if (_sceneCamera)
                _sceneCamera.enabled = true;
            if(_sceneObj)
                _sceneObj.SetActive(true);
        }

        public void OnDisable()
        {
            if (_sceneCamera)
                _sceneCamera.enabled = false;
            if(_sceneObj)
                _sceneObj.SetActive(false);
        }

        public override void OnDestroy()
        {
            // Unsubscribing first means a load that finishes after destruction no longer reaches
            // onSceneLoadDone.
            if (_loader != null)
                _loader.onComplete -= onSceneLoadDone;
            ClearEvent();
            // The scene and every template list are parented under this root, so they are
            // destroyed with it.
            Destroy(_rootObj);
        }

        public override void ClearEvent()
        {
            // Only the create and update events are emptied here, along with the scroll's own
            // events; the other Lua events keep their listeners.
            base.ClearEvent();
            if (onSceneLoadFinish != null)
            {
                onSceneLoadFinish = null;
            }
            if (m_OnCreateRenderer != null)
            {
                m_OnCreateRenderer.RemoveAllListeners();
                m_OnCreateRenderer = null;
            }
            if (m_OnUpdateRendererLua != null)
            {
                m_OnUpdateRendererLua.RemoveAllListeners();
                m_OnUpdateRendererLua = null;
            }
            if(_cameraScroll != null)
            {
                _cameraScroll.ClearEvent();
            }
        }

        /// <summary>
        /// Runs a per-frame press state machine. It accumulates hold time, locks camera dragging
        /// once the hold exceeds the sensitivity, and ends a pending press when the scroll starts
        /// dragging.
        /// </summary>
        private void Update()
        {
            if (_isClick)
            {
                _clickInterval += Time.deltaTime;
            }
            if (_clickInterval > _clickSensitivity && _clickListIndex != -1 && _clickItemIntenceId != -1)
            {
                _cameraScroll.enableDrag = false;
            }
            if (_clickListIndex != -1 && _clickItemIntenceId != -1 && _cameraScroll != null && _cameraScroll.dragging)
            {
                // A press that turns into a drag raises only point-up, not click, so Lua does not
                // treat it as a click.
                onPointUpRendererLua.Invoke(_clickListIndex, _clickItemIntenceId);
                _cameraScroll.enableDrag = true;
                _clickListIndex = -1;
                _clickItemIntenceId = -1;
                _isClick = false;
                _clickInterval = 0;
            }
        }

        #region Init

        private void InitRootTrans()
        {
            // The guard stops a repeated initialize from creating a second root.
            if (_rootObj == null)
            {
                _rootObj = new GameObject("XRealSceneList");
                // SetTemplateListItem adds this root position to each item's bounds.
                _rootObj.transform.position = new Vector3(-5000,-5000,0);
                _sceneRootObj = new GameObject("SceneRoot");
                _sceneRootObj.transform.SetParent(_rootObj.transform);
                _sceneRootObj.transform.localPosition = Vector3.zero;
                // 怪物的触碰检测
                GetComponent<XTouchClick>().onPointerDown = onPointerDownFunc;
                GetComponent<XTouchClick>().onPointerUp = onPointerUpFunc;
                // The root outlives scene changes and is removed only in OnDestroy.
                DontDestroyOnLoad(_rootObj);
            }
        }

        private void TryLoadScene()
        {
            // If the pool returns null, the asset named _SceneAssetName is loaded instead.
            GameObjectPool pool = GopManager.Instance.TryGet(GopManager.GUIAvatarScene);
            _sceneObj = pool.Get(_SceneAssetName);
            if (_sceneObj != null)
            {
                // On the pooled path, setup and onSceneLoadFinish run synchronously inside
                // OnInitialize, so a listener added afterwards misses the callback.
                InitScene();
                InitCamera();
                if (onSceneLoadFinish != null)
                {
                    onSceneLoadFinish();
                }
            }
            else
            {
                _loader = AssetUtility.LoadAsset<GameObject>(_SceneAssetName);
                _loader.onComplete += onSceneLoadDone;
            }
        }

        /// <summary>
        /// The handler is removed even on load error. Scene setup is then skipped, but the finish
        /// callback still fires.
        /// </summary>
        private void onSceneLoadDone(AssetInternalLoader load)
        {
            if (string.IsNullOrEmpty(load.Error))
            {
                _sceneObj = load.Instantiate<GameObject>();
            }
            _loader.onComplete -= onSceneLoadDone;
            if (_sceneObj != null)
            {
                InitScene();
                InitCamera();
            }
            if (onSceneLoadFinish != null)
            {
                onSceneLoadFinish();
            }
        }

        private void InitScene()
        {
            // Zeroing the local position after parenting puts the scene at the root's offset.
            _sceneObj.transform.SetParent(_sceneRootObj.transform);
            _sceneObj.SetActive(true);
            _sceneObj.transform.localPosition = Vector3.zero;
        }

        private void InitCamera()
        {
            // Expects a child named "Camera" whose first child carries the Camera. If it is
            // absent, _sceneCamera stays null and onPointerDownFunc skips raycasting.
            _cameraTrans = _sceneObj.transform.Find("Camera");
            if (_cameraTrans)
            {
                _sceneCamera = _cameraTrans.GetChild(0).TryGetComponent<Camera>();
                _cameraScroll.cameraRoot = _cameraTrans;
                // Every camera move now drives onCmaeraMoveCheck.
                _cameraScroll.onCameraMove.AddListener(onCmaeraMoveCheck);
                _cameraScroll.camera = _sceneCamera;
                GMEntityManager.HUD_SetCamera(_sceneCamera, 2);
            }
        }

        private void onPointerDownFunc(PointerEventData point)
        {
            RaycastHit hit;
            if (_sceneCamera != null && Physics.Raycast(ScreenPointToScene(point.position), out hit))
            {
                // Only hits on objects with an XView count. The owning list is looked up two
                // parents above the hit transform, so items must sit at that depth under their
                // XRealSceneList.
                if (hit.transform.GetComponent<XView>())
                {
                    XRealSceneList renderObj = hit.transform.parent.parent.GetComponent<XRealSceneList>();
                    _clickListIndex = renderObj.listIndex;
                    _clickItemIntenceId = hit.transform.gameObject.GetInstanceID();
                    onPointDownRendererLua.Invoke(_clickListIndex, _clickItemIntenceId);
                    _isClick = true;
                    // Restarts the hold timer that Update compares with _clickSensitivity.
                    _clickInterval = 0;
                }
            }
        }

        private void onPointerUpFunc(PointerEventData point)
        {
            // A release after a pending press raises point-up and then click, and unlocks
            // dragging.
            if (_clickListIndex != -1 && _clickItemIntenceId != -1)
            {
                onPointUpRendererLua.Invoke(_clickListIndex, _clickItemIntenceId);
                onClickRendererLua.Invoke(_clickListIndex, _clickItemIntenceId);
                _clickListIndex = -1;
                _clickItemIntenceId = -1;
                _cameraScroll.enableDrag = true;
            }
            // These reset even when no press was pending.
            _isClick = false;
            _clickInterval = 0;
        }

        /// <summary>
        /// Maps the camera's x/z offset from the midpoint of the drag bound onto the minimap
        /// content offset. Example: bound.x 10 and bound.y -10 give totalX 20 and a midpoint of 0.
        /// With the camera at x 5, content width 600 and viewport width 200, the result is 5 * 400
        /// / 20 = 100.
        /// </summary>
        private void onCmaeraMoveCheck()
        {
            if (_mapViewport != null && _mapContent != null)
            {
                Vector4 bound = _cameraScroll.dragBound;
                float mapContentWidth = _mapContent.sizeDelta.x, mapContentHeight = _mapContent.sizeDelta.y,
                    mapWidth = _mapViewport.rect.width, mapHeight = _mapViewport.rect.height,
                    totalX = bound.x - bound.y, totalZ = bound.z - bound.w;
                Vector2       boundMinUp = new Vector2(bound.x - totalX / 2, bound.z - totalZ / 2);
                Vector2       tempPosition = new Vector2(_cameraTrans.localPosition.x, _cameraTrans.localPosition.z) - boundMinUp;
                Vector2 finalPosition = new Vector2(tempPosition.x * (mapContentWidth - mapWidth) / totalX, tempPosition.y * (mapContentHeight - mapHeight) / totalZ);
                _mapContent.anchoredPosition = finalPosition;
            }
            // Each list re-checks item visibility after the camera moves, whether or not the
            // minimap is set.
            foreach (KeyValuePair<int, XRealSceneList> kv in _templateDic)
            {
                kv.Value.CheckItemVisiable();
            }
        }
        
        private Ray ScreenPointToScene(Vector3 screenPos)
        {
            // Converts the GUI-camera screen point to viewport coordinates, then to the scene
            // camera's screen, so the ray starts at the same relative spot in the scene view.
            screenPos = _sceneCamera.ViewportToScreenPoint(XCamera.guiCamera.ScreenToViewportPoint(screenPos));
            return _sceneCamera.ScreenPointToRay(screenPos);
        }

        #endregion

        #region Item
        
        // 怪物的触碰检测
        private bool _isClick;
        private float _clickInterval;
        
        //Renderer 事件
        private ListEvent m_OnCreateRenderer = new ListEvent();
        private ListEventLua m_OnUpdateRendererLua = new ListEventLua();
        private ListEventLua m_onClickRendererLua = new ListEventLua();
        private ListEventLua m_onRemoveRendererHUDLua = new ListEventLua();
        private ListEventLua m_onAddRendererHUDLua = new ListEventLua();
        private ListEventLua m_onPointDownRendererLua = new ListEventLua();
        private ListEventLua m_onPointUpRendererLua = new ListEventLua();
        private ListEventLua m_OnRecycleRendererLua = new ListEventLua();
        
        private XRealSceneList _tempLateList;

        public XRealSceneList GetTemplateList(int index = 0)
        {
            // Writes the shared _tempLateList field. A known index returns its existing list; an
            // unknown one builds a new list and registers it.
            if (!_templateDic.TryGetValue(index, out _tempLateList))
            {
                GameObject go = new GameObject("XRealSceneListBg");
                go.transform.SetParent(_rootObj.transform);
                go.transform.localPosition = Vector3.zero;
                _tempLateList = go.AddComponent<XRealSceneList>();
                _tempLateList.listIndex = index;
                // Every list shares this view's scroll component and holds a back-reference to the
                // view.
                _tempLateList.cameraScroll = _cameraScroll;
                _tempLateList.realSceneListView = this;
                go.name = "TemplateList_" + index;
                _templateDic.Add(index,_tempLateList);
            }
            return _tempLateList;
        }

        public void SetTemplateListItem(int index, TemplateInfo info, bool isHud)
        {
            XRealSceneList list = GetTemplateList(index);
            Vector3 pos = new Vector3(info.PositionX, info.PositionY, info.PositionZ);
            Vector3 center = new Vector3(info.CenterX, info.CenterY, info.CenterZ);
            Vector3 size = new Vector3(info.SizeX, info.SizeY, info.SizeZ);
            // The bounds are centred in world space at root position plus item position plus
            // center offset, while pos itself goes to CreateItem without the root offset.
            Bounds bound = new Bounds(_rootObj.transform.position + pos + center, size);
            // This is set on the whole list before each item, so the most recent call's value
            // applies.
            list.isHud = isHud;
            list.CreateItem(info.Index, info.TemplateAssetName, pos, bound);
        }

        public void SetCurveItem(int index, CurveInfo info)
        {
            XRealSceneList list = GetTemplateList(index);
            Vector3 pointA = new Vector3(info.position1X, info.position1Y, info.position1Z);
            Vector3 pointD = new Vector3(info.position2X, info.position2Y, info.position2Z);
            Vector3 pointB = new Vector3(info.tpoint1X, info.tpoint1Y, info.tpoint1Z);
            Vector3 pointC = new Vector3(info.tpoint2X, info.tpoint2Y, info.tpoint2Z);
            // Both endpoints are passed before both tpoints, so the argument order is A, D, B, C.
            list.CreateLine(info.itemIndex1, info.itemIndex2, pointA, pointD, pointB, pointC, info.materialName);
        }
        
        public void ScrollToIndex(int index, int itemIndex, float offSetX, float offSetZ, float smoothTime)
        {
            // Creates an empty list for the index if none exists yet.
            XRealSceneList list = GetTemplateList(index);
            list.ScrollToIndex(itemIndex, offSetX, offSetZ, smoothTime);
        }

        public void ForceRefresh(int index)
        {
            // Also creates the list on demand, as ScrollToIndex does.
            XRealSceneList list = GetTemplateList(index);
            list.ForceRefresh();
        }
        #endregion
        
        #region Inspector

        /// <summary>
        /// Handed to each template list created by GetTemplateList, and configured with the scene
        /// camera in InitCamera.
        /// </summary>
        [SerializeField]
        private XCameraScroll _cameraScroll;
        [SerializeField]
        private string _SceneAssetName;
        /// <summary>
        /// Minimap syncing runs only when both the viewport and the content are assigned.
        /// </summary>
        [SerializeField]
        private RectTransform _mapViewport;
        [SerializeField]
        private RectTransform _mapContent;

        #endregion

        #region Lua

        /// <summary>
        /// Carries an index and a renderer object, unlike the Lua events, which carry two ints.
        /// </summary>
        public class ListEvent : UnityEvent<int, XRealSceneList.ListItemRenderer> { };
        public class ListEventLua : UnityEvent<int, int> { };

        /// <summary>
        /// Marked for XLua's GC optimization, so Lua can fill this struct of plain value fields
        /// directly.
        /// </summary>
        [GCOptimize(OptimizeFlag.Default)]
        public struct TemplateInfo
        {
            public int      Index;
            public float    PositionX;
            public float    PositionY;
            public float    PositionZ;
            public string   TemplateAssetName;
            public float    CenterX;
            public float    CenterY;
            public float    CenterZ;
            public float    SizeX;
            public float    SizeY;
            public float    SizeZ;
        }
        
        [GCOptimize(OptimizeFlag.Default)]
        public struct CurveInfo
        {
            public int      itemIndex1;
            public int      itemIndex2;
            public float    position1X;
            public float    position1Y;
            public float    position1Z;
            public float    position2X;
            public float    position2Y;
            public float    position2Z;
            public float    tpoint1X;
            public float    tpoint1Y;
            public float    tpoint1Z;
            public float    tpoint2X;
            public float    tpoint2Y;
            public float    tpoint2Z;
            public string   materialName;
        }
        
        #endregion
    }
}
