#!/usr/bin/env bash
# The IPO list site: nginx (stubs/nginx.conf) in front of fastcgi-mono-server4, with the SQLite database
# App_Data/IPO.db made from App_Data/schema.sql.
#   bash run.sh start   serves the site on 127.0.0.1:$PORT (8080 by default) until stopped (Ctrl+C)
#   bash run.sh test    installs what is missing, serves the site on fresh test data, runs tests/ and stops
set -euo pipefail
cd "$(dirname "$0")"
ROOT=$(pwd)
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
RUN=$ROOT/.run

install_packages() {
    if ! command -v fastcgi-mono-server4 nginx sqlite3 mcs curl >/dev/null || [ ! -f /usr/lib/mono/4.5/Mono.Data.Sqlite.dll ]; then
        apt-get update
        DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mono-fastcgi-server4 nginx-light sqlite3 curl
    fi
}

create_database() {
    rm -f App_Data/IPO.db
    sqlite3 App_Data/IPO.db < App_Data/schema.sql
}

start_site() {
    mkdir -p "$RUN"
    sed -e "s|@PORT@|$PORT|g" -e "s|@FCGI_PORT@|$FCGI_PORT|g" -e "s|@RUN@|$RUN|g" -e "s|@ROOT@|$ROOT|g" \
        stubs/nginx.conf > "$RUN/nginx.conf"
    fastcgi-mono-server4 /applications=/:"$ROOT" /socket=tcp:127.0.0.1:"$FCGI_PORT" > "$RUN/fastcgi.log" 2>&1 &
    echo $! > "$RUN/fastcgi.pid"
    trap stop_site EXIT
    nginx -p "$RUN" -c "$RUN/nginx.conf"
    for _ in $(seq 1 120); do
        if curl -s -o /dev/null "http://127.0.0.1:$PORT/images/excel.gif"; then
            echo "Site at http://127.0.0.1:$PORT/stubs/SignIn.aspx?UserId=ADMIN1&GroupId=1&Admin=1"
            return
        fi
        sleep 1
    done
    echo "the site did not start; see $RUN/fastcgi.log" >&2
    exit 1
}

stop_site() {
    nginx -p "$RUN" -c "$RUN/nginx.conf" -s stop 2>/dev/null || true
    kill "$(cat "$RUN/fastcgi.pid")" 2>/dev/null || true
}

case "${1:-}" in
    start)
        install_packages
        [ -f App_Data/IPO.db ] || create_database
        start_site
        wait
        ;;
    test)
        install_packages
        create_database
        sqlite3 App_Data/IPO.db < tests/testdata.sql
        rm -f App_Data/ErrorLog.txt
        start_site
        dotnet restore tests --source /opt/nuget/packages
        dotnet test tests --no-restore
        ;;
    *)
        echo "usage: bash run.sh start|test" >&2
        exit 2
        ;;
esac
