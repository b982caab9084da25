/*
 * Downloads one file over HTTP as a single sequential stream and assembles it on disk through a
 * producer/consumer queue. StartDownload stores the arguments and queues DownloadNew. DownloadNew
 * builds the URL through GetFileUrl, starts the once-a-second Progress reporter if a handler is
 * attached, queues the WriteFile consumer, then runs Download on its own pool thread for the whole
 * file. Download reads the response body in pieces of up to 50 KB and queues each with its offset.
 * WriteFile writes the pieces in place and raises DownloadCompleted when the written count reaches
 * the expected size; cancel, pause and failure pass between threads as shared flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using JaldeLia.Update.Common.Download;
using JaldeLia.Update.Models;
using JaldeLia.Update.Models.Download;

namespace JaldeLia.Update.Common.Download
{
    public class HttpDownloadHelper : IDownloadHelper
    {
        /// <summary>
        /// Local output path; WriteFile creates or overwrites this file.
        /// </summary>
        private string fileName = null;
        /// <summary>
        /// Expected byte count from UpdateFileInfo.Size; it sets how much Download reads and when
        /// WriteFile reports success.
        /// </summary>
        private long fileSize = 0;

        private string ipaddress = null;
        private int downloadPort = 0;

        /// <summary>
        /// Set from outside to stop. Download returns silently, WriteFile reports CancelDownload
        /// and Progress ends.
        /// </summary>
        public bool IsCancelDownload
        {
            get;
            set;
        }

        /// <summary>
        /// While true, Download and Progress wait in 50 ms steps; WriteFile keeps writing pieces
        /// already queued.
        /// </summary>
        public bool IsPauseDownload
        {
            get;
            set;
        }


        private UpdateFileInfo fileInfo = null;

        private string fsFileName = string.Empty;

        /// <summary>
        /// Static, so the lock is shared by every HttpDownloadHelper instance.
        /// </summary>
        static object lockObj = new object();

        /// <summary>
        /// Cleared when the connection, a read or an early end of stream fails; WriteFile then
        /// reports Fail.
        /// </summary>
        private bool isSuccessDownload = true;

        /// <summary>
        /// Backing delegate for completion; the public event only forwards add and remove to it.
        /// </summary>
        private event DownloadCompletedHandel DownloadCompletedEventKey;

        public event DownloadCompletedHandel DownloadCompleted
        {
            add { DownloadCompletedEventKey += value; }
            remove { DownloadCompletedEventKey -= value; }
        }

        /// <summary>
        /// Backing delegate for progress; whether it has handlers when DownloadNew runs decides if
        /// Progress is started.
        /// </summary>
        private event DownloadProgressHandel DownloadProgressEventKey;

        public event DownloadProgressHandel DownloadProgress
        {
            add { DownloadProgressEventKey += value; }
            remove { DownloadProgressEventKey -= value; }
        }

        public HttpDownloadHelper()
        {
            IsCancelDownload = false;
            IsPauseDownload = false;
        }

        /// <summary>
        /// Only stores the arguments and queues DownloadNew, so it returns before any network work.
        /// fileInfo.Size is read here, so a null fileInfo throws in the caller.
        /// </summary>
        public void StartDownload(string fileName, string ipAddress, int downloadPort, UpdateFileInfo fileInfo)
        {
            this.fileInfo = fileInfo;

            this.fileName = fileName;
            this.fileSize = fileInfo.Size;

            this.ipaddress = ipAddress;
            this.downloadPort = downloadPort;

            ThreadPool.QueueUserWorkItem(new WaitCallback(DownloadNew));
        }

        /// <summary>
        /// Cleared by WriteFile on an IO error so that Download stops reading.
        /// </summary>
        private bool isSuccessWriteFile = true;
        private bool isWriteFile = true;

        /// <summary>
        /// Full download address built in DownloadNew and read by Download.
        /// </summary>
        string url = string.Empty;

        private void DownloadNew(object obj)
        {
            if (fileInfo == null)
            {
                OnDownloadCompleted(DownloadStatus.Fail);
                return;
            }

            UpdateFileInfo info = fileInfo;
            
            try
            {
                // Any exception while building the URL ends the download as Fail before the file
                // is created.
                this.url = GetFileUrl.GetFileDownloadUrl(this.ipaddress, this.downloadPort, info.FileUrlMappingId);
            }
            catch (Exception ex)
            {
                OnDownloadCompleted(DownloadStatus.Fail);
                return;
            }

            if (DownloadProgressEventKey != null)
            {
                ThreadPool.QueueUserWorkItem(new WaitCallback(Progress));
            }

            // Sets the process-wide default limit on concurrent connections per host, affecting
            // every HttpWebRequest in the application.
            ServicePointManager.DefaultConnectionLimit = 512;

            long perSize = 1024 * 500;
            int threadCount = 1;
            if (threadCount * perSize > this.fileSize)
            {
                threadCount = (int)(fileSize / perSize);
                if (fileSize % perSize > 0)
                {
                    threadCount += 1;
                }
            }
            else
            {
                perSize = this.fileSize / threadCount;
            }

            downloadArgs = new Queue<DownloadArg>();

            ThreadPool.QueueUserWorkItem(new WaitCallback(WriteFile));

            // One range covers the whole file, and Download runs directly on this pool thread
            // rather than being queued.
            DownloadArg arg = new DownloadArg();

            arg.Offset = 0;
            arg.Length = this.fileSize;

            Download(arg);
        }

        /// <summary>
        /// Opens one GET request and reads the body in order. A connection error, a read error or a
        /// stream that ends early clears isSuccessDownload so WriteFile reports Fail.
        /// </summary>
        void Download(object obj)
        {
            DownloadArg arg = obj as DownloadArg;
            if (arg == null)
            {
                return;
            }
            long perSize = 1024 * 50;
            byte[] buffer;

            long offset = arg.Offset;
            long len = arg.Length;

            long sum = 0;

            // A file smaller than 50 KB is read into a single buffer of its exact size.
            if (len < perSize)
            {
                perSize = len;
            }

            HttpWebRequest request = null;

            Stream readStream = null;

            try
            {
                request = HttpWebRequest.Create(this.url) as HttpWebRequest;
                readStream = request.GetResponse().GetResponseStream();
            }
            catch (Exception ex)
            {
                isSuccessDownload = false;
                return;
            }
           
            int readLen = 0;

            // The using disposes the response stream on every exit from the loop, including the
            // early returns.
            using (readStream)
            while (perSize > 0)
            {
                if (IsCancelDownload)
                {
                    return;
                }
                if (!isSuccessWriteFile)
                {
                    return;
                }
                if (!isSuccessDownload)
                {
                    return;
                }
                if (IsPauseDownload)
                {
                    System.Threading.Thread.Sleep(50);
                    continue;
                }
                try
                {
                    buffer = new byte[perSize];

                    // Read may return fewer bytes than requested, so only readLen bytes are copied
                    // and queued, keeping offsets contiguous. Example: asking for 51,200 and
                    // receiving 8,192 queues 8,192 bytes at offset 0, and the next piece starts at
                    // 8,192.
                    readLen = readStream.Read(buffer, 0, (int)perSize);

                    // A zero-byte read means the server closed the stream before len bytes
                    // arrived, which counts as a failed download.
                    if (readLen == 0)
                    {
                        isSuccessDownload = false;
                        return;
                    }

                    byte[] bf = new byte[readLen];
                    System.Array.Copy(buffer, 0, bf, 0, readLen);

                    QueueData(bf, offset);

                    System.Threading.Thread.Sleep(1);
                }
                catch (Exception ex)
                {
                    isSuccessDownload = false;
                    return;
                }

                // Position advances by the bytes actually read, matching what was queued.
                sum = sum + readLen;
                offset = offset + readLen;

                if (len > sum)
                {
                    // The next read is capped at the bytes still missing. Example: with len
                    // 120,000 after 102,400 bytes read, the next request asks for 17,600.
                    perSize = len - sum > perSize ? perSize : len - sum;
                }
                else
                {
                    perSize = 0;
                }
            }
        }

        /// <summary>
        /// Queue of read pieces between Download and WriteFile; it is touched only under lockObj.
        /// </summary>
        Queue<DownloadArg> downloadArgs = null;

        void QueueData(byte[] buffer, long offset)
        {
            lock (lockObj)
            {
                downloadArgs.Enqueue(new DownloadArg
                {
                    Data = buffer,
                    Offset = offset,
                    Length = buffer.Length
                });
            }
        }

        /// <summary>
        /// Single consumer. It pre-sizes the file, writes each dequeued piece at its offset and
        /// adds its length to downloadSize, raising completion for success, cancel, read failure
        /// and write errors.
        /// </summary>
        void WriteFile(object obj)
        {
            FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            
            fs.SetLength(fileSize);

            DownloadArg arg = null;

            while (isWriteFile)
            {
                if (IsCancelDownload)
                {
                    OnDownloadCompleted(DownloadStatus.CancelDownload);
                    break;
                }
                if (!isSuccessDownload)
                {
                    OnDownloadCompleted(DownloadStatus.Fail, fileName);
                    break;
                }
                if (downloadArgs == null)
                {
                    System.Threading.Thread.Sleep(10);
                    continue;
                }

                lock (lockObj)
                {
                    if (downloadArgs.Count == 0)
                    {
                        arg = null;
                    }
                    else
                    {
                        try
                        {
                            arg = downloadArgs.Dequeue();
                        }
                        catch
                        {
                            arg = null;
                        }
                    }
                }
                // With nothing dequeued it waits unless all bytes are counted, so a zero-byte file
                // is reported as Success at once.
                if (arg == null && downloadSize < this.fileSize)
                {
                    System.Threading.Thread.Sleep(10);
                    continue;
                }

                try
                {
                    if (arg != null)
                    {
                        fs.Seek(arg.Offset, SeekOrigin.Begin);
                        fs.Write(arg.Data, 0, arg.Data.Length);

                        downloadSize += arg.Length;
                    }
                }
                catch (Exception ex)
                {
                    isSuccessWriteFile = false;
                    OnDownloadCompleted(DownloadStatus.IoException, fileName);
                    break;
                }

                // Success needs the byte count to match fileSize exactly; a server body longer or
                // shorter than Size never reaches it.
                if (downloadSize == this.fileSize)
                {
                    fs.Flush();
                    fs.Close();
                    OnDownloadCompleted(DownloadStatus.Success, fileName);
                    return;
                }

                System.Threading.Thread.Sleep(1);
            }
            // Reached on cancel, fail or IO error; the file is closed with the length set at the
            // start.
            fs.Flush();
            fs.Close();
        }

        bool isDownloadCompleted = false;

        void Progress(object obj)
        {
            DownloadProgressEventArgs args = new DownloadProgressEventArgs();

            args.FileSize = this.fileSize;
            args.FileSizeStr = HttpHelper.GetByteSizeStr(this.fileSize);

            Stopwatch time = new Stopwatch();
            time.Start();

            long lastDownloadSize = 0;
            long nowSpeed = 0;
            long nowDownloadSize = 0;

            while (true)
            {
                if (IsCancelDownload)
                {
                    break;
                }
                if (isExit)
                {
                    break;
                }
                if (IsPauseDownload)
                {
                    System.Threading.Thread.Sleep(50);
                    continue;
                }

                nowDownloadSize = downloadSize;

                args.DownloadSize = nowDownloadSize;
                args.DownloadSizeStr = HttpHelper.GetByteSizeStr(nowDownloadSize);

                // Speed is the byte difference since the previous report, about one second
                // earlier.
                nowSpeed = nowDownloadSize - lastDownloadSize;
                lastDownloadSize = nowDownloadSize;

                args.DownloadSpeed = string.Format("{0}/s", HttpHelper.GetByteSizeStr(nowSpeed));

                TimeSpan span = time.Elapsed;
                args.DownloadTime = Convert.ToInt64(span.TotalSeconds);
                args.DownloadTimeStr = HttpHelper.GetTimeStr(span);

                long remainSize = fileSize - nowDownloadSize;
                if (remainSize <= 0)
                {
                    args.DownloadPercent = 100;
                    args.RemainTime = 0;
                    args.TotalTime = args.DownloadTime;
                }
                else
                {
                    // Example: 600,000 of 2,400,000 bytes gives 25 percent. At 300,000 bytes per
                    // second the remaining 1,800,000 bytes give a RemainTime of 6 seconds.
                    args.DownloadPercent = (int)(nowDownloadSize * 100 / fileSize);

                    if (nowSpeed == 0)
                    {
                        // When nothing arrived in the last interval, a fixed 8,640,000-second
                        // estimate is shown, which GetTimeStr renders as its over-3-days text.
                        long infinity = 60 * 60 * 24 * 100;
                        args.RemainTime = infinity;
                        args.TotalTime = infinity + args.DownloadTime;
                    }
                    else
                    {
                        long remainTime = remainSize / nowSpeed;
                        args.RemainTime = remainTime;
                        args.TotalTime = remainTime + args.DownloadTime;
                    }
                }

                args.RemainTimeStr = HttpHelper.GetTimeStr(TimeSpan.FromSeconds(args.RemainTime));
                args.TotalTimeStr = HttpHelper.GetTimeStr(TimeSpan.FromSeconds(args.TotalTime));

                if (DownloadProgressEventKey != null)
                {
                    DownloadProgressEventKey(this, args);
                }

                if (remainSize <= 0)
                {
                    break;
                }

                System.Threading.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Set by OnDownloadCompleted, so Progress stops after any outcome.
        /// </summary>
        bool isExit = false;

        /// <summary>
        /// Raises the completion event on the calling pool thread; hint is the local path only for
        /// outcomes raised by WriteFile other than cancel.
        /// </summary>
        void OnDownloadCompleted(DownloadStatus status, string hint = null)
        {
            isExit = true;

            if (DownloadCompletedEventKey != null)
            {
                DownloadCompletedEventArgs eventArgs = new DownloadCompletedEventArgs();

                eventArgs.Status = status;
                eventArgs.Hint = hint;

                DownloadCompletedEventKey(this, eventArgs);
            }
        }

        /// <summary>
        /// Bytes written so far; WriteFile updates it and Progress reads it.
        /// </summary>
        long downloadSize = 0;
    }
}
