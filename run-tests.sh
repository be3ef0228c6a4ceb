#!/bin/sh
# Installs what this machine lacks (Debian packages), builds the program and runs all the tests.
set -e
cd "$(dirname "$0")"
sh ./setup.sh

dotnet build SyncPlanLite.csproj
dotnet build stubs/Servers/Servers.csproj
xvfb-run -a dotnet test tests/SyncPlanLite.Tests.csproj
