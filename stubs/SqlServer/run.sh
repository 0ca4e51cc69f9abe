#!/bin/sh
# Compiles the SQL Server replacement and starts it: run.sh [PORT] [scripts: file or folder]...
# (defaults: port 14330, the repository's Database/ folder).
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=${TMPDIR:-/tmp}/sqlserver-stub
mkdir -p "$out"
javac -nowarn -cp /usr/share/java/h2.jar -d "$out" "$here"/*.java
port=${1:-14330}
[ $# -gt 0 ] && shift
[ $# -gt 0 ] || set -- "$here/../../Database"
exec java -cp "$out:/usr/share/java/h2.jar" SqlServer "$port" "$@"
