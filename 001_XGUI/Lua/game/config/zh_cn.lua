-- The language table that LuaMain requires before the game; the example has no texts.
return {}
