/*
 * On a new background thread, sends the text "1" by WM_COPYDATA to the window titled
 * MicroLecturer, once for every running process of that name, then calls M_Action_Progress with
 * true. StopRcord and ShowMcroLecturerForm do exactly the same. Nothing returns a result, and
 * every exception is swallowed.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using SolreVia.Common;
using SolreVia.Enum;

namespace SolreVia.Server
{
    public class PPTControlServer
    {
        public const int WM_COPYDATA = 0x004A;
        public Action<bool> M_Action_Progress;

        [DllImport("User32.dll")]

        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref CopyDataStruct lParam);

        //把窗口显示在前端
        [DllImport("user32.dll")]
        public static extern void SetForegroundWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);
        
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        private System.Threading.Thread t1;

        public void StopRcord()
        {
            t1 = new System.Threading.Thread(() =>
            {
                try
                {
                    // Each process found triggers one send to the same window, which is found by
                    // title. Two processes mean that window gets "1" twice. With none, nothing is
                    // sent, but the callback still fires.
                    Process[] pros = Process.GetProcessesByName("MicroLecturer");
                    foreach (Process pro in pros)
                    {
                        SendMessage("MicroLecturer", "1");
                    }

                    // Runs on the background thread inside the try block, so a null callback is
                    // swallowed silently.
                    M_Action_Progress(true);
                   
                }
                catch { }
            });

            t1.Start();
        }

        public void ShowMcroLecturerForm()
        {
            t1 = new System.Threading.Thread(() =>
            {
                try
                {
                    Process[] pros = Process.GetProcessesByName("MicroLecturer");
                    foreach (Process pro in pros)
                    {
                        SendMessage("MicroLecturer", "1");
                    }

                    M_Action_Progress(true);
                }
                catch { }
            });

            t1.Start();
        }

        /// <summary>
        /// Blocks until the target has handled the message. A null message or a missing window
        /// sends nothing; cbData counts the ANSI bytes plus the terminating null.
        /// </summary>
        private void SendMessage(string windowName, string strMsg)
        {            
            if (strMsg == null)
            {
                return;
            }

            IntPtr WINDOW = FindWindow(null, windowName);
            if (WINDOW != System.IntPtr.Zero)
            {
                CopyDataStruct cds;
                cds.dwData = IntPtr.Zero;
                cds.lpData = strMsg;
                cds.cbData = Encoding.Default.GetBytes(strMsg).Length + 1;
                int wParam = 0;
                SendMessage(WINDOW, WM_COPYDATA, wParam, ref cds);
            }
        }
        /// <summary>
        /// Sequential layout matching COPYDATASTRUCT, with lpData marshaled as an ANSI
        /// null-terminated string.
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
