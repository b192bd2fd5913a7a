#!/usr/bin/env bash
# Builds, starts MariaDB and the site, runs the tests against them, and stops what it started.
set -euo pipefail
root=$(cd "$(dirname "$0")/.." && pwd)
trap 'bash "$root/scripts/stop.sh"' EXIT
bash "$root/scripts/start.sh"
dotnet test "$root/tests" -nologo
