#!/usr/bin/env python3
"""Stand-in for the DTU device on its serial line (this machine has neither).

python3 stubs/dtu_device.py LINK             the device in setup mode
python3 stubs/dtu_device.py LINK --boot FILE the device's boot loader, receiving firmware by YMODEM

It makes a pseudo-terminal in raw mode and links LINK to it; point the tool's Port Settings at LINK.
Every frame is a line ending in CR LF: "+++" is answered "OK"; {"cmd":"read"}, {"cmd":"write",...}
and {"cmd":"function","action":...} are answered as the tool's ProtocolDTU expects; any other line
is echoed back. The parameters start from dtu_device.json beside this file. Replies go out after a
short pause, as a device on a real line would answer.
"""
import binascii, json, os, pty, signal, sys, time, tty

PAUSE = 0.05
SOH, STX, EOT, ACK, NAK, CAN, C = 0x01, 0x02, 0x04, 0x06, 0x15, 0x18, 0x43
DEFAULTS = os.path.join(os.path.dirname(os.path.abspath(__file__)), "dtu_device.json")


def load_defaults():
    with open(DEFAULTS, encoding="utf-8") as f:
        return json.load(f)


def answer(params, line):
    """The reply to one received line (without its line end)."""
    if line == "+++":
        return "OK"
    try:
        request = json.loads(line)
        cmd = request.get("cmd")
    except (ValueError, AttributeError):
        return line
    if cmd == "read":
        return json.dumps({"respond": "read", "data": params})
    if cmd == "write":
        data = request.get("data") or {}
        params.update({k: str(v) for k, v in data.items()})
        return json.dumps({"respond": "write", "data": {k: params[k] for k in data}})
    if cmd == "function":
        action = request.get("action") or ""
        code, data = 404, {}
        if action == "reboot":
            code, data = 200, {"reboot": "OK"}
        elif action == "restore":
            params.clear()
            params.update(load_defaults())
            code, data = 200, dict(params)
        elif action == "":
            code = 400
        return json.dumps({"action": action, "code": code, "respond": "function", "data": data})
    return line


def serve(fd):
    params = load_defaults()
    buffer = b""
    while True:
        buffer += os.read(fd, 4096)
        while b"\r\n" in buffer:
            line, buffer = buffer.split(b"\r\n", 1)
            reply = answer(params, line.decode("utf-8", "replace"))
            time.sleep(PAUSE)
            os.write(fd, reply.encode("utf-8") + b"\r\n")


def read_exact(fd, count, timeout):
    data, end = b"", time.time() + timeout
    while len(data) < count and time.time() < end:
        try:
            data += os.read(fd, count - len(data))
        except BlockingIOError:
            time.sleep(0.005)
    return data


def send(fd, byte):
    time.sleep(PAUSE)
    os.write(fd, bytes([byte]))


def read_block(fd, first):
    """The rest of a block after its first byte: its data if it is whole and its CRC right."""
    size = 128 if first == SOH else 1024
    rest = read_exact(fd, size + 4, 2)
    if len(rest) < size + 4 or rest[0] ^ rest[1] != 0xFF:
        return None, None
    data = rest[2:2 + size]
    if binascii.crc_hqx(data, 0) != int.from_bytes(rest[2 + size:], "big"):
        return None, None
    return rest[0], data


def boot(fd, out):
    """Receive one file as ProtocolYMODEM sends it and write it, cut to its size, to out."""
    os.set_blocking(fd, False)
    header = None
    while header is None:
        os.write(fd, bytes([C]))
        first = read_exact(fd, 1, 1)
        if first in (bytes([SOH]), bytes([STX])):
            number, data = read_block(fd, first[0])
            if number == 0:
                header = data
            else:
                send(fd, NAK)
    name, size = header.split(b"\0")[0], int(header.split(b"\0")[1])
    send(fd, ACK)
    send(fd, C)
    received, expected = b"", 1
    while True:
        first = read_exact(fd, 1, 30)
        if not first:
            print("boot: time-out", file=sys.stderr)
            return
        if first[0] == EOT:
            break
        if first[0] == CAN:
            print("boot: cancelled", file=sys.stderr)
            return
        number, data = read_block(fd, first[0])
        if number is None:
            send(fd, NAK)
            continue
        if number == expected & 0xFF:
            received += data
            expected += 1
        send(fd, ACK)
    send(fd, ACK)
    with open(out, "wb") as f:
        f.write(received[:size])
    print(f"boot: received {name.decode()} ({size} bytes) into {out}", file=sys.stderr)


def main():
    args = sys.argv[1:]
    if not args or (len(args) != 1 and (len(args) != 3 or args[1] != "--boot")):
        sys.exit(__doc__)
    link = args[0]
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    master, slave = pty.openpty()
    tty.setraw(slave)
    tty.setraw(master)
    if os.path.lexists(link):
        os.remove(link)
    os.symlink(os.ttyname(slave), link)
    print(f"device on {link} -> {os.ttyname(slave)}", file=sys.stderr, flush=True)
    try:
        if len(args) == 3:
            boot(master, args[2])
            while True:
                time.sleep(3600)
        serve(master)
    finally:
        os.remove(link)


if __name__ == "__main__":
    try:
        main()
    except KeyboardInterrupt:
        pass
