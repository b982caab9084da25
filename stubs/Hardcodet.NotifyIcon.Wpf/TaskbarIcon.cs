// Stand-in for the Hardcodet.NotifyIcon.Wpf tray icon library, which no registry here serves:
// only the members the board program and its balloon use. The icon is a WinForms NotifyIcon whose
// right click opens the WPF context menu; a custom balloon is shown in a popup above the
// taskbar's corner and closed after its timeout, raising the balloon's routed events.
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Threading;

[assembly: XmlnsDefinition("http://www.hardcodet.net/taskbar", "Hardcodet.Wpf.TaskbarNotification")]

namespace Hardcodet.Wpf.TaskbarNotification
{
    public class TaskbarIcon : FrameworkElement, IDisposable
    {
        public static readonly RoutedEvent BalloonShowingEvent = EventManager.RegisterRoutedEvent("BalloonShowing",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TaskbarIcon));

        public static readonly RoutedEvent BalloonClosingEvent = EventManager.RegisterRoutedEvent("BalloonClosing",
            RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TaskbarIcon));

        private static readonly DependencyProperty ParentTaskbarIconProperty = DependencyProperty.RegisterAttached("ParentTaskbarIcon",
            typeof(TaskbarIcon), typeof(TaskbarIcon), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        private readonly System.Windows.Forms.NotifyIcon trayIcon = new System.Windows.Forms.NotifyIcon();
        private readonly DispatcherTimer closeTimer = new DispatcherTimer();
        private Popup balloon;

        public TaskbarIcon()
        {
            Visibility = Visibility.Hidden;
            // Only a right click is handled here, opening ContextMenu at the mouse; the library's
            // other tray mouse events and its left-click popup are not raised.
            trayIcon.MouseUp += (sender, e) =>
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Right && ContextMenu != null)
                {
                    ContextMenu.Placement = PlacementMode.MousePoint;
                    ContextMenu.IsOpen = true;
                }
            };
            closeTimer.Tick += (sender, e) => CloseBalloon();
        }

        public event RoutedEventHandler BalloonShowing
        {
            add { AddHandler(BalloonShowingEvent, value); }
            remove { RemoveHandler(BalloonShowingEvent, value); }
        }

        public event RoutedEventHandler BalloonClosing
        {
            add { AddHandler(BalloonClosingEvent, value); }
            remove { RemoveHandler(BalloonClosingEvent, value); }
        }

        /// <summary>
        /// Icon and ToolTipText are plain properties in this stub, whereas in the library they are
        /// dependency properties that XAML can bind.
        /// </summary>
        public Icon Icon
        {
            get { return trayIcon.Icon; }
            set { trayIcon.Icon = value; }
        }

        public string ToolTipText
        {
            get { return trayIcon.Text; }
            set { trayIcon.Text = value; }
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == VisibilityProperty)
            {
                trayIcon.Visible = Visibility == Visibility.Visible;
            }
        }

        public static TaskbarIcon GetParentTaskbarIcon(DependencyObject element)
        {
            return (TaskbarIcon)element.GetValue(ParentTaskbarIconProperty);
        }

        public static void AddBalloonClosingHandler(DependencyObject element, RoutedEventHandler handler)
        {
            ((UIElement)element).AddHandler(BalloonClosingEvent, handler);
        }

        /// <summary>
        /// Shows the element in a popup above the tray for the timeout (milliseconds), or until closed.
        /// </summary>
        public void ShowCustomBalloon(UIElement element, PopupAnimation animation, int? timeout)
        {
            CloseBalloon();
            element.SetValue(ParentTaskbarIconProperty, this);
            element.Measure(new System.Windows.Size(double.PositiveInfinity, double.PositiveInfinity));
            // The balloon is always put at the work area's bottom-right corner, while the library
            // places it next to the tray wherever the taskbar sits.
            Rect workArea = SystemParameters.WorkArea;
            balloon = new Popup
            {
                Child = element,
                PopupAnimation = animation,
                AllowsTransparency = true,
                StaysOpen = true,
                Placement = PlacementMode.AbsolutePoint,
                HorizontalOffset = workArea.Right - element.DesiredSize.Width,
                VerticalOffset = workArea.Bottom - element.DesiredSize.Height
            };
            balloon.IsOpen = true;
            element.RaiseEvent(new RoutedEventArgs(BalloonShowingEvent));
            if (timeout.HasValue)
            {
                closeTimer.Interval = TimeSpan.FromMilliseconds(timeout.Value);
                closeTimer.Start();
            }
        }

        public void ResetBalloonCloseTimer()
        {
            if (closeTimer.IsEnabled)
            {
                closeTimer.Stop();
                closeTimer.Start();
            }
        }

        /// <summary>
        /// Closes the balloon, unless its BalloonClosing handler marks the event handled and closes it itself.
        /// </summary>
        public void CloseBalloon()
        {
            closeTimer.Stop();
            if (balloon == null)
            {
                return;
            }
            Popup closing = balloon;
            balloon = null;
            RoutedEventArgs args = new RoutedEventArgs(BalloonClosingEvent);
            closing.Child.RaiseEvent(args);
            if (!args.Handled)
            {
                closing.IsOpen = false;
            }
        }

        public void Dispose()
        {
            CloseBalloon();
            trayIcon.Dispose();
        }
    }
}
