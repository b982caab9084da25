/*
 * On a background thread, saves a PNG of the primary screen's working area, calling
 * M_Action_Progress with false before and with true after. The folder comes from RecordPath in the
 * RecordCfg section of an ini file under the user's roaming application data. Without a configured
 * path, captures go to a per-day subfolder under that application-data folder. There is no try
 * block, so any failure ends the thread before the true call.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using SolreVia.Common;
using SolreVia.Enum;

namespace SolreVia.Server
{
    public class ScreenCaptureServer
    {
        public Action<bool> M_Action_Progress;

        private System.Threading.Thread t1;
        public void ScreenCaptureAndClearScreen()
        {
            t1 = new System.Threading.Thread(() =>
            {
                // Subscribers get false before the capture and true after it; the true call comes
                // only if saving succeeds.
                M_Action_Progress(false);
                SaveScreenCapture();
                M_Action_Progress(true);
            });
            t1.Start();
        }
        private void SaveScreenCapture()
        {
            string basePath = string.Empty;
            string iniFile = string.Empty;
            string savePath = string.Empty;
            string dirPath = string.Empty;

            basePath = string.Format(@"{0}\ElleTia\MicroLecturer\", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            if (!Directory.Exists(basePath))
            {
                // A newly created base folder cannot hold the ini file yet, so savePath stays
                // empty and the default folder is used.
                Directory.CreateDirectory(basePath);
            }
            else
            {
                iniFile = Path.Combine(basePath, "microconfig.ini");
                if (File.Exists(iniFile))
                {
                    savePath = OperateIniFile.ReadIniData("RecordCfg", "RecordPath", "", iniFile);
                }
            }
            // A configured path puts every capture into one flat subfolder. The default path adds
            // a subfolder named in yyyy-MM-dd form for each day.
            if (savePath != "")
            {
                dirPath = Path.Combine(savePath,"板书截屏");
                // CreateDirectory does nothing when the folder already exists, so it is safe to
                // call every time.
                Directory.CreateDirectory(dirPath);
            }
            else
            {
                dirPath = Path.Combine(basePath,"板书截屏\\"+DateTime.Now.Date.ToString("yyyy-MM-dd"));
                Directory.CreateDirectory(dirPath);
            }

            // File names have one-second resolution, so two captures in the same second share a
            // name and the second one overwrites the first.
            string path = Path.Combine(dirPath, DateTime.Now.ToString("yyyyMMdd-HHmmss")+ ".png");
           
            Bitmap bitmap = GetScreenSnapshot();
            // Always gives PNG, because the name built above ends in ".png".
            ImageFormat imageFormat = GetImageFormat(path);
            if (bitmap != null)
            {
                bitmap.Save(path, imageFormat);
                bitmap.Dispose();
            }
        }
        /// <summary>
        /// WorkingArea covers only the primary screen without the taskbar. CopyFromScreen copies
        /// from that area's corner into the bitmap's top-left.
        /// </summary>
        private Bitmap GetScreenSnapshot()
        {
            Rectangle rect = SystemInformation.WorkingArea;//获取资源管理器的显示区域
            Bitmap bmp = new Bitmap(rect.Width, rect.Height, PixelFormat.Format32bppArgb);//根据桌面大小生成图片
            using (Graphics g = Graphics.FromImage(bmp))//GDI+截屏方法
            {
                g.CopyFromScreen(rect.X, rect.Y, 0, 0, rect.Size, CopyPixelOperation.SourceCopy);
            }
            return bmp;
        }
        /// <summary>
        /// The format is chosen from the upper-cased extension; an unknown extension falls back to
        /// Jpeg.
        /// </summary>
        private ImageFormat GetImageFormat(string fileName)
        {
            ImageFormat imgFormat = ImageFormat.Jpeg;
            FileInfo fi = new FileInfo(fileName);
            string ext = fi.Extension.ToUpper();
            switch (ext)
            {
                case ".JPG":
                    imgFormat = ImageFormat.Jpeg;
                    break;
                case ".GIF":
                    imgFormat = ImageFormat.Gif;
                    break;
                case ".BMP":
                    imgFormat = ImageFormat.Bmp;
                    break;
                case ".PNG":
                    imgFormat = ImageFormat.Png;
                    break;
            }
            return imgFormat;
        }
    }
}
