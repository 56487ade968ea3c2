/*
 * Checks that quality tiers and the camera components behave as the game needs. Each fact starts
 * from EngineLoop.Reset, or from a Lua boot through Run.Lua, then builds its objects, steps frames
 * and asserts on the outcome. Static state carries from one test to the next: shader globals,
 * ScalableBufferManager, GMEntityManager's static init flag and the LocalCacheUtility store. Each
 * test sets up what it reads from these itself.
 */
using System.Collections.Generic;
using System.Reflection;
using PelviZa;
using UnityEngine;
using Xunit;

// C2: the quality tiers that Lua sets and reads, and the effect nodes shown by tier; C1's cameras.
public class QualityTests
{
    [Fact]
    public void C1_DynamicResolutionScalesTheBuffersOnTheCamerasNextFrame()
    {
        // Resets first so that no camera or time left by an earlier test is present when this
        // component is added.
        EngineLoop.Reset();
        CameraDynamicResolution resolution = new GameObject("camera", typeof(Camera)).AddComponent<CameraDynamicResolution>();
        // Adding the component is expected to turn on dynamic resolution on its camera. Without
        // that, buffer scaling would not apply to this camera.
        Assert.True(resolution.GetComponent<Camera>().allowDynamicResolution);

        resolution.SetResolution(0.5f);
        // The scale is only checked after a frame step, since the component applies it on the next
        // frame.
        EngineLoop.Step();

        // The 0.5 passed in reaches both axes unchanged.
        Assert.Equal(0.5f, ScalableBufferManager.widthScaleFactor);
        Assert.Equal(0.5f, ScalableBufferManager.heightScaleFactor);
    }

    [Fact]
    public void C1_AColourTransitionOnACameraGivesTheEnvironmentColourBackWhenItEnds()
    {
        EngineLoop.Reset();
        // Set before the component exists, because the test expects this exact gray back once the
        // transition ends.
        Shader.SetGlobalColor("_XEnvColor", Color.gray);
        CameraEnvColor envColor = new GameObject("camera", typeof(Camera)).AddComponent<CameraEnvColor>();

        envColor.ToColor(0xff0000ffu);
        // Sixty frames are enough for the transition to finish, after which the component is
        // expected to have disabled itself.
        EngineLoop.RunFrames(60);

        Assert.False(envColor.enabled);
        Assert.Equal(Color.gray, Shader.GetGlobalColor("_XEnvColor"));
    }

    [Fact]
    public void C1_InJoystickModeTheCameraMovesWithTheInputOverTheFloor()
    {
        EngineLoop.Reset();
        // Sets the private static s_IsInit back to false by reflection before Initialize runs, so
        // a previous test's value of that static does not carry into this one.
        typeof(GMEntityManager).GetField("s_IsInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        MMOCamera camera = MMOCamera.CreateCamera();
        GMEntityManager.Initialize();
        GameObject floor = new GameObject("floor");
        floor.layer = LayerMask.NameToLayer("Floor");
        floor.transform.position = new Vector3(0, 0.5f, 0);
        // The box is centred at y 0.5 and is 1 high, so its top is at y 1, where the local entity
        // is placed.
        floor.AddComponent<BoxCollider>().size = new Vector3(400, 1, 400);
        GMEntityManager.localEntity = GMEntityManager.CreateEntity(1);
        GMEntityManager.localEntity.SetPosition(0, 1, 0);

        // Joystick move starts with no argument, then motion is switched on and the horizontal
        // axis held at 1, which should push along +x.
        camera.StartJoystickMove(null);
        camera.joystickMoveMotion = true;
        Input.SetAxis("Horizontal", 1f);
        // Past the 0.5 s of the hide check, whose box cast meets the floor, a collider without a parent.
        List<string> log = Run.CaptureLog();
        EngineLoop.RunFrames(40);

        // Nothing may be logged while the hide check's box cast hits the parentless floor.
        Assert.Empty(log);
        Assert.True(camera.JoystickFollowTarget.position.x > 1f, "follow target at " + camera.JoystickFollowTarget.position);
        // The camera is expected to sit exactly on the follow target after the run.
        Assert.Equal(camera.JoystickFollowTarget.position, camera.transform.position);
    }

    [Fact]
    public void C2_LuaSetsTheTierWhichIsSavedAnnouncedOnceAndPicksTheTierValue()
    {
        // Tier 3 is set before the change hook exists, so only the 3 to 4 change is recorded, and
        // the repeated SetQuality(4) announces nothing. The hook is cleared at the end so C# holds
        // no Lua callback.
        Run.Lua("game/main.lua", @"return { main = function()
            local QualityManager = CS.QualityManager
            QualityManager.SetQuality(3)
            CHANGES = ''
            QualityManager.onChangeEx = function(last, current) CHANGES = CHANGES .. last .. '>' .. current .. ';' end
            QualityManager.SetQuality(4)
            QualityManager.SetQuality(4)
            CS.GlobalQualitySetting.AddQuality(7, 10, 20, 30, 40, 50)
            VALUE = CS.GlobalQualitySetting.GetQuality(7)
            MISSING = CS.GlobalQualitySetting.GetQuality(8, 4)
            QualityManager.onChangeEx = nil
        end }");

        Assert.Equal("3>4;", Run.Global<string>("CHANGES"));
        // With tier 4, the fourth of the five values 10, 20, 30, 40, 50 is picked, which is 40.
        Assert.Equal(40, Run.Global<int>("VALUE"));
        // An id never added gives -1, even though 4 is passed as the second argument.
        Assert.Equal(-1, Run.Global<int>("MISSING"));
        // The last tier set is stored under CACHEKEY.
        Assert.Equal(4, LocalCacheUtility.GetInt(QualityManager.CACHEKEY));
    }

    [Fact]
    public void C2_EffectNodesAboveTheTierWaitHiddenAndComeBackInPlace()
    {
        EngineLoop.Reset();
        GameObject effect = new GameObject("effect");
        GameObject a = new GameObject("A");
        a.transform.SetParent(effect.transform, false);
        a.transform.localPosition = new Vector3(1, 2, 3);
        GameObject b = new GameObject("B");
        b.transform.SetParent(effect.transform, false);
        XEffectVisible visible = effect.AddComponent<XEffectVisible>();
        // A is in the highest tier list and B in the middle one. C and D, in the low tier, are
        // added below.
        visible.entityType = 0;
        visible.Shigh_nodes = new[] { new VSTransform { transform = a.transform } };
        visible.Middle_nodes = new[] { new VSTransform { transform = b.transform } };
        // A node kept out of scenes hides alone; the node after it in the same tier still shows.
        GameObject c = new GameObject("C");
        c.transform.SetParent(effect.transform, false);
        GameObject d = new GameObject("D");
        d.transform.SetParent(effect.transform, false);
        visible.Low_nodes = new[] { new VSTransform { transform = c.transform, hideScene = true }, new VSTransform { transform = d.transform } };

        // At tier 3, A (high tier) hides and B (middle tier) shows. C hides only because of its
        // hideScene flag, while D beside it shows.
        visible.UpdateQaulity(3);
        Assert.False(a.activeInHierarchy);
        Assert.True(b.activeInHierarchy);
        Assert.False(c.activeInHierarchy);
        Assert.True(d.activeInHierarchy);

        // Raising the tier to 5 shows A again under the same parent at its old local position (1,
        // 2, 3).
        visible.UpdateQaulity(5);
        Assert.True(a.activeInHierarchy);
        Assert.Same(effect.transform, a.transform.parent);
        Assert.Equal(new Vector3(1, 2, 3), a.transform.localPosition);
    }
}
