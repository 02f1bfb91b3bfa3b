#!/bin/bash
# Starts local MariaDB (127.0.0.1:3306) and PostgreSQL (127.0.0.1:5432) servers for the tests
# and the example, and creates their users and databases. Safe to run again: a running server
# is left as it is. Data lives under $BACKEND_DATA (default /tmp/backend-servers).
set -e
DATA=${BACKEND_DATA:-/tmp/backend-servers}
mkdir -p "$DATA"

# MariaDB
if ! mysqladmin --protocol=tcp -h 127.0.0.1 -P 3306 -u root ping >/dev/null 2>&1; then
  if [ ! -d "$DATA/mariadb/mysql" ]; then
    mariadb-install-db --user=root --datadir="$DATA/mariadb" --auth-root-authentication-method=normal >/dev/null
  fi
  mariadbd --user=root --datadir="$DATA/mariadb" --bind-address=127.0.0.1 --port=3306 \
    --socket="$DATA/mariadb.sock" --pid-file="$DATA/mariadb.pid" --log-error="$DATA/mariadb.log" \
    --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci >/dev/null 2>&1 &
  for i in $(seq 60); do
    mysqladmin --protocol=tcp -h 127.0.0.1 -P 3306 -u root ping >/dev/null 2>&1 && break
    sleep 1
  done
fi
mariadb --protocol=tcp -h 127.0.0.1 -P 3306 -u root <<'SQL'
CREATE DATABASE IF NOT EXISTS fenvito_test;
CREATE DATABASE IF NOT EXISTS fenvito_test2;
CREATE DATABASE IF NOT EXISTS mandanten;
CREATE USER IF NOT EXISTS 'fenvito'@'%' IDENTIFIED BY 'fenvito';
CREATE USER IF NOT EXISTS 'fenvito'@'localhost' IDENTIFIED BY 'fenvito';
GRANT ALL ON *.* TO 'fenvito'@'%' WITH GRANT OPTION;
GRANT ALL ON *.* TO 'fenvito'@'localhost' WITH GRANT OPTION;
-- The registry constructor connects with an empty password.
CREATE USER IF NOT EXISTS 'mandant'@'%';
CREATE USER IF NOT EXISTS 'mandant'@'localhost';
GRANT ALL ON mandanten.* TO 'mandant'@'%';
GRANT ALL ON mandanten.* TO 'mandant'@'localhost';
FLUSH PRIVILEGES;
SQL

# PostgreSQL (initdb refuses root, so the server runs as the postgres user)
PGBIN=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
if ! "$PGBIN/pg_isready" -h 127.0.0.1 -p 5432 >/dev/null 2>&1; then
  if [ ! -f "$DATA/pg/PG_VERSION" ]; then
    mkdir -p "$DATA/pg" && chown postgres "$DATA/pg"
    runuser -u postgres -- "$PGBIN/initdb" -D "$DATA/pg" -A trust -U postgres -E UTF8 >/dev/null
  fi
  runuser -u postgres -- "$PGBIN/pg_ctl" -D "$DATA/pg" -l "$DATA/pg/server.log" -w \
    -o "-h 127.0.0.1 -p 5432 -k $DATA/pg" start >/dev/null
fi
psql -h 127.0.0.1 -p 5432 -U postgres -q -v ON_ERROR_STOP=1 <<'SQL'
DO $$ BEGIN
  IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'fenvito') THEN
    CREATE ROLE fenvito LOGIN SUPERUSER PASSWORD 'fenvito';
  END IF;
END $$;
SELECT 'CREATE DATABASE fenvito_test OWNER fenvito' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'fenvito_test')\gexec
SQL
echo "servers ready: MariaDB 127.0.0.1:3306, PostgreSQL 127.0.0.1:5432"
