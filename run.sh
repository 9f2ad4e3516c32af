#!/usr/bin/env bash
# Builds the site and starts it with the SQL Server stand-in, fastcgi-mono-server4 and nginx:
# http://127.0.0.1:8080/Default.aspx, until Ctrl-C. "bash run.sh test" runs the tests against
# them instead, then stops them. The servers write to logs/.
set -eu
cd "$(dirname "$0")"
dotnet build NHibernateSample/src
mkdir -p logs
python3 stubs/sqlserver.py NH.Data/People.sql > logs/sqlserver.log 2>&1 &
pids=$!
trap 'kill $pids' EXIT
fastcgi-mono-server4 --applications=/:"$PWD/NHibernateSample/src" --socket=tcp:127.0.0.1:9000 > logs/fastcgi.log 2>&1 &
pids="$pids $!"
nginx -p "$PWD/" -c NHibernateSample/nginx.conf > logs/nginx.log 2>&1 &
pids="$pids $!"
for port in 1433 9000 8080; do
    timeout 60 bash -c "until (: > /dev/tcp/127.0.0.1/$port) 2> /dev/null; do sleep 0.5; done"
done
if [ "${1:-}" = test ]; then dotnet test tests/NHData.Tests; else echo "http://127.0.0.1:8080/Default.aspx"; wait; fi
