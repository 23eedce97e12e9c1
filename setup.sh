#!/usr/bin/env bash
# Run once as root: installs what the build, tests and example need, starts CUPS and adds two
# CUPS-PDF queues (PDF, the default, and PDF2) that stand in for printers.
set -e
export DEBIAN_FRONTEND=noninteractive
apt-get update -qq
apt-get install -y -qq mono-devel libgdiplus xvfb cups printer-driver-cups-pdf >/dev/null
lpstat -r | grep -q 'is running' || cupsd
for i in $(seq 20); do lpstat -r | grep -q 'is running' && break; sleep 0.5; done
for queue in PDF PDF2; do
    lpadmin -p "$queue" -E -v cups-pdf:/ -m lsb/usr/cups-pdf/CUPS-PDF_opt.ppd 2>/dev/null
done
lpadmin -d PDF
