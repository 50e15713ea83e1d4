#!/usr/bin/env bash
# Starts the stand-ins (download service, drives on a pseudo-terminal) and runs the example host
# against them; extra arguments go to the drive stand-in, e.g. --bluetooth.
set -eu
cd "$(dirname "$0")/.."
dotnet build example -v q -nologo >/dev/null
dotnet build stubs/DownloadService -v q -nologo >/dev/null
gcc -shared -fPIC -o stubs/drive/serialshim.so stubs/drive/serialshim.c -ldl
work=$(mktemp -d)
export MONO_IOMAP=all XDG_DATA_HOME=$work/data XDG_CONFIG_HOME=$work/config

mono stubs/DownloadService/bin/Debug/net48/DownloadService.exe --port 8731 --folder stubs/DownloadService/files --key "$work/service-key.xml" > "$work/service.log" &
service=$!
mkfifo "$work/drive.in"
python3 stubs/drive/drive.py --drive 1:p2 --drive 3:e3 "$@" < "$work/drive.in" > "$work/drive.log" &
drive=$!
exec 3> "$work/drive.in"
trap 'echo quit >&3; kill $service; wait' EXIT
until [ -s "$work/drive.log" ] && [ -s "$work/service-key.xml.pub" ]; do sleep 0.2; done
framing=""
case " $* " in *" --bluetooth "*) framing="--bluetooth";; esac

LD_PRELOAD=$PWD/stubs/drive/serialshim.so xvfb-run -a mono example/bin/Debug/net48/Example.exe \
    --service http://127.0.0.1:8731/DownloadService.asmx --key "$work/service-key.xml.pub" \
    --port "$(head -n 1 "$work/drive.log")" --max-address 3 $framing
