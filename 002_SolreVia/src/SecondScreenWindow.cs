/*
 * Mirrors the board on another monitor in a borderless window that exactly covers the given screen
 * and shows a read-only DesignerCanvas. CopyFrom replaces all strokes and children with copies
 * taken from the board. The other methods then find a copied item by its Id and apply one change
 * to it, doing nothing when no item matches.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using SolreVia.CustomControls;

namespace SolreVia
{
    /// <summary>
    /// 第二屏幕上同步显示板书的窗口：笔迹和元素由板书面板复制过来，元素按编号同步选中、位置、大小、文字和视频播放
    /// </summary>
    public class SecondScreenWindow : Window
    {
        /// <summary>
        /// Editing is turned off, so its content changes only through the methods below.
        /// </summary>
        public DesignerCanvas ink = new DesignerCanvas { Background = Brushes.White, EditingMode = InkCanvasEditingMode.None, isCanEdit = false };

        public SecondScreenWindow(System.Windows.Forms.Screen screen)
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            // 屏幕像素换算为 WPF 的设备无关单位
            double scale = SystemParameters.PrimaryScreenWidth / System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            Left = screen.Bounds.Left * scale;
            Top = screen.Bounds.Top * scale;
            Width = screen.Bounds.Width * scale;
            Height = screen.Bounds.Height * scale;
            Content = ink;
        }

        /// <summary>
        /// Returns the first child of type T with this Id, or null; children of other types are
        /// skipped.
        /// </summary>
        private T Item<T>(string itemId) where T : BoardItem
        {
            return ink.Children.OfType<T>().FirstOrDefault(i => i.Id == itemId);
        }

        private BoardItem Item(string itemId)
        {
            return Item<BoardItem>(itemId);
        }

        /// <summary>
        /// 用板书上的笔迹和元素替换这里的内容
        /// </summary>
        public void CopyFrom(DesignerCanvas board)
        {
            // The strokes are cloned, so later ink on the board does not appear here until the
            // next CopyFrom.
            ink.Strokes = board.Strokes.Clone();
            ink.Children.Clear();
            foreach (UIElement child in board.Children)
            {
                // Each child is copied through a XAML save and parse round trip, because a
                // UIElement can have only one parent. Only what XamlWriter serialises survives the
                // copy, and the later lookups by Id depend on it.
                ink.Children.Add((UIElement)XamlReader.Parse(XamlWriter.Save(child)));
            }
        }

        public void VideoItemPlay(string itemId, bool isPlay)
        {
            VideoItem item = Item<VideoItem>(itemId);
            if (item != null)
            {
                item.Play(isPlay);
            }
        }

        public void VideoItemPlayUpdatePosition(string itemId, double position)
        {
            VideoItem item = Item<VideoItem>(itemId);
            // The position is given in seconds, e.g. 12.5 becomes 00:00:12.5.
            if (item != null && item.Content is MediaElement)
            {
                ((MediaElement)item.Content).Position = System.TimeSpan.FromSeconds(position);
            }
        }

        public void SelectItem(string itemId, int mediaType)
        {
            // Every item is visited, so selecting one clears all others, and an unknown Id leaves
            // nothing selected.
            foreach (BoardItem item in ink.Children.OfType<BoardItem>())
            {
                item.IsSelected = item.Id == itemId;
            }
        }

        public void UpdateItemPosition(string itemId, int mediaType, double left, double top)
        {
            BoardItem item = Item(itemId);
            if (item != null)
            {
                // The position is set through the InkCanvas attached Left and Top properties, in
                // the canvas's own units.
                InkCanvas.SetLeft(item, left);
                InkCanvas.SetTop(item, top);
            }
        }

        public void UpdateItemSize(string itemId, int mediaType, double width, double height)
        {
            BoardItem item = Item(itemId);
            if (item != null)
            {
                item.Width = width;
                item.Height = height;
            }
        }

        public void TextItemUpdate(string itemId, string textContent, Brush foreground, int fontSize, FontFamily fontFamily)
        {
            TextItem item = Item<TextItem>(itemId);
            if (item != null)
            {
                // fontSize is given as an int and is assigned to the double FontSize.
                item.TextContent = textContent;
                item.ItemForeground = foreground;
                item.FontSize = fontSize;
                item.FontFamily = fontFamily;
            }
        }
    }
}
