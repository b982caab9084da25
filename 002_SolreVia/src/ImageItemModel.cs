/*
 * Backs one gallery entry: its file name, index and target size feed two read-only image
 * properties that decode the file on every read. The thumbnail path loads the file, copies it into
 * a fresh bitmap, scales it to Width by Height and converts it to a WPF BitmapSource; the
 * full-size path skips the scaling. Each step disposes the GDI+ bitmap it no longer needs, and a
 * failure while loading shows up as a null image rather than an exception.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace SolreVia
{
    /// <summary>
    /// image 模型
    /// </summary>
    public class ImageItemModel
    {
        /// <summary>
        /// 是否有图片
        /// </summary>
        private bool haveImage;

        /// <summary>
        /// 图片宽度
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// 图片高度
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// 原始图片的宽度
        /// </summary>
        public double SrcWidth { get; set; }

        /// <summary>
        /// 是否有图片
        /// </summary>
        public bool HaveImage
        {
            get
            {
                Console.WriteLine(Index);
                return haveImage;
            }
            set { haveImage = value; }
        }

        /// <summary>
        /// 返回ImageItemModel存储的图片
        /// </summary>
        public ImageSource ImageSource
        {
            get
            {
                try
                {
                    // Width and Height are truncated to whole pixels, so 120.7 becomes 120.
                    return GetBitmapSource(FileName, (int)Width, (int)Height);
                }
                catch (Exception)
                {
                    // Any failure, such as a missing or unreadable file, yields null, so the bound
                    // Image shows nothing.
                    return null;
                }   
            }
        }

        /// <summary>
        /// 原始图片资源
        /// </summary>
        public ImageSource SrcImageSource
        {
            get
            {
                try
                {
                    return GetSrcBitmapSource(FileName);
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// image item 的编码
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 不压缩获取图片资源
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static BitmapSource GetSrcBitmapSource(string fileName)
        {
            // A null or empty name returns null without touching the disk.
            if (String.IsNullOrEmpty(fileName)) return null;

            var bitmap = GetBitmap(fileName);
            var bitmapSoruce = BitmapToBitmapSource(bitmap);

            bitmap.Dispose();
            return bitmapSoruce;
        }

        /// <summary>
        /// 获取图片
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="destWidth"></param>
        /// <param name="destHeight"></param>
        /// <returns></returns>
        public static BitmapSource GetBitmapSource(string fileName, int destWidth, int destHeight)
        {
            if (String.IsNullOrEmpty(fileName)) return null;

            var bitmap = GetBitmap(fileName);
            // 获取缩略图
            var bitmapTmp = GetThumbnail(bitmap, destWidth, destHeight);
            // The full-size copy is not needed once the thumbnail exists, so it is released before
            // the conversion.
            bitmap.Dispose();

            var bitmapSoruce = BitmapToBitmapSource(bitmapTmp);

            bitmapTmp.Dispose();
            return bitmapSoruce;
        }

        /// <summary>
        /// 获取某个图片的缩略图
        /// </summary>
        /// <param name="b"></param>
        /// <param name="destWidth"></param>
        /// <param name="destHeight"></param>
        /// <returns></returns>
        public static Bitmap GetThumbnail(System.Drawing.Bitmap b, int destWidth, int destHeight)
        {
            // When the size already matches, for example a 200x150 image asked for at 200x150, a
            // plain copy is returned, so the caller can always dispose the result separately from
            // the input.
            if (b.Width == destWidth && b.Height == destHeight)
            {
                return CopyBitmap(b);
            }

            // GDI+ requires the abort callback, and this one always returns false; the requested
            // size is used as given, so the aspect ratio is not kept.
            return b.GetThumbnailImage(destWidth, destHeight, () => false, IntPtr.Zero) as Bitmap;
        }

        /// <summary>
        /// 加载图片资源
        /// </summary>
        /// <param name="fileName"></param>
        public static Bitmap GetBitmap(string fileName)
        {
            System.Drawing.Bitmap bitmap = null;
            // Copying the pixels into a new bitmap lets the file-backed one be disposed at once,
            // which releases the lock GDI+ holds on the file.
            using (var bitmapTmp = new System.Drawing.Bitmap(fileName))
            {
                bitmap = CopyBitmap(bitmapTmp);
                bitmapTmp.Dispose();
            }

            return bitmap;
        }

        /// <summary>
        /// 拷贝一张图片
        /// </summary>
        /// <returns></returns>
        public static Bitmap CopyBitmap(System.Drawing.Bitmap map)
        {
            int width = map.Width;
            int height = map.Height;

            // The new bitmap has the same pixel size, and drawing the source into it at 0,0 fills
            // it completely.
            System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(width, height);
            using (var g = System.Drawing.Graphics.FromImage(bitmap))
            {
                g.DrawImage(map, 0, 0, width, height);
            }

            return bitmap;
        }

        /// <summary>
        /// Bitmap转BitmapSource
        /// </summary>
        /// <param name="map"></param>
        /// <returns></returns>
        public static BitmapSource BitmapToBitmapSource(Bitmap map)
        {
            // GetHbitmap creates a GDI handle that the caller owns; deleting it after the
            // conversion keeps each load from leaking one GDI object.
            IntPtr hBitmap = map.GetHbitmap();

            BitmapSource source = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);
            return source;
        }

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hObject);
    }
}
