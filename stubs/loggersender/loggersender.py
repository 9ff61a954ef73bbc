#!/usr/bin/env python3
# Stand-in for a logging program (N1MM Logger+, DXLog, Logger32) broadcasting its radio state: sends one UDP
# "RadioInfo" XML packet, as N1MM Logger+ documents it, to 127.0.0.1 (default port 12060), the packets
# DaltaLin/IxroLix/Interfaces/LoggerInterface.cs listens for, with the fields it reads. <TXFreq> is in
# units of 10 Hz.
# Start: python3 loggersender.py [--app N1MM] [--radio 1] [--port 12060] MHZ     e.g. ... --app DXLog 14.074
import argparse
import socket

PACKET = """<?xml version="1.0" encoding="utf-8"?>
<RadioInfo>
  <app>{app}</app>
  <RadioNr>{radio}</RadioNr>
  <TXFreq>{freq}</TXFreq>
</RadioInfo>"""


def main():
    parser = argparse.ArgumentParser(description='Send one RadioInfo packet to 127.0.0.1, as a logging program does.')
    parser.add_argument('--app', default='N1MM', help='sender name in <app> (N1MM, DXLog, Logger32)')
    parser.add_argument('--radio', type=int, default=1, help='radio number in <RadioNr>')
    parser.add_argument('--port', type=int, default=12060, help='UDP port')
    parser.add_argument('mhz', type=float, help='radio frequency in MHz, e.g. 14.074')
    args = parser.parse_args()

    packet = PACKET.format(app=args.app, radio=args.radio, freq=round(args.mhz * 100000))
    with socket.socket(socket.AF_INET, socket.SOCK_DGRAM) as sock:
        sock.sendto(packet.encode('utf-8'), ('127.0.0.1', args.port))
    print('sent %s radio %d %.6f MHz to 127.0.0.1:%d' % (args.app, args.radio, args.mhz, args.port))


if __name__ == '__main__':
    main()
