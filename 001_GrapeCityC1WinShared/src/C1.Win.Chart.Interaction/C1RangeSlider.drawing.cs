/*
 * Paints the slider. DrawSlider sizes the working area from the client rectangle minus Padding and
 * runs the two-pass geometry from the shape file. It then draws focus cues, the track bar, the
 * selected area and the thumbs in that order, each over the one before. Colors come from the style
 * collection and depend on the enabled, hot and pressed flags set by the input handlers. A second
 * DrawSlider overload renders the same picture into a bitmap and hands it to a chart render
 * engine.
 */
using C1.Chart;
using C1.Win.Chart;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Orientation = System.Windows.Forms.Orientation;

namespace C1.Win.Chart.Interaction
{
    partial class C1RangeSlider
    {
        #region Drawing methods
        protected void DrawSlider(Graphics g)
        {
            // Example: a 220x30 client area with zero Padding gives a 220x30 working area. Padding
            // larger than the control still leaves 5x5.
            _workingArea = new Rectangle(
                ClientRectangle.X + Padding.Left,
                ClientRectangle.Y + Padding.Top,
                Math.Max(_minWidth, ClientRectangle.Width - (Padding.Left + Padding.Right)),
                Math.Max(_minHeight, ClientRectangle.Height - (Padding.Top + Padding.Bottom))
            );

            // The order matters. The first pass fills the preview rectangles, and
            // CreateThumbsShapes builds paths from them and then runs the second pass. All drawing
            // below reads the second-pass rectangles.
            CalculateThumbsRects(false);
            CreateThumbsShapes();

            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The whole-control focus rectangle appears only when no thumb holds focus and focus
            // cues are enabled.
            if (ShowFocusCues && Focused && _focusedPart == RangeSliderFocusedPart.Control)
            {
                ControlPaint.DrawFocusRectangle(g, ClientRectangle);
            }

            // Passed to the style brush factories along with the rectangles.
            int angle = (_orientation == Orientation.Horizontal) ? 90 : 0;

            if (_isRangeBarVisible)
            {
                CalculateBarRect();
                DrawBar(g, angle);
            }

            g.SmoothingMode = SmoothingMode.HighQuality;

            // An empty color skips the selected area entirely. ResetTheme and ThemeChanged both
            // set a color here.
            if (_rangeSliderStyle.BarStyle.SelectedAreaColor != Color.Empty)
            {
                DrawSelectedArea(g);
            }

            // Thumb focus rectangles use the working-area rectangle, so they enclose any padding
            // around the thumb shape.
            if (Focused)
            {
                if (_focusedPart == RangeSliderFocusedPart.LowerThumb)
                {
                    ControlPaint.DrawFocusRectangle(g, _lowerThumbRectWorkingArea);
                }
                else if (_focusedPart == RangeSliderFocusedPart.UpperThumb)
                {
                    ControlPaint.DrawFocusRectangle(g, _upperThumbRectWorkingArea);
                }
            }

            // Thumbs are drawn last, so they sit over the bar and the selected area.
            g.SmoothingMode = SmoothingMode.AntiAlias;
            DrawThumbs(g, angle);
        }

        /// <summary>
        /// The bar runs from the center of the leading thumb to the center of the trailing one. It
        /// is _barSize thick and centered across the working area. Example (horizontal, not
        /// reversed): a working area at X 0 with width 220 and 10-wide thumbs gives x 5 and width
        /// 210, ending at the trailing thumb's center, 215.
        /// </summary>
        private void CalculateBarRect()
        {
            int x, y, width, height;

            if (_orientation == Orientation.Horizontal)
            {
                y = Padding.Top + ((_workingArea.Height - _barSize) / 2);
                width = _workingArea.Width - (_lowerThumbRectWorkingArea.Width + _upperThumbRectWorkingArea.Width) / 2;
                height = _barSize;
                // When reversed, the upper thumb leads, so its half width sets the start.
                if (!_isDirectionReversed)
                {
                    x = _lowerThumbRectWorkingArea.Width / 2 + _workingArea.X;
                }
                else
                {
                    x = _upperThumbRectWorkingArea.Width / 2 + _workingArea.X;
                }
            }
            else
            {
                x = Padding.Left + ((_workingArea.Width - _barSize) / 2);
                width = _barSize;
                height = _workingArea.Height - (_lowerThumbRectWorkingArea.Height + _upperThumbRectWorkingArea.Height) / 2;
                // Vertical and not reversed, the upper thumb is on top and sets the start.
                if (!_isDirectionReversed)
                {
                    y = _upperThumbRectWorkingArea.Height / 2 + _workingArea.Y;
                }
                else
                {
                    y = _lowerThumbRectWorkingArea.Height / 2 + _workingArea.Y;
                }
            }

            _bar = new Rectangle(x, y, width, height);
        }

        /// <summary>
        /// Fills the bar with the enabled or disabled bar color, then outlines it with the matching
        /// border color.
        /// </summary>
        private void DrawBar(Graphics g, int angle)
        {
            using (Brush backColorBrush = _rangeSliderStyle.BarStyle.GetBackColorBrush(_bar, Enabled, angle))
            {
                if (backColorBrush != null)
                {
                    g.FillRectangle(backColorBrush, _bar);
                }
            }

            Pen borderColorPen;
            if (Enabled)
            {
                borderColorPen = new Pen(_rangeSliderStyle.BarStyle.BorderColor);
            }
            else
            {
                borderColorPen = new Pen(_rangeSliderStyle.BarStyle.DisabledBorderColor);
            }

            if (borderColorPen != null)
            {
                g.DrawRectangle(borderColorPen, _bar);
            }
        }

        /// <summary>
        /// The selected area spans from the center of the leading thumb to the center of the
        /// trailing one along the track, and the full control size across it. Example: a lower
        /// thumb at X 20 and an upper thumb at X 100, both 10 wide, give X 25 and width 100 - 30 +
        /// 10 = 80. The area ends at the upper thumb's center, 105.
        /// </summary>
        private Rectangle GetSelectedRectangle()
        {
            Rectangle rect = new Rectangle();
            if (Orientation == Orientation.Horizontal)
            {
                if (!_isDirectionReversed)
                {
                    rect.X = _lowerThumbRectWorkingArea.Left + (_lowerThumbRectWorkingArea.Width / 2);
                    rect.Width = _upperThumbRectWorkingArea.Left - _lowerThumbRectWorkingArea.Right + _upperThumbRectWorkingArea.Width;
                    rect.Height = Height;
                }
                else
                {
                    rect.X = _upperThumbRectWorkingArea.Left + (_upperThumbRectWorkingArea.Width / 2);
                    rect.Width = _lowerThumbRectWorkingArea.Left - _upperThumbRectWorkingArea.Right + _lowerThumbRectWorkingArea.Width;
                    rect.Height = Height;
                }
            }
            else
            {
                if (!_isDirectionReversed)
                {
                    rect.Y = _upperThumbRectWorkingArea.Top + (_upperThumbRectWorkingArea.Height / 2);
                    rect.Height = _lowerThumbRectWorkingArea.Top - _upperThumbRectWorkingArea.Bottom + _lowerThumbRectWorkingArea.Height;
                    rect.Width = Width;
                }
                else
                {
                    rect.Y = _lowerThumbRectWorkingArea.Top + _lowerThumbRectWorkingArea.Height / 2;
                    rect.Height = _upperThumbRectWorkingArea.Top - _lowerThumbRectWorkingArea.Bottom + _upperThumbRectWorkingArea.Height;
                    rect.Width = Width;
                }
            }

            return rect;
        }

        /// <summary>
        /// Drawn after the bar, so a translucent color tints it.
        /// </summary>
        private void DrawSelectedArea(Graphics g)
        {
            Rectangle selectedRect = GetSelectedRectangle();
            using (SolidBrush brush = new SolidBrush(_rangeSliderStyle.BarStyle.SelectedAreaColor))
            {
                g.FillRectangle(brush, selectedRect);
            }
        }

        /// <summary>
        /// Builds one brush and one pen per thumb from its state. A thumb shows hover only while
        /// the other thumb is not pressed, so a drag passing over it does not highlight it. Pressed
        /// wins over hover. ThumbStyleCollection chooses brushes in the order pressed, hot,
        /// disabled, normal. It uses each of the first three only after its color has been set.
        /// </summary>
        private void DrawThumbs(Graphics g, int angle)
        {
            using (Brush lowerThumbBackColorBrush = _rangeSliderStyle.ThumbStyle.GetBackColorBrush(_lowerThumbRect, _isMouseLowerThumbHot & !_isMouseUpperThumbPressed, _isMouseLowerThumbPressed, Enabled, angle))
            using (Brush upperThumbBackColorBrush = _rangeSliderStyle.ThumbStyle.GetBackColorBrush(_upperThumbRect, _isMouseUpperThumbHot & !_isMouseLowerThumbPressed, _isMouseUpperThumbPressed, Enabled, angle))
            {
                Pen lowerThumbBorderColorPen, upperThumbBorderColorPen;
                if (Enabled)
                {
                    if (_isMouseLowerThumbPressed)
                    {
                        lowerThumbBorderColorPen = new Pen(_rangeSliderStyle.ThumbStyle.PressedBorderColor);
                    }
                    else if (_isMouseLowerThumbHot & !_isMouseUpperThumbPressed)
                    {
                        lowerThumbBorderColorPen = new Pen(_rangeSliderStyle.ThumbStyle.HotBorderColor);
                    }
                    else
                    {
                        lowerThumbBorderColorPen = new Pen(_rangeSliderStyle.ThumbStyle.BorderColor);
                    }

                    if (_isMouseUpperThumbPressed)
                    {
                        upperThumbBorderColorPen = new Pen(_rangeSliderStyle.ThumbStyle.PressedBorderColor);
                    }
                    else if (_isMouseUpperThumbHot & !_isMouseLowerThumbPressed)
                    {
                        upperThumbBorderColorPen = new Pen(_rangeSliderStyle.ThumbStyle.HotBorderColor);
                    }
                    else
                    {
                        upperThumbBorderColorPen = new Pen(_rangeSliderStyle.ThumbStyle.BorderColor);
                    }
                }
                else
                {
                    // Disabled thumbs share one pen with the disabled border color.
                    upperThumbBorderColorPen = lowerThumbBorderColorPen = new Pen(_rangeSliderStyle.ThumbStyle.DisabledBorderColor);
                }

                DrawThumb(g, lowerThumbBackColorBrush, lowerThumbBorderColorPen, _lowerThumbRectPreview, _lowerThumbRect, _lowerThumb, (_lowerThumbPath != null));
                DrawThumb(g, upperThumbBackColorBrush, upperThumbBorderColorPen, _upperThumbRectPreview, _upperThumbRect, _upperThumb, (_upperThumbPath != null));

                lowerThumbBorderColorPen?.Dispose();
                lowerThumbBackColorBrush?.Dispose();
                upperThumbBorderColorPen?.Dispose();
                upperThumbBackColorBrush?.Dispose();
            }
        }

        /// <summary>
        /// Fills the thumb path, then outlines it. Default thumbs get a polygon with corners cut by
        /// CornerRadius. It is drawn on the padded rectangle, shrunk by one pixel and centered in
        /// thumbRect. Custom paths are outlined with the path itself.
        /// </summary>
        private void DrawThumb(Graphics g, Brush backColorBrush, Pen borderColorPen, Rectangle thumbRectPreview, Rectangle thumbRect, GraphicsPath thumb, bool isThumbCustomPath)
        {
            if (backColorBrush != null)
            {
                g.FillPath(backColorBrush, thumb);
            }

            if (borderColorPen != null)
            {
                if (!isThumbCustomPath)
                {
                    int r = _rangeSliderStyle.ThumbStyle.CornerRadius;
                    // wDiff and hDiff center the preview-sized outline inside the current
                    // rectangle when the two sizes differ.
                    int wDiff = thumbRect.Width - thumbRectPreview.Width;
                    int hDiff = thumbRect.Height - thumbRectPreview.Height;
                    Rectangle thumbRectPreviewDrawing = new Rectangle(
                        thumbRect.X + wDiff / 2,
                        thumbRect.Y + hDiff / 2,
                        thumbRectPreview.Width - 1,
                        thumbRectPreview.Height - 1
                    );
                    borderColorPen.LineJoin = LineJoin.Round;

                    Point[] outlinePoints = new Point[9];
                    // Nine points close the shape back at its start. With CornerRadius 0,
                    // neighboring points coincide and the outline is a plain rectangle.
                    outlinePoints[0] = new Point(thumbRectPreviewDrawing.Left + r, thumbRectPreviewDrawing.Top);
                    outlinePoints[1] = new Point(thumbRectPreviewDrawing.Right - r, thumbRectPreviewDrawing.Top);
                    outlinePoints[2] = new Point(thumbRectPreviewDrawing.Right, thumbRectPreviewDrawing.Top + r);
                    outlinePoints[3] = new Point(thumbRectPreviewDrawing.Right, thumbRectPreviewDrawing.Bottom - r);
                    outlinePoints[4] = new Point(thumbRectPreviewDrawing.Right - r, thumbRectPreviewDrawing.Bottom);
                    outlinePoints[5] = new Point(thumbRectPreviewDrawing.Left + r, thumbRectPreviewDrawing.Bottom);
                    outlinePoints[6] = new Point(thumbRectPreviewDrawing.Left, thumbRectPreviewDrawing.Bottom - r);
                    outlinePoints[7] = new Point(thumbRectPreviewDrawing.Left, thumbRectPreviewDrawing.Top + r);
                    outlinePoints[8] = new Point(thumbRectPreviewDrawing.Left + r, thumbRectPreviewDrawing.Top);

                    g.DrawPolygon(borderColorPen, outlinePoints);
                }
                else
                {
                    g.DrawPath(borderColorPen, thumb);
                }
            }
        }

        /// <summary>
        /// Renders into an offscreen bitmap the size of the control, then draws it at the control's
        /// Location in the render engine's coordinates. Both the bitmap and the graphics object are
        /// disposed afterward.
        /// </summary>
        protected void DrawSlider(IRenderEngine e)
        {
            using (Bitmap image = new Bitmap(Width, Height))
            {
                using (Graphics gr = Graphics.FromImage(image))
                {
                    DrawSlider(gr);
                    e.DrawImage(image, Location.X, Location.Y, Width, Height);
                }
            }
        }
        #endregion
    }
}
