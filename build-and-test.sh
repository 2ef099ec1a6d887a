#!/usr/bin/env bash
# Builds every part and runs the tests under Mono (a window may open: run under xvfb-run -a where there is no display).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Marketing.sln -c Release -nologo -clp:ErrorsOnly
export MONO_IOMAP=all
log=$(mktemp)
set +e
mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Release/Marketing.Tests.dll -noshadow "$@" | tee "$log"
rc=${PIPESTATUS[0]}
set -e
# The runner's summary as a plain closing line: N passed, N failed.
sed -nE 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/\1 \2 \3 \4/p' "$log" |
  awk '{ print $1-$2-$3-$4 " passed, " $2+$3 " failed, " $4 " skipped" }'
rm -f "$log"
exit $rc
