-- F16export.lua: F-16C_50 values for BRAMERO_export.lua. args: the cockpit arguments (GetDevice(0))
-- the program reads: 430/431 volume of radios 1/2, 417 and 542 transmit gating, 553 IFF (1 Mode S,
-- -1 Mode C), 539 IFF replies (off at 0.2 or less), 701/707 crypto. radios: devices in the order of
-- the program's profile.
return {
	args = {417, 430, 431, 539, 542, 553, 701, 707},
	radios = {36, 38}, -- AN/ARC-164 UHF, AN/ARC-186 VHF
}
