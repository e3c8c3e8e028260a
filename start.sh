#!/bin/bash
# Starts the program under Mono with what it needs from stubs/: builds everything, starts the
# stand-in SOAP server on 127.0.0.1 and points the program's service addresses at it.
set -e
cd "$(dirname "$0")"
dotnet build TorbeRo.sln -v q -nologo
PORT=${TORBERO_PORT:-8087}
DATA=${TORBERO_STUB_DATA:-${XDG_DATA_HOME:-$HOME/.local/share}/TorbeRo Box stand-in}
mkdir -p "$DATA" && cp -n stubs/SoapServer/data/* "$DATA"/
mono stubs/SoapServer/bin/Debug/net48/SoapServer.exe "$PORT" "$DATA" &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
export TORBERO_SERVICES_URL=http://127.0.0.1:$PORT MONO_IOMAP=all
mono 002_TorbeRo/bin/Debug/net48/TorbeRo.Box.TrayApp.exe "$@"
