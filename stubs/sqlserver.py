#!/usr/bin/env python3
# Stand-in for Microsoft SQL Server, which can't be had here. It speaks the part of TDS 7.4 that
# Mono's System.Data.SqlClient uses for this project (login without TLS, SQL batches, and
# sp_executesql with int and nvarchar parameters) and runs every statement on one in-memory
# SQLite database shared by all connections. No transactions.
# Usage: python3 stubs/sqlserver.py SCHEMA.sql [PORT]   (listens on 127.0.0.1, port 1433 by default)
import socketserver, sqlite3, struct, sys, threading

db = sqlite3.connect(':memory:', check_same_thread=False, isolation_level=None)
db.executescript(open(sys.argv[1], encoding='utf-8').read())
lock = threading.Lock()
COLLATION = b'\x09\x04\xd0\x00\x34'
CMDS = {'insert': 0xC3, 'update': 0xC5, 'delete': 0xC4}


def b_varchar(s):
    return bytes([len(s)]) + s.encode('utf-16-le')


def token(kind, body):
    return bytes([kind]) + struct.pack('<H', len(body)) + body


def done(status, cmd=0xC1, count=0):
    return struct.pack('<BHHQ', 0xFD, status, cmd, count)


def error(msg):
    body = struct.pack('<iBBH', 50000, 1, 16, len(msg)) + msg.encode('utf-16-le')
    return token(0xAA, body + b_varchar('sqlserver.py') + b_varchar('') + struct.pack('<i', 1)) + done(2)


def value(v, size):
    # size 0 is nvarchar; 4 and 8 are int and bigint
    if v is None:
        return b'\xff\xff' if size == 0 else b'\0'
    if size == 0:
        text = str(v).encode('utf-16-le')
        return struct.pack('<H', len(text)) + text
    return bytes([size]) + int(v).to_bytes(size, 'little', signed=True)


def run(sql, params):
    with lock:
        try:
            cur = db.execute(sql, params)
            rows, count = cur.fetchall(), cur.rowcount
        except (sqlite3.Error, ValueError) as e:
            return error(str(e))
    if cur.description is None:
        word = (sql.split() or [''])[0].lower()
        return done(0x10 if count >= 0 else 0, CMDS.get(word, 0xC1), max(count, 0))
    meta, sizes = struct.pack('<H', len(cur.description)), []
    for i, col in enumerate(cur.description):
        values = [r[i] for r in rows]
        if any(isinstance(v, str) for v in values):
            size, info = 0, b'\xe7\x40\x1f' + COLLATION
        else:
            size = 8 if any(v is not None and not -2**31 <= v < 2**31 for v in values) else 4
            info = bytes([0x26, size])
        sizes.append(size)
        meta += struct.pack('<IH', 0, 1) + info + b_varchar(col[0])
    body = b''.join(b'\xd1' + b''.join(value(v, s) for v, s in zip(r, sizes)) for r in rows)
    return b'\x81' + meta + body + done(0x10, 0xC1, len(rows))


def rpc(data):
    pos = 2 + (2 if data[:2] == b'\xff\xff' else 2 * struct.unpack('<H', data[:2])[0]) + 2
    unnamed, params = [], {}
    while pos < len(data):
        n = data[pos]
        name = data[pos + 1:pos + 1 + 2 * n].decode('utf-16-le')
        pos += 2 + 2 * n
        kind, pos = data[pos], pos + 1
        if kind == 0x26:
            n, pos = data[pos + 1], pos + 2
            v = int.from_bytes(data[pos:pos + n], 'little', signed=True) if n else None
        elif kind == 0xE7:
            n, pos = struct.unpack('<H', data[pos + 7:pos + 9])[0], pos + 9
            v, n = (None, 0) if n == 0xFFFF else (data[pos:pos + n].decode('utf-16-le'), n)
        else:
            return error('unsupported parameter type 0x%02X' % kind)
        pos += n
        if name:
            params[name.lstrip('@')] = v
        else:
            unnamed.append(v)
    return run(unnamed[0], params)


class Handler(socketserver.BaseRequestHandler):
    def recv(self, n):
        b = b''
        while len(b) < n:
            c = self.request.recv(n - len(b))
            if not c:
                raise EOFError
            b += c
        return b

    def send(self, data):
        for i in range(0, len(data), 4088):
            part = data[i:i + 4088]
            last = 1 if i + 4088 >= len(data) else 0
            self.request.sendall(struct.pack('>BBHHBB', 4, last, len(part) + 8, 0, 1, 0) + part)

    def handle(self):
        try:
            while True:
                data, status = b'', 0
                while not status & 1:
                    kind, status, length = struct.unpack('>BBH', self.recv(4))
                    data += self.recv(length - 4)[4:]
                if kind == 0x12:  # PRELOGIN: version, and encryption not supported
                    self.send(bytes([0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 14, 0, 0, 0, 0, 0, 2]))
                elif kind == 0x10:  # LOGIN7: any login is accepted
                    ack = bytes([1, 0x74, 0, 0, 4]) + b_varchar('sqlserver.py') + bytes([14, 0, 0, 0])
                    self.send(token(0xE3, bytes([7, 5]) + COLLATION + b'\0') + token(0xAD, ack) + done(0))
                elif kind in (0x01, 0x03):  # SQL batch or RPC, after ALL_HEADERS
                    data = data[struct.unpack('<I', data[:4])[0]:]
                    self.send(run(data.decode('utf-16-le'), {}) if kind == 0x01 else rpc(data))
                else:
                    self.send(done(0x20 if kind == 0x06 else 0))
        except (EOFError, ConnectionError):
            pass


if __name__ == '__main__':
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    port = int(sys.argv[2]) if len(sys.argv) > 2 else 1433
    socketserver.ThreadingTCPServer(('127.0.0.1', port), Handler).serve_forever()
