#!/usr/bin/env bash
# Builds the solution, starts PostgreSQL and the SQL Server stand-in on a fresh test database,
# runs the tests under Mono, and stops the stand-in again.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build -nologo -v q cylaria.slnx
bash stubs/sqlserver/start.sh 1433
trap 'kill "$(cat /tmp/sqlserver-standin.pid)" 2>/dev/null || true' EXIT
runuser -u postgres -- psql -qc "DROP DATABASE IF EXISTS cylaria_test WITH (FORCE)" >/dev/null
# The site under test: a copy of web/ on port 8091, on the test database.
rm -rf /tmp/cylaria-test-site && cp -r web /tmp/cylaria-test-site
sed -i 's/database=cylaria;/database=cylaria_test;/' /tmp/cylaria-test-site/web.config
bash scripts/start.sh 8091 /tmp/cylaria-test-site
trap 'bash scripts/stop.sh 8091; kill "$(cat /tmp/sqlserver-standin.pid)" 2>/dev/null || true' EXIT
runner=$(ls ~/.nuget/packages/xunit.runner.console/*/tools/net48/xunit.console.exe | tail -1)
set +e
MONO_IOMAP=all mono "$runner" tests/cylaria.Tests/bin/Debug/cylaria.Tests.dll -noshadow | tee /tmp/xunit.log
status=${PIPESTATUS[0]}
set -e
# The plain closing line: N passed, N failed.
awk '/Total: /{gsub(",",""); for(i=1;i<=NF;i++){if($i=="Total:")t+=$(i+1); if($i=="Failed:")f+=$(i+1); if($i=="Errors:")f+=$(i+1); if($i=="Skipped:")s+=$(i+1)}} END{printf "%d passed, %d failed, %d skipped\n", t-f-s, f, s}' /tmp/xunit.log
exit $status
