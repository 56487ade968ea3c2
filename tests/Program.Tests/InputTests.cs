/*
 * Checks input features through the engine loop. Each test sets key, mouse or timing state on the
 * Input and Time imitations, steps the loop, and reads what the component under test reported
 * through its callbacks or events. Callbacks are plain lambdas that collect into locals. Static
 * hooks are cleared afterwards so they do not fire in later tests.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// C6: key bindings, click picking, the device monitor's idle states and the low frame-rate alarm, as the loop runs them.
public class InputTests
{
    [Fact]
    public void C6_KeyBindingsActOnKeyUpAndDoubleKeysOnBothEdges()
    {
        EngineLoop.Reset();
        int pressed = 0;
        List<bool> edges = new List<bool>();
        InputAuxiliary.RegisterKey(KeyCode.A, () => pressed++);
        InputAuxiliary.RegisterDoubleKey(KeyCode.B, down => edges.Add(down));

        Input.SetKey(KeyCode.A, true);
        Input.SetKey(KeyCode.B, true);
        EngineLoop.Step();
        // The key is still held down, so a key binding has not fired yet.
        Assert.Equal(0, pressed);
        Input.SetKey(KeyCode.A, false);
        Input.SetKey(KeyCode.B, false);
        EngineLoop.Step();

        Assert.Equal(1, pressed);
        // A double-key binding reports the press as true and the release as false, in that order.
        Assert.Equal(new[] { true, false }, edges);

        // A handler that binds another key as it runs leaves the later handlers to run that frame.
        int later = 0;
        // C's handler adds a binding while the bindings are being run. D must still fire on the
        // same release.
        InputAuxiliary.RegisterKey(KeyCode.C, () => InputAuxiliary.RegisterKey(KeyCode.E, () => { }));
        InputAuxiliary.RegisterKey(KeyCode.D, () => later++);
        Input.SetKey(KeyCode.C, true);
        Input.SetKey(KeyCode.D, true);
        EngineLoop.Step();
        Input.SetKey(KeyCode.C, false);
        Input.SetKey(KeyCode.D, false);
        EngineLoop.Step();
        Assert.Equal(1, later);
    }

    [Fact]
    public void C6_AClickReportsTheNameOfTheObjectUnderTheMouse()
    {
        EngineLoop.Reset();
        // With an 800x600 screen, the mouse at (400, 300) is the centre of the screen.
        Screen.SetResolution(800, 600, false);
        Camera camera = new GameObject("Camera").AddComponent<Camera>();
        // From z = -10 the camera looks straight at the box's default unit collider at the origin.
        camera.transform.position = new Vector3(0, 0, -10);
        GameObject box = new GameObject("Box");
        box.AddComponent<BoxCollider>();
        ClickRayCaster picker = new GameObject("Picker").AddComponent<ClickRayCaster>();
        picker.SetCamera(camera);
        string hit = null;
        picker.onHitNameLua.AddListener(name => hit = name);

        Input.mousePosition = new Vector3(400, 300, 0);
        Input.SetMouseButton(0, true);
        // The press and the release are given on separate steps, as a real click would be.
        EngineLoop.Step();
        Input.SetMouseButton(0, false);
        EngineLoop.Step();

        Assert.Equal("Box", hit);
    }

    [Fact]
    public void C6_TheDeviceMonitorSavesPowerWhenIdleAndWakesOnInput()
    {
        EngineLoop.Reset();
        List<DevicesComponent.DevicesState> states = new List<DevicesComponent.DevicesState>();
        // onDoAction is static, so it is cleared again below to keep later tests from adding to
        // this list.
        DevicesComponent.onDoAction = state => states.Add(state);
        new GameObject("Devices").AddComponent<DevicesComponent>();

        // About 21 seconds of idle frames go through both power-save stages, in order, with
        // nothing else reported.
        EngineLoop.RunFrames(60 * 21);
        Assert.Equal(new[] { DevicesComponent.DevicesState.PowerSave1, DevicesComponent.DevicesState.PowerSave2 }, states);
        Input.SetKey(KeyCode.Space, true);
        EngineLoop.Step();
        Input.SetKey(KeyCode.Space, false);
        DevicesComponent.onDoAction = null;

        // One key press ends power saving by reporting None.
        Assert.Equal(DevicesComponent.DevicesState.None, states[states.Count - 1]);
    }

    [Fact]
    public void C6_TheLowFrameRateAlarmFiresOnceAfterTenSecondsOfLowFrames()
    {
        EngineLoop.Reset();
        XFPSListener listener = new GameObject("Fps").AddComponent<XFPSListener>();
        List<int> fired = new List<int>();
        listener.onLowFrame = () => fired.Add(Time.frameCount);
        listener.StartListen();

        for (int i = 0; i < 400; i++)
        {
            // 0.05 s a step is 20 frames a second, kept up for 400 steps, 20 seconds in all.
            EngineLoop.Step(0.05f);
        }

        // Low frames go on long after the alarm, yet it is raised only once.
        Assert.Single(fired);
        Assert.Equal(220, fired[0]);
    }
}
