#!/usr/bin/env python3
"""Lists every function that a DllImport under src/ or stubs/ names and the stand-in library does not
export (Mono would raise EntryPointNotFoundException for it). Usage: check.py [LIBRARY] (after build.sh)."""
import os, re, subprocess, sys
here = os.path.dirname(os.path.abspath(__file__))
lib = sys.argv[1] if len(sys.argv) > 1 else os.path.join(here, "out", "libwin32standin.so")
exported = set(l.split()[-1] for l in subprocess.run(["nm", "-D", "--defined-only", lib], capture_output=True, text=True).stdout.splitlines())
missing = set()
top = os.path.join(here, "..", "..")
for root, dirs, files in (w for d in ("src", "stubs") for w in os.walk(os.path.join(top, d))):
    dirs[:] = [d for d in dirs if d not in ("bin", "obj")]
    for f in files:
        if not f.endswith(".cs"): continue
        text = open(os.path.join(root, f), encoding="utf-8", errors="replace").read()
        for m in re.finditer(r"DllImport\(([^)]*)\)\][^;]*?\bextern\b[^(;]*?(\w+)\s*\(", text):
            args, name = m.group(1), m.group(2)
            ep = re.search(r'EntryPoint\s*=\s*"(\w+)"', args)
            name = ep.group(1) if ep else name
            if name in exported or ("Unicode" in args and name + "W" in exported): continue
            missing.add(f"{name} ({os.path.relpath(os.path.join(root, f), top)})")
print("\n".join(sorted(missing)) if missing else "every imported function is exported")
sys.exit(1 if missing else 0)
