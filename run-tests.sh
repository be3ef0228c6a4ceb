#!/bin/sh
# Installs what this machine lacks (Debian packages), builds the program and runs all the tests.
set -e
cd "$(dirname "$0")"
sh ./setup.sh

dotnet build SyncPlanLite.csproj
dotnet build stubs/Servers/Servers.csproj
# libgdiplus now and then crashes the test host (a font the finalizer thread deletes while a window
# draws): the run then stops as aborted, or hangs, which the blame collector ends after 4 idle
# minutes. Such a run, and no run with a failed test, is made again, up to three runs in all.
log=$(mktemp)
for run in 1 2 3; do
    # A run that crashed while a window test had the settings name the test database (Window.Start)
    # leaves them so: the build copies the shipped file again.
    rm -f tests/bin/Debug/net48/configuration/SystemConfiguration.json
    status=0
    xvfb-run -a dotnet test tests/SyncPlanLite.Tests.csproj --blame-hang-timeout 4m --blame-hang-dump-type none \
        --results-directory "$log.results" > "$log" 2>&1 || status=$?
    cat "$log"
    if [ $status -eq 0 ] || ! grep -q "Test Run Aborted" "$log"; then exit $status; fi
done
exit 1
