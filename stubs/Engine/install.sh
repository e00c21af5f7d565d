#!/bin/sh
# Builds the engine stand-in (Program.cs: stands in for sing-box and xray) and places it where the
# core looks for its engines: <base>/bin/vpn, <base> being the folder the core runs in (its current
# directory on Linux). The program is published there once and its launcher copied under every name
# the core starts on Linux: vpn-service(-x64), tun-service(-x64) and xray.
# Usage: stubs/Engine/install.sh [base-folder]   (default: the current directory)
set -e
base="${1:-$PWD}"
here="$(cd "$(dirname "$0")" && pwd)"
out="$base/bin/vpn"
mkdir -p "$out"
dotnet publish "$here/Engine.csproj" -c Release -o "$out" --nologo -v q
for name in vpn-service vpn-service-x64 tun-service tun-service-x64 xray; do
    rm -f "$out/$name"  # a copy still running stays as it is
    cp "$out/Engine" "$out/$name"
done
echo "engine stand-in placed in $out"
