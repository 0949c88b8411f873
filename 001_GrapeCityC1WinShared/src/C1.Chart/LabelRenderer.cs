/*
 * Draws data labels for the series of a cartesian chart after the plotters have filled the hit
 * tester. For each series it takes the series' label settings, or else the chart's, and walks the
 * hit areas recorded for that series index. It derives an anchor rectangle for each data point and
 * gets the formatted text from the chart renderer. RenderLabel then places that text beside the
 * anchor according to the label position. A series with no recorded areas gets no labels, so this
 * must run after plotting.
 */
using System;

namespace C1.Chart
{
    /// <summary>
    /// Draws the data labels of the series of a chart next to their points.
    /// </summary>
    internal class LabelRenderer
    {
        IChart _chart;
        ChartRenderer _renderer;

        public LabelRenderer(IChart chart, ChartRenderer renderer)
        {
            _chart = chart;
            _renderer = renderer;
        }

        /// <summary>
        /// Draws a label for each point the plotters put in the hit tester.
        /// </summary>
        public void RenderDataLabels(IRenderEngine engine, HitTester hitTester)
        {
            for (int si = 0; si < _chart.Series.Count; si++)
            {
                var series = _chart.Series[si];
                // The series' own label settings take priority, and the chart's are the fallback.
                var dl = series.DataLabel ?? _chart.DataLabel;
                var areas = hitTester.GetArea(si);
                // Skips a series that has no label settings, position None, empty content or no
                // recorded areas, and a series that is hidden or shown only in the legend.
                if (dl == null || dl.Position == LabelPosition.None || string.IsNullOrEmpty(dl.Content) || areas == null
                    || series.Visibility == SeriesVisibility.Legend || series.Visibility == SeriesVisibility.Hidden)
                    continue;
                var style = ((IStyleProvider)dl).GetStyle(null);
                // The border style is fetched only when Border is set; a null value tells
                // RenderLabel to draw no box.
                var border = dl.Border ? ((IStyleProvider)dl).GetStyle("Border") : null;
                var chartType = series.ChartType ?? _chart.ChartType;
                var ax = series.AxisX ?? _chart.AxisX;
                var ay = series.AxisY ?? _chart.AxisY;
                foreach (var area in areas)
                {
                    var dp = area.Tag as DataPoint;
                    // Areas without a data point, with a negative point index, or for a whole line
                    // get no label.
                    if (dp == null || dp.PointIndex < 0 || area is LinesArea)
                        continue;
                    _Rect anchor;
                    // Rectangular areas such as bars anchor on their rectangle. Other areas anchor
                    // on the point's converted pixel position. In a rotated chart the Y axis gives
                    // the horizontal pixel and the X axis the vertical one.
                    if (area is RectArea)
                        anchor = ((RectArea)area).Rect;
                    else
                    {
                        var pt = _chart.IsRotated() ? new _Point(ay.Convert(dp.DataY), ax.Convert(dp.DataX))
                            : _renderer.Convert(new _Point(dp.DataX, dp.DataY), ax, ay);
                        anchor = new _Rect(pt.X, pt.Y, 0, 0);
                    }
                    // A point whose pixel position is not valid gets no label.
                    if (!DataUtils.IsValid(anchor.Left, anchor.Top))
                        continue;
                    var hti = new HitTestInfo(_chart, new _Point(anchor.Left, anchor.Top));
                    hti.SetData(series, dp.PointIndex);
                    string text = _renderer.GetContent(hti, series.Binding, dl.Content, chartType);
                    if (!string.IsNullOrEmpty(text))
                        RenderLabel(engine, dl, style, border, anchor, text);
                }
            }
        }

        void RenderLabel(IRenderEngine engine, IDataLabel dl, _Style style, _Style border, _Rect anchor, string text)
        {
            engine.SetFont(style.Font);
            var sz = engine.MeasureString(text);
            // The gap between the anchor and the label is the user offset plus 2 px. When a
            // connecting line is wanted and the offset is 0, 8 px is added instead so the line has
            // some length. For example, Offset 0 with ConnectingLine gives 8, and Offset 5 gives
            // 7.
            double off = dl.Offset + (dl.ConnectingLine && dl.Offset == 0 ? 8 : 2);
            double cx = anchor.Left + 0.5 * anchor.Width, cy = anchor.Top + 0.5 * anchor.Height;
            _Point from;
            _Rect r;
            // The position selects which anchor edge the label sits against, and from is the
            // middle of that edge, where a connecting line starts. Top and any other unlisted
            // position fall to the default, which places the label above the anchor.
            switch (dl.Position)
            {
                case LabelPosition.Bottom:
                    from = new _Point(cx, anchor.Bottom);
                    r = new _Rect(cx - 0.5 * sz.Width, anchor.Bottom + off, sz.Width, sz.Height);
                    break;
                case LabelPosition.Left:
                    from = new _Point(anchor.Left, cy);
                    r = new _Rect(anchor.Left - off - sz.Width, cy - 0.5 * sz.Height, sz.Width, sz.Height);
                    break;
                case LabelPosition.Right:
                    from = new _Point(anchor.Right, cy);
                    r = new _Rect(anchor.Right + off, cy - 0.5 * sz.Height, sz.Width, sz.Height);
                    break;
                case LabelPosition.Center:
                    from = new _Point(cx, cy);
                    r = new _Rect(cx - 0.5 * sz.Width, cy - 0.5 * sz.Height, sz.Width, sz.Height);
                    break;
                default:
                    from = new _Point(cx, anchor.Top);
                    r = new _Rect(cx - 0.5 * sz.Width, anchor.Top - off - sz.Height, sz.Width, sz.Height);
                    break;
            }
            engine.SetStroke(style.Stroke);
            engine.SetStrokeThickness(1);
            if (dl.ConnectingLine && dl.Position != LabelPosition.Center)
            {
                // The line ends at the point of the label rectangle nearest to from (from clamped
                // into the rectangle), so it meets the label's edge. Center labels get no line.
                double tx = Math.Max(r.Left, Math.Min(from.X, r.Right)), ty = Math.Max(r.Top, Math.Min(from.Y, r.Bottom));
                engine.DrawLine(from.X, from.Y, tx, ty);
            }
            if (border != null)
            {
                engine.SetFill(border.Fill);
                engine.SetStroke(border.Stroke ?? style.Stroke);
                engine.SetStrokeThickness(border.StrokeThickness);
                // The box is padded 2 px left and right and 1 px above and below the text.
                engine.DrawRect(r.Left - 2, r.Top - 1, r.Width + 4, r.Height + 2);
            }
            // The text uses the stroke colour when one is set, otherwise the fill.
            engine.SetFill(style.Stroke ?? style.Fill);
            engine.DrawString(text, new _Point(r.Left, r.Top));
        }
    }
}
