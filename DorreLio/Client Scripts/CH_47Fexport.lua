-- CH_47Fexport.lua: CH-47Fbl1 values for BRAMERO_export.lua. args: the cockpit arguments
-- (GetDevice(0)) the program reads, ICS panel of seat 1 from 591, of seat 2 from 624: +0..+8 volume
-- of radios 1-5, +22 transmit selector, +23 volume / VOX threshold, +25 VOX, +26 hot mic, +27 call;
-- 1302/1315 and 1466 VHF choice. radios: devices in the order of the program's profile.
return {
	args = {591, 593, 595, 597, 599, 613, 614, 616, 617, 618,
		624, 626, 628, 630, 632, 646, 647, 649, 650, 651, 1302, 1315, 1466},
	radios = {51, 49, 50, 52, 53, "intercom"}, -- ARC-201D FM 1, ARC-164 UHF, ARC-186 VHF, ARC-220 HF, ARC-201D FM 2
}
