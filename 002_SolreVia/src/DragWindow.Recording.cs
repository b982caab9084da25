/*
 * Runs the floating toolbar's recording, editing, whiteboard, camera, settings and login buttons.
 * Each recording or editing handler refuses to act while Constant.IsRecord is set, and shows a
 * notice that a DelayDealServer hides after 2800 ms. Otherwise it closes the course and design
 * panels. It then either signals a running MicroLecturer process through mControlServer with a
 * numeric code, or starts the executable with a command word through SetupMicroLecturer.
 * StopRecord registers its callback before asking mControlServer to stop, so the record buttons
 * reset only on a reported success. Login shows ucLogin, loads Constant.LoginUrl in a WinForms
 * WebBrowser after a delay, and webBrowser_Navigated turns the loaded page into a QR image, an
 * error view or a login call.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using SolreVia.Common;
using SolreVia.Server;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using System.Drawing;
using System.Timers;
using SolreVia.UserControls;
using SolreVia.CustomControls;

namespace SolreVia
{
    /// <summary>
    /// DragWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DragWindow : Window
    {
        /// <summary>
        /// Starts a screen recording, or stops the current one when this button is already
        /// selected. Constant.IsRecord blocks the click first, so no second recording mode can
        /// start while one runs.
        /// </summary>
        private void ScreenRecordButton_Click(object sender, RoutedEventArgs e)
        {
            if (Constant.IsRecord)
            {
                // The notice tells the user to stop the running recording before using this
                // function. TsClose shows it and is hidden again by the delay callback below.
                TsContent.Content = "您正在录制中，须先停止录制后再使用此功能";
                TsClose.Visibility = Visibility.Visible;
                // The delay server counts 2800 ms and then calls M_Action_Progress.
                // Dispatcher.Invoke runs the hide on the window's UI thread, where TsClose can be
                // changed.
                var delayDeal = new DelayDealServer();
                delayDeal.DelayDeal(2800);
                delayDeal.M_Action_Progress = (currentValue =>
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        TsClose.Visibility = Visibility.Hidden;
                    }));
                });
                return;
            }
            // The PanelButton that raised the event carries the selection state. A selected button
            // works as a toggle, so a second click ends the recording instead of starting one.
            var btn = e.Source as PanelButton;
            if (btn.IsSelect)
            {
                StopRecord();
                return;
            }
            else
            {
                // recordType is stored before any launch, so the chosen mode is already recorded
                // when MicroLecturer is signalled or started.
                recordType = Enum.RecordType.ScreenRecord;
                CloseCoursePanel();
                // The whiteboard overlay is closed first so it does not cover the recording.
                // SetCursorStatus runs while the overlay is being hidden, before the open flag is
                // cleared.
                if (Constant.IsDesignPanelOpen)
                {
                    DesigenPanelControl.Visibility = Visibility.Hidden;
                    SetCursorStatus();
                    Constant.IsDesignPanelOpen = false;
                }
                // If a MicroLecturer process already exists, the running instance is reused and
                // sent code 1118. Otherwise the executable is started with the word RECORDSCR.
                if (ApplicationHelper.FindProc("MicroLecturer"))
                {
                    mControlServer.ShowMicroLecturer(1118);
                }
                else
                {
                    SetupMicroLecturer("RECORDSCR");
                }
            }
        }

        /// <summary>
        /// Same flow as the screen button, but it stores CameraRecord and uses code 1119 or the
        /// word RECORDCAM.
        /// </summary>
        private void CameraRecordButton_Click(object sender, RoutedEventArgs e)
        {
            if (Constant.IsRecord)
            {
                TsContent.Content = "您正在录制中，须先停止录制后再使用此功能";
                TsClose.Visibility = Visibility.Visible;
                var delayDeal = new DelayDealServer();
                delayDeal.DelayDeal(2800);
                delayDeal.M_Action_Progress = (currentValue =>
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        TsClose.Visibility = Visibility.Hidden;
                    }));
                });
                return;
            }
            // As with the screen button, a selected camera button means this click stops the
            // recording.
            var btn = e.Source as PanelButton;
            if (btn.IsSelect)
            {
                StopRecord();
                return;
            }
            else
            {
                recordType = Enum.RecordType.CameraRecord;
                CloseCoursePanel();
                if (Constant.IsDesignPanelOpen)
                {
                    DesigenPanelControl.Visibility = Visibility.Hidden;
                    SetCursorStatus();
                    Constant.IsDesignPanelOpen = false;
                }
                // Reuses a running MicroLecturer with code 1119; otherwise launches it with
                // RECORDCAM.
                if (ApplicationHelper.FindProc("MicroLecturer"))
                {
                    mControlServer.ShowMicroLecturer(1119);
                }
                else
                {
                    SetupMicroLecturer("RECORDCAM");
                }
            }
        }

        /// <summary>
        /// Same flow as the other recording buttons, for the mixed mode: it stores MixRecord and
        /// uses code 1117 or the word RECORD.
        /// </summary>
        private void MixRecordButton_Click(object sender, RoutedEventArgs e)
        {
            if (Constant.IsRecord)
            {
                TsContent.Content = "您正在录制中，须先停止录制后再使用此功能";
                TsClose.Visibility = Visibility.Visible;
                var delayDeal = new DelayDealServer();
                delayDeal.DelayDeal(2800);
                delayDeal.M_Action_Progress = (currentValue =>
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        TsClose.Visibility = Visibility.Hidden;
                    }));
                });
                return;
            }
            var btn = e.Source as PanelButton;
            if (btn.IsSelect)
            {
                StopRecord();
                return;
            }
            else
            {
                recordType = Enum.RecordType.MixRecord;
                CloseCoursePanel();
                if (Constant.IsDesignPanelOpen)
                {
                    DesigenPanelControl.Visibility = Visibility.Hidden;
                    SetCursorStatus();
                    Constant.IsDesignPanelOpen = false;
                }
                // Reuses a running MicroLecturer with code 1117; otherwise launches it with
                // RECORD.
                if (ApplicationHelper.FindProc("MicroLecturer"))
                {
                    mControlServer.ShowMicroLecturer(1117);
                }
                else
                {
                    SetupMicroLecturer("RECORD");
                }
            }
        }
        /// <summary>
        /// Opens video editing. It has no toggle check and sets no recordType, because it starts no
        /// recording. It is still blocked while a recording runs.
        /// </summary>
        private void VideoEditButton_Click(object sender, RoutedEventArgs e)
        {
            if (Constant.IsRecord)
            {
                TsContent.Content = "您正在录制中，须先停止录制后再使用此功能";
                TsClose.Visibility = Visibility.Visible;
                var delayDeal = new DelayDealServer();
                delayDeal.DelayDeal(2800);
                delayDeal.M_Action_Progress = (currentValue =>
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        TsClose.Visibility = Visibility.Hidden;
                    }));
                });
                return;
            }
            CloseCoursePanel();
            if (Constant.IsDesignPanelOpen)
            {
                DesigenPanelControl.Visibility = Visibility.Hidden;
                SetCursorStatus();
                Constant.IsDesignPanelOpen = false;
            }
            // Reuses a running MicroLecturer with code 1120; otherwise launches it with EDIT.
            if (ApplicationHelper.FindProc("MicroLecturer"))
            {
                mControlServer.ShowMicroLecturer(1120);
            }
            else
            {
                SetupMicroLecturer("EDIT");
            }
        }

        /// <summary>
        /// Opens course assembly with the same guard and panel closing as video editing, using code
        /// 1121 or the word ASSEMBLE.
        /// </summary>
        private void CourseEditButton_Click(object sender, RoutedEventArgs e)
        {
            if (Constant.IsRecord)
            {
                TsContent.Content = "您正在录制中，须先停止录制后再使用此功能";
                TsClose.Visibility = Visibility.Visible;
                var delayDeal = new DelayDealServer();
                delayDeal.DelayDeal(2800);
                delayDeal.M_Action_Progress = (currentValue =>
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        TsClose.Visibility = Visibility.Hidden;
                    }));
                });
                return;
            }
            CloseCoursePanel();
            if (Constant.IsDesignPanelOpen)
            {
                DesigenPanelControl.Visibility = Visibility.Hidden;
                SetCursorStatus();
                Constant.IsDesignPanelOpen = false;
            }
            // Reuses a running MicroLecturer with code 1121; otherwise launches it with ASSEMBLE.
            if (ApplicationHelper.FindProc("MicroLecturer"))
            {
                mControlServer.ShowMicroLecturer(1121);
            }
            else
            {
                SetupMicroLecturer("ASSEMBLE");
            }
        }

        /// <summary>
        /// Finds MicroLecturer.exe and starts it through mControlServer with commonStr as the
        /// command word. It tries the working directory first, then
        /// ApplicationHelper.GetCurrentAppPath(), then the AppDomain base directory. This still
        /// finds the executable when the process was started from some other working directory.
        /// </summary>
        private void SetupMicroLecturer(string commonStr)
        {
            var path = Path.Combine(Environment.CurrentDirectory, "MicroLecturer.exe");
            if (System.IO.File.Exists(path))
            {
                mControlServer.SetupMicroLecturer(path, commonStr);
            }
            else
            {
                // The second and third locations are tried in turn. Only the last candidate is
                // tested again below, and if it is missing too the user gets a message.
                path = Path.Combine(ApplicationHelper.GetCurrentAppPath(), "MicroLecturer.exe");
                if (!System.IO.File.Exists(path))
                {
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MicroLecturer.exe");
                }
                if (System.IO.File.Exists(path))
                {
                    mControlServer.SetupMicroLecturer(path, commonStr);
                }
                else
                {
                    // The message says the associated MicroLecturer program was not found and
                    // cannot be started. Nothing is launched in that case.
                    System.Windows.MessageBox.Show("未检测到关联的微讲师程序，无法启动");
                }

            }
        }

        /// <summary>
        /// Finds ResourcesUpload.exe with the same three-step search (working directory, app path,
        /// base directory) and starts it through mControlServer with commonStr.
        /// </summary>
        private void SetupResourcesUpload(string commonStr)
        {
            var path = Path.Combine(Environment.CurrentDirectory, "ResourcesUpload.exe");
            if (System.IO.File.Exists(path))
            {
                mControlServer.SetupResourcesUpload(path, commonStr);
            }
            else
            {
                path = Path.Combine(ApplicationHelper.GetCurrentAppPath(), "ResourcesUpload.exe");
                if (!System.IO.File.Exists(path))
                {
                    path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ResourcesUpload.exe");
                }
                if (System.IO.File.Exists(path))
                {
                    mControlServer.SetupResourcesUpload(path, commonStr);
                }
                else
                {
                    // Shown when none of the three locations holds ResourcesUpload.exe. Nothing is
                    // launched.
                    System.Windows.MessageBox.Show("未检测到关联的课件上传工具，无法启动");
                }

            }
        }

        /// <summary>
        /// Asks mControlServer to stop recording. The result callback is assigned before StopRcord
        /// is called, so even a quick completion reaches the handler.
        /// </summary>
        private void StopRecord()
        {
            mControlServer.M_Action_Progress = (isOK =>
            {
                // The callback may arrive from the server's side, so the button updates are
                // marshalled onto the UI thread.
                Dispatcher.Invoke(new Action(() =>
                {
                    // Buttons reset only when isOK is true. On a failed stop, the selected and
                    // disabled states stay, and a later click can try again.
                    if (isOK)
                    {
                        // Chained assignment: all three record buttons are cleared, and all five
                        // recording and editing buttons are enabled again.
                        ScreenRecordButton.IsSelect = CameraRecordButton.IsSelect = MixRecordButton.IsSelect = false;
                        ScreenRecordButton.IsEnable = CameraRecordButton.IsEnable = MixRecordButton.IsEnable = VideoEditButton.IsEnable = CourseEditButton.IsEnable
                           = true;
                    }
                }));
            });
            mControlServer.StopRcord();
        }

        /// <summary>
        /// Toggles the whiteboard overlay after closing the custom, course and settings panels and
        /// the clear buttons.
        /// </summary>
        private void WhitePanelButton_Click(object sender, RoutedEventArgs e)
        {
            CloseCustomPanel();
            CloseCoursePanel();
            CloseSysSetPanel();
            CloseBtnClear();
            if (Constant.IsDesignPanelOpen)
            {
                // Closing also calls StopMonitor, which the recording handlers do not do when they
                // hide the overlay.
                DesigenPanelControl.Visibility = Visibility.Hidden;
                SetCursorStatus();
                DesigenPanelControl.StopMonitor();
                Constant.IsDesignPanelOpen = false;
            }
            else
            {
                ShowDesignPanel();
            }
        }
        /// <summary>
        /// Shows the whiteboard overlay over the whole window and restores the tool held in
        /// Constant.curStatus.
        /// </summary>
        private void ShowDesignPanel()
        {
            try
            {
                // The ink canvas loses its background and editing mode, so it stops taking strokes
                // while the overlay is on top.
                ink.Background = null;
                ink.EditingMode = InkCanvasEditingMode.None;
                ink.UseCustomCursor = false;
                ink.UpdateLayout();
                // Both the overlay and its inner grid take the window's current size.
                DesigenPanelControl.Width = this.ActualWidth;
                DesigenPanelControl.Height = this.ActualHeight;
                DesigenPanelControl.grd.Width = (this.ActualWidth) * 1;
                DesigenPanelControl.grd.Height = (this.ActualHeight) * 1;
                // The factor of 0 makes left always 0, so the grid is placed at the top-left
                // corner.
                var left = (this.ActualWidth * 0) / 2;
                DesigenPanelControl.SetGridPosition(left, 0);
                DesigenPanelControl.BtnMax.Tag = 0;
                DesigenPanelControl.penCursor = Constant.penCursor;
                DesigenPanelControl.Visibility = Visibility.Visible;
                // Only Pen, Cursor and Eraser are handled. Any other status leaves the overlay's
                // tool as it was.
                switch (Constant.curStatus)
                {
                    case Enum.CursorStatus.Pen:
                        DesigenPanelControl.SetPenStatus(Constant.pencilLine, Constant.pencilColor);
                        break;

                    case Enum.CursorStatus.Cursor:
                        DesigenPanelControl.SetCursor();
                        break;

                    case Enum.CursorStatus.Eraser:
                        DesigenPanelControl.SetEraser();
                        break;
                }
                // The open flag is set only after setup succeeds. If anything above throws, the
                // empty catch leaves IsDesignPanelOpen false even though the overlay may already
                // be visible.
                Constant.IsDesignPanelOpen = true;
                // Monitoring resumes only if the audio OCR dialog was left visible. This pairs
                // with the StopMonitor call made on close.
                if (DesigenPanelControl.DialogAudioOCR.Visibility == Visibility.Visible)
                {
                    DesigenPanelControl.BeginMonitor();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Shows the camera window through MicroLecturer, and starts MicroLecturer first if no
        /// process is running. It hides the whiteboard overlay before acting.
        /// </summary>
        private void CameraButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Constant.IsDesignPanelOpen)
                {
                    DesigenPanelControl.Visibility = Visibility.Hidden;
                    SetCursorStatus();
                    Constant.IsDesignPanelOpen = false;
                }
                // Nothing happens when CameraButton is already selected; in that case this click
                // only hides the overlay.
                if (!CameraButton.IsSelect)
                {
                    if (ApplicationHelper.FindProc("MicroLecturer"))
                    {
                        // After signalling the running process, the UI thread pauses for 200 ms
                        // before returning.
                        mControlServer.ShowCameraForm();
                        System.Threading.Thread.Sleep(200);
                    }
                    else
                    {
                        // Uses the same three-location search as SetupMicroLecturer, but calls
                        // SetupMicroLecturerAndShowCamera, which starts MicroLecturer and asks for
                        // the camera in one step.
                        var path = Path.Combine(Environment.CurrentDirectory, "MicroLecturer.exe");
                        if (System.IO.File.Exists(path))
                        {
                            mControlServer.SetupMicroLecturerAndShowCamera(path);
                        }
                        else
                        {
                            path = Path.Combine(ApplicationHelper.GetCurrentAppPath(), "MicroLecturer.exe");
                            if (!System.IO.File.Exists(path))
                            {
                                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MicroLecturer.exe");
                            }
                            if (System.IO.File.Exists(path))
                            {
                                mControlServer.SetupMicroLecturerAndShowCamera(path);
                            }
                            else
                            {
                                System.Windows.MessageBox.Show("未检测到关联的微讲师程序，无法启动");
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
        /// Toggles the settings popup Pop next to the drag thumb. It picks which side Pop opens on
        /// and which arrow polygon points back at the thumb.
        /// </summary>
        private void sysSetButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CloseCustomPanel();
                CloseCoursePanel();
                CloseBtnClear();
                // Pop is shown only when its Visibility is exactly Hidden. Any other value,
                // including Collapsed, falls into the else branch and sets it to Hidden.
                if (Pop.Visibility == Visibility.Hidden)
                {
                    var curLeft = Canvas.GetLeft(this.DragThumb);
                    var curTop = Canvas.GetTop(this.DragThumb);
                    // A thumb within 44 px of the canvas's left or right edge puts Pop beside it.
                    // Example: canvas 1920 wide, thumb 60 wide at left 1830 gives 1920 - 60 - 1830
                    // = 30, which is under 44, so the right-edge branch is used.
                    if (curLeft < 44 ||
                        DragCanvas.ActualWidth - DragThumb.ActualWidth - curLeft < 44)
                    {
                        // Near the left edge, Pop opens to the right of the thumb with an 8 px
                        // gap, and the left arrow is shown. Example: curLeft 20 and thumb width 60
                        // put Pop at 88.
                        if (curLeft < 44)
                        {
                            switch (Constant.moveDirection)
                            {
                                // When moving bottom to top, Pop's bottom lines up with the
                                // thumb's bottom. When moving top to bottom, the two tops line up.
                                case Enum.MoveDirection.bottonToTop:
                                    PolygonUpSysSet.Visibility = Visibility.Hidden;
                                    PolygonDownSysSet.Visibility = Visibility.Hidden;
                                    PolygonRightSysSet.Visibility = Visibility.Hidden;
                                    PolygonLeftSysSet.Visibility = Visibility.Visible;
                                    Canvas.SetLeft(Pop, curLeft + DragThumb.ActualWidth + 8);
                                    Canvas.SetTop(Pop, curTop - Pop.ActualHeight + DragThumb.ActualHeight);
                                    break;
                                case Enum.MoveDirection.topToBotton:
                                    PolygonUpSysSet.Visibility = Visibility.Hidden;
                                    PolygonDownSysSet.Visibility = Visibility.Hidden;
                                    PolygonRightSysSet.Visibility = Visibility.Hidden;
                                    PolygonLeftSysSet.Visibility = Visibility.Visible;
                                    Canvas.SetLeft(Pop, curLeft + DragThumb.ActualWidth + 8);
                                    Canvas.SetTop(Pop, curTop);
                                    break;
                            }
                        }
                        else
                        {
                            // Near the right edge, Pop opens to the left of the thumb: Pop's left
                            // is curLeft minus Pop's width minus 8, and the right arrow is shown.
                            switch (Constant.moveDirection)
                            {
                                case Enum.MoveDirection.bottonToTop:
                                    PolygonUpSysSet.Visibility = Visibility.Hidden;
                                    PolygonDownSysSet.Visibility = Visibility.Hidden;
                                    PolygonRightSysSet.Visibility = Visibility.Visible;
                                    PolygonLeftSysSet.Visibility = Visibility.Hidden;
                                    Canvas.SetLeft(Pop, curLeft - Pop.ActualWidth - 8);
                                    Canvas.SetTop(Pop, curTop - Pop.ActualHeight + DragThumb.ActualHeight);
                                    break;
                                case Enum.MoveDirection.topToBotton:
                                    PolygonUpSysSet.Visibility = Visibility.Hidden;
                                    PolygonDownSysSet.Visibility = Visibility.Hidden;
                                    PolygonRightSysSet.Visibility = Visibility.Visible;
                                    PolygonLeftSysSet.Visibility = Visibility.Hidden;
                                    Canvas.SetLeft(Pop, curLeft - Pop.ActualWidth - 8);
                                    Canvas.SetTop(Pop, curTop);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Away from both side edges, the vertical position decides. A thumb within
                        // 118 px of the top gets Pop below it, with the down arrow. Otherwise Pop
                        // goes above it, with the up arrow.
                        if (curTop < 118)
                        {
                            switch (Constant.moveDirection)
                            {
                                case Enum.MoveDirection.leftToRight:
                                    PolygonUpSysSet.Visibility = Visibility.Hidden;
                                    PolygonDownSysSet.Visibility = Visibility.Visible;
                                    PolygonRightSysSet.Visibility = Visibility.Hidden;
                                    PolygonLeftSysSet.Visibility = Visibility.Hidden;
                                    Canvas.SetLeft(Pop, curLeft);
                                    Canvas.SetTop(Pop, curTop + DragThumb.ActualHeight + 8);
                                    break;
                                case Enum.MoveDirection.rightToLeft:
                                    PolygonUpSysSet.Visibility = Visibility.Hidden;
                                    PolygonDownSysSet.Visibility = Visibility.Visible;
                                    PolygonRightSysSet.Visibility = Visibility.Hidden;
                                    PolygonLeftSysSet.Visibility = Visibility.Hidden;
                                    // Moving right to left, Pop's right edge lines up with the
                                    // thumb's right edge: curLeft - Pop width + thumb width.
                                    Canvas.SetLeft(Pop, curLeft - Pop.ActualWidth + DragThumb.ActualWidth);
                                    Canvas.SetTop(Pop, curTop + DragThumb.ActualHeight + 8);
                                    break;
                            }
                        }
                        else
                        {
                            // Pop sits 8 px above the thumb: curTop - Pop height - 8. Left
                            // alignment follows moveDirection as in the branch above.
                            switch (Constant.moveDirection)
                            {
                                case Enum.MoveDirection.leftToRight:
                                    PolygonUpSysSet.Visibility = Visibility.Visible;
                                    PolygonDownSysSet.Visibility = Visibility.Hidden;
                                    PolygonRightSysSet.Visibility = Visibility.Hidden;
                                    PolygonLeftSysSet.Visibility = Visibility.Hidden;
                                    Canvas.SetLeft(Pop, curLeft);
                                    Canvas.SetTop(Pop, curTop - Pop.ActualHeight - 8);
                                    break;

                                case Enum.MoveDirection.rightToLeft:
                                    PolygonUpSysSet.Visibility = Visibility.Visible;
                                    PolygonDownSysSet.Visibility = Visibility.Hidden;
                                    PolygonRightSysSet.Visibility = Visibility.Hidden;
                                    PolygonLeftSysSet.Visibility = Visibility.Hidden;
                                    Canvas.SetLeft(Pop, curLeft - Pop.ActualWidth + DragThumb.ActualWidth);
                                    Canvas.SetTop(Pop, curTop - Pop.ActualHeight - 8);
                                    break;
                            }
                        }
                    }
                    // If moveDirection matches no case in the chosen branch, Pop keeps its
                    // previous position and arrows but is still shown here.
                    Pop.Visibility = Visibility.Visible;
                    OpenCloseFunction(true);
                }
                else
                {
                    Pop.Visibility = Visibility.Hidden;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Starts web login unless both LoginButton and UserLoginButton are selected; only that
        /// case logs the user out.
        /// </summary>
        private void LoginButton_Click(object sender, RoutedEventArgs e)
        {
            CloseSysSetPanel();
            CloseCustomPanel();
            CloseCoursePanel();
            CloseBtnClear();
            var btn = e.Source as PanelButton;
            if (!LoginButton.IsSelect || !UserLoginButton.IsSelect)
            {
                // ClickBtnName is cleared before login starts.
                ClickBtnName = "";
                WebLogin();
            }
            else
            {
                UserLogout();
            }
        }

        /// <summary>
        /// Closes the other panels and clear buttons, then shows the window settings control
        /// ucSysSet.
        /// </summary>
        private void winSetButton_Click(object sender, RoutedEventArgs e)
        {
            CloseSysSetPanel();
            CloseCustomPanel();
            CloseCoursePanel();
            CloseBtnClear();
            ucSysSet.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// Shows the login control after resetting it, without the waiting state or any page load.
        /// </summary>
        private void WebCatLogin()
        {
            ucLogin.Init();
            ucLogin.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Shows ucLogin in its waiting state, calls InitCefBrower, and after 2800 ms loads
        /// Constant.LoginUrl in a new WinForms WebBrowser. Any exception is swallowed, so a failure
        /// leaves ucLogin showing the waiting state.
        /// </summary>
        public void WebLogin()
        {
            try
            {
                ucLogin.Init();
                ucLogin.Visibility = Visibility.Visible;
                ucLogin.ShowWaiting(true);
                InitCefBrower();
                delayDealServer.DelayDeal(2800);
                delayDealServer.M_Action_Progress = currentValue =>
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // The browser is created inside Dispatcher.Invoke because a WinForms
                        // control must be built on a UI thread. Script errors and scroll bars are
                        // turned off.
                        var uri = new Uri(Constant.LoginUrl);
                        System.Windows.Forms.WebBrowser ucWebBrow = new System.Windows.Forms.WebBrowser { ScriptErrorsSuppressed = true, ScrollBarsEnabled = false };
                        ucWebBrow.Navigate(uri);
                        // The browser is held only by this local and by the DocumentCompleted
                        // subscription added after Navigate starts.
                        ucWebBrow.DocumentCompleted += webBrowser_DocumentCompleted;
                    }));
                };
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes a script into the page that defines showModalDialog as a function doing nothing,
        /// so page calls to it open no dialog.
        /// </summary>
        private void webBrowser_Navigating(System.Object sender, WebBrowserNavigatingEventArgs e)
        {
            var wbBro = (System.Windows.Forms.WebBrowser)sender;
            wbBro.Document.Write("<script>function showModalDialog() { return;}</script>");
        }

        /// <summary>
        /// Reads the navigated page and picks one of three outcomes from its title: show a QR
        /// image, show an error view, or log in with a code from the URL.
        /// </summary>
        private void webBrowser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            try
            {
                var wbBro = (System.Windows.Forms.WebBrowser)sender;
                wbBro.ScriptErrorsSuppressed = true;
                if (wbBro != null)
                {
                    var html = wbBro.DocumentText;
                    // On the page titled 微信登录, the first img tag is taken from the HTML and its
                    // src is fetched from open.weixin.qq.com as the QR image.
                    if (wbBro.DocumentTitle == "微信登录")
                    {
                        html = wbBro.DocumentText;
                        // The lazy pattern stops at the first "/>" after "<img". The matched tag
                        // is parsed as XML, so it must be a well-formed self-closing element for
                        // src to be read.
                        string imgPattern = @"<img.+?[\s\S]*?/>";
                        MatchCollection matches = Regex.Matches(html, imgPattern);
                        string imgTagStr = matches[0].Value;
                        var xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(imgTagStr);
                        var imgUrl = xmlDoc.FirstChild.Attributes["src"].Value;//读取Xml文档element节点中的某个属性的值
                        string str = "https://open.weixin.qq.com" + imgUrl;
                        SourcesDownloadServer server = new SourcesDownloadServer();
                        // The image goes to Constant.designInkPath under a new GUID name, so each
                        // refresh writes a new file instead of overwriting an earlier one.
                        var imgFile = Path.Combine(Constant.designInkPath, Guid.NewGuid().ToString() + ".jpeg");
                        server.DownloadFile(str, imgFile);
                        server.M_Action_LoadComplete = (imgfile =>
                        {
                            Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // An empty path from the download server means the download
                                // failed. That case shows the no-network picture, the refresh
                                // button and the error label.
                                if (imgfile != "")
                                {
                                    ucLogin.qrPic.Visibility = Visibility.Visible;
                                    ucLogin.OKQrLable.Visibility = Visibility.Collapsed;
                                    ucLogin.ErrorQrLable.Visibility = Visibility.Collapsed;
                                    ucLogin.noNetPic.Visibility = Visibility.Hidden;
                                    ucLogin.BtnReflesh.Visibility = Visibility.Hidden;
                                    ucLogin.ShowWaiting(false);
                                    BitmapImage myBitmapImage = null;
                                    // The file is read fully into a byte array and decoded from a
                                    // MemoryStream, so the BitmapImage depends only on the bytes
                                    // in memory, not on the file.
                                    BinaryReader br = new BinaryReader(File.Open(imgfile, FileMode.Open));
                                    FileInfo fi = new FileInfo(imgfile);
                                    Byte[] bs = br.ReadBytes((Int32)fi.Length);
                                    br.Close();
                                    myBitmapImage = new BitmapImage();
                                    myBitmapImage.BeginInit();
                                    myBitmapImage.StreamSource = new MemoryStream(bs);
                                    myBitmapImage.EndInit();
                                    ucLogin.qrPic.Source = myBitmapImage;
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
                    else if (wbBro.DocumentTitle.Contains("导航"))
                    {
                        // A title containing 导航 leads to the same error view as a failed QR
                        // download.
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
                        // Splitting the query on both '=' and '&' makes index 1 the value of the
                        // first parameter. Example: "?code=abc&state=x" gives "abc", while
                        // "?state=x&code=abc" gives "x".
                        var queryParts = wbBro.Url.Query.Split('=', '&');
                        code = queryParts.Length > 1 ? queryParts[1] : "";
                        if (!string.IsNullOrEmpty(code))
                        {
                            // The code goes to UserLoginServer. Its callback is marshalled with
                            // BeginInvoke and calls DealLogin on a non-null user model, or shows
                            // the error view on null.
                            var server = new UserLoginServer();
                            server.UserLogin(code);
                            server.M_Action_GetLoginUser = (model =>
                            {
                                Dispatcher.BeginInvoke(new Action(() =>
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
                            // A URL with no query value ends in the same error view, with the
                            // refresh button shown.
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
            }
        }
    }
}
