/*
 * Static helpers for simple HTTP GET and POST requests, plus formatting of byte counts and time
 * spans for the download progress reports. Neither request method throws; a failure before the
 * body is read gives an empty string.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace JaldeLia.Update.Common.Download
{
    public  class HttpHelper
    {
        /// <summary>
        /// Http get请求
        /// </summary>
        /// <param name="url"></param>
        /// <returns></returns>
        public static string HttpGet(string url)
        {
            // Starts empty, so any failure before ReadToEnd returns an empty string.
            string result = string.Empty;
            try
            {
                HttpWebRequest req = WebRequest.Create(url) as HttpWebRequest;
                req.Method = "GET";

                HttpWebResponse resp = req.GetResponse() as HttpWebResponse;
                using (Stream stream = resp.GetResponseStream())
                {
                    StreamReader sr = new StreamReader(stream, Encoding.UTF8);
                    result = sr.ReadToEnd();
                    sr.Close();
                }
                resp.Close();

                /*
                 * ejoson: {"code":"SVR_ERROR_FILE","desc":"文件不存在"}
                 */
                JObject resultJson = JObject.Parse(result);
                // A JSON object with a "code" property is taken as a server error reply and turned
                // into an empty result. If the body is not a JSON object, Parse throws and the
                // catch leaves the raw body as the result.
                if (resultJson != null)
                {
                    JToken data = resultJson["code"];
                    if (data != null)
                    {
                        result = string.Empty;
                    }
                }
            }
            catch (Exception e)
            {
            }
            return result;
        }

        /// <summary>
        /// Http Post请求
        /// </summary>
        /// <param name="url"></param>
        /// <param name="postDataStr"></param>
        /// <returns></returns>
        public static string HttpPost(string url, string postDataStr)
        {
            // Sends postDataStr as UTF-8 form data with an explicit Content-Length and returns the
            // UTF-8 body. Any failure gives an empty string, and unlike HttpGet no error body is
            // checked.
            string result = string.Empty;
            try
            {
                byte[] data = Encoding.UTF8.GetBytes(postDataStr);
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                req.ContentLength = data.Length;

                using (Stream outStream = req.GetRequestStream())
                {
                    outStream.Write(data, 0, data.Length);
                }

                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                using (StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                {
                    result = sr.ReadToEnd();
                }
            }
            catch (Exception e)
            {
            }
            return result;
        }

        /// <summary>
        /// 获取时间字符串
        /// </summary>
        /// <param name="time"></param> 
        /// <returns></returns>
        public static string GetTimeStr(TimeSpan time)
        {
            // Spans over 3 days give a fixed message. Otherwise only hours, minutes and seconds
            // are shown and whole days are dropped, so 1 day 2 h 5 min reads 02:05:00.
            if (time.TotalDays > 3)
            {
                return "超过3天";
            }
            return string.Format("{0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
        }

        /// <summary>
        /// 获取文件大小字符串
        /// </summary>
        /// <param name="fileSize"></param>
        /// <returns></returns>
        public static string GetByteSizeStr(long fileSize)
        {
            // Uses 1024-based units with two decimals: 500 gives "500.00 Byte", 1536 gives "1.50
            // K" and 5,242,880 gives "5.00 M".
            var size = "";

            long byteSize = fileSize;

            if (byteSize < 1024d)
            {
                size = byteSize.ToString("F2") + " Byte";
            }
            else if (byteSize >= 1024d && byteSize < 1048576)
            {
                double kbsize = byteSize / 1024d;
                size = kbsize.ToString("F2") + " K";
            }
            else if (byteSize >= 1048576 && byteSize < 1073741824)
            {
                double mbsize = byteSize / 1024.0 / 1024.0;
                size = mbsize.ToString("F2") + " M";
            }
            else if (byteSize >= 1073741824)
            {
                double mbsize = byteSize / 1024.0 / 1024.0 / 1024.0;
                size = mbsize.ToString("F2") + " G";
            }
            return size;
        }
    }
}
