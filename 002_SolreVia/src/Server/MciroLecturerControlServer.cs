/*
 * Drives the external MicroLecturer and ResourcesUpload programs from this process. It sends
 * message 4025 to their windows with a command ID in wParam and the string "1" as copied data, and
 * it starts those programs when no process of that name runs. Each command method in the service
 * region starts a new thread, catches every exception inside it, and some report back through
 * M_Action_Progress(true). The target window is found first from the HandData value in
 * microconfig.ini under the roaming AppData ElleTia\MicroLecturer folder, and otherwise by window
 * title. GetMicroLecturerRecordStatus reads RecordPath from the same file, queries the recording
 * state synchronously, and reports Constant.IsRecord through M_Action_IsRecord.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using SolreVia.Common;

namespace SolreVia.Server
{
    public class MciroLecturerControlServer
    {
        /// <summary>
        /// This message number is used for every send and post to the other programs; the command
        /// itself travels in wParam.
        /// </summary>
        public const int WM_MICMSGREF = 4025;

        /// <summary>
        /// This is invoked on the worker thread, not the caller's thread. If it is null, the
        /// resulting exception is caught inside the thread and no callback happens.
        /// </summary>
        public Action<bool> M_Action_Progress;
        /// <summary>
        /// This is invoked at the end of GetMicroLecturerRecordStatus outside its try block, so
        /// assign it before calling that method.
        /// </summary>
        public Action<bool> M_Action_IsRecord;
        /// <summary>
        /// Each call replaces this with its new thread, so only the latest is held. Threads are
        /// created with default settings, which makes them foreground threads.
        /// </summary>
        Thread t1;

        #region 服务
        /// <summary>
        /// //暂停录制
        /// </summary>
        public void SuspendRcord()
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("MicroLecturer");
                    // The loop posts once per process with this name, each time to the window
                    // PostMessage resolves. With no such process nothing is sent, and with two
                    // processes that window gets the message twice.
                    foreach (Process p1 in mic_processes1)
                    {
                        this.PostMessage("MicroLecturer", "1", 1067);
                    }
                    // This runs whenever the loop finishes, whether or not a window was found, so
                    // true only means the thread got this far.
                    M_Action_Progress(true);
                }
                catch
                {

                }
            });
            t1.Start();
        }

        /// <summary>
        /// 继续录制
        /// </summary>
        public void ContinueRcord()
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("MicroLecturer");
                    foreach (Process p1 in mic_processes1)
                    {
                        this.PostMessage("MicroLecturer", "1", 1066);
                    }
                    M_Action_Progress(true);
                }
                catch
                {
                }
            });
            t1.Start();
        }

        /// <summary>
        /// 停止录制
        /// </summary>
        public void StopRcord()
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("MicroLecturer");
                    foreach (Process p1 in mic_processes1)
                    {
                        this.PostMessage("MicroLecturer", "1", 1068);
                    }
                    M_Action_Progress(true);
                }
                catch
                {
                }
            });
            t1.Start();
        }

        /// <summary>
        /// The caller's command ID is passed through unchanged, and no progress callback follows.
        /// </summary>
        public void ShowMicroLecturer(int message)
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("MicroLecturer");
                    foreach (Process p1 in mic_processes1)
                    {
                        this.PostMessage("MicroLecturer", "1", message);
                    }
                }
                catch
                {
                }
            });
            t1.Start();
        }

        /// <summary>
        /// PostMessage still tries the MicroLecturer HandData handle before the title. When that
        /// handle is set, the message goes to that window rather than to one titled
        /// ResourcesUpload.
        /// </summary>
        public void ShowVideoUploadApp(int message)
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("ResourcesUpload");
                    foreach (Process p1 in mic_processes1)
                    {
                        this.PostMessage("ResourcesUpload", "1", message);
                    }
                }
                catch
                {
                }
            });
            t1.Start();
        }
        /// <summary>
        /// 显示摄像头录制界面
        /// </summary>
        public void ShowCameraChaptureForm()
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("MicroLecturer");
                    foreach (Process p1 in mic_processes1)
                    {
                        this.PostMessage("MicroLecturer", "1", (int)MicroLecturerMessageID.ShowCameraCaptureForm);
                    }
                    // A progress callback follows here, as it does for hide and close. The
                    // show-camera, note and upload commands send none.
                    M_Action_Progress(true);
                }
                catch
                {
                }
            });
            t1.Start();
        }

        /// <summary>
        /// 显示摄像头界面
        /// </summary>
        public void ShowCameraForm()
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("MicroLecturer");
                    foreach (Process p1 in mic_processes1)
                    {
                        this.PostMessage("MicroLecturer", "1", (int)MicroLecturerMessageID.ShowCameraForm);
                    }
                }
                catch
                {
                }
            });
            t1.Start();
        }

        /// <summary>
        /// 退出摄像头界面
        /// </summary>
        public void HideCameraForm()
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("MicroLecturer");
                    foreach (Process p1 in mic_processes1)
                    {
                        this.PostMessage("MicroLecturer", "1", (int)MicroLecturerMessageID.HideCameraForm);
                    }
                    M_Action_Progress(true);
                }
                catch
                {
                }
            });
            t1.Start();
        }

        /// <summary>
        /// 小蛙退出
        /// </summary>
        public void CloseMicroLecturer()
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("MicroLecturer");
                    foreach (Process p1 in mic_processes1)
                    {
                        this.PostMessage("MicroLecturer", "1", (int)MicroLecturerMessageID.CloseApp);
                    }
                    M_Action_Progress(true);
                }
                catch
                {
                }
            });
            t1.Start();
        }

        /// <summary>
        /// 备注视频
        /// </summary>
        public void NoteMicroLecturer()
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("MicroLecturer");
                    foreach (Process p1 in mic_processes1)
                    {
                        this.PostMessage("MicroLecturer", "1", (int)MicroLecturerMessageID.NoteViedo);
                    }
                }
                catch
                {
                }
            });
            t1.Start();
        }

        public void Upload()
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("MicroLecturer");
                    foreach (Process p1 in mic_processes1)
                    {
                        this.PostMessage("MicroLecturer", "1", (int)MicroLecturerMessageID.Upload);
                    }
                }
                catch
                {
                }
            });
            t1.Start();
        }

        /// <summary>
        /// The program is started only when no MicroLecturer process exists, and appPath and
        /// commonStr are handed to ApplicationHelper.StartApp. An already running instance is left
        /// as is and receives no message.
        /// </summary>
        public void SetupMicroLecturer(string appPath, string commonStr)
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("MicroLecturer");

                    if (mic_processes1.Length == 0)
                    {
                        ApplicationHelper.StartApp(appPath, commonStr);
                    }
                }
                catch
                {
                }
            });
            t1.Start();
        }

        /// <summary>
        /// 视频上传功能
        /// </summary>
        /// <param name="appPath"></param>
        /// <param name="commonStr"></param>
        public void SetupResourcesUpload(string appPath, string commonStr)
        {
            t1 = new Thread(() =>
            {
                try
                {
                    // This checks for the ResourcesUpload process by name, not MicroLecturer,
                    // before starting that program.
                    Process[] mic_processes1 = Process.GetProcessesByName("ResourcesUpload");

                    if (mic_processes1.Length == 0)
                    {
                        ApplicationHelper.StartApp(appPath, commonStr);
                    }
                }
                catch
                {
                }
            });
            t1.Start();
        }

        public void InitSetupMicroLecturer(string appPath)
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("MicroLecturer");

                    if (mic_processes1.Length == 0)
                    {
                        // This is the same start-if-absent step with the fixed string "setup" in
                        // place of a caller-supplied one. The next two methods use "camera" and
                        // "cameraCapture".
                        ApplicationHelper.StartApp(appPath, "setup");
                    }
                }
                catch
                {
                }
            });
            t1.Start();
        }

        public void SetupMicroLecturerAndShowCamera(string appPath)
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("MicroLecturer");

                    if (mic_processes1.Length == 0)
                    {
                        ApplicationHelper.StartApp(appPath, "camera");
                    }
                }
                catch
                {
                }
            });
            t1.Start();
        }

        public void SetupMicroLecturerAndShowCameraCapture(string appPath)
        {
            t1 = new Thread(() =>
            {
                try
                {
                    Process[] mic_processes1 = Process.GetProcessesByName("MicroLecturer");

                    if (mic_processes1.Length == 0)
                    {
                        ApplicationHelper.StartApp(appPath, "cameraCapture");
                    }
                }
                catch
                {
                }
            });
            t1.Start();
        }

        /// <summary>
        /// Recording counts as active only when all of these hold: RecordPath in the INI file is
        /// non-empty, a MicroLecturer process exists, and the window's reply to CheckIsRecord
        /// matches one of the two recording results.
        /// </summary>
        public void GetMicroLecturerRecordStatus()
        {
            t1 = new Thread(() =>
            {
                try
                {
                    string strAppDirPath = string.Empty;
                    string strAppIniPath = string.Empty;
                    string strRecordPath = string.Empty;
                    // The folder is built under the roaming AppData path, and
                    // GetMicroLecturerWinHandle uses the same location.
                    strAppDirPath = string.Format(@"{0}\ElleTia\MicroLecturer\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
                    if (Directory.Exists(strAppDirPath))
                    {
                        //小蛙配置文件相对路径
                        strAppIniPath = Path.Combine(strAppDirPath, "microconfig.ini");

                        if (File.Exists(strAppIniPath))
                        {
                            strRecordPath = OperateIniFile.ReadIniData("RecordCfg", "RecordPath", "", strAppIniPath);
                        }
                    }
                    else
                    {
                        // A missing folder is created here, but the INI file stays absent, so
                        // strRecordPath stays empty and the status cannot become true on this
                        // call.
                        Directory.CreateDirectory(strAppDirPath);
                    }
                    bool isExist = ApplicationHelper.FindProc("MicroLecturer");
                    if (strRecordPath != "")
                    {
                        if (isExist)
                        {
                            // This is a synchronous send that waits until the MicroLecturer window
                            // handles the message. When no window titled MicroLecturer exists, the
                            // helper returns 100.
                            int iIsRecord = SendMessageReturnValue("MicroLecturer", "1", (int)MicroLecturerMessageID.CheckIsRecord);
                            if (iIsRecord == (int)MicroLecturerRecordMessageID.RecordResult_isRecording ||
                                iIsRecord == (int)MicroLecturerRecordMessageID.RecordResult_stopRecord)//当前正在录制中 --或－－ 停止录制中
                            {
                                // Constant.IsRecord is only ever set to true here and never reset,
                                // so a true left from an earlier call is reported again.
                                Constant.IsRecord = true;
                            }
                        }
                    }
                }
                catch
                {
                }
                // This runs after the try block, so the current Constant.IsRecord is reported even
                // when an exception was swallowed.
                M_Action_IsRecord(Constant.IsRecord);
            });
            t1.Start();
        }

        #endregion

        #region --发送消息--

        /// <summary>
        /// This uses the same window lookup as PostMessage but sends synchronously, so the call
        /// blocks until the target processes the message.
        /// </summary>
        private void SendMessage(string windowName, string strMsg, int fromWindowHandler)
        {
            IntPtr intptr = GetMicroLecturerWinHandle();
            if (intptr == IntPtr.Zero)
            {
                intptr = FindWindow(null, windowName);
            }
            if (intptr != IntPtr.Zero)
            {
                CopyDataStruct cdata;
                cdata.dwData = IntPtr.Zero;
                cdata.lpData = strMsg;
                // The byte count is the string's length in the system ANSI code page plus one for
                // the terminating null that LPStr marshalling adds. For "1" that gives 1 + 1 = 2.
                cdata.cbData = Encoding.Default.GetBytes(strMsg).Length + 1;
                SendMessage(intptr, MciroLecturerControlServer.WM_MICMSGREF, fromWindowHandler, ref cdata);
            }
        }

        private void PostMessage(string windowName, string strMsg, int fromWindowHandler)
        {
            IntPtr intptr = GetMicroLecturerWinHandle();
            if (intptr == IntPtr.Zero)
            {
                intptr = FindWindow(null, windowName);
            }
            if (intptr != IntPtr.Zero)
            {
                CopyDataStruct cdata;
                cdata.dwData = IntPtr.Zero;
                cdata.lpData = strMsg;
                cdata.cbData = Encoding.Default.GetBytes(strMsg).Length + 1;
                // This call returns without waiting for the target window to handle the message.
                PostMessage(intptr, MciroLecturerControlServer.WM_MICMSGREF, fromWindowHandler, ref cdata);
            }
        }

        /// <summary>
        /// The handle comes from the HandData key in microconfig.ini. strWinHwnd stays "0" when the
        /// folder or file is missing, and ReadIniData gives "" when the key is missing.
        /// </summary>
        private IntPtr GetMicroLecturerWinHandle()
        {
            IntPtr intptr = IntPtr.Zero;
            string strWinHwnd = "0";
            //配置文件目录
            string strAppDirPath = string.Empty;
            string strAppIniPath = string.Empty;
            strAppDirPath = string.Format(@"{0}\ElleTia\MicroLecturer\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            if (Directory.Exists(strAppDirPath))
            {
                //小蛙配置文件相对路径
                strAppIniPath = Path.Combine(strAppDirPath, "microconfig.ini");

                if (File.Exists(strAppIniPath))
                {
                    strWinHwnd = OperateIniFile.ReadIniData("RecordCfg", "HandData", "", strAppIniPath);
                }
            }
            // Both "0" and "" mean no stored handle, and IntPtr.Zero makes the callers fall back
            // to FindWindow.
            if (strWinHwnd != "0" && strWinHwnd != "")
            {
                IntPtr convIntPtr;
                // The stored text is parsed as a decimal int, so "132456" becomes handle 132456.
                // Non-numeric text throws FormatException and text beyond int range throws
                // OverflowException; both reach the caller and are caught by the thread lambdas.
                int value = Convert.ToInt32(strWinHwnd);
                convIntPtr = new IntPtr(value);
                intptr = convIntPtr;
            }
            return intptr;
        }

        /// <summary>
        /// Unlike the send and post helpers, this looks the window up only by title. It returns 100
        /// when no window is found or when an exception occurs, and otherwise returns the target
        /// window's reply.
        /// </summary>
        private int SendMessageReturnValue(string windowName, string strMsg, int fromWindowHandler)
        {
            int iResult = 100;
            try
            {
                IntPtr intptr = FindWindow(null, windowName);
                if (intptr != IntPtr.Zero)
                {
                    CopyDataStruct cdata;
                    cdata.dwData = IntPtr.Zero;
                    cdata.lpData = strMsg;
                    cdata.cbData = Encoding.Default.GetBytes(strMsg).Length + 1;
                    iResult = SendMessage(intptr, MciroLecturerControlServer.WM_MICMSGREF, fromWindowHandler, ref cdata);
                }
            }
            catch (Exception ex)
            {

            }
            return iResult;
        }
        #endregion

        #region ---DLL---

        /// <summary>
        /// The extern name shares the name of the private helper above, and the compiler picks
        /// between them by parameter types (IntPtr versus string).
        /// </summary>
        [DllImport("User32.dll", EntryPoint = "SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref CopyDataStruct lParam);

        [DllImport("User32.dll", EntryPoint = "PostMessage")]
        public static extern int PostMessage(IntPtr hWnd, int Msg, int wParam, ref CopyDataStruct lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto, PreserveSig = true)]
        public static extern void SetForegroundWindow(IntPtr hwnd);

        [DllImport("user32.dll")]
        public static extern int ShowWindow(System.IntPtr hwnd, int nCmdShow);

        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Sequential layout keeps the field order dwData, cbData, lpData that the Win32
        /// COPYDATASTRUCT expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            /// <summary>
            /// The string is marshalled as a null-terminated ANSI string, which matches the
            /// Encoding.Default byte count used for cbData.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }

        #endregion

    }
}
