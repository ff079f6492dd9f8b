#!/usr/bin/env bash
# Starts Azurite, the Azure Blob Storage emulator (npm azurite 3.35.0, installed by host/setup.sh), on
# http://127.0.0.1:10000/devstoreaccount1, the storage of the connection string "UseDevelopmentStorage=true".
# Data: /tmp/azurite; log: /tmp/azurite/azurite.log.
set -e
mkdir -p /tmp/azurite
azurite-blob --blobHost 127.0.0.1 --blobPort 10000 --location /tmp/azurite --skipApiVersionCheck > /tmp/azurite/azurite.log 2>&1 &
for i in $(seq 30); do curl -s -o /dev/null http://127.0.0.1:10000/ && exit 0; sleep 0.5; done
echo "Azurite did not start; see /tmp/azurite/azurite.log" >&2; exit 1
