#!/usr/bin/env bash
# Builds every part and runs the tests under Mono (a window may open: run under xvfb-run -a where there is no display).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Marketing.sln -c Release -nologo -clp:ErrorsOnly
export MONO_IOMAP=all
mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Release/Marketing.Tests.dll -noshadow "$@"
