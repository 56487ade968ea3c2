-- A module of the example, reached by require through LuaLoader.
local Greeting = class('Greeting')

function Greeting:ctor(name)
    self.name = name
end

function Greeting:text()
    return 'hello from ' .. self.name .. ', ' .. self.__className
end

return Greeting
