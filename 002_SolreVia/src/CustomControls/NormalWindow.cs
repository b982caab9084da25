using System.Windows;
using System.Windows.Input;

namespace SolreVia.CustomControls
{
    /// <summary>
    /// 无边框的普通窗口：居中显示，按住窗口空白处可拖动
    /// </summary>
    public class NormalWindow : Window
    {
        public NormalWindow()
        {
            WindowStyle = WindowStyle.None;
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
