-- AH_64Dexport.lua: AH-64D_BLK_II values for BRAMERO_export.lua. args: the cockpit values
-- (GetDevice(0)) the program reads, pilot / CPG: 344/385 volume, 345/386 VOX threshold, 346/387 ICS
-- mode (0 VOX, -1 hot mic), 334-338/375-379 volume and 449-453/459-463 mute of radios 1-5;
-- 999/1000 selected radio, 1001 transponder (0 off, 3 Mode C, 5 Mode S), 1002-1005 crypto of
-- radios 2-5 (numbers of the program's own, read as arguments). radios: devices in the order of the
-- program's profile.
return {
	args = {334, 335, 336, 337, 338, 344, 345, 346, 375, 376, 377, 378, 379, 385, 386, 387,
		449, 450, 451, 452, 453, 459, 460, 461, 462, 463, 999, 1000, 1001, 1002, 1003, 1004, 1005},
	radios = {58, 57, 59, 60, 61, "intercom"}, -- ARC-186 VHF, ARC-164 UHF, ARC-201D FM 1 and 2, ARC-220 HF
}
