/*
 * The board panel itself: pages of ink and items kept per page in the ink folder (n.isf for the
 * strokes, n.items.json for the items as XAML), the pen / eraser / cursor modes, inserting
 * pictures, text and pushed resources, the items' context toolbars (rotate, crop, crop and OCR,
 * brightness/contrast, play, delete), the second-screen mirror, audio dictation, and saving the
 * board as PDF and PPTX through DesigenPanelServer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using Newtonsoft.Json;
using SolreVia.Common;
using SolreVia.CustomControls;
using SolreVia.Enum;
using SolreVia.Recorder;
using SolreVia.Server;
using WinForm = System.Windows.Forms;

namespace SolreVia.UserControls
{
    public partial class DesigenPanelControl
    {
        public float stylusPressure;
        public bool isStylusDown;
        public bool isStylusUp;
        /// <summary>
        /// Pages are numbered 1..totalPage; this grows by one per added page, and SaveFile and
        /// IsInkCanvasHasContent walk that whole range.
        /// </summary>
        public int totalPage = 1;
        /// <summary>
        /// When null, SetPenStatus falls back to the standard pen cursor.
        /// </summary>
        public Cursor penCursor;

        public Action<bool> M_Action_StylusButtonDown;
        public Action<bool> M_Action_StylusButtonUp;
        public Action<bool> M_Action_ClosePanel;
        /// <summary>
        /// 面板打开（true）或关闭（false）
        /// </summary>
        public Action<bool> M_Action_Progress;
        public Action<bool> M_Action_SetWindowsLayer;
        /// <summary>
        /// Receives HidenToolbar when a crop drag starts and ShowToolbar when it ends; it is
        /// invoked without a null check, so it must be assigned before any crop.
        /// </summary>
        public Action<ActionMessage> M_Action_CropImage;
        public Action<bool> M_Action_Eraser;
        /// <summary>
        /// 需要登录：登录后继续执行该按钮的功能
        /// </summary>
        public Action<bool, string> M_Action_OpenUserLogin;

        /// <summary>
        /// Folder for the per-page files, edited pictures and the export folder; it is empty until
        /// SetPath, and SaveCurrentPage writes nothing while it is empty.
        /// </summary>
        private string inkPath = string.Empty;
        /// <summary>
        /// The 1-based current page, assigned only in LoadPageIndex, which keeps it within
        /// 1..totalPage.
        /// </summary>
        private int pageIndex = 1;
        /// <summary>
        /// The canvas point where the crop drag began; it stays null between StartCrop and the
        /// first mouse-down, so the move and up handlers stay idle until then.
        /// </summary>
        private Point? cropStart;
        /// <summary>
        /// Set by StartCrop and read on mouse-up to choose between replacing the picture with the
        /// crop and sending the crop for text recognition.
        /// </summary>
        private bool isCropForOCR;
        /// <summary>
        /// One recorder is reused by every dictation; BeginMonitor, StopMonitor and
        /// BtnAudioOCROk_Click all act on this instance.
        /// </summary>
        private readonly SpeechRecorder speechRecorder = new SpeechRecorder();

        public DesigenPanelControl()
        {
            InitializeComponent();
            InkCanvaseItemAction();
        }

        #region 页面
        public void SetPath(string path)
        {
            // Must run before pages are saved or loaded; CreateDirectory does nothing when the
            // folder already exists.
            inkPath = path;
            Directory.CreateDirectory(inkPath);
        }

        public void SetGridPosition(double left, double top)
        {
            Canvas.SetLeft(grd, left);
            Canvas.SetTop(grd, top);
        }

        public void LoadPageIndex(int index)
        {
            // Clamping makes Prev on page 1 or Next on the last page reload the same page. For
            // example, with totalPage 3, an index of 4 gives 3 and 0 gives 1. The result is also
            // published through Constant and shown as "3/3".
            pageIndex = Math.Max(1, Math.Min(index, totalPage));
            Constant.DesigenPanelPageNum = pageIndex;
            Constant.DesigenPanelTotlePage = totalPage;
            PageTextBlock.Text = string.Format("{0}/{1}", pageIndex, totalPage);
        }

        private string PageFile(int page, string extension)
        {
            // The file name is the page number plus the extension, so page 2 gives 2.isf and
            // 2.items.json inside inkPath.
            return System.IO.Path.Combine(inkPath, page + extension);
        }

        /// <summary>
        /// 显示当前页保存的笔迹和元素；isNewPage 为 true 时为空白页
        /// </summary>
        public void LoadPageData(bool isNewPage)
        {
            // Clearing first means a new page, or one with no saved files, shows blank instead of
            // the previous page's content.
            ink.Strokes.Clear();
            ink.Children.Clear();
            if (!isNewPage && File.Exists(PageFile(pageIndex, ".isf")))
            {
                using (FileStream file = File.OpenRead(PageFile(pageIndex, ".isf")))
                {
                    // Replacing the whole Strokes collection loads the saved ISF data in one step.
                    ink.Strokes = new StrokeCollection(file);
                }
            }
            if (!isNewPage && File.Exists(PageFile(pageIndex, ".items.json")))
            {
                // The items file is a JSON array of XAML strings, one per child, as written by
                // SaveCurrentPage; each one is parsed back into a live element.
                foreach (string item in JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(PageFile(pageIndex, ".items.json"))))
                {
                    ink.Children.Add((UIElement)XamlReader.Parse(item));
                }
                // Each restored BoardItem gets the canvas's M_ItemSelect handler, so selecting it
                // works like selecting an item created live.
                foreach (BoardItem item in ink.Children.OfType<BoardItem>())
                {
                    item.M_ItemSelect = ink.M_ItemSelect;
                }
            }
            // Keeps the second-screen mirror in step after the page content changes.
            SetTwoInkSameXmlData();
        }

        /// <summary>
        /// 保存当前页的笔迹和元素
        /// </summary>
        public void SaveCurrentPage()
        {
            if (string.IsNullOrEmpty(inkPath))
            {
                return;
            }
            // Both files are rewritten on every save, so a page that was emptied is stored as an
            // empty stroke file and an empty items array.
            using (FileStream file = File.Create(PageFile(pageIndex, ".isf")))
            {
                ink.Strokes.Save(file);
            }
            // Each child is stored through XamlWriter.Save, so only what XAML serialization
            // carries survives a page switch or reload.
            File.WriteAllText(PageFile(pageIndex, ".items.json"),
                JsonConvert.SerializeObject(ink.Children.OfType<UIElement>().Select(XamlWriter.Save).ToList()));
        }

        private void GoToPage(int index, bool isNewPage)
        {
            // Saving before the index changes writes the outgoing page to its own files; loading
            // afterwards uses the clamped new index.
            SaveCurrentPage();
            LoadPageIndex(index);
            LoadPageData(isNewPage);
        }

        private void BtnPrevPage_Click(object sender, RoutedEventArgs e)
        {
            GoToPage(pageIndex - 1, false);
        }

        private void BtnNextPage_Click(object sender, RoutedEventArgs e)
        {
            GoToPage(pageIndex + 1, false);
        }

        private void BtnAddPage_Click(object sender, RoutedEventArgs e)
        {
            // The current page is saved while pageIndex still points at it; then the count grows
            // and the new last page opens blank. For example, on page 2 of 3, page 2 is saved and
            // page 4 opens empty.
            SaveCurrentPage();
            totalPage++;
            GoToPage(totalPage, true);
        }

        /// <summary>
        /// 板书是否有内容（任一页有笔迹或元素）
        /// </summary>
        public bool IsInkCanvasHasContent()
        {
            // The current page counts if its canvas has any stroke or child; any other page counts
            // if its .isf file exists and is non-empty. The result is also stored in
            // Constant.IsBoardHasContent.
            bool hasContent = ink.Strokes.Count > 0 || ink.Children.Count > 0
                || Enumerable.Range(1, totalPage).Any(i => i != pageIndex && File.Exists(PageFile(i, ".isf")) && new FileInfo(PageFile(i, ".isf")).Length > 0);
            Constant.IsBoardHasContent = hasContent;
            return hasContent;
        }
        #endregion

        #region 模式
        public void SetPenStatus(double pencilLine, Color pencilColor)
        {
            // The ellipse tip uses the line width for both axes, so 3 gives a round 3x3 tip;
            // FitToCurve smooths the strokes.
            ink.EditingMode = InkCanvasEditingMode.Ink;
            ink.UseCustomCursor = true;
            ink.Cursor = penCursor ?? Cursors.Pen;
            ink.DefaultDrawingAttributes = new DrawingAttributes
            {
                Width = pencilLine,
                Height = pencilLine,
                Color = pencilColor,
                StylusTip = StylusTip.Ellipse,
                FitToCurve = true
            };
        }

        public void SetEraser()
        {
            ink.EditingMode = InkCanvasEditingMode.EraseByPoint;
            // Point erasing with a 50x50 ellipse removes only the parts of strokes it passes over
            // and splits them, rather than deleting whole strokes.
            ink.EraserShape = new EllipseStylusShape(50, 50, 0);
            // The custom cursor is enabled only when Constant.eraserCur is set.
            ink.UseCustomCursor = Constant.eraserCur != null;
            ink.Cursor = Constant.eraserCur;
        }

        public void SetCursor()
        {
            // Select mode lets strokes and items be picked and moved; the crop mouse-up also
            // returns here.
            ink.EditingMode = InkCanvasEditingMode.Select;
            ink.UseCustomCursor = false;
            ink.Cursor = Cursors.Arrow;
        }

        public void ClearInk()
        {
            // Clears only the live canvas; the files already saved for this page change only at
            // the next save.
            ink.Strokes.Clear();
            ink.Children.Clear();
            SetTwoInkSameXmlData();
        }
        #endregion

        #region 插入内容
        public void CreateImge(string filePath, int imgWidth, int imgHeight, double positionX, double positionY)
        {
            ink.CreateImge(filePath, imgWidth, imgHeight, positionX, positionY);
        }

        public void CreateText(string text, double positionX, double positionY)
        {
            ink.CreateText(text, positionX, positionY);
        }

        /// <summary>
        /// 按板书允许的最大尺寸缩放后插入图片
        /// </summary>
        private void InsertPicture(string path, double positionX, double positionY)
        {
            int width, height;
            // Only the pixel size is read here; the using block releases the file before the
            // canvas item is created from the same path.
            using (System.Drawing.Image image = System.Drawing.Image.FromFile(path))
            {
                width = image.Width;
                height = image.Height;
            }
            // The scale is capped at 1, so small pictures keep their size and large ones shrink to
            // fit both limits with their aspect ratio kept. For example, 4000x2000 with limits of
            // 800x600 gives min(0.2, 0.3) = 0.2, so the picture is inserted at 800x400.
            double scale = Math.Min(1, Math.Min((double)Constant.imgMaxWidth / width, (double)Constant.imgMaxHeight / height));
            CreateImge(path, (int)(width * scale), (int)(height * scale), positionX, positionY);
        }

        private void BtnInsertPicture_Click(object sender, RoutedEventArgs e)
        {
            WinForm.OpenFileDialog dialog = new WinForm.OpenFileDialog { Filter = "图片|*.bmp;*.jpg;*.jpeg;*.gif;*.png;*.tiff" };
            if (dialog.ShowDialog() == WinForm.DialogResult.OK)
            {
                InsertPicture(dialog.FileName, 100, 100);
            }
        }

        private void BtnInsertText_Click(object sender, RoutedEventArgs e)
        {
            CreateText(string.Empty, 100, 100);
        }

        /// <summary>
        /// 登录后：显示手机推送资源的列表
        /// </summary>
        public void DealLogin(WebCatUser model)
        {
            // The pushed-resource list is visible only while a user object is present; null hides
            // it.
            SourceList.Visibility = model == null ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// 手机推送的资源列表（可拖到板书上）
        /// </summary>
        public void DealUserSourceResul(UserSourceResultJson userSource)
        {
            // Cleared first, so a null or partial result leaves an empty list rather than stale
            // entries.
            SourceList.Items.Clear();
            if (userSource == null || userSource.result == null || userSource.result.result == null)
            {
                return;
            }
            foreach (SourcesJson source in userSource.result.result)
            {
                // A resourceType of "2" is labelled as video and any other value as picture,
                // followed by the resource id.
                SourceList.Items.Add(new SourceItem { itemJson = source, Content = (source.resourceType == "2" ? "视频 " : "图片 ") + source.id });
            }
        }

        /// <summary>
        /// 把手机推送并已下载的资源放到板书中间：1 图片，2 视频
        /// </summary>
        public void DealUserSources(string filePath, int sourceType)
        {
            // Places the resource a third of the way across and down the full screen; for example,
            // 1920x1080 gives 640,360.
            double x = Constant.realFullScreenWidth / 3;
            double y = Constant.realFullScreenHeight / 3;
            // Type 1 goes through InsertPicture to be size-limited; any other type becomes a
            // 720x480 media item.
            if (sourceType == 1)
            {
                InsertPicture(filePath, x, y);
            }
            else
            {
                ink.CreateMedia(filePath, 720, 480, x, y);
            }
        }
        #endregion

        #region 元素工具条
        private DesignerItem SelectedPicture
        {
            // Returns the first selected designer item, or null; each picture tool checks for null
            // before acting.
            get { return ink.SelectedItems.FirstOrDefault(); }
        }

        private void BtnDeleteItem_Click(object sender, RoutedEventArgs e)
        {
            // ToList copies the selection first, because removing from Children while enumerating
            // it would break the enumeration.
            foreach (BoardItem item in ink.Children.OfType<BoardItem>().Where(i => i.IsSelected).ToList())
            {
                ink.Children.Remove(item);
            }
            ink.DeselectAll();
            SetTwoInkSameXmlData();
        }

        private void ChangeFont(double change)
        {
            foreach (TextItem item in ink.SelectedTextItems)
            {
                // Sizes change in steps of 4 with a floor of 8; for example, 10 minus 4 gives 8,
                // and 8 minus 4 stays 8.
                item.FontSize = Math.Max(8, item.FontSize + change);
            }
        }

        private void BtnFontBigger_Click(object sender, RoutedEventArgs e)
        {
            ChangeFont(4);
        }

        private void BtnFontSmaller_Click(object sender, RoutedEventArgs e)
        {
            ChangeFont(-4);
        }

        private void BtnFontColor_Click(object sender, RoutedEventArgs e)
        {
            foreach (TextItem item in ink.SelectedTextItems)
            {
                // Uses the current pen colour from Constant, so the text matches the last chosen
                // ink colour.
                item.ItemForeground = new SolidColorBrush(Constant.pencilColor);
            }
        }

        private void BtnRotate_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedPicture != null)
            {
                SelectedPicture.Rotate();
            }
        }

        private void BtnPlay_Click(object sender, RoutedEventArgs e)
        {
            VideoItem video = ink.SelectedVideoItems.FirstOrDefault();
            if (video != null)
            {
                // Passes the opposite of IsPlaying, so one button both starts and stops the first
                // selected video.
                video.Play(!video.IsPlaying);
            }
        }

        private void BtnLight_Click(object sender, RoutedEventArgs e)
        {
            if (SelectedPicture != null)
            {
                // The sliders start from the values stored on the picture, so reopening the dialog
                // shows the last applied settings.
                BrightnessSlider.Value = SelectedPicture.ImgBrightNessValue;
                ContrastSlider.Value = SelectedPicture.ImgContrastValue;
                btnLightSet.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 按亮度、对比度重新生成图片（总是从原图生成）
        /// </summary>
        private void BtnLightOk_Click(object sender, RoutedEventArgs e)
        {
            DesignerItem item = SelectedPicture;
            // The dialog closes even when no picture is selected any more.
            btnLightSet.Visibility = Visibility.Hidden;
            if (item == null)
            {
                return;
            }
            item.ImgBrightNessValue = (int)BrightnessSlider.Value;
            item.ImgContrastValue = (int)ContrastSlider.Value;
            DesigenPanelServer server = new DesigenPanelServer();
            // The handler runs through Dispatcher.Invoke, so it can update the picture whatever
            // thread the server calls from; a null frame leaves the picture unchanged.
            server.M_Action_EditPic = frame => Dispatcher.Invoke(new Action(() =>
            {
                if (frame == null)
                {
                    return;
                }
                // Each result gets a new GUID file name in the ink folder, so an earlier edit file
                // is never overwritten; this code writes only the new file.
                string editPath = System.IO.Path.Combine(inkPath, Guid.NewGuid() + ".png");
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(frame);
                using (FileStream file = File.Create(editPath))
                {
                    encoder.Save(file);
                }
                item.ImgEditPath = editPath;
                ((Image)item.Content).Source = new BitmapImage(new Uri(editPath));
                SetTwoInkSameXmlData();
            }));
            // Starts from ImgSourcePath rather than the last edit, so the slider values are
            // absolute and repeated adjustments do not stack.
            server.ChangeItemImgBrightness(item.ImgSourcePath, item.ImgBrightNessValue, item.ImgContrastValue, null);
        }

        private void BtnCrop_Click(object sender, RoutedEventArgs e)
        {
            StartCrop(false);
        }

        private void BtnCropOCR_Click(object sender, RoutedEventArgs e)
        {
            // Crop-and-recognise needs a logged-in user; otherwise the login request carries
            // "PicOCRButton" so the action can resume after login.
            if (Constant.Login_UserList.Count == 0)
            {
                M_Action_OpenUserLogin(true, "PicOCRButton");
                return;
            }
            StartCrop(true);
        }

        /// <summary>
        /// 在选中的图片上拖出要保留（或识字）的区域
        /// </summary>
        private void StartCrop(bool forOCR)
        {
            if (SelectedPicture == null)
            {
                return;
            }
            isCropForOCR = forOCR;
            cropStart = null;
            // Ink input is turned off and the ink panel hidden, so the drag draws only the crop
            // rectangle; the picture stored in CropRectangle.Tag marks crop mode for the mouse
            // handlers.
            ink.EditingMode = InkCanvasEditingMode.None;
            BrdInkPanel.Visibility = Visibility.Hidden;
            M_Action_CropImage(ActionMessage.HidenToolbar);
            Cursor = Cursors.Cross;
            CropRectangle.Tag = SelectedPicture;
        }

        private void boardCanvas_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Preview handlers run before the InkCanvas sees the mouse; marking the event handled
            // keeps the drag from selecting or moving items while cropping.
            if (CropRectangle.Tag != null)
            {
                cropStart = e.GetPosition(boardCanvas);
                e.Handled = true;
            }
        }

        private void boardCanvas_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (CropRectangle.Tag != null && cropStart.HasValue)
            {
                // Building a Rect from two points normalises the direction, so dragging up or left
                // still gives a positive width and height.
                Rect area = new Rect(cropStart.Value, e.GetPosition(boardCanvas));
                Canvas.SetLeft(CropRectangle, area.Left);
                Canvas.SetTop(CropRectangle, area.Top);
                CropRectangle.Width = area.Width;
                CropRectangle.Height = area.Height;
                CropRectangle.Visibility = Visibility.Visible;
                e.Handled = true;
            }
        }

        private void boardCanvas_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A mouse-up with no picture in Tag or no recorded start is ignored, so ordinary
            // clicks pass through.
            DesignerItem item = CropRectangle.Tag as DesignerItem;
            if (item == null || !cropStart.HasValue)
            {
                return;
            }
            e.Handled = true;
            Rect area = new Rect(cropStart.Value, e.GetPosition(boardCanvas));
            // Crop mode ends before the area is checked, so even a too-small drag restores the
            // cursor, select mode and toolbar.
            CropRectangle.Tag = null;
            CropRectangle.Visibility = Visibility.Hidden;
            Cursor = null;
            SetCursor();
            M_Action_CropImage(ActionMessage.ShowToolbar);

            // 板书上的区域换算成原图上的像素
            Point topLeft = boardCanvas.TranslatePoint(area.TopLeft, item);
            Point bottomRight = boardCanvas.TranslatePoint(area.BottomRight, item);
            BitmapSource source = (BitmapSource)((Image)item.Content).Source;
            // Converts item units to image pixels on each axis. For example, a 2000-pixel-wide
            // image shown 500 wide gives a scaleX of 4, so a point 50 units in maps to pixel 200.
            double scaleX = source.PixelWidth / item.ActualWidth, scaleY = source.PixelHeight / item.ActualHeight;
            Rect pixels = new Rect(new Point(topLeft.X * scaleX, topLeft.Y * scaleY), new Point(bottomRight.X * scaleX, bottomRight.Y * scaleY));
            // Clipping to the image keeps only the part of a drag that overlaps the picture.
            pixels.Intersect(new Rect(0, 0, source.PixelWidth, source.PixelHeight));
            // A drag that misses the picture or covers less than 2 pixels in either direction does
            // nothing.
            if (pixels.IsEmpty || pixels.Width < 2 || pixels.Height < 2)
            {
                return;
            }
            DesigenPanelServer server = new DesigenPanelServer();
            if (isCropForOCR)
            {
                // Recognised text is placed 10 units to the right of the picture, level with its
                // top.
                double textX = InkCanvas.GetLeft(item) + item.ActualWidth + 10, textY = InkCanvas.GetTop(item);
                server.M_Action_CutPic = text => Dispatcher.Invoke(new Action(() =>
                {
                    if (!string.IsNullOrEmpty(text))
                    {
                        CreateText(text, textX, textY);
                    }
                }));
                // The crop is cut from the current edited image, and ImgSourcePath is passed along
                // as well.
                server.CutItemPictureAndOCR(item.ImgEditPath, pixels, item.ImgSourcePath);
            }
            else
            {
                server.M_Action_CutPic = newPath => Dispatcher.Invoke(new Action(() =>
                {
                    if (string.IsNullOrEmpty(newPath))
                    {
                        return;
                    }
                    // The cropped file becomes both the source and the edited image, so later
                    // brightness changes start from the crop.
                    item.ImgEditPath = item.ImgSourcePath = newPath;
                    item.CropRect = pixels;
                    ((Image)item.Content).Source = new BitmapImage(new Uri(newPath));
                    // Keeps the displayed width and sets the height from the crop's aspect ratio;
                    // for example, width 400 with a 300x150 crop gives a height of 200.
                    item.Height = item.Width * pixels.Height / pixels.Width;
                    SetTwoInkSameXmlData();
                }));
                server.CutItemPicture(item.ImgEditPath, pixels, item.ImgSourcePath);
            }
        }
        #endregion

        #region 拍照、识字
        private void cameraChaptureButton_Click(object sender, RoutedEventArgs e)
        {
            MciroLecturerControlServer controlServer = new MciroLecturerControlServer();
            // When the button is selected, the camera window is hidden; otherwise the external
            // process is reused if it is running, or launched from the program folder.
            if (cameraChaptureButton.IsSelect)
            {
                controlServer.HideCameraForm();
            }
            else if (ApplicationHelper.FindProc("MicroLecturer"))
            {
                controlServer.ShowCameraChaptureForm();
            }
            else
            {
                controlServer.SetupMicroLecturerAndShowCameraCapture(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MicroLecturer.exe"));
            }
        }

        private void PicOCRButton_Click(object sender, RoutedEventArgs e)
        {
            ClickPicOCRButton();
        }

        /// <summary>
        /// 拍照识字：打开录课程序的摄像头，放大拍下的照片后识别文字（需登录）
        /// </summary>
        public void ClickPicOCRButton()
        {
            if (Constant.Login_UserList.Count == 0)
            {
                M_Action_OpenUserLogin(true, "PicOCRButton");
                return;
            }
            MciroLecturerControlServer controlServer = new MciroLecturerControlServer();
            // Reuses the running external process if FindProc finds it; otherwise launches the
            // executable beside this program.
            if (ApplicationHelper.FindProc("MicroLecturer"))
            {
                controlServer.ShowCameraForm();
            }
            else
            {
                controlServer.SetupMicroLecturerAndShowCamera(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MicroLecturer.exe"));
            }
        }

        private void AudioOCRButton_Click(object sender, RoutedEventArgs e)
        {
            ClickAudioOCRButton();
        }

        /// <summary>
        /// 语音识字：开始听写（需登录）
        /// </summary>
        public void ClickAudioOCRButton()
        {
            if (Constant.Login_UserList.Count == 0)
            {
                M_Action_OpenUserLogin(true, "AudioOCRButton");
                return;
            }
            // The dialog shows while recording; confirming or cancelling both hide it and stop the
            // recorder.
            DialogAudioOCR.Visibility = Visibility.Visible;
            BeginMonitor();
        }

        public void BeginMonitor()
        {
            // Each dictation records to the same fixed file name in the temp folder.
            speechRecorder.SetFileName(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "SolreViaDictation.wav"));
            speechRecorder.StartRec();
        }

        public void StopMonitor()
        {
            speechRecorder.StopRec();
        }

        private void BtnAudioOCROk_Click(object sender, RoutedEventArgs e)
        {
            DialogAudioOCR.Visibility = Visibility.Hidden;
            StopMonitor();
            // Recognition runs on a background thread so the UI stays responsive; the text is
            // added at 100,100 back on the UI thread, and any failure is only logged.
            new System.Threading.Thread(() =>
            {
                try
                {
                    string text = speechRecorder.Recognize();
                    Dispatcher.Invoke(new Action(() => CreateText(text, 100, 100)));
                }
                catch (Exception ex)
                {
                    LogHelper.Info("语音识字出现错误：" + ex.Message);
                }
            }) { IsBackground = true }.Start();
        }

        private void BtnAudioOCRCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogAudioOCR.Visibility = Visibility.Hidden;
            StopMonitor();
        }
        #endregion

        #region 同屏
        private void ShowSecondSameScreenButton_Click(object sender, RoutedEventArgs e)
        {
            // The button state is flipped first; if there is no non-primary screen, it is flipped
            // back and a message is shown.
            ShowSecondSameScreenButton.IsSelect = !ShowSecondSameScreenButton.IsSelect;
            if (ShowSecondSameScreenButton.IsSelect)
            {
                WinForm.Screen second = WinForm.Screen.AllScreens.FirstOrDefault(s => !s.Primary);
                if (second == null)
                {
                    ShowSecondSameScreenButton.IsSelect = false;
                    MessageBox.Show("没有检测到第二个屏幕");
                    return;
                }
                // The mirror window is kept in Constant, where SetTwoInkSameXmlData looks for it;
                // it is filled once right after opening.
                Constant.wSecondPreScreen = new SecondScreenWindow(second);
                Constant.wSecondPreScreen.Show();
                Constant.IsShowSameContent = true;
                SetTwoInkSameXmlData();
            }
            else if (Constant.wSecondPreScreen != null)
            {
                // Clearing the flag and the reference stops later SetTwoInkSameXmlData calls from
                // copying to the closed window.
                Constant.IsShowSameContent = false;
                Constant.wSecondPreScreen.Close();
                Constant.wSecondPreScreen = null;
            }
        }

        /// <summary>
        /// 把板书的笔迹和元素复制到第二屏幕
        /// </summary>
        public void SetTwoInkSameXmlData()
        {
            if (Constant.wSecondPreScreen != null && Constant.IsShowSameContent)
            {
                Constant.wSecondPreScreen.CopyFrom(ink);
            }
        }
        #endregion

        #region 面板大小、关闭
        private void BtnMax_Click(object sender, RoutedEventArgs e)
        {
            // A Tag of 0, or an unset Tag, which Convert.ToInt32 turns into 0, means full size;
            // clicking shrinks the panel to 80% and centres it, so 1000x800 becomes 800x640 at
            // 100,80. A Tag of 1 restores full size at 0,0.
            bool isFull = Convert.ToInt32(BtnMax.Tag) == 0;
            double scale = isFull ? 0.8 : 1;
            grd.Width = ActualWidth * scale;
            grd.Height = ActualHeight * scale;
            SetGridPosition(ActualWidth * (1 - scale) / 2, ActualHeight * (1 - scale) / 2);
            BtnMax.Tag = isFull ? 1 : 0;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            // Saves the open page and stops any dictation before hiding; M_Action_Progress(false)
            // reports the close and must be assigned.
            SaveCurrentPage();
            StopMonitor();
            Visibility = Visibility.Hidden;
            M_Action_Progress(false);
        }
        #endregion

        #region 保存板书
        private void BtnSave_Click(object sender, RoutedEventArgs e)
        {
            WinForm.FolderBrowserDialog dialog = new WinForm.FolderBrowserDialog { Description = "选择保存板书的文件夹" };
            if (dialog.ShowDialog() == WinForm.DialogResult.OK)
            {
                // The name carries the time down to the second, so saves made in different seconds
                // get different names.
                SaveFile(dialog.SelectedPath, "板书" + DateTime.Now.ToString("yyyyMMddHHmmss"), false);
            }
        }

        /// <summary>
        /// 把每页板书存成图片，再保存为 folder 下的 name.pdf 和 name.pptx（PPTX 由 PPT 控制器生成，完成后回 "saveok"）
        /// </summary>
        public void SaveFile(string folder, string name, bool isRecord)
        {
            // Each page is loaded onto the live canvas to be rendered, so the current page is
            // saved first and reloaded afterwards.
            SaveCurrentPage();
            int current = pageIndex;
            string pictureFolder = System.IO.Path.Combine(inkPath, "export");
            Directory.CreateDirectory(pictureFolder);
            for (int i = 1; i <= totalPage; i++)
            {
                LoadPageIndex(i);
                LoadPageData(false);
                // UpdateLayout lays out the page that was just loaded before rendering; the size
                // is kept at least 1x1 because a zero-size RenderTargetBitmap cannot be created.
                ink.UpdateLayout();
                RenderTargetBitmap bitmap = new RenderTargetBitmap((int)Math.Max(1, ink.ActualWidth), (int)Math.Max(1, ink.ActualHeight), 96, 96, PixelFormats.Pbgra32);
                bitmap.Render(ink);
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(bitmap));
                // Pictures are written as 1.png, 2.png and so on in the export folder, matching
                // the page count passed to the server.
                using (FileStream file = File.Create(System.IO.Path.Combine(pictureFolder, i + ".png")))
                {
                    encoder.Save(file);
                }
            }
            LoadPageIndex(current);
            LoadPageData(false);
            WaitingText.Visibility = Visibility.Visible;
            DesigenPanelServer server = new DesigenPanelServer();
            // Only progress state 1 hides the waiting text; any other state leaves it showing.
            server.M_Action_Progress = state => Dispatcher.Invoke(new Action(() =>
            {
                if (state == 1)
                {
                    StopWaitingPic();
                }
            }));
            server.SaveBoardContent(folder, pictureFolder, totalPage, name);
        }

        /// <summary>
        /// PPT 控制器保存好 PPTX 后
        /// </summary>
        public void SaveOK()
        {
            StopWaitingPic();
            MessageBox.Show("板书已保存");
        }

        public void StopWaitingPic()
        {
            WaitingText.Visibility = Visibility.Hidden;
        }

        public void StopTimer()
        {
            StopMonitor();
            StopWaitingPic();
        }
        #endregion
    }
}
