-- Scenario for dcs_standin.lua: "Gunfighter 2-1" in the second seat of an AH-64D_BLK_II near Kutaisi,
-- the transponder knob (1001) at 2, where it sends no reply. A ridge 3 km north hides "Gunfighter
-- 2-2" beyond it; "Gunfighter 2-3" is in sight, and the game master "Batumi Tower" writes in chat.
return {
	frames = 40, dt = 0.1, enter = 5, leave = 35,
	pilot = "Gunfighter 2-1", planeId = 16777730,
	self = {Name = "AH-64D_BLK_II", LatLongAlt = {Lat = 42.18, Long = 42.48, Alt = 150}, Heading = 0,
		Position = {x = 0, y = 150, z = 0}},
	args = {[377] = 1, [385] = 1, [1001] = 2},
	radios = {[58] = 127000000, [57] = 251000000, [59] = 30000000, [60] = 30050000, [61] = 5000000},

	me = 1,
	players = {[1] = {name = "Gunfighter 2-1", slot = "7_2"}, [2] = {name = "Gunfighter 2-2", slot = "8"},
		[3] = {name = "Gunfighter 2-3", slot = "9"}, [4] = {name = "Batumi Tower", slot = "instructor"}},
	units = {[16777731] = {UnitName = "Gunfighter 2-2", Position = {x = 6000, y = 100, z = 0}},
		[16777732] = {UnitName = "Gunfighter 2-3", Position = {x = -4000, y = 200, z = 500}}},
	ridges = {{x = 3000, top = 900}},
	events = {[5] = {"onPlayerChangeSlot", 1}, [10] = {"onChatMessage", "Gunfighters, radio check", 4}},
}
