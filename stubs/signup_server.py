#!/usr/bin/env python3
# Stand-in for the news sign-up server that ProfileNameScreen posts to (DesktopRenderer.TrySignUp).
# It listens at the address of the setting RETRORATRACE_SIGNUP_URL (the same one the game reads),
# accepts the url-encoded form (field "email"), prints the address and answers OK.
import os
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlparse

URL = os.environ.get("RETRORATRACE_SIGNUP_URL")
if not URL:
    sys.exit("set RETRORATRACE_SIGNUP_URL, e.g. http://localhost:8765/signup")
ADDRESS = urlparse(URL)


class SignupHandler(BaseHTTPRequestHandler):
    def do_POST(self):
        if self.path != (ADDRESS.path or "/"):
            self.send_error(404)
            return
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        email = parse_qs(body).get("email", [""])[0]
        if not email:
            self.send_error(400, "no email field")
            return
        print("signed up:", email, flush=True)
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.end_headers()
        self.wfile.write(b"OK")


HTTPServer((ADDRESS.hostname, ADDRESS.port or 80), SignupHandler).serve_forever()
