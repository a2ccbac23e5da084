#!/usr/bin/env bash
# Starts the local RabbitMQ broker with its management plugin (port 5672, management API on 15672,
# user guest/guest on localhost) and waits until it answers.
set -eu
rabbitmq-plugins enable --offline rabbitmq_management >/dev/null
if ! rabbitmqctl -q status >/dev/null 2>&1; then
  rabbitmq-server -detached
fi
rabbitmqctl -q await_startup >/dev/null 2>&1 || true
for i in $(seq 1 60); do
  curl -sf -u guest:guest http://localhost:15672/api/overview >/dev/null && exit 0
  sleep 1
done
echo "broker management API did not answer" >&2; exit 1
