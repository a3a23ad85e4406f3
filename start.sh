#!/usr/bin/env bash
# Starts the stand-in game server and the player from the repository root, and reads commands from the keyboard:
# a line starting with "server " goes to the game server's console (its operator commands), any other to the player.
# Arguments go to the player (e.g. --scene editor). The server's log goes to server.log.
set -u
cd "$(dirname "$0")"
export MONO_IOMAP=all
dir=$(mktemp -d); mkfifo "$dir/server" "$dir/player"
mono stubs/GameServer/bin/Debug/GameServer.exe < "$dir/server" > server.log 2>&1 & server=$!
exec 7>"$dir/server"
sleep 2
mono player/bin/Debug/Player.exe "$@" < "$dir/player" & player=$!
exec 8>"$dir/player"
while kill -0 $player 2>/dev/null && IFS= read -r line; do
  case "$line" in
    "server "*) echo "${line#server }" >&7 ;;
    *) echo "$line" >&8 ;;
  esac
done
echo quit >&8 2>/dev/null; exec 8>&-; wait $player
echo quit >&7; exec 7>&-; wait $server; rm -rf "$dir"
