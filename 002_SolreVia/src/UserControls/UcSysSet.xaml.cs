/*
 * Panel that mirrors one INI flag. Each time it becomes visible the checkbox is reloaded from the
 * file, and each click writes the new state back at once as "1" or "0". Closing only hides the
 * control, so it can be shown again.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolreVia.UserControls
{
    /// <summary>
    /// 设置：启动时是否复制屏幕（Constant.iniFile 的 [Setup] ChangeScreenStatus，启动时读取）
    /// </summary>
    public partial class UcSysSet : UserControl
    {
        public UcSysSet()
        {
            InitializeComponent();
        }

        public void SetGridPosition(double left, double top)
        {
            Canvas.SetLeft(grd, left);
            Canvas.SetTop(grd, top);
        }

        private void UcSysSet_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                // Only the exact text "1" checks the box. A missing key, read with the empty
                // default, or any other value leaves it unchecked.
                ChkChangeScreen.IsChecked = OperateIniFile.ReadIniData("Setup", "ChangeScreenStatus", "", Constant.iniFile) == "1";
            }
        }

        private void ChkChangeScreen_Click(object sender, RoutedEventArgs e)
        {
            OperateIniFile.WriteIniData("Setup", "ChangeScreenStatus", ChkChangeScreen.IsChecked == true ? "1" : "0", Constant.iniFile);
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
        }
    }
}
