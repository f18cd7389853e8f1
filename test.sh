#!/bin/sh
set -e
gcc -shared -fPIC -o stubs/modem-lines.so stubs/modem-lines.c -ldl
dotnet build tests
LD_PRELOAD=$PWD/stubs/modem-lines.so xvfb-run -a mono \
  ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe tests/bin/Debug/net48/tests.dll
