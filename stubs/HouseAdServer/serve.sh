#!/usr/bin/env bash
# Stand-in for the game's house-ad server (not the real one): serves the files of www/ on 127.0.0.1,
# the house ads as JSON and XML at <address>/true, their blank images, and the EEA check's answer.
cd "$(dirname "$0")/www" && exec python3 -m http.server "${1:-8642}" --bind 127.0.0.1
