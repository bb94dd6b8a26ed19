-- Example scenario for dcs_standin.lua: the player "Viper 1-1" in an F-16C_50 over the Caucasus, UHF on
-- 305 MHz and VHF on 127.5 MHz, transponder on in Mode S; a game master "Batumi Tower" on the server.
return {
	frames = 60, dt = 0.1, -- 6 seconds, in real time
	enter = 5, leave = 50, -- frames at which the player takes and leaves the aircraft
	pilot = "Viper 1-1", planeId = 16777472,
	self = {Name = "F-16C_50", LatLongAlt = {Lat = 41.93, Long = 41.86, Alt = 3048}, Heading = math.rad(90),
		Position = {x = -300000, y = 3048, z = 620000}}, -- map metres: x north, y up, z east
	args = {[417] = 0.1, [430] = 0.8, [431] = 0.7, [539] = 1, [542] = 0, [553] = 1, [701] = 0, [707] = 0},
	radios = {[36] = 305000000, [38] = 127500000}, -- device -> frequency (Hz)
	engine = {RPM = {left = 86.5, right = 0}},

	me = 1,
	players = {[1] = {name = "Viper 1-1", slot = "12"}, [2] = {name = "Batumi Tower", slot = "instructor"}},
	events = {[5] = {"onPlayerChangeSlot", 1}}, -- frame -> hook callback and its arguments
}
