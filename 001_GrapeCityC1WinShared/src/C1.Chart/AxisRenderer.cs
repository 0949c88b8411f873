/*
 * Lays out and draws one chart axis. It measures how much room the tick labels, grouped-label
 * bands and title need, builds the list of tick values with their label strings, maps data values
 * to pixel positions, and paints ticks, grid lines, labels, group bands, expand buttons and the
 * title. Callers first call UpdateActualLimits to fix the data range, label lists and date/number
 * mode, then GetHeight to size the axis band, then Layout to hand over rectangles (which rebuilds
 * the value-to-pixel mapping), and finally Render or RenderPolar. The steps share state through
 * fields: _annoSize, _actualAngle, _heights and _range come from measurement and drive drawing.
 * _rects, _hitRects and axisLabels collect what was drawn so later hit tests can answer.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections;

namespace C1.Chart
{
    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AxisRenderer
    {

        /// <summary>
        /// Keeps the axis both as IAxis and, when it is one, as AxisBase, which supplies Formatter,
        /// TitleAngle and RoundLimits; _axisBase stays null for other axis types. Convert starts
        /// out as the linear formula with val0 and k both zero, so every value maps to 0 until
        /// Layout calls UpdateConvert.
        /// </summary>
        public AxisRenderer(IAxis axis)
        {
            _axis = axis;
            _axisBase = axis as AxisBase;
            _convertFunc = ConvertRegular;
        }

        #region Variables
        /// <summary>
        /// Label strings handed in by UpdateActualLimits or copied from the axis CustomLabels. When
        /// _values is empty, label i sits at data position i (0, 1, 2...), which is how category
        /// axes are handled throughout.
        /// </summary>
        private List<string> _lbls = new List<string>();
        /// <summary>
        /// Data positions paired one to one with _lbls. IsOverlapped uses them only when the two
        /// counts match; otherwise it falls back to index positions.
        /// </summary>
        private List<double> _values = new List<double>();
        private IAxis _axis;
        private AxisBase _axisBase;
        /// <summary>
        /// _annoSize is the largest measured label box, already enlarged for rotation; _szTitle is
        /// the measured title box. Both are written while GetHeight runs and read later by the
        /// margin properties, GetAnnoNumber and the drawing code.
        /// </summary>
        private _Size _annoSize, _szTitle;
        /// <summary>
        /// Boxes of labels drawn in the current pass. TestIntersection checks each new label
        /// against them so overlapping labels can be skipped. The list is cleared at the start of
        /// each tick pass in Render and RenderPolar.
        /// </summary>
        private List<_Rect> _rects = new List<_Rect>();
        /// <summary>
        /// _plotrect bounds the grid lines; _axrect is the band the axis draws into and the frame
        /// Convert maps values onto.
        /// </summary>
        private _Rect _plotrect, _axrect;

        private const double _GRIDLINE_WIDTH = 0.25;
        private const double _LINE_WIDTH = 1;
        private const double _TICK_WIDTH = 1;
        private const double _TICK_OVERLAP = 1;
        /// <summary>
        /// Pixel gap between the end of a tick and the start of its label; it is also added to the
        /// band thickness of Y axes.
        /// </summary>
        private const double _TICK_LABEL_DISTANCE = 4;
        /// <summary>
        /// Upper bound on how many minor positions CreateMinors collects, so a tiny MinorUnit over
        /// a wide range cannot produce an unbounded list.
        /// </summary>
        private const double MAX_MINOR = 1000;
        /// <summary>
        /// Extra pixels added to the label width of a Y axis band when measuring it.
        /// </summary>
        private const int GROUPED_LABEL_MARGIN = 2;

        /// <summary>
        /// Set from the data type in UpdateActualLimits. isTime switches FormatValue and label
        /// generation to dates held as OLE Automation day numbers; either flag also enables limit
        /// animation.
        /// </summary>
        private bool isTime, isNumeric;
        /// <summary>
        /// Visible range used for label generation, ConvertBack and as the animation target.
        /// UpdateActualLimits sets it after optional rounding, widening of an empty range and the
        /// log-axis floor.
        /// </summary>
        private double _actualMin, _actualMax;
        /// <summary>
        /// Label angle chosen during measurement: the axis LabelAngle, or for an X axis with an
        /// unset angle either -45 (labels would overlap) or 0. Render clamps it to [-90, 90] before
        /// use.
        /// </summary>
        private double _actualAngle;
        /// <summary>
        /// Default date format picked from the visible range in UpdateActualLimits; used whenever
        /// the axis Format is empty.
        /// </summary>
        private string _defFmtTime;
        /// <summary>
        /// Set by AddMinMaxLabels when it put the range ends at the front of the value list.
        /// CreateMinors counts these flags to skip those leading entries when it derives minor
        /// spacing.
        /// </summary>
        private bool addedMinLabel, addedMaxLabel;

        //custom labels
        private Dictionary<double, string> _customLabels;
        /// <summary>
        /// Cache for GetCustomLabels: _labels is rebuilt only when the ItemsSource reference or the
        /// Binding text differs from the remembered _itemsSource and _binding.
        /// </summary>
        private Dictionary<double, string> _labels;
        private string _binding;
        private IEnumerable _itemsSource;

        //overlapping labels
        double _wlbl;

        /// <summary>
        /// Largest header text from the group provider, measured in the title font. It stays
        /// zero-sized unless GetHeight took the GroupProvider path, and it feeds MarginLeft,
        /// MarginTop, HasHeader and the header border boxes.
        /// </summary>
        _Size maxHeaderSize;

        /// <summary>
        /// Rows of grouped labels. Render uses the first row as the ordinary tick labels;
        /// DrawGroups draws the rows as stacked bands, skipping the first in some separator modes.
        /// </summary>
        List<IEnumerable<DoubleRange>> _axisGroupedLabels;
        /// <summary>
        /// Thickness in pixels of each label band, filled by GetHeight. Index 0 is the tick label
        /// band, later indices are group levels, and hidden levels hold 0. DrawGroups and
        /// DrawNumericRange stack the bands by adding these values to a running offset.
        /// </summary>
        int[] _heights;
        /// <summary>
        /// Data span of all series bound to this axis, computed by GetHeight for the GroupProvider
        /// path. It stays null when no series has values or the data is neither numeric nor date,
        /// and then no group levels are measured or drawn.
        /// </summary>
        internal IRange _range;

        /// <summary>
        /// One entry per drawn group level: the box of its expand/collapse button, or null when the
        /// level has no button. HitTest returns an index into this list.
        /// </summary>
        private List<_Rect?> _hitRects = new List<_Rect?>();

        #endregion

        #region Public properties
        /// <summary>
        /// Limits captured at the start of UpdateActualLimits so ActualMin and ActualMax can
        /// interpolate from them. They are NaN until the first update, which keeps animation off.
        /// </summary>
        private double _oldMin = double.NaN;
        private double _oldMax = double.NaN;

        /// <summary>
        /// Only numeric and date axes interpolate their limits while animating; category axes jump
        /// straight to the new range.
        /// </summary>
        bool CanAnimate
        {
            get { return isNumeric || isTime; }
        }

        /// <exclude/>
        public double ActualMin
        {
            get
            {
                // While an animated chart is running, returns _oldMin + _amount × (_actualMin −
                // _oldMin); for example old 0, new 100 and amount 0.25 give 25. It returns the
                // plain _actualMin when the chart is not animating, the old limits are NaN, or the
                // old range was empty.
                AnimatedChart animation = _axis.Chart as AnimatedChart;
                return animation != null && animation.IsAnimated && CanAnimate && animation.IsRunning && !double.IsNaN(_oldMin) && _oldMin != _oldMax ? _oldMin + animation._amount * (_actualMin - _oldMin) : _actualMin;
            }
        }

        /// <exclude/>
        public double ActualMax
        {
            get
            {
                // Same interpolation as ActualMin, applied to the upper limit, so both ends move
                // together during an animation.
                AnimatedChart animation = _axis.Chart as AnimatedChart;
                return animation != null && animation.IsAnimated && CanAnimate && animation.IsRunning && !double.IsNaN(_oldMax) && _oldMin != _oldMax ? _oldMax + animation._amount * (_actualMax - _oldMax) : _actualMax;
            }
        }

        /// <exclude/>
        public _Rect AxisRect { get { return _axrect; } }

        /// <exclude/>
        public _Size AnnoSize { get { return _annoSize; } set { _annoSize = value; } }

        /// <exclude/>
        public _Size TitleSize { get { return _szTitle; } }

        /// <exclude/>
        public double MarginLeft { get { return Math.Max(.5 * AnnoSize.Width, maxHeaderSize.Width); } }
        /// <exclude/>
        public double MarginRight { get { return .5 * AnnoSize.Width; } }
        /// <exclude/>
        public double MarginTop { get { return Math.Max(.5 * AnnoSize.Height, maxHeaderSize.Height); } }
        /// <exclude/>
        public double MarginBottom { get { return .5 * AnnoSize.Height; } }

        /// <exclude/>
        public bool HasHeader
        {
            get
            {
                // True only when the header measurement in GetHeight produced a positive width and
                // height, which happens only on the GroupProvider path with an
                // IAxisGroupHeaderProvider.
                return maxHeaderSize.Width > 0 && maxHeaderSize.Height > 0;
            }
        }

        /// <exclude/>
        internal List<IEnumerable<DoubleRange>> AxisGroupedLabels
        {
            get { return _axisGroupedLabels; }
            // Assigning the same list reference again is ignored.
            set { if (_axisGroupedLabels != value) { _axisGroupedLabels = value; } }
        }

        /// <exclude/>
        internal  ChartType? ChartType { get; set; }
        #endregion

        #region Public methods

        /// <exclude/>
        public double GetHeight(IRenderEngine engine, double maxw)
        {
            // Returns the band thickness across the axis: the label bands plus the title height.
            // It takes one of three paths: grouped label rows, GroupProvider levels, or a single
            // row of tick labels. It also sets _annoSize, _actualAngle, _heights, _range,
            // maxHeaderSize and _szTitle, which Render relies on, so it must run before drawing.
            // The 2.0 start value is overwritten by every path.
            var ax = _axis;
            var total = 2.0;
            // A positive GroupVisibilityLevel n hides levels below n, a negative −n hides levels
            // above n, and zero shows all. For example, with three rows, 2 hides row 1 and −2
            // hides row 3. Hidden rows still get a zero entry, so indexes line up with the rows.
            var visibility = ax.GroupVisibilityLevel;
            var penStyle = ax.GetGroupStyle();
            var strokeThickness = penStyle == null ? 0 : penStyle.StrokeThickness;
            if (AxisGroupedLabels != null && AxisGroupedLabels.Any())
            {
                var heightList = new Queue<int>();
                var lvl = 0;
                foreach (var row in AxisGroupedLabels)
                {
                    lvl++;
                    if (visibility > 0 && lvl < visibility || visibility < 0 && lvl > -visibility)
                    {
                        heightList.Enqueue(0);
                        continue;
                    }

                    // Each row is measured by GetAnnoSize, with the label angle applied only to
                    // the first row. The first row adds half the group stroke thickness and each
                    // later row a full one, because heightList already holds an entry (even a
                    // hidden zero) by then. The sum is rounded to whole pixels.
                    var n = (int)Math.Round(GetAnnoSize(engine, ax, maxw, row.Select<DoubleRange, string>(p => p.Name).ToList(), row != AxisGroupedLabels.FirstOrDefault()) + (heightList.Any() ? strokeThickness : strokeThickness / 2));
                    heightList.Enqueue(n);
                }
                _heights = heightList.ToArray();
                // Half a stroke is added once more for the outer edge. For example, with stroke 2
                // and rows measuring 20 and 18, the heights are 21 and 20 and the total is 41 + 1
                // = 42.
                total = heightList.Sum() + (int)Math.Round(strokeThickness / 2);
            }
            else if (ax.GroupProvider != null)
            {
                // Pixel gap added to every band on the GroupProvider path.
                var labelTicksMargin = 5;
                var singleLabelSize = GetSigleAnnoSize(engine, ax, maxw);
                // _range is rebuilt from the series below; if none contributes values it stays
                // null and the level loop draws nothing.
                _range = null;
                var hlst = new Queue<_Point>();
                // Collects a (min, max) pair from every series bound to this axis. A series counts
                // if it names this axis explicitly, or names none while the chart's default axis
                // of this type is this axis.
                foreach (var ser in ax.Chart.Series)
                {
                    var serAxis = ax.AxisType == C1.Chart.AxisType.X ? ser.AxisX : ser.AxisY;
                    var axis = ax.AxisType == AxisType.X ? ax.Chart.AxisX : ax.Chart.AxisY;
                    var chartType = ser.ChartType ?? ser.Chart.ChartType;
                    var r = ser.Chart.IsRotated();
                    var bar = chartType == C1.Chart.ChartType.Bar;

                    if (serAxis == ax || (serAxis == null && axis == ax))
                    {
                        // Picks the value set for this axis: GetValues(1) for a Y axis of a bar or
                        // rotated chart, or for an X axis of an unrotated non-bar chart;
                        // GetValues(0) in every other case.
                        var vals = (bar || r) && ax.AxisType == AxisType.Y || (!bar && !r && ax.AxisType == AxisType.X) ? ser.GetValues(1) : ser.GetValues(0);
                        if (vals != null && vals.Any()) 
                            hlst.Enqueue(new _Point(vals.Min(), vals.Max()));
                    }
                }
                if (hlst != null && hlst.Any()) {
                    if (isNumeric)
                    {
                        // The span runs from the smallest series minimum to the largest series
                        // maximum; for dates the day numbers are converted back to DateTime for
                        // TimeRange.
                        _range = new DoubleRange(null, System.Convert.ToDouble(hlst.Select(p => p.X).Min()), System.Convert.ToDouble(hlst.Select(p => p.Y).Max()));
                    } 
                    else if (isTime)
                    {
                        _range = new TimeRange(null, DataUtils.FromOADate(hlst.Select(p => p.X).Min()), DataUtils.FromOADate(hlst.Select(p => p.Y).Max()));
                    }
                }

                // Slot 0 of _heights is the tick label band and slots 1 to totalLevels hold the
                // provider's levels, so the array has one more entry than the level count.
                var totalLevels = ax.GroupProvider.GetLevels(_range);
                _heights = new int[1 + totalLevels];
                // For example, a tick label size of 20 with stroke 2 gives round(20 + 5 + 1) = 26.
                _heights[0] = (int)Math.Round(singleLabelSize + labelTicksMargin + strokeThickness / 2);
                for (int level = 1; level < _heights.Length && _range != null; level++)
                {
                    var headers = ax.GroupProvider.GetRanges(_range, level);
                    if (visibility > 0 && level < visibility || visibility < 0 && level > -visibility)
                    {
                        _heights[level] = 0;
                        continue;
                    }
                    var rs = headers == null ? null : headers.Select<IRange, string>(p => p.Name).ToList();
                    var n = (int)Math.Round(GetAnnoSize(engine, ax, maxw, rs, true) + labelTicksMargin + strokeThickness);
                    // A level for which the provider returns no ranges takes no space.
                    if (rs == null) n = 0;
                    _heights[level] = n;
                }
                // Unlike the grouped-rows path, a full stroke thickness is added here for the
                // outer edge.
                total = _heights.Sum() + (int)Math.Round(strokeThickness);

                // Header sizes depend on _heights.Length, so they are measured only after the
                // level array exists.
                maxHeaderSize = GetMaxHeaderSize(engine);
                // Doubling keeps the half-size margins (MarginRight, MarginBottom) at least as
                // large as the header text.
                _annoSize.Width = Math.Max(_annoSize.Width, maxHeaderSize.Width * 2);
                _annoSize.Height = Math.Max(_annoSize.Height, maxHeaderSize.Height * 2);
            }
            else
            {
                total = GetSigleAnnoSize(engine, ax, maxw);
            }

            // The title adds its height across the band; its box is measured in the title font
            // and, when an angle is set, enlarged to the rotated bounding box.
            if (!String.IsNullOrEmpty(_axis.Title))
            {
                string title = _axis.Title;
                _Style titleStyle = _axis.GetStyle(RenderElement.Title);
                double TitleAngle = this.TitleAngle;
                engine.SetFont(titleStyle.Font);

                // With no TitleAngle, or with vertical text, the measured size is used as is.
                if (double.IsNaN(TitleAngle) || titleStyle.VerticalText)
                {
                    _szTitle = RenderUtils.MeasureString(engine, title, titleStyle.VerticalText);
                }
                else
                {
                    _szTitle = RenderUtils.MeasureString(engine, title, false);
                    // rotate
                    TitleAngle *= (Math.PI / 180.0);
                    // Bounding box of a rotated rectangle: width = w|cos| + h|sin|, height =
                    // w|sin| + h|cos|. For example, a 100 × 20 title at 30° becomes 96.6 wide and
                    // 67.3 tall.
                    double w = _szTitle.Width;
                    double h = _szTitle.Height;
                    double d1 = Math.Abs(Math.Cos(TitleAngle));
                    double d2 = Math.Abs(Math.Sin(TitleAngle));
                    _szTitle.Width = w * d1 + h * d2;
                    _szTitle.Height = w * d2 + h * d1;
                    // For a vertical axis the two sides are exchanged, so _szTitle.Height is
                    // always the extent across the band, which is what gets added to the total.
                    if (IsVertical())
                    {
                        w = _szTitle.Width;
                        _szTitle.Width = _szTitle.Height;
                        _szTitle.Height = w;
                    }
                }

                // Only the title's cross-band extent counts; its length along the axis does not
                // affect the thickness.
                total += _szTitle.Height;
            }

            return total;
        }

        /// <summary>
        /// Measures one row of tick labels and returns the band thickness: 2 pixels, plus the label
        /// extent times StaggeredLines (plus gap and margin on Y axes), plus the part of the ticks
        /// that sticks out of the axis line. It sets _annoSize, _actualAngle, LabelVertical and,
        /// for word wrap, _wlbl.
        /// </summary>
        private double GetSigleAnnoSize(IRenderEngine engine, IAxis ax, double maxw)
        {
            double mn = ax.GetMin();
            double mx = ax.GetMax();
            double range = mx - mn;
            // The precision rounds the sampled auto labels. It is clamped to 0–15 because
            // Math.Round accepts only that many decimal digits; negative results therefore round
            // to whole numbers.
            int prec = (int)NicePrecision(range);
            if (prec < 0 || prec > 15) prec = 0;
            // Without a label list the widest label is estimated from two samples 10% beyond each
            // end of the range; for 0..50 the samples are −5 and 55.
            double limRange = 0.1 * range;
            List<string> labels = _lbls;
            var angle = ax.LabelAngle;
            // An unset angle measures as 0 here; X axes may replace it below.
            _actualAngle = (double.IsNaN(angle)) ? 0 : angle;

            _Size size;
            if (_axis.Labels)
            {
                // estimate label sizes
                _Style style = _axis.GetStyle(null);
                engine.SetFont(style.Font);
                LabelVertical = style.VerticalText;

                if (labels != null && labels.Count > 0)
                {
                    if (_axis.OverlappingLabels == OverlappingLabels.WordWrap)
                    {
                        // Word-wrap width is the pixel length of one data unit times the staggered
                        // line count, taken from the current Convert mapping (the last Layout).
                        // For example, 40 px per category with 2 lines gives 80.
                        _wlbl = _axis.StaggeredLines * (Convert(mn + 1) - Convert(mn));
                    }

                    _annoSize = new _Size();
                    for (int i = 0; i < labels.Count; i++)
                    {
                        var l = labels[i];
                        if (l != null)
                        {
                            var text = labels[i];
                            if (_axis.OverlappingLabels == OverlappingLabels.WordWrap)
                            {
                                text = RenderUtils.Wrap(engine, text, _wlbl, 0);
                            }
                            size = RenderUtils.MeasureString(engine, text, LabelVertical);
                            if (size.Width > _annoSize.Width) _annoSize.Width = size.Width;
                            if (size.Height > _annoSize.Height) _annoSize.Height = size.Height;
                        }
                    }
                    // Only X axes with an unset angle choose one automatically: −45 when
                    // neighbouring labels would collide within maxw, otherwise 0. Setting the
                    // local angle as well makes the rotation block below apply.
                    if (double.IsNaN(angle) && ax.AxisType == AxisType.X)
                    {
                        if (IsOverlapped(engine, maxw))
                        {
                            angle = _actualAngle = -45;
                        }
                        else
                        {
                            _actualAngle = 0;
                        }
                    }
                }
                else
                {
                    // auto size calculations
                    string s1 = "", s2 = "";
                    // On a natural-log axis FormatValue prints rounded exponents, so the samples
                    // are e raised to the rounded log of each limit rather than the limits
                    // themselves.
                    if (_axis.LogBase == Math.E)
                    {
                        // calculate exact value (non rounded)
                        double el = Math.Log(mn);
                        double eh = Math.Log(mx);
                        el = Math.Exp(Math.Round(el, prec));
                        eh = Math.Exp(Math.Round(eh, prec));
                        s1 = FormatValue(el);
                        s2 = FormatValue(eh);
                    }
                    else if (!double.IsNaN(mn) && !double.IsNaN(mx) && !double.IsNaN(limRange))
                    {
                        s1 = FormatValue(Math.Round(mn - limRange, prec));
                        s2 = FormatValue(Math.Round(mx + limRange, prec));
                    }
                    // _annoSize becomes the larger width and larger height of the two sample
                    // strings.
                    _Size szmn = engine.MeasureString(s1);
                    _annoSize = szmn;
                    _Size szhi = engine.MeasureString(s2);
                    if (szhi.Width > _annoSize.Width) _annoSize.Width = szhi.Width;
                    if (szhi.Height > _annoSize.Height) _annoSize.Height = szhi.Height;
                }

                // calculate dimensions given the label angle
                if (!double.IsNaN(angle) && angle != 0 && !(ax.Chart is IRadarChart))
                {
                    // The angle is clamped to [−90, 90] and the box replaced by its rotated
                    // bounding box; radar charts keep the unrotated size. For example, 60 × 12 at
                    // −45° becomes about 50.9 × 50.9.
                    if(angle > 90)
                    {
                        angle = 90;
                    } 
                    else if(angle < -90)
                    {
                        angle = -90;
                    }
                    var a = angle * (Math.PI / 180.0); // convert to radians
                    double w = _annoSize.Width;
                    double h = _annoSize.Height;
                    _annoSize.Width = w * Math.Abs(Math.Cos(a)) + h * Math.Abs(Math.Sin(a));
                    _annoSize.Height = w * Math.Abs(Math.Sin(a)) + h * Math.Abs(Math.Cos(a));
                }
            }
            else
            {
                _annoSize = new _Size();
            }

            // adjust by line width plus a little bit
            double lw = 2;
            // account for staggered labels
            if (ax.AxisType == AxisType.X)
            {
                // Staggered labels stack, so an X axis needs label height × lines, and a Y axis
                // needs label width × lines plus the label gap and margin. For example, 14 px
                // labels on 2 lines add 28.
                lw += _annoSize.Height * ax.StaggeredLines;
            }
            else
            {
                lw += _annoSize.Width * ax.StaggeredLines + _TICK_LABEL_DISTANCE + GROUPED_LABEL_MARGIN;
            }

            // account for ticks
            double dw = 0;
            // c encodes the tick style: 1 outside, −1 inside, 0 cross. The part outside the axis
            // line is 0.5 × (1 + c) × length: the full length for outside, half for cross, none
            // for inside. With length 5 and cross ticks that is 2.5.
            double length = _axis.TickLength;
            double c = 1;
            TickMark mt = _axis.MajorTickMarks;
            if (mt == TickMark.Outside) c = 1;
            else if (mt == TickMark.Inside) c = -1;
            else if (mt == TickMark.Cross) c = 0;
            if (mt != TickMark.None)
            {
                dw = 0.5 * (1 + c) * length;
            }
            mt = _axis.MinorTickMarks;
            if (mt == TickMark.Outside) c = 1;
            else if (mt == TickMark.Inside) c = -1;
            else if (mt == TickMark.Cross) c = 0;
            if (mt != TickMark.None)
            {
                // The larger of the major and minor protrusions is kept, since both are drawn from
                // the same line.
                dw = Math.Max(dw, 0.5 * (1 + c) * length);
            }
            lw += dw;
            return lw;
        }
        /// <summary>
        /// Measures one row of grouped labels, given as strings, and returns its band thickness. It
        /// differs from GetSigleAnnoSize in a few ways: no staggering, no word wrap, no
        /// vertical-text flag, rotation only when igoreAngle is false (without clamping), and tick
        /// protrusion counted twice. It overwrites _annoSize and _actualAngle, so the value left
        /// after GetHeight comes from the last row measured.
        /// </summary>
        private double GetAnnoSize(IRenderEngine engine, IAxis ax, double maxw, List<string> lbls, bool igoreAngle = true)
        {
            double mn = ax.GetMin();
            double mx = ax.GetMax();
            double range = mx - mn;
            int prec = (int)NicePrecision(range);
            if (prec < 0 || prec > 15) prec = 0;
            double limRange = 0.1 * range;
            var angle = ax.LabelAngle;
            _actualAngle = (double.IsNaN(angle)) ? 0 : angle;

            if (_axis.Labels)
            {
                // estimate label sizes
                _Style style = _axis.GetStyle(null);
                engine.SetFont(style.Font);

                // Null entries in the row are skipped; an empty or null list falls back to the
                // two-sample estimate used for auto labels.
                if (lbls != null && lbls.Count > 0)
                {
                    _annoSize = new _Size();
                    for (int i = 0; i < lbls.Count; i++)
                    {
                        if (lbls[i] != null)
                        {
                            _Size szz = engine.MeasureString(lbls[i]);
                            if (szz.Width > _annoSize.Width) _annoSize.Width = szz.Width;
                            if (szz.Height > _annoSize.Height) _annoSize.Height = szz.Height;
                        }
                    }
                    if (double.IsNaN(angle) && ax.AxisType == AxisType.X)
                    {
                        if (IsOverlapped(engine, maxw))
                        {
                            angle = _actualAngle = -45;
                        }
                        else
                        {
                            _actualAngle = 0;
                        }
                    }
                }
                else
                {
                    // auto size calculations
                    string s1 = "", s2 = "";
                    if (_axis.LogBase == Math.E)
                    {
                        // calculate exact value (non rounded)
                        double el = Math.Log(mn);
                        double eh = Math.Log(mx);
                        el = Math.Exp(Math.Round(el, prec));
                        eh = Math.Exp(Math.Round(eh, prec));
                        s1 = FormatValue(el);
                        s2 = FormatValue(eh);
                    }
                    else if (!double.IsNaN(mn) && !double.IsNaN(mx) && !double.IsNaN(limRange))
                    {
                        s1 = FormatValue(Math.Round(mn - limRange, prec));
                        s2 = FormatValue(Math.Round(mx + limRange, prec));
                    }
                    _Size szmn = engine.MeasureString(s1);
                    _annoSize = szmn;
                    _Size szhi = engine.MeasureString(s2);
                    if (szhi.Width > _annoSize.Width) _annoSize.Width = szhi.Width;
                    if (szhi.Height > _annoSize.Height) _annoSize.Height = szhi.Height;
                }

                // calculate dimensions given the label angle
                if (!igoreAngle && !double.IsNaN(angle) && angle != 0 && !(ax.Chart is IRadarChart))
                {
                    // The rotated bounding box is applied only to the row GetHeight marks with
                    // igoreAngle = false, which is the first grouped row.
                    var a = angle * (Math.PI / 180.0); // convert to radians
                    double w = _annoSize.Width;
                    double h = _annoSize.Height;
                    _annoSize.Width = w * Math.Abs(Math.Cos(a)) + h * Math.Abs(Math.Sin(a));
                    _annoSize.Height = w * Math.Abs(Math.Sin(a)) + h * Math.Abs(Math.Cos(a));
                }
            }
            else
            {
                _annoSize = new _Size();
            }

            // adjust by line width plus a little bit
            double lw = 2;
            // account for staggered labels
            if (ax.AxisType == AxisType.X)
            {
                // Group rows never stagger, so one label extent is enough.
                lw += _annoSize.Height;
            }
            else
            {
                lw += _annoSize.Width + _TICK_LABEL_DISTANCE + GROUPED_LABEL_MARGIN;
            }

            // account for ticks
            double dw = 0;
            double length = _axis.TickLength;
            double c = 1;
            TickMark mt = _axis.MajorTickMarks;
            if (mt == TickMark.Outside) c = 1;
            else if (mt == TickMark.Inside) c = -1;
            else if (mt == TickMark.Cross) c = 0;
            if (mt != TickMark.None)
            {
                dw = 0.5 * (1 + c) * length;
            }
            mt = _axis.MinorTickMarks;
            if (mt == TickMark.Outside) c = 1;
            else if (mt == TickMark.Inside) c = -1;
            else if (mt == TickMark.Cross) c = 0;
            if (mt != TickMark.None)
            {
                dw = Math.Max(dw, 0.5 * (1 + c) * length);
            }
            // Tick protrusion is added twice here, leaving room for ticks on both sides of the
            // band.
            lw += 2*dw;
            return lw;
        }

        /// <exclude/>
        public void Layout(_Rect axisRect, _Rect plotRect)
        {
            // Stores the plot and axis rectangles and rebuilds the value-to-pixel mapping. It must
            // run after GetHeight has sized the band and before Render, Convert or ConvertBack is
            // used.
            bool vert = IsVertical();
            bool near = IsNear();

            _plotrect = plotRect;
            if (vert)
            {
                // For a Y axis the two size arguments of the incoming rectangle are passed to
                // _Rect in exchanged order.
                _axrect = new _Rect(axisRect.Left, axisRect.Top, axisRect.Height, axisRect.Width);
            }
            else
            {
                _axrect = axisRect;
            }
            // UpdateConvert reads _axrect, so it has to follow the assignment above.
            UpdateConvert();
        }

        bool IsVertical()
        {
            return _axis.AxisType == AxisType.Y;
        }

        /// <summary>
        /// Left, Bottom, Auto and None count as near; only Top and Right are far. Near vertical
        /// axes draw ticks from the right edge outward to the left, and near horizontal axes from
        /// the top edge downward.
        /// </summary>
        bool IsNear()
        {
            return _axis.Position != Position.Top && _axis.Position != Position.Right;
        }

        /// <exclude/>
        public void Render(IRenderEngine engine)
        {
            // Hover labels from the previous pass are cleared first, even when nothing is drawn
            // below, so stale entries never answer HitTestLabels.
            ClearAxisLabels();
            // Position None or an empty axis rectangle draws nothing at all, not even the title.
            if (_axis.Position == Position.None || _axis.Rect == _Rect.Empty)
            {
                return;
            }

            // A custom-rendering axis can cancel drawing by returning false from OnRendering;
            // OnRendered runs only after a full draw.
            var custom = _axis as ICustomRendering;
            if (custom != null && !custom.OnRendering(engine))
                return;

            // Rotated text is never tilted past vertical.
            double angle = _actualAngle;
            if (angle > 90) angle = 90;
            else if (angle < -90) angle = -90;

            // flags
            bool isVert = IsVertical();
            bool isNear = IsNear();

            double mn = _axis.GetMin();
            double mx = _axis.GetMax();
            double range = mx - mn;

            // draw axis
            _Style majorGridStyle;
            _Style legendStyle = _axis.GetStyle(null);

            LabelVertical = legendStyle.VerticalText;

            // A NaN range (limits not yet set) skips ticks, labels and grids, but the title and
            // axis line below are still drawn.
            if (!double.IsNaN(range))
            {
                // Major spacing from CalcMajorUnit; if that yields 0, a tenth of the nice tick
                // number of the range is used, for example range 37 → 50 × 0.1 = 5.
                double gdist = CalcMajorUnit();
                if (gdist == 0)
                {
                    gdist = NiceTickNumber(range) * 0.1;
                }

                // Expected tick count, for example range 37 with gap 5 gives floor(7.4) + 1 = 8.
                var num = (int)(Math.Floor(range / gdist) + 1);

                var vals = new List<double>();
                var labs = new List<string>();

                _rects.Clear();

                double start;
                double minlim;
                // The XOR picks the value axis of a histogram (X on an unrotated chart, Y on a
                // rotated one); there ticks step from the exact minimum. Otherwise the first tick
                // is the first multiple of gdist at or above mn, for example mn 3 with gap 5 gives
                // 5.
                if (_axis.AxisType == AxisType.X ^ _axis.Chart.IsRotated() && _axis.Chart.Series.Any(s => RenderUtils.IsHistogram(s.ChartType)))
                {
                    start = mn;
                }
                else
                {
                    minlim = Math.Floor(mn / gdist) * gdist;
                    start = minlim;
                    if (start < mn)
                    {
                        start += gdist;
                    }
                }

                // This local, not the field of the same name, marks that tick values were
                // generated as label indices 0..n−1. In that case MajorUnit acts as a label stride
                // and the Trim/WordWrap width is computed.
                bool addedMinLabel = false;

                // Label sources are tried in this order: CustomLabels (only keys inside the
                // visible range), then _lbls, then the first grouped row, then generated date,
                // linear or log labels.
                if (CustomLabels!= null && CustomLabels.Count > 0)
                {
                    for (int i = 0; i < CustomLabels.Count; i++)
                    {
                        var item = CustomLabels.ElementAt(i);
                        if (item.Key >= mn && item.Key <= mx)
                        {
                            vals.Add(item.Key);
                            labs.Add(item.Value);
                        }
                    }
                }
                else if (_lbls != null && _lbls.Count > 0)
                {
                    // labs refers to the same list object as _lbls; nothing below adds to it on
                    // this branch.
                    labs = _lbls;
                    if (_values.Count == 0)
                    {
                        addedMinLabel = true;
                        for (int i = 0; i < labs.Count; i++)
                        {
                            vals.Add(i);
                        }
                    }
                    else
                        vals = _values;
                }
                else if (AxisGroupedLabels != null && AxisGroupedLabels.Any())
                {
                    // The innermost grouped row provides the tick labels, placed at its indexes
                    // unless explicit _values exist.
                    labs = AxisGroupedLabels.FirstOrDefault().Select<DoubleRange, string>(p => p.Name).ToList();
                    if(_values.Count == 0)
                    {
                        addedMinLabel = true;
                        for (int i = 0; i < labs.Count; i++)
                        {
                            vals.Add(i);
                        }
                    }
                    else
                        vals = _values;
                }
                else if (isTime)
                {
                    CreateTimeLabels(start, num, vals, labs);
                }
                else if (double.IsNaN(_axis.LogBase))
                {
                    CreateLabels(start, num, gdist, vals, labs);
                }
                else
                {
                    // log
                    CreateLogLabels(_actualMin, _actualMax, _axis.MajorUnit, vals, labs, true);
                }

                // Values and labels are paired by index, so only as many ticks as the shorter list
                // are drawn.
                num = Math.Min(vals.Count, labs.Count);

                double length = _axis.TickLength;
                double c = 1;
                TickMark mt = _axis.MajorTickMarks;
                if (mt == TickMark.Outside) c = 1;
                else if (mt == TickMark.Inside) c = -1;
                else if (mt == TickMark.Cross) c = 0;

                // tc and tcx are the tick's start and end offsets from the axis line: outside
                // gives 0 and length, inside gives −length and 0, cross gives −length/2 and
                // length/2. They also place labels beyond the tick end.
                double tc = 0.5 * (c - 1) * length;
                double tcx = 0.5 * (1 + c) * length;

                // Alignment code from LabelAlignment: 0 start, 1 center, 2 end.
                int h = GetLabelAlign(isVert);

                majorGridStyle = _axis.GetStyle(RenderElement.MajorGrid);
                // A chart implementing IStyleConverter may adjust the major grid style before use.
                if (_axis.Chart is IStyleConverter)
                {
                    ((IStyleConverter)_axis.Chart).Convert(_axis, majorGridStyle, RenderElement.MajorGrid);
                }

                var ss = legendStyle;
                engine.SetFill(legendStyle.Stroke);
                engine.SetFont(legendStyle.Font);

                // Label i goes to staggered row i % stl, and each row is offset by one label size;
                // stl is at least 1.
                int stl = _axis.StaggeredLines > 0 ? _axis.StaggeredLines : 1;

                // The Trim/WordWrap width is set only on index-based axes: one unit's pixel length
                // times stl, for example 30 px per category on 2 lines gives 60. Otherwise it is 0
                // and RenderLabel neither trims nor wraps.
                if (addedMinLabel && (_axis.OverlappingLabels == OverlappingLabels.Trim || _axis.OverlappingLabels == OverlappingLabels.WordWrap))
                {
                    _wlbl = stl * (Convert(mn+1) - Convert(mn));
                }
                else
                {
                    _wlbl = 0;
                }

                // When grouped rows exist and GroupVisibilityLevel is above 1, tick labels are
                // suppressed here and only ticks and grids come from this loop.
                var groupLabels = this.AxisGroupedLabels != null && this.AxisGroupedLabels.Count > 0 && _axis.GroupVisibilityLevel > 1;
                for (int i = 0; i < num; i++)
                {
                    int lsl = i % stl;
                    var val = vals[i];
                    var lab = labs[i];
                    bool drawLab = _axis.Labels && lab != null && !groupLabels;
                    // On an index axis MajorUnit works as a label stride: with 3, only labels 0,
                    // 3, 6... are drawn. Ticks and grid lines still go through the rest of the
                    // loop.
                    if (drawLab && addedMinLabel && _axis.MajorUnit > 0 && i % _axis.MajorUnit != 0)
                    {
                        drawLab = false;
                    }
                    // Values outside the current limits, such as custom labels or indexes beyond
                    // the range, are skipped entirely.
                    if (val < mn || val > mx) continue;

                    string showLab;
                    // An ItemsSource implementing IFormatValue supplies a second text for each
                    // value, passed to RenderLabel as the full name kept for hover.
                    if (_axis.ItemsSource is IFormatValue)
                        showLab = ((IFormatValue)_axis.ItemsSource).Format(val);
                    else
                        showLab = "";
                    bool drawGrid = _axis.MajorGrid;

                    if (isVert)
                    {
                        double y = Convert(val);
                        // The bottom-most label is dropped when the X axis shows a header in that
                        // corner, so the two texts do not collide.
                        if (y == _axrect.Bottom && IsHeader(isVert, isNear))
                        {
                            drawLab = false;
                        }
                        // A non-finite coordinate (for example a non-positive value on a log axis,
                        // where ConvertLog returns NaN) turns off the grid line and label for this
                        // value.
                        if (!DataUtils.IsValid(y))
                        {
                            drawGrid = drawLab = false;
                        }
                        if (drawGrid)
                        {
                            engine.SetStroke(majorGridStyle.Stroke);
                            engine.SetStrokeThickness(majorGridStyle.StrokeThickness);
                            engine.SetStrokePattern(majorGridStyle.StrokePattern);

                            engine.DrawLine(_plotrect.Left, y, _plotrect.Right, y);
                        }

                        // The grid style is replaced by the axis line style before the tick and
                        // label are drawn.
                        engine.SetStrokePattern(null);
                        engine.SetStroke(ss.Stroke);
                        engine.SetStrokeThickness(ss.StrokeThickness);
                        if (isNear)
                        {
                            if (mt != TickMark.None)
                            {
                                engine.DrawLine(_axrect.Right - tc, y, _axrect.Right - tcx, y);
                            }
                            if (drawLab)
                            {
                                engine.SetFill(legendStyle.Stroke);
                                // On a near vertical axis the label anchor sits left of the tick
                                // end by the label gap, and moves one label width further left for
                                // each staggered row.
                                var pt = new _Point(_axrect.Right - tcx - _TICK_LABEL_DISTANCE - lsl * AnnoSize.Width, y);
                                // Rotated labels go through RenderRotatedText with different
                                // alignment codes for exactly ±90° than for other angles;
                                // unrotated labels use RenderLabel with the alignment from
                                // GetLabelAlign.
                                if (angle > 0)
                                {
                                    if (angle == 90)
                                    {
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 1, 2, pt, angle);
                                    }
                                    else
                                    {
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 2, 1, pt, angle);
                                    }
                                }
                                else if (angle < 0)
                                {
                                    if (angle == -90)
                                    {
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 1, 0, pt, angle);
                                    }
                                    else
                                    {
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 2, 1, pt, angle);
                                    }
                                }
                                else
                                {
                                    RenderLabel(engine, val, lab, pt, 2, h, showLab);
                                }
                            }
                        }
                        else
                        {
                            if (mt != TickMark.None)
                            {
                                engine.DrawLine(_axrect.Left + tc, y, _axrect.Left + tcx, y);
                            }
                            if (drawLab)
                            {
                                engine.SetFill(legendStyle.Stroke);
                                var pt = new _Point(_axrect.Left + tcx + _TICK_LABEL_DISTANCE + lsl * AnnoSize.Width, y);
                                if (angle > 0)
                                {
                                    if (angle == 90)
                                    {
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 1, 0, pt, angle);
                                    }
                                    else
                                    {
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 0, 1, pt, angle);
                                    }
                                }
                                else if (angle < 0)
                                {
                                    if (angle == -90)
                                    {
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 1, 2, pt, angle);
                                    }
                                    else
                                    {
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 0, 1, pt, angle);
                                    }
                                }
                                else
                                {
                                    RenderLabel(engine, val, lab, pt, 0, h, showLab);
                                }
                            }
                        }
                    }
                    else
                    {
                        // get angle
                        double x = Convert(val);
                        if (!DataUtils.IsValid(x))
                        {
                            drawGrid = drawLab = false;
                        }
                        if (x == _axrect.Left && IsHeader(isVert, isNear))
                        {
                            drawLab = false;
                        }
                        if (drawGrid)
                        {
                            engine.SetStroke(majorGridStyle.Stroke);
                            engine.SetStrokeThickness(majorGridStyle.StrokeThickness);
                            engine.SetStrokePattern(majorGridStyle.StrokePattern);
                            engine.DrawLine(x, _plotrect.Top, x, _plotrect.Bottom);
                        }

                        engine.SetStrokePattern(null);
                        engine.SetStroke(ss.Stroke);
                        engine.SetStrokeThickness(ss.StrokeThickness);
                        if (isNear)
                        {
                            bool drawnLabel = false;

                            if (drawLab)
                            {
                                engine.SetFill(legendStyle.Stroke);
                                // On a near horizontal axis labels start just past the tick end
                                // and move down one label height for each staggered row.
                                var pt = new _Point(x, _axrect.Top + tcx + lsl * AnnoSize.Height);
                                if (angle != 0)
                                {
                                    // Any non-zero angle goes through DrawRotatedLabel, which
                                    // trims or wraps the text and may skip it for overlap; its
                                    // result decides whether the tick below is drawn.
                                    drawnLabel = DrawRotatedLabel(engine, lab, pt, angle, isNear);
                                }
                                else
                                {
                                    drawnLabel = RenderLabel(engine, val, lab, pt, h, 0, showLab);
                                }
                            }

                            // On a near horizontal axis a major tick is drawn only where its label
                            // was drawn, so labels skipped for overlap or by the stride also lose
                            // their ticks. Axes with grouped rows get no major ticks from this
                            // loop.
                            if (AxisGroupedLabels == null || !AxisGroupedLabels.Any())
                            {
                                if (mt != TickMark.None && drawnLabel != false)
                                {
                                    x = Convert(val);
                                    engine.DrawLine(x, _axrect.Top + tc, x, _axrect.Top + tcx);
                                }
                            }
                        }
                        else
                        {
                            if (drawLab)
                            {
                                engine.SetFill(legendStyle.Stroke);
                                // Far horizontal axes draw labels upward from the bottom edge and,
                                // unlike the near side, draw every tick regardless of whether the
                                // label appeared.
                                var pt = new _Point(x, _axrect.Bottom - tcx - lsl * AnnoSize.Height);
                                if (angle != 0)
                                {
                                    DrawRotatedLabel(engine, lab, pt, angle, isNear);
                                }
                                else
                                {
                                    RenderLabel(engine, val, lab, pt, h, 2, showLab);
                                }
                            }

                            if (AxisGroupedLabels == null || !AxisGroupedLabels.Any())
                            {
                                if (mt != TickMark.None)
                                {
                                    x = Convert(val);
                                    engine.DrawLine(x, _axrect.Bottom - tc, x, _axrect.Bottom - tcx);
                                }
                            }
                        }
                    }
                }

                // Minor ticks are drawn after the majors and receive the major values so they can
                // leave out positions that coincide with them.
                DrawMinorGridAndTicks(engine, vals, isVert, isNear);
                // Grouped rows take precedence over a GroupProvider; only one kind of group band
                // is drawn.
                if (AxisGroupedLabels != null && AxisGroupedLabels.Any())
                {
                    DrawGroups(engine);
                }
                else if(_axis.GroupProvider != null)
                {
                    DrawNumericRange(engine);
                }
            }

            // The title and axis line are drawn last, on top of ticks and labels, and even when
            // the range was NaN.
            DrawTitleAndLine(engine, legendStyle, isVert, isNear);

            if (custom != null)
                custom.OnRendered(engine);
        }

        internal IEnumerable<DoubleRange> DateTimeLables { get;set; }

        /// <summary>
        /// When LabelMax or LabelMin is set and the range end is not already a tick value, the end
        /// value is added with its label. Both ends go to the front of the list, so with both added
        /// the list begins min, max and then the regular ticks. A null label list, as used for
        /// minor ticks, returns at once without touching the flags.
        /// </summary>
        private void AddMinMaxLabels(List<double> vals, List<string> lbls)
        {
            if (lbls == null)
            {
                return;
            }
            addedMinLabel = addedMaxLabel = false;
            // The last index is captured before any insert, so the max check compares against the
            // final regular tick.
            int lastIndex = vals.Count - 1;
            if (_axis.LabelMax)
            {
                if (vals.Count == 0 || _actualMax != vals[lastIndex])
                {
                    vals.Insert(0, _actualMax);
                    lbls.Insert(0, FormatValue(_actualMax));
                    addedMaxLabel = true;
                }
            }
            if (_axis.LabelMin)
            {
                if (vals.Count == 0 || _actualMin != vals[0])
                {
                    vals.Insert(0, _actualMin);
                    lbls.Insert(0, FormatValue(_actualMin));
                    addedMinLabel = true;
                }
            }
        }

        /// <summary>
        /// Generates len + 1 candidates start + i × delta, each rounded to 14 decimals to remove
        /// floating drift (0.1 × 3 becomes 0.3 rather than 0.30000000000000004). It stops at the
        /// first value past _actualMax.
        /// </summary>
        private void CreateLabels(double start, int len, double delta, List<double> vals, List<string> lbls)
        {
            for (int i = 0; i <= len; i++)
            {
                // Rounding also makes later exact comparisons, such as the IndexOf checks in
                // CreateMinors, match generated values.
                var val = Math.Round(start + delta * i, 14);
                if (val > _actualMax) break;
                string s = FormatValue(val);
                vals.Add(val);
                lbls.Add(s);
            }
            AddMinMaxLabels(vals, lbls);
        }

        /// <summary>
        /// Truncates dt to midnight, snaps it to the start of its calendar unit, and moves delta
        /// units forward. The out parameter unit receives dt's unit number (day, month, quarter,
        /// week of year or year). Example: quarter for Aug 15 gives unit (8 + 2) / 3 = 3, and delta
        /// 0 returns Jul 1.
        /// </summary>
        private DateTime GetTimeUnit(TimeUnits mtu, DateTime dt, int delta, ref int unit)
        {
            DateTime res = new DateTime(dt.Year, dt.Month, dt.Day);
            unit = 0;
            switch (mtu)
            {
                case TimeUnits.Day:
                    res = res.AddDays(delta);
                    unit = dt.Day;
                    break;
                case TimeUnits.Month:
                    res = res.AddDays(1 - res.Day).AddMonths(delta);
                    unit = dt.Month;
                    break;
                case TimeUnits.Quarter:
                    // Quarter start is Jan 1 plus (quarter − 1 + delta) × 3 months.
                    unit = (res.Month + 2) / 3;
                    res = res.AddDays(1 - res.DayOfYear).AddMonths((unit - 1 + delta) * 3);
                    break;
                case TimeUnits.Week:
                    // Weeks count from Jan 1 in 7-day blocks: day of year 10 gives week 2, so
                    // delta 0 returns Jan 8.
                    unit = (res.DayOfYear + 6) / 7;
                    res = res.AddDays(1 - res.DayOfYear).AddDays((unit - 1 + delta) * 7);
                    break;
                case TimeUnits.Year:
                    res = res.AddDays(1 - res.DayOfYear).AddYears(delta);
                    unit = dt.Year;
                    break;
            }
            return res;
        }

        /// <summary>
        /// Fills dates with calendar boundaries from the first one at or after startDate up to the
        /// end of endDate's day, stepping majorUnit rounded to whole units. Example: Month, step 2,
        /// Jan 15 to Jun 30 gives Feb 1, Apr 1 and Jun 1.
        /// </summary>
        private void CreateTimeValues(TimeUnits mtu, DateTime startDate, DateTime endDate, double majorUnit, List<DateTime> dates)
        {
            int u = 0;
            startDate = new DateTime(startDate.Year, startDate.Month, startDate.Day);
            endDate = new DateTime(endDate.Year, endDate.Month, endDate.Day, 23, 59, 59);
            // The unit containing the start may begin before it, for example Jan 1 for Jan 15, and
            // is then advanced one unit.
            var dt = GetTimeUnit(mtu, startDate, 0, ref u);
            if (dt < startDate)
            {
                dt = GetTimeUnit(mtu, dt, 1, ref u);
            }
            while (dt <= endDate)
            {
                dates.Add(dt);
                dt = GetTimeUnit(mtu, dt, (int)Math.Round(majorUnit), ref u);
            }
        }

        /// <summary>
        /// Builds date ticks in one of two modes. An explicit MajorUnit together with a TimeUnit
        /// gives calendar boundaries from CreateTimeValues. Otherwise spacing is chosen
        /// automatically, aiming at no more than 12 labels, and snapped to years, months or fixed
        /// steps.
        /// </summary>
        private void CreateTimeLabels(double start, int len, List<double> vals, List<string> lbls)
        {
            double min = _actualMin;
            double max = _actualMax;
            var mn = DataUtils.FromOADate(_actualMin);
            var mx = DataUtils.FromOADate(_actualMax);

            string fmt = _axis.Format;
            // The label count estimate is capped at 12, and delta is the range in days divided by
            // it; for example 60 days with 12 labels gives 5-day spacing before nicing.
            double n = GetAnnoNumber(IsVertical());
            if (n > 12) n = 12;
            TimeSpan delta = TimeSpan.FromDays((max - min) / n);
            // A NaN or non-positive MajorUnit means automatic spacing.
            bool autoMajorUnit = double.IsNaN(_axis.MajorUnit) || _axis.MajorUnit <= 0;

            // A MajorUnit without a TimeUnit falls through to the fixed-step code below and is
            // read as days.
            if (!autoMajorUnit && _axis.TimeUnit != TimeUnits.None)
            {
                var dates = new List<DateTime>();

                CreateTimeValues(_axis.TimeUnit, mn, mx, _axis.MajorUnit, dates);
                foreach (var d in dates)
                {
                    double td = DataUtils.ToOADate(d);
                    vals.Add(td);
                    lbls.Add(FormatValue(td));
                }

                AddMinMaxLabels(vals, lbls);

                return;
            }
            // Automatic spacing asks TimeScaleHelper for a nice span; an explicit MajorUnit is
            // taken as a number of days.
            TimeSpan mu = autoMajorUnit ? TimeScaleHelper.GetNiceTimeSpan(delta, fmt) : TimeSpan.FromDays(_axis.MajorUnit);
            if (String.IsNullOrEmpty(fmt)) fmt = _defFmtTime;
            long mult = mu.Ticks;

            // The limits are rounded to the step by TimeScaleHelper; a NaN result leaves the limit
            // unchanged.
            double mmin = TimeScaleHelper.RoundTime(min, mu.TotalDays, false);
            if (!double.IsNaN(mmin)) min = mmin;

            double mmax = TimeScaleHelper.RoundTime(max, mu.TotalDays, true);
            if (!double.IsNaN(mmax)) max = mmax;

            var time = DataUtils.FromOADate(min);
            // Automatic spans of a year or more put ticks on Jan 1 of whole years, starting at the
            // first Jan 1 not before the minimum and stepping floor(days / 365) years; 730 days
            // gives every 2 years.
            if (mu.TotalDays >= 365 & autoMajorUnit)
            {
                time = new DateTime(mn.Year, 1, 1);
                if (time < mn) time = time.AddYears(1);
                int yearsCount = (int)(mu.TotalDays / 365);
                for (DateTime dt = time; dt <= mx; dt = dt.AddYears(yearsCount))
                {
                    double td = DataUtils.ToOADate(dt);
                    vals.Add(td);
                    lbls.Add(FormatValue(td));
                }
            }
            else if (mu.TotalDays >= 30 & autoMajorUnit)
            {
                // Automatic spans of 30 days or more put ticks on the 1st of months, stepping
                // floor(days / 30) months; a 91-day span gives every 3 months.
                time = new DateTime(mn.Year, mn.Month, 1);
                if (time < mn) time = time.AddMonths(1);
                int monthsCount = (int)(mu.TotalDays / 30);
                for (DateTime dt = time; dt <= mx; dt = dt.AddMonths(monthsCount))
                {
                    double td = DataUtils.ToOADate(dt);
                    vals.Add(td);
                    lbls.Add(FormatValue(td));
                }
            }
            else
            {
                // Shorter spans step a fixed number of ticks from the rounded minimum. The start
                // jumps forward by whole steps to just below mn, and only ticks at or after mn are
                // kept.
                long unit = mult;
                DateTime date = time;
                // Example: 6-hour steps from 00:00 with mn at 14:00 give a 14-hour gap, so the
                // start jumps two steps to 12:00; 12:00 is then skipped and 18:00 is the first
                // tick.
                var dif =  (mn - date).Ticks;
                if (dif > unit)
                {
                    date = date.AddTicks((long)Math.Floor((double)(dif / unit)) * unit);
                }
                for (DateTime dt = date; dt <= mx; dt = dt.AddTicks(mult))
                {
                    if (dt >= mn) {
                        double td = DataUtils.ToOADate(dt);
                        vals.Add(td);
                        lbls.Add(FormatValue(td));
                    }
                }
            }

            // Range-end labels are added on both automatic paths, as on the explicit path above.
            AddMinMaxLabels(vals, lbls);
        }

        /// <summary>
        /// Generates log-axis values pw × (1 + j × d) for every exponent from floor(log_b min) to
        /// ceil(log_b max), keeping those inside [min, max]. With d equal to the base (the
        /// default), j can only be 0, so only powers of the base appear: 1, 10, 100... When lbls is
        /// null, only values are collected, which is how minor ticks use it.
        /// </summary>
        private void CreateLogLabels(double min, double max, double unit, List<double> vals, List<string> lbls, bool isLabels)
        {
            double b = _axis.LogBase;
            double l = Math.Log(b);
            double n = Math.Round(Math.Floor(Math.Log(min) / l));
            double m = Math.Round(Math.Ceiling(Math.Log(max) / l));
            double d = b;
            bool autoDelta = true;

            if (unit > 0)
            {
                autoDelta = false;
                d = unit;
            }

            // Estimated value count before thinning, for example base 10 over 1..1000 with the
            // default d gives (3 − 0 + 1) × 10 / 10 = 4.
            double num = (m - n + 1) * b / d;

            if (d > b) d = b;
            // A non-integer base always steps by whole powers.
            if (Math.Truncate(b) != b)
            {
				autoDelta = false;
				d = b;
			}

            int step = 1;

            // For labels, every step-th multiple is kept when the estimate exceeds the number of
            // labels that fit (GetAnnoNumber without its cap of 10).
            if (isLabels)
            {
                // see how many we should skip
                double max_num = GetAnnoNumber(IsVertical(), false);
                if (num > max_num)
                {
                    step = (int)Math.Floor(num / max_num + 1);
                }
            }
            else if (autoDelta)
            {
                // For minor ticks an automatic unit gives d = 1, so base 10 yields 1 through 9
                // times each power.
                d = 1;
            }
            else if (Math.Truncate(b) == b)
            {
                // An explicit unit above 1 is turned into its reciprocal (MinorUnit 2 gives steps
                // of 0.5, so 1, 1.5, ... 9.5 per power); a unit of 1 or below is used directly.
                if (unit > 1)
                    d = 1 / unit;
                else
                    d = unit;
            }

            bool first = true;
            for (double i = n; i <= m; i += 1)
            {
                double pw = Math.Pow(b, i);
                for (int j = 0; j * d < b - 1; j += step)
                {
                    double val = pw * (1 + j * d);
                    if (val < min || val > max) continue;
                    // The first accepted value goes to index 0 and later ones are appended; labels
                    // follow the same order when a label list is given.
                    if (first)
                    {
                        first = false;
                        // add min/max
                        vals.Insert(0, val);
                        if (lbls != null)
                        {
                            lbls.Insert(0, FormatValue(val));
                        }
                        continue;
                    }
                    vals.Add(val);
                    if (lbls != null)
                    {
                        lbls.Add(FormatValue(val));
                    }
                }
            }

            // For the minor-tick call lbls is null, so AddMinMaxLabels returns without adding
            // ends.
            AddMinMaxLabels(vals, lbls);
        }

        /// <summary>
        /// Derives and draws minor positions between the major values. Major spacing is MajorUnit
        /// or the gap between the first two regular ticks, and minor spacing defaults to half of
        /// it. Example: majors 0, 10, 20 give minors at 5, 15, 25... up to the maximum.
        /// </summary>
        private void CreateMinors(IRenderEngine engine, List<double> vals, bool isVert, bool isNear, bool isCategory)
        {
            // Entries added by AddMinMaxLabels sit at the front of vals; over counts them, and at
            // least one regular value must remain.
            int over = (addedMinLabel ? 1 : 0) + (addedMaxLabel ? 1 : 0);
            if (vals == null || vals.Count <= over)
            {
                return;
            }
            double mj = _axis.MajorUnit;
            double min = 0;
            // With automatic majors the gap between the first two regular values stands in for the
            // unit; with fewer than two, min stays 0 and the minor unit becomes 0, which returns
            // below unless MinorUnit is set.
            if (double.IsNaN(mj) || mj <= 0)
            {
                if (over + 1 < vals.Count)
                {
                    min = vals[over + 1] - vals[over];
                }
            }
            else
            {
                min = mj;
            }

            // MinorUnit is used when positive; otherwise half the major spacing.
            double mn = double.IsNaN(_axis.MinorUnit) || _axis.MinorUnit <= 0.0 ? min * 0.5 : _axis.MinorUnit;
            if (mn == 0)
            {
                return;
            }

            var ex = new List<double>();
            // Date axes with calendar major units use one of two schemes. Without a MinorUnit they
            // take midpoints between neighbouring majors, plus one mirrored before the first and
            // after the last when inside the range. With an integer MinorUnit smaller than
            // MajorUnit they take calendar boundaries, leaving out dates that are already majors.
            if (isTime && !double.IsNaN(_axis.MajorUnit) && _axis.MajorUnit > 0 && _axis.TimeUnit != TimeUnits.None)
            {
                if ((double.IsNaN(_axis.MinorUnit) || _axis.MinorUnit <= 0) && over + 1 < vals.Count)
                {
                    // Half the first gap; a minor before the first major is added only if it lies
                    // above the minimum.
                    double m = (vals[over + 1] - vals[over]) / 2;
                    if (vals[over] - m > _actualMin)
                    {
                        ex.Add(vals[over] - m);
                    }
                    over++;
                    for (; over < vals.Count; over++)
                    {
                        m = (vals[over] + vals[over - 1]) / 2;
                        ex.Add(m);
                    }
                    // m holds the last midpoint, so last + (last − m) mirrors it past the final
                    // major; it is kept only below the maximum.
                    m = vals[over - 1] - m + vals[over - 1];
                    if (m < _actualMax) ex.Add(m);
                }
                else
                {
                    // Calendar minors need a whole-number MinorUnit below MajorUnit; other values
                    // produce no minor ticks on this path.
                    if (_axis.MinorUnit < _axis.MajorUnit && _axis.MinorUnit == (int)_axis.MinorUnit)
                    {
                        var mtn = DataUtils.FromOADate(_actualMin);
                        var mtx = DataUtils.FromOADate(_actualMax);
                        var dates = new List<DateTime>();

                        CreateTimeValues(_axis.TimeUnit, mtn, mtx, _axis.MinorUnit, dates);
                        foreach(var d in dates){
                            var td = DataUtils.ToOADate(d);
                            if (!vals.Contains(td))
                            {
                                ex.Add(td);
                            }
                        }
                    }
                }

                RenderMinors(engine, ex, isVert, isNear);
                return;
            }

            // Minors are counted out from the first regular major value; when none remains after
            // the front entries, the minimum is floored to the minor or major unit instead.
            double start = double.NaN;
            if (vals.Count > over)
            {
                start = vals[over];
            }
            else
            {
                if (double.IsNaN(mj))
                    start = Math.Floor(_actualMin / mn) * mn;
                else
                    start = Math.Floor(_actualMin / mj) * mj;
            }

            // Walks down from the start and then up from start + mn. Any value exactly equal to a
            // major is left out (IndexOf compares doubles exactly), and the walk stops at
            // MAX_MINOR collected positions.
            for (double d = start; d > _actualMin && ex.Count < MAX_MINOR; d -= mn)
            {
                if (vals.IndexOf(d) == -1)
                {
                    ex.Add(d);
                }
            }

            for (double d = start + mn; d < _actualMax && ex.Count < MAX_MINOR; d += mn)
            {
                if (vals.IndexOf(d) == -1)
                {
                    ex.Add(d);
                }
                else if (isCategory && !double.IsNaN(mj) && d % mj != 0)
                {
                    // For category axes a position that equals a major value is still kept when it
                    // is not a multiple of MajorUnit.
                    ex.Add(d);
                }
            }
            RenderMinors(engine, ex, isVert, isNear);            
        }
        /// <summary>
        /// Draws each minor position as a tick on the axis edge and, if enabled, a minor grid line
        /// across the plot. It uses the same outside/inside/cross offsets as the major ticks.
        /// </summary>
        private void RenderMinors(IRenderEngine engine, List<double> ticks, bool isVert, bool isNear)
        {
            double length = _axis.TickLength;
            double c;
            TickMark mt = _axis.MinorTickMarks;
            // TickMark.None turns off only the ticks; c = 1 is a placeholder, and the minor grid
            // may still be drawn.
            bool showMinorTicks = true;
            if (mt == TickMark.Outside) c = 1;
            else if (mt == TickMark.Inside) c = -1;
            else if (mt == TickMark.Cross) c = 0;
            else
            {
                showMinorTicks = false;
                c = 1;
            }

            // For example, cross ticks of length 4 span from −2 to +2 around the axis line.
            double tc = 0.5 * (c - 1) * length;
            double tcx = 0.5 * (1 + c) * length;

            int count = ticks != null ? ticks.Count : 0;
            bool drawMinorGrid = _axis.MinorGrid;

            _Rect gr = _plotrect;
            _Style legendStyle = _axis.GetStyle(null);
            _Style gridStyle = _axis.GetStyle(RenderElement.MinorGrid);
            for (int i = 0; i < count; i++)
            {
                if (isVert)
                {
                    double y = Convert(ticks[i]);
                    if (showMinorTicks)
                    {

                        engine.SetStrokePattern(null);
                        engine.SetStroke(legendStyle.Stroke);
                        engine.SetStrokeThickness(legendStyle.StrokeThickness);
                        if (isNear)
                        {
                            engine.DrawLine(_axrect.Right - tc, y, _axrect.Right - tcx, y);
                        }
                        else
                        {
                            engine.DrawLine(_axrect.Left + tc, y, _axrect.Left + tcx, y);
                        }
                    }
                    if (drawMinorGrid)
                    {
                        engine.SetStroke(gridStyle.Stroke);
                        engine.SetStrokeThickness(gridStyle.StrokeThickness);
                        engine.SetStrokePattern(gridStyle.StrokePattern);
                        engine.DrawLine(gr.Left, y, gr.Right, y);
                    }
                }
                else
                {
                    double x = Convert(ticks[i]);
                    if (showMinorTicks)
                    {
                        engine.SetStrokePattern(null);
                        engine.SetStroke(legendStyle.Stroke);
                        engine.SetStrokeThickness(legendStyle.StrokeThickness);
                        if (isNear)
                        {
                            engine.DrawLine(x, _axrect.Top + tc, x, _axrect.Top + tcx);
                        }
                        else
                        {
                            engine.DrawLine(x, _axrect.Bottom - tc, x, _axrect.Bottom - tcx);
                        }
                    }
                    if (drawMinorGrid)
                    {
                        engine.SetStroke(gridStyle.Stroke);
                        engine.SetStrokeThickness(gridStyle.StrokeThickness);
                        engine.SetStrokePattern(gridStyle.StrokePattern);
                        engine.DrawLine(x, gr.Top, x, gr.Bottom);
                    }
                }
            }
        }

        /// <summary>
        /// Draws minor ticks and grid lines only when at least one of them is enabled. Linear axes
        /// use CreateMinors. Log axes need a positive MinorUnit and take candidates from
        /// CreateLogLabels.
        /// </summary>
        private void DrawMinorGridAndTicks(IRenderEngine engine, List<double> vals, bool isVert, bool isNear)
        {
            if (_axis.MinorGrid || _axis.MinorTickMarks != TickMark.None)
            {
                if (double.IsNaN(_axis.LogBase))
                {
                    CreateMinors(engine, vals, isVert, isNear, false);
                }
                else
                {
                    // logarithmic
                    if (double.IsNaN(_axis.MinorUnit) || _axis.MinorUnit <= 0)
                        return;

                    // Minor candidates come from the log label generator with a null label list,
                    // so no text is formatted.
                    var minTickSet = new List<double>();
                    CreateLogLabels(_actualMin, _actualMax, _axis.MinorUnit, minTickSet, null, false);

                    var minTicks = new List<double>();
                    for (int i = 0; i < minTickSet.Count; i++)
                    {
                        var minTick = minTickSet[i];
                        // Major values and the starting minimum are left out, so minors never draw
                        // over majors or the axis start.
                        if (vals.IndexOf(minTick) == -1 && minTick > _actualMin) // always exclude start point
                            minTicks.Add(minTick);
                    }
                    RenderMinors(engine, minTicks, isVert, isNear);
                }
            }
        }

        /// <summary>
        /// Draws the axis line on the edge facing the plot (right for near vertical, left for far
        /// vertical, top for near horizontal, bottom for far horizontal) and centres the title on
        /// the opposite edge. Vertical titles default to 90° on the near side and −90° on the far
        /// side; horizontal titles stay unrotated unless TitleAngle is set.
        /// </summary>
        private void DrawTitleAndLine(IRenderEngine engine, _Style style, bool isVert, bool isNear)
        {
            // draw axis title and axis lines
            engine.SetStroke(style.Stroke);
            engine.SetStrokeThickness(style.StrokeThickness);
            engine.SetStrokePattern(style.StrokePattern);

            if (isVert)
            {
                // The style is set once for the line; each title branch then switches fill and
                // font to the title style.
                if (isNear)
                {
                    if (_axis.AxisLine)
                    {
                        engine.DrawLine(_axrect.Right, _axrect.Top, _axrect.Right, _axrect.Bottom);
                    }
                    if (!string.IsNullOrEmpty(_axis.Title))
                    {
                        // The title centre sits half a title height in from the outer edge and
                        // halfway along the axis.
                        _Point titlePt = new _Point(_axrect.Left + _szTitle.Height * 0.5, _axrect.Top + 0.5 * _axrect.Height);
                        _Style titleStyle = _axis.GetStyle(RenderElement.Title);
                        double TitleAngle = this.TitleAngle;
                        if (double.IsNaN(TitleAngle))
                        {
                            TitleAngle = 90;
                        }

                        engine.SetFill(titleStyle.Stroke);
                        engine.SetFont(titleStyle.Font);
                        if (titleStyle.VerticalText)
                        {
                            RenderUtils.RenderText(engine, _axis.Title, titlePt, 1, 1, true);
                        }
                        else
                        {
                            RenderUtils.RenderRotatedText(engine, _axis.Title, titlePt, 1, 1, titlePt, TitleAngle);
                        }
                    }
                }
                else
                {
                    if (_axis.AxisLine)
                    {
                        engine.DrawLine(_axrect.Left, _axrect.Top, _axrect.Left, _axrect.Bottom);
                    }
                    if (!string.IsNullOrEmpty(_axis.Title))
                    {
                        _Point titlePt = new _Point(_axrect.Right - _szTitle.Height * 0.5, _axrect.Top + 0.5 * _axrect.Height);
                        _Style titleStyle = _axis.GetStyle(RenderElement.Title);
                        double TitleAngle = this.TitleAngle;
                        if (double.IsNaN(TitleAngle))
                        {
                            TitleAngle = -90;
                        }

                        engine.SetFill(titleStyle.Stroke);
                        engine.SetFont(titleStyle.Font);
                        if (titleStyle.VerticalText)
                        {
                            RenderUtils.RenderText(engine, _axis.Title, titlePt, 1, 1, true);
                        }
                        else
                        {
                            RenderUtils.RenderRotatedText(engine, _axis.Title, titlePt, 1, 1, titlePt, TitleAngle);
                        }
                    }
                }
            }
            else // horz
            {
                if (isNear)
                {
                    if (_axis.AxisLine)
                    {
                        engine.DrawLine(_axrect.Left, _axrect.Top, _axrect.Right, _axrect.Top);
                    }
                    double a = this.TitleAngle;
                    if (!string.IsNullOrEmpty(_axis.Title))
                    {
                        _Style titleStyle = _axis.GetStyle(RenderElement.Title);
                        engine.SetFill(titleStyle.Stroke);
                        engine.SetFont(titleStyle.Font);

                        // An unrotated horizontal title is anchored by its bottom edge on the near
                        // side and by its top edge on the far side, so it hugs the outer border.
                        if (double.IsNaN(a) || titleStyle.VerticalText)
                        {
                            RenderUtils.RenderText(engine, _axis.Title, new _Point(_axrect.Left + 0.5 * _axrect.Width, _axrect.Bottom), 1, 2, titleStyle.VerticalText);
                        }
                        else
                        {
                            _Point titlePt = new _Point(_axrect.Left + _axrect.Width * 0.5, _axrect.Bottom - 0.5 * _szTitle.Height);
                            RenderUtils.RenderRotatedText(engine, _axis.Title, titlePt, 1, 1, titlePt, a);
                        }
                    }
                }
                else
                {
                    if (_axis.AxisLine)
                    {
                        engine.DrawLine(_axrect.Left, _axrect.Bottom, _axrect.Right, _axrect.Bottom);
                    }
                    double a = this.TitleAngle;
                    if (!string.IsNullOrEmpty(_axis.Title))
                    {
                        _Style titleStyle = _axis.GetStyle(RenderElement.Title);
                        engine.SetFill(titleStyle.Stroke);
                        engine.SetFont(titleStyle.Font);

                        if (double.IsNaN(a) || titleStyle.VerticalText)
                        {
                            RenderUtils.RenderText(engine, _axis.Title, new _Point(_axrect.Left + 0.5 * _axrect.Width, _axrect.Top), 1, 0, titleStyle.VerticalText);
                        }
                        else
                        {
                            _Point titlePt = new _Point(_axrect.Left + _axrect.Width * 0.5, _axrect.Top + 0.5 * _szTitle.Height);
                            RenderUtils.RenderRotatedText(engine, _axis.Title, titlePt, 1, 1, titlePt, a);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the grouped label rows as stacked bands outward from the tick labels, with
        /// optional expand/collapse buttons and separators chosen by GroupSeparator. biz is the
        /// running pixel offset from the axis line, and level indexes _heights for the current
        /// band.
        /// </summary>
        private void DrawGroups(IRenderEngine engine)
        {
            var ax = _axis;
            object fillBrush = null;
            _hitRects.Clear();

            var groupStyle = ax.GetGroupStyle();
            var s = _axis.GetStyle(null);
            if (groupStyle != null)
            {
                groupStyle = groupStyle.Combine(s);
                engine.SetFill(groupStyle.Stroke);
                engine.SetStroke(groupStyle.Stroke);
                engine.SetFont(groupStyle.Font);
                engine.SetStrokeThickness(groupStyle.StrokeThickness);
                engine.SetStrokePattern(groupStyle.StrokePattern);
                fillBrush = groupStyle.Stroke;
            }

            // The styles above stay set on the engine even when there are no rows and the method
            // returns.
            if(AxisGroupedLabels == null || !AxisGroupedLabels.Any())
            {
                return;
            }

            // Decides whether the first row, already drawn by Render as tick labels, is skipped.
            // On an unrotated non-bar chart it is skipped for separators None or Horizontal; on a
            // rotated or bar chart for None or Vertical. Grid never skips, so all rows are drawn
            // here from offset 0. The same condition sets the starting offset and level below.
            int labelOffset = (ax.Chart.IsRotated() || (this.ChartType == C1.Chart.ChartType.Bar || ax.GroupSeparator != AxisGroupSeparator.Grid && ax.GroupSeparator != AxisGroupSeparator.Vertical)) 
                && (!ax.Chart.IsRotated() && this.ChartType != C1.Chart.ChartType.Bar ||
                ax.GroupSeparator != AxisGroupSeparator.Grid && ax.GroupSeparator != AxisGroupSeparator.Horizontal)
                ? 1 : 0;
            var groups = AxisGroupedLabels.Skip(labelOffset);
            var biz = (ax.Chart.IsRotated() || (this.ChartType == C1.Chart.ChartType.Bar || ax.GroupSeparator != AxisGroupSeparator.Grid && ax.GroupSeparator != AxisGroupSeparator.Vertical)) && (!ax.Chart.IsRotated() && 
                this.ChartType != C1.Chart.ChartType.Bar || ax.GroupSeparator != AxisGroupSeparator.Grid && ax.GroupSeparator != AxisGroupSeparator.Horizontal) ? _heights[0] : 0;
            var level = (ax.Chart.IsRotated() || (this.ChartType == C1.Chart.ChartType.Bar || ax.GroupSeparator != AxisGroupSeparator.Grid && ax.GroupSeparator != AxisGroupSeparator.Vertical)) && (!ax.Chart.IsRotated() && this.ChartType != C1.Chart.ChartType.Bar || 
                ax.GroupSeparator != AxisGroupSeparator.Grid && ax.GroupSeparator != AxisGroupSeparator.Horizontal) ? 1 : 0;
            // The same visibility rule as in GetHeight decides which rows are drawn.
            var visibility = ax.GroupVisibilityLevel;
            var lvl = 0;
            foreach (var row in groups)
            {
                var biheight = _heights[level];
                lvl++;
                bool? drawButton = null;
                // A positive level n gives buttons to rows n and beyond: row n gets "+", higher
                // rows get "−". A negative −n gives buttons to rows up to n except the last row,
                // with "+" at row n. Rows without a button add null so _hitRects stays aligned
                // with rows.
                if (visibility > 0)
                {
                    if (lvl > 1 && lvl >= visibility)
                    {
                        drawButton = lvl == visibility;
                    }
                } 
                else if(visibility < 0)
                {
                    // groups is a lazy Skip over the rows, so Count re-enumerates it on each pass.
                    var count = groups.Count();
                    if(lvl < count && lvl <= -visibility)
                    {
                        drawButton = lvl == -visibility;
                    }
                }
                if (drawButton == null)
                    _hitRects.Add(null);
                else
                    DrawGroupButton(engine, ax, biz, biheight, (bool)drawButton, fillBrush);
                // Hidden rows still advance level but not biz; their heights are 0 anyway.
                if ((visibility > 0 && lvl < visibility) || (visibility < 0 && -lvl < visibility))
                {
                    level++;
                    continue;
                }
                var count2 = row.Count();
                foreach (var label in row)
                {
                    // Bands are widened by half a unit on both sides, so separators fall between
                    // categories (a band covering categories 2..4 spans 1.5..4.5). The exception
                    // is the along-the-axis separator style: Horizontal on an unrotated non-bar
                    // chart, Vertical on a rotated or bar chart.
                    double min = (ax.Chart.IsRotated() || (this.ChartType == C1.Chart.ChartType.Bar || ax.GroupSeparator != AxisGroupSeparator.Horizontal))
                        && (!ax.Chart.IsRotated() && this.ChartType != C1.Chart.ChartType.Bar || ax.GroupSeparator != AxisGroupSeparator.Vertical) ? label.Min - 0.5 : label.Min;
                    double max = (ax.Chart.IsRotated() || (this.ChartType == C1.Chart.ChartType.Bar || ax.GroupSeparator != AxisGroupSeparator.Horizontal))
                        && (!ax.Chart.IsRotated() && this.ChartType != C1.Chart.ChartType.Bar || ax.GroupSeparator != AxisGroupSeparator.Vertical) ? label.Max + 0.5 : label.Max;
                    // The start separator is drawn only when the band begins inside the visible
                    // range; the end separator only for the last band of the row and only when it
                    // ends inside it.
                    bool threshold1 = min >= ActualMin;
                    bool threshold2 = label == row.LastOrDefault() && max <= ActualMax;
                    // Vertical and Horizontal swap meaning on rotated or bar charts, so the line
                    // style follows the on-screen direction of the axis.
                    switch (ax.GroupSeparator)
                    {
                        case AxisGroupSeparator.None:
                            RendererNone(engine, ax, biz, biheight, min, max, label, ax.Labels);
                            break;
                        case AxisGroupSeparator.Vertical:
                            // On rotated or bar charts Vertical draws a line along the band;
                            // otherwise it draws separators across the band, with labels only for
                            // levels after the first.
                            if (ax.Chart.IsRotated() || this.ChartType == C1.Chart.ChartType.Bar)
                                RenderHorizontal(engine, ax, biz, biheight, min, max, label, ax.Labels);
                            else
                                RenderLine(engine, ax, biz, biheight, min, max, label, threshold1, threshold2, ax.Labels && level != 0);
                            break;
                        case AxisGroupSeparator.Horizontal:
                            if (ax.Chart.IsRotated() || this.ChartType == C1.Chart.ChartType.Bar)
                                RenderLine(engine, ax, biz, biheight, min, max, label, threshold1, threshold2, ax.Labels && level != 0);
                            else
                                RenderHorizontal(engine, ax, biz, biheight, min, max, label, ax.Labels);
                            break;
                        case AxisGroupSeparator.Grid:
                            // Grid draws both the along-the-band line and the cross separators.
                            RenderGrid(engine, ax, biz, biheight, min, max, label, threshold1, threshold2, ax.Labels && level != 0);
                            break;
                    }
                }
                // The next band starts where this one ends.
                biz += _heights[level];
                level++;
            }
        }

        /// <summary>
        /// Draws a square "+" or "−" button before the start of the axis, centred in the band at
        /// offset biz. The glyph is only measured for size; the strokes are drawn as lines. The box
        /// is recorded in _hitRects, so its index matches the level being drawn.
        /// </summary>
        private void DrawGroupButton(IRenderEngine engine, IAxis ax, int biz, int height, bool expandButton, object fillBrush)
        {
            var text = expandButton ? "+" : "-";
            var sz = engine.MeasureString(text);
            // The button is square: 0.9 × the larger side of the measured glyph.
            sz.Height = sz.Width = 0.9 * Math.Max(sz.Height, sz.Width);

            var pt = new _Point();
            var s = new _Size();
            if (ax.AxisType == AxisType.X)
            {
                // X buttons sit 4 px left of the axis and, for a Top axis, are measured upward
                // from the bottom edge; Y buttons sit 3 px above the axis.
                var top = ax.Position == Position.Top ? _axrect.Bottom - biz - (height + sz.Height) / 2 : _axrect.Top + biz + (height - sz.Height) / 2;
                pt = new _Point(ax.Rect.Left - sz.Width - 4, top);
                s = new _Size(sz.Width, sz.Height);
            }
            else
            {
                var left = ax.Position == Position.Left ? _axrect.Right - biz - (height + sz.Width) / 2 : _axrect.Left + biz + (height - sz.Width) / 2;
                pt = new _Point(left, ax.Rect.Top - sz.Height - 3);
                s = new _Size(sz.Width, sz.Height);
            }

            // The strokes are inset 3 px from the box edges; "+" adds the vertical stroke.
            var mg = 3;
            if (expandButton)
                engine.DrawLine(pt.X + s.Width / 2, pt.Y + mg, pt.X + s.Width / 2, pt.Y + s.Height - mg);
            engine.DrawLine(pt.X + mg, pt.Y + s.Height / 2, pt.X + s.Width - mg, pt.Y + s.Height / 2);
            // The box is filled at 10% opacity of the group brush, and the full brush is restored
            // afterwards for the following labels.
            engine.SetFill(engine.SetOpacity(fillBrush, 0.1));
            engine.DrawRect(pt.X, pt.Y, s.Width, s.Height);
            engine.SetFill(fillBrush);
            // The button box is what HitTest reports.
            _hitRects.Add(new _Rect(pt.X, pt.Y, s.Width, s.Height));
        }

        /// <summary>
        /// Draws the levels supplied by the axis GroupProvider for the data span in _range:
        /// optional level headers, buttons, and bands clipped to the visible limits, separated as
        /// GroupSeparator asks.
        /// </summary>
        private void DrawNumericRange(IRenderEngine engine)
        {
            var ax = _axis;
            // Clipping is cleared so bands outside the plot rectangle still appear.
            engine.SetClipRect(null);
            var biz = _heights[0];
            // nlabels is the running band offset: it starts at 0 and grows by each drawn level's
            // height.
            var nlabels = 0;
            object groupBrush = null;
            object groupFont = null;

            var heights = ax.GroupProvider.GetLevels(_range);
            _hitRects.Clear();

            var groupStyle = ax.GetGroupStyle();
            var s = _axis.GetStyle(null);
            if (groupStyle != null)
            {
                groupStyle = groupStyle.Combine(s);
                engine.SetFill(groupStyle.Stroke);
                engine.SetStroke(groupStyle.Stroke);
                engine.SetFont(groupStyle.Font);
                engine.SetStrokeThickness(groupStyle.StrokeThickness);
                engine.SetStrokePattern(groupStyle.StrokePattern);
                groupBrush = groupStyle.Stroke;
                groupFont = groupStyle.Font;
            }

            var headerProvider = ax.GroupProvider as IAxisGroupHeaderProvider;
            if (headerProvider != null)
            {
                // DrawHeader switches to the title style, so the group brush and font are restored
                // after each header.
                DrawHeader(engine, headerProvider.GetHeader(0), 0, _heights[0]);
                engine.SetFill(groupBrush);
                engine.SetFont(groupFont);
            }

            var visibility = ax.GroupVisibilityLevel;
            // A null _range skips every level.
            for (int level = 1; level < _heights.Length && _range != null; level++)
            {
                var biheight = _heights[level];
                var headers = ax.GroupProvider.GetRanges(_range, level);
                // Levels with no ranges add a null entry, keeping _hitRects aligned with the level
                // numbers.
                if (headers == null || !headers.Any())
                {
                    _hitRects.Add(null);
                    continue;
                }

                if (headerProvider != null)
                {
                    DrawHeader(engine, headerProvider.GetHeader(level), nlabels, _heights[level]);
                    engine.SetFill(groupBrush);
                    engine.SetFont(groupFont);
                }

                bool? drawButton = null;
                // Same button rule as DrawGroups, applied to level numbers starting at 1.
                if (visibility > 0)
                {
                    if (level > 1 && level >= visibility)
                    {
                        drawButton = level == visibility;
                    }
                }
                else if (visibility < 0)
                {
                    var count = ax.GroupProvider.GetLevels(_range);
                    if (level < count && level <= -visibility)
                    {
                        drawButton = level == -visibility;
                    }
                }
                if (drawButton == null)
                    _hitRects.Add(null);
                else
                    DrawGroupButton(engine, ax, nlabels, biheight, (bool)drawButton, groupBrush);

                // Hidden levels get a button entry but no bands; their height is 0, so the offset
                // stays put.
                if ((visibility > 0 && level < visibility) || (visibility < 0 && level > -visibility))
                    continue;

                foreach (var range in headers)
                {
                    var mn = 0.0;
                    var mx = 0.0;

                    mn = range.Min;
                    mx = range.Max;
                    var r = new DoubleRange(range.Name, mn, mx);
                    r.FullName = (range as DoubleRange)?.FullName;
                    // Each band is clipped to the visible limits before conversion, so partly
                    // visible groups are drawn only over the visible part.
                    var min = Math.Max(ActualMin, r.Min);
                    var max = Math.Min(ActualMax, r.Max);
                    bool threshold1 = true;
                    // Only the last range of a level draws its end separator; every range draws
                    // its start.
                    bool threshold2 = range.Equals(headers.LastOrDefault());
                    var d1 = Convert(min);
                    var d2 = Convert(max);
                    var len = Math.Abs(d1 - d2);
                    var textSize = engine.MeasureString(r.Name);
                    // When the text is taller than the band, a multi-line name keeps only its
                    // first line.
                    if (textSize.Height > len)
                    {
                        var origins = r.Name.Split(new char[] { '\r', '\n' });
                        if(origins != null && origins.Length > 1)
                        {
                            r.Name = origins[0];
                            textSize = engine.MeasureString(r.Name);
                        }
                    }
                    switch (ax.GroupSeparator)
                    {
                        case AxisGroupSeparator.None:
                            RendererNone(engine, ax, nlabels, biheight, min, max, r, ax.Labels);
                            break;
                        case AxisGroupSeparator.Vertical:
                            // Labels are shown only when the band is at least as long as the text
                            // along the axis: width for X axes, height for Y axes.
                            if (ax.AxisType == AxisType.Y)
                                RenderGroupLine(engine, ax, nlabels, biheight, min, max, r, threshold1, threshold2, ax.Labels);
                            else
                                RenderLine(engine, ax, nlabels, biheight, min, max, r, threshold1, threshold2, ax.Labels && Math.Abs(d2 - d1) >= textSize.Width);
                            break;
                        case AxisGroupSeparator.Horizontal:
                            if (ax.AxisType == AxisType.Y)
                                RenderLine(engine, ax, nlabels, biheight, min, max, r, threshold1, threshold2, ax.Labels && Math.Abs(d2 - d1) >= textSize.Height);
                            else
                                RenderGroupLine(engine, ax, nlabels, biheight, min, max, r, threshold1, threshold2, ax.Labels);
                            break;
                        case AxisGroupSeparator.Grid:
                            // Grid draws a line along the band at the current offset on the side
                            // facing the plot, then the cross separators via RenderGrid.
                            switch (ax.Position)
                            {
                                case Position.Left:
                                    engine.DrawLine(_axrect.Right - nlabels, d1, _axrect.Right - nlabels, d2);
                                    break;
                                case Position.Right:
                                    engine.DrawLine(_axrect.Left + nlabels, d1, _axrect.Left + nlabels, d2);
                                    break;
                                case Position.Top:
                                    engine.DrawLine(d1, _axrect.Bottom - nlabels, d2, _axrect.Bottom - nlabels);
                                    break;
                                case Position.Bottom:
                                    engine.DrawLine(d1, _axrect.Top + nlabels, d2, _axrect.Top + nlabels);
                                    break;
                                // Auto resolves to Left for Y axes or bar charts and to Bottom
                                // otherwise.
                                case Position.Auto:
                                    if (ax.AxisType == AxisType.Y) goto case Position.Left;
                                    else if (this.ChartType == C1.Chart.ChartType.Bar) goto case Position.Left;
                                    else goto case Position.Bottom;
                                default:
                                    break;
                            }
                            // As above, the label fit test uses text height for Y axes and text
                            // width for X axes.
                            if (ax.AxisType == AxisType.Y)
                                RenderGrid(engine, ax, nlabels, biheight, min, max, r, threshold1, threshold2, ax.Labels && Math.Abs(d2 - d1) >= textSize.Height);
                            else
                                RenderGrid(engine, ax, nlabels, biheight, min, max, r, threshold1, threshold2, ax.Labels && Math.Abs(d2 - d1) >= textSize.Width);
                            break;
                    }
                }
                // The offset grows only for levels that reached this point, that is, with ranges
                // and visible.
                nlabels += biheight;
            }
            engine.SetClipRect(null);
        }

        /// <summary>
        /// Measures the header text of every level in the title font and keeps the largest width
        /// and height. The level count is taken from _heights, so _heights must already be filled.
        /// </summary>
        private _Size GetMaxHeaderSize(IRenderEngine engine)
        {
            var ret = new _Size();
            var headerProvider = _axis.GroupProvider as IAxisGroupHeaderProvider;
            if (headerProvider != null)
            {
                _Style titleStyle = _axis.GetStyle(RenderElement.Title);
                engine.SetFont(titleStyle.Font);
                // Level 0 is the tick label band, so its header is included.
                for (int level = 0; level < _heights.Length; level++)
                {
                    var sz = engine.MeasureString(headerProvider.GetHeader(level));
                    ret.Width = Math.Max(ret.Width, sz.Width);
                    ret.Height = Math.Max(ret.Height, sz.Height);
                }
            }
            return ret;
        }

        /// <summary>
        /// Draws one level's header beside the start of the axis at offset value. Left and Right
        /// headers are shortened with an ellipsis to fit the band size. The Grid separator adds a
        /// border box. A shortened header is registered so hovering shows the full text.
        /// </summary>
        private void DrawHeader(IRenderEngine engine, string header, double value, double size)
        {
            var ar = AxisRect;
            _Rect? rect = null;
            var position = GetPosition();
            var x = 0.0;
            var y = 0.0;
            var orgHeader = header;
            var showBorder = _axis.GroupSeparator == AxisGroupSeparator.Grid;

            //init parameters
            _Style titleStyle = _axis.GetStyle(RenderElement.Title);
            engine.SetFill(titleStyle.Stroke);
            engine.SetFont(titleStyle.Font);

            switch (position)
            {
                case Position.Left:
                    // Side headers are limited to the band size across the axis.
                    if (engine.MeasureString(header).Width > size)
                    {
                        header = RenderUtils.Compact(engine, header, size, EllipsisFormat.End);
                    }

                    // Left headers end at the band edge measured from the right side of the axis
                    // rectangle; Right headers start from its left side.
                    x = ar.Right - value;
                    y = ar.Top;

                    rect = RenderUtils.RenderText(engine, header, new _Point(x, y), 2, 2);
                    if (showBorder)
                    {
                        engine.SetFill(null);
                        engine.DrawRect(x - size, y - maxHeaderSize.Height, size, maxHeaderSize.Height);
                    }
                    break;
                case Position.Right:
                    if (engine.MeasureString(header).Width > size)
                    {
                        header = RenderUtils.Compact(engine, header, size, EllipsisFormat.End);
                    }

                    x = ar.Left + value;
                    y = ar.Top;

                    rect = RenderUtils.RenderText(engine, header, new _Point(x, y), 0, 2);
                    if (showBorder)
                    {
                        engine.SetFill(null);
                        engine.DrawRect(x, y - maxHeaderSize.Height, size, maxHeaderSize.Height);
                    }
                    
                    break;
                // Bottom and Top headers are vertically centred in their band, at the left edge of
                // the axis.
                case Position.Bottom:
                    x = ar.Left;
                    y = ar.Top + value;

                    rect = RenderUtils.RenderText(engine, header, new _Point(x, y + 0.5 * size), 2, 1);
                    if (showBorder)
                    {
                        engine.SetFill(null);
                        engine.DrawRect(x - maxHeaderSize.Width, y, maxHeaderSize.Width, size);
                    }

                    break;
                case Position.Top:
                    x = ar.Left;
                    y = ar.Bottom - value;

                    rect = RenderUtils.RenderText(engine, header, new _Point(x, y - 0.5 * size), 2, 1);
                    if (showBorder)
                    {
                        engine.SetFill(null);
                        engine.DrawRect(x - maxHeaderSize.Width, y - size, maxHeaderSize.Width, size);
                    }

                    break;
            }

            // Only text that was actually shortened is stored for hover.
            if (!String.IsNullOrEmpty(orgHeader) && orgHeader != header && rect != null)
            {
                AddAxisLabel(orgHeader, rect.Value);
            }
        }

        /// <summary>
        /// Resolves Auto to Left for Y axes and Bottom for X axes. Unlike the band drawing methods,
        /// it does not consider bar charts.
        /// </summary>
        private Position GetPosition()
        {
            var position = _axis.Position;
            if (position == Position.Auto)
            {
                if (_axis.AxisType == AxisType.Y)
                {
                    position = Position.Left;
                }
                else
                {
                    position = Position.Bottom;
                }
            }
            return position;
        }

        /// <summary>
        /// Draws only the label of a group band, without separators. The position along the axis
        /// (tp) is the clipped band's start, centre or end, chosen by GroupTitleAlignment and
        /// adjusted by half the stroke and the text size. Across the axis the label is centred in
        /// the band. Example: X axis, centred, band 100..200 px, text 40 wide gives tp = 150 − 20 =
        /// 130.
        /// </summary>
        private void RendererNone(IRenderEngine engine, IAxis ax, int biz, int height, double rangeS, double rangeE, DoubleRange label, bool isDrawLabel = true)
        {
            double dRangeS = Convert(rangeS);
            double dRangeE = Convert(rangeE);
            double start = Convert(Math.Max(ActualMin, rangeS));
            double end = Convert(Math.Min(ActualMax, rangeE));
            var ls = engine.MeasureString(label.Name);

            bool isMinOrMax = false;
            // A band cut off by the visible limits on the side the title aligns to is flagged, so
            // its label is shifted by half its size.
            if (((rangeS < ActualMin && ((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Left) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom))) 
                || (rangeE > ActualMax && ((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Top)))))
            {
                isMinOrMax = true;
            }

            // The shift is +half size for X Right or Y Bottom alignment and −half size otherwise,
            // applied only when flagged.
            double xOffset = (((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom))) ? 
                (isMinOrMax ? ((ax.AxisType == AxisType.X ? ls.Width : ls.Height) / 2) : 0) : 0 - (isMinOrMax ? ((ax.AxisType == AxisType.X ? ls.Width : ls.Height) / 2) : 0);

            var startX = start + xOffset;
            var endX = end + xOffset;

            var penStyle = ax.GetGroupStyle();
            // The three candidate positions are start, middle and end of the clipped band, each
            // paired with an offset that keeps the text inside the band.
            var poss = new double[] { startX, (startX + endX) / 2, endX };
            var offsets = ax.AxisType == AxisType.X ? new double[] { penStyle.StrokeThickness / 2, -ls.Width / 2, -penStyle.StrokeThickness / 2 - ls.Width } 
                : new double[] { -penStyle.StrokeThickness / 2- ls.Height, -ls.Height / 2, penStyle.StrokeThickness / 2 };

            // The default index 1 centres the label; Left/Bottom pick the start and Right/Top the
            // end.
            int offsetIdx = 1;

            if (ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Left)
            {
                offsetIdx = 0;
            }
            else if (ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right)
            {
                offsetIdx = 2;
            }
            if (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom)
            {
                offsetIdx = 0;
            }
            else if (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Top)
            {
                offsetIdx = 2;
            }

            // Across the axis the label is centred in the band: (height − text size) / 2 from the
            // band start.
            var tp = poss[offsetIdx] + offsets[offsetIdx];

            // Bands stack outward from the edge facing the plot: from _axrect.Right for Left, from
            // Left for Right, from Bottom for Top, from Top for Bottom.
            switch (ax.Position)
            {
                case Position.Left:
                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(_axrect.Right - biz - height + ((height - ls.Width) / 2), tp), 0, 0, label.FullName);
                    break;
                case Position.Right:
                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(_axrect.Left + biz + (height - ls.Width) / 2, tp), 0, 0, label.FullName);
                    break;
                case Position.Top:
                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(tp, _axrect.Bottom - biz - height + ((height - ls.Height) / 2)), 0, 0, label.FullName);
                    break;
                case Position.Bottom:
                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(tp, _axrect.Top + biz + ((height - ls.Height) / 2)), 0, 0, label.FullName);
                    break;
                case Position.Auto:
                    if (ax.AxisType == AxisType.Y) goto case Position.Left;
                    else if (this.ChartType == C1.Chart.ChartType.Bar) goto case Position.Left;
                    else goto case Position.Bottom;
                default:
                    break;
            }
        }

        /// <summary>
        /// Draws separators across the band at each range end (when the flags allow) and the label.
        /// The label offsets keep 2 px more distance from the separators than RendererNone uses.
        /// </summary>
        private void RenderLine(IRenderEngine engine, IAxis ax, int biz, int height, double rangeS, double rangeE, DoubleRange label, bool isDrawStart = true, bool isDrawEnd = true, bool isDrawLabel = true)
        {
            double dRangeS = Convert(rangeS);
            double dRangeE = Convert(rangeE);
            double start = Convert(Math.Max(ActualMin, rangeS));
            double end = Convert(Math.Min(ActualMax, rangeE));
            var ls = engine.MeasureString(label.Name);

            bool isMinOrMax = false;
            if (((rangeS < ActualMin && ((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Left) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom))) 
                || (rangeE > ActualMax && ((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Top)))))
            {
                isMinOrMax = true;
            }

            double xOffset = (((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom))) ?
                (isMinOrMax ? ((ax.AxisType == AxisType.X ? ls.Width : ls.Height) / 2) : 0) : 0 - (isMinOrMax ? ((ax.AxisType == AxisType.X ? ls.Width : ls.Height) / 2) : 0);

            var startX = start + xOffset;
            var endX = end + xOffset;

            var penStyle = ax.GetGroupStyle();
            var poss = new double[] { startX, (startX + endX) / 2, endX };
            // The extra 2 px keep start- or end-aligned text off the separator line.
            var offsets = ax.AxisType == AxisType.X ? new double[] { penStyle.StrokeThickness / 2+2, -ls.Width / 2, -penStyle.StrokeThickness / 2 - ls.Width-2 } 
                : new double[] { -penStyle.StrokeThickness / 2 - ls.Height - 2, -ls.Height / 2, penStyle.StrokeThickness / 2 + 2 };

            int offsetIdx = 1;

            if (ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Left)
            {
                offsetIdx = 0;
            }
            else if (ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right)
            {
                offsetIdx = 2;
            }
            if (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom)
            {
                offsetIdx = 0;
            }
            else if (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Top)
            {
                offsetIdx = 2;
            }

            var tp = poss[offsetIdx] + offsets[offsetIdx];

			// Each separator spans the full band height at the unclipped range ends, so it can
			// fall outside the visible limits when the band is cut.
			switch (ax.Position)
            {
                case Position.Left:
                    if (isDrawStart)
                    {
                        engine.DrawLine(_axrect.Right - biz, dRangeS, _axrect.Right - biz - height, dRangeS);
                    }
                    if (isDrawEnd)
                    {
                        engine.DrawLine(_axrect.Right - biz, dRangeE, _axrect.Right - biz - height, dRangeE);
                    }

                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(_axrect.Right - biz - height + ((height - ls.Width) / 2), tp), 0, 0, label.FullName);
                    break;
                case Position.Right:
                    if (isDrawStart)
                    {
                        engine.DrawLine(_axrect.Left + biz, dRangeS, _axrect.Left + biz + height, dRangeS);
                    }
                    if (isDrawEnd)
                    {
                        engine.DrawLine(_axrect.Left + biz, dRangeE, _axrect.Left + biz + height, dRangeE);
                    }

                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(_axrect.Left + biz + (height - ls.Width) / 2, tp), 0, 0, label.FullName);
                    break;
                case Position.Top:
                    if (isDrawStart)
                    {
                        engine.DrawLine(dRangeS, _axrect.Bottom - biz, dRangeS, _axrect.Bottom - biz - height);
                    }
                    if (isDrawEnd)
                    {
                        engine.DrawLine(dRangeE, _axrect.Bottom - biz, dRangeE, _axrect.Bottom - biz - height);
                    }

                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(tp, _axrect.Bottom - biz - height + ((height - ls.Height) / 2)), 0, 0, label.FullName);
                    break;
                case Position.Bottom:
                    if (isDrawStart)
                    {
                        engine.DrawLine(dRangeS, _axrect.Top + biz, dRangeS, _axrect.Top + biz + height);
                    }
                    if (isDrawEnd)
                    {
                        engine.DrawLine(dRangeE, _axrect.Top + biz, dRangeE, _axrect.Top + biz + height);
                    }

                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(tp, _axrect.Top + biz + ((height - ls.Height) / 2)), 0, 0, label.FullName);
                    break;
                case Position.Auto:
                    if (ax.AxisType == AxisType.Y) goto case Position.Left;
                    else if (this.ChartType == C1.Chart.ChartType.Bar) goto case Position.Left;
                    else goto case Position.Bottom;
                default:
                    break;
            }
        }

        /// <summary>
        /// Draws one line along the band at its inner edge, from the range start to its end, plus
        /// the label; it draws no end separators.
        /// </summary>
        private void RenderHorizontal(IRenderEngine engine, IAxis ax, int biz, int height, double rangeS, double rangeE, DoubleRange label, bool isDrawLabel = true)
        {
            double dRangeS = Convert(rangeS);
            double dRangeE = Convert(rangeE);
            double start = Convert(Math.Max(ActualMin, rangeS));
            double end = Convert(Math.Min(ActualMax, rangeE));
            var ls = engine.MeasureString(label.Name);

            bool isMinOrMax = false;
            if (((rangeS < ActualMin && ((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Left) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom))) 
                || (rangeE > ActualMax && ((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Top)))))
            {
                isMinOrMax = true;
            }

            double xOffset = (((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom))) ?
                (isMinOrMax ? ((ax.AxisType == AxisType.X ? ls.Width : ls.Height) / 2) : 0) : 0 - (isMinOrMax ? ((ax.AxisType == AxisType.X ? ls.Width : ls.Height) / 2) : 0);

            var startX = start + xOffset;
            var endX = end + xOffset;

            var penStyle = ax.GetGroupStyle();
            var poss = new double[] { startX, (startX + endX) / 2, endX };
            var offsets = ax.AxisType == AxisType.X ? new double[] { penStyle.StrokeThickness / 2, -ls.Width / 2, -penStyle.StrokeThickness / 2 - ls.Width } 
                : new double[] { -penStyle.StrokeThickness / 2 - ls.Height, -ls.Height / 2, penStyle.StrokeThickness / 2 };

            int offsetIdx = 1;

            if (ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Left)
            {
                offsetIdx = 0;
            }
            else if (ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right)
            {
                offsetIdx = 2;
            }
            if (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom)
            {
                offsetIdx = 0;
            }
            else if (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Top)
            {
                offsetIdx = 2;
            }

            var tp = poss[offsetIdx] + offsets[offsetIdx];

            switch (ax.Position)
            {
                case Position.Left:
                    // The line runs at the band's inner offset between the unclipped range ends.
                    engine.DrawLine(_axrect.Right - biz, dRangeS, _axrect.Right - biz, dRangeE);
                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(_axrect.Right - biz - height + ((height - ls.Width) / 2), tp), 0, 0, label.FullName);
                    break;
                case Position.Right:
                    engine.DrawLine(_axrect.Left + biz, dRangeS, _axrect.Left + biz, dRangeE);
                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(_axrect.Left + biz + (height - ls.Width) / 2, tp), 0, 0, label.FullName);
                    break;
                case Position.Top:
                    engine.DrawLine(dRangeS, _axrect.Bottom - biz, dRangeE, _axrect.Bottom - biz);
                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(tp, _axrect.Bottom - biz - height + ((height - ls.Height) / 2)), 0, 0, label.FullName);
                    break;
                case Position.Bottom:
                    engine.DrawLine(dRangeS, _axrect.Top + biz, dRangeE, _axrect.Top + biz);
                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(tp, _axrect.Top + biz + ((height - ls.Height) / 2)), 0, 0, label.FullName);
                    break;
                case Position.Auto:
                    if (ax.AxisType == AxisType.Y) goto case Position.Left;
                    else if (this.ChartType == C1.Chart.ChartType.Bar) goto case Position.Left;
                    else goto case Position.Bottom;
                default:
                    break;
            }
        }

        /// <summary>
        /// Draws a full cell: a line along the band's outer edge over the clipped span, separators
        /// across the band at each end (when allowed), and the label.
        /// </summary>
        private void RenderGrid(IRenderEngine engine, IAxis ax, int biz, int height, double rangeS, double rangeE, DoubleRange label, bool isDrawStart = true, bool isDrawEnd = true, bool isDrawLabel = true)
        {
            double dRangeS = Convert(rangeS);
            double dRangeE = Convert(rangeE);
            double start = Convert(Math.Max(ActualMin, rangeS));
            double end = Convert(Math.Min(ActualMax, rangeE));
            var ls = engine.MeasureString(label.Name);

            bool isMinOrMax = false;
            if (((rangeS < ActualMin && ((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Left) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom))) 
                || (rangeE > ActualMax && ((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Top)))))
            {
                isMinOrMax = true;
            }

            double xOffset = (((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom))) ?
                (isMinOrMax ? ((ax.AxisType == AxisType.X ? ls.Width : ls.Height) / 2) : 0) : 0 - (isMinOrMax ? ((ax.AxisType == AxisType.X ? ls.Width : ls.Height) / 2) : 0);

            var startX = start + xOffset;
            var endX = end + xOffset;

            var penStyle = ax.GetGroupStyle();
            var poss = new double[] { startX, (startX + endX) / 2, endX };
            var offsets = ax.AxisType == AxisType.X ? new double[] { penStyle.StrokeThickness / 2 + 2, -ls.Width / 2, -penStyle.StrokeThickness / 2 - ls.Width - 2 } 
                : new double[] { -penStyle.StrokeThickness / 2 - ls.Height - 2, -ls.Height / 2, penStyle.StrokeThickness / 2 + 2 };

            int offsetIdx = 1;

            if (ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Left)
            {
                offsetIdx = 0;
            }
            else if (ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right)
            {
                offsetIdx = 2;
            }
            if (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom)
            {
                offsetIdx = 0;
            }
            else if (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Top)
            {
                offsetIdx = 2;
            }

            var tp = poss[offsetIdx] + offsets[offsetIdx];

            switch (ax.Position)
            {
                case Position.Left:
                    // The outer line is extended by half the stroke at both ends so its corners
                    // meet the separators.
                    engine.DrawLine(_axrect.Right - biz - height, start - penStyle.StrokeThickness / 2, _axrect.Right - biz - height, end + penStyle.StrokeThickness / 2);
                    if (isDrawStart)
                    {
                        engine.DrawLine(_axrect.Right - biz, dRangeS, _axrect.Right - biz - height, dRangeS);
                    }
                    if (isDrawEnd)
                    {
                        engine.DrawLine(_axrect.Right - biz, dRangeE, _axrect.Right - biz - height, dRangeE);
                    }

                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(_axrect.Right - biz - height + ((height - ls.Width) / 2), tp), 0, 0, label.FullName);
                    break;
                case Position.Right:
                    engine.DrawLine(_axrect.Left + biz + height, start - penStyle.StrokeThickness / 2, _axrect.Left + biz + height, end + penStyle.StrokeThickness / 2);
                    if (isDrawStart)
                    {
                        engine.DrawLine(_axrect.Left + biz, dRangeS, _axrect.Left + biz + height, dRangeS);
                    }
                    if (isDrawEnd)
                    {
                        engine.DrawLine(_axrect.Left + biz, dRangeE, _axrect.Left + biz + height, dRangeE);
                    }

                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(_axrect.Left + biz + (height - ls.Width) / 2, tp), 0, 0, label.FullName);
                    break;
                case Position.Top:
                    engine.DrawLine(start - penStyle.StrokeThickness / 2, _axrect.Bottom - biz - height, end + penStyle.StrokeThickness / 2, _axrect.Bottom - biz - height);
                    if (isDrawStart)
                    {
                        engine.DrawLine(dRangeS, _axrect.Bottom - biz, dRangeS, _axrect.Bottom - biz - height);
                    }
                    if (isDrawEnd)
                    {
                        engine.DrawLine(dRangeE, _axrect.Bottom - biz, dRangeE, _axrect.Bottom - biz - height);
                    }

                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(tp, _axrect.Bottom - biz - height + ((height - ls.Height) / 2)), 0, 0, label.FullName);
                    break;
                case Position.Bottom:
                    engine.DrawLine(start - penStyle.StrokeThickness / 2, _axrect.Top + biz + height, end + penStyle.StrokeThickness / 2, _axrect.Top + biz + height);
                    if (isDrawStart)
                    {
                        engine.DrawLine(dRangeS, _axrect.Top + biz, dRangeS, _axrect.Top + biz + height);
                    }
                    if (isDrawEnd)
                    {
                        engine.DrawLine(dRangeE, _axrect.Top + biz, dRangeE, _axrect.Top + biz + height);
                    }

                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(tp, _axrect.Top + biz + ((height - ls.Height) / 2)), 0, 0, label.FullName);
                    break;
                case Position.Auto:
                    if (ax.AxisType == AxisType.Y) goto case Position.Left;
                    else if (this.ChartType == C1.Chart.ChartType.Bar) goto case Position.Left;
                    else goto case Position.Bottom;
                default:
                    break;
            }
        }

        /// <summary>
        /// Draws a line along the band's inner edge with short end marks of TickLength rather than
        /// full-height separators, plus the label. The label is drawn without a full name, so
        /// nothing is stored for hover.
        /// </summary>
        private void RenderGroupLine(IRenderEngine engine, IAxis ax, int biz, int height, double rangeS, double rangeE, DoubleRange label, bool isDrawStart = true, bool isDrawEnd = true, bool isDrawLabel = true)
        {
            double dRangeS = Convert(rangeS);
            double dRangeE = Convert(rangeE);
            double start = Convert(Math.Max(ActualMin, rangeS));
            double end = Convert(Math.Min(ActualMax, rangeE));
            var ls = engine.MeasureString(label.Name);

            bool isMinOrMax = false;
            if (((rangeS < ActualMin && ((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Left) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom))) 
                || (rangeE > ActualMax && ((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Top)))))
            {
                isMinOrMax = true;
            }

            double xOffset = (((ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right) || (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom))) ?
                (isMinOrMax ? ((ax.AxisType == AxisType.X ? ls.Width : ls.Height) / 2) : 0) : 0 - (isMinOrMax ? ((ax.AxisType == AxisType.X ? ls.Width : ls.Height) / 2) : 0);

            var startX = start + xOffset;
            var endX = end + xOffset;

            var penStyle = ax.GetGroupStyle();
            var poss = new double[] { startX, (startX + endX) / 2, endX };
            var offsets = ax.AxisType == AxisType.X ? new double[] { penStyle.StrokeThickness / 2 + 2, -ls.Width / 2, -penStyle.StrokeThickness / 2 - ls.Width - 2 } 
                : new double[] { -penStyle.StrokeThickness / 2 - ls.Height - 2, -ls.Height / 2, penStyle.StrokeThickness / 2 + 2 };

            int offsetIdx = 1;

            if (ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Left)
            {
                offsetIdx = 0;
            }
            else if (ax.AxisType == AxisType.X && ax.GroupTitleAlignment == AxisLabelAlignment.Right)
            {
                offsetIdx = 2;
            }
            if (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Bottom)
            {
                offsetIdx = 0;
            }
            else if (ax.AxisType == AxisType.Y && ax.GroupTitleAlignment == AxisLabelAlignment.Top)
            {
                offsetIdx = 2;
            }

            var tp = poss[offsetIdx] + offsets[offsetIdx];
            // End marks use the axis tick length, independent of band height.
            var length = _axis.TickLength;

            switch (ax.Position)
            {
                case Position.Left:
                    engine.DrawLine(_axrect.Right - biz, dRangeS, _axrect.Right - biz, dRangeE);
                    if (isDrawStart)
                    {
                        engine.DrawLine(_axrect.Right - biz, dRangeS, _axrect.Right - biz - length, dRangeS);
                    }
                    if (isDrawEnd)
                    {
                        engine.DrawLine(_axrect.Right - biz, dRangeE, _axrect.Right - biz - length, dRangeE);
                    }

                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(_axrect.Right - biz - height + ((height - ls.Width) / 2), tp), 0, 0);
                    break;
                case Position.Right:
                    engine.DrawLine(_axrect.Left + biz, dRangeS, _axrect.Left + biz, dRangeE);
                    if (isDrawStart)
                    {
                        engine.DrawLine(_axrect.Left + biz, dRangeS, _axrect.Left + biz + length, dRangeS);
                    }
                    if (isDrawEnd)
                    {
                        engine.DrawLine(_axrect.Left + biz, dRangeE, _axrect.Left + biz + length, dRangeE);
                    }

                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(_axrect.Left + biz + (height - ls.Width) / 2, tp), 0, 0);
                    break;
                case Position.Top:
                    engine.DrawLine(dRangeS, _axrect.Bottom - biz, dRangeE, _axrect.Bottom - biz);
                    if (isDrawStart)
                    {
                        engine.DrawLine(dRangeS, _axrect.Bottom - biz, dRangeS, _axrect.Bottom - biz - length);
                    }
                    if (isDrawEnd)
                    {
                        engine.DrawLine(dRangeE, _axrect.Bottom - biz, dRangeE, _axrect.Bottom - biz - length);
                    }

                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(tp, _axrect.Bottom - biz - height + ((height - ls.Height) / 2)), 0, 0);
                    break;
                case Position.Bottom:
                    engine.DrawLine(dRangeS, _axrect.Top + biz, dRangeE, _axrect.Top + biz);
                    if (isDrawStart)
                    {
                        engine.DrawLine(dRangeS, _axrect.Top + biz, dRangeS, _axrect.Top + biz + length);
                    }
                    if (isDrawEnd)
                    {
                        engine.DrawLine(dRangeE, _axrect.Top + biz, dRangeE, _axrect.Top + biz + length);
                    }

                    if (isDrawLabel)
                        RenderLabel(engine, tp, label.Name, new _Point(tp, _axrect.Top + biz + ((height - ls.Height) / 2)), 0, 0);
                    break;
                case Position.Auto:
                    if (ax.AxisType == AxisType.Y) goto case Position.Left;
                    else if (this.ChartType == C1.Chart.ChartType.Bar) goto case Position.Left;
                    else goto case Position.Bottom;
                default:
                    break;
            }
        }

        /// <summary>
        /// Radar/polar counterpart of Render. Y values become radii measured upward from the chart
        /// centre, drawn as circles (polar) or polygons through the category angles (radar). X
        /// values become spokes with labels around the circumference. Title and group bands are not
        /// drawn here.
        /// </summary>
        public void RenderPolar(IRenderEngine engine, IRadarChart radarChart)
        {
            if (_axis.Position == Position.None)
            {
                // ignore default axis
                return;
            }

            // Same clamp as in Render.
            double angle = _actualAngle;
            if (angle > 90) angle = 90;
            else if (angle < -90) angle = -90;

            // flags
            bool isVert = IsVertical();
            bool isNear = IsNear();

            double mn = _axis.GetMin();
            double mx = _axis.GetMax();
            double range = mx - mn;

            // draw axis
            _Style majorGridStyle;
            var legendStyle = _axis.GetStyle(null);

            var radius = radarChart.Radius;
            var center = radarChart.Center;
            var isPolar = radarChart.IsPolar;

            // A NaN range skips ticks and labels; the axis line at the end is still drawn.
            if (!double.IsNaN(range))
            {
                double gdist = CalcMajorUnit();
                if (gdist == 0)
                {
                    gdist = NiceTickNumber(range) * 0.1;
                }

                var num = (int)(Math.Floor(range / gdist) + 1);

                var vals = new List<double>();
                var labs = new List<string>();

                _rects.Clear();

                double minlim = Math.Floor(mn / gdist) * gdist;
                double start = minlim;
                if (start < mn)
                {
                    start += gdist;
                }

                // Same index-label meaning as the local flag in Render; custom labels and grouped
                // rows are not consulted here.
                bool addedMinLabel = false;

                if (_lbls != null && _lbls.Count > 0)
                {
                    labs = _lbls;
                    if (_values.Count == 0)
                    {
                        addedMinLabel = true;
                        for (int i = 0; i < labs.Count; i++)
                        {
                            vals.Add(i);
                        }
                    }
                    else
                        vals = _values;
                }
                else if (isTime)
                {
                    CreateTimeLabels(start, num, vals, labs);
                }
                else if (double.IsNaN(_axis.LogBase))
                {
                    CreateLabels(start, num, gdist, vals, labs);
                }
                else
                {
                    // log
                    CreateLogLabels(_actualMin, _actualMax, _axis.MajorUnit, vals, labs, true);
                }

                num = Math.Min(vals.Count, labs.Count);

                double length = _axis.TickLength;
                double c = 1;
                TickMark mt = _axis.MajorTickMarks;
                if (mt == TickMark.Outside) c = 1;
                else if (mt == TickMark.Inside) c = -1;
                else if (mt == TickMark.Cross) c = 0;

                double tc = 0.5 * (c - 1) * length;
                double tcx = 0.5 * (1 + c) * length;

                int h = GetLabelAlign(isVert);
                majorGridStyle = _axis.GetStyle(RenderElement.MajorGrid);
                _Style ss = legendStyle;
                engine.SetFill(legendStyle.Stroke);
                engine.SetFont(legendStyle.Font);

                for (int i = 0; i < num; i++)
                {
                    var val = vals[i];
                    var lab = labs[i];
                    // Unlike Render, group settings do not suppress labels here.
                    bool drawLab = _axis.Labels && lab != null;
                    if (drawLab && addedMinLabel && _axis.MajorUnit > 0 && i % _axis.MajorUnit != 0)
                    {
                        drawLab = false;
                    }
                    if (val < mn || val > mx) continue;
                    bool drawGrid = _axis.MajorGrid;

                    // for Radar, the angle in the axis(left) is from bottom to top clockwise (200 means in the bottom)
                    // we will change this to counter clockwise in renderer 
                    if (isVert)
                    {
                        // The radius is the Y coordinate's distance above the centre, so the Y
                        // axis must be laid out with its zero at the centre.
                        double y = Convert(val);
                        // A value at or below the centre gives r ≤ 0 and no polar ring.
                        var r = center.Y - y;

                        if (drawGrid)
                        {
                            engine.SetStroke(majorGridStyle.Stroke);
                            engine.SetStrokeThickness(majorGridStyle.StrokeThickness);
                            engine.SetStrokePattern(majorGridStyle.StrokePattern);
                            engine.SetFill(null);
                            // Polar grids are circles; radar grids join neighbouring category
                            // angles, wrapping from the last back to the first.
                            if (isPolar)
                            {
                                if (r > 0) engine.DrawEllipse(center.X, center.Y, r, r);
                            }
                            else
                            {
                                // Fewer than two categories give no polygon.
                                var pts = radarChart.AxisX.GetValues();
                                if (pts != null && pts.Count > 1)
                                {
                                    for (int j = 0; j < pts.Count; j++)
                                    {
                                        double ag = GetAngle(radarChart, pts[j == 0 ? pts.Count - 1 : j - 1]),
                                               ax = GetAngle(radarChart, pts[j]);
                                        engine.DrawLine(r * Math.Cos(ag) + center.X, r * Math.Sin(ag) + center.Y,
                                            r * Math.Cos(ax) + center.X, r * Math.Sin(ax) + center.Y);
                                    }
                                }
                            }
                        }
                        engine.SetStrokePattern(null);
                        engine.SetStroke(ss.Stroke);
                        engine.SetStrokeThickness(ss.StrokeThickness);

                        // The radial tick line points in the StartAngle direction turned back a
                        // quarter turn, so 0° points straight up on screen.
                        var arad = radarChart.StartAngle * (Math.PI / 180.0) - 1.5707963267948966; // 1.5707963267948966 = Math.PI / 2
                        double x = r * Math.Cos(arad) + center.X;
                        double yy = r * Math.Sin(arad) + center.Y;

                        if (isNear)
                        {
                            if (mt != TickMark.None)
                            {
                                // The tick is drawn perpendicular to the spoke by stepping along
                                // (−sin, cos) from the point at radius r.
                                engine.DrawLine(x - tc * Math.Sin(arad), yy + tc * Math.Cos(arad),
                                    x - tcx * Math.Sin(arad), yy + tcx * Math.Cos(arad));
                            }
                            if (drawLab)
                            {
                                engine.SetFill(legendStyle.Stroke);
                                // The label anchor uses the spoke point's x, shifted by the tick
                                // end and gap, with the Cartesian y from Convert.
                                var pt = new _Point(x - tcx - _TICK_LABEL_DISTANCE, y);
                                if (angle > 0)
                                {
                                    if (angle == 90)
                                    {
                                        // Exactly vertical labels give the gap back so they centre
                                        // closer to the tick.
                                        pt.X += _TICK_LABEL_DISTANCE;
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 1, 2, pt, angle);
                                    }
                                    else
                                    {
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 2, 1, pt, angle);
                                    }
                                }
                                else if (angle < 0)
                                {
                                    if (angle == -90)
                                    {
                                        pt.X += _TICK_LABEL_DISTANCE;
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 1, 0, pt, angle);
                                    }
                                    else
                                    {
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 2, 1, pt, angle);
                                    }
                                }
                                else
                                {
                                    RenderLabel(engine, val, lab, pt, 2, h);
                                }
                            }
                        }
                        else
                        {
                            if (mt != TickMark.None)
                            {
                                engine.DrawLine(_axrect.Left + tc, y, _axrect.Left + tcx, y);
                            }
                            if (drawLab)
                            {
                                engine.SetFill(legendStyle.Stroke);
                                var pt = new _Point(_axrect.Left + tcx + _TICK_LABEL_DISTANCE, y);
                                if (angle > 0)
                                {
                                    if (angle == 90)
                                    {
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 1, 0, pt, angle);
                                    }
                                    else
                                    {
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 0, 1, pt, angle);
                                    }
                                }
                                else if (angle < 0)
                                {
                                    if (angle == -90)
                                    {
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 1, 2, pt, angle);
                                    }
                                    else
                                    {
                                        RenderUtils.RenderRotatedText(engine, lab, pt, 0, 1, pt, angle);
                                    }
                                }
                                else
                                {
                                    RenderLabel(engine, val, lab, pt, 0, h);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Angle of this category from the radar chart; labels sit the label gap
                        // beyond the outer radius.
                        var ag = GetAngle(radarChart, val);
                        // ang is the label radius, not an angle.
                        var ang = radius + _TICK_LABEL_DISTANCE;
                        var dx = Math.Cos(ag);
                        var dy = Math.Sin(ag);
                        var x1 = ang * dx + center.X;
                        var y1 = ang * dy + center.Y;
                        // get angle
                        double x = Convert(val);
                        // The linear coordinate is used only to drop labels for values that
                        // convert to NaN or infinity.
                        if (double.IsNaN(x) || double.IsInfinity(x))
                        {
                            drawLab = false;
                        }
                        if (drawGrid)
                        {
                            // grid
                            var ori_x = radius * dx + center.X;
                            var ori_y = radius * dy + center.Y;
                            engine.SetStroke(majorGridStyle.Stroke);
                            engine.SetStrokeThickness(majorGridStyle.StrokeThickness);
                            engine.SetStrokePattern(majorGridStyle.StrokePattern);
                            engine.DrawLine(center.X, center.Y, ori_x, ori_y);
                        }

                        engine.SetStrokePattern(null);
                        engine.SetStroke(ss.Stroke);
                        engine.SetStrokeThickness(ss.StrokeThickness);
                        // Spoke ticks use the same offsets as Cartesian ticks, measured from the
                        // outer radius.
                        if (mt != TickMark.None)
                        {
                            var r_st = radius + tc;
                            var r_ed = radius + tcx;
                            var x_st = r_st * dx + center.X;
                            var y_st = r_st * dy + center.Y;
                            var x_ed = r_ed * dx + center.X;
                            var y_ed = r_ed * dy + center.Y;
                            engine.DrawLine(x_st, y_st, x_ed, y_ed);
                        }
                        if (drawLab)
                        {
                            engine.SetFill(legendStyle.Stroke);
                            var pt = new _Point(x1, y1);
                            // The label alignment depends on where around the circle the label
                            // sits, so text grows away from the chart.
                            var ph = GetPolarLabelAlign(ag * (180 / Math.PI));
                            RenderLabel(engine, val, lab, pt, (int)ph.X, (int)ph.Y);
                        }
                    }
                }
            }

            // Axis line: the Y axis is one spoke at StartAngle; a polar X axis is the outer
            // circle; a radar X axis is the outer polygon, skipping edges with NaN angles.
            if (_axis.AxisLine)
            {
                engine.SetStroke(legendStyle.Stroke);
                engine.SetStrokeThickness(legendStyle.StrokeThickness);
                engine.SetStrokePattern(legendStyle.StrokePattern);
                engine.SetFill(null);
                if (isVert)
                {
                    var arad = radarChart.StartAngle * (Math.PI / 180.0) - 1.5707963267948966; // 1.5707963267948966 = Math.PI / 2
                    double x = radius * Math.Cos(arad) + center.X;
                    double yy = radius * Math.Sin(arad) + center.Y;
                    engine.DrawLine(center.X, center.Y, x, yy);
                }
                else if (isPolar)
                {
                    engine.DrawEllipse(center.X, center.Y, radius, radius);
                }
                else
                {
                    var pts = radarChart.AxisX.GetValues();
                    if (pts != null && pts.Count > 1)
                    {
                        for (int j = 0; j < pts.Count; j++)
                        {
                            double ag = GetAngle(radarChart, pts[j == 0 ? pts.Count - 1 : j - 1]),
                                   ax = GetAngle(radarChart, pts[j]);
                            if (!double.IsNaN(ag) && !double.IsNaN(ax))
                            {
                                engine.DrawLine(
                                    radius * Math.Cos(ag) + center.X,
                                    radius * Math.Sin(ag) + center.Y,
                                    radius * Math.Cos(ax) + center.X,
                                    radius * Math.Sin(ax) + center.Y);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Angles come from the radar chart in radians; the callers take their sine and cosine
        /// directly.
        /// </summary>
        private double GetAngle(IRadarChart radarChart, double val)
        {
            return radarChart.ConvertAngle(val);
        }

        /// <summary>
        /// Maps a label's angle in degrees to alignment codes (0 start, 1 centre, 2 end) so text
        /// extends outward. Horizontal: right half gives 0, left half 2, straight up or down 1.
        /// Vertical: −90 (screen up) gives 2 so text sits above the point, +90 gives 0, others 1.
        /// Example: 0° gives (0, 1).
        /// </summary>
        _Point GetPolarLabelAlign(double angle)
        {
            if (angle < -180)
            {
                angle += 360;
            } else if (angle > 180)
            {
                angle -= 360;
            }
            // X is first set to −1, 1 or left 0 and then incremented, giving 0, 2 or 1.
            _Point h = new _Point();
            if (angle == -90)
            {
                h.Y = 2;
            }
            else if (angle == 90)
            {
                h.Y = 0;
            }
            else
            {
                h.Y = 1;
            }
            // Only one wrap into (−180, 180] is applied before these comparisons.
            if (Math.Abs(angle) < 90)
            {
                h.X = -1;
            }
            else if (Math.Abs(angle) > 90)
            {
                h.X = 1;
            }

            h.X++;
            
            return h;
        }

        /// <summary>
        /// Draws a rotated X label, first shortening or wrapping it to the larger of the category
        /// width projected by the angle and the band height minus the title. With OverlappingLabels
        /// None it is drawn only if its box misses every box already drawn; other modes always
        /// draw. It returns whether the label was drawn. Example: width 80 at 45° projects to 56.6.
        /// </summary>
        private bool DrawRotatedLabel(IRenderEngine engine, string s, _Point lpt, double angle, bool isNear)
        {
            // _wlbl is 0 on non-index axes, so there the band height minus the title sets the
            // limit.
            var maxLength = Math.Max(_wlbl * Math.Cos(angle * Math.PI / 180), _axrect.Height - TitleSize.Height);
            if (_axis.OverlappingLabels == OverlappingLabels.Trim)
            {
                s = RenderUtils.Compact(engine, s, maxLength, EllipsisFormat.End);
            } else if (_axis.OverlappingLabels == OverlappingLabels.WordWrap)
            {
                s = RenderUtils.Wrap(engine, s, maxLength, 0);
            }
            var size = engine.MeasureString(s);
            var rect = new _Rect(lpt.X, lpt.Y, size.Height + 2, size.Width);
            // The stored box uses the measured height and width in exchanged order.
            bool ret = _axis.OverlappingLabels != OverlappingLabels.None || TestIntersection(rect);
            if (ret)
            {
                _rects.Add(rect);
                // Tilted text is nudged away from the axis by half its height times |sin angle|;
                // ±90° needs no nudge.
                if (angle != 90 && angle != -90)
                {
                    if (isNear)
                    {
                        lpt.Y += 0.5 * size.Height * Math.Abs(Math.Sin(angle * Math.PI / 180));
                    }
                    else
                    {
                        lpt.Y -= 0.5 * size.Height * Math.Abs(Math.Sin(angle * Math.PI / 180));
                    }
                }

                // The alignment code is mirrored between near and far sides and between positive
                // and negative angles, so the text end stays at the tick.
                int ay = isNear ? 2 : 0;
                if (angle > 0)
                {
                    RenderUtils.RenderRotatedText(engine, s, lpt, ay, 1, lpt, angle);
                }
                else if (angle < 0)
                {
                    RenderUtils.RenderRotatedText(engine, s, lpt, 2 - ay, 1, lpt, angle);
                }
            }
            return ret;
        }

        /// <summary>
        /// Turns LabelAlignment into an alignment code: 0 start, 1 centre, 2 end. Vertical axes
        /// honour only Top (0) and Bottom (2), horizontal axes only Left (0) and Right (2);
        /// anything else centres.
        /// </summary>
        private int GetLabelAlign(bool isVert)
        {
            var h = 1;
            AxisLabelAlignment labelAlignment = _axis.LabelAlignment;
            if (labelAlignment != AxisLabelAlignment.Center)
            {
                if (isVert)
                {
                    if (labelAlignment == AxisLabelAlignment.Top)
                    {
                        h = 0;
                    }
                    else if (labelAlignment == AxisLabelAlignment.Bottom)
                    {
                        h = 2;
                    }
                }
                else if (labelAlignment == AxisLabelAlignment.Left)
                {
                    h = 0;
                }
                else if (labelAlignment == AxisLabelAlignment.Right)
                {
                    h = 2;
                }
            }
            return h;
        }

        /// <summary>
        /// Formats the number with the current culture's ToString and then converts its digits to
        /// superscripts.
        /// </summary>
        private string SuperDigits(double value)
        {
            return SuperDigits(value.ToString());
        }

        /// <summary>
        /// Replaces each character Char.IsDigit accepts with its superscript from dd and '.' with a
        /// middle dot; other characters, such as a minus sign, pass through unchanged. Example:
        /// "2.5" becomes "²·⁵".
        /// </summary>
        private string SuperDigits(string str)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder(str);
            char[] dd = { '⁰', '¹', '²', '³', '⁴', '⁵', '⁶', '⁷', '⁸', '⁹' };
            for (int i = 0; i < s.Length; i++)
            {
                // Subtracting 48 (the code of '0') turns an ASCII digit into its index in dd.
                s[i] = Char.IsDigit(s[i]) ? dd[s[i] - 48] : s[i] == '.' ? '·' : s[i];
            }
            return s.ToString();
        }

        /// <summary>
        /// Formats a log-axis value as powers of the base. NaN or a base below 1 gives an empty
        /// string. A non-integer base, a base of 2 or less, or a NaN MajorUnit gives "base
        /// exponent" with the rounded exponent in superscript (base 2, value 8 gives "2 ³").
        /// </summary>
        private string expFormat(double value)
        {
            double b = _axis.LogBase;
            if (double.IsNaN(b) || b < 1)
            {
                return "";
            }
            // In the short form the exponent is rounded, so values between powers display as the
            // nearest power.
            if (_axis.LogBase != Math.Truncate(_axis.LogBase) || _axis.LogBase <= 2 || double.IsNaN(_axis.MajorUnit))
            {
                return string.Format("{0} {1}", _axis.LogBase, SuperDigits(Math.Round(Math.Log(value, _axis.LogBase))));
            }
            // Otherwise the base is divided out while the value stays an exact multiple: 3000 with
            // base 10 gives " 3 * 10 ³".
            int n = 0;
            while (value % b == 0)
            {
                value /= b;
                n++;
            }
            string s = string.Format(" {0} * {1} {2}", value, b, SuperDigits(n));
            return s;
        }

        /// <exclude/>
        public string FormatValue(double value)
        {
            // The AxisBase formatter, when present, overrides the format strings for both dates
            // and numbers.
            ICustomFormatter formatter = _axisBase == null ? null : _axisBase.Formatter;
            string ret;
            try
            {
                // Date values are day numbers; they are converted to DateTime and formatted with
                // the axis Format or, if empty, the range-based default.
                if (isTime)
                {
                    string fmt = string.IsNullOrEmpty(_axis.Format) ? _defFmtTime : _axis.Format;
                    if (formatter != null)
                    {
                        ret = formatter.Format(fmt, DataUtils.FromOADate(value), null);
                    }
                    else
                    {
                        var dt = DataUtils.FromOADate(value);
                        ret = dt.ToString(fmt);
                    }

                    return ret;
                }
                string fmt1 = _axis.Format;
                // A custom formatter gets the raw format string and the double, before any log or
                // integer handling.
                if (formatter != null)
                {
                    ret = formatter.Format(fmt1, value, null);
                    return ret;
                }
                // An empty format prints the plain number, except on a natural-log axis, which
                // shows "e" and the superscript exponent; non-positive values then print nothing.
                if (string.IsNullOrEmpty(fmt1) || _axis.LogBase == Math.E)
                {
                    if (_axis.LogBase == Math.E)
                    {
                        ret = value > 0 ? "e " + SuperDigits(Math.Round(Math.Log(value))) : "";
                    }
                    else
                    {
                        ret = value.ToString();
                    }
                    return ret;
                }
                // The "exp" format is special only on log axes with a base above 1.
                if (_axis.LogBase > 1 && fmt1 == "exp")
                {
                    ret = value > 0 ? expFormat(value) : "";
                    return ret;
                }
                string fmt2 = fmt1.Trim();
                // Hex and decimal standard formats accept only integral types, so the value is
                // rounded to an int first.
                if (fmt2.StartsWith("X") || fmt2.StartsWith("x") || fmt2.StartsWith("D"))
                {
                    ret = ((int)Math.Round(value)).ToString(fmt1);
                    return ret;
                }
                ret = value.ToString(fmt1);
            }
            catch (Exception)
            {
                // Any formatting failure, such as an invalid format string, falls back to the
                // plain number.
                ret = value.ToString();
            }
            return ret;
        }

        /// <summary>
        /// Chooses and parametrises the value-to-pixel mapping pixel = val0 + k × v (or × ln v for
        /// log axes). Example: X axis at left 50, width 400, range 0..100 gives k = 4 and val0 =
        /// 50, so 25 maps to 150. A custom conversion takes precedence. Layout calls this after
        /// setting _axrect.
        /// </summary>
        private void UpdateConvert()
        {
            // The wrapper calls the custom function with the rectangle's current edges on every
            // conversion, so no coefficients are needed.
            if (_customConvert != null)
            {
                // use custom conversion
                _convertFunc = CustomConvertWrapper;
                return;
            }
            var min = _axis.GetMin();
            var max = _axis.GetMax();
            // An empty range maps every value to 0, avoiding division by zero.
            if (min == max)
            {
                val0 = 0;
                k = 0;
                _convertFunc = ConvertRegular;
                return;
            }

            double x = _axrect.Left;
            double w = _axrect.Width;
            double y = _axrect.Top;
            double h = _axrect.Height;
            var atype = _axis.AxisType;
            double b = _axis.LogBase;

            // A NaN or non-positive LogBase means linear. Y axes grow upward, so unreversed Y uses
            // negative k: top 10, height 200, range 0..100 gives k = −2 and val0 = 210, so 0 lands
            // at the bottom (210) and 100 at the top (10).
            if (double.IsNaN(b) || b <= 0)
            {
                // linear
                if (_axis.Reversed)
                {
                    if (atype == AxisType.Y)
                    {
                        k = h / (max - min);
                        val0 = y - min * h / (max - min);
                    }
                    else
                    {
                        k = -w / (max - min);
                        // calculate constant for a = k*v + b
                        val0 = x + w + min * w / (max - min);
                    }
                }
                else
                {
                    if (atype == AxisType.Y)
                    {
                        k = -h / (max - min);
                        val0 = y + h + min * h / (max - min);
                    }
                    else
                    {
                        // y = k*x + b
                        k = w / (max - min);
                        // calculate constant for a = k*v + b
                        val0 = x - min * w / (max - min);
                    }
                }
                _convertFunc = ConvertRegular;
                return;
            }

            // log
            var c = Math.Log(max / min);
            // Log axes use natural logs whatever the base, since the base cancels in the ratio.
            // Example: 1..100 over 400 px gives k ≈ 86.86, and 10 lands at 200, the midpoint.
            if (_axis.Reversed)
            {
                if (atype == AxisType.Y)
                {
                    k = h / c;
                    val0 = y - k * Math.Log(min);
                }
                else
                {
                    k = -w / c;
                    val0 = x + w - k * Math.Log(min);
                }
            }
            else
            {
                if (atype == AxisType.Y)
                {
                    k = -h / c;
                    val0 = y + h - k * Math.Log(min);
                }
                else
                {
                    k = w / c;
                    val0 = x - k * Math.Log(min);
                }
            }
            // The log mapping is selected only after val0 and k are set for it.
            _convertFunc = ConvertLog;
        }

        /// <summary>
        /// Linear mapping with the coefficients from UpdateConvert.
        /// </summary>
        private double ConvertRegular(double val)
        {
            return val0 + k * val;
        }

        /// <summary>
        /// Non-positive values have no logarithm and return NaN; callers drop NaN coordinates.
        /// </summary>
        private double ConvertLog(double val)
        {
            if (val <= 0)
                return double.NaN;
            return val0 + k * Math.Log(val);
        }

        /// <exclude/>
        public double Convert(double val)
        {
            // Delegates to whichever mapping UpdateConvert last chose.
            return _convertFunc(val);
        }

        /// <exclude/>
        public double ConvertBack(double val)
        {
            // Converts a pixel back to a data value using _actualMin and _actualMax, not the
            // animated limits; an empty range returns 0.
            if (_actualMax == _actualMin)
            {
                return 0;
            }

            double x = _axrect.Left;
            double w = _axrect.Width;
            double y = _axrect.Top;
            double h = _axrect.Height;

            double range = _actualMax - _actualMin;
            double log = _axis.LogBase;
            AxisType atype = _axis.AxisType;

            // A reversed axis mirrors the pixel within the axis span before the custom inverse
            // gets it, undoing the mirror in CustomConvertWrapper.
            if(_customConvertBack != null)
            {
                var start = _axis.AxisType == AxisType.X ? _axrect.Left : _axrect.Top;
                var end = start + (_axis.AxisType == AxisType.X ? _axrect.Width: _axrect.Height);
                // adjust back to original coordinates
                if(_axis.Reversed) 
                    val = end - (val - start);
                return _customConvertBack(val, start, end);
            }

            // Only a NaN LogBase counts as linear here, while UpdateConvert also treats bases ≤ 0
            // as linear.
            if (double.IsNaN(log))
            {
                // linear
                if (_axis.Reversed)
                {
                    if (atype == AxisType.Y)
                    {
                        return _actualMin + (val - y) * range / h;
                    }
                    else
                    {
                        return _actualMin + (x + w - val) * range / w;
                    }
                }
                else
                {
                    if (atype == AxisType.Y)
                    {
                        return _actualMax - (val - y) * range / h;
                    }
                    else
                    {
                        return _actualMin + (val - x) * range / w;
                    }
                }
            }
            else
            {
                // log
                double lp = 0;
                // lp is the fraction of the way from min to max along the axis; Y axes count it
                // from the bottom unless reversed.
                if (_axis.Reversed)
                {
                    if (atype == AxisType.Y)
                    {
                        lp = (val - y) / h;
                    }
                    else
                    {
                        lp = 1 - (val - x) / w;
                    }
                }
                else
                {
                    if (atype == AxisType.Y)
                    {
                        lp = 1 - (val - y) / h;
                    }
                    else
                    {
                        lp = (val - x) / w;
                    }
                }
                // Interpolates in log space: base raised to (ln x / ln base) equals x, so for
                // 1..100 an lp of 0.5 gives 10.
                double h1 = Math.Pow(log, (Math.Log(_actualMin) + (Math.Log(_actualMax) - Math.Log(_actualMin)) * lp) / Math.Log(log));
                return h1;
            }
        }

        /// <summary>
        /// Snaps a limit outward to the major unit when the axis asks for rounded limits: 3..47
        /// with unit 10 becomes 0..50.
        /// </summary>
        private double RoundLimit(double val, double range, bool up)
        {
            var abase = _axis as AxisBase;
            if (abase != null && abase.RoundLimits)
            {
                // CalcMajorUnit reads ActualMin and ActualMax, which still hold the previous
                // limits at this point, because the new ones are assigned only after both rounding
                // calls.
                double delta = CalcMajorUnit();
                if (delta == 0)
                {
                    delta = NiceTickNumber(range) * 0.1;
                }
                if (delta > 0)
                {
                    // Down for the minimum, up for the maximum, so the data always stays inside.
                    val = up ? Math.Ceiling(val / delta) * delta : Math.Floor(val / delta) * delta;
                }
            }
            return val;
        }

        /// <exclude/>
        public void UpdateActualLimits(DataType? dataType, double dataMin, double dataMax, List<string> labels = null, List<double> values = null)
        {
            // Captures the current limits as the animation start, then recomputes the visible
            // range, the data mode and the label lists. It must run before GetHeight and Render.
            var mn1 = _axis.GetMin();
            var mx1 = _axis.GetMax();
            _oldMin = mn1;
            _oldMax = mx1;
            // A null dataType clears both flags, so the axis is treated as a plain or category
            // axis.
            isTime = dataType == DataType.Date;
            isNumeric = dataType == DataType.Number;
            double d = _axis.Min;
            double d2 = _axis.Max;
            // Polar X axes default to 0..360 instead of the data range and are never rounded.
            if (IsPolar())
            {
                _actualMin = DataUtils.IsValid(d) ? d : 0;
                _actualMax = DataUtils.IsValid(d2) ? d2 : 360;
            }
            else
            {
                // Explicit Min/Max override the data range; only the non-fixed limits come from
                // the data.
                double mn = DataUtils.IsValid(d) ? d : dataMin;
                double dm = DataUtils.IsValid(d2) ? d2 : dataMax;
                _actualMin = RoundLimit(mn, dm - mn, false);
                _actualMax = RoundLimit(dm, dm - mn, true);

            }
            // An empty range is widened by 0.5 on each non-fixed side, for example all values 5
            // give 4.5..5.5. If both are fixed, the maximum is pushed up by 0.5.
            if (_actualMin == _actualMax)
            {
                if (!DataUtils.IsValid(d))
                {
                    _actualMin -= 0.5;
                }
                if (!DataUtils.IsValid(d2))
                {
                    _actualMax += 0.5;
                }
                if (_actualMin == _actualMax)
                {
                    _actualMax += 0.5;
                }
            }
            double b = _axis.LogBase;
            // Log axes need positive limits: a non-positive minimum becomes 1, and the maximum is
            // kept above it.
            if (b > 0)
            {
                if (_actualMin <= 0) _actualMin = 1;
                if (_actualMax < _actualMin) _actualMax = _actualMin + 1;
            }
            // The default date format depends on the final range, so it is chosen after all
            // adjustments.
            if (isTime)
            {
                _defFmtTime = TimeScaleHelper.GetDefaultFormat(_actualMax, _actualMin);
            }
            // The axis CustomLabels, when not null, replace whatever labels and values the caller
            // passed.
            var customLabels = _axis.CustomLabels;
            if(customLabels !=  null)
            {
                _lbls.Clear();
                _values.Clear();
                foreach (var kv in customLabels)
                {
                    _lbls.Add(kv.Value);
                    _values.Add(kv.Key);
                }
            }
            else
            {
                _lbls.Clear();
                if (labels != null)
                {
                    _lbls.AddRange(labels);
                }
                _values.Clear();
                if (values != null)
                {
                    _values.AddRange(values);
                }
            }
        }

        /// <summary>
        /// Returns the major tick spacing: a positive MajorUnit as is; otherwise a histogram bin
        /// width; otherwise a nice number that fits the label count. Example: range 100 with room
        /// for 10 labels gives annoNum 10 and precision −1, so NiceNumber(20, 1, true) = 20.
        /// </summary>
        private double CalcMajorUnit()
        {
            var maj = _axis.MajorUnit;

            if (double.IsNaN(maj) || maj <= 0)
            {
                // On a histogram's value axis ticks follow the bin width.
                var w = GetBinWidth();
                if(!double.IsNaN(w))
                {
                    maj = w;
                }
                else
                {
                    // The automatic unit is derived from the animated limits, so it can change
                    // during an animation.
                    double range = ActualMax - ActualMin;
                    double prec = NicePrecision(range);
                    double annoNum = range / GetAnnoNumber(_axis.AxisType == AxisType.Y);
                    maj = NiceNumber(2 * annoNum, -prec, true);
                    if (maj < annoNum)
                    {
                        maj = NiceNumber(annoNum, -prec + 1, false);
                    }
                    if (maj < annoNum)
                    {
                        maj = NiceTickNumber(annoNum);
                    }
                }
            }
            return maj;
        }

        /// <summary>
        /// Returns the first histogram-type series as IHistogramSeries, or null.
        /// </summary>
        IHistogramSeries HistogramSeries()
        {
            var ser = _axis.Chart.Series.FirstOrDefault(s => RenderUtils.IsHistogram(s.ChartType));
            if (ser != null)
                return ser as IHistogramSeries;
            return null;
        }

        /// <summary>
        /// Returns the histogram bin width for the value axis (X unrotated, Y rotated), or NaN when
        /// there is none.
        /// </summary>
        private double GetBinWidth()
        {
            var w = double.NaN;
            // The XOR is true for an X axis on an unrotated chart or a Y axis on a rotated one.
            if (_axis.AxisType == AxisType.X ^ _axis.Chart.IsRotated())
            {
                var s = _axis.Chart.Series.FirstOrDefault(ser => RenderUtils.IsHistogram(ser.ChartType)) as IHistogramSeries;
                if (s != null)
                {
                    w = s.BinWidth;
                } else if (_axis.Chart.ChartType == C1.Chart.ChartType.Histogram)
                {
                    w = AxisHeaderHelper.GetPropertyValue<double>(_axis.Chart, "HistogramBinWidth", double.NaN);
                }
            }
            return w;
        }

        /// <summary>
        /// Rounds |x| up to 1, 2, 5 or 10 times a power of ten: 37 gives 50, 0.3 gives 0.5; 0
        /// returns 0.
        /// </summary>
        private double NiceTickNumber(double x)
        {
            if (x == 0)
            {
                return x;
            }
            if (x < 0)
            {
                x = -x;
            }
            // d is the mantissa in [1, 10) that picks the step.
            double exp = Math.Floor(Math.Log10(x));
            double d = x / Math.Pow(10.0, exp);
            double f = 10.0;
            if (d <= 1)
            {
                f = 1;
            }
            else if (d <= 2)
            {
                f = 2;
            }
            else if (d <= 5)
            {
                f = 5;
            }
            return f * Math.Pow(10.0, exp);
        }

        /// <summary>
        /// Estimates how many labels fit: floor(axis length / label size), at least 1, capped at 10
        /// when limit is set. With unknown sizes it returns 10. Example: 400 px with 60 px labels
        /// gives 6.
        /// </summary>
        private double GetAnnoNumber(bool isVert, bool limit = true)
        {
            double labelSpace = isVert ? _annoSize.Height : _annoSize.Width;
            double axisSpace = isVert ? _axrect.Height : _axrect.Width;
			double n;
			// Label size and axis length come from the last measurement and Layout, so the
			// estimate lags until both have run.
			if (labelSpace > 0 && axisSpace > 0) {
				n = Math.Floor(axisSpace / labelSpace);
				if (n <= 0)
					n = 1;
				return limit ? Math.Min(n, 10) : n;
			}
            return 10;
        }

        /// <summary>
        /// Returns a power-of-ten exponent for the range, used as rounding digits and as the
        /// exponent for NiceNumber. A non-positive or NaN range gives 0. Example: 37 gives 1; 100
        /// gives −1, because 100/10² &lt; 3 sends it to the second step.
        /// </summary>
        private double NicePrecision(double range)
        {
            if (range <= 0 || double.IsNaN(range))
            {
                return 0;
            }
            double dlow = Math.Log10(range);
            double prec;
            if (dlow >= 0)
            {
                prec = Math.Floor(dlow);
            }
            else
            {
                prec = Math.Ceiling(dlow);
            }
            double mrange = Math.Pow(10.0, prec);
            // When the range spans fewer than 3 of its own power of ten, the sign flips and one
            // finer digit is added, so small spans get more precision.
            if (range / mrange < 3)
            {
                prec = -prec + 1;
                mrange = Math.Pow(10.0, prec);
                if (range / mrange < 3)
                {
                    ++prec;
                }
            }
            return prec;
        }

        /// <summary>
        /// Scales x by 10^−exp and snaps the mantissa to 1, 2, 4, 5 or 10. With round it takes the
        /// nearest bucket (thresholds 1.5, 3, 4.5, 7); otherwise it rounds up to 1, 2, 5 or 10.
        /// Example: 2000 with exp 1 and round gives mantissa 200, so 10 × 10 = 100.
        /// </summary>
        private double NiceNumber(double x, double exp, bool round)
        {
            if (x == 0)
            {
                return x;
            }
            if (x < 0)
            {
                x = -x;
            }
            double d1 = x / Math.Pow(10.0, exp);
            double f = 10.0;
            // Rounding mode allows 4 as a step, which the ceiling mode never produces.
            if (round)
            {
                if (d1 < 1.5)
                {
                    f = 1;
                }
                else if (d1 < 3)
                {
                    f = 2;
                }
                else if (d1 < 4.5)
                {
                    f = 4;
                }
                else if (d1 < 7)
                {
                    f = 5;
                }
            }
            else if (d1 <= 1)
            {
                f = 1;
            }
            else if (d1 <= 2)
            {
                f = 2;
            }
            else if (d1 <= 5)
            {
                f = 5;
            }
            double res = f * Math.Pow(10.0, exp);
            return res;
        }

        /// <summary>
        /// True only for the X axis of a radar chart in polar mode.
        /// </summary>
        private bool IsPolar()
        {
            return _axis.AxisType == AxisType.X && _axis.Chart is IRadarChart && ((IRadarChart)_axis.Chart).IsPolar;
        }

        /// <exclude/>
        public void SetCustomConversion(Func<double, double, double, double> convert, Func<double, double, double, double> convertBack)
        {
            // The functions receive (value, start pixel, end pixel); they take effect at the next
            // UpdateConvert, that is, the next Layout.
            _customConvert = convert;
            _customConvertBack = convertBack;
        }

        /// <exclude/>
        public List<double> GetValues()
        {
            // With labels but no explicit values, positions are the label indexes 0..n−1;
            // otherwise the stored list itself is returned.
            if (_values.Count == 0 && _lbls.Count > 0)
            {
                var vals = new List<double>();
                for (int i = 0; i < _lbls.Count; i++)
                {
                    vals.Add(i);
                }
                return vals;
            }
            return _values;
        }

        /// <summary>
        /// Chosen by UpdateConvert: linear, log or custom wrapper.
        /// </summary>
        Func<double, double> _convertFunc = null;
        Func<double, double, double, double> _customConvert = null;
        Func<double, double, double, double> _customConvertBack = null;
        /// <summary>
        /// Coefficients of pixel = val0 + k × v (or × ln v), set by UpdateConvert.
        /// </summary>
        double val0, k;

        /// <summary>
        /// Calls the custom function with the rectangle's edges along the axis and mirrors the
        /// result when the axis is reversed.
        /// </summary>
        double CustomConvertWrapper(double val)
        {
            // use custom conversion
            if (_axis.AxisType == AxisType.X)
            {
                // Mirroring maps p to right − (p − left): with left 0 and right 400, 100 becomes
                // 300.
                if (_axis.Reversed)
                {
                    return _axrect.Right - (_customConvert(val, _axrect.Left, _axrect.Right) - _axrect.Left);
                }
                return _customConvert(val, _axrect.Left, _axrect.Right);
            }
            if (_axis.Reversed)
            {
                return _axrect.Bottom - (_customConvert(val, _axrect.Top, _axrect.Bottom) - _axrect.Top);
            }
            return _customConvert(val, _axrect.Top, _axrect.Bottom);
        }

        /// <summary>
        /// Builds a position-to-text map from ItemsSource and Binding and caches it until either
        /// input changes. It returns null when no labels result.
        /// </summary>
        private Dictionary<double, string> GetCustomLabels(IEnumerable itemsSource, string binding)
        {
            // ItemsSource is compared by reference and Binding by string value.
            if (_itemsSource != itemsSource || _binding != binding)
            {
                _binding = binding;
                _itemsSource = itemsSource;
                _labels = null;
                if (itemsSource != null)
                {
                    string memberPath = binding;
                    // A string list always uses index keys, whatever the binding says.
                    bool isStringList = itemsSource is IList<string>;
                    if (!string.IsNullOrEmpty(memberPath) && !isStringList)
                    {
                        // The binding names two members, "key,text"; fewer than two parts produce
                        // no labels.
                        var fp = memberPath.Split(',');
                        if (fp.Length >= 2)
                        {
                            if (_labels == null)
                            {
                                _labels = new Dictionary<double, string>();
                            }
                            string fx = fp[0];
                            string fy = fp[1];
                            foreach (var obj in itemsSource)
                            {
                                object val = DataUtils.GetValue(obj, fx);
                                if(val is DateTime)
                                {
                                    val = DataUtils.ToOADate((DateTime)val);
                                }
                                // Only numeric keys (including dates converted to day numbers) are
                                // accepted; other keys and non-string texts are skipped.
                                if (val is double || val is float || val is int || val is long || val is short)
                                {
                                    var txt = DataUtils.GetValue(obj, fy) as string;
                                    if (txt != null)
                                    {
                                        // The indexer overwrites duplicates, so the last item with
                                        // a given key wins.
                                        _labels[System.Convert.ToDouble(val)] = txt;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Without a usable binding each item is keyed by its position and labelled
                        // with ToString.
                        if (_labels == null)
                            _labels = new Dictionary<double, string>();
                        int idx = 0;
                        foreach (var obj in itemsSource)
                        {
                            _labels.Add(idx++, obj.ToString());
                        }
                    }
                }
            }
            // An empty map is reported as null, so callers fall through to other label sources.
            return _labels != null && _labels.Count > 0 ? _labels : null;
        }

        public Dictionary<double, string> CustomLabels
        {
            // Labels set directly take precedence over ones built from the axis ItemsSource.
            get
            {
                if (_customLabels != null)
                {
                    return _customLabels;
                }
                return GetCustomLabels(_axis.ItemsSource, _axis.Binding);
            }
            set { _customLabels = value; }
        }

        /// <summary>
        /// Returns the index of the first group button box containing the point, which equals its
        /// level position in _hitRects, or −1.
        /// </summary>
        internal int HitTest(double x, double y)
        {
            if(_hitRects != null || _hitRects.Count > 0)
            {
                // Null entries stand for levels without a button and are stepped over.
                for (var i = 0; i < _hitRects.Count; i++)
                {
                    if (_hitRects[i].HasValue)
                    {
                        if (_hitRects[i].Value.Contains(x, y))
                        {
                            return i;
                        }
                    }
                }
            }
            return -1;
        }

        #region implements
        /// <summary>
        /// Draws an unrotated label and reports whether it was drawn. Trim with a positive _wlbl
        /// shortens it with an ellipsis and keeps the original as fullName for hover; WordWrap
        /// wraps it. With OverlappingLabels None, TestIntersection is handed to RenderText as the
        /// overlap test.
        /// </summary>
        private bool RenderLabel(IRenderEngine engine, double val, string text, _Point pos, int ha, int va, string fullName = null)
        {
            bool wasRendered = false;
            if (!string.IsNullOrEmpty(text))
            {
                _Rect rect;
                // _wlbl is positive only on index-based axes, so trimming and wrapping apply only
                // there.
                if (_axis.OverlappingLabels == OverlappingLabels.Trim && _wlbl > 0)
                {
                    if (string.IsNullOrEmpty(fullName))
                    {
                        fullName = text;
                    }
                    text = RenderUtils.Compact(engine, text, _wlbl, EllipsisFormat.End);
                    rect = RenderUtils.RenderText(engine, text, pos, ha, va, LabelVertical);
                }
                else if (_axis.OverlappingLabels == OverlappingLabels.WordWrap && _wlbl > 0)
                {
                    text = RenderUtils.Wrap(engine, text, _wlbl, 0);
                    rect = RenderUtils.RenderText(engine, text, pos, ha, va, LabelVertical);
                }
                else
                {
                    // Other modes draw without any overlap test.
                    rect = _axis.OverlappingLabels == OverlappingLabels.None ? RenderUtils.RenderText(engine, text, pos, ha, va, null, null, TestIntersection, LabelVertical) : RenderUtils.RenderText(engine, text, pos, ha, va, LabelVertical);
                }
                // A zero-width result counts as not drawn and is not recorded.
                if (rect.Width > 0)
                {
                    rect.Left -= 2;
                    rect.Width += 4;
                    _rects.Add(rect);
                    wasRendered = true;
                    // The drawn box is widened by 2 px on each side before being stored, so
                    // neighbouring labels keep a gap. A full name that differs from the shown text
                    // is kept for HitTestLabels.
                    if (!string.IsNullOrEmpty(fullName) && fullName != text)
                    {
                        AddAxisLabel(fullName, rect);
                    }
                }
            }
            return wasRendered;
        }

        /// <summary>
        /// True when the other axis shows a header in the corner where this axis would put an end
        /// label: an X header at the bottom for a near vertical axis, or a Y header at the left for
        /// a far horizontal axis.
        /// </summary>
        private bool IsHeader(bool isVertical, bool isNear)
        {
            bool ret = false;
            if (isVertical)
            {
                var x = _axis.Chart.AxisX;
                if (isNear && (x.Position == Position.Bottom || x.Position == Position.Auto) && AxisHeaderHelper.IsHeader(x))
                {
                    ret = true;
                }
            }
            else
            {
                var y = _axis.Chart.AxisY;
                if (!isNear && (y.Position == Position.Left || y.Position == Position.Auto) && AxisHeaderHelper.IsHeader(y))
                {
                    ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns true when the box meets none of the boxes drawn so far in this pass.
        /// </summary>
        private bool TestIntersection(_Rect rect)
        {
            var count = _rects.Count;
            for (var i = 0; i < count; i++)
            {
                if (_rects[i].Intersect(rect))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Mirrors the VerticalText setting of the axis style; set during measurement and again by
        /// Render.
        /// </summary>
        bool LabelVertical { get; set; }

        /// <summary>
        /// Simulates label positions across width w and reports whether any two neighbouring
        /// visible labels are closer than the second one's width plus 12 px. Example: 10 labels
        /// over 0..9 in 300 px are 33.3 px apart, so a 25 px label needing 37 px overlaps.
        /// </summary>
        private bool IsOverlapped(IRenderEngine engine, double w)
        {
            var labels = _lbls;
            if (labels != null && labels.Count > 0)
            {
                int n = labels.Count;
                // Explicit positions are used only when there is exactly one per label; otherwise
                // indexes.
                List<double> vals = _values != null && _values.Count == n ? _values : null;
                double x0 = 0;
                for (int i = 0; i < n; i++)
                {
                    // see if label overlaps the next one
                    double val = vals != null ? vals[i] : i;
                    if (val < _actualMin || val > _actualMax) continue;
                    // Positions are linear between the actual limits, independent of the Convert
                    // mapping.
                    double x = w * (val - _actualMin) / (_actualMax - _actualMin);
                    _Size sz = engine.MeasureString(labels[i]);
                    // The first label has no neighbour to compare with.
                    if (i > 0 && Math.Abs(x - x0) < sz.Width + 12)
                    {
                        return true;
                    }
                    x0 = x;
                }
            }
            return false;
        }

        /// <summary>
        /// NaN when the axis is not an AxisBase, which callers treat as no explicit title angle.
        /// </summary>
        double TitleAngle
        {
            get
            {
                if (_axisBase == null)
                {
                    return double.NaN;
                }
                return _axisBase.TitleAngle;
            }
        }

        #endregion

        /// <summary>
        /// Returns the first stored label box containing the point, or null. Entries exist only for
        /// labels whose full text differs from what was shown.
        /// </summary>
        public AxisLabel HitTestLabels(double x, double y)
        {
            AxisLabel label = null;
            foreach(var item in axisLabels)
            {
                if(item.Rect.Contains(x, y))
                {
                    label = item;
                    break;
                }    
            }
            return label;
        }

        /// <summary>
        /// Filled during Render by RenderLabel and DrawHeader, and cleared at the start of every
        /// Render.
        /// </summary>
        List<AxisLabel> axisLabels = new List<AxisLabel>();
        private void ClearAxisLabels()
        {
            axisLabels.Clear();
        }
        /// <summary>
        /// Stores the full text together with the box where the shortened text was drawn.
        /// </summary>
        private void AddAxisLabel(string label, _Rect rect)
        {
            var ax = new AxisLabel() { Label = label, Rect = rect };
            axisLabels.Add(ax);
        }
        #endregion
    }
}
