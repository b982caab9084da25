/*
 * Finds the PowerPoint instance already running through COM and reads or drives it. check()
 * refreshes the public static status, file path, current slide and slide count, and the command
 * methods act on the first slide-show window. WindowsCheck brings that window forward, finding it
 * by title and window class through user32. Each call fetches the application object again, so
 * nothing from COM is held between calls. check and WindowsCheck catch every exception, while the
 * command methods let exceptions reach their caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.VisualBasic;
using Office = Microsoft.Office.Interop.PowerPoint;

namespace JaltaRen
{
    /// <summary>
    /// 读取和控制正在运行的 PowerPoint。status：0 打开了演示文稿但没有放映，1 正在放映，2 PowerPoint 或演示文稿已关闭。
    /// 放映状态和翻页用 PowerPoint 2007 的接口，画笔、橡皮和激活放映窗口用 Office 的接口。
    /// </summary>
    public static class PPTController
    {
        /// <summary>
        /// Starts at 2, the closed state, until check() runs.
        /// </summary>
        public static int status = 2;
        public static string pptFilePath = string.Empty;
        /// <summary>
        /// slideIndex is updated only while a show runs, so it keeps the last shown slide after the
        /// show ends.
        /// </summary>
        public static int slideIndex;
        public static int slidescount;

        private const int SW_SHOWNORMAL = 1;

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, int lParam);
        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern int GetClassNameW(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpString, int nMaxCount);
        [DllImport("user32.dll")]
        private static extern int GetWindowTextW(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpString, int nMaxCount);
        private delegate bool WNDENUMPROC(IntPtr hWnd, int lParam);

        /// <summary>
        /// 取得正在运行的 PowerPoint；没有运行时抛出异常。
        /// </summary>
        private static object GetApplication()
        {
            try
            {
                // Any exception other than NotImplementedException, such as the one raised when no
                // PowerPoint is running, goes to the caller.
                return Marshal.GetActiveObject("PowerPoint.Application");
            }
            catch (NotImplementedException)
            {
                // 没有运行对象表（Mono）：由注册为 PowerPoint.Application 的类给出
                return Interaction.CreateObject("PowerPoint.Application");
            }
        }

        /// <summary>
        /// 检测 PowerPoint 的状态、文件、当前页和总页数
        /// </summary>
        public static void check()
        {
            try
            {
                PowerPoint._Application app = (PowerPoint._Application)GetApplication();
                // ActivePresentation throws when PowerPoint has no open presentation, and the
                // catch turns that into status 2, the same as a missing PowerPoint.
                PowerPoint.Presentation presentation = app.ActivePresentation;
                pptFilePath = presentation.FullName;
                slidescount = presentation.Slides.Count;
                // COM collections are 1-based, so index 1 is the first slide-show window, and only
                // that window is read.
                if (app.SlideShowWindows.Count > 0)
                {
                    slideIndex = app.SlideShowWindows[1].View.Slide.SlideIndex;
                    status = 1;
                }
                else
                {
                    status = 0;
                }
            }
            catch (Exception)
            {
                status = 2;
            }
        }

        /// <summary>
        /// ShowView and DrawView both return the first slide-show window's view, typed for
        /// navigation and for drawing. Both throw when no show runs.
        /// </summary>
        private static PowerPoint.SlideShowView ShowView()
        {
            return ((PowerPoint._Application)GetApplication()).SlideShowWindows[1].View;
        }

        private static Office.SlideShowView DrawView()
        {
            return ((Office._Application)GetApplication()).SlideShowWindows[1].View;
        }

        public static void Previous()
        {
            ShowView().Previous();
        }

        public static void Next()
        {
            ShowView().Next();
        }

        public static void Stop()
        {
            ShowView().Exit();
        }

        public static void SetPointer(Office.PpSlideShowPointerType pointerType)
        {
            DrawView().PointerType = pointerType;
        }

        public static void SetPenColor(Color color)
        {
            Office.SlideShowView view = DrawView();
            // The pointer becomes the pen before the colour is set, so a colour command leaves pen
            // drawing on.
            view.PointerType = Office.PpSlideShowPointerType.ppSlideShowPointerPen;
            // ColorTranslator.ToOle gives 0x00BBGGRR, so Color.Red becomes 0x0000FF and Color.Blue
            // becomes 0xFF0000.
            view.PointerColor.RGB = ColorTranslator.ToOle(color);
        }

        public static void ClearDrawing()
        {
            DrawView().EraseDrawing();
        }

        /// <summary>
        /// 把放映窗口（没有放映时把 PowerPoint）切换到前台
        /// </summary>
        public static void Play()
        {
            Office._Application app = (Office._Application)GetApplication();
            if (app.SlideShowWindows.Count > 0)
            {
                app.SlideShowWindows[1].Activate();
            }
            else
            {
                app.Activate();
            }
        }

        /// <summary>
        /// 放映时，如果放映窗口和板书工具都不在前台，把放映窗口切换到前台；每次放映开始后先切换一次。
        /// </summary>
        public static void WindowsCheck()
        {
            try
            {
                if (status != 1)
                {
                    // Resetting the flag whenever no show runs makes the next show start with a
                    // forced activation.
                    Program.isWindowsInit = false;
                    return;
                }
                WindowInfo show = FindDesktopWindowByNameAndClass("幻灯片", "screenClass");
                if (show == null)
                {
                    return;
                }
                IntPtr foreWin = Program.GetForegroundWindow();
                // The first pass forces activation. After that the window is pulled forward only
                // when something other than itself or the board tool holds the foreground.
                if (!Program.isWindowsInit || (foreWin != show.hWnd && foreWin != Program.FindWindow(null, "微讲师板书工具")))
                {
                    Program.ShowWindow(show.hWnd, SW_SHOWNORMAL);
                    Program.SetForegroundWindow(show.hWnd);
                    Program.isWindowsInit = true;
                }
            }
            catch (Exception se)
            {
                LogHelper.Info("放映窗口检测出现错误：" + se.Message);
            }
        }

        /// <summary>
        /// 查找标题包含关键字、类名相同的第一个可见顶层窗口
        /// </summary>
        private static WindowInfo FindDesktopWindowByNameAndClass(string titleKeyWord, string winClassName)
        {
            List<WindowInfo> wndList = new List<WindowInfo>();
            WNDENUMPROC callBackPtr = delegate (IntPtr hWnd, int lParam)
            {
                // One 256-character buffer is reused for the title and then the class name, so
                // longer titles are cut to fit.
                StringBuilder sb = new StringBuilder(256);
                WindowInfo wnd = new WindowInfo { hWnd = hWnd, isVisible = IsWindowVisible(hWnd) };
                GetWindowTextW(hWnd, sb, sb.Capacity);
                wnd.szWindowName = sb.ToString();
                GetClassNameW(hWnd, sb, sb.Capacity);
                wnd.szClassName = sb.ToString();
                if (wnd.isVisible && wnd.szWindowName.Contains(titleKeyWord) && wnd.szClassName == winClassName)
                {
                    wndList.Add(wnd);
                }
                // Returning true keeps EnumWindows going over every top-level window, and the
                // first match it reports is the one returned.
                return true;
            };
            EnumWindows(callBackPtr, 0);
            return wndList.Count > 0 ? wndList[0] : null;
        }
    }
}
