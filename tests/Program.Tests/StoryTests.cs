/*
 * Tests the story, scene and streaming components by driving them through the EngineLoop frame
 * stepper and then checking transforms, RenderSettings, shader globals, callbacks and loader
 * state. Each test first calls EngineLoop.Reset, or a helper that does. Static switches such as
 * DelayExtractInVisiables, MAX_ABLOADER_NUM, assetBundleMode and the camera-rotate delegate are
 * put back in finally blocks, so one test's settings cannot leak into the next. Components are
 * mostly added to an inactive GameObject and configured before it is activated, so their fields
 * are set before Unity calls Awake and OnEnable. Several private helpers are shared across tests:
 * the camera, environment and zone builders, the visitor walk, the streamed-scene setup and the
 * renderer handle.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using XNode;
using Xunit;

// Story and scene jobs (P1-P4, A4, C8) that run without the game's story interface: timeline tweens, QTE, camera
// helpers, environment and fog blending, trigger zones, auto-jump links, behaviour-graph export, streamed scenes and
// scene areas.
public class StoryTests
{
    /// <summary>
    /// Tags the object MainCamera so that code looking up Camera.main finds it; every test that
    /// needs a view or a camera-relative yaw builds its camera here.
    /// </summary>
    private static GameObject Camera(string name, Vector3 position)
    {
        GameObject go = new GameObject(name, typeof(Camera));
        go.tag = "MainCamera";
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// The clip spans 0 to 2 seconds. The bound mover's expected pose at any director time t is
    /// progress = t / 2 of the way from start to end. At t = 1.0 that gives x = 10 × 0.5 = 5 and a
    /// yaw of 90 × 0.5 = 45.
    /// </summary>
    [Fact]
    public void P1_TransformTweenTrackMovesTheBoundTransformAlongTheClip()
    {
        EngineLoop.Reset();
        GameObject start = new GameObject("start");
        GameObject end = new GameObject("end");
        end.transform.position = new Vector3(10f, 0f, 0f);
        end.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        GameObject mover = new GameObject("mover");

        TimelineAsset timeline = ScriptableObject.CreateInstance<TimelineAsset>();
        XSTransformTweenTrack track = timeline.CreateTrack<XSTransformTweenTrack>("tween");
        TimelineClip clip = track.CreateClip<XSTransformTweenClip>();
        clip.start = 0.0;
        clip.duration = 2.0;
        XSTransformTweenClip asset = (XSTransformTweenClip)clip.asset;
        // The clip names its endpoints through exposed references, which the director below
        // resolves with SetReferenceValue; the names here must match those keys.
        asset.startLocation.exposedName = "start";
        asset.endLocation.exposedName = "end";

        GameObject owner = new GameObject("story");
        // The director is configured while its owner is inactive, so playback only starts once the
        // references and the track binding are all in place.
        owner.SetActive(false);
        PlayableDirector director = owner.AddComponent<PlayableDirector>();
        director.playableAsset = timeline;
        director.SetReferenceValue("start", start.transform);
        director.SetReferenceValue("end", end.transform);
        director.SetGenericBinding(track, mover.transform);
        owner.SetActive(true);

        Assert.True(EngineLoop.RunUntil(() => director.time >= 1.0));
        // Reads the director's actual time rather than assuming exactly 1.0, because RunUntil
        // stops on the first frame at or past it, which may overshoot.
        float progress = (float)(director.time / 2.0);
        Assert.Equal(10f * progress, mover.transform.position.x, 3);
        Assert.Equal(90f * progress, mover.transform.eulerAngles.y, 1);
    }

    /// <summary>
    /// Runs the QTE twice: first left to time out, then re-enabled and answered with a click. The
    /// result list checks that each run reports exactly once.
    /// </summary>
    [Fact]
    public void P1_QteReportsATimeoutOnceAndAClickAsSuccess()
    {
        EngineLoop.Reset();
        List<bool> results = new List<bool>();
        GameObject go = new GameObject("qte");
        go.SetActive(false);
        XSQteStory qte = go.AddComponent<XSQteStory>();
        qte.totalTime = 2f;
        qte.onQteCallBack = results.Add;
        go.SetActive(true);
        // The test expects time to be slowed to 0.02 as soon as the QTE is enabled, and expects it
        // back at 1 after each outcome.
        Assert.Equal(0.02f, Time.timeScale);

        // With totalTime 2, 150 frames are enough for the timeout; the single false shows the
        // timeout is reported once, not once per later frame.
        EngineLoop.RunFrames(150);
        Assert.Equal(new[] { false }, results);
        Assert.Equal(1f, Time.timeScale);

        // Toggling the object restarts the QTE through OnDisable/OnEnable; the click comes 30
        // frames in, before the limit, and must be reported as success.
        go.SetActive(false);
        go.SetActive(true);
        EngineLoop.RunFrames(30);
        Input.SetMouseButton(0, true);
        EngineLoop.RunFrames(200);
        Assert.Equal(new[] { false, true }, results);
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// Each of 25 frames must keep the jitter inside −0.005 to 0.01 on x and y, with z untouched.
    /// At least one frame must actually move the camera, and ten more frames must end with it back
    /// at the origin.
    /// </summary>
    [Fact]
    public void P1_ShakeJittersTheCameraWithinItsRangeThenPutsItBack()
    {
        EngineLoop.Reset();
        GameObject cam = Camera("cam", Vector3.zero);
        GameObject go = new GameObject("shake");
        go.SetActive(false);
        XStoryShakeCamera shake = go.AddComponent<XStoryShakeCamera>();
        shake.selfCamera = cam.GetComponent<Camera>();
        go.SetActive(true);

        bool moved = false;
        for (int i = 0; i < 25; i++)
        {
            EngineLoop.Step();
            Vector3 p = cam.transform.localPosition;
            Assert.InRange(p.x, -0.005f, 0.01f);
            Assert.InRange(p.y, -0.005f, 0.01f);
            Assert.Equal(0f, p.z);
            // Tracks whether any frame differed from zero, so a shake that never moves fails even
            // though every single position is in range.
            moved |= p != Vector3.zero;
        }
        Assert.True(moved);
        EngineLoop.RunFrames(10);
        Assert.Equal(Vector3.zero, cam.transform.localPosition);
    }

    /// <summary>
    /// The camera is at the origin and the target 40 ahead, so the bubble should sit 2 above the
    /// target at (0, 2, 40). The camera distance is √(40² + 2²) ≈ 40.05, so the alpha goal is 1 −
    /// (40.05 − 30.6) × 0.1 ≈ 0.055. After one frame alpha has moved 7 × deltaTime of the way from
    /// 1 toward that goal.
    /// </summary>
    [Fact]
    public void P1_TalkBubbleSitsOverItsTargetScalesAndFadesWithDistance()
    {
        EngineLoop.Reset();
        GameObject cam = Camera("cam", Vector3.zero);
        GameObject target = new GameObject("npc");
        target.transform.position = new Vector3(0f, 0f, 40f);
        GameObject go = new GameObject("bubble");
        XSStoryTalkBuble bubble = go.AddComponent<XSStoryTalkBuble>();
        bubble.camera = cam.transform;
        bubble.target = target.transform;
        bubble.canvasGroup = go.AddComponent<CanvasGroup>();
        bubble.canvasGroup.alpha = 1f;

        // A single frame is enough for both position and scale; the alpha check depends on this
        // being exactly one frame of easing.
        EngineLoop.Step();

        Assert.Equal(new Vector3(0f, 2f, 40f), go.transform.position);
        Assert.Equal(1.8f, go.transform.localScale.x, 4);
        float d = Mathf.Sqrt(40f * 40f + 4f);
        float aim = 1f - (d - 30.6f) * 0.1f;
        Assert.Equal(1f + (aim - 1f) * 7f * Time.deltaTime, bubble.canvasGroup.alpha, 4);
    }

    /// <summary>
    /// The yaw follower copies the camera's 30 plus its offset of 10, giving 40. The spinner turns
    /// 90 per second for 0.5 seconds, giving 45. The transform follower looks up the child named
    /// hand under avatar and copies its world position.
    /// </summary>
    [Fact]
    public void P1_FollowersCopyTheirNodeAndTheCameraYaw()
    {
        EngineLoop.Reset();
        GameObject cam = Camera("cam", Vector3.zero);
        cam.transform.rotation = Quaternion.Euler(0f, 30f, 0f);
        GameObject yaw = new GameObject("yaw");
        yaw.AddComponent<FollowCamRotate>().offsetY = 10f;

        GameObject avatar = new GameObject("avatar");
        GameObject hand = new GameObject("hand");
        hand.transform.SetParent(avatar.transform);
        hand.transform.position = new Vector3(1f, 2f, 3f);
        GameObject follower = new GameObject("follower");
        XSFollowTransform follow = follower.AddComponent<XSFollowTransform>();
        follow.m_TargetObject = avatar.transform;
        follow.m_NodeName = "hand";

        GameObject spinner = new GameObject("spinner");
        GameObjRotate rotate = spinner.AddComponent<GameObjRotate>();
        rotate.axis = new Vector3(0f, 1f, 0f);
        rotate.rate = 90f;

        // A half-second step is used so the spinner's rate-times-time result is a round 45.
        EngineLoop.Step(0.5f);
        Assert.Equal(40f, yaw.transform.eulerAngles.y, 3);
        Assert.Equal(45f, spinner.transform.localEulerAngles.y, 3);

        EngineLoop.Step();
        Assert.Equal(new Vector3(1f, 2f, 3f), follower.transform.position);
        // Moving the hand after the first copy checks that the follower keeps tracking every frame
        // rather than copying once.
        hand.transform.position = new Vector3(4f, 5f, 6f);
        EngineLoop.Step();
        Assert.Equal(new Vector3(4f, 5f, 6f), follower.transform.position);
    }

    /// <summary>
    /// Resets the static shader list, fog distances, fog colour and both weather keywords before
    /// building the scene object. The environment component keeps global render state, so without
    /// this reset one test's values would carry into the next. The presets are assigned before
    /// activation, so the component sees them when it starts.
    /// </summary>
    private static XEnvironmentSetting Environment(params XEnvironmentSetting.WeatherDayandnight[] presets)
    {
        XEnvironmentSetting.shaders = null;
        RenderSettings.fogStartDistance = 0f;
        RenderSettings.fogEndDistance = 300f;
        RenderSettings.fogColor = Color.gray;
        Shader.DisableKeyword("_WEATHER_SNOW");
        Shader.DisableKeyword("_WEATHER_WETNESS");
        GameObject go = new GameObject("XScene");
        go.SetActive(false);
        XEnvironmentSetting env = go.AddComponent<XEnvironmentSetting>();
        env.parameter = presets;
        go.SetActive(true);
        return env;
    }

    /// <summary>
    /// The numbers show a 5% step toward the preset on each frame. High-fog start goes 0.1 + (10 −
    /// 0.1) × 0.05 = 0.595, high-fog end 0.1 + (20 − 0.1) × 0.05 = 1.095, and fog end 300 + (100 −
    /// 300) × 0.05 = 290.
    /// </summary>
    [Fact]
    public void P2_EnvironmentBlendsTowardThePresetAndSwitchesWeatherAfterTheFade()
    {
        EngineLoop.Reset();
        XEnvironmentSetting.WeatherDayandnight day = new XEnvironmentSetting.WeatherDayandnight { hfogStart = 10f, hfogEnd = 20f, lfogEnd = 100f };
        XEnvironmentSetting.WeatherDayandnight snow = new XEnvironmentSetting.WeatherDayandnight { weatherType = XEnvironmentSetting.WeatherType.SNOW, weatherChangeSpeed = 3f };
        XEnvironmentSetting env = Environment(day, snow);
        Assert.Same(env, XEnvironmentSetting.current);

        EngineLoop.Step();
        // After the first frame the shader global still holds the old 0.1 while the component
        // already holds 0.595. The global is one frame behind, and the second frame publishes
        // 0.595.
        Assert.Equal(0.1f, Shader.GetGlobalFloat("_HFogStart"), 5);
        Assert.Equal(0.595f, env.hfogStart, 4);
        Assert.Equal(1.095f, env.hfogEnd, 4);
        Assert.Equal(290f, RenderSettings.fogEndDistance, 3);
        EngineLoop.Step();
        Assert.Equal(0.595f, Shader.GetGlobalFloat("_HFogStart"), 4);
        Assert.Equal(1.095f, Shader.GetGlobalFloat("_HFogEnd"), 4);

        // Switching the weather type selects the SNOW preset as toParameter and turns on only the
        // snow keyword. The weather fade then rises at the preset's change speed: half after ten
        // frames and full after twenty.
        env.weatherType = XEnvironmentSetting.WeatherType.SNOW;
        EngineLoop.Step();
        Assert.True(Shader.IsKeywordEnabled("_WEATHER_SNOW"));
        Assert.False(Shader.IsKeywordEnabled("_WEATHER_WETNESS"));
        Assert.Same(snow, env.toParameter);
        Assert.Equal(2, env.GetCurWeatherType());
        EngineLoop.RunFrames(10);
        Assert.Equal(0.5f, env.weatherFadeValue, 3);
        EngineLoop.RunFrames(10);
        Assert.Equal(1f, Shader.GetGlobalFloat("X_GLOBAL_XWEATHER_FADE"), 3);

        // The first entry of shadersName is looked up so its LOD cap can be checked after the
        // quality change; MID is expected to cap it at 200.
        Shader lit = Shader.Find(XEnvironmentSetting.shadersName[0]);
        env.materialQuality = XEnvironmentSetting.MaterialQuality.MID;
        EngineLoop.Step();
        Assert.Equal(200, lit.maximumLOD);
    }

    /// <summary>
    /// Compares colours channel by channel within 0.001, because blended colours only come close to
    /// their targets and exact equality would fail.
    /// </summary>
    private static void AssertColor(Color expected, Color actual)
    {
        Assert.True(Mathf.Abs(expected.r - actual.r) < 0.001f && Mathf.Abs(expected.g - actual.g) < 0.001f
            && Mathf.Abs(expected.b - actual.b) < 0.001f && Mathf.Abs(expected.a - actual.a) < 0.001f, expected + " != " + actual);
    }

    /// <summary>
    /// Checks that area fog and area colours are switched separately. Area fog alone moves fog end
    /// to 50 but leaves the colours on the preset's blue. Area colours alone turn the current
    /// colour red even after area fog is switched back off.
    /// </summary>
    [Fact]
    public void P2_AreaFogAndAreaColoursApplyEachUnderTheirOwnSwitch()
    {
        EngineLoop.Reset();
        XEnvironmentSetting.WeatherDayandnight day = new XEnvironmentSetting.WeatherDayandnight { envColor = Color.blue, hfogColor = Color.blue };
        XEnvironmentSetting env = Environment(day);
        EngineLoop.Step();

        env.SetAreaParameter(5f, 50f, 1f, 2f, true);
        // Area fog is on but area colours are not, so the current colour is still the preset's.
        Assert.Equal(Color.blue, env.GetCurColor());
        EngineLoop.RunFrames(300);
        Assert.Equal(50f, RenderSettings.fogEndDistance, 1);
        AssertColor(Color.blue, env.envColor);

        env.SetAreaColorParameter(true, Color.red, Color.red, Color.red);
        Assert.Equal(Color.red, env.GetCurColor());
        // Area fog goes off here while area colours stay on, so the colours keep heading to red
        // and the fog end moves away from 50. The test expects the fog end to settle at 0.1.
        env.SetAreaParameter(0f, 0f, 0f, 0f, false);
        EngineLoop.RunFrames(300);
        AssertColor(Color.red, env.envColor);
        AssertColor(Color.red, env.hfogColor);
        Assert.Equal(0.1f, RenderSettings.fogEndDistance, 3);
    }

    /// <summary>
    /// StartUpdate(true) tweens over two seconds. At elapsed time e with half = e / 2, fog start is
    /// 10 × half, fog end is 300 − 200 × half and high-fog start is 1 + 2 × half. At e = 1 these
    /// are 5, 200 and 2. StartUpdate(false) then brings back the values captured before the tween.
    /// </summary>
    [Fact]
    public void P2_SceneFogTweensFogAndHighFogThereAndBack()
    {
        EngineLoop.Reset();
        RenderSettings.fogStartDistance = 0f;
        RenderSettings.fogEndDistance = 300f;
        HighFog high = new GameObject("hfog").AddComponent<HighFog>();
        high.start = 1f;
        high.end = 4f;
        XSSceneFog fog = new GameObject("fog").AddComponent<XSSceneFog>();
        // One frame before the tween lets the scene fog and the high fog initialise, so the fog
        // values they start from are 0, 300 and 1.
        EngineLoop.Step();

        fog.StartUpdate(true, new Vector2(10f, 100f), new Vector2(3f, 8f));
        float begun = Time.time;
        EngineLoop.RunUntil(() => Time.time - begun >= 1f);
        float half = (Time.time - begun) / 2f;
        Assert.Equal(10f * half, RenderSettings.fogStartDistance, 3);
        Assert.Equal(300f - 200f * half, RenderSettings.fogEndDistance, 2);
        Assert.Equal(1f + 2f * half, high.start, 3);
        // Waiting to 2.1 seconds gives the two-second tween a margin; after that the targets are
        // exact and the high-fog targets also appear as shader globals.
        EngineLoop.RunUntil(() => Time.time - begun >= 2.1f);
        Assert.Equal(10f, RenderSettings.fogStartDistance);
        Assert.Equal(100f, RenderSettings.fogEndDistance);
        Assert.Equal(3f, Shader.GetGlobalFloat("_HFogStart"));
        Assert.Equal(8f, Shader.GetGlobalFloat("_HFogEnd"));

        fog.StartUpdate(false, Vector2.zero, Vector2.zero);
        EngineLoop.RunFrames(150);
        Assert.Equal(0f, RenderSettings.fogStartDistance);
        Assert.Equal(300f, RenderSettings.fogEndDistance);
        Assert.Equal(1f, high.start);

        // With start above end, the published high-fog start is expected to be 3, the end value.
        // Destroying the HighFog then sets _HFogEnd to −10000.
        high.start = 5f;
        high.end = 3f;
        EngineLoop.Step();
        Assert.Equal(3f, Shader.GetGlobalFloat("_HFogStart"));
        UnityEngine.Object.DestroyImmediate(high.gameObject);
        Assert.Equal(-10000f, Shader.GetGlobalFloat("_HFogEnd"));
    }

    /// <summary>
    /// Sets the use count and mode while the object is inactive, so the trigger starts with them
    /// already in place.
    /// </summary>
    private static T Zone<T>(int count, Trigger.TriggerMode mode) where T : Trigger
    {
        GameObject go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        T trigger = go.AddComponent<T>();
        trigger.triggerCount = count;
        trigger.mode = mode;
        go.SetActive(true);
        return trigger;
    }

    // A visitor that walks with a CharacterController, starting 5 beside the given point.
    private static CharacterController Visitor(Vector3 zone)
    {
        GameObject go = new GameObject("player");
        go.transform.position = zone + new Vector3(5f, 0f, 0f);
        return go.AddComponent<CharacterController>();
    }

    /// <summary>
    /// Moves by the full offset in one Move call. The zone tests assert right after it, before any
    /// frame step, so enter and exit take effect during the move itself.
    /// </summary>
    private static void WalkTo(CharacterController visitor, Vector3 point)
    {
        visitor.Move(point - visitor.transform.position);
    }

    /// <summary>
    /// The trigger allows two uses: entering and leaving. On enter the fog colour changes at once
    /// and the distances ease. The first frame covers 1/6 of the way, so start is 5 / 6 and end is
    /// 300 − 250 / 6. On exit the colour returns at once, the collider is disabled, and the object
    /// deactivates once the distances have eased back.
    /// </summary>
    [Fact]
    public void P3_FogTriggerEasesFogInAndBackOutThenRetiresAfterItsUses()
    {
        EngineLoop.Reset();
        RenderSettings.fogStartDistance = 0f;
        RenderSettings.fogEndDistance = 300f;
        RenderSettings.fogColor = Color.gray;
        FogTrigger fog = Zone<FogTrigger>(2, Trigger.TriggerMode.Enter);
        fog.targetColor = Color.red;
        fog.targetStartDistance = 5f;
        fog.targetEndDistance = 50f;
        EngineLoop.Step();
        // Setting the trigger up is expected to put it on the EtTrigger layer and turn its
        // collider into a trigger, which is what lets the CharacterController set it off.
        Assert.Equal(LayerMask.NameToLayer("EtTrigger"), fog.gameObject.layer);
        Assert.True(fog.GetComponent<Collider>().isTrigger);
        CharacterController player = Visitor(Vector3.zero);

        WalkTo(player, Vector3.zero);
        Assert.Equal(Color.red, RenderSettings.fogColor);
        EngineLoop.Step();
        Assert.Equal(5f / 6f, RenderSettings.fogStartDistance, 3);
        Assert.Equal(300f - 250f / 6f, RenderSettings.fogEndDistance, 2);
        EngineLoop.RunFrames(300);
        Assert.True(fog.gameObject.activeSelf);
        // Overwriting the fog end and stepping once shows the easing has stopped once it reached
        // its target, since nothing pulls 77 back toward 50.
        RenderSettings.fogEndDistance = 77f;
        EngineLoop.Step();
        Assert.Equal(77f, RenderSettings.fogEndDistance);

        WalkTo(player, new Vector3(5f, 0f, 0f));
        Assert.Equal(Color.gray, RenderSettings.fogColor);
        Assert.False(fog.GetComponent<Collider>().enabled);
        EngineLoop.RunFrames(300);
        // The easing back runs from the overwritten 77 toward the 300 captured before entry.
        Assert.Equal(300f, RenderSettings.fogEndDistance, 1);
        Assert.False(fog.gameObject.activeSelf);
    }

    /// <summary>
    /// With a count of 2 in EnterExit mode, entry shows and hides the listed objects and exit
    /// reverses them; each edge runs its completion callback once, and the second use deactivates
    /// the zone.
    /// </summary>
    [Fact]
    public void P3_ObjActiveTriggerSwapsObjectsOnEnterAndRestoresOnExitBeforeRetiring()
    {
        EngineLoop.Reset();
        GameObject shown = new GameObject("door_open");
        shown.SetActive(false);
        GameObject hidden = new GameObject("door_closed");
        ObjActiveTrigger zone = Zone<ObjActiveTrigger>(2, Trigger.TriggerMode.EnterExit);
        zone.showObjs = new[] { shown };
        zone.hideObjs = new[] { hidden };
        int entered = 0;
        int exited = 0;
        zone.enterCompleted = () => entered++;
        zone.exitCompleted = () => exited++;
        EngineLoop.Step();
        CharacterController player = Visitor(Vector3.zero);

        WalkTo(player, Vector3.zero);
        EngineLoop.Step();
        Assert.True(shown.activeSelf);
        Assert.False(hidden.activeSelf);
        Assert.Equal(1, entered);
        Assert.True(zone.gameObject.activeSelf);

        WalkTo(player, new Vector3(5f, 0f, 0f));
        EngineLoop.Step();
        Assert.False(shown.activeSelf);
        Assert.True(hidden.activeSelf);
        Assert.Equal(1, exited);
        Assert.False(zone.gameObject.activeSelf);

        // This zone sits at the origin while the visitor is at (5, 0, 0) from the last walk, so
        // walking back in enters it. A count of 1 disables the collider at once and deactivates
        // the object on the next frame.
        PlayEffectTrigger once = Zone<PlayEffectTrigger>(1, Trigger.TriggerMode.Enter);
        EngineLoop.Step();
        WalkTo(player, Vector3.zero);
        Assert.False(once.GetComponent<Collider>().enabled);
        EngineLoop.Step();
        Assert.False(once.gameObject.activeSelf);
    }

    /// <summary>
    /// Entering hands the trigger's rotate axis to the static SetGameCameraRotate delegate and
    /// eases the main camera's field of view from 60 to 35. The single use then deactivates the
    /// zone.
    /// </summary>
    [Fact]
    public void P3_CameraRotateFarTriggerHandsTheAxisOnAndSettlesTheFieldOfView()
    {
        EngineLoop.Reset();
        Camera cam = Camera("cam", Vector3.zero).GetComponent<Camera>();
        cam.fieldOfView = 60f;
        Vector3 asked = Vector3.zero;
        // GameCamera is static and could still hold a camera from an earlier test, so it is
        // cleared before the trigger runs.
        CameraRotateFarTrigger.GameCamera = null;
        CameraRotateFarTrigger.SetGameCameraRotate = axis => asked = axis;
        try
        {
            CameraRotateFarTrigger zone = Zone<CameraRotateFarTrigger>(1, Trigger.TriggerMode.Enter);
            zone.rotateAxis = new Vector3(0f, 45f, 0f);
            zone.fieldOfView = 35f;
            EngineLoop.Step();
            WalkTo(Visitor(Vector3.zero), Vector3.zero);
            Assert.Equal(new Vector3(0f, 45f, 0f), asked);
            EngineLoop.RunFrames(600);
            Assert.Equal(35f, cam.fieldOfView, 1);
            Assert.False(zone.gameObject.activeSelf);
        }
        finally
        {
            // The delegate is static and captures this test's local, so it is cleared even if an
            // assertion fails.
            CameraRotateFarTrigger.SetGameCameraRotate = null;
        }
    }

    /// <summary>
    /// The zone is at (10, 0, 0) and the npc at the origin, so while the visitor stands at the zone
    /// centre the npc turns to face +x, a yaw of 90. The zone itself keeps its rotation. Once the
    /// visitor walks out to (20, 0, 0), the npc turns back to identity.
    /// </summary>
    [Fact]
    public void P3_TriggerFaceToTurnsItsRotateTargetTowardTheVisitorAndBack()
    {
        EngineLoop.Reset();
        GameObject npc = new GameObject("npc");
        TriggerFaceTo zone = Zone<TriggerFaceTo>(-1, Trigger.TriggerMode.EnterExit);
        zone.transform.position = new Vector3(10f, 0f, 0f);
        zone.rotateTarget = npc.transform;
        zone.speed = 10f;
        EngineLoop.Step();
        CharacterController player = Visitor(zone.transform.position);

        WalkTo(player, zone.transform.position);
        EngineLoop.RunFrames(120);
        Assert.Equal(90f, npc.transform.eulerAngles.y, 1);
        Assert.Equal(Quaternion.identity, zone.transform.rotation);

        WalkTo(player, new Vector3(20f, 0f, 0f));
        EngineLoop.RunFrames(120);
        Assert.True(Quaternion.Angle(Quaternion.identity, npc.transform.rotation) <= 0.1f);
    }

    /// <summary>
    /// With start at the origin, corner (1, 2, 0) and end (2, 0, 0), the quadratic curve at t = 1/2
    /// is 0.25 × start + 0.5 × corner + 0.25 × end = (1, 1, 0). BezierTime(1, 2) gives that point.
    /// With pointLenth 2, GetPosList samples t = 1/2 and 1.
    /// </summary>
    [Fact]
    public void P3_AutoJumpLinkSamplesItsCurveAndTheGroupCountsFinishedJumps()
    {
        EngineLoop.Reset();
        AutoJumpGroup group = new GameObject("group").AddComponent<AutoJumpGroup>();
        Transform start = new GameObject("start").transform;
        Transform corner = new GameObject("corner").transform;
        corner.position = new Vector3(1f, 2f, 0f);
        Transform end = new GameObject("end").transform;
        end.position = new Vector3(2f, 0f, 0f);
        GameObject go = new GameObject("jump", typeof(BoxCollider));
        go.SetActive(false);
        AutoJumpLinks link = go.AddComponent<AutoJumpLinks>();
        link.start = start;
        link.end = end;
        link.corners = new List<Transform> { corner };
        link.group = group;
        link.pointLenth = 2;
        go.SetActive(true);
        // A second link with no endpoints joins the same group, so the group's finished check
        // counts two links until this one is destroyed.
        GameObject other = new GameObject("jump2", typeof(BoxCollider));
        other.SetActive(false);
        AutoJumpLinks link2 = other.AddComponent<AutoJumpLinks>();
        link2.corners = new List<Transform>();
        link2.group = group;
        other.SetActive(true);
        EngineLoop.Step();

        // Starting the link is expected to make its collider a trigger, tag it SkipGate, add a
        // one-way OffMeshLink starting at start, and give the group a name beginning with group_.
        Assert.True(go.GetComponent<BoxCollider>().isTrigger);
        Assert.Equal("SkipGate", go.tag);
        UnityEngine.AI.OffMeshLink offLink = go.GetComponent<UnityEngine.AI.OffMeshLink>();
        Assert.Same(start, offLink.startTransform);
        Assert.False(offLink.biDirectional);
        Assert.StartsWith("group_", group.groupName);

        Assert.Equal(new Vector3(1f, 1f, 0f), link.BezierTime(1f, 2f));
        // The three coordinates come back as the return value plus two out parameters, giving the
        // same point as BezierTime.
        float x = link.BezierTimeLua(1f, 2f, out float y, out float z);
        Assert.Equal(new Vector3(1f, 1f, 0f), new Vector3(x, y, z));
        Assert.Equal(new List<Vector3> { new Vector3(1f, 1f, 0f), new Vector3(2f, 0f, 0f) }, link.GetPosList());

        // With two links, a jumpstep of 2 reads as finished. After one link is destroyed, a
        // jumpstep of 1 is enough.
        Assert.False(group.jumpFinish);
        group.jumpstep = 2;
        Assert.True(group.jumpFinish);
        UnityEngine.Object.DestroyImmediate(other);
        group.jumpstep = 1;
        Assert.True(group.jumpFinish);
    }

    /// <summary>
    /// The root links to sleep and log, and sleep also links to log. The expected indices number
    /// root 1, sleep 2 and log 3, which gives root children {2, 3}, sleep parents {1} and log
    /// parents {2, 1}. The file lists LogNode, then SleepNode, then RootNode, and writes log once
    /// even though it has two parents.
    /// </summary>
    [Fact]
    public void P4_BehaviourGraphExportsItsNodesFromTheRootToTheGraphsLuaFile()
    {
        EngineLoop.Reset();
        string data = Path.Combine(Run.TempFolder(), "Assets");
        Application.dataPath = data;
        // The export path is worked out relative to Application.dataPath, so pointing dataPath at
        // a temp Assets folder keeps the written file inside the test's own folder.
        string folder = Path.Combine(data, "..", "A_Scripts", "Lua", "game", "modules", "pelviza", "config", "bt");
        EntityNodeGraph graph = ScriptableObject.CreateInstance<EntityNodeGraph>();
        graph.name = "npc_patrol";
        RootNode root = graph.AddNode<RootNode>();
        SleepNode sleep = graph.AddNode<SleepNode>();
        sleep.time = 2.5f;
        LogNode log = graph.AddNode<LogNode>();
        root.GetOutputPort("childIdxs").Connect(sleep.GetInputPort("parentIdxs"));
        sleep.GetOutputPort("childIdxs").Connect(log.GetInputPort("parentIdxs"));
        root.GetOutputPort("childIdxs").Connect(log.GetInputPort("parentIdxs"));

        graph.ExportLua();

        string text = File.ReadAllText(Path.Combine(folder, "npc_patrol.lua"));
        Assert.StartsWith("local tab = \n{\n\tnodes = \n\t{\n", text);
        Assert.EndsWith("\t}\n}\nreturn tab\n", text);
        Assert.Equal(new List<int> { 2, 3 }, root.childIdxs);
        Assert.Equal(new List<int> { 1 }, sleep.parentIdxs);
        Assert.Equal(new List<int> { 2, 1 }, log.parentIdxs);
        Assert.Equal(3, log.index);
        Assert.True(text.IndexOf("type = \"LogNode\"") < text.IndexOf("type = \"SleepNode\""));
        Assert.True(text.IndexOf("type = \"SleepNode\"") < text.IndexOf("type = \"RootNode\""));
        Assert.Contains("time = 2.5,", text);
        Assert.Equal(1, CountOf(text, "type = \"LogNode\""));

        // With the earlier file deleted, adding a second RootNode makes the next export write no
        // file at all.
        File.Delete(Path.Combine(folder, "npc_patrol.lua"));
        graph.AddNode<RootNode>();
        graph.ExportLua();
        Assert.False(File.Exists(Path.Combine(folder, "npc_patrol.lua")));

        // A graph without a root exports an empty nodes table.
        EntityNodeGraph idle = ScriptableObject.CreateInstance<EntityNodeGraph>();
        idle.name = "npc_idle";
        idle.AddNode<SleepNode>();
        idle.ExportLua();
        Assert.Equal("local tab = \n{\n\tnodes = \n\t{\n\t}\n}\nreturn tab\n", File.ReadAllText(Path.Combine(folder, "npc_idle.lua")));
    }

    /// <summary>
    /// Restarts each search one character past the last match, so overlapping occurrences are
    /// counted as well.
    /// </summary>
    private static int CountOf(string text, string part)
    {
        int count = 0;
        for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1))
        {
            count++;
        }
        return count;
    }

    /// <summary>
    /// The handle picks mesh 1 of mesh group 0. Its two material slots both come from material
    /// group 0, which is loaded once for the renderer. The renderer stays disabled until both
    /// groups have been applied. The prefab handle on Tree01 gets the prefab, with its Leaves
    /// child, as a child of its own, and Stop removes that child again.
    /// </summary>
    [Fact]
    public void A4_StreamedSceneRestoresMeshesMaterialsAndPrefabsFromItsGroups()
    {
        StreamedScene("Town", "Tree01.prefab", "Tree01\nLeaves: UnityEngine.MeshRenderer\n", "Town_Mesh_0.asset", "{\"id\": 0, \"meshes\": [{}, {}]}",
            "Town_Material_0.asset", "{\"id\": 0, \"materials\": [{\"name\": \"rock\", \"shader\": \"Standard\"}, {\"name\": \"moss\", \"shader\": \"Standard\"}]}");
        XStreamingLoader loader = XStreamingLoader.instance;

        // Placeholder materials occupy both slots, so the assertions can show that the loaded rock
        // and moss materials replaced them.
        Material old = new Material((Shader)null);

        GameObject rock = new GameObject("rock", typeof(MeshFilter), typeof(MeshRenderer));
        MeshRenderer renderer = rock.GetComponent<MeshRenderer>();
        renderer.sharedMaterials = new[] { old, old };
        renderer.enabled = false;
        XStreamingRendererHandle handle = rock.AddComponent<XStreamingRendererHandle>();
        handle.meshId = new XStreamingRendererHandle.ReferenceInfo(0, 1);
        // Two slots in one material group: the group counts once for the renderer.
        handle.materialIds = new[] { new XStreamingRendererHandle.ReferenceInfo(0, 0), new XStreamingRendererHandle.ReferenceInfo(0, 1) };
        GameObject tree = new GameObject("Tree01");
        GameObject scene = new GameObject("XScene");
        scene.SetActive(false);
        XStreamingScene streaming = scene.AddComponent<XStreamingScene>();
        streaming.streamingRendererHandles = new[] { handle };
        streaming.streamingPrefabHandles = new[] { tree.AddComponent<XStreamingPrefabHandle>() };
        int prefabsDone = 0;
        loader.onPrefabLoadDone = () => prefabsDone++;
        scene.SetActive(true);

        EngineLoop.Step();
        // Loading starts on the first frame after the scene object is enabled, not during
        // activation, which is why the flag is checked only after a step.
        Assert.True(XStreamingLoader.instance.loading);
        Assert.True(EngineLoop.RunUntil(() => !XStreamingLoader.instance.loading));
        Assert.Same(AssetManagement.AssetCache.GetRawObject<XStreamingMeshRefGroup>("Town_Mesh_0.asset").meshes[1], rock.GetComponent<MeshFilter>().sharedMesh);
        Assert.Equal(new[] { "rock", "moss" }, Array.ConvertAll(renderer.sharedMaterials, m => m.name));
        Assert.Same(Shader.Find("Standard"), renderer.sharedMaterials[1].shader);
        Assert.Empty(loader.rendererHandleLoaders);
        Assert.True(renderer.enabled);
        Assert.Equal(1, prefabsDone);
        Assert.Equal(1, tree.transform.childCount);
        Assert.NotNull(tree.transform.GetChild(0).Find("Leaves"));
        Assert.Equal(new Vector4(774.87f, 301.65f, 615f, 750f), Shader.GetGlobalVector("_FadeinCenter"));

        // Stop is expected to undo the prefab instancing, leaving Tree01 with no children.
        loader.Stop();
        Assert.Equal(0, tree.transform.childCount);
    }

    /// <summary>
    /// With one loader slot, the mesh group is still in flight when Stop is called. The test then
    /// expects its late completion to log no exception and to leave meshRefGroups empty.
    /// </summary>
    [Fact]
    public void A4_StopWhileGroupsLoadIgnoresTheirLateCompletions()
    {
        StreamedScene("Fen", "Fen_Mesh_0.asset", "{\"id\": 0, \"meshes\": [{}]}", "Fen_Mesh_1.asset", "{\"id\": 1, \"meshes\": [{}]}");
        AssetManagement.GameLoaderOptions.MAX_ABLOADER_NUM = 1;
        try
        {
            List<string> log = Run.CaptureLog();
            GameObject scene = new GameObject("XScene");
            scene.SetActive(false);
            // The handle asks for mesh group 1 and passes −1 as its material group.
            scene.AddComponent<XStreamingScene>().streamingRendererHandles = new[] { Handle("rock", Vector3.zero, 1, -1) };
            scene.SetActive(true);
            Assert.True(EngineLoop.RunUntil(() => XStreamingLoader.instance.meshRefGroups.Count == 1));
            XStreamingLoader.instance.Stop();
            EngineLoop.RunFrames(3);
            Assert.DoesNotContain(log, line => line.Contains("Exception"));
            Assert.Empty(XStreamingLoader.instance.meshRefGroups);
        }
        finally
        {
            // MAX_ABLOADER_NUM is global, so the value the other tests rely on is restored even
            // when an assertion fails.
            AssetManagement.GameLoaderOptions.MAX_ABLOADER_NUM = -1;
        }
    }

    /// <summary>
    /// The first asset's text is not valid JSON, so its loader completes with an error, and the
    /// message is expected to start with the asset name. The prefab requested after it must still
    /// complete and come back as an object named Rock02.
    /// </summary>
    [Fact]
    public void A4_AFailedLoadEndsWithItsErrorAndTheLoadAskedAfterItCompletes()
    {
        EngineLoop.Reset();
        Application.dataPath = Run.TempFolder();
        Run.WriteFiles(Application.dataPath, "Broken_Mesh_0.asset", "{ not json", "Rock02.prefab", "Rock02\n");
        List<string> done = new List<string>();
        AssetManagement.AssetUtility.LoadAsset<XStreamingMeshRefGroup>("Broken_Mesh_0.asset").onComplete = l => done.Add(l.assetName + " " + l.Error);
        AssetManagement.AssetUtility.LoadAsset<GameObject>("Rock02.prefab").onComplete = l => done.Add(l.assetName + " " + l.GetRawObject<GameObject>().name);
        Assert.True(EngineLoop.RunUntil(() => done.Count == 2));
        Assert.StartsWith("Broken_Mesh_0.asset asset not loaded: Broken_Mesh_0.asset: ", done[0]);
        Assert.Equal("Rock02.prefab Rock02", done[1]);
    }

    /// <summary>
    /// The cache is written to disk as JsonUtility text. It is read back through a loader whose
    /// single Update call completes the load, and it must return both values without being flagged
    /// as changed.
    /// </summary>
    [Fact]
    public void A4_AnEditorCacheSavedAsAnAssetReadsBackItsValues()
    {
        EngineLoop.Reset();
        Application.dataPath = Run.TempFolder();
        XStreamingEditorCache saved = ScriptableObject.CreateInstance<XStreamingEditorCache>();
        saved.SetString("scene", "Town");
        saved.SetFloat("radius", 2.5f);
        Run.WriteFiles(Application.dataPath, "StreamingEditorCache.asset", JsonUtility.ToJson(saved));

        AssetManagement.AssetInternalLoader loader = AssetManagement.AssetUtility.LoadAsset<XStreamingEditorCache>("StreamingEditorCache.asset");
        loader.Update();
        XStreamingEditorCache read = loader.GetRawObject<XStreamingEditorCache>();
        Assert.Equal("Town", read.GetString("scene", null));
        Assert.Equal(2.5f, read.GetFloat("radius", 0f));
        Assert.False(read.isChanged);
    }

    // A new data folder holding the files, with the streamed scene of the name loaded.
    private static void StreamedScene(string name, params string[] pathsAndTexts)
    {
        // Resets the loop first, so the temp folder, data path and scene load always start from a
        // fresh frame state. The pairs given are written as file name followed by file text, and
        // the scene loaded is the given name with _streaming appended.
        EngineLoop.Reset();
        string data = Run.TempFolder();
        Directory.CreateDirectory(data);
        Application.dataPath = data;
        Run.WriteFiles(data, pathsAndTexts);
        UnityEngine.SceneManagement.SceneManager.LoadScene(name + "_streaming");
        EngineLoop.Step();
    }

    /// <summary>
    /// Builds a renderer with one empty material slot. Its mesh and its single material are both
    /// taken from slot 0 of the given groups.
    /// </summary>
    private static XStreamingRendererHandle Handle(string name, Vector3 position, short meshGroup, short materialGroup)
    {
        GameObject go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
        go.transform.position = position;
        go.GetComponent<MeshRenderer>().sharedMaterials = new Material[1];
        XStreamingRendererHandle handle = go.AddComponent<XStreamingRendererHandle>();
        handle.meshId = new XStreamingRendererHandle.ReferenceInfo(meshGroup, 0);
        handle.materialIds = new[] { new XStreamingRendererHandle.ReferenceInfo(materialGroup, 0) };
        return handle;
    }

    /// <summary>
    /// Neither handle is in the default forward view of the camera at the origin, so both wait as
    /// invisible loaders. Turning to yaw 90 brings the east rock into view, which releases its mesh
    /// group 0 and material group 1. That leaves b_mat0 and b_mesh1, which the west rock still
    /// needs. Turning to −90 shows the west rock, releases every bundle and clears the invisible
    /// list to null.
    /// </summary>
    [Fact]
    public void A4_DelayedStreamingReleasesEachGroupOnceTheRenderersThatNeedItAreShown()
    {
        EngineLoop.Reset();
        string data = Run.TempFolder();
        Directory.CreateDirectory(data);
        Application.dataPath = data;
        Application.persistentDataPath = data;
        // Each manifest line names a bundle and the asset it holds, so the loader can map
        // Village_Mesh_0 and the rest to their bundle files in bundle mode.
        File.WriteAllLines(Path.Combine(data, AssetManagement.AssetManager.ManifestName), new[]
        {
            "b_mesh0|0||Village_Mesh_0.asset", "b_mesh1|0||Village_Mesh_1.asset", "b_mat0|0||Village_Material_0.asset", "b_mat1|0||Village_Material_1.asset"
        });
        UnityEngine.SceneManagement.SceneManager.LoadScene("Village_streaming");
        EngineLoop.Step();
        XStreamingLoader.instance.autoExtractInVisiableInterial = 1000f;
        Launcher.assetBundleMode = true;
        XStreamingLoader.DelayExtractInVisiables = true;
        try
        {
            for (int i = 0; i < 2; i++)
            {
                // Bundle i holds mesh group i or material group i, matching the manifest lines
                // above.
                Run.Bundle(Path.Combine(data, "b_mesh" + i), "Village_Mesh_" + i + ".asset", "{\"id\": " + i + ", \"meshes\": [{}]}");
                Run.Bundle(Path.Combine(data, "b_mat" + i), "Village_Material_" + i + ".asset", "{\"id\": " + i + ", \"materials\": [{\"shader\": \"Standard\"}]}");
            }
            Dictionary<string, AssetManagement.XAssetBundle> bundles = AssetManagement.AssetBundleManager.Instance.XAssetBundleMap;
            Camera cam = Camera("cam", Vector3.zero).GetComponent<Camera>();
            // The east rock uses mesh 0 and material 1, and the west rock uses mesh 1 and material
            // 0, so each bundle is needed by exactly one renderer.
            XStreamingRendererHandle east = Handle("rock_east", new Vector3(10f, 0f, 0f), 0, 1);
            XStreamingRendererHandle west = Handle("rock_west", new Vector3(-10f, 0f, 0f), 1, 0);
            GameObject scene = new GameObject("XScene");
            scene.SetActive(false);
            scene.AddComponent<XStreamingScene>().streamingRendererHandles = new[] { east, west };
            scene.SetActive(true);
            EngineLoop.Step();
            Assert.True(EngineLoop.RunUntil(() => !XStreamingLoader.instance.loading));
            EngineLoop.RunFrames(2);
            // Loading has finished but the rock is out of view, so its mesh is still held back.
            Assert.Null(east.GetComponent<MeshFilter>().sharedMesh);
            Assert.Equal(2, XStreamingLoader.instance.inVisiableRendererHandleLoaders.Count);

            cam.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            EngineLoop.RunFrames(2);
            Assert.NotNull(east.GetComponent<MeshFilter>().sharedMesh);
            Assert.Null(west.GetComponent<MeshFilter>().sharedMesh);
            Assert.Equal(new[] { "b_mat0", "b_mesh1" }, Sorted(bundles.Keys));

            cam.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
            EngineLoop.RunFrames(2);
            Assert.NotNull(west.GetComponent<MeshFilter>().sharedMesh);
            Assert.Empty(bundles);
            Assert.Null(XStreamingLoader.instance.inVisiableRendererHandleLoaders);

            // A later load in a scene without renderer handles ends too.
            UnityEngine.SceneManagement.SceneManager.LoadScene("Pass_streaming");
            EngineLoop.Step();
            GameObject pass = new GameObject("XScene");
            pass.SetActive(false);
            pass.AddComponent<XStreamingScene>().streamingRendererHandles = new XStreamingRendererHandle[0];
            pass.SetActive(true);
            EngineLoop.Step();
            Assert.True(EngineLoop.RunUntil(() => !XStreamingLoader.instance.loading));
        }
        finally
        {
            Launcher.assetBundleMode = false;
            XStreamingLoader.DelayExtractInVisiables = false;
        }
    }

    /// <summary>
    /// With one loader slot, the mesh group arrives before the material group. The camera turns
    /// toward the rock in between, and the mesh must still be applied once loading ends.
    /// </summary>
    [Fact]
    public void A4_DelayedStreamingShowsTheMeshOfARendererThatCameIntoViewBetweenItsGroups()
    {
        StreamedScene("Hill", "Hill_Mesh_0.asset", "{\"id\": 0, \"meshes\": [{}]}", "Hill_Material_0.asset", "{\"id\": 0, \"materials\": [{\"shader\": \"Standard\"}]}");
        XStreamingLoader.instance.autoExtractInVisiableInterial = 1000f;
        XStreamingLoader.DelayExtractInVisiables = true;
        AssetManagement.GameLoaderOptions.MAX_ABLOADER_NUM = 1;
        try
        {
            Camera cam = Camera("cam", Vector3.zero).GetComponent<Camera>();
            cam.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
            XStreamingRendererHandle rock = Handle("rock", new Vector3(10f, 0f, 0f), 0, 0);
            GameObject scene = new GameObject("XScene");
            scene.SetActive(false);
            scene.AddComponent<XStreamingScene>().streamingRendererHandles = new[] { rock };
            scene.SetActive(true);
            Assert.True(EngineLoop.RunUntil(() => XStreamingLoader.instance.meshRefGroups.Count == 1));
            // With one slot the material group has not started yet, which is the gap in which the
            // camera turns.
            Assert.Empty(XStreamingLoader.instance.materialRefGroups);
            cam.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            Assert.True(EngineLoop.RunUntil(() => !XStreamingLoader.instance.loading));
            EngineLoop.RunFrames(2);
            Assert.NotNull(rock.GetComponent<MeshFilter>().sharedMesh);
        }
        finally
        {
            XStreamingLoader.DelayExtractInVisiables = false;
            AssetManagement.GameLoaderOptions.MAX_ABLOADER_NUM = -1;
        }
    }

    /// <summary>
    /// The skinned renderer has no mesh reference, only a material slot from group 0. Its material
    /// stays null while out of view and becomes cloth once the camera turns toward it.
    /// </summary>
    [Fact]
    public void A4_DelayedStreamingDressesASkinnedRendererWithoutAMeshReferenceOnceShown()
    {
        StreamedScene("Dale", "Dale_Material_0.asset", "{\"id\": 0, \"materials\": [{\"name\": \"cloth\", \"shader\": \"Standard\"}]}");
        XStreamingLoader.instance.autoExtractInVisiableInterial = 1000f;
        XStreamingLoader.DelayExtractInVisiables = true;
        try
        {
            Camera cam = Camera("cam", Vector3.zero).GetComponent<Camera>();
            cam.transform.rotation = Quaternion.Euler(0f, -90f, 0f);
            GameObject cloth = new GameObject("cloth", typeof(SkinnedMeshRenderer));
            cloth.transform.position = new Vector3(10f, 0f, 0f);
            SkinnedMeshRenderer skin = cloth.GetComponent<SkinnedMeshRenderer>();
            skin.sharedMaterials = new Material[1];
            XStreamingRendererHandle handle = cloth.AddComponent<XStreamingRendererHandle>();
            handle.meshId = XStreamingRendererHandle.ReferenceInfo.Empty;
            handle.materialIds = new[] { new XStreamingRendererHandle.ReferenceInfo(0, 0) };
            GameObject scene = new GameObject("XScene");
            scene.SetActive(false);
            scene.AddComponent<XStreamingScene>().streamingRendererHandles = new[] { handle };
            scene.SetActive(true);
            EngineLoop.Step();
            Assert.True(EngineLoop.RunUntil(() => !XStreamingLoader.instance.loading));
            EngineLoop.RunFrames(2);
            Assert.Null(skin.sharedMaterial);

            cam.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            EngineLoop.RunFrames(2);
            Assert.Equal("cloth", skin.sharedMaterial?.name);
            Assert.Null(XStreamingLoader.instance.inVisiableRendererHandleLoaders);
        }
        finally
        {
            XStreamingLoader.DelayExtractInVisiables = false;
        }
    }

    /// <summary>
    /// Sorts ordinally, so the bundle-key comparison does not depend on the current culture or on
    /// dictionary order.
    /// </summary>
    private static List<string> Sorted(IEnumerable<string> items)
    {
        List<string> list = new List<string>(items);
        list.Sort(StringComparer.Ordinal);
        return list;
    }

    /// <summary>
    /// The player starts at the origin, inside area a, and is reported inside. At (5, 0, 0) it is
    /// reported outside, and back at the origin inside again. Area b was removed before any frame
    /// ran and never reports.
    /// </summary>
    [Fact]
    public void C8_SceneAreasReportEnterAndLeaveAndARemovedAreaStaysSilent()
    {
        EngineLoop.Reset();
        XSceneAreaEvent areas = XSceneAreaEvent.instance;
        GameObject player = new GameObject("player");
        areas.target = player.transform;
        List<string> calls = new List<string>();
        areas.Add("a", 0f, 0f, 0f, 2f, 2f, 2f, inside => calls.Add("a" + inside));
        XSceneAreaEvent.XSceneArea gone = areas.Add("b", 0f, 0f, 0f, 4f, 4f, 4f, inside => calls.Add("b" + inside));
        areas.Remove(gone);

        EngineLoop.RunUntil(() => Time.frameCount == 5);
        Assert.Equal(new[] { "aTrue" }, calls);
        player.transform.position = new Vector3(5f, 0f, 0f);
        EngineLoop.RunUntil(() => Time.frameCount == 10);
        Assert.Equal(new[] { "aTrue", "aFalse" }, calls);

        player.transform.position = Vector3.zero;
        EngineLoop.RunUntil(() => Time.frameCount == 15);
        // Clear runs while the player is inside a, and the assertion straight after it already
        // holds the fourth call, aFalse. Ten more frames then add nothing.
        areas.Clear();
        Assert.Equal(new[] { "aTrue", "aFalse", "aTrue", "aFalse" }, calls);
        EngineLoop.RunUntil(() => Time.frameCount == 25);
        Assert.Equal(4, calls.Count);
    }

    /// <summary>
    /// The target stays at the origin, inside the area, from the moment the area is added with a
    /// rate of 1. One true call arrives by frame 5.
    /// </summary>
    [Fact]
    public void C8_AnAreaWithARateReportsATargetThatStandsInsideItWhenAdded()
    {
        EngineLoop.Reset();
        XSceneAreaEvent areas = XSceneAreaEvent.instance;
        areas.target = new GameObject("player").transform;
        List<bool> calls = new List<bool>();
        areas.Add("a", 0f, 0f, 0f, 2f, 2f, 2f, calls.Add, 1f);
        EngineLoop.RunUntil(() => Time.frameCount == 5);
        Assert.Equal(new[] { true }, calls);
    }
}
