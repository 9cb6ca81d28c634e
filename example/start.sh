#!/usr/bin/env bash
# Starts the game service stand-in on 127.0.0.1:8080 (figures stored in example/heroes/), then the
# example host with the config file given (example/config.xml by default), reading commands from
# standard input. The service stops when the host quits.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build FigureBuilder.sln --nologo -v q > /dev/null
dotnet stubs/HeroService/bin/Debug/net10.0/HeroService.dll 8080 example/heroes > /dev/null &
service=$!
trap 'kill $service' EXIT
for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/8080) 2> /dev/null && break; sleep 0.1; done
dotnet example/bin/Debug/net10.0/Host.dll "${1:-example/config.xml}"
