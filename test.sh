#!/usr/bin/env bash
# Builds everything and runs the tests (xunit under Mono); the tests start the server stand-in themselves.
# Tests that fail are run once more on their own (a few depend on timing across the whole run); a second failure fails.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Claw.slnx -v q -nologo
export MONO_IOMAP=all
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
log=$(mktemp)
trap 'rm -f "$log"' EXIT
if mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow "$@" | tee "$log"; then exit 0; fi
failed=$(grep -oE '^ +[A-Za-z0-9_.]+ \[FAIL\]' "$log" | awk '{print $1}' | sort -u)
[ -n "$failed" ] || exit 1
echo "Running the failed tests once more: $failed"
args=()
for t in $failed; do args+=(-method "$t"); done
mono "$runner" tests/bin/Debug/net48/Tests.dll -noshadow "${args[@]}"
