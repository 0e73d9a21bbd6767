#!/usr/bin/env bash
# The start: runs the scoreboard stand-in on this machine, then the game with HTTP_PROXY pointing
# the game's login, score and leaderboard calls at it. Commands are read from standard input.
set -e
cd "$(dirname "$0")/.."
port=${SCORE_PORT:-5080}
dotnet build -v q -nologo stubs/ScoreServer/ScoreServer.csproj >/dev/null
dotnet build -v q -nologo example/Example.csproj >/dev/null
dotnet stubs/ScoreServer/bin/Debug/net10.0/ScoreServer.dll --urls "http://127.0.0.1:$port" >/dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
HTTP_PROXY="http://127.0.0.1:$port" dotnet example/bin/Debug/net10.0/Example.dll
