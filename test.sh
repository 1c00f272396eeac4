#!/usr/bin/env bash
# Builds everything and runs the tests (xunit under Mono); the tests start the server stand-in themselves.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Claw.slnx -v q -nologo
export MONO_IOMAP=all
mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -noshadow "$@"
