# Stand-in for Belvevik devices (hardware): answers one discovery with one reply per argument.
import socket, sys
s = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
s.bind(("127.0.0.1", 30303))
s.settimeout(60)
data, sender = s.recvfrom(1)
for reply in sys.argv[1:]:
    s.sendto(reply.encode(), sender)
