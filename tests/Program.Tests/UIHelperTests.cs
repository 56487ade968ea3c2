/*
 * UI helper behaviour is tested by feeding touches, the scroll wheel and clicks through the event
 * system, then stepping the engine loop so each helper reacts as it would in play. OverlayCanvas
 * sets up the shared canvas at a fixed 800×600 resolution, so the click coordinates land on known
 * spots. The tween tests reset the loop first and count frames to sample alpha or position part
 * way through an animation.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// U9 and U5's breathing alpha: the UI helpers, driven by input through the event system as the loop runs them.
public class UIHelperTests
{
    /// <summary>
    /// Fixing the screen at 800×600 puts the centre at (400, 300), which the click tests aim at.
    /// </summary>
    private static RectTransform OverlayCanvas()
    {
        RectTransform canvas = Ui.Canvas();
        Screen.SetResolution(800, 600, false);
        return canvas;
    }

    [Fact]
    public void U9_TwoFingersPinchByTheirDistanceChangeAndTheWheelByOneStep()
    {
        OverlayCanvas();
        MultipleFingerScaleTouch pinch = new GameObject("Pinch").AddComponent<MultipleFingerScaleTouch>();
        // Stays null until onPinch fires, so zoom.Value throws if the pinch never reports.
        float? zoom = null;
        pinch.onPinch = value => zoom = value;

        // Both fingers begin 200 apart; the first Step only records that starting distance.
        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(0, 0), phase = TouchPhase.Began },
            new Touch { fingerId = 1, position = new Vector2(200, 0), phase = TouchPhase.Began });
        EngineLoop.Step();
        // Finger 1 moves out to 250, a distance change of 50, and the test expects a reported zoom
        // of 0.5.
        Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(0, 0), phase = TouchPhase.Stationary },
            new Touch { fingerId = 1, position = new Vector2(250, 0), phase = TouchPhase.Moved });
        EngineLoop.Step();
        Assert.Equal(0.5f, zoom.Value, 3);

        // Clearing all touches keeps the pinch path out of play, so only the wheel axis can
        // report.
        Input.SetTouches();
        Input.SetAxis("Mouse ScrollWheel", -0.1f);
        EngineLoop.Step();
        // A wheel value of -0.1 is expected to report -1, not the raw axis value.
        Assert.Equal(-1f, zoom);
    }

    [Fact]
    public void U9_TheSkillBarButtonHidesAndShowsItsBarAndTurnsItsArrow()
    {
        RectTransform canvas = OverlayCanvas();
        GameObject button = new GameObject("Toggle", typeof(RectTransform));
        button.transform.SetParent(canvas, false);
        // The Image gives the button something the event system's raycast can hit.
        button.AddComponent<Image>();
        GameObject bar = new GameObject("Bar");
        RectTransform arrow = (RectTransform)new GameObject("Arrow", typeof(RectTransform)).transform;
        SkillTopButtonHelper helper = button.AddComponent<SkillTopButtonHelper>();
        helper.m_ActiveObject = bar;
        helper.m_Arrow = arrow;
        // One Step lets the new components start before the first click arrives.
        EngineLoop.Step();

        // The first click hides the bar and turns the arrow to 90°, and the second click undoes
        // both.
        Ui.Click(new Vector2(400, 300), new Vector2(400, 300));
        Assert.False(bar.activeSelf);
        Assert.Equal(90f, arrow.localEulerAngles.z, 3);
        Ui.Click(new Vector2(400, 300), new Vector2(400, 300));
        Assert.True(bar.activeSelf);
        Assert.Equal(0f, arrow.localEulerAngles.z, 3);
    }

    [Fact]
    public void U9_ASliderShowsItsValueAndMaximumAndTheScrubBarItsFraction()
    {
        RectTransform canvas = OverlayCanvas();
        GameObject slider = new GameObject("Slider", typeof(RectTransform));
        Slider control = slider.AddComponent<Slider>();
        control.maxValue = 10;
        Text value = new GameObject("Value").AddComponent<Text>();
        Text max = new GameObject("Max").AddComponent<Text>();
        SliderHelper helper = slider.AddComponent<SliderHelper>();
        helper.targetText = value;
        helper.targetText2 = max;
        EngineLoop.Step();
        // No Step follows, so the texts are expected to update as soon as the value changes. Both
        // use two decimals: 3.14159 becomes "3.14" and 10 becomes "10.00".
        control.value = 3.14159f;
        Assert.Equal("3.14", value.text);
        Assert.Equal("10.00", max.text);

        GameObject bar = new GameObject("Bar", typeof(RectTransform));
        bar.transform.SetParent(canvas, false);
        RectTransform rect = (RectTransform)bar.transform;
        // With the pivot on the left edge at the centre, the 300-wide bar spans x 400 to 700. A
        // click at 550 is 150 in, and 150/300 gives "0.50".
        rect.pivot = new Vector2(0, 0.5f);
        rect.sizeDelta = new Vector2(300, 20);
        bar.AddComponent<Image>();
        TimeLineHelper scrub = bar.AddComponent<TimeLineHelper>();
        scrub.text = value;
        EngineLoop.Step();
        Ui.Click(new Vector2(550, 300), new Vector2(550, 300));
        Assert.Equal("0.50", value.text);
    }

    [Fact]
    public void U9_TheSlidePanelEasesInToItsPointAndStopsWhereItIs()
    {
        EngineLoop.Reset();
        RectTransform panel = (RectTransform)new GameObject("Panel", typeof(RectTransform)).transform;
        SlideTween slide = panel.gameObject.AddComponent<SlideTween>();
        slide.MoveTarget = panel;
        slide.forwardPoint = new Vector3(100, 0, 0);

        slide.Play(true);
        // The ease-in starts slowly, so after 9 frames the panel has moved only about 3 of its 100
        // units.
        EngineLoop.RunFrames(9);
        Assert.InRange(panel.localPosition.x, 3.0f, 3.3f);
        slide.Stop();
        float stopped = panel.localPosition.x;
        // After Stop, further frames must leave the position exactly where it stopped.
        EngineLoop.RunFrames(30);
        Assert.Equal(stopped, panel.localPosition.x);
    }

    [Fact]
    public void U5_TheBreathingGroupWaitsThenFadesDownAndBack()
    {
        EngineLoop.Reset();
        GameObject go = new GameObject("Breath");
        // The object stays inactive until the fields are set, so activation sees the configured
        // range, speed and delay.
        go.SetActive(false);
        XAlphaBreath breath = go.AddComponent<XAlphaBreath>();
        breath.alphaTween = new Vector2(0.2f, 1f);
        breath.speed = 2f;
        breath.delay = 0.5f;
        go.SetActive(true);
        CanvasGroup group = go.GetComponent<CanvasGroup>();

        // The alpha holds at 1 through the 0.5 s delay.
        EngineLoop.RunFrames(29);
        Assert.Equal(1f, group.alpha);
        EngineLoop.RunFrames(61);
        // About 0.6 is halfway between the range ends 0.2 and 1.
        Assert.InRange(group.alpha, 0.58f, 0.62f);
        EngineLoop.RunFrames(60);
        Assert.InRange(group.alpha, 0.2f, 0.22f);
    }
}
