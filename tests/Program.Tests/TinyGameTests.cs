/*
 * Builds the runner level as a scene would load: a root object kept inactive while the manager,
 * camera, player and a test's floors, blocks and entities are added, then activated so that all of
 * them wake together. Lua boots with a script that starts the run by setting the manager's state,
 * hooks the player and manager delegates, and appends every event it hears to string globals,
 * which the tests compare in full. Input comes through keys held for one frame, and Level.Seconds
 * counts 60 frames to a second. The static flags playerControllable and checkPlayerOutOfSight, and
 * TBonusEntity.onBonus, outlive a test, so Dispose and finally blocks set them back.
 */
using System.Collections.Generic;
using Cinemachine;
using TinyGame;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using XLua;
using Xunit;

// T1: the runner mini-game. The level scene is built as Unity loads it (objects first, then awoken together), and Lua
// starts the run through TinyGameManager.SetState(Running), hooks the player's and the manager's delegates and hears the
// events sent to its Dispatcher.
public class TinyGameTests
{
    /// <summary>
    /// Each Dispatcher event is appended as "id:type:param:hasEntity;", each player entity event as
    /// "id:stringValue:floatValue;", and each state change as the state's tostring followed by ';'.
    /// The hooks are set before SetState(Running), so the switch to Running is recorded too. An
    /// empty main lets the boot finish without starting anything.
    /// </summary>
    private const string MainLua = @"
        EventDefine = { TINYGAME_CS_CALL_LUA = 7001 }
        LUA_EVENTS = ''
        ENTITY_EVENTS = ''
        STATES = ''
        Dispatcher = { dispatchEvent = function(id, t, x)
            LUA_EVENTS = LUA_EVENTS .. id .. ':' .. tostring(t.eventType) .. ':' .. tostring(t.eventParam) .. ':' .. tostring(t.entity ~= nil) .. ';'
        end }
        function StartTinyGame()
            local manager = CS.TinyGame.TinyGameManager.instance
            local player = manager.player
            player.onEntityEvent = function(id, t)
                ENTITY_EVENTS = ENTITY_EVENTS .. id .. ':' .. t.stringValue .. ':' .. t.floatValue .. ';'
            end
            player.onOutOfSight = function(side) OUT_OF_SIGHT = (OUT_OF_SIGHT or '') .. side .. ';' end
            manager.onStateChange = function(state, old) STATES = STATES .. tostring(state) .. ';' end
            manager:SetState(CS.TinyGame.GameState.Running)
        end
        function StopTinyGame()
            local manager = CS.TinyGame.TinyGameManager.instance
            manager.player.onEntityEvent = nil
            manager.player.onOutOfSight = nil
            manager.onStateChange = nil
        end
        return { main = function() end }";

    // The runner's scene: the manager on the root, an orthographic camera, the player (a dynamic body with no engine
    // gravity, a capsule, sprite and animator), and whatever floors, block roots and entities a test adds.
    private sealed class Level : System.IDisposable
    {
        public readonly GameObject root;
        public readonly Camera camera;
        public readonly TPlayerEntity player;
        /// <summary>
        /// Set by BlockRoot, and left null in levels that stream no blocks.
        /// </summary>
        public TBlockRoot blockRoot;

        /// <summary>
        /// cameraAspect sets the camera's width relative to its height; the viewport test passes 2
        /// so that the camera sees 10 units to each side.
        /// </summary>
        public Level(float cameraAspect = 1f)
        {
            Run.Lua("game/main.lua", MainLua);
            TinyGameManager.playerControllable = true;
            TinyGameManager.checkPlayerOutOfSight = true;
            root = new GameObject("TinyGame");
            // The root is deactivated before any component is added, so none of them wakes until
            // Start or a test activates it.
            root.SetActive(false);
            root.AddComponent<TinyGameManager>();
            // With an orthographic size of 5 and the camera at y 2, the view spans y -3 to 7.
            camera = Child(root.transform, "Camera", new Vector3(0f, 2f, -10f)).AddComponent<Camera>();
            camera.orthographic = true;
            camera.orthographicSize = 5f;
            camera.aspect = cameraAspect;
            // The player's centre sits at y 0.625, half of the 1.25 capsule height, so its feet
            // rest on a floor whose top is at y 0.
            GameObject p = Child(root.transform, "Player", new Vector3(0f, 0.625f, 0f));
            p.tag = "Player";
            Rigidbody2D rig = p.AddComponent<Rigidbody2D>();
            rig.gravityScale = 0f;
            p.AddComponent<CapsuleCollider2D>().size = new Vector2(0.6f, 1.25f);
            p.AddComponent<SpriteRenderer>();
            p.AddComponent<Animator>();
            player = p.AddComponent<TPlayerEntity>();
            player.rig = rig;
        }

        public TinyGameManager manager
        {
            get { return root.GetComponent<TinyGameManager>(); }
        }

        // Lua lets go of its callbacks when it leaves the mini-game, so that its environment can close.
        public void Dispose()
        {
            // StopTinyGame reads the manager and its player, so it only runs while both exist.
            if (TinyGameManager.instance != null && TinyGameManager.instance.player != null)
            {
                Run.Global<LuaFunction>("StopTinyGame").Call();
            }
            TinyGameManager.playerControllable = true;
            TinyGameManager.checkPlayerOutOfSight = true;
        }

        public static GameObject Child(Transform parent, string name, Vector3 localPosition)
        {
            GameObject go = new GameObject(name);
            // Passing false keeps the values local, so localPosition below is relative to the
            // parent.
            go.transform.SetParent(parent, false);
            go.transform.localPosition = localPosition;
            return go;
        }

        // A solid floor whose top is at y 0, from x0 to x1 in the parent's space.
        public static GameObject Floor(Transform parent, float x0, float x1)
        {
            // The one-unit-high box is centred half a unit down so that its top lies at y 0;
            // Floor(-10, 200) is centred at x 95 and is 210 units wide.
            GameObject floor = Child(parent, "Floor", new Vector3((x0 + x1) * 0.5f, -0.5f, 0f));
            floor.layer = LayerMask.NameToLayer("Floor");
            floor.AddComponent<BoxCollider2D>().size = new Vector2(x1 - x0, 1f);
            return floor;
        }

        public TBlockRoot BlockRoot(BlockGenerateMode generateMode, BlockWrapMode wrapMode)
        {
            blockRoot = Child(root.transform, "BlockRoot", Vector3.zero).AddComponent<TBlockRoot>();
            blockRoot.blockGenerateMode = generateMode;
            blockRoot.blockWrapMode = wrapMode;
            blockRoot.MoveSpeedScale = 1f;
            return blockRoot;
        }

        // A block with its Heap and Tail edges and a floor between them.
        public T Block<T>(string name, float heapX, float width) where T : TBlock
        {
            // The block is centred half a width past heapX, with Heap on its left edge and Tail on
            // its right: Block("B1", 5, 10) is centred at 10, with Heap at 5 and Tail at 15.
            GameObject block = Child(blockRoot.transform, name, new Vector3(heapX + width * 0.5f, 0f, 0f));
            Child(block.transform, "Heap", new Vector3(-width * 0.5f, 0f, 0f));
            Child(block.transform, "Tail", new Vector3(width * 0.5f, 0f, 0f));
            Floor(block.transform, -width * 0.5f, width * 0.5f);
            return block.AddComponent<T>();
        }

        // An entity with a 1x1 box at the player's height.
        public static T Entity<T>(Transform parent, string name, float x) where T : TEntity
        {
            // At the player's centre height, the default 1x1 box lies right in the player's path.
            GameObject go = Child(parent, name, new Vector3(x, 0.625f, 0f));
            go.layer = LayerMask.NameToLayer("Entity");
            go.AddComponent<BoxCollider2D>();
            go.AddComponent<Animator>();
            return go.AddComponent<T>();
        }

        // The scene loads, then Lua starts the run.
        public void Start()
        {
            // One step wakes the scene, Lua then starts the run, and a second step lets the new
            // state take effect.
            root.SetActive(true);
            EngineLoop.Step();
            Run.Global<LuaFunction>("StartTinyGame").Call();
            EngineLoop.Step();
        }

        // The key is read in Update and acted on in the next physics step.
        public void Press(KeyCode key)
        {
            // Held for one frame, then two more frames, so the press is read in Update and acted
            // on in the next physics step.
            Input.SetKey(key, true);
            EngineLoop.Step();
            Input.SetKey(key, false);
            EngineLoop.RunFrames(2);
        }

        public static void Seconds(float seconds)
        {
            // The seconds are truncated to whole frames at 60 a second: 0.3 s gives 18 frames.
            EngineLoop.RunFrames((int)(seconds * 60f));
        }

        public float x
        {
            get { return player.transform.position.x; }
        }

        public float y
        {
            get { return player.transform.position.y; }
        }
    }

    // Steps until the player stands on a floor again with its jumps reset; returns the highest y on the way.
    private static float Airborne(Level level)
    {
        float apex = level.y;
        Assert.True(EngineLoop.RunUntil(() =>
        {
            apex = Mathf.Max(apex, level.y);
            // Real floor contact alone could end the wait on the frame the jump starts, so the
            // jump counter must be back to 0 and the body must no longer be rising.
            return level.player.RealOnFloor && level.player.jumpCounter == 0 && level.player.rig.velocity.y <= 0f;
        }, 5f));
        return apex;
    }

    [Fact]
    public void T1_RunJumpAndDoubleJump()
    {
        using Level level = new Level();
        Level.Floor(level.root.transform, -10f, 200f);
        level.Start();

        // After one second the player has settled on the floor; the next second of running covers
        // 3 units, the run speed.
        Level.Seconds(1f);
        Assert.True(level.player.IsGrounded());
        Assert.Equal(0.625f, level.y, 2);
        float x0 = level.x;
        Level.Seconds(1f);
        Assert.Equal(3f, level.x - x0, 1);

        // One jump: about 3 units up over half a second, then down at 3 units a second.
        level.Press(KeyCode.Space);
        Assert.Equal(1, level.player.jumpCounter);
        float apex = Airborne(level);
        Assert.InRange(apex - 0.625f, 2.6f, 3.2f);
        Assert.Equal(0.625f, level.y, 1);

        // A second jump in the air goes higher; a third is refused.
        level.Press(KeyCode.Space);
        Level.Seconds(0.3f);
        level.Press(KeyCode.J);
        Assert.Equal(2, level.player.jumpCounter);
        Level.Seconds(0.1f);
        level.Press(KeyCode.Space);
        Assert.Equal(2, level.player.jumpCounter);
        float doubleApex = Airborne(level);
        Assert.True(doubleApex > apex + 1f, "double jump apex " + doubleApex + " single " + apex);
        Assert.Equal(0.625f, level.y, 1);
        Assert.True(level.player.CanJump());
    }

    [Fact]
    public void T1_DashRunsFasterWithAGhostTrailThenBackToRunningSpeed()
    {
        using Level level = new Level();
        Level.Floor(level.root.transform, -10f, 200f);
        level.Start();
        Level.Seconds(1f);

        // x0 and t0 let the last check subtract the distance the plain run covers at 3 units a
        // second.
        float x0 = level.x;
        float t0 = Time.time;
        // LeftControl dashes: faster than the run speed of 3, with no second dash allowed while
        // this one lasts, and the after-image trail turned on.
        level.Press(KeyCode.LeftControl);
        Assert.True(level.player.IsDashing());
        Assert.False(level.player.CanDash());
        Assert.True(level.player.rig.velocity.x > 4f, "dash speed " + level.player.rig.velocity.x);
        AfterImageEffects ghosts = level.player.GetComponent<AfterImageEffects>();
        Assert.True(ghosts._OpenAfterImage);
        Level.Seconds(0.3f);
        Assert.True(ghosts.ghostCount > 0);

        // After 1.5 s the dash is over, the trail is off and the speed is back to exactly 3.
        Level.Seconds(1.2f);
        Assert.False(level.player.IsDashing());
        Assert.False(ghosts._OpenAfterImage);
        Assert.Equal(3f, level.player.rig.velocity.x, 3);
        // Beyond the run: the dash force fading over 0.8 s (2.3 * 0.8 / 2) and the 0.05 nudge.
        Assert.InRange(level.x - x0 - 3f * (Time.time - t0), 0.85f, 1.1f);
    }

    [Fact]
    public void T1_DropUnderAnEdgePlatformAndFlipBackUp()
    {
        using Level level = new Level();
        GameObject edge = Level.Child(level.root.transform, "Edge", Vector3.zero);
        edge.layer = LayerMask.NameToLayer("Floor");
        // An edge collider on the Floor layer, from x -10 to 200, is the platform the player can
        // drop under.
        edge.AddComponent<EdgeCollider2D>().points = new[] { new Vector2(-10f, 0f), new Vector2(200f, 0f) };
        level.Start();
        Level.Seconds(0.5f);
        Assert.True(level.player.IsEdgeCollider2DGround());

        // Down drops the player under the edge and flips its sprite; while it hangs, it can go up
        // but not jump.
        level.Press(KeyCode.DownArrow);
        Level.Seconds(0.4f);
        Assert.True(level.player.IsHanging());
        Assert.True(level.player.spriteRenderer.flipY);
        // The flip tweens to 1.15 half heights under the edge, then the reversed gravity holds the player against it.
        Level.Seconds(1f);
        // Hanging mirrors the standing height: the centre is 0.625 below the edge instead of above
        // it.
        Assert.Equal(-0.625f, level.y, 2);
        Assert.True(level.player.IsGrounded());
        Assert.True(level.player.CanUp());
        Assert.False(level.player.CanJump());

        // Up flips the player back on top of the edge, where it can jump again.
        level.Press(KeyCode.UpArrow);
        Level.Seconds(0.4f);
        Assert.False(level.player.IsHanging());
        Assert.False(level.player.spriteRenderer.flipY);
        Level.Seconds(1f);
        Assert.Equal(0.625f, level.y, 2);
        Assert.True(level.player.CanJump());
    }

    [Fact]
    public void T1_LuaStartsTheRunAndTheLevelStreamsBlocksToItsEnd()
    {
        using Level level = new Level();
        // DefaultPrefabs with Normal wrap places the templates in order and stops after the last
        // one. B0 covers -5 to 5, B1 5 to 15 and B2 15 to 25.
        level.BlockRoot(BlockGenerateMode.DefaultPrefabs, BlockWrapMode.Normal);
        TPlatformBlock b0 = level.Block<TPlatformBlock>("B0", -5f, 10f);
        level.Block<TPlatformBlock>("B1", 5f, 10f);
        level.Block<TPlatformBlock>("B2", 15f, 10f);
        bool b0Init = false;
        b0.onInit += () => b0Init = true;
        // The root is activated without calling StartTinyGame, so the manager stays in Initialize
        // and nothing streams.
        level.root.SetActive(true);
        EngineLoop.Step();

        // Before the run: the blocks the player does not stand on are parked as the templates, and nothing streams.
        Transform parked = level.root.transform.Find("DefaultBlockRoot(" + level.blockRoot.gameObject.GetInstanceID() + ")");
        // B0 stays in the level because the player stands on it, so only B1 and B2 become
        // templates, parked inactive under a root named with the block root's instance id.
        Assert.Equal(new[] { "B1", "B2" }, level.blockRoot.DefaultBlockPrefabs.ConvertAll(b => b.name));
        Assert.All(level.blockRoot.DefaultBlockPrefabs, b => Assert.False(b.activeSelf));
        Assert.Equal(parked, level.blockRoot.DefaultBlockPrefabs[0].transform.parent);
        Assert.Null(level.blockRoot.ActiveBlocks);
        Assert.Equal(GameState.Initialize, level.manager.state);

        // Once Lua starts the run, B0 is initialised and a clone of B1 is placed with its heap on
        // B0's tail, which puts its centre at 10.
        Run.Global<LuaFunction>("StartTinyGame").Call();
        EngineLoop.RunFrames(3);
        Assert.True(b0Init);
        Assert.Equal(2, level.blockRoot.ActiveBlocks.Count);
        Assert.Equal(10f, level.blockRoot.ActiveBlocks[1].transform.position.x, 3);
        Assert.Equal("B1(Clone)", level.blockRoot.ActiveBlocks[1].name);

        // Once the player is on B1, past x 5.1, the next clone, of B2, is placed centred at 20.
        Assert.True(EngineLoop.RunUntil(() => level.x >= 5.1f));
        Assert.Equal(3, level.blockRoot.ActiveBlocks.Count);
        Assert.Equal(20f, level.blockRoot.ActiveBlocks[2].transform.position.x, 3);

        // Past the first block's extended tail (5 + 10 * 0.5) it goes; the player keeps running on the next floor.
        Assert.True(EngineLoop.RunUntil(() => level.x >= 10.1f));
        // One step, so that the destroyed B0 compares equal to null.
        EngineLoop.Step();
        Assert.True(b0 == null);
        Assert.Equal("B1(Clone)", level.blockRoot.ActiveBlocks[0].name);
        Assert.True(level.player.IsGrounded());

        // No template is left after B2, and once its tail (x 25) is in view the level ends.
        Assert.True(EngineLoop.RunUntil(() => level.manager.isEnd, 20f));
        Assert.True(level.blockRoot.isBlockEnd);
        Assert.True(level.camera.WorldToViewportPoint(new Vector3(25f, 0f, 0f)).x <= 1f);
        Assert.InRange(level.x, 19f, 21f);
        // The level only ever leaves Running to end, so just two state changes are recorded.
        Assert.Equal("Running: 1;End: 4;", Run.Global<string>("STATES"));
    }

    [Fact]
    public void T1_PickupsTrapsEnemiesAndDashPadsSendTheirEventsToLua()
    {
        using Level level = new Level();
        Transform floor = Level.Floor(level.root.transform, -10f, 200f).transform;
        // The coin, trap, boss and dash pad sit at x 3, 6, 9 and 12, so the running player meets
        // them one after another.
        TBonusEntity coin = Level.Entity<TBonusEntity>(level.root.transform, "Coin", 3f);
        coin.key = "coin";
        TTrapEntity trap = Level.Entity<TTrapEntity>(level.root.transform, "Trap", 6f);
        TAttackableEntity boss = Level.Entity<TAttackableEntity>(level.root.transform, "Boss", 9f);
        boss.key = "boss";
        boss.value = 2f;
        Level.Entity<TDashTrigger>(level.root.transform, "DashPad", 12f);
        List<string> bonuses = new List<string>();
        // onBonus is static and would outlive this test, so the finally block clears it.
        TBonusEntity.onBonus = name => bonuses.Add(name);
        try
        {
            level.Start();
            Assert.True(trap.mainAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle_hold_0"));

            // The coin at x 3 is taken before the player reaches x 4; it is destroyed, reports its
            // name to onBonus, and sends Lua event 11 with its key and 1.0.
            Assert.True(EngineLoop.RunUntil(() => level.x >= 4f));
            EngineLoop.Step();
            Assert.True(coin == null);
            Assert.Equal(new[] { "Coin" }, bonuses);
            Assert.Equal("11:coin:1.0;", Run.Global<string>("ENTITY_EVENTS"));

            // The trap arms within 1.5 units, and hurts once however often it is touched.
            Assert.True(EngineLoop.RunUntil(() => level.x >= 4.6f));
            Assert.True(trap.mainAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle_hold_1"));
            Assert.True(EngineLoop.RunUntil(() => level.x >= 7.2f));
            // Putting the player back at x 5 makes it run through the trap a second time, and the
            // unchanged event string shows the hurt is not repeated.
            level.player.transform.position = new Vector3(5f, 0.625f, 0f);
            Assert.True(EngineLoop.RunUntil(() => level.x >= 7.2f));
            Assert.Equal("11:coin:1.0;7:Trap:0.25;", Run.Global<string>("ENTITY_EVENTS"));

            Assert.True(EngineLoop.RunUntil(() => level.x >= 9.5f));
            Assert.True(boss.mainAnimator.GetCurrentAnimatorStateInfo(0).IsName("Idle_hold_1"));
            // Reaching the boss sets the player's attack trigger and sends event 13 with the
            // boss's key and its value of 2.
            Assert.True(level.player.mainAnimator.GetBool(TEntityDefine.ANIME_HASH_ATTACK_TRIGGER));
            Assert.Equal("11:coin:1.0;7:Trap:0.25;13:boss:2.0;", Run.Global<string>("ENTITY_EVENTS"));

            // The dash pad pushes along its right for 0.8 s and leaves a ghost trail.
            Assert.True(EngineLoop.RunUntil(() => level.x >= 11.6f));
            EngineLoop.RunFrames(3);
            Assert.True(level.player.rig.velocity.x > 5.5f, "pad speed " + level.player.rig.velocity.x);
            Assert.True(level.player.GetComponent<AfterImageEffects>()._OpenAfterImage);
            Assert.Equal("11:coin:1.0;7:Trap:0.25;13:boss:2.0;12:DashPad:0.0;", Run.Global<string>("ENTITY_EVENTS"));
            Level.Seconds(1f);
            // A second after the pad, the speed has fallen back below 4.
            Assert.True(level.player.rig.velocity.x < 4f);
        }
        finally
        {
            TBonusEntity.onBonus = null;
        }
    }

    // Records the player's x velocity after each physics step of the player.
    private sealed class VelocityLog : MonoBehaviour
    {
        public TPlayerEntity player;
        public readonly List<float> speeds = new List<float>();

        private void FixedUpdate()
        {
            speeds.Add(player.rig.velocity.x);
        }
    }

    /// <summary>
    /// An action aimed at the player, built as an AddPlayerAction block root event.
    /// </summary>
    private static TActionEvent PlayerAction(int type)
    {
        return new TActionEvent { blockRootEventType = BlockEventType.AddPlayerAction, playerActionType = type };
    }

    /// <summary>
    /// A Lua event, which reaches Dispatcher as event 7001 with this type and parameter.
    /// </summary>
    private static TActionEvent LuaEvent(int type, string param)
    {
        return new TActionEvent { blockRootEventType = BlockEventType.SendLuaEvent, luaEventType = type, luaEventParam = param };
    }

    [Fact]
    public void T1_ScriptedTriggersAndEventBlocksRunTheirActions()
    {
        using Level level = new Level();
        level.BlockRoot(BlockGenerateMode.DefaultPrefabs, BlockWrapMode.Normal);
        // B0 spans -5 to 15 and is centred at 5, so the magnet at local -4 sits at world x 1, the
        // gate at x 3 and the sign at x 7.
        TPlatformBlock b0 = level.Block<TPlatformBlock>("B0", -5f, 20f);
        TEventTriggerEntity magnet = Level.Entity<TEventTriggerEntity>(b0.transform, "Magnet", -4f);
        TActionEvent attract = PlayerAction(TPlayerActionType.TranslateEntity);
        attract.duration = 1f;
        attract.attractBonusDistance = 6f;
        magnet.blockRootEvents.Add(attract);
        TBonusEntity gem = Level.Entity<TBonusEntity>(b0.transform, "Gem", 0f);
        // The gem is moved to world (5, 3), above the player's path, so only the magnet's pull can
        // bring it to the player.
        gem.transform.position = new Vector3(5f, 3f, 0f);
        gem.key = "gem";
        gem.attractable = true;
        TEventTriggerEntity gate = Level.Entity<TEventTriggerEntity>(b0.transform, "Gate", -2f);
        gate.blockRootEvents.Add(new TActionEvent { blockRootEventType = BlockEventType.ChangeBlockWrapMode, blockWrapMode = BlockWrapMode.Loop });
        gate.blockRootEvents.Add(LuaEvent(3, "x"));
        TEventCommonTriggerEntity sign = Level.Entity<TEventCommonTriggerEntity>(b0.transform, "Sign", 2f);
        // The near list runs once the player is within 2 units of the sign, at x 5; the touch list
        // runs when the player touches it.
        EntityPhaseEvent near = new EntityPhaseEvent { entityPhase = TEntityPhase.OnUpdateDistanceFromPlayer, floatValue = 2f };
        TActionEvent bonus = PlayerAction(TPlayerActionType.GetBonus);
        bonus.intValue = 5;
        near.blockRootEvents.Add(bonus);
        EntityPhaseEvent touch = new EntityPhaseEvent { entityPhase = TEntityPhase.OnTriggerEnter2D };
        touch.blockRootEvents.Add(LuaEvent(4, "y"));
        TActionEvent dash = PlayerAction(TPlayerActionType.Dash);
        dash.forceFactor = 3f;
        dash.duration = 0.25f;
        touch.blockRootEvents.Add(dash);
        sign.entityPhaseEvents.Add(near);
        sign.entityPhaseEvents.Add(touch);
        TEventBlock b1 = level.Block<TEventBlock>("B1", 15f, 10f);
        // The event block's heap is at x 15, and passing it sends a hurt of 0.5.
        b1.TriggerType = TriggerType.OnPassHeap;
        TActionEvent hurt = PlayerAction(TPlayerActionType.GetHurt);
        hurt.floatValue = 0.5f;
        b1.blockRootEvents.Add(hurt);
        level.Start();
        // The log is added after Start, so it records only physics steps of the running player.
        VelocityLog log = new GameObject("VelocityLog").AddComponent<VelocityLog>();
        log.player = level.player;

        // The magnet pulls the attractable gem out of its block (out of reach, up in the air) to the player.
        Assert.True(EngineLoop.RunUntil(() => magnet == null));
        EngineLoop.RunFrames(3);
        Assert.True(gem.attracting);
        // While attracted, the gem is moved out of its block to the level root.
        Assert.Equal(level.root.transform, gem.transform.parent);
        Assert.True(EngineLoop.RunUntil(() => gem == null));
        Assert.Equal("11:gem:1.0;", Run.Global<string>("ENTITY_EVENTS"));

        // The gate: its wrap mode change and Lua event (without the entity) on the first touch, then it goes.
        Assert.True(EngineLoop.RunUntil(() => gate == null));
        // The gate applies its wrap mode change and sends its Lua event without the entity, so the
        // last field reads false.
        Assert.Equal(BlockWrapMode.Loop, level.blockRoot.blockWrapMode);
        Assert.Equal("7001:3:x:false;", Run.Global<string>("LUA_EVENTS"));

        // The sign: its near list once within 2 units, its touch list (a Lua event with the entity, a dash) on touch.
        Assert.True(EngineLoop.RunUntil(() => level.x >= 5.1f));
        // At x 5.1 the player is within 2 units of the sign at x 7, so the near list's bonus event
        // has already arrived.
        Assert.Equal("11:gem:1.0;8:Sign:0.0;", Run.Global<string>("ENTITY_EVENTS"));
        Assert.True(EngineLoop.RunUntil(() => sign == null));
        // The touch sends its Lua event with the entity, so its last field reads true.
        Assert.Equal("7001:3:x:false;7001:4:y:true;", Run.Global<string>("LUA_EVENTS"));
        Level.Seconds(0.5f);
        // 0.25 s of dash at 0.02 s a step: 12 steps faster than the run, the entry being stepped once a step.
        Assert.Equal(12, log.speeds.FindAll(v => v > 4.5f).Count);

        // The event block hurts the player once its heap is passed.
        Assert.True(EngineLoop.RunUntil(() => level.x >= 15.5f, 20f));
        EngineLoop.Step();
        Assert.Equal("11:gem:1.0;8:Sign:0.0;7:B1(Clone):0.5;", Run.Global<string>("ENTITY_EVENTS"));
        // A hurt of 0.5 leaves the run going.
        Assert.Equal(GameState.Running, level.manager.state);
    }

    /// <summary>
    /// Creates a clip on the track with the given start and duration and returns its asset, so that
    /// a test can set the clip's fields.
    /// </summary>
    private static T Clip<T>(TrackAsset track, double start, double duration) where T : PlayableAsset
    {
        TimelineClip clip = track.CreateClip<T>();
        clip.start = start;
        clip.duration = duration;
        return (T)clip.asset;
    }

    [Fact]
    public void T1_StoryBlockPlaysItsCutsceneWhenPassedAndHandsBackToTheRun()
    {
        using Level level = new Level();
        level.BlockRoot(BlockGenerateMode.DefaultPrefabs, BlockWrapMode.Normal);
        level.Block<TPlatformBlock>("B0", -5f, 10f);
        // The story block's heap is at x 5, where B0 ends, and passing it starts the cutscene.
        TStoryBlock story = level.Block<TStoryBlock>("Story", 5f, 10f);
        story.storyTriggerType = TriggerType.OnPassHeap;
        Level.Child(story.transform, "StoryCam", Vector3.zero).AddComponent<CinemachineVirtualCamera>();
        TimelineAsset cutscene = ScriptableObject.CreateInstance<TimelineAsset>();
        TGManagerTrack track = cutscene.CreateTrack<TGManagerTrack>("Manager");
        // The manager track's first clip switches to Story at 0 s, and the second switches back to
        // Running at 1 s.
        Clip<TGManagerClip>(track, 0.0, 0.1).state = GameState.Story;
        Clip<TGManagerClip>(track, 1.0, 0.1).state = GameState.Running;
        PlayableDirector director = Level.Child(story.transform, "Director", Vector3.zero).AddComponent<PlayableDirector>();
        // playOnAwake is off, so the cutscene waits for the block's trigger.
        director.playOnAwake = false;
        director.playableAsset = cutscene;
        level.Start();

        Assert.True(EngineLoop.RunUntil(() => level.manager.IsState(GameState.Story)));
        TBlock storyClone = level.blockRoot.ActiveBlocks[1];
        Assert.Equal("Story(Clone)", storyClone.name);
        // The story begins as the heap at x 5 is passed, within 0.3 units of it.
        Assert.InRange(level.x, 5f, 5.3f);
        Assert.Equal(storyClone.GetComponentInChildren<CinemachineVirtualCamera>(), VirtualCameraSwitcher.current);
        // The block's virtual camera becomes the current one, at the live priority, and follows
        // the manager's camera spot.
        Assert.Equal(VirtualCameraSwitcher.LivePriority, VirtualCameraSwitcher.current.Priority);
        Assert.Equal(level.manager.cameraSpot, VirtualCameraSwitcher.current.Follow);

        // The cutscene holds the player while the manual director advances with the physics steps.
        float held = level.x;
        Level.Seconds(0.5f);
        Assert.Equal(held, level.x, 3);
        Assert.False(level.player.rig.simulated);
        Assert.False(level.player.simulatedX);
        Assert.True(level.player.capsuleCollider2d.isTrigger);

        Assert.True(EngineLoop.RunUntil(() => level.manager.isRunning));
        // The switch back to Running comes when the director's time reaches the second clip, near
        // 1 s.
        Assert.InRange(storyClone.GetComponentInChildren<PlayableDirector>().time, 1.0, 1.05);
        Level.Seconds(0.5f);
        Assert.True(level.x > held + 1f);
        // STATES records Running, Story, and Running again, one entry for each change.
        Assert.Equal("Running: 1;Story: 3;Running: 1;", Run.Global<string>("STATES"));
    }

    [Fact]
    public void T1_TimelineTracksDriveTheManagerAndThePlayer()
    {
        using Level level = new Level();
        Level.Floor(level.root.transform, -10f, 200f);
        level.Start();
        // The seat is at (2, 3); the timeline root is at x 10 and the anchor 2 units right of it,
        // at x 12.
        Transform seat = Level.Child(level.root.transform, "Seat", new Vector3(2f, 3f, 0f)).transform;
        Transform timelineRoot = Level.Child(level.root.transform, "TimelineRoot", new Vector3(10f, 0f, 0f)).transform;
        Transform anchor = Level.Child(timelineRoot, "Anchor", new Vector3(2f, 0f, 0f)).transform;
        anchor.gameObject.AddComponent<UnityEngine.Animations.PositionConstraint>();

        TimelineAsset cutscene = ScriptableObject.CreateInstance<TimelineAsset>();
        TGManagerTrack manager = cutscene.CreateTrack<TGManagerTrack>("Manager");
        Clip<TGManagerClip>(manager, 0.0, 0.1).state = GameState.Story;
        // The clip at 0.2 s turns checkPlayerOutOfSight off.
        TGManagerClip sight = Clip<TGManagerClip>(manager, 0.2, 0.1);
        sight.changeType = TGManagerTrackChangeType.CheckPlayerOutOfSight;
        sight.checkPlayerOutOfSight = false;
        TGPlayerBindingTrack binding = cutscene.CreateTrack<TGPlayerBindingTrack>("Binding");
        // The binding clip, from 0 to 0.5 s, parents the player under whatever the exposed name
        // "Seat" resolves to.
        Clip<TGPlayerBindingClip>(binding, 0.0, 0.5).parent = new ExposedReference<Transform> { exposedName = "Seat" };
        TGPlayerAnchoredTrack anchored = cutscene.CreateTrack<TGPlayerAnchoredTrack>("Anchored");
        TGPlayerAnchoredClip anchoredClip = Clip<TGPlayerAnchoredClip>(anchored, 0.6, 0.3);
        anchoredClip.timelineRoot = new ExposedReference<Transform> { exposedName = "Root" };
        anchoredClip.anchored = new ExposedReference<Transform> { exposedName = "Anchor" };
        TGPlayerActionTrack action = cutscene.CreateTrack<TGPlayerActionTrack>("Action");
        // The two action clips overlap from 2 to 3 s, which gives a cross-fade between a running
        // factor of 1 and 2 and an animator speed of 1 and 3.
        TGPlayerActionClip slow = Clip<TGPlayerActionClip>(action, 1.0, 2.0);
        slow.runningFactor = 1f;
        slow.animatorSpeedFactor = 1f;
        TGPlayerActionClip fast = Clip<TGPlayerActionClip>(action, 2.0, 2.0);
        fast.runningFactor = 2f;
        fast.animatorSpeedFactor = 3f;
        TestControlTrack test = cutscene.CreateTrack<TestControlTrack>("Test");
        // The test clips' values, 4 and 8, overlap in the same span; the mixed value is read back
        // from the log.
        Clip<TestControlClip>(test, 1.0, 2.0).value = 4f;
        Clip<TestControlClip>(test, 2.0, 2.0).value = 8f;

        // No playOnAwake is set, so the director starts on its own.
        PlayableDirector director = new GameObject("Cutscene").AddComponent<PlayableDirector>();
        director.playableAsset = cutscene;
        // The exposed names the clips use are bound to the scene objects here.
        director.SetReferenceValue("Seat", seat);
        director.SetReferenceValue("Root", timelineRoot);
        director.SetReferenceValue("Anchor", anchor);
        List<string> log = new List<string>();
        Application.LogCallback logged = (condition, stackTrace, type) => log.Add(condition);
        Application.logMessageReceived += logged;

        // The binding clip seats the player under the seat, then gives it back to its parent where it was left.
        Assert.True(EngineLoop.RunUntil(() => director.time >= 0.3));
        Assert.True(level.manager.isInStory);
        Assert.Equal(seat, level.player.transform.parent);
        // Seated, the player takes the seat's position (2, 3).
        Assert.Equal(new Vector3(2f, 3f, 0f), level.player.transform.position);
        Assert.False(TinyGameManager.checkPlayerOutOfSight);
        Assert.True(EngineLoop.RunUntil(() => director.time >= 0.7));
        Assert.Equal(level.root.transform, level.player.transform.parent);
        // After the binding clip ends, the player is back under the level root and stays at (2, 3)
        // in the world.
        Assert.Equal(new Vector3(2f, 3f, 0f), level.player.transform.position);

        // Before the action track's first clip the player keeps its normal speed.
        Assert.Equal(1f, level.player.runningFactor);
        Assert.Equal(1f, level.player.mainAnimator.speed);

        // The anchored clip moves the timeline root so that the anchor sits on the player; its end drops the constraint.
        Assert.Equal(new Vector3(0f, 3f, 0f), timelineRoot.position);
        Assert.Equal(level.player.transform.position, anchor.position);
        Assert.True(EngineLoop.RunUntil(() => director.time >= 1.0));
        // One more step after the anchored clip ends, before checking that its constraint is gone.
        EngineLoop.Step();
        Assert.Null(anchor.GetComponent<UnityEngine.Animations.PositionConstraint>());

        // Half way through the cross-fade the mixers give the mean of the two clips.
        Assert.True(EngineLoop.RunUntil(() => director.time >= 2.5));
        // At 2.5 s both clips weigh a half: the running factor is (1 + 2) / 2 = 1.5, and the
        // animator speed is (1 + 3) / 2 = 2.
        Assert.Equal(1.5f, level.player.runningFactor, 2);
        Assert.Equal(2f, level.player.mainAnimator.speed, 2);
        Application.logMessageReceived -= logged;
        // The test track's mixed value, (4 + 8) / 2 = 6, shows up as a logged number.
        Assert.Contains(log, line => float.TryParse(line, out float b) && System.Math.Abs(b - 6f) < 0.1f);
    }

    [Fact]
    public void T1_ABindingClipGivesAPlayerAtTheSceneRootBackToIt()
    {
        using Level level = new Level();
        Level.Floor(level.root.transform, -10f, 200f);
        level.Start();
        // The player is moved to the scene root, keeping its world position, before the binding
        // clip takes it.
        level.player.transform.SetParent(null, true);
        Transform seat = Level.Child(level.root.transform, "Seat", new Vector3(2f, 3f, 0f)).transform;
        TimelineAsset cutscene = ScriptableObject.CreateInstance<TimelineAsset>();
        TGPlayerBindingTrack binding = cutscene.CreateTrack<TGPlayerBindingTrack>("Binding");
        Clip<TGPlayerBindingClip>(binding, 0.0, 0.5).parent = new ExposedReference<Transform> { exposedName = "Seat" };
        Clip<TGPlayerBindingClip>(binding, 0.8, 0.2);
        PlayableDirector director = new GameObject("Cutscene").AddComponent<PlayableDirector>();
        director.playableAsset = cutscene;
        director.SetReferenceValue("Seat", seat);

        Assert.True(EngineLoop.RunUntil(() => director.time >= 0.3));
        Assert.Equal(seat, level.player.transform.parent);
        Assert.True(EngineLoop.RunUntil(() => director.time >= 0.7));
        // After the seat clip ends, the player goes back to having no parent, as it had before.
        Assert.Null(level.player.transform.parent);
    }

    [Fact]
    public void T1_ViewportTestsAndFallingOutOfSightTellLuaOnce()
    {
        using Level level = new Level(2f);
        // The floor ends at x 6, so the running player falls off it.
        Level.Floor(level.root.transform, -10f, 6f);
        level.camera.transform.position = new Vector3(0f, 0f, -10f);
        level.Start();

        // The camera sees x from -10 to 10 and y from -5 to 5 around its position.
        level.manager.cameraFollow = false;
        level.camera.transform.position = new Vector3(0f, 0f, -10f);
        // With aspect 2 and size 5, x 11 maps to viewport (11 + 10) / 20 = 1.05, which is outside;
        // the margin of 0.1 takes it in.
        Assert.False(TBlockUtility.InSightHorizontal(new Vector3(11f, 0f, 0f)));
        Assert.True(TBlockUtility.InSightHorizontal(new Vector3(11f, 0f, 0f), 0.1f));
        // The one-sided checks test one bound only: x -30 passes the right bound, and y -50 passes
        // the top one.
        Assert.True(TBlockUtility.InSightRight(new Vector3(-30f, 0f, 0f)));
        Assert.False(TBlockUtility.InSightLeft(new Vector3(-10.5f, 0f, 0f)));
        Assert.True(TBlockUtility.InSight(new Vector3(9f, 4f, 0f)));
        Assert.False(TBlockUtility.InSight(new Vector3(9f, 6f, 0f)));
        Assert.False(TBlockUtility.InSightBottom(new Vector3(0f, -5.5f, 0f)));
        Assert.True(TBlockUtility.InSightTop(new Vector3(0f, -50f, 0f)));
        level.manager.cameraFollow = true;

        // Off the end of the floor the camera keeps the floor's height while the player falls out below it: one report.
        Assert.True(EngineLoop.RunUntil(() => Run.Global<string>("OUT_OF_SIGHT") != null, 10f));
        // Falling below the view reports side 1 to Lua once, and a further second adds no second
        // report.
        Assert.Equal("1;", Run.Global<string>("OUT_OF_SIGHT"));
        Assert.True(level.y < level.camera.transform.position.y - 5f);
        Level.Seconds(1f);
        Assert.Equal("1;", Run.Global<string>("OUT_OF_SIGHT"));
    }

    [Fact]
    public void T1_AWallHoldsThePlayerWhileTheCameraSpotRunsOnThenItCatchesUp()
    {
        using Level level = new Level();
        Level.Floor(level.root.transform, -10f, 200f);
        // The 1x1 wall's left face is at x 5, so the player's capsule, 0.3 units half width, stops
        // with its centre at 4.7.
        GameObject wall = Level.Child(level.root.transform, "Wall", new Vector3(5.5f, 0.5f, 0f));
        wall.layer = LayerMask.NameToLayer("Floor");
        wall.AddComponent<BoxCollider2D>();
        level.Start();

        Level.Seconds(2.5f);
        Assert.Equal(4.7f, level.x, 2);
        Assert.True(level.player.IsObstructed);
        Assert.Equal(0f, level.player.rig.velocity.x);
        // While the wall holds the player, the camera spot keeps going and gets more than 2 units
        // ahead.
        Assert.True(level.manager.cameraSpot.position.x > level.x + 2f);

        // A jump clears the wall's top at y 1; once past it, the player runs faster than the
        // normal 3 to close the gap to the camera spot.
        level.Press(KeyCode.Space);
        Assert.True(EngineLoop.RunUntil(() => level.x > 6.5f && level.player.RealOnFloor));
        Assert.False(level.player.IsObstructed);
        Assert.True(level.player.rig.velocity.x > 3.5f, "catch-up speed " + level.player.rig.velocity.x);
        float gap = level.manager.cameraSpot.position.x - level.x;
        Level.Seconds(3f);
        // Within 3 s the gap to the camera spot has at least halved.
        Assert.InRange(level.manager.cameraSpot.position.x - level.x, 0f, gap * 0.5f);
    }

    [Fact]
    public void T1_PauseAndLostControlDropTheInputs()
    {
        using Level level = new Level();
        Level.Floor(level.root.transform, -10f, 200f);
        level.Start();
        Level.Seconds(0.5f);

        // In Pause the body is not simulated and Space is ignored, so the player stays where it
        // was.
        level.manager.SetState(GameState.Pause);
        float x = level.x;
        level.Press(KeyCode.Space);
        Level.Seconds(0.5f);
        Assert.Equal(x, level.x, 3);
        Assert.False(level.player.rig.simulated);

        level.manager.SetState(GameState.Running);
        Level.Seconds(0.5f);
        // The Space pressed during the pause was not kept for later: after resuming, no jump has
        // happened.
        Assert.Equal(0, level.player.jumpCounter);
        Assert.True(level.x > x + 1f);

        // With control off, both the key and a direct Operation_Dash call are dropped.
        TinyGameManager.playerControllable = false;
        level.Press(KeyCode.Space);
        level.player.Operation_Dash();
        Level.Seconds(0.2f);
        Assert.Equal(0, level.player.jumpCounter);
        Assert.False(level.player.IsDashing());

        TinyGameManager.playerControllable = true;
        // With control back on, a direct Operation_Jump takes effect.
        level.player.Operation_Jump();
        Level.Seconds(0.1f);
        Assert.Equal(1, level.player.jumpCounter);
    }

    [Fact]
    public void T1_WrapAndGenerateModesChooseTheNextBlock()
    {
        // A bare block root, with no level, so GetNextBlockPrefab can be called directly.
        EngineLoop.Reset();
        TBlockRoot root = new GameObject("BlockRoot").AddComponent<TBlockRoot>();
        GameObject a = new GameObject("A");
        GameObject b = new GameObject("B");
        GameObject c = new GameObject("C");
        // The templates are A, B and C; the multiple-prefab list is B and C; the single prefab is
        // A.
        root.DefaultBlockPrefabs = new List<GameObject> { a, b, c };
        root.BlockPrefabs = new List<GameObject> { b, c };
        root.BlockPrefab = a;

        System.Func<TBlockRoot, int, string> next = (r, count) =>
        {
            string names = "";
            for (int i = 0; i < count; i++)
            {
                GameObject prefab = r.GetNextBlockPrefab();
                names += (prefab == null ? "-" : prefab.name) + ";";
            }
            return names;
        };
        root.blockGenerateMode = BlockGenerateMode.DefaultPrefabs;
        root.blockWrapMode = BlockWrapMode.Normal;
        // Normal wrap gives A, B and C, then null, shown as "-", and marks the end.
        Assert.Equal("A;B;C;-;-;", next(root, 5));
        Assert.True(root.isBlockEnd);

        // Setting the index to -1 starts the order again from A.
        root.DefaultBlockIndex = -1;
        root.blockWrapMode = BlockWrapMode.Loop;
        Assert.Equal("A;B;C;A;B;", next(root, 5));
        Assert.False(root.isBlockEnd);

        root.DefaultBlockIndex = -1;
        root.blockWrapMode = BlockWrapMode.LoopOne;
        // LoopOne repeats the last template once the list is used up.
        Assert.Equal("A;B;C;C;C;", next(root, 5));

        root.blockGenerateMode = BlockGenerateMode.MultipsPrefabs;
        // MultipsPrefabs cycles through BlockPrefabs, and SingleLoopPrefabs repeats BlockPrefab.
        Assert.Equal("B;C;B;", next(root, 3));
        root.blockGenerateMode = BlockGenerateMode.SingleLoopPrefabs;
        Assert.Equal("A;A;", next(root, 2));

        root.blockGenerateMode = BlockGenerateMode.MultipsPrefabs;
        root.BlockPrefabs.Clear();
        // With BlockPrefabs empty, the multiple-prefab mode throws instead of returning null.
        Assert.Throws<System.ArgumentOutOfRangeException>(() => root.GetNextBlockPrefab());
    }
}
