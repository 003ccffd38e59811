#!/usr/bin/env bash
# Builds every part into bin/ (the criteria plug-ins into bin/Plugins/).
# "./build.sh test" then runs the tests under Mono and Xvfb and ends with "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Belrovel.sln -nologo -v quiet
[ "${1:-}" = test ] || exit 0

packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
runner="$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
export MONO_IOMAP=all
# The add-in keeps its data under the application-data folder; the tests get a fresh one.
export XDG_CONFIG_HOME="$(mktemp -d)"
log=$(mktemp)
status=0
xvfb-run -a mono "$runner" bin/Tests.dll -noshadow 2>&1 | tee "$log" || status=$?
summary=$(grep -E "Total: [0-9]+" "$log" | tail -1)
[ -n "$summary" ] || { echo "0 passed, 1 failed"; exit 1; }
count() { echo "$summary" | sed -E "s/.*$1: ([0-9]+).*/\\1/"; }
total=$(count Total)
failed=$(( $(count Errors) + $(count Failed) ))
echo "$((total - failed)) passed, $failed failed"
[ "$status" -eq 0 ] && [ "$failed" -eq 0 ]
