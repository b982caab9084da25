/*
 * Shows a list of image models in a horizontally paged list, opened at a chosen item. The
 * parameterized constructor first runs the default one, which creates the bound collection, then
 * fills it and sets each model's SrcWidth to the virtual screen width. Once loaded, the window
 * scrolls to the starting item and wires the template's close button; the left and right buttons
 * move the list's scroll viewer a page at a time.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace SolreVia
{
    /// <summary>
    /// ImageItemShowWindow.xaml 的交互逻辑
    /// </summary>
    public partial class ImageItemShowWindow : Window
    {
        public ObservableCollection<ImageItemModel> ImageItems;
        private int index;
        private List<ImageItemModel> items;

        public ImageItemShowWindow()
        {
            InitializeComponent();

            ImageItems = new ObservableCollection<ImageItemModel>();
            ImageItemView.ItemsSource = ImageItems;
        }

        /// <summary>
        /// index must lie within items, otherwise ImageItems[index] in OnLoaded throws.
        /// </summary>
        public ImageItemShowWindow(List<ImageItemModel> items, int index):this()
        {
            this.items = items;
            this.index = index;
            // Scrolling and template lookup wait for Loaded, when the template has been applied
            // and the list can locate its items.
            this.Loaded +=OnLoaded;

            var screenWidth = SystemParameters.VirtualScreenWidth;
            items.ForEach(m =>
            {
                m.SrcWidth = screenWidth;
                this.ImageItems.Add(m);
            });
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            ImageItemView.ScrollIntoView(ImageItems[index]);
            // The close button lives in the window template, so it is found by name and skipped
            // when the template has none.
            Button btn = this.Template.FindName("WMbtClose", this) as Button;
            if (btn != null)
            {
                btn.Click += (o, args) =>
                {
                    Close();
                };
            }
        }

        private void LeftButton_OnClick(object sender, RoutedEventArgs e)
        {
            // The ListView's automation peer exposes its inner ScrollViewer through the scroll
            // pattern; PageLeft moves it back by one viewport.
            ListViewAutomationPeer peer = new ListViewAutomationPeer(ImageItemView);
            ScrollViewerAutomationPeer svp = peer.GetPattern(PatternInterface.Scroll) as ScrollViewerAutomationPeer;
            ScrollViewer sv = svp.Owner as ScrollViewer;
            sv.PageLeft();
        }

        private void RightButton_OnClick(object sender, RoutedEventArgs e)
        {
            ListViewAutomationPeer peer = new ListViewAutomationPeer(ImageItemView);
            ScrollViewerAutomationPeer svp = peer.GetPattern(PatternInterface.Scroll) as ScrollViewerAutomationPeer;
            ScrollViewer sv = svp.Owner as ScrollViewer;
            sv.PageRight();
        }
    }
}
