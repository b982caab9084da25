/*
 * Handles the main window's runtime events. On a hardware connection change it updates the tray
 * icon text and balloon and, when connected, opens the toolbar panel in a direction chosen from
 * the thumb's position. It also covers the shutdown sequence, keyboard and wheel commands sent on
 * as presentation page actions, and saving state to an ini file. The remaining handlers cover
 * pointer enter/leave flags, closing popups, cursor mode, and syncing the highlighted pen colour
 * and width buttons. Most state is shared through static fields on Constant that other parts of
 * the window read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Windows.Resources;
using System.IO;

using System.Threading;
using System.Windows.Ink;
using SolreVia.CustomControls;
using System.Diagnostics;
using System.Collections;
using SolreVia.UserControls;
using SolreVia.Common;
using SolreVia.Enum;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using SolreVia.Server;
namespace SolreVia
{
    public partial class DragWindow : Window
    {

        /// <summary>
        /// 设置界面状态
        /// </summary>
        /// <param name="checkIsLink"></param>
        public void SetInterfaceByGraphicstabletCheck(bool checkIsLink)
        {
            try
            {
                // The connection flag is stored first, so it holds even if a later step throws
                // inside this try.
                hardwareIsLink = checkIsLink;//记录当前是否连接
                if (checkIsLink)//硬件连接
                {
                    if (Constant.notifyIcon != null)
                    {
                        // Both branches load the same icon resource. Only the tooltip text and the
                        // balloon content differ between connected and disconnected.
                        StreamResourceInfo streamInfo = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Ico48px.ico"));
                        if (streamInfo != null)
                        {
                            Constant.notifyIcon.Icon = new System.Drawing.Icon(streamInfo.Stream);
                        }
                        Constant.notifyIcon.ToolTipText = "微讲师硬件已连接";
                        // The balloon is skipped while the presentation is full screen, so nothing
                        // pops up over it.
                        if (!Constant.pptIsFullScreen)
                        {
                            UserBalloon balloon = new UserBalloon();
                            balloon.SetBalloonConnect(true, "微讲师硬件已连接",
                                "按数位板\"左上键\"进行书写/鼠标状态切换");
                        }
                    }

                    // The panel opens vertically when the thumb is within 44 pixels of the left or
                    // right side of DragCanvas. Example: canvas width 1920, thumb width 50 and
                    // left 1850 leave a gap of 1920 − 50 − 1850 = 20, which is under 44, so a
                    // vertical direction is used.
                    if (Constant.DragThumbLeft < 44 || ((this.DragCanvas.ActualWidth - this.DragThumb.ActualWidth - Constant.DragThumbLeft) < 44))
                    {

                        // A thumb in the upper half opens downward and one in the lower half opens
                        // upward. Example: top 300 on a 1080-high canvas is below 540, so
                        // topToBotton places GrdDragButton 62 pixels below the thumb.
                        if (Constant.DragThumbTop < this.DragCanvas.ActualHeight / 2)
                        {
                            Constant.moveDirection = SolreVia.Enum.MoveDirection.topToBotton;

                            Canvas.SetLeft(GrdDragButton, Constant.DragThumbLeft);
                            Canvas.SetTop(GrdDragButton, Constant.DragThumbTop + 62);
                        }
                        else
                        {
                            Constant.moveDirection = SolreVia.Enum.MoveDirection.bottonToTop;
                            Canvas.SetLeft(GrdDragTop, Constant.DragThumbLeft);
                            Canvas.SetTop(GrdDragTop, Constant.DragThumbTop + 2);
                        }
                    }
                    else
                    {
                        // Away from the sides, the panel opens toward the wider half. Example:
                        // left 600 on a 1920-wide canvas is under 960, so leftToRight places
                        // GrdDragRight 60 pixels right of the thumb.
                        if (Constant.DragThumbLeft < this.DragCanvas.ActualWidth / 2)
                        {
                            Constant.moveDirection = SolreVia.Enum.MoveDirection.leftToRight;
                            Canvas.SetLeft(GrdDragRight, Constant.DragThumbLeft + 60);
                            Canvas.SetTop(GrdDragRight, Constant.DragThumbTop);
                        }
                        else
                        {
                            Constant.moveDirection = SolreVia.Enum.MoveDirection.rightToLeft;
                            Canvas.SetLeft(GrdDragLeft, Constant.DragThumbLeft + 6);
                            Canvas.SetTop(GrdDragLeft, Constant.DragThumbTop);
                        }
                    }


                    // Only the panel for the chosen direction is shown, and only when its actual
                    // size is still zero, so a panel that is already laid out is not animated
                    // again. Horizontal shows receive 490 and vertical shows 414.
                    switch (Constant.moveDirection)
                    {
                        case SolreVia.Enum.MoveDirection.leftToRight:
                            {
                                if (this.GrdDragRight.ActualWidth == 0)
                                {
                                    this.GrdDragRight.Visibility = Visibility.Visible;
                                    this.LeftToRightShow(this.GrdDragRight, 490, 200);//大长块
                                }
                                break;
                            }
                        case SolreVia.Enum.MoveDirection.rightToLeft:
                            {
                                // The leftward and upward shows also receive the same point at
                                // which the panel was positioned above.
                                Point point = new Point(Constant.DragThumbLeft + 6, Constant.DragThumbTop);
                                if (this.GrdDragLeft.ActualWidth == 0)
                                {
                                    this.GrdDragLeft.Visibility = Visibility.Visible;
                                    this.RightToLeftShow(this.GrdDragLeft, 490, point, 200);

                                }
                                break;
                            }
                        case SolreVia.Enum.MoveDirection.bottonToTop:
                            {
                                Point point = new Point(Constant.DragThumbLeft, Constant.DragThumbTop + 2);
                                if (this.GrdDragTop.ActualHeight == 0)
                                {
                                    this.GrdDragTop.Visibility = Visibility.Visible;
                                    this.BottomToTopShow(this.GrdDragTop, 414, point, 200);

                                }
                                break;
                            }

                        case SolreVia.Enum.MoveDirection.topToBotton:
                            {
                                if (this.GrdDragButton.ActualHeight == 0)
                                {
                                    this.GrdDragButton.Visibility = Visibility.Visible;
                                    this.TopToBottomShow(this.GrdDragButton, 414, 200);//大长块
                                }
                                break;
                            }
                    }
                }
                else
                {
                    if (Constant.notifyIcon != null)
                    {
                        StreamResourceInfo streamInfo = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Ico48px.ico"));
                        if (streamInfo != null)
                        {
                            Constant.notifyIcon.Icon = new System.Drawing.Icon(streamInfo.Stream);
                        }
                        // In the disconnected branch the toolbar panels are not touched; only the
                        // tray icon, tooltip and balloon change.
                        string tipMsg = "未检测到微讲师硬件";
                        Constant.notifyIcon.ToolTipText = tipMsg;
                        if (!Constant.pptIsFullScreen)
                        {
                            UserBalloon balloon = new UserBalloon();
                            balloon.SetBalloonConnect(false, tipMsg,
                            "微讲师板书暂时无法使用");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        #region 绑定事件
        /// <summary>
        /// 窗口关闭
        /// </summary>
        private void CloseWindow()
        {
            // The window is hidden at once, and the disk tasks and cloud-disk window are closed
            // synchronously. The rest of the teardown runs later in the callback set on
            // delayDealServer after DelayDeal(100).
            this.Visibility = Visibility.Hidden;
            if (Constant.myDiskServer != null)
            {
                Constant.myDiskServer.StopAllDoingTaskItemAndClose();
            }
            if (Constant.winMyCloudDisk != null)
            {
                Constant.winMyCloudDisk.Close();
                Constant.winMyCloudDisk = null;
            }
            delayDealServer.DelayDeal(100);
            delayDealServer.M_Action_Progress = ((bool currentValue) => {

                // The callback runs the teardown through a blocking Invoke on the window's
                // dispatcher because the steps below touch controls and other UI-owned objects.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        // The stored login entries in Constant.iniFile are blanked, so the next
                        // start does not find the previous user.
                        OperateIniFile.WriteIniData("UserLogin", "Uid", "", Constant.iniFile);
                        OperateIniFile.WriteIniData("UserLogin", "HeadImagePath", "", Constant.iniFile);
                        OperateIniFile.WriteIniData("UserLogin", "UserOccupationType", "", Constant.iniFile);
                        OperateIniFile.WriteIniData("UserLogin", "UserName", "", Constant.iniFile);
                        // The close message is sent before any local service is stopped.
                        SolreVia.Server.SendMsgToPPTControlServer sendClose = new SendMsgToPPTControlServer();
                        sendClose.SendMsgToCefBrower("close");

                        LogHelper.Info("提交日志");
                        // The usage log is built and posted while Constant still holds the user,
                        // hardware and timing data it reads.
                        UploadUserLog();
                        Constant.UsbDeviceNotifier.Enabled = false;
                        ApplicationHelper.closeApp("JaltaRen");
                        if (Constant.notifyIcon != null)
                        {
                            Constant.notifyIcon.Dispose();
                        }
                        // These three services are stopped and their Constant fields set to null.
                        // The threads, weCatServer and timer further down are stopped or aborted
                        // without clearing their fields.
                        if (Constant.msc != null)
                        {
                            Constant.msc.Stop();
                            Constant.msc = null;
                        }
                        if (Constant.timerServer != null)
                        {
                            Constant.timerServer.Stop();
                            Constant.timerServer = null;
                        }
                        if (Constant.checkLoginServer != null)
                        {
                            Constant.checkLoginServer.Stop();
                            Constant.checkLoginServer = null;
                        }
                        if (Constant.getUserSourcesServer != null)
                        {
                            Constant.getUserSourcesServer.Stop();
                            Constant.getUserSourcesServer = null;
                        }
                        if (Constant.TabletCheckThread != null)
                        {
                            Constant.TabletCheckThread.Abort();
                        }
                        if (Constant.GetHardNumber != null)
                        {
                            Constant.GetHardNumber.Abort();
                        }



                        if (Constant.weCatServer != null)
                        {
                            Constant.weCatServer.Stop();
                        }
                        this.DesigenPanelControl.StopWaitingPic();
                        if (Constant.timer != null)
                        {
                            Constant.timer.Stop();
                        }

                        // Hot keys are removed and EnableDX3D is called with true before the
                        // process ends.
                        RemoveHotKey();
                        CloseMicroLecturer();
                        SolreVia.Common.RegistryHelpers.EnableDX3D(true);
                        // The sign-out is reported to the server only when Constant.userList has
                        // an entry, and only for its first user. The parsed reply is not kept.
                        if (Constant.userList.Count > 0)
                        {
                            string url = Constant.RedirectUrl + "/micro/user/update/address?userId=" + Constant.userList[0].UserId + "&fromType=11";
                            ServiceHelper.GetjsonModel<LoginoutResultJson>(ServiceHelper.GetJson(url));
                        }
                        if (Constant.NetCheckThread != null)
                        {
                            Constant.NetCheckThread.Abort();
                        }
                        if (Constant.UploadLogThread != null)
                        {
                            Constant.UploadLogThread.Abort();
                        }
                        // The tablet callback is unregistered only when Constant.isTouchError is
                        // false.
                        if (!Constant.isTouchError)
                        {
                            GraphicsTabletCheckServer.oem07_unregisterCallback();
                        }
                        // Kill ends the process on both the normal path and in the catch below, so
                        // any new shutdown step must be placed above this line. After an exception
                        // the remaining steps are skipped, and only the message is logged.
                        Process.GetCurrentProcess().Kill();
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Info("关闭出现异常：" + ex.Message);
                        Process.GetCurrentProcess().Kill();
                    }
                }));
            });
        }
        /// <summary>
        /// Fills the shared Constant.userLogJson with the signed-in user, machine details and
        /// session times, serializes it to JSON and posts it as a query value. Any exception is
        /// caught here, so the shutdown sequence continues.
        /// </summary>
        private void UploadUserLog()
        {
            try
            {
                Hashtable table = new Hashtable();


                // The user id is reset to empty first, so a session without a login sends an empty
                // id instead of a value left from before.
                Constant.userLogJson.userId = "";
                if (Constant.Login_UserList.Count > 0)
                {
                    Constant.userLogJson.userId = Constant.Login_UserList[0].UserId;
                }
                Constant.userLogJson.macAddress = Constant.MacAdress;
                Constant.userLogJson.ipAddress = ApplicationHelper.GetIPAddress();
                Constant.userLogJson.hardwareNumber = Constant.hardwareNum;
                Constant.userLogJson.systemLog = ApplicationHelper.GetOSVersionStr();
                Constant.userLogJson.signOutType = "1";
                // Close and start times both use the yyyy-MM-dd HH:mm:ss:ffff pattern. The
                // duration comes from ExecDateDiff between GetBeijingTime and
                // Constant.appStarttime.
                Constant.userLogJson.closeTime = ApplicationHelper.GetBeijingTime().ToString("yyyy-MM-dd HH:mm:ss:ffff");
                Constant.userLogJson.useLongTime = ApplicationHelper.ExecDateDiff(ApplicationHelper.GetBeijingTime(), Constant.appStarttime);
                Constant.userLogJson.startTime = Constant.appStarttime.ToString("yyyy-MM-dd HH:mm:ss:ffff");
                // Serialization runs after every field is set, so the JSON reflects the values
                // assigned just above.
                string json = SerializeHelper.JsonSerialize<SolreVia.Common.UserLogJson>(Constant.userLogJson);
                table["json"] = json;

                string baseAddress = Constant.RedirectUrl;
                string url = "comms/software/record/save";
                string Url = baseAddress + "/" + url + "?json=" + json;
                ServiceHelper.GetjsonModel<SolreVia.Common.UserLogPostResult>(ServiceHelper.PostJson(Url));

            }
            catch
            {

            }
        }



        /// <summary>
        /// Runs the action synchronously on the application dispatcher, where Invoke from the UI
        /// thread itself runs directly. If no dispatcher is available, the action runs on the
        /// calling thread.
        /// </summary>
        private void ExecuteOnUIThread(System.Action action)
        {
            System.Windows.Threading.Dispatcher dispatcher =
                System.Windows.Application.Current.Dispatcher;
            if (dispatcher != null)
            {
                dispatcher.Invoke(action);
            }
            else
            {
                action();
            }
        }
        private void SetWindowsLayer(bool isTop)
        {
            this.Topmost = isTop;
        }

        /// <summary>
        /// 按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {

                // Page Down, Right, Down, Space and Enter send a next-page command. Page Up, Left
                // and Up, handled below, send a previous-page command.
                if (e.Key == Key.Next || e.Key == Key.Right || e.Key == Key.Down || e.Key == Key.Space || e.Key == Key.Return)
                {
                    LogHelper.Info("按了下一页");
                    setMessengeToControlPPT(SolreVia.Enum.PPTControlAction.down);
                }
                else if (e.Key == Key.Prior || e.Key == Key.Left || e.Key == Key.Up)
                {
                    LogHelper.Info("按了上一页");
                    setMessengeToControlPPT(SolreVia.Enum.PPTControlAction.up);
                }
                else if (e.Key == Key.Delete || e.Key == Key.Back)
                {
                    // Delete and Backspace act only while the design panel is open. Each selected
                    // list is copied with ToList before removal because removing children can
                    // change the selection collections being read.
                    if (Constant.IsDesignPanelOpen)
                    {
                        List<DesignerItem> removeItems = DesigenPanelControl.ink.SelectedItems.ToList<DesignerItem>();
                        foreach (DesignerItem itemElement in removeItems)
                        {
                            DesigenPanelControl.ink.Children.Remove(itemElement);
                        }

                        List<VideoItem> removeVideoItems = DesigenPanelControl.ink.SelectedVideoItems.ToList<VideoItem>();
                        foreach (VideoItem itemElement in removeVideoItems)
                        {
                            DesigenPanelControl.ink.Children.Remove(itemElement);
                        }

                        List<TextItem> removeTextItems = DesigenPanelControl.ink.SelectedTextItems.ToList<TextItem>();
                        foreach (TextItem itemElement in removeTextItems)
                        {
                            // A text item that is being edited is kept, so Backspace or Delete
                            // while typing edits the text instead of deleting the item.
                            if (!itemElement.IsEdit)
                            {
                                DesigenPanelControl.ink.Children.Remove(itemElement);
                            }
                        }
                    }
                }
                else if (e.Key == Key.Escape)
                {
                    // Escape hides the login control and sends the stop action.
                    ucLogin.Visibility = Visibility.Hidden;
                    setMessengeToControlPPT(SolreVia.Enum.PPTControlAction.stop);
                }
                else if (e.KeyStates == Keyboard.GetKeyStates(Key.F4) && (Keyboard.Modifiers == ModifierKeys.Alt))
                {
                    e.Handled = true;
                }
            }
            catch (Exception)
            {
            }

        }




        #endregion
        /// <summary>
        /// 鼠标滚轮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DragWindow_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only every third wheel event sends a page command, and the counter restarts after
            // it. Example: events one and two do nothing, and the third sends up for a positive
            // Delta or down otherwise.
            mouseWheelTime++;
            if (mouseWheelTime > 2)
            {
                if (e.Delta > 0)
                {
                    setMessengeToControlPPT(SolreVia.Enum.PPTControlAction.up);
                }
                else
                {
                    setMessengeToControlPPT(SolreVia.Enum.PPTControlAction.down);
                }
                mouseWheelTime = 0;
            }
        }
        /// <summary>
        /// 保存客户端状态
        /// </summary>
        private void SaveAppStatus()
        {
            // Writes the current drawing, thumb and design-panel state to SolreVia.ini under the
            // roaming application-data folder. Any exception is caught, so a failed write leaves
            // earlier values in the file.
            try
            {
                string appDataDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData);
                string iniPath = string.Format("{0}\\ElleTia\\MicroLecturer\\SolreVia\\{1}", appDataDir, "SolreVia.ini");
                // Enum values are written as their integer value and the other values through
                // ToString, so the file holds numbers, booleans and strings.
                OperateIniFile.WriteIniData("AppStatus", "curStatus", Convert.ToInt32(Constant.curStatus).ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "pencilColorType", Convert.ToInt32(Constant.pencilColorType).ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "pencilColor", Constant.pencilColor.ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "pencilLineType", Convert.ToInt32(Constant.pencilLineType).ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "pencilLine", Constant.pencilLine.ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "currentLoadIsfFile", Constant.currentLoadIsfFile.ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "DragThumbLeft", Constant.DragThumbLeft.ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "DragThumbTop", Constant.DragThumbTop.ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "IsDesignPanelOpen", Constant.IsDesignPanelOpen.ToString(), iniPath);
                // designInkPath is written through ToString, which would throw if the path were
                // null. The catch would then skip the four page and grid entries that follow.
                OperateIniFile.WriteIniData("AppStatus", "designInkPath", Constant.designInkPath.ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelPageNum", Constant.DesigenPanelPageNum.ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelTotlePage", Constant.DesigenPanelTotlePage.ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelGridWith", Constant.DesigenPanelGridWith.ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelGridHeight", Constant.DesigenPanelGridHeight.ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelGridLeft", Constant.DesigenPanelGridLeft.ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelGridTop", Constant.DesigenPanelGridTop.ToString(), iniPath);
                OperateIniFile.WriteIniData("AppStatus", "designPanelCurStatus", Convert.ToInt32(Constant.designPanelCurStatus).ToString(), iniPath);
            }
            catch { }
        }


        /// <summary>
        /// 左侧菜单事件处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pen_StylusEnter(object sender, System.Windows.Input.StylusEventArgs e)
        {
            // The enter handlers increment Constant.inkStatusClickCount with Interlocked and set
            // Constant.isStylusEnter on a new thread. The leave handlers clear the flag directly
            // on the UI thread.
            new Thread(new ThreadStart(() =>
            {
                Interlocked.Increment(ref Constant.inkStatusClickCount);
                Constant.isStylusEnter = true;

            })).Start();
        }

        private void pen_StylusLeave(object sender, System.Windows.Input.StylusEventArgs e)
        {
            Constant.isStylusEnter = false;
        }
        private void pen_MouseEnter(object sender, MouseEventArgs e)
        {
            new Thread(new ThreadStart(() =>
            {
                Interlocked.Increment(ref Constant.inkStatusClickCount);
                Constant.isStylusEnter = true;

            })).Start();
        }
        private void pen_MouseLeave(object sender, MouseEventArgs e)
        {

            Constant.isStylusEnter = false;
        }

        /// <summary>
        /// Leaving the thumb calls OpenCloseFunction and OpenCloseFunctionToolBar with true, and
        /// entering it (below) calls both with false.
        /// </summary>
        private void Thump_MouseLeave(object sender, MouseEventArgs e)
        {

            Constant.isStylusEnter = false;
            OpenCloseFunction(true);
            OpenCloseFunctionToolBar(true);
        }


        private void Thump_MouseEnter(object sender, MouseEventArgs e)
        {

            new Thread(new ThreadStart(() =>
            {
                Interlocked.Increment(ref Constant.inkStatusClickCount);
                Constant.isStylusEnter = true;

            })).Start();

            OpenCloseFunction(false);
            OpenCloseFunctionToolBar(false);
        }


        /// <summary>
        /// A mouse release on the pen only increments the counter, on a separate thread.
        /// </summary>
        private void pen_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            new Thread(new ThreadStart(() =>
            {
                Interlocked.Increment(ref Constant.inkStatusClickCount);
            })).Start();
        }

        /// <summary>
        /// 界面点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ink_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any left press on the ink canvas closes the pen style, course, system settings and
            // clear popups before the press goes on.
            CloseCustomPanel();
            CloseCoursePanel();
            CloseSysSetPanel();
            CloseBtnClear();
        }
        private void CloseCustomPanel()
        {
            //笔触面板
            PopPenStyle.Visibility = Visibility.Hidden;
            PopPenStyle2.Visibility = Visibility.Hidden;
        }

        private void CloseCoursePanel()
        {
            //课程录制回播
            PopLuKeTool.Visibility = Visibility.Hidden;
        }

        private void CloseSysSetPanel()
        {
            //系统设置
            Pop.Visibility = Visibility.Hidden;
        }

        private void CloseBtnClear()
        {
            //清除面板
            PopClear.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 系统菜单状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MouseButton_Click(object sender, RoutedEventArgs e)
        {
            CloseCustomPanel();
            CloseCoursePanel();
            CloseSysSetPanel();
            CloseBtnClear();
            // Button clicks close the same popups as a canvas press and then switch to cursor
            // mode.
            SetCursorStatus();
        }

        /// <summary>
        /// Switches to cursor mode. It records the mode in Constant.curStatus, syncs the button
        /// highlights, then either delegates to the design panel or makes the window's ink canvas
        /// stop taking input. Any exception is caught.
        /// </summary>
        private void SetCursorStatus()
        {
            try
            {
                Constant.curStatus = CursorStatus.Cursor;

                // Each mode button exists in four copies. All mouse copies are highlighted and all
                // eraser and pencil copies cleared, so every copy shows the same mode.
                this.MouseButton.IsSelect = true;
                this.MouseButton2.IsSelect = true;
                this.MouseButton3.IsSelect = true;
                this.MouseButton4.IsSelect = true;
                this.EraserButton.IsSelect = false;
                this.EraserButton2.IsSelect = false;
                this.EraserButton3.IsSelect = false;
                this.EraserButton4.IsSelect = false;
                this.PencilButton.IsSelect = false;
                this.PencilButton2.IsSelect = false;
                this.PencilButton3.IsSelect = false;
                this.PencilButton4.IsSelect = false;

                // With the design panel open, cursor mode is handled by
                // DesigenPanelControl.SetCursor, and the window's own ink canvas is left as it is.
                if (Constant.IsDesignPanelOpen)
                {
                    DesigenPanelControl.SetCursor();
                }
                else
                {
                    // A null background makes the empty parts of the canvas ignore hit testing,
                    // and EditingMode None stops ink input. Clicks on empty areas therefore reach
                    // what lies beneath.
                    this.ink.Background = null;
                    this.ink.EditingMode = InkCanvasEditingMode.None;

                    // Custom cursors are turned off before the arrow cursor is assigned, so the
                    // canvas shows the arrow.
                    this.ink.UseCustomCursor = false;
                    this.ink.UpdateLayout();
                    this.ink.Cursor = System.Windows.Input.Cursors.Arrow;

                }
            }
            catch { }
        }
        /// <summary>
        /// Mirrors Constant.pencilColorType and Constant.pencilLineType onto two sets of buttons,
        /// the plain names and the _1 names. In each set the matching button is highlighted and the
        /// other four cleared. A value with no case leaves both sets unchanged.
        /// </summary>
        private void SetPencilColorAndLineSelect()
        {
            switch (Constant.pencilColorType)
            {
                case PencilColorType.Black:
                    this.pencolorBlack.IsSelect = true;
                    this.pencolorWhite.IsSelect = false;
                    this.pencolorRed.IsSelect = false;
                    this.pencolorGreen.IsSelect = false;
                    this.pencolorBlue.IsSelect = false;

                    this.pencolorBlack_1.IsSelect = true;
                    this.pencolorWhite_1.IsSelect = false;
                    this.pencolorRed_1.IsSelect = false;
                    this.pencolorGreen_1.IsSelect = false;
                    this.pencolorBlue_1.IsSelect = false;
                    break;
                case PencilColorType.Blue:
                    this.pencolorBlack.IsSelect = false;
                    this.pencolorWhite.IsSelect = false;
                    this.pencolorRed.IsSelect = false;
                    this.pencolorGreen.IsSelect = false;
                    this.pencolorBlue.IsSelect = true;

                    this.pencolorBlack_1.IsSelect = false;
                    this.pencolorWhite_1.IsSelect = false;
                    this.pencolorRed_1.IsSelect = false;
                    this.pencolorGreen_1.IsSelect = false;
                    this.pencolorBlue_1.IsSelect = true;
                    break;
                case PencilColorType.Green:
                    this.pencolorBlack.IsSelect = false;
                    this.pencolorWhite.IsSelect = false;
                    this.pencolorRed.IsSelect = false;
                    this.pencolorGreen.IsSelect = true;
                    this.pencolorBlue.IsSelect = false;

                    this.pencolorBlack_1.IsSelect = false;
                    this.pencolorWhite_1.IsSelect = false;
                    this.pencolorRed_1.IsSelect = false;
                    this.pencolorGreen_1.IsSelect = true;
                    this.pencolorBlue_1.IsSelect = false;
                    break;
                case PencilColorType.Red:
                    this.pencolorBlack.IsSelect = false;
                    this.pencolorWhite.IsSelect = false;
                    this.pencolorRed.IsSelect = true;
                    this.pencolorGreen.IsSelect = false;
                    this.pencolorBlue.IsSelect = false;

                    this.pencolorBlack_1.IsSelect = false;
                    this.pencolorWhite_1.IsSelect = false;
                    this.pencolorRed_1.IsSelect = true;
                    this.pencolorGreen_1.IsSelect = false;
                    this.pencolorBlue_1.IsSelect = false;
                    break;
                case PencilColorType.White:
                    this.pencolorBlack.IsSelect = false;
                    this.pencolorWhite.IsSelect = true;
                    this.pencolorRed.IsSelect = false;
                    this.pencolorGreen.IsSelect = false;
                    this.pencolorBlue.IsSelect = false;

                    this.pencolorBlack_1.IsSelect = false;
                    this.pencolorWhite_1.IsSelect = true;
                    this.pencolorRed_1.IsSelect = false;
                    this.pencolorGreen_1.IsSelect = false;
                    this.pencolorBlue_1.IsSelect = false;
                    break;
            }
            // Width uses the same pattern. Example: PencilLineType.Medium highlights penline3 and
            // penline3_1 and clears the other eight buttons.
            switch (Constant.pencilLineType)
            {
                case PencilLineType.Thin:
                    this.penline1.IsSelect = true;
                    this.penline2.IsSelect = false;
                    this.penline3.IsSelect = false;
                    this.penline4.IsSelect = false;
                    this.penline5.IsSelect = false;

                    this.penline1_1.IsSelect = true;
                    this.penline2_1.IsSelect = false;
                    this.penline3_1.IsSelect = false;
                    this.penline4_1.IsSelect = false;
                    this.penline5_1.IsSelect = false;
                    break;
                case PencilLineType.Thin2:
                    this.penline1.IsSelect = false;
                    this.penline2.IsSelect = true;
                    this.penline3.IsSelect = false;
                    this.penline4.IsSelect = false;
                    this.penline5.IsSelect = false;

                    this.penline1_1.IsSelect = false;
                    this.penline2_1.IsSelect = true;
                    this.penline3_1.IsSelect = false;
                    this.penline4_1.IsSelect = false;
                    this.penline5_1.IsSelect = false;
                    break;
                case PencilLineType.Medium:
                    this.penline1.IsSelect = false;
                    this.penline2.IsSelect = false;
                    this.penline3.IsSelect = true;
                    this.penline4.IsSelect = false;
                    this.penline5.IsSelect = false;

                    this.penline1_1.IsSelect = false;
                    this.penline2_1.IsSelect = false;
                    this.penline3_1.IsSelect = true;
                    this.penline4_1.IsSelect = false;
                    this.penline5_1.IsSelect = false;
                    break;
                case PencilLineType.Thick:
                    this.penline1.IsSelect = false;
                    this.penline2.IsSelect = false;
                    this.penline3.IsSelect = false;
                    this.penline4.IsSelect = true;
                    this.penline5.IsSelect = false;

                    this.penline1_1.IsSelect = false;
                    this.penline2_1.IsSelect = false;
                    this.penline3_1.IsSelect = false;
                    this.penline4_1.IsSelect = true;
                    this.penline5_1.IsSelect = false;
                    break;
                case PencilLineType.Thick2:
                    this.penline1.IsSelect = false;
                    this.penline2.IsSelect = false;
                    this.penline3.IsSelect = false;
                    this.penline4.IsSelect = false;
                    this.penline5.IsSelect = true;

                    this.penline1_1.IsSelect = false;
                    this.penline2_1.IsSelect = false;
                    this.penline3_1.IsSelect = false;
                    this.penline4_1.IsSelect = false;
                    this.penline5_1.IsSelect = true;
                    break;
            }
        }
    }
}
