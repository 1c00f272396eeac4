#!/usr/bin/env bash
# Starts the server stand-in and the game against it. Type: show | click NAME | type NAME TEXT | drag NAME DX DY | wait SECONDS | quit.
# The server stand-in's log goes to stderr, each line marked [server]; GAME_SERVER_PORT sets its port (8443).
set -euo pipefail
cd "$(dirname "$0")"
[ -f host/bin/Debug/net48/ClawHost.exe ] && [ -f stubs/GameServer/bin/Debug/net10.0/GameServer.dll ] || dotnet build Claw.slnx -v q -nologo >&2
port=${GAME_SERVER_PORT:-8443}
OPENSSL_CONF=$PWD/stubs/GameServer/openssl.cnf dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port "$port" \
  > >(sed -u 's/^/[server] /' >&2) 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 100); do (exec 3<>/dev/tcp/127.0.0.1/"$port") 2>/dev/null && break; sleep 0.2; done
export MONO_IOMAP=all UNITY_RESOURCES=$PWD/Resources
mono host/bin/Debug/net48/ClawHost.exe --server "127.0.0.1:$port"
