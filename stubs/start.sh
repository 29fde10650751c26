#!/usr/bin/env bash
# Starts the portal backend stand-in, waits until it answers, runs the phone stand-in with the app pointed
# at it (arguments go to the phone), and stops the server when the phone ends.
set -euo pipefail
cd "$(dirname "$0")/.."
URL="${PORTAL_URL:-http://127.0.0.1:5080}"

dotnet build stubs/Server -nologo -v q
dotnet stubs/Server/bin/Debug/net10.0/Server.dll --urls "$URL" &
SERVER=$!
trap 'kill "$SERVER" 2>/dev/null || true; wait "$SERVER" 2>/dev/null || true' EXIT

for _ in $(seq 1 100); do
  curl -sf "$URL/rest/status" >/dev/null && break
  kill -0 "$SERVER" 2>/dev/null || { echo "start.sh: the server stopped" >&2; exit 1; }
  sleep 0.2
done
curl -sf "$URL/rest/status" >/dev/null || { echo "start.sh: no answer from $URL" >&2; exit 1; }

export WELNOLIN_REST_WEBADDRESS="$URL" WELNOLIN_FILEREST_WEBADDRESS="$URL" WELNOLIN_LK_WEBADDRESS="$URL"
dotnet run --project stubs/Device -- "$@"
