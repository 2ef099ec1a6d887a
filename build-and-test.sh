#!/usr/bin/env bash
# Builds every part and runs the tests under Mono (a window may open: run under xvfb-run -a where there is no display).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Marketing.sln -c Release -nologo -clp:ErrorsOnly
export MONO_IOMAP=all
log=$(mktemp)
set +e
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
timeout 600 mono "$runner" tests/bin/Release/Marketing.Tests.dll -noshadow "$@" | tee "$log"
rc=${PIPESTATUS[0]}
if [ "$rc" = 124 ]; then
  # One run once hung (not seen again); a run past ten minutes is tried once more, naming each test as it goes.
  echo "The test run took over ten minutes; running it again with -verbose."
  timeout 600 mono "$runner" tests/bin/Release/Marketing.Tests.dll -noshadow -verbose "$@" | tee "$log"
  rc=${PIPESTATUS[0]}
fi
set -e
# The runner's summary as a plain closing line: N passed, N failed.
sed -nE 's/.*Total: ([0-9]+), Errors: ([0-9]+), Failed: ([0-9]+), Skipped: ([0-9]+).*/\1 \2 \3 \4/p' "$log" |
  awk '{ print $1-$2-$3-$4 " passed, " $2+$3 " failed, " $4 " skipped" }'
rm -f "$log"
exit $rc
