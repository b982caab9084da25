/*
 * Sends text commands to windows of other programs through WM_COPYDATA, each send on its own new
 * background thread. The two SendMsgToPPTControl overloads treat the controller as running only
 * when exactly one process of its name exists. Otherwise they start its executable, wait one
 * second and send anyway; the string overload first tries ApplicationHelper's path, then the
 * application base directory. SendMsgToCefBrower sends only when more than one login browser
 * process exists. Every failure is swallowed, so callers get no result.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using SolreVia.Common;
using SolreVia.Enum;

namespace SolreVia.Server
{
    public class SendMsgToPPTControlServer
    {
        /// <summary>
        /// The receiving window gets a COPYDATASTRUCT whose lpData points to the ANSI,
        /// null-terminated text.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;
        public Action<string> M_Action_Progress;

        [DllImport("User32.dll")]

        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref CopyDataStruct lParam);

        [DllImport("User32.dll")]

        public static extern int PostMessage(IntPtr hWnd, int Msg, int wParam, ref CopyDataStruct lParam);

        [DllImport("user32.dll")]
        public static extern void SetForegroundWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport("user32.dll", EntryPoint = "FindWindowEx")]
        private static extern IntPtr FindWindowEx(IntPtr hwndParent, uint hwndChildAfter, string lpszClass, string lpszWindow);

        /// <summary>
        /// Overwritten by every call; earlier threads keep running on their own.
        /// </summary>
        private System.Threading.Thread t1;

        public void SendMsgToPPTControl(PPTControlAction action)
        {
            t1 = new System.Threading.Thread(() =>
            {
                try
                {
                    string winName = string.Empty;
                    // Zero processes, or two or more, both count as not running. With two copies
                    // already open, another copy is started.
                    if (Process.GetProcessesByName("JaltaRen").Length == 1)
                    {
                        // Enum ToString sends the member name as text, or the number when the
                        // value has no named member.
                        SendMessage("微讲师PPT控制器", action.ToString());
                    }
                    else
                    {
                        Process.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JaltaRen.exe"));
                        // The pause gives the new process time to create its window. If the window
                        // is not there yet, FindWindow returns zero and nothing is sent.
                        System.Threading.Thread.Sleep(1000);
                        SendMessage("微讲师PPT控制器", action.ToString());
                    }
                }
                catch
                {

                }
            });

            t1.Start();
        }

        public void SendMsgToPPTControl(string msg)
        {
            t1 = new System.Threading.Thread(() =>
            {
                try
                {
                    string winName = string.Empty;
                    if (Process.GetProcessesByName("JaltaRen").Length == 1)
                    {
                        SendMessage("微讲师PPT控制器", msg);
                    }
                    else
                    {
                        // Tries the path from ApplicationHelper first and falls back to the base
                        // directory only when no file exists there.
                        string fillPath = Path.Combine(ApplicationHelper.GetCurrentAppPath(), "JaltaRen.exe");
                        if (!File.Exists(fillPath))
                        {
                            fillPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JaltaRen.exe");

                        }
                        Process.Start(fillPath);
                        System.Threading.Thread.Sleep(1000);
                        SendMessage("微讲师PPT控制器", msg);
                    }
                }
                catch
                {

                }
            });
            t1.Start();
        }
        /// <summary>
        /// 用于登录自动切换到登陆的账号
        /// </summary>
        /// <param name="msg"></param>
        public void SendMsgToCefBrower(string msg)
        {
            t1 = new System.Threading.Thread(() =>
            {
                try
                {
                    string winName = string.Empty;
                    // Requires more than one process under either name; with exactly one, nothing
                    // is sent.
                    if (Process.GetProcessesByName("LoginWebbrowser").Length > 1 || Process.GetProcessesByName("LoginWebbrowser.vshost").Length > 1)
                    {
                        SendMessage("LoginWebbrowser",msg);
                    }
                }
                catch
                {

                }
            });

            t1.Start();
        }

        /// <summary>
        /// Finds the target window by its exact title and sends the text with a blocking
        /// SendMessage. That call returns only after the target has handled the message, so the
        /// marshaled string stays valid while the target reads it. A null message or a missing
        /// window sends nothing.
        /// </summary>
        private int SendMessage(string windowName, string strMsg)
        {
            int result = 0;

            if (strMsg == null)
            {
                return 0;
            }

            IntPtr WINDOW = FindWindow(null, windowName);
            if (WINDOW != System.IntPtr.Zero)
            {
                CopyDataStruct cds;
                cds.dwData = IntPtr.Zero;
                cds.lpData = strMsg;
                // Byte count in the system ANSI code page plus one for the terminating null added
                // by the marshaler. For "abc" this is 4; characters that need two bytes in the
                // code page count twice.
                cds.cbData = Encoding.Default.GetBytes(strMsg).Length + 1;
                int wParam = 0;
                SendMessage(WINDOW, WM_COPYDATA, wParam, ref cds);
            }
            return result;
        }

        /// <summary>
        /// Prefers the window handle stored in the ini file and falls back to a title lookup when
        /// that gives zero.
        /// </summary>
        private void PostMessage(string windowName, string strMsg)
        {
            IntPtr WINDOW = GetPPTControlWinHandle();
            if (WINDOW == System.IntPtr.Zero)
            {
                WINDOW = FindWindow(null, windowName);
            }
            if (WINDOW != System.IntPtr.Zero)
            {
                CopyDataStruct cds;
                cds.dwData = IntPtr.Zero;
                cds.lpData = strMsg;
                cds.cbData = Encoding.Default.GetBytes(strMsg).Length + 1;
                int wParam = 0;
                PostMessage(WINDOW, WM_COPYDATA, wParam, ref cds);
            }
        }

        /// <summary>
        /// Reads the Handle key from the PPTControlWin section of Constant.iniFile as a decimal
        /// Int32. An empty or non-numeric value makes Convert.ToInt32 throw; the catch then returns
        /// IntPtr.Zero.
        /// </summary>
        private IntPtr GetPPTControlWinHandle()
        {
            IntPtr curhandle = IntPtr.Zero;
            try
            {
                string strCoreRef = "0";
                strCoreRef = OperateIniFile.ReadIniData("PPTControlWin", "Handle", "", Constant.iniFile);

                if (strCoreRef != "0" || strCoreRef != "")
                {
                    Int32 curhandleTmp = Convert.ToInt32(strCoreRef);
                    curhandle = new IntPtr(curhandleTmp);
                }
            }
            catch
            {

            }
            return curhandle;
        }
        /// <summary>
        /// Sequential layout matching COPYDATASTRUCT: a pointer-sized dwData, a 32-bit byte count,
        /// and lpData marshaled as a pointer to an ANSI null-terminated string.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]

        public struct CopyDataStruct

        {
            public IntPtr dwData;
            public int cbData;
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
    }
}
