#!/usr/bin/env python3
"""Stand-in for a drive unit on the serial line (Lecom protocol).

Answers the telegrams that melleria.protocol.Lecom.LecomStandard writes, from its own table
of codes, on a pseudo-terminal linked under the port's name (e.g. COM1) in a folder, where
Mono opens a relative port name. Runs until killed; then removes the link.

Telegrams (unit id and codes are two ASCII characters each):
  read   EOT id id c c ENQ          -> STX c c data ETX BCC   (BCC: XOR of c .. ETX)
         the data is the code's text; an 'H' text such as "H00FF" is what ReadBin reads.
         A code whose value is a list of bytes is a large block, answered as
         STX c c len-high len-low bytes ETX BCC (ReadLarge).
         An unknown code is answered STX c c EOT.
  write  EOT id id STX c c value ETX BCC (BCC: XOR of c .. ETX) -> ACK, or NAK on a wrong
         BCC or an unknown code. The value replaces the code's text (or block).
Telegrams for another unit id get no answer.

Table: a JSON object {"67": "5", "9A": "H00FF", "L1": [1, 2, 3]}; --set CODE=TEXT adds or
replaces a text. --dump FILE writes the table there at the start, after every write and on exit.
"""
import argparse
import json
import os
import pty
import select
import signal
import sys
import tty

EOT, STX, ETX, ENQ, ACK, NAK = 0x04, 0x02, 0x03, 0x05, 0x06, 0x15


def bcc(data):
    x = 0
    for b in data:
        x ^= b
    return x


class Unit:
    def __init__(self, uid, table, dump):
        self.uid = b"%02d" % uid
        self.table = table
        self.dump = dump

    def save(self):
        if self.dump:
            with open(self.dump, "w") as f:
                json.dump(self.table, f, indent=1, sort_keys=True)

    def answer_read(self, code):
        c = code.encode("latin-1")
        value = self.table.get(code)
        if value is None:
            return bytes([STX]) + c + bytes([EOT])
        if isinstance(value, list):
            body = c + bytes([len(value) >> 8, len(value) & 0xFF]) + bytes(value)
        else:
            body = c + value.encode("latin-1")
        body += bytes([ETX])
        return bytes([STX]) + body + bytes([bcc(body)])

    def answer_write(self, code, value):
        if code not in self.table:
            return bytes([NAK])
        old = self.table[code]
        self.table[code] = list(value) if isinstance(old, list) else value.decode("latin-1")
        self.save()
        return bytes([ACK])

    def take(self, buf, idle):
        """Takes one telegram from the start of buf; returns (answer or None, rest of buf).
        idle: no byte came for a while, so an unfinished write is judged as it is."""
        start = buf.find(bytes([EOT]))
        if start < 0:
            return None, b""
        buf = buf[start:]
        if len(buf) < 6:
            return None, buf
        mine = buf[1:3] == self.uid
        if buf[3] != STX:                                # read request
            if buf[5] != ENQ:
                return None, buf[1:]
            return (self.answer_read(buf[3:5].decode("latin-1")) if mine else b""), buf[6:]
        code = buf[4:6].decode("latin-1")               # write: the value may hold ETX, so
        for end in range(6, len(buf) - 1):              # its end is an ETX and a good BCC
            if buf[end] == ETX and buf[end + 1] == bcc(buf[4:end + 1]):
                return (self.answer_write(code, buf[6:end]) if mine else b""), buf[end + 2:]
        if not idle:
            return None, buf
        return (bytes([NAK]) if mine else b""), b""     # no good BCC came: NAK

def main():
    p = argparse.ArgumentParser(description="Simulated Lecom drive unit on a pseudo-terminal.")
    p.add_argument("--dir", default=".", help="folder for the port link (the program's working folder)")
    p.add_argument("--port", default="COM1", help="name of the link to the pty")
    p.add_argument("--id", type=int, default=11, help="unit id answered (0..99)")
    p.add_argument("--table", help="JSON file with the initial codes")
    p.add_argument("--set", action="append", default=[], metavar="CODE=TEXT")
    p.add_argument("--dump", help="file the table is written to at the start, after every write and on exit")
    args = p.parse_args()

    table = {}
    if args.table:
        with open(args.table) as f:
            table = json.load(f)
    for item in args.set:
        code, _, text = item.partition("=")
        table[code] = text
    unit = Unit(args.id, table, args.dump)
    unit.save()

    master, slave = pty.openpty()            # the unit keeps the slave open, so the pty lives on
    tty.setraw(slave)
    link = os.path.join(args.dir, args.port)
    if os.path.islink(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)
    signal.signal(signal.SIGTERM, lambda *a: sys.exit(0))
    print("unit %s on %s -> %s" % (args.id, link, os.ttyname(slave)), flush=True)
    try:
        buf = b""
        while True:
            ready = select.select([master], [], [], 0.2)[0]
            if ready:
                buf += os.read(master, 4096)
            while buf:
                answer, rest = unit.take(buf, not ready)
                if answer is None and rest == buf:
                    break
                if answer:
                    os.write(master, answer)
                    print("%s -> %s" % (buf[:len(buf) - len(rest)].hex(" "), answer.hex(" ")), flush=True)
                buf = rest
    except KeyboardInterrupt:
        pass
    finally:
        os.remove(link)
        unit.save()


if __name__ == "__main__":
    main()
