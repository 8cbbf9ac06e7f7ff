#!/usr/bin/env bash
# Builds NORDEVIK, starts it on a fresh database (start.sh) and runs the tests against it.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build NORDEVIK.csproj
FRESH=1 ./start.sh
status=0
dotnet test tests/NORDEVIK.Tests/NORDEVIK.Tests.csproj "$@" || status=$?
./stop.sh
exit $status
