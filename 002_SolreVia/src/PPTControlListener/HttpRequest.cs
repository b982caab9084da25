/*
 * Parses only the first line of an HTTP request from a stream into method, target and protocol;
 * headers and body are left unread.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Web;

namespace SolreVia.PPTControlListener
{
    /// <summary>
    /// Http请求的整理
    /// </summary>
    public class HttpRequest
    {
        /// <summary>
        /// 方法集
        /// </summary>
        public string Method { get; private set; }
        /// <summary>
        /// 请求地址
        /// </summary>
        public string Url { get; private set; }
        /// <summary>
        /// 协议
        /// </summary>
        public string Protocol { get; private set; }

        public HttpRequest(StreamReader sr)
        {
            string startLine = sr.ReadLine();
            if (startLine != null)
            {
                // Fields are split on single spaces, so "GET /next HTTP/1.1" gives GET, /next and
                // HTTP/1.1, and a missing second or third field becomes "NA"; when the stream ends
                // before any line is read, all three properties stay null.
                var split = startLine.Split(' ');
                Method = split[0];
                Url = split.Length > 1 ? split[1] : "NA";
                Protocol = split.Length > 2 ? split[2] : "NA";
            }
        }
    }
}
