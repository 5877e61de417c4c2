#!/usr/bin/env bash
# Stand-in for the app's REST server: installs/starts MariaDB, reloads schema.sql, builds and (re)starts the server.
set -euo pipefail
cd "$(dirname "$0")"
HERE=$(pwd)
export PATH="$PATH:/usr/sbin:/sbin" DOTNET_CLI_TELEMETRY_OPTOUT=1 DOTNET_NOLOGO=1
URL=${SHOP_URL:-http://localhost:5080}
DB_USER=${SHOP_DB_USER:-shop}
DB_PASS=${SHOP_DB_PASS:-shop-pass}
export SHOP_DB_CONNECTION=${SHOP_DB_CONNECTION:-"Server=127.0.0.1;Port=3306;Database=shop;User ID=$DB_USER;Password=$DB_PASS;ConvertZeroDateTime=true"}
LOG=$HERE/server.log PIDFILE=$HERE/server.pid

# 1. MariaDB: install if missing, start if not running.
if ! command -v mariadbd >/dev/null && ! command -v mysqld >/dev/null; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -q
  apt-get install -y -q mariadb-server mariadb-client
fi
if ! mariadb-admin --silent ping >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  [ -d /var/lib/mysql/mysql ] || mariadb-install-db --user=mysql --datadir=/var/lib/mysql >/dev/null
  setsid nohup mysqld_safe --user=mysql >/tmp/shop-mariadb.log 2>&1 < /dev/null &
  for _ in $(seq 60); do mariadb-admin --silent ping >/dev/null 2>&1 && break; sleep 1; done
  mariadb-admin --silent ping >/dev/null || { echo "MariaDB did not start; see /tmp/shop-mariadb.log" >&2; exit 1; }
fi

# 2. The server's user, and the schema with its seed, loaded afresh.
mariadb -uroot <<SQL
CREATE USER IF NOT EXISTS '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASS';
CREATE USER IF NOT EXISTS '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$DB_PASS';
ALTER USER '$DB_USER'@'localhost' IDENTIFIED BY '$DB_PASS';
ALTER USER '$DB_USER'@'127.0.0.1' IDENTIFIED BY '$DB_PASS';
GRANT ALL PRIVILEGES ON shop.* TO '$DB_USER'@'localhost';
GRANT ALL PRIVILEGES ON shop.* TO '$DB_USER'@'127.0.0.1';
SQL
mariadb -uroot --default-character-set=utf8mb4 < schema.sql

# 3. Stop a server this script started before, then build and start it again.
if [ -f "$PIDFILE" ] && kill -0 "$(cat "$PIDFILE")" 2>/dev/null; then
  kill "$(cat "$PIDFILE")"
  for _ in $(seq 20); do kill -0 "$(cat "$PIDFILE")" 2>/dev/null || break; sleep 0.5; done
fi
rm -f "$PIDFILE"
PORT=${URL##*:}; PORT=${PORT%%/*}
for p in $(ss -ltnpH "sport = :$PORT" 2>/dev/null | grep -o 'pid=[0-9]*' | cut -d= -f2 | sort -u); do
  if tr '\0' ' ' < "/proc/$p/cmdline" | grep -q ShopServer; then kill "$p"; sleep 1
  else echo "port $PORT is taken by another program (pid $p)" >&2; exit 1; fi
done
dotnet build ShopServer.csproj -c Release -nologo -v quiet
setsid nohup dotnet bin/Release/net10.0/ShopServer.dll --urls "$URL" >"$LOG" 2>&1 < /dev/null &
echo $! > "$PIDFILE"

for _ in $(seq 60); do
  if curl -sf -X POST -H 'Content-Type: application/json' -d '{"sqlcommand":"select 1 as ok"}' \
       "$URL/getListByParams.php" >/dev/null 2>&1 && kill -0 "$(cat "$PIDFILE")" 2>/dev/null; then
    echo "shop server up at $URL (pid $(cat "$PIDFILE"), log $LOG)"
    exit 0
  fi
  kill -0 "$(cat "$PIDFILE")" 2>/dev/null || break
  sleep 1
done
echo "shop server did not answer at $URL; log:" >&2
tail -n 40 "$LOG" >&2
exit 1
