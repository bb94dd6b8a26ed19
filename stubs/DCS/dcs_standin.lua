-- Stand-in for DCS World, the host program that runs DorreLio's Lua scripts; DCS is not rebuilt here.
-- A Lua 5.1 harness (Debian lua5.1, lua-socket, lua-filesystem): like DCS it loads the hooks in
-- Scripts/Hooks, Scripts/Export.lua and the mission's script files from a Saved Games DCS folder, each
-- kind in a Lua environment of its own, gives them the DCS functions the BRAMERO scripts call with the
-- values of a scenario file, and calls their callbacks frame by frame in real time, then ends the mission.
-- Run: lua5.1 stubs/DCS/dcs_standin.lua "<Saved Games/DCS folder>" stubs/DCS/scenario_f16.lua
local socket, lfs = require("socket"), require("lfs")
local dir = arg[1]:gsub("[/\\]?$", "/")
local sc = dofile(arg[2])
local time, inUnit, hooks, timers = 0, false, {}, {}

function lfs.writedir() return dir end
package.path = dir .. "Scripts/?.lua;" .. package.path
local log = {INFO = "INFO", ERROR = "ERROR"}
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
	DCS = {setUserCallbacks = function(callbacks) hooks[#hooks + 1] = callbacks end},
	net = {get_my_player_id = function() return sc.me end,
		get_player_list = function() local ids = {} for id in pairs(sc.players) do ids[#ids + 1] = id end return ids end,
		get_player_info = function(id, field) return sc.players[id] and sc.players[id][field] end},
}
local missionEnv = environment{
	env = {mission = sc.mission, getValueDictByKey = function(key) return sc.dictionary[key] end},
	timer = {getTime = function() return time end, getAbsTime = function() return sc.mission.start_time + time end,
		scheduleFunction = function(f, a, at) timers[#timers + 1] = {f, a, at} end},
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
for _, file in ipairs(sc.missionScripts or {}) do load(missionEnv, dir .. file) end

for frame = 1, sc.frames do
	time = frame * sc.dt
	inUnit = frame >= sc.enter and frame < sc.leave
	if sc.events[frame] then hook(unpack(sc.events[frame])) end
	hook("onSimulationFrame")
	exportCallback("LuaExportAfterNextFrame")
	for i = #timers, 1, -1 do
		local f, a, at = unpack(timers[i])
		if at <= time then
			table.remove(timers, i)
			local again = f(a, time)
			if again then timers[#timers + 1] = {f, a, again} end
		end
	end
	socket.sleep(sc.dt)
end
exportCallback("LuaExportStop")
hook("onSimulationStop")
