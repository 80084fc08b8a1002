// Stand-in for the office server. The real office server cannot be had here, so this
// small HttpListener program implements only what the IM client calls: login, contacts,
// sending and receiving messages, and attachment upload/download. Data comes from
// seed.json; everything else lives in memory and is lost when the process stops.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace OfficeServer
{
    public class Server
    {
        static readonly string[] MessageFields = { "t", "from", "from_", "dvc", "to", "c", "time", "fs", "ff", "msgId", "grp" };

        class Attachment { public string FileName; public byte[] Data; }

        readonly Dictionary<string, JObject> users = new Dictionary<string, JObject>();
        readonly JArray depts, roles, groups;
        readonly object sync = new object();
        readonly Dictionary<string, string> sessions = new Dictionary<string, string>();      // JSESSIONID -> userId
        readonly Dictionary<string, List<JObject>> queues = new Dictionary<string, List<JObject>>(); // userId -> messages
        readonly Dictionary<long, Attachment> attachments = new Dictionary<long, Attachment>();
        long nextSid = 1, nextMsgId = 1;
        HttpListener listener;

        public Server(string seedPath)
        {
            var seed = JObject.Parse(File.ReadAllText(seedPath, Encoding.UTF8));
            foreach (JObject u in seed["users"]) users[(string)u["userId"]] = u;
            depts = (JArray)seed["depts"] ?? new JArray();
            roles = (JArray)seed["roles"] ?? new JArray();
            groups = (JArray)seed["groups"] ?? new JArray();
            string dir = Path.GetDirectoryName(Path.GetFullPath(seedPath));
            foreach (JObject a in (JArray)seed["attachments"] ?? new JArray())
            {
                long sid = (long)a["sid"];
                attachments[sid] = new Attachment { FileName = (string)a["fileName"], Data = File.ReadAllBytes(Path.Combine(dir, (string)a["file"])) };
                nextSid = Math.Max(nextSid, sid + 1);
            }
        }

        public void Start(string prefix)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            var l = listener;
            var thread = new Thread(() =>
            {
                while (l.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = l.GetContext(); } catch { break; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true, Name = "OfficeServer" };
            thread.Start();
        }

        public void Stop()
        {
            if (listener == null) return;
            try { listener.Stop(); listener.Close(); } catch { }
            listener = null;
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string prefix = "http://127.0.0.1:" + port + "/";
            var server = new Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json"));
            server.Start(prefix);
            Console.WriteLine("OfficeServer (stand-in) listening on " + prefix);
            Thread.Sleep(Timeout.Infinite);
        }

        // ---- request handling ----

        void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var res = ctx.Response;
            int status = 500;
            string error = "";
            try
            {
                status = Route(req, res);
            }
            catch (ObjectDisposedException)
            {
                status = res.StatusCode; // Mono already answered, e.g. 411 for a POST without Content-Length
            }
            catch (Exception e)
            {
                error = " " + e.GetType().Name + ": " + e.Message;
                try { status = Json(res, 500, Error(e.Message)); } catch { }
            }
            finally
            {
                try { res.Close(); } catch { }
            }
            Console.WriteLine(req.HttpMethod + " " + req.Url.AbsolutePath + " " + status + error);
        }

        int Route(HttpListenerRequest req, HttpListenerResponse res)
        {
            string path = req.Url.AbsolutePath, method = req.HttpMethod;
            if (path == "/login")
                return method == "POST" ? Login(req, res) : Json(res, 404, Error("Not found"));

            string userId = SessionUser(req);
            if (userId == null) return Json(res, 401, Error("未登录"));

            if (method == "GET" && path == "/im/contacts") return Contacts(userId, res);
            if (method == "POST" && path == "/im/send") return Send(userId, req, res);
            if (method == "GET" && path == "/im/receive") return Receive(userId, res);
            if (method == "POST" && path == "/messageAttachServlet/upload.action") return Upload(req, res);
            if (method == "GET" && path == "/attachmentController/downFile.action") return Download(req, res);
            return Json(res, 404, Error("Not found"));
        }

        int Login(HttpListenerRequest req, HttpListenerResponse res)
        {
            var form = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(ReadBody(req)), Encoding.UTF8);
            string userId = form["userId"] ?? "";
            JObject user;
            if (!users.TryGetValue(userId, out user) || (string)user["password"] != form["password"])
                return Json(res, 200, Error("用户名或密码错误"));
            string sessionId = Guid.NewGuid().ToString("N").ToUpperInvariant();
            lock (sync) sessions[sessionId] = userId;
            res.AddHeader("Set-Cookie", "JSESSIONID=" + sessionId + "; Path=/");
            return Json(res, 200, new JObject { ["success"] = true, ["userId"] = userId });
        }

        int Contacts(string userId, HttpListenerResponse res)
        {
            var persons = new JArray();
            foreach (var u in users.Values)
            {
                var copy = (JObject)u.DeepClone();
                copy.Remove("password");
                persons.Add(copy);
            }
            var mine = new JArray(groups.Where(g => IsMember((JObject)g, userId)));
            return Json(res, 200, new JObject { ["persons"] = persons, ["depts"] = depts, ["roles"] = roles, ["groups"] = mine });
        }

        int Send(string userId, HttpListenerRequest req, HttpListenerResponse res)
        {
            JObject input;
            try { input = JObject.Parse(Encoding.UTF8.GetString(ReadBody(req))); }
            catch (JsonException) { return Json(res, 400, Error("消息格式错误")); }

            var msg = new JObject();
            foreach (var f in MessageFields)
            {
                var v = input[f];
                msg[f] = v == null || v.Type == JTokenType.Null ? null : v.ToString();
            }
            msg["from"] = userId;
            msg["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (string.IsNullOrEmpty((string)msg["dvc"])) msg["dvc"] = "2";

            var recipients = new List<string>();
            string grp = (string)msg["grp"];
            if (!string.IsNullOrEmpty(grp))
            {
                var group = groups.Cast<JObject>().FirstOrDefault(g => (string)g["groupId"] == grp);
                if (group == null || !IsMember(group, userId)) return Json(res, 403, Error("不是该群组成员"));
                recipients.AddRange(group["members"].Select(m => (string)m).Where(m => m != userId));
            }
            else
            {
                string to = (string)msg["to"];
                if (to == null || !users.ContainsKey(to)) return Json(res, 404, Error("接收人不存在"));
                recipients.Add(to);
            }

            lock (sync)
            {
                msg["msgId"] = (nextMsgId++).ToString();
                foreach (var r in recipients)
                {
                    List<JObject> q;
                    if (!queues.TryGetValue(r, out q)) queues[r] = q = new List<JObject>();
                    q.Add(msg);
                }
            }
            return Json(res, 200, msg);
        }

        int Receive(string userId, HttpListenerResponse res)
        {
            List<JObject> q;
            lock (sync)
            {
                if (queues.TryGetValue(userId, out q)) queues.Remove(userId);
            }
            return Json(res, 200, new JArray(q ?? new List<JObject>()));
        }

        int Upload(HttpListenerRequest req, HttpListenerResponse res)
        {
            string boundary = HeaderParam(req.ContentType ?? "", "boundary");
            if (string.IsNullOrEmpty(boundary)) return Json(res, 400, Error("不是 multipart/form-data 请求"));
            byte[] body = ReadBody(req);
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            byte[] crlf2 = { 13, 10, 13, 10 };
            byte[] nextDelimiter = Encoding.ASCII.GetBytes("\r\n--" + boundary);

            int pos = IndexOf(body, delimiter, 0);
            while (pos >= 0)
            {
                int start = pos + delimiter.Length;
                if (start + 1 < body.Length && body[start] == '-' && body[start + 1] == '-') break; // closing delimiter
                int headerEnd = IndexOf(body, crlf2, start);
                if (headerEnd < 0) break;
                int end = IndexOf(body, nextDelimiter, headerEnd + 4);
                if (end < 0) break;
                string headers = Encoding.UTF8.GetString(body, start, headerEnd - start);
                string disposition = headers.Split('\n').Select(h => h.Trim())
                    .FirstOrDefault(h => h.StartsWith("Content-Disposition:", StringComparison.OrdinalIgnoreCase));
                string fileName = disposition == null ? null : HeaderParam(disposition, "filename");
                if (!string.IsNullOrEmpty(fileName))
                {
                    var data = new byte[end - (headerEnd + 4)];
                    Buffer.BlockCopy(body, headerEnd + 4, data, 0, data.Length);
                    long sid;
                    lock (sync)
                    {
                        sid = nextSid++;
                        attachments[sid] = new Attachment { FileName = fileName, Data = data };
                    }
                    return Json(res, 200, new JObject
                    {
                        ["attachName"] = sid + "_" + fileName.Replace(':', '_'),
                        ["sid"] = sid,
                        ["fileName"] = fileName
                    });
                }
                pos = end + 2;
            }
            return Json(res, 400, Error("没有上传文件"));
        }

        int Download(HttpListenerRequest req, HttpListenerResponse res)
        {
            long sid;
            Attachment a = null;
            if (long.TryParse(req.QueryString["id"], out sid))
                lock (sync) attachments.TryGetValue(sid, out a);
            if (a == null) return Json(res, 404, Error("附件不存在"));
            bool plain = a.FileName.All(ch => ch >= 32 && ch < 127 && ch != '"');
            string name = plain ? a.FileName : Uri.EscapeDataString(a.FileName);
            res.StatusCode = 200;
            res.ContentType = "application/octet-stream";
            res.AddHeader("Content-Disposition", "attachment; filename=\"" + name + "\"");
            res.ContentLength64 = a.Data.Length;
            res.OutputStream.Write(a.Data, 0, a.Data.Length);
            return 200;
        }

        // ---- helpers ----

        string SessionUser(HttpListenerRequest req)
        {
            string cookie = req.Headers["Cookie"];
            if (cookie == null) return null;
            foreach (var part in cookie.Split(';'))
            {
                var kv = part.Trim().Split(new[] { '=' }, 2);
                string userId;
                if (kv.Length == 2 && kv[0] == "JSESSIONID")
                    lock (sync) if (sessions.TryGetValue(kv[1].Trim(), out userId)) return userId;
            }
            return null;
        }

        static bool IsMember(JObject group, string userId)
        {
            return group["members"] != null && group["members"].Any(m => (string)m == userId);
        }

        static JObject Error(string msg)
        {
            return new JObject { ["success"] = false, ["msg"] = msg };
        }

        static int Json(HttpListenerResponse res, int status, JToken body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            res.StatusCode = status;
            res.ContentType = "application/json; charset=utf-8";
            res.ContentLength64 = bytes.Length;
            res.OutputStream.Write(bytes, 0, bytes.Length);
            return status;
        }

        static byte[] ReadBody(HttpListenerRequest req)
        {
            using (var ms = new MemoryStream())
            {
                req.InputStream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        // Value of a `name=value` or `name="value"` parameter in a header such as Content-Type.
        static string HeaderParam(string header, string name)
        {
            foreach (Match m in Regex.Matches(header, "(?:^|;)\\s*([^=;\\s]+)\\s*=\\s*(?:\"((?:[^\"\\\\]|\\\\.)*)\"|([^;]*))"))
                if (m.Groups[1].Value.Equals(name, StringComparison.OrdinalIgnoreCase))
                    return m.Groups[2].Success ? m.Groups[2].Value.Replace("\\\"", "\"") : m.Groups[3].Value.Trim();
            return null;
        }

        static int IndexOf(byte[] hay, byte[] needle, int start)
        {
            for (int i = start; i <= hay.Length - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }
    }
}
