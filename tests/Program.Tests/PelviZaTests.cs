/*
 * Exercises the entity runtime, the effect manager and the avatar code from C# and from Lua. Each
 * test resets the simulated engine loop and clears the runtime's init flag by reflection, so
 * statics left by one test do not carry over. It then builds what it needs: a main camera, floor
 * boxes, an asset folder of view files, jump points. It steps frames with EngineLoop.Step,
 * RunFrames or RunUntil and asserts on positions, hide masks, pool contents and the strings its
 * handlers collect from the static events. Most tests that set a static delegate, cap or quality
 * level put it back at their end or in a finally block, because every test shares them. A static
 * constructor keeps each logged exception in s_Exceptions, so a test can check that none was
 * raised while frames ran.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using PelviZa;
using UnityEngine;
using Xunit;

// E1-E8: the entity runtime (PelviZa) as Lua and the player loop drive it.
public class PelviZaTests
{
    // GMEntityManager keeps the one runtime of the game in statics and builds it once; a test starts a fresh one.
    private static void FreshRuntime()
    {
        // Clearing the private static s_IsInit makes the next GMEntityManager.Initialize build the
        // runtime again. The field name must match exactly: otherwise GetField returns null and
        // the SetValue call throws a NullReferenceException.
        typeof(GMEntityManager).GetField("s_IsInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    /// <summary>
    /// Camera.main finds a camera by the MainCamera tag, so the tag is what lets the runtime and
    /// the HUD code find this one. The camera keeps the default rotation, so it looks along +z from
    /// its position.
    /// </summary>
    private static Camera MainCamera(Vector3 position)
    {
        GameObject go = new GameObject("MainCamera");
        go.tag = "MainCamera";
        go.transform.position = position;
        return go.AddComponent<Camera>();
    }

    // A fresh engine with a main camera at the origin looking along +z, and the entity runtime started.
    private static readonly List<string> s_Exceptions = new List<string>();

    /// <summary>
    /// Subscribed once, when the class is first used, and never removed. Only LogType.Exception
    /// messages are kept, with the stack trace after a newline. Start clears the list, so each test
    /// that checks it sees only its own exceptions.
    /// </summary>
    static PelviZaTests()
    {
        Application.logMessageReceived += (condition, stack, type) =>
        {
            if (type == LogType.Exception)
            {
                s_Exceptions.Add(condition + "\n" + stack);
            }
        };
    }

    /// <summary>
    /// Resets PelviZa's effect manager the same way FreshRuntime resets the entity manager. It also
    /// empties the static cacheEffectList, so PlayEffect cannot hand out a pooled effect left by an
    /// earlier test.
    /// </summary>
    private static void StartEffects()
    {
        typeof(PEffectManager).GetField("s_IsInit", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        PEffectManager.cacheEffectList.Clear();
        PEffectManager.Initialize();
    }

    /// <summary>
    /// Order matters here. The loop is reset before anything is created, the exception list and the
    /// init flag are cleared, and the camera exists before Initialize runs, as it also does in E1's
    /// Lua script.
    /// </summary>
    private static void Start()
    {
        EngineLoop.Reset();
        s_Exceptions.Clear();
        FreshRuntime();
        MainCamera(Vector3.zero);
        GMEntityManager.Initialize();
    }

    /// <summary>
    /// The position is set right after creation, so the first culling and zone passes see the
    /// entity where the test puts it. These tests use type 1 for the local player and type 2 for
    /// others.
    /// </summary>
    private static GMEntity Entity(int etype, float x, float y, float z)
    {
        GMEntity entity = GMEntityManager.CreateEntity(etype);
        entity.SetPosition(x, y, z);
        return entity;
    }

    [Fact]
    public void E1_LuaCreatesEntitiesThatShowOnceCulledInAndMoveThroughThePool()
    {
        // Start is not called here: the Lua script makes its own tagged camera and calls
        // Initialize itself, so only the loop and the init flag are reset first.
        EngineLoop.Reset();
        FreshRuntime();
        // The script's main stores its results in Lua globals (ID, TAG, PARENT, ANGLE, ENTITY and
        // EVENTS), and the assertions read them back with Run.Global. The visible handler appends
        // "id:tag:visible " to EVENTS for each call.
        Run.Lua("game/main.lua", @"return { main = function()
            local cam = CS.UnityEngine.GameObject('cam')
            cam.tag = 'MainCamera'
            cam:AddComponent(typeof(CS.UnityEngine.Camera))
            local M = CS.PelviZa.GMEntityManager
            M.Initialize()
            EVENTS = ''
            CS.PelviZa.GMEntity.onVisibleEvent = function(id, tag, v) EVENTS = EVENTS .. id .. ':' .. tag .. ':' .. v .. ' ' end
            local e = M.CreateEntity(2)
            e:SetPosition(0, 0, 10)
            ID = e.entityId
            TAG = e.gameObject.tag
            PARENT = e.transform.parent.name
            local x, y, z = e:GetTargetEulerAngles(5, 0, 10)
            ANGLE = y
            ENTITY = e
        end }");
        // Creating the entity fires one event at once, with tag 2 and visible 0, before any frame
        // has run.
        int id = Run.Global<int>("ID");
        Assert.Equal(id + ":2:0 ", Run.Global<string>("EVENTS"));
        // Two frames let the culling group see the entity, which stands 10 ahead of the camera.
        EngineLoop.RunFrames(2);

        // The culling group sees it in front of the camera: the Culling bit clears, then the uncapped type clears MaxCount.
        Assert.Equal(id + ":2:0 " + id + ":1:1 ", Run.Global<string>("EVENTS"));
        // The type 2 entity is tagged Player and, while alive, is parented under GMEntity_Actives.
        Assert.Equal("Player", Run.Global<string>("TAG"));
        Assert.Equal("GMEntity_Actives", Run.Global<string>("PARENT"));
        // The entity stands at (0, 0, 10) and the target (5, 0, 10) lies straight along +x, so the
        // yaw toward it is 90 degrees, checked to 3 decimals.
        Assert.Equal(90f, Run.Global<float>("ANGLE"), 3);
        GMEntity entity = Run.Global<GMEntity>("ENTITY");
        // The object Lua created is the one the manager returns for its id, and it is visible once
        // both hide bits have cleared.
        Assert.Same(entity, GMEntityManager.GetEntity(id));
        Assert.True(entity.IsVisible());

        // This script runs in the same Lua state as main, so ID and ENTITY are still defined.
        LuaEnvironment.Instance.LuaEnv.DoString(@"
            local M = CS.PelviZa.GMEntityManager
            DELETED = M.DeleteEntity(ID)
            AGAIN = M.DeleteEntity(ID)
            GONE = M.GetEntity(ID) == nil
            POOLED = ENTITY.transform.parent.name
            local c = M.CreateEntity(2)
            REUSED = c == ENTITY
            local id = c.entityId
            CACHED = M.CacheEntity(id)
            CACHE_PARENT = c.transform.parent.name
            REVIVED = M.CreateCacheEntity(3, id) == c and c.entityId == id and c.entityType == 3
            WAITING = M.IsWaitCreate(id)");
        // The first delete of an id returns true. The second returns false, and GetEntity gives
        // nil, because the id is gone.
        Assert.True(Run.Global<bool>("DELETED"));
        Assert.False(Run.Global<bool>("AGAIN"));
        Assert.True(Run.Global<bool>("GONE"));
        // A deleted entity is not destroyed: it moves under GMEntity_Pool, and the next
        // CreateEntity hands back that same object.
        Assert.Equal("GMEntity_Pool", Run.Global<string>("POOLED"));
        Assert.True(Run.Global<bool>("REUSED"));
        // CacheEntity moves the entity under GMEntity_Cache and keeps its id. CreateCacheEntity(3,
        // id) returns the same object with the same id and the new type 3, and IsWaitCreate then
        // reports the id as waiting.
        Assert.Equal("GMEntity_Cache", Run.Global<string>("CACHE_PARENT"));
        Assert.True(Run.Global<bool>("CACHED"));
        Assert.True(Run.Global<bool>("REVIVED"));
        Assert.True(Run.Global<bool>("WAITING"));
    }

    [Fact]
    public void E1_EachHideBitIsOneReasonAndTheEventFiresOnlyWhenTheMaskCrossesZero()
    {
        // The entity is built directly, without the manager, so only the mask logic and the static
        // event are involved.
        EngineLoop.Reset();
        List<string> events = new List<string>();
        GMEntity.onVisibleEvent = (id, tag, v) => events.Add(id + ":" + tag + ":" + v);
        GMEntity entity = new GMEntity();
        // SetBaseData(5, 1, ...) gives id 5 and type 1. The entity starts hidden with mask 3 and
        // fires one event, with tag 2 and visible 0.
        entity.SetBaseData(5, 1, new GameObject("e"));
        Assert.Equal(new[] { "5:2:0" }, events);
        Assert.Equal(3, entity.visibleTag);
        Assert.True(entity.IsPlayer());

        // Passing true clears that reason's bit. Culling is cleared, but MaxCount is still set, so
        // the mask stays non-zero and no event fires.
        entity.SetVisible(GMEntity.EntityVisibleTag.Culling, true);
        Assert.Single(events);
        Assert.True(entity.IsVisible(GMEntity.EntityVisibleTag.Culling));
        Assert.False(entity.IsVisible());

        // Clearing the last bit takes the mask to zero, which fires one event with the cleared tag
        // and visible 1.
        entity.SetVisible(GMEntity.EntityVisibleTag.MaxCount, true);
        Assert.Equal("5:1:1", events[1]);
        Assert.True(entity.IsVisible());

        // Two reasons at once: one event for both bits; clearing one of them stays silent.
        entity.SetVisible((int)(GMEntity.EntityVisibleTag.Distance | GMEntity.EntityVisibleTag.Fps), false);
        // Both bits are set by one call, so the entity turns hidden with one event whose tag is
        // the OR of the two bits.
        Assert.Equal("5:1536:0", events[2]);
        // Fps is cleared but Distance is still set, so the mask stays non-zero and no fourth event
        // fires.
        entity.SetVisible(GMEntity.EntityVisibleTag.Fps, true);
        Assert.Equal(3, events.Count);
        Assert.True(entity.IsVisible(GMEntity.EntityVisibleTag.Fps));
        Assert.False(entity.IsVisible(GMEntity.EntityVisibleTag.Distance));
        // onVisibleEvent is static. It is reset so that later tests do not add to this list.
        GMEntity.onVisibleEvent = null;
    }

    [Fact]
    public void E2_AreaQueriesZonesAndHotRadiusFollowWhereTheEntitiesStand()
    {
        Start();
        // localEntity is set by hand. The hot-radius and grid checks measure from it.
        GMEntity local = Entity(1, 0, 0, 0);
        GMEntityManager.localEntity = local;
        GMEntity a = Entity(2, 0, 0, 2);
        GMEntity b = Entity(2, 0, 0, 6);

        // A circle of radius 2 pushed 3 ahead of the origin holds a (1 from its centre), not b (3 away); the local player at
        // the origin is 3 away too.
        Assert.Equal(1, PelviZaAreaUtility.GetAreaCircleEntitys(0, 0, 0, 0, 2, 3, 0));
        // The found ids are left in the static entityIds list, and the centre of the circle in
        // targetPoint: (0, 0, 3), which is 3 ahead of the origin along +z.
        Assert.Equal(new List<int> { a.entityId }, PelviZaAreaUtility.entityIds);
        Assert.Equal(new Vector3(0, 0, 3), PelviZaAreaUtility.targetPoint);

        List<string> zone = new List<string>();
        List<string> events = new List<string>();
        // onZoneAreaEvent reports the entity id, enter or leave, the area name and the area type.
        GMEntity.onZoneAreaEvent = (id, enter, name, type) => events.Add(id + (enter ? " in " : " out ") + name + " " + type);
        // Area "a" has type 1 and holds a at (0, 0, 2) but not b at (0, 0, 6). Its callback gets
        // the enter flag, the entity id and the area name.
        GMEntityZoneComponet.AddArea("a", 1, 0, 0, 2, 4, 4, 4, 0, (enter, id, name) => zone.Add(id + (enter ? " in " : " out ") + name));
        // An entity is tested against the areas only once its zone check is switched on.
        a.Zone_SetAreaActived(true);
        b.Zone_SetAreaActived(true);
        // Zone checks report on later frames, not at once, so the loop runs until the first report
        // arrives.
        Assert.True(EngineLoop.RunUntil(() => zone.Count > 0));
        Assert.Equal(new[] { a.entityId + " in a" }, zone);
        // The static event repeats the same entry, with the area's type 1 appended.
        Assert.Equal(new[] { a.entityId + " in a 1" }, events);
        Assert.True(a.Zone_IsContainsName("a"));
        Assert.True(a.Zone_IsContainsType(1));
        // At x 5, a is outside the area; within five frames its leave is reported and the zone no
        // longer names "a".
        a.SetPosition(5, 0, 2);
        EngineLoop.RunFrames(5);
        Assert.Equal(new[] { a.entityId + " in a", a.entityId + " out a" }, zone);
        Assert.False(a.Zone_IsContainsName("a"));

        // Hot radius: within 5 of the local player enters group 0, reported on the next fifth frame; farther out leaves.
        int changes = 0;
        // The hot-radius component is the manager's shared instance, so this handler counts every
        // report it makes.
        GMEntityManager.entityHotRadiusComponet.onHotChange = () => changes++;
        a.SetPosition(0, 0, 3);
        // Group 0 gets radius 5. a at (0, 0, 3) is 3 from the local player at the origin, so it
        // enters.
        a.HotRadius_SetRadius(0, 5);
        EngineLoop.RunFrames(5);
        Assert.Equal(1, changes);
        GMEntityHotRadiusComponet.HotRadiusGroup group = GMEntityManager.entityHotRadiusComponet.groupMap[0];
        Assert.True(group.enterIds.ContainsKey(a.entityId));
        // At (0, 0, 9), a is 9 away, past 5. One step moves its id from enterIds to leaveIds,
        // while the change report and the clearing of leaveIds come within the next five frames.
        a.SetPosition(0, 0, 9);
        EngineLoop.Step();
        Assert.False(group.enterIds.ContainsKey(a.entityId));
        Assert.True(group.leaveIds.ContainsKey(a.entityId));
        EngineLoop.RunFrames(5);
        Assert.Equal(2, changes);
        Assert.Equal(0, group.leaveIds.Count);

        // An arena entity is checked against the arena zones while no entity is in the main zone list.
        a.Zone_SetAreaActived(false);
        b.Zone_SetAreaActived(false);
        // Both entities are off the main list, and only a is on the second list, at (0, 0, 2)
        // inside "a", so a new enter report follows.
        a.Zone_SetAreaActived2(true);
        a.SetPosition(0, 0, 2);
        // seen marks where this section's reports begin, so the earlier enter and leave entries
        // are skipped.
        int seen = zone.Count;
        EngineLoop.RunFrames(5);
        Assert.Equal(new[] { a.entityId + " in a" }, zone.GetRange(seen, zone.Count - seen));
        a.Zone_SetAreaActived2(false);
        GMEntity.onZoneAreaEvent = null;
    }

    [Fact]
    public void E2_TheVisibleCapOfATypeKeepsTheNearestAndTheGridReportsCellsAroundTheLocalPlayer()
    {
        Start();
        // Type 7 is capped at two visible entities. The finally block puts the cap back with -1,
        // so later tests are not capped.
        GMEntityDefine.SetEntityTypeVisibleNum(7, 2);
        try
        {
            // Created far first: as each comes into view the first two take the places, until the sorted pass (every 3 s)
            // gives them to the two nearest.
            GMEntity far = Entity(7, 0, 0, 30);
            GMEntity mid = Entity(7, 0, 0, 20);
            GMEntity near = Entity(7, 0, 0, 10);
            // After one step, far, the first one created, already shows, while near still has its
            // MaxCount bit set: the first to come into view take the two places.
            EngineLoop.Step();
            Assert.True(far.IsVisible());
            Assert.False(near.IsVisible(GMEntity.EntityVisibleTag.MaxCount));
            // 200 frames are enough to reach a sorted pass. After it, the two nearest (z 10 and
            // 20) show, and far at z 30 is hidden only by the cap, since its Culling bit is clear.
            EngineLoop.RunFrames(200);
            Assert.True(near.IsVisible());
            Assert.True(mid.IsVisible());
            Assert.False(far.IsVisible());
            Assert.True(far.IsVisible(GMEntity.EntityVisibleTag.Culling));
        }
        finally
        {
            GMEntityDefine.SetEntityTypeVisibleNum(7, -1);
        }

        // onChangeEvent gets the element id and whether the element is now inside the cells around
        // the local player.
        GMEntityNGridComponent grid = GMEntityManager.entityNGridComponet;
        List<string> changes = new List<string>();
        grid.onChangeEvent = (id, inside) => changes.Add(id + " " + inside);
        int element = grid.AddElement(45, 130);
        // With the local player at (500, 0, 500), the element is far away and no change is
        // reported.
        GMEntity local = Entity(1, 500, 0, 500);
        GMEntityManager.localEntity = local;
        EngineLoop.Step();
        Assert.Empty(changes);
        // At (60, 0, 150) the element comes within the player's cells, and one step reports it
        // with True.
        local.SetPosition(60, 0, 150);
        EngineLoop.Step();
        Assert.Equal(new[] { element + " True" }, changes);
        // At (110, 0, 150) the element drops out, and the next step reports False.
        local.SetPosition(110, 0, 150);
        EngineLoop.Step();
        Assert.Equal(new[] { element + " True", element + " False" }, changes);
    }

    // A flat box of the given layer whose top is at height top.
    private static GameObject Ground(string layer, float top)
    {
        // The layer is looked up by name, so the Floor and WaterSurface layers must exist in the
        // project's layer list.
        GameObject go = new GameObject(layer);
        go.layer = LayerMask.NameToLayer(layer);
        // The box is 1 high, so centring it at top - 0.5 puts its top face at top.
        go.transform.position = new Vector3(0, top - 0.5f, 0);
        // 400 by 400 spans -200 to 200 on x and z. This covers every position the tests walk on,
        // and leaves x 500 off the floor, which the floor-height query test relies on.
        go.AddComponent<BoxCollider>().size = new Vector3(400, 1, 400);
        return go;
    }

    private static void Near(Vector3 expected, Vector3 actual)
    {
        // Whole vectors are compared within a distance of 0.001, since positions that went through
        // float math would fail an exact Equal.
        Assert.True(Vector3.Distance(expected, actual) < 1e-3f, "expected " + expected + ", was " + actual);
    }

    private static void Steps(int count, float deltaTime = 0.1f)
    {
        // Each step has a fixed frame time, 0.1 s unless another is given, so a move per frame is
        // speed x 0.1 and the expected positions can be worked out.
        for (int i = 0; i < count; i++)
        {
            EngineLoop.Step(deltaTime);
        }
    }

    [Fact]
    public void E3_EntitiesWalkAPathAndFollowTheServersPointsOnTheFloor()
    {
        Start();
        Ground("Floor", 1);
        List<string> moves = new List<string>();
        // onMoveEvent reports the entity id and a move type: 1 when a move starts, 0 when it ends.
        GMEntity.onMoveEvent = (id, type) => moves.Add(id + ":" + type);
        GMEntity walker = Entity(2, 0, 1, 0);
        walker.moveSpeed = 4;
        walker.movecallLevel = 1;

        // The first frame starts the move; then 4 a second, 0.4 a frame of 0.1 s, until the point is reached.
        walker.Move_PathPoint(2, 1, 0);
        // The first frame reports the start, and the entity does not move yet: the next frame is
        // the first to reach x 0.4.
        Steps(1);
        Assert.Equal(new[] { walker.entityId + ":1" }, moves);
        List<float> xs = new List<float>();
        for (int i = 0; i < 5; i++)
        {
            Steps(1);
            xs.Add((float)Math.Round(walker.transform.localPosition.x, 3));
        }
        // Speed 4 at 0.1 s a frame gives 0.4 a frame: 0.4, 0.8, 1.2, 1.6 and then 2.0, the target
        // x. y stays on the floor top at 1.
        Assert.Equal(new[] { 0.4f, 0.8f, 1.2f, 1.6f, 2f }, xs);
        Assert.Equal(1f, walker.transform.localPosition.y, 3);
        // One more frame notices the arrival: type 0 is reported, and moveing turns false.
        Steps(1);
        Assert.Equal(new[] { walker.entityId + ":1", walker.entityId + ":0" }, moves);
        Assert.False(walker.moveing);

        // Server points are (x, ground z, height): (4, 0, _) lies 4 away along +x; 15 or more away is a jump to the point.
        GMEntity remote = Entity(2, 0, 1, 0);
        remote.moveSpeed = 4;
        // In the server's (x, ground z, height) order the target is x 4 and z 0. The entity stays
        // on the floor at y 1, not at the height 7.
        remote.Move_SyncSrvPoint(4, 0, 7);
        // As with the path, the first frame only starts the move, so six frames give 5 x 0.4 = 2.
        Steps(6);
        Assert.Equal(2f, remote.transform.localPosition.x, 3);
        Assert.Equal(1f, remote.transform.localPosition.y, 3);
        // Six more frames reach x 4 exactly and end the move.
        Steps(6);
        Assert.Equal(new Vector3(4, 1, 0), remote.transform.localPosition);
        Assert.False(remote.moveing);
        // The point (4, 30) is 30 away along z, past the limit of 15, so the entity stands there
        // after two frames instead of walking.
        remote.Move_SyncSrvPoint(4, 30, 0);
        Steps(2);
        Assert.Equal(new Vector3(4, 1, 30), remote.transform.localPosition);
        GMEntity.onMoveEvent = null;
    }

    [Fact]
    public void E3_OnlyTheLocalPlayerTellsTheServerWhereItGoes()
    {
        Start();
        Ground("Floor", 1);
        List<string> errors = new List<string>();
        // Error logs are collected to count the single error raised when an entity other than the
        // local player tries to send its position.
        Application.LogCallback log = (condition, stack, type) =>
        {
            if (type == LogType.Error)
            {
                errors.Add(condition);
            }
        };
        Application.logMessageReceived += log;
        try
        {
            GMEntity local = Entity(1, 0, 1, 5);
            GMEntityManager.localEntity = local;
            GMEntity other = Entity(2, 0, 1, 6);
            // messageSendId counts the messages sent, so each send shows as a rise of one.
            int sent = Network.LuaSerialization.messageSendId;
            local.Move_SendPos2Server(1, 2, 3);
            other.Move_SendPos2Server(1, 2, 3);
            // Only the local player's call was sent; the other entity's call logged the one error.
            Assert.Equal(sent + 1, Network.LuaSerialization.messageSendId);
            Assert.Single(errors);

            // A joystick move sends when it starts, every interval while it runs, and on the stop with the direction.
            local.moveSpeed = 2;
            local.moveSendInterval = 0.25f;
            sent = Network.LuaSerialization.messageSendId;
            // Move_HV(0, 1) starts a joystick move along +z, and its first frame sends once.
            local.Move_HV(0, 1);
            Steps(1);
            Assert.Equal(sent + 1, Network.LuaSerialization.messageSendId);
            // Five more frames are 0.5 s, which at the 0.25 s interval make two more sends, three
            // in all.
            Steps(5);
            Assert.Equal(sent + 3, Network.LuaSerialization.messageSendId);
            // Six frames of 0.1 s at speed 2 moved the player 1.2 from z 5, so z is 6.2. Unlike
            // the path move, the joystick moves from the first frame.
            Assert.Equal(6 * 0.1f * 2 + 5, local.transform.localPosition.z, 3);
            // Move_HV(0, 0) stops the move. That frame sends twice more, taking the rise to five,
            // and logs no new error.
            local.Move_HV(0, 0);
            Steps(1);
            Assert.Equal(sent + 5, Network.LuaSerialization.messageSendId);
            Assert.False(local.moveing);
            Assert.Single(errors);
        }
        finally
        {
            Application.logMessageReceived -= log;
        }
    }

    [Fact]
    public void E3_TheLocalPlayerJustAboveTheWaterSwims()
    {
        Start();
        new GameObject("XScene").AddComponent<XScene>();
        Ground("Floor", 0);
        // The floor top is at 0 and the water surface at 10. The player starts at 10.3, just over
        // the water.
        Ground("WaterSurface", 10);
        List<string> states = new List<string>();
        // The handler gets the entity id, the new state and the last state.
        GMEntity.onEnvStateChangeEvent = (id, state, last) => states.Add(id + ":" + state + ":" + last);
        GMEntity local = Entity(1, 0, 10.3f, 0);
        GMEntityManager.localEntity = local;
        local.isCheck3D = true;
        local.isCheckWater = true;
        EngineLoop.Step();
        // The first step reports state 1 with last -1, since there was no earlier state, and
        // curEnvstate is SWIM.
        Assert.Equal(new[] { local.entityId + ":1:-1" }, states);
        Assert.Equal(GMEntity.StateType.SWIM, local.curEnvstate);

        // Well above the water with the fly check on: flying.
        local.isCheckFly = true;
        local.SetPosition(0, 20, 0);
        EngineLoop.Step();
        Assert.Equal(GMEntity.StateType.FLY, local.curEnvstate);
        // The change reports FLY as 3 and the previous state, SWIM, as 1.
        Assert.Equal(local.entityId + ":3:1", states[1]);
        GMEntity.onEnvStateChangeEvent = null;
    }

    // Jump and curve events are GMEntity's own two-argument delegate, which returns bool.
    private static List<string> JumpEvents()
    {
        // Jump, jump-state and curve-step events are collected as strings. State events carry
        // Time.unscaledTime rounded to 2 places, so tests can check when each state began.
        List<string> events = new List<string>();
        GMEntity.onJumpEvent = (id, type) =>
        {
            events.Add("jump " + type);
            return true;
        };
        GMEntity.onJumpStateChange = (id, state, extra) => events.Add("state " + state + " " + extra + " at " + Math.Round(Time.unscaledTime, 2));
        GMEntity.onCurveAnimaStepChange = (id, step) =>
        {
            events.Add("step " + step);
            return true;
        };
        return events;
    }

    /// <summary>
    /// This also clears onContactJumpTrigger, which the jump-point test sets directly, so no jump
    /// handler carries over into a later test.
    /// </summary>
    private static void ClearJumpEvents()
    {
        GMEntity.onJumpEvent = null;
        GMEntity.onJumpStateChange = null;
        GMEntity.onCurveAnimaStepChange = null;
        GMEntity.onContactJumpTrigger = null;
    }

    private static AnimationCurve Linear(float from, float to)
    {
        // The curve runs in a straight line from the value from at time 0 to the value to at time
        // 1.
        return AnimationCurve.Linear(0, from, 1, to);
    }

    // A jump point as the scene places it: its box, its settings, then woken up.
    private static AutoJumpPoint JumpPoint(int code, Vector3 start, Vector3 target, AutoJumpPoint.CurveType type)
    {
        // The object stays inactive while the box and the settings go on, so the component's
        // wake-up code on SetActive(true) already sees them.
        GameObject go = new GameObject("jump" + code);
        go.SetActive(false);
        go.transform.position = start;
        // A 2 x 4 x 2 box centred on start: the body that the local player walks into.
        go.AddComponent<BoxCollider>().size = new Vector3(2, 4, 2);
        AutoJumpPoint point = go.AddComponent<AutoJumpPoint>();
        point.configCode = code;
        point.isUseCurve = true;
        point.startPos = start;
        point.targetPos = target;
        point.curveType = type;
        go.SetActive(true);
        return point;
    }

    private static GMEntity.CurveJumpVo CurveJump(float totalTime)
    {
        // The jump lasts totalTime seconds and starts at animation step 1. Tests change
        // animStepTime, isSync, configId and currentTime as they need.
        return new GMEntity.CurveJumpVo
        {
            totalTime = totalTime,
            animStep = 1,
            animStepTime = new[] { 1f, 10f },
            shiftGlideTime = new[] { 0.2f, 0.2f },
            dropTime = new[] { 0.2f, 0.2f },
            attachTime = 0.2f
        };
    }

    [Fact]
    public void E4_APhysicsJumpRisesGlidesFallsAndLandsOnTheFloor()
    {
        Start();
        Ground("Floor", 1);
        List<string> events = JumpEvents();
        try
        {
            GMEntity jumper = Entity(2, 0, 1, 0);
            // Forward along +z at speed 2 and up at speed 3, with a weak up acceleration and a
            // strong drop acceleration; the glide and drop times are 0.5 s each.
            jumper.Move_Jump(new GMEntity.JumpVo
            {
                dir = new Vector3(0, 0, 1), speedH = 2, speedV = 3, upAcceleraV = -1, dropAcceleraV = -10,
                shiftGlideTime = 0.5f, dropTime = 0.5f, attachTime = 0.2f, startTime = 0.3f
            });
            // Move_Jump reports the jump start (type 1) and state 1 at time 0 at once, before any
            // frame runs.
            Assert.Equal(new[] { "jump 1", "state 1 -1 at 0" }, events);
            Assert.True(jumper.jumping);
            Assert.True(EngineLoop.RunUntil(() => !jumper.jumping));

            // Seven events: jump 1, states 1 to 4 in order, then jump 0 and state 0. States 2 and
            // 3 begin at 0.5 s and 1.0 s, 0.5 s apart, which matches the shiftGlideTime and
            // dropTime of 0.5.
            Assert.Equal(7, events.Count);
            Assert.StartsWith("state 2 -1 at 0.5", events[2]);
            Assert.StartsWith("state 3 -1 at 1.0", events[3]);
            Assert.StartsWith("state 4 0 at", events[4]);
            Assert.Equal("jump 0", events[5]);
            Assert.StartsWith("state 0 -1", events[6]);
            // The jump ends on the floor top at y 1, more than 3 forward along its dir of +z.
            Assert.Equal(1f, jumper.transform.localPosition.y, 3);
            Assert.True(jumper.transform.localPosition.z > 3);
            Assert.Equal(GMEntity.JumpState.None, jumper.CurrentJumpState);
        }
        finally
        {
            ClearJumpEvents();
        }
    }

    [Fact]
    public void E4_TheLocalPlayerTouchingAJumpPointFliesItsCurve()
    {
        Start();
        List<string> events = JumpEvents();
        try
        {
            // Jump point 7 runs from (0, 1, 0) to (10, 1, 0), and its forward curve goes linearly
            // from 0 to 1.
            AutoJumpPoint point = JumpPoint(7, new Vector3(0, 1, 0), new Vector3(10, 1, 0), AutoJumpPoint.CurveType.Normal);
            point.curveForward = Linear(0, 1);
            GMEntity local = Entity(1, 5, 1, 5);
            GMEntityManager.localEntity = local;
            // The local player is hooked to jump-point contacts. The handler logs the touch and
            // starts a 2 s curve jump on the entity that touched.
            local.InitJumpOnTriggerEnterEvent();
            GMEntity.onContactJumpTrigger = (id, code, useCurve) =>
            {
                events.Add("touch " + code + " " + useCurve);
                GMEntityManager.GetEntity(id).Move_CurveJump(CurveJump(2));
            };
            // At (5, 1, 5) the player is outside the box, so nothing is reported.
            EngineLoop.Step(0.1f);
            Assert.Empty(events);

            // Moved into the box, the player is reported on the next step: the touch with code 7
            // and the point's curve flag, then state 1 at 0.2 s (two steps of 0.1), then the jump
            // start.
            local.SetPosition(0.5f, 1, 0.5f);
            EngineLoop.Step(0.1f);
            Assert.Equal(new[] { "touch 7 True", "state 1 -1 at 0.2", "jump 1" }, events);
            // Ten steps of 0.1 s are 1 s, half of the 2 s flight. With the linear forward curve
            // the player is halfway to the target, at (5, 1, 0).
            Steps(10);
            Near(new Vector3(5, 1, 0), local.transform.localPosition);
            // With step times of 1 and 10, the animation has moved on to step 2 by the 1 s mark.
            Assert.Contains("step 2", events);
            // The jump ends at the jump point's target, with jump 0 as the last event and a state
            // 4 before it.
            Assert.True(EngineLoop.RunUntil(() => !local.jumping));
            Near(new Vector3(10, 1, 0), local.transform.localPosition);
            Assert.Equal("jump 0", events[events.Count - 1]);
            Assert.Contains(events, e => e.StartsWith("state 4 -1"));
        }
        finally
        {
            ClearJumpEvents();
        }
    }

    // A curve jump whose last step ends as the curve ends stays on that step and lands.
    [Fact]
    public void E4_ACurveJumpWhoseLastStepEndsWithTheCurveLands()
    {
        Start();
        List<string> events = JumpEvents();
        try
        {
            AutoJumpPoint point = JumpPoint(9, new Vector3(0, 1, 0), new Vector3(10, 1, 0), AutoJumpPoint.CurveType.Normal);
            point.curveForward = Linear(0, 1);
            GMEntity other = Entity(2, 0, 1, 0);
            // A synced jump on config 9 with step times of 1 and 2, so the last step ends when the
            // 2 s curve ends. The jump must land on step 2 and never go to a step 3.
            GMEntity.CurveJumpVo vo = CurveJump(2);
            vo.isSync = true;
            vo.configId = 9;
            vo.animStepTime = new[] { 1f, 2f };
            other.Move_CurveJump(vo);
            // The second argument caps how long RunUntil waits: the jump has 3 s to land.
            Assert.True(EngineLoop.RunUntil(() => !other.jumping, 3f));
            Near(new Vector3(10, 1, 0), other.transform.localPosition);
            Assert.Contains("step 2", events);
            Assert.DoesNotContain("step 3", events);
            // No exception was logged while the jump reached the end of its last step.
            Assert.Empty(s_Exceptions);
        }
        finally
        {
            ClearJumpEvents();
        }
    }

    [Fact]
    public void E4_MotionsFollowSportCurvesAndTweensOnTheFloorAndStopWhereTheyAre()
    {
        Start();
        Ground("Floor", 1);
        // SportLibrary.sl is static. The test makes its own instance and sets it back to null at
        // the end.
        SportLibrary.sl = ScriptableObject.CreateInstance<SportLibrary>();
        SportLibrary.SportCurveObject curve = SportLibrary.sl.AddCurve();
        // Forward runs linearly from 0 to 1 and up stays at 0, so the motion goes straight at a
        // constant speed.
        curve.sportCurve.curveFoward = Linear(0, 1);
        curve.sportCurve.curveUp = AnimationCurve.Linear(0, 0, 1, 0);
        GMEntity entity = Entity(2, 0, 1, 0);

        // A curve from the sport library to (4, _, 0) over 1 s, snapped to the floor.
        entity.Motion_CurvePosition(4, 0, 0, 1, curve.curveId);
        Steps(5);
        Near(new Vector3(2, 1, 0), entity.transform.localPosition);
        Assert.True(entity.isMotioning);
        // Six more steps pass the 1 s end, so the entity rests at x 4 and isMotioning clears.
        Steps(6);
        Near(new Vector3(4, 1, 0), entity.transform.localPosition);
        Assert.False(entity.isMotioning);

        // A tween keeps the entity in motion until it ends.
        entity.Motion_DoTweenPosition(4, 0, 4, 1, true, (int)DG.Tweening.Ease.Linear);
        Steps(5);
        Near(new Vector3(4, 1, 2), entity.transform.localPosition);
        Assert.True(entity.isMotioning);
        Steps(6);
        Near(new Vector3(4, 1, 4), entity.transform.localPosition);
        Assert.False(entity.isMotioning);

        // Stopped halfway, a curve motion leaves the entity where it is.
        entity.Motion_CurvePosition(8, 0, 4, 1, curve.curveId);
        Steps(5);
        entity.StopAllMotion();
        Vector3 stopped = entity.transform.localPosition;
        Near(new Vector3(6, 1, 4), stopped);
        Steps(10);
        Near(stopped, entity.transform.localPosition);
        Assert.False(entity.isMotioning);
        SportLibrary.sl = null;
    }

    [Fact]
    public void E4_CurveJumpsFlyTheirJumpPointsFrameAndAJumpJoinedLateFalls()
    {
        Start();
        List<string> events = JumpEvents();
        try
        {
            // 3D curves are drawn with +z from the start toward the target: here that is world +x from (0,1,0).
            AutoJumpPoint point = JumpPoint(8, new Vector3(0, 1, 0), new Vector3(10, 1, 0), AutoJumpPoint.CurveType.D3);
            // x stays 0, y eases from 0 back to 0 and so stays 0, and z goes linearly from 0 to 10
            // in the curve's frame. At t 0.5, CurveMove therefore gives 5 along world +x from (0,
            // 1, 0), that is (5, 1, 0).
            point.curve3DPosX = Linear(0, 0);
            point.curve3DPosY = AnimationCurve.EaseInOut(0, 0, 1, 0);
            point.curve3DPosZ = Linear(0, 10);
            Near(new Vector3(5, 1, 0), point.CurveMove(0.5f));

            // Another player's synced jump, joined 1.9 s into a 2 s flight: past its glide and drop times it falls, and
            // lands as the curve ends.
            GMEntity other = Entity(2, 0, 1, 0);
            GMEntity.CurveJumpVo vo = CurveJump(2);
            vo.isSync = true;
            vo.configId = 8;
            // The flight is joined at 1.9 s of 2 s, past the glide and the drop. Move_CurveJump
            // therefore reports state 3 at once, at time 0, with no jump-start event.
            vo.currentTime = 1.9f;
            // A single 10 s step, so no step change is reported before the jump lands.
            vo.animStepTime = new[] { 10f };
            other.Move_CurveJump(vo);
            Assert.Equal(new[] { "state 3 -1 at 0" }, events);
            // Two steps of 0.1 s bring the flight to 2.0 s: state 4 is reported at 0.2, and the
            // entity is at the target (10, 1, 0).
            Steps(2);
            Assert.Equal(new[] { "state 3 -1 at 0", "state 4 -1 at 0.2" }, events);
            Near(new Vector3(10, 1, 0), other.transform.localPosition);
        }
        finally
        {
            ClearJumpEvents();
        }
    }

    // A data folder holding the given asset files (name -> view text), as the asset manager reads them outside bundle mode.
    private static void Assets(params string[] namesAndViews)
    {
        // Each call writes its files to a folder from Run.TempFolder and points dataPath there;
        // persistentDataPath goes to a subfolder of it.
        string data = Run.TempFolder();
        Run.WriteFiles(data, namesAndViews);
        Application.dataPath = data;
        Application.persistentDataPath = Path.Combine(data, "persistent");
    }

    /// <summary>
    /// A skeleton view: the root with its animator and capsule, child paths one per line, Bip001
    /// Head under the neck holding talk_ui, and a skinned mesh child skin_body.
    /// </summary>
    private const string Skeleton = @"a_tpose: UnityEngine.Animator, UnityEngine.CapsuleCollider
Bip001
Bip001/Bip001 Neck
Bip001/Bip001 Neck/Bip001 Head
Bip001/Bip001 Neck/Bip001 Head/talk_ui
Bip001/Bip001 L UpperArm
Bip001/Bip001 R UpperArm
skin_body: UnityEngine.SkinnedMeshRenderer
";

    [Fact]
    public void E6_AVisibleEntityGetsItsSkinAndItsBodyPartsLoad()
    {
        Start();
        Assets("role/a_tpose.prefab", Skeleton, "role/a_body.prefab", "a_body\nmesh: UnityEngine.SkinnedMeshRenderer\n");
        List<string> events = new List<string>();
        // onCreateEvent fires when an entity's skin is made; onPartChangeEvent reports the part,
        // whether it is attached, and the main flag.
        GMEntity.onCreateEvent = id => events.Add("create " + id);
        GMEntity.onPartChangeEvent = (id, part, attached, main) => events.Add("part " + id + " " + part + " " + attached + " " + main);
        try
        {
            // An entity 10 ahead of the camera comes into view, which makes its skin. Until then
            // no event has fired.
            GMEntity entity = Entity(2, 0, 0, 10);
            Assert.True(EngineLoop.RunUntil(() => events.Count > 0));
            Assert.Equal("create " + entity.entityId, events[0]);
            Assert.True(entity.skinInitialized);
            Assert.NotNull(entity.transform.Find("skins/MainAvatar"));
            Assert.Same(entity.mainAvatar, entity.transform.Find("skins/MainAvatar").GetComponent<PelviZa.XAvatar>());

            // Part 0 loads from the skeleton a_tpose with the body mesh a_body, and is reported
            // attached and main.
            entity.Skin_SetAvatarPart(0, "role/a_tpose.prefab", "role/a_body.prefab", null, null, null, null, null, 255, null);
            Assert.True(EngineLoop.RunUntil(() => events.Count > 1));
            Assert.Equal("part " + entity.entityId + " 0 True True", events[1]);
            PelviZa.XAvatarPart body = entity.mainAvatar.GetPart(0);
            // The skeleton's clone becomes the part's transform, under the avatar, and its bones
            // are found by name.
            Assert.Equal("a_tpose(Clone)", body.transform.name);
            Assert.Same(entity.mainAvatar.transform, body.transform.parent);
            Assert.NotNull(body.GetBone("Bip001 Head"));
            Assert.Same(body.transform, entity.Utility_GetPartByType(0, true).transform);

            // Changed to another skeleton and back, the first comes back from the avatar pool and shows.
            Transform first = body.transform;
            // b_tpose is written to the asset folder before the swap, so the load can find it.
            Assets("role/b_tpose.prefab", "b_tpose\nBip001\n");
            entity.Skin_SetAvatarPart(0, "role/b_tpose.prefab", null, null, null, null, null, null, 255, null);
            // The loop runs until the part's transform is the b_tpose clone. The a_tpose clone is
            // then inactive: kept, not destroyed.
            Assert.True(EngineLoop.RunUntil(() => body.transform != null && body.transform.name == "b_tpose(Clone)"));
            Assert.False(first.gameObject.activeSelf);
            // Back to a_tpose: the very same Transform returns and is active again, so it was not
            // loaded a second time.
            entity.Skin_SetAvatarPart(0, "role/a_tpose.prefab", null, null, null, null, null, null, 255, null);
            Assert.True(EngineLoop.RunUntil(() => body.transform == first));
            Assert.True(first.gameObject.activeInHierarchy);
        }
        finally
        {
            GMEntity.onCreateEvent = null;
            GMEntity.onPartChangeEvent = null;
        }
    }

    /// <summary>
    /// A mount skeleton whose child zuoqidian1 is the bone the rider sits on.
    /// </summary>
    private const string Mount = "m_tpose: UnityEngine.Animator\nzuoqidian1\n";

    // An entity in view of the camera with its skin made, its body (part 0) and mount (part 3) loaded with their
    // animator controllers.
    private static GMEntity RiderWithMount(List<string> events)
    {
        // The folder holds both skeletons, a base controller, three override controllers over it,
        // and the single clip file m_a_atk.anim that playing "atk" loads.
        Assets("role/a_tpose.prefab", Skeleton, "role/m_tpose.prefab", Mount,
            "role/a_base.controller", "base_stand 1\natk 2\nAttack 1\n", "role/a.overrideController", "@role/a_base.controller\nbase_stand = m_a_base_stand 1\n",
            "a_ex.overrideController", "@role/a_base.controller\nAttack = Attack_zuijiu\n",
            "role/m.overrideController", "base_stand = m_m_base_stand\n",
            "m_a_atk.anim", "clip");
        GMEntity.onCreateEvent = id => events.Add("create " + id);
        GMEntity.onPartChangeEvent = (id, part, attached, main) => events.Add("part " + part + " " + attached);
        GMEntity entity = Entity(2, 0, 0, 10);
        // Parts can only be set once the skin has made mainAvatar.
        Assert.True(EngineLoop.RunUntil(() => entity.mainAvatar != null));
        entity.Skin_SetAvatarPart(0, "role/a_tpose.prefab", null, null, null, null, null, null, 255, null);
        entity.Skin_SetAvatarPart(3, "role/m_tpose.prefab", null, null, null, null, null, null, 255, null);
        entity.Anim_SetAnimationController("role/a.overrideController", 0);
        entity.Anim_SetAnimationController("role/m.overrideController", 3);
        // The loop runs until body (part 0) and mount (part 3) are both attached, so their
        // animators exist when the entity is returned.
        Assert.True(EngineLoop.RunUntil(() => events.Contains("part 0 True") && events.Contains("part 3 True")));
        return entity;
    }

    [Fact]
    public void E5_PartAnimatorsTakeParametersByTagAndLoadMissingClipsAndSendClipEvents()
    {
        Start();
        List<string> events = new List<string>();
        List<string> clipEvents = new List<string>();
        GMEntity.onAnimationClipEvent = (id, part, arg) => clipEvents.Add(id + " " + part + " " + arg);
        try
        {
            GMEntity bare = Entity(2, 0, 0, -10);
            int hash = Animator.StringToHash("speedLevel");
            // With no part loaded, Anim_GetInteger gives 99 rather than an animator's value.
            Assert.Equal(99, bare.Anim_GetInteger(hash, 1));

            GMEntity entity = RiderWithMount(events);
            Animator body = entity.Anim_GetAnimator(0);
            Animator mount = entity.Anim_GetAnimator(3);
            Assert.NotNull(body);
            Assert.NotNull(mount);

            // Tag 2 is the mount's bit (XAvatar.typeToTag): only its animator takes the value.
            entity.Anim_SetInteger(hash, 7, 2);
            Assert.Equal(7, mount.GetInteger(hash));
            Assert.Equal(0, body.GetInteger(hash));
            Assert.Equal(7, entity.Anim_GetInteger(hash, 2));

            // "atk" has no clip of this model yet: playing it loads "<prefix of base_stand>atk.anim" into the override.
            Assert.Equal("m_a_", entity.Anim_GetAnimatorNameType(body));
            Assert.False(entity.Anim_IsAnimationClipExist(0, "atk"));
            // The clip loads in the background, so the loop waits until it shows up in the body's
            // override.
            entity.Anim_PlayAnim("atk", 1);
            Assert.True(EngineLoop.RunUntil(() => entity.Anim_IsAnimationClipExist(0, "atk")));
            Assert.Equal("m_a_atk", entity.Anim_GetAnimationClip(0, "atk").name);

            // The extra controller "a_ex", over the same base controller, plays Attack_zuijiu for Attack on this animator.
            Assert.True(EngineLoop.RunUntil(() => entity.Anim_GetAnimationClip(0, "Attack").name == "Attack_zuijiu"));
            entity.Anim_PlayAnim("Attack", 1);
            Assert.Equal("Attack_zuijiu", body.GetCurrentAnimatorClipInfo(0)[0].clip.name);

            // A clip event halfway through base_stand comes back to Lua with the event's name.
            Assert.True(entity.Anim_AddAnimationClipEvent(0, "base_stand", 0.5f, "OnAnimationClipMessage", "hit"));
            entity.Anim_PlayAnim("base_stand", 1);
            // After 20 frames the event has not fired yet; after 40 it has fired once, for part 0.
            EngineLoop.RunFrames(20);
            Assert.Empty(clipEvents);
            EngineLoop.RunFrames(20);
            Assert.Equal(new[] { entity.entityId + " 0 hit" }, clipEvents);

            // Played on every part (tag -1) of a fresh rider, the mount animator's check does not cancel the body's: its
            // missing clip loads.
            Start();
            GMEntity rider = RiderWithMount(new List<string>());
            Assert.False(rider.Anim_IsAnimationClipExist(0, "atk"));
            rider.Anim_PlayAnim("atk", -1);
            Assert.True(EngineLoop.RunUntil(() => rider.Anim_IsAnimationClipExist(0, "atk"), 2f));
        }
        finally
        {
            GMEntity.onCreateEvent = null;
            GMEntity.onPartChangeEvent = null;
            GMEntity.onAnimationClipEvent = null;
        }
    }

    [Fact]
    public void E6_SkinQualitySwapsTheBodyForTheVariantThatExists()
    {
        Start();
        Assets("role/a_tpose.prefab", Skeleton, "role/a_body.prefab", "a_body\nmesh: UnityEngine.SkinnedMeshRenderer\n",
            "role/a_body_high.prefab", "a_body_high\nmesh: UnityEngine.SkinnedMeshRenderer\n");
        List<string> events = new List<string>();
        GMEntity.onPartChangeEvent = (id, part, attached, main) => events.Add("part " + part + " " + attached);
        try
        {
            GMEntity entity = Entity(2, 0, 0, 10);
            Assert.True(EngineLoop.RunUntil(() => entity.mainAvatar != null));
            entity.Skin_SetAvatarPart(0, "role/a_tpose.prefab", "role/a_body.prefab", null, null, null, null, null, 255, null);
            Assert.True(EngineLoop.RunUntil(() => events.Count > 0));
            XAvatarBodyPart body = (XAvatarBodyPart)entity.mainAvatar.GetPart(0);

            // Setting High switches bodyAssetName at once to the _high variant, which exists.
            // Loading it into the body's skin info takes frames.
            entity.avatarSkinQualityLevel = (int)PelviZa.XAvatar.SkinQuality.High;
            Assert.Equal("role/a_body_high.prefab", body.bodyAssetName);
            Assert.True(EngineLoop.RunUntil(() => body.skinPartInofs[PelviZa.XAvatarPart.BodyPartSkinType.Body].curAssetName == "role/a_body_high.prefab"));

            // No "_low" variant: the body stays as it is; Normal goes back to the plain asset.
            entity.avatarSkinQualityLevel = (int)PelviZa.XAvatar.SkinQuality.Low;
            Assert.Equal("role/a_body_high.prefab", body.bodyAssetName);
            entity.avatarSkinQualityLevel = (int)PelviZa.XAvatar.SkinQuality.Normal;
            Assert.Equal("role/a_body.prefab", body.bodyAssetName);
            string unchanged;
            // With nothing to change at Normal, Quality_GetAssetName returns false and hands back
            // the name it was given.
            Assert.False(entity.mainAvatar.Quality_GetAssetName("role/a_body.prefab", out unchanged));
            Assert.Equal("role/a_body.prefab", unchanged);
        }
        finally
        {
            GMEntity.onPartChangeEvent = null;
        }
    }

    [Fact]
    public void E6_AHeadTurnsTowardTheLocalPlayerAndARiderSitsOnTheMountsSeat()
    {
        Start();
        List<string> events = new List<string>();
        try
        {
            // The local player at (3, 0, 16) is 3 to the side and 6 ahead of the mount at (0, 0,
            // 10), about 6.7 away, within 10. Its bearing is atan2(3, 6), or 26.57 degrees.
            GMEntity local = Entity(1, 3, 0, 16);
            GMEntityManager.localEntity = local;
            // Its body loads with head-look on: the head (through the neck) turns toward the local player, 26.6 degrees
            // to the right, within the 40 degree range and 10 units.
            GMEntity.onPartChangeEvent = (id, part, attached, main) => events.Add(id + " part " + part);
            GMEntity mount = Entity(2, 0, 0, 10);
            mount.isUseHeadLook = true;
            Assert.True(EngineLoop.RunUntil(() => mount.mainAvatar != null));
            // The asset files are written once the entity exists; the parts read them when they
            // are set.
            Assets("role/a_tpose.prefab", Skeleton, "role/m_tpose.prefab", Mount);
            mount.Skin_SetAvatarPart(0, "role/a_tpose.prefab", null, null, null, null, null, null, 255, null);
            mount.Skin_SetAvatarPart(3, "role/m_tpose.prefab", null, null, null, null, null, null, 255, null);
            Assert.True(EngineLoop.RunUntil(() => events.Contains(mount.entityId + " part 0") && events.Contains(mount.entityId + " part 3")));
            XAvatarHeadLook look = mount.headLookCompelte;
            Assert.NotNull(look);
            Assert.Same(local.transform, look.lookTarget);
            EngineLoop.RunFrames(120);
            Transform head = mount.Utility_GetBoneByPart(0, "Bip001 Head");
            Vector3 forward = head.forward;
            // The yaw of the head's forward, atan2(x, z), is checked against 26.57 degrees to
            // whole degrees.
            Assert.Equal(26.57f, Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, 0);

            // Out of range (60 degrees to the side) the head eases back to the resting look ahead.
            local.SetPosition(6, 0, 13.5f);
            EngineLoop.RunFrames(120);
            forward = head.forward;
            Assert.Equal(0f, Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, 0);

            // The rider sits on the mount's seat bone and goes where the mount goes, until it gets off.
            GMEntity rider = Entity(2, -5, 0, 10);
            Transform seat = mount.Utility_GetBoneByPart(3, "zuoqidian1");
            // Entering by the mount's id puts the rider on the seat bone's position at once.
            Assert.True(rider.try_on_doubleMountEnter(mount.entityId));
            Near(seat.position, rider.transform.position);
            // The mount moves to (2, 0, 12), and after one step the rider is there as well.
            mount.SetPosition(2, 0, 12);
            EngineLoop.Step();
            Near(new Vector3(2, 0, 12), rider.transform.position);
            // After exit, the rider stays at (2, 0, 12) while the mount moves on. Entering with id
            // -1 fails.
            rider.set_doubleMountExit();
            mount.SetPosition(4, 0, 12);
            EngineLoop.Step();
            Near(new Vector3(2, 0, 12), rider.transform.position);
            Assert.False(rider.try_on_doubleMountEnter(-1));
        }
        finally
        {
            GMEntity.onPartChangeEvent = null;
        }
    }

    // The avatar test's on-screen buttons, one under another, clicked with the mouse: the first changes the body part (1)
    // to the next body; the second, a line lower, does not.
    [Fact]
    public void E6_TheAvatarTestButtonsClickedWithTheMouseChangeTheirParts()
    {
        Start();
        Assets("n_bh_tpose.prefab", "n_bh_tpose\n", "n_blxr_tpose.prefab", "n_blxr_tpose\n");
        // XAvatarTest builds its avatar on the first step, and the avatar is then found among its
        // children.
        XAvatarTest test = new GameObject("avatar test").AddComponent<XAvatarTest>();
        EngineLoop.Step();
        PelviZa.XAvatar avatar = test.GetComponentInChildren<PelviZa.XAvatar>();
        System.Action<float, bool> mouse = (y, down) =>
        {
            // y is measured from the top of the screen; the mouse position is measured from the
            // bottom, hence Screen.height - y.
            Input.mousePosition = new Vector3(50f, Screen.height - y, 0f);
            Input.SetMouseButton(0, down);
            EngineLoop.Step();
        };

        // Pressing alone changes nothing: part 1 changes only on the release.
        mouse(10f, true);
        Assert.Null(avatar.GetPart(1).assetName);
        mouse(10f, false);
        Assert.Equal("n_bh_tpose.prefab", avatar.GetPart(1).assetName);
        // A click at y 30, one line lower, leaves part 1 as it is.
        mouse(30f, true);
        mouse(30f, false);
        Assert.Equal("n_bh_tpose.prefab", avatar.GetPart(1).assetName);
        // A second click on the first button moves on to the next body, n_blxr_tpose.
        mouse(10f, true);
        mouse(10f, false);
        Assert.Equal("n_blxr_tpose.prefab", avatar.GetPart(1).assetName);
    }

    [Fact]
    public void E6_TheGlobalAvatarLoadsSkeletonAndMeshAndFollowsTheQualityTier()
    {
        EngineLoop.Reset();
        // The mesh view names its bone data asset and its material, and both are written here as
        // JSON.
        Assets("role/g_skl.prefab", "g_skl\nBip001\nBip001/Bip001 Head\n", "role/g_mesh.prefab", "g_mesh: XAvatarSkinned\nskin: UnityEngine.SkinnedMeshRenderer\n"
            + "g_mesh#m_XAvatarBoneData = role/g_bones.asset\nskin#sharedMaterial = role/g_skin.mat\n",
            "role/g_bones.asset", "{\"m_RootBoneName\": \"Bip001\", \"m_BoneNames\": [\"Bip001\", \"Bip001 Head\"]}", "role/g_skin.mat", "{\"shader\": \"Standard\"}");
        // The quality level is global; it is saved so that the finally block can put it back.
        QualityManager.QualityLevel before = QualityManager.currentLevel;
        try
        {
            // The Middle tier gives bone effect quality Mid, and Shigh gives Hih, as soon as
            // SetQuality is called on the existing avatar.
            QualityManager.SetQuality(QualityManager.QualityLevel.Middle, false, false);
            global::XAvatar avatar = new GameObject("avatar").AddComponent<global::XAvatar>();
            Assert.Equal(global::XAvatar.BoneEffQuality.Mid, avatar.boneEffQuality);
            QualityManager.SetQuality(QualityManager.QualityLevel.Shigh, true, false);
            Assert.Equal(global::XAvatar.BoneEffQuality.Hih, avatar.boneEffQuality);

            List<string> changes = new List<string>();
            avatar.onSkeletonChange = part => changes.Add("skeleton " + part.partType);
            avatar.onMeshChange = part => changes.Add("mesh " + part.partType);
            // Part 1 loads the skeleton and the mesh separately, and each reports its own change.
            global::XAvatarPart body = avatar.AddPart(1, "role/g_skl.prefab", "role/g_mesh.prefab");
            Assert.True(EngineLoop.RunUntil(() => changes.Count == 2));
            Assert.Contains("skeleton 1", changes);
            Assert.Contains("mesh 1", changes);
            Assert.Equal("g_skl(Clone)", body.transformSkeleton.name);
            Assert.Same(avatar.transform, body.transformSkeleton.parent);
            Assert.NotNull(body.GetBone("Bip001 Head"));
            Assert.Equal("g_mesh(Clone)", body.transformMesh.name);

            // The mesh view names its bone data file: the skin shows, bound to the skeleton's bones of those names.
            Assert.True(body.transformMesh.gameObject.activeSelf);
            Assert.Equal(new[] { body.GetBone("Bip001"), body.GetBone("Bip001 Head") }, body.skinnedMeshRenderer.bones);
            Assert.Same(body.GetBone("Bip001"), body.skinnedMeshRenderer.rootBone);

            // The material keywords follow the tier: auto quality at Middle turns on _QUALITY_MIDDLE only.
            QualityManager.SetQuality(QualityManager.QualityLevel.Middle, false, false);
            Material material = body.skinnedMeshRenderer.sharedMaterial;
            Assert.StartsWith("g_skin", material.name);
            // With the flags (false, true), only _QUALITY_MIDDLE is on; with true alone, only
            // _QUALITY_HIGH is on.
            XAvatarPartMaterialQuality.MaterialKeyword(material, false, true);
            Assert.True(material.IsKeywordEnabled("_QUALITY_MIDDLE"));
            Assert.False(material.IsKeywordEnabled("_QUALITY_HIGH"));
            XAvatarPartMaterialQuality.MaterialKeyword(material, true);
            Assert.True(material.IsKeywordEnabled("_QUALITY_HIGH"));
            Assert.False(material.IsKeywordEnabled("_QUALITY_MIDDLE"));
        }
        finally
        {
            QualityManager.SetQuality(before, false, false);
        }
    }

    /// <summary>
    /// A health-bar view: a bar, its fill image with a hit mark under it, and a trail image.
    /// </summary>
    private const string HpBar = @"hp: UnityEngine.RectTransform, UnityEngine.CanvasGroup
bar: UnityEngine.RectTransform
bar/progress_img: UnityEngine.RectTransform, XGUI.XImage
bar/progress_img/progress_hit_img: UnityEngine.RectTransform, UnityEngine.UI.Image
bar/progress_tween_img: UnityEngine.RectTransform, XGUI.XImage
";

    [Fact]
    public void E7_HeadPlatesSceneMarkersAndFloatingTextsFollowTheirEntities()
    {
        Start();
        Assets("ui/hp.prefab", HpBar, "ui/marker.prefab", "marker: UnityEngine.RectTransform\n",
            "ui/float.prefab", "float: UnityEngine.RectTransform, UnityEngine.Canvas, PelviZa.HUDFloatRoot\n"
                + "actives: UnityEngine.RectTransform\nsource: UnityEngine.RectTransform, XGUI.XTextMeshProUGUI\n"
                + "damage: UnityEngine.RectTransform, HUDTextGroup\ndamage#yAcceleration = 1\n"
                + "damage#speedCurve = (0, 10) (3, 10)\ndamage#scaleCurve = (0, 0) (0.5, 1)\n");
        GameObject ui = new GameObject("HUD");
        // 3D plates, 2D plates and 2D bubbles each have their own container, and the asserts below
        // check which one a plate goes to.
        GMEntityManager.headHudContainer = new GameObject("3D").transform;
        GMEntityManager.headHudContainer_2D = new GameObject("2D").transform;
        GMEntityManager.headBubbleHudContainer_2D = new GameObject("bubbles").transform;
        List<int> loaded = new List<int>();
        // onHUDCompleteEvent reports the guid of each plate whose view has loaded.
        GMEntityManager.onHUDCompleteEvent = guid => loaded.Add(guid);
        GMEntityManager.HUD_SetCamera(Camera.main, 0);
        try
        {
            // A plate over an entity 10 ahead: it loads once the HUD culling shows it, sits 2 over the entity (no head
            // bone yet) facing the camera, scaled by its depth (10 x 0.12).
            GMEntityManager.localEntity = Entity(1, 0, 0, 0);
            GMEntity entity = Entity(2, 0, 0, 10);
            EntityHUDObject plate = GMEntityManager.HUD_CreateHeadHUDObject(3, entity.entityId, "ui/hp.prefab");
            Assert.Same(GMEntityManager.headHudContainer, plate.transform.parent);
            Assert.Same(plate, GMEntityManager.HUD_GetHeadHUDObject(3, entity.entityId));
            Assert.True(EngineLoop.RunUntil(() => loaded.Count > 0));
            Assert.Equal(plate.guid, loaded[0]);
            EngineLoop.Step();
            Near(new Vector3(0, 2, 10), plate.transform.position);
            Near(Vector3.one * 1.2f, plate.transform.localScale);

            // A quarter of the health: the bar and its trail at 0.25, the hit mark a quarter along the bar.
            plate.SethpBarValue(0.25f, false);
            Assert.Equal(0.25f, plate.progressImg.fillAmount);
            Assert.Equal(0.25f, plate.progressTweenImg.fillAmount);
            Assert.True(plate.progressHitImg.enabled);
            // The hit mark sits at progressWidth x 0.25 along the bar, and the width is positive,
            // so the mark really moved.
            Assert.Equal(new Vector2(plate.progressWidth * 0.25f, 0), plate.progressHitTs.anchoredPosition);
            Assert.True(plate.progressWidth > 0);
            // Removing the plate also drops it from the lookup by type and entity id.
            GMEntityManager.HUD_RemoveHeadHUDObject(3, entity.entityId);
            Assert.Null(GMEntityManager.HUD_GetHeadHUDObject(3, entity.entityId));

            // A 2D speech bubble (type 1) goes to the bubble container, other 2D plates to the 2D one.
            EntityHUDObject bubble = GMEntityManager.HUD_CreateHeadHUDObject(1, entity.entityId, "ui/hp.prefab", -1, 0, true);
            Assert.Same(GMEntityManager.headBubbleHudContainer_2D, bubble.transform.parent);
            EntityHUDObject flat = GMEntityManager.HUD_CreateHeadHUDObject(4, entity.entityId, "ui/hp.prefab", -1, 0, true);
            Assert.Same(GMEntityManager.headHudContainer_2D, flat.transform.parent);

            // A scene marker on a point of the scene.
            GameObject point = new GameObject("point");
            point.transform.position = new Vector3(0, 0, 20);
            // Marker 77 of type 2 loads its view and, once targeted, follows the point's
            // transform.
            SceneHUDObject marker = GMEntityManager.HUD_CreateSceneHUDObject(2, 77, "ui/marker.prefab");
            GMEntityManager.HUDScene_SetTarget(77, 2, point.transform);
            Assert.True(EngineLoop.RunUntil(() => marker.viewGameObject != null));
            EngineLoop.Step();
            // The marker sits on the point itself, at (0, 0, 20), with no lift.
            Near(new Vector3(0, 0, 20), marker.transform.position);

            // Floating combat text over the entity, from the group of the floating-text view.
            GMEntityManager.HUDFloat_Initialize(ui.transform, "ui/float.prefab");
            Assert.True(EngineLoop.RunUntil(() => GMEntityManager.isInitializeHUDFloat));
            HUDFloatRoot root = ui.GetComponentInChildren<HUDFloatRoot>();
            // The test points the root at its actives and source children, which are found by
            // name.
            root.actives = root.transform.Find("actives");
            root.defaultSource = root.transform.Find("source").gameObject;
            // One label is placed under actives, with the text -120 and a font size of 65.
            GMEntityManager.HUDFloat_Create(0, "-120", entity.entityId, 1.3f);
            Assert.Equal(1, root.actives.childCount);
            XGUI.XTextMeshProUGUI label = root.actives.GetChild(0).GetComponent<XGUI.XTextMeshProUGUI>();
            Assert.Equal("-120", label.text);
            Assert.Equal(65f, label.fontSize);
            // The view's curves: the text scales in from 0 and rises.
            EngineLoop.RunFrames(6);
            float scale = label.rectTransform.localScale.x;
            float y = label.rectTransform.localPosition.y;
            EngineLoop.RunFrames(6);
            // The scale after 6 frames lies strictly between 0 and the scale 6 frames later, so
            // the label grows, and its y rises.
            Assert.InRange(scale, 0.01f, label.rectTransform.localScale.x - 0.01f);
            Assert.True(label.rectTransform.localPosition.y > y);
            // When its run ends, the label's x goes to -30000.
            Assert.True(EngineLoop.RunUntil(() => label.rectTransform.localPosition.x == -30000));
            Assert.Empty(s_Exceptions);
        }
        finally
        {
            GMEntityManager.onHUDCompleteEvent = null;
        }
    }

    [Fact]
    public void E7_AHiddenPlateOfACappedTypeDoesNotKeepTheNextEntitysPlateFromLoading()
    {
        Start();
        Assets("ui/hp.prefab", HpBar);
        GMEntityManager.headHudContainer = new GameObject("3D").transform;
        GMEntityManager.HUD_SetCamera(Camera.main, 0);
        // Only one head plate of type 7 may show at once; ResetEntityHUDTypeVisible lifts this in
        // the finally block.
        GMEntityDefine.SetEntityHUDTypeVisibleNum(7, 1);
        try
        {
            // Two plates of type 7, shown one at a time, sort ahead of the other entity's plate by their priority.
            GMEntityManager.localEntity = Entity(1, 0, 0, 0);
            List<EntityHUDObject> capped = new List<EntityHUDObject>();
            for (int i = 0; i < 2; i++)
            {
                // Two type 7 entities stand at x 0 and 1, 10 ahead, each with plate priority 5.
                GMEntity entity = Entity(7, i, 0, 10);
                entity.visibleHUDPriority = 5;
                capped.Add(GMEntityManager.HUD_CreateHeadHUDObject(3, entity.entityId, "ui/hp.prefab"));
            }
            // The type 2 entity at x 2 has the default priority.
            EntityHUDObject plate = GMEntityManager.HUD_CreateHeadHUDObject(3, Entity(2, 2, 0, 10).entityId, "ui/hp.prefab");
            // This plate's view loads even though one type 7 plate stays hidden, and exactly one
            // type 7 plate has a view.
            Assert.True(EngineLoop.RunUntil(() => plate.viewGameObject != null));
            Assert.Single(capped.FindAll(p => p.viewGameObject != null));
        }
        finally
        {
            GMEntityDefine.ResetEntityHUDTypeVisible();
        }
    }

    [Fact]
    public void E2_APolygonZoneHoldsTheEntitiesWithinItsPoints()
    {
        // The empty main only sets up the Lua environment; the runtime is then started from C#.
        Run.Lua("game/main.lua", "return { main = function() end }");
        FreshRuntime();
        MainCamera(Vector3.zero);
        GMEntityManager.Initialize();
        // The count is the number of points: 4 for the square's 8 numbers, 6 for the L's 12. (2,
        // 2) is inside the square, but in the L's notch.
        LuaEnvironment.Instance.LuaEnv.DoString(@"
            local M = CS.PelviZa.GMEntityManager
            ZONE = ''
            local function report(enter, id, name) ZONE = ZONE .. id .. (enter and ' in ' or ' out ') .. name .. ';' end
            local Z = CS.PelviZa.GMEntityZoneComponet
            Z.AddPolyArea('square', 4, { 0, 0, 4, 0, 4, 4, 0, 4 }, report)
            -- An L whose notch holds (2, 2): inside its bounds, outside the L.
            Z.AddPolyArea('L', 6, { 0, 0, 4, 0, 4, 1, 1, 1, 1, 4, 0, 4 }, report)
            NEAR = M.CreateEntity(2)
            NEAR:SetPosition(2, 0, 2)
            NEAR:Zone_SetAreaActived(true)
            FAR = M.CreateEntity(2)
            FAR:SetPosition(50, 0, 50)
            FAR:Zone_SetAreaActived(true)");
        GMEntity near = Run.Global<GMEntity>("NEAR");
        EngineLoop.RunFrames(5);
        // Only the square reports NEAR, and FAR at (50, 50) is in neither zone.
        Assert.Equal(near.entityId + " in square;", Run.Global<string>("ZONE"));
        // At x 5, NEAR is past the square's edge at 4, so it leaves.
        near.SetPosition(5, 0, 2);
        EngineLoop.RunFrames(5);
        Assert.Equal(near.entityId + " in square;" + near.entityId + " out square;", Run.Global<string>("ZONE"));
    }

    [Fact]
    public void E8_EffectsPlayWhereTheyAreToldEndAndComeBackFromThePool()
    {
        Start();
        StartEffects();
        // The view has a spark particle system and three quality children, each on its own layer.
        Assets("fx/a.prefab", "a\nspark: UnityEngine.ParticleSystem\nspark_high\nspark_mid\nspark_low\n"
            + "spark_high#layer = 20\nspark_mid#layer = 21\nspark_low#layer = 22\n");
        List<string> events = new List<string>();
        PEffectManager.onEffectCreate = id => events.Add("create " + id);
        PEffectManager.onEffectFinish = id => events.Add("finish " + id);
        QualityManager.QualityLevel before = QualityManager.currentLevel;
        try
        {
            QualityManager.SetQuality(QualityManager.QualityLevel.Middle, false, false);
            // The effect plays in world space at (1, 2, 3) and lasts 1 s.
            PEffect fx = PEffectManager.PlayEffect("fx/a.prefab");
            fx.Location_SetWorldSpace(true);
            fx.Location_SetPosition(1, 2, 3);
            fx.lifeTime = 1;
            int first = fx.effectId;
            Assert.True(EngineLoop.RunUntil(() => events.Count > 0));
            Assert.Equal("create " + first, events[0]);
            Assert.NotNull(fx.transform.Find("a(Clone)/spark"));
            // The children on the quality layers (Particle_High, Mid, Low) show from the Middle tier down.
            Assert.False(fx.transform.Find("a(Clone)/spark_high").gameObject.activeSelf);
            Assert.True(fx.transform.Find("a(Clone)/spark_mid").gameObject.activeSelf);
            Assert.True(fx.transform.Find("a(Clone)/spark_low").gameObject.activeSelf);
            EngineLoop.Step();
            Near(new Vector3(1, 2, 3), fx.transform.position);

            // The finish fires at the 1 s lifetime, with Time.time between 1 and 1.1. The effect
            // goes back to the cache, and deleting its old id returns false.
            Assert.True(EngineLoop.RunUntil(() => events.Count > 1));
            Assert.Equal("finish " + first, events[1]);
            Assert.InRange(Time.time, 1f, 1.1f);
            Assert.Contains(fx, PEffectManager.cacheEffectList);
            Assert.False(PEffectManager.DeleteEffect(first));

            // Played again, the pooled one comes back under a new id; deleted, it waits 10 s in the pool and is then
            // destroyed, unless it is marked to stay.
            PEffect again = PEffectManager.PlayEffect("fx/a.prefab");
            Assert.Same(fx, again);
            Assert.NotEqual(first, again.effectId);
            // While the first effect is out again, a second play makes a new one.
            PEffect kept = PEffectManager.PlayEffect("fx/a.prefab");
            Assert.NotSame(fx, kept);
            kept.isDontDestroy = true;
            Assert.True(PEffectManager.DeleteEffect(again.effectId));
            Assert.True(PEffectManager.DeleteEffect(kept.effectId));
            // 150 steps of 0.1 s are 15 s, past the 10 s wait in the pool.
            Steps(150);
            Assert.DoesNotContain(fx, PEffectManager.cacheEffectList);
            // Unity's overloaded == reports a destroyed object as null, so the pooled effect is
            // gone; the kept one is not.
            Assert.True(fx.gameObject == null);
            Assert.Contains(kept, PEffectManager.cacheEffectList);
            Assert.True(kept.gameObject != null);

            // A follow effect put back in the pool comes out as a plain one, which keeps to the entity it is constrained to.
            PEffect follow = PEffectManager.PlayEffect("fx/a.prefab");
            Assert.Same(kept, follow);
            // The follow mark is set before the delete, so the effect goes back to the pool marked
            // as a follow effect.
            follow.SetIsFollowEffectSign(true);
            Assert.True(PEffectManager.DeleteEffect(follow.effectId));
            GMEntity owner = Entity(2, 0, 0, 10);
            EngineLoop.RunFrames(2);
            // Played for the entity's id, the pooled kept effect comes back.
            PEffect plain = PEffectManager.PlayEffect("fx/a.prefab", owner.entityId);
            Assert.Same(kept, plain);
            // After the owner moves to (1, 0, 10), one step puts the effect there too.
            plain.Location_SetConstraint(true, false, false);
            owner.SetPosition(1, 0, 10);
            EngineLoop.Step();
            Near(new Vector3(1, 0, 10), plain.transform.position);
            Assert.True(PEffectManager.DeleteEffect(plain.effectId));
            Assert.Empty(s_Exceptions);
        }
        finally
        {
            QualityManager.SetQuality(before, false, false);
            PEffectManager.onEffectCreate = null;
            PEffectManager.onEffectFinish = null;
        }
    }

    // An effect given a layer before its asset loads puts the asset's children on that layer.
    [Fact]
    public void E8_AnEffectGivenALayerPutsItsChildrenOnIt()
    {
        Start();
        StartEffects();
        Assets("fx/layered.prefab", "layered\nspark: UnityEngine.ParticleSystem\n");
        PEffect fx = PEffectManager.PlayEffect("fx/layered.prefab");
        // The layer is set right after PlayEffect, before the asset has loaded.
        fx.layer = LayerMask.NameToLayer("UIModel");
        Assert.True(EngineLoop.RunUntil(() => fx.transform.Find("layered(Clone)/spark") != null, 2f));
        Assert.Equal(LayerMask.NameToLayer("UIModel"), fx.transform.Find("layered(Clone)/spark").gameObject.layer);
    }

    [Fact]
    public void E8_OnlySoManyEntitiesShowTheirEffects()
    {
        Start();
        StartEffects();
        Assets("fx/a.prefab", "a\n");
        // At most two entities show their effects. The finally block puts -1 back so later tests
        // are not capped.
        PEffectManager.maxEntityVisibleCount = 2;
        try
        {
            // Entities 5 and 6 take the two places, one step apart.
            PEffect a = PEffectManager.PlayEffect("fx/a.prefab", 5);
            EngineLoop.Step();
            PEffect b = PEffectManager.PlayEffect("fx/a.prefab", 6);
            EngineLoop.Step();
            PEffect c = PEffectManager.PlayEffect("fx/a.prefab", 7);
            PEffect a2 = PEffectManager.PlayEffect("fx/a.prefab", 5);
            PEffect own = PEffectManager.PlayEffect("fx/a.prefab", 1);
            // Entity 7's effect is culled. A second effect for entity 5 shows, since 5 already
            // holds a place, and so does entity 1's, although the cap is full.
            Assert.True(a.isCullingVisible);
            Assert.True(b.isCullingVisible);
            Assert.False(c.isCullingVisible);
            Assert.True(a2.isCullingVisible);
            Assert.True(own.isCullingVisible);
        }
        finally
        {
            PEffectManager.maxEntityVisibleCount = -1;
        }
    }

    [Fact]
    public void E8_UtilityQueriesFindFloorsPathsAndTappedEntities()
    {
        Start();
        Ground("Floor", 1.5f);
        float y;
        // Probed from (0, 2, 0), the floor top at 1.5 is found. At x 500 there is no floor, so the
        // call returns false and y is the probe height 2.
        Assert.True(PelviZaUtility.GetFloorHeight(0, 2, 0, out y));
        Assert.Equal(1.5f, y);
        Assert.False(PelviZaUtility.GetFloorHeight(500, 2, 0, out y));
        Assert.Equal(2f, y);
        // From 0 to 5 in steps of 2, the points come every 2 and end at the last point: 0, 2, 4
        // and 5.
        Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(2, 0, 0), new Vector3(4, 0, 0), new Vector3(5, 0, 0) },
            PelviZaUtility.GetPathPoints(new[] { Vector3.zero, new Vector3(5, 0, 0) }, 2));

        // A tap in the middle of the screen hits the entity straight ahead of the main camera.
        GameObject gui = new GameObject("GUICamera");
        gui.tag = "GUICamera";
        gui.AddComponent<Camera>();
        GMEntity target = Entity(2, 0, 1.5f, 10);
        GMEntity aside = Entity(2, 5, 1.5f, 10);
        // The tap is only tried once both skins are made.
        Assert.True(EngineLoop.RunUntil(() => target.skinInitialized && aside.skinInitialized));
        EngineLoop.Step();
        // The camera is raised to y 2 and still looks along +z. The centre ray passes over the
        // target at x 0 and misses the other entity at x 5.
        Camera.main.transform.position = new Vector3(0, 2, 0);
        Assert.Equal(1, PelviZaUtility.GetClickEntityIds(Screen.width / 2f, Screen.height / 2f, 0));
        Assert.Equal(new List<int> { target.entityId }, PelviZaUtility.clickEntityIds);

        // Small components: the first bone registered under an id stays; a replaced model shows its other child.
        Transform first = new GameObject("first").transform;
        EntityHeadBarBones.AddItem("e1", first);
        EntityHeadBarBones.AddItem("e1", new GameObject("second").transform);
        // A second bone under the same id is ignored, and after removal the id has no bone.
        Assert.Same(first, EntityHeadBarBones.GetBone("e1"));
        EntityHeadBarBones.RemoveItem("e1");
        Assert.Null(EntityHeadBarBones.GetBone("e1"));
        GameObject model = new GameObject("model");
        new GameObject("src").transform.SetParent(model.transform);
        new GameObject("rep").transform.SetParent(model.transform);
        // After src and rep are named, SetRenderActive(1) hides src and shows rep; Revert shows
        // src again.
        EntityRenderReplace replace = EntityRenderReplace.Get(model.transform);
        replace.InitRenderName("src", "rep");
        replace.SetRenderActive(1);
        Assert.False(replace.srcTrans.gameObject.activeSelf);
        Assert.True(replace.replaceTrans.gameObject.activeSelf);
        EntityRenderReplace.Revert(model.transform);
        Assert.True(replace.srcTrans.gameObject.activeSelf);
    }
}
