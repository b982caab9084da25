/*
 * Shows the PNG files of a directory as a paged grid of thumbnails, 4 across and 3 down, that
 * scrolls sideways. The window sizes itself and its cells from the screen, and on Loaded it reads
 * the files, pads the list to whole pages, reorders each page so that groups of three form a
 * vertical column, and adds those groups one at a time from a background task through the
 * Dispatcher. The static ItemModels keeps only the real images, without padding, and the static
 * instance lets CloseWindow close the most recently created window.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolreVia
{
    /// <summary>
    /// ImageListShowWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ImageListShowWindow : Window
    {
        /// <summary>
        /// Overwritten by each new window, so CloseWindow only reaches the latest one.
        /// </summary>
        private static ImageListShowWindow instance;

        public ObservableCollection<ImageListItemModel> ImageItems;
        private string dirImage = string.Empty;
        public static List<ImageItemModel> ItemModels;
        private static int rowCount = 4;//列数
        private static int columnCount = 3;//行数
        /// <summary>
        /// 12 cells per page; the paging and reordering in LoadImage are built on this count.
        /// </summary>
        private int totalCount = rowCount * columnCount;//总数量
        private double itemWidth;//图片宽度
        private double itemHeight;//图片高度
        int pageCount = 0;//当前页数

        public ImageListShowWindow()
        {
            InitializeComponent();
            ResetSize();
            instance = this;
        }

        public ImageListShowWindow(string dirImage) : this()
        {
            // Without this constructor dirImage stays empty, no directory is found and the list
            // stays empty.
            this.dirImage = dirImage;
        }

        private void ImageListShowWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The collection is created on Loaded, so LoadImage must run after this point.
            ImageItems = new ObservableCollection<ImageListItemModel>();
            ImageListView.ItemsSource = ImageItems;

            LoadImage();
            LoadControlEvent();
        }

        private void LoadControlEvent()
        {
            Button btn = this.Template.FindName("WMbtClose", this) as Button;
            if (btn != null)
            {
                btn.Click += (o, args) => { this.Close(); };
            }

            Border titleBorder = this.Template.FindName("TitleBorder", this) as Border;
            if (titleBorder != null)
            {
                titleBorder.MouseLeftButtonDown += (o, args) =>
                {
                    if (args.LeftButton == MouseButtonState.Pressed)
                    {
                        // DragMove is only valid while the left button is down, hence the check.
                        this.DragMove();
                    }
                };
            }
        }

        /// <summary>
        /// 获取给定目录下的所有文件名
        /// </summary>
        /// <param name="dir"></param>
        /// <returns></returns>
        private IEnumerable<string> GetImagesPath(string dir)
        {
            // A missing directory yields nothing; files are returned in the order
            // Directory.GetFiles gives, and only the .png extension, in any letter case, passes.
            if (Directory.Exists(dir))
            {
                var files = Directory.GetFiles(dir);
                foreach (var item in files)
                {
                    var name = Path.GetExtension(item);
                    if (!string.IsNullOrEmpty(name) && name.ToLower() == ".png")
                    {
                        yield return item;
                    }
                }
            }
        }

        public static void CloseWindow()
        {
            if (instance != null)
            {
                instance.Close();
            }
        }

        /// <summary>
        /// 加载图片资源
        /// </summary>
        private void LoadImage()
        {
            var allItems = new List<ImageItemModel>();
            var files = GetImagesPath(dirImage).ToList();
            var itemCount = files.Count;
            //按顺序添加图片项
            for (int i = 0; i < itemCount; i++)
            {
                var model = new ImageItemModel
                {
                    HaveImage = true,
                    Width = this.itemWidth,
                    Height = this.itemHeight,
                    FileName = files[i],
                    Index = i,
                };

                allItems.Add(model);
            }

            ItemModels = allItems.ToList();
            // Rounds up to whole pages, e.g. 13 files give (13 + 11) / 12 * 12 = 24 cells, so 11
            // empty placeholders follow; zero files give zero.
            var maxCount = (itemCount + totalCount - 1)/totalCount*totalCount;
            for (int i = itemCount; i < maxCount; i++)
            {
                var model = new ImageItemModel
                {
                    HaveImage = false,
                    Width = this.itemWidth,
                    Height = this.itemHeight,
                    FileName = string.Empty,
                    Index = i,
                };

                allItems.Add(model);
            }

            //对输出顺序进行调整
            var newList = new ImageItemModel[allItems.Count];
            var rc = rowCount;

            for (int i = 0; i < allItems.Count; i++)
            {
                try
                {
                    //新索引
                    int newIndex = i % totalCount;//当前页码
                    int p = (i / totalCount) * totalCount;

                    // Within a page, item n goes to slot (n % 4) * 3 + n / 4, e.g. item 5 goes to
                    // slot 3 + 1 = 4, the middle of the second triple, so items fill the top row
                    // first while each triple holds one column of three.
                    int newLastIndex = (newIndex % rc) * columnCount + newIndex / rc;
                    newLastIndex = newLastIndex + p;
                    newList[newLastIndex] = allItems[i];
                }
                catch (System.Exception)
                {
                }
            }

            Task.Factory.StartNew(() =>
            {
                // One ImageListItemModel per three cells, e.g. 24 cells give 8; the literal 3
                // below must stay equal to columnCount.
                var fullCount = maxCount/columnCount;
                for (int i = 0; i < fullCount; i++)
                {
                    var item = new ImageListItemModel();
                    item.FirstModel = newList[i*3];
                    item.SecondModel = newList[i*3 + 1];
                    item.ThirdModel = newList[i*3 + 2];
                    Thread.Sleep(2);

                    // ImageItems is bound to the list, so each addition is marshalled to the UI
                    // thread; the short sleep spaces the additions.
                    this.Dispatcher.Invoke(new System.Action(() => { ImageItems.Add(item); }));
                }

                System.Console.WriteLine("complete");
            });
        }

        /// <summary>
        /// 安装屏幕可用大小设置窗口大小
        /// </summary>
        private void ResetSize()
        {
            // For a 1080-pixel-high primary screen and 1920-pixel-wide virtual screen: cells are
            // (540 - 10) / 3 - 10 ≈ 166.7 high and (960 - 10) / 4 - 10 = 227.5 wide, and the
            // window is 1020 by 600.
            var height = SystemParameters.PrimaryScreenHeight/2;
            var width = SystemParameters.VirtualScreenWidth/2;
            this.itemHeight = (height - 10)/columnCount - 10;
            this.itemWidth = (width - 10)/rowCount - 10;
            height = height + 60;
            width = width + 60; //包含标题栏和边框
            this.Width = width;
            this.Height = height;
        }

        private void LeftButton_OnClick(object sender, RoutedEventArgs e)
        {
            ListViewAutomationPeer peer = new ListViewAutomationPeer(ImageListView);
            ScrollViewerAutomationPeer svp = peer.GetPattern(PatternInterface.Scroll) as ScrollViewerAutomationPeer;
            ScrollViewer sv = svp.Owner as ScrollViewer;
            sv.PageLeft();
        }

        private void RightButton_OnClick(object sender, RoutedEventArgs e)
        {
            ListViewAutomationPeer peer = new ListViewAutomationPeer(ImageListView);
            ScrollViewerAutomationPeer svp = peer.GetPattern(PatternInterface.Scroll) as ScrollViewerAutomationPeer;
            ScrollViewer sv = svp.Owner as ScrollViewer;
            sv.PageRight();
        }
    }
}
