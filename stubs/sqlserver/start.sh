#!/usr/bin/env bash
# Starts PostgreSQL (Debian's cluster), makes the role that the SQL Server stand-in uses, builds
# and starts the stand-in on 127.0.0.1:${1:-1433}. Its process id goes to /tmp/sqlserver-standin.pid.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${1:-1433}
version=$(ls /usr/lib/postgresql | sort -n | tail -1)
pg_ctlcluster "$version" main start 2>/dev/null || pg_ctlcluster "$version" main status >/dev/null
for i in $(seq 1 30); do runuser -u postgres -- psql -qtAc "SELECT 1" >/dev/null 2>&1 && break; sleep 1; done
runuser -u postgres -- psql -qtAc "SELECT 1 FROM pg_roles WHERE rolname = 'cylaria'" | grep -q 1 ||
  runuser -u postgres -- psql -qc "CREATE ROLE cylaria LOGIN CREATEDB PASSWORD 'cylaria'"
dotnet build -v q -nologo "$here/SqlServerStandIn.csproj" -o "$here/bin/out" >/dev/null
if [ -f /tmp/sqlserver-standin.pid ] && kill -0 "$(cat /tmp/sqlserver-standin.pid)" 2>/dev/null; then
  kill "$(cat /tmp/sqlserver-standin.pid)"; sleep 1
fi
setsid nohup dotnet "$here/bin/out/SqlServerStandIn.dll" "$port" > /tmp/sqlserver-standin.log 2>&1 &
echo $! > /tmp/sqlserver-standin.pid
for i in $(seq 1 30); do (exec 3<>/dev/tcp/127.0.0.1/"$port") 2>/dev/null && exit 0; sleep 1; done
echo "the SQL Server stand-in did not start; see /tmp/sqlserver-standin.log" >&2; exit 1
