/*
 * Handles the floating toolbar's course, pen, eraser, clear and stop-record clicks. Each button
 * family comes in four variants named X, X2, X3 and X4. The first two place their popup above or
 * below the DragThumb, and the last two place it beside the thumb. Each click handler shows the
 * matching arrow polygon and toggles its popup's Visibility. The pen and eraser handlers then
 * switch the drawing mode through SetPencil or SetEraserStatus. Both record the mode in the static
 * Constant class, mark the same button across all four variants, and either call
 * DesigenPanelControl or configure the ink canvas directly. SetEraserStatus saves the prior mode
 * in Constant.preStatus, and BtnClear_Click uses it to restore pen or cursor mode after clearing
 * strokes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using SolreVia.CustomControls;
using SolreVia.Common;
using SolreVia.Model;
using ImageFileExtension = SolreVia.Common.ImageFileExtension;
using DesignItem = SolreVia.CustomControls.DesignItem;
using RotateAdorner = SolreVia.CustomControls.RotateAdorner;
using System.Windows.Ink;
using SolreVia.Enum;

namespace SolreVia
{
    public partial class DragWindow
    {
        #region 录课

        #region 屏幕录制


        /// <summary>
        /// 当点击录制按钮
        /// </summary>
        private void RecordButton_Click(object sender, RoutedEventArgs e)
        {
            // Other panels are closed before this popup is toggled, so the record handler starts
            // from a state where only its own popup can open.
            CloseCustomPanel();
            CloseSysSetPanel();
            CloseBtnClear();
            // The handler expects e.Source to be a PanelButton, because the result of the as-cast
            // is used without a null check on the next line.
            var btnRecord = e.Source as PanelButton;
            // A click on an already selected record button stops recording and returns, so the
            // popup is never toggled in that state.
            if (btnRecord.IsSelect)
            {
                StopRecord();
                return;
            }
            // Dispatch is by the control's Name string; a name not listed here matches no case and
            // nothing further happens.
            switch (btnRecord.Name)
            {
                case "UseModelButton":
                    {
                        // The popup works as a toggle: when hidden it is positioned and shown,
                        // otherwise it is only hidden, with no repositioning.
                        if (PopLuKeTool.Visibility == Visibility.Hidden)
                        {
                            var dgLeft = Canvas.GetLeft(DragThumb);
                            var dgTop = Canvas.GetTop(DragThumb);
                            // A thumb more than 113 units from the canvas top has room above it,
                            // so the popup goes above with the Up polygon; otherwise it goes below
                            // with the Down polygon.
                            if (dgTop > 113)
                            {
                                PolygonUpCourse.Visibility = Visibility.Visible;
                                PolygonDownCourse.Visibility = Visibility.Hidden;
                                PolygonLeftCourse.Visibility = Visibility.Hidden;
                                PolygonRightCourse.Visibility = Visibility.Hidden;
                                // Centres the popup on x = dgLeft + 4.5 button widths + thumb
                                // width, then moves it 4 right. For example, dgLeft 200, button
                                // 40, thumb 20 and popup 100 give 200 + 200 + 20 - 20 - 50 + 4 =
                                // 354.
                                Canvas.SetLeft(PopLuKeTool, dgLeft + UseModelButton.ActualWidth * 5 + DragThumb.ActualWidth - UseModelButton.ActualWidth / 2 - PopLuKeTool.ActualWidth/2+4);
                                // Places the popup's bottom edge 4 units above the thumb's top
                                // edge.
                                Canvas.SetTop(PopLuKeTool, dgTop - PopLuKeTool.ActualHeight - 4);
                            }
                            else
                            {
                                PolygonUpCourse.Visibility = Visibility.Hidden;
                                PolygonDownCourse.Visibility = Visibility.Visible;
                                PolygonLeftCourse.Visibility = Visibility.Hidden;
                                PolygonRightCourse.Visibility = Visibility.Hidden;
                                Canvas.SetLeft(PopLuKeTool, dgLeft + UseModelButton.ActualWidth * 5 + DragThumb.ActualWidth - UseModelButton.ActualWidth / 2 - PopLuKeTool.ActualWidth/2+4);
                                // Below the thumb, the popup's top edge sits 4 units under the
                                // thumb's bottom edge.
                                Canvas.SetTop(PopLuKeTool, dgTop + DragThumb.ActualHeight + 4);
                            }

                            // OpenCloseFunction(true) is called only on the opening path; the
                            // hiding branch does not call it.
                            PopLuKeTool.Visibility = Visibility.Visible;
                            OpenCloseFunction(true);
                        }
                        else
                        {
                            PopLuKeTool.Visibility = Visibility.Hidden;
                        }
                        break;
                    }
                case "UseModelButton2":
                    {
                        if (PopLuKeTool.Visibility == Visibility.Hidden)
                        {
                            var dgLeft = Canvas.GetLeft(DragThumb);
                            var dgTop = Canvas.GetTop(DragThumb);
                            // This variant uses the same vertical threshold as UseModelButton, but
                            // mirrors the horizontal offset to the left of the thumb.
                            if (dgTop > 113)
                            {
                                PolygonUpCourse.Visibility = Visibility.Visible;
                                PolygonDownCourse.Visibility = Visibility.Hidden;
                                PolygonLeftCourse.Visibility = Visibility.Hidden;
                                PolygonRightCourse.Visibility = Visibility.Hidden;
                                // Centres the popup on a point 4.5 button widths left of the
                                // thumb's left edge, then moves it 4 further left. For example,
                                // dgLeft 600, button 40 and popup 100 give 600 - 200 + 20 - 50 - 4
                                // = 366.
                                Canvas.SetLeft(PopLuKeTool, dgLeft - UseModelButton.ActualWidth * 5 + UseModelButton.ActualWidth / 2 - PopLuKeTool.ActualWidth/2-4);
                                Canvas.SetTop(PopLuKeTool, dgTop - PopLuKeTool.ActualHeight - 4);
                            }
                            else
                            {
                                PolygonUpCourse.Visibility = Visibility.Hidden;
                                PolygonDownCourse.Visibility = Visibility.Visible;
                                PolygonLeftCourse.Visibility = Visibility.Hidden;
                                PolygonRightCourse.Visibility = Visibility.Hidden;
                                Canvas.SetLeft(PopLuKeTool, dgLeft - UseModelButton.ActualWidth * 5 + UseModelButton.ActualWidth / 2 - PopLuKeTool.ActualWidth / 2 - 4);
                                Canvas.SetTop(PopLuKeTool, dgTop + DragThumb.ActualHeight + 4);
                            }

                            PopLuKeTool.Visibility = Visibility.Visible;
                            OpenCloseFunction(true);
                        }
                        else
                        {
                            PopLuKeTool.Visibility = Visibility.Hidden;
                        }
                        break;
                    }
                case "UseModelButton3":
                    {
                        if (PopLuKeTool.Visibility == Visibility.Hidden)
                        {
                            var dgLeft = Canvas.GetLeft(DragThumb);
                            var dgTop = Canvas.GetTop(DragThumb);
                            // The side variants test the horizontal position instead. A thumb
                            // closer than 100 units to the left edge gets the popup on its right
                            // with the Left polygon; otherwise the popup goes on its left with the
                            // Right polygon.
                            if (dgLeft < 100)
                            {
                                PolygonUpCourse.Visibility = Visibility.Hidden;
                                PolygonDownCourse.Visibility = Visibility.Hidden;
                                PolygonLeftCourse.Visibility = Visibility.Visible;
                                PolygonRightCourse.Visibility = Visibility.Hidden;
                                // Puts the popup's left edge 5 units past the thumb's right edge.
                                Canvas.SetLeft(PopLuKeTool, dgLeft + DragThumb.ActualWidth + 5);
                                // Vertical centring uses button heights: dgTop + 4.5 heights +
                                // thumb height - half the popup height - 20. For example, dgTop
                                // 100, button 40, thumb 20 and popup 80 give 100 + 200 + 20 - 20 -
                                // 40 - 20 = 240.
                                Canvas.SetTop(PopLuKeTool, dgTop + UseModelButton.ActualHeight * 5 + DragThumb.ActualHeight - UseModelButton.ActualHeight / 2 - PopLuKeTool.ActualHeight / 2 - 20);
                            }
                            else
                            {
                                PolygonUpCourse.Visibility = Visibility.Hidden;
                                PolygonDownCourse.Visibility = Visibility.Hidden;
                                PolygonLeftCourse.Visibility = Visibility.Hidden;
                                PolygonRightCourse.Visibility = Visibility.Visible;
                                // The popup's right edge ends 5 units before the thumb's left
                                // edge.
                                Canvas.SetLeft(PopLuKeTool, dgLeft - PopLuKeTool.ActualWidth - 5);
                                Canvas.SetTop(PopLuKeTool, dgTop + UseModelButton.ActualHeight * 5 + DragThumb.ActualHeight - UseModelButton.ActualHeight / 2 - PopLuKeTool.ActualHeight / 2 - 20);
                            }
                            PopLuKeTool.Visibility = Visibility.Visible;
                            OpenCloseFunction(true);
                        }
                        else
                        {
                            PopLuKeTool.Visibility = Visibility.Hidden;
                        }
                        break;
                    }
                case "UseModelButton4":
                    {
                        if (PopLuKeTool.Visibility == Visibility.Hidden)
                        {
                            var dgLeft = Canvas.GetLeft(DragThumb);
                            var dgTop = Canvas.GetTop(DragThumb);
                            // Same 100-unit left-edge test as UseModelButton3; only the vertical
                            // formula and the 4-unit gap differ.
                            if (dgLeft < 100)
                            {
                                PolygonUpCourse.Visibility = Visibility.Hidden;
                                PolygonDownCourse.Visibility = Visibility.Hidden;
                                PolygonLeftCourse.Visibility = Visibility.Visible;
                                PolygonRightCourse.Visibility = Visibility.Hidden;
                                Canvas.SetLeft(PopLuKeTool, dgLeft + DragThumb.ActualWidth + 4);
                                // Centres on a point 4.5 button heights above the thumb top, then
                                // moves it down 20. For example, dgTop 500, button 40 and popup 80
                                // give 500 - 200 + 20 - 40 + 20 = 300.
                                Canvas.SetTop(PopLuKeTool, dgTop - UseModelButton.ActualHeight * 5 + UseModelButton.ActualHeight / 2 - PopLuKeTool.ActualHeight / 2 + 20);
                            }
                            else
                            {
                                PolygonUpCourse.Visibility = Visibility.Hidden;
                                PolygonDownCourse.Visibility = Visibility.Hidden;
                                PolygonLeftCourse.Visibility = Visibility.Hidden;
                                PolygonRightCourse.Visibility = Visibility.Visible;
                                // A 4-unit gap here versus 5 in the UseModelButton3 branch.
                                Canvas.SetLeft(PopLuKeTool, dgLeft - PopLuKeTool.ActualWidth - 4);
                                Canvas.SetTop(PopLuKeTool, dgTop - UseModelButton.ActualHeight * 5 + UseModelButton.ActualHeight / 2 - PopLuKeTool.ActualHeight / 2 + 20);
                            }
                            PopLuKeTool.Visibility = Visibility.Visible;
                            OpenCloseFunction(true);
                        }
                        else
                        {
                            PopLuKeTool.Visibility = Visibility.Hidden;
                        }
                        break;
                    }
            }
        }

        #endregion

        #endregion

        #region 画布

        #region 画笔设置

        /// <summary>
        /// 点击画笔
        /// </summary>
        private void PencilButton_Click(object sender, RoutedEventArgs e)
        {
            // The clear popup is closed here, but CloseCustomPanel is not called, unlike in the
            // record handler.
            CloseCoursePanel();
            CloseSysSetPanel();
            CloseBtnClear();
            // The source must be a Button with one of the four pencil names; any other control
            // makes the as-cast null, and Name then throws.
            var btnClear = e.Source as Button;
            switch (btnClear.Name)
            {
                #region 画笔

                case "PencilButton":
                    {
                        if (PopPenStyle.Visibility == Visibility.Hidden)
                        {
                            var dgLeft = Canvas.GetLeft(DragThumb);
                            var dgTop = Canvas.GetTop(DragThumb);
                            // The horizontal pen popup uses fixed offsets rather than measured
                            // sizes: 50 right of the thumb, and 120 above or 68 below it, chosen
                            // by the same 113 threshold.
                            if (dgTop > 113)
                            {
                                PolygonUpPen.Visibility = Visibility.Visible;
                                PolygonDownPen.Visibility = Visibility.Hidden;
                                Canvas.SetLeft(PopPenStyle, dgLeft + 50);
                                Canvas.SetTop(PopPenStyle, dgTop - 120);
                            }
                            else
                            {
                                PolygonUpPen.Visibility = Visibility.Hidden;
                                PolygonDownPen.Visibility = Visibility.Visible;
                                Canvas.SetLeft(PopPenStyle, dgLeft + 50);
                                Canvas.SetTop(PopPenStyle, dgTop + 68);
                            }

                            PopPenStyle.Visibility = Visibility.Visible;
                            // The selection marks are refreshed each time the popup is opened,
                            // after it becomes visible.
                            SetPencilColorAndLineSelect();
                            OpenCloseFunction(true);
                        }
                        else
                        {
                            PopPenStyle.Visibility = Visibility.Hidden;
                        }

                        break;
                    }
                case "PencilButton2":
                    {
                        if (PopPenStyle.Visibility == Visibility.Hidden)
                        {
                            var dgLeft = Canvas.GetLeft(DragThumb);
                            var dgTop = Canvas.GetTop(DragThumb);
                            if (dgTop > 113)
                            {
                                PolygonUpPen.Visibility = Visibility.Visible;
                                PolygonDownPen.Visibility = Visibility.Hidden;
                                // Mirrors the first variant by placing the popup 220 units left of
                                // the thumb instead of 50 right.
                                Canvas.SetLeft(PopPenStyle, dgLeft - 220);
                                Canvas.SetTop(PopPenStyle, dgTop - 120);
                            }
                            else
                            {
                                PolygonUpPen.Visibility = Visibility.Hidden;
                                PolygonDownPen.Visibility = Visibility.Visible;
                                Canvas.SetLeft(PopPenStyle, dgLeft - 220);
                                Canvas.SetTop(PopPenStyle, dgTop + 68);
                            }

                            PopPenStyle.Visibility = Visibility.Visible;
                            SetPencilColorAndLineSelect();
                            OpenCloseFunction(true);
                        }
                        else
                        {
                            PopPenStyle.Visibility = Visibility.Hidden;
                        }

                        break;
                    }
                // The side variants share a second popup, PopPenStyle2, with its own Left/Right
                // polygons, so its visibility is toggled independently of PopPenStyle.
                case "PencilButton3":
                    {
                        if (PopPenStyle2.Visibility == Visibility.Hidden)
                        {
                            var dgLeft = Canvas.GetLeft(DragThumb);
                            var dgTop = Canvas.GetTop(DragThumb);
                            // Near the left edge (under 100), the popup sits 72 right of the
                            // thumb; otherwise it sits 120 to its left.
                            if (dgLeft < 100)
                            {
                                PolygonLeftPen.Visibility = Visibility.Visible;
                                PolygonRightPen.Visibility = Visibility.Hidden;
                                Canvas.SetLeft(PopPenStyle2, dgLeft + 72);
                                Canvas.SetTop(PopPenStyle2, dgTop + 40);
                            }
                            else
                            {
                                PolygonLeftPen.Visibility = Visibility.Hidden;
                                PolygonRightPen.Visibility = Visibility.Visible;
                                Canvas.SetLeft(PopPenStyle2, dgLeft - 120);
                                Canvas.SetTop(PopPenStyle2, dgTop + 40);
                            }
                            PopPenStyle2.Visibility = Visibility.Visible;
                            SetPencilColorAndLineSelect();
                            OpenCloseFunction(true);
                        }
                        else
                        {
                            PopPenStyle2.Visibility = Visibility.Hidden;
                        }

                        break;
                    }
                case "PencilButton4":
                    {
                        if (PopPenStyle2.Visibility == Visibility.Hidden)
                        {
                            var dgLeft = Canvas.GetLeft(DragThumb);
                            var dgTop = Canvas.GetTop(DragThumb);
                            if (dgLeft < 100)
                            {
                                PolygonLeftPen.Visibility = Visibility.Visible;
                                PolygonRightPen.Visibility = Visibility.Hidden;
                                Canvas.SetLeft(PopPenStyle2, dgLeft + 72);
                                // The fourth variant lifts the popup 200 above the thumb top,
                                // while the third places it 40 below.
                                Canvas.SetTop(PopPenStyle2, dgTop - 200);
                            }
                            else
                            {
                                PolygonLeftPen.Visibility = Visibility.Hidden;
                                PolygonRightPen.Visibility = Visibility.Visible;
                                Canvas.SetLeft(PopPenStyle2, dgLeft - 120);
                                Canvas.SetTop(PopPenStyle2, dgTop - 200);
                            }
                            PopPenStyle2.Visibility = Visibility.Visible;
                            SetPencilColorAndLineSelect();
                            OpenCloseFunction(true);
                        }
                        else
                        {
                            PopPenStyle2.Visibility = Visibility.Hidden;
                        }

                        break;
                    }
                #endregion
            }
            // SetPencil runs after every click, including the one that hides the popup and any
            // unmatched name, so the pencil button always leaves the canvas in pen mode.
            SetPencil();
        }

        /// <summary>
        /// 细
        /// </summary>
        private void penline1_Click(object sender, RoutedEventArgs e)
        {
            // Every width handler follows the same order: store the width type, refresh the
            // selection marks, store the numeric width, then apply it through SetPencil.
            Constant.pencilLineType = PencilLineType.Thin;
            SetPencilColorAndLineSelect();
            // The numeric width becomes both the stroke Width and Height in SetPencil, giving a
            // round 1-unit tip here.
            Constant.pencilLine = 1;
            SetPencil();
        }

        /// <summary>
        /// 细2
        /// </summary>
        private void penline2_Click(object sender, RoutedEventArgs e)
        {
            Constant.pencilLineType = PencilLineType.Thin2;
            SetPencilColorAndLineSelect();
            // Thin2 maps to a 2-unit stroke.
            Constant.pencilLine = 2;
            SetPencil();
        }

        /// <summary>
        /// 中
        /// </summary>
        private void penline3_Click(object sender, RoutedEventArgs e)
        {
            Constant.pencilLineType = PencilLineType.Medium;
            SetPencilColorAndLineSelect();
            // Medium maps to a 3-unit stroke.
            Constant.pencilLine = 3;
            SetPencil();
        }

        /// <summary>
        /// 粗
        /// </summary>
        private void penline4_Click(object sender, RoutedEventArgs e)
        {
            Constant.pencilLineType = PencilLineType.Thick;
            SetPencilColorAndLineSelect();
            // Thick maps to 5, so no handler here produces a width of 4.
            Constant.pencilLine = 5;
            SetPencil();
        }

        /// <summary>
        /// 粗2
        /// </summary>
        private void penline5_Click(object sender, RoutedEventArgs e)
        {
            Constant.pencilLineType = PencilLineType.Thick2;
            SetPencilColorAndLineSelect();
            // Thick2 maps to the widest stroke these handlers set, 6 units.
            Constant.pencilLine = 6;
            SetPencil();
        }

        /// <summary>
        /// 黑
        /// </summary>
        private void pencolorBlack_Click(object sender, RoutedEventArgs e)
        {
            // The color handlers keep two values in step: the enum drives the selection marks, and
            // the Colors value is what SetPencil gives the pen.
            Constant.pencilColorType = PencilColorType.Black;
            SetPencilColorAndLineSelect();
            Constant.pencilColor = Colors.Black;
            SetPencil();
        }

        /// <summary>
        /// 白
        /// </summary>
        private void pencolorWhite_Click(object sender, RoutedEventArgs e)
        {
            Constant.pencilColorType = PencilColorType.White;
            SetPencilColorAndLineSelect();
            // The white pen color matches the near-invisible white canvas background set in
            // SetPencil, but that background is drawn at 0.01 opacity.
            Constant.pencilColor = Colors.White;
            SetPencil();
        }

        /// <summary>
        /// 红
        /// </summary>
        private void pencolorRed_Click(object sender, RoutedEventArgs e)
        {
            Constant.pencilColorType = PencilColorType.Red;
            SetPencilColorAndLineSelect();
            // Like every color handler, this one calls SetPencil, so choosing a color also
            // switches back to pen mode.
            Constant.pencilColor = Colors.Red;
            SetPencil();
        }

        /// <summary>
        /// 绿
        /// </summary>
        private void pencolorGreen_Click(object sender, RoutedEventArgs e)
        {
            Constant.pencilColorType = PencilColorType.Green;
            SetPencilColorAndLineSelect();
            Constant.pencilColor = Colors.Green;
            SetPencil();
        }

        /// <summary>
        /// 蓝
        /// </summary>
        private void pencolorBlue_Click(object sender, RoutedEventArgs e)
        {
            Constant.pencilColorType = PencilColorType.Blue;
            SetPencilColorAndLineSelect();
            Constant.pencilColor = Colors.Blue;
            SetPencil();
        }

        /// <summary>
        /// 绘图设置
        /// </summary>
        public void SetPencil()
        {
            // The status is overwritten without touching preStatus, so a later clear restores
            // whatever mode SetEraserStatus last saved.
            Constant.curStatus = CursorStatus.Pen;
            //设置绘图
            MouseButton.IsSelect = false;
            // All four variants of each button family are kept in the same state, so the visible
            // set shows pen selected and mouse and eraser not selected.
            MouseButton2.IsSelect = false;
            MouseButton3.IsSelect = false;
            MouseButton4.IsSelect = false;
            EraserButton.IsSelect = false;
            EraserButton2.IsSelect = false;
            EraserButton3.IsSelect = false;
            EraserButton4.IsSelect = false;
            PencilButton.IsSelect = true;
            PencilButton2.IsSelect = true;
            PencilButton3.IsSelect = true;
            PencilButton4.IsSelect = true;

            // With the design panel open, only width and color are passed to DesigenPanelControl,
            // and the main ink canvas keeps its current mode and attributes.
            if (Constant.IsDesignPanelOpen)
            {
                DesigenPanelControl.SetPenStatus(Constant.pencilLine, Constant.pencilColor);
            }
            else
            {
                // With UseCustomCursor true, the InkCanvas shows its Cursor property instead of
                // its own editing cursor, so the next lines choose that cursor.
                ink.UseCustomCursor = true;
                ink.UpdateLayout();
                // Cursors.Pen is the fallback when no custom pen cursor has been loaded into
                // Constant.penCursor.
                if (Constant.penCursor != null)
                {
                    ink.Cursor = Constant.penCursor;
                }
                else
                {
                    ink.Cursor = Cursors.Pen;
                }


                // A brush is created first so the SetValue calls below have a target. White at
                // 0.01 opacity keeps the whole canvas hit-testable for stylus and mouse input,
                // while what lies beneath stays visible.
                if (ink.Background == null)
                    ink.Background = new SolidColorBrush(Colors.White);
                ink.Background.SetValue(SolidColorBrush.ColorProperty, Colors.White);
                ink.Background.SetValue(Brush.OpacityProperty, 0.01);


                // Ink mode makes the canvas collect new strokes from pointer input.
                ink.EditingMode = InkCanvasEditingMode.Ink;
                // A fresh DrawingAttributes object replaces the defaults on each call. It applies
                // only to strokes drawn afterwards; existing strokes keep their own attributes.
                var penAtrr = new DrawingAttributes();
                penAtrr.Width = Constant.pencilLine;
                penAtrr.Height = Constant.pencilLine;
                penAtrr.Color = Constant.pencilColor;
                // The elliptical tip with equal width and height draws round strokes, and
                // FitToCurve smooths them into curves.
                penAtrr.StylusTip = StylusTip.Ellipse;
                penAtrr.FitToCurve = true;
                ink.DefaultDrawingAttributes = penAtrr;
            }


        }
        #endregion

        #region 橡皮擦设置


        /// <summary>
        /// 点击橡皮
        /// </summary>
        private void EraserButton_Click(object sender, RoutedEventArgs e)
        {
            // Unlike the pen and record handlers, this one does not call CloseBtnClear; instead it
            // closes the custom panel along with the course and system panels.
            CloseCustomPanel();
            CloseCoursePanel();
            CloseSysSetPanel();
            // The source must be a Button named for one of the four eraser variants; other names
            // skip the switch but still enter eraser mode below.
            var btnClear = e.Source as Button;
            switch (btnClear.Name)
            {
                #region 清除界面

                case "EraserButton":
                    {
                        if (PopClear.Visibility == Visibility.Hidden)
                        {
                            var dgLeft = Canvas.GetLeft(DragThumb);
                            var dgTop = Canvas.GetTop(DragThumb);
                            // The same 113-unit threshold as the other toolbars decides above or
                            // below, but the offsets are measured in BtnClear sizes.
                            if (dgTop > 113)
                            {
                                PolygonUpClear.Visibility = Visibility.Visible;
                                PolygonDownClear.Visibility = Visibility.Hidden;
                                PolygonRightClear.Visibility = Visibility.Hidden;
                                PolygonLeftClear.Visibility = Visibility.Hidden;
                                // The popup's left edge is three clear-button widths right of the
                                // thumb; a 40-wide button puts it at dgLeft + 120.
                                Canvas.SetLeft(PopClear, dgLeft + BtnClear.ActualWidth * 3);
                                // The popup's top is one clear-button height plus 8 above the
                                // thumb top.
                                Canvas.SetTop(PopClear, dgTop - BtnClear.ActualHeight - 8);
                            }
                            else
                            {
                                PolygonUpClear.Visibility = Visibility.Hidden;
                                PolygonDownClear.Visibility = Visibility.Visible;
                                PolygonRightClear.Visibility = Visibility.Hidden;
                                PolygonLeftClear.Visibility = Visibility.Hidden;
                                Canvas.SetLeft(PopClear, dgLeft + BtnClear.ActualWidth * 3);
                                // Below the thumb, the popup's top is one clear-button height plus
                                // 4 under the thumb's top edge.
                                Canvas.SetTop(PopClear, dgTop + BtnClear.ActualHeight + 4);
                            }

                            PopClear.Visibility = Visibility.Visible;
                            OpenCloseFunction(true);
                        }
                        else
                        {
                            PopClear.Visibility = Visibility.Hidden;
                        }

                        break;
                    }
                case "EraserButton2":
                    {
                        if (PopClear.Visibility == Visibility.Hidden)
                        {
                            var dgLeft = Canvas.GetLeft(DragThumb);
                            var dgTop = Canvas.GetTop(DragThumb);
                            if (dgTop > 113)
                            {
                                PolygonUpClear.Visibility = Visibility.Visible;
                                PolygonDownClear.Visibility = Visibility.Hidden;
                                PolygonRightClear.Visibility = Visibility.Hidden;
                                PolygonLeftClear.Visibility = Visibility.Hidden;
                                // Mirrors the first variant by placing the popup three button
                                // widths plus 4 left of the thumb.
                                Canvas.SetLeft(PopClear, dgLeft - BtnClear.ActualWidth * 3 - 4);
                                Canvas.SetTop(PopClear, dgTop - BtnClear.ActualHeight - 8);
                            }
                            else
                            {
                                PolygonUpClear.Visibility = Visibility.Hidden;
                                PolygonDownClear.Visibility = Visibility.Visible;
                                PolygonRightClear.Visibility = Visibility.Hidden;
                                PolygonLeftClear.Visibility = Visibility.Hidden;
                                Canvas.SetLeft(PopClear, dgLeft - BtnClear.ActualWidth * 3 - 4);
                                Canvas.SetTop(PopClear, dgTop + BtnClear.ActualHeight + 4);
                            }

                            PopClear.Visibility = Visibility.Visible;
                            OpenCloseFunction(true);
                        }
                        else
                        {
                            PopClear.Visibility = Visibility.Hidden;
                        }
                        break;
                    }
                case "EraserButton3":
                    {
                        if (PopClear.Visibility == Visibility.Hidden)
                        {
                            var dgLeft = Canvas.GetLeft(DragThumb);
                            var dgTop = Canvas.GetTop(DragThumb);
                            // Near the left edge (under 100), the popup goes right of the thumb
                            // with the Left polygon; otherwise it goes left with the Right
                            // polygon.
                            if (dgLeft < 100)
                            {
                                PolygonUpClear.Visibility = Visibility.Hidden;
                                PolygonDownClear.Visibility = Visibility.Hidden;
                                PolygonRightClear.Visibility = Visibility.Hidden;
                                PolygonLeftClear.Visibility = Visibility.Visible;
                                Canvas.SetLeft(PopClear, dgLeft + BtnClear.ActualWidth + 8);
                                // The right-side branch derives its top from the button height, 3
                                // heights - 8, so a 40-high button gives dgTop + 112.
                                Canvas.SetTop(PopClear, dgTop + BtnClear.ActualHeight * 3 - 8);
                            }
                            else
                            {
                                PolygonUpClear.Visibility = Visibility.Hidden;
                                PolygonDownClear.Visibility = Visibility.Hidden;
                                PolygonRightClear.Visibility = Visibility.Visible;
                                PolygonLeftClear.Visibility = Visibility.Hidden;
                                Canvas.SetLeft(PopClear, dgLeft - BtnClear.ActualWidth - 12);
                                // The left-side branch uses a fixed 182 offset instead of a
                                // measured one, so its vertical position does not follow the
                                // button height.
                                Canvas.SetTop(PopClear, dgTop + 186 - 4);
                            }
                            PopClear.Visibility = Visibility.Visible;
                            OpenCloseFunction(true);
                        }
                        else
                        {
                            PopClear.Visibility = Visibility.Hidden;
                        }
                        break;
                    }
                case "EraserButton4":
                    {
                        if (PopClear.Visibility == Visibility.Hidden)
                        {
                            var dgLeft = Canvas.GetLeft(DragThumb);
                            var dgTop = Canvas.GetTop(DragThumb);
                            if (dgLeft < 100)
                            {
                                PolygonUpClear.Visibility = Visibility.Hidden;
                                PolygonDownClear.Visibility = Visibility.Hidden;
                                PolygonRightClear.Visibility = Visibility.Hidden;
                                PolygonLeftClear.Visibility = Visibility.Visible;
                                Canvas.SetLeft(PopClear, dgLeft + BtnClear.ActualWidth + 10);
                                // The fourth variant places the popup 188 above the thumb top in
                                // both branches; only the horizontal side changes.
                                Canvas.SetTop(PopClear, dgTop - 180 - 8);
                            }
                            else
                            {
                                PolygonUpClear.Visibility = Visibility.Hidden;
                                PolygonDownClear.Visibility = Visibility.Hidden;
                                PolygonRightClear.Visibility = Visibility.Visible;
                                PolygonLeftClear.Visibility = Visibility.Hidden;
                                Canvas.SetLeft(PopClear, dgLeft - BtnClear.ActualWidth - 10);
                                Canvas.SetTop(PopClear, dgTop - 180 - 8);
                            }
                            PopClear.Visibility = Visibility.Visible;
                            OpenCloseFunction(true);
                        }
                        else
                        {
                            PopClear.Visibility = Visibility.Hidden;
                        }

                        break;
                    }
                #endregion
            }


            // Eraser mode is applied after every click, including the one that hides the popup.
            SetEraserStatus();



        }

        /// <summary>
        /// Puts the toolbar and the active canvas into point-erase mode, saving the prior mode so
        /// BtnClear_Click can return to it.
        /// </summary>
        private void SetEraserStatus()
        {
            // preStatus is saved only when entering eraser mode from another mode. For example,
            // Pen, then eraser, then eraser again leaves preStatus as Pen rather than Eraser.
            if(Constant.curStatus!= CursorStatus.Eraser)
            {
                Constant.preStatus = Constant.curStatus;
            }
            Constant.curStatus = CursorStatus.Eraser;
            MouseButton.IsSelect = false;
            MouseButton2.IsSelect = false;
            MouseButton3.IsSelect = false;
            MouseButton4.IsSelect = false;
            EraserButton.IsSelect = true;
            EraserButton2.IsSelect = true;
            EraserButton3.IsSelect = true;
            EraserButton4.IsSelect = true;
            PencilButton.IsSelect = false;
            PencilButton2.IsSelect = false;
            PencilButton3.IsSelect = false;
            PencilButton4.IsSelect = false;


            // With the design panel open, erasing is delegated to DesigenPanelControl and the main
            // ink canvas is left untouched.
            if (Constant.IsDesignPanelOpen)
            {
                DesigenPanelControl.SetEraser();
            }
            else
            {
                // The same near-transparent white background as in pen mode keeps the canvas
                // hit-testable while erasing.
                if (ink.Background == null)
                    ink.Background = new SolidColorBrush(Colors.White);
                ink.Background.SetValue(SolidColorBrush.ColorProperty, Colors.White);
                ink.Background.SetValue(Brush.OpacityProperty, 0.01);
                

                // EraseByPoint removes only the parts of strokes under the eraser shape, splitting
                // strokes, rather than deleting whole strokes.
                ink.EditingMode = InkCanvasEditingMode.EraseByPoint;

                ink.UseCustomCursor = false;
                ink.UpdateLayout();
                if (Constant.eraserCur != null)
                {
                    // A custom eraser cursor is paired with a 50 by 65 rectangular shape, drawn
                    // with no rotation.
                    var stylus = new RectangleStylusShape(50, 65, 0);
                    ink.EraserShape = stylus;
                    ink.UseCustomCursor = true;
                    ink.Cursor = Constant.eraserCur;
                }
                else
                {
                    // Without a custom cursor, a 50 by 65 ellipse is used, and UseCustomCursor
                    // stays false so the InkCanvas shows its own eraser cursor.
                    var stylus = new EllipseStylusShape(50, 65, 0);
                    ink.EraserShape = stylus;
                    ink.UseCustomCursor = false;
                }
            }
        }
        #endregion

        #region 清除画布


        /// <summary>
        /// Clears strokes on the active surface, optionally on the second screen, and then returns
        /// to the mode saved before eraser mode.
        /// </summary>
        private void BtnClear_Click(object sender, RoutedEventArgs e)
        {
            // The second screen's strokes are cleared only when that window exists and the design
            // panel's ShowSecondSameScreenButton is selected, whether or not the design panel is
            // open.
            if (Constant.wSecondPreScreen != null)
            {
                if (DesigenPanelControl.ShowSecondSameScreenButton.IsSelect)
                {
                    Constant.wSecondPreScreen.ink.Strokes.Clear();
                }
            }
            // Exactly one main surface is cleared: the design panel's ink when it is open,
            // otherwise this window's canvas.
            if (Constant.IsDesignPanelOpen)
            {
                DesigenPanelControl.ClearInk();
            }
            else
            {
                ClearScreen();
            }
            // Only saved Pen and Cursor modes are restored; any other saved value leaves the
            // current mode unchanged. preStatus is written only by SetEraserStatus.
            switch (Constant.preStatus)
            {
                case CursorStatus.Pen:
                    SetPencil();
                    break;
                case CursorStatus.Cursor:
                    SetCursorStatus();
                    break;
            }
            // The clear popup is closed last, after the mode has been restored.
            CloseBtnClear();
        }

        /// <summary>
        /// A failure while clearing is logged with its message and swallowed, so BtnClear_Click
        /// still goes on to restore the previous mode.
        /// </summary>
        private void ClearScreen()
        {
            try
            {
                ink.Strokes.Clear();
            }
            catch (Exception ex)
            {
                LogHelper.Info("清屏出现错误：" + ex.Message);
            }
        }
        #endregion

        #region 接触录制
        /// <summary>
        /// Stops recording directly, without checking selection state, unlike RecordButton_Click,
        /// which stops only when its button is selected.
        /// </summary>
        private void StopReCordButton_Click(object sender, RoutedEventArgs e)
        {
            StopRecord();
        }
        #endregion
        #endregion
    }
}
