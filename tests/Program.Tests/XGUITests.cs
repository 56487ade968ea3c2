/*
 * Drives the XGUI widgets through frames stepped by EngineLoop, with mouse state set on Input, so
 * presses travel through the EventSystem and GraphicRaycaster the way player input would. Most
 * tests build their hierarchy with the Ui helpers at the end of the file. Canvas resets the loop
 * and makes an event system and a canvas, and Child adds sized RectTransforms with components.
 * ScrollView and VerticalList build scroll views while inactive, so components wake with their
 * references already set. SetField writes serialized fields by reflection. Other tests start from
 * Lua through Run.Lua or Program.Main, or load prefab text through AssetUtility, and then inspect
 * the objects that result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using XGUI;
using Xunit;

// Jobs U1-U7 and U10: the UI widgets of namespace XGUI and the GUI around them, driven by the engine loop with
// real pointer input through the EventSystem (the mouse set on Input, frames stepped).
public class XGUITests
{
    // ---- U1 input forwarding and small controls ----

    [Fact]
    public void U1_ClickFilterDropsAClickThatMovedTooFarAndDoubleClickReportsTheCount()
    {
        RectTransform canvas = Ui.Canvas();
        // The button sits at the canvas centre, so presses at (640, 360) land on it.
        XTouchClick touch = Ui.Child(canvas, "Button", new Vector2(200, 100), typeof(Image)).gameObject.AddComponent<XTouchClick>();
        // A press that moves more than 10 pixels before release is not a click. The first click
        // below moves 15 and is dropped; the next moves 5 and counts.
        touch.distance = 10f;
        int clicks = 0;
        touch.onClick = data => clicks++;
        XDoubleClick doubleClick = touch.gameObject.AddComponent<XDoubleClick>();
        List<int> counts = new List<int>();
        doubleClick.onClickCount = counts.Add;

        Ui.Click(new Vector2(640, 360), new Vector2(640, 375));
        Assert.Equal(0, clicks);
        // Thirty frames let the first press close a series of its own, the 1 in the final list, so
        // the next two presses form a new series.
        EngineLoop.RunFrames(30);
        Ui.Click(new Vector2(640, 360), new Vector2(640, 365));
        Assert.Equal(1, clicks);
        Ui.Click(new Vector2(640, 365), new Vector2(640, 365));
        Assert.Equal(2, clicks);
        // Counts are reported only after a pause. Right after the second quick click no count of 2
        // has arrived, and twenty frames later the list holds 1 and then 2.
        Assert.Empty(counts.FindAll(c => c == 2));
        EngineLoop.RunFrames(20);

        Assert.Equal(new List<int> { 1, 2 }, counts);
    }

    // The countdown button counts with a stopwatch: under the host, whose frames keep up with the clock, three seconds
    // end at "0s" with one finish.
    [Fact]
    public void U1_TheCountdownButtonRunByTheHostEndsAtZeroSecondsAndFinishesOnce()
    {
        // The Lua main creates the button and gives it a label. It starts a three-second countdown
        // formatted as "{0}s", and its finish callback prints the label text as it is at that
        // moment.
        string data = Run.LuaData("game/main.lua", @"return { main = function()
            local button = CS.UnityEngine.GameObject('countdown'):AddComponent(typeof(CS.XGUI.XButtonTime))
            button.labelText = CS.UnityEngine.GameObject('label'):AddComponent(typeof(CS.XGUI.XTextMeshProUGUI))
            button.onTimeFinish = function() print('countdown finished at ' .. button.label) end
            button:SetTime('{0}s', 3)
        end }");
        List<string> log = Run.CaptureLog();

        // The host runs 260 frames. The log must then hold exactly one finish line, which shows
        // that the label read "0s" when the countdown ended.
        Program.Main(new[] { "--data", data, "--persistent", Application.persistentDataPath, "--frames", "260" });

        Assert.Equal(new[] { "LUA: countdown finished at 0s" }, log.FindAll(line => line.Contains("countdown")));
    }

    [Fact]
    public void U1_SwitchSlidesItsKnobOnlyWhenSelectableAndVoiceTogglesStayExclusive()
    {
        RectTransform canvas = Ui.Canvas();
        RectTransform track = Ui.Child(canvas, "Switch", new Vector2(100, 40), typeof(Image));
        RectTransform knob = Ui.Child(track, "Knob", new Vector2(30, 30), typeof(Image));
        // The object is inactive while the toggle is added, so m_MoveGameObject is set before the
        // toggle wakes and measures its end points.
        track.gameObject.SetActive(false);
        XToggle toggle = track.gameObject.AddComponent<XToggle>();
        toggle.m_MoveGameObject = knob;
        track.gameObject.SetActive(true);
        EngineLoop.Step();
        // The start of -50 is half the 100-wide track. The end of 20 is 50 less the 30-wide knob.
        // The knob is placed at the start when the toggle is off.
        Assert.Equal(20f, toggle.EndVec3.x, 3);
        Assert.Equal(-50f, toggle.StartVec3.x, 3);
        Assert.Equal(-50f, knob.localPosition.x, 3);

        Ui.Click(new Vector2(640, 360), new Vector2(640, 360));
        // Twenty-five frames let the knob finish sliding before its position is checked.
        EngineLoop.RunFrames(25);
        Assert.True(toggle.isOn);
        Assert.Equal(20f, knob.localPosition.x, 3);

        int invalid = 0;
        toggle.onInvalidSelect.AddListener(() => invalid++);
        // With selection disabled, a click leaves isOn and the knob where they were and fires
        // onInvalidSelect once instead.
        toggle.enabledSelect = false;
        Ui.Click(new Vector2(640, 360), new Vector2(640, 360));
        EngineLoop.RunFrames(25);
        Assert.True(toggle.isOn);
        Assert.Equal(1, invalid);
        Assert.Equal(20f, knob.localPosition.x, 3);

        RectTransform voices = Ui.Child(canvas, "Voices", new Vector2(100, 100));
        XVoiceToggle a = Ui.Child(voices, "A", new Vector2(10, 10), typeof(XVoiceToggle)).GetComponent<XVoiceToggle>();
        XVoiceToggle b = Ui.Child(voices, "B", new Vector2(10, 10), typeof(XVoiceToggle)).GetComponent<XVoiceToggle>();
        int aChanges = 0;
        int bChanges = 0;
        a.OnValueChange.AddListener(() => aChanges++);
        b.OnValueChange.AddListener(() => bChanges++);
        // After these two calls each toggle is expected to have raised OnValueChange three times,
        // and only the last one turned on is on.
        b.ChageValue();
        a.ChageValue();
        Assert.True(a.isOn);
        Assert.False(b.isOn);
        Assert.Equal(3, aChanges);
        Assert.Equal(3, bChanges);
        // Calling it again on the toggle that is on turns it off, so the group allows none to be
        // on.
        a.ChageValue();
        Assert.False(a.isOn);
        // Nothing in the test adds the group to the parent; it is expected to be there after the
        // toggles are used.
        Assert.NotNull(voices.GetComponent<XVoiceToggleGroup>());
    }

    // ---- U2 virtual joystick and buttons ----

    [Fact]
    public void U2_JoystickFeedsTheAxesAndAVirtualButtonFeedsItsAxisWhilePressed()
    {
        RectTransform canvas = Ui.Canvas();
        RectTransform stick = Ui.Child(canvas, "Joystick", new Vector2(300, 300), typeof(Image));
        RectTransform background = Ui.Child(stick, "Background", new Vector2(200, 200), typeof(Image));
        RectTransform pivot = Ui.Child(background, "Pivot", new Vector2(50, 50), typeof(Image));
        // Unnormalized, each axis is the pivot offset over the background's 100 radius. A press 50
        // right gives 0.5, and a drag 200 up is clamped to 100 and gives 1. Normalized, the same
        // 50 gives 1.
        XJoystick joystick = stick.gameObject.AddComponent<XJoystick>();
        joystick.isNormalized = false;
        RectTransform dive = Ui.Child(canvas, "DiveButton", new Vector2(100, 100), typeof(Image));
        // Placed 400 right of centre, so a press at (1040, 360) hits the button and not the
        // joystick.
        dive.anchoredPosition = new Vector2(400, 0);
        // Inactive while added, so AxisName and value are set before the button takes its axis.
        dive.gameObject.SetActive(false);
        XJoystickButton button = dive.gameObject.AddComponent<XJoystickButton>();
        button.AxisName = CrossPlatformInputManager.VectorZAxisName;
        button.value = -1f;
        dive.gameObject.SetActive(true);
        EngineLoop.Step();

        // The press lands 50 pixels right of the joystick's centre.
        Ui.Press(new Vector2(690, 360));
        Assert.Equal(new Vector3(50, 0, 0), pivot.localPosition);
        Assert.Equal(0.5f, CrossPlatformInputManager.GetAxisHorizontal(), 3);
        Ui.Move(new Vector2(640, 560));
        Assert.Equal(new Vector3(0, 100, 0), pivot.localPosition);
        Assert.Equal(0f, CrossPlatformInputManager.GetAxisHorizontal(), 3);
        Assert.Equal(1f, CrossPlatformInputManager.GetAxisVertical(), 3);
        Ui.Release(new Vector2(640, 560));
        // Release returns the pivot to the centre and the axis to zero.
        Assert.Equal(Vector3.zero, pivot.localPosition);
        Assert.Equal(0f, CrossPlatformInputManager.GetAxisVertical());
        joystick.isNormalized = true;
        Ui.Press(new Vector2(690, 360));
        Assert.Equal(1f, CrossPlatformInputManager.GetAxisHorizontal(), 3);
        Ui.Release(new Vector2(690, 360));

        // While pressed, the button feeds its value of -1 into the Z axis. On release the axis
        // goes back to 0.
        Ui.Press(new Vector2(1040, 360));
        Assert.Equal(-1f, CrossPlatformInputManager.GetAxisVectorZ());
        Ui.Release(new Vector2(1040, 360));
        Assert.Equal(0f, CrossPlatformInputManager.GetAxisVectorZ());

        // Disabling the joystick removes its Horizontal axis from the input manager.
        stick.gameObject.SetActive(false);
        Assert.False(CrossPlatformInputManager.AxisExists("Horizontal"));
        dive.gameObject.SetActive(false);
    }

    // ---- U3 layouts and list views ----

    [Fact]
    public void U3_ListViewCreatesTheVisibleRowsRecyclesThemOnScrollAndScrollsToAnIndex()
    {
        RectTransform canvas = Ui.Canvas();
        // Rows are 100 high with a spacing of 10, in a 300-high view.
        XListView list = Ui.VerticalList(canvas, new Vector2(300, 300), new Vector2(300, 100), 10f, out XScrollRect scroll);
        List<int> created = new List<int>();
        List<int> updated = new List<int>();
        list.onCreateRenderer.AddListener(r => created.Add(r.index));
        list.onUpdateRenderer.AddListener(r => updated.Add(r.index));

        list.dataCount = 20;
        EngineLoop.Step();

        // Only rows 0-2 are created, since row 2 already reaches from 220 to 320.
        Assert.Equal(new List<int> { 0, 1, 2 }, created);
        // The content height is 20 × 100 + 19 × 10 = 2190.
        Assert.Equal(new Vector2(300, 2190), list.content.sizeDelta);
        // Row 1 sits one row plus one gap down, at -110.
        Assert.Equal(new Vector2(0, -110), list.GetItemRenderer(1).transform.anchoredPosition);
        Assert.False(list.template.activeSelf);

        updated.Clear();
        // With no duration the content jumps to 10 × 110 = 1100. The same three renderers are
        // reused for rows 10-12, so no new ones are created and only updates fire.
        list.ScrollToIndex(10, 0f);
        EngineLoop.Step();
        Assert.Equal(new Vector2(0, 1100), list.content.anchoredPosition);
        Assert.Equal(new[] { 10, 11, 12 }, Ui.Sorted(list.listItems.Keys));
        Assert.Equal(3, created.Count);
        Assert.Equal(new List<int> { 10, 11, 12 }, updated);
        Assert.Equal(new Vector2(0, -1100), list.GetItemRenderer(10).transform.anchoredPosition);

        // Row 19 cannot reach the top. The content stops at 2190 − 300 = 1890, where rows 17-19
        // show.
        list.ScrollToIndex(19, 0.1f);
        EngineLoop.RunFrames(60);
        Assert.Equal(1890f, list.content.anchoredPosition.y, 1);
        Assert.Equal(new[] { 17, 18, 19 }, Ui.Sorted(list.listItems.Keys));

        // Showing a row above the view puts it at the top; one below the view puts it at the bottom.
        list.ScrollToVisible(5);
        // Row 5 starts at 550, above the view at 1890, so it is brought to the top.
        Assert.Equal(new Vector2(0, 550), list.content.anchoredPosition);
        list.ScrollToVisible(9);
        // Row 9 spans 990-1090, below the view at 550-850, so the content moves until the row's
        // bottom meets the view's: 1090 − 300 = 790.
        Assert.Equal(new Vector2(0, 790), list.content.anchoredPosition);

        // A new, lower template shows the rows again at its own height.
        RectTransform low = Ui.Child(list.content, "Low", new Vector2(300, 50), typeof(Image));
        low.gameObject.SetActive(false);
        // At the new 50 height plus 10 spacing, row 14 sits at 14 × 60 = 840.
        list.template = low.gameObject;
        EngineLoop.Step();
        Assert.Equal(new Vector2(0, -840), list.GetItemRenderer(14).transform.anchoredPosition);
    }

    [Fact]
    public void U3_ArcListCreatesAllPendingRowsInOneFrameUnlessAPerFrameCountIsSet()
    {
        RectTransform canvas = Ui.Canvas();
        // The same checks run once with waitCreateCount 0, which creates all pending rows at once,
        // and once with 1, which creates one row per frame.
        foreach (int perFrame in new[] { 0, 1 })
        {
            RectTransform root = Ui.ScrollView(canvas, new Vector2(300, 300), new Vector2(300, 100), out XScrollRect scroll, out RectTransform item);
            XAnnulusListView list = root.gameObject.AddComponent<XAnnulusListView>();
            list.template = item.gameObject;
            list.waitCreateCount = perFrame;
            root.gameObject.SetActive(true);
            EngineLoop.Step();
            int completes = 0;
            list.onDataUpdateComplete.AddListener(id => completes++);

            list.dataCount = 5;
            EngineLoop.Step();
            // Four of the five rows are expected for the 300-high view. With 0 they all appear in
            // the first frame; with 1 only one does.
            Assert.Equal(perFrame == 0 ? 4 : 1, list.listItems.Count);
            EngineLoop.RunFrames(5);
            Assert.Equal(new[] { 0, 1, 2, 3 }, Ui.Sorted(list.listItems.Keys));
            // onDataUpdateComplete is expected once when rows come one per frame, and not at all
            // when they are created in one go.
            Assert.Equal(perFrame == 0 ? 0 : 1, completes);

            // A new, lower template shows the rows again at its own height.
            RectTransform low = Ui.Child(item.parent, "Low", new Vector2(300, 50), typeof(Image));
            low.gameObject.SetActive(false);
            list.template = low.gameObject;
            // After the template change all five rows, now 50 high, fit the view.
            EngineLoop.RunFrames(5);
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Ui.Sorted(list.listItems.Keys));
            // Row 1 now sits at -50, one row of the lower template down.
            Assert.Equal(new Vector2(0, -50), list.listItems[1].transform.anchoredPosition);
            // Each pass destroys its list so the next pass starts with a fresh one.
            UnityEngine.Object.Destroy(root.gameObject);
        }
    }

    // Without a scroll rect the arc list lays its rows out in its own rect's Content child.
    [Fact]
    public void U3_ArcListWithoutAScrollRectLaysOutItsRowsInItsContent()
    {
        RectTransform root = Ui.Child(Ui.Canvas(), "List", new Vector2(300, 300));
        // Inactive while built, so the list wakes with its template set and finds the Content
        // child.
        root.gameObject.SetActive(false);
        RectTransform item = Ui.Child(Ui.Child(root, "Content", new Vector2(300, 300)), "Item", new Vector2(300, 100), typeof(Image));
        XAnnulusListView list = root.gameObject.AddComponent<XAnnulusListView>();
        list.template = item.gameObject;
        root.gameObject.SetActive(true);
        EngineLoop.Step();

        list.dataCount = 2;
        EngineLoop.Step();
        Assert.Equal(new[] { 0, 1 }, Ui.Sorted(list.listItems.Keys));
        Assert.Equal(root.Find("Content"), list.listItems[1].transform.parent);
    }

    // Rows 100 high with 10 between them in a 300 high view: row 5 spans 550-650, so showing it brings the view to
    // 350-650; showing row 0 again brings the view back to the top. Across, the content moves left to show row 5.
    [Fact]
    public void U3_ArcListScrollToVisibleBringsARowPastEitherEndFullyIntoView()
    {
        RectTransform canvas = Ui.Canvas();
        foreach (bool across in new[] { false, true })
        {
            RectTransform root = Ui.ScrollView(canvas, new Vector2(300, 300), new Vector2(100, 100), out XScrollRect scroll, out RectTransform item);
            // Only the axis under test scrolls, to match the layout set below.
            scroll.horizontal = across;
            scroll.vertical = !across;
            XAnnulusListView list = root.gameObject.AddComponent<XAnnulusListView>();
            list.template = item.gameObject;
            list.layout = across ? XAnnulusListView.ListLayout.Horizontal : XAnnulusListView.ListLayout.Vertical;
            list.horizontalSpacing = list.verticalSpacing = 10f;
            root.gameObject.SetActive(true);
            list.dataCount = 20;
            EngineLoop.Step();

            list.ScrollToVisible(5);
            Assert.Equal(across ? new Vector2(-350, 0) : new Vector2(0, 350), scroll.content.anchoredPosition);
            list.ScrollToVisible(0);
            Assert.Equal(Vector2.zero, scroll.content.anchoredPosition);
            UnityEngine.Object.Destroy(root.gameObject);
        }
    }

    // The flex view measures each row by filling its template; here every row is 100 high in a 300 high view.
    private static XFlexView FlexView(int rows, List<FlexItemRenderer> created, out XScrollRect scroll)
    {
        RectTransform root = Ui.ScrollView(Ui.Canvas(), new Vector2(300, 300), new Vector2(300, 100), out scroll, out RectTransform item);
        // The content is anchored and pivoted at the top-left, so its anchoredPosition.y grows as
        // the view moves down the rows.
        scroll.content.anchorMin = scroll.content.anchorMax = scroll.content.pivot = new Vector2(0, 1);
        XFlexView flex = root.gameObject.AddComponent<XFlexView>();
        flex.m_Template = item.gameObject;
        root.gameObject.SetActive(true);
        flex.onCreateRenderer.AddListener(created.Add);
        // Init comes first, then the row count, then ForceRefresh. A frame is stepped so the rows
        // are laid out before the helper returns.
        flex.Init();
        flex.totalCount = rows;
        flex.ForceRefresh();
        EngineLoop.Step();
        return flex;
    }

    private static int[] ShownRows(List<FlexItemRenderer> created)
    {
        // A renderer counts as shown only if it has a row index of 0 or more and its object is
        // active, so hidden or unassigned renderers are left out.
        return Ui.Sorted(created.FindAll(r => r.index >= 0 && r.gameObject.activeSelf).ConvertAll(r => r.index));
    }

    [Fact]
    public void U3_FlexViewEmptiedByARefreshHidesItsRowsAndShrinksItsContent()
    {
        List<FlexItemRenderer> created = new List<FlexItemRenderer>();
        XFlexView flex = FlexView(5, created, out XScrollRect scroll);
        // Five rows of 100 in a 300-high view show rows 0-3.
        Assert.Equal(new[] { 0, 1, 2, 3 }, ShownRows(created));

        // A refresh with zero rows hides every renderer and sets the content height to 0.
        flex.totalCount = 0;
        flex.ForceRefresh();
        EngineLoop.Step();
        Assert.Empty(ShownRows(created));
        Assert.Equal(0f, scroll.content.sizeDelta.y);
    }

    [Fact]
    public void U3_FlexViewShowsTheLastRowsWhenAScrollEndsAtTheBottom()
    {
        List<FlexItemRenderer> created = new List<FlexItemRenderer>();
        XFlexView flex = FlexView(20, created, out XScrollRect scroll);

        flex.ScrollToIndex(19, 0f);
        EngineLoop.Step();
        // Twenty rows of 100 make 2000, so the scroll stops at 2000 − 300 = 1700, where rows 16-19
        // are expected.
        Assert.Equal(1700f, scroll.content.anchoredPosition.y);
        Assert.Equal(new[] { 16, 17, 18, 19 }, ShownRows(created));
    }

    [Fact]
    public void U3_CentredLoaderClonesItsTemplateOncePerItemCentresTheLastRowAndParksSpareItems()
    {
        RectTransform canvas = Ui.Canvas();
        RectTransform grid = Ui.Child(canvas, "Grid", new Vector2(500, 300));
        RectTransform template = Ui.Child(grid, "Cell", new Vector2(100, 50), typeof(Image), typeof(LayoutElement));
        // Inactive while m_Template is set by reflection, as a view would hold it before waking.
        grid.gameObject.SetActive(false);
        XCenterLayoutLoader loader = grid.gameObject.AddComponent<XCenterLayoutLoader>();
        Ui.SetField(loader, "m_Template", template.gameObject);
        grid.gameObject.SetActive(true);
        int created = 0;
        int updated = 0;
        int completed = 0;
        loader.onCreateRenderer.AddListener(r => created++);
        loader.onUpdateRendererLua.AddListener(id => updated++);
        loader.onLayoutCompleteLua.AddListener(() => completed++);

        // A 500-wide grid of 100×50 cells fits five a row, so 12 items make rows of 5, 5 and 2.
        loader.dataCount = 12;
        EngineLoop.RunFrames(2);
        Assert.False(template.gameObject.activeSelf);
        Assert.Equal(12, created);
        Assert.Equal(12, updated);
        // Every item is created and updated once, and the layout reports completion once over the
        // two frames.
        Assert.Equal(1, completed);
        Assert.Equal(150f, loader.contentHeight);
        // Positions are each cell's top-left corner: item 7 is third in the second row, at (200,
        // -50). The last row's two cells are centred, starting at (500 − 200) / 2 = 150.
        Assert.Equal(new Vector3(200, -50, 0), loader.listItems[7].transform.localPosition);
        Assert.Equal(new Vector3(150, -100, 0), loader.listItems[10].transform.localPosition);
        Assert.Equal(new Vector3(250, -100, 0), loader.listItems[11].transform.localPosition);

        GameObject eleventh = loader.listItems[11].gameObject;
        // Shrinking to 10 reuses the clones already made, so none are created.
        loader.dataCount = 10;
        EngineLoop.Step();
        Assert.Equal(12, created);
        Assert.Equal(10, loader.listItems.Count);
        // A spare item is moved to -9999 and set to ignore layout rather than destroyed, and two
        // full rows leave a height of 100.
        Assert.Equal(new Vector3(-9999, -9999, 0), eleventh.transform.localPosition);
        Assert.True(eleventh.GetComponent<LayoutElement>().ignoreLayout);
        Assert.Equal(100f, loader.contentHeight);
    }

    [Fact]
    public void U3_GridLoaderSizesItsContentToTheFullGridWhenTheLastRowIsPartlyFilled()
    {
        RectTransform canvas = Ui.Canvas();
        RectTransform grid = Ui.Child(canvas, "Grid", new Vector2(500, 300));
        RectTransform template = Ui.Child(grid, "Cell", new Vector2(100, 50), typeof(Image));
        grid.gameObject.SetActive(false);
        XLayoutLoaderList loader = grid.gameObject.AddComponent<XLayoutLoaderList>();
        Ui.SetField(loader, "m_Template", template.gameObject);
        // ListLayout is a private serialized field, so it is set by reflection like the template.
        Ui.SetField(loader, "m_ListLayout", XLayoutLoaderList.ListLayout.Grid);
        grid.gameObject.SetActive(true);
        Vector2 reported = Vector2.zero;
        // UpdateContentSize receives the same width and height that are written to the content.
        loader.UpdateContentSize = (w, h) => reported = new Vector2(w, h);

        // Cell 2 is expected at the start of the second row, so rows hold two cells.
        loader.dataCount = 3;
        EngineLoop.RunFrames(2);
        Assert.Equal(new Vector2(0, -50), loader.listItems[2].transform.anchoredPosition);
        // The content and the reported size cover two full rows of two cells, 200 by 100, even
        // though the second row holds a single cell.
        Assert.Equal(new Vector2(200, 100), ((RectTransform)grid.Find("Content")).sizeDelta);
        Assert.Equal(new Vector2(200, 100), reported);
    }

    [Fact]
    public void U3_SlotMachineListStepsTheHighlightAndStopsOnTheChosenRow()
    {
        RectTransform canvas = Ui.Canvas();
        RectTransform root = Ui.ScrollView(canvas, new Vector2(300, 600), new Vector2(300, 100), out XScrollRect scroll, out RectTransform item);
        // Each row carries an XButton, whose isSelected shows the highlight.
        item.gameObject.AddComponent<XButton>();
        XSlipListView list = root.gameObject.AddComponent<XSlipListView>();
        list.template = item.gameObject;
        root.gameObject.SetActive(true);
        list.dataCount = 5;
        EngineLoop.RunFrames(2);
        int finished = 0;
        // The finish callback is set after the rows are laid out and counts the times the
        // animation ends.
        list.onFinishFun = () => finished++;

        // The highlight starts on row 0 at once and steps through the rows until it stops on row
        // 3, the chosen one.
        list.PlayCheckAnim(3, 1f);
        Assert.True(list.GetItemRenderer(0).gameObject.GetComponent<XButton>().isSelected);
        Assert.True(EngineLoop.RunUntil(() => finished == 1));
        for (int i = 0; i < 5; i++)
        {
            // After the finish only row 3 is selected.
            Assert.Equal(i == 3, list.GetItemRenderer(i).gameObject.GetComponent<XButton>().isSelected);
        }
    }

    [Fact]
    public void U3_StarsFromAViewLayOutOneStarOnEachPointOfTheirCount()
    {
        RectTransform canvas = Ui.Canvas();
        Application.dataPath = Run.TempFolder();
        // The prefab text declares objects with their components, sets fields with name#field =
        // value, and refers to other objects with @. points holds one array of positions per star
        // count, and with m_StarNum 3 the third entry (p1, p2, p3) is used.
        Run.WriteFiles(Application.dataPath, "ui/stars.prefab", "stars: UnityEngine.RectTransform, XGUI.XStarsGroup\nstar: UnityEngine.RectTransform\n"
            + "p1: UnityEngine.RectTransform\np2: UnityEngine.RectTransform\np3: UnityEngine.RectTransform\n"
            + "p1#anchoredPosition = (-40, 0)\np3#anchoredPosition = (40, 0)\nstars#template = @star\nstars#m_StarNum = 3\n"
            + "stars#points = [{Array = [@p2]}, {Array = [@p1, @p3]}, {Array = [@p1, @p2, @p3]}]\n");
        AssetManagement.AssetInternalLoader view = AssetManagement.AssetUtility.LoadAsset<GameObject>("ui/stars.prefab");
        view.Update();
        Transform stars = view.Instantiate<GameObject>(canvas).transform;
        EngineLoop.Step();

        List<Vector2> shown = new List<Vector2>();
        foreach (Transform child in stars)
        {
            // Only active clones count; the template itself is named star and is skipped.
            if (child.name == "star(Clone)" && child.gameObject.activeSelf)
            {
                shown.Add(((RectTransform)child).anchoredPosition);
            }
        }
        // The three clones are expected at x -40, 0 and 40, in the order of the points.
        Assert.Equal(new[] { new Vector2(-40, 0), Vector2.zero, new Vector2(40, 0) }, shown);
    }

    // ---- U4 red-dot tree, floating texts, notice queue, fight power promotion ----

    [Fact]
    public void U4_RedDotParentsLightWithAnyChildAndTheBadgeCountsLitChildren()
    {
        RectTransform canvas = Ui.Canvas();
        RectTransform badge = Ui.Child(canvas, "Badge", new Vector2(20, 20));
        badge.gameObject.SetActive(false);
        XHotSpot spot = badge.gameObject.AddComponent<XHotSpot>();
        XImage dot = Ui.Child(badge, "Dot", new Vector2(20, 20), typeof(XImage)).GetComponent<XImage>();
        XTextMeshProUGUI count = Ui.Child(badge, "Count", new Vector2(20, 20), typeof(XTextMeshProUGUI)).GetComponent<XTextMeshProUGUI>();
        Ui.SetField(spot, "m_TargetImage", dot);
        Ui.SetField(spot, "m_TargetText", count);
        badge.gameObject.SetActive(true);
        // A fresh root name for each run keeps nodes of the static hot-spot tree from carrying
        // over between tests.
        string root = "u4bag" + Guid.NewGuid().ToString("N");
        spot.hotName = root;
        List<bool> states = new List<bool>();
        spot.OnStateChange = states.Add;

        // Setting a path lights its leaf, and intermediate nodes such as armor light through their
        // children.
        XHotSpot.SetHotSpotActive(root + "/weapon", true);
        XHotSpot.SetHotSpotActive(root + "/armor/helmet", true);
        // Setting the root itself to false does not hide it, because its children weapon and armor
        // are lit.
        XHotSpot.SetHotSpotActive(root, false);

        Assert.True(XHotSpot.IsShowing(root));
        Assert.True(XHotSpot.IsShowing(root + "/armor"));
        // The active child count is 2, weapon and armor; helmet is counted under armor, not under
        // the root.
        Assert.Equal(2, XHotSpot.GetNodeByHotName(root).GetActiveChildCount());
        Assert.True(dot.visible);
        Assert.True(count.enabled);
        Assert.Equal("2", count.text);
        // After the badge is turned off and on, the dot and count stay off until hotName is
        // assigned again, which is why it is set again below.
        badge.gameObject.SetActive(false);
        badge.gameObject.SetActive(true);
        Assert.False(dot.visible);
        Assert.False(count.enabled);
        spot.hotName = root;

        // With weapon off only armor is lit, so the count reads 1.
        XHotSpot.SetHotSpotActive(root + "/weapon", false);
        Assert.Equal("1", count.text);
        XHotSpot.SetHotSpotActive(root + "/armor/helmet", false);
        // Turning helmet off empties the tree, so the root stops showing, the dot hides and the
        // last reported state is false.
        Assert.False(XHotSpot.IsShowing(root));
        Assert.False(dot.visible);
        Assert.False(states[states.Count - 1]);
    }

    [Fact]
    public void U4_FloatingTextRisesFadesAndIsParkedOffScreenForReuse()
    {
        RectTransform canvas = Ui.Canvas();
        RectTransform host = Ui.Child(canvas, "Floats", new Vector2(200, 200));
        XTextMeshProUGUI template = Ui.Child(host, "Template", new Vector2(100, 30), typeof(XTextMeshProUGUI)).GetComponent<XTextMeshProUGUI>();
        // Inactive while the template is set, so the component wakes with it.
        host.gameObject.SetActive(false);
        XFloatTexts floats = host.gameObject.AddComponent<XFloatTexts>();
        Ui.SetField(floats, "template", template);
        host.gameObject.SetActive(true);

        floats.Show("+300");
        EngineLoop.Step();
        // The shown text is child 1, because the template is child 0.
        XTextMeshProUGUI shown = host.GetChild(1).GetComponent<XTextMeshProUGUI>();
        Assert.Equal("+300", shown.text);
        // 0.6 seconds in, the text has risen only 1 to 1.3 units and its alpha is between 0.4 and
        // 0.6.
        EngineLoop.RunUntil(() => Time.time >= 0.6f);
        Assert.InRange(shown.rectTransform.anchoredPosition.y, 1f, 1.3f);
        Assert.InRange(shown.GetComponent<CanvasGroup>().alpha, 0.4f, 0.6f);
        // By 1.3 seconds the alpha has reached 0 or gone below it (Max clamps it here), and the
        // text is parked at y 10000.
        EngineLoop.RunUntil(() => Time.time >= 1.3f);
        Assert.Equal(0f, Mathf.Max(0f, shown.GetComponent<CanvasGroup>().alpha));
        Assert.Equal(new Vector2(0, 10000), shown.rectTransform.anchoredPosition);

        // A second Show reuses the parked text: there are still two children, and it has the new
        // text and full alpha.
        floats.Show("+5");
        EngineLoop.Step();
        Assert.Equal(2, host.childCount);
        Assert.Equal("+5", shown.text);
        Assert.Equal(1f, shown.GetComponent<CanvasGroup>().alpha);
    }

    [Fact]
    public void U4_NoticeQueueShowsEachNoticeForTwoSecondsThenPoolsItAndReportsTheClose()
    {
        Run.Lua("game/main.lua", "return { main = function() end }", "game/items.lua", "");
        // ItemCodeToImage is defined as a Lua global for the alert to call. Code 7 gives the icon
        // name "icon7", which the alert shows as "icon7.png".
        LuaEnvironment.Instance.LuaEnv.DoString("function ItemCodeToImage(code) return { icon = 'icon' .. code, backBoder = 'border' } end");
        // Canvas(false) does not reset the loop, so the Lua set-up above is kept.
        RectTransform canvas = Ui.Canvas(false);
        RectTransform template = Ui.Child(canvas, "Notice", new Vector2(300, 40), typeof(CanvasGroup));
        Ui.Child(template, "Text", new Vector2(300, 40), typeof(XTextMeshProUGUI));
        RectTransform item = Ui.Child(template, "item", new Vector2(40, 40));
        Ui.Child(item, "backBoder", new Vector2(40, 40), typeof(XImage));
        Ui.Child(item, "icon", new Vector2(40, 40), typeof(XImage));
        Ui.Child(item, "imageSequence", new Vector2(40, 40), typeof(XImageSequence));
        template.gameObject.SetActive(false);
        RectTransform host = Ui.Child(canvas, "Alert", new Vector2(300, 300));
        host.gameObject.SetActive(false);
        XAlert alert = host.gameObject.AddComponent<XAlert>();
        Ui.SetField(alert, "m_Template", template.gameObject);
        Ui.SetField(alert, "m_itemMask", host);
        Ui.SetField(alert, "m_OffsetPos", new Vector3(0, 48, 0));
        host.gameObject.SetActive(true);
        int closed = 0;
        alert.onCloseFunLua.AddListener(() => closed++);

        float start = Time.time;
        // Item code 7 is passed along with the text, and the notice is made as child 0 of the
        // host.
        alert.ShowAlert("Level up", false, 7, false);
        RectTransform notice = (RectTransform)host.GetChild(0);
        notice.gameObject.SetActive(true);
        Assert.Equal("Level up", notice.Find("Text").GetComponent<XTextMeshProUGUI>().text);
        Assert.Equal("icon7.png", notice.Find("item/icon").GetComponent<XImage>().spriteAssetName);
        Assert.True(notice.Find("item/icon").GetComponent<XImage>().visible);
        // With an item code the static icon shows and the animated sequence stays hidden.
        Assert.False(notice.Find("item/imageSequence").GetComponent<XImageSequence>().visible);

        // At 0.75 seconds the notice has risen to between y 90 and 100.
        EngineLoop.RunUntil(() => Time.time - start >= 0.75f);
        Assert.InRange(notice.localPosition.y, 90f, 100f);
        EngineLoop.RunUntil(() => Time.time - start >= 1.9f);
        Assert.True(notice.GetComponent<CanvasGroup>().alpha > 0f);
        Assert.NotEqual(-999f, notice.localPosition.y);
        // The notice is still visible and in place at 1.9 seconds. By 2.05 seconds it is parked at
        // -999 and onCloseFunLua has fired once.
        EngineLoop.RunUntil(() => Time.time - start >= 2.05f);
        Assert.Equal(new Vector3(-999, -999, 0), notice.localPosition);
        Assert.Equal(1, closed);
    }

    // ---- U5 tweens and timed visuals, image from file ----

    [Fact]
    public void U5_ImagesFromFileShowOnlyOnceLoadedAndScaleTweenRunsToItsEnd()
    {
        RectTransform canvas = Ui.Canvas();
        Application.persistentDataPath = Run.TempFolder();
        System.IO.Directory.CreateDirectory(Application.persistentDataPath);
        Texture2D picture = new Texture2D(4, 2);
        System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.persistentDataPath, "a.png"), picture.EncodeToPNG());
        RectTransform photo = Ui.Child(canvas, "Photo", new Vector2(100, 50));
        photo.gameObject.SetActive(false);
        XImageFile image = photo.gameObject.AddComponent<XImageFile>();
        // With async off, LoadPersistentPath loads at once, so the image is visible right after
        // the call.
        image.async = false;
        XScaleTween tween = photo.gameObject.AddComponent<XScaleTween>();
        // The tween plays when the object activates: one step in, scale x is near 0.8, and it
        // reaches exactly 1 by 1.1 seconds.
        tween.playAutomatically = true;
        photo.gameObject.SetActive(true);
        EngineLoop.Step();
        // Before any file is loaded the image stays hidden.
        Assert.False(image.visible);
        Assert.InRange(photo.localScale.x, 0.78f, 0.82f);

        // The name is taken relative to the persistent data path, and the sprite covers the whole
        // 4×2 texture.
        image.LoadPersistentPath("a.png");
        Assert.True(image.visible);
        Assert.Equal(new Rect(0, 0, 4, 2), image.sprite.rect);

        Image plain = Ui.Child(canvas, "Plain", new Vector2(100, 50), typeof(Image)).GetComponent<Image>();
        // XLoadExImage loads from a full path and sets the sprite on a plain Image some frames
        // later, so the test waits for it.
        XLoadExImage loader = plain.gameObject.AddComponent<XLoadExImage>();
        loader.loadImage = plain;
        loader.StartLoadImage(System.IO.Path.Combine(Application.persistentDataPath, "a.png"));
        Assert.True(EngineLoop.RunUntil(() => plain.sprite != null));
        Assert.Equal(new Rect(0, 0, 4, 2), plain.sprite.rect);

        // A node of a group with the suffix "en" shows "btn_en.png" for its name "btn", loaded by name from the data folder.
        Application.dataPath = Application.persistentDataPath;
        Run.WriteFiles(Application.dataPath, "ui/suffix.prefab", "group: UnityEngine.RectTransform, XGUI.XImageGroup\n"
            + "btn: UnityEngine.RectTransform, XGUI.XImage, XGUI.XImageNode\ngroup#m_NameSuffix = en\n"
            + "btn#imageGroup = @group\nbtn#imageName = btn\n");
        System.IO.File.WriteAllBytes(System.IO.Path.Combine(Application.dataPath, "btn_en.png"),
            Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAYAAAADCAYAAACwAX77AAAAEklEQVR4nGP4z8DwHxtmIFkCAEFQI923r+TwAAAAAElFTkSuQmCC"));
        AssetManagement.AssetInternalLoader view = AssetManagement.AssetUtility.LoadAsset<GameObject>("ui/suffix.prefab");
        view.Update();
        XImage button = view.Instantiate<GameObject>(canvas).transform.Find("btn").GetComponent<XImage>();
        // The asset name is formed at once from imageName, "_" and the group's suffix. The sprite
        // arrives later and is named after the file.
        Assert.Equal("btn_en.png", button.spriteAssetName);
        Assert.True(EngineLoop.RunUntil(() => button.sprite != null));
        Assert.Equal("btn_en", button.sprite.name);
        Assert.Equal(new Rect(0, 0, 6, 3), button.sprite.rect);

        // At 0.5 seconds the tween is in progress, strictly between its start and end.
        EngineLoop.RunUntil(() => Time.time >= 0.5f);
        Assert.InRange(photo.localScale.x, 0.81f, 0.99f);
        EngineLoop.RunUntil(() => Time.time >= 1.1f);
        Assert.Equal(Vector3.one, photo.localScale);
    }

    // ---- U7 GUI root bootstrap, camera lookup, adaptation, guide overlay ----

    [Fact]
    public void U7_LuaBuildsTheGuiRootWithItsCameraAndLayersAndClaimsALayer()
    {
        // Initialize is called from the Lua main, so the GUI root is built during start-up.
        Run.Lua("game/main.lua", "return { main = function() CS.XGUIManager.Instance:Initialize() end }");
        XGUIManager gui = XGUIManager.Instance;
        EngineLoop.RunFrames(30);

        Assert.NotNull(gui.eventSystem);
        Assert.Same(gui.camera3d, XCamera.guiCamera);
        Assert.Equal(LayerMask.GetMask("UI", "UIModel"), gui.camera3d.cullingMask);
        // The root holds 25 layer canvases after start-up.
        Assert.Equal(25, gui.root3d.childCount);
        // The fifth layer, named temp with sorting order 4, renders in camera space through the
        // GUI camera.
        Canvas fifth = gui.root3d.GetChild(4).GetComponent<Canvas>();
        Assert.Equal("temp", fifth.name);
        Assert.Equal(4, fifth.sortingOrder);
        Assert.Equal(RenderMode.ScreenSpaceCamera, fifth.renderMode);
        Assert.Same(gui.camera3d, fifth.worldCamera);

        // LuaInitLayer(3, 'Main', 50) returns the layer canvas, which is kept in the Lua global
        // MAIN_LAYER. Clearunnecessary then removes the other layers, leaving it as the only
        // child.
        LuaEnvironment.Instance.LuaEnv.DoString("MAIN_LAYER = CS.XGUIManager.Instance:LuaInitLayer(3, 'Main', 50) CS.XGUIManager.Instance:Clearunnecessary()");
        EngineLoop.Step();
        Assert.Equal(1, gui.root3d.childCount);
        Canvas main = gui.root3d.GetChild(0).GetComponent<Canvas>();
        Assert.Equal("Main", main.name);
        Assert.Equal(50, main.sortingOrder);
        Assert.Same(main, Run.Global<Canvas>("MAIN_LAYER"));
    }

    // WeChat's system info as the platform answers it: a safe area inset on the left under a 24-pixel status bar is a
    // notch, and the UI is offset by the bar's height.
    [Fact]
    public void U7_TheWeChatScreenAdaptationReportsTheNotchAndOffsetsTheUiByTheStatusBar()
    {
        WeChatWASM.SystemInfo shipped = WeChatWASM.WX.systemInfo;
        WeChatWASM.WX.systemInfo = new WeChatWASM.SystemInfo
        {
            statusBarHeight = 24,
            safeArea = new WeChatWASM.SafeArea { left = 44, right = 1236, top = 0, width = 1192, height = 696 }
        };
        try
        {
            Run.Lua("game/main.lua", @"return { main = function()
                CS.WebGLSdkUtiltity.GetWebGLScreenAdapt(function(notch, bar) ADAPT = tostring(notch) .. ' ' .. bar end)
            end }");

            // The callback receives true and 24, and both of UIAdpat's offsets move by 24 along x.
            Assert.Equal("true 24", Run.Global<string>("ADAPT"));
            Assert.Equal(new Vector2(24, 0), UIAdpat.offsetMin);
            Assert.Equal(new Vector2(24, 0), UIAdpat.offsetMax);
        }
        finally
        {
            // The original system info is put back even when an assertion fails, so later tests
            // see it unchanged.
            WeChatWASM.WX.systemInfo = shipped;
        }
    }

    [Fact]
    public void U7_GuideOverlayPassesAClickToTheNearestButtonBeneathUnlessItIsBlocked()
    {
        RectTransform canvas = Ui.Canvas();
        XButton lower = Ui.Child(canvas, "Lower", new Vector2(200, 100), typeof(Image), typeof(XButton)).GetComponent<XButton>();
        XButton upper = Ui.Child(canvas, "Upper", new Vector2(200, 100), typeof(Image), typeof(XButton)).GetComponent<XButton>();
        // The full-screen overlay is created last, so it lies above both buttons, and Upper lies
        // above Lower.
        XGuidePass overlay = Ui.Child(canvas, "Guide", new Vector2(1280, 720), typeof(Image), typeof(XGuidePass)).GetComponent<XGuidePass>();
        int lowerClicks = 0;
        int upperClicks = 0;
        lower.onClick.AddListener(() => lowerClicks++);
        upper.onClick.AddListener(() => upperClicks++);
        EngineLoop.Step();

        // A click on the overlay passes to the nearest button beneath it, Upper, and to no other.
        Ui.Click(new Vector2(640, 360), new Vector2(640, 360));
        Assert.Equal(1, upperClicks);
        Assert.Equal(0, lowerClicks);

        // Once Upper's instance id is blocked, the same click skips it and reaches Lower.
        overlay.SetBlockInstanceID(upper.gameObject.GetInstanceID());
        Ui.Click(new Vector2(640, 360), new Vector2(640, 360));
        Assert.Equal(1, upperClicks);
        Assert.Equal(1, lowerClicks);
        // A click away from both buttons reaches neither.
        Ui.Click(new Vector2(100, 100), new Vector2(100, 100));
        Assert.Equal(1, lowerClicks);

        // A press released off a smaller overlay is no click; the next press passes to what lies under it.
        RectTransform panel = Ui.Child(canvas, "Panel", new Vector2(600, 200));
        RectTransform left = Ui.Child(panel, "Left", new Vector2(200, 100), typeof(Image), typeof(XButton));
        left.anchoredPosition = new Vector2(-150, 0);
        RectTransform right = Ui.Child(panel, "Right", new Vector2(200, 100), typeof(Image), typeof(XButton));
        right.anchoredPosition = new Vector2(150, 0);
        Ui.Child(panel, "Guide", new Vector2(600, 200), typeof(Image), typeof(XGuidePass));
        // The first overlay is turned off, so only the panel's overlay is under test.
        overlay.gameObject.SetActive(false);
        int leftClicks = 0;
        int rightClicks = 0;
        left.GetComponent<XButton>().onClick.AddListener(() => leftClicks++);
        right.GetComponent<XButton>().onClick.AddListener(() => rightClicks++);
        EngineLoop.Step();
        // Pressed on Left at (490, 360) and released far outside the 600×200 panel, this is no
        // click. The next press, on Right at (790, 360), passes through to it.
        Ui.Click(new Vector2(490, 360), new Vector2(640, 650));
        Ui.Click(new Vector2(790, 360), new Vector2(790, 360));
        Assert.Equal(0, leftClicks);
        Assert.Equal(1, rightClicks);
    }

    // ---- U10 in-game profiler panel ----

    [Fact]
    public void U10_FiveTapsOpenTheProfilerWhoseTabsSwitchPagesAndWhoseLoggerListsTheLog()
    {
        Ui.Canvas();
        // The data path points at the repository's 001_XGUI folder, so the profiler's panels load
        // from there.
        Application.dataPath = System.IO.Path.Combine(Run.RepoRoot, "001_XGUI");
        // Escape opens nothing while the profiler is off, and turning it on again logs again.
        XProfiler.ActivedProfiler(false);
        Input.SetKey(KeyCode.Escape, true);
        EngineLoop.Step();
        Input.SetKey(KeyCode.Escape, false);
        Assert.Null(GameObject.Find("XProfiler(Clone)"));
        XProfiler.ActivedProfiler(true);
        EngineLoop.Step();
        Debug.Log("profiler line");
        Debug.LogWarning(new string('w', 5000));
        // A 5000-character warning is stored cut down to 1999 characters.
        Assert.Equal(1999, XProfilerLoggerPage.s_RecordLogs[XProfilerLoggerPage.s_RecordLogs.Count - 1].p_Message.Length);

        // Four taps at (80, 640) leave the panel closed; it opens a few frames after the fifth.
        for (int i = 0; i < 5; i++)
        {
            Assert.Null(GameObject.Find("XProfiler(Clone)"));
            Ui.Click(new Vector2(80, 640), new Vector2(80, 640));
        }
        EngineLoop.RunFrames(3);
        Transform panel = GameObject.Find("XProfiler(Clone)").transform;
        Transform tabs = panel.Find("Canvas/Root/ListView");
        XViewport pages = panel.Find("Canvas/Root/Viewport").GetComponent<XViewport>();
        XListView tabList = tabs.GetComponent<XListView>();
        // The tab list has eight rows, and the third row's label is checked.
        Assert.Equal(8, tabList.listItems.Count);
        Assert.Equal("日志", tabList.GetItemRenderer(2).transform.Find("Text").GetComponent<Text>().text);
        // The panel opens on DeviceInfo, and the other pages are inactive.
        Assert.Equal("DeviceInfo", pages.activeView);
        Assert.True(pages.transform.Find("DeviceInfo").gameObject.activeSelf);
        Assert.False(pages.transform.Find("LoggerPage").gameObject.activeSelf);

        // A click at (100, 515) hits the third tab. It switches to LoggerPage, hides DeviceInfo
        // and deselects the first tab.
        Ui.Click(new Vector2(100, 515), new Vector2(100, 515));
        EngineLoop.RunFrames(3);
        Assert.Equal("LoggerPage", pages.activeView);
        Assert.False(pages.transform.Find("DeviceInfo").gameObject.activeSelf);
        Assert.False(tabList.GetItemRenderer(0).gameObject.GetComponent<XButton>().isSelected);
        XListView logs = pages.transform.Find("LoggerPage/Horizontal Layout/ListView").GetComponent<XListView>();
        List<string> rows = new List<string>();
        foreach (XListView.ListItemRenderer row in logs.listItems.Values)
        {
            rows.Add(row.transform.Find("Text").GetComponent<Text>().text);
        }
        // Each log row is wrapped in a colour tag, and a plain Debug.Log line is white.
        Assert.Contains("<color=#FFFFFF>profiler line</color>", rows);
    }

    /// <summary>
    /// Joins the name, count and bytes cells of one profiler row with " | ", the format the network
    /// assertions compare against.
    /// </summary>
    private static string Row(Transform row)
    {
        List<string> cells = new List<string>();
        foreach (string cell in new[] { "Text_name", "Text_num", "Text_bytes" })
        {
            cells.Add(row.Find("Horizontal Layout/" + cell).GetComponent<Text>().text);
        }
        return string.Join(" | ", cells);
    }

    [Fact]
    public void U10_TheNetworkTabListsTheRpcsAndPushesWithTheirSizesAndTheDownloadOverlayListsTheDownloads()
    {
        using (GameServer.StandInServer server = new GameServer.StandInServer())
        {
            // On connect, Lua sends one echo RPC with the string hello and stores the reply in
            // REPLY. Any pushed message is read as a size, a short and a string and stored in
            // PUSH.
            Run.Lua("game/main.lua", @"return { main = function()
                local nm, ls = CS.Network.NetworkManager.Instance, CS.Network.LuaSerialization
                nm.onConnectEvent = function() ls.WriteString('hello') ls.Send('IPlayer', 'echo') end
                nm.onMessageInvoke = function() REPLY = ls.ReadString() end
                nm.onMessage = function() PUSH = ls.ReadSize() .. ' ' .. ls.ReadShort() .. ' ' .. ls.ReadString() end
                CS.XProfiler.ActivedProfiler(true)
            end }");
            // The profiler's static tallies are cleared, so the counts start at zero for this
            // test.
            Network.NetworkProfiler.allInvokeInfo.Clear();
            Network.NetworkProfiler.allCallInfo.Clear();
            // An event system is made by hand, since this test builds no canvas with Ui.Canvas.
            new GameObject("EventSystem", typeof(StandaloneInputModule));
            // Escape, held for two frames, opens the panel now that the Lua main has turned the
            // profiler on.
            Input.SetKey(KeyCode.Escape, true);
            EngineLoop.RunFrames(2);
            Input.SetKey(KeyCode.Escape, false);
            // The fourth tab, Network: its page turns the network profiler on.
            Ui.Click(new Vector2(100, 465), new Vector2(100, 465));
            EngineLoop.RunFrames(2);
            Assert.True(Network.NetworkProfiler.Enabled);

            // The connection is made only after the Network page has enabled the profiler, so the
            // echo is recorded.
            LuaEnvironment.Instance.LuaEnv.DoString("CS.Network.NetworkManager.Instance:ConnectLogin('127.0.0.1', " + server.Port + ")");
            Assert.True(EngineLoop.RunUntil(() => Run.Global<string>("REPLY") == "hello"));
            // The pushed payload is expected to read back as "42 0 evt", and 42 then names its row
            // in the received list.
            server.Push(new byte[] { 42, 0, 0, 3, (byte)'e', (byte)'v', (byte)'t' });
            Assert.True(EngineLoop.RunUntil(() => Run.Global<string>("PUSH") == "42 0 evt"));
            // Sorting by count refreshes the lists.
            Ui.Click(new Vector2(430, 605), new Vector2(430, 605));
            EngineLoop.RunFrames(2);

            Transform page = GameObject.Find("XProfiler(Clone)").transform.Find("Canvas/Root/Viewport/NetworkPage");
            // The server's record of the echo request gives the size of the frame that was sent,
            // which the row must show.
            GameServer.StandInRequest echo = Array.Find(server.Requests, r => r.operation == "echo");
            XListView sent = page.Find("Horizontal Layout/ListView").GetComponent<XListView>();
            List<string> rows = new List<string>();
            foreach (XListView.ListItemRenderer row in sent.listItems.Values)
            {
                rows.Add(Row(row.transform));
            }
            // The reply: its header (11 bytes), the echoed arguments (6) and the frame around it (6).
            Assert.Contains("IPlayer.echo | 1 | " + XUtility.FormatBytes(echo.frame.Length) + " / 23 B", rows);
            XListView received = page.Find("Horizontal Layout/ListView_call").GetComponent<XListView>();
            Assert.Single(received.listItems);
            Assert.StartsWith("42 | 1 | ", Row(received.GetItemRenderer(0).transform));
            Assert.Equal("Total Sender/Receiver：" + XUtility.FormatBytes(Network.NetworkProfiler.totalSenderBytes) + " / "
                + XUtility.FormatBytes(Network.NetworkProfiler.totalReceiverBytes), page.Find("TotalText").GetComponent<Text>().text);
            // Total sent bytes include at least the echo frame.
            Assert.True(Network.NetworkProfiler.totalSenderBytes >= echo.frame.Length);
            // The network profiler is turned off again at the end of this part.
            Network.NetworkProfiler.Enabled = false;

            // The download overlay opened with the panel: each second its button counts the downloads and their limit.
            EngineLoop.RunFrames(70);
            // Seventy frames give the overlay's once-a-second label time to refresh.
            Transform overlay = GameObject.Find("DownloadDetails(Clone)").transform;
            // The label starts with the active download count, 0, and MaxDownLoaderCount.
            Assert.StartsWith("0/" + AssetManagement.AssetDownloadManager.Instance.MaxDownLoaderCount + "  ",
                overlay.Find("Canvas/Root/Button/Label").GetComponent<Text>().text);

            // Its drag button shows the tabs; the Groups tab lists the background queue's groups with the file in progress.
            int port = Run.FreePort();
            AssetManagement.AssetDefine.RemoteDownloadUrl = "http://127.0.0.1:" + port + "/res/";
            // Each request waits 300 ms and returns 2000 characters, so both files stay in
            // progress long enough to read the rows, and each matches its declared size of 2000.
            using (Run.Serve(port, path => { System.Threading.Thread.Sleep(300); return new string('x', 2000); }))
            {
                // The first click opens the overlay's tabs, and the second, at (720, 575), picks
                // the Groups tab.
                Ui.Click(new Vector2(80, 40), new Vector2(80, 40));
                EngineLoop.RunFrames(2);
                Ui.Click(new Vector2(720, 575), new Vector2(720, 575));
                AssetManagement.BackgroundDownloadMultiQueue.Instance.AddFiles(new List<XAssetsFiles.FileStruct> {
                    new XAssetsFiles.FileStruct { path = "maps/a.bin", tag = 1, priority = 2, size = 2000 },
                    new XAssetsFiles.FileStruct { path = "voice/c.bin", tag = 2, priority = 1, size = 2000 } });
                AssetManagement.BackgroundDownloadMultiQueue.Instance.StartDownload();
                XListView groups = overlay.Find("Canvas/Root/List/Groups").GetComponent<XListView>();
                // group(i) returns null until the list and row i exist, so RunUntil can poll
                // before the rows are made. Once they exist it joins the name, size and
                // current-file cells.
                Func<int, string> group = i => groups.listItems == null || groups.GetItemRenderer(i) == null ? null : string.Join(" | ", Array.ConvertAll(new[] { "Text", "Textsize", "Textcurr" },
                    cell => groups.GetItemRenderer(i).transform.Find(cell).GetComponent<Text>().text));
                // Both files are under way; the one started last is the queue's current file.
                Assert.True(EngineLoop.RunUntil(() => group(1) == "分组:2 0/1 | 0 B / 1.95 KB | voice/c.bin"));
                // 2000 bytes show as 1.95 KB (2000 / 1024). Group 1 shows "--" as its current file
                // because the queue's current file is group 2's.
                Assert.Equal("分组:1 0/1 | 0 B / 1.95 KB | --", group(0));
                Assert.True(EngineLoop.RunUntil(() => group(0) == "分组:1 1/1 | 1.95 KB / 1.95 KB | --" && group(1) == "分组:2 1/1 | 1.95 KB / 1.95 KB | --"));
            }
        }
    }

    // ---- U6 model in a UI mask ----

    // The mask's image takes the shared mask material shipped in Resources (or keeps its own of the mask shader) and is
    // stencilled Equal on the mask's reference; the model beneath is stamped with the same reference.
    [Fact]
    public void U6_AModelInAUiMaskStencilsTheMaskImageThroughTheSharedMaskMaterial()
    {
        List<string> log = Run.CaptureLog();
        // One mask image is left without a material, and the other gets its own material of the
        // ModelStenil shader; each has a model child with stencilRef 2.
        Run.Lua("game/main.lua", @"return { main = function()
            local function mask(name, material)
                local go = CS.UnityEngine.GameObject(name, typeof(CS.UnityEngine.RectTransform))
                local image = go:AddComponent(typeof(CS.UnityEngine.UI.Image))
                if material then image.material = material end
                local model = CS.UnityEngine.GameObject('model', typeof(CS.UnityEngine.MeshRenderer))
                model:GetComponent(typeof(CS.UnityEngine.MeshRenderer)).material = CS.UnityEngine.Material(CS.UnityEngine.Shader.Find('X/Char'))
                model.transform:SetParent(go.transform)
                go:AddComponent(typeof(CS.XGUIModelStencil)).stencilRef = 2
            end
            mask('mask')
            mask('own mask', CS.UnityEngine.Material(CS.UnityEngine.Shader.Find('X_Shader/G_GUI/ModelStenil')))
        end }");

        // Both images end with that shader, stencil reference 2 compared Equal and render queue
        // 2450, and each model's material is stamped with reference 2 as well.
        foreach (string name in new[] { "mask", "own mask" })
        {
            Material image = GameObject.Find(name).GetComponent<Image>().material;
            Assert.Equal("X_Shader/G_GUI/ModelStenil", image.shader.name);
            Assert.Equal(2, image.GetInt("_Stencil"));
            Assert.Equal((int)UnityEngine.Rendering.CompareFunction.Equal, image.GetInt("_StencilComp"));
            Assert.Equal(2450, image.renderQueue);
            Assert.Equal(2, GameObject.Find(name).GetComponentInChildren<MeshRenderer>().material.GetInt("_Stencil"));
        }
        // The image without a material takes the shared ModelStencilMat. The one with its own
        // keeps it, and its name is empty because it was made in Lua without one.
        Assert.Equal("ModelStencilMat", GameObject.Find("mask").GetComponent<Image>().material.name);
        Assert.Equal("", GameObject.Find("own mask").GetComponent<Image>().material.name);
        // No log line may mention the mask shader's name.
        Assert.DoesNotContain(log, line => line.Contains("ModelStenil"));
    }

    // ---- U6 avatars on UI stages and nodes ----

    private static void AvatarAssets()
    {
        string data = Run.TempFolder();
        // Writes prefab text with two objects, ui_tpose and Bip001, and points both data paths
        // into the temp folder.
        Run.WriteFiles(data, "role/ui_tpose.prefab", "ui_tpose\nBip001\n");
        Application.dataPath = data;
        Application.persistentDataPath = System.IO.Path.Combine(data, "persistent");
    }

    [Fact]
    public void U6_ANodeAvatarPartTakesAPositionOffsetAndKeepsItsScale()
    {
        RectTransform canvas = Ui.Canvas();
        AvatarAssets();
        GameObject node = Ui.Child(canvas, "node", new Vector2(100, 100), typeof(XGUINodeAvatar)).gameObject;
        XGUINodeAvatar avatar = XGUINodeAvatar.Get(node);
        List<int> loaded = new List<int>();
        avatar.onPartLoadDone = partType => loaded.Add(partType);
        avatar.SetAvatarInfo(new XGUIAvatar.AvatarPartInfo { partType = 0, sklAssetName = "role/ui_tpose.prefab" });
        // Waits up to two seconds for part 0 to report that it has loaded.
        Assert.True(EngineLoop.RunUntil(() => loaded.Count > 0, 2f));

        // An offset of 0.5 sets all three axes of the part's local position to 0.5, while its
        // scale stays at 1.
        avatar.SetPartPositionOffset(0, 0.5f);
        Transform part = avatar.xAvatar.GetPart(0).transform;
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), part.localPosition);
        Assert.Equal(Vector3.one, part.localScale);
    }

    // A pure avatar back from the pool works for the stage that takes it: its loads report the new index, and with no
    // position set it stays where it stands under the new stage.
    [Fact]
    public void U6_APooledPureAvatarReportsItsNewIndexAndStaysPutOnItsNewStage()
    {
        EngineLoop.Reset();
        AvatarAssets();
        XGUIMultiAvatar first = XGUIMultiAvatar.Get();
        XGUIMultiAvatar second = XGUIMultiAvatar.Get();
        // second stands at x 100, so a move onto its stage position would show in the distance
        // check below.
        second.transform.position = new Vector3(100f, 0f, 0f);
        List<string> loads = new List<string>();
        second.onAvatarPartLoadDone = (index, partType) => loads.Add(index + " " + partType);
        XGUIPureAvatar pooled = first.GetPureAvatar(0);
        // Releasing first returns its pure avatar to the pool, so second's request for index 1
        // gets that same object.
        XGUIMultiAvatar.Release(first);

        XGUIPureAvatar pure = second.GetPureAvatar(1);
        Assert.Same(pooled, pure);
        Vector3 at = pure.transform.position;
        second.SetPureAvatarInfo(new XGUIAvatar.AvatarPartInfo { partType = 0, sklAssetName = "role/ui_tpose.prefab" }, 1);
        Assert.True(EngineLoop.RunUntil(() => loads.Count > 0, 2f));
        Assert.Equal("1 0", loads[0]);
        // With no position set, the avatar must stay within 0.001 of where it stood when second
        // took it.
        Assert.True(Vector3.Distance(at, pure.transform.position) < 1e-3f, "moved to " + pure.transform.position);
    }

    // ---- U6 camera pan ----

    [Fact]
    public void U6_ScrollToPositionPansTheCameraRootToTheTargetClampedToTheBounds()
    {
        EngineLoop.Reset();
        Transform root = new GameObject("camera root").transform;
        root.localPosition = new Vector3(5f, 0f, 0f);
        XCameraScroll scroll = new GameObject("scroll").AddComponent<XCameraScroll>();
        scroll.cameraRoot = root;
        scroll.camera = new GameObject("cam").AddComponent<Camera>();
        // Bounds are left, right, down, up, so x stays in -10..10 and z in -5..5. The target's
        // second component maps to z.
        scroll.dragBound = new Vector4(-10f, 10f, -5f, 5f);

        // The pan ends once the root is within 0.1 of the target, even on a short pan whose first steps are small.
        scroll.ScrollToPosition(new Vector2(8f, 0f));
        // From x 5 to 8 the root ends between 7.7 and 8, within the 0.1 stop distance even on this
        // short pan.
        EngineLoop.RunFrames(60);
        Assert.InRange(root.localPosition.x, 7.7f, 8f);
        // The target (30, -20) is clamped to the corner (10, -5).
        scroll.ScrollToPosition(new Vector2(30f, -20f));
        EngineLoop.RunFrames(60);
        Assert.InRange(root.localPosition.x, 9.7f, 10f);
        Assert.InRange(root.localPosition.z, -5f, -4.7f);
        // Moving back to (8, -5), the root ends between 8 and 8.1.
        scroll.ScrollToPosition(new Vector2(8f, -5f));
        EngineLoop.RunFrames(60);
        Assert.InRange(root.localPosition.x, 8f, 8.1f);
    }

    // Bounds are left, right, down, up: a drag past the right edge stops the root on that edge, not in a corner. A
    // camera-move listener tests boxes against the frustum of the camera where the drag has just moved it.
    [Fact]
    public void U6_DraggingTheCameraStopsOnTheEdgeItPassesAndListenersSeeTheMovedView()
    {
        RectTransform canvas = Ui.Canvas();
        XCameraScroll scroll = Ui.Child(canvas, "Pan", new Vector2(1280, 720), typeof(Image)).gameObject.AddComponent<XCameraScroll>();
        scroll.cameraRoot = new GameObject("camera root").transform;
        Camera cam = new GameObject("cam").AddComponent<Camera>();
        cam.transform.SetParent(scroll.cameraRoot, false);
        scroll.camera = cam;
        scroll.dragBound = new Vector4(-10f, 10f, -5f, 5f);
        Bounds box = new Bounds(new Vector3(9f, 0f, 5f), Vector3.one);
        List<bool> seen = new List<bool>();
        // The listener tests a box at (9, 0, 5) against the camera's planes each time the camera
        // moves.
        scroll.onCameraMove.AddListener(() => seen.Add(GeometryUtility.TestPlanesAABB(scroll.cameraPlane, box)));

        Ui.Press(new Vector2(640, 360));
        Ui.Move(new Vector2(700, 360));
        // A 60-pixel drag right moves the root to x 6 in this set-up.
        Assert.Equal(new Vector3(6f, 0f, 0f), scroll.cameraRoot.localPosition);
        // The listener fires once during the move and already sees the box inside the frustum, so
        // cameraPlane is up to date when it is raised.
        Assert.Equal(new[] { true }, seen);
        // The drag goes on to 150 pixels, which would reach x 15. After release and 30 frames the
        // root rests on the right edge at 10, with z still 0.
        Ui.Move(new Vector2(790, 360));
        Ui.Release(new Vector2(790, 360));
        EngineLoop.RunFrames(30);
        Assert.Equal(new Vector3(10f, 0f, 0f), scroll.cameraRoot.localPosition);
    }
}

// A screen-space canvas with an EventSystem, and clicks through the stand-in Input.
internal static class Ui
{
    /// <summary>
    /// With reset true the loop is reset first. Pass false to keep state set up earlier in the same
    /// test.
    /// </summary>
    public static RectTransform Canvas(bool reset = true)
    {
        if (reset)
        {
            EngineLoop.Reset();
        }
        // Each call makes a new EventSystem object alongside the canvas.
        new GameObject("EventSystem", typeof(StandaloneInputModule));
        GameObject canvas = new GameObject("Canvas", typeof(Canvas), typeof(GraphicRaycaster));
        return (RectTransform)canvas.transform;
    }

    /// <summary>
    /// The child keeps its local placement (SetParent with false), gets the given size and then the
    /// listed components in order.
    /// </summary>
    public static RectTransform Child(Transform parent, string name, Vector2 size, params Type[] components)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        RectTransform rect = (RectTransform)go.transform;
        rect.SetParent(parent, false);
        rect.sizeDelta = size;
        foreach (Type type in components)
        {
            go.AddComponent(type);
        }
        return rect;
    }

    // A vertical XListView over an XScrollRect: List > Viewport > Content > Item (the template), set up as a view
    // would hold it before its components wake.
    public static XListView VerticalList(Transform parent, Vector2 viewSize, Vector2 itemSize, float spacing, out XScrollRect scroll)
    {
        // The root stays inactive until the list's template and spacing are set. One step after
        // activation lets it lay out.
        RectTransform root = ScrollView(parent, viewSize, itemSize, out scroll, out RectTransform item);
        XListView list = root.gameObject.AddComponent<XListView>();
        list.template = item.gameObject;
        list.verticalSpacing = spacing;
        root.gameObject.SetActive(true);
        EngineLoop.Step();
        return list;
    }

    // An inactive List > Viewport > Content > Item with a vertical XScrollRect on the list.
    public static RectTransform ScrollView(Transform parent, Vector2 viewSize, Vector2 itemSize, out XScrollRect scroll, out RectTransform item)
    {
        // The root is turned inactive before any child or the scroll rect is added, so callers can
        // set fields before anything wakes.
        RectTransform root = Child(parent, "List", viewSize);
        root.gameObject.SetActive(false);
        RectTransform viewport = Child(root, "Viewport", viewSize, typeof(Image));
        RectTransform content = Child(viewport, "Content", viewSize);
        item = Child(content, "Item", itemSize, typeof(Image));
        // The scroll rect is vertical only; callers that scroll across set horizontal themselves.
        scroll = root.gameObject.AddComponent<XScrollRect>();
        scroll.viewport = viewport;
        scroll.content = content;
        scroll.horizontal = false;
        return root;
    }

    // Sets a serialized field, as a view would hold it.
    public static void SetField(object target, string name, object value)
    {
        // Walks up from the runtime type, checking only fields declared on each class, so a
        // private field of a base class is found. A name that matches nowhere throws
        // ArgumentException.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            System.Reflection.FieldInfo f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null)
            {
                f.SetValue(target, value);
                return;
            }
        }
        throw new ArgumentException(name);
    }

    /// <summary>
    /// Sorts the values ascending, so dictionary key order does not matter in assertions.
    /// </summary>
    public static int[] Sorted(IEnumerable<int> values)
    {
        List<int> list = new List<int>(values);
        list.Sort();
        return list.ToArray();
    }

    /// <summary>
    /// Press, Move and Release each set the mouse state and step one frame, so the input module
    /// sees every change in its own frame.
    /// </summary>
    public static void Press(Vector2 screen)
    {
        Input.mousePosition = screen;
        Input.SetMouseButton(0, true);
        EngineLoop.Step();
    }

    public static void Move(Vector2 screen)
    {
        Input.mousePosition = screen;
        EngineLoop.Step();
    }

    public static void Release(Vector2 screen)
    {
        Input.mousePosition = screen;
        Input.SetMouseButton(0, false);
        EngineLoop.Step();
    }

    public static void Click(Vector2 down, Vector2 up)
    {
        Press(down);
        // The move step is skipped when press and release points match, so a still click takes two
        // frames and a moved one three.
        if (up != down)
        {
            Move(up);
        }
        Release(up);
    }
}
