/*
 * Ribbon menus that read and edit settings of the FlexChart found through the ribbon: stacking,
 * palette, legend and data-label position, axis options, printing, a trend line and the series
 * list. Most menus implement IChartChanged; when it is called, they compare the chart's current
 * value with a cached copy and rebuild their items only when the values differ or the menu is
 * empty. Each item callback writes both the chart and the cache, so a user's pick doesn't cause a
 * rebuild. Most actions look the chart up when they run and skip their work when none is found.
 * The axis menu also follows the chart's Rendered event, and the series menu rebuilds itself from
 * events raised by a SeriesBindingTracker.
 */
namespace C1.Win.Chart.Ribbon
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;
    using C1.Chart;
    using C1.Win.Chart.Toolbar.Common;
    using C1.Win.Ribbon;
    using Drawing = System.Drawing;

    public class StackingRibbonMenu : ChartRibbonMenu, IChartChanged
    {
        /// <summary>
        /// Last stacking value shown in the menu; OnChartChanged compares it with the chart's value
        /// to decide whether to rebuild.
        /// </summary>
        private Stacking _stacking;

        public StackingRibbonMenu() : base("Stacking")
        {
            InitItems();
        }

        /// <summary>
        /// Caches the chart's stacking and builds one item per Stacking value with that value as
        /// the current choice. The callback's chained assignment sets the chart and the cache
        /// together, so the next OnChartChanged finds them equal and leaves the items alone.
        /// </summary>
        private void InitItems()
        {
            _stacking = GetChartStacking();
            SmallImage = GetImage("Stacking");

            MenuItemFromEnum<Stacking>(
                _stacking,
                (t) =>
                {
                    var chart = GetChart();
                    if (chart != null)
                    {
                        _stacking = chart.Stacking = t;
                    }
                });
        }

        /// <summary>
        /// Rebuilds when the menu is empty or the chart was changed elsewhere, e.g. code sets
        /// chart.Stacking to Stacked while the cache still holds None.
        /// </summary>
        void IChartChanged.OnChartChanged()
        {
            if (Items.Count == 0 || GetChartStacking() != _stacking)
            {
                Items.Clear();
                InitItems();
            }
        }

        /// <summary>
        /// Falls back to Stacking.None without a chart, so the menu can still be built.
        /// </summary>
        private Stacking GetChartStacking()
        {
            var chart = GetChart();
            if (chart == null)
            {
                return Stacking.None;
            }
            return chart.Stacking;
        }
    }

    public class PaletteRibbonMenu : ChartRibbonMenu, IChartChanged
    {
        private Palette _palette;

        public PaletteRibbonMenu() : base("Palette")
        {
            InitItems();
        }

        /// <summary>
        /// The menu icon is the swatch for the chart's palette, looked up by the enum name. The
        /// callback redraws the icon even with no chart, and the items offered are limited to
        /// values.
        /// </summary>
        private void InitItems()
        {
            _palette = GetChartPalette();
            SmallImage = GetImage(_palette.ToString());
            MenuItemFromEnum<Palette>(
                _palette,
                (t) =>
                {
                    var chart = GetChart();
                    if (chart != null)
                    {
                        _palette = chart.Palette = t;
                    }
                    SmallImage = GetImage(t.ToString());
                }, values);
        }

        /// <summary>
        /// Overrides the image lookup so images requested by name in this menu are theme swatches.
        /// </summary>
        protected override Drawing.Image GetImage(string name)
        {
            return ChartHelpers.GetThemeSwatch(name);
        }

        void IChartChanged.OnChartChanged()
        {
            if (Items.Count == 0 || GetChartPalette() != _palette)
            {
                Items.Clear();
                InitItems();
            }
        }

        /// <summary>
        /// Defaults to Palette.Standard without a chart.
        /// </summary>
        private Palette GetChartPalette()
        {
            var chart = GetChart();
            if (chart == null)
            {
                return Palette.Standard;
            }
            return chart.Palette;
        }

        /// <summary>
        /// The first 16 Palette members in the order Enum.GetValues returns them, which is by
        /// underlying value; later members are not offered.
        /// </summary>
        static Palette[] values { get; } =
            Enum.GetValues(typeof(Palette)).Cast<Palette>().Take(16).ToArray();
    }

    public class LegendRibbonMenu : ChartRibbonMenu, IChartChanged
    {
        /// <summary>
        /// Starts at Auto, the same value GetPosition reports when there is no chart.
        /// </summary>
        Position _position = Position.Auto;

        public LegendRibbonMenu() : base("Legend")
        {
            SmallImage = GetImage("Legend");
            InitItems();
        }

        /// <summary>
        /// The icon is set once in the constructor, so a rebuild only refreshes the position items,
        /// which are limited to ChartHelpers.Positions.
        /// </summary>
        private void InitItems()
        {
            _position = GetPosition();
            MenuItemFromEnum<Position>(
                _position,
                (t) =>
                {
                    var chart = GetChart();
                    if (chart != null)
                    {
                        // Writes chart.Legend.Position and the cache in one step, so
                        // OnChartChanged doesn't rebuild after a pick.
                        _position = chart.Legend.Position = t;
                    }
                }, ChartHelpers.Positions);
        }

        void IChartChanged.OnChartChanged()
        {
            if (Items.Count == 0 || GetPosition() != _position)
            {
                Items.Clear();
                InitItems();
            }
        }

        private Position GetPosition()
        {
            var chart = GetChart();
            if (chart == null)
            {
                return Position.Auto;
            }
            return chart.Legend.Position;
        }
    }

    public class DataLabelRibbonMenu : ChartRibbonMenu, IChartChanged
    {

        /// <summary>
        /// Last data-label position shown; None when there is no chart.
        /// </summary>
        LabelPosition _position;

        public DataLabelRibbonMenu() : base("Data Label")
        {
            SmallImage = GetImage("DataLabel");
            InitItems();
        }

        private void InitItems()
        {
            _position = GetPosition();
            MenuItemFromEnum<LabelPosition>(
                _position,
                (t) =>
                {
                    var chart = GetChart();
                    if (chart != null)
                    {
                        _position = chart.DataLabel.Position = t;
                        // Choosing a visible position while Content is empty fills in {value} as
                        // the label content. Existing content is kept, and choosing None leaves
                        // Content as it is.
                        if(t != LabelPosition.None && string.IsNullOrEmpty(chart.DataLabel.Content))
                        {
                            chart.DataLabel.Content = "{value}";
                        }
                    }
                });
        }

        void IChartChanged.OnChartChanged()
        {
            if (Items.Count == 0 || GetPosition() != _position)
            {
                Items.Clear();
                InitItems();
            }

        }

        private LabelPosition GetPosition()
        {
            var chart = GetChart();
            if (chart == null)
            {
                return LabelPosition.None;
            }
            return chart.DataLabel.Position;
        }
    }
    /// <summary>
    /// Works on the Axis passed to the constructor rather than looking one up, and has no
    /// IChartChanged hook, so it shows the tick setting read when it was built.
    /// </summary>
    public class AxisTicksRibbonMenu : ChartRibbonMenu
    {
        Axis _axis;
        bool _major;

        public AxisTicksRibbonMenu(Axis axis, bool major) : base(major ? "Major Ticks" : "Minor Ticks")
        {
            _axis = axis;
            _major = major;
            Initialize();
        }

        /// <summary>
        /// Clears and rebuilds the items, selecting the axis's current major or minor tick mark.
        /// With a null axis it shows None and picks change nothing.
        /// </summary>
        private void Initialize()
        {
            Items.Clear();
            TickMark t = _axis != null ? (_major ? _axis.MajorTickMarks : _axis.MinorTickMarks) : TickMark.None;

            MenuItemFromEnum<TickMark>(t,
            (t) =>
            {
                if (_axis != null)
                {
                    if (_major)
                    {
                        _axis.MajorTickMarks = t;
                    }
                    else
                    {
                        _axis.MinorTickMarks = t;
                    }
                }
            });
        }
    }
    public partial class AxisRibbonMenu : ChartRibbonMenu, IChartChanged
    {
        /// <summary>
        /// Chooses which chart axis GetAxis returns: AxisX for X, otherwise AxisY.
        /// </summary>
        AxisType _type;
        DoubleEditor _minValue;
        DoubleEditor _maxValue;
        /// <summary>
        /// Chart whose Rendered event this menu is subscribed to; kept so the handler can be
        /// detached when the ribbon's chart changes.
        /// </summary>
        FlexChart _chart;

        public AxisRibbonMenu(AxisType type) : base(type == AxisType.X ? "X - Axis" : "Y - Axis")
        {
            _type = type;
            var v = type == AxisType.X;
            SmallImage = v ? GetImage("AxisX") : GetImage("AxisY");
            Initialize();
        }

        /// <summary>
        /// Resolves the axis from the current chart on every call, so the handlers below follow a
        /// chart swap; null when there is no chart.
        /// </summary>
        protected Axis GetAxis()
        {
            Axis axis = null;

            var chart = GetChart();
            if (chart != null)
            {
                axis = _type == AxisType.X ? chart.AxisX : chart.AxisY;
            }
            return axis;
        }

        /// <summary>
        /// Acts only when the chart instance changes: it moves the Rendered subscription from the
        /// old chart to the new one, so only one handler is attached at a time, then runs
        /// Initialize again. Calls with the same chart do nothing.
        /// </summary>
        void IChartChanged.OnChartChanged()
        {
            var chart = GetChart();
            if (chart != _chart)
            {
                if (_chart != null)
                {
                    _chart.Rendered -= ChartRendered;
                }
                _chart = chart;
                if (chart != null)
                {
                    chart.Rendered += ChartRendered;
                }
                Initialize();
            }
        }

        /// <summary>
        /// After each render, fills the min and max editors with the computed range for bounds left
        /// automatic (NaN). E.g. with Min NaN and ActualMin 0 the editor shows 0; once Min is set
        /// to 5, the editor is no longer overwritten.
        /// </summary>
        private void ChartRendered(object sender, RenderEventArgs e)
        {
            var axis = GetAxis();
            if (axis != null)
            {
                if (double.IsNaN(axis.Min))
                {
                    _minValue.SetValue(axis.ActualMin);
                }
                if (double.IsNaN(axis.Max))
                {
                    _maxValue.SetValue(axis.ActualMax);
                }
            }
        }

        /// <summary>
        /// Each handler from here on looks up the axis again and writes one property; without a
        /// chart it does nothing.
        /// </summary>
        private void OnPositionChanged(Position t)
        {
            var axis = GetAxis();
            if (axis != null)
            {
                axis.Position = t;
            }
        }

        private void SetPosition(Position t)
        {
            var axis = GetAxis();
            if (axis != null)
            {
                axis.Position = t;
            }
        }

        private void OnLabelsChanged(bool val)
        {
            var axis = GetAxis();
            if (axis != null)
            {
                axis.Labels = val;
            }
        }

        private void OnLineChanged(bool val)
        {
            var axis = GetAxis();
            if (axis != null)
            {
                axis.AxisLine = val;
            }
        }

        private void OnMajorChanged(bool val)
        {
            var axis = GetAxis();
            if (axis != null)
            {
                axis.MajorGrid = val;
            }
        }

        private void OnMinorChanged(bool val)
        {
            var axis = GetAxis();
            if (axis != null)
            {
                axis.MinorGrid = val;
            }
        }

        private void OnReversedChanged(bool val)
        {
            var axis = GetAxis();
            if (axis != null)
            {
                axis.Reversed = val;
            }
        }

        /// <summary>
        /// A number fixes the bound, and after that ChartRendered stops writing the min editor.
        /// </summary>
        private void OnMinimumChanged(double val)
        {
            var axis = GetAxis();
            if (axis != null)
            {
                axis.Min = val;
            }
        }

        private void OnMaximumChanged(double val)
        {
            var axis = GetAxis();
            if (axis != null)
            {
                axis.Max = val;
            }
        }
    }
    /// <summary>
    /// Two buttons, Print and Print Preview, that fetch the chart at click time and call PrintChart
    /// with false or true.
    /// </summary>
    public class PrintRibbonMenu : ChartRibbonMenu
    {
        public PrintRibbonMenu() : base("Print")
        {
            SmallImage = GetImage("Print");
            Items.Add(CreateButton("Print", GetImage("Print"), () =>
            {
                var chart = GetChart();
                ChartHelpers.PrintChart(chart, false);
            }));
            Items.Add(CreateButton("Print Preview..", GetImage("Preview"), () =>
            {
                var chart = GetChart();
                ChartHelpers.PrintChart(chart, true);
            }));
        }
    }
    public class TrendLineMenu : ChartRibbonMenu, IChartChanged
    {
        /// <summary>
        /// The one TrendLine the menu adds to and removes from the chart's series; OnChartChanged
        /// replaces it when it belongs to another chart.
        /// </summary>
        TrendLine _trend;

        /// <summary>
        /// The default text None matches the None toggle, which starts selected.
        /// </summary>
        public TrendLineMenu(string text = "None") : base(text)
        {
            _trend = new TrendLine();
            SmallImage = GetImage("TrendLine");

            // The four toggles share one RibbonToggleGroup, and each callback ignores calls with
            // val false.
            var g = new RibbonToggleGroup();
            g.Items.Add(CreateToggleButton("None", true, (val) =>
            {
                if (val)
                {
                    var chart = GetChart();
                    if (chart != null)
                    {
                        // Selecting None removes the trend line, clears its name, resets the menu
                        // text and raises Modified.
                        chart.Series.Remove(_trend);
                    }
                    TrendLineName = "";
                    Text = "None";
                    OnChanged();
                }
            }));
            g.Items.Add(CreateToggleButton("Linear", false, (val) =>
            {
                if (val)
                {
                    OnFitTypeChanged(FitType.Linear);
                }
            }));
            g.Items.Add(CreateToggleButton("Exponent", false, (val) =>
            {
                if (val)
                {
                    OnFitTypeChanged(FitType.Exponent);
                }
            }));
            g.Items.Add(CreateToggleButton("Polynom", false, (val) =>
            {
                if (val)
                {
                    OnFitTypeChanged(FitType.Polynom);
                }
            }));
            Items.Add(g);
        }

        /// <summary>
        /// Needs a chart with at least one series and otherwise returns without change. Adds the
        /// trend only if it is absent, so switching types never adds it twice. It then names the
        /// trend after the fit and the first series (Linear on series Sales gives "Linear
        /// (Sales)"), sets FitType and the menu text, and raises Modified.
        /// </summary>
        private void OnFitTypeChanged(FitType a)
        {
            var chart = GetChart();
            if (chart == null || chart.Series.Count == 0)
            {
                return;
            }
            var s = chart.Series[0];
            if (!chart.Series.Contains(_trend))
            {
                chart.Series.Add(_trend);
            }
            TrendLineName = String.Format("{0} ({1})", a, s.Name);
            _trend.FitType = a;
            Text = a.ToString();
            OnChanged();
        }

        /// <summary>
        /// Passes straight through to the trend line; a replacement trend made in OnChartChanged
        /// doesn't keep this value.
        /// </summary>
        public int Order
        {
            get
            {
                return _trend.Order;
            }
            set
            {
                _trend.Order = value;
            }
        }
        public FitType FitType
        {
            get
            {
                return _trend.FitType;
            }
        }
        public string TrendLineName
        {
            get
            {
                return _trend.Name;
            }
            set
            {
                _trend.Name = value;
            }
        }

        /// <summary>
        /// Raised after each selection that adds, renames or removes the trend line.
        /// </summary>
        internal event EventHandler Modified;
        /// <summary>
        /// Applies the current FitType again, re-adding the trend if needed and renaming it from
        /// the first series' current name.
        /// </summary>
        internal void RefreshFit()
        {
            OnFitTypeChanged(FitType);
        }
        void OnChanged()
        {
            Modified?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// With at least one series, binds the trend to the first series' Binding, BindingX and
        /// DataSource so it fits that data. A trend that doesn't report this chart as its owner is
        /// replaced first, which drops the old instance's Order and FitType.
        /// </summary>
        void IChartChanged.OnChartChanged()
        {
            var chart = GetChart();
            if (chart != null && chart.Series.Count > 0)
            {
                if (((ISeries)_trend).Chart != chart)
                {
                    _trend = new TrendLine();
                }

                var s = chart.Series[0];
                _trend.Binding = s.Binding;
                _trend.BindingX = s.BindingX;
                _trend.DataSource = s.DataSource;
            }
        }

        /// <summary>
        /// Same steps as the None toggle's callback; the three handlers below match the Linear,
        /// Exponent and Polynom toggles.
        /// </summary>
        private void OnRemoved(bool val)
        {
            if (val)
            {
                var chart = GetChart();
                if (chart != null)
                {
                    chart.Series.Remove(_trend);
                }
                TrendLineName = "";
                Text = "None";
                OnChanged();
            }
        }

        private void OnLinear(bool val)
        {
            if (val)
            {
                OnFitTypeChanged(FitType.Linear);
            }
        }

        private void OnExponential(bool val)
        {
            if (val)
            {
                OnFitTypeChanged(FitType.Exponent);
            }
        }

        private void OnPolynomial(bool val)
        {
            if (val)
            {
                OnFitTypeChanged(FitType.Polynom);
            }
        }
    }

    public class SeriesRibbonMenu : ChartRibbonMenu, IChartChanged
    {
        /// <summary>
        /// Tracks the chart's series and bindings and raises the events that Init turns into menu
        /// items.
        /// </summary>
        SeriesBindingTracker _group = new SeriesBindingTracker();

        public SeriesRibbonMenu(string text = "Series"):base(text)
        {
            Init();
        }

        /// <summary>
        /// ItemsCleared empties the menu. SeriesAdded, with the Series as sender, adds a submenu
        /// holding a Remove button. FreeBindingsAdded, with a List&lt;string&gt; as sender, adds an
        /// Add submenu with one button per name. The chart is captured when each item is built, so
        /// clicks act on that chart.
        /// </summary>
        void Init()
        {
            SmallImage = GetImage("Series");

            _group.ItemsCleared += (s, e) =>
            {
                Items.Clear();
            };
            _group.SeriesAdded += (s, e) =>
            {
                FlexChart chart = GetChart();
                Series ser = s as Series;

                RibbonMenu mu = new RibbonMenu() { Text = ser.Name };
                mu.Tag = ser;
                var r = new RibbonButton("Remove", GetImage("Delete"));
                r.Click += (_, __) =>
                {
                    chart.Series.Remove(ser);
                };
                mu.Items.Add(r);
                Items.Add(mu);
            };
            _group.FreeBindingsAdded += (s, e) =>
            {
                FlexChart chart = GetChart();
                List<string> lst = s as List<string>;

                // A separator goes before Add only when the menu already has entries.
                if (Items.Count > 0)
                {
                    Items.Add(new RibbonSeparator());
                }
                RibbonMenu mu = new RibbonMenu() { Text = "Add", SmallImage = GetImage("AddSeries") };
                foreach (var bnd in lst)
                {
                    RibbonButton b = new RibbonButton(bnd);
                    // Each button adds a new Series whose Name and Binding are both the chosen
                    // name.
                    b.Click += (_, __) =>
                    {
                        var cs = chart.Series;
                        var txt = new Series();
                        txt.Name = bnd;
                        txt.Binding = bnd;
                        cs.Add(txt);
                    };
                    mu.Items.Add(b);
                }
                Items.Add(mu);
            };
        }

        /// <summary>
        /// Points the tracker at the current chart and synchronizes it, which raises the events
        /// wired in Init to rebuild the items; without a chart the menu keeps its items.
        /// </summary>
        void IChartChanged.OnChartChanged()
        {
            var chart = GetChart();
            if (chart != null)
            {
                _group.Chart = chart;
                _group.SynchronizeBindings();
            }
        }

        /// <summary>
        /// These three handlers use the same logic as the ItemsCleared, SeriesAdded and
        /// FreeBindingsAdded lambdas in Init.
        /// </summary>
        void Group_Cleared(Object sender, EventArgs e)
        {
            Items.Clear();
        }
        void Group_SerieslistUpdated(Object sender, EventArgs e)
        {
            FlexChart chart = GetChart();
            Series ser = sender as Series;

            RibbonMenu mu = new RibbonMenu() { Text = ser.Name };
            mu.Tag = ser;
            var r = new RibbonButton("Remove", GetImage("Delete"));
            r.Click += (_, __) =>
            {
                chart.Series.Remove(ser);
            };
            mu.Items.Add(r);
            Items.Add(mu);
        }

        void Group_BindingsUpdated(Object sender, EventArgs e)
        {
            FlexChart chart = GetChart();
            List<string> lst = sender as List<string>;
            if (Items.Count > 0)
            {
                Items.Add(new RibbonSeparator());
            }
            RibbonMenu mu = new RibbonMenu() { Text = "Add", SmallImage = GetImage("AddSeries") };
            foreach (var bnd in lst)
            {
                RibbonButton b = new RibbonButton(bnd);
                b.Click += (_, __) =>
                {
                    var cs = chart.Series;
                    var txt = new Series();
                    txt.Name = bnd;
                    txt.Binding = bnd;
                    cs.Add(txt);
                };
                mu.Items.Add(b);
            }
            Items.Add(mu);
        }
    }
}
