/*
 * Runs story and scene components against RecordingGame. RecordingGame records each interface call
 * as a string, serves assets from its table, and keeps the last drag, pinch and quality callbacks
 * so a test can fire them by hand. Every test first calls Start, which resets EngineLoop and
 * installs a new RecordingGame as the global XSInterface.gameInterface. That static is shared by
 * all components, and one test replaces it with XSInterfaceImpl. Components are added to inactive
 * objects and then activated, so their fields are set before Awake and PlayOnAwake run. Time moves
 * only through EngineLoop Step, RunFrames and RunUntil, and asserts compare the recorded call list
 * in order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Xunit;

// Story and scene jobs (P1, P3, A5) that reach the game through XSInterface.GameInterface: the story action track,
// story avatars on the timeline, the story controls, scene loaders, streamed chunks, particle quality and the story
// scene holder. The game is a recording stand-in for the interface (RecordingGame below).
public class StoryGameTests
{
    // The game as the story scripts see it: records every call, serves assets from a table and loads story parts from it.
    public class RecordingGame : XSInterface.GameInterface
    {
        /// <summary>
        /// Each entry is a call name followed by its arguments joined with spaces, e.g.
        /// "LoadStoryPart 4 axe.prefab". Tests often compare the whole list in order, so any extra
        /// call a component makes breaks those asserts.
        /// </summary>
        public readonly List<string> calls = new List<string>();
        /// <summary>
        /// Assets the game can serve, keyed by the exact name asked for. DestroyAsset spares any
        /// object stored here as a value, so prefabs placed in the table survive being released by
        /// components.
        /// </summary>
        public readonly Dictionary<string, UnityEngine.Object> assets = new Dictionary<string, UnityEngine.Object>();
        /// <summary>
        /// Only the last registered drag and pinch callbacks are kept. A test invokes them directly
        /// to act as touch input.
        /// </summary>
        public UnityAction<PointerEventData> drag;
        public UnityAction<float> pinch;
        /// <summary>
        /// Multicast delegate built by AddQualityEvent. Once every handler is removed it is null
        /// again, which the particle test checks after destroying its component.
        /// </summary>
        public Action<int, int> qualityEvent;
        /// <summary>
        /// Returned unchanged by GetQualityLevel. A test changes it before raising qualityEvent, so
        /// a handler that reads the level sees the new value.
        /// </summary>
        public int qualityLevel = 4;
        public Camera mainCamera;

        /// <summary>
        /// Sets the global interface, replacing whatever was installed before for every component
        /// that reads XSInterface.gameInterface afterwards.
        /// </summary>
        public static RecordingGame Install()
        {
            RecordingGame game = new RecordingGame();
            XSInterface.gameInterface = game;
            return game;
        }

        // Answers on the next frame, as the asset system does.
        public void LoadAsset(string assetName, UnityAction<UnityEngine.Object> callback)
        {
            calls.Add("LoadAsset " + assetName);
            assets.TryGetValue(assetName, out UnityEngine.Object asset);
            // The lookup runs before posting, so a missing name delivers null. The callback runs
            // only when EngineLoop processes posted work, never inside this call, so a component
            // destroyed in between is still called back.
            EngineLoop.Post(() => callback(asset));
        }

        /// <summary>
        /// Records the request and finishes after one frame without loading anything. The stream
        /// test expects the chunk instance to come next from CacheInstantiateRawObject.
        /// </summary>
        public IEnumerator LoadAssetCoroutine(string assetName)
        {
            calls.Add("LoadAssetCoroutine " + assetName);
            yield return null;
        }

        /// <summary>
        /// After one frame, fills each prefab field the part does not already hold by looking up
        /// its name in the table, then hands the same part object back. Fields already set are
        /// kept, and names not in the table leave their field null.
        /// </summary>
        public IEnumerator LoadStoryPartCoroutine(XStoryAvatarChangeControl.PartInfo part, UnityAction<XStoryAvatarChangeControl.PartInfo> callback)
        {
            calls.Add("LoadStoryPart " + part.ptype + " " + part.assetName);
            yield return null;
            part.assetPrefab = part.assetPrefab ?? Find(part.assetName);
            part.bodyAssetPrefab = part.bodyAssetPrefab ?? Find(part.bodyAssetName);
            part.faceAssetPrefab = part.faceAssetPrefab ?? Find(part.faceAssetName);
            part.hairAssetPrefab = part.hairAssetPrefab ?? Find(part.hairAssetName);
            part.boneEffectAssetPrefab = part.boneEffectAssetPrefab ?? Find(part.boneEffectName);
            callback(part);
        }

        /// <summary>
        /// Returns null for a null or empty name, a name not in the table, or an entry that is not
        /// a GameObject.
        /// </summary>
        private GameObject Find(string assetName)
        {
            return !string.IsNullOrEmpty(assetName) && assets.TryGetValue(assetName, out UnityEngine.Object asset) ? asset as GameObject : null;
        }

        public void DestroyAsset(UnityEngine.Object obj, float t = 0f)
        {
            calls.Add("DestroyAsset " + obj.name);
            // Only objects not stored in the table are destroyed. For example "chunk(Clone)" made
            // by CacheInstantiateRawObject is destroyed, while the "fx" prefab itself is only
            // recorded.
            if (!assets.ContainsValue(obj))
            {
                UnityEngine.Object.Destroy(obj, t);
            }
        }

        /// <summary>
        /// The cache queries answer from the table, by key or by value. Nothing is added to the
        /// table by these calls.
        /// </summary>
        public bool CacheContainsRawObject(string assetName)
        {
            return assets.ContainsKey(assetName);
        }

        public bool CacheContainsRawObject(UnityEngine.Object obj)
        {
            return assets.ContainsValue(obj);
        }

        /// <summary>
        /// Returns a new copy of the table entry under parent. A missing name, or an entry that is
        /// not a T, gives null.
        /// </summary>
        public T CacheInstantiateRawObject<T>(string assetName, Transform parent = null) where T : UnityEngine.Object
        {
            calls.Add("Instantiate " + assetName);
            return assets.TryGetValue(assetName, out UnityEngine.Object asset) ? UnityEngine.Object.Instantiate(asset, parent) as T : null;
        }

        public void CallEntityFunction(string func, object[] args, bool useCallEntity = false)
        {
            // string.Join prints each argument with its ToString. The expected strings therefore
            // show how a component converted its text arguments, e.g. "x" arriving as 0.
            calls.Add("CallEntity " + func + "(" + string.Join(",", args) + ") " + useCallEntity);
        }

        public UnityEngine.Object FindXSceneObject(Type type = null, string relative = null)
        {
            // The "XScene" root is looked up by name on each call. The result is null when there
            // is no such root, relative is null, or the path is not found under the root.
            GameObject root = GameObject.Find("XScene");
            Transform found = root == null || relative == null ? null : root.transform.Find(relative);
            if (found == null)
            {
                return null;
            }
            // A null type or typeof(GameObject) returns the object itself. Any other type returns
            // its component of that type, which may be null.
            return type == null || type == typeof(GameObject) ? (UnityEngine.Object)found.gameObject : found.GetComponent(type);
        }

        public XSCreateStoryAvatar.AvatarPartInfo GetMainAvatarPart(int type)
        {
            return null;
        }

        public void SetAvatarPartMatQuality(GameObject go, bool isUI)
        {
            calls.Add("SetAvatarPartMatQuality " + go.name);
        }

        public void SetBloomQuality(GameObject go, bool isUI)
        {
            calls.Add("SetBloomQuality " + go.name);
        }

        public void AddCastShadow(Renderer renderer, bool isUI)
        {
        }

        public void RemoveCastShadow(Renderer renderer, bool isUI)
        {
        }

        public void ChangeWeather(int weather, int skylight)
        {
            calls.Add("ChangeWeather " + weather + " " + skylight);
        }

        public void DoLuaAction(double actionCode, string type)
        {
            calls.Add("DoLuaAction " + actionCode + " " + type);
        }

        public void ChangeTextToTextMeshPro(string content, GameObject go)
        {
        }

        public void AddTouchDrag(GameObject go, UnityAction<PointerEventData> callback)
        {
            drag = callback;
        }

        public void AddTouchPinch(GameObject go, UnityAction<float> callback)
        {
            pinch = callback;
        }

        public void AddNoDrawingView(GameObject go)
        {
            calls.Add("AddNoDrawingView " + go.name);
        }

        // 0xRRGGBBAA.
        public Color GetUintToColor(uint color)
        {
            // Each shift takes one byte. For example 0x00FF00FF gives (0, 255, 0, 255), full
            // green, and 0xFF0000FF gives Color.red, as the multicolour test expects.
            return new Color32((byte)(color >> 24), (byte)(color >> 16), (byte)(color >> 8), (byte)color);
        }

        public int GetQualityLevel()
        {
            return qualityLevel;
        }

        public void AddQualityEvent(Action<int, int> action)
        {
            // Handlers combine on the multicast field. Removing one that was never added leaves
            // the field unchanged.
            qualityEvent += action;
        }

        public void RemovieQualityEvent(Action<int, int> action)
        {
            qualityEvent -= action;
        }

        public bool IsHXMode()
        {
            return false;
        }

        public Camera GetMainCamera()
        {
            return mainCamera;
        }
    }

    /// <summary>
    /// Must run first in every test. It resets the frame loop and installs a fresh game, so calls
    /// and assets from an earlier test cannot leak in.
    /// </summary>
    private static RecordingGame Start()
    {
        EngineLoop.Reset();
        return RecordingGame.Install();
    }

    // A director on an inactive object, so the caller can add what must see it on Awake before PlayOnAwake.
    private static PlayableDirector Director(string name, TimelineAsset timeline)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        PlayableDirector director = go.AddComponent<PlayableDirector>();
        // PlayOnAwake keeps its default, so activating the object starts playback. Clock turns it
        // off for directors that are driven by hand.
        director.playableAsset = timeline;
        return director;
    }

    /// <summary>
    /// Adds one XStoryActionClip from start for duration seconds and sets its action. Callers then
    /// fill the code, message and condition fields on the returned asset.
    /// </summary>
    private static XStoryActionClip Action(XStoryActionTrack track, double start, double duration, XStoryActionBehaviour.StoryAction action)
    {
        TimelineClip clip = track.CreateClip<XStoryActionClip>();
        clip.start = start;
        clip.duration = duration;
        XStoryActionClip asset = (XStoryActionClip)clip.asset;
        asset.storyAction = action;
        return asset;
    }

    [Fact]
    public void P1_StoryActionTrackPausesForLuaThenResumesOnTheFinishAndReportsTheStop()
    {
        // Layout: a pause at 1.0–1.5 that waits for Lua code 12, and a marker at 2.0–3.0 that
        // makes the timeline 3 s long. With extrapolation None, the director is expected to stop
        // back at time 0 at the end.
        RecordingGame game = Start();
        TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        XStoryActionTrack track = timeline.CreateTrack<XStoryActionTrack>("actions");
        XStoryActionClip pause = Action(track, 1.0, 0.5, XStoryActionBehaviour.StoryAction.Pause);
        pause.condition = XStoryActionBehaviour.Condition.WaitCallBack;
        // The code is given as text. The recorded "DoLuaAction 12 DO_ACTION" and currentActionCode
        // of 12.0 show it is read as the number 12.
        pause.luaActionCode = "12";
        Action(track, 2.0, 1.0, XStoryActionBehaviour.StoryAction.Marker);
        PlayableDirector director = Director("story", timeline);
        director.extrapolationMode = DirectorWrapMode.None;
        // Activating runs PlayOnAwake, and one Step is enough to reach Playing.
        director.gameObject.SetActive(true);
        EngineLoop.Step();
        Assert.Equal(PlayState.Playing, director.state);

        Assert.True(EngineLoop.RunUntil(() => director.state == PlayState.Paused));
        StoryActionControl control = director.GetComponent<StoryActionControl>();
        Assert.Equal(new[] { "DoLuaAction 12 DO_ACTION" }, game.calls);
        Assert.Equal(12.0, control.currentActionCode);
        double pausedAt = director.time;
        // Thirty frames with an unchanged time show the pause holds until a finish arrives, not
        // for a fixed span.
        EngineLoop.RunFrames(30);
        Assert.Equal(pausedAt, director.time);

        // A finish with another code (7) leaves the director paused. Only the matching 12 resumes
        // it, and at once, without a frame step.
        control.ActionFinish(7);
        EngineLoop.RunFrames(5);
        Assert.Equal(PlayState.Paused, director.state);
        control.ActionFinish(12);
        Assert.Equal(PlayState.Playing, director.state);

        // With END set as the message name, reaching the end reports "-1 END" and then "-1
        // FINISH_TOTALTIMELINE". The wait ends once the director has stopped back at time 0.
        control.SetMessageName("END");
        Assert.True(EngineLoop.RunUntil(() => director.state == PlayState.Paused && director.time == 0.0));
        Assert.Equal(new[] { "DoLuaAction 12 DO_ACTION", "DoLuaAction -1 END", "DoLuaAction -1 FINISH_TOTALTIMELINE" }, game.calls);
    }

    [Fact]
    public void P1_ActionTrackJumpsToItsMarkersAndSendsTheBreakMessagesOnEveryBreak()
    {
        // Layout: a marker labelled "loop" at 0.5, a jump to it at 2.0 with code 5 and message
        // LOOPED, and a Play clip at 3.0 that the loop keeps the director from reaching.
        RecordingGame game = Start();
        TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        XStoryActionTrack track = timeline.CreateTrack<XStoryActionTrack>("actions");
        XStoryActionClip loopStart = Action(track, 0.5, 0.5, XStoryActionBehaviour.StoryAction.Marker);
        loopStart.markerLabel = "loop";
        XStoryActionClip jump = Action(track, 2.0, 0.5, XStoryActionBehaviour.StoryAction.JumpToMaker);
        jump.markerToJumpTo = "loop";
        jump.luaActionCode = "5";
        jump.messageName = "LOOPED";
        jump.breakNeedSendMsg = true;
        jump.breakActionCode = "7";
        XStoryActionClip skip = Action(track, 3.0, 0.5, XStoryActionBehaviour.StoryAction.Play);
        skip.breakNeedSendMsg = true;
        skip.messageName = "SKIPPED";
        skip.luaActionCode = "3";
        PlayableDirector director = Director("story", timeline);
        director.gameObject.SetActive(true);

        // The first call appears when the jump clip starts at 2.0.
        Assert.True(EngineLoop.RunUntil(() => game.calls.Count > 0));
        Assert.Equal(new[] { "DoLuaAction 5 LOOPED" }, game.calls);
        // One more step puts the time just after the loop marker, between 0.5 and 0.6.
        EngineLoop.Step();
        Assert.InRange(director.time, 0.5, 0.6);
        // For 240 frames the time stays within 0.5..2.05 and no call is added. The jump keeps
        // looping silently after its first report, and the clip at 3.0 is never reached.
        for (int i = 0; i < 240; i++)
        {
            EngineLoop.Step();
            Assert.InRange(director.time, 0.5, 2.05);
        }
        Assert.Single(game.calls);

        StoryActionControl control = director.GetComponent<StoryActionControl>();
        game.calls.Clear();
        // Each SendBreakMsg reports every clip flagged with breakNeedSendMsg, in track order,
        // including the clip never reached. The jump reports its break code 7; the Play clip, with
        // no break code set, reports its lua code 3. Two calls give the pair twice, so nothing
        // marks them as sent.
        control.SendBreakMsg();
        control.SendBreakMsg();
        Assert.Equal(new[] { "DoLuaAction 7 LOOPED", "DoLuaAction 3 SKIPPED", "DoLuaAction 7 LOOPED", "DoLuaAction 3 SKIPPED" }, game.calls);
    }

    [Fact]
    public void P1_AFinishReportedBeforeItsPauseClipLetsTheStoryRunOn()
    {
        RecordingGame game = Start();
        TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        XStoryActionTrack track = timeline.CreateTrack<XStoryActionTrack>("actions");
        XStoryActionClip pause = Action(track, 1.0, 0.5, XStoryActionBehaviour.StoryAction.Pause);
        pause.condition = XStoryActionBehaviour.Condition.WaitCallBack;
        pause.luaActionCode = "4";
        Action(track, 2.0, 0.5, XStoryActionBehaviour.StoryAction.Marker);
        PlayableDirector director = Director("story", timeline);
        director.gameObject.SetActive(true);
        EngineLoop.Step();

        // The finish for code 4 arrives before the pause clip at 1.0 has started. The director is
        // then expected to pass 1.6, beyond the clip's end at 1.5, and still be playing.
        director.GetComponent<StoryActionControl>().ActionFinish(4);
        Assert.True(EngineLoop.RunUntil(() => director.time >= 1.6, 3f));
        Assert.Equal(PlayState.Playing, director.state);
    }

    // The avatar root with its attachment slots, and a "player" avatar track whose clip dresses it: a body skeleton
    // with a head bone and a skin slot, the body mesh, and a sword in the right hand.
    private sealed class Stage
    {
        public PlayableDirector director;
        public GameObject avatar;
        public GameObject skeleton;
        public GameObject body;
        public GameObject sword;
        /// <summary>
        /// The clip asset, kept so a test can add parts to it before the director is activated.
        /// </summary>
        public AvatarControlClip clip;
        public Mesh bodyMesh;
    }

    private static Stage AvatarStage(RecordingGame game)
    {
        Stage stage = new Stage();
        // The avatar holds an Animator and the attachment slots Mount and RWeapon. Tests that need
        // a wing slot add it themselves, under the name they want.
        stage.avatar = new GameObject("avatar", typeof(Animator));
        new GameObject("Mount").transform.SetParent(stage.avatar.transform);
        new GameObject("RWeapon").transform.SetParent(stage.avatar.transform);

        stage.skeleton = new GameObject("hero_skl");
        new GameObject("Bip001 Head").transform.SetParent(stage.skeleton.transform);
        new GameObject("skin_body").transform.SetParent(stage.skeleton.transform);
        // The body prefab has its own "bones/Bip001 Head" and a mesh skinned to it. The asserts
        // expect the skin moved onto the skeleton's bone of the same name, not this one.
        stage.body = new GameObject("hero_body");
        Transform rawBones = new GameObject("bones").transform;
        rawBones.SetParent(stage.body.transform);
        Transform rawHead = new GameObject("Bip001 Head").transform;
        rawHead.SetParent(rawBones);
        SkinnedMeshRenderer rawSkin = new GameObject("mesh").AddComponent<SkinnedMeshRenderer>();
        rawSkin.transform.SetParent(stage.body.transform);
        stage.bodyMesh = new Mesh();
        rawSkin.sharedMesh = stage.bodyMesh;
        rawSkin.rootBone = rawHead;
        rawSkin.bones = new[] { rawHead };
        // A material built with a null shader, giving the keyword asserts a shared material to
        // inspect.
        rawSkin.sharedMaterials = new[] { new Material((Shader)null) };
        stage.sword = new GameObject("sword");

        TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        AvatarControlTrack track = timeline.CreateTrack<AvatarControlTrack>("player");
        TimelineClip clip = track.CreateClip<AvatarControlClip>();
        clip.displayName = "player";
        clip.start = 0.0;
        clip.duration = 10.0;
        stage.clip = (AvatarControlClip)clip.asset;
        // The clip's parent reference is resolved through the director by the exposed name
        // "avatar", which is bound at the end of this method.
        stage.clip.parent.exposedName = "avatar";
        // The Body part uses hero_skl as its skeleton and hero_body as its mesh source. The
        // RWeapon part has only sklPrefab, the sword.
        stage.clip.parts.Add(new AvatarControlBehaviour.AvatarPartInfo { ptype = AvatarControlBehaviour.AvatarPartType.Body, sklPrefab = stage.skeleton, bodyPrefab = stage.body });
        stage.clip.parts.Add(new AvatarControlBehaviour.AvatarPartInfo { ptype = AvatarControlBehaviour.AvatarPartType.RWeapon, sklPrefab = stage.sword });
        // The director stays inactive so callers can add parts and controls first.
        stage.director = Director("story", timeline);
        stage.director.SetReferenceValue("avatar", stage.avatar);
        return stage;
    }

    private static XStoryAvatarControl StoryControl(Stage stage)
    {
        // Added while the director object is still inactive, so the control is present before
        // playback starts. camera_temp gets a Camera, and the control's director list holds only
        // this director.
        XStoryAvatarControl control = stage.director.gameObject.AddComponent<XStoryAvatarControl>();
        control.rotateCamera = new XStoryAvatarControl.RotateCamera { camera_temp = new GameObject("rotate", typeof(Camera)).GetComponent<Camera>() };
        control.avatarDirectorObjs = new List<GameObject> { stage.director.gameObject };
        return control;
    }

    [Fact]
    public void P1_AvatarTrackDressesTheSkeletonAndAnOutfitChangeSwapsTheWeapon()
    {
        RecordingGame game = Start();
        Stage stage = AvatarStage(game);
        // This skeleton names its wing slot "Wings".
        Transform wings = new GameObject("Wings").transform;
        wings.SetParent(stage.avatar.transform);
        // The Bip001 Neck bone on the skeleton is not used by the body; it is used only by the
        // robe near the end of the test.
        new GameObject("Bip001 Neck").transform.SetParent(stage.skeleton.transform);
        stage.clip.parts.Add(new AvatarControlBehaviour.AvatarPartInfo { ptype = AvatarControlBehaviour.AvatarPartType.Wing, sklPrefab = new GameObject("wing") });
        XStoryAvatarControl control = StoryControl(stage);
        stage.director.gameObject.SetActive(true);
        EngineLoop.RunFrames(2);

        // Part type numbers used here: 6 ends under the Wings slot, 0 is the body skeleton, and 4
        // sits under RWeapon.
        Assert.Same(wings, control.GetAvatarPart("player", 6).assetPrefab.transform.parent);
        XStoryAvatarPartNew bodyPart = control.GetAvatarPart("player", 0);
        Transform skeleton = bodyPart.transform;
        Assert.Same(stage.avatar.transform, skeleton.parent);
        Assert.True(skeleton.gameObject.activeSelf);
        Transform head = control.GetSklPart("player", "Bip001 Head");
        Assert.Same(skeleton, head.parent);
        // skin_body on the skeleton receives the body prefab's mesh. Its bone is remapped to the
        // skeleton's own Bip001 Head, and its layer is set to UIModel.
        SkinnedMeshRenderer skin = skeleton.Find("skin_body").GetComponent<SkinnedMeshRenderer>();
        Assert.Same(stage.bodyMesh, skin.sharedMesh);
        Assert.Same(head, skin.rootBone);
        Assert.Equal(new[] { head }, skin.bones);
        Assert.Equal(LayerMask.NameToLayer("UIModel"), skin.gameObject.layer);
        GameObject oldSword = control.GetAvatarPart("player", 4).assetPrefab;
        Assert.Same(stage.avatar.transform.Find("RWeapon"), oldSword.transform.parent);

        GameObject axe = new GameObject("axe");
        new GameObject("tip").transform.SetParent(axe.transform);
        // Both assets are served by name through LoadStoryPartCoroutine, which fills the part's
        // prefab and bone-effect fields.
        game.assets["axe.prefab"] = axe;
        GameObject trail = new GameObject("trail");
        new GameObject("tip_boneeff").transform.SetParent(trail.transform);
        game.assets["trail.prefab"] = trail;
        int done = 0;
        control.ChangePart(4, "axe.prefab", boneEffect: "trail.prefab", callback: () => done++);
        EngineLoop.RunFrames(2);

        Assert.Equal(1, done);
        Assert.Contains("LoadStoryPart 4 axe.prefab", game.calls);
        GameObject newWeapon = control.GetAvatarPart("player", 4).assetPrefab;
        Assert.NotSame(oldSword, newWeapon);
        Assert.Equal("axe", newWeapon.name);
        Assert.Same(stage.avatar.transform.Find("RWeapon"), newWeapon.transform.parent);
        Assert.True(newWeapon.activeSelf);
        Assert.False(oldSword.activeSelf);
        // The trail's child "tip_boneeff" is expected under the axe's "tip". The trail prefab
        // still has its one child afterwards, so the effect is copied, not moved.
        Assert.Equal("tip_boneeff", newWeapon.transform.Find("tip").GetChild(0).name);
        Assert.Equal(1, trail.transform.childCount);

        // sword.prefab is not in the table, yet the original sword object comes back and the axe
        // is hidden. The RWeapon slot then holds three children, so swapped-out weapons stay under
        // it inactive instead of being destroyed.
        control.ChangePart(4, "sword.prefab", callback: () => done++);
        EngineLoop.RunFrames(2);
        Assert.Equal(2, done);
        Assert.Same(oldSword, control.GetAvatarPart("player", 4).assetPrefab);
        Assert.True(oldSword.activeSelf);
        Assert.False(newWeapon.activeSelf);
        Assert.Equal(3, stage.avatar.transform.Find("RWeapon").childCount);

        // A robe without a "bones" child is skinned to the skeleton's bones named by its own renderer's bones.
        GameObject robe = new GameObject("robe");
        Transform robeNeck = new GameObject("Bip001 Neck").transform;
        robeNeck.SetParent(robe.transform);
        new GameObject("Bip001 Head").transform.SetParent(robeNeck);
        SkinnedMeshRenderer robeSkin = new GameObject("mesh").AddComponent<SkinnedMeshRenderer>();
        robeSkin.transform.SetParent(robe.transform);
        robeSkin.sharedMesh = new Mesh();
        robeSkin.bones = new[] { robeNeck, robeNeck.GetChild(0) };
        game.assets["robe.prefab"] = robe;
        control.ChangePart(0, "hero_skl.prefab", "robe.prefab", callback: () => done++);
        EngineLoop.RunFrames(2);
        Assert.Equal(3, done);
        // The skin takes the robe's mesh. Each robe bone is matched by name on the skeleton:
        // Bip001 Neck, added at the start of the test, then Bip001 Head.
        Assert.Same(robeSkin.sharedMesh, skin.sharedMesh);
        Assert.Equal(new[] { control.GetSklPart("player", "Bip001 Neck"), head }, skin.bones);
    }

    [Fact]
    public void P1_AStoryPlayedAgainShowsItsAvatarsSkeletonWeaponAndWingEachTime()
    {
        RecordingGame game = Start();
        Stage stage = AvatarStage(game);
        // This avatar's wing slot is named "Wing", not "Wings" as in the previous test.
        new GameObject("Wing").transform.SetParent(stage.avatar.transform);
        stage.clip.parts.Add(new AvatarControlBehaviour.AvatarPartInfo { ptype = AvatarControlBehaviour.AvatarPartType.Wing, sklPrefab = new GameObject("wing") });
        XStoryAvatarControl control = StoryControl(stage);
        stage.director.gameObject.SetActive(true);
        EngineLoop.RunFrames(2);

        // Each play rebuilds the graph; the clip hands the same instances to the new one.
        for (int play = 0; play < 3; play++)
        {
            control.PlayStory(stage.director);
            EngineLoop.RunFrames(2);
            Transform skeleton = control.GetAvatarPart("player", 0).transform;
            // activeInHierarchy is checked each round, so a skeleton hidden with its parent would
            // also fail.
            Assert.True(skeleton != null && skeleton.gameObject.activeInHierarchy);
            Transform head = control.GetSklPart("player", "Bip001 Head");
            Assert.Same(skeleton, head.parent);
            Assert.Same(head, skeleton.Find("skin_body").GetComponent<SkinnedMeshRenderer>().rootBone);
            Assert.True(control.GetAvatarPart("player", 4).assetPrefab.activeInHierarchy);
            GameObject wing = control.GetAvatarPart("player", 6).assetPrefab;
            Assert.True(wing.activeInHierarchy);
            Assert.Same(stage.avatar.transform.Find("Wing"), wing.transform.parent);
        }
    }

    [Fact]
    public void P1_AvatarLightAndColoursReachTheBodyMaterials()
    {
        RecordingGame game = Start();
        Stage stage = AvatarStage(game);
        XStoryAvatarControl control = StoryControl(stage);
        Light light = new GameObject("light").AddComponent<Light>();
        // A yaw of 90 points the light's forward along +x. _LightDir is expected to be the
        // reverse, x = -1 and z = 0, with w = 1.
        light.transform.eulerAngles = new Vector3(0f, 90f, 0f);
        light.intensity = 2f;
        light.color = new Color(1f, 0.5f, 0f, 1f);
        control.avatarLight = light;
        stage.director.gameObject.SetActive(true);
        EngineLoop.RunFrames(3);

        SkinnedMeshRenderer skin = control.GetAvatarPart("player", 0).transform.Find("skin_body").GetComponent<SkinnedMeshRenderer>();
        MaterialPropertyBlock block = new MaterialPropertyBlock();
        skin.GetPropertyBlock(block);
        Vector4 dir = block.GetVector(Shader.PropertyToID("_LightDir"));
        Assert.Equal(-1f, dir.x, 4);
        Assert.Equal(0f, dir.z, 4);
        Assert.Equal(1f, dir.w);
        // _LightColor is the colour times the intensity: (1, 0.5, 0, 1) × 2 = (2, 1, 0, 2). The
        // scene light itself is then expected to be switched off.
        Assert.Equal(new Color(2f, 1f, 0f, 2f), block.GetColor("_LightColor"));
        Assert.False(light.enabled);

        // The colours are read as 0xRRGGBBAA, so 0xFF0000FF becomes Color.red in _MultiColorR.
        // Setting colours enables _MULTICOLOR on the shared material, and Skin_DisableBodyColors
        // turns it off again.
        control.Skin_SetBodyColors("player", 0xFF0000FF, 0x00FF00FF, 0x0000FFFF);
        skin.GetPropertyBlock(block);
        Assert.Equal(1f, block.GetFloat(Shader.PropertyToID("_MultiColorEnabled")));
        Assert.Equal(Color.red, block.GetColor("_MultiColorR"));
        Assert.True(skin.sharedMaterials[0].IsKeywordEnabled("_MULTICOLOR"));
        control.Skin_DisableBodyColors("player");
        Assert.False(skin.sharedMaterials[0].IsKeywordEnabled("_MULTICOLOR"));
    }

    private static PlayableDirector Clock(string name, double length)
    {
        TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        TimelineClip clip = timeline.CreateTrack<XSTransformTweenTrack>("tween").CreateClip<XSTransformTweenClip>();
        clip.duration = length;
        // A director that does not play on activation, with a single tween clip giving its
        // timeline the requested length.
        PlayableDirector director = Director(name, timeline);
        director.playOnAwake = false;
        director.gameObject.SetActive(true);
        return director;
    }

    [Fact]
    public void P1_StoryControlPlaysAndStopsItsDirectorsByGroupAndSwapsAnimationClips()
    {
        RecordingGame game = Start();
        PlayableDirector first = Clock("d0", 3.0);
        PlayableDirector second = Clock("d1", 3.0);
        PlayableDirector third = Clock("d2", 3.0);
        // Only the third director loops. StopOnlyStory is expected to leave it paused at its end,
        // 3.0, rather than wrapping round.
        third.extrapolationMode = DirectorWrapMode.Loop;
        AnimationTrack anim = ((TimelineAsset)first.playableAsset).CreateTrack<AnimationTrack>("playerAnim");
        TimelineClip idle = anim.CreateClip<AnimationPlayableAsset>();
        ((AnimationPlayableAsset)idle.asset).clip = new AnimationClip { name = "idle" };
        GameObject parent = new GameObject("stage");
        parent.transform.position = new Vector3(100f, 0f, 0f);
        GameObject go = new GameObject("control");
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(1f, 0f, 0f);
        go.SetActive(false);
        XStoryAvatarControl control = go.AddComponent<XStoryAvatarControl>();
        control.rotateCamera = new XStoryAvatarControl.RotateCamera { camera_temp = new GameObject("rotate", typeof(Camera)).GetComponent<Camera>() };
        control.avatarDirectorObjs = new List<GameObject> { first.gameObject, second.gameObject, third.gameObject };
        control.mainCamera = new GameObject("main", typeof(Camera)).GetComponent<Camera>();
        control.mainCamera.cullingMask = 0;
        go.SetActive(true);

        // 5 is 101 in binary. The asserts show directors 0 and 2 playing and director 1 left
        // paused, so the value acts as a bit mask over avatarDirectorObjs.
        control.OperateStoryGroup(5, true);
        Assert.Equal(PlayState.Playing, first.state);
        Assert.Equal(PlayState.Paused, second.state);
        Assert.Equal(PlayState.Playing, third.state);
        control.StopOnlyStory(2);
        Assert.Equal(PlayState.Paused, third.state);
        Assert.Equal(3.0, third.time);
        // ReEndOnlyStory(1) restarts the second director at 2.5, half a second before its 3.0 end.
        control.ReEndOnlyStory(1);
        Assert.Equal(2.5, second.time, 5);
        Assert.Equal(PlayState.Playing, second.state);
        // From a mask of 0, the story mask is expected to be exactly 512, that is 1 << 9.
        control.SetCameraRenderMask(true);
        Assert.Equal(512, control.mainCamera.cullingMask);

        // The control sits at the parent's 100 plus its local 1 on x. Yoyo on moves it to a fixed
        // world point, and yoyo off restores 101.
        control.PlayCameraYoyo(true, "player");
        Assert.Equal(new Vector3(-680f, 17.4f, 0f), go.transform.position);
        control.PlayCameraYoyo(false, "player");
        Assert.Equal(new Vector3(101f, 0f, 0f), go.transform.position);

        // The clip comes from run.anim in the data folder, through the game's own interface.
        first.Stop();
        // Application.dataPath points to a temp folder holding an empty run.anim. The real
        // XSInterfaceImpl replaces RecordingGame for the rest of this test.
        Application.dataPath = Run.TempFolder();
        Run.WriteFiles(Application.dataPath, "run.anim", "");
        XSInterface.gameInterface = new XSInterfaceImpl();
        int done = 0;
        // The first call pauses the director until the clip is loaded. After one step the idle
        // clip is replaced by one named run, playback resumes, and the callback fires once.
        control.SetAnimationClip("run", () => done++);
        Assert.Equal(PlayState.Paused, first.state);
        EngineLoop.Step();
        AnimationClip run = ((AnimationPlayableAsset)idle.asset).clip;
        Assert.Equal("run", run.name);
        Assert.Equal(PlayState.Playing, first.state);
        Assert.Equal(1, done);
        // Asking for the clip already in place calls back at once, with no step, and keeps the
        // same clip instance.
        control.SetAnimationClip("run", () => done++);
        Assert.Equal(2, done);
        Assert.Same(run, ((AnimationPlayableAsset)idle.asset).clip);
    }

    private static GroupTrack Talk(TimelineAsset timeline, string name)
    {
        // A group track holding one 4-second tween track named name + "_line". Muting that group's
        // child tracks is what NextTalk toggles.
        GroupTrack group = timeline.CreateTrack<GroupTrack>(name);
        TimelineClip clip = timeline.CreateTrack<XSTransformTweenTrack>(group, name + "_line").CreateClip<XSTransformTweenClip>();
        clip.duration = 4.0;
        return group;
    }

    [Fact]
    public void P1_SimpleControlSwitchesTalkGroupsAndReportsTheFinishOnce()
    {
        RecordingGame game = Start();
        Stage stage = AvatarStage(game);
        TimelineAsset timeline = (TimelineAsset)stage.director.playableAsset;
        GroupTrack talk1 = Talk(timeline, "talk1");
        GroupTrack talk2 = Talk(timeline, "talk2");
        Camera cam = new GameObject("storycam", typeof(Camera), typeof(AudioListener)).GetComponent<Camera>();
        cam.cullingMask = -1;
        XStoryAvatarSimpleControl control = stage.director.gameObject.AddComponent<XStoryAvatarSimpleControl>();
        control.m_camera = new[] { cam };
        stage.director.gameObject.SetActive(true);
        // After the first step the story camera is expected to drop the EtTrigger and UI layers
        // from its mask, draw out to 10000, lose its AudioListener and gain a directional Light.
        EngineLoop.Step();

        Assert.Equal(0, cam.cullingMask & (1 << LayerMask.NameToLayer("EtTrigger")));
        Assert.Equal(0, cam.cullingMask & (1 << LayerMask.NameToLayer("UI")));
        Assert.Equal(10000f, cam.farClipPlane);
        Assert.Null(cam.GetComponent<AudioListener>());
        Assert.Equal(LightType.Directional, cam.GetComponent<Light>().type);
        // Guards the muted loop below, which would pass with no checks if the group had no child
        // tracks.
        Assert.True(talk1.GetChildTracks().GetEnumerator().MoveNext());
        foreach (TrackAsset line in talk1.GetChildTracks())
        {
            Assert.True(line.muted);
        }

        // NextTalk(n) unmutes talk n and mutes the other groups, keeping the director playing.
        control.NextTalk(1, "");
        Assert.All(talk1.GetChildTracks(), t => Assert.False(t.muted));
        Assert.Equal(PlayState.Playing, stage.director.state);
        control.NextTalk(2, "");
        Assert.All(talk1.GetChildTracks(), t => Assert.True(t.muted));
        Assert.All(talk2.GetChildTracks(), t => Assert.False(t.muted));

        int finished = 0;
        control.onPlayableFinish = () => finished++;
        // BreakTalk jumps the director to its end. talk2 is still expected unmuted afterwards, and
        // onPlayableFinish, set just before, fires exactly once over the next frames.
        control.NextTalk(1, "");
        control.BreakTalk("");
        Assert.All(talk2.GetChildTracks(), t => Assert.False(t.muted));
        Assert.Equal(stage.director.duration, stage.director.time);
        EngineLoop.RunFrames(3);
        Assert.Equal(1, finished);
        Assert.True(control.isPlayFinish());

        GameObject hero2 = new GameObject("hero2_skl");
        game.assets["hero2_skl"] = hero2;
        // GetPart queues changes, and StartChangePart applies them and calls back once. Only part
        // 0 produces a LoadStoryPart call, after which the clip's first part holds hero2 as its
        // skeleton prefab. The type 6 "wing" request records no load.
        control.GetPart(0, "hero2_skl");
        control.GetPart(6, "wing");
        int changed = 0;
        control.StartChangePart(() => changed++);
        EngineLoop.RunFrames(3);
        Assert.Equal(1, changed);
        Assert.Equal(new[] { "LoadStoryPart 0 hero2_skl" }, game.calls.FindAll(c => c.StartsWith("LoadStoryPart")));
        Assert.Same(hero2, stage.clip.parts[0].sklPrefab);
    }

    [Fact]
    public void P1_EntityCallsWeatherRequestsAndSceneObjectsGoThroughTheGame()
    {
        RecordingGame game = Start();
        GameObject go = new GameObject("calls");
        go.SetActive(false);
        XSCallEntityFunc position = go.AddComponent<XSCallEntityFunc>();
        position.func = XSCallEntityFunc.EntiyFun.SetPositionToServer;
        // "x" is expected to reach the entity as 0 in SetPosition(1,2.5,0), followed by
        // SendPosToServer with no arguments. SetRotationV sends (0,90,0) with useCallEntity true.
        position.args = new[] { "1", "2.5", "x" };
        XSCallEntityFunc turn = go.AddComponent<XSCallEntityFunc>();
        turn.func = XSCallEntityFunc.EntiyFun.SetRotationV;
        turn.args = new[] { "90" };
        XSWeatherSys weather = go.AddComponent<XSWeatherSys>();
        weather.weather = XSWeatherSys.Weather.Snow;
        weather.skylight = XSWeatherSys.Skylight.Night;
        // This second XSWeatherSys, left with default fields, is recorded as ChangeWeather -1 -1,
        // after the Snow/Night one reported as 2 2.
        go.AddComponent<XSWeatherSys>();
        go.SetActive(true);
        EngineLoop.Step();
        // The expected order puts both weather calls before the entity calls, although the entity
        // components were added first.
        Assert.Equal(new[] { "ChangeWeather 2 2", "ChangeWeather -1 -1", "CallEntity SetPosition(1,2.5,0) False",
            "CallEntity SendPosToServer() False", "CallEntity SetRotationV(0,90,0) True" }, game.calls);

        GameObject scene = new GameObject("XScene");
        GameObject props = new GameObject("props");
        props.transform.SetParent(scene.transform);
        GameObject door = new GameObject("door");
        door.transform.SetParent(props.transform);
        GameObject story = new GameObject("story");
        story.SetActive(false);
        // "props/door" is a path under the XScene root. Inactive hides the door when the story
        // object is enabled, and m_Revert shows it again when that object is disabled.
        XSSceneObjectActive active = story.AddComponent<XSSceneObjectActive>();
        active.objectRelative = "props/door";
        active.type = XSSceneObjectActive.ActiveType.Inactive;
        active.m_Revert = true;
        story.SetActive(true);
        Assert.False(door.activeSelf);
        story.SetActive(false);
        Assert.True(door.activeSelf);
    }

    [Fact]
    public void P1_StoryCameraFollowsItsTargetAndTurnsWithDragAndPinch()
    {
        RecordingGame game = Start();
        GameObject rig = new GameObject("rig");
        GameObject go = new GameObject("follow");
        go.transform.SetParent(rig.transform);
        Transform pivot = new GameObject("Pivot").transform;
        pivot.SetParent(go.transform);
        Transform camPos = new GameObject("CameraPos").transform;
        camPos.SetParent(pivot);
        Transform cam = new GameObject("Camera", typeof(Camera)).transform;
        cam.SetParent(camPos);
        go.SetActive(false);
        // The follow/Pivot/CameraPos/Camera hierarchy exists before the component is added to the
        // inactive object.
        XSCameraFollow follow = go.AddComponent<XSCameraFollow>();
        follow.canvas = new GameObject("canvas");
        follow.m_Target = new GameObject("hero").transform;
        follow.m_Target.position = new Vector3(1f, 2f, 3f);
        follow.cameraTarget = new GameObject("camTarget").transform;
        follow.cameraTarget.localPosition = new Vector3(0f, 0f, -40f);
        follow.start = true;
        go.SetActive(true);
        // Enabling registers the canvas as a no-drawing view at once, before any frame runs.
        Assert.Contains("AddNoDrawingView canvas", game.calls);

        EngineLoop.RunFrames(5);
        // After five frames it is the parent rig, not the follow object, that sits at the target
        // (1, 2, 3).
        Assert.Equal(new Vector3(1f, 2f, 3f), rig.transform.position);

        // The drag and pinch callbacks the component registered are fired by hand. After 90
        // frames, pitch on Pivot settles at 355 (-5 wrapped), yaw on the follow object at 5, and
        // camera depth at -21, each to one decimal place.
        game.drag(new PointerEventData(null) { delta = new Vector2(40f, 40f) });
        game.pinch(3f);
        EngineLoop.RunFrames(90);
        Assert.Equal(355f, pivot.localEulerAngles.x, 1);
        Assert.Equal(5f, go.transform.localEulerAngles.y, 1);
        Assert.Equal(-21f, cam.localPosition.z, 1);
    }

    [Fact]
    public void P3_SceneLoadersPlaceTheirPrefabAndReleaseItOnDestroy()
    {
        RecordingGame game = Start();
        GameObject fx = new GameObject("fx");
        fx.SetActive(false);
        game.assets["fx.prefab"] = fx;
        GameObject holder = new GameObject("holder");
        holder.SetActive(false);
        SceneEffectLoad load = holder.AddComponent<SceneEffectLoad>();
        // The name "fx" is expected to be requested as "fx.prefab". The later "fx.prefab", given
        // in full, reaches the same asset, since both releases name fx.
        load.prefabName = "fx";
        SceneCut cut = holder.AddComponent<SceneCut>();
        cut.assetName = "cut";
        cut.cutType = SceneCut.CutType.LowMemory;
        // LowMemory with memorySize equal to the device's memory adds no call to the expected
        // list.
        cut.memorySize = SystemInfo.systemMemorySize;
        holder.SetActive(true);
        EngineLoop.RunFrames(2);

        Assert.Equal(new[] { "LoadAsset fx.prefab" }, game.calls);
        // One child is placed under the holder. Destroying the holder releases the prefab,
        // recorded as "DestroyAsset fx".
        Assert.Equal(1, holder.transform.childCount);
        UnityEngine.Object.DestroyImmediate(holder);
        Assert.Equal(new[] { "LoadAsset fx.prefab", "DestroyAsset fx" }, game.calls);

        GameObject late = new GameObject("late");
        // Created active, it starts loading on the next step. It is destroyed before the answer
        // posted by LoadAsset arrives, and it is still expected to release the asset once that
        // answer comes.
        late.AddComponent<SceneEffectLoad>().prefabName = "fx.prefab";
        EngineLoop.Step();
        UnityEngine.Object.DestroyImmediate(late);
        EngineLoop.Step();
        Assert.Equal(2, game.calls.FindAll(c => c == "DestroyAsset fx").Count);
    }

    [Fact]
    public void P3_StreamSceneLoadsChunksThatComeIntoViewAndDropsThemBelowTheirLevel()
    {
        RecordingGame game = Start();
        GameObject chunk = new GameObject("chunk");
        chunk.SetActive(false);
        chunk.AddComponent<XStreamSceneObject>();
        game.assets["a.prefab"] = chunk;
        Camera cam = new GameObject("cam", typeof(Camera)).GetComponent<Camera>();
        game.mainCamera = cam;
        GameObject root = new GameObject("XScene");
        root.SetActive(false);
        XStreamScene stream = root.AddComponent<XStreamScene>();
        // far's bounds are centred 10 units ahead on z with a flat 6×8 extent, in front of a
        // default camera at the origin looking along +z. behind sits 100 units back, and its asset
        // is not in the table.
        XStreamScene.XStreamObject far = new XStreamScene.XStreamObject { assetName = "a.prefab", loadLevel = XStreamScene.LoadLevel.Low, bounds = new Bounds(new Vector3(0f, 0f, 10f), new Vector3(6f, 8f, 0f)) };
        XStreamScene.XStreamObject behind = new XStreamScene.XStreamObject { assetName = "b.prefab", loadLevel = XStreamScene.LoadLevel.High, bounds = new Bounds(new Vector3(0f, 0f, -100f), Vector3.one) };
        stream.streamObjects = new[] { far, behind };
        root.SetActive(true);

        EngineLoop.RunFrames(5);
        // Only far is loaded: one coroutine request, then one instance made from the table and
        // parented to the XScene root.
        Assert.Equal(new[] { "LoadAssetCoroutine a.prefab", "Instantiate a.prefab" }, game.calls);
        Assert.NotNull(far.ssObject);
        Assert.Same(root.transform, far.ssObject.transform.parent);
        Assert.Null(behind.ssObject);

        // Dropping currentLoadLevel below far's Low level unloads it inside the setter, with no
        // frame, and destroys the clone. Raising it to High loads far again within three frames.
        stream.currentLoadLevel = XStreamScene.LoadLevel.Lowest;
        Assert.Null(far.ssObject);
        Assert.Equal("DestroyAsset chunk(Clone)", game.calls[2]);
        stream.currentLoadLevel = XStreamScene.LoadLevel.High;
        EngineLoop.RunFrames(3);
        Assert.NotNull(far.ssObject);
    }

    [Fact]
    public void P3_ParticleQualityShowsParticleLayersByTheGamesLevel()
    {
        RecordingGame game = Start();
        game.qualityLevel = 3;
        GameObject fx = new GameObject("fx");
        fx.SetActive(false);
        GameObject[] tiers = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            tiers[i] = new GameObject("tier" + i);
            // Tier i takes layer Particle_High + i, so the four tiers sit on consecutive layers
            // starting at Particle_High.
            tiers[i].layer = LayerMask.NameToLayer("Particle_High") + i;
            tiers[i].transform.SetParent(fx.transform);
        }
        // With async off, the first Step applies the level: at level 3, tier 0 is hidden and tiers
        // 1–3 are shown.
        fx.AddComponent<ParticleQualityComponent>().async = false;
        fx.SetActive(true);
        EngineLoop.Step();
        Assert.Equal(new[] { false, true, true, true }, Array.ConvertAll(tiers, t => t.activeSelf));

        game.qualityLevel = 0;
        // The handler is raised with the old and new levels after qualityLevel is changed. Level 0
        // hides every tier, and level 5 shows every tier.
        game.qualityEvent(3, 0);
        Assert.Equal(new[] { false, false, false, false }, Array.ConvertAll(tiers, t => t.activeSelf));
        game.qualityLevel = 5;
        game.qualityEvent(0, 5);
        Assert.Equal(new[] { true, true, true, true }, Array.ConvertAll(tiers, t => t.activeSelf));

        // Destroying the object removes the component's handler, and with none left the multicast
        // field is null.
        UnityEngine.Object.DestroyImmediate(fx);
        Assert.Null(game.qualityEvent);
    }

    [Fact]
    public void P1_SceneStoryAvatarBuildsItsPartsAndBindsTheMeshToTheSkeleton()
    {
        RecordingGame game = Start();
        GameObject skl = new GameObject("skl");
        Transform root = new GameObject("root").transform;
        root.SetParent(skl.transform);
        new GameObject("b1").transform.SetParent(root);
        GameObject cape = new GameObject("cape", typeof(DynamicBone));
        cape.transform.SetParent(root);
        // The cape holds a DynamicBone and starts inactive. GetComponentInChildren(true) below
        // still finds it on the built skeleton.
        cape.SetActive(false);
        GameObject mesh = new GameObject("m");
        mesh.AddComponent<SkinnedMeshRenderer>();
        XAvatarBoneData boneData = ScriptableObject.CreateInstance<XAvatarBoneData>();
        boneData.m_BoneNames = new[] { "b1" };
        // m_RootBoneName and m_XAvatarBoneData are private, so reflection sets them. The mesh is
        // to be bound with root bone "root" and bone list ["b1"].
        typeof(XAvatarBoneData).GetField("m_RootBoneName", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(boneData, "root");
        XAvatarSkinned skinned = mesh.AddComponent<XAvatarSkinned>();
        typeof(XAvatarSkinned).GetField("m_XAvatarBoneData", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(skinned, boneData);
        GameObject go = new GameObject("storyAvatar");
        go.SetActive(false);
        XSCreateStoryAvatar create = go.AddComponent<XSCreateStoryAvatar>();
        create.avatarParts = new List<XSCreateStoryAvatar.AvatarPartInfo>
        {
            new XSCreateStoryAvatar.AvatarPartInfo { ptype = XSCreateStoryAvatar.AvatarPartType.Body, sklPrefab = skl, meshPrefab = mesh }
        };
        // Activation builds the part at once, without a frame step. The asserts then expect the
        // skeleton under the story object and the mesh bound to its bones.
        go.SetActive(true);

        XStoryAvatarPart part = create.Avatar.GetPart((int)XSCreateStoryAvatar.AvatarPartType.Body);
        Assert.Same(go.transform, part.skeletonGameObject.transform.parent);
        Assert.True(part.meshGameObject.activeSelf);
        SkinnedMeshRenderer renderer = part.meshGameObject.GetComponent<SkinnedMeshRenderer>();
        Assert.Same(part.GetBone("root"), renderer.rootBone);
        Assert.Equal(new[] { part.GetBone("b1") }, renderer.bones);
        Assert.Contains("SetAvatarPartMatQuality m(Clone)", game.calls);
        // The DynamicBone on the built skeleton is expected to be disabled.
        Assert.False(part.skeletonGameObject.GetComponentInChildren<DynamicBone>(true).enabled);

        // A cleared part asked again for the skeleton and mesh it had loaded loads them again.
        game.assets["skl"] = skl;
        game.assets["m"] = mesh;
        part.Clear();
        // Run twice to show that a second clear-and-add works like the first. Each round waits for
        // the mesh to be active, checks the remapped bone list, and Clear empties meshGameObject.
        for (int i = 0; i < 2; i++)
        {
            create.OnAddPart((int)XSCreateStoryAvatar.AvatarPartType.Body, "skl", "m");
            Assert.True(EngineLoop.RunUntil(() => part.meshGameObject != null && part.meshGameObject.activeSelf));
            Assert.Equal(new[] { part.GetBone("b1") }, part.skinnedMeshRenderer.bones);
            part.Clear();
            Assert.Null(part.meshGameObject);
        }
    }

    [Fact]
    public void P2_StoryWeatherTweensSunSkyAndFogThenRestoresThem()
    {
        RecordingGame game = Start();
        Light sun = new GameObject("sun").AddComponent<Light>();
        sun.intensity = 1f;
        RenderSettings.sun = sun;
        Material sky = new Material((Shader)null);
        sky.SetFloat("_Exposure", 1f);
        sky.SetColor("_Tint", Color.white);
        RenderSettings.skybox = sky;
        RenderSettings.fogStartDistance = 0f;
        RenderSettings.fogEndDistance = 300f;
        GameObject scene = new GameObject("XScene");
        GameObject background = new GameObject("Background");
        background.transform.SetParent(scene.transform);
        MeshRenderer skybox = new GameObject("skybox").AddComponent<MeshRenderer>();
        skybox.transform.SetParent(background.transform);
        skybox.sharedMaterial = new Material((Shader)null);
        skybox.sharedMaterial.SetColor("_TintColor", Color.white);
        GameObject go = new GameObject("weather");
        go.SetActive(false);
        XSWeather weather = go.AddComponent<XSWeather>();
        weather.sumIntensity = 0f;
        weather.skyExposure = 0.2f;
        weather.skyColor = Color.black;
        weather.oldSykColor = Color.black;
        weather.sysFogChange = true;
        // Targets: sun intensity 0, sky exposure 0.2, sky tint black and fog range 10..100. The
        // start values are 1, 1, white and 0..300.
        weather.sysFog = new Vector2(10f, 100f);
        weather.restore = true;
        go.SetActive(true);

        EngineLoop.Step();
        float begun = Time.time;
        EngineLoop.RunUntil(() => Time.time - begun >= 1f);
        // The asserts treat the tween as linear over 2 seconds: at fraction k, intensity is 1 − k,
        // exposure 1 − 0.8k and fog end 300 − 200k. For example, one second in, k = 0.5 gives 0.5,
        // 0.6 and 200.
        float k = (Time.time - begun) / 2f;
        Assert.Equal(1f - k, sun.intensity, 3);
        Assert.Equal(1f - 0.8f * k, sky.GetFloat("_Exposure"), 3);
        Assert.Equal(300f - 200f * k, RenderSettings.fogEndDistance, 2);
        // Ninety more frames are expected to finish the tween exactly at its targets.
        EngineLoop.RunFrames(90);
        Assert.Equal(0f, sun.intensity);
        Assert.Equal(0.2f, sky.GetFloat("_Exposure"), 5);
        Assert.Equal(Color.black, skybox.sharedMaterial.GetColor("_TintColor"));
        Assert.Equal(100f, RenderSettings.fogEndDistance);

        // With restore set, disabling puts back the start values at once, without a frame step.
        go.SetActive(false);
        Assert.Equal(1f, sun.intensity);
        Assert.Equal(1f, sky.GetFloat("_Exposure"));
        Assert.Equal(Color.white, skybox.sharedMaterial.GetColor("_TintColor"));
        Assert.Equal(300f, RenderSettings.fogEndDistance);
    }
}
