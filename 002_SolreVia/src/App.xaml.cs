/*
 * Handles the WPF application's startup and shutdown. On startup, if the process was given
 * command-line arguments, it treats the launch as a self-restart and loads saved drawing and panel
 * state from an INI file under roaming AppData into the shared Constant fields. SaveAppStatus
 * writes those same keys. On Startup the app sets up analytics and uses a named mutex to keep to
 * one instance; a second instance sends a "repeat" string to the running window over WM_COPYDATA,
 * then exits. On Exit it uploads logs, stops background services and threads, closes companion
 * programs, and unregisters the tablet callback.
 */
using System;
using System.Windows;
using System.Diagnostics;
using SolreVia.Common;
using System.Threading;
using System.Runtime.InteropServices;
using SolreVia.Server;
using System.Text;
using SolreVia.Enum;
using System.Windows.Media;
using Newtonsoft.Json;
using SensorsAnalyticsYN;
using System.IO;

namespace SolreVia
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private const int WM_CLOSE = 0x0010;  //关闭命令

        /// <summary>
        /// Win32 message that hands a block of data to a window in another process; the receiver
        /// gets it through a structure laid out like CopyDataStruct below.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;


        /// <summary>
        /// 发送数据的结构体
        /// </summary>
        public struct CopyDataStruct
        {
            /// <summary>
            /// Caller-defined value passed through unchanged; SendMessage here always sets it to
            /// zero.
            /// </summary>
            public IntPtr dwData;

            /// <summary>
            /// Size of lpData in bytes, counting the terminating null, as computed in SendMessage.
            /// </summary>
            public int cbData;

            /// <summary>
            /// Marshalled as a null-terminated ANSI string, so cbData must be measured in the
            /// system default code page, not in UTF-16 characters.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]

            public string lpData;

        }
        //调用win32  api发送消息
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam,ref CopyDataStruct lParam);
        //重新将远程窗口，设置为前台窗口
        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern void SetForegroundWindow(IntPtr hwnd);
        /// <summary>
        /// nCmdShow is the standard Win32 show-state code passed straight through.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "ShowWindow")]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);//还原窗体

        //找到目标窗口，FindWindow的声明如下：
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Kept in a field so the owned named mutex stays referenced for as long as the first
        /// instance runs.
        /// </summary>
        private Mutex mutex;

        /// <summary>
        /// The handlers are attached before base.OnStartup, because that call raises Startup;
        /// attaching them later would mean App_Startup never runs.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            
            Startup += new StartupEventHandler(App_Startup);

            this.Exit += new ExitEventHandler(App_Exit);
            // Any argument at all marks a restart by the app itself; the argument values are never
            // read.
            if (e.Args.Length > 0)
            {
                LogHelper.Info("自重启");

                try
                {
                    Constant.isRunByApp = true;
                    string IniPath = string.Format("{0}\\ElleTia\\MicroLecturer\\SolreVia\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SolreVia.ini");

                    // If the file is missing, isRunByApp is still true but every restored field
                    // keeps its default value.
                    if (File.Exists(IniPath))
                    {
                        // Keys are read and applied one at a time in this order. An empty or
                        // malformed value (the read default is "", so int.Parse throws) jumps to
                        // the catch. Fields set before the failure keep their restored values, and
                        // the rest keep their defaults.
                        int status = int.Parse(OperateIniFile.ReadIniData("AppStatus", "curStatus", "", IniPath));
                        // Enums were saved as their integer value, so the parsed int is cast
                        // straight back, e.g. "2" becomes (CursorStatus)2.
                        Constant.curStatus = (CursorStatus)status;
                        int colorType = int.Parse(OperateIniFile.ReadIniData("AppStatus", "pencilColorType", "", IniPath));
                        Constant.pencilColorType = (PencilColorType)colorType;
                        // Accepts the "#AARRGGBB" text that Color.ToString writes in
                        // SaveAppStatus.
                        Constant.pencilColor = (Color)(ColorConverter.ConvertFromString(OperateIniFile.ReadIniData("AppStatus", "pencilColor", "", IniPath)));
                        int lineType = int.Parse(OperateIniFile.ReadIniData("AppStatus", "pencilLineType", "", IniPath));
                        Constant.pencilLineType = (PencilLineType)lineType;
                        Constant.pencilLine = Convert.ToDouble(OperateIniFile.ReadIniData("AppStatus", "pencilLine", "", IniPath));
                        Constant.currentLoadIsfFile = OperateIniFile.ReadIniData("AppStatus", "currentLoadIsfFile", "", IniPath);
                        Constant.DragThumbLeft = Convert.ToDouble(OperateIniFile.ReadIniData("AppStatus", "DragThumbLeft", "", IniPath));
                        Constant.DragThumbTop = Convert.ToDouble(OperateIniFile.ReadIniData("AppStatus", "DragThumbTop", "", IniPath));
                        // Convert.ToBoolean accepts the "True"/"False" text produced by
                        // bool.ToString.
                        Constant.IsDesignPanelOpen = Convert.ToBoolean(OperateIniFile.ReadIniData("AppStatus", "IsDesignPanelOpen", "", IniPath));
                        Constant.designInkPath = OperateIniFile.ReadIniData("AppStatus", "designInkPath", "", IniPath);
                        Constant.DesigenPanelPageNum = int.Parse(OperateIniFile.ReadIniData("AppStatus", "DesigenPanelPageNum", "", IniPath));
                        Constant.DesigenPanelTotlePage = int.Parse(OperateIniFile.ReadIniData("AppStatus", "DesigenPanelTotlePage", "", IniPath));
                        Constant.DesigenPanelGridWith = Convert.ToDouble(OperateIniFile.ReadIniData("AppStatus", "DesigenPanelGridWith", "", IniPath));
                        Constant.DesigenPanelGridHeight = Convert.ToDouble(OperateIniFile.ReadIniData("AppStatus", "DesigenPanelGridHeight", "", IniPath));
                        Constant.DesigenPanelGridLeft = Convert.ToDouble(OperateIniFile.ReadIniData("AppStatus", "DesigenPanelGridLeft", "", IniPath));
                        Constant.DesigenPanelGridTop = Convert.ToDouble(OperateIniFile.ReadIniData("AppStatus", "DesigenPanelGridTop", "", IniPath));
                        int designPanelCurStatus = int.Parse(OperateIniFile.ReadIniData("AppStatus", "designPanelCurStatus", "", IniPath));

                        Constant.designPanelCurStatus = (CursorStatus)designPanelCurStatus;

                        Constant.pptIsFullScreen = Convert.ToBoolean(OperateIniFile.ReadIniData("AppStatus", "pptIsFullScreen", "", IniPath));

                        Constant.commonIsfFile = OperateIniFile.ReadIniData("AppStatus", "commonIsfFile", "", IniPath);

                    }





                }
                catch (Exception ex)
                {
                    // Only the message is logged and startup carries on with whatever state was
                    // restored.
                    LogHelper.Info(ex.Message);
                }


            }
            else
            {
                Constant.isRunByApp = false;

            }

            base.OnStartup(e);
        }

        /// <summary>
        /// Runs from the Startup event raised by base.OnStartup, after any saved state has been
        /// loaded.
        /// </summary>
        private void App_Startup(object sender, StartupEventArgs e)
        {
            var analytics = this.InitYnDataAnalytics();
            if (analytics != null)
            {
                // Only registered when InitYnDataAnalytics returned an instance.
                analytics.RegisterButtonClickTrack()//按钮点击事件埋点
                         .RegisterViewShowTrack();//页面实现事件埋点
            }
            bool ret;
            // ret is true only if this call created the named mutex. False means another process
            // already holds "SolreVia", so this launch is a duplicate.
            mutex = new Mutex(true, "SolreVia", out ret);
            if (!ret)
            {
                ApplicationHelper.FindProc("JaltaRen");
                Process[] proArray = Process.GetProcessesByName("SolreVia");

                // Notify the running instance
                foreach (Process pro in proArray)
                {
                    // Sends the text "repeat" to the window with this title, once for each process
                    // found with the name "SolreVia".
                    this.SendMessage("板书启动窗口", "repeat");
                }
                // Ends the duplicate process at once, with exit code 0.
                Environment.Exit(0);
            }

        }

        private YNDataAnalytics InitYnDataAnalytics()
        {
            // Product code and display version are read from Update\UpdateConfig.ini under the
            // application's base directory.
            string thirdPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Update", "UpdateConfig.ini");
            var productCode = IniHelper.ReadValue(thirdPath, "PreUpdateInfo", "ProductCode");   //产品代码
            var showVersion = IniHelper.ReadValue(thirdPath, "PreUpdateInfo", "ShowVersion");   //显示版本
            
            var instance = YNDataAnalyticsManager.GetYNDataAnalytics(JsonConvert.SerializeObject,
                                                                     ProductLine.Recorder,
                                                                     productCode, showVersion);//埋点控件绑定数据解析方式，产品线，产品代码，产品显示版本
            // Registered as the current instance before it is returned, so code that goes through
            // the locator shares the same object.
            YNDataAnalyticsLocator.SetCurrent(instance);
            return instance;
        }
        /// <summary>
        /// Shutdown runs as one try block with an empty catch. An exception at any step skips every
        /// later step, including the tablet callback unregistration at the end.
        /// </summary>
        void App_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                UploadUserLogServer up = new UploadUserLogServer();
                LogHelper.Info("提交日志");
                up.UploadUserLog();
                ApplicationHelper.SetDefaultCursor();
                Constant.UsbDeviceNotifier.Enabled = false;
                // The same isAutoShudown flag also gates CloseMicroLecturer further down. When it
                // is true, neither companion program is closed here.
                if (!Constant.isAutoShudown)
                {
                    ApplicationHelper.closeApp("JaltaRen");
                }
                // Each service is stopped and then cleared, so a later check of these fields sees
                // null.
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
                if (Constant.NetCheckThread != null)
                {
                    Constant.NetCheckThread.Abort();
                }
                if (Constant.UploadLogThread != null)
                {
                    Constant.UploadLogThread.Abort();
                }
                if (Constant.GetHardNumber != null)
                {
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
                if (!Constant.isAutoShudown)
                {
                    CloseMicroLecturer();
                }
                RegistryHelpers.EnableDX3D(true);
                // Only the first entry in userList is reported, with its UserId and fromType=11 in
                // the query string.
                if (Constant.userList.Count > 0)
                {

                    var url = Constant.RedirectUrl + "/micro/user/update/address?userId=" + Constant.userList[0].UserId + "&fromType=11";
                    ServiceHelper.GetjsonModel<SolreVia.Common.LoginoutResultJson>(ServiceHelper.GetJson(url));
                }
                // Unregistration is skipped when isTouchError is set.
                if (!Constant.isTouchError)
                {
                    GraphicsTabletCheckServer.oem07_unregisterCallback();
                }
            }
            catch
            { 
            
            }
        }


        /// <summary>
        /// Finds the target by window title alone (class name null). If no window matches or strMsg
        /// is null, nothing is sent.
        /// </summary>
        private void SendMessage(string windowName, string strMsg)
        {
            if (strMsg == null) { return; }

            IntPtr ptr = FindWindow(null, windowName);

            if (ptr != IntPtr.Zero)
            {
                CopyDataStruct cds;

                cds.dwData = IntPtr.Zero;

                cds.lpData = strMsg;

                // Byte count in the default ANSI code page plus one for the terminating null, e.g.
                // "repeat" is 6 bytes, so cbData is 7.
                cds.cbData = Encoding.Default.GetBytes(strMsg).Length + 1;

                int sendRet = 0;

                // SendMessage is synchronous and returns only after the target window has handled
                // WM_COPYDATA; its result is ignored.
                SendMessage(ptr, WM_COPYDATA, sendRet, ref cds);

            }
        }
        /// <summary>
        /// 关闭互动演播
        /// </summary>
        private void CloseMicroLecturer()
        {
            // The progress callback is assigned before CloseMicroLecturer is called, so it is in
            // place for anything reported during that call. The callback passes work to the UI
            // thread through Dispatcher.Invoke.
            MciroLecturerControlServer _controlServer = new MciroLecturerControlServer();
            _controlServer.M_Action_Progress = (isOK) =>
            {
                this.Dispatcher.Invoke(new Action(
                   delegate
                   {


                   }
                   ));
            };
            _controlServer.CloseMicroLecturer();
        }

        /// <summary>
        /// Writes the same AppStatus keys that OnStartup reads back. Enums are stored as integers
        /// so the int.Parse-and-cast round trip works. Any write failure is swallowed, leaving the
        /// file partly updated.
        /// </summary>
        private void SaveAppStatus()
        {
            try
            {
                string path = string.Format("{0}\\ElleTia\\MicroLecturer\\SolreVia\\{1}", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SolreVia.ini");

                OperateIniFile.WriteIniData("AppStatus", "curStatus", Convert.ToInt32(Constant.curStatus).ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "pencilColorType", Convert.ToInt32(Constant.pencilColorType).ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "pencilColor", Constant.pencilColor.ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "pencilLineType", Convert.ToInt32(Constant.pencilLineType).ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "pencilLine", Constant.pencilLine.ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "currentLoadIsfFile", Constant.currentLoadIsfFile.ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "DragThumbLeft", Constant.DragThumbLeft.ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "DragThumbTop", Constant.DragThumbTop.ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "IsDesignPanelOpen", Constant.IsDesignPanelOpen.ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "designInkPath", Constant.designInkPath.ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelPageNum", Constant.DesigenPanelPageNum.ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelTotlePage", Constant.DesigenPanelTotlePage.ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelGridWith", Constant.DesigenPanelGridWith.ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelGridHeight", Constant.DesigenPanelGridHeight.ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelGridLeft", Constant.DesigenPanelGridLeft.ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "DesigenPanelGridTop", Constant.DesigenPanelGridTop.ToString(), path);
                OperateIniFile.WriteIniData("AppStatus", "designPanelCurStatus", Convert.ToInt32(Constant.designPanelCurStatus).ToString(), path);

            }
            catch
            {

            }
        }
    }
}
