#!/bin/sh
# Installs what this machine lacks (Debian packages) and creates the planning database when it is
# missing; run-tests.sh and start.sh begin with it.
set -e
cd "$(dirname "$0")"

SUDO=""; [ "$(id -u)" -eq 0 ] || SUDO=sudo
missing=""
command -v mono >/dev/null 2>&1 || missing="$missing mono-complete"
command -v xvfb-run >/dev/null 2>&1 || missing="$missing xvfb xauth"
command -v mariadbd >/dev/null 2>&1 || [ -x /usr/sbin/mariadbd ] || missing="$missing mariadb-server"
# A font with Korean glyphs: the program's own messages are Korean.
fc-list :lang=ko 2>/dev/null | grep -q . || missing="$missing fonts-nanum"
if [ -n "$missing" ]; then
    $SUDO apt-get update
    DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y --no-install-recommends $missing
fi

# The planning database (db/): syncplan for the program, syncplan_test rebuilt by the tests.
$SUDO sh db/create-database.sh --if-missing
$SUDO sh db/create-database.sh --grant syncplan_test
