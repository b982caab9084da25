/*
 * Shows the program version read from the update settings singleton and lets the user hide the
 * panel. Init must run before showing to fill in the version text, and SetGridPosition places the
 * inner grid on the hosting Canvas.
 */
using System.Windows;
using System.Windows.Controls;
using JaldeLia.Update.Models;

namespace SolreVia.UserControls
{
    /// <summary>
    /// 关于：程序名称和版本（Update\UpdateConfig.ini 的 ShowVersion）
    /// </summary>
    public partial class UcAbout : UserControl
    {
        public UcAbout()
        {
            InitializeComponent();
        }

        public void SetGridPosition(double left, double top)
        {
            Canvas.SetLeft(grd, left);
            Canvas.SetTop(grd, top);
        }

        public void Init()
        {
            VersionText.Text = "版本 " + UpdateConfigInfo.Instance.ShowVersion;
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
        }
    }
}
