#!/usr/bin/env bash
# Builds the whole solution and runs the tests under Mono.
set -e
cd "$(dirname "$0")"
mkdir -p stubs/LockSDK/bin
gcc -shared -fPIC -Wall -o stubs/LockSDK/bin/libLockSDK.so stubs/LockSDK/LockSDK.c
dotnet build Telbebex.sln
mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" tests/bin/Debug/net48/Telbebex.Tests.dll -noshadow -appdomains denied
