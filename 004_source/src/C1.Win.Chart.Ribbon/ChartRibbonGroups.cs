using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Chart;
using C1.Framework;
using C1.Win.Chart.Toolbar.Common;
using C1.Win.Ribbon;

namespace C1.Win.Chart.Ribbon
{
    #region ChartRibbonGroup

    /// <summary>
    /// Base ribbon group class.
    /// </summary>
    public class ChartRibbonGroup : RibbonGroup, IRefreshable
    {
        /// <summary>
        /// The chart whose Rendered event this group is subscribed to. It is kept so the handler
        /// can be removed on chart change or on dispose.
        /// </summary>
        FlexChart _chartRendered;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:C1.Win.Chart.Ribbon.ChartRibbonGroup" /> class.
        /// </summary>
        public ChartRibbonGroup()
        {
            Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:C1.Win.Chart.Ribbon.ChartRibbonGroup" /> class.
        /// </summary>
        /// <param name="text">The text.</param>
        public ChartRibbonGroup(string text)
            : base(text)
        {
            Initialize();
        }

        void Initialize()
        {
            // Registers the group for periodic Refresh calls, which run TimerUpdateInternal.
            // Dispose unregisters it.
            RibbonTools.AddTimerUpdate(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:C1.Win.C1Ribbon.RibbonItem" /> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Unregistering and unhooking Rendered before the base dispose stop the timer and the
            // chart from calling into a disposed group.
            RibbonTools.RemoveTimerUpdate(this);

            if (_chartRendered != null)
            {
                _chartRendered.Rendered -= Chart_Rendered;
                _chartRendered = null;
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// Returns initialized <see cref="RibbonButton"/> instance.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="image">The image.</param>
        /// <param name="action">The action.</param>
        /// <returns>
        /// The <see cref="RibbonButton"/>.
        /// </returns>
        protected RibbonButton CreateButton(string text, Image image, Action action)
        {
            RibbonButton btn = new RibbonButton(text, image);
            // The action is called without the sender or the event arguments.
            btn.Click += (s, a) => action();
            return btn;
        }

        /// <summary>
        /// Returns initialized <see cref="RibbonButton"/> instance using <see cref="IDesignerHost"/>.
        /// </summary>
        /// <param name="host">The host.</param>
        /// <param name="text">The text.</param>
        /// <param name="image">The image.</param>
        /// <param name="action">The action.</param>
        /// <returns>
        /// The <see cref="RibbonButton"/>.
        /// </returns>
        protected RibbonButton CreateButton(IDesignerHost host, string text, Image image, Action action)
        {
            // Created through the designer host, so the button is a sited component of the
            // designer's container.
            RibbonButton btn = (RibbonButton)host.CreateComponent(typeof(RibbonButton));

            btn.Text = text;
            btn.SmallImage = image;
            btn.Click += (s, a) => action();
            return btn;
        }

        #region IRefreshable

        /// <summary>
        /// The <see cref="FlexChart"/> instance.
        /// </summary>
        [DefaultValue(null)]
        internal FlexChart OverrideChart { get; set; }

        /// <summary>
        /// The chart is resolved in this order: OverrideChart, then the chart of a ChartRibbonTab,
        /// then the ribbon's parent when it is a FlexChart. The result is null when none applies.
        /// </summary>
        internal FlexChart GetChart()
        {
            FlexChart chart = OverrideChart;
            if (chart == null)
            {
                var tab = Tab as ChartRibbonTab;
                if (tab != null)
                    chart = tab.Chart;
            }
            if (chart == null)
                chart = Ribbon?.Parent as FlexChart;
            return chart;
        }

        void IRefreshable.Refresh()
        {
            TimerUpdateInternal();
        }

        /// <summary>
        /// The reference chart refresh event.
        /// The logic with finding and putting the reference should be put here.
        /// E.g. <code>
        /// FlexChart cht = GetChart();
        /// bool chartChanged = cht != _chart;
        /// if (chartChanged)
        /// {
        ///   ApplyChart(cht);
        /// }
        /// </code>
        /// </summary>
        protected virtual void TimerUpdateInternal()
        {
            var chart = GetChart();
            // Work happens only when the resolved chart differs from the one hooked. A change to
            // null still notifies the group and items so they can react to having no chart.
            if (chart != _chartRendered)
            {
                if (_chartRendered != null)
                {
                    _chartRendered.Rendered -= Chart_Rendered;
                }
                // The field is updated before the notifications, and the group is notified before
                // its items.
                _chartRendered = chart;
                (this as IChartChanged)?.OnChartChanged();
                foreach (var item in Items)
                {
                    (item as IChartChanged)?.OnChartChanged();
                }
                // The new chart is hooked only after the notifications, so its renders reach this
                // group from then on.
                if (chart != null)
                {
                    chart.Rendered += Chart_Rendered;
                }
            }
        }

        /// <summary>
        /// Every render of the chart notifies the group and all items. Handlers therefore compare
        /// before writing, so they do not rebuild state on each paint.
        /// </summary>
        void Chart_Rendered(object sender, RenderEventArgs e)
        {
            (this as IChartChanged)?.OnChartChanged();
            foreach (var item in Items)
            {
                (item as IChartChanged)?.OnChartChanged();
            }
        }

        #endregion
    }
    #endregion

    #region ChartTypeRibbonGroup

    /// <summary>
    /// Ribbon group implementation for Chart Type tools
    /// </summary>
    public class ChartTypeRibbonGroup : ChartRibbonGroup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:C1.Win.Chart.Ribbon.ChartTypeRibbonGroup" /> class.
        /// </summary>
        public ChartTypeRibbonGroup()
            : base("Chart Type")
        {
        }

        /// <summary>
        /// The reference chart refresh event.
        /// The logic with finding and putting the reference should be put here.
        /// E.g. <code>
        /// FlexChart cht = GetChart();
        /// bool chartChanged = cht != _chart;
        /// if (chartChanged)
        /// {
        ///   ApplyChart(cht);
        /// }
        /// </code>
        /// </summary>
        protected override void TimerUpdateInternal()
        {
            // Items are added at run time on the first refresh, never in the designer. A group
            // that already holds items, e.g. from CreateItems, is not filled again.
            if (!DesignMode && Items.Count == 0)
            {
                Items.Add(new ChartTypeRibbonMenu());
                Items.Add(new StackingRibbonMenu());
            }
            base.TimerUpdateInternal();
        }
    }
    #endregion

    #region ChartSettingsRibbonGroup
    /// <summary>
    /// Ribbon group implementation for basic settings of the <see cref="FlexChart"/>.
    /// </summary>
    public class ChartSettingsRibbonGroup : ChartRibbonGroup
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="T:C1.Win.Chart.Ribbon.ChartSettingsRibbonGroup" /> class.
        /// </summary>
        public ChartSettingsRibbonGroup()
            : base("Settings")
        {
        }

        /// <summary>
        /// The reference chart refresh event.
        /// The logic with finding and putting the reference should be put here.
        /// E.g. <code>
        /// FlexChart cht = GetChart();
        /// bool chartChanged = cht != _chart;
        /// if (chartChanged)
        /// {
        ///   ApplyChart(cht);
        /// }
        /// </code>
        /// </summary>
        protected override void TimerUpdateInternal()
        {
            // As in the other groups, the items are created once, on the first run-time refresh,
            // only when the group is empty.
            if (!DesignMode && Items.Count == 0)
            {
                Items.Add(new PaletteRibbonMenu());
                Items.Add(new DataLabelRibbonMenu());
                Items.Add(new LegendRibbonMenu());
            }
            base.TimerUpdateInternal();
        }
    }
    #endregion

    #region ChartAppearanceRibbonGroup
    /// <summary>
    /// Ribbon group implementation for appearance settings of the <see cref="FlexChart"/>.
    /// </summary>
    public class ChartAppearanceRibbonGroup : ChartRibbonGroup, IChartChanged
    {

        RibbonFontComboBox _fontCombo;
        RibbonComboBox _sizeCombo;
        System.Drawing.Font _chartFont; // the chart's font the combo boxes show: each render syncs them only when it changes
        /// <summary>
        /// Initializes a new instance of the <see cref="T:C1.Win.Chart.Ribbon.ChartAppearanceRibbonGroup" /> class.
        /// </summary>
        public ChartAppearanceRibbonGroup()
            : base("Appearance")
        {
            // These items are built in the constructor, so they exist in the designer too, unlike
            // the groups that fill themselves on the first refresh.
            Items.Add(new PaletteRibbonMenu());
            Items.Add(new ChartRibbonColorPicker(true));
            Items.Add(new ChartRibbonColorPicker(false));
            Items.Add(new RibbonSeparator());
            _fontCombo = new RibbonFontComboBox
            {
                Label = "Font:",
                DropDownStyle = RibbonComboBoxStyle.AutoComplete
            };
            // While the list is open, selection changes are ignored. The choice is applied once on
            // close, so moving through the list does not restyle the chart at each step.
            _fontCombo.SelectedIndexChanged += (s, e) =>
            {
                if (!_fontCombo.DroppedDown)
                    FontChanged();
            };
            _fontCombo.DropDownClosed += (s, e) => FontChanged();
            
            _sizeCombo = new RibbonComboBox
            {
                Label = "Size:",
                DropDownStyle = RibbonComboBoxStyle.AutoComplete
            };

            // The size list shows exactly the values in _sizes, as integer text.
            foreach (int i in _sizes)
            {
                _sizeCombo.Items.Add(new RibbonButton(i.ToString()));
            }
            _sizeCombo.SelectedIndexChanged += (s, e) =>
            {
                if (!_sizeCombo.DroppedDown)
                    FontSizeChanged();
            };
            _sizeCombo.DropDownClosed += (s, e) => FontSizeChanged();
            Items.Add(_fontCombo);
            Items.Add(_sizeCombo);
        }

        private void FontChanged()
        {
            FlexChart chart = GetChart();
            // Skipped with no chart, no selection, or a matching family, so an unchanged choice
            // never builds a new Font.
            if (chart != null && _fontCombo.SelectedItem != null && chart.Font.FontFamily.Name != _fontCombo.SelectedItem.Text)
            {
                // Only the family changes; the chart's current size is kept.
                chart.Font = new System.Drawing.Font(_fontCombo.SelectedItem.Text, chart.Font.Size);
            }
        }

        private void FontSizeChanged()
        {
            FlexChart chart = GetChart();
            float size;
            // The size is parsed back from the item text. Text that does not parse, or an
            // unchanged size, leaves the chart's font alone.
            if (chart != null && _sizeCombo.SelectedItem != null && float.TryParse(_sizeCombo.SelectedItem.Text, out size) && chart.Font.Size != size)
            {
                chart.Font = new System.Drawing.Font(chart.Font.FontFamily, size);
            }
        }

        void IChartChanged.OnChartChanged()
        {
            var chart = GetChart();
            // A reference comparison: the combos resync only when the chart holds a different Font
            // object, including one set by FontChanged or FontSizeChanged.
            if (chart != null && chart.Font != _chartFont)
            {
                _chartFont = chart.Font;
                // A family not in the list gives index -1.
                _fontCombo.SelectedIndex = _fontCombo.Items.IndexOf(chart.Font.Name);
                // Fractional sizes are truncated before lookup, so 10.5 matches 10 and 13 matches
                // nothing (-1).
                _sizeCombo.SelectedIndex = Array.IndexOf(_sizes, (int)chart.Font.Size);
            }
            
        }

        /// <summary>
        /// The fixed sizes offered, in points (the unit of the Font constructor used here).
        /// </summary>
        private int[] _sizes = new int[] { 8, 9, 10, 11, 12, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };
    }
    #endregion

    #region PrintRibbonGroup
    /// <summary>
    /// Ribbon group implementation for <see cref="FlexChart"/> <see cref="FlexChart.PrintPreview"/> and <see cref="FlexChart.Print"/> functionality.
    /// </summary>
    public class PrintRibbonGroup : ChartRibbonGroup
    {


        /// <summary>
        /// Initializes a new instance of the <see cref="T:C1.Win.Chart.Ribbon.PrintRibbonGroup" /> class.
        /// </summary>
        public PrintRibbonGroup()
            : base("Print")
        {
        }

        /// <summary>
        /// The reference chart refresh event.
        /// The logic with finding and putting the reference should be put here.
        /// E.g. <code>
        /// FlexChart cht = GetChart();
        /// bool chartChanged = cht != _chart;
        /// if (chartChanged)
        /// {
        ///   ApplyChart(cht);
        /// }
        /// </code>
        /// </summary>
        protected override void TimerUpdateInternal()
        {
            // At run time an empty group gets print and print preview buttons on the first
            // refresh.
            if (!DesignMode && Items.Count == 0)
            {
                Items.Add(new PrintRibbbonButton());
                Items.Add(new PrintPreviewRibbbonButton());
            }
            base.TimerUpdateInternal();
        }

        /// <summary>
        /// This method can be used to create ribbon group items in a component that inherits
        /// from C1FlexChartToolbar. Call this method from the constructor of a class that derives from PrintRibbonGroup.
        /// </summary>
        /// <param name="host">Host represented by the property grid.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CreateItems(IDesignerHost host)
        {
            // Items are created through the designer host. Once Items is non-empty,
            // TimerUpdateInternal adds nothing more.
            Items.Add(RibbonTools.Create<PrintRibbbonButton>(host));
            Items.Add(RibbonTools.Create<PrintPreviewRibbbonButton>(host));
        }
    }
    #endregion

    #region ExportRibbonGroup
    /// <summary>
    /// Ribbon group implementation for <see cref="FlexChart"/> export functionalities.
    /// </summary>
    public class ExportRibbonGroup : ChartRibbonGroup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:C1.Win.Chart.Ribbon.ExportRibbonGroup" /> class.
        /// </summary>
        public ExportRibbonGroup()
            : base("Export")
        {
        }

        /// <summary>
        /// The reference chart refresh event.
        /// The logic with finding and putting the reference should be put here.
        /// E.g. <code>
        /// FlexChart cht = GetChart();
        /// bool chartChanged = cht != _chart;
        /// if (chartChanged)
        /// {
        ///   ApplyChart(cht);
        /// }
        /// </code>
        /// </summary>
        protected override void TimerUpdateInternal()
        {
            // A copy button, a separator and three export buttons are added once, when the group
            // is empty at run time.
            if (!DesignMode && Items.Count == 0)
            {
                Items.Add(new CopyRibbbonButton());
                Items.Add(new RibbonSeparator());
                Items.Add(new ExportPngRibbbonButton());
                Items.Add(new ExportJpgRibbbonButton());

                Items.Add(new ExportSvgRibbbonButton());
            }
            base.TimerUpdateInternal();
        }

        /// <summary>
        /// This method can be used to create ribbon group items in a component that inherits
        /// from C1FlexChartToolbar. Call this method from the constructor of a class that derives from ExportRibbonGroup.
        /// </summary>
        /// <param name="host">Host represented by the property grid.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void CreateItems(IDesignerHost host)
        {
            // Same items and order as the run-time branch of TimerUpdateInternal, created as
            // designer components.
            Items.Add(RibbonTools.Create<CopyRibbbonButton>(host));
            Items.Add(RibbonTools.Create<RibbonSeparator>(host));
            Items.Add(RibbonTools.Create<ExportPngRibbbonButton>(host));
            Items.Add(RibbonTools.Create<ExportJpgRibbbonButton>(host));
            Items.Add(RibbonTools.Create<ExportSvgRibbbonButton>(host));
        }
    }
    #endregion

    #region AxesRibbonGroup
    /// <summary>
    /// Ribbon group implementation for <see cref="Axis"/> functionalities.
    /// </summary>
    public class AxesRibbonGroup : ChartRibbonGroup, IChartChanged
    {
        RibbonTextBox _axisXTitleTextBox;
        RibbonTextBox _axisYTitleTextBox;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:C1.Win.Chart.Ribbon.AxesRibbonGroup" /> class.
        /// </summary>
        public AxesRibbonGroup()
            : base("Axes")
        {
            // Each axis gets a menu followed by a title box. Every text change is written straight
            // to that axis title when a chart is found.
            Items.Add(new AxisRibbonMenu(AxisType.X));
            Items.Add(new RibbonLabel("Title"));
            _axisXTitleTextBox = new RibbonTextBox()
            {
                CueBanner = "Add title"
            };
            _axisXTitleTextBox.TextChanged += (s, a) =>
            {
                var chart = GetChart();
                if (chart != null)
                    chart.AxisX.Title = _axisXTitleTextBox.Text;
            };
            Items.Add(_axisXTitleTextBox);
            Items.Add(new RibbonSeparator());
            Items.Add(new AxisRibbonMenu(AxisType.Y));
            Items.Add(new RibbonLabel("Title"));
            _axisYTitleTextBox = new RibbonTextBox()
            {
                CueBanner = "Add title"
            };
            _axisYTitleTextBox.TextChanged += (s, a) =>
            {
                var chart = GetChart();
                if (chart != null)
                    chart.AxisY.Title = _axisYTitleTextBox.Text;
            };
            Items.Add(_axisYTitleTextBox);
        }

        void IChartChanged.OnChartChanged()
        {
            var chart = GetChart();
            if (chart != null)
            {
                // Only text boxes still in the group are synced; boxes removed from Items are left
                // untouched.
                if (Items.Contains(_axisXTitleTextBox))
                    _axisXTitleTextBox.Text = chart.AxisX.Title;
                if (Items.Contains(_axisYTitleTextBox))
                    _axisYTitleTextBox.Text = chart.AxisY.Title;
            }
        }
    }
    #endregion

    #region ChartElementsRibbonGroup
    /// <summary>
    /// Ribbon group implementation for chart elements.
    /// </summary>
    public class ChartElementsRibbonGroup : ChartRibbonGroup, IChartChanged
    {
        /// <summary>
        /// Both boxes share a label width of 50 so their text areas line up.
        /// </summary>
        RibbonTextBox _chartHeaderTextBox = new RibbonTextBox
        {
            LabelWidth = 50,
            Label = "Header",
            CueBanner = "Add header text"
        };
        
        RibbonTextBox _chartFooterTextBox = new RibbonTextBox
        {
            LabelWidth = 50,
            Label = "Footer",
            CueBanner = "Add footer text"
        };
        
        /// <summary>
        /// Initializes a new instance of the <see cref="T:C1.Win.Chart.Ribbon.ChartElementsRibbonGroup" /> class.
        /// </summary>
        public ChartElementsRibbonGroup()
            : base("Chart Elements")
        {
            // Each keystroke writes the header; with no chart it is dropped.
            _chartHeaderTextBox.TextChanged += (s,a) =>
            {
                var chart = GetChart();
                if (chart != null)
                    chart.Header.Content = _chartHeaderTextBox.Text;
            };
            Items.Add(_chartHeaderTextBox);
            _chartFooterTextBox.TextChanged += (s,a) =>
            {
                var chart = GetChart();
                if (chart != null)
                    chart.Footer.Content = _chartFooterTextBox.Text;
            };
            Items.Add(_chartFooterTextBox);
            Items.Add(new RibbonSeparator());
            Items.Add(new LegendRibbonMenu());
            Items.Add(new DataLabelRibbonMenu());
        }

        /// <summary>
        /// Runs on chart change and after every render, so the boxes always show the chart's
        /// current header and footer.
        /// </summary>
        void IChartChanged.OnChartChanged()
        {
            var chart = GetChart();
            if (chart != null)
            {
                _chartHeaderTextBox.Text = chart.Header.Content;
                _chartFooterTextBox.Text = chart.Footer.Content;
            }
        }
    }
    #endregion

    #region TrendLineRibbonGroup
    /// <summary>
    /// Ribbon group implementation for Trend Line.
    /// </summary>
    public class TrendLineRibbonGroup : ChartRibbonGroup
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:C1.Win.Chart.Ribbon.TrendLineRibbonGroup" /> class.
        /// </summary>
        public TrendLineRibbonGroup()
            : base("Trend Line")
        {
            var tlMenu = new TrendLineMenu("None");
            Items.Add(tlMenu);

            // The polynomial order is limited to 1 through 8 and is editable only while the fit
            // type is Polynom.
            var nbOrder = new RibbonNumericBox
            {
                TextAreaWidth = 20,
                Label = "Order:",
                Minimum = 1,
                Maximum = 8,
                Value = tlMenu.Order,
                Enabled = tlMenu.FitType == FitType.Polynom
            };
            nbOrder.ValueChanged += (s, a) => tlMenu.Order = (int)nbOrder.Value;
            Items.Add(nbOrder);
            // Every change of the menu re-evaluates whether the order box is enabled.
            tlMenu.Modified += (s, a) => nbOrder.Enabled = tlMenu.FitType == FitType.Polynom;

            Items.Add(new RibbonSeparator());

            // The name box is read-only while Auto is checked. Once unchecked, every typed change
            // is written to the menu as the trend line name.
            var text = new RibbonTextBox
            {
                Label = "Name",
                ReadOnly = true
            };
            text.TextChanged += (s, e) => tlMenu.TrendLineName = text.Text;

            var chk = new RibbonCheckBox
            {
                Text = "Auto",
                Checked = true
            };
            chk.CheckedChanged += (s, e) =>
            {
                text.ReadOnly = chk.Checked;
                if (chk.Checked)
                {
                    tlMenu.RefreshFit();
                }
            };
            // Any change of the menu copies its current name into the box.
            tlMenu.Modified += (s, a) =>
            {
                text.Text = tlMenu.TrendLineName;
            };
            Items.Add(text);
            Items.Add(chk);
        }
    }
    #endregion

    #region TimeRangeRibbonGroup
    /// <summary>
    /// Ribbon group implementation for elements like <see cref="RibbonDatePicker"/>.
    /// </summary>
    public class TimeRangeRibbonGroup : ChartRibbonGroup, IChartChanged
    {
        /// <summary>
        /// The chart from the last OnChartChanged. It is null until then, and the date pickers and
        /// preset buttons act on this copy.
        /// </summary>
        FlexChart _chart;
        RibbonDatePicker _start;
        RibbonDatePicker _end;
        /// <summary>
        /// False while OnChartChanged fills the pickers, so values set from the axis are not sent
        /// back as a new range.
        /// </summary>
        bool _update = true;
        ChartRangePresets _rangeFilter = new ChartRangePresets();
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeRangeRibbonGroup"/> class.
        /// </summary>
        public TimeRangeRibbonGroup()
            : base("Range")
        {
            _start = new RibbonDatePicker
            {
                LabelWidth = 36,
                Label = "Start:",
            };

            _end = new RibbonDatePicker
            {
                LabelWidth = 36,
                Label = "End:",
            };

            // Editing either date applies both dates together as the range.
            _start.ValueChanged += (s, e) => { if (_update) _rangeFilter.SetDateRange(_chart, _start.Value, _end.Value); };
            _end.ValueChanged += (s, e) => { if (_update) _rangeFilter.SetDateRange(_chart, _start.Value, _end.Value); };

            Items.Add(_start);
            Items.Add(_end);

            // Each toggle button applies its preset to the cached chart when clicked.
            RibbonToggleGroup togglebutgroup = new RibbonToggleGroup();

            togglebutgroup.Items.Add(CreateIntervalButton("1D", RangePreset.OneDay));
            togglebutgroup.Items.Add(CreateIntervalButton("5D", RangePreset.FiveDays));
            togglebutgroup.Items.Add(CreateIntervalButton("1M", RangePreset.OneMonth));
            togglebutgroup.Items.Add(CreateIntervalButton("6M", RangePreset.SixMonths));
            togglebutgroup.Items.Add(CreateIntervalButton("YTD", RangePreset.YearToDate));
            togglebutgroup.Items.Add(CreateIntervalButton("1Y", RangePreset.OneYear));
            togglebutgroup.Items.Add(CreateIntervalButton("MAX", RangePreset.All));

            Items.Add(togglebutgroup);

            // The group stays disabled until a chart is found.
            Enabled = false;
        }

        RibbonToggleButton CreateIntervalButton(string name, RangePreset interval)
        {
            RibbonToggleButton rtb = new RibbonToggleButton
            {
                Text = name
            };
            rtb.Click += (s, e) => _rangeFilter.ApplyPreset(_chart, interval);
            return rtb;
        }


        void IChartChanged.OnChartChanged()
        {
            // The group is enabled only while a chart is found; the else branch disables it again
            // when the chart goes away.
            _chart = GetChart();
            if (_chart != null)
            {
                Enabled = true;
                _update = false;

                // Axis bounds are read as OLE Automation dates. When either bound is NaN, the
                // pickers keep their previous dates.
                if (!double.IsNaN(_chart.AxisX.ActualMin) && !double.IsNaN(_chart.AxisX.ActualMax))
                {
                    _start.Value = DateTime.FromOADate(_chart.AxisX.ActualMin);
                    _end.Value = DateTime.FromOADate(_chart.AxisX.ActualMax);
                }

                _update = true;
            }
            else
                Enabled = false;
        }
    }
    #endregion

    #region ChartRangeRibbonGroup
    /// <summary>
    /// Ribbon group implementation for <see cref="FlexChart"/> <see cref="FlexChart.Range"/> date configuration.
    /// </summary>
    public class ChartRangeRibbonGroup : ChartRibbonGroup, IChartChanged
    {

        /// <summary>
        /// Starts in layout mode 2. SetVertMode switches to 1 in full view once a ribbon is known.
        /// </summary>
        ChartRangePanel _rngPanel = new ChartRangePanel
        {
            LayoutMode = 2
        };
        C1Ribbon _ribbon;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartRangeRibbonGroup"/> class.
        /// </summary>
        public ChartRangeRibbonGroup() : base("Range")
        {
            // A parent change is when the group's ribbon may change, so the ViewChanged
            // subscription is moved then.
            _rngPanel.ParentChanged += _rngPanel_ParentChanged;
            RibbonControlHost host = new RibbonControlHost(_rngPanel)
            {
                Width = 124,
                ShowInMore = false
            };
            
            Items.Add(host);
        }

        private void _rngPanel_ParentChanged(object sender, EventArgs e)
        {
            // Resubscribes only when the ribbon really changes, unhooking the old ribbon first so
            // it stops calling back.
            if (_ribbon != Ribbon)
            {
                if (_ribbon != null)
                {
                    _ribbon.ViewChanged -= _ribbon_ViewChanged;
                }
                _ribbon = Ribbon;
                if (_ribbon != null)
                {
                    _ribbon.ViewChanged += _ribbon_ViewChanged;
                    SetVertMode();
                }
            }
        }

        private void SetVertMode()
        {
            // Full view gives mode 1. Any other view, or no ribbon, gives mode 2.
            _rngPanel.LayoutMode = Ribbon?.ViewMode == ViewMode.Full ? 1 : 2;
        }

        private void _ribbon_ViewChanged(object sender, EventArgs e)
        {
            SetVertMode();
        }

        void IChartChanged.OnChartChanged()
        {
            // The panel gets the resolved chart on every notification, null included.
            _rngPanel.Chart = GetChart();
        }
    }
    #endregion
}
