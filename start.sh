#!/bin/sh
# Serves the site on http://localhost:8080: Mono's ASP.NET over FastCGI behind nginx.
cd "$(dirname "$0")"
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 &
exec nginx -p "$PWD/" -c nginx.conf
