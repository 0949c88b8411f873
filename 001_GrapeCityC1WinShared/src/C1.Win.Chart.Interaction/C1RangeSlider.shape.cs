/*
 * Maps values to pixels and pixels back to values. CalculateThumbsRects turns LowerValue and
 * UpperValue into thumb rectangles and runs twice per paint. The first run uses default or
 * custom-path sizes; the second, after CreateThumbsShapes has built the thumb paths, uses sizes
 * measured from those paths. CreateThumbsShapes then positions and scales the paths into the
 * second-pass rectangles and applies ThumbStyle.Padding. The mouse-value helpers invert the same
 * mapping for dragging, taking the thumb edge as the pointer minus the grab offset stored by
 * OnLeftMouseDown.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace C1.Win.Chart.Interaction
{
    partial class C1RangeSlider
    {
        #region Calculations of size and shape elements.

        /// <summary>
        /// The value span used for all scaling. When Minimum equals Maximum, it returns Maximum
        /// instead of zero.
        /// </summary>
        private double CalculateSliderSize()
        {
            double size = _maximum - _minimum;
            if (size == 0)
            {
                return _maximum;
            }

            return size;
        }

        /// <summary>
        /// Pixel position of the dragged thumb's left edge, relative to the working area.
        /// </summary>
        private double CalculateThumnPosOnSliderHorizontal(Point mousePosition)
        {
            return mousePosition.X - _mouseClickThumbOffset - Padding.Left;
        }

        /// <summary>
        /// Values per pixel: the span divided by the track length left after both thumb widths.
        /// Example: width 220, thumbs 10 each and span 100 give 100 / 200 = 0.5.
        /// </summary>
        private double CalculateThumbPosDiffSizeHorizontal(double sliderSize)
        {
            return sliderSize / (_workingArea.Width - (_lowerThumbRectWorkingArea.Width + _upperThumbRectWorkingArea.Width));
        }

        /// <summary>
        /// Example with those numbers: a thumb edge at 40 gives 40 * 0.5 = 20 above Minimum.
        /// </summary>
        private double CalculateMouseLowerValueHorizontalNotReversed(Point mousePosition)
        {
            double thumbPos = CalculateThumnPosOnSliderHorizontal(mousePosition);
            double sliderSize = this.CalculateSliderSize();
            double diff = CalculateThumbPosDiffSizeHorizontal(sliderSize);
            return (thumbPos * diff) + _minimum;
        }

        /// <summary>
        /// When reversed, values grow leftward and the upper thumb sits at the left end. Its width
        /// is subtracted and the result is counted down from the span.
        /// </summary>
        private double CalculateMouseLowerValueHorizontalReversed(Point mousePosition)
        {
            double thumbPos = CalculateThumnPosOnSliderHorizontal(mousePosition);
            double sliderSize = CalculateSliderSize();
            double diff = CalculateThumbPosDiffSizeHorizontal(sliderSize);
            return sliderSize - ((thumbPos - _upperThumbRectWorkingArea.Width) * diff) + _minimum;
        }

        /// <summary>
        /// The upper thumb's track starts after the lower thumb's width, matching
        /// CalculateThumbsRects. Example: an edge at 110, a lower width of 10 and 0.5 per pixel
        /// give (110 - 10) * 0.5 = 50.
        /// </summary>
        private double CalculateMouseUpperValueHorizontalNotReversed(Point mousePosition)
        {
            double thumbPos = CalculateThumnPosOnSliderHorizontal(mousePosition);
            double sliderSize = CalculateSliderSize();
            double diff = CalculateThumbPosDiffSizeHorizontal(sliderSize);
            return ((thumbPos - _lowerThumbRectWorkingArea.Width) * diff) + _minimum;
        }

        /// <summary>
        /// When reversed, the upper thumb is leftmost, so no width is subtracted and the value
        /// counts down from the span.
        /// </summary>
        private double CalculateMouseUpperValueHorizontalReversed(Point mousePosition)
        {
            double thumbPos = CalculateThumnPosOnSliderHorizontal(mousePosition);
            double sliderSize = CalculateSliderSize();
            double diff = CalculateThumbPosDiffSizeHorizontal(sliderSize);
            return sliderSize - (thumbPos * diff) + _minimum;
        }

        private double CalculateThumnPosOnSliderVertical(Point mousePosition)
        {
            return mousePosition.Y - _mouseClickThumbOffset - Padding.Top;
        }

        /// <summary>
        /// Vertical values per pixel, computed from the working-area height and both thumb heights.
        /// </summary>
        private double CalculateThumbPosDiffSizeVertical(double sliderSize)
        {
            return sliderSize / (_workingArea.Height - (_lowerThumbRectWorkingArea.Height + _upperThumbRectWorkingArea.Height));
        }

        /// <summary>
        /// Vertical and not reversed, values grow upward and the upper thumb is on top. Its height
        /// is subtracted and the result is counted down from the span.
        /// </summary>
        private double CalculateMouseLowerValueVerticalNotReversed(Point mousePosition)
        {
            double thumbPos = CalculateThumnPosOnSliderVertical(mousePosition);
            double sliderSize = CalculateSliderSize();
            double diff = CalculateThumbPosDiffSizeVertical(sliderSize);
            return sliderSize - ((thumbPos - _upperThumbRectWorkingArea.Height) * diff) + _minimum;
        }

        /// <summary>
        /// Vertical and reversed, values grow downward from the top edge.
        /// </summary>
        private double CalculateMouseLowerValueVerticalReversed(Point mousePosition)
        {
            double thumbPos = CalculateThumnPosOnSliderVertical(mousePosition);
            double sliderSize = CalculateSliderSize();
            double diff = CalculateThumbPosDiffSizeVertical(sliderSize);
            return (thumbPos * diff) + _minimum;
        }

        private double CalculateMouseUpperValueVerticalNotReversed(Point mousePosition)
        {
            double thumbPos = CalculateThumnPosOnSliderVertical(mousePosition);
            double sliderSize = CalculateSliderSize();
            double diff = CalculateThumbPosDiffSizeVertical(sliderSize);
            return sliderSize - (thumbPos * diff) + _minimum;
        }

        private double CalculateMouseUpperValueVerticalReversed(Point mousePosition)
        {
            double thumbPos = CalculateThumnPosOnSliderVertical(mousePosition);
            double sliderSize = CalculateSliderSize();
            double diff = CalculateThumbPosDiffSizeVertical(sliderSize);
            return ((thumbPos - _lowerThumbRectWorkingArea.Height) * diff) + _minimum;
        }

        /// <summary>
        /// Computes both thumb rectangles from the values. Default thumbs span the working area
        /// across the track. Along the track they are _thumbSize long on the first pass, or as long
        /// as their built path when recalculate is true. Custom paths keep their own bounds and are
        /// centered across the track. sParam is pixels per value unit. The first pass fills the
        /// preview rectangles; the second fills the working-area rectangles and the padded
        /// rectangles used for hit testing.
        /// </summary>
        private void CalculateThumbsRects(bool recalculate)
        {
            double size = CalculateSliderSize();
            double sParam;
            int lowerRectX, lowerRectY, lowerRectW, lowerRectH;
            int upperRectX, upperRectY, upperRectW, upperRectH;

            if (_orientation == Orientation.Horizontal)
            {

                if (_lowerThumbPath == null)
                {
                    lowerRectY = _workingArea.Y;
                    lowerRectW = recalculate ? Rectangle.Round(_lowerThumbWorkingArea.GetBounds()).Width : _thumbSize;
                    lowerRectH = _workingArea.Height;
                }
                else
                {
                    Rectangle rect = Rectangle.Round(_lowerThumbPath.GetBounds());
                    lowerRectY = (_workingArea.Height - rect.Height) / 2;
                    lowerRectW = rect.Width;
                    lowerRectH = rect.Height;
                }

                if (_upperThumbPath == null)
                {
                    upperRectY = _workingArea.Y;
                    upperRectW = recalculate ? Rectangle.Round(_upperThumbWorkingArea.GetBounds()).Width : _thumbSize;
                    upperRectH = _workingArea.Height;
                }
                else
                {
                    Rectangle rect = Rectangle.Round(_upperThumbPath.GetBounds());
                    upperRectY = (_workingArea.Height - rect.Height) / 2;
                    upperRectW = rect.Width;
                    upperRectH = rect.Height;
                }

                // A range selector subtracts only half of both thumb widths, which gives a longer
                // track. Otherwise the full widths are subtracted, so the thumbs stay inside the
                // working area.
                if (_isRangeSelector)
                {
                    sParam = (_workingArea.Width - (0.5 * (lowerRectW + upperRectW))) / size;
                }
                else
                {
                    sParam = (_workingArea.Width - (lowerRectW + upperRectW)) / size;
                }

                // Example (not a range selector): width 220, thumbs 10 and span 100 give sParam 2.
                // LowerValue 20 puts the lower thumb at 40, and UpperValue 50 puts the upper one
                // at 100 + 10 = 110. Both are offsets from the working area's X.
                if (!_isDirectionReversed)
                {
                    lowerRectX = (int)((_lowerValue - _minimum) * sParam + _workingArea.X);
                    if (_isRangeSelector)
                    {
                        // Example (range selector): width 210, thumbs 10 and span 100 give sParam
                        // 2. LowerValue 20 lands at 40, and UpperValue 50 lands at 100 + 5 - 5 + 1
                        // = 101.
                        upperRectX = (int)(((_upperValue - _minimum) * sParam) + (0.5 * lowerRectW) + _workingArea.X - (0.5 * upperRectW) + 1);
                    }
                    else
                    {
                        upperRectX = (int)(((_upperValue - _minimum) * sParam) + lowerRectW + _workingArea.X);
                    }
                }
                else
                {
                    // When reversed, positions count from the right end. The lower thumb is
                    // shifted by the upper thumb's width, because the upper one leads.
                    lowerRectX = (int)((size - (_lowerValue - _minimum)) * sParam + upperRectW + _workingArea.X);
                    upperRectX = (int)((size - (_upperValue - _minimum)) * sParam + _workingArea.X);
                }
            }
            else
            {
                if (_lowerThumbPath == null)
                {
                    lowerRectX = _workingArea.X;
                    lowerRectW = _workingArea.Width;
                    lowerRectH = recalculate ? Rectangle.Round(_lowerThumbWorkingArea.GetBounds()).Height : _thumbSize; ;
                }
                else
                {
                    Rectangle rect = Rectangle.Round(_lowerThumbPath.GetBounds());
                    lowerRectX = (_workingArea.Width - rect.Width) / 2;
                    lowerRectW = rect.Width;
                    lowerRectH = rect.Height;
                }

                if (_upperThumbPath == null)
                {
                    upperRectX = _workingArea.X;
                    upperRectW = _workingArea.Width;
                    upperRectH = recalculate ? Rectangle.Round(_upperThumbWorkingArea.GetBounds()).Height : _thumbSize; ;
                }
                else
                {
                    Rectangle rect = Rectangle.Round(_upperThumbPath.GetBounds());
                    upperRectX = (_workingArea.Width - rect.Width) / 2;
                    upperRectW = rect.Width;
                    upperRectH = rect.Height;
                }

                // Vertical layout subtracts the full thumb heights whether or not this is a range
                // selector.
                sParam = (_workingArea.Height - (lowerRectH + upperRectH)) / size;
                // When not reversed, higher values sit nearer the top.
                if (!_isDirectionReversed)
                {
                    lowerRectY = (int)((size - (_lowerValue - _minimum)) * sParam + upperRectH + _workingArea.Y);
                    upperRectY = (int)((size - (_upperValue - _minimum)) * sParam + _workingArea.Y);
                }
                else
                {
                    lowerRectY = (int)((_lowerValue - _minimum) * sParam + _workingArea.Y);
                    upperRectY = (int)((_upperValue - _minimum) * sParam + lowerRectH + _workingArea.Y);
                }
            }

            // Each padded rectangle is the working-area rectangle inset by ThumbStyle.Padding on
            // every side.
            if (!recalculate)
            {
                _lowerThumbRectPreviewWorkingArea = new Rectangle(lowerRectX, lowerRectY, lowerRectW, lowerRectH);
                _upperThumbRectPreviewWorkingArea = new Rectangle(upperRectX, upperRectY, upperRectW, upperRectH);
                _lowerThumbRectPreview = new Rectangle(
                    lowerRectX + _rangeSliderStyle.ThumbStyle.Padding.Left,
                    lowerRectY + _rangeSliderStyle.ThumbStyle.Padding.Top,
                    lowerRectW - (_rangeSliderStyle.ThumbStyle.Padding.Left + _rangeSliderStyle.ThumbStyle.Padding.Right),
                    lowerRectH - (_rangeSliderStyle.ThumbStyle.Padding.Top + _rangeSliderStyle.ThumbStyle.Padding.Bottom));
                _upperThumbRectPreview = new Rectangle(
                    upperRectX + _rangeSliderStyle.ThumbStyle.Padding.Left,
                    upperRectY + _rangeSliderStyle.ThumbStyle.Padding.Top,
                    upperRectW - (_rangeSliderStyle.ThumbStyle.Padding.Left + _rangeSliderStyle.ThumbStyle.Padding.Right),
                    upperRectH - (_rangeSliderStyle.ThumbStyle.Padding.Top + _rangeSliderStyle.ThumbStyle.Padding.Bottom));
            }
            else
            {
                // INFO: Calculate Range Rect
                _lowerThumbRectWorkingArea = new Rectangle(lowerRectX, lowerRectY, lowerRectW, lowerRectH);
                _upperThumbRectWorkingArea = new Rectangle(upperRectX, upperRectY, upperRectW, upperRectH);

                _lowerThumbRect = new Rectangle(
                    lowerRectX + _rangeSliderStyle.ThumbStyle.Padding.Left,
                    lowerRectY + _rangeSliderStyle.ThumbStyle.Padding.Top,
                    lowerRectW - (_rangeSliderStyle.ThumbStyle.Padding.Left + _rangeSliderStyle.ThumbStyle.Padding.Right),
                    lowerRectH - (_rangeSliderStyle.ThumbStyle.Padding.Top + _rangeSliderStyle.ThumbStyle.Padding.Bottom));
                _upperThumbRect = new Rectangle(
                    upperRectX + _rangeSliderStyle.ThumbStyle.Padding.Left,
                    upperRectY + _rangeSliderStyle.ThumbStyle.Padding.Top,
                    upperRectW - (_rangeSliderStyle.ThumbStyle.Padding.Left + _rangeSliderStyle.ThumbStyle.Padding.Right),
                    upperRectH - (_rangeSliderStyle.ThumbStyle.Padding.Top + _rangeSliderStyle.ThumbStyle.Padding.Bottom));
            }
        }

        /// <summary>
        /// Builds the thumb paths used for drawing. Default thumbs come from CreateRectPath at the
        /// origin. Custom paths are cloned, so the transforms below never change the caller's path.
        /// After the second CalculateThumbsRects pass, each path is moved onto its working-area
        /// rectangle and shrunk by one pixel; a range selector also nudges it one pixel inward.
        /// When ThumbStyle has padding, each path is then scaled down by the padding and moved
        /// inside it.
        /// </summary>
        private void CreateThumbsShapes()
        {
            // INFO: Create detail Shape.
            if (_lowerThumbPath == null)
            {
                _lowerThumbWorkingArea = CreateRectPath(_lowerThumbRectPreviewWorkingArea);
            }
            else
            {
                _lowerThumbWorkingArea = (GraphicsPath)_lowerThumbPath.Clone();
            }

            if (_upperThumbPath == null)
            {
                _upperThumbWorkingArea = CreateRectPath(_upperThumbRectPreviewWorkingArea);
            }
            else
            {
                _upperThumbWorkingArea = (GraphicsPath)_upperThumbPath.Clone();
            }

            // Runs between creating the paths and positioning them, because the second pass
            // measures the new paths' bounds.
            CalculateThumbsRects(true);
            RectangleF rangeThumRectBefore = _lowerThumbWorkingArea.GetBounds();
            Matrix matrix1 = new Matrix();
            int slectionOffset = _isRangeSelector ? 1 : 0;
            matrix1.Translate(_lowerThumbRectWorkingArea.Left - rangeThumRectBefore.Left + slectionOffset, _lowerThumbRectWorkingArea.Top - rangeThumRectBefore.Top);
            // Shrinks the path by one pixel in each direction. For a width of 10 the factor is
            // 0.9.
            matrix1.Scale((rangeThumRectBefore.Width - 1) / rangeThumRectBefore.Width, (rangeThumRectBefore.Height - 1) / rangeThumRectBefore.Height);
            _lowerThumbWorkingArea.Transform(matrix1);
            RectangleF rangeThumRectAfter = _upperThumbWorkingArea.GetBounds();
            Matrix matrix2 = new Matrix();
            matrix2.Translate(_upperThumbRectWorkingArea.Left - rangeThumRectAfter.Left - slectionOffset, _upperThumbRectWorkingArea.Top - rangeThumRectAfter.Top);
            matrix2.Scale((rangeThumRectAfter.Width - 1) / rangeThumRectAfter.Width, (rangeThumRectAfter.Height - 1) / rangeThumRectAfter.Height);
            _upperThumbWorkingArea.Transform(matrix2);

            // INFO: Create path
            _lowerThumb = _lowerThumbWorkingArea;
            _upperThumb = _upperThumbWorkingArea;

            // INFO: Set padding
            if (_rangeSliderStyle.ThumbStyle.Padding.All != 0)
            {
                // Padding.All is nonzero whenever any side is nonzero, so this runs for any
                // padding. Example: a 10-wide path with left and right padding of 2 is scaled by
                // 6/10, then moved to the rectangle's left edge plus 2.
                RectangleF lowerThumRectBefore = _lowerThumb.GetBounds();
                Matrix matrix3 = new Matrix();
                matrix3.Scale((lowerThumRectBefore.Width - (_rangeSliderStyle.ThumbStyle.Padding.Left + _rangeSliderStyle.ThumbStyle.Padding.Right)) / lowerThumRectBefore.Width,
                           (lowerThumRectBefore.Height - (_rangeSliderStyle.ThumbStyle.Padding.Top + _rangeSliderStyle.ThumbStyle.Padding.Bottom)) / lowerThumRectBefore.Height);
                _lowerThumb.Transform(matrix3);

                // Reset before the translation, so the scale is not applied a second time.
                matrix3.Reset();

                lowerThumRectBefore = _lowerThumb.GetBounds();
                matrix3.Translate(_lowerThumbRectWorkingArea.Left - lowerThumRectBefore.Left + _rangeSliderStyle.ThumbStyle.Padding.Left, _lowerThumbRectWorkingArea.Top - lowerThumRectBefore.Top + _rangeSliderStyle.ThumbStyle.Padding.Top);
                _lowerThumb.Transform(matrix3);


                RectangleF upperThumRectBefore = _upperThumb.GetBounds();
                Matrix matrix4 = new Matrix();
                matrix4.Scale((upperThumRectBefore.Width - (_rangeSliderStyle.ThumbStyle.Padding.Left + _rangeSliderStyle.ThumbStyle.Padding.Right)) / upperThumRectBefore.Width,
                         (upperThumRectBefore.Height - (_rangeSliderStyle.ThumbStyle.Padding.Top + _rangeSliderStyle.ThumbStyle.Padding.Bottom)) / upperThumRectBefore.Height);
                _upperThumb.Transform(matrix4);

                matrix4.Reset();

                upperThumRectBefore = _upperThumb.GetBounds();
                matrix4.Translate(_upperThumbRectWorkingArea.Left - upperThumRectBefore.Left + _rangeSliderStyle.ThumbStyle.Padding.Left, _upperThumbRectWorkingArea.Top - upperThumRectBefore.Top + _rangeSliderStyle.ThumbStyle.Padding.Top);
                _upperThumb.Transform(matrix4);
            }
        }

        /// <summary>
        /// Returns a path at the origin with only the rectangle's size; the caller moves it into
        /// place. With CornerRadius above zero, four arcs of diameter 2r at the corners are joined
        /// by straight edges. Otherwise the path is a plain rectangle. Example: r 3 on a 10x30
        /// rectangle uses 6x6 arcs at (0,0), (4,0), (4,24) and (0,24).
        /// </summary>
        private GraphicsPath CreateRectPath(Rectangle rect)
        {
            GraphicsPath gp = new GraphicsPath();
            int indent = _rangeSliderStyle.ThumbStyle.CornerRadius;


            if (indent > 0)
            {
                int x0 = 0;
                int y0 = 0;
                int x1 = rect.Width;
                int y1 = rect.Height;


                int x2 = x0 + x1;
                int y2 = y0 + y1;
                int x3 = x2 - indent;
                int y3 = y2 - indent;
                int x4 = x0 + indent;
                int y4 = y0 + indent;

                int r2 = indent * 2;
                int x5 = x2 - r2;
                int y5 = y2 - r2;

                gp.StartFigure();
                gp.AddArc(x0, y0, r2, r2, 180, 90);
                gp.AddLine(x4, y0, x3, y0);
                gp.AddArc(x5, y0, r2, r2, 270, 90);
                gp.AddLine(x2, y4, x2, y3);
                gp.AddArc(x5, y5, r2, r2, 0, 90);
                gp.AddLine(x3, y2, x4, y2);
                gp.AddArc(x0, y5, r2, r2, 90, 90);
                gp.AddLine(x0, y3, x0, y4);
                gp.CloseFigure();
            }

            else
            {
                Rectangle rectangle = new Rectangle(0, 0, rect.Width, rect.Height);
                gp.AddRectangle(rectangle);
            }

            return gp;
        }
        #endregion
    }
}
