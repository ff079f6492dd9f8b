#!/usr/bin/env bash
# Starts the message broker (host/rabbitmq.sh) and creates every queue on it (host/create-queues.cs).
set -e
cd "$(dirname "$0")/.."
bash host/rabbitmq.sh
csharp -r:RabbitMQ.Client -r:018_SELDELORZALVELIXMessageQueuing/bin/Debug/net48/SELDELOR.ZALVELIX.MessageQueuing.dll host/create-queues.cs
