#!/usr/bin/env python3
# Stand-in for the game's online high-score server (HighScores.php), written from the game's callers
# (HighScoreUploader.Send, HighScoreManager.QueryNetwork/FillOnlineHighscores). The game reaches it
# through http_proxy, so any path answers: a form with mode=submit, name, tableN/scoreN adds the
# scores to in-memory tables; every reply is the tables as the XML FillOnlineHighscores reads.
# Usage: highscore_server.py [port]   (listens on 127.0.0.1, port 8080 by default)
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlsplit
from xml.sax.saxutils import escape

tables = {}  # table id -> [(name, score)], best first


def reply_xml(ranks):
    out = ["<highscores>"]
    for table, entries in tables.items():
        out.append("<table><gameid>%s</gameid><playerrank>%d</playerrank><top>1</top>"
                   % (escape(table), ranks.get(table, 0)))
        for entry_name, score in entries[:10]:
            out.append("<entry><name>%s</name><score>%d</score></entry>" % (escape(entry_name), score))
        out.append("</table>")
    out.append("</highscores>")
    return "".join(out)


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_GET(self):
        self.answer(parse_qs(urlsplit(self.path).query))

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        self.answer(parse_qs(body))

    def answer(self, form):
        field = lambda key: form.get(key, [""])[0]
        name, ranks = field("name"), {}
        if field("mode") == "submit":
            k = 1
            while "table%d" % k in form:
                entries = tables.setdefault(field("table%d" % k), [])
                entry = (name, int(field("score%d" % k) or 0))
                entries.append(entry)
                entries.sort(key=lambda e: -e[1])
                ranks[field("table%d" % k)] = entries.index(entry) + 1
                k += 1
        data = reply_xml(ranks).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml")
        self.send_header("Content-Length", str(len(data)))
        self.send_header("Connection", "close")
        self.end_headers()
        self.wfile.write(data)
        self.close_connection = True


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8080
    HTTPServer(("127.0.0.1", port), Handler).serve_forever()
