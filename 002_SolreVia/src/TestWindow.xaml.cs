/*
 * Shows a menu panel beside a draggable thumb, keeps the thumb inside its canvas, and hides the
 * panel after a delay. Pressing the thumb opens the panel and arms a one-shot four-second timer.
 * Dragging closes the panel, and hovering over the panel pauses the countdown until the pointer
 * leaves. The timer fires off the UI thread, so the close is posted back through the dispatcher.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace SolreVia
{
	/// <summary>
	/// TestWindow.xaml 的交互逻辑
	/// </summary>
	public partial class TestWindow : Window
	{
		private object timerObject = new object();
		private bool isEnableClose;
		private Timer timer;

		public TestWindow()
		{
			InitializeComponent();
		}


		/// <summary>
		/// 开始拖动的时候调整下位置
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DragThumb_OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			//处理坐标
			double top = Canvas.GetTop(DragThumb);
			// Clamps the thumb vertically; with canvas height 300 and thumb height 50, a top of
			// 280 becomes 250.
			if (top < 0)
				top = 0;
			else if (top + DragThumb.ActualHeight > DragCanvas.ActualHeight)
				top = DragCanvas.ActualHeight - DragThumb.ActualHeight;

			Canvas.SetTop(DragThumb, top);

			//显示菜单
			OpenPanel();
		}

		/// <summary>
		/// 拖动的时候处理下位置
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void DragThumb_OnDragDelta(object sender, DragDeltaEventArgs e)
		{
			//关闭菜单
			ClosePanel();

			//处理坐标
			var left = Canvas.GetLeft(DragThumb) + e.HorizontalChange;
			if (left < 0)
				left = 0;
			else if (left + DragThumb.ActualWidth > DragCanvas.ActualWidth)
				left = DragCanvas.ActualWidth - DragThumb.ActualWidth;

			Canvas.SetLeft(DragThumb, left);

			var top = Canvas.GetTop(DragThumb) + e.VerticalChange;
			if (top < 0)
				top = 0;
			else if (top + DragThumb.ActualHeight > DragCanvas.ActualHeight)
				top = DragCanvas.ActualHeight - DragThumb.ActualHeight;

			Canvas.SetTop(DragThumb, top);
		}

		/// <summary>
		/// 隐藏面板
		/// </summary>
		private void ClosePanel()
		{
			GrdDrag.Visibility = Visibility.Hidden;

			OpenCloseFunction(false);
		}


		/// <summary>
		/// 显示面板
		/// </summary>
		private void OpenPanel()
		{
			//判断左右
			double top = Canvas.GetTop(DragThumb);
			double left = Canvas.GetLeft(DragThumb);
			var width = DragCanvas.ActualWidth;

			string resName = null;

			Canvas.SetTop(GrdDrag, top);
			// With canvas width 400 and left 250, the thumb is in the right half, so the panel's
			// right edge lines up with the thumb's right edge.
			if (left > width / 2)
			{
				Canvas.SetLeft(GrdDrag, left + DragThumb.ActualWidth - GrdDrag.MaxWidth);
				resName = "RightOnClick";
			}
			else
			{
				Canvas.SetLeft(GrdDrag, left);
				resName = "LeftOnClick";
			}

			GrdDrag.Visibility = Visibility.Visible;
			var storyboard = Resources[resName] as Storyboard;
			storyboard.Begin();

			OpenCloseFunction(true);
		}

		private void GrdDrag_OnMouseEnter(object sender, MouseEventArgs e)
		{
			OpenCloseFunction(false);
		}

		private void GrdDrag_OnMouseLeave(object sender, MouseEventArgs e)
		{
			OpenCloseFunction(true);
		}


		/// <summary>
		/// 处理自动开关菜单
		/// </summary>
		/// <param name="isOpen"></param>
		private void OpenCloseFunction(bool isOpen)
		{
			lock (timerObject)
			{
				// isEnableClose records whether auto-close is armed, so a repeated call in the
				// same state returns early and does not restart a running countdown.
				if (isOpen == isEnableClose)
					return;

				isEnableClose = isOpen;

				if (isOpen)
				{
					CreateTimer();
					// A due time of 4000 ms with period -1 fires the callback once, not
					// repeatedly.
					timer.Change(4000, -1);
				}
				else
				{
					if (timer != null)
						timer.Change(-1, -1);
				}
			}
		}

		private void CreateTimer()
		{
			if (timer != null)
				return;

			var obj = new TimerCallback(KeepAliveTick);
			// Both times are -1, so the timer stays idle until Change arms it.
			timer = new Timer(obj, null, -1, -1);
		}


		private void KeepAliveTick(object state)
		{
			// ClosePanel runs on the UI thread and also clears isEnableClose through
			// OpenCloseFunction(false).
			Dispatcher.BeginInvoke(new Action(ClosePanel));
		}


	}
}
