/*
 * Login panel for a scanned QR code, with its visuals driven from outside: Init hides the code,
 * both status labels, the no-network picture and the refresh button and clears the waiting text,
 * then the host shows whatever applies. Refresh only raises M_Action_Reflesh, skipped when
 * unassigned, and close only hides the panel.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SolreVia.UserControls
{
    /// <summary>
    /// 微信扫码登录的面板：二维码、加载中、网络未连接、加载失败和刷新
    /// </summary>
    public partial class UcLogin : UserControl
    {
        /// <summary>
        /// 点击“刷新”：重新加载二维码
        /// </summary>
        public Action<bool> M_Action_Reflesh;

        public UcLogin()
        {
            InitializeComponent();
        }

        public void SetGridPosition(double left, double top)
        {
            Canvas.SetLeft(grd, left);
            Canvas.SetTop(grd, top);
        }

        /// <summary>
        /// 打开面板前恢复初始状态
        /// </summary>
        public void Init()
        {
            qrPic.Source = null;
            // The chained assignment hides all five elements in one statement, so each reopening
            // starts from the same blank state.
            qrPic.Visibility = OKQrLable.Visibility = ErrorQrLable.Visibility = noNetPic.Visibility = BtnReflesh.Visibility = Visibility.Hidden;
            ShowWaiting(false);
        }

        public void ShowWaiting(bool isWaiting)
        {
            waitingText.Visibility = isWaiting ? Visibility.Visible : Visibility.Hidden;
        }

        private void BtnReflesh_Click(object sender, RoutedEventArgs e)
        {
            if (M_Action_Reflesh != null)
            {
                M_Action_Reflesh(true);
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
        }
    }
}
