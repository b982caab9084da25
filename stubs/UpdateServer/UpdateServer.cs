// Stand-in for the remote update server: answers the updater's version query and serves packages
// from a folder laid out as <folder>/<productCode>/<version>.zip, with an optional <version>.txt
// holding the change notes and an optional <version>.force marking an update that must be taken.
// Usage: UpdateServer.exe <packages folder> [port]   (listens on 127.0.0.1, port 8090 by default)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace UpdateServer
{
    public class UpdateServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;

        public UpdateServer(string folder, int port)
        {
            this.folder = folder;
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
        }

        public static void Main(string[] args)
        {
            var server = new UpdateServer(args[0], args.Length > 1 ? int.Parse(args[1]) : 8090);
            server.Start();
            Console.WriteLine("update server: serving {0}", Path.GetFullPath(args[0]));
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        Handle(listener.GetContext());
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            var query = context.Request.QueryString;
            try
            {
                if (context.Request.Url.AbsolutePath == "/update/info")
                {
                    var body = Encoding.UTF8.GetBytes(GetUpdateInfo(query["productCode"], query["version"]).ToString());
                    context.Response.ContentType = "application/json; charset=utf-8";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                else if (context.Request.Url.AbsolutePath == "/file")
                {
                    SendFile(context, Path.Combine(folder, query["id"]));
                }
                else
                {
                    context.Response.StatusCode = 404;
                }
            }
            finally
            {
                context.Response.Close();
            }
        }

        private JObject GetUpdateInfo(string productCode, string version)
        {
            var productFolder = Path.Combine(folder, productCode ?? "");
            var versions = Directory.Exists(productFolder)
                ? Directory.GetFiles(productFolder, "*.zip").Select(f => Path.GetFileNameWithoutExtension(f))
                    .Where(v => ParseVersion(v) != null).OrderBy(v => ParseVersion(v)).ToList()
                : new System.Collections.Generic.List<string>();
            if (versions.Count == 0)
            {
                return new JObject { ["status"] = "1", ["message"] = "没有找到产品的升级包：" + productCode };
            }
            var current = ParseVersion(version) ?? new Version(0, 0);
            var newer = versions.Where(v => ParseVersion(v) > current).ToList();
            if (newer.Count == 0)
            {
                return new JObject { ["status"] = "2", ["message"] = "已经是最新版本" };
            }
            var newest = newer.Last();
            var package = new FileInfo(Path.Combine(productFolder, newest + ".zip"));
            var notes = Path.Combine(productFolder, newest + ".txt");
            var mappingId = productCode + "/" + package.Name;
            return new JObject
            {
                ["status"] = "0",
                ["message"] = "",
                ["result"] = new JObject
                {
                    ["newesProVersionCode"] = newest,
                    ["publishTime"] = package.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss"),
                    ["fileSize"] = package.Length,
                    ["changeNote"] = File.Exists(notes) ? File.ReadAllText(notes) : "",
                    ["isMustUpdate"] = newer.Any(v => File.Exists(Path.Combine(productFolder, v + ".force"))) ? "1" : "0",
                    ["attachmentId"] = "group1:" + mappingId,
                    ["fileDataMetaTempVO"] = new JObject
                    {
                        ["userCode"] = productCode,
                        ["relativePath"] = mappingId,
                        ["serverGroupName"] = "group1",
                        ["serverFilePath"] = mappingId,
                        ["fileURLMappingId"] = mappingId,
                        ["type"] = "zip",
                        ["size"] = package.Length
                    }
                }
            };
        }

        private static Version ParseVersion(string text)
        {
            Version version;
            return Version.TryParse(text, out version) ? version : null;
        }

        private static void SendFile(HttpListenerContext context, string path)
        {
            if (!File.Exists(path))
            {
                context.Response.StatusCode = 404;
                return;
            }
            var data = File.ReadAllBytes(path);
            long from = 0, to = data.Length - 1;
            var range = context.Request.Headers["Range"];
            if (range != null && range.StartsWith("bytes="))
            {
                var parts = range.Substring(6).Split('-');
                from = long.Parse(parts[0]);
                to = Math.Min(to, long.Parse(parts[1]));
                context.Response.StatusCode = 206;
            }
            context.Response.ContentLength64 = to - from + 1;
            context.Response.OutputStream.Write(data, (int)from, (int)(to - from + 1));
        }
    }
}
