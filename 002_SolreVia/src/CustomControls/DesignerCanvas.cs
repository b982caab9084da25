/*
 * A WPF InkCanvas that serves as a design surface: it creates image, video and text items from
 * file paths, dropped data or downloaded resources, places them with InkCanvas attached
 * properties, and tracks which ones are selected. Each creation path builds the inner element from
 * a XAML string through XamlReader, wraps it in a DesignerItem, VideoItem or TextItem, hands it
 * the canvas's M_ItemSelect callback and adds it to Children. Clicking blank canvas clears the
 * selection, hides the editing panels found by name in the parent Canvas and Grid, and starts a
 * drag that moves the canvas itself inside its parent. Dropped files and downloads are scaled down
 * to a maximum size before the item is created.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Xml;

namespace SolreVia.CustomControls
{
    using Common;
    using Enum;
    using System.Windows.Ink;
    using UserControls;
    using Server;

    /// <summary>
    /// Derives from InkCanvas, so it holds both ink Strokes and child elements; every item lives in
    /// Children and is positioned with InkCanvas.SetLeft and SetTop.
    /// </summary>
    public class DesignerCanvas : InkCanvas
    {
        /// <summary>
        /// Holds a value only while a left-button drag that began on blank canvas is under way;
        /// OnMouseMove clears it once a move arrives with the button no longer pressed.
        /// </summary>
        private Nullable<Point> dragStartPoint = null;
        /// <summary>
        /// Press point in this canvas's own coordinates; OnMouseMove subtracts it from the
        /// pointer's position in the parent to get the canvas offset that keeps the pressed point
        /// under the pointer.
        /// </summary>
        Point _clickPosition;
        /// <summary>
        /// Written in file-dialog filter form; OnDrop also tests a dropped file's lowercase
        /// extension as a substring of this text, so ".png" matches through the listed patterns.
        /// </summary>
        private const string DEF_IMAGE_FILTER = "Images (*.bmp;*.jpg;*.jpeg;*.gif;*.png;*.tiff)|*.bmp;*.jpg;*.jpeg;*.gif;*.png;*.tiff;";
        /// <summary>
        /// The same substring test for video; an extension found here sends the dropped file to
        /// CreateMedia.
        /// </summary>
        private const string DEF_VIDEO_FILTER = "Video (*.wmv;*.avi;*.mp4;*.avs)|*.wmv;*.avi;*.mp4;*.avs;";

        /// <summary>
        /// When false, OnMouseMove and OnDrop do nothing at all, including the base InkCanvas
        /// handling.
        /// </summary>
        public bool isCanEdit = true;

        /// <summary>
        /// Copied into each new item at creation; delegates are immutable, so reassigning this
        /// field later does not reach items already on the canvas.
        /// </summary>
        public System.Action<bool, int> M_ItemSelect; // 选择对象触发赋值，参数：isSelected-是否选中 selecteCount-选择的个数
        /// <summary>
        /// Invoked with true after an image, video or text item is added, without a null check, so
        /// it must be assigned before those create methods run.
        /// </summary>
        public System.Action<bool> M_ItemAdd; //添加对象，用来显示光标
        public System.Action<string, int> M_ItemClick;

        public System.Action<string, int, double, double> M_ItemMove;
        public Action<string, int, double, double> M_ItemReSize;
        public System.Action<bool> M_ImgItemRotate;
        public System.Action<string, bool> M_VideoItemPlay;
        public System.Action<string, double> M_VideoItemPlayUpdatePosition;
        public Action<string, string, System.Windows.Media.Brush, int, FontFamily> M_TextItemUpdate; //右侧工具栏设置文字等属性

        #region 获取选择对象集合

        /// <summary>
        /// Deferred LINQ query: each enumeration re-reads Children and yields the DesignerItem
        /// children whose IsSelected is true at that moment.
        /// </summary>
        public IEnumerable<DesignerItem> SelectedItems
        {
            get
            {
                IEnumerable<DesignerItem> selectedItems = from item
                                           in this.Children.
                                               OfType<DesignerItem>()
                                                          where item.IsSelected == true
                                                          select item;

                return selectedItems;
            }
        }

        /// <summary>
        /// The same deferred query for VideoItem children.
        /// </summary>
        public IEnumerable<VideoItem> SelectedVideoItems
        {
            get
            {
                IEnumerable<VideoItem> selectedItems = from item
                                        in this.Children.
                                            OfType<VideoItem>()
                                                       where item.IsSelected == true
                                                       select item;

                return selectedItems;
            }
        }

        /// <summary>
        /// The same deferred query for TextItem children.
        /// </summary>
        public IEnumerable<TextItem> SelectedTextItems
        {
            get
            {
                IEnumerable<TextItem> selectedItems = from item
                                        in this.Children.
                                            OfType<TextItem>()
                                                      where item.IsSelected == true
                                                      select item;

                return selectedItems;
            }
        }

        // 获取文本个数
        public int GetTextItemCount()
        {
            // Counts only the TextItems that are currently selected, not every TextItem; with
            // nothing selected it returns 0.
            var count = from item
                                        in this.Children.
                                            OfType<TextItem>()
                        where item.IsSelected == true
                        select item;

            return count.Count();
        }
        #endregion

        #region 对象的创建

        // 创建图片
        public void CreateImge(string filePath, int imgWidth, int imgHeight, double positionX, double positionY)
        {
            // SecurityElement.Escape turns &, <, >, " and ' into XML entities so a path containing
            // them stays inside the Source attribute; the Image ignores hit testing, so clicks
            // reach the wrapping item.
            string xamlImage = "<Image Source=\"" + System.Security.SecurityElement.Escape(filePath) + "\" Stretch=\"Fill\" IsHitTestVisible=\"False\" " +
                                                                       "xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"/>";

            // XmlReader feeds the string to XamlReader; text that is not valid XAML throws here,
            // before any item is made or added.
            FrameworkElement el = XamlReader.Load(XmlReader.Create(new StringReader(xamlImage))) as FrameworkElement;
            if (el != null)
            {
                DesignerItem item = null;
                // Each local image gets a fresh Guid as its item id.
                item = new DesignerItem(Guid.NewGuid().ToString());
                item.M_ItemSelect = this.M_ItemSelect;

                item.Content = el;
                item.MediaType = MediaType.picture;
                // The edit path starts equal to the source, brightness and contrast at 0 and no
                // crop rectangle, so the item starts unedited.
                item.ImgSourcePath = filePath;
                item.ImgEditPath = filePath;
                item.ImgBrightNessValue = 0;
                item.ImgContrastValue = 0;
                item.CropRect = Rect.Empty;
                item.Width = imgWidth;
                item.Height = imgHeight;
                this.Children.Add(item);

                InkCanvas.SetLeft(item, positionX);
                // Top is placed 20 units below the given Y; a request at (100, 50) puts the item's
                // top-left at (100, 70).
                InkCanvas.SetTop(item, positionY + 20);

                // Raised only after the item is placed; throws NullReferenceException if no
                // handler was assigned.
                M_ItemAdd.Invoke(true);
            }

        }

        // 创建图片
        public void CreateWebImge(string id, int imgWidth, int imgHeight, double positionX, double positionY)
        {
            string filePath = "";
            // The Image is built without a Source attribute.
            string xamlImage = "<Image " + " Stretch=\"Fill\" IsHitTestVisible=\"False\" " +
                                                                       "xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"/>";
            FrameworkElement el = XamlReader.Load(XmlReader.Create(new StringReader(xamlImage))) as FrameworkElement;
            if (el != null)
            {
                DesignerItem item = null;
                // Takes its id from the caller rather than a new Guid, and unlike CreateImge it
                // sets no MediaType and raises no M_ItemAdd.
                item = new DesignerItem(id);
                item.M_ItemSelect = this.M_ItemSelect;

                item.Content = el;
                item.ImgSourcePath = filePath;
                item.ImgEditPath = filePath;
                item.ImgBrightNessValue = 0;
                item.ImgContrastValue = 0;
                item.CropRect = Rect.Empty;
                item.Width = imgWidth;
                item.Height = imgHeight;
                this.Children.Add(item);

                InkCanvas.SetLeft(item, positionX);
                InkCanvas.SetTop(item, positionY + 20);
            }
        }

        //创建视频
        public void CreateMedia(string filePath, int imgWidth, int imgHeight, double positionX, double positionY)
        {
            // The MediaElement is named PART_MediaItem, which needs the x namespace for x:Name;
            // ScrubbingEnabled makes it update the shown frame on seeks while paused.
            string xamlImage = "<MediaElement x:Name=\"PART_MediaItem\" Source=\"" + System.Security.SecurityElement.Escape(filePath) + "\" ScrubbingEnabled=\"True\" HorizontalAlignment=\"Stretch\" Height=\"Auto\" Margin=\"0\" VerticalAlignment=\"Stretch\" Width=\"Auto\"" +
                                                " xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">" +
                                                "</MediaElement>";
            FrameworkElement el = XamlReader.Load(XmlReader.Create(new StringReader(xamlImage))) as FrameworkElement;
            if (el != null)
            {
                VideoItem item = null;
                item = new VideoItem();
                item.M_ItemSelect = this.M_ItemSelect;
                // The raw path is stored; only the XAML copy is escaped.
                item.VideoSourcePath = filePath;

                item.Content = el;
                item.MediaType = MediaType.video;

                item.Width = imgWidth;
                item.Height = imgHeight;
                this.Children.Add(item);

                InkCanvas.SetLeft(item, positionX);
                InkCanvas.SetTop(item, positionY + 20);

                M_ItemAdd.Invoke(true);
            }
        }

        // 创建文字
        public void CreateText(string text, double positionX, double positionY)
        {
            // RichTextBox named PART_TextItem; AcceptsReturn lets Enter insert line breaks, and
            // the transparent, borderless style leaves only the text visible.
            string xamlImage = "<RichTextBox x:Name=\"PART_TextItem\" Margin=\"4\" AcceptsReturn=\"True\" BorderThickness=\"0\" Background=\"Transparent\" HorizontalAlignment=\"Stretch\" Height=\"Auto\" " +
                                            " VerticalAlignment=\"Stretch\" Width=\"Auto\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">" +
                                        "</RichTextBox>";

            FrameworkElement el = XamlReader.Load(XmlReader.Create(new StringReader(xamlImage))) as FrameworkElement;
            if (el != null)
            {
                TextItem item = null;
                item = new TextItem();
                item.M_ItemSelect = this.M_ItemSelect;
                item.Content = el;
                // Colour comes from Constant.fontColor, with a new brush for each item.
                item.ItemForeground =new System.Windows.Media.SolidColorBrush(Constant.fontColor);
                item.TextContent = text;
                item.MediaType = MediaType.text;

                // Every text item starts as a fixed 400 by 100 box, whatever the text length.
                item.Width = 400;
                item.Height = 100;
                this.Children.Add(item);

                InkCanvas.SetLeft(item, positionX);
                InkCanvas.SetTop(item, positionY + 20);

                // Clears all selections and hides the editing panels, then selects the new item so
                // it is the only one selected.
                this.DeselectAll();
                item.IsSelected = true;

                M_ItemAdd.Invoke(true);
            }
        }

        #endregion

        public object CreatUsercontrol(string ctrName)
        {

            // Type.GetType needs an assembly-qualified name unless the type is in the calling
            // assembly or mscorlib, and returns null for an unknown name, which makes
            // Activator.CreateInstance throw ArgumentNullException; the type also needs a public
            // parameterless constructor.
            Type t = Type.GetType(ctrName);

            return Activator.CreateInstance(t);

        }

        #region 选择和取消选择

        // 取消选择
        public void DeselectAll()
        {
            // The three loops cover the three item kinds; setting IsSelected does not add or
            // remove children, so the deferred queries can be enumerated while they are cleared.
            foreach (DesignerItem item in this.SelectedItems)
            {
                item.IsSelected = false;
            }

            foreach (VideoItem item in this.SelectedVideoItems)
            {
                item.IsSelected = false;
            }

            foreach (TextItem item in this.SelectedTextItems)
            {
                item.IsSelected = false;
            }
            // Runs even when nothing was selected.
            HidToolbar();
        }

        /// <summary>
        /// Only a press whose Source is the canvas itself starts a drag and clears the selection; a
        /// press on a child item leaves the selection as it is.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Source == this)
            {
                // Both fields record the same press: the nullable one flags the drag as active,
                // the plain Point is used for the offset.
                dragStartPoint = new Point?(e.GetPosition(this));
                _clickPosition = e.GetPosition(this);
                this.DeselectAll();
                // Marked handled so the press does not route further.
                e.Handled = true;
            }
        }
        
        #endregion

        // 隐藏工具条
        private void HidToolbar()
        {
            // One try covers every lookup and hide; if the parent is not a Canvas, its parent is
            // not a Grid, or a named element is missing, the exception is swallowed and panels
            // after that point keep their state.
            try
            {
                #region 隐藏编辑栏

                Canvas tt = this.Parent as Canvas;
                Grid tg = tt.Parent as Grid;

                // FindName searches the name scope the parent Canvas belongs to; FontStyleTool is
                // looked up through the Grid instead.
                Grid BrdInkPanel = tt.FindName("BrdInkPanel") as Grid;
                Grid btnLightSet = tt.FindName("btnLightSet") as Grid;
                Grid TxtOpt = tt.FindName("TxtOpt") as Grid;
                Grid MediaOpt = tt.FindName("MediaOpt") as Grid;

                Grid FontStyleTool = tg.FindName("FontStyleTool") as Grid;

                if (TxtOpt.Visibility == Visibility.Visible)
                {
                    // Hidden keeps each panel's layout space, unlike Collapsed.
                    TxtOpt.Visibility = Visibility.Hidden;
                }

                if (MediaOpt.Visibility == Visibility.Visible)
                {
                    MediaOpt.Visibility = Visibility.Hidden;
                }

                if (btnLightSet.Visibility == Visibility.Visible)
                {
                    btnLightSet.Visibility = Visibility.Hidden;
                }

                if (BrdInkPanel.Visibility == Visibility.Visible)
                {
                    BrdInkPanel.Visibility = Visibility.Hidden;
                }

                if (FontStyleTool.Visibility == Visibility.Visible)
                {
                    FontStyleTool.Visibility = Visibility.Hidden;
                }
                #endregion
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves the whole canvas inside its parent Canvas while a blank-area drag is active.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            try
            {
                // With editing off even the base call is skipped, so the InkCanvas gets no
                // mouse-move input.
                if (isCanEdit)
                {
                    base.OnMouseMove(e);

                    if (e.LeftButton != MouseButtonState.Pressed)
                        dragStartPoint = null;

                    if (dragStartPoint.HasValue)
                    {
                        // Pointer position in the parent minus the press position in the canvas is
                        // the Left and Top that keep the pressed point under the pointer.
                        Point position2 = e.GetPosition((UIElement)this.Parent);

                        double moveX = position2.X - _clickPosition.X;
                        double moveY = position2.Y - _clickPosition.Y;

                        // A horizontal offset is accepted only from minus 5 percent of the
                        // working-area width up to 0; with a 1920-wide working area that is -96 to
                        // 0, and outside it the canvas keeps its last Left.
                        if (moveX >= -System.Windows.Forms.SystemInformation.WorkingArea.Width * 0.05 && moveX <= 0)
                        {
                            // Canvas.SetLeft on the canvas itself, which takes effect because the
                            // parent is a Canvas.
                            Canvas.SetLeft(this, moveX);
                        }

                        // The vertical limit uses 5 percent of the virtual-screen height, which
                        // spans all monitors; on a single 1080-high screen that allows -54 to 0.
                        if (moveY >= -System.Windows.Forms.SystemInformation.VirtualScreen.Height * 0.05 && moveY <= 0)
                        {
                            Canvas.SetTop(this, position2.Y - _clickPosition.Y);
                        }

                        // Marked handled whenever a drag is active, even when both offsets fall
                        // outside their limits.
                        e.Handled = true;
                    }
                }
            }
            catch
            {
            }
        }

        // 获取所在笔画
        private Stroke GetStrokeMouseOverIs()
        {
            // Returns the first stroke, in Strokes order, whose bounding rectangle holds the
            // current pointer position; rectangles can overlap and include empty space, so the
            // choice is by box, not by ink, and null means no box contains the pointer.
            for (int i = 0; i < this.Strokes.Count; i++)
            {
                Stroke stroke = this.Strokes[i];
                Point pt = Mouse.GetPosition(this);
                if (stroke.GetBounds().Contains(pt))
                    return stroke;
            }

            return null;
        }

        protected override void OnEditingModeChanged(RoutedEventArgs e)
        {
            base.OnEditingModeChanged(e);

            // After the base handling the event is marked handled so it does not route on to
            // ancestors.
            e.Handled = true;
        }

        private void ChangeStrokeToEl()
        {
            // For each stroke, adds an empty DesignerItem with a new Guid, sized and placed at the
            // stroke's bounds; the loop adds to Children, not Strokes, so the captured count stays
            // valid and the strokes remain.
            int strokeCount = this.Strokes.Count;
            for (int i = 0; i < strokeCount; i++)
            {
                Stroke strok = this.Strokes[i];
                Rect rect = strok.GetBounds();

                DesignerItem item = null;
                item = new DesignerItem(Guid.NewGuid().ToString());
                item.Width = rect.Width;
                item.Height = rect.Height;
                this.Children.Add(item);

                InkCanvas.SetLeft(item, rect.Left);
                InkCanvas.SetTop(item, rect.Top);
            }
        }

        private void ChangeElToStroke()
        {
            // Adds to Strokes each Stroke held as Content by a DesignerItem child; other content
            // is passed over.
            int strokeCount = this.Children.Count;
            for (int i = 0; i < strokeCount; i++)
            {
                DesignerItem strok = this.Children[i] as DesignerItem;
                if (strok.Content is System.Windows.Ink.Stroke)
                {
                    FrameworkElement el = strok as FrameworkElement;
                    Rect rect = BoundsRelativeTo(el, this);

                    Stroke stroke = strok.Content as System.Windows.Ink.Stroke;
                    this.Strokes.Add(stroke);
                }
            }
        }

        private Rect BoundsRelativeTo(FrameworkElement element, Visual relativeTo)
        {
            // Returns the element's layout slot from its last arrange pass.
            Rect rect = LayoutInformation.GetLayoutSlot(element);
            return rect;
        }

        /// <summary>
        /// Handles three drop kinds: a resource-library item, a XAML item string, and files from
        /// the desktop.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            if (isCanEdit)
            {
                base.OnDrop(e);

                // A resource-library item's JSON descriptor goes to CreateWebMedia, which
                // downloads first, so the new item appears only when the download completes.
                UserControls.SourceItem sourceItem = e.Data.GetData("NDragDropFormat") as UserControls.SourceItem;
                if (sourceItem != null)
                {
                    Point p = e.GetPosition(this);
                    Point mp = new Point(p.X, e.GetPosition(this).Y);
                    CreateWebMedia(sourceItem.itemJson, mp);
                }

                // DESIGNER_ITEM carries a XAML string, parsed the same way as in the create
                // methods.
                string item = e.Data.GetData("DESIGNER_ITEM") as string;
                if (!string.IsNullOrEmpty(item))
                {
                    DesignerItem newItem = null;
                    var el = XamlReader.Load(XmlReader.Create(new StringReader(item))) as FrameworkElement;
                    if (el != null)
                    {
                        newItem = new DesignerItem(Guid.NewGuid().ToString());
                        newItem.M_ItemSelect = this.M_ItemSelect;
                        newItem.Content = el;

                        Point p = e.GetPosition(this);
                        // Size is doubled from MinWidth and MinHeight when both are nonzero, else
                        // 65 by 65; MinWidth 30 and MinHeight 20 give a 60 by 40 item.
                        if (el.MinHeight != 0 && el.MinWidth != 0)
                        {
                            newItem.Width = el.MinWidth * 2;
                            newItem.Height = el.MinHeight * 2;
                        }
                        else
                        {
                            newItem.Width = 65;
                            newItem.Height = 65;
                        }
                        // Centres the item on the drop point, clamped at 0: a 60 by 40 item
                        // dropped at (20, 100) gets Left max(0, -10) = 0 and Top 80.
                        InkCanvas.SetLeft(newItem, Math.Max(0, p.X - newItem.Width / 2));
                        InkCanvas.SetTop(newItem, Math.Max(0, p.Y - newItem.Height / 2));
                        this.Children.Add(newItem);
                        // The new item becomes the only selected one; no M_ItemAdd is raised on
                        // this path.
                        this.DeselectAll();
                        newItem.IsSelected = true;
                    }

                    e.Handled = true;
                }
                else if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop, true))
                {
                    // Only the first dropped file is used.
                    string[] filename = e.Data.GetData(System.Windows.DataFormats.FileDrop) as string[];
                    if (filename != null && filename.Length > 0)
                    {
                        string path = filename[0];
                        string extension = System.IO.Path.GetExtension(path).ToLower();


                        if (DEF_IMAGE_FILTER.Contains(extension.ToLower()))
                        {
                            try
                            {
                                // System.Drawing only reads the dimensions; disposing releases the
                                // file lock that Image.FromFile holds before CreateImge loads the
                                // file by path.
                                System.Drawing.Image img = System.Drawing.Image.FromFile(path);
                                int imgWidth = img.Width;
                                int iimgHeight = img.Height;
                                img.Dispose();

                                // Height is capped first with width scaled by the same ratio, then
                                // width is capped with height scaled; the second step only lowers
                                // height further, so after both neither exceeds its maximum, and
                                // integer division truncates.
                                if (iimgHeight > Constant.imgMaxHeight)
                                {
                                    //缩放至宽度
                                    imgWidth = Constant.imgMaxHeight * imgWidth / iimgHeight;
                                    iimgHeight = Constant.imgMaxHeight;
                                }

                                if (imgWidth > Constant.imgMaxWidth)
                                {
                                    //缩放至最大（宽度）
                                    iimgHeight = Constant.imgMaxWidth * iimgHeight / imgWidth;
                                    imgWidth = Constant.imgMaxWidth;
                                }

                                // Any failure here is swallowed, yet the drop is still marked
                                // handled.
                                this.CreateImge(path, imgWidth, iimgHeight, e.GetPosition(this).X, e.GetPosition(this).Y);
                            }
                            catch
                            {
                            }

                            e.Handled = true;
                        }

                        // A separate test, not an else, run after the image test.
                        if (DEF_VIDEO_FILTER.Contains(extension.ToLower()))
                        {
                            try
                            {
                                // 720 by 480 is kept when the size cannot be read; a 1920 by 1080
                                // video first becomes 480 * 1920 / 1080 = 853 by 480, then 720 by
                                // 720 * 480 / 853 = 405.
                                int imgWidth = 720;
                                int imgHeight = 480;
                                Size videoSize = this.getVideoSize(path);
                                if (videoSize != Size.Empty)
                                {
                                    imgWidth = Convert.ToInt32(videoSize.Width);
                                    imgHeight = Convert.ToInt32(videoSize.Height);
                                }

                                if (imgHeight > 480)
                                {
                                    //缩放至宽度
                                    imgWidth = 480 * imgWidth / imgHeight;
                                    imgHeight = 480;
                                }

                                if (imgWidth > 720)
                                {
                                    //缩放至最大（宽度）
                                    imgHeight = 720 * imgHeight / imgWidth;
                                    imgWidth = 720;
                                }
                                this.CreateMedia(path, imgWidth, imgHeight, e.GetPosition(this).X, e.GetPosition(this).Y);
                            }
                            catch
                            {
                            }

                            e.Handled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// resourceType "1" is downloaded as an image to id.jpg under Constant.webcatUserPath; any
        /// other value is treated as video and saved as id.mp4.
        /// </summary>
        private void CreateWebMedia(Common.SourcesJson item, Point point)
        {
            if (item.resourceType == "1")
            {
                SourcesDownloadServer sDownloadServer = new SourcesDownloadServer();
                var filePath = Path.Combine(Constant.webcatUserPath, item.id + ".jpg");
                // The completion callback is set before DownloadFile starts; Dispatcher.Invoke
                // runs its body on the canvas's thread, where WPF elements must be created and
                // added.
                sDownloadServer.M_Action_LoadComplete = (imgfile) => this.Dispatcher.Invoke(new Action(() =>
                {
                    int imgWidth = 0;
                    int iimgHeight = 0;
                    try
                    {
                        // Works on the path handed to the callback, with the same
                        // height-then-width fitting as a dropped image.
                        System.Drawing.Image img = System.Drawing.Image.FromFile(imgfile);
                        imgWidth = img.Width;
                        iimgHeight = img.Height;
                        img.Dispose();

                        if (iimgHeight > Constant.imgMaxHeight)
                        {
                            //缩放至宽度
                            imgWidth = Constant.imgMaxHeight * imgWidth / iimgHeight;
                            iimgHeight = Constant.imgMaxHeight;
                        }

                        if (imgWidth > Constant.imgMaxWidth)
                        {
                            //缩放至最大（宽度）
                            iimgHeight = Constant.imgMaxWidth * iimgHeight / imgWidth;
                            imgWidth = Constant.imgMaxWidth;
                        }

                        // Placed at the drop point captured before the download began.
                        this.CreateImge(imgfile, imgWidth, iimgHeight, point.X, point.Y);
                    }
                    catch
                    {
                    }
                }));
                sDownloadServer.DownloadFile(item.resourcePath, filePath);
            }
            else
            {
                SourcesDownloadServer sDownloadServer = new SourcesDownloadServer();
                var filePath = Path.Combine(Constant.webcatUserPath, item.id + ".mp4");
                // The same pattern for video, using the 720 by 480 limits.
                sDownloadServer.M_Action_LoadComplete = (mediafile) => this.Dispatcher.Invoke(new Action(() =>
                {
                    try
                    {
                        int imgWidth = 720;
                        int imgHeight = 480;

                        Size videoSize = this.getVideoSize(mediafile);
                        if (videoSize != Size.Empty)
                        {
                            imgWidth = Convert.ToInt32(videoSize.Width);
                            imgHeight = Convert.ToInt32(videoSize.Height);
                        }
                        if (imgHeight > 480)
                        {
                            //缩放至宽度
                            imgWidth = 480 * imgWidth / imgHeight;
                            imgHeight = 480;
                        }

                        if (imgWidth > 720)
                        {
                            //缩放至最大（宽度）
                            imgHeight = 720 * imgHeight / imgWidth;
                            imgWidth = 720;
                        }
                        double left = (Constant.realFullScreenWidth - imgWidth) / 2;
                        double top = (Constant.realFullScreenHeight - imgHeight) / 2;
                        this.CreateMedia(mediafile, imgWidth, imgHeight, point.X, point.Y);
                    }
                    catch
                    {
                    }
                }));
                sDownloadServer.DownloadFile(item.resourcePath, filePath);
            }
        }

        /// <summary>
        /// 获取系统加载文件信息
        /// </summary>
        /// <param name="path">文件路径</param>
        /// <returns></returns>
        private Size getVideoSize(string path)
        {
            // new Size() is 0 by 0 and is returned as is when the file has no video stream;
            // Size.Empty comes back only when reading throws.
            Size s = new Size();
            try
            {
                Common.LogHelper.Info("开始获取视频信息");
                // MediaInfoDotNet reads the file's stream metadata; the two log lines bracket that
                // call.
                MediaInfoDotNet.MediaFile mediaInfo = new MediaInfoDotNet.MediaFile(path);
                Common.LogHelper.Info("视频信息获取结束");

                if (mediaInfo.Video.Count > 0)
                {
                    // Only the first video stream is measured.
                    MediaInfoDotNet.Models.VideoStream vs = mediaInfo.Video[0];
                    s.Width = vs.width;
                    s.Height = vs.height;
                }

                return s;
            }
            catch (Exception e)
            {
                Common.LogHelper.Info("获取视频信息错误：" + e.Message);
                return Size.Empty;
            }
        }

        /// <summary>
        /// Returns oldPoint unless a DesignerItem or VideoItem already sits at exactly that Left
        /// and Top; then it shifts by 14 on both axes and checks again recursively, so items at
        /// (100, 100) and (114, 114) yield (128, 128); comparison is exact, so an item 0.5 away
        /// does not count.
        /// </summary>
        private Point getItemPosition(Point oldPoint)
        {
            Point newPoint = new Point(oldPoint.X, oldPoint.Y);

            var designItem = this.Children.OfType<DesignerItem>();
            List<DesignerItem> itemList = designItem.ToList();

            var videoitem = this.Children.OfType<VideoItem>();
            List<VideoItem> imageList = videoitem.ToList();
            var textItem = this.Children.OfType<TextItem>();
            List<TextItem> textList = textItem.ToList();

            bool flag = false; //检测是否有相同位置的

            if (itemList.Count > 0)
            {
                foreach (var item in itemList)
                {
                    if (InkCanvas.GetLeft(item) == oldPoint.X && InkCanvas.GetTop(item) == oldPoint.Y)
                    {
                        flag = true;
                        break;
                    }
                }

            }

            if (imageList.Count > 0 && !flag)
            {
                foreach (var item in imageList)
                {
                    if (InkCanvas.GetLeft(item) == oldPoint.X && InkCanvas.GetTop(item) == oldPoint.Y)
                    {
                        flag = true;
                        break;
                    }
                }
            }

            if (flag)
            {
                newPoint.X = newPoint.X + 14;
                newPoint.Y = newPoint.Y + 14;
                newPoint = getItemPosition(newPoint);
            }

            return newPoint;

        }
    }
}
