#!/bin/sh
# Installs what this machine lacks (Debian packages), builds the program and runs all the tests.
set -e
cd "$(dirname "$0")"
sh ./setup.sh
# The program builds some paths with backslashes (the log file's, for one): Mono maps them.
export MONO_IOMAP=all

dotnet build SyncPlanLite.csproj
dotnet build stubs/Servers/Servers.csproj
xvfb-run -a dotnet test tests/SyncPlanLite.Tests.csproj
