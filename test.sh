#!/bin/bash
# Builds everything (the pty shim and the solution) and runs all tests under Mono.
set -eo pipefail
cd "$(dirname "$0")"
gcc -shared -fPIC -o stubs/ptyshim/libptyshim.so stubs/ptyshim/ptyshim.c -ldl
dotnet build VELDANIA.slnx -v q -nologo
export LD_PRELOAD="$PWD/stubs/ptyshim/libptyshim.so"
set +e
xvfb-run -a mono ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe \
    Tests/bin/Debug/net48/VELDANIA.Tests.dll -parallel none | tee /tmp/veldania-tests.log
rc=${PIPESTATUS[0]}
# One closing line in the plain form: "N passed, N failed".
grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' /tmp/veldania-tests.log | tail -1 |
    awk -F'[:,] *' '{ printf "%d passed, %d failed, %d skipped\n", $2 - $4 - $6 - $8, $4 + $6, $8 }'
exit $rc
