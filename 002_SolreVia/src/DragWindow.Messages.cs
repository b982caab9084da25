/*
 * Handles commands that reach the floating toolbar window from three sources: tray-menu clicks,
 * string messages passed to DealPPtControlSendMessage, and integer codes passed to
 * DealMiroLectuerSendMessage. Most branches work through static fields on Constant, such as
 * curStatus, preStatus, currentLoadIsfFile, IsDesignPanelOpen, IsRecord and IsBoardHasContent, and
 * then call the window's drawing-mode helpers or DesigenPanelControl. Several branches read
 * microconfig.ini from a fixed folder under the roaming AppData directory, creating that folder
 * when it is missing. UpdateRecordStatus resizes the four slide-out panels for recording.
 * InitButtionStyle hooks it to mControlServer's record-status callback and reopens the panel on
 * its current side at the matching height.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using SolreVia.Enum;
using System.Threading;

namespace SolreVia
{
    public partial class DragWindow : Window
    {

        //菜单事件
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The menu comes from Constant.notifyIcon, so this handler only works once the tray
            // icon has been created. Every check mark is cleared first, so afterwards at most the
            // clicked mode entry is checked. A header that matches no case leaves every entry
            // unchecked and toolbarStatus unchanged, and so does the exit entry, which only closes
            // the window.
            System.Windows.Controls.ContextMenu contentMenu = Constant.notifyIcon.ContextMenu;
            foreach (MenuItem item in contentMenu.Items)
            {
                item.IsChecked = false;
            }

            MenuItem currentItem = sender as MenuItem;
            // The switch compares header text, so these literals must match the headers given to
            // the menu items exactly. If a header is renamed, clicking that entry only clears the
            // check marks and does nothing else.
            switch (currentItem.Header.ToString())
            {
                case "退出":
                    this.CloseWindow();
                    break;
                case "快捷模式":
                    // Every item carrying this header is checked, not just currentItem. A
                    // duplicate entry with the same header would therefore be checked as well.
                    foreach (MenuItem item in contentMenu.Items)
                    {
                        if (item.Header.ToString() == "快捷模式")
                        {
                            item.IsChecked = true;
                        }
                    }
                    // Only the field is changed here. Nothing in this handler re-lays out the
                    // toolbar.
                    this.toolbarStatus = ToolBarShowStatus.shortcut;
                    break;
                case "标准模式":
                    foreach (MenuItem item in contentMenu.Items)
                    {
                        if (item.Header.ToString() == "标准模式")
                        {
                            item.IsChecked = true;
                        }
                    }
                    this.toolbarStatus = ToolBarShowStatus.normal;
                    break;
                case "极简模式":
                    foreach (MenuItem item in contentMenu.Items)
                    {
                        if (item.Header.ToString() == "极简模式")
                        {
                            item.IsChecked = true;
                        }
                    }
                    this.toolbarStatus = ToolBarShowStatus.simple;
                    break;
            }
        }

       
        /// <summary>
        /// These three setters change toolbarStatus directly and leave the tray menu's check marks
        /// as they were. Unlike MenuItem_Click, they can leave the menu out of step with the actual
        /// mode.
        /// </summary>
        public void SetShortcutStatus()
        {
            toolbarStatus = ToolBarShowStatus.shortcut;
        }

        public void SetNormalStatus()
        {
            toolbarStatus = ToolBarShowStatus.normal;
        }

        public void SetSimpleStatus()
        {
            toolbarStatus = ToolBarShowStatus.simple;
        }

        #region PPt教鞭处理相关方法

        //处理PPt教鞭发送过来的消息
        public void DealPPtControlSendMessage(string msg)
        {
            try
            {
                // The page label lives inside BtnPPTTool's control template, so it is looked up by
                // name on every message. The "0" and "2" branches and the page-switch callback
                // write to it.
                TextBlock LabPageIndex = BtnPPTTool.Template.FindName("LabPageIndex", BtnPPTTool) as TextBlock;
                switch (msg)
                {
                    // A button-1 press switches to the eraser only when the design panel is closed
                    // and the canvas is in EditingMode None. In other editing modes the press is
                    // ignored.
                    case "btn1Downd":
                        if (Constant.IsDesignPanelOpen == false)
                        {
                            if (ink.EditingMode == InkCanvasEditingMode.None)
                            {
                                this.SetEraserStatus();
                            }
                        }
                        break;
                    // Releasing button 1 ends a temporary erase. It acts only if the canvas is
                    // still erasing by point, and it restores pen or cursor from
                    // Constant.preStatus. For example, with preStatus Pen, a press and release
                    // goes from None to eraser and back to the pencil.
                    case "btn1Up":
                        if (Constant.IsDesignPanelOpen == false)
                        {
                            if (ink.EditingMode == InkCanvasEditingMode.EraseByPoint)
                            {
                                // The two checks are independent ifs. If preStatus is anything
                                // other than Pen or Cursor, the canvas stays in erase mode after
                                // release.
                                if (Constant.preStatus == CursorStatus.Pen)
                                {
                                    this.SetPencil();
                                }

                                if (Constant.preStatus == CursorStatus.Cursor)
                                {
                                    this.SetCursorStatus();
                                }
                            }
                        }
                        break;
                    // A button-2 press toggles between drawing and pointing, under the same
                    // closed-panel and EditingMode None conditions as button 1.
                    case "btn2Downd":
                        if (Constant.IsDesignPanelOpen == false)
                        {
                            if (ink.EditingMode == InkCanvasEditingMode.None)
                            {
                                // The mapping is Pen to cursor, and Eraser or Cursor to pencil. So
                                // two presses starting from Cursor give pencil, then cursor again.
                                switch (Constant.curStatus)
                                {
                                    case CursorStatus.Pen:
                                        this.SetCursorStatus();
                                        break;
                                    case CursorStatus.Eraser:
                                        this.SetPencil();
                                        break;
                                    case CursorStatus.Cursor:
                                        this.SetPencil();
                                        break;
                                }

                            }
                        }
                        break;
                    // This forwards a save acknowledgement to the design panel and touches no
                    // other state.
                    case "saveok":
                        DesigenPanelControl.SaveOK();
                        break;
                    case "repeat":
                        // A new UserBalloon is shown only when the tray icon exists. Its text
                        // depends on hardwareIsLink, and SetBalloonConnect receives that flag as
                        // its first argument.
                        if (Constant.notifyIcon != null)
                        {
                            UserBalloon userBalloon = new UserBalloon();
                            if (hardwareIsLink == true)
                            {
                                userBalloon.SetBalloonConnect(true, "微讲师板书已经启动", "按数位板\"左上键\"进行板书/鼠标状态切换");
                            }
                            else
                            {
                                userBalloon.SetBalloonConnect(false, "微讲师板书已经启动", "请检查微讲师硬件是否连接好");
                            }
                        }
                        break;
                    //幻灯片播放模式状态
                    case "0":
                        Constant.pptIsFullScreen = false;
                        this.BtnPPTTool.Visibility = Visibility.Hidden;
                        LabPageIndex.Text = "ppt页码";
                        SolreVia.Common.LogHelper.Info("非幻灯片播放模式状态,ppt没有关闭");
                        // The canvas switches back to the common stroke file only if a slide-page
                        // file is currently loaded. The page's strokes are saved first, so they
                        // are on disk before the common file is opened. There is a 200 ms pause on
                        // the calling thread between the save and the open.
                        if (Constant.currentLoadIsfFile != Constant.commonIsfFile)
                        {
                            SaveIsfFile(Constant.currentLoadIsfFile);
                            Thread.Sleep(200);
                            OpenIsfFile(Constant.commonIsfFile);
                            Constant.currentLoadIsfFile = Constant.commonIsfFile;
                        }
                        break;
                    case "2":
                        Constant.pptIsFullScreen = false;
                        this.BtnPPTTool.Visibility = Visibility.Hidden;
                        LabPageIndex.Text = "ppt页码";
                        SolreVia.Common.LogHelper.Info("非幻灯片播放模式状态,ppt已经关闭");
                        // Only "2" clears the list of known presentation file ids.
                        Constant.pptFileIds.Clear();
                        if (Constant.currentLoadIsfFile != Constant.commonIsfFile)
                        {
                            SaveIsfFile(Constant.currentLoadIsfFile);
                            Thread.Sleep(200);
                            OpenIsfFile(Constant.commonIsfFile);
                            Constant.currentLoadIsfFile = Constant.commonIsfFile;
                        }
                        break;
                    // These three messages are matched explicitly so they do not fall into
                    // default. The default branch would otherwise treat them as slideshow page
                    // reports, save the current file and schedule a page switch.
                    case "btn2Up":
                        break;
                    case "pgup":
                        break;
                    case "pgdn":
                        break;
                    // Any other string counts as a slideshow report. It sets pptIsFullScreen,
                    // shows the slide tool and saves the currently loaded stroke file right away.
                    // The page switch itself happens in the delayed callback.
                    default:
                        SolreVia.Common.LogHelper.Info("幻灯片播放模式状态");
                        Constant.pptIsFullScreen = true;
                        this.BtnPPTTool.Visibility = Visibility.Visible;
                        SaveIsfFile(Constant.currentLoadIsfFile);//保存起来最后操作的文件
                        delayDealServer.DelayDeal(100);
                        // The callback captures msg and LabPageIndex. Dispatcher.Invoke makes the
                        // canvas and label updates run on the window's thread.
                        delayDealServer.M_Action_Progress = (bool isOK) =>
                        {
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                // Only a message with exactly four '|' parts is acted on:
                                // something, file id, page index, total pages. For example,
                                // "p|7|3|12" loads 3.isf from file 7's folder and shows "3/12". A
                                // message with any other part count leaves the canvas as it is.
                                string[] strValue = msg.Split('|');
                                if (strValue.Length == 4)
                                {
                                    string fileId = strValue[1];
                                    string pageIndex = strValue[2];
                                    // Each presentation file id gets its own folder, and each page
                                    // is stored there as "<pageIndex>.isf".
                                    string filesPath = GetPPTIsfFilesFolder(fileId);
                                    string isfFile = System.IO.Path.Combine(filesPath, pageIndex + ".isf");
                                    string totalPageNum = strValue[3];
                                    // Page index 0 is displayed as 1. Because isfFile was already
                                    // built, "p|7|0|12" shows "1/12" but loads and saves 0.isf.
                                    if (pageIndex == "0")
                                    {
                                        pageIndex = "1";
                                    }
                                    LabPageIndex.Text = pageIndex + "/" + totalPageNum;
                                    Constant.pptNumStr = pageIndex + "/" + totalPageNum;
                                    // Strokes are reloaded only when the page file changes. A
                                    // repeated report for the same page keeps the current strokes.
                                    if (isfFile != Constant.currentLoadIsfFile)
                                    {
                                        // Coming from the common board, the canvas is cleared
                                        // first so common strokes are not carried onto the slide
                                        // page.
                                        if (Constant.currentLoadIsfFile == Constant.commonIsfFile)
                                        {
                                            ink.Strokes.Clear();
                                        }
                                        // For a page seen for the first time, the cleared canvas
                                        // is saved as an empty file. OpenIsfFile then always has a
                                        // file to read.
                                        if (!System.IO.File.Exists(isfFile))
                                        {
                                            ink.Strokes.Clear();
                                            SaveIsfFile(isfFile);
                                        }
                                        OpenIsfFile(isfFile);
                                    }
                                    // This is set even when the page did not change, so the next
                                    // "0" or "2" message knows which page file to save.
                                    Constant.currentLoadIsfFile = isfFile;
                                }
                            }));
                        };
                        break;
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with its message and not rethrown. Steps taken before
                // the failure, such as visibility changes, stay in effect.
                SolreVia.Common.LogHelper.Info("处理PPT控制器发过来的消息时失败,原因:" + ex.Message);
            }
        }

      
        #endregion
        #region 微讲师相关方法
        /// <summary>
        /// The method returns 0 for every code except 1120, which returns 1 when the board has
        /// content. Unknown codes, and exceptions swallowed by the catch blocks, also give 0.
        /// </summary>
        public int DealMiroLectuerSendMessage(int msgValue)
        {
            int result = 0;
            try
            {
                switch (msgValue)
                {
                    // Codes 1111 and 1110 forward to UpdateRecordStatus with true and false
                    // respectively. They must alternate, because each call resizes the panels
                    // relative to their current size.
                    case 1111:
                        this.UpdateRecordStatus(true);
                        break;
                    case 1110:
                        this.UpdateRecordStatus(false);
                        break;
                    // The window is activated and made topmost. Nothing here resets Topmost
                    // afterwards.
                    case 1112:
                        this.Activate();
                        this.Topmost = true;
                        break;
                    case 1115://摄像头拍照命令
                        this.Activate();
                        this.Topmost = true;
                        //加载摄像头拍下来的照片
                        if (DesigenPanelControl != null)
                        {
                            string capCamPath = string.Empty;
                            string capCamWidth = string.Empty;
                            string capCamHeight = string.Empty;
                            int imgWidth = 0;
                            int imgHeight = 0;
                            double positionX = 0;
                            double positionY = 0;
                            string configPath = string.Empty;
                            string configPathFile = string.Empty;
                            // If the config folder is missing it is created, but no ini file
                            // exists yet. capCamPath then stays empty and no image is inserted.
                            configPath = string.Format("{0}\\ElleTia\\MicroLecturer\\", System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
                            if (System.IO.Directory.Exists(configPath))
                            {
                                configPathFile = System.IO.Path.Combine(configPath, "microconfig.ini");
                                if (System.IO.File.Exists(configPathFile))
                                {
                                    capCamPath = OperateIniFile.ReadIniData("CaptureCfg", "CapCamPath", "", configPathFile);
                                    capCamWidth = OperateIniFile.ReadIniData("CaptureCfg", "CapCamWidth", "", configPathFile);
                                    capCamHeight = OperateIniFile.ReadIniData("CaptureCfg", "CapCamHeight", "", configPathFile);
                                }
                            }
                            else
                            {
                                System.IO.Directory.CreateDirectory(configPath);
                            }
                            // The image is inserted only when the ini names a capture path. Width
                            // and height come from the same section as text.
                            if (!string.IsNullOrEmpty(capCamPath))
                            {
                                try
                                {
                                    // The image is scaled down to fit imgMaxHeight while keeping
                                    // its aspect ratio, using integer arithmetic. For example, a
                                    // 1920x1080 capture with a height limit of 720 becomes
                                    // 720*1920/1080 = 1280 wide and 720 high.
                                    imgWidth = Convert.ToInt32(capCamWidth);
                                    imgHeight = Convert.ToInt32(capCamHeight);
                                    if (imgHeight > Constant.imgMaxHeight)
                                    {
                                        imgWidth = (Constant.imgMaxHeight * imgWidth) / imgHeight;
                                        imgHeight = Constant.imgMaxHeight;
                                    }
                                    // The width limit is applied after the height limit, so both
                                    // limits hold at the end. For example, 1280x720 with a width
                                    // limit of 1000 becomes 1000 wide and 1000*720/1280 = 562
                                    // high.
                                    if (imgWidth > Constant.imgMaxWidth)
                                    {
                                        imgHeight = (Constant.imgMaxWidth * imgHeight) / imgWidth;
                                        imgWidth = Constant.imgMaxWidth;
                                    }
                                    // The image is centred on the real screen size. For example, a
                                    // 1920 screen width and an image 1280 wide give positionX 320.
                                    positionX = (Constant.realFullScreenWidth - imgWidth) / 2;
                                    positionY = (Constant.realFullScreenHeight - imgHeight) / 2;
                                }
                                catch { }
                                this.DesigenPanelControl.CreateImge(capCamPath, imgWidth, imgHeight, positionX, positionY);

                                // After the image is inserted, the panel switches to cursor mode.
                                // Only the first set of toolbar buttons and curStatus are updated
                                // to match.
                                this.DesigenPanelControl.SetCursor();
                                this.PencilButton.IsSelect = false;
                                this.MouseButton.IsSelect = true;
                                this.EraserButton.IsSelect = false;
                                Constant.curStatus = CursorStatus.Cursor;
                            }
                        }
                        break;

                    case 1117://摄像头放大命令
                        this.Activate();
                        this.Topmost = true;
                        //摄像头截图后,返回文字
                        if (DesigenPanelControl != null)
                        {
                            string capCamPath = string.Empty;
                            string capCamWidth = string.Empty;
                            string capCamHeight = string.Empty;
                            double positionX = 0;
                            double positionY = 0;
                            string configPath = string.Empty;
                            string configPathFile = string.Empty;
                            configPath = string.Format("{0}\\ElleTia\\MicroLecturer\\", System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
                            if (System.IO.Directory.Exists(configPath))
                            {
                                configPathFile = System.IO.Path.Combine(configPath, "microconfig.ini");
                                if (System.IO.File.Exists(configPathFile))
                                {
                                    capCamPath = OperateIniFile.ReadIniData("CaptureCfg", "CapCamPath", "", configPathFile);
                                    capCamWidth = OperateIniFile.ReadIniData("CaptureCfg", "CapCamWidth", "", configPathFile);
                                    capCamHeight = OperateIniFile.ReadIniData("CaptureCfg", "CapCamHeight", "", configPathFile);
                                }
                            }
                            else
                            {
                                System.IO.Directory.CreateDirectory(configPath);
                            }
                            if (!string.IsNullOrEmpty(capCamPath))
                            {
                                // Cursor mode is set and all four copies of the mouse, eraser and
                                // pencil buttons are synced to it, before either the login or the
                                // OCR path runs.
                                DesigenPanelControl.SetCursor();
                                Constant.curStatus = CursorStatus.Cursor;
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
                                // With no logged-in user in Constant.Login_UserList, the login
                                // flow starts instead of text recognition. The code must be sent
                                // again after logging in.
                                if (Constant.Login_UserList.Count <= 0)
                                {
                                    WebLogin();
                                }
                                else
                                {
                                    try
                                    {
                                        var baiduOCRServer = new SolreVia.Server.BaiduOCRServer();
                                        // The result handler is assigned before PicOCR is called,
                                        // so the recognised text has somewhere to go. positionX
                                        // and positionY are not reassigned in this branch, so the
                                        // text is created at (0, 0).
                                        baiduOCRServer.M_Action_CutPic = (string OCRText) =>
                                        {
                                            this.Dispatcher.Invoke(new Action(() =>
                                            {
                                                this.DesigenPanelControl.CreateText(OCRText, positionX, positionY);

                                            }));
                                        };
                                        baiduOCRServer.PicOCR(capCamPath);
                                    }
                                    catch { };
                                }
                            }
                        }
                        break;
                    case 1118://打开板书设计面板命令
                        // The design panel is opened only if Constant says it is not already open.
                        // A repeated 1118 does not open a second one.
                        if (Constant.IsDesignPanelOpen == false)
                        {
                            this.ShowDesignPanel();
                        }
                        break;
                    case 1119://保存板书命令
                        try
                        {
                            string configPath = string.Empty;
                            string configPathFile = string.Empty;
                            string recordPath = string.Empty;
                            // This reads RecordPath from the RecordCfg section. When the folder or
                            // ini is missing, recordPath stays empty and nothing is saved.
                            configPath = string.Format("{0}\\ElleTia\\MicroLecturer\\", System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
                            if (System.IO.Directory.Exists(configPath))
                            {
                                configPathFile = System.IO.Path.Combine(configPath, "microconfig.ini");
                                if (System.IO.File.Exists(configPathFile))
                                {
                                    recordPath = OperateIniFile.ReadIniData("RecordCfg", "RecordPath", "", configPathFile);
                                }
                            }
                            else
                            {
                                System.IO.Directory.CreateDirectory(configPath);
                            }
                            if (recordPath != "")
                            {
                                // The full record path and its bare file name are both passed to
                                // SaveFile, with true as the third argument.
                                this.DesigenPanelControl.SaveFile(recordPath, System.IO.Path.GetFileName(recordPath), true);
                            }
                        }
                        catch
                        {
                        }
                        break;
                    case 1120://检查白板上是否存在内容
                        try
                        {
                            // The board is queried only while the flag is false, and then the flag
                            // is read again. Whatever IsInkCanvasHasContent stores in
                            // Constant.IsBoardHasContent decides the result, and once the flag is
                            // true it is not rechecked.
                            if (Constant.IsBoardHasContent == false)
                            {
                                this.DesigenPanelControl.IsInkCanvasHasContent();
                            }
                            if (Constant.IsBoardHasContent == true)
                            {
                                result = 1;
                            }
                        }
                        catch
                        {
                        }
                        break;

                    case 1121://微讲师平台登陆
                        try
                        {
                            // Login failures are swallowed, and the method still returns 0.
                            this.WebLogin();
                        }
                        catch { }
                        break;

                }
            }
            catch { }
            return result;
        }

        //更新录播,浮动菜单显示状态
        public void UpdateRecordStatus(bool isRecord)
        {
            // Recording on shows the stop buttons and separators on all four panels, widens or
            // heightens each panel and disables the record and edit buttons. Recording off
            // reverses each change. Sizes are relative to the current size, so two calls with the
            // same value in a row grow or shrink the panels twice.
            try
            {
                if (isRecord)
                {
                    Constant.IsRecord = true;
                    this.StopReCordButton1.Visibility = this.StopReCordButton2.Visibility = this.StopReCordButton3.Visibility = System.Windows.Visibility.Visible;
                    this.StopReCordButton4.Visibility = System.Windows.Visibility.Visible;
                    this.line1.Visibility = this.line2.Visibility = this.line3.Visibility = System.Windows.Visibility.Visible;
                    this.line4.Visibility = System.Windows.Visibility.Visible;

                    // A zero-duration DoubleAnimation applies the To value immediately. Its
                    // default HoldEnd fill keeps that value, so later reads of Width return the
                    // animated size, which the next call then builds on.
                    var rightAnimation = new DoubleAnimation()
                    {
                        From = this.GrdDragRight.Width,
                        To = this.GrdDragRight.Width + 70,
                        Duration = TimeSpan.FromMilliseconds(0)
                    };
                    // A panel 100 units wide or less is hidden while its size changes. Visibility
                    // is not restored here, but InitButtionStyle sets it back to Visible for the
                    // active side.
                    if (GrdDragRight.Width <= 100)
                    {
                        this.GrdDragRight.Visibility = System.Windows.Visibility.Hidden;
                    }
                    this.GrdDragRight.BeginAnimation(WidthProperty, rightAnimation);

                    var leftAnimation = new DoubleAnimation()
                    {
                        From = this.GrdDragLeft.Width,
                        To = this.GrdDragLeft.Width + 70,
                        Duration = TimeSpan.FromMilliseconds(0)
                    };
                    if (GrdDragLeft.Width <= 100)
                    {
                        this.GrdDragLeft.Visibility = System.Windows.Visibility.Hidden;
                    }
                    this.GrdDragLeft.BeginAnimation(WidthProperty, leftAnimation);

                    // The left panel widens by 70 and moves left by 70, so its right edge stays in
                    // place next to the drag handle.
                    var leftAnimation1 = new DoubleAnimation()
                    {
                        From = Canvas.GetLeft(this.GrdDragLeft),
                        To = Canvas.GetLeft(this.GrdDragLeft) - 70,
                        Duration = TimeSpan.FromMilliseconds(0)
                    };
                    if (GrdDragLeft.Width <= 100)
                    {
                        this.GrdDragLeft.Visibility = System.Windows.Visibility.Hidden;
                    }
                    this.GrdDragLeft.BeginAnimation(Canvas.LeftProperty, leftAnimation1);


                    // The horizontal panels grow by 56 in height. Their visibility test uses
                    // Width, not Height.
                    var bottomAnimation = new DoubleAnimation()
                    {
                        From = this.GrdDragButton.Height,
                        To = this.GrdDragButton.Height + 56,
                        Duration = TimeSpan.FromMilliseconds(0)
                    };
                    if (GrdDragButton.Width <= 100)
                    {
                        this.GrdDragButton.Visibility = System.Windows.Visibility.Hidden;
                    }
                    this.GrdDragButton.BeginAnimation(HeightProperty, bottomAnimation);

                    var topAnimation = new DoubleAnimation()
                    {
                        From = this.GrdDragTop.Height,
                        To = this.GrdDragTop.Height + 56,
                        Duration = TimeSpan.FromMilliseconds(0)
                    };
                    if (GrdDragTop.Width <= 100)
                    {
                        this.GrdDragTop.Visibility = System.Windows.Visibility.Hidden;
                    }
                    this.GrdDragTop.BeginAnimation(HeightProperty, topAnimation);
                    
                    // The top panel moves up by the same 56 it grew, so its bottom edge stays in
                    // place.
                    var topAnimation1 = new DoubleAnimation()
                    {
                        From = Canvas.GetTop(this.GrdDragTop),
                        To = Canvas.GetTop(this.GrdDragTop) - 56,
                        Duration = TimeSpan.FromMilliseconds(0)
                    };
                    if (GrdDragTop.Width <= 100)
                    {
                        this.GrdDragTop.Visibility = System.Windows.Visibility.Hidden;
                    }
                    this.GrdDragTop.BeginAnimation(Canvas.TopProperty, topAnimation1);

                    

                    // While recording, the screen, camera and mixed record buttons and both edit
                    // buttons are disabled. The stop branch re-enables them.
                    this.ScreenRecordButton.IsEnable = this.CameraRecordButton.IsEnable = this.MixRecordButton.IsEnable = this.VideoEditButton.IsEnable = this.CourseEditButton.IsEnable = false;
                }
                else
                {
                    // The panels shrink by the same 70 and 56 the recording branch added. The
                    // panels' Visibility is not changed here.
                    Constant.IsRecord = false;
                    //录屏控制按钮显示
                    this.StopReCordButton1.Visibility = this.StopReCordButton2.Visibility = this.StopReCordButton3.Visibility = System.Windows.Visibility.Collapsed;
                    this.StopReCordButton4.Visibility = System.Windows.Visibility.Collapsed;
                    this.line1.Visibility = this.line2.Visibility = this.line3.Visibility = System.Windows.Visibility.Collapsed;
                    this.line4.Visibility = System.Windows.Visibility.Collapsed;

                    var rightAnimation = new DoubleAnimation()
                    {
                        From = this.GrdDragRight.Width,
                        To = this.GrdDragRight.Width - 70,
                        Duration = TimeSpan.FromMilliseconds(0)
                    };
                    this.GrdDragRight.BeginAnimation(WidthProperty, rightAnimation);

                    var leftAnimation = new DoubleAnimation()
                    {
                        From = this.GrdDragLeft.Width,
                        To = this.GrdDragLeft.Width - 70,
                        Duration = TimeSpan.FromMilliseconds(0)
                    };
                    this.GrdDragLeft.BeginAnimation(WidthProperty, leftAnimation);

                    var leftAnimation1 = new DoubleAnimation()
                    {
                        From = Canvas.GetLeft(this.GrdDragLeft),
                        To = Canvas.GetLeft(this.GrdDragLeft) + 70,
                        Duration = TimeSpan.FromMilliseconds(0)
                    };
                    this.GrdDragLeft.BeginAnimation(Canvas.LeftProperty, leftAnimation1);
                    
                    var bottomAnimation = new DoubleAnimation()
                    {
                        From = this.GrdDragButton.Height,
                        To = this.GrdDragButton.Height - 56,
                        Duration = TimeSpan.FromMilliseconds(0)
                    };
                    this.GrdDragButton.BeginAnimation(HeightProperty, bottomAnimation);

                    var topAnimation = new DoubleAnimation()
                    {
                        From = this.GrdDragTop.Height,
                        To = this.GrdDragTop.Height - 56,
                        Duration = TimeSpan.FromMilliseconds(0)
                    };
                    this.GrdDragTop.BeginAnimation(HeightProperty, topAnimation);

                    var topAnimation1 = new DoubleAnimation()
                    {
                        From = Canvas.GetTop(this.GrdDragTop),
                        To = Canvas.GetTop(this.GrdDragTop) + 56,
                        Duration = TimeSpan.FromMilliseconds(0)
                    };
                    this.GrdDragTop.BeginAnimation(Canvas.TopProperty, topAnimation1);

                    // Selection is cleared only on the three record buttons, then all five buttons
                    // are re-enabled.
                    this.ScreenRecordButton.IsSelect = this.CameraRecordButton.IsSelect = this.MixRecordButton.IsSelect = false;

                    this.ScreenRecordButton.IsEnable = this.CameraRecordButton.IsEnable = this.MixRecordButton.IsEnable = this.VideoEditButton.IsEnable = this.CourseEditButton.IsEnable = true;
                }
            }
            catch { }
        }

        //初始化按钮样式
        private void InitButtionStyle()
        {
            // When mControlServer reports the recording state, the panels are resized and the
            // panel on the side given by Constant.moveDirection is reopened. Its target length
            // includes the extra 70 or 56 while recording, for example 350 becomes 420 on the side
            // panels.
            this.mControlServer.M_Action_IsRecord = (bool status) =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.UpdateRecordStatus(status);
                    double intHeight = 0;
                    // The vertical panels use 350 or 420 and the horizontal ones use 302 or 358.
                    // The differences of 70 and 56 match the growth in UpdateRecordStatus. Any
                    // other direction value resizes but shows nothing.
                    switch (Constant.moveDirection)
                    {
                        case MoveDirection.leftToRight:
                            this.GrdDragRight.Visibility = System.Windows.Visibility.Visible;
                            intHeight = 350;
                            if (Constant.IsRecord)
                            {
                                intHeight = 420;
                            }
                            this.LeftToRightShow(this.GrdDragRight, intHeight, 200);
                            break;
                        case MoveDirection.rightToLeft:
                            Point pointLeft;
                            // The start points are offset from the drag thumb's stored position,
                            // by 6 to the right for the left panel and 2 down for the top panel.
                            // The right and bottom panels take no start point.
                            pointLeft = new Point(Constant.DragThumbLeft + 6, Constant.DragThumbTop);
                            this.GrdDragLeft.Visibility = System.Windows.Visibility.Visible;
                            intHeight = 350;
                            if (Constant.IsRecord)
                            {
                                intHeight = 420;
                            }
                            this.RightToLeftShow(this.GrdDragLeft, intHeight, pointLeft, 200);
                            break;
                        case MoveDirection.bottonToTop:
                            Point pointTop;
                            pointTop = new Point(Constant.DragThumbLeft, Constant.DragThumbTop + 2);
                            this.GrdDragTop.Visibility = System.Windows.Visibility.Visible;
                            intHeight = 302;
                            if (Constant.IsRecord)
                            {
                                intHeight = 358;
                            }
                            this.BottomToTopShow(this.GrdDragTop, intHeight, pointTop, 200);
                            break;
                        case MoveDirection.topToBotton:
                            this.GrdDragButton.Visibility = System.Windows.Visibility.Visible;
                            intHeight = 302;
                            if (Constant.IsRecord)
                            {
                                intHeight = 358;
                            }
                            this.TopToBottomShow(this.GrdDragButton, intHeight, 200);
                            break;

                    }
                }));
            };
            // The request goes out only after the callback is assigned, so the reply always has a
            // handler.
            this.mControlServer.GetMicroLecturerRecordStatus();
        }

        private bool IsMiroLectureRecord()
        {
            // The result is true only when the ini has a non-empty RecordPath and
            // ApplicationHelper.FindProc finds the named process. A missing folder is created and
            // the result is false.
            bool result = false;
            string configPath = string.Empty;
            string configPathFile = string.Empty;
            string recordPath = string.Empty;
            configPath = string.Format("{0}\\ElleTia\\MicroLecturer\\", System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData));
            if (System.IO.Directory.Exists(configPath))
            {
                configPathFile = System.IO.Path.Combine(configPath, "microconfig.ini");
                if (System.IO.File.Exists(configPathFile))
                {
                    recordPath = OperateIniFile.ReadIniData("RecordCfg", "RecordPath", "", configPathFile);
                }
            }
            else
            {
                System.IO.Directory.CreateDirectory(configPath);
            }
            // The process search runs even when recordPath is empty, even though its result is
            // then ignored.
            bool isRecording = SolreVia.Common.ApplicationHelper.FindProc("MicroLecturer");
            if (recordPath != "")
            {
                if (isRecording)
                {
                    result = true;
                }
            }
            return result;
        }
        #endregion


        public void SetCameraBtnStatus(int status)
        {
            // A status of 1 deselects both the toolbar camera button and the design panel's
            // capture button. Any other value, including 0 or negative numbers, selects both.
            CameraButton.IsSelect = status == 1 ? false : true;
            DesigenPanelControl.cameraChaptureButton.IsSelect = status == 1 ? false : true;
        }
    }
}
