/*
 * Drives the fight and scene components from Lua as the game does, then asserts on their objects
 * and on Lua globals read back through Run.Global. Each fact boots through Main or FightMain,
 * which first tear down the previous test's objects, upper-case globals and game modules, so that
 * one Lua environment is closed or reused cleanly. Later chunks run in the same environment
 * through Lua, where a Lua error fails the test through MAIN_ERROR. Tests that hand C# components
 * Lua callbacks reset or clean those components at the end, so the next boot can close the
 * environment. Time is stepped with EngineLoop, or for fight scripts by advancing FtTime.time by
 * hand.
 */
using System.Collections.Generic;
using System.IO;
using AssetManagement;
using SelneRo.Fight;
using SelneRo.Fight.Util;
using SelneRo.Scene;
using UnityEngine;
using Xunit;

// F1-F4: the fight root and frame driver, the scene entity agents, the scripted motions and the fight effects, driven
// from Lua as the game drives them.
public class SelneroTests
{
    /// <summary>
    /// Counts boots in this process so each Main gets a token no earlier boot used.
    /// </summary>
    private static int s_Boots;

    // Boots the start with a game main that runs the given Lua body, and waits until that main has run. The last test's
    // objects and globals go first, so that its Lua environment can close: like xLua, it refuses while C# still holds
    // Lua callbacks (the callbacks reach C# objects through globals only, since an upvalue would tie them in a cycle
    // across the two heaps, and a test resets the components it gave callbacks to, as the game does). Should it stay
    // open all the same, the next start reuses it, and the game's modules are dropped so that the new main is loaded.
    private static void Main(string body)
    {
        // Teardown only happens when a previous test left a live Lua environment behind.
        if (LuaEnvironment.Instance != null && LuaEnvironment.Instance.LuaEnv != null)
        {
            foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
            {
                // Only root objects are destroyed, which takes their children with them. The
                // object carrying LuaEnvironment is kept so its environment can be closed or
                // reused.
                if (go.transform.parent == null && go.GetComponent<LuaEnvironment>() == null)
                {
                    Object.Destroy(go);
                }
            }
            // Destroy takes effect at the end of a frame, so two frames pass before the query
            // below.
            EngineLoop.RunFrames(2);
            // A scene query lets go of the destroyed objects.
            Object.FindObjectsOfType<GameObject>();
            // Clears globals whose names are all upper case, such as HERO or MAIN_TOKEN, but not
            // CS or mixed-case names like Fight_Update. It also drops loaded modules under "game."
            // and collects twice, so objects finalized in the first pass are freed in the second.
            LuaEnvironment.Instance.LuaEnv.DoString(@"
                for k in pairs(_G) do if type(k) == 'string' and k ~= 'CS' and k:match('^[A-Z][A-Z0-9_]*$') then _G[k] = nil end end
                for k in pairs(package.loaded) do if k:match('^game%.') then package.loaded[k] = nil end end
                collectgarbage('collect') collectgarbage('collect')");
            // The C# collector runs, then waits for finalizers, so C# wrappers let go of their Lua
            // references before the environment ticks.
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
            LuaEnvironment.Instance.LuaEnv.Tick();
        }
        // The boot's main stores this token after the body's pcall. The wait below then knows this
        // boot's main has run, not an earlier one.
        string token = "boot" + (++s_Boots);
        Run.Lua("game/main.lua", "return { main = function()\nlocal ok, err = pcall(function()\n" + body +
            "\nend)\nMAIN_ERROR = err\nMAIN_TOKEN = '" + token + "'\nend }");
        // Waits for this boot's token in the Lua globals.
        Assert.True(EngineLoop.RunUntil(() => LuaEnvironment.Instance.LuaEnv != null && Run.Global<string>("MAIN_TOKEN") == token));
        // MAIN_ERROR holds the pcall error, so any error in the body fails here.
        Assert.Null(Run.Global<string>("MAIN_ERROR"));
    }

    private static void Lua(string chunk)
    {
        // Runs a chunk in the already running environment, wrapped the same way so that a Lua
        // error fails the test.
        LuaEnvironment.Instance.LuaEnv.DoString("local ok, err = pcall(function()\n" + chunk + "\nend) MAIN_ERROR = err");
        Assert.Null(Run.Global<string>("MAIN_ERROR"));
    }

    // MapFtingPro keeps its root in a static singleton for the life of the process; a test starts a new one, since
    // the engine's reset destroyed the old root.
    private static void NewFightRoot()
    {
        // The type is reached by name through MapftingAssets' assembly, and its private static
        // _instance is set to null, so the next access builds a root in the fresh scene.
        System.Type type = typeof(MapftingAssets).Assembly.GetType("SelneRo.Mapfting.MapFtingPro");
        type.GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
    }

    // A new fight root whose entity and fight parts Lua main wakes before the rest of its body.
    private static void FightMain(string body)
    {
        // The fight root is cleared before the boot, so AwakeEntity and AwakeFight in the main run
        // on a new one.
        NewFightRoot();
        // Fight_Update is defined as an empty global first, because the frame driver calls it each
        // frame (F1 counts those calls).
        Main(@"
            function Fight_Update() end
            local pro = CS.SelneRo.Mapfting.MapFtingPro.instance
            pro:AwakeEntity()
            pro:AwakeFight()
" + body);
    }

    private static float Number(string name)
    {
        // Lua numbers are read back as float. Callers compare them with a precision argument where
        // rounding matters.
        return Run.Global<float>(name);
    }

    // An asset file in the data folder, where the asset manager reads assets outside the bundles.
    private static void AssetFile(string name, string text)
    {
        // The file is written under Application.dataPath with its folders.
        Run.WriteFiles(Application.dataPath, name, text);
    }

    private static AnimationClip Clip(string name)
    {
        // A clip that carries only a name, enough to fill and identify controller slots.
        return new AnimationClip { name = name };
    }

    [Fact]
    public void F2_MoveAgentWalksAPathPointOverTheFloorAndTellsLuaWhenItStartsAndStops()
    {
        // At speed 7 with 0.1 s updates, each update moves 0.7. Fourteen updates reach 9.8 (X14),
        // and the fifteenth stops at the target 10 rather than overshooting to 10.5. The floor box
        // is 2 high and centred at 0, so the hero stands at y 1.
        Main(@"
            local floor = CS.UnityEngine.GameObject('floor')
            floor.layer = CS.UnityEngine.LayerMask.NameToLayer('Floor')
            floor:AddComponent(typeof(CS.UnityEngine.BoxCollider)).size = CS.UnityEngine.Vector3(100, 2, 100)
            local hero = CS.UnityEngine.GameObject('hero')
            local agent = CS.SelneRo.Scene.EtMoveAgent(hero)
            agent.MoveSpeed = 7
            BEGIN, ENDS = 0, 0
            agent.OnBeginMove = function() BEGIN = BEGIN + 1 end
            agent.OnEndMove = function() ENDS = ENDS + 1 end
            agent:PathPointMove(10, 0, 0)
            for i = 1, 14 do agent:Update(0.1, i * 0.1) end
            X14 = hero.transform.position.x
            agent:Update(0.1, 1.5)
            X15, Y15, ENDS15 = hero.transform.position.x, hero.transform.position.y, ENDS
            agent:Update(0.1, 1.6)");

        Assert.Equal(9.8f, Number("X14"), 3);
        Assert.Equal(10f, Number("X15"), 4);
        Assert.Equal(1f, Number("Y15"), 4);
        // The begin callback is counted once for the whole path.
        Assert.Equal(1, Run.Global<int>("BEGIN"));
        // The update that arrives at 10 does not report the end yet. The extra update at 1.6
        // reports it exactly once.
        Assert.Equal(0, Run.Global<int>("ENDS15"));
        Assert.Equal(1, Run.Global<int>("ENDS"));
    }

    [Fact]
    public void F2_ALocalPlayerWalkingIntoASkipGateStartsItsJumpFacingTheLandingAndLockingMovement()
    {
        NewFightRoot();
        // Only AwakeEntity runs here. NavMoveOffset(-2.9) places the hero's controller left of the
        // jump gate at the origin, and the play-effect zone sits at x 5.
        Main(@"
            function Fight_Update() end
            CS.SelneRo.Mapfting.MapFtingPro.instance:AwakeEntity()
            HERO = CS.SelneRo.Scene.GameEntity('x')
            HERO:InitByLua('hero', 1, 'c1')
            HERO:Live(true)
            MOVE = HERO.moveAgent
            MOVE:CreatCharacterCtrl(CS.UnityEngine.GameObject.Find('hero'))
            MOVE:NavMoveOffset(-2.9, 0, 0)
            JUMPS = {}
            JUMP = HERO:GetSkipAgent(function(id) end, function(code) JUMPS[#JUMPS + 1] = code end)
            EFFECTS = {}
            HERO.triggerAgent.triggerEnter = function(kind, asset) EFFECTS[#EFFECTS + 1] = kind .. ':' .. asset end

            local link = CS.UnityEngine.GameObject('link')
            link:AddComponent(typeof(CS.UnityEngine.BoxCollider))
            local links = link:AddComponent(typeof(CS.AutoJumpLinks))
            links.start = CS.UnityEngine.GameObject('start').transform
            links['end'] = CS.UnityEngine.GameObject('end').transform
            links['end'].position = CS.UnityEngine.Vector3(5, 0, 5)
            links.configCode = 7

            local zone = CS.UnityEngine.GameObject('zone')
            zone.tag = 'SceneTrigger'
            zone.transform.position = CS.UnityEngine.Vector3(5, 0, 0)
            zone:AddComponent(typeof(CS.UnityEngine.BoxCollider))
            local effect = zone:AddComponent(typeof(CS.PlayEffectTrigger))
            effect.curTriggerType = CS.Trigger.TriggerType.PlayEffect
            effect.assetName = 'fx/rain.prefab'");
        EngineLoop.Step();
        GameObject hero = GameObject.Find("hero");
        // Each step moves the controller by dx through Lua and then steps one frame, so triggers
        // see every position.
        System.Action<int, float> walk = (steps, dx) =>
        {
            for (int i = 0; i < steps; i++)
            {
                Lua("MOVE:NavMoveOffset(" + dx.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", 0, 0)");
                EngineLoop.Step();
            }
        };

        // The capsule (radius 0.5) meets the gate's unit box from x -1 on: the jump faces the landing from where it is.
        walk(3, 0.5f);
        // After three steps of 0.5 from -2.9 the capsule centre is at -1.4, short of the gate. The
        // fourth step takes it to -0.9.
        Assert.Empty(Run.Global<int[]>("JUMPS"));
        walk(1, 0.5f);
        Assert.Equal(new[] { 7 }, Run.Global<int[]>("JUMPS"));
        Assert.True(Run.Global<EtMoveAgent>("MOVE").LockMove);
        // The expected facing is the flat direction from the hero's current position to the
        // landing at (5, 0, 5). Only x and z are checked.
        Vector3 landing = (new Vector3(5f, 0f, 5f) - hero.transform.position).normalized;
        Assert.Equal(landing.x, hero.transform.forward.x, 3);
        Assert.Equal(landing.z, hero.transform.forward.z, 3);

        // Out of the gate and back in from the far side: the same start does not jump again. On to the play-effect zone.
        walk(4, 0.5f);
        // Four steps forward put the centre at 1.1, and two back bring it to 0.1, inside the gate
        // again from the far side.
        walk(2, -0.5f);
        Assert.Equal(new[] { 7 }, Run.Global<int[]>("JUMPS"));
        Assert.Empty(Run.Global<string[]>("EFFECTS"));
        // Eight more steps take the centre to 4.1, so the capsule's edge at 4.6 overlaps the zone
        // box spanning 4.5 to 5.5. The kind arrives as the number 1 with the asset name.
        walk(8, 0.5f);
        Assert.Equal(new[] { "1:fx/rain.prefab" }, Run.Global<string[]>("EFFECTS"));
        // Resetting the agents and cleaning the entity releases the Lua callbacks they hold, so
        // the next boot can close this environment.
        Lua("HERO.triggerAgent:Resetx() JUMP:Reset() HERO:CSClean()");
    }

    [Fact]
    public void F2_TriggerAgentCallsEnterAndExitOnceEachTimeTheFocusCrossesItsDistance()
    {
        // The trigger distance passed is 1, and enter and exit only count calls in Lua globals.
        Main(@"
            FOCUS = CS.UnityEngine.GameObject('focus').transform
            CS.SelneRo.Scene.ETBoundAgent.SetFouceTarget(FOCUS)
            AGENT = CS.UnityEngine.GameObject('npc'):AddComponent(typeof(CS.SelneRo.Scene.EtTriggerAgent))
            AGENT.visible = true
            ENTERS, EXITS = 0, 0
            AGENT:SetTriigerLocal(function() ENTERS = ENTERS + 1 end, function() EXITS = EXITS + 1 end, 1)");
        EtTriggerAgent agent = Run.Global<EtTriggerAgent>("AGENT");
        Transform focus = Run.Global<Transform>("FOCUS");
        // Moves the focus, then runs four frames with an UpdateEx after each, so a crossing has
        // several chances to be reported more than once.
        System.Action<float> frames = x =>
        {
            focus.position = new Vector3(x, 0, 0);
            for (int i = 0; i < 4; i++)
            {
                EngineLoop.Step();
                agent.UpdateEx();
            }
        };

        // At 0.5 the focus is within the distance of 1, so enter fires once.
        frames(0.5f);
        Assert.Equal(1, Run.Global<int>("ENTERS"));
        Assert.Equal(0, Run.Global<int>("EXITS"));
        frames(2f);
        Assert.Equal(1, Run.Global<int>("EXITS"));
        // Coming back to 0.9 counts as a new entry, bringing the enter count to 2.
        frames(0.9f);
        Assert.Equal(2, Run.Global<int>("ENTERS"));
        agent.visible = false;
        // With the agent invisible, moving out to 3 reports no exit, so the exit count stays 1.
        frames(3f);
        Assert.Equal(1, Run.Global<int>("EXITS"));
        // Resetx releases the enter and exit callbacks before the next boot.
        Lua("AGENT:Resetx()");
    }

    [Fact]
    public void F2_ReflectiveAgentClearsAHitFlashOnTimeButKeepsAStateTintThatFollowsIt()
    {
        // The material starts with black flash colour and range 0, so every later value comes from
        // the agent.
        Main(@"
            local skin = CS.UnityEngine.GameObject('body'):AddComponent(typeof(CS.UnityEngine.SkinnedMeshRenderer))
            skin.sharedMaterial = CS.UnityEngine.Material(CS.UnityEngine.Shader.Find('Standard'))
            skin.sharedMaterial:SetColor('_FlashColor', CS.UnityEngine.Color.black)
            skin.sharedMaterial:SetFloat('_ColorRange', 0)
            MATERIAL = skin.sharedMaterial
            AGENT = CS.SelneRo.Scene.EtReflectiveAgent()
            AGENT.renderer = skin
            AGENT:PlayHitWither(0.5, 0.3)");
        EtReflectiveAgent agent = Run.Global<EtReflectiveAgent>("AGENT");
        Material material = Run.Global<Material>("MATERIAL");
        // Steps frames until the requested game time has passed, feeding each frame's delta and
        // time to the agent's Update.
        System.Action<float> frames = seconds =>
        {
            float begun = Time.time;
            while (Time.time - begun < seconds)
            {
                EngineLoop.Step();
                agent.Update(Time.deltaTime, Time.time);
            }
        };

        // The hit flash applies its first argument, 0.5, as the colour range immediately.
        Assert.Equal(0.5f, material.GetFloat("_ColorRange"));
        frames(0.4f);
        // After 0.4 s, past the flash's 0.3 s, the range is back to 0.
        Assert.Equal(0f, material.GetFloat("_ColorRange"));

        // A state tint that starts 0.1 s after a hit flash stays until it is cancelled.
        Lua("AGENT:PlayHitWither(0.5, 0.3)");
        frames(0.1f);
        Lua("AGENT:OnReflective(1, 2)");
        frames(0.4f);
        // Measured from the second flash, 0.5 s have passed, beyond its 0.3 s. The state tint's
        // range 2 and red colour are still in place.
        Assert.Equal(2f, material.GetFloat("_ColorRange"));
        Assert.Equal(Color.red, material.GetColor("_FlashColor"));
        Lua("AGENT:CanelReflective()");
        // Cancelling takes the range straight to 0 without a frame step.
        Assert.Equal(0f, material.GetFloat("_ColorRange"));
    }

    [Fact]
    public void F2_AnimAgentTakesTheCachedControllerAndPreloadsClipsIntoItsSlots()
    {
        Main("");
        // Puts a controller named HeroF2, with the slots Idle, Run and Attack, into the asset
        // cache. Its load then needs no file.
        Run.Cached("HeroF2", new RuntimeAnimatorController("HeroF2", Clip("Idle"), Clip("Run"), Clip("Attack")));
        // Empty anim files at these paths are enough for the preload to produce clips named after
        // them.
        AssetFile("anim/f2_Idle.anim", "");
        AssetFile("anim/f2_Run.anim", "");
        // The preload list takes entries as "path;slot". The controller request finds the cached
        // asset.
        Lua(@"
            local agent = CS.SelneRo.Scene.EtAnimAgent()
            local body = CS.UnityEngine.GameObject('body')
            agent:InitAnimator(body)
            OK, FAILED, DONE = 0, 0, 0
            agent:SetControllerAsync('ctrl/HeroF2.controller', function() OK = OK + 1 end, function() FAILED = FAILED + 1 end)
            agent:PreLoadAnims('', 'anim/f2_Idle.anim;Idle', function() DONE = DONE + 1 end)
            AGENT, BODY = agent, body");
        EtAnimAgent agent = Run.Global<EtAnimAgent>("AGENT");
        Animator animator = Run.Global<GameObject>("BODY").GetComponent<Animator>();

        // The success callback has already run with no frame step, so the cached controller is
        // taken at once.
        Assert.Equal(1, Run.Global<int>("OK"));
        Assert.Equal("HeroF2", animator.runtimeAnimatorController.name);
        // The preload finishes over frames, and the agent's Update is called each frame until the
        // done callback has run.
        Assert.True(EngineLoop.RunUntil(() =>
        {
            agent.Update();
            return Run.Global<int>("DONE") == 1;
        }));
        // After preloading, the animator holds an override controller whose Idle slot is the
        // loaded clip.
        AnimatorOverrideController overrides = (AnimatorOverrideController)animator.runtimeAnimatorController;
        Assert.Equal("f2_Idle", overrides["Idle"].name);
        // A path in another folder with the same file name returns 1 here.
        Assert.Equal(1, agent.AssembleAnimation("x/f2_Idle.anim", "Idle"));

        // A second preload fills other slots of the same controller.
        Lua("AGENT:PreLoadAnims('', 'anim/f2_Run.anim;Run', function() DONE = DONE + 1 end)");
        Assert.True(EngineLoop.RunUntil(() =>
        {
            agent.Update();
            return Run.Global<int>("DONE") == 2;
        }));
        Assert.Equal("f2_Run", overrides["Run"].name);
        // The second preload leaves the first slot's clip in place.
        Assert.Equal("f2_Idle", overrides["Idle"].name);

        // A clip the agent already loaded is taken from its cache.
        Assert.Equal(2, agent.AssembleAnimation("anim/f2_Run.anim", "Attack"));
        Assert.Equal("f2_Run", overrides["Attack"].name);
    }

    [Fact]
    public void F2_PreloadWithoutClipsCallsBackOnceAndUnknownControllersFail()
    {
        Main("");
        // The controller is handed to Lua as a global from C#, not through an asset load.
        LuaEnvironment.Instance.LuaEnv.Global.Set("BARE", new RuntimeAnimatorController("Bare", Clip("Idle")));
        // "no-slot" has no ";slot" part, so no clip is loaded. A controller path that has no asset
        // takes the failure callback, and its success callback is nil.
        Lua(@"
            local agent = CS.SelneRo.Scene.EtAnimAgent()
            agent:InitAnimator(CS.UnityEngine.GameObject('body'))
            agent:LuaSetController(BARE)
            DONE, FAILED = 0, 0
            agent:PreLoadAnims('anim/pack.asset', 'no-slot', function() DONE = DONE + 1 end)
            agent:SetControllerAsync('ctrl/Missing.controller', nil, function() FAILED = FAILED + 1 end)
            AGENT = agent");
        EtAnimAgent agent = Run.Global<EtAnimAgent>("AGENT");
        for (int i = 0; i < 5; i++)
        {
            EngineLoop.Step();
            agent.Update();
        }

        // Over five frames the done callback runs exactly once, and so does the failure callback.
        Assert.Equal(1, Run.Global<int>("DONE"));
        Assert.Equal(1, Run.Global<int>("FAILED"));
        // A slot the controller lacks returns 0.
        Assert.Equal(0, agent.AssembleAnimation("anim/x.anim", "NoSuchSlot"));
    }

    [Fact]
    public void F2_HealthBarFillsByValueAndFadesAndShrinksWithCameraDistance()
    {
        // The head component is added while its object is inactive, so the images are assigned
        // before the object is activated and its Awake runs.
        Main(@"
            local bar = CS.UnityEngine.GameObject('bar', typeof(CS.UnityEngine.RectTransform))
            local fill = CS.UnityEngine.GameObject('fill', typeof(CS.UnityEngine.RectTransform)):AddComponent(typeof(CS.UnityEngine.UI.Image))
            fill.rectTransform.sizeDelta = CS.UnityEngine.Vector2(200, 20)
            local hit = CS.UnityEngine.GameObject('hit', typeof(CS.UnityEngine.RectTransform)):AddComponent(typeof(CS.UnityEngine.UI.Image))
            bar:SetActive(false)
            local head = bar:AddComponent(typeof(CS.SelneRo.Scene.EntityHead))
            head.progress_img = fill
            head.progress_hit_img = hit
            bar:SetActive(true)
            local cam = CS.UnityEngine.GameObject('cam'):AddComponent(typeof(CS.UnityEngine.Camera))
            head.SceneCamera = cam
            local target = CS.UnityEngine.GameObject('target').transform
            target.position = CS.UnityEngine.Vector3(0, 0, 35.6)
            head:SetTarget(target)
            head:SetCurMax(50, 200)
            HEAD, FILL, HIT = head, fill, hit");
        EngineLoop.Step();

        EntityHead head = Run.Global<EntityHead>("HEAD");
        // A value of 50 out of 200 fills a quarter of the bar.
        Assert.Equal(0.25f, Run.Global<UnityEngine.UI.Image>("FILL").fillAmount);
        UnityEngine.UI.Image hit = Run.Global<UnityEngine.UI.Image>("HIT");
        Assert.True(hit.enabled);
        // The hit image sits at the fill's edge: 0.25 of the 200-wide fill is 50.
        Assert.Equal(50f, hit.rectTransform.anchoredPosition.x);
        // With the camera at the origin and the target 35.6 away along z, the test expects alpha
        // 0.5 and a scale of 1.8.
        Assert.Equal(0.5f, head.GetComponent<CanvasGroup>().alpha, 3);
        Assert.Equal(1.8f, head.transform.localScale.x, 3);
        // The bar takes the target's depth.
        Assert.Equal(35.6f, head.transform.position.z, 3);

        head.SetCurMax(200, 200);
        // A full bar, 200 of 200, disables the hit image.
        Assert.False(hit.enabled);
    }

    [Fact]
    public void F2_ConstraintAgentFollowsTheLastSourceItIsGiven()
    {
        // Two sources are given in turn, and only the last should remain.
        Main(@"
            local agent = CS.UnityEngine.GameObject('rider'):AddComponent(typeof(CS.SelneRo.Scene.EtConstraintAgent))
            agent:OnSetSource(CS.UnityEngine.GameObject('mount').transform)
            agent:OnSetSource(CS.UnityEngine.GameObject('seat').transform)
            AGENT = agent");
        UnityEngine.Animations.ParentConstraint constraint = Run.Global<EtConstraintAgent>("AGENT").GetComponent<UnityEngine.Animations.ParentConstraint>();

        Assert.Equal(1, constraint.sourceCount);
        Assert.True(constraint.constraintActive);
        Assert.Equal("seat", constraint.GetSource(0).sourceTransform.name);
        Run.Global<EtConstraintAgent>("AGENT").Resetx();
        // Resetx turns the constraint off.
        Assert.False(constraint.constraintActive);
    }

    [Fact]
    public void F2_BoundAgentReportsAnEntityComingIntoRangeOnceUntilTheFrameResets()
    {
        // The focus is at the origin and each agent is made with 3, with the camera view check
        // off. Near is at 15, other at 10, and far, marked fierce, at 25. Their screen changes are
        // recorded in order in SEEN.
        Main(@"
            CS.SelneRo.Scene.ETBoundAgent.SetFouceTarget(CS.UnityEngine.GameObject('focus').transform)
            CS.SelneRo.Scene.ETBoundAgent.istriggered = false
            local function Bound(name, x)
                local go = CS.UnityEngine.GameObject(name)
                go.transform.position = CS.UnityEngine.Vector3(x, 0, 0)
                local agent = CS.SelneRo.Scene.ETBoundAgent(go.transform, 3)
                agent.b_cameraView = false
                return agent
            end
            SEEN = {}
            local near = Bound('near', 15)
            near.LuaScreenChange = function(inside) SEEN[#SEEN + 1] = 'near ' .. tostring(inside) end
            local other = Bound('other', 10)
            other.LuaScreenChange = function(inside) SEEN[#SEEN + 1] = 'other ' .. tostring(inside) end
            local far = Bound('far', 25)
            far.fierce = true
            far.LuaScreenChange = function(inside) SEEN[#SEEN + 1] = 'far ' .. tostring(inside) end
            near:Update()
            other:Update()
            far:Update()
            TRIGGERED = CS.SelneRo.Scene.ETBoundAgent.istriggered
            CS.SelneRo.Scene.ETBoundAgent.istriggered = false
            other:Update()");

        // The static flag is set by the first pass. The test then clears it and updates other
        // again.
        Assert.True(Run.Global<bool>("TRIGGERED"));
        // Far is not reported, and the second update of other adds nothing, so the list holds just
        // the two entries.
        Assert.Equal(new[] { "near true", "other true" }, Run.Global<string[]>("SEEN"));
    }

    [Fact]
    public void F3_MotionsAgentRunsBeatBackHitFlyBuryAndDropOnItsEntity()
    {
        // Tick advances FtTime.time by 0.1 before each Update, so ten ticks make 1 s of fight
        // time.
        Main(@"
            local function Agent(name)
                local go = CS.UnityEngine.GameObject(name)
                return CS.SelneRo.Scene.FTMotionsAgent(go.transform), go.transform
            end
            local function Tick(agent, frames)
                for i = 1, frames do
                    CS.SelneRo.Fight.Util.FtTime.time = CS.SelneRo.Fight.Util.FtTime.time + 0.1
                    agent:Update(CS.SelneRo.Fight.Util.FtTime.time, 0.1)
                end
            end
            CS.SelneRo.Fight.Util.FtTime.time = 0

            local back, backT = Agent('back')
            local beat = back:GetScript(1)
            beat:BeatBack(CS.UnityEngine.Vector3(1, 0, 0), 1, 2, 0)
            Tick(back, 10)
            BACK_X, BACK_ON = backT.position.x, beat.mEnable

            local fly, flyT = Agent('fly')
            FLY_DONE = 0
            fly:GetScript(4):BeatThrow(CS.UnityEngine.Vector3(1, 0, 0), 1.5, 45, 9.8, function() FLY_DONE = FLY_DONE + 1 end)
            Tick(fly, 1)
            FLY1_X, FLY1_Y = flyT.position.x, flyT.position.y
            Tick(fly, 1)
            FLY2_Y = flyT.position.y
            Tick(fly, 10)
            FLY_DONE_11 = FLY_DONE
            Tick(fly, 5)

            local drop, dropT = Agent('drop')
            DROP_DONE = 0
            drop:GetScript(6):ThrowBezier(CS.UnityEngine.Vector3(5, 5, 0), CS.UnityEngine.Vector3(10, 0, 0), 2, 10, 0, function() DROP_DONE = DROP_DONE + 1 end)
            Tick(drop, 10)
            DROP10 = dropT.position
            Tick(drop, 10)
            DROP20, DROP_DONE_20 = dropT.position, DROP_DONE

            -- A drop held under a moved parent and stopped midway lands at its world destination.
            local held, heldT = Agent('held')
            local holder = CS.UnityEngine.GameObject('holder').transform
            holder.position = CS.UnityEngine.Vector3(0, 0, 5)
            heldT:SetParent(holder, false)
            held:GetScript(6):ThrowBezier(CS.UnityEngine.Vector3(5, 5, 5), CS.UnityEngine.Vector3(10, 0, 5), 2, 10, 0, nil)
            Tick(held, 5)
            held:Reset()
            HELD = heldT.position

            local bury, buryT = Agent('bury')
            local sink = bury:GetScript(3)
            sink:Bury()
            Tick(bury, 29)
            BURY_ON = sink.mEnable
            Tick(bury, 2)
            BURY_Y, BURY_OFF = buryT.position.y, not sink.mEnable
            SAME = bury:GetScript(3) == sink");

        // The beat back moves the entity to x 2 and disables itself within ten ticks.
        Assert.Equal(2f, Number("BACK_X"), 4);
        Assert.False(Run.Global<bool>("BACK_ON"));
        // After one tick the horizontal move is 1.5 · cos 45° · 0.1, about 0.106.
        Assert.Equal(0.106f, Number("FLY1_X"), 3);
        Assert.Equal(0.008f, Number("FLY1_Y"), 3);
        // By the second tick the flight has come down to y 0. The done callback still waits until
        // after 11 ticks and runs once by 16.
        Assert.Equal(0f, Number("FLY2_Y"));
        Assert.Equal(0, Run.Global<int>("FLY_DONE_11"));
        Assert.Equal(1, Run.Global<int>("FLY_DONE"));
        Vector3 drop10 = Run.Global<Vector3>("DROP10");
        // Halfway along the 2 s quadratic curve from the origin, through (5, 5, 0) to (10, 0, 0):
        // 0.5·(5, 5) + 0.25·(10, 0) = (5, 2.5).
        Assert.Equal(5f, drop10.x, 3);
        Assert.Equal(2.5f, drop10.y, 3);
        // At 2 s the drop sits exactly on its end point, and its callback has run once.
        Assert.Equal(new Vector3(10, 0, 0), Run.Global<Vector3>("DROP20"));
        Assert.Equal(1, Run.Global<int>("DROP_DONE_20"));
        // The held agent starts at world (0, 0, 5) under its parent. Resetting after 5 ticks puts
        // it at the world end point (10, 0, 5), not offset by the parent.
        Assert.Equal(new Vector3(10, 0, 5), Run.Global<Vector3>("HELD"));
        // The bury is still running after 29 ticks (2.9 s) and has ended after 31.
        Assert.True(Run.Global<bool>("BURY_ON"));
        Assert.True(Run.Global<bool>("BURY_OFF"));
        Assert.InRange(Number("BURY_Y"), -1f, -0.8f);
        // Asking for the same script number again returns the same instance.
        Assert.True(Run.Global<bool>("SAME"));
    }

    [Fact]
    public void F3_BeatFlyRisesHangsFallsAndLandsAndAHitInTheAirHoldsItUp()
    {
        // The target starts at y 1. Tick advances a local time by 0.05 per Update, and the
        // callbacks log the flight's phases in order.
        Main(@"
            local go = CS.UnityEngine.GameObject('target')
            go.transform.position = CS.UnityEngine.Vector3(0, 1, 0)
            local agent = CS.SelneRo.Scene.FTMotionsAgent(go.transform)
            local fly = agent:GetScript(2)
            LOG = {}
            local cfg = CS.SelneRo.Fight.CfgBlowyInfo()
            cfg.upSpeed, cfg.angle, cfg.gravity, cfg.floatTime, cfg.maxHeight = 10, 90, 10, 0.5, 3
            fly:SetData(cfg, function() LOG[#LOG + 1] = 'start' end, function() LOG[#LOG + 1] = 'complete' end,
                function() LOG[#LOG + 1] = 'fall' end, function() LOG[#LOG + 1] = 'stop' end)
            local t = 0
            local function Tick(frames) for i = 1, frames do t = t + 0.05 agent:Update(t, 0.05) end end
            Tick(10)
            TOP, TOP_Y, DOWN = fly.mCurrentHeight, go.transform.position.y, fly.isDown
            fly:SetHitTime(1)
            Tick(15)
            HELD, HIT = fly.mCurrentHeight, fly.isHit
            Tick(10)
            FALLING = fly.isDown
            Tick(40)
            LANDED_Y, ON = go.transform.position.y, fly.mEnable

            fly:BeatFly(2, 0, 0, 50, 0, 1, 2)
            Tick(8)
            fly:FallNow()
            Tick(1)
            FELL = fly.isDown
            fly:Stop()");

        // After 0.5 s at up speed 10 with gravity 10, the rise would be 5 − 1.25 = 3.75. It is
        // held to the maximum height 3, so y is 1 + 3 = 4.
        Assert.Equal(3f, Number("TOP"));
        Assert.Equal(4f, Number("TOP_Y"), 4);
        Assert.False(Run.Global<bool>("DOWN"));
        // SetHitTime(1) keeps the height at 3 through the next 0.75 s, and the hit flag is set.
        Assert.Equal(3f, Number("HELD"));
        Assert.True(Run.Global<bool>("HIT"));
        Assert.True(Run.Global<bool>("FALLING"));
        // After falling, the entity is back at its starting y of 1 and the script is off.
        Assert.Equal(1f, Number("LANDED_Y"), 4);
        Assert.False(Run.Global<bool>("ON"));
        Assert.True(Run.Global<bool>("FELL"));
        // Even after the second flight and Stop, the log holds start, fall and complete only.
        Assert.Equal(new[] { "start", "fall", "complete" }, Run.Global<string[]>("LOG"));
    }

    [Fact]
    public void F4_QualityAgentShowsTheTiersOfTheLevelAndScalesTheirParticles()
    {
        // Three particle children are made, named with _high, _mid and _low and capped at 200, 100
        // and 50.
        Main(@"
            local fx = CS.UnityEngine.GameObject('fx')
            local function Child(name, max)
                local go = CS.UnityEngine.GameObject(name)
                go.transform:SetParent(fx.transform)
                local main = go:AddComponent(typeof(CS.UnityEngine.ParticleSystem)).main
                main.maxParticles = max
                return go
            end
            HIGH, MID, LOW = Child('fx_high', 200), Child('fx_mid', 100), Child('fx_low', 50)
            AGENT = fx:AddComponent(typeof(CS.SelneRo.Fight.ETQualityAgent))
            AGENT.belongType = 1");
        ETQualityAgent agent = Run.Global<ETQualityAgent>("AGENT");
        GameObject high = Run.Global<GameObject>("HIGH");
        GameObject mid = Run.Global<GameObject>("MID");
        GameObject low = Run.Global<GameObject>("LOW");

        // At level 4 each cap is scaled to 0.7 of its value: 140, 70 and 35, which total 245.
        agent.ShowByQuality(4);
        Assert.Equal(140, high.GetComponent<ParticleSystem>().main.maxParticles);
        Assert.Equal(70, mid.GetComponent<ParticleSystem>().main.maxParticles);
        Assert.Equal(35, low.GetComponent<ParticleSystem>().main.maxParticles);
        Assert.Equal(245, agent.showPartices);

        // At level 3 the high child is hidden. Shown particles drop to 70 + 35 = 105.
        agent.ShowByQuality(3);
        Assert.False(high.activeSelf);
        Assert.Equal(70, mid.GetComponent<ParticleSystem>().main.maxParticles);
        Assert.Equal(105, agent.showPartices);

        // At level 0 only the low child stays active.
        agent.ShowByQuality(0);
        Assert.False(mid.activeSelf);
        Assert.True(low.activeSelf);
    }

    [Fact]
    public void F4_BezierSamplesEndOnTheLastPointForEveryCount()
    {
        List<Vector3> line = new List<Vector3> { Vector3.zero, new Vector3(10, 0, 0) };
        List<Vector3> four = BezierUtil.Bezier(line, 4);
        // Four samples along a straight line are spread at quarters and end on the last point:
        // 2.5, 5, 7.5, 10.
        Assert.Equal(new[] { 2.5f, 5f, 7.5f, 10f }, four.ConvertAll(p => p.x).ToArray());
        // A cubic curve with control points (0, 0, 10, 10) at t 0.5 gives 0.375·10 + 0.125·10 = 5.
        Assert.Equal(5f, BezierUtil.Bezier(0.5f, new List<Vector3> { Vector3.zero, Vector3.zero, new Vector3(10, 0, 0), new Vector3(10, 0, 0) }).x);

        foreach (int count in new[] { 30, 40, 50, 100 })
        {
            List<Vector3> samples = BezierUtil.Bezier(line, count);
            Assert.Equal(count, samples.Count);
            Assert.Equal(10f, samples[count - 1].x, 4);
        }
        // A count of 0 still returns one point.
        Assert.Single(BezierUtil.Bezier(line, 0));
        Assert.Equal(10f, BezierUtil.Bezier(3, 2, line).x);
    }

    [Fact]
    public void F4_MapAssetsPreloadCallsBackOnceAllAreLoadedAndFindJumpLinksByCode()
    {
        // The assets component is made on an object named MapFtingPro, and a jump link with code 7
        // lands at (1, 2, 3).
        Main(@"
            ASSETS = CS.UnityEngine.GameObject('MapFtingPro'):AddComponent(typeof(CS.SelneRo.Scene.MapftingAssets))
            local link = CS.UnityEngine.GameObject('link')
            link:AddComponent(typeof(CS.UnityEngine.BoxCollider))
            LINKS = link:AddComponent(typeof(CS.AutoJumpLinks))
            local links = LINKS
            links.configCode = 7
            links.start = CS.UnityEngine.GameObject('start').transform
            links['end'] = CS.UnityEngine.GameObject('end').transform
            links['end'].position = CS.UnityEngine.Vector3(1, 2, 3)");
        // The link's corners list is given as empty from C#.
        Run.Global<AutoJumpLinks>("LINKS").corners = new List<Transform>();
        AssetFile("scene/f4_a.prefab", "a");
        AssetFile("scene/f4_b.prefab", "b");
        List<string> list = new List<string> { "scene/f4_a.prefab", "scene/f4_b.prefab" };
        int done = 0;
        MapftingAssets assets = Run.Global<MapftingAssets>("ASSETS");
        assets.PreLoadMapAssets(list, () => done++);
        // Preloading does not call back synchronously.
        Assert.Equal(0, done);
        EngineLoop.RunFrames(3);

        Assert.Equal(1, done);
        // After three frames the callback has run once, and the list passed in has been emptied.
        Assert.Empty(list);
        Assert.Same(assets, MapftingAssets.instance);
        Assert.Equal(new Vector3(1, 2, 3), assets.GetTargetPos(7));
        // An unknown code gives the zero vector.
        Assert.Equal(Vector3.zero, assets.GetTargetPos(8));

        // Fight text preloaded twice is kept under the path it was asked for.
        AssetFile("fight/f4_text.prefab", "ft_text");
        assets.PreLoadFightText("fight/f4_text.prefab");
        assets.PreLoadFightText("fight/f4_text.prefab");
        EngineLoop.RunFrames(3);
        Assert.NotNull(assets.GetFtTextObj("fight/f4_text.prefab"));
    }

    [Fact]
    public void F4_AnimationSpeedReachesEveryState()
    {
        Main(@"
            ANIM = CS.UnityEngine.GameObject('anim'):AddComponent(typeof(CS.UnityEngine.Animation))
            ANIM:AddClip(CS.UnityEngine.AnimationClip(), 'idle')
            ANIM:AddClip(CS.UnityEngine.AnimationClip(), 'run')
            CS.MapftingUtil.SetAnimationSpeed(ANIM, 1.5)");
        Animation anim = Run.Global<Animation>("ANIM");

        // The speed is set on every clip's state, not only the first.
        Assert.Equal(1.5f, anim["idle"].speed);
        Assert.Equal(1.5f, anim["run"].speed);
    }

    [Fact]
    public void F1_RootHoldsTheFightHoldersAndTheFrameDriverTicksLuaAndTheFightCallbacks()
    {
        NewFightRoot();
        // The Fight_* globals are defined before AwakeFight so the frame driver finds them. The
        // pool life times are read right after the fight wakes.
        Main(@"
            UPDATES, FIXED, LATE, FRAMES, DELAYED = 0, 0, 0, 0, 0
            function Fight_Update(dt, unscaled) UPDATES = UPDATES + 1 LAST_DT = dt end
            function Fight_FixedUpdate(dt) FIXED = FIXED + 1 end
            function Fight_LateUpdate() LATE = LATE + 1 end
            PRO = CS.SelneRo.Mapfting.MapFtingPro.instance
            PRO:AwakeEntity()
            PRO:AwakeFight()
            ROLE_LIFE = CS.GopManager.Instance:TryGet('RoleEffect').lifeTimeLength
            EFFECT_LIFE = CS.GopManager.Instance:TryGet('Effect').lifeTimeLength");
        // This frame runs before the frame event and the delay call are added, so those count one
        // frame fewer than the update.
        EngineLoop.Step();
        Lua(@"
            FRAME_ID = CS.SelneRo.Fight.Util.FightFrameUtil.instance:AddEvent(function(dt, t) FRAMES = FRAMES + 1 end)
            DELAY_ID = CS.SelneRo.Fight.Util.FightDelayCall.DelayCall(function() DELAYED = DELAYED + 1 end, 0.5)");
        GameObject root = GameObject.Find("MapFtingPro");
        List<string> holders = new List<string>();
        foreach (Transform child in root.transform)
        {
            holders.Add(child.name);
        }
        // The holders are expected as root children in exactly this order.
        Assert.Equal(new[] { "Entities", "DeadEty", "FightProgram", "Effects", "DeadEfct", "Buffes", "DeadBff" }, holders);
        Assert.NotNull(root.GetComponent<MapftingAssets>());
        Assert.Equal(300f, Number("ROLE_LIFE"));
        Assert.Equal(20f, Number("EFFECT_LIFE"));

        EngineLoop.RunFrames(70);
        // Seventy frames plus the step before them give 71 updates and late updates, while the
        // frame event counts 70.
        Assert.Equal(71, Run.Global<int>("UPDATES"));
        Assert.Equal(71, Run.Global<int>("LATE"));
        // A range is allowed because the count of fixed steps over this time depends on frame
        // timing.
        Assert.InRange(Run.Global<int>("FIXED"), 58, 60);
        Assert.Equal(70, Run.Global<int>("FRAMES"));
        // The 0.5 s delay call is expected to have run twice over this stretch.
        Assert.Equal(2, Run.Global<int>("DELAYED"));
        Assert.Equal(Time.deltaTime, Number("LAST_DT"));
        Assert.Equal(Time.time, FtTime.time);

        // Sped-up time runs the fight clock on unscaled time; the bound trigger clears on the frames the driver picks.
        Time.timeScale = 2;
        ETBoundAgent.istriggered = true;
        // While time runs at double scale, the fight clock follows unscaled time. A set bound
        // trigger flag is expected to be cleared within two frames.
        EngineLoop.RunFrames(2);
        Assert.Equal(Time.unscaledTime, FtTime.time);
        Assert.False(ETBoundAgent.istriggered);
        // Time scale goes back to 1 so later frames in this test run at normal speed.
        Time.timeScale = 1;

        Lua("PRO.fightProgram.LockTick = true");
        EngineLoop.RunFrames(5);
        // With LockTick on, five frames add no updates or frame events: 71 + 2 = 73 and 70 + 2 =
        // 72.
        Assert.Equal(73, Run.Global<int>("UPDATES"));
        Assert.Equal(72, Run.Global<int>("FRAMES"));
        // Removing the frame event and deleting the delay call drops the driver's last Lua
        // callbacks before the next boot.
        Lua(@"CS.SelneRo.Fight.Util.FightFrameUtil.instance:Remove(FRAME_ID)
            CS.SelneRo.Fight.Util.FightDelayCall.Delete(DELAY_ID)");
    }

    [Fact]
    public void F2_GameEntityJoinsTheEntityRootAndTheFrameDriverMovesIt()
    {
        // The hero heads for x 1 at speed 6. CorrectCollider is asked for on both a monster and
        // the hero.
        FightMain(@"
            HERO = CS.SelneRo.Scene.GameEntity('x')
            HERO:InitByLua('hero', 1, 'c1')
            HERO:Live(true)
            HERO.moveAgent.MoveSpeed = 6
            HERO.moveAgent:PathPointMove(1, 0, 0)
            MONSTER = CS.SelneRo.Scene.GameEntity('y')
            MONSTER:InitByLua('monster', 3, 'c2')
            SOLID = MONSTER:CorrectCollider(1, 2)
            PLAYER_SOLID = HERO:CorrectCollider(1, 2)");
        GameObject hero = GameObject.Find("hero");
        Assert.Equal("Entities", hero.transform.parent.name);
        Transform head = hero.transform.Find("Head_temp");
        // The head bone is made at local y 3.5 and registered under the entity's key c1.
        Assert.Equal(new Vector3(0, 3.5f, 0), head.localPosition);
        Assert.Same(head, EntityHeadBarBones.GetBone("c1"));
        // Only the hero gets the local trigger agent. The monster's trigger agent is of another
        // type.
        Assert.NotNull(hero.GetComponent<LocalEtTriggerAgent>());
        Assert.IsNotType<LocalEtTriggerAgent>(GameObject.Find("monster").GetComponent<EtTriggerAgent>());

        EngineLoop.RunFrames(12);
        // Twelve frames are enough at speed 6 to reach x 1 and stop there.
        Assert.Equal(1f, hero.transform.position.x, 4);

        Assert.True(Run.Global<bool>("SOLID"));
        Assert.False(Run.Global<bool>("PLAYER_SOLID"));
        BoxCollider box = GameObject.Find("monster").GetComponent<BoxCollider>();
        // For the monster the collider becomes a solid box of size (1.5, 1, 1.5) with its centre
        // at y 1. The hero's call returns false.
        Assert.Equal(new Vector3(1.5f, 1, 1.5f), box.size);
        Assert.Equal(1f, box.center.y);
        Assert.False(box.isTrigger);

        // Dead hides the entity, parks it under DeadEty and marks its trigger agent not live. Live
        // reverses the first two.
        Lua("HERO:Dead()");
        Assert.False(hero.activeSelf);
        Assert.Equal("DeadEty", hero.transform.parent.name);
        Assert.False(hero.GetComponent<LocalEtTriggerAgent>().live);
        Lua("HERO:Live(true)");
        Assert.True(hero.activeSelf);
        Assert.Equal("Entities", hero.transform.parent.name);

        // Cleaning hides the hero, removes its bone key and returns its object to the empty pool
        // under EntityEmpty.
        Lua("HERO:CSClean() MONSTER:CSClean()");
        Assert.False(hero.activeSelf);
        Assert.Null(EntityHeadBarBones.GetBone("c1"));
        Assert.Same(hero, GopManager.Instance.TryGet(GopManager.Empty).Get("EntityEmpty", false));
    }

    [Fact]
    public void F4_AloneEffectsLoadBehindAPlaceholderCallLuaTheNextFrameAndGoBackToThePools()
    {
        FightMain(@"
            PARENT = CS.UnityEngine.GameObject('caster').transform");
        // The asset file lists its root and two children with a ParticleSystem each, named with
        // _high and _low.
        AssetFile("fx/f4_hit.prefab", "fx_hit\nglow_high: UnityEngine.ParticleSystem\nspark_low: UnityEngine.ParticleSystem");
        Lua(@"
            LOADED = {}
            MORE = CS.SelneRo.Fight.MoreEffect()
            MORE:InitByLua(0)
            MORE.loadFunLua = function(id) LOADED[#LOADED + 1] = id end
            FIRST = MORE:LoadRes('fx/f4_hit.prefab', PARENT)
            HOLDER = MORE:GetTransform(FIRST)");
        // LoadRes returns an id at once and a placeholder named effect_empty under the caster. The
        // asset arrives later as its child.
        Transform holder = Run.Global<Transform>("HOLDER");
        Assert.Equal("effect_empty", holder.name);
        Assert.Equal("caster", holder.parent.name);

        Assert.True(EngineLoop.RunUntil(() => holder.childCount > 0));
        Transform fx = holder.GetChild(0);
        Assert.Equal(LayerMask.NameToLayer("FightEffect"), fx.gameObject.layer);
        // The loaded effect and its children take the FightEffect layer and gain a quality agent.
        Assert.Equal(LayerMask.NameToLayer("FightEffect"), fx.Find("glow_high").gameObject.layer);
        Assert.NotNull(fx.GetComponent<ETQualityAgent>());
        // The load callback is not called in the frame the effect appears, but only on the next
        // step.
        Assert.Empty(Run.Global<int[]>("LOADED"));
        EngineLoop.Step();
        Assert.Equal(new[] { 1 }, Run.Global<int[]>("LOADED"));

        // Released effects wait in the script pool, parked under the dead effects; the next load takes the same one.
        Lua("MORE:ReleaseRes(FIRST)");
        Assert.Equal("DeadEfct", holder.parent.name);
        Assert.False(holder.gameObject.activeSelf);
        Lua("SECOND = MORE:LoadRes('fx/f4_hit.prefab', PARENT) HOLDER = MORE:GetTransform(SECOND)");
        // The second load gets id 2 but reuses the same placeholder and parents it back under the
        // caster.
        Assert.Equal(2, Run.Global<int>("SECOND"));
        Assert.Same(holder, Run.Global<Transform>("HOLDER"));
        Assert.Equal("caster", holder.parent.name);

        // After 40 idle seconds a pooled effect is disposed and its object goes back to the role effect pool.
        Lua("MORE:ReleaseRes(SECOND)");
        // Forty-five one-second steps go past the 40 idle seconds.
        for (int i = 0; i < 45; i++)
        {
            EngineLoop.Step(1f);
        }
        Assert.True(GopManager.Instance.TryGet(GopManager.RoleEffect).ContainsKey("fx/f4_hit.prefab"));
        Lua("THIRD = MORE:LoadRes('fx/f4_hit.prefab', PARENT) POOLED = MORE:GetTransform(THIRD)");
        // The next load takes the pooled object, active, instead of a new placeholder.
        Assert.StartsWith("f4_hit", Run.Global<Transform>("POOLED").name);
        Assert.True(Run.Global<Transform>("POOLED").gameObject.activeSelf);
        // Dispose releases the effect script and its callback before the next boot.
        Lua("MORE:Dispose()");
    }

    [Fact]
    public void F4_EffectManagerStretchesLinksReleasesOnTimeAndMovesAlongItsCurve()
    {
        FightMain(@"
            START = CS.UnityEngine.GameObject('start').transform
            END = CS.UnityEngine.GameObject('end').transform
            END.position = CS.UnityEngine.Vector3(0, 0, 10)");
        AssetFile("fx/f4_link.prefab", "fx_link");
        AssetFile("fx/f4_trail.prefab", "fx_trail");
        // Two links of one asset are asked for in the same Lua chunk. The trail moves from START
        // to END over 2 s.
        Lua(@"
            local fx = CS.MapftingEffectsAssets.instance
            LINK = fx:PlayLinkEffect('fx/f4_link.prefab', START, END, 1, 5, 5)
            OTHER_END = CS.UnityEngine.GameObject('other end').transform
            OTHER_LINK = fx:PlayLinkEffect('fx/f4_link.prefab', START, OTHER_END, 1, 5, 5)
            ARRIVED = 0
            MOVE = fx:PlayBezierMove('fx/f4_trail.prefab', START, END, 0, 2, function() ARRIVED = ARRIVED + 1 end)");
        EngineLoop.RunFrames(3);

        Lua("LINK_AT = CS.MapftingEffectsAssets.instance:GetEffect(LINK).transform");
        // Link ids are the asset path with a running number.
        Assert.Equal("fx/f4_link.prefab_1", Run.Global<string>("LINK"));
        Transform link = Run.Global<Transform>("LINK_AT");
        Assert.Equal(Vector3.zero, link.position);
        // With END 10 away along z, the test expects a link at the start with a z scale of 2.
        Assert.Equal(new Vector3(1, 1, 2), link.localScale);
        // The second link of the same asset, asked for in the same frame, completes too.
        Lua("OTHER_AT = CS.MapftingEffectsAssets.instance:GetEffect(OTHER_LINK).transform");
        Assert.NotSame(link, Run.Global<Transform>("OTHER_AT"));

        Lua("MOVE_START = CS.MapftingEffectsAssets.instance:GetEffect(MOVE).startTime MOVE_AT = CS.MapftingEffectsAssets.instance:GetEffect(MOVE).transform");
        float loaded = Number("MOVE_START");
        // At 1 s into the 2 s move, the trail is expected near the middle, z 4.5 to 5.5.
        Assert.True(EngineLoop.RunUntil(() => Time.time >= loaded + 1f));
        Assert.InRange(Run.Global<Transform>("MOVE_AT").position.z, 4.5f, 5.5f);
        Assert.True(EngineLoop.RunUntil(() => Run.Global<int>("ARRIVED") == 1));
        // The effect is gone one step after its arrival callback.
        EngineLoop.Step();
        Lua("MOVE_GONE = CS.MapftingEffectsAssets.instance:GetEffect(MOVE) == nil");
        Assert.True(Run.Global<bool>("MOVE_GONE"));
        // The link's lifetime is waited out. It then has no entry and its object is inactive.
        Assert.True(EngineLoop.RunUntil(() =>
        {
            Lua("LINK_GONE = CS.MapftingEffectsAssets.instance:GetEffect(LINK) == nil");
            return Run.Global<bool>("LINK_GONE");
        }));
        Assert.False(link.gameObject.activeSelf);

        // A pooled effect keeps the turn it is played with.
        Lua(@"local fx = CS.MapftingEffectsAssets.instance
            TURNED = fx:GetEffect(fx:PlayEffct('fx/f4_link.prefab', CS.UnityEngine.Vector3.zero, nil, 5, 90)).transform
            fx:DeleteAll()");
        // Playing the same asset again reuses the pooled link, which takes the 90° turn.
        Assert.Same(link, Run.Global<Transform>("TURNED"));
        Assert.Equal(90f, link.localEulerAngles.y, 3);
    }

    [Fact]
    public void F4_AnArrivalCallbackPlaysTheNextEffectWithoutBreakingTheFrame()
    {
        FightMain(@"
            START = CS.UnityEngine.GameObject('start').transform
            END = CS.UnityEngine.GameObject('end').transform");
        AssetFile("fx/f4_trail.prefab", "fx_trail");
        // An object is placed in the effect pool under the hit asset's path, so the callback's
        // play takes it without a load.
        GopManager.Instance.TryGet(GopManager.Effect).Release(new GameObject("hit"), "fx/f4_hit.prefab");
        List<string> log = Run.CaptureLog();
        // The arrival callback plays another effect while the effect manager is handling the
        // arrival.
        Lua(@"CS.MapftingEffectsAssets.instance:PlayBezierMove('fx/f4_trail.prefab', START, END, 0, 0.5, function()
            HIT = CS.MapftingEffectsAssets.instance:PlayEffct('fx/f4_hit.prefab', CS.UnityEngine.Vector3.zero, nil, 5, 0) end)");

        Assert.True(EngineLoop.RunUntil(() => Run.Global<string>("HIT") != null));
        // No InvalidOperationException may be logged; .NET raises it when a collection is changed
        // while being enumerated.
        Assert.DoesNotContain(log, line => line.Contains("InvalidOperationException"));
        Lua("CS.MapftingEffectsAssets.instance:DeleteAll()");
    }

    [Fact]
    public void F4_TrackedBezierFlightFollowsItsTargetAndArrives()
    {
        FightMain(@"
            TARGET = CS.UnityEngine.GameObject('target').transform
            TARGET.position = CS.UnityEngine.Vector3(10, 0, 0)");
        GameObjectPool pool = GopManager.Instance.TryGet(GopManager.Effect);
        // The bolt object is pooled under its path, so LoadRes finds it in the pool.
        pool.Release(new GameObject("bolt"), "fx/f4_bolt.prefab");
        Lua(@"
            FLY = CS.SelneRo.Fight.FtEffectScriptPools.flyPool:Pop()
            FLY.belongType = 1
            FLY.speed = 100
            FLY:LoadRes('fx/f4_bolt.prefab', nil)
            FLY:SetBezierCorner(CS.UnityEngine.Vector3.zero, TARGET)");
        // The target moves from (10, 0, 0) to (0, 0, 10) after the curve is set. Arrival must land
        // at the new position.
        Run.Global<Transform>("TARGET").position = new Vector3(0, 0, 10);
        bool arrived = false;
        // Up to 200 steps are allowed. Each step calls UpdateBz with 0.1 until it returns true.
        for (int i = 0; i < 200 && !arrived; i++)
        {
            EngineLoop.Step();
            Lua("ARRIVED = FLY:UpdateBz(0.1, 0)");
            arrived = Run.Global<bool>("ARRIVED");
        }

        Assert.True(arrived);
        Lua("END = FLY.transfrom.position");
        Vector3 end = Run.Global<Vector3>("END");
        Assert.Equal(10f, end.z, 3);
        Assert.Equal(0f, end.x, 3);
        // The fly script goes back to its pool before the next boot.
        Lua("CS.SelneRo.Fight.FtEffectScriptPools.flyPool:Push(FLY)");
    }
}
