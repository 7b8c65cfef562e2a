#!/usr/bin/env bash
# Builds the stand-ins and starts the board stand-in (BoardStub) in the background on a
# pseudo-terminal named by $1 (e.g. /dev/ttyUSB9). A second process holds the pty open, so that
# the port stays while the program closes it and opens it again, one connection after another;
# the loop starts socat again should it end. Writes the port's line for the SetupAPI stand-in
# (stubs/bin/devices.txt, as an FTDI adapter shows it). Prints the PID of the loop's process
# group (kill -- -PID ends it); its output goes to stubs/bin/board.log.
set -euo pipefail
port=${1:?usage: start-board.sh /dev/ttyUSBn}
here=$(cd "$(dirname "$0")" && pwd)
bin=$here/bin
mkdir -p "$bin"
gcc -shared -fPIC -O2 -o "$bin/libptyuart.so" "$here/ptyuart.c" -ldl
gcc -shared -fPIC -O2 -o "$bin/libsetupapi.so" "$here/setupapi.c"
cp "$bin/libsetupapi.so" "$bin/libSetupapi.so"
cp "$bin/libsetupapi.so" "$bin/libadvapi32.so"
dotnet build "$here/BoardStub/BoardStub.csproj" -v q >&2
touch "$bin/devices.txt"
{ grep -v "^$port;" "$bin/devices.txt" || true; echo "$port;USB Serial Port;FTDIBUS\\COMPORT&VID_0403&PID_6015"; } >"$bin/devices.new"
mv "$bin/devices.new" "$bin/devices.txt"
exe=$here/BoardStub/bin/Debug/net48/BoardStub.exe
setsid bash -c "while true; do
    socat pty,raw,echo=0,link=$port,wait-slave EXEC:'mono $exe' & board=\$!
    until [ -e $port ]; do sleep 0.05; done
    sleep infinity <>$port & holder=\$!
    wait \$board; kill \$holder
done" </dev/null >"$bin/board.log" 2>&1 &
for i in $(seq 100); do [ -e "$port" ] && break; sleep 0.1; done
[ -e "$port" ] || { echo "start-board.sh: $port did not appear" >&2; exit 1; }
echo $!
