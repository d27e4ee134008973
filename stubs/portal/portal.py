#!/usr/bin/env python3
"""Stand-in for the launcher's portal server: answers what Api.cs and the downloaders ask,
computed from a data folder on each request.

Usage: python3 portal.py PORT DATA_FOLDER  (binds to 127.0.0.1)

Data folder:
  versions/<name>/version.json  notes, status, minimalLauncherVersion and files (paths under
                                the data folder)
  launcher/<version>/           the launcher package, served as launcher/<version>.zip
  news.json                     news items; "picture" is a path under the data folder
  subscribers.jsonl             written: one subscriber a line
A file path that names a folder plus ".zip" is served as a zip of that folder.
"""
import io
import json
import os
import re
import sys
import zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

DATA = None


def version_key(name):
    return tuple(int(part) for part in re.findall(r"\d+", name))


def read_json(*path):
    with open(os.path.join(DATA, *path), encoding="utf-8") as f:
        return json.load(f)


def zip_folder(folder):
    buffer = io.BytesIO()
    with zipfile.ZipFile(buffer, "w", zipfile.ZIP_DEFLATED) as archive:
        for root, _, files in os.walk(folder):
            for name in files:
                full = os.path.join(root, name)
                archive.write(full, os.path.relpath(full, folder).replace(os.sep, "/"))
    return buffer.getvalue()


class Handler(BaseHTTPRequestHandler):
    def base(self):
        return "http://%s/" % self.headers["Host"]

    def send(self, status, body=b"", content_type="application/json", head=False):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        if not head:
            self.wfile.write(body)

    def send_json(self, value, status=200):
        self.send(status, json.dumps(value).encode("utf-8"))

    def not_found(self, message):
        self.send_json({"StatusCode": 404, "Message": message}, 404)

    def route(self, head=False):
        url = urlsplit(self.path)
        path = url.path.strip("/")
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        if path.startswith("files/"):
            return self.file(path[len("files/"):], head)
        if path == "api/rest/standalone/versions/summary":
            names = os.listdir(os.path.join(DATA, "versions"))
            return self.send_json({"latest": max(names, key=version_key)})
        if path == "api/rest/standalone/versions/launcher":
            latest = max(os.listdir(os.path.join(DATA, "launcher")), key=version_key)
            return self.send_json({"latest": latest, "files": [self.base() + "files/launcher/%s.zip" % latest]})
        if path.startswith("api/rest/standalone/versions/v"):
            name = path[len("api/rest/standalone/versions/v"):]
            if not os.path.isfile(os.path.join(DATA, "versions", name, "version.json")):
                return self.not_found("Version %s not found" % name)
            version = read_json("versions", name, "version.json")
            version["name"] = name
            version["files"] = [self.base() + "files/" + f for f in version["files"]]
            return self.send_json(version)
        if path == "api/rest/news/skillvalley":
            offset = int(query.get("offset", 0))
            news = read_json("news.json")
            news = news[offset:offset + int(query["limit"])] if "limit" in query else news[offset:]
            items = [{"code": n["code"], "title": n["title"], "previewPicture": self.base() + "files/" + n["picture"],
                      "previewText": n["previewText"], "date": n["date"]} for n in news]
            return self.send_json({"news": items, "offset": offset})
        self.not_found("No such address: " + path)

    def file(self, relative, head):
        full = os.path.normpath(os.path.join(DATA, relative))
        if not full.startswith(os.path.normpath(DATA) + os.sep):
            return self.not_found("No such file")
        if os.path.isfile(full):
            with open(full, "rb") as f:
                return self.send(200, f.read(), "application/octet-stream", head)
        if full.endswith(".zip") and os.path.isdir(full[:-4]):
            return self.send(200, zip_folder(full[:-4]), "application/zip", head)
        self.not_found("No such file: " + relative)

    def do_GET(self):
        self.route()

    def do_HEAD(self):
        self.route(head=True)

    def do_POST(self):
        path = urlsplit(self.path).path.strip("/")
        if path != "api/rest/mailing/subscribers":
            return self.not_found("No such address: " + path)
        if not self.headers.get("Content-Type", "").startswith("application/json"):
            return self.send_json({"StatusCode": 415, "Message": "The body must be JSON"}, 415)
        body = json.loads(self.rfile.read(int(self.headers.get("Content-Length", 0))) or b"{}")
        with open(os.path.join(DATA, "subscribers.jsonl"), "a", encoding="utf-8") as f:
            f.write(json.dumps({"phoneNumber": body.get("phoneNumber"), "email": body.get("email")}) + "\n")
        self.send(200)


def main():
    global DATA
    port, DATA = int(sys.argv[1]), os.path.abspath(sys.argv[2])
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print("portal stand-in on http://127.0.0.1:%d/ serving %s" % (port, DATA), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
