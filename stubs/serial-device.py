# Stand-in for the device: a pseudo-terminal linked at the path given; it prints
# each frame (its bytes up to the end marker A5) and answers 0x06.
import os, pty, sys, tty

master, slave = pty.openpty()
tty.setraw(slave)
os.symlink(os.ttyname(slave), sys.argv[1])
frame = b""
while True:
    frame += os.read(master, 1)
    if frame[-1] == 0xA5:
        print(frame.hex(" ").upper(), flush=True)
        os.write(master, b"\x06")
        frame = b""
