/*
 * Handles a click on a gallery thumbnail: the clicked Image's Tag holds the item's Index, which
 * picks the entry in the gallery's shared item list before the gallery closes and a modal viewer
 * opens at that entry.
 */
using System.CodeDom.Compiler;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolreVia
{
    /// <summary>
    /// ImageItemControl.xaml 的交互逻辑
    /// </summary>
    public partial class ImageItemControl : UserControl
    {
        public ImageItemControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 当点击了某个图片的事件处理程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            Image image = e.OriginalSource as Image;
            if (image == null) return;

            // Tag is bound to Index, so it parses back to the list position; a Tag that is not a
            // number throws here.
            int index = int.Parse(image.Tag.ToString());

            var items = ImageListShowWindow.ItemModels;
            // The list is taken before the gallery closes and is then handed to the viewer with
            // the index.
            ImageListShowWindow.CloseWindow();
            OpenFileName(items, index);
        }

        /// <summary>
        /// 显示某个文件为图片
        /// </summary>
        /// <param name="items"></param>
        /// <param name="index"></param>
        private void OpenFileName(System.Collections.Generic.List<ImageItemModel> items, int index)
        {
            var imageFile = items[index].FileName;
            System.Console.WriteLine(imageFile);

            ImageItemShowWindow img = new ImageItemShowWindow(items, index);
            img.ShowDialog();
        }
    }
}
