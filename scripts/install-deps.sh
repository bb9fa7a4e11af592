#!/usr/bin/env bash
# Installs every Debian package the build, the tests, the stand-ins and the start need.
set -e
packages="mono-complete libmono-sqlite4.0-cil sqlite3 gcc libc6-dev xvfb xauth cups printer-driver-cups-pdf"
missing=$(dpkg-query -W -f='${Package} ${Status}\n' $packages 2>/dev/null | grep -c "install ok installed" || true)
if [ "$missing" -ne "$(echo $packages | wc -w)" ]; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -q
  apt-get install -y -q --no-install-recommends $packages
fi
