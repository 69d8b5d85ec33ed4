#!/bin/sh
# Start: the game server stand-in on a free port of 127.0.0.1, then the player (the game) pointed at it.
#   ./run.sh [script ...]
# Each script is one start of the app (commands one a line: click, call, type, frames, screen, quit), all against the same
# server and the same device data, so a later script plays a returning player. Without a script the player reads standard input.
# WS_DATA names the device data folder (default: a new one for this run); the server's log is server.log in it.
set -e
cd "$(dirname "$0")"
BIN=bin/Release/net48
[ -f stubs/WsServer/$BIN/WsServer.exe ] || dotnet build -c Release stubs/WsServer/WsServer.csproj -v q -clp:ErrorsOnly
[ -f stubs/UnityPlayer/$BIN/UnityPlayer.exe ] || dotnet build -c Release stubs/UnityPlayer/UnityPlayer.csproj -v q -clp:ErrorsOnly
export WS_DATA="${WS_DATA:-$(mktemp -d)}"
LOG="$WS_DATA/server.log"
mono stubs/WsServer/$BIN/WsServer.exe 0 > "$LOG" 2>&1 &
SERVER=$!
trap 'kill $SERVER 2>/dev/null' EXIT
while ! grep -qs listening "$LOG"; do
	kill -0 $SERVER 2>/dev/null || { cat "$LOG"; exit 1; }
	sleep 0.2
done
export WS_WEBAPI_URL="$(sed -n 's/.*listening on \(http[^ ]*\).*/\1/p' "$LOG")api"
if [ $# -eq 0 ]; then
	mono stubs/UnityPlayer/$BIN/UnityPlayer.exe
else
	for script in "$@"; do
		# the title's quit question ends the game's own process (killed: status 137); the next script still starts
		mono stubs/UnityPlayer/$BIN/UnityPlayer.exe "$script" || [ $? -eq 137 ]
	done
fi
