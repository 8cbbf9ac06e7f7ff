#!/usr/bin/env bash
# Stops what start.sh started (nginx and fastcgi-mono-server4, by their pid files); PostgreSQL is left running.
RUN=/tmp/nordevik
[ -f $RUN/nginx.pid ] && kill "$(cat $RUN/nginx.pid)" 2>/dev/null
if [ -f $RUN/fastcgi.pid ]; then
  pid=$(cat $RUN/fastcgi.pid)
  kill "$pid" 2>/dev/null
  for i in $(seq 20); do kill -0 "$pid" 2>/dev/null || break; sleep 0.5; done
fi
exit 0
