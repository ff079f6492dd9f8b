#!/usr/bin/env bash
# Starts a RabbitMQ broker on loopback in a scratch folder (the MSMQ stand-in: CustomMessageQueue, part 018, talks to
# it through the RabbitMQ.Client package). The server script runs as the rabbitmq user, so its folders must be writable by it.
set -e
base=${1:-/tmp/rabbitmq}
mkdir -p "$base/mnesia" "$base/log" && echo "[]." > "$base/plugins" && chmod -R 777 "$base"
export RABBITMQ_MNESIA_BASE=$base/mnesia RABBITMQ_LOG_BASE=$base/log RABBITMQ_NODENAME=rabbit@localhost \
       RABBITMQ_NODE_IP_ADDRESS=127.0.0.1 RABBITMQ_FEATURE_FLAGS_FILE=$base/ff RABBITMQ_ENABLED_PLUGINS_FILE=$base/plugins HOME=$base
rabbitmq-server > "$base/out.log" 2>&1 &
for i in $(seq 60); do rabbitmqctl -n rabbit@localhost status >/dev/null 2>&1 && exit 0; sleep 1; done
echo "broker did not start; see $base/out.log" >&2; exit 1
