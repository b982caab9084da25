/*
 * Panel that lists Constant.ListUserOrg each time it is shown. A double-click on an organisation
 * builds a third-party login address from the first logged-in user's id and that organisation's
 * id. It hands the address to the hosting window's browser and then hides the panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SolreVia.Common;

namespace SolreVia.UserControls
{
    /// <summary>
    /// 用户属于多个机构时，选择要进入的机构网站
    /// </summary>
    public partial class UcUserRegOrg : UserControl
    {
        public UcUserRegOrg()
        {
            InitializeComponent();
        }

        public void SetGridPosition(double left, double top)
        {
            Canvas.SetLeft(grd, left);
            Canvas.SetTop(grd, top);
        }

        private void UcUserRegOrg_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                // Clearing ItemsSource first makes the list rebind even when Constant.ListUserOrg
                // is the same list instance with changed contents.
                OrgList.ItemsSource = null;
                OrgList.ItemsSource = Constant.ListUserOrg;
            }
        }

        private void OrgList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            UserOrgInfo org = OrgList.SelectedItem as UserOrgInfo;
            // Nothing happens when no organisation is selected or nobody is logged in. The hosting
            // window must be a DragWindow, or the cast throws.
            if (org != null && Constant.Login_UserList.Count > 0)
            {
                ((DragWindow)Window.GetWindow(this)).openWebbrower(string.Format("http://api.teachplatform.example/comms/thirdLogin?userId={0}&orgId={1}", Constant.Login_UserList[0].UserId, org.id));
                Visibility = Visibility.Hidden;
            }
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Visibility = Visibility.Hidden;
        }
    }
}
