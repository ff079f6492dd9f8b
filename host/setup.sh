#!/usr/bin/env bash
# Installs what the builds, tests and runs need on a fresh Debian machine (as root), and the kiosk's folders.
set -e
pkgs="mono-complete mono-fastcgi-server4 nginx-light rabbitmq-server curl sqlite3 xvfb xauth"
if ! dpkg -s $pkgs >/dev/null 2>&1; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $pkgs >/dev/null
fi
# Azure Blob Storage stand-in (3.37 needs Node 22).
command -v azurite-blob >/dev/null || npm install -g --silent azurite@3.35.0
# The database stand-in's file (connection string ABBYContext) lives here.
mkdir -p /var/lib/seldelor
