/*
 * Builds a .pptx from numbered PNG images on a background thread, then notifies another window
 * through WM_COPYDATA. SaveBoardContent starts a thread that calls SavePPTFileBySdk. That method
 * gathers the images that exist in pictureFolder, adds one slide per image to a new PPT document
 * and saves it as fileName.pptx in saveFolder. If the save does not throw and exactly one process
 * with a given name is running, SendMessage finds a window by its title and sends "saveok".
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Runtime.InteropServices;
using OpenXml.PPT;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Drawing;
using System.Threading;
using DocumentFormat.OpenXml.Presentation;

namespace JaltaRen
{
    public class SavePPtFile
    {
        [DllImport("User32.dll", EntryPoint="SendMessage")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, ref CopyDataStruct lParam);

        [DllImport("User32.dll", EntryPoint="FindWindow")]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll", EntryPoint="GetForegroundWindow", ExactSpelling=true, CharSet=CharSet.Auto)]
        public static extern IntPtr GetForegroundWindow();
        [DllImport("user32.dll")]
        public static extern void SetForegroundWindow(IntPtr hwnd);
        [DllImport("user32.dll", EntryPoint="ShowWindow")]
        public static extern int ShowWindow(IntPtr hwnd, int nCmdShow);

        /// <summary>
        /// Holds only the most recent save thread; each call replaces it without waiting for the
        /// previous one.
        /// </summary>
        Thread saveThread;

        /// <summary>
        /// Windows message id for passing a block of data to a window in another process.
        /// </summary>
        public const int WM_COPYDATA = 0x004A;
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            /// <summary>
            /// Marshalled as an ANSI string pointer, which matches the Encoding.Default byte count
            /// stored in cbData.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }


        /// <summary>
        /// 保存当前ppt文件
        /// </summary>
        public void SaveBoardContent(string saveFolder, string pictureFolder, int Count, string fileName)
        {
            saveThread = new Thread(delegate()
                {
                    // Any exception from saving or notifying is swallowed, so a failed export ends
                    // the thread with only the log entry written by SavePPTFileBySdk.
                    try
                    {
                        SavePPTFileBySdk(saveFolder, pictureFolder, Count, fileName);
                        // The notice is sent only when exactly one matching process exists; zero
                        // or several skip it.
                        if (Process.GetProcessesByName("SolreVia").Length == 1)
                        {
                            SendMessage("微讲师板书工具", "saveok");
                        }
                    }
                    catch
                    {}
                });
            saveThread.Start();
        }


        private void SavePPTFileBySdk(string saveFolder, string pictureFolder, int Count, string fileName)
        {
            try
            {
                List<string> imgFilenames = new List<string>();
                // Images are numbered from 1. For example, Count 3 checks 1.png, 2.png and 3.png,
                // and any missing file is skipped, so slide order follows the numbers that exist.
                for (int i = 1; i <= Count; i++)
                {
                    string fileImage = System.IO.Path.Combine(pictureFolder, i.ToString() + ".png");
                    if (File.Exists(fileImage))
                    {
                        imgFilenames.Add(fileImage);
                    }
                }
                // With no images, no file is written and no error is raised, so the caller still
                // sends the success notice.
                if (imgFilenames.Count > 0)
                {
                    string fileOne = System.IO.Path.Combine(saveFolder, fileName + ".pptx");

                    PPT p = new PPT();
                    using (PresentationDocument presentationDocument = p.Document)
                    {
                        string dataString = "image/png";
                        foreach (string fileImage in imgFilenames)
                        {
                            PresentationPart presentationPart = presentationDocument.PresentationPart;

                            Slide slide = new InsertImage().InsertSlide(presentationPart, "");

                            new InsertImage().InsertImageInLastSlide(slide, fileImage, dataString);

                            slide.Save();
                            System.Threading.Thread.Sleep(100);
                        }
                        // SaveAs writes the package to the target path; the document it returns is
                        // disposed at once, while the original stays open until the using block
                        // ends.
                        presentationDocument.SaveAs(fileOne).Dispose();
                    }
                    p.Dispose();
                }
            }
            catch (Exception e)
            {
                LogHelper.Info("导出PPT出现错误:" + e.Message);
                throw;
            }
        }

        public static void SendMessage(string windowName, string strMsg)
        {
            if (strMsg == null)
            {
                return;
            }
            // A null class name matches the window by title only; if no window has that title,
            // nothing is sent.
            IntPtr ptr = FindWindow(null, windowName);
            if (ptr != IntPtr.Zero)
            {
                CopyDataStruct structure;
                structure.dwData = IntPtr.Zero;
                structure.lpData = strMsg;
                // Byte count in the system ANSI code page plus one for the terminating null;
                // "saveok" gives 7.
                structure.cbData = Encoding.Default.GetBytes(strMsg).Length + 1;
                int wParam = 0;
                SendMessage(ptr, WM_COPYDATA, wParam, ref structure);
            }
        }

    }
}
