using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Hardcodet.Wpf.TaskbarNotification;

namespace SolreVia
{
	/// <summary>
	/// Interaction logic for UserBalloon.xaml
	/// </summary>
	public partial class UserBalloon : UserControl
	{
		public static readonly DependencyProperty BalloonTextProperty = DependencyProperty.Register("BalloonText", typeof(string), typeof(UserBalloon),
			new FrameworkPropertyMetadata(""));
		public string BalloonText
		{
			get { return (string)GetValue(BalloonTextProperty); }
			set { SetValue(BalloonTextProperty, value); }
		}

		bool isClosing = false;

		/// <summary>
		/// 设置提示信息
		/// </summary>
		/// <param name="isConnect"></param>
		/// <param name="title"></param>
		/// <param name="text"></param>
		public void SetBalloonConnect(bool isConnect, string title, string text)
		{
			TitleText.Text = title;

			NoGrid.Visibility = isConnect ? Visibility.Hidden : Visibility.Visible;
			OkGrid.Visibility = !isConnect ? Visibility.Hidden : Visibility.Visible;

			if (isConnect)
			{
				OkbaloonContent.Text = text;
				TitleText.Foreground = new SolidColorBrush(Color.FromRgb(15, 240, 0));
			}
			else
			{
				baloonContent.Text = text;
				TitleText.Foreground = new SolidColorBrush(Color.FromRgb(236, 173, 37));
			}
		}

		public UserBalloon()
		{
			InitializeComponent();
			TaskbarIcon.AddBalloonClosingHandler(this, OnBalloonClosing);
		}

		/// <summary>
		/// By subscribing to the <see cref="TaskbarIcon.BalloonClosingEvent"/>
		/// and setting the "Handled" property to true, we suppress the popup
		/// from being closed in order to display the custom fade-out animation.
		/// </summary>
		private void OnBalloonClosing(object sender, RoutedEventArgs e)
		{

			e.Handled = true; //suppresses the popup from being closed immediately
			isClosing = true;
		}


		private void imgClose_MouseDown(object sender, MouseButtonEventArgs e)
		{
			var taskApp = TaskbarIcon.GetParentTaskbarIcon(this);

			taskApp.CloseBalloon();
		}

		private void grid_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
		{
			if (isClosing) return;

			//留住气球的生命time
			TaskbarIcon tb = TaskbarIcon.GetParentTaskbarIcon(this);
			tb.ResetBalloonCloseTimer();
		}


		/// <summary>
		/// 关闭Balloon
		/// </summary>
		private void OnFadeOutCompleted(object sender, System.EventArgs e)
		{
			Popup pp = (Popup)this.Parent;
			pp.IsOpen = false;
		}
	}
}
