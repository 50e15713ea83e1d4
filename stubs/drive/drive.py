#!/usr/bin/env python3
"""Stand-in for motor drives on a serial line.

It opens a pseudo-terminal, prints its path (and links it at --link when given), and answers the
ASCII frames the library sends (see the drive protocol notes), as one or more drives of the sample
definitions in stubs/DownloadService/files. Each drive keeps its own parameter image and changes it
as it is written; nothing is canned. On the wired framing it sends a sync frame every
SYNC_PERIOD seconds and puts a reply straight after the next sync; on the Bluetooth framing it
answers after a short pause.

    python3 stubs/drive/drive.py --drive 1:p2 --drive 3:e3 [--stick] [--bluetooth] [--io-version 110] [--link /dev/ttyUSB0]

In update mode (the write 6/1/0) the drive's bootloader takes the line: the syncs stop and each
record is answered as the library's firmware updater expects.

Lines on standard input act on a drive as its keypad or terminals would, each answered by one line:
"set ADDRESS GROUP PARAM VALUE", "status ADDRESS stopped|running|tripped|inhibited [TRIP CODE]"; "get ADDRESS
GROUP PARAM", "unit ADDRESS", "show ADDRESS" (status, speed reference, control mode) and "plc ADDRESS"
(the PLC image held, 255 for the stick) and "firmware ADDRESS" print values; "plcparam ADDRESS SIGNED MAXIMUM UNIT
DECIMALS DESCRIPTION" gives the drive a user PLC parameter; "bootloader ADDRESS"
leaves the drive in its bootloader, as after an update that did not finish.
"quit" ends the stand-in.
"""
import argparse
import os
import select
import sys
import termios
import time
import tty
import xml.etree.ElementTree as ET

HERE = os.path.dirname(os.path.abspath(__file__))
FILES = os.path.join(HERE, "..", "DownloadService", "files")
NS = {"d": "http://www.elrivia.co.uk/DriveDefinition.xsd", "m": "http://www.drivemaker.example/DriveDefinition.xsd"}
SYNC = b"#2F00000000000047\r"
SYNC_PERIOD = 0.015
CR = 0x0D

# flag of a command -> flag of its reply
FLAGS = {ord("("): ")", ord("$"): "%", ord("+"): ","}

# drive kinds: definition file, ID reply (V1, V2), drive code, firmware x 100, name
KINDS = {
    "p2": ("DemoP2_01_S1150.ddfs", (0x11, 0x50), 0x2203, 120, "DEMO P2"),
    "e3": ("DemoE3_01_S0003.ddfs", (0x03, 0x01), 0x3203, 310, "DEMO E3"),
}

BULK_SIZE = 303
STATES = ["stopped", "running", "tripped", "inhibited"]
STATUS_BITS = [0x00, 0x01, 0x02, 0x80]
VISIBILITY_START = 256
NAME_START = 280


def checksum(text):
    return "%02X" % (~sum(text.encode("latin-1")) & 0xFF)


def first_int(text, default=0):
    """The value of a definition's default: a number, or the first number of a script."""
    digits = ""
    for ch in text or "":
        if ch.isdigit() or (ch == "-" and not digits):
            digits += ch
        elif digits:
            break
    try:
        return int(digits)
    except ValueError:
        return default


class Drive:
    def __init__(self, address, kind):
        self.address = address
        self.kind = kind
        definition, self.id_reply, self.drive_code, self.io_version, self.name = KINDS[kind]
        self.io_checksum = 0x1A2B
        self.power_version = 100
        self.power_checksum = 0x0C0D
        self.power_unit = 0
        self.rating = 75
        self.status = 0          # an index into STATES
        self.error = 0           # trip code
        self.control_mode = 0
        self.upgrade_mode = 0
        self.speed_ref = 0       # signed, in the drive's speed units
        self.terminals = 0
        self.scope = [0] * 17    # the scope's trigger setting; byte 5 its state
        self.buffers = None      # the captured samples of the four channels
        self.time_tag = 0
        self.counters = {1: 1200, 2: 3456, 3: 0}   # E3 service counters: run hours, kWh, trips
        self.plc = None          # the PLC image (2048 bytes) the drive holds
        self.plc_params = []     # user PLC parameters: (signed, maximum, unit, decimals, description)
        self.serial = 123456
        self.firmware = {}       # address -> byte of the I/O firmware the bootloader was sent
        self.params = {}         # (group, param) -> [value, minimum, maximum, bulk index]
        self.defaults = {}       # (group, param) -> factory default
        self.user_defaults = None
        self.incoming = None     # a bulk write in progress
        root = ET.parse(os.path.join(FILES, definition)).getroot()
        for group in root.find("d:paramSet", NS).findall("d:groups", NS):
            number = int(group.get("groupNumber"))
            for item in group:
                param = int(item.get("paramNumber"))
                value = self.default(item, address)
                ranges = item.find("m:validRanges", NS)
                low, high = 0, 0xFFFF
                if ranges is not None and ".." in ranges.text:
                    section = ranges.text.split("{")[-1].split(";")[0]
                    low, high = [first_int(x) for x in section.split("..")[:2]]
                self.params[(number, param)] = [value, low, high, int(item.get("bulkTransferIndex", "0"))]
                self.defaults[(number, param)] = value

    @staticmethod
    def default(item, address):
        """A parameter's default; a composite packs its components' defaults at their bit shifts.
        The address parameter holds the drive's address."""
        if item.get("isAddressParam") == "true":
            return address
        components = item.findall("d:components", NS)
        if components:
            return sum(Drive.default(c[0], address) << int(c.find("d:bitShift", NS).text) for c in components)
        default = item.find("m:defaultValue", NS)
        if default is None:
            default = item.find("d:defaultValue", NS)
        return first_int(default.text if default is not None else "0")

    def image(self, values=None):
        """The bulk image: parameters at their index, visibility words, name, closing check word."""
        words = [0] * BULK_SIZE
        for key, (value, low, high, index) in self.params.items():
            if 0 < index < VISIBILITY_START:
                words[index] = (values[key] if values else value) & 0xFFFF
        for i in range(0, min(len(self.name), 30), 2):
            pair = self.name[i:i + 2].ljust(2, "\0")
            words[NAME_START + i // 2] = (ord(pair[0]) << 8) + ord(pair[1])
        words[BULK_SIZE - 1] = ~sum(words[:BULK_SIZE - 1]) & 0xFFFF
        return words

    def registers(self):
        """Status and control registers (21; E3 11, in its own layout): status bits, trip,
        terminals, control word, control mode, maximum speed, preset speed."""
        bits = STATUS_BITS[self.status]
        maximum = self.params.get((1, 1), [0])[0] * 6
        if self.kind == "e3":
            return "%02X%02X%02X%02X%02X%02X%02X%04X%04X%04X%04X" % (bits, self.error, self.terminals, 0, self.control_mode, 0, 0,
                                                                   maximum, 0, self.speed_ref & 0xFFFF, 0)
        return "%02X%02X%02X%04X%02X%02X%04X%04X%04X%04X%02X" % (bits, self.error, self.terminals, 0x0040, self.control_mode, 0,
                                                                 maximum, 0, self.speed_ref & 0xFFFF, 0, 0)

    def plc_id(self):
        """The ID of the PLC program held (image bytes 0x7FC-0x7FD), 0 without one."""
        return 0 if self.plc is None else (self.plc[0x7FC] << 8) + self.plc[0x7FD]

    def channel(self, index):
        """What a scope channel measures now: 1 output frequency (0.1 Hz), 2 output power (0.01 kW)."""
        if self.status != 1:
            return 0
        frequency = abs(self.speed_ref) // 6
        return {1: frequency, 2: self.rating * frequency // 500}.get(index, 0)

    def scope_command(self, f):
        """Scope (2D): sub 0 sets up, polls or resets the capture; sub 1..4 reads a block of a
        channel's captured samples; sub FF reads the trigger setting."""
        sub = f[0]
        if sub == 0xFF:
            return "FF" + "".join("%02X" % (b & 0xFF) for b in self.scope)
        if 1 <= sub <= 4:
            block = f[1]
            if self.buffers is None or block > 63:
                return ("error", 2)
            return "%02X%02X" % (sub, block) + "".join("%04X" % (v & 0xFFFF) for v in self.buffers[sub - 1][block * 8:block * 8 + 8])
        command, mode, slope, level = f[1], f[2], f[3], (f[4] << 8) + f[5]
        channels = f[12:16]
        if command == 0:
            self.scope = [0] * 17
            self.buffers = None
        elif command == 1 and self.scope[5] == 0:
            # arm: keep the setting, wait for the trigger
            self.scope = [1, mode, slope, f[4], f[5], 0x02 | 0x20, f[6], f[7], f[8], f[9], f[11]] + channels + [0, 0]
        if self.scope[5] & 0x02:
            value = self.channel(self.scope[11])
            if (value >= level) if self.scope[2] == 0 else (value <= level):
                # triggered: the samples of each channel, as the drive recorded them
                now = [self.channel(c) for c in self.scope[11:15]]
                self.buffers = [[v + i for i in range(512)] for v in now]
                self.scope[5] = 0x04 | 0x08
        self.time_tag = (self.time_tag + 1) & 0xFFFF
        values = [self.channel(c) for c in channels]
        return "00%02X%02X%04X" % (self.scope[5], 0, 500) + "".join("%04X" % (v & 0xFFFF) for v in values) + "0000%04X" % self.time_tag

    def set(self, group, param, value):
        entry = self.params[(group, param)]
        entry[0] = value & 0xFFFF

    def load(self, values):
        for key, value in values.items():
            self.params[key][0] = value

    def write(self, group, param, sub, value):
        """A parameter write (08/09): a parameter, or one of the drive's command addresses."""
        if (group, param, sub) == (0, 0, 255):
            if value == 0x1000:
                self.user_defaults = dict((k, v[0]) for k, v in self.params.items())
            elif value == 0x2000:
                self.user_defaults = None
            return True
        if (group, param, sub) == (0, 255, 255):
            return True
        if (group, param, sub) == (0, 0, 254):
            for index in self.counters:
                if value in (0, index):
                    self.counters[index] = 0
            return True
        if (group, param, sub) == (0, 0, 20):
            self.power_unit = value & 0xFF
            return True
        if (group, param, sub) == (6, 1, 0):
            self.upgrade_mode = value
            return True
        if (group, param, sub) == (1, 12, 0):
            self.control_mode = value
            return True
        if (group, param) not in self.params:
            return False
        self.set(group, param, value)
        return True

    def bulk_write(self, index, words):
        """A bulk write (28): the header frame 255 (drive code, ID), then frames 0.. of the image."""
        if index == 255:
            self.incoming = [0] * (BULK_SIZE + 1) if words[0] == self.drive_code else None
            return self.incoming is not None
        if self.incoming is None:
            return False
        self.incoming[index * 8:index * 8 + 8] = words[:len(self.incoming[index * 8:index * 8 + 8])]
        if index * 8 + 8 >= BULK_SIZE:
            for key, entry in self.params.items():
                if 0 < entry[3] < VISIBILITY_START:
                    entry[0] = self.incoming[entry[3]]
            self.incoming = None
        return True

    def answer(self, cmd, fields):
        """The reply body after address and command, or ('error', code)."""
        f = [int(fields[i:i + 2], 16) for i in range(0, len(fields), 2)]
        if cmd == 0x00:
            return fields[:6] + "%02X%02X" % self.id_reply
        if cmd == 0x05:
            return "%02X%02X" % (STATUS_BITS[self.status], self.error)
        if cmd in (0x01, 0x02, 0x03):
            if cmd == 0x01 and self.status == 2:
                return ("error", 6)
            self.status = {0x01: 1, 0x02: 0, 0x03: 0}[cmd]
            if cmd == 0x03:
                self.error = 0
            return ""
        if cmd in (0x04, 0x2B, 0x19):
            if self.status == 1:
                return ("error", 4)
            if cmd == 0x04:
                if self.user_defaults is None:
                    return ("error", 20)
                self.load(self.user_defaults)
            else:
                self.load(self.defaults)
            return ""
        if cmd in (0x08, 0x09):
            if self.kind == "e3":
                group, param, sub = (0, f[1], f[2]) if f[0] == 0 else (1, f[0], f[1])
            else:
                group, param, sub = f[0], f[1], f[2]
            if self.status == 1 and (group, param, sub) != (0, 0, 20):
                return ("error", 4)
            return fields[:6] if self.write(group, param, sub, (f[3] << 8) + f[4]) else ("error", 2)
        if cmd == 0x28:
            words = [(f[i] << 8) + f[i + 1] for i in range(1, len(f) - 1, 2)]
            return "%02X" % f[0] if self.bulk_write(f[0], words) else ("error", 2)
        if cmd == 0x0A:
            self.speed_ref = ((f[0] << 8) + f[1]) - (0x10000 if f[0] & 0x80 else 0)
            return fields[:4]
        if cmd == 0x25:
            self.speed_ref = ((f[0] << 8) + f[1]) - (0x10000 if f[0] & 0x80 else 0)
            return self.registers()
        if cmd in (0x21, 0x11):
            return self.registers()
        if cmd == 0x12 and self.kind == "e3":
            # output frequency (0.1 Hz), speeds in Hz (no pole pairs), output power (0.01 kW)
            return "%04X%04X%02X%04X%02X%04X%04X%04X" % (self.error, self.channel(1), 0, 0, 0, 0, 0, self.channel(2))
        if cmd == 0x23:
            running = self.status == 1
            # speeds are kept as the monitor sends them (0.1 Hz x 6); the output frequency is in 0.1 Hz
            return "%04X%04X%02X%02X%04X%04X%02X%02X%04X%04X" % (abs(self.speed_ref) // 6 if running else 0, self.speed_ref & 0xFFFF, 0, 0,
                                                                (self.rating // 5) if running else 0, 0, 0, 0, 0, 0)
        if cmd == 0x20 and self.kind == "p2":
            return "%04X%04X%04X%04X%04X%04X%02X%04X" % (self.drive_code, self.id_reply[0] << 8 | self.id_reply[1], self.io_version,
                                                         self.io_checksum, self.power_version, self.power_checksum,
                                                         self.power_unit, self.rating)
        if cmd == 0x10 and self.kind == "e3":
            return "%04X%04X%04X%04X%04X%04X" % (self.drive_code | (0x10 if self.power_unit else 0), self.rating, self.io_version,
                                                 self.io_checksum, self.power_version, self.power_checksum)
        if cmd == 0x27:
            index = f[0]
            if index in (253, 254):
                text = self.name[(index - 253) * 16:(index - 252) * 16].ljust(16, "\0")
                return "%02X" % index + "".join("%02X" % ord(c) for c in text)
            if index == 255:
                return "%02X" % index + "%04X" * 8 % (self.drive_code, self.id_reply[0] << 8 | self.id_reply[1], self.io_version,
                                                      self.io_checksum, self.power_version, self.power_checksum,
                                                      self.power_unit, self.plc_id())
            if index >= 100:
                if self.user_defaults is None:
                    return ("error", 20)
                words = self.image(self.user_defaults)[(index - 100) * 8:(index - 100) * 8 + 8]
                return "%02X" % index + "".join("%04X" % w for w in words + [0] * (8 - len(words)))
            words = self.image()[index * 8:index * 8 + 8]
            return "%02X" % index + "".join("%04X" % w for w in words + [0] * (8 - len(words)))
        if cmd == 0x07:
            if self.kind == "e3":
                group, param, sub = (0, f[1], f[2]) if f[0] == 0 else (1, f[0], f[1])
            else:
                group, param, sub = f[0], f[1], f[2]
            if (group, param) == (0, 30):
                return fields[:6] + "%04X%04X%04X%02X%02X" % (self.serial & 0xFFFF, 0xFFFF, 0, 0, 0)
            if self.kind == "e3" and (group, param) == (0, 255):
                if sub not in self.counters:
                    return ("error", 2)
                return fields[:6] + "%04X%04X%04X%02X%02X" % (self.counters[sub], 0xFFFF, 0, 0, 0)
            entry = self.params.get((group, param))
            if entry is None:
                return ("error", 2)
            return fields[:6] + "%04X%04X%04X%02X%02X" % (entry[0], entry[2] & 0xFFFF, entry[1] & 0xFFFF, 0, 0)
        if cmd == 0x2D:
            return self.scope_command(f)
        if cmd in (0x29, 0x2A):
            return plc_rows(self, cmd == 0x2A, f)
        if cmd == 0x2E:
            return self.plc_param(f[0], f[1])
        return ("error", 1)

    def plc_param(self, index, part):
        """Index 0: the header (count << 12 + sign bits, language 0, one-byte characters); index
        n part 0: maximum, unit and decimals, the first 8 characters; part 1: the next 12."""
        if not self.plc_params:
            return ("error", 20)
        if index == 0:
            bits = sum(1 << i for i, p in enumerate(self.plc_params) if p[0])
            return "0000%04X" % ((len(self.plc_params) << 12) + bits) + "00" * 10
        signed, maximum, unit, decimals, text = self.plc_params[index - 1]
        text = text.ljust(20, "\0")
        if part == 0:
            return "%02X00%04X%02X%02X" % (index, maximum & 0xFFFF, unit, decimals) + "".join("%02X" % ord(c) for c in text[:8])
        return "%02X01" % index + "".join("%02X" % ord(c) for c in text[8:20])


def plc_rows(holder, write, f):
    """PLC rows (drive 29/2A, stick F5/F6): 128 rows of 16 bytes; writing row FF erases."""
    row = f[0]
    if write:
        if row == 0xFF:
            holder.plc = None
            return "FF"
        if holder.plc is None:
            holder.plc = bytearray(2048)
        holder.plc[row * 16:row * 16 + 16] = bytes(f[1:17])
        return "%02X" % row
    if holder.plc is None or row > 127:
        return ("error", 2)
    if holder.plc[2041]:
        return ("error", 21)
    return "%02X" % row + "".join("%02X" % b for b in holder.plc[row * 16:row * 16 + 16])


def bootloader(drive, record):
    """The I/O bootloader: a record ':LLAAAAAATTdata CC' in, the reply out (no end of line)."""
    kind = int(record[9:11], 16)
    if record == ":0000000002FE":
        # processor, type, drive id with badge, I/O version, serial, production date, bootloader version
        return (":0000000002" + "01" + "00" + "%04X" % ((drive.id_reply[0] << 8) | drive.id_reply[1]) + "0000"
                + "%04X" % drive.io_version + "0000" + "%04X%04X%04X" % (0, drive.serial // 10000, drive.serial % 10000)
                + "0A1B" + "00000000" + "0100" + "FF")
    if kind == 0:
        address = int(record[3:9], 16)
        data = bytes.fromhex(record[11:-2])
        for i, b in enumerate(data):
            drive.firmware[address + i] = b
    elif kind == 1:
        # end of file: the drive runs the new firmware
        if 0x10 in drive.firmware and 0x11 in drive.firmware:
            drive.io_version = (drive.firmware[0x10] << 8) + drive.firmware[0x11]
        drive.io_checksum = sum(drive.firmware.values()) & 0xFFFF
        drive.firmware = {}
        drive.upgrade_mode = 0
    return record[:11] + record[-2:]


class Stick:
    """The parameter stick, at address FF: it keeps the P2 parameter frame and PLC image it is sent."""
    FRAME = BULK_SIZE + 16

    def __init__(self):
        self.address = 0xFF
        self.version = 150
        self.frame = None
        self.incoming = None
        self.plc = None

    def answer(self, cmd, fields):
        f = [int(fields[i:i + 2], 16) for i in range(0, len(fields), 2)]
        if cmd == 0xF0:
            return "00%02X%02X" % (self.version >> 8, self.version & 0xFF)
        if cmd == 0xF3:
            if self.frame is None:
                return ("error", 2)
            words = self.frame[f[0] * 8:f[0] * 8 + 8]
            return "%02X" % f[0] + "".join("%04X" % w for w in words + [0] * (8 - len(words)))
        if cmd == 0xF4:
            index = f[0]
            if index == 0:
                self.incoming = [0] * self.FRAME
            if self.incoming is None:
                return ("error", 2)
            words = [(f[i] << 8) + f[i + 1] for i in range(1, len(f) - 1, 2)]
            self.incoming[index * 8:index * 8 + 8] = words[:len(self.incoming[index * 8:index * 8 + 8])]
            if index * 8 + 8 >= self.FRAME:
                self.frame, self.incoming = self.incoming, None
            return "%02X" % index
        if cmd in (0xF5, 0xF6):
            return plc_rows(self, cmd == 0xF6, f)
        return ("error", 1)


class Line:
    """The serial line: frames in, replies out after the next sync (wired) or a pause (Bluetooth)."""

    def __init__(self, drives, bluetooth):
        self.drives = dict((d.address, d) for d in drives)
        self.bluetooth = bluetooth
        self.master, slave = os.openpty()
        tty.setraw(slave)
        tty.setraw(self.master)
        self.path = os.ttyname(slave)
        self.slave = slave
        os.set_blocking(self.master, False)
        self.buffer = b""
        self.pending = []      # (not before, bytes, after the host's next sync)
        self.last_host_sync = 0.0
        self.quiet_until = 0.0

    def write(self, data):
        """Writes to the line; what no program reads is dropped once the line's buffer is full."""
        try:
            os.write(self.master, data)
        except BlockingIOError:
            termios.tcflush(self.slave, termios.TCIFLUSH)

    def frame(self, data):
        flag = data[0]
        if flag == ord("#"):
            # a host that sends its own syncs reads the reply after its next one
            self.last_host_sync = time.time()
            for p in [p for p in self.pending if p[2]]:
                self.write(p[1])
                self.pending.remove(p)
            return
        text = data[1:-1].decode("latin-1")
        if flag not in FLAGS or len(text) < 6 or checksum(text[:-2]) != text[-2:]:
            return
        address, cmd, fields = int(text[0:2], 16), int(text[2:4], 16), text[4:-2]
        drive = self.drives.get(address)
        if drive is None:
            return
        body = drive.answer(cmd, fields)
        if isinstance(body, tuple):
            reply = "%02XFF%02X" % (address, body[1])
        else:
            reply = "%02X%02X" % (address, cmd) + body
        out = (FLAGS[flag] + reply + checksum(reply) + "\r").encode("latin-1")
        now = time.time()
        if not self.bluetooth and now - self.last_host_sync < 0.05:
            self.pending.append((float("inf"), out, True))
        else:
            self.pending.append((now + (0.005 if self.bluetooth else 0.003), out, False))

    def updating(self):
        """The drive whose bootloader has the line, if one is in update mode."""
        for drive in self.drives.values():
            if getattr(drive, "upgrade_mode", 0):
                return drive
        return None

    def receive(self, data):
        self.buffer += data
        drive = self.updating()
        while drive is not None and not self.pending:
            # bootloader records: ':' LL AAAAAA TT data CC, no end of line; syncs are stopped
            start = self.buffer.find(b":")
            if start < 0 or len(self.buffer) < start + 3:
                return
            self.buffer = self.buffer[start:]
            size = 13 + 2 * int(self.buffer[1:3], 16)
            if len(self.buffer) < size:
                return
            record, self.buffer = self.buffer[:size].decode("latin-1"), self.buffer[size:]
            self.write(bootloader(drive, record).encode("latin-1"))
            drive = self.updating()
            if drive is None:
                # the drive restarts on its new firmware: quiet for a second
                self.quiet_until = time.time() + 1.0
        while True:
            starts = [i for i, b in enumerate(self.buffer) if b in FLAGS or b == ord("#")]
            if not starts:
                self.buffer = b""
                return
            self.buffer = self.buffer[starts[0]:]
            end = self.buffer.find(b"\r")
            if end < 0:
                return
            frame, self.buffer = self.buffer[:end + 1], self.buffer[end + 1:]
            self.frame(frame)

    def run(self, commands):
        next_sync = time.time()
        while True:
            now = time.time()
            if self.bluetooth:
                ready = [p for p in self.pending if p[0] <= now]
                for p in ready:
                    self.write(p[1])
                    self.pending.remove(p)
            elif now >= next_sync and (self.updating() is not None or now < self.quiet_until) and not self.pending:
                next_sync = now + SYNC_PERIOD
            elif now >= next_sync:
                out = SYNC
                ready = [p for p in self.pending if p[0] <= now]
                for p in ready:
                    out += p[1]
                    self.pending.remove(p)
                self.write(out)
                next_sync = now + SYNC_PERIOD
            wait = max(0.0, min([next_sync - now] + [p[0] - now for p in self.pending if not p[2]]) if not self.bluetooth or self.pending else 0.05)
            readable, _, _ = select.select([self.master] + ([commands] if commands else []), [], [], wait)
            if self.master in readable:
                try:
                    self.receive(os.read(self.master, 4096))
                except OSError:
                    pass
            if commands in readable:
                line = commands.readline()
                if not line:
                    commands = None
                    continue
                if line.strip() == "quit":
                    return
                words = line.split()
                if len(words) == 5 and words[0] == "set":
                    self.drives[int(words[1])].set(int(words[2]), int(words[3]), int(words[4]))
                elif len(words) >= 3 and words[0] == "status":
                    drive = self.drives[int(words[1])]
                    drive.status = STATES.index(words[2])
                    if drive.status == 2:
                        drive.counters[3] += 1
                    drive.error = int(words[3]) if len(words) > 3 else 0
                elif len(words) == 2 and words[0] == "show":
                    drive = self.drives[int(words[1])]
                    words += ["status", str(drive.status), "speed", str(drive.speed_ref), "mode", str(drive.control_mode)]
                elif len(words) == 4 and words[0] == "get":
                    words.append(str(self.drives[int(words[1])].params[(int(words[2]), int(words[3]))][0]))
                elif len(words) == 2 and words[0] == "plc":
                    plc = self.drives[int(words[1])].plc
                    words.append("none" if plc is None else "%d bytes, lock %d, id %d" % (len(plc), plc[2041], (plc[0x7FC] << 8) + plc[0x7FD]))
                elif len(words) >= 6 and words[0] == "plcparam":
                    self.drives[int(words[1])].plc_params.append((words[2] == "1", int(words[3]), int(words[4]),
                                                                  int(words[5]), " ".join(words[6:])))
                elif len(words) == 2 and words[0] == "bootloader":
                    self.drives[int(words[1])].upgrade_mode = 2
                elif len(words) == 2 and words[0] == "firmware":
                    drive = self.drives[int(words[1])]
                    words += ["version", str(drive.io_version), "checksum", "%04X" % drive.io_checksum]
                elif len(words) == 2 and words[0] == "unit":
                    words.append(str(self.drives[int(words[1])].power_unit))
                print(*words, flush=True)


def main():
    parser = argparse.ArgumentParser(description="Stand-in for motor drives on a pseudo-terminal.")
    parser.add_argument("--drive", action="append", default=[], help="ADDRESS:KIND, KIND p2 or e3")
    parser.add_argument("--bluetooth", action="store_true", help="Bluetooth framing ($ and %%), no syncs")
    parser.add_argument("--link", help="also reach the pseudo-terminal at this path")
    parser.add_argument("--stick", action="store_true", help="a parameter stick on the line too")
    parser.add_argument("--io-version", type=int, help="the drives' I/O firmware version x 100")
    args = parser.parse_args()
    drives = [Drive(int(a), k) for a, k in (d.split(":") for d in args.drive)]
    for drive in drives:
        drive.io_version = args.io_version or drive.io_version
    drives += [Stick()] if args.stick else []
    line = Line(drives, args.bluetooth)
    path = line.path
    if args.link:
        if os.path.lexists(args.link):
            os.remove(args.link)
        os.symlink(line.path, args.link)
        path = args.link
    print(path, flush=True)
    try:
        line.run(sys.stdin)
    finally:
        if args.link and os.path.islink(args.link):
            os.remove(args.link)


if __name__ == "__main__":
    main()
