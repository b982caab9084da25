/*
 * A virtualizing stack panel that animates scrolling. Each arrange starts 0.13-second animations
 * that move a translate transform on the whole panel toward the negative of the current horizontal
 * and vertical offsets, then asks the owning ScrollViewer to refresh its scroll data. The measure
 * constraint is kept and returned as the arranged size.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace SolreVia
{
    public class ImagePanel : VirtualizingStackPanel
    {
        private Size _screenSize;
        private TranslateTransform _transForm;

        public ImagePanel()
        {
            _transForm = new TranslateTransform();
            this.RenderTransform = _transForm;
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // Stored so ArrangeOverride reports the measure constraint rather than finalSize.
            _screenSize = constraint;
            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            base.ArrangeOverride(finalSize);

            if (ScrollOwner != null)
            {
                // Only To is set, so a new animation starts from wherever the running one has
                // reached.
                DoubleAnimation animationY = new DoubleAnimation()
                {
                    To = (-VerticalOffset),
                    Duration = TimeSpan.FromSeconds(0.13)
                };

                _transForm.BeginAnimation(TranslateTransform.YProperty, animationY);


                DoubleAnimation animationX = new DoubleAnimation()
                {
                    To = (-HorizontalOffset),
                    Duration = TimeSpan.FromSeconds(0.13)
                };

                _transForm.BeginAnimation(TranslateTransform.XProperty, animationX);

                // Makes the ScrollViewer re-read extent and offsets after the arrange.
                ScrollOwner.InvalidateScrollInfo();
            }

            return _screenSize;
        }
    }
}
