#!/usr/bin/env bash
# Builds the whole solution and runs the tests under Mono.
set -e
cd "$(dirname "$0")"
dotnet build Telbebex.sln
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Debug/net48/Telbebex.Tests.dll
