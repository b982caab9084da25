/*
 * Downloads remote images into Constant.designInkPath. SetImg decodes a picture URL into an
 * in-memory BitmapImage, while SetImg2 saves it through Download and returns the file path.
 * Download continues a partly written local file by requesting only the missing byte range and
 * reports success as a bool. Each saved name starts with a fresh GUID followed by "hand" or
 * "image", so separate calls get separate files. The thread members act on the thread that
 * GetWebImg creates and starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Controls;
using SolreVia;
using SolreVia.Common;

namespace SolreVia.Server
{
    public class GetWebImgServer
    {
        public System.Action<bool> M_Action_LoginOut;
        public System.Action<WebCatUser> M_Action_GetWebCatUser;
        public System.Action<WebCatUser> M_Action_GetLoginUser;
        Thread t1;
        public bool isBreakLinkPhone = false;
        public bool isBreakUserLogin = false;


        public void GetWebImg(string url)
        {
            t1 = new Thread(() =>
                {


                });

            t1.IsBackground = true;
            t1.Start();
        }


        /// <summary>
        /// 获取图片并将其转为bitmapImage
        /// </summary>
        /// <param name="picUrl"></param>
        /// <returns></returns>
        public System.Windows.Media.Imaging.BitmapImage SetImg(string picUrl, bool IsHand)
        {
            Random rnd1 = new Random();
            DateTime dt = DateTime.Now;

            String fileName = "aa.jpeg";
            if (IsHand)
            {
                fileName = "hand.jpeg";
            }
            else
            {
                fileName = "image.jpeg";
            }
            // Path.Combine adds only the GUID, and the suffix is appended with no separator,
            // giving e.g. <designInkPath>\<guid>hand.jpeg.
            String path = Path.Combine(Constant.designInkPath, Guid.NewGuid().ToString());
            System.Windows.Media.Imaging.BitmapImage bitmapImg = null;
            try
            {
                // A null or empty URL skips the download and returns null.
                if (!string.IsNullOrEmpty(picUrl))
                {
                    WebClient client = new WebClient();
                    path = path + fileName;
                    client.DownloadFile(picUrl, path);
                    // The bytes are read fully and the reader is closed before decoding, so the
                    // BitmapImage draws from a MemoryStream rather than from the open file.
                    BinaryReader br = new BinaryReader(File.Open(path, FileMode.Open));
                    FileInfo fileInfo = new FileInfo(path);
                    byte[] bytes = br.ReadBytes((int)fileInfo.Length);
                    br.Close();
                    bitmapImg = new System.Windows.Media.Imaging.BitmapImage();
                    bitmapImg.BeginInit();
                    bitmapImg.StreamSource = new MemoryStream(bytes);
                    bitmapImg.EndInit();
                }
            }
            catch (Exception)
            {

            }

            // Failures are swallowed, so null means either no URL or an error during download or
            // decoding.
            return bitmapImg;
        }

        /// <summary>
        /// Uses the same naming as SetImg but with .png. Returns the saved path only when Download
        /// reports success, otherwise null.
        /// </summary>
        public string SetImg2(string picUrl, bool IsHand)
        {
            System.Random rnd1 = new Random();
            DateTime dt = DateTime.Now;

            String fileName = "aa.png";
            if (IsHand)
            {
                fileName = "hand.png";
            }
            else
            {
                fileName = "image.png";
            }
            String fielName1 = Guid.NewGuid().ToString();
            String path = Path.Combine(Constant.designInkPath, fielName1);
            string fileNewName = null;
            if (!string.IsNullOrEmpty(picUrl))
            {
                path = path + fileName;
                if (Download(picUrl, path))
                {
                    fileNewName = path;
                }
            }
            return fileNewName;
        }

        /// <summary>
        /// When localfile exists, OpenWrite opens it at position 0, and seeking by its length from
        /// there lands at the end. The request then asks the server for bytes from that offset: a
        /// 300-byte partial file requests from byte 300 and appends what follows. A missing file is
        /// created and fetched whole.
        /// </summary>
        public bool Download(string url, string localfile)
        {
            bool flag = false;
            long startPosition = 0;
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            Stream stream = null;
            FileStream fs = null;

            if (File.Exists(localfile))
            {
                fs = File.OpenWrite(localfile);
                startPosition = fs.Length;
                fs.Seek(startPosition, SeekOrigin.Current);
            }
            else
            {
                fs = new FileStream(localfile, FileMode.Create);
                startPosition = 0;
            }
            try
            {
                System.Net.ServicePointManager.DefaultConnectionLimit = 200;//定义最大连接数
                request = (HttpWebRequest)WebRequest.Create(url);
                // Allows 60 seconds to obtain the response, after which the body is read in
                // 512-byte chunks.
                request.Timeout = 60000;
                if (startPosition > 0)
                {
                    request.AddRange((int)startPosition);
                }

                response = (HttpWebResponse)request.GetResponse();
                stream = response.GetResponseStream();
                byte[] buffer = new byte[512];
                int length = stream.Read(buffer, 0, buffer.Length);
                while (length > 0)
                {
                    //文件写入  
                    fs.Write(buffer, 0, length);
                    length = stream.Read(buffer, 0, buffer.Length);
                }
                // Success means the body was read to its end without an exception; an empty body
                // also counts.
                flag = true;
            }
            catch (Exception ex)
            {
                LogHelper.Info("获取用户头像出现错误：" + ex.Message);
                flag = false;
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
                if (fs != null)
                {
                    fs.Close();
                    fs.Dispose();
                }
                if (response != null)
                {
                    response.Close();
                }
                if (request != null)
                {
                    request.Abort();
                }
            }
            return flag;
        }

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
            if (t1 != null && (t1.ThreadState & ThreadState.Unstarted) != 0)
            {
                t1.Start();
            }
        }

        /// <summary>
        /// Reads t1 without a null check, so GetWebImg must have run first.
        /// </summary>
        public ThreadState Status
        {
            get
            {
                return t1.ThreadState; 
            }
        }
    }
}
