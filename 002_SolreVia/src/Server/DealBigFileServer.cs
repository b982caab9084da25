/*
 * Copies a file on a background thread in 1 MiB chunks, and falls back to File.Copy with overwrite
 * if the chunked copy throws. It reports the outcome through M_Action_CopyFile, as true with an
 * empty message or as false with the error text, which is also logged.
 */
using System;
using System.Linq;
using System.IO;
using SolreVia.Common;
using System.Threading;

namespace SolreVia.Server
{
    /// <summary>
    /// 大文件处理类
    /// </summary>
    public class DealBigFileServer
    {
        public Action<bool, string> M_Action_CopyFile;

        private Thread t1;

        /// <summary>
        /// 分块复制
        /// </summary>
        /// <param name="fromPath"></param>
        /// <param name="toPath"></param>
        public void Copy(string fromPath, string toPath)
        {
            t1 = new Thread(() =>
                {
                    try
                    {
                        #region 分块复制
                        // 1048576 bytes is 1 MiB, and the return value is ignored because CopyFile
                        // either returns true or throws.
                        CopyFile(fromPath, toPath, 1048576);
                        M_Action_CopyFile(true, "");
                        #endregion
                    }
                    catch
                    {
                        try
                        {
                            System.IO.File.Copy(fromPath, toPath, true);
                            M_Action_CopyFile(true, "");
                        }
                        catch (Exception ex)
                        {
                            M_Action_CopyFile(false, "导出失败，原因：" + ex.Message);
                            LogHelper.Info("导出失败，原因：" + ex.Message);
                        }
                    }
                });
            t1.Start();

        }
        /// <summary>
        /// 分块复制
        /// </summary>
        /// <param name="fromPath"></param>
        /// <param name="toPath"></param>
        private bool CopyFile(string fromPath, string toPath, int eachReadLength)
        {
            // FileMode.Create creates or truncates toPath, and an open failure here sends Copy
            // into its File.Copy fallback.
            using (var fromStream = new FileStream(fromPath, FileMode.Open, FileAccess.Read))
            using (var toStream = new FileStream(toPath, FileMode.Create, FileAccess.Write))
            {
                int readCount = 0;
                // Files of 7 bytes or fewer, including empty ones, are copied with a single read
                // into a buffer of their exact length.
                if (fromStream.Length > 7)
                {
                    byte[] bt = new byte[eachReadLength];
                    long leftLength = 0;
                    // Copies whole chunks while at least one full chunk remains. For a 2.5 MiB
                    // file, two chunks are copied, leftLength ends at 2 MiB, and the remaining 0.5
                    // MiB goes to the tail read.
                    while (leftLength <= fromStream.Length - eachReadLength)
                    {
                        readCount = fromStream.Read(bt, 0, eachReadLength);
                        fromStream.Flush();
                        toStream.Write(bt, 0, eachReadLength);
                        toStream.Flush();
                        // Keeps the write offset equal to the read offset so each chunk lands at
                        // its source position.
                        toStream.Position = fromStream.Position;
                        leftLength += readCount;
                    }
                    // After the loop the remainder is less than one chunk, so the cast to int
                    // cannot overflow. A file under 1 MiB skips the loop and is copied whole here.
                    int lastLength = (int)(fromStream.Length - leftLength);
                    readCount = fromStream.Read(bt, 0, lastLength);
                    fromStream.Flush();
                    toStream.Write(bt, 0, lastLength);
                    toStream.Flush();
                }
                else
                {
                    byte[] bt = new byte[fromStream.Length];
                    fromStream.Read(bt, 0, bt.Length);
                    fromStream.Flush();
                    toStream.Write(bt, 0, bt.Length);
                    toStream.Flush();
                }
                fromStream.Close();
                toStream.Close();
                return true;
            }
        }
    }
}
