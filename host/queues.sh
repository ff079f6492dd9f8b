#!/usr/bin/env bash
# Starts the message broker (host/rabbitmq.sh) and creates every queue on it (host/create-queues.cs).
set -e
cd "$(dirname "$0")/.."
bash host/rabbitmq.sh
bin=SELDELOR.ZALVELIX.MessageQueuing/bin/Debug/net48
csharp -r:$bin/RabbitMQ.Client.dll -r:$bin/SELDELOR.ZALVELIX.MessageQueuing.dll host/create-queues.cs
