#!/usr/bin/env python3
"""Writes the placeholder XACT sound content that AudioManager loads: src/Content/Sound/
mmsound.xgs (global settings), "Sound Bank.xsb" (cues) and "Wave Bank.xwb" (waves).

Categories Global, Default and Music, none limiting its instances; the cue variables Distance and
OrientationAngle; the cues "music" and "move", each a simple sound on a short silent 16-bit PCM
mono wave of the wave bank "Wave Bank". Run from anywhere: python3 tools/make_xact.py
"""
import os
import struct

OUT = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..", "src", "Content", "Sound")

CATEGORIES = ["Global", "Default", "Music"]
# name, category index, wave index in the wave bank
CUES = [("music", 2, 0), ("move", 1, 1)]
RATE = 22050
WAVE_SECONDS = [0.25, 0.1]
BANK_NAME = "Wave Bank"


def pad(data, size):
    return data.encode("ascii").ljust(size, b"\0")


def settings():
    names = b"".join(n.encode("ascii") + b"\0" for n in CATEGORIES)
    variables = [("Distance", 0.0, 0.0, 1000000.0), ("OrientationAngle", 0.0, 0.0, 180.0)]
    var_names = b"".join(v[0].encode("ascii") + b"\0" for v in variables)
    header_size = 77
    cats_offset = header_size
    # per category: instance limit (0xff: none), fade in, fade out, instance flags, unknown,
    # volume (0xb4: 0 dB), visibility (public)
    cats = b"".join(struct.pack("<BHHBHBB", 0xFF, 0, 0, 0, 0, 0xB4, 0x02) for _ in CATEGORIES)
    vars_offset = cats_offset + len(cats)
    # flags 0x05: public, one value per cue instance
    var_data = b"".join(struct.pack("<Bfff", 0x05, init, low, high) for _, init, low, high in variables)
    cat_names_offset = vars_offset + len(var_data)
    var_names_offset = cat_names_offset + len(names)
    header = b"XGSF" + struct.pack("<HHHIIB", 46, 42, 0, 0, 0, 3)
    header += struct.pack("<HHHHHHH", len(CATEGORIES), len(variables), 0x16, 0x16, 0, 0, 0)
    header += struct.pack("<IIIIIIIIIII", cats_offset, vars_offset, 0, 0, 0, 0,
                          cat_names_offset, var_names_offset, 0, 0, 0)
    assert len(header) == header_size
    return header + cats + var_data + names + var_names


def sound_bank():
    names = b"".join(n.encode("ascii") + b"\0" for n, _, _ in CUES)
    header_size = 74
    bank_names_offset = header_size
    bank_names = pad(BANK_NAME, 64)
    cue_names_offset = bank_names_offset + len(bank_names)
    simple_cues_offset = cue_names_offset + len(names)
    sounds_offset = simple_cues_offset + 5 * len(CUES)
    # simple sound: flags, category, volume (0 dB), pitch, priority, filter, track, wave bank
    sounds = [struct.pack("<BHBhBHHB", 0, cat, 0xB4, 0, 0, 0, track, 0) for _, cat, track in CUES]
    cues = b"".join(struct.pack("<BI", 0, sounds_offset + i * len(s)) for i, s in enumerate(sounds))
    header = b"SDBK" + struct.pack("<HHHIIB", 46, 43, 0, 0, 0, 3)
    header += struct.pack("<HHHHBHHH", len(CUES), 0, 0, len(CUES), 1, len(CUES), len(names), 0)
    header += struct.pack("<IIIIIIIIII", simple_cues_offset, 0, cue_names_offset, 0, 0, 0,
                          bank_names_offset, 0, 0, sounds_offset)
    assert len(header) == header_size
    return header + bank_names + names + cues + b"".join(sounds)


def wave_bank():
    waves = [b"\0\0" * int(RATE * seconds) for seconds in WAVE_SECONDS]
    # PCM tag 0, one channel, the rate, block align 2, 16 bits per sample
    wave_format = 0 | (1 << 2) | (RATE << 5) | (2 << 23) | (1 << 31)
    data_size = 4 + 4 + 64 + 4 + 4 + 4
    data_offset = 52
    entries_offset = data_offset + data_size
    entries = b""
    play_offset = 0
    for wave in waves:
        entries += struct.pack("<iiiiii", 0, struct.unpack("<i", struct.pack("<I", wave_format))[0],
                               play_offset, len(wave), 0, 0)
        play_offset += len(wave)
    play_region = entries_offset + len(entries)
    segments = [(data_offset, data_size), (entries_offset, len(entries)), (0, 0), (0, 0),
                (play_region, play_offset)]
    header = b"WBND" + struct.pack("<ii", 46, 44) + b"".join(struct.pack("<ii", o, l) for o, l in segments)
    data = struct.pack("<ii", 0, len(waves)) + pad(BANK_NAME, 64) + struct.pack("<iii", 24, 0, 4)
    return header + data + entries + b"".join(waves)


if __name__ == "__main__":
    os.makedirs(OUT, exist_ok=True)
    for name, content in (("mmsound.xgs", settings()), ("Sound Bank.xsb", sound_bank()),
                          ("Wave Bank.xwb", wave_bank())):
        with open(os.path.join(OUT, name), "wb") as f:
            f.write(content)
