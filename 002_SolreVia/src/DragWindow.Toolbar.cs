using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using SolreVia.Common;
using SolreVia.CustomControls;
using SolreVia.Enum;
using SolreVia.UserControls;
using System.Diagnostics;
using System.IO;
using System.Threading;
using SolreVia.Server;
using Application = System.Windows.Application;
using Button = System.Windows.Controls.Button;
using Clipboard = System.Windows.Clipboard;
using Color = System.Drawing.Color;
using Cursors = System.Windows.Input.Cursors;
using DataFormats = System.Windows.DataFormats;
using DataObject = System.Windows.DataObject;
using DragStartedEventArgs = System.Windows.Controls.Primitives.DragStartedEventArgs;
using DragDeltaEventArgs = System.Windows.Controls.Primitives.DragDeltaEventArgs;
using DragCompletedEventArgs = System.Windows.Controls.Primitives.DragCompletedEventArgs;
using DragEnterEventArgs = System.Windows.DragEventArgs;
using MessageBox = System.Windows.MessageBox;

namespace SolreVia
{
    /// <summary>
    /// DragWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DragWindow : Window
    {
        #region 微视栏按钮操作

        //云平台
        private void tordenexYunButton_Click(object sender, RoutedEventArgs e)
        {
            // Any exception in the browser search or launch drops to the catch below, which opens
            // the same address through Process.Start directly.
            try
            {
                // Clears every open panel before leaving the toolbar; the live, organization,
                // cloud-disk and upload handlers begin with the same four calls.
                CloseCustomPanel();
                CloseCoursePanel();
                CloseSysSetPanel();
                CloseBtnClear();
                // Refreshes the browsers list; if the search throws, the list stays empty and the
                // else branch starts the URL without a chosen browser.
                getBrowser();
                if (browsers.Count > 0)
                {
                    // Tiered search: entries whose name contains "360" are tried first, and each
                    // later tier runs only while browseapp is still empty. No loop breaks on a
                    // match, so within a tier the last matching entry wins; with two "360"
                    // entries, the second one's exec ends up in browseapp. browseapp is not
                    // cleared first, so a value from an earlier call survives unless this first
                    // tier overwrites it.
                    foreach (var br in browsers)
                    {
                        if (br.name.Contains("360"))
                        {
                            LogHelper.Info("启动360浏览器");
                            browsName = br.name;
                            browseapp = br.exec;
                        }
                    }
                    if (browseapp == "")
                    {
                        foreach (var br in browsers)
                        {
                            if (br.name.Contains("Google"))
                            {
                                LogHelper.Info("启动google浏览器");
                                browsName = br.name;
                                browseapp = br.exec;
                            }
                        }
                    }
                    if (browseapp == "")
                    {
                        foreach (var br in browsers)
                        {
                            if (br.name.Contains("Mozilla"))
                            {
                                LogHelper.Info("启动火狐浏览器" + br.name + "|" + br.exec);
                                browsName = br.name;
                                browseapp = br.exec;
                            }
                        }
                    }
                    if (browseapp == "")
                    {
                        foreach (var br in browsers)
                        {
                            // This last named tier also takes any entry whose exec is exactly
                            // "edge", which open_url launches through a URI scheme instead of as a
                            // program path.
                            if (br.name.Contains("Internet") || br.exec == "edge")
                            {
                                LogHelper.Info("启动IE浏览器" + br.name + "|" + br.exec);
                                browsName = br.name;
                                browseapp = br.exec;
                            }
                        }
                    }
                    // No tier matched, so the first listed browser is used; Count > 0 was checked
                    // above, so index 0 exists.
                    if (browseapp == "")
                    {
                        LogHelper.Info("启动浏览器" + browsers[0].name);
                        browsName = browsers[0].name;
                        browseapp = browsers[0].exec;
                    }
                    // A logged-in user gets the redirect address carrying the UserId of the first
                    // entry in Constant.Login_UserList; otherwise the site's home page opens.
                    if (Constant.Login_UserList.Count > 0)
                    {
                        open_url("https://api.lessonhub.example/comms/zbktHardware/hardSendRedirect?userId=" + Constant.Login_UserList[0].UserId);
                    }
                    else
                    {
                        open_url("http://www.lessonhub.example");
                    }
                }
                else
                {
                    // With no browsers detected, the URL string itself is handed to Process.Start
                    // instead of a browser program, with the same logged-in or anonymous choice.
                    if (Constant.Login_UserList.Count > 0)
                    {
                        System.Diagnostics.Process.Start(new ProcessStartInfo("https://api.lessonhub.example/comms/zbktHardware/hardSendRedirect?userId=" + Constant.Login_UserList[0].UserId));
                    }
                    else
                    {
                        System.Diagnostics.Process.Start(new ProcessStartInfo("http://www.lessonhub.example"));
                    }
                }
            }
            catch
            {
                // Fallback after any failure above, including the exception open_url rethrows: the
                // same address goes straight to Process.Start.
                if (Constant.Login_UserList.Count > 0)
                {
                    System.Diagnostics.Process.Start(new ProcessStartInfo("https://api.lessonhub.example/comms/zbktHardware/hardSendRedirect?userId=" + Constant.Login_UserList[0].UserId));
                }
                else
                {
                    System.Diagnostics.Process.Start(new ProcessStartInfo("http://www.lessonhub.example"));
                }
            }
        }

        /// <summary>
        /// Replaces browsers with what BrowserFinder.find returns; the empty list assigned first is
        /// what remains if find throws, because the exception is swallowed.
        /// </summary>
        private void getBrowser()
        {
            try
            {
                browsers = new List<Browser>();
                browsers = BrowserFinder.find();
            }
            catch { }
        }

        /// 以特定的浏览器打开网页
        private void open_url(string siteUrl)
        {
            try
            {
                // "edge" is not a program path, so the page goes through the microsoft-edge: URI
                // scheme. Spaces and double quotes are percent-encoded because the URL is appended
                // straight to the scheme; for example, a b"c becomes a%20b%22c.
                if (browseapp == "edge")
                {
                    Process.Start("microsoft-edge:" + (siteUrl.Replace(" ", "%20").Replace("\"", "%22")));
                }
                else
                {
                    // Other browsers get browseapp as the program and the URL as one quoted
                    // argument. Only double quotes are encoded, because one would end the quoted
                    // argument early; spaces stay inside the quotes.
                    Process.Start(browseapp, "\"" + (siteUrl.Replace("\"", "%22")) + "\"");
                }
            }
            catch (Exception e)
            {
                // Rethrows so that openWebbrower and tordenexYunButton_Click reach their catch
                // blocks and retry with Process.Start and the bare URL.
                throw;
            }
        }

        ///<summary>****调用默认浏览器打开网站****</summary>
        /// url：网址 
        public void openWebbrower(string url)
        {
            // Uses the same tiered browser choice as tordenexYunButton_Click but opens the
            // caller's url; OrgSiteButton_Click sends its login address through here.
            try
            {
                getBrowser();
                if (browsers.Count > 0)
                {
                    // Same tier order and last-match rule as the cloud-platform handler; a
                    // browseapp from an earlier call persists unless a "360" entry overwrites it.
                    foreach (var br in browsers)
                    {
                        if (br.name.Contains("360"))
                        {
                            LogHelper.Info("启动360浏览器");
                            browsName = br.name;
                            browseapp = br.exec;
                        }
                    }
                    if (browseapp == "")
                    {
                        foreach (var br in browsers)
                        {
                            if (br.name.Contains("Google"))
                            {
                                LogHelper.Info("启动google浏览器");
                                browsName = br.name;
                                browseapp = br.exec;
                            }
                        }
                    }
                    if (browseapp == "")
                    {
                        foreach (var br in browsers)
                        {
                            if (br.name.Contains("Mozilla"))
                            {
                                LogHelper.Info("启动火狐浏览器" + br.name + "|" + br.exec);
                                browsName = br.name;
                                browseapp = br.exec;
                            }
                        }
                    }
                    if (browseapp == "")
                    {
                        foreach (var br in browsers)
                        {
                            if (br.name.Contains("Internet") || br.exec == "edge")
                            {
                                LogHelper.Info("启动IE浏览器" + br.name + "|" + br.exec);
                                browsName = br.name;
                                browseapp = br.exec;
                            }
                        }
                    }
                    // Falls back to the first listed browser when none of the named tiers matched.
                    if (browseapp == "")
                    {
                        LogHelper.Info("启动浏览器" + browsers[0].name);
                        browsName = browsers[0].name;
                        browseapp = browsers[0].exec;
                    }
                    open_url(url);
                }
                else
                {
                    // No browsers detected: the url goes straight to Process.Start.
                    System.Diagnostics.Process.Start(new ProcessStartInfo(url));
                }
            }
            catch
            {
                // Any failure, including the one open_url rethrows, ends here with the same direct
                // Process.Start.
                System.Diagnostics.Process.Start(new ProcessStartInfo(url));
            }
        }

        //PPT控制上一页
        private void BtnPPtPrev_Click(object sender, RoutedEventArgs e)
        {
            // The three slide buttons only forward a PPTControlAction (up, down or stop); no
            // window state changes.
            setMessengeToControlPPT(SolreVia.Enum.PPTControlAction.up);
        }

        //PPT控制下一页
        private void BtnPPtNext_Click(object sender, RoutedEventArgs e)
        {
            setMessengeToControlPPT(SolreVia.Enum.PPTControlAction.down);
        }

        //退出PPT放映
        private void BtnPPtESC_Click(object sender, RoutedEventArgs e)
        {
            setMessengeToControlPPT(SolreVia.Enum.PPTControlAction.stop);
        }


        /// <summary>
        /// Single path from the slide buttons to the PPT control server through
        /// mSendMsgToPPTControlServer.
        /// </summary>
        private void setMessengeToControlPPT(PPTControlAction action)
        {
            mSendMsgToPPTControlServer.SendMsgToPPTControl(action);
        }

        /// <summary>
        /// Asks mControlServer to close the MicroLecturer program, which LiveRecordButton_Click
        /// shows or sets up.
        /// </summary>
        private void CloseMicroLecturer()
        {
            mControlServer.CloseMicroLecturer();
        }
        #endregion

        #region 热键
        /// <summary>
        /// Registers two hotkeys, Ctrl+Alt+Shift+L and Ctrl+Alt+Shift+R, bound to this window. Both
        /// sit in one try, so if the first HotKey constructor throws, the second is never created
        /// and the exception is swallowed.
        /// </summary>
        public void SetHotKeyEvent()
        {
            try
            {
                LeftButtonHotKey = new HotKey(this, HotKey.KeyFlags.MOD_CONTROL | HotKey.KeyFlags.MOD_ALT | HotKey.KeyFlags.MOD_SHIFT, System.Windows.Input.Key.L);
                LeftButtonHotKey.OnHotKey += LeftButtonHotKeyOnHotKey;

                RightButtonHotKey = new HotKey(this, HotKey.KeyFlags.MOD_CONTROL | HotKey.KeyFlags.MOD_ALT | HotKey.KeyFlags.MOD_SHIFT, System.Windows.Input.Key.R);
                RightButtonHotKey.OnHotKey += RightButtonHotKeyOnHotKey;
            }
            catch { }
        }

        /// <summary>
        /// Undoes SetHotKeyEvent: each HotKey drops its registration, then the window's handler is
        /// detached. Any exception is swallowed, so a failure on the left key also skips the right
        /// one.
        /// </summary>
        public void RemoveHotKey()
        {
            try
            {
                if (LeftButtonHotKey != null)
                {
                    LeftButtonHotKey.removeHotHey();
                }
                LeftButtonHotKey.OnHotKey -= LeftButtonHotKeyOnHotKey;

                if (RightButtonHotKey != null)
                {
                    RightButtonHotKey.removeHotHey();
                }
                RightButtonHotKey.OnHotKey -= RightButtonHotKeyOnHotKey;
            }
            catch (Exception ex)
            {
            }
        }

        private void LeftButtonHotKeyOnHotKey(object hot, uint control, uint key)
        {
            try
            {
                LogHelper.Info("收到数位板左键快捷键消息");
                // Toggles the drawing mode: Pen switches to the cursor, while Cursor and Eraser
                // both switch to the pencil; any other status is left as it is.
                switch (Constant.curStatus)
                {
                    case CursorStatus.Pen:
                        SetCursorStatus();
                        break;
                    case CursorStatus.Cursor:
                        SetPencil();
                        break;
                    case CursorStatus.Eraser:
                        SetPencil();
                        break;
                }
            }
            catch { }
        }

        private void RightButtonHotKeyOnHotKey(object hot, uint control, uint key)
        {
            try
            {
                LogHelper.Info("收到数位板右快捷键消息");
                // Reuses the white-panel button's click handler, passing null for both sender and
                // event args.
                WhitePanelButton_Click(null, null);
            }
            catch { }
        }
        #endregion

        #region 视频直播

        private void LiveRecordButton_Click(object sender, RoutedEventArgs e)
        {
            // ClickBtnName records the last toolbar button pressed; it is set before the try, so
            // it changes even if the rest fails.
            ClickBtnName = "LiveRecordButton";
            try
            {
                CloseCustomPanel();
                CloseCoursePanel();
                CloseSysSetPanel();
                CloseBtnClear();
                // With no logged-in user, WebLogin runs instead of the live feature.
                if (Constant.Login_UserList.Count == 0)
                {
                    WebLogin();
                }
                else
                {
                    // An open design panel is hidden, the cursor mode restored and
                    // IsDesignPanelOpen cleared, keeping the flag in step with the panel's
                    // visibility.
                    if (Constant.IsDesignPanelOpen)
                    {
                        DesigenPanelControl.Visibility = Visibility.Hidden;
                        this.SetCursorStatus();
                        Constant.IsDesignPanelOpen = false;
                    }

                    // If a MicroLecturer process is already running, mControlServer is asked to
                    // show it; otherwise SetupMicroLecturer starts it with "NETCOURSE". The 200 ms
                    // Thread.Sleep runs on the UI thread, so the window does not respond for that
                    // time.
                    if (ApplicationHelper.FindProc("MicroLecturer"))
                    {
                        mControlServer.ShowMicroLecturer(1122);
                        Thread.Sleep(200);
                    }
                    else
                    {
                        SetupMicroLecturer("NETCOURSE");
                    }
                }
            }
            catch { }
        }

        #endregion

        #region 机构网站
        private void OrgSiteButton_Click(object sender, RoutedEventArgs e)
        {
            ClickBtnName = "OrgSiteButton";
            try
            {
                CloseCustomPanel();
                CloseCoursePanel();
                CloseSysSetPanel();
                CloseBtnClear();
                if (Constant.Login_UserList.Count == 0)
                {
                    WebLogin();
                }
                else
                {
                    // Exactly one organization opens its site directly with the user and
                    // organization ids. Zero or several organizations flip ucUserRegOrg between
                    // Visible and Hidden on each click.
                    if (Constant.ListUserOrg.Count == 0)
                    {
                        ucUserRegOrg.Visibility = ucUserRegOrg.Visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible;
                    }
                    else if (Constant.ListUserOrg.Count == 1)
                    {
                        // Goes through openWebbrower, so the same browser choice and Process.Start
                        // fallback apply.
                        openWebbrower(string.Format("http://api.lessonhub.example/comms/thirdLogin?userId={0}&orgId={1}", Constant.Login_UserList[0].UserId, Constant.ListUserOrg[0].id));
                    }
                    else
                    {
                        ucUserRegOrg.Visibility = ucUserRegOrg.Visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        //完成用户登录
        private void InitCefBrower()
        {
            // The login browser program starts on a new thread, so the UI thread does not wait for
            // the launch. The path is resolved under the application's base directory, and any
            // start failure is swallowed.
            Thread thr = new Thread(() =>
            {
                try
                {
                    string strLoginWebBrowserPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LoginWebBrower\\LoginWebBrowser.exe");
                    Process.Start(strLoginWebBrowserPath);
                }
                catch
                {
                }
            });
            thr.Start();
        }



        #region InkCanvas

        /// <summary>
        /// Stylus button press: the first stylus point's PressureFactor is stored for
        /// ink_StylusButtonUp. The eraser is chosen only when isStylusDown is false, meaning no
        /// ink_StylusDown arrived since the previous button press. The flag is cleared afterwards,
        /// so each press is judged fresh.
        /// </summary>
        private void ink_StylusButtonDown(object sender, StylusButtonEventArgs e)
        {
            // The pressure is read only when a point exists, so an empty collection leaves
            // stylusPressure at the 0 it was reset to on the last release.
            if (e.GetStylusPoints(this.ink).Count > 0)
            {
                stylusPressure = e.GetStylusPoints(this.ink)[0].PressureFactor;
            }
            if (!isStylusDown)
            {
                SetEraserStatus();
            }
            isStylusDown = false;
        }

        private void ink_StylusDown(object sender, StylusDownEventArgs e)
        {
            isStylusDown = true;
        }

        private void ink_StylusButtonUp(object sender, StylusButtonEventArgs e)
        {
            // If no pen_StylusUp arrived since the last release (isStylusUp false), the mode saved
            // in Constant.preStatus is restored: Pen to pencil, Cursor to cursor, and any other
            // status is left alone.
            if (!isStylusUp)
            {
                switch (Constant.preStatus)
                {
                    case CursorStatus.Pen:
                        SetPencil();
                        break;
                    case CursorStatus.Cursor:
                        SetCursorStatus();
                        break;
                }
            }
            else
            {
                // Otherwise a stored pressure of exactly 0 toggles the mode as the left hotkey
                // does. For example, a press whose first point had PressureFactor 0 while in Pen
                // mode switches to the cursor; Eraser and Cursor go to the pencil.
                if (stylusPressure == 0)
                {
                    switch (Constant.curStatus)
                    {
                        case CursorStatus.Pen:
                            SetCursorStatus();
                            break;
                        case CursorStatus.Cursor:
                            SetPencil();
                            break;
                        case CursorStatus.Eraser:
                            SetPencil();
                            break;
                    }
                }
            }
            // Resetting both values keeps one press's pressure and stylus-up flag from carrying
            // into the next press.
            stylusPressure = 0;
            isStylusUp = false;
        }

        private void pen_StylusUp(object sender, StylusEventArgs e)
        {
            // Marks that the stylus left the surface, for ink_StylusButtonUp.
            // Constant.inkStatusClickCount is bumped on a new thread, and Interlocked.Increment
            // makes each add atomic, so concurrent increments are not lost.
            isStylusUp = true;
            new System.Threading.Thread(() =>
            {
                Interlocked.Increment(ref Constant.inkStatusClickCount);
            }).Start();
        }
        #endregion

        #region 工具栏拖动

        //云盘
        private void YunPanButton_Click(object sender, RoutedEventArgs e)
        {
            ClickBtnName = "YunPanButton";
            try
            {
                CloseCustomPanel();
                CloseCoursePanel();
                CloseSysSetPanel();
                CloseBtnClear();
                if (Constant.Login_UserList.Count == 0)
                {
                    WebLogin();
                }
                else
                {
                    // The cloud-disk window is created once and kept in Constant.winMyCloudDisk;
                    // while that field is non-null, later clicks only bring the window forward
                    // with Activate.
                    if (Constant.winMyCloudDisk == null)
                    {
                        Constant.winMyCloudDisk = new MyCloudDisk();
                        Constant.winMyCloudDisk.Show();
                        Constant.winMyCloudDisk.Activate();
                    }
                    else
                    {
                        Constant.winMyCloudDisk.Activate();
                    }
                }
            }
            catch
            {
            }
        }

        //视频录制
        private void VideoUploadButton_Click(object sender, RoutedEventArgs e)
        {
            ClickBtnName = "VideoUploadButton";
            try
            {
                CloseCustomPanel();
                CloseCoursePanel();
                CloseSysSetPanel();
                CloseBtnClear();
                if (Constant.Login_UserList.Count == 0)
                {
                    WebLogin();
                }
                else
                {
                    // Same flow as the live button: hide the design panel, then either show a
                    // running ResourcesUpload process through mControlServer or start it with
                    // SetupResourcesUpload(""). The 200 ms sleep here also blocks the UI thread.
                    if (Constant.IsDesignPanelOpen)
                    {
                        DesigenPanelControl.Visibility = Visibility.Hidden;
                        this.SetCursorStatus();
                        Constant.IsDesignPanelOpen = false;
                    }

                    if (ApplicationHelper.FindProc("ResourcesUpload"))
                    {
                        mControlServer.ShowVideoUploadApp(1);
                        Thread.Sleep(200);
                    }
                    else
                    {
                        SetupResourcesUpload("");
                    }
                }
            }
            catch { }
        }

        #region 按钮拖拽

        //左键按下
        private void DragThumb_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing the thumb records its Canvas position and picks the toolbar direction
            // before any drag. A thumb within 44 px of the left or right edge gets a vertical
            // toolbar: below it in the top half of the canvas, above it in the bottom half.
            // Elsewhere the toolbar opens to the right in the left half and to the left in the
            // right half.
            try
            {
                Console.WriteLine("左键按下");
                Constant.DragThumbLeft = Canvas.GetLeft(DragThumb);
                Constant.DragThumbTop = Canvas.GetTop(DragThumb);
                // Example: with a canvas 1920 wide and a thumb 60 wide at Left 1840, 1920 - 60 -
                // 1840 = 20 < 44, so the thumb counts as edge-docked. At Left 300 the gap is 1560,
                // not an edge, and 300 < 960 picks leftToRight.
                if (Constant.DragThumbLeft < 44 || DragCanvas.ActualWidth - DragThumb.ActualWidth - Constant.DragThumbLeft < 44)
                {
                    if (Constant.DragThumbTop < DragCanvas.ActualHeight / 2)
                    {
                        Constant.moveDirection = MoveDirection.topToBotton;
                        Canvas.SetLeft(GrdDragButton, Constant.DragThumbLeft);
                        // The downward grid starts 62 px below the thumb's top, at the thumb's
                        // left.
                        Canvas.SetTop(GrdDragButton, Constant.DragThumbTop + 62);
                    }
                    else
                    {
                        Constant.moveDirection = MoveDirection.bottonToTop;
                        if (GrdDragTop.DesiredSize.Height > 0)
                        {
                            // The upward grid's bottom sits 2 px below the thumb's top:
                            // DragThumbTop 900 with a desired height of 302 gives Top 600. While
                            // DesiredSize is still 0, no height can be subtracted, so the grid is
                            // placed at the thumb's top + 2.
                            Canvas.SetTop(GrdDragTop, Constant.DragThumbTop + 2 - GrdDragTop.DesiredSize.Height);
                        }
                        else
                        {
                            Canvas.SetTop(GrdDragTop, Constant.DragThumbTop + 2);
                        }
                        Canvas.SetLeft(GrdDragTop, Constant.DragThumbLeft);
                    }
                }
                else if (Constant.DragThumbLeft < DragCanvas.ActualWidth / 2)
                {
                    Constant.moveDirection = MoveDirection.leftToRight;
                    // The rightward grid begins 60 px right of the thumb's left, level with its
                    // top.
                    Canvas.SetLeft(GrdDragRight, Constant.DragThumbLeft + 60);
                    Canvas.SetTop(GrdDragRight, Constant.DragThumbTop);
                }
                else
                {
                    Constant.moveDirection = MoveDirection.rightToLeft;
                    if (GrdDragLeft.DesiredSize.Width > 0)
                    {
                        // The leftward grid's right edge lands 6 px right of the thumb's left:
                        // Left 1500 with a desired width of 350 gives 1156. A zero DesiredSize
                        // falls back to Left + 6.
                        Canvas.SetLeft(GrdDragLeft, Constant.DragThumbLeft + 6 - GrdDragLeft.DesiredSize.Width);
                    }
                    else
                    {
                        Canvas.SetLeft(GrdDragLeft, Constant.DragThumbLeft + 6);
                    }
                    Canvas.SetTop(GrdDragLeft, Constant.DragThumbTop);
                }
            }
            catch
            {
            }

        }

        //左键放开
        private void DragThumb_OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                Console.WriteLine("左键放开");
                // Re-reads the final position, then OpenToolBar shows the grid for the direction
                // chosen on press or during the drag.
                Constant.DragThumbLeft = Canvas.GetLeft(DragThumb);
                Constant.DragThumbTop = Canvas.GetTop(DragThumb);
                OpenToolBar();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 右键弹起事件,打开系统设置界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragThumb_PreviewMouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A right-button release on the thumb opens the system settings by calling that
            // button's click handler with null arguments.
            this.sysSetButton_Click(null, null);
        }

        //开始移动
        private void DragThumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            Console.WriteLine("开始移动");
            try
            {
                // Stores the start position, then CloseToolBar closes the panels and runs its
                // delayed direction handling before movement begins.
                Constant.DragThumbLeft = Canvas.GetLeft(DragThumb);
                Constant.DragThumbTop = Canvas.GetTop(DragThumb);
                CloseToolBar();
            }
            catch
            {
            }
        }

        //移动停止
        private void DragThumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            try
            {
                Console.WriteLine("移动停止");
                // Saves the final position; the toolbar itself is reopened by
                // DragThumb_OnMouseLeftButtonUp, not here.
                Constant.DragThumbLeft = Canvas.GetLeft(DragThumb);
                Constant.DragThumbTop = Canvas.GetTop(DragThumb);
            }
            catch
            {
            }
        }

        private void DragThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
        {
            try
            {
                //计算移动按钮的X坐标，并防止按钮拖拽到容器外部
                double desiredLeft = Canvas.GetLeft(DragThumb) + e.HorizontalChange;
                // The new X is clamped to 0 .. DragCanvas.ActualWidth - thumb width. Example:
                // canvas 1920, thumb 60, Left 1850 moved +30 gives 1880; since 1880 + 60 > 1920,
                // it is clamped to 1860.
                if (desiredLeft < 0)
                {
                    desiredLeft = 0;
                }
                else if (desiredLeft + DragThumb.ActualWidth > DragCanvas.ActualWidth)
                {
                    desiredLeft = DragCanvas.ActualWidth - DragThumb.ActualWidth;
                }
                Canvas.SetLeft(DragThumb, desiredLeft);
                //计算移动按钮的Y坐标，并防止按钮拖拽到容器外部
                double desiredTop = Canvas.GetTop(DragThumb) + e.VerticalChange;
                // The vertical limit uses DragCanvas.Height, the set height, while the horizontal
                // limit above uses ActualWidth.
                if (desiredTop < 0)
                {
                    desiredTop = 0;
                }
                else if (desiredTop + DragThumb.ActualHeight > DragCanvas.Height)
                {
                    desiredTop = DragCanvas.Height - DragThumb.ActualHeight;
                }
                Canvas.SetTop(DragThumb, desiredTop);
                // The settings button follows the thumb at a fixed 45 px offset on both axes. The
                // Constant fields get the clamped values, so the other thumb handlers see the
                // current position.
                Canvas.SetLeft(sysSetButton, desiredLeft + 45);
                Canvas.SetTop(sysSetButton, desiredTop + 45);
                Constant.DragThumbLeft = desiredLeft;
                Constant.DragThumbTop = desiredTop;

                // All four grids stay hidden while dragging; only their positions are updated
                // below, and they become visible again in OpenToolBar or CloseToolBar.
                GrdDragLeft.Visibility = Visibility.Hidden;
                GrdDragButton.Visibility = Visibility.Hidden;
                GrdDragTop.Visibility = Visibility.Hidden;
                GrdDragRight.Visibility = Visibility.Hidden;

                // Same 44 px edge rule and half-canvas tests as DragThumb_OnMouseLeftButtonDown,
                // so the direction follows the thumb as it moves.
                if (Constant.DragThumbLeft < 44 || DragCanvas.ActualWidth - DragThumb.ActualWidth - Constant.DragThumbLeft < 44)
                {
                    if (Constant.DragThumbTop < DragCanvas.ActualHeight / 2)
                    {
                        Constant.moveDirection = MoveDirection.topToBotton;
                        Canvas.SetLeft(GrdDragButton, Constant.DragThumbLeft);
                        Canvas.SetTop(GrdDragButton, Constant.DragThumbTop + 62);
                    }
                    else
                    {
                        Constant.moveDirection = MoveDirection.bottonToTop;
                        Canvas.SetLeft(GrdDragTop, Constant.DragThumbLeft);
                        double Top = 0;
                        if (GrdDragTop.DesiredSize.Height > 0)
                        {
                            Top = Constant.DragThumbTop + 2 - GrdDragTop.DesiredSize.Height;
                        }
                        else
                        {
                            Top = Constant.DragThumbTop + 2;
                        }

                        // A zero-duration DoubleAnimation sets Canvas.Top at once. In WPF an
                        // animated value outranks a local one, so going through BeginAnimation
                        // replaces any animation still holding the property, which a plain
                        // Canvas.SetTop could not override.
                        DoubleAnimation animationTop = new DoubleAnimation
                        {
                            From = Canvas.GetTop(GrdDragTop),
                            To = Top,
                            Duration = TimeSpan.FromMilliseconds(0),
                        };
                        GrdDragTop.BeginAnimation(Canvas.TopProperty, animationTop);
                    }
                }
                else if (Constant.DragThumbLeft < DragCanvas.ActualWidth / 2)
                {
                    Constant.moveDirection = MoveDirection.leftToRight;
                    Canvas.SetLeft(GrdDragRight, Constant.DragThumbLeft + 60);
                    Canvas.SetTop(GrdDragRight, Constant.DragThumbTop);
                }
                else
                {
                    Constant.moveDirection = MoveDirection.rightToLeft;
                    double Left = 0;
                    if (GrdDragLeft.DesiredSize.Width > 0)
                    {
                        Left = Constant.DragThumbLeft + 6 - GrdDragLeft.DesiredSize.Width;
                    }
                    else
                    {
                        Left = Constant.DragThumbLeft + 6;
                    }

                    // Same zero-duration approach for the leftward grid's Canvas.Left; its Top is
                    // set as a plain local value.
                    DoubleAnimation animationLeft = new DoubleAnimation
                    {
                        From = Canvas.GetLeft(GrdDragLeft),
                        To = Left,
                        Duration = TimeSpan.FromMilliseconds(0),
                    };
                    GrdDragLeft.BeginAnimation(Canvas.LeftProperty, animationLeft);
                    Canvas.SetTop(GrdDragLeft, Constant.DragThumbTop);
                }
            }
            catch
            {
            }
        }

        #endregion

        //PPT工具拖拽移动
        private void BtnPPTTool_DragDelta(object sender, DragDeltaEventArgs e)
        {
            //计算移动按钮的X坐标，并防止按钮拖拽到容器外部
            double desiredLeft = Canvas.GetLeft(BtnPPTTool) + e.HorizontalChange;
            // The PPT tool button uses the same clamp as the thumb but moves nothing else and
            // stores no position.
            if (desiredLeft < 0)
            {
                desiredLeft = 0;
            }
            else if (desiredLeft + BtnPPTTool.ActualWidth > DragCanvas.ActualWidth)
            {
                desiredLeft = DragCanvas.ActualWidth - BtnPPTTool.ActualWidth;
            }
            Canvas.SetLeft(BtnPPTTool, desiredLeft);
            //计算移动按钮的Y坐标，并防止按钮拖拽到容器外部
            double desiredTop = Canvas.GetTop(BtnPPTTool) + e.VerticalChange;
            if (desiredTop < 0)
            {
                desiredTop = 0;
            }
            else if (desiredTop + BtnPPTTool.ActualHeight > DragCanvas.Height)
            {
                desiredTop = DragCanvas.Height - BtnPPTTool.ActualHeight;
            }
            Canvas.SetTop(BtnPPTTool, desiredTop);
        }

        //关闭工具栏
        private void CloseToolBar()
        {
            // Closes all panels, then forces a layout pass so the ActualWidth and ActualHeight
            // values checked below are current. DelayDeal(20) is started and M_Action_Progress is
            // assigned right after it. The callback marshals onto the UI thread with
            // Dispatcher.Invoke and acts only when isOK is true.
            try
            {
                CloseCustomPanel();
                CloseCoursePanel();
                CloseSysSetPanel();
                CloseBtnClear();

                DragCanvas.UpdateLayout();
                delayDealServer.DelayDeal(20);
                delayDealServer.M_Action_Progress = (isOK) =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (isOK)
                        {
                            switch (Constant.moveDirection)
                            {
                                case MoveDirection.leftToRight:
                                    GrdDragRight.Visibility = Visibility.Visible;
                                    // The show helper runs only when the grid already has a
                                    // nonzero ActualWidth; a grid with no laid-out size is made
                                    // Visible but not passed to the helper. OpenToolBar skips this
                                    // check.
                                    if (GrdDragRight.ActualWidth > 0)
                                    {
                                        // Horizontal length is 350, or 420 while Constant.IsRecord
                                        // is true; every direction passes 200 as the last
                                        // argument.
                                        double rightWidth = 350;
                                        if (Constant.IsRecord)
                                        {
                                            rightWidth = 420;
                                        }
                                        LeftToRightShow(GrdDragRight, rightWidth, 200);
                                    }
                                    break;
                                case MoveDirection.rightToLeft:
                                    // The anchor point repeats the +6 offset used when the
                                    // leftward grid was placed.
                                    Point RightLeft = new Point(Constant.DragThumbLeft + 6, Constant.DragThumbTop);
                                    GrdDragLeft.Visibility = Visibility.Visible;
                                    if (GrdDragLeft.ActualWidth > 0)
                                    {
                                        double leftWidth = 350;
                                        if (Constant.IsRecord)
                                        {
                                            leftWidth = 420;
                                        }
                                        RightToLeftShow(GrdDragLeft, leftWidth, RightLeft, 200);
                                    }
                                    break;
                                case MoveDirection.bottonToTop:
                                    // The anchor point repeats the +2 offset used when the upward
                                    // grid was placed.
                                    Point BottonTop = new Point(Constant.DragThumbLeft, Constant.DragThumbTop + 2);
                                    GrdDragTop.Visibility = Visibility.Visible;
                                    if (GrdDragTop.ActualHeight > 0)
                                    {
                                        // Vertical length is 302, or 358 while Constant.IsRecord
                                        // is true.
                                        double topHeight = 302;
                                        if (Constant.IsRecord)
                                        {
                                            topHeight = 358;
                                        }
                                        BottomToTopShow(GrdDragTop, topHeight, BottonTop, 200);
                                    }
                                    break;
                                case MoveDirection.topToBotton:
                                    GrdDragButton.Visibility = Visibility.Visible;
                                    if (GrdDragButton.ActualHeight > 0)
                                    {
                                        double bottomHeight = 302;
                                        if (Constant.IsRecord)
                                        {
                                            bottomHeight = 358;
                                        }
                                        TopToBottomShow(GrdDragButton, bottomHeight, 200);
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }
                    }));
                };
                // OpenCloseFunction(false) is called directly after the callback is assigned, not
                // from inside it.
                OpenCloseFunction(false);
            }
            catch
            {
            }
        }

        //打开工具栏
        private void OpenToolBar()
        {
            // Repeats the delayed half of CloseToolBar: a layout pass, DelayDeal(20), then on the
            // UI thread the grid for Constant.moveDirection is made Visible. Its show helper is
            // called with length 350/420 or 302/358 and 200. Unlike CloseToolBar, it closes no
            // panels, skips the nonzero-size check and does not call OpenCloseFunction.
            try
            {
                DragCanvas.UpdateLayout();
                delayDealServer.DelayDeal(20);
                delayDealServer.M_Action_Progress = (isOK) =>
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (isOK)
                        {
                            double length = 0;
                            switch (Constant.moveDirection)
                            {
                                case MoveDirection.leftToRight:
                                    GrdDragRight.Visibility = Visibility.Visible;
                                    length = 350;
                                    if (Constant.IsRecord)
                                    {
                                        length = 420;
                                    }
                                    LeftToRightShow(GrdDragRight, length, 200);
                                    break;
                                case MoveDirection.rightToLeft:
                                    Point RightLeft = new Point(Constant.DragThumbLeft + 6, Constant.DragThumbTop);
                                    GrdDragLeft.Visibility = Visibility.Visible;
                                    length = 350;
                                    if (Constant.IsRecord)
                                    {
                                        length = 420;
                                    }
                                    RightToLeftShow(GrdDragLeft, length, RightLeft, 200);
                                    break;
                                case MoveDirection.bottonToTop:
                                    Point BottonTop = new Point(Constant.DragThumbLeft, Constant.DragThumbTop + 2);
                                    GrdDragTop.Visibility = Visibility.Visible;
                                    length = 302;
                                    if (Constant.IsRecord)
                                    {
                                        length = 358;
                                    }
                                    BottomToTopShow(GrdDragTop, length, BottonTop, 200);
                                    break;
                                case MoveDirection.topToBotton:
                                    GrdDragButton.Visibility = Visibility.Visible;
                                    length = 302;
                                    if (Constant.IsRecord)
                                    {
                                        length = 358;
                                    }
                                    TopToBottomShow(GrdDragButton, length, 200);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }));
                };
            }
            catch
            {
            }
        }
        #endregion
    }
}
