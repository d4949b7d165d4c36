#!/bin/sh
# Stand-in external tool B (installed by DownloadTool.exe from the stub update server):
# prints the arguments Os60 starts it with.
echo "Stand-in tool B: $*"
