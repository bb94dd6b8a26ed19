-- BRAMERO_clientHook.lua (Scripts\Hooks): tells DorreLio when this DCS client joins and leaves a
-- mission, which slot (seat) the player has, the chat messages, and the callsigns it has no line of
-- sight to: the players whose units the terrain hides from the player's unit. Players in a role
-- without a unit (game master, commanders, observers) are heard.
local terrain = require("terrain")
local dir = lfs.writedir() .. "Scripts/BRAMERO/"
local conn = dofile(dir .. "connectDCS.lua")
local S = dofile(dir .. "BRAMERO_serialization.lua")
local running, noLOS, nextCheck = false, nil, 0

local function send(messageType, fields)
	conn.send(S.message(messageType, fields))
end

local function sendSlot() -- "12", or "12_2" for the second seat
	send(S.SLOT_INFO, S.string(tostring(net.get_player_info(net.get_my_player_id(), "slot") or "")))
end

-- Sent when the list changes; none while the player has no unit. A player's unit is the world
-- object named after the player.
local function sendNoLOSCallsigns()
	local me, units, names = Export.LoGetSelfData(), {}, {}
	for _, object in pairs(me and Export.LoGetWorldObjects() or {}) do units[object.UnitName] = object.Position end
	for _, id in ipairs(net.get_player_list()) do
		local name = net.get_player_info(id, "name")
		local p = id ~= net.get_my_player_id() and units[name]
		if p and not terrain.isVisible(me.Position.x, me.Position.y, me.Position.z, p.x, p.y, p.z) then
			names[#names + 1] = name
		end
	end
	names = table.concat(names, ",")
	if names ~= noLOS then send(S.NO_LOS_CALLSIGNS, S.string(names)) end
	noLOS = names
end

local callbacks = {}

function callbacks.onSimulationStart()
	running = true
end

function callbacks.onSimulationFrame()
	if running and conn.open() then -- (re)connected: the program may have started after the mission
		send(S.HOOK_CONNECT)
		sendSlot()
		noLOS, nextCheck = nil, 0
	end
	if running and DCS.getModelTime() >= nextCheck then
		nextCheck = DCS.getModelTime() + 1
		sendNoLOSCallsigns()
	end
end

function callbacks.onSimulationStop()
	running = false
	send(S.HOOK_DISCONNECT)
	conn.close()
end

function callbacks.onPlayerChangeSlot(id)
	if id == net.get_my_player_id() then sendSlot() end
end

function callbacks.onChatMessage(message, from)
	send(S.TEXT_MESSAGE, S.string((net.get_player_info(from, "name") or "") .. ": " .. message))
end

DCS.setUserCallbacks(callbacks)
