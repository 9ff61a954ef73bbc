#!/usr/bin/env python3
# Stand-in for the device with its bootloader, which the terminal (VELDANIA.Terminal) talks to on its serial
# port. The device is not rebuilt: this is a plain stand-in, not its firmware.
# It opens a pseudo-terminal, links its slave as /dev/ttyUSB<n> (a name Mono's SerialPort.GetPortNames
# lists) and speaks the 0xAA frame protocol as VELDANIA.Terminal.Communicator (Port, Message,
# DownloadBinaryStream, UploadBinaryStream) reads and writes it:
#   plain text is echoed (control codes as ^A, ^C, ...); TP_SuspendTelemetric, TP_BLMode,
#   TP_ResumeTelemetric and TP_Reset get BL_OK; TP_VersionRequest gets a 12-byte BL_VersionResponse;
#   the typed line "download" sends the image to the terminal (BL_BeginSend, BL_SendLength, BL_Data pages,
#   BL_EndSend, each after the terminal's TP_OK); the typed line "upload" asks the terminal for a file
#   (BL_UploadRequest, then BL_OK to TP_BeginSend, each TP_Data page and TP_EndSend) and keeps the bytes
#   as the new image. TP_Error from the terminal cancels a transfer.
# The image lives in a file (--image), so a round trip can be compared byte for byte.
# Needs root for /dev. Start: python3 bootloader.py [--port 0] [--image /tmp/veldania-image.bin]
import argparse
import os
import random
import select
import signal
import struct
import sys
import time
import tty

# MessageCommand values
TP_OK, TP_ERROR, TP_AGAIN, TP_BEGIN_SEND, TP_END_SEND, TP_DATA = 1, 2, 3, 4, 5, 6
TP_VERSION_REQUEST, TP_RESET = 8, 9
TP_SUSPEND_TELEMETRIC, TP_RESUME_TELEMETRIC, TP_BL_MODE = 145, 146, 147
BL_OK, BL_AGAIN, BL_BEGIN_SEND, BL_SEND_LENGTH, BL_END_SEND = 16, 48, 96, 97, 112
BL_VERSION_RESPONSE, BL_DATA, BL_UPLOAD_REQUEST = 128, 129, 136
NAMES = {1: 'TP_OK', 2: 'TP_Error', 3: 'TP_Again', 4: 'TP_BeginSend', 5: 'TP_EndSend', 6: 'TP_Data',
         8: 'TP_VersionRequest', 9: 'TP_Reset', 145: 'TP_SuspendTelemetric', 146: 'TP_ResumeTelemetric',
         147: 'TP_BLMode'}

PAGE = 128                       # bytes per BL_Data page (Message.MaxPayloadLength is 132)
IMAGE_SIZE = 1000                # size of the first image when --image does not exist yet
VERSIONS = bytes([1, 4, 2, 17, 3, 2, 1, 0, 1, 1, 2, 5])  # Bootloader, Firmware, Processor unit,
                                                          # Interface A, Interface B, ATU modem


def log(text):
    print(time.strftime('%H:%M:%S ') + text, file=sys.stderr, flush=True)


def frame(command, payload=b''):
    # Message.ToByteArray: 0xAA, command, total length (4 + payload), payload, checksum so that all
    # bytes sum to 0 modulo 256.
    f = bytes([0xAA, command, 4 + len(payload)]) + bytes(payload)
    return f + bytes([-sum(f) & 0xFF])


class Device:
    def __init__(self, fd, image_path, page_delay):
        self.fd = fd
        self.image_path = image_path
        self.page_delay = page_delay
        self.frame = None           # frame being received (bytearray) or None between frames
        self.line = ''
        self.cr = False             # the line so far was ended by CR
        self.last_sent = None       # repeated on TP_Again
        self.download = None        # frames still to send while sending to the terminal
        self.upload = None          # bytes received so far while receiving from the terminal
        self.upload_begun = False

    def send(self, data):
        os.write(self.fd, data)

    def send_frame(self, command, payload=b''):
        self.last_sent = frame(command, payload)
        self.send(self.last_sent)

    # --- input -------------------------------------------------------------------------------
    def feed(self, data):
        # Port._ParsePortData in reverse: 0xAA starts a frame of the length in its third byte; any
        # other byte is text.
        for b in data:
            if self.frame is not None:
                self.frame.append(b)
                if len(self.frame) >= 3 and len(self.frame) == self.frame[2]:
                    f, self.frame = bytes(self.frame), None
                    self.on_frame(f)
                elif len(self.frame) >= 3 and self.frame[2] < 4:
                    self.frame = None
            elif b == 0xAA:
                self.frame = bytearray([b])
            else:
                self.on_text(b)

    def on_text(self, b):
        if b in (10, 13):
            # Echo CR LF as received; a complete line may be a trigger.
            self.send(bytes([b]))
            if b == 13:
                self.cr = True
            else:
                line, self.line = self.line.strip(), ''
                log('line %r ended by %s' % (line, 'CR LF' if self.cr else 'LF'))
                self.cr = False
                if line == 'download':
                    self.start_download()
                elif line == 'upload':
                    self.start_upload()
            return
        if b < 32:
            log('control code %d (^%s)' % (b, chr(b + 64)))
            self.send(('^' + chr(b + 64)).encode())
        else:
            self.send(bytes([b]))
            self.line += chr(b)

    def on_frame(self, f):
        if sum(f) & 0xFF:
            log('bad checksum in %s: asking again' % f.hex(' '))
            self.send_frame(BL_AGAIN)
            return
        command, payload = f[1], f[3:-1]
        if command != TP_DATA:
            log('got %s %s' % (NAMES.get(command, command), payload.hex(' ')))
        if command == TP_AGAIN:
            if self.last_sent:
                self.send(self.last_sent)
        elif command == TP_ERROR:
            if self.download is not None or self.upload is not None:
                log('transfer cancelled by the terminal')
            self.download, self.upload = None, None
        elif self.download is not None:
            if command == TP_OK:
                self.download_next()
        elif self.upload is not None:
            self.upload_step(command, payload)
        elif command in (TP_SUSPEND_TELEMETRIC, TP_BL_MODE, TP_RESUME_TELEMETRIC, TP_RESET):
            self.send_frame(BL_OK)
        elif command == TP_VERSION_REQUEST:
            self.send_frame(BL_VERSION_RESPONSE, VERSIONS)

    # --- download: device to terminal -------------------------------------------------------
    def start_download(self):
        with open(self.image_path, 'rb') as f:
            image = f.read()
        log('download of %d bytes from %s: BL_BeginSend' % (len(image), self.image_path))
        # Frames still to send, one after each TP_OK of the terminal.
        self.download = ([frame(BL_SEND_LENGTH, struct.pack('<i', len(image)))] +
                         [frame(BL_DATA, image[i:i + PAGE]) for i in range(0, len(image), PAGE)] +
                         [frame(BL_END_SEND)])
        self.send_frame(BL_BEGIN_SEND)

    def download_next(self):
        if not self.download:
            log('download done')    # the TP_OK to BL_EndSend
            self.download = None
            return
        self.last_sent = self.download.pop(0)
        if self.last_sent[1] == BL_DATA:
            time.sleep(self.page_delay)
        self.send(self.last_sent)

    # --- upload: terminal to device ---------------------------------------------------------
    def start_upload(self):
        log('upload: BL_UploadRequest')
        self.upload = bytearray()
        self.upload_begun = False
        self.send_frame(BL_UPLOAD_REQUEST)

    def upload_step(self, command, payload):
        if command == TP_OK:
            return                          # the terminal took the request; TP_BeginSend follows
        if command == TP_BEGIN_SEND:
            self.upload_begun = True
        elif command == TP_DATA and self.upload_begun:
            time.sleep(self.page_delay)
            self.upload += payload
        elif command == TP_END_SEND and self.upload_begun:
            with open(self.image_path, 'wb') as f:
                f.write(self.upload)
            log('upload done: %d bytes kept in %s' % (len(self.upload), self.image_path))
            self.upload = None
        else:
            return
        self.send_frame(BL_OK)


def main():
    parser = argparse.ArgumentParser(description='Stand-in for the terminal\'s bootloader device.')
    parser.add_argument('--port', type=int, default=0, help='link the pty as /dev/ttyUSB<PORT>')
    parser.add_argument('--image', default='/tmp/veldania-image.bin',
                        help='file holding the device image (created with %d random bytes if missing)' % IMAGE_SIZE)
    parser.add_argument('--page-delay', type=float, default=0.05,
                        help='seconds the device takes per page (flash write time)')
    args = parser.parse_args()

    if not os.path.exists(args.image):
        with open(args.image, 'wb') as f:
            f.write(bytes(random.getrandbits(8) for _ in range(IMAGE_SIZE)))

    master, slave = os.openpty()
    tty.setraw(slave)               # no echo or line editing by the pty itself
    link = '/dev/ttyUSB%d' % args.port
    if os.path.lexists(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)

    def stop(*_):
        if os.path.islink(link):
            os.remove(link)
        sys.exit(0)
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)

    log('device on %s (%s), image %s' % (link, os.ttyname(slave), args.image))
    device = Device(master, args.image, args.page_delay)
    while True:
        select.select([master], [], [])
        try:
            data = os.read(master, 4096)
        except OSError:
            time.sleep(0.1)         # no reader on the other side yet
            continue
        device.feed(data)


if __name__ == '__main__':
    main()
