#!/bin/sh
# Creates a planning database on this machine's MariaDB from schema.sql and data.sql (beside this
# script), with the program's database user. Run as root (mysql -uroot over the socket).
#
#   db/create-database.sh [database]      default: syncplan; an existing one is dropped first
#   db/create-database.sh --if-missing    creates syncplan only when it does not exist yet
#   db/create-database.sh --grant NAME    only lets the user syncplan create and drop NAME (tests)
#
# The user is syncplan / syncplan on localhost and 127.0.0.1, as in SystemConfiguration.json.
set -e
cd "$(dirname "$0")"
DB_USER=syncplan
DB_PASSWORD=syncplan

# Start MariaDB when it does not answer.
if ! mysqladmin -uroot status >/dev/null 2>&1; then
    service mariadb start >/dev/null
fi

mysql -uroot <<SQL
CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASSWORD';
CREATE USER IF NOT EXISTS '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$DB_PASSWORD';
SQL

if [ "$1" = "--grant" ]; then
    mysql -uroot <<SQL
GRANT ALL PRIVILEGES ON \`$2\`.* TO '$DB_USER'@'localhost';
GRANT ALL PRIVILEGES ON \`$2\`.* TO '$DB_USER'@'127.0.0.1';
SQL
    exit 0
fi

if [ "$1" = "--if-missing" ]; then
    if [ -n "$(mysql -uroot -N -e "SHOW DATABASES LIKE 'syncplan'")" ]; then
        exit 0
    fi
    shift
fi

DB="${1:-syncplan}"
mysql -uroot <<SQL
DROP DATABASE IF EXISTS \`$DB\`;
CREATE DATABASE \`$DB\` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci;
GRANT ALL PRIVILEGES ON \`$DB\`.* TO '$DB_USER'@'localhost';
GRANT ALL PRIVILEGES ON \`$DB\`.* TO '$DB_USER'@'127.0.0.1';
SQL
mysql -uroot "$DB" < schema.sql
mysql -uroot "$DB" < data.sql
echo "database $DB created from db/schema.sql and db/data.sql"
