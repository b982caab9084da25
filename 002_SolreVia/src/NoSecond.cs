/*
 * Sends a WM_COPYDATA message with a fixed four-character payload to a window. The target is the
 * handle passed in or, when that is zero, a handle stored as a decimal number in XML/Data.xml
 * under the application's base directory. GetIntPtr creates that file with the value 0 when it
 * does not exist. SendMessage blocks until the receiving window has processed the message.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;

namespace SolreVia
{
    public class NoSecond
    {
        private static string _IntPtrData = AppDomain.CurrentDomain.BaseDirectory + "/XML/Data.xml";
        public const int WM_COPYDATA = 0x4A;
        [DllImport("User32.dll")] private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref CopyDataStruct lParam); 

        public static void SendMessage(IntPtr thisIntPtr)
        {
            IntPtr ptr = new IntPtr(GetIntPtr());
            // Nothing is sent only when both the given and the stored handle are zero; a nonzero
            // given handle takes precedence.
            if (ptr != IntPtr.Zero || thisIntPtr != IntPtr.Zero)
            {
                CopyDataStruct cds;
                cds.dwData = IntPtr.Zero;
                cds.lpData = "0123";
                // cbData is a byte count; 4 covers the four ANSI characters of lpData without its
                // terminating zero.
                cds.cbData = 4;
                int wParam = 0;
                SendMessage((thisIntPtr.ToInt32() == 0) ? ptr : thisIntPtr, WM_COPYDATA, wParam, ref cds);
            }
        }


        private static int GetIntPtr()
        {
            if (!File.Exists(_IntPtrData))
            {
                if (!Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "/XML/"))
                {
                    Directory.CreateDirectory(AppDomain.CurrentDomain.BaseDirectory + "/XML/");
                }
                XmlDocument xDoc = new XmlDocument();
                xDoc.AppendChild(xDoc.CreateXmlDeclaration("1.0", "utf-8", ""));
                XmlElement xNode = xDoc.CreateElement("Root");
                xNode.InnerText = "0";
                xDoc.AppendChild(xNode);
                xDoc.Save(_IntPtrData);
            }

            // The root element's text must parse as an int, otherwise Convert.ToInt32 throws.
            var xdc = XDocument.Load(_IntPtrData);
            var root = xdc.Root;
            return Convert.ToInt32(root.Value);

        }

        /// <summary>
        /// Field order follows the Win32 COPYDATASTRUCT layout that WM_COPYDATA expects.
        /// </summary>
        public struct CopyDataStruct
        {
            public IntPtr dwData;

            public int cbData;

            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;

        }

    }
}
