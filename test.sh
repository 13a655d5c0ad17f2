#!/usr/bin/env bash
# Builds every part and runs the tests: net48 tests under mono (xunit console runner), the net10.0 IRAS tests
# with dotnet test. Ends with the line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
dotnet build Lorrerex.slnx -nologo -v:q -clp:NoSummary || exit 1
export MONO_IOMAP=all DOTNET_USE_POLLING_FILE_WATCHER=true
# HttpContext.Current is kept on the thread (mono's CallContext): the test classes run one at a time, so a
# test's request never moves to another thread between the class's constructor and the test.
mono "$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" \
  tests/bin/Debug/Lorrerex.Tests.dll -noshadow -noappdomain -parallel none -xml tests/bin/results.xml
dotnet test tests/Iras.Tests --no-build -nologo -v:q --logger "trx;LogFileName=iras.trx" --results-directory tests/bin
python3 - <<'PY'
import sys, xml.etree.ElementTree as E
a = E.parse('tests/bin/results.xml').getroot().find('assembly')
passed, failed = int(a.get('passed')), int(a.get('failed')) + int(a.get('errors') or 0)
c = E.parse('tests/bin/iras.trx').getroot().find('.//{*}ResultSummary/{*}Counters')
passed += int(c.get('passed')); failed += int(c.get('failed')) + int(c.get('error'))
print(f"{passed} passed, {failed} failed")
sys.exit(1 if failed else 0)
PY
