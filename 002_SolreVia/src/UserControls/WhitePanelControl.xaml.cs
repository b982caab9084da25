/*
 * Provides a collapsible, resizable whiteboard panel built on an InkCanvas with pen, eraser and
 * selection modes. Each page is kept as a stroke file named by its page number (1.isf, 2.isf, …)
 * in the folder given to SetPath, so SetPath must be called before any page button is used. Each
 * navigation first saves the current strokes to the current page's file, then clamps the new index
 * and loads or creates that page's file. The canvas can be exported as a JPEG sized to the screen
 * working area, and the host is told through M_Action_Progress when the panel collapses.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using SolreVia.Common;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Threading;
using System.IO;
using System.Windows.Media.Animation;
using SolreVia.Server;

namespace SolreVia.UserControls
{
    /// <summary>
    /// WhitePanelControl.xaml 的交互逻辑
    /// </summary>
    public partial class WhitePanelControl : UserControl
    {
        /// <summary>
        /// Folder for the page stroke files; until it is set, Path.Combine throws
        /// ArgumentNullException, which the page button handlers swallow.
        /// </summary>
        private string _path;
        private bool _isLoad = false;
        /// <summary>
        /// Current page, 1-based and kept between 1 and _totalPage by LoadPageIndex.
        /// </summary>
        private int _curPage;
        /// <summary>
        /// Page count; it starts at 1 and only grows, by one per added page.
        /// </summary>
        private int _totalPage;
        private int initcount = 0;

        //笔迹宽度与颜色
        private double _pencilLine;

        private System.Windows.Media.Color _pencilColor;

        //绘制动作事件
        public System.Action<bool> M_Action_Progress = null;

        public System.Action<double> M_Action_SizeChane = null;

        private ScreenCaptureServer screenSvr = new ScreenCaptureServer();

        /// <summary>
        /// Ruled background brush, created lazily; once it is non-null, the background counts as
        /// already set up.
        /// </summary>
        private  DrawingBrush _gridBrush;
        /// <summary>
        /// When set, SetPenStatus uses this cursor instead of the standard pen cursor.
        /// </summary>
        public Cursor penCursor;
        public WhitePanelControl()
        {
            InitializeComponent();
            _totalPage = 1;
            LoadPageIndex(1);
            ControlResizer resizer = new ControlResizer(grd, new Thickness(20), 60);
            resizer.Resize += new EventHandler<ControlResizeEventArgs>(resizer_Resize);
        }


        /// <summary>
        /// Builds the background only once. Its tile is as wide as the screen working area plus 100
        /// and 40 units high, filled white with a 1-unit light-gray outline, and repeats at that
        /// absolute size, so the painter shows horizontal rule lines every 40 units. The ink canvas
        /// background is then set to white at opacity 0.01, making it almost fully transparent.
        /// </summary>
        void RefreshInkBackground()
        {
            if (_gridBrush == null)
            {
              double  dwidth = System.Windows.Forms.SystemInformation.WorkingArea.Width + 100;
                _gridBrush = new DrawingBrush(
                        new GeometryDrawing(new SolidColorBrush(Colors.White),
                            new Pen(new SolidColorBrush(Colors.LightGray),
                                1.0),
                            new RectangleGeometry(new Rect(0, 0, dwidth, 40))));

                _gridBrush.Stretch = Stretch.None;
                _gridBrush.TileMode = TileMode.Tile;
                _gridBrush.Viewport = new Rect(0, 0, dwidth, 40);
                _gridBrush.ViewportUnits = BrushMappingMode.Absolute;
                painter.Background = _gridBrush;
                painter.UpdateLayout();
                this.ink.Background.SetValue(SolidColorBrush.ColorProperty, System.Windows.Media.Colors.White);
                this.ink.Background.SetValue(Brush.OpacityProperty, 0.01);
                this.ink.UpdateLayout();
            }
        }

        /// <summary>
        /// Handles drags reported by the resizer. A null LeftDirection carries no horizontal resize
        /// and is ignored, and a width not above MinWidth is rejected.
        /// </summary>
        private void resizer_Resize(object sender, ControlResizeEventArgs e)
        {
            if (e.LeftDirection != null)
            {
                //聚焦缩放
                double newWidth = grd.Width + e.HorizontalChange;
                if (newWidth > grd.MinWidth)
                {
                    // Dragging the left edge moves the left side by the opposite of the change, so
                    // the right edge stays put: left 100, width 300 and a change of 50 give left
                    // 50, width 350. If that pushes left below 0, left is pinned at 0 and the
                    // width is capped at the control's own Width.
                    if (e.LeftDirection == true)
                    {
                        //拖动控制点,调整宽度,并设置left属性
                        Canvas.SetLeft(grd,Canvas.GetLeft(grd)- e.HorizontalChange);
                        grd.Width = newWidth;
                        if (Canvas.GetLeft(grd) < 0)
                        {
                         
                            Canvas.SetLeft(grd,0);
                            if (newWidth > this.Width)
                            {
                                grd.Width = this.Width;
                            }
                        }
                    }
                    else
                    {
                        // A right-edge drag applies only while the panel still ends inside the
                        // control: with Width 800 and left 100, a new width of 720 would end at
                        // 820 and is dropped.
                        if (Canvas.GetLeft(grd) + newWidth <= this.Width)
                        {
                            grd.Width = newWidth;
                        }
                    }

                }
            }
        }

        /// <summary>
        /// 设置白板模式
        /// </summary>
        public void SetCursor()
        {
            // Select mode lets strokes be picked for ClearSelectInk; the arrow cursor replaces any
            // pen cursor.
            ink.EditingMode = InkCanvasEditingMode.Select;  
            ink.Cursor = System.Windows.Input.Cursors.Arrow;
            ink.UseCustomCursor = false;
            ink.UpdateLayout();
        }

        /// <summary>
        /// 设置画笔
        /// </summary>
        /// <param name="pencilLine"></param>
        /// <param name="pencilColor"></param>
        public void SetPenStatus(double pencilLine, Color pencilColor)
        {
            // UseCustomCursor makes the canvas show the Cursor set below instead of its own mode
            // cursor.
            ink.UseCustomCursor = true;
            ink.UpdateLayout();
            ink.Cursor = System.Windows.Input.Cursors.Pen;
            if (this.ink.Background == null)
            {
                this.ink.Background = new SolidColorBrush(System.Windows.Media.Colors.White);
            }
           
            this.ink.EditingMode = InkCanvasEditingMode.Ink;
            // The cursor ends up as penCursor when the host has supplied one, otherwise as the
            // standard pen.
            if (penCursor != null)
            {
                ink.Cursor = penCursor;
            }
            else
            {
                ink.Cursor = System.Windows.Input.Cursors.Pen;
            }
            _pencilLine = pencilLine;
            _pencilColor = pencilColor;

            // The new attributes apply to strokes drawn from now on. Width and height both take
            // the line size, so a size of 3 draws a round 3-unit tip, and FitToCurve smooths each
            // stroke.
            var drawingAttributes = new DrawingAttributes();
            drawingAttributes.Width = _pencilLine;
            drawingAttributes.Height = _pencilLine;
            drawingAttributes.Color = _pencilColor;
            drawingAttributes.StylusTip = StylusTip.Ellipse;
            drawingAttributes.FitToCurve = true;
            ink.DefaultDrawingAttributes = drawingAttributes;
        }

        /// <summary>
        /// 设置橡皮擦
        /// </summary>
        public void SetEraser()
        { 
            // Point erasing removes only the parts of strokes under the 50 by 50 ellipse,
            // splitting a stroke that is crossed in the middle.
            ink.EditingMode = InkCanvasEditingMode.EraseByPoint;
            EllipseStylusShape shape = new EllipseStylusShape(50, 50, 0);
            ink.EraserShape = shape;
            ink.UseCustomCursor = false;
        }

        /// <summary>
        /// 清除笔迹
        /// </summary>
        public void ClearInk()
        {
            ink.Strokes.Clear();
        }

        /// <summary>
        /// 清除选中笔迹
        /// </summary>
        public void ClearSelectInk()
        {
            // Removes only the strokes currently selected in Select mode; with nothing selected,
            // the canvas is left unchanged.
            StrokeCollection s = this.ink.GetSelectedStrokes();
            if (s.Count > 0)
            {
                ink.Strokes.Remove(s);
            }
        }
       

        /// <summary>
        /// 设置保存路径
        /// </summary>
        /// <param name="path"></param>
        public void SetPath(string path)
        {
            _path = path;
        }
        private bool _isExpand = false;
        /// <summary>
        /// 设置控件尺寸
        /// </summary>
        /// <param name="maxHeight"></param>
        public void SetSize(double maxHeight)
        {
            // Collapses the grid to zero height and records the panel as not expanded.
            grd.Height = 0;
            _isExpand = false;
        }

        /// <summary>
        /// 面板展开
        /// </summary>
        public void ExpanelPanel()
        {
            // Starts the storyboard stored under this resource key; Begin returns at once while
            // the animation runs.
            Storyboard expandStoryboard = this.Resources["ExpandControl"] as Storyboard;
            expandStoryboard.Begin();
        }

        private void CollapseButton_OnClick(object sender, RoutedEventArgs e)
        {
            CollapsePannel();
        }

        /// <summary>
        /// 关闭面板
        /// </summary>
        public void CollapsePannel()
        {
            // The host is told false right after the collapse animation starts, not after it
            // finishes.
            Storyboard collapseStoryboard = Resources["CollapseControl"] as Storyboard;
            collapseStoryboard.Begin();

            if (M_Action_Progress != null)
                M_Action_Progress(false);
        }
     
        /// <summary>
        /// 页跳转
        /// </summary>
        /// <param name="index"></param>
        private void LoadPageIndex(int index)
        {
            // Clamps the requested page into 1.._totalPage, so Previous on page 1 or Next on the
            // last page stays on the same page; the text then reads like "2/5".
            if (index < 1)
                index = 1;
            if (index > _totalPage)
                index = _totalPage;

            _curPage = index;
            PageTextBlock.Text = string.Format("{0}/{1}", _curPage, _totalPage);
        }
        /// <summary>
        /// 上一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrivousButton_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Saving before moving keeps the current page's strokes; at a boundary the same
                // file is saved and reloaded, leaving the canvas unchanged. Any error, such as an
                // unset path, is silently ignored.
                string fileName = Path.Combine(_path, _curPage + ".isf");
                SaveIsfFile(fileName);
                LoadPageIndex(_curPage - 1);
                LoadPageData();
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NextButton_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same save, clamp and load order as the Previous button, one page forward.
                string fileName = Path.Combine(_path, _curPage + ".isf");
                SaveIsfFile(fileName);
                LoadPageIndex(_curPage + 1);
                LoadPageData();
            }
            catch
            {

            }
        }

        /// <summary>
        /// 新增一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddPageButton_OnClick(object sender, RoutedEventArgs e)
        {
            string fileName = string.Empty;
            try
            {
                // Saves the current page, clears the canvas and appends the new page after the
                // last one rather than after the current one: on page 2 of 3, strokes go to 2.isf,
                // the count becomes 4 and an empty 4.isf is written.
                fileName = Path.Combine(_path, _curPage + ".isf");
                SaveIsfFile(fileName);
                ink.Strokes.Clear();

                _totalPage++;
                LoadPageIndex(_totalPage);

                fileName = Path.Combine(_path, _curPage + ".isf");
                SaveIsfFile(fileName);
            }
            catch (Exception ex)
            {
                
            }
        }

        private void LoadPageData()
        {
           
            string fileName = Path.Combine(_path, _curPage + ".isf");
            // A page with no file yet gets one written from the strokes currently on the canvas,
            // which stay displayed; otherwise the file's strokes replace them.
            if (!File.Exists(fileName))
            {
                SaveIsfFile(fileName);
                return;
            }

            OpenIsfFile(fileName);
        }

        /// <summary>
        /// 保存Isf手迹文件
        /// </summary>
        /// <param name="fileName"></param>
        private void SaveIsfFile(string fileName)
        {
         
            FileStream fs = null;
            try
            {
                // Create mode overwrites an existing page file, and the finally block closes the
                // stream even if serialization throws.
                fs = File.Open(fileName, System.IO.FileMode.Create);

                // Strokes are serialized through the dispatcher because they belong to the UI
                // thread; when already on that thread, Invoke runs the save synchronously.
                ExecuteOnUIThread(delegate
                {
                    ink.Strokes.Save(fs);
                });
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }
       
        /// <summary>
        /// 加载手迹文件
        /// </summary>
        /// <param name="fileName"></param>
        private void OpenIsfFile(string fileName)
        {
            FileStream fs = null;
            //清空面板
            ink.Strokes.Clear();
           
            try
            {
                fs = new FileStream(fileName, FileMode.Open);
                // Replaces the whole collection with the deserialized one instead of adding to the
                // existing strokes.
                ink.Strokes = new StrokeCollection(fs);
            }
            finally
            {
                if (fs != null)
                    fs.Close();
            }
        }

        private void ExecuteOnUIThread(System.Action action)
        {
            // Runs the action synchronously on the application dispatcher, or directly when there
            // is no dispatcher.
            Dispatcher d = System.Windows.Application.Current.Dispatcher; 
            if (d != null)
            {
                d.Invoke(action);
            }
            else
            {
                action();
            }
        }

        private void saveButton_Click(object sender, RoutedEventArgs e)
        {
            // Suggests the current page number as the file name; .Value is true only when the user
            // confirms, and export errors are ignored.
            SaveFileDialog saveDialog = new SaveFileDialog();
            saveDialog.Filter = "jpeg files (*.jpg)|*.jpg";
            saveDialog.FileName = _curPage.ToString();
            if (saveDialog.ShowDialog().Value)
            {
                try
                {
                    ExportToJpeg(saveDialog.FileName, ink);
                }
                catch (Exception ee)
                {

                }
            }
        }

        /// <summary>
        /// 截屏白板的内容
        /// </summary>
        /// <param name="path"></param>
        /// <param name="surface"></param>
        public void ExportToJpeg(string path, InkCanvas surface)
        {
            // Margins are saved and later restored because the canvas is rendered with zero
            // margin, which puts its content at the bitmap origin; a null path returns before
            // anything changes.
            double lWidth = surface.Margin.Left;
            double lHeight = surface.Margin.Top;
            double rWidth = surface.Margin.Right;
            double rHeight = surface.Margin.Bottom;
            if (path == null) return;
            //先将Margin设定为(0,0,0,0)后才保存截图
            surface.Margin = new Thickness(0, 0, 0, 0);
            // Lays the canvas out at the screen working-area size and renders at 96 DPI, where one
            // unit is one pixel: a 1920 by 1040 working area gives a 1920 by 1040 JPEG.
            System.Drawing.Rectangle ss = System.Windows.Forms.SystemInformation.WorkingArea;
            Size size = new Size( ss.Width, System.Windows.Forms.SystemInformation.WorkingArea.Height);

            surface.Measure(size);
            surface.Arrange(new Rect(size));

            RenderTargetBitmap renderBitmap = new RenderTargetBitmap((int)size.Width,
                                                                     (int)size.Height,
                                                                     96d,
                                                                     96d,
                                                                     PixelFormats.Default);
            renderBitmap.Render(surface);
            using (FileStream outStream = File.Open(path, System.IO.FileMode.Create))
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(renderBitmap));
                encoder.Save(outStream);
            }
            surface.Margin = new Thickness(lWidth, lHeight, rWidth, rHeight);
        }

        private System.Drawing.Imaging.ImageCodecInfo getEncoderInfo(String mimeType)
        {
            int j;
            System.Drawing.Imaging.ImageCodecInfo[] encoders;
            encoders = System.Drawing.Imaging.ImageCodecInfo.GetImageEncoders();
            // Returns the first installed encoder whose MIME type equals the argument exactly, or
            // null if none does.
            for (j = 0; j < encoders.Length; ++j)
            {
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            }
            return null;
        }

        /// <summary>
        /// 保存截图
        /// </summary>
        /// <param name="picPath"></param>
        private void SaveInkToPic(string picPath)
        {
            // Renders the ink canvas through a VisualBrush stretched to this control's actual
            // size, rounded to whole pixels, so 799.6 becomes 800.
            double width = ActualWidth;
            double height = ActualHeight;

            RenderTargetBitmap rtb = new RenderTargetBitmap(
            (int)Math.Round(width), (int)Math.Round(height), 96d, 96d, PixelFormats.Default);

            DrawingVisual dv = new DrawingVisual();
            using (DrawingContext dc = dv.RenderOpen())
            {
                VisualBrush vb = new VisualBrush(this.ink);
                dc.DrawRectangle(vb, null, new System.Windows.Rect(new System.Windows.Point(), new System.Windows.Size(width, height)));
            }
            rtb.Render(dv);

            // The image goes through an in-memory BMP so that System.Drawing can re-encode it as a
            // JPEG at quality 85; if no JPEG encoder is installed, nothing is written.
            using (MemoryStream memoryStream = new MemoryStream())
            {
                BitmapEncoder bitmapEncoder = new BmpBitmapEncoder();
                bitmapEncoder.Frames.Add(BitmapFrame.Create(rtb));
                bitmapEncoder.Save(memoryStream);
                System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(memoryStream);
                System.Drawing.Imaging.EncoderParameter ep = new System.Drawing.Imaging.EncoderParameter(
                    System.Drawing.Imaging.Encoder.Quality, 85L);
                System.Drawing.Imaging.ImageCodecInfo ici = this.getEncoderInfo("image/jpeg");
                if (ici == null)
                    return;
                System.Drawing.Imaging.EncoderParameters eps = new System.Drawing.Imaging.EncoderParameters(1);

                eps.Param[0] = ep;
                // image2 is an independent copy, so the stream-backed bitmap can be disposed
                // before the copy is saved.
                using (System.Drawing.Bitmap image2 = new System.Drawing.Bitmap(bitmap))
                {

                    bitmap.Dispose();
                    image2.Save(picPath, ici, eps);
                    image2.Dispose();
                }
            }
        }

        private void Storyboard_Completed(object sender, EventArgs e)
        {
            // Runs after every completion, but only the first call builds the background, since
            // the brush is created once.
            RefreshInkBackground();
            if (initcount > 0)
                return;
            initcount++;
        }

        private void DoubleAnimationUsingKeyFrames_Completed(object sender, EventArgs e)
        {
        }
    }
}
