#!/bin/bash
# Builds and starts the print page: PostgreSQL (on a first run it creates the role and database
# and loads db/schema.sql), fastcgi-mono-server4 serving src/, and nginx on 127.0.0.1:$PORT in
# front of it. Each server's output goes to a log file in run/.
set -e
cd "$(dirname "$0")"
root=$(pwd)
PORT=${PORT:-8085}
FASTCGI_PORT=$((PORT + 1))
mkdir -p run/tmp
for pidfile in run/fastcgi.pid run/nginx.pid; do
    [ -f $pidfile ] && kill "$(cat $pidfile)" 2>/dev/null && sleep 1
    rm -f $pidfile
done
dotnet build src > run/build.log

service postgresql start > run/postgresql.log 2>&1
if [ -z "$(cd /tmp && su postgres -c "psql -tAc \"select 1 from pg_roles where rolname = 'cas'\"")" ]; then
    (cd /tmp && su postgres -c "psql -c \"create role cas login password 'cas'\" && createdb -O cas cas") >> run/postgresql.log
    PGPASSWORD=cas psql -h 127.0.0.1 -U cas -d cas -v ON_ERROR_STOP=1 -f db/schema.sql >> run/postgresql.log
fi

MONO_IOMAP=all fastcgi-mono-server4 /applications=/:$root/src/ /socket=tcp:127.0.0.1:$FASTCGI_PORT > run/fastcgi.log 2>&1 &
echo $! > run/fastcgi.pid

cat > run/nginx.conf <<CONF
daemon off;
pid $root/run/nginx.pid;
error_log $root/run/nginx-error.log;
events {}
http {
    access_log $root/run/nginx-access.log;
    client_body_temp_path $root/run/tmp/body;
    fastcgi_temp_path $root/run/tmp/fastcgi;
    proxy_temp_path $root/run/tmp/proxy;
    uwsgi_temp_path $root/run/tmp/uwsgi;
    scgi_temp_path $root/run/tmp/scgi;
    include /etc/nginx/mime.types;
    server {
        listen 127.0.0.1:$PORT;
        root $root/src;
        location /javascript/ { alias /usr/share/javascript/; }
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
        }
    }
}
CONF
nginx -c $root/run/nginx.conf > run/nginx.log 2>&1 &

# The first request compiles the page, which takes a while.
for i in $(seq 120); do
    curl -sf -o /dev/null "http://127.0.0.1:$PORT/OP_PrintAdvance.aspx" && echo "The page answers on http://127.0.0.1:$PORT/OP_PrintAdvance.aspx" && exit 0
    sleep 1
done
echo "The page did not answer; see run/*.log" >&2
exit 1
