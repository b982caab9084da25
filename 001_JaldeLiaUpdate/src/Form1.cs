/*
 * Runs an updater window as a sequence of pages inside one tab control whose tab strip is hidden,
 * so each stage is shown by setting SelectedTab: version check, up-to-date notice, forced or
 * optional prompt, download, and unpacking. A version-check result enters through ShowUpdateInfo,
 * which stores the offered version in LocalSettings.UpdateVersion for the prompt pages and
 * StartUpdate to read. StartUpdate checks write access and any running instance before downloading
 * through an IDownloadHelper, and a successful download is passed to FileUpdate, whose success
 * starts the main program and closes the form. Events from the downloader and FileUpdate are
 * forwarded with BeginInvoke before any control is touched. In auto-update mode, outcomes that
 * need no user choice end the process instead of showing a page.
 */
using MetroFramework;
using MetroFramework.Forms;
using System;
using System.IO;
using System.Windows.Forms;
using JaldeLia.Update.Common;
using JaldeLia.Update.Common.Download;
using JaldeLia.Update.Models;
using JaldeLia.Update.Models.Download;
using JaldeLia.Update.Models.FileUpdate;


namespace JaldeLia.Update
{
    public partial class Form1 : MetroForm
    {
        /// <summary>
        /// Selects the starting page: 0 waits on the checking page for ShowUpdateInfo; any other
        /// value shows the prompt at once from LocalSettings.UpdateVersion, which must already be
        /// set.
        /// </summary>
        private int type = 0;
        public Form1(int type)
        {
            this.type = type;
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            tctMain.Appearance = TabAppearance.FlatButtons;   //菜单项为平面按钮格式
            tctMain.SizeMode = TabSizeMode.Fixed;             //菜单大小为指定大小
            tctMain.ItemSize = new System.Drawing.Size(0, 1);   //菜单大小设置成0
            // With the one-pixel item height, blank tab texts leave no visible headers, so the
            // user cannot switch pages and only code moves between stages.
            foreach (TabPage p in this.tctMain.TabPages)
            {
                p.Text = string.Empty;
            }

            if (type == 0)
            {
                tctMain.SelectedTab = tpGetVersion;
                return;
            }

            // IsMustUpdate picks the page: the forced page offers only update or close, while the
            // optional page adds cancel and the remind checkbox.
            if (LocalSettings.UpdateVersion.IsMustUpdate)
                SetUpdateTrueShow();
            else
                SetUpdateFalseShow();
        }


        /// <summary>
        /// 显示“强制更新”的选项卡
        /// </summary>
        private void SetUpdateTrueShow()
        {
            tctMain.SelectedTab = tpUpdateTrue;
            txtUpdateContent.Text = LocalSettings.UpdateVersion.Desc;
            txtCurVersion.Text = UpdateHelper.GetShowVersion(UpdateConfigInfo.Instance.ShowVersion);
            txtNewVersion.Text = GetNewVersionInfo();
        }

        /// <summary>
        /// 显示“不强制更新”的选项卡
        /// </summary>
        private void SetUpdateFalseShow()
        {
            tctMain.SelectedTab = tpUpdateFalse;
            txtUpdateContent1.Text = LocalSettings.UpdateVersion.Desc;
            txtCurVersion1.Text = UpdateHelper.GetShowVersion(UpdateConfigInfo.Instance.ShowVersion);
            txtNewVersion1.Text = GetNewVersionInfo();
        }

        /// <summary>
        /// 取得新版本的大小和版本号
        /// </summary>
        /// <returns></returns>
        private string GetNewVersionInfo()
        {
            // Joins the display version and the formatted download size with a slash, giving
            // "<version>/<size>", as shown on both prompt pages.
            return UpdateHelper.GetShowVersion(LocalSettings.UpdateVersion.ShowVersion) + "/" +
                   HttpHelper.GetByteSizeStr(LocalSettings.UpdateVersion.FileSize);


        }

        /// <summary>
        /// 显示更新对话框
        /// </summary>
        /// <param name="updateInfo"></param>
        internal void ShowUpdateInfo(UpdateInfo updateInfo)
        {
            // This may run off the UI thread; every path ends in BeginInvoke, either directly or
            // through ShowVersionIsNewStatus, so no control is set here.
            if (updateInfo != null)
            {
                switch (updateInfo.UpdateStatus)
                {
                    // Only exact string equality of ShowVersion counts as up to date; any other
                    // value, older or differently formatted, is treated as a new version.
                    case UpdateStatus.Success:
                        //取得新版本
                        if (updateInfo.VersionInfo != null)
                        {
                            //如果相等则直接关闭
                            if (updateInfo.VersionInfo.ShowVersion == UpdateConfigInfo.Instance.ShowVersion)
                            {

                                ShowVersionIsNewStatus("您已经是最新版本了：" + UpdateConfigInfo.Instance.ShowVersion);
                            }
                            else
                            {
                                // The new version must be stored before the prompt is queued,
                                // because SetUpdateTrueShow, SetUpdateFalseShow, GetNewVersionInfo
                                // and StartUpdate all read LocalSettings.UpdateVersion rather than
                                // the UpdateInfo.
                                LocalSettings.UpdateVersion = updateInfo.VersionInfo;
                                this.BeginInvoke(new Action<UpdateInfo>(ShowNewVersion), updateInfo);
                            }
                        }
                        else
                        {
                            ShowVersionIsNewStatus("获取更新失败，请稍后再试。");
                        }
                        break;
                    case UpdateStatus.Error:
                        ShowVersionIsNewStatus(updateInfo.Message);
                        break;
                    case UpdateStatus.NoRefresh:
                        // Unlike the Success branch, this message formats the current version
                        // through GetShowVersion.
                        ShowVersionIsNewStatus("您已经是最新版本了：" +
                                  UpdateHelper.GetShowVersion(UpdateConfigInfo.Instance.ShowVersion));
                        break;
                    default:
                        ShowVersionIsNewStatus(updateInfo.Message);
                        break;
                }
            }
            else
            {
                ShowVersionIsNewStatus("获取更新失败，请稍后再试。");
            }


        }

        /// <summary>
        /// 显示模式对话框
        /// </summary>
        /// <param name="updateInfo"></param>
        private void ShowNewVersion(UpdateInfo updateInfo)
        {
            ShowVersionForm(updateInfo);
        }

        #region 自动更行显示界面

        private void ShowVersionForm(UpdateInfo info)
        {
            // In auto mode a forced update always shows the window; an optional one is skipped
            // only when the saved remind flag is on and the saved version equals the offered one
            // exactly, in which case the process exits with no window.
            if (LocalSettings.IsAutoUpdate)
            {
                if (info.VersionInfo.IsMustUpdate)
                {
                    SetFormVisible(true);
                    SetUpdateTrueShow();
                }
                else
                {
                    if (UpdateConfigInfo.Instance.IsRemine &&
                        UpdateConfigInfo.Instance.RemineVersion == info.VersionInfo.ShowVersion)
                    {
                        Environment.Exit(0);
                    }
                    else
                    {
                        SetFormVisible(true);
                        SetUpdateFalseShow();
                        // The checkbox starts cleared here, because a saved choice for this
                        // version would already have exited above.
                        chkRemind.Checked = false;
                    }
                }
            }
            else
            {
                // In a manual check the checkbox restores the saved choice only when it was saved
                // for this same version; for any other version it starts cleared.
                if (info.VersionInfo.IsMustUpdate)
                {
                    SetUpdateTrueShow();
                }
                else
                {
                    SetUpdateFalseShow();
                    if (info.VersionInfo.ShowVersion == UpdateConfigInfo.Instance.RemineVersion)
                    {
                        chkRemind.Checked = UpdateConfigInfo.Instance.IsRemine;
                    }
                    else
                    {
                        chkRemind.Checked = false;
                    }

                }
            }

        }




        private void ShowVersionIsNewStatus(string text)
        {
            // Queues the hint on the UI thread so ShowUpdateInfo can call this from any thread.
            this.BeginInvoke(new Action<string>(ShowVersionIsNewHint), text);
        }

        private void ShowVersionIsNewHint(string text)
        {
            // In auto mode both "already latest" and error outcomes end the process with exit code
            // 0 and nothing is shown.
            if (LocalSettings.IsAutoUpdate)
            {
                Environment.Exit(0);
            }
            else
            {
                txtShowVersionHint.Text = text;
                tctMain.SelectedTab = tpShowVersionIsNew;
            }
        }

        /// <summary>
        /// 设置窗体不显示到任务栏
        /// </summary>
        /// <param name="isVisible"></param>
        private void SetFormVisible(bool isVisible)
        {
            if (isVisible == false)
            {
                ShowInTaskbar = false;
                Visible = false;
            }
            else
            {
                ShowInTaskbar = true;
                Visible = true;
                // Activate brings the window to the front once shown.
                Activate();
            }
        }
        #endregion



        /// <summary>
        /// 关闭当前最新版本对话框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancelShowVersionIsNew_Click(object sender, EventArgs e)
        {
            Close();

        }

        private void btnClose_Click(object sender, EventArgs e)
        {

            Close();
        }

        private void btnUpdate_Click(object sender, EventArgs e)
        {
            StartUpdate();
        }

        private void btnUpdate1_Click(object sender, EventArgs e)
        {
            StartUpdate();
        }

        /// <summary>
        /// 开始更新
        /// </summary>
        private void StartUpdate()
        {
            //检查当前目录是否可以写入
            bool ret = UpdateHelper.CheckWriteFileAuthority(AppDomain.CurrentDomain.BaseDirectory);

            // Both write checks run before anything is downloaded; the first covers the program
            // directory, where GetUpdateFullFileName places the package, and a failure in either
            // shows a message and closes the form.
            if (ret == false)
            {

                this.ShowMessage("当前用户写文件夹权限不够,请联系管理员！", "提示", MessageBoxButtons.OK);
                Close();
                return;
            }
            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            ret = UpdateHelper.CheckWriteFileAuthority(appDataPath);

            if (ret == false)
            {
                this.ShowMessage("当前用户写文件权限不够,请联系管理员！文件夹位置：" + appDataPath, "提示", MessageBoxButtons.OK);
                Close();
                return;
            }

            // When UpdateCheck returns false (the user declined or the kill failed), the update
            // stops and the form closes.
            if (!UpdateCheck())
            {
                Close();
                return;
            }
            //下载更新包
            tctMain.SelectedTab = tpDownloadFile;
            // Fixed at 100 because DownloadProgress assigns DownloadPercent values directly.
            proDownload.Maximum = 100;

            DownloadUpdateFile(LocalSettings.UpdateVersion);
        }

        private bool UpdateCheck()
        {
            // When AppOpenClose reports the program running, the user is asked; OK returns Kill's
            // result, and cancel returns false so StartUpdate closes.
            if (AppOpenClose.IsRun())
            {
                var result = ShowMessage("当前有程序正在运行，是否强制关闭？\r\n取消关闭将停止更新。");
                if (result == DialogResult.OK)
                {
                    return AppOpenClose.Kill();
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// Kept so btnCancelDownload_Click can pause or cancel the running download; it stays null
        /// until DownloadUpdateFile runs.
        /// </summary>
        private IDownloadHelper download;
        /// <summary>
        /// 开始下载更新文件
        /// </summary>
        /// <param name="version"></param>
        private void DownloadUpdateFile(UpdateVersion version)
        {
            //使用HTTP下载
            download = new HttpDownloadHelper();
            // Handlers are attached before StartDownload so that no early progress or completion
            // event is missed.
            download.DownloadCompleted += HttpDownloadOnDownloadCompleted;
            download.DownloadProgress += HttpDownloadOnDownloadProgress;
            string fileName = UpdateHelper.GetUpdateFullFileName(AppDomain.CurrentDomain.BaseDirectory, version.FileName);
            // The server address and port come from UpdateConfigInfo, while the local target path
            // and the file description come from the offered version.
            download.StartDownload(fileName, UpdateConfigInfo.Instance.FileAddress, UpdateConfigInfo.Instance.DownloadPort, version.FileInfo);
        }


        private void HttpDownloadOnDownloadProgress(object sender, DownloadProgressEventArgs e)
        {
            // The download raises events outside the UI flow, so the percent is marshalled with
            // BeginInvoke before the bar is changed.
            this.BeginInvoke(new Action<int>(DownloadProgress), e.DownloadPercent);
        }

        private void DownloadProgress(int percent)
        {
            proDownload.Value = percent;
            txtDownloadProcess.Text = string.Format("总进度：{0}%", percent);

        }


        /// <summary>
        /// Completion is likewise marshalled to the UI thread before the status is acted on.
        /// </summary>
        private void HttpDownloadOnDownloadCompleted(object sender, DownloadCompletedEventArgs e)
        {
            this.BeginInvoke(new Action<DownloadCompletedEventArgs>(DownloadCompleted), e);
        }


        /// <summary>
        /// 下载完成
        /// </summary>
        /// <param name="e"></param>
        private void DownloadCompleted(DownloadCompletedEventArgs e)
        {
            switch (e.Status)
            {
                case DownloadStatus.Success:
                    {
                        // On success e.Hint is passed to FileUpdateNow as the name of the package
                        // to unpack.
                        FileUpdateNow(e.Hint);
                        break;
                    }
                // A user cancel closes quietly, while any other non-success status shows an error
                // first and then closes.
                case DownloadStatus.CancelDownload:
                    AppClose();
                    break;
                default:
                    this.ShowMessage("下载更新文件失败，请重试。", "错误", MessageBoxButtons.OK);
                    AppClose();
                    break;
            }
        }

        /// <summary>
        /// 开始解压
        /// </summary>
        private void FileUpdateNow(string fileName)
        {
            // The unpack page is shown and both handlers are attached before StartUpdate, so
            // progress events find the page already in place.
            tctMain.SelectedTab = this.tpDesZipFile;
            FileUpdate fileUpdate = new FileUpdate();
            fileUpdate.FileUpdateProgressChanged += fileUpdate_FileUpdateProgressChanged;
            fileUpdate.FileUpdateCompleted += fileUpdate_FileUpdateCompleted;
            fileUpdate.StartUpdate(fileName);

        }

        /// <summary>
        ///文件解压完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fileUpdate_FileUpdateCompleted(object sender, FileUpdateCompletedEventArgs e)
        {
            this.BeginInvoke(new Action<FileUpdateCompletedEventArgs>(FileUpdateCompleted), e);
        }

        private void FileUpdateCompleted(FileUpdateCompletedEventArgs e)
        {
            switch (e.FileUpdateStatus)
            {
                // On success the main program is started before this form closes; on Faild the
                // message in e.Argment is shown; any other status leaves the form on the unpack
                // page.
                case FileUpdateStatus.Success:
                    //启动主程序
                    AppOpenClose.Run();
                    //关闭程序
                    Close();
                    break;
                case FileUpdateStatus.Faild:
                    ShowMessage(e.Argment, "提示", MessageBoxButtons.OK);
                    Close();
                    break;
                default: break;
            }
        }

        /// <summary>
        /// 正在解压
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void fileUpdate_FileUpdateProgressChanged(object sender, FileUpdateProgressChangedEventArgs e)
        {
            this.BeginInvoke(new Action<FileUpdateProgressChangedEventArgs>(FileUpdateProgressChanged), e);
        }

        /// <summary>
        /// 更新解压进度
        /// </summary>
        /// <param name="e"></param>
        private void FileUpdateProgressChanged(FileUpdateProgressChangedEventArgs e)
        {
            // Progress uses two message kinds: Process -1 carries the total in Argument, cast to
            // int and used as Maximum, and any other value is the current position with Argument
            // as the text to show.
            if (e.Process == -1)
            {
                proUpdate.Maximum = (int)e.Argument;

            }
            else
            {
                proUpdate.Value = e.Process;
                txtUpdateHint.Text = e.Argument as string;
            }
        }

        private void AppClose()
        {
            Close();
        }

        /// <summary>
        /// 显示提示框
        /// </summary>
        /// <param name="caption"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        private DialogResult ShowMessage(string caption, string title = "提示", MessageBoxButtons buttons = MessageBoxButtons.OKCancel)
        {
            // Buttons default to OKCancel, which is what UpdateCheck and btnCancelDownload_Click
            // rely on when they compare the result with DialogResult.OK.
            return MetroMessageBox.Show(this, caption, title, buttons, 211);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Saving the flag with the offered version lets ShowVersionForm skip this exact
            // version in later auto runs; an unchecked box saves nothing and keeps any earlier
            // setting.
            if (chkRemind.Checked)
            {
                UpdateConfigInfo.Instance.SaveUpdateConfig(true, LocalSettings.UpdateVersion.ShowVersion);
            }
            Close();
        }

        private void tctMain_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The window title follows the current stage: the download and unpack pages get their
            // own titles, and every prompt page shares the general one.
            if (tctMain.SelectedTab == tpDesZipFile)
            {
                this.Text = "正在更新";
            }
            else if (tctMain.SelectedTab == tpDownloadFile)
            {
                this.Text = "正在下载更新文件";
            }
            else if (tctMain.SelectedTab == tpGetVersion)
            {
                this.Text = "软件升级";
            }
            else if (tctMain.SelectedTab == tpShowVersionIsNew)
            {
                this.Text = "软件升级";
            }
            else if (tctMain.SelectedTab == tpUpdateFalse)
            {
                this.Text = "软件升级";
            }
            else if (tctMain.SelectedTab == tpUpdateTrue)
            {
                this.Text = "软件升级";
            }
        }

        private void btnCancelGetVersion_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnCancelDownload_Click(object sender, EventArgs e)
        {
            // Returns early when no download has started yet.
            if (download == null)
            {
                return;
            }

            // Pausing before the modal question stops the transfer while the user decides; OK sets
            // the cancel flag, and DownloadCompleted closes the form when the status comes back as
            // CancelDownload; any other answer resumes.
            download.IsPauseDownload = true;
            //询问是否取消下载
            var result = ShowMessage("取消下载将停止当前更新，\r\n你确定要停止更新吗？", "提醒");
            if (result == DialogResult.OK)
            {
                if (download != null)
                {
                    download.IsCancelDownload = true;
                }
            }
            else
            {
                download.IsPauseDownload = false;
            }
        }
    }
}
