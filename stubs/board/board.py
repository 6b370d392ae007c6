#!/usr/bin/env python3
# Stand-in for the ISP chip board, for testing UartProgrammer without hardware. NOT the real device.
"""Answers the serial protocol UartProgrammer speaks, from state it keeps itself.

Usage:  board.py [--chip 52|51e|61] [--uart-boot] [TTY]      run the board on TTY
        board.py peek SPACE ADDR LEN [DUMPFILE]               print LEN bytes (hex) from a dump
Settings (environment; the options above win):
  BOARD_TTY        board side of the pty pair (default /tmp/isp-board; the host opens the other side)
  BOARD_CHIP       52 (default), 51e or 61; shown by the registers detect_isp reads:
                   52: word 0x91200000 = 0x52010000, 51e: 0x51e00000, 61: word 0x9A600000 = 0x86100000
  BOARD_UART_BOOT  1: send "uart." at start and after reset and take the serial boot image
  BOARD_BOOT_OUT   file that receives the serial boot image (it is also kept as space "boot")
  BOARD_BOOT_IDLE  seconds of silence that end the boot image (default 0.1)
  BOARD_DUMP       dump file (default /tmp/isp-board.dump)
  BOARD_REFUSE_IMPORTS  N: answer the first N import requests (60) with ee instead of ff, as a busy board
State: spaces memory (registers too, one byte-addressed space, words big-endian), flash, eeprom,
sd, boot; all sparse. Bytes never written read as 0xff in flash and eeprom, 0x00 elsewhere.
Inspecting it: the board rewrites BOARD_DUMP (write to a temp file, then rename) 0.2 s after the
last request that changed anything, on SIGUSR1 (within 50 ms) and on SIGTERM. Format, text:
  # isp-board dump seq=N chip=52          (N grows by one with every dump)
  SPACE AAAAAAAA <512 hex digits>         one line per touched 256-byte page, address = page start
`board.py peek flash 0x1000 16` reads bytes back from that file.
Print frames (e0 LLhi LLlo text ee) report reset, jump, EEPROM/flash/SD transfers, the boot image
and skipped bytes; they are sent only when the line has been idle for 50 ms, never inside a reply.
Bytes that start no known request (e.g. the 0xdd filler after a failed import) are skipped; an
incomplete request left alone for 1 s is dropped. An import in progress waits for all its bytes.
Serial boot: after f8 c9 b7 a4 everything up to BOARD_BOOT_IDLE of silence is taken; the image is
its whole 68-byte chunks, a shorter rest (the host's next request, e.g. detect_isp) is handled next.
SIGUSR1 target: the "board PID" line of start.sh's pid file (/tmp/isp-board.pids).
"""
import os, select, signal, sys, time, tty

PAGE = 256
FILL = {'flash': 0xff, 'eeprom': 0xff}
IDS = {'52': {0x91200000: 0x52010000}, '51e': {0x91200000: 0x51e00000}, '61': {0x9A600000: 0x86100000}}
# request length by first byte: 10 write word, 11 read word, 60 import, 61 export,
# 40/46 memory<->EEPROM, 41/47 memory<->flash, 42/48 memory<->SD, 75 reset, 80 jump
LENGTH = {0x10: 9, 0x11: 5, 0x60: 7, 0x61: 7, 0x40: 9, 0x46: 9,
          0x41: 11, 0x47: 11, 0x42: 11, 0x48: 11, 0x75: 1, 0x80: 5}
BOOT_MAGIC, BOOT_CHUNK = bytes.fromhex('f8c9b7a4'), 68
EE, FF = b'\xee', b'\xff'


class Space:
    """Sparse byte store with 32-bit addresses."""
    def __init__(self, name):
        self.name, self.fill, self.pages = name, FILL.get(name, 0), {}

    def write(self, addr, data):
        i = 0
        while i < len(data):
            page, off = divmod((addr + i) & 0xffffffff, PAGE)
            n = min(PAGE - off, len(data) - i)
            self.pages.setdefault(page, bytearray([self.fill]) * PAGE)[off:off + n] = data[i:i + n]
            i += n

    def read(self, addr, size):
        out = bytearray()
        while len(out) < size:
            page, off = divmod((addr + len(out)) & 0xffffffff, PAGE)
            n = min(PAGE - off, size - len(out))
            p = self.pages.get(page)
            out += p[off:off + n] if p else bytes([self.fill]) * n
        return bytes(out)


def u16(f, i): return int.from_bytes(f[i:i + 2], 'big')
def u32(f, i): return int.from_bytes(f[i:i + 4], 'big')


class Board:
    def __init__(self, fd, chip, uart_boot, dump_path, boot_out, boot_idle):
        self.fd, self.chip, self.uart_boot = fd, chip, uart_boot
        self.dump_path, self.boot_out, self.boot_idle = dump_path, boot_out, boot_idle
        self.spaces = {n: Space(n) for n in ('memory', 'flash', 'eeprom', 'sd', 'boot')}
        self.mem = self.spaces['memory']
        self.buf = bytearray()
        self.imp = None          # import in progress: [address, bytes still due, bytes taken]
        self.boot = None         # serial boot image being received
        self.notes = []          # unasked output, sent when the line is idle
        self.skipped = 0
        self.seq = 0
        self.dirty = True
        self.dump_now = False
        self.power_on()

    def power_on(self):
        for addr, word in IDS[self.chip].items():
            self.mem.write(addr, word.to_bytes(4, 'big'))
        if self.uart_boot:
            self.notes.append(b'uart.')

    def send(self, data):
        while data:
            data = data[os.write(self.fd, data):]

    def note(self, text):
        t = text.encode('ascii', 'replace')
        self.notes.append(b'\xe0' + len(t).to_bytes(2, 'big') + t + EE)

    def process(self):
        buf = self.buf
        while buf and self.boot is None:
            if self.imp:
                addr, due, taken = self.imp
                n = min(len(buf), due, 16 - taken % 16)
                self.mem.write(addr + taken, bytes(buf[:n]))
                self.dirty = True
                del buf[:n]
                self.imp = [addr, due - n, taken + n]
                if due == n:
                    self.imp = None
                    self.send(EE)
                elif (taken + n) % 16 == 0:
                    self.send(FF)
                continue
            op = buf[0]
            if op == BOOT_MAGIC[0]:
                if len(buf) < 4 and BOOT_MAGIC.startswith(bytes(buf)):
                    break
                if buf[:4] == BOOT_MAGIC:       # the host's answer to "uart.": the image follows
                    self.boot = bytearray(buf[4:])
                    buf.clear()
                    break
            n = LENGTH.get(op)
            if n is None:
                del buf[0]
                self.skipped += 1
                continue
            if len(buf) < n:
                break
            frame = bytes(buf[:n])
            del buf[:n]
            if self.skipped:
                self.note('board: skipped %d unknown bytes' % self.skipped)
                self.skipped = 0
            self.request(frame)

    def request(self, f):
        op, mem, s = f[0], self.mem, self.spaces
        self.dirty = self.dirty or op not in (0x11, 0x61)
        if op == 0x10:
            mem.write(u32(f, 1), f[5:9])
            self.send(EE)
        elif op == 0x11:
            self.send(b'\x98\x04' + mem.read(u32(f, 1), 4) + EE)
        elif op == 0x60 and self.refuse_imports:
            self.refuse_imports -= 1
            self.send(EE)
            self.note('board: import refused')
        elif op == 0x60:
            size = u16(f, 1)
            self.send(FF)
            if size:
                self.imp = [u32(f, 3), size, 0]
            else:
                self.send(EE)
        elif op == 0x61:
            self.send(b'\x99' + f[1:3] + mem.read(u32(f, 3), u16(f, 1)) + EE)
        elif op in (0x40, 0x46):
            size = u16(f, 1)
            if op == 0x40:
                m, e = u32(f, 3), u16(f, 7)
                s['eeprom'].write(e, mem.read(m, size))
            else:
                e, m = u16(f, 3), u32(f, 5)
                mem.write(m, s['eeprom'].read(e, size))
            self.send(EE)
            self.note('board: %d bytes memory 0x%x %s eeprom 0x%x'
                      % (size, m, '->' if op == 0x40 else '<-', e))
        elif op in (0x41, 0x42, 0x47, 0x48):
            size, name = u16(f, 1), 'flash' if op in (0x41, 0x47) else 'sd'
            if op in (0x41, 0x42):
                m, a = u32(f, 3), u32(f, 7)
                s[name].write(a, mem.read(m, size))
                self.note('board: wrote %d bytes to %s 0x%x from memory 0x%x' % (size, name, a, m))
            else:
                a, m = u32(f, 3), u32(f, 7)
                mem.write(m, s[name].read(a, size))
                self.note('board: read %d bytes from %s 0x%x to memory 0x%x' % (size, name, a, m))
            self.send(EE)
        elif op == 0x75:
            self.imp = None
            self.note('board: reset')
            self.power_on()
        elif op == 0x80:
            self.send(EE)
            self.note('board: jump to 0x%x' % u32(f, 1))

    def end_boot(self):
        data, self.boot = self.boot, None
        n = len(data) - len(data) % BOOT_CHUNK     # the host sends whole 68-byte chunks only
        self.buf[:0] = data[n:]                    # anything after them is the next request
        img = self.spaces['boot']
        img.pages.clear()
        img.write(0, bytes(data[:n]))
        if self.boot_out:
            with open(self.boot_out, 'wb') as fh:
                fh.write(data[:n])
        self.dirty = True
        self.note('board: serial boot image received, %d bytes' % n)

    def dump(self):
        self.seq += 1
        lines = ['# isp-board dump seq=%d chip=%s\n' % (self.seq, self.chip)]
        for name, sp in self.spaces.items():
            for page in sorted(sp.pages):
                lines.append('%s %08x %s\n' % (name, page * PAGE, sp.pages[page].hex()))
        tmp = self.dump_path + '.tmp'
        with open(tmp, 'w') as fh:
            fh.writelines(lines)
        os.replace(tmp, self.dump_path)
        self.dirty = self.dump_now = False

    def run(self):
        last_rx = time.monotonic()
        while True:
            ready = select.select([self.fd], [], [], 0.05)[0]
            now = time.monotonic()
            if ready:
                try:
                    data = os.read(self.fd, 65536)
                except OSError:          # the other end went away for a moment
                    data = b''
                if not data:             # socat gone with its link: nobody is left to answer
                    if not os.path.exists(self.path):
                        self.dump()
                        return
                    time.sleep(0.1)
                if data:
                    last_rx = now
                    (self.buf if self.boot is None else self.boot).extend(data)
            idle = now - last_rx
            if self.boot is not None:
                if idle >= self.boot_idle and (self.boot or idle >= 2):
                    self.end_boot()
                else:
                    continue
            self.process()
            if ready and data:
                continue
            if self.buf and not self.imp and self.boot is None and idle >= 1:
                self.skipped += len(self.buf)
                self.buf.clear()
            if self.skipped:
                self.note('board: skipped %d unknown bytes' % self.skipped)
                self.skipped = 0
            if self.notes and not self.imp and not self.buf:
                self.send(b''.join(self.notes))
                self.notes = []
            if self.dump_now or (self.dirty and idle >= 0.2):
                self.dump()


def peek(args):
    space, addr, size = args[0], int(args[1], 0), int(args[2], 0)
    path = args[3] if len(args) > 3 else os.environ.get('BOARD_DUMP', '/tmp/isp-board.dump')
    sp = Space(space)
    with open(path) as fh:
        for line in fh:
            parts = line.split()
            if len(parts) == 3 and parts[0] == space:
                sp.pages[int(parts[1], 16) // PAGE] = bytearray.fromhex(parts[2])
    print(sp.read(addr, size).hex())


def main(args):
    if args[:1] == ['peek']:
        return peek(args[1:])
    env = os.environ.get
    chip, uart_boot, path = env('BOARD_CHIP', '52'), env('BOARD_UART_BOOT') == '1', env('BOARD_TTY', '/tmp/isp-board')
    it = iter(args)
    for a in it:
        if a == '--chip':
            chip = next(it)
        elif a.startswith('--chip='):
            chip = a[7:]
        elif a == '--uart-boot':
            uart_boot = True
        else:
            path = a
    if chip not in IDS:
        sys.exit('board.py: unknown chip %r (52, 51e or 61)' % chip)
    while not os.path.exists(path):
        time.sleep(0.1)
    fd = os.open(path, os.O_RDWR | os.O_NOCTTY)
    tty.setraw(fd)
    board = Board(fd, chip, uart_boot, env('BOARD_DUMP', '/tmp/isp-board.dump'),
                  env('BOARD_BOOT_OUT'), float(env('BOARD_BOOT_IDLE', '0.1')))
    board.refuse_imports, board.path = int(env('BOARD_REFUSE_IMPORTS', '0')), path
    signal.signal(signal.SIGUSR1, lambda *_: setattr(board, 'dump_now', True))

    def stop(*_):
        board.dump()
        sys.exit(0)
    signal.signal(signal.SIGTERM, stop)
    board.run()


if __name__ == '__main__':
    main(sys.argv[1:])
