/*
 * Mirrors the ink surface onto a second display and passes pen button presses to the host.
 * InkCanvaseItemAction sets callbacks on ink so that item changes (add, rotate, select, move,
 * resize, text edits and video playback) are replayed on Constant.wSecondPreScreen, and so that
 * the matching edit toolbar is placed just right of the selected item. The pointer handlers copy a
 * stroke in progress onto the second screen point by point through the shared CopyStroke field.
 * When a stroke is finished or erased, the second screen's strokes are replaced by a clone of the
 * whole collection. The stylus handlers use the isStylusDown, isStylusUp and stylusPressure
 * fields, set by tip events and by the first button point, to decide which button events reach
 * M_Action_StylusButtonDown and M_Action_StylusButtonUp.
 */
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Hardcodet.Wpf.TaskbarNotification;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Drawing;
using System.Linq;
using System.Management;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using WinForm = System.Windows.Forms;
using SolreVia.CustomControls;

namespace SolreVia.UserControls
{
    /// <summary>
    /// DesigenPanelControl.xaml 的交互逻辑
    /// </summary>
    public partial class DesigenPanelControl : UserControl
    {
        private delegate void UpdateProgressBarDelegate(DependencyProperty dp, object value);

        #region 笔迹相关事件
        /// <summary>
        /// 笔迹上添加的元素相关事件
        /// </summary>
        private void InkCanvaseItemAction()
        {
            //笔迹添加
            ink.M_ItemAdd = (isAdd) =>
            {
                // Adding and rotating items share one reaction, the SetTwoInkSameXmlData call,
                // whatever flag is passed.
                this.Dispatcher.Invoke(() =>
                {
                    SetTwoInkSameXmlData();
                });
            };

            //媒体元素的旋转
            ink.M_ImgItemRotate = (isAdd) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    SetTwoInkSameXmlData();
                });
            };

            //视频元素状态的改变
            ink.M_VideoItemPlay = (itemId, isPlay) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    // Forwarding happens only while the second screen exists and
                    // Constant.IsShowSameContent is set. Otherwise the event is dropped, and
                    // nothing is queued here for later.
                    if (Constant.wSecondPreScreen != null && Constant.IsShowSameContent)
                    {
                        Constant.wSecondPreScreen.VideoItemPlay(itemId, isPlay);
                    }
                });
            };

            //视频元素进度改变事件
            ink.M_VideoItemPlayUpdatePosition = (itemId, position) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (Constant.wSecondPreScreen != null && Constant.IsShowSameContent)
                    {
                        Constant.wSecondPreScreen.VideoItemPlayUpdatePosition(itemId, position);
                    }
                });
            };

            //笔迹选择
            ink.M_ItemClick = (itemId, mediaType) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (Constant.wSecondPreScreen != null && Constant.IsShowSameContent)
                    {
                        // Items are matched on the second screen only by itemId, so selection,
                        // move, resize and text updates reach the right item only if both screens
                        // use the same ids.
                        Constant.wSecondPreScreen.SelectItem(itemId, mediaType);
                    }
                });
            };

            //笔迹移动
            ink.M_ItemMove = (itemId, mediaType, left, top) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (Constant.wSecondPreScreen != null && Constant.IsShowSameContent)
                    {
                        Constant.wSecondPreScreen.UpdateItemPosition(itemId, mediaType, left, top);
                    }
                });
            };

            //笔迹大小改变
            ink.M_ItemReSize = (itemId, mediaType, width, height) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (Constant.wSecondPreScreen != null && Constant.IsShowSameContent)
                    {
                        Constant.wSecondPreScreen.UpdateItemSize(itemId, mediaType, width, height);
                    }
                });
            };

            //文本属性修改
            ink.M_TextItemUpdate = (itemId, textContent, foreground, fontSize, fontFamily) =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    if (Constant.wSecondPreScreen != null && Constant.IsShowSameContent)
                    {
                        Constant.wSecondPreScreen.TextItemUpdate(itemId, textContent, foreground, fontSize, fontFamily);
                    }
                });
            };

            //笔迹选择状态展现相关界面
            ink.M_ItemSelect = (isItemSelect, mediaType) =>
            {
                // A true flag shows and places the toolbar for mediaType. False hides all four
                // panels at once, whatever the type.
                this.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        if (isItemSelect)
                        {
                            // Item positions are relative to ink, so the ink's own offset is added
                            // to place the toolbars in the surrounding canvas. Canvas.GetLeft and
                            // GetTop return NaN when no offset was set, and NaN is treated as 0.
                            double left = 0;
                            double top = 0;
                            double insetLeft = Canvas.GetLeft(ink);
                            if (double.IsNaN(insetLeft)) insetLeft = 0;
                            double insetTop = Canvas.GetTop(ink);
                            if (double.IsNaN(insetTop)) insetTop = 0;

                            // Type 0 reads SelectedTextItems, 1 reads SelectedItems and 2 reads
                            // SelectedVideoItems, and any other value changes nothing. Only the
                            // first selected item is used. Example: an item at left 100, top 50
                            // with ActualWidth 200, and no ink offset, puts the toolbar at (304,
                            // 50), 4 units right of the item.
                            if (mediaType == 0)
                            {
                                // If the collection for this type is empty, indexing [0] throws
                                // and the catch below leaves the toolbars as they were.
                                left = InkCanvas.GetLeft(ink.SelectedTextItems.ToArray()[0])
                                   + ink.SelectedTextItems.ToArray()[0].ActualWidth + 4 + insetLeft;
                                top = InkCanvas.GetTop(ink.SelectedTextItems.ToArray()[0]) + insetTop;
                                Canvas.SetLeft(TxtOpt, left);
                                Canvas.SetTop(TxtOpt, top);
                                TxtOpt.Visibility = Visibility.Visible;
                            }
                            else if (mediaType == 1)
                            {
                                left = InkCanvas.GetLeft(ink.SelectedItems.ToArray()[0])
                                      + ink.SelectedItems.ToArray()[0].ActualWidth + 4 + insetLeft;
                                top = InkCanvas.GetTop(ink.SelectedItems.ToArray()[0]) + insetTop;
                                Canvas.SetLeft(BrdInkPanel, left);
                                Canvas.SetTop(BrdInkPanel, top);
                                // btnLightSet is moved to the same spot as the image panel but is
                                // kept hidden here.
                                Canvas.SetLeft(btnLightSet, left);
                                Canvas.SetTop(btnLightSet, top);
                                btnLightSet.Visibility = Visibility.Hidden;
                                BrdInkPanel.Visibility = Visibility.Visible;

                            }
                            else if (mediaType == 2)
                            {
                                left = InkCanvas.GetLeft(ink.SelectedVideoItems.ToArray()[0])
                                                 + ink.SelectedVideoItems.ToArray()[0].ActualWidth + 4 + insetLeft;
                                top = InkCanvas.GetTop(ink.SelectedVideoItems.ToArray()[0]) + insetTop;
                                Canvas.SetLeft(MediaOpt, left);
                                Canvas.SetTop(MediaOpt, top);
                                MediaOpt.Visibility = Visibility.Visible;
                            }
                        }
                        else
                        {
                            TxtOpt.Visibility = Visibility.Hidden;
                            MediaOpt.Visibility = Visibility.Hidden;
                            BrdInkPanel.Visibility = Visibility.Hidden;
                            btnLightSet.Visibility = Visibility.Hidden;
                        }
                    }
                    catch (Exception)
                    {
                    }
                });
            };
        }
        #endregion

        #region 自定义属性
        /// <summary>
        /// 双屏同步标识
        /// </summary>
        Boolean hasSameFlag = false;

        /// <summary>
        /// 笔迹属性
        /// </summary>
        private DrawingAttributes drawAttr;
        #endregion

        #region 笔迹在教师端和学生端的路径展现
        private System.Windows.Point endPoint;//笔迹结束点
        private Stroke CopyStroke;//临时建立的笔迹
        /// <summary>
        /// A preview handler runs before the canvas starts the stroke, so drawAttr holds the pen
        /// settings in force when the stroke begins, and the mirrored copy is built with them.
        /// </summary>
        private void ink_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            //按下时隐藏设置属性的面板
            M_Action_ClosePanel(true);

            //获取分享笔迹的属性
            drawAttr = ink.DefaultDrawingAttributes;
        }

        /// <summary>
        /// Mouse-driven mirroring. The e.StylusDevice == null test skips mouse events that WPF
        /// promotes from pen input, so a pen stroke is mirrored once, by ink_PreviewStylusMove, and
        /// not again here.
        /// </summary>
        private void ink_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            //更改笔迹在第二屏的显示
            if (Constant.wSecondPreScreen != null
                && ShowSecondSameScreenButton.IsSelect
                && ink.EditingMode == System.Windows.Controls.InkCanvasEditingMode.Ink
                && e.LeftButton == MouseButtonState.Pressed
                && e.StylusDevice == null)
            {
                endPoint = e.GetPosition(ink);
                // The first move of a drag creates the copy and adds it to the second screen at
                // once. Later moves append points to that same object, so the stroke on the second
                // screen grows while drawing.
                if (CopyStroke == null)
                {
                    StylusPointCollection stylusPointCollections = new StylusPointCollection();
                    stylusPointCollections.Add(new StylusPoint(endPoint.X, endPoint.Y));
                    CopyStroke = new Stroke(stylusPointCollections, drawAttr);
                    Constant.wSecondPreScreen.ink.Strokes.Add(CopyStroke);
                }
                else
                {
                    CopyStroke.StylusPoints.Add(new StylusPoint(endPoint.X, endPoint.Y));
                }
            }
        }

        /// <summary>
        /// Clearing CopyStroke ends the mirrored drag, so the next move starts a new stroke. The
        /// copy stays on the second screen until ink_StrokeCollected replaces the collection.
        /// </summary>
        private void ink_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (CopyStroke == null)
            { return; }
            this.CopyStroke = null;
        }

        private void ink_PreviewStylusDown(object sender, System.Windows.Input.StylusDownEventArgs e)
        {
            //获取分享笔迹的属性
            drawAttr = ink.DefaultDrawingAttributes;
        }

        /// <summary>
        /// Pen version of the mirroring. It needs no pressed-button test because StylusMove, unlike
        /// StylusInAirMove, is raised only while the tip touches the surface.
        /// </summary>
        private void ink_PreviewStylusMove(object sender, System.Windows.Input.StylusEventArgs e)
        {
            //更改笔迹在第二屏的显示
            if (Constant.wSecondPreScreen != null && ShowSecondSameScreenButton.IsSelect && ink.EditingMode == System.Windows.Controls.InkCanvasEditingMode.Ink)
            {
                endPoint = e.GetPosition(ink);
                if (CopyStroke == null)
                {
                    StylusPointCollection stylusPointCollections = new StylusPointCollection();
                    stylusPointCollections.Add(new StylusPoint(endPoint.X, endPoint.Y));
                    CopyStroke = new Stroke(stylusPointCollections, drawAttr);
                    Constant.wSecondPreScreen.ink.Strokes.Add(CopyStroke);
                }
                else
                {
                    CopyStroke.StylusPoints.Add(new StylusPoint(endPoint.X, endPoint.Y));
                }
            }
        }
        private void ink_PreviewStylusUp(object sender, System.Windows.Input.StylusEventArgs e)
        {
            if (CopyStroke == null)
            { return; }
            // Besides ending the copy, the pen path resets endPoint to (0,0); the mouse path
            // leaves it as it was.
            this.endPoint = new System.Windows.Point(0, 0);
            this.CopyStroke = null;
        }

        /// <summary>
        /// Once the real stroke is collected, the second screen drops its live copy and all earlier
        /// strokes and receives a deep clone of the full collection. Both screens then hold equal
        /// but separate strokes, so a later change to one does not alter the other.
        /// </summary>
        private void ink_StrokeCollected(object sender, System.Windows.Controls.InkCanvasStrokeCollectedEventArgs e)
        {
            if (Constant.wSecondPreScreen != null && ShowSecondSameScreenButton.IsSelect)
            {
                Constant.wSecondPreScreen.ink.Strokes.Clear();
                Constant.wSecondPreScreen.ink.Strokes.Add(ink.Strokes.Clone());
            }
        }

        /// <summary>
        /// StrokeErasing is raised before the erase is applied, so this sends the state as it was
        /// just before the erase. ink_StrokeErased below then sends the result.
        /// </summary>
        private void ink_StrokeErasing(object sender, System.Windows.Controls.InkCanvasStrokeErasingEventArgs e)
        {
            if (Constant.wSecondPreScreen != null && ShowSecondSameScreenButton.IsSelect)
            {
                Constant.wSecondPreScreen.ink.Strokes.Clear();
                Constant.wSecondPreScreen.ink.Strokes.Add(ink.Strokes.Clone());
            }
        }

        private void ink_StrokeErased(object sender, RoutedEventArgs e)
        {
            if (Constant.wSecondPreScreen != null && ShowSecondSameScreenButton.IsSelect)
            {
                Constant.wSecondPreScreen.ink.Strokes.Clear();
                Constant.wSecondPreScreen.ink.Strokes.Add(ink.Strokes.Clone());
            }
        }

        /// <summary>
        /// Records the pressure of the first point of the button event. A press reaches the host
        /// only when no tip-down was seen since the last press; after a tip-down, one press is held
        /// back, and the flag is cleared either way. Example: tip down then button down gives no
        /// call, while a later button down with no tip-down between calls
        /// M_Action_StylusButtonDown(true).
        /// </summary>
        private void ink_StylusButtonDown(object sender, System.Windows.Input.StylusButtonEventArgs e)
        {
            if (e.GetStylusPoints(ink).Count > 0)
            {
                stylusPressure = e.GetStylusPoints(ink)[0].PressureFactor;
            }
            if (!isStylusDown)
            {
                M_Action_StylusButtonDown(true);
            }
            isStylusDown = false;
        }

        /// <summary>
        /// With no tip-up since the last release, the host gets M_Action_StylusButtonUp(true).
        /// After a tip-up it gets false only when the recorded pressure is exactly 0, and otherwise
        /// nothing. Pressure and the flag are then reset, so each release judges only the events
        /// since the previous one.
        /// </summary>
        private void ink_StylusButtonUp(object sender, System.Windows.Input.StylusButtonEventArgs e)
        {
            if (!isStylusUp)
            {
                M_Action_StylusButtonUp(true);
            }
            else
            {
                if (stylusPressure == 0)
                {
                    M_Action_StylusButtonUp(false);
                }
            }

            stylusPressure = 0;
            isStylusUp = false;
        }

        private void ink_StylusDown(object sender, System.Windows.Input.StylusDownEventArgs e)
        {
            // Makes ink_StylusButtonDown hold back the next button press.
            isStylusDown = true;
        }

        private void ink_StylusUp(object sender, System.Windows.Input.StylusEventArgs e)
        {
            // Makes ink_StylusButtonUp use the pressure test on the next release.
            isStylusUp = true;
        }
        #endregion
    }
}
