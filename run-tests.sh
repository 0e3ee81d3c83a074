#!/usr/bin/env bash
# Builds everything and runs all tests under Mono, on a virtual display for the form's tests.
# Needs setup.sh to have run. Ends with the line "N passed, N failed".
set -e -o pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
if [ -z "$DISPLAY" ]; then
    exec xvfb-run -a -s "-screen 0 1280x1024x24" bash "$0" "$@"
fi
status=0
dotnet test pDocPro.slnx 2>&1 | tee /tmp/pDocPro-tests.log || status=$?
grep -oE '(Passed|Failed): +[0-9]+' /tmp/pDocPro-tests.log \
    | awk '{ n[$1] += $2 } END { printf "%d passed, %d failed\n", n["Passed:"], n["Failed:"] }'
exit $status
