#!/usr/bin/env bash
# Starts MariaDB on this machine when it is not running and makes sure the database and user that
# the program and its tests use exist. Settings: DRATARA_DB (database name), DRATARA_DB_USER,
# DRATARA_DB_PASSWORD.
set -e
db=${DRATARA_DB:-dratara}; user=${DRATARA_DB_USER:-dratara}; pw=${DRATARA_DB_PASSWORD:-dratara}
if ! mysqladmin ping --silent 2>/dev/null; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld 2>/dev/null || true
  (mysqld_safe --bind-address=127.0.0.1 >/dev/null 2>&1 &)
  for i in $(seq 1 60); do mysqladmin ping --silent 2>/dev/null && break; sleep 1; done
fi
mysql -e "CREATE DATABASE IF NOT EXISTS \`$db\` CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS '$user'@'localhost' IDENTIFIED BY '$pw';
CREATE USER IF NOT EXISTS '$user'@'127.0.0.1' IDENTIFIED BY '$pw';
GRANT ALL ON \`$db\`.* TO '$user'@'localhost';
GRANT ALL ON \`$db\`.* TO '$user'@'127.0.0.1';"
