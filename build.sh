#!/usr/bin/env bash
# Installs what the report designer needs from Debian's packages, starts a default PDF printer and,
# where DISPLAY is unset, an Xvfb display; then runs the tests (./build.sh test) or builds and
# starts the program (./build.sh start).
set -euo pipefail
cd "$(dirname "$0")"
pkgs="mono-devel libmono-system-windows-forms4.0-cil libmono-system-design4.0-cil xvfb xauth cups-daemon cups-client printer-driver-cups-pdf"
if (dpkg-query -W -f='${Status}\n' $pkgs 2>&1 || true) | grep -qv '^install ok installed'; then
    apt-get update -qq
    DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $pkgs
fi

# Mono's printing needs a printer: start cupsd and add a PDF printer as the default when there is none.
# A cupsd that is still ending, or one that ends while starting, is started again.
for i in $(seq 150); do
    lpstat -r 2>/dev/null | grep -q 'is running' && break
    pgrep -x cupsd >/dev/null || cupsd
    sleep 0.2
done
if ! lpstat -d 2>/dev/null | grep -q 'destination:'; then
    lpadmin -p PDF -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd
    lpadmin -d PDF
fi

if [ -z "${DISPLAY:-}" ]; then
    n=90; while [ -e "/tmp/.X11-unix/X$n" ] || [ -e "/tmp/.X$n-lock" ]; do n=$((n + 1)); done
    Xvfb ":$n" -screen 0 1280x1024x24 >/dev/null 2>&1 &
    for i in $(seq 50); do [ -e "/tmp/.X11-unix/X$n" ] && break; sleep 0.2; done
    export DISPLAY=":$n"
fi

case "${1:-test}" in
    test)  dotnet test tests/ReportDesignerApp.Tests.csproj ;;
    start) dotnet build src/ReportDesignerApp/ReportDesignerApp.csproj -o bin
           mono bin/ReportDesignerApp.exe ;;
    *)     echo "usage: ./build.sh [test|start]" >&2; exit 2 ;;
esac
