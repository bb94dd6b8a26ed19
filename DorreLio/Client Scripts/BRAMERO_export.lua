-- BRAMERO_export.lua: loaded by the line DorreLio appends to Scripts\Export.lua. Sends the connect and
-- disconnect of the mission, the player's start and stop in an aircraft and, every INTERVAL seconds,
-- its cockpit controls, IFF Mode S, radio frequencies and engine RPM. Export callbacks that other
-- scripts defined before this one keep running, first.
local lfs = require("lfs")
local dir = lfs.writedir() .. "Scripts/BRAMERO/"
local conn = dofile(dir .. "connectDCS.lua")
local S = dofile(dir .. "BRAMERO_serialization.lua")

-- DCS type name -> script with the aircraft's cockpit arguments and radio devices
local aircraftScripts = {["F-16C_50"] = "F16export.lua", ["CH-47Fbl1"] = "CH_47Fexport.lua",
	["AH-64D_BLK_II"] = "AH_64Dexport.lua", ["FA-18C_hornet"] = "FA_18C_export.lua"}
local INTERVAL = 0.2 -- model seconds
local IFF_CODE = 1200 -- Mode 3/A code (DCS exports none); each digit 0-7
local current, aircraft, nextTime = nil, nil, 0

local function send(messageType, fields)
	conn.send(S.message(messageType, fields))
end

-- Sent in this order: IFF Mode S switches the program's profile at a change of aircraft, so the
-- cockpit controls that follow reach the new aircraft's panels (the IFF reply reads the last
-- report's); the program needs an IFF message before the first radio settings.
local function report(self)
	local pos = self.LatLongAlt
	-- altitude in feet (DCS gives metres), as the program reads it
	send(S.IFF_MODE_S, S.int32(IFF_CODE) .. S.int32(pos.Alt / 0.3048 + 0.5) .. S.int32(LoGetPlayerPlaneId())
		.. S.string(LoGetPilotName() or "") .. S.double(pos.Lat) .. S.double(pos.Long)
		.. S.int32(math.deg(self.Heading) % 360) .. S.string(aircraft.type or self.Name))

	local fields = {}
	for _, arg in ipairs(aircraft.args) do
		fields[#fields + 1] = S.int32(arg) .. S.double(GetDevice(0):get_argument_value(arg))
	end
	send(S.COCKPIT_CONTROLS, S.int32(#fields) .. table.concat(fields))

	-- one frequency (Hz) per radio of the program's profile, in its order
	fields = {}
	for i, device in ipairs(aircraft.radios) do
		fields[i] = S.double(device == "intercom" and 2 or GetDevice(device):get_frequency())
	end
	if #fields > 0 then send(S.RADIO_SETTINGS, S.int32(#fields) .. table.concat(fields)) end

	local engine = LoGetEngineInfo()
	if engine then send(S.ENGINE_INFO, S.double(engine.RPM.left) .. S.double(engine.RPM.right)) end
end

local function frame()
	local now = LoGetModelTime()
	if now < nextTime then return end
	nextTime = now + INTERVAL

	if conn.open() then -- (re)connected: the program may have started after the mission
		send(S.CONNECT)
		if current then send(S.PLAYERSTART) end
	end
	local self = LoGetSelfData()
	local name = self and self.Name
	if name ~= current then
		if current then send(S.PLAYERSTOP) end
		current = name
		if name then
			aircraft = aircraftScripts[name] and dofile(dir .. aircraftScripts[name]) or {args = {}, radios = {}}
			send(S.PLAYERSTART)
		end
	end
	if current then report(self) end
end

local function stop()
	if current then send(S.PLAYERSTOP) end
	send(S.DISCONNECT)
	conn.close()
	current = nil
end

local function chain(previous, ours)
	return function(...)
		if previous then previous(...) end
		local ok, err = pcall(ours)
		if not ok then log.write("BRAMERO", log.ERROR, tostring(err)) end
	end
end

LuaExportAfterNextFrame = chain(LuaExportAfterNextFrame, frame)
LuaExportStop = chain(LuaExportStop, stop)
