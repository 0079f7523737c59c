#!/usr/bin/env bash
# Builds IsMSIExecuteMutexSet and the Windows Installer stand-in, then runs the program's jobs
# under Mono. Needs a display: xvfb-run -a bash tests/run.sh
set -u
cd "$(dirname "$0")/.."
src=src/LORVARA_Install_Webless_6.0/Source/Utilities/IsMSIExecuteMutexSet/IsMSIExecuteMutexSet
dotnet build --nologo -v q "$src" && dotnet build --nologo -v q stubs/ForeignMsi || exit 1
exe=$src/bin/Debug/net48/IsMSIExecuteMutexSet.exe
key=LocalMachine/software/sage/suitechainer/values.xml
export MONO_TRACE_LISTENER=Console.Out
passed=0 failed=0
check() { if "$1"; then passed=$((passed + 1)); echo "ok: $1"; else failed=$((failed + 1)); echo "FAILED: $1"; fi; }

no_foreign_msi_writes_key() {
  reg=$(mktemp -d)
  MONO_REGISTRY_PATH=$reg timeout 60 mono "$exe" &&
    grep -Pzq 'name="ForeignMSIisRunning"\s+type="string">false<' "$reg/$key"
}

registry_not_writable_still_exits_0() {
  reg=$(mktemp)
  out=$(MONO_REGISTRY_PATH=$reg timeout 60 mono "$exe") && grep -qF "'$reg'" <<<"$out"
}

foreign_msi_shows_form1() {
  reg=$(mktemp -d)
  MONO_REGISTRY_PATH=$reg timeout 60 mono stubs/ForeignMsi/bin/Debug/net48/ForeignMsi.exe "$exe" &
  run=$!
  win=$(timeout 30 xdotool search --sync --name 'Installation in Progress' | head -1)
  [ -n "$win" ] && xdotool windowfocus --sync "$win" key Return
  wait $run && [ -n "$win" ] && [ ! -e "$reg/$key" ]
}

check no_foreign_msi_writes_key
check registry_not_writable_still_exits_0
check foreign_msi_shows_form1
echo "$passed passed, $failed failed"
[ $failed -eq 0 ]
