using System.ComponentModel;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// Represents the data labels of a <see cref="FlexPie"/>: a text at each slice.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class PieDataLabel : DataLabelBase, IPieDataLabel
    {
        private PieLabelPosition _position = PieLabelPosition.None;

        internal PieDataLabel(FlexChartBase chart) : base(chart)
        {
        }

        /// <summary>
        /// Gets or sets the position of the labels relative to the slices; None hides them.
        /// </summary>
        [DefaultValue(PieLabelPosition.None)]
        [C1Description("PieDataLabel.Position", "Gets or sets the position of the data labels.")]
        public PieLabelPosition Position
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
    }
}
