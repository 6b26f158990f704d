#!/bin/sh
# Builds the Windows stand-in: one library (the desktop's one state) and, for each DLL name the
# program imports, a small library that only depends on it, so that copies of them still share
# that state. Usage: build.sh OUTDIR
set -e
here=$(cd "$(dirname "$0")" && pwd); out=${1:-$here/out}
mkdir -p "$out"
if [ ! "$out/libwin32standin.so" -nt "$here/win32.c" ]; then
  gcc -O2 -Wall -fPIC -shared -fvisibility=hidden -o "$out/libwin32standin.so" "$here/win32.c" -lX11 -lpthread
fi
for name in user32 kernel32 gdi32 dwmapi shell32 shcore ole32 combase CoreMessaging; do
  if [ ! "$out/lib$name.so" -nt "$here/build.sh" ]; then
    echo > "$out/empty.c"
    gcc -fPIC -shared -o "$out/lib$name.so" "$out/empty.c" -Wl,--no-as-needed -L"$out" -lwin32standin -Wl,-rpath,'$ORIGIN'
    rm -f "$out/empty.c"
  fi
done
