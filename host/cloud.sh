#!/usr/bin/env bash
# Starts the cloud API stand-in (stubs/CloudApi) on http://127.0.0.1:8095/ over a copy of its sample data,
# /tmp/seldelor-cloud/cloud-data.json, in which the kiosk is registered under this machine's name.
# With an argument, that data file is used as it is. Log: /tmp/seldelor-cloud/cloud.log.
set -e
cd "$(dirname "$0")/.."
mkdir -p /tmp/seldelor-cloud
data=${1:-/tmp/seldelor-cloud/cloud-data.json}
if [ -z "$1" ]; then sed "s/\"machineName\": \"kiosk-1\"/\"machineName\": \"$(hostname)\"/" stubs/CloudApi/cloud-data.json > "$data"; fi
mono stubs/CloudApi/bin/Debug/net48/SELDELOR.Stubs.CloudApi.exe http://127.0.0.1:8095/ "$data" > /tmp/seldelor-cloud/cloud.log 2>&1 &
for i in $(seq 30); do curl -s -o /dev/null http://127.0.0.1:8095/ && exit 0; sleep 0.5; done
echo "cloud stand-in did not start; see /tmp/seldelor-cloud/cloud.log" >&2; exit 1
