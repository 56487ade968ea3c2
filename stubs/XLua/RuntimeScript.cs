// Stand-in for XLua (xLua's runtime, not available here): the Lua side of the runtime (error check, indexers, CS, typeof, print, searchers, xlua.util).
namespace XLua
{
    /// <summary>
    /// The xlua.util module this class serves defines only print_func_ref_by_csharp. Fields of
    /// xLua's own xlua.util, such as async_to_sync, cs_generator or hotfix_ex, therefore read as
    /// nil here instead of giving those helpers.
    /// </summary>
    internal static class RuntimeScript
    {
        public const string ChunkName = "=xlua_runtime";

        // Called with (sentinel, raw C# functions, xlua.util source); returns the helper table.
        public const string Source = @"
local sentinel, raw, utilsource = ...
local error, select, type, tostring, rawget, rawset, setmetatable = error, select, type, tostring, rawget, rawset, setmetatable
local traceback, concat, insert, find, sub, load = debug.traceback, table.concat, table.insert, string.find, string.sub, load

local function check(...)
    if (...) == sentinel then
        error((select(2, ...)), 0)
    end
    return ...
end

local function wrap(f)
    return function(...)
        return check(f(...))
    end
end

local H = {}
H.wrap = wrap

function H.errorhandler(msg)
    if type(msg) ~= 'string' then
        msg = tostring(msg)
    end
    return traceback(msg, 2)
end

function H.get(t, k)
    return t[k]
end

function H.has(t, k)
    return t[k] ~= nil
end

function H.set(t, k, v)
    t[k] = v
end

function H.getpath(t, path)
    local pos = 1
    while true do
        if type(t) ~= 'table' then
            return nil
        end
        local dot = find(path, '.', pos, true)
        if dot == nil then
            return t[sub(path, pos)]
        end
        t = t[sub(path, pos, dot - 1)]
        pos = dot + 1
    end
end

function H.setpath(t, path, v)
    local pos = 1
    while true do
        if type(t) ~= 'table' then
            error('SetInPath: ' .. path .. ' does not lead to a table', 0)
        end
        local dot = find(path, '.', pos, true)
        if dot == nil then
            t[sub(path, pos)] = v
            return
        end
        t = t[sub(path, pos, dot - 1)]
        pos = dot + 1
    end
end

function H.callmember(self, name, ...)
    local f = self[name]
    if f == nil then
        error('no member ' .. tostring(name) .. ' to call', 0)
    end
    return f(self, ...)
end

function H.objindex(methods, getters, loadbase, arrayindexer, csindexer)
    local base, loaded = nil, false
    return function(obj, key)
        local v = methods[key]
        if v ~= nil then
            return v
        end
        v = getters[key]
        if v ~= nil then
            return v(obj)
        end
        if arrayindexer ~= nil and type(key) == 'number' then
            return arrayindexer(obj, key)
        end
        if csindexer ~= nil then
            local found, value = csindexer(obj, key)
            if found then
                return value
            end
        end
        if not loaded then
            base = loadbase()
            loaded = true
        end
        if base ~= nil then
            return base(obj, key)
        end
        return nil
    end
end

function H.objnewindex(setters, loadbase, arraynewindexer, csnewindexer, tname)
    local base, loaded = nil, false
    return function(obj, key, value)
        local s = setters[key]
        if s ~= nil then
            s(obj, value)
            return
        end
        if arraynewindexer ~= nil and type(key) == 'number' then
            arraynewindexer(obj, key, value)
            return
        end
        if csnewindexer ~= nil and csnewindexer(obj, key, value) then
            return
        end
        if not loaded then
            base = loadbase()
            loaded = true
        end
        if base ~= nil then
            return base(obj, key, value)
        end
        error('cannot set ' .. tostring(key) .. ' on ' .. tname .. ': no such field or property', 2)
    end
end

function H.clsindex(getters, nested, loadbase)
    local base, loaded = nil, false
    return function(cls, key)
        local g = getters[key]
        if g ~= nil then
            return g()
        end
        if type(key) == 'string' then
            local n = nested(key)
            if n ~= nil then
                rawset(cls, key, n)
                return n
            end
        end
        if not loaded then
            base = loadbase()
            loaded = true
        end
        if base ~= nil then
            return base[key]
        end
        return nil
    end
end

function H.clsnewindex(setters, loadbase, tname)
    local base, loaded = nil, false
    return function(cls, key, value)
        local s = setters[key]
        if s ~= nil then
            s(value)
            return
        end
        if not loaded then
            base = loadbase()
            loaded = true
        end
        if base ~= nil then
            base[key] = value
            return
        end
        error('cannot set static ' .. tostring(key) .. ' on ' .. tname .. ': no such field or property', 2)
    end
end

local import_type = wrap(raw.import_type)
local nsmeta = {}
nsmeta.__index = function(self, key)
    if type(key) ~= 'string' then
        return nil
    end
    local prefix = rawget(self, '.fqn')
    local fqn = prefix and (prefix .. '.' .. key) or key
    local obj = import_type(fqn)
    if obj == nil then
        obj = setmetatable({ ['.fqn'] = fqn }, nsmeta)
    end
    rawset(self, key, obj)
    return obj
end
CS = setmetatable({}, nsmeta)

function typeof(cls)
    if type(cls) ~= 'table' then
        return nil
    end
    return rawget(cls, 'UnderlyingSystemType')
end

local log = wrap(raw.log)
function print(...)
    local n = select('#', ...)
    local parts = {}
    for i = 1, n do
        parts[i] = tostring((select(i, ...)))
    end
    log(concat(parts, '\t'))
end

local searchers = package.searchers
insert(searchers, 2, wrap(raw.load_custom))
insert(searchers, 3, function(name)
    if name == 'xlua.util' then
        local chunk, err = load(utilsource, '@xlua/util.lua')
        if chunk == nil then
            error(err, 0)
        end
        return chunk, name
    end
    return 'no built-in module ' .. name
end)

return H
";

        // The built-in xlua.util: only what the game calls.
        public const string UtilSource = @"
local M = {}

function M.print_func_ref_by_csharp()
    local registry = debug.getregistry()
    for k, v in pairs(registry) do
        if type(k) == 'number' and type(v) == 'function' then
            local info = debug.getinfo(v, 'S')
            if info.short_src ~= 'xlua_runtime' then
                print(string.format('%s:%d', info.short_src, info.linedefined))
            end
        end
    end
end

return M
";
    }
}
