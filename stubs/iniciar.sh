#!/usr/bin/env bash
# Starts the app here: the stand-in league server (stubs/LeagueServer) in the background, then the
# stand-in host (stubs/Host) in this terminal, pointed at it. The server's request log goes to
# league-server.log. PORT, CYVALIA_SETTINGS and LIGA_DATOS may be set from outside.
set -euo pipefail
cd "$(dirname "$0")/.."
PORT=${PORT:-5080}
export CYVALIA_SETTINGS=${CYVALIA_SETTINGS:-$HOME/.cyvalia/settings.json}
LIGA_DATOS=${LIGA_DATOS:-$PWD/stubs/LeagueServer/liga.json}

dotnet build stubs/Host/Host.csproj -nologo -v q >/dev/null
dotnet build stubs/LeagueServer/LeagueServer.csproj -nologo -v q >/dev/null

dotnet stubs/LeagueServer/bin/Debug/net10.0/LeagueServer.dll --urls "http://127.0.0.1:$PORT" --datos "$LIGA_DATOS" > league-server.log 2>&1 &
servidor=$!
trap 'kill $servidor 2>/dev/null' EXIT
for _ in $(seq 50); do
  grep -q "listening" league-server.log 2>/dev/null && break
  sleep 0.2
done

dotnet stubs/Host/bin/Debug/net10.0/Host.dll --api "http://127.0.0.1:$PORT"
