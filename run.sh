#!/usr/bin/env bash
# ./run.sh test  - builds everything, starts the SQL Server stand-in on an empty database, runs the tests.
# ./run.sh start - builds, starts the SQL Server stand-in on data/hr.db and the program (clocks in data/clocks).
set -eu
cd "$(dirname "$0")"
root=$PWD
dotnet build stubs/SqlServerStandIn -c Release -nologo -v q
dotnet build tests/BioMetrixCore.Tests -c Release -nologo -v q
mkdir -p data/clocks
if [ "${1:-}" = test ]; then db=$(mktemp -u /tmp/hr-XXXXXX.db); else db=$root/data/hr.db; fi
dotnet stubs/SqlServerStandIn/bin/Release/net10.0/SqlServerStandIn.dll "$db" 1433 &
server=$!
trap 'kill $server' EXIT
until (echo > /dev/tcp/127.0.0.1/1433) 2> /dev/null; do kill -0 $server; sleep 0.2; done
x=""
if [ -z "${DISPLAY:-}" ]; then x="xvfb-run -a"; fi
if [ "${1:-}" = test ]; then
  $x mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
    tests/BioMetrixCore.Tests/bin/Release/net48/BioMetrixCore.Tests.dll -parallel none
else
  export ZKEM_CLOCK_DIR=${ZKEM_CLOCK_DIR:-$root/data/clocks}
  cd data && $x mono ../src/bin/Release/net48/BioMetrixCore.exe
fi
