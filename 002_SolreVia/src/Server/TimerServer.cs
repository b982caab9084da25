/*
 * Every two seconds, a background thread looks for a visible slide-show window whose title
 * contains the given keyword. A window of class "screenClass" is preferred over one of class
 * "QWidget". It also looks for the tool's own window by its exact title. When some other window
 * holds the foreground, it gives focus back to whichever of those two windows held it at the
 * previous poll, and logs the handle, title and process ID of the window that took focus. The
 * foreground handle is kept in oldWin from one poll to the next. After every poll the thread calls
 * M_Action_Progress with true, so a subscriber must be set before TimerAction starts the loop;
 * Stop aborts the thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Runtime.InteropServices;
using System.Text;
using SolreVia.Common;

namespace SolreVia.Server
{
    public class TimerServer
    {
        /// <summary>
        /// Called with true from the polling thread after every poll, so handlers run on that
        /// thread and not on the UI thread. The call sits outside any try block, so it must not be
        /// null when the loop runs.
        /// </summary>
        public Action<bool> M_Action_Progress;

        // 查找窗口
        [DllImport("User32.dll", EntryPoint = "FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        //获取当前前端窗口
        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        public static extern IntPtr GetForegroundWindow();

        //把窗口显示在前端
        [DllImport("user32.dll")]
        public static extern void SetForegroundWindow(IntPtr hwnd);


        // 定义API函数

        // 获取窗口标题
        [DllImport("user32.dll", EntryPoint = "GetWindowText")]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);
        /// <summary>
        /// Used only to put the process ID of the window that took focus into the log line.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowThreadProcessId(IntPtr hwnd, out int ID);

        #region 遍历所有程序窗口
        // 枚举所有顶层窗口
        [DllImport("user32.dll")]
        private static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, int lParam);

        // IsWindowVisible窗口是否可见
        [DllImport("user32.dll")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        // 声明获取窗口类名的方法
        [DllImport("user32.dll")]
        private static extern int GetClassNameW(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpString, int nMaxCount);

        // 声明获取窗口标题的方法
        [DllImport("user32.dll")]
        private static extern int GetWindowTextW(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpString, int nMaxCount);

        // 声明回调函数类型
        private delegate bool WNDENUMPROC(IntPtr hWnd, int lParam);
        #endregion

        /// <summary>
        /// Foreground window handle seen at the previous poll. It is only updated while a
        /// slide-show window exists, so it tells which window had focus just before the current
        /// one.
        /// </summary>
        public IntPtr oldWin = IntPtr.Zero;
        /// <summary>
        /// Holds the polling thread started by the latest TimerAction call; Stop can only reach
        /// this one.
        /// </summary>
        private Thread t1;
        /// <summary>
        /// Call once. Each call starts another endless thread and overwrites t1, and the loop only
        /// ends through Stop or with the process, as the thread is a background one.
        /// </summary>
        public void TimerAction()
        {
            t1 = new Thread(() =>
            {
                while(true)
                {
                    // The wait comes before the check, so the first focus check happens two
                    // seconds after the start.
                    System.Threading.Thread.Sleep(2000);
                    // ActivateWindows catches all of its own exceptions, so one failed poll does
                    // not end the loop.
                    ActivateWindows();

                    M_Action_Progress(true); 
                }
            });

            t1.IsBackground = true;
            t1.Start();
        }

        /// <summary>
        /// Does nothing unless a slide-show window is found. When one is, it compares the current
        /// foreground window with that window, with the tool's own window and with oldWin.
        /// </summary>
        private void ActivateWindows()
        {
            try
            {
                IntPtr hWndDrawerScreen = IntPtr.Zero;
                // Passing true keeps only visible windows. When several windows match, only the
                // first one returned is used.
                WindowInfo[] wndinfoTmp = FindDesktopWindowByNameAndClass("幻灯片", "screenClass", true);
                if (wndinfoTmp.Length > 0)
                {
                    hWndDrawerScreen = wndinfoTmp[0].hWnd;
                }


                IntPtr hWndDrawerControl = IntPtr.Zero;
                wndinfoTmp = FindDesktopWindowByNameAndClass("幻灯片", "QWidget", true);
                if (wndinfoTmp.Length > 0)
                {
                    hWndDrawerControl = wndinfoTmp[0].hWnd;
                }

                if (hWndDrawerControl != IntPtr.Zero || hWndDrawerScreen != IntPtr.Zero)
                {
                    // The "screenClass" window wins when both exist. If only the "QWidget" window
                    // exists, its handle is used.
                    IntPtr drawerHandle = hWndDrawerScreen == IntPtr.Zero ? hWndDrawerControl : hWndDrawerScreen;

                    // IntPtr.Zero when the tool's window is not open. The title must match
                    // exactly.
                    IntPtr hWndTitle = TimerServer.FindWindow(null, "微讲师板书工具");

                    IntPtr foreWin = (IntPtr)TimerServer.GetForegroundWindow();

                    // The foreground belongs neither to the tool nor to the slide show, so another
                    // window has taken focus.
                    if (foreWin != hWndTitle && foreWin != drawerHandle)
                    {
                        // 获取窗口句柄的标题
                        StringBuilder title = new StringBuilder(512);
                        int result = GetWindowText(foreWin, title, title.Capacity);
                        int dwProcessId;
                        int retVal = GetWindowThreadProcessId(foreWin, out dwProcessId);
                        LogHelper.Info("抢焦点的窗口句柄值，窗口名称，进程ID:" + foreWin + "|" + title.ToString() + "|" + dwProcessId);

                        // Focus is restored only to a window that was foreground at the previous
                        // poll. Example: poll one sees the tool, so oldWin is the tool; poll two
                        // sees window X, restores the tool and sets oldWin to X; if X still holds
                        // focus at poll three, oldWin is X and nothing is restored again.
                        if (oldWin == hWndTitle)
                        {
                            TimerServer.SetForegroundWindow(hWndTitle);
                        }
                        if (oldWin == drawerHandle)
                        {
                            TimerServer.SetForegroundWindow(drawerHandle);
                        }
                    }
                    // Set even after focus was restored, so oldWin holds the window that took
                    // focus, not the restored one.
                    oldWin = foreWin;

                }
            }
            catch { }
        }

        /// <summary>
        /// Thread.Abort raises ThreadAbortException inside the loop. Nothing happens if TimerAction
        /// was never called.
        /// </summary>
        public void Stop()
        {
            if (t1 != null)
            {
                t1.Abort();
            }
        }
        #region 遍历窗口
        /// <summary>
        /// Collects every top-level window with its title, class name and visibility, with no
        /// filter.
        /// </summary>
        private static WindowInfo[] GetAllDesktopWindows()
        {
            //回调
            WNDENUMPROC callBackPtr;
            List<WindowInfo> wndList = new List<WindowInfo>();

            // Returning true tells EnumWindows to go on to the next window. EnumWindows runs
            // synchronously, so the delegate and wndList stay alive for the whole enumeration.
            callBackPtr = delegate (IntPtr hWnd, int lParam)
            {
                WindowInfo wnd = new WindowInfo();
                // Titles and class names are cut at 255 characters. The same buffer is reused,
                // because GetClassNameW overwrites what GetWindowTextW wrote.
                StringBuilder sb = new StringBuilder(256);
                //window handle
                wnd.hWnd = hWnd;
                //window text
                GetWindowTextW(hWnd, sb, sb.Capacity);
                wnd.szWindowName = sb.ToString();
                //get window class
                GetClassNameW(hWnd, sb, sb.Capacity);
                wnd.szClassName = sb.ToString();
                //get window visibility
                wnd.isVisible = IsWindowVisible(wnd.hWnd);
                //yield window
                wndList.Add(wnd);
                return true;
            };
            //execute the callback method for all windows
            EnumWindows(callBackPtr, 0);
            return wndList.ToArray();
        }

        /// <summary>
        /// 查找符合标题的名称的桌面窗体
        /// </summary>
        /// <param name="titleKeyWord">标题关键字，如果为空，则所有窗体都符合</param>
        /// <param name="winClassName">类名称，如果为空，则所有的类都符合</param>
        /// <param name="isVisible">窗体是否显示，系统为可见</param>
        /// <returns></returns>
        private static WindowInfo[] FindDesktopWindowByNameAndClass(string titleKeyWord, string winClassName, bool isVisible)
        {
            //回调
            WNDENUMPROC callBackPtr;
            List<WindowInfo> wndList = new List<WindowInfo>();

            callBackPtr = delegate (IntPtr hWnd, int lParam)
            {
                WindowInfo wnd = new WindowInfo();
                StringBuilder sb = new StringBuilder(256);
                //window handle
                wnd.hWnd = hWnd;
                //window text
                GetWindowTextW(hWnd, sb, sb.Capacity);
                wnd.szWindowName = sb.ToString();
                //get window class
                GetClassNameW(hWnd, sb, sb.Capacity);
                wnd.szClassName = sb.ToString();
                //get window visibility
                wnd.isVisible = IsWindowVisible(wnd.hWnd);
                // An empty keyword matches every title; otherwise the title must contain the
                // keyword, case-sensitively. The class name must match exactly unless it is empty.
                // Visibility must equal the flag, so passing false returns only hidden windows.
                bool isEqTitle = titleKeyWord == ""?true: wnd.szWindowName.Contains(titleKeyWord);
                bool isEqClassName = (winClassName == "") ? true : wnd.szClassName ==winClassName;
                bool isEqVisible = IsWindowVisible(wnd.hWnd) == isVisible;
                if (isEqTitle)
                {
                    if (isEqClassName)
                    {
                        if (isEqVisible)
                        {
                            wndList.Add(wnd);
                        }
                    }
                }
                return true;
            };
            //execute the callback method for all windows
            EnumWindows(callBackPtr, 0);
            // The array follows the order in which EnumWindows reports windows; callers take
            // element 0 as the match.
            return wndList.ToArray();
        }
        #endregion
    }

}
