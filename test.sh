#!/usr/bin/env bash
# Builds TRPPC and its tests, then runs the tests under Mono on a portrait Xvfb screen.
set -eu
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj
packages=$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')
xvfb-run -a -s "-screen 0 480x640x24" mono "$packages/xunit.runner.console/2.9.3/tools/net452/xunit.console.exe" tests/bin/Debug/net48/Tests.dll -parallel none -noappdomain
