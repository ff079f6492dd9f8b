#!/usr/bin/env bash
# Starts the Web API (001) as IIS would host it: fastcgi-mono-server4 over the site folder, nginx on 127.0.0.1:8094.
# Waits until api/kiosks answers. Logs: /tmp/seldelor-api/.
set -e
cd "$(dirname "$0")/.."
site=$PWD/SELDELOR.ZALVELIX.API
mkdir -p /tmp/seldelor-api /var/lib/seldelor
# ASP.NET runs shadow copies of bin/, so SQLite's native library is found through LD_LIBRARY_PATH.
export LD_LIBRARY_PATH=$site/bin MONO_IOMAP=all MONO_EVENTLOG_TYPE=${MONO_EVENTLOG_TYPE:-local:/tmp/seldelor-eventlog}
fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:9011 > /tmp/seldelor-api/fastcgi.log 2>&1 &
nginx -c "$PWD/host/nginx-api.conf" > /tmp/seldelor-api/nginx.log 2>&1 &
for i in $(seq 60); do curl -sf http://127.0.0.1:8094/api/kiosks >/dev/null && exit 0; sleep 1; done
echo "API did not start; see /tmp/seldelor-api/" >&2; exit 1
