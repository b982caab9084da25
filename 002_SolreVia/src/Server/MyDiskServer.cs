/*
 * Queues, runs, saves and shows the uploads and downloads of a per-user cloud file store kept in
 * an OSS bucket, and keeps the local file list in step with a web service. Public entry points
 * such as AddFileUpload, AddFileDownload, LoadTask and LoadCloadDiskFile run on a new background
 * thread and only put TaskItem objects into Constant.CurrentTaskList in a waiting status. The loop
 * started by GetTaskAndDeal then moves waiting tasks to a running status within the per-direction
 * thread limits and hands each one to TaskBeginThread. The upload and download workers re-read the
 * task's Status between parts, so pause, resume and requeue work by changing that field from
 * another thread. Most status changes go through SetTaskStatus, which mirrors the status onto the
 * CloudDiskFileModel whose id equals the TaskID, rewrites the task's JSON file and raises the UI
 * callbacks. Those JSON files, the OSS checkpoint files and db.json let tasks and file details be
 * restored after a restart.
 */
using Aliyun.OSS;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using SolreVia.Common;
using SolreVia.Enum;
using SolreVia.Model;
using System.IO;
using Aliyun.OSS.Util;
using Newtonsoft.Json.Converters;

using Newtonsoft.Json;
using Aliyun.OSS.Common.Internal;

namespace SolreVia.Server
{
    public  class MyDiskServer
    {
        /// <summary>
        /// Receives each newly queued TaskItem from AddFileUpload and AddFileDownload, after the
        /// task has been put into CurrentTaskList. Like the other callbacks here, it is raised on
        /// whichever background thread did the work.
        /// </summary>
        public Action<TaskItem> M_Action_AddTaskItems;
        /// <summary>
        /// Receives the list entry built for a new upload, after it has been added to
        /// Constant.CurrentCloudDiskFileList and before the matching task is queued.
        /// </summary>
        public Action<CloudDiskFileModel> M_Action_AddDataGridItems;
        /// <summary>
        /// Raised with true after a batch that changes the file list: queueing uploads or
        /// downloads, deleting, renaming and the full reload in LoadCloadDiskFile. SingFileReName
        /// calls it without a null test, so it must have a handler before a rename runs, or the
        /// rename's db.json write is skipped by the catch.
        /// </summary>
        public Action<bool> M_Action_ReloadData;
        /// <summary>
        /// Raised by every SetTaskStatus call, at the end of LoadTask, and when TaskBeginThread
        /// removes a finished task from CurrentTaskList.
        /// </summary>
        public Action<bool> M_Action_UpdateTaskStr;
        /// <summary>
        /// Raised by SetTaskStatus and on each scheduler tick while any task is Uploading or
        /// DowndLoading. GetTaskAndDeal calls it without a null test, so with no handler that
        /// tick's exception is swallowed by the inner catch.
        /// </summary>
        public Action<bool> M_Action_UpdateSpeechStr;
        /// <summary>
        /// Progress channel for SingFileDownload: (false, 0, "") on any failure, (true, percent,
        /// "") after each downloaded part, and (true, 100, full path) once the file has been
        /// renamed into place.
        /// </summary>
        public System.Action<bool, double, string> M_Action_SingleFileOpen;


        /// <summary>
        /// Holds the scheduler thread started by GetTaskAndDeal.
        /// </summary>
        Thread TaskDealThread = null;
        /// <summary>
        /// Setting this to true makes the scheduler loop exit at its next check, after the current
        /// 1.8 s sleep; upload and download threads that are already running keep going, because
        /// they watch each task's Status, not this flag.
        /// </summary>
        public bool isBreakTaskDealThread = false;

        #region 文件上传


        /// <summary>
        /// 添加文件上传任务
        /// </summary>
        public void AddFileUpload(List<string> files)
        {
            // The work runs on a background thread, so the MD5 hashing of each file happens off
            // the caller's thread and the method returns at once. Nothing is queued when no user
            // is logged in. For each path a TaskItem and a CloudDiskFileModel are built that share
            // one new GUID as TaskID and id; SetTaskStatus and TaskBeginThread use that shared
            // value to find the list row for the task.
            Thread downloadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // The working folders are per user under the roaming application data folder:
                    // UploadFilePE receives the thumbnails made by CreateFileThumbnailFile, and
                    // TaskItem holds one <TaskID>.json file per task.
                    if (Constant.Login_UserList.Count > 0)
                    {
                        //创建路径
                        Constant.UploadPEFilesDir = string.Format(@"{0}\YNSoft\MicroLecturer\SolreVia\{1}\{2}\{3}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UploadWorkDir", Constant.Login_UserList[0].UserId, "UploadFilePE");
                        Constant.TaskItemDir = string.Format(@"{0}\YNSoft\MicroLecturer\SolreVia\{1}\{2}\{3}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UploadWorkDir", Constant.Login_UserList[0].UserId, "TaskItem");

                        if (!Directory.Exists(Constant.UploadPEFilesDir))
                        {
                            Directory.CreateDirectory(Constant.UploadPEFilesDir);
                        }

                        if (!Directory.Exists(Constant.TaskItemDir))
                        {
                            Directory.CreateDirectory(Constant.TaskItemDir);
                        }
                    }
                    else
                    {
                        return;
                    }
                    // An exception for any file, such as an unreadable path inside
                    // GetMD5HashFromFile, jumps to the outer catch, so the later files in the list
                    // are not queued and the final reload callback is not raised.
                    foreach (var item in files)
                    {
                        TaskItem loadItem = new TaskItem();
                        loadItem.TaskID = Guid.NewGuid().ToString();

                        // The MD5 is kept on the task and sent to the server as fileMd5 by
                        // PostSaveUploadInfo once the upload is finished.
                        loadItem.fileMd5 = FileHelper.GetMD5HashFromFile(item);
                        loadItem.FileName = Path.GetFileName(item);
                        loadItem.FileSize = FileHelper.GetFileSize(item);
                        loadItem.FileType = (int)FileHelper.GetFileType(item);
                        loadItem.UploadFilePath = item;
                        FileInfo f = new FileInfo(item);
                        string timeName = ApplicationHelper.GetBeijingTime().ToString("yyyyMMddHHmmss");
                        string exname = f.Extension.ToLower();
                        // The OSS object key is the byte length, then the current time to the
                        // second as yyyyMMddHHmmss, then the lower-cased extension; a 2048-byte
                        // file named Photo.PNG gets clouddisk/2048 followed by the 14 time digits
                        // and .png.
                        loadItem.FileKey = "clouddisk/" + f.Length + timeName + exname;
                        loadItem.ProgressValue = 0;
                        // MultiPartUploadFile puts Constant.UploadPartSize back into PartSize if
                        // it reads 0 here, and the checkpoint part list is built from this value.
                        loadItem.PartSize = Constant.UploadPartSize;
                        loadItem.PencentStr = "0%";
                        // At this point the task is not yet in CurrentTaskList and no list row has
                        // this id, so SetTaskStatus only sets the task's fields, writes its JSON
                        // file and raises the callbacks; the row gets its status from
                        // SetCloudFileStatus further down.
                        SetTaskStatus(loadItem, TaskType.UploadWaiting);
                        loadItem.CreateTime = ApplicationHelper.GetBeijingTime();
                        loadItem.IsTaskCannel = false;

                        CloudDiskFileModel cclouditem = new CloudDiskFileModel();
                        cclouditem.id = loadItem.TaskID;
                        cclouditem.IsItemCheck = false;
                        cclouditem.IsItemCheckEnable = true;
                        cclouditem.IsShowThumbnailImage = false;
                        cclouditem.FileMd5 = loadItem.fileMd5;
                        cclouditem.FileName = loadItem.FileName;
                        // FileUploadUrl and thumbnailImagePathUrl are still unset on a new task,
                        // so the row starts without OSS URLs; TaskBeginThread copies FileUploadUrl
                        // into FileOssUrl only after the server save succeeds.
                        cclouditem.FileOssUrl = loadItem.FileUploadUrl;
                        cclouditem.ThumbnailImageOssUrl = loadItem.thumbnailImagePathUrl;
                        cclouditem.UploadTime = loadItem.CreateTime.ToString("yyyy-MM-dd HH:mm:ss");
                        cclouditem.UploadTimeOrder = loadItem.CreateTime;
                        cclouditem.UploadFilePath = loadItem.UploadFilePath;
                        cclouditem.FileLeng = loadItem.FileSizeLong;
                        cclouditem.FileSize = loadItem.FileSize;
                        cclouditem.FileSuffix = Path.GetExtension(loadItem.UploadFilePath).Replace(".", "");
                        // The row's FileType comes from the extension through GetFileTypeByEx,
                        // while the task's FileType came from GetFileType on the full path.
                        cclouditem.FileType = (int)FileHelper.GetFileTypeByEx("." + cclouditem.FileSuffix.ToLower());
                        cclouditem.ThumbnailImagePath = loadItem.thumbnailImagePath;
                        cclouditem.ThumbnailImageOssUrl = loadItem.thumbnailImagePathUrl;
                        // FileDownLoadPath points at the source file itself and HasLocalFile is
                        // true, so the row refers to the local copy while the upload runs.
                        cclouditem.FileDownLoadPath = loadItem.UploadFilePath;
                        cclouditem.DataGridProgressValue = 0;
                        cclouditem.HasLocalFile = true;
                        // With the task's UploadWaiting status this sets the row text to waiting
                        // for upload, shows the cancel control and hides pause and continue.
                        SetCloudFileStatus(cclouditem, loadItem.Status);

                        //添加到文件列表
                        Constant.CurrentCloudDiskFileList.Add(cclouditem);
                        // The row is handed to the UI before the task is queued, so the grid
                        // already has an entry when the task callback and later status changes
                        // arrive.
                        if (M_Action_AddDataGridItems != null)
                        {
                            M_Action_AddDataGridItems.Invoke(cclouditem);
                        }

                        //添加到任务队列
                        Constant.CurrentTaskList.Add(loadItem);
                        //序列化Json任务文件
                        SerializeTaskItemJsonFile(Path.Combine(Constant.TaskItemDir, loadItem.TaskID + ".json"), loadItem);

                        // Once the task is in CurrentTaskList the scheduler may start it on its
                        // next tick, even while this loop is still hashing later files.
                        if (M_Action_AddTaskItems != null)
                        {
                            M_Action_AddTaskItems.Invoke(loadItem);
                        }

                        // Thumbnail creation starts its own thread for each file, so the loop does
                        // not wait for image or video processing.
                        CreateFileThumbnailFile(cclouditem);
                    }

                    // One reload is raised for the whole batch, after every file has been queued.
                    if (M_Action_ReloadData != null)
                    {
                        M_Action_ReloadData.Invoke(true);
                    }

                }
                catch
                {

                }
            }));
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }


        /// <summary>
        /// Builds a local thumbnail for a new upload's list row on its own thread, and only when
        /// the row has no OSS thumbnail URL and its FileType and extension match the image case
        /// (FileType 4 with an extension in ThumbnailIImgExtensions) or the video case (FileType 3
        /// with an extension in ThumbnailVideoExtensions). Because id equals TaskID, the
        /// small_&lt;id&gt;.jpg path is the same one CreateThumbnailFile later builds for the task,
        /// so the upload step writes over this file. Failures are swallowed and leave the row
        /// without a thumbnail.
        /// </summary>
        private void CreateFileThumbnailFile(CloudDiskFileModel loadItem)
        {

            Thread downloadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    //创建缩略图
                    //判断是不是图片
                    if (loadItem.FileType == 4 && Constant.ThumbnailIImgExtensions.Contains(Path.GetExtension(loadItem.FileDownLoadPath).ToLower()) && string.IsNullOrEmpty(loadItem.ThumbnailImageOssUrl))
                    {
                        //生成缩略图
                        loadItem.ThumbnailImagePath = Path.Combine(Constant.UploadPEFilesDir, "small_" + loadItem.id + ".jpg");
                        ApplicationHelper.MakeThumbnail(loadItem.FileDownLoadPath, loadItem.ThumbnailImagePath, 140, 80, "Cut");
                    }
                    //处理视频缩略图
                    if (loadItem.FileType == 3 && Constant.ThumbnailVideoExtensions.Contains(Path.GetExtension(loadItem.FileDownLoadPath).ToLower()) && string.IsNullOrEmpty(loadItem.ThumbnailImageOssUrl))
                    {
                        loadItem.ThumbnailImagePath = Path.Combine(Constant.UploadPEFilesDir, "small_" + loadItem.id + ".jpg");

                        string bigVideoImage = Path.Combine(Constant.UploadPEFilesDir, "big_" + loadItem.id + ".jpg");
                        // For a video, one frame is first saved as big_<id>.jpg, and that frame is
                        // then scaled into the small thumbnail.
                        ApplicationHelper.GetVideoPic(loadItem.FileDownLoadPath, bigVideoImage);
                        ApplicationHelper.MakeThumbnail(bigVideoImage, loadItem.ThumbnailImagePath, 140, 80, "Cut");
                    }
                }
                catch
                {
                }
            }));
            downloadThread.IsBackground = true;
            downloadThread.Start();

        }

        #endregion

        #region 文件下载

        /// <summary>
        /// 添加文件下载任务
        /// </summary>
        public void AddFileDownload(List<CloudDiskFileModel> listCloudDiskFile)
        {
            // Queues downloads on a background thread and returns at once; with no logged-in user
            // nothing happens. Each task takes the cloud entry's id as both TaskID and UploadID,
            // so SetTaskStatus updates that same list row. Tasks have no UploadFilePath, and this
            // emptiness is how LoadTask, StopReDoingTaskItem and StopOrReDoTaskItem tell downloads
            // from uploads.
            Thread downloadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    if (Constant.Login_UserList.Count > 0)
                    {
                        //创建目录
                        string userName = ApplicationHelper.FilterChar(Constant.Login_UserList[0].UserName);
                        Constant.WJSDiskFolder = string.Format(@"{0}\{1}\{2}", @"D:", "微讲师云盘", userName + "的个人云盘");
                        Constant.TaskItemDir = string.Format(@"{0}\YNSoft\MicroLecturer\SolreVia\{1}\{2}\{3}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UploadWorkDir", Constant.Login_UserList[0].UserId, "TaskItem");
                        if (!Directory.Exists(Constant.WJSDiskFolder))
                        {
                            try
                            {
                                Directory.CreateDirectory(Constant.WJSDiskFolder);
                            }
                            catch
                            {
                                // If the folder on drive D cannot be created, for example because
                                // there is no such drive, the same folder structure is used under
                                // the user's Documents folder instead.
                                Constant.WJSDiskFolder = string.Format(@"{0}\{1}\{2}", Environment.GetFolderPath(Environment.SpecialFolder.Personal), "微讲师云盘", Constant.Login_UserList[0].UserName + "的个人云盘");
                                Directory.CreateDirectory(Constant.WJSDiskFolder);
                            }
                        }
                        if (!Directory.Exists(Constant.TaskItemDir))
                        {
                            Directory.CreateDirectory(Constant.TaskItemDir);
                        }
                    }
                    else
                    {
                        return;
                    }


                    foreach (var item in listCloudDiskFile)
                    {


                        TaskItem loadItem = new TaskItem();
                        loadItem.TaskID = item.id;
                        loadItem.UploadID = item.id;
                        // FileSize is the display string made from the entry's byte length; the
                        // exact byte count is read again from OSS metadata when the download runs.
                        loadItem.FileSize = FileHelper.CountSize(item.FileLeng);
                        loadItem.FileType = (int)FileHelper.GetFileTypeByEx("." + item.FileSuffix.ToLower());
                        loadItem.DownloadFileOSSUrl = item.FileOssUrl;
                        loadItem.FileName = item.FileName;
                        // DownLoadPartSize is fixed when the task is queued and decides how
                        // ResumableDownloadFile splits the object into parts.
                        loadItem.DownLoadPartSize = Constant.DowndloadPartSize;
                        loadItem.DownloadFilePath = string.Format(@"{0}\{1}", Constant.WJSDiskFolder, item.FileName);
                        // The target is built by string formatting, so a file name with segments
                        // such as ..\ could resolve outside WJSDiskFolder; such an item is logged
                        // and skipped, and no task is created for it.
                        if (!IsPathInsideFolder(loadItem.DownloadFilePath, Constant.WJSDiskFolder))
                        {
                            LogHelper.Info("任务" + item.id + "文件名无效，无法下载:" + item.FileName);
                            continue;
                        }
                        // When the target already exists, the loop tries name(1).ext, name(2).ext
                        // and so on until a name is free both on disk and among queued tasks'
                        // DownloadFilePath values; with report.pdf and report(1).pdf on disk the
                        // task gets report(2).pdf. The first test repeats the original name, which
                        // is known to exist, so numbering starts at 1.
                        if (File.Exists(loadItem.DownloadFilePath))
                        {
                            string directory = Path.GetDirectoryName(loadItem.DownloadFilePath);
                            string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(loadItem.DownloadFilePath);
                            string extension = Path.GetExtension(loadItem.DownloadFilePath);

                            int version = 1;
                            string newFileName = string.Format(@"{0}{1}", fileNameWithoutExtension, extension);
                            string newFullPath = Path.Combine(directory, newFileName);

                            while (File.Exists(newFullPath) ||
                                   Constant.CurrentTaskList.Find(i => i.DownloadFilePath == newFullPath) != null)
                            {
                                newFileName = string.Format(@"{0}({1}){2}", fileNameWithoutExtension, version, extension);
                                newFullPath = Path.Combine(directory, newFileName);
                                version++;
                            }

                            loadItem.DownloadFilePath = newFullPath;
                        }
                        // The task's FileName follows any renaming, so the task list shows the
                        // name the file will actually have on disk.
                        loadItem.FileName = Path.GetFileName(loadItem.DownloadFilePath);
                        loadItem.ProgressValue = 0;
                        loadItem.PencentStr = "0%";
                        SetTaskStatus(loadItem, TaskType.DowndLoadWaiting);
                        loadItem.CreateTime = ApplicationHelper.GetBeijingTime();
                        loadItem.IsTaskCannel = false;

                        // These fields are set on the caller's object; FileDownLoadPath now points
                        // at where the file will land, and this path is what later goes into
                        // db.json.
                        item.IsItemCheckEnable = true;
                        item.DataGridProgressValue = 0;
                        item.FileDownLoadPath = loadItem.DownloadFilePath;
                        SetCloudFileStatus(item, (int)TaskType.DowndLoadWaiting);

                        //序列化Json任务文件
                        SerializeTaskItemJsonFile(Path.Combine(Constant.TaskItemDir, loadItem.TaskID + ".json"), loadItem);

                        //添加到任务队列
                        Constant.CurrentTaskList.Add(loadItem);
                        // As with uploads, the task can be started by the scheduler as soon as it
                        // is in CurrentTaskList.
                        if (M_Action_AddTaskItems != null)
                        {
                            M_Action_AddTaskItems.Invoke(loadItem);
                        }
                    }

                    if (M_Action_ReloadData != null)
                    {
                        M_Action_ReloadData.Invoke(true);
                    }

                }
                catch
                {

                }
            }));
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }
        #endregion

        #region 加载本地任务
        /// <summary>
        /// 加载本地任务
        /// </summary>
        public void LoadTask()
        {
            // Reads every .json file in the user's TaskItem folder into CurrentTaskList on a
            // background thread. Unfinished uploads (UploadFilePath set, status not UploadComplete
            // or UploadFileNoExist) become UploadWaiting, and tasks without UploadFilePath that
            // are not DowndLoadComplete become DowndLoadWaiting, whatever status they were saved
            // with; tasks that were running, paused or failed therefore start again on their own
            // once the scheduler runs. Tasks already in the list are not checked for, so the same
            // file can be added a second time.
            Thread downloadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // This indexes Login_UserList[0], so with no logged-in user the exception ends
                    // the thread through the catch and nothing is loaded.
                    Constant.TaskItemDir = string.Format(@"{0}\YNSoft\MicroLecturer\SolreVia\{1}\{2}\{3}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UploadWorkDir", Constant.Login_UserList[0].UserId, "TaskItem");
                    if (!Directory.Exists(Constant.TaskItemDir))
                    {
                        Directory.CreateDirectory(Constant.TaskItemDir);
                    }

                    string[] files = Directory.GetFiles(Constant.TaskItemDir);
                    //遍历文件
                    foreach (string file in files)
                    {
                        // The extension test is exact and case-sensitive, so only files ending in
                        // lower-case .json are read; a file that fails to parse comes back null
                        // and is skipped.
                        if (Path.GetExtension(file) == ".json")
                        {
                            var task = DeserializeTaskItemJsonFile(file);
                            if (task != null)
                            {
                                if (!string.IsNullOrEmpty(task.UploadFilePath) && task.Status != (int)TaskType.UploadComplete && task.Status != (int)TaskType.UploadFileNoExist)
                                {
                                    SetTaskStatus(task, TaskType.UploadWaiting);
                                }
                                if (string.IsNullOrEmpty(task.UploadFilePath) && task.Status != (int)TaskType.DowndLoadComplete)
                                {
                                    SetTaskStatus(task, TaskType.DowndLoadWaiting);
                                }
                                Constant.CurrentTaskList.Add(task);
                            }
                        }
                    }
                    if (M_Action_UpdateTaskStr != null)
                    {
                        M_Action_UpdateTaskStr.Invoke(true);
                    }
                }
                catch
                {
                }

            }));
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }

        #endregion

        #region 任务自动启动

        /// <summary>
        /// 获取任务并自动处理
        /// </summary>
        public void GetTaskAndDeal()
        {
            // Starts the scheduler loop: about every 1.8 s, while the network flag is set and a
            // user is logged in, it fills free upload and download slots and refreshes the speed
            // display. An exception during a tick is caught inside the loop, so the next tick
            // still runs.
            TaskDealThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    while (!isBreakTaskDealThread)
                    {
                        if (Constant.isNetLink && Constant.Login_UserList.Count > 0)
                        {
                            try
                            {
                                //自动开始上传
                                AutoStartUploadTask();
                                //自动开始下载
                                AutoStartDownloadTask();
                                //刷新上传下载速度
                                if (Constant.CurrentTaskList.Where(i => (i.Status == (int)TaskType.Uploading || i.Status == (int)TaskType.DowndLoading)).Count() > 0)
                                {
                                    M_Action_UpdateSpeechStr(true);
                                }
                            }
                            catch
                            {

                            }
                        }
                        // The sleep runs whether or not the tick did any work, so with no network
                        // or no user the loop just waits and checks again.
                        Thread.Sleep(1800);
                    }
                }
                catch
                {

                }
            }));
            TaskDealThread.IsBackground = true;
            TaskDealThread.Start();
        }

        /// <summary>
        /// 自动开始上传任务(判断是否需要启动上传，如果线程不足，需要启动上传)
        /// </summary>
        private void AutoStartUploadTask()
        {
            // needCanUploadCount is the number of free upload slots and canUploadCount the number
            // of waiting uploads; both branches below start the smaller of the two, in list order.
            // With a limit of 3, 1 task Uploading and 5 UploadWaiting there are 2 free slots, so
            // the first 2 waiting tasks start; with 3 free slots and 2 waiting, both start. If
            // more tasks are Uploading than the limit, the free count is negative and nothing
            // starts.
            int needCanUploadCount = Constant.CanUploadThreadCount - Constant.CurrentTaskList.FindAll(i => i.Status == (int)TaskType.Uploading).Count();
            int canUploadCount = Constant.CurrentTaskList.FindAll(i => i.Status == (int)TaskType.UploadWaiting).Count();
            if (needCanUploadCount > 0 && canUploadCount > 0)
            {
                //说明当前可以开始任务
                if (needCanUploadCount >= canUploadCount)
                {
                    //如果可上传任务数大于等于任务列表可上传任务数量，将全部任务开始上传
                    //开始任务
                    int hasStart = 0;
                    // ToList iterates over a copy, so other threads adding or removing tasks
                    // during the loop do not break the enumeration.
                    foreach (var task in Constant.CurrentTaskList.ToList())
                    {
                        if (task.Status == (int)TaskType.UploadWaiting)
                        {
                            // The status becomes Uploading before the worker thread starts, so the
                            // next tick already counts the task as using a slot, and the worker's
                            // own check for Uploading passes.
                            SetTaskStatus(task, TaskType.Uploading);
                            TaskBeginThread(task.TaskID);
                            hasStart++;
                        }
                        if (hasStart >= canUploadCount)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    //否则上传可上传任务数数量的文件
                    int hasStart = 0;
                    foreach (var task in Constant.CurrentTaskList.ToList())
                    {
                        if (task.Status == (int)TaskType.UploadWaiting)
                        {
                            SetTaskStatus(task, TaskType.Uploading);
                            TaskBeginThread(task.TaskID);
                            hasStart++;
                        }
                        if (hasStart >= needCanUploadCount)
                        {
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 自动开始下载任务(判断是否需要启动下载，如果线程不足，需要启动下载)
        /// </summary>
        private void AutoStartDownloadTask()
        {
            // Same slot rule as for uploads, using CanDowndloadThreadCount; here
            // needCanUploadCount is the number of free download slots.
            int needCanUploadCount = Constant.CanDowndloadThreadCount - Constant.CurrentTaskList.FindAll(i => i.Status == (int)TaskType.DowndLoading).Count();
            int canDownloadCount = Constant.CurrentTaskList.FindAll(i => i.Status == (int)TaskType.DowndLoadWaiting).Count();
            if (needCanUploadCount > 0 && canDownloadCount > 0)
            {
                //说明当前可以开始任务
                if (needCanUploadCount >= canDownloadCount)
                {
                    //如果可下载任务数大于等于任务列表可下载任务数量，将全部任务开始下载
                    //开始任务
                    int hasStart = 0;
                    foreach (var task in Constant.CurrentTaskList.ToList())
                    {
                        if (task.Status == (int)TaskType.DowndLoadWaiting)
                        {
                            // The status is set to DowndLoading before TaskBeginThread, which only
                            // starts a download for a task already in that status.
                            SetTaskStatus(task, TaskType.DowndLoading);
                            TaskBeginThread(task.TaskID);
                            hasStart++;
                        }
                        if (hasStart >= canDownloadCount)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    //否则下载可下载任务数数量的文件
                    int hasStart = 0;
                    foreach (var task in Constant.CurrentTaskList.ToList())
                    {
                        if (task.Status == (int)TaskType.DowndLoadWaiting)
                        {
                            SetTaskStatus(task, TaskType.DowndLoading);
                            TaskBeginThread(task.TaskID);
                            hasStart++;
                        }
                        if (hasStart >= needCanUploadCount)
                        {
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #region 全部任务处理

        /// <summary>
        /// 取消全部任务
        /// </summary>
        public void CannelAllTask()
        {
            // Waits 4 s, then for every task not in UploadComplete or DowndLoadComplete it deletes
            // the task's JSON file and temporary files and aborts any started OSS multipart upload
            // through DealDeleteTaskItem. After that it removes from CurrentTaskList the tasks
            // that still match the same rule. The task's Status is not changed here.
            Thread downloadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    Thread.Sleep(4000);
                    foreach (var task in Constant.CurrentTaskList.ToList())
                    {
                        if (task.Status != (int)TaskType.UploadComplete && task.Status != (int)TaskType.DowndLoadComplete)
                        {
                            DealDeleteTaskItem(task);
                        }
                    }
                    List<TaskItem> removeList = Constant.CurrentTaskList.Where(i => (i.Status != (int)TaskType.UploadComplete && i.Status != (int)TaskType.DowndLoadComplete)).ToList();

                    foreach (var item in removeList)
                    {
                        Constant.CurrentTaskList.Remove(item);
                    }
                }
                catch
                {

                }
            }));
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }

        /// <summary>
        /// 清除全部任务
        /// </summary>
        public void ClearAllTask()
        {
            // Waits 2 s, then cleans up and removes the tasks in UploadComplete, DowndLoadComplete
            // or UploadOK. Because DealDeleteTaskItem skips the server abort only for
            // UploadComplete, a task in another of these statuses with an upload id and key still
            // gets an abort request.
            Thread downloadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    Thread.Sleep(2000);
                    foreach (var task in Constant.CurrentTaskList.ToList())
                    {
                        if (task.Status == (int)TaskType.UploadComplete || task.Status == (int)TaskType.DowndLoadComplete || task.Status == ((int)TaskType.UploadOK))
                        {
                            DealDeleteTaskItem(task);
                        }
                    }
                    List<TaskItem> removeList = Constant.CurrentTaskList.Where(i => (i.Status == (int)TaskType.UploadComplete || i.Status == (int)TaskType.DowndLoadComplete || i.Status == ((int)TaskType.UploadOK))).ToList();
                    foreach (var item in removeList)
                    {
                        Constant.CurrentTaskList.Remove(item);
                    }
                }
                catch
                {
                }
            }));
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }

        /// <summary>
        /// 暂停停所有正在进行的文件上传和下载 - 桌面端确认退出时使用
        /// </summary>
        public void StopAllDoingTaskItem()
        {
            // Moves running and waiting tasks to the matching pause status. Running workers see
            // the new status at their next part or buffer check and return, leaving the
            // checkpoints in place; the scheduler never picks paused tasks.
            Thread downloadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    foreach (var task in Constant.CurrentTaskList.ToList())
                    {
                        if (task.Status == (int)TaskType.Uploading || task.Status == (int)TaskType.UploadWaiting)
                        {
                            SetTaskStatus(task, TaskType.UploadPouse);
                        }
                        else if (task.Status == (int)TaskType.DowndLoading || task.Status == (int)TaskType.DowndLoadWaiting)
                        {
                            SetTaskStatus(task, TaskType.DowndLoadPouse);
                        }
                    }
                }
                catch
                {

                }
            }));
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }

        /// <summary>
        /// 暂停所有任务并退出 - 桌面端确认退出时使用
        /// </summary>
        public void StopAllDoingTaskItemAndClose()
        {
            // After pausing, it waits 1.8 s before clearing both in-memory lists. The task JSON
            // files written by SetTaskStatus with the paused status stay on disk, and LoadTask or
            // LoadCloadDiskFile turn them back into waiting tasks at the next load.
            Thread downloadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    //暂停所有进行中的任务
                    foreach (var task in Constant.CurrentTaskList.ToList())
                    {
                        if (task.Status == (int)TaskType.Uploading || task.Status == (int)TaskType.UploadWaiting)
                        {
                            SetTaskStatus(task, TaskType.UploadPouse);
                        }
                        else if (task.Status == (int)TaskType.DowndLoading || task.Status == (int)TaskType.DowndLoadWaiting)
                        {
                            SetTaskStatus(task, TaskType.DowndLoadPouse);
                        }
                    }
                    Thread.Sleep(1800);
                    Constant.CurrentTaskList.Clear();
                    Constant.CurrentCloudDiskFileList.Clear();

                }
                catch
                {

                }
            }));
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }

        /// <summary>
        /// 重新上传下载所有网络中断的任务
        /// </summary>
        public void StopReDoingTaskItem()
        {
            // Applies the same requeue rule as LoadTask to every task in memory, including paused
            // and failed ones. A task that is currently Uploading or DowndLoading is also reset to
            // waiting; its worker then sees the changed status and returns, and the scheduler
            // starts it again, resuming from its checkpoint.
            Thread downloadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    foreach (var task in Constant.CurrentTaskList.ToList())
                    {
                        if (!string.IsNullOrEmpty(task.UploadFilePath) && task.Status != (int)TaskType.UploadComplete && task.Status != (int)TaskType.UploadFileNoExist)
                        {
                            SetTaskStatus(task, TaskType.UploadWaiting);
                        }
                        if (string.IsNullOrEmpty(task.UploadFilePath) && task.Status != (int)TaskType.DowndLoadComplete)
                        {
                            SetTaskStatus(task, TaskType.DowndLoadWaiting);
                        }
                    }

                }
                catch
                {

                }
            }));
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }


        /// <summary>
        /// 取消/删除某个任务
        /// </summary>
        public void DeleteOrCannelTaskItem(string TaskId)
        {

            // After a 2 s wait, the task is cleaned up and removed. If no task has this id,
            // DealDeleteTaskItem catches the null reference itself and Remove(null) returns false,
            // so the call has no effect.
            Thread downloadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    Thread.Sleep(2000);
                    TaskItem taskItem = Constant.CurrentTaskList.Find(i => i.TaskID == TaskId);


                    DealDeleteTaskItem(taskItem);
                    Constant.CurrentTaskList.Remove(taskItem);
                }
                catch
                {

                }
            }));
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }

        //处理任务删除
        private void DealDeleteTaskItem(TaskItem item)
        {
            // Cleans up everything a task leaves behind: its JSON file, the upload checkpoint, the
            // partial .tmp download, the download checkpoint and, for an unfinished upload, the
            // multipart upload on OSS. Each group has its own catch, so a locked file does not
            // stop the steps after it.
            try
            {
                //删除Json文件
                string taskItemFilePath = Path.Combine(Constant.TaskItemDir, item.TaskID + ".json");
                // The JSON file goes first, so LoadTask and LoadCloadDiskFile will not bring the
                // task back even if later steps fail.
                try
                {
                    if (File.Exists(taskItemFilePath))
                    {
                        File.Delete(taskItemFilePath);
                    }
                }
                catch
                {

                }

                // A path that was never set fails File.Exists, so upload tasks skip the download
                // files and download tasks skip the upload checkpoint without error.
                try
                {
                    //删除零时文件
                    if (File.Exists(item.UploadFilePEJsonFile))
                    {
                        File.Delete(item.UploadFilePEJsonFile);
                    }
                    //删除零时文件
                    if (File.Exists(item.DownloadFilePath + ".tmp"))
                    {
                        File.Delete(item.DownloadFilePath + ".tmp");
                    }
                    //删除校验文件
                    if (File.Exists(item.DownloadCheckFile))
                    {
                        File.Delete(item.DownloadCheckFile);
                    }
                }
                catch
                {

                }


                //服务端任务清除
                string uploadId = item.UploadReturnFileID;
                int status = item.Status;
                string uploadKeyOSS = item.FileKey;

                // The abort runs only when the upload was started on OSS (UploadReturnFileID set),
                // a key exists and the task is not UploadComplete. TaskBeginThread sets
                // UploadComplete before calling this, so a finished object is not touched.
                if (status != (int)TaskType.UploadComplete && !string.IsNullOrEmpty(uploadId) && !string.IsNullOrEmpty(uploadKeyOSS))
                {
                    // A new OssClient is made for this request; any exception from the abort is
                    // swallowed by the outer catch.
                    OssClient ossClouldClient = new OssClient(OSSConfigure.Endpoint, OSSConfigure.AccessID, OSSConfigure.AccessKey);
                    AbortMultipartUploadRequest abortMultipartUploadRequest = new AbortMultipartUploadRequest(OSSConfigure.BucketName, uploadKeyOSS, uploadId);
                    ossClouldClient.AbortMultipartUpload(abortMultipartUploadRequest);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 暂停继续任务
        /// </summary>
        public void StopOrReDoTaskItem(string TaskId)
        {

            // Toggles one task: Uploading goes to UploadPouse and DowndLoading to DowndLoadPouse;
            // the pause statuses go back to waiting. Any other status (an error,
            // UploadFileNoExist, a completed one) is requeued as a download when UploadFilePath is
            // empty and as an upload otherwise. An unknown id makes taskItem null and the catch
            // ends the thread with no change.
            Thread downloadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    TaskItem taskItem = Constant.CurrentTaskList.Find(i => i.TaskID == TaskId);
                    if (taskItem.Status == (int)TaskType.Uploading)
                    {
                        SetTaskStatus(taskItem, TaskType.UploadPouse);
                    }
                    else if (taskItem.Status == (int)TaskType.DowndLoading)
                    {
                        SetTaskStatus(taskItem, TaskType.DowndLoadPouse);
                    }
                    else if (taskItem.Status == (int)TaskType.UploadPouse)
                    {
                        SetTaskStatus(taskItem, TaskType.UploadWaiting);
                    }
                    else if (taskItem.Status == (int)TaskType.DowndLoadPouse)
                    {
                        SetTaskStatus(taskItem, TaskType.DowndLoadWaiting);
                    }
                    else if (string.IsNullOrEmpty(taskItem.UploadFilePath))
                    {
                        SetTaskStatus(taskItem, TaskType.DowndLoadWaiting);
                    }
                    else
                    {
                        SetTaskStatus(taskItem, TaskType.UploadWaiting);
                    }

                }
                catch
                {

                }
            }));
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }

        /// <summary>
        /// 重新下载
        /// </summary>
        public void ReDownloadTaskItem(string TaskId)
        {
            // Puts the task back in DowndLoadWaiting whatever its current status. DownloadFilePath
            // and the checkpoint are kept, so ResumableDownloadFile continues from the parts
            // already done.
            Thread downloadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    TaskItem taskItem = Constant.CurrentTaskList.Find(i => i.TaskID == TaskId);
                    SetTaskStatus(taskItem, TaskType.DowndLoadWaiting);
                }
                catch
                {

                }
            }));
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }
        #endregion

        #region 开启线程上传下载任务

        /// <summary>
        /// 任务处理线程
        /// </summary>
        public void TaskBeginThread(string taskId)
        {
            // Runs one task on its own thread: an upload when the task is Uploading, a download
            // when it is DowndLoading, otherwise nothing. After each stage the Status is read
            // again; if a pause, requeue or error changed it, the thread returns and leaves the
            // task and its files for a later run. On success the task is marked complete, cleaned
            // up by DealDeleteTaskItem and removed from CurrentTaskList, while its list row stays.
            Thread uploadThread = new Thread(new ThreadStart(() =>
            {
                // The lookups run when the thread starts; if the task was removed in the meantime
                // nothing happens. gridDataItem can be null, so every row update below is guarded.
                TaskItem taskItem = Constant.CurrentTaskList.Find(i => i.TaskID == taskId);
                CloudDiskFileModel gridDataItem = Constant.CurrentCloudDiskFileList.Find(i => i.id == taskId);
                if (taskItem != null)
                {
                    //处理上传任务
                    if (taskItem.Status == (int)TaskType.Uploading)
                    {
                        //开始分片上传
                        if (string.IsNullOrEmpty(taskItem.FileUploadUrl))
                        {
                            // A non-empty FileUploadUrl means an earlier run already merged the
                            // parts, for example when only the server save failed; that retry goes
                            // straight to thumbnails and the save without uploading again.
                            MultiPartUploadFile(taskItem);
                        }
                        //如果文件上传没有成功，返回
                        //将状态判断放在这里，是为了防止用户暂停操作而不需要等到文件上传完毕
                        if (taskItem.Status != (int)TaskType.Uploading)
                        {
                            return;
                        }
                        //文件上传成功
                        //1.创建缩略图并上传
                        CreateThumbnailFile(taskItem);
                        // The thumbnail is made and uploaded only after the file itself is on OSS,
                        // and its URL is then sent as coverImage by PostSaveUploadInfo.
                        UploadThumbnailFile(taskItem);

                        // Progress steps: the parts end at 97, the merge adds 1 (98), this step
                        // adds 1 (99) and the server save adds the last 1 (100).
                        taskItem.ProgressValue += 1;
                        taskItem.PencentStr = taskItem.ProgressValue.ToString() + "%";
                        if (gridDataItem != null)
                        {
                            gridDataItem.DataGridProgressValue = taskItem.ProgressValue;
                            gridDataItem.PencentStr = "正在上传 " + gridDataItem.DataGridProgressValue + "%";
                        }
                        //2.保存文件信息到数据库
                        if (!PostSaveUploadInfo(taskItem))
                        {
                            // On a failed save the status becomes UploadCompleteMultipartError
                            // while FileUploadUrl stays in the task and its JSON file, so a retry
                            // through StopOrReDoTaskItem only repeats the thumbnail and save
                            // steps.
                            SetTaskStatus(taskItem, TaskType.UploadCompleteMultipartError);
                            return;
                        }
                        taskItem.ProgressValue += 1;
                        taskItem.PencentStr = taskItem.ProgressValue.ToString() + "%";

                        if (gridDataItem != null)
                        {
                            gridDataItem.FileOssUrl = taskItem.FileUploadUrl;
                            gridDataItem.DataGridProgressValue = taskItem.ProgressValue;
                            gridDataItem.PencentStr = "正在上传 " + gridDataItem.DataGridProgressValue + "%";
                        }
                        // UploadComplete is set before DealDeleteTaskItem, which is what makes
                        // that method skip the multipart abort for this object.
                        SetTaskStatus(taskItem, TaskType.UploadComplete);
                        // The used-space total grows by the uploaded file's size;
                        // DeleteCloadDiskFile subtracts it again.
                        Constant.HasUseTotleSpace += taskItem.FileSizeLong;
                        DealDeleteTaskItem(taskItem);
                        Constant.CurrentTaskList.Remove(taskItem);
                        if (M_Action_UpdateTaskStr != null)
                        {
                            M_Action_UpdateTaskStr.Invoke(true);
                        }
                    }

                    //开始附件下载
                    if (taskItem.Status == (int)TaskType.DowndLoading)
                    {

                        //开始文件下载
                        ResumableDownloadFile(taskItem);

                        // If the download was paused, failed or requeued, the thread ends here;
                        // the .tmp file and checkpoint stay for the next run.
                        if (taskItem.Status != (int)TaskType.DowndLoading)
                        {
                            return;
                        }

                        SetTaskStatus(taskItem, TaskType.DowndLoadComplete);
                        // db.json is rewritten with the whole file list, so the row's
                        // FileDownLoadPath is stored and LoadCloadDiskFile can mark the file as
                        // local at the next start.
                        string pmPath1 = Path.Combine(Constant.CloudDiskLocalDataDir, "db.json");
                        SerializeCloudDiskFileModelListJsonFile(pmPath1, Constant.CurrentCloudDiskFileList);

                        DealDeleteTaskItem(taskItem);
                        Constant.CurrentTaskList.Remove(taskItem);
                        if (M_Action_UpdateTaskStr != null)
                        {
                            M_Action_UpdateTaskStr(true);
                        }
                    }
                }
            }));

            uploadThread.IsBackground = true;
            uploadThread.Start();
        }

        /// <summary>
        /// 创建缩略图
        /// </summary>
        /// <param name="taskItem"></param>
        private void CreateThumbnailFile(TaskItem taskItem)
        {
            // Same thumbnail rule as CreateFileThumbnailFile, applied to the task's UploadFilePath
            // and writing into thumbnailImagePath. It is skipped once thumbnailImagePathUrl is
            // set; errors are swallowed and the upload continues without a thumbnail.
            try
            {
                //判断是不是图片
                if (taskItem.FileType == 4 && Constant.ThumbnailIImgExtensions.Contains(Path.GetExtension(taskItem.UploadFilePath).ToLower()) && string.IsNullOrEmpty(taskItem.thumbnailImagePathUrl))
                {
                    //生成缩略图
                    taskItem.thumbnailImagePath = Path.Combine(Constant.UploadPEFilesDir, "small_" + taskItem.TaskID + ".jpg");
                    ApplicationHelper.MakeThumbnail(taskItem.UploadFilePath, taskItem.thumbnailImagePath, 140, 80, "Cut");
                }
                //处理视频缩略图
                if (taskItem.FileType == 3 && Constant.ThumbnailVideoExtensions.Contains(Path.GetExtension(taskItem.UploadFilePath).ToLower()) && string.IsNullOrEmpty(taskItem.thumbnailImagePathUrl))
                {
                    taskItem.thumbnailImagePath = Path.Combine(Constant.UploadPEFilesDir, "small_" + taskItem.TaskID + ".jpg");

                    string bigVideoImage = Path.Combine(Constant.UploadPEFilesDir, "big_" + taskItem.TaskID + ".jpg");
                    ApplicationHelper.GetVideoPic(taskItem.UploadFilePath, bigVideoImage);
                    ApplicationHelper.MakeThumbnail(bigVideoImage, taskItem.thumbnailImagePath, 140, 80, "Cut");
                }
            }
            catch
            {
            }
        }

        private void UploadThumbnailFile(TaskItem taskItem)
        {
            try
            {
                // Only an existing thumbnail file is uploaded. Its key is clouddisk/thumbnail/
                // plus the file length, the local time to the second and the extension. The public
                // URL made by GetFileUrlFromOss is saved into the task JSON, so a later retry
                // still has it for the server save. Errors are swallowed and the save goes on
                // without a cover image.
                if (File.Exists(taskItem.thumbnailImagePath))
                {
                    FileInfo f = new FileInfo(taskItem.thumbnailImagePath);
                    string timeName = DateTime.Now.ToString("yyyyMMddHHmmss");
                    string thumbnailImageKey = "clouddisk/thumbnail/" + f.Length + timeName + f.Extension.ToLower();
                    OssClient ossClouldClient = new OssClient(OSSConfigure.Endpoint, OSSConfigure.AccessID, OSSConfigure.AccessKey);
                    ossClouldClient.PutObject(OSSConfigure.BucketName, thumbnailImageKey, taskItem.thumbnailImagePath);
                    taskItem.thumbnailImagePathUrl = GetFileUrlFromOss(thumbnailImageKey);
                    SerializeTaskItemJsonFile(Path.Combine(Constant.TaskItemDir, taskItem.TaskID + ".json"), taskItem);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// 开始新线程下载任务
        /// </summary>
        /// <param name="ThumbnailFileOssUrl"></param>
        /// <param name="downloadFilename"></param>
        private void DownloadThumbnailFileThread(string ThumbnailFileOssUrl, string downloadFilename)
        {
            // Runs DownloadThumbnailFile on a background thread; LoadCloadDiskFile uses it so the
            // list is built without waiting for images.
            Thread uploadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    DownloadThumbnailFile(ThumbnailFileOssUrl, downloadFilename);
                }
                catch
                {

                }
            }));
            uploadThread.IsBackground = true;
            uploadThread.Start();
        }

        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="ThumbnailFileOssUrl"></param>
        /// <param name="downloadFilename"></param>
        private void DownloadThumbnailFile(string ThumbnailFileOssUrl, string downloadFilename)
        {
            // Copies an OSS object to a local file in 1 KB chunks. It does nothing when
            // ApplicationHelper.IsBeijingTime() reports false, and every error is swallowed; the
            // caller gets no result, so a list row may point at a thumbnail path whose file has
            // not arrived.
            try
            {
                //检查电脑时间是否正确
                if (!ApplicationHelper.IsBeijingTime())
                {
                    return;
                }
                OssClient ossClouldClient = new OssClient(OSSConfigure.Endpoint, OSSConfigure.AccessID, OSSConfigure.AccessKey);
                string objectName = GetObjectNameFromOSSUrl(ThumbnailFileOssUrl);
                //读取文件大小
                try
                {
                    // The object name is the URL with the bucket and endpoint prefix removed, so
                    // the URL must have the form built by GetFileUrlFromOss.
                    var o = ossClouldClient.GetObject(OSSConfigure.BucketName, objectName);
                    using (var requestStream = o.Content)
                    {
                        byte[] buf = new byte[1024];
                        FileStream fs = File.Open(downloadFilename, FileMode.OpenOrCreate);
                        var len = 0;

                        // 通过响应流对象的Read方法读取文件流，写入到本地文件流直到读完为止。
                        while ((len = requestStream.Read(buf, 0, 1024)) != 0)
                        {
                            fs.Write(buf, 0, len);
                        }
                        fs.Close();

                    }
                }
                catch
                {

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 分片上传文件
        /// </summary>
        /// <param name="taskItem"></param>
        private void MultiPartUploadFile(TaskItem taskItem)
        {
            // Uploads one file as an OSS multipart upload that can be resumed. The part list and
            // finished parts live in an OSS checkpoint file, and the task keeps counters and the
            // upload id in its JSON file. Between parts the method returns as soon as Status is no
            // longer Uploading, so a pause loses at most the part in flight. Errors end in one of
            // the upload error statuses, which the scheduler ignores until the task is requeued.
            CloudDiskFileModel gridDataItem = Constant.CurrentCloudDiskFileList.Find(i => i.id == taskItem.TaskID);
            //检查电脑时间是否正确
            if (!ApplicationHelper.IsBeijingTime())
            {
                // A time mismatch ends the upload with UploadTimeError before any folder or
                // network work is done.
                SetTaskStatus(taskItem, TaskType.UploadTimeError);
                LogHelper.Info("任务" + taskItem.TaskID + "无法上传，本地时间和服务器时间不一致");
                return;
            }

            //判断是否已经登录
            if (Constant.Login_UserList.Count > 0)
            {
                //创建路径
                Constant.UploadPEFilesDir = string.Format(@"{0}\YNSoft\MicroLecturer\SolreVia\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UploadWorkDir");
                // Here UploadPEFilesDir is set to the UploadWorkDir folder itself, without the
                // user id and UploadFilePE parts that AddFileUpload adds; the upload checkpoint
                // and the thumbnails made after this call are written to this folder.
                Constant.TaskItemDir = string.Format(@"{0}\YNSoft\MicroLecturer\SolreVia\{1}\{2}\{3}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UploadWorkDir", Constant.Login_UserList[0].UserId, "TaskItem");
                if (!Directory.Exists(Constant.UploadPEFilesDir))
                {
                    Directory.CreateDirectory(Constant.UploadPEFilesDir);
                }
                if (!Directory.Exists(Constant.TaskItemDir))
                {
                    Directory.CreateDirectory(Constant.TaskItemDir);
                }
            }
            else
            {
                // Without a logged-in user only IsProgress is cleared and the JSON file saved;
                // Status stays as it was.
                LogHelper.Info("任务" + taskItem.TaskID + "无法上传，用户已经退出");
                taskItem.IsProgress = false;
                SerializeTaskItemJsonFile(Path.Combine(Constant.TaskItemDir, taskItem.TaskID + ".json"), taskItem);
                return;
            }

            //检查文件是否存在
            if (!File.Exists(taskItem.UploadFilePath))
            {
                // 上传文件不存在
                SetTaskStatus(taskItem, TaskType.UploadFileNoExist);
                // A missing source file gives UploadFileNoExist, which LoadTask,
                // StopReDoingTaskItem and LoadCloadDiskFile leave alone; only StopOrReDoTaskItem
                // puts it back to waiting.
                LogHelper.Info("任务" + taskItem.TaskID + "待上传文件不存在");
                return;
            }


            FileInfo f = new FileInfo(taskItem.UploadFilePath);

            //如果是已经上传部分分片，检查文件是否是分片上传时同一个文件
            if (taskItem.HasUploadPartNum > 0)
            {
                //检查文件是否和上传时一致
                bool selectFileIsModify = false;
                // Only the length is compared with the one saved during the earlier run. A
                // different length resets the part counter and upload id and deletes the
                // checkpoint, so LoadResumableUploadContext builds a fresh part list and a new
                // multipart upload is initiated.
                if (f.Length != taskItem.FileSizeLong)
                {
                    selectFileIsModify = true;
                }
                if (selectFileIsModify)
                {
                    LogHelper.Info("任务" + taskItem.TaskID + "上传的文件" + taskItem.UploadFilePath + "出现更新，需要重新上传");
                    taskItem.HasUploadPartNum = 0;
                    taskItem.UploadReturnFileID = "";
                    if (File.Exists(taskItem.UploadFilePEJsonFile))
                    {
                        File.Delete(taskItem.UploadFilePEJsonFile);
                    }
                }
            }
            else
            {
                taskItem.HasUploadPartNum = 0;
            }
            //计算分片总数量
            taskItem.FileSizeLong = f.Length;
            // The part count is a ceiling division: a 25 MiB file with 10 MiB parts gives 2 whole
            // parts plus a remainder, so 3. This PartCount only drives the progress figure; the
            // parts actually sent come from the checkpoint context, built with taskItem.PartSize.
            long totalPart = taskItem.FileSizeLong / Constant.UploadPartSize;
            if (taskItem.FileSizeLong % Constant.UploadPartSize != 0)
            {
                totalPart += 1;
            }
            taskItem.PartCount = totalPart;
            //更新上传进度
            double value = Math.Round((double)taskItem.HasUploadPartNum / taskItem.PartCount, 2) * 100;
            // Three points are held back: with 1 of 4 parts done, 25 becomes 22, and with all
            // parts done the bar stops at 97. The merge, the thumbnail step and the server save
            // each add 1 to reach 100.
            value = value - 3;
            if (value < 0)
            {
                value = 0;
            }
            taskItem.ProgressValue = ((int)value);
            taskItem.PencentStr = taskItem.ProgressValue.ToString() + "%";
            // StartTime and speechTotal start again on every run, so the speed shown counts only
            // bytes sent since this resume.
            taskItem.StartTime = DateTime.Now;
            long speechTotal = 0;
            //开始分片上传
            string key = taskItem.FileKey;
            var bucketName = OSSConfigure.BucketName;
            var client = new OssClient(OSSConfigure.Endpoint, OSSConfigure.AccessID, OSSConfigure.AccessKey);

            //元数据
            var metadata = new ObjectMetadata();
            // The content type is taken from the key through the SDK's HttpUtils and goes into the
            // metadata used when the multipart upload is initiated.
            this.SetContentTypeIfNull(key, null, ref metadata);


            Stream fileToUpload = null;
            try
            {
                // FileShare.Read lets other readers keep the file open, but the open throws if
                // another process holds write access; the stream then stays null and the task ends
                // as UploadFileOpenError.
                fileToUpload = new FileStream(taskItem.UploadFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
            }
            catch
            {

            }
            // A using statement over a null stream is allowed and disposes nothing, so the null
            // test inside can send the open failure to the else branch.
            using (fileToUpload)
            if (fileToUpload != null)
            {
                if (taskItem.PartSize == 0)
                {
                    taskItem.PartSize = Constant.UploadPartSize;
                }
                // The checkpoint is looked up in checkpointDir for this bucket and key; its path
                // is stored on the task so DealDeleteTaskItem and the size check can delete it.
                var ucontext = LoadResumableUploadContext(OSSConfigure.BucketName, key, fileToUpload, Constant.UploadPEFilesDir, taskItem.PartSize);
                taskItem.UploadFilePEJsonFile = ucontext.CheckpointFile;
                try
                {
                    // A context without an upload id, whether new or loaded, starts a new
                    // multipart upload; the id is also kept on the task for the merge and for the
                    // abort on cancel.
                    if (ucontext.UploadId == null)
                    {
                        var inrequest = new InitiateMultipartUploadRequest(OSSConfigure.BucketName, key, metadata);
                        var inresult = client.InitiateMultipartUpload(inrequest);
                        ucontext.UploadId = inresult.UploadId;
                        taskItem.UploadReturnFileID = ucontext.UploadId;
                    }
                    foreach (var part in ucontext.PartContextList)
                    {
                        // Pause takes effect here, between parts: a part already being sent
                        // finishes first, and the checkpoint keeps every completed part for the
                        // next run.
                        if (taskItem.Status != (int)TaskType.Uploading)
                        {
                            return;
                        }
                        if (!part.IsCompleted)
                        {
                            // All parts share one stream: it is moved to the part's offset, and
                            // PartSize limits the request to the part's own bytes.
                            fileToUpload.Seek(part.Position, SeekOrigin.Begin);
                            Stream content = fileToUpload;
                            var request = new UploadPartRequest(bucketName, key, ucontext.UploadId)
                            {
                                InputStream = content,
                                PartSize = part.Length,
                                PartNumber = part.PartId
                            };
                            var result = client.UploadPart(request);
                            // The ETag and the optional CRC64 header are stored on the part and
                            // Dump writes the checkpoint before the task JSON, so after a crash
                            // this part is not sent again.
                            part.PartETag = result.PartETag;
                            part.IsCompleted = true;
                            if (result.ResponseMetadata.ContainsKey("x-oss-hash-crc64ecma"))
                            {
                                part.Crc64 = ulong.Parse(result.ResponseMetadata["x-oss-hash-crc64ecma"]);
                            }
                            ucontext.Dump();
                            //更新上传进度
                            //上传进度1%表示OSS视频转码，最后1%表示保存文件到数据库，所以@99%
                            taskItem.HasUploadPartNum = (int)part.PartETag.PartNumber;
                            // HasUploadPartNum takes the number of the part just sent; because
                            // parts go in order from 1, after part 4 it is 4 even when parts 1 to
                            // 3 were sent in an earlier run.
                            SerializeTaskItemJsonFile(Path.Combine(Constant.TaskItemDir, taskItem.TaskID + ".json"), taskItem);
                            //计算速度
                            speechTotal += part.PartETag.Length;
                            TimeSpan stime = DateTime.Now - taskItem.StartTime;
                            // Speed is bytes sent in this run divided by seconds and by 1024:
                            // three 5 MiB parts (15,728,640 bytes) in 6 s give 2560, shown with
                            // the Kb/s label.
                            double speechkb = Math.Round(((double)speechTotal) / stime.TotalSeconds / 1024, 1);
                            taskItem.Speech = speechkb;
                            if (taskItem.Status == (int)TaskType.Uploading)
                            {
                                taskItem.SpeechStr = "上传中" + speechkb.ToString() + "Kb/s";
                            }
                            double valuee = Math.Round((double)taskItem.HasUploadPartNum / taskItem.PartCount, 2) * 100;
                            valuee = valuee - 3;
                            if (valuee < 0)
                            {
                                valuee = 0;
                            }
                            taskItem.ProgressValue = ((int)valuee);
                            taskItem.PencentStr = taskItem.ProgressValue.ToString() + "%";
                            // The row text depends on the row's own status, so a row already
                            // switched to UploadPouse shows the paused text with the new
                            // percentage.
                            if (gridDataItem != null)
                            {
                                gridDataItem.DataGridProgressValue = ((int)valuee);
                                if (gridDataItem.Status == (int)TaskType.Uploading)
                                {
                                    gridDataItem.PencentStr = "正在上传 " + gridDataItem.DataGridProgressValue + "%";
                                }
                                if (gridDataItem.Status == (int)TaskType.UploadPouse)
                                {
                                    gridDataItem.PencentStr = "暂停上传 " + gridDataItem.DataGridProgressValue + "%";
                                }
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    // Any exception while sending parts, such as a dropped connection, gives
                    // UploadUploadPartError; the checkpoint keeps the finished parts, so a requeue
                    // continues after them.
                    LogHelper.Info("任务" + taskItem.TaskID + "分片上传过程报错:" + ex.Message);
                    SetTaskStatus(taskItem, TaskType.UploadUploadPartError);
                    return;
                }
                //2.进行分片合并
                var uploadId = taskItem.UploadReturnFileID;
                try
                {
                    var completeMultipartUploadRequest = new CompleteMultipartUploadRequest(bucketName, key, uploadId);
                    //回调
                    if (metadata.HttpMetadata.ContainsKey("x-oss-callback"))
                    {
                        var metadata1 = new ObjectMetadata();
                        metadata1.AddHeader("x-oss-callback", metadata.HttpMetadata["x-oss-callback"]);
                        completeMultipartUploadRequest.Metadata = metadata1;
                    }
                    foreach (var partt in ucontext.PartContextList)
                    {
                        if (partt == null || !partt.IsCompleted)
                        {
                            return;
                        }

                        completeMultipartUploadRequest.PartETags.Add(partt.PartETag);
                    }
                    //进行合并
                    var completeMultipartUploadResult = client.CompleteMultipartUpload(completeMultipartUploadRequest);
                    // The checkpoint context is cleared only after a successful merge, so a failed
                    // merge keeps the part list for another try.
                    ucontext.Clear();
                    // Storing Location in FileUploadUrl is what tells TaskBeginThread on any later
                    // run that the parts no longer need to be sent.
                    taskItem.FileUploadUrl = completeMultipartUploadResult.Location;

                    taskItem.ProgressValue += 1;
                    taskItem.PencentStr = taskItem.ProgressValue.ToString() + "%";
                    if (gridDataItem != null)
                    {
                        gridDataItem.DataGridProgressValue = taskItem.ProgressValue;
                        gridDataItem.PencentStr = "正在上传 " + gridDataItem.DataGridProgressValue + "%";
                    }
                    SerializeTaskItemJsonFile(Path.Combine(Constant.TaskItemDir, taskItem.TaskID + ".json"), taskItem);
                }
                catch (Exception ex)
                {
                    // A merge failure gives UploadCompleteMultipartError; FileUploadUrl stays
                    // empty, so a retry loads the checkpoint and attempts the merge again.
                    LogHelper.Info("任务" + taskItem.TaskID + "上传合并分片过程出现错误:" + ex.Message);
                    SetTaskStatus(taskItem, TaskType.UploadCompleteMultipartError);
                }
            }
            else
            {
                LogHelper.Info("任务" + taskItem.TaskID + "上传过程出现错误:文件被占用，无法打开");
                SetTaskStatus(taskItem, TaskType.UploadFileOpenError);
            }
        }

        private void SetContentTypeIfNull(string key, string fileName, ref ObjectMetadata metadata)
        {
            if (metadata.ContentType == null)
            {
                metadata.ContentType = HttpUtils.GetContentType(key, fileName);
            }
        }


        /// <summary>
        /// A saved checkpoint for this bucket and key is used as it is; otherwise a new part list
        /// is built from the stream length and partSize.
        /// </summary>
        private ResumableContext LoadResumableUploadContext(string bucketName, string key, Stream content, string checkpointDir, long partSize)
        {
            var ucontext = new ResumableContext(bucketName, key, checkpointDir);
            if (ucontext.Load()) // load successfully
            {
                return ucontext;
            }

            ucontext = NewResumableContext(content.Length, partSize, ucontext);
            ucontext.ContentMd5 = "fakeMD5";
            return ucontext;
        }

        /// <summary>
        /// 计算文件的分片信息
        /// </summary>
        /// <param name="contentLength">文件大小</param>
        /// <param name="partSize">分片大小</param>
        /// <param name="resumableContext">断点续传上下文</param>
        /// <returns></returns>
        private static ResumableContext NewResumableContext(long contentLength, long partSize, ResumableContext resumableContext)
        {
            // 计算分片数量
            var fileSize = contentLength;
            // The count is a ceiling division, so 25 MiB with 10 MiB parts gives 3 parts.
            var partCount = fileSize / partSize;
            if (fileSize % partSize != 0)
            {
                partCount++;
            }
            // Above 10000 parts the count is capped at 10000 and partSize is raised to fileSize /
            // 10000 + 1, so 10000 parts of that size cover the whole file.
            if (partCount >= (10000))
            {
                partCount = 10000;
                partSize = fileSize / partCount + 1;
            }

            // 计算分片清单
            var partContextList = new List<ResumablePartContext>();
            for (var i = 0; i < partCount; i++)
            {
                var position = partSize * i;
                // Each part is partSize long except the last, which takes what is left: 25 MiB in
                // 10 MiB parts gives offsets 0, 10 and 20 MiB with lengths 10, 10 and 5 MiB.
                // PartId starts at 1, as OSS part numbers do.
                var length = partSize < fileSize - position ? partSize : fileSize - position;

                var part = new ResumablePartContext
                {
                    PartId = i + 1,
                    Position = position,
                    Length = length,
                    IsCompleted = false,
                    PartETag = null
                };
                partContextList.Add(part);
            }

            resumableContext.PartContextList = partContextList;
            return resumableContext;
        }

        /// <summary>
        /// 上传成功之后保存文件信息到后台
        /// </summary>
        /// <param name="item"></param>
        public bool PostSaveUploadInfo(TaskItem item)
        {
            // Sends the finished upload's details as JSON in a POST to the save endpoint, with a
            // 30 s timeout. The id sent is the TaskID, which is also the list row's id. Any
            // exception, including the WebException that GetResponse throws for an error status,
            // is logged and turned into false, and TaskBeginThread then marks the task
            // UploadCompleteMultipartError.
            try
            {
                CloudDiskFile model = new CloudDiskFile();
                model.id = item.TaskID;
                model.fileMd5 = item.fileMd5;
                model.fileName = item.FileName;
                model.filePath = item.FileUploadUrl;
                model.fileSize = item.FileSizeLong;
                model.fileSuffix = Path.GetExtension(item.UploadFilePath).Replace(".", "");
                model.coverImage = item.thumbnailImagePathUrl;
                // The local FileType enum is mapped to the numbers the server expects in
                // resourceType; types not listed fall to 3.
                if (item.FileType == (int)resource_type.视频文件)
                {
                    model.resourceType = 1;
                }
                 else  if (item.FileType == (int)resource_type.图像文件) { 
                     model.resourceType = 2;
                 }
                else if (item.FileType == (int)resource_type.音频文件)
                {
                    model.resourceType = 4;
                }
                else if (item.FileType == (int)resource_type.文本文件)
                { 
                    model.resourceType = 5;
                }
                else
                {
                    model.resourceType = 3;
                }
                // This requires a logged-in user; with an empty Login_UserList the exception is
                // caught and the save reports false.
                model.uploadUserId = Constant.Login_UserList[0].UserId;
                model.uploadTime = ApplicationHelper.GetBeijingTime().ToString("yyyy-MM-dd HH:mm:ss");
                string pmJsonData = SerializeHelper.JsonSerialize<CloudDiskFile>(model);
                var httpWebRequest = (HttpWebRequest)WebRequest.Create("https://api.clouddisk.example/third/cloudDisk/save");
                httpWebRequest.Method = "POST";
                httpWebRequest.Timeout = 30000;
                httpWebRequest.ContentType = "application/json;charset=UTF-8";
                var bytes = Encoding.UTF8.GetBytes(pmJsonData);
                httpWebRequest.ContentLength = bytes.Length;
                using (var requestStream = httpWebRequest.GetRequestStream())
                {
                    requestStream.Write(bytes, 0, bytes.Length);
                }
                // The response body is not read; only a response without an exception counts as
                // success.
                httpWebRequest.GetResponse().Close();
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
                return false;
            }

        }


        /// <summary>
        /// 分片下载文件 
        /// </summary>
        /// <param name="taskItem"></param>
        private void MultiPartDownloadFile(TaskItem taskItem)
        {

            //检查电脑时间是否正确
            if (!ApplicationHelper.IsBeijingTime())
            {
                taskItem.Status = (int)TaskType.DownloadTimeError;
                LogHelper.Info("任务" + taskItem.TaskID + "下载失败，电脑时间不对");
                taskItem.IsProgress = false;
                SerializeTaskItemJsonFile(Path.Combine(Constant.TaskItemDir, taskItem.TaskID + ".json"), taskItem);
                return;
            }

            //判断是否已经登录
            if (Constant.Login_UserList.Count > 0)
            {
                //创建路径
                Constant.WJSDiskFolder = string.Format(@"{0}\{1}\{2}", @"D:", "微讲师云盘", Constant.Login_UserList[0].UserName + "的个人云盘");
                Constant.TaskItemDir = string.Format(@"{0}\YNSoft\MicroLecturer\SolreVia\{1}\{2}\{3}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UploadWorkDir", Constant.Login_UserList[0].UserId, "TaskItem");
                if (!Directory.Exists(Constant.WJSDiskFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(Constant.WJSDiskFolder);
                    }
                    catch
                    {
                        Constant.WJSDiskFolder = string.Format(@"{0}\{1}\{2}", Environment.GetFolderPath(Environment.SpecialFolder.Personal), "微讲师云盘", Constant.Login_UserList[0].UserName + "的个人云盘");
                        Directory.CreateDirectory(Constant.WJSDiskFolder);
                    }
                }
                if (!Directory.Exists(Constant.TaskItemDir))
                {
                    Directory.CreateDirectory(Constant.TaskItemDir);
                }
            }
            else
            {
                LogHelper.Info("任务" + taskItem.TaskID + "无法下载，用户已经退出");
                taskItem.IsProgress = false;
                taskItem.IsBtnVisible2 = false;
                SerializeTaskItemJsonFile(Path.Combine(Constant.TaskItemDir, taskItem.TaskID + ".json"), taskItem);
                return;
            }

            //检查文件是否存在
            if (!File.Exists(taskItem.DownloadFilePath))
            {
                //文件不存在，重新下载
                taskItem.PencentStr = "0.00%";
                taskItem.ProgressValue = 0;
                taskItem.DownloadEndPos = 0;
            }

            string objectName = GetObjectNameFromOSSUrl(taskItem.DownloadFileOSSUrl);
            OssClient ossClouldClient = new OssClient(OSSConfigure.Endpoint, OSSConfigure.AccessID, OSSConfigure.AccessKey);
            taskItem.StartTime = System.DateTime.Now;
            long speechTotal = 0;
            try
            {
                //打开文件的输出流，以字节为单位写入
                using (FileStream writeFileStream = new FileStream(taskItem.DownloadFilePath, FileMode.OpenOrCreate))
                {
                    //打开文件文件的输出流，缓冲为最大的写入速度
                    BufferedStream bufferFileWrites = new BufferedStream(writeFileStream);
                    //下载的文件大小
                    ObjectMetadata downMetadata = ossClouldClient.GetObjectMetadata(OSSConfigure.BucketName, objectName);
                    taskItem.FileSizeLong = downMetadata.ContentLength;
                    long partSize = taskItem.FileSizeLong - taskItem.DownloadEndPos;
                    //下载分片的数量
                    long partCount = partSize / Constant.DowndloadPartSize;
                    if (partSize % Constant.DowndloadPartSize != 0)
                    {
                        partCount++;
                    }
                    for (int part = 0; part < partCount; part++)
                    {
                        if (taskItem.Status != (int)TaskType.DowndLoading)
                        {
                            return;
                        }
                        //计算开始和结束的下载位置 
                        long startPos = taskItem.DownloadEndPos;
                        long endPos = taskItem.DownloadEndPos + (Constant.DowndloadPartSize < taskItem.FileSizeLong - taskItem.DownloadEndPos ? Constant.DowndloadPartSize : taskItem.FileSizeLong - taskItem.DownloadEndPos);
                        //发送获取请求
                        Stream requestStream = null;
                        try
                        {
                            GetObjectRequest request = new GetObjectRequest(OSSConfigure.BucketName, objectName);
                            request.SetRange(startPos, endPos);
                            var o = ossClouldClient.GetObject(request);
                            byte[] buffer = new byte[512000];
                            int length = 0;
                            bufferFileWrites.Seek(startPos, SeekOrigin.Begin);
                            requestStream = o.Content;

                            // 通过响应流接口、缓冲，直接读写流，写到文件。
                            while ((length = requestStream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                if (taskItem.Status != (int)TaskType.DowndLoading)
                                {
                                    return;
                                }
                                bufferFileWrites.Write(buffer, 0, length);
                                taskItem.DownloadEndPos += length;
                                speechTotal += length;
                                //序列化任务
                                SerializeTaskItemJsonFile(Path.Combine(Constant.TaskItemDir, taskItem.TaskID + ".json"), taskItem);

                                //计算速度
                                TimeSpan stime = DateTime.Now - taskItem.StartTime;
                                double speechkb = Math.Round((speechTotal / stime.TotalSeconds / 1024), 0);
                                if (taskItem.Status == (int)TaskType.DowndLoading)
                                {
                                    taskItem.SpeechStr = "下载中" + speechkb.ToString() + "Kb/s";
                                }
                                double value = Math.Round((double)taskItem.DownloadEndPos / taskItem.FileSizeLong, 2) * 100;
                                if (value > 100)
                                {
                                    value = 100;
                                }
                                taskItem.ProgressValue = ((int)value);
                                taskItem.PencentStr = value + "%";
                            }
                        }
                        finally
                        {
                            //关闭请求流
                            if (requestStream != null)
                            {
                                requestStream.Dispose();
                            }
                        }
                    }
                    bufferFileWrites.Flush();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info("任务" + taskItem.TaskID + "分片下载过程报错:" + ex.Message);
                taskItem.Status = (int)TaskType.DownloadPartError;
                SerializeTaskItemJsonFile(Path.Combine(Constant.TaskItemDir, taskItem.TaskID + ".json"), taskItem);
                taskItem.IsProgress = false;
            }
        }


        /// <summary>
        /// 断点续传下载  单个文件下载
        /// </summary>
        /// <param name="taskItem"></param>
        private void ResumableDownloadFile(TaskItem taskItem)
        {

            // Downloads one object in parts into <target>.tmp and renames it to the target when
            // all parts are done. Finished parts and their CRC64 values live in a download
            // checkpoint, and the task keeps the done-part count, so a paused or failed download
            // continues where it stopped. Status is read again between parts and between buffers,
            // and a change ends the method without error.
            CloudDiskFileModel gridDataItem = Constant.CurrentCloudDiskFileList.Find(i => i.id == taskItem.TaskID);
            //检查电脑时间是否正确
            if (!ApplicationHelper.IsBeijingTime())
            {
                // A time mismatch gives DownloadTimeError before any folder or network work is
                // done.
                SetTaskStatus(taskItem, TaskType.DownloadTimeError);
                LogHelper.Info("任务" + taskItem.TaskID + "下载失败，电脑时间不对");
                return;
            }

            //判断是否已经登录
            if (Constant.Login_UserList.Count > 0)
            {
                //创建路径
                Constant.WJSDiskFolder = string.Format(@"{0}\{1}\{2}", @"D:", "微讲师云盘", Constant.Login_UserList[0].UserName + "的个人云盘");
                // The user name is used here without FilterChar, so this folder path can differ
                // from the one AddFileDownload built; the task's DownloadFilePath, fixed at queue
                // time, is what the file is written to.
                Constant.TaskItemDir = string.Format(@"{0}\YNSoft\MicroLecturer\SolreVia\{1}\{2}\{3}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UploadWorkDir", Constant.Login_UserList[0].UserId, "TaskItem");

                if (!Directory.Exists(Constant.WJSDiskFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(Constant.WJSDiskFolder);
                    }
                    catch
                    {
                        Constant.WJSDiskFolder = string.Format(@"{0}\{1}\{2}", Environment.GetFolderPath(Environment.SpecialFolder.Personal), "微讲师云盘", Constant.Login_UserList[0].UserName + "的个人云盘");
                        Directory.CreateDirectory(Constant.WJSDiskFolder);
                    }
                }
                if (!Directory.Exists(Constant.TaskItemDir))
                {
                    Directory.CreateDirectory(Constant.TaskItemDir);
                }
            }
            else
            {
                // Without a logged-in user only the progress flag and one button flag are cleared
                // and the JSON file saved; Status is left unchanged.
                LogHelper.Info("任务" + taskItem.TaskID + "无法下载，用户已经退出");
                taskItem.IsProgress = false;
                taskItem.IsBtnVisible2 = false;
                SerializeTaskItemJsonFile(Path.Combine(Constant.TaskItemDir, taskItem.TaskID + ".json"), taskItem);
                return;
            }

            string tmpDownLoadFile = taskItem.DownloadFilePath + ".tmp";

            //如果是已经下载部分分片，检查临时文件是否存在
            if (taskItem.HasDownloadPartNum > 0)
            {
                bool selectFileIsModify = false;
                // If parts were counted as done but the .tmp file is gone, the count goes back to
                // 0 and the checkpoint is deleted, so LoadResumableDownloadContext builds a fresh
                // part list and the whole object is fetched again.
                if (!File.Exists(tmpDownLoadFile))
                {
                    selectFileIsModify = true;
                }
                if (selectFileIsModify)
                {
                    LogHelper.Info("任务" + taskItem.TaskID + "下载到一半的文件" + tmpDownLoadFile + "已经删除，需要重新下载");
                    taskItem.HasDownloadPartNum = 0;
                    if (File.Exists(taskItem.DownloadCheckFile))
                    {
                        File.Delete(taskItem.DownloadCheckFile);
                    }
                }
            }
            else
            {
                taskItem.HasDownloadPartNum = 0;
            }

            string objectName = GetObjectNameFromOSSUrl(taskItem.DownloadFileOSSUrl);
            OssClient ossClouldClient = new OssClient(OSSConfigure.Endpoint, OSSConfigure.AccessID, OSSConfigure.AccessKey);
            taskItem.StartTime = System.DateTime.Now;
            long speechTotal = 0;
            try
            {
                // A metadata request gives the object's ETag, MD5, CRC64 and length, which decide
                // whether the saved checkpoint can still be used.
                ObjectMetadata downMetadata = ossClouldClient.GetObjectMetadata(OSSConfigure.BucketName, objectName);

                //验证点文件路径
                var dstream = LoadResumableDownloadContext(OSSConfigure.BucketName, objectName, downMetadata, Path.GetDirectoryName(Constant.CloudDiskLocalDataDir), taskItem.DownLoadPartSize);
                taskItem.PartCount = dstream.PartContextList.Count;
                // The checkpoint path is stored on the task so DealDeleteTaskItem and the reset
                // above can delete it.
                taskItem.DownloadCheckFile = dstream.CheckpointFile;
                //更新下载进度
                double value = Math.Round((double)taskItem.HasDownloadPartNum / taskItem.PartCount, 2) * 100;
                if (value < 0)
                {
                    value = 0;
                }
                taskItem.ProgressValue = ((int)value);
                taskItem.PencentStr = taskItem.ProgressValue.ToString() + "%";

                if (gridDataItem != null)
                {
                    gridDataItem.DataGridProgressValue = taskItem.ProgressValue;
                    if (gridDataItem.Status == (int)TaskType.DowndLoading)
                    {
                        gridDataItem.PencentStr = "正在下载 " + gridDataItem.DataGridProgressValue + "%";
                    }
                    if (gridDataItem.Status == (int)TaskType.DowndLoadPouse)
                    {
                        gridDataItem.PencentStr = "暂停下载 " + gridDataItem.DataGridProgressValue + "%";
                    }
                }

                // The request object is only used as a template for ToGetObjectRequest in the
                // loop; each range read below is made directly through GetObject.
                DownloadObjectRequest request = new DownloadObjectRequest(OSSConfigure.BucketName, objectName, taskItem.DownloadFilePath)
                {
                    PartSize = taskItem.DownLoadPartSize,
                    ParallelThreadCount = 1,
                    CheckpointDir = Constant.CloudDiskLocalDataDir
                };
                // The ETag from the checkpoint is added as a matching constraint, so the range
                // reads are tied to the version the part list was built for.
                if (!request.MatchingETagConstraints.Contains(dstream.ETag))
                {
                    request.MatchingETagConstraints.Add(dstream.ETag);
                }

                foreach (var part in dstream.PartContextList)
                {
                    if (taskItem.Status != (int)TaskType.DowndLoading)
                    {
                        return;
                    }
                    // A part is fetched again when it is not marked complete or has no CRC
                    // recorded.
                    if (part.IsCompleted == false || part.Crc64 == 0)
                    {
                        Stream fileToDownload = null;
                        // The .tmp file is opened with OpenOrCreate and not truncated, so bytes
                        // from earlier parts stay and each part is written at its own offset.
                        fileToDownload = File.Open(tmpDownLoadFile, FileMode.OpenOrCreate);
                        try
                        {
                            fileToDownload.Seek(part.Position, SeekOrigin.Begin);
                            Stream content = fileToDownload;
                            // Writing through Crc64Stream computes the CRC64 of exactly the bytes
                            // of this part while they are stored.
                            content = new Crc64Stream(content, null, part.Length, 0);

                            var req = request.ToGetObjectRequest();
                            // The range end is inclusive: a 10 MiB part at offset 10 MiB asks for
                            // bytes 10,485,760 to 20,971,519.
                            req.SetRange(part.Position, part.Length + part.Position - 1);
                            var result = ossClouldClient.GetObject(req);

                            byte[] buffer = new byte[4096 * 8];
                            int bytesRead = 0;
                            while ((bytesRead = result.Content.Read(buffer, 0, buffer.Length)) > 0)
                            {

                                // A pause inside a part returns before the part is marked
                                // complete; the finally block closes the file and the next run
                                // fetches that whole part again.
                                if (taskItem.Status != (int)TaskType.DowndLoading)
                                {
                                    return;
                                }
                                content.Write(buffer, 0, bytesRead);
                            }
                            content.Flush();
                            // check crc
                            if (content is Crc64Stream)
                            {
                                var crcStream = content as Crc64Stream;
                                if (crcStream.CalculatedHash == null)
                                {
                                    crcStream.CalculateHash();
                                }

                                // The part's CRC64 is stored in the checkpoint together with its
                                // completed flag.
                                part.Crc64 = BitConverter.ToUInt64(crcStream.CalculatedHash, 0);
                            }

                        }
                        finally
                        {
                            if (fileToDownload != null)
                            {
                                fileToDownload.Dispose();
                            }
                        }
                        // The part is marked done and the checkpoint written before the task JSON,
                        // so a crash after this point does not repeat the part.
                        part.IsCompleted = true;
                        dstream.Dump();

                        // HasDownloadPartNum counts finished parts, including those from earlier
                        // runs.
                        taskItem.HasDownloadPartNum += 1;
                        SerializeTaskItemJsonFile(Path.Combine(Constant.TaskItemDir, taskItem.TaskID + ".json"), taskItem);

                        //计算速度
                        speechTotal += part.Length;
                        TimeSpan stime = DateTime.Now - taskItem.StartTime;
                        // Speed is bytes fetched in this run divided by elapsed seconds and by
                        // 1024, rounded to one decimal.
                        double speechkb = Math.Round((speechTotal / stime.TotalSeconds / (1024)), 1);
                        taskItem.Speech = speechkb;
                        if (taskItem.Status == (int)TaskType.DowndLoading)
                        {
                            taskItem.SpeechStr = "下载中" + speechkb.ToString() + "Kb/s";
                        }
                        double value1 = Math.Round((double)taskItem.HasDownloadPartNum / taskItem.PartCount, 2) * 100;
                        // One point is held back: 3 of 4 parts gives 75 - 1 = 74, and the last
                        // part gives 99.
                        value1 = value1 - 1;
                        if (value1 < 0)
                        {
                            value1 = 0;
                        }
                        taskItem.ProgressValue = ((int)value1);
                        taskItem.PencentStr = taskItem.ProgressValue.ToString() + "%";
                        if (gridDataItem != null)
                        {
                            gridDataItem.DataGridProgressValue = taskItem.ProgressValue;
                            gridDataItem.PencentStr = "正在下载 " + gridDataItem.DataGridProgressValue + "%";
                        }
                    }
                }


                //验证完整性
                if (!string.IsNullOrEmpty(dstream.Crc64))
                {
                    // Crc64.Combine folds the part CRCs in order, each with its length, into the
                    // CRC64 of the whole object, which is then compared with the CRC64 from the
                    // object's metadata.
                    ulong crc = 0;
                    foreach (var p in dstream.PartContextList)
                    {
                        crc = Crc64.Combine(crc, p.Crc64, p.Length);
                    }

                    if (crc.ToString() != dstream.Crc64)
                    {
                        //被篡改了
                    }
                }
                //下载成功，内容改名
                File.Move(tmpDownLoadFile, taskItem.DownloadFilePath);
                // The checkpoint is deleted only after the .tmp file has been renamed; if the
                // rename throws, for example because a file with the final name now exists, the
                // catch sets DownloadPartError and the checkpoint stays.
                File.Delete(taskItem.DownloadCheckFile);
            }
            catch (Exception ex)
            {
                // Any other failure, including an ETag mismatch on a range read, ends in
                // DownloadPartError; the saved parts are kept for a retry.
                LogHelper.Info("任务" + taskItem.TaskID + "文件分片下载过程报错:" + ex.Message);
                SetTaskStatus(taskItem, TaskType.DownloadPartError);
            }
        }

        private ResumableDownloadContext LoadResumableDownloadContext(string bucketName, string key, ObjectMetadata metadata, string checkpointDir, long partSize)
        {
            var dcontext = new ResumableDownloadContext(bucketName, key, checkpointDir);
            // A saved checkpoint is used only if its ETag, MD5 and CRC64 all equal the current
            // metadata; if the object changed on the server, the part list is rebuilt and the
            // download starts again from the first part.
            if (dcontext.Load() && dcontext.ETag == metadata.ETag && dcontext.ContentMd5 == metadata.ContentMd5 && dcontext.Crc64 == metadata.Crc64) // load successfully
            {
                return dcontext;
            }

            // The new part list comes from the same splitting code as uploads, and the metadata
            // values are stored so the next Load can be compared against them.
            NewResumableContext(metadata.ContentLength, partSize, dcontext);
            dcontext.ContentMd5 = metadata.ContentMd5;
            dcontext.ETag = metadata.ETag;
            dcontext.Crc64 = metadata.Crc64;
            return dcontext;
        }
        #endregion

        #region Json文件序列化操作


        #region CloudDiskFileModel List 序列化和反序列化

        /// <summary>
        /// 加载任务文件
        /// </summary>
        /// <param name="jsonFilePath"></param>
        /// <returns></returns>
        private List<CloudDiskFileModel> DeserializeCloudDiskFileModelListJsonFile(string jsonFilePath)
        {
            // Reads db.json into a list of file rows. Exceptions are not caught here, so callers
            // wrap the call in their own try.
            List<CloudDiskFileModel> returnModel = null;

            System.IO.StreamReader file = System.IO.File.OpenText(jsonFilePath);
            JsonSerializer serializer = new JsonSerializer();
            // The date converter matches the one used when writing, so dates written as JavaScript
            // Date constructors are read back.
            serializer.Converters.Add(new JavaScriptDateTimeConverter());
            serializer.NullValueHandling = NullValueHandling.Ignore;
            JsonReader reader = new JsonTextReader(file);
            returnModel = new List<CloudDiskFileModel>();
            returnModel = (List<CloudDiskFileModel>)serializer.Deserialize<List<CloudDiskFileModel>>(reader);
            file.Close();
            file.Dispose();

            return returnModel;
        }

        private void SerializeCloudDiskFileModelListJsonFile(string jsonFile, List<CloudDiskFileModel> peModelList)
        {
            // ThumbnailImage is set to null on the live list items themselves, not only in the
            // file, before the list is written.
            foreach (var item in peModelList)
            {
                item.ThumbnailImage = null;
            }
            // StreamWriter replaces the whole file with the serialized list; null properties are
            // left out.
            using (System.IO.StreamWriter file = new System.IO.StreamWriter(jsonFile))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Converters.Add(new JavaScriptDateTimeConverter());
                serializer.NullValueHandling = NullValueHandling.Ignore;
                using (JsonWriter writer = new JsonTextWriter(file))
                {
                    serializer.Serialize(writer, peModelList);
                    writer.Close();
                    file.Close();
                    file.Dispose();
                }

            }
        }
        #endregion

        #region CloudDiskFile 集合

        /// <summary>
        /// 获取某个用户上传的文件
        /// </summary>
        /// <returns></returns>
        public List<CloudDiskFile> GetUserCloudDiskFiles()
        {
            // Fetches this user's file records from the server; on any failure, or when the reply
            // has no result, it returns an empty list rather than null.
            List<CloudDiskFile> returnDatas = new List<CloudDiskFile>();
            try
            {
                // The user id comes from Login_UserList[0], so this needs a logged-in user;
                // otherwise the exception is logged and the list is empty.
                string getUploadDataUrl = Constant.RedirectUrl + "/third/cloudDisk/find/?userId=" + Constant.Login_UserList[0].UserId + "&resourceType=0";

                string getUploadDataJson = ServiceHelper.GetJson(getUploadDataUrl);
                CloudDiskFileResultJson result = ServiceHelper.GetjsonModel<CloudDiskFileResultJson>(getUploadDataJson);
                if (result != null && result.result != null)
                {
                    returnDatas = result.result.ToList<CloudDiskFile>();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info(ex.Message);
            }
            return returnDatas;
        }

        public void DeleteCloadDiskFile(List<string> selectIds)
        {
            // Deletes files on the server and then locally, on a background thread. The server
            // call is a GET whose reply is not checked, so the local removal goes ahead whatever
            // the server answered.
            Thread uploadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    Constant.CloudDiskLocalDataDir = string.Format(@"{0}\YNSoft\MicroLecturer\SolreVia\{1}\{2}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CloudDiskData", Constant.Login_UserList[0].UserId);
                    string pmPath = Path.Combine(Constant.CloudDiskLocalDataDir, "db.json");
                    if (!Directory.Exists(Constant.CloudDiskLocalDataDir))
                    {
                        Directory.CreateDirectory(Constant.CloudDiskLocalDataDir);
                    }
                    // The ids are joined with commas: a, b and c give a,b,c.
                    string deleteIdStr = "";
                    for (int i = 0; i < selectIds.Count; i++)
                    {
                        if (i == 0)
                        {
                            deleteIdStr = selectIds[i];
                        }
                        else
                        {
                            deleteIdStr = deleteIdStr + "," + selectIds[i];
                        }
                    }
                    string deleteApi = Constant.RedirectUrl + "/third/cloudDisk/del/?idStr=" + deleteIdStr;
                    ServiceHelper.GetJson(deleteApi);

                    foreach (var id in selectIds)
                    {
                        CloudDiskFileModel loadItem = Constant.CurrentCloudDiskFileList.Find(i => i.id == id);
                        // Used space shrinks by the removed file's size; the entry must exist in
                        // CurrentCloudDiskFileList, or the exception ends the loop through the
                        // catch.
                        Constant.HasUseTotleSpace -= loadItem.FileLeng;
                        Constant.CurrentCloudDiskFileList.Remove(loadItem);
                        // Only rows with UploadFilePath had an upload task, so only those tasks
                        // are cancelled; the cancel runs on its own thread after its 2 s wait.
                        if (!string.IsNullOrEmpty(loadItem.UploadFilePath))
                        {
                            DeleteOrCannelTaskItem(id);
                        }
                    }
                    if (M_Action_ReloadData != null)
                    {
                        M_Action_ReloadData.Invoke(true);
                    }
                    // db.json is rewritten after the rows are removed, so the deleted files do not
                    // come back from the local cache.
                    SerializeCloudDiskFileModelListJsonFile(pmPath, Constant.CurrentCloudDiskFileList);
                }
                catch
                {
                }
            }));
            uploadThread.IsBackground = true;
            uploadThread.Start();
        }

        public void LoadCloadDiskFile()
        {
            // Rebuilds both in-memory lists in three steps on a background thread: load the saved
            // tasks, rebuild the file list from the server merged with the local db.json cache and
            // the loaded tasks, then after 1 s put unfinished tasks back to waiting. Each step has
            // its own try, so a failure in one still lets the next run.
            Thread uploadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // The tasks are added without clearing CurrentTaskList first.
                    Constant.TaskItemDir = string.Format(@"{0}\YNSoft\MicroLecturer\SolreVia\{1}\{2}\{3}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UploadWorkDir", Constant.Login_UserList[0].UserId, "TaskItem");
                    if (!Directory.Exists(Constant.TaskItemDir))
                    {
                        Directory.CreateDirectory(Constant.TaskItemDir);
                    }
                    string[] files = Directory.GetFiles(Constant.TaskItemDir);
                    //遍历
                    foreach (string file in files)
                    {
                        if (Path.GetExtension(file) == ".json")
                        {
                            var task = DeserializeTaskItemJsonFile(file);
                            if (task != null)
                            {
                                Constant.CurrentTaskList.Add(task);
                            }
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    //全部清空
                    Constant.CurrentCloudDiskFileList.Clear();

                    //载入本地Json文件
                    List<CloudDiskFileModel> pefilemodeList = new List<CloudDiskFileModel>();
                    Constant.CloudDiskLocalDataDir = string.Format(@"{0}\YNSoft\MicroLecturer\SolreVia\{1}\{2}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CloudDiskData", Constant.Login_UserList[0].UserId);
                    if (!Directory.Exists(Constant.CloudDiskLocalDataDir))
                    {
                        Directory.CreateDirectory(Constant.CloudDiskLocalDataDir);
                    }
                    string pmPath = Path.Combine(Constant.CloudDiskLocalDataDir, "db.json");
                    if (File.Exists(pmPath))
                    {
                        // The cached list supplies only local paths: thumbnails and downloaded
                        // copies. The server decides which files exist.
                        pefilemodeList = DeserializeCloudDiskFileModelListJsonFile(pmPath);
                    }

                    //从服务器上拉取数据
                    List<CloudDiskFile> serverPeFileList = GetUserCloudDiskFiles();

                    //对重新从服务器拉取的数据进行融合，使得更新的数据可以再打开的时候加载进来
                    foreach (CloudDiskFile item in serverPeFileList)
                    {
                        string fileId = item.id;

                        //初始化客户端需要的字段
                        CloudDiskFileModel loadItem = new CloudDiskFileModel();
                        loadItem.id = item.id;
                        loadItem.IsItemCheck = false;
                        loadItem.IsItemCheckEnable = true;
                        // Server-listed files get status 200, which SetCloudFileStatus shows with
                        // all progress and task controls hidden.
                        SetCloudFileStatus(loadItem, 200);
                        loadItem.IsShowThumbnailImage = false;
                        loadItem.HasLocalFile = false;

                        loadItem.FileName = item.fileName;
                        loadItem.FileMd5 = item.fileMd5;
                        loadItem.FileOssUrl = item.filePath;
                        loadItem.ThumbnailImageOssUrl = item.coverImage;
                        loadItem.UploadTime = item.uploadTime;
                        try
                        {
                            // If the server's upload time does not parse, UploadTimeOrder keeps
                            // its default value.
                            loadItem.UploadTimeOrder = DateTime.Parse(loadItem.UploadTime);
                        }
                        catch
                        {

                        }
                        loadItem.FileLeng = item.fileSize;
                        // Used space grows by every server file's size each time this runs.
                        Constant.HasUseTotleSpace += loadItem.FileLeng;
                        loadItem.FileSize = FileHelper.CountSize(loadItem.FileLeng);
                        loadItem.FileSuffix = item.fileSuffix;
                        loadItem.FileType = (int)FileHelper.GetFileTypeByEx("." + loadItem.FileSuffix.ToLower());

                        //如果本地文件缓存中有这个文档，则直接使用缓存的：缩略图
                        CloudDiskFileModel pmitem = null;
                        if (pefilemodeList != null)
                        {
                            pmitem = pefilemodeList.Find(i => i.id == fileId);
                        }
                        if (!string.IsNullOrEmpty(loadItem.ThumbnailImageOssUrl))
                        {
                            bool isthumbnailImageOssUrl = true;
                            if (pmitem != null)
                            {
                                // A cached thumbnail is reused only if its file still exists and
                                // was made from the same OSS URL; otherwise the server's thumbnail
                                // is fetched again.
                                if (!string.IsNullOrEmpty(pmitem.ThumbnailImagePath) && File.Exists(pmitem.ThumbnailImagePath) && pmitem.ThumbnailImageOssUrl == loadItem.ThumbnailImageOssUrl)
                                {
                                    //替换地址 
                                    loadItem.ThumbnailImagePath = pmitem.ThumbnailImagePath;
                                    isthumbnailImageOssUrl = false;
                                }
                            }
                            //如果缩略图 不是本地缓存的，则下载服务器上传的缩略图
                            if (isthumbnailImageOssUrl)
                            {
                                // The path is assigned before the background download finishes, so
                                // the row can point at a file that does not exist yet.
                                loadItem.ThumbnailImagePath = Path.Combine(Constant.CloudDiskLocalDataDir, loadItem.id + ".jpg");
                                DownloadThumbnailFileThread(loadItem.ThumbnailImageOssUrl, loadItem.ThumbnailImagePath);
                            }
                        }

                        //如果本地文件缓存中有文档 同时fileOssUrl和FileLeng也相同，且有本地文件则直接使用缓存中的结果
                        if (pmitem != null && !string.IsNullOrEmpty(pmitem.FileDownLoadPath) && pmitem.FileOssUrl == loadItem.FileOssUrl && pmitem.FileLeng == loadItem.FileLeng && File.Exists(pmitem.FileDownLoadPath))
                        {
                            // A cached download counts as local only when the OSS URL and byte
                            // length are unchanged and the file is still on disk.
                            loadItem.FileDownLoadPath = pmitem.FileDownLoadPath;
                            loadItem.HasLocalFile = true;
                        }

                        //如果任务中还有这个文件的信息，代表这个文件正在上传或者下载则添加
                        TaskItem pmItem = Constant.CurrentTaskList.Find(i => i.TaskID == loadItem.id);
                        // A loaded task with the same id lays its progress and status over the
                        // row, so an interrupted upload or download is shown where it stopped.
                        if (pmItem != null)
                        {
                            loadItem.DataGridProgressValue = pmItem.ProgressValue;
                            SetCloudFileStatus(loadItem, pmItem.Status);
                        }
                        //添加文件列表
                        Constant.CurrentCloudDiskFileList.Add(loadItem);
                    }
                    //添加服务器没有的任务项(正在上传的文件)
                    List<TaskItem> peTaskRemoveList = new List<TaskItem>();

                    foreach (var task in Constant.CurrentTaskList.ToList())
                    {
                        // A task is kept only when the server does not list its file yet and it
                        // has an UploadFilePath, which means an upload that has not been saved; it
                        // gets a row built from the task. Every other task, including every
                        // download task and any upload the server already lists, is cleaned up and
                        // removed.
                        if (Constant.CurrentCloudDiskFileList.Find(i => i.id == task.TaskID) == null && !string.IsNullOrEmpty(task.UploadFilePath))
                        {
                            CloudDiskFileModel cclouditem = new CloudDiskFileModel();
                            cclouditem.id = task.TaskID;
                            cclouditem.IsItemCheck = false;
                            cclouditem.IsItemCheckEnable = true;
                            cclouditem.IsShowThumbnailImage = false;
                            cclouditem.FileMd5 = task.fileMd5;
                            cclouditem.FileName = task.FileName;
                            cclouditem.FileOssUrl = task.FileUploadUrl;
                            cclouditem.ThumbnailImageOssUrl = task.thumbnailImagePathUrl;
                            cclouditem.UploadTime = task.CreateTime.ToString("yyyy-MM-dd HH:mm");
                            cclouditem.UploadTimeOrder = task.CreateTime;
                            cclouditem.FileLeng = task.FileSizeLong;
                            cclouditem.FileSize = task.FileSize;
                            cclouditem.FileSuffix = Path.GetExtension(task.UploadFilePath).Replace(".", "");
                            cclouditem.FileType = (int)FileHelper.GetFileTypeByEx("." + cclouditem.FileSuffix.ToLower());
                            cclouditem.ThumbnailImagePath = task.thumbnailImagePath;
                            cclouditem.ThumbnailImageOssUrl = task.thumbnailImagePathUrl;
                            cclouditem.UploadFilePath = task.UploadFilePath;
                            cclouditem.FileDownLoadPath = task.UploadFilePath;
                            cclouditem.DataGridProgressValue = task.ProgressValue;
                            cclouditem.HasLocalFile = true;
                            SetCloudFileStatus(cclouditem, task.Status);
                            Constant.CurrentCloudDiskFileList.Add(cclouditem);

                        }
                        else
                        {
                            peTaskRemoveList.Add(task);
                        }
                    }
                    //删除其余的任务
                    if (peTaskRemoveList.Count > 0)
                    {
                        foreach (var item in peTaskRemoveList)
                        {
                            //取消任务
                            DealDeleteTaskItem(item);
                            // Cleanup deletes each removed task's JSON and temporary files, and
                            // aborts its multipart upload unless the task is UploadComplete.
                            Constant.CurrentTaskList.Remove(item);
                        }
                    }
                    if (M_Action_ReloadData != null)
                    {
                        M_Action_ReloadData.Invoke(true);
                    }


                }
                catch
                {
                }


                try
                {
                    //1秒以后继续执行任务
                    Thread.Sleep(1000);
                    // After a 1 s wait, the remaining tasks are put back to waiting by the same
                    // rule as LoadTask, so interrupted uploads restart on their own.
                    foreach (TaskItem task in Constant.CurrentTaskList.ToList())
                    {
                        if (!string.IsNullOrEmpty(task.UploadFilePath) && task.Status != (int)TaskType.UploadComplete && task.Status != (int)TaskType.UploadFileNoExist)
                        {
                            SetTaskStatus(task, TaskType.UploadWaiting);
                        }
                        if (string.IsNullOrEmpty(task.UploadFilePath) && task.Status != (int)TaskType.DowndLoadComplete)
                        {
                            SetTaskStatus(task, TaskType.DowndLoadWaiting);
                        }
                    }
                }
                catch
                {

                }
            }));
            uploadThread.IsBackground = true;
            uploadThread.Start();
        }

        #endregion

        #region PEModel List 序列化和反序列化
        /// <summary>
        /// 加载PEModelList的任务文件
        /// </summary>
        /// <param name="jsonFilePath"></param>
        /// <returns></returns>
        private List<PEModel> DeserializePEModelListJsonFile(string jsonFilePath)
        {
            List<PEModel> returnModel = null;

            System.IO.StreamReader file = System.IO.File.OpenText(jsonFilePath);
            JsonSerializer serializer = new JsonSerializer();
            serializer.Converters.Add(new JavaScriptDateTimeConverter());
            serializer.NullValueHandling = NullValueHandling.Ignore;
            JsonReader reader = new JsonTextReader(file);
            returnModel = new List<PEModel>();
            returnModel = (List<PEModel>)serializer.Deserialize<List<PEModel>>(reader);
            file.Close();
            file.Dispose();

            return returnModel;
        }

        private void SerializePEModelListJsonFile(string jsonFile, List<PEModel> peModelList)
        {
            using (System.IO.StreamWriter file = new System.IO.StreamWriter(jsonFile))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Converters.Add(new JavaScriptDateTimeConverter());
                serializer.NullValueHandling = NullValueHandling.Ignore;
                using (JsonWriter writer = new JsonTextWriter(file))
                {
                    serializer.Serialize(writer, peModelList);
                    writer.Close();
                    file.Close();
                    file.Dispose();
                }

            }
        }
        #endregion

        #region TaskItem 序列化和反序列化

        /// <summary>
        /// Overwrites the task's JSON file with its current fields, with dates in JavaScript Date
        /// form and nulls left out. It is called after status changes and after each finished part,
        /// so the file tracks progress closely enough to resume.
        /// </summary>
        private void SerializeTaskItemJsonFile(string jsonFile, TaskItem taskItem)
        {
            using (System.IO.StreamWriter file = new System.IO.StreamWriter(jsonFile))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Converters.Add(new JavaScriptDateTimeConverter());
                serializer.NullValueHandling = NullValueHandling.Ignore;
                using (JsonWriter writer = new JsonTextWriter(file))
                {
                    serializer.Serialize(writer, taskItem);
                    writer.Close();
                    file.Close();
                    file.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the file cannot be opened or parsed; the loaders
        /// skip null tasks.
        /// </summary>
        private TaskItem DeserializeTaskItemJsonFile(string jsonFilePath)
        {
            TaskItem returnModel = null;

            try
            {
                using (System.IO.StreamReader file = System.IO.File.OpenText(jsonFilePath))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    serializer.Converters.Add(new JavaScriptDateTimeConverter());
                    serializer.NullValueHandling = NullValueHandling.Ignore;
                    JsonReader reader = new JsonTextReader(file);
                    returnModel = (TaskItem)serializer.Deserialize<TaskItem>(reader);
                    file.Close();
                    file.Dispose();
                }
            }
            catch
            {
            }

            return returnModel;
        }
        #endregion

        #endregion

        #region OSS文件操作

        private string GetFileUrlFromOss(string objectName)
        {
            string url = string.Empty;

            // The URL is http, then bucket, dot, endpoint and a slash followed by the object key;
            // GetObjectNameFromOSSUrl removes exactly this prefix to get the key back.
            url = string.Format("http://{0}.{1}/{2}", OSSConfigure.BucketName, OSSConfigure.Endpoint, objectName);
            return url;
        }


        private static bool IsPathInsideFolder(string path, string folder)
        {
            try
            {
                // The folder always gets a trailing separator, so with folder D:\a a path D:\ab\x
                // does not count as inside. Both paths are made absolute first, so D:\a\..\b.txt
                // becomes D:\b.txt and is rejected; any exception from an invalid path also gives
                // false.
                string fullFolder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                string fullPath = Path.GetFullPath(path);
                return fullPath.StartsWith(fullFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch
            {
                return false;
            }
        }

        private string GetObjectNameFromOSSUrl(string ossUrl)
        {
            string objectName = string.Empty;
            if (!string.IsNullOrEmpty(ossUrl))
            {
                // An empty or null URL gives an empty name, and a URL without the expected prefix
                // is returned unchanged.
                objectName = ossUrl.Replace(string.Format("http://{0}.{1}/", OSSConfigure.BucketName, OSSConfigure.Endpoint), "");
            }
            return objectName;
        }

        #endregion

        #region 设置上传·下载任务状态
        /// <summary>
        /// 设置任务状态
        /// </summary>
        /// <param name="item"></param>
        /// <param name="status"></param>
        private void SetTaskStatus(TaskItem item, TaskType status)
        {
            // Sets Status and the task's display fields for the new status: IsProgress, the speed
            // text, Speech and the three button flags. A status with no case here leaves those
            // fields as they were but still runs the row mirroring, the JSON write and the
            // callbacks below.
            switch (status)
            {
                // Waiting statuses reset the speed to 0 and show only the third button.
                case TaskType.UploadWaiting:
                    item.Status = (int)status;
                    item.IsProgress = true;
                    item.SpeechStr = "等待上传";
                    item.Speech = 0;
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = false;
                    item.IsBtnVisible3 = true;
                    break;
                case TaskType.DowndLoadWaiting:
                    item.Status = (int)status;
                    item.IsProgress = true;
                    item.SpeechStr = "等待下载";
                    item.Speech = 0;
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = false;
                    item.IsBtnVisible3 = true;
                    break;
                case TaskType.UploadPouse:
                    item.Status = (int)status;
                    item.IsProgress = true;
                    item.SpeechStr = "暂停上传";
                    item.Speech = 0;
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;
                case TaskType.DowndLoadPouse:
                    item.Status = (int)status;
                    item.IsProgress = true;
                    item.SpeechStr = "暂停下载";
                    item.Speech = 0;
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;
                // The running statuses leave Speech as it was and only reset the text; the worker
                // overwrites both after its first part.
                case TaskType.Uploading:
                    item.Status = (int)status;
                    item.IsProgress = true;
                    item.SpeechStr = "上传中0.00kb/s";
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;
                case TaskType.DowndLoading:
                    item.Status = (int)status;
                    item.IsProgress = true;
                    item.SpeechStr = "下载中0.00kb/s";
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;

                // Completed statuses clear the progress flag and show all three buttons.
                case TaskType.UploadComplete:
                    item.Status = (int)status;
                    item.IsProgress = false;
                    item.Speech = 0;
                    item.IsBtnVisible1 = true;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;

                case TaskType.DowndLoadComplete:
                    item.Status = (int)status;
                    item.IsProgress = false;
                    item.Speech = 0;
                    item.IsBtnVisible1 = true;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;

                // The error statuses all look the same: progress hidden, speed 0, and the second
                // and third buttons shown.
                case TaskType.UploadFileNoExist:
                    item.Status = (int)status;
                    item.IsProgress = false;
                    item.Speech = 0;
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;

                case TaskType.UploadFileUpdate:
                    item.Status = (int)status;
                    item.IsProgress = false;
                    item.Speech = 0;
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;

                case TaskType.UploadTimeError:
                    item.Status = (int)status;
                    item.IsProgress = false;
                    item.Speech = 0;
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;

                case TaskType.UploadInitServerError:
                    item.Status = (int)status;
                    item.IsProgress = false;
                    item.Speech = 0;
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;

                case TaskType.UploadUploadPartError:
                    item.Status = (int)status;
                    item.IsProgress = false;
                    item.Speech = 0;
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;

                case TaskType.UploadCompleteMultipartError:
                    item.Status = (int)status;
                    item.IsProgress = false;
                    item.Speech = 0;
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;

                case TaskType.UploadFileOpenError:
                    item.Status = (int)status;
                    item.IsProgress = false;
                    item.Speech = 0;
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;

                case TaskType.DownloadTimeError:
                    item.Status = (int)status;
                    item.IsProgress = false;
                    item.Speech = 0;
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;

                case TaskType.DownloadPartError:
                    item.Status = (int)status;
                    item.IsProgress = false;
                    item.Speech = 0;
                    item.IsBtnVisible1 = false;
                    item.IsBtnVisible2 = true;
                    item.IsBtnVisible3 = true;
                    break;


            }

            // The list row with the same id gets the same status, so the grid and the task list do
            // not drift apart.
            CloudDiskFileModel clouditem = Constant.CurrentCloudDiskFileList.Find(i => i.id == item.TaskID);
            if (clouditem != null)
            {
                SetCloudFileStatus(clouditem, (int)status);
            }
            // The task JSON is written on every status change, which is how LoadTask later knows
            // what each task was doing.
            SerializeTaskItemJsonFile(Path.Combine(Constant.TaskItemDir, item.TaskID + ".json"), item);
            if (M_Action_UpdateTaskStr != null)
            {
                M_Action_UpdateTaskStr.Invoke(true);
            }
            if (M_Action_UpdateSpeechStr != null)
            {
                M_Action_UpdateSpeechStr.Invoke(true);
            }

        }

        /// <summary>
        /// Sets a row's Status, progress text and button flags for a status value; a value with no
        /// case leaves the row unchanged. The pause and running texts include the row's current
        /// DataGridProgressValue.
        /// </summary>
        private void SetCloudFileStatus(CloudDiskFileModel item, int status)
        {
            switch (status)
            {
                // Status 200 is what LoadCloadDiskFile gives to files listed by the server; all
                // task controls are hidden and HasLocalFile is left as set by the caller.
                case 200:
                    item.Status = status;
                    item.IsProgress = false;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = false;
                    item.IsCancelProgress = false;
                    break;

                // Every task status case below sets HasLocalFile to true.
                case (int)TaskType.UploadWaiting:
                    item.Status = status;
                    item.PencentStr = "等待上传";
                    item.IsProgress = true;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = false;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;
                case (int)TaskType.DowndLoadWaiting:
                    item.Status = status;
                    item.PencentStr = "等待下载";
                    item.IsProgress = true;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = false;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;
                case (int)TaskType.UploadPouse:
                    item.Status = status;
                    item.PencentStr = "暂停上传 " + item.DataGridProgressValue + "%";
                    item.IsProgress = true;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = true;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;
                case (int)TaskType.DowndLoadPouse:
                    item.Status = status;
                    item.PencentStr = "暂停下载 " + item.DataGridProgressValue + "%";
                    item.IsProgress = true;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = true;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;
                case (int)TaskType.Uploading:
                    item.Status = status;
                    item.PencentStr = "正在上传 " + item.DataGridProgressValue + "%";
                    item.IsProgress = true;
                    item.IsPouseBtnVisible = true;
                    item.IsContinueBtnVisible = false;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;
                case (int)TaskType.DowndLoading:
                    item.Status = status;
                    item.PencentStr = "正在下载 " + item.DataGridProgressValue + "%";
                    item.IsProgress = true;
                    item.IsPouseBtnVisible = true;
                    item.IsContinueBtnVisible = false;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;
                case (int)TaskType.UploadComplete:
                    item.Status = status;
                    item.IsProgress = false;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = false;
                    item.IsCancelProgress = false;
                    item.HasLocalFile = true;
                    break;
                case (int)TaskType.DowndLoadComplete:
                    item.Status = status;
                    item.IsProgress = false;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = false;
                    item.IsCancelProgress = false;
                    item.HasLocalFile = true;
                    break;

                case (int)TaskType.UploadFileNoExist:
                    item.Status = status;
                    item.IsProgress = false;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = false;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;


                //====上传
                case (int)TaskType.UploadFileUpdate:
                    item.Status = status;
                    item.IsProgress = true;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = true;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;

                case (int)TaskType.UploadTimeError:
                    item.Status = status;
                    item.IsProgress = false;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = true;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;

                case (int)TaskType.UploadInitServerError:
                    item.Status = status;
                    item.IsProgress = false;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = true;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;
                case (int)TaskType.UploadUploadPartError:
                    item.Status = status;
                    item.IsProgress = false;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = true;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;
                case (int)TaskType.UploadCompleteMultipartError:
                    item.Status = status;
                    item.IsProgress = false;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = true;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;

                //====下载
                case (int)TaskType.UploadNo:
                    item.Status = status;
                    item.IsProgress = false;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = true;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;

                case (int)TaskType.DownloadTimeError:
                    item.Status = status;
                    item.IsProgress = false;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = true;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;

                case (int)TaskType.DownloadPartError:
                    item.Status = status;
                    item.IsProgress = false;
                    item.IsPouseBtnVisible = false;
                    item.IsContinueBtnVisible = true;
                    item.IsCancelProgress = true;
                    item.HasLocalFile = true;
                    break;


            }


        }

        #endregion

        #region 双击云盘中的文件打开文件

        /// <summary>
        /// 下载单个文件
        /// </summary>
        /// <param name="ossurl"></param>
        /// <param name="filename"></param>
        public void SingFileDownload(string ossurl, string filename)
        {

            // Downloads one file for opening, outside the task list, on a background thread, using
            // the same part, CRC and checkpoint steps as ResumableDownloadFile but with no pause
            // checks. Results go out only through M_Action_SingleFileOpen: a failure at any step
            // reports (false, 0, "").
            Thread downloadThread = new Thread(new ThreadStart(() =>
            {
                try
                {

                    //检查电脑时间是否正确
                    if (!ApplicationHelper.IsBeijingTime())
                    {
                        if (M_Action_SingleFileOpen != null)
                        {
                            M_Action_SingleFileOpen(false, 0, "");
                        }
                        return;
                    }

                    //判断是否已经登录
                    if (Constant.Login_UserList.Count > 0)
                    {
                        //创建路径
                        Constant.WJSDiskFolder = string.Format(@"{0}\{1}\{2}", @"D:", "微讲师云盘", Constant.Login_UserList[0].UserName + "的个人云盘");
                        if (!Directory.Exists(Constant.WJSDiskFolder))
                        {
                            try
                            {
                                Directory.CreateDirectory(Constant.WJSDiskFolder);
                            }
                            catch
                            {
                                Constant.WJSDiskFolder = string.Format(@"{0}\{1}\{2}", Environment.GetFolderPath(Environment.SpecialFolder.Personal), "微讲师云盘", Constant.Login_UserList[0].UserName + "的个人云盘");
                                Directory.CreateDirectory(Constant.WJSDiskFolder);
                            }
                        }

                    }
                    else
                    {
                        if (M_Action_SingleFileOpen != null)
                        {
                            M_Action_SingleFileOpen(false, 0, "");
                        }
                        return;
                    }


                    string downLoadFile = Path.Combine(Constant.WJSDiskFolder, filename);
                    // A file name that resolves outside WJSDiskFolder, for instance through ..\
                    // segments, is reported as a failure and nothing is downloaded.
                    if (!IsPathInsideFolder(downLoadFile, Constant.WJSDiskFolder))
                    {
                        if (M_Action_SingleFileOpen != null)
                        {
                            M_Action_SingleFileOpen(false, 0, "");
                        }
                        return;
                    }
                    //如果文件已经存在
                    if (File.Exists(downLoadFile))
                    {
                        //目录
                        string directory = Path.GetDirectoryName(downLoadFile);
                        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(downLoadFile);
                        string extension = Path.GetExtension(downLoadFile);

                        int version = 1;
                        string newFileName = string.Format(@"{0}{1}", fileNameWithoutExtension, extension);
                        string newFullPath = Path.Combine(directory, newFileName);

                        // The numbering is the same as in AddFileDownload, report(1).pdf,
                        // report(2).pdf and so on, but only files on disk are checked, not queued
                        // download tasks.
                        while (File.Exists(newFullPath))
                        {
                            newFileName = string.Format(@"{0}({1}){2}", fileNameWithoutExtension, version, extension);
                            newFullPath = Path.Combine(directory, newFileName);
                            version++;
                        }

                        downLoadFile = newFullPath;
                    }

                    string tmpDownLoadFile = downLoadFile + ".tmp";

                    string objectName = GetObjectNameFromOSSUrl(ossurl);
                    OssClient ossClouldClient = new OssClient(OSSConfigure.Endpoint, OSSConfigure.AccessID, OSSConfigure.AccessKey);

                    try
                    {
                        ObjectMetadata downMetadata = ossClouldClient.GetObjectMetadata(OSSConfigure.BucketName, objectName);

                        //验证点文件路径
                        var dstream = LoadResumableDownloadContext(OSSConfigure.BucketName, objectName, downMetadata, Constant.WJSDiskFolder, Constant.DowndloadPartSize);
                        int partCount = dstream.PartContextList.Count;
                        int hasFinish = 0;
                        DownloadObjectRequest request = new DownloadObjectRequest(OSSConfigure.BucketName, objectName, downLoadFile)
                        {
                            PartSize = (long)Constant.DowndloadPartSize,
                            ParallelThreadCount = 1,
                            CheckpointDir = Constant.WJSDiskFolder
                        };
                        if (!request.MatchingETagConstraints.Contains(dstream.ETag))
                        {
                            request.MatchingETagConstraints.Add(dstream.ETag);
                        }

                        foreach (var part in dstream.PartContextList)
                        {
                            if (part.IsCompleted == false || part.Crc64 == 0)
                            {
                                Stream fileToDownload = null;
                                fileToDownload = File.Open(tmpDownLoadFile, FileMode.OpenOrCreate);
                                try
                                {
                                    fileToDownload.Seek(part.Position, SeekOrigin.Begin);
                                    Stream content = fileToDownload;

                                    content = new Crc64Stream(content, null, part.Length, 0);

                                    var req = request.ToGetObjectRequest();
                                    req.SetRange(part.Position, part.Length + part.Position - 1);
                                    var result = ossClouldClient.GetObject(req);

                                    byte[] buffer = new byte[4096 * 8];
                                    int bytesRead = 0;
                                    while ((bytesRead = result.Content.Read(buffer, 0, buffer.Length)) > 0)
                                    {
                                        content.Write(buffer, 0, bytesRead);
                                    }

                                    content.Flush();
                                    // check crc
                                    if (content is Crc64Stream)
                                    {
                                        var crcStream = content as Crc64Stream;
                                        if (crcStream.CalculatedHash == null)
                                        {
                                            crcStream.CalculateHash();
                                        }
                                        part.Crc64 = BitConverter.ToUInt64(crcStream.CalculatedHash, 0);
                                    }

                                }
                                finally
                                {
                                    if (fileToDownload != null)
                                    {
                                        fileToDownload.Dispose();
                                    }
                                }
                                part.IsCompleted = true;
                                dstream.Dump();

                                // hasFinish counts only parts fetched in this call while partCount
                                // covers all parts, so when resuming 4 parts with 2 already done,
                                // the reports are 24 and then 49.
                                hasFinish++;
                                double value1 = Math.Round((double)hasFinish / partCount, 2) * 100;
                                value1 = value1 - 1;
                                if (value1 < 0)
                                {
                                    value1 = 0;
                                }

                                if (M_Action_SingleFileOpen != null)
                                {
                                    M_Action_SingleFileOpen(true, value1, "");
                                }
                            }
                        }


                        //验证完整性
                        if (!string.IsNullOrEmpty(dstream.Crc64))
                        {
                            ulong crc = 0;
                            foreach (var p in dstream.PartContextList)
                            {
                                crc = Crc64.Combine(crc, p.Crc64, p.Length);
                            }

                            if (crc.ToString() != dstream.Crc64)
                            {
                                //被篡改了
                            }
                        }
                        //下载成功，内容改名
                        File.Move(tmpDownLoadFile, downLoadFile);
                        // The final report with the file path comes 400 ms after the rename.
                        Thread.Sleep(400);
                        if (M_Action_SingleFileOpen != null)
                        {
                            M_Action_SingleFileOpen(true, 100, downLoadFile);
                        }

                        // The checkpoint file is deleted after the final report; if the deletion
                        // throws, the outer catch ends the thread without a failure report.
                        File.Delete(dstream.CheckpointFile);

                    }
                    catch (Exception)
                    {
                        // A failure in the metadata, part or rename steps reports (false, 0, "")
                        // and leaves the .tmp file and checkpoint in the folder.
                        if (M_Action_SingleFileOpen != null)
                        {
                            M_Action_SingleFileOpen(false, 0, "");
                        }


                        return;
                    }
                }
                catch
                {
                }
            }));
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }

        #endregion


        #region  文件重命名
        /// <summary>
        /// 文件重命名
        /// </summary>
        /// <param name="model"></param>
        public void SingFileReName(CloudDiskFile model)
        {
            // Sends the whole model as JSON to the same save endpoint PostSaveUploadInfo uses,
            // then updates the local row on a background thread. If opening or writing the request
            // throws, the catch skips the local update.
            Thread downloadThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    //更新到本地和服务器

                    string pmJsonData = SerializeHelper.JsonSerialize<CloudDiskFile>(model);
                    var httpWebRequest = (HttpWebRequest)WebRequest.Create("https://api.clouddisk.example/third/cloudDisk/save");
                    httpWebRequest.Method = "POST";
                    httpWebRequest.Timeout = 30000;
                    httpWebRequest.ContentType = "application/json;charset=UTF-8";
                    var bytes = Encoding.UTF8.GetBytes(pmJsonData);
                    httpWebRequest.ContentLength = bytes.Length;
                    using (var requestStream = httpWebRequest.GetRequestStream())
                    {
                        requestStream.Write(bytes, 0, bytes.Length);
                    }

                    // Only the row's FileName is changed locally; the list is then reloaded and
                    // db.json rewritten so the new name is also in the cache.
                    if (Constant.CurrentCloudDiskFileList.Find(i => i.id == model.id) != null)
                    {
                        Constant.CurrentCloudDiskFileList.Find(i => i.id == model.id).FileName = model.fileName;
                        M_Action_ReloadData(true);
                        string pmPath = Path.Combine(Constant.CloudDiskLocalDataDir, "db.json");
                        SerializeCloudDiskFileModelListJsonFile(pmPath, Constant.CurrentCloudDiskFileList);
                    }
                }
                catch
                {

                }
            }));
            downloadThread.IsBackground = true;
            downloadThread.Start();
        }
        #endregion
    }
}
