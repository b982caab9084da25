/*
 * Starts a single-instance Windows Forms app and, beside the UI thread, runs a polling thread that
 * calls PPTController.check about every 340 ms. Each pass compares PPTController's status, file
 * path and slide index with the values seen on the previous pass. When they differ, it builds a
 * text message and sends it by WM_COPYDATA to the board tool's window, but only while exactly one
 * SolreVia process exists. A 14-second timer separately calls PPTController.WindowsCheck. On
 * exit the timer is stopped and the polling thread aborted.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics;
using log4net; 
using System.Timers;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;


namespace JaltaRen
{
    static class Program
    {
        public const int WM_COPYDATA = 0x004A;  
    
        /// <summary>
        /// Mirrors the Win32 COPYDATASTRUCT; lpData is marshalled as an ANSI null-terminated
        /// string, which is why cbData is counted in Encoding.Default bytes plus one.
        /// </summary>
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public Int32 cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
        [DllImport("User32.dll", EntryPoint = "SendMessage")]  
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref CopyDataStruct lParam);   
                     
        [System.Runtime.InteropServices.DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")]
        public static extern void SetForegroundWindow(IntPtr hwnd);
        [DllImport("user32.dll")]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
        public static bool isWindowsInit = false;
        public static PPTControlForm form;

        /// <summary>
        /// With pptFilePath and status, these hold the values seen on the previous poll; status
        /// starts at 0, so an initial status of 0 produces no message.
        /// </summary>
        static int slideIndex;
        static string pptFilePath;
        static int status;
        static bool isPPTDraw = false;
        static System.Timers.Timer timer = new System.Timers.Timer();
        static Thread CheckThread;
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            try
            {
                bool isRunOne;                
                // The mutex is named after the product and held for the app's whole life by this
                // using block; a second launch gets isRunOne false and exits without showing a
                // window.
                using (Mutex instance = new Mutex(true, Application.ProductName, out isRunOne))
                {
                    if (isRunOne)
                    {                    
                        Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);

                        SetupTimer();
                        PPTCheckThread();

                        form = new PPTControlForm();
                        Application.Run(form);
                    }
                }
            }
            catch (Exception se)
            {
                MessageBox.Show(se.Message);
            }
        }

        private static void PPTCheckThread()
        {
            try
            {
                // This is a foreground thread, so it would keep the process alive after the form
                // closes unless Application_ApplicationExit aborts it.
                CheckThread = new Thread(new ThreadStart(delegate()
                {
                    while (true)
                    {
                        CheckPPT();
                        // Together with the 100 ms sleep inside CheckPPT, each pass waits about
                        // 340 ms plus the time the check takes.
                        Thread.Sleep(240);
                    }
                }));
                CheckThread.Start();
            }
            catch
            {
            }
        }

        /// <summary>
        /// 启动时钟
        /// </summary>
        static void SetupTimer()
        {
            timer.Enabled = true;
            timer.Interval = 14000;
            timer.AutoReset = true;
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timer.Start();
        }
        /// <summary>
        /// 每到一定时间后执行的操作,启动时间为SetupTimer()定义
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        static void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed fires on a thread-pool thread, so this runs concurrently with the polling
            // thread.
            PPTController.WindowsCheck();  
        }
       
        private static void CheckPPT()
        {
            try
            {
                Thread.Sleep(100);
                PPTController.check();
                string message = String.Empty;
                string strPPTMsg = String.Empty;

                //根据监听的状态判断有效的动作消息。
                if (PPTController.status != status)
                {                
                    //ppt状态发生变化
                    strPPTMsg = PPTController.status.ToString() + "|"
                        + PPTController.pptFilePath + "|"
                        + PPTController.slideIndex.ToString() + "|"                        
                        + PPTController.slidescount.ToString();
                    // On a status change, statuses 0 and 2 send only the bare digit; any other
                    // status sends status|path|index|count, for example 1|<path>|3|10.
                    if (PPTController.status == 0)
                    {
                        strPPTMsg = "0";
                    }
                    if (PPTController.status == 2)
                    {
                        strPPTMsg = "2";
                    }
                    message = strPPTMsg;

                }
                else if (status == 1)
                {
                    //在放映情况下。
                    if (PPTController.slideIndex != slideIndex 
                        || PPTController.pptFilePath != pptFilePath)
                    {
                        //slide改变  
                        strPPTMsg = PPTController.status.ToString() + "|"
                            + PPTController.pptFilePath + "|"
                            + PPTController.slideIndex.ToString() + "|"                        
                            + PPTController.slidescount.ToString();
                        message = strPPTMsg;
                    }
                }
                // Nothing is sent unless exactly one SolreVia process exists and a message was
                // built on this pass.
                if (Process.GetProcessesByName("SolreVia").Length == 1 && message!= "")
                {
                    SendMessage("微讲师板书工具", message);
                }
                // The snapshot is updated whether or not a message was sent, so a change made
                // while the board tool is closed is not sent later. If an exception is thrown
                // earlier, these lines are skipped and the same change is compared again on the
                // next pass.
                status = PPTController.status;
                pptFilePath = PPTController.pptFilePath;
                slideIndex = PPTController.slideIndex;
               

            }
            catch (Exception se)
            {
                // Errors are only logged; the loop keeps polling.
                LogHelper.Info("ppt运行检测出现错误："+se.Message);
            }
        }

        /// <summary>  
        /// 实现窗体之间的数据传递(非模式方式)  
        /// </summary>  
        /// <param name="windowName">接收信息的窗体名称</param>  
        /// <param name="strMsg">要传递的消息</param>  
        public static void SendMessage(string windowName, string strMsg)
        {
            if (strMsg == null)
            {
                return;
            }
            // FindWindow matches by window title only; if no such window exists, the message is
            // dropped.
            IntPtr ptr = FindWindow(null, windowName);
            if (ptr != IntPtr.Zero)
            {
                CopyDataStruct cds;
                cds.dwData = IntPtr.Zero;
                cds.lpData = strMsg;
                // The length includes the terminating null: the message "0" gives 1 byte + 1 = 2.
                cds.cbData = System.Text.Encoding.Default.GetBytes(strMsg).Length + 1;
                int wParam = 0;
                // SendMessage blocks until the target window has handled WM_COPYDATA, so a slow
                // receiver holds up the polling thread.
                SendMessage(ptr, WM_COPYDATA, wParam, ref cds);
            }
        }

        static void Application_ApplicationExit(object sender, EventArgs e)
        {
            try
            {
                if (timer != null)
                {
                    timer.Stop();
                }
                if (CheckThread != null)
                {
                    // Exceptions during shutdown are swallowed, so the exit handler never throws.
                    CheckThread.Abort();
                }
            }
            catch (Exception se)
            {
            }
        }


    }
}
