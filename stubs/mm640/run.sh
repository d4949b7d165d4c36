#!/bin/sh
# Stand-in run of MM640_Config.exe: starts the simulated unit (stubs/unit/unit.py) with the code
# table stubs/mm640/table.json on a pty linked as COM1 in a run folder, then MM640_Config.exe
# under Xvfb in that folder with /COMPORT=COM1 /UNITID=11. The unit's table is dumped to
# RUNDIR/unit_dump.json after every write. Build first (dotnet build melleria.sln).
# Usage: stubs/mm640/run.sh [RUNDIR [unit.py options, e.g. --set 98=XY100]]
set -e
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "$here/../.." && pwd)
bin="$root/004_melleria/bin/Debug/net48"
run="${1:-$(mktemp -d)}"
mkdir -p "$run" && run=$(cd "$run" && pwd)
[ $# -gt 0 ] && shift
python3 "$root/stubs/unit/unit.py" --dir "$run" --port COM1 --id 11 --table "$here/table.json" \
    --dump "$run/unit_dump.json" "$@" > "$run/unit.log" &
unit=$!
trap 'kill $unit' EXIT
sleep 1
cd "$run"
MONO_IOMAP=all xvfb-run -a -s "-screen 0 1280x1024x24" \
    env LD_PRELOAD="$bin/libmodemlines.so" mono "$bin/MM640_Config.exe" /COMPORT=COM1 /UNITID=11
