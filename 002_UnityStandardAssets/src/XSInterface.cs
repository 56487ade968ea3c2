/*
 * Declares what the host game supplies to these scene components and holds its implementation in a
 * static field. That covers asset loading and caching, scene object lookup, avatar and quality
 * settings, touch input hooks and the main camera. The components here test gameInterface for null
 * and either fall back to direct scene lookups or skip the host-only steps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class XSInterface
{
    public interface GameInterface
    {
        void LoadAsset(string assetName, UnityAction<UnityEngine.Object> callback);

        IEnumerator LoadAssetCoroutine(string assetName);

        IEnumerator LoadStoryPartCoroutine(XStoryAvatarChangeControl.PartInfo part, UnityAction<XStoryAvatarChangeControl.PartInfo> callback);

        void DestroyAsset(UnityEngine.Object obj, float t = 0.0f);

        bool CacheContainsRawObject(string assetName);

        bool CacheContainsRawObject(UnityEngine.Object obj);

        T CacheInstantiateRawObject<T>(string assetName, Transform parent = null) where T : UnityEngine.Object;

        void CallEntityFunction(string func, object[] args, bool useCallEntity = false);

        /// <summary>
        /// Callers here pass a component or GameObject type plus a path relative to the scene root,
        /// then cast the result.
        /// </summary>
        UnityEngine.Object FindXSceneObject(Type type = null, string relative = null);

        /// <summary>
        /// The int is an XSCreateStoryAvatar.AvatarPartType value; on a null result the caller
        /// keeps its own prefabs.
        /// </summary>
        XSCreateStoryAvatar.AvatarPartInfo GetMainAvatarPart(int type);

        void SetAvatarPartMatQuality(GameObject go, bool isUI);

        void SetBloomQuality(GameObject go, bool isUI);

        void AddCastShadow(Renderer renderer, bool isUI);
        void RemoveCastShadow(Renderer renderer, bool isUI);
        void ChangeWeather(int weather, int skylight);
        void DoLuaAction(double actionCode, string type);

        void ChangeTextToTextMeshPro(string content, GameObject go);

        // 用于故事模式的UI拖拽
        void AddTouchDrag(GameObject go, UnityAction<UnityEngine.EventSystems.PointerEventData> callback);

        // 用于故事模式的缩放
        void AddTouchPinch(GameObject go, UnityAction<float> callback);

        // 将点击转发给不绘制的图层
        void AddNoDrawingView(GameObject go);

        Color GetUintToColor(uint color);

        /// <summary>
        /// 获取当前的特效等级
        /// </summary>
        int GetQualityLevel();

        /// <summary>
        /// 注册质量等级变化事件
        /// </summary>
        void AddQualityEvent(System.Action<int, int> action);

        /// <summary>
        /// 移除质量等级的变化回调
        /// </summary>
        void RemovieQualityEvent(System.Action<int, int> action);

        /// <summary>
        /// 是否为横屏模式
        /// </summary>
        bool IsHXMode();

        Camera GetMainCamera();
    }

    /// <summary>
    /// Null until the host assigns it; nothing in these files sets it.
    /// </summary>
    public static GameInterface gameInterface;
}
