#!/usr/bin/env python3
"""Stand-in for the web sites that WebRip names (www.youtube.com, movies.apple.com), which
can't be reached here. Serves HTTP on 127.0.0.1:PORT as the target of a proxy setting:
a request for http://HOST/PATH?QUERY is answered with the bytes of FOLDER/HOST/PATH?QUERY,
and with 404 where there is no such file.

Usage: python3 stubs/website.py PORT FOLDER"""
import http.server, os, sys, urllib.parse


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        name = os.path.join(FOLDER, url.netloc, url.path.lstrip('/'))
        if url.query:
            name += '?' + url.query
        if not os.path.isfile(name):
            self.send_error(404)
            return
        with open(name, 'rb') as f:
            data = f.read()
        self.send_response(200)
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == '__main__':
    if len(sys.argv) != 3:
        sys.exit(__doc__.splitlines()[-1])
    FOLDER = sys.argv[2]
    http.server.ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
