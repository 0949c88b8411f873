using System.ComponentModel;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// Represents the data labels of a <see cref="FlexChart"/>: a text at each data point.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DataLabel : DataLabelBase, IDataLabel
    {
        private LabelPosition _position = LabelPosition.None;
        private ContentOptions _contentOptions = ContentOptions.None;

        internal DataLabel(FlexChartBase chart) : base(chart)
        {
        }

        /// <summary>
        /// Gets or sets the position of the labels relative to the data points; None hides them.
        /// </summary>
        [DefaultValue(LabelPosition.None)]
        [C1Description("DataLabel.Position", "Gets or sets the position of the data labels.")]
        public LabelPosition Position
        {
            get { return _position; }
            set
            {
                if (_position != value)
                {
                    _position = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets how the label text is trimmed or wrapped.
        /// </summary>
        [DefaultValue(ContentOptions.None)]
        [C1Description("DataLabel.ContentOptions", "Gets or sets how the label text is trimmed or wrapped.")]
        public ContentOptions ContentOptions
        {
            get { return _contentOptions; }
            set
            {
                if (_contentOptions != value)
                {
                    _contentOptions = value;
                    Invalidate();
                }
            }
        }
    }
}
