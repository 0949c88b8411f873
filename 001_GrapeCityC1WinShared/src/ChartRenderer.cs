/*
 * Draws pie, donut and multi-level ring charts and records each drawn slice as a hit area so later
 * pointer positions can be mapped back to data points. RenderContent lays out the header, footer
 * and legend, shrinks the remaining rectangle by a margin for data labels, then renders one pie or
 * a grid of pies. RenderPie computes the center, radius and start angle, and RenderSlices walks
 * the values, drawing each slice through RenderSlice while deferring the selected slice so it is
 * painted last, on top. Center, _radius, _plotRect and the hit-area list are filled during a
 * render and read afterwards by HitTest and the public accessors, so they reflect the most recent
 * render. The tree subclass replaces the flat value walk with a recursive walk over nested items,
 * giving each depth its own ring.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using C1.Chart;

/// <summary>
/// Keeps layout results from the last RenderContent call in fields, so the geometry accessors and
/// HitTest are only meaningful after a render.
/// </summary>
internal class PieChartRenderer : ChartRendererBase
{
    /// <summary>
    /// Same object as the base class chart reference; the constructor assigns both in one
    /// statement.
    /// </summary>
    protected IPieChart PieChart;

    /// <summary>
    /// Center of the pie
    /// </summary>
    protected _Point Center;

    /// <summary>
    /// Radius of the pie
    /// </summary>
    double _radius;

    /// <summary>
    /// Pie area after the margin is applied, stored once all pies are drawn; HitTest uses it to
    /// decide whether a point is in the chart area.
    /// </summary>
    private _Rect _plotRect;
    /// <summary>
    /// Area left after the header, footer and legend are laid out, before the data-label margin is
    /// taken off.
    /// </summary>
    private _Rect _areaRect;
    private PieDataLabelRenderer _pieDataLabelRenderer;
    /// <summary>
    /// Cleared at the start of each RenderContent and filled by RenderSlice, one entry per slice
    /// actually drawn, in drawing order.
    /// </summary>
    private List<IHitArea> _hitAreas = new List<IHitArea>();

    /// <summary>
    /// The data-label renderer is created here with a back-reference to this renderer, so it can
    /// read the geometry stored here during a render.
    /// </summary>
    public PieChartRenderer(IPieChart chart)
    {
        _chartBase = PieChart = chart;
        _pieDataLabelRenderer = new PieDataLabelRenderer(chart, this);
    }

    public override void RenderChart(IChartBase chart, IRenderEngine re, double left, double top, double width, double height)
    {
        // Coordinates are truncated to integers before layout.
        RenderContent((IRenderEngine2)re, (int)left, (int)top, (int)width, (int)height);
    }

    /// <summary>
    /// Renders the chart on specified render engine (base method).
    /// </summary>
    /// <param name="re">Render engine</param>
    /// <param name="width">Width of render engine</param>
    /// <param name="height">Height of render engine</param>
    public void RenderToSize(IRenderEngine2 re, int width, int height)
    {
        // Renders with the chart's top-left corner at the origin of the engine.
        RenderContent(re, 0, 0, width, height);
    }

    /// <summary>
    /// Renders the chart on specified render engine (internal use).
    /// </summary>
    /// <param name="re">Render engine</param>
    /// <param name="left">Left position</param>
    /// <param name="top">Top position</param>
    /// <param name="width">Width of render engine</param>
    /// <param name="height">Height of render engine</param>
    public void RenderContent(IRenderEngine2 re, int left, int top, int width, int height)
    {
        // A zero-sized target draws nothing, and leaves the hit areas and stored geometry from the
        // previous render in place.
        if (width == 0 || height == 0)
            return;
        _Rect rect = new _Rect(0, 0, width, height);
        rect.Left += left;
        rect.Top += top;

        // The rectangle is passed through the header, footer and legend steps in turn, each step
        // receiving the result of the previous one.
        rect = DrawTitle(re, rect, PieChart.Header, false);
        rect = DrawTitle(re, rect, PieChart.Footer, true);
        ILegend leg = PieChart.Legend;
        rect = MeasureLegend(re, leg, rect);

        _Rect chartArea = rect;

        // DataLabel
        IPieDataLabel dataLabel = PieChart.DataLabel;
        // Labels are shown only when a label object exists, its content template is non-empty and
        // its position is not None.
        bool showDataLabel = dataLabel != null && !string.IsNullOrEmpty(dataLabel.Content) && dataLabel.Position != PieLabelPosition.None;

        // Base margin in pixels around the pie, grown below to leave room for labels.
        double margin = 20;

        // Outside labels widen the margin by their configured offset.
        if (showDataLabel && dataLabel.Offset > 0 && dataLabel.Position == PieLabelPosition.Outside)
        {
            margin += dataLabel.Offset;
        }

        // Auto position:
        if (showDataLabel && dataLabel.Position == PieLabelPosition.Auto)
        {
            // Auto labels ask the label renderer how much room they need, and the margin is then
            // capped at a quarter of the smaller side; for a 400x300 area the cap is 75, so a
            // needed 100 plus the base 20 gives 75, not 120.
            var d = _pieDataLabelRenderer.GetDataLabelOffset(re, rect);
            margin += d;

            double max = 0.25 * Math.Min(rect.Width, rect.Height);
            margin = Math.Min(margin, max);
        }


        _Margin chartMargin = new _Margin
        {
            Left = margin,
            Top = margin,
            Right = margin,
            Bottom = margin
        };

        // Stored before the margin is applied, so AreaRect still includes the label margin.
        _areaRect = chartArea;
        rect = chartMargin.Apply(rect);

        // The rendering event fires after layout is done but before any slice is drawn.
        PieChart.OnRendering(re, width, height);

        // Old hit areas are dropped so only slices drawn in this render can be hit.
        _hitAreas.Clear();

        // get multi pie interface
        var ipie = RenderUtils.AsMultiPie(PieChart);

        if (ipie != null)
        {
            // A multi-pie source with a single group falls through to the single-pie path below.
            int ng = ipie.NGroups;

            if (ng > 1)
            {
                // multiple pies
                List<_Rect> pies = GetPieRects(rect, ng);
                // Tallest non-empty group name plus 22 pixels; every pie is pushed down by this
                // same amount so the pies stay aligned across the grid.
                double labelsHeight = 0;
                var gs = GetStyle();

                re.SetFont(gs.Font);
                for (int pie = 0; pie < ng; pie++)
                {
                    // calc group name height
                    string label = ipie.GetGroupName(pie);

                    if (!string.IsNullOrEmpty(label))
                    {
                        labelsHeight = Math.Max(labelsHeight,
                            re.MeasureString(label).Height + 22);
                    }
                }

                for (int pie = 0; pie < ng; pie++)
                {
                    var pieRect = pies[pie];

                    // adjust pie rectangle to accommodate pie header
                    pieRect.Top += labelsHeight;
                    // The pie's top moves down and its height shrinks by the same amount, keeping
                    // its bottom edge fixed.
                    pieRect.Height -= labelsHeight;

                    // render pie
                    RenderPie(re, pieRect, ipie.GetValues(pie), pie);
                }

                // pie headers (in the main rect over each pie)
                if (labelsHeight > 0)
                {
                    // Group names are drawn with the header style's stroke as their fill, after
                    // all pies so they appear over them.
                    re.SetFill(gs.Stroke);
                    re.SetFont(gs.Font);
                    for (int pie = 0; pie < ng; pie++)
                    {
                        string label = ipie.GetGroupName(pie);
                        
                        if (!string.IsNullOrEmpty(label))
                        {
                            var pieLabelRect = pies[pie];
                            // Long names are shortened with an ellipsis at the end to fit the
                            // pie's width, then centered horizontally at the top of that pie's
                            // cell.
                            label = RenderUtils.Compact(re, label, pieLabelRect.Width, EllipsisFormat.End);

                            var labelSize = re.MeasureString(label);

                            re.DrawString(label,
                                new _Point(pieLabelRect.Left + 0.5 * (pieLabelRect.Width - labelSize.Width), pieLabelRect.Top));
                        }
                    }
                }
            }
            else
            {
                // single pie
                RenderPie(re, rect, GetValues(), 0);
            }
        }
        else
        {
            // single pie
            RenderPie(re, rect, GetValues(), 0);
        }

        // With several pies, Center and _radius now hold the last pie's values, while this
        // rectangle covers the whole pie area.
        _plotRect = rect;

        if (showDataLabel)
        {
            // Labels are drawn after all slices so they sit on top of them.
            _pieDataLabelRenderer.Render(re);
        }


        // The legend is always rendered; with Position.None it receives None instead of the
        // measured position.
        if (leg.Position != Position.None)
        {
            leg.Render(re, _legendPosition, _legendRect);
        }
        else
        {
            leg.Render(re, Position.None, _legendRect);
        }
        // The rendered event fires last, after slices, labels and legend.
        PieChart.OnRendered(re, width, height);
    }

    /// <summary>
    /// Returns the header style combined with the chart style.
    /// </summary>
    _Style GetStyle()
    {
        // When there is no "Header" style the chart style is used as is; otherwise a missing
        // header stroke is taken from the header fill before the header style is combined with the
        // chart style.
        _Style style = _chartBase.GetStyle(null);
        _Style headerStyle = _chartBase.GetStyle("Header");

        if (headerStyle == null)
        {
            headerStyle = style;
        }
        else
        {
            if (headerStyle.Stroke == null)
                headerStyle.Stroke = headerStyle.Fill;
            headerStyle = headerStyle.Combine(style);
        }

        return headerStyle;
    }

    public List<IHitArea> HitAreas
    {
        get { return _hitAreas; }
    }

    public double Radius
    {
        get { return _radius; }
    }

    public _Point CenterPoint
    {
        get { return Center; }
    }

    public _Rect AreaRect
    {
        get { return _areaRect; }
    }

    public _Rect PlotRect
    {
        get { return _plotRect; }
    }

    /// <summary>
    /// Returns the list of items containing data to be rendered on the chart
    /// </summary>
    double[] GetValues()
    {
        // When the chart is a SeriesSource its values go through ReverseIfNeeded, so this order
        // can differ from what PieChart.GetValues returns.
        var values = PieChart.GetValues();

        // rearrange values if needed
        var source = PieChart as SeriesSource;
        if (source != null)
        {
            values = source.ReverseIfNeeded(values);
        }

        return values;
    }

    /// <summary>
    /// Split chart area into rectangles to show multiple pies
    /// (uniform distribution).
    /// </summary>
    List<_Rect> GetPieRects(_Rect bounds, int numPies)
    {
        // Tries every column count from 1 to numPies and keeps the layout whose square cell is
        // largest; a tie keeps the smaller column count because only a strictly larger cell
        // replaces the best.
        int n, bestN = 0;
        int bestNcol = numPies;
        int bestNrow = 1;
        int reserveH = 0;

        for (n = 1; n <= numPies; n++)
        {
            // find number of columns and rows for specified count
            int nrow = (int)Math.Floor((numPies + (n - 1)) / (double)n);
            int width = (int)Math.Floor((bounds.Width) / n);
            int height = (int)Math.Floor((bounds.Height) / nrow);

            // use smallest dimension
            height -= reserveH;
            // The cell is square, so its side is the smaller of the column width and row height.
            if (height < width)
                width = height;

            // remember best option
            if (width > bestN)
            {
                bestN = width;
                bestNcol = n;
                bestNrow = nrow;
            }
        }

        // calculate rectangles
        var list = new List<_Rect>();
        // Each rectangle is inset by this margin on every side, so a 200 cell yields a 184 square.
        int m = 8; // margin

        // center excess height
        double hc = 0.5 * (bounds.Width - bestN * bestNcol);
        double vc = 0.5 * (bounds.Height - (bestN + reserveH) * bestNrow);

        for (int row = 0; row < bestNrow; row++)
        {
            for (int col = 0; col < bestNcol; col++)
            {
                list.Add(new _Rect(
                    bounds.Left + bestN * col + m + hc,
                    bounds.Top + (bestN + reserveH) * row + m + vc + reserveH,
                    bestN - 2 * m,
                    bestN - 2 * m
                    ));
            }
        }

        return list;
    }

    /// <summary>
    /// Draws one pie into rect; pie is the group index used to build hit-area tags.
    /// </summary>
    void RenderPie(IRenderEngine2 re, _Rect rect, double[] values, int pie = 0)
    {
        if (values == null)
            return;

        int length = values.Length;
        // Total of the absolute valid values; if it is not positive nothing is drawn for this pie.
        double sum = GetTotalAbsValue(values);

        // Angles here are in degrees; 180 is added to the configured start angle before drawing.
        double startAngle = PieChart.StartAngle + 180;
        bool reversed = PieChart.Reversed;

        // Inner radius is a fraction of the outer radius, clamped to 0..1; 0 gives a plain pie.
        double innerR = PieChart.InnerRadius;
        if (innerR < 0) innerR = 0;
        else if (innerR > 1) innerR = 1;

        double offset = PieChart.Offset;
        double sliceOffset = PieChart.SelectedItemOffset;
        int selectedItem = PieChart.SelectedIndex;

        // A real start angle taking into account selected item position
        if (selectedItem >= 0 && selectedItem < length)
        {
            double selectedValue = values[selectedItem];
            Position selectedPos = PieChart.SelectedItemPosition;

            // For Left, Top, Bottom or Right the start angle is recomputed so the middle of the
            // selected slice points that way, replacing the configured start angle; Auto, None or
            // an invalid selected value keep it.
            if (selectedPos != Position.Auto && selectedPos != Position.None && DataUtils.IsValid(selectedValue))
            {
                double angle = 0.0;

                // Right leaves 0; in the non-reversed case Top is -90 and Bottom is 90, and
                // reversing swaps them.
                if (selectedPos == Position.Left)
                    angle = 180.0;
                else if (selectedPos == Position.Top)
                    angle = reversed ? 90 : -90;
                else if (selectedPos == Position.Bottom)
                    angle = reversed ? -90 : 90;

                // offset start angle to place selected segment where we need
                angle -= GetSliceAngle(selectedItem, values);

                // Reversed pies advance angles downward, so the result is mirrored; in the example
                // the start becomes 270 and slice 2 still centers on 0.
                if (reversed) angle = -angle;

                startAngle = angle;
            }
        }

        if (sum > 0)
        {
            double accAngle = startAngle * Math.PI / 180;
            double cx = rect.Left + 0.5 * rect.Width;
            double cy = rect.Top + 0.5 * rect.Height;

            // Half the smaller side of the rectangle, never below 1 pixel.
            double radius = Math.Min(0.5 * rect.Width, 0.5 * rect.Height);

            // pies could be rendered lower then labels, enforce min pie radius
            if (radius < 1) radius = 1;

            // initialize class fields for render
            // store center position
            Center = new _Point(cx, cy);

            // calc radius required to put selected item out of the pie
            double sliceOffs = Math.Max(sliceOffset, offset);
            if (sliceOffs > 0)
            {
                // Shrinks the pie so an offset slice still fits; offset is converted from a
                // fraction of the radius to pixels. Example: half side 100, offset 0.1 and
                // selected offset 0.25 give radius 80 and an 8 pixel offset.
                radius /= 1 + sliceOffs;
                offset *= radius;
            }

            // recalc radius to fit text
            if (PieChart.DataLabel.Position == PieLabelPosition.Outside)
            {
                // Outside labels take the largest label width or height off the radius, but the
                // radius never drops below 50, even if that exceeds the rectangle.
                var ts = MeasureText(re);
                radius = Math.Max(50, radius - Math.Max(ts.Width, ts.Height));
            }

            // Saved for the Radius accessor and for HitTest's small-pie fallback.
            _radius = radius;

            double innerRadius = innerR * radius;

            DrawPieSlices(re, values, radius, innerRadius, accAngle, offset, pie);
        }
    }

    internal virtual double GetTotalAbsValue(double[] values = null)
    {
        // Non-finite or otherwise invalid values, as judged by DataUtils.IsValid, are skipped;
        // negative values count by magnitude.
        return (values ?? GetValues()).Select(v => Math.Abs(v)).Where(val => DataUtils.IsValid(val)).Sum();
    }

    /// <summary>
    /// Returns the widest and tallest formatted data label, possibly taken from different labels,
    /// or an empty size when no label produces text.
    /// </summary>
    _Size MeasureText(IRenderEngine re)
    {
        _Size res = new _Size();

        // use DataLabel style for text formatting and measure
        var style = ((IStyleProvider)PieChart.DataLabel).GetStyle(null);
        re.SetFont(style.Font);

        var mpie = RenderUtils.AsMultiPie(PieChart);
        var values = PieChart.GetValues();
        // For a multi-pie source the point count is groups times the value count of the top-level
        // values.
        int n = (mpie != null) ? mpie.NGroups * values.Length : values.Length;

        for (int idx= 0; idx< n; idx++)
        {
            // A hit-test record is built for each point index only to format that point's label
            // template.
            HitTestInfo htinfo = new HitTestInfo(PieChart, new _Point(), ChartElement.None);
            htinfo.SetData(null, idx);
            if (htinfo.PointIndex >= 0)
            {
                var pdli = new HitTestFormatter(htinfo);
                string text = pdli.FormatTemplate(PieChart.DataLabel.Content);

                if (!string.IsNullOrEmpty(text))
                {
                    _Size s = re.MeasureString(text);
                    if (s.Width > res.Width)
                        res.Width = s.Width;
                    if (s.Height > res.Height)
                        res.Height = s.Height;
                }
            }
        }

        return res;
    }

    /// <summary>
    /// Returns the angle to the middle of the pie slice by index of slice and values.
    /// </summary>
    protected virtual double GetSliceAngle(int sliceIndex, double[] values = null)
    {
        // Returns degrees from the pie start to the middle of the slice: 360 times the valid
        // absolute values before it plus half its own, over the total. For {1, 1, 2} and index 2
        // this is 360 * 3 / 4 = 270.
        values = values ?? GetValues();

        double[] abs = values.Select(v => Math.Abs(v)).ToArray();

        double sum = GetTotalAbsValue(values);
        double sum1 = abs.Take(sliceIndex).Where(val => DataUtils.IsValid(val)).Sum();
        double current = abs[sliceIndex];

        return (360 * (sum1 + 0.5 * current) / sum);
    }

    /// <summary>
    /// This function renders all slices of pie or donut chart.
    /// </summary>
    /// <param name="re">Render engine</param>
    /// <param name="values">The array of values for slices</param>
    /// <param name="radius">Radius of pie</param>
    /// <param name="innerRadius">The inner radius of donut chart</param>
    /// <param name="startAngle">Angle where first slice starts (radians)</param>
    /// <param name="offset">The offset of selected slice</param>
    /// <param name="pie">Index of the pie</param>
    protected virtual void DrawPieSlices(IRenderEngine2 re, double[] values, double radius, double innerRadius, double startAngle, double offset, int pie = 0)
    {
        double sum = GetTotalAbsValue(values);

        RenderSlices(re, values, sum, radius, innerRadius, offset, startAngle, pie);
    }

    /// <summary>
    /// startAngle is in radians here; it is advanced by each slice's sweep, downward when the chart
    /// is reversed.
    /// </summary>
    void RenderSlices(IRenderEngine2 re, double[] values, double sum, double radius, double innerRadius, double offset, double startAngle, int pie = 0)
    {
        int n = values.Length;
        double cx = Center.X;
        double cy = Center.Y;
        bool reversed = PieChart.Reversed;
        double sliceOffset = PieChart.SelectedItemOffset;
        int selectedIndex = PieChart.SelectedIndex;

        SelectedSliceInfo selectedSlice = null;

        for (int i = 0; i < n; i++)
        {
            double v = values[i];
            // Invalid values are skipped without advancing the angle, so they leave no gap in the
            // pie.
            if (!DataUtils.IsValid(v))
                continue;
            v = Math.Abs(v); // negative values are rendered as positive

            // A slice counts as selected only in Point selection mode.
            bool sel = PieChart.SelectionMode == ChartSelectionMode.Point && i == PieChart.SelectedIndex;
            double cx1 = cx;
            double cy1 = cy;

            // get item color
            object brush = PieChart.GetColor(i);

            // Outline uses the palette color at full strength, while the fill is dimmed by
            // ApplyPaletteOpacity unless a custom palette is in use.
            re.SetStroke(brush);
            re.SetStrokePattern(null);
            re.SetStrokeThickness(1);
            brush = ApplyPaletteOpacity(brush);
            re.SetFill(brush);

            // Get a style and initialize strokes for the "Selected" css class
            if (PieChart.SelectionMode == ChartSelectionMode.Point && i == PieChart.SelectedIndex)
            {
                // The "Selected" style overrides the fill, stroke, thickness and pattern only
                // where it sets them; thickness is always taken from it.
                var selStyle = PieChart.GetStyle("Selected");
                if (selStyle != null)
                {
                    if (selStyle.Fill != null)
                        re.SetFill(selStyle.Fill);
                    if (selStyle.Stroke != null)
                        re.SetStroke(selStyle.Stroke);
                    re.SetStrokeThickness(selStyle.StrokeThickness);
                    if (selStyle.StrokePattern != null)
                        re.SetStrokePattern(selStyle.StrokePattern);
                }
            }


            // calculate angle which corresponds to the value of the slice
            double angle = Math.Abs(v - sum) < 1e-10 ? 360 * Math.PI / 180 : 360 * v / sum * Math.PI / 180;

            // The selected slice moves by SelectedItemOffset times the radius; all other slices
            // use the general offset, already in pixels.
            double currentOffset = sel ? sliceOffset * radius : offset;

            // angle
            var halfAngle = reversed ?
                startAngle - 0.5 * angle : startAngle + 0.5 * angle;

            // adjust the coordinates of the center for using the selected offset
            if (currentOffset > 0)
            {
                double halfAngle1 = startAngle + 0.5 * angle;
                if (reversed) halfAngle1 = -halfAngle1;
                cx1 += currentOffset * Math.Cos(halfAngle);
                cy1 += currentOffset * Math.Sin(halfAngle);
            }

            // single slice pie to be handled separately
            if (angle >= 2 * Math.PI)
            {
                cx1 = cx;
                cy1 = cy;
            }

            // in case of selection slice info may be required for rendering (free target slice feat)
            if (sel)
            {
                // Geometry is saved so the selected slice can be drawn after the loop, on top of
                // its neighbours.
                selectedSlice = new SelectedSliceInfo()
                {
                    SliceIndex = i,
                    CenterX = cx1,
                    CenterY = cy1,
                    OuterRadius = radius,
                    InnerRadius = innerRadius,
                    StartAngle = startAngle,
                    SweepAngle = angle
                };
            }

            DrawSliceIfVisible(re, cx1, cy1, halfAngle, i, radius, innerRadius, startAngle, angle, sel, pie);

            // update starting angle
            if (reversed) startAngle -= angle;
            else startAngle += angle;
        }

        // a slice can have a free target, so render it over all slices
        if (selectedSlice != null)
        {
            // Drawing state is set again because the loop left the last slice's brush and style in
            // place; this fill is the palette color without the opacity dimming.
            var brush = PieChart.GetColor(selectedSlice.SliceIndex);
            re.SetFill(brush);
            re.SetStroke(brush);

            // initialize slice style over the default style from rendering loop

            var stl = PieChart.GetStyle("Selected");

            if (stl != null)
            {
                if (stl.Fill != null)
                    re.SetFill(stl.Fill);
                if (stl.Stroke != null)
                    re.SetStroke(stl.Stroke);
                re.SetStrokeThickness(stl.StrokeThickness);
                if (stl.StrokePattern != null)
                    re.SetStrokePattern(stl.StrokePattern);
            }

            DrawSelectedSlice(re, selectedSlice, pie);
        }
    }

    #region Rendering routine extensibility

    /// <summary>
    /// Selected slices are skipped here because they are drawn later through DrawSelectedSlice.
    /// </summary>
    protected void DrawSliceIfVisible(IRenderEngine2 re, double cx, double cy, double halfAngle, int i, 
        double radius, double innerRadius, double startAngle, double angle, bool sel, int pie = 0)
    {
        // no processing for selected slice, postponed to the end
        if (sel)
            return;

        RenderSlice(re, i, cx, cy, radius, innerRadius, startAngle, angle, pie);
    }

    protected void DrawSelectedSlice(IRenderEngine2 re, SelectedSliceInfo selSlice, int pie = 0)
    {
        RenderSlice(re, selSlice.SliceIndex, selSlice.CenterX, selSlice.CenterY, selSlice.OuterRadius,
            selSlice.InnerRadius, selSlice.StartAngle, selSlice.SweepAngle, pie);
    }

    /// <summary>
    /// Draws one slice and records its hit area; cx and cy may be pushed out from the pie center by
    /// an offset.
    /// </summary>
    void RenderSlice(IRenderEngine2 re, int i, double cx, double cy, double radius, double innerRadius, double startAngle, double angle, int pie = 0)
    {
        // fire sliceRendering event
        if (!PieChart.OnSliceRendering(re, cx, cy, i, radius, innerRadius, startAngle, angle))
            return;

        // begin render impl
        var rsi = new PieSliceGeometry
        {
            SliceIndex = i,
            CenterX = cx,
            CenterY = cy,
            OuterRadius = radius,
            InnerRadius = innerRadius,
            StartAngle = startAngle,
            SweepAngle = angle
        };

        // The geometry object is passed to AdjustSlice for SeriesSource charts, and drawing below
        // reads its properties afterwards, so changes made there affect the drawn shape and hit
        // area.
        var hao = PieChart as SeriesSource;

        if (hao != null)
            hao.AdjustSlice(rsi);

        IHitArea hitArea = null;
        // In a reversed pie the slice runs downward from StartAngle, so drawing starts at
        // StartAngle minus the sweep with a positive sweep.
        if (PieChart.Reversed)
        {
            if (innerRadius > 0)
            {
                // A zero sweep draws nothing and adds no hit area.
                if (angle != 0)
                {
                    re.DrawDonutSegment(rsi.CenterX, rsi.CenterY, rsi.OuterRadius, rsi.InnerRadius, rsi.StartAngle - rsi.SweepAngle, rsi.SweepAngle);
                    hitArea = new DonutArea(new _Point(rsi.CenterX, rsi.CenterY), rsi.OuterRadius, rsi.InnerRadius, rsi.StartAngle - rsi.SweepAngle, rsi.SweepAngle);
                }
            }
            else
            {
                if (angle != 0)
                {
                    re.DrawPieSegment(rsi.CenterX, rsi.CenterY, rsi.OuterRadius, rsi.StartAngle - rsi.SweepAngle, rsi.SweepAngle);
                    hitArea = new ArcArea(new _Point(rsi.CenterX, rsi.CenterY), rsi.OuterRadius, rsi.StartAngle - rsi.SweepAngle, rsi.SweepAngle);
                }
            }
        }
        else
        {
            if (innerRadius > 0)
            {
                if (angle != 0)
                {
                    re.DrawDonutSegment(rsi.CenterX, rsi.CenterY, rsi.OuterRadius, rsi.InnerRadius, rsi.StartAngle, rsi.SweepAngle);
                    hitArea = new DonutArea(new _Point(rsi.CenterX, rsi.CenterY), rsi.OuterRadius, rsi.InnerRadius, rsi.StartAngle, rsi.SweepAngle);
                }
            }
            else
            {
                if (angle != 0)
                {
                    re.DrawPieSegment(rsi.CenterX, rsi.CenterY, rsi.OuterRadius, rsi.StartAngle, rsi.SweepAngle);
                    hitArea = new ArcArea(new _Point(rsi.CenterX, rsi.CenterY), rsi.OuterRadius, rsi.StartAngle, rsi.SweepAngle);
                }
            }
        }

        if (hitArea != null)
        {
            var apie = RenderUtils.AsMultiPie(PieChart);

            // In a multi-pie the tag is a flat index, slice plus group times the first group's
            // value count; with 3 groups of 4 values, slice 2 of group 1 gets 6. A single pie uses
            // the slice index.
            hitArea.Tag = (apie != null && apie.NGroups > 1) ?
                i + pie * apie.GetValues(0).Length : i;
            _hitAreas.Add(hitArea);
        }

        // end render impl

        // fire sliceRendered event
        PieChart.OnSliceRendered(re, cx, cy, i, radius, innerRadius, startAngle, angle);
    }
    #endregion

    #region Utility methods

    /// <summary>
    /// Checks regions in order header, footer, legend, plot, so overlapping regions resolve to the
    /// first match.
    /// </summary>
    internal HitTestInfo HitTest(_Point pt)
    {
        HitTestInfo htInfo = new HitTestInfo(PieChart, pt, ChartElement.None);

        int id = -1;

        if (_headerRect.Contains(pt.X, pt.Y))
        {
            htInfo.ChartElement = ChartElement.Header;
        }
        else if (_footerRect.Contains(pt.X, pt.Y))
        {
            htInfo.ChartElement = ChartElement.Footer;
        }
        else if (_legendRect.Contains(pt.X, pt.Y))
        {
            htInfo.ChartElement = ChartElement.Legend;
            // A legend hit reports the data point of the legend entry under the pointer, when
            // there is one.
            id = PieChart.Legend.HitTest(pt.X, pt.Y);
            if (id >= 0)
                htInfo.SetData(null, id);
        }
        else if (_plotRect.Contains(pt.X, pt.Y) || _radius <= 1)
        {
            // check if cursor is over pie or donut segment
            int count = _hitAreas.Count;
            double mindist = double.NaN;
            IHitArea closest = null;

            for (int i = 0; i < count; i++)
            {
                var pt1 = pt;

                // hit test
                IHitArea area = _hitAreas[i];
                // The first area containing the point wins, in drawing order, with distance 0.
                if (area.Contains(pt1))
                {
                    htInfo.SetData(null, (int)area.Tag);
                    htInfo.Distance = 0.0;
                    break;
                }

                // calc distance
                double dist = area.Distance(pt1);
                // Areas whose distance is NaN are ignored when searching for the nearest slice.
                if (!double.IsNaN(dist))
                {
                    if (double.IsNaN(mindist) || dist < mindist)
                    {
                        mindist = dist;
                        closest = area;
                    }
                }
            }

            // The containment branch sets Distance to zero, which keeps this nearest-area fallback
            // from overwriting an exact hit.
            if (htInfo.Distance != 0 && closest != null)
            {
                htInfo.SetData(null, (int)closest.Tag);
                htInfo.Distance = mindist;
            }

            // Any point in this branch reports ChartArea, whether or not a slice was found.
            htInfo.ChartElement = ChartElement.ChartArea;
        }

        return htInfo;
    }


 

    /// <summary>
    /// Dims slice brush a bit to make highlighting effective.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    protected object ApplyPaletteOpacity(object key)
    {
        // Charts reporting a "CustomPalette" metric of 1 keep their colors; others are drawn at
        // 0.7 opacity.
        if (PieChart is IMetricProvider && (PieChart as IMetricProvider).GetMetric("CustomPalette") == 1)
            return key; // do not change custom palette colors

        return RenderUtils.SetOpacity(key, 0.7);
    }

    #endregion Utility methods

    /// <summary>
    /// Geometry of a deferred selected slice; as a class without its own equality it is compared by
    /// reference when used as a dictionary key.
    /// </summary>
    protected class SelectedSliceInfo
    {
        public int SliceIndex;
        public double CenterX;
        public double CenterY;
        public double OuterRadius;
        public double InnerRadius;
        public double StartAngle;
        public double SweepAngle;
    }
}

/// <summary>
/// Mutable slice geometry handed to SeriesSource.AdjustSlice before a slice is drawn and
/// hit-tested.
/// </summary>
internal class PieSliceGeometry
{
    public int SliceIndex { get; set; }
    public double CenterX { get; set; }
    public double CenterY { get; set; }
    public double OuterRadius { get; set; }
    public double InnerRadius { get; set; }
    public double StartAngle { get; set; }
    public double SweepAngle { get; set; }
}

/// <summary>
/// Draws nested items as concentric rings, one per depth level, with each child sharing its
/// parent's angular sector in proportion to its value.
/// </summary>
internal class TreePieChartRenderer : PieChartRenderer
{
    /// <summary>
    /// Deepest level found by GetItemsInfo; each ring gets 1 / _maxDepth of the radial space
    /// between inner and outer radius.
    /// </summary>
    int _maxDepth = 1;
    int _sliceIdx;
    int _itemIdx;
    /// <summary>
    /// Sum of the absolute values of the top-level items; it replaces the flat total as the
    /// full-circle value.
    /// </summary>
    double _sumData;
    List<string> _axisXLabels = new List<string>();
    List<double> _seriesValues = new List<double>();
    List<string> _legendByLabels = new List<string>();

    // the list of items which contain subitems
    List<TreeItem> _itemsPath = new List<TreeItem>();

    // the dictionary of slice index and treeItem
    Dictionary<int, TreeItem> _sliceInedixes = new Dictionary<int, TreeItem>();

    // the list of top level items
    List<TreeItem> _rootItems = new List<TreeItem>();
    
    // the list of all  items with applied flattening or by top level
    List<TreeItem> _renderedItems = new List<TreeItem>();

    // the map of selected slices and their items
    Dictionary<SelectedSliceInfo, TreeItem> _selectedItems = new Dictionary<SelectedSliceInfo, TreeItem>();
    
    /// <summary>
    /// The assignment repeats what the base constructor already stores in PieChart.
    /// </summary>
    public TreePieChartRenderer(IPieChart chart) : base(chart) 
    {
        PieChart = chart;   
    }

    /// <summary>
    /// Resets all derived state, loads items and derives indices, depth and totals; the out lists
    /// are the renderer's own instances, so later loads clear and refill them.
    /// </summary>
    internal void LoadTree(object flatSource, string label, string value, string children, out List<string> axisXLabels, out List<string> legendByLabels, out List<double> seriesValues)
    {
        Initialize();
        // Root and rendered lists start as the same list object; TreeItems can later swap the
        // rendered list for another.
        _rootItems = _renderedItems = TreeItemSource.GetItems(flatSource, label, value, children);

        // count max items depth
        _sumData = GetItemsInfo(_renderedItems, 1);

        axisXLabels = _axisXLabels;
        legendByLabels = _legendByLabels;
        seriesValues = _seriesValues;
    }

    /// <summary>
    /// Degrees from the start to the middle of the item's sector, measured on the whole circle
    /// rather than within the parent. Example: roots A(3) and B with B1(2), B2(3): B2 has 2 before
    /// it in B plus 3 before B, so 360 * (5 + 1.5) / 8 = 292.5.
    /// </summary>
    protected override double GetSliceAngle(int sliceIndex, double[] values = null)
    {
        TreeItem item = _sliceInedixes[sliceIndex];
        double curSum = GetSliceSum(item);
        
        // Start angle calculations
        return (360 * (curSum + Math.Abs(0.5 * item.Value)) / _sumData);
    }

    internal override double GetTotalAbsValue(double[] values = null)
    {
        return _sumData;
    }

    /// <summary>
    /// Renders all levels starting at the roots over a full circle, then draws every selected item
    /// on top and clears its selection flag so the next render recomputes it.
    /// </summary>
    protected override void DrawPieSlices(IRenderEngine2 re, double[] values, double radius, double innerRadius, double startAngle, double offset, int pie = 0)
    {
        IRenderEngine2 engine = re;
        
        _selectedItems.Clear();
        double sumData = GetTotalAbsValue(null);
        
        RenderSlices(engine, Center.X, Center.Y, _renderedItems, sumData, radius, innerRadius, offset, 2 * Math.PI, startAngle, 1);

        if (_selectedItems.Count != 0)
        {
            _selectedItems.Keys.ToList().ForEach(selSlice =>
            {
                var selItem = _selectedItems[selSlice];
                // A selected item is colored by its root's palette index, without opacity dimming,
                // unless the "Selected" style overrides it.
                var brush = PieChart.GetColor(selItem.RootIndex);
                engine.SetFill(brush);
                engine.SetStroke(brush);

                var stl = PieChart.GetStyle("Selected");

                if (stl != null)
                {
                    if (stl.Fill != null)
                        engine.SetFill(stl.Fill);
                    if (stl.Stroke != null)
                        engine.SetStroke(stl.Stroke);
                    engine.SetStrokeThickness(stl.StrokeThickness);
                    if (stl.StrokePattern != null)
                        engine.SetStrokePattern(stl.StrokePattern);
                }

                DrawSelectedSlice(engine, selSlice, 0);
                
                _selectedItems[selSlice].IsSelected = false;
            });
        }
    }

    /// <summary>
    /// Recursive per level: grow is the 1-based depth, sumData the parent's value (or the root
    /// total) and sumSectorLength the parent's sweep in radians.
    /// </summary>
    private void RenderSlices(IRenderEngine2 re, double cx, double cy, List<TreeItem> renderedItems, double sumData, double radius, double innerRadius, double offset, double sumSectorLength, double startAngle, double grow)
    {
        double sliceOffset = PieChart.SelectedItemOffset;
        bool reversed = PieChart.Reversed;
        
        int count = renderedItems.Count;
        // calculate the width of a level ring
        double levelWidth = (radius - innerRadius) / _maxDepth;

        // calculate the depth of current level
        double radius2 = radius - ((_maxDepth - grow) * levelWidth);
        double radius1 = innerRadius + (grow - 1) * levelWidth;

        for (int i = 0; i < count; i++)
        {
            double cx1 = cx;
            double cy1 = cy;

            // Colors are set only for top-level items; deeper items draw with the fill and stroke
            // last set for their root.
            if (grow == 1)
            {
                object brush = PieChart.GetColor(i);
                re.SetStroke(brush);
                re.SetStrokePattern(null);
                re.SetStrokeThickness(1);
                brush = ApplyPaletteOpacity(brush);
                re.SetFill(brush);
            }

            var item = renderedItems[i];
            
            double itemValue = Math.Abs(item.Value);
                
            // calculate angle which corresponds to the value of the slice
            double angle = Math.Abs(itemValue - sumData) < 1e-10 ?
                sumSectorLength : sumSectorLength * itemValue / sumData;

            // The flag is set in this item's own iteration, before its children are rendered, so
            // children can see that their parent is selected.
            bool sel = PieChart.SelectionMode == ChartSelectionMode.Point && item.Index == PieChart.SelectedIndex;
            if (sel)
                item.IsSelected = sel;
            sel = item.IsSelected;

            // Only a selected item whose parent is not selected is pushed out, by
            // SelectedItemOffset times this level's outer radius.
            double currentOffset = sel && (item.ParentItem == null || !item.ParentItem.IsSelected) ? sliceOffset * radius2 : offset;

            // the angle of selected sector is calculated again because of limited position. reference to "reversed"
            var halfAngle = reversed ? (startAngle - (0.5 * angle)) : (startAngle + 0.5 * angle);
            if (currentOffset > 0)
            {
                double halfAngle1 = startAngle + 0.5 * angle;

                if (reversed) 
                    halfAngle1 = -halfAngle1;

                cx1 += (currentOffset * Math.Cos(halfAngle));
                cy1 += (currentOffset * Math.Sin(halfAngle));
            }
            // single slice pie to be handled separately
            if (angle >= 2 * Math.PI)
            {
                cx1 = cx;
                cy1 = cy;
            }

            // if item has subitems, render them
            if (item.HasItems)
            {
                // Children are rendered from this item's possibly shifted center and sector with
                // zero offset, so they move together with their parent.
                RenderSlices(re, cx1, cy1, item.Items, itemValue, radius, innerRadius, 0, angle, startAngle, grow + 1);
            }

            if (sel)
            {
                SelectedSliceInfo selSlice = new SelectedSliceInfo()
                {
                    SliceIndex = item.Index,
                    CenterX = cx1,
                    CenterY = cy1,
                    OuterRadius = radius2,
                    InnerRadius = radius1,
                    StartAngle = startAngle,
                    SweepAngle = angle
                };
                // Selected items are stored and drawn after the whole tree, so they appear above
                // other rings.
                _selectedItems.Add(selSlice, item);
            }
            else
                DrawSliceIfVisible(re, cx1, cy1, halfAngle, item.Index, radius2, radius1, startAngle, angle, item.IsSelected, 0);

            if (reversed) startAngle -= angle;
            else startAngle += angle;
        }
    }


    /// <summary>
    /// Depth-first walk that assigns indices, parents and root numbers, replaces each parent's
    /// value with the sum of its children's absolute values, and returns the absolute sum of this
    /// list.
    /// </summary>
    private double GetItemsInfo(List<TreeItem> items, int level)
    { 
        double res = 0.0;

        if (_maxDepth < level)
            _maxDepth = level;

        items.ForEach(item =>
        {
            if (level == 1)
            {
                // Top-level items get consecutive root numbers, used for palette colors and legend
                // labels.
                item.RootIndex = _itemIdx++;
                _legendByLabels.Add(item.Name);
            }

            // if item has a subitems, thus has a value
            double val = 0.0;
            if (item.HasItems)
            {
                // The item is pushed before recursing so its children find it as their parent; the
                // matching pop is at the end of the child call.
                _itemsPath.Add(item);
                val = GetItemsInfo(item.Items, level + 1);
            }
            else
                val = item.Value;
            // get a parent item 
            if (_itemsPath.Count != 0)
                item.ParentItem = _itemsPath[_itemsPath.Count - 1];

            item.Value = val;

            // Indices are assigned after children are processed, so with roots A and B(B1, B2) the
            // order is A 0, B1 1, B2 2, B 3; series values and labels follow the same order.
            item.Index = _sliceIdx;

            _seriesValues.Add(val);
            _axisXLabels.Add(item.Name);

            _sliceInedixes.Add(_sliceIdx++, item);


            res += Math.Abs(val);
        });

        // return from the recursion if there are no subitems
        if (_itemsPath.Count != 0)
        {
            _itemsPath.RemoveAt(_itemsPath.Count - 1);
        }

        return res;
    }

    /// <summary>
    /// Sums the absolute values of everything that comes before the item on the circle: earlier
    /// siblings at its own level plus the same sum for each ancestor.
    /// </summary>
    private double GetSliceSum(TreeItem item)
    {
        double sum = 0.0;
        TreeItem parentItem = item.ParentItem;

        if (parentItem != null)
        {
            foreach (TreeItem sibling in parentItem.Items)
            {
                if (sibling == item)
                    break;

                sum += Math.Abs(sibling.Value);
            }

            sum += GetSliceSum(parentItem);
        }
        else 
        {
            foreach (TreeItem sibling in _renderedItems)
            {
                if (sibling == item)
                    break;

                sum += Math.Abs(sibling.Value);
            }
        }

        return sum;
    }

    /// <summary>
    /// Resets lists, counters and depth before a new tree is loaded; _rootItems is left for
    /// LoadTree to replace.
    /// </summary>
    void Initialize()
    {
        _axisXLabels.Clear();
        _seriesValues.Clear();
        _legendByLabels.Clear();
        _sliceInedixes.Clear();
        _itemsPath.Clear();
        _renderedItems.Clear();
        _selectedItems.Clear();

        _itemIdx = 0;
        _sliceIdx = 0;
        _sumData = 0.0;
        _maxDepth = 1;
    }

    private Dictionary<int, TreeItem> SliceInedixes
    {
        get { return _sliceInedixes; }
    }

    /// <summary>
    /// Returns null for an index that no item was given.
    /// </summary>
    internal TreeItem GetItem(int sliceIndex)
    {
        if (SliceInedixes != null && SliceInedixes.ContainsKey(sliceIndex))
            return SliceInedixes[sliceIndex];

        return null;
    }

    /// <summary>
    /// A non-empty flattenBy returns the item's single original object; otherwise its original flat
    /// items are returned.
    /// </summary>
    internal object GetOriginalData(string flattenBy, int nodeIndex)
    {
        var item = GetItem(nodeIndex);
        if (item != null)
        {
            if (!string.IsNullOrEmpty(flattenBy))
                return item.OriginalItem;
            else
                return item.OriginalFlatItems;
        }
        return null;
    }


    internal List<TreeItem> TreeItems 
    { 
        get { return _renderedItems; }
        // Replaces the rendered list and rebuilds indices, labels, depth and the total from it,
        // while RootItems keeps the list loaded by LoadTree.
        set
        {
            _renderedItems = value;
            _legendByLabels.Clear();
            _axisXLabels.Clear();
            _seriesValues.Clear();
            _sliceInedixes.Clear();
            _itemIdx = 0;
            _sliceIdx = 0;
            _maxDepth = 1;
            _sumData = GetItemsInfo(_renderedItems, 1);
        }
    }

    /// <summary>
    /// the list of top level items.
    /// </summary>
    internal List<TreeItem> RootItems { get { return _rootItems; } }
}
