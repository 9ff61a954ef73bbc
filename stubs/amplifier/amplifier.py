#!/usr/bin/env python3
# Stand-in for the amplifier hardware (600S/1200S "modern protocol", 2000A legacy) on its serial port.
# The amplifier is a serial device that is not rebuilt: this is a plain stand-in, not the device's firmware.
# It opens a pseudo-terminal, links its slave as /dev/COM<n> and speaks the protocol exactly as
# IxroLix.Hardware/ModernProtocol reads and writes it (Connection.DecodeMessage, Command.GetMessageFrame,
# State, BandState, HardwareInfo). Needs root for /dev. Start: python3 amplifier.py [--port 3] [--model 1200S]
import argparse
import os
import select
import signal
import sys
import termios
import time
import tty

PERIOD = 0.5                                    # seconds between telemetry frames
TURN_OFF_FRAMES = 4                             # TurnOffProcedure frames sent before going silent
STANDBY, OPERATE_RX, OPERATE_TX, TURN_OFF = 5, 6, 7, 10
MODE_NAMES = {5: 'StandBy', 6: 'OperateRX'}
# BandSegment.GenerateSegments: segment ID -> (lower kHz, upper kHz); CommandSetBand sends these IDs.
BANDS = {1: (1800, 2000), 2: (3500, 4000), 3: (5060, 5450), 4: (7000, 7300), 5: (10100, 10150),
         6: (14000, 14350), 7: (18068, 18168), 8: (21000, 21450), 9: (24890, 24990), 10: (28000, 29700),
         11: (50000, 54000)}
MODELS = {'600S': 1, '1200S': 2}                # HardwareInfo byte 3 (AmplifierType)
FLAG_PWRON_RS = 0x10                            # State byte 4: powered on over RS232


def checksum(frame):
    # Command.CalculateChecksum: all bytes but the last slot sum to 0 with it, modulo 256.
    return -sum(frame[:-1]) & 0xFF


def new_frame(number, length):
    # Start byte, message number, total length; the caller fills bytes 3.. and seals() the checksum.
    f = bytearray(length)
    f[0:3] = (0x55, number, length)
    return f


def seal(f):
    f[-1] = checksum(f)
    return bytes(f)


def put16(f, i, value):
    # Utilities.CombineLowHighByte(f[i], f[i + 1]): low byte first.
    value = max(0, min(0xFFFF, int(round(value))))
    f[i], f[i + 1] = value & 0xFF, value >> 8


def decode(buf):
    # Connection.DecodeMessage: 0x55 start, byte 2 = total length, last byte = checksum. On a checksum
    # mismatch only that 0x55 is skipped; bytes up to the end of the last attempted frame are dropped.
    frames, i, keep = [], 0, 0
    while i < len(buf):
        if buf[i] == 0x55:
            if i + 2 >= len(buf):
                break
            n = buf[i + 2]
            if n > 0:
                if i + n > len(buf):
                    break
                m, keep = buf[i:i + n], i + n
                if checksum(m) == m[-1]:
                    frames.append(m)
                    i += n
                    continue
        i += 1
    return frames, buf[keep:]


class Amplifier:
    def __init__(self, model, fault):
        self.model, self.fault = MODELS[model], fault
        self.mode, self.band, self.telemetry = STANDBY, 6, False
        self.turn_off_left, self.silent = None, False
        self.tick, self.temp_k, self.started = 0, 300.0, time.time()

    def transmitting(self):
        # Stands in for the radio's PTT: in operate, keyed 2 s of every 4 s (State reads powers only in OperateTX).
        return self.mode == OPERATE_RX and self.tick % 8 >= 4

    def hardware_frame(self):
        f = new_frame(0x11, 30)                 # HardwareInfo reads bytes 3..28
        f[3] = self.model
        f[4:16] = (20, 1, 3, 1, 2, 1, 2, 1, 1, 1, 5, 1)   # firmware 1.20, CPU 1.3, PCB A 1.2, B 1.2, ATU 1.1, boot 1.5
        f[16:28] = b'STANDIN00001'
        f[28] = 0                               # hard fault count
        return seal(f)

    def status_frame(self):
        f = new_frame(0x2F, 68)                 # State reads bytes 3..66
        tx = self.transmitting()
        mode = OPERATE_TX if tx else self.mode
        low, high = BANDS[self.band]
        rated = 600 if self.model == 1 else 1200
        forward = rated * 0.85 if tx else 0
        reflected = forward / 100
        drive = forward / 20                    # 13 dB gain
        gamma = (reflected / forward) ** 0.5 if forward else 0
        hv = 50.0 if mode != TURN_OFF else 0
        dc = forward / 0.6 if tx else (45 if mode == OPERATE_RX else 12)
        shares = (1.0, 0.0) if self.model == 1 else (0.5, 0.5)   # the 600S has one PAM
        f[3] = mode << 4
        f[4] = FLAG_PWRON_RS
        for i, share in ((8, shares[0]), (10, shares[1])):
            put16(f, i, dc * share * 10)        # PAM DC power, tenths of W
        clock = int(time.time() - self.started)
        put16(f, 12, clock >> 16)
        put16(f, 14, clock & 0xFFFF)
        put16(f, 16, self.temp_k)
        put16(f, 18, self.temp_k + 2 if shares[1] else 0)
        put16(f, 20, drive * 10)                # input power, tenths of W
        put16(f, 22, forward)
        put16(f, 24, reflected)
        put16(f, 26, (1 + gamma) / (1 - gamma) * 100)      # SWR, hundredths
        for i, share in ((28, shares[0]), (30, shares[1])):
            put16(f, i, (dc - forward) * share * 10)       # dissipation, tenths of W
        put16(f, 36, 5010)                      # VCC5, mV
        put16(f, 38, 256 if tx else 262)        # VCC26, tenths of V
        for i, share in ((40, shares[0]), (42, shares[1])):
            put16(f, i, hv * 10 if share else 0)
            put16(f, i + 4, dc * share / hv * 1000 if hv else 0)   # ID, mA
        put16(f, 48, (low + high) // 2 if tx else 0)        # carrier frequency, kHz
        for n, i in enumerate(range(50, 66, 2)):
            put16(f, i, 2600 + 10 * n if mode in (OPERATE_RX, OPERATE_TX) else 0)   # biases, mV
        f[66] = 0xFF if self.fault is None else self.fault
        return seal(f)

    def band_frame(self):
        f = new_frame(0x27, 17)                 # BandState reads bytes 3..15
        low, high = BANDS[self.band]
        f[3:8] = (1, 1, self.band, 6 if self.model == 1 else 7, 1)   # antenna 1, Default, band, segments, segment
        for i in (8, 12):
            put16(f, i, low)
            put16(f, i + 2, high)
        return seal(f)

    def handle(self, m):
        """Apply one received frame; return (log text, frames to answer)."""
        kind, c = m[1], m[3:-1]
        if kind == 0x86 and c:
            return 'acknowledge 0x%02X (ignored)' % c[0], []
        if kind == 0x92:
            self.telemetry = True
            return 'enable automatic telemetry', []
        if kind == 0x91:
            self.telemetry = False
            return 'disable automatic telemetry', []
        if kind == 0x81 and len(c) == 4 and c[0] == 0x01:
            if c[2] != 0x11:
                return 'request message 0x%02X (not provided)' % c[2], []
            return 'request message 0x11', [self.hardware_frame()]
        if kind == 0x81 and len(c) == 4 and c[0] == 0x02:
            wanted = c[2]
            name = MODE_NAMES.get(wanted, '0x%02X' % wanted)
            if wanted == TURN_OFF:
                self.mode, self.turn_off_left = TURN_OFF, TURN_OFF_FRAMES
                return 'power off', []
            if wanted in (STANDBY, OPERATE_RX):
                self.mode = wanted
                return 'change mode -> %s' % name, []
            return 'change mode -> %s (not supported, ignored)' % name, []
        if kind == 0x81 and len(c) == 4 and c[0] == 0x09:
            ids = sorted(BANDS)
            if c[2] == 0x80:
                self.band, text = ids[(ids.index(self.band) + 1) % len(ids)], 'next band'
            elif c[2] == 0x40:
                self.band, text = ids[ids.index(self.band) - 1], 'previous band'
            elif c[2] in BANDS:
                self.band, text = c[2], 'set band %d' % c[2]
            else:
                return 'set band %d (unknown, ignored)' % c[2], []
            return '%s -> band %d (%d-%d kHz)' % ((text, self.band) + BANDS[self.band]), []
        return 'unhandled command 0x%02X' % kind, []

    def telemetry_frames(self):
        """Called every PERIOD; returns the frames to send now."""
        self.tick += 1
        tx = self.transmitting()
        self.temp_k = min(340.0, self.temp_k + 0.6) if tx else max(300.0, self.temp_k - 0.2)
        if self.mode == TURN_OFF:
            self.turn_off_left -= 1
            if self.turn_off_left < 0:
                self.silent = True
                log('powered off: silent from now on (restart the stand-in to power on again)')
                return []
        if not self.telemetry:
            return []
        return [self.status_frame(), self.band_frame()]


def log(text):
    print('%s %s' % (time.strftime('%H:%M:%S'), text), flush=True)


def main():
    p = argparse.ArgumentParser(description='Amplifier stand-in on /dev/COM<n>')
    p.add_argument('--port', type=int, default=3)
    p.add_argument('--model', choices=sorted(MODELS), default='1200S')
    p.add_argument('--fault', type=lambda s: int(s, 0), help='fault code (0-254) reported in the status frame')
    p.add_argument('--legacy', action='store_true', help='2000A: only hold the port open and log received bytes')
    args = p.parse_args()

    master, slave = os.openpty()
    tty.setraw(slave)                   # our slave fd stays open, so the master never sees a hang-up
    os.set_blocking(master, False)
    link, target = '/dev/COM%d' % args.port, os.ttyname(slave)
    if os.path.lexists(link):
        os.unlink(link)
    os.symlink(target, link)
    for sig in (signal.SIGTERM, signal.SIGINT, signal.SIGHUP):
        signal.signal(sig, lambda *_: sys.exit(0))   # exit through finally, which removes the link
    amp = Amplifier(args.model, args.fault)
    log('%s -> %s, %s' % (link, target, '2000A legacy' if args.legacy else 'model ' + args.model))

    def send(frames):
        for f in frames:
            try:
                os.write(master, f)
            except BlockingIOError:     # nobody reads the port: drop, as a serial line would
                pass

    buf, next_tick = b'', time.monotonic() + PERIOD
    try:
        while True:
            ready, _, _ = select.select([master], [], [], max(0.0, next_tick - time.monotonic()))
            if ready:
                data = os.read(master, 4096)
                if args.legacy:
                    log('rx %s' % data.hex(' ').upper())
                    continue
                frames, buf = decode(buf + data)
                for m in frames:
                    if amp.silent:
                        log('rx %s  (powered off, ignored)' % m.hex(' ').upper())
                        continue
                    if len(m) < 4:
                        continue
                    if m[1] == 0x81 and m[3:6] == b'\x01\x00\x11':
                        termios.tcflush(slave, termios.TCIFLUSH)   # a new connection: drop unread old frames
                    text, answers = amp.handle(m)
                    log('rx %s  %s' % (m.hex(' ').upper(), text))
                    send(answers)
            if time.monotonic() >= next_tick:
                next_tick += PERIOD
                if not args.legacy and not amp.silent:
                    send(amp.telemetry_frames())
    finally:
        if os.path.islink(link) and os.readlink(link) == target:
            os.unlink(link)


if __name__ == '__main__':
    main()
