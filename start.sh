#!/bin/sh
# Starts the program on this machine's demo database: installs what is missing, creates the
# database when it is missing, builds, and runs the program with Mono on the display (under
# xvfb-run when there is none). When the settings point the program at the server stand-ins
# (SystemConfiguration.json Web.UseApi true, or LauncherConfiguration.json naming
# 127.0.0.1:5080), it starts them (stubs/Servers) in the background first and stops them when the
# program exits.
set -e
cd "$(dirname "$0")"
sh ./setup.sh

dotnet build SyncPlanLite.csproj
settings=bin/Debug/net48/configuration
if grep -Eqs '"UseApi"[[:space:]]*:[[:space:]]*true' "$settings/SystemConfiguration.json" ||
   grep -qs '127\.0\.0\.1:5080' "$settings/LauncherConfiguration.json"; then
    dotnet build stubs/Servers/Servers.csproj
    dotnet stubs/Servers/bin/Servers.dll --urls http://127.0.0.1:5080 > stubs/Servers/bin/servers.log 2>&1 &
    servers=$!
    trap 'kill $servers 2>/dev/null' EXIT INT TERM
fi
cd bin/Debug/net48
if [ -n "$DISPLAY" ]; then
    mono SyncPlanLite.exe
else
    xvfb-run -a -s "-screen 0 1600x1000x24" mono SyncPlanLite.exe
fi
