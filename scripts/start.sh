#!/usr/bin/env bash
# Builds the site if needed and starts it: PostgreSQL and the SQL Server stand-in, then
# fastcgi-mono-server4 behind nginx on 127.0.0.1:PORT. Usage: scripts/start.sh [port] [site folder]
# (the site folder defaults to web/; the tests start a copy of it). Stop with scripts/stop.sh.
set -euo pipefail
top=$(cd "$(dirname "$0")/.." && pwd)
port=${1:-8080}
site=$(cd "${2:-$top/web}" && pwd)
run=/tmp/cylaria-$port
[ -f "$top/web/bin/cylaria.Core.dll" ] || dotnet build -nologo -v q "$top/cylaria.slnx"
[ "$site" = "$top/web" ] || cp -r "$top/web/bin" "$site/"
mkdir -p "$site/js/unikeyjs" "$site/upload" "$site/downloads" /tmp/cylaria-mail "$run"
cp "$top/stubs/vietuni8.js" "$site/js/unikeyjs/vietuni8.js"
kill -0 "$(cat /tmp/sqlserver-standin.pid 2>/dev/null)" 2>/dev/null || bash "$top/stubs/sqlserver/start.sh" 1433
bash "$top/scripts/stop.sh" "$port" 2>/dev/null || true
# MONO_MANAGED_WATCHER=disabled: Mono would restart the site, and abort the request, as soon as
# ForumInstall.aspx writes web.config; like ASP.NET, the request must finish first. Restart the
# site (this script) to load a changed web.config.
MONO_IOMAP=all MONO_MANAGED_WATCHER=disabled setsid nohup fastcgi-mono-server4 --applications=/:"$site" --socket=unix:"$run/fcgi.sock" \
  --logfile="$run/fcgi.log" --loglevels=Standard > "$run/fcgi.out" 2>&1 &
echo $! > "$run/fcgi.pid"
cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
  include /etc/nginx/mime.types;
  access_log off;
  client_body_temp_path $run;
  fastcgi_temp_path $run;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$port;
    root $site;
    location ~* \.(css|js|gif|jpg|jpeg|png|ico|htm)\$ { try_files \$uri =404; }
    location / {
      rewrite ^/\$ /default.aspx last;
      fastcgi_split_path_info ^(.+?\.(?:aspx|ashx))(/.*)\$;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO \$fastcgi_path_info;
      fastcgi_param HTTP_HOST \$host;
      fastcgi_pass unix:$run/fcgi.sock;
    }
  }
}
CONF
nginx -c "$run/nginx.conf"
for i in $(seq 1 60); do [ -S "$run/fcgi.sock" ] && break; sleep 1; done
chmod 666 "$run/fcgi.sock"
echo "The portal runs at http://127.0.0.1:$port/"
