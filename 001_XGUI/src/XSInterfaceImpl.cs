/*
 * Implements the game-side interface that a separate module calls for asset loading, cache
 * queries, Lua calls, avatar parts, scene lookups, rendering quality, shadows, weather and touch
 * input. Most members forward to a game singleton or utility, such as AssetUtility, AssetCache,
 * LuaEnvironment, XProjShadow, WeatherManager or QualityManager. Callers therefore need only the
 * interface and never the singleton. Asset loads report results through callbacks or coroutines,
 * and a missing loader is reported as a null result rather than an exception. The Lua entry points
 * return silently when no Lua environment exists, and they log a warning or error when a path or
 * function cannot be resolved.
 */
using AssetManagement;
using UnityEngine;
using System.Collections;
using XGUI;
using XLua;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using Object = UnityEngine.Object;

public class XSInterfaceImpl : XSInterface.GameInterface
{
    #region IAssetInterface
    public void LoadAsset(string assetName, UnityAction<Object> callback)
    {
        AssetInternalLoader loader = AssetUtility.LoadAsset<Object>(assetName);
        if (loader == null)
        {
            // With no loader the callback runs synchronously with null, so callers must handle
            // both this immediate call and a later completion.
            if (callback != null)
            {
                callback(null);
            }
            return;
        }

        loader.onComplete += (l) =>
        {
            if (callback != null)
            {
                // The completion result is passed on as a plain Object, and the caller must cast
                // it.
                callback(l.GetRawObject<Object>());
            }
        };
    }

    public IEnumerator LoadAssetCoroutine(string assetName)
    {
        return AssetUtility.PreLoadAsset(assetName, typeof(Object));
    }

    public IEnumerator LoadStoryPartCoroutine(XStoryAvatarChangeControl.PartInfo part, UnityAction<XStoryAvatarChangeControl.PartInfo> callback)
    {
        // Each of the five slots is handled the same way, one after another. A slot loads only
        // when its prefab is empty and its asset name is set, so slots already filled or without a
        // name are skipped.
        if (part.assetPrefab == null && !string.IsNullOrEmpty(part.assetName))
        {
            AssetInternalLoader loader = AssetUtility.LoadAsset<Object>(part.assetName);
            if (loader != null)
            {
                // Update is called once before yielding so the loader starts work in this frame.
                // The coroutine then waits on the loader itself.
                loader.Update();
                yield return loader;

                // On error the slot stays null and loading carries on with the next slot, so one
                // failed asset does not stop the others.
                if (string.IsNullOrEmpty(loader.Error))
                {
                    part.assetPrefab = loader.GetRawObject<GameObject>();
                }
            }
        }

        if (part.bodyAssetPrefab == null && !string.IsNullOrEmpty(part.bodyAssetName))
        {
            AssetInternalLoader loader = AssetUtility.LoadAsset<Object>(part.bodyAssetName);
            if (loader != null)
            {
                loader.Update();
                yield return loader;

                if (string.IsNullOrEmpty(loader.Error))
                {
                    part.bodyAssetPrefab = loader.GetRawObject<GameObject>();
                }
            }
        }

        if (part.hairAssetPrefab == null && !string.IsNullOrEmpty(part.hairAssetName))
        {
            AssetInternalLoader loader = AssetUtility.LoadAsset<Object>(part.hairAssetName);
            if (loader != null)
            {
                loader.Update();
                yield return loader;

                if (string.IsNullOrEmpty(loader.Error))
                {
                    part.hairAssetPrefab = loader.GetRawObject<GameObject>();
                }
            }
        }

        if (part.faceAssetPrefab == null && !string.IsNullOrEmpty(part.faceAssetName))
        {
            AssetInternalLoader loader = AssetUtility.LoadAsset<Object>(part.faceAssetName);
            if (loader != null)
            {
                loader.Update();
                yield return loader;

                if (string.IsNullOrEmpty(loader.Error))
                {
                    part.faceAssetPrefab = loader.GetRawObject<GameObject>();
                }
            }
        }

        if (part.boneEffectAssetPrefab == null && !string.IsNullOrEmpty(part.boneEffectName))
        {
            AssetInternalLoader loader = AssetUtility.LoadAsset<Object>(part.boneEffectName);
            if (loader != null)
            {
                loader.Update();
                yield return loader;

                if (string.IsNullOrEmpty(loader.Error))
                {
                    part.boneEffectAssetPrefab = loader.GetRawObject<GameObject>();
                }
            }
        }

        // The callback runs after all slots have been tried, whether they succeeded or not, so
        // callers must check each prefab for null.
        if (callback != null)
        {
            callback(part);
        }
    }

    public void DestroyAsset(Object obj, float t = 0f)
    {
        AssetUtility.DestroyAsset(obj, t);
    }
    #endregion

    #region IAssetCacheInterface
    public bool CacheContainsRawObject(string assetName)
    {
        return AssetCache.ContainsRawObject(assetName);
    }

    public bool CacheContainsRawObject(Object obj)
    {
        return AssetCache.ContainsRawObject(obj);
    }

    public T CacheInstantiateRawObject<T>(string assetName, Transform parent = null)
        where T : Object
    {
        return AssetCache.InstantiateObject<T>(assetName, parent);
    }
    #endregion

    #region ILuaInterface
    public void CallEntityFunction(string func, object[] args, bool useCallEntity = false)
    {
        if (LuaEnvironment.Instance == null)
        {
            return;
        }

        // With useCallEntity the Lua path becomes "FightRoleData.localPlayer.centity".
        string name = "FightRoleData.localPlayer";
        if (useCallEntity)
        {
            name += ".centity";
        }

        LuaTable entity = LuaEnvironment.Instance.LuaEnv.Global.GetInPath<LuaTable>(name);
        if (entity != null)
        {
            LuaFunction func_temp = entity.GetInPath<LuaFunction>(func);
            if (func_temp != null)
            {
                try
                {
                    // The entity table is put in front of the arguments so the Lua function gets
                    // it as self: args [a, b] become [entity, a, b]. A null args throws inside the
                    // try and is logged like any call failure.
                    object[] arg2 = new object[args.Length + 1];
                    arg2[0] = entity;
                    Array.Copy(args, 0, arg2, 1, args.Length);
                    func_temp.Call(arg2);
                }
                catch (System.Exception e)
                {
                    XLogger.WARNING(string.Format("XSInterfaceImpl::CallEntityFunction {0}:{1}  {2}", name, func, e.ToString()));
                }
            }
            else
            {
                XLogger.WARNING(string.Format("XSInterfaceImpl::CallEntityFunction {0}:{1} is null", name, func));
                return;
            }
        }
        else
        {
            XLogger.WARNING(string.Format("XSInterfaceImpl::CallEntityFunction {0} null, funName={1}", name, func));
        }
    }
    #endregion

    #region IAvatarInterface
    public XSCreateStoryAvatar.AvatarPartInfo GetMainAvatarPart(int type)
    {
        if (XAvatar.main == null)
        {
            return null;
        }

        XAvatarPart part = XAvatar.main.GetPart(type);
        if (part == null)
        {
            return null;
        }

        XSCreateStoryAvatar.AvatarPartInfo sAvatarPart = new XSCreateStoryAvatar.AvatarPartInfo();
        // Each prefab is read from AssetCache only when its path is set, so an unset path leaves
        // that field null in the returned info.
        if (!string.IsNullOrEmpty(part.doneSkeletonPath))
        {
            sAvatarPart.sklPrefab = AssetManagement.AssetCache.GetRawObject<GameObject>(part.doneSkeletonPath);
        }
        if (!string.IsNullOrEmpty(part.doneMeshPath))
        {
            sAvatarPart.meshPrefab = AssetManagement.AssetCache.GetRawObject<GameObject>(part.doneMeshPath);
        }
        return sAvatarPart;
    }
    #endregion

    #region IXSceneInterface
    public Object FindXSceneObject(System.Type type = null, string relative = null)
    {
        // Null is returned when there is no active scene or when relative is empty. A null type is
        // passed on to FindObject as it is.
        if (XScene.activeXScene != null && !string.IsNullOrEmpty(relative))
        {
            return XScene.activeXScene.FindObject(type, relative);
        }
        return null;
    }
    #endregion

    #region ISDKInterface
    public void SetAvatarPartMatQuality(GameObject go, bool isUI)
    {
        XAvatarPartMaterialQuality xam = go.GetComponent<XAvatarPartMaterialQuality>();
        if (xam == null)
        {
            xam = go.AddComponent<XAvatarPartMaterialQuality>();
        }
        xam.isUI = isUI;
        // Auto quality is switched on only for scene objects. For UI objects an existing component
        // keeps whatever materialAutoQuality it had.
        if (!isUI)
        {
            xam.materialAutoQuality = true;
        }

        // The material component is added only when missing, so calling this more than once does
        // not stack components.
        if (go.GetComponent<XMaterialComponent>() == null)
        {
            go.AddComponent<XMaterialComponent>();
        }
    }

    public void SetBloomQuality(GameObject go, bool isUI)
    {
        BloomQuality bloomQuality = go.GetComponent<BloomQuality>();
        // isUI is written only when the component is newly added. An existing BloomQuality keeps
        // its own isUI.
        if (bloomQuality == null)
        {
            bloomQuality = go.AddComponent<BloomQuality>();
            bloomQuality.isUI = isUI;
        }
    }

    public void AddCastShadow(Renderer renderer, bool isUI)
    {
        // UI renderers and scene renderers are registered with separate projector shadow systems,
        // and RemoveCastShadow must use the same isUI value as the add.
        if (isUI)
        {
            XProjShadow.gui.AddCast(renderer);
        }
        else
        {
            XProjShadow.scene.AddCast(renderer);
        }
    }

    public void RemoveCastShadow(Renderer renderer, bool isUI)
    {
        if (isUI)
        {
            XProjShadow.gui.RemoveCast(renderer);
        }
        else
        {
            XProjShadow.scene.RemoveCast(renderer);
        }
    }

    public void ChangeWeather(int weather, int skylight)
    {
        // -1 means "leave unchanged" for either value. Any other skylight number is cast straight
        // to the WeatherManager.Skylight enum.
        if (weather != -1)
        {
            WeatherManager.Instance.SetWeather(weather);
        }
        if (skylight != -1)
        {
            WeatherManager.Instance.SetSkylight((WeatherManager.Skylight)skylight);
        }
    }

    public void DoLuaAction(double actionCode, string type)
    {
        if (LuaEnvironment.Instance == null)
        {
            return;
        }

        string item = type;
        // type names a field of the Lua EventDefine table, and its integer value is the event id
        // passed to the dispatcher.
        int Event = LuaEnvironment.Instance.LuaEnv.Global.GetInPath<int>(string.Format("EventDefine.{0}", item));

        LuaFunction func = LuaEnvironment.Instance.LuaEnv.Global.GetInPath<LuaFunction>("Dispatcher.dispatchEvent");
        LuaTable table = LuaEnvironment.Instance.LuaEnv.NewTable();
        // name is used only in the log messages.
        string name = "ActionModule";
        bool isCSharp = true;
        if (func != null)
        {
            try
            {
                object[] actionParams = new object[3];
                // The table tells the Lua listener that the call came from C# and carries the
                // numeric action code.
                table.Set<string, bool>("isCSCall", isCSharp);
                table.Set<string, double>("actionCode", actionCode);
                actionParams[0] = Event;
                actionParams[1] = table;
                func.Call(actionParams);
            }
            catch (System.Exception e)
            {
                XLogger.ERROR(string.Format("XSInterfaceImpl::DoLuaAction {0}:dispatchEvent  {1}", name, e.ToString()));
            }
        }
        else
        {
            XLogger.ERROR(string.Format("XSInterfaceImpl::DoLuaAction {0}:dispatchEvent is null", name));
        }
    }

    public void ChangeTextToTextMeshPro(string content,GameObject go)
    {
        if (go)
        {
            // AddComponent can return null, for instance when the object already has another UI
            // Graphic, and the check skips the text assignment then.
            TMPro.TextMeshProUGUI text = go.AddComponent<TMPro.TextMeshProUGUI>();
            if (text)
            {
                text.text = content;
            }
        }
    }

    public void AddTouchDrag(GameObject go, UnityAction<PointerEventData> callback)
    {
        if (go)
        {
            // Each call adds a new XTouchDrag, so calling it twice leaves two components. A null
            // callback leaves onDrag unassigned.
            XGUI.XTouchDrag drag = go.AddComponent<XGUI.XTouchDrag>();
            if (callback != null)
            {
                drag.onDrag = callback;
            }
        }
    }

    public void AddTouchPinch(GameObject go, UnityAction<float> callback)
    {
        if (go)
        {
            // Each call adds a new XTouchPinch. A null callback leaves onPinch unassigned.
            XGUI.XTouchPinch pinch = go.AddComponent<XGUI.XTouchPinch>();
            if (callback != null)
            {
                pinch.onPinch = callback;
            }
        }
    }

    public void AddNoDrawingView(UnityEngine.GameObject go)
    {
        if (go)
        {
            XGUI.XNoDrawingView noDrawView = go.AddComponent<XGUI.XNoDrawingView>();
        }
    }

    public Color GetUintToColor(uint color)
    {
        Color colorR = Color.white;
        // The colour comes entirely from UintToColor's out parameter.
        XUtility.UintToColor(color, out colorR);
        return colorR;
    }

    public int GetQualityLevel()
    {
        return QualityManager.currentLevelInt;
    }

    public void AddQualityEvent(System.Action<int, int> action)
    {
        // onChangeEx is a static event, so a subscriber stays registered until it is removed with
        // the same delegate instance.
        QualityManager.onChangeEx += action;
    }

    public void RemovieQualityEvent(System.Action<int, int> action)
    {
        QualityManager.onChangeEx -= action;
    }

    public bool IsHXMode()
    {
        return GameSdkData.IsAndoridHX();
    }

    public Camera GetMainCamera()
    {
        return XCamera.mainCamera;
    }
    #endregion

}
