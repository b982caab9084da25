/*
 * Starts and supervises the application from a window that collapses itself once loaded. The
 * constructor resets login and hardware keys in Constant.iniFile, starts the update, network, USB,
 * serial-port and tablet-SDK checks, launches helper processes, builds the tray icon, creates the
 * DragWindow held in mainForm and starts a 2-second timer. Hardware reports from the USB notifier,
 * WMI events, the SDK callback and serial replies update the HardCheck/Status key and shared
 * flags, and several of them rebuild mainForm. Worker-thread callbacks pass through Dispatcher
 * first. The tray "退出" item leads to CloseWindow, which uploads the usage log, stops services and
 * ends the process.
 */
using Hardcodet.Wpf.TaskbarNotification;
using LibUsbDotNet.DeviceNotify;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Resources;
using System.Windows.Threading;
using JaldeLia.Update.Common.Download;
using JaldeLia.Update.Models;
using SolreVia.Common;
using SolreVia.Server;
using SolreVia.PPTControlListener;
using System.Net;

namespace SolreVia
{
    /// <summary>
    /// StartUp.xaml 的交互逻辑
    /// </summary>
    public partial class StartUp : Window
    {
        /// <summary>
        /// WndProc reacts to this message id, and Window_Loaded adds it to the message filter so
        /// that other processes can deliver it to this window.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;//复制数据消息
        public const int WM_MICMSG = 0x0FB8;//自定义的消息
        /// <summary>
        /// Ticks every 2 seconds into Timer_Tick. pause stops it and continu starts it again, so no
        /// driver restarts or window rebuilds happen while the system is suspended.
        /// </summary>
        private DispatcherTimer _timer;
        /// <summary>
        /// Holds the single main window, or null while it is closed. Nearly every handler checks it
        /// for null before use. ReBuidMainform, continu and TimerCheckPenTablet replace it with a
        /// fresh DragWindow.
        /// </summary>
        private DragWindow mainForm = null;
        /// <summary>
        /// Read and cleared in one place only: the first TimerCheckPenTablet pass that finds no
        /// hardware and no window. This limits the "no hardware" balloon to one showing.
        /// </summary>
        private Boolean isFirstSetup = true;
        private Boolean isMiviDor = false;//是否为依能硬件
        private Boolean isDogLink = false;//加密狗是否连接
        private Boolean isBoardLink = false;//数位板是否连接
        /// <summary>
        /// Set when isBoardLink flips between the SDK callback cases. It is cleared only in
        /// TimerCheckPenTablet, after that method closes the window.
        /// </summary>
        private Boolean isBoardLinkChange = false;//记录数位板状态是否改变
        private Boolean isPenTabletLink = false;//数位板是否连接
        /// <summary>
        /// Set by the SDK noDevice case and cleared when the DelayDeal handler reports completion.
        /// While it is true, TimerCheckPenTablet neither re-shows nor closes the main window.
        /// </summary>
        private Boolean isDealay = false;//检测到没有设备时是否延时断开
        private String USBEventTime = "";//U盘插拔时间
        /// <summary>
        /// The two handler fields keep the exact delegate instances added in addEventsHandlers, so
        /// detachEventsHandlers can remove those same instances from SystemEvents.
        /// </summary>
        SessionEndedEventHandler seeh = null;
        PowerModeChangedEventHandler pmceh = null;
        /// <summary>
        /// Incremented by the handler from DelayDealGetTouchEvent when a cursor change arrives
        /// while inking. DealNoTouch compares it with Constant.inkStatusClickCount to decide
        /// whether touch input has failed.
        /// </summary>
        private int inkModelClickCount = 0;//进入书写模式的点击次数
        private int errorCount = 0;//失效的时候第一次点击(防止点击一次进入到书写模式从而计数为1)
        /// <summary>
        /// Set to true by SecondCheck before it re-probes, so that second serial probe can start at
        /// most once per run.
        /// </summary>
        Boolean isCheckAgain = false;//判断是否再次检测依能设备
        /// <summary>
        /// Becomes true when the GetHardwareNum loop has visited every port. SecondCheck requires
        /// it before it retries.
        /// </summary>
        Boolean isFisrtCheckOk = false;//判断第一次检测是否成功  
        private VideoDriverCheckServer driverCheckSvr = new VideoDriverCheckServer();//视频驱动检测
        private DogCheckServer checkSvr = new DogCheckServer();//检查加密狗服务
        /// <summary>
        /// Told to re-read the hardware state through NoteMicroLecturer after every
        /// HardCheck/Status write in the SDK callback. It also starts and closes the MicroLecturer
        /// process.
        /// </summary>
        private MciroLecturerControlServer mControlServer = new MciroLecturerControlServer();
        private GraphicsTabletCheckServer tabletCheckServer = new GraphicsTabletCheckServer();//数位板检测服务
        /// <summary>
        /// Shared by DelayDeal, DelayDealGetTouchEvent and the display-change handler. Each caller
        /// sets M_Action_Progress with "=", so only the handler assigned most recently stays
        /// attached to this instance.
        /// </summary>
        private DelayDealServer delayDealServer = new DelayDealServer();
        private UserCursorIsCanSetCheck userCursorIsCanSetCheck = new UserCursorIsCanSetCheck();
        private HardwareNumCheckServer hardwareNumCheckServer = new HardwareNumCheckServer();
        /// <summary>
        /// One SerialPort object is reused for every probed port. GetHardwareNum closes it and
        /// detaches Com_DataReceived before each reuse, so the handler is never attached twice.
        /// </summary>
        private SerialPort ComDevice = new SerialPort();
        /// <summary>
        /// Filled on the UI thread by SerialPortCheck and read by the GetHardwareNum thread.
        /// </summary>
        private List<string> portNames = new List<string>();//接口名称
        /// <summary>
        /// Watches WMI device-change events. EventArrived is raised on a thread other than the UI
        /// thread.
        /// </summary>
        private ManagementEventWatcher usbWatcher;//USB设备插拔

        /// <summary>
        /// Flag value 1 adds the message to the window's filter, so processes at a lower integrity
        /// level can still send it.
        /// </summary>
        [DllImport("user32", EntryPoint = "ChangeWindowMessageFilter")]
        public static extern bool ChangeWindowMessageFilter(uint msg, int flags);

        /// <summary>
        /// The order of steps matters. The ini reset runs first, so detectors that write Status
        /// True start from False. mainForm is created last, so callbacks that arrive earlier find
        /// it null and skip their UI work.
        /// </summary>
        public StartUp()
        {
            // An exception in any step leaves this try, so the steps after it, including creation
            // of mainForm, do not run and nothing is logged.
            try
            {
                InitializeComponent();
                // Runs before any detector is registered, so a stale Status=True or login data
                // from an earlier run is not seen as current.
                initIniFile();
                // Paired with EnableDX3D(true) in CloseWindow, which restores the setting on exit.
                RegistryHelpers.EnableDX3D(false);
                UserCursorCanSetCheck();
                Update();
                InitPPTControl();
                // Constant.UsbDeviceNotifier is disabled and this handler removed in CloseWindow.
                Constant.UsbDeviceNotifier.OnDeviceNotify += UsbDeviceNotifier_OnDeviceNotify;
                // Win32_DeviceChangeEvent fires for any device change, not only USB storage. The
                // handler therefore re-runs the camera and dongle checks on every event.
                usbWatcher = new ManagementEventWatcher("SELECT * FROM Win32_DeviceChangeEvent");
                usbWatcher.EventArrived += USBEventHandler;
                usbWatcher.Start();
                // A resolution change leads to a rebuild of mainForm after a 1000 ms delay.
                SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
                DogCheck();
                CheckCamera();
                USBBoardCheck();
                SerialPortCheck();
                RegisterCallback();
                CheckNet();
                InitServer();
                TrayIcon();
                Constant.timerServer = new TimerServer();
                // The progress callback is a no-op, so TimerServer runs without reporting back to
                // this window.
                Constant.timerServer.M_Action_Progress = isOk => { };
                Constant.timerServer.TimerAction();
                // Listens on the loopback address, port 4445. Every value it reports through
                // M_Action_Progress is passed on to the PPT controller through
                // SendMsgToPPTControlServer.
                Constant.msc = new MicroServerCore(IPAddress.Loopback, 4445);
                Constant.msc.M_Action_Progress = command => new SendMsgToPPTControlServer().SendMsgToPPTControl(command);
                _timer = new DispatcherTimer();
                _timer.Interval = new TimeSpan(0, 0, 2);
                _timer.Tick += Timer_Tick;
                _timer.Start();
                // Kept so UploadUserLog can compute useLongTime as the span from this moment to
                // each upload.
                Constant.appStarttime = ApplicationHelper.GetBeijingTime();
                if (File.Exists(Constant.iniFile))
                {
                    string changeScreenStatus = OperateIniFile.ReadIniData("Setup", "ChangeScreenStatus", "", Constant.iniFile);
                    // Only the exact value "1" switches the screen mode. A missing key reads as ""
                    // and leaves the mode unchanged.
                    if (changeScreenStatus == "1")
                    {
                        ScreenHelper.SetScreenMode(1);
                    }
                }
                mainForm = new DragWindow();
                // The first window shows the login panel. ReBuidMainform hides it instead and
                // replays the stored logins.
                mainForm.ucLogin.Visibility = System.Windows.Visibility.Visible;
                mainForm.Show();
                // The first periodic upload happens 180 seconds after start. UploadPrevLog resends
                // logs saved by earlier runs, and InitMac fills Constant.MacAdress, which the
                // uploads include.
                UploadLog();
                UploadPrevLog();
                InitMac();
            }
            catch
            {
            }
        }
        /// <summary>
        /// 初始化配置文件
        /// </summary>
        private void initIniFile()
        {
            try
            {
                // Writes "False", the text of false.ToString(). The detectors later write "True"
                // in the same form, so readers of this key must compare that text.
                OperateIniFile.WriteIniData("HardCheck", "Status", false.ToString(), Constant.iniFile);
                OperateIniFile.WriteIniData("UserLogin", "Uid", "", Constant.iniFile);
                OperateIniFile.WriteIniData("UserLogin", "HeadImagePath", "", Constant.iniFile);
                OperateIniFile.WriteIniData("UserLogin", "UserOccupationType", "", Constant.iniFile);
                OperateIniFile.WriteIniData("UserLogin", "UserName", "", Constant.iniFile);
                OperateIniFile.WriteIniData("UserLogin", "UserName", "", Constant.iniFile);
                OperateIniFile.WriteIniData("UserLogin", "ExportBoardPath", "", Constant.iniFile);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 注册回调
        /// </summary>
        public void RegisterCallback()
        {
            // The initial value 11 is replaced only if the SDK DLL loaded and registration
            // returns.
            int sdkResult = 11;
            try
            {
                // Registration runs on its own thread so a slow native call does not block the
                // constructor. Storing the delegate in tabletCheckServer.callback keeps it
                // reachable for the garbage collector while native code holds a pointer to it.
                Thread th = new Thread(() =>
                {
                    try
                    {
                        tabletCheckServer.callback = tabletCheckServer.CallbackResult_Fun;
                        if (Constant.dllLoadSuccess)
                        {
                            sdkResult = GraphicsTabletCheckServer.oem07_registerCallback(tabletCheckServer.callback);//对应注销接口oem07_unregisterCallback
                        }
                        else
                        {
                            LogHelper.Info("无法加载数位板检测接口");
                        }
                    }
                    catch
                    {
                        LogHelper.Info("启动数位板检测出现异常");
                    }
                });
                th.Start();
                // Assigned after the thread starts. Each SDK message code is marshalled to the UI
                // thread before the flags, the ini file or mainForm are touched.
                tabletCheckServer.M_Action_Progress = message =>
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        switch (message)
                        {
                            // isBoardLinkChange is raised only on a false-to-true transition.
                            // Repeated success reports leave it unchanged.
                            case (uint)GraphicsTabletCheckServer.SdkReturnResult.sucess:
                                if (!isBoardLink) {
                                    isBoardLinkChange = true;
                                }
                                isBoardLink = true;
                                LogHelper.Info("检测到依能设备");
                                OperateIniFile.WriteIniData("HardCheck", "Status", true.ToString(), Constant.iniFile);
                                mControlServer.NoteMicroLecturer();
                                break;
                            // A registration failure clears isBoardLink without raising
                            // isBoardLinkChange.
                            case (uint)GraphicsTabletCheckServer.SdkReturnResult.registerCallbackFail:
                                OperateIniFile.WriteIniData("HardCheck", "Status", false.ToString(), Constant.iniFile);
                                mControlServer.NoteMicroLecturer();
                                LogHelper.Info("调用数位板检测SDK注册方法发生错误");
                                isBoardLink = false;
                                break;
                            // A device that is present but not recognised counts as disconnected.
                            // The change flag is raised only if the board was linked before.
                            case (uint)GraphicsTabletCheckServer.SdkReturnResult.isNotElnoVan:
                                LogHelper.Info("检测到设备但不是依能设备");
                                OperateIniFile.WriteIniData("HardCheck", "Status", false.ToString(), Constant.iniFile);
                                mControlServer.NoteMicroLecturer();
                                if (isBoardLink) {
                                    isBoardLinkChange = true;
                                }
                                isBoardLink = false;
                                break;
                            // Starts a 1400 ms delay and sets isDealay. Until the delay ends,
                            // TimerCheckPenTablet does not close the window, so a short dropout
                            // does not tear down the UI.
                            case (uint)GraphicsTabletCheckServer.SdkReturnResult.noDevice:
                                if (isBoardLink) {
                                    isBoardLinkChange = true;
                                }
                                isBoardLink = false;
                                LogHelper.Info("没有检测到设备连接");
                                OperateIniFile.WriteIniData("HardCheck", "Status", false.ToString(), Constant.iniFile);
                                mControlServer.NoteMicroLecturer();
                                isDealay = true;
                                delayDealServer.DelayDeal(1400);
                                DelayDeal();
                                break;
                            // isGetSdkMessenage stays true only when no main window exists. With a
                            // window present it is reset right away.
                            case (uint)GraphicsTabletCheckServer.SdkReturnResult.penBtnDown:
                                Constant.isGetSdkMessenage = true;
                                LogHelper.Info("SDK收到按了数位板左键");
                                isBoardLink = true;
                                if (mainForm != null)
                                {
                                    Constant.isGetSdkMessenage = false;
                                    break;
                                }
                                break;
                            case (uint)GraphicsTabletCheckServer.SdkReturnResult.eraserBtnDown:
                                Constant.isGetSdkMessenage = true;
                                LogHelper.Info("SDK收到按了数位板右键");
                                isBoardLink = true;
                                if (mainForm != null)
                                {
                                    Constant.isGetSdkMessenage = false;
                                    break;
                                }
                                break;
                            // These three SDK codes are received but cause no action.
                            case (uint)GraphicsTabletCheckServer.SdkReturnResult.eraserStateClean:
                                break;
                            case (uint)GraphicsTabletCheckServer.SdkReturnResult.lostDevice:
                                break;
                            case (uint)GraphicsTabletCheckServer.SdkReturnResult.reportRate:
                                break;
                            // After a 40 ms delay, the DelayDealGetTouchEvent handler counts the
                            // cursor change as an inking click if the canvas is in an ink mode.
                            case (uint)GraphicsTabletCheckServer.SdkReturnResult.cursorStateChange:
                                delayDealServer.DelayDeal(40);
                                DelayDealGetTouchEvent();
                                break;
                        }
                    }));
                };
            }
            catch (Exception e)
            {
                MessageBox.Show("调用SDK接口出现错误：" + e.Message);
            }
        }
        private void DelayDeal() {
            // Replaces the shared delay handler. When the delay completes, isDealay is cleared;
            // isBoardLink keeps whatever the SDK last reported, and a success that arrived during
            // the delay is only logged.
            delayDealServer.M_Action_Progress = isOK =>
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    if (isOK)
                    {
                        isDealay = false;
                        if (isBoardLink)
                        {
                            LogHelper.Info("检测到设备");
                        }
                        else
                        {
                            isBoardLink = false;
                        }
                    }
                }));
            };
        }
        private void DelayDealGetTouchEvent()
        {
            // Counts a click when the canvas is in Ink or EraseByPoint mode or a stylus is in
            // range. DealNoTouch later compares this count with the clicks the ink layer recorded.
            delayDealServer.M_Action_Progress = isOK =>
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    if (isOK)
                    {
                        if (mainForm == null) {
                            return;
                        }
                        if (mainForm.ink.EditingMode == InkCanvasEditingMode.Ink || Constant.isStylusEnter || mainForm.ink.EditingMode == InkCanvasEditingMode.EraseByPoint)
                        {
                            inkModelClickCount++;
                        }
                    }
                }));
            };
        }
        #region USB加密狗、电教板检测
        /// <summary>
        /// Runs on the WMI event thread. CheckCamera routes its result through Dispatcher, and
        /// DogCheck starts the dongle service's check.
        /// </summary>
        void USBEventHandler(object sender, EventArrivedEventArgs e)
        {
            try
            {
                //检查同一个时间点是否处理过U盘监控事件
                string nowTimeStr = DateTime.Now.ToString();
                if (USBEventTime != nowTimeStr)
                {
                    CheckCamera();
                    DogCheck();//检查依能硬件  
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info("硬件检测时出现错误：" + ex.Message);
            }
        }
        /// <summary>
        /// USB插拔事件监听
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void UsbDeviceNotifier_OnDeviceNotify(object sender, DeviceNotifyEventArgs e)
        {
            try
            {
                // Only the device with this vendor id and product id is handled here. Any other
                // device change triggers DogCheck instead.
                if (e.Device.IdVendor == 0x256C && e.Device.IdProduct == 0x006E)
                {
                    switch (e.EventType)
                    {
                        case EventType.DeviceArrival:
                            // On arrival, Constant.hasBordUsb lets Timer_Tick start the tablet
                            // driver if it is not running, the window is rebuilt and Status
                            // becomes True.
                            Constant.hasBordUsb = true;
                            ReBuidMainform();
                            OperateIniFile.WriteIniData("HardCheck", "Status", true.ToString(), Constant.iniFile);
                            break;
                        case EventType.DeviceRemoveComplete:
                            Constant.hasBordUsb = false;
                            OperateIniFile.WriteIniData("HardCheck", "Status", false.ToString(), Constant.iniFile);
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    DogCheck();//检查依能硬件   
                }
            }
            catch (Exception ex)
            {
                LogHelper.Info("硬件检测时出现错误：" + ex.Message);
            }
        }
        /// <summary>
        /// 重新构建主界面
        /// </summary>
        private void ReBuidMainform() {
            // Does nothing when mainForm is null. Otherwise ink and the current page are saved and
            // the hotkey removed before the window closes, so nothing is lost and the hotkey is
            // free when the new window registers it.
            try
            {
                if (mainForm != null)
                {
                    mainForm.SaveCurrentIInk();
                    mainForm.RemoveHotKey();
                    mainForm.DesigenPanelControl.SaveCurrentPage();
                    mainForm.Close();
                    mainForm = null;
                    // The second preview screen belongs to the old window, so it is closed with
                    // it.
                    if (Constant.wSecondPreScreen != null) {
                        Constant.wSecondPreScreen.Close();
                        Constant.wSecondPreScreen = null;
                    }
                    if (mainForm == null)
                    {
                        // Resets the shared position and size values in Constant, the drag thumb
                        // to -100 and the panel grid to zero size at -1000, before the new
                        // DragWindow is built.
                        Constant.DragThumbLeft = -100;
                        Constant.DragThumbTop = -100;
                        Constant.DesigenPanelGridWith = 0;
                        Constant.DesigenPanelGridHeight = 0;
                        Constant.DesigenPanelGridLeft = -1000;
                        Constant.DesigenPanelGridTop = -1000;
                        mainForm = new DragWindow();
                        mainForm.ucLogin.Visibility = System.Windows.Visibility.Hidden;
                        mainForm.Show();
                        // Replays the first stored user into both the panel and the window, so a
                        // rebuild keeps the current login without showing the login panel.
                        if (Constant.userList.Count > 0)
                        {
                            mainForm.DesigenPanelControl.DealLogin(Constant.userList[0]);
                        }
                        if (Constant.Login_UserList.Count > 0)
                        {
                            mainForm.DealLogin(Constant.Login_UserList[0]);
                        }
                    }
                }
            }
            catch {
            }
        }
        /// <summary>
        /// 检查摄像头是否已经连接
        /// </summary>
        private void CheckCamera() {
            // Starts the driver count and then attaches the callback. The callback updates counts
            // only when mainForm exists; for example 2 cameras give cameraCount 2 and button
            // status 1, and 0 cameras give status 0.
            driverCheckSvr.VideoDriverCheck();
            driverCheckSvr.M_Action_Progress = driverCount => {
                Dispatcher.Invoke(new Action(() =>
                {
                    if (mainForm != null)
                    {
                        mainForm.cameraCount = driverCount;
                        Constant.cameraCount = driverCount;
                        if (driverCount > 0)
                        {
                            mainForm.SetCameraBtnStatus(1);
                        }
                        else {
                            mainForm.SetCameraBtnStatus(0);
                        }
                    }
                }));
            };
        }
        /// <summary>
        /// 检查依能硬件
        /// </summary>
        private void DogCheck()
        {
            checkSvr.HardWareCheck();
        }
        /// <summary>
        /// 检查数位板
        /// </summary>
        private void USBBoardCheck() {
            // Builds a new BoardCheckServer on each call, so no state carries over between checks.
            BoardCheckServer boardDevice = new BoardCheckServer();
            boardDevice.BoardCheck();
        }
        /// <summary>
        /// 串口接收数据时触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Com_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try {
                // Reads every byte already buffered and decodes it with Encoding.Default, the
                // system ANSI code page. Any non-empty reply becomes Constant.hardwareNum and sets
                // Status True.
                byte[] ReDatas = new byte[ComDevice.BytesToRead];
                ComDevice.Read(ReDatas, 0, ReDatas.Length);
                string num = Encoding.Default.GetString(ReDatas);
                if (!string.IsNullOrEmpty(num))
                {
                    Constant.hasSeltaRa = true;
                    Constant.hardwareNum = num;
                    OperateIniFile.WriteIniData("HardCheck", "Status", true.ToString(), Constant.iniFile);
                }
                // Closes the port and detaches this handler after the first read, so each probed
                // port yields at most one reply.
                if (ComDevice.IsOpen)
                {
                    ComDevice.Close();
                    ComDevice.DataReceived -= Com_DataReceived;
                }
            }
            catch{
            }
        }
        /// <summary>
        /// 串口检测
        /// </summary>
        private void SerialPortCheck() {
            try {
                portNames = SerialPort.GetPortNames().ToList();
                // Probes only when a port other than COM1 exists. ["COM1"] gives no probe,
                // ["COM3"] probes COM3, and ["COM1","COM4"] starts the loop, which then skips
                // COM1.
                if (portNames.Count > 0) {
                    if (portNames.Count == 1) {
                        if (portNames[0].ToLower() != "com1")
                        {
                            GetHardwareNum();
                        }
                    }
                    else
                    {
                        GetHardwareNum();
                    }
                }
            }
            catch { 
            }
        }
        /// <summary>
        /// 获取硬件编号
        /// </summary>
        private void GetHardwareNum() {
            // The probe thread is kept in Constant.GetHardNumber so CloseWindow can abort it.
            Constant.GetHardNumber = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // num and isContinue are locals captured by both the probe thread and the
                    // UI-thread callback. The thread starts one port, then polls every 400 ms
                    // until the callback advances num and sets isContinue again.
                    int num = 0;
                    bool isContinue = true;
                    while (num < portNames.Count)
                    {
                        if (isContinue) {
                            isContinue = false;
                            string item = portNames[num];
                            if (item.ToLower() != "com1")
                            {
                                // Closing the port and removing the handler before re-adding it
                                // keeps Com_DataReceived attached exactly once for the port about
                                // to be probed.
                                if (ComDevice.IsOpen)
                                {
                                    ComDevice.Close();
                                    ComDevice.DataReceived -= Com_DataReceived;
                                }
                                ComDevice.DataReceived += Com_DataReceived;
                                hardwareNumCheckServer.HardwareNumCheck(ComDevice, item);
                                // When the port is open, the check's result sends the bytes of
                                // Constant.SendKey. Every branch increments num and sets
                                // isContinue, so with ports COM3 and COM5 the loop moves from num
                                // 0 to 1 to 2 and then ends.
                                hardwareNumCheckServer.M_Action_Progress = isOK =>
                                {
                                    Dispatcher.Invoke(new Action(() =>
                                    {
                                        if (isOK)
                                        {
                                            if (ComDevice.IsOpen)
                                            {
                                                try
                                                {
                                                    byte[] sdValue = null;
                                                    sdValue = FromHex(Constant.SendKey);
                                                    SendData(sdValue);
                                                    num++;
                                                    isContinue = true;
                                                }
                                                catch (Exception ex)
                                                {
                                                    num++;
                                                    isContinue = true;
                                                }
                                            }
                                            else
                                            {
                                                num++;
                                                isContinue = true;
                                            }
                                        }
                                        else
                                        {
                                            num++;
                                            isContinue = true;
                                        }
                                    }));
                                };
                            }
                            else
                            {
                                num++;
                                isContinue = true;
                            }
                        }
                        Thread.Sleep(400);
                    }
                    // Reached only after all ports have been stepped through. SecondCheck uses
                    // this flag.
                    isFisrtCheckOk = true;
                }
                catch
                {
                }
            }));
            Constant.GetHardNumber.Start();
        }
        /// <summary>
        /// 将Hex字符串转换为支持的Byte[]格式  
        /// </summary>
        /// <param name="hex">Hex字符串</param>
        /// <returns></returns>
        private byte[] FromHex(string hex)
        {
            // Drops dashes and converts each pair of hex digits to one byte. For example "0A-FF"
            // becomes "0AFF" and then {0x0A, 0xFF}. With an odd length the last digit is ignored,
            // and a pair that fails to parse leaves that byte 0.
            hex = hex.Replace("-", "");
            byte[] raw = new byte[hex.Length / 2];
            for (int i = 0; i < raw.Length; i++)
            {
                try
                {
                    raw[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
                }
                catch (Exception ex)
                {
                }
            }
            return raw;
        }
        /// <summary>
        /// 发送数据
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool SendData(byte[] data)
        {
            // Returns true only when the port is open and Write completes without throwing. A
            // closed port or a write error gives false.
            if (ComDevice.IsOpen)
            {
                try
                {
                    ComDevice.Write(data, 0, data.Length);
                    return true;
                }
                catch (Exception ex)
                {
                    return false;
                }
            }
            return false;
        }
        /// <summary>
        /// 第二次进行检测
        /// </summary>
        private void SecondCheck() {
            // Retries only once per run, only for the hardware flagged by isMiviDor, after the
            // first pass has finished, and while no hardware number was received. It sets
            // Constant.BaudRate to "115200" before probing again.
            if (isMiviDor && isFisrtCheckOk && Constant.hardwareNum == string.Empty && !isCheckAgain)
            {
                isCheckAgain = true;
                Constant.BaudRate = "115200";
                GetHardwareNum();
            }
        }
        #endregion
        /// <summary>
        /// 检查屏幕分辨率改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            LogHelper.Info("屏幕分辨率改变了");
            // Waits 1000 ms so a burst of display changes settles, then rebuilds mainForm on the
            // UI thread.
            delayDealServer.DelayDeal(1000);
            delayDealServer.M_Action_Progress = isOk => {
                Dispatcher.Invoke(new Action(()=> {
                    if (isOk)
                    {
                        ReBuidMainform();
                    }
                }));
            };
        }
        /// <summary>
        /// 禁用WPF对Tablet的支持
        /// </summary>
        public static void DisableWPFTabletSupport()
        {
            // Get a collection of the tablet devices for this window.  
            TabletDeviceCollection devices = Tablet.TabletDevices;

            // Uses reflection on WPF's non-public StylusLogic. Each OnTabletRemoved(0) call
            // removes the device at index 0, which shrinks the collection and ends the loop. With
            // no tablets, nothing happens.
            if (devices.Count > 0)
            {

                // Get the Type of InputManager.
                Type inputManagerType = typeof(InputManager);

                // Call the StylusLogic method on the InputManager.Current instance.
                object stylusLogic = inputManagerType.InvokeMember("StylusLogic",
                    BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null,
                    InputManager.Current, null);

                if (stylusLogic != null)
                {
                    //  Get the type of the stylusLogic returned from the call to StylusLogic.
                    Type stylusLogicType = stylusLogic.GetType();

                    // Loop until there are no more devices in the collection.
                    while (devices.Count > 0)
                    {
                        // Remove the first tablet device in the devices collection.
                        stylusLogicType.InvokeMember("OnTabletRemoved", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, stylusLogic, new object[] { (uint)0 });
                    }
                }
            }
        }
        /// <summary>
        /// 启用WPF对Tablet的支持
        /// </summary>
        public static void EnableWPFTabletSupport()
        {
            // Get a collection of the tablet devices for this window.  
            TabletDeviceCollection devices = Tablet.TabletDevices;

            // Reverses DisableWPFTabletSupport: EnableCore turns stylus handling back on, and
            // UpdateTablets makes the collection enumerate devices again. Does nothing when the
            // collection is empty.
            if (devices.Count > 0)
            {
                // Get the Type of InputManager.
                Type inputManagerType = typeof(System.Windows.Input.InputManager);

                // Call the StylusLogic method on the InputManager.Current instance.
                object stylusLogic = inputManagerType.InvokeMember("StylusLogic",
                    BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null,
                    InputManager.Current, null);

                if (stylusLogic != null)
                {
                    //  Get the type of the stylusLogic returned from the call to StylusLogic.
                    Type stylusLogicType = stylusLogic.GetType();

                    stylusLogicType.InvokeMember("EnableCore", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, stylusLogic, null);

                    Type tabletDeviceCollectionType = devices.GetType();
                    tabletDeviceCollectionType.InvokeMember("UpdateTablets", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, devices, null);

                }
            }
        }
        #region 定时期检测数位板(基于数位板驱动的检测)
        /// <summary>
        /// Runs on the UI thread every 2 seconds, so the checks below may touch mainForm directly.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            //检查驱动程序进程是否存在
            TimerTabletDriverRunCheck();
        }
        /// <summary>
        /// 检查数位板驱动进程和ppt控制器进程是否在运行
        /// </summary>
        private void TimerTabletDriverRunCheck()
        {
            try
            {
                // The driver is started only when the board's USB device is present and no process
                // named TabletDriver is running.
                string driverName = "TabletDriver";
                if (Constant.hasBordUsb && !ApplicationHelper.FindProc(driverName))
                {
                    // The path is looked up once and cached in Constant.tabletDriverPath. The
                    // second uninstall key is read only when the first key is absent, not when the
                    // first key lacks InstallLocation. "Nothing" is the default returned for a
                    // missing value.
                    if (string.IsNullOrEmpty(Constant.tabletDriverPath))
                    {
                        RegistryKey driverKey = RegistryHelpers.GetRegistryKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{39089688-F09E-4DAD-8C80-647D3DF68630}_is1");
                        if (driverKey != null)
                        {
                            string installLocation = driverKey.GetValue("InstallLocation", "Nothing").ToString();
                            if (installLocation != "Nothing")
                            {
                                // InstallLocation is joined without a separator, so it must end in
                                // a backslash: "C:\Tablet\" gives "C:\Tablet\TabletDriver.exe".
                                Constant.tabletDriverPath = installLocation + driverName + ".exe";
                            }
                        }
                        else
                        {
                            driverKey = RegistryHelpers.GetRegistryKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\{62047893-F186-48B8-83A5-1C74D8666D19}_is1");
                            if (driverKey != null)
                            {
                                string installLocation = driverKey.GetValue("InstallLocation", "Nothing").ToString();
                                if (installLocation != "Nothing")
                                {
                                    Constant.tabletDriverPath = installLocation + driverName + ".exe";
                                }
                            }
                        }
                    }
                    // File.Exists returns false for an empty or null path, so nothing starts until
                    // a location is found. After the driver starts, mainForm is rebuilt.
                    if (File.Exists(Constant.tabletDriverPath))
                    {
                        ApplicationHelper.StartApp(Constant.tabletDriverPath, "-hide");
                        if (mainForm != null)
                        {
                            ReBuidMainform();
                        }
                    }
                }
                // Restarts the PPT controller process on any tick where it is not found running.
                if (!ApplicationHelper.FindProc("JaltaRen"))
                {
                    InitPPTControl();
                }
            }
            catch
            {
            }
        }
        #region 无用方法
        /// <summary>
        /// 该方法已经不使用，使用数位板SDK的方式来检测数位板
        /// </summary>
        private void TimerCheckPenTablet()
        {
            DealNoTouch();
            Constant.inkStatusClickCount = 0;
            inkModelClickCount = 0;
            // Holds the previous value so a change in tablet presence since the last pass can
            // raise isBoardLinkChange.
            bool recodePenTablet = isPenTabletLink;
            isPenTabletLink = true;
            isBoardLink = true;
            TabletDeviceCollection tablets = Tablet.TabletDevices;
            foreach (TabletDevice pointDevice in tablets)
            {
                // Matches tablets by their exact device name.
                if (pointDevice.Name == "Pen Tablet" || pointDevice.Name == "Huion Tablet")
                {
                    isPenTabletLink = true;
                }
            }
            if (isPenTabletLink != recodePenTablet) {
                isBoardLinkChange = true;
            }
            //判断硬件状态，显示或者隐藏窗口
            if (isMiviDor)
            {
                // For this hardware, a link change closes the window after saving ink and the
                // page. The next block recreates it at once, because mainForm is then null.
                if (isBoardLinkChange)
                {
                    LogHelper.Info("检测到有无线接收器插拔了");
                    isBoardLinkChange = false;
                    if (mainForm != null)
                    {
                        mainForm.SaveCurrentIInk();
                        mainForm.DesigenPanelControl.SaveCurrentPage();
                        mainForm.DesigenPanelControl.StopTimer();
                        StreamResourceInfo StreamResourceInfo = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Ico48px.ico"));
                        if (StreamResourceInfo != null)
                        {
                            Constant.notifyIcon.Icon = new System.Drawing.Icon(StreamResourceInfo.Stream);
                        }
                        // IsShowMessage gates whether the window announces the change. It is set
                        // to true again afterwards, so only the pass after it was cleared
                        // elsewhere is silent.
                        if (Constant.IsShowMessage)
                        {
                            mainForm.SetInterfaceByGraphicstabletCheck(false);
                        }
                        Constant.IsShowMessage = true;
                        mainForm.Close();
                        mainForm = null;
                        ContextMenu contextMenu = Constant.notifyIcon.ContextMenu;
                        // Every tray item except "退出" is hidden by comparing header text, so
                        // renaming that header in TrayIcon would hide the exit item too.
                        foreach (MenuItem item in contextMenu.Items)
                        {
                            if (item.Header.ToString() != "退出")
                            {
                                item.Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                }
                if (mainForm == null)
                {
                    LogHelper.Info("重新创建窗口");
                    mainForm = new DragWindow();
                    mainForm.Show();
                }
                else if (mainForm.Visibility == Visibility.Hidden)
                {
                    StreamResourceInfo StreamResourceInfo = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Ico48px.ico"));
                    if (StreamResourceInfo != null)
                    {
                        Constant.notifyIcon.Icon = new System.Drawing.Icon(StreamResourceInfo.Stream);
                    }
                    if (Constant.IsShowMessage)
                    {
                        mainForm.SetInterfaceByGraphicstabletCheck(true);
                    }
                    Constant.IsShowMessage = true;
                    mainForm.Visibility = Visibility.Visible;
                    mainForm.ShowActivated = true;
                    ContextMenu contextMenu = Constant.notifyIcon.ContextMenu;
                    foreach (MenuItem item in contextMenu.Items)
                    {
                        if (item.Header.ToString() != "退出")
                        {
                            item.Visibility = Visibility.Visible;
                        }
                    }
                }
            }
            else
            {
                //没有插入硬件   
                if (!isPenTabletLink && !isBoardLink)
                {
                    // With neither pen nor board present, an open window is saved and closed. With
                    // no window yet, the first pass only shows the balloon and hides the menu.
                    if (mainForm != null)
                    {
                        mainForm.SaveCurrentIInk();
                        mainForm.DesigenPanelControl.SaveCurrentPage();
                        mainForm.DesigenPanelControl.StopTimer();
                        StreamResourceInfo StreamResourceInfo = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Ico48px.ico"));
                        if (StreamResourceInfo != null)
                        {
                            Constant.notifyIcon.Icon = new System.Drawing.Icon(StreamResourceInfo.Stream);
                        }
                        if (Constant.IsShowMessage)
                        {
                            mainForm.SetInterfaceByGraphicstabletCheck(false);
                        }
                        Constant.IsShowMessage = true;
                        mainForm.Close();
                        mainForm = null;
                        ContextMenu contextMenu = Constant.notifyIcon.ContextMenu;
                        foreach (MenuItem item in contextMenu.Items)
                        {
                            if (item.Header.ToString() != "退出")
                            {
                                item.Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                    else if (Constant.notifyIcon != null && isFirstSetup == true)
                    {
                        isFirstSetup = false;
                        StreamResourceInfo StreamResourceInfo = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Ico48px.ico"));
                        if (StreamResourceInfo != null)
                        {
                            Constant.notifyIcon.Icon = new System.Drawing.Icon(StreamResourceInfo.Stream);
                        }
                        string tipMsg = "未检测到微讲师硬件";
                        Constant.notifyIcon.ToolTipText = tipMsg;
                        // The balloon is suppressed only when PPT is full screen and the app was
                        // started that way. If either flag is false, it shows.
                        if (!Constant.pptIsFullScreen || !Constant.isRunByApp)
                        {
                            UserBalloon ub = new UserBalloon();
                            ub.SetBalloonConnect(false, tipMsg, "微讲师板书暂时无法使用");
                        }
                        ContextMenu contextMenu = Constant.notifyIcon.ContextMenu;
                        foreach (MenuItem item in contextMenu.Items)
                        {
                            if (item.Header.ToString() != "退出")
                            {
                                item.Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                }
                else
                {
                    //数位板已经连接
                    if (mainForm == null)
                    {
                        LogHelper.Info("重新创建窗口");
                        mainForm = new DragWindow();
                        mainForm.Show();
                    }
                    else if (mainForm.Visibility == Visibility.Hidden)
                    {
                        // A hidden window is shown again only when the SDK reports the board
                        // linked and no disconnect delay is pending.
                        if (isBoardLink && !isDealay)
                        {
                            StreamResourceInfo StreamResourceInfo = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Ico48px.ico"));
                            if (StreamResourceInfo != null)
                            {
                                Constant.notifyIcon.Icon = new System.Drawing.Icon(StreamResourceInfo.Stream);
                            }
                            if (Constant.IsShowMessage)
                            {
                                mainForm.SetInterfaceByGraphicstabletCheck(isBoardLink);
                            }
                            Constant.IsShowMessage = true;
                            mainForm.Visibility = Visibility.Visible;
                            mainForm.ShowActivated = true;
                            ContextMenu contextMenu = Constant.notifyIcon.ContextMenu;
                            foreach (MenuItem item in contextMenu.Items)
                            {
                                if (item.Header.ToString() != "退出")
                                {
                                    item.Visibility = Visibility.Visible;
                                }
                            }
                        }
                    }
                    else if (!isBoardLink && !isDealay)
                    {
                        mainForm.SaveCurrentIInk();
                        mainForm.DesigenPanelControl.SaveCurrentPage();
                        mainForm.DesigenPanelControl.StopTimer();
                        StreamResourceInfo StreamResourceInfo = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Ico48px.ico"));
                        if (StreamResourceInfo != null)
                        {
                            Constant.notifyIcon.Icon = new System.Drawing.Icon(StreamResourceInfo.Stream);
                        }
                        if (Constant.IsShowMessage)
                        {
                            mainForm.SetInterfaceByGraphicstabletCheck(false);
                        }
                        Constant.IsShowMessage = true;
                        mainForm.Close();
                        mainForm = null;
                        ContextMenu contextMenu = Constant.notifyIcon.ContextMenu;
                        foreach (MenuItem item in contextMenu.Items)
                        {
                            if (item.Header.ToString() != "退出")
                            {
                                item.Visibility = Visibility.Collapsed;
                            }
                        }
                    }
                }
            }
        } 
        #endregion
        /// <summary>
        /// 该方法已经不使用，使用数位板SDK的方式来检测数位板
        /// 处理没有触控的情况
        /// </summary>
        private void DealNoTouch() {
            // Treats touch as failed when the ink layer recorded no clicks but this class counted
            // two or more. For example inkStatusClickCount 0 and inkModelClickCount 3 triggers at
            // once.
            if (Constant.inkStatusClickCount == 0 && inkModelClickCount >= 2)
            {
                LogHelper.Info("触控失效了");
                Constant.isTouchError = true;
                Constant.sdkVersionStr = "";
                DisableWPFTabletSupport();
                if (mainForm != null)
                {
                    mainForm.SetPencil();
                    mainForm.DisableWPFTabletSupport();
                    mainForm.DesigenPanelControl.SetPenStatus(Constant.pencilLine, Constant.pencilColor);
                }
            }
            // A single unmatched click must happen in two consecutive passes. errorCount goes 1,
            // then 2 and triggers; any pass with a different result resets it to 0.
            if (Constant.inkStatusClickCount == 0 && inkModelClickCount == 1)
            {
                errorCount++;
            }
            else
            {
                errorCount = 0;
            }
            if (errorCount == 2)
            {
                LogHelper.Info("触控失效了");
                // Setting isTouchError also makes CloseWindow skip unregistering the SDK callback.
                // Stylus support is disabled both globally and in mainForm, and the pencil tool is
                // selected.
                Constant.isTouchError = true;
                Constant.sdkVersionStr = "";
                DisableWPFTabletSupport();
                if (mainForm != null)
                {
                    mainForm.SetPencil();
                    mainForm.DisableWPFTabletSupport();
                }
            }
        }
        #endregion
        #region 托盘图标
        /// <summary>
        /// 创建托盘图标
        /// </summary>
        private void TrayIcon()
        {
            try
            {
                // The notify icon is stored in Constant so that other windows and CloseWindow can
                // reach it.
                Constant.notifyIcon = new TaskbarIcon();
                ContextMenu contextMenu = new ContextMenu();
                MenuItem loginItem = new MenuItem();
                loginItem.Header = "登录";
                // All four items share one handler that switches on the header text, so these
                // strings must match the cases in ExitItem_Click.
                loginItem.Click += ExitItem_Click;
                contextMenu.Items.Add(loginItem);
                MenuItem aboutItem = new MenuItem();
                aboutItem.Header = "关于微讲师";
                aboutItem.Click += ExitItem_Click;
                contextMenu.Items.Add(aboutItem);
                MenuItem helpItem = new MenuItem();
                helpItem.Header = "使用帮助";
                helpItem.Click += ExitItem_Click;
                contextMenu.Items.Add(helpItem);
                MenuItem exitItem = new MenuItem();
                exitItem.Header = "退出";
                exitItem.Click += ExitItem_Click;
                contextMenu.Items.Add(exitItem);
                Constant.notifyIcon.ContextMenu = contextMenu;
                StreamResourceInfo StreamResourceInfo = System.Windows.Application.GetResourceStream(new Uri("pack://application:,,,/Ico48px.ico"));
                if (StreamResourceInfo != null)
                {
                    Constant.notifyIcon.Icon = new System.Drawing.Icon(StreamResourceInfo.Stream);
                }
                Constant.notifyIcon.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                LogHelper.Info("创建托盘图标出错，原因：" + ex.Message);
            }
        }
        /// <summary>
        /// 托盘菜单点击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ExitItem_Click(object sender, RoutedEventArgs e)
        {
            // Clears the check state of every item before handling the click, so no item stays
            // checked.
            ContextMenu contextMenu = Constant.notifyIcon.ContextMenu;
            foreach (MenuItem item in contextMenu.Items)
            {
                item.IsChecked = false;
            }
            MenuItem menuItem = sender as MenuItem;
            switch (menuItem.Header.ToString())
            {
                case "退出":
                    // While any recording button is selected, exit is refused. The TsClose tip
                    // shows for 2800 ms, and the user must click "退出" again after recording stops.
                    if (mainForm != null && (mainForm.ScreenRecordButton.IsSelect || mainForm.CameraRecordButton.IsSelect || mainForm.MixRecordButton.IsSelect))
                    {
                        //正在录制时先提示
                        mainForm.TsClose.Visibility = Visibility.Visible;
                        DelayDealServer closeTipDelay = new DelayDealServer();
                        closeTipDelay.DelayDeal(2800);
                        closeTipDelay.M_Action_Progress = currentValue =>
                        {
                            Dispatcher.Invoke(new Action(() =>
                            {
                                mainForm.TsClose.Visibility = Visibility.Hidden;
                            }));
                        };
                    }
                    else
                    {
                        CloseWindow();
                    }
                    break;
                case "关于微讲师":
                    if (mainForm != null)
                    {
                        mainForm.ucAbout.Init();
                        mainForm.ucAbout.Visibility = mainForm.ucAbout.Visibility == Visibility.Visible ? Visibility.Hidden : Visibility.Visible;
                    }
                    break;
                case "使用帮助":
                    Process.Start("http://www.lecturer-help.example/info/news-1016.html");
                    break;
                // Login and About do nothing while mainForm is null.
                case "登录":
                    if (mainForm != null)
                    {
                        mainForm.WebLogin();
                    }
                    break;
                // Handles an item whose header reads "退出登录". Its header is set back to "登录" before
                // the user is logged out.
                case "退出登录":
                    menuItem.Header = "登录";
                    if (mainForm != null)
                    {
                        mainForm.UserLogout();
                    }
                    break;
            }
        }
        #endregion
        #region 检测更新
        /// <summary>
        /// 检查是否可以进行更新
        /// </summary>
        private void Update()
        {
            // Runs on its own thread so the HTTP request does not block startup. Any failure is
            // swallowed and no update starts.
            Thread thCheckUpdate = new Thread(new ThreadStart(() =>
            {
                try
                {
                    string url = GetFileUrl.GetUpdateInfoUrl(UpdateConfigInfo.Instance.Address, UpdateConfigInfo.Instance.Port, UpdateConfigInfo.Instance.ProductCode, UpdateConfigInfo.Instance.ShowVersion);
                    string updateInfoResult = HttpHelper.HttpGet(url);//返回的更新信息
                    UpdateInfo resultObject = null;//转换为对象的更新信息
                    if (!String.IsNullOrEmpty(updateInfoResult))
                    {
                        resultObject = JsonConvert.DeserializeObject<UpdateInfo>(updateInfoResult);
                    }
                    // Any ShowVersion different from the local one starts the updater, whether it
                    // is higher or lower. The server's UpdateStatus must be Success and
                    // VersionInfo must be present.
                    if (resultObject != null && resultObject.UpdateStatus == JaldeLia.Update.Models.UpdateStatus.Success && resultObject.VersionInfo != null && resultObject.VersionInfo.ShowVersion != UpdateConfigInfo.Instance.ShowVersion)
                    {
                        // Update.exe is looked for beside the application path first, then in the
                        // AppDomain base directory.
                        string updateEXEPath = Path.Combine(ApplicationHelper.GetCurrentAppPath(), "Update.exe");
                        if (!File.Exists(updateEXEPath))
                        {
                            updateEXEPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update.exe");
                        }
                        if (File.Exists(updateEXEPath))
                        {
                            ApplicationHelper.StartApp(updateEXEPath, "");
                        }
                    }
                }
                catch
                {
                }
            }));
            thCheckUpdate.Start();
        }
        #endregion
        #region 检测网络状态
        /// <summary>
        /// 检查
        /// </summary>
        private void CheckNet()
        {
            // Background thread kept in Constant so CloseWindow can abort it. It never ends by
            // itself, and IsBackground keeps it from holding the process open.
            Constant.NetCheckThread = new Thread(new ThreadStart(() =>
            {
                try
                {
                    while (true)
                    {
                        string ipList = "www.baidu.com;www.cnblogs.com;www.csdn.com";
                        string[] IP = ipList.Split(new char[] { ';' });
                        int returnAvgTime = 0;
                        // Constant.isNetLink follows the result of ApplicationHelper.MyPing over
                        // the three hosts, refreshed every 10 seconds.
                        if (ApplicationHelper.MyPing(IP, out returnAvgTime))
                        {
                            Constant.isNetLink = true;
                        }
                        else
                        {
                            Constant.isNetLink = false;
                        }
                        Thread.Sleep(10000);//10秒检测一次
                    }
                }
                catch
                {
                }
            }));
            Constant.NetCheckThread.IsBackground = true;
            Constant.NetCheckThread.Start();
        }
        #endregion
        #region 启动微课程
        private void InitSetupMicroLecturer()
        {
            if (!ApplicationHelper.FindProc("MicroLecturer"))
            {
                // Resolves against Environment.CurrentDirectory, which can differ from the
                // executable's folder when the app is started from elsewhere.
                string microLecturerEXEPath = Path.Combine(Environment.CurrentDirectory, "MicroLecturer.exe");
                if (File.Exists(microLecturerEXEPath))
                {
                    mControlServer.InitSetupMicroLecturer(microLecturerEXEPath);
                }
            }
        }
        #endregion
        #region 检查画笔和橡皮的鼠标指针路径是存在
        private void UserCursorCanSetCheck()
        {
            // Unlike CheckCamera, the callback is attached before the check starts. The pen and
            // eraser cursors are stored in Constant on the UI thread.
            userCursorIsCanSetCheck.M_Action_Progress = (penCur, eraserCur) =>
            {
                Dispatcher.Invoke(new Action(() =>
                {
                    Constant.penCursor = penCur;
                    Constant.eraserCur = eraserCur;
                }));
            };
            userCursorIsCanSetCheck.CanSetCheck();
        }
        #endregion
        #region 关闭退出
        /// <summary>
        /// 关闭退出，资源释放在此完成
        /// </summary>
        private void CloseWindow()
        {
            try
            {
                LogHelper.Info("提交日志");
                // The window is hidden first, then the log is uploaded while Constant still holds
                // this session's user, hardware number and start time.
                if (mainForm != null)
                {
                    mainForm.Visibility = Visibility.Hidden;
                }
                UploadUserLog();//提交日志
                OperateIniFile.WriteIniData("UserLogin", "Uid", "", Constant.iniFile);
                OperateIniFile.WriteIniData("UserLogin", "HeadImagePath", "", Constant.iniFile);
                OperateIniFile.WriteIniData("UserLogin", "UserOccupationType", "", Constant.iniFile);
                OperateIniFile.WriteIniData("UserLogin", "UserName", "", Constant.iniFile);
                SendMsgToPPTControlServer sendSvr = new SendMsgToPPTControlServer();
                // Tells the embedded browser process to close before the USB notifier is disabled
                // and the PPT controller is ended.
                sendSvr.SendMsgToCefBrower("close");
                Constant.UsbDeviceNotifier.Enabled = false;
                Constant.UsbDeviceNotifier.OnDeviceNotify -= UsbDeviceNotifier_OnDeviceNotify;
                ApplicationHelper.closeApp("JaltaRen");
                if (Constant.notifyIcon != null)
                {
                    Constant.notifyIcon.Dispose();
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
                // The worker threads are aborted because they loop forever and are not stopped
                // otherwise.
                if (Constant.TabletCheckThread != null)
                {
                    Constant.TabletCheckThread.Abort();
                }
                if (Constant.NetCheckThread != null)
                {
                    Constant.NetCheckThread.Abort();
                }
                if(Constant.UploadLogThread != null) {
                    Constant.UploadLogThread.Abort();
                }
                
                if(Constant.GetHardNumber != null) {
                    Constant.GetHardNumber.Abort();
                }
                if (Constant.timer != null)
                {
                    Constant.timer.Stop();
                }
                if (Constant.weCatServer != null)
                {
                    Constant.weCatServer.Stop();
                }
                // Status is reset so the next start does not read stale hardware presence.
                OperateIniFile.WriteIniData("HardCheck", "Status", false.ToString(), Constant.iniFile);
                CloseMicroLecturer();
                RegistryHelpers.EnableDX3D(true);
                // Reports the logout for the first stored user. For userId 42 the request is
                // RedirectUrl + "/micro/user/update/address?userId=42&fromType=11".
                if (Constant.userList.Count > 0)
                {
                    string logoutUrl = Constant.RedirectUrl + "/micro/user/update/address?userId=" + Constant.userList[0].UserId + "&fromType=11";
                    string recodeResult = ServiceHelper.GetJson(logoutUrl);
                    LoginoutResultJson recodeModel = ServiceHelper.GetjsonModel<LoginoutResultJson>(recodeResult);
                }
                if (Constant.isTouchError == false)
                {
                    GraphicsTabletCheckServer.oem07_unregisterCallback();//如果检测成功而直接关闭软件,则在关闭软件之前尝试注销SDK回调接口(以防资源一直被占用)
                }
                // The process is killed instead of shut down through WPF. The catch below also
                // kills it, so the process ends even if a step above throws.
                Process.GetCurrentProcess().Kill();
            }
            catch (Exception ex)
            {
                Process.GetCurrentProcess().Kill();
            }
        }

        /// <summary>
        /// 关闭退出之前第一件事先提交日志
        /// </summary>
        private void UploadUserLog()
        {
            try
            {
                Hashtable ht = new Hashtable();
                // userId is cleared first, so an upload without a logged-in user sends an empty id
                // rather than a stale one.
                Constant.userLogJson.userId = "";
                if (Constant.Login_UserList.Count > 0)
                {
                    Constant.userLogJson.userId = Constant.Login_UserList[0].UserId;
                }
                Constant.userLogJson.macAddress = Constant.MacAdress;
                Constant.userLogJson.ipAddress = ApplicationHelper.GetIPAddress();
                Constant.userLogJson.hardwareNumber = Constant.hardwareNum;
                Constant.userLogJson.systemLog = ApplicationHelper.GetOSVersionStr();
                // signOutType "1" marks an exit record, and "0" a login record. Times use the
                // format yyyy-MM-dd HH:mm:ss:ffff.
                Constant.userLogJson.signOutType = "1";//0.登陆 1.退出
                Constant.userLogJson.closeTime = ApplicationHelper.GetBeijingTime().ToString("yyyy-MM-dd HH:mm:ss:ffff"); ;
                Constant.userLogJson.useLongTime = ApplicationHelper.ExecDateDiff(ApplicationHelper.GetBeijingTime(), Constant.appStarttime); ;
                Constant.userLogJson.startTime = Constant.appStarttime.ToString("yyyy-MM-dd HH:mm:ss:ffff");
                string jsonStr = SerializeHelper.JsonSerialize<UserLogJson>(Constant.userLogJson);
                ht["json"] = jsonStr;
                string url = Constant.RedirectUrl;
                string action = "comms/software/record/save";
                // The JSON goes into the query string of the POST URL, after action
                // comms/software/record/save.
                string postUrl = url + "/" + action + "?json=" + jsonStr + "";
                UserLogPostResult recodeModel = ServiceHelper.GetjsonModel<UserLogPostResult>(ServiceHelper.PostJson(postUrl));
                // Only a response that fails to parse counts as a failure. The record is then
                // flagged isUpload=false and written to disk for UploadPrevLog on a later start.
                if (recodeModel == null)
                {
                    Constant.userLogJson.isUpload = false;
                    saveUserLog();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 保存日志到文件，如果提交失败再次下次程序启动时回去处理文件中的日志文件
        /// </summary>
        private void saveUserLog()
        {
            try
            {
                // The first failed upload in a run creates a file with a GUID name under %AppData%
                // and the log folder. Later failures overwrite that same file, so each run leaves
                // at most one file.
                if (!File.Exists(Constant.CurrentLogJsonPath))
                {
                    Constant.CurrentLogJsonPath = string.Format("{0}\\ElleTia\\MicroLecturer\\SolreVia\\Log\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), Guid.NewGuid().ToString() + ".json");
                    Directory.CreateDirectory(Path.GetDirectoryName(Constant.CurrentLogJsonPath));
                }
                SerializeUserLogJsonFile(Constant.CurrentLogJsonPath);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 反序列化UserLog对象
        /// </summary>
        /// <param name="jsonFilePath">json文件路径</param>
        private UserLogJson DeserializeUserLogJsonFile(string jsonFilePath)
        {
            UserLogJson myRef = null;
            try
            {
                // Any read or parse error is swallowed, and the method returns null. UploadPrevLog
                // skips such files and leaves them in place.
                using (StreamReader sr = new StreamReader(jsonFilePath))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    // Uses the same converter and null handling as SerializeUserLogJsonFile, so
                    // dates written there read back here.
                    serializer.Converters.Add(new JavaScriptDateTimeConverter());
                    serializer.NullValueHandling = NullValueHandling.Ignore;
                    JsonReader reader = new JsonTextReader(sr);
                    myRef = new UserLogJson();
                    myRef = serializer.Deserialize<UserLogJson>(reader);
                    sr.Close();
                }
            }
            catch (Exception ex)
            {

            }
            return myRef;
        }

        /// <summary>
        /// 序列化UserLog对象
        /// </summary>
        /// <param name="jsonFile">序列化的文件名</param>
        private void SerializeUserLogJsonFile(string jsonFile)
        {
            // StreamWriter with a path replaces existing content, so the file holds only the
            // latest Constant.userLogJson.
            StreamWriter sw = new StreamWriter(jsonFile);
            JsonSerializer serializer = new JsonSerializer();
            serializer.Converters.Add(new JavaScriptDateTimeConverter());
            serializer.NullValueHandling = NullValueHandling.Ignore;
            JsonWriter writer = new JsonTextWriter(sw);
            serializer.Serialize(writer, Constant.userLogJson);
            writer.Close();
            sw.Close();
        }
        /// <summary>
        /// 关闭微课程
        /// </summary>
        private void CloseMicroLecturer()
        {
            // Attaches an empty handler before asking the service to close MicroLecturer, so any
            // handler set earlier is dropped.
            mControlServer.M_Action_Progress = isOK =>
            {
                Dispatcher.Invoke(new Action(() =>
                {
                }));
            };
            mControlServer.CloseMicroLecturer();
        }
        #endregion
        #region 启动ppt控制器
        /// <summary>
        /// 启动ppt监控工具
        /// </summary>
        private void InitPPTControl()
        {
            // Runs on a thread because starting a process can block. The timer calls this again
            // whenever the process is missing.
            Thread th = new Thread(new ThreadStart(() =>
            {
                try
                {
                    if (Process.GetProcessesByName("JaltaRen").Length == 0)
                    {
                        // Looks beside the application path first, then in the base directory. If
                        // neither file exists, Process.Start throws and the failure is logged.
                        string pptControllerPath = Path.Combine(ApplicationHelper.GetCurrentAppPath(), "JaltaRen.exe");
                        if (!File.Exists(pptControllerPath))
                        {
                            pptControllerPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JaltaRen.exe");
                        }
                        Process.Start(pptControllerPath);
                        LogHelper.Info(pptControllerPath);
                        LogHelper.Info("启动ppt监控工具成功");
                    }
                    else
                    {
                        LogHelper.Info("ppt控制器已经在进程中");
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Info("启动ppt监控工具失败,原因:" + ex.Message);
                }
            }));
            th.Start();
        }
        #endregion
        #region 系统休眠处理
        private void addEventsHandlers()
        {
            try
            {
                // Creates the delegates once and keeps them in fields, so detachEventsHandlers can
                // remove the same instances.
                seeh = new SessionEndedEventHandler(SystemEvents_SessionEnded);
                pmceh = new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
                SystemEvents.SessionEnded += seeh;
                SystemEvents.PowerModeChanged += pmceh;
            }
            catch (Exception ex)
            {
                LogHelper.Info("添加对系统休眠处理事件时出现异常：" + ex.Message);
            }
        }
        private void detachEventsHandlers()
        {
            // Removing the stored instances undoes the subscriptions made in addEventsHandlers.
            if (pmceh != null)
            {
                SystemEvents.SessionEnded -= seeh;
            }
            if (pmceh != null)
            {
                SystemEvents.PowerModeChanged -= pmceh;
            }
        }
        private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            LogHelper.Info("SystemEvents_PowerModeChanged事件");
            try
            {
                // Only Suspend and Resume are acted on. A StatusChange event is logged and
                // ignored.
                if (e.Mode == PowerModes.Suspend)
                {
                    pause();
                }
                else if (e.Mode == PowerModes.Resume)
                {
                    continu();
                }
            }
            catch
            {
            }
        }
        private void SystemEvents_SessionEnded(object sender, SessionEndedEventArgs e)
        {
            LogHelper.Info("SystemEvents_SessionEnded事件");
            try
            {
                // Ends the WPF application with exit code 0 when the Windows session ends.
                System.Windows.Application.Current.Shutdown(0);
            }
            catch
            {
            }
        }
        /// <summary>
        /// 系统休眠
        /// </summary>
        private void pause()
        {
            LogHelper.Info("系统休眠了");
            // The timer stops first so no tick can restart the driver or rebuild the window during
            // suspension. The window is then saved and closed, and the tray menu is reduced to
            // "退出".
            _timer.Stop();
            if (mainForm != null)
            {
                mainForm.SaveCurrentIInk();
                mainForm.DesigenPanelControl.SaveCurrentPage();
                mainForm.DesigenPanelControl.StopTimer();
                mainForm.SetInterfaceByGraphicstabletCheck(false);
                mainForm.Close();
                mainForm = null;
                ContextMenu contextMenu = Constant.notifyIcon.ContextMenu;
                foreach (MenuItem item in contextMenu.Items)
                {
                    if (item.Header.ToString() != "退出")
                    {
                        item.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }
        /// <summary>
        /// 系统唤醒
        /// </summary>
        private void continu()
        {
            LogHelper.Info("系统唤醒了");
            // On resume, a closed window is recreated before the timer restarts. This path neither
            // hides the login panel nor replays logins the way ReBuidMainform does.
            if (mainForm == null)
            {
                LogHelper.Info("重新创建窗口");
                mainForm = new DragWindow();
                mainForm.Show();
            }
            _timer.Start();
        }
        #endregion
        #region 窗口消息
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // This window is never shown. It exists only for its window handle and message hook.
            this.Visibility = Visibility.Collapsed;
            // The filter call is skipped on XP, because ChangeWindowMessageFilter is only
            // available from Vista on.
            if (!RegistryHelpers.isXPOS())
            {
                ChangeWindowMessageFilter(WM_COPYDATA, 1);
            }
        }
        protected override void OnSourceInitialized(EventArgs e)
        {
            try
            {
                // The hook can only be added here, once the window handle exists. WndProc then
                // sees every message sent to this window.
                base.OnSourceInitialized(e);
                HwndSource hwndSource = PresentationSource.FromVisual(this) as HwndSource;
                if (hwndSource != null)
                {
                    IntPtr handle = hwndSource.Handle;
                    hwndSource.AddHook(new HwndSourceHook(WndProc));
                }
            }
            catch (Exception ex)
            {
            }
        }
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_COPYDATA)
            {
                try
                {
                    // lParam points to a COPYDATASTRUCT whose lpData is read as an ANSI string.
                    // The text "repeat" shows a 4000 ms balloon saying the app is already running.
                    CopyDataStruct cds = (CopyDataStruct)Marshal.PtrToStructure(lParam, typeof(CopyDataStruct));
                    if (cds.lpData == "repeat" && Constant.notifyIcon != null)
                    {
                        UserBalloon ub = new UserBalloon();
                        ub.SetBalloonConnect(true, "提示", "微讲师已经启动");
                        Constant.notifyIcon.ShowCustomBalloon(ub, PopupAnimation.Slide, 4000);
                    }
                }
                catch
                {
                }
            }
            return hwnd;
        }
        #endregion
        /// <summary>
        /// 保存程序状态
        /// </summary>
        private void SaveAppStatus()
        {
            try
            {
                // Saves the UI state to SolreVia.ini under %AppData%. Enum values are written as
                // integers and other values through ToString.
                string statusFile = string.Format("{0}\\ElleTia\\MicroLecturer\\SolreVia\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SolreVia.ini");
                OperateIniFile.WriteIniData("AppStatus", "curStatus", Convert.ToInt32(Constant.curStatus).ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "pencilColorType", Convert.ToInt32(Constant.pencilColorType).ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "pencilColor", Constant.pencilColor.ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "pencilLineType", Convert.ToInt32(Constant.pencilLineType).ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "pencilLine", Constant.pencilLine.ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "currentLoadIsfFile", Constant.currentLoadIsfFile.ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "DragThumbLeft", Constant.DragThumbLeft.ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "DragThumbTop", Constant.DragThumbTop.ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "IsDesignPanelOpen", Constant.IsDesignPanelOpen.ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "designInkPath", Constant.designInkPath.ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelPageNum", Constant.DesigenPanelPageNum.ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelTotlePage", Constant.DesigenPanelTotlePage.ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelGridWith", Constant.DesigenPanelGridWith.ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelGridHeight", Constant.DesigenPanelGridHeight.ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelGridLeft", Constant.DesigenPanelGridLeft.ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelGridTop", Constant.DesigenPanelGridTop.ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "designPanelCurStatus", Convert.ToInt32(Constant.designPanelCurStatus).ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "pptIsFullScreen", Constant.pptIsFullScreen.ToString(), statusFile);
                OperateIniFile.WriteIniData("AppStatus", "commonIsfFile", Constant.commonIsfFile.ToString(), statusFile);
            }
            catch
            {
            }
        }
        #region 重新构造主程序
        private void Restart()
        {
            // Starts a second SolreVia.exe from the current directory with argument "0". The path
            // is boxed as object to suit the ParameterizedThreadStart that run uses.
            Thread th = new Thread(run);
            object o = Path.Combine(Environment.CurrentDirectory, "SolreVia.exe");
            LogHelper.Info(o.ToString());
            th.Start(o);
        }
        private void run(object obj)
        {
            Process.Start(obj.ToString(), "0");
        }
        #endregion
        public void InitServer()
        {
            // Both servers are created only when both are null, so a repeat call does not start
            // duplicates. Their work starts before the callbacks are attached.
            if (Constant.checkLoginServer == null && Constant.getUserSourcesServer == null)
            {
                Constant.checkLoginServer = new CheckLoginServer();
                Constant.getUserSourcesServer = new GetUserSourcesServer();
                Constant.checkLoginServer.CheckLogin();
                Constant.getUserSourcesServer.GetUserSources();
                Constant.checkLoginServer.M_Action_GetWebCatUser = model =>
                {
                    // Login results use BeginInvoke and do not block the server thread. The source
                    // callbacks below use Invoke and wait for the UI thread.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (mainForm != null)
                        {
                            mainForm.DesigenPanelControl.DealLogin(model);
                        }
                    }));
                };
                Constant.getUserSourcesServer.M_Action_DealUserSourceResul = userinfo =>
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        if (mainForm != null)
                        {
                            mainForm.DesigenPanelControl.DealUserSourceResul(userinfo);
                        }
                    }));
                };
                Constant.getUserSourcesServer.M_Action_DealUserSources = (filePath, sourceType) =>
                {
                    Dispatcher.Invoke(new Action(() =>
                    {
                        if (mainForm != null)
                        {
                            mainForm.DesigenPanelControl.DealUserSources(filePath, sourceType);
                        }
                    }));
                };
                Constant.checkLoginServer.M_Action_GetLoginUser = model =>
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (mainForm != null)
                        {
                            mainForm.DealLogin(model);
                        }
                    }));
                };
            }
            // MyDiskServer is created once, but GetTaskAndDeal runs on every call.
            if (Constant.myDiskServer == null)
            {
                Constant.myDiskServer = new MyDiskServer();
                Constant.myDiskServer.GetTaskAndDeal();
            }
            else
            {
                Constant.myDiskServer.GetTaskAndDeal();
            }
        }
        /// <summary>
        /// 上报日志给微讲师
        /// </summary>
        private void UploadUserLogToWjs() {
            // Runs one upload on a separate thread so a slow request does not block the caller.
            // Errors are swallowed.
            Thread th = new Thread(new ThreadStart(() =>
            {
                try
                {
                    UploadUserLog();
                }
                catch {
                }
            }));
            th.Start();
        }
        /// <summary>
        /// 定时上传日志到微讲师
        /// </summary>
        private void UploadLog() {
           // Kept in Constant so CloseWindow can abort it. The first upload comes after 180000 ms,
           // which is 3 minutes, then one every 3 minutes, each overwriting the shared log object.
           Constant.UploadLogThread = new Thread(new ThreadStart(() =>
           {
               try
               {
                   while (true) {
                       Thread.Sleep(180000);//每180秒执行一次
                       UploadUserLog();
                   }
               }
               catch
               {
               }
           }));
           Constant.UploadLogThread.IsBackground = true;
           Constant.UploadLogThread.Start();
        }

        /// <summary>
        /// 上传先前的日志
        /// </summary>
        private void UploadPrevLog()
        {
            Thread th = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // If the folder does not exist, GetFiles throws and nothing is sent. Only
                    // files with a .json extension, in any case, are tried.
                    string logDir = string.Format("{0}\\ElleTia\\MicroLecturer\\SolreVia\\Log", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                    foreach (string jsonFile in Directory.GetFiles(logDir))
                    {
                        if (Path.GetExtension(jsonFile).ToLower() == ".json")
                        {
                            UserLogJson tmpModel = DeserializeUserLogJsonFile(jsonFile);

                            if (tmpModel != null)
                            {
                                Hashtable ht = new Hashtable();
                                string jsonStr = SerializeHelper.JsonSerialize<UserLogJson>(tmpModel);
                                ht["json"] = jsonStr;
                                string url = Constant.RedirectUrl;
                                string action = "comms/software/record/save";
                                string postUrl = url + "/" + action + "?json=" + jsonStr + "";
                                UserLogPostResult recodeModel = ServiceHelper.GetjsonModel<UserLogPostResult>(ServiceHelper.PostJson(postUrl));
                                // A file is deleted only when the server answers msg "ok".
                                // Otherwise it stays and is retried on the next start.
                                if (recodeModel != null && recodeModel.msg == "ok")
                                {
                                    File.Delete(jsonFile);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }));
            th.Start();
        }
        /// <summary>
        /// 设置开机启动
        /// </summary>
        private void SetStart()
        {
            Thread th = new Thread(new ThreadStart(() =>
            {
                try
                {
                    SystemSettingHelper systemSetting = new SystemSettingHelper();
                    // Registers auto-start only when it is not already set and the process runs as
                    // administrator. Otherwise nothing changes.
                    if (!systemSetting.IsStart(systemSetting.GetSystemEXTPath()))
                    {
                        bool admin = systemSetting.IsAdmin();
                        if (admin)
                        {
                            string filepath = "";
                            filepath = systemSetting.GetSystemEXTPath();
                            systemSetting.RunWhenStart(true, filepath);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Info("设置开机启动失败,原因:" + ex.Message);
                }
            }));
            th.Start();
        }
        /// <summary>
        /// 初始化mac地址
        /// </summary>
        private void InitMac()
        {
            Thread th = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // The stored value is reused across runs. When absent, the machine MAC is
                    // read, with a random GUID as fallback, and written back so later runs send
                    // the same id.
                    Constant.MacAdress = OperateIniFile.ReadIniData("UserLogin", "MAC", "", Constant.iniFile);
                    if (Constant.MacAdress == "")
                    {
                        Constant.MacAdress = ApplicationHelper.GetMac();
                        if (Constant.MacAdress == "")
                        {
                            Constant.MacAdress = Guid.NewGuid().ToString();
                        }
                        OperateIniFile.WriteIniData("UserLogin", "MAC", Constant.MacAdress, Constant.iniFile);
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Info("设置mac地址失败,原因:" + ex.Message);
                }
            }));
            th.Start();
        }
        /// <summary>
        /// WM_COPYDATA消息数据
        /// </summary>
        public struct CopyDataStruct
        {
            /// <summary>
            /// The field order matches COPYDATASTRUCT: a pointer-sized value, a byte count, and a
            /// data pointer. LPStr makes lpData read as a null-terminated ANSI string.
            /// </summary>
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
    }
}
