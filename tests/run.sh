#!/usr/bin/env bash
# Runs the xunit tests under Mono (after `dotnet build Ws.sln -c Release`); ends with "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")/.."
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
MONO_IOMAP=all mono "$runner" tests/bin/Release/net48/Tests.dll -noshadow -xml tests/bin/results.xml
rc=$?
python3 - <<'PY'
import xml.etree.ElementTree as E
a = E.parse('tests/bin/results.xml').getroot().find('assembly')
p, f, s = int(a.get('passed')), int(a.get('failed')) + int(a.get('errors', 0)), int(a.get('skipped'))
print('%d passed, %d failed%s' % (p, f, ', %d skipped' % s if s else ''))
PY
exit $rc
