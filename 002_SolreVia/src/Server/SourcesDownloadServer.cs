/*
 * Fetches a remote file on a background thread and reports the local path, or an empty string on
 * any exception, through M_Action_LoadComplete. DownloadFile returns at once, and the callback
 * runs on that worker thread, so a caller that updates UI must marshal back itself.
 */
using System;
using System.IO;
using System.Net;
using System.Threading;
using SolreVia.Common;

namespace SolreVia.Server
{
    /// <summary>
    /// 下载资源文件；完成后 M_Action_LoadComplete 收到文件路径，失败时收到空字符串
    /// </summary>
    public class SourcesDownloadServer
    {
        public Action<string> M_Action_LoadComplete;

        public void DownloadFile(string url, string path)
        {
            Thread t1 = new Thread(() =>
            {
                string result = path;
                try
                {
                    if (!File.Exists(path))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(path));
                        using (WebClient client = new WebClient())
                        {
                            // Writing to path plus ".tmp" and moving it afterwards means the final
                            // name only appears once the whole download has succeeded; if a file
                            // already exists at path, it is reported as done without downloading.
                            client.DownloadFile(url, path + ".tmp");
                        }
                        File.Move(path + ".tmp", path);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Info("下载资源出现错误：" + url + "|" + ex.Message);
                    result = string.Empty;
                }
                if (M_Action_LoadComplete != null)
                {
                    M_Action_LoadComplete(result);
                }
            });
            t1.IsBackground = true;
            t1.Start();
        }
    }
}
