/*
 * Builds and owns the UI rendering environment. Instance lazily creates a persistent "GUI" object.
 * Initialize runs GenGUIEnv as a coroutine, which adds an EventSystem, an orthographic UI camera,
 * the Canvas_3D root for screen UI and the world-space Canvas_3DX root, then spreads the creation
 * of 25 placeholder layer canvases over frames. LuaInitLayer later claims layers by index,
 * renaming and re-sorting them, and Clearunnecessary destroys any still named "temp".
 * scaleModeFree decides whether Canvas_3D is one scaled canvas or each layer carries its own.
 */
using UnityEngine;
using System.Collections.Generic;
using XGUI;
using UWA;
using UnityEngine.Profiling;
using System.Collections;
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class XGUIManager : MonoBehaviour
{
	public static XGUIManager s_Instance;
	/// <summary>
	/// Creating the object on first access means every caller gets a manager, but Initialize must
	/// still be called before any layers exist.
	/// </summary>
	public static XGUIManager Instance
	{
		get
		{
			if (!s_Instance)
			{
				GameObject instance = new GameObject("GUI");
				s_Instance = instance.AddComponent<XGUIManager>();
				DontDestroyOnLoad(instance);
			}
			return s_Instance;
		}
	}

	List<Canvas> m_Layers = new List<Canvas>();
	public void Initialize()
	{
		StartCoroutine( GenGUIEnv());
	}

	public EventSystem eventSystem;
	public Camera camera3d;
	public Transform root3d;
	public Transform root3dX;
	public bool scaleModeFree = true;

	IEnumerator GenGUIEnv()
	{
		Transform root = this.transform;

		#region EventSystem
		GameObject eventSystemObj = new GameObject("EventSystem", typeof(StandaloneInputModule));
		eventSystem = eventSystemObj.TryGetComponent<EventSystem>();
		eventSystem.transform.SetParentOEx(root);
		#endregion

		#region camera
		GameObject cameraObj = new GameObject("GUICamera_3D");
		cameraObj.tag = "GUICamera";
		cameraObj.transform.SetParentOEx(root);
		Camera camera3D = cameraObj.AddComponent<Camera>();
		// Depth 2 with depth-only clearing draws this camera's UI over lower-depth cameras without
		// erasing their image.
		camera3D.depth = 2;
		camera3D.clearFlags = CameraClearFlags.Depth;
		camera3D.backgroundColor = Color.black;
		camera3D.farClipPlane = 50;
		camera3D.fieldOfView = 20;
		camera3D.SetMask("UI", "UIModel");
		camera3D.allowHDR = false;
		camera3D.targetTexture = null;
		camera3D.useOcclusionCulling = false;
		camera3D.allowMSAA = false;
		camera3D.orthographic = true;
                cameraObj.AddComponent<XGUICamera>();

		camera3d = camera3D;

		#endregion
		yield return null;
		#region 3d layer 3dui
		GameObject root3DObj = new GameObject("Canvas_3D");
		// With scaleModeFree false, Canvas_3D is the single screen-space canvas, scaled against
		// 1280x720 with height matched, and the layers below it only override sorting. Otherwise
		// Canvas_3D is a plain parent and GenGUILayer gives each layer its own camera canvas and
		// scaler.
		if (scaleModeFree == false)
		{
                        Canvas canvas = root3DObj.AddComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceCamera;
			canvas.worldCamera = camera3D;
			canvas.planeDistance = 10f;
                        CanvasScaler scaler = root3DObj.AddComponent<CanvasScaler>();
			scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			scaler.referenceResolution = new Vector2(1280f, 720f);
			scaler.matchWidthOrHeight = 1f;
                        root3DObj.AddComponent<UnityEngine.UI.GraphicRaycaster>();
		}

		root3d = root3DObj.transform;
		root3d.SetParentOEx(root);
		root3d.SetLayer("UI", false);
		#endregion

		#region 3d layer 3d模型
		GameObject root3DXObj = new GameObject("Canvas_3DX");
                Canvas xx = root3DXObj.AddComponent<Canvas>();
		xx.renderMode = RenderMode.WorldSpace;
		xx.sortingOrder = 100;
                xx.gameObject.AddComponent<CanvasScaler>().dynamicPixelsPerUnit = 2;

		root3dX = root3DXObj.transform;
		root3dX.SetParent(root);
		root3dX.localPosition = new Vector3(-100, 0, 0);
		root3dX.localScale = new Vector3(0.02f, 0.02f, 0.02f);
                root3dX.SetLayer("UI", false);

		#endregion
		yield return PrefabCreateLayer();

	}

	IEnumerator PrefabCreateLayer()
	{
		// Creates one layer per frame with sorting orders 0 to 24, all named "temp" so
		// Clearunnecessary can tell them apart from layers that LuaInitLayer has claimed.
		for (int i = 0 ; i < 25 ; ++i)
		{
			m_Layers.Add(GenGUILayer(root3d , "temp" ,  i, (int)CanvasScaler.ScaleMode.ScaleWithScreenSize));
			yield return null;
		}
	}

	Canvas GenGUILayer(Transform root , string layerName,int order,int scaleMode)
	{
                GameObject element = new GameObject(layerName);
                RectTransform tran = element.AddComponent<RectTransform>();
		tran.SetParent(root);
		tran.SetLayer("UI", false);

		// Zero offsets with anchors from 0 to 1 stretch the layer to fill its parent.
		tran.offsetMin = tran.offsetMax =  tran.anchorMin = Vector2.zero;
		tran.anchorMax = Vector2.one;

		tran.localPosition = Vector3.zero;
		tran.localScale = Vector3.one;

                Canvas cvs = element.AddComponent<Canvas>();
		cvs.overrideSorting = true;
		cvs.sortingOrder = order;
		
		if (scaleModeFree == true)
		{
			cvs.renderMode = RenderMode.ScreenSpaceCamera;
			// camera3d has to be set already; GenGUIEnv assigns it before any layer is created.
			cvs.worldCamera = camera3d;
			cvs.planeDistance = 10f;
                        CanvasScaler scalerUI = element.AddComponent<CanvasScaler>();
			scalerUI.uiScaleMode = (CanvasScaler.ScaleMode)scaleMode;
			scalerUI.referenceResolution = new Vector2(1280f, 720f);
			scalerUI.matchWidthOrHeight = 1f;
		}

                element.AddComponent<GraphicRaycaster>();

		return cvs;
	}

	public Canvas LuaInitLayer(int idx, string layerName, int order, int scaleMode = (int)CanvasScaler.ScaleMode.ScaleWithScreenSize)
	{
                Canvas cvs;
                // An index past the existing layers creates a new layer and appends it, so it
                // lands at position Count rather than at idx; for example, with 25 layers, idx 30
                // becomes index 25. A reused layer only has its scale mode changed in free mode,
                // where each layer owns a scaler.
                if (idx >= m_Layers.Count)
                {                     
                        cvs = GenGUILayer(this.root3d, layerName, order, scaleMode);
                        m_Layers.Add(cvs);
                }
                else
                {
                        cvs = m_Layers[idx];
                        if (scaleModeFree == true)
                        {
                                cvs.gameObject.TryGetComponent<CanvasScaler>().uiScaleMode = (CanvasScaler.ScaleMode)scaleMode;
                        }
                }

                // Renaming takes the layer out of the "temp" set, so Clearunnecessary leaves it
                // alone.
                cvs.name = layerName;
                cvs.sortingOrder = order;
                
		return cvs;
	}

        private string m_ViewPath = "splashImg";

        public void Clearunnecessary()
        {
                // Walking backwards keeps RemoveAt from shifting entries not yet visited. Later
                // positions shift: if layers 0 to 9 were claimed, 10 to 24 are removed and the
                // list holds 10. StopAllCoroutines then halts PrefabCreateLayer if it is still
                // running, so layers not yet created never appear.
                for (int i = m_Layers.Count -1 ; i >= 0; --i)
                {
                        if (m_Layers[i].name == "temp")
                        {
                                GameObject.Destroy(m_Layers[i].gameObject);
                                m_Layers.RemoveAt(i);
                        }
                }

                StopAllCoroutines();
        }     
        
        public void TestCreateImage()
        {
                // Adds an Image pinned to the left edge of Canvas_3D, spanning its full height and
                // 78 units wide.
                GameObject go = new GameObject("SafeAreaImage");
                RectTransform rectTransform = go.AddComponent<RectTransform>();
                Image image = go.AddComponent<Image>();
                rectTransform.SetParent(root3d);
                rectTransform.pivot = new Vector2(0, 0.5f);
                rectTransform.anchorMin = Vector2.zero;
                rectTransform.anchorMax = new Vector2(0, 1);
                rectTransform.localEulerAngles = Vector3.zero;
                rectTransform.localScale = Vector3.one;
                rectTransform.sizeDelta = new Vector2(78, 0);
                rectTransform.anchoredPosition3D = Vector3.zero;

                rectTransform.SetLayer("UI", false);
        }

        public GameObject viewGameObject;
        /// <summary>
        /// Destroys viewGameObject only when destory is true and the object still exists.
        /// </summary>
        public void destorySplashImg(bool destory = false)
        {
                if(viewGameObject && destory)
                        GameObject.Destroy(viewGameObject);
        }
}
