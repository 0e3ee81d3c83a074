#!/usr/bin/env bash
# Builds everything and runs all tests under Mono, on a virtual display for the form's tests.
# Needs setup.sh to have run. Ends with the line "N passed, N failed".
set -e -o pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
if [ -z "$DISPLAY" ]; then
    export DISPLAY=:99
    if [ ! -e /tmp/.X11-unix/X99 ]; then
        Xvfb :99 -screen 0 1280x1024x24 >/dev/null 2>&1 &
        for i in $(seq 1 20); do [ -e /tmp/.X11-unix/X99 ] && break; sleep 0.5; done
    fi
fi
status=0
dotnet test pDocPro.slnx 2>&1 | tee /tmp/pDocPro-tests.log || status=$?
grep -oE '(Passed|Failed): +[0-9]+' /tmp/pDocPro-tests.log \
    | awk '{ n[$1] += $2 } END { printf "%d passed, %d failed\n", n["Passed:"], n["Failed:"] }'
exit $status
