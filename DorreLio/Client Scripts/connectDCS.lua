-- connectDCS.lua: the TCP connection to DorreLio's DCS data receiver on 127.0.0.1:60001. Each script
-- that loads this file gets a connection of its own.
package.path = package.path .. ";.\\LuaSocket\\?.lua"
package.cpath = package.cpath .. ";.\\LuaSocket\\?.dll"
local socket = require("socket")

local C = {host = "127.0.0.1", port = 60001, retry = 5}
local tcp, lastTry = nil, -math.huge

-- Connects when not connected, at most every C.retry seconds; true when it has just connected.
function C.open()
	if tcp or socket.gettime() - lastTry < C.retry then return false end
	lastTry = socket.gettime()
	local t = socket.tcp()
	t:settimeout(0.2)
	if not t:connect(C.host, C.port) then
		t:close()
		return false
	end
	tcp = t
	return true
end

-- Sends when connected; a failed send closes the connection, so the next open starts afresh.
function C.send(data)
	if tcp and not tcp:send(data) then C.close() end
end

function C.close()
	if tcp then tcp:close() end
	tcp = nil
end

return C
