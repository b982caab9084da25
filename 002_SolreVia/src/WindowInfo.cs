/*
 * Plain mutable record of a handle, two strings and a visibility flag, with no behavior.
 */
using System;
using System.Windows;

namespace SolreVia
{
    public class WindowInfo
    {
        public IntPtr hWnd { set; get; }
        
        public string szWindowName { set; get; }

        public string szClassName { set; get; }

        public bool isVisible { set; get; }

    }

}
