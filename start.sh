#!/usr/bin/env bash
# Starts NORDEVIK on http://127.0.0.1:8080/ : PostgreSQL (started if not running; role and database made if
# missing), fastcgi-mono-server4 on 127.0.0.1:9000 and nginx in front of it. FRESH=1 drops the database first.
# On an empty database the program's first use of its EF context creates the schema, the role ServiceAdmin and
# the first user (appSettings FirstAdminName / FirstAdminPassword in web/Web.config).
set -euo pipefail
cd "$(dirname "$0")"
REPO=$(pwd)
RUN=/tmp/nordevik
mkdir -p $RUN
pg() { su postgres -c "psql -tAc \"$1\""; }
pg_lsclusters -h | grep -q online || pg_ctlcluster 15 main start
pg "SELECT 1 FROM pg_roles WHERE rolname='nordevik'" | grep -q 1 || pg "CREATE ROLE nordevik LOGIN PASSWORD 'nordevik'"
[ "${FRESH:-}" != 1 ] || su postgres -c "dropdb --if-exists --force nordevik"
pg "SELECT 1 FROM pg_database WHERE datname='nordevik'" | grep -q 1 || su postgres -c "createdb -O nordevik nordevik"
./stop.sh
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:$REPO/web /socket=tcp:127.0.0.1:9000 > $RUN/fastcgi.log 2>&1 &
echo $! > $RUN/fastcgi.pid
cat > $RUN/nginx.conf <<CONF
user root;
worker_processes 1;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log off;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:8080;
    root $REPO/web;
    location / {
      index default.aspx;
      fastcgi_pass 127.0.0.1:9000;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
nginx -c $RUN/nginx.conf
for i in $(seq 120); do
  [ "$(curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:8080/login.aspx)" = 200 ] && break
  sleep 1
done
# A first use of the EF context (the scanners' handler needs no sign-in): creates the schema on an empty database.
curl -sf -o /dev/null "http://127.0.0.1:8080/handlers/DevHandler.ashx?devID=start&M=GetLimitTime" || { echo "the first use of the database failed: see $RUN/fastcgi.log"; exit 1; }
echo "NORDEVIK is up on http://127.0.0.1:8080/"
