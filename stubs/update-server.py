#!/usr/bin/env python3
# Stand-in for the update server (not the real one): a small web server on 127.0.0.1 that answers
# every GET with the release file stubs/current.txt (first line a version, second line a download
# address). MODI reaches it unchanged through the http_proxy setting, e.g.
#   python3 stubs/update-server.py 8099 &  then  http_proxy=http://127.0.0.1:8099 mono bin/MODI.exe
import http.server, os, sys

RELEASE = os.path.join(os.path.dirname(os.path.abspath(__file__)), "current.txt")

class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        with open(RELEASE, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

port = int(sys.argv[1]) if len(sys.argv) > 1 else 8099
http.server.HTTPServer(("127.0.0.1", port), Handler).serve_forever()
