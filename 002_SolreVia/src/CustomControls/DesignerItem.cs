/*
 * Image item on the board that carries its editing state (source and edited paths, brightness,
 * contrast, crop rectangle) and reports selection code 1. Rotate turns it clockwise by 90 degrees
 * about its centre and then notifies the board.
 */
using System.Windows;
using System.Windows.Media;

namespace SolreVia.CustomControls
{
    /// <summary>
    /// 板书上的图片：原图、编辑后的图片、亮度、对比度和裁剪区域；可旋转
    /// </summary>
    public class DesignerItem : BoardItem
    {
        public DesignerItem()
        {
        }

        public DesignerItem(string id)
        {
            Id = id;
        }

        public string ImgSourcePath { get; set; }
        public string ImgEditPath { get; set; }
        public int ImgBrightNessValue { get; set; }
        public int ImgContrastValue { get; set; }
        public Rect CropRect { get; set; }

        protected override int SelectCode
        {
            get { return 1; }
        }

        /// <summary>
        /// 顺时针旋转 90 度
        /// </summary>
        public void Rotate()
        {
            RenderTransformOrigin = new Point(0.5, 0.5);
            RotateTransform rotate = RenderTransform as RotateTransform ?? new RotateTransform();
            // The angle cycles 0, 90, 180, 270, 0. An existing RotateTransform is reused, while
            // any other kind of RenderTransform is replaced.
            rotate.Angle = (rotate.Angle + 90) % 360;
            RenderTransform = rotate;
            if (Board != null && Board.M_ImgItemRotate != null)
            {
                Board.M_ImgItemRotate(true);
            }
        }
    }
}
