#!/usr/bin/env bash
# Builds dortezo, lays out the site folder and serves it on 127.0.0.1: fastcgi-mono-server4
# runs the ASP.NET application behind nginx, and the PCM server stand-in (stubs/PcmServer)
# answers the Galdera calls.
#   bash site.sh start    build, lay out and serve; prints the URL
#   bash site.sh stop     end what start started, by the PIDs it kept
#   bash site.sh install  install the Debian packages the build, the site and the tests need
# Settings: PORT (default 8080; FastCGI listens on PORT+1, the PCM stand-in on PORT+2),
# SITE_DIR (default ./site).
set -euo pipefail
cd "$(dirname "$0")"
PORT=${PORT:-8080}
FCGI_PORT=$((PORT + 1))
PCM_PORT=$((PORT + 2))
SITE_DIR=$(realpath -m "${SITE_DIR:-site}")
RUN_DIR="$SITE_DIR.run"

stop() {
    for name in nginx fastcgi pcm; do
        if [ -f "$RUN_DIR/$name.pid" ]; then
            kill "$(cat "$RUN_DIR/$name.pid")" 2>/dev/null || true
            rm -f "$RUN_DIR/$name.pid"
        fi
    done
}

install_packages() {
    missing=""
    for package in mono-complete mono-fastcgi-server4 nginx curl; do
        dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
    done
    if [ -n "$missing" ]; then
        apt-get update -qq
        DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $missing
    fi
}

case "${1:-}" in
    stop) stop; exit 0 ;;
    install) install_packages; exit 0 ;;
    start) install_packages ;;
    *) echo "usage: bash site.sh start|stop|install" >&2; exit 2 ;;
esac

dotnet build dortezo.csproj -nologo -v quiet -clp:ErrorsOnly
dotnet build stubs/PcmServer/PcmServer.csproj -nologo -v quiet -clp:ErrorsOnly

stop
mkdir -p "$SITE_DIR/bin" "$RUN_DIR/logs"
cp Masterpage.master Global.asax *.aspx "$SITE_DIR/"
mkdir -p "$SITE_DIR/Repository"
cp Repository/Model.xml "$SITE_DIR/Repository/"
cp bin/Debug/dortezo.dll bin/Debug/Newtonsoft.Json.dll "$SITE_DIR/bin/"
sed -e "s|127.0.0.1:8080|127.0.0.1:$PORT|g" \
    -e "s|key=\"DefaultPCMPort\" value=\"[0-9]*\"|key=\"DefaultPCMPort\" value=\"$PCM_PORT\"|" Web.config > "$SITE_DIR/Web.config"

cat > "$RUN_DIR/nginx.conf" <<NGINX
pid $RUN_DIR/nginx.pid;
error_log $RUN_DIR/logs/error.log;
events {}
http {
    access_log off;
    client_body_temp_path $RUN_DIR/client_body;
    fastcgi_temp_path $RUN_DIR/fastcgi;
    proxy_temp_path $RUN_DIR/proxy;
    uwsgi_temp_path $RUN_DIR/uwsgi;
    scgi_temp_path $RUN_DIR/scgi;
    server {
        listen 127.0.0.1:$PORT;
        root $SITE_DIR;
        index default.aspx;
        location / {
            fastcgi_pass 127.0.0.1:$FCGI_PORT;
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        }
    }
}
NGINX

nohup mono stubs/PcmServer/bin/Debug/PcmServer.exe 127.0.0.1 $PCM_PORT "$SITE_DIR/Repository/Model.xml" \
    >"$RUN_DIR/logs/pcm.log" 2>&1 &
echo $! > "$RUN_DIR/pcm.pid"
MONO_IOMAP=all nohup fastcgi-mono-server4 --applications=/:"$SITE_DIR" \
    --socket=tcp:127.0.0.1:$FCGI_PORT >"$RUN_DIR/logs/fastcgi.log" 2>&1 &
echo $! > "$RUN_DIR/fastcgi.pid"
nginx -c "$RUN_DIR/nginx.conf"

for _ in $(seq 1 120); do
    if curl -fs -o /dev/null "http://127.0.0.1:$PORT/default.aspx"; then
        echo "dortezo is served at http://127.0.0.1:$PORT/"
        exit 0
    fi
    sleep 1
done
echo "the site did not answer; see $RUN_DIR/logs" >&2
exit 1
