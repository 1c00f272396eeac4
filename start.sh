#!/usr/bin/env bash
# Starts the server stand-in and the game against it. Type: show | click NAME | type NAME TEXT | drag NAME DX DY | wait SECONDS | quit.
# The server stand-in's log goes to stderr, each line marked [server]; GAME_SERVER_PORT sets its port (8443).
# A server stand-in already listening on that port is used as it is; `./start.sh server` starts the server stand-in alone.
set -euo pipefail
cd "$(dirname "$0")"
[ -f host/bin/Debug/net48/ClawHost.exe ] && [ -f stubs/GameServer/bin/Debug/net10.0/GameServer.dll ] || dotnet build Claw.slnx -v q -nologo >&2
port=${GAME_SERVER_PORT:-8443}
serve() { OPENSSL_CONF=$PWD/stubs/GameServer/openssl.cnf exec dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll --port "$port"; }
listening() { (exec 3<>/dev/tcp/127.0.0.1/"$port") 2>/dev/null; }
if [ "${1:-}" = server ]; then serve; fi
if ! listening; then
  serve > >(sed -u 's/^/[server] /' >&2) 2>&1 < /dev/null &
  server=$!
  trap 'kill $server 2>/dev/null' EXIT
  for _ in $(seq 150); do listening && break; sleep 0.2; done
fi
export MONO_IOMAP=all UNITY_RESOURCES=$PWD/Resources UNITY_HOST_MAP=${UNITY_HOST_MAP:-api.weixin.qq.com=127.0.0.1:$port}
mono host/bin/Debug/net48/ClawHost.exe --server "127.0.0.1:$port"
