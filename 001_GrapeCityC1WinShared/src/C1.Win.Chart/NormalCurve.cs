/*
 * Holds whether a histogram's normal curve is shown and the style of its line. Each setter raises
 * PropertyChanged with the property's name, even when the new value equals the old one. As a style
 * provider it ignores the requested name: reading returns the line style, or one with a stroke
 * width of 2 when no line style is set, and writing creates the line style if needed and copies
 * the given style into it.
 */
using System.ComponentModel;
using C1.Chart;
using C1.Win.Chart.Localization;
namespace C1.Win.Chart
{
    /// <summary>
    /// Represents the NormalCurve property of Histogram.
    /// </summary>
    public class NormalCurve : INotifyPropertyChanged, INormalCurve, IStyleProvider
    {
        private bool _visible;
        private ChartStyle _lineStyle;

        /// <summary>
        /// Gets or sets the visible.
        /// </summary>
        [C1Description("NormalCurve.Visible", "Gets or sets the visible of Normal Curve")]
        public bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
                OnPropertyChanged("Visible");
            }
        }
        /// <summary>
        /// Gets or sets the Curve line style.
        /// </summary>
        [C1Description("NormalCurve.LineStyle", "Gets or sets the Curve line style.")]
        public ChartStyle LineStyle
        {
            get
            {
                return _lineStyle;
            }
            set
            {
                _lineStyle = value;
                OnPropertyChanged("LineStyle");
            }
        }
        /// <summary>
        /// Event raised when a property value is changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        private void OnPropertyChanged(string name)
        {
            // With no subscribers nothing is raised.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        C1.Chart._Style C1.Chart.IStyleProvider.GetStyle(string name)  
        {
            if (LineStyle != null)
            {
                return LineStyle.ToStyle();
            }
            // This default is built on each call and not stored, so LineStyle stays null.
            return new ChartStyle
            {
                StrokeWidth = 2
            }.ToStyle();
        }

        void C1.Chart.IStyleProvider.SetStyle(C1.Chart._Style style, string name)
        {
            // Creating or filling the line style here raises no PropertyChanged.
            if (_lineStyle == null)
            {
                _lineStyle = new ChartStyle();
            }
            _lineStyle.FromStyle(style);
        }
    }
}
