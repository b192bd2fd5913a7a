#!/usr/bin/env bash
# Stops what scripts/start.sh started.
run=$(cd "$(dirname "$0")/.." && pwd)/.run
for f in fastcgi nginx mysqld; do
  [ -f "$run/$f.pid" ] && kill "$(cat "$run/$f.pid")" 2>/dev/null
  rm -f "$run/$f.pid"
done
exit 0
