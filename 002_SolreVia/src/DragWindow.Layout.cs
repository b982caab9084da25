/*
 * Builds an always-on-top, transparent drawing overlay in code rather than XAML.
 * InitializeComponent creates the ink layer, four docked copies of the tool strip (right, left,
 * bottom, top), the popups and the user controls. InitWindowAndElements then names every internal
 * element after its field, sets captions and click handlers, and sets the starting visibility.
 * Hovering over a strip or popup stops two System.Threading timers, and leaving one restarts them;
 * 1.8 s later their callbacks hop to the UI thread through the Dispatcher to hide the popups or
 * the toolbar. The ...Show methods open or shut a strip by animating its Width or Height, and for
 * the right and bottom strips its Canvas position as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Media;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using SolreVia.CustomControls;
using SolreVia.UserControls;

namespace SolreVia
{
    /// <summary>
    /// DragWindow 的交互逻辑
    /// </summary>
    public partial class DragWindow : Window
    {
        #region 动画方式展开
        /// <summary>
        /// 从右向左展开
        /// </summary>
        /// <param name="uiElement"></param>
        /// <param name="showLength"></param>
        /// <param name="staticPoint"></param>
        /// <param name="duration"></param>
        private void RightToLeftShow(DependencyObject uiElement, double showLength, Point staticPoint, double duration)
        {
            // The children are cleared first so that animations from an earlier toggle are not
            // left in _sb and run again when Begin is called.
            if (_sb != null)
            {
                _sb.Children.Clear();
            }
            UIElement ui = uiElement as UIElement;
            // A measured width above zero means the strip is open, so this branch collapses it.
            // The animation holds Width at 0 afterwards (DoubleAnimation's default FillBehavior is
            // HoldEnd), so the strip normally measures zero wide and the next call takes the
            // expanding branch.
            if (ui.DesiredSize.Width > 0)
            {
                // The current Left is where the slide back starts, so the collapse begins from
                // wherever the strip sits now.
                double left = Canvas.GetLeft((UIElement)uiElement);
                // The collapse ignores showLength and duration. It always takes 200 ms and shrinks
                // from the measured width rather than from showLength.
                DoubleAnimation da1 = new DoubleAnimation()
                {
                    From = ui.DesiredSize.Width,
                    To = 0,
                    Duration = TimeSpan.FromMilliseconds(200)
                };

                // Moving Left back to staticPoint.X while the width shrinks keeps the right edge
                // at staticPoint.X, provided the strip opened to the width it measures now.
                DoubleAnimation da2 = new DoubleAnimation()
                {
                    From = left,
                    To = staticPoint.X,
                    Duration = TimeSpan.FromMilliseconds(200)
                };

                _sb.Children.Add(da1);
                _sb.Children.Add(da2);
                Storyboard.SetTarget(da1, uiElement);
                Storyboard.SetTarget(da2, uiElement);
                // Border.WidthProperty is the inherited FrameworkElement.WidthProperty, so the
                // target does not have to be a Border.
                Storyboard.SetTargetProperty(da1, new PropertyPath(Border.WidthProperty));//定义动画target;
                Storyboard.SetTargetProperty(da2, new PropertyPath(Canvas.LeftProperty));//定义动画target;
                // Both animations start from one Begin call, so width and position change in step.
                _sb.Begin();
            }
            else
            {
                // Opening from nothing: the width grows from 0 to showLength over the caller's
                // duration in milliseconds.
                DoubleAnimation da1 = new DoubleAnimation()
                {
                    From = 0,
                    To = showLength,
                    Duration = TimeSpan.FromMilliseconds(duration)
                };

                // With staticPoint.X = 500 and showLength = 300, Left slides from 500 to 200 while
                // Width grows from 0 to 300. The right edge stays at 500, so the strip seems to
                // grow leftwards.
                DoubleAnimation da2 = new DoubleAnimation()
                {
                    From = staticPoint.X,
                    To = staticPoint.X - showLength,
                    Duration = TimeSpan.FromMilliseconds(duration)
                };
                _sb.Children.Add(da1);
                _sb.Children.Add(da2);
                Storyboard.SetTarget(da1, uiElement);
                Storyboard.SetTarget(da2, uiElement);
                Storyboard.SetTargetProperty(da1, new PropertyPath(Border.WidthProperty));//定义动画target;
                Storyboard.SetTargetProperty(da2, new PropertyPath(Canvas.LeftProperty));//定义动画target;
                _sb.Begin();
            }
        }

        /// <summary>
        /// 从左向右动画效果
        /// </summary>
        /// <param name="uiElement"></param>
        /// <param name="showLength"></param>
        /// <param name="duration"></param>
        private void LeftToRightShow(DependencyObject uiElement, double showLength, double duration)
        {
            if (_sb != null)
            {
                _sb.Children.Clear();
            }
            UIElement ui = uiElement as UIElement;
            // Only Width is animated here and Canvas.Left is never touched, so the left edge stays
            // fixed and the strip grows or shrinks towards the right.
            if (ui.DesiredSize.Width > 0)
            {
                double left = Canvas.GetLeft((UIElement)uiElement);
                // Like the other collapses, this one always takes 200 ms, starting from the
                // measured width.
                DoubleAnimation da1 = new DoubleAnimation()
                {
                    From = ui.DesiredSize.Width,
                    To = 0,
                    Duration = TimeSpan.FromMilliseconds(200)
                };
                _sb.Children.Add(da1);
                Storyboard.SetTarget(da1, uiElement);
                Storyboard.SetTargetProperty(da1, new PropertyPath(Border.WidthProperty));//定义动画target;
                _sb.Begin();
            }
            else
            {
                // Expands from zero to showLength over duration milliseconds. No staticPoint is
                // needed because the position does not move.
                DoubleAnimation da1 = new DoubleAnimation()
                {
                    From = 0,
                    To = showLength,
                    Duration = TimeSpan.FromMilliseconds(duration)
                };

                _sb.Children.Add(da1);
                Storyboard.SetTarget(da1, uiElement);

                Storyboard.SetTargetProperty(da1, new PropertyPath(Border.WidthProperty));//定义动画target;
                _sb.Begin();
            }
        }

        /// <summary>
        /// 从下向上展开
        /// </summary>
        /// <param name="uiElement"></param>
        /// <param name="showLength"></param>
        /// <param name="staticPoint"></param>
        /// <param name="duration"></param>
        private void BottomToTopShow(DependencyObject uiElement, double showLength, Point staticPoint, double duration)
        {
            if (_sb != null)
            {
                _sb.Children.Clear();
            }
            UIElement ui = uiElement as UIElement;
            // This is the vertical counterpart of RightToLeftShow: a measured height above zero
            // means open, so this branch collapses the strip.
            if (ui.DesiredSize.Height > 0)
            {
                double top = Canvas.GetTop((UIElement)uiElement);
                DoubleAnimation da1 = new DoubleAnimation()
                {
                    From = ui.DesiredSize.Height,
                    To = 0,
                    Duration = TimeSpan.FromMilliseconds(200)
                };

                // Top returns to staticPoint.Y while the height shrinks, which keeps the bottom
                // edge where it was.
                DoubleAnimation da2 = new DoubleAnimation()
                {
                    From = top,
                    To = staticPoint.Y,
                    Duration = TimeSpan.FromMilliseconds(200)
                };


                _sb.Children.Add(da1);
                _sb.Children.Add(da2);
                Storyboard.SetTarget(da1, uiElement);
                Storyboard.SetTarget(da2, uiElement);
                // Height and Canvas.Top start together so the bottom edge does not drift during
                // the animation.
                Storyboard.SetTargetProperty(da1, new PropertyPath(Border.HeightProperty));//定义动画target;
                Storyboard.SetTargetProperty(da2, new PropertyPath(Canvas.TopProperty));//定义动画target;
                _sb.Begin();
            }
            else
            {
                DoubleAnimation da1 = new DoubleAnimation()
                {
                    From = 0,
                    To = showLength,
                    Duration = TimeSpan.FromMilliseconds(duration)
                };

                // With staticPoint.Y = 700 and showLength = 200, Top moves from 700 to 500 while
                // Height grows from 0 to 200. The bottom edge stays at 700, so the strip grows
                // upwards.
                DoubleAnimation da2 = new DoubleAnimation()
                {
                    From = staticPoint.Y,
                    To = staticPoint.Y - showLength,
                    Duration = TimeSpan.FromMilliseconds(duration)
                };
                _sb.Children.Add(da1);
                _sb.Children.Add(da2);
                Storyboard.SetTarget(da1, uiElement);
                Storyboard.SetTarget(da2, uiElement);
                Storyboard.SetTargetProperty(da1, new PropertyPath(Border.HeightProperty));//定义动画target;
                Storyboard.SetTargetProperty(da2, new PropertyPath(Canvas.TopProperty));//定义动画target;
                _sb.Begin();
            }
        }

        /// <summary>
        /// 从上向下展开效果
        /// </summary>
        /// <param name="uiElement"></param>
        /// <param name="showLength"></param>
        /// <param name="duration"></param>
        private void TopToBottomShow(DependencyObject uiElement, double showLength, double duration)
        {
            if (_sb != null)
            {
                _sb.Children.Clear();
            }
            UIElement ui = uiElement as UIElement;
            // Only Height is animated and Canvas.Top stays fixed, so the strip grows or shrinks
            // downwards from its top edge.
            if (ui.DesiredSize.Height > 0)
            {
                double top = Canvas.GetTop((UIElement)uiElement);
                DoubleAnimation da1 = new DoubleAnimation()
                {
                    From = ui.DesiredSize.Height,
                    To = 0,
                    Duration = TimeSpan.FromMilliseconds(200)
                };


                _sb.Children.Add(da1);
                Storyboard.SetTarget(da1, uiElement);

                Storyboard.SetTargetProperty(da1, new PropertyPath(Border.HeightProperty));//定义动画target;
                _sb.Begin();
            }
            else
            {
                // Opening uses the caller's duration; the collapse above always takes 200 ms.
                DoubleAnimation da1 = new DoubleAnimation()
                {
                    From = 0,
                    To = showLength,
                    Duration = TimeSpan.FromMilliseconds(duration)
                };

                _sb.Children.Add(da1);

                Storyboard.SetTarget(da1, uiElement);

                Storyboard.SetTargetProperty(da1, new PropertyPath(Border.HeightProperty));//定义动画target;
                _sb.Begin();
            }
        }
        #endregion





    #region 定时关闭控件方法

        /// <summary>
        /// 打开或关闭
        /// </summary>
        /// <param name="isOpen"></param>
        private void OpenCloseFunction(bool isOpen) {
            try {
                // timerObject serialises callers, so only one timer is created and isEnableClose
                // always matches whether the timer is armed.
                lock (timerObject) {
                    // Both opening paths end the same way: isEnableClose becomes true and the
                    // countdown restarts 1800 ms from now. Closing clears the flag and disarms the
                    // timer.
                    if (isOpen == isEnableClose && isOpen) {
                        CreateTimer();
                        // Change(1800, -1) makes a one-shot timer. It fires once after 1.8 s, and
                        // a period of -1 (Timeout.Infinite) means it does not repeat.
                        timer.Change(1800, -1);
                    } else {
                        isEnableClose = isOpen;
                        if (isOpen) {
                            CreateTimer();
                            timer.Change(1800, -1);
                        } else if (timer != null) {
                            // Change(-1, -1) disarms the timer without disposing it, so the same
                            // instance is reused next time. If no timer exists yet, there is
                            // nothing to stop.
                            timer.Change(-1, -1);
                        }
                    }
                }
            } catch { }
        }
        /// <summary>
        /// 创建定时的事件
        /// </summary>
        private void CreateTimer() {
            try {
                // The timer is created lazily, once per window. Later calls, which come from
                // inside the lock in OpenCloseFunction, reuse it.
                if (timer != null) {
                    return;
                }

                TimerCallback tcb = new TimerCallback(KeepAliveTick);
                // The timer is created dormant. It only starts counting when OpenCloseFunction
                // calls Change.
                timer = new System.Threading.Timer(tcb, null, Timeout.Infinite, Timeout.Infinite);//不会执行
            } catch { }
        }

        /// <summary>
        /// 定时回调方法
        /// </summary>
        /// <param name="state"></param>
        private void KeepAliveTick(object  state) {
            // The timer callback runs on a thread-pool thread, where touching WPF elements throws.
            // BeginInvoke queues ClosePanel on the UI thread without blocking the callback.
            Dispatcher.BeginInvoke(new Action(ClosePanel));
        }


        /// <summary>
        /// 关闭弹出控件
        /// </summary>
        private void ClosePanel() {
            try {
                // Every popup is hidden, whichever one was open, so one countdown serves all five.
                PopPenStyle.Visibility = Visibility.Hidden;
                PopPenStyle2.Visibility = Visibility.Hidden;
                PopLuKeTool.Visibility = Visibility.Hidden;
                Pop.Visibility = Visibility.Hidden;
                PopClear.Visibility = Visibility.Hidden;

                // This clears isEnableClose and disarms the timer, so the next OpenPanel call arms
                // a fresh countdown instead of closing.
                OpenCloseFunction(false);
            } catch { }
        }
        /// <summary>
        /// 打开弹出控件
        /// </summary>
        private void OpenPanel() {
            try {
                // isEnableClose is true while a close countdown is armed, so a second call acts as
                // a toggle and closes everything at once.
                if (isEnableClose == true) {
                    ClosePanel();
                    return;
                }
                // Only the countdown is armed here; this method changes no Visibility itself.
                OpenCloseFunction(true);
            } catch { }
        }
        #endregion 定时关闭控件方法


        #region 工具控件定时关闭方法
        /// <summary>
        /// 创建定时的事件
        /// </summary>
        private void CreateTimerToolBar() {
            try {
                // As with the popup timer, the toolbar timer is created once and reused
                // afterwards.
                if (timerToolBar != null) {
                    return;
                }

                TimerCallback tcb = new TimerCallback(KeepAliveTickToolBar);
                timerToolBar = new System.Threading.Timer(tcb, null, Timeout.Infinite, Timeout.Infinite);//不会执行
            } catch { }
        }

        /// <summary>
        /// 定时回调方法
        /// </summary>
        /// <param name="state"></param>
        private void KeepAliveTickToolBar(object state) {
            // This timer also fires on a thread-pool thread, so CloseToolBar is queued to run on
            // the dispatcher thread.
            Dispatcher.BeginInvoke(new Action(CloseToolBar));
        }

        /// <summary>
        /// 打开或关闭
        /// </summary>
        /// <param name="isOpen"></param>
        private void OpenCloseFunctionToolBar(bool isOpen) {
            try {
                // Unlike the popup timer, no open/closed flag is kept here. Opening always
                // restarts the countdown and closing always disarms it.
                lock (timerObjectToolBar) {
                    if (isOpen) {
                        CreateTimerToolBar();
                        // 1800 * 1 is 1800 ms, the same one-shot 1.8 s delay the popups use. A
                        // period of -1 stops it from repeating.
                        timerToolBar.Change(1800 * 1, -1);
                    } else if (timerToolBar != null) {
                        // The timer is stopped only if it was ever created; otherwise there is
                        // nothing to disarm.
                        timerToolBar.Change(-1, -1);
                    }
                }
            } catch { }
        }
        #endregion 工具控件定时关闭方法

        #region 鼠标手写笔事件
        /// <summary>
        /// 弹出控件进入控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GrdPenStyle_OnMouseEnter(object sender, MouseEventArgs e) {
            // While the pointer is over a strip or popup, both countdowns are stopped so nothing
            // disappears under it.
            OpenCloseFunction(false);
            OpenCloseFunctionToolBar(false);
        }
        /// <summary>
        /// 弹出控件离开控制
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GrdPenStyle_OnMouseLeave(object sender, MouseEventArgs e) {
            // Leaving re-arms both timers, so popups and toolbar hide 1.8 s after the pointer last
            // left. Re-entering within that time cancels the countdown again.
            OpenCloseFunction(true);
            OpenCloseFunctionToolBar(true);
        }
        #endregion 鼠标手写笔事件

        #region 界面布局

        /// <summary>
        /// The window's root content. Children added later are drawn above earlier ones in its
        /// single cell.
        /// </summary>
        internal Grid grid;

        /// <summary>
        /// The first child of grid, so it sits beneath every other layer. It is created with a null
        /// Background, and WPF does not hit-test a null background, so mouse input there can pass
        /// through.
        /// </summary>
        internal InkCanvas ink;

        internal UserControls.DesigenPanelControl DesigenPanelControl;

        internal Canvas DragCanvas;

        /// <summary>
        /// Each of the four strips holds its own copy of the tool buttons. The trailing digit on a
        /// button field tells which strip it belongs to, and that suffix is trimmed when captions
        /// are looked up.
        /// </summary>
        internal Grid GrdDragRight;

        internal PanelButton MouseButton;

        internal PanelButton PencilButton;

        internal PanelButton EraserButton;

        internal PanelButton WhitePanelButton;

        internal PanelButton UseModelButton;

        internal Line line1;

        internal PanelButton StopReCordButton1;

        /// <summary>
        /// The buttons here run in the reverse order to GrdDragRight, so the mouse button ends up
        /// at the far end of the strip.
        /// </summary>
        internal Grid GrdDragLeft;

        internal PanelButton StopReCordButton2;

        internal Line line2;

        internal PanelButton UseModelButton2;

        internal PanelButton WhitePanelButton2;

        internal PanelButton EraserButton2;

        internal PanelButton PencilButton2;

        internal PanelButton MouseButton2;

        /// <summary>
        /// The strip at the bottom edge stacks its buttons vertically, in the same order as the
        /// right strip.
        /// </summary>
        internal Grid GrdDragButton;

        internal PanelButton MouseButton3;

        internal PanelButton PencilButton3;

        internal PanelButton EraserButton3;

        internal PanelButton WhitePanelButton3;

        internal PanelButton UseModelButton3;

        internal Line line3;

        internal PanelButton StopReCordButton3;

        /// <summary>
        /// The strip at the top edge is vertical, with its buttons in reverse order like
        /// GrdDragLeft.
        /// </summary>
        internal Grid GrdDragTop;

        internal PanelButton StopReCordButton4;

        internal Line line4;

        internal PanelButton UseModelButton4;

        internal PanelButton WhitePanelButton4;

        internal PanelButton EraserButton4;

        internal PanelButton PencilButton4;

        internal PanelButton MouseButton4;

        /// <summary>
        /// The draggable round handle. Its template shows the user's image, and Tag starts at 0.
        /// </summary>
        internal Thumb DragThumb;

        internal PanelButton sysSetButton;

        /// <summary>
        /// The system-settings popup. All popups start Hidden, and hovering over any of them stops
        /// the close timers.
        /// </summary>
        internal Grid Pop;

        internal PanelButton LoginButton;

        internal PanelButton ExitButton;

        internal Border PolygonUpSysSet;

        internal Border PolygonDownSysSet;

        internal Border PolygonLeftSysSet;

        internal Border PolygonRightSysSet;

        /// <summary>
        /// A horizontal pen popup with up and down arrows. PopPenStyle2 holds the same choices
        /// stacked vertically, with left and right arrows.
        /// </summary>
        internal Grid PopPenStyle;

        internal PanelButton penline1;

        internal PanelButton penline2;

        internal PanelButton penline3;

        internal PanelButton penline4;

        internal PanelButton penline5;

        internal PanelButton pencolorBlack;

        internal PanelButton pencolorWhite;

        internal PanelButton pencolorRed;

        internal PanelButton pencolorGreen;

        internal PanelButton pencolorBlue;

        internal Border PolygonUpPen;

        internal Border PolygonDownPen;

        internal Grid PopPenStyle2;

        internal PanelButton pencolorBlack_1;

        internal PanelButton pencolorWhite_1;

        internal PanelButton pencolorRed_1;

        internal PanelButton pencolorGreen_1;

        internal PanelButton pencolorBlue_1;

        internal PanelButton penline1_1;

        internal PanelButton penline2_1;

        internal PanelButton penline3_1;

        internal PanelButton penline4_1;

        internal PanelButton penline5_1;

        internal Border PolygonLeftPen;

        internal Border PolygonRightPen;

        /// <summary>
        /// The course-tool popup. Its login and exit buttons share handlers with the system popup.
        /// </summary>
        internal Grid PopLuKeTool;

        internal PanelButton UserLoginButton;

        internal PanelButton helpButton;

        internal PanelButton AboutButton;

        internal PanelButton SetButton;

        internal PanelButton AppExitButton;

        internal PanelButton ScreenRecordButton;

        internal PanelButton CameraRecordButton;

        internal PanelButton MixRecordButton;

        internal PanelButton VideoEditButton;

        internal PanelButton VideoUploadButton;

        internal PanelButton CourseEditButton;

        internal PanelButton CameraButton;

        internal PanelButton LiveRecordButton;

        internal PanelButton PhoneScreenButton;

        internal PanelButton YunPanButton;

        internal PanelButton MySpaceButton;

        internal PanelButton OrgSiteButton;

        internal Border PolygonUpCourse;

        internal Border PolygonDownCourse;

        internal Border PolygonLeftCourse;

        internal Border PolygonRightCourse;

        /// <summary>
        /// The clear popup holds only BtnClear and its four arrows.
        /// </summary>
        internal Grid PopClear;

        internal PanelButton BtnClear;

        internal Border PolygonUpClear;

        internal Border PolygonDownClear;

        internal Border PolygonLeftClear;

        internal Border PolygonRightClear;

        /// <summary>
        /// A Thumb whose template is the whole PPT bar. Dragging it raises DragDelta, while the
        /// Buttons inside it handle paging.
        /// </summary>
        internal Thumb BtnPPTTool;

        internal UcAbout ucAbout;

        internal UcSysSet ucSysSet;

        internal UcUserRegOrg ucUserRegOrg;

        internal UcLogin ucLogin;

        /// <summary>
        /// A centred white notice that stays Hidden until shown; TsContent holds its text.
        /// </summary>
        internal Grid TsClose;

        internal Label TsContent;

        /// <summary>
        /// Set by the first InitializeComponent call. Later calls return early, so the element tree
        /// is built only once.
        /// </summary>
        private bool _contentLoaded;

        /// <summary>
        /// 初始化界面元素
        /// </summary>
        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;

            Loaded += DragWindow_OnLoaded;

            grid = new Grid();
            Content = grid;

            ink = new InkCanvas { Background = null };
            ink.StylusUp += pen_StylusUp;
            ink.MouseEnter += pen_MouseEnter;
            ink.MouseUp += pen_MouseUp;
            ink.MouseLeave += pen_MouseLeave;
            ink.PreviewMouseLeftButtonDown += ink_PreviewMouseLeftButtonDown;
            ink.StylusButtonDown += ink_StylusButtonDown;
            ink.StylusDown += ink_StylusDown;
            ink.StylusButtonUp += ink_StylusButtonUp;
            grid.Children.Add(ink);

            DesigenPanelControl = new UserControls.DesigenPanelControl();
            grid.Children.Add(DesigenPanelControl);

            DragCanvas = new Canvas();
            grid.Children.Add(DragCanvas);

            // 右侧工具条
            StackPanel rightPanel = new StackPanel { Orientation = Orientation.Horizontal };
            MouseButton = AddButton(rightPanel);
            PencilButton = AddButton(rightPanel);
            EraserButton = AddButton(rightPanel);
            WhitePanelButton = AddButton(rightPanel);
            UseModelButton = AddButton(rightPanel);
            line1 = AddLine(rightPanel);
            StopReCordButton1 = AddButton(rightPanel);
            GrdDragRight = AddToolBar(rightPanel);

            // 左侧工具条
            StackPanel leftPanel = new StackPanel { Orientation = Orientation.Horizontal };
            StopReCordButton2 = AddButton(leftPanel);
            line2 = AddLine(leftPanel);
            UseModelButton2 = AddButton(leftPanel);
            WhitePanelButton2 = AddButton(leftPanel);
            EraserButton2 = AddButton(leftPanel);
            PencilButton2 = AddButton(leftPanel);
            MouseButton2 = AddButton(leftPanel);
            GrdDragLeft = AddToolBar(leftPanel);

            // 底部工具条
            StackPanel bottomPanel = new StackPanel { Orientation = Orientation.Vertical };
            MouseButton3 = AddButton(bottomPanel);
            PencilButton3 = AddButton(bottomPanel);
            EraserButton3 = AddButton(bottomPanel);
            WhitePanelButton3 = AddButton(bottomPanel);
            UseModelButton3 = AddButton(bottomPanel);
            line3 = AddLine(bottomPanel);
            StopReCordButton3 = AddButton(bottomPanel);
            GrdDragButton = AddToolBar(bottomPanel);

            // 顶部工具条
            StackPanel topPanel = new StackPanel { Orientation = Orientation.Vertical };
            StopReCordButton4 = AddButton(topPanel);
            line4 = AddLine(topPanel);
            UseModelButton4 = AddButton(topPanel);
            WhitePanelButton4 = AddButton(topPanel);
            EraserButton4 = AddButton(topPanel);
            PencilButton4 = AddButton(topPanel);
            MouseButton4 = AddButton(topPanel);
            GrdDragTop = AddToolBar(topPanel);

            // 拖动按钮
            DragThumb = new Thumb();
            DragThumb.PreviewMouseLeftButtonDown += DragThumb_OnMouseLeftButtonDown;
            DragThumb.PreviewMouseLeftButtonUp += DragThumb_OnMouseLeftButtonUp;
            DragThumb.DragDelta += DragThumb_OnDragDelta;
            DragThumb.StylusUp += pen_StylusUp;
            DragThumb.StylusEnter += pen_StylusEnter;
            DragThumb.StylusLeave += pen_StylusLeave;
            DragThumb.MouseEnter += Thump_MouseEnter;
            DragThumb.MouseUp += pen_MouseUp;
            DragThumb.MouseLeave += Thump_MouseLeave;
            DragThumb.DragStarted += DragThumb_DragStarted;
            DragThumb.DragCompleted += DragThumb_DragCompleted;
            DragThumb.PreviewMouseRightButtonUp += DragThumb_PreviewMouseRightButtonUp;
            DragCanvas.Children.Add(DragThumb);

            sysSetButton = AddButton(DragCanvas);

            // 系统设置弹出
            StackPanel sysSetPanel = new StackPanel();
            LoginButton = AddButton(sysSetPanel);
            ExitButton = AddButton(sysSetPanel);
            Pop = AddPopup(sysSetPanel);
            PolygonUpSysSet = AddArrow(Pop);
            PolygonDownSysSet = AddArrow(Pop);
            PolygonLeftSysSet = AddArrow(Pop);
            PolygonRightSysSet = AddArrow(Pop);

            // 画笔样式弹出(上下)
            StackPanel penPanel = new StackPanel { Orientation = Orientation.Horizontal };
            penline1 = AddButton(penPanel);
            penline2 = AddButton(penPanel);
            penline3 = AddButton(penPanel);
            penline4 = AddButton(penPanel);
            penline5 = AddButton(penPanel);
            pencolorBlack = AddButton(penPanel);
            pencolorWhite = AddButton(penPanel);
            pencolorRed = AddButton(penPanel);
            pencolorGreen = AddButton(penPanel);
            pencolorBlue = AddButton(penPanel);
            PopPenStyle = AddPopup(penPanel);
            PolygonUpPen = AddArrow(PopPenStyle);
            PolygonDownPen = AddArrow(PopPenStyle);

            // 画笔样式弹出(左右)
            StackPanel penPanel2 = new StackPanel { Orientation = Orientation.Vertical };
            pencolorBlack_1 = AddButton(penPanel2);
            pencolorWhite_1 = AddButton(penPanel2);
            pencolorRed_1 = AddButton(penPanel2);
            pencolorGreen_1 = AddButton(penPanel2);
            pencolorBlue_1 = AddButton(penPanel2);
            penline1_1 = AddButton(penPanel2);
            penline2_1 = AddButton(penPanel2);
            penline3_1 = AddButton(penPanel2);
            penline4_1 = AddButton(penPanel2);
            penline5_1 = AddButton(penPanel2);
            PopPenStyle2 = AddPopup(penPanel2);
            PolygonLeftPen = AddArrow(PopPenStyle2);
            PolygonRightPen = AddArrow(PopPenStyle2);

            // 录课工具弹出
            StackPanel coursePanel = new StackPanel();
            UserLoginButton = AddButton(coursePanel);
            helpButton = AddButton(coursePanel);
            AboutButton = AddButton(coursePanel);
            SetButton = AddButton(coursePanel);
            AppExitButton = AddButton(coursePanel);
            ScreenRecordButton = AddButton(coursePanel);
            CameraRecordButton = AddButton(coursePanel);
            MixRecordButton = AddButton(coursePanel);
            VideoEditButton = AddButton(coursePanel);
            VideoUploadButton = AddButton(coursePanel);
            CourseEditButton = AddButton(coursePanel);
            CameraButton = AddButton(coursePanel);
            LiveRecordButton = AddButton(coursePanel);
            PhoneScreenButton = AddButton(coursePanel);
            YunPanButton = AddButton(coursePanel);
            MySpaceButton = AddButton(coursePanel);
            OrgSiteButton = AddButton(coursePanel);
            PopLuKeTool = AddPopup(coursePanel);
            PolygonUpCourse = AddArrow(PopLuKeTool);
            PolygonDownCourse = AddArrow(PopLuKeTool);
            PolygonLeftCourse = AddArrow(PopLuKeTool);
            PolygonRightCourse = AddArrow(PopLuKeTool);

            // 清除弹出
            StackPanel clearPanel = new StackPanel();
            BtnClear = AddButton(clearPanel);
            PopClear = AddPopup(clearPanel);
            PolygonUpClear = AddArrow(PopClear);
            PolygonDownClear = AddArrow(PopClear);
            PolygonLeftClear = AddArrow(PopClear);
            PolygonRightClear = AddArrow(PopClear);

            BtnPPTTool = new Thumb();
            BtnPPTTool.DragDelta += BtnPPTTool_DragDelta;
            DragCanvas.Children.Add(BtnPPTTool);

            ucAbout = new UcAbout();
            grid.Children.Add(ucAbout);

            ucSysSet = new UcSysSet();
            grid.Children.Add(ucSysSet);

            ucUserRegOrg = new UcUserRegOrg();
            grid.Children.Add(ucUserRegOrg);

            ucLogin = new UcLogin();
            grid.Children.Add(ucLogin);

            TsClose = new Grid();
            TsContent = new Label();
            TsClose.Children.Add(TsContent);
            grid.Children.Add(TsClose);

            InitWindowAndElements();
        }

        /// <summary>
        /// 窗口样式、元素名称和文字、按钮事件、模板和初始的显示状态
        /// </summary>
        private void InitWindowAndElements()
        {
            // 透明、无边框、置顶的覆盖窗口；PPT 控制器和焦点服务按标题查找它
            Title = "微讲师板书工具";
            // AllowsTransparency only works together with WindowStyle.None, and both must be set
            // before the window is shown. The Transparent background then lets the desktop show
            // through.
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.Transparent;
            Topmost = true;
            ShowInTaskbar = false;
            Left = 0;
            Top = 0;

            // 元素名称即字段名（按钮的处理按名称区分）
            foreach (FieldInfo field in typeof(DragWindow).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => f.IsAssembly))
            {
                // Only internal fields are visited, so _contentLoaded and other private fields are
                // skipped, as are fields still null.
                FrameworkElement element = field.GetValue(this) as FrameworkElement;
                if (element != null)
                {
                    // Element names equal field names, so a handler can tell which copy of a
                    // button raised an event by reading its Name.
                    element.Name = field.Name;
                    string text;
                    // The lookup key drops any trailing run of 1, 2, 3, 4 and '_'. For example,
                    // PencilButton3 becomes PencilButton, pencolorRed_1 becomes pencolorRed, and
                    // penline3_1 becomes penline, so all ten thickness buttons get the same
                    // caption. PanelButtons with no matching key keep their default content.
                    if (element is PanelButton && ButtonTexts.TryGetValue(field.Name.TrimEnd('1', '2', '3', '4', '_'), out text))
                    {
                        ((PanelButton)element).Content = text;
                        ((PanelButton)element).ToolTip = text;
                    }
                }
            }

            // Each call attaches one handler to every copy of that button across the strips, so
            // all copies behave the same.
            OnClick(MouseButton_Click, MouseButton, MouseButton2, MouseButton3, MouseButton4);
            OnClick(PencilButton_Click, PencilButton, PencilButton2, PencilButton3, PencilButton4);
            OnClick(EraserButton_Click, EraserButton, EraserButton2, EraserButton3, EraserButton4);
            OnClick(WhitePanelButton_Click, WhitePanelButton, WhitePanelButton2, WhitePanelButton3, WhitePanelButton4);
            // The UseModelButton copies go to RecordButton_Click, not to a handler named after the
            // buttons.
            OnClick(RecordButton_Click, UseModelButton, UseModelButton2, UseModelButton3, UseModelButton4);
            OnClick(StopReCordButton_Click, StopReCordButton1, StopReCordButton2, StopReCordButton3, StopReCordButton4);
            OnClick(penline1_Click, penline1, penline1_1);
            OnClick(penline2_Click, penline2, penline2_1);
            OnClick(penline3_Click, penline3, penline3_1);
            OnClick(penline4_Click, penline4, penline4_1);
            OnClick(penline5_Click, penline5, penline5_1);
            OnClick(pencolorBlack_Click, pencolorBlack, pencolorBlack_1);
            OnClick(pencolorWhite_Click, pencolorWhite, pencolorWhite_1);
            OnClick(pencolorRed_Click, pencolorRed, pencolorRed_1);
            OnClick(pencolorGreen_Click, pencolorGreen, pencolorGreen_1);
            OnClick(pencolorBlue_Click, pencolorBlue, pencolorBlue_1);
            OnClick(BtnClear_Click, BtnClear);
            OnClick(sysSetButton_Click, sysSetButton);
            // LoginButton in the system popup and UserLoginButton in the course popup share one
            // handler, as do ExitButton and AppExitButton below.
            OnClick(LoginButton_Click, LoginButton, UserLoginButton);
            OnClick(ExitButton_Click, ExitButton, AppExitButton);
            OnClick(HelpButton_Click, helpButton);
            OnClick(AboutButton_Click, AboutButton);
            OnClick(winSetButton_Click, SetButton);
            OnClick(tordenexYunButton_Click, MySpaceButton);
            OnClick(ScreenRecordButton_Click, ScreenRecordButton);
            OnClick(CameraRecordButton_Click, CameraRecordButton);
            OnClick(MixRecordButton_Click, MixRecordButton);
            OnClick(VideoEditButton_Click, VideoEditButton);
            OnClick(VideoUploadButton_Click, VideoUploadButton);
            OnClick(CourseEditButton_Click, CourseEditButton);
            OnClick(CameraButton_Click, CameraButton);
            OnClick(LiveRecordButton_Click, LiveRecordButton);
            OnClick(YunPanButton_Click, YunPanButton);
            OnClick(OrgSiteButton_Click, OrgSiteButton);

            // PPT 翻页条：页码和上一页、下一页、结束放映
            FrameworkElementFactory pptBar = new FrameworkElementFactory(typeof(StackPanel));
            // A ControlTemplate's VisualTree must be built from FrameworkElementFactory objects,
            // not live elements, so the PPT bar is described this way.
            pptBar.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            pptBar.SetValue(Panel.BackgroundProperty, Brushes.White);
            pptBar.AppendChild(PPTButton("上一页", BtnPPtPrev_Click));
            // The factory names the page TextBlock LabPageIndex, so it can be found in the applied
            // template with Template.FindName, the way ClearUserImage finds userImg.
            FrameworkElementFactory pageIndex = new FrameworkElementFactory(typeof(TextBlock), "LabPageIndex");
            pageIndex.SetValue(TextBlock.MarginProperty, new Thickness(8, 0, 8, 0));
            pageIndex.SetValue(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center);
            pptBar.AppendChild(pageIndex);
            pptBar.AppendChild(PPTButton("下一页", BtnPPtNext_Click));
            pptBar.AppendChild(PPTButton("结束放映", BtnPPtESC_Click));
            // The bar becomes the Thumb's entire visual, so dragging anywhere on it that is not a
            // button moves BtnPPTTool.
            BtnPPTTool.Template = new ControlTemplate(typeof(Thumb)) { VisualTree = pptBar };

            // 拖动按钮和用户按钮：登录后显示头像（userImg）
            DragThumb.Template = (ControlTemplate)XamlReader.Parse(string.Format(UserImageTemplate, "Thumb"));
            // The same XAML is parsed again with TargetType Button. The TargetType must match the
            // control, so the Thumb and the Button each get their own template instance.
            UserLoginButton.Template = (ControlTemplate)XamlReader.Parse(string.Format(UserImageTemplate, "Button"));
            // At 56 by 56 the two ellipses in the template draw a circle.
            DragThumb.Width = DragThumb.Height = 56;
            DragThumb.Tag = 0;
            sysSetButton.Width = sysSetButton.Height = 28;

            // The overlays start hidden but still keep their place in the grid's layout.
            DesigenPanelControl.Visibility = Visibility.Hidden;
            ucAbout.Visibility = Visibility.Hidden;
            ucSysSet.Visibility = Visibility.Hidden;
            ucUserRegOrg.Visibility = Visibility.Hidden;
            ucLogin.Visibility = Visibility.Hidden;
            TsClose.Visibility = Visibility.Hidden;
            BtnPPTTool.Visibility = Visibility.Hidden;
            foreach (UIElement element in new UIElement[] { StopReCordButton1, StopReCordButton2, StopReCordButton3, StopReCordButton4, line1, line2, line3, line4, LiveRecordButton })
            {
                // Collapsed, unlike Hidden, takes these out of layout so the strips close up
                // around them. The stop buttons and separators stay out until made Visible.
                element.Visibility = Visibility.Collapsed;
            }
            // The notice text and style are set now, but TsClose stays hidden until shown.
            TsContent.Content = "正在录制，请先停止录制";
            TsClose.HorizontalAlignment = HorizontalAlignment.Center;
            TsClose.VerticalAlignment = VerticalAlignment.Center;
            TsClose.Background = Brushes.White;
        }

        /// <summary>
        /// {0} is filled with the TargetType by string.Format, so any literal brace added to this
        /// XAML must be doubled. The namespaces are needed by XamlReader.Parse. The solid ellipse
        /// shows through when the userImg ImageBrush has no ImageSource.
        /// </summary>
        private const string UserImageTemplate = "<ControlTemplate TargetType=\"{0}\" xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\">"
            + "<Grid><Ellipse Fill=\"#FF3A7BD5\"/><Ellipse><Ellipse.Fill><ImageBrush x:Name=\"userImg\" Stretch=\"UniformToFill\"/></Ellipse.Fill></Ellipse></Grid></ControlTemplate>";

        /// <summary>
        /// Keys are field names with their strip suffix removed. A new button only gets a caption
        /// if its trimmed field name matches a key exactly, and a key ending in a digit from 1 to 4
        /// or in '_' can never match.
        /// </summary>
        private static readonly Dictionary<string, string> ButtonTexts = new Dictionary<string, string>
        {
            { "MouseButton", "鼠标" }, { "PencilButton", "画笔" }, { "EraserButton", "橡皮" }, { "WhitePanelButton", "白板" },
            { "UseModelButton", "录课" }, { "StopReCordButton", "停止录制" }, { "sysSetButton", "…" }, { "LoginButton", "登录" },
            { "ExitButton", "退出" }, { "penline", "粗细" }, { "pencolorBlack", "黑" }, { "pencolorWhite", "白" }, { "pencolorRed", "红" },
            { "pencolorGreen", "绿" }, { "pencolorBlue", "蓝" }, { "UserLoginButton", "用户" }, { "helpButton", "帮助" }, { "AboutButton", "关于" },
            { "SetButton", "设置" }, { "AppExitButton", "关闭软件" }, { "ScreenRecordButton", "录屏" }, { "CameraRecordButton", "录像" },
            { "MixRecordButton", "混合录制" }, { "VideoEditButton", "视频编辑" }, { "VideoUploadButton", "上传资源" }, { "CourseEditButton", "课程合成" },
            { "CameraButton", "摄像头" }, { "LiveRecordButton", "直播" }, { "PhoneScreenButton", "手机投屏" }, { "YunPanButton", "云盘" },
            { "MySpaceButton", "我的空间" }, { "OrgSiteButton", "机构网站" }, { "BtnClear", "清屏" }
        };

        /// <summary>
        /// Handlers are added with +=, so passing the same button twice, or calling this twice,
        /// makes the handler run that many times per click.
        /// </summary>
        private static void OnClick(RoutedEventHandler handler, params PanelButton[] buttons)
        {
            foreach (PanelButton button in buttons)
            {
                button.Click += handler;
            }
        }

        /// <summary>
        /// AddHandler on the factory attaches the handler to every Button the template creates,
        /// with that generated Button as the sender.
        /// </summary>
        private static FrameworkElementFactory PPTButton(string text, RoutedEventHandler handler)
        {
            FrameworkElementFactory button = new FrameworkElementFactory(typeof(Button));
            button.SetValue(ContentControl.ContentProperty, text);
            button.SetValue(FrameworkElement.MarginProperty, new Thickness(4));
            button.AddHandler(ButtonBase.ClickEvent, handler);
            return button;
        }

        /// <summary>
        /// 退出登录后清除头像（userImg）
        /// </summary>
        private void ClearUserImage()
        {
            // Both templates contain an ImageBrush named userImg. FindName searches the copy
            // applied to that control.
            foreach (Control control in new Control[] { DragThumb, UserLoginButton })
            {
                ImageBrush userImg = control.Template.FindName("userImg", control) as ImageBrush;
                // The null check skips a control whose template gives back no userImg.
                if (userImg != null)
                {
                    // With ImageSource null the brush paints nothing, so the solid ellipse
                    // underneath shows again.
                    userImg.ImageSource = null;
                }
            }
        }

        /// <summary>
        /// 添加按钮
        /// </summary>
        private PanelButton AddButton(Panel panel)
        {
            // Every button is 70 by 56 and is appended in call order, so the order of AddButton
            // calls is the on-screen order.
            PanelButton button = new PanelButton { Width = 70, Height = 56 };
            panel.Children.Add(button);
            return button;
        }

        /// <summary>
        /// 添加分隔线
        /// </summary>
        private Line AddLine(Panel panel)
        {
            // The Line is created with no coordinates or stroke set here.
            Line line = new Line();
            panel.Children.Add(line);
            return line;
        }

        /// <summary>
        /// 添加弹出控件的箭头
        /// </summary>
        private Border AddArrow(Panel panel)
        {
            // The arrow Border goes into the popup's Grid with no row or column, so it shares the
            // panel's cell and draws on top of it.
            Border arrow = new Border();
            panel.Children.Add(arrow);
            return arrow;
        }

        /// <summary>
        /// 创建工具条
        /// </summary>
        private Grid AddToolBar(StackPanel panel)
        {
            // The StackPanel is wrapped in a Grid that carries the pen and hover handlers for the
            // whole strip, so entering it stops the close timers.
            Grid bar = new Grid();
            bar.Children.Add(panel);
            bar.MouseUp += pen_MouseUp;
            bar.StylusUp += pen_StylusUp;
            bar.StylusEnter += pen_StylusEnter;
            bar.StylusLeave += pen_StylusLeave;
            bar.MouseEnter += GrdPenStyle_OnMouseEnter;
            bar.MouseLeave += GrdPenStyle_OnMouseLeave;
            // Every strip starts at the canvas origin.
            Canvas.SetLeft(bar, 0);
            Canvas.SetTop(bar, 0);
            // Canvas draws later children on top. Strips are added before DragThumb and the
            // popups, so those cover them where they overlap.
            DragCanvas.Children.Add(bar);
            return bar;
        }

        /// <summary>
        /// 创建弹出控件
        /// </summary>
        private Grid AddPopup(StackPanel panel)
        {
            // Popups start Hidden rather than Collapsed, so they are still measured while
            // invisible.
            Grid popup = new Grid { Visibility = Visibility.Hidden };
            popup.Children.Add(panel);
            popup.MouseEnter += GrdPenStyle_OnMouseEnter;
            popup.MouseLeave += GrdPenStyle_OnMouseLeave;
            // Popups join DragCanvas after DragThumb and sysSetButton, so an open popup draws
            // above the handle.
            DragCanvas.Children.Add(popup);
            return popup;
        }
        #endregion 界面布局

        /// <summary>
        /// The fields follow the Win32 COPYDATASTRUCT order: a pointer-sized dwData, an int cbData
        /// holding the byte count, then lpData.
        /// </summary>
        public struct CopyDataStruct
        {
            public IntPtr dwData;
            public int cbData;
            /// <summary>
            /// LPStr marshals lpData as a pointer to a null-terminated ANSI copy of the string.
            /// </summary>
            [MarshalAs(UnmanagedType.LPStr)]
            public string lpData;
        }
    }
}
