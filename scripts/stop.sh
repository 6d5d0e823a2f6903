#!/usr/bin/env bash
# Stops the site that scripts/start.sh started on this port (PostgreSQL and the stand-in stay).
port=${1:-8080}
run=/tmp/cylaria-$port
[ -f "$run/nginx.pid" ] && kill "$(cat "$run/nginx.pid")" 2>/dev/null
[ -f "$run/fcgi.pid" ] && kill "$(cat "$run/fcgi.pid")" 2>/dev/null
rm -f "$run/fcgi.sock" "$run/nginx.pid" "$run/fcgi.pid"
exit 0
