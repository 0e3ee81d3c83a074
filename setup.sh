#!/usr/bin/env bash
# Installs from Debian what building, running and testing need, the CUPS printer the originator
# prints to, and the data the originator reads. Running it again changes nothing.
set -e

packages="mono-complete xvfb xauth cups printer-driver-cups-pdf"
if ! dpkg -s $packages >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi

# Printing: cupsd with the cups-pdf printer ("PDF", jobs land in ~/PDF) as the default.
# lpstat -r exits 0 either way: read what it says.
if ! LC_ALL=C lpstat -r 2>/dev/null | grep -q "is running"; then
    cupsd
    for i in $(seq 1 20); do LC_ALL=C lpstat -r 2>/dev/null | grep -q "is running" && break; sleep 0.5; done
fi
if ! lpstat -p PDF >/dev/null 2>&1; then
    lpadmin -p PDF -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd -E
    lpadmin -d PDF
fi

# The originator's data, where it reads it: CommonApplicationData is /usr/share under Mono.
data="/usr/share/pDoc Pro SDK Server"
mkdir -p "$data"
cp -rn "$(dirname "$0")/pDocProOriginatorDemo2/data/." "$data/"
