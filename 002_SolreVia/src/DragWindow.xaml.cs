/*
 * Runs a full-screen WPF overlay that holds an ink canvas, a draggable toolbar thumb with an
 * expanding button strip, and several user-control panels centred over the screen. The constructor
 * sizes everything to the primary screen. OnSourceInitialized registers hotkeys and hooks the
 * window procedure so WM_COPYDATA and a custom message are routed to handlers. The Loaded handler
 * then places the toolbar from the position saved in Constant, restores the pen, cursor or eraser
 * mode, reloads strokes from an ISF file and wires the design panel's callbacks. Those callbacks
 * are marshalled onto the UI thread through Dispatcher.Invoke. Ink is persisted by rewriting the
 * whole stroke collection to a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Ink;
using System.Windows.Documents;
using System.Windows.Input;
using SolreVia.Common;
using SolreVia.CustomControls;
using SolreVia.Enum;
using SolreVia.Server;
using SolreVia.UserControls;
using Application = System.Windows.Application;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using System.Threading;
using Thumb = System.Windows.Controls.Primitives.Thumb;
using Cursors = System.Windows.Input.Cursors;
using TabletDevice = System.Windows.Input.TabletDevice;
using System.Windows.Threading;
using SolreVia.Model;
using StrokeCollection = System.Windows.Ink.StrokeCollection;
using System.Windows.Interop;

namespace SolreVia
{
    /// <summary>
    /// DragWindow.xaml 的交互逻辑
    /// </summary>
    public partial class DragWindow : Window
    {
        /// <summary>
        /// Helper objects owned by this window for its lifetime; their callbacks are wired in
        /// InitInterface, InitDesignPanelActionProgress and CheckCamera.
        /// </summary>
        ScreenCaptureServer screenCapture = new ScreenCaptureServer();
        MciroLecturerControlServer mControlServer = new MciroLecturerControlServer();
        SendMsgToPPTControlServer mSendMsgToPPTControlServer = new SendMsgToPPTControlServer();
        VideoDriverCheckServer driverCheckSvr = new VideoDriverCheckServer();
        DelayDealServer delayDealServer = new DelayDealServer();
        private bool isFirstSetup = true;
        private bool hardwareIsLink;
        private bool isBoardLink = true;
        private bool isDogLink;
        /// <summary>
        /// Number of video devices reported by the last CheckCamera callback; Constant.cameraCount
        /// receives the same value.
        /// </summary>
        public int cameraCount = 0;
        private SolreVia.Enum.ToolBarShowStatus toolbarStatus = Enum.ToolBarShowStatus.shortcut;
        private Enum.RecordType recordType;
        private int mouseWheelTime;
        /// <summary>
        /// Set from the design panel's login request just before WebLogin runs, so the login flow
        /// can tell which button asked for it.
        /// </summary>
        private string ClickBtnName = "";
        private string code = string.Empty;
        private string browseapp = "";
        private string browsName = "";
        private List<Browser> browsers = new List<Browser>();

        #region 快捷键Hot
        private HotKey LeftButtonHotKey, RightButtonHotKey, EHotKey;
        #endregion

        #region 录屏
        /// <summary>
        /// Standard Win32 message id for inter-process data copies, used both in the message-filter
        /// call and in WndProc.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;
        /// <summary>
        /// Custom message id handled in WndProc; its wParam is passed to
        /// DealMiroLectuerSendMessage.
        /// </summary>
        public const int WM_MICMSG = 0x0FB8;
        private float stylusPressure;
        private bool isStylusDown;//笔尖闭合
        private bool isStylusUp = false;
        Storyboard _sb = null;

        #endregion

        private bool isEnableClose = false;

        #region 定时器
        /// <summary>
        /// 定时器
        /// </summary>
        System.Threading.Timer timer = null;
        object timerObject = new object();

        System.Threading.Timer timerToolBar = null;
        object timerObjectToolBar = new object();

        #endregion
        /// <summary>
        /// The window is sized before InitializeComponent, and the named children are sized only
        /// after it, because grid, DragCanvas and ink exist only once the XAML has been loaded.
        /// </summary>
        public DragWindow()
        {
            try
            {
                this.Width = SystemParameters.PrimaryScreenWidth;
                this.Height = SystemParameters.PrimaryScreenHeight;
                InitializeComponent();
                grid.Width = SystemParameters.PrimaryScreenWidth;
                grid.Height = SystemParameters.PrimaryScreenHeight;
                DragCanvas.Width = SystemParameters.PrimaryScreenWidth;
                DragCanvas.Height = SystemParameters.PrimaryScreenHeight;
                ink.Width = SystemParameters.PrimaryScreenWidth;
                ink.Height = SystemParameters.PrimaryScreenHeight;

                //获取显示器原始尺寸
                Constant.realFullScreenWidth = SystemParameters.PrimaryScreenWidth;
                // Records the primary screen size as logical WPF units in the shared Constant
                // class, so other code can read it without a window reference.
                Constant.realFullScreenHeight = SystemParameters.PrimaryScreenHeight;

                // Caps images at 90% of the screen, e.g. a 1920x1080 screen gives imgMaxWidth 1728
                // and imgMaxHeight 972; Convert.ToInt32 rounds to the nearest integer.
                Constant.imgMaxHeight = Convert.ToInt32(Constant.realFullScreenHeight * 0.9);
                Constant.imgMaxWidth = Convert.ToInt32(Constant.realFullScreenWidth * 0.9);
                this.PreviewKeyDown += DragWindow_PreviewKeyDown;
                

                this.PreviewMouseWheel += DragWindow_PreviewMouseWheel;
                
            }
            catch
            {

            }
        }

        /// <summary>
        /// 禁用笔
        /// </summary>
        public void DisableWPFTabletSupport()
        {
            // Get a collection of the tablet devices for this window.  
            TabletDeviceCollection devices = Tablet.TabletDevices;

            // Does nothing when no tablet devices are present, so the reflection calls run only
            // when a stylus or touch device is registered.
            if (devices.Count > 0)
            {
                // Get the Type of InputManager.

                Type inputManagerType = typeof(InputManager);

                // Call the StylusLogic method on the InputManager.Current instance.

                object stylusLogic = inputManagerType.InvokeMember("StylusLogic", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, InputManager.Current, null);

                // StylusLogic is a non-public WPF property read by reflection; if it yields null
                // nothing is removed.
                if (null != stylusLogic)
                {
                    // Get the type of the value returned by the StylusLogic method.

                    Type stylusLogicType = stylusLogic.GetType();

                    // Loop until there are no more devices to remove.

                    while (devices.Count > 0)
                    {
                        // Remove the first tablet device in the devices collection.

                        stylusLogicType.InvokeMember("OnTabletRemoved", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, stylusLogic, new object[] { (uint)0 });

                    }

                }
            }
        }

        /// <summary>
        /// Reverses DisableWPFTabletSupport: EnableCore turns stylus handling back on and
        /// UpdateTablets re-enumerates the device collection. Both members are non-public and
        /// reached by reflection, so InvokeMember throws if either name cannot be found.
        /// </summary>
        public void EnableWPFTabletSupport()
        {
            // Get a collection of the tablet devices for this window.  
            TabletDeviceCollection devices = Tablet.TabletDevices;

            // Skipped entirely when the device collection is empty.
            if (devices.Count > 0)
            {
                // Get the Type of InputManager.

                Type inputManagerType = typeof(InputManager);

                // Call the StylusLogic method on the InputManager.Current instance.

                object stylusLogic = inputManagerType.InvokeMember("StylusLogic", BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, InputManager.Current, null);

                if (null != stylusLogic)
                {
                    // Get the type of the value returned by the StylusLogic method.

                    Type stylusLogicType = stylusLogic.GetType();

                    // EnableCore has to run before UpdateTablets, so the stylus logic is active
                    // when the tablet list is rebuilt.
                    stylusLogicType.InvokeMember("EnableCore", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, stylusLogic, null);
                    Type TabletType = devices.GetType();
                    TabletType.InvokeMember("UpdateTablets",
                        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                        null, devices, null);
                }
            }
        }

        #region 电子白板初始化

        /// <summary>
        /// Startup order matters here: InitInterface reads ActualWidth/ActualHeight, which have
        /// values only after layout, so this runs on Loaded and not in the constructor. Any
        /// exception in the chain is logged and the rest of the initialisation is skipped.
        /// </summary>
        private void DragWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                    _sb = new Storyboard();
                    InitInterface();
                    InitDesignPanel();
                    InitDesignPanelActionProgress();
                    // ChangeWindowMessageFilter with flag 1 adds WM_COPYDATA to the process
                    // message filter, so other processes can deliver it under UAC. The call is
                    // skipped when RegistryHelpers.isXPOS returns true.
                    if (!RegistryHelpers.isXPOS())
                    {
                        ChangeWindowMessageFilter(WM_COPYDATA, 1);
                    }
                    InitButtionStyle();
            }
            catch (Exception ex)
            {
                LogHelper.Info(string.Format("窗体加载时失败,原因:{0}", ex.Message));
            }
        }

        [DllImport("user32", EntryPoint = "ChangeWindowMessageFilter")]
        public static extern bool ChangeWindowMessageFilter(uint msg, Int32 flags);

        /// <summary>
        /// Hotkeys are registered only when a process named TabletDriver is running. The
        /// window-procedure hook is added after base.OnSourceInitialized, because the HwndSource
        /// exists only from that point.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            try
            {
                string tabletDriverProc = "TabletDriver";
                if (ApplicationHelper.FindProc(tabletDriverProc))
                {
                    SetHotKeyEvent();
                }
                base.OnSourceInitialized(e);
                HwndSource hWndSource = PresentationSource.FromVisual(this) as HwndSource;
                if (hWndSource != null)
                {
                    IntPtr hWnd = hWndSource.Handle; //窗口句柄
                    hWndSource.AddHook(this.WndProc); //增加windows消个处理         
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Handles two message ids. For WM_COPYDATA, the CopyDataStruct at lParam is unmarshalled
        /// and its lpData is routed by wParam: 0 goes to the PPT-control handler and 0x401 to the
        /// browser handler. Any other wParam is ignored, and failures while unmarshalling are
        /// swallowed.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            //只处理WM_COPYDATA消息
            if (msg == WM_COPYDATA)
            {
                try
                {
                    CopyDataStruct cd = (CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(CopyDataStruct));
                    if (wParam.ToInt32() == 0)
                        DealPPtControlSendMessage(cd.lpData);
                    else if (wParam.ToInt32() == 0x401)
                        DealWebbrowerMsg(cd.lpData);
                }
                catch
                {
                }
            }
            //处理微课接收的消息
            if (msg == WM_MICMSG)
            {
                // For WM_MICMSG the wParam goes to DealMiroLectuerSendMessage. Only when wParam is
                // 1120 is a reply sent back through mControlServer: 1123 when the handler returned
                // 0, 1124 otherwise.
                int result = DealMiroLectuerSendMessage(wParam.ToInt32());
                if (wParam.ToInt32() == 1120)
                {
                    if (result == 0)
                    { this.mControlServer.ShowMicroLecturer(1123); }
                    else
                    { mControlServer.ShowMicroLecturer(1124); }
                }
            }
            return hwnd;
        }

        /// <summary>
        /// 初始化界面位置
        /// </summary>
        private void InitInterface()
        {
            this.WindowState = System.Windows.WindowState.Maximized;

            // -100 marks a position that has not been set yet; a saved position from an earlier
            // run is kept, otherwise the thumb starts 44 units from the left.
            if (Constant.DragThumbLeft == -100)
            {
                Constant.DragThumbLeft = 44;
            }

            double taskbarHeight, dragThumbInitTop;
            // 获得任务栏的高度
            System.Drawing.Rectangle rectScreen = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            // Taskbar height is the screen height minus the working-area height, e.g. 1080 - 1040
            // = 40. Both values come from WinForms in device pixels, while the canvas sizes are
            // WPF units.
            taskbarHeight = rectScreen.Height - System.Windows.Forms.SystemInformation.WorkingArea.Height;

            //拖动控件的位置,顶端对齐任务栏,左侧对齐内容区左侧
            dragThumbInitTop = DragCanvas.ActualHeight - DragThumb.ActualHeight - taskbarHeight;

            if (Constant.DragThumbTop == -100)
            {
                Constant.DragThumbTop = dragThumbInitTop;
            }
            Canvas.SetLeft(DragThumb, Constant.DragThumbLeft);
            Canvas.SetTop(DragThumb, Constant.DragThumbTop);
            // The PPT tool button is pinned to the bottom-right corner of the canvas.
            Canvas.SetLeft(BtnPPTTool, DragCanvas.ActualWidth - BtnPPTTool.ActualWidth);
            Canvas.SetTop(BtnPPTTool, DragCanvas.Height - BtnPPTTool.ActualHeight);
            // The settings button is offset 45 units right and down from the thumb, so it follows
            // the thumb's saved position.
            Canvas.SetLeft(sysSetButton, Constant.DragThumbLeft + 45);
            Canvas.SetTop(sysSetButton, Constant.DragThumbTop + 45);

            if (Constant.pptIsFullScreen)
            {
                BtnPPTTool.Visibility = Visibility.Visible;
                // The page label lives inside BtnPPTTool's control template, so it is looked up
                // with Template.FindName rather than by field name.
                var tbPageInex = BtnPPTTool.Template.FindName("LabPageIndex", BtnPPTTool) as TextBlock;
                tbPageInex.Text = Constant.pptNumStr;
            }

            // All four expansion strips start collapsed and hidden; the branch below positions
            // only the one that matches the thumb's location.
            GrdDragButton.Height = 0;
            GrdDragTop.Height = 0;
            GrdDragRight.Width = 0;
            GrdDragLeft.Width = 0;

            GrdDragLeft.Visibility = System.Windows.Visibility.Hidden;
            GrdDragButton.Visibility = System.Windows.Visibility.Hidden;
            GrdDragTop.Visibility = System.Windows.Visibility.Hidden;
            GrdDragRight.Visibility = System.Windows.Visibility.Hidden;

            // Picks the direction in which the button strip opens. Within 44 units of the left or
            // right edge it opens vertically: downward if the thumb is in the upper half, upward
            // otherwise. Elsewhere it opens horizontally toward the nearer screen centre. With the
            // default left of 44 the first test is false (44 is not < 44), so on a 1920-wide
            // canvas with a 60-wide thumb (1920-60-44 = 1816) it opens left to right and
            // GrdDragRight sits at 104.
            if (Constant.DragThumbLeft < 44 || DragCanvas.ActualWidth - DragThumb.ActualWidth - Constant.DragThumbLeft < 44)
            {
                if (Constant.DragThumbTop < DragCanvas.ActualHeight / 2)
                {
                    Constant.moveDirection = Enum.MoveDirection.topToBotton;
                    Canvas.SetLeft(GrdDragButton, Constant.DragThumbLeft);
                    Canvas.SetTop(GrdDragButton, Constant.DragThumbTop + 62);
                }
                else
                {
                    Constant.moveDirection = Enum.MoveDirection.bottonToTop;
                    Canvas.SetLeft(GrdDragTop, Constant.DragThumbLeft);
                    Canvas.SetTop(GrdDragTop, Constant.DragThumbTop + 2);
                }
            }
            else
            {
                if (Constant.DragThumbLeft < DragCanvas.ActualWidth / 2)
                {
                    Constant.moveDirection = Enum.MoveDirection.leftToRight;
                    Canvas.SetLeft(GrdDragRight, Constant.DragThumbLeft + 60);
                    Canvas.SetTop(GrdDragRight, Constant.DragThumbTop);
                }
                else
                {
                    Constant.moveDirection = Enum.MoveDirection.rightToLeft;
                    Canvas.SetLeft(GrdDragLeft, Constant.DragThumbLeft + 6);
                    Canvas.SetTop(GrdDragLeft, Constant.DragThumbTop);
                }
            }

            //设置笔和橡皮擦属性
            SetPencilColorAndLineSelect();
            // Reapplies the pen, cursor or eraser mode saved in Constant.curStatus, so the toolbar
            // reopens in the state it had before.
            switch (Constant.curStatus)
            {
                case CursorStatus.Cursor:
                    SetCursorStatus();
                    break;
                case CursorStatus.Pen:
                    SetPencil();
                    break;
                case CursorStatus.Eraser:
                    SetEraserStatus();
                    break;
                default:
                    break;
            }

            // OpenIsfFile opens with FileMode.Open and so needs an existing file. When no common
            // file is known yet, one is written first and becomes the file to load.
            if (string.IsNullOrEmpty(Constant.commonIsfFile))
            {
                CreateCommonPPTIsfFile();
                Constant.currentLoadIsfFile = Constant.commonIsfFile;
            }
            OpenIsfFile(Constant.currentLoadIsfFile);

            // The delayed callback shows the web login only if the login overlay is still visible
            // when it fires, and it runs the login on the UI thread.
            delayDealServer.DelayDeal(10);
            delayDealServer.M_Action_Progress = (isok) =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (ucLogin.Visibility == Visibility.Visible)
                    {
                        WebLogin();
                    }
                }));
            };
        }

        /// <summary>
        /// 初始化设计面板
        /// </summary>
        private void InitDesignPanel()
        {
            // When the saved ink folder is missing, a new one is built under roaming AppData as a
            // yyyy-MM-dd date folder with an hhmmss time-of-day subfolder, e.g.
            // ...\WhitePanelInk\2000-01-01\093015, so each session gets its own directory.
            if (!System.IO.Directory.Exists(Constant.designInkPath))
            {
                Constant.designInkPath = string.Format(@"{0}\YNSoft\MicroLecturer\WhitePanelInk\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), System.DateTime.Now.Date.ToString("yyyy-MM-dd").ToString());
                Constant.designInkPath = System.IO.Path.Combine(Constant.designInkPath, System.DateTime.Now.TimeOfDay.ToString("hhmmss"));
                System.IO.Directory.CreateDirectory(Constant.designInkPath);
            }
            DesigenPanelControl.SetPath(Constant.designInkPath);

            //界面居中
            ucLogin.Width = this.ActualWidth;
            ucLogin.Height = this.ActualHeight;
            ucLogin.SetGridPosition((this.ActualWidth - ucLogin.grd.ActualWidth) / 2, (this.ActualHeight - ucLogin.grd.ActualHeight) / 2);

            ucAbout.Width = this.ActualWidth;
            ucAbout.Height = this.ActualHeight;
            ucAbout.SetGridPosition((this.ActualWidth - ucAbout.grd.ActualWidth) / 2, (this.ActualHeight - ucAbout.grd.ActualHeight) / 2);

            ucSysSet.Width = this.ActualWidth;
            ucSysSet.Height = this.ActualHeight;
            ucSysSet.SetGridPosition((this.ActualWidth - ucSysSet.grd.ActualWidth) / 2, (this.ActualHeight - ucSysSet.grd.ActualHeight) / 2);

            ucUserRegOrg.Width = this.ActualWidth;
            ucUserRegOrg.Height = this.ActualHeight;
            ucUserRegOrg.SetGridPosition((this.ActualWidth - ucUserRegOrg.grd.ActualWidth) / 2, (this.ActualHeight - ucUserRegOrg.grd.ActualHeight) / 2);

            DesigenPanelControl.Width = this.ActualWidth;
            DesigenPanelControl.Height = this.ActualHeight;
            DesigenPanelControl.grd.Width = this.ActualWidth * 1.0;
            DesigenPanelControl.grd.Height = this.ActualHeight * 1.0;
            // Multiplying by 0 makes left always 0, so the design panel grid starts at the
            // window's left edge.
            double left = this.ActualWidth * 0 / 2;
            DesigenPanelControl.SetGridPosition(left, 0);

            // Page number and total page count of 0 are raised to 1, so LoadPageIndex always
            // receives a 1-based page.
            if (Constant.DesigenPanelPageNum == 0)
            {
                Constant.DesigenPanelPageNum = 1;
            }
            if (Constant.DesigenPanelTotlePage == 0)
            {
                Constant.DesigenPanelTotlePage = 1;
            }
            DesigenPanelControl.totalPage = Constant.DesigenPanelTotlePage;
            DesigenPanelControl.LoadPageIndex(Constant.DesigenPanelPageNum);
            DesigenPanelControl.LoadPageData(false);

            // Reopens the design panel when it was open in the previous state held in Constant.
            if (Constant.IsDesignPanelOpen)
            {
                ShowDesignPanel();
            }
        }
        /// <summary>
        /// 初始化设计面板代理事件
        /// </summary>
        private void InitDesignPanelActionProgress()
        {
            // The panel may raise these callbacks off the UI thread, so each one marshals through
            // Dispatcher.Invoke before it touches controls or the mode setters.
            DesigenPanelControl.M_Action_StylusButtonDown = (isOpen) =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    SetEraserStatus();
                }));
            };
            // With the panel open, releasing the stylus button returns to the mode saved in
            // Constant.preStatus; an Eraser value there matches no case and changes nothing. With
            // the panel closed it toggles instead: Pen becomes Cursor, and Cursor or Eraser
            // becomes Pen.
            DesigenPanelControl.M_Action_StylusButtonUp = (isOpen) =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (isOpen)
                    {
                        switch (Constant.preStatus)
                        {
                            case CursorStatus.Cursor:
                                SetCursorStatus();
                                break;
                            case CursorStatus.Pen:
                                SetPencil();
                                break;
                        }
                    }
                    else
                    {
                        switch (Constant.curStatus)
                        {
                            case CursorStatus.Pen:
                                {
                                    SetCursorStatus();
                                    break;
                                }
                            case CursorStatus.Cursor:
                            case CursorStatus.Eraser:
                                {
                                    SetPencil();
                                    break;
                                }
                        }
                    }
                }));
            };
            // Stops the panel's monitoring, records whether the panel is open, and reapplies the
            // current mode; Eraser is reset to the cursor mode here.
            DesigenPanelControl.M_Action_Progress = (isOpen) =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    DesigenPanelControl.StopMonitor();
                    Constant.IsDesignPanelOpen = isOpen;
                    if (Constant.curStatus == Enum.CursorStatus.Cursor || Constant.curStatus == Enum.CursorStatus.Eraser)
                    {
                        SetCursorStatus();
                    }
                    if (Constant.curStatus == CursorStatus.Pen)
                    {
                        SetPencil();
                    }
                }));
            };
            DesigenPanelControl.M_Action_SetWindowsLayer = (isTop) =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    SetWindowsLayer(isTop);
                }));
            };
            // The crop action only hides or shows the whole toolbar canvas, so the toolbar stays
            // out of the way while cropping; other messages are ignored.
            DesigenPanelControl.M_Action_CropImage = (msg) =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    switch (msg)
                    {
                        case Enum.ActionMessage.HidenToolbar:
                            DragCanvas.Visibility = Visibility.Hidden;
                            break;
                        case Enum.ActionMessage.ShowToolbar:
                            DragCanvas.Visibility = Visibility.Visible;
                            break;
                    }
                }));
            };
            // When isOk is true, only the button highlights move to the eraser. When it is false,
            // the pen or cursor mode from Constant.curStatus is applied again.
            DesigenPanelControl.M_Action_Eraser = (isOk) =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (isOk)
                    {
                        this.EraserButton.IsSelect = true;
                        this.PencilButton.IsSelect = false;
                        this.MouseButton.IsSelect = false;
                    }
                    else
                    {
                        switch (Constant.curStatus)
                        {
                            case CursorStatus.Pen:
                                SetPencil();
                                break;
                            case CursorStatus.Cursor:
                                SetCursorStatus();
                                break;
                        }
                    }
                }));
            };
            DesigenPanelControl.M_Action_ClosePanel = (isOk) =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    CloseCustomPanel();
                    CloseCoursePanel();
                }));
            };
            // Stores which button asked for login before starting WebLogin.
            DesigenPanelControl.M_Action_OpenUserLogin = (isOk, clickBtn) =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    ClickBtnName = clickBtn;
                    WebLogin();
                }));
            };

            ucLogin.M_Action_Reflesh = (isok) =>
             {
                 this.Dispatcher.Invoke(new Action(() =>
                 {
                     WebLogin();
                 }));
             };
        }

        /// <summary>
        /// Writes the current strokes to whichever ISF file was last loaded.
        /// </summary>
        public void SaveCurrentIInk()
        {
            SaveIsfFile(Constant.currentLoadIsfFile);
        }

        /// <summary>
        /// 获取PPTisf文件存储位置
        /// </summary>
        /// <param name="pptFile"></param>
        /// <returns></returns>
        private string GetPPTIsfFilesFolder(string pptFile)
        {
            // Every ISF folder for a presentation lives under roaming
            // AppData\YNSoft\MicroLecturer\SolreVia, and the base folder is created on demand.
            string baseDir = string.Format(@"{0}\YNSoft\MicroLecturer\SolreVia\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            if (!System.IO.Directory.Exists(baseDir))
            {
                System.IO.Directory.CreateDirectory(baseDir);
            }
            // A new GUID is generated on every call but used only for a path not yet in
            // Constant.pptFileIds. A repeated path reuses its stored GUID and gets the same folder
            // back within the session.
            string guid = System.Guid.NewGuid().ToString();

            if (Constant.pptFileIds.ContainsKey(pptFile))
            {
                guid = Constant.pptFileIds[pptFile];
            }
            else
            {
                Constant.pptFileIds.Add(pptFile, guid);
            }

            string isfFileDir = System.IO.Path.Combine(baseDir, guid);
            if (!System.IO.Directory.Exists(isfFileDir))
            {
                System.IO.Directory.CreateDirectory(isfFileDir);
            }
            return isfFileDir;
        }
        /// <summary>
        /// 创建通用PPT的ink存储文件
        /// </summary>
        private void CreateCommonPPTIsfFile()
        {
            string baseDir = string.Format(@"{0}\YNSoft\MicroLecturer\SolreVia\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            if (!System.IO.Directory.Exists(baseDir))
            {
                System.IO.Directory.CreateDirectory(baseDir);
            }

            // The common file has a fixed name, so each call rewrites Common.isf with the strokes
            // currently on the canvas.
            Constant.commonIsfFile = System.IO.Path.Combine(baseDir, "Common.isf");
            SaveIsfFile(Constant.commonIsfFile);
        }

        /// <summary>
        /// Strokes are cleared before opening, so if the file is missing or unreadable the
        /// exception propagates and the canvas is left empty. The finally block closes the stream
        /// in either case.
        /// </summary>
        private void OpenIsfFile(string fileName)
        {
            FileStream fs = null;
            ink.Strokes.Clear();
            try
            {
                fs = new FileStream(fileName, FileMode.Open);
                // The collection is replaced, not merged; strokes drawn before the load are
                // discarded.
                ink.Strokes = new StrokeCollection(fs);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }

        }
        /// <summary>
        /// 存储墨迹
        /// </summary>
        /// <param name="fileName"></param>
        public void SaveIsfFile(string fileName)
        {
            FileStream fs = null;
            try
            {
                // FileMode.Create truncates an existing file, so the saved file always holds
                // exactly the strokes on the canvas at this moment.
                fs = File.Open(fileName, FileMode.Create);
                ink.Strokes.Save(fs);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Moves the thumb to the coordinates stored in Constant, without redoing the strip layout
        /// that InitInterface performs.
        /// </summary>
        public void SetDragThumb()
        {
            Canvas.SetLeft(DragThumb, Constant.DragThumbLeft);
            Canvas.SetTop(DragThumb, Constant.DragThumbTop);
        }
        #endregion

        /// <summary>
        /// The driver check reports a device count asynchronously. The callback stores it in this
        /// window and in Constant, then sets the camera button to state 1 for at least one device
        /// and state 0 for none.
        /// </summary>
        private void CheckCamera()
        {
            driverCheckSvr.VideoDriverCheck();
            driverCheckSvr.M_Action_Progress = (driverCount) =>
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    cameraCount = driverCount;
                    Constant.cameraCount = driverCount;
                    if (driverCount > 0)
                    {
                        SetCameraBtnStatus(1);
                    }
                    else
                    {
                        SetCameraBtnStatus(0);
                    }
                }));
            };
        }
    }
}
