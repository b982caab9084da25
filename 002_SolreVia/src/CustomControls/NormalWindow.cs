/*
 * Fixed-size window centred on the screen that starts a window drag when a left press reaches it
 * unhandled, so controls that handle their own presses are unaffected.
 */
using System.Windows;
using System.Windows.Input;

namespace SolreVia.CustomControls
{
    /// <summary>
    /// 普通窗口：保留标准边框（可关闭），居中显示，按住窗口空白处可拖动
    /// </summary>
    public class NormalWindow : Window
    {
        public NormalWindow()
        {
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (!e.Handled && e.ButtonState == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }
    }
}
