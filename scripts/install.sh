#!/usr/bin/env bash
# Installs the Debian packages that the build, the site and the tests need (as root).
set -euo pipefail
packages="mono-complete mono-fastcgi-server4 nginx postgresql fonts-dejavu-core"
if ! dpkg -s $packages >/dev/null 2>&1; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update
  apt-get install -y $packages
fi
