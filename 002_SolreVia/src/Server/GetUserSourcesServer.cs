/*
 * Runs a background polling loop that asks the server for the first device user's resources tied
 * to this machine's MAC address. It polls every 2.4 seconds, but only while a network link and at
 * least one device user exist. Each resource still marked with downLoadStatus "0" is downloaded
 * into Constant.webcatUserPath. Data is written to a ".tmp" sibling and renamed only after a
 * non-empty download, and a file already on disk skips the download. Once a resource is in place,
 * the server is told its id is downloaded and M_Action_DealUserSources receives the local path and
 * a kind number. The loop ends when isBreak is set, and Suspend, Resume and Stop act on the same
 * thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Controls;
using SolreVia;
using SolreVia.Common;

namespace SolreVia.Server
{
    public class GetUserSourcesServer
    {
        /// <summary>
        /// Receives the parsed reply of every poll, or null when GetjsonModel yields null. It is
        /// invoked without a null check, so it must be assigned before GetUserSources runs;
        /// otherwise each pass throws and only the log records it.
        /// </summary>
        public System.Action<UserSourceResultJson> M_Action_DealUserSourceResul;
        /// <summary>
        /// Receives the local path of each resource that became available and its kind: 2 for
        /// resourceType "2" (.mp4), 1 for every other type (.jpg).
        /// </summary>
        public System.Action<string, int> M_Action_DealUserSources;
        Thread t1;
        /// <summary>
        /// Checked once per pass, so setting it lets the current pass and its sleep finish before
        /// the thread exits.
        /// </summary>
        public bool isBreak = false;
        /// <summary>
        /// 获取用户资源
        /// </summary>
        public void GetUserSources()
        {
            // Calling GetUserSources again replaces t1 with a new thread, while the earlier thread
            // keeps polling until isBreak is set.
            t1 = new Thread(() =>
             {
                 while (!isBreak)
                 {
                     // Without a network link or a device user the pass only sleeps, so polling
                     // picks up again by itself once both are present.
                     if (Constant.isNetLink && Constant.userList.Count > 0)
                     {
                         try
                         {
                             List<SourcesJson> sourcesJson = new List<SourcesJson>();
                             ///获取后台待下载资源集合，若大于0，则逐步下载
                             string url = Constant.RedirectUrl + "/micro/resource/find/?userId=" + Constant.userList[0].UserId + "&micAddress=" + Constant.MacAdress;
                             // Only entry 0 of Constant.userList is queried, and the MAC address
                             // ties the query to this machine.
                             UserSourceResultJson userSource = ServiceHelper.GetjsonModel<UserSourceResultJson>(ServiceHelper.GetJson(url));
                             if (userSource != null)
                             {
                                 M_Action_DealUserSourceResul(userSource);
                                 if (userSource.result != null)
                                 {
                                     // The inner result array is copied into a list before the
                                     // loop walks it.
                                     sourcesJson = userSource.result.result.ToList();
                                     if (sourcesJson.Count > 0)
                                     {
                                         // Constant.userList is rechecked for each resource, so if
                                         // the list empties mid-batch the remaining items are
                                         // skipped.
                                         foreach (SourcesJson s in sourcesJson)
                                         {
                                             //单一下载资源
                                             if (s.downLoadStatus == "0" && Constant.userList.Count > 0)
                                             {
                                                 // flag stays true unless a download fails or yields
                                                 // no bytes. As a result, a file that already exists
                                                 // on disk counts as success and is reported to the
                                                 // server and to M_Action_DealUserSources again.
                                                 bool flag = true;
                                                 LogHelper.Info("资源ID" + s.id + "的downLoadStatus状态为0，开始获取");
                                                 int k = 1;
                                                 // Example: id "42" with resourceType "1" gives
                                                 // <webcatUserPath>\42.jpg and k = 1, while
                                                 // resourceType "2" gives 42.mp4 and k = 2.
                                                 String path = Path.Combine(Constant.webcatUserPath, s.id + ".jpg");
                                                 if (s.resourceType == "2")
                                                 {
                                                     k = 2;
                                                     path = Path.Combine(Constant.webcatUserPath, s.id + ".mp4");
                                                 }
                                                 // The id comes from the server reply, so the
                                                 // combined path must resolve inside the user folder
                                                 // before anything is written. An item that fails
                                                 // this check is skipped with no status update.
                                                 if (!IsInsideFolder(Constant.webcatUserPath, path))
                                                 {
                                                     LogHelper.Info("资源ID" + s.id + "的文件路径无效，跳过");
                                                     continue;
                                                 }
                                                 if (!File.Exists(path))
                                                 {
                                                     LogHelper.Info("开始下载到本地文件:" + path);
                                                     HttpWebRequest Request = null;
                                                     HttpWebResponse Response = null;
                                                     Stream responseStream = null;
                                                     // FileMode.Create truncates any ".tmp" file left by
                                                     // an earlier failed pass.
                                                     using (System.IO.FileStream fs = new FileStream(path + ".tmp", FileMode.Create))
                                                     {
                                                         long contentLength = 0;
                                                         try
                                                         {
                                                             // This sets the process-wide default limit, which
                                                             // applies to other HTTP requests in the application
                                                             // as well.
                                                             System.Net.ServicePointManager.DefaultConnectionLimit = 200;//定义最大连接数
                                                             Request = (HttpWebRequest)WebRequest.Create(s.resourcePath);
                                                             Response = (HttpWebResponse)Request.GetResponse();
                                                             //获取从服务器返回的数据的流
                                                             responseStream = Response.GetResponseStream();
                                                             byte[] bytes = new byte[1024];
                                                             int streamContentLength = responseStream.Read(bytes, 0, bytes.Length);
                                                             // Copies the body in 1024-byte chunks until Read
                                                             // returns 0, so contentLength ends as the total
                                                             // number of bytes written.
                                                             while (streamContentLength > 0)
                                                             {
                                                                 contentLength = streamContentLength + contentLength;
                                                                 //将Response中的数据写入到本地文件
                                                                 fs.Write(bytes, 0, streamContentLength);
                                                                 streamContentLength = responseStream.Read(bytes, 0, bytes.Length);
                                                             }
                                                             // An empty body counts as failure, so a zero-byte
                                                             // file never takes the final name.
                                                             if (contentLength <= 0)
                                                             {
                                                                 flag = false;
                                                             }
                                                         }
                                                         catch (Exception ex)
                                                         {
                                                             flag = false;
                                                             LogHelper.Info("下载资源ID" + s.id + "出现错误:" + ex.Message);
                                                         }
                                                         finally
                                                         {
                                                             if (responseStream != null)
                                                             {
                                                                 //关闭流
                                                                 responseStream.Close();
                                                             }
                                                             if (fs != null)
                                                             {
                                                                 //关闭流
                                                                 fs.Close();
                                                             }
                                                             if (Response != null)
                                                             {
                                                                 //关闭流
                                                                 Response.Close();
                                                             }
                                                             if (Request != null)
                                                             {
                                                                 //关闭请求
                                                                 Request.Abort();
                                                             }
                                                         }
                                                     }
                                                     // The rename or delete runs after the using block
                                                     // has closed the file stream. A failed download
                                                     // leaves no temporary file behind.
                                                     if (!flag)
                                                     {
                                                         File.Delete(path + ".tmp");
                                                     }
                                                     else
                                                     {
                                                         File.Move(path + ".tmp", path);
                                                     }
                                                 }
                                                 //更新下载资源状态
                                                 LogHelper.Info("更新资源ID" + s.id + "的downLoadStatus状态为1");
                                                 // Only success reports the id to the server. After a
                                                 // failure the status stays "0" on the server, so the
                                                 // next poll retries that resource.
                                                 if (flag) //如果成功获取资源文件
                                                 {
                                                     // The status update is sent before the callback, and
                                                     // its reply text is not examined.
                                                     UpdateSoureDownloadStatus(s.id);
                                                     LogHelper.Info("在白板上加载文件:" + path);
                                                     M_Action_DealUserSources(path, k);
                                                 }
                                             }
                                         }
                                     }
                                 }
                             }
                             else
                             {
                                 M_Action_DealUserSourceResul(null);
                             }
                         }
                         catch (Exception ex)
                         {
                             // Any failure in a pass, including one thrown by a callback, is
                             // logged and the loop continues after the sleep.
                             LogHelper.Info("获取用户资源出现错误:" + ex.Message);
                         }
                     }
                     // The 2400 ms pause runs on every pass, whether or not the pass did any work.
                     Thread.Sleep(2400);
                 }
             });

            // As a background thread it does not keep the process alive when the application
            // exits.
            t1.IsBackground = true;
            t1.Start();
        }

        private static bool IsInsideFolder(string baseFolder, string path)
        {
            try
            {
                string root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
                if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    root += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(path);
                return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 更新已下载的资源
        /// </summary>
        /// <param name="id"></param>
        private string UpdateSoureDownloadStatus(string id)
        {
            ///更新已下载资源（仅以Url形式上传到后台）
            string url = Constant.RedirectUrl + "/micro/resource/update/?ids=" + id;
            // Sends a GET with the id as the ids value and returns the raw reply text, which
            // GetUserSources ignores.
            return ServiceHelper.GetJson(url);
        }

        /// <summary>
        /// Suspend, Resume and Stop act on the thread created by the latest GetUserSources call and
        /// do nothing before the first call.
        /// </summary>
        public void Suspend()
        {
            if (t1 != null)
            {
                t1.Suspend();
            }
        }

        public void Resume()
        {
            if (t1 != null)
            {
                t1.Resume();
            }
        }

        public void Stop()
        { 
            if (t1 != null)
            { 
                t1.Abort();
            }
        }

        public void Start()
        {
            // Starts t1 only while it is still Unstarted. This avoids Thread.Start throwing on a
            // thread that is running or finished, such as the one GetUserSources has already
            // started.
            if (t1 != null && (t1.ThreadState & ThreadState.Unstarted) != 0)
            {
                t1.Start();
            }
        }
    }
}
