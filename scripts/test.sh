#!/bin/bash
# Builds the library, the kernel32 stand-in, the tests and the example, starts the local
# servers and runs the tests under Mono inside Xvfb. Prints "N passed, N failed" last.
set -e
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
bash scripts/start-servers.sh
dotnet build tests/DatabaseLibrary.Tests/DatabaseLibrary.Tests.csproj -c Release -nologo -v q
dotnet build example/Example.csproj -c Release -nologo -v q
OUT=tests/DatabaseLibrary.Tests/bin/Release/net48
RUNNER=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
LOG=$(mktemp)
set +e
xvfb-run -a mono "$RUNNER" "$OUT/DatabaseLibrary.Tests.dll" -noshadow -parallel none "$@" | tee "$LOG"
rc=${PIPESTATUS[0]}
set -e
line=$(grep -E "Total: [0-9]+, Errors: [0-9]+, Failed: [0-9]+, Skipped: [0-9]+" "$LOG" | tail -1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$line")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$line")
failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$line")
skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$line")
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, ${skipped:-0} skipped"
[ -n "$line" ] && [ "$rc" = 0 ]
