-- Entry script of the Lua bundle (require 'Main'). The game's scripts are not part of this code.
LuaData = LuaData or {}
