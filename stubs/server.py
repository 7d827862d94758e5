#!/usr/bin/env python3
"""Stand-in for the product's web server: serves one web root on 127.0.0.1.

The root holds the application's pages (stubs/www) and, laid out from the build output, the
update files under Common/FileDownload/ in the forms the launcher reads:
  UpdateNewCheck.xml   "exeDate/fileDate", dates as the launcher's GetLocalDate writes them
  UpdateNewList.xml    one <file> a file under Controls/, each with its date as MakeFileInfo reads it
  Controls/SylaTraKor.exe, Controls/SylaTra/ (the files ExeUpdate fetches) and the listed files
Usage: server.py [--port N] [--root DIR] [--config Debug|Release]
"""
import argparse, functools, http.server, os, shutil, time
from xml.sax.saxutils import quoteattr

HERE = os.path.dirname(os.path.abspath(__file__))
TOP = os.path.dirname(HERE)
EXE = "SylaTraKor.exe"
EXE_FILES = ["CybeVel.exe", "AxInterop.SHDocVw.dll", "Interop.IWshRuntimeLibrary.dll", "Interop.SHDocVw.dll", "Ksystem.New.ico"]
# name, path kind, sdir, register, type: the install folder's files, a DLL to register and a .reg to merge
LISTED = [(name, "%MAINDIR%", "", "1" if name == "AxInterop.SHDocVw.dll" else "0", name[-3:].lower()) for name in EXE_FILES]
LISTED.append(("SylaTra.reg", "", "", "0", "reg"))


def build_file(config, name):
    project = "CybeVel" if name == "CybeVel.exe" else "Browser"
    path = os.path.join(TOP, project, "bin", config, "net48", name)
    return path if os.path.exists(path) else os.path.join(HERE, "www", name)


def stamp(path, form):
    return time.strftime(form, time.localtime(os.path.getmtime(path)))


def layout(root, config):
    down = os.path.join(root, "Common", "FileDownload")
    controls = os.path.join(down, "Controls")
    os.makedirs(os.path.join(controls, "SylaTra"), exist_ok=True)
    for name in os.listdir(os.path.join(HERE, "www")):
        if not os.path.exists(os.path.join(root, name)):
            shutil.copy2(os.path.join(HERE, "www", name), root)
    shutil.copy2(build_file(config, EXE), controls)
    for name in EXE_FILES:
        shutil.copy2(build_file(config, name), os.path.join(controls, "SylaTra"))
    entries, newest = [], 0
    for name, kind, sdir, register, ftype in LISTED:
        served = shutil.copy2(build_file(config, name), controls)
        newest = max(newest, os.path.getmtime(served))
        entries.append("  <file name=%s path=%s sdir=%s size=\"%d\" date=\"%s\" register=\"%s\" type=\"%s\" />"
                       % (quoteattr(name), quoteattr(kind), quoteattr(sdir), os.path.getsize(served),
                          stamp(served, "%Y-%m-%d %I:%M:%S"), register, ftype))
    with open(os.path.join(down, "UpdateNewList.xml"), "w") as f:
        f.write('<?xml version="1.0" encoding="utf-8"?>\n<files>\n' + "\n".join(entries) + "\n</files>\n")
    file_date = time.strftime("%Y%m%d%I%M%S", time.localtime(newest))
    with open(os.path.join(down, "UpdateNewCheck.xml"), "w") as f:
        f.write(stamp(os.path.join(controls, EXE), "%Y%m%d%I%M%S") + "/" + file_date)


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8080)
    parser.add_argument("--root", default=os.path.join(HERE, "www"))
    parser.add_argument("--config", default="Debug")
    args = parser.parse_args()
    layout(args.root, args.config)
    handler = functools.partial(http.server.SimpleHTTPRequestHandler, directory=args.root)
    print("serving %s on http://127.0.0.1:%d/" % (args.root, args.port), flush=True)
    http.server.ThreadingHTTPServer(("127.0.0.1", args.port), handler).serve_forever()


if __name__ == "__main__":
    main()
