#!/usr/bin/env python3
# Stand-in for the outside tool OSD/pick_words.bat (not the real one), which OSD runs after writing stringIndex.txt.
# Reads stringIndex.txt beside it (lines {"English", "中文"},), writes OSD_STREAM.txt: the distinct characters
# of those strings in order of first use (UTF-8, no line end; OSD renders one glyph per character into Font.dat),
# and OSD_LANGUAGE.bin: every string in file order as big-endian 16-bit indices into OSD_STREAM.txt, each string
# ended by ffff.
import os, re

d = os.path.dirname(os.path.abspath(__file__))
with open(os.path.join(d, 'stringIndex.txt'), encoding='utf-8-sig') as f:
    strings = re.findall(r'"([^"]*)"', f.read())
chars = list(dict.fromkeys(''.join(strings)))
with open(os.path.join(d, 'OSD_STREAM.txt'), 'w', encoding='utf-8') as f:
    f.write(''.join(chars))
with open(os.path.join(d, 'OSD_LANGUAGE.bin'), 'wb') as f:
    for s in strings:
        f.write(b''.join(chars.index(c).to_bytes(2, 'big') for c in s) + b'\xff\xff')
