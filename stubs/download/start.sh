#!/bin/sh
# Starts DownloadTool.exe against the stand-in update source: this folder served on
# 127.0.0.1:8765 (the web source in Os60_DownloadTool.xml) and the same files copied to
# $HOME/Os60/Data/ExternalTools (the local source). Run from the checkout, e.g.
#   xvfb-run -a sh stubs/download/start.sh
set -e
here=$(cd "$(dirname "$0")" && pwd)
exe=$here/../../001_melleriaDownloadTool/bin/Debug/net48/DownloadTool.exe
[ -f "$exe" ] || dotnet build "$here/../../001_melleriaDownloadTool/DownloadTool.csproj"
python3 "$here/make_zips.py"
mkdir -p "$HOME/Os60/Data/ExternalTools"
cp -r "$here/Os60_ExternalTools.xml" "$here/ToolA" "$here/ToolB" "$HOME/Os60/Data/ExternalTools/"
(cd "$here" && exec python3 -m http.server --bind 127.0.0.1 8765 >/dev/null 2>&1) &
server=$!
trap 'kill $server' EXIT
sleep 1
PATH="$here:$PATH" MONO_IOMAP=all mono "$exe"
