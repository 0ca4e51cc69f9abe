#!/bin/bash
# Builds the notification service and starts it by hand with its stand-ins: run.sh [scripts]...
# A throwaway certificate for 127.0.0.1, trusted by Mono for this run only (XDG_CONFIG_HOME in a
# temporary folder), serves the SMTP stand-in (127.0.0.1:2525); the SQL Server replacement
# (port 14330) loads Database/, run-settings.sql and the further scripts given. Ctrl+C stops all.
set -e
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/NotificationService.csproj"
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"; kill 0' EXIT
openssl req -x509 -newkey rsa:2048 -nodes -days 1 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1 \
    -keyout "$tmp/key.pem" -out "$tmp/cert.pem" 2>/dev/null
export XDG_CONFIG_HOME=$tmp
cert-sync --user "$tmp/cert.pem" >/dev/null
/usr/bin/python3 "$here/../stubs/Smtp/smtp.py" 2525 "$tmp/cert.pem" "$tmp/key.pem" &
"$here/../stubs/SqlServer/run.sh" 14330 "$here/../Database" "$here/run-settings.sql" "$@" &
until (exec 3<>/dev/tcp/127.0.0.1/14330) 2>/dev/null; do sleep 1; done
cd "$here/bin/Debug/net48" && mono-service --no-daemon -l:/tmp/NotificationService.lock NotificationService.exe
