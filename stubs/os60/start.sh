#!/bin/sh
# Stand-in run of Os60.exe: a run folder with HOME (Documents\Os60 = $HOME/Os60) holding the
# company configuration (update server and web page on 127.0.0.1) and the external tool folder
# for MM640_Config; the local update server (stubs/os60/server, python3 -m http.server); the
# simulated unit (stubs/unit/unit.py, id 11, family MM640) on a pty linked as COM1; then
# Os60.exe in the run folder. Build first (dotnet build melleria.sln).
# Usage: stubs/os60/start.sh [RUNDIR [PORT]]   (under Xvfb: xvfb-run -a stubs/os60/start.sh)
set -e
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "$here/../.." && pwd)
bin="$root/010_melleria/bin/Debug/net48"
tool="$root/004_melleria/bin/Debug/net48"
run="${1:-$(mktemp -d)}"
port="${2:-8000}"
mkdir -p "$run" && run=$(cd "$run" && pwd)
export HOME="$run/home" MONO_IOMAP=all
os60="$HOME/Os60"
mkdir -p "$os60/Data/Configs" "$os60/ExternalTools/MM640_Config"
sed "s/PORT/$port/g" "$here/Configs/Os60Config.xml" > "$os60/Data/Configs/Os60Config.xml"
cp "$here/Configs/Os60.ico" "$here/Configs/Os60.png" "$os60/Data/Configs/"
cp -r "$tool"/. "$here/MM640_Config/Os60_ExternalTool.xml" "$os60/ExternalTools/MM640_Config/"
# The tool runs in its own folder and opens COM1 there.
ln -sf "$run/COM1" "$os60/ExternalTools/MM640_Config/COM1"
(cd "$here/server" && exec python3 -m http.server --bind 127.0.0.1 "$port") > "$run/server.log" 2>&1 &
server=$!
python3 "$root/stubs/unit/unit.py" --dir "$run" --port COM1 --id 11 --table "$root/stubs/mm640/table.json" \
    --dump "$run/unit_dump.json" > "$run/unit.log" 2>&1 &
unit=$!
trap 'kill $unit $server $prog 2>/dev/null || true' EXIT
trap 'exit 1' INT TERM
sleep 1
cd "$run"
LD_PRELOAD="$bin/libmodemlines.so" mono "$bin/Os60.exe" &
prog=$!
wait $prog || true
# Update Documents' Exit restarts Os60 (Application.Restart): unit and server stay while it runs.
while pgrep -f "$bin/Os60.exe" > /dev/null; do sleep 1; done
