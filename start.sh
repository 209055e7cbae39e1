#!/bin/bash
# Serves the site in $1 (default src) on 127.0.0.1:$2 (default 8080): mono's FastCGI server, on the next port, behind nginx.
site=$(cd "${1:-src}" && pwd)
port=${2:-8080}
run=$(mktemp -d)
sed "s|PORT|$port|; s|SITE|$site|; s|FASTCGI|$((port + 1))|" "$(dirname "$0")/nginx.conf" > "$run/nginx.conf"
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$((port + 1)) &
trap "kill $!" EXIT
nginx -p "$run" -c "$run/nginx.conf"
