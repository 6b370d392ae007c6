#!/usr/bin/env python3
# Stand-in for the outside tool OSD/mkfont.cmd (not the real one), which OSD runs after rendering Font.dat.
# Reads Font.dat beside it and writes Font.bin: the same bytes as 32-bit words, little-endian in, big-endian
# out (each group of 4 bytes reversed; a short tail is filled with zeros first).
import os

d = os.path.dirname(os.path.abspath(__file__))
data = open(os.path.join(d, 'Font.dat'), 'rb').read()
data += bytes(-len(data) % 4)
with open(os.path.join(d, 'Font.bin'), 'wb') as f:
    f.write(b''.join(data[i:i + 4][::-1] for i in range(0, len(data), 4)))
