/*
 * Hidden, minimised WinForms window that receives text commands through WM_COPYDATA. It turns them
 * into PPTController calls or, for the savePPT form, into a board export through SavePPtFile.
 * Failures inside a command are logged and swallowed, so a failing command does not stop the
 * window from handling the next one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;

namespace JaltaRen
{
    /// <summary>
    /// 接收板书工具发来的 WM_COPYDATA 命令：PPTControlAction 的名称，或 savePPT|保存目录|图片目录|页数|文件名
    /// </summary>
    public class PPTControlForm : Form
    {
        public PPTControlForm()
        {
            Text = "微讲师PPT控制器";
            ShowInTaskbar = false;
            WindowState = FormWindowState.Minimized;
        }

        protected override void WndProc(ref Message m)
        {
            // Only WM_COPYDATA is decoded, and every message, handled or not, still reaches
            // base.WndProc.
            if (m.Msg == Program.WM_COPYDATA)
            {
                Program.CopyDataStruct cds = (Program.CopyDataStruct)m.GetLParam(typeof(Program.CopyDataStruct));
                DealMessage(cds.lpData);
            }
            base.WndProc(ref m);
        }

        private void DealMessage(string message)
        {
            try
            {
                // The savePPT prefix is tested before the switch because its text carries
                // arguments. The split is on every '|', so args[1] to args[4] are the two folders,
                // the page count and the file name. A missing part or a non-numeric count throws
                // and is logged.
                if (message.StartsWith("savePPT|"))
                {
                    string[] args = message.Split('|');
                    new SavePPtFile().SaveBoardContent(args[1], args[2], Convert.ToInt32(args[3]), args[4]);
                    return;
                }
                // Matches are exact and case-sensitive, and any other text does nothing.
                switch (message)
                {
                    case "up":
                        PPTController.Previous();
                        break;
                    case "down":
                        PPTController.Next();
                        break;
                    case "pen":
                        PPTController.SetPointer(PpSlideShowPointerType.ppSlideShowPointerPen);
                        break;
                    case "cursor":
                        PPTController.SetPointer(PpSlideShowPointerType.ppSlideShowPointerArrow);
                        break;
                    // Each colour command also switches the pointer to the pen, inside
                    // SetPenColor.
                    case "pencorlor_red":
                        PPTController.SetPenColor(Color.Red);
                        break;
                    case "pencorlor_green":
                        PPTController.SetPenColor(Color.Lime);
                        break;
                    case "pencorlor_blue":
                        PPTController.SetPenColor(Color.Blue);
                        break;
                    case "pencorlor_black":
                        PPTController.SetPenColor(Color.Black);
                        break;
                    case "eraser":
                        PPTController.SetPointer(PpSlideShowPointerType.ppSlideShowPointerEraser);
                        break;
                    case "clearpaint":
                        PPTController.ClearDrawing();
                        break;
                    case "play":
                        PPTController.Play();
                        break;
                    case "stop":
                        PPTController.Stop();
                        break;
                }
            }
            catch (Exception se)
            {
                LogHelper.Info("ppt控制命令出现错误：" + message + "|" + se.Message);
            }
        }
    }
}
