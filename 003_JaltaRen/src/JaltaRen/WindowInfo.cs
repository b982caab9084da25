/*
 * Plain data holder for a window handle, title, class name and visibility.
 */
using System;

namespace JaltaRen
{
    public class WindowInfo
    {
        public IntPtr hWnd { get; set; }
        public String szWindowName { get; set; }
        public String szClassName { get; set; }
        public Boolean isVisible { get; set; }
    }
}
