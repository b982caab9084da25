/*
 * Runs a minimal HTTP listener on its own thread, which starts as soon as the object is
 * constructed. Connections are handled one at a time: each request line is parsed by HttpRequest,
 * the decoded path is passed to M_Action_Progress, and a header block with an empty UTF-8 body is
 * written back before the socket is shut down. Stop ends listening and aborts the thread.
 */
using System;
using System.Data;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using System.Web;
using System.Windows;
using Microsoft.Win32;
using SolreVia.Common;

namespace SolreVia.PPTControlListener
{
    /// <summary>
    /// 微服务
    /// </summary>
    public class MicroServerCore
    {
        TcpListener listener;
        Thread serverThread;

        /// <summary>
        /// Invoked synchronously on the listener thread with each decoded request path, so a
        /// handler that touches UI objects has to marshal to the UI thread itself.
        /// </summary>
        public System.Action<string> M_Action_Progress = null;

        public MicroServerCore(IPAddress ipAddr, int port)
        {
            listener = new TcpListener(ipAddr, port);

            serverThread = new Thread(delegate()
            {
                listener.Start();
                while (true)
                {
                    try
                    {
                        Socket request = listener.AcceptSocket();
                        // Passing true gives the stream ownership of the socket, so closing nws
                        // also closes the socket.
                        var nws = new NetworkStream(request, true);
                        var sr = new StreamReader(nws);
                        var req = new HttpRequest(sr);
                        var res = ProcessRequest(req);

                        // Headers go through the writer and are flushed before the body is sent
                        // directly on the socket, which keeps the header block ahead of the body
                        // bytes; Content-Length is the byte count of Data, here 0 because the body
                        // comes from an empty StringBuilder.
                        var sw = new StreamWriter(nws);
                        sw.WriteLine("HTTP/1.1 {0}", res.StatusText);
                        sw.WriteLine("Content-Type: " + res.ContentType);
                        sw.WriteLine("Content-Length: {0}", res.Data.Length);
                        sw.WriteLine("Cache-Control: no-cache");
                        sw.WriteLine();
                        sw.Flush();
                        request.Send(res.Data);
                        request.Shutdown(SocketShutdown.Both);
                        nws.Close();
                    }
                    catch (Exception ex)
                    {
                        // A failure on one connection is logged and the loop goes on to the next
                        // accept. This includes a null Url when the client sends no request line.
                        LogHelper.Info("监听线程运行出现错误：" + ex.Message);
                    }
                }

            });
            serverThread.Start();

        }
        /// <summary>
        /// 请求参数处理  
        /// </summary>
        /// <param name="req"></param>
        /// <returns></returns>
        private HttpResponse ProcessRequest(HttpRequest req)
        {
            StringBuilder sb = new StringBuilder();

            // Strips a fixed absolute-URL prefix if present, then any leading slashes, then
            // percent-encoding: a target of "/go%20next" yields "go next".
            string val = req.Url.Replace("http://127.0.0.1:4445//", "").TrimStart('/');
            val = HttpUtility.UrlDecode(val);

            if (M_Action_Progress != null)
            {
                M_Action_Progress(val);
            }
            var res = new HttpResponse()
            {
                ContentType = "text/html",
                Data = Encoding.UTF8.GetBytes(sb.ToString())
            };
            return res;
        }
        /// <summary>
        /// 停止线程服务
        /// </summary>
        public void Stop()
        {
            // Stopping the listener first makes a pending AcceptSocket throw, and the loop's catch
            // logs it, before the thread is aborted.
            listener.Stop();
            serverThread.Abort();
        }

    }
}
