#!/usr/bin/env python3
"""Stand-in for the serial scanner, which is not here: a pseudo-terminal that answers the serial
number request ("SN?\\r" gives "SN:<serial>\\r") and then sends the bytes of each scan file given,
one scan every few seconds.

Usage: serial_scanner.py LINK SERIAL FILE...   (LINK is made a link to the pseudo-terminal; point
the program's Port setting at it)"""
import os
import pty
import select
import sys
import time

link, serial, files = sys.argv[1], sys.argv[2], sys.argv[3:]
master, slave = pty.openpty()
if os.path.lexists(link):
    os.remove(link)
os.symlink(os.ttyname(slave), link)
pending = b""
while True:
    ready, _, _ = select.select([master], [], [], 1.0)
    if ready:
        pending += os.read(master, 1024)
        if b"SN?\r" in pending:
            pending = b""
            os.write(master, b"SN:" + serial.encode() + b"\r")
            for name in files:
                time.sleep(3)
                with open(name, "rb") as scan:
                    os.write(master, scan.read())
