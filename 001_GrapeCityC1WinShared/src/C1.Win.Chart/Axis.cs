using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using C1.Chart;
using C1.Win.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// Represents an element of an axis.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class FlexPieSlice : INotifyPropertyChanged
    {
        private string _name;
        private double _value;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlexPieSlice"/> class.
        /// </summary>
        public FlexPieSlice()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FlexPieSlice"/> class.
        /// </summary>
        /// <param name="value">The axis element value.</param>
        /// <param name="name">The axis element name.</param>
        public FlexPieSlice(double value, string name)
        {
            _name = name;
            _value = value;
        }

        /// <summary>
        /// Gets or sets the value of <see cref="Name"/> property.
        /// </summary>
        [DefaultValue(null)]
        [C1Description("FlexPieSlice.Name", "Gets or sets the value of Name property.")]
        public string Name
        {
            get { return _name; }
            set
            {
                // String equality: setting the same text raises no event.
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of <see cref="Value"/> property.
        /// </summary>
        [DefaultValue(0.0)]
        [C1Description("FlexPieSlice.Value", "Gets or sets the value of Value property.")]
        public double Value
        {
            get { return _value; }
            set
            {
                // Exact double comparison. NaN never equals itself, so assigning NaN raises
                // PropertyChanged even when Value is already NaN.
                if (_value != value)
                {
                    _value = value;
                    OnPropertyChanged("Value");
                }
            }
        }

        /// <summary>
        /// Fires when property has been changed.
        /// </summary>
        [C1Description("FlexPieSlice.PropertyChanged", "Fires when property has been changed.")]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given property name. Does nothing when no handler is
        /// attached.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// Represents a collection of <see cref="FlexPieSlice"/> objects.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public sealed class FlexPieSliceCollection : System.Collections.ObjectModel.ObservableCollection<FlexPieSlice>
    {
    }
}

namespace C1.Win.Chart
{
    /// <summary>
    /// Represents a single axis of a <see cref="FlexChart"/>.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class Axis : AxisBase, IAxis, IStyleProvider
    {
        /// <summary>
        /// Seeds each new axis's DefaultTickLength. Changing it later affects only axes created
        /// afterwards.
        /// </summary>
        internal static int DefaultTickLengthValue = 4;
        #region Fields

        /// <summary>
        /// NaN marks these values as unset, matching the DefaultValue(Double.NaN) attributes. Since
        /// NaN != NaN, assigning NaN to any of them always passes the setter's change check and
        /// redraws.
        /// </summary>
        double _min = Double.NaN;
        double _max = Double.NaN;
        double _majorUnit = Double.NaN;
        double _minorUnit = Double.NaN;
        double _logBase = Double.NaN;
        double _titleAngle = Double.NaN;
        double _origin = Double.NaN;
        bool _reversed = false;

        bool _axisLine = true;
        bool _labels = true;
        bool _majorGrid = false;
        bool _minorGrid = false;
        bool _labelMin = false;
        bool _labelMax = false;
        bool _roundLimits = false;
        bool _zeroLine = false;
        AxisDataLabel _dataLabel;

        private double _labelAngle = 0;
        private int _staggeredLines = 1;
        string _format = "";
        string _title = "";
        int _tickLength = 4;
        TickMark _majorTickMarks = TickMark.Outside;
        TickMark _minorTickMarks = TickMark.None;
        Position _position = Position.None;
        AxisLabelAlignment _labelAlignment = AxisLabelAlignment.Center;
        TimeUnits _timeUnit;
        AxisType _axisType;
        OverlappingLabels _overlappingLabels;

        private ChartStyle _GroupStyle;
        private ChartStyle _MajorGridStyle;
        private ChartStyle _MinorGridStyle;
        private ChartStyle _AxisStyle;
        private ChartStyle _TitleStyle;

        internal AxisRenderer renderer;

        object _dataSource = null;
        string _binding = "Value,Text";
        string _plotAreaName;

        private C1.Win.Chart.Interaction.AxisScrollbar _scrollbar;
        /// <summary>
        /// Hold the limits last passed to IAxis.UpdateActualLimits, exposed as InternalMin and
        /// InternalMax. ActualMin and ActualMax are read from the renderer instead.
        /// </summary>
        double _actMin;
        double _actMax;

        private ICustomFormatter _formatter;

        string _groupNames;
        string _groupItemsPath;
        AxisGroupSeparator _groupSeparator;
        IAxisGroupProvider _groupProvider;
        AxisLabelAlignment _groupTitleAlignment = AxisLabelAlignment.Center;
        int _groupVisibilityLevel;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of <see cref="Axis"/> class.
        /// </summary>
        public Axis()
        {
            // Any change to a sub-style redraws the owning chart through OnPropertyChanged.
            _AxisStyle = new ChartStyle();
            _AxisStyle.PropertyChanged += (s, e) => OnPropertyChanged();

            _GroupStyle = new ChartStyle();
            _GroupStyle.PropertyChanged += (s, e) => OnPropertyChanged();

            _MajorGridStyle = new ChartStyle(new string[] { "Font" });
            _MajorGridStyle.PropertyChanged += (s, e) => OnPropertyChanged();
            _MinorGridStyle = new ChartStyle(new string[] { "Font" });
            _MinorGridStyle.PropertyChanged += (s, e) => OnPropertyChanged();
            _TitleStyle = new ChartStyle();
            _TitleStyle.PropertyChanged += (s, e) => OnPropertyChanged();

            // Conversion, actual limits, layout and rendering all delegate to this renderer.
            // Members that call it without a null check rely on it being created here.
            renderer = new AxisRenderer(this);
            _dataLabel = new AxisDataLabel(this);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Converts axis value to a pixel position on the chart.
        /// </summary>
        /// <param name="val">Value to be converted.</param>
        /// <returns>Pixel position.</returns>
        public double Convert(double val)
        {
            return renderer.Convert(val);
        }

        /// <summary>
        /// Converts pixel position on the chart to an axis value.
        /// </summary>
        /// <param name="val">Value to be converted.</param>
        /// <returns>Position.</returns>
        public double ConvertBack(double val)
        {
            return renderer.ConvertBack(val);
        }
        #endregion

        #region Public properties

        /// <summary>
        /// Gets or sets the axis position.
        /// </summary>
        [DefaultValue(Position.Auto)]
        [C1Description("Axis.Position", "Gets or sets the axis position.")]
        public Position Position
        {
            get { return _position; }
            set
            {
                // Like the other setters, only a real change redraws the chart, and only when the
                // axis belongs to a FlexChart.
                if (_position != value)
                {
                    _position = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the axis type.
        /// </summary>
        [C1Description("Axis.AxisType", "Gets or sets the axis type.")]
        public virtual AxisType AxisType
        {
            get { return _axisType; }
            // Settable only within the assembly. GetHeight and the zero-line drawing branch on it.
            internal set { _axisType = value; }
        }

        /// <summary>
        /// Gets or sets the value at which an axis crosses the perpendictular axis.
        /// </summary>
        [DefaultValue(Double.NaN)]
        [C1Description("Axis.Origin", "Gets or sets the value at which an axis crosses the perpendicular axis.")]
        public double Origin
        {
            get
            {
                return _origin;
            }
            set
            {
                if (_origin != value)
                {
                    _origin = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the axis is reversed (top to bottom or right to left).
        /// </summary>
        [DefaultValue(false)]
        [C1Description("Axis.Reversed", "Gets or sets a value indicating whether the axis is reversed (top to bottom or right to left).")]
        public bool Reversed
        {
            get
            {
                return _reversed;
            }
            set
            {
                if (_reversed != value)
                {
                    _reversed = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the axis labels are visible.
        /// </summary>
        [DefaultValue(true)]
        [C1Description("Axis.Labels", "Gets or sets a value indicating whether the axis labels are visible.")]
        public bool Labels
        {
            get { return _labels; }
            set
            {
                if (_labels != value)
                {
                    _labels = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets the settings of the axis labels.
        /// </summary>
        [C1Description("Axis.DataLabel", "Gets the settings of the axis labels.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public AxisDataLabel DataLabel
        {
            get { return _dataLabel; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a line is drawn across the plot area at the value zero of the axis.
        /// </summary>
        [DefaultValue(false)]
        [C1Description("Axis.ZeroLine", "Gets or sets a value indicating whether the zero line is visible.")]
        public bool ZeroLine
        {
            get { return _zeroLine; }
            set
            {
                if (_zeroLine != value)
                {
                    _zeroLine = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the rotation angle of the axis labels.
        /// </summary>
        [DefaultValue(0.0)]
        [C1Description("Axis.LabelAngle", "Gets or sets the rotation angle of the axis labels.")]
        public double LabelAngle
        {
            get { return _labelAngle; }
            set
            {
                if (_labelAngle != value)
                {
                    _labelAngle = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the minimum axis value is always labeled.
        /// </summary>
        [C1Description("Axis.LabelMin", "Gets or sets whether the minimum axis value is always labeled.")]
        [DefaultValue(false)]
        public bool LabelMin
        {
            get { return _labelMin; }
            set
            {
                if (_labelMin != value)
                {
                    _labelMin = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the maximum axis value is always labeled.
        /// </summary>
        [C1Description("Axis.LabelMax", "Gets or sets whether the maximum axis value is always labeled.")]
        [DefaultValue(false)]
        public bool LabelMax
        {
            get { return _labelMax; }
            set
            {
                if (_labelMax != value)
                {
                    _labelMax = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the format string used for the axis labels.
        /// </summary>
        [DefaultValue("")]
        [C1Description("Axis.Format", "Gets or sets the format string used for the axis labels.")]
        public string Format
        {
            get { return _format; }
            set
            {
                if (_format != value)
                {
                    _format = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the title text shown next to the axis.
        /// </summary>
        [DefaultValue("")]
        [C1Description("Axis.Title", "Gets or sets the title text shown next to the axis.")]
        public string Title
        {
            get { return _title; }
            set
            {
                if (_title != value)
                {
                    _title = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the tick length.
        /// </summary>
        [C1Description("Axis.TickLength", "Gets or sets the tick length.")]
        public int TickLength
        {
            // TickLength has no DefaultValue attribute. Designer serialization instead relies on
            // ShouldSerializeTickLength and ResetTickLength, measured against DefaultTickLength.
            get { return _tickLength; }
            set
            {
                if (_tickLength != value)
                {
                    _tickLength = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Per-instance default, copied from DefaultTickLengthValue at construction. Setting it
        /// neither changes TickLength nor redraws.
        /// </summary>
        int _defaultTickLength = DefaultTickLengthValue;
        internal int DefaultTickLength
        {
            get
            {
                return _defaultTickLength;
            }
            set
            {
                _defaultTickLength = value;
            }
        }

        /// <internalonly/>
        /// <include file='Doc/Shared.xml' path='C1Chart/Shared/ShouldSerializeTickLength/*' />
        protected internal bool ShouldSerializeTickLength()
        {
            // Serialize only when TickLength differs from this axis's default. Example: TickLength
            // 4 with DefaultTickLength 6 is serialized.
            return !Object.Equals(TickLength, DefaultTickLength);
        }

        /// <internalonly/>
        /// <include file='Doc/Shared.xml' path='C1Chart/Shared/ResetTickLength/*' />
        protected internal void ResetTickLength()
        {
            // Goes through the TickLength setter, so the chart redraws if the value actually
            // changes.
            TickLength = DefaultTickLength;
        }

        /// <summary>
        /// Gets the axis title style.
        /// </summary>
        [C1Description("Axis.TitleStyle", "Gets the axis title style.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ChartStyle TitleStyle
        {
            get { return _TitleStyle; }
        }

        /// <summary>
        /// Gets or sets the location of the axis tick marks.
        /// </summary>
        [DefaultValue(TickMark.Outside)]
        [C1Description("Axis.MajorTickMarks", "Gets or sets the location of the axis tick marks.")]
        public TickMark MajorTickMarks
        {
            get { return _majorTickMarks; }
            set
            {
                if (_majorTickMarks != value)
                {
                    _majorTickMarks = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the axis includes grid lines.
        /// </summary>
        [DefaultValue(false)]
        [C1Description("Axis.MajorGrid", "Gets or sets a value indicating whether the axis includes grid lines.")]
        public bool MajorGrid
        {
            get { return _majorGrid; }
            set
            {
                if (_majorGrid != value)
                {
                    _majorGrid = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets the major grid style.
        /// </summary>
        [C1Description("Axis.MajorGridStyle", "Gets the major grid style.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ChartStyle MajorGridStyle
        {
            get { return _MajorGridStyle; }
        }

        /// <summary>
        /// Gets or sets the number of units between axis labels.
        /// </summary>
        [DefaultValue(Double.NaN)]
        [C1Description("Axis.MajorUnit", "Gets or sets the number of units between axis labels.")]
        public double MajorUnit
        {
            get { return _majorUnit; }
            set
            {
                if (_majorUnit != value)
                {
                    _majorUnit = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the location of the axis minor tick marks.
        /// </summary>
        [DefaultValue(TickMark.None)]
        [C1Description("Axis.MinorTickMarks", "Gets or sets the location of the axis minor tick marks.")]
        public TickMark MinorTickMarks
        {
            get { return _minorTickMarks; }
            set
            {
                if (_minorTickMarks != value)
                {
                    _minorTickMarks = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the axis includes minor grid lines.
        /// </summary>
        [DefaultValue(false)]
        [C1Description("Axis.MinorGrid", "Gets or sets a value indicating whether the axis includes minor grid lines.")]
        public bool MinorGrid
        {
            get { return _minorGrid; }
            set
            {
                if (_minorGrid != value)
                {
                    _minorGrid = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets the minor grid style.
        /// </summary>
        [C1Description("Axis.MinorGridStyle", "Gets the minor grid style.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ChartStyle MinorGridStyle
        {
            get { return _MinorGridStyle; }
        }

        /// <summary>
        /// Gets or sets the number of units between minor ticks and grid lines.
        /// </summary>
        [DefaultValue(Double.NaN)]
        [C1Description("Axis.MinorUnit", "Gets or sets the number of units between minor ticks and grid lines.")]
        public double MinorUnit
        {
            get { return _minorUnit; }
            set
            {
                if (_minorUnit != value)
                {
                    _minorUnit = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the units for a time based axis.
        /// </summary>
        [C1Description("Axis.TimeUnit", "Gets or sets the units for a time based axis.")]
        public TimeUnits TimeUnit
        {
            get { return _timeUnit; }
            set
            {
                if (_timeUnit != value)
                {
                    _timeUnit = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the logarithmic base of the axis.
        /// </summary>
        [DefaultValue(Double.NaN)]
        [C1Description("Axis.LogBase", "Gets or sets the logarithmic base of the axis.")]
        public double LogBase
        {
            get { return _logBase; }
            set
            {
                if (_logBase != value)
                {
                    _logBase = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the axis line is visible.
        /// </summary>
        [C1Description("Axis.AxisLine", "Gets or sets a value indicating whether the axis line is visible.")]
        public bool AxisLine
        {
            get { return _axisLine; }
            set
            {
                if (_axisLine != value)
                {
                    _axisLine = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the alignment of axis labels.
        /// </summary>
        [DefaultValue(AxisLabelAlignment.Center)]
        [C1Description("Axis.LabelAlignment", "Gets or sets the alignment of axis labels.")]
        public AxisLabelAlignment LabelAlignment
        {
            get { return _labelAlignment; }
            set
            {
                if (_labelAlignment != value)
                {
                    _labelAlignment = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum value shown on the axis.
        /// </summary>
        [DefaultValue(double.NaN)]
        [C1Description("Axis.Min", "Gets or sets the minimum value shown on the axis.")]
        public double Min
        {
            // Returns the value that was set, NaN when unset. The limit actually shown is
            // ActualMin.
            get
            {
                return _min;
            }
            set
            {
                if (_min != value)
                {
                    _min = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum value shown on the axis.
        /// </summary>
        [DefaultValue(double.NaN)]
        [C1Description("Axis.Max", "Gets or sets the maximum value shown on the axis.")]
        public double Max
        {
            get
            {
                return _max;
            }
            set
            {
                if (_max != value)
                {
                    _max = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of staggered lines for axis labels.
        /// </summary>
        [DefaultValue(1)]
        [C1Description("Axis.StaggeredLines", "Gets or sets the number of staggered lines for axis labels.")]
        public int StaggeredLines
        {
            get { return _staggeredLines; }
            set
            {
                if (_staggeredLines != value)
                {
                    _staggeredLines = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets the axis style.
        /// </summary>
        [C1Description("Axis.Style", "Gets the axis style.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ChartStyle Style
        {
            get { return _AxisStyle; }
        }

        /// <summary>
        /// Gets the axis group style.
        /// </summary>
        [C1Description("Axis.GroupStyle", "Gets the axis group style.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ChartStyle GroupStyle
        {
            get { return _GroupStyle; }
        }

        /// <summary>
        /// Gets the current axis minimum.
        /// </summary>
        [C1Description("Axis.ActualMin", "Gets the current axis minimum.")]
        public double ActualMin
        {
            // Computed by the renderer, so it can differ from Min, for example when Min is NaN.
            get { return renderer.ActualMin; }
        }

        /// <summary>
        /// Gets the current axis maximum.
        /// </summary>
        [C1Description("Axis.ActualMax", "Gets the current axis maximum.")]
        public double ActualMax
        {
            get { return renderer.ActualMax; }
        }

        /// <summary>
        /// Gets or sets a value indicating how to handle the overlapping axis labels.
        /// </summary>
        [DefaultValue(OverlappingLabels.Auto)]
        [C1Description("Axis.OverlappingLabels", "Gets or sets a value indicating how to handle the overlapping axis labels.")]
        public OverlappingLabels OverlappingLabels
        {
            get { return _overlappingLabels; }
            set
            {
                if (_overlappingLabels != value)
                {
                    _overlappingLabels = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the items source for the axis labels.
        /// </summary>
        [C1Description("Axis.DataSource", "Gets or sets the items source for the axis labels.")]
        [TypeConverter(typeof(DataSourceConverter))]
        public object DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                // Reference comparison: a new object with equal contents still redraws, but a
                // change inside the same instance does not.
                if (_dataSource != value)
                {
                    _dataSource = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the comma-separated property names for the DataSource property to use in axis labels.
        /// </summary>
        [DefaultValue("Value,Text")]
        [C1Description("Axis.Binding", "Gets or sets the comma-separated property names for the DataSource property to use in axis labels.")]
        public string Binding
        {
            get
            {
                return _binding;
            }
            set
            {
                if (_binding != value)
                {
                    _binding = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the name of plot area for the axis.
        /// </summary>
        [C1Description("Axis.PlotAreaName", "Gets or sets the name of plot area for the axis.")]
        public string PlotAreaName
        {
            get { return _plotAreaName; }
            set
            {
                if (_plotAreaName != value)
                {
                    _plotAreaName = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the automatic axis limits should be rounded.
        /// </summary>
        [C1Description("Axis.RoundLimits", "Gets or sets whether the automatic axis limits should be rounded.")]
        [DefaultValue(false)]
        public bool RoundLimits
        {
            get { return _roundLimits; }
            set
            {
                if (_roundLimits != value)
                {
                    _roundLimits = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the rotation angle of the axis title.
        /// </summary>
        [DefaultValue(Double.NaN)]
        [C1Description("Axis.TitleAngle", "Gets or sets the rotation angle of the axis title.")]
        public double TitleAngle
        {
            get { return _titleAngle; }
            set
            {
                if (_titleAngle != value)
                {
                    _titleAngle = value;
                    OnPropertyChanged();
                }
            }
        }

        internal C1.Win.Chart.Interaction.AxisScrollbar Scrollbar
        {
            get
            {
                return _scrollbar;
            }
            set
            {
                // Null is ignored, so once a scrollbar is assigned this property cannot clear it.
                if (value != null && value != _scrollbar)
                {
                    _scrollbar = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets a user provider that allows you to define custom formatting for the values displayed in axes.
        /// </summary>
        public ICustomFormatter Formatter
        {
            get { return _formatter; }
            set
            {
                if (_formatter != value)
                {
                    _formatter = value;
                    OnPropertyChanged();
                }
            }
        }

        internal double InternalMin
        {
            get { return _actMin; }
        }

        internal double InternalMax
        {
            get { return _actMax; }
        }

        #endregion

        #region Internal properties
        double IAxis.GetMin()
        {
            return renderer.ActualMin;
        }

        double IAxis.GetMax()
        {
            return renderer.ActualMax;
        }

        /// <summary>
        /// Only a FlexChart owner is redrawn. With no chart, or another IChart type, the change
        /// shows only on the next redraw.
        /// </summary>
        void OnPropertyChanged()
        {
            var fc = Chart as C1.Win.Chart.FlexChart;
            if (fc != null) fc.Redraw();
        }

        bool IAxis.HasOrigin { get; set; }

        [Browsable(false)]
        C1.Chart._Size IAxis.DesiredSize { get; set; }

        internal List<IEnumerable<C1.Chart.DoubleRange>> GroupedLabels
        {
            get
            {
                return renderer == null ? null : renderer.AxisGroupedLabels;
            }
            set
            {
                // Ignored when there is no renderer or when the same list instance is assigned
                // again.
                if (renderer != null && renderer.AxisGroupedLabels != value)
                {
                    renderer.AxisGroupedLabels = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Gets the axis height.
        /// </summary>
        /// <param name="engine">Rendering engine.</param>
        /// <param name="maxWidth">Maximum width.</param>
        /// <returns>Height.</returns>
        protected virtual double GetHeight(C1.Chart.IRenderEngine engine, double maxWidth)
        {
            // Reserves space for a visible scrollbar: its thickness across the axis (Height for X,
            // Width otherwise) plus Margin.All on both sides. Example: an X scrollbar 12 high with
            // margin 3 adds 18.
            double scrollbarHeight = 0;
            if (Scrollbar?.Visible == true)
            {
                scrollbarHeight = AxisType == AxisType.X ? Scrollbar.Height : Scrollbar.Width;
                scrollbarHeight += 2 * Scrollbar.Margin.All;
            }
            return renderer.GetHeight(engine, maxWidth) + scrollbarHeight;
        }

        double IAxis.GetHeight(C1.Chart.IRenderEngine engine, double maxWidth)
        {
            return GetHeight(engine, maxWidth);
        }


        [Browsable(false)]
        C1.Chart._Size IAxis.AnnoSize
        {
            get { return renderer.AnnoSize; }
            set { renderer.AnnoSize = value; }
        }

        [Browsable(false)]
        double AxisBase.MarginLeft
        {
            get { return renderer.MarginLeft; }
        }

        [Browsable(false)]
        double AxisBase.MarginRight
        {
            get { return renderer.MarginRight; }
        }

        [Browsable(false)]
        double AxisBase.MarginTop
        {
            get { return renderer.MarginTop; }
        }

        [Browsable(false)]
        double AxisBase.MarginBottom
        {
            get { return renderer.MarginBottom; }
        }

        [Browsable(false)]
        bool AxisBase.HasHeader
        {
            get { return renderer.HasHeader; }
        }

        void IAxis.Layout(C1.Chart._Rect axisRect, C1.Chart._Rect plotRect)
        {
            renderer.Layout(axisRect, plotRect);
        }

        void IAxis.Render(C1.Chart.IRenderEngine engine)
        {
            renderer.Render(engine);
        }

        void IAxis.RenderPolar(C1.Chart.IRenderEngine engine, C1.Chart.IRadarChart chart)
        {
            renderer.RenderPolar(engine, chart);
        }

        void IAxis.UpdateActualLimits(C1.Chart.DataType? dataType, double min, double max, List<string> labels, List<double> values)
        {
            // Stored before the renderer is updated, so InternalMin and InternalMax reflect the
            // limits handed in, not any adjustment the renderer makes.
            _actMin = min;
            _actMax = max;
            renderer.UpdateActualLimits(dataType, min, max, labels, values);
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public C1.Chart.IChart Chart { get; set; }

        C1.Chart._Rect IAxis.Rect
        {
            get { return renderer.AxisRect; }
        }

        string IAxis.FormatValue(double a)
        {
            return renderer.FormatValue(a);
        }

        void IAxis.SetCustomConversion(Func<double, double, double, double> a, Func<double, double, double, double> b)
        {
            renderer.SetCustomConversion(a, b);
        }

        Dictionary<double, string> IAxis.CustomLabels
        {
            get
            {
                // Labels set on the renderer take priority. DataLabel labels are used only while
                // CustomLabels is null.
                return renderer.CustomLabels ?? _dataLabel.GetLabels();
            }
            set
            {
                renderer.CustomLabels = value;
            }
        }

        IEnumerable IAxis.ItemsSource
        {
            // Null when DataSource is not an IEnumerable.
            get { return DataSource as IEnumerable; }
        }

        List<double> IAxis.GetValues()
        {
            return renderer.GetValues();
        }

        string IAxis.PlotAreaName
        {
            get { return PlotAreaName; }
        }

        /// <summary>
        /// Names starting with "_" return the axis's own uncombined style for "_MajorGrid",
        /// "_MinorGrid", "_Title" or "_", and null for any other underscore name. Other names layer
        /// the element style over the axis style over the chart style. Chart must be set on that
        /// path, and an unrecognized name returns the axis style uncombined.
        /// </summary>
        C1.Chart._Style IStyleProvider.GetStyle(string p)
        {
            C1.Chart._Style _s = null;
            if (p != null && p.StartsWith("_"))
            {
                if (p == "_MajorGrid")
                {
                    _s = MajorGridStyle.ToStyle();
                }
                else if (p == "_MinorGrid")
                {
                    _s = MinorGridStyle.ToStyle();
                }
                else if (p == "_Title")
                {
                    _s = TitleStyle.ToStyle();
                }
                else if (p == "_")
                {
                    _s = Style.ToStyle();
                }
            }
            else
            {
                C1.Chart._Style _c = Chart.GetStyle(null);

                _s = Style.ToStyle();

                if (p == "MajorGrid")
                {
                    // combine this style with parent at low priority for stroke
                    C1.Chart._Style _tmpMG = MajorGridStyle.ToStyle().Combine(_s);
                    // When neither the grid style nor the axis style sets a stroke and the chart
                    // stroke is an ARGB int, major grid lines use the chart's stroke color at
                    // alpha 64 (about 25% opacity).
                    if (_tmpMG.Stroke == null && _s.Stroke == null && _c.Stroke is Int32)
                    {
                        Color tmpClr = Color.FromArgb((Int32)_c.Stroke);
                        _tmpMG.Stroke = Color.FromArgb(64, tmpClr).ToArgb();
                    }
                    _s = _tmpMG.Combine(_c);
                }
                else if (p == "MinorGrid")
                {
                    _s = MinorGridStyle.ToStyle().Combine(_s).Combine(Chart.GetStyle(null));
                }
                else if (p == "Title")
                {
                    _s = TitleStyle.ToStyle().Combine(_s).Combine(Chart.GetStyle(null));
                }
                else if (p == null)
                {
                    _s = _s.Combine(Chart.GetStyle(null));
                }
            }
            return _s;
        }

        void IStyleProvider.SetStyle(C1.Chart._Style p1, string p2)
        {
            // Only underscore names are accepted. A null style becomes a new empty _Style before
            // it is applied, and unrecognized underscore names change nothing.
            if (p2 != null && p2.StartsWith("_"))
            {
                if (p1 == null)
                {
                    p1 = new C1.Chart._Style();
                }

                if (p2 == "_MajorGrid")
                {
                    MajorGridStyle.FromStyle(p1);
                }
                else if (p2 == "_MinorGrid")
                {
                    MinorGridStyle.FromStyle(p1);
                }
                else if (p2 == "_Title")
                {
                    TitleStyle.FromStyle(p1);
                }
                else if (p2 == "_")
                {
                    Style.FromStyle(p1);
                }
            }
            else
            {
                // Non-underscore names, including null, always throw.
                throw new NotImplementedException();
            }
        }

        C1.Chart._Style IAxis.GetGroupStyle()
        {
            if (GroupStyle != null)
                return GroupStyle.ToStyle();
            return null;
        }

        void IAxis.SetGroupStyle(C1.Chart._Style style)
        {
            GroupStyle.FromStyle(style);
        }

        #endregion

        #region FlexChart binding for grouped axis items
        /// <summary>
        /// Group name for the axis items. Group names will be retrieved from the items.
        /// </summary>
        [C1Category("Data")]
        [DefaultValue(null)]
        [C1Description("Axis.GroupItemsPath", "Gets or sets the group names.")]
        public string GroupNames
        {
            get { return _groupNames; }
            set
            {
                // Unlike the other setters this runs even when the value is unchanged. It always
                // clears the cached grouped labels and redraws. GroupItemsPath does the same.
                _groupNames = value;
                if (renderer != null)
                {
                    renderer.AxisGroupedLabels = null;
                }
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The items path for the axis items if axis items is based on the collection view source.
        /// </summary>
        [C1Category("Data")]
        [DefaultValue(null)]
        [C1Description("Axis.GroupItemsPath", "Gets or sets the items path.")]
        public string GroupItemsPath
        {
            get { return _groupItemsPath; }
            set
            {
                _groupItemsPath = value;
                if (renderer != null)
                {
                    renderer.AxisGroupedLabels = null;
                }
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the chart type for axis. This property is only used for custom grid type.
        /// </summary>
        internal ChartType? AxisChartType
        {
            get
            {
                // Null when there is no renderer. The setter writes only on change, while
                // SetChartType writes unconditionally.
                return renderer?.ChartType;
            }
            set
            {
                if(renderer != null)
                {
                    if (renderer.ChartType != value)
                    {
                        renderer.ChartType = value;
                    }
                }
            }
        }

        /// <summary>
        /// Set the chartType. This property is only used for custom grid type.
        /// </summary>
        /// <param name="type"></param>
        public void SetChartType(ChartType? type)
        {
            if (renderer != null)
            {
                renderer.ChartType = type;
            }
        }

        /// <summary>
        /// Sets and Gets the axis group separator.
        /// </summary>
        [C1Description("Axis.GroupSeparator", "Gets or sets the group separators.")]
        public AxisGroupSeparator GroupSeparator
        {
            get { return _groupSeparator; }
            set
            {
                if (_groupSeparator != value)
                {
                    _groupSeparator = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Sets and Gets the Group Provider.
        /// </summary>
        [C1Description("Axis.GroupProvider", "Gets or sets the group provider.")]
        public IAxisGroupProvider GroupProvider
        {
            get { return _groupProvider; }
            set
            {
                if (_groupProvider != value)
                {
                    _groupProvider = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Sets and Gets the group titles alignment.
        /// </summary>
        [C1Description("GroupTitleAlignment", "Gets or sets the group title alignment.")]
        public AxisLabelAlignment GroupTitleAlignment
        {
            get { return _groupTitleAlignment; }
            set
            {
                if (_groupTitleAlignment != value)
                {
                    _groupTitleAlignment = value;
                    OnPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Sets and Gets the limiting level of visible collapsible groups.
        /// </summary>
        [C1Description("Axis.GroupVisibilityLevel", "Gets or sets the limiting level of visible collapsible groups.")]
        public int GroupVisibilityLevel
        {
            get { return _groupVisibilityLevel; }
            set
            {
                if (_groupVisibilityLevel != value)
                {
                    _groupVisibilityLevel = value;
                    OnPropertyChanged();
                }
            }
        }
        #endregion
    }
}
