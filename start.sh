#!/bin/sh
# Starts the program on this machine's demo database: installs what is missing, creates the
# database when it is missing, builds, and runs the program with Mono on the display (under
# xvfb-run when there is none).
set -e
cd "$(dirname "$0")"
sh ./setup.sh

dotnet build SyncPlanLite.csproj
cd bin/Debug/net48
if [ -n "$DISPLAY" ]; then
    exec mono SyncPlanLite.exe
else
    exec xvfb-run -a -s "-screen 0 1600x1000x24" mono SyncPlanLite.exe
fi
