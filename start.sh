#!/usr/bin/env bash
# Builds, then serves the Monitor page on 127.0.0.1 against the service management stand-in with
# the sample subscription: stand-in on port 8470, fastcgi-mono-server4 on 9070, nginx on 8080.
# Ctrl+C stops all three.
set -eu
cd "$(dirname "$0")"
dotnet build tests -v q -nologo
run=$(mktemp -d)
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$run"' EXIT
trap exit INT TERM
mono stubs/Endpoint/bin/Debug/net48/ManagementEndpoint.exe 8470 stubs/Endpoint/subscription.json &
fastcgi-mono-server4 --applications=/:"$PWD/src" --socket=tcp:127.0.0.1:9070 &
nginx -p "$run" -c "$PWD/nginx.conf" -g "daemon off; pid $run/nginx.pid; error_log stderr;" &
echo "Monitor page: http://127.0.0.1:8080/"
wait
