-- MissionExportScript.lua: runs in the mission of a DCS server, started by a DO SCRIPT trigger
--   dofile(lfs.writedir() .. 'Scripts/BRAMERO/MissionExportScript.lua')
-- (the server's Scripts\MissionScripting.lua must leave require, package and lfs to the mission).
-- Every 10 seconds it sends the mission time, name and theatre, and weather to the program.
local dir = lfs.writedir() .. "Scripts/BRAMERO/"
local conn = dofile(dir .. "connectDCS.lua")
local S = dofile(dir .. "BRAMERO_serialization.lua")
local mission = env.mission

local function daysIn(year, month)
	if month == 2 then return year % 4 == 0 and 29 or 28 end
	return ({31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31})[month]
end

-- "year month day hour minute second theatre", the mission's local time
local function missionTime()
	local t = timer.getAbsTime()
	local year, month, day = mission.date.Year, mission.date.Month, mission.date.Day + math.floor(t / 86400)
	while day > daysIn(year, month) do
		day, month = day - daysIn(year, month), month + 1
		if month > 12 then year, month = year + 1, 1 end
	end
	t = t % 86400
	return string.format("%d %d %d %d %d %d %s", year, month, day, math.floor(t / 3600),
		math.floor(t / 60) % 60, math.floor(t) % 60, mission.theatre)
end

local function weather() -- temperature in C, QNH mmHg, wind m/s, distances m
	local w = mission.weather
	return S.double(w.season.temperature) .. S.double(w.qnh) .. S.double(w.wind.atGround.dir)
		.. S.double(w.wind.atGround.speed) .. S.int32(w.enable_fog and 1 or 0) .. S.double(w.fog.visibility)
		.. S.double(w.fog.thickness) .. S.int32(w.enable_dust and 1 or 0) .. S.double(w.dust_density)
		.. S.string(w.clouds.preset or "") .. S.int32(w.clouds.base) .. S.int32(w.visibility.distance)
end

local function report(_, now)
	conn.open()
	conn.send(S.message(S.TIME_COORDINATION, S.string(missionTime())))
	conn.send(S.message(S.MISSION_NAME_AND_THEATRE, S.string(env.getValueDictByKey(mission.sortie)) .. S.string(mission.theatre)))
	conn.send(S.message(S.MISSION_WEATHER, weather()))
	return now + 10
end

timer.scheduleFunction(report, nil, timer.getTime() + 1)
