#!/usr/bin/env bash
# Starts the SMS Service site on 127.0.0.1: Mono's FastCGI server behind nginx, on the web root
# beside this script. Builds it if needed and makes the database from App_Data/schema.sql where
# none exists. Settings: PORT (8080), FASTCGI_PORT (9000). Ctrl+C, or a TERM signal to this
# script, stops what it started.
set -e
root=$(cd "$(dirname "$0")" && pwd)
port=${PORT:-8080}
fastcgi=${FASTCGI_PORT:-9000}
cd "$root"
if [ ! -f bin/SMSService.dll ] || [ -n "$(find *.cs DataAccess stubs -name '*.cs' -newer bin/SMSService.dll)" ]; then
    dotnet build SMSService.csproj
fi
[ -f App_Data/SMS_Service.db ] || sqlite3 App_Data/SMS_Service.db < App_Data/schema.sql

run=$(mktemp -d)
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $run/body;
    fastcgi_temp_path $run/fastcgi;
    proxy_temp_path $run/proxy;
    uwsgi_temp_path $run/uwsgi;
    scgi_temp_path $run/scgi;
    server {
        listen 127.0.0.1:$port;
        root $root;
        location / {
            fastcgi_pass 127.0.0.1:$fastcgi;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
CONF

trap 'kill $pids 2>/dev/null; wait; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
fastcgi-mono-server4 /applications=/:"$root" /socket=tcp:127.0.0.1:$fastcgi &
pids=$!
nginx -p "$run" -e "$run/error.log" -c "$run/nginx.conf" &
pids="$pids $!"
echo "SMS Service: http://127.0.0.1:$port/index.aspx and http://127.0.0.1:$port/SMSWebService.asmx (Ctrl+C stops it)"
wait
