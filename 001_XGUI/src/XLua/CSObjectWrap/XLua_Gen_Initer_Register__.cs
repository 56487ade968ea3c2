/*
 * Builds the table that lets Lua scripts reach C# types through xLua. The static constructor hands
 * Init to LuaEnv.AddIniter, and Init pairs each bound C# type with the __Register method of its
 * generated wrapper class through ObjectTranslator.DelayWrapLoader. It then adds bridge creators
 * for the two non-generic collection interfaces. The pairing is split across six wrapInit methods
 * that Init calls in a fixed sequence; none of them reads the luaenv argument, and the only state
 * they touch is the translator passed in. Registering a type does not run its wrapper: xLua keeps
 * the loader and calls it the first time Lua needs that type.
 */
namespace XLua.CSObjectWrap
{
    using System.Collections.Generic;
    
    /// <summary>
    /// The class has no fields or instance members, and all its work is reached through the static
    /// constructor at the bottom. C# runs that constructor at most once per application domain, so
    /// Init is handed to LuaEnv once, however many Lua environments are created afterwards.
    /// </summary>
    public class XLua_Gen_Initer_Register__
    {
        /// <summary>
        /// The first batch covers engine types for timing, UI and scene objects, then project
        /// managers, cameras, scene areas and avatars. Each call maps one exact Type to one
        /// wrapper. xLua keeps these in a map indexed by Type, so listing the same type twice would
        /// leave only the later loader in place.
        /// </summary>
        static void wrapInit0(LuaEnv luaenv, ObjectTranslator translator)
        {
            // UnityEngine.Time has only static members, so whatever its wrapper exposes is reached
            // from Lua through the class name; no Time instance is ever passed across.
            translator.DelayWrapLoader(typeof(UnityEngine.Time), UnityEngineTimeWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.Canvas), UnityEngineCanvasWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.CanvasGroup), UnityEngineCanvasGroupWrap.__Register);
            // The lookup is by exact Type, so a subclass does not inherit its base class's entry.
            // That is why Canvas, CanvasGroup and Image each need their own line, as do Component
            // and GameObject below.
            translator.DelayWrapLoader(typeof(UnityEngine.UI.Image), UnityEngineUIImageWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.Graphics), UnityEngineGraphicsWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.Component), UnityEngineComponentWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.GameObject), UnityEngineGameObjectWrap.__Register);
            // WaitForSeconds only has an effect when it is yielded from a Unity coroutine. The
            // IEnumerator bridge added at the end of Init is what lets a Lua-side object stand in
            // for such an enumerator.
            translator.DelayWrapLoader(typeof(UnityEngine.WaitForSeconds), UnityEngineWaitForSecondsWrap.__Register);
            translator.DelayWrapLoader(typeof(LuaCoroutine), LuaCoroutineWrap.__Register);
            translator.DelayWrapLoader(typeof(PrefabLoader), PrefabLoaderWrap.__Register);
            translator.DelayWrapLoader(typeof(PlugManager), PlugManagerWrap.__Register);
            translator.DelayWrapLoader(typeof(TimerManager), TimerManagerWrap.__Register);
            translator.DelayWrapLoader(typeof(QualityManager), QualityManagerWrap.__Register);
            // A nested type is a separate Type key and needs its own line; binding QualityManager
            // does not expose QualityLevel. The wrapper name is the full type name with the dots
            // dropped: QualityManager, then QualityLevel, then Wrap, gives
            // QualityManagerQualityLevelWrap.
            translator.DelayWrapLoader(typeof(QualityManager.QualityLevel), QualityManagerQualityLevelWrap.__Register);
            translator.DelayWrapLoader(typeof(GlobalQualitySetting), GlobalQualitySettingWrap.__Register);
            translator.DelayWrapLoader(typeof(UGUIExtension), UGUIExtensionWrap.__Register);
            // ImageConversion is a static class whose methods extend Texture2D. Binding the class
            // lets Lua call those methods through the class name, passing the texture as the first
            // argument.
            translator.DelayWrapLoader(typeof(UnityEngine.ImageConversion), UnityEngineImageConversionWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityExtension), UnityExtensionWrap.__Register);
            translator.DelayWrapLoader(typeof(PostProcessUtility), PostProcessUtilityWrap.__Register);
            translator.DelayWrapLoader(typeof(PostProcessVolumeUtility), PostProcessVolumeUtilityWrap.__Register);
            translator.DelayWrapLoader(typeof(SelectedObjectHelper), SelectedObjectHelperWrap.__Register);
            translator.DelayWrapLoader(typeof(InputAuxiliary), InputAuxiliaryWrap.__Register);
            translator.DelayWrapLoader(typeof(XUtility), XUtilityWrap.__Register);
            translator.DelayWrapLoader(typeof(XConfig), XConfigWrap.__Register);
            translator.DelayWrapLoader(typeof(XDefine), XDefineWrap.__Register);
            translator.DelayWrapLoader(typeof(XLogger), XLoggerWrap.__Register);
            translator.DelayWrapLoader(typeof(XCamera), XCameraWrap.__Register);
            translator.DelayWrapLoader(typeof(MMOCamera), MMOCameraWrap.__Register);
            // The nesting rule applies here as well: MMOCamera.Control becomes
            // MMOCameraControlWrap, separate from the MMOCamera entry on the line above.
            translator.DelayWrapLoader(typeof(MMOCamera.Control), MMOCameraControlWrap.__Register);
            translator.DelayWrapLoader(typeof(XShader), XShaderWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.Shader), UnityEngineShaderWrap.__Register);
            translator.DelayWrapLoader(typeof(XScene), XSceneWrap.__Register);
            translator.DelayWrapLoader(typeof(XSceneAreaEvent), XSceneAreaEventWrap.__Register);
            // The nested XSceneArea is flattened the same way, giving
            // XSceneAreaEventXSceneAreaWrap, and is registered apart from its outer
            // XSceneAreaEvent.
            translator.DelayWrapLoader(typeof(XSceneAreaEvent.XSceneArea), XSceneAreaEventXSceneAreaWrap.__Register);
            // XAvatar here is the global-namespace type. PelviZa.XAvatar, registered in
            // wrapInit5, is a different type with its own wrapper, and the two bindings do not
            // share members.
            translator.DelayWrapLoader(typeof(XAvatar), XAvatarWrap.__Register);
            // BoneEffQuality is nested inside the global XAvatar, so its wrapper follows that type
            // and not the PelviZa one.
            translator.DelayWrapLoader(typeof(XAvatar.BoneEffQuality), XAvatarBoneEffQualityWrap.__Register);
            translator.DelayWrapLoader(typeof(XAvatarPart), XAvatarPartWrap.__Register);
            translator.DelayWrapLoader(typeof(XProjShadow), XProjShadowWrap.__Register);
            translator.DelayWrapLoader(typeof(ViewLoader), ViewLoaderWrap.__Register);
            // AssetBundle is bound next to ViewLoader and PrefabLoader. Any AssetBundle object
            // those loaders return to Lua is then resolved through this generated wrapper rather
            // than the generic fallback.
            translator.DelayWrapLoader(typeof(UnityEngine.AssetBundle), UnityEngineAssetBundleWrap.__Register);
            translator.DelayWrapLoader(typeof(CameraResolution), CameraResolutionWrap.__Register);
            translator.DelayWrapLoader(typeof(CameraHitWater), CameraHitWaterWrap.__Register);
            translator.DelayWrapLoader(typeof(CCRampReplace), CCRampReplaceWrap.__Register);
            translator.DelayWrapLoader(typeof(CameraTrick), CameraTrickWrap.__Register);
            translator.DelayWrapLoader(typeof(CameraRendererAmbient), CameraRendererAmbientWrap.__Register);
            translator.DelayWrapLoader(typeof(CameraUnrealReplace), CameraUnrealReplaceWrap.__Register);
            translator.DelayWrapLoader(typeof(StoryComponent), StoryComponentWrap.__Register);
            translator.DelayWrapLoader(typeof(DevicesComponent), DevicesComponentWrap.__Register);
            translator.DelayWrapLoader(typeof(XProfiler), XProfilerWrap.__Register);
            translator.DelayWrapLoader(typeof(ScreenOrientationComponent), ScreenOrientationComponentWrap.__Register);
            // WebSCRequest is the last entry of this batch, and its nested ErrorType opens the
            // next one. Because loaders are only recorded here, splitting a type and its nested
            // enum across batches has no effect on what Lua sees.
            translator.DelayWrapLoader(typeof(WebSCRequest), WebSCRequestWrap.__Register);
        }
        
        /// <summary>
        /// The second batch covers nested types left over from the first, file, cache and quality
        /// utilities, asset download and conversion classes, embedded-browser types, UnityEvent
        /// variants, 2D physics joints, voice and spring-bone components, and the first XGUI list
        /// views.
        /// </summary>
        static void wrapInit1(LuaEnv luaenv, ObjectTranslator translator)
        {
            translator.DelayWrapLoader(typeof(WebSCRequest.ErrorType), WebSCRequestErrorTypeWrap.__Register);
            translator.DelayWrapLoader(typeof(CameraRotateFarTrigger), CameraRotateFarTriggerWrap.__Register);
            translator.DelayWrapLoader(typeof(CameraNotFog), CameraNotFogWrap.__Register);
            translator.DelayWrapLoader(typeof(SystemTipGUI), SystemTipGUIWrap.__Register);
            translator.DelayWrapLoader(typeof(DefaultLoaderGUI), DefaultLoaderGUIWrap.__Register);
            translator.DelayWrapLoader(typeof(DefaultAlertGUI), DefaultAlertGUIWrap.__Register);
            translator.DelayWrapLoader(typeof(LocalCacheUtility), LocalCacheUtilityWrap.__Register);
            translator.DelayWrapLoader(typeof(XOptimizeUtility), XOptimizeUtilityWrap.__Register);
            translator.DelayWrapLoader(typeof(XFileUtility), XFileUtilityWrap.__Register);
            translator.DelayWrapLoader(typeof(XMobileUtility), XMobileUtilityWrap.__Register);
            translator.DelayWrapLoader(typeof(QualityCtrlUtilty), QualityCtrlUtiltyWrap.__Register);
            translator.DelayWrapLoader(typeof(DOTweenXExtension), DOTweenXExtensionWrap.__Register);
            // The namespace is flattened into the wrapper name like a nesting level:
            // AssetManagement.AssetUtility gives AssetManagementAssetUtilityWrap.
            translator.DelayWrapLoader(typeof(AssetManagement.AssetUtility), AssetManagementAssetUtilityWrap.__Register);
            translator.DelayWrapLoader(typeof(AssetManagement.AssetInternalLoader), AssetManagementAssetInternalLoaderWrap.__Register);
            translator.DelayWrapLoader(typeof(AssetManagement.BackgroundDownloadQueue), AssetManagementBackgroundDownloadQueueWrap.__Register);
            // Namespace and nesting combine into one name here. AssetManagement, then
            // BackgroundDownloadQueue, then DownloadGroup, then Wrap, gives
            // AssetManagementBackgroundDownloadQueueDownloadGroupWrap. This entry is separate from
            // both the queue and the multi-queue variants.
            translator.DelayWrapLoader(typeof(AssetManagement.BackgroundDownloadQueue.DownloadGroup), AssetManagementBackgroundDownloadQueueDownloadGroupWrap.__Register);
            translator.DelayWrapLoader(typeof(AssetManagement.AssetFileDownloadQueue), AssetManagementAssetFileDownloadQueueWrap.__Register);
            translator.DelayWrapLoader(typeof(AssetManagement.AssetConvertManager), AssetManagementAssetConvertManagerWrap.__Register);
            translator.DelayWrapLoader(typeof(AssetManagement.AssetFileDownloadMultiQueue), AssetManagementAssetFileDownloadMultiQueueWrap.__Register);
            translator.DelayWrapLoader(typeof(AssetManagement.BackgroundDownloadMultiQueue), AssetManagementBackgroundDownloadMultiQueueWrap.__Register);
            translator.DelayWrapLoader(typeof(AssetManagement.AssetDownloadManager), AssetManagementAssetDownloadManagerWrap.__Register);
            // DevicesComponent itself is registered in wrapInit0, while its nested DevicesState is
            // registered here. Order across batches does not matter, since every entry is looked
            // up by Type only when Lua first asks for it.
            translator.DelayWrapLoader(typeof(DevicesComponent.DevicesState), DevicesComponentDevicesStateWrap.__Register);
            // The embedded-browser types follow the same naming rule, with their two-part
            // namespace flattened into each wrapper name.
            translator.DelayWrapLoader(typeof(ZenFulcrum.EmbeddedBrowser.JSONNode), ZenFulcrumEmbeddedBrowserJSONNodeWrap.__Register);
            translator.DelayWrapLoader(typeof(ZenFulcrum.EmbeddedBrowser.Browser), ZenFulcrumEmbeddedBrowserBrowserWrap.__Register);
            translator.DelayWrapLoader(typeof(ZenFulcrum.EmbeddedBrowser.BrowserSystemSettings), ZenFulcrumEmbeddedBrowserBrowserSystemSettingsWrap.__Register);
            translator.DelayWrapLoader(typeof(ZenFulcrum.EmbeddedBrowser.BrowserNative), ZenFulcrumEmbeddedBrowserBrowserNativeWrap.__Register);
            translator.DelayWrapLoader(typeof(FDeltaFPS), FDeltaFPSWrap.__Register);
            // Only closed generic types can be bound, and each type-argument list is its own key.
            // The wrapper name spells out the arity and the full argument names: UnityEvent, then
            // _2_ for two type arguments, then SystemString and UnityEngineGameObject, then _Wrap.
            translator.DelayWrapLoader(typeof(UnityEngine.Events.UnityEvent<string, UnityEngine.GameObject>), UnityEngineEventsUnityEvent_2_SystemStringUnityEngineGameObject_Wrap.__Register);
            // UnityEvent<string, string> is a different Type from the <string, GameObject> form
            // above, so it needs its own wrapper even though both come from the same generic
            // definition.
            translator.DelayWrapLoader(typeof(UnityEngine.Events.UnityEvent<string, string>), UnityEngineEventsUnityEvent_2_SystemStringSystemString_Wrap.__Register);
            // The non-generic UnityEvent is a third distinct Type. An event with any other
            // argument list matches none of these three entries.
            translator.DelayWrapLoader(typeof(UnityEngine.Events.UnityEvent), UnityEngineEventsUnityEventWrap.__Register);
            // In Unity, HingeJoint2D derives from AnchoredJoint2D, which derives from Joint2D.
            // They are listed here base first, then derived, then middle. That order is harmless
            // because each entry is a separate lazy lookup by exact Type.
            translator.DelayWrapLoader(typeof(UnityEngine.Joint2D), UnityEngineJoint2DWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.HingeJoint2D), UnityEngineHingeJoint2DWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.AnchoredJoint2D), UnityEngineAnchoredJoint2DWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.Rigidbody2D), UnityEngineRigidbody2DWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.RenderTexture), UnityEngineRenderTextureWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityVoiceManager), UnityVoiceManagerWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityVoiceManager.VoiceItem), UnityVoiceManagerVoiceItemWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XButtonMusic), XGUIXButtonMusicWrap.__Register);
            translator.DelayWrapLoader(typeof(DistortEffect), DistortEffectWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.PlayerPrefs), UnityEnginePlayerPrefsWrap.__Register);
            translator.DelayWrapLoader(typeof(XStoryAvatarSimpleControl), XStoryAvatarSimpleControlWrap.__Register);
            // Both spring-bone types sit under the USpringBone namespace, which is why their
            // wrapper names start with it.
            translator.DelayWrapLoader(typeof(USpringBone.SpringBone), USpringBoneSpringBoneWrap.__Register);
            translator.DelayWrapLoader(typeof(USpringBone.SpringManager), USpringBoneSpringManagerWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.Animations.ParentConstraint), UnityEngineAnimationsParentConstraintWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.Animations.ConstraintSource), UnityEngineAnimationsConstraintSourceWrap.__Register);
            translator.DelayWrapLoader(typeof(TinyGame.TinyGameUtility), TinyGameTinyGameUtilityWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.Resolution), UnityEngineResolutionWrap.__Register);
            translator.DelayWrapLoader(typeof(UnityEngine.TrailRenderer), UnityEngineTrailRendererWrap.__Register);
            // BlendMode is a Unity rendering enum. Binding it gives Lua the enum's named values to
            // pass to C# members that take a BlendMode.
            translator.DelayWrapLoader(typeof(UnityEngine.Rendering.BlendMode), UnityEngineRenderingBlendModeWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XListView), XGUIXListViewWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XAnnulusListView), XGUIXAnnulusListViewWrap.__Register);
        }
        
        /// <summary>
        /// The third batch covers the XGUI controls: list and tree views, alerts, images, buttons,
        /// scrolling, touch input, loaders, avatar views and progress bars.
        /// </summary>
        static void wrapInit2(LuaEnv luaenv, ObjectTranslator translator)
        {
            // Three different types share the simple name ListItemRenderer: this one, the one on
            // the next line, and the one nested in XRealSceneList. Flattening the outer type into
            // the wrapper name keeps the generated classes apart.
            translator.DelayWrapLoader(typeof(XGUI.XListView.ListItemRenderer), XGUIXListViewListItemRendererWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XAnnulusListView.ListItemRenderer), XGUIXAnnulusListViewListItemRendererWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XListViewCenter), XGUIXListViewCenterWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XRealSceneListView), XGUIXRealSceneListViewWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XRealSceneList), XGUIXRealSceneListWrap.__Register);
            // This is the third ListItemRenderer. Its wrapper,
            // XGUIXRealSceneListListItemRendererWrap, differs from the XRealSceneListView entry
            // two lines up by the missing View in the outer type's name.
            translator.DelayWrapLoader(typeof(XGUI.XRealSceneList.ListItemRenderer), XGUIXRealSceneListListItemRendererWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XTreeView), XGUIXTreeViewWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XListTreeView), XGUIXListTreeViewWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.TreeItem), XGUITreeItemWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.TreeItemInfo), XGUITreeItemInfoWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XAlert), XGUIXAlertWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XAlert.AlertRenderer), XGUIXAlertAlertRendererWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XView), XGUIXViewWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XImage), XGUIXImageWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XImageFile), XGUIXImageFileWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XImageSequence), XGUIXImageSequenceWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XToggle), XGUIXToggleWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XButton), XGUIXButtonWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XTreeNode), XGUIXTreeNodeWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XNormalButton), XGUIXNormalButtonWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XButtonTime), XGUIXButtonTimeWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XButtonGroup), XGUIXButtonGroupWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XScrollRect), XGUIXScrollRectWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XTabView), XGUIXTabViewWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XViewport), XGUIXViewportWrap.__Register);
            // The nested ViewportChangeEvent is bound separately from XViewport. Lua code that
            // receives this event object needs this entry to use the generated wrapper.
            translator.DelayWrapLoader(typeof(XGUI.XViewport.ViewportChangeEvent), XGUIXViewportViewportChangeEventWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XViewPanels), XGUIXViewPanelsWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XTiledImage), XGUIXTiledImageWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XGiftView), XGUIXGiftViewWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XJoystick), XGUIXJoystickWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XTouchClick), XGUIXTouchClickWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XTouchDrag), XGUIXTouchDragWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XTouchPinch), XGUIXTouchPinchWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XNoDrawingView), XGUIXNoDrawingViewWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XDeviveSignal), XGUIXDeviveSignalWrap.__Register);
            // EmojiText is a sub-namespace of XGUI, so it appears inside the wrapper name. Its
            // sibling XInlineText is registered in the next batch.
            translator.DelayWrapLoader(typeof(XGUI.EmojiText.XInlineManager), XGUIEmojiTextXInlineManagerWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XFlyTween), XGUIXFlyTweenWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XPointMagic), XGUIXPointMagicWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XLoader), XGUIXLoaderWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XLayoutLoader), XGUIXLayoutLoaderWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XSortingOrder), XGUIXSortingOrderWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XGUIAvatar), XGUIXGUIAvatarWrap.__Register);
            // The nested AvatarPartInfo is registered apart from XGUIAvatar, following the same
            // rule as the other nested types.
            translator.DelayWrapLoader(typeof(XGUI.XGUIAvatar.AvatarPartInfo), XGUIXGUIAvatarAvatarPartInfoWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XGUINodeAvatar), XGUIXGUINodeAvatarWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XTouchRotTarget), XGUIXTouchRotTargetWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XSimpleMove), XGUIXSimpleMoveWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XAlphaFade), XGUIXAlphaFadeWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XStarsGroup), XGUIXStarsGroupWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XProgress), XGUIXProgressWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XProgressImage), XGUIXProgressImageWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XProgressEffect), XGUIXProgressEffectWrap.__Register);
        }
        
        /// <summary>
        /// The fourth batch covers the remaining XGUI helpers, the DOTween enums, classes and
        /// extension classes, the Network types, the audio groups, and the first Mapfting type.
        /// </summary>
        static void wrapInit3(LuaEnv luaenv, ObjectTranslator translator)
        {
            translator.DelayWrapLoader(typeof(XGUI.XDragHelper), XGUIXDragHelperWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XFlexView), XGUIXFlexViewWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XFloatTexts), XGUIXFloatTextsWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XScreenTouchEffect), XGUIXScreenTouchEffectWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XHotSpot), XGUIXHotSpotWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.EmojiText.XInlineText), XGUIEmojiTextXInlineTextWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XClickComponent), XGUIXClickComponentWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XTabListView), XGUIXTabListViewWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XDoubleClick), XGUIXDoubleClickWrap.__Register);
            // This is a nested enum of Unity's ScrollRect, not of XGUI.XScrollRect. Its wrapper
            // name is built from the UnityEngine.UI path.
            translator.DelayWrapLoader(typeof(UnityEngine.UI.ScrollRect.MovementType), UnityEngineUIScrollRectMovementTypeWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XSpriteMaskOrder), XGUIXSpriteMaskOrderWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XVideoHelper), XGUIXVideoHelperWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XVoiceToggleGroup), XGUIXVoiceToggleGroupWrap.__Register);
            translator.DelayWrapLoader(typeof(XGUI.XVoiceToggle), XGUIXVoiceToggleWrap.__Register);
            // These eleven entries are DOTween enums. Binding them gives Lua named values, such as
            // an Ease member, to pass into tween setup calls.
            translator.DelayWrapLoader(typeof(DG.Tweening.AutoPlay), DGTweeningAutoPlayWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.AxisConstraint), DGTweeningAxisConstraintWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.Ease), DGTweeningEaseWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.LogBehaviour), DGTweeningLogBehaviourWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.LoopType), DGTweeningLoopTypeWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.PathMode), DGTweeningPathModeWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.PathType), DGTweeningPathTypeWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.RotateMode), DGTweeningRotateModeWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.ScrambleMode), DGTweeningScrambleModeWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.TweenType), DGTweeningTweenTypeWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.UpdateType), DGTweeningUpdateTypeWrap.__Register);
            // DOTween and DOVirtual are static entry points, so Lua reaches them through the class
            // name to create and control tweens.
            translator.DelayWrapLoader(typeof(DG.Tweening.DOTween), DGTweeningDOTweenWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.DOVirtual), DGTweeningDOVirtualWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.EaseFactory), DGTweeningEaseFactoryWrap.__Register);
            // In DOTween, Tweener and Sequence derive from Tween, and Tween derives from
            // ABSSequentiable. Each level of that chain has its own entry, because the lookup
            // never walks up to a base type's loader.
            translator.DelayWrapLoader(typeof(DG.Tweening.Tweener), DGTweeningTweenerWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.Tween), DGTweeningTweenWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.Sequence), DGTweeningSequenceWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.TweenParams), DGTweeningTweenParamsWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.Core.ABSSequentiable), DGTweeningCoreABSSequentiableWrap.__Register);
            // Only this single instantiation of TweenerCore is bound: Vector3 start, Vector3 end
            // and VectorOptions. The _3_ in the wrapper name records its three type arguments. A
            // tween over any other value type does not match this entry.
            translator.DelayWrapLoader(typeof(DG.Tweening.Core.TweenerCore<UnityEngine.Vector3, UnityEngine.Vector3, DG.Tweening.Plugins.Options.VectorOptions>), DGTweeningCoreTweenerCore_3_UnityEngineVector3UnityEngineVector3DGTweeningPluginsOptionsVectorOptions_Wrap.__Register);
            // The four extension classes are bound as ordinary static types, so Lua calls their
            // methods through the class name with the tween or target object as the first
            // argument.
            translator.DelayWrapLoader(typeof(DG.Tweening.TweenExtensions), DGTweeningTweenExtensionsWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.TweenSettingsExtensions), DGTweeningTweenSettingsExtensionsWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.ShortcutExtensions), DGTweeningShortcutExtensionsWrap.__Register);
            translator.DelayWrapLoader(typeof(DG.Tweening.ShortcutExtensions46), DGTweeningShortcutExtensions46Wrap.__Register);
            // The Network namespace prefix carries into each wrapper name. For example,
            // Network.NetworkDefine becomes NetworkNetworkDefineWrap, with the word repeated.
            translator.DelayWrapLoader(typeof(Network.ByteStream), NetworkByteStreamWrap.__Register);
            translator.DelayWrapLoader(typeof(Network.NetworkDefine), NetworkNetworkDefineWrap.__Register);
            translator.DelayWrapLoader(typeof(Network.LuaSerialization), NetworkLuaSerializationWrap.__Register);
            translator.DelayWrapLoader(typeof(Network.NetworkProfiler), NetworkNetworkProfilerWrap.__Register);
            translator.DelayWrapLoader(typeof(Network.NetworkManager), NetworkNetworkManagerWrap.__Register);
            // The nested InterfaceType gets its own entry, separate from NetworkManager on the
            // line above.
            translator.DelayWrapLoader(typeof(Network.NetworkManager.InterfaceType), NetworkNetworkManagerInterfaceTypeWrap.__Register);
            translator.DelayWrapLoader(typeof(Network.NetworkEventData), NetworkNetworkEventDataWrap.__Register);
            translator.DelayWrapLoader(typeof(AudioManager), AudioManagerWrap.__Register);
            translator.DelayWrapLoader(typeof(XAudioGroup), XAudioGroupWrap.__Register);
            translator.DelayWrapLoader(typeof(XAudioQueueGroup), XAudioQueueGroupWrap.__Register);
            translator.DelayWrapLoader(typeof(XAudioObject), XAudioObjectWrap.__Register);
            translator.DelayWrapLoader(typeof(XAudioRepCycleGroup), XAudioRepCycleGroupWrap.__Register);
            // MapFtingPro closes this batch, and MPObject from the same namespace opens wrapInit4.
            // As with the other splits, this changes nothing at lookup time.
            translator.DelayWrapLoader(typeof(SelneRo.Mapfting.MapFtingPro), SelneRoMapftingMapFtingProWrap.__Register);
        }
        
        /// <summary>
        /// The fifth batch covers the Mapfting types, the SelneRo scene entity and agent types,
        /// fight motions, effects and buffs, HUD text and camera effects, and the first PelviZa
        /// entity types.
        /// </summary>
        static void wrapInit4(LuaEnv luaenv, ObjectTranslator translator)
        {
            translator.DelayWrapLoader(typeof(SelneRo.Mapfting.MPObject), SelneRoMapftingMPObjectWrap.__Register);
            translator.DelayWrapLoader(typeof(MapftingEffectsAssets), MapftingEffectsAssetsWrap.__Register);
            translator.DelayWrapLoader(typeof(MapftingUtil), MapftingUtilWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Fight.Db.FightDebug), SelneRoFightDbFightDebugWrap.__Register);
            translator.DelayWrapLoader(typeof(FightDebugDraw), FightDebugDrawWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.SceneUtil), SelneRoSceneSceneUtilWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.MapftingAssets), SelneRoSceneMapftingAssetsWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Fight.FightProgram), SelneRoFightFightProgramWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.EntityHead), SelneRoSceneEntityHeadWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.EntityHeadManager), SelneRoSceneEntityHeadManagerWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.GameEntity), SelneRoSceneGameEntityWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.EtMoveAgent), SelneRoSceneEtMoveAgentWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.EtAnimAgentLoader), SelneRoSceneEtAnimAgentLoaderWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.EtAnimAgent), SelneRoSceneEtAnimAgentWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.EtAvatarAgent), SelneRoSceneEtAvatarAgentWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.EtAvatarAnimAgent), SelneRoSceneEtAvatarAnimAgentWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.ETBoundAgent), SelneRoSceneETBoundAgentWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.EtTriggerAgent), SelneRoSceneEtTriggerAgentWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.LocalEtTriggerAgent), SelneRoSceneLocalEtTriggerAgentWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.EtAutoJumpAgent), SelneRoSceneEtAutoJumpAgentWrap.__Register);
            translator.DelayWrapLoader(typeof(AutoJumpLinks), AutoJumpLinksWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.EtEffectAgent), SelneRoSceneEtEffectAgentWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.EtReflectiveAgent), SelneRoSceneEtReflectiveAgentWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.EtDeadDissolveAgent), SelneRoSceneEtDeadDissolveAgentWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Scene.FTMotionsAgent), SelneRoSceneFTMotionsAgentWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Fight.BaseMotion), SelneRoFightBaseMotionWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Fight.BeatBackMotion), SelneRoFightBeatBackMotionWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Fight.BeatFlyMotion), SelneRoFightBeatFlyMotionWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Fight.BuryDecayMotion), SelneRoFightBuryDecayMotionWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Fight.HitFlyMotion), SelneRoFightHitFlyMotionWrap.__Register);
            // Ft_HUDText keeps its underscore in the wrapper name, Ft_HUDTextWrap, because only
            // namespace and nesting dots are dropped.
            translator.DelayWrapLoader(typeof(Ft_HUDText), Ft_HUDTextWrap.__Register);
            translator.DelayWrapLoader(typeof(Ft_HUDTextManager), Ft_HUDTextManagerWrap.__Register);
            translator.DelayWrapLoader(typeof(ShakeCamera), ShakeCameraWrap.__Register);
            translator.DelayWrapLoader(typeof(RadialBlurEffect2), RadialBlurEffect2Wrap.__Register);
            translator.DelayWrapLoader(typeof(SimpleBlurEffect), SimpleBlurEffectWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Fight.EffectLoader), SelneRoFightEffectLoaderWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Fight.EffectQuality), SelneRoFightEffectQualityWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Fight.AloneEffect), SelneRoFightAloneEffectWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Fight.BezierFlyEffect), SelneRoFightBezierFlyEffectWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Fight.MoreEffect), SelneRoFightMoreEffectWrap.__Register);
            translator.DelayWrapLoader(typeof(SelneRo.Fight.BaseBuff), SelneRoFightBaseBuffWrap.__Register);
            translator.DelayWrapLoader(typeof(UVChainLightning), UVChainLightningWrap.__Register);
            translator.DelayWrapLoader(typeof(UVLineLink), UVLineLinkWrap.__Register);
            // The PelviZa types start here and continue into wrapInit5. That includes two types
            // whose simple names repeat global ones registered in wrapInit0.
            translator.DelayWrapLoader(typeof(PelviZa.GMEntity), PelviZaGMEntityWrap.__Register);
            translator.DelayWrapLoader(typeof(PelviZa.GMEntityManager), PelviZaGMEntityManagerWrap.__Register);
            translator.DelayWrapLoader(typeof(PelviZa.GMEntityDefine), PelviZaGMEntityDefineWrap.__Register);
            translator.DelayWrapLoader(typeof(PelviZa.PelviZaAreaUtility), PelviZaPelviZaAreaUtilityWrap.__Register);
            translator.DelayWrapLoader(typeof(PelviZa.PelviZaUtility), PelviZaPelviZaUtilityWrap.__Register);
            translator.DelayWrapLoader(typeof(PelviZa.EntityHUDObject), PelviZaEntityHUDObjectWrap.__Register);
            translator.DelayWrapLoader(typeof(PelviZa.EntityLoggerComponent), PelviZaEntityLoggerComponentWrap.__Register);
            translator.DelayWrapLoader(typeof(PelviZa.GMEntityNGridComponent), PelviZaGMEntityNGridComponentWrap.__Register);
        }
        
        /// <summary>
        /// The last and smallest batch finishes the PelviZa types, including the avatar parts and
        /// the effect classes.
        /// </summary>
        static void wrapInit5(LuaEnv luaenv, ObjectTranslator translator)
        {
            // These PelviZa types repeat simple names used in the global namespace, XAvatar and
            // XAvatarPart. The wrapper class names carry the namespace prefix, so the generated
            // classes do not collide.
            translator.DelayWrapLoader(typeof(PelviZa.XAvatar), PelviZaXAvatarWrap.__Register);
            translator.DelayWrapLoader(typeof(PelviZa.XAvatarPart), PelviZaXAvatarPartWrap.__Register);
            // XAvatarBodyPart has no global-namespace twin in this table, but it still carries the
            // PelviZa prefix like every other type in that namespace.
            translator.DelayWrapLoader(typeof(PelviZa.XAvatarBodyPart), PelviZaXAvatarBodyPartWrap.__Register);
            translator.DelayWrapLoader(typeof(PelviZa.GMEntityZoneComponet), PelviZaGMEntityZoneComponetWrap.__Register);
            translator.DelayWrapLoader(typeof(PelviZa.PEffect), PelviZaPEffectWrap.__Register);
            translator.DelayWrapLoader(typeof(PelviZa.PEffectManager), PelviZaPEffectManagerWrap.__Register);
        }
        
        /// <summary>
        /// Each LuaEnv that runs its initers calls this with its own translator, so every
        /// environment gets the full table. The six batches only record loaders, and the bridge
        /// creators are added after them.
        /// </summary>
        static void Init(LuaEnv luaenv, ObjectTranslator translator)
        {
            wrapInit0(luaenv, translator);
            wrapInit1(luaenv, translator);
            wrapInit2(luaenv, translator);
            wrapInit3(luaenv, translator);
            wrapInit4(luaenv, translator);
            wrapInit5(luaenv, translator);
            
			// Interface bridges work in the opposite direction from the wrappers. They let a Lua
			// table be passed to C# where an IEnumerator is expected, with a generated object
			// implementing the interface by calling into that table.
			translator.AddInterfaceBridgeCreator(typeof(System.Collections.IEnumerator), SystemCollectionsIEnumeratorBridge.__Create);
			// The IEnumerable bridge does the same for code that asks for an enumerable. Its
			// GetEnumerator is answered from the Lua table.
			translator.AddInterfaceBridgeCreator(typeof(System.Collections.IEnumerable), SystemCollectionsIEnumerableBridge.__Create);
            
        }
        
        /// <summary>
        /// C# runs this static constructor once, before the class is first used. It is the only
        /// point that connects Init to LuaEnv.
        /// </summary>
        static XLua_Gen_Initer_Register__()
		{
            // Init is only added to LuaEnv's list of initers here. The registrations themselves
            // happen when a LuaEnv invokes that list.
            LuaEnv.AddIniter(Init);
		}
    }
    
}
