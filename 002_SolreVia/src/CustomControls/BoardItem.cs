/*
 * Shared mouse behaviour for items placed directly on a DesignerCanvas. In Select mode a left
 * press selects the item, clearing the others first, and reports the click. It then captures the
 * mouse and decides whether the gesture resizes (press in the 16-pixel bottom-right corner) or
 * moves. Each later move applies the delta since the previous point and reports the new size or
 * position through the board's callbacks, and release ends the gesture. Subclasses supply
 * SelectCode and can hand the mouse to their content through IsEditing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SolreVia.Enum;

namespace SolreVia.CustomControls
{
    /// <summary>
    /// 板书上的元素（图片、视频、文字）：点击选中，拖动移动，拖动右下角改变大小；
    /// 选中、移动、改变大小时通知所在的 DesignerCanvas。
    /// </summary>
    public abstract class BoardItem : ContentControl, ISelectable
    {
        private const double ResizeCorner = 16;

        /// <summary>
        /// Selection is shown only as a 1-pixel border in the brush set by the constructor, and
        /// thickness 0 hides it again.
        /// </summary>
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(BoardItem),
            new PropertyMetadata(false, (d, e) => ((BoardItem)d).BorderThickness = new Thickness((bool)e.NewValue ? 1 : 0)));

        /// <summary>
        /// Board-relative point of the previous move, or null when no gesture is active. Deltas are
        /// taken step by step from this point, not from the first press.
        /// </summary>
        private Point? dragStart;
        private bool isResizing;

        protected BoardItem()
        {
            BorderBrush = System.Windows.Media.Brushes.DodgerBlue;
        }

        /// <summary>
        /// 元素编号，两个屏幕上的同一元素编号相同
        /// </summary>
        public string Id { get; set; }

        public MediaType MediaType { get; set; }

        /// <summary>
        /// 选中时的回调：是否选中，元素类型（0 文字、1 图片、2 视频）
        /// </summary>
        public Action<bool, int> M_ItemSelect;

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// 工具条和第二屏幕使用的元素类型：0 文字、1 图片、2 视频
        /// </summary>
        protected abstract int SelectCode { get; }

        /// <summary>
        /// 正在编辑内容时，鼠标交给内容（如文字输入）
        /// </summary>
        protected virtual bool IsEditing
        {
            get { return false; }
        }

        protected DesignerCanvas Board
        {
            get { return Parent as DesignerCanvas; }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            // The item stays passive when its parent is not a DesignerCanvas, when the board is
            // not in Select mode, or while the content is being edited, so that the content
            // receives the press.
            if (Board == null || Board.EditingMode != InkCanvasEditingMode.Select || IsEditing)
            {
                return;
            }
            e.Handled = true;
            if (!IsSelected)
            {
                Board.DeselectAll();
                IsSelected = true;
            }
            M_ItemSelect?.Invoke(true, SelectCode);
            Board.M_ItemClick?.Invoke(Id, SelectCode);
            Point position = e.GetPosition(this);
            // Example: on a 100×80 item a press at (90, 70) resizes, because 90 > 84 and 70 > 64.
            // A press at (50, 70) moves the item.
            isResizing = position.X > ActualWidth - ResizeCorner && position.Y > ActualHeight - ResizeCorner;
            dragStart = e.GetPosition(Board);
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!dragStart.HasValue || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            Point position = e.GetPosition(Board);
            Vector change = position - dragStart.Value;
            dragStart = position;
            if (isResizing)
            {
                // Each side is clamped separately to MinimumSize. Example: width 100 with a delta
                // of −80 gives max(30, 20) = 30.
                Width = Math.Max(MinimumSize, Width + change.X);
                Height = Math.Max(MinimumSize, Height + change.Y);
                Board.M_ItemReSize?.Invoke(Id, SelectCode, Width, Height);
            }
            else
            {
                InkCanvas.SetLeft(this, InkCanvas.GetLeft(this) + change.X);
                InkCanvas.SetTop(this, InkCanvas.GetTop(this) + change.Y);
                Board.M_ItemMove?.Invoke(Id, SelectCode, InkCanvas.GetLeft(this), InkCanvas.GetTop(this));
            }
            M_ItemSelect?.Invoke(true, SelectCode);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            dragStart = null;
            ReleaseMouseCapture();
        }

        private const double MinimumSize = 30;
    }
}
