/*
 * Downloads one file from a FastDFS storage node in parallel byte ranges and assembles it on disk.
 * StartDownload records the target path, size and server, then queues DownloadNew on the thread
 * pool. DownloadNew resolves the endpoint, initializes the client, splits the file into up to 20
 * ranges and queues one Download worker per range, one WriteFile consumer and, when a progress
 * handler is attached, a Progress reporter. Workers fetch 2 KB pieces and put them on a shared
 * queue under lockObj. WriteFile writes each piece at its offset and raises DownloadCompleted once
 * the written byte count equals the expected size, while cancel, pause and failure pass between
 * threads as shared flags that each loop polls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FastDFS.Client;
using System.Net;
using JaldeLia.Update.Models.Download;
using JaldeLia.Update;
using System.Diagnostics;
using System.Threading;
using JaldeLia.Update.Common.Download;
using JaldeLia.Update.Models;

namespace JaldeLia.Update.Common.Download
{
    public class FastDownloadHelper : IDownloadHelper
    {
        /// <summary>
        /// Local output path; WriteFile creates or overwrites this file.
        /// </summary>
        private string fileName = null;
        /// <summary>
        /// Expected byte count from UpdateFileInfo.Size; it drives range splitting, the completion
        /// check and the progress percentage.
        /// </summary>
        private long fileSize = 0;

        private string ipaddress = null;
        private int downloadPort = 0;
        /// <summary>
        /// Storage node looked up for the file's server group and used by every Download worker.
        /// </summary>
        private StorageNode storageNode = null;


        /// <summary>
        /// Set from outside to stop. Workers return silently, WriteFile reports CancelDownload and
        /// Progress ends its loop.
        /// </summary>
        public bool IsCancelDownload
        {
            get;
            set;
        }

        /// <summary>
        /// While true, workers and Progress wait in 50 ms steps instead of fetching or reporting;
        /// WriteFile keeps draining pieces already queued.
        /// </summary>
        public bool IsPauseDownload
        {
            get;
            set;
        }

        private UpdateFileInfo fileInfo = null;

        /// <summary>
        /// Remote file id taken from FileUrlMappingId and passed to every range request.
        /// </summary>
        private string fsFileName = string.Empty;

        /// <summary>
        /// Static, so this lock is shared by every FastDownloadHelper instance, not only this one.
        /// </summary>
        static object lockObj = new object();

        /// <summary>
        /// Cleared by any worker whose fetch throws; the other workers then stop and WriteFile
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
        /// Progress is started at all.
        /// </summary>
        private event DownloadProgressHandel DownloadProgressEventKey;

        public event DownloadProgressHandel DownloadProgress
        {
            add { DownloadProgressEventKey += value; }
            remove { DownloadProgressEventKey -= value; }
        }

        public FastDownloadHelper()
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
        /// Cleared by WriteFile on an IO error so that workers stop fetching.
        /// </summary>
        private bool isSuccessWriteFile = true;
        private bool isWriteFile = true;

        /// <summary>
        /// If resolving the host, initializing the connection or looking up the storage node
        /// throws, the download is reported as Fail before any worker starts or the file is
        /// created.
        /// </summary>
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
                List<IPEndPoint> IPs = new List<IPEndPoint>();

                IPAddress ipAddress;
                // A host name that is not an IP literal is resolved through DNS, and the first
                // address returned is used.
                bool isIP = IPAddress.TryParse(this.ipaddress, out ipAddress);
                if (!isIP)
                {
                    ipAddress = Dns.GetHostAddresses(this.ipaddress)[0];
                }
 
                IPEndPoint ip = new IPEndPoint(ipAddress, this.downloadPort);

                IPs.Add(ip);

                // The connection manager must be initialized with the endpoint before
                // GetStorageNode can query it.
                FastDFS.Client.ConnectionManager.Initialize(IPs);

                this.fsFileName = info.FileUrlMappingId;

                storageNode = FastDFSClient.GetStorageNode(info.ServerGroupName);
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

            //开启20个线程，注意不要太多

            long perSize = 1024 * 500;
            // Ranges are 500 KB unless 20 of them would not cover the file. Example: 1,200,000
            // bytes is less than 10,240,000, so threadCount is 2 + 1 = 3. A 20,480,000-byte file
            // instead gets 20 ranges of 1,024,000 bytes. A zero-byte file gets no ranges at all.
            int threadCount = 20;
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

            // The queue is created before WriteFile is queued; WriteFile waits while it is still
            // null.
            downloadArgs = new Queue<DownloadArg>();

            ThreadPool.QueueUserWorkItem(new WaitCallback(WriteFile));

            long offset = 0;

            for (int i = 0; i < threadCount; i++)
            {
                DownloadArg arg = new DownloadArg();

                arg.Offset = offset;
                // The last range takes whatever remains. With the 1,200,000-byte example the
                // lengths are 512,000, 512,000 and 176,000. For 20,480,005 bytes there are 19
                // ranges of 1,024,000 and a last one of 1,024,005.
                if (i == threadCount - 1)
                {
                    arg.Length = this.fileSize - offset;
                }
                else
                {
                    arg.Length = perSize;
                }
                ThreadPool.QueueUserWorkItem(Download, arg);
                offset = offset + perSize;

                // Spaces the queued workers 5 ms apart, so their first requests are staggered.
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>
        /// Fetches one range in requests of up to 2 KB and queues each buffer with its file offset.
        /// It exits early, without raising any event, on cancel, a write failure or any worker's
        /// failure.
        /// </summary>
        void Download(object obj)
        {
            DownloadArg arg = obj as DownloadArg;
            if (arg == null)
            {
                return;
            }
            long perSize = 1024 * 2;
            byte[] buffer;

            long offset = arg.Offset;
            long len = arg.Length;

            long sum = 0;

            // A range shorter than 2 KB is fetched in one request of its exact length.
            if (len < perSize)
            {
                perSize = len;
            }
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
                    buffer = FastDFSClient.DownloadFile(storageNode, this.fsFileName, offset, perSize);

                    // The buffer is queued as returned; WriteFile adds its actual length, not
                    // perSize, to downloadSize.
                    QueueData(buffer, offset);

                    System.Threading.Thread.Sleep(1);
                }
                catch (Exception ex)
                {
                    isSuccessDownload = false;
                    return;
                }

                // The position advances by the requested size. Example: a 5,000-byte range fetches
                // 2,048, 2,048, then 904 bytes, after which sum equals len and the loop ends.
                sum = sum + perSize;
                offset = offset + perSize;

                if (len > sum)
                {
                    perSize = len - sum > perSize ? perSize : len - sum;
                }
                else
                {
                    perSize = 0;
                }
            }
        }

        /// <summary>
        /// Queue of fetched pieces between the workers and WriteFile; it is touched only under
        /// lockObj.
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
        /// Single consumer. It pre-sizes the output file, then repeatedly dequeues a piece, writes
        /// it at its offset and adds its length to downloadSize. It is the only writer of
        /// downloadSize and raises the completion event for success, cancel, worker failure and
        /// write errors.
        /// </summary>
        void WriteFile(object obj)
        {
            FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write);
            
            // Pre-sizing lets pieces that arrive out of order be written at any offset.
            fs.SetLength(fileSize);

            DownloadArg arg = null;

            while (isWriteFile)
            {
                if (IsCancelDownload)
                {
                    OnDownloadCompleted(DownloadStatus.CancelDownload);
                    break;
                }
                // Failure is checked before the queue is read, so pieces still queued are not
                // written.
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
                // With nothing dequeued it waits unless all bytes are already counted. A zero-byte
                // file therefore goes straight to the Success check.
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

                // Completion depends on an exact byte count, so ranges must neither overlap nor
                // leave gaps.
                if (downloadSize == this.fileSize)
                {
                    fs.Flush();
                    fs.Close();
                    OnDownloadCompleted(DownloadStatus.Success, fileName);
                    return;
                }

                System.Threading.Thread.Sleep(1);
            }
            // Reached on cancel, fail or IO error; the file is closed but keeps the length set at
            // the start.
            fs.Flush();
            fs.Close();
        }

        bool isDownloadCompleted = false;

        /// <summary>
        /// Sends one progress report about every second until the download ends, is cancelled, or
        /// reaches 100 percent.
        /// </summary>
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

                // Speed is the byte difference since the previous report, treated as bytes per
                // second because reports are about a second apart.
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
                    // Example: 3,000,000 of 12,000,000 bytes gives 25 percent. At 500,000 bytes
                    // per second the remaining 9,000,000 bytes give a RemainTime of 18 seconds.
                    args.DownloadPercent = (int)(nowDownloadSize * 100 / fileSize);

                    if (nowSpeed == 0)
                    {
                        // When nothing arrived in the last interval, a fixed 8,640,000-second
                        // (100-day) estimate is used, which GetTimeStr shows as its over-3-days
                        // text.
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

                // The loop stops right after the report that shows 100 percent.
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
        /// Raises the completion event on the calling pool thread. hint carries the local path for
        /// Success, Fail and IoException raised by WriteFile, and is null otherwise.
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
