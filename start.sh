#!/usr/bin/env bash
# Starts the stand-in identity API (http://localhost:5100), the identity web site
# (http://localhost:5000) and the library's example client app (http://localhost:5200); Ctrl+C
# stops them all.
set -e
cd "$(dirname "$0")"
[ -d node_modules/material-symbols ] || npm ci
npm run css
dotnet build BraneTec.slnx
trap 'kill 0' EXIT
dotnet run --no-build --project stubs/IdentityApi &
dotnet run --no-build --project 001_BraneTecIdentityServerWeb/src &
dotnet run --no-build --project 002_BraneTecSharedWebCommon/example &
wait
