/*
 * Runs a WPF cloud-disk window that lists the files in Constant.CurrentCloudDiskFileList in the
 * NetCameraList grid and the upload and download tasks of Constant.CurrentTaskList in a task
 * dialog. The file list is filtered by a category code and sorted by name, size or upload order.
 * The constructor makes the window its own DataContext and assigns delegates on
 * Constant.myDiskServer. Through them the server's reload, speed, task, new-row and
 * single-download notifications reach the UI thread and end in LoadCloudDiskFiles, LoadTasks,
 * UpdateTaskStr or UpdateSpeechStatusStr. User actions (upload, download, delete, rename, cancel,
 * stop, clear) are passed to Constant.myDiskServer, and the window then refreshes its bound
 * counters and collections. Checked rows are tracked in selectId, which every reload clears and
 * the batch buttons use, while currentOpenFileId links a pending single-file download to the row
 * whose local path it updates.
 */
using Aliyun.OSS;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SolreVia.Common;
using SolreVia.CustomControls;
using SolreVia.Enum;
using SolreVia.Model;
using SolreVia.Server;
using TextBox = System.Windows.Controls.TextBox;
using WindowState = System.Windows.WindowState;

namespace SolreVia
{
    public partial class MyCloudDisk : NormalWindow
    {
        // 全选是否可用
        public static readonly DependencyProperty IsCheckAllEnableProperty =
            DependencyProperty.Register("IsCheckAllEnable", typeof(bool),
              typeof(MyCloudDisk), new PropertyMetadata(false));

        /// <summary>
        /// CLR wrapper over IsCheckAllEnableProperty. LoadCloudDiskFiles sets it to false when the
        /// filtered list is empty and to true otherwise, so select-all is only offered when at
        /// least one row exists. Bindings read the dependency property directly, so logic added to
        /// these accessors would not run for binding updates.
        /// </summary>
        public bool IsCheckAllEnable
        {
            get { return (bool)GetValue(IsCheckAllEnableProperty); }
            set { SetValue(IsCheckAllEnableProperty, value); }
        }

        // 全选按钮
        public static readonly DependencyProperty IsCheckAllProperty =
            DependencyProperty.Register("IsCheckAll", typeof(bool),
              typeof(MyCloudDisk), new PropertyMetadata(false));

        /// <summary>
        /// Says whether every visible row is checked. UpdateAllCheckBoxStatus recomputes it after
        /// each load and after each row checkbox click, while CheckBoxAll_Click reads the sender's
        /// IsChecked and does not set it.
        /// </summary>
        public bool IsCheckAll
        {
            get { return (bool)GetValue(IsCheckAllProperty); }
            set { SetValue(IsCheckAllProperty, value); }
        }

        // 文件按名称排序
        public static readonly DependencyProperty IsFileNameSortProperty =
            DependencyProperty.Register("IsFileNameSort", typeof(bool),
              typeof(MyCloudDisk), new PropertyMetadata(false));

        /// <summary>
        /// Sort_Click sets at most one of IsFileNameSort, IsUploadTimeSort and IsFileSizeSort to
        /// true, and the constructor starts with upload time selected. This code only writes these
        /// flags; the column LoadCloudDiskFiles actually sorts by is the fileSortType field, which
        /// Sort_Click keeps in step with them.
        /// </summary>
        public bool IsFileNameSort
        {
            get { return (bool)GetValue(IsFileNameSortProperty); }
            set { SetValue(IsFileNameSortProperty, value); }
        }

        // 文件按上传时间排序
        public static readonly DependencyProperty IsUploadTimeSortProperty =
            DependencyProperty.Register("IsUploadTimeSort", typeof(bool),
              typeof(MyCloudDisk), new PropertyMetadata(false));

        public bool IsUploadTimeSort
        {
            get { return (bool)GetValue(IsUploadTimeSortProperty); }
            set { SetValue(IsUploadTimeSortProperty, value); }
        }


        // 文件按大小排序
        public static readonly DependencyProperty IsFileSizeSortProperty =
            DependencyProperty.Register("IsFileSizeSort", typeof(bool),
              typeof(MyCloudDisk), new PropertyMetadata(false));

        public bool IsFileSizeSort
        {
            get { return (bool)GetValue(IsFileSizeSortProperty); }
            set { SetValue(IsFileSizeSortProperty, value); }
        }

        // 排序方向（0：升序，1：降序）
        public static readonly DependencyProperty SortStatusProperty =
            DependencyProperty.Register("sortStatus", typeof(int),
              typeof(MyCloudDisk), new PropertyMetadata(0));

        /// <summary>
        /// Registered under the name "sortStatus". It holds one direction shared by all three
        /// columns: LoadCloudDiskFiles sorts ascending for 0 and descending for any other value,
        /// and Sort_Click flips it between 0 and 1. Because the value is shared, changing column
        /// keeps flipping from the last direction. For example, name descending (1) followed by a
        /// click on size gives size ascending (0).
        /// </summary>
        public int sortStatus
        {
            get { return (int)GetValue(SortStatusProperty); }
            set { SetValue(SortStatusProperty, value); }
        }

        //全选复选框
        private System.Windows.Controls.CheckBox allCheckbox;

        //显示文件类别
        int ShowFileType = 100;
        //100：全部文件
        //1：文稿
        //4：照片
        //2：文档
        //6：压缩包
        //0：其他文件
        //3：视频
        //5：音频
        //7：应用软件
        //8：种子
        //9.课件

        //文件排序类别
        SolreVia.Enum.FileSortType fileSortType = SolreVia.Enum.FileSortType.UpdateTime;

        //选中文件Id
        List<string> selectId = new List<string>();
        //列表头部分选中转态列表
        List<System.Windows.Controls.CheckBox> headerChecks = new List<System.Windows.Controls.CheckBox>();

        //当前打开的文件
        string currentOpenFileId = "";




        #region 视图加载及赋值 

        /// <summary>
        /// 显示文件列表的容器
        /// </summary>
        public SortableObservableCollection<CloudDiskFileModel> CloudDiskFiles
        {
            // Holds the rows shown in NetCameraList. LoadCloudDiskFiles replaces the whole
            // collection on every reload rather than editing it, and the AddDataGridItems callback
            // appends to whichever instance is current at that moment.
            get { return (SortableObservableCollection<CloudDiskFileModel>)GetValue(CloudDiskFilesProperty); }
            set { SetValue(CloudDiskFilesProperty, value); }
        }

        /// <summary>
        /// Starts as null; the constructor assigns an empty collection before any callback can add
        /// to it.
        /// </summary>
        public static readonly DependencyProperty CloudDiskFilesProperty =
            DependencyProperty.Register("CloudDiskFiles", typeof(SortableObservableCollection<CloudDiskFileModel>),
              typeof(MyCloudDisk), new PropertyMetadata(null));

        /// <summary>
        /// 显示任务列表容器
        /// </summary>
        public SortableObservableCollection<TaskItem> TaskItems
        {
            // Feeds the task dialog from Constant.CurrentTaskList. LoadTasks refills it from that
            // list and the AddTaskItems callback appends single items, so the two can differ
            // between refills. UpdateTaskStr counts from this collection, while
            // UpdateSpeechStatusStr reads Constant.CurrentTaskList.
            get { return (SortableObservableCollection<TaskItem>)GetValue(TaskItemsProperty); }
            set { SetValue(TaskItemsProperty, value); }
        }

        public static readonly DependencyProperty TaskItemsProperty =
            DependencyProperty.Register("TaskItems", typeof(SortableObservableCollection<TaskItem>),
              typeof(MyCloudDisk), new PropertyMetadata(null));
        /// <summary>
        /// 文件数量
        /// </summary>
        public string TotleFileCountStr
        {
            // Text of the form "共N个文件". LoadCloudDiskFiles rebuilds it from the count of the
            // currently filtered rows, not from the whole disk.
            get { return (string)GetValue(TotleFileCountStrProperty); }
            set { SetValue(TotleFileCountStrProperty, value); }
        }

        public static readonly DependencyProperty TotleFileCountStrProperty =
            DependencyProperty.Register("TotleFileCountStr", typeof(string),
              typeof(MyCloudDisk), new PropertyMetadata(null));

        /// <summary>
        /// 任务总数量
        /// </summary>
        public string TotleTaskCountStr
        {
            // Only UpdateTaskStr sets this text, after it splits TaskItems into upload and
            // download counts.
            get { return (string)GetValue(TotleTaskCountStrProperty); }
            set { SetValue(TotleTaskCountStrProperty, value); }
        }

        public static readonly DependencyProperty TotleTaskCountStrProperty =
            DependencyProperty.Register("TotleTaskCountStr", typeof(string),
              typeof(MyCloudDisk), new PropertyMetadata(null));

        /// <summary>
        /// 上传和下载速度
        /// </summary>
        public string SpeechStr
        {
            // UpdateSpeechStatusStr fills in summed task speeds. The cancel-all and stop-all
            // handlers write the fixed zero text directly instead.
            get { return (string)GetValue(SpeechStrProperty); }
            set { SetValue(SpeechStrProperty, value); }
        }

        public static readonly DependencyProperty SpeechStrProperty =
            DependencyProperty.Register("SpeechStr", typeof(string),
              typeof(MyCloudDisk), new PropertyMetadata(null));


        /// <summary>
        /// 任务状态标签是否显示
        /// </summary>
        public bool IsTaskLableVisible
        {
            // True while TaskItems has at least one entry. UpdateTaskStr switches it, and when the
            // list becomes empty it also hides the task dialog.
            get { return (bool)GetValue(IsTaskLableVisibleProperty); }
            set { SetValue(IsTaskLableVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsTaskLableVisibleProperty =
            DependencyProperty.Register("IsTaskLableVisible", typeof(bool),
              typeof(MyCloudDisk), new PropertyMetadata(false));

        /// <summary>
        /// Order matters here. InitializeComponent must run first so the named controls exist, and
        /// DataContext = this lets the XAML bind to the dependency properties above. Both
        /// collections are created before the server callbacks are assigned, because those
        /// callbacks add to TaskItems and CloudDiskFiles. The window starts sorted by upload time
        /// with sortStatus 1 (descending), and both batch buttons stay disabled until a row is
        /// checked.
        /// </summary>
        public MyCloudDisk()
        {
            this.InitializeComponent();

            // Reloads TaskItems each time the task dialog becomes visible, so opening it shows the
            // current contents of Constant.CurrentTaskList.
            DialogRenWu.IsVisibleChanged += DialogRenWu_IsVisibleChanged;
            this.DataContext = this;
            TaskItems = new SortableObservableCollection<TaskItem>(Constant.CurrentTaskList);
            CloudDiskFiles = new SortableObservableCollection<CloudDiskFileModel>();

            IsFileNameSort = false;
            IsFileSizeSort = false;
            IsUploadTimeSort = true;
            IsTaskLableVisible = false;

            // Each batch button has a custom IsEnable flag as well as the standard IsEnabled.
            // Every place in this window sets all four values together, and any change should keep
            // them paired.
            PachDownloadBtn.IsEnable = PachDownloadBtn.IsEnabled = PachDeleteBtn.IsEnable = PachDeleteBtn.IsEnabled = false;

            sortStatus = 1;
            TotleFileCountStr = "共0个文件";
            TotleTaskCountStr = "";
            SpeechStr = "上传速度：0.00Kb/s,下载速度: 0.00Kb/s";

            // Each of these calls only assigns a delegate on Constant.myDiskServer and does
            // nothing when the server is null. None of them loads data immediately.
            ReloadData();//重新加载文件列表
            UpdateSpeechStr();//更新速度状态
            UpdateTaskStatusStr();//更新下载状态
            UpdateTaskItems();//更新任务
            SingleDownloadOpenFile();
            UpdateDataGridItems();


        }

        //加载数据
        void NormalWindow_Loaded(object sender, RoutedEventArgs e)
        {

            // Loads only while the window is visible, so a hidden window does not build its list
            // here.
            if (this.Visibility == Visibility.Visible)
            {
                LoadCloudDiskFiles();
            }
        }

        /// <summary>
        /// 重新刷新数据
        /// </summary>
        void ReloadData()
        {
            // The delegate is assigned with =, so it replaces any handler set earlier, for example
            // by a window opened before, and only the most recently built window gets reload
            // notifications. Dispatcher.Invoke runs the reload synchronously on this window's UI
            // thread, so the server may raise the callback from any thread and waits until the
            // grid is rebuilt. The bool argument is not read; every notification causes a full
            // reload.
            if (Constant.myDiskServer != null)
            {
                Constant.myDiskServer.M_Action_ReloadData = (isok) =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        LoadCloudDiskFiles();
                    }));
                };
            }
        }

        /// <summary>
        /// 更新上传和下载速度状态
        /// </summary>
        void UpdateSpeechStr()
        {
            // The argument is ignored. Every notification recomputes the speed text from the
            // current task speeds.
            if (Constant.myDiskServer != null)
            {
                Constant.myDiskServer.M_Action_UpdateSpeechStr = (isok) =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        UpdateSpeechStatusStr();
                    }));
                };
            }
        }

        /// <summary>
        /// 更新任务下载和上传状态
        /// </summary>
        void UpdateTaskStatusStr()
        {
            // Rebuilds TaskItems from Constant.CurrentTaskList before recounting, so
            // TotleTaskCountStr describes the refreshed collection.
            if (Constant.myDiskServer != null)
            {
                Constant.myDiskServer.M_Action_UpdateTaskStr = (isok) =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        LoadTasks();
                        UpdateTaskStr();
                    }));
                };
            }
        }

        /// <summary>
        /// 更新上传或下载任务
        /// </summary>
        void UpdateTaskItems()
        {
            // Appends the new task without a full reload, then recounts. UpdateTaskStr also shows
            // the task label once the count is above zero.
            if (Constant.myDiskServer != null)
            {
                Constant.myDiskServer.M_Action_AddTaskItems = (newTaskItem) =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        TaskItems.Add(newTaskItem);
                        UpdateTaskStr();
                    }));
                };
            }
        }

        /// <summary>
        /// Appends a server-supplied row to the end of the current CloudDiskFiles instance,
        /// whatever filter or sort is active. The next reload rebuilds the rows from
        /// Constant.CurrentCloudDiskFileList alone and does not keep rows added here.
        /// </summary>
        void UpdateDataGridItems()
        {
            if (Constant.myDiskServer != null)
            {
                Constant.myDiskServer.M_Action_AddDataGridItems = (newItem) =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        CloudDiskFiles.Add(newItem);
                    }));
                };
            }
        }

        /// <summary>
        /// 单个文件下载完成后打开文件
        /// </summary>
        void SingleDownloadOpenFile()
        {
            // One callback reports both progress and completion of a single-file download started
            // from the "openfile" menu item or a double-click. isok true with an empty path is a
            // progress update, isok true with a path means the file is on disk, and isok false is
            // a failure.
            if (Constant.myDiskServer != null)
            {
                Constant.myDiskServer.M_Action_SingleFileOpen = (isok, progressvalue, filePath) =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        try
                        {
                            if (isok == true)
                            {
                                if (!string.IsNullOrEmpty(filePath))
                                {
                                    mengban.Visibility = Visibility.Hidden;
                                    DialogSingleFileDownload.Visibility = Visibility.Hidden;

                                    //更新文件列表中文件打开的目录
                                    if (CloudDiskFiles.FirstOrDefault(i => i.id == currentOpenFileId) != null)
                                    {
                                        CloudDiskFiles.First(i => i.id == currentOpenFileId).FileDownLoadPath = filePath;
                                    }
                                    // Blocks the UI thread for 400 ms before the shell opens the
                                    // file with the program associated with its extension.
                                    Thread.Sleep(400);
                                    Process.Start(filePath);
                                }
                                //显示进度
                                else
                                {
                                    // progressvalue goes straight into the dialog's progress bar,
                                    // so the server's value sets the bar's position unchanged.
                                    progressSingleFileDownload.Value = progressvalue;
                                }
                            }
                            //文件打开失败
                            else
                            {
                                // A failure hides the mask and the dialog and resets the bar to 0,
                                // so the next single download starts from an empty bar.
                                mengban.Visibility = Visibility.Hidden;
                                DialogSingleFileDownload.Visibility = Visibility.Hidden;
                                System.Windows.MessageBox.Show("无法下载文件，文件打开失败");
                                progressSingleFileDownload.Value = 0;
                            }
                        }
                        catch
                        {
                            // Any exception, such as Process.Start being unable to open the file,
                            // only closes the dialog, with no message.
                            mengban.Visibility = Visibility.Hidden;
                            DialogSingleFileDownload.Visibility = Visibility.Hidden;
                        }
                    }));
                };
            }
        }

        private void UcAbout_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Checks the window's own Visibility, not the sender's, so the list reloads whenever
            // this event fires while the window is shown.
            if (this.Visibility == Visibility.Visible)
            {
                LoadCloudDiskFiles();
            }
        }

        private void DialogRenWu_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DialogRenWu.Visibility == Visibility.Visible)
            {
                LoadTasks();
            }
        }

        /// <summary>
        /// 加载任务队列
        /// </summary>
        public void LoadTasks()
        {
            // Clears TaskItems and refills it from a ToList snapshot of Constant.CurrentTaskList,
            // so a change to the source list during the loop does not break the enumeration. Since
            // the collection has just been cleared, the Count == 0 test always passes, and the
            // refill depends only on whether the source has entries. An empty source leaves
            // TaskItems empty, and a swallowed exception can leave it partly filled.
            try
            {
                TaskItems.Clear();
                if (TaskItems.Count == 0 && Constant.CurrentTaskList.Count > 0)
                {
                    foreach (var item in Constant.CurrentTaskList.ToList())
                    {
                        TaskItems.Add(item);
                    }
                }

            }
            catch
            {

            }
        }

        /// <summary>
        /// 加载云盘文件
        /// </summary>
        public void LoadCloudDiskFiles()
        {
            try
            {
                // Every branch follows the same steps: detach the grid, build a new collection
                // from Constant.CurrentCloudDiskFileList filtered by FileType, sort it by
                // fileSortType in the direction given by sortStatus, set the thumbnail flag on
                // each row, and reattach the grid. Code 100 shows everything. Codes 4, 3 and 5
                // show that single type. Code 9 shows types 9 and 8. Every other code, including 1
                // and 8, shows types 2, 6, 0, 1 and 7.
                switch (ShowFileType)
                {
                    case 100:
                        NetCameraList.ItemsSource = null;
                        CloudDiskFiles.Clear();
                        CloudDiskFiles = new SortableObservableCollection<CloudDiskFileModel>(Constant.CurrentCloudDiskFileList);

                        switch (fileSortType)
                        {
                            case SolreVia.Enum.FileSortType.FileName:
                                // With sortStatus 0 the rows go ascending, with any other value
                                // descending. For example, sortStatus 1 with FileSize puts the
                                // largest FileLeng first.
                                CloudDiskFiles.Sort(x => x.FileName, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                            case SolreVia.Enum.FileSortType.FileSize:
                                CloudDiskFiles.Sort(x => x.FileLeng, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                            case SolreVia.Enum.FileSortType.UpdateTime:
                                CloudDiskFiles.Sort(x => x.UploadTimeOrder, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                        }

                        foreach (var item in CloudDiskFiles)
                        {
                            // Only the photo and video branches set IsShowThumbnailImage to true
                            // and load an image. The flag is written on every row at each load, so
                            // a row keeps no setting from an earlier category.
                            item.IsShowThumbnailImage = false;
                        }
                        NetCameraList.ItemsSource = CloudDiskFiles;
                        break;
                    case 4://照片
                        NetCameraList.ItemsSource = null;
                        CloudDiskFiles.Clear();
                        CloudDiskFiles = new SortableObservableCollection<CloudDiskFileModel>(Constant.CurrentCloudDiskFileList.FindAll(i => i.FileType == 4));

                        switch (fileSortType)
                        {
                            case SolreVia.Enum.FileSortType.FileName:
                                CloudDiskFiles.Sort(x => x.FileName, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                            case SolreVia.Enum.FileSortType.FileSize:
                                CloudDiskFiles.Sort(x => x.FileLeng, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                            case SolreVia.Enum.FileSortType.UpdateTime:
                                CloudDiskFiles.Sort(x => x.UploadTimeOrder, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                        }

                        foreach (var item in CloudDiskFiles)
                        {
                            item.IsShowThumbnailImage = true;
                            // A thumbnail is read only when its path is set and the file exists.
                            // All its bytes are read and the reader is closed before decoding, so
                            // the BitmapImage decodes from an in-memory stream and does not hold
                            // the thumbnail file open. The length is cast to Int32, so this path
                            // expects thumbnail files under 2 GB.
                            if (!string.IsNullOrEmpty(item.ThumbnailImagePath) && File.Exists(item.ThumbnailImagePath))
                            {
                                BitmapImage image = new BitmapImage();
                                BinaryReader br = new BinaryReader(File.Open(item.ThumbnailImagePath, FileMode.Open));
                                FileInfo fi = new FileInfo(item.ThumbnailImagePath);
                                Byte[] bytes = br.ReadBytes((Int32)fi.Length);
                                br.Close();

                                image.BeginInit();
                                image.StreamSource = new MemoryStream(bytes);
                                image.EndInit();
                                item.ThumbnailImage = image;
                            }
                            else
                            {
                                // Rows without a readable thumbnail get the packaged diskfile.png
                                // through a relative pack URI, so every row in the photo view has
                                // an image.
                                BitmapImage image = new BitmapImage();
                                image.BeginInit();
                                image.UriSource = new Uri("/SolreVia;component/Images/diskfile.png", UriKind.Relative);
                                image.EndInit();
                                item.ThumbnailImage = image;
                            }
                        }
                        NetCameraList.ItemsSource = CloudDiskFiles;
                        break;
                    case 3://视频
                        NetCameraList.ItemsSource = null;
                        CloudDiskFiles.Clear();
                        CloudDiskFiles = new SortableObservableCollection<CloudDiskFileModel>(Constant.CurrentCloudDiskFileList.FindAll(i => i.FileType == 3));

                        switch (fileSortType)
                        {
                            case SolreVia.Enum.FileSortType.FileName:
                                CloudDiskFiles.Sort(x => x.FileName, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                            case SolreVia.Enum.FileSortType.FileSize:
                                CloudDiskFiles.Sort(x => x.FileLeng, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                            case SolreVia.Enum.FileSortType.UpdateTime:
                                CloudDiskFiles.Sort(x => x.UploadTimeOrder, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                        }

                        foreach (var item in CloudDiskFiles)
                        {
                            item.IsShowThumbnailImage = true;
                            // Thumbnail handling here is the same as in the photo branch, and a
                            // change to one branch has to be repeated in the other.
                            if (!string.IsNullOrEmpty(item.ThumbnailImagePath) && File.Exists(item.ThumbnailImagePath))
                            {
                                BitmapImage image = new BitmapImage();
                                BinaryReader br = new BinaryReader(File.Open(item.ThumbnailImagePath, FileMode.Open));
                                FileInfo fi = new FileInfo(item.ThumbnailImagePath);
                                Byte[] bytes = br.ReadBytes((Int32)fi.Length);
                                br.Close();

                                image.BeginInit();
                                image.StreamSource = new MemoryStream(bytes);
                                image.EndInit();
                                item.ThumbnailImage = image;
                            }
                            else
                            {
                                BitmapImage image = new BitmapImage();
                                image.BeginInit();
                                image.UriSource = new Uri("/SolreVia;component/Images/diskfile.png", UriKind.Relative);
                                image.EndInit();
                                item.ThumbnailImage = image;
                            }
                        }
                        NetCameraList.ItemsSource = CloudDiskFiles;

                        break;
                    case 5://音频
                        NetCameraList.ItemsSource = null;
                        CloudDiskFiles.Clear();
                        CloudDiskFiles = new SortableObservableCollection<CloudDiskFileModel>(Constant.CurrentCloudDiskFileList.FindAll(i => i.FileType == 5));

                        switch (fileSortType)
                        {
                            case SolreVia.Enum.FileSortType.FileName:
                                CloudDiskFiles.Sort(x => x.FileName, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                            case SolreVia.Enum.FileSortType.FileSize:
                                CloudDiskFiles.Sort(x => x.FileLeng, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                            case SolreVia.Enum.FileSortType.UpdateTime:
                                CloudDiskFiles.Sort(x => x.UploadTimeOrder, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                        }

                        foreach (var item in CloudDiskFiles)
                        {
                            item.IsShowThumbnailImage = false;
                        }
                        NetCameraList.ItemsSource = CloudDiskFiles;
                        break;
                    case 9://课件
                        NetCameraList.ItemsSource = null;
                        // Type 8 rows appear here along with type 9, although btn6 only sets code
                        // 9.
                        CloudDiskFiles = new SortableObservableCollection<CloudDiskFileModel>(Constant.CurrentCloudDiskFileList.Where(i => i.FileType == 9 || i.FileType == 8).ToList());

                        switch (fileSortType)
                        {
                            case SolreVia.Enum.FileSortType.FileName:
                                CloudDiskFiles.Sort(x => x.FileName, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                            case SolreVia.Enum.FileSortType.FileSize:
                                CloudDiskFiles.Sort(x => x.FileLeng, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                            case SolreVia.Enum.FileSortType.UpdateTime:
                                CloudDiskFiles.Sort(x => x.UploadTimeOrder, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                        }

                        foreach (var item in CloudDiskFiles)
                        {
                            item.IsShowThumbnailImage = false;
                        }
                        NetCameraList.ItemsSource = CloudDiskFiles;
                        break;
                    case 2://文档
                    case 6://压缩包
                    case 0://其它
                    case 1://文稿
                    case 7://应用软件
                    case 8:
                    default:
                        NetCameraList.ItemsSource = null;
                        // This filter does not depend on the exact code, so btn2's code 1, code 8
                        // and any unlisted code all produce the same rows.
                        CloudDiskFiles = new SortableObservableCollection<CloudDiskFileModel>(Constant.CurrentCloudDiskFileList.Where(i => i.FileType == 2 || i.FileType == 6 || i.FileType == 0 || i.FileType == 1 || i.FileType == 7).ToList());

                        switch (fileSortType)
                        {
                            case SolreVia.Enum.FileSortType.FileName:
                                CloudDiskFiles.Sort(x => x.FileName, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                            case SolreVia.Enum.FileSortType.FileSize:
                                CloudDiskFiles.Sort(x => x.FileLeng, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                            case SolreVia.Enum.FileSortType.UpdateTime:
                                CloudDiskFiles.Sort(x => x.UploadTimeOrder, sortStatus == 0 ? ListSortDirection.Ascending : ListSortDirection.Descending);
                                break;
                        }

                        foreach (var item in CloudDiskFiles)
                        {
                            item.IsShowThumbnailImage = false;
                        }
                        NetCameraList.ItemsSource = CloudDiskFiles;

                        break;
                }

                //第一次加载文件列表，将所有的文件选中按钮设为未选中
                foreach (var item in CloudDiskFiles)
                {
                    // Every load starts with nothing checked. Together with clearing selectId
                    // below, this keeps the row checkboxes, selected ids and batch buttons
                    // consistent after the collection is replaced.
                    item.IsItemCheck = false;
                }

                if (CloudDiskFiles.Count == 0)
                {
                    IsCheckAllEnable = false;
                }
                else
                {
                    IsCheckAllEnable = true;
                }

                // Clearing selectId here means a batch action after a reload does not act on ids
                // that were checked before it.
                selectId.Clear();
                PachDownloadBtn.IsEnable = PachDownloadBtn.IsEnabled = PachDeleteBtn.IsEnable = PachDeleteBtn.IsEnabled = false;
                // Reports false here, because no row is checked after the reset above.
                UpdateAllCheckBoxStatus();
                TotleFileCountStr = "共" + CloudDiskFiles.Count + "个文件";
                // Space and task text are refreshed on every load, so a reload from the server
                // also updates the quota bar.
                UpdateSpaceStatus();
                UpdateTaskStr();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 更新空间状态
        /// </summary>
        void UpdateSpaceStatus()
        {
            try
            {
                // Free space is the total minus the used space. The percentage rounds the used
                // fraction to two decimals before scaling, so the bar moves in whole-percent
                // steps; for example, 37 used out of 100 gives 0.37 and a bar value of 37. A
                // negative ratio is clamped to 0. BtnUploadFile_Click treats a bar value of
                // exactly 100 as a full disk. Exceptions are swallowed, leaving whatever was set
                // before them.
                long syspacevol = Constant.TotleSpace - Constant.HasUseTotleSpace;
                LableSpace.Text = "可用" + FileHelper.CountSize(syspacevol) + " / 总共" + FileHelper.CountSize(Constant.TotleSpace);
                var p1 = Math.Round((double)Constant.HasUseTotleSpace / Constant.TotleSpace, 2) * 100;
                if (p1 < 0)
                {
                    p1 = 0;
                }
                progressSpace.Value = p1;
            }
            catch
            {

            }
        }

        void UpdateAllCheckBoxStatus()
        {
            try
            {
                // Stops at the first unchecked row. selectCount counts only the checked rows
                // before that point and makes an empty list report false. For example, three
                // checked rows give selectCount 3 and IsCheckAll true, [checked, unchecked] stops
                // at the second row and gives false, and no rows give selectCount 0 and false.
                int selectCount = 0;
                bool isALLSelect = true;
                foreach (var item in CloudDiskFiles)
                {
                    if (item.IsItemCheck == false)
                    {
                        isALLSelect = false;
                        break;
                    }
                    selectCount++;
                }
                IsCheckAll = selectCount > 0 ? isALLSelect : false;
            }
            catch
            {

            }
        }



        public void SetGridPosition(double left, double top)
        {
            // Canvas.Left and Canvas.Top are only read by a Canvas parent, so this moves grd only
            // when grd sits directly in a Canvas.
            Canvas.SetLeft(grd, left);
            Canvas.SetTop(grd, top);
        }


        private void BtnDialogClose_Click(object sender, RoutedEventArgs e)
        {
            // Hides the task dialog together with mengban, the mask layer that the single-download
            // and rename dialogs in this window also show.
            mengban.Visibility = System.Windows.Visibility.Hidden;
            DialogRenWu.Visibility = mengban.Visibility = System.Windows.Visibility.Hidden;
        }

        //切换文件类别
        private void btnFileType_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The sender's Name picks the category. Each case marks its own button selected,
                // clears the other five and reloads. The codes are: btn1 100, btn2 1, btn3 4, btn4
                // 5, btn5 3, btn6 9. A name that matches no case changes nothing.
                var button = sender as SolreVia.CustomControls.PanelButton;
                switch (button.Name)
                {
                    case "btn1":
                        btn1.IsSelect = true;
                        btn2.IsSelect = btn3.IsSelect = btn4.IsSelect = btn5.IsSelect = btn6.IsSelect = false;
                        ShowFileType = 100;
                        LoadCloudDiskFiles();
                        break;
                    case "btn2":
                        btn2.IsSelect = true;
                        btn1.IsSelect = btn3.IsSelect = btn4.IsSelect = btn5.IsSelect = btn6.IsSelect = false;
                        ShowFileType = 1;
                        LoadCloudDiskFiles();
                        break;
                    case "btn3":
                        btn3.IsSelect = true;
                        btn1.IsSelect = btn2.IsSelect = btn4.IsSelect = btn5.IsSelect = btn6.IsSelect = false;
                        ShowFileType = 4;
                        LoadCloudDiskFiles();
                        break;
                    case "btn4":
                        btn4.IsSelect = true;
                        btn1.IsSelect = btn2.IsSelect = btn3.IsSelect = btn5.IsSelect = btn6.IsSelect = false;
                        ShowFileType = 5;
                        LoadCloudDiskFiles();
                        break;
                    case "btn5":
                        btn5.IsSelect = true;
                        btn1.IsSelect = btn2.IsSelect = btn3.IsSelect = btn4.IsSelect = btn6.IsSelect = false;
                        ShowFileType = 3;
                        LoadCloudDiskFiles();
                        break;
                    case "btn6":
                        btn6.IsSelect = true;
                        btn1.IsSelect = btn2.IsSelect = btn3.IsSelect = btn4.IsSelect = btn5.IsSelect = false;
                        ShowFileType = 9;
                        LoadCloudDiskFiles();
                        break;
                }
            }
            catch
            {

            }
        }

        //打开或关闭任务列表
        private void BtnRenWuList_Click(object sender, RoutedEventArgs e)
        {
            // The mask and the task dialog get the same visibility, taken from the dialog's
            // current state, so each click toggles both. Making the dialog visible triggers
            // LoadTasks through DialogRenWu_IsVisibleChanged.
            DialogRenWu.Visibility = mengban.Visibility = DialogRenWu.Visibility == Visibility.Hidden ? Visibility.Visible : Visibility.Hidden;
        }

        //单列排序
        private void Sort_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The clicked Border's Name picks the column. Each click flips sortStatus between
                // 0 and 1 and sorts the current rows in the new direction, so the first click
                // after construction (sortStatus 1) sorts ascending. fileSortType is updated so
                // LoadCloudDiskFiles applies the same column and direction after later reloads.
                // The grid is detached during the sort and reattached after it.
                Border button = sender as Border;
                if (button != null)
                {
                    switch (button.Name)
                    {
                        case "FileName":
                            IsFileNameSort = true;
                            fileSortType = SolreVia.Enum.FileSortType.FileName;
                            IsFileSizeSort = false;
                            IsUploadTimeSort = false;
                            // 单列对其进行排序  
                            NetCameraList.ItemsSource = null;
                            // A sortStatus other than 0 or 1 matches neither branch. The rows then
                            // keep their order and only the active column changes.
                            if (sortStatus == 0)
                            {
                                sortStatus = 1;
                                CloudDiskFiles.Sort(x => x.FileName, ListSortDirection.Descending);//降序
                            }
                            else if (sortStatus == 1)
                            {
                                sortStatus = 0;
                                CloudDiskFiles.Sort(x => x.FileName, ListSortDirection.Ascending);//升序
                            }
                            NetCameraList.ItemsSource = CloudDiskFiles;
                            break;
                        case "UploadTime":
                            IsFileNameSort = false;
                            IsFileSizeSort = false;
                            IsUploadTimeSort = true;
                            fileSortType = SolreVia.Enum.FileSortType.UpdateTime;
                            // 单列对其进行排序  
                            NetCameraList.ItemsSource = null;
                            if (sortStatus == 0)
                            {
                                sortStatus = 1;
                                CloudDiskFiles.Sort(x => x.UploadTimeOrder, ListSortDirection.Descending);//降序
                            }
                            else if (sortStatus == 1)
                            {
                                sortStatus = 0;
                                CloudDiskFiles.Sort(x => x.UploadTimeOrder, ListSortDirection.Ascending);//升序
                            }
                            NetCameraList.ItemsSource = CloudDiskFiles;
                            break;
                        case "FileSize":
                            IsFileNameSort = false;
                            IsFileSizeSort = true;
                            fileSortType = SolreVia.Enum.FileSortType.FileSize;
                            IsUploadTimeSort = false;
                            // 单列对其进行排序  
                            NetCameraList.ItemsSource = null;
                            if (sortStatus == 0)
                            {
                                sortStatus = 1;
                                CloudDiskFiles.Sort(x => x.FileLeng, ListSortDirection.Descending);//降序
                            }
                            else if (sortStatus == 1)
                            {
                                sortStatus = 0;
                                CloudDiskFiles.Sort(x => x.FileLeng, ListSortDirection.Ascending);//升序
                            }
                            NetCameraList.ItemsSource = CloudDiskFiles;
                            break;
                    }
                }
            }
            catch
            {

            }
        }

        //全选按钮
        private void CheckBoxAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked checkbox is stored in allCheckbox, and its IsChecked sets the state
                // for every row. A null or indeterminate value counts as unchecked.
                allCheckbox = sender as System.Windows.Controls.CheckBox;
                bool isAllCheck = false;
                if (allCheckbox != null && allCheckbox.IsChecked == true)
                {
                    isAllCheck = true;
                }
                else
                {
                    isAllCheck = false;
                }

                NetCameraList.ItemsSource = null;
                // When checking, each row id is added only if it is not already there, so ids
                // picked one by one are not duplicated. Unchecking does not remove ids one at a
                // time; selectId is cleared after the loop.
                foreach (var item in CloudDiskFiles)
                {
                    item.IsItemCheck = isAllCheck;

                    //选中后将文件加入列表
                    if (isAllCheck && !selectId.Contains(item.id))
                    {
                        selectId.Add(item.id);
                    }
                }

                NetCameraList.ItemsSource = CloudDiskFiles;

                // Checking all enables both batch buttons. Unchecking all empties selectId and
                // disables them.
                if (isAllCheck == false)
                {
                    selectId.Clear();
                    PachDownloadBtn.IsEnable = PachDownloadBtn.IsEnabled = PachDeleteBtn.IsEnable = PachDeleteBtn.IsEnabled = false;
                }
                else
                {
                    PachDownloadBtn.IsEnable = PachDownloadBtn.IsEnabled = PachDeleteBtn.IsEnable = PachDeleteBtn.IsEnabled = true;
                }
            }
            catch
            {

            }
        }
        //遍历找到指定类型的控件（常规使用是：获取dataGrid中的所有checkbox），进行操作
        private List<T> GetChildObjects<T>(DependencyObject obj, Type typename) where T : FrameworkElement
        {

            // Walks the visual tree depth-first, testing each child before its own children, so
            // matches come back in pre-order. The test compares the exact runtime type with
            // typename, so an element of a type derived from typename passes the 'is T' check but
            // is not collected. The walk goes down into every child whether or not it matched, and
            // only elements currently in the visual tree are visited.
            DependencyObject child = null;
            List<T> childList = new List<T>();

            for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
            {
                child = VisualTreeHelper.GetChild(obj, i);

                if (child is T)
                {
                    T t = (T)child;
                    if (t.GetType() == typename)
                    {
                        childList.Add((T)child);
                    }
                }
                childList.AddRange(GetChildObjects<T>(child, typename));
            }
            return childList;
        }

        //行文件选择按钮
        private void CheckBoxItem_Click(object sender, RoutedEventArgs e)
        {
            // Each row checkbox carries its file id in Tag. Checking adds the id and enables the
            // batch buttons. Unchecking removes one occurrence of the id and disables the buttons
            // only when no id is left; for example, with {a, b} selected, unchecking a leaves {b}
            // and the buttons stay enabled. The select-all state is recomputed from the rows'
            // IsItemCheck flags, not from selectId.
            try
            {
                System.Windows.Controls.CheckBox check = sender as System.Windows.Controls.CheckBox;
                if (check != null)
                {
                    if (check.IsChecked == true)
                    {
                        selectId.Add(check.Tag.ToString());
                        PachDownloadBtn.IsEnable = PachDownloadBtn.IsEnabled = PachDeleteBtn.IsEnable = PachDeleteBtn.IsEnabled = true;
                    }
                    else
                    {
                        selectId.Remove(check.Tag.ToString());
                        if (selectId.Count <= 0)
                        {
                            PachDownloadBtn.IsEnable = PachDownloadBtn.IsEnabled = PachDeleteBtn.IsEnable = PachDeleteBtn.IsEnabled = false;
                        }
                    }
                    UpdateAllCheckBoxStatus();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnUploadFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Upload is refused only when the space bar set by UpdateSpaceStatus reads exactly
                // 100.
                if (progressSpace.Value == 100)
                {
                    System.Windows.MessageBox.Show("您云盘空间已经使用完毕，云盘扩容请用积分换取");
                    return;
                }

                // Multiselect is allowed with all files shown. CheckFileExists is off, so the
                // dialog does not confirm that the returned names exist. A missing name makes
                // fi.Length below throw, and the outer catch then drops the whole selection
                // without a message.
                Microsoft.Win32.OpenFileDialog fileDialog = new Microsoft.Win32.OpenFileDialog();
                fileDialog.Title = "选择文件并上传到云盘";
                fileDialog.Filter = "所有文件(*.*)|*.*";
                fileDialog.FileName = "选择一个或多个需要上传的文件";
                fileDialog.FilterIndex = 1;
                fileDialog.ValidateNames = false;
                fileDialog.CheckFileExists = false;
                fileDialog.CheckPathExists = true;
                fileDialog.Multiselect = true;
                fileDialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                if (fileDialog.ShowDialog() == true)
                {
                    var files = fileDialog.FileNames;
                    List<string> canUploadFiles = new List<string>();
                    List<string> canUploadExLengFiles = new List<string>();
                    List<string> cantUploadRepeatFiles = new List<string>();

                    // Each chosen path goes into one of three lists: already on the disk (some
                    // CurrentCloudDiskFileList entry has the same UploadFilePath), over
                    // Constant.CanUploadFileMaxLength bytes, or uploadable. For example, three
                    // files where one was uploaded before and one is too large produce one message
                    // for each problem and queue the remaining file.
                    foreach (var file in files)
                    {
                        var uploadItem = Constant.CurrentCloudDiskFileList.Find(i => i.UploadFilePath == file);
                        if (uploadItem == null)
                        {
                            FileInfo fi = new FileInfo(file);
                            if (fi.Length > Constant.CanUploadFileMaxLength)
                            {
                                canUploadExLengFiles.Add(file);
                            }
                            else
                            {
                                canUploadFiles.Add(file);
                            }
                        }
                        else
                        {
                            cantUploadRepeatFiles.Add(file);
                        }
                    }

                    // The messages state a fixed size in their text. The limit actually applied is
                    // Constant.CanUploadFileMaxLength, so changing one does not change the other.
                    if (canUploadExLengFiles.Count > 0)
                    {
                        if (canUploadExLengFiles.Count == 1)
                        {
                            System.Windows.MessageBox.Show("该文件大小超过60M，无法上传");
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("有" + canUploadExLengFiles.Count + "个文件大小超过60M，无法上传");
                        }
                    }

                    if (cantUploadRepeatFiles.Count > 0)
                    {
                        if (cantUploadRepeatFiles.Count > 1)
                        {
                            System.Windows.MessageBox.Show("有" + cantUploadRepeatFiles.Count + "个文件已经上传，无需重复上传");
                        }
                        else
                        {
                            System.Windows.MessageBox.Show("该文件已经上传，无需重复上传");
                        }
                    }

                    // All files that passed both checks go to the server in a single call.
                    // Rejected files are only reported and are not queued.
                    if (canUploadFiles.Count > 0)
                    {
                        Constant.myDiskServer.AddFileUpload(canUploadFiles);
                    }
                }
            }
            catch
            {

            }
        }

        //从服务器删除文件
        private void DeleteFileBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Passes the selectId list itself to DeleteCloadDiskFile. The list is not cleared
                // here; the next LoadCloudDiskFiles resets it.
                if (System.Windows.MessageBox.Show("您确定从云盘删除选中文件吗？", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    if (Constant.myDiskServer != null)
                    {
                        Constant.myDiskServer.DeleteCloadDiskFile(selectId);
                    }
                }
            }
            catch
            {

            }
        }

        //从任务列表删除任务
        private void btnDeleteTask_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The task id comes from the button's TagEx. A non-empty UploadFilePath marks an
                // upload task, which only changes the wording of the prompt. A task missing from
                // Constant.CurrentTaskList still gets the generic prompt.
                var button = sender as SolreVia.CustomControls.PanelButton;
                var taskId = button.TagEx.ToString();
                var taskItem = Constant.CurrentTaskList.Find(i => i.TaskID == taskId);
                string message = "您确定取消该任务吗？";
                if (taskItem != null)
                {
                    if (string.IsNullOrEmpty(taskItem.UploadFilePath))
                    {
                        message = "您确定取消下载该文件吗？";
                    }
                    else
                    {
                        message = "您确定取消上传该文件吗？";
                    }
                }

                if (System.Windows.MessageBox.Show(message, "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    if (taskItem != null)
                    {
                        // The shared task object is marked Delete before the server call, so code
                        // reading Constant.CurrentTaskList already sees the Delete status when
                        // DeleteOrCannelTaskItem runs.
                        taskItem.Status = (int)TaskStatus.Delete;
                    }
                    if (Constant.myDiskServer != null)
                    {
                        Constant.myDiskServer.DeleteOrCannelTaskItem(taskId);
                    }

                    // First throws when TaskItems has no entry with this id, and the catch then
                    // skips every later step of this handler.
                    TaskItems.Remove(TaskItems.First(i => i.TaskID == taskId));


                    //取消或者删除云盘文件有上传或者下载文件的状态
                    var cloudFile = CloudDiskFiles.First(i => i.id == taskId);
                    if (!string.IsNullOrEmpty(cloudFile.UploadFilePath))//上传的文件状态重置
                    {
                        CloudDiskFiles.Remove(cloudFile);
                        Constant.CurrentCloudDiskFileList.Remove(cloudFile);
                    }
                    else//下载的文件状态重置为下载状态
                    {
                        cloudFile.Status = (int)CloudDiskStatus.Download;
                        cloudFile.IsProgress = false;
                        cloudFile.IsPouseBtnVisible = false;
                        cloudFile.IsCancelProgress = false;
                        cloudFile.IsContinueBtnVisible = false;
                        cloudFile.HasLocalFile = false;
                    }

                    UpdateTaskStr();
                    UpdateSpeechStatusStr();
                }
            }
            catch
            {

            }
        }

        //停止或启动任务
        private void btnStopTask_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Reads the task id from Tag, not TagEx as in the delete handler, and leaves any
                // status change to StopOrReDoTaskItem. A null Tag only refreshes the counts.
                var button = sender as SolreVia.CustomControls.PanelButton;
                if (button.Tag != null)
                {
                    var taskId = button.Tag.ToString();
                    if (Constant.myDiskServer != null)
                    {
                        Constant.myDiskServer.StopOrReDoTaskItem(taskId);
                    }
                }

                UpdateTaskStr();
            }
            catch
            {

            }
        }

        /// <summary>
        /// 打开上传文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnOpenFile_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // TagEx carries the task id, and Tag is compared with the strings "3" and "7" to
                // choose the path; any other Tag does nothing. An upload task opens its local
                // source file. A download task opens the downloaded file or, if the file is gone
                // and the user agrees, asks the server to download it again. Any exception,
                // including First finding no task, is shown with its message.
                var button = sender as SolreVia.CustomControls.PanelButton;
                var taskId = button.TagEx.ToString();
                if (button.Tag.ToString() == "3")//上传任务打开文件
                {
                    var filePath = TaskItems.First(i => i.TaskID == taskId).UploadFilePath;
                    if (File.Exists(filePath))
                    {
                        Process.Start(filePath);
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("文件已移动或删除，无法打开");
                    }
                }
                else if (button.Tag.ToString() == "7")//下载任务打开文件
                {
                    var filePath = TaskItems.First(i => i.TaskID == taskId).DownloadFilePath;
                    if (File.Exists(filePath))
                    {
                        Process.Start(filePath);
                    }
                    else
                    {
                        if (System.Windows.MessageBox.Show("文件已移动或删除，是否重新下载？", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                        {
                            if (Constant.myDiskServer != null)
                            {
                                Constant.myDiskServer.ReDownloadTaskItem(taskId);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("文件无法打开,原因：" + ex.Message);
            }
        }

        //全部取消
        private void BtnAllCannel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (System.Windows.MessageBox.Show("您确定取消所有任务吗？", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                {
                    // Tasks whose status is neither Download nor Upload are marked Delete and
                    // collected. BtnDownload_Click treats status Download as an already finished
                    // download, so here tasks with status Download or Upload stay listed. Removal
                    // goes through a separate list, because changing an ObservableCollection while
                    // enumerating it throws.
                    List<TaskItem> items = new List<TaskItem>();
                    foreach (var item in TaskItems)
                    {
                        if (item.Status != (int)TaskStatus.Download && item.Status != (int)TaskStatus.Upload)
                        {
                            item.Status = (int)TaskStatus.Delete;
                            items.Add(item);
                        }
                    }

                    //全部取消
                    if (Constant.myDiskServer != null)
                    {
                        Constant.myDiskServer.CannelAllTask();
                    }


                    foreach (var item in items)
                    {
                        TaskItems.Remove(item);
                    }

                    // The speed text is set back to zero directly instead of being recomputed from
                    // task speeds.
                    SpeechStr = "上传速度：0.00Kb/s,下载速度: 0.00Kb/s";
                    UpdateTaskStr();
                }

            }
            catch
            {

            }
        }

        //清除所有
        private void BtnClearAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unlike BtnAllCannel_Click, this asks for no confirmation. It removes tasks whose
                // status is Upload, Download or Delete and leaves every other status in place,
                // marking each removed task Delete first.
                List<TaskItem> items = new List<TaskItem>();
                foreach (var item in TaskItems)
                {
                    if (item.Status == (int)TaskStatus.Upload || item.Status == (int)TaskStatus.Download || item.Status == (int)TaskStatus.Delete)
                    {
                        item.Status = (int)TaskStatus.Delete;
                        items.Add(item);
                    }
                }
                //全部清除
                if (Constant.myDiskServer != null)
                {
                    Constant.myDiskServer.ClearAllTask();
                }
                foreach (var item in items)
                {
                    TaskItems.Remove(item);
                }
                UpdateTaskStr();
            }
            catch
            {

            }
        }

        //全部开始或全部停止
        private void BtnAllStop_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button's IsSelect flag holds the state. An unselected button becomes
                // selected and calls StopAllDoingTaskItem; a selected one becomes unselected and
                // calls StopReDoingTaskItem. In both cases the speed text is reset to zero and
                // stays there until the next speed notification.
                var button = sender as SolreVia.CustomControls.PanelButton;
                if (button.IsSelect)
                {
                    button.IsSelect = false;
                    if (Constant.myDiskServer != null)
                    {
                        Constant.myDiskServer.StopReDoingTaskItem();
                    }
                }
                else
                {
                    button.IsSelect = true;
                    if (Constant.myDiskServer != null)
                    {
                        Constant.myDiskServer.StopAllDoingTaskItem();
                    }
                }

                UpdateTaskStr();
                SpeechStr = "上传速度：0.00Kb/s,下载速度: 0.00Kb/s";
            }
            catch
            {
            }
        }

        //更新任务进度状态
        void UpdateTaskStr()
        {
            try
            {
                // A task counts as an upload when its UploadFilePath is non-empty and as a
                // download otherwise. For example, five tasks of which two have an upload path
                // give 上传任务 2，下载任务 3.
                List<TaskItem> uploadTaskItems = TaskItems.Where(i => i.UploadFilePath != null && i.UploadFilePath != "").ToList();
                int uploadCount = 0;
                if (uploadTaskItems != null)
                {
                    uploadCount = uploadTaskItems.Count;
                }

                TotleTaskCountStr = "任务进行中：上传任务 " + uploadCount + "，下载任务 " + (TaskItems.Count - uploadCount);

                // When no task is left, the label is hidden and the task dialog and mask are
                // closed, so removing the last task from the dialog closes it.
                if (TaskItems.Count == 0)
                {
                    IsTaskLableVisible = false;
                    DialogRenWu.Visibility = mengban.Visibility = System.Windows.Visibility.Hidden;
                }
                else
                {
                    IsTaskLableVisible = true;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 更新上传下载速度状态
        /// </summary>
        void UpdateSpeechStatusStr()
        {
            try
            {
                try
                {
                    double downSpeech = 0;
                    double upSpeech = 0;
                    // Speeds are summed from Constant.CurrentTaskList, not TaskItems, counting
                    // only tasks in Uploading or Downloading status. For example, two uploading
                    // tasks at 12.5 and 7.5 give 20. The sums use default double formatting and do
                    // not keep the two-decimal form of the initial zero text.
                    foreach (var item in Constant.CurrentTaskList.FindAll(i => i.Status == (int)TaskStatus.Uploading))
                    {
                        upSpeech += item.Speech;
                    }

                    foreach (var item in Constant.CurrentTaskList.FindAll(i => i.Status == (int)TaskStatus.Downloading))
                    {
                        downSpeech += item.Speech;
                    }

                    SpeechStr = "上传速度：" + upSpeech + "Kb/s,下载速度: " + downSpeech + "Kb/s";
                }
                catch
                {
                }
            }
            catch
            {

            }
        }


        //添加到下载列表
        private void BtnDownload_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tag holds the file id, and a task for that file is found by its UploadID. An
                // existing task whose status is not Download is still in the task list, so the
                // task dialog is opened. Status Download means the file was already downloaded,
                // and the user is offered its folder in Explorer. Without a task, the matching
                // entries of Constant.CurrentCloudDiskFileList are passed to AddFileDownload.
                var button = sender as SolreVia.CustomControls.PanelButton;
                if (button != null)
                {
                    var cloudDiskFileId = button.Tag.ToString();
                    var taskItem = Constant.CurrentTaskList.Find(i => i.UploadID == cloudDiskFileId);
                    if (taskItem != null)
                    {
                        if (taskItem.Status != (int)TaskStatus.Download)
                        {
                            MessageBox.Show("该文件已经在任务列表中下载，请打开任务表查看");
                            mengban.Visibility = DialogRenWu.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            if (System.Windows.MessageBox.Show("该文件已经下载，是否直接打开文件所在目录吗？", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                            {
                                var strPath = Path.GetDirectoryName(taskItem.DownloadFilePath);
                                Process.Start("explorer.exe", strPath);
                            }
                        }
                    }
                    else
                    {
                        Constant.myDiskServer.AddFileDownload(Constant.CurrentCloudDiskFileList.FindAll(i => i.id == cloudDiskFileId));
                    }
                }

            }
            catch
            {

            }
        }

        //批量添加到下载列表
        private void PachDownloadBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only selected files with no task of matching UploadID are queued; for example,
                // three selected ids where one already has a task queue two. If every selected
                // file has a task, a message is shown and nothing is queued.
                List<CloudDiskFileModel> haveNotDownload = new List<CloudDiskFileModel>();
                foreach (var item in selectId)
                {
                    var cloudDiskFileId = item;
                    var taskItem = Constant.CurrentTaskList.Find(i => i.UploadID == cloudDiskFileId);
                    if (taskItem == null)
                    {
                        haveNotDownload.Add(Constant.CurrentCloudDiskFileList.Find(i => i.id == cloudDiskFileId));
                    }
                }

                if (haveNotDownload.Count == 0)
                {
                    System.Windows.MessageBox.Show("所选文件已经添加在任务列表中");
                }
                else
                {
                    Constant.myDiskServer.AddFileDownload(haveNotDownload);
                }
            }
            catch
            {

            }
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item's Name picks the action, and the grid's selected row supplies the
                // file. With no selected row, id stays empty and data is null. currentOpenFileId
                // is set here so that a single download started by "openfile" can later store its
                // path on this row through the SingleFileOpen callback.
                MenuItem item = sender as MenuItem;
                string id = "";
                SolreVia.Model.CloudDiskFileModel data = null;
                if (NetCameraList.SelectedItem != null)
                {
                    id = (NetCameraList.SelectedItem as SolreVia.Model.CloudDiskFileModel).id;
                    currentOpenFileId = id;
                    data = CloudDiskFiles.First(i => i.id == id);
                }
                switch (item.Name)
                {
                    case "openfile":
                        string filePath = "";
                        string fileName = "";
                        string fileOssUrl = "";
                        if (data != null)
                        {
                            filePath = data.FileDownLoadPath;
                            fileName = data.FileName;
                            fileOssUrl = data.FileOssUrl;//云盘文件的URL
                        }
                        // A file downloaded earlier is opened in place. Otherwise the progress
                        // dialog is shown with the bar at 0, and the server downloads from the
                        // row's FileOssUrl, reporting progress and the final path through
                        // M_Action_SingleFileOpen. Without a server, nothing is shown.
                        if (File.Exists(filePath))
                        {
                            Process.Start(filePath);
                        }
                        else
                        {
                            if (Constant.myDiskServer != null)
                            {
                                progressSingleFileDownload.Value = 0;
                                mengban.Visibility = Visibility.Visible;
                                DialogSingleFileDownload.Visibility = Visibility.Visible;
                                Constant.myDiskServer.SingFileDownload(fileOssUrl, fileName);
                            }
                        }
                        break;
                    case "downloadfile":
                        // Unlike BtnDownload_Click, this does not look for an existing task before
                        // passing the file to AddFileDownload.
                        Constant.myDiskServer.AddFileDownload(Constant.CurrentCloudDiskFileList.FindAll(i => i.id == id));

                        break;
                    case "rename":
                        mengban.Visibility = Visibility.Visible;
                        DialogFileRename.Visibility = Visibility.Visible;
                        TxtRename.Text = "";
                        if (data != null)
                        {
                            // The name is split on '.' and every part except the last is joined
                            // with no separator. For example, "a.b.txt" gives "ab", and a name
                            // with no dot gives an empty box. The extension is shown separately
                            // from FileSuffix, and TxtRename_TextChanged rejects '.', so the user
                            // edits only the base name.
                            var fileArr = data.FileName.Split('.');
                            var preFix = "";

                            if (fileArr.Length > 1)
                            {
                                for (int preFixIndex = 0; preFixIndex < fileArr.Length - 1; preFixIndex++)
                                {
                                    preFix += fileArr[preFixIndex];
                                }
                            }
                            TxtRename.Text = preFix;
                            TxtFileEx.Text = "." + data.FileSuffix;
                        }
                        TxtRename.SelectAll();
                        TxtRename.Focus();
                        break;
                    case "delete":

                        // Wraps the single id in a list so the same server call as the batch
                        // delete can be used.
                        if (System.Windows.MessageBox.Show("您确定从云盘删除该文件吗？", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                        {
                            List<string> ids = new List<string>();
                            ids.Add(id);
                            if (Constant.myDiskServer != null)
                            {
                                Constant.myDiskServer.DeleteCloadDiskFile(ids);
                            }
                        }


                        break;
                }
            }
            catch { }
        }

        private void BtnSaveOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // An empty or all-space name is rejected before anything else, leaving the dialog
                // open. The new name is the trimmed base name plus TxtFileEx; for example,
                // "report" and ".docx" give "report.docx".
                if (TxtRename.Text.Trim() == "")
                {
                    System.Windows.MessageBox.Show("请输入文件名称！");
                    return;
                }

                string id = "";
                CloudDiskFileModel data = null;
                if (NetCameraList.SelectedItem != null)
                {
                    id = (NetCameraList.SelectedItem as SolreVia.Model.CloudDiskFileModel).id;
                    currentOpenFileId = id;
                    data = CloudDiskFiles.First(i => i.id == id);
                }
                string strFileName = TxtRename.Text.Trim() + TxtFileEx.Text;

                //调用重命名接口
                var fileModel = new CloudDiskFile();


                // The server receives a full CloudDiskFile built from the selected row, with only
                // fileName changed. uploadUserId is taken from the first logged-in user, so an
                // empty Constant.Login_UserList throws and the catch just closes the dialog.
                if (data != null)
                {
                    fileModel.id = data.id;
                    fileModel.fileName = strFileName;
                    fileModel.filePath = data.FileOssUrl;
                    fileModel.fileSuffix = data.FileSuffix;
                    fileModel.fileSize = data.FileLeng;
                    fileModel.uploadUserId = Constant.Login_UserList[0].UserId;
                    fileModel.uploadTime = data.UploadTime;
                    fileModel.coverImage = data.ThumbnailImageOssUrl;
                    // FileType is mapped to a separate resourceType code: 3 to 1, 4 to 2, 5 to 4,
                    // 9 to 5, and any other type to 3. For example, a row with FileType 4 is sent
                    // with resourceType 2.
                    if (data.FileType == 3)
                    {
                        fileModel.resourceType = 1;
                    }
                    else if (data.FileType == 4)
                    {
                        fileModel.resourceType = 2;
                    }
                    else if (data.FileType == 5)
                    {
                        fileModel.resourceType = 4;
                    }
                    else if (data.FileType == 9)
                    {
                        fileModel.resourceType = 5;
                    }
                    else
                    {
                        fileModel.resourceType = 3;
                    }

                    if (Constant.myDiskServer != null)
                    {
                        Constant.myDiskServer.SingFileReName(fileModel);
                    }
                }

                // The dialog closes whether or not a row was selected. This handler does not
                // change the row's FileName itself.
                mengban.Visibility = Visibility.Hidden;
                DialogFileRename.Visibility = Visibility.Hidden;

            }
            catch
            {
                mengban.Visibility = Visibility.Hidden;
                DialogFileRename.Visibility = Visibility.Hidden;
            }
        }

        private void TxtRename_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Checks the trimmed text on every change. It rejects the characters Windows forbids
            // in file names, plus '.', and on a match shows a message and clears the whole box
            // rather than removing the one character. Clearing raises this event again with empty
            // text, which passes without checks.
            string strFileName = TxtRename.Text.Trim();
            if (strFileName != "")
            {
                for (int i = 0; i < strFileName.Length; i++)
                {
                    char[] cFileName = strFileName.ToCharArray();
                    if (cFileName[i] == '\\' || cFileName[i] == '/' || cFileName[i] == ':' || cFileName[i] == '*' || cFileName[i] == '?' || cFileName[i] == '"' || cFileName[i] == '<' || cFileName[i] == '>' || cFileName[i] == '|' || cFileName[i] == '.')
                    {
                        System.Windows.MessageBox.Show("特殊字符不能输入！");
                        TxtRename.Text = "";
                        TxtRename.Focus();
                        return;
                    }
                }
            }
        }

        private void BtnSaveCannel_Click(object sender, RoutedEventArgs e)
        {
            mengban.Visibility = Visibility.Hidden;
            DialogFileRename.Visibility = Visibility.Hidden;
        }

        private void NormalWindow_Closing(object sender, CancelEventArgs e)
        {
            // Only the global window reference is cleared here. The server delegates assigned in
            // the constructor still point at this window.
            Constant.winMyCloudDisk = null;
        }

        private void NetCameraList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The click point is hit-tested and the visual tree is walked upward until a
                // DataGridRow is found, so double-clicks on headers or empty space do nothing. The
                // file opened is the grid's SelectedItem, not the row found, and the
                // open-or-download steps match the "openfile" menu action.
                var currentPoint = e.GetPosition(NetCameraList);// 获取鼠标当前点击的坐标 
                var visualClicked = NetCameraList.InputHitTest(currentPoint); // 获取一个可视化元素 

                for (var visual = visualClicked as DependencyObject; visual != null; visual = VisualTreeHelper.GetParent(visual)) // 循环往上一层一层搜索 
                {
                    if (visual is System.Windows.Controls.DataGridRow) // 如果有行 
                    {
                        string id = "";
                        SolreVia.Model.CloudDiskFileModel data = null;
                        if (NetCameraList.SelectedItem != null)
                        {
                            id = (NetCameraList.SelectedItem as SolreVia.Model.CloudDiskFileModel).id;
                            currentOpenFileId = id;
                            data = CloudDiskFiles.First(i => i.id == id);
                        }
                        string filePath = "";
                        string fileName = "";
                        string fileOssUrl = "";
                        if (data != null)
                        {
                            filePath = data.FileDownLoadPath;
                            fileName = data.FileName;
                            fileOssUrl = data.FileOssUrl;//云盘文件的URL
                        }
                        if (File.Exists(filePath))
                        {
                            Process.Start(filePath);
                        }
                        else
                        {
                            if (Constant.myDiskServer != null)
                            {
                                progressSingleFileDownload.Value = 0;
                                mengban.Visibility = Visibility.Visible;
                                DialogSingleFileDownload.Visibility = Visibility.Visible;
                                Constant.myDiskServer.SingFileDownload(fileOssUrl, fileName);
                            }
                        }
                        break;
                    }
                }
            }
            catch
            { }
        }

        private void NormalWindow_Drop(object sender, System.Windows.DragEventArgs e)
        {
        }

        private void NetCameraList_Drop(object sender, System.Windows.DragEventArgs e)
        {
            try
            {
                // Only file drops are handled. Duplicates are checked against upload paths in
                // Constant.CurrentTaskList, while the upload dialog checks
                // Constant.CurrentCloudDiskFileList, so the two entry points reject different
                // files. A dropped folder is not a file, so fi.Length throws and the catch queues
                // nothing from that drop.
                if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
                {
                    var files = e.Data.GetData(System.Windows.DataFormats.FileDrop) as string[];
                    List<string> canUploadFiles = new List<string>();
                    List<string> canUploadExLengFiles = new List<string>();
                    List<string> cantUploadRepeatFiles = new List<string>();

                    foreach (var file in files)
                    {
                        var uploadItem = Constant.CurrentTaskList.Find(i => i.UploadFilePath == file);
                        if (uploadItem == null)
                        {
                            FileInfo fi = new FileInfo(file);
                            if (fi.Length > Constant.CanUploadFileMaxLength)
                            {
                                canUploadExLengFiles.Add(file);
                            }
                            else
                            {
                                canUploadFiles.Add(file);
                            }
                        }
                        else
                        {
                            cantUploadRepeatFiles.Add(file);
                        }
                    }

                    // This path always uses the plural wording, even for a single rejected file.
                    if (canUploadExLengFiles.Count > 0)
                    {
                        System.Windows.MessageBox.Show("有" + canUploadExLengFiles.Count + "个文件大小超过60M，无法上传");
                    }
                    if (cantUploadRepeatFiles.Count > 0)
                    {
                        System.Windows.MessageBox.Show("有" + cantUploadRepeatFiles.Count + "个文件大小已经在任务列表中上传，无需重复上传");
                    }
                    if (canUploadFiles.Count > 0)
                    {
                        Constant.myDiskServer.AddFileUpload(canUploadFiles);
                    }
                }
            }
            catch { }
        }

        private void NetCameraList_DragEnter(object sender, System.Windows.DragEventArgs e)
        {
            // File drops are shown with the Link effect. Any other data gets None, which refuses
            // the drop.
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                e.Effects = System.Windows.DragDropEffects.Link;
            }
            else
            {
                e.Effects = System.Windows.DragDropEffects.None;
            }
        }

        private void BtnOpenFolder_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Tag holds the file id. Explorer is asked to select the downloaded file or, when
                // only the partial copy with ".tmp" appended exists, that copy instead; for
                // example, a missing "x.pdf" with "x.pdf.tmp" present selects the .tmp file. When
                // neither exists, the row is marked as not downloaded and as having no local file.
                var button = sender as SolreVia.CustomControls.PanelButton;
                var Id = button.Tag.ToString();
                var fileModel = CloudDiskFiles.First(i => i.id == Id);
                var strPath = "";
                if (fileModel != null)
                {
                    var folder = Path.GetDirectoryName(fileModel.FileDownLoadPath);
                    if (File.Exists(fileModel.FileDownLoadPath))
                    {
                        strPath = fileModel.FileDownLoadPath;
                    }
                    else
                    {
                        var temppath = fileModel.FileDownLoadPath + ".tmp";
                        if (File.Exists(temppath))
                        {
                            strPath = temppath;
                        }
                        else
                        {
                            strPath = "";
                        }
                    }

                    if (strPath != "")
                    {
                        Process.Start("Explorer.exe", ("/select," + strPath));
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("文件已经移除，请重新下载");
                        fileModel.Status = (int)CloudDiskStatus.Download;
                        fileModel.HasLocalFile = false;
                    }
                }
            }
            catch
            {
            }
        }

        private void NetCameraList_ContextMenuOpening(object sender, System.Windows.Controls.ContextMenuEventArgs e)
        {
        }

        private void NetCameraList_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void NetCameraList_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        #endregion
    }
}
