#!/usr/bin/env bash
# Builds every part in the solution and runs all tests under Mono; ends with "N passed, N failed".
set -o pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
export DRATARA_TEST_DB=${DRATARA_TEST_DB:-"Server=127.0.0.1;Database=dratara_test;Uid=dratara;Pwd=dratara"}
dotnet build DrataRa.slnx -v q -nologo -clp:ErrorsOnly || exit 1
# The tests of a logged-on user's jobs run on a copy of the site behind the licence check.
../shared/try/behind-site.sh >/dev/null || exit 1
export DRATARA_TEST_BEHIND_URL=${DRATARA_TEST_BEHIND_URL:-http://127.0.0.1:8081/}
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
out=$(mktemp)
mono "$runner" tests/bin/Tests.dll -noshadow -parallel none "$@" 2>&1 | tee "$out"
rc=${PIPESTATUS[0]}
total=$(grep -oE 'Total: [0-9]+' "$out" | tail -1 | grep -oE '[0-9]+')
failed=$(grep -oE 'Failed: [0-9]+' "$out" | tail -1 | grep -oE '[0-9]+')
skipped=$(grep -oE 'Skipped: [0-9]+' "$out" | tail -1 | grep -oE '[0-9]+')
errors=$(grep -oE 'Errors: [0-9]+' "$out" | tail -1 | grep -oE '[0-9]+')
rm -f "$out"
echo "$(( ${total:-0} - ${failed:-0} - ${skipped:-0} )) passed, $(( ${failed:-0} + ${errors:-0} )) failed"
[ "$rc" = 0 ] && [ -n "$total" ]
