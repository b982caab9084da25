// Stand-in for the ImageResizer library, which no registry here serves: the members the board's
// picture tools call, doing the work with System.Drawing. The one instruction the board uses is
// crop=x1,y1,x2,y2 (pixels of the source image).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;

namespace ImageResizer
{
    public class ResizeSettings : Dictionary<string, string>
    {
        /// <summary>
        /// Instructions as a query string, such as "crop=10,10,200,100".
        /// </summary>
        public ResizeSettings(string settings)
            : base(StringComparer.OrdinalIgnoreCase)
        {
            foreach (string pair in settings.Split('&').Where(p => p.Contains("=")))
            {
                this[pair.Substring(0, pair.IndexOf('='))] = pair.Substring(pair.IndexOf('=') + 1);
            }
        }
    }

    public class ImageBuilder
    {
        public static readonly ImageBuilder Current = new ImageBuilder();

        /// <summary>
        /// Applies the settings to the source image and saves the result in the format of the destination's extension.
        /// </summary>
        public void Build(string source, string destination, ResizeSettings settings)
        {
            using (Bitmap image = new Bitmap(source))
            {
                Rectangle area = new Rectangle(0, 0, image.Width, image.Height);
                string crop;
                if (settings.TryGetValue("crop", out crop))
                {
                    double[] c = crop.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                    area = Rectangle.Intersect(area, Rectangle.FromLTRB((int)c[0], (int)c[1], (int)c[2], (int)c[3]));
                }
                using (Bitmap result = image.Clone(area, image.PixelFormat))
                {
                    result.Save(destination, FormatOf(destination));
                }
            }
        }

        private static ImageFormat FormatOf(string path)
        {
            switch (Path.GetExtension(path).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    return ImageFormat.Jpeg;
                case ".bmp":
                    return ImageFormat.Bmp;
                case ".gif":
                    return ImageFormat.Gif;
                default:
                    return ImageFormat.Png;
            }
        }
    }
}
