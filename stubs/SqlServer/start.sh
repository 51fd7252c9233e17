#!/bin/bash
# Stand-in for Microsoft SQL Server: the TDS endpoint that the FenroRia code talks to, backed by PostgreSQL.
# Starts PostgreSQL when it is down, makes sure the current OS user has a PostgreSQL superuser role
# (peer login over the unix socket), builds the stand-in and starts it in the background, then waits
# until its port (SQLSERVER_PORT, default 1433) accepts connections. Log: $SQLSERVER_LOG (/tmp/sqlserver-standin.log).
set -e
cd "$(dirname "$0")"
PORT="${SQLSERVER_PORT:-1433}"
LOG="${SQLSERVER_LOG:-/tmp/sqlserver-standin.log}"

port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }
as_postgres() { if [ "$(id -u)" = 0 ]; then runuser -u postgres -- "$@"; else sudo -u postgres "$@"; fi; }

if ! pg_lsclusters -h | grep -q online; then
    pg_lsclusters -h | while read -r version cluster port status rest; do
        [ "$status" = online ] || pg_ctlcluster "$version" "$cluster" start
    done
fi
for i in $(seq 1 30); do pg_isready -q && break; sleep 1; done
ME="$(id -un)"
if [ -z "$PG_CONNECTION" ] && [ "$ME" != postgres ] && \
   [ "$(echo "SELECT 1 FROM pg_roles WHERE rolname = :'me'" | as_postgres psql -tA -v me="$ME")" != 1 ]; then
    as_postgres createuser --superuser "$ME"
fi

if port_open "$PORT"; then echo "port $PORT already accepts connections"; exit 0; fi
dotnet build -nologo -v q SqlServer.csproj >"$LOG" 2>&1 || { cat "$LOG" >&2; exit 1; }
nohup dotnet bin/Debug/net10.0/SqlServer.dll "$PORT" >"$LOG" 2>&1 &
for i in $(seq 1 60); do
    if port_open "$PORT"; then echo "SQL Server stand-in listening on 127.0.0.1:$PORT (log $LOG)"; exit 0; fi
    sleep 0.5
done
echo "SQL Server stand-in did not start; see $LOG" >&2
cat "$LOG" >&2
exit 1
