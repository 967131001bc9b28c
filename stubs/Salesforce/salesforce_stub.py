#!/usr/bin/env python3
# Local replacement for the Salesforce endpoints that DatabaseAccessSalesforce and SalesforceUtils call:
# the OAuth token endpoint (client credentials; JWT bearer by issuer, the signature is not checked),
# sObject list and describe, REST query (SOQL), Bulk API 2.0 query jobs and ingest jobs
# (insert / update / upsert by Id or external ID) with their result files.
# Records are kept in memory per object and every answer is computed from them.
# It is an HTTPS server (certificate and key given on the command line); .ci/servers starts it.
# A token request with an unknown client or a wrong secret is refused with 400 invalid_client.
import argparse, base64, csv, io, json, re, secrets, ssl, threading, time
from datetime import datetime, timezone
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit, parse_qs

# The org's objects: field name -> (type, flags). n = nillable, u = unique, x = external ID, c = createable.
SYSTEM = {"Id": ("id", ""), "CreatedDate": ("datetime", ""), "LastModifiedDate": ("datetime", "")}
OBJECTS = {
    "Account": {"Name": ("string", "c"), "AccountNumber": ("string", "nc"), "Phone": ("phone", "nc")},
    "Item__c": {"Name": ("string", "c"), "Code__c": ("string", "nuxc"), "Amount__c": ("double", "nc"),
                "Active__c": ("boolean", "c"), "Sold__c": ("date", "nc")},
}
lock = threading.Lock()
records = {name: {} for name in OBJECTS}   # object -> Id -> {field: value}
tokens, jobs, counter = set(), {}, [0]
clients, public_url = {}, ""


def fields(obj):
    return {**SYSTEM, **OBJECTS[obj]}


def canon(obj, name):
    return next((f for f in fields(obj) if f.lower() == name.strip().lower()), None)


def new_id(prefix):
    counter[0] += 1
    return prefix + "%012d" % counter[0] + "AAA"


def now():
    return datetime.now(timezone.utc).strftime("%Y-%m-%dT%H:%M:%S.000+0000")


class SfError(Exception):
    def __init__(self, status, code, message):
        super().__init__(message)
        self.status, self.code = status, code


def convert(ftype, text):
    """CSV text or SOQL literal -> stored value, by the field's type."""
    if text is None:
        return None
    if ftype in ("double", "int", "currency", "percent"):
        return float(text)
    if ftype == "boolean":
        t = text.strip().lower()
        if t not in ("true", "false", "1", "0"):
            raise ValueError(text)
        return t in ("true", "1")
    if ftype == "date":
        return datetime.strptime(text.strip()[:10], "%Y-%m-%d").strftime("%Y-%m-%d")
    if ftype == "datetime":
        d = datetime.fromisoformat(text.strip().replace("Z", "+00:00"))
        d = d.replace(tzinfo=d.tzinfo or timezone.utc).astimezone(timezone.utc)
        return d.strftime("%Y-%m-%dT%H:%M:%S.") + "%03d+0000" % (d.microsecond // 1000)
    return text


def text(value):
    if value is None:
        return ""
    if isinstance(value, bool):
        return "true" if value else "false"
    if isinstance(value, float):
        return "%.15g" % value
    return str(value)


# ---- SOQL: SELECT f, ... FROM obj [WHERE a op v [AND ...]] [ORDER BY f [ASC|DESC]] [LIMIT n] [OFFSET n]
SOQL = re.compile(r"^\s*SELECT\s+(?P<f>.+?)\s+FROM\s+(?P<o>\w+)(?:\s+WHERE\s+(?P<w>.+?))?"
                  r"(?:\s+ORDER\s+BY\s+(?P<s>\w+)(?:\s+(?P<d>ASC|DESC))?)?(?:\s+LIMIT\s+(?P<l>\d+))?"
                  r"(?:\s+OFFSET\s+(?P<off>\d+))?\s*$", re.I | re.S)
COND = re.compile(r"^\s*(\w+)\s*(<=|>=|!=|<>|=|<|>|\s+LIKE\s+)\s*('(?:[^'\\]|\\.)*'|\S+)\s*$", re.I | re.S)


def query(soql):
    m = SOQL.match(soql)
    if not m:
        raise SfError(400, "MALFORMED_QUERY", "unexpected token in query: " + soql.strip())
    obj = next((o for o in OBJECTS if o.lower() == m["o"].lower()), None)
    if obj is None:
        raise SfError(400, "INVALID_TYPE", "sObject type '%s' is not supported." % m["o"])
    cols = []
    for f in m["f"].split(","):
        c = canon(obj, f)
        if c is None:
            raise SfError(400, "INVALID_FIELD", "No such column '%s' on entity '%s'." % (f.strip(), obj))
        cols.append(c)
    tests = []
    for cond in re.split(r"\s+AND\s+", m["w"], flags=re.I) if m["w"] else []:
        c = COND.match(cond)
        field = c and canon(obj, c[1])
        if field is None:
            raise SfError(400, "MALFORMED_QUERY", "unexpected condition: " + cond.strip())
        ftype, op, lit = fields(obj)[field][0], c[2].strip().upper(), c[3]
        value = None if lit.lower() == "null" else lit[1:-1].replace("\\'", "'") if lit.startswith("'") else lit
        if op == "LIKE":
            rx = re.compile("^" + ".*".join(map(re.escape, value.split("%"))) + "$", re.I | re.S)
            tests.append(lambda r, f=field, rx=rx: r.get(f) is not None and bool(rx.match(text(r.get(f)))))
            continue
        value = value if ftype in ("id", "string", "phone") else convert(ftype, value)
        tests.append(lambda r, f=field, op=op, v=value: compare(r.get(f), op, v))
    with lock:
        rows = [dict(r) for r in records[obj].values() if all(t(r) for t in tests)]
    if m["s"]:
        key = canon(obj, m["s"])
        rows.sort(key=lambda r: (r.get(key) is not None, r.get(key) or 0), reverse=(m["d"] or "").upper() == "DESC")
    rows = rows[int(m["off"] or 0):]
    rows = rows[:int(m["l"])] if m["l"] else rows
    return obj, cols, rows


def compare(a, op, b):
    if op in ("=", "!=", "<>"):
        same = a == b or (isinstance(a, str) and isinstance(b, str) and a.lower() == b.lower())
        return same if op == "=" else not same
    if a is None or b is None:
        return False
    return {"<": a < b, ">": a > b, "<=": a <= b, ">=": a >= b}[op]


def to_csv(header, rows, line_ending="\n"):
    out = io.StringIO()
    w = csv.writer(out, lineterminator=line_ending)
    w.writerow(header)
    w.writerows(rows)
    return out.getvalue()


# ---- Bulk API 2.0 ingest: one CSV upload, processed when the job is closed (UploadComplete).
def run_ingest(job):
    data = job.pop("data", "")
    bare_lf = "\n" in data.replace("\r\n", "")
    if (job["lineEnding"] == "CRLF" and bare_lf) or (job["lineEnding"] == "LF" and "\r\n" in data):
        job.update(state="Failed", errorMessage="ClientInputError : LineEnding is invalid on user data. "
                   "Current LineEnding setting is " + job["lineEnding"])
        return
    table = list(csv.reader(io.StringIO(data)))
    if not table:
        job.update(state="Failed", errorMessage="InvalidBatch : Records not processed")
        return
    obj, header = job["object"], table[0]
    names = [canon(obj, h) for h in header]
    if None in names:
        job.update(state="Failed", errorMessage="InvalidBatch : Field name not found : " + header[names.index(None)])
        return
    ok, failed = [], []
    with lock:
        for row in table[1:]:
            try:
                rid, created = apply_row(job, obj, dict(zip(names, row + [""] * (len(names) - len(row)))))
                ok.append([rid, "true" if created else "false"] + row)
            except SfError as e:
                failed.append(["", "%s:%s:--" % (e.code, e)] + row)
    job.update(state="JobComplete", numberRecordsProcessed=len(ok) + len(failed), numberRecordsFailed=len(failed),
               ok=to_csv(["sf__Id", "sf__Created"] + header, ok), failed=to_csv(["sf__Id", "sf__Error"] + header, failed))


def apply_row(job, obj, values):
    op, defs, store = job["operation"], fields(obj), records[obj]
    target = None
    if op == "update":
        target = store.get(values.get("Id") or "")
        if target is None:
            raise SfError(400, "INVALID_CROSS_REFERENCE_KEY", "invalid cross reference id")
    elif op == "upsert":
        key = canon(obj, job["externalIdFieldName"])
        if not values.get(key):
            raise SfError(400, "MISSING_ARGUMENT", "%s not specified" % key)
        found = [r for r in store.values() if compare(r.get(key), "=", values[key])]
        if len(found) > 1:
            raise SfError(300, "DUPLICATE_EXTERNAL_ID", "%s: more than one record found for external id field" % key)
        target = found[0] if found else None
    changes = {}
    for f, v in values.items():
        if f == "Id" or v == "":       # empty cells leave the field unchanged (#N/A would clear it)
            continue
        if "c" not in defs[f][1]:
            raise SfError(400, "INVALID_FIELD_FOR_INSERT_UPDATE", "Unable to create/update fields: " + f)
        try:
            changes[f] = None if v == "#N/A" else convert(defs[f][0], v)
        except ValueError:
            raise SfError(400, "INVALID_TYPE_ON_FIELD_IN_RECORD", "%s: value not of required type: %s" % (f, v))
    record = dict(target) if target else {f: (False if d[0] == "boolean" else None) for f, d in defs.items()}
    record.update(changes)
    missing = [f for f, d in OBJECTS[obj].items() if "n" not in d[1] and record.get(f) is None]
    if missing:
        raise SfError(400, "REQUIRED_FIELD_MISSING", "Required fields are missing: [%s]" % ", ".join(missing))
    for f, d in OBJECTS[obj].items():
        dup = "u" in d[1] and record.get(f) is not None and next(
            (r["Id"] for r in store.values() if r["Id"] != record["Id"] and compare(r.get(f), "=", record[f])), None)
        if dup:
            raise SfError(400, "DUPLICATE_VALUE", "duplicate value found: %s duplicates value on record with id: %s" % (f, dup))
    if target is None:
        record.update(Id=new_id("a0" + str(sorted(OBJECTS).index(obj))), CreatedDate=now())
    record["LastModifiedDate"] = now()
    store[record["Id"]] = record
    return record["Id"], target is None


def job_info(job):
    return {k: v for k, v in job.items() if k not in ("ok", "failed", "rows", "data")}


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, *args):
        pass

    def reply(self, status, body, ctype="application/json;charset=UTF-8", headers=None):
        data = (body if isinstance(body, str) else json.dumps(body, separators=(",", ":"))).encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        for k, v in (headers or {}).items():
            self.send_header(k, v)
        self.end_headers()
        self.wfile.write(data)

    def body(self):
        return self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8")

    def do_GET(self): self.route("GET")
    def do_POST(self): self.route("POST")
    def do_PUT(self): self.route("PUT")
    def do_PATCH(self): self.route("PATCH")

    def route(self, method):
        url = urlsplit(self.path)
        try:
            if method == "POST" and url.path == "/services/oauth2/token":
                return self.token(parse_qs(self.body()))
            m = re.match(r"^/services/data/v[\d.]+(/.*)?$", url.path)
            if not m:
                raise SfError(404, "NOT_FOUND", "The requested resource does not exist")
            if (self.headers.get("Authorization") or "")[7:] not in tokens:
                raise SfError(401, "INVALID_SESSION_ID", "Session expired or invalid")
            self.data(method, (m[1] or "").rstrip("/"), parse_qs(url.query))
        except SfError as e:
            self.reply(e.status, [{"message": str(e), "errorCode": e.code}])

    def token(self, form):
        grant = (form.get("grant_type") or [""])[0]
        if grant == "client_credentials":
            cid, secret = (form.get("client_id") or [""])[0], (form.get("client_secret") or [""])[0]
            accepted = cid in clients and clients[cid] == secret
        elif grant == "urn:ietf:params:oauth:grant-type:jwt-bearer":
            part = ((form.get("assertion") or [""])[0].split(".") + ["", ""])[1]
            claims = json.loads(base64.urlsafe_b64decode(part + "=" * (-len(part) % 4)) or b"{}")
            accepted = claims.get("iss") in clients and claims.get("exp", 0) > time.time()
        else:
            return self.reply(400, {"error": "unsupported_grant_type", "error_description": "grant type not supported"})
        if not accepted:
            return self.reply(400, {"error": "invalid_client", "error_description": "invalid client credentials"})
        token = secrets.token_hex(24)
        tokens.add(token)
        self.reply(200, {"access_token": token, "instance_url": public_url, "token_type": "Bearer",
                         "issued_at": str(int(time.time() * 1000))})

    def data(self, method, path, qs):
        p = path.split("/")[1:]
        if method == "GET" and path in ("", "/limits"):
            return self.reply(200, {"sobjects": "/sobjects", "query": "/query", "jobs": "/jobs"} if not path
                              else {"DailyApiRequests": {"Max": 15000, "Remaining": 15000}})
        if method == "GET" and p[:1] == ["sobjects"] and len(p) == 1:
            return self.reply(200, {"sobjects": [{"name": o, "label": o, "queryable": True, "custom": o.endswith("__c")}
                                                 for o in OBJECTS]})
        if method == "GET" and p[:1] == ["sobjects"] and len(p) == 3 and p[2] == "describe":
            obj = next((o for o in OBJECTS if o.lower() == p[1].lower()), None)
            if obj is None:
                raise SfError(404, "NOT_FOUND", "The requested resource does not exist")
            return self.reply(200, {"name": obj, "fields": [
                {"name": f, "type": t, "nillable": "n" in fl, "unique": "u" in fl,
                 "externalId": "x" in fl, "idLookup": f == "Id" or "x" in fl, "createable": "c" in fl,
                 "updateable": "c" in fl} for f, (t, fl) in fields(obj).items()]})
        if method == "GET" and p == ["query"]:
            obj, cols, rows = query((qs.get("q") or [""])[0])
            return self.reply(200, {"totalSize": len(rows), "done": True, "records": [
                dict({"attributes": {"type": obj, "url": "/sobjects/%s/%s" % (obj, r["Id"])}}, **{c: r.get(c) for c in cols})
                for r in rows]})
        if p[:2] == ["jobs", "query"]:
            return self.query_job(method, p[2:], qs)
        if p[:2] == ["jobs", "ingest"]:
            return self.ingest_job(method, p[2:])
        raise SfError(404, "NOT_FOUND", "The requested resource does not exist")

    def query_job(self, method, p, qs):
        if method == "POST" and not p:
            req = json.loads(self.body() or "{}")
            obj, cols, rows = query(req.get("query") or "")
            job = {"id": new_id("750"), "operation": "query", "object": obj, "state": "JobComplete",
                   "lineEnding": req.get("lineEnding", "LF"), "rows": [cols] + [[text(r.get(c)) for c in cols] for r in rows]}
            jobs[job["id"]] = job
            return self.reply(200, dict(job_info(job), state="UploadComplete"))
        job = jobs.get(p[0]) if p else None
        if job is None or job["operation"] != "query":
            raise SfError(404, "NOT_FOUND", "The requested resource does not exist")
        if method == "GET" and len(p) == 1:
            return self.reply(200, dict(job_info(job), numberRecordsProcessed=len(job["rows"]) - 1))
        if method == "GET" and p[1:] == ["results"]:
            start = int((qs.get("locator") or ["0"])[0])
            count = int((qs.get("maxRecords") or ["10000"])[0])
            page = job["rows"][1 + start:1 + start + count]
            more = 1 + start + count < len(job["rows"])
            return self.reply(200, to_csv(job["rows"][0], page, "\r\n" if job["lineEnding"] == "CRLF" else "\n"),
                              "text/csv; charset=UTF-8", {"Sforce-NumberOfRecords": str(len(page)),
                                                         "Sforce-Locator": str(start + count) if more else "null"})
        raise SfError(405, "METHOD_NOT_ALLOWED", "HTTP Method '%s' not allowed" % method)

    def ingest_job(self, method, p):
        if method == "POST" and not p:
            req = json.loads(self.body() or "{}")
            obj = next((o for o in OBJECTS if o.lower() == (req.get("object") or "").lower()), None)
            op = req.get("operation")
            if obj is None or op not in ("insert", "update", "upsert"):
                raise SfError(400, "INVALIDJOB", "InvalidJob : Invalid object or operation")
            if op == "upsert" and canon(obj, req.get("externalIdFieldName") or "") not in [
                    f for f, d in fields(obj).items() if f == "Id" or "x" in d[1]]:
                raise SfError(400, "INVALIDJOB", "InvalidJob : Field name provided, %s does not match an External ID, "
                              "Salesforce Id, or indexed field for %s" % (req.get("externalIdFieldName"), obj))
            job = {"id": new_id("750"), "operation": op, "object": obj, "state": "Open", "contentType": "CSV",
                   "externalIdFieldName": req.get("externalIdFieldName"), "lineEnding": req.get("lineEnding", "LF"),
                   "data": ""}
            jobs[job["id"]] = job
            return self.reply(200, job_info(job))
        job = jobs.get(p[0]) if p else None
        if job is None or job["operation"] == "query":
            raise SfError(404, "NOT_FOUND", "The requested resource does not exist")
        if method == "PUT" and p[1:] == ["batches"] and job["state"] == "Open":
            job["data"] += self.body()
            return self.reply(201, "", "text/plain")
        if method == "PATCH" and len(p) == 1:
            state = json.loads(self.body() or "{}").get("state")
            if job["state"] != "Open" or state not in ("UploadComplete", "Aborted"):
                raise SfError(400, "INVALIDJOB", "InvalidJob : Invalid state change")
            job["state"] = state
            if state == "UploadComplete":
                run_ingest(job)
            return self.reply(200, job_info(job))
        if method == "GET" and len(p) == 1:
            return self.reply(200, job_info(job))
        if method == "GET" and p[1:] in (["successfulResults"], ["failedResults"]):
            return self.reply(200, job.get("ok" if p[1] == "successfulResults" else "failed", ""), "text/csv")
        raise SfError(405, "METHOD_NOT_ALLOWED", "HTTP Method '%s' not allowed" % method)


def main():
    global public_url
    ap = argparse.ArgumentParser(description=__doc__)
    ap.add_argument("--port", type=int, default=8443)
    ap.add_argument("--cert", required=True)
    ap.add_argument("--key", required=True)
    ap.add_argument("--public-url", required=True, help="instance URL given with each token")
    ap.add_argument("--client", action="append", default=[], help="accepted client as ID:SECRET")
    a = ap.parse_args()
    public_url = a.public_url
    clients.update(c.split(":", 1) for c in a.client)
    server = ThreadingHTTPServer(("127.0.0.1", a.port), Handler)
    ctx = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    ctx.load_cert_chain(a.cert, a.key)
    server.socket = ctx.wrap_socket(server.socket, server_side=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
