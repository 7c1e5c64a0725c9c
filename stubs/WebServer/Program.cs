// Stand-in for the web server (IIS/xsp): Debian's xsp4 does not start on Mono 6.8, so this small
// HttpListener on 127.0.0.1 hands every request to System.Web's HttpRuntime in an ASP.NET
// application domain over the assembled site folder (out/site by default).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace LanraVexNews.WebServer
{
    public class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly Host host;
        public string Address { get; private set; }

        public Server(string siteDir, int port)
        {
            siteDir = Path.GetFullPath(siteDir);
            host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", siteDir);
            Address = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Address);
            listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        void Loop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            byte[] body;
            using (var ms = new MemoryStream()) { req.InputStream.CopyTo(ms); body = ms.ToArray(); }
            var headers = new List<string>();
            foreach (string name in req.Headers.AllKeys) headers.Add(name + ": " + req.Headers[name]);
            string path = req.Url.AbsolutePath;
            // Only Default.aspx is tried, where IIS tries each name in its default document list.
            if (path.EndsWith("/")) path += "Default.aspx"; // the default document, as IIS serves it
            var result = host.Process(req.HttpMethod, path, req.Url.Query.TrimStart('?'), headers.ToArray(), body);
            var resp = ctx.Response;
            resp.StatusCode = result.Status;
            foreach (var h in result.Headers)
            {
                int i = h.IndexOf(':');
                string name = h.Substring(0, i), value = h.Substring(i + 1).Trim();
                // Content-Length and Transfer-Encoding are dropped because the body is sent whole,
                // with ContentLength64 set from its length below.
                if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) resp.ContentType = value;
                else if (name.Equals("Location", StringComparison.OrdinalIgnoreCase)) resp.RedirectLocation = value;
                else if (name.Equals("Set-Cookie", StringComparison.OrdinalIgnoreCase)) resp.Headers.Add(HttpResponseHeader.SetCookie, value);
                else if (!name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase) && !name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)) resp.AddHeader(name, value);
            }
            resp.ContentLength64 = result.Body.Length;
            resp.OutputStream.Write(result.Body, 0, result.Body.Length);
            resp.Close();
        }

        public void Dispose() { listener.Close(); }

        public static void Main(string[] args)
        {
            string site = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..");
            int port = args.Length > 1 ? int.Parse(args[1]) : 8080;
            using (var server = new Server(site, port))
            {
                Console.WriteLine("LanraVexNews is served at " + server.Address);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }

    [Serializable]
    public class Result
    {
        public int Status;
        public List<string> Headers = new List<string>();
        public byte[] Body;
    }

    // Lives in the ASP.NET application domain; found there through the site's bin folder.
    public class Host : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        public Result Process(string verb, string path, string query, string[] headers, byte[] body)
        {
            var wr = new WorkerRequest(verb, path, query, headers, body);
            HttpRuntime.ProcessRequest(wr);
            // ProcessRequest can return before the page finishes, so the call waits for
            // EndOfRequest to fill in Result.
            wr.Done.WaitOne();
            return wr.Result;
        }
    }

    class WorkerRequest : SimpleWorkerRequest
    {
        readonly string verb, path, query;
        readonly string[][] unknown;
        readonly string[] known = new string[RequestHeaderMaximum];
        readonly byte[] body;
        readonly MemoryStream output = new MemoryStream();
        public readonly Result Result = new Result { Status = 200 };
        public readonly ManualResetEvent Done = new ManualResetEvent(false);

        public WorkerRequest(string verb, string path, string query, string[] headers, byte[] body)
            : base(path.TrimStart('/'), query, TextWriter.Null)
        {
            this.verb = verb; this.path = path; this.query = query; this.body = body;
            var other = new List<string[]>();
            foreach (var h in headers)
            {
                int i = h.IndexOf(':');
                string name = h.Substring(0, i), value = h.Substring(i + 1).Trim();
                int index = GetKnownRequestHeaderIndex(name);
                if (index >= 0) known[index] = value; else other.Add(new[] { name, value });
            }
            unknown = other.ToArray();
        }

        public override string GetHttpVerbName() { return verb; }
        public override string GetUriPath() { return path; }
        public override string GetQueryString() { return query; }
        public override string GetRawUrl() { return string.IsNullOrEmpty(query) ? path : path + "?" + query; }
        public override string GetFilePath() { return path; }
        public override string GetPathInfo() { return string.Empty; }
        public override string GetKnownRequestHeader(int index) { return known[index]; }
        public override string[][] GetUnknownRequestHeaders() { return unknown; }
        public override string GetUnknownRequestHeader(string name)
        {
            foreach (var h in unknown) if (string.Equals(h[0], name, StringComparison.OrdinalIgnoreCase)) return h[1];
            return null;
        }
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override int GetPreloadedEntityBodyLength() { return body.Length; }
        public override int GetTotalEntityBodyLength() { return body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        /// <summary>
        /// The whole body is preloaded, so nothing is left to read.
        /// </summary>
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }
        public override string GetRemoteAddress() { return "127.0.0.1"; }
        public override string GetLocalAddress() { return "127.0.0.1"; }

        public override void SendStatus(int statusCode, string statusDescription) { Result.Status = statusCode; }
        public override void SendKnownResponseHeader(int index, string value) { Result.Headers.Add(GetKnownResponseHeaderName(index) + ": " + value); }
        public override void SendUnknownResponseHeader(string name, string value) { Result.Headers.Add(name + ": " + value); }
        public override void SendResponseFromMemory(byte[] data, int length) { output.Write(data, 0, length); }
        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var f = File.OpenRead(filename))
            {
                f.Seek(offset, SeekOrigin.Begin);
                var buffer = new byte[length < 0 ? f.Length - offset : length];
                int read = f.Read(buffer, 0, buffer.Length);
                output.Write(buffer, 0, read);
            }
        }
        /// <summary>
        /// Nothing is sent on a flush. The response is held in memory until EndOfRequest, where IIS
        /// would send each flushed part to the client.
        /// </summary>
        public override void FlushResponse(bool finalFlush) { }
        public override void EndOfRequest() { Result.Body = output.ToArray(); Done.Set(); }
    }
}
