/*
 * Runs the drawing board's image and export work, mostly on worker threads, and reports results
 * through the public Action fields. Image jobs crop a picture with ImageResizer (optionally
 * sending the crop to BaiduOCR and a usage call), or re-tone a picture pixel by pixel and hand
 * back a frozen frame. Export jobs read numbered pictures ("1.png", "2.png", … or "1_cut.png", …)
 * from a folder and build one PDF page or PPT slide per picture, in number order. Each threaded
 * method stores its thread in the shared field t1. The callbacks run on that worker thread, so
 * handlers must do their own UI-thread marshalling.
 */
using MediaInfoDotNet;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using OpenXml.PPT;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using SolreVia.Common;

namespace SolreVia.Server
{
    /// <summary>
    /// 画板工具
    /// </summary>
    public class DesigenPanelServer
    {
        /// <summary>
        /// SaveBoardContent reports 0 before it starts and 1 from its catch; ModifyPPT reports 0 at
        /// entry and 1 after the presentation is saved.
        /// </summary>
        public Action<int> M_Action_Progress;
        /// <summary>
        /// Receives the cropped file's path (CutItemPicture) or the OCR text
        /// (CutItemPictureAndOCR); both send "" when the crop fails.
        /// </summary>
        public Action<string> M_Action_CutPic;
        /// <summary>
        /// Receives the adjusted, frozen frame from ChangeItemImgBrightness, or null when loading
        /// or adjusting the image throws.
        /// </summary>
        public Action<BitmapFrame> M_Action_EditPic;
        /// <summary>
        /// 延时处理事件
        /// </summary>
        public Action<int> M_Action_DelayDeal;
        /// <summary>
        /// Holds only the most recently started worker; each call overwrites it while earlier
        /// threads keep running. These are foreground threads, so they keep the process alive until
        /// they finish.
        /// </summary>
        Thread t1;

        /// <summary>
        /// 延时处理事件
        /// </summary>
        /// <param name="value">超时时间</param>
        public void DelayDeal(int value)
        {
            // Waits on its own thread so the caller is not blocked, then calls back with the same
            // value it slept for. Exceptions are swallowed, including the one raised when
            // M_Action_DelayDeal is null.
            t1 = new Thread(new ThreadStart(() =>
            {
                try
                {
                    Thread.Sleep(value);
                    M_Action_DelayDeal(value);
                }
                catch
                {

                }
            }));
            t1.Start();
        }
        /// <summary>
        /// 对图片进行剪切
        /// </summary>
        /// <param name="picPath">图片地址</param>
        /// <param name="rect">坐标和宽高</param>
        public void CutPicture(string picPath, Rect rect)
        {
            // Writes "<name>_cut<ext>" beside the source and reports nothing, either on success or
            // on failure.
            t1 = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // ImageResizer's crop takes two corners, not a size, so Right and Bottom are
                    // passed. Example: Rect(10, 20, 100, 50) gives "crop=10,20,110,70".
                    var newSetting = new ImageResizer.ResizeSettings(string.Format("crop={0},{1},{2},{3}", rect.Left, rect.Top, rect.Right, rect.Bottom));
                    string folder = Path.GetDirectoryName(picPath);
                    string fileName = Path.GetFileNameWithoutExtension(picPath) + "_cut";
                    string extension = Path.GetExtension(picPath);
                    string newFilePath = System.IO.Path.Combine(folder, fileName + extension);
                    ImageResizer.ImageBuilder.Current.Build(picPath, newFilePath, newSetting);
                }
                catch
                {

                }
            }));
            t1.Start();
        }
        /// <summary>
        /// 对单个控件图片进行剪切
        /// </summary>
        /// <param name="picPath">图片地址</param>
        /// <param name="rect">坐标和宽高</param>
        /// <param name="itemImgPath">图片地址</param>
        public void CutItemPicture(string picPath, Rect rect, string itemImgPath)
        {
            // Crops like CutPicture but gives the output a new GUID file name, so repeated crops
            // of one picture never overwrite each other. The new path, or "" on any exception,
            // goes to M_Action_CutPic.
            t1 = new Thread(new ThreadStart(() =>
            {
                try
                {
                    var newSetting = new ImageResizer.ResizeSettings(string.Format("crop={0},{1},{2},{3}", rect.Left, rect.Top, rect.Right, rect.Bottom));
                    string folder = Path.GetDirectoryName(picPath);
                    string fileName = Guid.NewGuid().ToString();
                    string extension = Path.GetExtension(picPath);
                    string newFilePath = System.IO.Path.Combine(folder, fileName + extension);
                    ImageResizer.ImageBuilder.Current.Build(picPath, newFilePath, newSetting);
                    M_Action_CutPic(newFilePath);
                }
                catch
                {
                    M_Action_CutPic("");
                }
            }));
            t1.Start();
        }
        /// <summary>
        /// 对单个控件图片进行剪切并识别出文字
        /// </summary>
        /// <param name="picPath">图片地址</param>
        /// <param name="rect">坐标和宽高</param>
        /// <param name="itemImgPath">图片地址</param>
        public void CutItemPictureAndOCR(string picPath, Rect rect, string itemImgPath)
        {
            // isCutPic records whether the OCR result has already been sent. An exception thrown
            // later, in the usage report, must not also send "".
            t1 = new Thread(new ThreadStart(() =>
            {
                bool isCutPic = false;
                try
                {
                    var newSetting = new ImageResizer.ResizeSettings(string.Format("crop={0},{1},{2},{3}", rect.Left, rect.Top, rect.Right, rect.Bottom));
                    string folder = Path.GetDirectoryName(picPath);
                    string fileName = Guid.NewGuid().ToString();
                    string extension = Path.GetExtension(picPath);
                    string newFilePath = System.IO.Path.Combine(folder, fileName + extension);
                    ImageResizer.ImageBuilder.Current.Build(picPath, newFilePath, newSetting);
                    // Gives the crop output a moment to appear before the existence check. If the
                    // file is still absent, no callback is made for this crop at all.
                    Thread.Sleep(100);
                    if (File.Exists(newFilePath))
                    {
                        BaiduOCR ocr = new BaiduOCR();
                        string ocrResult = ocr.GeneralBasicDemo("file", newFilePath);
                        isCutPic = true;
                        M_Action_CutPic(ocrResult);
                    }
                    #region 选字流量统计
                    // Reports one use to the server as a GET to RedirectUrl +
                    // "/comms/microLecturer/updateUserIntegral", with type=1, the first logged-in
                    // user's id, and hasHardware 1 or 0. This runs whether or not OCR ran. Any
                    // failure here, such as an empty user list, lands in the catch below.
                    string APIDomain = Constant.RedirectUrl;
                    string PostCode = "comms/microLecturer/updateUserIntegral";
                    string url = APIDomain + "/" + PostCode + "?type=1&userId=" + Constant.Login_UserList[0].UserId + "&hasHardware=" + (Constant.IsHardware ? "1" : "0");
                    var result = ServiceHelper.GetJson(url);
                    var postresult = ServiceHelper.GetjsonModel<SolreVia.Common.UserLogPostResult>(result);
                    #endregion
                }
                catch
                {
                    if (!isCutPic)
                    {
                        M_Action_CutPic("");
                    }
                }
            }));
            t1.Start();
        }
        /// <summary>
        /// 修改图片四个属性
        /// </summary>
        /// <param name="imgPath">图片地址</param>
        /// <param name="newBrightness">亮度</param>
        /// <param name="newContrast">对比度</param>
        /// <param name="newOpacity">透明度</param>
        public void ChangeItemImgBrightness(string imgPath, int? newBrightness, int? newContrast, int? newOpacity)
        {
            t1 = new Thread(new ThreadStart(() =>
            {
                try
                {
                    // Re-encodes the file as BMP in memory so the WPF BitmapImage decodes from a
                    // byte array rather than from the file.
                    System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(imgPath);
                    MemoryStream ms = new MemoryStream();
                    bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
                    byte[] bytes = ms.GetBuffer();
                    ms.Close();

                    BitmapImage image = new BitmapImage();
                    image.BeginInit();
                    image.StreamSource = new MemoryStream(bytes);
                    image.EndInit();

                    // A null brightness, contrast or opacity leaves that part unchanged.
                    BitmapSource result = AdjustImage(image, newBrightness, newContrast, newOpacity);
                    //图片保存
                    var bframe = BitmapFrame.Create(result);
                    // Freezing makes the frame usable from the UI thread even though it was built
                    // on this worker.
                    bframe.Freeze();
                    M_Action_EditPic(bframe);
                }
                catch
                {
                    M_Action_EditPic(null);
                }
            }));
            t1.Start();
        }
        /// <summary>
        /// 保存画板内容
        /// </summary>
        /// <param name="saveFolder">保存目录</param>
        /// <param name="pictureFolder">图片保存目录</param>
        /// <param name="Count">页数</param>
        /// <param name="fileName">文件名</param>
        public void SaveBoardContent(string saveFolder, string pictureFolder, int Count, string fileName)
        {
            // Runs the PDF export and then asks the PPT control to save the PPT. SavePdfFile logs
            // and swallows its own errors, so a PDF failure does not stop the PPT message.
            t1 = new Thread(new ThreadStart(() =>
            {
                try
                {
                    M_Action_Progress(0);
                    SavePdfFile(saveFolder, pictureFolder, Count, fileName);
                    SendMsgSavePPTFileBySdk(saveFolder, pictureFolder, Count, fileName);
                }
                catch
                {
                    M_Action_Progress(1);
                }
            }));
            t1.Start();
        }

        /// <summary>
        /// Hands the PPT export to a separate control as one '|'-separated message. Example: folder
        /// "out", pictures "pics", 3 pages, name "lesson" give "savePPT|out|pics|3|lesson". A '|'
        /// inside a path or name would therefore add a field.
        /// </summary>
        private void SendMsgSavePPTFileBySdk(string saveFolder, string pictureFolder, int Count, string fileName)
        {
            //发送消息给PPT控件
            SendMsgToPPTControlServer notepadHelper = new SendMsgToPPTControlServer();
            string msg = "savePPT|" + saveFolder + "|" + pictureFolder + "|" + Count.ToString() + "|" + fileName;
            notepadHelper.SendMsgToPPTControl(msg);
        }

        public void SavePPTFile(string saveFolder, string pictureFolder, int Count, string fileName)
        {
            try
            {
                // Creates the COM object for this CLSID and casts it to the PowerPoint interop
                // Application; Presentations.Add(msoFalse) makes the presentation without a
                // window.
                Microsoft.Office.Interop.PowerPoint.Application oPowerPoint = (Microsoft.Office.Interop.PowerPoint.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")));//创建PPT实例，并打开
                Microsoft.Office.Interop.PowerPoint.Presentation oPresentationPart = oPowerPoint.Presentations.Add(MsoTriState.msoFalse);
                // Every slide uses this layout, and its placeholder shapes are then deleted so
                // that only the picture remains.
                CustomLayout currentLayout = oPresentationPart.SlideMaster.CustomLayouts[PpSlideLayout.ppLayoutText];
                var oSlides = oPresentationPart.Slides;
                int m = 0;

                // Reads "j_cut.png" for j = 1..Count. m always equals j, and a blank slide is
                // added when a picture is missing, so slide numbers stay in step with picture
                // numbers.
                for (int j = 1; j < Count + 1; j++)
                {
                    string filePath = Path.Combine(pictureFolder, j + "_cut.png");
                    m = m + 1;
                    if (File.Exists(filePath))
                    {
                        System.Drawing.Bitmap img = new System.Drawing.Bitmap(filePath);//添加为图片设置的宽高
                        Microsoft.Office.Interop.PowerPoint._Slide oSlide = oSlides.AddSlide(m, currentLayout);
                        // Treats the slide as 960 by 540 points; the fallback path below reads the
                        // size from the slide background instead.
                        double pptWidth = 960.0;
                        double pptHeight = 540.0;
                        float picWidth = img.Width;
                        float picHeight = img.Height;
                        foreach (Microsoft.Office.Interop.PowerPoint.Shape oShap in oSlide.Shapes)
                        {
                            oShap.Delete();
                        }
                        // Shrinks the picture to fit while keeping its aspect ratio, and never
                        // enlarges it. Examples: 800x1080 becomes 400x540; 2000x1500 becomes
                        // 960x720 and then 720x540; 1920x1080 becomes 960x540; 400x300 stays as it
                        // is.
                        if (picWidth < pptWidth)
                        {
                            if (picHeight > pptHeight)
                            {
                                picWidth = (float)(picWidth * pptHeight / picHeight);//求相等比例宽度
                                picHeight = (float)pptHeight;
                            }
                        }
                        else
                        {
                            //变为与pptWidth相等，另外最高要保证540
                            picHeight = (float)(picHeight * pptWidth / picWidth);
                            picWidth = (float)pptWidth;
                            if (picHeight > pptHeight)
                            {
                                picWidth = (float)(picWidth * pptHeight / picHeight);//求相等比例宽度
                                picHeight = (float)pptHeight;
                            }
                        }
                        // Centres the picture. For example, 400x540 on 960x540 is placed at x=280,
                        // y=0.
                        float xPoint = (float)((pptWidth - picWidth) / 2);
                        float yPoint = (float)((pptHeight - picHeight) / 2);
                        // LinkToFile false and SaveWithDocument true embed the picture, so the
                        // saved file does not depend on pictureFolder.
                        oSlide.Shapes.AddPicture(filePath, Microsoft.Office.Core.MsoTriState.msoFalse,
                                Microsoft.Office.Core.MsoTriState.msoTrue, xPoint, yPoint, picWidth, picHeight); //ppt里面图片位置
                    }
                    else
                    {
                        Microsoft.Office.Interop.PowerPoint._Slide oSlide = oSlides.AddSlide(m, currentLayout);
                        foreach (Microsoft.Office.Interop.PowerPoint.Shape oShap in oSlide.Shapes)
                        {
                            oShap.Delete();
                        }
                    }

                }

                string pptFilePath = Path.Combine(saveFolder, fileName + ".ppt");
                // Saves as "<fileName>.ppt" in saveFolder, then closes the presentation and quits
                // the application it started.
                oPresentationPart.SaveAs(pptFilePath, Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, MsoTriState.msoTrue);//另存为ppt文件

                oPresentationPart.Close();
                oPowerPoint.Quit();
            }
            catch (Exception e)
            {
                // After logging, the whole build is retried through the PowerPoint.* types with
                // the same CLSID; only the slide-size source differs.
                LogHelper.Info("Ms导出PPT出现错误:" + e.Message);
                try
                {
                    PowerPoint.Application oPowerPoint = (PowerPoint.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")));//创建PPT实例，并打开
                    PowerPoint.Presentation oPresentationPart = oPowerPoint.Presentations.Add(PowerPoint.MsoTriState.msoFalse);
                    PowerPoint.CustomLayout currentLayout = oPresentationPart.SlideMaster.CustomLayouts[PowerPoint.PpSlideLayout.ppLayoutText];
                    var oSlides = oPresentationPart.Slides;
                    int m = 0;

                    for (int j = 1; j < Count + 1; j++)
                    {
                        string filePath = Path.Combine(pictureFolder, j + "_cut.png");
                        m = m + 1;
                        if (File.Exists(filePath))
                        {
                            System.Drawing.Bitmap img = new System.Drawing.Bitmap(filePath);//添加为图片设置的宽高
                            PowerPoint._Slide oSlide = oSlides.AddSlide(m, currentLayout);
                            // Takes the slide size from the background shape, so the fit below
                            // follows the real slide size rather than 960x540.
                            double pptWidth = oSlide.Background.Width;
                            double pptHeight = oSlide.Background.Height;
                            float picWidth = img.Width;
                            float picHeight = img.Height;
                            foreach (PowerPoint.Shape oShap in oSlide.Shapes)
                            {
                                oShap.Delete();
                            }
                            if (picWidth < pptWidth)
                            {
                                if (picHeight > pptHeight)
                                {
                                    picWidth = (float)(picWidth * pptHeight / picHeight);//求相等比例宽度
                                    picHeight = (float)pptHeight;
                                }
                            }
                            else
                            {
                                //变为与pptWidth相等，另外最高要保证540
                                picHeight = (float)(picHeight * pptWidth / picWidth);
                                picWidth = (float)pptWidth;
                                if (picHeight > pptHeight)
                                {
                                    picWidth = (float)(picWidth * pptHeight / picHeight);//求相等比例宽度
                                    picHeight = (float)pptHeight;
                                }
                            }
                            float xPoint = (float)((pptWidth - picWidth) / 2);
                            float yPoint = (float)((pptHeight - picHeight) / 2);
                            oSlide.Shapes.AddPicture(filePath, PowerPoint.MsoTriState.msoFalse,
                                    PowerPoint.MsoTriState.msoTrue, xPoint, yPoint, picWidth, picHeight); //ppt里面图片位置
                        }
                        else
                        {
                            PowerPoint._Slide oSlide = oSlides.AddSlide(m, currentLayout);
                            foreach (PowerPoint.Shape oShap in oSlide.Shapes)
                            {
                                oShap.Delete();
                            }
                        }

                    }

                    string pptFilePath = Path.Combine(saveFolder, fileName + ".ppt");
                    oPresentationPart.SaveAs(pptFilePath, PowerPoint.PpSaveAsFileType.ppSaveAsDefault, PowerPoint.MsoTriState.msoTrue);//另存为ppt文件

                    oPresentationPart.Close();
                    oPowerPoint.Quit();
                }
                catch
                {
                    // The inner catch binds no variable, so the message logged here is the first
                    // attempt's exception.
                    LogHelper.Info("WPS导出PPT出现错误:" + e.Message);
                }

            }
        }

        /// <summary>
        /// Builds a .pptx through Open XML instead of COM. It reads "j.png" (not "_cut"), skips
        /// missing numbers rather than adding blank slides, and writes nothing when no picture
        /// exists. Errors are logged and swallowed.
        /// </summary>
        public void SavePPTFileBySdk(string saveFolder, string pictureFolder, int Count, string fileName)
        {
            try
            {
                var lsPicture = new List<string>();

                for (int j = 1; j < Count + 1; j++)
                {
                    string filePath = Path.Combine(pictureFolder, j + ".png");
                    if (File.Exists(filePath))
                    {
                        lsPicture.Add(filePath);

                    }

                }

                if (lsPicture.Count > 0)
                {
                    string pptFilePath = Path.Combine(saveFolder, fileName + ".pptx");
                    var ppt = new OpenXml.PPT.PPT();
                    // The using block disposes the package after SaveAs has written a copy to
                    // pptFilePath; ppt is disposed after that.
                    using (DocumentFormat.OpenXml.Packaging.PresentationDocument p = ppt.Document)
                    {
                        string currentContentType = "image/png";
                        foreach (string file in lsPicture)
                        {
                            DocumentFormat.OpenXml.Packaging.PresentationPart presentationPart = p.PresentationPart;
                            // Each picture gets a new slide appended, and the image is placed on
                            // it as a PNG part.
                            DocumentFormat.OpenXml.Presentation.Slide slide = new InsertImage().InsertSlide(presentationPart, "");

                            new InsertImage().InsertImageInLastSlide(slide, file, currentContentType);

                            slide.Save();
                            Thread.Sleep(100);
                        }

                        p.SaveAs(pptFilePath);
                    }
                    ppt.Dispose();
                }
            }
            catch (Exception e)
            {
                LogHelper.Info("导出PPT出现错误:" + e.Message);
            }
        }

        /// <summary>
        /// 保存PDF
        /// </summary>
        /// <param name="saveFolder">保存目录</param>
        /// <param name="pictureFolder">图片目录</param>
        /// <param name="Count">页数</param>
        public void SavePdfFile(string saveFolder, string pictureFolder, int Count, string fileName)
        {
            try
            {
                // Builds a PDF with one page per existing "i.png", i = 1..Count; missing numbers
                // are skipped, not left blank.
                PdfDocument document = new PdfDocument();//创建新pdf
                document.PageLayout = PdfPageLayout.SinglePage;//设置页面的显示模式
                for (int i = 1; i <= Count; i++)
                {
                    string filePath = Path.Combine(pictureFolder, i + ".png");//图片保存的路径
                    if (File.Exists(filePath))
                    {
                        document.Pages.Add(new PdfPage());//添加页
                        XGraphics gfx = XGraphics.FromPdfPage(document.Pages[document.Pages.Count - 1]);
                        XImage image = null;

                        System.Drawing.Image sourceImage = System.Drawing.Image.FromFile(filePath);
                        // Tag 274, the EXIF orientation the code names, is read from its first
                        // value byte. Each listed case applies the RotateFlip that undoes it.
                        // Value 1 or a value not listed leaves the pixels unchanged.
                        if (Array.IndexOf(sourceImage.PropertyIdList, 274) > -1)
                        {
                            int rotationValue = sourceImage.GetPropertyItem(274).Value[0];
                            switch (rotationValue)
                            {
                                case 1: // landscape, do nothing
                                    break;

                                case 8: // rotated 90 right
                                        // de-rotate:
                                    sourceImage.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipNone);
                                    break;

                                case 3: // bottoms up
                                    sourceImage.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                                    break;

                                case 6: // rotated 90 left
                                    sourceImage.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipNone);
                                    break;
                                case 2:
                                    sourceImage.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                                    break;
                                case 4:
                                    sourceImage.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                                    break;
                                case 5:
                                    sourceImage.RotateFlip(System.Drawing.RotateFlipType.Rotate90FlipX);
                                    break;
                                case 7:
                                    sourceImage.RotateFlip(System.Drawing.RotateFlipType.Rotate270FlipX);
                                    break;
                            }
                            // Removing the tag after straightening keeps the re-encoded image from
                            // being rotated a second time by anything that honours it.
                            sourceImage.RemovePropertyItem(274);
                        }
                        // Re-encoding to PNG in memory hands the corrected pixels, not the file on
                        // disk, to PdfSharp.
                        MemoryStream imageStream = new MemoryStream();
                        sourceImage.Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
                        imageStream.Position = 0;
                        image = XImage.FromStream(imageStream);
                        foreach (System.Drawing.Imaging.PropertyItem propertyItem in sourceImage.PropertyItems)
                        {
                            switch (propertyItem.Id)
                            {
                                case 274: // Orientation: see http://www.exif.org/Exif2-2.PDF page 18
                                    break;
                                default:
                                    break;
                            }
                        }
                        // The page takes the image's size in points (pixels × 72 / dpi). For
                        // example, 1920x1080 at 96 dpi gives a 1440x810 page, so the image drawn
                        // at 0,0 fills it exactly.
                        document.Pages[document.Pages.Count - 1].Width = new XUnit(image.PointWidth);
                        document.Pages[document.Pages.Count - 1].Height = new XUnit(image.PointHeight);
                        gfx.DrawImage(image, 0, 0);
                        gfx.Dispose();
                        image.Dispose();
                        sourceImage.Dispose();
                    }

                }

                // Written to saveFolder as "<fileName>.pdf". Any error here or above is only
                // logged.
                document.Save(Path.Combine(saveFolder, fileName + ".pdf"));//文档保存的路径
                document.Close();//关闭当前document
                document.Dispose();//释放资源
            }
            catch (Exception e)
            {
                LogHelper.Info("导出pdf出现错误:" + e.Message);
            }
        }

        public bool SavePPtFileNoInStall(string pptFilePath, string pictureFolder, int Count)
        {
            bool flag = false;
            try
            {
                return flag;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static void CloseNoActiveWpp()
        {
            var ppArry = FindDesktopWindowByNameAndClass("", "PP11FrameClass", false);//WPp
            for (int i = 0; i < ppArry.Length; i++)
            {
                IntPtr hwnd = ppArry[i].hWnd;
                if (hwnd != IntPtr.Zero)
                {
                    int id;
                    GetWindowThreadProcessId(hwnd, out id);
                    Process[] p1 = Process.GetProcesses();
                    foreach (Process p in p1)
                    {
                        if (p.ProcessName.Equals("wpp")
                                && p.Id == id)
                        {
                            p.Kill();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 获取焦点窗口关闭office窗口
        /// </summary>
        private static void CloseNoActiveofficeApp()
        {
            var ppArry = FindDesktopWindowByNameAndClass("", "PPTFrameClass", false);//powerpoint
            var ppArry1 = FindDesktopWindowByNameAndClass("", "PP12FrameClass", false);//powerpoint
            for (int i = 0; i < ppArry.Length; i++)
            {
                IntPtr hwnd = ppArry[i].hWnd;
                if (hwnd != IntPtr.Zero)
                {
                    int id;
                    GetWindowThreadProcessId(hwnd, out id);
                    var title = ppArry[i].szWindowName.ToLower();
                    Process[] p1 = Process.GetProcesses();
                    foreach (Process p in p1)
                    {
                        if (p.ProcessName.Equals("powerpnt")
                                && p.Id == id)
                        {
                            p.Kill();
                        }
                    }
                }
            }
            for (int i = 0; i < ppArry1.Length; i++)
            {
                IntPtr hwnd = ppArry1[i].hWnd;
                if (hwnd != IntPtr.Zero)
                {
                    int id;
                    GetWindowThreadProcessId(hwnd, out id);
                    var title = ppArry1[i].szWindowName.ToLower();
                    Process[] p1 = Process.GetProcesses();
                    foreach (Process p in p1)
                    {
                        if (p.ProcessName.Equals("powerpnt")
                                && p.Id == id)
                        {
                            p.Kill();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Callback signature for EnumWindows; returning true continues the enumeration.
        /// </summary>
        private delegate bool WNDENUMPROC(IntPtr hWnd, int lParam);

        #region user32函数声明
        /// <summary>
        /// Win32 window-inspection imports used by FindDesktopWindowByNameAndClass.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetClassNameW(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)]StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern int GetWindowTextW(IntPtr hWnd, [MarshalAs(UnmanagedType.LPWStr)] StringBuilder lpString, int nMaxCount);

        [DllImport("user32.dll")]
        private static extern bool EnumWindows(WNDENUMPROC lpEnumFunc, int lParam);

        [DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowThreadProcessId(IntPtr hwnd, out int ID);
        #endregion

        /// <summary>
        /// 查找可见窗口
        /// </summary>
        /// <param name="titleKeyWord">按照【标题】内含指定字符串过滤</param>
        /// <param name="winClassName">按照【窗口类名】过滤</param>
        /// <returns></returns>
        private static WindowInfo[] FindDesktopWindowByNameAndClass(string titleKeyWord, string winClassName, bool isVisible)
        {
            // Collects top-level windows matching all three filters. An empty title or class
            // string disables that filter. Visibility must equal isVisible exactly, so false
            // returns only hidden windows. The title is matched as a substring and the class name
            // exactly.
            List<WindowInfo> wndList = new List<WindowInfo>();

            //枚举桌面窗口
            EnumWindows(delegate (IntPtr hWnd, int lParam)
            {
                WindowInfo wnd = new WindowInfo();
                // One 256-character buffer is reused. Title and class are each copied out with
                // ToString before the next call overwrites it, and longer titles are cut.
                StringBuilder sb = new StringBuilder(256);
                wnd.hWnd = hWnd;

                //获取窗口标题
                GetWindowTextW(hWnd, sb, sb.Capacity);
                wnd.szWindowName = sb.ToString();

                //获取窗口类名
                GetClassNameW(hWnd, sb, sb.Capacity);
                wnd.szClassName = sb.ToString();

                wnd.isVisible = IsWindowVisible(wnd.hWnd);

                bool checkTitle = (titleKeyWord == "" || wnd.szWindowName.Contains(titleKeyWord));
                bool checkClassName = (winClassName == "" || wnd.szClassName == winClassName);
                bool checkIsVisible = (IsWindowVisible(wnd.hWnd) == isVisible);

                if (checkTitle && checkClassName && checkIsVisible)
                {
                    wndList.Add(wnd);
                }

                // Always true, so every window is examined.
                return true;

            }, 0);

            return wndList.ToArray();
        }

        /// <summary>
        /// Overwrites pptFilePath with the "pptmodel.ppt" template from the application folder,
        /// opens it read-write without a window, saves and closes it. Progress 1 is sent only after
        /// a successful save. A failure in the copy is swallowed silently, and a later failure only
        /// quits the application.
        /// </summary>
        public void ModifyPPT(string pptFilePath, string pictureFolder, int Count)
        {
            M_Action_Progress(0);
            string templatePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pptmodel.ppt");
            try
            {

                File.Copy(templatePath, pptFilePath, true);
                Microsoft.Office.Interop.PowerPoint.Application oAppPt = null;
                Microsoft.Office.Interop.PowerPoint.Presentation oPresentationPart = null;
                try
                {
                    //打开PPT
                    PowerPoint.Application wPPApp = (PowerPoint.Application)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("91493441-5A91-11CF-8700-00AA0060263B")));
                    oAppPt = (Microsoft.Office.Interop.PowerPoint.Application)wPPApp;
                    PowerPoint.Presentation wPPPre = wPPApp.Presentations.Open(pptFilePath, PowerPoint.MsoTriState.msoFalse, PowerPoint.MsoTriState.msoFalse, PowerPoint.MsoTriState.msoFalse);
                    oPresentationPart = (Microsoft.Office.Interop.PowerPoint.Presentation)wPPPre;
                    PowerPoint.Slides wPSlides = wPPPre.Slides;//获取所有ppt页面
                    PowerPoint.Slide sle = wPSlides[1];//处理某一页
                    CustomLayout currentLayout = oPresentationPart.SlideMaster.CustomLayouts[PpSlideLayout.ppLayoutText];//获取页面布局
                    for (int i = 1; i < Count; i++)
                    {
                        sle.Copy();
                    }

                    oPresentationPart.Save();
                    M_Action_Progress(1);
                    oPresentationPart.Close();
                    oAppPt.Quit();
                }
                catch
                {
                    //关闭PPT
                    if (oAppPt != null)
                    {
                        oAppPt.Quit();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 修改图片属性
        /// </summary>
        /// <param name="image"></param>
        /// <param name="newBrightness"></param>
        /// <param name="newContrast"></param>
        /// <param name="newOpacity"></param>
        /// <returns></returns>
        private BitmapSource AdjustImage(BitmapSource image, int? newBrightness, int? newContrast, int? newOpacity)
        {
            // 亮度
            #region 亮度
            image = new FormatConvertedBitmap(image, System.Windows.Media.PixelFormats.Bgra32, null, 0);
            // After the conversion to Bgra32 every pixel is 4 bytes, so one int holds one pixel.
            int pixeLength = image.PixelWidth * image.PixelHeight;
            int[] pixeData = new int[pixeLength];
            // With 32 bits per pixel this is width × 4. For example, a width of 300 gives
            // (300×32+7)/8 = 1200 bytes per row.
            int stride = (image.PixelWidth * image.Format.BitsPerPixel + 7) / 8;
            image.CopyPixels(pixeData, stride, 0);

            for (int i = 0; i < pixeLength; i++)
            {
                // Bgra32 stores bytes B, G, R, A; read as a little-endian int, alpha is the top
                // byte and blue the bottom one.
                int pixeValueA = (pixeData[i] >> 24) & 0xFF;
                int pixeValueR = (pixeData[i] >> 16) & 0xFF;
                int pixeValueG = (pixeData[i] >> 8) & 0xFF;
                int pixeValueB = (pixeData[i]) & 0xFF;

                // change the brightness
                if (newBrightness.HasValue)
                {
                    // Brightness is applied first, so contrast works on the already brightened
                    // values.
                    pixeValueR = ChangeColorBrightness(pixeValueR, newBrightness.Value);
                    pixeValueG = ChangeColorBrightness(pixeValueG, newBrightness.Value);
                    pixeValueB = ChangeColorBrightness(pixeValueB, newBrightness.Value);
                }

                if (newContrast.HasValue)
                {
                    pixeValueR = this.ChangeColorContrast(pixeValueR, newContrast.Value);
                    pixeValueG = this.ChangeColorContrast(pixeValueG, newContrast.Value);
                    pixeValueB = this.ChangeColorContrast(pixeValueB, newContrast.Value);

                }

                if (newOpacity.HasValue)
                {
                    // Opacity changes only alpha; colour channels are not premultiplied.
                    pixeValueA = this.ChangeColorOpacity(pixeValueA, newOpacity.Value);
                }

                // 合成像素值
                int pixeValue = (pixeValueA << 24) + (pixeValueR << 16) + (pixeValueG << 8) + (pixeValueB);
                // For alpha ≥ 128 the shift sets the sign bit. The int turns negative but still
                // holds the right four bytes.
                pixeData[i] = pixeValue;
            }

            // Keeps the source size, DPI and stride, and uses the same Bgra32 format the pixels
            // were read in.
            BitmapSource result = BitmapSource.Create(image.PixelWidth, image.PixelHeight, image.DpiX, image.DpiY, System.Windows.Media.PixelFormats.Bgra32, image.Palette, pixeData, stride);
            return result;
            #endregion
        }
        /// <summary>
        /// Brightness is a percentage of 255. For example, +100 adds 255 and −50 adds −127 (−127.5
        /// truncated); the result is clamped to 0..255.
        /// </summary>
        private int ChangeColorBrightness(int color, int brightness)
        {
            color += (int)(brightness * 2.55);
            return this.AdjustColorValue(color);
        }
        /// <summary>
        /// Opacity is on a 0..255 scale and lowers alpha by 255 − opacity. For example, opacity 100
        /// turns alpha 255 into 100 and alpha 50 into −105, clamped to 0; opacity 255 changes
        /// nothing.
        /// </summary>
        private int ChangeColorOpacity(int color, int opacity)
        {
            color -= 255 - opacity;
            return this.AdjustColorValue(color);
        }
        /// <summary>
        /// Stretches the value around mid-grey by ((100 + c) / 100)². With c = 0 the value is
        /// unchanged. With c = 50 the factor is 2.25, so 200 becomes (0.784 − 0.5) × 2.25 + 0.5 =
        /// 1.14, × 255 = 290, clamped to 255.
        /// </summary>
        private int ChangeColorContrast(int color, int newContrast)
        {
            double contrast = (100.0 + newContrast) / 100.0;
            contrast *= contrast;
            int newColor = (int)((((color / 255.0) - 0.5) * contrast + 0.5) * 255.0);
            return this.AdjustColorValue(newColor);
        }
        /// <summary>
        /// Clamps a channel into 0..255.
        /// </summary>
        private int AdjustColorValue(int color)
        {
            if (color > 255)
                color = 255;
            else if (color < 0)
                color = 0;
            return color;
        }
        public void SaveMeida(string saveFolder, string pictureFolder, int Count, string fileName)
        {
            t1 = new Thread(new ThreadStart(() =>
            {
            }));
            t1.Start();
        }
        private bool CopyFile(string fromPath, string toPath, int eachReadLength)
        {
            FileStream fromStream = new FileStream(fromPath, FileMode.Open, FileAccess.Read);
            FileStream toStream = new FileStream(toPath, FileMode.Append, FileAccess.Write);
            int R = 0;
            if (eachReadLength < fromStream.Length)   // 判断要读取的长度是否大于文件长度
            {
                byte[] buffer = new byte[eachReadLength];  //根据实际情况，定义ReadLength
                long offset = 0;

                while (offset <= fromStream.Length - eachReadLength)   //当读取的长度小于剩余的长度时
                {
                    R = fromStream.Read(buffer, 0, eachReadLength);              //读取文件并接收读取的长度
                    fromStream.Flush();                                          //调用Flush方法清空流
                    toStream.Write(buffer, 0, eachReadLength);                   //调用Write方法写入流
                    toStream.Flush();                                            //调用Flush方法清空流
                    toStream.Position = fromStream.Position;
                    offset += R;
                }
                int Surplus = (int)(fromStream.Length - offset);                //获取剩余的文件长度
                R = fromStream.Read(buffer, 0, Surplus);                       //读取剩余的文件长度
                fromStream.Flush();                                            //调用Flush方法清空流
                toStream.Write(buffer, 0, Surplus);                            //调用Write方法，将文件最后剩余的实际长度写入文件
                toStream.Flush();                                              //调用Flush方法清空流
            }
            else
            {
                byte[] buffer = new byte[fromStream.Length];
                fromStream.Read(buffer, 0, buffer.Length);                       //将文件内容存储到数组中
                fromStream.Flush();                                              //调用Flush方法清空流
                toStream.Write(buffer, 0, buffer.Length);                        //调用Write方法将文件写入
                toStream.Flush();                                                //调用Flush方法清空流
            }
            fromStream.Close();                                                  //关闭Read方法打开的文件资源
            toStream.Close();                                                    //关闭Write方法打开的文件资源
            return true;
        }
    }
}
