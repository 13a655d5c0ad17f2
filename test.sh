#!/usr/bin/env bash
# Builds every part and runs the tests: net48 tests under mono (xunit console runner).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Lorrerex.slnx -nologo -v:q -clp:NoSummary
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
mono "$runner" tests/bin/Debug/Lorrerex.Tests.dll -noshadow -xml tests/bin/results.xml -noappdomain
python3 - <<'PY'
import xml.etree.ElementTree as E
a=E.parse('tests/bin/results.xml').getroot().find('assembly')
print(f"{a.get('passed')} passed, {a.get('failed')} failed, {a.get('skipped')} skipped")
PY
