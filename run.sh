#!/usr/bin/env bash
# Builds the site and starts the SQL Server stand-in, until Ctrl-C. "bash run.sh test" runs the
# tests against it instead, then stops it. The stand-in writes to logs/.
set -eu
cd "$(dirname "$0")"
dotnet build 002_NHibernateSample/src
mkdir -p logs
python3 stubs/sqlserver.py 001_NHData/People.sql > logs/sqlserver.log 2>&1 &
pids=$!
trap 'kill $pids' EXIT
for port in 1433; do
    timeout 60 bash -c "until (: > /dev/tcp/127.0.0.1/$port) 2> /dev/null; do sleep 0.5; done"
done
if [ "${1:-}" = test ]; then dotnet test tests/NHData.Tests; else wait; fi
