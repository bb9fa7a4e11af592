#!/usr/bin/env bash
# Sets up what the program needs on this machine: the code libraries where IRLibraryAdaptor looks
# for them (CommonApplicationData is /usr/share under Mono; "Standard" is the ApplicationVariant
# setting), and the printer stand-in, CUPS with the cups-pdf queue (pages land in ~/PDF/).
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
library="/usr/share/Sample Mobility Co/IR Configurator Standard"
mkdir -p "$library"
for name in OmniIRDatabase ProntoIRDatabase; do
  [ -f "$library/$name.sdf" ] || cat "$root/data/schema.sql" "$root/data/$name.sql" | sqlite3 "$library/$name.sdf"
done
if ! pgrep -x cupsd >/dev/null; then
  cupsd
  for i in $(seq 20); do lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.5; done
fi
lpstat -p PDF >/dev/null 2>&1 || lpadmin -p PDF -E -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd
lpoptions -d PDF >/dev/null
