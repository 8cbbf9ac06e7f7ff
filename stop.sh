#!/usr/bin/env bash
# Stops what start.sh started (nginx and fastcgi-mono-server4); PostgreSQL is left running.
RUN=/tmp/nordevik
[ -f $RUN/nginx.pid ] && kill "$(cat $RUN/nginx.pid)" 2>/dev/null
[ -f $RUN/fastcgi.pid ] && kill "$(cat $RUN/fastcgi.pid)" 2>/dev/null
pkill -f fastcgi-mono-server4 2>/dev/null
sleep 1
exit 0
