#!/usr/bin/env bash
# Starts IR Configurator under Mono: builds when needed, sets up the machine (scripts/setup.sh),
# and passes its arguments on (-q, -i, -l<id>, -s<id>); the exit code is the program's.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
out="$root/src/bin/Release/net48"
if [ ! -f "$out/IRConfigurator.exe" ] || [ -n "$(find "$root/src" "$root/stubs" -newer "$out/IRConfigurator.exe" -type f -not -path '*/bin/*' -not -path '*/obj/*' | head -n 1)" ]; then
  dotnet build "$root/src/IRConfigurator.csproj" -c Release -nologo -v quiet
fi
"$root/scripts/setup.sh"
cd "$out"
export MONO_IOMAP=all
if [ -z "$DISPLAY" ]; then
  exec xvfb-run -a mono IRConfigurator.exe "$@"
fi
exec mono IRConfigurator.exe "$@"
