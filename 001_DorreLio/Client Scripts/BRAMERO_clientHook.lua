-- BRAMERO_clientHook.lua (Scripts\Hooks): tells DorreLio when this DCS client joins and leaves a
-- mission, which slot (seat) the player has, and the callsigns it hears without line of sight: the
-- players in a role without a unit (game master, commanders, observers) talk from the ground.
local dir = lfs.writedir() .. "Scripts/BRAMERO/"
local conn = dofile(dir .. "connectDCS.lua")
local S = dofile(dir .. "BRAMERO_serialization.lua")
local running = false

local function send(messageType, fields)
	conn.send(S.message(messageType, fields))
end

local function sendSlot() -- "12", or "12_2" for the second seat
	send(S.SLOT_INFO, S.string(tostring(net.get_player_info(net.get_my_player_id(), "slot") or "")))
end

local function sendNoLOSCallsigns()
	local names = {}
	for _, id in ipairs(net.get_player_list()) do
		local slot = tostring(net.get_player_info(id, "slot") or "")
		if slot ~= "" and not slot:find("^%d") then names[#names + 1] = net.get_player_info(id, "name") end
	end
	send(S.NO_LOS_CALLSIGNS, S.string(table.concat(names, ",")))
end

local callbacks = {}

function callbacks.onSimulationStart()
	running = true
end

function callbacks.onSimulationFrame()
	if running and conn.open() then -- (re)connected: the program may have started after the mission
		send(S.HOOK_CONNECT)
		sendSlot()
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
	sendNoLOSCallsigns()
end

callbacks.onPlayerConnect = sendNoLOSCallsigns
callbacks.onPlayerDisconnect = sendNoLOSCallsigns

DCS.setUserCallbacks(callbacks)
