/*
 * Lets the user change a Grid's width by dragging a zone along its left or right edge, but applies
 * nothing itself: each drag step is reported through Resize for a subscriber to act on. A press in
 * an edge zone records the side and the pointer X, captures the mouse and marks the press handled.
 * Each move while the button is held reports the change since the previous move, and release
 * clears the side and the capture.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolreVia
{
    /// <summary>
    /// 拖动左右边缘改变控件宽度
    /// </summary>
    public class ControlResizer
    {
        private readonly Grid target;
        private readonly Thickness edge;
        private readonly int minWidth;
        /// <summary>
        /// Side being dragged: true for the left edge, false for the right, null while no drag is
        /// active. While it is null, moves only update the cursor.
        /// </summary>
        private bool? leftDirection;
        /// <summary>
        /// Pointer X at the previous step, measured against the parent so that the reference does
        /// not shift while the target is resized or moved.
        /// </summary>
        private double lastX;

        public event EventHandler<ControlResizeEventArgs> Resize;

        /// <param name="target">要改变大小的控件</param>
        /// <param name="edge">可拖动的边缘宽度</param>
        /// <param name="minWidth">最小宽度</param>
        public ControlResizer(Grid target, Thickness edge, int minWidth)
        {
            this.target = target;
            this.edge = edge;
            this.minWidth = minWidth;
            target.MinWidth = Math.Max(target.MinWidth, minWidth);
            target.PreviewMouseLeftButtonDown += Target_MouseDown;
            target.PreviewMouseMove += Target_MouseMove;
            target.PreviewMouseLeftButtonUp += (sender, e) => { leftDirection = null; target.ReleaseMouseCapture(); };
        }

        /// <summary>
        /// Classifies a point given in the target's coordinates. The left zone is tested first, so
        /// where the two zones overlap on a narrow target the left edge wins. Example: width 200
        /// with edge.Right 5 gives false for X 195 and above.
        /// </summary>
        private bool? EdgeAt(Point position)
        {
            if (position.X <= edge.Left)
            {
                return true;
            }
            if (position.X >= target.ActualWidth - edge.Right)
            {
                return false;
            }
            return null;
        }

        private void Target_MouseDown(object sender, MouseButtonEventArgs e)
        {
            leftDirection = EdgeAt(e.GetPosition(target));
            if (leftDirection != null)
            {
                lastX = e.GetPosition((IInputElement)target.Parent).X;
                target.CaptureMouse();
                e.Handled = true;
            }
        }

        private void Target_MouseMove(object sender, MouseEventArgs e)
        {
            target.Cursor = leftDirection != null || EdgeAt(e.GetPosition(target)) != null ? Cursors.SizeWE : null;
            if (leftDirection == null || e.LeftButton != MouseButtonState.Pressed || Resize == null)
            {
                return;
            }
            double x = e.GetPosition((IInputElement)target.Parent).X;
            // Outward movement is positive on both sides. Dragging the left edge from X 100 to 90
            // gives +10, and so does dragging the right edge from 100 to 110.
            double change = leftDirection == true ? lastX - x : x - lastX;
            lastX = x;
            Resize(this, new ControlResizeEventArgs { LeftDirection = leftDirection, HorizontalChange = change });
        }
    }

    public class ControlResizeEventArgs : EventArgs
    {
        /// <summary>
        /// true：拖动左边缘，false：拖动右边缘
        /// </summary>
        public bool? LeftDirection { get; set; }

        /// <summary>
        /// 宽度的变化（向外为正）
        /// </summary>
        public double HorizontalChange { get; set; }
    }
}
