/*
 * Loads a story prefab through StoryComponent, which parents the instance under itself while
 * inactive, routes its audio sources to mixer groups, reports progress and completion, and
 * destroys the instance when the holder is disabled. The audio manager must be initialised before
 * the load, because group routing looks the groups up there. WeatherManager swaps shader keywords
 * at once and eases a global shader vector and the skybox exposure over time. SceneAnimTrigger
 * plays its state and reports its id once, when the focus target comes within range.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Playables;
using Xunit;

// A5, the story scene holder that Lua asks to load a story prefab through the asset system, and C8, the weather and
// skylight of the scene.
public class StorySceneTests
{
    [Fact]
    public void A5_StoryHolderLoadsTheStorySceneInactiveReportsProgressAndReleasesItOnDisable()
    {
        EngineLoop.Reset();
        string data = Run.TempFolder();
        Directory.CreateDirectory(Path.Combine(data, "story"));
        Application.dataPath = data;
        // The prefab text gives the root name, then one object per path with its components after
        // ':'; the '#' line points the m_camera field on Stage at the StoryCamera object.
        Run.WriteFiles(data, "story/story_01.prefab",
            "story_01\nActor\nActor/Voice_01: UnityEngine.AudioSource\nMusic: UnityEngine.AudioSource\nRain: UnityEngine.AudioSource\n",
            "story/story_02.prefab", "story_02\nStage: UnityEngine.Playables.PlayableDirector, XStoryAvatarSimpleControl\n"
            + "Stage/StoryCamera: UnityEngine.Camera\nStage#m_camera = [@Stage/StoryCamera]\n",
            "SelneRoAudioMixer.mixer", Run.Mixer);
        // AudioManager.Init runs as a coroutine and the loop is stepped until the Voice group
        // exists; without the groups, the sources of the story could not be routed.
        TimerManager.AddCoroutine(AudioManager.Init());
        Assert.True(EngineLoop.RunUntil(() => AudioManager.GetMixerGroup("Voice") != null));

        StoryComponent holder = new GameObject("StoryComponent").AddComponent<StoryComponent>();
        List<float> progress = new List<float>();
        int completed = 0;
        holder.onProgress = progress.Add;
        holder.onComplete = () => completed++;
        holder.LoadAsset("story/story_01.prefab");

        Assert.True(EngineLoop.RunUntil(() => completed > 0));
        // Two more frames show that completion is reported only once.
        EngineLoop.RunFrames(2);
        Assert.Equal(1, completed);
        Assert.Null(holder.error);
        Assert.Equal(1f, progress[progress.Count - 1]);
        GameObject story = holder.curObj;
        Assert.Equal("story_01", story.name);
        Assert.Same(holder.transform, story.transform.parent);
        Assert.False(story.activeSelf);
        // Each audio source of the inactive instance goes to the mixer group its name starts with, else to CGEffect.
        Assert.Equal("Voice", story.transform.Find("Actor/Voice_01").GetComponent<AudioSource>().outputAudioMixerGroup.name);
        Assert.Equal("Music", story.transform.Find("Music").GetComponent<AudioSource>().outputAudioMixerGroup.name);
        Assert.Equal("CGEffect", story.transform.Find("Rain").GetComponent<AudioSource>().outputAudioMixerGroup.name);
        holder.ActiveStoryGameObject();
        Assert.True(story.activeSelf);

        // Disabling the holder destroys the instance and clears curObj and onComplete; a step is
        // needed before the destroyed object compares equal to null through Unity's overloaded
        // equality.
        holder.gameObject.SetActive(false);
        EngineLoop.Step();
        Assert.Null(holder.curObj);
        Assert.True(story == null);
        Assert.Null(holder.onComplete);

        holder.gameObject.SetActive(true);
        // onComplete has to be set again because disabling cleared it; a missing prefab still
        // completes, but with an error and no instance.
        holder.onComplete = () => completed++;
        holder.LoadAsset("story/missing.prefab");
        Assert.True(EngineLoop.RunUntil(() => completed > 1));
        Assert.NotNull(holder.error);
        Assert.Null(holder.curObj);

        // A story whose simple control names its camera: the camera is set up for the story.
        completed = 0;
        holder.LoadAsset("story/story_02.prefab");
        Assert.True(EngineLoop.RunUntil(() => completed > 0));
        Camera storyCamera = holder.curObj.transform.Find("Stage/StoryCamera").GetComponent<Camera>();
        // The story camera's culling mask loses the GUI3DX layer bit, and the camera gets a
        // StoryCameraEnv.
        Assert.Equal(0, storyCamera.cullingMask & (1 << LayerMask.NameToLayer("GUI3DX")));
        Assert.NotNull(storyCamera.GetComponent<StoryCameraEnv>());
    }

    [Fact]
    public void C8_WeatherSwitchesKeywordsAtOnceOrEasesItsShaderParametersIn()
    {
        EngineLoop.Reset();
        XSInterface.gameInterface = null;
        Material sky = new Material((Shader)null);
        sky.SetFloat("_Exposure", 1f);
        RenderSettings.skybox = sky;
        Shader.EnableKeyword("_WEATHER_WETNESS");
        WeatherManager weather = new GameObject("weather").AddComponent<WeatherManager>();
        Assert.Same(weather, WeatherManager.Instance);
        // The wetness keyword enabled before the manager exists is cleared once the manager is
        // created.
        Assert.False(Shader.IsKeywordEnabled("_WEATHER_WETNESS"));

        weather.SetWeather(WeatherManager.Weather.Snow);
        Assert.True(Shader.IsKeywordEnabled("_WEATHER_SNOW"));
        Assert.False(Shader.IsKeywordEnabled("_WEATHER_WETNESS"));
        Assert.Equal(0.7f, sky.GetFloat("_Exposure"));

        // The integer overload selects the same weather as the enum, here wetness, which turns the
        // snow keyword back off.
        weather.SetWeather(1);
        Assert.True(weather.IsWetness());
        Assert.True(Shader.IsKeywordEnabled("_WEATHER_WETNESS"));
        Assert.False(Shader.IsKeywordEnabled("_WEATHER_SNOW"));
        float start = Time.time;
        EngineLoop.RunUntil(() => Time.time - start >= 2f);
        // The rain parameter eases from 0.1 to 1 over 4 s: after 2 s, t is 0.5 and x is 0.1 + 0.9
        // * 0.5 = 0.55.
        float t = (Time.time - start) / 4f;
        Vector4 rain = Shader.GetGlobalVector("selnero_weatherParams");
        Assert.Equal(0.1f + 0.9f * t, rain.x, 4);
        Assert.Equal(0.01f, rain.y, 5);
        EngineLoop.RunUntil(() => Time.time - start >= 4.1f);
        Assert.Equal(1f, Shader.GetGlobalVector("selnero_weatherParams").x);
        EngineLoop.RunUntil(() => Time.time - start >= 20.1f);
        Assert.Equal(0.432f, sky.GetFloat("_Exposure"), 4);
    }

    [Fact]
    public void C8_SceneAnimationPlaysOnceWhenTheFocusTargetComesNear()
    {
        EngineLoop.Reset();
        GameObject door = new GameObject("door", typeof(Animator));
        SceneAnimTrigger trigger = door.AddComponent<SceneAnimTrigger>();
        List<int> calls = new List<int>();
        // Id 7, animator state "open" and a range of 3 units; the player starts 5 units away,
        // outside it.
        trigger.SetTriggerLocal(7, "open", 3f, false);
        trigger.SetCallback(calls.Add);
        Transform player = new GameObject("player").transform;
        player.position = new Vector3(5f, 0f, 0f);
        SelneRo.Scene.ETBoundAgent.focusTarget = player;
        try
        {
            EngineLoop.RunFrames(4);
            Assert.Empty(calls);

            player.position = new Vector3(1f, 0f, 0f);
            EngineLoop.RunFrames(2);
            Assert.Equal(new[] { 7 }, calls);
            Assert.True(door.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("open"));

            // Leaving the range and coming back inside it does not fire a second time.
            player.position = new Vector3(5f, 0f, 0f);
            EngineLoop.RunFrames(2);
            player.position = Vector3.zero;
            EngineLoop.RunFrames(4);
            Assert.Equal(new[] { 7 }, calls);
        }
        finally
        {
            // focusTarget is static, so it is cleared even if an assertion fails.
            SelneRo.Scene.ETBoundAgent.focusTarget = null;
        }
    }
}
