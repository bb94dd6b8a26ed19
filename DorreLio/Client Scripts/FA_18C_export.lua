-- FA_18C_export.lua: FA-18C_hornet values for BRAMERO_export.lua, reported as the program's type FA_18C.
-- args: the cockpit arguments (GetDevice(0)) the program reads: 108/123 volume of radios 1/2, 447,
-- 701 and 707 crypto. radios: devices in the order of the program's profile.
return {
	type = "FA_18C",
	args = {108, 123, 447, 701, 707},
	radios = {38, 39}, -- AN/ARC-210 COMM 1, COMM 2
}
