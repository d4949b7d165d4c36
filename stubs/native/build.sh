#!/bin/sh
# Builds the native stand-ins for running under Mono on this machine, with gcc:
#   libmodemlines.so (modemlines.c, used with LD_PRELOAD) and
#   libwinapi.so (winapi.c, mapped by melleria.dll.config).
# Usage: build.sh [OUTPUT_FOLDER]   (default: the current folder)
set -e
out="${1:-.}"
src="$(dirname "$0")"
mkdir -p "$out"
gcc -shared -fPIC -O2 -Wall -o "$out/libmodemlines.so" "$src/modemlines.c" -ldl
gcc -shared -fPIC -O2 -Wall -o "$out/libwinapi.so" "$src/winapi.c"
