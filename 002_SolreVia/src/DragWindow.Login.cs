/*
 * Drives the login flow for the floating window and handles its exit, help and about buttons.
 * Login pages come from an embedded WinForms browser or from messages relayed by a Cef browser.
 * Each source either shows a QR image in ucLogin or pulls a code from the callback URL and passes
 * it to UserLoginServer. That server's callback marshals to the dispatcher and calls DealLogin,
 * which updates the UI and replays the action the user clicked before logging in (ClickBtnName).
 * UserLogout and ExitButton_Click share a guard: recording blocks them, and active cloud-disk
 * transfers need confirmation. DragThumb.Tag is 1 while logged in and 0 after logout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using SolreVia.Server;
using SolreVia.UserControls;
using System.Windows.Shapes;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Text.RegularExpressions;
using System.Xml;
using SolreVia.Common;
using System.Windows.Threading;
using System.Drawing.Imaging;
using System.Windows.Media;
using SolreVia.Model;
using SolreVia.CustomControls;
using System.Web;
using System.Web.UI.WebControls;

namespace SolreVia
{
    /// <summary>
    /// DragWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DragWindow : Window
    {
        #region
        /// <summary>
        /// Runs on each progress report but acts only once ReadyState is Complete. It then picks a
        /// branch from the page title: the login page shows a downloaded QR image, a title
        /// containing the navigation text shows the error view, and any other page is treated as
        /// the login callback. Every exception is swallowed by the empty catch, so a failure leaves
        /// ucLogin exactly as it was.
        /// </summary>
        private void webBrowser_ProgressChanged(object sender, System.Windows.Forms.WebBrowserProgressChangedEventArgs e)
        {
            try
            {
                System.Windows.Forms.WebBrowser wb = (System.Windows.Forms.WebBrowser)sender;
                // Set on every event so script errors in the loaded page do not pop up dialogs
                // inside the login panel.
                wb.ScriptErrorsSuppressed = true;
                if (((System.Windows.Forms.WebBrowser)sender).ReadyState == System.Windows.Forms.WebBrowserReadyState.Complete)
                {
                    if (wb != null)
                    {
                        string strText = wb.DocumentText;
                        // Exact title match for the login page; any other title falls through to
                        // the navigation or callback checks.
                        if (wb.DocumentTitle == "微信登录")
                        {
                            strText = wb.DocumentText;
                            // Lazily matches from "<img" to the first "/>" so each match is one
                            // self-closing image tag.
                            string pattern = "<img.+?[\\s\\S]*?/>";
                            MatchCollection matchs = Regex.Matches(strText, pattern);
                            // Only the first image tag is used. If the page has none, indexing
                            // throws and the empty catch leaves the UI unchanged.
                            string imgstr = matchs[0].Value;
                            XmlDocument dom = new XmlDocument();
                            // Parsing the tag as XML only works when it is well formed and
                            // self-closing; otherwise LoadXml throws and the outer catch ends the
                            // handler.
                            dom.LoadXml(imgstr);
                            string src = dom.FirstChild.Attributes["src"].Value;
                            // The src attribute is a path relative to the WeChat open platform
                            // host, so the host is prefixed to form the full image URL.
                            string imgurl = "https://open.weixin.qq.com" + src;

                            SourcesDownloadServer sourcesDownload = new SourcesDownloadServer();
                            // A new GUID name per download stops repeated completions from writing
                            // to the same file under designInkPath.
                            string imgPath = System.IO.Path.Combine(Constant.designInkPath, Guid.NewGuid().ToString() + ".jpeg");
                            sourcesDownload.DownloadFile(imgurl, imgPath);
                            // The completion callback gets the local file path; an empty string is
                            // treated below as a failed download.
                            sourcesDownload.M_Action_LoadComplete = new Action<string>((imgfile) =>
                            {
                                // The callback may arrive off the UI thread, so the ucLogin
                                // updates are queued on the window's dispatcher.
                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (imgfile != "")
                                    {
                                        // Success view: QR picture shown, status labels, the
                                        // no-network picture and the refresh button hidden,
                                        // waiting indicator off.
                                        ucLogin.qrPic.Visibility = Visibility.Visible;
                                        ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                                        ucLogin.ErrorQrLable.Visibility = Visibility.Collapsed;
                                        ucLogin.noNetPic.Visibility = Visibility.Hidden;
                                        ucLogin.BtnReflesh.Visibility = Visibility.Hidden;
                                        ucLogin.ShowWaiting(false);

                                        BitmapImage bitImg = null;
                                        // Reads the whole file into a byte array and closes the
                                        // reader, so the image is decoded from memory and the file
                                        // is not left open.
                                        BinaryReader br = new BinaryReader(File.Open(imgfile, FileMode.Open));
                                        FileInfo fi = new FileInfo(imgfile);
                                        byte[] bImg = br.ReadBytes((int)fi.Length);
                                        br.Close();
                                        bitImg = new BitmapImage();
                                        bitImg.BeginInit();
                                        bitImg.StreamSource = new MemoryStream(bImg);
                                        bitImg.EndInit();
                                        ucLogin.qrPic.Source = bitImg;
                                    }
                                    else
                                    {
                                        // Error view, repeated throughout this file: waiting off,
                                        // no-network picture and refresh button shown, QR hidden,
                                        // OK label collapsed, error label shown.
                                        ucLogin.ShowWaiting(false);
                                        ucLogin.noNetPic.Visibility = Visibility.Visible;
                                        ucLogin.BtnReflesh.Visibility = Visibility.Visible;
                                        ucLogin.qrPic.Visibility = Visibility.Hidden;
                                        ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                                        ucLogin.ErrorQrLable.Visibility = Visibility.Visible;

                                    }
                                }));
                            });
                        }
                        else
                        {
                            // A title containing this navigation text is treated as an error page
                            // rather than the login callback.
                            if (wb.DocumentTitle.Contains("导航" ))
                            {
                                ucLogin.ShowWaiting(false);
                                ucLogin.noNetPic.Visibility = Visibility.Visible;
                                ucLogin.BtnReflesh.Visibility = Visibility.Visible;
                                ucLogin.qrPic.Visibility = Visibility.Hidden;
                                ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                                ucLogin.ErrorQrLable.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                ucLogin.ShowWaiting(false);

                                // Splitting on both '=' and '&' puts the value of the first query
                                // parameter at index 1. For example, "?code=AB12&state=x" gives
                                // ["?code","AB12","state","x"], so code becomes "AB12".
                                var queryParts = wb.Url.Query.Split(new char[] { '=', '&' });
                                // The length guard turns a URL with no query, which splits to a
                                // single element, into an empty code and so the error view.
                                code = queryParts.Length > 1 ? queryParts[1] : "";
                                if (!string.IsNullOrEmpty(code))
                                {
                                    UserLoginServer userLogin = new UserLoginServer();
                                    // UserLogin is started with the code, and its result comes
                                    // back through M_Action_GetLoginUser, assigned just below.
                                    userLogin.UserLogin(code);
                                    userLogin.M_Action_GetLoginUser = new Action<WebCatUser>((model) =>
                                    {

                                        this.Dispatcher.BeginInvoke(new Action(() =>
                                        {
                                            // A null user means the server login failed, so the
                                            // error view is shown instead of the logged-in state.
                                            if (model != null)
                                            {
                                                DealLogin(model);
                                            }
                                            else
                                            {
                                                ucLogin.ShowWaiting(false);
                                                ucLogin.noNetPic.Visibility = Visibility.Visible;
                                                ucLogin.BtnReflesh.Visibility = Visibility.Visible;
                                                ucLogin.qrPic.Visibility = Visibility.Hidden;
                                                ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                                                ucLogin.ErrorQrLable.Visibility = Visibility.Visible;
                                            }
                                        }));

                                    });
                                }
                                else
                                {
                                    ucLogin.ShowWaiting(false);
                                    ucLogin.noNetPic.Visibility = Visibility.Visible;
                                    ucLogin.BtnReflesh.Visibility = Visibility.Visible;
                                    ucLogin.qrPic.Visibility = Visibility.Hidden;
                                    ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                                    ucLogin.ErrorQrLable.Visibility = Visibility.Visible;
                                }
                            }
                        
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Does the same job as webBrowser_ProgressChanged, run once per finished document. The
        /// login page is recognised by either title language or by Constant.LoginUrl, and its QR is
        /// loaded by WPF straight from the URL. The callback URL is recognised by the platform's
        /// login address with a code parameter. Any other page, and any exception, ends in the
        /// error view.
        /// </summary>
        private void webBrowser_DocumentCompleted(object sender, System.Windows.Forms.WebBrowserDocumentCompletedEventArgs e)
        {
            try
            {

                System.Windows.Forms.WebBrowser wb = (System.Windows.Forms.WebBrowser)sender;
                wb.ScriptErrorsSuppressed = true;
                if (wb != null)
                {
                    // Logs the title and the URL without its query, so the login code is not
                    // written to the log.
                    LogHelper.Info(wb.DocumentTitle + "   ||   " + wb.Url.GetLeftPart(UriPartial.Path));

                    string strText = wb.DocumentText;
                    // Three ways to recognise the login page: the Chinese title, the configured
                    // login URL, or the English title.
                    if (wb.DocumentTitle == "微信登录"||wb.Url.ToString()==Constant.LoginUrl|| wb.DocumentTitle == "Log In to WeChat")
                    {
                        strText = wb.DocumentText;
                        string pattern = "<img.+?[\\s\\S]*?/>";
                        MatchCollection matchs = Regex.Matches(strText, pattern);
                        // Same first-image-tag extraction as in webBrowser_ProgressChanged; if
                        // there is no match, the outer catch shows the error view.
                        string imgstr = matchs[0].Value;
                        XmlDocument dom = new XmlDocument();
                        dom.LoadXml(imgstr);
                        string src = dom.FirstChild.Attributes["src"].Value;
                        string imgurl = "https://open.weixin.qq.com" + src;

                        SourcesDownloadServer sourcesDownload = new SourcesDownloadServer();
                        string imgfile = System.IO.Path.Combine(Constant.designInkPath, System.Guid.NewGuid().ToString() + ".jpeg");

                        LogHelper.Info("从IE内核下载图片：" + imgurl);
                        try
                        {
                            // Only loads the QR when it is not already visible, so later
                            // completions for the same page do not reload or flicker the image.
                            if (ucLogin.qrPic.Visibility != Visibility.Visible)
                            {
                                ucLogin.qrPic.Visibility = Visibility.Visible;
                                ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                                ucLogin.ErrorQrLable.Visibility = Visibility.Collapsed;
                                ucLogin.noNetPic.Visibility = Visibility.Hidden;
                                ucLogin.BtnReflesh.Visibility = Visibility.Hidden;
                                ucLogin.ShowWaiting(false);

                                BitmapImage bitImg = new BitmapImage();
                                bitImg.BeginInit();
                                // WPF fetches the image itself from the remote URL.
                                // DecodePixelWidth 300 decodes it at 300 pixels wide, keeping the
                                // aspect ratio.
                                bitImg.UriSource = new Uri(imgurl);
                                bitImg.DecodePixelWidth = 300;
                                bitImg.EndInit();
                                ucLogin.qrPic.Source = bitImg;
                            }
                        }
                        catch
                        {
                            // A failure while building the image is logged with its URL and
                            // switched to the error view.
                            LogHelper.Info("无法从IE内核下载图片：" + imgurl);
                            ucLogin.ShowWaiting(false);
                            ucLogin.noNetPic.Visibility = Visibility.Visible;
                            ucLogin.BtnReflesh.Visibility = Visibility.Visible;
                            ucLogin.qrPic.Visibility = Visibility.Hidden;
                            ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                            ucLogin.ErrorQrLable.Visibility = Visibility.Visible;
                        }
                    }
                    else
                    {

                        // Only the platform's WeChat callback address, carrying a code parameter,
                        // is treated as a completed scan.
                        if (wb.Url.ToString().Contains("https://api.teachplatform.example/third/hardWxLogin?code="))
                        {
                            ucLogin.ShowWaiting(false);

                            // Unlike webBrowser_ProgressChanged there is no length check here. A
                            // query without '=' makes index 1 throw, which lands in the outer
                            // catch and shows the error view.
                            code = wb.Url.Query.Split(new char[] { '=', '&' })[1];
                            if (!string.IsNullOrEmpty(code))
                            {
                                UserLoginServer userLogin = new UserLoginServer();
                                userLogin.UserLogin(code);
                                userLogin.M_Action_GetLoginUser = new Action<WebCatUser>((model) =>
                                {

                                    this.Dispatcher.BeginInvoke(new Action(() =>
                                    {
                                        if (model != null)
                                        {
                                            DealLogin(model);
                                        }
                                        else
                                        {
                                            ucLogin.ShowWaiting(false);
                                            ucLogin.noNetPic.Visibility = Visibility.Visible;
                                            ucLogin.BtnReflesh.Visibility = Visibility.Visible;
                                            ucLogin.qrPic.Visibility = Visibility.Hidden;
                                            ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                                            ucLogin.ErrorQrLable.Visibility = Visibility.Visible;
                                        }
                                    }));

                                });
                            }
                            else
                            {
                                ucLogin.ShowWaiting(false);
                                ucLogin.noNetPic.Visibility = Visibility.Visible;
                                ucLogin.BtnReflesh.Visibility = Visibility.Visible;
                                ucLogin.qrPic.Visibility = Visibility.Hidden;
                                ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                                ucLogin.ErrorQrLable.Visibility = Visibility.Visible;
                            }
                        }
                        else
                        {
                            ucLogin.ShowWaiting(false);
                            ucLogin.noNetPic.Visibility = Visibility.Visible;
                            ucLogin.BtnReflesh.Visibility = Visibility.Visible;
                            ucLogin.qrPic.Visibility = Visibility.Hidden;
                            ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                            ucLogin.ErrorQrLable.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
            catch
            {
                 // Any exception in the handler, such as a missing img tag or invalid XML, ends in
                 // the error view so the user can refresh.
                 ucLogin.ShowWaiting(false);
                ucLogin.noNetPic.Visibility = Visibility.Visible;
                ucLogin.BtnReflesh.Visibility = Visibility.Visible;
                ucLogin.qrPic.Visibility = Visibility.Hidden;
                ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                ucLogin.ErrorQrLable.Visibility = Visibility.Visible;
            }
        }
         
        /// <summary>
        /// Downloads a picture synchronously and returns it decoded from memory. It returns null
        /// when picUrl is null or empty, or when any step throws, because the exception is
        /// swallowed.
        /// </summary>
        public BitmapImage SetImg(string picUrl, bool IsHand)
        {
            Random ran = new Random();
            var time = System.DateTime.Now;
            // The suffix is picked by IsHand: "hand.jpeg" when true, "image.jpeg" otherwise; the
            // initial "aa.jpeg" is always overwritten.
            string tmp = "aa.jpeg";
            if (IsHand)
            {
                tmp = "hand.jpeg";
            }
            else
            {
                tmp = "image.jpeg";
            }
            // Starts from a fresh GUID under designInkPath so concurrent or repeated calls do not
            // collide.
            string path = System.IO.Path.Combine(Constant.designInkPath, Guid.NewGuid().ToString());
            BitmapImage bitImg = null;
            try
            {
                if (!string.IsNullOrEmpty(picUrl))
                {
                    // WebClient.DownloadFile blocks the calling thread until the file is written
                    // or the download throws.
                    System.Net.WebClient mywebclient = new System.Net.WebClient();
                    if (!System.IO.Directory.Exists(path))
                    {
                        // 不存在则创建 
                        System.IO.Directory.CreateDirectory(path);
                    }
                    // The suffix is appended directly to the GUID path string, with no separator,
                    // to form the download target.
                    path += tmp;

                    mywebclient.DownloadFile(picUrl, path);


                    // Same read-into-memory pattern as the QR loader, so the returned BitmapImage
                    // does not depend on the file staying open.
                    BinaryReader br = new BinaryReader(File.Open(path, FileMode.Open));
                    FileInfo fi = new FileInfo(path);
                    byte[] bImg = br.ReadBytes((int)fi.Length);
                    br.Close();
                    bitImg = new BitmapImage();
                    bitImg.BeginInit();
                    bitImg.StreamSource = new MemoryStream(bImg);
                    bitImg.EndInit();
                }
            }
            catch (Exception)
            {

            }
            return bitImg;
        }

        /// <summary>
        /// Applies a successful login to the window. The work is queued through BeginInvoke, so it
        /// runs on the UI thread even when called from a server callback. Exceptions are only
        /// logged, so a bad avatar path can stop the pending action from running.
        /// </summary>
        public void DealLogin(WebCatUser model)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {
                    //根据口袋类型显示按钮
                    if (model.UserOccupationType == 0)
                    {
                        // An occupation type of 0 is the only case that reveals the live-record
                        // button; UserLogout collapses it again.
                        LiveRecordButton.Visibility = Visibility.Visible;
                    }
                    // Hides the login panel and marks both login buttons as selected. Tag 1 is the
                    // logged-in marker that UserLogout resets to 0.
                    ucLogin.Visibility = Visibility.Hidden;
                    this.DragThumb.Tag = 1;
                    LoginButton.IsSelect = true;
                    UserLoginButton.IsSelect = true;

                    // Each brush is looked up by name inside a control template, so it is null
                    // until that template has been applied; the avatar is set only when the
                    // DragThumb brush exists.
                    ImageBrush imgBrushLogin = this.DragThumb.Template.FindName("userImg", this.DragThumb) as ImageBrush;
                    ImageBrush imgBrushUser = this.UserLoginButton.Template.FindName("userImg", this.UserLoginButton) as ImageBrush;
                    if (imgBrushLogin != null)
                    {
                        // The avatar is read from the local path in HeadImagePath and saved to
                        // memory as BMP so WPF can decode it from a stream. The same BitmapImage
                        // instance is shared by both brushes.
                        System.Drawing.Bitmap bitmap = new Bitmap(model.HeadImagePath);
                        MemoryStream stream = new MemoryStream();
                        bitmap.Save(stream, ImageFormat.Bmp);

                        // GetBuffer returns the stream's internal array without copying, and it is
                        // wrapped in a new MemoryStream for decoding.
                        byte[] byteImage = stream.GetBuffer();
                        stream.Close();

                        BitmapImage bitmapSource = new BitmapImage();
                        bitmapSource.BeginInit();
                        bitmapSource.StreamSource = new MemoryStream(byteImage);
                        bitmapSource.EndInit();
                        imgBrushLogin.ImageSource = bitmapSource;
                        imgBrushUser.ImageSource = bitmapSource;
                    }
                    // ClickBtnName holds the feature the user clicked before being asked to log
                    // in, so that action runs now that login has succeeded.
                    switch (ClickBtnName)
                    {
                        case "VideoUploadButton":   //上传资源
                            // If the helper process is already running it is asked to show itself;
                            // otherwise it is set up and launched.
                            if (ApplicationHelper.FindProc("ResourcesUpload"))
                            {
                                mControlServer.ShowVideoUploadApp(1);
                                // Sleeps on the UI thread for 200 ms after asking the running
                                // process to show itself.
                                Thread.Sleep(200);
                            }
                            else
                            {
                                SetupResourcesUpload("");
                            }
                            break;
                        case "LiveRecordButton":    //微讲台
                            if (ApplicationHelper.FindProc("MicroLecturer"))
                            {
                                mControlServer.ShowMicroLecturer(1122);
                                Thread.Sleep(200);
                            }
                            else
                            {
                                SetupMicroLecturer("NETCOURSE");
                            }

                            break;
                        case "PicOCRButton"://课堂拍照
                            DesigenPanelControl.ClickPicOCRButton();
                            break;
                        case "AudioOCRButton":
                            DesigenPanelControl.ClickAudioOCRButton();
                            break;
                        case "OrgSiteButton"://机构网站
                            // With exactly one organisation, its site is opened with the first
                            // logged-in user's id and that organisation's id. With none or
                            // several, the organisation picker panel is toggled instead.
                            if (Constant.ListUserOrg.Count != 0)
                            {
                                if (Constant.ListUserOrg.Count == 1)
                                    openWebbrower(string.Format("http://api.teachplatform.example/comms/thirdLogin?userId={0}&orgId={1}", Constant.Login_UserList[0].UserId, Constant.ListUserOrg[0].id));
                                else
                                    this.ucUserRegOrg.Visibility = (this.ucUserRegOrg.Visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible);
                            }
                            else
                                this.ucUserRegOrg.Visibility = (this.ucUserRegOrg.Visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible);
                            break;
                        case "YunPanButton"://我的云盘
                            // Only creates and shows the cloud-disk window when none exists; an
                            // existing window is left as it is.
                            if (Constant.winMyCloudDisk == null)
                            {
                                Constant.winMyCloudDisk = new MyCloudDisk();
                                Constant.winMyCloudDisk.Show();
                                Constant.winMyCloudDisk.Activate();
                            }
                            break;
                    }
                    // Cleared so a later login does not replay the same action.
                    ClickBtnName = "";
                }
                catch (Exception ex)
                {
                    LogHelper.Info("显示头像出现问题,原因:" + ex.Message);
                }
            }));
        }

        /// <summary>
        /// Logs the user out unless a lesson is being recorded. Active cloud-disk transfers need
        /// confirmation. On success, transfers are stopped, the cloud-disk window is closed, the
        /// user lists are cleared, the buttons are reset, and the stored login values are blanked.
        /// All exceptions are swallowed.
        /// </summary>
        public void UserLogout()
        {

            try
            {
                List<TaskItem> TmpTaskExist = new List<TaskItem>();
                // Tasks with status 1 or 5 count as transfers still in progress.
                TmpTaskExist = Constant.CurrentTaskList.Where(i => i.Status == 1 || i.Status == 5).ToList();

                // Recording blocks logout completely: a hint is shown and the method returns
                // without changing any login state.
                if (Constant.IsRecord)
                {
                    TsContent.Content = "您正在录课中，请先停止录课再退出账号";
                    TsClose.Visibility = Visibility.Visible;


                    var aciton = new DelayDealServer();
                    // DelayDealServer is started with 2800 and reports through M_Action_Progress,
                    // which hides the hint again on the UI thread.
                    aciton.DelayDeal(2800);
                    aciton.M_Action_Progress = new Action<bool>((bool currentValue) =>
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            TsClose.Visibility = Visibility.Hidden;
                        }));
                    });
                    return;
                }
                if (TmpTaskExist.Count > 0)
                {
                    // Cancel leaves everything unchanged, so the user stays logged in and the
                    // transfers keep running.
                    if (MessageBox.Show("云盘正在传输文件，立即停止任务并退出软件？", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                    {
                        if (Constant.myDiskServer != null)
                        {
                            // Stops the running transfers before the cloud-disk window is closed
                            // and its reference cleared, so a new one can be created later.
                            Constant.myDiskServer.StopAllDoingTaskItemAndClose();
                        }
                        if (Constant.winMyCloudDisk != null)
                        {
                            Constant.winMyCloudDisk.Close();
                            Constant.winMyCloudDisk = null;

                        }
                        // Clears the login and organisation lists, then resets the Tag marker and
                        // the button selection that DealLogin set.
                        Constant.Login_UserList.Clear();
                        Constant.ListUserOrg.Clear();
                        this.DragThumb.Tag = 0;
                        LoginButton.IsSelect = false;
                        UserLoginButton.IsSelect = false;
                        ClearUserImage();
                        LiveRecordButton.Visibility = Visibility.Collapsed;

                        // Blanks the four UserLogin keys in the ini file rather than deleting
                        // them.
                        OperateIniFile.WriteIniData("UserLogin", "Uid", "", Constant.iniFile);
                        OperateIniFile.WriteIniData("UserLogin", "HeadImagePath", "", Constant.iniFile);
                        OperateIniFile.WriteIniData("UserLogin", "UserOccupationType", "", Constant.iniFile);
                        OperateIniFile.WriteIniData("UserLogin", "UserName", "", Constant.iniFile);

                        // mControlServer.NoteMicroLecturer is called last, after local state has
                        // been reset.
                        mControlServer.NoteMicroLecturer();
                    }
                }
                else
                {
                    // With no active transfers, logout proceeds without asking, through the same
                    // steps as the confirmed branch.
                    if (Constant.myDiskServer != null)
                    {
                        Constant.myDiskServer.StopAllDoingTaskItemAndClose();
                    }
                    if (Constant.winMyCloudDisk != null)
                    {
                        Constant.winMyCloudDisk.Close();
                        Constant.winMyCloudDisk = null;
                    }
                    Constant.Login_UserList.Clear();
                    Constant.ListUserOrg.Clear();
                    this.DragThumb.Tag = 0;
                    LoginButton.IsSelect = false;
                    UserLoginButton.IsSelect = false;
                    ClearUserImage();
                    LiveRecordButton.Visibility = Visibility.Collapsed;

                    OperateIniFile.WriteIniData("UserLogin", "Uid", "", Constant.iniFile);
                    OperateIniFile.WriteIniData("UserLogin", "HeadImagePath", "", Constant.iniFile);
                    OperateIniFile.WriteIniData("UserLogin", "UserOccupationType", "", Constant.iniFile);
                    OperateIniFile.WriteIniData("UserLogin", "UserName", "", Constant.iniFile);

                    mControlServer.NoteMicroLecturer();
                }
            }
            catch { }
        }

        /// <summary>
        /// Handles a "kind|payload" message from the Cef browser. Kind "0" carries a QR image URL
        /// to show, and kind "1" carries a login code. Any other two-part kind is ignored. A
        /// message that does not split into exactly two parts, including one whose payload itself
        /// contains '|', shows the error view.
        /// </summary>
        public void DealWebbrowerMsg(string msg)
        {
            try
            {

                string[] strArray = msg.Split(new char[] { '|' });
                if (strArray.Length == 2)
                {
                    switch (strArray[0])
                    {
                        // Example: "0|<image url>" shows that URL in qrPic, decoded at 300 pixels
                        // wide.
                        case "0":
                            try
                            {
                                ucLogin.ShowWaiting(false);
                                ucLogin.qrPic.Visibility = Visibility.Visible;
                                ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                                ucLogin.ErrorQrLable.Visibility = Visibility.Collapsed;
                                ucLogin.noNetPic.Visibility = Visibility.Hidden;
                                ucLogin.BtnReflesh.Visibility = Visibility.Hidden;
                                BitmapImage bitImg = new BitmapImage();
                                bitImg.BeginInit();
                                bitImg.UriSource = new Uri(strArray[1]);
                                bitImg.DecodePixelWidth = 300;
                                bitImg.EndInit();
                                ucLogin.qrPic.Source = bitImg;
                            }
                            catch (Exception ex) 
                            {
                                LogHelper.Info("显示图片出现异常：" + ex.Message);
                                // When the image cannot be shown, the Cef browser is told to show
                                // its own login picture and ucLogin is collapsed; the error-view
                                // settings below are applied to the hidden panel.
                                mSendMsgToPPTControlServer.SendMsgToCefBrower("showLoginPic");

                                ucLogin.Visibility = Visibility.Collapsed;

                                ucLogin.ShowWaiting(false);
                                ucLogin.noNetPic.Visibility = Visibility.Visible;
                                ucLogin.BtnReflesh.Visibility = Visibility.Visible;
                                ucLogin.qrPic.Visibility = Visibility.Hidden;
                                ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                                ucLogin.ErrorQrLable.Visibility = Visibility.Visible;
                            }
                            break;
                        // Example: "1|AB12" closes the Cef browser and starts UserLogin("AB12"),
                        // whose callback either calls DealLogin or shows the error view.
                        case "1":

                            mSendMsgToPPTControlServer.SendMsgToCefBrower("close");


                            UserLoginServer userLogin = new UserLoginServer();
                            userLogin.UserLogin(strArray[1]);
                            userLogin.M_Action_GetLoginUser = new Action<WebCatUser>((model) =>
                            {

                                this.Dispatcher.BeginInvoke(new Action(() =>
                                {
                                    if (model != null)
                                    {
                                        DealLogin(model);
                                    }
                                    else
                                    {
                                        ucLogin.ShowWaiting(false);
                                        ucLogin.noNetPic.Visibility = Visibility.Visible;
                                        ucLogin.BtnReflesh.Visibility = Visibility.Visible;
                                        ucLogin.qrPic.Visibility = Visibility.Hidden;
                                        ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                                        ucLogin.ErrorQrLable.Visibility = Visibility.Visible;
                                    }
                                }));

                            });
                            break;
                    }
                }
                else
                {
                    ucLogin.ShowWaiting(false);
                    ucLogin.noNetPic.Visibility = Visibility.Visible;
                    ucLogin.BtnReflesh.Visibility = Visibility.Visible;
                    ucLogin.qrPic.Visibility = Visibility.Hidden;
                    ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                    ucLogin.ErrorQrLable.Visibility = Visibility.Visible;
                }
            }
            catch { }
        }
        #endregion

        /// <summary>
        /// 关闭按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            // Closes the application after the same recording and transfer checks as UserLogout,
            // but without clearing the login state. Exceptions are swallowed.
            try
            {
                List<TaskItem> TmpTaskExist = new List<TaskItem>();
                TmpTaskExist = Constant.CurrentTaskList.Where(i => i.Status == 1 || i.Status == 5).ToList();

                // While recording, closing is refused with a hint that hides again after
                // DelayDealServer reports.
                if (Constant.IsRecord)
                {
                    TsContent.Content = "您正在录课中，请先停止录课再关闭软件";
                    TsClose.Visibility = Visibility.Visible;


                    var aciton = new DelayDealServer();
                    aciton.DelayDeal(2800);
                    aciton.M_Action_Progress = new Action<bool>((bool currentValue) =>
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            TsClose.Visibility = Visibility.Hidden;
                        }));
                    });
                    return;
                }

                if (TmpTaskExist.Count > 0)
                {
                    if (MessageBox.Show("云盘正在传输文件，立即停止任务并退出软件？", "提示", MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
                    {
                        if (Constant.myDiskServer != null)
                        {
                            Constant.myDiskServer.StopAllDoingTaskItemAndClose();
                        }
                        if (Constant.winMyCloudDisk != null)
                        {
                            Constant.winMyCloudDisk.Close();
                            Constant.winMyCloudDisk = null;
                        }

                        // Runs only after the user confirms and the transfers and cloud-disk
                        // window have been shut down.
                        CloseWindow();
                    }
                }
                else
                {
                    // No active transfers, so the window closes without a prompt.
                    CloseWindow();
                }
            }
            catch { }
        }

        /// <summary>
        /// 帮助按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes the settings, custom and course panels and clears button state before
                // opening help.
                CloseSysSetPanel();
                CloseBtnClear();
                CloseCustomPanel();
                CloseCoursePanel();
                // getBrowser fills browsers, from which one executable is picked to open the help
                // page.
                getBrowser();
                // Preference order is 360, then Google, then Mozilla, then Internet Explorer or
                // Edge, then the first entry. No loop breaks, so the last match in a group wins.
                // This first loop always runs and overwrites any earlier choice.
                foreach (Browser browser in browsers)
                {
                    if (browser.name.Contains("360"))
                    {
                        LogHelper.Info("启动360浏览器");
                        browsName = browser.name;
                        browseapp = browser.exec;
                    }
                }
                // Each later group is searched only if the groups before it found nothing, which
                // is checked through the shared browseapp field.
                if (browseapp == "")
                {
                    foreach (Browser browser in browsers)
                    {
                        if (browser.name.Contains("Google"))
                        {
                            LogHelper.Info("启动google浏览器");
                            browsName = browser.name;
                            browseapp = browser.exec;
                        }
                    }
                }
                if (browseapp == "")
                {
                    foreach (Browser browser in browsers)
                    {
                        if (browser.name.Contains("Mozilla"))
                        {
                            LogHelper.Info("启动火狐浏览器" + browser.name + "|" + browser.exec);
                            browsName = browser.name;
                            browseapp = browser.exec;
                        }
                    }
                }
                if (browseapp == "")
                {
                    foreach (Browser browser in browsers)
                    {
                        // The IE group matches either a name containing "Internet" or an exec
                        // value of exactly "edge".
                        if (browser.name.Contains("Internet") || browser.exec == "edge")
                        {
                            LogHelper.Info("启动IE浏览器" + browser.name + "|" + browser.exec);
                            browsName = browser.name;
                            browseapp = browser.exec;
                        }
                    }
                }
                // Fallback to the first detected browser; an empty list makes this throw, and the
                // empty catch means help simply does not open.
                if (browseapp == "")
                {
                    browsName = browsers[0].name;
                    browseapp = browsers[0].exec;

                }
                // open_url opens the help page, presumably using the browsName and browseapp
                // chosen above.
                open_url("https://help.teachplatform.example/column/teacher/teacher-1.html");
            }
            catch { }
        }

        /// <summary>
        ///关于按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AboutButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Closes the other panels first so only the about panel can be open.
                CloseSysSetPanel();
                CloseBtnClear();
                CloseCustomPanel();
                CloseCoursePanel();
                // Init runs on every click, even when the click hides the panel, and the
                // visibility is then toggled between Visible and Hidden.
                this.ucAbout.Init();
                this.ucAbout.Visibility = (this.ucAbout.Visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible);


            }
            catch { }
        }
    }
}
