-- What LuaMain requires and starts before main: the game's modules would load here, reporting their progress.
local M = { progress = 0, progressText = '' }

function M.start()
    M.progress = 1
    M.progressText = 'ready'
end

return M
