#!/usr/bin/env bash
# Installs what the builds, tests and runs need on a fresh Debian machine (as root), and the kiosk's folders.
set -e
pkgs="mono-complete mono-fastcgi-server4 nginx-light rabbitmq-server curl"
if ! dpkg -s $pkgs >/dev/null 2>&1; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $pkgs >/dev/null
fi
# The database stand-in's file (connection string ABBYContext) lives here.
mkdir -p /var/lib/seldelor
