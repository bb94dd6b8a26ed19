-- Stand-in for DCS World, the host program that runs DorreLio's Lua scripts; DCS is not rebuilt here.
-- A Lua 5.1 harness (Debian lua5.1, lua-socket, lua-filesystem): like DCS it loads the hooks in
-- Scripts/Hooks and Scripts/Export.lua from a Saved Games DCS folder, each kind in a Lua environment of
-- its own, gives them the DCS functions the BRAMERO scripts call with the values of a scenario file, and
-- calls their callbacks frame by frame in real time, then ends the mission.
-- Run: lua5.1 stubs/DCS/dcs_standin.lua "<Saved Games/DCS folder>" stubs/DCS/scenario_f16.lua
local socket, lfs = require("socket"), require("lfs")
local dir = arg[1]:gsub("[/\\]?$", "/")
local sc = dofile(arg[2])
local time, inUnit, hooks = 0, false, {}

function lfs.writedir() return dir end
package.path = dir .. "Scripts/?.lua;" .. package.path
local log = {INFO = "INFO", ERROR = "ERROR"}
-- the terrain: ridges running east-west, each at a north coordinate x (m) and as high as its top (m)
package.preload.terrain = function()
	return {isVisible = function(x1, y1, z1, x2, y2, z2)
		for _, ridge in ipairs(sc.ridges or {}) do
			if (x1 - ridge.x) * (x2 - ridge.x) < 0 and y1 + (y2 - y1) * (ridge.x - x1) / (x2 - x1) <= ridge.top then return false end
		end
		return true
	end}
end
function log.write(source, level, text) io.stderr:write(source, " ", level, ": ", text, "\n") end

local function environment(globals)
	setmetatable(globals, {__index = _G})
	globals.lfs, globals.log = lfs, log
	function globals.dofile(path) return setfenv(assert(loadfile(path)), globals)() end
	return globals
end

local function device(n)
	return {get_argument_value = function(_, arg) return sc.args[arg] or 0 end,
		get_frequency = function() return sc.radios[n] or 0 end}
end

local export = environment{
	LoGetModelTime = function() return time end,
	LoGetSelfData = function() return inUnit and sc.self or nil end,
	LoGetPilotName = function() return sc.pilot end,
	LoGetPlayerPlaneId = function() return sc.planeId end,
	LoGetEngineInfo = function() return sc.engine end,
	GetDevice = device,
}
local gui = environment{
	DCS = {setUserCallbacks = function(callbacks) hooks[#hooks + 1] = callbacks end, getModelTime = export.LoGetModelTime},
	Export = {LoGetSelfData = export.LoGetSelfData, LoGetWorldObjects = function() return sc.units or {} end},
	net = {get_my_player_id = function() return sc.me end,
		get_player_list = function() local ids = {} for id in pairs(sc.players) do ids[#ids + 1] = id end return ids end,
		get_player_info = function(id, field) return sc.players[id] and sc.players[id][field] end},
}
local function load(env, path)
	if lfs.attributes(path) then env.dofile(path) end
end
local function hook(name, ...)
	for _, callbacks in ipairs(hooks) do if callbacks[name] then callbacks[name](...) end end
end
local function exportCallback(name)
	if rawget(export, name) then export[name]() end
end

if lfs.attributes(dir .. "Scripts/Hooks") then
	for file in lfs.dir(dir .. "Scripts/Hooks") do
		if file:match("%.lua$") then load(gui, dir .. "Scripts/Hooks/" .. file) end
	end
end
hook("onSimulationStart")
load(export, dir .. "Scripts/Export.lua")
exportCallback("LuaExportStart")

for frame = 1, sc.frames do
	time = frame * sc.dt
	inUnit = frame >= sc.enter and frame < sc.leave
	if sc.events[frame] then hook(unpack(sc.events[frame])) end
	hook("onSimulationFrame")
	exportCallback("LuaExportAfterNextFrame")
	socket.sleep(sc.dt)
end
exportCallback("LuaExportStop")
hook("onSimulationStop")
