-- BRAMERO_serialization.lua: the byte layout DorreLio's DCS data receiver reads, little-endian as .NET's
-- BinaryWriter writes it. Message = int32 payload size, int32 type, payload; payload = int32 type,
-- int32 version 1, then the fields of that type (DCSdataExport*.cs).
local S = {CONNECT = 0, DISCONNECT = 1, TEXT_MESSAGE = 2, IFF_MODE_S = 5, COCKPIT_CONTROLS = 6, RADIO_SETTINGS = 7,
	PLAYERSTART = 8, PLAYERSTOP = 9, TIME_COORDINATION = 10, HOOK_CONNECT = 14, HOOK_DISCONNECT = 15,
	SLOT_INFO = 16, NO_LOS_CALLSIGNS = 17, ENGINE_INFO = 18, MISSION_NAME_AND_THEATRE = 19, MISSION_WEATHER = 20}

function S.int32(n)
	n = math.floor(n) % 4294967296
	return string.char(n % 256, math.floor(n / 256) % 256, math.floor(n / 65536) % 256, math.floor(n / 16777216))
end

-- IEEE 754 double
function S.double(x)
	local sign, hi, lo = 0, 0, 0
	if x ~= x then hi = 2146959360 -- NaN
	else
		if x < 0 or 1 / x < 0 then sign, x = 2147483648, -x end
		if x == math.huge then hi = 2146435072
		elseif x > 0 then
			local m, e = math.frexp(x) -- x = m * 2^e, 0.5 <= m < 1
			local f = e > -1022 and math.ldexp(m, 53) - 2 ^ 52 or math.ldexp(x, 1074) -- subnormal below
			e = e > -1022 and e + 1022 or 0
			hi, lo = e * 1048576 + math.floor(f / 4294967296), f % 4294967296
		end
	end
	return S.int32(lo) .. S.int32(sign + hi)
end

-- 7-bit encoded byte length, then the bytes (DCS strings are UTF-8)
function S.string(s)
	local n, prefix = #s, ""
	while n >= 128 do
		prefix = prefix .. string.char(n % 128 + 128)
		n = math.floor(n / 128)
	end
	return prefix .. string.char(n) .. s
end

function S.message(messageType, fields)
	local payload = S.int32(messageType) .. S.int32(1) .. (fields or "")
	return S.int32(#payload) .. S.int32(messageType) .. payload
end

return S
