#!/usr/bin/env bash
# Uploads a folder to Azurite (host/upload-blobs.cs): bash host/blobs.sh <folder>, one subfolder per container.
set -e
cd "$(dirname "$0")/.."
bin=SELDELOR.ZALVELIX.Sync/bin/Debug/net48
BLOBS=$(realpath "$1") csharp -r:$bin/System.Memory.dll -r:$bin/System.Memory.Data.dll -r:$bin/Azure.Core.dll -r:$bin/Azure.Storage.Common.dll -r:$bin/Azure.Storage.Blobs.dll host/upload-blobs.cs
