#!/usr/bin/env bash
# Builds, then starts the stand-ins (the Service Bus broker on 127.0.0.1:5300, Azurite's blob server on
# 127.0.0.1:10000) in the background and the service under mono-service in the foreground, logging to the console.
# The service's database is src/bin/Debug/net48/RfmsData.json. Ctrl+C stops all three.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build -nologo -v q MeasureOrderEntryService.slnx
if [ ! -x .azurite/node_modules/.bin/azurite-blob ]; then
    npm install --prefix .azurite --no-audit --no-fund azurite@3.35.0 >/dev/null
fi
mkdir -p .azurite/data
mono stubs/ServiceBus/bin/Debug/net48/ServiceBus.exe broker --port 5300 > .azurite/broker.log 2>&1 &
.azurite/node_modules/.bin/azurite-blob --blobHost 127.0.0.1 --blobPort 10000 --location .azurite/data --skipApiVersionCheck --loose --disableTelemetry > .azurite/azurite.log 2>&1 &
trap 'kill $(jobs -p) 2>/dev/null' EXIT
cd src/bin/Debug/net48
rm -f service.lock
mono-service --debug -l:service.lock MeasureOrderEntryService.exe
