-- The example game: LuaMain requires this module and calls main().
local Greeting = require 'game.greeting'

local M = {}

function M.main()
    print(Greeting('game.main'):text())

    -- A game type that has a wrap.
    local motion = CS.SelneRo.Fight.BaseMotion(CS.UnityEngine.GameObject('motion').transform)
    motion.mEnable = true
    motion:Stop()
    print('BaseMotion.mEnable after Stop: ' .. tostring(motion.mEnable))

    -- A game type without a wrap, reached by reflection.
    print('XUtility.FormatBytes(1536) = ' .. CS.XUtility.FormatBytes(1536))

    -- A Lua function handed to C# as a delegate.
    CS.TimerManager.AddTimer(function() print('timer fired at ' .. CS.UnityEngine.Time.time) end, 0.5, 1)

    -- LuaCoroutine waits, then calls back.
    local runner = CS.UnityEngine.GameObject('lua coroutine'):AddComponent(typeof(CS.LuaCoroutine))
    runner:YieldAndCallback(CS.UnityEngine.WaitForSeconds(1), function() print('waited 1 s') end)

    -- A Lua error is logged and the game goes on.
    CS.TimerManager.AddTimer(function() error('an error raised in a timer') end, 1.5, 1)
    CS.TimerManager.AddTimer(function() print('still running after the error') end, 2, 1)
end

function M.main_editor()
    M.main()
end

return M
